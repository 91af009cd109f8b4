/*
 * Answers member transaction queries with fixed values. The date range is fixed, and any member or
 * period gets ten ids, 0 to 9. Each transaction is built from the requested id. Transaction types,
 * payment accounts and fee accounts each come as ids 0 and 1, with a label for each.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	public class MemberTransactionList
	{
		/// <summary>
		/// Member id from the last GetMemberTransactions call; GetTransaction stamps it on every
		/// result, so it stays 0 unless GetMemberTransactions runs first.
		/// </summary>
		private int tempMemberId;
		public MemberTransactionList()
		{
		}

		public DateTime GetFirstTransactionDate() {
			DateTime first = new DateTime(1999,1,1,0,0,0,0);
			return first;
		}

		public DateTime GetLastTransactionDate() {
			DateTime last = new DateTime(2002,12,31,0,0,0,0);
			return last;
		}

		public ArrayList GetMemberTransactions(DateTime startTime, DateTime endTime, int memberId) {
			tempMemberId = memberId;
			ArrayList a = new ArrayList();

			for (int i=0; i!=10;i++) {
				a.Add(i);
			}
			return a;
		}

		public MemberTransaction GetTransaction(int transactionId) {
			MemberTransaction mt = new MemberTransaction();
			mt.Amount = 60.0m;
			mt.MemberId = tempMemberId;
			mt.Remarks = "January Contributions";
			// The day is transactionId+1 in February 2000, so id 0 gives Feb 1 and id 28 gives Feb
			// 29; any id below 0 or above 28 makes DateTime throw.
			mt.TransactionDate = new System.DateTime(2000, 2,(transactionId+1), 0,0,0,0);
			mt.TransactionTypeId = 0;
			mt.Units = 2.080499m;
			mt.AccountId = 0;

			return mt;
		}

		public ArrayList GetTransactionTypes() {
			ArrayList a = new ArrayList();
			a.Add(0); // payment
			a.Add(1); // fee
			return a;
		}
		public string GetTransactionTypeString(int transactionTypeId) {

			// Any id other than 0 gets the second label; the same holds for GetPaymentString and
			// GetFeeString.
			if (transactionTypeId ==0) 
				return "Payment";
			else
				return "Fee";
		}

		public ArrayList GetPaymentAccounts() {
			ArrayList a = new ArrayList();
			a.Add(0);
			a.Add(1);
			return a;
		}

		public string GetPaymentString(int i) {
			if (i==0)
				return "Pmt Account 1";
			else
				return "Pmt Account 2";
		}

		public ArrayList GetFeeAccounts() {
			ArrayList a = new ArrayList();
			a.Add(0);
			a.Add(1);
			return a;
		}

		public string GetFeeString(int i) {
			if (i==0)
				return "Fee Account 1";
			else
				return "Fee Account 2";
		}

	}
}
