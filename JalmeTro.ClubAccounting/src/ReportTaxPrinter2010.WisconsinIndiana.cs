/*
 * Builds and stores partnership tax return data for the current club, in WI and IN tables. For WI,
 * it inserts one 1065 row and lists the members that have stored K1 rows. For IN, it computes a
 * return and one K1 per member from the club's distribution totals, unit totals and per-member
 * allocations, then replaces the club's stored IN rows inside one transaction. getK1_IN reads one
 * member's stored IN K1 back. Every query is filtered or stamped with club.ID, so clubs' rows stay
 * apart, and the calculation reads report state such as StartDate, EndDate, Members and the unit
 * totals.
 */
namespace JalmeTro.ClubAccounting {

using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

public partial class ReportTaxPrinter2010 : Report
{

    /// <summary>
    /// Inserts one WI 1065 row for the current club from the fields of i1065 and returns the
    /// identity value generated for it, or 0 when the identity query yields no row. Each column in
    /// the list pairs by position with the parameter at the same position in the values list, so a
    /// new field must be added at the same place in both lists and bound below.
    /// </summary>
    private int Insert1065_WI(C1065WI i1065)
    {
        // n keeps 0 unless the identity read succeeds, and 0 is what the caller gets on that path.
        int n = 0;

        // The table name is prefixed with club.DB.Prefix, and all values go in through named
        // parameters rather than being joined into the SQL text.
        IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX10_WI_1065 " +
        "(" +
        "       twi1_club  			" +
        "       ,       twi1_club_name 			" +
        "       ,       twi1_club_ein 			" +
        "       ,       twi1_club_address 			" +
        "       ,       twi1_club_business_code 			" +
        "       ,       twi1_club_city 			" +
        "       ,       twi1_club_state 			" +
        "       ,       twi1_club_zip 			" +
        "       ,       twi1_club_formation_state 			" +
        "       ,       twi1_club_formation_year 			" +
        "       ,       twi1_contact_person 			" +
        "       ,       twi1_contact_phone 			" +
        "       ,       twi1_contact_fax 			" +
        "       ,       twi1_c1_partnership 			" +
        "       ,       twi1_c2_llp 			" +
        "       ,       twi1_c3_lp 			" +
        "       ,       twi1_c4_llc 			" +
        "       ,       twi1_c5_other 			" +
        "       ,       twi1_c_amended 			" +
        "       ,       twi1_c_final 			" +
        "       ,       twi1_num_partners 			" +
        "       ,       twi1_num_nonres_partners 			" +
        "       ,       twi1_line5 			" +
        "       ,       twi1_line5_2 			" +
        "       ,       twi1_line5_3 			" +
        "       ,       twi1_line6 			" +
        "       ,       twi1_line6_3 			" +
        "       ,       twi1_line8 			" +
        "       ,       twi1_line8_3 			" +
        "       ,       twi1_line9 			" +
        "       ,       twi1_line9_3 			" +
        "       ,       twi1_line11 			" +
        "       ,       twi1_line11_3 			" +
        "       ,       twi1_line13a 			" +
        "       ,       twi1_line13a_3 			" +
        "       ,       twi1_line13d 			" +
        "       ,       twi1_line13d_3 			" +
        "       ,       twi1_line16d 			" +
        "       ,       twi1_line16d_3 			" +
        "       ,       twi1_line16l 			" +
        "       ,       twi1_line16l_3 			" +
        "       ,       twi1_c_paid 			" +
        "       ,       twi1_line_18a 			" +
        "       ,       twi1_line_18a_2 			" +
        "       ,       twi1_line_18a_3 			" +
        "       ,       twi1_line_18c 			" +
        "       ,       twi1_line_18c_3 			" +
        "       ,       twi1_line_19a 			" +
        "       ,       twi1_line_19a_3 			" +
        "       ,       twi1_line_19b 			" +
        "       ,       twi1_line_19b_3 			" +
        "       ,       twi1_line_20a 			" +
        "       ,       twi1_line_20a_2 			" +
        "       ,       twi1_line_20a_3 			" +
        "       ,       twi1_line_20b 			" +
        "       ,       twi1_line_20b_3 			" +
        "       ,       twi1_line_21 			" +
        "       ,       twi1_line_21_3 			" +
        "       ,       twi1_line_22_3 			" +
        "       ,       twi1_att_col1 			" +
        "       ,       twi1_att_col2 			" +
        "       ,       twi1_att_col3 			" +
        "    )" +
        "  values " +
        "  (" +
        "      @club                " +
        "       ,       @club_name 			" +
        "       ,       @club_ein 			" +
        "       ,       @club_address 			" +
        "       ,       @club_business_code 			" +
        "       ,       @club_city 			" +
        "       ,       @club_state 			" +
        "       ,       @club_zip 			" +
        "       ,       @club_formation_state 			" +
        "       ,       @club_formation_year 			" +
        "       ,       @contact_person 			" +
        "       ,       @contact_phone 			" +
        "       ,       @contact_fax 			" +
        "       ,       @c1_partnership 			" +
        "       ,       @c2_llp 			" +
        "       ,       @c3_lp 			" +
        "       ,       @c4_llc 			" +
        "       ,       @c5_other 			" +
        "       ,       @c_amended 			" +
        "       ,       @c_final 			" +
        "       ,       @num_partners 			" +
        "       ,       @num_nonres_partners 			" +
        "       ,       @line5 			" +
        "       ,       @line5_2 			" +
        "       ,       @line5_3 			" +
        "       ,       @line6 			" +
        "       ,       @line6_3 			" +
        "       ,       @line8 			" +
        "       ,       @line8_3 			" +
        "       ,       @line9 			" +
        "       ,       @line9_3 			" +
        "       ,       @line11 			" +
        "       ,       @line11_3 			" +
        "       ,       @line13a 			" +
        "       ,       @line13a_3 			" +
        "       ,       @line13d 			" +
        "       ,       @line13d_3 			" +
        "       ,       @line16d 			" +
        "       ,       @line16d_3 			" +
        "       ,       @line16l 			" +
        "       ,       @line16l_3 			" +
        "       ,       @c_paid 			" +
        "       ,       @line_18a 			" +
        "       ,       @line_18a_2 			" +
        "       ,       @line_18a_3 			" +
        "       ,       @line_18c 			" +
        "       ,       @line_18c_3 			" +
        "       ,       @line_19a 			" +
        "       ,       @line_19a_3 			" +
        "       ,       @line_19b 			" +
        "       ,       @line_19b_3 			" +
        "       ,       @line_20a 			" +
        "       ,       @line_20a_2 			" +
        "       ,       @line_20a_3 			" +
        "       ,       @line_20b 			" +
        "       ,       @line_20b_3 			" +
        "       ,       @line_21 			" +
        "       ,       @line_21_3 			" +
        "       ,       @line_22_3 			" +
        "       ,       @att_col1 			" +
        "       ,       @att_col2 			" +
        "       ,       @att_col3 			" +
        "    )"
                                        );

