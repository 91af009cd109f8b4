namespace JalmeTro.ClubAccounting
{
	using System;
	using System.Collections;
	using JalmeTro.ClubAccounting ;

	/// <summary>
	/// Expenses: Paying expenses and other club-level disbursements <p>
	/// Methods: CASH, PAY WITH SALE OF VARIOUS STOCKS, COMBINATON</p>
	/// </summary>
	public sealed class Expense
	{
		/// <summary>
		/// Not constructible; all members are static.
		/// </summary>
		private Expense()
		{
		}

		/// <summary>
		/// Insert an expense as a new account transaction	
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="type">See <A href="TAccount.html">TAccount</A>.EXPENSE_<I>name</I></param>
		/// <param name="distscheme">See <A href="TAccount.html">TAccount</A>.DISTSCHEME_<I>name</I></param>
		/// <param name="isdeductible">Boolean flag; true if the expense is business or tax deductible</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="account">ID of a cash or checking account</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="stocks">List of <A href="CLot.html">CLot</A> objects containing the ID of the security, the lot ID, the amount of shares, and the price at which to sell those shares</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpense(Club club,int type,int distscheme,bool isdeductible,double amount,int account,DateTime date,string userRemarks,ArrayList stocks)
		{
			return Expense.RecordExpense(club,type,distscheme,isdeductible,amount,account,date,userRemarks,stocks,null);
		}
		/// <summary>
		/// Insert an expense as a new account transaction	
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="type">See <A href="TAccount.html">TAccount</A>.EXPENSE_<I>name</I></param>
		/// <param name="distscheme">See <A href="TAccount.html">TAccount</A>.DISTSCHEME_<I>name</I></param>
		/// <param name="isdeductible">Boolean flag; true if the expense is business or tax deductible</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="account">ID of a cash or checking account</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="stocks">List of <A href="CLot.html">CLot</A> objects containing the ID of the security, the lot ID, the amount of shares, and the price at which to sell those shares</param>
		/// <param name="progressDialog">Progress dialog.  If null, no dialog.</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpense(Club club,int type,int distscheme,bool isdeductible,double amount,int account,DateTime date,string userRemarks,ArrayList stocks,IProgressHandler progressDialog)
		{
			// Passes 0 as the transaction ID, so this overload always creates a new transaction.
			return Expense.RecordExpense(club,type,distscheme,isdeductible,amount,account,date,userRemarks,stocks,0,progressDialog);
		}

		/// <summary>
		/// Insert an expense as a new account transaction	
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="type">See <A href="TAccount.html">TAccount</A>.EXPENSE_<I>name</I></param>
		/// <param name="distscheme">See <A href="TAccount.html">TAccount</A>.DISTSCHEME_<I>name</I></param>
		/// <param name="isdeductible">Boolean flag; true if the expense is business or tax deductible</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="account">ID of a cash or checking account</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="stocks">List of <A href="CLot.html">CLot</A> objects containing the ID of the security, the lot ID, the amount of shares, and the price at which to sell those shares</param>
		/// <param name="TransactionID">Transaction ID to be changed.  0 if not a change</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpense(Club club,int type,int distscheme,bool isdeductible,double amount,int account,DateTime date,string userRemarks,ArrayList stocks,int TransactionID)
		{
			return Expense.RecordExpense(club,type,distscheme,isdeductible,amount,account,date,userRemarks,stocks,TransactionID,null);
		}

		/// <summary>
		/// Insert an expense as a new account transaction	
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="type">See <A href="TAccount.html">TAccount</A>.EXPENSE_<I>name</I></param>
		/// <param name="distscheme">See <A href="TAccount.html">TAccount</A>.DISTSCHEME_<I>name</I></param>
		/// <param name="isdeductible">Boolean flag; true if the expense is business or tax deductible</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="account">ID of a cash or checking account</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="stocks">List of <A href="CLot.html">CLot</A> objects containing the ID of the security, the lot ID, the amount of shares, and the price at which to sell those shares</param>
		/// <param name="TransactionID">Transaction ID to be changed.  0 if not a change</param>
		/// <param name="progressDialog">Progress dialog.  If null, no dialog.</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpense(Club club,int type,int distscheme,bool isdeductible,double amount,int account,DateTime date,string userRemarks,ArrayList stocks,int TransactionID,IProgressHandler progressDialog)
		{
			// This form is used with ID = 0 to create a new transaction. It's also used with ID <> 0
			// to update a transaction.  In that case, the transaction would already exist.

			CUtils.UpdateProgressDialog(progressDialog,"Saving data ...",0.05);

			Hashtable hshRedoSecurities = new Hashtable();

			// True only when no transaction is open yet. When ChangeExpense calls in with its own
			// transaction open, this call neither begins nor commits, and the outer owner commits
			// everything together.
			bool bTran = (club.DB.Tran == null);

			// When an outer transaction exists, the using expression is null and nothing is
			// disposed here. Otherwise the transaction begun here is disposed at block exit,
			// including uncommitted if an exception escapes before CommitTran.
			using (bTran ? club.DB.BeginTran() : null)
			{

				// Zero means a new expense, so a transaction header is created. A nonzero ID
				// reuses an existing header, which ChangeExpense has already updated, so the ID
				// stays the same across a change.
				if (TransactionID == 0)
					TransactionID = Main.CreateAccountTransaction(club,type,userRemarks,date);

				// Only DISTSCHEME_BY_MEMBER stores true here. Every other scheme is stored as
				// false.
				Main.InsertExpense(club,TransactionID,
					distscheme == TAccount.DISTSCHEME_BY_MEMBER,
					isdeductible,
					account,
					amount,date);

				// The cash ledger gets the negated amount, e.g. an expense of 50.00 is written as
				// -50.00. The full amount is written even when stock lots are also given.
				Main.InsertCashLedger(club,account,TransactionID,date,0 - amount);

				if (stocks != null)
				{
					foreach (CLot lot in stocks)
					{
						// Shares go in negated as a sale, e.g. 10 shares becomes -10. The last
						// argument is shares times price, e.g. 10 × 25.00 = 250.00.
						Main.InsertSecurityLedger(club,date,TransactionID,lot.SecurityID,lot.ID,0,0,0 - lot.Shares,0,lot.Shares * lot.Price);

						// Used as a set keyed by security, so two lots of the same security
						// trigger only one recalculation below. The stored value is never read.
						hshRedoSecurities[lot.SecurityID] = 1;
					}
				}

				// Create unit allocations for by-units expenses

				if (distscheme == TAccount.DISTSCHEME_BY_MEMBER)
				{
					// Members are loaded as of the expense date, so balances reflect that date
					// rather than today.
					ArrayList arrMembers = club.loadAllMembers(date);

					// Count members with a balance

					long lSplit = 0;
					foreach (Member m in arrMembers)
						if (Math.Abs(m.Balance) > 0.0001)
							lSplit ++;

					// A unit ledger row with zero values goes only to members whose balance
					// magnitude exceeds 0.0001, which treats rounding residue as zero. These rows
					// are written before the unit ledger update below runs for this date.
					foreach (Member m in arrMembers)
						if (Math.Abs(m.Balance) > 0.0001)
							Main.InsertUnitLedger(club,date,TransactionID,m.ID,0,0,0,false);
				}

				// This runs after all ledger rows for the transaction are written, so each
				// recalculation sees the new sale rows.
				foreach (int sid in hshRedoSecurities.Keys)
					new AccountingUpdate(club).Security(sid,date,progressDialog);
			
				// This runs for every expense, with or without stocks or per-member rows.
				new Valuations(club).Update_Unit_Ledger(date,progressDialog);

				// Commits only when this call opened the transaction.
				if (bTran)
					club.DB.CommitTran();
			}

			return TransactionID;
		}

		/// <summary>
		/// Delete and replace an Expense transaction in the General Ledger
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="type">See <A href="TAccount.html">TAccount</A>.EXPENSE_<I>name</I></param>
		/// <param name="distscheme">See <A href="TAccount.html">TAccount</A>.DISTSCHEME_<I>name</I></param>
		/// <param name="isdeductible">Boolean flag; true if the expense is business or tax deductible</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="account">ID of a cash or checking account</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="stocks">List of <A href="CLot.html">CLot</A> objects containing the ID of the security, the lot ID, the amount of shares, and the price at which to sell those shares</param>
		/// <param name="transaction">Transaction ID to change</param>
		/// <returns>Always true</returns>
		public static bool ChangeExpense(Club club,int type,int distscheme,bool isdeductible,double amount,int account,DateTime date,string userRemarks,ArrayList stocks,int transaction)
		{
			return Expense.ChangeExpense(club,type,distscheme,isdeductible,amount,account,date,userRemarks,stocks,transaction,null);
		}

		/// <summary>
		/// Delete and replace an Expense transaction in the General Ledger
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="type">See <A href="TAccount.html">TAccount</A>.EXPENSE_<I>name</I></param>
		/// <param name="distscheme">See <A href="TAccount.html">TAccount</A>.DISTSCHEME_<I>name</I></param>
		/// <param name="isdeductible">Boolean flag; true if the expense is business or tax deductible</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="account">ID of a cash or checking account</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="stocks">List of <A href="CLot.html">CLot</A> objects containing the ID of the security, the lot ID, the amount of shares, and the price at which to sell those shares</param>
		/// <param name="transaction">Transaction ID to change</param>
		/// <param name="progressDialog">Progress dialog.  If null, no dialog.</param>
		/// <returns>Always true</returns>
		public static bool ChangeExpense(Club club,int type,int distscheme,bool isdeductible,double amount,int account,DateTime date,string userRemarks,ArrayList stocks,int transaction,IProgressHandler progressDialog)
		{
			// Note that stocks is redundant with the IDs in the DB.  But the caller may
			// want to CHANGE the stock parameters, and this is easier than comparing the
			// arrays piecewise.

			using (club.DB.BeginTran())
			{
				// The header is updated in place, so the transaction ID survives the change while
				// type, remarks and date are replaced.
				Main.UpdateAccountTransaction(club,type,userRemarks,date,transaction);

				// All detail rows are removed before re-recording. RecordExpense only inserts, so
				// skipping any of these deletes would leave duplicate rows.
				Main.DeleteExpense(club,transaction);

				Main.DeleteCashLedger(club,transaction);
				Main.DeleteSecurityLedger(club,transaction);
				Main.DeleteUnitLedger(club,transaction);

				// A transaction is open here, so RecordExpense neither begins nor commits. The
				// nonzero ID also means no new header is created, and the returned ID equals
				// transaction.
				Expense.RecordExpense(club,type,distscheme,isdeductible,amount,account,date,userRemarks,stocks,transaction,progressDialog);

				// One commit covers both the deletions and the re-inserted rows.
				club.DB.CommitTran();
			}

			// Failures surface as exceptions, never as false.
			return true;
		}

		/// <summary>
		/// Insert an expense from petty cash as a new account transaction
		/// This is a special form!  Use this routine ONLY when the expenses are going to 
		/// be paid from a member's deposit in the Petty Cash account.
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="account">ID of the Petty Cash account</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpensePettyCash(Club club,double amount,DateTime date,string userRemarks,int account)
		{
			return Expense.RecordExpensePettyCash(club,amount,date,userRemarks,account,null);}
		

		/// <summary>
		/// Insert an expense from petty cash as a new account transaction
		/// This is a special form!  Use this routine ONLY when the expenses are going to 
		/// be paid from a member's deposit in the Petty Cash account.
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="account">ID of the Petty Cash account</param>
		/// <param name="progressDialog">Progress dialog.  If null, no dialog.</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpensePettyCash(Club club,double amount,DateTime date,string userRemarks,int account,IProgressHandler progressDialog)
		{
			return Expense.RecordExpensePettyCash(club,amount,date,userRemarks,account,0,progressDialog);
		}

		/// <summary>
		/// Insert an expense from petty cash as a new account transaction
		/// This is a special form!  Use this routine ONLY when the expenses are going to 
		/// be paid from a member's deposit in the Petty Cash account.
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="account">ID of the Petty Cash account</param>
		/// <param name="TransactionID">Transaction ID to be changed.  0 if not a change</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpensePettyCash(Club club,double amount,DateTime date,string userRemarks,int account,int TransactionID)
		{
			return Expense.RecordExpensePettyCash(club,amount,date,userRemarks,account,TransactionID,null);
		}

		/// <summary>
		/// Insert an expense from petty cash as a new account transaction
		/// This is a special form!  Use this routine ONLY when the expenses are going to 
		/// be paid from a member's deposit in the Petty Cash account.
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="account">ID of the Petty Cash account</param>
		/// <param name="TransactionID">Transaction ID to be changed.  0 if not a change</param>
		/// <param name="progressDialog">Progress dialog.  If null, no dialog.</param>
		/// <returns>The transaction ID</returns>
		public static int RecordExpensePettyCash(Club club,double amount,DateTime date,string userRemarks,int account,int TransactionID,IProgressHandler progressDialog)
		{
			// This form is used with ID = 0 to create a new transaction. It's also used with ID <> 0
			// to update a transaction.  In that case, the transaction would already exist.

			CUtils.UpdateProgressDialog(progressDialog,"Saving data ...",0.05);

			bool bTran = (club.DB.Tran == null);

			using (bTran ? club.DB.BeginTran() : null)
			{

				// The transaction type is always EXPENSE_PETTY_CASH, whatever the caller intends.
				if (TransactionID == 0)
					TransactionID = Main.CreateAccountTransaction(
						club,
						TAccount.EXPENSE_PETTY_CASH,
						userRemarks,
						date
						);

				// Only a negated cash ledger row is written, e.g. 30.00 becomes -30.00. No
				// expense, security or unit ledger rows are written, and no valuation update runs.
				Main.InsertCashLedger(club,account,TransactionID,date,0 - amount);

				if (bTran)
					club.DB.CommitTran();
			}

			return TransactionID;
		}

		/// <summary>
		/// Delete and replace an expense from petty cash transaction in the General Ledger
		/// This is a special form!  Use this routine ONLY when the expenses are going to 
		/// be paid from a member's deposit in the Petty Cash account.
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="account">ID of the Petty Cash account</param>
		/// <param name="transaction">Transaction ID to change</param>
		/// <returns>Always true</returns>
		public static bool ChangeExpensePettyCash(Club club,double amount,DateTime date,string userRemarks,int account,int transaction)
		{
			return Expense.ChangeExpensePettyCash(club,amount,date,userRemarks,account,transaction,null);
		}

		/// <summary>
		/// Delete and replace an expense from petty cash transaction in the General Ledger
		/// This is a special form!  Use this routine ONLY when the expenses are going to 
		/// be paid from a member's deposit in the Petty Cash account.
		/// </summary>
		/// <param name="club">See JalmeTro.ClubAccounting.Club</param>
		/// <param name="amount">Cost of the expense</param>
		/// <param name="date" >Date of the transaction</param>
		/// <param name="userRemarks" >User-defined comments</param>
		/// <param name="account">ID of the Petty Cash account</param>
		/// <param name="transaction">Transaction ID to change</param>
		/// <param name="progressDialog">Progress dialog.  If null, no dialog.</param>
		/// <returns>Always true</returns>
		public static bool ChangeExpensePettyCash(Club club,double amount,DateTime date,string userRemarks,int account,int transaction,IProgressHandler progressDialog)
		{
			using (club.DB.BeginTran())
			{
				Main.UpdateAccountTransaction(club,TAccount.EXPENSE_PETTY_CASH,userRemarks,date,transaction);

				// Only the cash ledger row is deleted, because that is the only detail row
				// RecordExpensePettyCash writes.
				Main.DeleteCashLedger(club,transaction);

				// This runs inside this method's transaction with a nonzero ID, so it neither
				// opens a transaction nor creates a header.
				Expense.RecordExpensePettyCash(club,amount,date,userRemarks,account,transaction,progressDialog);

				club.DB.CommitTran();
			}

			return true;
		}
	}
}
