using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using JalmeTro.AppServices;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2009
{
	/// <summary>
	/// Tax Printer 2009: checks for updates, asks which club when there are several, activates the
	/// product for the club, allocates the year's earnings and prints the club's 2009 federal
	/// return.
	/// </summary>
	public partial class TaxPrinter
	{
		private const string RegistryKey = @"SOFTWARE\JalmeTro\Club Accounting\TP2009";

		[STAThread]
		static void Main()
		{
			using (ErrorService errorService = new ErrorService())
			{
				errorService.ReportFile = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JalmeTro"), "2009 Tax Printer"), "Errors.html");
				errorService.Manage(new MethodInvoker(Start));
			}
		}

		private static void Start()
		{
			SingleInstance instance = new SingleInstance();
			instance.MutexName = "JalmeTro.ClubAccounting.TaxPrinter2009";
			instance.Lock();

			if (DownloadUpdates())
				return;

			using (ClubManager clubManager = new ClubManager())
			{
				clubManager.RegistryKey = RegistryKey;
				clubManager.UseSnapshotDatabase = true;

				if (clubManager.Clubs.Count == 0)
				{
					MessageBox.Show("No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3 installed and there \n\ris at least one club created in it.", "Unable to read data.");
					return;
				}
				if (clubManager.Clubs.Count > 1)
				{
					using (SelectClubDialog dialog = new SelectClubDialog(clubManager))
					{
						if (dialog.ShowDialog() == DialogResult.Cancel)
							return;
					}
				}

				DesktopClub club = clubManager.CurrentClub;
				club.ConvertNoncommnIncomeToDividends(2009);
				if (!ActivateProduct(club))
					return;

				using (DistributeEarnings dist = new DistributeEarnings(club, 2009))
				{
					if (!dist.Distribute())
						return;
				}
				PrintReturn(club);
			}
		}

		/// <summary>
		/// Writes the return to final.pdf and opens it (TaxPrinter.2.cs, built once tax year 2009
		/// is in JalmeTro.ClubAccounting).
		/// </summary>
		static partial void PrintReturn(DesktopClub club);

		/// <summary>
		/// True when updates were downloaded: the program then ends so they can be installed.
		/// </summary>
		private static bool DownloadUpdates()
		{
			TP2009Update update = new TP2009Update();
			update.DownloadFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), JalmeTro.Util.AppInfo.Title), "patches");
			update.ClearDownloadFolder();

			using (UpdateCheckDialog dialog = new UpdateCheckDialog(update, true, true))
			{
				dialog.ShowDialog();
			}
			if (update.Result == UpdateResult.Downloaded)
			{
				using (UpdateDownloadDialog dialog = new UpdateDownloadDialog(update, true, "Updates were downloaded successfully and are ready to be installed."))
				{
					dialog.ShowDialog();
				}
			}
			return update.Result == UpdateResult.Downloaded;
		}

		/// <summary>
		/// The serial number is kept per club under the Clubs subkey and written back only when
		/// activation succeeds.
		/// </summary>
		private static bool ActivateProduct(DesktopClub club)
		{
			RegistryKey clubs = Registry.CurrentUser.CreateSubKey(RegistryKey + @"\Clubs");
			string clubKey = club.ID.ToString(CultureInfo.InvariantCulture);

			using (ProductActivation activation = new ProductActivation())
			{
				activation.UsesGroupName = true;
				activation.RegistryPath = RegistryKey;
				activation.SerialNumber = clubs.GetValue(clubKey, "") as string;
				activation.GroupName = club.Name;
				activation.ValidatingSerialNumber += new CancelEventHandler(ValidateSerialNumber);

				if (!activation.IsActivated)
				{
					using (TaxPrinterRegistrationDialog dialog = new TaxPrinterRegistrationDialog(activation))
					{
						dialog.ShowDialog();
					}
				}
				if (activation.IsActivated)
					clubs.SetValue(clubKey, activation.SerialNumber);

				return activation.IsActivated;
			}
		}

		private static void ValidateSerialNumber(object sender, CancelEventArgs e)
		{
			ProductActivation activation = (ProductActivation)sender;
			// The 2009 serials follow the 2007 and 2008 rule: the year after the tax year.
			if (!activation.SerialNumber.ToUpper().StartsWith("CTW 10"))
				e.Cancel = true;
		}
	}
}
