/*
 * Copies one club's accounting records into another club, optionally replacing club and member
 * names with random ones and leaving out tax IDs. A CopyClub call stores the source and
 * destination, copies club-level settings, then wires one handler per record kind to the source's
 * streaming loader and runs it while a streaming builder for the destination is open. Each handler
 * reads the loader's current record and builds the matching record in the builder. Links to
 * transactions, accounts, members, securities, tax lots and club valuations are resolved through
 * the builder's lookups, keyed by the source's IDs or dates. Source and destination are held in
 * fields only for the length of one copy.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
	public class DatabaseCopier {
		/// <summary>
		/// Handed to the streaming builder just before the loader runs; the copier reads it nowhere
		/// else.
		/// </summary>
		public int builder_prs_id;

		/// <summary>
		/// A "Random" instance initalized by the source club
		/// </summary>
		private Random Random {
			get {
				if (_random == null) {
					if (SourceClub == null) {
						_random = new Random();
					}
					else {
						_random = new Random(SourceClub.ID);
					}
				}
				return _random;
			}
		}
		/// <summary>
		/// Reads the resource once, one name per line, and caches the list; the other word lists
		/// below load the same way. An empty resource leaves Count at zero, so Random.Next returns
		/// 0 and the indexer throws.
		/// </summary>
		StringCollection FirstNames {
			get {
				if (_firstNames == null) {
					StringCollection names = new StringCollection();
					using (TextReader reader = Resources.OpenText("FirstNames.txt")) {
						string name;
						while ((name = reader.ReadLine()) != null)
							names.Add(name);
					}
					_firstNames = names;
				}
				return _firstNames;
			}
		}
		StringCollection LastNames {
			get {
				if (_lastNames == null) {
					StringCollection names = new StringCollection();
					using (TextReader reader = Resources.OpenText("LastNames.txt")) {
						string name;
						while ((name = reader.ReadLine()) != null)
							names.Add(name);
					}
					_lastNames = names;
				}
				return _lastNames;
			}
		}
		StringCollection ClubNouns {
			get {
				if (_clubNouns == null) {
					StringCollection nouns = new StringCollection();
					using (TextReader reader = Resources.OpenText("ClubNouns.txt")) {
						string name;
						while ((name = reader.ReadLine()) != null)
							nouns.Add(name);
					}
					_clubNouns = nouns;
				}
				return _clubNouns;
			}
		}
		StringCollection ClubVerbs {
			get {
				if (_clubVerbs == null) {
					StringCollection verbs = new StringCollection();
					using (TextReader reader = Resources.OpenText("ClubVerbs.txt")) {
						string name;
						while ((name = reader.ReadLine()) != null)
							verbs.Add(name);
					}
					_clubVerbs = verbs;
				}
				return _clubVerbs;
			}
		}
		StringCollection ClubTypes {
			get {
				if (_clubTypes == null) {
					StringCollection types = new StringCollection();
					using (TextReader reader = Resources.OpenText("ClubTypes.txt")) {
						string name;
						while ((name = reader.ReadLine()) != null)
							types.Add(name);
					}
					_clubTypes = types;
				}
				return _clubTypes;
			}
		}

		/// <summary>
		/// Options are read at copy time, so they can be changed through the property between
		/// copies.
		/// </summary>
		public DatabaseCopier(CopyOptions options) {
			Options = options;
		}

		/// <summary>
		/// Set at the start of a copy and cleared in its finally block; SourceClub and
		/// DestinationClub read them.
		/// </summary>
		private Club _source;
		private Club _destination;
		/// <summary>
		/// These are the loader and builder of the running copy; every Copy handler reads the
		/// loader's current record and writes the builder's new one.
		/// </summary>
		private StreamingLoader _input;
		private StreamingBuilder _output;

		private CopyOptions _options;
		public CopyOptions Options {
			get { return _options; }
			set { _options = value; }
		}

		Random _random;
		
		StringCollection _firstNames;
		StringCollection _lastNames;
		StringCollection _clubNouns;
		StringCollection _clubVerbs;
		StringCollection _clubTypes;

		private Club SourceClub {
			get { return _source; }
		}
		private Club DestinationClub {
			get { return _destination; }
		}

		#region CopyClub
		/// <summary>
		/// Copies into a newly created club from the factory and discards the profiles the builder
		/// reports as incomplete.
		/// </summary>
		public void CopyClub(Club source, ClubAccountingFactory destination, IProgressHandler ProgressHandler) {
			Hashtable IncompleteProfiles;
			CopyClub(source, destination, ProgressHandler, out IncompleteProfiles);
		}
		public void CopyClub(
			Club source,
			ClubAccountingFactory destination,
			IProgressHandler ProgressHandler,
			out Hashtable IncompleteProfiles
		) {
			// Nulls are checked before CreateClub, which inserts the new club, so a failed
			// argument check stores nothing.
			if (source == null || destination == null) throw new ArgumentNullException();
			CopyClub(source, CreateClub(destination, source), ProgressHandler, out IncompleteProfiles);
		}

		/// <summary>
		/// With Anonymize set, the name is a random noun, verb and type, and neither the club
		/// number nor the EIN is copied, whatever IncludeTaxIDs says. Otherwise the name and number
		/// are copied, and the EIN only with IncludeTaxIDs.
		/// </summary>
		private Club CreateClub(ClubAccountingFactory factory, Club source) {
			Club club = factory.MakeClub();
			if ((Options & CopyOptions.Anonymize) != 0) {
				// Randomize club name
				club.Name = ClubNouns[Random.Next(ClubNouns.Count)] + ' '
					+ ClubVerbs[Random.Next(ClubVerbs.Count)] + ' '
					+ ClubTypes[Random.Next(ClubTypes.Count)];

			} else {
				club.Name = source.Name;
				club.ClubNumber = source.ClubNumber;
				if ((Options & CopyOptions.IncludeTaxIDs) != 0)
					club.EIN = source.EIN;
			}

			// These settings are copied in both branches; CopyClub copies several of them again
			// onto the destination before streaming.
			club.distribution_type = source.distribution_type;
			club.dont_audit_units_before = source.dont_audit_units_before;
			club.include_previous_ownership = source.include_previous_ownership;
			club.initial_unit_value = source.initial_unit_value;
			club.no_units_from_doe_starting = source.no_units_from_doe_starting;
			club.spinoff_on_market_value = source.spinoff_on_market_value;

			// The club is inserted before it is returned, so it is stored before any records are
			// streamed into it.
			club.Insert();
			return club;
		}

		public void CopyClub(Club source, Club destination, IProgressHandler ProgressHandler) {
			Hashtable IncompleteProfiles;
			CopyClub(source, destination, ProgressHandler, out IncompleteProfiles);
		}

		/// <summary>
		/// Places the supplied DataSet on the source club's factory before copying, and leaves it
		/// there after the call.
		/// </summary>
		public void CopyClub(
			Club source,
			Club destination,
			IProgressHandler ProgressHandler,
			DataSet ds)
		{
			source.Factory._dataset = ds;
			Hashtable IncompleteProfiles;
			CopyClub(source, destination, ProgressHandler, out IncompleteProfiles);
		}
		public void CopyClub(
			Club source,
			Club destination,
			IProgressHandler ProgressHandler,
			out Hashtable IncompleteProfiles)
		{
			// Both clubs are required, and copying a club onto itself is rejected before any state
			// is touched.
			if (source == null || destination == null) throw new ArgumentNullException();
			if (source == destination) throw new ArgumentException();

			try {
				_source = source;
				_destination = destination;

				// The EIN is copied only when anonymizing is off and IncludeTaxIDs is set.
				if ((Options & CopyOptions.Anonymize) == 0 && (Options & CopyOptions.IncludeTaxIDs) != 0)
					_destination.EIN = _source.EIN;
				// These settings are copied whether the destination came from CreateClub or was
				// passed in; UpdateClub then saves them before any records stream.
				_destination.distribution_type = _source.distribution_type;
				_destination.initial_unit_value = _source.initial_unit_value;
				_destination.include_previous_ownership = _source.include_previous_ownership;
				_destination.spinoff_on_market_value = _source.spinoff_on_market_value;


				Main.UpdateClub(_destination);

				// The loader comes from the source club, and its events fire as Execute walks the
				// source data.
				_input = SourceClub.MakeStreamingLoader();

                // There is one handler per record kind. Handlers resolve references through the
                // builder's Get methods using source IDs, so each handler expects the records it
                // refers to to have been built by earlier events.
                _input.StreamCashAccount += new EventHandler(CopyCashAccount);
                _input.StreamCashEntry += new EventHandler(CopyCashEntry);
                _input.StreamClubValuation += new EventHandler(CopyClubValuation);
                _input.StreamDistribution += new EventHandler(CopyDistribution);
                _input.StreamExpense += new EventHandler(CopyExpense);
                _input.StreamIncome += new EventHandler(CopyIncome);
                _input.StreamLiabilityEntry += new EventHandler(CopyLiabilityEntry);
                _input.StreamMember += new EventHandler(CopyMember);
                _input.StreamPettyCashDeposit += new EventHandler(CopyPettyCashDeposit);
                _input.StreamSecurity += new EventHandler(CopySecurity);
                _input.StreamSecurityEntry += new EventHandler(CopySecurityEntry);
                _input.StreamSecurityValuation += new EventHandler(CopySecurityValuation);
                _input.StreamSpinoff += new EventHandler(CopySpinoff);
                _input.StreamTaxLot += new EventHandler(CopyTaxLot);
                _input.StreamTrade += new EventHandler(CopyTrade);
                _input.StreamTransaction += new EventHandler(CopyTransaction);
                _input.StreamUnitEntry += new EventHandler(CopyUnitEntry);
                _input.StreamWithdrawal += new EventHandler(CopyWithdrawal);
                _input.StreamDepositRemark += new EventHandler(CopyDepositRemark);

                // The builder is disposed when streaming ends or throws. _output keeps the
                // reference, so the finally block can still read its incomplete profiles.
                using (_output = DestinationClub.MakeStreamingBuilder()) {
                    _output.builder_prs_id = builder_prs_id;
                    _input.Execute(ProgressHandler);
                }

			} finally {
				// Assigns the out parameter on every path, including exceptions; when no builder
				// exists, an empty table is returned.
				if (_output != null) IncompleteProfiles = _output.IncompleteProfiles;
				else IncompleteProfiles = new Hashtable();

				
				

				// Clearing the clubs makes SourceClub return null after the copy, while the cached
				// Random and word lists stay for the next copy.
				_source = null;
				_destination = null;
			}
		}
		#endregion

		#region CopyObject

		#region CashAccount
		/// <summary>
		/// Builds the account under its source ID so later cash entries, expenses, income and unit
		/// entries can find it with GetCashAccount.
		/// </summary>
		private void CopyCashAccount(object sender, EventArgs e) {
			_output.BuildCashAccount(_input.CashAccount.ID);
			_output.CashAccount.BriefName = _input.CashAccount.BriefName;
			_output.CashAccount.FullName = _input.CashAccount.FullName;
			_output.CashAccount.IsPettyCash = _input.CashAccount.IsPettyCash;
			_output.CashAccount.IsInactive = _input.CashAccount.IsInactive;
		}
		#endregion

		#region CashEntry
		/// <summary>
		/// Looks up the transaction and account already built, by source ID. Amount and balance are
		/// copied as stored, not recomputed.
		/// </summary>
		private void CopyCashEntry(object sender, EventArgs e) {
			_output.BuildCashEntry(
				_output.GetTransaction(_input.CashEntry.Transaction.ID),
				_output.GetCashAccount(_input.CashEntry.Account.ID)
			);
			_output.CashEntry.Amount = _input.CashEntry.Amount;
			_output.CashEntry.Balance = _input.CashEntry.Balance;
		}
		#endregion

		#region CV
		/// <summary>
		/// Club valuations are keyed by date, and CopySecurityValuation finds them that way.
		/// </summary>
		private void CopyClubValuation(object sender, EventArgs e) {
			_output.BuildClubValuation(_input.ClubValuation.Date);
			_output.ClubValuation.IsOfficial = _input.ClubValuation.IsOfficial;
		}
		#endregion

		#region Dist
		private void CopyDistribution(object sender, EventArgs e) {
			_output.BuildDistribution(
				_output.GetTransaction(_input.Distribution.Transaction.ID),
				_output.GetMember(_input.Distribution.Member.ID)
			);
			_output.Distribution.Type = _input.Distribution.Type;
			_output.Distribution.Amount = _input.Distribution.Amount;
		}
		#endregion

		#region Expense
		private void CopyExpense(object sender, EventArgs e) {
			_output.BuildExpense(
				_output.GetTransaction(_input.Expense.Transaction.ID),
				_output.GetCashAccount(_input.Expense.Account.ID)
			);
			_output.Expense.DoesDistributeByMember = _input.Expense.DoesDistributeByMember;
			_output.Expense.IsDeductable = _input.Expense.IsDeductable;
			_output.Expense.Amount = _input.Expense.Amount;
		}
		#endregion

		#region Income
		/// <summary>
		/// Security and account are optional on income; a null source link stays null instead of
		/// being looked up.
		/// </summary>
		private void CopyIncome(object sender, EventArgs e) {
			_output.BuildIncome(_output.GetTransaction(_input.Income.Transaction.ID));
			_output.Income.Type = _input.Income.Type;
			_output.Income.Security = _input.Income.Security != null ? _output.GetSecurity(_input.Income.Security.ID) : null;
			_output.Income.Account = _input.Income.Account != null ? _output.GetCashAccount(_input.Income.Account.ID) : null;
			_output.Income.Amount = _input.Income.Amount;
			_output.Income.ExDividendDate = _input.Income.ExDividendDate;
		}
		#endregion

		#region LiabilityEntry
		private void CopyLiabilityEntry(object sender, EventArgs e) {
			_output.BuildLiabilityEntry(
				_output.GetTransaction(_input.LiabilityEntry.Transaction.ID),
				_output.GetMember(_input.LiabilityEntry.Member.ID)
			);
			_output.LiabilityEntry.Amount = _input.LiabilityEntry.Amount;
			_output.LiabilityEntry.Balance = _input.LiabilityEntry.Balance;
		}
		#endregion

		#region Member
		/// <summary>
		/// With Anonymize, only a random first and last name are set: no SSN and no CopyAttributes.
		/// Without it, the SSN is copied only under IncludeTaxIDs, and CopyAttributes then copies
		/// from the source member.
		/// </summary>
		private void CopyMember(object sender, EventArgs e) {
			_output.BuildMember(_input.Member.ID);
			if ((Options & CopyOptions.Anonymize) != 0) {
				// randomize name
				_output.Member.FirstName = FirstNames[Random.Next(FirstNames.Count)];
				_output.Member.LastName = LastNames[Random.Next(LastNames.Count)];
			} else {
				if ((Options & CopyOptions.IncludeTaxIDs) != 0)
					_output.Member.SSN = _input.Member.SSN;
				_output.Member.CopyAttributes(_input.Member);
			}
		}
		#endregion

		#region PettyCashDeposit
		private void CopyPettyCashDeposit(object sender, EventArgs e) {
			_output.BuildPettyCashDeposit(
				_output.GetTransaction(_input.PettyCashDeposit.Transaction.ID),
				_output.GetMember(_input.PettyCashDeposit.Member.ID)
			);
			_output.PettyCashDeposit.Amount = _input.PettyCashDeposit.Amount;
		}
		#endregion

		#region Sec
		private void CopySecurity(object sender, EventArgs e) {
			_output.BuildSecurity(_input.Security.ID);
			_output.Security.Symbol = _input.Security.Symbol;
			_output.Security.Description = _input.Security.Description;
			_output.Security.Name = _input.Security.Name;
			_output.Security.QuoteID = _input.Security.QuoteID;
			_output.Security.IsTaxFree = _input.Security.IsTaxFree;
			_output.Security.IsDRIP = _input.Security.IsDRIP;
			_output.Security.UsesAverageCostMethod = _input.Security.UsesAverageCostMethod;
			_output.Security.Type = _input.Security.Type;
			_output.Security.Exchange = _input.Security.Exchange;
		}
		#endregion

		#region SecurityEntry
		/// <summary>
		/// Needs the transaction, security and tax lot built earlier; the optional cash account is
		/// resolved only when present. Balances and bases are copied as stored.
		/// </summary>
		private void CopySecurityEntry(object sender, EventArgs e) {
			_output.BuildSecurityEntry(
				_output.GetTransaction(_input.SecurityEntry.Transaction.ID),
				_output.GetSecurity(_input.SecurityEntry.Security.ID),
				_output.GetTaxLot(_input.SecurityEntry.Lot.ID)
			);
			_output.SecurityEntry.Type = _input.SecurityEntry.Type;
			_output.SecurityEntry.CashAccount = _input.SecurityEntry.CashAccount != null ? _output.GetCashAccount(_input.SecurityEntry.CashAccount.ID) : null;
			_output.SecurityEntry.Shares = _input.SecurityEntry.Shares;
			_output.SecurityEntry.SecurityBalance = _input.SecurityEntry.SecurityBalance;
			_output.SecurityEntry.TaxLotBalance = _input.SecurityEntry.TaxLotBalance;
			_output.SecurityEntry.CostBasis = _input.SecurityEntry.CostBasis;
			_output.SecurityEntry.SaleBasis = _input.SecurityEntry.SaleBasis;
		}
		#endregion
		#region SecVal
		/// <summary>
		/// Finds the club valuation by its date, not by an ID.
		/// </summary>
		private void CopySecurityValuation(object sender, EventArgs e) {
			_output.BuildSecurityValuation(
				_output.GetClubValuation(_input.SecurityValuation.ClubValuation.Date),
				_output.GetSecurity(_input.SecurityValuation.Security.ID)
			);
			_output.SecurityValuation.Value = _input.SecurityValuation.Value;
		}
		#endregion

		#region Spinoff
		/// <summary>
		/// Both the source and the spun-off security are looked up among securities already built.
		/// </summary>
		private void CopySpinoff(object sender, EventArgs e) {
			_output.BuildSpinoff(
				_output.GetTransaction(_input.Spinoff.Transaction.ID),
				_output.GetSecurity(_input.Spinoff.SourceSecurity.ID),
				_output.GetSecurity(_input.Spinoff.SpunoffSecurity.ID)
			);
			_output.Spinoff.CostBasisFraction = _input.Spinoff.CostBasisFraction;
			_output.Spinoff.PricePerShare = _input.Spinoff.PricePerShare;
			_output.Spinoff.ParentPricePerShare = _input.Spinoff.ParentPricePerShare;
			_output.Spinoff.SharesReceived = _input.Spinoff.SharesReceived;
		}
		#endregion

		#region TaxLot
		/// <summary>
		/// Only the ID is copied; security entries later link to the lot through it.
		/// </summary>
		private void CopyTaxLot(object sender, EventArgs e) {
			_output.BuildTaxLot(_input.TaxLot.ID);
		}
		#endregion

		#region Trade
		private void CopyTrade(object sender, EventArgs e) {
			_output.BuildTrade(_output.GetTransaction(_input.Trade.Transaction.ID));
			_output.Trade.Price = _input.Trade.Price;
			_output.Trade.Commission = _input.Trade.Commission;
			_output.Trade.ServiceCharge = _input.Trade.ServiceCharge;
			_output.Trade.Shares = _input.Trade.Shares;
			_output.Trade.DoesUseAverageCost = _input.Trade.DoesUseAverageCost;
			_output.Trade.ServiceChargeIsExpense = _input.Trade.ServiceChargeIsExpense;
		}
		#endregion

		#region Transaction
		/// <summary>
		/// Transactions are built under their source IDs because every entry handler finds its
		/// transaction with GetTransaction. Entered and modified dates are kept from the source.
		/// </summary>
		private void CopyTransaction(object sender, EventArgs e) {
			_output.BuildTransaction(_input.Transaction.ID);
			_output.Transaction.Date = _input.Transaction.Date;
			_output.Transaction.Type = _input.Transaction.Type;
			_output.Transaction.UserRemarks = _input.Transaction.UserRemarks;
			_output.Transaction.DateEntered = _input.Transaction.DateEntered;
			_output.Transaction.DateModified = _input.Transaction.DateModified;
		}
		#endregion

		#region UnitEntry
		private void CopyUnitEntry(object sender, EventArgs e) {
			_output.BuildUnitEntry(
				_output.GetTransaction(_input.UnitEntry.Transaction.ID),
				_output.GetMember(_input.UnitEntry.Member.ID)
			);
			_output.UnitEntry.Type = _input.UnitEntry.Type;
			// The account is optional on unit entries and stays null when the source has none.
			_output.UnitEntry.Account = _input.UnitEntry.Account != null ? _output.GetCashAccount(_input.UnitEntry.Account.ID) : null;
			_output.UnitEntry.Units = _input.UnitEntry.Units;
			_output.UnitEntry.Balance = _input.UnitEntry.Balance;
			_output.UnitEntry.CostBasis = _input.UnitEntry.CostBasis;
			_output.UnitEntry.UseValuationStatement = _input.UnitEntry.UseValuationStatement;
		}
		#endregion

		#region Withdrawal
		private void CopyWithdrawal(object sender, EventArgs e) {
			_output.BuildWithdrawal(
				_output.GetTransaction(_input.Withdrawal.Transaction.ID),
				_output.GetMember(_input.Withdrawal.Member.ID)
			);
			// The payment transaction is a second, optional link, resolved the same way as the
			// main transaction.
			_output.Withdrawal.PaymentTransaction = _input.Withdrawal.PaymentTransaction != null ? _output.GetTransaction(_input.Withdrawal.PaymentTransaction.ID) : null;
			_output.Withdrawal.Amount = _input.Withdrawal.Amount;
			_output.Withdrawal.FlatFee = _input.Withdrawal.FlatFee;
			_output.Withdrawal.CashPercentPenalty = _input.Withdrawal.CashPercentPenalty;
			_output.Withdrawal.IsFullWithdrawal = _input.Withdrawal.IsFullWithdrawal;
			_output.Withdrawal.PenaltyAffectsCash = _input.Withdrawal.PenaltyAffectsCash;
			_output.Withdrawal.IsJALVEFEN1Withdrawal = _input.Withdrawal.IsJALVEFEN1Withdrawal;
		}
		#endregion

		/// <summary>
		/// Copies only the remark text, attached to the transaction and member already built.
		/// </summary>
		private void CopyDepositRemark(object sender, System.EventArgs e)
		{
			_output.BuildDepositRemark(
				_output.GetTransaction(_input.DepositRemark.Transaction.ID),
				_output.GetMember(_input.DepositRemark.Member.ID)
			);
			_output.DepositRemark.Remarks = _input.DepositRemark.Remarks;
		}
		#endregion
	}
}
