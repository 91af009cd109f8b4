/*
 * Holds a precision and scale pair, set once in the constructor and read-only afterwards.
 */
namespace JalmeTro.Data
{
	public class DecimalFormat
	{
		private byte _precision;
		private byte _scale;

		public DecimalFormat(byte precision, byte scale)
		{
			this._precision = precision;
			this._scale = scale;
		}

		public byte Precision
		{
			get { return this._precision; }
		}

		public byte Scale
		{
			get { return this._scale; }
		}
	}
}
