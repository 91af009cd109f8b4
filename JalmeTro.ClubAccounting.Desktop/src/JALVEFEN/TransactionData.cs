/*
 * One flat record carries fields for every transaction kind named in TransType, so most fields on
 * a given instance are left at their defaults. MergerList is created by the constructor, while
 * SharesSold starts null. Clone overwrites only a chosen subset of fields from another record.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN {
	public class TransactionData {

		public struct MergerStruct {
			public int securityId;
			public decimal sharesReceived;
			public decimal pricePerShare;
		}

		public int			Index;
		public int			ID;
		public TransType	Type;
		public DateTime		Date;
		public int			AccountIndex;
		public int			AccountIndex2;
		public int			ICA_Type;
		public int			ICA_Dis_Type;
		public string		Remarks;
		public decimal		Amount;
		public decimal		Units;
		public bool			EqualAllocation;
		public bool			TaxFree;
		public int			CheckNum;
		public bool			Deductible;
		public int			DeductibleIndex;
		public int			NonDeducitbleIndex;
		public decimal		NumShares;
		public int			SecurityIndex;
		public int			MemberIndex;
		public int			TypeIndex;
		public decimal		NetTotal;
		public decimal		Total;
		public decimal		PricePerShare;
		public decimal		Commission;
		public decimal		ServiceCharge;
		public decimal		SharesOwned;
		public bool			MoneyMarket;
		public DateTime		ExDivDate;
		public int			DividendType;
		public decimal		Split1;
		public decimal		Split2;
		public decimal		SharesReceived;
		public decimal		SharesAfter;
		public decimal		SharesAdded;
		public decimal		CashInLieu;
		public decimal		Dividend;
		public int			ReinvestedIndex;
		public string		ReinvestedType;
		public ArrayList	MergerList;
		public bool			reconciled;
		public Hashtable	SharesSold = null;

		/// <summary>
		/// Values count up from TransferCash = 0, so Merger is 9 and BeginningBalanceAccount is 17,
		/// while None sits outside that range at -1.
		/// </summary>
		public enum TransType {
			None = -1,
			TransferCash = 0,
			Interest,
			Expense,
			MoneyMarketDividend,
			BuySecurity,
			SellSecurity,
			DividendOrDistribution,
			ReinvestedDividendOrDistribution,
			StockSplit,
			Merger,
			Spinoff,
			ChargesPaid,
			ForeignTax,
			Charitable,
			Income,
			BeginningBalanceSecurity,
			BeginningBalanceMember,
			BeginningBalanceAccount,
		}

		/// <summary>
		/// Guarantees MergerList is never null on a fresh instance, so callers can add to it
		/// without a check.
		/// </summary>
		public TransactionData() {
			MergerList = new ArrayList();
		}

		/// <summary>
		/// Copies the listed fields from src into this instance, so a null src throws on the first
		/// read. Index, ID, Type, AccountIndex2, ICA_Type, ICA_Dis_Type, Units, TaxFree,
		/// MemberIndex, TypeIndex, SharesAfter, ReinvestedIndex, ReinvestedType, MergerList and
		/// SharesSold keep this instance's own values.
		/// </summary>
		public void Clone(TransactionData src) {
			AccountIndex = src.AccountIndex;
			Amount = src.Amount;
			CashInLieu = src.CashInLieu;
			CheckNum = src.CheckNum;
			Commission = src.Commission;
			Date = src.Date;
			Deductible = src.Deductible;
			DeductibleIndex = src.DeductibleIndex;
			Dividend = src.Dividend;
			DividendType = src.DividendType;
			EqualAllocation = src.EqualAllocation;
			ExDivDate= src.ExDivDate;
			MoneyMarket = src.MoneyMarket;
			NetTotal = src.NetTotal;
			NonDeducitbleIndex = src.NonDeducitbleIndex;
			NumShares= src.NumShares;
			PricePerShare = src.PricePerShare;
			Remarks =	src.Remarks;
			SecurityIndex = src.SecurityIndex;
			ServiceCharge = src.ServiceCharge;
			SharesAdded= src.SharesAdded;
			SharesOwned= src.SharesOwned;
			SharesReceived= src.SharesReceived;
			Split1 = src.Split1;
			Split2 = src.Split2;
			Total = src.Total;
			reconciled = src.reconciled;

		}

	}
}
