/*
 * Builds a transaction summary for one club by reading its securities, cash accounts and joined
 * transaction rows from the database and sorting each row into one of five public lists.
 * CalculateReport first loads security and account names into lookup tables, then walks the
 * transaction query in date order. Rows that belong together are merged in hash tables keyed by
 * transaction (and security), and every row's amounts pass through nested rules by transaction
 * type. At the end the tables are copied into the lists and sorted, with optional per-company
 * subtotal rows for distributions. The nested classes hold one summary row each and sort by date,
 * then transaction id.
 */
#region Using directives

using System;
using System.Data;
using System.Collections;

#endregion

namespace JalmeTro.ClubAccounting
{
	public class ReportTransactionSummary : Report
	{
		#region Data members

		/// <summary>
		/// Merged buy, sell, opening-balance, withdrawal-in-shares and charity rows, one per
		/// transaction and security pair, sorted by date then transaction id.
		/// </summary>
		public ArrayList Security;
		/// <summary>
		/// Income, reinvestment, charge and foreign-tax rows, one per transaction; when
		/// subtotalling is requested, per-company subtotal rows are mixed in as well.
		/// </summary>
		public ArrayList Distribution;
		/// <summary>
		/// Split, spinoff and merger rows, plus other rows whose security-ledger type is 1, merged
		/// per transaction and security.
		/// </summary>
		public ArrayList Spinoff;
		/// <summary>
		/// Cash-account income, expense and charity rows in query order; this list is not re-sorted
		/// after it is filled.
		/// </summary>
		public ArrayList Account;
		/// <summary>
		/// Member deposits, fees, withdrawals and opening balances, one per transaction.
		/// </summary>
		public ArrayList Member;

		#endregion

		#region Constructors

