/*
 * Writes and reads this club's state tax rows through club.DB. Every query is tied to club.ID, and
 * every table name starts with club.DB.Prefix. Insert1065_NJ copies each field of a C1065NJ object
 * into one new NJ 1065 row and returns the identity read back afterwards. MembersWithK1s_NJ maps
 * the member ids stored in NJ K1 rows back to Member objects from club.loadAllMembers.
 * CalculateReportPA first computes the PA return and its K1 statements through its overload. Only
 * after that does it open one BeginTran block that deletes the club's PA rows and inserts the
 * fresh ones.
 */
namespace JalmeTro.ClubAccounting
{
    using JalmeTro.Data;
    using System;
    using System.Collections;
    using System.Data;

    public partial class ReportTaxPrinter2012 : Report
    {
        /// <summary>
        /// Inserts one NJ 1065 row built from i1065 and returns the identity read back after the
        /// insert, or 0 when that read yields no row. Nothing here deletes older rows, so calling
        /// it twice for the same club adds two rows.
        /// </summary>
        private int Insert1065_NJ(C1065NJ i1065)
        {
            // Stays 0 unless the identity query below returns a row.
            int id = 0;
            // The column list and the values list are matched by position. A column added or moved
            // in one list must be added or moved at the same place in the other, and bound below
            // under the same parameter name. The table prefix is the only value joined into the
            // SQL text; every other value goes in as a parameter.
            IDbCommand command = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX12_NJ_1065 (       tnj1_club  \t\t\t    ,       tnj1_online \t\t\t    ,       tnj1_club_ein \t\t\t,       tnj1_club_factor \t\t,       tnj1_club_activity \t\t,       tnj1_club_start_date \t,       tnj1_club_name \t\t\t,       tnj1_club_address \t\t,       tnj1_club_city \t\t\t,       tnj1_club_state \t   \t    ,       tnj1_club_zip \t\t\t,       tnj1_num_res \t\t\t,       tnj1_num_with \t\t\t,       tnj1_num_without \t\t,       tnj1_line5 \t\t\t\t,       tnj1_line6 \t\t\t\t,       tnj1_line8 \t\t\t\t,       tnj1_line10 \t\t\t\t,       tnj1_line11 \t\t\t\t,       tnj1_line12 \t\t\t\t,       tnj1_line13b \t\t\t,       tnj1_line13c \t\t\t,       tnj1_line14 \t\t\t    ,       tnj1_interest_us \t\t,       tnj1_interest_nj \t\t,       tnj1_line15g \t\t\t,       tnj1_line15h \t\t\t,       tnj1_line16 \t\t\t    ,       tnj1_line16b \t\t\t,       tnj1_line19 \t\t\t    ,       tnj1_line19b \t\t\t,       tnj1_line21 \t\t\t    ,       tnj1_line21b \t\t\t\t,       tnj1_c1 \t\t\t\t\t\t,       tnj1_c2 \t\t\t\t\t\t,       tnj1_c3 \t\t\t\t\t\t,       tnj1_c4 \t\t\t\t\t\t,       tnj1_c5 \t\t\t\t\t\t,       tnj1_c6 \t\t\t\t\t\t,       tnj1_c7 \t\t\t\t\t\t,       tnj1_c8 \t\t\t\t\t\t,       tnj1_c9 \t\t\t\t\t\t,       tnj1_c10 \t   \t\t        ,       tnj1_schL_line5a \t   \t\t        ,       tnj1_schL_line6a \t   \t\t        ,       tnj1_schL_line8a \t   \t\t        ,       tnj1_schL_line8b \t   \t\t        ,       tnj1_schL_line8c \t   \t\t        ,       tnj1_schL_line8d \t   \t\t        ,       tnj1_schL_line8f \t   \t\t        ,       tnj1_schL_line10a \t   \t\t        ,       tnj1_schL_line10f \t   \t\t        ,       tnj1_schL_line11a \t   \t\t        ,       tnj1_schL_line11f \t   \t\t        ,       tnj1_schL_line12d \t   \t\t        ,       tnj1_schL_c1\t \t   \t\t        ,       tnj1_schL_c2\t \t   \t\t        ,       tnj1_schL_c3\t \t   \t\t        ,       tnj1_schL_c1_date_1 \t   \t\t        ,       tnj1_schL_c1_date_2 \t   \t\t        ,       tnj1_schL_c1_date_3 \t   \t\t        ,       tnj1_schL_c2_date_1 \t   \t\t        ,       tnj1_schL_c2_date_2 \t   \t\t        ,       tnj1_schL_c2_date_3 \t   \t\t        ,       tnj1_p100_num_res \t\t\t,       tnj1_p100_num_with \t\t\t,       tnj1_p100_num_without \t    ,       tnj1_p100_money_res \t\t    ,       tnj1_p100_money_with \t    ,       tnj1_p100_money_without \t    ,       tnj1_p100_corporate_factor   ,       tnj1_p100_total_fee \t  \t    ,       tnj1_p100_club_name \t\t    ,       tnj1_p100_club_address \t    ,       tnj1_p100_club_city \t        ,       tnj1_p100_club_state \t    ,       tnj1_p100_club_zip \t        ,       tnj1_p100_line1 \t\t\t\t,       tnj1_p100_line2 \t\t\t\t,       tnj1_p100_line3 \t\t\t\t,       tnj1_p100_line4 \t\t\t\t,       tnj1_p100_line5 \t\t\t\t,       tnj1_p100_line6 \t\t\t\t,       tnj1_p100_line7 \t\t\t\t,       tnj1_p100_line8 \t\t\t\t,       tnj1_p100_line9 \t\t\t\t,       tnj1_p100_vendor_id\t\t    ,       tnj1_p100_scanband_line \t    ,       tnj1_p100_ein \t\t\t    ,       tnj1_p100_amended \t\t    ,       tnj1_p100_refund \t\t    )  values (      @club                ,       @online \t\t\t    ,       @club_ein \t\t\t,       @club_factor \t\t,       @club_activity \t\t,       @club_start_date \t,       @club_name \t\t\t,       @club_address \t\t,       @club_city \t\t\t,       @club_state \t   \t    ,       @club_zip \t\t\t,       @num_res \t\t\t,       @num_with \t\t\t,       @num_without \t\t,       @line5 \t\t\t\t,       @line6 \t\t\t\t,       @line8 \t\t\t\t,       @line10 \t\t\t\t,       @line11 \t\t\t\t,       @line12 \t\t\t\t,       @line13b \t\t\t,       @line13c \t\t\t,       @line14 \t\t\t    ,       @interest_us \t\t,       @interest_nj \t\t,       @line15g \t\t\t,       @line15h \t\t\t,       @line16 \t\t\t    ,       @line16b \t\t\t,       @line19 \t\t\t    ,       @line19b \t\t\t,  \t   @line21 \t\t\t    , \t   @line21b \t\t\t, \t   @c1 \t\t\t\t\t, \t   @c2 \t\t\t\t\t,       @c3 \t\t\t\t\t,       @c4 \t\t\t\t\t,       @c5 \t\t\t\t\t,       @c6 \t\t\t\t\t,       @c7 \t\t\t\t\t,       @c8 \t\t\t\t\t,       @c9 \t\t\t\t\t,       @c10 \t   \t\t    ,       @schL_line5a \t   \t\t        ,       @schL_line6a \t   \t\t        ,       @schL_line8a \t   \t\t        ,       @schL_line8b \t   \t\t        ,       @schL_line8c \t   \t\t        ,       @schL_line8d \t   \t\t        ,       @schL_line8f \t   \t\t        ,       @schL_line10a \t   \t\t        ,       @schL_line10f \t   \t\t        ,       @schL_line11a \t   \t\t        ,       @schL_line11f \t   \t\t        ,       @schL_line12d \t   \t\t        ,       @schL_c1\t \t   \t\t        ,       @schL_c2\t \t   \t\t        ,       @schL_c3\t \t   \t\t        ,       @schL_c1_date_1 \t   \t\t        ,       @schL_c1_date_2 \t   \t\t        ,       @schL_c1_date_3 \t   \t\t        ,       @schL_c2_date_1 \t   \t\t        ,       @schL_c2_date_2 \t   \t\t        ,       @schL_c2_date_3 \t   \t\t        ,       @p100_num_res \t\t,       @p100_num_with \t\t,       @p100_num_without \t,       @p100_money_res \t\t,       @p100_money_with \t,       @p100_money_without \t,       @p100_corporate_factor,       @p100_total_fee \t  \t,       @p100_club_name \t\t,       @p100_club_address \t,       @p100_club_city \t,       @p100_club_state \t,       @p100_club_zip \t,       @p100_line1 \t\t\t,       @p100_line2 \t\t\t,       @p100_line3 \t\t\t,       @p100_line4 \t\t\t,       @p100_line5 \t\t\t,       @p100_line6 \t\t\t,       @p100_line7 \t\t\t,       @p100_line8 \t\t\t,       @p100_line9 \t\t\t,       @p100_vendor_id\t\t,       @p100_scanband_line \t,       @p100_ein \t\t\t,       @p100_amended \t\t,       @p100_refund \t\t)");
            // The club column is taken from the current club, not from i1065, so the row is always
            // stored under the club this printer works for.
            club.DB.Param(command, "@club", club.ID);
            // This flag, the three counts and c1 to c10 below are bound with the overload that
            // takes only a value, without a format object.
            club.DB.Param(command, "@online", i1065.online);
            // Club identity and address text use StringFormat(100), while the numbered line values
            // further down use StringFormat(50). Keep each size in step with its column when
            // changing either.
            club.DB.Param(command, "@club_ein", new StringFormat(100), i1065.club_ein);
            club.DB.Param(command, "@club_factor", new StringFormat(100), i1065.club_factor);
            club.DB.Param(command, "@club_activity", new StringFormat(100), i1065.club_activity);
            club.DB.Param(command, "@club_start_date", new StringFormat(100), i1065.club_start_date);
            club.DB.Param(command, "@club_name", new StringFormat(100), i1065.club_name);
            club.DB.Param(command, "@club_address", new StringFormat(100), i1065.club_address);
            club.DB.Param(command, "@club_city", new StringFormat(100), i1065.club_city);
            club.DB.Param(command, "@club_state", new StringFormat(100), i1065.club_state);
            club.DB.Param(command, "@club_zip", new StringFormat(100), i1065.club_zip);
            // The three resident counts pair with the p100 counts and money fields later on: res,
            // with and without.
            club.DB.Param(command, "@num_res", i1065.num_res);
            club.DB.Param(command, "@num_with", i1065.num_with);
            club.DB.Param(command, "@num_without", i1065.num_without);
            club.DB.Param(command, "@line5", new StringFormat(50), i1065.line5);
            club.DB.Param(command, "@line6", new StringFormat(50), i1065.line6);
            club.DB.Param(command, "@line8", new StringFormat(50), i1065.line8);
            club.DB.Param(command, "@line10", new StringFormat(50), i1065.line10);
            club.DB.Param(command, "@line11", new StringFormat(50), i1065.line11);
            club.DB.Param(command, "@line12", new StringFormat(50), i1065.line12);
            club.DB.Param(command, "@line13b", new StringFormat(50), i1065.line13b);
            club.DB.Param(command, "@line13c", new StringFormat(50), i1065.line13c);
            club.DB.Param(command, "@line14", new StringFormat(50), i1065.line14);
            club.DB.Param(command, "@interest_us", new StringFormat(50), i1065.interest_us);
            club.DB.Param(command, "@interest_nj", new StringFormat(50), i1065.interest_nj);
            club.DB.Param(command, "@line15g", new StringFormat(50), i1065.line15g);
            club.DB.Param(command, "@line15h", new StringFormat(50), i1065.line15h);
            club.DB.Param(command, "@line16", new StringFormat(50), i1065.line16);
            club.DB.Param(command, "@line16b", new StringFormat(50), i1065.line16b);
            club.DB.Param(command, "@line19", new StringFormat(50), i1065.line19);
            club.DB.Param(command, "@line19b", new StringFormat(50), i1065.line19b);
            club.DB.Param(command, "@line21", new StringFormat(50), i1065.line21);
            club.DB.Param(command, "@line21b", new StringFormat(50), i1065.line21b);
            // c1 to c10 take no format argument, like online and the counts above.
            club.DB.Param(command, "@c1", i1065.c1);
            club.DB.Param(command, "@c2", i1065.c2);
            club.DB.Param(command, "@c3", i1065.c3);
            club.DB.Param(command, "@c4", i1065.c4);
            club.DB.Param(command, "@c5", i1065.c5);
            club.DB.Param(command, "@c6", i1065.c6);
            club.DB.Param(command, "@c7", i1065.c7);
            club.DB.Param(command, "@c8", i1065.c8);
            club.DB.Param(command, "@c9", i1065.c9);
            club.DB.Param(command, "@c10", i1065.c10);
            // Schedule L amounts are cast to decimal and bound with the same DecimalFormat
            // arguments used for every p100 money field. The cast makes each value match the
            // decimal form expected with that format.
            club.DB.Param(command, "@schL_line5a", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line5a);
            club.DB.Param(command, "@schL_line6a", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line6a);
            club.DB.Param(command, "@schL_line8a", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line8a);
            club.DB.Param(command, "@schL_line8b", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line8b);
            club.DB.Param(command, "@schL_line8c", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line8c);
            club.DB.Param(command, "@schL_line8d", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line8d);
            club.DB.Param(command, "@schL_line8f", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line8f);
            club.DB.Param(command, "@schL_line10a", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line10a);
            club.DB.Param(command, "@schL_line10f", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line10f);
            club.DB.Param(command, "@schL_line11a", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line11a);
            club.DB.Param(command, "@schL_line11f", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line11f);
            club.DB.Param(command, "@schL_line12d", new DecimalFormat(0x13, 6), (decimal) i1065.schL_line12d);
            // schL_c1 to schL_c3 are bound without a format. Date strings follow for c1 and c2
            // only, three for each; schL_c3 has no dates.
            club.DB.Param(command, "@schL_c1", i1065.schL_c1);
            club.DB.Param(command, "@schL_c2", i1065.schL_c2);
            club.DB.Param(command, "@schL_c3", i1065.schL_c3);
            // The schedule L dates are text, bound with StringFormat(50) like the line values
            // above, not as date parameters.
            club.DB.Param(command, "@schL_c1_date_1", new StringFormat(50), i1065.schL_c1_date_1);
            club.DB.Param(command, "@schL_c1_date_2", new StringFormat(50), i1065.schL_c1_date_2);
            club.DB.Param(command, "@schL_c1_date_3", new StringFormat(50), i1065.schL_c1_date_3);
            club.DB.Param(command, "@schL_c2_date_1", new StringFormat(50), i1065.schL_c2_date_1);
            club.DB.Param(command, "@schL_c2_date_2", new StringFormat(50), i1065.schL_c2_date_2);
            club.DB.Param(command, "@schL_c2_date_3", new StringFormat(50), i1065.schL_c2_date_3);
            // These counts come in the same res, with and without order as the money fields after
            // them.
            club.DB.Param(command, "@p100_num_res", i1065.p100_num_res);
            club.DB.Param(command, "@p100_num_with", i1065.p100_num_with);
            club.DB.Param(command, "@p100_num_without", i1065.p100_num_without);
            club.DB.Param(command, "@p100_money_res", new DecimalFormat(0x13, 6), (decimal) i1065.p100_money_res);
            club.DB.Param(command, "@p100_money_with", new DecimalFormat(0x13, 6), (decimal) i1065.p100_money_with);
            club.DB.Param(command, "@p100_money_without", new DecimalFormat(0x13, 6), (decimal) i1065.p100_money_without);
            // The corporate factor is bound without a format, unlike the money fields around it,
            // so it does not pass through DecimalFormat.
            club.DB.Param(command, "@p100_corporate_factor", i1065.p100_corporate_factor);
            club.DB.Param(command, "@p100_total_fee", new DecimalFormat(0x13, 6), (decimal) i1065.p100_total_fee);
            club.DB.Param(command, "@p100_club_name", new StringFormat(100), i1065.p100_club_name);
            club.DB.Param(command, "@p100_club_address", new StringFormat(100), i1065.p100_club_address);
            club.DB.Param(command, "@p100_club_city", new StringFormat(100), i1065.p100_club_city);
            club.DB.Param(command, "@p100_club_state", new StringFormat(100), i1065.p100_club_state);
            club.DB.Param(command, "@p100_club_zip", new StringFormat(100), i1065.p100_club_zip);
            club.DB.Param(command, "@p100_line1", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line1);
            club.DB.Param(command, "@p100_line2", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line2);
            club.DB.Param(command, "@p100_line3", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line3);
            club.DB.Param(command, "@p100_line4", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line4);
            club.DB.Param(command, "@p100_line5", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line5);
            club.DB.Param(command, "@p100_line6", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line6);
            club.DB.Param(command, "@p100_line7", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line7);
            club.DB.Param(command, "@p100_line8", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line8);
            club.DB.Param(command, "@p100_line9", new DecimalFormat(0x13, 6), (decimal) i1065.p100_line9);
            // The vendor id, scan band line and p100 EIN are text fields sized like the club
            // identity fields, with StringFormat(100).
            club.DB.Param(command, "@p100_vendor_id", new StringFormat(100), i1065.p100_vendor_id);
            club.DB.Param(command, "@p100_scanband_line", new StringFormat(100), i1065.p100_scanband_line);
            club.DB.Param(command, "@p100_ein", new StringFormat(100), i1065.p100_ein);
            // The amended value takes no format, while the refund after it is bound as a decimal
            // amount.
            club.DB.Param(command, "@p100_amended", i1065.p100_amended);
            club.DB.Param(command, "@p100_refund", new DecimalFormat(0x13, 6), (decimal) i1065.p100_refund);
            // The insert has to run before the identity query, because that query reads the value
            // generated by the most recent insert.
            command.ExecuteNonQuery();
            // A second command reads the new row's identity. @@IDENTITY reports the last identity
            // value generated in the connection's session.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                // Read returns false when the query yields no row, and id then stays 0.
                if (reader.Read())
                {
                    // The value is turned into text and then parsed, so it comes out as an int
                    // whatever numeric type the provider returns. For example, an identity of 42
                    // comes back as the int 42.
                    id = int.Parse(reader[0].ToString());
                }
            }
            return id;
        }

