using System;
using System.Collections;
using System.Data;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.JALVEFEN;

namespace JalmeTro.ClubAccounting.Example {
	/// <summary>
	/// Creates "Example Investment Club" in the user's club database (the one the tax printers
	/// read) with three members and the tax year 2011, then prints its balance sheet, member status
	/// and valuation statement at the end of the year. A second run finds the club and only prints.
	/// </summary>
	static class Program {
		const string ClubName = "Example Investment Club";
		static readonly DateTime YearStart = new DateTime(2011, 1, 1), YearEnd = new DateTime(2011, 12, 31);

		static void Main() {
			using (ClubManager manager = new ClubManager()) {
				DesktopClub club = null;
				// If several clubs share the name, the last one listed wins.
				foreach (DesktopClub c in manager.Clubs) {
					if (c.Name == ClubName) club = c;
				}
				// Only a new club gets the year recorded, so a second run does not post everything
				// again.
				if (club == null) {
					club = manager.AddClub(ClubName);
					RecordYear(club);
					Console.WriteLine("Created \"{0}\" with the tax year 2011", ClubName);
				} else {
					Console.WriteLine("Found \"{0}\"", ClubName);
				}
				Console.WriteLine("in {0}", ((DesktopClubAccountingFactory)club.Factory).DatabasePath);
				PrintReports(club);
			}
		}

		/// <summary>
		/// Deposits, two buys, a dividend, interest, a sale with a gain, an expense, the year-end
		/// valuation and the distribution of the year's earnings.
		/// </summary>
		static void RecordYear(DesktopClub club) {
			// Stays 0 if no account has the brief name Broker.
			int broker = 0;
			foreach (CAccount account in club.loadAllAccounts(YearStart)) {
				if (account.cca_brief_name == "Broker") broker = account.cca_id;
			}
			// Member ID to amount paid in: 1000, 2000 and 1000, 4000 in all.
			Hashtable deposits = new Hashtable();
			deposits[NewMember(club, "Ann", "Lee", "123-45-6789", "12 Oak St", "Lancaster", "PA", "17601")] = 1000.0;
			deposits[NewMember(club, "Bob", "Ray", "234-56-7890", "40 Elm Ave", "Harrisburg", "PA", "17101")] = 2000.0;
			deposits[NewMember(club, "Cara", "Diaz", "345-67-8901", "7 Pine Rd", "Wilmington", "DE", "19801")] = 1000.0;
			MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), broker, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "Contributions");

			int abc = Security.Create(club, "ABC", "ABC Corp", 0, 1, "", 1);
			int xyz = Security.Create(club, "XYZ", "XYZ Inc", 0, 1, "", 1);
			// The returned ID is kept because the sale needs the tax lot of this buy.
			int buy = RecordTrade.RecordBuy(club, abc, 2000, new DateTime(2011, 2, 1), "Buy 20 ABC", 20, 10, 0, broker);
			RecordTrade.RecordBuy(club, xyz, 1500, new DateTime(2011, 3, 1), "Buy 50 XYZ", 50, 0, 0, broker);
			Dividends.RecordIncome(club, abc, 40, TAccount.DIST_DIVIDEND, new DateTime(2011, 6, 15), broker, "ABC dividend", new DateTime(2011, 6, 1));
			AccountIncome.RecordAccountIncome(club, 12, new DateTime(2011, 6, 30), broker, "Interest", TAccount.DIST_INTEREST);
			Hashtable lots = new Hashtable();
			// Maps the lot of the ABC buy to 10.0, the same count the sell call is given.
			lots[JalmeTro.ClubAccounting.Main.GetTaxLotFromSecLedger(club, buy)] = 10.0;
			RecordTrade.RecordSell(club, abc, 130, new DateTime(2011, 9, 1), "Sell 10 ABC at 130", 10, lots, broker, false);
			Expense.RecordExpense(club, TAccount.EXPENSE, TAccount.DISTSCHEME_BY_SHARE, true, 25, broker, new DateTime(2011, 10, 1), "Annual fee", new ArrayList());