		/// <summary>
		/// The lists start empty. CalculateReport adds to Security, Spinoff, Account and Member
		/// without clearing them first, so a second call on the same instance appends another set
		/// of rows.
		/// </summary>
		public ReportTransactionSummary(Club club)
			: base(club)
		{
			this.club = club;
			Security = new ArrayList();
			Distribution = new ArrayList();
			Spinoff = new ArrayList();
			Account = new ArrayList();
			Member = new ArrayList();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs the full report with no dividend subtotals and no progress reporting.
		/// </summary>
		public bool CalculateReport(DateTime StartDate, DateTime EndDate,
			bool ShowAll)
		{
			return CalculateReport(StartDate, EndDate, ShowAll, false);
		}

		/// <summary>
		/// Runs the full report without progress reporting.
		/// </summary>
		public bool CalculateReport(DateTime StartDate, DateTime EndDate,
			bool ShowAll, bool SubtotalDividends)
		{
			return CalculateReport(StartDate, EndDate, ShowAll, SubtotalDividends, null);
		}

		/// <summary>
		/// Fills the five lists for transactions dated from StartDate through EndDate inclusive, or
		/// for every transaction when ShowAll is set. progressForm may be null. With a handler, the
		/// first arguments passed add up to 0.55: three steps of 0.05 and a 0.4 budget that is
		/// split across the row loop and the final call. The return value is always true; database
		/// errors surface as exceptions from the reader.
		/// </summary>
		public bool CalculateReport(DateTime StartDate, DateTime EndDate,
			bool ShowAll, bool SubtotalDividends, IProgressHandler progressForm)
		{
			bool hasProgress;

			// Merge tables for the rows in progress: security and spinoff rows are keyed by a
			// "transaction X security" string, and distribution and member rows by transaction id
			// alone.
			Hashtable htSecTrans;
			Hashtable htDisTrans;
			Hashtable htSpinoffTrans;
			Hashtable htAccTrans;
			Hashtable htMemTrans;

			// Preloaded names for speed.  DO NOT TRUST KEY <> NAME when dealing
			// with accounts since deleted accounts appear as blank.
			Hashtable htSecuritiesTicker;
			// Keyed by security id; a missing entry later yields an empty name.
			Hashtable htSecuritiesName;
			Hashtable htAccountName;

			hasProgress = progressForm != null;
			htSecTrans = new Hashtable();
			htDisTrans = new Hashtable();
			htSpinoffTrans = new Hashtable();
			htAccTrans = new Hashtable();
			htMemTrans = new Hashtable();
			htSecuritiesTicker = new Hashtable();
			htSecuritiesName = new Hashtable();
			htAccountName = new Hashtable();

			// Load secuity names.
			if (hasProgress)
			{
				progressForm.Progress(0.05, "Retrieving securities ...");
			}

			// Loads every security of the club so that the main loop can turn security ids into
			// names without extra queries.
			IDbCommand dbcmd = club.DB.Cmd(
				"select cse_id,    " +
				"       cse_symbol,    " +
				"       cse_name   " +
				"from " + club.DB.Prefix + "ICA_SECURITY " +
				"where cse_club = @club ");

			club.DB.Param(dbcmd, "@club", club.ID);

			using (IDataReader dr = dbcmd.ExecuteReader())
			{
				while (dr.Read())
				{
					int nCseId = (int) dr["cse_id"];
					string szCseTicker = dr["cse_symbol"].ToString();
					string szCseName = dr["cse_name"].ToString();

					htSecuritiesTicker[nCseId] = szCseTicker;
					htSecuritiesName[nCseId] = szCseName;
				}
			}

			// Load account information.
			if (hasProgress)
			{
				progressForm.Progress(0.05, "Retrieving cash accounts ...");
			}

			// Loads cash account names keyed by account id; ids not found here give an empty
			// account name in the account rows.
			dbcmd = club.DB.Cmd(
				"select cca_id,     " +
				"       cca_brief_name  " +
				"from " + club.DB.Prefix + "ICA_CASH_ACCOUNT " +
				"where cca_club = @club ");

			club.DB.Param(dbcmd, "@club", club.ID);

			using (IDataReader dr = dbcmd.ExecuteReader())
			{
				while (dr.Read())
				{
					int nCcaId = (int) dr["cca_id"];
					string szCcaName = dr["cca_brief_name"].ToString();

					htAccountName[nCcaId] = szCcaName;
				}
			}

			// One row per combination of matching ledger, trade, withdrawal, income and unit rows,
			// so a single transaction can produce several rows; the merge tables below fold them
			// together. The cash amount is negated in the query, and ordering by date then id
			// keeps the rows of each transaction next to each other.
			dbcmd = club.DB.Cmd(
				"select ctx_id                         as TransactionId,      " +
				"       ctx_type                       as Type,               " +
				"       ctx_date                       as DateStamp,          " +
				"       csl_type                       as SLType,             " +
				"       csl_shares                     as Shares,             " +
				"       csl_tax_lot                    as TaxLot,             " +
				"       csl_cost_basis                 as CostBasis,          " +
				"       csl_sale_basis                 as SaleBasis,          " +
				"       csl_security                   as Security,           " +
				"       cin_security                   as Security2,          " +
				"       ctl_tax_date                   as TaxLotDate,         " +
				"       ctr_price                      as Price,              " +
				"       ctr_commission                 as Commission,         " +
				"       ctr_service_charge             as ServiceFee,         " +
				"       ctr_service_charge_is_expense  as ExpenseServiceFee,  " +
				"       cin_type                       as DistType,           " +
				"       cin_amount                     as DistAmount,         " +
				"       ccl_amount                     as Amount,             " +
				"       ccl_cash_account               as AccountID,          " +
				"       cwd_flat_fee                   as WDFee,              " +
				"       cwd_cash_percent_penalty       as PercentPenalty,     " +
				"       -cwd_cash_amount               as CashAmount,         " +
				"       cul_cost_basis                 as VULCostBasis,       " +
				"       cul_units                      as Units,              " +
				"       ctx_user_remarks               as Description         " +

				"FROM " +
				"(((((" + club.DB.Prefix + "ICA_TRANSACTION AS T LEFT JOIN " +
				"		" + club.DB.Prefix + "ICA_WITHDRAWAL AS W " +
				"	ON (T.ctx_date = W.cwd_date) AND (T.ctx_id = W.cwd_transaction) AND (T.ctx_club = W.cwd_club)) LEFT JOIN " +
				"	" + club.DB.Prefix + "ICA_TRADE AS TR " +
				"	ON (T.ctx_date = TR.ctr_date) AND (T.ctx_id = TR.ctr_transaction) AND (T.ctx_club = TR.ctr_club)) LEFT JOIN " +
				" " + club.DB.Prefix + "ICA_CASH_LEDGER AS CL " +
				" ON (T.ctx_date = CL.ccl_date) AND (T.ctx_id = CL.ccl_transaction) AND (T.ctx_club = CL.ccl_club)) LEFT JOIN " +
				" " + club.DB.Prefix + "ICA_UNIT_LEDGER AS UL " +
				" ON (T.ctx_date = UL.cul_date) AND (T.ctx_id = UL.cul_transaction) AND (T.ctx_club = UL.cul_club)) LEFT JOIN (" +
				"	" + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL LEFT JOIN " +
				"		" + club.DB.Prefix + "ICA_TAX_LOT_DATE AS TLD " +
				"		ON (SL.csl_tax_lot = TLD.ctl_id) AND (SL.csl_club = TLD.ctl_club)) " +
				"	ON (T.ctx_date = SL.csl_date) AND (T.ctx_id = SL.csl_transaction) AND (T.ctx_club = SL.csl_club)) LEFT JOIN " +
				"	" + club.DB.Prefix + "ICA_INCOME AS I " +
				"	ON (T.ctx_date = I.cin_date) AND (T.ctx_id = I.cin_transaction) AND (T.ctx_club = I.cin_club) " +

				" where ctx_club = @club " +
				" order by ctx_club, ctx_date, ctx_id");

			club.DB.Param(dbcmd, "@club", club.ID);

			if (hasProgress)
			{
				progressForm.Progress(0.05, "Retrieving transactions ...");
			}

			// Progress budget for the row loop: each tenth row reports 0.005 until this is used
			// up, and what is left is reported after the loop. With 250 rows, 25 reports use 0.125
			// and 0.275 is passed at the end.
			double dDone = 0.4;
			int nCount = 0;

			using (IDataReader dr = dbcmd.ExecuteReader())
			{
				// Ordinals are looked up once so each row is read by index rather than by column
				// name.
				int colId = dr.GetOrdinal("TransactionId");
				int colType = dr.GetOrdinal("Type");
				int colDate = dr.GetOrdinal("DateStamp");
				int colSLType = dr.GetOrdinal("SLType");
				int colShares = dr.GetOrdinal("Shares");
				int colTaxLot = dr.GetOrdinal("TaxLot");
				int colCostBasis = dr.GetOrdinal("CostBasis");
				int colSaleBasis = dr.GetOrdinal("SaleBasis");
				int colSecurity = dr.GetOrdinal("Security");
				int colSecurity2 = dr.GetOrdinal("Security2");
				int colTaxDate = dr.GetOrdinal("TaxLotDate");
				int colPrice = dr.GetOrdinal("Price");
				int colCommission = dr.GetOrdinal("Commission");
				int colServiceFee = dr.GetOrdinal("ServiceFee");
				int colExpenseServiceFee = dr.GetOrdinal("ExpenseServiceFee");
				int colDistType = dr.GetOrdinal("DistType");
				int colDistAmount = dr.GetOrdinal("DistAmount");
				int colAmount = dr.GetOrdinal("Amount");
				int colAccountID = dr.GetOrdinal("AccountID");
				int colWDFee = dr.GetOrdinal("WDFee");
				int colPercentPenalty = dr.GetOrdinal("PercentPenalty");
				int colCashAmount = dr.GetOrdinal("CashAmount");
				int colVULCostBasis = dr.GetOrdinal("VULCostBasis");
				int colDescription = dr.GetOrdinal("Description");
				int colUnits = dr.GetOrdinal("Units");
				// Id of the last row that got past the expense and charity repeat check; 0 before
				// the first row.
				int prevTransaction = 0;

				while (dr.Read())
				{
					byte nType = dr.GetByte(colType);
					DateTime dDate = dr.GetDateTime(colDate);

					// Both bounds are inclusive and compare the full DateTime, so a time of day
					// after midnight on EndDate falls outside. Skipped rows do not update
					// prevTransaction or the progress count.
					if ((dDate < StartDate) &&
						(!ShowAll))
					{
						continue;
					}
					if ((dDate > EndDate) &&
						(!ShowAll))
					{
						continue;
					}

					int nTransaction = dr.GetInt32(colId);
					// Columns from tables that did not match in the LEFT JOINs are null and are
					// read as 0, an empty string or, for the tax lot date, the transaction date.
					byte nSLtype = (dr.IsDBNull(colSLType) ? (byte) 0
						: dr.GetByte(colSLType));
					double dShares = (dr.IsDBNull(colShares) ? 0
						: (double) dr.GetDecimal(colShares));
					int nTaxLot = (dr.IsDBNull(colTaxLot) ? 0
						: dr.GetInt32(colTaxLot));
					double dCostBasis = (dr.IsDBNull(colCostBasis) ? 0
						: (double) dr.GetDecimal(colCostBasis));
					double dSaleBasis = (dr.IsDBNull(colSaleBasis) ? 0
						: (double) dr.GetDecimal(colSaleBasis));
					int nSecurity = (dr.IsDBNull(colSecurity) ? 0
						: dr.GetInt32(colSecurity));
					string szTicker = "";
					// Security id 0, used for a null column, only finds a name if such an id was
					// loaded.
					if (htSecuritiesTicker.ContainsKey(nSecurity))
					{
						szTicker = htSecuritiesTicker[nSecurity].ToString();
					}
					string szSecName = "";
					if (htSecuritiesName.ContainsKey(nSecurity))
					{
						szSecName = htSecuritiesName[nSecurity].ToString();
					}
					// The income table names its own security; it is used as the company of a
					// distribution when the ledger security has no name.
					int nSecIncome = (dr.IsDBNull(colSecurity2) ? 0
						: dr.GetInt32(colSecurity2));
					string szTickerIncome = "";
					if (htSecuritiesTicker.ContainsKey(nSecIncome))
					{
						szTickerIncome = htSecuritiesTicker[nSecIncome].ToString();
					}
					string szSecIncome = "";
					if (htSecuritiesName.ContainsKey(nSecIncome))
					{
						szSecIncome = htSecuritiesName[nSecIncome].ToString();
					}
					string szDescription = (dr.IsDBNull(colDescription)
						? "" : dr[colDescription].ToString());
					// Without a tax lot date the gain type is computed from the transaction date
					// against itself.
					DateTime dTaxDate = (dr.IsDBNull(colTaxDate) ? dDate
						: dr.GetDateTime(colTaxDate));
					double dPrice = (dr.IsDBNull(colPrice) ? 0
						: (double) dr.GetDecimal(colPrice));
					double dCommission = (dr.IsDBNull(colCommission) ? 0
						: (double) dr.GetDecimal(colCommission));

					double dServiceFee = (dr.IsDBNull(colServiceFee) ? 0
						: (double) dr.GetDecimal(colServiceFee));
					// Accepts the flag either as a bool or as a numeric byte, where any nonzero
					// byte means true.
					bool bExpenseServiceFee = (dr.IsDBNull(colExpenseServiceFee)
						? false :
							(dr[colExpenseServiceFee] is bool ?
								(bool) dr[colExpenseServiceFee] : dr.GetByte(colExpenseServiceFee) != 0));
					int nDistType = (dr.IsDBNull(colDistType) ? 0
						: dr.GetByte(colDistType));
					// A null or zero income type is stored as -1 before it is compared or saved in
					// DistType.
					if (nDistType == 0)
					{
						nDistType = -1;
					}
					double dDistAmount = (dr.IsDBNull(colDistAmount) ? 0
						: (double) dr.GetDecimal(colDistAmount));
					double dAmount = (dr.IsDBNull(colAmount) ? 0
						: (double) dr.GetDecimal(colAmount));
					int nAccountID = (dr.IsDBNull(colAccountID) ? 0
						: dr.GetInt32(colAccountID));
					string szAccountName = "";
					if (htAccountName.ContainsKey(nAccountID))
					{
						szAccountName = htAccountName[nAccountID].ToString();
					}
					double dWDFee = (dr.IsDBNull(colWDFee) ? 0
						: (double) dr.GetDecimal(colWDFee));
					double dPercent = (dr.IsDBNull(colPercentPenalty) ? 0
						: (double) dr.GetDecimal(colPercentPenalty));
					double dCashAmount = (dr.IsDBNull(colCashAmount) ? 0
						: (double) dr.GetDecimal(colCashAmount));
					double dVULCostBasis = (dr.IsDBNull(colVULCostBasis) ? 0
						: (double) dr.GetDecimal(colVULCostBasis));
					double dVULUnits = (dr.IsDBNull(colUnits) ? 0
						: (double) dr.GetDecimal(colUnits));

					// The gain type comes from the transaction date, the tax lot date and the sum
					// of cost and sale basis, and is later passed to addCapitalGain, which ignores
					// any type other than the four DIST_US values.
					int nGTC = Main.Get_Gain_Type(dDate, dTaxDate, dCostBasis + dSaleBasis);
					double dCGAmount = 0.0;
					// Joins transaction and security ids, e.g. transaction 57 and security 12 give
					// "57X12", so one trade in several tax lots becomes a single row.
					string szKey = nTransaction + "X" + nSecurity;

					// Gain equals sale basis minus the absolute cost basis: a sale basis of 1500
					// and a cost basis of -1000 give 500.
					if ((nType == TAccount.SELL_SECURITY) ||
						(nSLtype == 1))
					{
						dCGAmount = dSaleBasis - Math.Abs(dCostBasis);
					}

					// A charity gift of shares adds each tax lot only once, because the joins can
					// repeat the same lot on several rows; the gift records no capital gain.
					if ((nType == TAccount.CHARITY)
						&& (dShares != 0))
					{
						if (htSecTrans.ContainsKey(szKey))
						{
							CSecTran rSec = (CSecTran) htSecTrans[szKey];

							// The first row of the merged entry added its lot when it was created,
							// so a repeated lot number adds nothing.
							if (!rSec.TaxLots.Contains(nTaxLot))
							{
								rSec.Shares += dShares;
								rSec.CostBasis += dCostBasis;
								rSec.SaleBasis += dSaleBasis;
								rSec.TaxLots.Add(nTaxLot);
							}
						}
						else
						{
							CSecTran rSec = new CSecTran();

							rSec.Date = dDate;
							rSec.Transaction = nTransaction;
							rSec.TransactionType = nType;
							rSec.Company = szSecName;
							rSec.Shares = dShares;
							rSec.Price = dPrice;
							rSec.CostBasis = dCostBasis;
							rSec.SaleBasis = dSaleBasis;
							rSec.ServiceFee = dServiceFee;
							rSec.Description = szDescription;
							rSec.TaxLots.Add(nTaxLot);
							htSecTrans.Add(szKey, rSec);
						}
					}
					else if ((nType == TAccount.BUY_SECURITY) ||
						(nType == TAccount.SELL_SECURITY) ||
						(nType == TAccount.OPENING_BALANCE_SECURITY) ||
						(((nType == TAccount.WITHDRAWAL) || (nType == TAccount.WITHDRAWAL_PAYMENT)) &&
							(dShares != 0)))
					{
						// Later rows of the same transaction and security add their shares, bases
						// and gain to the first one; commission, price and fee come from the first
						// row only.
						if (htSecTrans.ContainsKey(szKey))
						{
							CSecTran rSec = (CSecTran) htSecTrans[szKey];

							rSec.Shares += dShares;
							rSec.CostBasis += dCostBasis;
							rSec.SaleBasis += dSaleBasis;
							rSec.addCapitalGain(nGTC, dCGAmount);
						}
						else
						{
							CSecTran rSec = new CSecTran();

							rSec.Date = dDate;
							rSec.Transaction = nTransaction;
							rSec.TransactionType = nType;
							rSec.Company = szSecName;
							rSec.Shares = dShares;
							rSec.Price = dPrice;
							rSec.CostBasis = dCostBasis;
							rSec.SaleBasis = dSaleBasis;
							rSec.Commission = dCommission;
							rSec.ServiceFee = dServiceFee;
							rSec.addCapitalGain(nGTC, dCGAmount);
							rSec.Description = szDescription;
							htSecTrans.Add(szKey, rSec);
						}
					}
					else if ((nType == TAccount.SPLIT) || (nType == TAccount.SPINOFF)
						|| (nType == TAccount.MERGER) || (nSLtype == 1))
					{
						// Shares and gain accumulate across rows, while tax lot, tax lot date and
						// amount keep the values of the first row.
						if (htSpinoffTrans.ContainsKey(szKey))
						{
							CSpinoffTran rSp = (CSpinoffTran) htSpinoffTrans[szKey];
							rSp.Shares += dShares;
							rSp.addCapitalGain(nGTC, dCGAmount);
						}
						else
						{
							CSpinoffTran rSp = new CSpinoffTran();
							rSp.Date = dDate;
							rSp.Transaction = nTransaction;
							rSp.TransactionType = nType;
							rSp.Company = szSecName;
							rSp.Shares = dShares;
							rSp.TaxLot = nTaxLot;
							rSp.Amount = dAmount;
							rSp.TaxLotDate = dTaxDate;
							rSp.addCapitalGain(nGTC, dCGAmount);
							htSpinoffTrans.Add(szKey, rSp);
						}
					}
					else if ((nType == TAccount.SECURITY_INCOME) ||
						(nType == TAccount.DRIP_BUY) ||
						(nType == TAccount.CHARGES_PAID) ||
						(nType == TAccount.FOREIGN_TAX))
					{
						// One distribution entry per transaction, reused for each joined row of
						// that transaction.
						CDisTran rDis;
						if (htDisTrans.ContainsKey(nTransaction))
						{
							rDis = (CDisTran) htDisTrans[nTransaction];
						}
						else
						{
							rDis = new CDisTran();
						}

						// Charges accumulate their cost basis over the rows; every other type
						// takes the income amount of the current row, so repeated rows do not add
						// it twice.
						if (nType == TAccount.CHARGES_PAID)
						{
							rDis.DistAmount += dCostBasis;
						}
						else
						{
							rDis.DistAmount = dDistAmount;
						}

						rDis.Date = dDate;
						rDis.Transaction = nTransaction;
						rDis.TransactionType = nType;
						rDis.Shares = dShares;
						rDis.Company = szSecName;
						if (rDis.Company.Equals(""))
						{
							rDis.Company = szSecIncome;
						}
						rDis.DistType = nDistType;
						// Fees are taken from the service charge only before 2001 or when it is
						// flagged as an expense, and are then taken off the distribution amount.
						if ((dDate.Year < 2001) || bExpenseServiceFee)
						{
							rDis.Fees = dServiceFee;
						}
						rDis.DistAmount -= rDis.Fees;

						// The net amount is filed under one category by income type: dividends,
						// interest, one of four gain classes, or fees for return of capital.
						// Foreign tax goes to both dividends and fees.
						if ((nDistType == TAccount.DIST_DIVIDEND) ||
							(nType == TAccount.CHARGES_PAID))
						{
							rDis.Dividends = rDis.DistAmount;
						}
						else if (nDistType == TAccount.DIST_FOREIGN_TAX)
						{
							rDis.Dividends = rDis.Fees = rDis.DistAmount;
						}
						else if ((nDistType == TAccount.DIST_INTEREST) ||
							(nDistType == TAccount.DIST_TAX_FREE_INTEREST))
						{
							rDis.Interest = rDis.DistAmount;
						}
						else if (nDistType == TAccount.DIST_US_STCG)
						{
							rDis.addCapitalGain(TAccount.DIST_US_STCG,
								rDis.DistAmount);
						}
						else if (nDistType == TAccount.DIST_US_MTCG)
						{
							rDis.addCapitalGain(TAccount.DIST_US_MTCG,
								rDis.DistAmount);
						}
						else if (nDistType == TAccount.DIST_US_LTCG)
						{
							rDis.addCapitalGain(TAccount.DIST_US_LTCG,
								rDis.DistAmount);
						}
						else if (nDistType == TAccount.DIST_US_5YCG)
						{
							rDis.addCapitalGain(TAccount.DIST_US_5YCG,
								rDis.DistAmount);
						}
						else if (nDistType == TAccount.DIST_RETURN_OF_CAPITAL)
						{
							rDis.Fees += rDis.DistAmount;
						}

						// Stored back under the transaction id, since a new entry was not added to
						// the table when it was created.
						htDisTrans[nTransaction] = rDis;
					}
					// If the ctx_type is EXPENSE and the prev ID correspond,
					// it's probably a charity.
					if ((nType != TAccount.EXPENSE) ||
						(nTransaction != prevTransaction))
					{
						// If the ctx_type is CHARITY and the prev ID correspond,
						// it's probably a charity.
						if ((nType != TAccount.CHARITY) ||
							(nTransaction != prevTransaction))
						{
							// Reached for every row except an expense or charity row whose
							// transaction id matches the previous row's id, so the repeated joined
							// rows of such a transaction add only one account entry and count once
							// for progress.
							if ((nType == TAccount.ACCOUNT_INCOME)
								|| (nType == TAccount.EXPENSE)
								|| (nType == TAccount.CHARITY))
							{
								CAccountTran rAcc = new CAccountTran();
								rAcc.Date = dDate;
								rAcc.Description = szDescription;
								rAcc.Transaction = nTransaction;
								rAcc.TransactionType = nType;
								rAcc.DistType = nDistType;
								rAcc.AccountName = szAccountName;

								if ((nType == TAccount.EXPENSE) ||
									(nType == TAccount.CHARITY))
								{
									// An expense or charity charge is the cash amount less the
									// sale basis; income rows are split by type into interest,
									// money-market dividends or other income.
									rAcc.Expense = dAmount - dSaleBasis;
								}
								else if (nDistType == TAccount.DIST_INTEREST)
								{
									rAcc.Interest = dAmount;
								}
								else if (nDistType == TAccount.DIST_MMDIVIDEND)
								{
									rAcc.Dividends = dAmount;
								}
								else
								{
									rAcc.Income = dAmount;
								}

								Account.Add(rAcc);
							} // if ((nType == TAccount.ACCOUNT_INCOME)
							// || (nType == TAccount.EXPENSE) || (nType == TAccount.CHARITY))
							if ((nType == TAccount.DEPOSIT_CASH) ||
								(nType == TAccount.MEMBER_FEE) ||
								(nType == TAccount.WITHDRAWAL) ||
								(nType == TAccount.WITHDRAWAL_VALUE) ||
								(nType == TAccount.WITHDRAWAL_PAYMENT) ||
								(nType == TAccount.OPENING_BALANCE_MEMBER) ||
								(nType == TAccount.OPENING_BALANCE_EARNINGS))
							{
								// Later rows of the same member transaction add their unit-ledger
								// cost and units unless the transaction is a withdrawal, then the
								// withdrawal fee total is recomputed.
								if (htMemTrans.ContainsKey(nTransaction))
								{
									CMemberTran rMem = (CMemberTran) htMemTrans[nTransaction];

									if ((nType != TAccount.WITHDRAWAL) &&
										(nType != TAccount.WITHDRAWAL_PAYMENT) &&
										(nType != TAccount.WITHDRAWAL_VALUE))
									{
										rMem.CashAmount += dVULCostBasis;
										rMem.Units += dVULUnits;
									}
									rMem.SaleBasis += dSaleBasis;
									rMem.Description = szDescription;

									// Grosses up the cash so that the percent penalty is included.
									// With sale basis 1000, cash 900, flat fee 10 and penalty
									// 0.05, cash is 110 / 0.95 = 115.79 and the fee total is 10 +
									// 5.79 = 15.79. A penalty of exactly 1.0 would divide by zero,
									// so the cash amount is used as it is.
									double dCash = 0.0;

									if (rMem.WDPercent == 1.0)
									{
										dCash = rMem.CashAmount;
									}
									else
									{
										dCash = (rMem.SaleBasis - rMem.CashAmount + rMem.WDFee)
											/ (1.0 - rMem.WDPercent);
									}

									rMem.WDFeeTotal = rMem.WDFee + (dCash * rMem.WDPercent);
								}
								else
								{
									CMemberTran rMem = new CMemberTran();

									rMem.Date = dDate;
									rMem.Description = szDescription;
									rMem.Transaction = nTransaction;
									rMem.TransactionType = nType;

									// The starting cash is chosen by type: zero for a withdrawal
									// by value, the ledger amount for a withdrawal payment,
									// otherwise the negated withdrawal cash if nonzero, else the
									// unit-ledger cost basis.
									if (nType == TAccount.WITHDRAWAL_VALUE)
									{
										rMem.CashAmount = 0;
									}
									else if (nType == TAccount.WITHDRAWAL_PAYMENT)
									{
										rMem.CashAmount = dAmount;
									}
									else if (dCashAmount != 0)
									{
										rMem.CashAmount = dCashAmount;
									}
									else
									{
										rMem.CashAmount = dVULCostBasis;
									}

									rMem.Units = dVULUnits;
									rMem.WDFee = dWDFee;
									rMem.WDPercent = dPercent;
									rMem.SaleBasis = dSaleBasis;

									// Same grossing-up as for a merged row, applied to the first
									// row of the transaction.
									double dCash = 0.0;

									if (rMem.WDPercent == 1.0)
									{
										dCash = rMem.CashAmount;
									}
									else
									{
										dCash = (rMem.SaleBasis - rMem.CashAmount + rMem.WDFee)
											/ (1.0 - rMem.WDPercent);
									}

									rMem.WDFeeTotal = rMem.WDFee + (dCash * rMem.WDPercent);
									htMemTrans.Add(nTransaction, rMem);
								}
							} //if ((nType == TAccount.DEPOSIT_CASH) || (nType ==
							//TAccount.MEMBER_FEE) || (nType == TAccount.WITHDRAWAL)
							prevTransaction = nTransaction;

							// Only counted when a handler is present, so nCount stays 0 otherwise.
							if (hasProgress)
							{
								nCount++;

								// When the 0.4 budget is used up, after about 80 reports or 800
								// rows, the message keeps updating with a 0.0 amount.
								if ((dDone > 0) &&
									(nCount % 10 == 0))
								{
									progressForm.Progress(0.005,
										nCount.ToString() + " transactions processed ...");
									dDone -= 0.005;
								}
								else if (nCount % 10 == 0)
								{
									progressForm.Progress(0.0,
										nCount.ToString() + " transactions processed ...");
								}
							}
						} // if ((nType != TAccount.CHARITY) || (nTransaction != prevTransaction))
					} // if ((nType != TAccount.EXPENSE) || (nTransaction !=
					// prevTransaction))
				}
			}

			// Passes whatever is left of the loop budget, so the loop and this call together
			// always pass 0.4.
			if (hasProgress)
			{
				progressForm.Progress(dDone, "Preparing to generate Transactions Summary ...");
			}

			#region Publish/Transfer data

			// Sorting uses the CompareTo of each nested class: date first, then transaction id.
			foreach (CSecTran rSec in htSecTrans.Values)
			{
				Security.Add(rSec);
			}
			// The local tables are emptied once their rows have been copied into the public lists.
			Security.Sort();
			htSecTrans.Clear();

			foreach (CDisTran rDis in htDisTrans.Values)
			{
				Distribution.Add(rDis);
			}
			Distribution.Sort();
			htDisTrans.Clear();

			// The rows are re-sorted by company, date and transaction, and then rebuilt with one
			// subtotal row after each company's run. For companies A, A, B the result is A, A,
			// subtotal A, B, subtotal B. An empty list still gets one subtotal row with an empty
			// company.
			if (SubtotalDividends)
			{
				// Re-sorting by company, date and transaction replaces the order set by the date
				// sort just above.
				Distribution.Sort(new CDisSubtotalSort());
				ArrayList arUnsubbed = new ArrayList();
				foreach (CDisTran rDis in Distribution)
				{
					arUnsubbed.Add(rDis);
				}
				Distribution.Clear();
				string szCurCompany = "";
				// Subtotal rows are dated EndDate and have transaction id 0.
				CDisTran rSub = new CDisTran(EndDate, true);
				for (int i = 0; i < arUnsubbed.Count; i++)
				{
					CDisTran rDis = arUnsubbed[i] as CDisTran;
					if (i == 0)
					{
						szCurCompany = rDis.Company;
					}
					// A company change closes the running subtotal before the current row is added
					// to a new one.
					if (szCurCompany != rDis.Company)
					{
						rSub.Company = szCurCompany;
						Distribution.Add(rSub);
						rSub = new CDisTran(EndDate, true);
					}
					rSub.Dividends += rDis.Dividends;
					rSub.Interest += rDis.Interest;
					rSub.Fees += rDis.Fees;
					// Gains in the subtotal are rebuilt from each row's type and net amount rather
					// than read from the row's own gain array.
					if (rDis.DistType == TAccount.DIST_US_STCG)
					{
						rSub.addCapitalGain(TAccount.DIST_US_STCG, rDis.DistAmount);
					}
					else if (rDis.DistType == TAccount.DIST_US_MTCG)
					{
						rSub.addCapitalGain(TAccount.DIST_US_MTCG, rDis.DistAmount);
					}
					else if (rDis.DistType == TAccount.DIST_US_LTCG)
					{
						rSub.addCapitalGain(TAccount.DIST_US_LTCG, rDis.DistAmount);
					}
					else if (rDis.DistType == TAccount.DIST_US_5YCG)
					{
						rSub.addCapitalGain(TAccount.DIST_US_5YCG, rDis.DistAmount);
					}

					// The detail row follows its contribution to the subtotal, so each subtotal
					// comes after all rows of its company.
					Distribution.Add(rDis);
					szCurCompany = rDis.Company;
				}

				// Closes the last company's run; before this the final subtotal is not in the
				// list.
				rSub.Company = szCurCompany;
				Distribution.Add(rSub);
			}

			foreach (CSpinoffTran rSp in htSpinoffTrans.Values)
			{
				Spinoff.Add(rSp);
			}
			Spinoff.Sort();
			htSpinoffTrans.Clear();

			foreach (CMemberTran rMem in htMemTrans.Values)
			{
				Member.Add(rMem);
			}
			Member.Sort();
			htMemTrans.Clear();

			#endregion

			return true;
		}

		#endregion

		#region Embedded class - CSecTran

		/// <summary>
		/// One merged row for a trade, opening balance, share withdrawal or share gift of one
		/// security in one transaction.
		/// </summary>
		public class CSecTran : IComparable
		{
			#region Data members

			public DateTime Date;
			public string Company;
			public int Transaction;
			public int TransactionType;
			public double Shares;
			public double CostBasis;
			public double SaleBasis;
			public double Price;
			public double Commission;
			public double ServiceFee;

			/// <summary>
			/// Tax lot ids already counted, used only by the charity branch to skip repeated lots.
			/// </summary>
			public ArrayList TaxLots = new ArrayList();
			public string Description = "";

			/// <summary>
			/// Gain totals indexed 0 to 3 for the short, mid, long and five-year DIST_US types.
			/// </summary>
			private double[] arrCapitalGain = new double[4];

			#endregion

			#region Methods

			/// <summary>
			/// Returns 0.0 for any type that is not one of the four gain types.
			/// </summary>
			public double getCapitalGain(int type)
			{
				if (type == TAccount.DIST_US_STCG)
				{
					return (arrCapitalGain[0]);
				}
				if (type == TAccount.DIST_US_MTCG)
				{
					return (arrCapitalGain[1]);
				}
				if (type == TAccount.DIST_US_LTCG)
				{
					return (arrCapitalGain[2]);
				}
				if (type == TAccount.DIST_US_5YCG)
				{
					return (arrCapitalGain[3]);
				}

				return (0.0);
			}

			/// <summary>
			/// Amounts with any other type are dropped without error.
			/// </summary>
			public void addCapitalGain(int type, double amount)
			{
				if (type == TAccount.DIST_US_STCG)
				{
					arrCapitalGain[0] += amount;
				}
				else if (type == TAccount.DIST_US_MTCG)
				{
					arrCapitalGain[1] += amount;
				}
				else if (type == TAccount.DIST_US_LTCG)
				{
					arrCapitalGain[2] += amount;
				}
				else if (type == TAccount.DIST_US_5YCG)
				{
					arrCapitalGain[3] += amount;
				}
			}

			#endregion

			#region IComparable Members

			/// <summary>
			/// Orders by date, then by transaction id; a non-CSecTran argument throws
			/// ArgumentException.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is CSecTran)
				{
					CSecTran target = this;
					CSecTran compare = (CSecTran) obj;

					if (compare.Date != target.Date)
					{
						return (target.Date.CompareTo(compare.Date));
					}
					return (target.Transaction.CompareTo(compare.Transaction));
				}

				throw new ArgumentException("object is not a CSecTran");
			}

			#endregion
		}

