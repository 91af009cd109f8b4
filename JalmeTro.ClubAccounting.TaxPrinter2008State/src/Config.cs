using System;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State {
    /// <summary>
    /// Fixed values tied to the 2008 tax year build.
    /// </summary>
    public class Config {
        /// <summary>
        /// Tax year to print
        /// </summary>
        public static int TaxYear { get { return 2008; } }

        /// <summary>
        /// Application settings window registry key
        /// </summary>
        public static String RegistryKey { get {
            // Relative key path; the hive it is opened under is chosen by the caller.
            return @"SOFTWARE\JalmeTro\Club Accounting\TP2008State";
        } }

    }
}
