/*
 * Computes and stores a club's state partnership tax figures. It writes one Wisconsin 1065 record
 * and returns its identity. It lists the members who have Wisconsin K-1 rows. It builds an Indiana
 * 1065 with one K-1 per member, and it reads back a single stored Indiana K-1. The Indiana work
 * runs in two steps: the out-parameter overload computes everything in memory, and the public
 * wrapper then replaces the club's Indiana K-1 and 1065 rows inside one transaction. All queries
 * are scoped by club.ID, and table names use club.DB.Prefix. The figures come from the class's
 * shared distribution totals, Members, unit totals and StartDate/EndDate.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// ReportTaxPrinter calculates federal and state tax reporting
    /// </summary>
    public partial class ReportTaxPrinter2012 : Report
    {
        #region The Guts (Wisconsin)
        /// <summary>
        /// Inserts one row built from the C1065WI argument and returns the new identity value, or 0
        /// if the identity query returns no row. The club key comes from club.ID, not from the
        /// argument. Text fields are bound with a 100-length string format, amounts with a 19/6
        /// decimal format, and flags and counts with no format.
        /// </summary>
        private int Insert1065_WI(C1065WI i1065)
        {
            int ret = 0;

            // Columns and parameters pair by position, so both lists must keep the same order and
            // count. Adding a field means editing both lists and adding a matching Param call
            // below. Values reach the SQL only through the @ parameters; only the table prefix is
            // concatenated.
            IDbCommand qryInsert = club.DB.Cmd(
                "insert into " + this.club.DB.Prefix + "ICA_TAX12_WI_1065 " +
                "(       twi1_club  \t\t\t    " +
                ",       twi1_club_name \t\t\t" +
                ",       twi1_club_ein \t\t\t" +
                ",       twi1_club_address \t\t\t" +
                ",       twi1_club_business_code \t\t\t" +
                ",       twi1_club_city \t\t\t" +
                ",       twi1_club_state \t\t\t" +
                ",       twi1_club_zip \t\t\t" +
                ",       twi1_club_formation_state \t\t\t" +
                ",       twi1_club_formation_year \t\t\t" +
                ",       twi1_contact_person \t\t\t" +
                ",       twi1_contact_phone \t\t\t" +
                ",       twi1_contact_fax \t\t\t" +
                ",       twi1_c1_partnership \t\t\t" +
                ",       twi1_c2_llp \t\t\t" +
                ",       twi1_c3_lp \t\t\t" +
                ",       twi1_c4_llc \t\t\t" +
                ",       twi1_c5_other \t\t\t" +
                ",       twi1_c_amended \t\t\t" +
                ",       twi1_c_final \t\t\t" +
                ",       twi1_num_partners \t\t\t" +
                ",       twi1_num_nonres_partners \t\t\t" +
                ",       twi1_line5 \t\t\t" +
                ",       twi1_line5_2 \t\t\t" +
                ",       twi1_line5_3 \t\t\t" +
                ",       twi1_line6 \t\t\t" +
                ",       twi1_line6_3 \t\t\t" +
                ",       twi1_line8 \t\t\t" +
                ",       twi1_line8_3 \t\t\t" +
                ",       twi1_line9 \t\t\t" +
                ",       twi1_line9_3 \t\t\t" +
                ",       twi1_line11 \t\t\t" +
                ",       twi1_line11_3 \t\t\t" +
                ",       twi1_line13a \t\t\t" +
                ",       twi1_line13a_3 \t\t\t" +
                ",       twi1_line13d \t\t\t" +
                ",       twi1_line13d_3 \t\t\t" +
                ",       twi1_line16d \t\t\t" +
                ",       twi1_line16d_3 \t\t\t" +
                ",       twi1_line16l \t\t\t" +
                ",       twi1_line16l_3 \t\t\t" +
                ",       twi1_c_paid \t\t\t" +
                ",       twi1_line_18a \t\t\t" +
                ",       twi1_line_18a_2 \t\t\t" +
                ",       twi1_line_18a_3 \t\t\t" +
                ",       twi1_line_18c \t\t\t" +
                ",       twi1_line_18c_3 \t\t\t" +
                ",       twi1_line_19a \t\t\t" +
                ",       twi1_line_19a_3 \t\t\t" +
                ",       twi1_line_19b \t\t\t" +
                ",       twi1_line_19b_3 \t\t\t" +
                ",       twi1_line_20a \t\t\t" +
                ",       twi1_line_20a_2 \t\t\t" +
                ",       twi1_line_20a_3 \t\t\t" +
                ",       twi1_line_20b \t\t\t" +
                ",       twi1_line_20b_3 \t\t\t" +
                ",       twi1_line_21 \t\t\t" +
                ",       twi1_line_21_3 \t\t\t" +
                ",       twi1_line_22_3 \t\t\t" +
                ",       twi1_att_col1 \t\t\t" +
                ",       twi1_att_col2 \t\t\t" +
                ",       twi1_att_col3 \t\t\t    )" +
                "  values (" +
                "      @club                " +
                ",       @club_name \t\t\t    " +
                ",       @club_ein \t\t\t    " +
                ",       @club_address \t\t\t    " +
                ",       @club_business_code \t\t\t    " +
                ",       @club_city \t\t\t    " +
                ",       @club_state \t\t\t    " +
                ",       @club_zip \t\t\t    " +
                ",       @club_formation_state \t\t\t    " +
                ",       @club_formation_year \t\t\t    " +
                ",       @contact_person \t\t\t    " +
                ",       @contact_phone \t\t\t    " +
                ",       @contact_fax \t\t\t    " +
                ",       @c1_partnership \t\t\t    " +
                ",       @c2_llp \t\t\t    " +
                ",       @c3_lp \t\t\t    " +
                ",       @c4_llc \t\t\t    " +
                ",       @c5_other \t\t\t    " +
                ",       @c_amended \t\t\t    " +
                ",       @c_final \t\t\t    " +
                ",       @num_partners \t\t\t    " +
                ",       @num_nonres_partners \t\t\t    " +
                ",       @line5 \t\t\t    " +
                ",       @line5_2 \t\t\t    " +
                ",       @line5_3 \t\t\t    " +
                ",       @line6 \t\t\t    " +
                ",       @line6_3 \t\t\t    " +
                ",       @line8 \t\t\t    " +
                ",       @line8_3 \t\t\t    " +
                ",       @line9 \t\t\t    " +
                ",       @line9_3 \t\t\t    " +
                ",       @line11 \t\t\t    " +
                ",       @line11_3 \t\t\t    " +
                ",       @line13a \t\t\t    " +
                ",       @line13a_3 \t\t\t    " +
                ",       @line13d \t\t\t    " +
                ",       @line13d_3 \t\t\t    " +
                ",       @line16d \t\t\t    " +
                ",       @line16d_3 \t\t\t    " +
                ",       @line16l \t\t\t    " +
                ",       @line16l_3 \t\t\t    " +
                ",       @c_paid \t\t\t    " +
                ",       @line_18a \t\t\t    " +
                ",       @line_18a_2 \t\t\t    " +
                ",       @line_18a_3 \t\t\t    " +
                ",       @line_18c \t\t\t    " +
                ",       @line_18c_3 \t\t\t    " +
                ",       @line_19a \t\t\t    " +
                ",       @line_19a_3 \t\t\t    " +
                ",       @line_19b \t\t\t    " +
                ",       @line_19b_3 \t\t\t    " +
                ",       @line_20a \t\t\t    " +
                ",       @line_20a_2 \t\t\t    " +
                ",       @line_20a_3 \t\t\t    " +
                ",       @line_20b \t\t\t    " +
                ",       @line_20b_3 \t\t\t    " +
                ",       @line_21 \t\t\t    " +
                ",       @line_21_3 \t\t\t    " +
                ",       @line_22_3 \t\t\t    " +
                ",       @att_col1 \t\t\t    " +
                ",       @att_col2 \t\t\t    " +
                ",       @att_col3 \t\t\t    " +
                ")"
                );

            // The club key is bound with no explicit format, so its database type follows the C#
            // value of club.ID.
            club.DB.Param(qryInsert, "@club", club.ID);
            club.DB.Param(qryInsert, "@club_name", new StringFormat(100), i1065.club_name);
            club.DB.Param(qryInsert, "@club_ein", new StringFormat(100), i1065.club_ein);
            club.DB.Param(qryInsert, "@club_address", new StringFormat(100), i1065.club_address);
            club.DB.Param(qryInsert, "@club_business_code", new StringFormat(100), i1065.club_business_code);
            club.DB.Param(qryInsert, "@club_city", new StringFormat(100), i1065.club_city);
            club.DB.Param(qryInsert, "@club_state", new StringFormat(100), i1065.club_state);
            club.DB.Param(qryInsert, "@club_zip", new StringFormat(100), i1065.club_zip);
            club.DB.Param(qryInsert, "@club_formation_state", new StringFormat(100), i1065.club_formation_state);
            club.DB.Param(qryInsert, "@club_formation_year", new StringFormat(100), i1065.club_formation_year);
            club.DB.Param(qryInsert, "@contact_person", new StringFormat(100), i1065.contact_person);
            club.DB.Param(qryInsert, "@contact_phone", new StringFormat(100), i1065.contact_phone);
            club.DB.Param(qryInsert, "@contact_fax", new StringFormat(100), i1065.contact_fax);
            // Flags and partner counts also have no format, so their database types follow the
            // field types of C1065WI.
            club.DB.Param(qryInsert, "@c1_partnership", i1065.c1_partnership);
            club.DB.Param(qryInsert, "@c2_llp", i1065.c2_llp);
            club.DB.Param(qryInsert, "@c3_lp", i1065.c3_lp);
            club.DB.Param(qryInsert, "@c4_llc", i1065.c4_llc);
            club.DB.Param(qryInsert, "@c5_other", i1065.c5_other);
            club.DB.Param(qryInsert, "@c_amended", i1065.c_amended);
            club.DB.Param(qryInsert, "@c_final", i1065.c_final);
            club.DB.Param(qryInsert, "@num_partners", i1065.num_partners);
            club.DB.Param(qryInsert, "@num_nonres_partners", i1065.num_nonres_partners);
            // Amounts are doubles and are cast to decimal before binding. A NaN or infinite value,
            // or one outside decimal range, throws OverflowException here, before the insert runs.
            // A value such as 1234.5678 is stored at scale 6 as 1234.567800.
            club.DB.Param(qryInsert, "@line5", new DecimalFormat(19, 6), (decimal)i1065.line5);
            club.DB.Param(qryInsert, "@line5_2", new DecimalFormat(19, 6), (decimal)i1065.line5_2);
            club.DB.Param(qryInsert, "@line5_3", new DecimalFormat(19, 6), (decimal)i1065.line5_3);
            club.DB.Param(qryInsert, "@line6", new DecimalFormat(19, 6), (decimal)i1065.line6);
            club.DB.Param(qryInsert, "@line6_3", new DecimalFormat(19, 6), (decimal)i1065.line6_3);
            club.DB.Param(qryInsert, "@line8", new DecimalFormat(19, 6), (decimal)i1065.line8);
            club.DB.Param(qryInsert, "@line8_3", new DecimalFormat(19, 6), (decimal)i1065.line8_3);
            club.DB.Param(qryInsert, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
            club.DB.Param(qryInsert, "@line9_3", new DecimalFormat(19, 6), (decimal)i1065.line9_3);
            club.DB.Param(qryInsert, "@line11", new DecimalFormat(19, 6), (decimal)i1065.line11);
            club.DB.Param(qryInsert, "@line11_3", new DecimalFormat(19, 6), (decimal)i1065.line11_3);
            club.DB.Param(qryInsert, "@line13a", new DecimalFormat(19, 6), (decimal)i1065.line13a);
            club.DB.Param(qryInsert, "@line13a_3", new DecimalFormat(19, 6), (decimal)i1065.line13a_3);
            club.DB.Param(qryInsert, "@line13d", new DecimalFormat(19, 6), (decimal)i1065.line13d);
            club.DB.Param(qryInsert, "@line13d_3", new DecimalFormat(19, 6), (decimal)i1065.line13d_3);
            club.DB.Param(qryInsert, "@line16d", new DecimalFormat(19, 6), (decimal)i1065.line16d);
            club.DB.Param(qryInsert, "@line16d_3", new DecimalFormat(19, 6), (decimal)i1065.line16d_3);
            club.DB.Param(qryInsert, "@line16l", new DecimalFormat(19, 6), (decimal)i1065.line16l);
            club.DB.Param(qryInsert, "@line16l_3", new DecimalFormat(19, 6), (decimal)i1065.line16l_3);
            // c_paid sits between amount groups in the same position as twi1_c_paid in the column
            // list, so the positional pairing holds.
            club.DB.Param(qryInsert, "@c_paid", i1065.c_paid);
            club.DB.Param(qryInsert, "@line_18a", new DecimalFormat(19, 6), (decimal)i1065.line_18a);
            club.DB.Param(qryInsert, "@line_18a_2", new DecimalFormat(19, 6), (decimal)i1065.line_18a_2);
            club.DB.Param(qryInsert, "@line_18a_3", new DecimalFormat(19, 6), (decimal)i1065.line_18a_3);
            club.DB.Param(qryInsert, "@line_18c", new DecimalFormat(19, 6), (decimal)i1065.line_18c);
            club.DB.Param(qryInsert, "@line_18c_3", new DecimalFormat(19, 6), (decimal)i1065.line_18c_3);
            club.DB.Param(qryInsert, "@line_19a", new DecimalFormat(19, 6), (decimal)i1065.line_19a);
            club.DB.Param(qryInsert, "@line_19a_3", new DecimalFormat(19, 6), (decimal)i1065.line_19a_3);
            club.DB.Param(qryInsert, "@line_19b", new DecimalFormat(19, 6), (decimal)i1065.line_19b);
            club.DB.Param(qryInsert, "@line_19b_3", new DecimalFormat(19, 6), (decimal)i1065.line_19b_3);
            club.DB.Param(qryInsert, "@line_20a", new DecimalFormat(19, 6), (decimal)i1065.line_20a);
            club.DB.Param(qryInsert, "@line_20a_2", new DecimalFormat(19, 6), (decimal)i1065.line_20a_2);
            club.DB.Param(qryInsert, "@line_20a_3", new DecimalFormat(19, 6), (decimal)i1065.line_20a_3);
            club.DB.Param(qryInsert, "@line_20b", new DecimalFormat(19, 6), (decimal)i1065.line_20b);
            club.DB.Param(qryInsert, "@line_20b_3", new DecimalFormat(19, 6), (decimal)i1065.line_20b_3);
            club.DB.Param(qryInsert, "@line_21", new DecimalFormat(19, 6), (decimal)i1065.line_21);
            club.DB.Param(qryInsert, "@line_21_3", new DecimalFormat(19, 6), (decimal)i1065.line_21_3);
            club.DB.Param(qryInsert, "@line_22_3", new DecimalFormat(19, 6), (decimal)i1065.line_22_3);
            club.DB.Param(qryInsert, "@att_col1", new DecimalFormat(19, 6), (decimal)i1065.att_col1);
            club.DB.Param(qryInsert, "@att_col2", new DecimalFormat(19, 6), (decimal)i1065.att_col2);
            club.DB.Param(qryInsert, "@att_col3", new DecimalFormat(19, 6), (decimal)i1065.att_col3);

            // The insert must run before the identity query below, because @@IDENTITY reports the
            // last identity value generated on the connection.
            qryInsert.ExecuteNonQuery();

            // This query is a separate command issued right after the insert. Any other insert on
            // the same connection in between would change the value it reports.
            using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (r.Read())
                {
                    // SQL Server returns @@IDENTITY as a numeric rather than an int, so the value
                    // goes through its string form. For example, 42 becomes "42" and parses to 42.
                    ret = int.Parse(r[0].ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the Member objects whose ids appear in this club's Wisconsin K-1 rows, in reader
        /// order. Ids with no match in loadAllMembers are dropped. An id that appears in several
        /// rows adds the same Member several times. With no rows the result is an empty list.
        /// </summary>
        public ArrayList MembersWithK1s_WI()
        {
            IDbCommand qryMemSearch = club.DB.Cmd(
                  "select twi2_member "
                + "  from " + this.club.DB.Prefix + "ICA_TAX12_WI_K1 "
                + "  where twi2_club =      @club");

            club.DB.Param(qryMemSearch, "@club", club.ID);

            // All members are loaded once, and each K-1 row is matched by a linear scan, so the
            // cost grows as rows times members.
            ArrayList arrMembers = club.loadAllMembers();
            ArrayList mems_k1s_done = new ArrayList();

            using (IDataReader r = qryMemSearch.ExecuteReader())
            {
                while (r.Read())
                {
                    // The cast requires twi2_member to be a non-null int column; a DBNull value
                    // throws InvalidCastException.
                    int id = (int)r["twi2_member"];
                    foreach (Member m in arrMembers)
                    {
                        if (m.ID == id)
                        {
                            mems_k1s_done.Add(m);
                            // Only the first Member with a matching ID is added, even if the
                            // loaded list holds several with that ID.
                            break;
                        }
                    }
                }
            }

            return mems_k1s_done;
        }

        /// <summary>
        /// Old Indiana rows for this club are deleted after the calculation and inside the
        /// transaction. If the calculation or insert fails, the club keeps its old Indiana rows.
        /// </summary>
        public void CalculateReportIN(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension, bool MemberOfOtherPartnership, string InterestUS, string Phone, string County, string StateOfFormation, string FirstReturn, Hashtable ssnmembers, Hashtable residents)
        {
            // The out overload does all the computing and returns the return and K-1 objects
            // without writing to the Indiana tables. All database writes happen in the transaction
            // below.
            C65IN i1065;
            ArrayList K1s;


            CalculateReportIN(ClubName, EIN,
         Street, City, State, Zip,
         ClubStartDate, PartnershipType,
         Amended, Final, Initial, FederalExtension,
         MemberOfOtherPartnership, InterestUS, Phone,
         County, StateOfFormation, FirstReturn,
        ssnmembers, residents,
        out i1065, out K1s);

            // The deletes and inserts share this transaction. Computing first keeps the
            // transaction short, because only SQL runs inside it.
            using (club.DB.BeginTran())
            {
                // ditch old data
                IDbCommand qryMemSearch = club.DB.Cmd(
                      "delete from " + this.club.DB.Prefix + "ICA_TAX12_IN_K1 "
                    + "             where tin2_club =      @club");
                // The delete is limited to club.ID, so other clubs' rows in the same prefixed
                // table are untouched.
                club.DB.Param(qryMemSearch, "@club", club.ID);
                qryMemSearch.ExecuteNonQuery();

                // The same command variable is reused for the second delete. K-1 rows are removed
                // first, then the 1065 row.
                qryMemSearch = club.DB.Cmd(
                      "delete from " + this.club.DB.Prefix + "ICA_TAX12_IN_1065 "
                    + "             where tin1_club =      @club");
                club.DB.Param(qryMemSearch, "@club", club.ID);
                qryMemSearch.ExecuteNonQuery();

                // The return is inserted before the K-1s, and the K-1s are inserted in list order,
                // which is the Members key order from the computation.
                Insert65_IN(i1065);
                foreach (CK1_IN K1 in K1s)
                    InsertK1_IN(K1);
                // Commit is reached only after both deletes and every insert return without
                // throwing.
                club.DB.CommitTran();
            }
        }

        // Pass it the idea : in = indiana
        public void CalculateReportIN(string ClubName, string EIN, 
            string Street, string City, string State, string Zip,
            DateTime ClubStartDate, int PartnershipType, 
            bool Amended, bool Final, bool Initial, bool FederalExtension, 
            bool MemberOfOtherPartnership, string InterestUS, string Phone,
            string County, string StateOfFormation, string FirstReturn,
            Hashtable ssnmembers, Hashtable residents, 
            out C65IN i1065, out ArrayList K1s)
        {
            C1065 c1065 = new C1065();
            CSchedD c_sched_d = new CSchedD();
            // Load from compliance
            Load(c1065, c_sched_d);

            // Distributions
            double distInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
            // Regular and money-market dividend totals are summed, so both count as dividends in
            // line1.
            double distDividend = GetDistributionTotal(TAccount.DIST_DIVIDEND)
                                + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double distQDividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double distSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
            double distLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double distSTCGPost55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double distLTCGPost55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double dist5YearCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double distCharity = GetDistributionTotal(TAccount.DIST_CHARITY);
            double distIncome = GetDistributionTotal(TAccount.DIST_INCOME);
            // The sign of the expense total is flipped: a total of -300 becomes 300.
            double distExpense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double distForeignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double distTaxFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double distExpenseNoDeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            // For example, a totalDistributed of 10000, with 200 of non-deductible expense and 300
            // of tax-free interest, gives 9500.
            double distForTax = totalDistributed - distExpenseNoDeduct - distTaxFreeInterest; // Includes expenses, taxfree gone.

            // create new 1065
            i1065 = new C65IN();
            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;

            // get clean ein
            i1065.club_ein = "";
            // Only digits are kept, and a dash is inserted after the second one. For example, "12
            // 3456789" becomes "123456789" and then "12-3456789". Two or fewer digits get no dash.
            foreach (char c in EIN)
                if (c >= '0' && c <= '9')
                    i1065.club_ein += c;
            if (i1065.club_ein.Length > 2)
                i1065.club_ein = i1065.club_ein.Insert(2, "-");

            // get clean phone
            i1065.club_phone = "";
            // Only digits are kept. The dash goes in first, because adding the spaces first would
            // shift index 6. For example, "(123) 456-7890" gives "1234567890", then "123456-7890",
            // then "123    456-7890". Four to six digits get only the spaces; three or fewer stay
            // unchanged.
            foreach (char ch in Phone)
                if (ch >= '0' && ch <= '9')
                    i1065.club_phone += ch;
            if (i1065.club_phone.Length > 6)
                i1065.club_phone = i1065.club_phone.Substring(0, 6) + "-" + i1065.club_phone.Substring(6);
            if (i1065.club_phone.Length > 3)
                i1065.club_phone = i1065.club_phone.Substring(0, 3) + "    " + i1065.club_phone.Substring(3);

            i1065.club_county = County;
            // The business code is a fixed spaced-out string, the same for every club.
            i1065.club_business_code = "5  2  5  9  9  0"; 
            // Only an empty string falls back to "IN"; a null StateOfFormation is not equal to ""
            // and is stored as null.
            i1065.club_founding_state = StateOfFormation != "" ? StateOfFormation : "IN";
            // ToShortDateString follows the current culture's short date pattern, so the stored
            // text depends on the machine's culture.
            i1065.club_founding_year = ClubStartDate.ToShortDateString();
            i1065.initial_return_year = FirstReturn;

            // for 1065
            i1065.c_llc = PartnershipType == 2;
            i1065.c_amended = Amended;
            i1065.c_final = Final;
            i1065.c_initial = Initial;
            i1065.c_extension = FederalExtension;
            i1065.c_member_of_other = MemberOfOtherPartnership;

            // totals
            i1065.line1 = distInterest + distDividend + distSTCG + distLTCG + dist5YearCG + distIncome;
            // If InterestUS does not parse in the current culture, line2e becomes 0. Line2g is the
            // negated line2e, and line3 adds it to line1. With line1 at 675 and "150", line2g is
            // -150 and line3 is 525.
            double.TryParse(InterestUS, out i1065.line2e);
            i1065.line2g = -i1065.line2e;
            i1065.line3 = i1065.line1 + i1065.line2g;
            i1065.line4 = 0;

            // 1-1-2013 Added for start dates on or applicable to 2013
                if (this.StartDate.Year > 2012)
                {
                    i1065.year_start_day = this.StartDate.Day.ToString();
                    i1065.year_start_month = this.StartDate.Month.ToString();
                    i1065.year_end_day = this.EndDate.Day.ToString();
                    i1065.year_end_month = this.EndDate.Month.ToString();
                    i1065.year_end_year = this.EndDate.Year.ToString();
                }

            // ArrayList to store all K-1s
            K1s = new ArrayList();
            // This parses the same InterestUS string again, so it equals line2e and is 0 when
            // parsing fails.
            double interestPercentage = 0;
            double.TryParse(InterestUS, out interestPercentage);
            // iterate through the members
            foreach (int id in Members.Keys)
            {
                // copy member to a new 1065 k-1
                DistMember dm = (DistMember)Members[id];
                CK1_IN K1 = new CK1_IN();

            // Ratio
            double startRatio = totalStartUnits;
            double endRatio = totalEndUnits;
            // Ratio fix
            if (endRatio < 0.003) endRatio = 0;

            // Opps
            double opsStartRatio = totalStartUnitsPlusAnnounced;
            double opsEndRatio = totalEndUnitsPlusAnnounced;
            // Ratio fix
            if (opsEndRatio < 0.003) opsEndRatio = 0;

            double ratio = 0.0;
            if (startRatio != 0)
                ratio = 100 * (dm.StartUnits) / startRatio;
            double pct = 0.0;
            if (endRatio != 0)
                pct = 100 * (dm.EndUnits) / endRatio;
            double opsRatio = 0.0;
            if (opsStartRatio != 0)
                opsRatio = 100 * (dm.StartUnitsPlusAnnounced) / opsStartRatio;
            double opsPct = 0.0;
            // End units plus announced units; for example, 30 out of 240 gives 12.5. This is the
            // value stored as the K-1 percentage.
            if (opsEndRatio != 0)
                opsPct = 100 * (dm.EndUnitsPlusAnnounced) / opsEndRatio;
            // Basic info
            K1.percentage = opsPct;
            K1.first_name = dm.FirstName;
                K1.last_name = dm.LastName;

                // pull out the ssn
                K1.ssn = dm.SSN;
                // The member's own SSN is kept unless it is exactly empty; only then is it taken
                // from ssnmembers by member id. A null SSN is not replaced.
                if (K1.ssn == "" && ssnmembers.ContainsKey(id))
                    K1.ssn = (string)ssnmembers[id];
                K1.state = dm.State;
                // Being in residents overrides the member's own state with "IN".
                if (residents.ContainsKey(id))
                    K1.state = "IN";

                K1.club_ein = i1065.club_ein;
                K1.club_name = i1065.club_name;

                // k1 line 5 = interest
                double interest = GetMemberAllocation(id, TAccount.DIST_INTEREST);
                double dividend = GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
                double qualifiedDividend = GetMemberAllocation(id, TAccount.DIST_QDIVIDEND);
                double stcg = GetMemberAllocation(id, TAccount.DIST_US_STCG);
                double stcgPost55 = GetMemberAllocation(id, TAccount.DIST_US_STCG_POST_55);
                double ltcg = GetMemberAllocation(id, TAccount.DIST_US_LTCG);
                double ltcgPost55 = GetMemberAllocation(id, TAccount.DIST_US_LTCG_POST_55);
                double fcg = GetMemberAllocation(id, TAccount.DIST_US_5YCG);
                double income = GetMemberAllocation(id, TAccount.DIST_INCOME);
                double charity = GetMemberAllocation(id, TAccount.DIST_CHARITY);
                double expense = GetMemberAllocation(id, TAccount.DIST_EXPENSE);
                // forTax is the member's end-unit share of TotalForTax; for example, 8000 at 12.5
                // gives 1000.
                double forTax = (TotalForTax * pct) / 100;
                double foreignTax = GetMemberAllocation(id, TAccount.DIST_FOREIGN_TAX);
                double taxFreeInterest = GetMemberAllocation(id, TAccount.DIST_TAX_FREE_INTEREST);
                double expenseNoDeduct = GetMemberAllocation(id, TAccount.DIST_EXPENSE_NODEDUCT);

                // Only residents get income lines. Nonresidents get only tax_withheld "0", and
                // their lines keep C65IN defaults.
                if (residents.ContainsKey(id))
                {
                    K1.line5 = interest;
                    K1.line6 = dividend;
                    K1.line8 = stcg;
                    K1.line9a = ltcg + fcg;
                    K1.line11 = income;
                    // Line14 adds the five lines; for example, 40 + 80 + 10 + (100 + 0) + 20 =
                    // 250.
                    K1.line14 = K1.line5 + K1.line6 + K1.line8 + K1.line9a + K1.line11;
                    // The parsed InterestUS amount is split by the member's share of the interest
                    // distributed, then negated. For example, 150 with 40 of 400 gives -15. When
                    // distInterest is zero, both fields keep their defaults.
                    if (distInterest != 0)
                        K1.line15_2e = -interestPercentage * interest / distInterest;
                    K1.line15a = K1.line15_2e;
                }
                else
                {
                    K1.tax_withheld = "0";
                }

            // 1-1-2013 Added for start dates on or applicable to 2013
            if (this.StartDate.Year > 2012)
            {
                // The K-1s use the same period guard and the same unpadded values as the return.
                K1.year_start_day = this.StartDate.Day.ToString();
                K1.year_start_month = this.StartDate.Month.ToString();
                K1.year_end_day = this.EndDate.Day.ToString();
                K1.year_end_month = this.EndDate.Month.ToString();
                K1.year_end_year = this.EndDate.Year.ToString();
            }

            // memId is what links the K-1 to residents in the counting pass below, and to the
            // valuation-ratio lookup.
            K1.memId = id;
            K1s.Add(K1);
            } // next member

            // update 1065 with counts
            i1065.num_partners = K1s.Count;
            i1065.num_nonres_partners = 0;
            foreach (CK1_IN K1 in K1s)
            {
                // Residents get their flag here rather than in the loop above. For example, 10
                // K-1s with 7 residents gives 3 nonresidents.
                if (residents.ContainsKey(K1.memId))
                    K1.resident = true;
                else
                    i1065.num_nonres_partners++;
            }

        // 7-2016 percentage fix
        // Algorithm:
        // 	scan list for zero percents. 
        // if all percents are zero:
        // 	then take the unit ratio of each member at the most recent valuation date
        // 	and move it into the record.
        {
                        // Check to see if percents are zero.
                        bool percents_are_zero = true;
                        // Math.Round uses banker's rounding, so 0.4 and 0.5 both round to 0 and
                        // count as zero, while 1.5 rounds to 2. An empty K-1 list leaves the flag
                        // true.
                        foreach (CK1_IN k1 in K1s)
                            if (Math.Round(k1.percentage) > 0.01)
                                percents_are_zero = false;
                        if (percents_are_zero)
                        {
                            // Is a valuation date used this year? Use the most recent to as-of date:
                            DateTime asOfDate = DateTime.Now;
                            // asOfDate starts at the current time and is replaced through ref. If
                            // MostRecent returns false, the percentages stay as computed.
                            if (ValuationDate.MostRecent(club, ref asOfDate))
                            {
                                // Yes.
                                // loop of those K-1s 
                                foreach (CK1_IN k1 in K1s)
                                {

                                    // These are reset for each K-1 before GetValuationUnitRatio
                                    // fills them through ref.
                                    double memberUnitsAsOf = 0;
                                    double clubUnitsAsOf = 0;
                                    // for the most recent valuation date
                                    AccountingBusinessLogic.GetValuationUnitRatio(club, k1.memId, asOfDate, ref memberUnitsAsOf, ref clubUnitsAsOf);
                                    // Update percentage
                                    if (Math.Abs(clubUnitsAsOf) > 0.01)
                                    {
                                        // Only the percentage changes; the income lines stay as
                                        // allocated. Club totals of 0.01 or less in absolute value
                                        // skip the update. For example, 50 member units out of 400
                                        // gives 12.5.
                                        k1.percentage = 100 * memberUnitsAsOf / clubUnitsAsOf;
                                    }
                                }
                            }
                        }
                    }
        }

    // simple lookup in members
    public CK1_IN getK1_IN(int MemberID)
    {
        // A new CK1_IN is returned even when no row matches, with memId and all fields left at
        // their defaults. Only the first matching row is read.
        CK1_IN ret = new CK1_IN();

        IDbCommand qryMemSearch = club.DB.Cmd(
              "select *  "
            + "  from " + this.club.DB.Prefix + "ICA_TAX12_IN_K1 "
            + "  where tin2_club =      @club and tin2_member=@member"
            );

        club.DB.Param(qryMemSearch, "@club", club.ID);
        club.DB.Param(qryMemSearch, "@member", MemberID);

        using (IDataReader r = qryMemSearch.ExecuteReader())
        {
            if (r.Read())
            {
                ret.memId= MemberID;
                // Each column is cast directly, so a DBNull in any of them throws
                // InvalidCastException.
                ret.club_ein = (string)r["tin2_club_ein"];
                ret.club_name = (string)r["tin2_club_name"];
                ret.ssn = (string)r["tin2_ssn"];
                ret.first_name = (string)r["tin2_first_name"];
                ret.last_name = (string)r["tin2_last_name"];
                ret.tax_withheld = (string)r["tin2_tax_withheld"];
                ret.resident = (bool)r["tin2_resident"];
                ret.state = (string)r["tin2_state"];
                ret.year_start_month = (string)r["tin2_year_start_month"];
                ret.year_start_day = (string)r["tin2_year_start_day"];
                ret.year_end_month = (string)r["tin2_year_end_month"];
                ret.year_end_day = (string)r["tin2_year_end_day"];
                ret.year_end_year = (string)r["tin2_year_end_year"];
                // Amounts are stored as decimal, so the boxed value is unboxed to decimal first.
                // Casting the object straight to double would throw InvalidCastException.
                ret.percentage = (double)((decimal)r["tin2_percentage"]);
                ret.line5 = (double)((decimal)r["tin2_line5"]);
                ret.line6 = (double)((decimal)r["tin2_line6"]);
                ret.line8 = (double)((decimal)r["tin2_line8"]);
                ret.line9a= (double)((decimal)r["tin2_line9a"]);
                ret.line11= (double)((decimal)r["tin2_line11"]);
                ret.line14 = (double)((decimal)r["tin2_line14"]);
                ret.line15_2e = (double)((decimal)r["tin2_line15_2e"]);
                ret.line15a = (double)((decimal)r["tin2_line15a"]);
        }
        }
            return ret;
    }
        #endregion

    }
}
