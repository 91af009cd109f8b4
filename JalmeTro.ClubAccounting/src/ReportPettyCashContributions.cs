using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{

	/// <summary>
	/// Report of Petty Cash contributions over time
	/// Result contains a list of ReportPettyCashContributions.CEntry
	///  <p>Hashtable hshAmount contains totals for each member. The key is 
	/// the MemberID and the value is the amount.</p>
	/// </summary>
	public class ReportPettyCashContributions: Report
	{
		/// <summary>
		/// Result contains a list of ReportPettyCashContributions.CEntry
		/// </summary>
		public ArrayList Result;
		/// <summary>
		/// Contains totals for each member. The key is the MemberID and the value is the amount.
		/// </summary>
		public Hashtable hshAmount;

		private ArrayList arrAllMembers;

		public ReportPettyCashContributions(Club club) : base(club)
		{
			this.club = club;
			// Created only once. Calling CalculateReport again appends to Result and adds to the
			// existing totals.
			Result = new ArrayList();
			hshAmount = new Hashtable();
		}

		public bool CalculateReport(DateTime StartDate,DateTime EndDate)
		{
			return CalculateReport(StartDate,EndDate,null);
		}

		public bool CalculateReport(DateTime StartDate,DateTime EndDate,IProgressHandler progressForm)
		{
			bool bProgressDialog = (progressForm != null);

			if (bProgressDialog)
				progressForm.Progress(0.05,"Retrieving transactions ...");

			// All members are loaded without a date, so names resolve regardless of when the
			// deposit was made.
			arrAllMembers = club.loadAllMembers();

			IDbCommand myCmd = club.DB.Cmd(
				  " SELECT CL.ccl_transaction as ctx_id, "
				+ "        CL.ccl_date as ctx_date, "
				+ "        PCD.cpc_amount as ccl_amount, "
				+ "        PCD.cpc_member as cul_member "
                + " FROM  " + club.DB.Prefix + "ICA_CASH_LEDGER CL INNER JOIN "
                + "       " + club.DB.Prefix + "ICA_PETTY_CASH_DEPOSIT PCD ON CL.ccl_club = PCD.cpc_club AND CL.ccl_transaction = PCD.cpc_transaction "
				+ "  where CL.ccl_club = @club "
				+ "    and CL.ccl_date >= @start_date "
				+ "    and CL.ccl_date <= @end_date "
				);

			club.DB.Param(myCmd,"@club",club.ID);
			club.DB.Param(myCmd,"@start_date",StartDate);
			club.DB.Param(myCmd,"@end_date",EndDate);

			// Progress budget of 0.5 at 0.005 per row, which runs out after 100 rows. The
			// remainder is added after the loop.
			double dblProgressCountdown = 0.5;
			int ct = 0;

			using (IDataReader record = myCmd.ExecuteReader())
			{
				while(record.Read())
				{
					CEntry e = new CEntry();
					// Unboxes through decimal, so a NULL amount or member throws instead of
					// reading as zero.
					e.Amount = (double) (decimal) record["ccl_amount"];
					e.DateStamp = (DateTime) record["ctx_date"];
					e.MemberID = (int) record["cul_member"];
					e.MemberName = getMemberName(e.MemberID);
                    // A Hashtable returns null for a missing key, which starts a new total. For
                    // example, deposits of 20.00 and 15.00 by one member give 35.00.
                    if (hshAmount[e.MemberID] != null)
                        hshAmount[e.MemberID] = (double)hshAmount[e.MemberID] + e.Amount;
					else
						hshAmount[e.MemberID] = e.Amount;

					Result.Add(e);

					if (bProgressDialog)
					{
						ct++;
						if (dblProgressCountdown > 0)
						{
							progressForm.Progress(0.005,ct.ToString() + " transactions processed ...");
							dblProgressCountdown -= 0.005;
						}
						else
							progressForm.Progress(0,ct.ToString() + " transactions processed ...");
					}
				}
			}

			if (bProgressDialog && (dblProgressCountdown > 0))
				progressForm.Progress(dblProgressCountdown);

			return true;
		}


		public string getMemberName(int MemberID)
		{
			foreach(Member m in arrAllMembers)
				if (m.ID==MemberID)
					return m.Name;
			// An ID not in the loaded list gets a placeholder name such as "Member 42".
			return "Member "  + MemberID;
		}

		/// <summary>
		/// Entry class. 
		/// Public fields: DateStamp, MemberID, MemberIndex, MemberName, Amount
		/// </summary>
		public class CEntry
		{
			/// <summary>
			/// Date stamp
			/// </summary>
			public DateTime DateStamp;
			/// <summary>
			/// amount of the deposit
			/// </summary>
			public double Amount;
			/// <summary>
			/// Member ID
			/// </summary>
			public int	MemberID;
			/// <summary>
			/// The index for sort.
			/// </summary>
			public int MemberIndex;
			/// <summary>
			/// Member name
			/// </summary>
			public string MemberName = "";
			
			/// <summary>
			/// Instanciation
			/// </summary>
			/// <param name="DateStamp">Date stamp</param>
			/// <param name="MemberID">Member ID</param>
			/// <param name="Amount">amount</param>
			/// <param name="MemberName">Member name</param>
			public CEntry(DateTime DateStamp,int MemberID,double Amount,string MemberName)
			{
				this.MemberID = MemberID;
				this.DateStamp = DateStamp;
				this.MemberName = MemberName;
				this.Amount = Amount;				
			}
            public CEntry()
			{
			}

		}


	}
}
