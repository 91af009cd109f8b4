namespace JalmeTro.Mail.SMTP {
	/// <summary>
	/// Describes SMTP processing control flags.
	/// </summary>
	[System.Flags]
	public enum SMTPOptions {
		/// <summary>
		/// Normal processing; deliver to each recipient as encountered,
		/// permitting early merely on failure.
		/// </summary>
		None			= 0x000000,

		/// <summary>
		/// All recipients must be successful; if any recipient fails, the send
		/// operation is abandoned and the message is not prepared.
		/// </summary>
		AllOrNothing	= 0x000001
	}
}
