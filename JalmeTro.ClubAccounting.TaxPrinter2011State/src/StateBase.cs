/*
 * Base form for the state printers, with a version suffix for the title and per-club product
 * activation. ActivateProduct reads the club's stored serial from the registry, shows the
 * registration dialog only when the product is not activated, and writes the serial back only on
 * success.
 */
using System;
using System.Windows.Forms;
using JalmeTro.AppServices;
using JalmeTro.Util;
using Microsoft.Win32;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2009;
using System.Globalization;

namespace JalmeTro.ClubAccounting.TaxPrinter2011State
{
	public class StateBase : Form
	{
		protected string Version { get { return AppInfo.Version.ToString() + " build " + AppInfo.BuildNumber; } }

		protected void SetVersion()
		{ 
			// The case-insensitive check keeps repeated calls from appending the suffix twice.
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

			// The prefix is "CXW " plus the last two digits of 2011, so only serials that start
			// with "CXW 11", in any letter case, pass.
			if(!p.SerialNumber.ToUpper().StartsWith("CXW " + "2011".Substring(2)))
				e.Cancel = true;
		}

		public StateBase()
		{
		}
	}
}
