using System;
using System.Collections;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using JalmeTro.Mail.MIME;
using JalmeTro.Mail.RFC822;
using JalmeTro.Mail.SMTP;

namespace JalmeTro.Mail {
    /// <summary>
    /// A MIME entity that is sent as a message over SMTP.
    /// </summary>
    public class MailMessage : Entity {

        /// <summary>
        /// Sends the message to each recipient and returns the server's reply for each, in order.
        /// The server is the one the appSettings key "mailExchangeHost" names ("host" or
        /// "host:port"); without it, each recipient domain's mail exchange is used.
        /// </summary>
        public SMTPResponse[] Send(Email from, EmailCollection recipients) {
            if (Header["Date"] == null) {
                Header["Date"] = Date.DeparseDate(DateTime.Now);
            }
            Header["MIME-Version"] = "1.0";

            string relay = ConfigurationManager.AppSettings["mailExchangeHost"];
            SMTPResponse[] responses = new SMTPResponse[recipients.Count];
            using (Storage message = new SmartStorage()) {
                using (Stream stream = message.OpenStream(FileMode.Truncate, FileAccess.Write)) {
                    WriteTo(stream);
                }

                // Recipients that share a server are sent in one transaction; groups holds the
                // recipients' indexes by server, in the order the servers first appear.
                ArrayList hosts = new ArrayList();
                Hashtable groups = new Hashtable();
                for (int index = 0; index < recipients.Count; ++index) {
                    string host = relay != null ? relay : SMTPConnection.GetMailExchangeHosts(recipients[index].Domain)[0];
                    ArrayList group = (ArrayList) groups[host];
                    if (group == null) {
                        groups[host] = group = new ArrayList();
                        hosts.Add(host);
                    }
                    group.Add(index);
                }

                foreach (string host in hosts) {
                    ArrayList group = (ArrayList) groups[host];
                    EmailCollection to = new EmailCollection();
                    foreach (int index in group) {
                        to.Add(recipients[index]);
                    }
                    SMTPResponse[] replies;
                    using (SMTPConnection connection = Connect(host)) {
                        replies = connection.SendMail(from, to, message.OpenStream(FileMode.Open, FileAccess.Read), SMTPOptions.None);
                    }
                    for (int n = 0; n < group.Count; ++n) {
                        responses[(int) group[n]] = replies[n];
                    }
                }
            }
            return responses;
        }

        private static SMTPConnection Connect(string host) {
            int colon = host.LastIndexOf(':');
            if (colon < 0) {
                return new SMTPConnection(host);
            }
            IPAddress address = SMTPConnection.GetMailExchangeIP(host.Substring(0, colon), null);
            return new SMTPConnection(new IPEndPoint(address, int.Parse(host.Substring(colon + 1), CultureInfo.InvariantCulture)));
        }
    }
}
