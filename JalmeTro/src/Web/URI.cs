using System;
using System.Collections.Specialized;
using System.Text;

namespace JalmeTro.Web {
	/// <summary>
	/// A static class that provides URI building and splitting functions.
	/// </summary>
	sealed public class URI {
		private URI() { // static class
		}

		/// <summary>
		/// Builds a query, "?name=value&amp;name=value", with every name and value escaped, so the
		/// result is plain ASCII. A null value gives "name=".
		/// </summary>
		public static string Escape(NameValueCollection parameters) {
			StringBuilder sb = new StringBuilder("?");
			for (int i = 0; i < parameters.Count; i++) {
				string name = Uri.EscapeDataString(parameters.GetKey(i));
				string[] values = parameters.GetValues(i);
				if (values == null)
					values = new string[] { null };

				foreach (string value in values) {
					if (sb.Length > 1)
						sb.Append('&');
					sb.Append(name).Append('=').Append(value == null ? "" : Uri.EscapeDataString(value));
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// The body of an application/x-www-form-urlencoded request.
		/// </summary>
		public static byte[] EncodeFormData(NameValueCollection data) {
			return Encoding.ASCII.GetBytes(Escape(data).Substring(1));
		}

		/// <summary>
		/// Splits "scheme://user:password@host:port/path?query#fragment" into its parts; a part
		/// that is absent is null, and the path is "" when absent. Returns false, with every part
		/// null, when the text has no scheme, no "//" or no host.
		/// </summary>
		public static bool SplitHierarchical(string uri, out string scheme, out string userName, out string password,
			out string hostName, out string portNumber, out string absolutePath, out string query, out string fragmentID) {
			scheme = userName = password = hostName = portNumber = absolutePath = query = fragmentID = null;

			int colon = uri.IndexOf(':');
			if (colon <= 0 || !Char.IsLetter(uri[0]) || string.CompareOrdinal(uri, colon + 1, "//", 0, 2) != 0)
				return false;
			for (int i = 1; i < colon; i++) {
				if (!Char.IsLetterOrDigit(uri[i]) && uri[i] != '+' && uri[i] != '-' && uri[i] != '.')
					return false;
			}

			string rest = uri.Substring(colon + 3);
			int hash = rest.IndexOf('#');
			if (hash >= 0) {
				fragmentID = rest.Substring(hash + 1);
				rest = rest.Substring(0, hash);
			}
			int question = rest.IndexOf('?');
			if (question >= 0) {
				query = rest.Substring(question + 1);
				rest = rest.Substring(0, question);
			}
			int slash = rest.IndexOf('/');
			string authority = slash < 0 ? rest : rest.Substring(0, slash);
			string path = slash < 0 ? "" : rest.Substring(slash);

			int at = authority.LastIndexOf('@');
			string user = null, pass = null;
			if (at >= 0) {
				string userInfo = authority.Substring(0, at);
				authority = authority.Substring(at + 1);
				int c = userInfo.IndexOf(':');
				user = c < 0 ? userInfo : userInfo.Substring(0, c);
				pass = c < 0 ? null : userInfo.Substring(c + 1);
			}
			// A colon inside an IPv6 literal ("[::1]") is not the port separator.
			string port = null;
			int portColon = authority.LastIndexOf(':');
			if (portColon > authority.LastIndexOf(']')) {
				port = authority.Substring(portColon + 1);
				authority = authority.Substring(0, portColon);
			}
			if (authority.Length == 0) {
				fragmentID = query = null;
				return false;
			}

			scheme = uri.Substring(0, colon);
			userName = user;
			password = pass;
			hostName = authority;
			portNumber = port;
			absolutePath = path;
			return true;
		}
	}
}