		#endregion

		#region Embedded class - CDisTran

		/// <summary>
		/// One distribution per transaction, or a per-company subtotal when isSubTotal is set.
		/// </summary>
		public class CDisTran : IComparable
		{
			#region Constructors

			public CDisTran()
			{ }

			/// <summary>
			/// Used for subtotal rows: Company is set later, and every amount starts at zero.
			/// </summary>
			public CDisTran(DateTime date, bool isSubtotal)
			{
				Date = date;
				isSubTotal = isSubtotal;
			}

			#endregion

			#region Data members

			public DateTime Date;
			public string Company;
			/// <summary>
			/// True only for rows made by the subtotal pass of CalculateReport.
			/// </summary>
			public bool isSubTotal;
			public int Transaction;
			public int TransactionType;
			public double Shares;
			public double Dividends;
			public double Interest;
			public double Fees;
			public double DistAmount;
			public int DistType;

			/// <summary>
			/// Gain totals indexed 0 to 3 in the same order as in CSecTran.
			/// </summary>
			private double[] arrCapitalGain = new double[4];

			#endregion

			#region Methods

			/// <summary>
			/// Returns 0.0 for any type that is not one of the four gain types.
			/// </summary>
			public double getCapitalGain(int type)
			{
				if (type == TAccount.DIST_US_STCG)
				{
					return (arrCapitalGain[0]);
				}
				if (type == TAccount.DIST_US_MTCG)
				{
					return (arrCapitalGain[1]);
				}
				if (type == TAccount.DIST_US_LTCG)
				{
					return (arrCapitalGain[2]);
				}
				if (type == TAccount.DIST_US_5YCG)
				{
					return (arrCapitalGain[3]);
				}

				return (0.0);
			}

