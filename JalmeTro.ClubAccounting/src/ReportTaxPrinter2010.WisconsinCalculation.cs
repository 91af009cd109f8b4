/*
 * Builds a Wisconsin partnership return and one K-1 per club member, and reloads a stored
 * Wisconsin K-1 from the database. CalculateReportWI calls Load first, before it reads any
 * distribution total. It then fills the return from the club totals and queries gross sales from
 * the security ledger. Next it loops over Members, scaling each member's allocations by unit
 * percentages into a CK1_WI, and finally counts partners whose residence state is not WI. getK1_WI
 * reads one saved row for a club and member back into a CK1_WI, field by field.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// 2010-related report printers.
	/// </summary>
	public partial class ReportTaxPrinter2010 : Report {

		/// <summary>
		/// Numbered fields ending in _2 hold the Wisconsin adjustment column, and fields ending in
		/// _3 hold the federal amount plus that adjustment. InterestWI and InterestUS arrive as
		/// text and are parsed with Double.TryParse, so text that fails to parse counts as 0. Both
		/// outputs are always assigned: i1065 with the return and K1s with one CK1_WI per entry in
		/// Members.
		/// </summary>
		public void CalculateReportWI(
			string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate,
			int PartnershipType, bool Amended, bool Final, string InterestUS, string InterestWI, 
			string ContactName, string ContactPhone, string ContactFax,
			Hashtable ssnmembers,
			Hashtable partner_status,
			Hashtable partner_state,
			out C1065WI i1065, out ArrayList K1s) {


			// run the original calculations first

			C1065 i1065simple = new C1065();
			CSchedD schedD = new CSchedD();

			// Load runs before any total or member data below is read.
			Load(i1065simple, schedD);

			double totalInterest = GetDistributionTotal( TAccount.DIST_INTEREST );
			double totalDividend = GetDistributionTotal( TAccount.DIST_DIVIDEND ) + GetDistributionTotal( TAccount.DIST_MMDIVIDEND );
			double totalQdividend = GetDistributionTotal( TAccount.DIST_QDIVIDEND );
			double totalSTCG = GetDistributionTotal( TAccount.DIST_US_STCG );
			double totalLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double totalSTCGPost55 = GetDistributionTotal( TAccount.DIST_US_STCG_POST_55 );
			double totalLTCGPost55 = GetDistributionTotal( TAccount.DIST_US_LTCG_POST_55 );
			double total5YCG = GetDistributionTotal( TAccount.DIST_US_5YCG );
			double totalCharity = -GetDistributionTotal( TAccount.DIST_CHARITY );
			double totalMiscIncome = GetDistributionTotal( TAccount.DIST_INCOME );
			double totalAllocatedExp = -GetDistributionTotal( TAccount.DIST_EXPENSE );
			double totalForeignTax = GetDistributionTotal( TAccount.DIST_FOREIGN_TAX );	
			double totalTaxFreeInterest = GetDistributionTotal( TAccount.DIST_TAX_FREE_INTEREST );
			double totalUnAllocatedExp = GetDistributionTotal( TAccount.DIST_EXPENSE_NODEDUCT );

			double totalUSInterest = totalDistributed - totalUnAllocatedExp - totalTaxFreeInterest;
		

			// now the wisconsin calulations
			i1065 = new C1065WI();
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.club_ein = EIN;
			// Business code and formation state are fixed values; only the formation year comes
			// from the club start date.
			i1065.club_business_code = "525990";
			i1065.club_formation_state = "WI";
			i1065.club_formation_year = ClubStartDate.Year.ToString();

			i1065.contact_person = ContactName;
			i1065.contact_phone = ContactPhone;
			i1065.contact_fax = ContactFax;


			// PartnershipType maps 1 to partnership, 2 to LP, 3 to LLC, 4 to LLP and 5 to other;
			// any other value leaves every box unchecked.
			i1065.c1_partnership = PartnershipType == 1;
			i1065.c2_llp = PartnershipType == 4;
			i1065.c3_lp = PartnershipType == 2;
			i1065.c4_llc = PartnershipType == 3;
			i1065.c5_other = PartnershipType == 5;

			i1065.c_amended = Amended;
			i1065.c_final = Final;

			// Column 3 is the federal interest plus the Wisconsin figure, e.g. totalInterest 120
			// and InterestWI "30" give line5_3 = 150.
			i1065.line5 = totalInterest;
			Double.TryParse(InterestWI, out i1065.line5_2);
			i1065.line5_3 = i1065.line5 + i1065.line5_2;

			// Lines with no Wisconsin adjustment copy the federal amount straight into column 3.
			i1065.line6_3 = i1065.line6 = totalDividend;
			i1065.line8 = i1065.line8_3 = totalSTCG;
			i1065.line9 = i1065.line9_3 = totalLTCG + total5YCG;
			i1065.line11 = i1065.line11_3 = totalMiscIncome;
			i1065.line13a = i1065.line13a_3 = totalCharity;
			i1065.line13d = i1065.line13d_3 = totalAllocatedExp;
			i1065.line16d = i1065.line16d_3 = TotalForTax;
			i1065.line16l = i1065.line16l_3 = -totalForeignTax;

			if (i1065.line16l != 0) {
				i1065.c_paid = true;
			}
			
			i1065.line_18a = totalTaxFreeInterest;
			i1065.line_18a_2 = -i1065.line5_2;
			i1065.line_18a_3 = i1065.line_18a + i1065.line_18a_2;

			i1065.line_18c = i1065.line_18c_3 = totalUnAllocatedExp;

			i1065.line_19a = i1065.line_19a_3 = TotalCashWithdrawn;
			i1065.line_19b = i1065.line_19b_3 = TotalStockWithdrawn;

			i1065.line_20a = i1065.line5 + i1065.line6 + i1065.line11;
			i1065.line_20a_2 = i1065.line5_2;
			i1065.line_20a_3 = i1065.line_20a + i1065.line_20a_2;

			i1065.line_20b = i1065.line_20b_3 = i1065.line13d;

			
			Double.TryParse(InterestUS, out i1065.att_col1);
			i1065.att_col2 = -i1065.att_col1;
			i1065.att_col3 = 0;

			// Example: line5 100, line6 50, line8 10, line9 20, line11 0, line13a 5, line13d 5 and
			// att_col1 30 give 100+50+10+20+0-5-5-30 = 140.
			i1065.line_21 = i1065.line5 + i1065.line6 + i1065.line8 + i1065.line9 + i1065.line11 - i1065.line13a - i1065.line13d + i1065.att_col2;
			// Column 3 subtracts the same att_col2 as the federal line does.
			i1065.line_21_3 = i1065.line5_3 + i1065.line6_3 + i1065.line8_3 + i1065.line9_3 + i1065.line11_3 - i1065.line13a_3 - i1065.line13d_3 + i1065.att_col2;

			// grossSales stays 0 when the query finds no rows, because SQL SUM then returns NULL.
			double grossSales = 0;
			// Sums sale basis for ledger rows dated from StartDate up to but not including
			// EndDate, leaving out the three withdrawal transaction types. The cast below expects
			// the sum to come back as a decimal.
			IDbCommand cmdGrossSales = club.DB.Cmd(" SELECT sum(csl_sale_basis) AS GrossSales  FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL inner join " + club.DB.Prefix + 
				"ICA_TRANSACTION T on T.ctx_id=SL.csl_transaction and T.ctx_club=SL.csl_club  WHERE (csl_club=@club) and (csl_date>=@start_date) and (csl_date<@end_date) and (ctx_type not in (" +
				TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + "," +
				TAccount.WITHDRAWAL_VALUE + "))");
			club.DB.Param(cmdGrossSales, "@club", club.ID);
			club.DB.Param(cmdGrossSales, "@start_date", StartDate);
			club.DB.Param(cmdGrossSales, "@end_date", EndDate);
			IDataReader readerGrossSales = cmdGrossSales.ExecuteReader();
			try {
				if (readerGrossSales.Read() &&
					!readerGrossSales.IsDBNull(readerGrossSales.GetOrdinal("GrossSales"))) {
					grossSales = (double)(decimal)readerGrossSales["GrossSales"];
				}
			} finally {
				// The reader is disposed in finally, so it is closed even if reading the row
				// throws.
				if (readerGrossSales != null) readerGrossSales.Dispose();
			}

			i1065.line_22_3 = i1065.line5_3 + i1065.line6_3 + i1065.line11_3 + grossSales;
			
			// start of k1's
			K1s = new ArrayList();
			// K1s are added in the order the Members hashtable enumerates its keys.
			foreach(int memId in Members.Keys) {

				DistMember dm = (DistMember)Members[memId];
				CK1_WI ussK1 = new CK1_WI();

				// calculate percent
				double tstart = totalStartUnits;
				double tend = totalEndUnits;
				if (tend<0.003) {
					tend = 0d;
				}
				double tstartanc = totalStartUnitsPlusAnnounced;
				double tendanc = totalEndUnitsPlusAnnounced;
				if (tendanc<0.003) {
					tendanc = 0d;
				}

				// Percentages run on a 0 to 100 scale, e.g. 25 units out of 200 gives 12.5; a zero
				// total gives 0.
				double percentBegin = tstart != 0 ? 100 * dm.StartUnits / tstart : 0;
				double percentEnd = tend != 0 ?			 100 * dm.EndUnits / tend : 0;
				double percentBeginAnc = tstartanc != 0 ? 100 * dm.StartUnitsPlusAnnounced / tstartanc : 0;
				double percentEndAnc = tendanc != 0 ?		 100 * dm.EndUnitsPlusAnnounced / tendanc : 0;

				ussK1.name = dm.FirstName + " " + dm.LastName;

				ussK1.ssn = dm.SSN;
				// The ssnmembers fallback is used only when the member's SSN is an empty string.
				if (ussK1.ssn == "" && ssnmembers.ContainsKey(memId))
					ussK1.ssn = (string)ssnmembers[memId];

				// Street1 and Street2 are joined with a space, which leaves a trailing space when
				// Street2 is empty.
				ussK1.address = dm.Street1 + " " + dm.Street2;
				ussK1.state = dm.State;
				ussK1.city = dm.City;
				ussK1.zip = dm.Zip;
		
				ussK1.club_ein = i1065.club_ein;
				ussK1.club_name = i1065.club_name;
				ussK1.club_address = i1065.club_address;		
				ussK1.club_city = i1065.club_city;
				ussK1.club_state = i1065.club_state;
				ussK1.club_zip = i1065.club_zip;

				// A partner is limited only when partner_status has an entry for the member that
				// equals the string "2"; every other partner is general.
				ussK1.c_limited = partner_status.ContainsKey(memId) && partner_status[memId].Equals("2");
				ussK1.c_general =	!ussK1.c_limited;

				// Boxes 1 and 2 both use the plain unit percentage; box 3 uses units plus
				// announced units.
				ussK1.d1_1 = percentBegin;
				ussK1.d1_2 = percentBegin;
				ussK1.d1_3 = percentBeginAnc;
				
				ussK1.d2_1 = percentEnd;
				ussK1.d2_2 = percentEnd;
				ussK1.d2_3 = percentEndAnc;

				// An entry in partner_state overrides the member's address state.
				ussK1.res_state =
					partner_state.ContainsKey(memId)
					? partner_state[memId].ToString()
					: dm.State;
		
				// A member's K-1 is final when the whole return is final or when that member has
				// withdrawn.
				ussK1.c_final = Final || dm.Withdrawn;
				ussK1.c_amended = Amended;

				// A partner not resident in WI is flagged for apportionment with a percentage of
				// "0".
				if (!ussK1.res_state.ToLower().Equals("wi")) {
					ussK1.c_apportionment = true;
					ussK1.app_percentage = "0";
				}

				// allocation totals for this partner
				double totalInterestAlloc = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
				double totalDividendAlloc = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + GetMemberAllocation( memId, TAccount.DIST_MMDIVIDEND );
				double totalQdividendAlloc = GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);
				double totalSTCGAlloc = GetMemberAllocation( memId, TAccount.DIST_US_STCG );
				double totalSTCGPost55Alloc  = GetMemberAllocation( memId, TAccount.DIST_US_STCG_POST_55 );
				double totalLTCGAlloc = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
				double totalLTCGPost55Alloc  = GetMemberAllocation( memId, TAccount.DIST_US_LTCG_POST_55 );
				double total5YCGAlloc = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
				double totalMiscIncomeAlloc = GetMemberAllocation(memId, TAccount.DIST_INCOME);
				double totalCharityAlloc = -GetMemberAllocation(memId, TAccount.DIST_CHARITY);
				double totalAllocatedExpAlloc = -GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
				double totalForeignTaxAlloc = TotalForTax * percentEnd / 100;
				double totalForeignTaxAllocPaid = -GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
				double totalTaxFreeInterestAlloc = GetMemberAllocation( memId, TAccount.DIST_TAX_FREE_INTEREST );
				double totalUnAllocatedExpAlloc = GetMemberAllocation( memId, TAccount.DIST_EXPENSE_NODEDUCT );


				ussK1.line5 = totalInterestAlloc; 
				// The return's Wisconsin interest is shared in proportion to the member's tax-free
				// interest, e.g. 30 with 10 of 50 gives 6; a zero total gives 0.
				ussK1.line5_2 = totalTaxFreeInterest == 0 ? 0
					: i1065.line5_2 * (totalTaxFreeInterestAlloc / totalTaxFreeInterest);
				ussK1.line5_3 = ussK1.line5 + ussK1.line5_2;

				// Column 4 is blank for WI residents and "0" for everyone else.
				ussK1.line5_4 = ussK1.line6_4 = ussK1.line8_4 = ussK1.line9_4 = ussK1.line11_4 =
					ussK1.line13a_4 = ussK1.line13b_4 = ussK1.line13c_4 = ussK1.line16a_4 = ussK1.line16b_4 = ussK1.line16c_4 =
					ussK1.res_state.ToLower().Equals("wi") ? "" : "0";

				ussK1.line6 = ussK1.line6_3 = totalDividendAlloc;
				ussK1.line8 = ussK1.line8_3 = totalSTCGAlloc;
				ussK1.line9 = ussK1.line9_3 = totalLTCGAlloc + total5YCGAlloc;
				// ToString("0") rounds to a whole number, so the label appears only when the
				// amount rounds away from zero. For example, 0.4 gets no label, yet the amount is
				// still stored below.
				if (totalMiscIncomeAlloc.ToString("0") != "0") {
					ussK1.line11_text = "Other portfolio income (loss)";
				}
				ussK1.line11 = ussK1.line11_3 = totalMiscIncomeAlloc;
         
				// Example: total charity 200 and member share 50 give 0.25. With
				// TotalCashContributions 120, cash is 30 and stock is 50 - 30 = 20, both rounded
				// to cents.
				double percentCharity = totalCharity != 0 ? totalCharityAlloc / totalCharity : 0;
				double cash_contrib = Math.Round(percentCharity * TotalCashContributions, 2);
				double stock_contrib = Math.Round(totalCharityAlloc - cash_contrib, 2);

				if (cash_contrib.ToString("0") != "0") {
					ussK1.line13a_text = "Cash Contributions (50%)";
					ussK1.line13a_3 = ussK1.line13a = cash_contrib;
				}

				if (stock_contrib.ToString("0") != "0") {
					ussK1.line13b_text = "Capital gain property to a 50% org.";
					ussK1.line13b_3 = ussK1.line13b = stock_contrib;
				}

				if (totalAllocatedExpAlloc.ToString("0") != "0") {
					ussK1.line13c_text = "Deductions portfolio (2% floor)";
					ussK1.line13c_3 = ussK1.line13c = totalAllocatedExpAlloc;
				}

				if (totalForeignTaxAlloc.ToString("0") != "0") {
					ussK1.line16a_text = "Passive category";
					ussK1.line16a_3 = ussK1.line16a = totalForeignTaxAlloc;
				}

				if (totalForeignTaxAllocPaid.ToString("0") != "0") {
					ussK1.line16b_text = "Total foreign taxes paid";
					ussK1.line16b_3 = ussK1.line16b = totalForeignTaxAllocPaid;
				}


				ussK1.line18a = totalTaxFreeInterestAlloc;
				ussK1.line18a_2 = -ussK1.line5_2;
				ussK1.line18a_3 = ussK1.line18a + ussK1.line18a_2;
				ussK1.line18c_3 = ussK1.line18c = totalUnAllocatedExpAlloc;
			
				// Withdrawal amounts are always stored; only the labels depend on a nonzero
				// rounded value.
				if (dm.CashWithdrawn.ToString("0") != "0") {
					ussK1.line19a_text = "Cash and marketable securities";
				}
				ussK1.line19a_3 = ussK1.line19a = dm.CashWithdrawn;
				if (dm.StockWithdrawn.ToString("0") != "0") {
					ussK1.line19b_text = "Other property";
				}
				ussK1.line19b_3 = ussK1.line19b = dm.StockWithdrawn;
			
				// US interest is shared by the member's fraction of total interest; line20_2
				// negates it, so line20_3 always comes to 0.
				ussK1.line20 =
					totalInterest == 0
					? 0
					: i1065.att_col1 * (totalInterestAlloc / totalInterest);
				ussK1.line20_2 = -ussK1.line20;
				ussK1.line20_3 = ussK1.line20 + ussK1.line20_2;

				if (ussK1.line20 != 0) {
					ussK1.line20_text = "US Gov. interest";
				}

				// Gross sales are apportioned by the end-of-period percentage, unlike the other
				// amounts, which come from per-member allocations.
				ussK1.line21 = ussK1.line5_3 + ussK1.line6_3 + ussK1.line11_3 + (grossSales * percentEnd / 100);

				ussK1.memId = memId;
				K1s.Add(ussK1);
			}

			// Update number of nonres partners
			i1065.num_partners = K1s.Count;
			i1065.num_nonres_partners = 0;
			foreach(CK1_WI k1 in K1s) {
				if (!k1.res_state.ToLower().Equals("wi")) {
					i1065.num_nonres_partners++;
				}
			}

		}

		// Generate a K1 from database
		public CK1_WI getK1_WI(int MemberID) {
	
			// If no row matches, the empty CK1_WI is returned with its default values and memId
			// unset.
			CK1_WI k1 = new CK1_WI();

			// Only the first row for the club and member is read.
			IDbCommand cmd = club.DB.Cmd("select *" +
				"   from " + club.DB.Prefix + "ICA_TAX10_WI_K1" +
				"   where twi2_club =      @club and twi2_member=@member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			using(IDataReader reader = cmd.ExecuteReader()) {
				if(reader.Read())
				{
					k1.memId = MemberID;
					// Each column is cast directly, so any NULL in the row makes its cast throw.
					k1.club_ein = (string)reader["twi2_club_ein"];
					k1.club_name = (string)reader["twi2_club_name"];
					k1.club_address = (string)reader["twi2_club_address"];
					k1.club_city = (string)reader["twi2_club_city"];
					k1.club_state = (string)reader["twi2_club_state"];
					k1.club_zip = (string)reader["twi2_club_zip"];
					k1.ssn = (string)reader["twi2_ssn"];
					k1.name = (string)reader["twi2_name"];
					k1.address = (string)reader["twi2_address"];
					k1.city = (string)reader["twi2_city"];
					k1.state = (string)reader["twi2_state"];
					k1.zip = (string)reader["twi2_zip"];
					k1.irs_center = (string)reader["twi2_irs_center"];
					k1.c_general = (bool)reader["twi2_c_general"];
					k1.c_limited = (bool)reader["twi2_c_limited"];
					k1.c_domestic = (bool)reader["twi2_c_domestic"];
					k1.partner_type = (string)reader["twi2_partner_type"];
					// Numeric columns come back as decimal and are converted to double.
					k1.d1_1 = (double)(decimal)reader["twi2_d1_1"];
					k1.d1_2 = (double)(decimal)reader["twi2_d1_2"];
					k1.d1_3 = (double)(decimal)reader["twi2_d1_3"];
					k1.d2_1 = (double)(decimal)reader["twi2_d2_1"];
					k1.d2_2 = (double)(decimal)reader["twi2_d2_2"];
					k1.d2_3 = (double)(decimal)reader["twi2_d2_3"];
					k1.res_state = (string)reader["twi2_res_state"];
					k1.c_apportionment = (bool)reader["twi2_c_apportionment"];
					k1.app_percentage = (string)reader["twi2_app_percentage"];
					k1.c_final = (bool)reader["twi2_c_final"];
					k1.c_amended = (bool)reader["twi2_c_amended"];
					k1.line5 = (double)(decimal)reader["twi2_line5"];
					k1.line5_2 = (double)(decimal)reader["twi2_line5_2"];
					k1.line5_3 = (double)(decimal)reader["twi2_line5_3"];
					// Column-4 fields are stored as text, matching the ""/"0" strings set by
					// CalculateReportWI.
					k1.line5_4 = (string)reader["twi2_line5_4"];
					k1.line6 = (double)(decimal)reader["twi2_line6"];
					k1.line6_3 = (double)(decimal)reader["twi2_line6_3"];
					k1.line6_4 = (string)reader["twi2_line6_4"];
					k1.line8 = (double)(decimal)reader["twi2_line8"];
					k1.line8_3 = (double)(decimal)reader["twi2_line8_3"];
					k1.line8_4 = (string)reader["twi2_line8_4"];
					k1.line9 = (double)(decimal)reader["twi2_line9"];
					k1.line9_3 = (double)(decimal)reader["twi2_line9_3"];
					k1.line9_4 = (string)reader["twi2_line9_4"];
					k1.line11_text = (string)reader["twi2_line11_text"];
					k1.line11 = (double)(decimal)reader["twi2_line11"];
					k1.line11_3 = (double)(decimal)reader["twi2_line11_3"];
					k1.line11_4 = (string)reader["twi2_line11_4"];
					k1.line13a_text = (string)reader["twi2_line13a_text"];
					k1.line13a = (double)(decimal)reader["twi2_line13a"];
					k1.line13a_3 = (double)(decimal)reader["twi2_line13a_3"];
					k1.line13a_4 = (string)reader["twi2_line13a_4"];
					k1.line13b_text = (string)reader["twi2_line13b_text"];
					k1.line13b = (double)(decimal)reader["twi2_line13b"];
					k1.line13b_3 = (double)(decimal)reader["twi2_line13b_3"];
					k1.line13b_4 = (string)reader["twi2_line13b_4"];
					k1.line13c_text = (string)reader["twi2_line13c_text"];
					k1.line13c = (double)(decimal)reader["twi2_line13c"];
					k1.line13c_3 = (double)(decimal)reader["twi2_line13c_3"];
					k1.line13c_4 = (string)reader["twi2_line13c_4"];
					k1.line16a_text = (string)reader["twi2_line16a_text"];
					k1.line16a = (double)(decimal)reader["twi2_line16a"];
					k1.line16a_3 = (double)(decimal)reader["twi2_line16a_3"];
					k1.line16a_4 = (string)reader["twi2_line16a_4"];
					k1.line16b_text = (string)reader["twi2_line16b_text"];
					k1.line16b = (double)(decimal)reader["twi2_line16b"];
					k1.line16b_3 = (double)(decimal)reader["twi2_line16b_3"];
					k1.line16b_4 = (string)reader["twi2_line16b_4"];
					k1.line16c_text = (string)reader["twi2_line16c_text"];
					k1.line16c = (double)(decimal)reader["twi2_line16c"];
					k1.line16c_3 = (double)(decimal)reader["twi2_line16c_3"];
					k1.line16c_4 = (string)reader["twi2_line16c_4"];
					k1.line18a = (double)(decimal)reader["twi2_line18a"];
					k1.line18a_2 = (double)(decimal)reader["twi2_line18a_2"];
					k1.line18a_3 = (double)(decimal)reader["twi2_line18a_3"];
					k1.line18b = (double)(decimal)reader["twi2_line18b"];
					k1.line18b_2 = (double)(decimal)reader["twi2_line18b_2"];
					k1.line18b_3 = (double)(decimal)reader["twi2_line18b_3"];
					k1.line18c = (double)(decimal)reader["twi2_line18c"];
					k1.line18c_2 = (double)(decimal)reader["twi2_line18c_2"];
					k1.line18c_3 = (double)(decimal)reader["twi2_line18c_3"];
					k1.line19a_text = (string)reader["twi2_line19a_text"];
					k1.line19a = (double)(decimal)reader["twi2_line19a"];
					k1.line19a_2 = (double)(decimal)reader["twi2_line19a_2"];
					k1.line19a_3 = (double)(decimal)reader["twi2_line19a_3"];
					k1.line19b_text = (string)reader["twi2_line19b_text"];
					k1.line19b = (double)(decimal)reader["twi2_line19b"];
					k1.line19b_2 = (double)(decimal)reader["twi2_line19b_2"];
					k1.line19b_3 = (double)(decimal)reader["twi2_line19b_3"];
					k1.line20_text = (string)reader["twi2_line20_text"];
					k1.line20 = (double)(decimal)reader["twi2_line20"];
					k1.line20_2 = (double)(decimal)reader["twi2_line20_2"];
					k1.line20_3 = (double)(decimal)reader["twi2_line20_3"];
					k1.line21 = (double)(decimal)reader["twi2_line21"];
				}
			}

			return k1;
		}
	}
}
