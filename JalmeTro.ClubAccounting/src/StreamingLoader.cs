/*
 * Loads one club's accounting records and hands them to event subscribers one record at a time.
 * Execute picks the source: when the club's factory holds a DataSet, its tables are mapped into
 * streaming objects, and otherwise the club's database tables are read inside a transaction scope.
 * For each record kind, a loader builds an object through the club's factory, stores it in the
 * matching private field, raises the matching event so a handler can read it through a property,
 * and clears the field in a finally block. Hashtables keyed by id or date keep accounts, members,
 * securities, tax lots, transactions and club valuations so later kinds can link to them, which is
 * why Execute's order matters. A kind is loaded only when its event has a handler.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// Callers subscribe to the Stream events and call Execute; during each event the record just
	/// built is readable through the property of the same name. Every loader is virtual, so a
	/// subclass can replace how one record kind is read.
	/// </summary>
	public abstract class StreamingLoader {
		/// <summary>
		/// The club whose records are loaded; set once by the constructor, which rejects null, so
		/// the loaders can dereference it freely.
		/// </summary>
		Club _club;
		/// <summary>
		/// Each of these fields holds the record being streamed: it is set just before its event is
		/// raised and reset to null in the loader's finally block, so a handler must read the
		/// property during the event, not afterwards.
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
		/// Lookup tables filled as records stream, keyed by the record's integer ID. A missing key
		/// makes the Hashtable indexer return null, so a link to a record that was never streamed
		/// becomes null instead of throwing. Because a loader runs only when its event has a
		/// handler, a table whose event had no subscriber stays empty, and every later link to it
		/// is null. The tables are never cleared, so a second Execute overwrites entries with the
		/// same key and keeps the rest.
		/// </summary>
		Hashtable CashAccountBuffer = new Hashtable();
		Hashtable MemberBuffer = new Hashtable();
		Hashtable SecurityBuffer = new Hashtable();
		Hashtable TaxLotBuffer = new Hashtable();
		Hashtable TransactionBuffer = new Hashtable();
		/// <summary>
		/// Keyed by the valuation's DateTime, so security valuations match a club valuation only
		/// through an exactly equal date value.
		/// </summary>
		Hashtable ClubValuationBuffer = new Hashtable();

		/// <summary>
		/// Protected because the class is abstract; a null club throws ArgumentNullException before
		/// any field is set.
		/// </summary>
		protected StreamingLoader(Club club) {
			if (club == null) throw new ArgumentNullException("club");

			_club = club;
		}

		public Club Club {
			get { return _club; }
		}
		/// <summary>
		/// These properties return the record currently being streamed and null between events;
		/// none of them loads anything.
		/// </summary>
		public StreamingCashAccount CashAccount {
			get { return _cashAccount; }
		}
		public Member Member {
			get { return _member; }
		}
		public StreamingSecurity Security {
			get { return _security; }
		}
		public StreamingCashEntry CashEntry {
			get { return _cashEntry; }
		}
		public StreamingClubValuation ClubValuation {
			get { return _clubValuation; }
		}
		public StreamingDistribution Distribution {
			get { return _distribution; }
		}
		public StreamingExpense Expense {
			get { return _expense; }
		}
		public StreamingIncome Income {
			get { return _income; }
		}
		public StreamingLiabilityEntry LiabilityEntry {
			get { return _liabilityEntry; }
		}
		public StreamingPettyCashDeposit PettyCashDeposit {
			get { return _pettyCashDeposit; }
		}
		public StreamingSecurityEntry SecurityEntry {
			get { return _securityEntry; }
		}
		public StreamingSecurityValuation SecurityValuation {
			get { return _securityValuation; }
		}
		public StreamingSpinoff Spinoff {
			get { return _spinoff; }
		}
		public StreamingTaxLot TaxLot {
			get { return _taxLot; }
		}
		public StreamingTrade Trade {
			get { return _trade; }
		}
		public StreamingTransaction Transaction {
			get { return _transaction; }
		}
		public StreamingUnitEntry UnitEntry {
			get { return _unitEntry; }
		}
		public StreamingWithdrawal Withdrawal {
			get { return _withdrawal; }
		}
		public StreamingDepositRemark DepositRemark {
			get { return _depositRemark; }
		}

		/// <summary>
		/// One event per record kind. Handlers receive EventArgs.Empty and read the record from the
		/// property of the same name. Some loaders raise more than their own event: the DataSet
		/// distribution and transaction loaders also raise StreamTransaction, StreamUnitEntry and
		/// StreamDistribution.
		/// </summary>
		public event EventHandler StreamCashAccount;
		public event EventHandler StreamMember;
		public event EventHandler StreamSecurity;
		public event EventHandler StreamCashEntry;
		public event EventHandler StreamClubValuation;
		public event EventHandler StreamDistribution;
		public event EventHandler StreamExpense;
		public event EventHandler StreamIncome;
		public event EventHandler StreamLiabilityEntry;
		public event EventHandler StreamPettyCashDeposit;
		public event EventHandler StreamSecurityEntry;
		public event EventHandler StreamSecurityValuation;
		public event EventHandler StreamSpinoff;
		public event EventHandler StreamTaxLot;
		public event EventHandler StreamTrade;
		public event EventHandler StreamTransaction;
		public event EventHandler StreamUnitEntry;
		public event EventHandler StreamWithdrawal;
		public event EventHandler StreamDepositRemark;

		/// <summary>
		/// Each raise method follows the same pattern: do nothing when there is no handler,
		/// otherwise invoke it with this loader as sender. They are virtual, so a subclass can
		/// observe or suppress single record kinds.
		/// </summary>
		protected virtual void OnStreamCashAccount(EventArgs e) {
			if (StreamCashAccount != null)
				StreamCashAccount(this, e);
		}
		protected virtual void OnStreamMember(EventArgs e) {
			if (StreamMember != null)
				StreamMember(this, e);
		}
		protected virtual void OnStreamSecurity(EventArgs e) {
			if (StreamSecurity != null)
				StreamSecurity(this, e);
		}
		protected virtual void OnStreamCashEntry(EventArgs e) {
			if (StreamCashEntry != null)
				StreamCashEntry(this, e);
		}
		protected virtual void OnStreamClubValuation(EventArgs e) {
			if (StreamClubValuation != null)
				StreamClubValuation(this, e);
		}
		protected virtual void OnStreamDistribution(EventArgs e) {
			if (StreamDistribution != null)
				StreamDistribution(this, e);
		}
		protected virtual void OnStreamExpense(EventArgs e) {
			if (StreamExpense != null)
				StreamExpense(this, e);
		}
		protected virtual void OnStreamIncome(EventArgs e) {
			if (StreamIncome != null)
				StreamIncome(this, e);
		}
		protected virtual void OnStreamLiabilityEntry(EventArgs e) {
			if (StreamLiabilityEntry != null)
				StreamLiabilityEntry(this, e);
		}
		protected virtual void OnStreamPettyCashDeposit(EventArgs e) {
			if (StreamPettyCashDeposit != null)
				StreamPettyCashDeposit(this, e);
		}
		protected virtual void OnStreamSecurityEntry(EventArgs e) {
			if (StreamSecurityEntry != null)
				StreamSecurityEntry(this, e);
		}
		protected virtual void OnStreamSecurityValuation(EventArgs e) {
			if (StreamSecurityValuation != null)
				StreamSecurityValuation(this, e);
		}
		protected virtual void OnStreamSpinoff(EventArgs e) {
			if (StreamSpinoff != null)
				StreamSpinoff(this, e);
		}
		protected virtual void OnStreamTaxLot(EventArgs e) {
			if (StreamTaxLot != null)
				StreamTaxLot(this, e);
		}
		protected virtual void OnStreamTrade(EventArgs e) {
			if (StreamTrade != null)
				StreamTrade(this, e);
		}
		protected virtual void OnStreamTransaction(EventArgs e) {
			if (StreamTransaction != null)
				StreamTransaction(this, e);
		}
		protected virtual void OnStreamUnitEntry(EventArgs e) {
			if (StreamUnitEntry != null)
				StreamUnitEntry(this, e);
		}
		protected virtual void OnStreamWithdrawal(EventArgs e) {
			if (StreamWithdrawal != null)
				StreamWithdrawal(this, e);
		}
		protected virtual void OnStreamDepositRemark(EventArgs e) {
			if (StreamDepositRemark != null)
				StreamDepositRemark(this, e);
		}

		/// <summary>
		/// Runs the loaders in a fixed order: accounts, members, securities and tax lots first,
		/// then club valuations before security valuations, then transactions before every entry
		/// kind that refers to a transaction. A null ProgressHandler is allowed and only skips the
		/// progress calls.
		/// </summary>
		public void Execute(IProgressHandler ProgressHandler) {
			// A non-null DataSet on the factory selects the import path; otherwise the records
			// come from the database.
			if (this.Club.Factory._dataset != null)  {
				// Progress goes from 0.05 to 0.95 in steps of 0.05 and is reported before each
				// kind whether or not that kind has a handler; Execute itself never reports 1.0.
				if (ProgressHandler != null) ProgressHandler.Progress( 0.05 );
				if (StreamCashAccount != null) StreamCashAccountsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.10 );
				if (StreamMember != null) StreamMembersDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.15 );
				if (StreamSecurity != null) StreamSecuritiesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.20 );
				if (StreamTaxLot != null) StreamTaxLotsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.25 );
				if (StreamClubValuation != null) StreamClubValuationsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.30 );
				if (StreamSecurityValuation != null) StreamSecurityValuationsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.35 );
				// In this path, loading transactions also raises unit entry and distribution
				// events for withdrawal transactions, so those events can arrive before the unit
				// entry and distribution loaders run.
				if (StreamTransaction != null) StreamTransactionsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.40 );
				if (StreamCashEntry != null) StreamCashEntriesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.45 );
				// This loader can create new transactions and add them to TransactionBuffer;
				// loaders after it then see those transactions as well.
				if (StreamDistribution != null) StreamDistributionsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.50 );
				if (StreamExpense != null) StreamExpensesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.55 );
				if (StreamIncome != null) StreamIncomesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.60 );
				if (StreamLiabilityEntry != null) StreamLiabilityEntriesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.65 );
				if (StreamPettyCashDeposit != null) StreamPettyCashDepositsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.70 );
				if (StreamSecurityEntry != null) StreamSecurityEntriesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.75 );
				if (StreamSpinoff != null) StreamSpinoffsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.80 );
				if (StreamTrade != null) StreamTradesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.85 );
				if (StreamUnitEntry != null) StreamUnitEntriesDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.90 );
				if (StreamWithdrawal != null) StreamWithdrawalsDataSet();
				if (ProgressHandler != null) ProgressHandler.Progress( 0.95 );
				if (StreamDepositRemark != null) StreamDepositRemarksDataSet();
			}else{
				// All database loaders run inside the scope returned by BeginTran, which is
				// disposed when the block ends, including when a loader or a handler throws.
				using (this.Club.DB.BeginTran()) {
					DataSet dataSet = this.Club.dataset;

					if (ProgressHandler != null) ProgressHandler.Progress( 0.05 );
					if (StreamCashAccount != null) StreamCashAccounts();
	
					if (ProgressHandler != null) ProgressHandler.Progress( 0.10 );
					if (StreamMember != null) StreamMembers();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.15 );
					if (StreamSecurity != null) StreamSecurities();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.20 );
					if (StreamTaxLot != null) StreamTaxLots();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.25 );
					if (StreamClubValuation != null) StreamClubValuations();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.30 );
					if (StreamSecurityValuation != null) StreamSecurityValuations();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.35 );
					if (StreamTransaction != null) StreamTransactions();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.40 );
					if (StreamCashEntry != null) StreamCashEntries();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.45 );
					if (StreamDistribution != null) StreamDistributions();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.50 );
					if (StreamExpense != null) StreamExpenses();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.55 );
					if (StreamIncome != null) StreamIncomes();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.60 );
					if (StreamLiabilityEntry != null) StreamLiabilityEntries();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.65 );
					if (StreamPettyCashDeposit != null) StreamPettyCashDeposits();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.70 );
					if (StreamSecurityEntry != null) StreamSecurityEntries();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.75 );
					if (StreamSpinoff != null) StreamSpinoffs();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.80 );
					if (StreamTrade != null) StreamTrades();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.85 );
					if (StreamUnitEntry != null) StreamUnitEntries();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.90 );
					if (StreamWithdrawal != null) StreamWithdrawals();

					if (ProgressHandler != null) ProgressHandler.Progress( 0.95 );
					if (StreamDepositRemark != null) StreamDepositRemarks();
				}
			}
		}

		protected virtual void StreamCashAccounts() {
			try {
				// The table name gets Club.DB.Prefix in front; the club id is passed as a
				// parameter, not spliced into the text.
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_CASH_ACCOUNT
					   where cca_club = @club
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					// Column ordinals are looked up once before reading rows; a missing column
					// fails here, before any record is streamed.
					int id_ord = reader.GetOrdinal("cca_id");
					int brief_name_ord = reader.GetOrdinal("cca_brief_name");
					int full_name_ord = reader.GetOrdinal("cca_full_name");
					int is_petty_cash_ord = reader.GetOrdinal("cca_is_petty_cash");
					int is_inactive_ord = reader.GetOrdinal("cca_is_inactive");
					while( reader.Read() ) {
						_cashAccount = this.Club.Factory.MakeStreamingCashAccount(this.Club, reader.GetInt32(id_ord));
						_cashAccount.BriefName = reader.GetString(brief_name_ord);
						_cashAccount.FullName = reader.GetString(full_name_ord);
						_cashAccount.IsPettyCash = reader.GetBoolean(is_petty_cash_ord);
						_cashAccount.IsInactive = reader.GetBoolean(is_inactive_ord);
						// Buffered before the event is raised, so a handler can already find this
						// account in the table; a repeated ID replaces the earlier entry.
						CashAccountBuffer[_cashAccount.ID] = _cashAccount;

						OnStreamCashAccount(EventArgs.Empty);
					}
				}
			} finally {
				// Runs even when a handler throws, so the CashAccount property never keeps
				// pointing at a record after the loader ends.
				_cashAccount = null;
			}
		}
		/// <summary>
		/// Builds one cash account per row of the DataSet's account table. The ID is the first six
		/// characters of realm_account_id parsed as an int: a value of 4417020001 gives 441702.
		/// Text shorter than six characters makes Substring throw, and non-numeric text makes
		/// int.Parse throw.
		/// </summary>
		protected virtual void StreamCashAccountsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				int id;
				
				foreach( DataRow row in dataSet.Tables["account"].Rows ) {
					id= int.Parse(row["realm_account_id"].ToString().Substring(0,6));
					_cashAccount = this.Club.Factory.MakeStreamingCashAccount(this.Club, id);
					// The single name column fills both BriefName and FullName.
					_cashAccount.BriefName = row["name"].ToString();
					_cashAccount.FullName = row["name"].ToString();
					// Petty cash is recognised only by an exact, case-sensitive name match with
					// "Petty Cash"; every imported account is marked active.
					_cashAccount.IsPettyCash = (row["name"].ToString().Equals("Petty Cash")? true : false);
					_cashAccount.IsInactive = false;
					CashAccountBuffer[_cashAccount.ID] = _cashAccount;
						
					OnStreamCashAccount(EventArgs.Empty);
				}
			} finally {
				_cashAccount = null;
			}
		}
		/// <summary>
		/// Streams one cash entry per account_entry row, linking it to the buffered transaction and
		/// to the cash account found through the same six-character ID rule used when accounts were
		/// loaded.
		/// </summary>
		protected virtual void StreamCashEntriesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows;
				
				foreach( DataRow row in dataSet.Tables["account_entry"].Rows ) {
					_cashEntry = this.Club.Factory.MakeStreamingCashEntry(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())],
						(StreamingCashAccount) CashAccountBuffer[int.Parse(row["realm_account_id"].ToString().Substring(0,6))]
					);
					
					// The amount text is parsed with the current culture; the running balance is
					// not present in this source and is set to zero.
					_cashEntry.Amount = Decimal.Parse(row["amount"].ToString());
					_cashEntry.Balance = new Decimal(0);
										
					// Counts the rows sharing both this transaction and this account. A row unique
					// in that pair is raised once; when two or more rows share both values, none
					// of them is raised, because every one of them sees at least two matches.
					rows = dataSet.Tables["account_entry"].Select("transaction_Id = " + row["transaction_Id"].ToString() + " AND realm_account_id=" + row["realm_account_id"].ToString());
					
					if( rows.Length<2)
						OnStreamCashEntry(EventArgs.Empty);
				}
			} finally {
				_cashEntry = null;
			}
		}
		/// <summary>
		/// Reads the cash ledger ordered by date and then transaction, so handlers receive entries
		/// in ledger order with the stored running balance.
		/// </summary>
		protected virtual void StreamCashEntries() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_CASH_LEDGER
					   where ccl_club = @club
					   order by ccl_club, ccl_date, ccl_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int cash_account_ord = reader.GetOrdinal("ccl_cash_account");
					int transaction_ord = reader.GetOrdinal("ccl_transaction");
					int amount_ord = reader.GetOrdinal("ccl_amount");
					int balance_ord = reader.GetOrdinal("ccl_balance");
					while( reader.Read() ) {
						_cashEntry = this.Club.Factory.MakeStreamingCashEntry(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(StreamingCashAccount) CashAccountBuffer[reader.GetInt32(cash_account_ord)]
						);
						_cashEntry.Amount = reader.GetDecimal(amount_ord);
						_cashEntry.Balance = reader.GetDecimal(balance_ord);
						
						OnStreamCashEntry(EventArgs.Empty);
					}
				}
			} finally {
				_cashEntry = null;
			}
		}
		/// <summary>
		/// Creates one official club valuation for each distinct date_time text in
		/// instrument_valuation; when that table is absent, no valuations are raised.
		/// </summary>
		protected virtual void StreamClubValuationsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				if (dataSet.Tables.Contains("instrument_valuation")) {
					DataTable distinctValuations;
					DateTime dateTime;
					
					string[] columnNames = {"date_time"}; 
					// SelectDistinct compares the date_time values as text, so two spellings of
					// the same moment create two valuations with equal dates, and the second
					// replaces the first in the buffer.
					distinctValuations = SelectDistinct(columnNames, dataSet.Tables["instrument_valuation"]);

					if (distinctValuations != null)
						foreach( DataRow row in distinctValuations.Rows ) {
							// DateTime.Parse uses the current culture, so the text must be in a
							// format that culture accepts.
							dateTime= DateTime.Parse(row["date_time"].ToString());

							_clubValuation = this.Club.Factory.MakeStreamingClubValuation(this.Club, dateTime);
							_clubValuation.IsOfficial = true;
							// StreamSecurityValuationsDataSet parses the same date_time text later
							// and looks it up here; the lookup succeeds when the factory keeps the
							// date as it was passed.
							ClubValuationBuffer[_clubValuation.Date] = _clubValuation;
						
							OnStreamClubValuation(EventArgs.Empty);
						}
				}
			} finally {
				_clubValuation = null;
			}
		}
		/// <summary>
		/// Reads club valuations in date order and buffers each by date for the security valuations
		/// that reference it.
		/// </summary>
		protected virtual void StreamClubValuations() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_CLUB_VALUATION
					   where ccv_club = @club
					   order by ccv_club, ccv_date
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int date_ord = reader.GetOrdinal("ccv_date");
					int is_official_ord = reader.GetOrdinal("ccv_is_official");
					while( reader.Read() ) {
						_clubValuation = this.Club.Factory.MakeStreamingClubValuation(this.Club, reader.GetDateTime(date_ord));
						_clubValuation.IsOfficial = reader.GetBoolean(is_official_ord);
						ClubValuationBuffer[_clubValuation.Date] = _clubValuation;
						
						OnStreamClubValuation(EventArgs.Empty);
					}
				}
			} finally {
				_clubValuation = null;
			}
		}
		/// <summary>
		/// Walks member_allocation rows, excluding WITHDRAWAL allocations, sorted by date, user and
		/// type. Consecutive rows with the same user, date and type form one group. At the start of
		/// each group the code finds or creates the group's transaction and raises one unit entry;
		/// then every row of the group becomes a distribution on that transaction. For example,
		/// rows (A, d1, YEAR_END, DIVIDEND), (A, d1, YEAR_END, INTEREST) and (B, d1, YEAR_END,
		/// DIVIDEND) give two groups, so two unit entries and up to three distributions.
		/// </summary>
		protected virtual void StreamDistributionsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] tempRows;
				// These hold the previous row's user, date and type and are compared with each row
				// to detect the start of a new group.
				string user_id = "";
				string type = "";
				string valuation_date = "";
				string transaction_id;

				DataRow[] rows = dataSet.Tables["member_allocation"].Select("allocation_type <>'WITHDRAWAL'","allocation_date, user_id, allocation_type");
				
				foreach( DataRow row in rows ) {
					// A change in any of the three key values starts a new group; the sort order
					// passed to Select keeps each group's rows together.
					if( !user_id.Equals(row["user_id"].ToString()) || !valuation_date.Equals(row["allocation_date"].ToString()) || !type.Equals(row["allocation_type"].ToString())) {
						// A legacy unit distribution entry for this user on this date means the
						// transaction already exists, so its buffered transaction is reused; it is
						// null if that transaction was not buffered.
						tempRows = dataSet.Tables["member_entry"].Select("entry_type ='MEMBER_LEGACY_UNIT_DISTRIBUTION' AND user_id ='"+row["user_id"].ToString()+"' AND valuation_date in ('"+row["allocation_date"].ToString()+"')");
						if (tempRows.Length>0) {
							transaction_id=tempRows[0]["transaction_Id"].ToString();
							_transaction = (StreamingTransaction) TransactionBuffer[int.Parse(transaction_id)];
						}else{
							// A new transaction takes the first id, starting at the buffer's
							// current count, that is not already present in TransactionBuffer,
							// so no imported transaction is replaced. Only YEAR_END groups get a
							// type here. Other types keep the factory default.
							int newTransactionId = TransactionBuffer.Count;
							// Example: with keys 0, 1, 2 and 4 in the buffer, Count is 4, which is
							// taken, so the new transaction gets ID 5.
							while (TransactionBuffer.ContainsKey(newTransactionId))
								newTransactionId++;
							_transaction = this.Club.Factory.MakeStreamingTransaction(this.Club, newTransactionId);
							if (row["allocation_type"].ToString().Equals("YEAR_END"))
								_transaction.Type = TransactionType.DistributedEarnings;
						
							// The allocation date fills the transaction date and both the entered
							// and modified dates, and the transaction is buffered before its event
							// so later loaders can link to it.
							_transaction.Date = DateTime.Parse(row["allocation_date"].ToString());
							_transaction.DateEntered = DateTime.Parse(row["allocation_date"].ToString());
							_transaction.DateModified = DateTime.Parse(row["allocation_date"].ToString());
							_transaction.UserRemarks = "";
							
							TransactionBuffer[_transaction.ID] = _transaction;
							
							OnStreamTransaction(EventArgs.Empty);
						}
						
						// The member is found through the first six characters of user_id; units
						// come from the legacy entry when there is one and stay zero otherwise.
						_unitEntry = this.Club.Factory.MakeStreamingUnitEntry(_transaction, (Member) MemberBuffer[int.Parse(row["user_id"].ToString().Substring(0,6))]);
						_unitEntry.Units = new decimal(0);
						tempRows = dataSet.Tables["member_entry"].Select("entry_type ='MEMBER_LEGACY_UNIT_DISTRIBUTION' AND user_id ='"+row["user_id"].ToString()+"' AND valuation_date in ('"+row["allocation_date"].ToString()+"')");
						
						if (tempRows.Length>0)
							_unitEntry.Units = Decimal.Parse(tempRows[0]["units"].ToString());
											
						_unitEntry.Type = UnitEntryType.Normal;
						_unitEntry.Balance = new decimal(0);
						// The cost basis is the result of Club.sumAllRowsByColumn over the amount
						// column of every allocation row in the group, turned back into a decimal
						// through its string form and stored as a SqlDecimal.
						tempRows = dataSet.Tables["member_allocation"].Select("user_id ='"+row["user_id"].ToString()+"' AND allocation_date in ('"+row["allocation_date"].ToString()+"') AND allocation_type ='"+row["allocation_type"].ToString()+"'");
						_unitEntry.CostBasis = (System.Data.SqlTypes.SqlDecimal) decimal.Parse(Club.sumAllRowsByColumn(tempRows, "amount").ToString());
						_unitEntry.UseValuationStatement = false;
						
						OnStreamUnitEntry(EventArgs.Empty);
						
					}

					// The key is updated after the group check, so the next row is compared with
					// this one.
					user_id = row["user_id"].ToString();
					valuation_date = row["allocation_date"].ToString();
					type = row["allocation_type"].ToString();

					if( !(row["allocation_type"].ToString().Equals("WITHDRAWAL") && row["tax_category"].ToString().Equals("MEMBER_REALIZED_GAIN"))) {
						// Every distribution of a group is attached to the group's transaction
						// chosen above.
						_distribution = this.Club.Factory.MakeStreamingDistribution(_transaction, (Member) MemberBuffer[int.Parse(row["user_id"].ToString().Substring(0,6))]);

						// Categories without a case here, such as MARGIN_INTEREST, leave Type at
						// the factory's default until the margin-interest branch below sets it.
						switch( row["tax_category"].ToString() ) {
							case "DIVIDEND" :
								_distribution.Type = DistributionType.Dividend;
								break;
							case "FOREIGN_TAX" :
								_distribution.Type = DistributionType.ForeignTax;
								break;
							case "INTEREST" :
								_distribution.Type = DistributionType.Interest;
								break;
							case "LONG_TERM_CAPITAL_GAIN" :
								_distribution.Type = DistributionType.LongTermCapitalGain;
								break;
							case "LTCG_POST_MAY_FIFTH" :
								_distribution.Type = DistributionType.PostMay5LTCG;
								break;
							case "MISC_EXPENSE" :
								_distribution.Type = DistributionType.Expense;
								break;
							case "MISC_INCOME" :
								_distribution.Type = DistributionType.Income;
								break;
							case "QUALIFIED_DIVIDEND" :
								_distribution.Type = DistributionType.QualifyingDividend;
								break;
							case "SHORT_TERM_CAPITAL_GAIN" :
								_distribution.Type = DistributionType.ShortTermCapitalGain;
								break;
							case "STCG_POST_MAY_FIFTH" :
								_distribution.Type = DistributionType.PostMay5STCG;
								break;
							case "UNRECAPTURED_SECTION_1250_GAIN" :
								_distribution.Type = DistributionType.UnrecapturedSection1250Gain;
								break;
							case "FIVE_YEAR_CAPITAL_GAIN" :
								_distribution.Type = DistributionType.FiveYearCapitalGain;
								break;
							case "NON_DEDUCTIBLE_EXPENSE" :
								_distribution.Type = DistributionType.NondeductibleExpense;
								break;
							case "FEDERAL_TAX_FREE_INTEREST" :
								_distribution.Type = DistributionType.TaxFreeInterest;
								break;
						}
					
						_distribution.Amount = decimal.Parse(row["amount"].ToString());

						//en el caso de distribuciones de dividendos, sumarles el amount de los dividendos calificados
						if (_distribution.Type == DistributionType.Dividend){
							// Only the first matching qualified-dividend row is added. Example:
							// DIVIDEND 100 and QUALIFIED_DIVIDEND 40 in one group give a Dividend
							// of 140, and the qualified row is still raised on its own as a
							// QualifyingDividend of 40.
							DataRow[] dividendos = dataSet.Tables["member_allocation"].Select("allocation_date='"+row["allocation_date"].ToString()+"' AND user_id='"+user_id+"' AND allocation_type ='"+row["allocation_type"].ToString()+"' AND tax_category='QUALIFIED_DIVIDEND'");
							if (dividendos.Length>0)
								_distribution.Amount += decimal.Parse(dividendos[0]["amount"].ToString());
						}
						// With no DIVIDEND row in the group, the same object is raised first as a
						// Dividend when nonzero, then restored to QualifyingDividend and raised
						// again below. A lone QUALIFIED_DIVIDEND of 40 therefore gives two events
						// on one object: Dividend 40, then QualifyingDividend 40.
						if (_distribution.Type == DistributionType.QualifyingDividend){
							DataRow[] dividendos = dataSet.Tables["member_allocation"].Select("allocation_date='"+row["allocation_date"].ToString()+"' AND user_id='"+user_id+"' AND allocation_type ='"+row["allocation_type"].ToString()+"' AND tax_category='DIVIDEND'");
							if (dividendos.Length==0){
								_distribution.Type = DistributionType.Dividend;
								if (_distribution.Amount!= 0)
									OnStreamDistribution(EventArgs.Empty);
								
								_distribution.Type = DistributionType.QualifyingDividend;
							}
						}
						//en el caso de distribuciones de intereses, sumarles el amount de los intereses de margen
						if (_distribution.Type == DistributionType.Interest){
							DataRow[] intereses = dataSet.Tables["member_allocation"].Select("allocation_date='"+row["allocation_date"].ToString()+"' AND user_id='"+user_id+"' AND allocation_type ='"+row["allocation_type"].ToString()+"' AND tax_category='MARGIN_INTEREST'");
							if (intereses.Length>0)
								_distribution.Amount +=  decimal.Parse(intereses[0]["amount"].ToString());
						}
						
						// A MARGIN_INTEREST row is skipped when the group has an INTEREST row,
						// because its amount was already added to that row; otherwise it is raised
						// as Interest. INTEREST 10 with MARGIN_INTEREST 3 gives one Interest of
						// 13; MARGIN_INTEREST 3 alone gives Interest 3.
						if( row["tax_category"].ToString() == "MARGIN_INTEREST"){
							DataRow[] intereses = dataSet.Tables["member_allocation"].Select("allocation_date='"+row["allocation_date"].ToString()+"' AND user_id='"+user_id+"' AND allocation_type ='"+row["allocation_type"].ToString()+"' AND tax_category='INTEREST'");
							if (intereses.Length>0)
								continue;
							_distribution.Type = DistributionType.Interest;
						}
												
						// Zero amounts are not raised; positive and negative ones are.
						if (_distribution.Amount>0 || _distribution.Amount<0)
							OnStreamDistribution(EventArgs.Empty);
					}
				}				
			} finally {
				// All three fields are cleared, since this loader sets the transaction and unit
				// entry fields as well as the distribution field.
				_distribution = null;
				_unitEntry = null;
				_transaction = null;
			}
		}
		/// <summary>
		/// Reads distributions in date and transaction order; the stored type byte is cast directly
		/// to DistributionType.
		/// </summary>
		protected virtual void StreamDistributions() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_DISTRIBUTION_TO_MEMBER
					   where cdm_club = @club
					   order by cdm_club, cdm_date, cdm_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cdm_transaction");
					int type_ord = reader.GetOrdinal("cdm_type");
					int member_ord = reader.GetOrdinal("cdm_member");
					int amount_ord = reader.GetOrdinal("cdm_amount");
					while( reader.Read() ) {
						_distribution = this.Club.Factory.MakeStreamingDistribution(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(Member) MemberBuffer[reader.GetInt32(member_ord)]
						);
						_distribution.Type = (DistributionType) reader.GetByte(type_ord);
						_distribution.Amount = reader.GetDecimal(amount_ord);
						OnStreamDistribution(EventArgs.Empty);
					}
				}
			} finally {
				_distribution = null;
			}
		}
		/// <summary>
		/// Streams one expense per account_entry row whose expense_category_id, compared as text,
		/// differs from 'NULL'. The object is built with new instead of through the factory, and it
		/// links to the buffered transaction and cash account.
		/// </summary>
		protected virtual void StreamExpensesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows = dataSet.Tables["account_entry"].Select("expense_category_id<>'NULL'");

				foreach( DataRow row in rows ) {
					_expense = new StreamingExpense(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())],
						(StreamingCashAccount) CashAccountBuffer[int.Parse(row["realm_account_id"].ToString().Substring(0,6))]
					);
					_expense.DoesDistributeByMember = false;
					// An expense is deductible unless its tax_category is exactly
					// NON_DEDUCTIBLE_EXPENSE.
					_expense.IsDeductable = (row["tax_category"].ToString().Equals("NON_DEDUCTIBLE_EXPENSE")? false : true);
					// The sign is dropped, so an entry of -25.50 gives an expense of 25.50.
					_expense.Amount = Math.Abs(decimal.Parse(row["amount"].ToString()));

					OnStreamExpense(EventArgs.Empty);
				}
			} finally {
				_expense = null;
			}
		}
		/// <summary>
		/// Reads expenses in date and transaction order, with the cash account linked through the
		/// buffer.
		/// </summary>
		protected virtual void StreamExpenses() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_EXPENSE
					   where cex_club = @club
					   order by cex_club, cex_date, cex_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cex_transaction");
					int does_distribute_ord = reader.GetOrdinal("cex_does_distribute_by_member");
					int is_deductable_ord = reader.GetOrdinal("cex_is_deductable");
					int amount_ord = reader.GetOrdinal("cex_amount");
					int cash_account_ord = reader.GetOrdinal("cex_cash_account");
					while( reader.Read() ) {
						_expense = new StreamingExpense(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(StreamingCashAccount) CashAccountBuffer[reader.GetInt32(cash_account_ord)]
						);
						// The flag column may come back as a bool or as a byte, depending on the
						// database; a byte of 0 is false and any other byte is true.
						_expense.DoesDistributeByMember = ( reader[does_distribute_ord] is bool )? reader.GetBoolean(does_distribute_ord) : (reader.GetByte(does_distribute_ord) == 0)? false : true;
						_expense.IsDeductable = ( reader[is_deductable_ord] is bool )? reader.GetBoolean(is_deductable_ord) : (reader.GetByte(is_deductable_ord) == 0)? false : true;
						_expense.Amount = reader.GetDecimal(amount_ord);
						OnStreamExpense(EventArgs.Empty);
					}
				}
			} finally {
				_expense = null;
			}
		}
		/// <summary>
		/// Streams one income per positive INSTRUMENT_DISTRIBUTION_CASH entry in instrument_entry,
		/// linking it to its transaction and to the security found by the first six characters of
		/// realm_instrument_id.
		/// </summary>
		protected virtual void StreamIncomesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows = dataSet.Tables["instrument_entry"].Select("entry_type='INSTRUMENT_DISTRIBUTION_CASH' AND amount>0");
				DataRow[] tempRows;
				DataRow[] dividendos;
				DateTime exDividendDate;
				
				foreach( DataRow row in rows ) {
					// The cash account comes from the first account_entry row of the same kind in
					// the same transaction; with none, Account keeps the factory's default.
					tempRows = dataSet.Tables["account_entry"].Select("entry_type='INSTRUMENT_DISTRIBUTION_CASH' AND transaction_id ="+row["transaction_Id"].ToString());
					_income = this.Club.Factory.MakeStreamingIncome(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())]
					);
			
					_income.Security = (StreamingSecurity) SecurityBuffer[int.Parse(row["realm_instrument_id"].ToString().Substring(0,6))];
					if (tempRows.Length>0)
						_income.Account = (StreamingCashAccount) CashAccountBuffer[int.Parse(tempRows[0]["realm_account_id"].ToString().Substring(0,6))];
					
					// Tax categories map to distribution types; any category not listed, including
					// MEDIUM_TERM-less text such as unknown codes, becomes Income.
					switch (row["tax_category"].ToString()){
						case "LONG_TERM_CAPITAL_GAIN":
							_income.Type = DistributionType.LongTermCapitalGain;
							break;
						case "SHORT_TERM_CAPITAL_GAIN":
							_income.Type = DistributionType.ShortTermCapitalGain;
							break;
						case "MEDIUM_TERM_CAPITAL_GAIN":
							_income.Type = DistributionType.MediumTermCapitalGain;
							break;
						case "DIVIDEND":
							_income.Type = DistributionType.Dividend;
							break;
						case "QUALIFIED_DIVIDEND":
							_income.Type = DistributionType.QualifyingDividend;
							break;
						case "FOREIGN_TAX":
							_income.Type = DistributionType.ForeignTax;
							break;
						case "ROYALTY_INCOME":
							_income.Type = DistributionType.Income;
							break;
						case "UNRECAPTURED_SECTION_1250_GAIN":
							_income.Type = DistributionType.UnrecapturedSection1250Gain;
							break;
						case "LTCG_POST_MAY_FIFTH":
							_income.Type = DistributionType.PostMay5LTCG;
							break;
						case "STCG_POST_MAY_FIFTH":
							_income.Type = DistributionType.PostMay5STCG;
							break;
						case "NOT_TAXABLE":
							_income.Type = DistributionType.TaxFreeInterest;
							break;
						default:
							_income.Type = DistributionType.Income;
							break;
					}
					
					_income.Amount = decimal.Parse(row["amount"].ToString());
					
					//si el income es de tipo dividendos, añadirle el valor de los dividendos calificados
					if (_income.Type == DistributionType.Dividend){
						// A dividend adds the first qualified-dividend entry of the same
						// transaction. Because that qualified entry is also a positive
						// distribution row, it is raised separately: DIVIDEND 50 with
						// QUALIFIED_DIVIDEND 20 gives Dividend 70 and QualifyingDividend 20.
						dividendos =  dataSet.Tables["instrument_entry"].Select("transaction_Id="+row["transaction_Id"].ToString()+" AND tax_category='QUALIFIED_DIVIDEND'");
						if (dividendos.Length>0)
							_income.Amount += decimal.Parse(dividendos[0]["amount"].ToString());
					}
	
					// acquisition_date serves as the ex-dividend date only when it parses;
					// otherwise ExDividendDate keeps the factory's value.
					if (DateTime.TryParse(row["acquisition_date"].ToString(), out exDividendDate))
						_income.ExDividendDate = exDividendDate;	
						
						
					if (_income.Amount>0 || _income.Amount<0)
					OnStreamIncome(EventArgs.Empty);
				}
			} finally {
				_income = null;
			}
		}
		/// <summary>
		/// Reads income in date and transaction order; a DBNull security or cash account becomes a
		/// null link.
		/// </summary>
		protected virtual void StreamIncomes() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_INCOME
					   where cin_club = @club
					   order by cin_club, cin_date, cin_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cin_transaction");
					int type_ord = reader.GetOrdinal("cin_type");
					int security_ord = reader.GetOrdinal("cin_security");
					int cash_account_ord = reader.GetOrdinal("cin_cash_account");
					int amount_ord = reader.GetOrdinal("cin_amount");
					int ex_div_date_ord = reader.GetOrdinal("cin_ex_div_date");
					while( reader.Read() ) {
						_income = this.Club.Factory.MakeStreamingIncome(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)]
						);
						_income.Security = reader.IsDBNull(security_ord)? null : (StreamingSecurity) SecurityBuffer[reader.GetInt32(security_ord)];
						_income.Account = reader.IsDBNull(cash_account_ord)? null : (StreamingCashAccount) CashAccountBuffer[reader.GetInt32(cash_account_ord)];
						_income.Type = (DistributionType) reader.GetByte(type_ord);
						_income.Amount = reader.GetDecimal(amount_ord);
						// The ex-dividend date is read without a null check, so a DBNull value
						// makes GetDateTime throw.
						_income.ExDividendDate = reader.GetDateTime(ex_div_date_ord);
						OnStreamIncome(EventArgs.Empty);
					}
				}
			} finally {
				_income = null;
			}
		}
		/// <summary>
		/// Raises no events; Execute still calls it when StreamLiabilityEntry has a handler.
		/// </summary>
		protected virtual void StreamLiabilityEntriesDataSet() {
		}
		/// <summary>
		/// Reads the liability ledger ordered by transaction before date, unlike the other ledgers,
		/// which sort by date first.
		/// </summary>
		protected virtual void StreamLiabilityEntries() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_LIABILITY_LEDGER
					   where cll_club = @club
					   order by cll_club, cll_transaction, cll_date
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cll_transaction");
					int date_ord = reader.GetOrdinal("cll_date");
					int member_ord = reader.GetOrdinal("cll_member");
					int amount_ord = reader.GetOrdinal("cll_amount");
					int balance_ord = reader.GetOrdinal("cll_balance");
					while( reader.Read() ) {
						_liabilityEntry = this.Club.Factory.MakeStreamingLiabilityEntry(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(Member) MemberBuffer[reader.GetInt32(member_ord)]
						);
						_liabilityEntry.Amount = reader.GetDecimal(amount_ord);
						_liabilityEntry.Balance = reader.GetDecimal(balance_ord);
						OnStreamLiabilityEntry(EventArgs.Empty);
					}
				}
			} finally {
				_liabilityEntry = null;
			}
		}
		/// <summary>
		/// Members come from Club.loadAllMembersDataSet and are buffered by ID. DataSet loaders
		/// look members up by the first six characters of user_id as an int, so they find a member
		/// only when its ID equals that number.
		/// </summary>
		protected virtual void StreamMembersDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				foreach( Member member in this.Club.loadAllMembersDataSet(dataSet) ) {
					_member = member;
					MemberBuffer[_member.ID] = _member;
					OnStreamMember(EventArgs.Empty);						
				}
			} finally {
				_member = null;
			}
		}
		/// <summary>
		/// Members come from Club.loadAllMembers and are buffered by ID for the ledgers that
		/// reference them.
		/// </summary>
		protected virtual void StreamMembers() {
			try {
				foreach( Member member in this.Club.loadAllMembers() ) {
					_member = member;
					MemberBuffer[_member.ID] = _member;
					OnStreamMember(EventArgs.Empty);						
				}
			} finally {
				_member = null;
			}
		}
		/// <summary>
		/// Builds one security per instrument row, with the ID taken from the first six characters
		/// of realm_instrument_id, matching how the other DataSet loaders look securities up.
		/// </summary>
		protected virtual void StreamSecuritiesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				byte mainType;
				byte subType;
				
				foreach( DataRow row in dataSet.Tables["instrument"].Rows ) {
					_security = this.Club.Factory.MakeStreamingSecurity(this.Club, int.Parse(row["realm_instrument_id"].ToString().Substring(0,6)));
					_security.Symbol = row["ticker_symbol"].ToString();
					_security.Description = row["name"].ToString();
					_security.Name = row["name"].ToString();
					// This source carries no quote id, so QuoteID is set to SqlInt32.Null.
					_security.QuoteID =  System.Data.SqlTypes.SqlInt32.Null;
					// bool.Parse accepts "true" or "false" in any letter case and throws on any
					// other text, including an empty cell.
					_security.IsTaxFree = bool.Parse(row["fed_tax_free"].ToString());
					_security.IsDRIP =bool.Parse(row["drp_plan"].ToString());
					_security.UsesAverageCostMethod = bool.Parse(row["average_cost_method"].ToString());
					// STOCK, FIXED_CASH and MUTUAL_FUND are mapped; any other instrument type is
					// treated as a plain security, and every imported security has no subtype.
					switch (row["instrument_type"].ToString()) {
						case "STOCK":
							mainType = (byte)MainSecurityType.Security;
							break;
						case "FIXED_CASH":
							mainType = (byte)MainSecurityType.FixedCashInvestment;
							break;
						case "MUTUAL_FUND":
							mainType = (byte)MainSecurityType.MutualFund;
							break;
						default:
							mainType = (byte)MainSecurityType.Security;
							break;
					}
					subType = (byte)SecuritySubtype.None;
					
					_security.Type = SecurityType.Get((MainSecurityType) mainType, (SecuritySubtype) subType);
					
					// Exchange is set only when the column exists, and a DBNull exchange becomes
					// an empty string, whereas the database path stores null.
					if (dataSet.Tables["instrument"].Columns.Contains("exchange_name"))
						_security.Exchange= (row.IsNull("exchange_name")) ? "" : row["exchange_name"].ToString();
					
					SecurityBuffer[_security.ID] = _security;
					OnStreamSecurity(EventArgs.Empty);
				}
			} finally {
				_security = null;
			}
		}
		/// <summary>
		/// Reads the club's securities and buffers each by ID; the stored type and subtype bytes
		/// are resolved through SecurityType.Get.
		/// </summary>
		protected virtual void StreamSecurities() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_SECURITY
					   where cse_club = @club
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int id_ord = reader.GetOrdinal("cse_id");
					int symbol_ord = reader.GetOrdinal("cse_symbol");
					int description_ord = reader.GetOrdinal("cse_description");
					int name_ord = reader.GetOrdinal("cse_name");
					int quote_id_ord = reader.GetOrdinal("cse_quote_id");
					int is_tax_free_ord = reader.GetOrdinal("cse_is_tax_free");
					int is_drip_ord = reader.GetOrdinal("cse_is_drip");
					int uses_average_cost_method_ord = reader.GetOrdinal("cse_uses_average_cost_method");
					int type_ord = reader.GetOrdinal("cse_type");
					int subtype_ord = reader.GetOrdinal("cse_subtype");
					int exchange_ord = reader.GetOrdinal("cse_exchange");

					while( reader.Read() ) {
						_security = this.Club.Factory.MakeStreamingSecurity(this.Club, reader.GetInt32(id_ord));
						_security.Symbol = reader.GetString(symbol_ord);
						_security.Description = reader.GetString(description_ord);
						_security.Name = reader.GetString(name_ord);
						_security.QuoteID = reader.IsDBNull(quote_id_ord)? System.Data.SqlTypes.SqlInt32.Null : reader.GetInt32(quote_id_ord);
						_security.IsTaxFree = reader.GetBoolean(is_tax_free_ord);
						_security.IsDRIP = reader.GetBoolean(is_drip_ord);
						_security.UsesAverageCostMethod = reader.GetBoolean(uses_average_cost_method_ord);
						byte mainType = reader.GetByte(type_ord);
						byte subType = reader.GetByte(subtype_ord);
						_security.Type = SecurityType.Get((MainSecurityType) mainType, (SecuritySubtype) subType);
						_security.Exchange = reader.IsDBNull(exchange_ord)? null : reader.GetString(exchange_ord);
						SecurityBuffer[_security.ID] = _security;
						OnStreamSecurity(EventArgs.Empty);
					}
				}
			} finally {
				_security = null;
			}
		}
		/// <summary>
		/// Streams a petty cash deposit for each member payment whose tax_basis is 'false'.
		/// StreamUnitEntriesDataSet skips the same rows, so such a payment appears as a deposit
		/// instead of a unit entry.
		/// </summary>
		protected virtual void StreamPettyCashDepositsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows = dataSet.Tables["member_entry"].Select("entry_type = 'MEMBER_PAYMENT' and tax_basis = 'false'");
				foreach( DataRow row in rows ) {
					_pettyCashDeposit = this.Club.Factory.MakeStreamingPettyCashDeposit(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())],
						(Member) MemberBuffer[int.Parse(row["user_id"].ToString().Substring(0,6))]
					);
					_pettyCashDeposit.Amount = decimal.Parse(row["amount"].ToString());
					OnStreamPettyCashDeposit(EventArgs.Empty);
				}
			} finally {
				_pettyCashDeposit = null;
			}
		}
		/// <summary>
		/// Reads petty cash deposits in date and transaction order, linked to buffered transactions
		/// and members.
		/// </summary>
		protected virtual void StreamPettyCashDeposits() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_PETTY_CASH_DEPOSIT
					   where cpc_club = @club
					   order by cpc_club, cpc_date, cpc_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cpc_transaction");
					int member_ord = reader.GetOrdinal("cpc_member");
					int amount_ord = reader.GetOrdinal("cpc_amount");
					while( reader.Read() ) {
						_pettyCashDeposit = this.Club.Factory.MakeStreamingPettyCashDeposit(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(Member) MemberBuffer[reader.GetInt32(member_ord)]
						);
						_pettyCashDeposit.Amount = reader.GetDecimal(amount_ord);
						OnStreamPettyCashDeposit(EventArgs.Empty);
					}
				}
			} finally {
				_pettyCashDeposit = null;
			}
		}
		/// <summary>
		/// Streams one security entry per instrument_entry row with a nonzero count. The selected
		/// rows are copied into a table with the same columns, used only to count duplicates in the
		/// final check.
		/// </summary>
		protected virtual void StreamSecurityEntriesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows = dataSet.Tables["instrument_entry"].Select("count not in (0)");
				
				DataTable copiedTable = dataSet.Tables["instrument_entry"].Clone();
				
				DataRow newRow;
				
				foreach (DataRow row in rows){
					newRow = copiedTable.NewRow();
					foreach (DataColumn column in copiedTable.Columns)
						newRow[column.ColumnName]=row [column.ColumnName];
					copiedTable.Rows.Add(newRow);
				}
			
				int taxLotId;
				DataRow[] rowsCashAccount;
				string condition;
				DataRow[] rowsRemoveDuplicates;
				
				foreach( DataRow row in rows ) {
					// The tax lot ID is the first eight characters of external_identifier, or the
					// whole value if shorter, plus one, matching StreamTaxLotsDataSet:
					// "123456789012" gives 12345679. checked makes an overflow throw
					// OverflowException instead of wrapping.
					if (row["external_identifier"].ToString().Length>8)
						taxLotId= checked(int.Parse(row["external_identifier"].ToString().Substring(0,8))  + 1);
					else
						taxLotId= checked(int.Parse(row["external_identifier"].ToString())  + 1);

					_securityEntry = this.Club.Factory.MakeStreamingSecurityEntry(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())],
						(StreamingSecurity) SecurityBuffer[int.Parse(row["realm_instrument_id"].ToString().Substring(0,6))],
						(StreamingTaxLot) TaxLotBuffer[taxLotId]
					);

					// The cash account is taken from the first account_entry row of the
					// transaction, or null when the transaction has no cash rows.
					rowsCashAccount = dataSet.Tables["account_entry"].Select("transaction_Id="+row["transaction_Id"].ToString());
					
					_securityEntry.CashAccount = ( rowsCashAccount.Length> 0)? (StreamingCashAccount) CashAccountBuffer[int.Parse(rowsCashAccount[0]["realm_account_id"].ToString().Substring(0,6))] : null;
					
					// Split entries become CashbackForFraction and every other kind is Normal;
					// running balances are not in this source and start at zero.
					_securityEntry.Type = (row["entry_type"].ToString().Equals("INSTRUMENT_SPLIT")? SecurityEntryType.CashbackForFraction : SecurityEntryType.Normal);
					_securityEntry.Shares = decimal.Parse(row["count"].ToString());
					_securityEntry.SecurityBalance = new decimal(0);
					_securityEntry.TaxLotBalance = new decimal(0);
					_securityEntry.CostBasis = decimal.Parse(row["amount"].ToString());

					// Buys add the first commission row of the same transaction and instrument to
					// the cost basis but not to the sale basis: an amount of 1000 with a
					// commission of 10 gives a cost basis of 1010 and a sale basis of 1000.
					if (row["entry_type"].ToString().Equals("INSTRUMENT_BUY")){
						DataRow[] buyCommission = dataSet.Tables["instrument_entry"].Select("transaction_Id="+row["transaction_Id"].ToString()+" AND realm_instrument_id in ("+row["realm_instrument_id"].ToString()+") AND entry_type='INSTRUMENT_BUY_COMMISSION'");
						if (buyCommission.Length>0)
							_securityEntry.CostBasis += decimal.Parse(buyCommission[0]["amount"].ToString());
					}
					
					_securityEntry.SaleBasis = decimal.Parse(row["amount"].ToString());
					
					// Rows are compared only with rows of the same sign of count, so a purchase
					// and a sale in one transaction do not count against each other.
					condition= (decimal.Parse(row["count"].ToString())<0? " count<0 " : " count>0 ");
					
					// Counts copied rows with the same identifier, transaction, instrument and
					// sign. A unique row is raised once; when two or more rows match, none of them
					// is raised.
					rowsRemoveDuplicates = copiedTable.Select("external_identifier in ("+row["external_identifier"].ToString()+") AND transaction_Id="+row["transaction_Id"].ToString()+" AND realm_instrument_id in ("+row["realm_instrument_id"].ToString()+") AND "+condition );
					if (rowsRemoveDuplicates.Length<2)
						OnStreamSecurityEntry(EventArgs.Empty);
				}
			} finally {
				_securityEntry = null;
			}
		}
		/// <summary>
		/// Reads the security ledger in date and transaction order, resolving transaction, security
		/// and tax lot through the buffers.
		/// </summary>
		protected virtual void StreamSecurityEntries() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_SECURITY_LEDGER
					   where csl_club = @club
					   order by csl_club, csl_date, csl_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("csl_transaction");
					int security_ord = reader.GetOrdinal("csl_security");
					int tax_lot_ord = reader.GetOrdinal("csl_tax_lot");
					int cash_account_ord = reader.GetOrdinal("csl_cash_account");
					int type_ord = reader.GetOrdinal("csl_type");
					int shares_ord = reader.GetOrdinal("csl_shares");
					int security_balance_ord = reader.GetOrdinal("csl_security_balance");
					int tax_lot_balance_ord = reader.GetOrdinal("csl_tax_lot_balance");
					int cost_basis_ord = reader.GetOrdinal("csl_cost_basis");
					int sale_basis_ord = reader.GetOrdinal("csl_sale_basis");
					while( reader.Read() ) {
						_securityEntry = this.Club.Factory.MakeStreamingSecurityEntry(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(StreamingSecurity) SecurityBuffer[reader.GetInt32(security_ord)],
							(StreamingTaxLot) TaxLotBuffer[reader.GetInt32(tax_lot_ord)]
						);
						_securityEntry.CashAccount = reader.IsDBNull(cash_account_ord)? null : (StreamingCashAccount) CashAccountBuffer[reader.GetInt32(cash_account_ord)];
						_securityEntry.Type = (SecurityEntryType) reader.GetByte(type_ord);
						_securityEntry.Shares = reader.GetDecimal(shares_ord);
						_securityEntry.SecurityBalance = reader.GetDecimal(security_balance_ord);
						_securityEntry.TaxLotBalance = reader.GetDecimal(tax_lot_balance_ord);
						_securityEntry.CostBasis = reader.GetDecimal(cost_basis_ord);
						_securityEntry.SaleBasis = reader.GetDecimal(sale_basis_ord);
						OnStreamSecurityEntry(EventArgs.Empty);
					}
				}
			} finally {
				_securityEntry = null;
			}
		}
		/// <summary>
		/// Creates a security valuation for each instrument_valuation row, linked to the club
		/// valuation created for the same date_time and to the security of the matching instrument
		/// row.
		/// </summary>
		protected virtual void StreamSecurityValuationsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				if (dataSet.Tables.Contains("instrument_valuation")) {
					DateTime dateTime;
					int id;
					DataRow[] rows;
					decimal value;
					
					foreach( DataRow row in dataSet.Tables["instrument_valuation"].Rows ) {
						dateTime= DateTime.Parse(row["date_time"].ToString());
						id= int.Parse(row["instrument_Id_0"].ToString());
						// instrument_Id_0 links a valuation row to its instrument row; the
						// security ID is then the first six characters of that instrument's
						// realm_instrument_id. Each valuation row needs a matching instrument row,
						// since rows[0] is read without a length check.
						rows = dataSet.Tables["instrument"].Select("instrument_Id_0="+row["instrument_Id_0"].ToString());
						
						id= int.Parse(rows[0]["realm_instrument_id"].ToString().Substring(0,6));
						value= decimal.Parse(row["price_per_share"].ToString());
					
						// The club valuation lookup uses the parsed DateTime, so it finds an entry
						// only if StreamClubValuation had a handler and buffered that date.
						_securityValuation = this.Club.Factory.MakeStreamingSecurityValuation(
							(StreamingClubValuation) ClubValuationBuffer[dateTime],
							(StreamingSecurity) SecurityBuffer[id]
						);
						_securityValuation.Value = value;
						OnStreamSecurityValuation(EventArgs.Empty);
					}
				}
			} finally {
				_securityValuation = null;
			}
		}
		/// <summary>
		/// Reads security valuations ordered by date and security, matching each to its buffered
		/// club valuation by exact date.
		/// </summary>
		protected virtual void StreamSecurityValuations() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_SECURITY_VALUATION
					   where csv_club = @club
					   order by csv_club, csv_date, csv_security
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int date_ord = reader.GetOrdinal("csv_date");
					int security_ord = reader.GetOrdinal("csv_security");
					int value_ord = reader.GetOrdinal("csv_value");
					while( reader.Read() ) {
						_securityValuation = this.Club.Factory.MakeStreamingSecurityValuation(
							(StreamingClubValuation) ClubValuationBuffer[reader.GetDateTime(date_ord)],
							(StreamingSecurity) SecurityBuffer[reader.GetInt32(security_ord)]
						);
						_securityValuation.Value = reader.GetDecimal(value_ord);

						OnStreamSecurityValuation(EventArgs.Empty);
					}
				}
			} finally {
				_securityValuation = null;
			}
		}
		/// <summary>
		/// A spinoff is recognised by a non-taxable INSTRUMENT_SPINOFF entry with a negative amount
		/// on the parent security. The first spinoff-type entry in the same transaction for a
		/// different instrument is taken as the received security; without one, no spinoff is
		/// raised.
		/// </summary>
		protected virtual void StreamSpinoffsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] sourceRows = dataSet.Tables["instrument_entry"].Select("entry_type = 'INSTRUMENT_SPINOFF' AND amount <0 AND tax_category = 'NOT_TAXABLE'");
				DataRow[] spunoffRows;
				
				foreach( DataRow sourceRow in sourceRows ) {
					 spunoffRows = dataSet.Tables["instrument_entry"].Select("entry_type LIKE 'INSTRUMENT_SPINOFF*' AND transaction_Id="+sourceRow["transaction_Id"].ToString()+" AND realm_instrument_id<>"+sourceRow["realm_instrument_id"].ToString());

					if (spunoffRows.Length >0) {
						_spinoff = this.Club.Factory.MakeStreamingSpinoff(
							(StreamingTransaction) TransactionBuffer[int.Parse(sourceRow["transaction_Id"].ToString())],
							(StreamingSecurity) SecurityBuffer[int.Parse(sourceRow["realm_instrument_id"].ToString().Substring(0,6))],
							(StreamingSecurity) SecurityBuffer[int.Parse(spunoffRows[0]["realm_instrument_id"].ToString().Substring(0,6))]
						);

						// Values come from the received security's row. With count 50 and amount
						// 500, CostBasisFraction is 50/500 = 0.1, both prices are 500/50 = 10, and
						// SharesReceived is 50. A zero divisor gives zero instead of throwing.
						_spinoff.CostBasisFraction =  (decimal.Parse(spunoffRows[0]["amount"].ToString()) != 0? decimal.Parse(spunoffRows[0]["count"].ToString())/decimal.Parse(spunoffRows[0]["amount"].ToString()) : new decimal(0));
						_spinoff.PricePerShare =  (decimal.Parse(spunoffRows[0]["count"].ToString()) != 0? decimal.Parse(spunoffRows[0]["amount"].ToString())/decimal.Parse(spunoffRows[0]["count"].ToString()) : new decimal(0));
						_spinoff.ParentPricePerShare =  (decimal.Parse(spunoffRows[0]["count"].ToString()) != 0? decimal.Parse(spunoffRows[0]["amount"].ToString())/decimal.Parse(spunoffRows[0]["count"].ToString()) : new decimal(0));
						_spinoff.SharesReceived = decimal.Parse(spunoffRows[0]["count"].ToString());

						OnStreamSpinoff(EventArgs.Empty);
					}
				}
			} finally {
				_spinoff = null;
			}
		}
		/// <summary>
		/// Reads spinoffs in date and transaction order, resolving the parent and the spun-off
		/// security through SecurityBuffer.
		/// </summary>
		protected virtual void StreamSpinoffs() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_SPINOFF
					   where cso_club = @club
					   order by cso_club, cso_date, cso_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cso_transaction");
					int source_ord = reader.GetOrdinal("cso_source_security");
					int spunoff_ord = reader.GetOrdinal("cso_spunoff_security");
					int cost_basis_fraction_ord = reader.GetOrdinal("cso_cost_basis_fraction");
					int price_per_share_ord = reader.GetOrdinal("cso_price_per_share");
					int parent_price_per_share_ord = reader.GetOrdinal("cso_parent_price_per_share");
					int shares_received_ord = reader.GetOrdinal("cso_shares_received");
					while( reader.Read() ) {
						_spinoff = this.Club.Factory.MakeStreamingSpinoff(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(StreamingSecurity) SecurityBuffer[reader.GetInt32(source_ord)],
							(StreamingSecurity) SecurityBuffer[reader.GetInt32(spunoff_ord)]
						);
						_spinoff.CostBasisFraction = reader.GetDecimal(cost_basis_fraction_ord);
						_spinoff.PricePerShare = reader.GetDecimal(price_per_share_ord);
						_spinoff.ParentPricePerShare = reader.GetDecimal(parent_price_per_share_ord);
						_spinoff.SharesReceived = reader.GetDecimal(shares_received_ord);
						OnStreamSpinoff(EventArgs.Empty);
					}
				}
			} finally {
				_spinoff = null;
			}
		}
		/// <summary>
		/// Creates one tax lot per distinct external_identifier in instrument_entry, using the same
		/// eight-character-plus-one ID rule as StreamSecurityEntriesDataSet so those entries find
		/// their lot.
		/// </summary>
		protected virtual void StreamTaxLotsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				string[] columnNames = {"external_identifier"}; 
				
				DataTable distinctTable; 
				// Distinctness is by the full text, while the ID uses only eight characters:
				// "12345678A" and "12345678B" both give 12345679, so two events are raised and the
				// second lot replaces the first in the buffer.
				distinctTable = SelectDistinct( columnNames, dataSet.Tables["instrument_entry"]);
				int id;

				foreach( DataRow row in distinctTable.Rows ) {
					if (row["external_identifier"].ToString().Length>8)
						id= checked(int.Parse(row["external_identifier"].ToString().Substring(0,8)) + 1);
					else
						id= checked(int.Parse(row["external_identifier"].ToString()) + 1);

					_taxLot = this.Club.Factory.MakeStreamingTaxLot(this.Club, id);
					TaxLotBuffer[_taxLot.ID] = _taxLot;
					OnStreamTaxLot(EventArgs.Empty);
				}
			} finally {
				_taxLot = null;
			}
		}
		/// <summary>
		/// Returns a new table holding the named columns, with their original types, and one row
		/// for each distinct combination of their values, in first-seen order. The key joins the
		/// values' text with no separator, so ("1", "23") and ("12", "3") count as equal and only
		/// the first is kept. An empty source gives an empty table, and an unknown column name
		/// fails when its DataType is read.
		/// </summary>
		public static System.Data.DataTable SelectDistinct(string[] pColumnNames, DataTable pOriginalTable)
		{
			DataTable newTable = new DataTable();
			int colCount = pColumnNames.Length;
			
			for (int col = 0; col < colCount; col++) {
				newTable.Columns.Add(pColumnNames[col], pOriginalTable.Columns[pColumnNames[col]].DataType);
			}
			
			Hashtable hTable = new Hashtable();
			foreach (DataRow drow in pOriginalTable.Rows) {
				StringBuilder sb = new StringBuilder();
				DataRow newRow = newTable.NewRow();

				for (int col=0; col < colCount; col++) {
					sb.Append(drow[pColumnNames[col]].ToString());
					newRow[pColumnNames[col]] = drow[pColumnNames[col]];
				}
				
				if (!hTable.ContainsKey(sb.ToString())) {					
					hTable.Add(sb.ToString(), null);
					newTable.Rows.Add(newRow);
				}
			}
			return newTable;
		}
		/// <summary>
		/// Reads the club's tax lots and buffers each by ID before the ledgers that reference them.
		/// </summary>
		protected virtual void StreamTaxLots() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_TAX_LOT
					   where ctl_club = @club
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int id_ord = reader.GetOrdinal("ctl_id");
					while( reader.Read() ) {
						_taxLot = this.Club.Factory.MakeStreamingTaxLot(this.Club, reader.GetInt32(id_ord));
						TaxLotBuffer[_taxLot.ID] = _taxLot;
						OnStreamTaxLot(EventArgs.Empty);
					}
				}
			} finally {
				_taxLot = null;
			}
		}
		/// <summary>
		/// Builds trades from two sources. Each INSTRUMENT_BUY row in instrument_entry gives one
		/// trade, so a transaction with two buy rows gives two trades. Each INSTRUMENT_SELL row in
		/// account_entry, the cash side of a sale, gives one trade, whose shares come from the
		/// instrument side.
		/// </summary>
		protected virtual void StreamTradesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] buyRows = dataSet.Tables["instrument_entry"].Select("entry_type = 'INSTRUMENT_BUY'");
				DataRow[] commissionRows;
				DataRow[] serviceCharge;
				DataRow[] commissionSellRows;
				DataRow[] feeSellRows;
				DataRow[] sellRows;
				
				foreach( DataRow buyRow in buyRows ) {
					_trade = this.Club.Factory.MakeStreamingTrade(
						(StreamingTransaction) TransactionBuffer[int.Parse(buyRow["transaction_Id"].ToString())]
					);
			
					// Price holds the entry's amount; commission is the first buy commission row
					// of the transaction, kept with its sign, and is zero when absent.
					_trade.Price = decimal.Parse(buyRow["amount"].ToString());
					commissionRows = dataSet.Tables["instrument_entry"].Select("entry_type = 'INSTRUMENT_BUY_COMMISSION' AND transaction_Id="+buyRow["transaction_Id"].ToString());
					_trade.Commission = (commissionRows.Length> 0)? decimal.Parse(commissionRows[0]["amount"].ToString()) : new decimal(0);
					
					// The service charge is the absolute value of the first buy fee or foreign-tax
					// distribution in the same transaction: -4.95 becomes 4.95.
					serviceCharge = dataSet.Tables["instrument_entry"].Select("(entry_type = 'INSTRUMENT_BUY_FEE' or (entry_type = 'INSTRUMENT_DISTRIBUTION_CASH' and tax_category = 'FOREIGN_TAX')) AND transaction_Id="+buyRow["transaction_Id"].ToString());
					_trade.ServiceCharge= (serviceCharge.Length> 0)? Math.Abs(decimal.Parse(serviceCharge[0]["amount"].ToString())) : new decimal(0);
					_trade.Shares = decimal.Parse(buyRow["count"].ToString());
					OnStreamTrade(EventArgs.Empty);
				}

				sellRows = dataSet.Tables["account_entry"].Select("entry_type = 'INSTRUMENT_SELL'");
				
				foreach( DataRow sellRow in sellRows ) {
					_trade = this.Club.Factory.MakeStreamingTrade(
						(StreamingTransaction) TransactionBuffer[int.Parse(sellRow["transaction_Id"].ToString())]
					);
					_trade.Price = decimal.Parse(sellRow["amount"].ToString());
					
					commissionSellRows = dataSet.Tables["instrument_entry"].Select("entry_type = 'INSTRUMENT_SELL_COMMISSION_AND_FEE' AND transaction_Id="+sellRow["transaction_Id"].ToString());
					_trade.Commission = (commissionSellRows.Length> 0)? decimal.Parse(commissionSellRows[0]["amount"].ToString()) : new decimal(0);

					feeSellRows = dataSet.Tables["instrument_entry"].Select("entry_type = 'INSTRUMENT_SELL_FEE' AND transaction_Id="+sellRow["transaction_Id"].ToString());
					_trade.ServiceCharge= (feeSellRows.Length> 0)? Math.Abs(decimal.Parse(feeSellRows[0]["amount"].ToString())) : new decimal(0);

					DataRow[] shareSells = dataSet.Tables["instrument_entry"].Select("entry_type = 'INSTRUMENT_SELL' AND transaction_Id="+sellRow["transaction_Id"].ToString());
					// Shares are the result of Club.sumAllRowsByColumn over the count column of
					// the transaction's instrument sell rows, parsed back from its string form.
					_trade.Shares = decimal.Parse(Club.sumAllRowsByColumn(shareSells, "count").ToString());
					OnStreamTrade(EventArgs.Empty);
				}
			} finally {
				_trade = null;
			}
		}
		/// <summary>
		/// Reads trades in date and transaction order; the two flag columns may come back as bool
		/// or byte, with any nonzero byte read as true.
		/// </summary>
		protected virtual void StreamTrades() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_TRADE
					   where ctr_club = @club
					   order by ctr_club, ctr_date, ctr_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("ctr_transaction");
					int price_ord = reader.GetOrdinal("ctr_price");
					int commission_ord = reader.GetOrdinal("ctr_commission");
					int service_charge_ord = reader.GetOrdinal("ctr_service_charge");
					int shares_ord = reader.GetOrdinal("ctr_shares");
					int uses_average_cost_ord = reader.GetOrdinal("ctr_uses_average_cost");
					int service_charge_is_expense_ord = reader.GetOrdinal("ctr_service_charge_is_expense");
					while( reader.Read() ) {
						_trade = this.Club.Factory.MakeStreamingTrade(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)]
						);
						_trade.Price = reader.GetDecimal(price_ord);
						_trade.Commission = reader.GetDecimal(commission_ord);
						_trade.ServiceCharge = reader.GetDecimal(service_charge_ord);
						_trade.Shares = reader.GetDecimal(shares_ord);
						_trade.DoesUseAverageCost = ( reader[uses_average_cost_ord] is bool )? reader.GetBoolean(uses_average_cost_ord) : (reader.GetByte(uses_average_cost_ord) == 0)? false : true;
						_trade.ServiceChargeIsExpense = ( reader[service_charge_is_expense_ord] is bool )? reader.GetBoolean(service_charge_is_expense_ord) : (reader.GetByte(service_charge_is_expense_ord) == 0)? false : true;
						OnStreamTrade(EventArgs.Empty);
					}
				}
			} finally {
				_trade = null;
			}
		}
		/// <summary>
		/// Builds one transaction per row of the transactions table. Its type is chosen from
		/// source_class and the entry_type of the first matching member, instrument or cash entry.
		/// Withdrawal transactions also get their unit entry and distributions here, right after
		/// the transaction event.
		/// </summary>
		protected virtual void StreamTransactionsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;

			try {
				DataRow[] rows;
				foreach( DataRow transaction in dataSet.Tables["transactions"].Rows ) {
					_transaction = this.Club.Factory.MakeStreamingTransaction(this.Club, int.Parse(transaction["transaction_Id"].ToString()));
					
					switch(transaction["source_class"].ToString()){
						
						case "MEMBER":
							// For member transactions, payments become deposits, legacy
							// distributions become distributed earnings, and every withdrawal
							// entry type becomes Withdrawal.
							rows = dataSet.Tables["member_entry"].Select("transaction_id ="+transaction["transaction_id"].ToString());
							if (rows.Length>0)
								switch(rows[0]["entry_type"].ToString()){
									case "MEMBER_PAYMENT":
										_transaction.Type = TransactionType.DepositCash;
										break;
									case "MEMBER_LEGACY_UNIT_DISTRIBUTION":
										_transaction.Type = TransactionType.DistributedEarnings;
										break;
									case "MEMBER_PAYMENT_FEE":
										_transaction.Type = TransactionType.MemberFee;
										break;
									case "MEMBER_WITHDRAWAL_FEE":
										_transaction.Type = TransactionType.Withdrawal;
										break;
									case "MEMBER_WITHDRAWAL_ADJUSTMENT":
										_transaction.Type = TransactionType.Withdrawal;
										break;
									case "MEMBER_WITHDRAWAL_FULL_CASH":
										_transaction.Type = TransactionType.Withdrawal;
										break;
									case "MEMBER_WITHDRAWAL_PARTIAL_CASH":
										_transaction.Type = TransactionType.Withdrawal;
										break;
									case "CASH_EXPENSE":
										_transaction.Type = TransactionType.Expense;
										break;
								}
									
							break;
						
						case "INSTRUMENT":
							rows = dataSet.Tables["instrument_entry"].Select("transaction_id ="+transaction["transaction_id"].ToString());
							if (rows.Length>0)
								switch(rows[0]["entry_type"].ToString()){
									case "INSTRUMENT_BUY":
										// A buy whose transaction also holds a DIVIDEND cash
										// distribution is a reinvestment; any other buy is a plain
										// purchase.
										rows = dataSet.Tables["instrument_entry"].Select("transaction_id ="+transaction["transaction_id"].ToString()+" AND entry_type='INSTRUMENT_DISTRIBUTION_CASH' AND tax_category='DIVIDEND'");
									
										if (rows.Length>0)
											_transaction.Type = TransactionType.Reinvestment;
										else
											_transaction.Type = TransactionType.BuySecurity;
									
										break;
									
									case "INSTRUMENT_DISTRIBUTION_CASH":
										_transaction.Type = TransactionType.SecurityIncome;
										break;
									
									case "INSTRUMENT_SELL":
										_transaction.Type = TransactionType.SellSecurity;
										break;
									
									case "INSTRUMENT_SPINOFF":
										_transaction.Type = TransactionType.Spinoff;
										break;
									
									case "INSTRUMENT_MERGER":
										_transaction.Type = TransactionType.Merger;
										break;
									
									case "INSTRUMENT_SPLIT":
										_transaction.Type = TransactionType.SplitSecurity;
										break;
								}
									
							break;
							
						case "CASH":
							rows = dataSet.Tables["account_entry"].Select("transaction_id ="+transaction["transaction_id"].ToString());
							
							if (rows.Length>0)
								switch(rows[0]["entry_type"].ToString()){
									case "CASH_DIVIDEND":
										_transaction.Type = TransactionType.AccountIncome;
										break;
									
									case "CASH_EXPENSE":
										_transaction.Type = TransactionType.Expense;
										break;
									
									case "CASH_INCOME":
										_transaction.Type = TransactionType.AccountIncome;
										break;
									
									case "CASH_INTEREST":
										_transaction.Type = TransactionType.AccountIncome;
										break;
									
									case "CASH_OPENING_BALANCE":
										_transaction.Type = TransactionType.CashBeginningBalance;
										break;
									
									case "CASH_TRANSFER":
										_transaction.Type = TransactionType.CashTransfer;
										break;
								}
							break;
					}
					
					// Date comes from date_time, while both DateEntered and DateModified come from
					// modified_date_time.
					_transaction.Date = DateTime.Parse(transaction["date_time"].ToString());
					_transaction.DateEntered = DateTime.Parse(transaction["modified_date_time"].ToString());
					_transaction.DateModified = DateTime.Parse(transaction["modified_date_time"].ToString());
					_transaction.UserRemarks = transaction["remark"].ToString();
					
					// A transaction whose type is still the zero value, because no case matched or
					// there were no entries, becomes AccountIncome.
					if( _transaction.Type == 0 )
						_transaction.Type = TransactionType.AccountIncome;

					TransactionBuffer[_transaction.ID] = _transaction;
					 
					OnStreamTransaction(EventArgs.Empty);
					
					// The member is taken from the first member_entry row of the transaction.
					// Allocations are matched by comparing allocation_date text with this
					// transaction's date_time text, so both must be written identically. The
					// transaction needs a member_entry row with non-null units, since index 0 is
					// read without a length check.
					if( _transaction.Type == TransactionType.Withdrawal){
						string date_time = transaction["date_time"].ToString();
						DataRow[] transactionsID = dataSet.Tables["member_entry"].Select("transaction_id ="+_transaction.ID.ToString());
						string member_id = transactionsID[0]["user_id"].ToString(); 
						
						DataRow[] allocations = dataSet.Tables["member_allocation"].Select("allocation_date ='"+date_time+"' AND user_id in ("+member_id+") AND allocation_type ='WITHDRAWAL'");
						DataRow[] withdrawalTransactions = dataSet.Tables["member_entry"].Select("transaction_id ="+_transaction.ID.ToString()+" AND units IS NOT NULL");
						
						_unitEntry = this.Club.Factory.MakeStreamingUnitEntry(_transaction, (Member) MemberBuffer[int.Parse(member_id.Substring(0,6))]);
						_unitEntry.Units = decimal.Parse(withdrawalTransactions[0]["units"].ToString());
						_unitEntry.Type = UnitEntryType.Normal;
						_unitEntry.Balance = new decimal(0);
						// The unit entry's cost basis is the result of Club.sumAllRowsByColumn
						// over the amount column of the withdrawal allocations.
						_unitEntry.CostBasis = (System.Data.SqlTypes.SqlDecimal) decimal.Parse(Club.sumAllRowsByColumn(allocations, "amount").ToString());
						_unitEntry.UseValuationStatement = false;
						
						OnStreamUnitEntry(EventArgs.Empty);

						// Distributions follow the same category mapping, dividend and interest
						// merging and zero check as StreamDistributionsDataSet, but the
						// qualified-dividend, dividend and interest lookups here match on date and
						// member only, without the allocation type.
						foreach (DataRow row in allocations) {
							if( !(row["allocation_type"].ToString().Equals("WITHDRAWAL") && row["tax_category"].ToString().Equals("MEMBER_REALIZED_GAIN"))) {
								_distribution = this.Club.Factory.MakeStreamingDistribution(_transaction, (Member) MemberBuffer[int.Parse(member_id.Substring(0,6))]);
								switch( row["tax_category"].ToString() ) {
									case "DIVIDEND" :
										_distribution.Type = DistributionType.Dividend;
										break;
									case "FOREIGN_TAX" :
										_distribution.Type = DistributionType.ForeignTax;
										break;
									case "INTEREST" :
										_distribution.Type = DistributionType.Interest;
										break;
									case "LONG_TERM_CAPITAL_GAIN" :
										_distribution.Type = DistributionType.LongTermCapitalGain;
										break;
									case "LTCG_POST_MAY_FIFTH" :
										_distribution.Type = DistributionType.PostMay5LTCG;
										break;
									case "MISC_EXPENSE" :
										_distribution.Type = DistributionType.Expense;
										break;
									case "MISC_INCOME" :
										_distribution.Type = DistributionType.Income;
										break;
									case "QUALIFIED_DIVIDEND" :
										_distribution.Type = DistributionType.QualifyingDividend;
										break;
									case "SHORT_TERM_CAPITAL_GAIN" :
										_distribution.Type = DistributionType.ShortTermCapitalGain;
										break;
									case "STCG_POST_MAY_FIFTH" :
										_distribution.Type = DistributionType.PostMay5STCG;
										break;
									case "UNRECAPTURED_SECTION_1250_GAIN" :
										_distribution.Type = DistributionType.UnrecapturedSection1250Gain;
										break;
									case "FIVE_YEAR_CAPITAL_GAIN" :
										_distribution.Type = DistributionType.FiveYearCapitalGain;
										break;
									case "NON_DEDUCTIBLE_EXPENSE" :
										_distribution.Type = DistributionType.NondeductibleExpense;
										break;
									case "FEDERAL_TAX_FREE_INTEREST" :
										_distribution.Type = DistributionType.TaxFreeInterest;
										break;
								}
								_distribution.Amount = decimal.Parse(row["amount"].ToString());

								//en el caso de distribuciones de dividendos, sumarles el amount de los dividendos calificados
								if (_distribution.Type == DistributionType.Dividend){
									DataRow[] dividendos = dataSet.Tables["member_allocation"].Select("allocation_date ='"+date_time+"' AND user_id in ("+member_id+") AND tax_category ='QUALIFIED_DIVIDEND'");
									if (dividendos.Length>0)
										_distribution.Amount += decimal.Parse(dividendos[0]["amount"].ToString());
								}
								
								if (_distribution.Type == DistributionType.QualifyingDividend){
									DataRow[] intereses = dataSet.Tables["member_allocation"].Select("allocation_date ='"+date_time+"' AND user_id in ("+member_id+") AND tax_category ='DIVIDEND'");
									if (intereses.Length==0){
										_distribution.Type = DistributionType.Dividend;
										if (_distribution.Amount!=0)
											OnStreamDistribution(EventArgs.Empty);
										
										_distribution.Type = DistributionType.QualifyingDividend;
									}
								}

								//en el caso de distribuciones de intereses, sumarles el amount de los intereses de margen
								if (_distribution.Type == DistributionType.Interest){
									DataRow[] intereses = dataSet.Tables["member_allocation"].Select("allocation_date ='"+date_time+"' AND user_id in ("+member_id+") AND tax_category ='MARGIN_INTEREST'");
									if (intereses.Length>0)
										_distribution.Amount +=  decimal.Parse(intereses[0]["amount"].ToString());
								}
								
								if( row["tax_category"].ToString() == "MARGIN_INTEREST"){
									DataRow[] intereses = dataSet.Tables["member_allocation"].Select("allocation_date ='"+date_time+"' AND user_id in ("+member_id+") AND tax_category ='INTEREST'");
									if (intereses.Length>0)
										continue;
									_distribution.Type = DistributionType.Interest;
								}

								if (_distribution.Amount>0 || _distribution.Amount<0)
									OnStreamDistribution(EventArgs.Empty);
							}
						}
					}
				}
			} finally {
				// Clears every field this loader sets, including the unit entry and distribution
				// built for withdrawals.
				_transaction = null;
				_distribution = null;
				_unitEntry = null;
			}
		}
		/// <summary>
		/// Reads transactions ordered by date and ID and buffers each before its event, so every
		/// ledger read later can link to it; a DBNull remark becomes null.
		/// </summary>
		protected virtual void StreamTransactions() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_TRANSACTION
					   where ctx_club = @club
					   order by ctx_club, ctx_date, ctx_id
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int id_ord = reader.GetOrdinal("ctx_id");
					int type_ord = reader.GetOrdinal("ctx_type");
					int date_ord = reader.GetOrdinal("ctx_date");
					int user_remarks_ord = reader.GetOrdinal("ctx_user_remarks");
					int date_entered_ord = reader.GetOrdinal("ctx_date_entered");
					int date_modified_ord = reader.GetOrdinal("ctx_date_modified");
					while( reader.Read() ) {
						_transaction = this.Club.Factory.MakeStreamingTransaction(this.Club, reader.GetInt32(id_ord));
						_transaction.Type = (TransactionType) reader.GetByte(type_ord);
						_transaction.Date = reader.GetDateTime(date_ord);
						_transaction.DateEntered = reader.GetDateTime(date_entered_ord);
						_transaction.DateModified = reader.GetDateTime(date_modified_ord);
						_transaction.UserRemarks = reader.IsDBNull(user_remarks_ord) ? null : reader.GetString(user_remarks_ord);
						TransactionBuffer[_transaction.ID] = _transaction;
						OnStreamTransaction(EventArgs.Empty);
					}
				}
			} finally {
				_transaction = null;
			}
		}
		/// <summary>
		/// Streams a unit entry for each member entry except legacy unit distributions and
		/// withdrawals, which StreamDistributionsDataSet and StreamTransactionsDataSet already
		/// produce.
		/// </summary>
		protected virtual void StreamUnitEntriesDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows = dataSet.Tables["member_entry"].Select("entry_type <> 'MEMBER_LEGACY_UNIT_DISTRIBUTION' and entry_type not like 'MEMBER_WITHDRAWAL*'");
				DataRow[] cashDeposits;
				decimal senority;
				
				foreach (DataRow row in rows){
					_unitEntry = this.Club.Factory.MakeStreamingUnitEntry(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())], 
						(Member) MemberBuffer[int.Parse(row["user_id"].ToString().Substring(0,6))]
						);
					
						cashDeposits = dataSet.Tables["account_entry"].Select("transaction_Id="+row["transaction_Id"].ToString());
						
						// The cash account is taken from the first account_entry row of the
						// transaction, or null when there is none.
						_unitEntry.Account = (cashDeposits.Length==0)? null :(StreamingCashAccount) CashAccountBuffer[int.Parse(cashDeposits[0]["realm_account_id"].ToString().Substring(0,6))];
						
						senority= new decimal(0);
						// TryParse sets the value to zero when the units text does not parse, so
						// such entries carry zero units.
						decimal.TryParse(row["units"].ToString(), out senority);
						
						_unitEntry.Units = senority;
						// Only the exact text "true" in tax_basis gives a Normal entry; anything
						// else gives RealizedGain.
						_unitEntry.Type = (row["tax_basis"].ToString().Equals("true")? UnitEntryType.Normal : UnitEntryType.RealizedGain);
						_unitEntry.Balance = new decimal(0);
						_unitEntry.CostBasis = (System.Data.SqlTypes.SqlDecimal) decimal.Parse(row["amount"].ToString());

						// Entries belonging to an expense transaction get a zero cost basis; the
						// transaction type was set by StreamTransactionsDataSet.
						StreamingTransaction entryTransaction = (StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())];
						if( entryTransaction != null && entryTransaction.Type == TransactionType.Expense )
							_unitEntry.CostBasis = (System.Data.SqlTypes.SqlDecimal) 0;

						_unitEntry.UseValuationStatement = false;
						
						// Member payments with tax_basis "false" are not raised here, because
						// StreamPettyCashDepositsDataSet streams them as petty cash deposits.
						if (!(row["entry_type"].ToString().Equals("MEMBER_PAYMENT") && row["tax_basis"].ToString().Equals("false")))
							OnStreamUnitEntry(EventArgs.Empty);
				}
			} finally {
				_unitEntry = null;
			}
		}
		/// <summary>
		/// Reads the unit ledger in date and transaction order, with a DBNull cash account becoming
		/// a null link.
		/// </summary>
		protected virtual void StreamUnitEntries() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_UNIT_LEDGER
					   where cul_club = @club
					   order by cul_club, cul_date, cul_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cul_transaction");
					int member_ord = reader.GetOrdinal("cul_member");
					int type_ord = reader.GetOrdinal("cul_type");
					int cash_account_ord = reader.GetOrdinal("cul_cash_account");
					int units_ord = reader.GetOrdinal("cul_units");
					int balance_ord = reader.GetOrdinal("cul_balance");
					int cost_basis_ord = reader.GetOrdinal("cul_cost_basis");
					int use_valuation_statement_ord = reader.GetOrdinal("cul_use_valuation_statement");
					while( reader.Read() ) {
						_unitEntry = this.Club.Factory.MakeStreamingUnitEntry(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)], 
							(Member) MemberBuffer[reader.GetInt32(member_ord)]
						);
						_unitEntry.Account = reader.IsDBNull(cash_account_ord)? null : (StreamingCashAccount) CashAccountBuffer[reader.GetInt32(cash_account_ord)];
						_unitEntry.Type = (UnitEntryType) reader.GetByte(type_ord);
						_unitEntry.Units = reader.GetDecimal(units_ord);
						_unitEntry.Balance = reader.GetDecimal(balance_ord);
						_unitEntry.CostBasis = (System.Data.SqlTypes.SqlDecimal) reader.GetDecimal(cost_basis_ord);
						_unitEntry.UseValuationStatement = reader.GetBoolean(use_valuation_statement_ord);
						OnStreamUnitEntry(EventArgs.Empty);
					}
				}
			} finally {
				_unitEntry = null;
			}
		}
		/// <summary>
		/// Streams one withdrawal per account_entry row whose entry_type starts with
		/// MEMBER_WITHDRAWAL. The member comes from the first withdrawal member_entry of the same
		/// transaction, which must exist.
		/// </summary>
		protected virtual void StreamWithdrawalsDataSet() {
			DataSet dataSet = this.Club.Factory._dataset;
			try {
				DataRow[] rows = dataSet.Tables["account_entry"].Select("entry_type like 'MEMBER_WITHDRAWAL*'");
				DataRow[] tempRows;

				foreach( DataRow row in rows ) {
					tempRows = dataSet.Tables["member_entry"].Select("entry_type like 'MEMBER_WITHDRAWAL*' and transaction_Id="+row["transaction_Id"].ToString());

					_withdrawal = this.Club.Factory.MakeStreamingWithdrawal(
						(StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())],
						(Member) MemberBuffer[int.Parse(tempRows[0]["user_id"].ToString().Substring(0,6))]
					);
					
					// The withdrawal's own transaction also serves as its payment transaction.
					_withdrawal.PaymentTransaction = (StreamingTransaction) TransactionBuffer[int.Parse(row["transaction_Id"].ToString())];
					_withdrawal.Amount = decimal.Parse(row["amount"].ToString());
					
					tempRows = dataSet.Tables["member_entry"].Select("entry_type = 'MEMBER_WITHDRAWAL_FEE' and transaction_Id="+row["transaction_Id"].ToString());
					// The fee entry is stored negative, so it is negated: -15 gives a flat fee of
					// 15. Without a fee entry the fee is zero, and the percent penalty is zero in
					// every case.
					_withdrawal.FlatFee= (tempRows.Length> 0)? decimal.Parse(tempRows[0]["amount"].ToString())*-1 : new decimal(0);
					
					_withdrawal.CashPercentPenalty= new decimal(0);
					
					// IsFullWithdrawal, PenaltyAffectsCash and IsJALVEFEN1Withdrawal are all true
					// exactly when the transaction has a MEMBER_WITHDRAWAL_FULL_CASH entry.
					tempRows = dataSet.Tables["member_entry"].Select("entry_type = 'MEMBER_WITHDRAWAL_FULL_CASH' and transaction_Id="+row["transaction_Id"].ToString());
					_withdrawal.IsFullWithdrawal = (tempRows.Length> 0);
					
					_withdrawal.PenaltyAffectsCash = (tempRows.Length> 0);
					_withdrawal.IsJALVEFEN1Withdrawal = (tempRows.Length> 0);

					OnStreamWithdrawal(EventArgs.Empty);
				}
			} finally {
				_withdrawal = null;
			}
		}
		/// <summary>
		/// Reads withdrawals in date and transaction order; a DBNull payment transaction becomes
		/// null, and each flag column may be a bool or a byte.
		/// </summary>
		protected virtual void StreamWithdrawals() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_WITHDRAWAL
					   where cwd_club = @club
					   order by cwd_club, cwd_date, cwd_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cwd_transaction");
					int payment_transaction_ord = reader.GetOrdinal("cwd_payment_transaction");
					int member_ord = reader.GetOrdinal("cwd_member");
					int cash_amount_ord = reader.GetOrdinal("cwd_cash_amount");
					int flat_fee_ord = reader.GetOrdinal("cwd_flat_fee");
					int cash_percent_penalty_ord = reader.GetOrdinal("cwd_cash_percent_penalty");
					int is_full_withdrawal_ord = reader.GetOrdinal("cwd_is_full_withdrawal");
					int penalty_affects_cash_ord = reader.GetOrdinal("cwd_penalty_affects_cash");
					int is_jalvefen1_withdrawal_ord = reader.GetOrdinal("cwd_is_jalvefen1_withdrawal");
					while( reader.Read() ) {
						_withdrawal = this.Club.Factory.MakeStreamingWithdrawal(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(Member) MemberBuffer[reader.GetInt32(member_ord)]
						);
						_withdrawal.PaymentTransaction = reader.IsDBNull(payment_transaction_ord)? null : (StreamingTransaction) TransactionBuffer[reader.GetInt32(payment_transaction_ord)];
						_withdrawal.Amount = reader.GetDecimal(cash_amount_ord);
						_withdrawal.FlatFee= reader.GetDecimal(flat_fee_ord);
						_withdrawal.CashPercentPenalty= reader.GetDecimal(cash_percent_penalty_ord);
						_withdrawal.IsFullWithdrawal = ( reader[is_full_withdrawal_ord] is bool )? reader.GetBoolean(is_full_withdrawal_ord) : (reader.GetByte(is_full_withdrawal_ord) == 0)? false : true;
						_withdrawal.PenaltyAffectsCash = ( reader[penalty_affects_cash_ord] is bool )? reader.GetBoolean(penalty_affects_cash_ord) : (reader.GetByte(penalty_affects_cash_ord) == 0)? false : true;
						_withdrawal.IsJALVEFEN1Withdrawal = ( reader[is_jalvefen1_withdrawal_ord] is bool )? reader.GetBoolean(is_jalvefen1_withdrawal_ord) : (reader.GetByte(is_jalvefen1_withdrawal_ord) == 0)? false : true;
						OnStreamWithdrawal(EventArgs.Empty);
					}
				}
			} finally {
				_withdrawal = null;
			}
		}
		/// <summary>
		/// Raises no events; Execute still calls it when StreamDepositRemark has a handler.
		/// </summary>
		protected virtual void StreamDepositRemarksDataSet() {
		}
		/// <summary>
		/// Reads per-member remarks in date and transaction order, linking each to its buffered
		/// transaction and member.
		/// </summary>
		protected virtual void StreamDepositRemarks() {
			try {
				IDbCommand cmd = this.Club.DB.Cmd(
					@" select *
					   from "+this.Club.DB.Prefix+@"ICA_INDIVIDUAL_REMARKS
					   where cir_club = @club
					   order by cir_club, cir_date, cir_transaction
				");
				this.Club.DB.Param( cmd, "@club", this.Club.ID );
				using( IDataReader reader = cmd.ExecuteReader() ) {
					int transaction_ord = reader.GetOrdinal("cir_transaction");
					int member_ord = reader.GetOrdinal("cir_member");
					int remarks_ord = reader.GetOrdinal("cir_remarks");
					while( reader.Read() ) {
						_depositRemark = this.Club.Factory.MakeStreamingDepositRemark(
							(StreamingTransaction) TransactionBuffer[reader.GetInt32(transaction_ord)],
							(Member) MemberBuffer[reader.GetInt32(member_ord)]
						);
						_depositRemark.Remarks = reader.GetString(remarks_ord);
						OnStreamDepositRemark(EventArgs.Empty);
					}
				}
			} finally {
				_depositRemark = null;
			}
		}
	}
}