			/// <summary>
			/// Amounts with any other type are dropped without error.
			/// </summary>
			public void addCapitalGain(int type, double amount)
			{
				if (type == TAccount.DIST_US_STCG)
				{
					arrCapitalGain[0] += amount;
				}
				else if (type == TAccount.DIST_US_MTCG)
				{
					arrCapitalGain[1] += amount;
				}
				else if (type == TAccount.DIST_US_LTCG)
				{
					arrCapitalGain[2] += amount;
				}
				else if (type == TAccount.DIST_US_5YCG)
				{
					arrCapitalGain[3] += amount;
				}
			}

			#endregion

			#region IComparable Members

			/// <summary>
			/// Orders by date, then by transaction id; subtotal rows, dated EndDate with id 0, sort
			/// as ordinary rows here.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is CDisTran)
				{
					CDisTran target = this;
					CDisTran compare = (CDisTran) obj;

					if (compare.Date != target.Date)
					{
						return (target.Date.CompareTo(compare.Date));
					}
					return (target.Transaction.CompareTo(compare.Transaction));
				}

				throw new ArgumentException("object is not a CDisTran");
			}

			#endregion
		}

		#endregion

		#region Embedded class - CDisSubtotalSort

		/// <summary>
		/// Groups distributions by company name with a string comparison, then by date and
		/// transaction id; the subtotal pass relies on this order to find company runs.
		/// </summary>
		public class CDisSubtotalSort : IComparer
		{
			#region IComparer Members

