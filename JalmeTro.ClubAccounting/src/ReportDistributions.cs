/*
 * Builds the data for a report of per-member distribution allocations over a date range.
 * CalculateReport reads every allocation row in the range and merges rows that share a transaction
 * and member into one CDistribution. A second pass sums the report-wide MTCG total and gathers
 * each member's basis adjustment into a CYEAdj, and a third pass dates each such adjustment with
 * the member's latest withdrawal in the range. The merged records end in DistributionList, sorted
 * by last and then first name, with names taken from the member list loaded at construction.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public class ReportDistributions : Report
	{
		/// <summary>
		/// Working map from a "transaction X member" string key to its CDistribution;
		/// CalculateReport empties it once the values are copied to DistributionList.
		/// </summary>
		public Hashtable hshDistributions;
		/// <summary>
		/// Maps a member id to that member's CYEAdj; filled only for members whose records carry a
		/// non-zero basis adjustment.
		/// </summary>
		public Hashtable YEAdj;
		/// <summary>
		/// Every member of the club, loaded once here and scanned linearly by getMemberName.
		/// </summary>
		public ArrayList Members;
		public ArrayList DistYears;
		/// <summary>
		/// Final CDistribution records, filled and sorted at the end of CalculateReport.
		/// </summary>
		public ArrayList DistributionList;
		public double totalMTCG;	//total MTCG distribution for the period of the report, no matter member amounts, used to calculate % of PG amounts
		public bool WDPresent = false;

		public ReportDistributions(Club club) : base(club)
		{
			this.club = club;
			hshDistributions = new Hashtable();
			YEAdj = new Hashtable();
			Members = club.loadAllMembers();
			DistYears = Distributions.GetDistributionYears(club);
			DistributionList = new ArrayList();
			totalMTCG = 0;
			WDPresent = false;		//indicates if any withdrawals were present in the report, the report needs to know this to fill in the totals area on the worksheet properly
		}

        public bool CalculateReport(DateTime StartDate, DateTime EndDate)
        {
            return CalculateReport(StartDate, EndDate, null);
        }

        /// <summary>
        /// Works over the range with the start exclusive and the end inclusive, and reports
        /// progress in steps: 0.02 and 0.03 up front, up to 0.2, 0.15 and 0.15 for the three passes
        /// and 0.05 to finish, 0.6 in all; with a null handler nothing is reported.
        /// </summary>
        public bool CalculateReport(DateTime StartDate, DateTime EndDate, IProgressHandler progressForm)
        {
            bool hasProgressForm = (progressForm != null);

            if (hasProgressForm)
            {
                progressForm.Progress(0.02, "Retrieving allocation data ...");
            }

            // One row per distribution-to-member entry, joined to its transaction for the
            // transaction type and to the member's unit ledger row for the same transaction for
            // the units; only unit ledger rows of type 0 pass the filter.
            IDbCommand cmd = club.DB.Cmd
            (
                " select cdm_member as MemberId, cdm_type as Type," +
                "        cdm_transaction as TransactionId, cdm_date as DateStamp," +
                "        cdm_amount as Amount, cul_units as Units, ctx_type as TransactionType" +
                "   from " + club.DB.Prefix + "ICA_UNIT_LEDGER as UL" +
                "  right join ("+club.DB.Prefix + "ICA_TRANSACTION as T" +
                " inner join " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER as DM" +
                "         on (T.ctx_id = DM.cdm_transaction)" +
                "        and (T.ctx_date = DM.cdm_date)" +
                "        and (T.ctx_club = DM.cdm_club)" +
                ")" +
                "         on (UL.cul_member      = DM.cdm_member)" +
                "        and (UL.cul_transaction = DM.cdm_transaction)" +
                "        and (UL.cul_club        = DM.cdm_club)" +
                "  where cdm_club  = @club" +
                "    and cul_type  = 0" +
                "    and cdm_date  > @start_date" +
                "    and cdm_date <= @end_date"
            );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            if (hasProgressForm)
            {
                progressForm.Progress(0.03, "Processing allocation data ...");
            }

            //information for progress dialog

            double progressToMake = 0.2;
            // Paces the first pass: every third row reports a 0.005 step until the 0.2 budget is
            // spent, which takes 40 steps or 120 rows; after that rows only update the text.
            int dialogCounter = 0;

            //actually processing the data

            IDataReader reader = cmd.ExecuteReader();
            try
            {
                int colMemberId = reader.GetOrdinal("MemberId"),
                    colType = reader.GetOrdinal("Type"),
                    colTransactionId = reader.GetOrdinal("TransactionId"),
                    colDateStamp = reader.GetOrdinal("DateStamp"),
                    colAmount = reader.GetOrdinal("Amount"),
                    colUnits = reader.GetOrdinal("Units"),
                    colTransactionType = reader.GetOrdinal("TransactionType");

                while (reader.Read())
                {
                    //Get column data

                    double amount = (double)reader.GetDecimal(colAmount);
                    // Amount and units come back as decimals and are converted to double; the two
                    // type columns are read as single bytes.
                    double units = (double)reader.GetDecimal(colUnits);
                    int type = reader.GetByte(colType);
                    int transaction = reader.GetInt32(colTransactionId);
                    int trnType = reader.GetByte(colTransactionType);
                    int member = reader.GetInt32(colMemberId);
                    DateTime date = reader.GetDateTime(colDateStamp);

                    // Identifies one member's share of one transaction; transaction 15 and member
                    // 7 give "15X7", so every row for that pair, one per distribution type, lands
                    // in the same record.
                    string transMemKey = transaction + "X" + member;

                    //Note whether any withdrawals are part of the report

                    if ((trnType == TAccount.WITHDRAWAL) || (trnType == TAccount.WITHDRAWAL_VALUE))
                        WDPresent = true;

                    //Get appropriate CDistrbution and add amount to it

                    CDistribution distRecord = new CDistribution();
                    // Only the first row for a key fills units, transaction, type, date and names;
                    // later rows for that key just add their amounts.
                    if (hshDistributions.ContainsKey(transMemKey))
                    {
                        distRecord = (CDistribution)hshDistributions[transMemKey];
                    }
                    else
                    {
                        distRecord.Units = units;
                        distRecord.Transaction = transaction;
                        distRecord.TransactionType = trnType;
                        // A January 1 date is moved back one day below, so it is stored as
                        // December 31 of the year before; no other day is moved.
                        distRecord.DateStamp = date;

                        //the report object has been implemented such that year-end adjustments are reported prior to any monthly distributions.  This requires that year-end adjustments (dated on January 1) be recored w/ the report as falling
                        //on the last day of the year, this prevents their display in the year adjustment row
                        if ((distRecord.DateStamp.Month == 1) && (distRecord.DateStamp.Day == 1))
                            distRecord.DateStamp = distRecord.DateStamp.AddDays(-1);

                        distRecord.Member = member;
                        distRecord.FirstName = getMemberName(distRecord.Member, false);
                        distRecord.LastName = getMemberName(distRecord.Member, true);
                    }

                    // Adds this row's amount under its distribution type, so two rows of the same
                    // type for one key are summed.
                    distRecord.addDistAmount(type, amount);

                    hshDistributions[transMemKey] = distRecord;

                    //Progress

                    if (hasProgressForm)
                    {
                        dialogCounter++;
                        if ((progressToMake > 0) && ((dialogCounter % 3) == 0))
                        {
                            progressForm.Progress(0.005, dialogCounter + " transactions processed ...");
                            progressToMake -= 0.005;
                        }
                        else if ((dialogCounter % 3) == 0)
                        {
                            progressForm.Progress(0, dialogCounter + " transactions processed ...");
                        }
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
            // Hands over the budget the every-third-row steps did not use, so the first pass
            // accounts for its full 0.2; with 30 rows, 10 steps use 0.05 and 0.15 is reported
            // here.
            if (hasProgressForm && (progressToMake > 0))
            {
                progressForm.Progress(progressToMake);
            }

            //Now we have all transactions with member credit categories

            //for each member, find the year-end pg adjustment amount

            progressToMake = 0.15;
            dialogCounter = 0;

            // Second pass over the merged records: each adds its MTCG amount to totalMTCG, and one
            // with a basis adjustment adds that amount to its member's CYEAdj, created on first
            // need.
            foreach (CDistribution dist in hshDistributions.Values)
            {
                totalMTCG += dist.getDistAmount(TAccount.DIST_US_MTCG);     //add up sum of total MTCG distributions

                if (dist.getDistAmount(TAccount.DIST_BASIS_ADJ) != 0)
                {
                    CYEAdj yeBasisData;
                    if (YEAdj.ContainsKey(dist.Member))
                    {
                        yeBasisData = (CYEAdj)YEAdj[dist.Member];
                    }
                    else
                    {
                        yeBasisData = new CYEAdj();
                    }

                    yeBasisData.Gain += dist.getDistAmount(TAccount.DIST_BASIS_ADJ);

                    yeBasisData.FirstName = getMemberName(dist.Member, false);
                    yeBasisData.LastName = getMemberName(dist.Member, true);

                    YEAdj[dist.Member] = yeBasisData;
                }

                // Same pacing as the first pass, against a 0.15 budget.
                if (hasProgressForm)
                {
                    dialogCounter++;
                    if ((progressToMake > 0) && ((dialogCounter % 3) == 0))
                    {
                        progressForm.Progress(0.005, "Year-end adjustments: " + dialogCounter + " members processed ...");
                        progressToMake -= 0.005;
                    }
                    else if ((dialogCounter % 3) == 0)
                    {
                        progressForm.Progress(0, "Year-end adjustments: " + dialogCounter + " members processed ...");
                    }
                }
            }

            if (hasProgressForm && (progressToMake > 0))
            {
                progressForm.Progress(progressToMake, "Year-end adjustments: finished ...");
            }

            // for each member with a year-end adjustment, get last withdrawal date

            progressToMake = 0.15;
            dialogCounter = 0;

            //must get the withdrawal date for the withdrawals because the year end distributions for a withdrawal would otherwise show the withdrawal date as 12/31 when it really should be the withdrawal transaction date datestamp
            foreach (int member in YEAdj.Keys)
            {
                // One query per member with a year-end adjustment, over the same date window as
                // the main query; the withdrawal type numbers are placed in the SQL text and the
                // other values passed as parameters.
                cmd = club.DB.Cmd(
                        " select max(cul_date) as MaxDate " +
                        "   from " + club.DB.Prefix + "ICA_UNIT_LEDGER UL " +
                        "  inner join " + club.DB.Prefix + "ICA_TRANSACTION T" +
                        "     on UL.cul_club = T.ctx_club" +
                        "    and UL.cul_transaction = T.ctx_id" +
                        "  where cul_club   = @club" +
                        "    and cul_date   > @start_date" +
                        "    and cul_date  <= @end_date" +
                        "    and cul_member = @member" +
                        "    and ctx_type  IN (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ")");
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@start_date", StartDate);
                club.DB.Param(cmd, "@end_date", EndDate);
                club.DB.Param(cmd, "@member", member);

                //Get the member's latest withdrawal date and store with data in YEAdj

                IDataReader dr = cmd.ExecuteReader();
                try
                {
                    int colMaxDate = dr.GetOrdinal("MaxDate");
                    if (dr.Read())
                    {
                        // MAX over no matching rows still returns one row holding NULL, so a
                        // member with no withdrawal in the range keeps the CYEAdj default date,
                        // the time that object was created.
                        if (!dr.IsDBNull(colMaxDate))
                        {
                            CYEAdj cyeAdj = (CYEAdj)YEAdj[member];
                            cyeAdj.Date = dr.GetDateTime(colMaxDate);
                        }
                    }
                }
                finally
                {
                    if (dr != null)
                    {
                        dr.Dispose();
                    }
                }

                if (hasProgressForm)
                {
                    dialogCounter++;
                    if ((progressToMake > 0) && ((dialogCounter % 3) == 0))
                    {
                        progressForm.Progress(0.005, "Adjusting for withdrawals: " + dialogCounter + " members processed ...");
                        progressToMake -= 0.005;
                    }
                    else if ((dialogCounter % 3) == 0)
                    {
                        progressForm.Progress(0, "Adjusting for withdrawals: " + dialogCounter + " members processed ...");
                    }
                }
            }

            if (hasProgressForm && (progressToMake > 0))
            {
                progressForm.Progress(progressToMake, "Adjusting for withdrawals: finished ...");
            }

            //put all distributions into list instead of hastable
            if (hasProgressForm)
            {
                progressForm.Progress(0.05, "Finalizing data retrieval...");
            }

            // Moves the merged records into DistributionList and clears the working table; the
            // sort then uses CDistribution.CompareTo.
            foreach (CDistribution dist in hshDistributions.Values)
            {
                DistributionList.Add(dist);
            }
            hshDistributions.Clear();
            DistributionList.Sort();

            // Returns true whenever it finishes; a database error propagates as an exception, with
            // the open reader disposed by its finally block.
            return (true);
        }

		/// <summary>
		/// Finds the member by id in Members and returns either the last name alone or the first
		/// name followed by a space and the middle initial.
		/// </summary>
		private string getMemberName(int id, bool is_last_name)
		{
			for(int i=0; i<Members.Count; i++)
			{
				Member m = (Member)Members[i];
				
				if(m.ID == id)
				{
					if(is_last_name)
						return m.LastName;
					else
						return (m.FirstName + " " + m.Initial);
				}
			}
			// An id not found in Members yields an empty name, which sorts ahead of named records.
			return "";
		}

		//helper classes
		
		public class CDistribution : IComparable
		{
			/// <summary>
			/// One member's allocation from one transaction: the header fields come from the first
			/// row seen, while dist holds a running sum per distribution type.
			/// </summary>
			public int Transaction, 
				TransactionType,
				Member;
			/// <summary>
			/// Maps an int distribution type to a boxed double total.
			/// </summary>
			public Hashtable dist = new Hashtable();
			public double Units;
			public DateTime DateStamp;
			public string FirstName,
				LastName;
			
			public CDistribution()
			{
			
			}

			/// <summary>
			/// A missing type starts from 0, so the first call stores Amount, and a call with 5
			/// after one with 10 stores 15.
			/// </summary>
			public void addDistAmount(int DistType, double Amount)
			{
				double amt = 0;
				if(dist.ContainsKey(DistType))
					amt = (double)dist[DistType];
				dist[DistType] = (amt + Amount);
			}

			/// <summary>
			/// Types never added read as 0 rather than failing.
			/// </summary>
			public double getDistAmount(int DistType)
			{
				if(dist.ContainsKey(DistType))
					return (double)dist[DistType];
				return 0;
			}

			/// <summary>
			/// Orders by last name, then by first name when last names are equal, using the
			/// string's culture-aware CompareTo; any other object type throws ArgumentException.
			/// </summary>
			public int CompareTo(object obj)
			{
				if(obj is CDistribution)
				{
					CDistribution c1 = this;
					CDistribution c2 = (CDistribution)obj;

					if(!c2.LastName.Equals(c1.LastName))
						return c1.LastName.CompareTo(c2.LastName);
					else
						return c1.FirstName.CompareTo(c2.FirstName);
				}
				throw new ArgumentException("object is not a CDistribution");
			}
		}   //end inner class

		/// <summary>
		/// Per-member year-end basis adjustment: Gain sums the member's basis adjustment amounts
		/// across records, and Date holds the latest withdrawal date when one exists.
		/// </summary>
		public class CYEAdj
		{
			public double Gain;
			public string FirstName = "", LastName = "";
			/// <summary>
			/// Set to the creation time and replaced only when a withdrawal date is found.
			/// </summary>
			public DateTime Date = DateTime.Now;
			
			public CYEAdj()
			{
			}
		}   //end inner class
	}   //end ReportDistribution class
}   //end namespace
