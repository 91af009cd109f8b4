/*
 * Declares the shared contracts for club accounting: a visitor pair for walking mixed kinds of
 * records, a progress callback for long operations, enums that classify errors, copy options,
 * distributions, securities, transactions and entries, and handler delegates for the quote
 * service's completed operations. A record's Visit hands the record to the visitor method for its
 * own type, so a visitor can handle each kind without casting or type tests.
 */
using System;
using System.Data.SqlClient;
using JalmeTro.ClubAccounting.QuoteService;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	#region ClubAccounting Interfaces, structures and enums

	/// <summary>
	/// Used by Club class as a single point of access to cash account (single) and security accounts (multiple).
	/// </summary>
	public interface DrataRenRecord
	{
		/// <summary>
		/// The caller only needs the interface, because the record's own Visit picks which visitor
		/// method to call, so a mixed list of records can be walked in one loop.
		/// </summary>
		void Visit(DrataRenVisitor visitor);
	}

	/// <summary>
	/// Each DrataRenRecord calls back the one method here that matches its own type.
	/// </summary>
	public interface DrataRenVisitor
	{
		/// <summary>
		/// Each record kind has its own method here, so adding a kind means adding a method that
		/// every visitor class must implement, even one that ignores that kind.
		/// </summary>
		void VisitCashAccount(StreamingCashAccount cashAccount);

		void VisitMember(Member member);

		void VisitSecurity(StreamingSecurity security);

		void VisitCashEntry(StreamingCashEntry cashEntry);

		void VisitClubValuation(StreamingClubValuation clubValuation);

		void VisitDistribution(StreamingDistribution distribution);

		void VisitExpense(StreamingExpense expense);

		void VisitIncome(StreamingIncome income);

		void VisitLiabilityEntry(StreamingLiabilityEntry liabilityEntry);

		void VisitPettyCashDeposit(StreamingPettyCashDeposit pettyCashDeposit);

		void VisitSecurityEntry(StreamingSecurityEntry securityEntry);

		void VisitSecurityValuation(StreamingSecurityValuation securityValuation);

		void VisitSpinoff(StreamingSpinoff spinoff);

		void VisitTaxLot(StreamingTaxLot taxLot);

		void VisitTrade(StreamingTrade trade);

		void VisitTransaction(StreamingTransaction transaction);

        void VisitUnitEntry(StreamingUnitEntry unitEntry);

		void VisitWithdrawal(StreamingWithdrawal withdrawal);

		void VisitDepositRemark(StreamingDepositRemark depositRemark);
	}

	/// <summary>
	/// Notification interface that allows long-running operations to report progress via a callback that 
	/// can be implemented by any consumer.
	/// </summary>
	public interface IProgressHandler
	{
		void Progress(double fractionComplete);

		/// <summary>
		/// This overload also passes text to show with the fraction, and the fraction comes first
		/// in both overloads.
		/// </summary>
		void Progress(double fractionProgress, string message);
	}

	/// <summary>
	/// No values are given, so members number 0 to 3 in declaration order, and reordering them
	/// changes any stored or compared number.
	/// </summary>
	public enum ClubDatabaseExceptionReason
	{
		DatabaseCorrupt,
		DatabaseTooNew,
		FileIsNotDatabase,
		InternalError
	}

	/// <summary>
	/// The flags combine bitwise: Anonymize | IncludeTaxIDs is 3, and None is 0, meaning neither.
	/// Test a single bit with HasFlag or a mask, not with equality.
	/// </summary>
	[Flags]
	public enum CopyOptions
	{
		None,
		Anonymize = 0x01,
		IncludeTaxIDs = 0x02,
	}

	/// <summary>
	/// The enum is backed by byte and numbered 0 to 18 with no gaps. Renumbering would change the
	/// meaning of any stored byte.
	/// </summary>
	public enum DistributionType : byte
	{
		YearEndBasisAdjustment = 0,
		Dividend = 1,
		ReturnOfCapital = 2,
		Interest = 3,
		QualifyingDividend = 4,
		Expense = 5,
		ForeignTax = 6,
		ShortTermCapitalGain = 7,
		MediumTermCapitalGain = 8,
		LongTermCapitalGain = 9,
		FiveYearCapitalGain = 10,
		MoneyMarketDividend = 11,
		Income = 12,
		TaxFreeInterest = 13,
		CharitableDonation = 14,
		NondeductibleExpense = 15,
		PostMay5STCG = 16,
		PostMay5LTCG = 17,
		UnrecapturedSection1250Gain = 18,
	}

	/// <summary>
	/// Members start at 1, so default(MainSecurityType), which is 0, is not a named member.
	/// </summary>
	public enum MainSecurityType : byte
	{
		Security = 1,
		MutualFund = 2,
		FixedCashInvestment = 3,
	}

	/// <summary>
	/// Normal is 0, so an unset field of this type reads as Normal.
	/// </summary>
	public enum SecurityEntryType : byte
	{
		Normal = 0,
		CashbackForFraction = 1,
		ReturnOfCapital = 2,
	}

	/// <summary>
	/// None is 1, not 0, so a zero-initialized SecuritySubtype is not None and must be compared
	/// against None explicitly.
	/// </summary>
	public enum SecuritySubtype : byte
	{
		None = 1,
		REIT = 2,
		Other = 3,
	}

	/// <summary>
	/// The values have gaps: 4, 5, 9, 13, 20 and 33 have no name. Casting such a byte still
	/// succeeds but gives an unnamed value, for which Enum.IsDefined returns false.
	/// </summary>
	public enum TransactionType : byte
	{
		BuySecurity = 1,
		SellSecurity = 2,
		DepositCash = 3,
		SplitSecurity = 6,
		CharitableDonation = 7,
		CashTransfer = 8,
		ReturnOfCapital = 10,
		Spinoff = 11,
		Merger = 12,
		Reinvestment = 14,
		Expense = 15,
		AccountIncome = 16,
		SecurityIncome = 17,
		MemberFee = 18,
		DistributedEarnings = 19,
		PettyCashAccountExpense = 21,
		PettyCashAccountDeposit = 22,
		MemberBeginningBalance = 23,
		SecurityBeginningBalance = 24,
		CashBeginningBalance = 25,
		EarningsBeginningBalance = 26,
		Withdrawal = 27,
		WithdrawalValued = 28,
		WithdrawalPaid = 29,
		ChargesPaid = 30,
		ForeignTax = 31,
		SaleOfFractionalShare = 32,
		ExpenseByMember = 34,
		CharitableDonationByMember = 35,
		RealizedGain = 36,
	}

	/// <summary>
	/// Normal is 0, so a default UnitEntryType is Normal.
	/// </summary>
	public enum UnitEntryType : byte
	{
		Normal = 0,
		RealizedGain = 1,
	}
	#endregion

	namespace QuoteService
	{
		/// <summary>
		/// There is one handler type per quote service operation. Each takes the sender and that
		/// operation's own Completed args type.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void AuthChallengeCompletedEventHandler(object sender, AuthChallengeCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void AuthChallengeFlatCompletedEventHandler(object sender, AuthChallengeFlatCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void AuthenticateCompletedEventHandler(object sender, AuthenticateCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void LookupQuotesCompletedEventHandler(object sender, LookupQuotesCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void LookupQuotesFlatCompletedEventHandler(object sender, LookupQuotesFlatCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void LookupSecurityCompletedEventHandler(object sender, LookupSecurityCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void LookupSecurityFlatCompletedEventHandler(object sender, LookupSecurityFlatCompletedEventArgs e);
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
		public delegate void NOCAAuthenticateHackCompletedEventHandler(object sender, NOCAAuthenticateHackCompletedEventArgs e);
	}
}
