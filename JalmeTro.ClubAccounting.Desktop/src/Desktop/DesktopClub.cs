/*
 * Connects the shared club accounting model to the desktop OLE DB database that the factory holds.
 * It reads and writes the club's ICA_CLUB row and deletes a club with its dependent rows inside
 * one transaction. After the base class loads members, it fills in their profile fields. It
 * converts between the editor's flat TransactionData and the Record/Change calls of the accounting
 * classes, with a record ID of 0 meaning a new transaction. Per-club settings are kept as text in
 * the current user's registry, and quote-service failures are logged instead of thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using Microsoft.Win32;
using JalmeTro.Data;
using JalmeTro.ClubAccounting.JALVEFEN;
using JalmeTro.ClubAccounting.QuoteService;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// A club kept in the desktop database of a <see cref="DesktopClubAccountingFactory"/>. Name and
	/// number are stored in ICA_CLUB beside the settings Main.UpdateClub writes; the member profiles
	/// come from DCA_MEMBER_PROFILE.
	/// </summary>
	public class DesktopClub : Club
	{
		/// <summary>
		/// Supplies both the database every query here runs on and the factory the base class
		/// reaches through InternalFactory.
		/// </summary>
		private DesktopClubAccountingFactory _factory;

		public AppOptions AppOptions = new AppOptions();

		protected internal DesktopClub(DesktopClubAccountingFactory factory)
		{
			_factory = factory;
		}

		protected override ClubAccountingFactory InternalFactory
		{
			get { return _factory; }
		}

		/// <summary>
		/// Hides the base DB member with the factory's typed OleDbDataSource, so the Cmd, Param and
		/// transaction calls below go straight to it.
		/// </summary>
		public new OleDbDataSource DB
		{
			get { return _factory.DB; }
		}

		public override StreamingLoader MakeStreamingLoader()
		{
			return new DesktopStreamingLoader(this);
		}

		public override StreamingBuilder MakeStreamingBuilder()
		{
			return new DesktopStreamingBuilder(this);
		}

		public override CountryCollection Countries
		{
			// Builds a new collection on every read, so changes made to one result are not seen
			// through the next.
			get { return new CountryCollection(CUtils.countriesByAbbr()); }
		}

		/// <summary>
		/// Country names in CountryIndex order: United States first, Canada second.
		/// </summary>
		public IList GetCountryList()
		{
			ArrayList names = new ArrayList();
			// Keeps countriesByAbbr's order, so a position in this list is the same CountryIndex
			// that loadAllMembers sets for Canada.
			foreach (CUtils.CCountry country in CUtils.countriesByAbbr())
			{
				names.Add(country.name);
			}
			return names;
		}

		#region ICA_CLUB row

		/// <summary>
		/// Reads the ICA_CLUB row of ID. A club without a row (not inserted yet) keeps its fields.
		/// </summary>
		public void Load()
		{
			// Columns are read by position, 0 to 8 in select order. Only name, number and EIN have
			// a null check, so the flags, dates and unit value are expected to be present in the
			// row.
			IDbCommand cmd = DB.Cmd(
				" select ccb_name, ccb_number, ccb_ein, ccb_uses_naic_distributions, "+
				"        ccb_include_previous_ownership, ccb_spinoff_on_market_value, "+
				"        ccb_dont_audit_units_before, ccb_no_units_from_doe_starting, ccb_initial_unit_value "+
				"   from ica_club where ccb_id=@id ");
			DB.Param(cmd, "@id", ID);
			using (IDataReader dr = cmd.ExecuteReader())
			{
				if (dr.Read())
				{
					Name = dr.IsDBNull(0)? "": dr.GetString(0);
					ClubNumber = dr.IsDBNull(1)? "": dr.GetString(1);
					EIN = dr.IsDBNull(2)? "": dr.GetString(2);
					// A true flag selects the NAIC distribution scheme, and false selects the
					// time-based one.
					distribution_type = dr.GetBoolean(3)? TAccount.DISTRIBUTION_SCHEME_NAIC: TAccount.DISTRIBUTION_SCHEME_TIME;
					include_previous_ownership = dr.GetBoolean(4);
					spinoff_on_market_value = dr.GetBoolean(5);
					dont_audit_units_before = dr.GetDateTime(6);
					no_units_from_doe_starting = dr.GetDateTime(7);
					// The unit value is stored as a decimal and converted to double for the model.
					initial_unit_value = (double)dr.GetDecimal(8);
				}
			}
		}

		/// <summary>
		/// Inserts the club as a new ICA_CLUB row and takes the ID the database gives it.
		/// </summary>
		public override void Insert()
		{
			// Only name and number are written here. Main.UpdateClub, called once the ID is known,
			// writes the rest of the row.
			IDbCommand cmd = DB.Cmd("insert into ica_club (ccb_name, ccb_number) values (@name, @number)");
			DB.Param(cmd, "@name", new StringFormat(64), Name);
			DB.Param(cmd, "@number", new StringFormat(16), ClubNumber);
			cmd.ExecuteNonQuery();
			// @@IDENTITY is read on the same connection right after the insert, so it yields the
			// new ccb_id. ID is set before Main.UpdateClub and Updated so both work on the new
			// row.
			ID = (int)DB.Cmd("select @@IDENTITY").ExecuteScalar();
			Main.UpdateClub(this);
			Updated();
		}

		/// <summary>
		/// Removes the club with everything it owns: the rows EmptyClub deletes, the cash accounts,
		/// the folio IDs, the members with their profiles and the ICA_CLUB row.
		/// </summary>
		public void Delete()
		{
			// CommitTran is reached only when EmptyClub and every delete below succeed, so a
			// failure partway does not commit a half-deleted club.
			using (DB.BeginTran())
			{
				EmptyClub(true);
				// Folio rows and profiles go before ica_member, and ica_club goes last, so rows
				// that refer to a member or to the club are removed before that member or club.
				string[] deletes = new string[] {
					"delete from ica_transaction_folio where cbf_club=@club",
					"delete from dca_member_profile where dmp_club=@club",
					"delete from ica_member where cmb_club=@club",
					"delete from ica_club where ccb_id=@club" };
				foreach (string sql in deletes)
				{
					IDbCommand cmd = DB.Cmd(sql);
					DB.Param(cmd, "@club", ID);
					cmd.ExecuteNonQuery();
				}
				DB.CommitTran();
			}
		}

		#endregion

		#region Members, securities and accounts by ID

		/// <summary>
		/// Members with their DCA_MEMBER_PROFILE fields. A member counts as active while it holds
		/// units or has no unit records yet.
		/// </summary>
		public override ArrayList loadAllMembers(DateTime date)
		{
			// For example, a member with three unit records and a balance of 0 becomes inactive,
			// while a member just added with no records stays active.
			ArrayList members = base.loadAllMembers(date);
			// Maps member ID to member, so each profile row finds its member without a search.
			Hashtable byID = new Hashtable();
			foreach (DesktopMember member in members)
			{
				member.IsActive = (member.NumOfRecords == 0 || member.DisplayBalance != 0);
				byID[member.ID] = member;
			}

			IDbCommand cmd = DB.Cmd(
				" select dmp_member, dmp_first_name, dmp_initial, dmp_last_name, dmp_tax_id, dmp_email, "+
				"        dmp_street1, dmp_street2, dmp_city, dmp_subdivision, dmp_postal_code, dmp_country, "+
				"        dmp_home_phone, dmp_work_phone, dmp_fax, dmp_assoc_no, dmp_position, "+
				"        dmp_contact_name, dmp_contact_phone "+
				"   from DCA_MEMBER_PROFILE where dmp_club=@club ");
			DB.Param(cmd, "@club", ID);
			using (IDataReader dr = cmd.ExecuteReader())
			{
				while (dr.Read())
				{
					// Hashtable gives null for an absent key, so profile rows of IDs the base load
					// did not return are skipped.
					DesktopMember member = (DesktopMember)byID[dr.GetInt32(0)];
					if (member == null) continue;
					member.FirstName = Text(dr, 1);
					member.Initial = Text(dr, 2);
					member.LastName = Text(dr, 3);
					member.SSN = Text(dr, 4);
					member.Email = Text(dr, 5);
					member.Street1 = Text(dr, 6);
					member.Street2 = Text(dr, 7);
					member.City = Text(dr, 8);
					member.State = Text(dr, 9);
					member.Zip = Text(dr, 10);
					member.Country = Text(dr, 11);
					// The compare is exact and case-sensitive, so only "ca" sets index 1. Any
					// other code leaves CountryIndex as the member already had it.
					if (member.Country == "ca") member.CountryIndex = 1;
					member.HomePh = Text(dr, 12);
					member.WorkPh = Text(dr, 13);
					member.Fax = Text(dr, 14);
					member.NAICNo = Text(dr, 15);
					member.Role = Text(dr, 16);
					member.Contact = Text(dr, 17);
					member.ContactPhone = Text(dr, 18);
				}
			}
			return members;
		}

		/// <summary>
		/// Turns a database NULL into an empty string, so the profile properties hold "" instead of
		/// null.
		/// </summary>
		private static string Text(IDataRecord dr, int i)
		{
			return dr.IsDBNull(i)? "": dr.GetString(i);
		}

		/// <summary>
		/// The IDs GetMemberData takes, one per member of the club.
		/// </summary>
		public ArrayList GetMemberIdList()
		{
			ArrayList ids = new ArrayList();
			// Yields one ID for each member the parameterless loadAllMembers returns, in that
			// order.
			foreach (Member member in loadAllMembers())
			{
				ids.Add(member.ID);
			}
			return ids;
		}

		public DesktopMember GetMemberData(int id)
		{
			// The cast succeeds only when the factory made a DesktopMember; any other member type
			// throws InvalidCastException.
			return (DesktopMember)loadMember(id);
		}

		/// <summary>
		/// The security of that ID with its holdings today, or a new one when there is none.
		/// </summary>
		public DesktopSecurity GetSecurityData(int id)
		{
			// A linear scan over every security loaded as of now. For an ID that is not found, the
			// factory's new security is returned, and its ID is not set here.
			foreach (DesktopSecurity security in loadAllSecurities(DateTime.Now, false, 0, true))
			{
				if (security.ID == id)
					return security;
			}
			return (DesktopSecurity)Factory.MakeSecurity(this);
		}

		public void SetSecurityData(int id, DesktopSecurity security)
		{
			// The ID is overwritten before Update, so the row written is the one named by id,
			// whatever ID the object carried.
			security.ID = id;
			security.Update();
		}

		public void AddSecurityData(DesktopSecurity security)
		{
			// Security.Create makes the record from its identifying fields and returns the new ID,
			// and Update then writes the remaining fields under that ID.
			security.ID = Security.Create(this, security.cse_symbol, security.cse_name, security.cse_quote_id,
				security.cse_type, security.Exchange, security.cse_subtype);
			security.Update();
		}

		/// <summary>
		/// The cash account of that ID with its balance today, or a new one when there is none.
		/// </summary>
		public CAccount GetAccountData(int id)
		{
			// Accounts are matched on cca_id. An unknown ID yields a fresh CAccount, so
			// GetAccountName returns that object's default brief name.
			foreach (CAccount account in loadAllAccounts(DateTime.Now))
			{
				if (account.cca_id == id)
					return account;
			}
			return new CAccount();
		}

		public string GetAccountName(int id)
		{
			return GetAccountData(id).cca_brief_name;
		}

		#endregion

		#region Transactions edited through the TransactionDelegate

		/// <summary>
		/// The kinds of transaction SetTransactionData saves.
		/// </summary>
		public ArrayList GetTransactionTypes()
		{
			ArrayList types = new ArrayList();
			// Enum.GetValues lists the values in order of their underlying numbers, so the result
			// keeps that order with None left out.
			foreach (TransactionData.TransType type in Enum.GetValues(typeof(TransactionData.TransType)))
			{
				if (type != TransactionData.TransType.None)
					types.Add(type);
			}
			return types;
		}

		/// <summary>
		/// Records the transaction, or changes it when data.ID names an existing one. The index
		/// fields hold the IDs of the account, security and member.
		/// </summary>
		public void SetTransactionData(TransactionData data, IProgressHandler progress)
		{
			// A nonzero ID sends the call to the Change method. New records pass 0 in the ID
			// position instead.
			bool change = (data.ID != 0);
			double amount = (double)data.Amount;
			int account = data.AccountIndex;
			int security = data.SecurityIndex;
			// Only the expense branch uses this scheme: equal allocation splits by member,
			// otherwise by share.
			int distscheme = data.EqualAllocation? TAccount.DISTSCHEME_BY_MEMBER: TAccount.DISTSCHEME_BY_SHARE;
			// A Type of None, or any kind not listed below, falls through the switch and nothing
			// is saved.
			switch (data.Type)
			{
				case TransactionData.TransType.TransferCash:
					if (change) CashTransfer.ChangeTransfer(this, amount, data.Date, account, data.AccountIndex2, data.Remarks, data.ID, progress);
					else CashTransfer.RecordTransfer(this, amount, data.Date, account, data.AccountIndex2, data.Remarks, 0, progress);
					break;
				case TransactionData.TransType.Interest:
				case TransactionData.TransType.MoneyMarketDividend:
				case TransactionData.TransType.Income:
					// Income maps to DIST_INCOME and MoneyMarketDividend to DIST_MMDIVIDEND. Only
					// Interest consults TaxFree, which chooses between tax-free and taxable
					// interest.
					int type = (data.Type == TransactionData.TransType.Income)? TAccount.DIST_INCOME:
						(data.Type == TransactionData.TransType.MoneyMarketDividend)? TAccount.DIST_MMDIVIDEND:
						data.TaxFree? TAccount.DIST_TAX_FREE_INTEREST: TAccount.DIST_INTEREST;
					if (change) AccountIncome.ChangeAccountIncome(this, amount, data.Date, account, data.Remarks, type, data.ID, progress);
					else AccountIncome.RecordAccountIncome(this, amount, data.Date, account, data.Remarks, type, 0, progress);
					break;
				case TransactionData.TransType.Expense:
				case TransactionData.TransType.Charitable:
					// Charitable maps to CHARITY and Expense to EXPENSE. Both kinds pass the same
					// allocation scheme and the Deductible flag.
					int expense = (data.Type == TransactionData.TransType.Charitable)? TAccount.CHARITY: TAccount.EXPENSE;
					if (change) Expense.ChangeExpense(this, expense, distscheme, data.Deductible, amount, account, data.Date, data.Remarks, new ArrayList(), data.ID, progress);
					else Expense.RecordExpense(this, expense, distscheme, data.Deductible, amount, account, data.Date, data.Remarks, new ArrayList(), 0, progress);
					break;
				case TransactionData.TransType.BuySecurity:
					// The cost is shares times price, computed in decimal and then converted; for
					// example, 100 shares at 12.50 give 1250. Commission and service charge are
					// passed separately.
					double cost = (double)(data.NumShares * data.PricePerShare);
					if (change) RecordTrade.ChangeBuy(this, security, cost, data.Date, data.Remarks, (double)data.NumShares, (double)data.Commission, (double)data.ServiceCharge, account, data.ID, progress);
					else RecordTrade.RecordBuy(this, security, cost, data.Date, data.Remarks, (double)data.NumShares, (double)data.Commission, (double)data.ServiceCharge, account, 0, 0, progress);
					break;
				case TransactionData.TransType.SellSecurity:
					double price = (double)data.PricePerShare;
					// The average-cost flag comes from the stored security. An unknown security ID
					// reads the flag of a fresh security.
					bool averageCost = GetSecurityData(security).uses_average_cost;
					if (change) RecordTrade.ChangeSell(this, security, price, data.Date, data.Remarks, (double)data.Commission, data.SharesSold, account, averageCost, data.ID, progress);
					else RecordTrade.RecordSell(this, security, price, data.Date, data.Remarks, (double)data.Commission, data.SharesSold, account, averageCost, 0, progress);
					break;
				case TransactionData.TransType.DividendOrDistribution:
					if (change) Dividends.ChangeIncome(this, security, amount, data.DividendType, data.Date, account, data.Remarks, data.ExDivDate, data.ID, progress);
					else Dividends.RecordIncome(this, security, amount, data.DividendType, data.Date, account, data.Remarks, data.ExDivDate, 0, progress);
					break;
				case TransactionData.TransType.ReinvestedDividendOrDistribution:
					if (change) RecordTrade.ChangeDripBuy(this, security, amount, data.DividendType, data.Date, data.Remarks, (double)data.NumShares, (double)data.Commission, (double)data.ServiceCharge, data.ExDivDate, data.ID, progress);
					else RecordTrade.RecordDripBuy(this, security, amount, data.DividendType, data.Date, data.Remarks, (double)data.NumShares, (double)data.Commission, (double)data.ServiceCharge, data.ExDivDate, 0, progress);
					break;
				case TransactionData.TransType.StockSplit:
					// The shares added and the cash in lieu go to the security, and the account
					// receives the cash.
					if (change) SecurityTransaction.ChangeSplit(this, security, (double)data.SharesAdded, (double)data.CashInLieu, account, data.Date, data.Remarks, data.ID, progress);
					else SecurityTransaction.RecordSplit(this, security, (double)data.SharesAdded, (double)data.CashInLieu, account, data.Date, data.Remarks, 0, progress);
					break;
				case TransactionData.TransType.Merger:
				case TransactionData.TransType.Spinoff:
					int kind = (data.Type == TransactionData.TransType.Merger)? TAccount.MERGER: TAccount.SPINOFF;
					// Each MergerStruct becomes a CMergerRecord carrying the received security's
					// ID, its share count and its price per share.
					ArrayList received = new ArrayList();
					foreach (TransactionData.MergerStruct merger in data.MergerList)
					{
						CMergerRecord record = new CMergerRecord();
						record.security_id = merger.securityId;
						record.Shares = (double)merger.sharesReceived;
						record.PPS = (double)merger.pricePerShare;
						received.Add(record);
					}
					if (change) SecurityTransaction.ChangeMergerSpinoff(this, security, (double)data.PricePerShare, received, (double)data.CashInLieu, account, data.Date, data.Remarks, kind, data.ID, progress);
					else SecurityTransaction.RecordMergerSpinoff(this, security, (double)data.PricePerShare, received, (double)data.CashInLieu, account, data.Date, data.Remarks, kind, 0, progress);
					break;
				case TransactionData.TransType.ChargesPaid:
					if (change) RecordTrade.ChangeChargesPaid(this, security, amount, data.Date, data.Remarks, data.ID, progress);
					else RecordTrade.RecordChargesPaid(this, security, amount, data.Date, data.Remarks, 0, progress);
					break;
				case TransactionData.TransType.ForeignTax:
					if (change) Dividends.ChangeForTax(this, security, amount, data.Date, account, data.Remarks, data.ID, progress);
					else Dividends.RecordForTax(this, security, amount, data.Date, account, data.Remarks, 0, progress);
					break;
				case TransactionData.TransType.BeginningBalanceSecurity:
					// The transaction date is passed for both date arguments.
					if (change) OpeningBalances.ChangeLot(this, security, (double)data.NumShares, amount, data.Date, data.Date, data.Remarks, data.ID, progress);
					else OpeningBalances.RecordLot(this, security, (double)data.NumShares, amount, data.Date, data.Date, data.Remarks, 0, progress);
					break;
				case TransactionData.TransType.BeginningBalanceMember:
					// MemberIndex carries the member's ID, and Units gives the member's opening
					// units along with the amount.
					if (change) OpeningBalances.ChangeMember(this, amount, data.Date, data.MemberIndex, data.Remarks, TAccount.OPENING_BALANCE_MEMBER, (double)data.Units, data.ID, progress);
					else OpeningBalances.RecordMember(this, amount, data.Date, data.MemberIndex, data.Remarks, TAccount.OPENING_BALANCE_MEMBER, (double)data.Units, 0, progress);
					break;
				case TransactionData.TransType.BeginningBalanceAccount:
					if (change) OpeningBalances.ChangeCash(this, amount, data.Date, account, data.Remarks, data.ID, progress);
					else OpeningBalances.RecordCash(this, amount, data.Date, account, data.Remarks, 0, progress);
					break;
			}
		}

		/// <summary>
		/// The stored transaction in the form SetTransactionData takes; Type is None for kinds it
		/// does not save. Withdrawals, which it does not save, are read with their basic description.
		/// </summary>
		public TransactionData GetTransactionData(int id)
		{
			// Every transaction is described first with the extra flag. Withdrawals keep that
			// description, and every other kind is described again with the two-argument form.
			Transaction t = Transaction.Describe(this, id, true);
			if (t.TransactionType != TAccount.WITHDRAWAL && t.TransactionType != TAccount.WITHDRAWAL_VALUE && t.TransactionType != TAccount.WITHDRAWAL_PAYMENT)
				t = Transaction.Describe(this, id);
			TransactionData data = new TransactionData();
			data.ID = id;
			data.Date = t.Date;
			data.Remarks = t.UserRemarks;
			data.ICA_Type = t.TransactionType;
			data.ICA_Dis_Type = t.TypeEnum;
			data.DividendType = t.TypeEnum;
			// Amount is copied into both Amount and CashInLieu, and Shares into both NumShares and
			// SharesAdded. SetTransactionData reads CashInLieu and SharesAdded for splits and
			// mergers and the plain fields for the other kinds, so either path sees the stored
			// value.
			data.Amount = (decimal)t.Amount;
			data.CashInLieu = (decimal)t.Amount;
			data.Units = (decimal)t.Units;
			data.AccountIndex = t.AccountID;
			data.AccountIndex2 = t.AccountID2;
			data.SecurityIndex = t.Security;
			data.MemberIndex = t.Member;
			data.NumShares = (decimal)t.Shares;
			data.SharesAdded = (decimal)t.Shares;
			data.SharesOwned = (decimal)t.SharesBefore;
			data.PricePerShare = (decimal)t.PPS;
			data.Commission = (decimal)t.Commission;
			data.ServiceCharge = (decimal)t.ServiceFee;
			data.ExDivDate = t.ExDivDate;
			data.Deductible = t.IsDeductible;
			// Derived so that passing the data back to SetTransactionData rebuilds the same
			// allocation scheme and interest type.
			data.EqualAllocation = (t.DistScheme == TAccount.DISTSCHEME_BY_MEMBER);
			data.TaxFree = (t.TypeEnum == TAccount.DIST_TAX_FREE_INTEREST);

			int code = t.TransactionType;
			// For ACCOUNT_INCOME the two specific TypeEnum tests come before the catch-all, so
			// both taxable and tax-free interest map to Interest, with TaxFree keeping the
			// difference. Codes not listed give None, which SetTransactionData ignores.
			if (code == TAccount.CASH_TRANSFER) data.Type = TransactionData.TransType.TransferCash;
			else if (code == TAccount.ACCOUNT_INCOME && t.TypeEnum == TAccount.DIST_INCOME) data.Type = TransactionData.TransType.Income;
			else if (code == TAccount.ACCOUNT_INCOME && t.TypeEnum == TAccount.DIST_MMDIVIDEND) data.Type = TransactionData.TransType.MoneyMarketDividend;
			else if (code == TAccount.ACCOUNT_INCOME) data.Type = TransactionData.TransType.Interest;
			else if (code == TAccount.EXPENSE) data.Type = TransactionData.TransType.Expense;
			else if (code == TAccount.CHARITY) data.Type = TransactionData.TransType.Charitable;
			else if (code == TAccount.BUY_SECURITY) data.Type = TransactionData.TransType.BuySecurity;
			else if (code == TAccount.SELL_SECURITY) data.Type = TransactionData.TransType.SellSecurity;
			else if (code == TAccount.SECURITY_INCOME) data.Type = TransactionData.TransType.DividendOrDistribution;
			else if (code == TAccount.DRIP_BUY) data.Type = TransactionData.TransType.ReinvestedDividendOrDistribution;
			else if (code == TAccount.SPLIT) data.Type = TransactionData.TransType.StockSplit;
			else if (code == TAccount.MERGER) data.Type = TransactionData.TransType.Merger;
			else if (code == TAccount.SPINOFF) data.Type = TransactionData.TransType.Spinoff;
			else if (code == TAccount.CHARGES_PAID) data.Type = TransactionData.TransType.ChargesPaid;
			else if (code == TAccount.FOREIGN_TAX) data.Type = TransactionData.TransType.ForeignTax;
			else if (code == TAccount.OPENING_BALANCE_SECURITY) data.Type = TransactionData.TransType.BeginningBalanceSecurity;
			else if (code == TAccount.OPENING_BALANCE_MEMBER) data.Type = TransactionData.TransType.BeginningBalanceMember;
			else if (code == TAccount.OPENING_BALANCE_CASH) data.Type = TransactionData.TransType.BeginningBalanceAccount;
			else data.Type = TransactionData.TransType.None;
			return data;
		}

		#endregion

		/// <summary>
		/// Allocates the year's income and expenses to the members.
		/// </summary>
		public void Distribute(int taxYear, Hashtable divRatios, Hashtable ltcgRatios, double total_unrecap1250, IProgressHandler progressHandler)
		{
			// Passes the ratios and the unrecaptured 1250 total unchanged to
			// Distributions.Distribute_To_Members for this club.
			Distributions.Distribute_To_Members(this, taxYear, false, divRatios, ltcgRatios, total_unrecap1250, progressHandler);
		}

		#region Per-club settings of the tax printers

		/// <summary>
		/// The settings of this club live in HKCU\&lt;registryKey&gt;\Clubs\&lt;club ID&gt;, beside the
		/// serial numbers the tax printers keep under &lt;registryKey&gt;\Clubs: the printers work on a
		/// snapshot of the database that is deleted when they close. Values are stored as text.
		/// </summary>
		private static string NodePath(string registryKey, int id)
		{
			// For example, key "Software\App" with ID 42 gives "Software\App\Clubs\42". The
			// invariant culture keeps the ID as plain digits.
			return registryKey + "\\Clubs\\" + id.ToString(CultureInfo.InvariantCulture);
		}

		public void SetNode(string registryKey, string name, string value)
		{
			// CreateSubKey opens the key or creates it. A null value is stored as "", so the name
			// always ends up holding a string.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(NodePath(registryKey, ID)))
			{
				key.SetValue(name, value == null ? "" : value);
			}
		}

		public void SetNode(string registryKey, string name, bool value)
		{
			// Stored as "True" or "False", which bool.TryParse in GetNodeBool reads back.
			SetNode(registryKey, name, value.ToString());
		}

		public void SetNode(string registryKey, string name, int value)
		{
			// Written with the invariant culture, the same culture GetNodeInt parses with.
			SetNode(registryKey, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public string GetNodeString(string registryKey, string name, string defaultValue)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(NodePath(registryKey, ID)))
			{
				// A missing key (OpenSubKey gives null) and a missing value both return
				// defaultValue. Any other stored value is returned through ToString.
				object value = (key == null)? null: key.GetValue(name);
				return (value == null)? defaultValue: value.ToString();
			}
		}

		public bool GetNodeBool(string registryKey, string name, bool defaultValue)
		{
			bool value;
			// A null default is passed down, so a missing value fails TryParse and falls back to
			// defaultValue. Text that is not a boolean falls back the same way.
			return bool.TryParse(GetNodeString(registryKey, name, null), out value)? value: defaultValue;
		}

		public int GetNodeInt(string registryKey, string name, int defaultValue)
		{
			int value;
			// Text that is not a plain integer, or is out of int range, returns defaultValue.
			return int.TryParse(GetNodeString(registryKey, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)? value: defaultValue;
		}

		/// <summary>
		/// The callers store dates with ToShortDateString, so they are read in the current culture.
		/// </summary>
		public DateTime GetNodeDateTime(string registryKey, string name, DateTime defaultValue)
		{
			DateTime value;
			// Text that does not parse as a date in the current culture returns defaultValue.
			return DateTime.TryParse(GetNodeString(registryKey, name, null), out value)? value: defaultValue;
		}

		#endregion

		#region Quote service

		/// <summary>
		/// The desktop club uses the quote service without a login of its own.
		/// </summary>
		protected override void AuthenticateQuoteClient(Quotes quoteClient, SoftwareVersion clientVersion)
		{
		}

		/// <summary>
		/// Online prices are optional: a failure is logged and the stored prices are used.
		/// </summary>
		protected override void HandleQuotesException(Exception ex)
		{
			// ToString records the exception's type, message and stack trace. Nothing is rethrown,
			// so the caller carries on.
			JalmeTro.Util.Log.Warning(ex.ToString());
		}

		/// <summary>
		/// Quote requests are limited to ten seconds for short calls and sixty seconds for long
		/// ones.
		/// </summary>
		protected override TimeSpan ShortQuoteTimeout
		{
			get { return TimeSpan.FromSeconds(10); }
		}

		protected override TimeSpan LongQuoteTimeout
		{
			get { return TimeSpan.FromSeconds(60); }
		}

		#endregion
	}
}
