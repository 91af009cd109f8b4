namespace JalmeTro.Mail.MIME {
	/// <summary>
	/// Describes base64 character classes.
	/// </summary>
	public enum Base64CharClass {
		/// <summary>
		/// Character should be omitted from the output buffer.
		/// </summary>
		Ignore,

		/// <summary>
		/// Character has a base64 data value that should be send to the
		/// decoder.
		/// </summary>
		Data,

		/// <summary>
		/// Character is pad character necessary to bridge the octet-to-sextet
		/// mismatch; normally only the octet-count mod 4 == 0 case has no
		/// pad characters.
		/// </summary>
		Pad
	}
}
