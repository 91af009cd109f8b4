/*
 * Base form that adds the application version to the window title and ties use to product
 * activation per club. ActivateProduct looks up the club's saved serial in the current user's
 * registry and passes it to ProductActivation, which checks it through ValidateSerialNumber. If
 * the product is not activated, it shows the registration dialog, and it writes the serial back
 * once activation succeeds.
 */
using System;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.TaxPrinter2012State;
using JalmeTro.AppServices;
using JalmeTro.Util;
using Microsoft.Win32;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2009;
using System.Globalization;

namespace JalmeTro.ClubAccounting.TaxPrinter2012State
{
	public class StateBase : Form
	{
		protected string Version { get { return AppInfo.Version.ToString() + " build " + AppInfo.BuildNumber; } }

		protected void SetVersion()
		{ 
			// Checking the title first keeps repeated calls from adding the version twice.
			if(!Text.ToLower().Contains("version"))
				Text += "  |  version:" + Version;
		}

		protected bool ActivateProduct(DesktopClub club)
		{
			RegistryKey regClub = Registry.CurrentUser.CreateSubKey(Config.RegistryKey + "\\Clubs");
			string clubID = ((Club)club).ID.ToString(CultureInfo.InvariantCulture);

			using (ProductActivation prAct = new ProductActivation())
			{
				prAct.UsesGroupName = true;
				prAct.RegistryPath = Config.RegistryKey;
				// Serials are keyed by the club ID under the Clubs subkey, and a club with no
				// entry gets an empty string.
				prAct.SerialNumber = regClub.GetValue(clubID, "") as string;
				prAct.GroupName = ((Club)club).Name;
				prAct.ValidatingSerialNumber += new System.ComponentModel.CancelEventHandler(ValidateSerialNumber);
			
				if(!prAct.IsActivated)
					using (TaxPrinterRegistrationDialog dlg = new TaxPrinterRegistrationDialog(prAct))
						dlg.ShowDialog();

				if (prAct.IsActivated)
					regClub.SetValue(clubID, prAct.SerialNumber);

				return prAct.IsActivated;
			}
		}

		private void ValidateSerialNumber(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ProductActivation p = (ProductActivation)sender;

			// Setting Cancel rejects any serial that does not start with "CXW 12", ignoring case.
			if(!p.SerialNumber.ToUpper().StartsWith("CXW " + "2012".Substring(2)))
				e.Cancel = true;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// StateBase
			// 
			this.ClientSize = new System.Drawing.Size(292, 256);
			this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "StateBase";
			this.ResumeLayout(false);
		}

		public StateBase()
		{
		}
	}
}
