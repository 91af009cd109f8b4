using System;
using JalmeTro.AppServices;
using JalmeTro.Util;
using System.Configuration;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State {
    /// <summary>
    /// Implements Update version checking
    /// </summary>
    class TP2007StateUpdate : Update {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public TP2007StateUpdate() {


            //Allow a web config setting to specify the host server
            //Don't allow additional settings to be read from the config,
            //for security
            String domain = ConfigurationSettings.AppSettings[
                "JalmeTro.AppServices.Update"];
            String a, b, c, d, e, f, g, h;

            if ((domain == null) || (
                !JalmeTro.Web.URI.SplitHierarchical(domain,
                out a, out b, out c, out d, out e, out f, out g, out h))
                || !d.EndsWith(".vendor-updates.example")
            ) {
                domain = "https://www.vendor-updates.example/webservices/2005/update/";
            }

            Product = "Tax Printer 2007 State";
            ListURL = domain + "list.aspx";
            DownloadURL = domain + "download.aspx";
            Version = AppInfo.Version.ToString() + " build " +
                AppInfo.BuildNumber.ToString();
        }

    }
}
