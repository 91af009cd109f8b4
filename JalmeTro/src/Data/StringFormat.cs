namespace JalmeTro.Data
{
	/// <summary>
	/// The declared size of a string column, handed on with every string parameter.
	/// </summary>
	public class StringFormat
	{
		private int _maxLength;

		public StringFormat(int maxLength)
		{
			this._maxLength = maxLength;
		}

		public int MaxLength
		{
			get { return this._maxLength; }
		}
	}
}