			/// <summary>
			/// Throws ArgumentException unless both arguments are CDisTran.
			/// </summary>
			public int Compare(object a, object b)
			{
				if (a is CDisTran && b is CDisTran)
				{
					CDisTran ca = (CDisTran) a;
					CDisTran cb = (CDisTran) b;

					if (cb.Company != ca.Company)
					{
						return (ca.Company.CompareTo(cb.Company));
					}

					if (cb.Date != ca.Date)
					{
						return (ca.Date.CompareTo(cb.Date));
					}
					return (ca.Transaction.CompareTo(cb.Transaction));
				}
				throw new ArgumentException("object is not a CDisTran");
			}

			#endregion
		}

		#endregion

		#region Embedded class - CSpinoffTran

		/// <summary>
		/// One split, spinoff or merger row per transaction and security, merged across joined
		/// rows.
		/// </summary>
		public class CSpinoffTran : IComparable
		{
			#region Data members

			public DateTime Date;
			public string Company;
			public int Transaction;
			public int TransactionType;
			public double Shares;
			public int TaxLot;
			public DateTime TaxLotDate;
			public double Amount;
			public int NumRows = 1;

			/// <summary>
			/// Gain totals indexed 0 to 3 in the same order as in CSecTran.
			/// </summary>
			private double[] arrCapitalGain = new double[4];

