/*
 * Builds Arizona and Georgia partnership tax form data for a club from the distribution totals and
 * per-member unit holdings held by the base report after Load runs. Each Calculate method calls
 * Load, fills one header form object, then builds one K1 object per member, skipping members with
 * no share and no allocations. The Arizona side has separate methods to calculate, insert, read
 * back and test for stored rows, all keyed by club.ID. The Georgia wrapper calculates and then
 * replaces the club's stored Georgia rows inside one transaction. SSNs taken from the caller's
 * ssnmembers map are written onto the shared member objects and stay there.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 :Report
	{
		/// <summary>
		/// Calculates the Arizona header and K1 list in memory only; nothing is written to the
		/// database here. The C2, C3 and C5 flags are true whenever the matching text is non-empty,
		/// so C2_Text, C3_Text and C5_Text must not be null. ssnmembers supplies SSNs for members
		/// whose stored SSN is blank, and residents is tested by member ID key only. Members must
		/// map int member IDs to DistMember values, or the casts in the loop throw.
		/// </summary>
		public void CalculateReportAZ(string ClubName,string EIN, string Street, string City, string State, string Zip,
			DateTime FoundingDate,bool C1, string C2_Text, string C3_Text, bool C4, string C5_Text, bool C6, string C6_Text,
			string C7_Text, string C8_Text, string C9_Text, bool Amended, Hashtable ssnmembers, Hashtable residents, 
			out C165AZ i165, out ArrayList K1s)
		{
			// Call Report Method to Load everything
			C1065 i1065 = new C1065();
			CSchedD schedD = new CSchedD();
			// Load is called before any of the inherited report state read below, such as Members,
			// StartDate, EndDate and the unit totals.
			Load(i1065,schedD);

			i165 = new C165AZ();

			// Body Of Report
			string street_for_1065 = Street;
			string city_for_1065 = City;
			string zip_for_1065 = Zip;

			i165.c1 = C1;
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
			// With a null provider the current culture is used; NumberStyles.Number accepts
			// thousands separators, so "1,250.50" gives 1250.5 under an en-US culture, and any
			// text that fails to parse leaves the field at 0.
			double.TryParse(C8_Text, System.Globalization.NumberStyles.Number, null, out i165.a2);
			double.TryParse(C9_Text, System.Globalization.NumberStyles.Number, null, out i165.b3);

			i165.start_date = StartDate.ToString("MM/dd/yy");
			// The printed period ends one day before EndDate, so an EndDate of 01/01/09 prints as
			// 12/31/08.
			i165.end_date = (EndDate.AddDays(-1)).ToString("MM/dd/yy");

			string club_name = ClubName;
			string club_addr1 = Street;
			string club_addr2 = City + " " + Zip;
			string club_start_date = FoundingDate.ToString("MM/dd/yyyy");

			string[] ein = {"",""};
			string sanitized_ein = "";
			// Keeps only the digits, so "86-1234567" becomes "861234567", which splits into "86"
			// and "1234567" and prints as "86 1234567"; with fewer than two digits both parts stay
			// empty and the field becomes a single space.
			foreach(char c in EIN)
			{
				if(c >= '0' && c <= '9')
					sanitized_ein += c;
			}
			if(sanitized_ein.Length >= 2)
				ein[0] = sanitized_ein.Substring(0,2);
			if(sanitized_ein.Length > 2)
				ein[1] = sanitized_ein.Substring(2);

			// totals
			double totalInt = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_INTEREST); 
			double totalDiv = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_DIVIDEND) 
				+ GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_MMDIVIDEND);
			double totalSTG = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_STCG);
			double totalLTG = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_LTCG);
			double total5YG = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_5YCG);
			double totalIncome = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_INCOME);
			double totalCharity = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_CHARITY);
			double totalExpenses = -1 * GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_EXPENSE);
			double totalForeignTax = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_FOREIGN_TAX);
			double totalTaxFreeInterest = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_TAX_FREE_INTEREST);
			double totalExpenseNoDeduct = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_EXPENSE_NODEDUCT);
			double total12a = 0;
			// Counts every loaded member, including those the K1 loop later skips, and the
			// nonresident count below is this total minus residents.Count.
			int totalmembers = Members.Keys.Count;

			i165.amended = Amended;
			i165.generated = true;
			i165.club_name = club_name;
			i165.club_addr1 = street_for_1065;
			i165.club_addr2 = city_for_1065 + " " + zip_for_1065;
			i165.ein = ein[0]+ " " + ein[1];
			i165.club_start_date = club_start_date;
			i165.num_of_partners_r = residents.Count;
			i165.num_of_partners_nr = totalmembers - residents.Count;
			// Because total12a is 0 here, adj3 equals a2 and adj5 equals adj6, both a2 - b3; for
			// example, a2 = 500 and b3 = 120 give adj3 = 500 and adj5 = adj6 = 380.
			i165.adj1 = total12a;
			i165.adj2 = i165.a2;
			i165.adj3 = total12a + i165.a2;
			i165.adj4 = i165.b3;
			i165.adj5 = total12a + i165.a2 - i165.b3;
			i165.adj6 = i165.a2 - i165.b3;
			

			// Fill K1 List
			K1s = new ArrayList();
			foreach(int memID in Members.Keys)
			{
				DistMember m = (DistMember) Members[memID];
				C165K1_AZ i165K1 = new C165K1_AZ();
				#region start_unit_values
				double overallStartUnits = totalStartUnits;
				double overallEndUnits = totalEndUnits;
				// End totals below 0.003 are treated as zero so the end percentages become 0
				// instead of dividing by a tiny remainder; the start totals are used as they are.
				if(overallEndUnits < 0.003) overallEndUnits = 0;
				double overallStartUnitsWithAnnounced = totalStartUnitsPlusAnnounced;
				double overallEndUnitsWithAnnounced = totalEndUnitsPlusAnnounced;
				if(overallEndUnitsWithAnnounced < 0.003) overallEndUnitsWithAnnounced = 0;

				// Shares are on a 0 to 100 scale: a member holding 25 of 200 units gets 12.5.
				double percentStart = (overallStartUnits != 0) ? 100 * m.StartUnits / overallStartUnits : 0;
				double percentEnd = (overallEndUnits != 0) ? 100 * m.EndUnits / overallEndUnits : 0;
				double percentStartWithAnnounced = (overallStartUnitsWithAnnounced != 0) ? 100 * m.StartUnitsPlusAnnounced / overallStartUnitsWithAnnounced : 0;
				double percentEndWithAnnounced = (overallEndUnitsWithAnnounced != 0) ? 100 * m.EndUnitsPlusAnnounced / overallEndUnitsWithAnnounced : 0;
				#endregion

				// A member gets no K1 only when all four shares are below 0.00001 and
				// MemberHasAllocations reports nothing for them.
				if(Math.Abs(percentStart) < .00001 && Math.Abs(percentEnd) < 0.00001 &&
					Math.Abs(percentStartWithAnnounced) < .00001 && 
					Math.Abs(percentEndWithAnnounced) < 0.00001
					&& !MemberHasAllocations(memID))
				{
					continue;
				}

				// The SSN is written onto the shared DistMember, so later reads of Members in this
				// report see it filled.
				if(m.SSN == "" && ssnmembers.ContainsKey(memID))
					m.SSN = (string) ssnmembers[memID];

				string i165_name = m.FirstName + " " + m.LastName;
				string i165_addr1 = m.Street1 + " " + m.Street2;
				string i165_addr2 = m.City + ", " + m.State + " " + m.Zip;
				string i165_ssn = m.SSN;

				string c_name = ClubName;
				string c_street = Street;
				string c_csz = City + " " + Zip;

				i165K1.ssn = i165_ssn;
				// addr1 receives the member's name and addr2/addr3 the street and city lines;
				// likewise the club's name goes in club_addr1 ahead of its street and city.
				i165K1.addr1 = i165_name;
				i165K1.addr2 = i165_addr1;
				i165K1.addr3 = i165_addr2;
				// Uses club.EIN as stored, not the digit-split EIN argument printed on the header.
				i165K1.ein = club.EIN;
				i165K1.club_addr1 = c_name;
				i165K1.club_addr2 = c_street;
				i165K1.club_addr3 = c_csz;
				// All three "before" shares come from percentStart and all three "after" shares
				// from percentEnd, each rounded and formatted to two places, so 12.5 becomes
				// "12.50".
				i165K1.ppb = Math.Round(percentStart,2).ToString("0.00");
				i165K1.plb = Math.Round(percentStart,2).ToString("0.00");
				i165K1.pob =  Math.Round(percentStart,2).ToString("0.00");
				i165K1.ppa = Math.Round(percentEnd,2).ToString("0.00");
				i165K1.pla =  Math.Round(percentEnd,2).ToString("0.00");
				i165K1.poa = Math.Round(percentEnd,2).ToString("0.00");
				i165K1.amended = Amended;
				// line12a is the member's share of adj6 rounded to cents: adj6 = 380 and
				// percentEnd = 12.5 give "47.50". line2 holds the share as a fraction (0.125), and
				// line3 keeps the unrounded product 380 * 0.125 = 47.5.
				i165K1.line12a = Math.Round(i165.adj6 * percentEnd / 100.0, 2).ToString("0.00");
				i165K1.start_date = StartDate.ToString("MM/dd/yy");
				i165K1.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");
				i165K1.line1 = i165.adj6;
				i165K1.line2 = percentEnd / 100.0;
				i165K1.line3 = i165K1.line1 * i165K1.line2;
				i165K1.resident = residents.ContainsKey(memID);
				i165K1.memId = memID;
				K1s.Add(i165K1);
			}
		}

		/// <summary>
		/// Reads the stored Arizona K1 for one member of the current club. When no row matches, it
		/// returns a new C165K1_AZ with default fields, so absence looks like blank data. Only the
		/// first matching row is used. Every column must be non-null and of the cast type (decimal
		/// for the line columns), because DBNull or another type makes the direct casts throw.
		/// </summary>
		public C165K1_AZ get165K1_AZ(int MemberID)
		{
			IDbCommand cmdGet = club.DB.Cmd(
				"select * " +
				"	from " + club.DB.Prefix + "ICA_TAX08_AZ_K1" +
				"	where taz2_club =      @club" +
				"		and taz2_member=@member");
			club.DB.Param(cmdGet, "@club", club.ID);
			club.DB.Param(cmdGet, "@member", MemberID);
			C165K1_AZ k1 = new C165K1_AZ();
			using(IDataReader r = cmdGet.ExecuteReader())
				if(r.Read())
				{
					k1.start_date = (string) r["taz2_start_date"];
					k1.end_date = (string) r["taz2_end_date"];
					k1.amended = (bool ) r["taz2_amended"];
					k1.ssn = (string) r["taz2_ssn"];
					k1.ein = (string) r["taz2_ein"];
					k1.addr1 = (string) r["taz2_addr1"];
					k1.addr2 = (string) r["taz2_addr2"];
					k1.addr3 = (string) r["taz2_addr3"];
					k1.club_addr1 = (string) r["taz2_club_addr1"];
					k1.club_addr2 = (string) r["taz2_club_addr2"];
					k1.club_addr3 = (string) r["taz2_club_addr3"];
					k1.ppb = (string) r["taz2_ppb"];
					k1.plb = (string) r["taz2_plb"];
					k1.pob = (string) r["taz2_pob"];
					k1.ppa = (string) r["taz2_ppa"];
					k1.pla = (string) r["taz2_pla"];
					k1.poa = (string) r["taz2_poa"];
					k1.line1 = (double) (decimal) r["taz2_line1"];
					k1.line2 = (double) (decimal) r["taz2_line2"];
					k1.line3 = (double) (decimal) r["taz2_line3"];
					k1.line12a = (string) r["taz2_line12a"];
					k1.memId = (int) r["taz2_memId"];
					k1.resident = (bool) r["taz2_resident"];
				}
			return k1;
		}

		/// <summary>
		/// Reads the club's stored Arizona header into a new C165AZ. When no row exists, the
		/// returned object keeps its defaults, and only the first row is used. The same non-null
		/// and column-type rules as the K1 reader apply to every cast below.
		/// </summary>
		public C165AZ get165_AZ()
		{
			IDbCommand cmdGet = club.DB.Cmd(
				"select * " +
				"	from " + club.DB.Prefix + "ICA_TAX08_AZ_165" +
				"	where taz1_club =      @club");
			club.DB.Param(cmdGet, "@club", club.ID);
			C165AZ i165 = new C165AZ();
			using(IDataReader r = cmdGet.ExecuteReader())
				if(r.Read())
				{
					i165.start_date = (string) r["taz1_start_date"];
					i165.end_date = (string) r["taz1_end_date"];
					i165.amended = (bool ) r["taz1_amended"];
					i165.club_name = (string) r["taz1_club_name"];
					i165.club_addr1 = (string) r["taz1_club_addr1"];
					i165.club_addr2 = (string) r["taz1_club_addr2"];
					i165.ein = (string) r["taz1_ein"];
					i165.first_return = (bool) r["taz1_first_return"];
					i165.address_change = (bool) r["taz1_address_change"];
					i165.num_of_partners_r = (int) r["taz1_num_of_partners_r"];
					i165.num_of_partners_nr = (int) r["taz1_num_of_partners_nr"];
					i165.club_start_date = (string) r["taz1_club_start_date"];
					i165.c1 = (bool) r["taz1_c1"];
					i165.c2 = (bool) r["taz1_c2"];
					i165.c3 = (bool) r["taz1_c3"];
					i165.c4 = (bool) r["taz1_c4"];
					i165.c5 = (bool) r["taz1_c5"];
					i165.c2_text = (string) r["taz1_c2_text"];
					i165.c3_text = (string) r["taz1_c3_text"];
					i165.c5_text = (string) r["taz1_c5_text"];
					i165.c6_text = (string) r["taz1_c6_text"];
					i165.c7_text = (string) r["taz1_c7_text"];
					i165.adj1 = (double) (decimal) r["taz1_adj1"];
					i165.adj2 = (double) (decimal) r["taz1_adj2"];
					i165.adj3 = (double) (decimal) r["taz1_adj3"];
					i165.adj4 = (double) (decimal) r["taz1_adj4"];
					i165.adj5 = (double) (decimal) r["taz1_adj5"];
					i165.adj6 = (double) (decimal) r["taz1_adj6"];
					i165.a2 = (double) (decimal) r["taz1_a2"];
					i165.b3 = (double) (decimal) r["taz1_b3"];
				}
			return i165;
		}
				
		/// <summary>
		/// Returns true as soon as any Arizona header row exists for club.ID; K1 rows are not
		/// checked.
		/// </summary>
		public bool AlreadyGenerated_AZ()
		{
			IDbCommand cmdGenerated = club.DB.Cmd(
				"select * " +
				"	from " + club.DB.Prefix + "ICA_TAX08_AZ_165" +
				"	where taz1_club =      @club");
			club.DB.Param(cmdGenerated, "@club", club.ID);
			using(IDataReader r = cmdGenerated.ExecuteReader())
				if(r.Read())
					return true;
			return false;
		}


		/// <summary>
		/// Inserts one Arizona K1 row for the current club, writing the member ID into both
		/// taz2_member and taz2_memId. The double lines are cast to decimal and stored with six
		/// decimal places. That cast throws OverflowException for NaN, infinity or values outside
		/// decimal range.
		/// </summary>
		private void InsertK1_AZ(C165K1_AZ k1)
		{
			int member_id = k1.memId;

			IDbCommand cmdIns = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX08_AZ_K1 ( "+
				"taz2_club       , 	"+
				"taz2_member     ,  "+
				"taz2_start_date ,  "+
				"taz2_end_date   ,  "+
				"taz2_amended    ,  "+
				"taz2_ssn        ,  "+
				"taz2_ein        ,  "+
				"taz2_addr1      ,  "+
				"taz2_addr2      ,  "+
				"taz2_addr3      ,  "+
				"taz2_club_addr1 ,  "+
				"taz2_club_addr2 ,  "+
				"taz2_club_addr3 ,  "+
				"taz2_ppb        ,  "+
				"taz2_plb        ,  "+
				"taz2_pob        ,  "+
				"taz2_ppa        ,  "+
				"taz2_pla        ,  "+
				"taz2_poa        ,  "+
				"taz2_line1      ,  "+
				"taz2_line2      ,  "+
				"taz2_line3      ,  "+
				"taz2_line12a    ,  "+
				"taz2_memId      ,  "+
				"taz2_resident   )  "+
				"values (	"+
				" @club           , 	"+
				" @member         ,   "+
				" @start_date ,   "+
				" @end_date   ,   "+
				" @amended    ,   "+
				" @ssn        ,   "+
				" @ein        ,   "+
				" @addr1      ,   "+
				" @addr2      ,   "+
				" @addr3      ,   "+
				" @club_addr1 ,   "+
				" @club_addr2 ,   "+
				" @club_addr3 ,   "+
				" @ppb        ,   "+
				" @plb        ,   "+
				" @pob        ,   "+
				" @ppa        ,   "+
				" @pla        ,   "+
				" @poa        ,   "+
				" @line1      ,   "+
				" @line2      ,   "+
				" @line3      ,   "+
				" @line12a    ,   "+
				" @memId      ,   "+
				" @resident   ) ");
		
			club.DB.Param(cmdIns, "@club", club.ID);
			club.DB.Param(cmdIns, "@member", member_id);
			// Text parameters are declared with fixed sizes: 30 for the dates, 100 for SSN, EIN
			// and address lines, and 15 for the percentage and line12a strings.
			club.DB.Param(cmdIns, "@start_date", new StringFormat(30), k1.start_date);
			club.DB.Param(cmdIns, "@end_date", new StringFormat(30), k1.end_date);
			club.DB.Param(cmdIns, "@amended", k1.amended);
			club.DB.Param(cmdIns, "@ssn", new StringFormat(100), k1.ssn);
			club.DB.Param(cmdIns, "@ein", new StringFormat(100), k1.ein);
			club.DB.Param(cmdIns, "@addr1", new StringFormat(100), k1.addr1);
			club.DB.Param(cmdIns, "@addr2", new StringFormat(100), k1.addr2);
			club.DB.Param(cmdIns, "@addr3", new StringFormat(100), k1.addr3);
			club.DB.Param(cmdIns, "@club_addr1", new StringFormat(100), k1.club_addr1);
			club.DB.Param(cmdIns, "@club_addr2", new StringFormat(100), k1.club_addr2);
			club.DB.Param(cmdIns, "@club_addr3", new StringFormat(100), k1.club_addr3);
			club.DB.Param(cmdIns, "@ppb", new StringFormat(15), k1.ppb);
			club.DB.Param(cmdIns, "@plb", new StringFormat(15), k1.plb);
			club.DB.Param(cmdIns, "@pob", new StringFormat(15), k1.pob);
			club.DB.Param(cmdIns, "@ppa", new StringFormat(15), k1.ppa);
			club.DB.Param(cmdIns, "@pla", new StringFormat(15), k1.pla);
			club.DB.Param(cmdIns, "@poa", new StringFormat(15), k1.poa);
			club.DB.Param(cmdIns, "@line1", new DecimalFormat(19,6), (decimal) k1.line1);
			club.DB.Param(cmdIns, "@line2", new DecimalFormat(19,6), (decimal) k1.line2);
			club.DB.Param(cmdIns, "@line3", new DecimalFormat(19,6), (decimal) k1.line3);
			club.DB.Param(cmdIns, "@line12a", new StringFormat(15), k1.line12a);
			club.DB.Param(cmdIns, "@memId", k1.memId);
			club.DB.Param(cmdIns, "@resident", k1.resident);
			cmdIns.ExecuteNonQuery();
		}

		private int Insert165_AZ(C165AZ i165)
		{
			int club_id = 0;
			IDbCommand cmdIns = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX08_AZ_165 ( "+
				"      taz1_club,"+
				"      taz1_start_date        , "+
				"      taz1_end_date          , "+
				"      taz1_amended           , "+
				"      taz1_club_name         , "+
				"      taz1_club_addr1        , "+
				"      taz1_club_addr2        , "+
				"      taz1_ein               , "+
				"      taz1_first_return      , "+
				"      taz1_address_change    , "+
				"      taz1_num_of_partners_r , "+
				"      taz1_num_of_partners_nr, "+
				"      taz1_club_start_date   , "+
				"      taz1_c1                , "+
				"      taz1_c2                , "+
				"      taz1_c3                , "+
				"      taz1_c4                , "+
				"      taz1_c5                , "+
				"      taz1_c2_text           , "+
				"      taz1_c3_text           , "+
				"      taz1_c5_text           , "+
				"      taz1_c6_text           , "+
				"      taz1_c7_text           , "+
				"      taz1_adj1              , "+
				"      taz1_adj2              , "+
				"      taz1_adj3              , "+
				"      taz1_adj4              , "+
				"      taz1_adj5              , "+
				"      taz1_adj6              , "+
				"      taz1_a2                , "+
				"      taz1_b3                ) "+
				"values (" +
				" @club,"+
				"      @start_date        , "+
				"      @end_date          , "+
				"      @amended           , "+
				"      @club_name         , "+
				"      @club_addr1        , "+
				"      @club_addr2        , "+
				"      @ein               , "+
				"      @first_return      , "+
				"      @address_change    , "+
				"      @num_of_partners_r , "+
				"      @num_of_partners_nr, "+
				"      @club_start_date   , "+
				"      @c1                , "+
				"      @c2                , "+
				"      @c3                , "+
				"      @c4                , "+
				"      @c5                , "+
				"      @c2_text           , "+
				"      @c3_text           , "+
				"      @c5_text           , "+
				"      @c6_text           , "+
				"      @c7_text           , "+
				"      @adj1              , "+
				"      @adj2              , "+
				"      @adj3              , "+
				"      @adj4              , "+
				"      @adj5              , "+
				"      @adj6              , "+
				"      @a2                , "+
				"      @b3                ) ");
			
			club.DB.Param(cmdIns, "@club", club.ID);
			club.DB.Param(cmdIns, "@start_date", new StringFormat(100), i165.start_date);
			club.DB.Param(cmdIns, "@end_date", new StringFormat(100), i165.end_date);
			club.DB.Param(cmdIns, "@amended", i165.amended);
			club.DB.Param(cmdIns, "@club_name", new StringFormat(100), i165.club_name);
			club.DB.Param(cmdIns, "@club_addr1", new StringFormat(100), i165.club_addr1);
			club.DB.Param(cmdIns, "@club_addr2", new StringFormat(100), i165.club_addr2);
			club.DB.Param(cmdIns, "@ein", new StringFormat(100), i165.ein);
			club.DB.Param(cmdIns, "@first_return", i165.first_return);
			club.DB.Param(cmdIns, "@address_change", i165.address_change);
			club.DB.Param(cmdIns, "@num_of_partners_r", i165.num_of_partners_r);
			club.DB.Param(cmdIns, "@num_of_partners_nr", i165.num_of_partners_nr);
			club.DB.Param(cmdIns, "@club_start_date", new StringFormat(100), i165.club_start_date);
			club.DB.Param(cmdIns, "@c1", i165.c1);
			club.DB.Param(cmdIns, "@c2", i165.c2);
			club.DB.Param(cmdIns, "@c3", i165.c3);
			club.DB.Param(cmdIns, "@c4", i165.c4);
			club.DB.Param(cmdIns, "@c5", i165.c5);
			club.DB.Param(cmdIns, "@c2_text", new StringFormat(100), i165.c2_text);
			club.DB.Param(cmdIns, "@c3_text", new StringFormat(100), i165.c3_text);
			club.DB.Param(cmdIns, "@c5_text", new StringFormat(100), i165.c5_text);
			club.DB.Param(cmdIns, "@c6_text", new StringFormat(100), i165.c6_text);
			club.DB.Param(cmdIns, "@c7_text", new StringFormat(100), i165.c7_text);
			club.DB.Param(cmdIns, "@adj1", new DecimalFormat(19,6), (decimal) i165.adj1);
			club.DB.Param(cmdIns, "@adj2", new DecimalFormat(19,6), (decimal) i165.adj2);
			club.DB.Param(cmdIns, "@adj3", new DecimalFormat(19,6), (decimal) i165.adj3);
			club.DB.Param(cmdIns, "@adj4", new DecimalFormat(19,6), (decimal) i165.adj4);
			club.DB.Param(cmdIns, "@adj5", new DecimalFormat(19,6), (decimal) i165.adj5);
			club.DB.Param(cmdIns, "@adj6", new DecimalFormat(19,6), (decimal) i165.adj6);
			club.DB.Param(cmdIns, "@a2", new DecimalFormat(19,6), (decimal) i165.a2);
			club.DB.Param(cmdIns, "@b3", new DecimalFormat(19,6), (decimal) i165.b3);
			cmdIns.ExecuteNonQuery();
			// The identity is read as text and parsed, so any numeric type the provider returns
			// for @@IDENTITY works as long as its text is a whole number within Int32 range.
			using(IDataReader s = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
				if(s.Read())
					club_id = Int32.Parse(s[0].ToString());
			return club_id;
		}

		/// <summary>
		/// Returns the Member objects whose IDs appear in the club's Arizona K1 rows, in reader
		/// order. K1 rows whose member is not in loadAllMembers are dropped, and a member with two
		/// K1 rows appears twice. Each row is matched by a linear scan of all members.
		/// </summary>
		public ArrayList MembersWithK1s_AZ()
		{
			IDbCommand cmdSelect = club.DB.Cmd(
				"select taz2_member " + 
				"	from " + club.DB.Prefix + "ICA_TAX08_AZ_K1" +
				"	where taz2_club =      @club");
			club.DB.Param(cmdSelect, "@club", club.ID);

			ArrayList allMembers = club.loadAllMembers();
			ArrayList ret = new ArrayList();
			using(IDataReader r = cmdSelect.ExecuteReader())
			{
				while(r.Read())
				{
					int member = (int) r["taz2_member"];
					foreach(Member m in allMembers)
					{
						if(m.ID == member)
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
		/// Calculates the Georgia forms through the out overload, then replaces the club's stored
		/// Georgia data. The new rows are written only after calculation has finished without
		/// throwing.
		/// </summary>
		public void CalculateReportGA(string ClubName,string EIN, string Street,
			string City, string State, string Zip,string CountyCode, string County,
			string OldAddress, bool C1, bool C2, string C3_Text, string C4_Text,
			string Books, string Telephone, bool Amended, Hashtable residents,
			Hashtable ssnmembers)
		{
			C700GA i700;
			ArrayList K1s = new ArrayList();

			CalculateReportGA(ClubName, EIN, Street, City, State, Zip, CountyCode, County, OldAddress, C1, C2, 
				C3_Text, C4_Text, Books, Telephone, Amended, residents, ssnmembers, out i700, out K1s);

			// Inside one transaction the club's Georgia K1 rows are deleted first, then its 700
			// rows, then the new 700 row and each K1 are inserted. CommitTran is reached only if
			// every statement succeeds, so an exception leaves the block without committing.
			using(IDisposable tran = club.DB.BeginTran())
			{
				IDbCommand cmdDel = club.DB.Cmd(
					"delete " + 
					"	from " + club.DB.Prefix + "ICA_TAX08_GA_K1" +
					"	where tga2_club =      @club");
				club.DB.Param(cmdDel, "@club", club.ID);
				cmdDel.ExecuteNonQuery();
				cmdDel = club.DB.Cmd(
					"delete " + 
					"	from " + club.DB.Prefix + "ICA_TAX08_GA_700" +
					"	where tga1_club =      @club");
				club.DB.Param(cmdDel, "@club", club.ID);
				cmdDel.ExecuteNonQuery();

				Insert700_GA(i700);
				foreach(C700K1_GA k1 in K1s)
				{
					InsertK1_GA(k1);
				}
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Fills the Georgia 700 form and K1 list in memory. EIN and ClubName are each copied into
		/// three form fields. OldAddress must be non-null because its length sets the
		/// address-change flag.
		/// </summary>
		public void CalculateReportGA(string ClubName,string EIN, string Street, string City, string State, string 
			Zip, string CountyCode, string County, string OldAddress, bool C1, bool C2, string C3_Text, string C4_Text,
			string Books, string Telephone, bool Amended, Hashtable residents, Hashtable ssnmembers, out C700GA i700, out ArrayList K1s)
		{
			// Call Report Method to Load everything
			C1065 i1065 = new C1065();
			CSchedD schedD = new CSchedD();
			Load(i1065,schedD);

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

			// c1_1 and c1_2 are always opposite, and so are c1_6 and c1_7: c1_6 is set when at
			// least one member is not in residents.
			i700.c1_1 = !Amended;
			i700.c1_2 = Amended;
			i700.c1_3 = C1;
			i700.c1_4 = OldAddress.Length > 0;
			// Members.Count includes members the K1 loop later skips, and a residents key that is
			// not a member still lowers this count.
			int nonresidents = Members.Count - residents.Count;
			i700.c1_6 = nonresidents > 0;
			i700.c1_7 = !i700.c1_6;



			double adj_a, adj_b;
			// Both adjustments fall back to 0 when their text does not parse; they are added to
			// and subtracted from the income total below.
			double.TryParse(C3_Text, System.Globalization.NumberStyles.Number, null, out adj_a);
			double.TryParse(C4_Text, System.Globalization.NumberStyles.Number, null, out adj_b);

			// Math.Round without a MidpointRounding argument rounds halves to even, so 2.5 gives
			// "2" and 3.5 gives "4"; ToString uses the current culture.
			i700.f2_5 = i700.f2_6 = Math.Round(adj_a, 0).ToString();
			i700.f3_3 = i700.f3_4 = Math.Round(adj_b, 0).ToString();

			double te = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_INTEREST); 
			double td = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_DIVIDEND) 
				+ GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_MMDIVIDEND);
			double tsg = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_STCG);
			double tlg = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_LTCG);
			double t5g = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_5YCG);
			double ti = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_INCOME);

			i700.f3_5 = Math.Round(te, 0).ToString();
			i700.f3_6 = Math.Round(td, 0).ToString();
			i700.f3_7 = Math.Round(tsg, 0).ToString();
			// Long-term and five-year gains are reported together on one line.
			i700.f3_8 = Math.Round(tlg + t5g, 0).ToString();
			i700.f3_9 = Math.Round(ti, 0).ToString();
			// Each total rounds the unrounded sum, so it can differ from the sum of the rounded
			// lines: interest 0.4 and dividends 0.4 print as "0" and "0" but total "1".
			i700.f3_10 = Math.Round(te + td + tsg + tlg + t5g + ti, 0).ToString();
			i700.f3_11 = i700.f2_5;
			i700.f3_12 = Math.Round(te + td + tsg + tlg + t5g + ti + adj_a, 0).ToString();
			i700.f3_13 = i700.f3_3;
			// Worked case: an income sum of 350.4 with adj_a = 20 and adj_b = 5 gives f3_10 "350",
			// f3_12 "370" and f3_14 "365". f1_13, f1_14, f1_16 and f1_17 all carry that final
			// figure.
			i700.f1_13 = i700.f3_14 = Math.Round(te + td + tsg + tlg + t5g + ti + adj_a - adj_b, 0).ToString();
			i700.f1_14 = i700.f1_13;
			i700.f1_15 = "0";
			i700.f1_16 = i700.f1_13;
			i700.f1_17 = i700.f1_13;
			i700.f1_18 = (Members.Count - residents.Count) + "";
			i700.f1_19 = Members.Count + "";


			// Fill K1 List
			K1s = new ArrayList();
			int k1s = 0;
			foreach(int memID in Members.Keys)
			{
				DistMember m = (DistMember) Members[memID];
				// Unlike the Arizona loop, the SSN is filled before the skip test, so skipped
				// members can also have their SSN set.
				if(m.SSN == "" && ssnmembers.ContainsKey(memID))
					m.SSN = (string) ssnmembers[memID];
				C700K1_GA i700K1 = new C700K1_GA();
				#region start_unit_values
				double overallStartUnits = totalStartUnits;
				double overallEndUnits = totalEndUnits;
				if(overallEndUnits < 0.003) overallEndUnits = 0;
				double overallStartUnitsWithAnnounced = totalStartUnitsPlusAnnounced;
				double overallEndUnitsWithAnnounced = totalEndUnitsPlusAnnounced;
				if(overallEndUnitsWithAnnounced < 0.003) overallEndUnitsWithAnnounced = 0;

				double percentStart = (overallStartUnits != 0) ? 100 * m.StartUnits / overallStartUnits : 0;
				double percentEnd = (overallEndUnits != 0) ? 100 * m.EndUnits / overallEndUnits : 0;
				double percentStartWithAnnounced = (overallStartUnitsWithAnnounced != 0) ? 100 * m.StartUnitsPlusAnnounced / overallStartUnitsWithAnnounced : 0;
				double percentEndWithAnnounced = (overallEndUnitsWithAnnounced != 0) ? 100 * m.EndUnitsPlusAnnounced / overallEndUnitsWithAnnounced : 0;
				#endregion

				if(Math.Abs(percentStart) < .00001 && Math.Abs(percentEnd) < 0.00001 &&
					Math.Abs(percentStartWithAnnounced) < .00001 && 
					Math.Abs(percentEndWithAnnounced) < 0.00001
					&& !MemberHasAllocations(memID))
				{
					continue;
				}

				i700K1.f1 = m.FirstName + " " + m.LastName;
				i700K1.f2 = m.Street1 + " " + m.Street2;
				i700K1.f3 = m.City + ", " + m.State + " " + m.Zip;
				i700K1.f4 = m.SSN;
				// Rounded to two places but formatted with plain ToString, so 12.5 prints as
				// "12.5", not "12.50" as on the Arizona K1.
				i700K1.f5 = Math.Round(percentEnd,2).ToString();
				// Sequence numbers start at 1 and count only the K1s actually added, so skipped
				// members leave no gaps.
				i700K1.f7 = (++k1s).ToString();
				i700K1.memId = memID;
				K1s.Add(i700K1);
			}
		}
	}
}
