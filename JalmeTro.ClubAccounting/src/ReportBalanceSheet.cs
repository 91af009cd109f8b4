/*
 * Builds period totals for a balance-sheet style report between two dates. CalculateReport fills
 * Dists with capital gains from sales and gain distributions, keyed by gain type, plus charitable
 * giving. It then takes a ReportJournal's beginning and ending totals for income, expenses,
 * paid-in capital and withdrawals and stores them in Report under string keys. TotalIncome and
 * TotalExpenses are summed from those entries.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
	public class ReportBalanceSheet : Report {
		/// <summary>
		/// Dists maps a gain or distribution type to a summed double, and Report maps string names
		/// to doubles. Both are filled with Add, which throws on a key already present, so
		/// CalculateReport runs once per instance.
		/// </summary>
		public Hashtable Dists;
		public Hashtable Report;
		public ArrayList CashAccounts;

		/// <summary>
		/// CalculateReport adds to these totals and never resets them, so they start from zero only
		/// on a new instance. Dist ends up holding the last term added.
		/// </summary>
		public double TotalIncome;
		public double Dist;
		public double TotalExpenses;

		public ReportBalanceSheet(Club club) : base(club) {
			this.club = club;
			Dists = new Hashtable();
			Report = new Hashtable();
		}

		public Boolean CalculateReport(DateTime StartDate, DateTime EndDate){
			return CalculateReport(StartDate, EndDate, null);
		}

		public Boolean CalculateReport(DateTime StartDate, DateTime EndDate, 
			IProgressHandler progressForm)
		{
			Boolean bProgressForm = (progressForm != null);

			// Assumptions:
			// (1) the end date is after the start date

			#region Data Loading 2

			// gives a list of cash accounts & their balances
			CashAccounts = club.loadAllAccounts(EndDate);

			DataSource conn = this.club.DB;
			IDbCommand command;

			// dividends, interest, cap gains

			// Load gains from sales
			command = conn.Cmd(
				" select csl_date as EventDate, " +
				"                           ctl_tax_date as TaxDate, " +
				"                         csl_cost_basis + csl_sale_basis as Amount " +
				
				" FROM "
					+ club.DB.Prefix + "ICA_TAX_LOT_DATE AS TLD "
					+ " INNER JOIN ("
					+ club.DB.Prefix + "ICA_TRANSACTION AS T INNER JOIN "
					+ club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL "
					+ "ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_club = SL.csl_club)) "
					+ "ON (TLD.ctl_id = SL.csl_tax_lot) AND (TLD.ctl_club = SL.csl_club) " + 
				
				"  where csl_club  = @club " +
				"                       and csl_date <= @end_date " +
				"                     and csl_date >= @start_date " +
				"                   and (ctx_type = "
					+ TAccount.SELL_SECURITY
					+ "                   or csl_type = 1) "
				);
			// The sales query returns each security ledger row in the range that belongs to a sell
			// transaction or has ledger type 1. Its gain is cost basis plus sale basis, and its
			// tax date is the tax lot's date.
			club.DB.Param(command, "@club", club.ID);
			club.DB.Param(command, "@end_date", EndDate);
			club.DB.Param(command, "@start_date", StartDate);

			// The four gain buckets start at zero so the totals below find them even when no rows
			// match.
			Dists.Add(TAccount.DIST_US_STCG, 0.0);
			Dists.Add(TAccount.DIST_US_MTCG, 0.0);
			Dists.Add(TAccount.DIST_US_LTCG, 0.0);
			Dists.Add(TAccount.DIST_US_5YCG, 0.0);

			if(bProgressForm) {
				progressForm.Progress(0.05, "Processing gains ...");
			}

			using (IDataReader reader = command.ExecuteReader()) {
                int EventDate = reader.GetOrdinal("EventDate");
                int TaxDate = reader.GetOrdinal("TaxDate");
                int Amount = reader.GetOrdinal("Amount");

                while (reader.Read()) {
                    Double amount = (Double)reader.GetDecimal(Amount);
                    // Get_Gain_Type classifies each gain from its event date, tax date and amount;
                    // a type not seeded above gets its own entry. For example, a sale giving 150
                    // and then a distribution of 25 of the same type leaves that bucket at 175.
                    Int32 type = Main.Get_Gain_Type(reader.GetDateTime(EventDate), reader.GetDateTime(TaxDate), amount);

                    if (Dists.ContainsKey(type)) {
                        Double sum = (Double)Dists[type];
                        sum += amount;
                        Dists[type] = sum;
                    } else Dists.Add(type, amount);
                }
            }

			// Investments

			// Load distributions from account

			command = conn.Cmd(
				" select cin_type as GainType, " +
				"                                         cin_date as EventDate, " +
				"                                   cin_date as TaxDate, " +
				"                                      cin_amount as Amount " +
				" from "
					+ club.DB.Prefix + "ICA_INCOME I "
					+ "inner join "
					+ club.DB.Prefix + "ICA_TRANSACTION T "
					+ "on I.cin_club = T.ctx_club " +
				"                                               and I.cin_transaction = T.ctx_id " +
				
				"                        where cin_type in (" 
					+ TAccount.DIST_US_STCG + ", " 
					+ TAccount.DIST_US_MTCG + ", " 
					+ TAccount.DIST_US_LTCG + ", " 
					+ TAccount.DIST_US_5YCG + ")" 
				
				+"    and ctx_date <= @end_date " +
				"                       and ctx_date >= @start_date " +
				"                     and cin_club  = @club " +""

			);

			// This query reads income rows whose type is one of the four distribution buckets,
			// filtered by transaction date, so distributions add into the same buckets as realized
			// gains.
			club.DB.Param(command, "@end_date", EndDate);
			club.DB.Param(command, "@start_date", StartDate);
			club.DB.Param(command, "@club", club.ID);

			if(bProgressForm) {
				progressForm.Progress(0.05);
			}

			using (IDataReader reader = command.ExecuteReader()) {
                int GainType = reader.GetOrdinal("GainType");
                int EventDate = reader.GetOrdinal("EventDate");
                int TaxDate = reader.GetOrdinal("TaxDate");
                int Amount = reader.GetOrdinal("Amount");

                while (reader.Read()) {
                    // Widened to Int32 because Hashtable compares boxed keys with Equals, and a
                    // boxed byte never equals a boxed Int32 of the same value.
                    Int32 type = reader.GetByte(GainType);
                    Double amount = (Double)reader.GetDecimal(Amount);

                    if (Dists.ContainsKey(type)) {
                        Double sum = (Double)Dists[type];
                        sum += amount;
                        Dists[type] = sum;
                    } else Dists.Add(type, amount);
                }

			}


			command = conn.Cmd(
				" select cex_transaction, " +
				"                     cex_amount as CashAmount, " +
				"                   sum(csl_sale_basis) as StockValue " + 
				
				" FROM (" + club.DB.Prefix + "ICA_TRANSACTION AS T INNER JOIN "
					+ club.DB.Prefix + "ICA_EXPENSE AS EX "
					+ " ON (T.ctx_id = EX.cex_transaction) AND (T.ctx_club = EX.cex_club)) LEFT JOIN "
					+ club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL "
					+ "ON (EX.cex_transaction = SL.csl_transaction) AND (EX.cex_club = SL.csl_club) " +
				
				"  where ctx_type  = "
					+ TAccount.CHARITY + " " +
				
				"                     and ctx_club  = @club " +
				"                    and ctx_date <= @end_date " +
				"                  and ctx_date >= @start_date " +
				" group by cex_transaction, cex_amount "
				);

			// The charity query pairs each charitable expense transaction with the summed sale
			// basis of any securities it gave. The left join keeps cash-only gifts, whose
			// StockValue is null.
			club.DB.Param(command, "@club", club.ID);
			club.DB.Param(command, "@end_date", EndDate);
			club.DB.Param(command, "@start_date", StartDate);

			if(bProgressForm) {
				progressForm.Progress(0.05);
			}

			using (IDataReader reader = command.ExecuteReader()) {
				int CashAmount = reader.GetOrdinal("CashAmount");
				int StockValue = reader.GetOrdinal("StockValue");

				int type = TAccount.DIST_CHARITY;
				// Seeded before the loop so the charity total exists even when there are no gifts.
				Dists.Add(type, 0.0);

				while (reader.Read()) {

					// Cash plus donated stock, with null stock counted as zero: cash 100 with
					// stock bases 200 and 50 gives 350.
					double amount
						= (
							(double)reader.GetDecimal(CashAmount) +
							(reader.IsDBNull (StockValue) ? 0.0 : (double)reader.GetDecimal(StockValue))
						);

					Dists[type] = (double)Dists[type] + amount;
				}

			}
			#endregion

			#region Data Loading

			// spent
			ReportJournal rj = new ReportJournal(club);
			// The journal supplies totals at the start and end of the range. Income and expense
			// entries below are their differences; for example, IncomeDiv of 40 at the start and
			// 100 at the end gives 60.
			rj.loadTransactions(StartDate, EndDate, EndDate.Year, progressForm);

			ReportJournal.CTotal beg = rj.beg;
			ReportJournal.CTotal end = rj.end;
			var jt = rj.Transactions;
			
			if(bProgressForm) {
				progressForm.Progress(0.05, "Calculating totals ...");
			}

			double NetAssets = 0;
			double Liabilities = 0;

			// get cash account balances
			foreach(CAccount ca in CashAccounts) {
				// Petty cash balances are left out of net assets.
				if(!ca.cca_is_petty_cash) {
					NetAssets += ca.balance;
				}
			}
			
			// Liabilities is paid-in capital less withdrawal liabilities at the end of the range.
			Liabilities = end.PaidIn - end.WithdrawalLiabilities;

			// add "outstanding" shares to net assets
			NetAssets += end.Invested;

			// add unrealized gain/loss to net assets
			this.Report.Add("UnrealizedGains", NetAssets - Liabilities);

			// UnrealizedGains above is NetAssets less Liabilities. Invested and PaidIn are end
			// values, while WithdrawalLiabilities is the beginning value minus the end value.
			this.Report.Add("Total", NetAssets);
			this.Report.Add("INCOME_Div", end.IncomeDiv-beg.IncomeDiv);
			this.Report.Add("INCOME_Int", end.IncomeInt-beg.IncomeInt);
			this.Report.Add("INCOME_TFInt", end.IncomeTFInt-beg.IncomeTFInt);
			this.Report.Add("INCOME_Misc", end.IncomeMisc-beg.IncomeMisc);
			this.Report.Add("EXPENSE", end.Expense-beg.Expense);
			this.Report.Add("ND_EXPENSE", end.ND_Expense-beg.ND_Expense);
			this.Report.Add("FORTAX", end.ForTax-beg.ForTax);
			this.Report.Add("Invested", end.Invested);
			this.Report.Add("PaidIn", end.PaidIn);
			this.Report.Add("WithdrawalLiabilities", -end.WithdrawalLiabilities + beg.WithdrawalLiabilities);

			// Each statement assigns the term to Dist and adds it to the total, so expenses are
			// EXPENSE, ND_EXPENSE, FORTAX and the charity bucket.
			TotalExpenses += Dist= (double)this.Report["EXPENSE"];
			TotalExpenses += Dist= (double)this.Report["ND_EXPENSE"];
			TotalExpenses += Dist= (double)this.Report["FORTAX"];
			TotalExpenses += Dist= (double)Dists[TAccount.DIST_CHARITY];

			// Income adds dividends, interest, tax-free interest, the four gain buckets and
			// miscellaneous income.
			TotalIncome += Dist= (double)this.Report["INCOME_Div"];
			TotalIncome += Dist= (double)this.Report["INCOME_Int"];
			TotalIncome += Dist= (double)this.Report["INCOME_TFInt"];
			
			TotalIncome += Dist= (double)Dists[TAccount.DIST_US_STCG];
			TotalIncome += Dist= (double)Dists[TAccount.DIST_US_MTCG];
			TotalIncome += Dist= (double)Dists[TAccount.DIST_US_LTCG];
			TotalIncome += Dist= (double)Dists[TAccount.DIST_US_5YCG];

			TotalIncome += Dist= (double)this.Report["INCOME_Misc"];

			#endregion

			if(bProgressForm) {
				progressForm.Progress(0.05, "Finalizing ...");
			}

			// Returns true whenever the method finishes; query and lookup failures surface as
			// exceptions.
			return true;
		}
	}
}
