// $Id$

using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// Record security trades  (buys, sells, D and DC buys) for all account types?  (also called from TransactionRecorder for IRA/RRSP in UnitAccounting)
    /// 
    /// ( security sell also called from Security.DeleteSecurityLot, Security.ChangeSecurityLot)
    /// 
    /// 1,4  BUY (also called from TransactionRecorder for  IRA/RRSP in UnitAccounting)
    /// 3    DDIVIDEND_DCBUY
    /// 5    SELL  (also called from Security.DeleteSecurityLot, Security.ChangeSecurityLot)
    /// 
    /// Called by TInvestForm.  from set_Security method when changing security.call change transaction  with all the one parameter after ID(p.ID)
    /// </summary>
    public sealed class RecordTrade
    {
        private RecordTrade()	// we never instantiate it
        {
        }


        /// <summary>
        /// Convenience overloads for the seven-argument version below. A missing progress handler
        /// becomes null and a missing TransactionID becomes 0, which makes a new transaction row.
        /// </summary>
        public static int RecordChargesPaid(Club club, int security, double amount, DateTime date, string userRemarks)
        {
            return RecordChargesPaid(club, security, amount, date, userRemarks, null);
        }
        public static int RecordChargesPaid(Club club, int security, double amount, DateTime date, string userRemarks, IProgressHandler progressDialog)
        {
            return RecordChargesPaid(club, security, amount, date, userRemarks, 0, progressDialog);
        }
        public static int RecordChargesPaid(Club club, int security, double amount, DateTime date, string userRemarks, int TransactionID)
        {
            return RecordChargesPaid(club, security, amount, date, userRemarks, TransactionID, null);
        }

        /// <summary>
        /// Spreads a charges-paid amount over the security's tax lots opened since the last
        /// charges-paid entry of the same year, weighting each lot by its summed cost basis. It
        /// writes one income row and one ledger row per lot, and returns the transaction id, either
        /// the one passed in or a newly created one. Example: amount 100 with lots of basis 300 and
        /// 100 gives 75 and 25.
        /// </summary>
        public static int RecordChargesPaid(Club club, int security, double amount, DateTime date, string userRemarks, int TransactionID, IProgressHandler progressDialog)
        {
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

            IDbCommand cmd;
            DateTime prevChargesDate;
            // Finds the latest charges-paid transaction for this security between the first day of
            // date's year and date itself. Joining on club, id and date ties each ledger row to
            // its own transaction so that ctx_type can be filtered.
            cmd = club.DB.Cmd(" SELECT max(ctx_date) AS PrevChargesDate " +
                                            " FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL inner " +
                                            "    join " + club.DB.Prefix + "ICA_TRANSACTION T  " +
                                            "               on SL.csl_club=T.ctx_club AND " +
                                            "                  SL.csl_transaction=T.ctx_id AND " +
                                            "                  SL.csl_date=T.ctx_date " +
                                            " WHERE (csl_club = @club) " +
                                            "   and (csl_security = @security) " +
                                            "   and (csl_date <= @date) " +
                                            "   and (csl_date >= @dis_date) " +
                                            "   and (ctx_type = " + TAccount.CHARGES_PAID.ToString() + ") "
                );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@security", security);
            club.DB.Param(cmd, "@date", date);
            // @dis_date limits the search to the current calendar year, so an entry from an
            // earlier year never moves the cutoff.
            club.DB.Param(cmd, "@dis_date", new DateTime(date.Year, 1, 1));

            // Cutoff used when no charges-paid entry exists earlier this year: the last day of the
            // prior year, so every lot opened this year qualifies.
            prevChargesDate = new DateTime(date.Year - 1, 12, 31);
            using (IDataReader reader = cmd.ExecuteReader())
            {
                // MAX without GROUP BY still yields one row when nothing matches, holding NULL, so
                // the null check rather than Read() decides whether the default is replaced.
                if (reader.Read())
                {
                    if (!reader.IsDBNull(reader.GetOrdinal("PrevChargesDate")))
                    {
                        prevChargesDate = (DateTime)reader["PrevChargesDate"];
                    }
                }
            }

            // A transaction is begun, and later committed, only when none is open on club.DB.
            // Otherwise the rows join the caller's transaction and the caller commits.
            bool tranStarted = (club.DB.Tran == null);
            using (IDisposable idis = (tranStarted ? club.DB.BeginTran() : null))
            {
                /////////////////////////////	Transaction	///////////////////////////////////////
                if (TransactionID == 0)
                {
                    // A nonzero TransactionID arrives from ChangeChargesPaid re-entering an
                    // existing transaction, so no new transaction row is made for it.
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.CHARGES_PAID, userRemarks, date);
                }

                // The income row carries the full amount. It is written even when no lot qualifies
                // below, in which case no ledger row follows.
                Main.InsertIncome(	// it is done whether div_after_stock_charges==0 or 1
                    club,
                    TransactionID,
                    TAccount.DIST_DIVIDEND,
                    security,
                    0,
                    amount,
                    date,
                    date	// both dates are the same
                );
                /////////////////////////////	Action	///////////////////////////////////////////
                double currentLotSharesTotal = 0;	// i.e. before issuing charges_paid shares and CBs should not change
                // For each tax lot up to date, returns the summed cost basis and the earliest
                // ledger date; the earliest date marks when the lot was opened.
                cmd = club.DB.Cmd(" SELECT csl_tax_lot AS TaxLot, " +
                                               "	  SUM(csl_cost_basis) AS CostBasis, " +
                                               "       MIN(csl_date) as TaxDate  " +
                                               " FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL inner " +
                                               "  join " + club.DB.Prefix + "ICA_TRANSACTION T " +
                                               "   on " +
                                               "       SL.csl_club=T.ctx_club and " +
                                               "       SL.csl_transaction=T.ctx_id and " +
                                               "       SL.csl_date=T.ctx_date " +
                                               "WHERE (csl_club = @club) " +
                                               "   and (csl_security = @security) " +
                                               "   and (csl_date <= @date) " +
                                               "GROUP BY csl_tax_lot "
                );
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@security", security);
                club.DB.Param(cmd, "@date", date);

                // Maps tax lot number to summed cost basis, keeping only lots opened after the
                // cutoff whose basis is nonzero.
                Hashtable lots = new Hashtable();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A lot qualifies when its first ledger date is later than
                        // prevChargesDate. Lots opened on or before the last charges-paid date
                        // were covered by that entry.
                        DateTime td = (DateTime)reader["TaxDate"];
                        if (td.Year >= date.Year && !(td <= prevChargesDate))
                        {
                            int taxLot = (int)reader["TaxLot"];
                            double costBasis = 0;
                            if (!reader.IsDBNull(reader.GetOrdinal("CostBasis")))
                            {
                                // SUM comes back boxed as decimal, and unboxing must name that
                                // exact type before the value is converted to double.
                                costBasis = (double)(decimal)reader["CostBasis"];
                            }
                            // The running total is the weight base: each lot's part of amount is
                            // its basis divided by this sum.
                            currentLotSharesTotal += costBasis;

                            if (costBasis != 0)
                            {
                                lots.Add(taxLot, costBasis);
                            }
                        }
                    }
                }

                // count holds what is still unallocated, and the last lot enumerated takes all of
                // it. That way the lot amounts add up exactly to amount despite rounding to six
                // places. Example: 10 over three equal lots gives 3.333333, 3.333333 and 3.333334.
                double count = amount;
                int ct = 0;
                // Hashtable has no defined enumeration order, so which lot receives the remainder
                // depends on the table, not on lot number or date.
                foreach (int taxLot in lots.Keys)
                {
                    ct++;
                    double shares = (double)lots[taxLot];
                    // When the weights sum to zero, no ledger row is written for any lot and the
                    // amount appears only in the income row.
                    if (shares != 0 && currentLotSharesTotal != 0)
                    {
                        // x is this lot's weighted share rounded to six places. ct counts the lots
                        // visited so the last one can be recognised.
                        double x = Math.Round(amount * (shares / currentLotSharesTotal), 6);
                        if (ct == lots.Keys.Count) x = count;	// put remainder in last lot
                        count -= x;
                        // x goes in the argument position where RecordBuy passes cost, so each
                        // lot's basis grows by its part of the charges while its share count is
                        // passed as 0.
                        Main.InsertSecurityLedger(
                            club,
                            date,
                            TransactionID,
                            security,
                            taxLot,
                            0,
                            0,
                            0,	// shares is lower for charges paid. we know that. we just donot touch shares explicitly here.
                            x,
                            0
                        );
                    }
                }

                // Runs after every row of this transaction is written and before the commit, so it
                // works within the same database transaction.
                new AccountingUpdate(club).Security(security, date, progressDialog);

                /////////////////////////////	Closing	///////////////////////////////////////////
                if (tranStarted) club.DB.CommitTran();
                return TransactionID;
            }
        }
        /// <summary>
        /// Called by TTransForm.cs
        /// </summary>
        public static bool ChangeChargesPaid(Club club, int security, double amount, DateTime date, string userRemarks, int transaction)

        {
            return ChangeChargesPaid(club, security, amount, date, userRemarks, transaction, null);

        }
        /// <summary>
        /// Rewrites an existing charges-paid transaction under the same id. It updates the header,
        /// removes the income and security-ledger rows that RecordChargesPaid writes, then records
        /// it again. No trade or cash rows are deleted because RecordChargesPaid writes none.
        /// </summary>
        public static bool ChangeChargesPaid(Club club, int security, double amount, DateTime date, string userRemarks, int transaction, IProgressHandler progressDialog)
        {
            using (club.DB.BeginTran())
            {
                Main.UpdateAccountTransaction(club, TAccount.CHARGES_PAID, userRemarks, date, transaction);
                // Deletion must come before the re-record. Otherwise the old per-lot rows would be
                // summed into the lot bases again, and the cutoff query could find this
                // transaction's own earlier entry.
                Main.DeleteIncome(club, transaction);
                Main.DeleteSecurityLedger(club, transaction);
                // TransactionID is nonzero here, so RecordChargesPaid reuses it and leaves the
                // commit to the line below.
                RecordChargesPaid(club, security, amount, date, userRemarks, transaction, progressDialog); // basically re-enter the transaction
                club.DB.CommitTran();
                return true;
            }
        }



        public static int RecordDripBuy(Club club, int security, double amount, int type, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, DateTime exdivdate)
        {
            return RecordDripBuy(club, security, amount, type, date, userRemarks, shares, commission, serviceCharge, exdivdate, null);
        }
        public static int RecordDripBuy(Club club, int security, double amount, int type, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, DateTime exdivdate, IProgressHandler progressDialog)
        {
            return RecordDripBuy(club, security, amount, type, date, userRemarks, shares, commission, serviceCharge, exdivdate, 0, progressDialog);
        }
        public static int RecordDripBuy(Club club, int security, double amount, int type, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, DateTime exdivdate, int TransactionID)
        {
            return RecordDripBuy(club, security, amount, type, date, userRemarks, shares, commission, serviceCharge, exdivdate, TransactionID, null);
        }
        /// <summary>
        /// Records a dividend reinvestment: a trade row, an income row for the distribution, and a
        /// new tax lot holding the bought shares at cost. For return-of-capital distributions it
        /// first adds a row for every lot still holding shares. No cash ledger row is written,
        /// unlike RecordBuy.
        /// </summary>
        public static int RecordDripBuy(Club club, int security, double amount, int type, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, DateTime exdivdate, int TransactionID, IProgressHandler progressDialog)
        {
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

            bool tranStarted = (club.DB.Tran == null);
            using (IDisposable idis = (tranStarted ? club.DB.BeginTran() : null))
            {
                /////////////////////////////	Transaction	///////////////////////////////////////
                if (TransactionID == 0)
                {
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.DRIP_BUY, userRemarks, date);
                }

                // Cost basis always includes commission, but includes the service charge only for
                // dates after the fixed cutoff. Example: amount 50, commission 1 and service
                // charge 0.5 give 51.5 after the cutoff and 51 on or before it.
                double cost = amount + commission;
                if (date > new DateTime(2001, 1, 1))
                    cost += serviceCharge;

                Main.InsertTrade(
                    club,
                    TransactionID,
                    amount,
                    shares,
                    commission,
                    serviceCharge,
                    false,
                    false,	// ?18 is one if DCBuys for Wisconsin
                    date
                );

                // The income amount always includes the service charge whatever the date, so for
                // older dates it exceeds the lot's cost by that charge. exdivdate is passed as the
                // earned date and date as the paid date.
                Main.InsertIncome(
                    club,
                    TransactionID,
                    type,
                    security,
                    0,          //	0 factor
                    amount + commission + serviceCharge,
                    exdivdate,	// exDividendDate = earned of dripbuy
                    date	// paid of dripbuy
                );

                /////////////////////////////	Action	///////////////////////////////////////////
                // set remaining shares to zero if dist_type is returnOfCap
                if (type == TAccount.DIST_RETURN_OF_CAPITAL)
                {
                    IDbCommand cmd;
                    // Gives summed shares per lot up to date. Unlike the charges-paid query, this
                    // one has no join to the transaction table, so every ledger row of the
                    // security counts.
                    cmd = club.DB.Cmd("SELECT csl_tax_lot AS TaxLot, SUM(csl_shares) AS Shares " +
                                                     " FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
                                                     " WHERE (csl_club = @club) " +
                                                     "   AND (csl_security = @security) " +
                                                     "   AND (csl_date <= @date) " +
                                                     " GROUP BY csl_tax_lot "
                    );
                    club.DB.Param(cmd, "@club", club.ID);
                    club.DB.Param(cmd, "@security", security);
                    club.DB.Param(cmd, "@date", date);

                    // Only lots with a nonzero share sum are kept, so lots already emptied get no
                    // row.
                    Hashtable lots = new Hashtable();
                    using (IDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            int taxLot = (int)reader["TaxLot"];

                            double shareCt = 0;
                            if (!reader.IsDBNull(reader.GetOrdinal("Shares")))
                            {
                                shareCt = (double)(decimal)reader["Shares"];
                            }

                            if (shareCt != 0)
                                lots.Add(taxLot, shareCt);
                        }
                    }

                    foreach (int taxLot in lots.Keys)
                    {
                        double shares1 = (double)lots[taxLot];
                        if (shares1 != 0)
                        {
                            // Each held lot gets a row with 2 in the sixth argument and zero in
                            // every amount. The new lot created below comes after this loop and is
                            // not part of it.
                            Main.InsertSecurityLedger(
                                club,
                                date,
                                TransactionID,
                                security,
                                taxLot,
                                2,
                                0,
                                0,
                                0,
                                0
                            );
                        }
                    }
                }

                // A DRIP buy always opens a new tax lot. ChangeDripBuy re-records through here
                // too, so an edited DRIP buy gets a fresh lot number.
                int newTaxLot = Main.CreateTaxLot(club);
                Main.InsertSecurityLedger(
                    club,
                    date,
                    TransactionID,
                    security,
                    newTaxLot,
                    0,
                    0,
                    shares,
                    cost,
                    0
                );

                // Both refreshes run after all rows are written and before the commit, as in
                // RecordBuy and RecordSell. RecordChargesPaid calls only the first.
                new AccountingUpdate(club).Security(security, date, progressDialog);
                new Valuations(club).Update_Unit_Ledger(date, progressDialog);	// update unit ledger

                /////////////////////////////	Closing	///////////////////////////////////////////
                if (tranStarted) club.DB.CommitTran();
                return TransactionID;
            }
        }
        public static bool ChangeDripBuy(Club club, int security, double amount, int type, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, DateTime exdivdate, int transaction)
        {
            return ChangeDripBuy(club, security, amount, type, date, userRemarks, shares, commission, serviceCharge, exdivdate, transaction, null);
        }

        /// <summary>
        /// Called by TTransForm.cs
        /// </summary>
        public static bool ChangeDripBuy(Club club, int security, double amount, int type, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, DateTime exdivdate, int transaction, IProgressHandler progressDialog)
        {
            // Removes the income, security-ledger and trade rows, the three kinds RecordDripBuy
            // writes, then re-records under the same transaction id inside this transaction.
            using (club.DB.BeginTran())
            {
                Main.UpdateAccountTransaction(club, TAccount.DRIP_BUY, userRemarks, date, transaction);
                Main.DeleteIncome(club, transaction);
                Main.DeleteSecurityLedger(club, transaction);
                Main.DeleteTrade(club, transaction);
                RecordDripBuy(club, security, amount, type, date, userRemarks, shares, commission, serviceCharge, exdivdate, transaction, progressDialog); // basically re-enter the transaction
                club.DB.CommitTran();
                return true;
            }
        }

        public static int RecordBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount)
        {
            return RecordBuy(club, security, price, date, userRemarks, shares, commission, serviceCharge, cashAccount, 0);
        }
        public static int RecordBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount, IProgressHandler progressDialog)
        {
            return RecordBuy(club, security, price, date, userRemarks, shares, commission, serviceCharge, cashAccount, 0, 0, progressDialog);
        }
        public static int RecordBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount, int TransactionID)
        {
            return RecordBuy(club, security, price, date, userRemarks, shares, commission, serviceCharge, cashAccount, TransactionID, 0, null);
        }
        public static int RecordBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount, int TransactionID, int taxLot)
        {
            return RecordBuy(club, security, price, date, userRemarks, shares, commission, serviceCharge, cashAccount, TransactionID, taxLot, null);
        }

        /// <summary>
        /// Records a purchase: a trade row, a cash row drawing on cashAccount, and a ledger row
        /// adding shares at cost to a new lot (taxLot 0) or to the given lot. price is used as the
        /// total paid. It fills the trade slot where RecordSell passes price * totalShares, and
        /// reaches cash without being multiplied by shares.
        /// </summary>
        public static int RecordBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount, int TransactionID, int taxLot, IProgressHandler progressDialog)
        {
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

            bool tranStarted = (club.DB.Tran == null);
            using (IDisposable idis = (tranStarted ? club.DB.BeginTran() : null))
            {
                CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);
                /////////////////////////////	Transaction	///////////////////////////////////////
                if (TransactionID == 0)
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.BUY_SECURITY, userRemarks, date);

                // Same cutoff rule as RecordDripBuy. Example: price 1000, commission 10 and
                // service charge 5 give cost 1015 after the cutoff and 1010 before it.
                double cost = price + commission;
                if (date > new DateTime(2001, 1, 1))
                    cost += serviceCharge;

                Main.InsertTrade(
                    club,
                    TransactionID,
                    price,
                    shares,
                    commission,
                    serviceCharge,
                    false,
                    false,	// ?18 is one if DCBuys for Wisconsin
                    date
                );

                // Cash drops by the full outlay including the service charge regardless of date,
                // so in the example the cash row is -1015 either way.
                Main.InsertCashLedger(
                    club,
                    cashAccount,
                    TransactionID,
                    date,
                    -(price + commission + serviceCharge)	// cash remains with club not charges.
                );

                /////////////////////////////	Action	///////////////////////////////////////////
                int newTaxLot = taxLot == 0 ? Main.CreateTaxLot(club) : taxLot;
                // ChangeBuy passes the lot the transaction already used, so it is kept. This row
                // also stores cashAccount, where RecordDripBuy passes 0 in that position.
                Main.InsertSecurityLedger(
                    club,
                    date,
                    TransactionID,
                    security,
                    newTaxLot,
                    0,
                    cashAccount,
                    shares,
                    cost,
                    0
                );
                new AccountingUpdate(club).Security(security, date, progressDialog);
                new Valuations(club).Update_Unit_Ledger(date, progressDialog);	// update unit ledger

                CUtils.UpdateProgressDialog(progressDialog, "Done ...", 1.0);

                /////////////////////////////	Closing	///////////////////////////////////////////
                if (tranStarted) club.DB.CommitTran();

                return TransactionID;
            }
        }



        /// <summary>
        /// Called by TTransForm.cs
        /// </summary>
        public static bool ChangeBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount, int transaction)
        {
            return ChangeBuy(club, security, price, date, userRemarks, shares, commission, serviceCharge, cashAccount, transaction, null);
        }
        /// <summary>
        /// Replaces an existing buy under the same id: the header is updated, the cash, ledger and
        /// trade rows are removed, and the buy is recorded again.
        /// </summary>
        public static bool ChangeBuy(Club club, int security, double price, DateTime date, string userRemarks, double shares, double commission, double serviceCharge, int cashAccount, int transaction, IProgressHandler progressDialog)
        {
            using (IDisposable idis = club.DB.BeginTran())
            {
                // The lot is read before DeleteSecurityLedger removes this transaction's rows. It
                // is then handed to RecordBuy so the edited buy keeps its lot number instead of
                // getting a new one.
                int taxLot = Main.GetTaxLotFromSecLedger(club, transaction);

                Main.UpdateAccountTransaction(club, TAccount.BUY_SECURITY, userRemarks, date, transaction);
                Main.DeleteCashLedger(club, transaction);
                Main.DeleteSecurityLedger(club, transaction);
                Main.DeleteTrade(club, transaction);
                RecordBuy(club, security, price, date, userRemarks, shares, commission, serviceCharge, cashAccount, transaction, taxLot, progressDialog); // basically re-enter the transaction
                club.DB.CommitTran();
                return true;
            }
        }


        // called from Security.DeleteSecurityLot, Security.ChangeSecurityLot
        public static int RecordSell(
            Club club,
            int security,
            double price,
            DateTime date,
            string userRemarks,
            double commission,
            Hashtable lots,
            int cashAccount,
            bool averageCost)
        {
            return RecordSell(club, security, price, date, userRemarks, commission, lots, cashAccount, averageCost, null);
        }
        /// <summary>
        /// called from Security.DeleteSecurityLot, Security.ChangeSecurityLot  and RecordTrade.ChangeSell 
        /// </summary>
        public static int RecordSell(
            Club club,
            int security,
            double price,
            DateTime date,
            string userRemarks,
            double commission,
            Hashtable lots,
            int cashAccount,
            bool averageCost,
            IProgressHandler progressDialog)
        {
            return RecordSell(
                club,
                security,
                price,
                date,
                userRemarks,
                commission,
                lots,
                cashAccount,
                averageCost,
                0,	// transactionID			
                progressDialog
            );
        }
        /// <summary>
        /// Overloads that default the transaction id to 0 (new transaction) and the progress
        /// handler to null.
        /// </summary>
        public static int RecordSell(
                Club club,
                int security,
                double price,
                DateTime date,
                string userRemarks,
                double commission,
                Hashtable lots,
                int cashAccount,
                bool averageCost,
                int TransactionID)
        {
            return RecordSell(club, security, price, date, userRemarks, commission,
                lots, cashAccount, averageCost, TransactionID, null);
        }
        /// <summary>
        /// Records a sale spread over lots, which maps tax lot number to shares sold. It writes one
        /// trade row for the whole sale, one cash row with net proceeds, and per lot a ledger row
        /// reducing shares and carrying that lot's part of the proceeds.
        /// </summary>
        public static int RecordSell(
            Club club,
            int security,
            double price,
            DateTime date,
            string userRemarks,
            double commission,
            Hashtable lots,
            int cashAccount,
            bool averageCost,
            int TransactionID,
            IProgressHandler progressDialog)
        {
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

            // Same transaction rule as the other Record methods: begin and commit only when none
            // is open on club.DB.
            bool tranStarted = (club.DB.Tran == null);
            using (IDisposable idis = (tranStarted ? club.DB.BeginTran() : null))
            {
                /////////////////////////////	TransactionID	///////////////////////////////////////
                if (TransactionID == 0)
                {
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.SELL_SECURITY, userRemarks, date);
                }

                // avgCost is total basis over total shares held as of date. It stays 0 when
                // averageCost is false or no shares are held. Example: 100 shares with basis 1500
                // give 15.
                double avgCost = 0;
                if (averageCost)
                {
                    double shares = 0;
                    double cost = 0;
                    Security.GetSharesAndBasis(club, security, 0, date, ref shares, ref cost);
                    if (shares != 0)
                        avgCost = cost / shares;
                }

                // adjust last lot if rounded shares diff from shares
                double totalShares = 0;
                int lastLot = -1;
                // lastLot ends as whichever key enumerates last. With an empty table it stays -1
                // and totalShares stays 0; that passes the rounding test unchanged and leads to a
                // cash row of -commission and no ledger rows.
                foreach (int taxLot in lots.Keys)
                {
                    totalShares += (double)lots[taxLot];
                    lastLot = taxLot;
                }

                // Digits past the sixth decimal are moved onto the last lot so the lots sum to a
                // six-place total. Example: lots 10.0000004 and 5 total 15.0000004, so adj is
                // -0.0000004 added to the last lot. This writes into the caller's Hashtable, while
                // totalShares keeps the unrounded sum.
                if (totalShares != Math.Round(totalShares, 6))
                {
                    double adj = Math.Round(totalShares, 6) - totalShares;
                    lots[lastLot] = (double)lots[lastLot] + adj;
                }

                // price is per share here. Example: price 20, 40 shares and commission 8 give
                // netPay 792, the amount of the cash row.
                double netPay = price * totalShares - commission;

                // averageCost is stored with the trade; both buy methods pass false in that
                // position.
                Main.InsertTrade(	// rounding causes one more digit, six now
                    club,
                    TransactionID,
                    price * totalShares,
                    totalShares,
                    commission,
                    0,
                    averageCost,
                    false,	// ?18 is one if DCBuys for Wisconsin
                    date
                );

                Main.InsertCashLedger(
                    club,
                    cashAccount,
                    TransactionID,
                    date,
                    netPay
                );

                /////////////////////////////	Action	///////////////////////////////////////////
                foreach (int taxLot in lots.Keys)
                {
                    // Lots with zero shares get no ledger row, and each remaining amount is
                    // rounded to eight places before it is written.
                    double toSellShares = (double)lots[taxLot];
                    if (toSellShares != 0)
                    {
                        toSellShares = Math.Round(toSellShares, 8);
                        // Proceeds are split by share count. In the example, a 30-share lot gets
                        // 792*30/40 = 594 and a 10-share lot gets 198; with average cost 15, their
                        // basis entries are -450 and -150.
                        Main.InsertSecurityLedger(
                            club,
                            date,
                            TransactionID,
                            security,
                            taxLot,
                            0,
                            cashAccount,
                            -toSellShares,	// total shares decreasing here
                            (avgCost != 0) ? (-(avgCost * toSellShares)) : 0,
                            netPay * toSellShares / totalShares
                        );
                    }
                }

                new AccountingUpdate(club).Security(security, date, progressDialog);
                new Valuations(club).Update_Unit_Ledger(date, progressDialog);	// update unit ledger

                /////////////////////////////	Closing	///////////////////////////////////////////
                if (tranStarted) club.DB.CommitTran();
                return TransactionID;
            }
        }
        /// <summary>
        ///	Called by TTransForm.cs
        /// </summary>
        public static bool ChangeSell(
            Club club,
            int security,
            double price,
            DateTime date,
            string userRemarks,
            double commission,
            Hashtable lots,
            int cashAccount,
            bool averageCost,
            int transaction)
        {
            return ChangeSell(club, security, price, date, userRemarks, commission, lots, cashAccount, averageCost, transaction, null);
        }
        /// <summary>
        /// Replaces an existing sell under the same id: cash, ledger and trade rows are removed and
        /// re-recorded from the new lots. RecordSell's rounding step may alter the passed lots
        /// table.
        /// </summary>
        public static bool ChangeSell(
            Club club,
            int security,
            double price,
            DateTime date,
            string userRemarks,
            double commission,
            Hashtable lots,
            int cashAccount,
            bool averageCost,
            int transaction,
            IProgressHandler progressDialog)
        {
            using (club.DB.BeginTran())
            {
                Main.UpdateAccountTransaction(club, TAccount.SELL_SECURITY, userRemarks, date, transaction);
                Main.DeleteCashLedger(club, transaction);
                Main.DeleteSecurityLedger(club, transaction);
                Main.DeleteTrade(club, transaction);
                RecordSell(club, security, price, date, userRemarks, commission, lots, cashAccount, averageCost, transaction, progressDialog);
                club.DB.CommitTran();
                return true;
            }
        }
    }
}
