using System;
using System.Configuration;
using JalmeTro.AppServices;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2009
{
	internal class TP2009Update: Update
	{
		public TP2009Update()
		{
			// Override the parent update class to use the new infrastructure

			string servicesURL = ConfigurationSettings.AppSettings["JalmeTro.AppServices.Update"];

			string scheme, userName, password, hostName, portNumber, absolutePath, query, fragmentID;

			// The null test must come first so that the split never sees a null, and hostName is
			// only read once the split has succeeded. A bare "taxservices.example" host fails the
			// suffix test because of the leading dot.
			if (
				servicesURL == null ||
				!Web.URI.SplitHierarchical(servicesURL, out scheme, out userName, out password, out hostName, out portNumber, out absolutePath, out query, out fragmentID) ||
				!hostName.EndsWith(".taxservices.example"))
			{
				// If the url is not set or is not valid, default to a known working address
				servicesURL = "https://www.taxservices.example/webservices/2005/update/";
			}

			// Product is used as a unique key for update/registration

			this.Product = "Tax Printer 2009";

			// ListURL, DownloadURL, and Version are used to define transport methods

			this.ListURL = servicesURL + "list.aspx";

			// The concatenation adds no separator, so a configured address must end in "/".
			this.DownloadURL = servicesURL + "download.aspx";

			// For example, Major 3, Minor 1 and BuildNumber 42 give "3.1 build 42".
			this.Version = Constants.Major.ToString() + "." + Constants.Minor.ToString()+ " build " + Constants.BuildNumber.ToString();
		}
	}
}
