/*
 * Stores and removes a club's accounting records (transactions, cash accounts, ledger rows,
 * trades, income, expenses, withdrawals, spinoffs, distributions, remarks and valuations) through
 * parameterised SQL against tables whose names are built from club.DB.Prefix. Each method is
 * static and takes the Club, whose ID is bound as @club so every read, insert, update and delete
 * is limited to that one club. The usual order is to create a transaction header first, use its
 * returned ID to insert the detail rows, and delete the detail rows before the header. Where an
 * insert gets a new key back, it reads it with SELECT @@IDENTITY right after the insert.
 * DeleteTransaction, DeleteValuation and RunAudit finish by having Valuations recompute the unit
 * ledger from a given date.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// A container for static data-access methods; the private constructor means it is never
	/// instantiated, and callers use Main.MethodName directly.
	/// </summary>
	public sealed class Main
	{
		/* THIS CLASS SHOULD NOT BE CHANGED TO PUBLIC */
		private Main() { }

        /// <summary>
        /// Use this transaction ID to note the presence of this particular import.
        /// </summary>
        public static void RecordFolioID(Club club, int transaction, string id)
        {
            // By implementation, this can only be called when positioned on a
            // particular transaction ID.
            IDbCommand command = club.DB.Cmd(" delete                 FROM  " + club.DB.Prefix + "ICA_TRANSACTION_FOLIO       WHERE (cbf_club = @club)                                  and (cbf_transaction = @transaction)                 ");
			// Deleting any existing folio row for this club and transaction before inserting means
			// a repeat call replaces the stored ID rather than adding a second row, so through
			// this method a transaction keeps at most one folio ID.
			club.DB.Param(command,"@club",club.ID);
            club.DB.Param(command, "@transaction", transaction);
            command.ExecuteNonQuery();

            command = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TRANSACTION_FOLIO (cbf_club, cbf_transaction, cbf_folio_id)  values (@club,@transaction,@id)");
            club.DB.Param(command,"@club",club.ID);
            club.DB.Param(command, "@transaction", transaction);
            // IDs longer than 20 characters are cut to their first 20 before binding, so a
            // 25-character ID is stored as its first 20 characters and only that prefix will come
            // back from GetExistingFolioTransactionIDs.
            club.DB.Param(command, "@id", new StringFormat(20), id.Length > 20 ? id.Substring(0, 20) : id);
			command.ExecuteNonQuery();
        }

        /// <summary>
        /// Return a list of all the import folio IDs that were used in this club.
        /// </summary>
        public static List<string> GetExistingFolioTransactionIDs(Club club)
        {
            // Gets an empty list when the club has no folio rows; it collects every row's ID,
            // keeping duplicates and the order the reader returns them, since the query has no
            // ORDER BY.
            List<string> ret = new List<string>();

            IDbCommand command = club.DB.Cmd(" SELECT cbf_folio_id                 FROM  " + club.DB.Prefix + "ICA_TRANSACTION_FOLIO       WHERE (cbf_club = @club)                               ");
            club.DB.Param(command, "@club", club.ID);
            using (IDataReader reader = command.ExecuteReader())
                while (reader.Read())
                {
                    string id = reader[0].ToString();
                    ret.Add(id);
                }

            return ret;
        }

		/// <summary>
		/// Inserts a transaction header and returns its new ctx_id, which callers pass as the
		/// transaction argument of the Insert methods for detail rows. New transactions start with
		/// ctx_reconciled 0.
		/// </summary>
		public static int CreateAccountTransaction(Club club,int type,string user_remarks,DateTime date)
		{
			// write changes to Transactions
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TRANSACTION (ctx_club,ctx_type,ctx_date,ctx_user_remarks,ctx_date_entered,ctx_date_modified,ctx_reconciled)  values (@club,@type,@date,@remarks,@date_entered,@date_entered,0)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@type",type);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@remarks",new StringFormat(512),user_remarks);
			// One DateTime.Now value is bound once and used for both ctx_date_entered and
			// ctx_date_modified, so a new row's two timestamps are identical;
			// UpdateAccountTransaction later moves only the modified one.
			club.DB.Param(cmd,"@date_entered",DateTime.Now);
			cmd.ExecuteNonQuery();

			// get the new transaction ID
			cmd = club.DB.Cmd("SELECT @@IDENTITY");
			// Reads the identity value produced by the insert above and parses its text form as an
			// int; if the reader yields no row the method returns 0.
			using (IDataReader reader = cmd.ExecuteReader())
				if (reader.Read())
				{
					return int.Parse(reader[0].ToString());
				}

			return 0;
		}

		/// <summary>
		/// Uses the brief name as the full name too and creates a non-petty-cash account.
		/// </summary>
		public static int NewCashAccount(Club club,string name)
		{
			return NewCashAccount(club, name, name);
		}

		/// <summary>
		/// Creates a regular, non-petty-cash account.
		/// </summary>
		public static int NewCashAccount(Club club,string name,string full_name)
		{
			return NewCashAccount(club, name, full_name, false);
		}

		public static int NewCashAccount(Club club, string name, string full_name, bool petty_cash)
		{
			// The petty-cash flag is written straight into the SQL text as the literal 1 or 0
			// rather than bound as a parameter; cca_is_inactive always starts at 0.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ica_cash_account (cca_club,cca_brief_name,cca_full_name,cca_is_petty_cash,cca_is_inactive)  values (@club,@name,@full_name," + (petty_cash ? 1 : 0) + ",0) ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@name",new StringFormat(32),name);
			club.DB.Param(cmd,"@full_name",new StringFormat(128),full_name);
			cmd.ExecuteNonQuery();

			// get the new account ID
			cmd = club.DB.Cmd("SELECT @@IDENTITY");
			// The loop body returns on the first row, so this behaves like a single if-read.
			using (IDataReader reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					return int.Parse(reader[0].ToString());
				}

			return 0;
		}

		/// <summary>
		/// Renames an account using the brief name as the full name and marks it active.
		/// </summary>
		public static bool ChangeCashAccount(Club club,string name,int account)
		{
			return ChangeCashAccount(club, name, account, name);
		}

		/// <summary>
		/// Leaves the account active.
		/// </summary>
		public static bool ChangeCashAccount(Club club,string name,int account,string full_name)
		{
			return ChangeCashAccount(club, name, account, full_name, true);
		}

		/// <summary>
		/// Overwrites both names and the active flag of one account; the club and account pair in
		/// the WHERE clause means an account ID belonging to another club is left untouched.
		/// </summary>
		public static bool ChangeCashAccount(Club club,string name,int account,string full_name,bool active)
		{
			IDbCommand cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ICA_CASH_ACCOUNT     set cca_brief_name = @name,                       cca_full_name  = @full_name,                  cca_is_inactive= @inactive              where cca_club = @club                          and cca_id = @account                     ");
			club.DB.Param(cmd,"@name",new StringFormat(32),name);
			club.DB.Param(cmd,"@full_name",new StringFormat(128),full_name);
			// The column stores the opposite of the argument: active true is written as inactive
			// false.
			club.DB.Param(cmd,"@inactive",!active);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@account",account);
			cmd.ExecuteNonQuery();
			// Always reports true, including when no row matched the club and account pair.
			return true;
		}

		/// <summary>
		/// Moves every cash, expense, income, security and unit ledger row from one account to
		/// another one update at a time. Run this before DeleteCashAccount so that no rows are left
		/// referring to the deleted account.
		/// </summary>
		public static bool ReassignEntries(Club club,int OldAccount,int NewAccount)
		{
			// This command is never executed; only its CommandText is used, as the list of five
			// UPDATE statements that the loop below runs one by one.
			IDbCommand cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ICA_CASH_LEDGER set ccl_cash_account=@new_account       where ccl_club=@club and ccl_cash_account=@old_account;                           update " + club.DB.Prefix + "ICA_EXPENSE set cex_cash_account=@new_account           where cex_club=@club and cex_cash_account=@old_account;                           update " + club.DB.Prefix + "ICA_INCOME set cin_cash_account=@new_account            where cin_club=@club and cin_cash_account=@old_account;                           update " + club.DB.Prefix + "ICA_SECURITY_LEDGER set csl_cash_account=@new_account   where csl_club=@club and csl_cash_account=@old_account;                           update " + club.DB.Prefix + "ICA_UNIT_LEDGER set cul_cash_account=@new_account       where cul_club=@club and cul_cash_account=@old_account;                          ");
			// Splitting on ';' gives one statement per table, and each gets a fresh command with
			// its own parameters.
			foreach (string sql in cmd.CommandText.Split(';'))
			{
				// The text ends with a ';' followed by spaces, so the last piece is blank and is
				// skipped here instead of being run as an empty command.
				if (sql.Trim().Length == 0) continue;
				cmd = club.DB.Cmd(sql);
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd,"@old_account",OldAccount);
				club.DB.Param(cmd,"@new_account",NewAccount);
				cmd.ExecuteNonQuery();
			}
			// Always returns true whether or not any rows referred to the old account.
			return true;
		}


		/// <summary>
		/// Removes only the ICA_CASH_ACCOUNT row; ledger, expense, income, security and unit rows
		/// pointing at it are not touched here, which is why ReassignEntries is run first.
		/// </summary>
		public static bool DeleteCashAccount(Club club,int account)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_CASH_ACCOUNT  where cca_club=@club and cca_id=@account ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@account",account);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Inserts an ICA_TAX_LOT row carrying only the club and returns its new identity, which
		/// can then be passed as tax_lot to InsertSecurityLedger; returns 0 when no identity row is
		/// read.
		/// </summary>
		public static int CreateTaxLot(Club club)
		{
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX_LOT         (ctl_club)                             values (@club)                               ");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			// get the new tax lot
			cmd = club.DB.Cmd("SELECT @@IDENTITY");
			using (IDataReader reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					return int.Parse(reader[0].ToString());
				}

			return 0;
		}

		/// <summary>
		/// Looks up the tax lot of a transaction's security ledger row. Only the first row read is
		/// used, and because the query has no ORDER BY, which row that is when a transaction has
		/// several is not fixed. Returns 0 when the transaction has no security ledger row.
		/// </summary>
		public static int GetTaxLotFromSecLedger(Club club,int transaction_id)
		{
			IDbCommand cmd = club.DB.Cmd(" select csl_tax_lot from " + club.DB.Prefix + "ICA_SECURITY_LEDGER  where csl_club=@club and csl_transaction=@transaction ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction_id);

			using (IDataReader reader = cmd.ExecuteReader())
				if (reader.Read())
				{
					return int.Parse(reader[0].ToString());
				}

			return 0;
		}

		/// <summary>
		/// Rewrites date, type and remarks of an existing transaction header and stamps
		/// ctx_date_modified with the current time; ctx_date_entered keeps the value set when the
		/// row was created. Returns true without checking rows affected.
		/// </summary>
		public static bool UpdateAccountTransaction(Club club,int type,string user_remarks,DateTime date,int TransactionID)
		{
			IDbCommand cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ICA_TRANSACTION     set ctx_date          = @date,                   ctx_type          = @type,                   ctx_user_remarks  = @remarks,                ctx_date_modified = @date_modified     where ctx_club = @club                         and ctx_id   = @transaction              ");
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@type",type);
			club.DB.Param(cmd,"@remarks",new StringFormat(512),user_remarks);
			club.DB.Param(cmd,"@date_modified",DateTime.Now);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",TransactionID);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Sets the payment transaction on a withdrawal and, when asked, copies the withdrawal's
		/// cash amount from its liability ledger row. Returns true whether or not rows were found.
		/// </summary>
		public static bool UpdateWithdrawal(Club club,int TransactionID,int payment_transaction,bool update_cash_amount)
		{
			double cash_amount = 0;

            IDbCommand cmd = club.DB.Cmd(" select cll_amount from " + club.DB.Prefix + "ICA_LIABILITY_LEDGER   where cll_club          = @club                  and cll_transaction   = @transaction       ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",TransactionID);
			using (IDataReader reader = cmd.ExecuteReader())
				if (reader.Read())
				{
					// The liability amount is stored with the opposite sign and negated here; for
					// example a cll_amount of -150.00 gives a cash_amount of 150. The value is
					// unboxed as decimal, so the column must come back as a decimal. Only the
					// first row read is used.
					cash_amount = -(double)((decimal)reader["cll_amount"]);
				}

            // The cwd_cash_amount assignment is appended only when an update was requested and the
            // amount read is non-zero; with no liability row, or a zero amount, the stored cash
            // amount is left unchanged.
            cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ICA_WITHDRAWAL        set cwd_payment_transaction = @payment_trx " + (update_cash_amount && cash_amount != 0 ? ",cwd_cash_amount = @amount " : "") + "  where cwd_club          = @club                  and cwd_transaction   = @transaction       ");
			// A payment transaction of 0 clears the link by storing SQL NULL.
			if (payment_transaction != 0) club.DB.Param(cmd,"@payment_trx",payment_transaction);
			else club.DB.Param(cmd,"@payment_trx",System.Data.SqlTypes.SqlInt32.Null);
			// @amount is bound under exactly the same condition that added it to the SQL text
			// above, so the parameter list always matches the statement.
			if (update_cash_amount && cash_amount != 0) club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)cash_amount);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",TransactionID);
			cmd.ExecuteNonQuery();

			return true;
		}

		/// <summary>
		/// Inserts one income row for a transaction; security and cash_account values of 0 are
		/// stored as NULL.
		/// </summary>
		public static bool InsertIncome(Club club,int transaction,int type,int security,int cash_account,double amount,DateTime exdivdate,DateTime date)
		{
			// When CUtils.RoundDecimalsInDB() is true the amount is rounded to 2 places with
			// Math.Round's default to-even midpoint rule, so 10.126 becomes 10.13 and 2.125
			// becomes 2.12.
			if (CUtils.RoundDecimalsInDB()) amount = Math.Round(amount, 2);

            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_INCOME (      cin_club,               cin_transaction,        cin_type,               cin_security,           cin_cash_account,       cin_amount,             cin_ex_div_date,        cin_date)          values (@club,@transaction,@type,@security,@cash_account,@amount,@exdivdate,@date)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd, "@type", type);
			if (security != 0) club.DB.Param(cmd,"@security",security);
			else club.DB.Param(cmd,"@security",System.Data.SqlTypes.SqlInt32.Null);
			if (cash_account != 0) club.DB.Param(cmd,"@cash_account",cash_account);
			else club.DB.Param(cmd,"@cash_account",System.Data.SqlTypes.SqlInt32.Null);
			club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)amount);
			club.DB.Param(cmd,"@exdivdate",exdivdate);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Inserts one expense row for a transaction; a cash_account of 0 is stored as NULL.
		/// </summary>
		public static bool InsertExpense(Club club,int transaction,bool distribute_by_member,bool is_deductible,int cash_account,double amount,DateTime date)
		{
			if (CUtils.RoundDecimalsInDB()) amount = Math.Round(amount, 2);

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_EXPENSE (cex_club,cex_transaction,cex_does_distribute_by_member,cex_is_deductable,cex_cash_account,cex_amount,cex_date)  values (@club,@transaction,@distribute_by_member,@is_deductible,@cash_account,@amount,@date)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@distribute_by_member",distribute_by_member);
			club.DB.Param(cmd,"@is_deductible",is_deductible);
			if (cash_account == 0) club.DB.Param(cmd,"@cash_account",System.Data.SqlTypes.SqlInt32.Null);
			else club.DB.Param(cmd,"@cash_account",new System.Data.SqlTypes.SqlInt32(cash_account));
			club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)amount);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Inserts the trade detail row for a transaction, storing every numeric value as
		/// decimal(19,6).
		/// </summary>
		public static bool InsertTrade(Club club,int transaction,double price,double shares,double commission,double serviceCharge,bool usesAverageCost,bool isExpense,DateTime date)
		{
			// Under the rounding setting, money values go to 2 places and share counts to 6, so
			// 10.1234567 shares becomes 10.123457.
			if (CUtils.RoundDecimalsInDB())
			{
				price = Math.Round(price, 2);
				shares = Math.Round(shares, 6);
				commission = Math.Round(commission, 2);
				serviceCharge = Math.Round(serviceCharge, 2);
			}

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TRADE (ctr_club,ctr_transaction,ctr_price,ctr_shares,ctr_commission,ctr_service_charge,ctr_uses_average_cost,ctr_service_charge_is_expense,ctr_date)  values (@club,@transaction,@price,@shares,@commission,@service_charge,@uses_average_cost,@is_expense,@date)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@price",new DecimalFormat(19,6),(decimal)price);
			club.DB.Param(cmd,"@shares",new DecimalFormat(19,6),(decimal)shares);
			club.DB.Param(cmd,"@commission",new DecimalFormat(19,6),(decimal)commission);
			club.DB.Param(cmd,"@service_charge",new DecimalFormat(19,6),(decimal)serviceCharge);
			club.DB.Param(cmd,"@uses_average_cost",usesAverageCost);
			club.DB.Param(cmd,"@is_expense",isExpense);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes every income row of the transaction in this club.
		/// </summary>
		public static bool DeleteIncome(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_INCOME where cin_club=@club and cin_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes every expense row of the transaction in this club.
		/// </summary>
		public static bool DeleteExpense(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_EXPENSE where cex_club=@club and cex_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes every trade row of the transaction in this club.
		/// </summary>
		public static bool DeleteTrade(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TRADE where ctr_club=@club and ctr_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds one cash ledger movement for an account and transaction; the amount is rounded to 2
		/// places under the rounding setting.
		/// </summary>
		public static bool InsertCashLedger(Club club,int cash_account,int transaction,DateTime date,double amount)
		{
			if (CUtils.RoundDecimalsInDB()) amount = Math.Round(amount, 2);

			// ccl_balance is written as 0; this method does not compute a running balance.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_CASH_LEDGER (ccl_club,ccl_cash_account,ccl_transaction,ccl_date,ccl_amount,ccl_balance) values (@club,@cash_account,@transaction,@date,@amount,0) ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@cash_account",cash_account);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)amount);
			cmd.ExecuteNonQuery();

			return true;
		}

		public static bool DeleteCashLedger(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_CASH_LEDGER where ccl_club=@club and ccl_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();

			return true;
		}

		/// <summary>
		/// Adds one member liability row for a transaction with cll_balance written as 0.
		/// UpdateWithdrawal reads cll_amount back and negates it, so the sign stored here decides
		/// the sign of the withdrawal's cash amount.
		/// </summary>
		public static bool InsertLiabilityLedger(Club club,int member,int transaction,DateTime date,double amount)
		{
			if (CUtils.RoundDecimalsInDB()) amount = Math.Round(amount, 2);

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_LIABILITY_LEDGER (cll_club,cll_member,cll_transaction,cll_date,cll_amount,cll_balance) values (@club,@member,@transaction,@date,@amount,0) ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",member);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)amount);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes every liability ledger row of the transaction in this club.
		/// </summary>
		public static bool DeleteLiabilityLedger(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_LIABILITY_LEDGER where cll_club=@club and cll_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds one security ledger row tying a transaction to a security and tax lot; a
		/// cash_account of 0 is stored as NULL and both balance columns are written as 0.
		/// </summary>
		public static bool InsertSecurityLedger(Club club,DateTime date,int transaction,int security,int tax_lot,int type,int cash_account,double shares,double cost_basis,double sale_basis)
		{
			if (CUtils.RoundDecimalsInDB())
			{
				cost_basis = Math.Round(cost_basis, 6);
				sale_basis = Math.Round(sale_basis, 6);
				shares = Math.Round(shares, 6);
			}

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_SECURITY_LEDGER (csl_club, csl_date, csl_transaction, csl_security, csl_tax_lot, csl_type, csl_cash_account, csl_shares, csl_security_balance, csl_tax_lot_balance, csl_cost_basis, csl_sale_basis)  values (@club,@date,@transaction,@security,@tax_lot, @type, @cash_account, @shares, 0, 0, @cost_basis, @sale_basis)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@security",security);
			club.DB.Param(cmd,"@tax_lot",tax_lot);
			// The type is bound as a byte with overflow checking, so a value outside 0 to 255,
			// such as 256, throws OverflowException before anything is written.
			club.DB.Param(cmd,"@type",checked((byte)type));
			if (cash_account == 0) club.DB.Param(cmd,"@cash_account",System.Data.SqlTypes.SqlInt32.Null);
			else club.DB.Param(cmd,"@cash_account",new System.Data.SqlTypes.SqlInt32(cash_account));
			club.DB.Param(cmd,"@shares",new DecimalFormat(19,6),(decimal)shares);
			club.DB.Param(cmd,"@cost_basis",new DecimalFormat(19,6),(decimal)cost_basis);
			club.DB.Param(cmd,"@sale_basis",new DecimalFormat(19,6),(decimal)sale_basis);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes every security ledger row of the transaction in this club.
		/// </summary>
		public static bool DeleteSecurityLedger(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_SECURITY_LEDGER where csl_club=@club and csl_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds a unit ledger row with type 0.
		/// </summary>
		public static bool InsertUnitLedger(Club club,DateTime date,int transaction,int member,int cash_account,double cost_basis,double units,bool use_valuation_statement)
		{
			return InsertUnitLedger(club, date, transaction, member, cash_account, cost_basis, units, use_valuation_statement, 0);
		}

		public static bool InsertUnitLedger(Club club,DateTime date,int transaction,int member,int cash_account,double cost_basis,double units,bool use_valuation_statement,int type)
		{
			// Only cost_basis is rounded, to 6 places; units are stored as passed.
			if (CUtils.RoundDecimalsInDB())
			{
				cost_basis = Math.Round(cost_basis, 6);
			}

			// cul_balance is written as 0; a cash_account of 0 is stored as NULL.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_UNIT_LEDGER (cul_club,cul_date,cul_transaction,cul_member,cul_cash_account,cul_units,cul_balance,cul_cost_basis,cul_use_valuation_statement,cul_type)  values (@club,@date,@transaction,@member,@cash_account,@units,0,@cost_basis,@use_valuation_statement,@type)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@member",member);
			if (cash_account == 0) club.DB.Param(cmd,"@cash_account",System.Data.SqlTypes.SqlInt32.Null);
			else club.DB.Param(cmd,"@cash_account",new System.Data.SqlTypes.SqlInt32(cash_account));
			club.DB.Param(cmd,"@units",new DecimalFormat(19,6),(decimal)units);
			club.DB.Param(cmd,"@cost_basis",new DecimalFormat(19,6),(decimal)cost_basis);
			club.DB.Param(cmd,"@use_valuation_statement",use_valuation_statement);
			club.DB.Param(cmd,"@type",type);
			cmd.ExecuteNonQuery();

			return true;
		}

		/// <summary>
		/// Removes every unit ledger row of the transaction, for all members and types; the
		/// four-argument overload narrows this.
		/// </summary>
		public static bool DeleteUnitLedger(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_UNIT_LEDGER where cul_club=@club and cul_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds a petty cash deposit row; unlike most inserts here the amount is stored without the
		/// rounding step.
		/// </summary>
		public static bool InsertPettyCashDeposit(Club club,int transaction,int member,double amount,DateTime date)
		{
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_PETTY_CASH_DEPOSIT (cpc_club,cpc_transaction,cpc_member,cpc_amount,cpc_date)  values (@club,@transaction,@member,@amount,@date) ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@member",member);
			club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)amount);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();

			return true;
		}

		/// <summary>
		/// Removes every petty cash deposit row of the transaction in this club.
		/// </summary>
		public static bool DeletePettyCashDeposit(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_PETTY_CASH_DEPOSIT where cpc_club=@club and cpc_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}



		/// <summary>
		/// Deletes the transaction and then recomputes the unit ledger.
		/// </summary>
		public static bool DeleteTransaction(Club club,int transactionID)
		{
            return DeleteTransaction(club, transactionID, true);
        }

		/// <summary>
		/// Removes a transaction together with its rows in twelve dependent tables, then recomputes
		/// the unit ledger from the transaction's date when runAudit is true. Always returns true.
		/// </summary>
		public static bool DeleteTransaction(Club club,int transactionID,bool runAudit)
		{
            // Fallback start date for the recompute, used when the transaction row is not found.
            DateTime date = DateTime.Now;
			IDbCommand cmd = club.DB.Cmd(" SELECT ctx_date AS DateStamp            FROM " + club.DB.Prefix + "ICA_TRANSACTION  WHERE ctx_club = @club AND                    ctx_id   = @transaction          ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			// The transaction date has to be read before the deletes, because once the
			// ICA_TRANSACTION row is gone it cannot be looked up for the recompute below.
			using (IDataReader reader = cmd.ExecuteReader())
				if (reader.Read())
				{
					date = (DateTime)reader["DateStamp"];
				}

            // Get rid of all other references to the transaction.  Only delete the transaction itself last.

            cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_INDIVIDUAL_REMARKS where cir_club=@club and cir_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER where cdm_club=@club and cdm_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_PETTY_CASH_DEPOSIT     where cpc_club=@club and cpc_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_EXPENSE                where cex_club=@club and cex_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_INCOME                 where cin_club=@club and cin_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_SPINOFF                where cso_club=@club and cso_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TRADE                  where ctr_club=@club and ctr_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_WITHDRAWAL             where cwd_club=@club and cwd_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_LIABILITY_LEDGER       where cll_club=@club and cll_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_SECURITY_LEDGER        where csl_club=@club and csl_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_CASH_LEDGER            where ccl_club=@club and ccl_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_UNIT_LEDGER            where cul_club=@club and cul_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

            // The header row is removed only after all the rows that refer to it are gone.
            cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TRANSACTION            where ctx_club=@club and ctx_id=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transactionID);
			cmd.ExecuteNonQuery();

			// Runs after every delete so the recompute sees the ledgers without this transaction;
			// callers deleting many transactions can pass false and call RunAudit once afterwards.
			if (runAudit) new Valuations(club).Update_Unit_Ledger(date);

			return true;
		}

		/// <summary>
		/// Recomputes the unit ledger from the given date without changing any other rows.
		/// </summary>
		public static void RunAudit(Club club,DateTime Date)
		{
            new Valuations(club).Update_Unit_Ledger(Date);
		}

		/// <summary>
		/// Removes the club-level valuation and all security valuations on exactly the given date,
		/// then recomputes the unit ledger from that date. Always returns true.
		/// </summary>
		public static bool DeleteValuation(Club club,DateTime date)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_CLUB_VALUATION where ccv_club=@club and ccv_date=@date");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_SECURITY_VALUATION where csv_club=@club and csv_date=@date");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();

			new Valuations(club).Update_Unit_Ledger(date);

			return true;
		}

		/// <summary>
		/// Removes every spinoff row of the transaction in this club.
		/// </summary>
		public static bool DeleteSpinoff(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_SPINOFF where cso_club=@club and cso_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Inserts the spinoff detail row for a transaction, storing all numeric values as
		/// decimal(19,6).
		/// </summary>
		public static bool InsertSpinoff(Club club,int transaction,int source_security,int spunoff_security,double cost_basis_fraction,double price_per_share,double parent_price_per_share,double shares_received,DateTime date)
		{
			// Under the rounding setting, share counts and the cost basis fraction keep 6 places
			// and both prices keep 4, so a price of 12.34567 becomes 12.3457.
			if (CUtils.RoundDecimalsInDB())
			{
				shares_received = Math.Round(shares_received, 6);
				parent_price_per_share = Math.Round(parent_price_per_share, 4);
				price_per_share = Math.Round(price_per_share, 4);
				cost_basis_fraction = Math.Round(cost_basis_fraction, 6);
			}


            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_SPINOFF (   cso_club,   cso_transaction,   cso_source_security,   cso_spunoff_security,   cso_cost_basis_fraction,   cso_price_per_share,   cso_parent_price_per_share,   cso_shares_received,    cso_date)  values (   @club,   @transaction,   @source_security,   @spunoff_security,   @cost_basis_fraction,   @price_per_share,   @parent_price_per_share,   @shares_received,    @date)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@source_security",source_security);
			club.DB.Param(cmd,"@spunoff_security",spunoff_security);
			club.DB.Param(cmd,"@cost_basis_fraction",new DecimalFormat(19,6),(decimal)cost_basis_fraction);
			club.DB.Param(cmd,"@price_per_share",new DecimalFormat(19,6),(decimal)price_per_share);
			club.DB.Param(cmd,"@parent_price_per_share",new DecimalFormat(19,6),(decimal)parent_price_per_share);
			club.DB.Param(cmd,"@shares_received",new DecimalFormat(19,6),(decimal)shares_received);
			club.DB.Param(cmd,"@date",date);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes every withdrawal row of the transaction in this club.
		/// </summary>
		public static bool DeleteWithdrawal(Club club,int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_WITHDRAWAL where cwd_club=@club and cwd_transaction=@transaction");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// The withdrawal is always stored with cwd_is_jalvefen1_withdrawal set to 0. A payment
		/// transaction of 0 is stored as NULL.
		/// </summary>
		public static bool InsertWithdrawal(Club club,int transaction,int member,double cash_amount,double flat_fee,double cash_percent_penalty,bool is_full_withdrawal,bool penalty_affects_cash,DateTime date,int payment_transaction)
		{
			// Under the rounding setting all three money and penalty values are rounded to 2
			// places.
			if (CUtils.RoundDecimalsInDB())
			{
				cash_amount = Math.Round(cash_amount, 2);
				flat_fee = Math.Round(flat_fee, 2);
				cash_percent_penalty = Math.Round(cash_percent_penalty, 2);
			}

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ica_withdrawal (cwd_club,cwd_transaction,cwd_member,cwd_cash_amount,cwd_flat_fee,cwd_cash_percent_penalty,cwd_is_full_withdrawal,cwd_penalty_affects_cash,cwd_is_jalvefen1_withdrawal,cwd_date,cwd_payment_transaction)  values (@club,@transaction,@member,@cash_amount,@flat_fee,@cash_percent_penalty,@is_full_withdrawal,@penalty_affects_cash,0,@date,@payment_transaction)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@member",member);
			club.DB.Param(cmd,"@cash_amount",new DecimalFormat(19,6),(decimal)cash_amount);
			club.DB.Param(cmd,"@flat_fee",new DecimalFormat(19,6),(decimal)flat_fee);
			club.DB.Param(cmd,"@cash_percent_penalty",new DecimalFormat(19,6),(decimal)cash_percent_penalty);
			club.DB.Param(cmd,"@is_full_withdrawal",is_full_withdrawal);
			club.DB.Param(cmd,"@penalty_affects_cash",penalty_affects_cash);
			club.DB.Param(cmd,"@date",date);
			if (payment_transaction != 0) club.DB.Param(cmd,"@payment_transaction",payment_transaction);
			else club.DB.Param(cmd,"@payment_transaction",System.Data.SqlTypes.SqlInt32.Null);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Writes the club's settings from the in-memory Club object back to its ica_club row; the
		/// row is matched on the ID alone. Always returns true.
		/// </summary>
		public static bool UpdateClub(Club club)
		{
			IDbCommand cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ica_club set       ccb_ein=@ein,       ccb_uses_naic_distributions=@uses_naic_distributions,       ccb_include_previous_ownership=@include_previous_ownership,       ccb_spinoff_on_market_value=@spinoff_on_market_value,       ccb_dont_audit_units_before=@dont_audit_units_before,       ccb_no_units_from_doe_starting=@no_units_from_doe_starting, \t   ccb_initial_unit_value=@initial_unit_value  where ccb_id=@id ");
			club.DB.Param(cmd,"@ein",new StringFormat(16),club.EIN);
			// Only a yes/no is stored: true when distribution_type equals
			// TAccount.DISTRIBUTION_SCHEME_NAIC and false for any other scheme.
			club.DB.Param(cmd,"@uses_naic_distributions",club.distribution_type == TAccount.DISTRIBUTION_SCHEME_NAIC);
			club.DB.Param(cmd,"@include_previous_ownership",club.include_previous_ownership);
			club.DB.Param(cmd,"@spinoff_on_market_value",club.spinoff_on_market_value);
			club.DB.Param(cmd,"@dont_audit_units_before",club.dont_audit_units_before);
			club.DB.Param(cmd,"@no_units_from_doe_starting",club.no_units_from_doe_starting);
			club.DB.Param(cmd,"@initial_unit_value",new DecimalFormat(19,6),(decimal)club.initial_unit_value);
			club.DB.Param(cmd,"@id",club.ID);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds a distribution row for one member of a transaction; the amount is rounded to 2
		/// places under the rounding setting.
		/// </summary>
		public static bool InsertDistributionToMember(Club club,int transaction,DateTime date,double amount,int type,int member_id)
		{
			if (CUtils.RoundDecimalsInDB()) amount = Math.Round(amount, 2);

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ica_distribution_to_member (cdm_club,cdm_transaction,cdm_date,cdm_amount,cdm_type,cdm_member) values (@club,@transaction,@date,@amount,@type,@member_id) ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@amount",new DecimalFormat(19,6),(decimal)amount);
			// The type is narrowed to a byte with overflow checking, so values above 255 throw
			// rather than wrap.
			club.DB.Param(cmd,"@type",checked((byte)type));
			club.DB.Param(cmd,"@member_id",member_id);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds a remark for one member on a transaction, with the text bound as a 255-character
		/// string parameter.
		/// </summary>
		public static bool InsertIndividualRemarks(Club club,int transaction,DateTime date,string remarks,int member_id)
		{
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ica_individual_remarks (cir_club,cir_transaction,cir_date,cir_remarks,cir_member) values (@club,@transaction,@date,@remarks,@member_id) ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@remarks",new StringFormat(255),remarks);
			club.DB.Param(cmd,"@member_id",member_id);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes only the given member's remarks on the transaction.
		/// </summary>
		public static bool DeleteIndividualRemarks(Club club,int transaction,int member_id)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_INDIVIDUAL_REMARKS where cir_club=@club and cir_transaction=@transaction and cir_member=@member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@member",member_id);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes the remarks of all members on the transaction.
		/// </summary>
		public static bool DeleteIndividualRemarks(Club club, int transaction)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_INDIVIDUAL_REMARKS where cir_club=@club and cir_transaction=@transaction");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@transaction", transaction);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds a club valuation header for a date; DeleteValuation removes it by the same club and
		/// date.
		/// </summary>
		public static bool InsertClubValuation(Club club,DateTime date,bool is_official)
		{
			IDbCommand cmd = club.DB.Cmd(" insert into " + club.DB.Prefix + "ica_club_valuation       (ccv_club,ccv_date,ccv_is_official)  values(@club,@date,@official)       ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@official",is_official);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Adds one security's value on a valuation date; the price is stored as passed, without
		/// the rounding step.
		/// </summary>
		public static bool InsertSecurityValuation(Club club,DateTime date,int security,double price)
		{
			IDbCommand cmd = club.DB.Cmd(" insert into " + club.DB.Prefix + "ICA_SECURITY_VALUATION  (csv_club,csv_date,csv_security,csv_value)               values(@club,@date,@security,@value)                    ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@date",date);
			club.DB.Param(cmd,"@security",security);
			club.DB.Param(cmd,"@value",new DecimalFormat(19,6),(decimal)price);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Removes distribution rows matching the transaction, type and member together; other
		/// types or members on the same transaction are kept.
		/// </summary>
		public static bool DeleteDistributionToMember(Club club,int transaction,int type,int member_id)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER where cdm_club=@club and cdm_transaction=@transaction and cdm_type=@type and cdm_member=@member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@type",checked((byte)type));
			club.DB.Param(cmd,"@member",member_id);
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Narrower form of DeleteUnitLedger that removes only one member's rows of one type on the
		/// transaction.
		/// </summary>
		public static bool DeleteUnitLedger(Club club,int transaction,int member,int type)
		{
			IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_UNIT_LEDGER where cul_club=@club and cul_transaction=@transaction and cul_member=@member and cul_type=@type ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@transaction",transaction);
			club.DB.Param(cmd,"@member",member);
			club.DB.Param(cmd,"@type",checked((byte)type));
			cmd.ExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// Classifies a gain by how long it was held, counting whole months from tax_date to date.
		/// If date is not after tax_date the result is short-term. Example: tax_date 2000-01-15 and
		/// date 2001-01-15 give 12 whole months, 1.0 year, not above 1, so short-term; a date of
		/// 2001-01-20 gives 12.2 months, about 1.017 years, so long-term. The amount only matters
		/// for the 5-year case.
		/// </summary>
		public static int Get_Gain_Type(DateTime date,DateTime tax_date,double amount)
		{
			DateTime u1 = date;
			DateTime u2 = tax_date;
				
			if (date <= tax_date) return TAccount.DIST_US_STCG;

			double deltaMonths = 0;
			// u2 steps forward one month at a time until it passes date, so the count ends one
			// month too high and u2 ends one month past the last step that did not pass; the block
			// below undoes that last step.
			while (u2 <= u1)
			{
				u2 = u2.AddMonths(1);
				deltaMonths++;
			}
			// Afterwards deltaMonths is the number of whole months n for which tax_date plus n
			// months is still on or before date, and u2 is tax_date plus those n months.
			if (deltaMonths != 0)
			{
				deltaMonths--;
				u2 = u2.AddMonths(-1);
			}

			// if we are up to the current date, what's the fractional month that's equal to our period
			if (!u2.Equals(u1)) deltaMonths += .2;

			// When date falls between two month steps, 0.2 has already been added to the month
			// count, so any extra days beyond whole months raise the total just enough to pass a
			// whole-month threshold.
			double holding_years = deltaMonths / 12;

			// Applies only to dates from 2001 up to, but not including, 2003-05-05, with a
			// positive amount and more than 5 years held.
			if (date.Year >= 2001 && date < new DateTime(2003,5,5) && amount > 0 && holding_years > 5) return TAccount.DIST_US_5YCG;
			// Two date windows in 1997 use the month count directly: from 1997-07-29 to year end
			// it needs more than 12 and at most 18 months, and from 1997-01-01 up to 1997-05-07 it
			// needs more than 12 months. Because of the 0.2 addition, 12 months plus a few days
			// already counts as more than 12.
			if ((date >= new DateTime(1997,7,29) && date < new DateTime(1998,1,1) && (deltaMonths > 12 && deltaMonths <= 18)) || (date >= new DateTime(1997,1,1) && date < new DateTime(1997,5,7) && deltaMonths > 12)) return TAccount.DIST_US_MTCG;
			// Held exactly 12 months gives 1.0 and falls through to short-term; strictly more than
			// one year is needed.
			if (holding_years > 1) return TAccount.DIST_US_LTCG;
			return TAccount.DIST_US_STCG;
		}

		/// <summary>
		/// Rounds stored amounts, prices, shares and bases in this club's rows of many tables
		/// directly in the database. Each column is updated by its own statement with no
		/// transaction around them. Always returns true.
		/// </summary>
		public static bool RoundAllDecimalsInDB(Club club)
		{
            // Money amounts are rounded to 2 places and share counts and cost bases to 6; the
            // spinoff columns further down use their own places.
            IDbCommand cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_income                 set cin_amount                 = Round(cin_amount                 ,2) where cin_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_expense                set cex_amount                 = Round(cex_amount                 ,2) where cex_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_trade                  set ctr_price                  = Round(ctr_price                  ,2) where ctr_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_trade                  set ctr_shares                 = Round(ctr_shares                 ,6) where ctr_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_trade                  set ctr_service_charge         = Round(ctr_service_charge         ,2) where ctr_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_trade                  set ctr_commission             = Round(ctr_commission             ,2) where ctr_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_liability_ledger       set cll_amount                 = Round(cll_amount                 ,2) where cll_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_security_ledger        set csl_shares                 = Round(csl_shares                 ,6) where csl_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_security_ledger        set csl_cost_basis             = Round(csl_cost_basis             ,6) where csl_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_security_ledger        set csl_sale_basis             = Round(csl_sale_basis             ,6) where csl_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_unit_ledger            set cul_cost_basis             = Round(cul_cost_basis             ,6) where cul_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_cash_ledger            set ccl_amount                 = Round(ccl_amount                 ,2) where ccl_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_spinoff                set cso_shares_received        = Round(cso_shares_received        ,6) where cso_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			// Here the cost basis fraction is rounded to 4 places and the parent price below to 2,
			// fewer places than InsertSpinoff keeps under the rounding setting.
			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_spinoff                set cso_cost_basis_fraction    = Round(cso_cost_basis_fraction    ,4) where cso_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_spinoff                set cso_price_per_share        = Round(cso_price_per_share        ,4) where cso_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_spinoff                set cso_parent_price_per_share = Round(cso_parent_price_per_share ,2) where cso_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_withdrawal             set cwd_cash_amount            = Round(cwd_cash_amount            ,2) where cwd_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_withdrawal             set cwd_flat_fee               = Round(cwd_flat_fee               ,2) where cwd_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_withdrawal             set cwd_cash_percent_penalty   = Round(cwd_cash_percent_penalty   ,2) where cwd_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("update " + club.DB.Prefix + "ica_distribution_to_member set cdm_amount                 = Round(cdm_amount                 ,2) where cdm_club=@club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();

			return true;
		}
	}
}
