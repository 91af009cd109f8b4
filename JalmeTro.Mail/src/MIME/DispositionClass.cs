namespace JalmeTro.Mail.MIME {
	/// <summary>
	/// Describes a MIME disposition parameter value.
	/// </summary>
	public enum DispositionClass {
		/// <summary>
		/// Eligible for immediate display.
		/// </summary>
		Inline,

		/// <summary>
		/// Not normally eligible for immediate display.
		/// </summary>
		Attachment
	}
}
