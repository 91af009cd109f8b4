/*
 * Reads, checks and writes a club's stored 2012 Colorado form 106 and K1 rows, and rebuilds its
 * stored 2012 New Jersey 1065 and K1 rows. Every query is keyed on club.ID, and every table name
 * starts with club.DB.Prefix, so each method works only on the current club's rows. The Colorado
 * methods map between table columns and the C106CO and C106record_CO field objects.
 * AlreadyGenerated_CO runs the same query as get106_CO and tells whether get106_CO will return
 * stored values or a default object. The New Jersey path first calculates the new values, then
 * replaces the club's old rows inside one transaction.
 */
using System.Data; 
using JalmeTro.Data;
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        /// <summary>
        /// Builds a C106CO from the club's stored form 106 row; if no row exists, the fields keep
        /// the defaults of a new C106CO.
        /// </summary>
        public ReportTaxPrinter2012.C106CO get106_CO()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX12_CO_106" +
                "   where tco1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            ReportTaxPrinter2012.C106CO ret = new ReportTaxPrinter2012.C106CO();

            using (IDataReader reader = cmd.ExecuteReader())
            {
                // Only the first row is read; any further rows for the same club are ignored.
                if (reader.Read())
                {
                    // The direct casts need each column to hold a non-null value of the matching
                    // type; a DBNull value cannot be cast this way.
                    ret.chb_adj = (bool)reader["tco1_chb_adj"];
                    ret.chb_final = (bool)reader["tco1_chb_final"];
                    ret.chb_amended = (bool)reader["tco1_chb_amended"];
                    ret.club_name = (string)reader["tco1_club_name"];
                    ret.club_address = (string)reader["tco1_club_address"];
                    ret.club_city = (string)reader["tco1_club_city"];
                    ret.club_state = (string)reader["tco1_club_state"];
                    ret.club_zip = (string)reader["tco1_club_zip"];
                    ret.club_ein = (string)reader["tco1_club_ein"];
                    ret.colorado_id = (string)reader["tco1_colorado_id"];
                    ret.date_started = (string)reader["tco1_date_started"];
                    // The column arrives as a boxed decimal, so it is unboxed as decimal first and
                    // then converted; for example a stored 1234.500000 becomes the double 1234.5.
                    ret.f1_2 = (double)(decimal)reader["tco1_f1_2"];
                    ret.f1_3 = (double)(decimal)reader["tco1_f1_3"];
                    ret.f1_4 = (double)(decimal)reader["tco1_f1_4"];
                    ret.f1_5 = (double)(decimal)reader["tco1_f1_5"];
                    ret.f1_6 = (double)(decimal)reader["tco1_f1_6"];
                    ret.f1_7 = (double)(decimal)reader["tco1_f1_7"];
                    ret.f1_8 = (double)(decimal)reader["tco1_f1_8"];
                    ret.f1_9 = (double)(decimal)reader["tco1_f1_9"];
                    ret.f3_12_b = (double)(decimal)reader["tco1_f3_12_b"];
                    ret.f3_12_c = (double)(decimal)reader["tco1_f3_12_c"];
                    ret.f3_12_f = (double)(decimal)reader["tco1_f3_12_f"];
                    ret.f3_13 = (double)(decimal)reader["tco1_f3_13"];
                    ret.ex_colorado_gain = (double)(decimal)reader["tco1_ex_colorado_gain"];
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true when at least one form 106 row exists for this club and false otherwise,
        /// using the same query as get106_CO.
        /// </summary>
        public bool AlreadyGenerated_CO()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX12_CO_106" +
                "   where tco1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    // Returning inside the using block still disposes the reader, so the check
                    // stops at the first row.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one Colorado K1 row, linking the club to the member and holding that member's
        /// name, two address lines, SSN and percentage.
        /// </summary>
        private void InsertK1_CO(ReportTaxPrinter2012.C106record_CO k1)
        {
            int memid = k1.memId;
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX12_CO_K1 ( " +
                   "   tco2_club     , " +
                   "\ttco2_member   , " +
                   "   tco2_name     , " +
                   "   tco2_address1 , " +
                   "   tco2_address2 , " +
                   "   tco2_ssn      , " +
                   "   tco2_percent  " +
                ")" +
                "  values " +
                "(" +
                "   @club         , " +
                "\t@member       , " +
                "   @name         , " +
                "   @address1     , " +
                "   @address2     , " +
                "   @ssn          , " +
                "   @percent      " +
                ") ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memid);
            club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
            club.DB.Param(cmd, "@address1", new StringFormat(100), k1.address1);
            club.DB.Param(cmd, "@address2", new StringFormat(100), k1.address2);
            club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
            // The double percentage is cast to decimal; C# throws an OverflowException for NaN,
            // infinity or values outside the decimal range.
            club.DB.Param(cmd, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the club's form 106 row from the given object and returns the identity value the
        /// database generated for it, or 0 if that value cannot be read.
        /// </summary>
        private int Insert106_CO(ReportTaxPrinter2012.C106CO i106)
        {
            int ret = 0;
            // In this list, tco1_f1_9 comes after tco1_f3_13, and the values list follows the same
            // order, so the two lists must be changed together to keep each value in its column.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX12_CO_106 ( " +
            "      tco1_club           , " +
            "      tco1_chb_adj        , " +
            "      tco1_chb_final      , " +
            "      tco1_chb_amended    , " +
            "      tco1_club_name      , " +
            "      tco1_club_address   , " +
            "      tco1_club_city      , " +
            "      tco1_club_state     , " +
            "      tco1_club_zip       , " +
            "      tco1_club_ein       , " +
            "      tco1_colorado_id    , " +
            "      tco1_date_started   , " +
            "      tco1_f1_2           , " +
            "      tco1_f1_3           , " +
            "      tco1_f1_4           , " +
            "      tco1_f1_5           , " +
            "      tco1_f1_6           , " +
            "      tco1_f1_7           , " +
            "      tco1_f1_8           , " +
            "      tco1_f3_12_b        , " +
            "      tco1_f3_12_c        , " +
            "      tco1_f3_12_f        , " +
            "      tco1_f3_13          , " +
            "      tco1_f1_9           , " +
            "      tco1_ex_colorado_gain" +
            ")" +
            "  values " +
            "(" +
            "      @club            , " +
            "      @chb_adj         , " +
            "      @chb_final       , " +
            "      @chb_amended     , " +
            "      @club_name       , " +
            "      @club_address    , " +
            "      @club_city       , " +
            "      @club_state      , " +
            "      @club_zip        , " +
            "      @club_ein        , " +
            "      @colorado_id, " +
            "      @date_started    , " +
            "      @f1_2            , " +
            "      @f1_3            , " +
            "      @f1_4            , " +
            "      @f1_5            , " +
            "      @f1_6            , " +
            "      @f1_7            , " +
            "      @f1_8            , " +
            "      @f3_12_b         , " +
            "      @f3_12_c         , " +
            "      @f3_12_f         , " +
            "      @f3_13           , " +
            "      @f1_9            , " +
            "      @ex_colorado_gain " +
            ")");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@chb_adj", i106.chb_adj);
            club.DB.Param(cmd, "@chb_final", i106.chb_final);
            club.DB.Param(cmd, "@chb_amended", i106.chb_amended);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), i106.club_name);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i106.club_address);
            club.DB.Param(cmd, "@club_city", new StringFormat(100), i106.club_city);
            club.DB.Param(cmd, "@club_state", new StringFormat(100), i106.club_state);
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), i106.club_zip);
            club.DB.Param(cmd, "@club_ein", new StringFormat(100), i106.club_ein);
            club.DB.Param(cmd, "@colorado_id", new StringFormat(100), i106.colorado_id);
            club.DB.Param(cmd, "@date_started", new StringFormat(100), i106.date_started);
            // Each double field is cast to decimal before binding, the reverse of the conversion
            // in get106_CO.
            club.DB.Param(cmd, "@f1_2", new DecimalFormat(19, 6), (decimal)i106.f1_2);
            club.DB.Param(cmd, "@f1_3", new DecimalFormat(19, 6), (decimal)i106.f1_3);
            club.DB.Param(cmd, "@f1_4", new DecimalFormat(19, 6), (decimal)i106.f1_4);
            club.DB.Param(cmd, "@f1_5", new DecimalFormat(19, 6), (decimal)i106.f1_5);
            club.DB.Param(cmd, "@f1_6", new DecimalFormat(19, 6), (decimal)i106.f1_6);
            club.DB.Param(cmd, "@f1_7", new DecimalFormat(19, 6), (decimal)i106.f1_7);
            club.DB.Param(cmd, "@f1_8", new DecimalFormat(19, 6), (decimal)i106.f1_8);
            club.DB.Param(cmd, "@f3_12_b", new DecimalFormat(19, 6), (decimal)i106.f3_12_b);
            club.DB.Param(cmd, "@f3_12_c", new DecimalFormat(19, 6), (decimal)i106.f3_12_c);
            club.DB.Param(cmd, "@f3_12_f", new DecimalFormat(19, 6), (decimal)i106.f3_12_f);
            club.DB.Param(cmd, "@f3_13", new DecimalFormat(19, 6), (decimal)i106.f3_13);
            club.DB.Param(cmd, "@f1_9", new DecimalFormat(19, 6), (decimal)i106.f1_9);
            club.DB.Param(cmd, "@ex_colorado_gain", new DecimalFormat(19, 6), (decimal)i106.ex_colorado_gain);

            cmd.ExecuteNonQuery();

            // @@IDENTITY is read by a second command straight after the insert, so its value
            // depends on no other identity-generating insert running in between on that session.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (reader.Read())
                {
                    // The value is turned into a string and parsed, so a numeric 42 becomes "42"
                    // and then the int 42; ret stays 0 if no row is returned.
                    ret = int.Parse(reader[0].ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the Member objects whose IDs appear in the club's Colorado K1 rows, in the order
        /// the reader returns the rows.
        /// </summary>
        public ArrayList MembersWithK1s_CO()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select tco2_member" +
                "   from " + club.DB.Prefix + "ICA_TAX12_CO_K1" +
                "   where tco2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            // All members are loaded once and then scanned for each K1 row, so the work grows with
            // K1 rows times members.
            ArrayList allmembers = club.loadAllMembers();
            ArrayList ret = new ArrayList();

            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    int id = (int)reader["tco2_member"];
                    // Only the first member with a matching ID is added. A K1 member ID with no
                    // matching member adds nothing, and a member ID that appears in two K1 rows is
                    // added twice.
                    foreach (Member m in allmembers)
                    {
                        if (m.ID == id)
                        {
                            ret.Add(m);
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces the club's stored New Jersey 1065 and K1 rows with values calculated from the
        /// given club details, options and the two member tables.
        /// </summary>
        public void CalculateReportNJ(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool Hedge, string InterestUS, string InterestNJ, string Gain, string Payment, string DisbandVote, string FinalWithdrawal, string GainAfterVote, Hashtable ssnmembers, Hashtable residents)
        {
            ReportTaxPrinter2012.C1065NJ i1065;
            ArrayList allK1s;

            // The overload returns the calculated 1065 object and the list of K1 objects through
            // out parameters, and nothing is written until it returns.
            CalculateReportNJ(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, Amended, Final, Initial, Hedge, InterestUS, InterestNJ, Gain, Payment, DisbandVote, FinalWithdrawal, GainAfterVote, ssnmembers, residents, out i1065, out allK1s);

            using (club.DB.BeginTran())
            {
                // The old K1 rows and the old 1065 row are deleted after the new values are
                // calculated, inside this transaction. If an insert fails, these deletes are
                // undone with it.
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX12_NJ_K1" +
                    "               where tnj2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX12_NJ_1065" +
                    "             where tnj1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The 1065 row is inserted before the K1 rows. Each list element is cast to CK1_NJ
                // by the foreach, so an element of any other type throws an exception before the
                // commit.
                Insert1065_NJ(i1065);
                foreach (ReportTaxPrinter2012.CK1_NJ k1 in allK1s)
                    InsertK1_NJ(k1);

                // The commit is reached only if both deletes and every insert have run without
                // throwing.
                club.DB.CommitTran();
            }
        }
    }
}
