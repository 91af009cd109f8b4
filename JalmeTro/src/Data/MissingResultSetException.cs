/*
 * Builds its message from a SqlCommand when constructed, choosing the wording by command type, and
 * keeps the command text for callers.
 */
namespace JalmeTro.Data {
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Globalization;

	using JalmeTro.Util;

	// An instance of this exception is thrown when ExecuteReader returns
	// fewer result sets than expected.
	[Serializable]
	public class MissingResultSetException : Exception
	{
		public string CommandText
		{
			get { return this._commandText; }
		}

		/// <summary>
		/// Returns the text built in the constructor rather than the base class default.
		/// </summary>
		public override string Message {
			get { return this._message; }
		}

		public MissingResultSetException (SqlCommand cmd)
		{
			this._commandText = cmd.CommandText;

			// Any command type other than StoredProcedure gets the batch wording, with the text
			// passed through Str.Elide with a limit of 100.
			switch (cmd.CommandType)
			{
			case CommandType.Text:
			default:
				this._message = string.Format (
					CultureInfo.InvariantCulture,
					"An SQL batch generated fewer result sets than expected. SQL command text: {0}",
					Str.Elide (this._commandText, 100));
				break;
			// For a stored procedure the command text is the procedure name, so it is quoted
			// whole.
			case CommandType.StoredProcedure:
				this._message = string.Format (
					CultureInfo.InvariantCulture,
					"The “{0}” stored procedure generated fewer result sets than expected.",
					this._commandText);
				break;
			}
		}

		private readonly string	_message;

		private readonly string	_commandText;
	}
}
