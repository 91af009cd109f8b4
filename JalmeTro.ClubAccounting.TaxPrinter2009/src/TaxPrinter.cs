/*
 * Main runs Start under an error service whose report goes to an HTML file under the user's
 * roaming application data. Start takes a named single-instance lock and checks for updates,
 * stopping if any were downloaded. It then opens the clubs with the snapshot database and asks for
 * one when there are several. For the chosen club it converts 2009 noncommon income to dividends,
 * activates the product, distributes the year's earnings and prints the return; a false result or
 * a cancel at any step ends the run. RegistryKey is the one path shared by the stored serial
 * numbers, activation and the Schedule B answers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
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
	public class TaxPrinter
	{
		/// <summary>
		/// Used both as a registry path under the current user, for serials and activation, and as
		/// the node path of each club's saved Schedule B answers.
		/// </summary>
		private const string RegistryKey = @"SOFTWARE\JalmeTro\Club Accounting\TP2009";

		[STAThread]
		static void Main()
		{
			using (ErrorService errorService = new ErrorService())
			{
				// The report path nests two folders under the roaming application data folder and
				// ends in Errors.html.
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

				// With no club there is nothing to print, so the run ends after the message.
				if (clubManager.Clubs.Count == 0)
				{
					MessageBox.Show("No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3 installed and there \n\ris at least one club created in it.", "Unable to read data.");
					return;
				}
				// With exactly one club no dialog appears, and CurrentClub is used as ClubManager
				// sets it.
				if (clubManager.Clubs.Count > 1)
				{
					using (SelectClubDialog dialog = new SelectClubDialog(clubManager))
					{
						if (dialog.ShowDialog() == DialogResult.Cancel)
							return;
					}
				}

				DesktopClub club = clubManager.CurrentClub;
				// The conversion runs on every start, before activation is checked.
				club.ConvertNoncommnIncomeToDividends(2009);
				if (!ActivateProduct(club))
					return;

				// If Distribute returns false nothing is printed; the distribution object is
				// disposed before printing starts.
				using (DistributeEarnings dist = new DistributeEarnings(club, 2009))
				{
					if (!dist.Distribute())
						return;
				}
				PrintReturn(club);
			}
		}

		/// <summary>
		/// The club's 2009 return, Form 1065, Schedule D and every member's K-1, with the Schedule
		/// B answers saved for the club under RegistryKey (defaults where none), written to
		/// final.pdf and opened.
		/// </summary>
		private static void PrintReturn(DesktopClub club)
		{
			// The first transaction date becomes the default for the saved Schedule B start date;
			// when none is found it is January 1 of the current year.
			DateTime startDate = DateTime.Now;
			if (!AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref startDate))
				startDate = new DateTime(DateTime.Now.Year, 1, 1);

			ReportTaxPrinter2009.C1065 i1065;
			ReportTaxPrinter2009.CSchedD schedD;
			ArrayList K1s;
			// Unanswered questions fall back to "" for text, false for the Yes flags and 1 for c1.
			// The cash donations counted are those from 28 August to 31 December 2009.
			new ReportTaxPrinter2009(club, false).CalculateReport(club.Name, club.EIN, Answer(club, "street"), Answer(club, "city"), "", "",
				club.GetNodeDateTime(RegistryKey, "schB_startDate", startDate), club.GetNodeInt(RegistryKey, "schB_c1", 1), Answer(club, "c1_other"),
				Yes(club, "c2"), Yes(club, "c3"), Yes(club, "c4"), Answer(club, "TMPName"), Answer(club, "TMPId"), Answer(club, "TMPAddress"), "", Answer(club, "TMPAddress2"), "",
				Yes(club, "c5"), Yes(club, "c6"), Yes(club, "c7"), Answer(club, "c8number"), Yes(club, "c9"), Answer(club, "c9_country"),
				Yes(club, "c10"), Answer(club, "c10number"), Answer(club, "c11number"), Answer(club, "IRSCenter"), Yes(club, "amended"),
				AccountingBusinessLogic.GetCashDonations(club, new DateTime(2009, 8, 28), new DateTime(2009, 12, 31)), new Hashtable(),
				out i1065, out schedD, out K1s);

			// The PDF is built in memory and only then written to final.pdf in the working
			// directory, replacing any earlier file, before the shell opens it with the associated
			// viewer.
			java.io.ByteArrayOutputStream os = new java.io.ByteArrayOutputStream();
			new JalmeTro.ClubAccounting.TaxPrinter2009PDF.PDFGenerator(club).Generate(i1065, schedD, K1s, ref os);

			java.io.FileOutputStream f = new java.io.FileOutputStream("final.pdf");
			f.write(os.toByteArray());
			f.flush();
			f.close();
			Process.Start("final.pdf");
		}

		private static string Answer(DesktopClub club, string question)
		{
			// Each answer is stored under "schB_" plus the question, so "city" reads schB_city.
			return club.GetNodeString(RegistryKey, "schB_" + question, "");
		}

		private static bool Yes(DesktopClub club, string question)
		{
			return club.GetNodeBool(RegistryKey, "schB_" + question, false);
		}
		/// <summary>
		/// True when updates were downloaded: the program then ends so they can be installed.
		/// </summary>
		private static bool DownloadUpdates()
		{
			TP2009Update update = new TP2009Update();
			// Patches go to a patches folder under local application data, in a folder named by
			// AppInfo.Title, and that folder is emptied before every check.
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
			// Any result other than Downloaded lets the program continue without updating.
			return update.Result == UpdateResult.Downloaded;
		}

		/// <summary>
		/// The serial number is kept per club under the Clubs subkey and written back only when
		/// activation succeeds.
		/// </summary>
		private static bool ActivateProduct(DesktopClub club)
		{
			// CreateSubKey opens the Clubs subkey or creates it. Each club's serial is a value
			// named by the club ID in invariant digits, so ID 12 uses "12".
			RegistryKey clubs = Registry.CurrentUser.CreateSubKey(RegistryKey + @"\Clubs");
			string clubKey = club.ID.ToString(CultureInfo.InvariantCulture);

			using (ProductActivation activation = new ProductActivation())
			{
				activation.UsesGroupName = true;
				activation.RegistryPath = RegistryKey;
				// A club with no stored serial starts with an empty one.
				activation.SerialNumber = clubs.GetValue(clubKey, "") as string;
				activation.GroupName = club.Name;
				activation.ValidatingSerialNumber += new CancelEventHandler(ValidateSerialNumber);

				// The dialog appears only when the product is not yet activated. IsActivated is
				// read again afterwards, so the result reflects whatever happened in the dialog.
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

		/// <summary>
		/// Cancelling the event rejects the serial. The prefix test is case-insensitive through
		/// ToUpper and includes the space, so "ctw 10..." passes and "CTW10..." does not.
		/// </summary>
		private static void ValidateSerialNumber(object sender, CancelEventArgs e)
		{
			ProductActivation activation = (ProductActivation)sender;
			// The 2009 serials follow the 2007 and 2008 rule: the year after the tax year.
			if (!activation.SerialNumber.ToUpper().StartsWith("CTW 10"))
				e.Cancel = true;
		}
	}
}
