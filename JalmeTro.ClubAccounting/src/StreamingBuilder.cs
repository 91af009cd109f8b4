/*
 * Writes a club's records to the database one at a time, inside one transaction. The constructor
 * opens the transaction and empties the club. Each Build call first inserts the pending record and
 * then makes a new one current, and Dispose inserts the last one and commits. Flush does the
 * inserting: it hands the current record to a FlushHelper visitor, whose Visit method calls the
 * matching FlushXXX method, and that method reads the record back through a typed property that
 * returns it only while it is still current. Cash accounts, members, securities, tax lots,
 * transactions and club valuations are also kept in lookup tables, so later Build calls can be
 * given them as parents. Because a record is inserted only when the next one is started, rows
 * reach the database in build order, and each record is written with the state it has at that
 * moment.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// The constructor begins a transaction, so every builder *must* be
	/// disposed to flush the last record and commit, or things will get
	/// really messed up.
	/// </summary>
	public abstract class StreamingBuilder : IDisposable
	{
		/// <summary>
		/// The club every record must belong to. Build methods that take parent records compare
		/// each parent's Club to it by reference.
		/// </summary>
		Club _club;
		/// <summary>
		/// Handle returned by DB.BeginTran. While it is non-null the transaction is still open, and
		/// Dispose sets it to null so its commit runs only once.
		/// </summary>
		IDisposable _tran;
		public int builder_prs_id = 0;

		public Hashtable IncompleteProfiles = new Hashtable();
        /// <summary>
        /// Lookup tables keyed by record ID, stored as a boxed int. The matching Build methods fill
        /// them. Building the same ID twice replaces the earlier object here, but both records are
        /// still inserted.
        /// </summary>
        protected Hashtable CashAccountBuffer = new Hashtable();
        protected Hashtable MemberBuffer = new Hashtable();
		protected Hashtable SecurityBuffer = new Hashtable();
		protected Hashtable TaxLotBuffer = new Hashtable();
		protected Hashtable TransactionBuffer = new Hashtable();
		/// <summary>
		/// Keyed by the valuation's DateTime rather than an ID, so a lookup succeeds only with an
		/// exactly equal value, time of day included. Unlike the other buffers it is private, so
		/// derived builders cannot reach it directly.
		/// </summary>
		Hashtable ClubValuationBuffer = new Hashtable();

		/// <summary>
		/// Protected, so only derived builders can create one. A null club throws before any
		/// transaction is opened.
		/// </summary>
		protected StreamingBuilder(Club club)
		{
			if(club == null)
			{
				throw new ArgumentNullException("club");
			}

			_club = club;

			// BeginTran comes before EmptyClub, so the clearing runs with the transaction already
			// open. Dispose later commits this same transaction.
			_tran = this.Club.DB.BeginTran();

			this.Club.EmptyClub(true);
		}

        public Club Club
        {
            get { return _club; }
        }

		/// <summary>
		/// Returns null for an ID that was never built, because Hashtable gives null for a missing
		/// key and casting null succeeds. The int key is boxed and compared by value, so
		/// BuildCashAccount(7) followed by GetCashAccount(7) returns that same object.
		/// </summary>
		public StreamingCashAccount GetCashAccount(int id)
		{
			return (StreamingCashAccount) CashAccountBuffer[id];
		}

        /// <summary>
        /// Same lookup rule as GetCashAccount: null for an unknown ID. This is the way to reach a
        /// member after other records have been built.
        /// </summary>
        public Member GetMember(int id)
		{
			return (Member) MemberBuffer[id];
		}

		/// <summary>
		/// Same lookup rule: null for an ID that BuildSecurity never received.
		/// </summary>
		public StreamingSecurity GetSecurity(int id)
		{
			return (StreamingSecurity) SecurityBuffer[id];
		}

		/// <summary>
		/// Same lookup rule: null for an ID that BuildTaxLot never received.
		/// </summary>
		public StreamingTaxLot GetTaxLot(int id)
		{
			return (StreamingTaxLot) TaxLotBuffer[id];
		}

		/// <summary>
		/// Same lookup rule. The object returned is the one to pass as the transaction argument of
		/// the entry Build methods.
		/// </summary>
		public StreamingTransaction GetTransaction(int id)
		{
			return (StreamingTransaction) TransactionBuffer[id];
		}

		/// <summary>
		/// Needs the exact DateTime given to BuildClubValuation. A value differing only in time of
		/// day returns null.
		/// </summary>
		public StreamingClubValuation GetClubValuation(DateTime date)
		{
			return (StreamingClubValuation) ClubValuationBuffer[date];
		}

		/// <summary>
		/// Inserts the pending record, if there is one, and leaves no record current. Every Build
		/// method and Dispose call this first, which is why rows reach the database in the order
		/// their records were built.
		/// </summary>
		protected void Flush()
		{
			// Null before the first Build and right after a previous Flush, so a second Flush in a
			// row inserts nothing.
			if(_current != null)
			{
				// The helper is created once, on the first flush, and reused afterward.
				if(_helper == null)
				{
					_helper = new FlushHelper(this);
				}
				// The record's Visit calls the helper method for its own type, and that method
				// calls the matching FlushXXX. _current must still be set at this point, because
				// the FlushXXX methods read the record through properties that return null once it
				// is no longer current.
				_current.Visit(_helper);

				// Cleared only after the insert returns. If a FlushXXX throws, the record stays
				// current.
				_current = null;
			}
		}

		/// <summary>
		/// Maps each record type to its FlushXXX method. The record passed to each Visit method is
		/// not used; the FlushXXX method reads the same object back through the builder's
		/// properties.
		/// </summary>
		private class FlushHelper : DrataRenVisitor
		{
			/// <summary>
			/// The builder whose FlushXXX methods are called. It is set once in the constructor.
			/// </summary>
			StreamingBuilder _mom;

			public FlushHelper(StreamingBuilder mom)
			{
				_mom = mom;
			}

			public void VisitCashAccount(StreamingCashAccount cashAccount)
			{
				_mom.FlushCashAccount();
			}

            /// <summary>
            /// The Member record comes through the same visitor path as the Streaming types, ending
            /// in FlushMember.
            /// </summary>
            public void VisitMember(Member member)
            {
                _mom.FlushMember();
            }

			public void VisitSecurity(StreamingSecurity security)
			{
				_mom.FlushSecurity();
			}

			public void VisitCashEntry(StreamingCashEntry cashEntry)
			{
				_mom.FlushCashEntry();
			}

			public void VisitClubValuation(StreamingClubValuation clubValuation)
			{
				_mom.FlushClubValuation();
			}

			public void VisitDistribution(StreamingDistribution distribution)
			{
				_mom.FlushDistribution();
			}

			public void VisitExpense(StreamingExpense expense)
			{
				_mom.FlushExpense();
			}

			public void VisitIncome(StreamingIncome income)
			{
				_mom.FlushIncome();
			}

			public void VisitLiabilityEntry(StreamingLiabilityEntry liabilityEntry)
			{
				_mom.FlushLiabilityEntry();
			}

			public void VisitPettyCashDeposit(StreamingPettyCashDeposit pettyCashDeposit)
			{
				_mom.FlushPettyCashDeposit();
			}

            public void VisitSecurityEntry(StreamingSecurityEntry securityEntry)
            {
                _mom.FlushSecurityEntry();
            }

            public void VisitSecurityValuation(StreamingSecurityValuation securityValuation)
			{
				_mom.FlushSecurityValuation();
			}

			public void VisitSpinoff(StreamingSpinoff spinoff)
			{
				_mom.FlushSpinoff();
			}

			public void VisitTaxLot(StreamingTaxLot taxLot)
			{
				_mom.FlushTaxLot();
			}

			public void VisitTrade(StreamingTrade trade)
			{
				_mom.FlushTrade();
			}

			public void VisitTransaction(StreamingTransaction transaction)
			{
				_mom.FlushTransaction();
			}

			public void VisitUnitEntry(StreamingUnitEntry unitEntry)
			{
				_mom.FlushUnitEntry();
			}

			public void VisitWithdrawal(StreamingWithdrawal withdrawal)
			{
				_mom.FlushWithdrawal();
			}

			public void VisitDepositRemark(StreamingDepositRemark depositRemark)
			{
				_mom.FlushDepositRemark();
			}
		}


		/// <summary>
		/// Created lazily by Flush and kept for the builder's lifetime.
		/// </summary>
		FlushHelper _helper;

		/// <summary>
		/// The one record waiting to be inserted, or null. Each Build method assigns it together
		/// with exactly one of the typed fields below.
		/// </summary>
		DrataRenRecord _current;
        /// <summary>
        /// The typed fields keep the last record of each kind even after it has been flushed. The
        /// public properties hide them unless they are the current record.
        /// </summary>
        StreamingCashAccount _cashAccount;
        Member _member;
        StreamingSecurity _security;
		StreamingCashEntry _cashEntry;
		StreamingClubValuation _clubValuation;
		StreamingDistribution _distribution;
		StreamingExpense _expense;
		StreamingIncome _income;
		StreamingLiabilityEntry _liabilityEntry;
		StreamingPettyCashDeposit _pettyCashDeposit;
		StreamingSecurityEntry _securityEntry;
		StreamingSecurityValuation _securityValuation;
		StreamingSpinoff _spinoff;
		StreamingTaxLot _taxLot;
		StreamingTrade _trade;
		StreamingTransaction _transaction;
		StreamingUnitEntry _unitEntry;
		StreamingWithdrawal _withdrawal;
		StreamingDepositRemark _depositRemark;

		/// <summary>
		/// Returns the cash account only while it is the pending record. After any other Build call
		/// this returns null, and GetCashAccount is the way to reach it. Casting both sides to
		/// object forces a reference comparison.
		/// </summary>
		public StreamingCashAccount CashAccount
		{
			get
			{
				if((object) _current != (object) _cashAccount)
				{
					return null;
				}

				return _cashAccount;
			}
		}

        /// <summary>
        /// Unlike the other properties, this one has no _current check. It returns the last member
        /// built even after other records have been started.
        /// </summary>
        public Member Member
        {
            get
            {
                return _member;
            }
        }

		/// <summary>
		/// Same rule as CashAccount: null unless this security is the pending record.
		/// </summary>
		public StreamingSecurity Security
		{
			get
			{
				if((object) _current != (object) _security)
				{
					return null;
				}

				return _security;
			}
		}

		/// <summary>
		/// Null once another record has been built, because cash entries are not kept in any
		/// buffer.
		/// </summary>
		public StreamingCashEntry CashEntry
		{
			get
			{
				if((object) _current != (object) _cashEntry)
				{
					return null;
				}

				return _cashEntry;
			}
		}

		/// <summary>
		/// Null once another record is current; GetClubValuation finds it again by date.
		/// </summary>
		public StreamingClubValuation ClubValuation
		{
			get
			{
				if((object) _current != (object) _clubValuation)
				{
					return null;
				}

				return _clubValuation;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties. Distributions are not buffered.
		/// </summary>
		public StreamingDistribution Distribution
		{
			get
			{
				if((object) _current != (object) _distribution)
				{
					return null;
				}

				return _distribution;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties. Expenses are not buffered.
		/// </summary>
		public StreamingExpense Expense
		{
			get
			{
				if((object) _current != (object) _expense)
				{
					return null;
				}

				return _expense;
			}
		}

		/// <summary>
		/// Same _current rule. Callers fill in optional parts, such as the account or the security,
		/// through this property before the next Build.
		/// </summary>
		public StreamingIncome Income
		{
			get
			{
				if((object) _current != (object) _income)
				{
					return null;
				}

				return _income;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingLiabilityEntry LiabilityEntry
		{
			get
			{
				if((object) _current != (object) _liabilityEntry)
				{
					return null;
				}

				return _liabilityEntry;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingPettyCashDeposit PettyCashDeposit
		{
			get
			{
				if((object) _current != (object) _pettyCashDeposit)
				{
					return null;
				}

				return _pettyCashDeposit;
			}
		}

        /// <summary>
        /// Same _current rule as the other properties.
        /// </summary>
        public StreamingSecurityEntry SecurityEntry
        {
            get
            {
                if ((object)_current != (object)_securityEntry)
                {
                    return null;
                }

                return _securityEntry;
            }
        }

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingSecurityValuation SecurityValuation
		{
			get
			{
				if((object) _current != (object) _securityValuation)
				{
					return null;
				}

				return _securityValuation;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingSpinoff Spinoff
		{
			get
			{
				if((object) _current != (object) _spinoff)
				{
					return null;
				}

				return _spinoff;
			}
		}

		/// <summary>
		/// Same _current rule; GetTaxLot finds the lot again by ID.
		/// </summary>
		public StreamingTaxLot TaxLot
		{
			get
			{
				if((object) _current != (object) _taxLot)
				{
					return null;
				}

				return _taxLot;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingTrade Trade
		{
			get
			{
				if((object) _current != (object) _trade)
				{
					return null;
				}

				return _trade;
			}
		}

		/// <summary>
		/// Same _current rule; GetTransaction finds the transaction again by ID.
		/// </summary>
		public StreamingTransaction Transaction
		{
			get
			{
				if((object) _current != (object) _transaction)
				{
					return null;
				}

				return _transaction;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingUnitEntry UnitEntry
		{
			get
			{
				if((object) _current != (object) _unitEntry)
				{
					return null;
				}

				return _unitEntry;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingWithdrawal Withdrawal
		{
			get
			{
				if((object) _current != (object) _withdrawal)
				{
					return null;
				}

				return _withdrawal;
			}
		}

		/// <summary>
		/// Same _current rule as the other properties.
		/// </summary>
		public StreamingDepositRemark DepositRemark
		{
			get
			{
				if((object) _current != (object) _depositRemark)
				{
					return null;
				}

				return _depositRemark;
			}
		}

        #region FlushXXX implementation

        /// <summary>
        /// Inserts the pending cash account. Text columns go through the Param overload that also
        /// takes a format value, here from CAccount, while IDs and flags use the plain overload.
        /// Like every FlushXXX, it runs only from Flush while this record is still current;
        /// otherwise this.CashAccount would be null and the first parameter would throw.
        /// </summary>
        protected virtual void FlushCashAccount()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_CASH_ACCOUNT (
					cca_brief_name,
					cca_club,
					cca_full_name,
					cca_id,
					cca_is_petty_cash,
                    cca_is_inactive
				) values (
					@cca_brief_name,
					@cca_club,
					@cca_full_name,
					@cca_id,
					@cca_is_petty_cash,
                    @cca_is_inactive
				) ");

			this.Club.DB.Param(cmd, "@cca_brief_name", CAccount.BriefNameFormat, this.CashAccount.BriefName);
			this.Club.DB.Param(cmd, "@cca_club", this.CashAccount.Club.ID);
			this.Club.DB.Param(cmd, "@cca_full_name", CAccount.FullNameFormat, this.CashAccount.FullName);
			this.Club.DB.Param(cmd, "@cca_id", this.CashAccount.ID);
			this.Club.DB.Param(cmd, "@cca_is_petty_cash", this.CashAccount.IsPettyCash);
            this.Club.DB.Param(cmd, "@cca_is_inactive", this.CashAccount.IsInactive);
			
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Club and date are read from the owning transaction at flush time, so the row's date
		/// equals the transaction's date as it stands then.
		/// </summary>
		protected virtual void FlushCashEntry()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_CASH_LEDGER (
					ccl_amount,
					ccl_balance,
					ccl_cash_account,
					ccl_club,
					ccl_date,
					ccl_transaction
				) values (
					@ccl_amount,
					@ccl_balance,
					@ccl_cash_account,
					@ccl_club,
					@ccl_date,
					@ccl_transaction
				) ");

			// Amount and balance both use Cash.Format. The balance is written as the entry holds
			// it; nothing here computes it.
			this.Club.DB.Param(cmd, "@ccl_amount", Cash.Format, this.CashEntry.Amount);
			this.Club.DB.Param(cmd, "@ccl_balance", Cash.Format, this.CashEntry.Balance);
			this.Club.DB.Param(cmd, "@ccl_cash_account", this.CashEntry.Account.ID);
			this.Club.DB.Param(cmd, "@ccl_club", this.CashEntry.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@ccl_date", this.CashEntry.Transaction.Date);
			this.Club.DB.Param(cmd, "@ccl_transaction", this.CashEntry.Transaction.ID);
			
			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Writes only club, date and the official flag. Security valuations built under it later
		/// copy its club and date into their own rows.
		/// </summary>
		protected virtual void FlushClubValuation()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_CLUB_VALUATION (
					ccv_club,
					ccv_date,
					ccv_is_official
				) values (
					@ccv_club,
					@ccv_date,
					@ccv_is_official
				) ");

			this.Club.DB.Param(cmd, "@ccv_club", this.ClubValuation.Club.ID);
			this.Club.DB.Param(cmd, "@ccv_date", this.ClubValuation.Date);
			this.Club.DB.Param(cmd, "@ccv_is_official", this.ClubValuation.IsOfficial);
			
			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Like the other ledger-style rows, this takes club and date from the transaction and
		/// links the member by ID.
		/// </summary>
		protected virtual void FlushDistribution()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_DISTRIBUTION_TO_MEMBER (
					cdm_amount,
					cdm_club,
					cdm_date,
					cdm_member,
					cdm_transaction,
					cdm_type
				) values (
					@cdm_amount,
					@cdm_club,
					@cdm_date,
					@cdm_member,
					@cdm_transaction,
					@cdm_type
				) ");

			this.Club.DB.Param(cmd, "@cdm_amount", Cash.Format, this.Distribution.Amount);
			this.Club.DB.Param(cmd, "@cdm_club", this.Distribution.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cdm_date", this.Distribution.Transaction.Date);
			this.Club.DB.Param(cmd, "@cdm_member", this.Distribution.Member.ID);
			this.Club.DB.Param(cmd, "@cdm_transaction", this.Distribution.Transaction.ID);
			// The type enum is cast to byte, so the column receives its numeric value. This holds
			// for every (byte) cast in these inserts.
			this.Club.DB.Param(cmd, "@cdm_type", (byte) this.Distribution.Type);
			
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Expense rows carry both the owning transaction and the cash account the amount applies
		/// to, along with two flags written as they stand.
		/// </summary>
		protected virtual void FlushExpense()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_EXPENSE (
					cex_amount,
					cex_cash_account,
					cex_club,
					cex_date,
					cex_does_distribute_by_member,
					cex_is_deductable,
					cex_transaction
				) values (
					@cex_amount,
					@cex_cash_account,
					@cex_club,
					@cex_date,
					@cex_does_distribute_by_member,
					@cex_is_deductable,
					@cex_transaction
				) ");

			this.Club.DB.Param(cmd, "@cex_amount", Cash.Format, this.Expense.Amount);
			this.Club.DB.Param(cmd, "@cex_cash_account", this.Expense.Account.ID);
			this.Club.DB.Param(cmd, "@cex_club", this.Expense.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cex_date", this.Expense.Transaction.Date);
			this.Club.DB.Param(cmd, "@cex_does_distribute_by_member", this.Expense.DoesDistributeByMember);
			this.Club.DB.Param(cmd, "@cex_is_deductable", this.Expense.IsDeductable);
			this.Club.DB.Param(cmd, "@cex_transaction", this.Expense.Transaction.ID);

			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Account and Security are both optional here. A null one is written as SqlInt32.Null
		/// instead of reading .ID, so an income row can have neither.
		/// </summary>
		protected virtual void FlushIncome()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_INCOME (
					cin_amount,
					cin_cash_account,
					cin_club,
					cin_date,
					cin_ex_div_date,
					cin_security,
					cin_transaction,
					cin_type
				) values (
					@cin_amount,
					@cin_cash_account,
					@cin_club,
					@cin_date,
					@cin_ex_div_date,
					@cin_security,
					@cin_transaction,
					@cin_type
				) ");

			this.Club.DB.Param(cmd, "@cin_amount", Cash.Format, this.Income.Amount);
			
			// BuildIncome is given no account, so this is null unless one was set on the record
			// before the next Build call.
			if(this.Income.Account != null)
			{
				this.Club.DB.Param(cmd, "@cin_cash_account", this.Income.Account.ID);
			}
			else
			{
				this.Club.DB.Param(cmd, "@cin_cash_account", SqlInt32.Null);
			}

			this.Club.DB.Param(cmd, "@cin_club", this.Income.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cin_date", this.Income.Transaction.Date);
			this.Club.DB.Param(cmd, "@cin_ex_div_date", this.Income.ExDividendDate);

			if(this.Income.Security != null)
			{
				this.Club.DB.Param(cmd, "@cin_security", this.Income.Security.ID);
			}
			else
			{
				this.Club.DB.Param(cmd, "@cin_security", SqlInt32.Null);
			}

			this.Club.DB.Param(cmd, "@cin_transaction", this.Income.Transaction.ID);
			this.Club.DB.Param(cmd, "@cin_type", (byte) this.Income.Type);
			
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Same shape as the cash ledger, but keyed to a member instead of a cash account.
		/// </summary>
		protected virtual void FlushLiabilityEntry()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_LIABILITY_LEDGER (
					cll_amount,
					cll_balance,
					cll_club,
					cll_date,
					cll_member,
					cll_transaction
				) values (
					@cll_amount,
					@cll_balance,
					@cll_club,
					@cll_date,
					@cll_member,
					@cll_transaction
				) ");

			this.Club.DB.Param(cmd, "@cll_amount", Cash.Format, this.LiabilityEntry.Amount);
			this.Club.DB.Param(cmd, "@cll_balance", Cash.Format, this.LiabilityEntry.Balance);
			this.Club.DB.Param(cmd, "@cll_club", this.LiabilityEntry.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cll_date", this.LiabilityEntry.Transaction.Date);
			this.Club.DB.Param(cmd, "@cll_member", this.LiabilityEntry.Member.ID);
			this.Club.DB.Param(cmd, "@cll_transaction", this.LiabilityEntry.Transaction.ID);
			
			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Inserts only club and ID into ICA_MEMBER, then calls InsertProfile on the member. It
		/// reads this.Member, which has no _current guard.
		/// </summary>
		protected virtual void FlushMember()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_MEMBER (
					cmb_club,
					cmb_id
				) values (
					@cmb_club,
					@cmb_id
				) ");

			this.Club.DB.Param(cmd, "@cmb_club", this.Member.Club.ID);
			this.Club.DB.Param(cmd, "@cmb_id", this.Member.ID);

			cmd.ExecuteNonQuery();

            // Runs after ExecuteNonQuery, so the member row is already inserted when the profile
            // step starts.
            this.Member.InsertProfile();
		}

		/// <summary>
		/// One member's petty cash deposit within a transaction. Club and date come from that
		/// transaction.
		/// </summary>
		protected virtual void FlushPettyCashDeposit()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_PETTY_CASH_DEPOSIT (
					cpc_amount,
					cpc_club,
					cpc_date,
					cpc_member,
					cpc_transaction
				) values (
					@cpc_amount,
					@cpc_club,
					@cpc_date,
					@cpc_member,
					@cpc_transaction
				) ");

			this.Club.DB.Param(cmd, "@cpc_amount", Cash.Format, this.PettyCashDeposit.Amount);
			this.Club.DB.Param(cmd, "@cpc_club", this.PettyCashDeposit.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cpc_date", this.PettyCashDeposit.Transaction.Date);
			this.Club.DB.Param(cmd, "@cpc_member", this.PettyCashDeposit.Member.ID);
			this.Club.DB.Param(cmd, "@cpc_transaction", this.PettyCashDeposit.Transaction.ID);
			
			cmd.ExecuteNonQuery();			
		}

		protected virtual void FlushSecurity()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into " + this.Club.DB.Prefix + @"ica_security (
				 cse_id,                            
				 cse_club,                          
				 cse_symbol,                        
				 cse_description,                   
				 cse_name,                          
				 cse_quote_id,                      
				 cse_is_tax_free,                   
				 cse_is_drip,                       
				 cse_uses_average_cost_method,      
				 cse_type,                          
				 cse_subtype,                       
				 cse_exchange                   
			) values(                              
				@id,                               
				@club,                             
				@symbol,                           
				@description,                      
				@name,                             
				@quote_id,                         
				@tax_free,                         
				@is_drip,                          
				@acm,                              
				@type,                             
				@subtype,                          
				@exchange                      
				)                                 ");

			this.Club.DB.Param(cmd, "@id", this.Security.ID);
			this.Club.DB.Param(cmd, "@club", this.Security.Club.ID);
			// The format fields are fully qualified because, inside this class, the name Security
			// refers to the property, not the type.
			this.Club.DB.Param(cmd, "@symbol", JalmeTro.ClubAccounting.Security.SymbolFormat, this.Security.Symbol);
			this.Club.DB.Param(cmd, "@description", JalmeTro.ClubAccounting.Security.DescriptionFormat, this.Security.Description);
			this.Club.DB.Param(cmd, "@name", JalmeTro.ClubAccounting.Security.NameFormat, this.Security.Name);
			this.Club.DB.Param(cmd, "@quote_id", this.Security.QuoteID);
			this.Club.DB.Param(cmd, "@tax_free", this.Security.IsTaxFree);
			this.Club.DB.Param(cmd, "@is_drip", this.Security.IsDRIP);
			this.Club.DB.Param(cmd, "@acm", this.Security.UsesAverageCostMethod);
			this.Club.DB.Param(cmd, "@type", (byte) this.Security.Type.MainType);
			this.Club.DB.Param(cmd, "@subtype", (byte) this.Security.Type.Subtype);
			this.Club.DB.Param(cmd, "@exchange", JalmeTro.ClubAccounting.Security.ExchangeFormat, this.Security.Exchange);

			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// A security entry links a transaction, a security and a tax lot. Its cash account is
		/// optional.
		/// </summary>
		protected virtual void FlushSecurityEntry()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_SECURITY_LEDGER (
					csl_cash_account,
					csl_club,
					csl_cost_basis,
					csl_date,
					csl_sale_basis,
					csl_security,
					csl_security_balance,
					csl_shares,
					csl_tax_lot,
					csl_tax_lot_balance,
					csl_transaction,
					csl_type
				) values (
					@csl_cash_account,
					@csl_club,
					@csl_cost_basis,
					@csl_date,
					@csl_sale_basis,
					@csl_security,
					@csl_security_balance,
					@csl_shares,
					@csl_tax_lot,
					@csl_tax_lot_balance,
					@csl_transaction,
					@csl_type
				) ");

            // A missing cash account is written as SqlInt32.Null, as with income.
            if (this.SecurityEntry.CashAccount != (StreamingCashAccount) null)
            {
			    this.Club.DB.Param(cmd, "@csl_cash_account", SecurityEntry.CashAccount.ID);
            }
            else
            {
			    this.Club.DB.Param(cmd, "@csl_cash_account", SqlInt32.Null);
            }

			this.Club.DB.Param(cmd, "@csl_club", this.SecurityEntry.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@csl_cost_basis", Cash.Format, this.SecurityEntry.CostBasis);
			this.Club.DB.Param(cmd, "@csl_date", this.SecurityEntry.Transaction.Date);
			this.Club.DB.Param(cmd, "@csl_sale_basis", Cash.Format, this.SecurityEntry.SaleBasis);
			this.Club.DB.Param(cmd, "@csl_security", this.SecurityEntry.Security.ID);
			// Share counts and both balances use Shares.Format, while cost and sale basis use
			// Cash.Format.
			this.Club.DB.Param(cmd, "@csl_security_balance", Shares.Format, this.SecurityEntry.SecurityBalance);
			this.Club.DB.Param(cmd, "@csl_shares", Shares.Format, this.SecurityEntry.Shares);
			// Lot is not null-checked here. BuildSecurityEntry already read lot.Club, so a null
			// lot would have thrown there.
			this.Club.DB.Param(cmd, "@csl_tax_lot", this.SecurityEntry.Lot.ID);
			this.Club.DB.Param(cmd, "@csl_tax_lot_balance", Shares.Format, SecurityEntry.TaxLotBalance);
			this.Club.DB.Param(cmd, "@csl_transaction", this.SecurityEntry.Transaction.ID);
			this.Club.DB.Param(cmd, "@csl_type", (byte) this.SecurityEntry.Type);


			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Club and date come from the parent club valuation, not from the security valuation
		/// itself.
		/// </summary>
		protected virtual void FlushSecurityValuation()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_SECURITY_VALUATION (
					csv_club,
					csv_date,
					csv_security,
					csv_value
				) values (
					@csv_club,
					@csv_date,
					@csv_security,
					@csv_value
				) ");

			this.Club.DB.Param(cmd, "@csv_club", this.SecurityValuation.ClubValuation.Club.ID);
			this.Club.DB.Param(cmd, "@csv_date", this.SecurityValuation.ClubValuation.Date);
			this.Club.DB.Param(cmd, "@csv_security", this.SecurityValuation.Security.ID);
			this.Club.DB.Param(cmd, "@csv_value", Cash.Format, this.SecurityValuation.Value);
			
			cmd.ExecuteNonQuery();						
		}

		/// <summary>
		/// The cost basis fraction uses its own format from StreamingSpinoff, prices use
		/// Cash.Format, and shares use Shares.Format. BuildSpinoff has already checked that both
		/// securities belong to this club.
		/// </summary>
		protected virtual void FlushSpinoff()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_SPINOFF (
					cso_club,
					cso_cost_basis_fraction,
					cso_date,
					cso_parent_price_per_share,
					cso_price_per_share,
					cso_shares_received,
					cso_source_security,
					cso_spunoff_security,
					cso_transaction
				) values (
					@cso_club,
					@cso_cost_basis_fraction,
					@cso_date,
					@cso_parent_price_per_share,
					@cso_price_per_share,
					@cso_shares_received,
					@cso_source_security,
					@cso_spunoff_security,
					@cso_transaction
				) ");

			this.Club.DB.Param(cmd, "@cso_club", this.Spinoff.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cso_cost_basis_fraction", StreamingSpinoff.CostBasisFractionFormat, this.Spinoff.CostBasisFraction);
			this.Club.DB.Param(cmd, "@cso_date", this.Spinoff.Transaction.Date);
			this.Club.DB.Param(cmd, "@cso_parent_price_per_share", Cash.Format, this.Spinoff.ParentPricePerShare);
			this.Club.DB.Param(cmd, "@cso_price_per_share", Cash.Format, this.Spinoff.PricePerShare);
			this.Club.DB.Param(cmd, "@cso_shares_received", Shares.Format, this.Spinoff.SharesReceived);
			this.Club.DB.Param(cmd, "@cso_source_security", this.Spinoff.SourceSecurity.ID);
			this.Club.DB.Param(cmd, "@cso_spunoff_security", this.Spinoff.SpunoffSecurity.ID);
			this.Club.DB.Param(cmd, "@cso_transaction", this.Spinoff.Transaction.ID);
			
			cmd.ExecuteNonQuery();						
		}

		/// <summary>
		/// The row holds only club and ID. Security entries refer to the lot by ID, and because a
		/// lot is built before the entries that use it, its row is inserted first.
		/// </summary>
		protected virtual void FlushTaxLot()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_TAX_LOT (
					ctl_club,
					ctl_id
				) values (
					@ctl_club,
					@ctl_id
				) ");

			this.Club.DB.Param(cmd, "@ctl_club", this.TaxLot.Club.ID);
			this.Club.DB.Param(cmd, "@ctl_id", this.TaxLot.ID);

			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Commission, price and service charge use Cash.Format, shares use Shares.Format, and the
		/// two flags are passed as they stand.
		/// </summary>
		protected virtual void FlushTrade()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_TRADE (
					ctr_club,
					ctr_commission,
					ctr_date,
					ctr_price,
					ctr_service_charge,
					ctr_service_charge_is_expense,
					ctr_shares,
					ctr_transaction,
					ctr_uses_average_cost
				) values (
					@ctr_club,
					@ctr_commission,
					@ctr_date,
					@ctr_price,
					@ctr_service_charge,
					@ctr_service_charge_is_expense,
					@ctr_shares,
					@ctr_transaction,
					@ctr_uses_average_cost
				) ");

			this.Club.DB.Param(cmd, "@ctr_club", this.Trade.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@ctr_commission", Cash.Format, Trade.Commission);
			this.Club.DB.Param(cmd, "@ctr_date", this.Trade.Transaction.Date);
			this.Club.DB.Param(cmd, "@ctr_price", Cash.Format, this.Trade.Price);
			this.Club.DB.Param(cmd, "@ctr_service_charge", Cash.Format, Trade.ServiceCharge);
			this.Club.DB.Param(cmd, "@ctr_service_charge_is_expense", Trade.ServiceChargeIsExpense);
			this.Club.DB.Param(cmd, "@ctr_shares", Shares.Format, this.Trade.Shares);
			this.Club.DB.Param(cmd, "@ctr_transaction", this.Trade.Transaction.ID);
			this.Club.DB.Param(cmd, "@ctr_uses_average_cost", this.Trade.DoesUseAverageCost);
			
			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Inserted with the explicit ID given to BuildTransaction; the child rows refer to it by
		/// that ID. Its entries can be built only after it, so its row always goes in before
		/// theirs.
		/// </summary>
		protected virtual void FlushTransaction()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_TRANSACTION (
					ctx_club,
					ctx_date,
					ctx_date_entered,
					ctx_date_modified,
					ctx_id,
					ctx_type,
					ctx_user_remarks,
				    ctx_reconciled
			) values (
					@ctx_club,
					@ctx_date,
					@ctx_date_entered,
					@ctx_date_modified,
					@ctx_id,
					@ctx_type,
					@ctx_user_remarks,
				    @ctx_reconciled
				) ");

			this.Club.DB.Param(cmd, "@ctx_club", this.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@ctx_date", this.Transaction.Date);
			this.Club.DB.Param(cmd, "@ctx_date_entered", this.Transaction.DateEntered);
			this.Club.DB.Param(cmd, "@ctx_date_modified", this.Transaction.DateModified);
			this.Club.DB.Param(cmd, "@ctx_id", this.Transaction.ID);
			this.Club.DB.Param(cmd, "@ctx_type", (byte) this.Transaction.Type);
			// Fully qualified because, inside this class, the name Transaction refers to the
			// property.
			this.Club.DB.Param(cmd, "@ctx_user_remarks", JalmeTro.ClubAccounting.Transaction.RemarksFormat, this.Transaction.UserRemarks);
            this.Club.DB.Param(cmd, "@ctx_reconciled", this.Transaction.Reconciled);
			
			cmd.ExecuteNonQuery();			
		}

		/// <summary>
		/// Units and balance use Units.Format, while the cost basis uses Cash.Format. A missing
		/// account is written as null.
		/// </summary>
		protected virtual void FlushUnitEntry()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_UNIT_LEDGER (
					cul_balance,
					cul_cash_account,
					cul_club,
					cul_cost_basis,
					cul_date,
					cul_member,
					cul_transaction,
					cul_type,
					cul_units,
					cul_use_valuation_statement
				) values (
					@cul_balance,
					@cul_cash_account,
					@cul_club,
					@cul_cost_basis,
					@cul_date,
					@cul_member,
					@cul_transaction,
					@cul_type,
					@cul_units,
					@cul_use_valuation_statement
				) ");

			this.Club.DB.Param(cmd, "@cul_balance", Units.Format, this.UnitEntry.Balance);

			if(this.UnitEntry.Account != null)
			{
				this.Club.DB.Param(cmd, "@cul_cash_account", this.UnitEntry.Account.ID);
			}
			else
			{
				this.Club.DB.Param(cmd, "@cul_cash_account", SqlInt32.Null);
			}
			
			this.Club.DB.Param(cmd, "@cul_club", this.UnitEntry.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cul_cost_basis", Cash.Format, this.UnitEntry.CostBasis);
			this.Club.DB.Param(cmd, "@cul_date", this.UnitEntry.Transaction.Date);
			this.Club.DB.Param(cmd, "@cul_member", this.UnitEntry.Member.ID);
			this.Club.DB.Param(cmd, "@cul_transaction", this.UnitEntry.Transaction.ID);
			this.Club.DB.Param(cmd, "@cul_type", (byte) this.UnitEntry.Type);
			this.Club.DB.Param(cmd, "@cul_units", Units.Format, this.UnitEntry.Units);
			this.Club.DB.Param(cmd, "@cul_use_valuation_statement", this.UnitEntry.UseValuationStatement);
			
			cmd.ExecuteNonQuery();						
		}

		/// <summary>
		/// Writes a member's withdrawal. An optional payment transaction is linked by ID next to
		/// the owning transaction.
		/// </summary>
		protected virtual void FlushWithdrawal()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_WITHDRAWAL (
					cwd_cash_amount,
					cwd_cash_percent_penalty,
					cwd_club,
					cwd_date,
					cwd_flat_fee,
					cwd_is_full_withdrawal,
					cwd_is_jalvefen1_withdrawal,
					cwd_member,
					cwd_payment_transaction,
					cwd_penalty_affects_cash,
					cwd_transaction
				) values (
					@cwd_cash_amount,
					@cwd_cash_percent_penalty,
					@cwd_club,
					@cwd_date,
					@cwd_flat_fee,
					@cwd_is_full_withdrawal,
					@cwd_is_jalvefen1_withdrawal,
					@cwd_member,
					@cwd_payment_transaction,
					@cwd_penalty_affects_cash,
					@cwd_transaction
				) ");

			this.Club.DB.Param(cmd, "@cwd_cash_amount", Cash.Format, this.Withdrawal.Amount);
			// The percent penalty uses StreamingWithdrawal's own format, and the flat fee uses
			// Cash.Format.
			this.Club.DB.Param(cmd, "@cwd_cash_percent_penalty", StreamingWithdrawal.CashPercentPenaltyFormat, this.Withdrawal.CashPercentPenalty);
			this.Club.DB.Param(cmd, "@cwd_club", this.Withdrawal.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cwd_date", this.Withdrawal.Transaction.Date);
			this.Club.DB.Param(cmd, "@cwd_flat_fee", Cash.Format, this.Withdrawal.FlatFee);
			this.Club.DB.Param(cmd, "@cwd_is_full_withdrawal", this.Withdrawal.IsFullWithdrawal);
			this.Club.DB.Param(cmd, "@cwd_is_jalvefen1_withdrawal", this.Withdrawal.IsJALVEFEN1Withdrawal);
			this.Club.DB.Param(cmd, "@cwd_member", this.Withdrawal.Member.ID);
			// Both branches of the conditional must have the same type, so the ID is wrapped in
			// new SqlInt32 to match SqlInt32.Null.
			this.Club.DB.Param(cmd, "@cwd_payment_transaction", this.Withdrawal.PaymentTransaction != null
				? new SqlInt32(this.Withdrawal.PaymentTransaction.ID)
				: SqlInt32.Null);
			this.Club.DB.Param(cmd, "@cwd_penalty_affects_cash", this.Withdrawal.PenaltyAffectsCash);
			this.Club.DB.Param(cmd, "@cwd_transaction", this.Withdrawal.Transaction.ID);
			
			cmd.ExecuteNonQuery();									
		}

		/// <summary>
		/// One member's remark on a transaction. It shares Transaction.RemarksFormat with the
		/// transaction's own remarks column.
		/// </summary>
		protected virtual void FlushDepositRemark()
		{
			IDbCommand cmd = this.Club.DB.Cmd(@"
				insert into ICA_INDIVIDUAL_REMARKS (
					cir_club,
					cir_date,
					cir_transaction,
					cir_member,
					cir_remarks
				) values (
					@cir_club,
					@cir_date,
					@cir_transaction,
					@cir_member,
					@cir_remarks
				) ");

			this.Club.DB.Param(cmd, "@cir_club", this.DepositRemark.Transaction.Club.ID);
			this.Club.DB.Param(cmd, "@cir_date", this.DepositRemark.Transaction.Date);
			this.Club.DB.Param(cmd, "@cir_transaction", this.DepositRemark.Transaction.ID);
			this.Club.DB.Param(cmd, "@cir_member", this.DepositRemark.Member.ID);
			this.Club.DB.Param(cmd, "@cir_remarks", JalmeTro.ClubAccounting.Transaction.RemarksFormat, this.DepositRemark.Remarks);
			
			cmd.ExecuteNonQuery();												
		}

        #endregion

		/// <summary>
		/// Flushes the previous record, then makes a cash account with this ID current and
		/// registers it in CashAccountBuffer so later entries can be given it. Reusing an ID
		/// replaces the buffered object, and a second row with the same ID is still inserted.
		/// </summary>
		public virtual void BuildCashAccount(int id)
		{
			Flush();

			_current = _cashAccount = this.Club.Factory.MakeStreamingCashAccount(this.Club, id);
			CashAccountBuffer[_cashAccount.ID] = _cashAccount;
		}

		/// <summary>
		/// Both parents must be objects of this builder's club, compared by reference. A mismatch
		/// throws before Flush, so the pending record stays current and is not inserted. A null
		/// argument throws as soon as its Club is read.
		/// </summary>
		public virtual void BuildCashEntry(StreamingTransaction transaction, StreamingCashAccount account)
		{
			if(
				!object.ReferenceEquals(account.Club, this.Club) ||
				!object.ReferenceEquals(transaction.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _cashEntry = this.Club.Factory.MakeStreamingCashEntry(transaction, account);
		}

		/// <summary>
		/// Buffered by date. Building two valuations with the same DateTime leaves only the later
		/// one in the buffer.
		/// </summary>
		public virtual void BuildClubValuation(DateTime date)
		{
			Flush();

			_current = _clubValuation = this.Club.Factory.MakeStreamingClubValuation(this.Club, date);
			ClubValuationBuffer[this._clubValuation.Date] = this._clubValuation;
		}

		/// <summary>
		/// Same club check and failure behavior as BuildCashEntry, applied to the transaction and
		/// the member.
		/// </summary>
		public virtual void BuildDistribution(StreamingTransaction transaction, Member member)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(member.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _distribution = this.Club.Factory.MakeStreamingDistribution(transaction, member);
		}

		/// <summary>
		/// Same club check as BuildCashEntry, applied to the transaction and the account.
		/// </summary>
		public virtual void BuildExpense(StreamingTransaction transaction, StreamingCashAccount account)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(account.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _expense = this.Club.Factory.MakeStreamingExpense(transaction, account);
		}

		/// <summary>
		/// Only the transaction is given and checked here. Account and security reach the insert
		/// only through the record itself.
		/// </summary>
		public virtual void BuildIncome(StreamingTransaction transaction)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _income = this.Club.Factory.MakeStreamingIncome(transaction);
		}

		/// <summary>
		/// Same club check as the other member-linked Build methods.
		/// </summary>
		public virtual void BuildLiabilityEntry(StreamingTransaction transaction, Member member)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(member.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _liabilityEntry = this.Club.Factory.MakeStreamingLiabilityEntry(transaction, member);
		}

		/// <summary>
		/// Same club check as the other member-linked Build methods.
		/// </summary>
		public virtual void BuildPettyCashDeposit(StreamingTransaction transaction, Member member)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(member.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _pettyCashDeposit = this.Club.Factory.MakeStreamingPettyCashDeposit(transaction, member);
		}

        /// <summary>
        /// This will NOT do a database query
        /// </summary>
		public virtual void BuildMember(int id)
		{
			Flush();

			// The member is made with MakeMember and gets its ID afterward, whereas the other
			// ID-based Build methods pass the ID to the factory.
			_current = _member = this.Club.Factory.MakeMember(this.Club);
            _member.ID = id;

            // Keyed by the ID just assigned, so a repeated ID replaces the earlier member in the
            // buffer.
            MemberBuffer[_member.ID] = _member;
		}

		public virtual void BuildSecurity(int id)
		{
			Flush();

            // Registered under its ID for GetSecurity, so it can later be passed to security
            // entries, valuations and spinoffs.
            _current = _security = this.Club.Factory.MakeStreamingSecurity(this.Club, id);
            SecurityBuffer[_security.ID] = _security;
		}

		/// <summary>
		/// Both the club valuation and the security must belong to this club. The valuation's date
		/// becomes this row's date.
		/// </summary>
		public virtual void BuildSecurityValuation(StreamingClubValuation clubValuation, StreamingSecurity security)
		{
			if(
				!object.ReferenceEquals(clubValuation.Club, this.Club) ||
				!object.ReferenceEquals(security.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _securityValuation = this.Club.Factory.MakeStreamingSecurityValuation(clubValuation, security);
		}

        /// <summary>
        /// All three parents must belong to this club. Because lot.Club is read here, the lot must
        /// be non-null, even though the cash account is optional at insert time.
        /// </summary>
        public virtual void BuildSecurityEntry(StreamingTransaction transaction, StreamingSecurity security, StreamingTaxLot lot)
        {
            if (
                !object.ReferenceEquals(transaction.Club, this.Club) ||
                !object.ReferenceEquals(security.Club, this.Club) ||
                !object.ReferenceEquals(lot.Club, this.Club)
                )
            {
                throw new ArgumentException();
            }

            Flush();

            _current = _securityEntry = this.Club.Factory.MakeStreamingSecurityEntry(transaction, security, lot);
        }

		/// <summary>
		/// The source and spun-off securities are checked separately, and both must already be this
		/// club's objects.
		/// </summary>
		public virtual void BuildSpinoff(StreamingTransaction transaction, StreamingSecurity sourceSecurity, StreamingSecurity spunoffSecurity)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(sourceSecurity.Club, this.Club) ||
				!object.ReferenceEquals(spunoffSecurity.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _spinoff = this.Club.Factory.MakeStreamingSpinoff(transaction, sourceSecurity, spunoffSecurity);
		}	

		/// <summary>
		/// Buffered by ID for GetTaxLot, so later security entries can be given the lot.
		/// </summary>
		public virtual void BuildTaxLot(int id)
		{
			Flush();

			_current = _taxLot = this.Club.Factory.MakeStreamingTaxLot(this.Club, id);
			TaxLotBuffer[_taxLot.ID] = _taxLot;
		}

		/// <summary>
		/// Only the transaction is checked; the trade carries no other parent here.
		/// </summary>
		public virtual void BuildTrade(StreamingTransaction transaction)
		{
			if(!object.ReferenceEquals(transaction.Club, this.Club))
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _trade = this.Club.Factory.MakeStreamingTrade(transaction);
		}

		public virtual void BuildTransaction(int id)
		{
			Flush();

			// Buffered by ID. Every entry Build method takes this StreamingTransaction object, so
			// it has to exist before its entries can be built.
			_current = _transaction = this.Club.Factory.MakeStreamingTransaction(this.Club, id);
			this.TransactionBuffer[this._transaction.ID] = this._transaction;
		}

		/// <summary>
		/// Same club check as the other member-linked Build methods.
		/// </summary>
		public virtual void BuildUnitEntry(StreamingTransaction transaction, Member member)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(member.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}	
		
			Flush();

			_current = _unitEntry = this.Club.Factory.MakeStreamingUnitEntry(transaction, member);
		}

		/// <summary>
		/// Same club check as the other member-linked Build methods. The optional payment
		/// transaction is not checked here.
		/// </summary>
		public virtual void BuildWithdrawal(StreamingTransaction transaction, Member member)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(member.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _withdrawal = this.Club.Factory.MakeStreamingWithdrawal(transaction, member);
		}

		/// <summary>
		/// Same club check as the other member-linked Build methods.
		/// </summary>
		public virtual void BuildDepositRemark(StreamingTransaction transaction, Member member)
		{
			if(
				!object.ReferenceEquals(transaction.Club, this.Club) ||
				!object.ReferenceEquals(member.Club, this.Club)
				)
			{
				throw new ArgumentException();
			}

			Flush();

			_current = _depositRemark = this.Club.Factory.MakeStreamingDepositRemark(transaction, member);
		}

		/// <summary>
		/// Only the first call does anything: _tran is set to null at the end, so a second Dispose
		/// skips the flush and the commit.
		/// </summary>
		public void Dispose()
		{
			if(_tran != null)
			{
				// The last record built has not been inserted yet, so it must go in before the
				// commit. If this throws, neither the commit nor the disposal runs, and _tran
				// stays set.
				Flush();

				// The commit goes through Club.DB. Only after it does the handle from BeginTran
				// get disposed.
				this.Club.DB.CommitTran();
				_tran.Dispose();

				_tran = null;
			}
		}
	}
}
