/*
 * Reads and writes a club's official valuation dates in ica_club_valuation. GetValuationDates
 * lists them newest first, and MostRecent moves a date back to the nearest official valuation on
 * or before it. CreateValuation replaces any valuation on a date within one transaction: it writes
 * the club row and a price row for each priced security, then updates the unit ledger. The class
 * has only static members and cannot be instantiated.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public sealed class ValuationDate
    {
        private ValuationDate() {}

        // return a sorted list of valuation dates in descending order
        public static ArrayList GetValuationDates(Club club) 
		{
            int club_id = club.ID;
            IDbCommand cmd = null;
            IDataReader reader = null;
            ArrayList valuation_dates = new ArrayList();

            cmd = club.DB.Cmd("   select ccv_date "+
			                  "     from "+club.DB.Prefix+"ica_club_valuation "+
							  "    where ccv_club=@club and "+
							  "	       ccv_is_official<>0 "+
							  " order by ccv_date desc "+
							  "    ");
            club.DB.Param(cmd, "@club", club_id);
            // The reader is closed explicitly after the loop rather than through a using block.
            reader = cmd.ExecuteReader();
            int date = reader.GetOrdinal("ccv_date");
            while(reader.Read()) 
			{
                DateTime cur_valuation_date = reader.GetDateTime(date);
                valuation_dates.Add(cur_valuation_date);
            }
            reader.Close();

            return valuation_dates;

        } // end of GetValuationDates()


        // the given date is not a valuation date, replace it with the most recent
		//	valuation date on or before it
        public static bool MostRecent(Club club, ref DateTime date) 
		{
            int club_id = club.ID;
            bool result = false;
            // The <= comparison means a date that is already a valuation date maps to itself. For
            // example, with valuations on Jan 31 and Feb 28, a date of Mar 15 becomes Feb 28.
            IDbCommand cmd = club.DB.Cmd("   select max(ccv_date) as datestamp "+
                                         "     from "+
                                         club.DB.Prefix+"ica_club_valuation "+
                                         "    where ccv_club=@club and " +
                                         "                          ccv_is_official<>0 and " +
                                         "                          ccv_date<=@date " +
                                         "  ");
            club.DB.Param(cmd, "@club", club_id);
            club.DB.Param(cmd, "@date", date);
            using (IDataReader reader = cmd.ExecuteReader())
            {
                int valuation = reader.GetOrdinal("datestamp");
                // MAX over no matching rows still returns one row holding NULL. In that case the
                // method returns false and leaves date unchanged.
                if ( reader.Read() && !reader.IsDBNull(valuation) )
                {
                    date = reader.GetDateTime(valuation);
                    result = true;
                }
            }
            return result;

        } // end of MostRecent()


        // entered the data into database after creating valuation information 
        public static void CreateValuation(Club club, DateTime date, ArrayList Securities) 
		{
            IDbCommand cmd;

            // Every step up to CommitTran runs inside this transaction. If any step throws, the
            // commit is never reached.
            using (IDisposable trans = club.DB.BeginTran()) 
            {
                // delete valuation information
                Main.DeleteValuation(club, date);

                cmd = club.DB.Cmd(
                    " insert into "+club.DB.Prefix+"ica_club_valuation "+
                    "       (ccv_club,ccv_date,ccv_is_official) "+
                    "values(@club,@date,@official) "+
                    "      ");

                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@date", date);
                club.DB.Param(cmd, "@official", true);

                cmd.ExecuteNonQuery();

                // store the price of each priced security
                foreach (Security sec in Securities) 
                {
                    // A security with price 0 gets no ICA_SECURITY_VALUATION row for this date.
                    if (sec.price != 0) 
                    {
                        cmd = club.DB.Cmd(
                            " insert into "+club.DB.Prefix+"ICA_SECURITY_VALUATION "+
                            "       (csv_club,csv_date,csv_security,csv_value) "+
                            "values(@club,@date,@security,@value) "+
                            "      ");

                        club.DB.Param(cmd, "@club", club.ID);
                        club.DB.Param(cmd, "@date", date);
                        club.DB.Param(cmd, "@security", sec.ID);
                        // The double price is converted to decimal and sent with 19 digits of
                        // precision and 6 decimal places.
                        club.DB.Param(cmd, "@value", new DecimalFormat(19, 6), (decimal)sec.price);

                        cmd.ExecuteNonQuery();
                    }
                }

                // update unit_ledger
                new Valuations(club).Update_Unit_Ledger(date);

                club.DB.CommitTran();

            } // end of using BeginTran

            // This runs only after a successful commit and outside the transaction.
            club.Updated();

        } // end of CreateValuation()

    } // end of class ValuationDate
}
