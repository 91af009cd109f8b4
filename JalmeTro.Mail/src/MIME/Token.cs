namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// The MIME token rules of RFC 2045.
    /// </summary>
    public sealed class Token {

        private Token() {
        }

        /// <summary>
        /// True when the text can be written as a bare token: at least one printable ASCII
        /// character and none of the tspecials ()&lt;&gt;@,;:\"/[]?=.
        /// </summary>
        public static bool IsSafe(string text) {
            if (text == null || text.Length == 0) {
                return false;
            }
            foreach (char c in text) {
                if (c <= ' ' || c >= (char) 127 || "()<>@,;:\\\"/[]?=".IndexOf(c) >= 0) {
                    return false;
                }
            }
            return true;
        }
    }
}
