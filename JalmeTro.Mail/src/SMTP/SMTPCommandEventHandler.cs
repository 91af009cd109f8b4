namespace JalmeTro.Mail.SMTP {
	/// <summary>
	/// Describes the delegate to handle events from the SMTPConnection object
	/// reporting on I/O activity with the remote SMTP server.
	/// </summary>
	public delegate void SMTPCommandEventHandler(object sender, SMTPCommandEventArgs e);
}
