using System;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2011State {
    /// <summary>
    /// Fixed values tied to the 2011 tax year build.
    /// </summary>
    public class Config {
        /// <summary>
        /// Tax year to print
        /// </summary>
        public static int TaxYear { get { return 2011; } }

        /// <summary>
        /// Application settings window registry key
        /// </summary>
        public static String RegistryKey { get {
            // Relative key path; the hive it is opened under is chosen by the caller.
            return @"SOFTWARE\JalmeTro\Club Accounting\TP2011State";
        } }

    }
}
