using System;
using System.Collections.Specialized;

namespace JalmeTro.Util {
    /// <summary>A version number parsed by a <see cref="VersionFormat"/>.</summary>
    /// <remarks>
    /// Numbers of one format are ordered by their packed key; numbers of different formats are
    /// ordered by their formats. The tags carry the tagged substrings of the text.
    /// </remarks>
    public sealed class VersionNumber : IComparable {
        private readonly VersionFormat _format;
        private readonly string _text;
        private readonly string _key;
        private readonly NameValueCollection _tags;

        public VersionNumber(VersionFormat format, string text, string packedKey, NameValueCollection tags) {
            _format = format;
            _text = text;
            _key = packedKey;
            _tags = tags;
        }

        public VersionFormat Format { get { return _format; } }

        public NameValueCollection Tags { get { return _tags; } }

        public override string ToString() {
            return _text;
        }

        /// <summary>Null sorts first.</summary>
        public static int Compare(VersionNumber numberA, VersionNumber numberB) {
            if (numberA == numberB)
                return 0;
            if (numberA == null)
                return -1;
            if (numberB == null)
                return 1;

            int c = VersionFormat.Compare(numberA._format, numberB._format);
            if (c != 0)
                return c;
            return Math.Sign(string.CompareOrdinal(numberA._key, numberB._key));
        }
        public int CompareTo(VersionNumber number) { return VersionNumber.Compare(this, number); }
        int IComparable.CompareTo(object obj) { return VersionNumber.Compare(this, obj as VersionNumber); }
    }
}
