/*
 * Builds the data for Arizona and Georgia partnership returns from the club's distribution totals
 * and members' unit holdings, and stores or reads the Arizona rows. Each calculation first calls
 * Load, then reads GetDistributionTotal, Members and the unit totals on this instance. It produces
 * one header object plus an ArrayList of schedule objects, skipping members whose shares are all
 * near zero and who have no allocations. Each select, insert and delete on the tax tables filters
 * or tags rows by club.ID and builds table names from club.DB.Prefix. The Georgia wrapper computes
 * first, then deletes and rewrites that club's stored rows inside one transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using JalmeTro.ClubAccounting;
using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2006 : Report
    {

        /// <summary>
        /// Fills the Arizona header and per-member schedules through the out parameters; nothing is
        /// written to the database here. EIN, C2_Text, C3_Text, C5_Text and both hashtables must be
        /// non-null, since their Split, Length, Count or ContainsKey are used directly.
        /// </summary>
        public void CalculateReportAZ(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate, bool C1, string C2_Text, string C3_Text, bool C4, string C5_Text, bool C6, string C6_Text, string C7_Text, string C8_Text, string C9_Text, bool Amended, Hashtable ssnmembers, Hashtable residents, out C165AZ i165, out ArrayList K1s)
        {
            C1065 f1065 = new C1065();
            CSchedD fSchedD = new CSchedD();

            // Load runs on fresh form objects before any distribution total, member or unit total
            // is read below; the two objects are not used again in this method.
            Load(f1065, fSchedD);

            i165 = new C165AZ();

            // the address is already set by the UI - it doesn't need to be capitalized - it will upset users.
            string address1 = Street;
            string address2 = City;
            string address3 = Zip;            

            i165.c1 = C1;
            // Each of these boxes is ticked only when its text is non-empty, while C1 and C4 come
            // straight from the caller.
            i165.c2 = C2_Text.Length > 0;
            i165.c3 = C3_Text.Length > 0;
            i165.c4 = C4;
            i165.c5 = C5_Text.Length > 0;

            i165.c2_text = C2_Text;
            i165.c3_text = C3_Text;
            i165.c5_text = C5_Text;
            i165.c6_text = C6_Text;
            i165.c7_text = C7_Text;


            i165.address_change = C6;
            // NumberStyles.Number with a null provider parses in the current culture, accepting a
            // sign, thousands separators and a decimal point; text that fails to parse leaves a2
            // (and b3 below) at 0 because TryParse zeroes its out value.
            double.TryParse(C8_Text, System.Globalization.NumberStyles.Number, null, out i165.a2);
            double.TryParse(C9_Text, System.Globalization.NumberStyles.Number, null, out i165.b3);
            i165.start_date = StartDate.ToString("MM/dd/yy");
            // EndDate is used as an exclusive bound: stepping back one day prints the last day
            // inside the period, in two-digit-year MM/dd/yy form.
            i165.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");



            string name = ClubName;
            string club_start_date = FoundingDate.ToString("MM/dd/yy");

            // The EIN is split into a prefix and the rest. With a hyphen, the parts either side of
            // the first hyphen are used; without one, the first two characters form the prefix, so
            // "123456789" becomes "12" and "3456789". A hyphenless value of two characters or
            // fewer stays whole in ein[0] with ein[1] empty.
            string[] ein = { "", "" };
            ein[0] = EIN.Split('-')[0];
            if (EIN.Split('-').Length > 1)
                ein[1] = EIN.Split('-')[1];
            else if (ein[0].Length > 2)
            {
                ein[1] = ein[0].Substring(2);
                ein[0] = ein[0].Substring(0, 2);
            }

            // Money-market dividends are added to ordinary dividends, and only the expense total
            // has its sign flipped.
            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double usLTCapGains = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double usOldCapGains = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double usSTCapGains = GetDistributionTotal(TAccount.DIST_US_STCG);
            double income = GetDistributionTotal(TAccount.DIST_INCOME);
            double charity = GetDistributionTotal(TAccount.DIST_CHARITY);
            double expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double foreignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double taxFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double nodeductexpenses = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            int numMembers = Members.Keys.Count;

            i165.num_of_partners_r = residents.Count;
            // Non-residents are all members in Members minus the residents table's count, taken
            // before any member is skipped in the loop below; 10 members and 4 residents give 6.
            i165.num_of_partners_nr = numMembers - residents.Count;

            i165.amended = Amended;


            i165.generated = true;
            i165.club_name = name;

            // setting the club address from the parameter list.
            i165.club_addr1 = address1;
            i165.club_addr2 = address2 + " " + address3;

            // setting the ein information from the parameter list.
            i165.ein = ein[0] + " " + ein[1];

            i165.club_start_date = club_start_date;

            // Compute adjustments
            double a1 = 0;
            // With a1 fixed at 0, adj1 is 0, adj3 equals a2 and adj5 equals adj6. For a2 = 500 and
            // b3 = 200: adj3 = 500, adj4 = 200, adj5 = adj6 = 300.
            double adj1 = a1;
            double adj2 = i165.a2;
            double adj3 = a1 + i165.a2;
            double adj4 = i165.b3;
            double adj5 = a1 + i165.a2 - i165.b3;
            double adj6 = i165.a2 - i165.b3;
            i165.adj1 = adj1;
            i165.adj2 = adj2;
            i165.adj3 = adj3;
            i165.adj4 = adj4;
            i165.adj5 = adj5;
            i165.adj6 = adj6;



            K1s = new ArrayList();

            // Produces one schedule per member in Members key order, skipping members whose four
            // share percentages are all effectively zero and who have no allocations.
            foreach (int memId in Members.Keys)
            {
                DistMember m = (DistMember)Members[memId];
                C165K1_AZ k1 = new C165K1_AZ();

                string m_name;
                string m_street;
                string m_address;
                string m_ssn;

                double totalStartUnits = this.totalStartUnits;
                double totalEndUnits = this.totalEndUnits;
                // End totals under .003 units, negative residues included, count as zero so
                // endPercent falls back to 0 instead of dividing by a leftover fraction; the start
                // totals get no such clamp. The totals do not change per member, so each pass
                // gives the same result.
                if (totalEndUnits < .003)
                    totalEndUnits = 0;
                double totalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
                double totalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
                if (totalEndUnitsPlusAnnounced < .003)
                    totalEndUnitsPlusAnnounced = 0;
                // Each share is the member's units as a percentage of the total, or 0 when the
                // total is 0; for example 25 of 100 end units gives endPercent 25.
                double startPercent = totalStartUnits != 0 ? 100 * m.StartUnits / totalStartUnits : 0;
                double endPercent = totalEndUnits != 0 ? 100 * m.EndUnits / totalEndUnits : 0;
                double startPlusAnnouncedPercent = totalStartUnitsPlusAnnounced != 0 ? 100 * m.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnounced : 0;
                double endPlusAnnouncedPercent = totalEndUnitsPlusAnnounced != 0 ? 100 * m.EndUnitsPlusAnnounced / totalEndUnitsPlusAnnounced : 0;

                // The 0.00001 threshold absorbs floating-point noise; a member above it on any one
                // of the four measures, or with allocations per MemberHasAllocations, still gets a
                // schedule.
                if (Math.Abs(startPercent) < 0.00001 && Math.Abs(endPercent) < 0.00001 && Math.Abs(startPlusAnnouncedPercent) < 0.00001 && Math.Abs(endPlusAnnouncedPercent) < 0.00001)
                {
                    if (!MemberHasAllocations(memId))
                        continue;
                }
                bool withdrawn = m.Withdrawn;
                m_name = m.FirstName + " " + m.LastName;
                m_street = m.Street1 + " " + m.Street2;// not making changes to address because the box number is needed
                m_address = m.City + ", " + m.State + " " + m.Zip;
                m_ssn = m.SSN;
                // An empty SSN is filled from ssnmembers, keyed by member ID; the stored value
                // must be a string or the cast throws. Only the local copy changes, not the member
                // object.
                if (m_ssn == "" && ssnmembers.ContainsKey(memId))
                    m_ssn = (string)ssnmembers[memId];


                string club_name = ClubName;
                string club_street = Street;
                // Unlike the header's second line, the schedule puts the club street alone on its
                // second line and city plus zip on the third.
                string club_address = City + " " + Zip;

                k1.ssn = m_ssn;
                k1.addr1 = m_name;
                k1.addr2 = m_street;
                k1.addr3 = m_address;
                // This is club.EIN as stored, not the split-and-spaced form given to the header.
                k1.ein = club.EIN; // set the ein to the value set in the property.
                k1.club_addr1 = club_name;
                k1.club_addr2 = club_street;
                k1.club_addr3 = club_address;
                // Each before-column holds the start share and each after-column the end share,
                // rounded to two places and formatted in the current culture; the plus-announced
                // shares are used only in the skip test.
                k1.ppb = Math.Round(startPercent, 2).ToString(); // ppb
                k1.plb = Math.Round(startPercent, 2).ToString(); // plb
                k1.pob = Math.Round(startPercent, 2).ToString(); // pob
                k1.ppa = Math.Round(endPercent, 2).ToString(); // ppa
                k1.pla = Math.Round(endPercent, 2).ToString(); // pla
                k1.poa = Math.Round(endPercent, 2).ToString(); // poa
                k1.amended = Amended;
                // line12a is this member's end share of adj6: adj6 = 300 and endPercent 25 give
                // "75".
                k1.line12a = Math.Round(adj6 * endPercent / 100, 2).ToString();
                k1.start_date = StartDate.ToString("MM/dd/yy");
                k1.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");



                // line1 repeats adj6, line2 is the end share as a fraction and line3 their
                // unrounded product; with the numbers above line2 = 0.25 and line3 = 75, matching
                // line12a before rounding.
                k1.line1 = adj6;
                k1.line2 = endPercent / 100.0;
                k1.line3 = k1.line2 * k1.line1;
                // Residency means the member ID is a key of the residents table; the table's
                // values are never read.
                k1.resident = residents.ContainsKey(memId);
                k1.memId = memId;

                K1s.Add(k1);
            }
        }

        /// <summary>
        /// Loads this club's stored Arizona schedule for one member, using only the first row read.
        /// When no row exists the result is a new C165K1_AZ with its default field values, so the
        /// return alone does not show whether a row was found.
        /// </summary>
        public C165K1_AZ get165K1_AZ(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX06_AZ_K1" +
                "   where taz2_club = " +
                "      @club and taz2_member=@member");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            C165K1_AZ k1 = new C165K1_AZ();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                {
                    // Columns are cast directly, so a DBNull in any of them throws
                    // InvalidCastException; numeric lines are read as decimal and converted to
                    // double.
                    k1.start_date = (string)dr["taz2_start_date"];
                    k1.end_date = (string)dr["taz2_end_date"];
                    k1.amended = (bool)dr["taz2_amended"];
                    k1.ssn = (string)dr["taz2_ssn"];
                    k1.ein = (string)dr["taz2_ein"];
                    k1.addr1 = (string)dr["taz2_addr1"];
                    k1.addr2 = (string)dr["taz2_addr2"];
                    k1.addr3 = (string)dr["taz2_addr3"];
                    k1.club_addr1 = (string)dr["taz2_club_addr1"];
                    k1.club_addr2 = (string)dr["taz2_club_addr2"];
                    k1.club_addr3 = (string)dr["taz2_club_addr3"];
                    k1.ppb = (string)dr["taz2_ppb"];
                    k1.plb = (string)dr["taz2_plb"];
                    k1.pob = (string)dr["taz2_pob"];
                    k1.ppa = (string)dr["taz2_ppa"];
                    k1.pla = (string)dr["taz2_pla"];
                    k1.poa = (string)dr["taz2_poa"];
                    k1.line1 = (double)(decimal)dr["taz2_line1"];
                    k1.line2 = (double)(decimal)dr["taz2_line2"];
                    k1.line3 = (double)(decimal)dr["taz2_line3"];
                    k1.line12a = (string)dr["taz2_line12a"];
                    k1.memId = (int)dr["taz2_memId"];
                    k1.resident = (bool)dr["taz2_resident"];

                }
            }

            return k1;
        }

        /// <summary>
        /// Loads this club's stored Arizona header the same way: first row only, defaults when none
        /// exists, decimal columns converted to double.
        /// </summary>
        public C165AZ get165_AZ()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX06_AZ_165" +
                "   where taz1_club = " +
                "      @club");
            club.DB.Param(cmd, "@club", club.ID);

            C165AZ i165 = new C165AZ();

            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                {
                    i165.start_date = (string)dr["taz1_start_date"];
                    i165.end_date = (string)dr["taz1_end_date"];
                    i165.amended = (bool)dr["taz1_amended"];
                    i165.club_name = (string)dr["taz1_club_name"];
                    i165.club_addr1 = (string)dr["taz1_club_addr1"];
                    i165.club_addr2 = (string)dr["taz1_club_addr2"];
                    i165.ein = (string)dr["taz1_ein"];
                    i165.first_return = (bool)dr["taz1_first_return"];
                    i165.address_change = (bool)dr["taz1_address_change"];
                    i165.num_of_partners_r = (int)dr["taz1_num_of_partners_r"];
                    i165.num_of_partners_nr = (int)dr["taz1_num_of_partners_nr"];
                    i165.club_start_date = (string)dr["taz1_club_start_date"];
                    i165.c1 = (bool)dr["taz1_c1"];
                    i165.c2 = (bool)dr["taz1_c2"];
                    i165.c3 = (bool)dr["taz1_c3"];
                    i165.c4 = (bool)dr["taz1_c4"];
                    i165.c5 = (bool)dr["taz1_c5"];
                    i165.c2_text = (string)dr["taz1_c2_text"];
                    i165.c3_text = (string)dr["taz1_c3_text"];
                    i165.c5_text = (string)dr["taz1_c5_text"];
                    i165.c6_text = (string)dr["taz1_c6_text"];
                    i165.c7_text = (string)dr["taz1_c7_text"];
                    i165.adj1 = (double)(decimal)dr["taz1_adj1"];
                    i165.adj2 = (double)(decimal)dr["taz1_adj2"];
                    i165.adj3 = (double)(decimal)dr["taz1_adj3"];
                    i165.adj4 = (double)(decimal)dr["taz1_adj4"];
                    i165.adj5 = (double)(decimal)dr["taz1_adj5"];
                    i165.adj6 = (double)(decimal)dr["taz1_adj6"];
                    i165.a2 = (double)(decimal)dr["taz1_a2"];
                    i165.b3 = (double)(decimal)dr["taz1_b3"];
                }
            }

            return i165;
        }

        /// <summary>
        /// True as soon as any header row exists for this club; the schedule table is not
        /// consulted.
        /// </summary>
        public bool AlreadyGenerated_AZ()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX06_AZ_165" +
                "   where taz1_club = " +
                "      @club");
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Writes one schedule row for this club. The member ID goes into both taz2_member, which
        /// get165K1_AZ filters on and MembersWithK1s_AZ reads, and taz2_memId, which get165K1_AZ
        /// loads back into memId.
        /// </summary>
        private void InsertK1_AZ(C165K1_AZ k1)
        {
            int memberID = k1.memId;
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_AZ_K1 (" +
					"    taz2_club       , " +
					"	taz2_member     ,   " +
					"    taz2_start_date ,   " +
					"    taz2_end_date   ,   " +
					"    taz2_amended    ,   " +
					"    taz2_ssn        ,   " +
					"    taz2_ein        ,   " +
					"    taz2_addr1      ,   " +
					"    taz2_addr2      ,   " +
					"    taz2_addr3      ,   " +
					"    taz2_club_addr1 ,   " +
					"    taz2_club_addr2 ,   " +
					"    taz2_club_addr3 ,   " +
					"    taz2_ppb        ,   " +
					"    taz2_plb        ,   " +
					"    taz2_pob        ,   " +
					"    taz2_ppa        ,   " +
					"    taz2_pla        ,   " +
					"    taz2_poa        ,   " +
					"    taz2_line1      ,   " +
					"    taz2_line2      ,   " +
					"    taz2_line3      ,   " +
					"    taz2_line12a    ,   " +
					"    taz2_memId      ,   " +
					"    taz2_resident   " +
					")  values ( " +
					"   @club           , " +
					"	@member         ,   " +

					"    @start_date ,   " +
					"    @end_date   ,   " +
					"    @amended    ,   " +
					"    @ssn        ,   " +
					"    @ein        ,   " +
					"    @addr1      ,   " +
					"    @addr2      ,   " +
					"    @addr3      ,   " +
					"    @club_addr1 ,   " +
					"    @club_addr2 ,   " +
					"    @club_addr3 ,   " +
					"    @ppb        ,   " +
					"    @plb        ,   " +
					"    @pob        ,   " +
					"    @ppa        ,   " +
					"    @pla        ,   " +
					"    @poa        ,   " +
					"    @line1      ,   " +
					"    @line2      ,   " +
					"    @line3      ,   " +
					"    @line12a    ,   " +
					"    @memId      ,   " +
					"    @resident   " +
				") ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memberID);
            club.DB.Param(cmd, "@start_date", new StringFormat(30), k1.start_date);
            club.DB.Param(cmd, "@end_date", new StringFormat(30), k1.end_date);
            club.DB.Param(cmd, "@amended", k1.amended);
            club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
            club.DB.Param(cmd, "@ein", new StringFormat(100), k1.ein);
            club.DB.Param(cmd, "@addr1", new StringFormat(100), k1.addr1);
            club.DB.Param(cmd, "@addr2", new StringFormat(100), k1.addr2);
            club.DB.Param(cmd, "@addr3", new StringFormat(100), k1.addr3);
            club.DB.Param(cmd, "@club_addr1", new StringFormat(100), k1.club_addr1);
            club.DB.Param(cmd, "@club_addr2", new StringFormat(100), k1.club_addr2);
            club.DB.Param(cmd, "@club_addr3", new StringFormat(100), k1.club_addr3);
            club.DB.Param(cmd, "@ppb", new StringFormat(15), k1.ppb);
            club.DB.Param(cmd, "@plb", new StringFormat(15), k1.plb);
            club.DB.Param(cmd, "@pob", new StringFormat(15), k1.pob);
            club.DB.Param(cmd, "@ppa", new StringFormat(15), k1.ppa);
            club.DB.Param(cmd, "@pla", new StringFormat(15), k1.pla);
            club.DB.Param(cmd, "@poa", new StringFormat(15), k1.poa);
            // The doubles are cast to decimal for these columns; NaN, infinity or a value outside
            // decimal's range makes the cast throw OverflowException before the insert runs.
            club.DB.Param(cmd, "@line1", new DecimalFormat(19, 6), (decimal)k1.line1);
            club.DB.Param(cmd, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
            club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
            club.DB.Param(cmd, "@line12a", new StringFormat(15), k1.line12a);
            club.DB.Param(cmd, "@memId", k1.memId);
            club.DB.Param(cmd, "@resident", k1.resident);
            cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// Writes one Arizona header row for this club and returns the identity value the database
        /// reports afterwards, or 0 when that query yields no row.
        /// </summary>
        private int Insert165_AZ(C165AZ i165)
        {
            int retVal = 0;
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_AZ_165 (" +
					"      taz1_club,	" +
					"      taz1_start_date        , " +
					"      taz1_end_date          , " +
					"      taz1_amended           , " +
					"      taz1_club_name         , " +
					"      taz1_club_addr1        , " +
					"      taz1_club_addr2        , " +
					"      taz1_ein               , " +
					"      taz1_first_return      , " +
					"      taz1_address_change    , " +
					"      taz1_num_of_partners_r , " +
					"      taz1_num_of_partners_nr, " +
					"      taz1_club_start_date   , " +
					"      taz1_c1                , " +
					"      taz1_c2                , " +
					"      taz1_c3                , " +
					"      taz1_c4                , " +
					"      taz1_c5                , " +
					"      taz1_c2_text           , " +
					"      taz1_c3_text           , " +
					"      taz1_c5_text           , " +
					"      taz1_c6_text           , " +
					"      taz1_c7_text           , " +
					"      taz1_adj1              , " +
					"      taz1_adj2              , " +
					"      taz1_adj3              , " +
					"      taz1_adj4              , " +
					"      taz1_adj5              , " +
					"      taz1_adj6              , " +
					"      taz1_a2                , " +
					"      taz1_b3                " +
					")  values (	" +
					"	 @club," +
					"	 @start_date        , " +
					"      @end_date          , " +
					"      @amended           , " +
					"      @club_name         , " +
					"      @club_addr1        , " +
					"      @club_addr2        , " +
					"      @ein               , " +
					"      @first_return      , " +
					"      @address_change    , " +
					"      @num_of_partners_r , " +
					"      @num_of_partners_nr, " +
					"      @club_start_date   , " +
					"      @c1                , " +
					"      @c2                , " +
					"      @c3                , " +
					"      @c4                , " +
					"      @c5                , " +
					"      @c2_text           , " +
					"      @c3_text           , " +
					"      @c5_text           , " +
					"      @c6_text           , " +
					"      @c7_text           , " +
					"      @adj1              , " +
					"      @adj2              , " +
					"      @adj3              , " +
					"      @adj4              , " +
					"      @adj5              , " +
					"      @adj6              , " +
					"      @a2                , " +
					"      @b3                " +
				") ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", new StringFormat(100), i165.start_date);
            club.DB.Param(cmd, "@end_date", new StringFormat(100), i165.end_date);
            club.DB.Param(cmd, "@amended", i165.amended);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), i165.club_name);
            club.DB.Param(cmd, "@club_addr1", new StringFormat(100), i165.club_addr1);
            club.DB.Param(cmd, "@club_addr2", new StringFormat(100), i165.club_addr2);
            club.DB.Param(cmd, "@ein", new StringFormat(100), i165.ein);
            // first_return is written from whatever the object holds; CalculateReportAZ never
            // assigns it, so a header built there stores the value C165AZ starts with.
            club.DB.Param(cmd, "@first_return", i165.first_return);
            club.DB.Param(cmd, "@address_change", i165.address_change);
            club.DB.Param(cmd, "@num_of_partners_r", i165.num_of_partners_r);
            club.DB.Param(cmd, "@num_of_partners_nr", i165.num_of_partners_nr);
            club.DB.Param(cmd, "@club_start_date", new StringFormat(100), i165.club_start_date);
            club.DB.Param(cmd, "@c1", i165.c1);
            club.DB.Param(cmd, "@c2", i165.c2);
            club.DB.Param(cmd, "@c3", i165.c3);
            club.DB.Param(cmd, "@c4", i165.c4);
            club.DB.Param(cmd, "@c5", i165.c5);
            club.DB.Param(cmd, "@c2_text", new StringFormat(100), i165.c2_text);
            club.DB.Param(cmd, "@c3_text", new StringFormat(100), i165.c3_text);
            club.DB.Param(cmd, "@c5_text", new StringFormat(100), i165.c5_text);
            club.DB.Param(cmd, "@c6_text", new StringFormat(100), i165.c6_text);
            club.DB.Param(cmd, "@c7_text", new StringFormat(100), i165.c7_text);
            club.DB.Param(cmd, "@adj1", new DecimalFormat(19, 6), (decimal)i165.adj1);
            club.DB.Param(cmd, "@adj2", new DecimalFormat(19, 6), (decimal)i165.adj2);
            club.DB.Param(cmd, "@adj3", new DecimalFormat(19, 6), (decimal)i165.adj3);
            club.DB.Param(cmd, "@adj4", new DecimalFormat(19, 6), (decimal)i165.adj4);
            club.DB.Param(cmd, "@adj5", new DecimalFormat(19, 6), (decimal)i165.adj5);
            club.DB.Param(cmd, "@adj6", new DecimalFormat(19, 6), (decimal)i165.adj6);
            club.DB.Param(cmd, "@a2", new DecimalFormat(19, 6), (decimal)i165.a2);
            club.DB.Param(cmd, "@b3", new DecimalFormat(19, 6), (decimal)i165.b3);
            cmd.ExecuteNonQuery();
            //get id for new account
            using (IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                // @@IDENTITY is SQL Server's last identity value generated on this connection; it
                // is read as text and parsed into retVal.
                if (dr.Read())
                    retVal = int.Parse(dr[0].ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Lists the Member objects that have a stored Arizona schedule for this club, in reader
        /// row order. Each row is matched by a linear scan of club.loadAllMembers(), so cost grows
        /// with rows times members; IDs with no matching member are dropped, and a member with two
        /// rows appears twice.
        /// </summary>
        public ArrayList MembersWithK1s_AZ()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select taz2_member" +
                "   from " + club.DB.Prefix + "ICA_TAX06_AZ_K1" +
                "   where taz2_club = " +
                "      @club");

            club.DB.Param(cmd, "@club", club.ID);
            ArrayList members = club.loadAllMembers();
            ArrayList retVal = new ArrayList();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    int id = (int)dr["taz2_member"];
                    foreach (Member m in members)
                    {
                        if (m.ID == id)
                        {
                            retVal.Add(m);
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Replaces any stored returns: schedules are deleted before the parent return. The deletes
        /// run inside the transaction with the inserts, so if inserting fails the club keeps its
        /// stored returns.
        /// </summary>
        public void CalculateReportGA(string ClubName, string EIN, string Street, string City,
            string State, string Zip, string CountyCode, string County, string OldAddress, bool C1,
            bool C2, string C3_Text, string C4_Text, string Books, string Telephone, bool Amended,
            Hashtable residents, Hashtable ssnmembers)
        {
            C700GA i700;
            // This list is discarded, since the overload's out parameter replaces it.
            ArrayList K1s = new ArrayList();

            // All calculation happens before the transaction opens, so an exception here leaves
            // the stored rows untouched and no transaction to dispose.
            CalculateReportGA(ClubName, EIN, Street, City, State, Zip, CountyCode, County, OldAddress, C1, C2, C3_Text, C4_Text, Books, Telephone, Amended, residents, ssnmembers, out i700, out K1s);
            IDisposable tran = null;
            try
            {
                // tran starts as null and is assigned inside try, so the finally block disposes
                // the handle only if BeginTran returned one.
                tran = club.DB.BeginTran();
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_GA_K1" +
                    "               where tga2_club = " +
					"      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_GA_700" +
					"              where tga1_club = " +
					"      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                Insert700_GA(i700);

                foreach (C700K1_GA k1 in K1s)
                {
                    InsertK1_GA(k1);
                }

                // CommitTran is reached only when both deletes and every insert succeeded; any
                // exception skips it and goes straight to the finally block.
                club.DB.CommitTran();
            }
            finally
            {
                if (tran != null)
                    tran.Dispose();
            }
        }

        /// <summary>
        /// Fills the Georgia header and per-member schedules through the out parameters without
        /// touching the database. Unlike the Arizona version, it writes a filled-in SSN back onto
        /// the DistMember itself, and money amounts become whole-unit strings.
        /// </summary>
        public void CalculateReportGA(string ClubName, string EIN, string Street, string City,
            string State, string Zip, string CountyCode, string County, string OldAddress, bool C1,
            bool C2, string C3_Text, string C4_Text, string Books, string Telephone, bool Amended,
            Hashtable residents, Hashtable ssnmembers, out C700GA i700, out ArrayList K1s)
        {
            C1065 f1065 = new C1065();
            CSchedD fSchedD = new CSchedD();

            Load(f1065, fSchedD);


            i700 = new C700GA();


            // The EIN and club name are each copied into three fields, the EIN as passed with no
            // splitting.
            i700.f1_1 = i700.f2_2 = i700.f3_2 = EIN;
            i700.f1_2 = i700.f2_1 = i700.f3_1 = ClubName;
            i700.f1_3 = Books;
            i700.f1_4 = Street;
            i700.f1_5 = Telephone;
            i700.f1_6 = City;
            i700.f1_7 = State;
            i700.f1_8 = County;
            i700.f1_9 = CountyCode;
            i700.f1_10 = Zip;
            i700.old_addr = OldAddress;



            // The original and amended boxes are exclusive. c1_6 is set when Members outnumbers
            // the residents table and c1_7 is always its opposite. OldAddress must be non-null for
            // its Length check.
            i700.c1_1 = !Amended;
            i700.c1_2 = Amended;
            i700.c1_3 = C1;
            i700.c1_4 = OldAddress.Length > 0;
            int numMembers = Members.Keys.Count;
            i700.c1_6 = (numMembers - residents.Count) > 0;
            i700.c1_7 = !i700.c1_6;

            double f2_5 = 0;
            // Unparseable or empty text leaves the value at 0.
            double.TryParse(C3_Text, System.Globalization.NumberStyles.Number, null, out f2_5);

            double f3_3 = 0;
            double.TryParse(C4_Text, System.Globalization.NumberStyles.Number, null, out f3_3);

            // Math.Round with no mode rounds halves to even, so 2.5 prints "2" and 3.5 prints "4";
            // each rounded string is copied into two fields.
            i700.f2_5 = i700.f2_6 = Math.Round(f2_5, 0).ToString();
            i700.f3_3 = i700.f3_4 = Math.Round(f3_3, 0).ToString();



            // Long-term and five-year capital gains share one line here, and money-market
            // dividends join ordinary dividends.
            double f3_5 = GetDistributionTotal(TAccount.DIST_INTEREST);
            double f3_6 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double f3_7 = GetDistributionTotal(TAccount.DIST_US_STCG);
            double f3_8 = GetDistributionTotal(TAccount.DIST_US_LTCG) + GetDistributionTotal(TAccount.DIST_US_5YCG);
            double f3_9 = GetDistributionTotal(TAccount.DIST_INCOME);

            i700.f3_5 = Math.Round(f3_5, 0).ToString();
            i700.f3_6 = Math.Round(f3_6, 0).ToString();
            i700.f3_7 = Math.Round(f3_7, 0).ToString();
            i700.f3_8 = Math.Round(f3_8, 0).ToString();
            i700.f3_9 = Math.Round(f3_9, 0).ToString();
            // Totals round the sum of the unrounded amounts, so they can differ from adding the
            // printed lines: five lines of 0.4 each print "0" but the total prints "2".
            i700.f3_10 = Math.Round(f3_5 + f3_6 + f3_7 + f3_8 + f3_9, 0).ToString();
            i700.f3_11 = i700.f2_5;
            i700.f3_12 = Math.Round(f3_5 + f3_6 + f3_7 + f3_8 + f3_9 + f2_5, 0).ToString();
            i700.f3_13 = i700.f3_3;
            // f3_14 is income plus f2_5 minus f3_3, so income 1000, f2_5 200 and f3_3 50 give
            // "1150". The same string goes to f1_13, f1_14, f1_16 and f1_17, while f1_15 is always
            // "0".
            i700.f3_14 = i700.f1_13 = Math.Round(f3_5 + f3_6 + f3_7 + f3_8 + f3_9 + f2_5 - f3_3, 0).ToString();
            i700.f1_14 = i700.f1_13;
            i700.f1_15 = "0";
            i700.f1_16 = i700.f1_13;
            i700.f1_17 = i700.f1_13;
            // Counts are written as plain strings: non-residents as members minus residents, then
            // all members.
            i700.f1_18 = (numMembers - residents.Count) + "";
            i700.f1_19 = numMembers + "";

            K1s = new ArrayList();



            // memsubcount advances only when a schedule is produced, so skipped members leave no
            // gap in the 1, 2, 3 numbering written to f7.
            int memsubcount = 0;
            foreach (int memId in Members.Keys)
            {
                DistMember m = (DistMember)Members[memId];
                // Filling the SSN on the DistMember means later readers of Members on this
                // instance see the substituted value; it happens before the skip test, so skipped
                // members are updated too.
                if (m.SSN == "" && ssnmembers.ContainsKey(memId))
                    m.SSN = (string)ssnmembers[memId];
                C700K1_GA k1 = new C700K1_GA();
                string m_name;
                string m_street;
                string m_address;
                string m_ssn;

                // Same end-total clamp, percentages and skip test as the Arizona loop.
                double totalStartUnits = this.totalStartUnits;
                double totalEndUnits = this.totalEndUnits;
                if (totalEndUnits < .003)
                    totalEndUnits = 0;
                double totalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
                double totalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
                if (totalEndUnitsPlusAnnounced < .003)
                    totalEndUnitsPlusAnnounced = 0;
                double startPercent = totalStartUnits != 0 ? 100 * m.StartUnits / totalStartUnits : 0;
                double endPercent = totalEndUnits != 0 ? 100 * m.EndUnits / totalEndUnits : 0;
                double startPlusAnnouncedPercent = totalStartUnitsPlusAnnounced != 0 ? 100 * m.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnounced : 0;
                double endPlusAnnouncedPercent = totalEndUnitsPlusAnnounced != 0 ? 100 * m.EndUnitsPlusAnnounced / totalEndUnitsPlusAnnounced : 0;

                if (Math.Abs(startPercent) < 0.00001 && Math.Abs(endPercent) < 0.00001 && Math.Abs(startPlusAnnouncedPercent) < 0.00001 && Math.Abs(endPlusAnnouncedPercent) < 0.00001)
                {
                    if (!MemberHasAllocations(memId))
                        continue;
                }

                k1.f1 = m.FirstName + " " + m.LastName;
                k1.f2 = m.Street1 + " " + m.Street2;
                k1.f3 = m.City + ", " + m.State + " " + m.Zip;
                k1.f4 = m.SSN;
                // Only the end share, rounded to two places, is written; the start and
                // plus-announced shares feed just the skip test.
                k1.f5 = Math.Round(endPercent, 2).ToString();
                k1.f7 = (++memsubcount).ToString();
                k1.memId = memId;

                K1s.Add(k1);
            }
        }
    }
}
