/*
 * Computes and stores state partnership tax data for a club: a Wisconsin 1065 insert that returns
 * the new row's identity, a lookup of members holding Wisconsin K-1 rows, an Indiana return
 * calculation and a reader for a stored Indiana K-1. The Indiana calculation has two overloads.
 * The one with out parameters only computes, building the return header from club-wide
 * distribution totals and one K-1 per entry in Members from per-member allocations. The other runs
 * it and then replaces the club's stored Indiana rows inside one transaction. Every query is
 * filtered by club.ID, so each method acts on the current club only.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using JalmeTro.ClubAccounting;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
		/// <summary>
		/// Each value is bound as a named parameter rather than spliced into the SQL; only the
		/// table prefix is concatenated. The club column takes club.ID, not a field of i1065, so
		/// the row always belongs to the current club. Returns the identity of the inserted row, or
		/// 0 when the identity query yields no row.
		/// </summary>
		int Insert1065_WI(C1065WI i1065)
		{
			int iID=0;
			IDbCommand c = club.DB.Cmd( 
				"insert into " + club.DB.Prefix + "ICA_TAX11_WI_1065 " +
				"       (twi1_club  " +
				"       ,twi1_club_name " +
				"       ,twi1_club_ein " +
				"       ,twi1_club_address " +
				"       ,twi1_club_business_code " +
				"       ,twi1_club_city " +
				"       ,twi1_club_state " +
				"       ,twi1_club_zip " +
				"       ,twi1_club_formation_state " +
				"       ,twi1_club_formation_year " +
				"       ,twi1_contact_person " +
				"       ,twi1_contact_phone " +
				"       ,twi1_contact_fax " +
				"       ,twi1_c1_partnership " +
				"       ,twi1_c2_llp " +
				"       ,twi1_c3_lp " +
				"       ,twi1_c4_llc " +
				"       ,twi1_c5_other " +
				"       ,twi1_c_amended " +
				"       ,twi1_c_final " +
				"       ,twi1_num_partners " +
				"       ,twi1_num_nonres_partners " +
				"       ,twi1_line5 " +
				"       ,twi1_line5_2 " +
				"       ,twi1_line5_3 " +
				"       ,twi1_line6 " +
				"       ,twi1_line6_3 " +
				"       ,twi1_line8 " +
				"       ,twi1_line8_3 " +
				"       ,twi1_line9 " +
				"       ,twi1_line9_3 " +
				"       ,twi1_line11 " +
				"       ,twi1_line11_3 " +
				"       ,twi1_line13a " +
				"       ,twi1_line13a_3 " +
				"       ,twi1_line13d " +
				"       ,twi1_line13d_3 " +
				"       ,twi1_line16d " +
				"       ,twi1_line16d_3 " +
				"       ,twi1_line16l " +
				"       ,twi1_line16l_3 " +
				"       ,twi1_c_paid " +
				"       ,twi1_line_18a " +
				"       ,twi1_line_18a_2 " +
				"       ,twi1_line_18a_3 " +
				"       ,twi1_line_18c " +
				"       ,twi1_line_18c_3 " +
				"       ,twi1_line_19a " +
				"       ,twi1_line_19a_3 " +
				"       ,twi1_line_19b " +
				"       ,twi1_line_19b_3 " +
				"       ,twi1_line_20a " +
				"       ,twi1_line_20a_2 " +
				"       ,twi1_line_20a_3 " +
				"       ,twi1_line_20b " +
				"       ,twi1_line_20b_3 " +
				"       ,twi1_line_21 " +
				"       ,twi1_line_21_3 " +
				"       ,twi1_line_22_3 " +
				"       ,twi1_att_col1 " +
				"       ,twi1_att_col2 " +
				"       ,twi1_att_col3 " +
				"       ) " +
				" values " +
				"      (@club "+
				"       ,@club_name " +
				"       ,@club_ein " +
				"       ,@club_address " +
				"       ,@club_business_code " +
				"       ,@club_city " +
				"       ,@club_state " +
				"       ,@club_zip " +
				"       ,@club_formation_state " +
				"       ,@club_formation_year " +
				"       ,@contact_person " +
				"       ,@contact_phone " +
				"       ,@contact_fax " +
				"       ,@c1_partnership " +
				"       ,@c2_llp " +
				"       ,@c3_lp " +
				"       ,@c4_llc " +
				"       ,@c5_other " +
				"       ,@c_amended " +
				"       ,@c_final " +
				"       ,@num_partners " +
				"       ,@num_nonres_partners " +
				"       ,@line5 " +
				"       ,@line5_2 " +
				"       ,@line5_3 " +
				"       ,@line6 " +
				"       ,@line6_3 " +
				"       ,@line8 " +
				"       ,@line8_3 " +
				"       ,@line9 " +
				"       ,@line9_3 " +
				"       ,@line11 " +
				"       ,@line11_3 " +
				"       ,@line13a " +
				"       ,@line13a_3 " +
				"       ,@line13d " +
				"       ,@line13d_3 " +
				"       ,@line16d " +
				"       ,@line16d_3 " +
				"       ,@line16l " +
				"       ,@line16l_3 " +
				"       ,@c_paid " +
				"       ,@line_18a " +
				"       ,@line_18a_2 " +
				"       ,@line_18a_3 " +
				"       ,@line_18c " +
				"       ,@line_18c_3 " +
				"       ,@line_19a " +
				"       ,@line_19a_3 " +
				"       ,@line_19b " +
				"       ,@line_19b_3 " +
				"       ,@line_20a " +
				"       ,@line_20a_2 " +
				"       ,@line_20a_3 " +
				"       ,@line_20b " +
				"       ,@line_20b_3 " +
				"       ,@line_21 " +
				"       ,@line_21_3 " +
				"       ,@line_22_3 " +
				"       ,@att_col1 " +
				"       ,@att_col2 " +
				"       ,@att_col3 " +
				"       )" );

	
			// Text fields are bound with a 100-character StringFormat. Amounts are cast from the
			// object's fields to decimal and bound as DecimalFormat(19,6). Check boxes and partner
			// counts are passed as they are.
			club.DB.Param(c, "@club", club.ID );
			club.DB.Param(c, "@club_name", new StringFormat(100), i1065.club_name ); 
			club.DB.Param(c, "@club_ein", new StringFormat(100), i1065.club_ein ); 
			club.DB.Param(c, "@club_address", new StringFormat(100), i1065.club_address ); 
			club.DB.Param(c, "@club_business_code", new StringFormat(100), i1065.club_business_code ); 
			club.DB.Param(c, "@club_city", new StringFormat(100), i1065.club_city ); 
			club.DB.Param(c, "@club_state", new StringFormat(100), i1065.club_state ); 
			club.DB.Param(c, "@club_zip", new StringFormat(100), i1065.club_zip ); 
			club.DB.Param(c, "@club_formation_state", new StringFormat(100), i1065.club_formation_state ); 
			club.DB.Param(c, "@club_formation_year", new StringFormat(100), i1065.club_formation_year ); 
			club.DB.Param(c, "@contact_person", new StringFormat(100), i1065.contact_person ); 
			club.DB.Param(c, "@contact_phone", new StringFormat(100), i1065.contact_phone ); 
			club.DB.Param(c, "@contact_fax", new StringFormat(100), i1065.contact_fax ); 
			club.DB.Param(c, "@c1_partnership", i1065.c1_partnership ); 
			club.DB.Param(c, "@c2_llp", i1065.c2_llp ); 
			club.DB.Param(c, "@c3_lp", i1065.c3_lp ); 
			club.DB.Param(c, "@c4_llc", i1065.c4_llc ); 
			club.DB.Param(c, "@c5_other", i1065.c5_other ); 
			club.DB.Param(c, "@c_amended", i1065.c_amended ); 
			club.DB.Param(c, "@c_final", i1065.c_final ); 
			club.DB.Param(c, "@num_partners", i1065.num_partners ); 
			club.DB.Param(c, "@num_nonres_partners", i1065.num_nonres_partners ); 
			club.DB.Param(c, "@line5", new DecimalFormat(19,6), (decimal)i1065.line5 ); 
			club.DB.Param(c, "@line5_2", new DecimalFormat(19,6), (decimal)i1065.line5_2 ); 
			club.DB.Param(c, "@line5_3", new DecimalFormat(19,6), (decimal)i1065.line5_3 ); 
			club.DB.Param(c, "@line6", new DecimalFormat(19,6), (decimal)i1065.line6 ); 
			club.DB.Param(c, "@line6_3", new DecimalFormat(19,6), (decimal)i1065.line6_3 ); 
			club.DB.Param(c, "@line8", new DecimalFormat(19,6), (decimal)i1065.line8 ); 
			club.DB.Param(c, "@line8_3", new DecimalFormat(19,6), (decimal)i1065.line8_3 ); 
			club.DB.Param(c, "@line9", new DecimalFormat(19,6), (decimal)i1065.line9 ); 
			club.DB.Param(c, "@line9_3", new DecimalFormat(19,6), (decimal)i1065.line9_3 ); 
			club.DB.Param(c, "@line11", new DecimalFormat(19,6), (decimal)i1065.line11 ); 
			club.DB.Param(c, "@line11_3", new DecimalFormat(19,6), (decimal)i1065.line11_3 ); 
			club.DB.Param(c, "@line13a", new DecimalFormat(19,6), (decimal)i1065.line13a ); 
			club.DB.Param(c, "@line13a_3", new DecimalFormat(19,6), (decimal)i1065.line13a_3 ); 
			club.DB.Param(c, "@line13d", new DecimalFormat(19,6), (decimal)i1065.line13d ); 
			club.DB.Param(c, "@line13d_3", new DecimalFormat(19,6), (decimal)i1065.line13d_3 ); 
			club.DB.Param(c, "@line16d", new DecimalFormat(19,6), (decimal)i1065.line16d ); 
			club.DB.Param(c, "@line16d_3", new DecimalFormat(19,6), (decimal)i1065.line16d_3 ); 
			club.DB.Param(c, "@line16l", new DecimalFormat(19,6), (decimal)i1065.line16l ); 
			club.DB.Param(c, "@line16l_3", new DecimalFormat(19,6), (decimal)i1065.line16l_3 ); 
			club.DB.Param(c, "@c_paid", i1065.c_paid ); 
			club.DB.Param(c, "@line_18a", new DecimalFormat(19,6), (decimal)i1065.line_18a ); 
			club.DB.Param(c, "@line_18a_2", new DecimalFormat(19,6), (decimal)i1065.line_18a_2 ); 
			club.DB.Param(c, "@line_18a_3", new DecimalFormat(19,6), (decimal)i1065.line_18a_3 ); 
			club.DB.Param(c, "@line_18c", new DecimalFormat(19,6), (decimal)i1065.line_18c ); 
			club.DB.Param(c, "@line_18c_3", new DecimalFormat(19,6), (decimal)i1065.line_18c_3 ); 
			club.DB.Param(c, "@line_19a", new DecimalFormat(19,6), (decimal)i1065.line_19a ); 
			club.DB.Param(c, "@line_19a_3", new DecimalFormat(19,6), (decimal)i1065.line_19a_3 ); 
			club.DB.Param(c, "@line_19b", new DecimalFormat(19,6), (decimal)i1065.line_19b ); 
			club.DB.Param(c, "@line_19b_3", new DecimalFormat(19,6), (decimal)i1065.line_19b_3 ); 
			club.DB.Param(c, "@line_20a", new DecimalFormat(19,6), (decimal)i1065.line_20a ); 
			club.DB.Param(c, "@line_20a_2", new DecimalFormat(19,6), (decimal)i1065.line_20a_2 ); 
			club.DB.Param(c, "@line_20a_3", new DecimalFormat(19,6), (decimal)i1065.line_20a_3 ); 
			club.DB.Param(c, "@line_20b", new DecimalFormat(19,6), (decimal)i1065.line_20b ); 
			club.DB.Param(c, "@line_20b_3", new DecimalFormat(19,6), (decimal)i1065.line_20b_3 ); 
			club.DB.Param(c, "@line_21", new DecimalFormat(19,6), (decimal)i1065.line_21 ); 
			club.DB.Param(c, "@line_21_3", new DecimalFormat(19,6), (decimal)i1065.line_21_3 ); 
			club.DB.Param(c, "@line_22_3", new DecimalFormat(19,6), (decimal)i1065.line_22_3 ); 
			club.DB.Param(c, "@att_col1", new DecimalFormat(19,6), (decimal)i1065.att_col1 ); 
			club.DB.Param(c, "@att_col2", new DecimalFormat(19,6), (decimal)i1065.att_col2 ); 
			club.DB.Param(c, "@att_col3", new DecimalFormat(19,6), (decimal)i1065.att_col3 ); 
			// The insert must finish before the identity query below, which reads the last
			// identity value generated on the same connection.
			c.ExecuteNonQuery();
			using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if (r.Read()) 
				{
					// The identity comes back as a numeric value, so it is turned into text and
					// parsed to get an int.
					iID = Int32.Parse(r[0].ToString());
				}

			}
			return iID;

		}

		/// <summary>
		/// Returns the club's Member objects that have a row in the Wisconsin K-1 table, in the
		/// order the reader returns the rows.
		/// </summary>
		public ArrayList MembersWithK1s_WI() 
		{

			IDbCommand c = club.DB.Cmd("select twi2_member "+
				"  from " + club.DB.Prefix + "ICA_TAX11_WI_K1 "+
				"  where twi2_club =      @club");
			club.DB.Param(c, "@club", club.ID );

			// All members are loaded once, and each returned ID is matched by a linear scan. An ID
			// with no matching member is skipped, and a member ID that appears in two rows is
			// added twice.
			ArrayList all = club.loadAllMembers();

			ArrayList mems = new ArrayList();
			using (IDataReader r = c.ExecuteReader())
			{
				while (r.Read()) 
				{
					int memID = (int)r["twi2_member"];
					foreach( Member m in all ) 
					{
						if( m.ID == memID ) 
						{
							mems.Add( m );
							break;
						}
					}
				}

			}
			return mems;
		}

		/// <summary>
		/// Computes the Indiana return and K-1s through the overload below, then replaces the
		/// stored copy. Insert65_IN and InsertK1_IN run on the same DB object inside the
		/// transaction, so the header and all K-1 rows are committed together.
		/// </summary>
		public void CalculateReportIN(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension, bool MemberOfOtherPartnership, string InterestUS, string Phone, string County, string StateOfFormation, string FirstReturn, Hashtable ssnmembers, Hashtable residents) 
		{
			C65IN c1065 = new C65IN();
			ArrayList K1s = new ArrayList();
			CalculateReportIN(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, 
				Amended, Final, Initial, FederalExtension, MemberOfOtherPartnership, InterestUS,
				Phone, County, StateOfFormation, FirstReturn, ssnmembers, residents, out c1065, out K1s);
			// The calculation above runs outside the transaction, so only the delete and insert
			// steps are inside it.
			using( club.DB.BeginTran() ) 
			{
				// The old IN rows for this club are deleted after the recalculation. The delete runs
				// inside the transaction, so a failed insert leaves the club's stored return in place.
				IDbCommand c = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX11_IN_K1 " +
					"              where tin2_club =      @club" );
				club.DB.Param(c, "@club", club.ID );
				c.ExecuteNonQuery();
				c = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX11_IN_1065 " +
					"            where tin1_club =      @club" );
				club.DB.Param(c, "@club", club.ID );
				c.ExecuteNonQuery();
				Insert65_IN(c1065);
				foreach (CK1_IN k1 in K1s) 
				{
					InsertK1_IN(k1);
				}
				// Commit is called only after every K-1 insert has returned. An exception before
				// this point skips the commit.
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Computes only and writes nothing to the database. The header comes from club-wide
		/// distribution totals. Each K-1 comes from GetMemberAllocation for one key in Members.
		/// Resident status comes from whether the member's key is in residents, and ssnmembers
		/// supplies an SSN when the member record has none.
		/// </summary>
		public void CalculateReportIN(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension, bool MemberOfOtherPartnership, string InterestUS, string Phone, string County, string StateOfFormation, string FirstReturn, Hashtable ssnmembers, Hashtable residents, out C65IN i1065, out ArrayList K1s) 
		{

			// Load fills the 1065 and Schedule D objects and must run before the distribution
			// totals are read.
			C1065 c1065 = new C1065();
			CSchedD CSchedD = new CSchedD();
			Load( c1065, CSchedD );

			double di = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_INTEREST);

   			// Dividends combine regular and money-market dividend totals, matching how daa_dd is
   			// built per member further down.
   			double dd = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_DIVIDEND) +
				GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_MMDIVIDEND);

   			GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_QDIVIDEND);

			double dus_st_g_55 = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_STCG);
			double dus_lt_g_55 = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_LTCG);
			GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_STCG_POST_55);
			GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_LTCG_POST_55);

			double dus_5y = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_US_5YCG);
			GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_CHARITY);

			double dbi = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_INCOME);
			double dbi_e = -GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_EXPENSE);

			GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_FOREIGN_TAX);
			double dti = GetDistributionTotal(JalmeTro.ClubAccounting.TAccount.DIST_TAX_FREE_INTEREST);
			double de = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			double fed = this.totalDistributed - de - dti;

			i1065 = new C65IN();

			// Form Header...
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.club_ein = "";

			// Keeps only digits and puts a hyphen after the second one. For example, "12 3456789"
			// becomes "12-3456789". Two digits or fewer get no hyphen.
			foreach(char c in EIN)
			{
				if(c>='0' && c<='9') i1065.club_ein+=c;
			}
			if(i1065.club_ein.Length>2)
			{
				i1065.club_ein = i1065.club_ein.Insert(2, "-");
			}

			i1065.club_phone = "";
			// Keeps only digits, then adds a hyphen after the sixth digit and four spaces after
			// the third. The hyphen goes in first so the offsets still point at the original
			// digits. For example, "(123) 456-7890" becomes "1234567890", then "123456-7890", then
			// "123    456-7890".
			foreach(char c in Phone)
			{
				if(c>='0' && c<='9') i1065.club_phone+=c;
			}
			if(i1065.club_phone.Length>6)
			{
				i1065.club_phone = i1065.club_phone.Substring(0,6)+"-"+i1065.club_phone.Substring(6);
			}
			if(i1065.club_phone.Length>3)
			{
				i1065.club_phone= i1065.club_phone.Substring(0,3)+"    "+i1065.club_phone.Substring(3);
			}
			i1065.club_county = County;
			// A fixed, spaced business code string that is used for every club.
			i1065.club_business_code = "5  2  5  9  9  0";
			// An empty StateOfFormation falls back to "IN".
			i1065.club_founding_state = StateOfFormation!="" ? StateOfFormation : "IN";
			i1065.club_founding_year = ClubStartDate.ToShortDateString();

			i1065.initial_return_year = FirstReturn;
			// Only PartnershipType 2 ticks the LLC box.
			i1065.c_llc = PartnershipType==2;

			i1065.c_amended = Amended;
			i1065.c_final = Final;
			i1065.c_initial = Initial;
			i1065.c_extension = FederalExtension;
			i1065.c_member_of_other = MemberOfOtherPartnership;
			i1065.line1 = di + dd + dus_st_g_55 + dus_lt_g_55 + dus_5y + dbi;
			double.TryParse(InterestUS, out i1065.line2e);
			i1065.line2g = -i1065.line2e;
			i1065.line3 = i1065.line1 + i1065.line2g;
			i1065.line4 = 0;

			// The fiscal-year day, month and year fields are filled only when StartDate falls
			// after 2011. Otherwise they keep the values C65IN gives them.
			if(StartDate.Year>2011)
			{
				i1065.year_start_day = StartDate.Day.ToString();
				i1065.year_start_month = StartDate.Month.ToString();
				i1065.year_end_day = EndDate.Day.ToString();
				i1065.year_end_month = EndDate.Month.ToString();
				i1065.year_end_year = EndDate.Year.ToString();
			} 
			// Allocation to Member
			K1s = new ArrayList();
			double intereste=0;
			// The same US interest is parsed again so it can be shared out among members in
			// proportion to their interest allocation.
			double.TryParse(InterestUS, out intereste);
			foreach (int key in Members.Keys) 
			{
				DistMember dm = (DistMember)Members[ key ];
				CK1_IN c1065k1 = new CK1_IN();
				// This section calculates the reportable ratio...
				double startUnits = totalStartUnits;
				double endUnits = totalEndUnits;
				// Club end-unit totals below 0.003 are treated as 0, so the percentages below come
				// out as 0 instead of dividing by a near-zero total.
				if( endUnits<0.003) endUnits=0;
				double startUA = totalStartUnitsPlusAnnounced;
				double endUA = totalEndUnitsPlusAnnounced;
				if( endUA<0.003) endUA=0;
				// Two shares are computed. The stored percentage uses units plus announced units.
				// For example, 25 of 200 such units gives 12.5.
				double percentage = endUnits==0 ? 0 : 100 * dm.EndUnits / endUnits;
				double percenteage2 = endUA==0 ? 0 : 100 * dm.EndUnitsPlusAnnounced / endUA;
				c1065k1.percentage = percenteage2;
				c1065k1.first_name = dm.FirstName ;
				c1065k1.last_name = dm.LastName;
				c1065k1.ssn = dm.SSN ;
				// The member's own SSN is used first. The value from ssnmembers is used only when
				// that SSN is an empty string and the key is present.
				if( c1065k1.ssn=="" && ssnmembers.ContainsKey(key) )
				{
					c1065k1.ssn = (string)ssnmembers[key]; 
				}
				c1065k1.state = dm.State;
				// Members listed in residents are given the state "IN", whatever state their
				// record holds.
				if( residents.ContainsKey(key) ) 
				{
					c1065k1.state = "IN";
				}
				c1065k1.club_ein = i1065.club_ein;				
				c1065k1.club_name = i1065.club_name;

				// allocations
				double daa_di = GetMemberAllocation(key, TAccount.DIST_INTEREST);

				double daa_dd = GetMemberAllocation(key, TAccount.DIST_DIVIDEND) +
					GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);

				GetMemberAllocation(key, TAccount.DIST_QDIVIDEND);

				double daa_dus_st_g_55 = GetMemberAllocation(key, TAccount.DIST_US_STCG);
				GetMemberAllocation(key, TAccount.DIST_US_STCG_POST_55);
				double daa_dus_lt_g_55 = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
				GetMemberAllocation(key, TAccount.DIST_US_LTCG_POST_55);
				double daa_dus_5y = GetMemberAllocation(key, TAccount.DIST_US_5YCG);
				double daa_dbi = GetMemberAllocation(key, TAccount.DIST_INCOME);

				double daa_dco = GetMemberAllocation(key, TAccount.DIST_CHARITY);
				double daa_dcn = GetMemberAllocation(key, TAccount.DIST_EXPENSE);
				// Shares TotalForTax by the units-only percentage, not the one stored on the K-1.
				double dtd_tax = TotalForTax *  percentage / 100;

				GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);
				GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);
				GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);

				if( residents.ContainsKey(key) ) 
				{
					c1065k1.line5 = daa_di;
					c1065k1.line6 = daa_dd;
					c1065k1.line8 = daa_dus_st_g_55;
					c1065k1.line9a = daa_dus_lt_g_55+daa_dus_5y;
					c1065k1.line11 = daa_dbi;
					c1065k1.line14 = c1065k1.line5+c1065k1.line6+
						c1065k1.line8+c1065k1.line9a+
						c1065k1.line11;
					// The member's US interest is the club's US interest times the member's share
					// of club interest. For example, intereste = 300, daa_di = 50 and di = 200
					// give line15_2e = -75. When club interest is 0 the line is not set, which
					// avoids dividing by zero.
					if(di!=0)
						c1065k1.line15_2e = - intereste * daa_di / di;
					c1065k1.line15a = c1065k1.line15_2e;
				}
				else 
				{
					// Nonresidents get only a withholding value of "0"; their income lines are not
					// set here.
					c1065k1.tax_withheld = "0";
				}
				
				if(StartDate.Year>2011)
				{
					c1065k1.year_start_day = StartDate.Day.ToString();
					c1065k1.year_start_month = StartDate.Month.ToString();
					c1065k1.year_end_day = EndDate.Day.ToString();
					c1065k1.year_end_month = EndDate.Month.ToString();
					c1065k1.year_end_year = EndDate.Year.ToString();
				} 
				// memId links the K-1 back to the Members key so that the later passes can check
				// residents and load valuation ratios.
				c1065k1.memId = key;
				// Output...
				K1s.Add( c1065k1 );
			}
			// OK, go back and fix the NR and num_partners numbers...
			// This is mainly nonresidents...
			i1065.num_partners = K1s.Count;
			// The partner counts come from the finished K-1 list. Each K-1 whose memId is in
			// residents is flagged resident, and every other K-1 is counted as a nonresident
			// partner.
			i1065.num_nonres_partners=0;
			foreach( CK1_IN c1065k1 in K1s ) 
			{
				if( residents.ContainsKey(c1065k1.memId) ) 
				{
					c1065k1.resident = true;
				}
				else
				{
					i1065.num_nonres_partners++;
				}
			}
			// allRound stays true only when every percentage rounds to 0, meaning each is below
			// 0.5. It also stays true when there are no K-1s at all.
			bool allRound = true;
			foreach( CK1_IN c1065k1 in K1s ) 
			{
				if( Math.Round(c1065k1.percentage) > 0.01 )
				{
					allRound = false;
				}
			}
			if( allRound ) 
			{
				// MostRecent starts from the current time and may move the date through the ref
				// parameter. When it returns true, the unit ratios are read as of that date.
				DateTime OneHourEarlier = DateTime.Now;
				if( ValuationDate.MostRecent( club, ref OneHourEarlier ) ) 
				{
					foreach( CK1_IN c1065k1 in K1s ) 
					{
						double start = 0;
						double end = 0;
						// The percentage is replaced by 100 * start / end only when end is larger
						// than 0.01 in size, which avoids dividing by a near-zero value. For
						// example, start = 5 and end = 40 give 12.5. A member whose end is close
						// to 0 keeps its earlier percentage.
						AccountingBusinessLogic.GetValuationUnitRatio(club, c1065k1.memId, OneHourEarlier, ref start, ref end);
						if( Math.Abs(end) > 0.01 )
						{
							c1065k1.percentage = 100 * start / end;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the stored Indiana K-1 for one member of the current club. When no row exists it
		/// returns a new, unfilled CK1_IN, and in that case memId is not set to MemberID.
		/// </summary>
		public CK1_IN getK1_IN(int MemberID)
		{
			CK1_IN k1 = new CK1_IN();
			IDbCommand c = club.DB.Cmd("select * "+
				"  from " + club.DB.Prefix + "ICA_TAX11_IN_K1 "+
				"  where tin2_club =      @club and tin2_member=@member");
			club.DB.Param(c, "@club", club.ID );
			club.DB.Param(c, "@member", MemberID );
			using (IDataReader r = c.ExecuteReader())
			{
				if (r.Read()) 
				{
					// The columns are cast straight to string, bool or decimal, so each one is
					// expected to hold a value of that type.
					k1.memId = MemberID;
					k1.club_ein = (string)r["tin2_club_ein"];
					k1.club_name = (string)r["tin2_club_name"];
					k1.ssn = (string)r["tin2_ssn"];
					k1.first_name = (string)r["tin2_first_name"];
					k1.last_name = (string)r["tin2_last_name"];
					k1.tax_withheld = (string)r["tin2_tax_withheld"];
					k1.resident = (bool)r["tin2_resident"];
					k1.state = (string)r["tin2_state"];

					k1.year_start_month = (string)r["tin2_year_start_month"];
					k1.year_start_day = (string)r["tin2_year_start_day"];
					k1.year_end_month = (string)r["tin2_year_end_month"];
					k1.year_end_day = (string)r["tin2_year_end_day"];
					k1.year_end_year = (string)r["tin2_year_end_year"];

					// Amounts are stored as decimal and turned back into the double fields that
					// CK1_IN holds.
					k1.percentage = (double)((decimal)r["tin2_percentage"]);
					k1.line5 = (double)((decimal)r["tin2_line5"]);
					k1.line6 = (double)((decimal)r["tin2_line6"]);
					k1.line8 = (double)((decimal)r["tin2_line8"]);
					k1.line9a = (double)((decimal)r["tin2_line9a"]);
					k1.line11 = (double)((decimal)r["tin2_line11"]);
					k1.line14 = (double)((decimal)r["tin2_line14"]);
					k1.line15_2e = (double)((decimal)r["tin2_line15_2e"]);
					k1.line15a = (double)((decimal)r["tin2_line15a"]);
				}

			}
			return k1;
		}
	}
}
