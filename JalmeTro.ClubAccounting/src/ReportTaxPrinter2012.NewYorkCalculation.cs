/*
 * Fills and reads the NY 204 data for a club. CalculateReportNY builds a C204NY from its
 * arguments, the club's distribution totals and each member's units and allocations, adding one
 * C204record_NY per member who holds units or has allocations. get204_NY rebuilds a C204NY from
 * the database, taking one header row from ICA_TAX12_NY_204 and the partner rows from
 * ICA_TAX12_NY_204_ATT1, both selected by the club ID. AlreadyGenerated_NY reports whether that
 * header row exists.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2012 : Report
	{
		// used for NY reports to generate i204 field
		public void CalculateReportNY(
			string ClubName, 
			string EIN, 
			string Street, 
			string City, 
			string State, 
			string Zip,
			DateTime FoundingDate,
			bool NewAddress,
			int C1,
			bool Amended,
			bool Final,
			bool y2005,
			bool y2006,
			string Reason,
			bool Audit,
			string TFInterest,
			string GovInterest,
			Hashtable ssnmembers,
			Hashtable residents,
			Hashtable residents2,
			Hashtable residents3,
			Hashtable partner_status,
			out C204NY i204	
			)
		{

			C1065 fed = new C1065();
			CSchedD schedD = new CSchedD();

			// Load is called with the new fed and schedD objects before any distribution total,
			// member allocation or unit total is read below.
			Load(fed, schedD);
			
			i204 = new C204NY();


			// chapter 1 info
			i204.c1_1 = C1 == 1;
			// With c1_1 above, at most one of c1_1 to c1_5 becomes true, and only when C1 is 1 to
			// 5; any other value leaves all five false.
			i204.c1_2 = C1 == 2;
			i204.c1_3 = C1 == 3;
			i204.c1_4 = C1 == 4;
			i204.c1_5 = C1 == 5;
			i204.c2_1 = NewAddress;
			// c2_2 is set only when the founding year is 2012; in any other year it keeps the
			// value C204NY gives it.
			if (FoundingDate.Year == 2012)
			{
				i204.c2_2 = true;
			}
			// The format gives a two-digit month and day and a four-digit year, separated by
			// dashes.
			i204.date_started = FoundingDate.ToString("MM-dd-yyyy");
			i204.c2_3 = Amended;
			i204.c2_4 = Final;
			i204.reason = Reason;
			// Each c3 pair holds opposite values, so exactly one box per pair is true: c3_1 or
			// c3_2 from y2005, and c3_3 or c3_4 from y2006.
			i204.c3_1 = y2005;
			i204.c3_2 = !y2005;
			i204.c3_3 = y2006;
			i204.c3_4 = !y2006;
					
			// qualifications
			double dTFInterest;
			double dGovInterest;
			// With a null provider, TryParse uses the current culture. On null, empty or
			// non-numeric text the out value is 0, and since the return value is not checked, bad
			// input acts as zero.
			Double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out dTFInterest);
			Double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out dGovInterest);
			
			i204.line107a = dTFInterest;
			i204.line107b = ( i204.line107a == 0 ? "" : "" );
			// line107_num gets "3" only when the tax-free interest is non-zero, and line108
			// repeats line107a.
			i204.line107_num = ( i204.line107a == 0 ? "" : "3");
			i204.line108 = i204.line107a;
			i204.line109a = dGovInterest;
			i204.line109b = ( i204.line109a == 0 ? "" : "" );
			// Same pattern for government interest: line109_num is "3" only when it is non-zero,
			// and line110 repeats line109a.
			i204.line109_num = ( i204.line109a == 0 ? "" : "3");
			i204.line110 = i204.line109a;
			
			i204.lineL = IsThereAWithdrawalThisYear();

			i204.lineN = Audit;

			// Club-wide totals per distribution category. Charity and expenses have their sign
			// flipped, so totals stored as negative numbers come out positive.
			double interestlike = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividendlike = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double qdividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double scw = GetDistributionTotal(TAccount.DIST_US_STCG);
			double lcw = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double scwpre = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double lcwpre = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double fcw = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double charity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double income = GetDistributionTotal(TAccount.DIST_INCOME);
			double expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double ftax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double tf = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double exp_notdeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			// tott1 removes nondeductible expenses and tax-free interest from the total
			// distributed. For example, 10,000 distributed, 200 nondeductible and 500 tax-free
			// give 9,300, which goes to line106.
			double tott1 = totalDistributed - exp_notdeduct - tf;

			i204.line91 = interestlike;
			i204.line92 = dividendlike;
			i204.line94 = scw;
			i204.line95 = lcw;
			i204.line97 = income;
			// line99 combines charity with expenses, and line102 combines tax-free interest with
			// nondeductible expenses.
			i204.line99 = charity + expenses;
			i204.line102 = tf + exp_notdeduct;
			i204.line103 = TotalCashWithdrawn;
			i204.line104 = TotalStockWithdrawn;
			i204.line106 = tott1;
			
			// scan lines
			i204.p1_scan_line = ScanLineNY("2041071248", EIN);
			// Each page's scan line is built from a fixed per-page prefix and the club EIN.
			i204.p2_scan_line = ScanLineNY("2042071248", EIN);
			i204.p3_scan_line = ScanLineNY("2043071248", EIN);
			i204.p4_scan_line = ScanLineNY("2044071248", EIN);
			i204.p5_scan_line = ScanLineNY("2045071248", EIN);
			i204.p6_scan_line = ScanLineNY("2046071248", EIN);
			i204.p7_scan_line = ScanLineNY("2047071248", EIN);
			i204.p8_scan_line = ScanLineNY("2048071248", EIN);
			i204.patt_scan_line = ScanLineNY("2441071248", EIN);

			// federal info number
			int general = 0;
			// general and limited count the partner records added in the loop. They fill
			// line106f_1 and line106f_2 and decide which line106b field receives the total.
			int limited = 0;

			// distribution members
			foreach (int m in this.Members.Keys)
			{
				// Members is keyed by member id, and each value is cast to DistMember.
				DistMember dm = (DistMember) this.Members[m];
				// A blank SSN is filled from ssnmembers only when that map has the member, before
				// r.ssn and the member scan lines read it.
				if ((dm.SSN == "") &&
					(ssnmembers.ContainsKey(m)) )
				{
					dm.SSN = (string) ssnmembers[m];
				}

				// These club totals are the same for every member; they are only copied here so
				// the near-zero rule can be applied.
				double totalBefore = totalStartUnits;
				double totalNow = totalEndUnits;

				// Fewer than 0.003 units left counts as none, so percNow is 0 instead of a share
				// of a tiny remainder. For example, 0.002 remaining units give 0 for every member.
				if (totalNow < (3.0 / 1000.0))
					totalNow = 0.0;

				double totalBeforePlusAnnounced = totalStartUnitsPlusAnnounced;
				double totalNowPlusAnnounced = totalEndUnitsPlusAnnounced;

				if  (totalNowPlusAnnounced < (3.0 / 1000.0))
					totalNowPlusAnnounced = 0.0;
			
				// Shares are percentages of the matching total, with a zero total giving 0. For
				// example, 25 of 200 units give 12.5.
				double percBefore = (totalBefore == 0.0) ? 0.0 : 100.0 * dm.StartUnits / totalBefore;
				double percNow = (totalNow == 0.0) ? 0.0 : 100.0 * dm.EndUnits / totalNow;
				double percBeforePlusAnnounced = (totalBeforePlusAnnounced == 0.0) ? 0.0 : 100.0 * dm.StartUnitsPlusAnnounced / totalBeforePlusAnnounced;
				double percNowPlusAnnounced = (totalNowPlusAnnounced == 0.0) ? 0.0 : 100.0 * dm.EndUnitsPlusAnnounced / totalNowPlusAnnounced;

				// A member is skipped only when all four shares are under 0.00001 and there are no
				// allocations; a member with allocations but no units still gets a record.
				if ((Math.Abs(percBefore) < 0.00001) &&
					(Math.Abs(percNow) < 0.00001) &&
					(Math.Abs(percBeforePlusAnnounced) < 0.00001) &&
					(Math.Abs(percNowPlusAnnounced) < 0.00001) )
				{
					// ignore this member
					if (!MemberHasAllocations(m))
						continue;
				}

				C204record_NY r = new C204record_NY();

				r.id = m;

				r.name		= dm.FirstName		+ " " + dm.LastName;
				r.address1	= dm.Street1		+ " " + dm.Street2;
				r.city		= dm.City;
				r.state		= dm.State;
				r.zip		= dm.Zip;
				r.ssn		= dm.SSN;
				// r.percent is the end share without announced units; it drives line_20a and
				// line_22a below.
				r.percent	= percNow;

				// In each residency map, "1" means full-year and "2" means part-year; any other
				// value sets neither flag. The nonresident flags depend only on whether the member
				// is missing from residents or residents3.
				r.nys_full		= ((residents.Contains(m)) && (residents[m].ToString() == "1"));
				r.nyc_full		= ((residents2.Contains(m)) && (residents2[m].ToString() == "1"));
				r.yonkers_full	= ((residents3.Contains(m)) && (residents3[m].ToString() == "1"));
				r.nys_part		= ((residents.Contains(m)) && (residents[m].ToString() == "2"));
				r.nyc_part		= ((residents2.Contains(m)) && (residents2[m].ToString() == "2"));
				r.yonkers_part	= ((residents3.Contains(m)) && (residents3[m].ToString() == "2"));
				r.nys_nonres	= !(residents.Contains(m));
				r.yonkers_nonres = !(residents3.Contains(m));
				// final is true when the end share with announced units rounds to 0.00. For
				// example, 0.004 gives final, and 0.01 does not.
				r.final			= (Math.Round(percNowPlusAnnounced, 2) == 0.0);
				r.amended		= Amended;
				r.lineG	= r.final;

				// d1_1 and d1_2 both hold the start share, and d2_1 and d2_2 both hold the end
				// share, each rounded to four decimals.
				r.d1_1 = Math.Round(percBefore, 4);
				r.d1_2 = Math.Round(percBefore, 4);
				r.d1_3 = Math.Round(percBeforePlusAnnounced, 4);
				r.d2_1 = Math.Round(percNow, 4);
				r.d2_2 = Math.Round(percNow, 4);
				r.d2_3 = Math.Round(percNowPlusAnnounced, 4);

				// Per-member allocations mirror the club totals above, with the same sign flips
				// for charity and expenses.
				double interestlike_alloc = GetMemberAllocation(m, TAccount.DIST_INTEREST);
				double dividendlike_alloc = GetMemberAllocation(m, TAccount.DIST_DIVIDEND) + GetMemberAllocation(m, TAccount.DIST_MMDIVIDEND);
				double qdividend_alloc = GetMemberAllocation(m, TAccount.DIST_QDIVIDEND);
				double scw_alloc = GetMemberAllocation(m, TAccount.DIST_US_STCG);
				double scwpre_alloc = GetMemberAllocation(m, TAccount.DIST_US_STCG_POST_55);
				double lcw_alloc = GetMemberAllocation(m, TAccount.DIST_US_LTCG);
				double lcwpre_alloc = GetMemberAllocation(m, TAccount.DIST_US_LTCG_POST_55);
				double fcw_alloc = GetMemberAllocation(m, TAccount.DIST_US_5YCG);
				double income_alloc = GetMemberAllocation(m, TAccount.DIST_INCOME);
				double charity_alloc = -GetMemberAllocation(m, TAccount.DIST_CHARITY);
				double expenses_alloc = -GetMemberAllocation(m, TAccount.DIST_EXPENSE);
				double fedinc_alloc = TotalForTax * percNow / 100.0;
				double ftax_alloc = GetMemberAllocation(m, TAccount.DIST_FOREIGN_TAX);
				double tf_alloc = GetMemberAllocation(m, TAccount.DIST_TAX_FREE_INTEREST);
				double exp_notdeduct_alloc = GetMemberAllocation(m, TAccount.DIST_EXPENSE_NODEDUCT);

				r.line_5 = interestlike_alloc;
				r.line_6 = dividendlike_alloc;
				r.line_8 = scw_alloc;
				r.line_9 = lcw_alloc;
				r.line_11 = income_alloc;
				r.line_13 = charity_alloc + expenses_alloc;
				r.line_16 = tf_alloc + exp_notdeduct_alloc;

				r.line_17 = dm.CashWithdrawn;
				r.line_18 = dm.StockWithdrawn;

				// line_20a is the member's share of line107a, rounded to cents. For example, 12.5%
				// of 1,000 gives 125.00. Each row is rounded on its own, so the rows need not add
				// up exactly to line107a.
				r.line_20a = Math.Round(r.percent * i204.line107a / 100.0, 2);
				r.line_20_num = (r.line_20a == 0) ? "" : "3";
				r.line_20b = (r.line_20a == 0) ? "" : "";
				r.line_21 = r.line_20a;
				r.line_22a = Math.Round(r.percent * i204.line109a / 100.0, 2);
				r.line_22_num = (r.line_22a == 0) ? "" : "3";
				r.line_22b = (r.line_22a == 0) ? "" : "";
				r.line_23 = r.line_22a;

				// partner_status "1" marks general and "2" marks limited. Any member not limited
				// counts as general, including one missing from the map. A single limited partner
				// sets lineJ on the form.
				r.lineD_general = ((partner_status.ContainsKey(m)) && (partner_status[m].ToString() == "1"));
				r.lineD_limited = ((partner_status.ContainsKey(m)) && (partner_status[m].ToString() == "2"));
				if(r.lineD_limited)
					{
						i204.lineJ= true;
						limited++;
					}
					else
					{
						general++;
					}

				// Member scan lines use fixed prefixes and the member SSN, which may have been
				// filled from ssnmembers above.
				r.p1_scan_line = ScanLineNY("1181071248", r.ssn);
				r.p2_scan_line = ScanLineNY("1182071248", r.ssn);
				r.p3_scan_line = ScanLineNY("1183071248", r.ssn);
				r.p4_scan_line = ScanLineNY("1184071248", r.ssn);

				// Records are added in the order the Hashtable returns its keys, which is not
				// sorted by member id.
				i204.addPartner(r);				
			}

			i204.line106f_1 = general;
			i204.line106f_2 = limited;

			// More general than limited partners puts line106 into line106b_1. A tie or more
			// limited partners puts it into line106b_2; for example, 3 and 3 go to line106b_2. The
			// other field is left untouched.
			if (general > limited)
			{
			i204.line106b_1 = i204.line106;
			}
			else
			{
				i204.line106b_2 = i204.line106;
			}

			// Club identity fields are copied as given; EIN was already used above for the scan
			// lines.
			i204.club_name = ClubName;
			i204.club_address = Street;
			i204.club_city = City;
			i204.club_state = State;
			i204.club_zip = Zip;
			i204.club_ein = EIN;

			
		}

		/// <summary>
		/// Reads the NY_204 info from the database
		/// </summary>
		public C204NY get204_NY()
		{
			// The table name is built from the configured prefix, and the club ID is bound as a
			// parameter.
			IDbCommand cmd  = club.DB.Cmd("select * " +
				"  from " + club.DB.Prefix + "ICA_TAX12_NY_204 " +
				"  where tny1_club = " +
				"     @club");
			club.DB.Param(cmd, "@club", club.ID);

			C204NY i204 = new C204NY();

			using (IDataReader reader = cmd.ExecuteReader())
			{
				// Only the first header row is read. If there is none, the header fields keep
				// their C204NY defaults, but partner rows are still loaded below.
				if (reader.Read())
				{
					// The direct casts throw if a column holds DBNull or another type. Money
					// columns are read as decimal and then converted to double.
					i204.club_name = (string) reader["tny1_club_name"];
					i204.club_address = (string) reader["tny1_club_address"];
					i204.club_city = (string) reader["tny1_club_city"];
					i204.club_state = (string) reader["tny1_club_state"];
					i204.club_zip = (string) reader["tny1_club_zip"];
					i204.club_ein = (string) reader["tny1_club_ein"];
					i204.date_started = (string) reader["tny1_date_started"];
					i204.reason = (string) reader["tny1_reason"];
					i204.p1_scan_line = (string) reader["tny1_p1_scan_line"];
					i204.p2_scan_line = (string) reader["tny1_p2_scan_line"];
					i204.p3_scan_line = (string) reader["tny1_p3_scan_line"];
					i204.p4_scan_line = (string) reader["tny1_p4_scan_line"];
					i204.p5_scan_line = (string) reader["tny1_p5_scan_line"];
					i204.p6_scan_line = (string) reader["tny1_p6_scan_line"];
					i204.p7_scan_line = (string) reader["tny1_p7_scan_line"];
					i204.p8_scan_line = (string) reader["tny1_p8_scan_line"];
					i204.patt_scan_line = (string) reader["tny1_patt_scan_line"];
					i204.c1_1 = (bool)reader["tny1_c1_1"];
					i204.c1_2 = (bool)reader["tny1_c1_2"];
					i204.c1_2 = (bool)reader["tny1_c1_2"];
					i204.c1_3 = (bool)reader["tny1_c1_3"];
					i204.c1_4 = (bool)reader["tny1_c1_4"];
					i204.c1_5 = (bool)reader["tny1_c1_5"];
					i204.c2_1 = (bool)reader["tny1_c2_1"];
					i204.c2_2 = (bool)reader["tny1_c2_2"];
					i204.c2_3 = (bool)reader["tny1_c2_3"];
					i204.c2_4 = (bool)reader["tny1_c2_4"];
					i204.c3_1 = (bool)reader["tny1_c3_1"];
					i204.c3_2 = (bool)reader["tny1_c3_2"];
					i204.c3_3 = (bool)reader["tny1_c3_3"];
					i204.c3_4 = (bool)reader["tny1_c3_4"];
					i204.lineB1 = (bool)reader["tny1_lineB1"];
					i204.lineG1 = (bool)reader["tny1_lineG1"];
					i204.lineG2 = (bool)reader["tny1_lineG2"];
					i204.lineH = (bool)reader["tny1_lineH"];
					i204.lineI = (bool)reader["tny1_lineI"];
					i204.lineJ = (bool)reader["tny1_lineJ"];
					i204.lineK = (bool)reader["tny1_lineK"];
					i204.lineL = (bool)reader["tny1_lineL"];
					i204.lineM = (bool)reader["tny1_lineM"];
					i204.lineN = (bool)reader["tny1_lineN"];
					i204.lineO = (bool)reader["tny1_lineO"];
					i204.line117 = (bool)reader["tny1_line117"];
					i204.a3 = (double)(decimal) reader["tny1_a3"];
					i204.s3 = (double)(decimal) reader["tny1_s3"];
					i204.line91 = (double)(decimal) reader["tny1_line91"];
					i204.line92 = (double)(decimal) reader["tny1_line92"];
					i204.line94 = (double)(decimal) reader["tny1_line94"];
					i204.line95 = (double)(decimal) reader["tny1_line95"];
					i204.line97 = (double)(decimal) reader["tny1_line97"];
					i204.line99 = (double)(decimal) reader["tny1_line99"];
					i204.line102 = (double)(decimal) reader["tny1_line102"];
					i204.line103 = (double)(decimal) reader["tny1_line103"];
					i204.line104 = (double)(decimal) reader["tny1_line104"];
					i204.line106 = (double)(decimal) reader["tny1_line106"];
					i204.line106b_1 = (double)(decimal) reader["tny1_line106b_1"];
					i204.line106b_2 = (double)(decimal) reader["tny1_line106b_2"];
					// The partner counts are stored as integers, not decimals.
					i204.line106f_1 = (int) reader["tny1_line106f_1"];
					i204.line106f_2 = (int) reader["tny1_line106f_2"];
					i204.line107a = (double)(decimal) reader["tny1_line107a"];
					i204.line107b = (string) reader["tny1_line107b"];
					i204.line108 = (double)(decimal) reader["tny1_line108"];
					i204.line109a = (double)(decimal) reader["tny1_line109a"];
					i204.line109b = (string) reader["tny1_line109b"];
					i204.line110 = (double)(decimal) reader["tny1_line110"];
					i204.line107_num = (string) reader["tny1_line107_num"];
					i204.line109_num = (string) reader["tny1_line109_num"];
				}
			}

			// cmd is reused for the partner query. Sorting by tny2_line makes addPartner receive
			// the rows in their stored order.
			cmd  = club.DB.Cmd("select * " +
				"  from " + club.DB.Prefix + "ICA_TAX12_NY_204_ATT1 " +
				"  where tny2_club = " +
				"     @club " +
				"  order by tny2_line ");
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					C204record_NY r = new C204record_NY();
					r.id = (int) reader["tny2_member"];
					r.name = (string) reader["tny2_name"];
					r.address1 = (string) reader["tny2_address1"];
					r.address2 = (string) reader["tny2_address2"];
					r.city = (string) reader["tny2_city"];
					r.state = (string) reader["tny2_state"];
					r.zip = (string) reader["tny2_zip"];
					r.ssn = (string) reader["tny2_ssn"];
					r.p1_scan_line = (string) reader["tny2_p1_scan_line"];
					r.p2_scan_line = (string) reader["tny2_p2_scan_line"];
					r.p3_scan_line = (string) reader["tny2_p3_scan_line"];
					r.p4_scan_line = (string) reader["tny2_p4_scan_line"];
					r.percent = (double) (decimal) reader["tny2_percent"];
					r.nys_full = (bool) reader["tny2_nys_full"];
					r.nyc_full = (bool) reader["tny2_nyc_full"];
					r.yonkers_full = (bool) reader["tny2_yonkers_full"];
					r.nys_part = (bool) reader["tny2_nys_part"];
					r.nyc_part = (bool) reader["tny2_nyc_part"];
					r.yonkers_part = (bool) reader["tny2_yonkers_part"];
					r.nys_nonres = (bool) reader["tny2_nys_nonres"];
					r.yonkers_nonres = (bool) reader["tny2_yonkers_nonres"];
					r.final = (bool) reader["tny2_final"];
					r.amended = (bool) reader["tny2_amended"];
					r.lineA_investment = (bool) reader["tny2_lineA_investment"];
					r.lineD_general = (bool) reader["tny2_lineD_general"];
					r.lineD_limited = (bool) reader["tny2_lineD_limited"];
					r.lineE_individual = (bool) reader["tny2_lineE_individual"];
					r.lineG = (bool) reader["tny2_lineG"];
					r.d1_1 = (double) (decimal) reader["tny2_d1_1"];
					r.d1_2 = (double) (decimal) reader["tny2_d1_2"];
					r.d1_3 = (double) (decimal) reader["tny2_d1_3"];
					r.d2_1 = (double) (decimal) reader["tny2_d2_1"];
					r.d2_2 = (double) (decimal) reader["tny2_d2_2"];
					r.d2_3 = (double) (decimal) reader["tny2_d2_3"];
					r.line_5 = (double) (decimal) reader["tny2_line_5"];
					r.line_6 = (double) (decimal) reader["tny2_line_6"];
					r.line_8 = (double) (decimal) reader["tny2_line_8"];
					r.line_9 = (double) (decimal) reader["tny2_line_9"];
					r.line_11 = (double) (decimal) reader["tny2_line_11"];
					r.line_13 = (double) (decimal) reader["tny2_line_13"];
					r.line_16 = (double) (decimal) reader["tny2_line_16"];
					r.line_17 = (double) (decimal) reader["tny2_line_17"];
					r.line_18 = (double) (decimal) reader["tny2_line_18"];
					r.line_20a = (double) (decimal) reader["tny2_line_20a"];
					r.line_20b = (string) reader["tny2_line_20b"];
					r.line_21 = (double) (decimal) reader["tny2_line_21"];
					r.line_22a = (double) (decimal) reader["tny2_line_22a"];
					r.line_22b = (string) reader["tny2_line_22b"];
					r.line_23 = (double) (decimal) reader["tny2_line_23"];
					r.line_20_num = (string) reader["tny2_line_20_num"];
					r.line_22_num = (string) reader["tny2_line_22_num"];
			
					// Each row becomes one partner record on the form.
					i204.addPartner(r);
				}
			}
			return i204;
		}

		/// <summary>
		/// Check if the NY_204 has been already generated
		/// </summary>
		/// <returns></returns>
		public bool AlreadyGenerated_NY()
		{

			// Runs the same query as the header read in get204_NY. One row is enough to return
			// true, and the using block disposes the reader even on the early return.
			IDbCommand cmd  = club.DB.Cmd("select * " +
				"  from " + club.DB.Prefix + "ICA_TAX12_NY_204 " +
				"  where tny1_club = " +
				"     @club");
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					return true;
				}
			}

			return false;
		}
	}
}