			#endregion

			#region Methods

			/// <summary>
			/// Returns 0.0 for any type that is not one of the four gain types.
			/// </summary>
			public double getCapitalGain(int type)
			{
				if (type == TAccount.DIST_US_STCG)
				{
					return (arrCapitalGain[0]);
				}
				if (type == TAccount.DIST_US_MTCG)
				{
					return (arrCapitalGain[1]);
				}
				if (type == TAccount.DIST_US_LTCG)
				{
					return (arrCapitalGain[2]);
				}
				if (type == TAccount.DIST_US_5YCG)
				{
					return (arrCapitalGain[3]);
				}

				return (0.0);
			}

			/// <summary>
			/// Amounts with any other type are dropped without error.
			/// </summary>
			public void addCapitalGain(int type, double amount)
			{
				if (type == TAccount.DIST_US_STCG)
				{
					arrCapitalGain[0] += amount;
				}
				else if (type == TAccount.DIST_US_MTCG)
				{
					arrCapitalGain[1] += amount;
				}
				else if (type == TAccount.DIST_US_LTCG)
				{
					arrCapitalGain[2] += amount;
				}
				else if (type == TAccount.DIST_US_5YCG)
				{
					arrCapitalGain[3] += amount;
				}
			}

			#endregion

			#region IComparable Members

