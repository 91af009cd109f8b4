/*
 * Loads one club accounting transaction from the database into a flat Transaction object, and
 * lists the other transactions that share its tax lots. Describe first reads the type byte, date
 * and remarks from the transaction table. Unless only basic info is requested, it then runs the
 * type-specific query chosen by that byte and copies its columns into the fields that type uses.
 * Fields a type does not use keep their defaults, and multi-row results are gathered into the two
 * Hashtable fields, keyed by member, tax lot or symbol. GetHanging returns lightweight Transaction
 * objects carrying only type, date and ID. Every query filters on the club's ID, with values bound
 * through club.DB.Param.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
  /// <summary>
  /// A plain field bag with no behaviour of its own. Which fields mean anything depends on
  /// TransactionType and on which Describe branch filled them. Strings start empty and dates start
  /// at construction time, so a field a branch never touches still reads as "" or the time the
  /// object was built, not null.
  /// </summary>
  public class Transaction {
    public int TransactionID;
    public int PaymentTransactionID;
    public int AnnounceTransactionID;
    public System.DateTime Date = DateTime.Now;
    /// <summary>
    /// The raw ctx_type byte from the transaction table. Describe compares it against TAccount
    /// constants to pick a branch. TypeEnum is a separate value that some branches set, either from
    /// the income row or from a TAccount constant.
    /// </summary>
    public byte TransactionType;
    public string Type = "";
    public int TypeEnum;
    public int Security;
    public string Symbol = "";
    public string Company = "";
    public int Member;
    public string MemberName = "";
    public int AccountID;
    public int AccountID2;
    public string AccountName = "";
    public string AccountName2 = "";
    public string UserRemarks = "";
    public System.DateTime ExDivDate = DateTime.Now;
    public System.DateTime AcqDate = DateTime.Now;
    public bool UseValuationStatement;
    public bool UseAverageCost;
    #region New fields
    // generic
    public bool IsFullWithdrawal;
    public bool IsDeductible;
    /// <summary>
    /// Its meaning varies by branch: income or expense amount, split cash received, cost basis for
    /// opening balances, the receiving leg of a transfer, cash for a sale, or a grossed-up total
    /// for withdrawals.
    /// </summary>
    public double Amount;
    public double Cash;
    public double Units;
    public double StockValue;
    /// <summary>
    /// Share count. For buys, sales and DRIP buys it comes from the trade row. For splits it is the
    /// sum of added shares. For merger and spinoff it is whatever Security.GetSharesAndBasis writes
    /// through its ref parameter.
    /// </summary>
    public double Shares;
    public double SharesBefore;
    public double SharesSold;
    public double Price;
    public double Commission;
    public double ServiceFee;
    public double PPS;
    /// <summary>
    /// Written only in the merger/spinoff branch, through the ref argument to
    /// Security.GetSharesAndBasis. The opening-balance-security branch puts its cost basis in
    /// Amount instead.
    /// </summary>
    public double CostBasis;
    /// <summary>
    /// Held as a percentage: the withdrawal branches multiply the stored value by 100. The
    /// withdrawal total is later divided by (100 - Penalty) / 100.
    /// </summary>
    public double Penalty;
    /// <summary>
    /// Set only by the merger/spinoff branch, which starts it at 1 and then sets it to 1 minus the
    /// cost-basis fraction of each row read.
    /// </summary>
    public double RemainingBasis;
    public int DistScheme;
    /// <summary>
    /// Per-branch collection. Deposits key it as member ID to amount. Sales key it as tax lot ID to
    /// CLot. Merger and spinoff key it as symbol to CMergerRecord. Withdrawals key it as
    /// "securityID_lotID" to CLot.
    /// </summary>
    public Hashtable table;
    /// <summary>
    /// Filled only by the deposit branches, as member ID to that member's individual remarks.
    /// Members without remarks have no entry.
    /// </summary>
    public Hashtable table2;
    public System.DateTime PayoutDate = DateTime.Now;
    public System.DateTime AnnouncementDate = DateTime.Now;
    #endregion
    /// <summary>
    /// Created lazily by RemarksFormat and then shared by every caller for the life of the process.
    /// </summary>
    static JalmeTro.Data.StringFormat _RemarksFormat;
    public static JalmeTro.Data.StringFormat RemarksFormat {
      get {
        // The check outside the lock avoids taking the lock once the instance exists. The second
        // check inside the lock stops two threads that both saw null from each creating an
        // instance.
        if (_RemarksFormat == null) {
          lock (typeof(Transaction))
            if (_RemarksFormat == null)
              _RemarksFormat = new StringFormat(255);
        }
        return _RemarksFormat;
      }
    }
    /// <summary>
    /// Convenience overload that always loads the type-specific details.
    /// </summary>
    public static Transaction Describe(Club club, int transactionID) {
      return Describe(club, transactionID, false);
    }
    /// <summary>
    /// Every path returns a non-null Transaction. A missing ID gives a placeholder, onlyBasicInfo
    /// stops after the first query, and a type with no matching branch also returns just the basic
    /// fields. Branches read either the first row only (if) or all rows (while). In the while
    /// loops, scalar fields end up holding the last row's values.
    /// </summary>
    public static Transaction Describe(Club club, int transactionID, bool onlyBasicInfo) {
      Transaction transaction = null;
      using (IDbCommand dbCmd = club.DB.Cmd(
        "SELECT " + 
        "ctx_type AS Type, "+
        "ctx_date AS DateStamp, "+
        "ctx_user_remarks as UserRemarks " +
        " FROM " +
          club.DB.Prefix + "ICA_TRANSACTION " +
        " WHERE (ctx_club = @club) AND (ctx_id = @transaction)")) {
        // Parameters are bound after the command text is built. The same @club and @transaction
        // names recur in every query below.
        club.DB.Param(dbCmd, "@club", club.ID);
        club.DB.Param(dbCmd, "@transaction", transactionID);
        using (IDataReader r = dbCmd.ExecuteReader()) {
          if (r.Read()) {
            transaction = new Transaction();
            // GetByte needs the column to come back as a byte-compatible value. TransactionType
            // then drives all the branching below.
            transaction.TransactionType = r.GetByte(r.GetOrdinal("Type"));
            transaction.Date = r.GetDateTime(r.GetOrdinal("DateStamp"));
            // A null remark converts to an empty string here, because DBNull.ToString yields
            // String.Empty.
            transaction.UserRemarks = r["UserRemarks"].ToString();
            transaction.TransactionID = transactionID;
          }
        }
      }
      // An unknown ID does not throw. Callers get type 0, the current time and a fixed message in
      // UserRemarks, with TransactionID still set to the requested value. This lets them show the
      // row rather than fail.
      if (transaction == null) {
        transaction = new Transaction();
        transaction.TransactionType = 0;
        transaction.Date = DateTime.Now;
        transaction.UserRemarks = "Transaction does not exist.";
        transaction.TransactionID = transactionID;
        return transaction;
      }
      // Returning here skips every detail query. Type, TypeEnum, Amount and the other detail
      // fields stay at their defaults.
      if (onlyBasicInfo) return transaction;
      // These four income-style types share one query over the income table. Left outer joins keep
      // the income row even when it has no cash account or security, which is why each joined
      // column is null-checked below.
      if (transaction.TransactionType == TAccount.SECURITY_INCOME ||
        transaction.TransactionType == TAccount.ACCOUNT_INCOME ||
        transaction.TransactionType == TAccount.FOREIGN_TAX ||
        transaction.TransactionType == TAccount.CHARGES_PAID) {
        using (IDbCommand dbCmd = club.DB.Cmd(
          "SELECT I.cin_type AS TypeEnum, "+
          "\t\tI.cin_amount AS Amount, " +
          "\t\tS.cse_id AS Security, " +
          "\t\tS.cse_symbol AS Symbol, " +
          "\t\tS.cse_name AS Company, " +
          "\t\tA.cca_id AS AccountID, " +
          "\t\tA.cca_brief_name AS AccountName, " +
          "\t\tI.cin_ex_div_date AS ExDivDate " +
          " FROM "+
          " (" +
            club.DB.Prefix + "ICA_INCOME I LEFT OUTER JOIN "+
            "        " + club.DB.Prefix +"ICA_CASH_ACCOUNT A ON I.cin_club = A.cca_club AND I.cin_cash_account = A.cca_id) LEFT OUTER JOIN "+
            "        " + club.DB.Prefix +"ICA_SECURITY S ON I.cin_club = S.cse_club AND I.cin_security = S.cse_id" +
          " WHERE (I.cin_club = @club) AND (I.cin_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            if (r.Read()) {
              // Unboxing with (byte) requires the column to be boxed as exactly a byte. A
              // different integer type would throw InvalidCastException.
              transaction.TypeEnum = (byte)r["TypeEnum"];
              transaction.Amount =
                (double)r.GetDecimal(r.GetOrdinal("Amount"));
              transaction.Security = r.IsDBNull(r.GetOrdinal("Security")) ? 0 : (int)r["Security"];
              transaction.Symbol = r.IsDBNull(r.GetOrdinal("Symbol")) ? "" : r["Symbol"].ToString();
              transaction.Company = r.IsDBNull(r.GetOrdinal("Company")) ? "" : r["Company"].ToString();
              transaction.AccountID = r.IsDBNull(r.GetOrdinal("AccountID")) ? 0 : (int)r["AccountID"];
              transaction.AccountName = r.IsDBNull(r.GetOrdinal("AccountName")) ? "" : r["AccountName"].ToString();
              // An income row without an ex-dividend date falls back to the transaction date, so
              // ExDivDate is never left at construction time once a row is read.
              if (r.IsDBNull(r.GetOrdinal("ExDivDate")))
                transaction.ExDivDate = transaction.Date;
              else
                transaction.ExDivDate = (DateTime)r["ExDivDate"];
            }
          }
        }
        // Runs even when no income row was found. In that case TypeEnum is still 0 and the name is
        // looked up for 0.
        transaction.Type = TAccount.DistributionNames(transaction.TypeEnum);
      } else if (transaction.TransactionType == TAccount.DRIP_BUY) {
        // Same income lookup as above, but joined to the trade row for the reinvested shares. Each
        // trade column defaults to 0 when the left join finds no trade.
        using (IDbCommand dbCmd = club.DB.Cmd(
          "SELECT I.cin_type AS TypeEnum, "+
          "\t\tI.cin_amount AS Amount, " +
          "\t\tS.cse_id AS Security, " +
          "\t\tS.cse_symbol AS Symbol, " +
          "\t\tS.cse_name AS Company, " +
          "\t\tT.ctr_shares AS Shares, " +
          "\t\tT.ctr_price AS Price, " +
          "\t\tT.ctr_commission AS Commission, "+
          "\t\tT.ctr_service_charge AS ServiceFee, "+
          "\t\tI.cin_ex_div_date AS ExDivDate " +
          " FROM "+
          " (" +
            club.DB.Prefix + "ICA_INCOME I LEFT OUTER JOIN "+
            "        " + club.DB.Prefix + "ICA_TRADE T ON I.cin_club = T.ctr_club AND I.cin_transaction = T.ctr_transaction) LEFT OUTER JOIN "+
            "        " + club.DB.Prefix + "ICA_SECURITY S ON I.cin_club = S.cse_club AND I.cin_security = S.cse_id" +
          " WHERE (I.cin_club = @club) AND (I.cin_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            if (r.Read()) {
              transaction.TypeEnum = (byte)r["TypeEnum"];
              transaction.Amount =
                (double)r.GetDecimal(r.GetOrdinal("Amount"));
              transaction.Security = r.IsDBNull(r.GetOrdinal("Security")) ? 0 : (int)r["Security"];
              transaction.Symbol = r.IsDBNull(r.GetOrdinal("Symbol")) ? "" : r["Symbol"].ToString();
              transaction.Company = r.IsDBNull(r.GetOrdinal("Company")) ? "" : r["Company"].ToString();
              transaction.Shares = r.IsDBNull(r.GetOrdinal("Shares")) ? 
                0 : (double)r.GetDecimal(r.GetOrdinal("Shares"));
              transaction.Price =r.IsDBNull(r.GetOrdinal("Price")) ? 
                0 : (double)r.GetDecimal(r.GetOrdinal("Price"));
              transaction.Commission = r.IsDBNull(r.GetOrdinal("Commission")) ?
                0 : (double)r.GetDecimal(r.GetOrdinal("Commission")); 
              transaction.ServiceFee = r.IsDBNull(r.GetOrdinal("ServiceFee")) ?
                0 : (double)r.GetDecimal(r.GetOrdinal("ServiceFee")); 
              if (r.IsDBNull(r.GetOrdinal("ExDivDate")))
                transaction.ExDivDate = transaction.Date;
              else
                transaction.ExDivDate = (DateTime)r["ExDivDate"];
            }
          }
        }
        transaction.Type = TAccount.DistributionNames(transaction.TypeEnum);
        // Price here is the trade's total, so PPS divides it by the share count. For example,
        // Price 500 and Shares 20 give PPS 25. A zero share count gives 0 instead of infinity.
        transaction.PPS = transaction.Shares!=0 ? transaction.Price/transaction.Shares : 0;
      } else if (transaction.TransactionType == TAccount.SPLIT) {
        // A split can write several security-ledger rows for one transaction, so all rows are read
        // and their shares are summed by direction. The cash ledger is left-joined because a split
        // may pay no cash in lieu.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT T.ctx_id AS ID, "+
          "        T.ctx_date AS DateStamp, "+
          "        T.ctx_user_remarks AS Remarks, "+
          "        SL.csl_shares AS Shares, "+
          "        CL.ccl_cash_account AS Account, "+
          "        CL.ccl_amount AS CashReceived, "+
          "        SL.csl_security AS Security, "+
          "        S.cse_symbol AS Symbol, "+
          "        S.cse_name AS Company, "+
          "        SL.csl_type AS Type, "+
          "        (select cca_brief_name from ica_cash_account where cca_club=ctx_club "+
                  "and cca_id=ccl_cash_account) as AccountName "+
          "        FROM " + 
          "ICA_SECURITY AS S INNER JOIN (("+ 
          "ICA_TRANSACTION AS T LEFT JOIN "+ 
          "ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND "+
          "                                 (T.ctx_date = CL.ccl_date) AND (T.ctx_club = CL.ccl_club)) "+
          "                              INNER JOIN "+ 
          "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND "+
          "(T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND "+
          "(S.cse_club = SL.csl_club) "+
          " WHERE (T.ctx_club = @club) AND (T.ctx_id = @transaction) ")) {
          
        club.DB.Param(dbCmd, "@club", club.ID);
        club.DB.Param(dbCmd, "@transaction", transactionID);
        using (IDataReader reader = dbCmd.ExecuteReader()) {
          // Account, cash, security and company fields are overwritten on every row, so they hold
          // the last row's values. Shares and SharesSold accumulate across rows.
          while(reader.Read()) {
            transaction.TransactionID = (int)reader["ID"];
            transaction.Date = (DateTime)reader["DateStamp"];
            transaction.UserRemarks = reader["Remarks"].ToString();
            // Comparing the text form matches whether the provider returns the type as a number or
            // a string.
            if (reader["Type"].ToString().Equals("1")) {//shares sold
              transaction.SharesSold += (double)reader.GetDecimal(reader.GetOrdinal("Shares"));
            }else{//shares added to us
              transaction.Shares +=(double)reader.GetDecimal(reader.GetOrdinal("Shares"));
            }
            
            // Account fields are only set when the row carries a cash leg, so an earlier row's
            // account survives a later row without one.
            if(!reader.IsDBNull(reader.GetOrdinal("Account")))
              transaction.AccountID = (int)reader["Account"];
            if(!reader.IsDBNull(reader.GetOrdinal("AccountName")))
              transaction.AccountName = reader["AccountName"].ToString();

            // Unlike the account fields, Amount is reassigned on every row. A last row without a
            // cash leg resets it to 0.
            transaction.Amount = reader.IsDBNull(reader.GetOrdinal("CashReceived")) ?
              0:(double)reader.GetDecimal(reader.GetOrdinal("CashReceived"));

            transaction.Security = (int)reader["Security"];
            transaction.Symbol = reader["Symbol"].ToString();
            transaction.Company = reader["Company"].ToString();
            
          }
          // Applied once, after summing. For example, sold rows of -3 and -2 give SharesSold of
          // -5, which becomes 5.
          transaction.SharesSold=Math.Abs(transaction.SharesSold);
        }
        }
        
        //Get the shares before in the security ledger
        using (IDbCommand cmd = club.DB.Cmd(
                " SELECT SUM(csl_shares) AS SharesBefore " +
                " FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
                " WHERE (csl_club = @club) AND (csl_security = @security) AND (csl_date < @date) OR " +
                " (csl_club = @club) AND (csl_security = @security) AND (csl_date = @date) AND (csl_transaction < @transaction)")) {
          // Uses Security and Date as left by the loop above. If the loop read nothing, Security
          // is 0. In SQL, AND binds tighter than OR, so the filter takes ledger rows for this
          // security that come strictly before this transaction in (date, transaction ID) order.
          // The SUM of no rows is null, which maps to 0.
          club.DB.Param(cmd, "@club", club.ID);
          club.DB.Param(cmd, "@security", transaction.Security);
          club.DB.Param(cmd, "@date",transaction.Date);
          club.DB.Param(cmd,"@transaction", transactionID);
          using (IDataReader reader = cmd.ExecuteReader()) {
            if (reader.Read()) {
              transaction.SharesBefore = reader.IsDBNull(reader.GetOrdinal("SharesBefore")) ?
                0 : (double)reader.GetDecimal(reader.GetOrdinal("SharesBefore"));
            }
          }
        }
        
      } else if (transaction.TransactionType == TAccount.EXPENSE) {
        // Inner joins require both a cash account and a transaction row. Without them no row is
        // read and every expense field stays at its default.
        using (IDbCommand dbCmd = club.DB.Cmd(
          "SELECT EX.cex_does_distribute_by_member AS DistScheme, "+
          "       EX.cex_is_deductable AS IsDeductible, "+
          "       EX.cex_amount AS Amount, "+
          "       EX.cex_cash_account AS Account, "+
          "       CA.cca_brief_name AS AccountName " +
          " FROM " + 
          "(" + club.DB.Prefix +"ICA_CASH_ACCOUNT CA INNER JOIN "+
          "       " + club.DB.Prefix + "ICA_EXPENSE EX ON CA.cca_club = EX.cex_club AND "+
          "                         CA.cca_id = EX.cex_cash_account) INNER JOIN "+
          "       " + club.DB.Prefix + "ICA_TRANSACTION T ON EX.cex_club = T.ctx_club AND "+
          "                            EX.cex_transaction = T.ctx_id" +
          " WHERE (T.ctx_club = @club) AND (T.ctx_id = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            if (r.Read()) {
              transaction.TypeEnum = (byte)TAccount.EXPENSE;
              // Providers may return the flag as bool or as byte. A byte counts as true when
              // nonzero, and true selects distribution by member rather than by share.
              bool DistSchBool = (r["DistScheme"] is bool) ? (bool)r["DistScheme"] : ((byte)r["DistScheme"] != 0);
              transaction.DistScheme = DistSchBool ?
                TAccount.DISTSCHEME_BY_MEMBER : TAccount.DISTSCHEME_BY_SHARE;
              // GetDecimal then a double cast: the money column is read as decimal and stored as
              // double like every other amount in this class.
              transaction.Amount = (double)r.GetDecimal(r.GetOrdinal("Amount"));
              transaction.IsDeductible = (r["IsDeductible"] is bool) ? (bool)r["IsDeductible"] : ((byte)r["IsDeductible"] != 0);
              transaction.AccountID = (int)r["Account"];
              transaction.AccountName = r["AccountName"].ToString();
            }
          }
        }
      } else if (transaction.TransactionType == TAccount.CHARITY) {
        // Reads the same expense columns as the EXPENSE branch, then adds the value of any
        // securities donated under this transaction.
        using (IDbCommand dbCmd = club.DB.Cmd(
          "SELECT EX.cex_does_distribute_by_member AS DistScheme, "+
          "       EX.cex_is_deductable AS IsDeductible, "+
          "       EX.cex_amount AS Amount, "+
          "       EX.cex_cash_account AS Account, "+
          "       CA.cca_brief_name AS AccountName " +
          " FROM " +
          "(" + club.DB.Prefix +"ICA_CASH_ACCOUNT CA INNER JOIN "+
          "       " + club.DB.Prefix + "ICA_EXPENSE EX ON CA.cca_club = EX.cex_club AND "+
          "                         CA.cca_id = EX.cex_cash_account) INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_TRANSACTION T ON EX.cex_club = T.ctx_club AND "+
          "                            EX.cex_transaction = T.ctx_id" +
          " WHERE (T.ctx_club = @club) AND (T.ctx_id = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            if (r.Read()) {
              transaction.TypeEnum = TAccount.CHARITY;
              // Same bool-or-byte handling as the expense branch, written inline.
              transaction.DistScheme =
                ((r["DistScheme"] is bool) ? (bool)r["DistScheme"] : ((byte)r["DistScheme"] != 0)) ?
                TAccount.DISTSCHEME_BY_MEMBER : TAccount.DISTSCHEME_BY_SHARE;
              transaction.Amount = (double)r.GetDecimal(r.GetOrdinal("Amount"));
              transaction.IsDeductible = (r["IsDeductible"] is bool) ? (bool)r["IsDeductible"] : ((byte)r["IsDeductible"] != 0);
              transaction.AccountID = (int)r["Account"];
              transaction.AccountName = r["AccountName"].ToString();
            }
          }
        }
        // get stock value from ICA_SECURITY_LEDGER
        using (IDbCommand dbc = club.DB.Cmd(
          "SELECT SUM(csl_sale_basis) from " + club.DB.Prefix +
          "ICA_SECURITY_LEDGER " +
          " WHERE (csl_club = @club) AND (csl_transaction = @transaction)")) {
          // The SUM column has no alias, so it is read by ordinal 0. A transaction with no
          // security-ledger rows sums to null, which maps to 0.
          club.DB.Param(dbc, "@club", club.ID);
          club.DB.Param(dbc, "@transaction", transactionID);
          using (IDataReader r = dbc.ExecuteReader()) {
            if (r.Read()) {
              transaction.StockValue =
                r.IsDBNull(0) ? 0 : (double)r.GetDecimal(0);
            }
          }
        }
      } else if (transaction.TransactionType == TAccount.EXPENSE_PETTY_CASH || transaction.TransactionType == TAccount.OPENING_BALANCE_CASH) {
        // Both types are loaded the same way. Each is reported as a petty-cash expense, split by
        // share and deductible, whatever the stored rows say.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT CL.ccl_amount AS Amount, "+
          "        CL.ccl_cash_account AS Account, "+
          "        A.cca_brief_name AS AccountName " +
          " FROM  "+ club.DB.Prefix + "ICA_CASH_LEDGER CL INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_CASH_ACCOUNT A ON CL.ccl_club = A.cca_club AND "+
          "                              CL.ccl_cash_account = A.cca_id " +
          " WHERE (ccl_club = @club) AND (ccl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            if (r.Read()) {
              transaction.TypeEnum = TAccount.EXPENSE_PETTY_CASH;
              transaction.DistScheme = TAccount.DISTSCHEME_BY_SHARE;
              transaction.IsDeductible = true;
              // The cast to decimal unboxes the column value directly, and Math.Abs drops the
              // ledger sign. For example, a ledger amount of -40 gives Amount 40.
              transaction.Amount = (double)Math.Abs((decimal)r["Amount"]);
              transaction.AccountID = (int)r["Account"];
              transaction.AccountName = r["AccountName"].ToString();
            }
          }
        }
      } else if (transaction.TransactionType == TAccount.OPENING_BALANCE_EARNINGS || transaction.TransactionType == TAccount.OPENING_BALANCE_MEMBER) {
        // Opening balances for earnings and members live in the unit ledger. Only the first row is
        // read, and its cost basis goes to Amount.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT cul_cost_basis AS Amount, " +
          "        cul_units AS Units, " +
          "        cul_member AS Member " +
          " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
          " WHERE (cul_club = @club) AND (cul_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            if (r.Read()) {
              transaction.TypeEnum = transaction.TransactionType;
              transaction.Amount = (double)r.GetDecimal(r.GetOrdinal("Amount"));
              transaction.Units = (double)r.GetDecimal(r.GetOrdinal("Units"));
              transaction.Member = (int)r["Member"];
            }
          }
        }
        // Called whether or not a row was read. If none was, Member is still 0.
        transaction.MemberName = club.loadMember(transaction.Member).Name;
      } else if (transaction.TransactionType == TAccount.CASH_TRANSFER) {
        // A transfer writes one cash-ledger row per account, and each row is sorted by its sign.
        using (IDbCommand dbCmd = club.DB.Cmd(
          "SELECT CL.ccl_cash_account AS Account, "+
          "       CL.ccl_amount AS Amount, "+
          "       CL.ccl_date AS DateStamp, "+
          "       CA.cca_brief_name AS AccountName " +
          " FROM  "+ club.DB.Prefix +
          "ICA_CASH_LEDGER CL INNER JOIN "+
          "       "+ club.DB.Prefix +
          "ICA_CASH_ACCOUNT CA ON CL.ccl_club = CA.cca_club AND "+
          "                              CL.ccl_cash_account = CA.cca_id " +
          " WHERE (ccl_club = @club) AND (ccl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            while (r.Read()) {
              double am = (double)r.GetDecimal(r.GetOrdinal("Amount"));
              // The positive row fills AccountID, AccountName and Amount. Any other row fills only
              // the second account. For example, +100 on account A and -100 on account B give
              // AccountID A, Amount 100 and AccountID2 B.
              if (am>0) {
                transaction.AccountID = (int)r["Account"];
                transaction.AccountName = r["AccountName"].ToString();
                transaction.Amount = am;
              } else {
                transaction.AccountID2 = (int)r["Account"];
                transaction.AccountName2 = r["AccountName"].ToString();
              }
            }
          }
        }
      } else if (transaction.TransactionType == TAccount.DEPOSIT_CASH
        || transaction.TransactionType == TAccount.MEMBER_FEE) {
        // One unit-ledger row per member deposit. The right join keeps every deposit row whether
        // or not the member has individual remarks, and the left join keeps it without a cash leg.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT UL.cul_date AS TransDate, "+
          "        UL.cul_member AS MemberID, "+
          "        UL.cul_cost_basis AS Amount, "+
          "        CA.cca_id AS AccountID, "+
          "        CA.cca_brief_name AS AccountName, "+ 
          "        CA.cca_is_petty_cash AS IsPettyCash,  " +
          "        CL.ccl_amount AS CashAmount, " +
          "        IR.cir_remarks as Remarks " +
          " FROM ICA_INDIVIDUAL_REMARKS AS IR " +
          "        RIGHT JOIN ((" +
          "                  "+ "ICA_UNIT_LEDGER AS UL INNER JOIN " +
          "                  "+ "ICA_CASH_ACCOUNT AS CA ON (UL.cul_cash_account = CA.cca_id) AND "+
          "                  "+ "(UL.cul_club = CA.cca_club)) LEFT JOIN " + 
          "                  "+ "ICA_CASH_LEDGER AS CL ON (UL.cul_transaction = CL.ccl_transaction) AND "+
          "                  "+ "(UL.cul_date = CL.ccl_date) AND (UL.cul_club = CL.ccl_club)) ON "+
          "      (IR.cir_member = UL.cul_member) AND "+
          "      (IR.cir_transaction = UL.cul_transaction) AND (IR.cir_club = UL.cul_club) " +
          " WHERE (cul_club = @club) AND (cul_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            // Local tables are filled first and assigned after the loop, so the fields stay null
            // if ExecuteReader or a cast throws.
            Hashtable tmp = new Hashtable();
            Hashtable tmp2 = new Hashtable();
            while (r.Read()) {
              // Date, account and name are overwritten on each row and end up holding the last
              // row's values.
              transaction.Date = (DateTime)r["TransDate"];
              transaction.AccountID = (int)r["AccountID"];
              transaction.AccountName = r["AccountName"].ToString();
              double tmpAmount = (double)r.GetDecimal(r.GetOrdinal("Amount"));
              int tmpMemberID = (int)r["MemberID"];
              // Hashtable.Add throws ArgumentException on a repeated key. Each member ID may
              // therefore occur in only one result row.
              tmp.Add(tmpMemberID, tmpAmount);
              // Remarks use the indexer, so a repeat overwrites rather than throws. Null remarks
              // leave the member out of table2.
              if(!r.IsDBNull(r.GetOrdinal("Remarks")))
                tmp2[tmpMemberID] = r["Remarks"].ToString();
            }
            transaction.table = tmp;
            transaction.table2 = tmp2;
          }
        }
      } else if (transaction.TransactionType == TAccount.DEPOSIT_PETTY_CASH) {
        // Per-member amounts here come from the petty-cash deposit table, not the unit ledger. The
        // date comes from the cash ledger row.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT CL.ccl_cash_account as cash_account, "+
          "        CA.cca_brief_name as account_name, "+
          "        PCD.cpc_member as member, "+
          "        PCD.cpc_amount as amount, "+
          "        CL.ccl_date as transaction_date, "+
          "        IR.cir_remarks as remarks " +
          " FROM "+
          "      "+ "ICA_INDIVIDUAL_REMARKS AS IR RIGHT JOIN ("+
          "      "+ "ICA_CASH_ACCOUNT AS CA INNER JOIN ("+
          "      "+ "ICA_CASH_LEDGER AS CL INNER JOIN "+
          "      "+ "ICA_PETTY_CASH_DEPOSIT AS PCD ON (CL.ccl_transaction = PCD.cpc_transaction) AND "+
          "      "+ "(CL.ccl_club = PCD.cpc_club)) ON (CA.cca_id = CL.ccl_cash_account) AND " +
          "      "+ "(CA.cca_club = CL.ccl_club)) ON (IR.cir_member = PCD.cpc_member) AND "+
          "      "+ "(IR.cir_transaction = PCD.cpc_transaction) AND (IR.cir_club = PCD.cpc_club) " +
          " WHERE (ccl_club = @club) AND (ccl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            Hashtable tmp = new Hashtable();
            Hashtable tmp2 = new Hashtable();
            while (r.Read()) {
              transaction.Date = (DateTime)r["transaction_date"];
              transaction.AccountID = (int)r["cash_account"];
              transaction.AccountName = r["account_name"].ToString();
              double tmpAmount = (double)r.GetDecimal(r.GetOrdinal("amount"));
              int tmpMemberID = (int)r["member"];
              // Same null rule as the cash deposit branch: only members with remarks get an entry
              // in table2.
              tmp.Add(tmpMemberID, tmpAmount);
              if (!r.IsDBNull(r.GetOrdinal("remarks")))
                tmp2[tmpMemberID] = r["remarks"].ToString();
            }
            transaction.table = tmp;
            transaction.table2 = tmp2;
          }
        }
      } else if (transaction.TransactionType == TAccount.BUY_SECURITY) {
        // The cash account is left-joined so a buy still loads without one. Every other column
        // comes through inner joins.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT S.cse_id AS Security, " +
          "        S.cse_symbol AS Symbol, " +
          "        S.cse_name AS Company, " +
          "        T.ctr_shares AS Shares, " +
          "        T.ctr_price AS Price,  "+
          "        T.ctr_commission AS Commission, "+
          "        T.ctr_service_charge AS ServiceFee, "+
          "        CA.cca_id AS AccountID, " +
          "        CA.cca_brief_name AS AccountName " +
          " FROM  (("+ club.DB.Prefix +
          "       "+ "ICA_SECURITY_LEDGER SL INNER JOIN "+ club.DB.Prefix +
          "       "+ "ICA_SECURITY S ON SL.csl_club = S.cse_club AND "+
          "                          SL.csl_security = S.cse_id) INNER JOIN "+ club.DB.Prefix +
          "       "+ "ICA_TRADE T ON SL.csl_club = T.ctr_club AND "+
          "                       SL.csl_transaction = T.ctr_transaction) LEFT OUTER JOIN "+ club.DB.Prefix +
          "       "+ "ICA_CASH_ACCOUNT CA ON SL.csl_club = CA.cca_club AND "+
          "                               SL.csl_cash_account = CA.cca_id " +
          " WHERE (csl_club = @club) AND (csl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            // A buy normally yields one row. If more appear, each scalar field keeps the last
            // row's value.
            while (r.Read()) {
              transaction.AccountID = (int)r["AccountID"];
              transaction.AccountName = r["AccountName"].ToString();
              transaction.Company = r["Company"].ToString();
              transaction.Shares = (double)r.GetDecimal(r.GetOrdinal("Shares"));;
              transaction.Price = (double)r.GetDecimal(r.GetOrdinal("Price"));
              transaction.Commission = (double)r.GetDecimal(r.GetOrdinal("Commission"));
              transaction.ServiceFee = (double)r.GetDecimal(r.GetOrdinal("ServiceFee"));
              transaction.Symbol = r["Symbol"].ToString();
              transaction.Security = (int)r["Security"];
              // With zero shares, PPS keeps its default of 0.
              if(transaction.Shares!=0)
                transaction.PPS = transaction.Price/transaction.Shares;
            }
          }
        }
      } else if (transaction.TransactionType == TAccount.OPENING_BALANCE_SECURITY) {
        // The acquisition date is the ledger row's own date. The cost basis goes to Amount, not
        // CostBasis.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT SL.csl_cost_basis AS CostBasis, "+
          "        SL.csl_shares AS Shares, "+
          "        SL.csl_security AS Security, "+
          "        S.cse_symbol AS Symbol, "+
          "        S.cse_name AS Company, "+
          "        SL.csl_date AS AcquisitionDate " +
          " FROM  "+ club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_SECURITY S ON SL.csl_club = S.cse_club AND "+
          "                          SL.csl_security = S.cse_id " +
          " WHERE (csl_club = @club) AND (csl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            while (r.Read()) {
              transaction.AcqDate = (DateTime)r["AcquisitionDate"];
              transaction.Security = (int)r["Security"];
              transaction.Company = r["Company"].ToString();
              transaction.Shares = (double)r.GetDecimal(r.GetOrdinal("Shares"));
              transaction.Amount = (double)r.GetDecimal(r.GetOrdinal("CostBasis"));
              transaction.Symbol = r["Symbol"].ToString();
            }
          }
        }
      } else if (transaction.TransactionType == TAccount.MERGER ||
        transaction.TransactionType == TAccount.SPINOFF) {
        // One row per ledger entry of each resulting security. The spinoff table links each one
        // back to its source (parent) security, whose symbol and name go into the transaction's
        // own Symbol and Company.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT SE.cse_symbol AS Symbol, " +
          "        SE.cse_name AS Company, " +
          "        SL.csl_tax_lot AS TaxLot, " +
          "        SL.csl_cost_basis AS CostBasis, " +
          "        SL.csl_security AS SecurityID, " +
          "        SL.csl_type AS Type, " +
          "        SP.cso_source_security AS ParentSecurityID, " +
          "        SP.cso_cost_basis_fraction AS CostBasisFraction, " +
          "        SP.cso_price_per_share AS PPS, " +
          "        SP.cso_parent_price_per_share AS ParentPPS, " +
          "        SL.csl_shares AS Shares, " +
          "        CA.cca_brief_name AS AccountName, " +
          "        CA.cca_id AS AccountID, " +
          "        SE2.cse_symbol AS ParentSymbol,  " +
          "        SE2.cse_name AS ParentCompany,  " +
          "        CL.ccl_amount AS CashReceived " +
          " FROM  (((("+ club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_SECURITY SE ON SL.csl_club = SE.cse_club AND "+
          "                          SL.csl_security = SE.cse_id) INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_SPINOFF SP ON SL.csl_club = SP.cso_club AND "+
          "                          SL.csl_transaction = SP.cso_transaction AND "+
          "                          SL.csl_security = SP.cso_spunoff_security) INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_SECURITY SE2 ON SP.cso_club = SE2.cse_club AND "+
          "                          SP.cso_club = SE2.cse_club AND "+
          "                          SP.cso_source_security = SE2.cse_id) LEFT OUTER JOIN "+
          "       "+ club.DB.Prefix + "ICA_CASH_ACCOUNT CA ON SL.csl_club = CA.cca_club AND "+
          "                               SL.csl_cash_account = CA.cca_id) LEFT OUTER JOIN "+
          "       "+ club.DB.Prefix + "ICA_CASH_LEDGER CL ON SL.csl_cash_account = CL.ccl_cash_account AND "+
          "                               SL.csl_transaction = CL.ccl_transaction "+
          " WHERE (csl_club = @club) AND (csl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            // Keyed by the resulting security's symbol, so several ledger rows for one symbol
            // merge into one record.
            Hashtable tmp = new Hashtable();
            // Starts at 1 so a merger with no rows reports the whole basis as remaining.
            transaction.RemainingBasis = 1;
            while (r.Read()) {
              byte t = (byte)r["Type"];
              if (!r.IsDBNull(r.GetOrdinal("AccountID")))
                transaction.AccountID = (int)r["AccountID"];
              // These transaction-level fields describe the parent security. Every row carries the
              // same parent, so overwriting them per row changes nothing.
              transaction.Security = (int)r["ParentSecurityID"];
              if (!r.IsDBNull(r.GetOrdinal("AccountName")))
                transaction.AccountName = r["AccountName"].ToString();
              if (!r.IsDBNull(r.GetOrdinal("CashReceived")))
                transaction.Amount = (double)r.GetDecimal(r.GetOrdinal("CashReceived"));
              // The parent's per-share price. The record below holds the resulting security's own
              // price.
              transaction.PPS = (double)r.GetDecimal(r.GetOrdinal("ParentPPS"));
              transaction.Company = r["ParentCompany"].ToString();
              transaction.Symbol = r["ParentSymbol"].ToString();
              string Symbol = r["Symbol"].ToString();
              CMergerRecord record = null;
              double SharesIn = (double)r.GetDecimal(r.GetOrdinal("Shares"));
              // Reuses an existing record so that cost basis, market value and share counts
              // accumulate across that symbol's rows.
              if (tmp.ContainsKey(Symbol))
                record = (CMergerRecord)tmp[Symbol];
              else
                record = new CMergerRecord();
              record.Symbol = Symbol;
              record.security_id = (int)r["SecurityID"];
              // PPS and CostBasisFraction are replaced by each row, while CostBasis and
              // MarketValue are added.
              record.PPS = (double)r.GetDecimal(r.GetOrdinal("PPS"));
              record.CostBasis += (double)r.GetDecimal(r.GetOrdinal("CostBasis"));
              record.CostBasisFraction =
                (double)r.GetDecimal(r.GetOrdinal("CostBasisFraction"));
              // Uses this row's PPS and signed shares. For example, rows of 10 and 5 shares at PPS
              // 4 give MarketValue 60 and Shares 15.
              record.MarketValue += SharesIn * record.PPS;
              // A nonzero ledger type counts as shares removed, taken as an absolute value. Type 0
              // counts as shares received.
              if (t != 0) record.SharesSold += Math.Abs(SharesIn);
              else record.Shares += SharesIn;
              // Overwritten per row, so only the last row's fraction counts. For example, a
              // fraction of 0.3 gives RemainingBasis 0.7.
              transaction.RemainingBasis = 1 - record.CostBasisFraction;
              tmp[Symbol] = record;
            }
            transaction.table = tmp;
          }
        }
        // Runs after the reader is closed. It passes the parent security, this transaction's ID
        // and date, and hands Shares and CostBasis by reference so the call can set them.
        JalmeTro.ClubAccounting.Security.GetSharesAndBasis(club, transaction.Security,
          transaction.TransactionID, transaction.Date,
          ref transaction.Shares, ref transaction.CostBasis);
      } else if (transaction.TransactionType == TAccount.SELL_SECURITY) {
        // One row per tax lot the sale drew from. The subqueries give each lot's first ledger date
        // and the lot's share total strictly before this sale's ledger entry.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT SL.csl_transaction AS TransactionID, " +
          "        SL.csl_security AS SecurityID, " +
          "        S.cse_symbol AS Symbol, " +
          "        S.cse_name AS Company, " +
          "        SL.csl_tax_lot AS TaxLot, " +
          "        SL.csl_shares AS Shares, " +
          "        (select min(SL2.csl_date) from "+club.DB.Prefix +
          "        "+ "ICA_SECURITY_LEDGER SL2 where SL2.csl_club=SL.csl_club and SL2.csl_tax_lot=SL.csl_tax_lot) as TaxLotDate, " +
          "        (select sum(SL3.csl_shares) from "+club.DB.Prefix +
          "        "+ "ICA_SECURITY_LEDGER SL3 where SL3.csl_club=SL.csl_club and "+
          "                                  SL3.csl_security=SL.csl_security and "+
          "                                  SL3.csl_tax_lot=SL.csl_tax_lot and "+
          "                                  (SL3.csl_date<SL.csl_date or "+
          "                                   (SL3.csl_date=SL.csl_date and SL3.csl_transaction<SL.csl_transaction))) as PresaleShares, " +
          "        CL.ccl_cash_account AS AccountID, " +
          "        CL.ccl_amount AS CashAmount, " +
          "        CA.cca_brief_name AS AccountName,  " +
          "        T.ctx_user_remarks AS Remarks, " +
          "        TR.ctr_price AS TotalPrice, " +
          "        TR.ctr_commission AS Commission, " +
          "        TR.ctr_shares AS TotalShares,  " +
          "        TR.ctr_uses_average_cost AS UsesAverageCost " +
          " FROM ICA_SECURITY AS S INNER JOIN ("+
          "      "+ "ICA_CASH_ACCOUNT AS CA INNER JOIN ((("+ 
          "      "+ "ICA_TRANSACTION AS T INNER JOIN "+
          "      "+ "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND "+
          "      "+ "(T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN " +
          "      "+ "ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_date = CL.ccl_date) AND "+
          "      "+ "(T.ctx_club = CL.ccl_club)) INNER JOIN " +
          "      "+ "ICA_TRADE AS TR ON (T.ctx_id = TR.ctr_transaction) AND (T.ctx_date = TR.ctr_date) AND "+
          "      "+ "(T.ctx_club = TR.ctr_club)) ON (CA.cca_id = CL.ccl_cash_account) AND (CA.cca_club = CL.ccl_club)) ON "+
          "      "+ "(S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club) " +
          " WHERE (csl_club = @club) AND (csl_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            // Keyed by tax lot ID. A lot appearing in two rows keeps only the later CLot.
            Hashtable tmp = new Hashtable();

            // Trade totals, cash and security details repeat on every row. Only the lot-specific
            // columns differ.
            while (r.Read()) {
              transaction.AccountID = (int)r["AccountID"];
              transaction.Security = (int)r["SecurityID"];
              transaction.AccountName = r["AccountName"].ToString();
              transaction.Amount = (double)r.GetDecimal(r.GetOrdinal("CashAmount"));
              transaction.Price = (double)r.GetDecimal(r.GetOrdinal("TotalPrice"));
              transaction.Shares = (double)r.GetDecimal(r.GetOrdinal("TotalShares"));
              transaction.Commission = (double)r.GetDecimal(r.GetOrdinal("Commission"));
              transaction.Company = r["Company"].ToString();
              transaction.Symbol = r["Symbol"].ToString();
              CLot lot = new CLot();
              lot.ID = (int)r["TaxLot"];
              // Sale entries carry negative shares in the ledger, so the sign is flipped. For
              // example, -10 becomes 10 shares sold from this lot.
              lot.Shares = -(double)r.GetDecimal(r.GetOrdinal("Shares"));
              // Null when the lot has no earlier entries, which maps to 0.
              lot.PresaleShares = r.IsDBNull(r.GetOrdinal("PresaleShares"))?0:(double)r.GetDecimal(r.GetOrdinal("PresaleShares"));
              // A lot without any dated entry gets the smallest DateTime date instead of throwing
              // on the cast.
              if (r.IsDBNull(r.GetOrdinal("TaxLotDate"))) {
                lot.Date = new DateTime(1, 1, 1);
              } else {
                lot.Date = (DateTime)r["TaxLotDate"];
              }
              tmp[lot.ID] = lot;
              // Same bool-or-byte handling as the expense flags. The last row's value is kept.
              transaction.UseAverageCost = (r["UsesAverageCost"] is bool) ?
                (bool)r["UsesAverageCost"] : ((byte)r["UsesAverageCost"] != 0);
            }
            transaction.table = tmp;
            // Computed once, after all rows. For example, TotalPrice 1200 over 30 shares gives PPS
            // 40. Zero shares leaves PPS at 0.
            if(transaction.Shares!=0)
              transaction.PPS = transaction.Price/transaction.Shares;
          }
        }
      } else if (transaction.TransactionType == TAccount.WITHDRAWAL) {
        // Joins the withdrawal, its unit-ledger and cash-ledger rows, and, through a left outer
        // join, any security-ledger rows. A stock withdrawal therefore returns one row per
        // security lot, each repeating the cash columns.
        using (IDbCommand dbCmd = club.DB.Cmd(
          " SELECT W.cwd_transaction AS TransactionID, " +
          "        W.cwd_member AS MemberID, " +
          "        W.cwd_flat_fee AS FlatFee, " +
          "        W.cwd_cash_percent_penalty AS Penalty, " +
          "        W.cwd_is_full_withdrawal AS IS_Full, " +
          "        T.ctx_user_remarks AS Remarks,  " +
          "        CL.ccl_cash_account as AccountID, "+
          "        CA.cca_brief_name as AccountName, " +
          "        CL.ccl_amount as CashAmount , "+
          "        UL.cul_units as Units,  " +
          "        UL.cul_member as UL_MemberID,  " +
          "        SL.csl_security as SecurityID, " +
          "        SL.csl_tax_lot as TaxLotID, " +
          "        SL.csl_shares as Shares, " +
          "        SL.csl_sale_basis as SaleBasis, " +
          "        S.cse_symbol as Symbol,   " +
          "        S.cse_name as Company " +
          " FROM  "+ club.DB.Prefix + "ICA_CASH_ACCOUNT CA INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_WITHDRAWAL W INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_TRANSACTION T ON W.cwd_club = T.ctx_club AND "+
          "                            W.cwd_club = T.ctx_club AND "+
          "                            W.cwd_transaction = T.ctx_id INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_UNIT_LEDGER UL ON "+
          "       T.ctx_club = UL.cul_club AND T.ctx_id = UL.cul_transaction INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_CASH_LEDGER CL ON "+
          "       T.ctx_club = CL.ccl_club AND T.ctx_id = CL.ccl_transaction ON "+
          "       CA.cca_club = CL.ccl_club AND CA.cca_id = CL.ccl_cash_account LEFT OUTER JOIN "+
          "       "+ club.DB.Prefix + "ICA_SECURITY S INNER JOIN "+
          "       "+ club.DB.Prefix + "ICA_SECURITY_LEDGER SL ON S.cse_club = SL.csl_club AND "+
          "       S.cse_id = SL.csl_security ON T.ctx_club = SL.csl_club AND " +
          "                                  T.ctx_id = SL.csl_transaction" +
          " WHERE (cwd_club = @club) AND (cwd_transaction = @transaction)")) {
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader r = dbCmd.ExecuteReader()) {
            // Keyed by "securityID_lotID". For example, security 12 lot 7 gives "12_7". A
            // cash-only withdrawal has null security columns and so yields a single "0_0" lot with
            // zero shares.
            Hashtable tmp = new Hashtable();
            while(r.Read()) {
              transaction.AccountID = (int)r["AccountID"];
              // A null or zero member on the withdrawal row falls back to the unit ledger's
              // member.
              transaction.Member = r.IsDBNull(r.GetOrdinal("MemberID")) ? 0 : (int)r["MemberID"];
              if (transaction.Member == 0) {
                transaction.Member = (int)r["UL_MemberID"];
              }
              transaction.Units = (double)r.GetDecimal(r.GetOrdinal("Units"));
              transaction.AccountName = r["AccountName"].ToString();
              // The cash amount is taken only while Amount is still 0, which is normally the first
              // row only. This stops the repeated cash column being added once per security row.
              // The sign flip turns the ledger outflow into a positive amount.
              if (transaction.Amount == 0) {
                transaction.Amount = -(double)r.GetDecimal(r.GetOrdinal("CashAmount"));
                transaction.Cash = transaction.Amount;
              }
              transaction.Commission = (double)r.GetDecimal(r.GetOrdinal("FlatFee"));
              // Stored as a fraction and converted to a percent. For example, 0.05 becomes 5.
              transaction.Penalty =
                100 * (double)r.GetDecimal(r.GetOrdinal("Penalty"));
              transaction.IsFullWithdrawal =
                (bool)r["IS_Full"];
              
              // A null sale basis (no security row) adds nothing.
              double sale_value = r.IsDBNull(r.GetOrdinal("SaleBasis")) ? 0 : (double)r.GetDecimal(r.GetOrdinal("SaleBasis"));
              transaction.StockValue += sale_value;
              transaction.Amount += sale_value;
              CLot lot = new CLot();
              // Null security columns become 0, which produces the "0_0" key for cash-only rows.
              lot.ID = r.IsDBNull(r.GetOrdinal("TaxLotID")) ? 0 : (int)r["TaxLotID"];
              lot.SecurityID =
                r.IsDBNull(r.GetOrdinal("SecurityID")) ? 0 : (int)r["SecurityID"];
              lot.Shares =
                r.IsDBNull(r.GetOrdinal("Shares")) ? 0 : -(double)r.GetDecimal(r.GetOrdinal("Shares"));
              // Sale basis per share for this lot. A lot with zero shares gets a price of 0.
              lot.Price = lot.Shares == 0 ? 0 : sale_value / lot.Shares;
              tmp[lot.SecurityID + "_" + lot.ID] = lot;
            }
            // The flat fee is added back before the penalty gross-up, so it is not itself grossed
            // up twice.
            transaction.Amount += transaction.Commission;
            // Grosses the net amount up by the penalty. For example, a cash ledger of -950, no
            // stock, no fee and a penalty of 5 give 950 / 0.95 = 1000.
            transaction.Amount /= (100-transaction.Penalty)/100;
            transaction.table = tmp;
            // Gives strings such as "Full stock" or "Partial cash". Any positive sale basis counts
            // as a stock withdrawal.
            transaction.Type = (transaction.IsFullWithdrawal ? "Full " : "Partial ") +
              (transaction.StockValue>0 ? "stock" : "cash");
          }
        }
        transaction.MemberName = club.loadMember(transaction.Member).Name;
      } else if (transaction.TransactionType == TAccount.WITHDRAWAL_VALUE || transaction.TransactionType == TAccount.WITHDRAWAL_PAYMENT) {
        // Serves both the announcement and the payment transaction of a withdrawal. The WHERE
        // column is cwd_payment_transaction for a payment and cwd_transaction otherwise, so either
        // ID finds the same withdrawal row. The ISNULL defaults let an announcement load before
        // any payment exists.
        using (IDbCommand dbCmd = club.DB.Cmd(
          "SELECT	W.cwd_transaction AS TransactionID, " +
          "        ISNULL(W.cwd_payment_transaction,0) AS PaymentTransactionID, "+
          "        ISNULL(W.cwd_member, 0) AS MemberID, "+
          "        W.cwd_date AS AnnouncementDate, "+
          "        ISNULL(CL.ccl_date,W.cwd_date) AS PayoutDate, "+
          "        W.cwd_flat_fee AS FlatFee, " +
          "        W.cwd_cash_percent_penalty AS Penalty, " +
          "        W.cwd_is_full_withdrawal AS IS_Full, " +
          "        T.ctx_user_remarks AS Remarks, "+
          "        ISNULL(CL.ccl_cash_account,0) AS AccountID, "+
          "        ISNULL(CA.cca_brief_name,'') AS AccountName, "+
          "        ISNULL(CL.ccl_amount,-cwd_cash_amount) AS CashAmount, " +
          "        UL.cul_units AS Units, " +
          "        UL.cul_member AS UL_MemberID, " +
          "        ISNULL(SL.csl_security, 0) AS SecurityID, " +
          "        ISNULL(SL.csl_tax_lot, 0) AS TaxLotID, " +
          "        ISNULL(SL.csl_shares, 0) AS Shares, " +
          "        ISNULL(SL.csl_sale_basis, 0) AS SaleBasis, " +
          "        ISNULL(S.cse_symbol,'') AS Symbol, " +
          "        ISNULL(S.cse_name,'') AS Company " +
          "FROM	ICA_CASH_ACCOUNT CA INNER JOIN " +
          "		ICA_CASH_LEDGER CL ON CA.cca_club = CL.ccl_club AND CA.cca_id = CL.ccl_cash_account RIGHT OUTER JOIN " +
          "		ICA_UNIT_LEDGER UL INNER JOIN " +
          "		ICA_WITHDRAWAL W INNER JOIN " + 
          "		ICA_TRANSACTION T ON W.cwd_club = T.ctx_club AND W.cwd_club = T.ctx_club AND W.cwd_transaction = T.ctx_id " +
          "		ON UL.cul_club = W.cwd_club AND UL.cul_transaction = W.cwd_transaction " +
          "		ON CL.ccl_club = W.cwd_club AND CL.ccl_transaction = W.cwd_payment_transaction LEFT OUTER JOIN " +
          "		ICA_SECURITY S INNER JOIN " +
          "		ICA_SECURITY_LEDGER SL ON S.cse_club = SL.csl_club AND S.cse_id = SL.csl_security " +
          "		ON W.cwd_payment_transaction = SL.csl_transaction AND W.cwd_club = SL.csl_club " +
          " WHERE (W.cwd_club = @club) AND (W.cwd_"+
  	        (transaction.TransactionType == TAccount.WITHDRAWAL_PAYMENT ? "payment_" : "")
  	         + "transaction = @transaction)")) {
          // Only @transaction differs in meaning between the two types. It matches whichever
          // withdrawal column the WHERE clause selected.
          club.DB.Param(dbCmd, "@club", club.ID);
          club.DB.Param(dbCmd, "@transaction", transactionID);
          using (IDataReader reader = dbCmd.ExecuteReader()) {
            Hashtable tmp = new Hashtable();
            // Withdrawal, announcement and payment fields repeat on every row. Only the lot
            // columns change.
            while (reader.Read()) {
              transaction.AccountID = (int)reader["AccountID"];
              transaction.Member = (int)reader["MemberID"];
              transaction.AnnouncementDate = (DateTime)reader["AnnouncementDate"];
              transaction.AnnounceTransactionID =(int)reader["TransactionID"];
              transaction.PaymentTransactionID = (int)reader["PaymentTransactionID"];
              // Falls back to the announcement date when no payment ledger row exists yet.
              transaction.PayoutDate = (DateTime)reader["PayoutDate"];
              if (transaction.Member == 0) {
                transaction.Member = (int)reader["UL_MemberID"];
              }
              transaction.Units = (double)reader.GetDecimal(reader.GetOrdinal("Units"));
              transaction.AccountName = reader["AccountName"].ToString();
              // Before payment, the cash column holds the negated withdrawal cash amount, so after
              // this negation Amount equals that amount. The zero check has the same first-row
              // role as in the WITHDRAWAL branch.
              if (transaction.Amount == 0) {
                transaction.Amount = -(double)reader.GetDecimal(reader.GetOrdinal("CashAmount"));
                transaction.Cash = transaction.Amount;
              }
              transaction.Commission = (double)reader.GetDecimal(reader.GetOrdinal("FlatFee"));
              transaction.Penalty = 100 * (double)reader.GetDecimal(reader.GetOrdinal("Penalty"));
              transaction.IsFullWithdrawal = (bool)reader["IS_Full"];

              // No null check is needed, because the query's ISNULL already turns a missing sale
              // basis into 0.
              double sale_value = (double)reader.GetDecimal(reader.GetOrdinal("SaleBasis"));
              transaction.StockValue += sale_value;
              transaction.Amount += sale_value;
              CLot lot = new CLot();
              lot.ID = (int)reader["TaxLotID"];
              lot.SecurityID = (int)reader["SecurityID"];
              lot.Shares = -(double)reader.GetDecimal(reader.GetOrdinal("Shares"));
              lot.Price = lot.Shares == 0 ? 0 : sale_value / lot.Shares;
              // Rows without a tax lot are skipped, so an unpaid or cash-only withdrawal leaves
              // table empty, not holding a "0_0" entry.
              if (lot.ID != 0) {
                tmp[lot.SecurityID + "_" + lot.ID] = lot;
              }
            }
            // Same fee add-back and penalty gross-up as the WITHDRAWAL branch.
            transaction.Amount += transaction.Commission;
            transaction.Amount /= (100 - transaction.Penalty) / 100;
            transaction.table = tmp;
            // Before a payment exists the suffix is empty, giving "Full " or "Partial " with the
            // trailing space. After payment it reads like the WITHDRAWAL branch.
            transaction.Type = (transaction.IsFullWithdrawal ? "Full " : "Partial ") +
              (transaction.PaymentTransactionID != 0 ?
              (transaction.StockValue > 0 ? "stock" : "cash") : "");
          }
        }
        // Called even if no row was read, with Member still 0.
        transaction.MemberName = club.loadMember(transaction.Member).Name;
      }
      return transaction;
    }
    /// <summary>
    /// Lists the other transactions that wrote ledger entries to any tax lot this transaction also
    /// touched, ordered by date. Only type, date and ID are filled on each one.
    /// </summary>
    public static ArrayList GetHanging(Club club, int transactionID) {
      ArrayList it=new ArrayList();
      // There is no DISTINCT and the ORDER BY is on date only. A transaction with several matching
      // ledger rows appears once per row, and rows on the same date have no defined order.
      using(IDbCommand cmd = club.DB.Cmd(
        "SELECT SL.csl_date as DateStamp, SL.csl_transaction as TransactionID, "+
        "T.ctx_type as Type FROM ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS"+
        " SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND"+
        " (T.ctx_club = SL.csl_club) WHERE csl_club=@club and csl_tax_lot"+
        " in (select csl_tax_lot from ica_security_ledger where csl_club=@club and csl_transaction=@transaction)"+
        " and csl_transaction<>@transaction ORDER BY csl_date"
      )) {
        club.DB.Param(cmd,"@club",club.ID);
        club.DB.Param(cmd,"@transaction",transactionID);
        using(IDataReader reader = cmd.ExecuteReader()) {
          // Each row becomes a new Transaction with everything except type, date and ID left at
          // its defaults. An empty list means no other transaction shares a lot.
          while(reader.Read()) {
            Transaction t=new Transaction();
            t.TransactionType=(byte)reader["Type"];
            t.Date=(DateTime)reader["DateStamp"];
            t.TransactionID=(int)reader["TransactionID"];
            it.Add(t);
          }
        }
      }
      return it;
    }
  }
}