        // The club column comes from club.ID, not from i1065, so the row is stamped with the club
        // this report runs for.
        club.DB.Param(cmd, "@club", club.ID);
        // Text fields are bound with a 100-character string format, while the amounts further down
        // use a decimal format of precision 19 and scale 6.
        club.DB.Param(cmd, "@club_name", new StringFormat(100), i1065.club_name);
        club.DB.Param(cmd, "@club_ein", new StringFormat(100), i1065.club_ein);
        club.DB.Param(cmd, "@club_address", new StringFormat(100), i1065.club_address);
        club.DB.Param(cmd, "@club_business_code", new StringFormat(100), i1065.club_business_code);
        club.DB.Param(cmd, "@club_city", new StringFormat(100), i1065.club_city);
        club.DB.Param(cmd, "@club_state", new StringFormat(100), i1065.club_state);
        club.DB.Param(cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
        club.DB.Param(cmd, "@club_formation_state", new StringFormat(100), i1065.club_formation_state);
        club.DB.Param(cmd, "@club_formation_year", new StringFormat(100), i1065.club_formation_year);
        club.DB.Param(cmd, "@contact_person", new StringFormat(100), i1065.contact_person);
        club.DB.Param(cmd, "@contact_phone", new StringFormat(100), i1065.contact_phone);
        club.DB.Param(cmd, "@contact_fax", new StringFormat(100), i1065.contact_fax);
        // Check-box flags and partner counts pass straight to Param with no format object.
        club.DB.Param(cmd, "@c1_partnership", i1065.c1_partnership);
        club.DB.Param(cmd, "@c2_llp", i1065.c2_llp);
        club.DB.Param(cmd, "@c3_lp", i1065.c3_lp);
        club.DB.Param(cmd, "@c4_llc", i1065.c4_llc);
        club.DB.Param(cmd, "@c5_other", i1065.c5_other);
        club.DB.Param(cmd, "@c_amended", i1065.c_amended);
        club.DB.Param(cmd, "@c_final", i1065.c_final);
        club.DB.Param(cmd, "@num_partners", i1065.num_partners);
        club.DB.Param(cmd, "@num_nonres_partners", i1065.num_nonres_partners);
        // Each double is cast to decimal before binding, and a NaN or infinite value makes that
        // cast throw OverflowException before the command runs.
        club.DB.Param(cmd, "@line5", new DecimalFormat(19, 6), (decimal)i1065.line5);
        club.DB.Param(cmd, "@line5_2", new DecimalFormat(19, 6), (decimal)i1065.line5_2);
        club.DB.Param(cmd, "@line5_3", new DecimalFormat(19, 6), (decimal)i1065.line5_3);
        club.DB.Param(cmd, "@line6", new DecimalFormat(19, 6), (decimal)i1065.line6);
        club.DB.Param(cmd, "@line6_3", new DecimalFormat(19, 6), (decimal)i1065.line6_3);
        club.DB.Param(cmd, "@line8", new DecimalFormat(19, 6), (decimal)i1065.line8);
        club.DB.Param(cmd, "@line8_3", new DecimalFormat(19, 6), (decimal)i1065.line8_3);
        club.DB.Param(cmd, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
        club.DB.Param(cmd, "@line9_3", new DecimalFormat(19, 6), (decimal)i1065.line9_3);
        club.DB.Param(cmd, "@line11", new DecimalFormat(19, 6), (decimal)i1065.line11);
        club.DB.Param(cmd, "@line11_3", new DecimalFormat(19, 6), (decimal)i1065.line11_3);
        club.DB.Param(cmd, "@line13a", new DecimalFormat(19, 6), (decimal)i1065.line13a);
        club.DB.Param(cmd, "@line13a_3", new DecimalFormat(19, 6), (decimal)i1065.line13a_3);
        club.DB.Param(cmd, "@line13d", new DecimalFormat(19, 6), (decimal)i1065.line13d);
        club.DB.Param(cmd, "@line13d_3", new DecimalFormat(19, 6), (decimal)i1065.line13d_3);
        club.DB.Param(cmd, "@line16d", new DecimalFormat(19, 6), (decimal)i1065.line16d);
        club.DB.Param(cmd, "@line16d_3", new DecimalFormat(19, 6), (decimal)i1065.line16d_3);
        club.DB.Param(cmd, "@line16l", new DecimalFormat(19, 6), (decimal)i1065.line16l);
        club.DB.Param(cmd, "@line16l_3", new DecimalFormat(19, 6), (decimal)i1065.line16l_3);
        club.DB.Param(cmd, "@c_paid", i1065.c_paid);
        club.DB.Param(cmd, "@line_18a", new DecimalFormat(19, 6), (decimal)i1065.line_18a);
        club.DB.Param(cmd, "@line_18a_2", new DecimalFormat(19, 6), (decimal)i1065.line_18a_2);
        club.DB.Param(cmd, "@line_18a_3", new DecimalFormat(19, 6), (decimal)i1065.line_18a_3);
        club.DB.Param(cmd, "@line_18c", new DecimalFormat(19, 6), (decimal)i1065.line_18c);
        club.DB.Param(cmd, "@line_18c_3", new DecimalFormat(19, 6), (decimal)i1065.line_18c_3);
        club.DB.Param(cmd, "@line_19a", new DecimalFormat(19, 6), (decimal)i1065.line_19a);
        club.DB.Param(cmd, "@line_19a_3", new DecimalFormat(19, 6), (decimal)i1065.line_19a_3);
        club.DB.Param(cmd, "@line_19b", new DecimalFormat(19, 6), (decimal)i1065.line_19b);
        club.DB.Param(cmd, "@line_19b_3", new DecimalFormat(19, 6), (decimal)i1065.line_19b_3);
        club.DB.Param(cmd, "@line_20a", new DecimalFormat(19, 6), (decimal)i1065.line_20a);
        club.DB.Param(cmd, "@line_20a_2", new DecimalFormat(19, 6), (decimal)i1065.line_20a_2);
        club.DB.Param(cmd, "@line_20a_3", new DecimalFormat(19, 6), (decimal)i1065.line_20a_3);
        club.DB.Param(cmd, "@line_20b", new DecimalFormat(19, 6), (decimal)i1065.line_20b);
        club.DB.Param(cmd, "@line_20b_3", new DecimalFormat(19, 6), (decimal)i1065.line_20b_3);
        club.DB.Param(cmd, "@line_21", new DecimalFormat(19, 6), (decimal)i1065.line_21);
        club.DB.Param(cmd, "@line_21_3", new DecimalFormat(19, 6), (decimal)i1065.line_21_3);
        club.DB.Param(cmd, "@line_22_3", new DecimalFormat(19, 6), (decimal)i1065.line_22_3);
        club.DB.Param(cmd, "@att_col1", new DecimalFormat(19, 6), (decimal)i1065.att_col1);
        club.DB.Param(cmd, "@att_col2", new DecimalFormat(19, 6), (decimal)i1065.att_col2);
        club.DB.Param(cmd, "@att_col3", new DecimalFormat(19, 6), (decimal)i1065.att_col3);
        cmd.ExecuteNonQuery();

        //get the inserted id
        using (IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
        {
            // select @@IDENTITY returns the last identity value created in the session, so nothing
            // else may insert between the ExecuteNonQuery above and this read.
            if (dr.Read())
            {
                // Parsing the string form accepts whatever numeric type the provider returns, and
                // a value beyond int range makes int.Parse throw OverflowException.
                n = int.Parse(dr[0].ToString());
            }
        }

        return n;
    }

    /// <summary>
    /// Returns the Member objects from the club's full member list whose IDs appear in the club's
    /// WI K1 rows, in the order the rows are read. A row whose member is not in the loaded list is
    /// skipped, and a member with two K1 rows is added twice.
    /// </summary>
    public ArrayList MembersWithK1s_WI()
    {
        IDbCommand cmd = club.DB.Cmd("select twi2_member " +
        "  from " + club.DB.Prefix + "ICA_TAX10_WI_K1 " +
        "  where twi2_club =      @club"
        );

        club.DB.Param(cmd, "@club", club.ID);

        // All members are loaded once before the reader opens, so matching inside the loop needs
        // no further query, but each row scans the list linearly.
        ArrayList members = club.loadAllMembers();
        ArrayList membersWithK1 = new ArrayList();

        using (IDataReader dr = cmd.ExecuteReader())
        {
            while (dr.Read())
            {
                // The cast requires the column to hold a non-null int, and a DBNull value throws
                // InvalidCastException.
                int memberId = (int)dr["twi2_member"];
                foreach (Member m in members)
                {
                    if (m.ID == memberId)
                    {
                        membersWithK1.Add(m);
                        // Stops at the first member with a matching ID.
                        break;
                    }
                }
            }
        }


        return membersWithK1;
    }

    /// <summary>
    /// Replaces the stored IN return: computes this club's K1 rows and the return again, then
    /// removes the stored ones and saves the new ones in one transaction. The K1 rows are deleted
    /// first.
    /// </summary>
    public void CalculateReportIN(string ClubName, string EIN, string Street, string City, string State, string Zip,
                                  DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial,
                                  bool FederalExtension, bool MemberOfOtherPartnership, string InterestUS,
                                  string Phone, string County, string StateOfFormation, string FirstReturn,
                                  Hashtable ssnmembers, Hashtable residents)
    {
        C65IN i1065;
        ArrayList K1s;

        // The computation runs before the transaction opens, so if it throws, no stored rows have
        // been touched.
        CalculateReportIN(ClubName, EIN, Street, City, State, Zip,
                          ClubStartDate, PartnershipType, Amended, Final, Initial,
                          FederalExtension, MemberOfOtherPartnership, InterestUS,
                          Phone, County, StateOfFormation, FirstReturn,
                          ssnmembers, residents, out i1065, out K1s);

        // The deletes run inside this transaction, so a failed insert leaves the club's stored IN
        // return in place.
        using (club.DB.BeginTran())
        {
            // REMOVE FROM DB ALL THE REPORTS
            IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_IN_K1 " +
            "  where tin2_club =      @club"
                );
            club.DB.Param(cmd, "@club", club.ID);
            cmd.ExecuteNonQuery();

            cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_IN_1065 " +
                "  where tin1_club =      @club"
                );
            club.DB.Param(cmd, "@club", club.ID);
            cmd.ExecuteNonQuery();

            // The new return row is written before its K1 rows, and each K1 in the computed list
            // gets its own insert.
            Insert65_IN(i1065);
            foreach (CK1_IN k1 in K1s)
                InsertK1_IN(k1);
            // The commit is the last step, reached only after every insert has run.
            club.DB.CommitTran();
        }
    }

