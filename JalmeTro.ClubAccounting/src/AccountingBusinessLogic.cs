/*
 * Computes club accounting figures with aggregate SQL queries over the club's ledger tables: unit
 * totals, cash and liability balances, share counts, charity outflows, yearly distributions and
 * first or last activity dates. Each query is built with club.DB.Cmd, puts club.DB.Prefix in front
 * of every table name and binds its values through club.DB.Param. A null aggregate is read as zero
 * or as "no date". GetUnitValue combines GetUnits, GetClubCashBalance and the security market
 * values into a value per unit. Chains of overloads fill in defaults, such as a
 * pending_transaction of 0, before reaching the full version.
 */
namespace JalmeTro.ClubAccounting
{
	using System;
	using System.Web;
	using System.Web.Services;
	using System.Data;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Holds only static methods; the private constructor below keeps it from being instantiated.
	/// </summary>
	public sealed class AccountingBusinessLogic
	{
		private AccountingBusinessLogic()
		{
		}
		/*****************************************************************************
		 * SPECIALIZED CALCULATION ROUTINES
		 ******************************************************************************/

		public static double GetUnits(Club club, DateTime date)
		{
			return GetUnits(club, date, true);
		}
		public static double GetUnits(Club club, DateTime date, bool force_end_of_day)
		{
			return GetUnits(club, date, force_end_of_day, 0);
		}
		/// <summary>
		/// Sums the unit ledger for the club, skipping rows of pending_transaction. A
		/// pending_transaction of 0 skips only rows whose transaction id is 0.
		/// </summary>
		public static double GetUnits(Club club, DateTime date, bool force_end_of_day, int pending_transaction)
		{
			// The inner join to the transaction table is needed only so the same-day branch can
			// test ctx_type. When force_end_of_day is false, that branch reduces to
			// cul_date=@date, so the filter becomes "on or before date".
			IDbCommand cmd = club.DB.Cmd(
				" select sum(cul_units) as units " +
				"   from " + club.DB.Prefix + "ica_unit_ledger UL " +
				"      INNER JOIN " + club.DB.Prefix + "ICA_TRANSACTION T ON " +
				"                UL.cul_club = T.ctx_club AND " +
				"                   UL.cul_date = T.ctx_date AND " +
				"                   UL.cul_transaction = T.ctx_id" +
				"  where (cul_date<@date or (cul_date=@date " +
				(force_end_of_day? "and ctx_type=" + TAccount.POST_EARNINGS : "") + " )) and " +
				"  cul_transaction<>@pending_transaction and " +
				"  cul_club=@club");
			// With force_end_of_day, @date is the next day, so every row dated up to the given day
			// counts. Rows dated on the next day count only if they are POST_EARNINGS. For
			// example, with date D the query takes cul_date < D+1, plus POST_EARNINGS rows on D+1.
			club.DB.Param(cmd,"@date", (force_end_of_day) ? date.AddDays(1) : date);
			club.DB.Param(cmd, "@pending_transaction", pending_transaction);
			club.DB.Param(cmd, "@club", club.ID);
			using (var reader = cmd.ExecuteReader()) 
			{
				// A sum over no rows still returns one row with a null value, so the IsDBNull
				// check is what turns an empty ledger into 0.
				if (reader.Read() && !reader.IsDBNull(0)) 
				{
					return (double) reader.GetDecimal(0);
				}
			}
			return 0;

		}

		public static double GetUnitValue(Club club, DateTime date, bool UseValuationStatement)
		{
			return GetUnitValue(club, date, UseValuationStatement, true);
		}
		
