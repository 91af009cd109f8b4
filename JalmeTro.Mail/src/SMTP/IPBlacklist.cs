using System.Net;

namespace JalmeTro.Mail.SMTP {
	/// <summary>
	/// A set of addresses that mail is not delivered to, such as JalmeTro.Util.IPRange.
	/// </summary>
	public interface IPBlacklist {
		bool Contains(IPAddress address);
	}
}
