/*
 * Gates a club's use of the product on activation. The club's saved serial is read from a per-user
 * registry entry named by the club ID. If that serial does not activate the product, a
 * registration dialog is shown. A serial that ends up activated is saved back. The validation
 * handler rejects any serial that lacks a fixed prefix.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel;

using Microsoft.Win32;

using JalmeTro.AppServices;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2007StatePDF;
using JalmeTro.ClubAccounting.TaxPrinter2009;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
	public class StateBase: System.Windows.Forms.Form
	{
		protected bool ActivateProduct(DesktopClub club)
		{
			// CreateSubKey opens the Clubs key or creates it, so the read below also works on
			// first use.
			RegistryKey regClubs = Registry.CurrentUser.CreateSubKey(Config.RegistryKey + @"\Clubs");
			// Invariant culture keeps the value name for a club the same under any locale.
			String clubId = ((Club)club).ID.ToString(System.Globalization.CultureInfo.InvariantCulture);

			using(ProductActivation activation = new ProductActivation())
			{
				activation.UsesGroupName = true;
				activation.RegistryPath = Config.RegistryKey;
				// A club with no stored value starts with an empty serial.
				activation.SerialNumber = regClubs.GetValue(clubId, "") as string;
				activation.GroupName = ((Club)club).Name;
				activation.ValidatingSerialNumber += new CancelEventHandler(ValidateSerialNumber);

				if (!activation.IsActivated)
				{
					using (TaxPrinterRegistrationDialog dialog = new TaxPrinterRegistrationDialog(activation))
					{
						dialog.ShowDialog();
					}
				}

				// Checked again because the dialog may have activated the product; only then is
				// the serial stored.
				if (activation.IsActivated)
				{
					regClubs.SetValue(clubId, activation.SerialNumber);
				}

				return activation.IsActivated;
			}

		}

		private void ValidateSerialNumber(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ProductActivation activation = (ProductActivation)sender;
			// Upper-casing makes the prefix test ignore case, so "cxw 08…" passes; setting Cancel
			// rejects the serial.
			if(!activation.SerialNumber.ToUpper().StartsWith("CXW 08"))
				e.Cancel = true;
		}
	}
}
