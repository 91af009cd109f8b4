using System;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	/// <summary>
	/// Transaction list for accounts and date ranges
  /// or securities and date ranges.
	/// </summary>
	public class TransactionList {
    // Date range.
		public DateTime startDate, endDate;

    // Account list.
		public ArrayList accountIds;
		public bool UseAllAccounts;

    // Security list.
    public ArrayList securityIds;
    public bool UseAllSecurities;

    /// <summary>
    /// Both ID lists start empty rather than null, so callers can add IDs straight away.
    /// </summary>
    public TransactionList() {
			accountIds = new ArrayList();
      securityIds = new ArrayList();
		}
	}
}
