using System;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	/// <summary>
	/// A container class for all the data used by the reconcile wizard.  This includes
	/// a beginning balance, ending balance, and a hashtable of transactions.
	/// </summary>
	public class ReconciliationData
	{
		public ReconciliationData()
		{
			transList = new ArrayList();
		}

		public int AccountId;
		public Decimal EndBalance;
		public Decimal ReconciledBalance;
		public ArrayList transList;
		public bool Complete;

		/// <summary>
		/// Clears only the transactions and EndBalance. AccountId, ReconciledBalance and Complete
		/// keep their values.
		/// </summary>
		public void Empty() {
			transList.Clear();
			EndBalance = 0;
		}

		public class Item
		{
			public bool Marked;
			public DateTime TransDate;
			public string Description;
			public decimal Amount;
			public int ID;
		}
	}
}
