using System;
using System.Collections;
using System.Diagnostics;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2009
{
	public partial class TaxPrinter
	{
		/// <summary>
		/// The club's 2009 return, Form 1065, Schedule D and every member's K-1, with the Schedule
		/// B answers saved for the club under RegistryKey (defaults where none).
		/// </summary>
		static partial void PrintReturn(DesktopClub club)
		{
			DateTime startDate = DateTime.Now;
			if (!AccountingBusinessLogic.FirstTransactionDate(club, 0, 0, true, ref startDate))
				startDate = new DateTime(DateTime.Now.Year, 1, 1);

			ReportTaxPrinter2009.C1065 i1065;
			ReportTaxPrinter2009.CSchedD schedD;
			ArrayList K1s;
			new ReportTaxPrinter2009(club, false).CalculateReport(club.Name, club.EIN, Answer(club, "street"), Answer(club, "city"), "", "",
				club.GetNodeDateTime(RegistryKey, "schB_startDate", startDate), club.GetNodeInt(RegistryKey, "schB_c1", 1), Answer(club, "c1_other"),
				Yes(club, "c2"), Yes(club, "c3"), Yes(club, "c4"), Answer(club, "TMPName"), Answer(club, "TMPId"), Answer(club, "TMPAddress"), "", Answer(club, "TMPAddress2"), "",
				Yes(club, "c5"), Yes(club, "c6"), Yes(club, "c7"), Answer(club, "c8number"), Yes(club, "c9"), Answer(club, "c9_country"),
				Yes(club, "c10"), Answer(club, "c10number"), Answer(club, "c11number"), Answer(club, "IRSCenter"), Yes(club, "amended"),
				AccountingBusinessLogic.GetCashDonations(club, new DateTime(2009, 8, 28), new DateTime(2009, 12, 31)), new Hashtable(),
				out i1065, out schedD, out K1s);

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
			return club.GetNodeString(RegistryKey, "schB_" + question, "");
		}

		private static bool Yes(DesktopClub club, string question)
		{
			return club.GetNodeBool(RegistryKey, "schB_" + question, false);
		}
	}
}
