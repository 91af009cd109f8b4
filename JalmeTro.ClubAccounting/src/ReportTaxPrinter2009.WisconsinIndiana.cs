/*
 * Builds, stores and reads back state partnership tax forms for the current club. Insert1065_WI
 * writes one Wisconsin return row from a C1065WI and returns its new identity value.
 * MembersWithK1s_WI turns the club's stored Wisconsin K-1 member IDs into loaded Member objects.
 * For Indiana, the out overload of CalculateReportIN combines club distribution totals and
 * per-member allocations into one C65IN and one CK1_IN per member. The other overload calls it and
 * then replaces the club's stored Indiana rows inside a transaction, and getK1_IN reads one stored
 * Indiana K-1 back.
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Data;
using JalmeTro.Util;

#pragma warning disable 675

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2009	: Report {
		#region Wisconsin
		/// <summary>
		/// Returns the identity value read after the insert, or 0 if that read yields no row. The
		/// returned id is not tied to i1065 in any other way.
		/// </summary>
		private int Insert1065_WI(C1065WI i1065) {
			int id = 0;

			// Only the table prefix is joined into the SQL text; every value goes in through a
			// named parameter. The column list and the values list must stay in the same order and
			// have the same count.
			IDbCommand cmd = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX09_WI_1065 
			(       twi1_club  
			,       twi1_club_name 
			,       twi1_club_ein 
			,       twi1_club_address 
			,       twi1_club_business_code 
			,       twi1_club_city 
			,       twi1_club_state 
			,       twi1_club_zip 
			,       twi1_club_formation_state 
			,       twi1_club_formation_year 
			,       twi1_contact_person 
			,       twi1_contact_phone 
			,       twi1_contact_fax 
			,       twi1_c1_partnership 
			,       twi1_c2_llp 
			,       twi1_c3_lp 
			,       twi1_c4_llc 
			,       twi1_c5_other 
			,       twi1_c_amended 
			,       twi1_c_final 
			,       twi1_num_partners 
			,       twi1_num_nonres_partners 
			,       twi1_line5 
			,       twi1_line5_2 
			,       twi1_line5_3 
			,       twi1_line6 
			,       twi1_line6_3 
			,       twi1_line8 
			,       twi1_line8_3 
			,       twi1_line9 
			,       twi1_line9_3 
			,       twi1_line11 
			,       twi1_line11_3 
			,       twi1_line13a 
			,       twi1_line13a_3 
			,       twi1_line13d 
			,       twi1_line13d_3 
			,       twi1_line16d 
			,       twi1_line16d_3 
			,       twi1_line16l 
			,       twi1_line16l_3 
			,       twi1_c_paid 
			,       twi1_line_18a 
			,       twi1_line_18a_2 
			,       twi1_line_18a_3 
			,       twi1_line_18c 
			,       twi1_line_18c_3 
			,       twi1_line_19a 
			,       twi1_line_19a_3 
			,       twi1_line_19b 
			,       twi1_line_19b_3 
			,       twi1_line_20a 
			,       twi1_line_20a_2 
			,       twi1_line_20a_3 
			,       twi1_line_20b 
			,       twi1_line_20b_3 
			,       twi1_line_21 
			,       twi1_line_21_3 
			,       twi1_line_22_3 
			,       twi1_att_col1 
			,       twi1_att_col2 
			,       twi1_att_col3 
			)  values (  
			      @club                
			,       @club_name 
			,       @club_ein 
			,       @club_address 
			,       @club_business_code 
			,       @club_city 
			,       @club_state 
			,       @club_zip 
			,       @club_formation_state 
			,       @club_formation_year 
			,       @contact_person 
			,       @contact_phone 
			,       @contact_fax 
			,       @c1_partnership 
			,       @c2_llp 
			,       @c3_lp 
			,       @c4_llc 
			,       @c5_other 
			,       @c_amended 
			,       @c_final 
			,       @num_partners 
			,       @num_nonres_partners 
			,       @line5 
			,       @line5_2 
			,       @line5_3 
			,       @line6 
			,       @line6_3 
			,       @line8 
			,       @line8_3 
			,       @line9 
			,       @line9_3 
			,       @line11 
			,       @line11_3 
			,       @line13a 
			,       @line13a_3 
			,       @line13d 
			,       @line13d_3 
			,       @line16d 
			,       @line16d_3 
			,       @line16l 
			,       @line16l_3 
			,       @c_paid 
			,       @line_18a 
			,       @line_18a_2 
			,       @line_18a_3 
			,       @line_18c 
			,       @line_18c_3 
			,       @line_19a 
			,       @line_19a_3 
			,       @line_19b 
			,       @line_19b_3 
			,       @line_20a 
			,       @line_20a_2 
			,       @line_20a_3 
			,       @line_20b 
			,       @line_20b_3 
			,       @line_21 
			,       @line_21_3 
			,       @line_22_3 
			,       @att_col1 
			,       @att_col2 
			,       @att_col3 
			)");
			
			// The club column comes from the current club, not from i1065, so the row always
			// belongs to whichever club this printer serves.
			club.DB.Param(cmd, "@club", club.ID);
			// Each text field is bound with a 100-character string format. Boolean flags and
			// partner counts below are bound without a format.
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
			club.DB.Param(cmd, "@c1_partnership", i1065.c1_partnership);
			club.DB.Param(cmd, "@c2_llp", i1065.c2_llp);
			club.DB.Param(cmd, "@c3_lp", i1065.c3_lp);
			club.DB.Param(cmd, "@c4_llc", i1065.c4_llc);
			club.DB.Param(cmd, "@c5_other", i1065.c5_other);
			club.DB.Param(cmd, "@c_amended", i1065.c_amended);
			club.DB.Param(cmd, "@c_final", i1065.c_final);
			club.DB.Param(cmd, "@num_partners", i1065.num_partners);
			club.DB.Param(cmd, "@num_nonres_partners", i1065.num_nonres_partners);
			// Amounts are doubles cast to decimal for a DecimalFormat(19,6) column. In C#, that
			// cast throws OverflowException for NaN, infinity or values beyond decimal's range.
			club.DB.Param(cmd, "@line5", new DecimalFormat(19,6), (decimal)i1065.line5);
			club.DB.Param(cmd, "@line5_2", new DecimalFormat(19,6), (decimal)i1065.line5_2);
			club.DB.Param(cmd, "@line5_3", new DecimalFormat(19,6), (decimal)i1065.line5_3);
			club.DB.Param(cmd, "@line6", new DecimalFormat(19,6), (decimal)i1065.line6);
			club.DB.Param(cmd, "@line6_3", new DecimalFormat(19,6), (decimal)i1065.line6_3);
			club.DB.Param(cmd, "@line8", new DecimalFormat(19,6), (decimal)i1065.line8);
			club.DB.Param(cmd, "@line8_3", new DecimalFormat(19,6), (decimal)i1065.line8_3);
			club.DB.Param(cmd, "@line9", new DecimalFormat(19,6), (decimal)i1065.line9);
			club.DB.Param(cmd, "@line9_3", new DecimalFormat(19,6), (decimal)i1065.line9_3);
			club.DB.Param(cmd, "@line11", new DecimalFormat(19,6), (decimal)i1065.line11);
			club.DB.Param(cmd, "@line11_3", new DecimalFormat(19,6), (decimal)i1065.line11_3);
			club.DB.Param(cmd, "@line13a", new DecimalFormat(19,6), (decimal)i1065.line13a);
			club.DB.Param(cmd, "@line13a_3", new DecimalFormat(19,6), (decimal)i1065.line13a_3);
			club.DB.Param(cmd, "@line13d", new DecimalFormat(19,6), (decimal)i1065.line13d);
			club.DB.Param(cmd, "@line13d_3", new DecimalFormat(19,6), (decimal)i1065.line13d_3);
			club.DB.Param(cmd, "@line16d", new DecimalFormat(19,6), (decimal)i1065.line16d);
			club.DB.Param(cmd, "@line16d_3", new DecimalFormat(19,6), (decimal)i1065.line16d_3);
			club.DB.Param(cmd, "@line16l", new DecimalFormat(19,6), (decimal)i1065.line16l);
			club.DB.Param(cmd, "@line16l_3", new DecimalFormat(19,6), (decimal)i1065.line16l_3);
			club.DB.Param(cmd, "@c_paid", i1065.c_paid);
			club.DB.Param(cmd, "@line_18a", new DecimalFormat(19,6), (decimal)i1065.line_18a);
			club.DB.Param(cmd, "@line_18a_2", new DecimalFormat(19,6), (decimal)i1065.line_18a_2);
			club.DB.Param(cmd, "@line_18a_3", new DecimalFormat(19,6), (decimal)i1065.line_18a_3);
			club.DB.Param(cmd, "@line_18c", new DecimalFormat(19,6), (decimal)i1065.line_18c);
			club.DB.Param(cmd, "@line_18c_3", new DecimalFormat(19,6), (decimal)i1065.line_18c_3);
			club.DB.Param(cmd, "@line_19a", new DecimalFormat(19,6), (decimal)i1065.line_19a);
			club.DB.Param(cmd, "@line_19a_3", new DecimalFormat(19,6), (decimal)i1065.line_19a_3);
			club.DB.Param(cmd, "@line_19b", new DecimalFormat(19,6), (decimal)i1065.line_19b);
			club.DB.Param(cmd, "@line_19b_3", new DecimalFormat(19,6), (decimal)i1065.line_19b_3);
			club.DB.Param(cmd, "@line_20a", new DecimalFormat(19,6), (decimal)i1065.line_20a);
			club.DB.Param(cmd, "@line_20a_2", new DecimalFormat(19,6), (decimal)i1065.line_20a_2);
			club.DB.Param(cmd, "@line_20a_3", new DecimalFormat(19,6), (decimal)i1065.line_20a_3);
			club.DB.Param(cmd, "@line_20b", new DecimalFormat(19,6), (decimal)i1065.line_20b);
			club.DB.Param(cmd, "@line_20b_3", new DecimalFormat(19,6), (decimal)i1065.line_20b_3);
			club.DB.Param(cmd, "@line_21", new DecimalFormat(19,6), (decimal)i1065.line_21);
			club.DB.Param(cmd, "@line_21_3", new DecimalFormat(19,6), (decimal)i1065.line_21_3);
			club.DB.Param(cmd, "@line_22_3", new DecimalFormat(19,6), (decimal)i1065.line_22_3);
			club.DB.Param(cmd, "@att_col1", new DecimalFormat(19,6), (decimal)i1065.att_col1);
			club.DB.Param(cmd, "@att_col2", new DecimalFormat(19,6), (decimal)i1065.att_col2);
			club.DB.Param(cmd, "@att_col3", new DecimalFormat(19,6), (decimal)i1065.att_col3);
			
			// The identity can only be read after the insert has run, so the insert must come
			// first.
			cmd.ExecuteNonQuery();


			// The identity is read with a separate command. Its text form is parsed, which works
			// whatever numeric type the provider returns.
			using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if (reader.Read()) {
					id = int.Parse((reader[0].ToString()));
				}
			}			

			return id;
		}

		/// <summary>
		/// Returns members in the order the K-1 rows are read. A member ID with no matching loaded
		/// member is skipped. If a member has two K-1 rows, that member is added twice.
		/// </summary>
		public ArrayList MembersWithK1s_WI() {
			IDbCommand cmd = club.DB.Cmd(@"select twi2_member 
			  from " + club.DB.Prefix + @"ICA_TAX09_WI_K1
			  where twi2_club = 	@club");
			club.DB.Param(cmd, "@club", club.ID);

			ArrayList members1 = club.loadAllMembers();
			ArrayList members = new ArrayList();

			using (IDataReader reader = cmd.ExecuteReader()) {
				while (reader.Read()) {
					// The direct cast needs the column to come back as a boxed int.
					int mem = (int)reader["twi2_member"];
					// Linear search through all loaded members for each row. The break stops at
					// the first member with a matching ID.
					foreach (Member member in members1) {
						if (member.ID == mem) {
							members.Add(member);
							break;
						}
					}
				}
			}

			return members;
		}


		/// <summary>
		/// Runs the calculation through the out overload, then saves its results. The saving part
		/// has no parameters of its own beyond those passed through.
		/// </summary>
		public void CalculateReportIN(	string ClubName, string EIN, string Street, string City,
			string State, string Zip, DateTime ClubStartDate,
			int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension,
			bool MemberOfOtherPartnership, string InterestUS, string Phone,
			string County, string StateOfFormation, string FirstReturn,
			Hashtable ssnmembers, Hashtable residents) {

			C65IN i1065;
			ArrayList K1s;


			// Callers that only need the computed forms can call the out overload directly. That
			// overload has no insert or delete of its own.
			CalculateReportIN(	ClubName, EIN, Street, City,
				State, Zip, ClubStartDate,
				PartnershipType, Amended, Final, Initial, FederalExtension,
				MemberOfOtherPartnership, InterestUS, Phone,
				County, StateOfFormation, FirstReturn,
				ssnmembers, residents,
				out i1065, out K1s);

			// The old rows are deleted, and the return and all K-1s inserted, in one transaction.
			// The commit is reached only if every insert succeeds.
			using (club.DB.BeginTran()) {
				// Both of the club's existing IN rows are deleted before the inserts, so each save
				// replaces the old forms instead of adding duplicates.
				IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_IN_K1 \r\n" +
					"              where tin2_club = 	@club");
				// The K-1 rows are removed before the return row, and both deletes are filtered to
				// this club only.
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_IN_1065 \r\n" +
					"            where tin1_club = 	@club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// The return row is inserted before the K-1 rows, in the same order the deletes
				// run in reverse.
				Insert65_IN(i1065);

				foreach (CK1_IN k1 in K1s) {
					InsertK1_IN(k1);
				}

				club.DB.CommitTran();
			}

		}


		/// <summary>
		/// Produces an Indiana return and a list of K-1 records without storing them. Club-level
		/// income comes from GetDistributionTotal and member-level income from GetMemberAllocation.
		/// Percentages come from unit totals, with a fallback to valuation units when every member
		/// rounds to zero.
		/// </summary>
		public void CalculateReportIN(	string ClubName, string EIN, string Street, string City,
			string State, string Zip, DateTime ClubStartDate,
			int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension,
			bool MemberOfOtherPartnership, string InterestUS, string Phone,
			string County, string StateOfFormation, string FirstReturn,
			Hashtable ssnmembers, Hashtable residents,
			out C65IN i1065, out ArrayList K1s) {

			// report and schedD are passed to Load and are not read again in this method.
			C1065 report = new C1065();
			CSchedD schedD = new CSchedD();
			Load(report, schedD);

			double distributionInterest = GetDistributionTotal(TAccount.DIST_INTEREST);

			// Ordinary and money-market dividends are summed into one dividend amount. The same
			// pairing is used per member below.
			double distributionDividend = GetDistributionTotal(TAccount.DIST_DIVIDEND)
				+ GetDistributionTotal(TAccount.DIST_MMDIVIDEND);

			double distributionQDividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);

			double distributionSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			double distributionLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);

			double distributionSTCGPost = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double distributionLTCGPost = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);

			double distribution5YCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double distributionCharity = GetDistributionTotal(TAccount.DIST_CHARITY);

			double distributionForeign = GetDistributionTotal(TAccount.DIST_INCOME);
			double distributionExpenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double distributionForeignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);

			double distributionTaxFreeInterest =
				GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);

			double distributionNoDeduction =
				GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			double totalForTaxAccrual = totalDistributed - distributionNoDeduction -
				distributionTaxFreeInterest;

			//////////////////////////////  65IN

			i1065 = new C65IN();

			i1065.club_name = ClubName;
			i1065.club_address = Street;

			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;

			// Keeps only digits and then adds a dash after the second one. For example, "12 345
			// 6789" becomes "123456789" and then "12-3456789". An EIN with no digits gives "", and
			// two or fewer digits get no dash.
			i1065.club_ein = "";
			foreach (char c in EIN) {
				if ((c>='0')&&(c<='9')) {
					i1065.club_ein = i1065.club_ein + c;
				}
			}
			if (i1065.club_ein.Length>2) {
				i1065.club_ein = i1065.club_ein.Insert(2,"-");
			}
			

			i1065.club_phone = "";
			foreach (char c in Phone) {
				if ((c>='0')&&(c<='9')) {
					i1065.club_phone = i1065.club_phone + c;
				}
			}
			// The dash goes in at position 6 before the spaces go in at position 3. Doing it the
			// other way round would shift the index. For example, "(555) 123-4567" becomes
			// "5551234567", then "555123-4567", then "555    123-4567".
			if (i1065.club_phone.Length>6) {
				i1065.club_phone = i1065.club_phone.Substring(0,6) + "-" + i1065.club_phone.Substring(6);
			}
			if (i1065.club_phone.Length>3) {
				i1065.club_phone = i1065.club_phone.Substring(0,3) + "    " + i1065.club_phone.Substring(3);
			}
			
			i1065.club_county = County;

			// A fixed, pre-spaced string. The spacing is stored as part of the value.
			i1065.club_business_code = "5        2        5        9        9        0";
			
			// Only an empty string falls back to "IN". A null StateOfFormation is kept as null.
			i1065.club_founding_state =
				(StateOfFormation != "") ? StateOfFormation : "IN";
			// Stores the full short date in the current culture's format, not just the year.
			i1065.club_founding_year = ClubStartDate.ToShortDateString();
			i1065.initial_return_year = FirstReturn;
			
			// The LLC box is checked only when PartnershipType is 2. No other type sets any other
			// box here.
			i1065.c_llc = (PartnershipType == 2);

			i1065.c_amended = Amended;
			i1065.c_final = Final;
			i1065.c_initial = Initial;
			i1065.c_extension = FederalExtension;

			i1065.c_member_of_other = MemberOfOtherPartnership;

			i1065.line1 = distributionInterest + distributionDividend + distributionSTCG +
				distributionLTCG + distribution5YCG + distributionForeign;

			// If InterestUS doesn't parse, TryParse sets line2e to 0, so line2g is then 0 as well.
			double.TryParse(InterestUS, out i1065.line2e);
			//WI Line2e - fiduciary adjustments
			i1065.line2g = -i1065.line2e;

			//WI Line3 - sum lines 1-2h
			i1065.line3 = i1065.line1 + i1065.line2g;

			//WI Line4 - Schedule I
			i1065.line4 = 0;


			// Tax-year day, month and year fields are filled only when the period starts after
			// 2009. Otherwise they keep whatever C65IN starts with. The K-1 loop applies the same
			// rule.
			if (StartDate.Year > 2009) {
				i1065.year_start_day = StartDate.Day.ToString();
				i1065.year_start_month = StartDate.Month.ToString();
				i1065.year_end_day = EndDate.Day.ToString();
				i1065.year_end_month = EndDate.Month.ToString();
				i1065.year_end_year = EndDate.Year.ToString();
			}


			//////////////////////////////  K1s


			K1s = new ArrayList();

			double interestUS = 0.0;
			double.TryParse(InterestUS, out interestUS);

			foreach (int key in Members.Keys) {

				DistMember dm = (DistMember)Members[key];
				CK1_IN k1 = new CK1_IN();

				// These are club totals and are the same on every pass. End totals below 0.003,
				// including negative ones, are treated as 0. That leaves the percentage at 0
				// instead of dividing by a tiny or negative number.
				double startUnitsEx = totalStartUnits;
				double endUnitsEx = totalEndUnits;
				if (endUnitsEx < 0.003) endUnitsEx = 0;
				double startUnits = totalStartUnitsPlusAnnounced;
				double endUnits = totalEndUnitsPlusAnnounced;
				if (endUnits < 0.003) endUnits = 0;

				double percSOMEX = 0;
				if (startUnitsEx != 0) percSOMEX = 100*dm.StartUnits/startUnitsEx;
				double percEOMEX = 0;
				if (endUnitsEx != 0) percEOMEX = 100*dm.EndUnits/endUnitsEx;


				double percSOM = 0;
				// The reported percentage uses the PlusAnnounced end units. For example, 25 of 200
				// end units gives 12.5.
				if (startUnits != 0) percSOM = 100*dm.StartUnitsPlusAnnounced/startUnits;
				double percEOM = 0;
				if (endUnits != 0) percEOM = 100*dm.EndUnitsPlusAnnounced/endUnits;

				k1.percentage = percEOM;

				k1.first_name = dm.FirstName;
				k1.last_name = dm.LastName;

				k1.ssn = dm.SSN;
				// Uses the SSN from the ssnmembers table only when the member's own SSN is an
				// empty string.
				if (k1.ssn == "" && ssnmembers.ContainsKey(key)) {
					k1.ssn = (string)ssnmembers[key];
				}

				k1.state = dm.State;
				// A key in residents forces the state to "IN", whatever state the member record
				// holds.
				if (residents.ContainsKey(key)) {
					k1.state = "IN";
				}

				k1.club_ein = i1065.club_ein;
				k1.club_name = i1065.club_name;


				double memDistributionInterest =
					GetMemberAllocation(key, TAccount.DIST_INTEREST);

				double memDistributionDividend =
					GetMemberAllocation(key, TAccount.DIST_DIVIDEND)
					+ GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);

				double distributionQDivdend =
					GetMemberAllocation(key, TAccount.DIST_QDIVIDEND);

				double memDistributionSTCG =
					GetMemberAllocation(key, TAccount.DIST_US_STCG);

				double memDistributionSTCGPost =
					GetMemberAllocation(key, TAccount.DIST_US_STCG_POST_55);

				double memDistributionLTCG =
					GetMemberAllocation(key, TAccount.DIST_US_LTCG);

				double memDistributionLTCGPost =
					GetMemberAllocation(key, TAccount.DIST_US_LTCG_POST_55);

				double memDistribution5YCG =
					GetMemberAllocation(key, TAccount.DIST_US_5YCG);


				double memDistributionForeign =
					GetMemberAllocation(key, TAccount.DIST_INCOME);

				double memDistributionCharity =
					GetMemberAllocation(key, TAccount.DIST_CHARITY);

				double memDistributionExpense =
					GetMemberAllocation(key, TAccount.DIST_EXPENSE);


				double memForTaxAccrualTotal = TotalForTax * percEOMEX/100;

				double memDistributionForeignTax =
					GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);

				double memDistributionTaxFreeInterest =
					GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);

				double memDistributionNoDeduction =
					GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);


				// Only residents get income lines. Non-residents keep the default line values and
				// get a tax_withheld of "0".
				if (residents.ContainsKey(key)) {

					k1.line5 = memDistributionInterest;
					k1.line6 = memDistributionDividend;
					k1.line8 = memDistributionSTCG;

					k1.line9a = memDistributionLTCG + memDistribution5YCG;

					k1.line11 = memDistributionForeign;

					k1.line14 = k1.line5 + k1.line6 + k1.line8 + k1.line9a 
						+ k1.line11;

					// Splits the US interest in proportion to the member's share of interest, as a
					// negative amount. For example, if InterestUS is 300, club interest is 1200
					// and the member's interest is 240, the result is -300*240/1200 = -60. When
					// club interest is 0, line15_2e is not assigned here.
					if (distributionInterest != 0) {
						k1.line15_2e = -interestUS*memDistributionInterest/
							distributionInterest;
					}
					k1.line15a = k1.line15_2e;

				} else {
					k1.tax_withheld = "0";
				}

				if (StartDate.Year > 2009) {
					k1.year_start_day = StartDate.Day.ToString();
					k1.year_start_month = StartDate.Month.ToString();
					k1.year_end_day = EndDate.Day.ToString();
					k1.year_end_month = EndDate.Month.ToString();
					k1.year_end_year = EndDate.Year.ToString();
				}

				// The member key is kept on the K-1. The resident count and the valuation fallback
				// below use it to look the member up.
				k1.memId = key;
				K1s.Add(k1);
			}

			// num_partners counts every K-1, residents and non-residents alike.
			i1065.num_partners = K1s.Count;
			i1065.num_nonres_partners = 0;
			// The resident flag is set here, after all K-1s are built, rather than in the main
			// loop.
			foreach (CK1_IN k1 in K1s) {
				if (residents.ContainsKey(k1.memId)) {
					k1.resident = true;
				}
				else {
					i1065.num_nonres_partners++;
				}
			}

			bool NoCurrentUnits = true;

			foreach (CK1_IN k1 in K1s) {
				// Math.Round rounds to a whole number with ties going to even. So 0.4 and 0.5 both
				// count as zero, while 0.6 and 1.5 do not.
				if (Math.Round(k1.percentage) > .01) NoCurrentUnits = false;
			}

			if (NoCurrentUnits) {
				// valuationDate is replaced through ref only when MostRecent returns true. When it
				// returns false, every percentage keeps its computed value.
				DateTime valuationDate = DateTime.Now;

				if (ValuationDate.MostRecent(club, ref valuationDate)) {
					foreach (CK1_IN k1 in K1s) {
						double units = 0;
						double unitsTotal = 0;
						// Each K-1 asks for its own units and the total at that valuation date.
						// Its percentage is replaced only when the total's magnitude exceeds 0.01,
						// which avoids dividing by zero. For example, 30 of 120 units gives 25.
						AccountingBusinessLogic.GetValuationUnitRatio(club, k1.memId, valuationDate,
							ref units, ref unitsTotal);
						if (Math.Abs(unitsTotal) > .01) {
							k1.percentage = 100*units/unitsTotal;
						}
					}
				}
			}

		}

		/// <summary>
		/// Returns a fresh CK1_IN whether or not a row exists. If no row matches, memId and every
		/// field keep their defaults. If a row matches, only the first one is read.
		/// </summary>
		public CK1_IN getK1_IN(int MemberID) {
			CK1_IN k1 = new CK1_IN();

			IDbCommand cmd = club.DB.Cmd("select *                 " +
				"   from " + club.DB.Prefix + "ICA_TAX09_IN_K1           " +
				"   where tin2_club = 	@club and tin2_member=@member");

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			using (IDataReader reader = cmd.ExecuteReader()) {



				if (reader.Read()) {
					k1.memId = MemberID;
					k1.club_ein = (string)reader["tin2_club_ein"];
					k1.club_name = (string)reader["tin2_club_name"];
					k1.ssn = (string)reader["tin2_ssn"];
					k1.first_name = (string)reader["tin2_first_name"];
					k1.last_name = (string)reader["tin2_last_name"];
					k1.tax_withheld = (string)reader["tin2_tax_withheld"];
					k1.resident = (bool)reader["tin2_resident"];
					k1.state = (string)reader["tin2_state"];
					k1.year_start_month = (string)reader["tin2_year_start_month"];
					k1.year_start_day = (string)reader["tin2_year_start_day"];
					k1.year_end_month = (string)reader["tin2_year_end_month"];
					k1.year_end_day = (string)reader["tin2_year_end_day"];
					k1.year_end_year = (string)reader["tin2_year_end_year"];
					// Amount columns are unboxed as decimal and then converted to double, so they
					// must come back as decimal values.
					k1.percentage = (double)(decimal)reader["tin2_percentage"];
					k1.line5 = (double)(decimal)reader["tin2_line5"];
					k1.line6 = (double)(decimal)reader["tin2_line6"];
					k1.line8 = (double)(decimal)reader["tin2_line8"];
					k1.line9a = (double)(decimal)reader["tin2_line9a"];
					k1.line11 = (double)(decimal)reader["tin2_line11"];
					k1.line14 = (double)(decimal)reader["tin2_line14"];
					k1.line15_2e = (double)(decimal)reader["tin2_line15_2e"];
					k1.line15a = (double)(decimal)reader["tin2_line15a"];
				}
			}

			return k1;
		}


		

		#endregion
	}
}