        /// <summary>
        /// Returns the Member objects whose ids appear in this club's NJ K1 rows, in the order the
        /// rows are read. Ids with no matching member are skipped. An id stored in two K1 rows
        /// gives the same member twice. An empty table gives an empty list.
        /// </summary>
        public ArrayList MembersWithK1s_NJ()
        {
            // Only the member column is selected, and only for rows of the current club.
            IDbCommand command = club.DB.Cmd("select tnj2_member " + "  from " + club.DB.Prefix + "ICA_TAX12_NJ_K1 " + "  where tnj2_club =      @club");
            club.DB.Param(command, "@club", club.ID);
            // Members are loaded once, before reading, and each K1 row is searched against this
            // list. The cost grows with K1 rows times members; for example, 10 rows against 50
            // members makes up to 500 comparisons.
            ArrayList members = club.loadAllMembers();
            // A new list is built here, so the list returned by loadAllMembers is left unchanged.
            ArrayList membersWithK1s = new ArrayList();
            using (IDataReader reader = command.ExecuteReader())
            {
                // One pass over the K1 rows, and each row adds at most one member.
                while (reader.Read())
                {
                    // The cast needs the column to come back as an int. Any other type, or DBNull,
                    // throws InvalidCastException.
                    int memberId = (int) reader["tnj2_member"];
                    foreach (Member member in members)
                    {
                        if (member.ID == memberId)
                        {
                            membersWithK1s.Add(member);
                            // Stops at the first match, so a member id listed twice in members
                            // adds only one entry per K1 row.
                            break;
                        }
                    }
                }
            }
            return membersWithK1s;
        }

