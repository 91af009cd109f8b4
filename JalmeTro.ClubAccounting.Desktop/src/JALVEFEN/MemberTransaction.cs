/*
 * Data holder for one member transaction: date, type, units, amount, member, account and remarks.
 */
using System;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	public class MemberTransaction
	{
		public int Id;
        public string Type;
        public DateTime TransactionDate;
		public int TransactionTypeId;
        public Decimal Units;
        public Decimal Amount;
		public int MemberId;
		public string Remarks;
		public int AccountId;
		public string GlobalRemarks;
	}
}