			ArrayList held = club.loadAllSecurities(YearEnd);
			foreach (Security security in held) {
				// ABC is priced at 125, and every other holding at 32.
				security.price = security.ID == abc ? 125 : 32;
			}
			// Runs after the prices are set, so the valuation takes them.
			ValuationDate.CreateValuation(club, YearEnd, held);
			club.Distribute(2011, new Hashtable(), new Hashtable(), 0, null);
		}

		static int NewMember(DesktopClub club, string first, string last, string ssn, string street, string city, string state, string zip) {
			// Insert comes before the fields are set and InsertProfile after them. The ID is read
			// last.
			DesktopMember member = ((DesktopClubAccountingFactory)club.Factory).MakeMember(club);
			member.Insert();
			member.FirstName = first;
			member.LastName = last;
			member.SSN = ssn;
			member.Street1 = street;
			member.City = city;
			member.State = state;
			member.Zip = zip;
			member.InsertProfile();
			return member.ID;
		}

		/// <summary>
		/// The year's balance sheet, the members' status and the valuation statement at its end.
		/// </summary>
		static void PrintReports(DesktopClub club) {
			ReportsDelegate reports = new ReportsDelegate(club);
			// Only the first row of ReportTable is read.
			DataRow sheet = reports.GetBalanceSheetData(YearStart, YearEnd, false).Tables["ReportTable"].Rows[0];
			Console.WriteLine();
			Console.WriteLine("Balance sheet {0} - {1}", YearStart.ToShortDateString(), YearEnd.ToShortDateString());
			// Pairs of label and ReportTable column name. The loop steps by 2, so the array must
			// keep an even length.
			string[] lines = { "Dividends", "QDiv", "Interest", "Interest", "Short-term gains", "Short", "Long-term gains", "Long",
				"Expenses", "Expenses", "Net profit", "NetProfit", "Cash", "TotalCash", "Investments (cost)", "Investments", "Total assets", "TotalAssets" };
			for (int i = 0; i < lines.Length; i += 2) {
				Console.WriteLine("  {0,-20}{1,12:N2}", lines[i], sheet[lines[i + 1]]);
			}

			DataSet status = reports.GetMemberStatusReportData(YearEnd, YearEnd, YearStart);
			Console.WriteLine();
			Console.WriteLine("Member status {0}", YearEnd.ToShortDateString());
			Console.WriteLine("  {0,-14}{1,12}{2,12}{3,12}{4,9}", "Member", "Paid in", "Units", "Value", "Share");
			foreach (DataRow row in status.Tables["MemberStatusTable"].Rows) {
				// Name is cast to string, so that column must not hold DBNull.
				Console.WriteLine("  {0,-14}{1,12:N2}{2,12:N3}{3,12:N2}{4,9}", ((string)row["Name"]).Trim(), row["TotalPaidIn"], row["UnitsOwned"], row["CurrentValue"], row["PercentOwnership"]);
			}
			DataRow total = status.Tables["MemberStatusTotalsTable"].Rows[0];
			Console.WriteLine("  {0,-14}{1,12:N2}{2,12:N3}{3,12:N2}{4,9}", "Total", total["T_TotalPaidIn"], total["T_UnitsOwned"], total["T_CurrentValue"], total["T_PercentOwnership"]);

			DataSet valuation = reports.GetValuationStatementData(YearEnd, YearStart);
			DataRow summary = valuation.Tables["SummaryTable"].Rows[0];
			Console.WriteLine();
			Console.WriteLine("Valuation statement {0}, unit value {1:N4}", YearEnd.ToShortDateString(), summary["UnitVal"]);
			foreach (DataRow row in valuation.Tables["DataTable"].Rows) {
				Console.WriteLine("  {0,-5}{1,6} shares at {2,8:N2}{3,12:N2}   cost {4:N2}", row["Ticker"], row["Shares"], row["PricePerShare"], row["TotVal"], row["TotCost"]);
			}
			Console.WriteLine("  {0,-32}{1,12:N2}", "Cash", summary["CAcctVal"]);
			Console.WriteLine("  {0,-32}{1,12:N2}", "Total", summary["TSCVal"]);
		}
	}
}
