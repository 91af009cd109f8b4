using System;
using System.Configuration;
using System.Windows.Forms;
using JalmeTro.AppServices;

namespace JalmeTro.ClubAccounting.TaxPrinter2009
{
	public class TaxPrinterRegistrationDialog: RegistrationDialog
	{
		public TaxPrinterRegistrationDialog(ProductActivation activation):
			base(activation)
		{
			this.StartPosition = FormStartPosition.CenterScreen;

			this.ShowInTaskbar = true;
		}

		// CreateRegistration is the reflectively called function that initialized
		// the derived registration object.  We want to override the creation
		// and replace the ServiceURL with the configured service address.  Note
		// that this does NOT effect other derived classes.

		protected override OnlineRegistration CreateRegistration()
		{
			// We want all of the other settings to be configured without our intervention
			OnlineRegistration registration = base.CreateRegistration();

			// Overriding setting the new URL.
			string serviceAddress = ConfigurationSettings.AppSettings["JalmeTro.AppServices.OnlineRegistration"];

			string scheme, userName, password, hostName, portNumber, absolutePath, query, fragmentID;

			// The checks run in order, so the split never sees a null and hostName is only read
			// after a successful split. Any host outside the ".taxservices.example" domain, or the
			// bare domain itself, gets the fallback address.
			if (
				serviceAddress == null ||
				!Web.URI.SplitHierarchical(serviceAddress, out scheme, out userName, out password, out hostName, out portNumber, out absolutePath, out query, out fragmentID) ||
				!hostName.EndsWith(".taxservices.example"))
			{
				// If the url is not set or is not valid, default to a known working address
				serviceAddress = "https://www.taxservices.example/webservices/registration/tp2009b.aspx";
			}
			// This is set after the base creation, so it replaces whatever address the base
			// assigned while keeping its other settings.
			registration.ServiceURL = serviceAddress;

			// Required return type
			return registration;
		}
	}
}
