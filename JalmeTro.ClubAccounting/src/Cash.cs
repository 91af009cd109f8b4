/*
 * Holds one shared DecimalFormat for cash amounts, built on first use with arguments 19 and 6
 * under a lock on the type, with a second null check so it is built only once.
 */
namespace JalmeTro.ClubAccounting {
    using JalmeTro.Data;

    public sealed class Cash {
        private Cash() { }
        public static DecimalFormat Format {
            get {
                if (_Format == null)
                    lock (typeof(Cash)) {
                        if (_Format == null) {
                            _Format = new DecimalFormat(19, 6);
                        }
                    }
                return _Format;
            }
        }
        private static DecimalFormat _Format;
    }
}