        /// <summary>
        /// Rebuilds this club's Pennsylvania return from scratch. The return and member statements
        /// are computed by the overload, then existing rows are deleted and the new rows are stored.
        /// </summary>
        public void CalculateReportPA(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, string AccountNum, bool Amended, bool Final, bool Initial, bool AddressChange, string InterestUS, string InterestPA, string DividendUS, string DividendPA, string Gain, bool C2, bool C3, bool C4, bool C5, bool C6, bool C7, bool C8, bool C9, bool C10, bool C11, string preparer_ssn, Hashtable ssnmembers, Hashtable residents)
        {
            // Both locals are passed as out arguments below, so the overload must assign them, and
            // these initial objects are replaced.
            C1065PA c1065pa = new C1065PA();
            ArrayList k1s = new ArrayList();
            // The overload fills c1065pa and k1s. It runs before BeginTran, so if it throws, no
            // row has been deleted yet.
            this.CalculateReportPA(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, AccountNum, Amended, Final, Initial, AddressChange, InterestUS, InterestPA, DividendUS, DividendPA, Gain, C2, C3, C4, C5, C6, C7, C8, C9, C10, C11, preparer_ssn, ssnmembers, residents, out c1065pa, out k1s);
            // The deletes and the inserts are grouped, so the old rows are replaced by the return
            // and all of its member statements together.
            using (club.DB.BeginTran())
            {
                // Member statement rows are deleted before the return row. Both deletes run inside
                // this transaction.
                IDbCommand command = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX12_PA_K1 " + "              where tpa2_club =      @club");
                club.DB.Param(command, "@club", club.ID);
                command.ExecuteNonQuery();
                command = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX12_PA_1065 " + "            where tpa1_club =      @club");
                club.DB.Param(command, "@club", club.ID);
                command.ExecuteNonQuery();
                // The new return row is inserted after both deletes and before any member
                // statement row.
                this.Insert1065_PA(c1065pa);
                // foreach casts each element to CK1_PA. An empty k1s list leaves only the return
                // row stored.
                foreach (CK1_PA cpa in k1s)
                {
                    this.InsertK1_PA(cpa);
                }
                // Commit is reached only after every delete and insert returns. If any of them
                // throws, the commit is skipped and the using block disposes the object that
                // BeginTran returned.
                club.DB.CommitTran();
            }
        }
    }
}
