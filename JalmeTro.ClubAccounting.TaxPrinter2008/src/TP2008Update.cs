using System;
using System.Configuration;
using JalmeTro.AppServices;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2008
{
	internal class TP2008Update: Update
	{
		public TP2008Update()
		{
			// The configured address is used only under the vendor's domain; anything else falls
			// back to the known address, which must end in "/" like any configured one.
			string servicesURL = ConfigurationSettings.AppSettings["JalmeTro.AppServices.Update"];

			string scheme, userName, password, hostName, portNumber, absolutePath, query, fragmentID;

			if (
				servicesURL == null ||
				!Web.URI.SplitHierarchical(servicesURL, out scheme, out userName, out password, out hostName, out portNumber, out absolutePath, out query, out fragmentID) ||
				!hostName.EndsWith(".taxservices.example"))
			{
				servicesURL = "https://www.taxservices.example/webservices/2005/update/";
			}

			this.Product = "Tax Printer 2008";
			this.ListURL = servicesURL + "list.aspx";
			this.DownloadURL = servicesURL + "download.aspx";
			this.Version = AppInfo.Version.ToString() + " build " + AppInfo.BuildNumber.ToString();
		}
	}
}
