/*
 * Records and rewrites club member deposits and withdrawals as rows in several ledgers: account
 * transaction, unit, cash, petty cash, security, liability, withdrawal and remarks. Each Record or
 * Change method either joins a database transaction already open on club.DB or opens one itself
 * and commits it. This lets a Change method delete a transaction's rows and then call the matching
 * Record method with the same ID, all inside one transaction. Overloads fill in defaults: a
 * transaction ID of 0, which asks for a new account transaction, auditing on, and no progress
 * handler. Withdrawals and announcements then redistribute the year and refresh the unit ledger
 * valuation.
 */
namespace JalmeTro.ClubAccounting {
using System;
using System.Data.SqlClient;
using System.Collections;

using JalmeTro.Util;
using JalmeTro.Testing;

/// <summary>
/// Holds only static members; the private constructor keeps it from being instantiated.
/// </summary>
public sealed class MemberTransactions {

    /// <summary>
    /// Codes 0 and 1 for a partial and a full withdrawal.
    /// </summary>
    public static int PARTIAL_WITHDRAWAL = 0, FULL_WITHDRAWAL = 1;

    MemberTransactions() {}

    /// <summary>
    /// Passes TransactionID 0, so the full overload creates a new account transaction.
    /// </summary>
    public static int RecordDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks) {
        return RecordDeposit(club, date, account, type, memberDeposits, memberRemarks, userRemarks, 0);
    }
    public static int RecordDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks, int TransactionID) {
        return RecordDeposit(club, date, account, type, memberDeposits, memberRemarks, userRemarks, TransactionID, true);
    }
    public static int RecordDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks, int TransactionID, bool runAudit) {
        return RecordDeposit(club, date, account, type, memberDeposits, memberRemarks, userRemarks, TransactionID, runAudit, null);
    }

    /// <summary>
    /// Writes one deposit transaction and returns its ID. With TransactionID 0 a new account
    /// transaction is created; otherwise rows are added under the given ID, which is how
    /// ChangeDeposit reuses an existing one. memberDeposits maps int member IDs to boxed doubles,
    /// and memberRemarks maps member IDs to remark objects.
    /// </summary>
    public static int RecordDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks, int TransactionID, bool runAudit, IProgressHandler progressDialog) {
        // If no transaction is open, one is begun here and committed below; otherwise the caller's
        // transaction is joined and the commit is left to the caller. using accepts null, so the
        // joined case disposes nothing. If an exception escapes first, the transaction begun here
        // is disposed without a commit.
        bool isCheckedSession = club.DB.Tran == null;
        using (isCheckedSession ? club.DB.BeginTran() : null) {
            // account
            if (TransactionID == 0)
                TransactionID = Main.CreateAccountTransaction(club, type, userRemarks, date);

            // The sum over all members is posted as a single cash ledger row, not one row per
            // member.
            double total = 0; 

            // Each value must be a boxed double, or the cast throws. For example {7: 50.0, 9:
            // 25.0} gives a total of 75.0. An empty table writes no member rows but still writes a
            // cash ledger row of 0.
            foreach (int member in memberDeposits.Keys) {
                total = total + (double)memberDeposits[member];

                // unit ledger (units = 0 as we run audit  later on)
                // If it is not petty cash deposit, then we should
                // insert into UnitLedger table, otherwise, we
                // insert into PettyCashDeposit table without
                // calculating unshared unit.

                if (type != TAccount.DEPOSIT_PETTY_CASH) {
                    // Units are written as 0 and filled in later by the audit. The last argument
                    // is false only for member fees.
                    Main.InsertUnitLedger(club, date, TransactionID, member, account, (double)memberDeposits[member], 0, type == TAccount.MEMBER_FEE ? false : true);
                } else {
                    // Petty cash deposits skip the unit ledger entirely, so they carry no units.
                    Main.InsertPettyCashDeposit(club, TransactionID, member, (double)memberDeposits[member], date);
                }

                // Remarks are written only for members that also have a deposit; remarks for any
                // other member are ignored.
                if (memberRemarks.ContainsKey(member)) {
                    Main.InsertIndividualRemarks(club, TransactionID, date, memberRemarks[member].ToString(), member);
                }
            }

            // cash ledger
            Main.InsertCashLedger(club, account, TransactionID, date, total);

            // update unit ledger
            if (runAudit) {
                // Recomputes the units of ledger rows from this date on; with runAudit false they
                // stay at 0 until some later update.
                new Valuations(club).Update_Unit_Ledger(date, true, progressDialog);
            }

            if (isCheckedSession) {
                club.DB.CommitTran();
            }

            // Returns the ID that was either passed in or newly created.
            return TransactionID;
        }
    }

    public static bool ChangeDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks, int transaction) {
        return ChangeDeposit(club, date, account, type, memberDeposits, memberRemarks, userRemarks, transaction, true);
    }

    public static bool ChangeDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks, int transaction, bool runAudit) {
        return ChangeDeposit(club, date, account, type, memberDeposits, memberRemarks, userRemarks, transaction, runAudit, null);
    }

    /// <summary>
    /// Rewrites an existing deposit in place: it updates the header, deletes every row kind
    /// RecordDeposit can write for this ID, then records again under the same ID. Because a
    /// transaction is open by then, RecordDeposit joins it and does not commit. The method returns
    /// true whenever it completes; failures surface as exceptions.
    /// </summary>
    public static bool ChangeDeposit(Club club, DateTime date, int account, int type, Hashtable memberDeposits, Hashtable memberRemarks, string userRemarks, int transaction, bool runAudit, IProgressHandler progressDialog) {
        bool isChecked = club.DB.Tran == null;
            using (isChecked ? club.DB.BeginTran() : null) {
                Main.UpdateAccountTransaction(club, type, userRemarks, date, transaction);
                Main.DeleteUnitLedger(club, transaction);
                Main.DeleteCashLedger(club, transaction);
                // Petty cash rows are deleted whatever the new type is, so a change can move a
                // deposit into or out of petty cash.
                Main.DeletePettyCashDeposit(club, transaction);
                Main.DeleteIndividualRemarks(club, transaction);
                // A non-zero ID keeps RecordDeposit from creating a second account transaction.
                RecordDeposit(club, date, account, type, memberDeposits, memberRemarks, userRemarks, transaction, runAudit, progressDialog);
                if (isChecked) {
                    club.DB.CommitTran();
                }
                return true;
            }
    }

    /// <summary>
    /// Removes one member's share from a stored deposit and rewrites the rest. It always begins its
    /// own transaction, so ChangeDeposit joins it and the commit happens here. Removing a member
    /// that is not in the table changes nothing. The member's remark stays in table2, but
    /// RecordDeposit drops it because that member no longer has a deposit.
    /// </summary>
    public static bool DeleteIndividualDeposit(Club club, int transaction, int member, bool runAudit) {
        using (club.DB.BeginTran()) {
            Transaction txn = Transaction.Describe(club, transaction);
            txn.table.Remove(member);
            // Described values are passed straight back, so only the removed member's rows differ
            // after the rewrite.
            ChangeDeposit(club, txn.Date, txn.AccountID, txn.TransactionType, txn.table, txn.table2, txn.UserRemarks, txn.TransactionID, runAudit);
            club.DB.CommitTran();
            return true;
        }
    }

    /// <summary>
    /// Passes TransactionID 0, so a new withdrawal transaction is created.
    /// </summary>
    public static int RecordWithdrawal(Club club, DateTime date, int member, int account, double cash, Hashtable lots, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, DateTime payout_date) {
        return RecordWithdrawal(club, date, member, account, cash, lots, penalty, fee, is_full, penalty_only_affects_cash, units, userRemarks, 0, payout_date);
    }

    public static int RecordWithdrawal(Club club, DateTime date, int member, int account, double cash, Hashtable lots, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int TransactionID, DateTime payout_date) {
        return RecordWithdrawal(club, date, member, account, cash, lots, penalty, fee, is_full, penalty_only_affects_cash, units, userRemarks, TransactionID, payout_date, null);
    }

    /// <summary>
    /// Records a withdrawal as a valuation transaction on date and a payment transaction on
    /// payout_date; both are one transaction when the dates are equal. Units leave on date and cash
    /// leaves on payout_date. When the dates differ, a liability of -(cash + lot value) is booked
    /// on date and reversed on payout_date. For example, cash 100 and lots worth 250 give -350,
    /// then +350. The penalty percentage is stored divided by 100, so 2 becomes 0.02. The
    /// withdrawal row stores the payment ID only when it is a separate transaction, and 0
    /// otherwise.
    /// </summary>
    public static int RecordWithdrawal(Club club, DateTime date, int member, int account, double cash, Hashtable lots, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int TransactionID, DateTime payout_date, IProgressHandler progressDialog) { 
        // The progress value is a fraction, here 5% done.
        CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);
        // Used as a set of security IDs, so each security is recomputed once however many lots it
        // contributes.
        Hashtable securities = new Hashtable();

        int WithdrawPaymentID = 0;
        bool isChecked = club.DB.Tran == null;
        using (isChecked ? club.DB.BeginTran() : null) {
            // withdrawal
            if (TransactionID == 0) {
                // DateTime equality compares the full value, so the same day at different times
                // counts as different dates and creates two transactions.
                if (date == payout_date) {
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.WITHDRAWAL, userRemarks, date);
                    WithdrawPaymentID = TransactionID;
                } else {
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.WITHDRAWAL_VALUE, userRemarks, date);
                    WithdrawPaymentID = Main.CreateAccountTransaction(club, TAccount.WITHDRAWAL_PAYMENT, userRemarks, payout_date);
                }
            }

            // create payment ID directly if TransactionID is non-zero.
            if (WithdrawPaymentID == 0) {
                // Reached only when an existing TransactionID was passed in. The payment side is
                // reused or created anew, because ChangeWithdrawal deletes any earlier payment
                // transaction first.
                if (date == payout_date) {
                    WithdrawPaymentID = TransactionID;
                } else {
                    WithdrawPaymentID = Main.CreateAccountTransaction(club, TAccount.WITHDRAWAL_PAYMENT, userRemarks, payout_date);
                }
            }

            // Running value of the securities paid out in kind, which is added to cash in the
            // liability rows.
            double amount = 0;

            // security ledger
            foreach (CLot lot in lots.Values) {
                // For example, 10 shares at 25.0 give 250.0, posted below as -10 shares with value
                // 250.0.
                double value = lot.Shares * lot.Price;
                amount = amount + value;
                // Securities leave on the payout date, under the payment transaction.
                Main.InsertSecurityLedger(club, payout_date, WithdrawPaymentID, lot.SecurityID, lot.ID, 0, account, -lot.Shares, 0, value);
                securities[lot.SecurityID] = 1;
            }

            // withdrawal
            Main.InsertWithdrawal(club, TransactionID, member, cash, fee, penalty / 100.0, is_full, penalty_only_affects_cash, date, WithdrawPaymentID != TransactionID ? WithdrawPaymentID : 0);

            // unit ledger
            Main.InsertUnitLedger(club, date, TransactionID, member, account, 0, -units, true);

            // Payment date != valuation date
            if (WithdrawPaymentID != TransactionID) {
                // liability ledger
                Main.InsertLiabilityLedger(club, member, TransactionID, date, -cash - amount);

                // unit ledger
                Main.InsertUnitLedger(club, payout_date, WithdrawPaymentID, member, account, 0, 0, false);

                // liability ledger
                Main.InsertLiabilityLedger(club, member, WithdrawPaymentID, payout_date, cash + amount);
            }

            // cash ledger -- from where the original amount deposited.
            Main.InsertCashLedger(club, account, WithdrawPaymentID, payout_date, -cash);

            // updates
            foreach (int securityID in securities.Keys) {
                // Each affected security is recomputed from the payout date on.
                new AccountingUpdate(club).Security(securityID, payout_date);
            }

            // distribute
            Distributions.Distribute_To_Members(club, date.Year, true, new Hashtable(), new Hashtable(), 0);

            // update
            new Valuations(club).Update_Unit_Ledger(date, progressDialog);
            // Commits only a transaction begun in this method.
            if (isChecked) {
                club.DB.CommitTran();
            }

            // Returns the valuation transaction ID; a separate payment ID is reachable only
            // through the withdrawal row.
            return TransactionID;
        }
    }

    /// <summary>
    /// Rewrites an announcement under its existing ID. It deletes the unit, liability and
    /// withdrawal rows, which are the only kinds the announcement writes, and always begins its own
    /// transaction, so the inner call does not commit.
    /// </summary>
    public static bool ChangeWithdrawalAnnouncement(Club club, DateTime date, int member, int account, double cash, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int transaction) {
        using (club.DB.BeginTran()) {
            Main.UpdateAccountTransaction(club, TAccount.WITHDRAWAL_VALUE, userRemarks, date, transaction);
            Main.DeleteUnitLedger(club, transaction);
            Main.DeleteLiabilityLedger(club, transaction);
            Main.DeleteWithdrawal(club, transaction);
            RecordWithdrawalAnnouncement(club, date, member, account, cash, penalty, fee, is_full, penalty_only_affects_cash, units, userRemarks, transaction);
            club.DB.CommitTran();
            return true;
        }
    }

    public static int RecordWithdrawalAnnouncement(Club club, DateTime date, int member, int account, double cash, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int TransactionID) {
        return RecordWithdrawalAnnouncement(club, date, member, account, cash, penalty, fee, is_full, penalty_only_affects_cash, units, userRemarks, TransactionID, null);
    }

    /// <summary>
    /// Books only the valuation side of a withdrawal: a withdrawal row with no payment transaction,
    /// the units removed on date, and a liability of -cash. No cash or security rows are written,
    /// and the unit ledger flag is false here, unlike in RecordWithdrawal.
    /// </summary>
    public static int RecordWithdrawalAnnouncement(Club club, DateTime date, int member, int account, double cash, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int TransactionID, IProgressHandler progressDialog) { 
        CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);
        bool isChecked = club.DB.Tran == null;
        using (isChecked ? club.DB.BeginTran() : null) {
            // announcement 
            if (TransactionID == 0) {
                // A new announcement is typed as a withdrawal value transaction, the same type
                // RecordWithdrawal uses for a valuation on a different date than the payout.
                TransactionID = Main.CreateAccountTransaction(club, TAccount.WITHDRAWAL_VALUE, userRemarks, date);
            }

            // withdrawal
            Main.InsertWithdrawal(club, TransactionID, member, cash, fee, penalty / 100.0, is_full, penalty_only_affects_cash, date, 0);

            // unit ledger
            Main.InsertUnitLedger(club, date, TransactionID, member, account, 0, -units, false);

            // liability ledger
            Main.InsertLiabilityLedger(club, member, TransactionID, date, -cash);
            
            // distribute
            Distributions.Distribute_To_Members(club, date.Year, true, new Hashtable(), new Hashtable(), 0);

            // update
            new Valuations(club).Update_Unit_Ledger(date, progressDialog);

            if (isChecked) {
                club.DB.CommitTran();
            }
            return TransactionID;
        }
    }

    /// <summary>
    /// Supplies a null progress handler.
    /// </summary>
    public static bool ChangeWithdrawal(Club club, DateTime date, int member, int account, double cash, Hashtable lots, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int transaction, DateTime payout_date) {
        return ChangeWithdrawal(club, date, member, account, cash, lots, penalty, fee, is_full, penalty_only_affects_cash, units, userRemarks, transaction, payout_date, null);
    }

    /// <summary>
    /// Rewrites a withdrawal under its existing ID. It always begins its own transaction, so the
    /// RecordWithdrawal call inside joins it and the commit happens here.
    /// </summary>
    public static bool ChangeWithdrawal(Club club, DateTime date, int member, int account, double cash, Hashtable lots, double penalty, double fee, bool is_full, bool penalty_only_affects_cash, double units, string userRemarks, int transaction, DateTime payout_date, IProgressHandler progressDialog) {
        using (club.DB.BeginTran()) {
            // A payout on another day stands under its own payment transaction, which goes with
            // all its rows; RecordWithdrawal makes a new one whenever the dates differ.
            System.Data.IDbCommand cmd = club.DB.Cmd("select cwd_payment_transaction from " + club.DB.Prefix + "ICA_WITHDRAWAL where cwd_club=@club and cwd_transaction=@transaction");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@transaction", transaction);
            // ExecuteScalar gives null when there is no matching row and DBNull when the column is
            // null; neither case deletes anything.
            object payment = cmd.ExecuteScalar();
            if (payment != null && !(payment is DBNull)) Main.DeleteTransaction(club, Convert.ToInt32(payment), false);
            // The header type must match what RecordWithdrawal would create for these dates, since
            // the same ID is reused rather than recreated.
            Main.UpdateAccountTransaction(club, date == payout_date ? TAccount.WITHDRAWAL : TAccount.WITHDRAWAL_VALUE, userRemarks, date, transaction);
            Main.DeleteUnitLedger(club, transaction);
            Main.DeleteCashLedger(club, transaction);
            // These deletes act on the valuation transaction ID.
            Main.DeleteSecurityLedger(club, transaction);
            Main.DeleteLiabilityLedger(club, transaction);
            Main.DeleteWithdrawal(club, transaction);
            // The non-zero transaction ID makes RecordWithdrawal add rows under the existing
            // valuation transaction and create a new payment transaction when the dates differ.
            RecordWithdrawal(club, date, member, account, cash, lots, penalty, fee, is_full, penalty_only_affects_cash, units, userRemarks, transaction, payout_date, progressDialog);
            club.DB.CommitTran();
            return true;
        }
    }
}

}