		public static double GetUnitValue(Club club, DateTime date, bool UseValuationStatement, bool force_end_of_day)
		{
			return GetUnitValue(club, date, UseValuationStatement, force_end_of_day, false);
		}
		public static double GetUnitValue(Club club, DateTime date, bool UseValuationStatement, bool force_end_of_day, bool use_online_quotes)
		{
			return GetUnitValue(club, date, UseValuationStatement, force_end_of_day, use_online_quotes, 0);
		}
		/// <summary>
		/// Unit value is total club value divided by total units outstanding. Total value is the
		/// cash balance including liabilities plus the market value of every security loaded for
		/// the date. For example, cash 2000 and securities 8000 over 1000 units gives 10.
		/// </summary>
		public static double GetUnitValue(Club club, DateTime date, bool UseValuationStatement, bool force_end_of_day, bool use_online_quotes, int pending_transaction)
		{
			double UnitValue = 0;
			double AllValue = 0;
			bool ValueToDate;

			// MostRecent receives date by reference, so the valuation date it settles on replaces
			// the date used for all the sums below.
			if(UseValuationStatement)
			{
				ValueToDate = ValuationDate.MostRecent(club,ref date) ;
				if (!ValueToDate)
					UseValuationStatement = false;
				// Without online quotes and without a valuation date, nothing is valued and the
				// club's initial unit value is returned at once. With online quotes, the method
				// carries on using whatever date the call left.
				if (!use_online_quotes)
				{
					if (!ValueToDate)
						return club.initial_unit_value; 
				}
			}

			// Units and cash both leave out pending_transaction, so a transaction still being
			// entered does not skew its own price.
			double AllUnits = AccountingBusinessLogic.GetUnits(club, date, force_end_of_day, pending_transaction);
			double CashBalance = GetClubCashBalance(club, date, pending_transaction, true);
			AllValue = CashBalance;
			ArrayList securities = club.loadAllSecurities(date, use_online_quotes);
			foreach(Security security in securities)
			{
				AllValue += security.market_value;
			}

			// With no units issued, the division is skipped and the initial unit value is used.
			if (AllUnits != 0)
				UnitValue = (AllValue) / AllUnits;
			else
				UnitValue = club.initial_unit_value;

			// A computed value of exactly 0 also falls back to the initial unit value.
			if(UnitValue == 0)
				UnitValue = club.initial_unit_value;

			return UnitValue;
		}

		/*****************************************************************************
		 * UTILITY ROUNTINE
		 ******************************************************************************/

		public static double GetClubCashBalance(Club club, DateTime date)
		{
			return GetClubCashBalance(club, date, 0);
		}

		public static double GetClubCashBalance(Club club, DateTime date, int pending_transaction)
		{
			return GetClubCashBalance(club, date, pending_transaction, false);
		}
		/// <summary>
		/// Sums the cash ledger through the end of date, counting only accounts whose
		/// cca_is_petty_cash is 0. When loadLiabilityAccount is true, the liability ledger sum is
		/// added as stored. Rows of pending_transaction are left out of both sums.
		/// </summary>
		public static double GetClubCashBalance(Club club, DateTime date, int pending_transaction, bool loadLiabilityAccount)
		{
			double Balance = 0;

			IDbCommand cmd = club.DB.Cmd("\r\n" +
				"select sum(ccl_amount) as balance " +
				"  from " + club.DB.Prefix + "ica_cash_ledger CL " +
				"   inner join (select cca_id " +
				"           from " + club.DB.Prefix + "ica_cash_account " +
				"          where cca_is_petty_cash=0 and cca_club=@club) CA on CA.cca_id=CL.ccl_cash_account" +
				" where ccl_club=@club\r\n" +
				"   and ccl_transaction<>@pending_transaction\r\n" +
				"   and ccl_date<@date\r\n"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@pending_transaction", pending_transaction);
			// Passing the next day with a strict "<" includes the whole of date, whatever the time
			// part of the ledger dates.
			club.DB.Param(cmd, "@date", date.AddDays(1));

			using(IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read() && !reader.IsDBNull(0))
				{
					Balance += (double)reader.GetDecimal(0);
				}
			}
			// The liability sum is added only when asked for; GetUnitValue asks for it, and the
			// two shorter overloads do not.
			if (loadLiabilityAccount)
			{
				cmd = club.DB.Cmd(
					" select sum(cll_amount) as balance " +
					"   from " + club.DB.Prefix + "ica_liability_ledger " +
					"  where cll_club=@club " +
					"    and cll_transaction<>@pending_transaction " +
					" and cll_date<@date "
					);
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@pending_transaction", pending_transaction);
				club.DB.Param(cmd, "@date", date.AddDays(1));

				using (IDataReader reader = cmd.ExecuteReader())
				{
					if(reader.Read() && !reader.IsDBNull(0))
					{
						Balance += (double)reader.GetDecimal(0);
					}
				}
			}
			return Balance;
		}