    /// <summary>
    /// Computes the IN return and one K1 per key in Members without touching the database, handing
    /// both back through i1065 and K1s. Header fields come from the arguments, return lines from
    /// club distribution totals, and each K1 from that member's allocations. Membership in
    /// residents decides which K1s get income lines. If every rounded percentage comes out zero,
    /// percentages are taken instead from unit ratios at the most recent valuation date.
    /// </summary>
    public void CalculateReportIN(string ClubName, string EIN, string Street, string City, 
                                  string State, string Zip,
                                  DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial,
                                  bool FederalExtension, bool MemberOfOtherPartnership, string InterestUS,
                                  string Phone, string County, string StateOfFormation, string FirstReturn,
                                  Hashtable ssnmembers, Hashtable residents,
                                  out C65IN i1065, out ArrayList K1s)
    {
        /* LOAD ALLOCATIONS */
        C1065 c1065 = new C1065();
        CSchedD cSchedD = new CSchedD();
        Load(c1065, cSchedD);

        // calculate new totals page 1 - page 2
        double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
        // Money-market dividends are added into the dividend total together with ordinary
        // dividends.
        double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
        double qdividends = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
        double gains_stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
        double gains_ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
        double gains_stcg_post55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
        double gains_ltcg_post55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
        double gains_2g = GetDistributionTotal(TAccount.DIST_US_5YCG);
        double charity = GetDistributionTotal(TAccount.DIST_CHARITY);
        double other = GetDistributionTotal(TAccount.DIST_INCOME);
        double expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
        double foreign_tax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
        double tax_free_interest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
        double expenses_nodeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
        double net_total = totalDistributed - expenses_nodeduct - tax_free_interest;

        i1065 = new C65IN();
        i1065.club_name = ClubName;
        i1065.club_address = Street;
        i1065.club_city = City;
        i1065.club_state = State;
        i1065.club_zip = Zip;

        // EIN
        i1065.club_ein = "";
        // Keeps only the digits of EIN and puts a hyphen after the first two, so "12 3456789"
        // becomes "123456789" and then "12-3456789". With two or fewer digits no hyphen is added,
        // and a null EIN throws in the foreach.
        foreach (char c in EIN)
        {
            if (c >= '0' && c <= '9') i1065.club_ein += c;
        }
        if (i1065.club_ein.Length > 2) i1065.club_ein = i1065.club_ein.Insert(2, "-");

        i1065.club_phone = "";
        // Phone digits are stripped the same way. The hyphen goes in at index 6 before the spaces
        // at index 3, so both indexes refer to the bare digits: "1234567890" becomes "123456-7890"
        // and then "123    456-7890". Three or fewer digits stay unchanged.
        foreach (char c in Phone)
        {
            if (c >= '0' && c <= '9') i1065.club_phone += c;
        }
        if (i1065.club_phone.Length > 6) i1065.club_phone = i1065.club_phone.Substring(0, 6) + "-" + i1065.club_phone.Substring(6);
        if (i1065.club_phone.Length > 3) i1065.club_phone = i1065.club_phone.Substring(0, 3) + "    " + i1065.club_phone.Substring(3);

        i1065.club_county = County;
        i1065.club_business_code = "5  2  5  9  9  0";
        // An empty StateOfFormation falls back to "IN", and any other value, null included, is
        // kept as given.
        i1065.club_founding_state = StateOfFormation != "" ? StateOfFormation : "IN";
        // ToShortDateString follows the current culture, so the stored text depends on the
        // machine's date settings.
        i1065.club_founding_year = ClubStartDate.ToShortDateString();
        i1065.initial_return_year = FirstReturn;
        // The LLC box is checked only when PartnershipType is 2, and every other type code leaves
        // it false.
        i1065.c_llc = PartnershipType == 2;
        i1065.c_amended = Amended;
        i1065.c_final = Final;
        i1065.c_initial = Initial;
        i1065.c_extension = FederalExtension;
        i1065.c_member_of_other = MemberOfOtherPartnership;
        // line1 sums interest, dividends, short-term, long-term and five-year gains and other
        // income. Charity, expenses and the post-55 gain totals are not part of it.
        i1065.line1 = interest + dividends + gains_stcg + gains_ltcg + gains_2g + other;
        // If InterestUS does not parse, TryParse sets line2e to 0, so line3 equals line1.
        // Otherwise line3 is line1 minus the entered amount: line1 of 1,000 with InterestUS "200"
        // gives line2g -200 and line3 800.
        double.TryParse(InterestUS, out i1065.line2e);
        i1065.line2g = -i1065.line2e;
        i1065.line3 = i1065.line1 + i1065.line2g;
        i1065.line4 = 0;

        // Period fields are filled only when the report period starts after 2010. For earlier
        // starts they keep whatever C65IN sets when constructed.
        if (StartDate.Year > 2010)
        {
            i1065.year_start_day = StartDate.Day.ToString();
            i1065.year_start_month = StartDate.Month.ToString();
            i1065.year_end_day = EndDate.Day.ToString();
            i1065.year_end_month = EndDate.Month.ToString();
            i1065.year_end_year = EndDate.Year.ToString();
        }

        /* CALCULATING K1s */
        K1s = new ArrayList();

        double interestUS;
        // The entered US interest is parsed again here for splitting among residents. Text that
        // does not parse gives 0, so every resident's share computes to 0.
        double.TryParse(InterestUS, out interestUS);

        foreach (int memId in Members.Keys)
        {
            DistMember dm = (DistMember)Members[memId];
            CK1_IN k1 = new CK1_IN();

            // Club-wide unit totals are the same for every member. An end total below .003 counts
            // as zero, which leaves the end percentages at 0 instead of dividing by a near-zero
            // remainder.
            double ST = totalStartUnits;
            double ET = totalEndUnits;
            if (ET < .003) ET = 0;

            double PSTA = totalStartUnitsPlusAnnounced;
            double PET = totalEndUnitsPlusAnnounced;
            if (PET < .003) PET = 0;

            // Each percentage is the member's units over the club total times 100, or 0 when that
            // total is 0; 25 of 200 units gives 12.5.
            double startPerc = 0;
            if (ST != 0) startPerc = (100.0 * dm.StartUnits) / ST;
            double endPerc = 0;
            if (ET != 0) endPerc = (100.0 * dm.EndUnits) / ET;

            double startPercPlusAnnounced = 0;
            if (PSTA != 0) startPercPlusAnnounced = (100.0 * dm.StartUnitsPlusAnnounced) / PSTA;
            double endPercPlusAnnounced = 0;
            if (PET != 0) endPercPlusAnnounced = (100.0 * dm.EndUnitsPlusAnnounced) / PET;

            // The K1 percentage is the member's end share counting announced units.
            k1.percentage = endPercPlusAnnounced;

            k1.first_name = dm.FirstName;
            k1.last_name = dm.LastName;

            k1.ssn = dm.SSN;
            // The SSN from ssnmembers is used only when the member record's SSN is empty.
            if (k1.ssn == "" && ssnmembers.ContainsKey(memId)) k1.ssn = (string)ssnmembers[memId];

            k1.state = dm.State;
            // Being in residents overrides the member's own state with "IN".
            if (residents.ContainsKey(memId)) k1.state = "IN";

            // The K1 copies the return's already formatted EIN and name, so i1065 has to be built
            // before this loop.
            k1.club_ein = i1065.club_ein;
            k1.club_name = i1065.club_name;

            double A_interest = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
            double A_dividends = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
            double A_qdividends = GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);
            double A_gains_stcg = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
            double A_gains_stcg_post55 = GetMemberAllocation(memId, TAccount.DIST_US_STCG_POST_55);
            double A_gains_ltcg = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
            double A_gains_ltcg_post55 = GetMemberAllocation(memId, TAccount.DIST_US_LTCG_POST_55);
            double A_gains_2g = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
            double A_other = GetMemberAllocation(memId, TAccount.DIST_INCOME);
            double A_charity = GetMemberAllocation(memId, TAccount.DIST_CHARITY);
            double A_expenses = GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
            // Unlike k1.percentage, A_netTotal splits TotalForTax by the end share without
            // announced units.
            double A_netTotal = (TotalForTax * endPerc) / 100.0;

            double A_foreign_tax = GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
            double A_tax_free_interest = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
            double A_expenses_nodeduct = GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);

