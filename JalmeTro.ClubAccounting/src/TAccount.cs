/*
 * Holds the club ledger's integer codes for transaction types, distribution categories,
 * distribution schemes and special account types. It also holds two lookup tables that turn
 * transaction and distribution codes into display text. The static constructor builds both tables
 * once, before first use of the class: it fills every slot with "Unknown" and then writes a label
 * at each named code's index. TransactionText and DistributionNames read those tables, so a code
 * with no label comes back as "Unknown", while an index past the end of a table throws. The
 * private constructor means the class is used only through its static members.
 */
namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// TAccount 的摘要说明：
	/// 常量类
	/// </summary>
	public sealed class TAccount
	{
		// Private structor to prevent instantiating
		private TAccount() 
		{
		}
		public static string[] arrTrans;	// Converts type of transaction to a string
		public static string[] arrDistr;	// Converts type of distribution to a string
		/// <summary>
		/// C# runs the static field initializers below before this body, so every code constant
		/// already holds its value when it is used as an index here. The labels are computed once,
		/// so assigning a new value to a public code later does not move its label.
		/// </summary>
		static TAccount() 
		{
			// The 50 slots cover transaction codes 0 to 49, and the highest assigned code is 36.
			// Pre-filling with "Unknown" gives unlabelled codes such as 0, 4, 5, 9, 13, 20 and 33
			// a readable result.
			arrTrans = new string[50];
			for (int i=0; i<arrTrans.Length; ++i)
				arrTrans[i] = "Unknown";
			// The 20 slots cover distribution codes 0 to 18, which leaves slot 19 as "Unknown".
			arrDistr = new string[20];
			for (int i=0; i<arrDistr.Length; ++i)
				arrDistr[i] = "Unknown";

			// Each transaction code used here must be between 0 and 49, or the assignment throws
			// and type initialization of TAccount fails.
			arrTrans[ BUY_SECURITY ] = "Buy security";
			arrTrans[ SELL_SECURITY] = "Sell security";
			arrTrans[ DEPOSIT_CASH] = "Deposit cash";
			arrTrans[ SPLIT ] = "Split security";
			arrTrans[ CASH_TRANSFER ] = "Cash transfer";
			arrTrans[ RETURN_OF_CAPITAL ] = "Return of Capital";
			arrTrans[ SPINOFF ] = "Spinoff";
			arrTrans[ MERGER ] = "Merger";
			arrTrans[ DRIP_BUY] = "Reinvestment";
			arrTrans[ EXPENSE] = "Expense";
			arrTrans[ ACCOUNT_INCOME ] = "Account income";
			arrTrans[ SECURITY_INCOME ] = "Security income";
			arrTrans[ MEMBER_FEE ] = "Member fee";
			arrTrans[ POST_EARNINGS ] = "Distributed earnings";
			arrTrans[ CASHBACK_FOR_FRACTION ] = "Sale of fractional share";
			arrTrans[ OPENING_BALANCE_MEMBER ] = "BBal Member";
			arrTrans[ OPENING_BALANCE_EARNINGS ] = "BBal Earnings";
			arrTrans[ OPENING_BALANCE_SECURITY ] = "BBal Security";
			arrTrans[ OPENING_BALANCE_CASH ] = "BBal Cash";
			arrTrans[ EXPENSE_PETTY_CASH ] = "Petty cash account expense";
			arrTrans[ DEPOSIT_PETTY_CASH] = "Petty cash account deposit";
			arrTrans[ WITHDRAWAL ] = "Withdrawal";
			arrTrans[ WITHDRAWAL_VALUE ] = "Withdrawal announced/valued";
			arrTrans[ WITHDRAWAL_PAYMENT ] = "Withdrawal paid";
			arrTrans[ CHARGES_PAID ] = "Charges paid";
			arrTrans[ FOREIGN_TAX ] = "Foreign tax";
			arrTrans[ CHARITY ] = "Charitable Donation";
			arrTrans[ CHARITY_EQUALLY_ALLOCATED ] = "Charitable Donation (by member)";
			arrTrans[ EXPENSE_EQUALLY_ALLOCATED ] = "Expense (by member)";
			arrTrans[ REALIZED_GAIN ] = "Realized Gain";

			// Distribution codes are not in label order, for example DIST_QDIVIDEND is 4 while
			// DIST_RETURN_OF_CAPITAL is 2. The slot comes from the constant's value, not from the
			// position of the line.
			arrDistr[ DIST_BASIS_ADJ ] = "Year-end Basis Adjustment";
			arrDistr[ DIST_UNRECAP_1250 ] = "Unrecap. Sec. 1250";
			arrDistr[ DIST_DIVIDEND ] = "Dividend";
			arrDistr[ DIST_QDIVIDEND ] = "Qualifying Dividend";
			arrDistr[ DIST_RETURN_OF_CAPITAL ] = "Return of Capital";
			arrDistr[ DIST_INTEREST ] = "Interest";
			arrDistr[ DIST_EXPENSE ] = "Expense";
			arrDistr[ DIST_EXPENSE_NODEDUCT ] = "Nondeductable Expense";
			arrDistr[ DIST_FOREIGN_TAX ] = "Foreign Tax";
			arrDistr[ DIST_US_STCG ] = "Short Term Capital Gain";
			arrDistr[ DIST_US_STCG_POST_55 ] = "Post May-5 Short Term Capital Gain";
			arrDistr[ DIST_US_MTCG ] = "Medium Term Capital Gain";
			arrDistr[ DIST_US_LTCG ] = "Long Term Capital Gain";
			arrDistr[ DIST_US_LTCG_POST_55 ] = "Post May-5 Long Term Capital Gain";
			arrDistr[ DIST_US_5YCG ] = "5 Year Capital Gain";
			arrDistr[ DIST_MMDIVIDEND ] = "Money Market Dividend";
			arrDistr[ DIST_INCOME ] = "Income";
			arrDistr[ DIST_TAX_FREE_INTEREST ] = "Tax-free Interest";
			arrDistr[ DIST_CHARITY ] = "Charitable Donation";
		}
		
		// Super common transaction types
		public static int BUY_SECURITY		= 1;
		public static int SELL_SECURITY	= 2;
		public static int DEPOSIT_CASH		= 3;
		public static int SPLIT			= 6;

		// Other transaction types:
		public static int CHARITY			= 7;
		public static int CASH_TRANSFER		= 8;
		public static int RETURN_OF_CAPITAL	= 10;
		public static int SPINOFF			= 11;
		public static int MERGER			= 12;
		public static int DRIP_BUY			= 14;
		public static int EXPENSE			= 15;
		public static int ACCOUNT_INCOME	= 16;
		public static int SECURITY_INCOME	= 17;
		public static int MEMBER_FEE		= 18;
		public static int POST_EARNINGS		= 19;
		public static int EXPENSE_PETTY_CASH		= 21;
		public static int DEPOSIT_PETTY_CASH		= 22;
		public static int OPENING_BALANCE_MEMBER	= 23;
		public static int OPENING_BALANCE_SECURITY	= 24;
		public static int OPENING_BALANCE_CASH		= 25;
		public static int OPENING_BALANCE_EARNINGS	= 26;
		public static int WITHDRAWAL				= 27;
		public static int WITHDRAWAL_VALUE			= 28;
		public static int WITHDRAWAL_PAYMENT		= 29;
		public static int CHARGES_PAID				= 30;
		public static int FOREIGN_TAX				= 31;
		public static int CASHBACK_FOR_FRACTION		= 32;
		public static int CHARITY_EQUALLY_ALLOCATED	= 34;
		public static int EXPENSE_EQUALLY_ALLOCATED	= 35;
		public static int REALIZED_GAIN				= 36;

		// The different distribution categories (keep in sync with tableDistributionType!):
		public static int DIST_BASIS_ADJ		= 0;
		public static int DIST_DIVIDEND			= 1;
		public static int DIST_QDIVIDEND		= 4;
		public static int DIST_RETURN_OF_CAPITAL= 2;
		public static int DIST_INTEREST			= 3;
		public static int DIST_EXPENSE			= 5;
		public static int DIST_FOREIGN_TAX		= 6;
		public static int DIST_US_STCG			= 7;
		public static int DIST_US_MTCG			= 8;
		public static int DIST_US_LTCG			= 9;
		public static int DIST_US_5YCG			= 10;
		public static int DIST_MMDIVIDEND		= 11;
		public static int DIST_INCOME			= 12;
		public static int DIST_TAX_FREE_INTEREST= 13;
		public static int DIST_CHARITY			= 14;
		public static int DIST_EXPENSE_NODEDUCT	= 15;
		public static int DIST_US_STCG_POST_55	= 16;
		public static int DIST_US_LTCG_POST_55	= 17;
		public static int DIST_UNRECAP_1250		= 18;

		// distribute schemes:
		public static int DISTSCHEME_BY_SHARE	= 0;
		public static int DISTSCHEME_BY_MEMBER	= 1;

		// account types for special accounts:
		public static int ACCOUNT_PETTY_CASH			= -1;
		public static int ACCOUNT_CASH					= 0;
		public static int ACCOUNT_WITHDRAWAL_LIABILITY	= 11;

		// Distribution derivation:
		public static int DISTRIBUTION_SCHEME_TIME	= 0;
		public static int DISTRIBUTION_SCHEME_NAIC	= 1;
		
		// Converts type of transaction to a string
		public static string TransactionText(int type)
		{
			// Negative codes return "Unknown" without indexing the array. Codes from 0 to 49
			// return the table entry: 6 gives "Split security" and 4 gives "Unknown". A code of 50
			// or more throws IndexOutOfRangeException.
			if (type < 0) return "Unknown";
			return arrTrans[type];
		}
		// Converts type of distribution to a string
		public static string DistributionNames(int type)
		{
			// Uses the same guard as TransactionText over 20 slots: 9 gives "Long Term Capital
			// Gain", 19 gives "Unknown", and 20 or more throws IndexOutOfRangeException.
			if (type < 0) return "Unknown";
			return arrDistr[type];
		}
	}
}
