/*
 * One security's valuation on a date: price per share, shares and value.
 */
using System;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	public class ValuationData
	{
		public DateTime date;
		public int securityId;
		public decimal pricePerShare;
		public decimal Value;
		public decimal numShares;

		public ValuationData()
		{
		}
	}
}
