/*
 * Recomputes the shares, cost basis and sale basis of a club's security-ledger rows from a start
 * date forward, one security at a time, and writes the changed, deleted and newly created rows
 * back to the database. Security() keeps a queue of securities with start dates and always takes
 * the earliest one. It loads that security's rows and its per-lot balances from before the start
 * date, then replays the rows in date, transaction and type order. For each row, Process_Entry
 * computes new values into the New_Delta_* fields, Update_Entry records them, and
 * Update_Share_Cost_Instant adds them to per-lot deltas for the current instant. Those deltas are
 * folded into the running lot tallies only when the date or transaction changes, or when cashback
 * rows begin. At transaction boundaries, Insert_Missing_Entries creates rows for lots the
 * transaction skipped, and spin-outs add the receiving securities to the queue; all of this state
 * lives in instance fields shared by the methods.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
    /// <summary>
    /// Summary description for AccountingUpdate.
    /// </summary>
    public class AccountingUpdate {

        /// <summary>
        /// Supplies the database command factory, the table prefix and the club ID used by every
        /// query and write in this class.
        /// </summary>
        public readonly Club club;

		public AccountingUpdate(Club club) {
            this.club = club;
		}

        /// <summary>
        /// Shared command and reader, overwritten by each method that queries; readers are closed
        /// before the next query starts.
        /// </summary>
        private IDbCommand cmd;
        private IDataReader rdr;

        // Used to see if tranasction has changed so we can fix up ratios.
        private int LastTransactionSeen = 0;

        // Used to seen to terminate process of going through lots of shares.
        private bool Merger_Seen = false;

        /// <summary>
        /// One security-ledger row together with the trade, spinoff, income and cash-ledger columns
        /// joined to it; the Deleted, Updated and Inserted flags decide what the write-back loop in
        /// Security() does with it.
        /// </summary>
        private class CEntry {
            public int                      Club;
            public int                      Security;
            public int                      Transaction;
            /// <summary>
            /// May be re-tagged from the row's own Type (cashback or return of capital) so that
            /// dispatch treats those rows separately, while WholeTransactionType keeps the
            /// transaction's real type.
            /// </summary>
            public int                      TransactionType;
            public int                      WholeTransactionType;
            public int                      Type;
            public int                      TaxLot;
            public DateTime                 DateStamp;
            public double                   CostBasis;
            public double                   SaleBasis;
            public double                   Shares;

            /// <summary>
            /// Carried into inserted cashback rows so the new ledger row points at the same cash
            /// account as the row it was derived from.
            /// </summary>
            public int                      CashAccount;

            // Extra fields for trades.
            public double                   Price;
            public double                   Commission;
            public double                   ServiceCharge;
            /// <summary>
            /// Selects Process_Sale_Average_Cost instead of Process_Sale for SELL_SECURITY rows.
            /// </summary>
            public bool                     UseAverageCost;

            // Extra fields for spinoff.
            public double                   SharesReceived;
            /// <summary>
            /// Filled only for split rows, by get_entry_cur, as the sum of the transaction's
            /// cashback-for-fraction shares; Process_Fractional_Share_Sale uses its negation as the
            /// sold fraction for splits.
            /// </summary>
            public double                   SharesSold;
            public double                   CostBasisFraction;
            /// <summary>
            /// SourceSecurity and SpunOffSecurity come from the spinoff join, which matches only
            /// when this row's security is the spun-off one; otherwise both stay 0, and
            /// Insert_Missing_Entries treats 0 as the source side.
            /// </summary>
            public int                      SourceSecurity;
            public int                      SpunOffSecurity;
            public double                   PricePerShare;

            // Extra fields for incomes.
            public double                   IncomeAmount;
            public int                      IncomeCashAccount;
            public int                      IncomeType;

            // Extra fields for cash back.
            public double                   CashBackAmount;
            public int                      CashBackAccount;

            // Extra fields for decision making use.
            public bool                     Deleted;
            /// <summary>
            /// Set by Update_Entry only when a computed value differs from the stored one, so
            /// unchanged rows are not rewritten.
            /// </summary>
            public bool                     Updated;
            public bool                     Inserted;
        }

        // This is a data structures (I wish) will have less of an
        // impact on performance on larger portfolios over a long period
        // of time.
        //
        // The problem is we have to tally each share twice each time it comes
        // up. (once to see how split up a transaction is when we update
        //      each lot ,current ratio, and a second time because the transaction
        //      entries come before the lot entries, see the Update_Tallies_From_Instant
        //      function).
        //
        // This hash table will store temporaily within it the total tally
        // we have sorted so far.
        private Hashtable    Tax_Lot_Shares = new Hashtable();
        /// <summary>
        /// Lot id to running cost basis, paired with Tax_Lot_Shares; Update_Tallies_From_Instant
        /// keeps the same lot keys in both tables.
        /// </summary>
        private Hashtable    Tax_Lot_Cost_Basis = new Hashtable();
        /// <summary>
        /// Per-lot share and cost-basis changes made at the current date and transaction but not
        /// yet added to the lot tallies, so calculations within one instant see the balances from
        /// before it.
        /// </summary>
        private Hashtable    Delta_Shares_This_Instant = new Hashtable();
        private Hashtable    Delta_Cost_Basis_This_Instant = new Hashtable();
        /// <summary>
        /// Per-lot shares and basis produced by the current transaction; a later row for the same
        /// lot overwrites its value rather than adding to it. Fractional cashback rows use these
        /// shares to split the sold fraction and the cash between lots.
        /// </summary>
        private Hashtable    Transaction_Lot_Shares = new Hashtable();
        private Hashtable    Transaction_Lot_Basis = new Hashtable();
		/// <summary>
		/// Lots that still need a row for the current transaction; keys are what matter, because
		/// every Insert_Missing_* method loops over them and creates rows for each.
		/// </summary>
		private Hashtable    Lots_Untouched = new Hashtable();

        /// <summary>
        /// Security id to the date from which it must be recomputed; the main loop runs until this
        /// is empty.
        /// </summary>
        private Hashtable    Securities_To_Update = new Hashtable();
        
        /// <summary>
        /// entry_cur holds the loaded rows of the security being processed; entry_cur2 collects
        /// synthesized rows, which are appended to entry_cur before write-back.
        /// </summary>
        private ArrayList    entry_cur = new ArrayList();
        private ArrayList    entry_cur2 = new ArrayList();

		/// <summary>
		/// Keyed by transaction id and security id joined with an underscore; holds the fractional
		/// shares already assigned to lots, so per-lot rounding cannot assign more than the whole
		/// fraction.
		/// </summary>
		private Hashtable    TotalFractionSold = new Hashtable();

		// Helper Variable.
		private CEntry       entry_rec = new CEntry();

	    /// <summary>
	    /// Loads every ledger row of one security for this club dated on or after start_date,
	    /// ordered by date, transaction and type. The left joins leave a column null when the
	    /// transaction has no trade, spinoff, income or cash-ledger row, and the null checks then
	    /// leave the field at its default of zero. Split rows are post-processed so each holds the
	    /// transaction's received and sold totals.
	    /// </summary>
	    private ArrayList get_entry_cur(int security_id, DateTime start_date) {
			ArrayList table = new ArrayList();

            cmd = club.DB.Cmd(
				" SELECT SL.csl_club AS Club,                                     " + 
                "        SL.csl_security AS Security,                             " +
                "        SL.csl_transaction AS TransactionID,                     " +
                "        SL.csl_type AS Type,                                     " + 
                "        T.ctx_type AS TransactionType,                           " + 
				"        SL.csl_tax_lot AS TaxLot,                                " + 
				"        SL.csl_date AS DateStamp,                                " + 
				"        SL.csl_cost_basis AS CostBasis,                          " + 
				"        SL.csl_sale_basis AS SaleBasis,                          " + 
				"        SL.csl_shares AS Shares,                                 " + 
				"        SL.csl_cash_account AS CashAccount,                      " + 
				"        TR.ctr_price AS Price,                                   " + 
				"        TR.ctr_commission AS Commission,                         " + 
				"        TR.ctr_service_charge AS ServiceCharge,                  " + 
				"        TR.ctr_uses_average_cost AS UseAverageCost,              " + 
				"        SF.cso_shares_received AS SharesReceived,                " + 
				"        SF.cso_cost_basis_fraction AS CostBasisFraction,         " + 
				"        SF.cso_source_security AS SourceSecurity,                " + 
				"        SF.cso_spunoff_security AS SpunOffSecurity,              " + 
				"        SF.cso_price_per_share AS PricePerShare,                 " + 
				"        I.cin_amount AS IncomeAmount,                            " + 
				"        I.cin_cash_account AS IncomeCashAccount,                 " + 
				"        I.cin_type AS IncomeType,                                " + 
                "        CL.ccl_amount AS CashBackAmount,                         " +
                "        CL.ccl_cash_account AS CashBackAccount            " +
                " FROM  (((((" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN        " +
                club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) LEFT OUTER JOIN        " +
				club.DB.Prefix + "ICA_SPINOFF SF ON SL.csl_security=SF.cso_spunoff_security AND SL.csl_club = SF.cso_club AND SL.csl_transaction = SF.cso_transaction) LEFT OUTER JOIN        " +
				club.DB.Prefix + "ICA_INCOME I ON SL.csl_club = I.cin_club AND SL.csl_transaction = I.cin_transaction) LEFT OUTER JOIN        " +
				club.DB.Prefix + "ICA_TRADE TR ON SL.csl_club = TR.ctr_club AND SL.csl_transaction = TR.ctr_transaction) LEFT OUTER JOIN        " +
				club.DB.Prefix + "ICA_CASH_LEDGER CL ON SL.csl_club = CL.ccl_club AND SL.csl_transaction = CL.ccl_transaction)  WHERE (SL.csl_security = @security_id) AND                     (SL.csl_club     = @club_id) AND                         (SL.csl_date    >= @start_date)                    ORDER BY SL.csl_date, SL.csl_transaction, SL.csl_type   ");
            club.DB.Param(cmd, "@security_id", security_id);
            club.DB.Param(cmd, "@club_id", club.ID);
            club.DB.Param(cmd, "@start_date", start_date);
            rdr = cmd.ExecuteReader();
            while (rdr.Read()) {
                CEntry  ce = new CEntry();
				
				ce.Club = (int) rdr["Club"];
                ce.Security = (int) rdr["Security"];
				ce.Transaction = (int) rdr["TransactionID"];
				// Type columns are read as bytes and widened, so the database column must come
				// back as a byte for these casts to succeed.
				ce.TransactionType = (byte) rdr["TransactionType"];
                ce.WholeTransactionType = (byte) rdr["TransactionType"];

                ce.Type = (byte) rdr["Type"];
                
				// Re-tagging here means a cashback row inside a split is dispatched to
				// Process_Fractional_Share_Sale rather than Process_Split, although its
				// WholeTransactionType stays SPLIT.
				if (ce.Type == (int) SecurityEntryType.CashbackForFraction) {
					ce.TransactionType = TAccount.CASHBACK_FOR_FRACTION;
				} else if (ce.Type == (int) SecurityEntryType.ReturnOfCapital) {
					ce.TransactionType = TAccount.RETURN_OF_CAPITAL;
				}
				
                ce.DateStamp = (DateTime) rdr["DateStamp"];
                ce.TaxLot = (int) rdr["TaxLot"];
				// Money and share columns arrive as decimal and must be unboxed as decimal before
				// converting to double.
				ce.CostBasis = (double) (decimal) rdr["CostBasis"];
				ce.SaleBasis = (double) (decimal) rdr["SaleBasis"];
                ce.Shares = (double) (decimal) rdr["Shares"];

                if (!rdr.IsDBNull(rdr.GetOrdinal("CashAccount"))) {
					ce.CashAccount = (int) rdr["CashAccount"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("Price"))) {
					ce.Price = (double) (decimal) rdr["Price"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("Commission"))) {
					ce.Commission = (double) (decimal) rdr["Commission"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("ServiceCharge"))) {
					ce.ServiceCharge = (double) (decimal) rdr["ServiceCharge"];
				}

				if (!rdr.IsDBNull(rdr.GetOrdinal("UseAverageCost"))) {
					// The flag may be returned either as a bool or as a byte, depending on the
					// provider, so both forms are accepted and any nonzero byte counts as true.
					ce.UseAverageCost = (rdr["UseAverageCost"] is bool) ? 
						(bool) rdr["UseAverageCost"] : (rdr.GetByte(rdr.GetOrdinal("UseAverageCost")) != 0);
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("SharesReceived"))) {
					ce.SharesReceived = (double) (decimal) rdr["SharesReceived"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("CostBasisFraction"))) {
					ce.CostBasisFraction = (double) (decimal) rdr["CostBasisFraction"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("SourceSecurity"))) {
					ce.SourceSecurity = (int) rdr["SourceSecurity"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("SpunOffSecurity"))) {
					ce.SpunOffSecurity = (int) rdr["SpunOffSecurity"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("PricePerShare"))) {
					ce.PricePerShare = (double) (decimal) rdr["PricePerShare"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("IncomeAmount"))) {
					ce.IncomeAmount = (double) (decimal) rdr["IncomeAmount"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("IncomeType"))) {
					ce.IncomeType = (byte) rdr["IncomeType"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("IncomeCashAccount"))) {
					ce.IncomeCashAccount = (int) rdr["IncomeCashAccount"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("CashBackAmount"))) {
					ce.CashBackAmount = (double) (decimal) rdr["CashBackAmount"];
				}

                if (!rdr.IsDBNull(rdr.GetOrdinal("CashBackAccount"))) {
					ce.CashBackAccount = (int) rdr["CashBackAccount"];
				}
				table.Add(ce);
            }
            rdr.Close();

            // Get all the split ratios.
			foreach(CEntry ce1 in table) {
				// For each row of a split transaction, including its cashback rows, sums the
				// Normal rows of the same transaction into SharesReceived and the cashback rows
				// into SharesSold. Example: lot rows of 90 and 60 plus a cashback row of -0.5 give
				// SharesReceived 150 and SharesSold -0.5 on all three rows. This runs before the
				// shares are cleared below.
				if (ce1.WholeTransactionType == TAccount.SPLIT) {
					ce1.SharesReceived = 0;
					ce1.SharesSold = 0;
					foreach(CEntry ce2 in table) {
						if (ce2.Transaction == ce1.Transaction) {
							if (ce2.Type == (int) SecurityEntryType.Normal) {
								ce1.SharesReceived += ce2.Shares;
							} else if (ce2.Type == (int) SecurityEntryType.CashbackForFraction) {
								ce1.SharesSold += ce2.Shares;
							}
						}
					}
				}
			}

            // This is now done to allow lot entries to retain valid
            // shares.  SharesSold and SharesReceived are what count
            // for split ratios, not the total shares in the block.
			foreach(CEntry ce1 in table) {
                if (ce1.WholeTransactionType == TAccount.SPLIT) {
                    // Clearing Shares makes the default New_Delta_Shares zero for split rows;
                    // Process_Split and Process_Fractional_Share_Sale then derive the actual
                    // per-lot shares from the totals.
                    ce1.Shares = 0;
                }
            }

            return table;
        }

        /// <summary>
        /// Running share balance of the current Lot, not counting this instant's deltas; 0 for a
        /// lot not yet seen.
        /// </summary>
        private double Get_Lot_Shares() {
			if (Tax_Lot_Shares.ContainsKey(Lot)) {
				return (double) Tax_Lot_Shares[Lot];
			} else {
    			return 0;
            }
        }

		/// <summary>
		/// Sum of all lot balances, so lots with negative balances reduce the total.
		/// </summary>
		private double Get_Total_Shares() {
			double Total_Shares = 0;
		
			foreach(int lot in Tax_Lot_Shares.Keys) {
				Total_Shares += (double) Tax_Lot_Shares[lot];
			}

			return Total_Shares;
		}

		/// <summary>
		/// Current lot's share of all shares held. Example: lots of 30 and 70 shares give 0.3 for
		/// the first; 0 when the total is zero.
		/// </summary>
		private double Get_Lot_Fraction_Shares() {
			double Total_Shares = Get_Total_Shares();		

			if (Total_Shares != 0) {
				return Get_Lot_Shares() / Total_Shares;
			} else {
				return 0;
            }
		}

        /// <summary>
        /// Running cost basis of the current Lot, not counting this instant's deltas; 0 for an
        /// unknown lot.
        /// </summary>
        private double Get_Lot_Cost_Basis() {
			if (Tax_Lot_Cost_Basis.ContainsKey(Lot)) {
				return (double) Tax_Lot_Cost_Basis[Lot];
			} else {
    			return 0;
            }
        }

        private double Get_Total_Cost_Basis() {
			double Total_Cost_Basis = 0;
		
			foreach(int lot in Tax_Lot_Cost_Basis.Keys) {
				Total_Cost_Basis += (double) Tax_Lot_Cost_Basis[lot];
			}

			return Total_Cost_Basis;
		}

        /// <summary>
        /// Current lot's share of total cost basis; 0 when the total is zero, which makes the
        /// apportioned income zero too.
        /// </summary>
        private double Get_Lot_Fraction() {
			double Total_Cost_Basis = Get_Total_Cost_Basis();		

			if (Total_Cost_Basis != 0) {
				return Get_Lot_Cost_Basis() / Total_Cost_Basis;
			} else {
				return 0;
            }
        }

	    /// <summary>
	    /// Splits a charge between lots opened this calendar year after the last earlier
	    /// charges-paid transaction of this year. The first query finds that date, defaulting to
	    /// December 31 of the previous year. The second sums cost basis per lot up to the entry
	    /// date and keeps lots whose first row falls inside that window. Example: lot A first seen
	    /// in March with basis 600, lot B in June with basis 400, earlier charges in April: A is
	    /// skipped and B gets 400 / 400 = 1.
	    /// </summary>
	    private double Get_Lot_Fraction_This_Year() {

			IDataReader rdr;

			cmd = club.DB.Cmd(
				" SELECT max(ctx_date) AS PrevChargesDate           FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL      inner join " + club.DB.Prefix + "ICA_TRANSACTION T        on SL.csl_club=T.ctx_club AND                        SL.csl_transaction=T.ctx_id AND                   SL.csl_date=T.ctx_date                   WHERE (csl_club = @club)                            and (csl_security = @security)                    and (csl_date <= @date)                           and (csl_transaction <> @transaction)             and (csl_date >= @dis_date)                       and (ctx_type = " + TAccount.CHARGES_PAID + ")     ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@security", entry_rec.Security);
			club.DB.Param(cmd, "@date", entry_rec.DateStamp);
			club.DB.Param(cmd, "@transaction", entry_rec.Transaction);

			// Rows from before January 1 of the entry's year are ignored when looking for the
			// previous charges date.
			DateTime start = new DateTime(entry_rec.DateStamp.Year, 1, 1);

			club.DB.Param(cmd, "@dis_date", start);

			DateTime max_date = new DateTime(entry_rec.DateStamp.Year - 1, 12, 31);
			using(rdr = cmd.ExecuteReader()) {
				if (rdr.Read() && !rdr.IsDBNull(rdr.GetOrdinal("PrevChargesDate"))) {
					max_date = (DateTime) rdr["PrevChargesDate"];
				}
			}

            cmd = club.DB.Cmd(
				" SELECT csl_tax_lot         AS TaxLot,                       SUM(csl_cost_basis) AS CostBasis,                    MIN(csl_date)       AS TaxDate                FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL          inner join " + club.DB.Prefix + "ICA_TRANSACTION T         on SL.csl_club=T.ctx_club and                           SL.csl_transaction=T.ctx_id and                      SL.csl_date=T.ctx_date                       WHERE (csl_club = @club)                               and (csl_security = @security)                       and (csl_date <= @date)                            GROUP BY csl_tax_lot                                ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@security", entry_rec.Security);
            club.DB.Param(cmd, "@date", entry_rec.DateStamp);

			double TotalBasis = 0.0;

			double LotBasis = 0;
            using(rdr = cmd.ExecuteReader()) {
				while (rdr.Read()) {
					DateTime tax_date = (DateTime) rdr["TaxDate"];

					// Lots first seen in an earlier year never share this year's charge.
					if (tax_date.Year < entry_rec.DateStamp.Year) {
						continue;
					}

					// Lots opened on or before the previous charge were covered by that charge and
					// are excluded.
					if (tax_date <= max_date) {
						continue;
					}

					int this_lot = (int) rdr["TaxLot"];

					double this_basis = 0;
					if (!rdr.IsDBNull(rdr.GetOrdinal("CostBasis"))) {
						this_basis = (double) (decimal) rdr["CostBasis"];
					}

				
					TotalBasis += this_basis;

					// Lot ids are compared with the shared Lot field, so the caller must set Lot
					// before calling.
					if (this_lot == Lot) {
						LotBasis = this_basis;
					}
				}
			}
			if (TotalBasis != 0) {
				return LotBasis / TotalBasis;
			} else {
				return 0;
			}
        }

		/// <summary>
		/// On the first row of a new transaction, sets Ratio to received shares over total shares
		/// held and starts both remaining counters at SharesReceived. Each lot then receives Ratio
		/// times its shares, scaled by actual over ideal remaining, so rounding error flows to
		/// later lots and the rows add up to the received total. Example: 150 received, lots of 60
		/// and 40: Ratio 1.5, the first lot gets 90 (remaining 60/60), the second lot gets 60.
		/// </summary>
		private void Process_Split(out double Shares) {
			double Lot_Shares = Get_Lot_Shares();

            // The counters are kept across the rows of one transaction; Security() resets
            // LastTransactionSeen to 0 for each security so the first split always recomputes.
            if ((LastTransactionSeen == 0) || (LastTransactionSeen != entry_rec.Transaction)) {
				LastTransactionSeen = entry_rec.Transaction;
				
				double total_shares = Get_Total_Shares();

				if (total_shares != 0) {
					Ratio = entry_rec.SharesReceived / total_shares;
				} else {
					Ratio = 0;
				}

				ActualSharesLeft = entry_rec.SharesReceived;
				FractionalSharesLeft = ActualSharesLeft;
			}

			if (FractionalSharesLeft != 0) {

				double PartialSharesReceived;

				// With no shares held, Ratio is 0 and this lot receives everything still left.
				if (Ratio == 0) {
					PartialSharesReceived = ActualSharesLeft;
					Shares = PartialSharesReceived;
				} else {
					PartialSharesReceived = Ratio * Lot_Shares;
					Shares = PartialSharesReceived * ActualSharesLeft / FractionalSharesLeft;
				}

				// Now round the shares to 6 decimal places.
				Shares = Math.Round(Shares, 6);

				// I noticed that sometimes, shares get rounded down to 0.  This
				// causes a negative 0 edge case to happen.  This catches it sometimes
				// causing a positive shares to be rounded down to zero position.  The
				// witch checks to see if shares rounded down to zero.  After super small
				// decimals, who cares...
				//
				// This was noticed becase we got a negative cost basis.  How theoretically
				// (ratio * shares) + Remaining-Fraction - ((ratio * shares) + Remaining_Fraction)
				// could come back off by so much that it rounds to -0.000000.
				if (Shares == 0) {
					// A lot that rounds to zero gets a tiny positive amount instead of zero.
					Shares = 0.00000000001;
				}

				// FractionalSharesLeft drops by the unrounded ideal amount and ActualSharesLeft by
				// the rounded one; their quotient is the correction applied to the next lot.
				FractionalSharesLeft -= PartialSharesReceived;
				ActualSharesLeft -= Shares;
			} else {
				// Once the whole received amount has been handed out, further rows of the same
				// split get zero shares.
				Shares = 0;
			}
		}

		/// <summary>
		/// Sells the fractional part of the shares a transaction produced and splits the shares,
		/// the sale proceeds and the removed cost basis between lots in proportion to each lot's
		/// share of the transaction. The cash for this security is worked out once, on the first
		/// cashback row of the transaction. Results go to the New_Delta_* fields.
		/// </summary>
		private void Process_Fractional_Share_Sale() {
			double Total_Fraction_Shares = 0;
			double Fraction_Shares = 0;

			// Transaction_Security_Shares holds the sum of this transaction's non-cashback rows,
			// added up by Update_Entry.
			Total_Fraction_Shares = Transaction_Security_Shares;

            // Take shares we really did sell.
            if (Total_Fraction_Shares > 0) {
                // Positive total: the fractional part, e.g. 150.4 gives 0.4.
                Fraction_Shares = Total_Fraction_Shares - Math.Floor(Total_Fraction_Shares);
            } else if (Total_Fraction_Shares < 0) {
				// Negative total: e.g. -2.3 gives 1 - ((-2) - (-2.3)) = 0.7; for a split, the
				// stored SharesSold total replaces this value.
				Fraction_Shares = 1 - ((-Math.Floor(-Total_Fraction_Shares)) - Total_Fraction_Shares);

                // This is the case when we are not processing a
                // split (where the summing of shares is handled specially)
                // as in the case of a sale.  There we need to do it special to catch round
                // offs.
                if(entry_rec.WholeTransactionType == TAccount.SPLIT) {
                    Fraction_Shares = -entry_rec.SharesSold;
                }
            }

            // First_Fractional_Share and Frac_Share_Trans_Type are set in Security() when the row
            // sequence moves from a transaction's main rows into its cashback rows.
            if (First_Fractional_Share) {
				First_Fractional_Share = false;

				if (Frac_Share_Trans_Type == TAccount.SPLIT) {
					// For a split, all of the transaction's cash back belongs to this security.
					Cash_Rec_For_This_Sec = entry_rec.CashBackAmount;
				} else {
					// For a spinoff, the cash is split by the value of each received security's
					// fractional shares, price times fraction. Example: 0.5 shares at 10 and 0.2
					// at 20 give weights 5 and 4, so with 9 cash back the first security gets 5.
					double Spunoff_Share = 0;
					double Total_Spunoff_Shares = 0;
					cmd = club.DB.Cmd(" SELECT cso_shares_received AS SharesReceived,         cso_price_per_share AS Price,         cso_spunoff_security AS Security  FROM  " + club.DB.Prefix + "ICA_SPINOFF  WHERE (cso_club = @club) AND        (cso_transaction = @transaction)");
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@transaction", entry_rec.Transaction);
					rdr = cmd.ExecuteReader();
					while(rdr.Read()) {
						int spun_off_security = (int) rdr["Security"];
						double shares_received = (double) (decimal) rdr["SharesReceived"];
						double price = (double) (decimal) rdr["Price"];

						double Shares = shares_received;
						double shares_fraction;

						if (Shares >= 0) {
							shares_fraction = Shares - Math.Floor(Shares);
						} else {
							// For negative amounts this keeps the sign of the fraction, e.g. -2.3
							// gives -0.3.
							shares_fraction = Shares + Math.Floor(-Shares);
						}

						if (shares_fraction != 0) {
							double Source_Basis = price * shares_fraction;

							Total_Spunoff_Shares += Source_Basis;
							if (spun_off_security == entry_rec.Security) {
								Spunoff_Share = Source_Basis;
							}
						}
					}
					rdr.Close();

					// No cash goes to this security when it had no fractional shares, or when no
					// received security did.
					if ((Total_Spunoff_Shares == 0) || (Spunoff_Share == 0)) {
						Cash_Rec_For_This_Sec = 0;
					} else {
						Cash_Rec_For_This_Sec = entry_rec.CashBackAmount * Spunoff_Share / Total_Spunoff_Shares;
					}
				}
			}

			// Nothing is sold when there is no cash or when the fraction is within 0.00005 of a
			// whole number; e.g. 0.00001 and 0.99999 both round to equal values at 0 and 4 places.
			if ((Cash_Rec_For_This_Sec == 0) || (Math.Round(Fraction_Shares) - Math.Round(Fraction_Shares, 4) == 0)) {
				New_Delta_Shares = 0;
				New_Delta_Cost_Basis = 0;
				New_Delta_Sale_Basis = 0;
			} else {
                if (Transaction_Lot_Shares.ContainsKey(Lot)) {
                    // This lot's portion of the transaction total. For non-splits the absolute
                    // value is taken, so sign differences between the lot and the total do not
                    // flip the sale.
                    Lot_Fraction_Ratio = ((double) Transaction_Lot_Shares[Lot]) / Total_Fraction_Shares;

                    // Why square it if its a split and we have a positive total agead in
                    // total fraction shares?  This is because shares are tagged as received
                    // in the total, but we yet to record sales for them, that comes
                    // in the transaction table.
                    if (Frac_Share_Trans_Type != TAccount.SPLIT) {
                        Lot_Fraction_Ratio = Math.Abs(Lot_Fraction_Ratio);
                    }
                } else {
                    Lot_Fraction_Ratio = 0;
                }

                // Lot basis and shares include this instant's deltas, so a lot that just received
                // split or spin-in shares is valued with them.
                double Real_Total_Cost_Basis = Get_Lot_Cost_Basis();
                if (Delta_Cost_Basis_This_Instant.ContainsKey(Lot)) {
                    Real_Total_Cost_Basis = Real_Total_Cost_Basis + (double) Delta_Cost_Basis_This_Instant[Lot];
                }

                double Real_Total_Shares = Get_Lot_Shares();
                if (Delta_Shares_This_Instant.ContainsKey(Lot)) {
                    Real_Total_Shares = Real_Total_Shares + (double) Delta_Shares_This_Instant[Lot];
                }

				Fraction_Shares = Math.Round(Fraction_Shares, 6);

				// Negative, because fractional shares leave the lot.
				New_Delta_Shares = Math.Round((-Fraction_Shares) * Lot_Fraction_Ratio, 6);
				
				// We really sold less then we thought.
				string key_1 = entry_rec.Transaction + "_" + entry_rec.Security;

				if (!TotalFractionSold.ContainsKey(key_1)) {
					TotalFractionSold[key_1] = 0.0;
				}
						  
				// If assigning this lot's amount would reach or pass the total fraction (within
				// 0.00002), the lot gets only what remains. Example: fraction 0.5, 0.3 already
				// assigned, proposed -0.25: 0.55 exceeds 0.5, so the lot gets -0.2.
				if (((double) TotalFractionSold[key_1] - New_Delta_Shares) > Fraction_Shares ||
					(Math.Abs((double) TotalFractionSold[key_1] - New_Delta_Shares - Fraction_Shares) < 0.00002)) {

					New_Delta_Shares = - Math.Round(Fraction_Shares - (double) TotalFractionSold[key_1], 6);
				}

				// Once the whole fraction is assigned, later lots sell nothing.
				if (Math.Abs((double) TotalFractionSold[key_1] - Fraction_Shares) < .0000001) {
					New_Delta_Shares = 0;
				}
						  
				TotalFractionSold[key_1] = (double) TotalFractionSold[key_1] - New_Delta_Shares;
						  
				New_Delta_Sale_Basis = Math.Round(Cash_Rec_For_This_Sec * Lot_Fraction_Ratio, 6);

                if (Real_Total_Shares != 0) {
					// Cost basis removed at the lot's average cost; with no shares, the row's
					// existing cost basis, loaded as the default, is kept.
					New_Delta_Cost_Basis = Math.Round(New_Delta_Shares * Real_Total_Cost_Basis / Real_Total_Shares, 6);
				}
			}
		}

		/// <summary>
		/// Return of capital: the lot's portion of the income reduces its cost basis, and any
		/// excess over that basis becomes sale basis. Rows dated in the years 2004 through 2008
		/// split the income by share fraction; others split it by cost-basis fraction. Example:
		/// income 100, fraction 0.25, lot basis 10: 25 to spread, giving cost basis -10 and sale
		/// basis 15.
		/// </summary>
		private void Process_Dividend(out double Cost_Basis, out double Sale_Basis) {
			double Total_Income;

			if (entry_rec.TransactionType == TAccount.RETURN_OF_CAPITAL && entry_rec.DateStamp.Year >= 2004 && entry_rec.DateStamp.Year < 2009) {
				Total_Income = Math.Round(entry_rec.IncomeAmount * Get_Lot_Fraction_Shares(), 6);
			} else {
				Total_Income = Math.Round(entry_rec.IncomeAmount * Get_Lot_Fraction(), 6);
			}

            // Bug found by the fact that sometimes Total_Income is zero
            // however lot cost basis is not zero because of imports needing
            // to advance one particular lot before the others.
            double Total_Dis_Basis;
            // Zero or negative income never produces sale basis, so the whole amount goes to cost
            // basis.
            if (Total_Income > 0) {
                Total_Dis_Basis = Math.Max(0, Total_Income - Get_Lot_Cost_Basis());
            } else {
                Total_Dis_Basis = 0;
            }
        
            Cost_Basis = -(Total_Income - Total_Dis_Basis);
            Sale_Basis = Total_Dis_Basis;
		}

		/// <summary>
		/// A charge is added to the cost basis of lots opened since the previous charge this year;
		/// a lot whose portion rounds to zero has its row deleted.
		/// </summary>
		private void Process_Charges(out double Cost_Basis) {
			double Total_Income;

			Total_Income = Math.Round(entry_rec.IncomeAmount * Get_Lot_Fraction_This_Year(), 6);

            Cost_Basis = Total_Income;

			// Cost Basis is 0.
			if (Cost_Basis == 0) {
				entry_rec.Deleted = true;
			}
		}

        /// <summary>
        /// Cost basis of sold shares at the lot's average cost: the row's shares times lot basis
        /// over lot shares. The share count includes this instant's deltas, while the basis comes
        /// from the tally alone. Example: 100 shares with basis 2000, selling -10 gives -200.
        /// </summary>
        private void Process_Sale(ref double Cost_Basis, ref double Shares) {
			double Total_Shares = Get_Lot_Shares();
			if (Delta_Shares_This_Instant.ContainsKey(Lot)) {
				Total_Shares =  Total_Shares + (double) Delta_Shares_This_Instant[Lot];
			}

			if (Total_Shares != 0) {
				Cost_Basis = Math.Round(entry_rec.Shares * Get_Lot_Cost_Basis() / Total_Shares, 6);
			} else {
				Cost_Basis = 0;
            }
        }

        /// <summary>
        /// Average-cost sale: snaps the sold shares so the lot closes exactly when the remaining
        /// balance would be slightly negative (above -0.1) or tiny positive (under 0.0001).
        /// Example: holding 10 and selling -10.05 sells -10. The cost basis uses the security-wide
        /// average over all lots, applied to the row's stored shares, and is left unchanged when
        /// that basis is zero.
        /// </summary>
        private void Process_Sale_Average_Cost(ref double Cost_Basis, ref double Shares) {
			// Compute what we really have shares wise.
			double Total_Shares = Get_Lot_Shares();
			if (Delta_Shares_This_Instant.ContainsKey(Lot)) {
				Total_Shares =  Total_Shares + (double) Delta_Shares_This_Instant[Lot];
			}

			if (Total_Shares + Shares < 0 && Total_Shares + Shares > -0.1) {
				Shares = -Total_Shares;
			} else if (Total_Shares + Shares > 0 && Total_Shares + Shares < 0.0001) {	
				Shares = -Total_Shares;
			} else {
				// ok, shares as-is is fine
			}

            if (Security_Cost_Basis != 0) {
                Cost_Basis = Math.Round(entry_rec.Shares * Security_Cost_Basis / Security_Shares, 6);
            }
        }

        /// <summary>
        /// Withdrawn shares leave at the lot's average cost, using the tallies without this
        /// instant's deltas; an empty lot gives zero basis.
        /// </summary>
        private void Process_Security_Withdrawal(ref double Cost_Basis) {

			double Total_Shares = Get_Lot_Shares();

			if (Total_Shares != 0) {
				Cost_Basis = Math.Round(entry_rec.Shares * Get_Lot_Cost_Basis() / Total_Shares, 6);
			} else {
				Cost_Basis = 0;
            }
        }

        // Need to find which security this spun out generated to keep
		// account of lots that were touched.
		private void Process_Spin_Out(ref double Shares, ref double Cost_Basis) {
			// This is the old stuff we already keep track of in the database
			double Real_Shares = Get_Lot_Shares();
			double Real_Cost_Basis = Get_Lot_Cost_Basis();

			// This gives us the shares it spits out.
			cmd = club.DB.Cmd(" SELECT cso_cost_basis_fraction AS CostBasis,         cso_spunoff_security AS Security  FROM  " + club.DB.Prefix + "ICA_SPINOFF  WHERE (cso_club = @club) AND        (cso_transaction = @transaction)");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@transaction", entry_rec.Transaction);
			rdr = cmd.ExecuteReader();

			Hashtable new_lots = new Hashtable();
			while(rdr.Read()) {
				int Added_Security = (int) rdr["Security"];
				double Added_Lot_Fraction = (double) (decimal) rdr["CostBasis"];
				new_lots[Added_Security] = Added_Lot_Fraction;
			}
			rdr.Close();

			if (Real_Shares == 0) {
				// We don't know about this lot, so don't matter merger will process it.
				// We also don't need to spit it out because when the merger happens, the
				// security won't be there.
				entry_rec.Deleted = true;
				return ;
			}

			if (entry_rec.TransactionType == TAccount.MERGER) {
				Shares = -Real_Shares;
				Cost_Basis = - Real_Cost_Basis;
				// Set here but not read within this class.
				Merger_Seen = true;

                foreach(int added_sec in new_lots.Keys) {
					Ensure_Security_Is_Updated(added_sec, entry_rec.DateStamp);
				}
			} else {
				// Just security of company spun out.  Completely sold off and fracitons sold.
                Cost_Basis = 0;

                // However, cost basises are well spread of splitting of shares.  Just an array of
				// cost basises per document.
                foreach(int added_sec in new_lots.Keys) {
					double Fraction  = (double) new_lots[added_sec];
                
					if (Real_Shares != 0) {
						// Example: lot basis 1000 with fractions 0.2 and 0.1 removes 200 and 300,
						// for a total of -300.
						Cost_Basis = Cost_Basis - Math.Round(Real_Cost_Basis * Fraction, 6);
					}

					Ensure_Security_Is_Updated(added_sec, entry_rec.DateStamp);
				}
			}
		}
		
        /// <summary>
        /// Receiving side of a spinoff or merger. Once per transaction, Ratio is the received
        /// shares over the source security's shares held before this transaction (an earlier date,
        /// or the same date and a lower transaction id). Each lot then gets Ratio times the same
        /// lot's source shares, with the same carry-forward correction as Process_Split. It also
        /// takes the source lot's basis times CostBasisFraction.
        /// </summary>
        private void Process_Spin_In(ref double Shares, ref double Cost_Basis) {
			double source_shares = 0;
			double total_source_shares = 0;

            // We only summarize source security once per split.
            if ((LastTransactionSeen == 0) || (LastTransactionSeen != entry_rec.Transaction)) {
				LastTransactionSeen = entry_rec.Transaction;

				cmd = club.DB.Cmd(" SELECT SUM(csl_shares) AS Shares  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER                   WHERE (csl_security = @security_id) AND           (csl_club = @club_id) AND                   ((csl_date < @start_date) OR ((csl_date=@start_date) AND (csl_transaction<@transaction)))  ");
				club.DB.Param(cmd, "@security_id", entry_rec.SourceSecurity);
				club.DB.Param(cmd, "@club_id", club.ID);
				club.DB.Param(cmd, "@start_date", entry_rec.DateStamp);
				club.DB.Param(cmd, "@transaction", entry_rec.Transaction);

				rdr = cmd.ExecuteReader();
				while(rdr.Read()) {
					if (!rdr.IsDBNull(rdr.GetOrdinal("Shares"))) {
						total_source_shares = (double) (decimal) rdr["Shares"];
					}
				}
				rdr.Close();

				if (total_source_shares != 0) {
					Ratio = entry_rec.SharesReceived / total_source_shares;
				} else {
					Ratio = 0;
				}

				ActualSharesLeft = entry_rec.SharesReceived;
				FractionalSharesLeft = ActualSharesLeft;
			}

			cmd = club.DB.Cmd(" SELECT SUM(csl_shares) AS Shares,         SUM(csl_cost_basis) AS CostBasis  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER  WHERE (csl_security = @security_id) AND        (csl_club = @club_id) AND        ((csl_date < @start_date) OR ((csl_date=@start_date) AND (csl_transaction<@transaction))) AND        (csl_tax_lot = @lot)");
			club.DB.Param(cmd, "@security_id", entry_rec.SourceSecurity);
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@start_date", entry_rec.DateStamp);
			club.DB.Param(cmd, "@transaction", entry_rec.Transaction);
			club.DB.Param(cmd, "@lot", Lot);

			rdr = cmd.ExecuteReader();
			while(rdr.Read()) {
				if (!rdr.IsDBNull(rdr.GetOrdinal("Shares"))) {
					source_shares = (double) (decimal) rdr["Shares"];
				}
			
				if (!rdr.IsDBNull(rdr.GetOrdinal("CostBasis"))) {
					// Cost_Basis is replaced by the source lot's total basis here and scaled by
					// the fraction below; if the source lot has no earlier rows, the row's own
					// basis is what gets scaled. Example: source basis 1000 with fraction 0.2
					// gives 200.
					Cost_Basis = (double) (decimal) rdr["CostBasis"];
				}
			}
			rdr.Close();

			if (FractionalSharesLeft != 0) {
                double PartialSharesReceived;
                if (Ratio == 0) {
                    PartialSharesReceived = ActualSharesLeft;
                    Shares = ActualSharesLeft;
                } else {
                    PartialSharesReceived = Ratio * source_shares;
                    Shares = PartialSharesReceived * ActualSharesLeft / FractionalSharesLeft;
                }

                // Now round the shares to 6 decimal places.
                Shares = Math.Round(Shares, 6);

 				FractionalSharesLeft -= PartialSharesReceived;
				ActualSharesLeft -= Shares;
			} else {
				Shares = 0;
			}

			// Bug was detected here... cost basis didn't round to six decimal places for
			// fractional affect.
			Cost_Basis = Math.Round(Cost_Basis * entry_rec.CostBasisFraction, 6);
        }

        /// <summary>
        /// Dispatches the current row to its handler by TransactionType; types not listed keep the
        /// row's stored values, which the caller loads into New_Delta_* first. A spinoff or merger
        /// row for the spun-off security is the receiving side; any other row is the source side.
        /// </summary>
        private void Process_Entry() {

            if (entry_rec.TransactionType == TAccount.SPLIT) {
                Process_Split(out New_Delta_Shares);
            } else if (entry_rec.TransactionType == TAccount.CASHBACK_FOR_FRACTION) {
                Process_Fractional_Share_Sale();
            } else if ((entry_rec.TransactionType == TAccount.SPINOFF) ||
                        (entry_rec.TransactionType == TAccount.MERGER)) {
				if (entry_rec.Security == entry_rec.SpunOffSecurity) {
					Process_Spin_In(ref New_Delta_Shares, ref New_Delta_Cost_Basis);
				} else {
					Process_Spin_Out(ref New_Delta_Shares, ref New_Delta_Cost_Basis);
				}
			} else if (entry_rec.TransactionType == TAccount.RETURN_OF_CAPITAL) {
				Process_Dividend(out New_Delta_Cost_Basis, out New_Delta_Sale_Basis);
			} else if (entry_rec.TransactionType == TAccount.CHARGES_PAID) {
				Process_Charges(out New_Delta_Cost_Basis);
            } else if (entry_rec.TransactionType == TAccount.SELL_SECURITY && ! entry_rec.UseAverageCost) {
                Process_Sale(ref New_Delta_Cost_Basis, ref New_Delta_Shares);
            } else if (entry_rec.TransactionType == TAccount.SELL_SECURITY) {
                Process_Sale_Average_Cost(ref New_Delta_Cost_Basis, ref New_Delta_Shares);
            } else if (entry_rec.TransactionType == TAccount.CHARITY) {
                Process_Sale(ref New_Delta_Cost_Basis, ref New_Delta_Shares);
			} else if ((entry_rec.TransactionType == TAccount.WITHDRAWAL) ||
						(entry_rec.TransactionType == TAccount.WITHDRAWAL_PAYMENT)) {
				Process_Security_Withdrawal(ref New_Delta_Cost_Basis);
            }
        }

		/// <summary>
		/// Marks the row Updated when any recomputed value differs exactly from the stored one,
		/// then records the lot's new shares and basis as this transaction's contribution. Cashback
		/// rows are left out, so the fractional sale is based only on the shares the transaction
		/// created.
		/// </summary>
		private void Update_Entry() {
			if ((New_Delta_Cost_Basis != entry_rec.CostBasis) ||
				(New_Delta_Sale_Basis != entry_rec.SaleBasis) ||
					(New_Delta_Shares != entry_rec.Shares)) {

				entry_rec.CostBasis = New_Delta_Cost_Basis;
				entry_rec.SaleBasis = New_Delta_Sale_Basis;
				entry_rec.Shares = New_Delta_Shares;
				entry_rec.Updated = true;
			}

            // Fractional share ratios WILL BREAK without having this exception
            // in here... they need to be grouped by transaction before processed
            // because the values needed came from the SPLIT and SPINOUT bundle.
			if (entry_rec.TransactionType != TAccount.CASHBACK_FOR_FRACTION) {
				Transaction_Security_Shares += New_Delta_Shares;
				Transaction_Lot_Shares[Lot] = New_Delta_Shares;
				Transaction_Lot_Basis[Lot] = New_Delta_Cost_Basis;
			}
		}

		/// <summary>
		/// Adds the current row's deltas to the per-lot totals for this instant and clears the
		/// New_Delta_* fields, so callers must read them before calling. The Insert_Missing_*
		/// methods also rely on this clearing between lots.
		/// </summary>
		private void Update_Share_Cost_Instant() {
			if (Delta_Shares_This_Instant.ContainsKey(Lot)) {
				Delta_Shares_This_Instant[Lot] = (double) Delta_Shares_This_Instant[Lot] +
					New_Delta_Shares;
			} else {
				Delta_Shares_This_Instant[Lot] = New_Delta_Shares;
			}

			if (Delta_Cost_Basis_This_Instant.ContainsKey(Lot)) {
				Delta_Cost_Basis_This_Instant[Lot] = (double) Delta_Cost_Basis_This_Instant[Lot] +
					New_Delta_Cost_Basis;
			} else {
				Delta_Cost_Basis_This_Instant[Lot] = New_Delta_Cost_Basis;
			}

			New_Delta_Shares = 0;
			New_Delta_Cost_Basis = 0;
			New_Delta_Sale_Basis = 0;
		}

		/// <summary>
		/// Queues another security for recomputation from the given date; a security already queued
		/// keeps its existing date, and the security being processed is never re-queued.
		/// </summary>
		private void Ensure_Security_Is_Updated(int other_security_id, DateTime as_of_date) {
			if (!Securities_To_Update.ContainsKey(other_security_id)) {
				if (other_security_id != entry_rec.Security) {
					Securities_To_Update[other_security_id] = as_of_date;
				}
			}
		}

		/// <summary>
		/// Folds this instant's per-lot deltas into the lot tallies and into the security-wide
		/// totals used for average cost, then empties the instant tables. It also makes sure each
		/// touched lot has an entry in both tallies, so later lookups by lot find a value.
		/// </summary>
		private void Update_Tallies_From_Instant() {
			foreach(int th_lot in Delta_Shares_This_Instant.Keys) {
				// Update Shares
				if (Tax_Lot_Shares.ContainsKey(th_lot)) {
					Tax_Lot_Shares[th_lot] = 
						(double) Tax_Lot_Shares[th_lot] + (double) Delta_Shares_This_Instant[th_lot];
				} else {
					Tax_Lot_Shares[th_lot] = (double) Delta_Shares_This_Instant[th_lot];
				}

				Security_Shares += (double) Delta_Shares_This_Instant[th_lot];

				// Make sure this guy gets a cost basis entry
				if (!Tax_Lot_Cost_Basis.ContainsKey(th_lot)) {
					Tax_Lot_Cost_Basis[th_lot] = 0.0;
				}
			}
			Delta_Shares_This_Instant.Clear();

			foreach(int th_lot in Delta_Cost_Basis_This_Instant.Keys) {
				// Update Cost Basis
				if (Tax_Lot_Cost_Basis.ContainsKey(th_lot)) {
					Tax_Lot_Cost_Basis[th_lot] = 
						(double) Tax_Lot_Cost_Basis[th_lot] + (double) Delta_Cost_Basis_This_Instant[th_lot];
				} else {
					Tax_Lot_Cost_Basis[th_lot] = (double) Delta_Cost_Basis_This_Instant[th_lot];
				}

				Security_Cost_Basis += (double) Delta_Cost_Basis_This_Instant[th_lot];

				// Make sure this guy gets a share entry			
				if (!Tax_Lot_Shares.ContainsKey(th_lot)) {
					Tax_Lot_Shares[th_lot] = 0.0;
				}
			}
			Delta_Cost_Basis_This_Instant.Clear();
		}
 
		/// <summary>
		/// For each lot that held shares but had no row in this return-of-capital transaction,
		/// creates a row using the same split between cost basis and sale basis as
		/// Process_Dividend, and adds it to this instant's deltas. The 2004 through 2008
		/// share-fraction rule is applied without a type check because only return-of-capital
		/// transactions reach here.
		/// </summary>
		private void Insert_Missing_Dividend() {
			double Total_Income;
			double Total_Dis_Basis = 0;

			// Create an income entry for all the lots that were were
			// sold before this income statement came along.
		
			foreach(int dropped_lot in Lots_Untouched.Keys) {
				Lot = dropped_lot;

				if (entry_rec.DateStamp.Year >= 2004 && entry_rec.DateStamp.Year < 2009) {
					Total_Income = Math.Round(entry_rec.IncomeAmount * Get_Lot_Fraction_Shares(), 6);
				} else {
					Total_Income = Math.Round(entry_rec.IncomeAmount * Get_Lot_Fraction(), 6);
				}
			
				Total_Dis_Basis = Math.Max(0, Total_Income - Get_Lot_Cost_Basis());
				New_Delta_Cost_Basis = -(Total_Income - Total_Dis_Basis);

				entry_cur2.Add(new CEntry());
				CEntry ce = (CEntry) entry_cur2[entry_cur2.Count - 1];
				ce.Inserted = true;
				ce.Club = entry_rec.Club;
				ce.Security = entry_rec.Security;
				ce.Transaction = entry_rec.Transaction;
				ce.TransactionType = entry_rec.TransactionType;
				// Row type follows the same re-tagging that get_entry_cur applies on load, so the
				// inserted row reads back under the same dispatch.
				if (ce.TransactionType == TAccount.CASHBACK_FOR_FRACTION) {
					ce.Type = (int) SecurityEntryType.CashbackForFraction;
				} else if (ce.TransactionType == TAccount.RETURN_OF_CAPITAL) {
					ce.Type = (int) SecurityEntryType.ReturnOfCapital;
				}
				ce.TaxLot = Lot;
				ce.CostBasis = New_Delta_Cost_Basis;
				ce.SaleBasis = Total_Dis_Basis;
				ce.DateStamp = entry_rec.DateStamp;

				// Tally up this shares.
				Update_Share_Cost_Instant();
			}
		}

		/// <summary>
		/// Like Insert_Missing_Dividend but for charges; lots whose portion rounds to zero get no
		/// row, matching the deletion in Process_Charges.
		/// </summary>
		private void Insert_Missing_Charges() {
			double Total_Income = 0;

			// Create an income entry for all the lots that were were
			// sold before this income statement came along.
		
			foreach(int dropped_lot in Lots_Untouched.Keys) {
				Lot = dropped_lot;

				Total_Income = Math.Round(entry_rec.IncomeAmount * Get_Lot_Fraction_This_Year(), 6);

                if (Total_Income != 0) {
                    entry_cur2.Add(new CEntry());
                    CEntry ce = (CEntry) entry_cur2[entry_cur2.Count - 1];
				
                    ce.Inserted = true;
                    ce.Club = entry_rec.Club;
                    ce.Security = entry_rec.Security;
                    ce.Transaction = entry_rec.Transaction;
                    ce.TransactionType = entry_rec.TransactionType;
                    ce.Type = entry_rec.Type;
                    ce.TaxLot = Lot;
                    ce.CostBasis = Total_Income;
                    ce.DateStamp = entry_rec.DateStamp;

                    // Tally up this shares.
                    Update_Share_Cost_Instant();
                }
			}
		}

		/// <summary>
		/// Continues the split share distribution from Process_Split for lots with no row, using
		/// the Ratio and remaining counters left by the transaction's earlier rows. Each new lot
		/// amount is recorded in the transaction tallies so the following cashback rows can
		/// apportion the fraction to it.
		/// </summary>
		private void Insert_Missing_Split() {
			double Partial_Shares;

			// Create an income entry for all the lots that were were
			// sold before this income statement came along.
		
			foreach(int dropped_lot in Lots_Untouched.Keys) {
				Lot = dropped_lot;
				
				if (FractionalSharesLeft != 0) {
					Partial_Shares = Ratio * Get_Lot_Shares();

					New_Delta_Shares = Partial_Shares * ActualSharesLeft / FractionalSharesLeft;
					New_Delta_Shares = Math.Round(New_Delta_Shares, 6);

					FractionalSharesLeft -= Partial_Shares;
					ActualSharesLeft -= New_Delta_Shares;
				} else {
					New_Delta_Shares = 0;
				}

				Transaction_Security_Shares = New_Delta_Shares + Transaction_Security_Shares;
				Transaction_Lot_Shares[Lot] = New_Delta_Shares;
				Transaction_Lot_Basis[Lot] = 0.0;

				// Create split entry for this split.	
				entry_cur2.Add(new CEntry());
				CEntry ce = (CEntry) entry_cur2[entry_cur2.Count - 1];				
				
				ce.Inserted = true;
				ce.Club = entry_rec.Club;
				ce.Security = entry_rec.Security;
				ce.Transaction = entry_rec.Transaction;
				ce.TransactionType = entry_rec.TransactionType;
				ce.Type = entry_rec.Type;
				
				ce.TaxLot = Lot;
				// New_Delta_Cost_Basis is zero here, because Update_Share_Cost_Instant cleared it
				// before this method runs and after each inserted lot.
				ce.CostBasis = New_Delta_Cost_Basis;
				ce.Shares = New_Delta_Shares;
				ce.DateStamp = entry_rec.DateStamp;

				// Its cash-back row comes from Insert_Missing_Frac_Shares.

				// Tally up this shares.
				Update_Share_Cost_Instant();
			}
		}

		/// <summary>
		/// Creates the cashback-for-fraction rows for lots that got split or spin shares but no
		/// cashback row. The fraction is the fractional part of the absolute transaction total.
		/// Each lot's shares and sale proceeds are scaled by its part of Total_Transaction_Shares,
		/// and its cost basis is taken at its average cost including this instant. Example: total
		/// 150.4 and a lot holding 90 of it: ratio 0.6, so -0.24 shares.
		/// </summary>
		private void Insert_Missing_Frac_Shares() {
			double Fraction_Shares = 0;

            double Lot_Cost_Basis = 0;
			double Lot_Total_Shares = 0;

			// Create an income entry for all the lots that were were
			// sold before this income statement came along.
			foreach(int dropped_lot in Lots_Untouched.Keys) {
				Lot = dropped_lot;

				// Compute transaction fraction.
				Fraction_Shares = Math.Round(Math.Abs(Total_Transaction_Shares) -
										     Math.Floor(Math.Abs(Total_Transaction_Shares)), 6);
                
				if (Transaction_Lot_Shares.ContainsKey(Lot)) {
					Lot_Fraction_Ratio = ((double) Transaction_Lot_Shares[Lot]) / Total_Transaction_Shares;			
				} else {
                    Lot_Fraction_Ratio = 0;
				}
				
				// Apply remaining fraction to remaining share fraction.
				New_Delta_Shares = Math.Round((-Fraction_Shares) * Lot_Fraction_Ratio, 6);

				// Compute cost basis of this fractional sale.
				Lot_Cost_Basis = Get_Lot_Cost_Basis();
				if (Delta_Cost_Basis_This_Instant.ContainsKey(Lot)) {
					Lot_Cost_Basis = Lot_Cost_Basis + (double) Delta_Cost_Basis_This_Instant[Lot];
				}

				Lot_Total_Shares = Get_Lot_Shares();
				if (Delta_Shares_This_Instant.ContainsKey(Lot)) {
					Lot_Total_Shares = Lot_Total_Shares + (double) Delta_Shares_This_Instant[Lot];
				}

                New_Delta_Cost_Basis = Math.Round(New_Delta_Shares * Lot_Cost_Basis / Lot_Total_Shares, 6);

				entry_cur2.Add(new CEntry());
				CEntry ce = (CEntry) entry_cur2[entry_cur2.Count - 1];

				ce.Inserted = true;
				ce.Club = entry_rec.Club;
				ce.Security = entry_rec.Security;
				ce.Transaction = entry_rec.Transaction;
				ce.TransactionType = TAccount.CASHBACK_FOR_FRACTION;
				ce.Type = (int) SecurityEntryType.CashbackForFraction;
				ce.TaxLot = Lot;
				ce.CashAccount = entry_rec.CashAccount;
				ce.CostBasis = New_Delta_Cost_Basis;
				ce.SaleBasis = Math.Round(Cash_Rec_For_This_Sec * Lot_Fraction_Ratio, 6);
				ce.Shares = New_Delta_Shares;
				ce.DateStamp = entry_rec.DateStamp;

				// Tally up this shares.
				Update_Share_Cost_Instant();
			}
		}

		/// <summary>
		/// For each source lot with no row in a spinoff or merger, creates two rows under each
		/// receiving security: a spin row and a cashback row, both with zero shares and basis. It
		/// also creates one row for the source lot that removes the lot's basis times each
		/// fraction, and for a merger all of its shares.
		/// </summary>
		private void Insert_Missing_Spinout() {

            // Now get all the parts its spun out to
            double theory_cost_basis;
            double TotalCostBasis = 0;

            double CostBasis, LotBasisFraction;
            cmd = club.DB.Cmd(" SELECT cso_cost_basis_fraction AS CostBasis,         cso_spunoff_security AS Security  FROM  " + club.DB.Prefix + "ICA_SPINOFF  WHERE (cso_club = @club) AND        (cso_transaction = @transaction)");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@transaction", entry_rec.Transaction);
            rdr = cmd.ExecuteReader();

            Hashtable new_lots = new Hashtable();
            while(rdr.Read()) {
                int LotSecurity = (int) rdr["Security"];
                LotBasisFraction = (double) (decimal) rdr["CostBasis"];
                new_lots[LotSecurity] = LotBasisFraction;
            }
            rdr.Close();

			foreach(int dropped_lot in Lots_Untouched.Keys) {
				Lot = dropped_lot;

                // Create an income entry for all the lots that were were
                // sold before this income statement came along.
				theory_cost_basis = (double) Tax_Lot_Cost_Basis[Lot];
				TotalCostBasis = 0;

                // Spin outs that are reported for mergers spitout the total share basis too!
                // Not just the adjustments.
				if (entry_rec.TransactionType == TAccount.MERGER) {
					New_Delta_Shares = -Get_Lot_Shares();
				}

                foreach(int LotSecurity in new_lots.Keys) {
                    LotBasisFraction  = (double) new_lots[LotSecurity];
                    CostBasis = Math.Round(theory_cost_basis * LotBasisFraction, 6);
                    TotalCostBasis += CostBasis;

                    entry_cur2.Add(new CEntry());
                    CEntry ce = (CEntry) entry_cur2[entry_cur2.Count - 1];				
                
                    ce.Inserted = true;
                    ce.Club = entry_rec.Club;

                    // Create spinout entry.
                    ce.Security = LotSecurity;
                    ce.Transaction = entry_rec.Transaction;
                    ce.TransactionType = entry_rec.TransactionType;
                    ce.Type = entry_rec.Type;
                    ce.TaxLot = Lot;
                
                    ce.DateStamp = entry_rec.DateStamp;

                    // Create fractional entry.
                    entry_cur2.Add(new CEntry());
                    CEntry ce2 = (CEntry) entry_cur2[entry_cur2.Count - 1];				
    
                    ce2.Inserted = true;
                    ce2.Club = entry_rec.Club;

                    ce2.Security = LotSecurity;
                    ce2.Transaction = entry_rec.Transaction;
                    ce2.TransactionType = TAccount.CASHBACK_FOR_FRACTION;
                    ce2.Type = (int) SecurityEntryType.CashbackForFraction;
                    ce2.TaxLot = Lot;
                    ce2.DateStamp = entry_rec.DateStamp;					
                }

                New_Delta_Cost_Basis  = New_Delta_Cost_Basis - TotalCostBasis;
                
				entry_cur2.Add(new CEntry());
				CEntry ce3 = (CEntry) entry_cur2[entry_cur2.Count - 1];				
				
				ce3.Inserted = true;
				ce3.Club = entry_rec.Club;
				ce3.Security = entry_rec.Security;
				ce3.Transaction = entry_rec.Transaction;
				ce3.TransactionType = entry_rec.TransactionType;
				ce3.Type = entry_rec.Type;
				ce3.TaxLot = Lot;
				ce3.CostBasis = - TotalCostBasis;
				ce3.Shares = New_Delta_Shares;
				ce3.DateStamp = entry_rec.DateStamp;

				// Tally up this shares.
				Update_Share_Cost_Instant();
			}
		}

        /// <summary>
        /// Chooses the insert routine by the current row's type; on the receiving side of a spinoff
        /// or merger nothing is inserted.
        /// </summary>
        private void Insert_Missing_Entries() {
				
			if (entry_rec.TransactionType == TAccount.RETURN_OF_CAPITAL) {
				// Income
				Insert_Missing_Dividend();
			} else if (entry_rec.TransactionType == TAccount.CHARGES_PAID) {
				// Income
				Insert_Missing_Charges();
			} else if ((entry_rec.TransactionType == TAccount.SPINOFF) ||
						(entry_rec.TransactionType == TAccount.MERGER)) {
				if ((entry_rec.SourceSecurity == 0) ||
					(entry_rec.Security == entry_rec.SourceSecurity)) {
					// Source security,
					Insert_Missing_Spinout();
				} else {
					// Spun off security,
					// This security will get removed, nothing to do.
				}
			} else if (entry_rec.TransactionType == TAccount.SPLIT) {
				Insert_Missing_Split();
			} else if (entry_rec.TransactionType == TAccount.CASHBACK_FOR_FRACTION) {
				Insert_Missing_Frac_Shares();
			}
		}

        /// <summary>
        /// Recomputes without progress reporting.
        /// </summary>
        public void Security(int security_id, DateTime starting_from_date) {
            Security(security_id, starting_from_date, null);
        }

        /// <summary>
        /// Entry point. Queues one security, or every security of the club when security_id is 0,
        /// and processes the queue, earliest start date first. For each security it resets all
        /// tallies, seeds them from balances before the start date and replays the rows. It then
        /// persists updated, deleted and inserted rows before taking the next security, which
        /// spin-outs may have added.
        /// </summary>
        public void Security(int security_id, DateTime starting_from_date, IProgressHandler progressDialog) {
			CUtils.UpdateProgressDialog(progressDialog, "Running security ledger audit ...", 0.05);

			int this_security = security_id;
			DateTime start_date = starting_from_date;

			if (this_security == 0) {
				// For now, global behavior returns all entries.
				cmd = club.DB.Cmd(" SELECT csl_security as Security,         MIN(csl_date) AS FirstDate  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL  WHERE (csl_club = @club) AND        (csl_date >= '01/01/1970')  GROUP BY csl_security ");
				club.DB.Param(cmd, "@club", club.ID);

              	rdr = cmd.ExecuteReader();				
				while(rdr.Read()) {
					DateTime first_date =  (DateTime) rdr["FirstDate"];
                    int sec_id = (int) rdr["Security"];

                    if (start_date > first_date) {
                        first_date = start_date;
                    }

					Securities_To_Update[sec_id] = first_date;
				}
				rdr.Close();
			} else {
				Securities_To_Update[this_security] = start_date;
			}

			// All this is doing is reading tax free.  It was causing me problems when the heading
			// has not yet been read.  Remove.
			cmd = club.DB.Cmd(" SELECT cse_is_tax_free AS TaxFree    FROM " + club.DB.Prefix + "ICA_SECURITY                 WHERE (cse_club = @club) AND             (cse_id = @security_id)    ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@security_id", security_id);

			rdr = cmd.ExecuteReader();
			while(rdr.Read()) {
				bool tax_free = (bool) rdr["TaxFree"];
			}
			rdr.Close();
				
			// The issue in this component is that until date x, we might
			// have risen and fell on a lot.  If it didn't have subsequent income/split/spinout
			// transactions, we don't immediately see it.


			DateTime EndOfTime = new DateTime(3000, 1, 1);

			// Securities queued by Ensure_Security_Is_Updated during processing are picked up by
			// later passes of this loop.
			while(Securities_To_Update.Count > 0) {
				
				LastTransactionSeen = 0;
	
				// Get Starting_Date Current Security Status Forward.
				start_date = new DateTime(DateTime.Now.Year + 10, 1, 1);
				foreach(int sec in Securities_To_Update.Keys) {
					DateTime this_start = (DateTime) Securities_To_Update[sec];
					if (this_start < start_date) {
						this_security = sec;
						start_date = this_start;
					}
				}

				// The tallies for the whole security are reset for each security in this
				// loop.
				Securities_To_Update.Remove(this_security);
				Merger_Seen = false;
				Security_Cost_Basis = 0;
				Security_Shares = 0;

				Tax_Lot_Shares = new Hashtable();
				Tax_Lot_Cost_Basis = new Hashtable();
				Delta_Shares_This_Instant = new Hashtable();
				Delta_Cost_Basis_This_Instant = new Hashtable();

				Total_Transaction_Shares = 0;
				Transaction_Security_Shares = 0;
				Transaction_Lot_Shares = new Hashtable();
				Transaction_Lot_Basis = new Hashtable();
				Lots_Untouched = new Hashtable();

				// Get all the entries of this security after the Starting_Date, ordered
				// by lot ascending (the long way to process it).
				entry_cur = get_entry_cur(this_security, start_date);

				if (entry_cur.Count > 0) {
					// Get the first entry for this group.
					entry_rec = (CEntry) entry_cur[0];

					// First, get all the shares that were held prior to this time.
					cmd = club.DB.Cmd(" SELECT csl_tax_lot AS TaxLot,         SUM(csl_shares) AS Shares,         SUM(csl_cost_basis) AS CostBasis  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER  WHERE (csl_security = @security_id) AND        (csl_club = @club_id) AND        (csl_date < @start_date)  GROUP BY csl_tax_lot");
					club.DB.Param(cmd, "@security_id", this_security);
					club.DB.Param(cmd, "@club_id", club.ID);
					club.DB.Param(cmd, "@start_date", start_date);

					rdr = cmd.ExecuteReader();
					while(rdr.Read()) {
						// Load up the lot that needs tracking.
						int lot = (int) rdr["TaxLot"];

						// Load up what we already have going.
						double shares_have = (double) (decimal) rdr["CostBasis"];
						double shares_balance = (double) (decimal) rdr["Shares"];
				
						Tax_Lot_Cost_Basis[lot] = shares_have;
						Security_Cost_Basis += shares_have;
					
						Tax_Lot_Shares[lot] = shares_balance;
						Security_Shares += shares_balance;
					}
					rdr.Close();

					// Get a list of the lots untouched so far.
					Lots_Untouched.Clear();
					foreach(int this_lot in Tax_Lot_Shares.Keys) {
						Lots_Untouched[this_lot] = (double) Tax_Lot_Shares[this_lot];
					}
					
					// Progress advances every fifth of the rows; with fewer than five rows the
					// step is 0, the counter never equals it, and no progress is reported.
					int ten_percent = entry_cur.Count / 5;
					int count = 0;

					// Go Through Each Entry.
					for(int entry = 1; entry <= entry_cur.Count; ++entry) {

						count = count + 1;
						if (count == ten_percent) {
							CUtils.UpdateProgressDialog(progressDialog, 0.05);
							count = 0;
						}

						// Default Values will be overridden by specific routines.
						New_Delta_Shares = entry_rec.Shares;
						New_Delta_Cost_Basis = entry_rec.CostBasis;
						New_Delta_Sale_Basis = entry_rec.SaleBasis;
					
						// Load Lot This Entry Applies To
						Lot = entry_rec.TaxLot;

						// Compute cost basis/sale basis of this entry.
						Process_Entry();
                    
						// Report meanings.
						Update_Entry();
						Update_Share_Cost_Instant();

                        // Lot accounted for, reset its inserted bit.
                        if (Lots_Untouched.ContainsKey(Lot)) {
                            Lots_Untouched.Remove(Lot);
                        }

                        CEntry next_trans_rec;
                        if (entry != entry_cur.Count) {
                            next_trans_rec = (CEntry) entry_cur[entry];
                        } else {
                            // Make Up Fake EOF Prototype.
                            next_trans_rec = new CEntry();
                        }

                        // Finishing a transaction... or the whole entry block.
                        if ((entry_rec.TransactionType != next_trans_rec.TransactionType) ||
                            (entry_rec.Transaction != next_trans_rec.Transaction)) {

                            // Insert any missing lot entries.
                            if (Lots_Untouched.Count > 0) {
                                Insert_Missing_Entries();
                            }

                            // Transaction tallies live for one transaction only; a type change
                            // within the transaction keeps them for the cashback step.
                            if (entry_rec.Transaction != next_trans_rec.Transaction) {
                                // Summarize Transaction.
                                Transaction_Security_Shares = 0;
                                Transaction_Lot_Shares.Clear();
                                Transaction_Lot_Basis.Clear();
                            }

                            // Need to recompute income relationships 
                            // however, each income event is a separate
                            // computation.
                            if ((next_trans_rec.TransactionType == TAccount.SECURITY_INCOME) ||
                                (next_trans_rec.TransactionType == TAccount.DRIP_BUY) ||
                                (next_trans_rec.TransactionType == TAccount.SPLIT) ||
                                (next_trans_rec.TransactionType == TAccount.SPINOFF) ||
                                (next_trans_rec.TransactionType == TAccount.CHARGES_PAID) ||
                                (next_trans_rec.TransactionType == TAccount.MERGER)) {

                                // New Income Information, Compute cost of its effect.
                                Lots_Untouched.Clear();
                                foreach(int this_lot in Tax_Lot_Shares.Keys) { 
                                    double shares = (double) Tax_Lot_Shares[this_lot];
                                    if (shares != 0) {
                                        Lots_Untouched[this_lot] = shares;
                                    }
                                }

                                if (Lot != 0) {
                                    Lots_Untouched[Lot] = 1;
                                }

                            } else {
                                // When the same transaction moves into its cashback rows, the
                                // untouched set becomes the lots that received nonzero shares in
                                // this transaction. Their sum is the total that
                                // Insert_Missing_Frac_Shares divides by.
                                if ((entry_rec.Transaction == next_trans_rec.Transaction) &&
                                    (entry_rec.TransactionType != TAccount.CASHBACK_FOR_FRACTION) &&
                                    (next_trans_rec.TransactionType == TAccount.CASHBACK_FOR_FRACTION)) {

                                    First_Fractional_Share = true;
                                    Frac_Share_Trans_Type = entry_rec.TransactionType;

                                    Lots_Untouched.Clear();
                                    Total_Transaction_Shares = 0;
                                    foreach(int this_lot in Transaction_Lot_Shares.Keys) { 
                                        double shares = (double) Transaction_Lot_Shares[this_lot];
                                        if (shares != 0) {
                                            Lots_Untouched[this_lot] = shares;
                                            Total_Transaction_Shares += shares;
                                        }
                                    }
                                }
                            }
                        }

						// Update Delta Shares Count
						if ((entry_rec.DateStamp != next_trans_rec.DateStamp) ||
							(entry_rec.Transaction != next_trans_rec.Transaction) ||
							((next_trans_rec.TransactionType == TAccount.CASHBACK_FOR_FRACTION) &&
							(entry_rec.TransactionType != TAccount.CASHBACK_FOR_FRACTION))) {
							Update_Tallies_From_Instant();
						}

						// Load Next Entry
						if (entry != entry_cur.Count) {
							entry_rec = (CEntry) entry_cur[entry];
						}
					}
				
					// Apply any changes to the entries
					entry_cur.AddRange(entry_cur2);
					entry_cur2.Clear();
					foreach(CEntry ce in entry_cur) {
						if (ce.Updated) {
							cmd = club.DB.Cmd(" UPDATE " + club.DB.Prefix + "ICA_SECURITY_LEDGER  set    csl_cost_basis=@cost_basis, csl_sale_basis=@sale_basis, csl_shares=@shares  where  csl_club=@club_id and         csl_transaction=@transaction_id and         csl_security=@security_id and         csl_tax_lot=@tax_lot and         csl_type=" + ce.Type);
							club.DB.Param(cmd, "@cost_basis", new DecimalFormat(19, 6), (decimal) ce.CostBasis);
							club.DB.Param(cmd, "@sale_basis", new DecimalFormat(19, 6), (decimal) ce.SaleBasis);
							club.DB.Param(cmd, "@shares", new DecimalFormat(19, 6), (decimal) ce.Shares);
							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", ce.Transaction);
							club.DB.Param(cmd, "@security_id", ce.Security);
							club.DB.Param(cmd, "@tax_lot", new DecimalFormat(19, 6), ce.TaxLot);
							cmd.ExecuteNonQuery();
						}

						if (ce.Deleted) {
							cmd = club.DB.Cmd(" DELETE FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER  where  csl_club=@club_id and         csl_transaction=@transaction_id and         csl_security=@security_id and         csl_tax_lot=@tax_lot and         csl_type=" + ce.Type);
							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", ce.Transaction);
							club.DB.Param(cmd, "@security_id", ce.Security);
							club.DB.Param(cmd, "@tax_lot", new DecimalFormat(19, 6), ce.TaxLot);
							cmd.ExecuteNonQuery();
						}

						if (ce.Inserted) {
							// New rows are written through Main.InsertSecurityLedger with the
							// computed shares, cost basis and sale basis.
							Main.InsertSecurityLedger(club, ce.DateStamp, ce.Transaction, ce.Security, ce.TaxLot, ce.Type, ce.CashAccount, ce.Shares, ce.CostBasis, ce.SaleBasis);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Split and spin-in distribution state shared by Process_Split, Process_Spin_In and
		/// Insert_Missing_Split across the rows of one transaction: the ratio, then the rounded and
		/// ideal shares still to hand out.
		/// </summary>
		double Ratio = 0;
		double ActualSharesLeft = 0;
		double FractionalSharesLeft = 0;

		/// <summary>
		/// Cash back apportioned to the current security, computed on the first cashback row of a
		/// transaction and reused for its other lots and for inserted rows.
		/// </summary>
		double Cash_Rec_For_This_Sec = 0;
		/// <summary>
		/// Per-row results written by the Process_* and Insert_Missing_* methods and cleared by
		/// Update_Share_Cost_Instant.
		/// </summary>
		double New_Delta_Shares = 0;
		double New_Delta_Cost_Basis = 0;
		double New_Delta_Sale_Basis = 0;

		/// <summary>
		/// Armed in Security() when a transaction's cashback rows begin, and consumed by the first
		/// call to Process_Fractional_Share_Sale.
		/// </summary>
		bool First_Fractional_Share = false;
		int Frac_Share_Trans_Type = 0;

		/// <summary>
		/// Tax lot of the row being processed; the Get_Lot_* helpers and the Insert_Missing_* loops
		/// read and set it.
		/// </summary>
		int Lot = 0;

		/// <summary>
		/// Total_Transaction_Shares sums the nonzero lot shares recorded when cashback rows begin,
		/// while Transaction_Security_Shares is added to by each non-cashback row.
		/// </summary>
		double Total_Transaction_Shares = 0;
		double Transaction_Security_Shares = 0;
		double Lot_Fraction_Ratio = 0;
		
		/// <summary>
		/// Security-wide basis and shares, seeded from balances before the start date and grown by
		/// Update_Tallies_From_Instant; average-cost sales divide one by the other.
		/// </summary>
		double Security_Cost_Basis = 0;
		double Security_Shares = 0;
	}
}
