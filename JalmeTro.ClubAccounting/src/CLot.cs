/*
 * Plain holder for one security holding record: shares, prices, several basis figures, dates and
 * display text, all public fields with zero, empty or construction-time defaults.
 */
using System;
using JalmeTro.Data;
using System.Data.SqlClient;

namespace JalmeTro.ClubAccounting
{
	public class CLot
	{
		public int ID = 0;
		public double Shares = 0;
		public int SecurityID = 0;
		public double Price = 0;
		public double CostBasis = 0;
		public double PresaleShares = 0;
		public double SaleBasis = 0;
		public double MemberBasis = 0;
		public DateTime Date = DateTime.Now;
		public DateTime DatePurchased = DateTime.Now;
		public string Symbol = "";
		public string Name = "";
		public double MaxAdjustment = 0;
		public double SharesToSell = 0;
	}
}
