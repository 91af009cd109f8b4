using System;
using System.Collections;

namespace JalmeTro.ClubAccounting
{

	/// <summary>
	/// Security performance report: Performance of a security over time
	///  <p>This report creates a list of ReportSecurityPerformance.CEntry objects, each representing the cost basis and
	/// market value on a given date.  This is suitable as raw data for a security performance
	/// chart, because it exposes the club's cost basis on these dates.</p>
	/// </summary>
	public class ReportSecurityPerformance: Report
	{
		/// <summary>
		/// Table of security performance data
		/// </summary>
		public ArrayList Values = new ArrayList();

		private int			ClubID;

		public ReportSecurityPerformance(Club club) : base(club)
		{
			this.club = club;
			ClubID = club.ID;
		}

		public ReportSecurityPerformance(int ClubID) : base(null)
		{
			this.club = null;
			this.ClubID = ClubID;
		}

		/// <summary>
		/// Query the database for daily securities market value and cost basis
		/// Do this by enumerating all valuation dates in the report interval, 
		/// then calculating the position for each date.  We must do it this way because
		/// the last trade, which also establishes the cost basis, could have occurred
		/// at any time in the past.  So, we need to take the value as of each valuation date,
		/// and then total the cost basis up to that valuation date.
		/// </summary>
		/// <param name="SecurityID">Security for which report is needed</param>
		/// <param name="StartDate">Start date (inclusive)</param>
		/// <param name="EndDate">End date (inclusive)</param>
		/// <returns>Always true</returns>
		public bool Calculate(int SecurityID,DateTime StartDate,DateTime EndDate)
		{
			return Calculate(SecurityID,StartDate,EndDate,null);
		}

