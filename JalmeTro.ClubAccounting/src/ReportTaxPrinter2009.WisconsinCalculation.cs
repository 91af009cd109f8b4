/*
 * Builds the WI partnership return and one partner schedule per member for a club's tax year, and
 * reads a stored partner schedule back from the database. CalculateReportWI calls Load first, then
 * reads distribution totals by category to fill the club-level C1065WI. It sums the sale basis
 * from the security ledger and loops over Members to build a CK1_WI for each, with ownership
 * percentages and allocated amounts. In most line groups the plain field is the federal amount,
 * the _2 field is a WI adjustment and the _3 field is their sum. getK1_WI loads one saved row per
 * club and member into a CK1_WI.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009 : Report
	{
		/// <summary>
		/// Both results are out parameters. i1065 is filled first because every K1 copies its club
		/// fields and scales its WI interest from it. InterestUS and InterestWI are parsed with
		/// Double.TryParse, so an empty or non-numeric string becomes 0 rather than throwing.
		/// </summary>
		public void CalculateReportWI(string ClubName, string EIN, string Street, string City,string State, string Zip, DateTime ClubStartDate, int PartnershipType,bool Amended,bool Final, string InterestUS, string InterestWI, string ContactName, string ContactPhone, string ContactFax, Hashtable ssnmembers,Hashtable partner_status, Hashtable partner_state, out C1065WI i1065, out ArrayList K1s)
		{
			C1065 i1065US = new JalmeTro.ClubAccounting.ReportTaxPrinter2009.C1065();
			CSchedD schedd = new JalmeTro.ClubAccounting.ReportTaxPrinter2009.CSchedD();
			// Load runs before any distribution totals are read below.
			Load(i1065US, schedd);

			double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double qualDividends = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double stCapGain = GetDistributionTotal(TAccount.DIST_US_STCG);
			double stLongGain = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double stCapGainPost55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double stLongGainPost55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double stLongGain5Y = GetDistributionTotal(TAccount.DIST_US_5YCG);
			// Charity, expense and foreign tax totals are negated so they are carried as positive
			// amounts.
			double charity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double income = GetDistributionTotal(TAccount.DIST_INCOME);
			double expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double ForeignTax = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double taxFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double expensesNoDeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			// Taxable is the distributed total less nondeductible expenses and tax-free interest.
			double Taxable = totalDistributed - expensesNoDeduct - taxFreeInterest; 

			double GrossSales;

			i1065 = new ReportTaxPrinter2009.C1065WI();
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.club_ein = EIN;
			i1065.club_business_code = "525990";
			i1065.club_formation_state = "WI";
			i1065.club_formation_year = ClubStartDate.Year.ToString();
			i1065.contact_person = ContactName;
			i1065.contact_phone = ContactPhone;
			i1065.contact_fax = ContactFax;
			// PartnershipType maps 1 to partnership, 2 to LP, 3 to LLC, 4 to LLP and 5 to other.
			// Any other value leaves every box unchecked.
			i1065.c1_partnership = PartnershipType == 1;
			i1065.c2_llp = PartnershipType == 4;
			i1065.c3_lp = PartnershipType == 2;
			i1065.c4_llc = PartnershipType == 3;
			i1065.c5_other = PartnershipType == 5;
			i1065.c_amended = Amended;
			i1065.c_final = Final;
			i1065.line5 = GetDistributionTotal(TAccount.DIST_INTEREST);
			// A failed parse leaves line5_2 at 0, so line5_3 then equals the federal interest.
			Double.TryParse(InterestWI,out i1065.line5_2);
			i1065.line5_3 = i1065.line5 + i1065.line5_2;
			// Lines with no WI adjustment copy the same amount into both the federal and the _3
			// columns.
			i1065.line6_3 = i1065.line6 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			i1065.line8 = i1065.line8_3 = GetDistributionTotal(TAccount.DIST_US_STCG);
			i1065.line9 = i1065.line9_3 = GetDistributionTotal(TAccount.DIST_US_LTCG) + GetDistributionTotal(TAccount.DIST_US_5YCG);
			i1065.line11 = i1065.line11_3 = GetDistributionTotal(TAccount.DIST_INCOME);
			i1065.line13a = i1065.line13a_3 = -GetDistributionTotal(TAccount.DIST_CHARITY);
			i1065.line13d = i1065.line13d_3 = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			i1065.line16d = i1065.line16d_3 = TotalForTax;
			i1065.line16l = i1065.line16l_3 = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			// The paid box is checked only when foreign tax is nonzero.
			if(i1065.line16l!=0)
			{
				i1065.c_paid = true;
			}
			i1065.line_18a = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			// The WI interest addition is subtracted back out of tax-free interest. For example,
			// 400 tax-free with 150 added gives a line_18a_3 of 250.
			i1065.line_18a_2 = -i1065.line5_2;
			i1065.line_18a_3 = i1065.line_18a + i1065.line_18a_2;
			i1065.line_18c = i1065.line_18c_3 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			i1065.line_19a = i1065.line_19a_3 =  TotalCashWithdrawn;
			i1065.line_19b =  i1065.line_19b_3 = TotalStockWithdrawn;
			i1065.line_20a = i1065.line5 + i1065.line6 + i1065.line11;
			i1065.line_20a_2 = i1065.line5_2;
			i1065.line_20a_3 = i1065.line_20a + i1065.line_20a_2;
			i1065.line_20b = i1065.line_20b_3 = i1065.line13d;
			Double.TryParse(InterestUS,out i1065.att_col1);
			i1065.att_col2 =  -i1065.att_col1;
			i1065.att_col3 = 0;
			// Example: interest 100, dividends 50, STCG 20, LTCG 30, income 0, charity 10,
			// expenses 5 and att_col1 15 give 100+50+20+30+0-10-5-15 = 170. The _3 total differs
			// only by the WI interest in line5_3.
			i1065.line_21 = i1065.line5 + i1065.line6 + i1065.line8 + i1065.line9 + i1065.line11 - i1065.line13a - i1065.line13d + i1065.att_col2;
			i1065.line_21_3 = i1065.line5_3 + i1065.line6_3 + i1065.line8_3 + i1065.line9_3 + i1065.line11_3 - i1065.line13a_3 - i1065.line13d_3 + i1065.att_col2;


			// GrossSales stays 0 when no ledger rows match or the SUM comes back NULL.
			GrossSales = 0;
			// Sums sale basis over ledger rows dated on or after StartDate and before EndDate,
			// joined to their transaction by id and club. Withdrawal transaction types are left
			// out of the sum.
			IDbCommand c = club.DB.Cmd(" SELECT sum(csl_sale_basis) AS GrossSales " + 
			" FROM  "+club.DB.Prefix+"ICA_SECURITY_LEDGER SL "+
			"inner join "+club.DB.Prefix+"ICA_TRANSACTION T "+
			"on T.ctx_id=SL.csl_transaction and T.ctx_club=SL.csl_club "+
			" WHERE (csl_club=@club) "+
			"and (csl_date>=@start_date) "+
			"and (csl_date<@end_date) "+
			"and (ctx_type not in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+","+TAccount.WITHDRAWAL_VALUE+"))");
			club.DB.Param(c, "@club", club.ID);
			club.DB.Param(c, "@start_date", StartDate);
			club.DB.Param(c, "@end_date", EndDate);
			IDataReader r = c.ExecuteReader();
			try
			{

				// Only the single aggregate row is read.
				if (r.Read())
				{
					if (!r.IsDBNull(r.GetOrdinal("GrossSales")))
						GrossSales = Convert.ToDouble(r["GrossSales"]);
				}

			}
			finally
			{
				if (r != null) r.Dispose();
			}
			// Gross income adds the _3 interest, dividends and other income to the ledger sale
			// basis.
			i1065.line_22_3 = i1065.line5_3 + i1065.line6_3 + i1065.line11_3 + GrossSales;
			K1s = new ArrayList();
			// Each entry of Members yields exactly one K1, in key order. The key is also used to
			// look up the SSN, status and state tables.
			foreach (int key in Members.Keys)
			{
				DistMember dm = (DistMember) Members[key];
				CK1_WI K1 = new CK1_WI();
				// These are club-wide unit totals and are the same on every pass. End totals below
				// 0.003 are zeroed, which makes the end percentages 0.
				double MemUS = totalStartUnits;
				double MemUE = totalEndUnits;

				// change to zero for rounding
				if (MemUE < 0.003)
					MemUE = 0;

				double MemWS = totalStartUnitsPlusAnnounced;
				double MemWE = totalEndUnitsPlusAnnounced;

				// change to zero for rounding
				if (MemWE < 0.003)
					MemWE = 0;

				// Percentages run on a 0 to 100 scale. A member holding 25 of 200 start units gets
				// 12.5, and a zero total gives 0 instead of dividing.
				double pUS = (MemUS != 0) ? 100.0 * dm.StartUnits / MemUS : 0;
				double pUE = (MemUE != 0) ? 100.0 * dm.EndUnits / MemUE : 0;
				double pWS = (MemWS != 0) ? 100.0 * dm.StartUnitsPlusAnnounced / MemWS : 0;
				double pWE = (MemWE != 0) ? 100.0 * dm.EndUnitsPlusAnnounced / MemWE : 0;

				K1.name = dm.FirstName + " " + dm.LastName;
				
				K1.ssn = dm.SSN;
				// The fallback SSN is used only when the member's SSN is exactly the empty string.
				if(K1.ssn == "" && ssnmembers.ContainsKey(key))
				{
					K1.ssn = (string)ssnmembers[key];
				}
				K1.address = dm.Street1 + " " + dm.Street2;
				K1.state = dm.State;
				K1.city = dm.City;
				K1.zip = dm.Zip;
				K1.club_ein = i1065.club_ein;
				K1.club_name = i1065.club_name;
				K1.club_address = i1065.club_address;
				K1.club_city = i1065.club_city;
				K1.club_state = i1065.club_state;
				K1.club_zip = i1065.club_zip;
				// A partner is limited only when the partner_status entry equals the string "2".
				// Members without an entry, or with any other value, are general.
				K1.c_limited = (partner_status.ContainsKey(key) && partner_status[key].Equals("2"));
				K1.c_general = !K1.c_limited; 
				K1.d1_1 = pUS;
				K1.d1_2 = pUS;
				K1.d1_3 = pWS;
				K1.d2_1 = pUE;
				K1.d2_2 = pUE;
				K1.d2_3 = pWE;
				// The residence state from partner_state overrides the member's mailing state.
				K1.res_state = partner_state.ContainsKey(key)?partner_state[key].ToString():dm.State;
				K1.c_final = Final || dm.Withdrawn;
				K1.c_amended = Amended;

				
				//change to 0 when not wi
				if(!K1.res_state.ToLower().Equals("wi"))
				{
					K1.c_apportionment = true;
					K1.app_percentage = "0";
				}



				double intMem = GetMemberAllocation(key, TAccount.DIST_INTEREST);
				double divMem = GetMemberAllocation(key, TAccount.DIST_DIVIDEND) + GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
				double divQMem = GetMemberAllocation(key, TAccount.DIST_QDIVIDEND);
				double gMem = GetMemberAllocation(key, TAccount.DIST_US_STCG);
				double gCSMem = GetMemberAllocation(key, TAccount.DIST_US_STCG_POST_55);
				double gLMem = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
				double gLSMem = GetMemberAllocation(key, TAccount.DIST_US_LTCG_POST_55);
				double gL5YMem = GetMemberAllocation(key, TAccount.DIST_US_5YCG);
				double grossMem = GetMemberAllocation(key, TAccount.DIST_INCOME);
				double charMem = -GetMemberAllocation(key, TAccount.DIST_CHARITY);
				double expenseMem = -GetMemberAllocation(key, TAccount.DIST_EXPENSE);
				// This is the member's end-percentage share of TotalForTax. For example, 80 at
				// 12.5 percent gives 10, which goes to line16a.
				double expensePer = TotalForTax * pUE / 100;
				double foreignTaxMem = -GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);
				double taxFreeIntMem = GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);
				double expensesNoDeductMem = GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);
				K1.line5 = intMem;
				// The club's WI interest addition is allocated by the member's share of tax-free
				// interest. For example, 150 with the member holding 100 of 400 gives 37.5, and
				// zero club tax-free interest gives 0.
				K1.line5_2 = (taxFreeInterest != 0) ? i1065.line5_2 * (taxFreeIntMem / taxFreeInterest) : 0;
				K1.line5_3 = K1.line5 + K1.line5_2;

				/*WI doesn't have these lines*/
				K1.line5_4 = K1.line6_4 = K1.line8_4 = K1.line9_4 = K1.line11_4 = K1.line13a_4 = K1.line13b_4 = K1.line13c_4 = K1.line16a_4 = K1.line16b_4 = K1.line16c_4 = (K1.res_state.ToLower().Equals("wi"))?"":"0";

				K1.line6_3 = K1.line6 = divMem;
				K1.line8 = K1.line8_3 = gMem;
				K1.line9 = K1.line9_3 = gLMem + gL5YMem;
				// ToString("0") rounds to a whole number, so a label is set only when the amount
				// rounds to nonzero. For example, 0.4 gets no label.
				if (grossMem.ToString("0") != "0") K1.line11_text = "Other portfolio income (loss)";
				K1.line11 = K1.line11_3 = grossMem;
				// Charity is split by the member's share of club charity. With club charity 200,
				// member 50 and TotalCashContributions 120, perCont = 0.25*120 = 30 and perGift =
				// 50-30 = 20, both rounded to cents.
				double perChar = (charity != 0) ? charMem / charity : 0;
				double perCont = System.Math.Round(perChar * TotalCashContributions, 2);
				double perGift = System.Math.Round(charMem - perCont, 2);
				if (perCont.ToString("0") != "0")
				{
					K1.line13a_text = "Cash Contributions (50%)";
					K1.line13a_3 = K1.line13a = perCont;
				}
				if (perGift.ToString("0") != "0")
				{
					K1.line13b_text = "Capital gain property to a 50% org.";
					K1.line13b_3 = K1.line13b = perGift;
				}
				if (expenseMem.ToString("0") != "0")
				{
					K1.line13c_text = "Deductions portfolio (2% floor)";
					K1.line13c_3 = K1.line13c = expenseMem;
				}
				if (expensePer.ToString("0") != "0")
				{
					K1.line16a_text = "Passive category";
					K1.line16a_3 = K1.line16a = expensePer;
				}
				if (foreignTaxMem.ToString("0") != "0")
				{
					K1.line16b_text = "Total foreign taxes paid";
					K1.line16b_3 = K1.line16b = foreignTaxMem;
				}
				K1.line18a = taxFreeIntMem;
				K1.line18a_2 = -K1.line5_2;
				K1.line18a_3 = K1.line18a + K1.line18a_2;
				K1.line18c_3 = K1.line18c = expensesNoDeductMem;
				if (dm.CashWithdrawn.ToString("0") != "0") K1.line19a_text = "Cash and marketable securities";
				K1.line19a_3 = K1.line19a = dm.CashWithdrawn;
				if (dm.StockWithdrawn.ToString("0") != "0") K1.line19b_text = "Other property";
				K1.line19b_3 = K1.line19b = dm.StockWithdrawn;
				// The InterestUS amount is allocated by the member's share of club interest, with
				// 0 when club interest is 0. Because line20_2 is its negation, line20_3 always
				// comes out 0 for a finite amount.
				K1.line20 = (interest != 0) ? i1065.att_col1 * (intMem / interest) : 0;
				K1.line20_2 = -K1.line20;
				K1.line20_3 = K1.line20 + K1.line20_2;
				if (K1.line20 != 0) K1.line20_text = "US Gov. interest";
				K1.line21 = K1.line5_3 + K1.line6_3 + K1.line11_3 + GrossSales * pUE / 100;
				K1.memId = key;

				K1s.Add(K1);
			} 

			// The non-resident count uses the same case-insensitive "wi" test as the loop above.
			i1065.num_partners = K1s.Count;
			i1065.num_nonres_partners = 0;
			foreach(CK1_WI k1 in K1s)
			{
				if(!k1.res_state.ToLower().Equals("wi"))
				{
					i1065.num_nonres_partners++;
				}
			}
		}

		public CK1_WI getK1_WI(int MemberID)
		{
			CK1_WI K1 = new CK1_WI();

			// Club and member are bound as parameters, and only the table prefix is concatenated
			// into the text.
			IDbCommand c = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX09_WI_K1   where twi2_club =      @club and twi2_member=@member");
			club.DB.Param(c, "@club", club.ID);
			club.DB.Param(c, "@member", MemberID);
			// The using block disposes the reader even when a cast throws partway through the row.
			using (IDataReader r = c.ExecuteReader())
			{
				if (r.Read())
				{
					K1.memId = MemberID;
					K1.club_ein = (string)r["twi2_club_ein"];
					K1.club_name = (string)r["twi2_club_name"];
					K1.club_address = (string)r["twi2_club_address"];
					K1.club_city = (string)r["twi2_club_city"];
					K1.club_state = (string)r["twi2_club_state"];
					K1.club_zip = (string)r["twi2_club_zip"];
					K1.ssn = (string)r["twi2_ssn"];
					K1.name = (string)r["twi2_name"];
					K1.address = (string)r["twi2_address"];
					K1.city = (string)r["twi2_city"];
					K1.state = (string)r["twi2_state"];
					K1.zip = (string)r["twi2_zip"];
					K1.irs_center = (string)r["twi2_irs_center"];
					K1.c_general = (bool)r["twi2_c_general"];
					K1.c_limited = (bool)r["twi2_c_limited"];
					K1.c_domestic = (bool)r["twi2_c_domestic"];
					K1.partner_type = (string)r["twi2_partner_type"];
					K1.d1_1 = Convert.ToDouble(r["twi2_d1_1"]);
					K1.d1_2 = Convert.ToDouble(r["twi2_d1_2"]);
					K1.d1_3 = Convert.ToDouble(r["twi2_d1_3"]);
					K1.d2_1 = Convert.ToDouble(r["twi2_d2_1"]);
					K1.d2_2 = Convert.ToDouble(r["twi2_d2_2"]);
					K1.d2_3 = Convert.ToDouble(r["twi2_d2_3"]);
					K1.res_state = (string)r["twi2_res_state"];
					K1.c_apportionment = (bool)r["twi2_c_apportionment"];
					K1.app_percentage = (string)r["twi2_app_percentage"];
					K1.c_final = (bool)r["twi2_c_final"];
					K1.c_amended = (bool)r["twi2_c_amended"];
					K1.line5 = Convert.ToDouble(r["twi2_line5"]);
					K1.line5_2 = Convert.ToDouble(r["twi2_line5_2"]);
					K1.line5_3 = Convert.ToDouble(r["twi2_line5_3"]);
					K1.line5_4 = (string)r["twi2_line5_4"];
					K1.line6 = Convert.ToDouble(r["twi2_line6"]);
					K1.line6_3 = Convert.ToDouble(r["twi2_line6_3"]);
					K1.line6_4 = (string)r["twi2_line6_4"];
					K1.line8 = Convert.ToDouble(r["twi2_line8"]);
					K1.line8_3 = Convert.ToDouble(r["twi2_line8_3"]);
					K1.line8_4 = (string)r["twi2_line8_4"];
					K1.line9 = Convert.ToDouble(r["twi2_line9"]);
					K1.line9_3 = Convert.ToDouble(r["twi2_line9_3"]);
					K1.line9_4 = (string)r["twi2_line9_4"];
					K1.line11_text = (string)r["twi2_line11_text"];
					K1.line11 = Convert.ToDouble(r["twi2_line11"]);
					K1.line11_3 = Convert.ToDouble(r["twi2_line11_3"]);
					K1.line11_4 = (string)r["twi2_line11_4"];
					K1.line13a_text = (string)r["twi2_line13a_text"];
					K1.line13a = Convert.ToDouble(r["twi2_line13a"]);
					K1.line13a_3 = Convert.ToDouble(r["twi2_line13a_3"]);
					K1.line13a_4 = (string)r["twi2_line13a_4"];
					K1.line13b_text = (string)r["twi2_line13b_text"];
					K1.line13b = Convert.ToDouble(r["twi2_line13b"]);
					K1.line13b_3 = Convert.ToDouble(r["twi2_line13b_3"]);
					K1.line13b_4 = (string)r["twi2_line13b_4"];
					K1.line13c_text = (string)r["twi2_line13c_text"];
					K1.line13c = Convert.ToDouble(r["twi2_line13c"]);
					K1.line13c_3 = Convert.ToDouble(r["twi2_line13c_3"]);
					K1.line13c_4 = (string)r["twi2_line13c_4"];
					K1.line16a_text = (string)r["twi2_line16a_text"];
					K1.line16a = Convert.ToDouble(r["twi2_line16a"]);
					K1.line16a_3 = Convert.ToDouble(r["twi2_line16a_3"]);
					K1.line16a_4 = (string)r["twi2_line16a_4"];
					K1.line16b_text = (string)r["twi2_line16b_text"];
					K1.line16b = Convert.ToDouble(r["twi2_line16b"]);
					K1.line16b_3 = Convert.ToDouble(r["twi2_line16b_3"]);
					K1.line16b_4 = (string)r["twi2_line16b_4"];
					K1.line16c_text = (string)r["twi2_line16c_text"];
					K1.line16c = Convert.ToDouble(r["twi2_line16c"]);
					K1.line16c_3 = Convert.ToDouble(r["twi2_line16c_3"]);
					K1.line16c_4 = (string)r["twi2_line16c_4"];
					K1.line18a = Convert.ToDouble(r["twi2_line18a"]);
					K1.line18a_2 = Convert.ToDouble(r["twi2_line18a_2"]);
					K1.line18a_3 = Convert.ToDouble(r["twi2_line18a_3"]);
					K1.line18b = Convert.ToDouble(r["twi2_line18b"]);
					K1.line18b_2 = Convert.ToDouble(r["twi2_line18b_2"]);
					K1.line18b_3 = Convert.ToDouble(r["twi2_line18b_3"]);
					K1.line18c = Convert.ToDouble(r["twi2_line18c"]);
					K1.line18c_2 = Convert.ToDouble(r["twi2_line18c_2"]);
					K1.line18c_3 = Convert.ToDouble(r["twi2_line18c_3"]);
					K1.line19a_text = (string)r["twi2_line19a_text"];
					K1.line19a = Convert.ToDouble(r["twi2_line19a"]);
					K1.line19a_2 = Convert.ToDouble(r["twi2_line19a_2"]);
					K1.line19a_3 = Convert.ToDouble(r["twi2_line19a_3"]);
					K1.line19b_text = (string)r["twi2_line19b_text"];
					K1.line19b = Convert.ToDouble(r["twi2_line19b"]);
					K1.line19b_2 = Convert.ToDouble(r["twi2_line19b_2"]);
					K1.line19b_3 = Convert.ToDouble(r["twi2_line19b_3"]);
					K1.line20_text = (string)r["twi2_line20_text"];
					K1.line20 = Convert.ToDouble(r["twi2_line20"]);
					K1.line20_2 = Convert.ToDouble(r["twi2_line20_2"]);
					K1.line20_3 = Convert.ToDouble(r["twi2_line20_3"]);
					K1.line21 = Convert.ToDouble(r["twi2_line21"]);
				}
			}

			return K1;
		}
	}
}