			/// <summary>
			/// Orders by date, then by transaction id; any other type throws ArgumentException.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is CSpinoffTran)
				{
					CSpinoffTran target = this;
					CSpinoffTran compare = (CSpinoffTran) obj;

					if (compare.Date != target.Date)
					{
						return (target.Date.CompareTo(compare.Date));
					}
					return (target.Transaction.CompareTo(compare.Transaction));
				}
				throw new ArgumentException("object is not a CSpinoffTran");
			}

			#endregion
		}

		#endregion

		#region Embedded class - CAccountTran

		/// <summary>
		/// One cash-account income, expense or charity entry; only one of the four amount fields is
		/// set per entry.
		/// </summary>
		public class CAccountTran : IComparable
		{
			#region Data members

			public DateTime Date;
			public string AccountName;
			public int Transaction;
			public int TransactionType;
			public int DistType;
			public double Expense;
			public double Interest;
			public double Dividends;
			public double Income;
			public string Description = "";

			#endregion

			#region IComparable Members

			/// <summary>
			/// Orders by date, then by transaction id; any other type throws ArgumentException.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is CAccountTran)
				{
					CAccountTran target = this;
					CAccountTran compare = (CAccountTran) obj;

					if (compare.Date != target.Date)
					{
						return (target.Date.CompareTo(compare.Date));
					}
					return (target.Transaction.CompareTo(compare.Transaction));
				}
				throw new ArgumentException("object is not a CAccountTran");
			}

			#endregion
		}

		#endregion

		#region Embedded class - CMemberTran

		/// <summary>
		/// One member transaction with cash, units and withdrawal fees merged from its joined rows.
		/// </summary>
		public class CMemberTran : IComparable
		{
			#region Data members

			public DateTime Date;
			public int Transaction;
			public int TransactionType;
			/// <summary>
			/// For withdrawals this is the negated withdrawal cash or the payment amount, and for
			/// other types the unit-ledger cost basis.
			/// </summary>
			public double CashAmount;
			public double Units;
			public double WDFee;
			public double WDPercent;
			/// <summary>
			/// Flat fee plus the percent penalty on the grossed-up cash, recomputed after every
			/// merged row.
			/// </summary>
			public double WDFeeTotal;
			public double SaleBasis;
			public string Description = "";

			#endregion

			#region IComparable Members

			/// <summary>
			/// Orders by date, then by transaction id; any other type throws ArgumentException.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is CMemberTran)
				{
					CMemberTran target = this;
					CMemberTran compare = (CMemberTran) obj;

					if (compare.Date != target.Date)
					{
						return (target.Date.CompareTo(compare.Date));
					}
					return (target.Transaction.CompareTo(compare.Transaction));
				}

				throw new ArgumentException("object is not a CMemberTran");
			}

			#endregion
		}

		#endregion
	}
}