		/// <summary>
		/// Query the database for daily securities market value and cost basis
		/// Do this by enumerating all valuation dates in the report interval, 
		/// then calculating the position for each date.  We must do it this way because
		/// the last trade, which also establishes the cost basis, could have occurred
		/// at any time in the past.  So, we need to take the value as of each valuation date,
		/// and then total the cost basis up to that valuation date.
		/// </summary>
		/// <param name="SecurityID">Security for which report is needed</param>
		/// <param name="StartDate">Start date (inclusive)</param>
		/// <param name="EndDate">End date (inclusive)</param>
		/// <param name="progressForm">Progress dialog.  If null, no dialog.</param>		
		/// <returns>Always true</returns>
		public bool Calculate(int SecurityID,DateTime StartDate,DateTime EndDate,IProgressHandler progressForm)
		{
			bool bProgressDialog = (progressForm != null);

			if (bProgressDialog)
				progressForm.Progress(0.05,"Retrieving valuation dates ...");

			// First query all of the valuation dates inside the report interval.
			ArrayList arrValDates = ValuationDate.GetValuationDates(this.club);			
			
			// Strip out dates outside range
			for (int i = arrValDates.Count - 1;i >= 0;--i)
			{
				DateTime dtVal = (DateTime) arrValDates[i];
				// Both bounds are inclusive. The loop runs backward so that RemoveAt does not
				// shift entries that have not been checked yet.
				if (dtVal > EndDate || dtVal < StartDate)
					arrValDates.RemoveAt(i);
			}

			System.Data.IDbCommand Security_AfterCmd;
			System.Data.IDbCommand Security_PriceCmd;

			// Progress budget of 0.65, spent at 0.005 per valuation date, so it runs out after 130
			// dates. Past that, only the label changes.
			double dblProgressCountdown = 0.65;

			int RowCount = 0;

			// For each valuation date, query the total outstanding cost basis
			// and number of shares at that date.  Then use the latest valued price 
			// for each security as of the valuation date to determine the market value.  This
			// presumes that the mark-to-market securities valuation process is run at least daily.
			foreach(DateTime valdate in arrValDates)
			{
				if (bProgressDialog)
				{
					RowCount ++;
					if (dblProgressCountdown > 0)
					{
						progressForm.Progress(0.005,"Retrieving historical values (valuation " + RowCount.ToString() + " of " + arrValDates.Count.ToString());
						dblProgressCountdown -= 0.005;
					}
					else
						progressForm.Progress(0,"Retrieving historical values (valuation " + RowCount.ToString() + " of " + arrValDates.Count.ToString());
				}

				// Query total shareamount and cost basis (see option elsewhere where we can pull an arbitrary # of securities
				// using the "IN" clause.  Not worried now, though, because doing individual securities).
				Security_AfterCmd = this.club.DB.Cmd(
					  "select sum(csl_shares) as Shares, "
					+ "       sum(csl_cost_basis) as CostBasis  "
					+ "  from " + this.club.DB.Prefix + "ICA_Security_Ledger  "
					+ " where csl_club     = @club "
					+ "   and csl_security = @security "
					+ "   and csl_date     <= @val_date "
					);

				this.club.DB.Param(Security_AfterCmd,"@club",this.ClubID);
				this.club.DB.Param(Security_AfterCmd,"@security",SecurityID);
				this.club.DB.Param(Security_AfterCmd,"@val_date",valdate);

				// These stay zero when no ledger rows exist on or before the date, since SUM then
				// returns NULL.
				double SecurityShares = 0;
				double SecurityCostBasis = 0;

				using (System.Data.IDataReader record = Security_AfterCmd.ExecuteReader())
				{				
					int shares = record.GetOrdinal("Shares");
					int cost_basis = record.GetOrdinal("CostBasis");

					if (record.Read())
					{
						// Columns are read as decimal and converted to double.
						SecurityShares = record.IsDBNull(shares) ? 0 : (double) record.GetDecimal(shares);
						SecurityCostBasis = record.IsDBNull(cost_basis) ? 0 : (double) record.GetDecimal(cost_basis);
					}
				}

				// Now query the most recent share price as of this date and figure out the actual market value.

				Security_PriceCmd = this.club.DB.Cmd(
					  "select top 1 csv_value as Price "
					+ "   from " + this.club.DB.Prefix + "ICA_Security_Valuation "
					+ "   where csv_club     = @club "
					+ "     and csv_security = @security "
					+ "     and csv_date     <= @val_date "
					+ "  order by csv_club desc, csv_security desc, csv_date desc "
					);

				this.club.DB.Param(Security_PriceCmd,"@club",this.ClubID);
				this.club.DB.Param(Security_PriceCmd,"@security",SecurityID);
				this.club.DB.Param(Security_PriceCmd,"@val_date",valdate);

				// Ordering by date descending with TOP 1 gives the latest price on or before
				// valdate, because club and security are fixed by the filter. With no valuation,
				// Price stays 0 and market value is 0 even if shares are held.
				double Price = 0;

				using (System.Data.IDataReader record = Security_PriceCmd.ExecuteReader())
				{
					int price = record.GetOrdinal("Price");

					if (record.Read())
						Price = record.IsDBNull(price) ? 0 : (double) record.GetDecimal(price);
				}

				// and make the entry

				this.Values.Add(
					new CEntry(
						SecurityShares * Price,
						SecurityCostBasis,
						valdate
						)
					);
			}

			// Adds the unspent budget so the total still advances by 0.65. For example, 40 dates
			// use 0.20, and 0.45 is added here.
			if (bProgressDialog && (dblProgressCountdown > 0))
				progressForm.Progress(dblProgressCountdown);

			return true;
		}
		/// <summary>
		/// Entry class.
		/// Public fields: MarketValue, CostBasis and Date
		/// </summary>
		public class CEntry
		{
			/// <summary>
			/// Market value of the security holding on this date
			/// </summary>
			public double MarketValue = 0;

			/// <summary>
			/// Cost basis of the security holding on this date
			/// </summary>
			public double CostBasis = 0;

			/// <summary>
			/// Date of this entry
			/// </summary>
			public DateTime Date = DateTime.Now;

			/// <summary>
			/// Instanciation
			/// </summary>
			/// <param name="MarketValue">Market value of securities on this date</param>
			/// <param name="CostBasis">Cost basis of securities on this date</param>
			/// <param name="Date">Valuation date of this entry</param>
			public CEntry(double MarketValue,double CostBasis,DateTime Date)
			{
				// MarketValue is shares times price, e.g. 100 shares × 12.50 = 1250.00.
				this.MarketValue = MarketValue;
				this.CostBasis = CostBasis;
				this.Date = Date;
			}
		}
	}
}
