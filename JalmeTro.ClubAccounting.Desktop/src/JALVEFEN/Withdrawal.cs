/*
 * Holds the data for one member withdrawal, with a nested record for each stock being withdrawn;
 * it has no logic of its own.
 */
using System;
using System.Data.SqlTypes;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN {
	public class Withdrawal {
		public int MemberId;
		public DateTime TransactionDate;
		/// <summary>
		/// Unlike TransactionDate, this SqlDateTime can hold SqlDateTime.Null.
		/// </summary>
		public SqlDateTime PayoutDate;
		public decimal Amount;
		public decimal Units;
		public bool FeePercentageType;
		public decimal FeePercentageValue;
		public decimal FeeAmountValue;
		public bool CashOnly;
		public int CashAccountId;
		public string Remarks;
		/// <summary>
		/// Starts empty, so callers can add items without a null check, but the ArrayList does not
		/// check the type of what is added.
		/// </summary>
		public ArrayList StockWithdrawals = new ArrayList();
		public bool IsFull;
		public Hashtable SharesFromLot = new Hashtable();
		public decimal DollarAmount;
		public int TransactionID;

		public class StockWithdrawal {
			public int StockId;
			public decimal StartingShares;
			public decimal GainLoss;
			public decimal Price;
			public decimal SharesToWithdraw;
			/// <summary>
			/// Starts empty rather than null.
			/// </summary>
			public string SecurityName = "";

			/// <summary>
			/// Sets only the id, price and share count, so StartingShares and GainLoss stay zero
			/// until assigned.
			/// </summary>
			public StockWithdrawal(int StockId, decimal Price, decimal SharesToWithdraw) {
				this.StockId = StockId;
				this.Price = Price;
				this.SharesToWithdraw = SharesToWithdraw;
			}
		}
	}
}