		/// <summary>
		/// Balance of one cash account through the end of date, excluding pending_transaction.
		/// Unlike GetClubCashBalance, it has no petty-cash filter, so any account id works.
		/// </summary>
		public static double GetAccountBalance(Club club, int account, DateTime date, int pending_transaction)
		{
			double Balance = 0;

			IDbCommand cmd = club.DB.Cmd(
				" select sum(ccl_amount) as balance " +
				"   from " + club.DB.Prefix + "ica_cash_ledger " +
				"  where ccl_club=@club " +
				"    and ccl_cash_account=@account " +
				"    and ccl_transaction<>@pending_transaction " +
				" and ccl_date<@date "
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@account", account);
			club.DB.Param(cmd, "@pending_transaction", pending_transaction);
			club.DB.Param(cmd, "@date", date.AddDays(1));

			using(IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read() && !reader.IsDBNull(0))
				{
					Balance += (double)reader.GetDecimal(0);
				}
			}

			return Balance;
		}

		/// <summary>
		/// Finds the earliest activity date and writes it to date. A non-zero Member takes
		/// precedence and uses the unit ledger. Otherwise a Security id, or AnySecurity, uses the
		/// security ledger, and failing both the transaction table is used. On false, date is left
		/// unchanged.
		/// </summary>
		public static bool FirstTransactionDate(Club club, int Member, int Security, bool AnySecurity, ref DateTime date)
		{
			IDbCommand cmd;
			bool MinDateExists = true;

			if(Member != 0)
			{
				cmd = club.DB.Cmd(
					" select min(cul_date) as FirstDate " +
					" from " + club.DB.Prefix + "ica_unit_ledger " +
					" where cul_club=@club and cul_member=@member");
				club.DB.Param(cmd,"@club", club.ID);
				club.DB.Param(cmd,"@member", Member);
				using (IDataReader reader = cmd.ExecuteReader())
				{
					if(reader.Read())
					{
						if (reader.IsDBNull(0))
							MinDateExists = false;
						else
							date = reader.GetDateTime(0);
					}
					else
						MinDateExists = false;
				}
			}
			else if(Security != 0 || AnySecurity)
			{
				// A non-zero Security narrows the query to that security; with only AnySecurity
				// set, all securities of the club count.
				if(Security != 0)
				{
					cmd = club.DB.Cmd(
						" select min(csl_date) as [date] " +
						" from " + club.DB.Prefix + "ica_security_ledger  where csl_club=@club and csl_security=@security");
				}
				else
				{
					cmd = club.DB.Cmd(
						" select min(csl_date) as [date] " +
						" from " + club.DB.Prefix + "ica_security_ledger  where csl_club=@club");
				}
				club.DB.Param(cmd,"@club", club.ID);
				if(Security != 0)
					club.DB.Param(cmd,"@security", Security);

				using (IDataReader reader = cmd.ExecuteReader())
				{
					if(reader.Read())
					{
						if (reader.IsDBNull(0))
							MinDateExists = false;
						else
							date = reader.GetDateTime(0);
					}
					else
						MinDateExists = false;
				}
			}
			else 
			{
				cmd = club.DB.Cmd(
					" select min(ctx_date) as [date] " +
					" from " + club.DB.Prefix + "ica_transaction where ctx_club=@club");
				club.DB.Param(cmd,"@club", club.ID);
				using (IDataReader reader = cmd.ExecuteReader())
				{
					if(reader.Read())
					{
						// In this branch a null minimum writes 1970-01-01 into date and still
						// reports true, unlike the other branches.
						if (!reader.IsDBNull(0))
							date = reader.GetDateTime(0);
						else
							date = new DateTime(1970, 1, 1);
					}
					else
						MinDateExists = false;
				}
			}
			return MinDateExists;
		}
		/// <summary>
		/// Earliest transaction date for the club. It returns false and leaves date untouched when
		/// the club has no transactions.
		/// </summary>
		public static bool FirstTransactionDate(Club club, ref DateTime date)
		{
			bool MinDateExists = true;
			IDbCommand cmd = club.DB.Cmd(
				" select min(ctx_date) as FirstDate " +
				" from " + club.DB.Prefix + "ica_transaction " +
				" where ctx_club=@club");
			club.DB.Param(cmd,"@club", club.ID);
			using (IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read())
				{
					if (reader.IsDBNull(0))
						MinDateExists = false;
					else
						date = reader.GetDateTime(0);
				}
				else
					MinDateExists = false;
			}

