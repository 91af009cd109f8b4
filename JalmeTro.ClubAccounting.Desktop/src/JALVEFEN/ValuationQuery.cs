/*
 * Asks for one security's valuations between two dates.
 */
using System;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	public class ValuationQuery
	{
		public DateTime startDate;
		public DateTime endDate;
		public int securityId;

		public ValuationQuery()
		{
		}
	}
}
