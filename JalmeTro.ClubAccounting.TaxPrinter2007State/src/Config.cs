using System;

namespace JalmeTro.ClubAccounting {
    /// <summary>
    /// Fixed values tied to the 2007 tax year build.
    /// </summary>
    public class Config {
        /// <summary>
        /// Tax year to print
        /// </summary>
        public static int TaxYear { get { return 2007; } }

        /// <summary>
        /// Application settings window registry key
        /// </summary>
        public static String RegistryKey { get {
            return @"SOFTWARE\JalmeTro\Club Accounting\TP2007State";
        } }

    }
}