			return MinDateExists;
		}
		/// <summary>
		/// Earliest unit-ledger date across all members, which is the club's first member activity.
		/// </summary>
		public static bool FirstMemberTransactionDate(Club club, ref DateTime date)
		{
			bool MinDateExists = true;
			IDbCommand cmd = club.DB.Cmd(
				" select min(cul_date) as FirstDate " +
				" from " + club.DB.Prefix + "ica_unit_ledger " +
				" where cul_club=@club ");
			club.DB.Param(cmd,"@club", club.ID);
			using (IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read())
				{
					if (reader.IsDBNull(0))
						MinDateExists = false;
					else
						date = reader.GetDateTime(0);
				}
				else
					MinDateExists = false;
			}

			return MinDateExists;
		}
		/// <summary>
		/// Delegates with AnySecurity set and no member or security, so the earliest date across
		/// the whole security ledger is returned.
		/// </summary>
		public static bool FirstSecurityTransactionDate(Club club, ref DateTime date)
		{
			return FirstTransactionDate(club, 0, 0, true, ref date);
		}

		/// <summary>
		/// Counterpart of FirstTransactionDate for the latest date, with the same Member, then
		/// Security or AnySecurity, then all-transactions precedence. Readers are closed in finally
		/// blocks, because they are not wrapped in using.
		/// </summary>
		public static bool LastTransactionDate(Club club, int Member, int Security, bool AnySecurity, 
			ref DateTime date)
		{
			IDbCommand cmd = null;
			IDataReader reader = null;
			bool MaxDateExists = true;

			if(Member != 0)
			{
				cmd = club.DB.Cmd(
					" select max(cul_date) as LastDate" +
					" from " + club.DB.Prefix + "ica_unit_ledger " +
					" where cul_club=@club and cul_member=@member");
				club.DB.Param(cmd,"@club", club.ID);
				club.DB.Param(cmd,"@member", Member);
				reader = cmd.ExecuteReader();
				try
				{
					if(reader.Read() && !reader.IsDBNull(0))
					{
						date = reader.GetDateTime(0);
					}
					else
						MaxDateExists = false;
				}
				finally 
				{
					reader.Close();
				}
			}

			else if(Security != 0 || AnySecurity)
			{
				if(Security != 0)
				{
					cmd = club.DB.Cmd(
						" select max(csl_date) as date " +
						" from " + club.DB.Prefix + "ica_security_ledger" +
						" where csl_club=@club and csl_security=@security");
				}
				else
				{
					cmd = club.DB.Cmd(
						" select max(csl_date) as date " +
						" from " + club.DB.Prefix + "ica_security_ledger" +
						" where csl_club=@club");
				}

				club.DB.Param(cmd,"@club", club.ID);
				if(Security != 0)
					club.DB.Param(cmd,"@security", Security);

				reader = cmd.ExecuteReader();
				try
				{
					// Here a null maximum is detected by GetDateTime throwing, which the catch
					// turns into a false result.
					if(reader.Read())
					{
						try
						{
							date = reader.GetDateTime(0);
						}
						catch(Exception)
						{
							MaxDateExists = false;
						}
					}
				}
				finally 
				{
					reader.Close();
				}
			}
			else 
			{
				cmd = club.DB.Cmd(
					" select max(ctx_date) as date " +
					" from " + club.DB.Prefix + "ica_transaction" +
					" where ctx_club=@club");
				club.DB.Param(cmd,"@club", club.ID);
				reader = cmd.ExecuteReader();
				// In the all-transactions branch, a null maximum sets date to the current time and
				// the method still returns true.
				reader.Read();
				try
				{
					if(!reader.IsDBNull(0))
						date = reader.GetDateTime(0);
					else
						date = DateTime.Now;

				}
				finally 
				{
					reader.Close();
				}
			}

			return MaxDateExists;
		}

		/// <summary>
		/// Latest unit-ledger date for the member, ignoring POST_EARNINGS transactions so earnings
		/// postings do not count as activity. It returns the current time when the member has no
		/// other entries.
		/// </summary>
		public static DateTime WithdrawalDate(Club club, int Member)
		{
			DateTime withdrawalDate = DateTime.Now;
			IDbCommand cmd = club.DB.Cmd(
				" select max(cul_date) as LastDate" +
				" from " + club.DB.Prefix + "ica_unit_ledger UL " +
				" inner join " + club.DB.Prefix + "ica_transaction T on " +
				" T.ctx_id=UL.cul_transaction and T.ctx_club=UL.cul_club " +
				" where cul_club=@club and cul_member=@member " +
				" and ctx_type<>" + TAccount.POST_EARNINGS);
			club.DB.Param(cmd,"@club", club.ID);
			club.DB.Param(cmd,"@member", Member);
			using (IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read() && !reader.IsDBNull(0))
				{
					withdrawalDate = reader.GetDateTime(0);
				}
			}
			return withdrawalDate;
		}

		/// <summary>
		/// Shares of one security held as of date. A transaction of 0 counts every row dated on or
		/// before date.
		/// </summary>
		public static double GetSecurityShares(Club club, int security, DateTime date, int transaction)
		{
			double Shares = 0;
			String SQL = "";
			if(transaction == 0)
			{
				SQL = " SELECT SUM(csl_shares) AS SharesBefore " +
					" FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
					" WHERE (csl_club = @club) AND (csl_security = @security) AND (csl_date <= @date)";
			}
			else
			{
				// AND binds tighter than OR, so this reads as two whole conditions: rows before
				// date, or rows on date with a smaller transaction id. For example, if rows on D
				// carry ids 5, 7 and 9, transaction 7 counts only id 5 from that day, giving the
				// holding just before it.
				SQL = " SELECT SUM(csl_shares) AS SharesBefore " +
					" FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
					" WHERE (csl_club = @club) AND (csl_security = @security) AND (csl_date < @date) OR " +
					" (csl_club = @club) AND (csl_security = @security) AND (csl_date = @date) AND (csl_transaction < @transaction)";

			}
			IDbCommand cmd = club.DB.Cmd(SQL);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@security",security);
			club.DB.Param(cmd,"@date",date);
			if(transaction != 0)
				club.DB.Param(cmd,"@transaction",transaction);
		
			using(IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read())
					Shares = (reader.IsDBNull(0)==true) ? 0 : (double)reader.GetDecimal(0);
			}
			return Shares;
		}

		/// <summary>
		/// Total charity given between the two dates, both inclusive. Only CHARITY and
		/// CHARITY_EQUALLY_ALLOCATED transactions count.
		/// </summary>
		public static double GetCashDonations(Club club, DateTime start_date, DateTime end_date)
		{
			double CashAmount = 0;

			// Amounts are negated in SQL, so a cash outflow of -250 is reported as a donation of
			// 250.
			IDbCommand cmd = club.DB.Cmd(
				" SELECT SUM(-ccl_amount) AS CashAmount" +
				" FROM " + club.DB.Prefix + "ICA_CASH_LEDGER CL inner join " +
				  club.DB.Prefix + "ICA_TRANSACTION T on T.ctx_id=CL.ccl_transaction" +
				" and T.ctx_club=CL.ccl_club" +
				" WHERE (ccl_club = @club) AND (ccl_date >= @start_date)" +
				" AND (ccl_date <= @end_date) and (ctx_type in (" + TAccount.CHARITY_EQUALLY_ALLOCATED + "," + TAccount.CHARITY + "))"
				);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",start_date);
			club.DB.Param(cmd,"@end_date",end_date);
			using(IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read())
					CashAmount = (reader.IsDBNull(0)==true) ? 0 :(double)reader.GetDecimal(0);
			}
			return CashAmount;
		}

		/// <summary>
		/// Returns the member's units and the club's total units, both as of date inclusive,
		/// through the ref parameters. Callers can then form the member's share of the club.
		/// </summary>
		public static void GetValuationUnitRatio(Club club, int memberID, DateTime date, ref double MembersUnits, ref double AllUnits)
		{
			IDbCommand cmd;
			IDataReader reader;
			cmd = club.DB.Cmd(
				" SELECT SUM(cul_units) AS Units " +
				"  FROM " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
				" WHERE (cul_club = @club) AND (cul_date <= @date) AND (cul_member = @member)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@member",memberID);
			reader = cmd.ExecuteReader();
			try
			{
				// A sum without GROUP BY yields one row, so Read succeeds and a null sum becomes
				// 0.
				if(reader.Read())
					MembersUnits = (reader.IsDBNull(reader.GetOrdinal("Units"))==true)
						?0 :(double)reader.GetDecimal(reader.GetOrdinal("Units"));
			}
			finally
			{ 
				reader.Close();
			}

			cmd = club.DB.Cmd(
				" SELECT SUM(cul_units) AS Units " +
				"  FROM " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
				" WHERE (cul_club = @club) AND (cul_date <= @date)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			reader = cmd.ExecuteReader();
			try
			{
				if(reader.Read())
					AllUnits = (reader.IsDBNull(reader.GetOrdinal("Units"))==true)
						?0 :(double)reader.GetDecimal(reader.GetOrdinal("Units"));
			}
			finally
			{ 
				reader.Close();
			}
		}

		/// <summary>
		/// Returns units per requested member as of date. Every id in members gets an entry,
		/// starting at 0.
		/// </summary>
		public static Dictionary<int,double> GetMemberUnits(Club club, DateTime date, List<int> members)
		{
			Dictionary<int,double> dict = new Dictionary<int,double>();
			// Seeding first means members with no ledger rows still appear with 0. A duplicate id
			// just rewrites the same key.
			foreach(int key in members)
				dict[key] = 0;
			IDbCommand cmd = club.DB.Cmd(
				" select sum(cul_units) as Units, " +
				"        cul_member as Member " +
				"   from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
				"  where cul_club = @club " +
				"    and cul_date <= @date " +
				" group by cul_member " +
				" ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			using(IDataReader reader = cmd.ExecuteReader())
			{
				int u, m;
				double valUnit;
				u = reader.GetOrdinal("Units");
				m = reader.GetOrdinal("Member");
				while(reader.Read())
				{
					valUnit = (reader.IsDBNull(u)) ? 0 :(double)reader.GetDecimal(u);
					int key = (int)reader[m];
					// Rows for members not in the requested list are dropped, so the result keys
					// always equal the input ids.
					if(dict.ContainsKey(key))
						dict[key] = valUnit;
				}
				return dict;
			}
		}

		/// <summary>
		/// Builds one CDistSec per security, covering that calendar year's distributions. Dividends
		/// include foreign tax; the LTCG figure sums DIST_US_LTCG and DIST_US_5YCG. Securities are
		/// loaded as held on the year's last day.
		/// </summary>
		public static ArrayList GetSecurityDividends(Club club, int Year)
		{
			ArrayList dividendsSecurities = new ArrayList();
			ArrayList securities = club.loadAllSecurities(new DateTime(Year, 12, 31));
			double dividends;
			double gains;
			IDbCommand cmd;
			IDataReader reader;
			Distributions.CDistSec ds;
			foreach(Security security in securities)
			{
				// A security is skipped only when its cse_type equals FixedCashInvestment and its
				// cse_subtype equals MutualFund.
				if(security.cse_type != (int) MainSecurityType.FixedCashInvestment || 
					security.cse_subtype != (int) MainSecurityType.MutualFund)
				{
					dividends = 0;
					gains = 0;

					cmd = club.DB.Cmd(
						" SELECT SUM(I.cin_amount) AS Amount" +
						"  FROM  " + club.DB.Prefix + "ICA_INCOME I INNER JOIN " +
						"            " + club.DB.Prefix + "ICA_TRANSACTION T ON I.cin_club = T.ctx_club AND " +
						"                            I.cin_transaction = T.ctx_id" +
						"  WHERE (I.cin_club = @club) AND " +
						"        (I.cin_security = @security) AND " +
						"        (T.ctx_date <= @end_date) AND " +
						"        (T.ctx_date >= @start_date) AND " +
						"        (I.cin_type = " + TAccount.DIST_DIVIDEND +
						" OR I.cin_type = " + TAccount.DIST_FOREIGN_TAX + ")"
						);
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@security", security.ID);
					club.DB.Param(cmd, "@end_date", new DateTime(Year, 12, 31));
					club.DB.Param(cmd, "@start_date", new DateTime(Year, 1, 1));
					using(reader = cmd.ExecuteReader())
					{
						while(reader.Read())
						{
							if (!reader.IsDBNull(reader.GetOrdinal("Amount")))
								dividends = (double)reader.GetDecimal(reader.GetOrdinal("Amount"));
						}
					}
					// Same join and date range as the dividend query, but summing the long-term
					// gain income types.
					cmd = club.DB.Cmd(
						" SELECT SUM(I.cin_amount) AS Amount" +
						"  FROM  " + club.DB.Prefix + "ICA_INCOME I INNER JOIN " +
						"            " + club.DB.Prefix + "ICA_TRANSACTION T ON I.cin_club = T.ctx_club AND " +
						"                            I.cin_transaction = T.ctx_id" +
						"  WHERE (I.cin_club = @club) AND " +
						"        (I.cin_security = @security) AND " +
						"        (T.ctx_date <= @end_date) AND " +
						"        (T.ctx_date >= @start_date) AND " +
						"        (I.cin_type = " + TAccount.DIST_US_LTCG +
						" OR I.cin_type = " + TAccount.DIST_US_5YCG + ")"
						);
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@security", security.ID);
					club.DB.Param(cmd, "@end_date", new DateTime(Year, 12, 31));
					club.DB.Param(cmd, "@start_date", new DateTime(Year, 1, 1));
					using(reader = cmd.ExecuteReader())
					{
						while(reader.Read())
						{
							if (!reader.IsDBNull(reader.GetOrdinal("Amount")))
								gains = (double)reader.GetDecimal(reader.GetOrdinal("Amount"));
						}
					}
					// Securities with neither dividends nor gains for the year are left out of the
					// list.
					if (gains != 0.0 || dividends != 0.0)
					{
						ds = new Distributions.CDistSec();
						ds.ID = security.ID;
						ds.Symbol = security.cse_symbol;
						ds.Name = security.cse_name;
						ds.Dividend = dividends;
						ds.LTCG = gains;

						dividendsSecurities.Add(ds);
					}
				}
			}
			return dividendsSecurities;
		}

		/// <summary>
		/// Solves EvalPolynomial(x) = 0 for x by bisection over [0, 1000], for at most 201 passes.
		/// Result is set only when an endpoint's value is within 1e-07 of zero. If the two ends do
		/// not bracket a sign change, the loop exits and 0 is returned.
		/// </summary>
		public static double GetPPSFromRemBasis(double RemainingBasis, double ParentShares, Hashtable SharesX, Hashtable PPSX)
		{
			// Bisection between a low and a high guess.
			double Low = 0;
			double High = 1000;
			int LoopCount = 0;
			double Result = 0;
			do 
			{
				double LowValue = EvalPolynomial(Low,RemainingBasis,ParentShares,SharesX,PPSX);
				double HighValue = EvalPolynomial(High,RemainingBasis,ParentShares,SharesX,PPSX);
				if (System.Math.Abs(LowValue) < 1e-07)
				{
					Result = Low;
					break;
				}
				if (System.Math.Abs(HighValue) < 1e-07)
				{
					Result = High;
					break;
				}
				// Each branch keeps the half whose ends still differ in sign. In this branch f
				// falls from positive to negative, so a non-negative midpoint moves Low up.
				if (LowValue > 0 && HighValue < 0)
				{
					double Middle = (High + Low) / 2;
					if (EvalPolynomial(Middle,RemainingBasis,ParentShares,SharesX,PPSX) >= 0)
						Low = Middle;
					else
						High = Middle;
				}
				else if (LowValue < 0 && HighValue > 0)
				{
					double Middle = (High + Low) / 2;
					if (EvalPolynomial(Middle,RemainingBasis,ParentShares,SharesX,PPSX) >= 0)
						High = Middle;
					else
						Low = Middle;
				}
				else
					break;
				LoopCount++;
			}	while (LoopCount <= 200);
			// Worked example: RemainingBasis 0.6, ParentShares 100, one entry with PPS 10 and
			// shares 50. Then f(0)=0.6 and f(1000)≈-0.395, so the search narrows toward x=7.5,
			// where 500/(750+500)=0.4.
			return Result;
		}

		/// <summary>
		/// Computes RemainingBasis - 1 plus, for each entry i, PPS_i*Shares_i / (x*ParentShares +
		/// PPS_i*Shares_i). With positive inputs, each term falls as x grows.
		/// </summary>
		private static double EvalPolynomial(double x, double RemainingBasis, double ParentShares, 
			Hashtable SharesX, Hashtable PPSX)
		{
			double EvalPolynomial = RemainingBasis - 1;

			for(int i = 0; i < PPSX.Count; i++)
			{
				// The Hashtables are read by integer keys 0 through PPSX.Count-1. SharesX must
				// hold the same keys, and each value must be a boxed double for the casts to
				// succeed.
				EvalPolynomial = EvalPolynomial + ((double)PPSX[i]*(double)SharesX[i])/((double)x*ParentShares+(double)PPSX[i]*(double)SharesX[i]);
			}
			return EvalPolynomial;
		}
	}
}
