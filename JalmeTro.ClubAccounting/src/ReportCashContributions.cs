/*
 * Totals each selected member's cash contributions by date from the club's transaction ledgers,
 * for a chosen date range. CalculateReport runs one joined query over the transaction, cash,
 * security and unit ledgers, turns each unit-ledger row into a signed amount, and feeds it to the
 * nested CContributions store. It also marks in HasTrans each member that has at least one counted
 * row. Callers then read results through getDates and getContribution. Nothing clears these
 * fields, so a second CalculateReport call on the same instance adds to the earlier totals.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public class ReportCashContributions : Report
    {

        /// <summary>
        /// Keyed by date and then by member id; filled only by CalculateReport.
        /// </summary>
        public CContributions Contributions = new CContributions();
        /// <summary>
        /// Maps a member id to 1 once that member has a counted row; a member with no counted rows
        /// in the range has no key.
        /// </summary>
        public Hashtable HasTrans = new Hashtable();


        public ReportCashContributions(Club club) : base( club )
        {
            this.club = club;
        }

        public bool CalculateReport(int[] member_id, DateTime StartDate, DateTime EndDate)
        {
            // Same as the four-argument overload with no progress reporting.
            return this.CalculateReport(member_id, StartDate, EndDate, null);
        }

        public bool CalculateReport(int[] member_id, DateTime StartDate, DateTime EndDate, IProgressHandler progressForm)
        {
            bool show_progress=(progressForm!=null);

            // Builds the id list for the SQL IN clause, for example {3, 7, 12} becomes "3,7,12".
            string sMembers = "";
            foreach (int i in member_id) 
            {
               if(sMembers.Equals("")) {
                  sMembers += i;
               } else {
                  sMembers += "," + i;
               }
            }

            DataSource DB = club.DB;
            // The security ledger is summed per unit-ledger row, so a withdrawal paid in several
            // securities yields one row with their total sale basis in WDStock. The inner join
            // keeps only transactions that have a unit-ledger row.
            IDbCommand cmd = DB.Cmd("select cul_transaction as \"Transaction\", " +
                                    "       cul_date        as DateStamp, " +
                                    "       ctx_type        as Type, " +
                                    "       cul_type        as SubType, " +
                                    "       cul_cost_basis  as CostBasis, " +
                                    "       cul_units       as Units, " +
                                    "       cul_member      as Member, " +
                                    "       ccl_amount      as PCCash, " +
                                    "       sum(csl_sale_basis) as WDStock " +
                                    "FROM ((" + club.DB.Prefix + "ICA_TRANSACTION AS T " +
                                    "LEFT JOIN " + club.DB.Prefix + "ICA_CASH_LEDGER AS CL " +
                                    "   ON T.ctx_id = CL.ccl_transaction " +
                                    "  AND T.ctx_date = CL.ccl_date " +
                                    "  AND T.ctx_club = CL.ccl_club)  " +
                                    "LEFT JOIN " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL " +
                                    "   ON T.ctx_id = SL.csl_transaction " +
                                    "  AND T.ctx_date = SL.csl_date " +
                                    "  AND T.ctx_club = SL.csl_club)  " +
                                    "INNER JOIN " + club.DB.Prefix + "ICA_UNIT_LEDGER AS UL " +
                                    "   ON T.ctx_id = UL.cul_transaction " +
                                    "  AND T.ctx_date = UL.cul_date " +
                                    "  AND T.ctx_club = UL.cul_club " +
                                    "where cul_club = @club         " + 
                                    "  and cul_date >= @start_date " + 
                                    "  and cul_date <= @end_date   " +
                                    "  and cul_member in (" + sMembers + ") " +
                                    "group by cul_transaction, cul_date, ctx_type, cul_type, " +
                                    "          cul_cost_basis, cul_units, cul_member, " +
                                    "          ccl_amount " +
                                    "order by cul_date, cul_transaction ");
            DB.Param(cmd, "@club", club.ID);
            DB.Param(cmd, "@start_date", StartDate);
            DB.Param(cmd, "@end_date", EndDate);
            if(show_progress) progressForm.Progress(0.05, "Retrieving transactions; please be patient ...");

            // Out of the 0.4 budget, 0.005 is handed to the progress bar every 10 records, so it
            // is used up after 800 records.
            double total=0.4;  // amount of progress bar remaining
            int count=0;    // number of records processed
            using (IDataReader reader = cmd.ExecuteReader())
            {
                int type = reader.GetOrdinal("Type");
                int subtype = reader.GetOrdinal("SubType");
                int date = reader.GetOrdinal("DateStamp");
                int cost = reader.GetOrdinal("CostBasis");
                int units = reader.GetOrdinal("Units");
                int memberId = reader.GetOrdinal("Member");
                int wdStock = reader.GetOrdinal("WDStock");
                int wdCash = reader.GetOrdinal("PCCash");

                while(reader.Read())
                {
                    byte curType = reader.GetByte(type);
                    byte curSub  = reader.GetByte(subtype);
                    DateTime curDate = reader.GetDateTime(date);
                    int curMemID = reader.GetInt32(memberId);
                    double curCost = (double)reader.GetDecimal(cost);

                    if(curType == TAccount.WITHDRAWAL ||
                        curType == TAccount.WITHDRAWAL_PAYMENT)
                    {
                        // A missing cash or security ledger row comes back as NULL from the left
                        // joins and counts as 0.
                        double cashPart = (reader.IsDBNull(wdCash) ? 0 : (double)reader.GetDecimal(wdCash));
                        double stockPart = (reader.IsDBNull(wdStock) ? 0 : (double)reader.GetDecimal(wdStock));
                        // This works out to cashPart minus stockPart; for example, cash 40 and
                        // stock 100 give -(-40 + 100) = -60.
                        curCost = - (-cashPart + stockPart);
                    }
                    else if(curType == TAccount.WITHDRAWAL_VALUE)
                    {
                        curCost = 0;
                    }

                    // A row is skipped if its type is POST_EARNINGS or its subtype is 1; either
                    // condition alone is enough.
                    if(curType != TAccount.POST_EARNINGS && curSub != 1)
                    {
                        Contributions.addContribution(curDate, curMemID, curCost);
                        HasTrans[curMemID] = 1;
                    }
                    if(show_progress) 
                    {
                       count++;
                       if(total>0 && count%10==0) {
                          progressForm.Progress(0.005,count+" transactions processed ...");
                          total -= 0.005;
                       }
                       else if(count%10==0) {
                          progressForm.Progress(0,count+" transactions processed ...");
                       }
                    }
                }
            }
            // Hands over whatever budget is left, so the bar ends at the same point however many
            // records were read.
            if(show_progress) progressForm.Progress(total);
            return true;
        }


        /// <summary>
        /// Two-level table from date to member id to the summed amount. Dates are compared as full
        /// DateTime values, so two times on the same day are separate keys.
        /// </summary>
        public class CContributions
        {
            private Hashtable Contributions;
            
            public CContributions()
            {
                Contributions = new Hashtable();
            }

            public void addContribution(DateTime Date, int MemberID, double Amount)
            {
                Hashtable HDate;
                if(!Contributions.ContainsKey(Date))
                    HDate = new Hashtable();
                else
                    HDate = (Hashtable)Contributions[Date];

                double prevAmount = 0;
                if(HDate.ContainsKey(MemberID))
                    prevAmount = (double)HDate[MemberID];
                // Repeated entries for the same date and member add together; for example, 50 and
                // then -20 store 30.
                HDate[MemberID] = Amount + prevAmount;
                // Needed when the date is new, because the inner table was only created locally.
                Contributions[Date] = HDate;
            }

            public double getContribution(DateTime Date, int MemberID)
            {
                Hashtable HDate;
                // A missing date or member gives 0. The temporary empty table is not stored, so a
                // read never adds a date.
                if(!Contributions.ContainsKey(Date))
                    HDate = new Hashtable();
                else
                    HDate = (Hashtable)Contributions[Date];

                double val = 0;
                if(HDate.ContainsKey(MemberID))
                    val = (double)HDate[MemberID];
                return val;
            }

            public ArrayList getDates()
            {
                ArrayList Dates = new ArrayList();
                foreach(DateTime date in Contributions.Keys)
                    Dates.Add(date);
                // Ascending order, unlike ValuationDate.GetValuationDates.
                Dates.Sort();
                return Dates;
            }
        }
    }
}
