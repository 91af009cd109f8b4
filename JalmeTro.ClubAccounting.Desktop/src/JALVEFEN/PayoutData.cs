using System;
using System.Collections;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	/// <summary>
	/// Amounts (cash and securities) owed to a member upon leaving
	/// the club.
	/// </summary>
	public class PayoutData
	{
    public int accountId;
    public decimal CashAmount;
    public ArrayList securitiesList;
    public decimal TotalAmount;
    public bool Full;
    public int MemberId;
    public DateTime DateCalculated;
    public DateTime DatePaidOut;
    public decimal fixedFee;
    public decimal percentage;

    /// <summary>
    /// securitiesList starts empty, not null. Amounts start at zero and dates at DateTime.MinValue.
    /// </summary>
    public PayoutData() {
			securitiesList = new ArrayList();
    }
	}
}
