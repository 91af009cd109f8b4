/*
 * Builds, stores and reloads Arizona 165 partnership returns with their per-member K1s, and
 * regenerates the stored Georgia 700 return. CalculateReportAZ turns form options, the club's EIN
 * and the period's unit totals into one C165AZ and a list of C165K1_AZ objects, and hands them
 * back through out parameters without writing anything. Insert165_AZ and InsertK1_AZ write those
 * objects to the ICA_TAX12_AZ_165 and ICA_TAX12_AZ_K1 tables under club.ID. get165_AZ,
 * get165K1_AZ, AlreadyGenerated_AZ and MembersWithK1s_AZ read them back filtered by that same club
 * id. CalculateReportGA computes through its overload and then replaces the club's Georgia rows
 * inside one transaction, and every method depends on the class's club connection and table
 * prefix.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        /// <summary>
        /// Generate an AZ 165 and matching K1.
        /// </summary>
        /// <param name="ClubName">The club's name.</param>
        /// <param name="EIN">The club's FED ID.</param>
        /// <param name="Street">The club's Street Address.</param>
        /// <param name="City">The club's City.</param>
        /// <param name="State">The club's State.</param>
        /// <param name="Zip">The club's Zip.</param>
        /// <param name="FoundingDate">The club's Founding Date.</param>
        /// <param name="C1">The C1 flag.</param>
        /// <param name="C2_Text">The contents of the C2 Text box.</param>
        /// <param name="C3_Text">The contents of the C3 Text box.</param>
        /// <param name="C4">The C4 flag.</param>
        /// <param name="C5_Text">The contents of the C5 Text box.</param>
        /// <param name="C6">The C6 Flag.</param>
        /// <param name="C6_Text">The C6 description text.</param>
        /// <param name="C7_Street">The new street from the C7 Text box.</param>
        /// <param name="C7_City">The new city from the C7 Text box.</param>
        /// <param name="C7_State">The new state from the C7 Text box.</param>
        /// <param name="C7_Zip">The new zip from the C7 Text box.</param>
        /// <param name="C8_Text">The contents of the C8 Text box.</param>
        /// <param name="C9_Text">The contents of the C9 Text box.</param>
        /// <param name="Amended">Whether this is an amended return.</param>
        /// <param name="ssnmembers">A list of Members with their SSNs, matching ID's to SSN strings.</param>
        /// <param name="residents">A list of members who are residents, keyed by member ID.</param>
        /// <param name="i165">The Info 165 generated.</param>
        /// <param name="K1s">The list of K1s generated as a subreport.</param>
        public void CalculateReportAZ
        (
            string ClubName,
            string EIN,
            string Street,
            string City,
            string State,
            string Zip,
            DateTime FoundingDate,
            bool C1,
            string C2_Text,
            string C3_Text,
            bool C4,
            string C5_Text,
            bool C6,
            string C6_Text,
            string C7_Street,
            string C7_City,
            string C7_State,
            string C7_Zip,
            string C8_Text,
            string C9_Text,
            bool Amended,
            Hashtable ssnmembers,
            Hashtable residents,
            out C165AZ i165,
            out ArrayList K1s
        )
        {            
            //Load the input objects.
            C1065 i1065k1 = new C1065();
            CSchedD schedD = new CSchedD();
            Load(i1065k1, schedD);

            i165 = new C165AZ();

            string Addr = Street;
            string City2 = City;
            string Zip2 = Zip;

            i165.c1 = C1;
            // The C2, C3 and C5 flags are not passed in. Each is set exactly when its text box is
            // non-empty, so a blank box clears the flag. A null text argument throws
            // NullReferenceException at its Length check.
            i165.c2 = C2_Text.Length > 0;
            i165.c3 = C3_Text.Length > 0;
            i165.c4 = C4;
            i165.c5 = C5_Text.Length > 0;
            i165.c2_text = C2_Text;
            i165.c3_text = C3_Text;
            i165.c5_text = C5_Text;
            i165.c6_text = C6_Text;
            i165.c7_street = C7_Street;
            i165.c7_city = C7_City;
            i165.c7_state = C7_State;
            i165.c7_zip = C7_Zip;
            // The C6 argument becomes the address-change flag, while C6_Text and the four C7 parts
            // are stored alongside it as entered.
            i165.address_change = C6;

            // NumberStyles.Number accepts a sign, a decimal point and thousands separators, and
            // the null provider means the current culture. Text that fails to parse, including an
            // empty box, leaves a2 or b3 at 0 instead of throwing. For example "1,250.50" gives
            // 1250.5 and "n/a" gives 0.
            double.TryParse(C8_Text, System.Globalization.NumberStyles.Number, null, out i165.a2);
            double.TryParse(C9_Text, System.Globalization.NumberStyles.Number, null, out i165.b3);

            // In these custom formats the '/' is replaced by the current culture's date separator,
            // so the text can vary by machine culture.
            i165.start_date = StartDate.ToString("MM/dd/yy");
            // The printed period ends the day before EndDate, which makes EndDate exclusive. For
            // example, an EndDate of 01/01/13 prints as 12/31/12.
            i165.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");
            String clubName = ClubName;
            // The founding date keeps a four-digit year, unlike the two-digit period dates above.
            String founded = FoundingDate.ToString("MM/dd/yyyy"); ;

            // parse the club fed id, and convert it to a string array
            // containing the ssn with the dashes
            char[] inChars = EIN.ToCharArray();
            String ssnString = "";
            foreach (char ch in inChars)
            {
                if (ch >= '0' && ch <= '9')
                    ssnString += ch;

            }
            // Only digits survive the filter, and they are then split after the second digit. For
            // example "86-1234567" becomes "861234567", then "86" and "1234567", and ein is stored
            // as "86 1234567". With fewer than two digits both parts stay empty and ein is a
            // single space. With exactly two digits the second part is empty.
            String[] ssnParts = { "", "" };
            if (ssnString.Length >= 2)
                ssnParts[0] = ssnString.Substring(0, 2);
            if (ssnString.Length > 2)
                ssnParts[1] = ssnString.Substring(2);

            double dInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dDivs = GetDistributionTotal(TAccount.DIST_DIVIDEND)
                + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double dSTCapGains = GetDistributionTotal(TAccount.DIST_US_STCG);
            double dLTCapGains = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double dFiveYrCapGains = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double dNetIncome = GetDistributionTotal(TAccount.DIST_INCOME);
            double dCharitableContrib = GetDistributionTotal(TAccount.DIST_CHARITY);
            double dInvestExpense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double dForeignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double dTaxFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double dInvestExpense2 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            double adj4 = 0.0d;

            // memberCount counts every entry in Members, including those the K1 loop below skips.
            // The partner totals on the 165 therefore do not depend on which K1s are generated.
            int memberCount = Members.Keys.Count;

            i165.amended = Amended;
            i165.generated = true;
            i165.club_name = clubName;
            i165.club_addr1 = Addr;
            i165.club_addr2 = City2 + " " + Zip2;
            i165.ein = ssnParts[0] + " " + ssnParts[1];
            i165.club_start_date = founded;

            i165.num_of_partners_r = residents.Count;
            // Residents are the entries of the residents table, whatever their values, and
            // nonresidents are all other members. For example, 12 members with 5 residents gives
            // 7. The subtraction gives the right count only when every key in residents is also a
            // member key.
            i165.num_of_partners_nr = memberCount - residents.Count;

            // The adjustment lines chain from the two parsed amounts, with adj1 fixed at zero.
            // With a2 = 1000 and b3 = 250 this gives adj1 = 0, adj2 = 1000, adj3 = 1000, adj4 =
            // 250, adj5 = 750 and adj6 = 750. adj6 is the amount each K1 below splits by ownership
            // share.
            i165.adj1 = adj4;
            i165.adj2 = i165.a2;
            i165.adj3 = adj4 + i165.a2;
            i165.adj4 = i165.b3;
            i165.adj5 = adj4 + i165.a2 - i165.b3;
            i165.adj6 = i165.a2 - i165.b3;

            // K1s receives one C165K1_AZ for each member that passes the skip test below, and
            // nothing is saved to the database here.
            K1s = new ArrayList();
            foreach (int memId in Members.Keys)
            {
                //Load the members
                DistMember member = (DistMember)Members[memId];
                C165K1_AZ k1 = new C165K1_AZ();

                // calculate account balances for this entity membership and period
                double maTotalBeginUnits = totalStartUnits;
                double maTotalEndUnits = totalEndUnits;
                // An end total under 0.003 units, including any negative value, is forced to zero.
                // The division guard below then yields a 0% share instead of dividing by a
                // near-zero total.
                if (maTotalEndUnits < 0.003) maTotalEndUnits = 0.0d;
                double maTotalBeginUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
                double maTotalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (maTotalEndUnitsPlusAnnounced < 0.003) maTotalEndUnitsPlusAnnounced = 0.0d;
                double mmTotalBeginUnits = member.StartUnits;
                double mmTotalEndUnits = member.EndUnits;
                double mmTotalBeginUnitsPlusAnnounced = member.StartUnitsPlusAnnounced;
                double mmTotalEndUnitsPlusAnnounced = member.EndUnitsPlusAnnounced;

                // calculate ownership percentages for each member
                double pcntSharesBegin = (maTotalBeginUnits == 0.0d) ? 0.0d : 100.0d * mmTotalBeginUnits / maTotalBeginUnits;
                // Each of the four shares is 100 × member units / club units, with a zero club
                // total giving 0 instead of dividing by zero. For example, 25 of 200 units gives
                // 12.5. The begin totals are not clamped, so only an exact zero is guarded for
                // them.
                double pcntSharesEnd = (maTotalEndUnits == 0.0d) ? 0.0d : 100.0d * mmTotalEndUnits / maTotalEndUnits;
                double pcntSharesBeginPlusAnnounced = (maTotalBeginUnitsPlusAnnounced == 0.0d) ? 0.0d : 100.0d * mmTotalBeginUnitsPlusAnnounced / maTotalBeginUnitsPlusAnnounced;
                double pcntSharesEndPlusAnnounced = (maTotalEndUnitsPlusAnnounced == 0.0d) ? 0.0d : 100.0d * mmTotalEndUnitsPlusAnnounced / maTotalEndUnitsPlusAnnounced;

                // A member is dropped only when all four shares are below 0.00001 percent and
                // MemberHasAllocations returns false. A member holding no units at either end of
                // the period but with allocations still gets a K1.
                if (Math.Abs(pcntSharesBegin) < 0.00001d &&
                    Math.Abs(pcntSharesEnd) < 0.00001d &&
                    Math.Abs(pcntSharesBeginPlusAnnounced) < 0.00001d &&
                    Math.Abs(pcntSharesEndPlusAnnounced) < 0.00001d &&
                    MemberHasAllocations(memId) == false)
                {
                    // skip this member
                    continue;
                }

                // An SSN already on the member is kept, and the ssnmembers table only fills a
                // blank one. The value is written onto the member object itself, so it stays set
                // on that Members entry after this call returns.
                if (member.SSN == "" && ssnmembers.ContainsKey(memId))
                    member.SSN = (string)ssnmembers[memId];

                // The member's name, street lines and city/state/zip become the three K1 recipient
                // lines. Street1 and Street2 are joined with a space even when Street2 is empty.
                String addr11 = member.FirstName + " " + member.LastName;
                String addr12 = member.Street1 + " " + member.Street2;
                String addr13 = member.City + ", " + member.State + " " + member.Zip;
                String ssn = member.SSN;
                String clubName2 = ClubName;
                String addr21 = Street;
                String addr22 = City + " " + Zip;

                k1.ssn = ssn;
                k1.addr1 = addr11;
                k1.addr2 = addr12;
                k1.addr3 = addr13;
                // The K1 takes the EIN straight from club.EIN, not from the EIN argument or the
                // digit-split form stored on the 165.
                k1.ein = club.EIN;
                k1.club_addr1 = clubName2;
                k1.club_addr2 = addr21;
                k1.club_addr3 = addr22;
                // The three begin-of-period percentage boxes all carry the same value, as do the
                // three end-of-period boxes. Math.Round without a MidpointRounding argument rounds
                // exact midpoints to even. The "0.00" format then pads the result, so 12.5 prints
                // as "12.50".
                k1.ppb = Math.Round(pcntSharesBegin, 2).ToString("0.00");
                k1.plb = Math.Round(pcntSharesBegin, 2).ToString("0.00");
                k1.pob = Math.Round(pcntSharesBegin, 2).ToString("0.00");
                k1.ppa = Math.Round(pcntSharesEnd, 2).ToString("0.00");
                k1.pla = Math.Round(pcntSharesEnd, 2).ToString("0.00");
                k1.poa = Math.Round(pcntSharesEnd, 2).ToString("0.00");
                k1.amended = Amended;
                // line12a is the member's part of adj6 at the end-of-period share, rounded to
                // cents. For example, adj6 = 750 at 12.5% gives "93.75". The PlusAnnounced shares
                // serve only the skip test above.
                k1.line12a = Math.Round(i165.adj6 * pcntSharesEnd / 100.0d, 2).ToString("0.00");
                k1.start_date = StartDate.ToString("MM/dd/yy");
                k1.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");
                // line1 to line3 carry the same split as unrounded numbers. line1 is adj6, line2
                // is the end share as a fraction (12.5% gives 0.125), and line3 is line2 × line1.
                // line3 can therefore differ from line12a in the last cent.
                k1.line1 = i165.adj6;
                k1.line2 = pcntSharesEnd / 100;
                k1.line3 = k1.line2 * k1.line1;
                // resident is true only for members keyed in the residents table. memId is what
                // InsertK1_AZ stores and get165K1_AZ later matches on.
                k1.resident = residents.ContainsKey(memId);
                k1.memId = memId;
                K1s.Add(k1);
            }

        }

        /// <summary>
        /// Get an individual K1 for given member.
        /// </summary>
        /// <param name="MemberID">The id of the member, as from ICA_TAX12_AZ_K1.</param>
        /// <returns>The K1.</returns>
        public C165K1_AZ get165K1_AZ(int MemberID)
        {
            // Reads the stored K1 for this club and member. When no row matches, a new C165K1_AZ
            // with its initial field values is returned, never null.
            IDbCommand cmdSelect = club.DB.Cmd
			(	"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX12_AZ_K1" +
				"   where taz2_club =      @club" +
				" and taz2_member=@member"
			);
			club.DB.Param(cmdSelect, "@club", club.ID);
			club.DB.Param(cmdSelect, "@member", MemberID);

            C165K1_AZ k1 = new C165K1_AZ();
            using(IDataReader rdr = cmdSelect.ExecuteReader())
            {
                // Only the first matching row is read. A NULL in any column makes its cast throw
                // InvalidCastException, because the reader returns DBNull for it.
                if(rdr.Read())
                {
                        k1.start_date = (string)rdr["taz2_start_date"];
                        k1.end_date = (string)rdr["taz2_end_date"];
                        k1.amended = (bool)rdr["taz2_amended"];
                        k1.ssn = (string)rdr["taz2_ssn"];
                        k1.ein = (string)rdr["taz2_ein"];
                        k1.addr1 = (string)rdr["taz2_addr1"];
                        k1.addr2 = (string)rdr["taz2_addr2"];
                        k1.addr3 = (string)rdr["taz2_addr3"];
                        k1.club_addr1 = (string)rdr["taz2_club_addr1"];
                        k1.club_addr2 = (string)rdr["taz2_club_addr2"];
                        k1.club_addr3 = (string)rdr["taz2_club_addr3"];
                        k1.ppb = (string)rdr["taz2_ppb"];
                        k1.plb = (string)rdr["taz2_plb"];
                        k1.pob = (string)rdr["taz2_pob"];
                        k1.ppa = (string)rdr["taz2_ppa"];
                        k1.pla = (string)rdr["taz2_pla"];
                        k1.poa = (string)rdr["taz2_poa"];
                        // Numeric columns come back boxed as decimal, so they are unboxed to
                        // decimal before converting to double. A direct (double) cast on the boxed
                        // value would throw InvalidCastException.
                        k1.line1 = (double)(decimal)rdr["taz2_line1"];
                        k1.line2 = (double)(decimal)rdr["taz2_line2"];
                        k1.line3 = (double)(decimal)rdr["taz2_line3"];
                        k1.line12a = (string)rdr["taz2_line12a"];
                        k1.memId = (int)rdr["taz2_memId"];
                        k1.resident = (bool)rdr["taz2_resident"];
                }
            }
            return k1;
        }

        /// <summary>
        /// Get the given ICA_TAX12_AZ_165 for this club.
        /// </summary>
        /// <returns>A C165 containing the data.</returns>
        public C165AZ get165_AZ()
        {
            // The query filters only on the club, so the first row the reader returns is used.
            // When the club has no row, a C165AZ with its initial field values comes back.
            IDbCommand cmdSelect = club.DB.Cmd
			(	"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX12_AZ_165" +
				"   where taz1_club =      @club"
			);
			club.DB.Param(cmdSelect, "@club", club.ID);

            C165AZ i165 = new C165AZ();
            using(IDataReader rdr = cmdSelect.ExecuteReader())
            {
                if (rdr.Read())
                {
                    
                        i165.start_date = (string)rdr["taz1_start_date"];
                        i165.end_date = (string)rdr["taz1_end_date"];
                        i165.amended = (bool)rdr["taz1_amended"];
                        i165.club_name = (string)rdr["taz1_club_name"];
                        i165.club_addr1 = (string)rdr["taz1_club_addr1"];
                        i165.club_addr2 = (string)rdr["taz1_club_addr2"];
                        i165.ein = (string)rdr["taz1_ein"];
                        i165.first_return = (bool)rdr["taz1_first_return"];
                        i165.address_change = (bool)rdr["taz1_address_change"];
                        i165.num_of_partners_r = (int)rdr["taz1_num_of_partners_r"];
                        i165.num_of_partners_nr = (int)rdr["taz1_num_of_partners_nr"];
                        i165.club_start_date = (string)rdr["taz1_club_start_date"];
                        i165.c1 = (bool)rdr["taz1_c1"];
                        i165.c2 = (bool)rdr["taz1_c2"];
                        i165.c3 = (bool)rdr["taz1_c3"];
                        i165.c4 = (bool)rdr["taz1_c4"];
                        i165.c5 = (bool)rdr["taz1_c5"];
                        i165.c2_text = (string)rdr["taz1_c2_text"];
                        i165.c3_text = (string)rdr["taz1_c3_text"];
                        i165.c5_text = (string)rdr["taz1_c5_text"];
                        i165.c6_text = (string)rdr["taz1_c6_text"];
                        i165.c7_street = (string)rdr["taz1_c7_street"];
                        i165.c7_city = (string)rdr["taz1_c7_city"];
                        i165.c7_state = (string)rdr["taz1_c7_state"];
                        i165.c7_zip = (string)rdr["taz1_c7_zip"];
                        i165.adj1 = (double)(decimal)rdr["taz1_adj1"];
                        i165.adj2 = (double)(decimal)rdr["taz1_adj2"];
                        i165.adj3 = (double)(decimal)rdr["taz1_adj3"];
                        i165.adj4 = (double)(decimal)rdr["taz1_adj4"];
                        i165.adj5 = (double)(decimal)rdr["taz1_adj5"];
                        i165.adj6 = (double)(decimal)rdr["taz1_adj6"];
                        i165.a2 = (double)(decimal)rdr["taz1_a2"];
                        i165.b3 = (double)(decimal)rdr["taz1_b3"];
                }
            }
            return i165;
        }

        /// <summary>
        /// Check if the return for the current club and cycle was already generated.
        /// </summary>
        /// <returns>Whether the given return already exists in the database.</returns>
        public bool AlreadyGenerated_AZ()
        {
            // Runs the same query as get165_AZ and returns true as soon as the club has any
            // ICA_TAX12_AZ_165 row. It filters by club only, not by period, and does not look at
            // the K1 table.
            IDbCommand cmdSelect = club.DB.Cmd
			(	"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX12_AZ_165" +
				"   where taz1_club =      @club"
			);
			club.DB.Param(cmdSelect, "@club", club.ID);

            using (IDataReader rdr = cmdSelect.ExecuteReader())
            {
                if (rdr.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Insert a K1 for the current club and cycle.
        /// </summary>
        /// <param name="k1">The K1 to insert.</param>
        private void InsertK1_AZ(C165K1_AZ k1)
        {
                // The member id is written to both taz2_member and taz2_memId. get165K1_AZ and
                // MembersWithK1s_AZ look rows up by taz2_member.
                int member = k1.memId;
				IDbCommand cmdInsert = club.DB.Cmd
				(	"insert into " + club.DB.Prefix + "ICA_TAX12_AZ_K1 ("+
					"    taz2_club       , " +
					"\ttaz2_member     ," +
					"    taz2_start_date ," +
					"    taz2_end_date   ," +
					"    taz2_amended    ," +
					"    taz2_ssn        ," +
					"    taz2_ein        ," +
					"    taz2_addr1      ," +
					"    taz2_addr2      ," +
					"    taz2_addr3      ," +
					"    taz2_club_addr1 ," +
					"    taz2_club_addr2 ," +
					"    taz2_club_addr3 ," +
					"    taz2_ppb        ," +
					"    taz2_plb        ," +
					"    taz2_pob        ," +
					"    taz2_ppa        ," +
					"    taz2_pla        ," +
					"    taz2_poa        ," +
					"    taz2_line1      ," +
					"    taz2_line2      ," +
					"    taz2_line3      ," +
					"    taz2_line12a    ," +
					"    taz2_memId      ," +
					"    taz2_resident   )" +
					"  values (" + 
					"   @club           , " +
					"\t@member         ," +
					"    @start_date ," +
					"    @end_date   ," +
					"    @amended    ," +
					"    @ssn        ," +
					"    @ein        ," +
					"    @addr1      ," +
					"    @addr2      ," +
					"    @addr3      ," +
					"    @club_addr1 ," +
					"    @club_addr2 ," +
					"    @club_addr3 ," +
					"    @ppb        ," +
					"    @plb        ," +
					"    @pob        ," +
					"    @ppa        ," +
					"    @pla        ," +
					"    @poa        ," +
					"    @line1      ," +
					"    @line2      ," +
					"    @line3      ," +
					"    @line12a    ," +
					"    @memId      ," +
					"    @resident   ) "
				);

            // Every column in the insert has a same-named parameter bound below. The string sizes
            // given are 30 for the dates, 15 for the percentage boxes and line12a, and 100 for the
            // rest.
            club.DB.Param(cmdInsert, "@club", club.ID);
            club.DB.Param(cmdInsert, "@member", member);
            club.DB.Param(cmdInsert, "@start_date", new StringFormat(30), k1.start_date);
            club.DB.Param(cmdInsert, "@end_date", new StringFormat(30), k1.end_date);
            club.DB.Param(cmdInsert, "@amended", k1.amended);
            club.DB.Param(cmdInsert, "@ssn", new StringFormat(100), k1.ssn);
            club.DB.Param(cmdInsert, "@ein", new StringFormat(100), k1.ein);
            club.DB.Param(cmdInsert, "@addr1", new StringFormat(100), k1.addr1);
            club.DB.Param(cmdInsert, "@addr2", new StringFormat(100), k1.addr2);
            club.DB.Param(cmdInsert, "@addr3", new StringFormat(100), k1.addr3);
            club.DB.Param(cmdInsert, "@club_addr1", new StringFormat(100), k1.club_addr1);
            club.DB.Param(cmdInsert, "@club_addr2", new StringFormat(100), k1.club_addr2);
            club.DB.Param(cmdInsert, "@club_addr3", new StringFormat(100), k1.club_addr3);
            club.DB.Param(cmdInsert, "@ppb", new StringFormat(15), k1.ppb);
            club.DB.Param(cmdInsert, "@plb", new StringFormat(15), k1.plb);
            club.DB.Param(cmdInsert, "@pob", new StringFormat(15), k1.pob);
            club.DB.Param(cmdInsert, "@ppa", new StringFormat(15), k1.ppa);
            club.DB.Param(cmdInsert, "@pla", new StringFormat(15), k1.pla);
            club.DB.Param(cmdInsert, "@poa", new StringFormat(15), k1.poa);
            // The line values are converted from double to decimal for binding. A NaN or infinite
            // double makes this cast throw OverflowException before the insert runs.
            club.DB.Param(cmdInsert, "@line1", new DecimalFormat(19, 6), (decimal)k1.line1);
            club.DB.Param(cmdInsert, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
            club.DB.Param(cmdInsert, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
            club.DB.Param(cmdInsert, "@line12a", new StringFormat(15), k1.line12a);
            club.DB.Param(cmdInsert, "@memId", k1.memId);
            club.DB.Param(cmdInsert, "@resident", k1.resident);
            cmdInsert.ExecuteNonQuery();

        }

        /// <summary>
        /// Insert an I165 for the current club and cycle, returning the ID.
        /// </summary>
        /// <param name="i165">The 165 to insert.</param>
        /// <returns>The id of the inserted 165.</returns>
        private int Insert165_AZ(C165AZ i165)
        {
            int id = 0;
				// Column and value lists must stay in the same order. Adding a field means
				// extending both lists and binding a parameter of the same name below.
				IDbCommand cmdInsert = club.DB.Cmd
				(	"insert into " + club.DB.Prefix + "ICA_TAX12_AZ_165 (" +
                    "       taz1_club," +
					"       taz1_start_date        ," + //1
					"       taz1_end_date          ," + //2
					"       taz1_amended           ," + //3
					"       taz1_club_name         ," + //4
					"       taz1_club_addr1        ," + //5
					"       taz1_club_addr2        ," + //6
					"       taz1_ein               ," + //7
					"       taz1_first_return      ," + //8
					"       taz1_address_change    ," + //9
					"       taz1_num_of_partners_r ," + //10
					"       taz1_num_of_partners_nr," + //11
					"       taz1_club_start_date   ," + //12
					"       taz1_c1                ," + //13
					"       taz1_c2                ," + //14
					"       taz1_c3                ," + //15
					"       taz1_c4                ," + //16
					"       taz1_c5                ," + //17
					"       taz1_c2_text           ," + //18
					"       taz1_c3_text           ," + //19
					"       taz1_c5_text           ," + //20
					"       taz1_c6_text           ," + //21
					"       taz1_c7_street           ," + //22
					"       taz1_c7_city           ," + //23
					"       taz1_c7_state           ," + //24
					"       taz1_c7_zip           ," + //25
					"       taz1_adj1              ," + //26
					"       taz1_adj2              ," + //27
					"       taz1_adj3              ," + //28
					"       taz1_adj4              ," + //29
					"       taz1_adj5              ," + //30
					"       taz1_adj6              ," + //31
					"       taz1_a2                ," + //32
					"       taz1_b3                )" + //33
					"  values (" + 
                    "      @club,"+
					"       @start_date        ," + //1
					"       @end_date          ," + //2
					"       @amended           ," + //3
					"       @club_name         ," + //4
					"       @club_addr1        ," + //5
					"       @club_addr2        ," + //6
					"       @ein               ," + //7
					"       @first_return      ," + //8
					"       @address_change    ," + //9
					"       @num_of_partners_r ," + //10
					"       @num_of_partners_nr," + //11
					"       @club_start_date   ," + //12
					"       @c1                ," + //13
					"       @c2                ," + //14
					"       @c3                ," + //15
					"       @c4                ," + //16
					"       @c5                ," + //17
					"       @c2_text           ," + //18
					"       @c3_text           ," + //19
					"       @c5_text           ," + //20
					"       @c6_text           ," + //21
					"       @c7_street           ," + //22
					"       @c7_city           ," + //23
					"       @c7_state           ," + //24
					"       @c7_zip           ," + //25
					"       @adj1              ," + //26
					"       @adj2              ," + //27
					"       @adj3              ," + //28
					"       @adj4              ," + //29
					"       @adj5              ," + //30
					"       @adj6              ," + //31
					"       @a2                ," + //32
					"       @b3                ) "//33
				);
			club.DB.Param(cmdInsert, "@club", club.ID);
            // Here the dates are bound with size 100, unlike the size 30 used for the K1 dates.
            club.DB.Param(cmdInsert, "@start_date", new StringFormat(100), i165.start_date);
            club.DB.Param(cmdInsert, "@end_date", new StringFormat(100), i165.end_date);
            club.DB.Param(cmdInsert, "@amended", i165.amended);
            club.DB.Param(cmdInsert, "@club_name", new StringFormat(100), i165.club_name);
            club.DB.Param(cmdInsert, "@club_addr1", new StringFormat(100), i165.club_addr1);
            club.DB.Param(cmdInsert, "@club_addr2", new StringFormat(100), i165.club_addr2);
            club.DB.Param(cmdInsert, "@ein", new StringFormat(100), i165.ein);
            club.DB.Param(cmdInsert, "@first_return", i165.first_return);
            club.DB.Param(cmdInsert, "@address_change", i165.address_change);
            club.DB.Param(cmdInsert, "@num_of_partners_r", i165.num_of_partners_r);
            club.DB.Param(cmdInsert, "@num_of_partners_nr", i165.num_of_partners_nr);
            club.DB.Param(cmdInsert, "@club_start_date", new StringFormat(100), i165.club_start_date);
            club.DB.Param(cmdInsert, "@c1", i165.c1);
            club.DB.Param(cmdInsert, "@c2", i165.c2);
            club.DB.Param(cmdInsert, "@c3", i165.c3);
            club.DB.Param(cmdInsert, "@c4", i165.c4);
            club.DB.Param(cmdInsert, "@c5", i165.c5);
            club.DB.Param(cmdInsert, "@c2_text", new StringFormat(100), i165.c2_text);
            club.DB.Param(cmdInsert, "@c3_text", new StringFormat(100), i165.c3_text);
            club.DB.Param(cmdInsert, "@c5_text", new StringFormat(100), i165.c5_text);
            club.DB.Param(cmdInsert, "@c6_text", new StringFormat(100), i165.c6_text);
            club.DB.Param(cmdInsert, "@c7_street", new StringFormat(100), i165.c7_street);
            club.DB.Param(cmdInsert, "@c7_city", new StringFormat(100), i165.c7_city);
            club.DB.Param(cmdInsert, "@c7_state", new StringFormat(100), i165.c7_state);
            club.DB.Param(cmdInsert, "@c7_zip", new StringFormat(100), i165.c7_zip);
            // As with the K1 lines, each double is cast to decimal before binding, which throws
            // OverflowException for NaN or infinity.
            club.DB.Param(cmdInsert, "@adj1", new DecimalFormat(19, 6), (decimal)i165.adj1);
            club.DB.Param(cmdInsert, "@adj2", new DecimalFormat(19, 6), (decimal)i165.adj2);
            club.DB.Param(cmdInsert, "@adj3", new DecimalFormat(19, 6), (decimal)i165.adj3);
            club.DB.Param(cmdInsert, "@adj4", new DecimalFormat(19, 6), (decimal)i165.adj4);
            club.DB.Param(cmdInsert, "@adj5", new DecimalFormat(19, 6), (decimal)i165.adj5);
            club.DB.Param(cmdInsert, "@adj6", new DecimalFormat(19, 6), (decimal)i165.adj6);
            club.DB.Param(cmdInsert, "@a2", new DecimalFormat(19, 6), (decimal)i165.a2);
            club.DB.Param(cmdInsert, "@b3", new DecimalFormat(19, 6), (decimal)i165.b3);
			cmdInsert.ExecuteNonQuery();

            // @@IDENTITY returns the last identity value generated on the connection, so this
            // select must run straight after the insert. The value is read as text and parsed, and
            // id stays 0 when the reader returns no row.
            using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (rdr.Read())
                {
                    id = int.Parse(rdr[0].ToString());
                }
            }
            return id;
        }

        /// <summary>
        /// Returns the Member objects from club.loadAllMembers whose IDs appear in the club's K1
        /// rows, in the order the rows are read. Each row scans the loaded list and stops at its
        /// first match. A row ID with no loaded member is dropped, and a member with two K1 rows is
        /// added twice.
        /// </summary>
        public ArrayList MembersWithK1s_AZ()
        {
            IDbCommand cmdSelect = club.DB.Cmd
            (       "select taz2_member" +
                    "   from " + club.DB.Prefix + "ICA_TAX12_AZ_K1" +
                    "   where taz2_club =      @club"
            );
            club.DB.Param(cmdSelect, "@club", club.ID);

			ArrayList members = club.loadAllMembers();
			ArrayList finalmembers = new ArrayList();

            using (IDataReader rdr = cmdSelect.ExecuteReader())
            {
                while (rdr.Read())
                {
                    int ID = (int)rdr["taz2_member"];
					foreach(Member m in members)
					{
						if(m.ID==ID) {finalmembers.Add(m); break;}
					}
                }
            }
            return finalmembers;   
        }

        /// <summary>
        /// Regenerates the club's stored Georgia 700 return and its K1s. This overload takes
        /// residents before ssnmembers, the reverse of the order in CalculateReportAZ.
        /// </summary>
        public void CalculateReportGA
        (
            string ClubName,
            string EIN,
            string Street,
            string City,
            string State,
            string Zip,
            string CountyCode,
            string County,
            string OldAddress,
            string OldName,
            string OldCity,
            string OldState,
            string OldZip,
            bool C1,
            bool C2,
            string C3_Text,
            string C4_Text,
            string Books,
            string Telephone,
            bool Amended,
            Hashtable residents,
            Hashtable ssnmembers
        )
        {
            // These initial values are replaced through the out arguments of the overload below.
            // That calculation runs before the transaction opens, so a failure there leaves the
            // stored rows untouched.
            C700GA max = new C700GA();
            ArrayList k1s = new ArrayList();

            CalculateReportGA(ClubName, EIN, Street, City, State, Zip, CountyCode, County, OldAddress, OldName,
                OldCity, OldState, OldZip, C1, C2, C3_Text, C4_Text, Books, Telephone, Amended, residents,
                ssnmembers, out max, out k1s);

            // The deletes and the inserts share one transaction. CommitTran is reached only after
            // every statement succeeds, and an exception leaves the using block without
            // committing. K1 rows are deleted before the 700 row and inserted after it.
            using (club.DB.BeginTran())
            {
                //delete existing reports....
                IDbCommand cmdDeleteGen = club.DB.Cmd
				    (	"delete from " + club.DB.Prefix + "ICA_TAX12_GA_K1" +
					"               where tga2_club =      @club"
				    );
				club.DB.Param(cmdDeleteGen, "@club", club.ID);
				cmdDeleteGen.ExecuteNonQuery();

                cmdDeleteGen = club.DB.Cmd
				    (	"delete from " + club.DB.Prefix + "ICA_TAX12_GA_700" +
					"              where tga1_club =      @club"
				    );
				club.DB.Param(cmdDeleteGen, "@club", club.ID);
				cmdDeleteGen.ExecuteNonQuery();

                Insert700_GA(max);

                // The foreach casts each element to C700K1_GA, so any other type in k1s throws
                // InvalidCastException partway through the inserts, before the commit.
                foreach (C700K1_GA k1 in k1s)
                {
                    InsertK1_GA(k1);
                }

                club.DB.CommitTran();
            }
        }
    }
}
