/*
 * Builds the ledger of one security over a date range. Tax lots are numbered into blocks in order
 * of their first date, and opening shares and cost basis are summed from entries before the start
 * date. The method then reads ledger rows together with income-only transactions, merging every
 * row that shares a transaction ID into one CEntry. The merged entries are sorted by date and
 * transaction, then given running totals that start from the opening figures. Shares, CostBasis
 * and Transactions are reset at the start of each loadTransactions call, so the instance holds one
 * security's results at a time.
 */
using System;
using System.Collections;

using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace JalmeTro.ClubAccounting
{
	public class ReportSecurityLedger : Report
	{
		/// <summary>
		/// One merged ledger line per transaction. Shares and CostBasis are that transaction's
		/// totals across tax lots, and TotalShares and TotalCostBasis are running totals after it.
		/// </summary>
		public class CEntry : System.IComparable
		{
			public int Transaction;
			public double Shares;
			public double CostBasis;
			public int TransactionType = 0;
			public double IncomeAmount = 0;
			public int IncomeType = 0;
			public double Price = 0.0;
			public double Commission = 0.0;
			public double ServiceCharge = 0.0;
			public DateTime DateStamp;
			public double TotalCostBasis;
			public double TotalShares;
			public double Amount;
			public string Block = "";
			public string Type = "";


			// comparable interface so can sort   

			public CEntry()
			{}

			/// <summary>
			/// Orders by DateStamp, including any time part, and breaks ties on Transaction ID,
			/// which gives the order used for running totals. Comparing with a non-CEntry throws
			/// ArgumentException.
			/// </summary>
			public int CompareTo(Object obj) 
			{
				if(obj is CEntry)
				{
					CEntry r1 = this;
					CEntry r2 = (CEntry) obj;

					if(r2.DateStamp == r1.DateStamp)	//if same day then sort by transaction number
						return r1.Transaction.CompareTo(r2.Transaction);
					else					// otherwise sort by date
						return (r1.DateStamp.CompareTo(r2.DateStamp));
				}
				else
					throw new ArgumentException("object is not a CEntry");
			}

		}

		/// <summary>
		/// Opening cost basis and shares, summed over entries dated before the start date.
		/// </summary>
		public double CostBasis;
		public double Shares;
		public ArrayList Transactions = new ArrayList();
		private int ClubID;

		public ReportSecurityLedger(Club club) : base(club)
		{ this.club = club; ClubID = club.ID; }

		public ReportSecurityLedger(int ClubID) : base(null)
		{
			this.club = null;
			this.ClubID = ClubID;
		}

		/// <summary>
		/// Every path that completes returns true. The statement order matters: Blocks must be
		/// filled before rows are merged, and the opening Shares and CostBasis must be read before
		/// the running totals are computed.
		/// </summary>
		public bool loadTransactions(int SecurityID, DateTime StartDate, DateTime EndDate)
		{
			// Working set keyed by the transaction ID as a string; rows sharing an ID merge into
			// one entry.
			Hashtable h = new Hashtable();

			Transactions.Clear();
			CostBasis = 0;
			Shares = 0;

			// first build dictionary of blocks
			Hashtable Blocks = new Hashtable();
			// Income-only rows from the second half of the main query carry TaxLot 0, so they map
			// to an empty block label.
			Blocks.Add("0", "");

			IDbCommand cmd = club.DB.Cmd(
				" select csl_tax_lot as TaxLot,                       " +
				"         min(csl_date) as DateStamp              " +
				"   from " +club.DB.Prefix+"ica_security_ledger   " +
				"   where csl_club     = @club                     " +
				"     and csl_security = @security               " +
				"   group by csl_tax_lot                         " +
				"   order by min(csl_date)                     "
				);

			club.DB.Param(cmd, "@club", ClubID);
			club.DB.Param(cmd, "@security", SecurityID);

			// Lots are numbered 1, 2, 3 in order of their earliest date. For example, lots first
			// seen in March and January become blocks "2" and "1".
			int CurrentBlock = 0;
			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					string TaxLot = reader["TaxLot"].ToString();
					CurrentBlock = CurrentBlock + 1;
					Blocks.Add(TaxLot, CurrentBlock.ToString());
				}
			}

			// get current shares + cost basis
			cmd = club.DB.Cmd(
				"select sum(csl_shares) as Shares,              " +
				"       sum(csl_cost_basis) as CostBasis   " +
				"  from " +club.DB.Prefix+"ICA_Security_Ledger        " +
				" where csl_club     = @club                          " +
				"   and csl_security = @security                      " +
				"   and csl_date     < @start_date                 "
				);

			club.DB.Param(cmd, "@club", ClubID);
			club.DB.Param(cmd, "@security", SecurityID);
			club.DB.Param(cmd, "@start_date", StartDate);

			// The sums are NULL when there are no earlier entries, which leaves both opening
			// values at 0. GetDecimal expects the sums to come back as decimal.
			using (IDataReader reader = cmd.ExecuteReader())
			{
				int SHARES = reader.GetOrdinal("Shares");
				int COST_BASIS = reader.GetOrdinal("CostBasis");
				if (reader.Read())
				{
					Shares = reader.IsDBNull(SHARES) ? 0 : (double)reader.GetDecimal(SHARES);
					CostBasis = reader.IsDBNull(COST_BASIS) ? 0 : (double)reader.GetDecimal(COST_BASIS);
				}
			}

			cmd = club.DB.Cmd(
				" select csl_date as DateStamp,                                        " +
				"        csl_transaction as TransactionId,                                 " +
				"        ctx_type as TransactionType,                                        " +
				"        csl_type as SubType,                                        " +		//type 2 = return of capital
				"        csl_tax_lot as TaxLot,                                     " +
				"        csl_shares as Shares,                                      " +
				"        csl_cost_basis as CostBasis,                                  " +
				"        cin_amount as IncomeAmount,                   " +
				"        cin_type as IncomeType,                   " +
				"        ctr_price as Price,                   " +
				"        ctr_commission as Commission,                   " +
				"        ctr_service_charge as ServiceCharge             " +
				"FROM (("+club.DB.Prefix+"ICA_TRANSACTION AS T                           " +
				"INNER JOIN "+club.DB.Prefix+"ICA_SECURITY_LEDGER AS SL                      " +
				"ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_club = SL.csl_club)) " +
				"LEFT JOIN "+club.DB.Prefix+"ICA_INCOME AS I                                 " +
				"ON (SL.csl_transaction = I.cin_transaction) " +
				"AND (SL.csl_club = I.cin_club)) " +
				"LEFT JOIN "+club.DB.Prefix+"ICA_TRADE AS TR                                 " +
				"ON (SL.csl_transaction = TR.ctr_transaction) " +
				"AND (SL.csl_club = TR.ctr_club)   " +
				"where csl_club      = @club                                          " +
				"  and csl_security  = @security_id                                   " +
				"  and csl_date     >= @start_date                                    " +
				"  and csl_date     <= @end_date                                      " +
				"  and not (csl_type = 1                                                   " +
				"           and csl_shares = 0)                                                " +
				"                                                                              " +
				"union                                                                              " +
				"                                                                              " +
				"select ctx_date as DateStamp,                                             " +
				"       ctx_id as TransactionId,                                           " +	
				"       ctx_type as TransactionType,                                       " +
				"       0 as SubType,                                                      " +
				"       0 as TaxLot,                                                       " +
				"       0 as Shares,                                                       " +
				"       0 as CostBasis,                                                    " +
				"       cin_amount as IncomeAmount,                                        " +
				"       cin_type as IncomeType,                                            " +
				"       0 as Price,                                                        " +
				"       0 as Commission,                                                   " +
				"       0 as ServiceCharge                                            " +
				"  from " +club.DB.Prefix+"ICA_TRANSACTION T                           " +
				" inner join " +club.DB.Prefix+"ICA_INCOME I                            " +
				"    on T.ctx_club = I.cin_club                                            " +
				"   and T.ctx_id   = I.cin_transaction                                   " +
				" where ctx_club = @club                                               " +
				"   and cin_security = @security_id                                    " +
				"   and ctx_type in (                                              " +
				TAccount.SECURITY_INCOME + ", " + 
				TAccount.FOREIGN_TAX + ")                                     " +
				"   and ctx_date >= @start_date                                        " +
				"   and ctx_date <= @end_date                                        " +
				"   order by 1,2                                                     "
				);

			// The main query unions ledger rows (joined to income and trade data, skipping
			// subtype-1 rows with zero shares) with income-only security income and foreign tax
			// transactions carrying zero shares. Rows are ordered by date, then transaction ID.
			club.DB.Param(cmd, "@club", ClubID);
			club.DB.Param(cmd, "@security_id", SecurityID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				int TRANSACTION_ID = reader.GetOrdinal("TransactionId");
				int TRANSACTION_DATE = reader.GetOrdinal("DateStamp");
				int TRANSACTION_TYPE = reader.GetOrdinal("TransactionType");
				int SUB_TYPE = reader.GetOrdinal("SubType");
				reader.GetOrdinal("TaxLot");
				int SHARES = reader.GetOrdinal("Shares");
				int COST_BASIS = reader.GetOrdinal("CostBasis");
				int INCOME_AMOUNT = reader.GetOrdinal("IncomeAmount");
				int INCOME_TYPE = reader.GetOrdinal("IncomeType");

				int PRICE = reader.GetOrdinal("Price");
				int COMMISSION = reader.GetOrdinal("Commission");
				int SERVICE_CHARGE = reader.GetOrdinal("ServiceCharge");

				while (reader.Read())
				{
					string TransactionKey = ((IDataRecord)reader)["TransactionId"].ToString();
					// Subtype 1 is relabelled as fractional cashback and subtype 2 as return of
					// capital, overriding the transaction type.
					int TransType = reader.GetByte(TRANSACTION_TYPE);
					int SubType = reader.GetInt32(SUB_TYPE);
					if (SubType == 1)
						TransType = TAccount.CASHBACK_FOR_FRACTION;
					if (SubType == 2)
						TransType = TAccount.RETURN_OF_CAPITAL;

					// NULL income, price, charge or commission reads as 0, which the merge step
					// treats as no value.
					double Income1 = reader.IsDBNull(INCOME_AMOUNT) ? 0.0 : (double)reader.GetDecimal(INCOME_AMOUNT);
					double Price1 = reader.IsDBNull(PRICE) ? 0.0 : (double)reader.GetDecimal(PRICE);
					int IncomeType1 = reader.IsDBNull(INCOME_TYPE) ? 0 : reader.GetByte(INCOME_TYPE);
					double ServiceCharge1 = reader.IsDBNull(SERVICE_CHARGE) ? 0.0 : (double)reader.GetDecimal(SERVICE_CHARGE);
					double Commission1 = reader.IsDBNull(COMMISSION) ? 0.0 : (double)reader.GetDecimal(COMMISSION);

					// A second row for the same transaction, such as another tax lot or the
					// matching income-only row, is merged into the existing entry.
					if (h.Contains(TransactionKey))
					{
						//
						// working set of transactions contains item

						CEntry mc = (CEntry)h[TransactionKey];

						mc.Shares += (double)reader.GetDecimal(SHARES);
						mc.CostBasis += (double)reader.GetDecimal(COST_BASIS);

						//
						// If there are new Incomes, Prices, Charges etc. then re-write the value in mc
						
						if (Income1 != 0.0)
						{
							mc.IncomeAmount = Income1;
						}

						if (Price1 != 0.0)
						{
							mc.Price = Price1;
						}

						if (ServiceCharge1 != 0.0)
						{
							mc.ServiceCharge = ServiceCharge1;
						}

						if (Commission1 != 0.0)
						{
							mc.Commission = Commission1;
						}

						// Accumulates distinct block labels as a comma-separated list. For
						// example, rows in blocks 1 and 2 give "1, 2", and a repeated block 1 is
						// not added again.
						string block = Blocks[((IDataRecord)reader)["TaxLot"].ToString()].ToString();
						string[] tokens = mc.Block.Split(',');
						bool found = false;
						foreach (string token in tokens)
						{
							if (token.Trim().Equals(block))
							{
								found = true;
							}
						}
						if (!found)
						{
							if (mc.Block.Equals(""))
							{
								mc.Block = block;
							}
							else
							{
								mc.Block = mc.Block + ", " + block;
							}
						}

						//
						// transaction for return of capital sometimes appears
						// as a security income.  we need to correct the
						// transaction type in this case.

						if (TransType == TAccount.RETURN_OF_CAPITAL
							&&  mc.TransactionType == TAccount.SECURITY_INCOME)
						{
							mc.TransactionType = TransType;
						}

						//
						// fractional shares are represented in both a security
						// income and a security sale.  we need to correct the
						// transaction type to reflect fractional cash here.

						if (TransType == TAccount.CASHBACK_FOR_FRACTION
							&& mc.TransactionType != TAccount.CASHBACK_FOR_FRACTION)
						{
							mc.TransactionType = TransType;
						}
					}
					else
					{	
						//
						// working set of transactions does not contain item.

						ReportSecurityLedger.CEntry mc = new CEntry();

						// An income-only row or a ledger row starts the entry; its block, amounts
						// and type come from that first row.
						mc.Block = Blocks[((IDataRecord)reader)["TaxLot"].ToString()].ToString();
						mc.Commission = Commission1;
						mc.CostBasis = (double)reader.GetDecimal(COST_BASIS);
						mc.IncomeAmount = Income1;
						mc.IncomeType = IncomeType1;
						mc.Price = Price1;
						mc.ServiceCharge = ServiceCharge1;
						mc.Shares = (double)reader.GetDecimal(SHARES);
						mc.Transaction = reader.GetInt32(TRANSACTION_ID);
						mc.TransactionType = TransType;
						mc.DateStamp = reader.GetDateTime(TRANSACTION_DATE);
						h.Add(TransactionKey, mc);
					}
				}
			}

			// Hashtable order is unspecified, so the entries are sorted afterwards.
			foreach (CEntry mc in h.Values)
			{
				// Amount prefers the trade price, then the income amount, and falls back to cost
				// basis when both are 0.
				if (mc.Price != 0)
					mc.Amount = mc.Price;
				else if (mc.IncomeAmount != 0)
					mc.Amount = mc.IncomeAmount;
				else
					mc.Amount = mc.CostBasis;

				// Security income and DRIP buys are labelled by distribution kind; other types use
				// the transaction text.
				mc.Type = ((mc.TransactionType == TAccount.SECURITY_INCOME)
					||(mc.TransactionType == TAccount.DRIP_BUY) ?
					TAccount.DistributionNames(mc.IncomeType) : TAccount.TransactionText(mc.TransactionType));

				Transactions.Add(mc);
			}

			h.Clear();

			// Sorts with CEntry.CompareTo: by date, then by transaction ID.
			Transactions.Sort();

			// Example: with 100 opening shares and entries of +50 and -30, TotalShares reads 150,
			// then 120.
			double currentShares = Shares;
			double currentCostBasis = CostBasis;

			foreach (CEntry mc in Transactions)
			{
				currentShares += mc.Shares;
				currentCostBasis += mc.CostBasis;
				mc.TotalShares = currentShares;
				mc.TotalCostBasis = currentCostBasis;
			}
			return true;
		}
	}
}
