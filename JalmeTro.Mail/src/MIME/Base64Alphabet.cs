using System.Text;

namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// The characters and line layout of a base64 encoding; <see cref="Default"/> is that of
    /// RFC 2045.
    /// </summary>
    public class Base64Alphabet {
        public static readonly Base64Alphabet Default = new Base64Alphabet(
            Encoding.ASCII.GetBytes("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"),
            (byte) '=', 76, new byte[] { (byte) '\r', (byte) '\n' });

        /// <summary>
        /// The 64 characters, indexed by the value each stands for.
        /// </summary>
        public readonly byte[] Alphabet;

        public readonly byte Pad;

        /// <summary>
        /// The longest encoded line, not counting the line terminator.
        /// </summary>
        public readonly int LineLength;

        public readonly byte[] LineTerminator;

        public Base64Alphabet(byte[] alphabet, byte pad, int lineLength, byte[] lineTerminator) {
            Alphabet = alphabet;
            Pad = pad;
            LineLength = lineLength;
            LineTerminator = lineTerminator;
        }
    }
}
