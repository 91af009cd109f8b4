/*
 * Holds one security in a merger or spinoff: its shares, price per share and the cost basis
 * figures computed for it.
 */
using System.Data.SqlClient;

namespace JalmeTro.ClubAccounting
{
	public class CMergerRecord
	{
		public int    security_id;
		public double Shares;
		public double SharesSold;
		
		public double CostBasisFraction;

		public string Symbol = "";
		public double PPS;
		public double CostBasis;
		public double MarketValue;
	}
}