            // Only residents get income lines. A nonresident's K1 gets tax_withheld "0" and keeps
            // its line fields as CK1_IN constructs them.
            if (residents.ContainsKey(memId))
            {
                k1.line5 = A_interest;
                k1.line6 = A_dividends;
                k1.line8 = A_gains_stcg;
                // Long-term and five-year gains are combined on line9a.
                k1.line9a = A_gains_ltcg + A_gains_2g;
                k1.line11 = A_other;
                // line14 totals the five income lines just set.
                k1.line14 = k1.line5 + k1.line6 + k1.line8 + k1.line9a + k1.line11;

                // The entered US interest is split by the member's share of club interest and
                // stored as a negative amount: 200 entered, with member interest 50 of club
                // interest 1,000, gives -10. With zero club interest the line is not set, and
                // line15a copies whatever line15_2e holds.
                if (interest != 0) k1.line15_2e = - (interestUS * A_interest) / interest;
                k1.line15a = k1.line15_2e;
            }
            else
            {
                k1.tax_withheld = "0";
            }

            // The same year rule as the return header applies, so the return and its K1s carry the
            // same period fields.
            if (StartDate.Year > 2010)
            {
                k1.year_start_day = StartDate.Day.ToString();
                k1.year_start_month = StartDate.Month.ToString();
                k1.year_end_day = EndDate.Day.ToString();
                k1.year_end_month = EndDate.Month.ToString();
                k1.year_end_year = EndDate.Year.ToString();
            }

