/*
 * Describes one batch of member deposits: a date, remarks, transaction type, and a default fee and
 * payment. It holds a depositor list and a list of MemberDeposit entries, each with a member's
 * payment, fee and remark.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	public class MemberDepositList
	{
		public System.DateTime TransactionDate;
		public string Remarks;
		public ArrayList DepositorsList;
		public int DepositorListIndex;
		public ArrayList DepositList;
        public decimal DefaultFee, DefaultPayment;     

		public int TransactionType;

		public class MemberDeposit {
			public int MemberId;
			public decimal Payment;
			public decimal Fee;
			public string Remark="";
			public string MemberName;


		}


		public MemberDepositList()
		{
			// Both lists exist from construction, so callers can add to them at once.
			DepositorsList = new ArrayList();
			DepositList = new ArrayList();

		}
	}
}
