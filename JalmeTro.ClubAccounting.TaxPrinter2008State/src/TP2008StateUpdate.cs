using System;
using JalmeTro.AppServices;
using JalmeTro.Util;
using System.Configuration;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State {
    /// <summary>
    /// Implements Update version checking
    /// </summary>
    class TP2008StateUpdate : Update {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public TP2008StateUpdate() {


            //Allow a web config setting to specify the host server
            //Don't allow additional settings to be read from the config,
            //for security
            String domain = ConfigurationSettings.AppSettings[
                "JalmeTro.AppServices.Update"];
            // Only the fourth split part is checked; the rest are discarded.
            String a, b, c, d, e, f, g, h;

            // Falls back to the default address when the setting is absent, cannot be split as a
            // hierarchical URI, or its fourth part does not end in the vendor domain suffix.
            if ((domain == null) || (
                !JalmeTro.Web.URI.SplitHierarchical(domain,
                out a, out b, out c, out d, out e, out f, out g, out h))
                || !d.EndsWith(".vendor-updates.example")
            ) {
                // Must end with a slash, since the list and download page names are appended
                // directly.
                domain = "https://www.vendor-updates.example/webservices/2005/update/";
            }

            Product = "Tax Printer 2008 State";
            ListURL = domain + "list.aspx";
            DownloadURL = domain + "download.aspx";
            Version = AppInfo.Version.ToString() + " build " +
                AppInfo.BuildNumber.ToString();
        }

    }
}
