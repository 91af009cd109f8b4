using System;

namespace JalmeTro.Mail.SMTP {
	/// <summary>
	/// Describes the event data of <see cref="SMTPCommandEventHandler"/>.
	/// </summary>
	public class SMTPCommandEventArgs : EventArgs {
	}
}
