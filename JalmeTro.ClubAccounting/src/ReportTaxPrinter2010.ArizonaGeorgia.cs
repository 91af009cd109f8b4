/*
 * Builds, stores and reads back tax-report records for one club. The AZ part fills a C165AZ club
 * record plus one C165K1_AZ per member, and moves those records to and from the ICA_TAX10_AZ_165
 * and ICA_TAX10_AZ_K1 tables, keyed by club.ID. The GA part fills a C700GA record and one
 * C700K1_GA per member. Its overload without out parameters then deletes the club's stored GA rows
 * and inserts the new ones inside one transaction. Both calculations call Load first, then combine
 * caller-supplied text with distribution totals and each member's share of the class's start and
 * end unit totals.
 */
using System.Data;
using System;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;
namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2010 : Report
	{
        #region AZ STUFF

        /// <summary>
        /// Fills i165 and K1s in memory only; nothing in this method writes to the database. C2, C3
        /// and C5 become true when their text is non-empty, while C1, C4 and C6 are copied as
        /// passed. A null text argument throws on its .Length read.
        /// </summary>
        public void CalculateReportAZ(
            string ClubName, string EIN,
			string Street,   string City, string State, string Zip, 
			DateTime FoundingDate,
			bool C1, 
			string C2_Text,
			string C3_Text,
			bool C4,
			string C5_Text,
			bool C6, string C6_Text, string C7_Text, string C8_Text, string C9_Text,
			bool Amended,
			Hashtable ssnmembers, Hashtable residents,
			out C165AZ i165, out ArrayList K1s)
		{
			//get C1065 and Schedule D
			C1065 i1065 = new C1065();
			CSchedD sch = new CSchedD();
			Load(i1065,sch);
			
			//build file 165 first
			i165 = new C165AZ();
	
			string cStreet = Street;
			string cCity = City;
			string cZip = Zip;
			i165.c1 = C1;
			i165.c2 = C2_Text.Length>0;
			i165.c3 = C3_Text.Length>0;
			i165.c4 = C4;
			i165.c5 = C5_Text.Length>0;

            i165.c2_text = C2_Text;
            i165.c3_text = C3_Text;
            i165.c5_text = C5_Text;
            i165.c6_text = C6_Text;
            i165.c7_text = C7_Text;
            i165.address_change = C6;

            // TryParse leaves a2 (and b3 below) at 0 when the text does not parse.
            // NumberStyles.Number with a null provider accepts current-culture thousands
            // separators and decimals, so "1,250.50" gives 1250.5.
            double.TryParse(C8_Text, System.Globalization.NumberStyles.Number, null, out i165.a2);
            double.TryParse(C9_Text, System.Globalization.NumberStyles.Number, null, out i165.b3);
            
            // The start date prints as is, but the end date is one day before EndDate, so an
            // EndDate of 01/01/11 prints as 12/31/10.
            i165.start_date = StartDate.ToString("MM/dd/yy");
			i165.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");

            string cName = ClubName;
            string cFounding = FoundingDate.ToString("MM/dd/yyyy");

            // Keeps only the digits of EIN and splits them after the second digit. "12-3456789"
            // becomes "12" and "3456789", stored below as "12 3456789". With fewer than two digits
            // both parts stay empty and the stored EIN is a single space.
            string[] ss_ein = new string[2] { "", "" };
            string ein = "";
            foreach (char c in EIN)
            {
                if (c >= '0' && c <= '9')
                    ein += c;
            }

            if (ein.Length >= 2)
                ss_ein[0] = ein.Substring(0, 2);
            if (ein.Length > 2)
                ss_ein[1] = ein.Substring(2);


            double interestTotal = GetDistributionTotal(TAccount.DIST_INTEREST) ;
			double dividendTotal = ( GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND) ) ;
			double ltgainTotal = GetDistributionTotal(TAccount.DIST_US_STCG) ;
			double lgainTotal = GetDistributionTotal(TAccount.DIST_US_LTCG) ;
			double gains5Total = GetDistributionTotal(TAccount.DIST_US_5YCG) ;
			double incomeTotal = GetDistributionTotal(TAccount.DIST_INCOME) ;

			double charityTotal = GetDistributionTotal(TAccount.DIST_CHARITY) ;
			double expenseTotal = -GetDistributionTotal(TAccount.DIST_EXPENSE) ;
			double taxTotal = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX) ;
			double exemptInterestTotal = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST) ;
			double nodeductTotal = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            double adj1 = 0;

            // Counts every key in Members, including members the loop below skips, so the
            // non-resident count uses the full membership.
            int nmembers = Members.Keys.Count;
            i165.amended = Amended;
			i165.generated = true;
			i165.club_name = cName;
			i165.club_addr1 = cStreet;
            i165.club_addr2 = cCity + " " + cZip;
			i165.ein = ss_ein[0] + " " + ss_ein[1];
			i165.club_start_date = cFounding;
			
			i165.num_of_partners_r = residents.Count; 
			// Non-residents are all members minus the size of residents. A residents entry whose
			// key is not in Members still lowers this count.
			i165.num_of_partners_nr = nmembers - residents.Count;
			
			// adj1 is always 0 here, so adj3 equals a2 and adj5 equals adj6. With a2 = 500 and b3
			// = 200, this gives adj3 = 500, adj4 = 200, adj5 = 300 and adj6 = 300.
			i165.adj1 = adj1;
			i165.adj2 = i165.a2;
			i165.adj3 = adj1 + i165.a2;
			i165.adj4 = i165.b3;
			i165.adj5 = adj1 + i165.a2 - i165.b3;
			i165.adj6 = i165.a2 - i165.b3;

            K1s = new ArrayList();

            foreach (int key in Members.Keys)
            {
                DistMember m = (DistMember)Members[key];
                C165K1_AZ k1 = new C165K1_AZ();

                // The same club totals are read on every pass. Only the two end totals are
                // clamped: anything below .003, negatives included, becomes 0, which makes the
                // matching member share 0 rather than a division by a tiny total.
                double se = totalStartUnits;
                double ee = totalEndUnits;
                if (ee < .003) ee = 0;

                double see = totalStartUnitsPlusAnnounced;
                double eee = totalEndUnitsPlusAnnounced;
                if (eee < .003) eee = 0;

                // Shares are percentages of the total units. A member with 25 start units out of
                // 200 gets mstart = 12.5, and a zero total gives a share of 0.
                double mstart = se != 0 ? 100 * m.StartUnits / se : 0;
                double mend = ee != 0 ? 100 * m.EndUnits / ee : 0;

                double mstartP = see != 0 ? 100 * m.StartUnitsPlusAnnounced / see : 0;
                double mendP = eee != 0 ? 100 * m.EndUnitsPlusAnnounced / eee : 0;

                // A member is skipped only when all four shares are effectively zero and
                // MemberHasAllocations(key) is false. A member with no units who still has
                // allocations gets a record with zero shares.
                if (Math.Abs(mstart) < 0.00001 &&
                   Math.Abs(mend) < 0.00001 &&
                   Math.Abs(mstartP) < 0.00001 &&
                   Math.Abs(mendP) < 0.00001)
                {
                    if (!MemberHasAllocations(key))
                        continue;
                }
                bool withdrawn = m.Withdrawn;

                // A blank SSN is replaced by the caller-supplied value for the same member key, if
                // ssnmembers has one; otherwise it stays blank.
                if (m.SSN == "")
                {
                    if (ssnmembers.ContainsKey(key))
                    {
                        m.SSN = (string)ssnmembers[key];
                    }
                }

                string s1 = m.FirstName + " " + m.LastName;
                string s2 = m.Street1 + " " + m.Street2;
                // The member's third address line is "City, State Zip". Blank fields still leave
                // their separators, for example ",  " when all three are empty.
                string s3 = m.City + ", " + m.State + " " + m.Zip;
				string s4 = m.SSN;

				string club_name = ClubName;
				string club_street = Street;
				// The club's third address line is built from City and Zip only, the same way as
				// club_addr2 on the club record.
				string club_city_state = City + " " + Zip;
                
                k1.ssn = s4;
                k1.addr1 = s1;
                k1.addr2 = s2;
                k1.addr3 = s3;
				// The EIN on each member record comes from club.EIN as stored, not from the
				// digit-filtered EIN argument used on the club record.
				k1.ein = club.EIN;
				k1.club_addr1 = club_name;
				k1.club_addr2 = club_street;
				k1.club_addr3 = club_city_state;

                // All three beginning fields get the start share and all three ending fields get
                // the end share, rounded to two places with a fixed "0.00" format, so 12.3456
                // becomes "12.35" and 12.5 becomes "12.50".
                k1.ppb = System.Math.Round(mstart, 2).ToString("0.00");
                k1.plb = System.Math.Round(mstart, 2).ToString("0.00");
                k1.pob = System.Math.Round(mstart, 2).ToString("0.00");
                k1.ppa = System.Math.Round(mend, 2).ToString("0.00");
                k1.pla = System.Math.Round(mend, 2).ToString("0.00");
                k1.poa = System.Math.Round(mend, 2).ToString("0.00");
                
                k1.amended = Amended;
				// line12a is the member's end share of adj6: adj6 = 300 and mend = 12.5 give 300 *
				// 12.5 / 100 = 37.5, printed as "37.50".
				k1.line12a = System.Math.Round((i165.adj6*mend/100), 2).ToString("0.00");
				k1.start_date = StartDate.ToString("MM/dd/yy");
				k1.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");

                // The same product kept unrounded: line1 = 300, line2 = 0.125 and line3 = 37.5.
                // Only line12a is rounded text.
                k1.line1 = i165.adj6;
				k1.line2 = mend/100; 
				k1.line3 = k1.line2*k1.line1;
                // A member counts as resident when its key is in residents, whatever value that
                // entry holds.
                k1.resident = residents.ContainsKey(key);
                k1.memId = key;
				
				K1s.Add(k1);
            }
		}

        /// <summary>
        /// Returns a default C165K1_AZ when no row matches, and only the first row when several
        /// match. Every column is cast directly, so a DBNull or a differently typed column throws
        /// InvalidCastException. Decimal columns pass through decimal before becoming double.
        /// </summary>
        public C165K1_AZ get165K1_AZ(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX10_AZ_K1 " +
                "  where taz2_club =   @club " +
                "    and taz2_member= @member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            C165K1_AZ ret = new C165K1_AZ();
            
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                if (rdr.Read())
                {
                    ret.start_date = (string)rdr["taz2_start_date"];
                    ret.end_date = (string)rdr["taz2_end_date"];
                    ret.amended = (bool)rdr["taz2_amended"];
                    ret.ssn = (string)rdr["taz2_ssn"];
                    ret.ein = (string)rdr["taz2_ein"];
                    ret.addr1 = (string)rdr["taz2_addr1"];
                    ret.addr2 = (string)rdr["taz2_addr2"];
                    ret.addr3 = (string)rdr["taz2_addr3"];
                    ret.club_addr1 = (string)rdr["taz2_club_addr1"];
                    ret.club_addr2 = (string)rdr["taz2_club_addr2"];
                    ret.club_addr3 = (string)rdr["taz2_club_addr3"];
                    ret.ppb = (string)rdr["taz2_ppb"];
                    ret.plb = (string)rdr["taz2_plb"];
                    ret.pob = (string)rdr["taz2_pob"];
                    ret.ppa = (string)rdr["taz2_ppa"];
                    ret.pla = (string)rdr["taz2_pla"];
                    ret.poa = (string)rdr["taz2_poa"];
                    ret.line1 = (double)(decimal)rdr["taz2_line1"];
                    ret.line2 = (double)(decimal)rdr["taz2_line2"];
                    ret.line3 = (double)(decimal)rdr["taz2_line3"];
                    ret.line12a = (string)rdr["taz2_line12a"];
                    ret.memId = (int)rdr["taz2_memId"];
                    ret.resident = (bool)rdr["taz2_resident"];
                    
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads the club's stored club record the same way as get165K1_AZ. It returns a default
        /// C165AZ when no row exists and reads only the first row when several exist.
        /// </summary>
        public C165AZ get165_AZ()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX10_AZ_165 " +
                "  where taz1_club =   @club");
            club.DB.Param(cmd, "@club", club.ID);
            C165AZ ret = new C165AZ();

            using (IDataReader rdr = cmd.ExecuteReader())
            {
                if (rdr.Read())
                {
                    ret.start_date = (string)rdr["taz1_start_date"];
                    ret.end_date = (string)rdr["taz1_end_date"];
                    ret.amended = (bool)rdr["taz1_amended"];
                    ret.club_name = (string)rdr["taz1_club_name"];
                    ret.club_addr1 = (string)rdr["taz1_club_addr1"];
                    ret.club_addr2 = (string)rdr["taz1_club_addr2"];
                    ret.ein = (string)rdr["taz1_ein"];
                    ret.first_return = (bool)rdr["taz1_first_return"];
                    ret.address_change = (bool)rdr["taz1_address_change"];
                    ret.num_of_partners_r = (int)rdr["taz1_num_of_partners_r"];
                    ret.num_of_partners_nr = (int)rdr["taz1_num_of_partners_nr"];
                    ret.club_start_date = (string)rdr["taz1_club_start_date"];
                    ret.c1 = (bool)rdr["taz1_c1"];
                    ret.c2 = (bool)rdr["taz1_c2"];
                    ret.c3 = (bool)rdr["taz1_c3"];
                    ret.c4 = (bool)rdr["taz1_c4"];
                    ret.c5 = (bool)rdr["taz1_c5"];
                    ret.c2_text = (string)rdr["taz1_c2_text"];
                    ret.c3_text = (string)rdr["taz1_c3_text"];
                    ret.c5_text = (string)rdr["taz1_c5_text"];
                    ret.c6_text = (string)rdr["taz1_c6_text"];
                    ret.c7_text = (string)rdr["taz1_c7_text"];
                    ret.adj1 = (double)(decimal)rdr["taz1_adj1"];
                    ret.adj2 = (double)(decimal)rdr["taz1_adj2"];
                    ret.adj3 = (double)(decimal)rdr["taz1_adj3"];
                    ret.adj4 = (double)(decimal)rdr["taz1_adj4"];
                    ret.adj5 = (double)(decimal)rdr["taz1_adj5"];
                    ret.adj6 = (double)(decimal)rdr["taz1_adj6"];
                    ret.a2 = (double)(decimal)rdr["taz1_a2"];
                    ret.b3 = (double)(decimal)rdr["taz1_b3"];
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Runs the same query as get165_AZ but only checks whether a first row exists. Returning
        /// from inside the using block still disposes the reader.
        /// </summary>
        public bool AlreadyGenerated_AZ()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX10_AZ_165 " + 
                "  where taz1_club =   @club");
            club.DB.Param(cmd, "@club", club.ID);
            using(IDataReader rdr = cmd.ExecuteReader())
            {
                if (rdr.Read()) 
                {
                    return true;
                }
            }
            return false;
        }

        void InsertK1_AZ(C165K1_AZ k1)
        {
            int memberID = k1.memId;
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX10_AZ_K1 ( " +
                "   taz2_club       , \n" +
                "	taz2_member     ,  " +
                "   taz2_start_date ,  " +
                "   taz2_end_date   ,  " +
                "   taz2_amended    ,  " +
                "   taz2_ssn        ,  " +
                "   taz2_ein        ,  " +
                "   taz2_addr1      ,  " +
                "   taz2_addr2      ,  " +
                "   taz2_addr3      ,  " +
                "   taz2_club_addr1 ,  " +
                "   taz2_club_addr2 ,  " +
                "   taz2_club_addr3 ,  " +
                "   taz2_ppb        ,  " +
                "   taz2_plb        ,  " +
                "   taz2_pob        ,  " +
                "   taz2_ppa        ,  " +
                "   taz2_pla        ,  " +
                "   taz2_poa        ,  " +
                "   taz2_line1      ,  " +
                "   taz2_line2      ,  " +
                "   taz2_line3      ,  " +
                "   taz2_line12a    ,  " +
                "   taz2_memId      ,  " +
                "   taz2_resident   )  values ( " +
                "    @club           , " +
                "	 @member         ,  " +
                "    @start_date ,  " +
                "    @end_date   ,  " +
                "    @amended    ,  " +
                "    @ssn        ,  " +
                "    @ein        ,  " +
                "    @addr1      ,  " +
                "    @addr2      ,  " +
                "    @addr3      ,  " +
                "    @club_addr1 ,  " +
                "    @club_addr2 ,  " +
                "    @club_addr3 ,  " +
                "    @ppb        ,  " +
                "    @plb        ,  " +
                "    @pob        ,  " +
                "    @ppa        ,  " +
                "    @pla        ,  " +
                "    @poa        ,  " +
                "    @line1      ,  " +
                "    @line2      ,  " +
                "    @line3      ,  " +
                "    @line12a    ,  " +
                "    @memId      ,  " +
                "    @resident   ) ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memberID);
            // String parameters carry fixed sizes: 30 for dates, 15 for the percentage fields and
            // line12a, and 100 for names, addresses, SSN and EIN.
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
            // Doubles are converted to decimal with format (19, 6). A double outside decimal's
            // range, or NaN, makes the cast throw OverflowException before the insert runs.
            club.DB.Param(cmd, "@line1", new DecimalFormat(19, 6), (decimal)k1.line1);
            club.DB.Param(cmd, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
            club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
            club.DB.Param(cmd, "@line12a", new StringFormat(15), k1.line12a);
            club.DB.Param(cmd, "@memId", k1.memId);
            club.DB.Param(cmd, "@resident", k1.resident);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the club record with the same parameter conventions as InsertK1_AZ, except that
        /// every string here is sized 100. It returns the identity value read back afterwards.
        /// </summary>
        int Insert165_AZ(C165AZ i165)
        {
            int ret = 0;
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX10_AZ_165 ( " +
                "      taz1_club," +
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
                "      taz1_b3                ) " +
                "values ( " + 
                "     @club," +
                "     @start_date        , " +
                "     @end_date          , " +
                "     @amended           , " +
                "     @club_name         , " +
                "     @club_addr1        , " +
                "     @club_addr2        , " +
                "     @ein               , " +
                "     @first_return      , " +
                "     @address_change    , " +
                "     @num_of_partners_r , " +
                "     @num_of_partners_nr, " +
                "     @club_start_date   , " +
                "     @c1                , " +
                "     @c2                , " +
                "     @c3                , " +
                "     @c4                , " +
                "     @c5                , " +
                "     @c2_text           , " +
                "     @c3_text           , " +
                "     @c5_text           , " +
                "     @c6_text           , " +
                "     @c7_text           , " +
                "     @adj1              , " +
                "     @adj2              , " +
                "     @adj3              , " +
                "     @adj4              , " +
                "     @adj5              , " +
                "     @adj6              , " +
                "     @a2                , " +
                "     @b3                ) " );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", new StringFormat(100), i165.start_date);
            club.DB.Param(cmd, "@end_date", new StringFormat(100), i165.end_date);
            club.DB.Param(cmd, "@amended", i165.amended);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), i165.club_name);
            club.DB.Param(cmd, "@club_addr1", new StringFormat(100), i165.club_addr1);
            club.DB.Param(cmd, "@club_addr2", new StringFormat(100), i165.club_addr2);
            club.DB.Param(cmd, "@ein", new StringFormat(100), i165.ein);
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
            // Reads the identity with a separate SELECT @@IDENTITY command after the insert. ret
            // stays 0 if that query returns no row.
            using(IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) 
            {
                if (rdr.Read())
                {
                    ret = int.Parse(rdr[0].ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// Lists the members that have stored K1 rows for this club, in the order the reader
        /// returns those rows.
        /// </summary>
        public ArrayList MembersWithK1s_AZ()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select taz2_member " +
                "  from " + club.DB.Prefix + "ICA_TAX10_AZ_K1 " + 
                "  where taz2_club =   @club");
            club.DB.Param(cmd, "@club", club.ID);
            // Loads every member once, then searches the list linearly for each row. A row with no
            // matching member ID is dropped, and a member with several rows is added once per row.
            ArrayList mems = club.loadAllMembers();
            ArrayList ret = new ArrayList();

            using(IDataReader rdr = cmd.ExecuteReader()) 
            {
                while (rdr.Read())
                {
                    int i = (int) rdr["taz2_member"];
                    foreach(Member m in mems) 
                    {
                        if (m.ID == i) 
                        {
                            ret.Add(m);
                            break;
                        }
                    }
                }
            }
            return ret;
		}
		#endregion

        #region GA STUFF

        /// <summary>
        /// Regenerates the Georgia return. It first calculates the new one, then deletes every
        /// stored Georgia schedule and return for this club and writes the new ones in one
        /// transaction.
        /// </summary>
        public void CalculateReportGA(
            string ClubName, string EIN, string Street, string City, string State, string Zip, 
            string CountyCode, string County, string OldAddress, bool C1, bool C2, string C3_Text,
            string C4_Text, string Books, 
            string Telephone, bool Amended, 
            Hashtable residents, Hashtable ssnmembers)
        {
            // These initial values are replaced by the overload's out arguments.
            C700GA i700 = new C700GA();

            ArrayList K1s = new ArrayList();

            CalculateReportGA(
                    ClubName, EIN, Street, City, State, Zip, 
                    CountyCode, County, OldAddress, C1, C2, C3_Text,
                    C4_Text, Books, 
                    Telephone, Amended, 
                    residents, ssnmembers, out i700, out K1s);
            // The K1 rows are deleted before the 700 rows, then the new 700 record is inserted
            // before its K1s. CommitTran runs only after every insert has finished, so an
            // exception skips the commit before the using block disposes the transaction object.
            using (club.DB.BeginTran())
            {
                //clean up
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_GA_K1 " +
                    "              where tga2_club =   @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_GA_700 " +
                    "              where tga1_club =   @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                //done clean up

                Insert700_GA(i700);
                foreach (C700K1_GA k1 in K1s)
                {
                    InsertK1_GA(k1);
                }
                club.DB.CommitTran();
            }
        }

		/// <summary>
		/// Fills the GA record and member list in memory only. The EIN and club name are copied
		/// unchanged into the three field groups that use them, with no digit filtering.
		/// </summary>
		public void CalculateReportGA(
            string ClubName, string EIN, string Street, string City, string State, string Zip, 
            string CountyCode, string County, string OldAddress,
			bool C1, bool C2, string C3_Text,
            string C4_Text, string Books, 
			string Telephone, bool Amended, 
            Hashtable residents, Hashtable ssnmembers, 
			out C700GA i700, out ArrayList K1s)
		{
			C1065 i1065 = new C1065();
			CSchedD schd = new CSchedD();
			Load(i1065,schd);
			i700 = new C700GA();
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
            
			// Exactly one of c1_1 and c1_2 is set, depending on Amended. c1_4 is set when
			// OldAddress is non-empty, and a null OldAddress throws there.
			i700.c1_1 = !Amended;
			i700.c1_2 = Amended;
			i700.c1_3 = C1;
            i700.c1_4 = OldAddress.Length > 0;
            
            // c1_6 is set when Members.Count exceeds residents.Count, and c1_7 is its inverse.
            // With 10 members and 7 residents, c1_6 is true and f1_18 below becomes "3".
            i700.c1_6 = Members.Count - residents.Count > 0;
			i700.c1_7 = !i700.c1_6;

            double cf3 = 0;
            // An unparsable C3_Text or C4_Text yields 0 from TryParse.
            double.TryParse(C3_Text, System.Globalization.NumberStyles.Number, null, out cf3);

            double cf4 = 0;
            double.TryParse(C4_Text, System.Globalization.NumberStyles.Number, null, out cf4);
            
			// Both copies of each amount are rounded to whole units, with midpoints going to the
			// even value, so 1234.6 prints "1235" and 2.5 prints "2".
			i700.f2_5 = i700.f2_6 = System.Math.Round(cf3,0).ToString();
			i700.f3_3 = i700.f3_4 = System.Math.Round(cf4,0).ToString();
			
			double interestTotal = GetDistributionTotal(TAccount.DIST_INTEREST) ;
			double dividendTotal = ( GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND) ) ;
			// f3_7 takes the DIST_US_STCG total, and f3_8 adds the DIST_US_LTCG and DIST_US_5YCG
			// totals.
			double ltgainTotal = GetDistributionTotal(TAccount.DIST_US_STCG) ;
			double lgainTotal = GetDistributionTotal(TAccount.DIST_US_LTCG) ;
			double gains5Total = GetDistributionTotal(TAccount.DIST_US_5YCG) ;
			double incomeTotal = GetDistributionTotal(TAccount.DIST_INCOME) ;
			
			i700.f3_5 = System.Math.Round(interestTotal ,0).ToString();
			i700.f3_6 = System.Math.Round(dividendTotal ,0).ToString();
			i700.f3_7 = System.Math.Round(ltgainTotal ,0).ToString();
			i700.f3_8 = System.Math.Round(lgainTotal + gains5Total, 0).ToString();
			i700.f3_9 = System.Math.Round(incomeTotal ,0).ToString();
			// The six totals are summed before rounding, so f3_10 can differ from the sum of the
			// rounded lines above. For example, interest 0.4 and dividends 0.4 show as "0" and
			// "0", while the total 0.8 shows as "1".
			i700.f3_10 =System.Math.Round(interestTotal +dividendTotal + ltgainTotal + lgainTotal + gains5Total +	incomeTotal,0).ToString();
			i700.f3_11 =i700.f2_5;
			// f3_11 shows the rounded cf3, but f3_12 adds the unrounded cf3 to the unrounded
			// totals before rounding once.
			i700.f3_12 =System.Math.Round(interestTotal +dividendTotal + ltgainTotal + lgainTotal + gains5Total +	incomeTotal + cf3, 0).ToString();
			
			i700.f3_13 = i700.f3_3;
			// The net amount is the totals plus cf3 minus cf4, so totals of 1000, cf3 = 200 and
			// cf4 = 50 give "1150". That one string is copied into f1_14, f1_16 and f1_17, and
			// f1_15 is fixed at "0".
			i700.f1_13=i700.f3_14=System.Math.Round(interestTotal +dividendTotal + ltgainTotal + lgainTotal + gains5Total +	incomeTotal + cf3 - cf4, 0).ToString();
            i700.f1_14 = i700.f1_13;
            i700.f1_15 = "0";
            i700.f1_16 = i700.f1_13;
            i700.f1_17 = i700.f1_13;

            // Both counts use every key in Members, including members the loop below skips.
            i700.f1_18 = "" + (Members.Count - residents.Count);
			i700.f1_19 = "" +Members.Count;
            K1s = new ArrayList();

            // K1No grows only for members that get a record, so f7 numbers the kept members 1, 2,
            // 3 in Members key order with no gaps.
            int K1No = 0;
            foreach (int key in Members.Keys)
            {
				DistMember m = (DistMember) Members[key];
				// The SSN fill from ssnmembers happens before the skip test, so it runs even for
				// members that end up without a record.
				if (m.SSN=="" && ssnmembers.ContainsKey(key))
				{
					m.SSN = (string)ssnmembers[key];
				}	

				C700K1_GA k1 = new C700K1_GA();

                // The same share rules as the AZ loop apply: end totals below .003 become 0, and a
                // zero total gives a 0 share.
                double se = totalStartUnits;
                double ee = totalEndUnits;
                if (ee<.003) ee=0;

                double see = totalStartUnitsPlusAnnounced;
                double eee = totalEndUnitsPlusAnnounced;
                if (eee<.003) eee=0;

                double mstart = se!=0 ? 100* m.StartUnits / se : 0;
                double mend = ee!=0 ? 100*m.EndUnits / ee : 0;

                double mstartP = see!=0 ? 100*m.StartUnitsPlusAnnounced / see : 0;
                double mendP = eee!=0 ? 100*m.EndUnitsPlusAnnounced / eee : 0;

                // As in the AZ loop, a member with all four shares effectively zero is skipped
                // unless MemberHasAllocations(key) reports allocations.
                if (Math.Abs(mstart)<.00001 && 
                    Math.Abs(mend)<.00001 &&
                    Math.Abs(mstartP)<.00001 &&
                    Math.Abs(mendP)<.00001)
                {
                    if (!MemberHasAllocations(key))
                        continue;
                }

				k1.f1 = m.FirstName+" "+m.LastName;
                k1.f2 = m.Street1+" "+m.Street2;
                k1.f3 = m.City+", "+m.State+" "+m.Zip;
				k1.f4 = m.SSN;

                // f5 uses the default ToString, unlike the fixed "0.00" format in the AZ records,
                // so an end share of 12.5 prints "12.5" and 12.3456 prints "12.35".
                k1.f5 = System.Math.Round(mend,2).ToString();
                k1.f7 = ""+ ++K1No;
                k1.memId = key;
				K1s.Add(k1);

            }
		}
		#endregion
	}
}
