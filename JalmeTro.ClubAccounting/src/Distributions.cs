/*
 * Splits a club's yearly income, gains, expenses and charity among its members by their unit
 * holdings, and stores the result as distribution-to-member rows. GetTransactions collects the
 * year's distributable items as dist_type objects. Distribute_To_Members removes any earlier
 * postings for the year, creates a new POST_EARNINGS transaction unless WD_only is set, and hands
 * off to one of two allocation schemes chosen by club.distribution_type. Both schemes start from
 * holdings at the start of the year and replay the year's unit ledger in date order, paying
 * withdrawing members before dividing what remains at year end. The driver then writes unit ledger
 * markers, corrects negative member basis and refreshes the unit ledger through Valuations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Holds only static members, so every call works directly on the Club passed in and its DB
	/// connection and table prefix.
	/// </summary>
	public sealed class Distributions
	{
		/// <summary>
		/// The private constructor stops instances from being created.
		/// </summary>
		private Distributions(){}

		/// <summary>
		/// Returns the distinct years of this club's POST_EARNINGS postings, newest first, as boxed
		/// ints. One is subtracted from ctx_date before taking the year, so a posting dated 1
		/// January of the next year (the date Distribute_To_Members gives it) is counted under the
		/// year it closes. For example, 2005-01-01 is reported as 2004.
		/// </summary>
		public static ArrayList GetDistributionYears(Club club)
		{
			ArrayList years = new ArrayList();
			IDbCommand cmd = club.DB.Cmd(
				"   select distinct YEAR(ctx_date-1) as Yr" + 
				"       from " + club.DB.Prefix + "ica_transaction" + 
				"                        where ctx_club=@club and " + 
				"                           ctx_type=" + TAccount.POST_EARNINGS +
				"    order by YEAR(ctx_date-1) desc " +
				"                         ");

			club.DB.Param(cmd, "@club", club.ID);
			IDataReader r = cmd.ExecuteReader();
			try{
				// The ordinal is looked up once, outside the loop.
				int i = r.GetOrdinal("Yr");
				while(r.Read())
				{
					// Parsing through the string form accepts whatever numeric type the database
					// returns for YEAR().
					int year = Int32.Parse(r[i].ToString());
					years.Add(year);
				}
			}
			finally
			{
				// The finally block closes the reader even when parsing throws.
				r.Close();
			}
			return years;
		}

		// returns an ArrayList of dist_type
		public static ArrayList GetTransactions(Club club, DateTime start_date, DateTime end_date)
		{
			IDbCommand  cmd			= null;
			IDataReader r			= null;
			ArrayList   transactions = new ArrayList();

			cmd = club.DB.Cmd(
				" SELECT SL.csl_date AS DateStamp,         SL.csl_sale_basis + SL.csl_cost_basis AS Amount,         TL.ctl_tax_date as TaxDate,         0 as MainType,         0 as IsDeductable,         -2 AS Type,         0 AS Method,         0 AS TransactionID " + 
				"  FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN " + 
				"        " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN " +
				"        " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id" + 
				"  WHERE (SL.csl_date <= @end_date) AND " + 
				"        (SL.csl_club = @club_id) AND " + 
				"        (SL.csl_date >= @start_date) AND " +
				"        (T.ctx_type = " + TAccount.SELL_SECURITY +" or SL.csl_type = 1)" +
				"    union all " +
				"    SELECT SL.csl_date AS DateStamp, " + 
				"         SL.csl_sale_basis AS Amount, " + 
				"         TL.ctl_tax_date as TaxDate, " + 
				"         0 as MainType, " +
				"         0 as IsDeductable, " +
				"         -2 AS Type,  " +
				"         0 AS Method,  " +
				"         0 AS TransactionID" + 
				"  FROM  (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN " + 
				"         " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN " + 
				"         " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id" + 
				"  WHERE (SL.csl_date <= @end_date) AND " +
				"        (SL.csl_club = @club_id) AND " +
				"        (SL.csl_date >= @start_date) AND" +
				"        (SL.csl_type = 2) AND" +
				"        (SL.csl_sale_basis > 0)" +
				"    union all" +
				" SELECT T.ctx_date AS DateStamp, " + 
				"         SUM(- EX.cex_amount) AS Amount, " + 
				"         T.ctx_date AS TaxDate, " + 
				"         T.ctx_type AS MainType, " + 
				"         EX.cex_is_deductable as IsDeductable, " +
				"         -3 as Type, " + 
				"         EX.cex_does_distribute_by_member AS Method, " +
				"         0 AS TransactionID" + 
				"  FROM  " + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN " +
				"        " + club.DB.Prefix + "ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction" + 
				"  WHERE (T.ctx_date <= @end_date) AND " + 
				"        (T.ctx_club = @club_id) AND " + 
				"        (T.ctx_type IN (" + TAccount.EXPENSE + ", " + TAccount.CHARITY + ")) AND " + 
				"        (T.ctx_date >= @start_date) " +
				" GROUP BY T.ctx_date, T.ctx_type, EX.cex_is_deductable, EX.cex_does_distribute_by_member" +
				"    union all" +
				"    SELECT SL.csl_date AS DateStamp, " + 
				"         SUM(- SL.csl_sale_basis) AS Amount, " + 
				"         SL.csl_date AS TaxDate, " + 
				"         0 as MainType, " +
				"         0 as IsDeductable, " +
				TAccount.DIST_CHARITY + " AS Type, " +
				"         EX.cex_does_distribute_by_member AS Method, " +
				"         0 AS TransactionID" + 
				"  FROM  (" + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN " + 
				"         " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL ON T.ctx_club = SL.csl_club AND T.ctx_id = SL.csl_transaction) INNER JOIN " + 
				"         " + club.DB.Prefix + "ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction" + 
				"  WHERE (T.ctx_date <= @end_date) AND " + 
				"        (T.ctx_club = @club_id) AND " + 
				"        (T.ctx_type = " + TAccount.CHARITY + ") AND " + 
				"        (T.ctx_date >= @start_date) " +
				" GROUP BY SL.csl_date, EX.cex_does_distribute_by_member" +
				"    union all" +
				"    SELECT T.ctx_date AS DateStamp,         I.cin_amount AS Amount,         T.ctx_date AS TaxDate,         I.cin_type as MainType,         0 as IsDeductable,         -4 as Type,         0 AS Method,         I.cin_transaction AS TransactionID" + 
				"  FROM  (" + club.DB.Prefix + "ICA_INCOME I INNER JOIN " + 
				"         " + club.DB.Prefix + "ICA_TRANSACTION T ON I.cin_club = T.ctx_club AND I.cin_transaction = T.ctx_id) LEFT OUTER JOIN " + 
				"         " + club.DB.Prefix + "ICA_CASH_ACCOUNT CA ON I.cin_club = CA.cca_club AND I.cin_cash_account = CA.cca_id" + 
				"  WHERE (T.ctx_date <= @end_date) AND " + 
				"        (T.ctx_club = @club_id) AND " +
				"        (T.ctx_date >= @start_date)" +
				"				AND (I.cin_type <> " + TAccount.DIST_RETURN_OF_CAPITAL + ") " +
				"				AND ((I.cin_cash_account IS NULL) OR (CA.cca_is_petty_cash=0))" +
				"    union all" +
				"    SELECT T.ctx_date AS DateStamp, " +
				"       - I.cin_amount AS Amount, " +
				"         T.ctx_date AS TaxDate, " +
				"         0 as MainType, " +
				"         0 as IsDeductable, " +
				"         I.cin_type AS Type," + 
				"         0 AS Method, " +
				"         0 AS TransactionID" + 
				"  FROM  (" + club.DB.Prefix + "ICA_INCOME I INNER JOIN " + 
				"         " + club.DB.Prefix + "ICA_TRANSACTION T ON I.cin_club = T.ctx_club AND I.cin_transaction = T.ctx_id) LEFT OUTER JOIN " + 
				"         " + club.DB.Prefix + "ICA_CASH_ACCOUNT CA ON I.cin_club = CA.cca_club AND I.cin_cash_account = CA.cca_id" + 
				"  WHERE (T.ctx_date <= @end_date) AND " + 
				"        (T.ctx_club = @club_id) AND " +
				"        (T.ctx_date >= @start_date) AND " +
				"        (I.cin_type = " + TAccount.DIST_FOREIGN_TAX + ")" +
				"    union all" +
				"    SELECT T.ctx_date AS DateStamp, " +
				"       - TR.ctr_service_charge AS Amount, " +
				"         T.ctx_date AS TaxDate, " +
				"         0 as MainType, " +
				"         0 as IsDeductable, " +
				TAccount.DIST_EXPENSE+ " AS Type,         0 AS Method,         0 AS TransactionID" + 
				"  FROM  " + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN " + 
				"        " + club.DB.Prefix + "ICA_TRADE TR ON T.ctx_club = TR.ctr_club AND T.ctx_id = TR.ctr_transaction" + 
				"  WHERE (T.ctx_date <= @end_date) AND " + 
				"        (T.ctx_club = @club_id) AND " + 
				"        (T.ctx_date >= @start_date) AND " + 
				"        (T.ctx_type IN (" + TAccount.BUY_SECURITY + ", " + TAccount.DRIP_BUY + ")) AND " +
				"        ((T.ctx_date < @year2001) OR (TR.ctr_service_charge_is_expense <> 0))" +
				"   order by 1 " +
				"                   ");
			
			// end_date is the exclusive start of the next year, so one day is taken off for the
			// inclusive <= tests. For tax year 2004, end_date is 2005-01-01 and @end_date is
			// 2004-12-31.
			club.DB.Param(cmd, "@end_date",   end_date.AddDays(-1));
			club.DB.Param(cmd, "@club_id",    club.ID);
			club.DB.Param(cmd, "@start_date", start_date);
			// Only the service-charge select uses this value. Charges dated before it always
			// count, and later ones count only when ctr_service_charge_is_expense is set.
			club.DB.Param(cmd, "@year2001",   new System.DateTime(2001,1,1));

			r = cmd.ExecuteReader();
			while(r.Read())
			{
				DateTime	TaxDate			= (DateTime)r["TaxDate"];
				int			mainType		= (int)r["MainType"];
				// Parsing through a string turns any numeric flag column into a bool.
				bool		isDeductable	= int.Parse(r["IsDeductable"].ToString()) != 0 ? true : false;
				dist_type   d				= new dist_type();
				d.Date						= (DateTime) r["DateStamp"];
				// The SQL amount comes back as a decimal, so it must be unboxed as decimal before
				// it is converted to double.
				d.AmountUndistributed		= (double)(decimal)r["Amount"];
				d.Type						= (int)r["Type"];
				// For sale rows, the gain type comes from Main.Get_Gain_Type, given the sale date,
				// the tax lot date and the amount.
				if (d.Type == -2)
					d.Type = Main.Get_Gain_Type(d.Date, TaxDate, d.AmountUndistributed);
				// Income rows keep their real type in MainType. Foreign tax income is counted here
				// as a dividend, and its negated amount arrives separately from the foreign tax
				// select under its own type.
				if (d.Type == -4)
					d.Type = (mainType == TAccount.DIST_FOREIGN_TAX ? TAccount.DIST_DIVIDEND : mainType);
				if (d.Type == -3)
				{
					// Expense rows become deductible or non-deductible expense depending on
					// IsDeductable. Charity rows become DIST_CHARITY. Any other main type gives
					// -1.
					d.Type = (mainType == TAccount.EXPENSE ? (isDeductable ? TAccount.DIST_EXPENSE : TAccount.DIST_EXPENSE_NODEDUCT) : 
						(mainType == TAccount.CHARITY ? TAccount.DIST_CHARITY : -1));
				}
				d.Method					= (int)r["Method"];
				d.TransactionID				= (int)r["TransactionID"];
				// Any Method value above 1 is reduced to 1, so a positive flag always reads as 1.
				if (d.Method > 1) d.Method	= 1;
				transactions.Add(d);
			}
			r.Close();
			
			return transactions;
		}
		
		/// <summary>
		/// Maps member id to total cost basis from unit ledger rows dated up to and including date.
		/// A NULL sum becomes 0, and members with zero basis are kept.
		/// </summary>
		private static Hashtable MembersBasis(Club club, DateTime date)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;
			Hashtable   members = new Hashtable();

			cmd = club.DB.Cmd(
				" SELECT cul_member AS MemberID, SUM(cul_cost_basis) AS Basis " +
				"  FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER" +
				"  WHERE (cul_date <= @date) AND (cul_club = @club_id) " + 
				"  GROUP BY cul_member");

			club.DB.Param(cmd, "@date", date);
			club.DB.Param(cmd, "@club_id", club.ID);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				double basis = 0;
				if (!r.IsDBNull(r.GetOrdinal("Basis")))
					basis = (double)(decimal)r["Basis"];
				members[(int)r["MemberID"]] = basis;
			}
			r.Close();
			
			return members;
		}

		/// <summary>
		/// Maps member id to total units up to and including date, leaving out members whose total
		/// is exactly zero. The SUM is aliased Basis even though it holds units.
		/// </summary>
		private static Hashtable MembersUnits(Club club, DateTime date)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;
			Hashtable   members = new Hashtable();

			cmd = club.DB.Cmd(
				" SELECT cul_member AS MemberID, SUM(cul_units) AS Basis " +
				"  FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER" +
				"  WHERE (cul_date <= @date) AND (cul_club = @club_id) " + 
				"  GROUP BY cul_member");

			club.DB.Param(cmd, "@date", date);
			club.DB.Param(cmd, "@club_id", club.ID);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				double units = 0;
				if (!r.IsDBNull(r.GetOrdinal("Basis")))
					units = (double)(decimal)r["Basis"];
				if (units != 0)
				{
					members[(int)r["MemberID"]] = units;
				}
			}
			r.Close();
			
			return members;
		}

		/// <summary>
		/// Fills two parallel lists, member ids and unit totals, both as strings and ordered by
		/// largest holding first. Members with exactly zero units are skipped, and entries are
		/// appended to the lists the caller passes in.
		/// </summary>
		private static void arrMembersUnits(Club club, DateTime date, ref ArrayList Members, ref ArrayList Units)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;

			cmd = club.DB.Cmd(
				" SELECT cul_member AS MemberID, SUM(cul_units) AS Basis " +
				"  FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER" +
				"  WHERE (cul_date <= @date) AND (cul_club = @club_id) " + 
				"  GROUP BY cul_member ORDER BY SUM(cul_units) DESC");

			club.DB.Param(cmd, "@date", date);
			club.DB.Param(cmd, "@club_id", club.ID);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				double units = 0;
				if (!r.IsDBNull(r.GetOrdinal("Basis")))
					units = (double)(decimal)r["Basis"];
				if (units != 0)
				{
					// Ids are kept as text. Distribute_To_Members_Time appends more ids the same
					// way, sorts the list as text and parses each id back to an int.
					Members.Add(((int)r["MemberID"]) + "");
					Units.Add(units + "");
				}
			}
			r.Close();
		}

		/// <summary>
		/// Returns one member's total cost basis up to and including date, or 0 when the sum is
		/// NULL or no row comes back.
		/// </summary>
		public static double MemberBasis(Club club, DateTime date, int member_id)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;
			double      basis = 0;

			cmd = club.DB.Cmd(
				" SELECT SUM(cul_cost_basis) AS Basis " +
				"  FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER" +
				"  WHERE (cul_date <= @date) AND (cul_club = @club_id) " + 
				"        and cul_member=@member_id");

			club.DB.Param(cmd, "@date", date);
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@member_id", member_id);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				if (!r.IsDBNull(r.GetOrdinal("Basis")))
					basis = (double)(decimal)r["Basis"];
			}
			r.Close();
			
			return basis;
		}
		
		// Returns transaction_id

		public static int Distribute_To_Members(Club club, int tax_year, bool WD_only, Hashtable divRatios, 
			Hashtable ltcgRatios, double total_unrecap1250)
		{
			// Same as the full overload, but with no progress reporting.
			return Distribute_To_Members(club, tax_year, WD_only, divRatios, ltcgRatios, total_unrecap1250, null);
		}

		/// <summary>
		/// Recomputes a tax year's distributions and returns the new POST_EARNINGS transaction id,
		/// or 0 when WD_only is set. The year runs from 1 January of tax_year up to, but not
		/// including, 1 January of the next year. Progress is reported at 0.1 after cleanup, from
		/// 0.2 to 0.8 inside the chosen scheme, at 0.9 and at 1.
		/// </summary>
		public static int Distribute_To_Members(Club club, int tax_year, bool WD_only, Hashtable divRatios, 
			Hashtable ltcgRatios, double total_unrecap1250, IProgressHandler ProgressHandler)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;

			int        distribution_type = club.distribution_type;
			DateTime start_date = new DateTime(tax_year, 1, 1);
			DateTime end_date = new DateTime(tax_year + 1, 1, 1);

			// Finds earlier POST_EARNINGS postings for this year. The window is after start_date
			// and up to end_date plus one day, which for 2004 means after 2004-01-01 and up to
			// 2005-01-02. It therefore catches the posting dated 2005-01-01 but not one dated
			// exactly 2004-01-01.
			cmd = club.DB.Cmd(
				" SELECT ctx_id " +
				"  FROM  " + club.DB.Prefix + "ICA_TRANSACTION T" + 
				" WHERE ctx_club=@club_id and ctx_date>@start_date and ctx_date<=@end_date and ctx_type=" + TAccount.POST_EARNINGS + "; ");
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@start_date", start_date);
			club.DB.Param(cmd, "@end_date", end_date.AddDays(1));
			r = cmd.ExecuteReader();
			// The ids are kept as a comma-separated list of integers read from the database, for
			// use in the IN clauses below.
			string ids = "";
			while (r.Read())
			{
				int id = (int)r["ctx_id"];
				if (ids.Length > 0) ids += ",";
				ids += id;
			}
			r.Close();
			// Removes every distribution row dated in the same window, including rows written for
			// withdrawals during the year, so the scheme can write them again.
			cmd = club.DB.Cmd("DELETE FROM " + club.DB.Prefix + "ICA_Distribution_To_Member where cdm_club=@club_id and cdm_date>@start_date and cdm_date<=@end_date");
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@start_date", start_date);
			club.DB.Param(cmd, "@end_date", end_date.AddDays(1));
			cmd.ExecuteNonQuery();
			if (ids.Length > 0)
			{
				// The unit ledger rows of the old postings are deleted before the postings
				// themselves.
				cmd = club.DB.Cmd("DELETE FROM " + club.DB.Prefix + "ICA_Unit_Ledger where cul_club=@club_id and cul_transaction in (" + ids + ")");
				club.DB.Param(cmd, "@club_id", club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("DELETE FROM " + club.DB.Prefix + "ICA_Transaction where ctx_club=@club_id and ctx_id in (" + ids + ")");
				club.DB.Param(cmd, "@club_id", club.ID);
				cmd.ExecuteNonQuery();
			}
			if (ProgressHandler != null) ProgressHandler.Progress(0.1);

			int transaction_id = 0;
			// With WD_only set, only the withdrawal distributions are rebuilt. No posting is
			// created, and transaction_id stays 0.
			if (!WD_only)
			{
				transaction_id  = Main.CreateAccountTransaction(club, TAccount.POST_EARNINGS, "", end_date);
			}
			// club.distribution_type picks the scheme. Either scheme writes its rows under
			// transaction_id, plus rows under each withdrawal transaction.
			if (distribution_type == TAccount.DISTRIBUTION_SCHEME_NAIC)
			{
			Distribute_To_Members_NAIC(club, transaction_id, start_date, end_date, WD_only, divRatios, 
				ltcgRatios, total_unrecap1250, ProgressHandler);
			}
			else
			{
			Distribute_To_Members_Time(club, transaction_id, start_date, end_date, WD_only, divRatios, 
				ltcgRatios, total_unrecap1250, ProgressHandler);
			}
			// The insert below adds one unit ledger row per member for the new posting, holding
			// the sum of that member's distributions with zero units. QDIVIDEND and the two
			// POST_55 types are left out, because their amounts are portions of amounts already
			// counted under the dividend and gain types.
			if (!WD_only)
			{
				// Insert unit ledger markers for this transaction
				cmd = club.DB.Cmd(
				" insert into " + club.DB.Prefix + "ICA_unit_ledger(cul_club, " +
				"                              cul_transaction, " +
				"                              cul_date, " +
				"                              cul_member, " +
				"                              cul_cost_basis, " +
				"                              cul_units, " +
				"                              cul_use_valuation_statement, " +
				"                              cul_type, " +
				"                              cul_balance) " +
				"  select cdm_club,         cdm_transaction,         cdm_date,         " +
				"         cdm_member,         sum(cdm_amount),         0,1,0,0" +
				"  from " + club.DB.Prefix + "ica_distribution_to_member " + 
				"   where cdm_club=@club_id and cdm_transaction=@transaction_id and " +
				" cdm_type not in (" + TAccount.DIST_QDIVIDEND + "," + TAccount.DIST_US_STCG_POST_55 + "," + TAccount.DIST_US_LTCG_POST_55 + ") " +
				
				" group by cdm_member,cdm_club,cdm_date,cdm_transaction " );

				club.DB.Param(cmd, "@club_id",		club.ID);
				club.DB.Param(cmd, "@transaction_id",		transaction_id);
				cmd.ExecuteNonQuery();

				// let's see if we have any negative basis in club
				Hashtable membersBasis = MembersBasis(club, end_date);
				// Basis is measured at end_date, after the marker rows above, so it already
				// includes this year's distributions.
				foreach (int member_id in membersBasis.Keys)
				{
					double basis = (double)membersBasis[member_id];
					if (basis < 0)
					{
						// find out how much units were in club for this year
						cmd = club.DB.Cmd(
							" select count(*) from " + club.DB.Prefix + "ica_unit_ledger " + 
							" where cul_club=@club_id and " +
							"        cul_date>=@start_date and " +
							"        cul_date<@end_date ");
						club.DB.Param(cmd, "@club_id", club.ID);
						club.DB.Param(cmd, "@start_date", start_date);
						club.DB.Param(cmd, "@end_date", end_date);
						r = cmd.ExecuteReader();
						// Counts the club's unit ledger rows in the year for all members. When
						// there are none, basisDelta stays 0 and no adjustment is written for this
						// member.
						Int32 count = 0;
						while (r.Read())
						{
							count = (int)r[0];
						}
						r.Close();
						double basisDelta = 0;
						if (count > 0)
						{
							// club had income in this year (there is a good chance that unit price is > 0)
							// so we have to check year by year if there is still negative basis
							// until we find the first year without negative basis.
							// then we add correction deltas to all years were we had negative basis, starting
							// from the last one
							basisDelta = basis;
							// Lists earlier POST_EARNINGS postings dated up to start_date, oldest
							// first, so that basis can be checked at each of them in turn.
							cmd = club.DB.Cmd(
								"   select ctx_date, ctx_id   " +
								"                     from " + club.DB.Prefix + "ica_transaction " + 
								"                        where ctx_club=@club_id and              " +
								"	       ctx_type=" + TAccount.POST_EARNINGS + "	  and  ctx_date<=@start_date " +
								"                  order by ctx_date                        " +
								"                         "); 
							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@start_date", start_date);
							r = cmd.ExecuteReader();
							ArrayList perdists = new ArrayList();
							while (r.Read())
							{
								perdists.Add(new CDistDate(r.GetInt32(1), (DateTime)r[0]));
							}
							r.Close();
							// check for negative basis for all per-dists
							double startBasis = MemberBasis(club, start_date, member_id);
							// A negative basis at the start of the year means the deficit came
							// from earlier years. At each earlier posting where the member's basis
							// was negative on its date, any earlier adjustment is replaced by one
							// that brings the basis back to zero on that date.
							if (startBasis < 0) // if start basis was negative
							{
								foreach (CDistDate cdd in perdists)
								{
									DateTime dd = cdd.date;
									int transaction = cdd.transaction_id;
									startBasis = MemberBasis(club, dd, member_id);
									if (startBasis < 0)
									{
										// The member's existing DIST_BASIS_ADJ row and the
										// matching unit ledger row for that posting are removed
										// first, so that repeated runs replace the adjustment
										// instead of adding to it.
										Main.DeleteDistributionToMember(club, transaction, TAccount.DIST_BASIS_ADJ, member_id);
										Main.DeleteUnitLedger(club, transaction, member_id, 1);
										// The adjustment amount is positive. A basis of -120 gives
										// an adjustment of 120.
										Main.InsertDistributionToMember(club, transaction, dd, -startBasis, 
											TAccount.DIST_BASIS_ADJ, member_id);
										Main.InsertUnitLedger(club, dd, transaction, member_id, 0, 
											-startBasis, 0, false, 1);
									}
								}
								// Basis at year end is re-read after the earlier fixes. If it is
								// still negative and differs from the original value, it becomes
								// the year-end adjustment; otherwise basisDelta is 0. For example,
								// an original -50 that becomes -20 gives an adjustment of 20,
								// while a value still at -50 gives none.
								startBasis = MemberBasis(club, end_date, member_id);
								if ((startBasis < 0) && (startBasis != basisDelta))
									basisDelta = startBasis;
								else basisDelta = 0;
							}
						}
					    
						// When the start basis was not negative, basisDelta is still the original
						// basis. The correction is then posted under this year's posting, dated
						// end_date.
						if (basisDelta < 0)
						{
							Main.InsertDistributionToMember(club, transaction_id, end_date, -basisDelta, 
								TAccount.DIST_BASIS_ADJ, member_id);
							Main.InsertUnitLedger(club, end_date, transaction_id, member_id, 0, 
								-basisDelta, 0, false, 1);
						}
					}
				}
				if (ProgressHandler != null) ProgressHandler.Progress(0.9);
				Valuations val = new Valuations(club);
				// Runs after all inserts and adjustments, from one second after the start of the
				// year.
				val.Update_Unit_Ledger(start_date.AddSeconds(1), true);
			}
			if (ProgressHandler != null) ProgressHandler.Progress(1);
			return transaction_id;
		}

		/// <summary>
		/// Returns unit ledger entries dated strictly after start_date and strictly before
		/// end_date, in order of date and then transaction. The baseline holdings from
		/// MembersUnits(start_date) include start_date itself, so no entry is counted twice. A
		/// posting dated end_date is not replayed.
		/// </summary>
		static ArrayList UnitTransactions(Club club, DateTime start_date, DateTime end_date)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;
			ArrayList	units	= new ArrayList();

			cmd = club.DB.Cmd(
				" SELECT UL.cul_transaction as TransactionID, " +
				"         UL.cul_member as MemberID, " +
				"         UL.cul_units as Units, " +
				"         T.ctx_type as TransactionType, " +
				"         UL.cul_date as DateStamp " +
				"FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " +
				"        " + club.DB.Prefix + "ICA_TRANSACTION T ON UL.cul_club = T.ctx_club AND UL.cul_transaction = T.ctx_id" +
				"  WHERE (UL.cul_club = @club_id) AND (UL.cul_date < @end_date) AND (UL.cul_date > @start_date) " +
				"  ORDER BY UL.cul_date, UL.cul_transaction "
				);

			club.DB.Param(cmd, "@club_id",    club.ID);
			club.DB.Param(cmd, "@end_date",   end_date);
			club.DB.Param(cmd, "@start_date", start_date);

			r = cmd.ExecuteReader();
			while(r.Read())
			{
				unit_entry e      = new unit_entry();
				e.Transaction     = (int)r["TransactionID"];
				// The transaction type is read as a byte and widened to int for the comparisons
				// against TAccount constants.
				e.TransactionType = (byte)r["TransactionType"];
				e.Date            = (DateTime)r["DateStamp"];
				e.Member          = (int)r["MemberID"];
				e.Units           = (double)r.GetDecimal(r.GetOrdinal("Units"));
				units.Add(e);
			}
			r.Close();
			return units;
		}

		// newer distribution scheme 
		// Distributing capital gains by NAIC rules
		static void Distribute_To_Members_NAIC(Club club, int transaction_id, DateTime start_date, 
			DateTime end_date, bool WD_only, Hashtable divRatios, 
			Hashtable ltcgRatios, double total_unrecap1250)
		{
			Distribute_To_Members_NAIC(club, transaction_id, start_date, end_date, WD_only, divRatios, 
				ltcgRatios, total_unrecap1250, null);
		}
		/// <summary>
		/// Starts from holdings at start_date and replays each unit entry in order. On a
		/// withdrawal, the member takes a share of the undistributed amount of every item dated on
		/// or before the withdrawal. That share is removed from the item's AmountUndistributed, and
		/// the resulting rows are written under the withdrawal transaction. Holdings are then
		/// updated with the entry. Unless WD_only is set, whatever remains is split among year-end
		/// holders under transaction_id.
		/// </summary>
		static void Distribute_To_Members_NAIC(Club club, int transaction_id, DateTime start_date, 
			DateTime end_date, bool WD_only, Hashtable divRatios, 
			Hashtable ltcgRatios, double total_unrecap1250, IProgressHandler ProgressHandler)
		{
			ArrayList trans = new ArrayList();
			Hashtable mNU = new Hashtable();
			double totalUnits = 0;
			Hashtable id_sec = new Hashtable();
			// samounts, id_sec and dtype are keyed by the running trans_id counter. Only entries
			// that also get a dtype key, which are the year-end ones, are written out.
			Hashtable samounts = new Hashtable();
			Hashtable dtype = new Hashtable();
			double prorata = 0;
			double amount = 0;
			int trans_id = 0;
			int type;
			Hashtable QDiv_trans = new Hashtable();
			double dtc = 0;

			// delete previous distribution results if any...
			IDbCommand  cmd		= null;
			IDataReader r		= null;
			// Clears rows from an earlier run under this posting id. When WD_only is set, this id
			// is 0.
			cmd = club.DB.Cmd(
				" DELETE FROM " + club.DB.Prefix + 
				"   ICA_Distribution_To_Member where cdm_club=@club_id and cdm_transaction=@transaction_id; ");

			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@transaction_id", transaction_id);
			cmd.ExecuteNonQuery();

			trans = GetTransactions(club, start_date, end_date);
			mNU = MembersUnits(club, start_date);

			// totalUnits starts as the sum of baseline holdings and then follows every replayed
			// entry.
			foreach (double unit in mNU.Values) totalUnits += unit;

			ArrayList Units = UnitTransactions(club, start_date, end_date);

			for (int k = 0; k < Units.Count; k++)
			{
				// Progress moves from 0.2 to 0.7 as the unit entries are processed.
				if (ProgressHandler != null && Units.Count != 0)
					ProgressHandler.Progress(0.2 + 0.5 * k / Units.Count);

				unit_entry t = (unit_entry)Units[k];
				if (t.TransactionType == TAccount.WITHDRAWAL || 
					t.TransactionType == TAccount.WITHDRAWAL_VALUE)
				{
					// write distributions for units
					Hashtable wdist = new Hashtable();
					int users_with_stake = 0;
					prorata = 0;
					// The member's proportional share is the withdrawn units over all units
					// currently held. Withdrawing 10 units out of 200 gives 0.05, so an item with
					// 1000 still undistributed pays 50.
					if (totalUnits != 0)
						prorata = Math.Abs(t.Units) / totalUnits;

					// Counts current holders above 0.0001 units. This count is the divisor for
					// items shared equally by member.
					foreach (double u in mNU.Values)
					{
						if (Math.Abs(u) > 0.0001)
							users_with_stake = users_with_stake + 1;
					}

					foreach (dist_type td in trans)
					{
						// Items dated after the withdrawal are not yet earned, so they are
						// skipped.
						if (t.Date < td.Date) continue;

						// An item shared by member gives an equal part to each holder. For
						// example, 300 among 3 holders gives 100.
						if (td.Method == TAccount.DISTSCHEME_BY_MEMBER && users_with_stake != 0)
							amount = td.AmountUndistributed / users_with_stake;
						else
							amount = td.AmountUndistributed * prorata;
						// Rounding to cents before subtracting keeps the paid amount and the
						// remaining amount adding up exactly to the earlier value. dist_type is a
						// class, so this reduction is also seen by the year-end pass.
						amount = Math.Round(amount, 2);
						td.AmountUndistributed -= amount;

						type = td.Type;
						if (wdist.ContainsKey(type))
							wdist[type] = (double)wdist[type] + amount;
						else
							wdist[type] = amount;
						// The qualifying part of a dividend is the amount times the fraction from
						// Get_Qualifying_Dividend, times the divRatios value for the income's
						// security when one is present.
						if (type == TAccount.DIST_DIVIDEND && td.TransactionID != 0)
						{
							dtc = Get_Qualifying_Dividend(club, td.TransactionID, ref QDiv_trans, false);
							int security_id = 0;
							cmd = club.DB.Cmd(
								" SELECT cin_security as ratio_security " +
								"  FROM  " + club.DB.Prefix + "ICA_INCOME" +
								"  WHERE cin_club=@club_id and cin_transaction=@transaction_id");

							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", td.TransactionID);
							r = cmd.ExecuteReader();
							while (r.Read())
							{
								security_id = (int)r["ratio_security"];
							}
							r.Close();
							// Scanning the keys has the same effect as looking up security_id.
							// When there is no income row, security_id stays 0.
							foreach (int key in divRatios.Keys)
							{
								if (key == security_id)
								{
									dtc = dtc * (double)divRatios[key];
								}
							}
							if (wdist.ContainsKey(TAccount.DIST_QDIVIDEND))
								wdist[TAccount.DIST_QDIVIDEND] = (double)wdist[TAccount.DIST_QDIVIDEND] + amount * dtc;
							else
								wdist[TAccount.DIST_QDIVIDEND] = amount * dtc;
						}
						// Applies only when the tax year is 2003. The ltcgRatios value for the
						// security is used when present. Otherwise the fraction is 1 for items
						// dated on or after 2003-05-06 and 0 for earlier ones.
						if (type == TAccount.DIST_US_LTCG && start_date.Year == 2003) 
						{
							dtc = -1;
							int security_id = 0;
							cmd = club.DB.Cmd(
								" SELECT cin_security as ratio_security " +
								"  FROM  " + club.DB.Prefix + "ICA_INCOME" +
								"  WHERE cin_club=@club_id and cin_transaction=@transaction_id");

							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", td.TransactionID);
							r = cmd.ExecuteReader();
							while (r.Read())
							{
								security_id = (int)r["ratio_security"];
							}
							r.Close();
							foreach (int key in ltcgRatios.Keys)
							{
								if (key == security_id)
								{
									dtc = (double)ltcgRatios[key];
								}
							}
							if ((dtc == -1) && (td.Date >= new System.DateTime(2003,5,6))) 
								dtc = 1;
							else if (dtc == -1)
								dtc = 0; 
							if (wdist.ContainsKey(TAccount.DIST_US_LTCG_POST_55))
								wdist[TAccount.DIST_US_LTCG_POST_55] = (double)wdist[TAccount.DIST_US_LTCG_POST_55] + amount * dtc;
							else
								wdist[TAccount.DIST_US_LTCG_POST_55] = amount * dtc;
						}
						// In 2003, short-term gain items dated on or after 2003-05-06 are also
						// added in full to the STCG POST_55 total.
						if ((type == TAccount.DIST_US_STCG) && (td.Date >= new System.DateTime(2003,5,6)) && (start_date.Year == 2003)) 
						{
							if (wdist.ContainsKey(TAccount.DIST_US_STCG_POST_55))
								wdist[TAccount.DIST_US_STCG_POST_55] = (double)wdist[TAccount.DIST_US_STCG_POST_55] + amount;
							else
								wdist[TAccount.DIST_US_STCG_POST_55] = amount;
						}

						// These entries never get a dtype key, so the year-end loop does not write
						// them.
						trans_id = trans_id + 1;
						samounts[trans_id] = amount;
						id_sec[trans_id] = t.Member;
					}

					// Removes this member's earlier rows under the withdrawal transaction before
					// the new ones are inserted.
					cmd = club.DB.Cmd(
						" DELETE FROM " + club.DB.Prefix + 
						"   ICA_Distribution_To_Member where cdm_club=@club_id and cdm_transaction=@transaction_id and cdm_member=@member_id; ");

					club.DB.Param(cmd, "@club_id", club.ID);
					club.DB.Param(cmd, "@transaction_id", t.Transaction);
					club.DB.Param(cmd, "@member_id", t.Member);
					cmd.ExecuteNonQuery();

					foreach (int key in wdist.Keys)
					{
						// Each type's total is rounded to cents, and totals of zero are not
						// written.
						double dist = Math.Round((double)wdist[key], 2);
						if (dist != 0)
							Main.InsertDistributionToMember(club, t.Transaction, 
								t.Date, dist, key, t.Member);
					}
				}

				// Every entry, withdrawal or not, changes holdings only after its own
				// distribution. A withdrawing member's share is therefore based on the holdings
				// before the withdrawal.
				if (!mNU.ContainsKey(t.Member))
					mNU[t.Member] = 0.0;
				mNU[t.Member] = (double)mNU[t.Member] + t.Units;
				totalUnits += t.Units;
			}
		
			if (!WD_only)
			{
				// now std transactions
				double left = totalUnits;
				// totals holds proportional amounts by type, and unrecord holds by-member amounts.
				// left counts the units of members not yet visited.
				Hashtable totals = new Hashtable();
				Hashtable unrecord = new Hashtable();
				double tax;

				// This counts the holders who will still be visited. It goes down by one after
				// each member so that the last holder receives whatever remains.
				int total_users_with_stake = 0;

				foreach (double unit in mNU.Values)
				{
					if (Math.Abs(unit) > 0.0001)
						total_users_with_stake = total_users_with_stake + 1;
				}

				// dist_ok records each type in the order first seen. Every member with units gets
				// an entry for each type in it.
				ArrayList dist_ok = new ArrayList();
				foreach (dist_type d in trans)
				{
					type = d.Type;
					if (!dist_ok.Contains(type))
						dist_ok.Add(type);
					// This is the amount still undistributed after the withdrawal pass.
					amount = d.AmountUndistributed;
					if (d.Method == TAccount.DISTSCHEME_BY_MEMBER)
					{
						if (unrecord.ContainsKey(type))
							unrecord[type] = (double)unrecord[type] + amount;
						else
							unrecord[type] = amount;
					}
					else
					{
						if (totals.ContainsKey(type))
							totals[type] = (double)totals[type] + amount;
						else
							totals[type] = amount;
						if (type == TAccount.DIST_DIVIDEND && d.TransactionID != 0)
						{
							dtc = Get_Qualifying_Dividend(club, d.TransactionID, ref QDiv_trans, false);
							int security_id = 0;
							cmd = club.DB.Cmd(
								" SELECT cin_security as ratio_security " +
								"  FROM  " + club.DB.Prefix + "ICA_INCOME" +
								"  WHERE cin_club=@club_id and cin_transaction=@transaction_id");

							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", d.TransactionID);
							r = cmd.ExecuteReader();
							while (r.Read())
							{
								security_id = (int)r["ratio_security"];
							}
							r.Close();
							foreach (int key in divRatios.Keys)
							{
								if (key == security_id)
								{
									dtc = dtc * (double)divRatios[key];
								}
							}
							if (!dist_ok.Contains(TAccount.DIST_QDIVIDEND))
								dist_ok.Add(TAccount.DIST_QDIVIDEND);
							if (totals.ContainsKey(TAccount.DIST_QDIVIDEND))
								totals[TAccount.DIST_QDIVIDEND] = (double)totals[TAccount.DIST_QDIVIDEND] + amount * dtc;
							else
								totals[TAccount.DIST_QDIVIDEND] = amount * dtc;
						}
						if (type == TAccount.DIST_US_LTCG && start_date.Year == 2003) 
						{
							dtc = -1;
							int security_id = 0;
							cmd = club.DB.Cmd(
								" SELECT cin_security as ratio_security " +
								"  FROM  " + club.DB.Prefix + "ICA_INCOME" +
								"  WHERE cin_club=@club_id and cin_transaction=@transaction_id");

							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", d.TransactionID);
							r = cmd.ExecuteReader();
							while (r.Read())
							{
								security_id = (int)r["ratio_security"];
							}
							r.Close();
							foreach (int key in ltcgRatios.Keys)
							{
								if (key == security_id)
								{
									dtc = (double)ltcgRatios[key];
								}
							}
							if ((dtc == -1) && (d.Date >= new System.DateTime(2003,5,6))) 
								dtc = 1;
							else if (dtc == -1)
								dtc = 0; 
							if (!dist_ok.Contains(TAccount.DIST_US_LTCG_POST_55))
								dist_ok.Add(TAccount.DIST_US_LTCG_POST_55);
							if (totals.ContainsKey(TAccount.DIST_US_LTCG_POST_55))
								totals[TAccount.DIST_US_LTCG_POST_55] = (double)totals[TAccount.DIST_US_LTCG_POST_55] + amount * dtc;
							else
								totals[TAccount.DIST_US_LTCG_POST_55] = amount * dtc;
						}
						if ((type == TAccount.DIST_US_STCG) && (d.Date >= new System.DateTime(2003,5,6)) && (start_date.Year == 2003)) 
						{
							if (!dist_ok.Contains(TAccount.DIST_US_STCG_POST_55))
								dist_ok.Add(TAccount.DIST_US_STCG_POST_55);
							if (totals.ContainsKey(TAccount.DIST_US_STCG_POST_55))
								totals[TAccount.DIST_US_STCG_POST_55] = (double)totals[TAccount.DIST_US_STCG_POST_55] + amount;
							else
								totals[TAccount.DIST_US_STCG_POST_55] = amount;
						}	
					}
				}

				// Each holder above 0.0001 units receives units over left of what remains, and
				// both left and the total then shrink. The last holder visited therefore receives
				// the full remainder, including rounding. For example, 100 shared by holders with
				// 1 and 3 units gives 25, and then 75.
				foreach (int member_id in mNU.Keys)
				{
					double units = (double)mNU[member_id];
					if (Math.Abs(units) <= 0.0001) continue;
					if (left != 0)
						prorata = units / left;
					else
						prorata = 0;
					left -= units;

					foreach (int key in dist_ok)
					{
						if (totals.ContainsKey(key))
						{
							amount = Math.Round((double)totals[key] * prorata, 2);
							totals[key] = (double)totals[key] - amount;
						}
						else
							amount = 0;
						// By-member amounts are split equally among the holders not yet visited.
						// For example, 90 among 3 gives 30, then 60 divided by 2, then 30 divided
						// by 1.
						if (unrecord.ContainsKey(key))
						{
							tax = 0;
							if (total_users_with_stake != 0)
								tax = Math.Round((double)unrecord[key] / total_users_with_stake, 2);

							unrecord[key] = (double)unrecord[key] - tax;
						}
						else
							tax = 0;
						amount = amount + tax;

						// An entry is recorded even when the amount is zero. Zero amounts are
						// skipped when the rows are inserted.
						trans_id = trans_id + 1;
						samounts[trans_id] = amount;
						id_sec[trans_id] = member_id;
						dtype[trans_id] = key;
					}
					total_users_with_stake = total_users_with_stake - 1;
				}
				// This is the total of all members' LTCG amounts after rounding to cents, and it
				// is the divisor for the unrecap share.
				double total_unrecap_gain = 0;

				foreach (int key in dtype.Keys)
				{
					if ((int)dtype[key] == TAccount.DIST_US_LTCG)
						total_unrecap_gain += Math.Round((double)samounts[key], 2);
				}

				// Each nonzero amount is written dated end_date. From 2004 on, each LTCG row also
				// carries a proportional part of total_unrecap1250. A member with 200 of 1000 LTCG
				// and a total of 500 receives 100.
				foreach (int key in dtype.Keys)
				{
					double  temp = Math.Round((double)samounts[key], 2);
					if (temp != 0)
					{
						Main.InsertDistributionToMember(club, transaction_id, end_date, temp, 
							(int)dtype[key], (int)id_sec[key]);
						if (((int)dtype[key] == TAccount.DIST_US_LTCG) && (start_date.Year >= 2004) && (total_unrecap_gain != 0))
							Main.InsertDistributionToMember(club, transaction_id, end_date, 
								total_unrecap1250 * (temp/total_unrecap_gain), TAccount.DIST_UNRECAP_1250, (int)id_sec[key]);
					
					}
				}
			}
			if (ProgressHandler != null)
			ProgressHandler.Progress(0.8);
		}
		/// <summary>
		/// Pairs an earlier POST_EARNINGS posting id with its date, for the negative basis walk in
		/// Distribute_To_Members.
		/// </summary>
		private class CDistDate
		{
			public int transaction_id;
			public DateTime date; 
			public CDistDate(int _transaction_id, DateTime _date)
			{
				this.date = _date;
				this.transaction_id = _transaction_id;
			}
		}	
		/// <summary>
		/// Same as the full overload, but with no progress reporting.
		/// </summary>
		static void Distribute_To_Members_Time(Club club, int transaction_id, DateTime start_date, 
			DateTime end_date, bool WD_only, Hashtable divRatios, 
			Hashtable ltcgRatios, double total_unrecap1250)
		{
			Distribute_To_Members_Time(club, transaction_id, start_date, 
				end_date, WD_only, divRatios, 
				ltcgRatios, total_unrecap1250, null);
		}
		/// <summary>
		/// Walks the date-sorted items and unit entries together, like a merge. Before each item,
		/// every unit entry dated strictly earlier is applied, so an entry on the same date as an
		/// item takes effect after that item. Each item is split among current holders into
		/// distData. Withdrawals pay out part of the member's accrued balances, and any balances
		/// left at year end are written under transaction_id.
		/// </summary>
		static void Distribute_To_Members_Time(Club club, int transaction_id, DateTime start_date, 
			DateTime end_date, bool WD_only, Hashtable divRatios, 
			Hashtable ltcgRatios, double total_unrecap1250, IProgressHandler ProgressHandler)
		{
			// distData keys have the form "member_type", and its values are unrounded accrued
			// amounts.
			Hashtable members = new Hashtable();
			Hashtable distData = new Hashtable();
			ArrayList keys = new ArrayList();
			double totalUnits = 0;

			IDbCommand cmd = null;
			IDataReader r = null;

			double dtc = 0;
			Hashtable QDiv_trans = new Hashtable();

			ArrayList trans = GetTransactions(club, start_date, end_date);
			// Every member holding units at year end gets a DIST_DIVIDEND key set to 0. Together
			// with the final loop, this gives each such member a dividend row even when the amount
			// is zero.
			members = MembersUnits(club, end_date);

			foreach (int id in members.Keys)
			{
				double units = (double)members[id];
				if (units != 0)
					distData[id + "_" + TAccount.DIST_DIVIDEND] = 0.0;
			}
			// members is then replaced by holdings at start_date, the starting point for the
			// replay.
			members = MembersUnits(club, start_date);
			if (ProgressHandler != null)
				ProgressHandler.Progress(0.2);
		
			ArrayList Members = new ArrayList(), Units = new ArrayList();
			// Members lists, as text, the ids with nonzero holdings at start_date. Members who
			// appear later are appended during the replay.
			arrMembersUnits(club, start_date, ref Members, ref Units);
			foreach (double unit in members.Values)
				totalUnits += unit;
			ArrayList Units2 = UnitTransactions(club, start_date, end_date);
			
			int i = 0;
			int l = 0;
			// When there are no items, the method returns early, so no withdrawal rows or year-end
			// rows are written.
			if (trans.Count == 0)
				return;
			// l and i point one past the current item and the current entry. Values greater than
			// trans.Count or Units2.Count mean that list is used up, and the loop ends when both
			// are.
			dist_type td = (dist_type)trans[l++];
			unit_entry t = null;
			if (Units2.Count > 0)
				t = (unit_entry)Units2[i];
			i++;

			while (l <= trans.Count || i <= Units2.Count)
			{
				if (ProgressHandler != null && trans.Count != 0)
					ProgressHandler.Progress(0.2 + 0.5 * l / trans.Count);

				// Applies unit entries that come before the current item. Once the items are used
				// up, the remaining entries are drained.
				while (i <= Units2.Count && (l > trans.Count || t.Date < td.Date))
				{
					// Only a withdrawal with negative units by a member already holding units pays
					// out accrued balances.
					if ((t.Units < 0) && (members.ContainsKey(t.Member)))
					{
						if ((t.TransactionType == TAccount.WITHDRAWAL || 
							t.TransactionType == TAccount.WITHDRAWAL_VALUE))
						{
							// write distributions for units
							cmd = club.DB.Cmd(
								" DELETE FROM " + club.DB.Prefix + 
								"   ICA_Distribution_To_Member where cdm_club=@club_id and cdm_transaction=@transaction_id; ");

							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", t.Transaction);
							cmd.ExecuteNonQuery();
							// The keys are copied first because distData values are changed inside
							// the loop, and changing a Hashtable while enumerating it throws.
							keys = new ArrayList();
							foreach (string key in distData.Keys)
								keys.Add(key);
							foreach (string key in keys)
							{
								string[] parts = key.Split("_".ToCharArray(), 2);
								int id = int.Parse(parts[0]);
								int type = int.Parse(parts[1]);
								double dist = (double)distData[key]; 
								if ((id == t.Member) && (dist != 0) && members.ContainsKey(id))
								{
									// The payout is the accrued amount times the withdrawn units
									// over the units held. With 80 accrued on 40 units,
									// withdrawing 10 pays 20 and leaves 60.
									dist = Math.Round(dist * -t.Units / (double)members[id], 2);							
									if (dist != 0)
										Main.InsertDistributionToMember(club, t.Transaction, 
											t.Date, dist, type, id);
									distData[key] = ((double)distData[key] - dist);
								}
							}
						}
					}
					// Holdings change only after the payout, so the payout fraction uses the units
					// held before the withdrawal.
					totalUnits += t.Units;
					if (members.ContainsKey(t.Member))
						members[t.Member] = (double)members[t.Member] + t.Units;
					else
					{
						members[t.Member] = t.Units;
						Members.Add(t.Member + "");
					}
					if (i < Units2.Count) t = (unit_entry)Units2[i++];
					else i++;
				}

				if (l <= trans.Count)
				{
					// An item arriving while total units are not positive is not split among
					// members.
					if (totalUnits > 0)
					{
						// total and amount shrink as members are visited, so the last member with
						// a stake receives the remainder.
						double prorata = 0, total = totalUnits, amount = td.AmountUndistributed;

						int users_with_stake = 0;
						// here we calculate how many users have non-zero amounts of unit
						// they can be different when using fractional shares
						foreach (double u in members.Values)
						{
							if (Math.Abs(u) > 0.0001)
							users_with_stake = users_with_stake + 1;
						}
						// Ids are sorted as text, which gives a fixed visiting order and so
						// decides which member takes the remainder.
						Members.Sort();
						foreach (string member_id in Members)
						{
							int id = int.Parse(member_id);
							double units = (double)members[id];
							prorata = 0;

							// Members at or below 0.0001 units receive nothing but still reduce
							// total.
							if (total != 0 && Math.Abs(units) > 0.0001 && users_with_stake > 0)
							{
								// An item shared by member gives an equal part of what remains to
								// each holder still to be visited. For example, 90 among 3 gives
								// 30, 30 and 30.
								if (td.Method == TAccount.DISTSCHEME_BY_MEMBER)
								{
									prorata = amount/users_with_stake;
									users_with_stake = users_with_stake - 1;
								}
								else
								{
									// An item shared proportionally gives units over total of what
									// remains. The last member with a stake gets the whole
									// remainder: 100 over holdings of 30 and 70 gives 30, and then
									// all 70 that is left.
									users_with_stake = users_with_stake - 1;				
									prorata = amount;
									if (users_with_stake > 0)
										prorata = prorata * units / total;
								}
							}
							else
								prorata = 0;
							total -= units;
							amount -= prorata;

							string dkey = id + "_" + td.Type;
							if (distData.ContainsKey(dkey))
								distData[dkey] = (double)distData[dkey] + prorata;
							else
								distData[dkey] = prorata;
							// Qualifying and POST_55 amounts follow the same rules as in the NAIC
							// scheme. Here a NULL security is read as 0.
							if (td.Type == TAccount.DIST_DIVIDEND && td.TransactionID != 0)
							{
								dtc = Get_Qualifying_Dividend(club, td.TransactionID, ref QDiv_trans, false);
								int security_id = 0;
								cmd = club.DB.Cmd(
									" SELECT cin_security as ratio_security " +
									"  FROM  " + club.DB.Prefix + "ICA_INCOME" +
									"  WHERE cin_club=@club_id and cin_transaction=@transaction_id");

								club.DB.Param(cmd, "@club_id", club.ID);
								club.DB.Param(cmd, "@transaction_id", td.TransactionID);
								r = cmd.ExecuteReader();
								while (r.Read())
								{
									security_id = r.IsDBNull(r.GetOrdinal("ratio_security"))?0:(int)r["ratio_security"];
								}
								r.Close();
								foreach (int key in divRatios.Keys)
								{
									if (key == security_id)
									{
										dtc = dtc * (double)divRatios[key];
									}
								}
								if (distData.ContainsKey(id + "_" + TAccount.DIST_QDIVIDEND))
									distData[id + "_" + TAccount.DIST_QDIVIDEND] = (double)distData[id + "_" + 
										TAccount.DIST_QDIVIDEND] + prorata * dtc;
								else
									distData[id + "_" + TAccount.DIST_QDIVIDEND] = prorata * dtc;
							}
							if (td.Type == TAccount.DIST_US_LTCG && start_date.Year == 2003) 
							{
								dtc = -1;
								int security_id = 0;
								cmd = club.DB.Cmd(
									" SELECT cin_security as ratio_security " +
									"  FROM  " + club.DB.Prefix + "ICA_INCOME" +
									"  WHERE cin_club=@club_id and cin_transaction=@transaction_id");

								club.DB.Param(cmd, "@club_id", club.ID);
								club.DB.Param(cmd, "@transaction_id", td.TransactionID);
								r = cmd.ExecuteReader();
								while (r.Read())
								{
									security_id = r.IsDBNull(r.GetOrdinal("ratio_security"))?0:(int)r["ratio_security"];
								}
								r.Close();
								foreach (int key in ltcgRatios.Keys)
								{
									if (key == security_id)
									{
										dtc = (double)ltcgRatios[key];
									}
								}
								if ((dtc == -1) && (td.Date >= new System.DateTime(2003,5,6))) 
									dtc = 1;
								else if (dtc == -1)
									dtc = 0; 
								if (distData.ContainsKey(id + "_" + TAccount.DIST_US_LTCG_POST_55))
									distData[id + "_" + TAccount.DIST_US_LTCG_POST_55] = (double)distData[id + "_" + 
										TAccount.DIST_US_LTCG_POST_55] + prorata * dtc;
								else
									distData[id + "_" + TAccount.DIST_US_LTCG_POST_55] = prorata * dtc;
							}
							if ((td.Type == TAccount.DIST_US_STCG) && (td.Date >= new System.DateTime(2003,5,6)) && (start_date.Year == 2003)) 
							{
								if (distData.ContainsKey(id + "_" + TAccount.DIST_US_STCG_POST_55))
									distData[id + "_" + TAccount.DIST_US_STCG_POST_55] = (double)distData[id + "_" + 
										TAccount.DIST_US_STCG_POST_55] + prorata;
								else
									distData[id + "_" + TAccount.DIST_US_STCG_POST_55] = prorata;
							}
						}
					}
					if (l < trans.Count)
						td = (dist_type)trans[l++];
					else
						l++;
				}
			}

			if (!WD_only)
			{
				// dUnits is the total of unrounded LTCG accruals and is the divisor for each
				// member's unrecap share.
				double dUnits = 0;
				foreach (string key in distData.Keys)
				{
					string[] parts = key.Split("_".ToCharArray(), 2);
					int type = int.Parse(parts[1]);
					double dist = (double)distData[key]; 
					if (type == TAccount.DIST_US_LTCG)
						dUnits += dist;
				}				
				// dCounter holds each type's total, and dDists holds the number of keys of that
				// type still to be written.
				Hashtable dCounter = new Hashtable();
				Hashtable dDists = new Hashtable();


				foreach (string key in distData.Keys)
				{
					string[] parts = key.Split("_".ToCharArray(), 2);
					int id = int.Parse(parts[0]);
					int type = int.Parse(parts[1]);
					if (!dCounter.ContainsKey(type)) dCounter[type] = 0.00;
					if (!dDists.ContainsKey(type)) dDists[type] = 0;
					dCounter[type] = (double)dCounter[type] + (double)distData[key];
					dDists[type] = (int)dDists[type] + 1;
				}

				// Sorting by key text gives a fixed order. The last key of each type receives the
				// type's total, rounded, minus what was already written, so rounding does not
				// change the total. For example, 33.333 three times is written as 33.33, 33.33 and
				// 33.34.
				SortedDictionary<string, double> distSorter = new SortedDictionary<string, double>();
				foreach (string key in distData.Keys)
				{
					distSorter[key] = (double)distData[key];
				}
				foreach (string key in distSorter.Keys)
				{
					string[] parts = key.Split("_".ToCharArray(), 2);
					int id = int.Parse(parts[0]);
					int type = int.Parse(parts[1]);
					double dist = Math.Round(distSorter[key], 2);
					dDists[type] = (int)dDists[type] - 1;
					// Dividend rows are written even when they are zero, which matches the seeding
					// done earlier.
					if (dist != 0 || type == TAccount.DIST_DIVIDEND)
					{
						if ((int)dDists[type] == 0)
							dist = Math.Round((double)dCounter[type], 2);
						dCounter[type] = (double)dCounter[type] - dist;
						Main.InsertDistributionToMember(club, transaction_id, end_date, dist, type, id);
						double dUnrecap = 0;
						// The unrecap share is the rounded LTCG amount over the unrounded LTCG
						// total, times total_unrecap1250.
						if (dUnits != 0)
							dUnrecap = total_unrecap1250 * (dist/dUnits);
						if ((type == TAccount.DIST_US_LTCG) && (start_date.Year >= 2004) && (dUnrecap != 0))
							Main.InsertDistributionToMember(club, transaction_id, end_date, dUnrecap, TAccount.DIST_UNRECAP_1250, id);
					}
				}
			}
			if (ProgressHandler != null)
				ProgressHandler.Progress(0.8);
		}

		/// <summary>
		/// Returns the fraction, from 0 to 1, of the club's shares of the income's security whose
		/// dividend counts as qualifying, and caches it in QDiv by transaction id. A lot counts in
		/// full when it was acquired 61 or more days before the ex-dividend date, or when this
		/// transaction is the lot's first. A lot acquired more recently counts only the shares it
		/// holds 61 days after acquisition.
		/// </summary>
		static public double Get_Qualifying_Dividend(Club club, int transaction_id, ref Hashtable QDiv, bool skip_non_common_stocks)
		{
			int club_id = club.ID;
			double qdiv = 0;

			// When the value is already cached, the same transaction id costs no queries.
			if (QDiv.ContainsKey(transaction_id)) 
			{
				return (double)QDiv[transaction_id];
			}


			IDbCommand cmd = null;
			IDataReader r = null;
			int security_id = 0;
			DateTime start_date = DateTime.Now;
			DateTime end_date = DateTime.Now;

			// The WHERE filter on I2 means rows are returned only when the club has a
			// DIST_DIVIDEND income row on the same date as this income.
			cmd = club.DB.Cmd(
				" SELECT I.cin_security as cin_security, " +
				"         T.ctx_date, " +
				"         I.cin_ex_div_date AS ex_div_date, " +
				"         I2.cin_ex_div_date AS connected_ex_div_date, " +
				"         I.cin_type  " +
				"FROM " + club.DB.Prefix + "ICA_INCOME AS I2 RIGHT JOIN (" + club.DB.Prefix + "ICA_TRANSACTION AS T INNER JOIN " + club.DB.Prefix + "ICA_INCOME AS I ON " +
				"(T.ctx_id = I.cin_transaction) AND (T.ctx_club = I.cin_club)) ON (I2.cin_date = I.cin_date) AND (I2.cin_club = I.cin_club) " +
				" WHERE I.cin_club=@club_id and I.cin_transaction=@transaction_id and I2.cin_type="+TAccount.DIST_DIVIDEND);

			club.DB.Param(cmd, "@club_id", club_id);
			club.DB.Param(cmd, "@transaction_id", transaction_id);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				security_id = r.IsDBNull(r.GetOrdinal("cin_security"))?0:(int)r["cin_security"];
				if (security_id != 0)
				{
					start_date = (DateTime)r["ctx_date"];
					// The ex-dividend date falls back to the transaction date. For foreign tax
					// income, the ex-dividend date of the matching dividend is used instead when
					// it has one.
					end_date = r.IsDBNull(r.GetOrdinal("ex_div_date"))? start_date : (DateTime)r["ex_div_date"];
					byte cin_type = (r.IsDBNull(r.GetOrdinal("cin_type"))? (byte)(0) : (byte)(r["cin_type"]));
					if ((!r.IsDBNull(r.GetOrdinal("connected_ex_div_date"))) && (cin_type == TAccount.DIST_FOREIGN_TAX)) 
					{
						end_date = (DateTime)r["connected_ex_div_date"];
					}
				}
			}
			r.Close();
			// Income without a security gets 0, which is cached.
			if (security_id == 0) 
			{
				QDiv[transaction_id] = 0.0;
				return 0;
			}

			// Income dated before 2003-01-01 gets 0, which is cached.
			if (start_date < new System.DateTime(2003,1,1))
			{
				QDiv[transaction_id] = 0.0;
				return 0;
			}
			
			int scse_type = 0;
			int scse_subtype = 0;
			cmd = club.DB.Cmd(
				" SELECT cse_type, cse_subtype " +
				"  FROM  " + club.DB.Prefix + "ICA_SECURITY" +
				"  WHERE cse_club=@club_id and cse_id=@security_id");

			club.DB.Param(cmd, "@club_id", club_id);
			club.DB.Param(cmd, "@security_id", security_id);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				scse_type = (byte)r["cse_type"];
				scse_subtype = (byte)r["cse_subtype"];
			}
			r.Close();
			// When skip_non_common_stocks is set, only securities with cse_type 1 and subtype 1 go
			// on. This early 0 is not cached.
			if (skip_non_common_stocks)
			{
				if (scse_type != 1 || scse_subtype != 1)
					return 0;				
			}
			// Total shares are those held strictly before the ex-dividend date. When the total is
			// effectively zero, the result is 0.
			double total_shares = 0;
			cmd = club.DB.Cmd(
				" SELECT sum(csl_shares) as total_shares" +
				"  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
				"  WHERE csl_club=@club_id and csl_security=@security_id and csl_date<@ex_div_date");

			club.DB.Param(cmd, "@club_id", club_id);
			club.DB.Param(cmd, "@security_id", security_id);
			club.DB.Param(cmd, "@ex_div_date", end_date);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				total_shares = r.IsDBNull(r.GetOrdinal("total_shares"))?0:(double)(decimal)r["total_shares"];
			}
			r.Close();
			if (Math.Abs(total_shares) < 0.0001)
			{
				QDiv[transaction_id] = 0.0;
				return 0;
			}

			// Collects every tax lot that has any ledger row up to and including the ex-dividend
			// date.
			ArrayList blocks = new ArrayList();
			cmd = club.DB.Cmd(
				" SELECT DISTINCT csl_tax_lot as tax_lot" +
				"  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
				"  WHERE csl_club=@club_id and csl_security=@security_id and csl_date<=@ex_div_date");
			club.DB.Param(cmd, "@club_id", club_id);
			club.DB.Param(cmd, "@security_id", security_id);
			club.DB.Param(cmd, "@ex_div_date", end_date);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				int block = (int)r["tax_lot"];
				blocks.Add(block);
			}
			r.Close();
			foreach (int block in blocks)
			{
				// This is the lot's share count held strictly before the ex-dividend date.
				double block_shares = 0;
				cmd = club.DB.Cmd(
					" SELECT sum(csl_shares) as block_shares " +
					"  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
					"  WHERE csl_club=@club_id and csl_security=@security_id and csl_date<@ex_div_date and csl_tax_lot=@tax_lot");
				club.DB.Param(cmd, "@club_id", club_id);
				club.DB.Param(cmd, "@security_id", security_id);
				club.DB.Param(cmd, "@ex_div_date", end_date);
				club.DB.Param(cmd, "@tax_lot", block);
				r = cmd.ExecuteReader();
				while (r.Read())
				{
					if (r.IsDBNull(r.GetOrdinal("block_shares")))
						block_shares = 0;
					else
						block_shares = (double)(decimal)r["block_shares"];
				}
				r.Close();

				DateTime trans_date = DateTime.Now; 
				int trans_id = 0;

				// Takes the lot's earliest ledger date and smallest transaction id across all its
				// rows, used as its acquisition date and first transaction.
				cmd = club.DB.Cmd(
					" SELECT min(csl_date) as trans_date," +
					"        min(csl_transaction) as trans_id" +
					"  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
					"  WHERE csl_club=@club_id and csl_security=@security_id and csl_tax_lot=@tax_lot");
				club.DB.Param(cmd, "@club_id", club_id);
				club.DB.Param(cmd, "@security_id", security_id);
				club.DB.Param(cmd, "@tax_lot", block);
				r = cmd.ExecuteReader();
				while (r.Read())
				{
					trans_date = (DateTime)r["trans_date"];
					trans_id = (int)r["trans_id"];
				}
				r.Close();

				// diff counts days from acquisition to the ex-dividend date. For an ex-dividend
				// date of March 31 and a lot bought March 1, diff is 30, so the lot counts the
				// shares it still holds on May 1.
				TimeSpan diff = end_date - trans_date;
				if ((diff.Days >= 61) || (transaction_id == trans_id))
					qdiv = qdiv + block_shares/total_shares;
				else if (diff.Days >= 0)
				{
					// block aquired in last 60 days!
					double block_shares_60_days = 0;
					cmd = club.DB.Cmd(
						" SELECT sum(csl_shares) as block_shares_in_60_days " +
						"  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
						"  WHERE csl_club=@club_id and csl_security=@security_id and csl_date<=@date and csl_tax_lot=@tax_lot");
					club.DB.Param(cmd, "@club_id", club_id);
					club.DB.Param(cmd, "@security_id", security_id);
					club.DB.Param(cmd, "@date", trans_date.AddDays(61));
					club.DB.Param(cmd, "@tax_lot", block);
					r = cmd.ExecuteReader();
					while (r.Read())
					{
						block_shares_60_days = (double)r.GetDecimal(r.GetOrdinal("block_shares_in_60_days"));
					}
					r.Close();
					qdiv = qdiv + block_shares_60_days/total_shares;
				}
			}
			// Values within 0.00001 of 0 or 1 are snapped to that bound, removing floating-point
			// drift from the summed lot fractions.
			if (qdiv > 0.99999) qdiv = 1;
			else if (qdiv < 0.00001) qdiv = 0;

			QDiv[transaction_id] = qdiv;
			return qdiv;
		}

		/// <summary>
		/// Counts distribution-to-member rows with a non-null transaction dated after StartDate and
		/// up to and including EndDate. Only the first result row is read.
		/// </summary>
		public static int Distribution_Count(Club club, DateTime StartDate, DateTime EndDate)
		{
			IDbCommand  cmd		= null;
			IDataReader r		= null;
			int ret = 0;

			cmd = club.DB.Cmd(
				" SELECT count(cdm_transaction) as num_of_tran " +
				"  FROM  " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER" +
				"  WHERE cdm_club=@club_id and " +
				"           cdm_date>@start_date and" +
				"        cdm_date<=@end_date" +
				"      ");
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);
			r = cmd.ExecuteReader();
			while (r.Read())
			{
				ret = r.IsDBNull(0)?0:(int)r["num_of_tran"];
				break;
			}
			r.Close();

			return ret;
		}

		/// <summary>
		/// Carries per-security figures. Qualifying is a decimal, while the other amounts are
		/// doubles.
		/// </summary>
		public class CDistSec
		{
			public int ID = 0;
			public string Symbol = "";
			public string Name = "";
			public double Dividend = 0;
			public double LTCG = 0;
			public decimal Qualifying = 0;
		}

		#region structs
		/// <summary>
		/// Represents one distributable item. As a class, it is shared by reference, so the NAIC
		/// withdrawal pass's reductions carry through to the year-end pass over the same list.
		/// </summary>
		public class dist_type
		{
			public int Type;
			/// <summary>
			/// Starts as the item's signed amount and is reduced as parts are paid out to
			/// withdrawing members.
			/// </summary>
			public double AmountUndistributed;
			public DateTime Date;
			/// <summary>
			/// After clamping this is 0 or 1, and it is compared with
			/// TAccount.DISTSCHEME_BY_MEMBER.
			/// </summary>
			public int Method;
			/// <summary>
			/// This is nonzero only for income rows, which need it for the qualifying-dividend and
			/// security lookups.
			/// </summary>
			public int TransactionID;
		}
		#endregion
		#region private structs
		/// <summary>
		/// Represents one replayed unit ledger entry. Units is negative for a reduction, and
		/// TransactionType holds the ctx_type of its transaction.
		/// </summary>
		private class unit_entry
		{
			public int			Member;
			public double		Units;
			public int			Transaction;
			public int			TransactionType;
			public DateTime		Date;
		}
		#endregion
	}
}