            // memId is kept on each K1 because the resident pass and the valuation fallback below
            // look members up by it.
            k1.memId = memId;

            K1s.Add(k1);
        }

        // num_partners counts every K1, residents and nonresidents alike.
        i1065.num_partners = K1s.Count;

        i1065.num_nonres_partners = 0;

        // This second pass sets the resident flag and counts nonresidents. A K1 whose member is in
        // residents is never counted as nonresident.
        foreach (CK1_IN k1 in K1s)
        {
            if (residents.ContainsKey(k1.memId))
            {
                k1.resident = true;
            }
            else
                i1065.num_nonres_partners++;
        }

        // If all percentages are zero
        bool bAllOut = true;
        // Math.Round rounds to the nearest whole number with midpoint to even, so members at 0.4%
        // or 0.5% count as zero, while 0.6% ends the all-zero case. With no K1s at all, bAllOut
        // stays true.
        foreach (CK1_IN k1 in K1s)
        {
            if (Math.Round(k1.percentage) > .01)
                bAllOut = false;
        }

        if (bAllOut)
        {
            DateTime valuationDate = DateTime.Now;
            // valuationDate is passed by ref and then used for every member. When MostRecent
            // returns false, nothing is recomputed and the percentages stay as computed above.
            if (ValuationDate.MostRecent(club, ref valuationDate))
            {
                foreach (CK1_IN k1 in K1s)
                {
                    double my = 0;
                    double total = 0;
                    // my and total come back by ref as the member's units and the club total. A
                    // percentage is replaced only when the total's magnitude exceeds .01, so 30 of
                    // 120 gives 25.
                    AccountingBusinessLogic.GetValuationUnitRatio(
                        club, k1.memId, valuationDate, ref my, ref total);

                    if (Math.Abs(total) > .01)
                        k1.percentage = 100.0 * my / total;
                }
            }
        }
    }

    /// <summary>
    /// Reads the stored IN K1 row for one member of this club, using only the first row returned.
    /// When no row exists, a fresh CK1_IN comes back with memId and every other field as
    /// constructed.
    /// </summary>
    public CK1_IN getK1_IN(int MemberID)
    {
        CK1_IN k1 = new CK1_IN();
        
        IDbCommand cmd = club.DB.Cmd("select * " +
            "  from " + club.DB.Prefix + "ICA_TAX10_IN_K1 " +
            "  where tin2_club =      @club and tin2_member=@member"
            );

        club.DB.Param(cmd, "@club", club.ID);
        club.DB.Param(cmd, "@member", MemberID);
        using (IDataReader dr = cmd.ExecuteReader())
        {
            if (dr.Read())
            {
                k1.memId = MemberID;

                // Direct casts assume non-null columns, and a DBNull value throws
                // InvalidCastException.
                k1.club_ein = (string) dr["tin2_club_ein"];
                k1.club_name = (string) dr["tin2_club_name"];

                k1.ssn = (string)dr["tin2_ssn"];

                k1.first_name = (string)dr["tin2_first_name"];
                k1.last_name = (string)dr["tin2_last_name"];
                k1.tax_withheld = (string)dr["tin2_tax_withheld"];

                k1.resident = (bool)dr["tin2_resident"];
                k1.state = (string)dr["tin2_state"];

                k1.year_start_month = (string)dr["tin2_year_start_month"];
                k1.year_start_day = (string)dr["tin2_year_start_day"];
                k1.year_end_month = (string)dr["tin2_year_end_month"];
                k1.year_end_day = (string)dr["tin2_year_end_day"];
                k1.year_end_year = (string)dr["tin2_year_end_year"];

                // Amount columns are unboxed as decimal first, because a boxed decimal cannot be
                // cast straight to double.
                k1.percentage = (double)(decimal)dr["tin2_percentage"];
                k1.line5 = (double)(decimal)dr["tin2_line5"];
                k1.line6 = (double)(decimal)dr["tin2_line6"];
                k1.line8 = (double)(decimal)dr["tin2_line8"];
                k1.line9a = (double)(decimal)dr["tin2_line9a"];
                k1.line11 = (double)(decimal)dr["tin2_line11"];
                k1.line14 = (double)(decimal)dr["tin2_line14"];

                k1.line15_2e = (double)(decimal)dr["tin2_line15_2e"];
                k1.line15a = (double)(decimal)dr["tin2_line15a"];
  
            }
        }

        return k1;
    }

}
}
