namespace JalmeTro.Mail.MIME {
	/// <summary>
	/// Specifies the major type of a MIME entity.
	/// </summary>
	public enum EntityClass {
		/// <summary>
		/// Textual data.
		/// </summary>
		Text,

		/// <summary>
		/// Binary data.
		/// </summary>
		Data,

		/// <summary>
		/// Encapsulated message.
		/// </summary>
		Message,

		/// <summary>
		/// Multipart collection.
		/// </summary>
		Multipart
	}
}
