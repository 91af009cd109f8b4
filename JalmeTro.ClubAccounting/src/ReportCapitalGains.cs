/*
 * Builds capital-gains report data for one club over an inclusive date range. loadTransactions
 * empties both lists and queries security-ledger rows that belong to sell transactions or have
 * ledger type 1, each joined to its tax-lot date. Each row with nonzero shares becomes a CEntry in
 * Transactions, labelled by Main.Get_Gain_Type. A second query loads capital-gain distribution
 * income from DRIP-buy or security-income transactions into TransactionsCGD. Both lists are then
 * sorted through CEntry.CompareTo, and progress is reported only when a handler is given.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Handles the collection of security sales, gains, etc.
	/// </summary>
	public class ReportCapitalGains : Report
	{
		#region Public Members

		/// <summary>
		/// One report line; its CompareTo lets ArrayList.Sort order entries by date, then by
		/// security name.
		/// </summary>
		public class CEntry : IComparable
		{
			public string		SecName = "";
			public DateTime		TaxDate;
			public DateTime		Date;
			public double		SaleBasis;
			public double		CostBasis;
			public double		Gain;
			public string		GainType = "";		
			public double		Shares;
			public CEntry()
			{
			}

			public CEntry(string SecName,
			              DateTime	TaxDate,
			              DateTime	Date,
			              double	SaleBasis,
			              double	CostBasis,
			              double	Gain,
			              string	GainType,
			              double	Shares)
			{
				this.SecName	= SecName;
				this.TaxDate	= TaxDate;
				this.Date		= Date;
				this.SaleBasis	= SaleBasis;
				this.CostBasis	= CostBasis;
				this.Gain		= Gain;
				this.GainType	= GainType;
				this.Shares		= Shares;
			}
			
			public int CompareTo(object obj)
			{
				CEntry e = obj as CEntry;
				// If obj is not a CEntry, the as-cast gives null and reading e.Date throws. Two
				// entries on the same date fall back to a string comparison of SecName.
				return Date != e.Date ? Date.CompareTo(e.Date) : SecName.CompareTo(e.SecName);
			}
		}

		public double CostBasis;
		public double Shares;

		/// <summary>
		/// ArrayList of type ReportCapitalGains.CEntry containing all regular data
		/// </summary>
		public ArrayList Transactions = new ArrayList();
		
		/// <summary>
		/// ArrayList of type ReportCapitalGains.CEntry containing all consent dividend data
		/// </summary>
		public ArrayList TransactionsCGD = new ArrayList();

		#endregion

		#region Private Members

		/// <summary>
		/// The clubID of the club that this report is associated with.
		/// </summary>
		private int ClubID;

		#endregion

		public ReportCapitalGains(Club club) : base(club)
		{
			this.club = club;
			ClubID = club.ID;
		}

		/// <summary>
		/// Loads the security sales and capital gain distributions in the given range from the database.
		/// </summary>
		public bool loadTransactions(DateTime StartDate, DateTime EndDate) 
		{
			// A null handler turns off every progress call in the overload below.
			return loadTransactions(StartDate, EndDate, null);
		}

		/// <summary>
		/// Loads the security sales and capital gain distributions in the given range from the database.
		/// </summary>
		public bool loadTransactions(DateTime StartDate, DateTime EndDate, IProgressHandler progressForm) 
		{
			bool doProgress = (progressForm != null);
			// Both lists are cleared so that repeated calls replace results rather than add to
			// them.
			Transactions.Clear();
			TransactionsCGD.Clear();

			// Cost basis and shares are negated, and gain is the raw sum. For example, a ledger
			// cost of -800 and sale basis of 1000 give CostBasis 800 and Gain 200.
			IDbCommand cmd =
				club.DB.Cmd(
				"select cse_symbol, " +
				"       cse_name, " +
				"       ctl_tax_date, " +
				"       csl_date, " +
				"       -csl_cost_basis as csl_cost_basis," +
				"       csl_sale_basis, " +
				"       -csl_shares as csl_shares," +
				"       csl_cost_basis+csl_sale_basis as gain " +

				" FROM (ICA_SECURITY AS S INNER JOIN " +
				"		 (ICA_TRANSACTION AS T INNER JOIN " +
				"		  ICA_SECURITY_LEDGER AS SL ON " +
				"		  (T.ctx_id = SL.csl_transaction) AND " +
				"		  (T.ctx_date = SL.csl_date) AND " +
				"		  (T.ctx_club = SL.csl_club)) ON " +
				"		  (S.cse_id = SL.csl_security) AND " +
				"		  (S.cse_club = SL.csl_club)) INNER JOIN " +
				"  ICA_TAX_LOT_DATE AS TL ON " +
				"  (SL.csl_tax_lot = TL.ctl_id) AND " +
				"  (SL.csl_club = TL.ctl_club) " +

				"  where csl_club =       @club and " +
				"        csl_date >=      @start_date and " +
				"        csl_date <=      @end_date " +
				"  and  (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1)" +
				" order by csl_date, csl_security, csl_tax_lot"
				);

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			if (doProgress) 
			{			
				progressForm.Progress(0.05,"Retrieving security transactions ...");
			}

			// Of a 0.4 progress budget, 0.005 is spent every tenth row until the budget runs out.
			// For 200 rows, 20 steps use 0.1, and the remaining 0.3 is reported after sorting.
			double inc = 0.4;
			int count = 0;

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read()) 
				{
					if (doProgress) 
					{
						++count;
						if (inc > 0 && (count % 10) == 0) 
						{
							progressForm.Progress(0.005, count + " transactions processed ...");
							inc -= 0.005;
						} 
						else if ((count % 10) == 0) 
						{
							progressForm.Progress(0, count + " transactions processed ...");
						}
					}
						
					string	symbol		= (string)reader["cse_symbol"];
					string  SecName		= (string)reader["cse_name"];
					DateTime TaxDate	= (DateTime)reader["ctl_tax_date"];
					DateTime Date		= (DateTime)reader["csl_date"];
					// The (double)(decimal) unboxing needs the provider to return decimal, or it
					// throws InvalidCastException. A null cost basis is read as 0.
					double CostBasis	= reader.IsDBNull(reader.GetOrdinal("csl_cost_basis")) ?
							0 : (double)(decimal)reader["csl_cost_basis"];
					double SaleBasis	= (double)(decimal)reader["csl_sale_basis"];
					double Shares		= (double)(decimal)reader["csl_shares"];
					// The SQL sum is null when either operand is null. Gain is then recomputed
					// here, so a null cost basis gives Gain equal to SaleBasis.
					double Gain			= reader.IsDBNull(reader.GetOrdinal("gain")) ?
							SaleBasis - CostBasis : (double)(decimal)reader["gain"];

					// The gain type depends on the sale date, the lot's tax date and the gain. The
					// returned id is turned into display text below.
					int GainID = Main.Get_Gain_Type(Date, TaxDate, Gain);

					// Rows with zero shares are dropped from the report.
					if (Shares != 0) 
					{
						CEntry Entry = new CEntry( SecName,
							TaxDate,
							Date,
							SaleBasis,
							CostBasis,
							Gain,
							TAccount.DistributionNames(GainID),
							Shares );

						Transactions.Add(Entry);
					}
				}
			}

			// load capital gain consent dividends
			cmd = club.DB.Cmd(
				"SELECT S.cse_symbol,    " +
				"	S.cse_name,    " +
				"	I.cin_date, "+
				"	I.cin_amount as gain,    " +
				"	TR.ctr_shares,    " +
				"	I.cin_type   "+
				"FROM ICA_TRANSACTION AS T INNER JOIN ((ICA_SECURITY AS S INNER JOIN ICA_INCOME AS I" +
				" ON (S.cse_id = I.cin_security) AND (S.cse_club = I.cin_club)) LEFT JOIN ICA_TRADE AS TR" +
				" ON (I.cin_club = TR.ctr_club) AND (I.cin_transaction = TR.ctr_transaction)) " +
				"ON (T.ctx_id = I.cin_transaction) AND (T.ctx_club = I.cin_club)   where cin_club =       @club and " +
				"        cin_date >=      @start_date and " +
				"        cin_date <=      @end_date   and " +
				"        (I.cin_type Between "+TAccount.DIST_US_STCG+" And "+TAccount.DIST_US_5YCG+") AND (T.ctx_type="+TAccount.DRIP_BUY+" Or T.ctx_type="+TAccount.SECURITY_INCOME+")  "
					+"order by cin_date, cse_symbol");
			
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader = cmd.ExecuteReader() )
			{
				while (reader.Read() ) 
				{
					string symbol = (string)reader["cse_symbol"];
					string SecName = (string)reader["cse_name"];
					DateTime Date = (DateTime)reader["cin_date"];
					double CostBasis = 0;
					double SaleBasis = 0;
					// ICA_TRADE is left-joined, so a distribution with no trade row has null
					// shares, read as 0.
					double Shares = (reader.IsDBNull(reader.GetOrdinal("ctr_shares")))?
						0 : (double)(decimal)reader["ctr_shares"];
					double Gain = (double)(decimal)reader["gain"];
					// cin_type is unboxed as byte, so a provider that returns a wider integer type
					// would throw here.
					int IncType = (byte)reader["cin_type"];

					// Distribution entries have no tax lot, so TaxDate is fixed at 1 Jan 1900 and
					// both bases are zero. Unlike sales, zero-share rows are kept.
					CEntry Entry = new CEntry ( SecName,
						new DateTime(1900, 1, 1),
						Date,
						SaleBasis,
						CostBasis,
						Gain,
						TAccount.DistributionNames(IncType),
						Shares );

					TransactionsCGD.Add(Entry);
				}
			}

			// ArrayList.Sort is not stable, so entries with equal date and name may lose the
			// query's tax-lot order.
			Transactions.Sort();
			TransactionsCGD.Sort();
			if (doProgress && inc > 0) 
			{			
				progressForm.Progress(inc);
			}

			// No path returns false; database and cast failures propagate as exceptions instead.
			return true;
		}
	}
}
