/*
 * Writes state partnership tax rows for a club and works out Wisconsin return figures from its
 * distribution totals. The Iowa helpers insert one return row and one row per member into prefixed
 * tables through parameterized commands, and find which members already have Iowa member rows. For
 * Wisconsin, the CalculateReportWI overload with out parameters reads club-wide distribution
 * totals and each member's allocations to fill one return object and a list of member forms. The
 * other overload calls it, then in one transaction deletes the club's earlier Wisconsin rows and
 * inserts the new ones. Rows are written and filtered by the club's ID.
 */
using System;
using System.Collections;
using JalmeTro.Util;
using JalmeTro.Data;

using System.Data;
using System.Data.SqlClient;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007 : Report
	{
		/// <summary>
		/// Stores one member's Iowa figures as a new row keyed by club ID and k1.memId. Nothing is
		/// deleted first, so calling it twice for the same member adds a second row. Each double is
		/// cast to decimal before binding, so NaN, infinity or a value outside decimal's range
		/// throws OverflowException and nothing is inserted.
		/// </summary>
		private void InsertK1_IA(C1065record_IA k1)	{
			int memId = k1.memId;
			
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_IA_K1 "+
				"( " +
				"	tia2_club     , " +
				"	tia2_member   , " +
				"   tia2_name     , " +
				"   tia2_address  , " +
				"   tia2_ssn      , " +
				"   tia2_percent  , " +
				"   tia2_col5     , " +
				"   tia2_col6     , " +
				"   tia2_col7     , " +
				"   tia2_line5    , " +
				"   tia2_line6    , " +
				"   tia2_line8    , " +
				"   tia2_line9    , " +
				"   tia2_line10   , " +
				"   tia2_line11   , " +
				"   tia2_line13   , " +
				"   tia2_line17   , " +
				"   tia2_line18   , " +
				"   tia2_line19   , " +
				"   tia2_resident " +
				") " +
				"values " +
				"( " +
				"	@club         , " +
				"	@member       , " +
				"   @name         , " +
				"   @address      , " +
				"   @ssn          , " +
				"   @percent      , " +
				"   @col5         , " +
				"   @col6         , " +
				"   @col7         , " +
				"   @line5        , " +
				"   @line6        , " +
				"   @line8        , " +
				"   @line9        , " +
				"   @line10       , " +
				"   @line11       , " +
				"   @line13       , " +
				"   @line17       , " +
				"   @line18       , " +
				"   @line19       , " +
				"   @resident     " +
				") "
				);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",memId);
			club.DB.Param(cmd,"@name    ",new StringFormat(100),k1.name);
			club.DB.Param(cmd,"@address ",new StringFormat(100),k1.address);
			club.DB.Param(cmd,"@ssn     ",new StringFormat(100),k1.ssn);
			club.DB.Param(cmd,"@percent ",new DecimalFormat(19,6),(decimal)k1.percent);
			club.DB.Param(cmd,"@col5    ",new DecimalFormat(19,6),(decimal)k1.col5);
			club.DB.Param(cmd,"@col6    ",new DecimalFormat(19,6),(decimal)k1.col6);
			club.DB.Param(cmd,"@col7    ",new DecimalFormat(19,6),(decimal)k1.col7);
			club.DB.Param(cmd,"@line5   ",new DecimalFormat(19,6),(decimal)k1.line5);
			club.DB.Param(cmd,"@line6   ",new DecimalFormat(19,6),(decimal)k1.line6);
			club.DB.Param(cmd,"@line8   ",new DecimalFormat(19,6),(decimal)k1.line8);
			club.DB.Param(cmd,"@line9   ",new DecimalFormat(19,6),(decimal)k1.line9);
			club.DB.Param(cmd,"@line10  ",new DecimalFormat(19,6),(decimal)k1.line10);
			club.DB.Param(cmd,"@line11  ",new DecimalFormat(19,6),(decimal)k1.line11);
			club.DB.Param(cmd,"@line13  ",new DecimalFormat(19,6),(decimal)k1.line13);
			club.DB.Param(cmd,"@line17  ",new DecimalFormat(19,6),(decimal)k1.line17);
			club.DB.Param(cmd,"@line18  ",new DecimalFormat(19,6),(decimal)k1.line18);
			club.DB.Param(cmd,"@line19  ",new DecimalFormat(19,6),(decimal)k1.line19);
			club.DB.Param(cmd,"@resident",k1.resident);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the club's Iowa return row and returns the identity value the database generated
		/// for it. It returns 0 when the identity query yields no row.
		/// </summary>
		private int Insert1065_IA(C1065IA i1065)	{
			int formId = 0;

			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_IA_1065 "+
				"(       "+
				"       tia1_club           ,       "+
				"       tia1_partnership    ,       "+
				"       tia1_llc            ,       "+
				"       tia1_club_name      ,       "+
				"       tia1_club_address   ,       "+
				"       tia1_club_city      ,       "+
				"       tia1_club_state     ,       "+
				"       tia1_club_zip       ,       "+
				"       tia1_club_ein       ,       "+
				"       tia1_date_started   ,       "+
				"       tia1_residents      ,       "+
				"       tia1_non_residents  ,       "+
				"       tia1_line1          ,       "+
				"       tia1_line2          ,       "+
				"       tia1_line4          ,       "+
				"       tia1_line5          ,       "+
				"       tia1_line7          ,       "+
				"       tia1_line8          ,       "+
				"       tia1_line9          ,       "+
				"       tia1_income_3y_ago  ,       "+
				"       tia1_income_2y_ago  ,       "+
				"       tia1_income_1y_ago  ,       "+
				"       tia1_col5_sum       ,       "+
				"       tia1_col6_sum       ,       "+
				"       tia1_col7_sum       "+
				") "+
				"values"+
				"( "+
				"      @club            ,       "+
				"      @partnership     ,       "+
				"      @llc             ,       "+
				"      @club_name       ,       "+
				"      @club_address    ,       "+
				"      @club_city       ,       "+
				"      @club_state      ,       "+
				"      @club_zip        ,       "+
				"      @club_ein        ,       "+
				"      @date_started    ,       "+
				"      @residents       ,       "+
				"      @non_residents   ,       "+
				"      @line1           ,       "+
				"      @line2           ,       "+
				"      @line4           ,       "+
				"      @line5           ,       "+
				"      @line7           ,       "+
				"      @line8           ,       "+
				"      @line9           ,       "+
				"      @income_3y_ago   ,       "+
				"      @income_2y_ago   ,       "+
				"      @income_1y_ago   ,       "+
				"      @col5_sum        ,       "+
				"      @col6_sum        ,       "+
				"      @col7_sum        "+
				")"
				);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@partnership",i1065.partnership);
			club.DB.Param(cmd,"@llc",i1065.llc);
			club.DB.Param(cmd,"@club_name",new StringFormat(100),i1065.club_name);
			club.DB.Param(cmd,"@club_address",new StringFormat(100),i1065.club_address);
			club.DB.Param(cmd,"@club_city",new StringFormat(100),i1065.club_city);
			club.DB.Param(cmd,"@club_state",new StringFormat(100),i1065.club_state);
			club.DB.Param(cmd,"@club_zip",new StringFormat(100),i1065.club_zip);
			club.DB.Param(cmd,"@club_ein",new StringFormat(100),i1065.club_ein);
			club.DB.Param(cmd,"@date_started",new StringFormat(100),i1065.date_started);
			club.DB.Param(cmd,"@residents",i1065.residents);
			club.DB.Param(cmd,"@non_residents",i1065.non_residents);
			club.DB.Param(cmd,"@line1",new DecimalFormat(19,6),(decimal)i1065.line1);
			club.DB.Param(cmd,"@line2",new DecimalFormat(19,6),(decimal)i1065.line2);
			club.DB.Param(cmd,"@line4",new DecimalFormat(19,6),(decimal)i1065.line4);
			club.DB.Param(cmd,"@line5",new DecimalFormat(19,6),(decimal)i1065.line5);
			club.DB.Param(cmd,"@line7",new DecimalFormat(19,6),(decimal)i1065.line7);
			club.DB.Param(cmd,"@line8",new DecimalFormat(19,6),(decimal)i1065.line8);
			club.DB.Param(cmd,"@line9",new DecimalFormat(19,6),(decimal)i1065.line9);
			club.DB.Param(cmd,"@income_3y_ago",new DecimalFormat(19,6),(decimal)i1065.income_3y_ago);
			club.DB.Param(cmd,"@income_2y_ago",new DecimalFormat(19,6),(decimal)i1065.income_2y_ago);
			club.DB.Param(cmd,"@income_1y_ago",new DecimalFormat(19,6),(decimal)i1065.income_1y_ago);
			club.DB.Param(cmd,"@col5_sum",new DecimalFormat(19,6),(decimal)i1065.col5_sum);
			club.DB.Param(cmd,"@col6_sum",new DecimalFormat(19,6),(decimal)i1065.col6_sum);
			club.DB.Param(cmd,"@col7_sum",new DecimalFormat(19,6),(decimal)i1065.col7_sum);
			cmd.ExecuteNonQuery();

			// @@IDENTITY is SQL Server's last identity value in the session. This select therefore
			// has to run on the same connection right after the insert, with no other insert in
			// between. The value is parsed from its string form because it does not come back as
			// an int.
			using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
				if (rdr.Read())
					formId = int.Parse(rdr[0].ToString());

			return formId;
		}


		/// <summary>
		/// Returns Member objects for the members that have Iowa rows for this club, in the order
		/// the rows come back. Each row is matched by ID against the club's full member list with a
		/// linear scan. A row whose ID isn't in that list is dropped, and a member with two rows
		/// appears twice.
		/// </summary>
		public ArrayList MembersWithK1s_IA()	{
			// get all the members that are in the table for this club
			IDbCommand cmd = club.DB.Cmd("select tia2_member "+
				"from " + club.DB.Prefix + "ICA_TAX07_IA_K1 " +
				"where tia2_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);

			ArrayList relevant = club.loadAllMembers();
			ArrayList ret = new ArrayList();

			using (IDataReader rdr = cmd.ExecuteReader())
				while (rdr.Read()) {
					// The cast needs tia2_member to come back as an int; any other stored type
					// throws InvalidCastException.
					int memid = (int)rdr["tia2_member"];
					foreach (Member mem in relevant)
						if (mem.ID == memid) {
							ret.Add(mem);
							break;
						}
				}
			return ret;
		} // MembersWithK1s_IA


		/// <summary>
		/// Computes the Wisconsin forms through the out overload and replaces the club's stored
		/// Wisconsin rows with them. Member rows are deleted before the return row and inserted
		/// after it. CommitTran is reached only after every delete and insert has run without
		/// throwing.
		/// </summary>
		public void CalculateReportWI(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, string InterestUS, string InterestWI, string ContactName, string ContactPhone, string ContactFax,
			Hashtable ssnmembers, Hashtable partner_status, Hashtable partner_state){

			C1065WI i1065 = new C1065WI();
			ArrayList K1s = new ArrayList();
			
			CalculateReportWI(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, Amended, Final, InterestUS, InterestWI,
				ContactName, ContactPhone, ContactFax, ssnmembers, partner_status, partner_state, out i1065, out K1s);

			// Deleting first makes a rerun replace the club's Wisconsin data rather than duplicate
			// it.
			using (IDisposable tran = club.DB.BeginTran()) {
				// delete any previous rows
				IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_WI_K1 " +
					"where twi2_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_WI_1065 " +
					"where twi1_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();

				Insert1065_WI(i1065);
				foreach (CK1_WI k1 in K1s)
					InsertK1_WI(k1);
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Calculate 1065 and K1 forms, given all the data.
		/// </summary>
		public void CalculateReportWI(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, string InterestUS, string InterestWI, string ContactName, string ContactPhone, string ContactFax,
			Hashtable ssnmembers, Hashtable partner_status, Hashtable partner_state,
			out C1065WI i1065, out ArrayList K1s
			                                                                               ){
			// Load runs first, before any of the distribution totals and member allocations below
			// are read.
			C1065 base1065 = new C1065();
			CSchedD basedf = new CSchedD();
			Load(base1065,basedf);
			
			// These are club-wide totals for each distribution account. dis_taxfree, dis_interest
			// and dis_charity later serve as denominators when a member's share of an amount is
			// worked out in the member loop.
			double dis_interest   = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dis_divid      = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double dis_qdivid     = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double dis_ratcap     = GetDistributionTotal(TAccount.DIST_US_STCG);
			double dis_28cap      = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double dis_ratcap_55  = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double dis_28cap_55   = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double dis_5yrcap     = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double dis_charity    = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double dis_income     = GetDistributionTotal(TAccount.DIST_INCOME);
			double dis_expense    = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double dis_tax        = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double dis_taxfree    = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double dis_expns_ndt  = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double dis_ltcap      = totalDistributed - dis_expns_ndt - dis_taxfree;

			i1065 = new C1065WI();

			i1065.club_name = ClubName;
				i1065.club_address = Street;
				i1065.club_city = City;
				i1065.club_state = State;
				i1065.club_zip = Zip;
				i1065.club_ein = EIN;
				i1065.club_business_code = "525990"; 			// Includes the NAICS Business code (525990) on the 1065 fed line G
				i1065.club_formation_state = "WI"; 			// Includes the State of Formation on the 1065 fed line I (remove the 'package code' function)
				i1065.club_formation_year = ClubStartDate.Year.ToString();// Includes the Year of Formation on the 1065 fed line H, but it was to fill in the FLOW USE line at the bottom.

				i1065.contact_person = ContactName;
				i1065.contact_phone = ContactPhone;
				i1065.contact_fax = ContactFax;

			// Exactly one checkbox is true for each known type code: c1_partnership for 1, c3_lp
			// for 2, c4_llc for 3, c2_llp for 4 and c5_other for 5. Any other code leaves all five
			// false.
			i1065.c1_partnership = PartnershipType==1;
			i1065.c2_llp         = PartnershipType==4;
			i1065.c3_lp          = PartnershipType==2;
			i1065.c4_llc         = PartnershipType==3;
			i1065.c5_other       = PartnershipType==5;
			i1065.c_amended      = Amended;			// drop down box-nominal choice: amended-blank
			i1065.c_final        = Final;			// drop down box-nominal choice: final-blank
			i1065.line5          = GetDistributionTotal(TAccount.DIST_INTEREST);
			// TryParse writes 0 into line5_2 when InterestWI is null or not a number, so a blank
			// entry adds nothing. Each _3 field is column one plus the Wisconsin adjustment in
			// column two. For example, line5 of 1000 with InterestWI "120.5" gives line5_3 of
			// 1120.5.
			double.TryParse(InterestWI, out i1065.line5_2);
			i1065.line5_3        = i1065.line5 + i1065.line5_2;	
			// These lines have no state adjustment, so the total column equals the federal figure
			// and both are set in one chained assignment.
			i1065.line6_3 = i1065.line6 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			i1065.line8_3 = i1065.line8 = GetDistributionTotal(TAccount.DIST_US_STCG);
			i1065.line9_3 = i1065.line9 = GetDistributionTotal(TAccount.DIST_US_LTCG) + GetDistributionTotal(TAccount.DIST_US_5YCG);
			i1065.line11_3 = i1065.line11 = GetDistributionTotal(TAccount.DIST_INCOME);// other portfolioncome-miscellaneous income
			i1065.line13a_3 = i1065.line13a = -GetDistributionTotal(TAccount.DIST_CHARITY); // 11-29-06 charitable deductions
			i1065.line13d_3 = i1065.line13d = -GetDistributionTotal(TAccount.DIST_EXPENSE);	// 11-29-06 deductions-protfolio(2%floor)
			i1065.line16d_3 = i1065.line16d = TotalForTax;	// passive category other than lines 16a-16c (test_stock_transactions_save:1795)
			i1065.line16l_3 = i1065.line16l = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);	// total foreign tax paid (C7-29: should be negative)
			// c_paid is set only when foreign tax is nonzero. The object is new, so otherwise it
			// keeps its default of false.
			if (i1065.line16l != 0)
				i1065.c_paid = true;
			i1065.line_18a = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			i1065.line_18a_2 = -i1065.line5_2;
			i1065.line_18a_3 = i1065.line_18a + i1065.line_18a_2;
			i1065.line_18c_3 = i1065.line_18c = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			i1065.line_19a_3 = i1065.line_19a = TotalCashWithdrawn;
			i1065.line_19b_3 = i1065.line_19b = TotalStockWithdrawn;
			i1065.line_20a = i1065.line5 + i1065.line6 + i1065.line11;
			i1065.line_20a_2 = i1065.line5_2;
			i1065.line_20a_3 = i1065.line_20a + i1065.line_20a_2;
			i1065.line_20b_3 = i1065.line_20b = i1065.line13d;

			// InterestUS also falls back to 0 when it doesn't parse. att_col2 is its negative, so
			// line_21 subtracts US interest from the income sum. For example, interest 1000,
			// dividends 500, no other items and InterestUS "200" give 1300. The total-column
			// version adds the same att_col2.
			double.TryParse(InterestUS, out i1065.att_col1);  // 10-6-2005 cl didnt want to report this (combine with other interest) but alloc demands it
			i1065.att_col2 = -i1065.att_col1;
			i1065.att_col3 = 0;
			i1065.line_21 = i1065.line5 + i1065.line6 + i1065.line8 + i1065.line9 +
				i1065.line11 - i1065.line13a - i1065.line13d + i1065.att_col2;
			i1065.line_21_3 = i1065.line5_3 + i1065.line6_3 + i1065.line8_3 + i1065.line9_3 +
				i1065.line11_3 - i1065.line13a_3 - i1065.line13d_3 + i1065.att_col2;
            
			double gross_sales = 0;
			// Gross sales are the summed sale basis of security-ledger rows dated from StartDate
			// up to but not including EndDate. The rows are joined to their transactions so that
			// withdrawal-type transactions can be left out. SUM over no rows returns NULL, which
			// the IsDBNull check turns into 0. A non-null result must arrive as decimal for the
			// double cast to work.
			IDbCommand salesCmd = club.DB.Cmd(
					   " SELECT sum(csl_sale_basis) AS GrossSales " + 
					   " FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL "+
					   " inner join "+club.DB.Prefix+"ICA_TRANSACTION T on T.ctx_id=SL.csl_transaction and T.ctx_club=SL.csl_club "+
					   " WHERE (csl_club=@club) and (csl_date>=@start_date) and (csl_date<@end_date) "+
					   " and (ctx_type not in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+","+TAccount.WITHDRAWAL_VALUE+"))");
			club.DB.Param(salesCmd,"@club",club.ID);
			club.DB.Param(salesCmd,"@start_date",StartDate);
			club.DB.Param(salesCmd,"@end_date",EndDate);
			using (IDataReader rdr = salesCmd.ExecuteReader())
			if (rdr.Read() && !rdr.IsDBNull(rdr.GetOrdinal("GrossSales")))
				gross_sales = (double)(decimal)rdr["GrossSales"];
			i1065.line_22_3 = i1065.line5_3 + i1065.line6_3 + i1065.line11_3 + gross_sales;	// Gross sales

			// K1
			K1s = new ArrayList();

			// Builds one member form for each key in Members, in the Hashtable's enumeration
			// order, and K1s keeps that order.
			foreach (int memKey in Members.Keys) {
				DistMember dist = (DistMember)Members[memKey];
				CK1_WI k1 = new CK1_WI();

				// Ending unit totals under 0.003 count as zero, so a nearly empty club gives end
				// percentages of 0 instead of dividing by a tiny remainder; starting totals are
				// not clamped. Each percentage is 100 times the member's units over the club
				// total, or 0 when that total is 0. For example, 25 of 200 starting units gives
				// part1 of 12.5.
				double startSum = totalStartUnits, endSum = totalEndUnits;
				if (endSum < 0.003)
					endSum = 0;
				double startSum2 = totalStartUnitsPlusAnnounced, endSum2 = totalEndUnitsPlusAnnounced;
				if (endSum2 < 0.003)
					endSum2 = 0;
				double part1=startSum!=0?(100*dist.StartUnits/startSum):0;
				double part2=endSum!=0?(100*dist.EndUnits/endSum):0;
				double part3=startSum2!=0?(100*dist.StartUnitsPlusAnnounced/startSum2):0;
				double part4=endSum2!=0?(100*dist.EndUnitsPlusAnnounced/endSum2):0;
				k1.name = dist.FirstName + " " + dist.LastName;
				k1.ssn = dist.SSN;
				// The SSN from ssnmembers is used only when the member's own SSN is the empty
				// string. A null SSN is not replaced.
				if (k1.ssn=="" && ssnmembers.ContainsKey(memKey))
					k1.ssn = (string)ssnmembers[memKey];
				k1.address = dist.Street1 + " " + dist.Street2;	// address
				k1.state = dist.State;
				k1.city = dist.City;
				k1.zip = dist.Zip;

				k1.club_ein = i1065.club_ein;		// wi added
				k1.club_name = i1065.club_name;		// wi added
				k1.club_address = i1065.club_address;		// wi added
				k1.club_city = i1065.club_city;		// wi added
				k1.club_state = i1065.club_state;		// wi added
				k1.club_zip = i1065.club_zip;		// wi added

				// A member is limited only when partner_status holds the string "2" for it. Equals
				// with any other type, such as a boxed int 2, returns false, so that member counts
				// as general.
				k1.c_limited = (partner_status.ContainsKey(memKey) && partner_status[memKey].Equals("2"));	// wi added
				k1.c_general = !k1.c_limited;
				// Columns (a) and (b) get the unit-based percentages, and column (c) gets the
				// percentages that include announced units.
				k1.d1_1 = part1;						// form "column set (a) percentage" 1. Beginning of year %s
				k1.d1_2 = part1;						// "column set (b) percentage" 
				k1.d1_3 = part3;						// "column set (c) percentage" 
				k1.d2_1 = part2;						// 2. End of Year %s
				k1.d2_2 = part2;						// 
				k1.d2_3 = part4;
				// Residence comes from partner_state when that table has an entry for the member,
				// otherwise from the member's own State. The Wisconsin test compares the
				// lowercased value with "wi", so "WI" and "Wi" both count as resident.
				k1.res_state = partner_state.ContainsKey(memKey)?partner_state[memKey].ToString():dist.State;	// wi added
				// A member's form is marked final whenever the return is final, and also when the
				// member has withdrawn.
				k1.c_final = Final || dist.Withdrawn;  // shows up in Fraction Sold sale - 1/1/2005 - not using withdrawn sales
				k1.c_amended = Amended;
				if (!k1.res_state.ToLower().Equals("wi")) {
					k1.c_apportionment = true;	// wi added 25=B15:each partner's NONAPPORTIONMENT %
					k1.app_percentage = "0";
				}
				


				// These are the member's shares of each distribution account, with charity,
				// expense and foreign tax negated as at club level. The foreign-tax passive income
				// is not an allocation: it is TotalForTax times the end-of-year percentage. For
				// example, 4000 at 12.5 percent gives 500.
				double alloc_int    = this.GetMemberAllocation(memKey,TAccount.DIST_INTEREST);
				double alloc_divid  = this.GetMemberAllocation(memKey,TAccount.DIST_DIVIDEND)+GetMemberAllocation(memKey,TAccount.DIST_MMDIVIDEND);
				double alloc_qdivid = this.GetMemberAllocation(memKey,TAccount.DIST_QDIVIDEND);
				double alloc_ratcap = this.GetMemberAllocation(memKey,TAccount.DIST_US_STCG);
				double alloc_ratcap_55 = this.GetMemberAllocation(memKey,TAccount.DIST_US_STCG_POST_55);
				double alloc_28cap  = this.GetMemberAllocation(memKey,TAccount.DIST_US_LTCG);
				double alloc_28cap_55= this.GetMemberAllocation(memKey,TAccount.DIST_US_LTCG_POST_55);
				double alloc_5yrcap = this.GetMemberAllocation(memKey,TAccount.DIST_US_5YCG);
				double alloc_income = this.GetMemberAllocation(memKey,TAccount.DIST_INCOME);
				double alloc_charity= -this.GetMemberAllocation(memKey,TAccount.DIST_CHARITY);
				double alloc_expense= -this.GetMemberAllocation(memKey,TAccount.DIST_EXPENSE);
				double alloc_forTax = TotalForTax*part2/100;	// ok
				double alloc_tax    = -this.GetMemberAllocation(memKey,TAccount.DIST_FOREIGN_TAX);
				double alloc_taxfree= this.GetMemberAllocation(memKey,TAccount.DIST_TAX_FREE_INTEREST);
				double alloc_expns_ndt = this.GetMemberAllocation(memKey,TAccount.DIST_EXPENSE_NODEDUCT);
				k1.line5 = alloc_int;
				// The member's part of the Wisconsin interest adjustment follows its share of
				// tax-free interest. A club adjustment of 120 with member tax-free interest of 30
				// out of 120 gives 30. When the club has no tax-free interest, the member's part
				// is 0.
				k1.line5_2 = (dis_taxfree!=0)
					?(i1065.line5_2*(alloc_taxfree/dis_taxfree))
					:(dis_taxfree==0
				    ? 0	// removed: 01/14/04 we may disconnect members from funds someday
					:(i1065.line5_2*part2/100));
				k1.line5_3 = k1.line5+k1.line5_2; // 5, 6, and 11 x ratio
				// All these column-four text fields are blank for a Wisconsin resident and "0" for
				// anyone else.
				k1.line5_4 = k1.line6_4 = k1.line8_4 = k1.line9_4 = k1.line11_4 =  k1.line13a_4 = k1.line13b_4 = k1.line13c_4 = k1.line16a_4 = k1.line16b_4 = k1.line16c_4 = k1.res_state.ToLower().Equals("wi")? "": "0" ;
				k1.line6_3 = k1.line6 = alloc_divid;
				k1.line8_3 = k1.line8 = alloc_ratcap;
				k1.line9_3 = k1.line9 = alloc_28cap + alloc_5yrcap;
				if (alloc_income.ToString("0") != "0")
					k1.line11_text = "Other portfolio income (loss)";
				k1.line11_3 = k1.line11 = alloc_income;	// other portfolioncome-miscellaneous income
				double alloc_cashcont;
				double alloc_assetcont;
				// Charity is split into cash and property. The member's fraction of club charity
				// is applied to TotalCashContributions and rounded to cents, and the property part
				// is the rest. Member charity of 50 out of 200 with cash contributions of 120
				// gives a fraction of 0.25, cash of 30 and property of 20. With no club charity
				// the fraction is 0, so all of the member's charity becomes property.
				double percent_assets = (dis_charity!=0) ? (alloc_charity/dis_charity) : 0;	// NOTE: changed! 12-06
				alloc_cashcont = Math.Round(percent_assets * TotalCashContributions,2);
				alloc_assetcont =Math.Round( alloc_charity - alloc_cashcont,2);
				if (alloc_cashcont.ToString("0") != "0") {
					k1.line13a_text = "Cash Contributions (50%)";
					k1.line13a_3 = k1.line13a = alloc_cashcont;	// charitable contributions	// 10-6-2005 it has been scrunched together with dividends
				}
				if (alloc_assetcont.ToString("0") != "0") {
					k1.line13b_text = "Capital gain property to a 50% org.";	// switched 13a&b
					k1.line13b_3 = k1.line13b = alloc_assetcont;// wi added	// 13b was missing assets-50% 11-29-06	// 10-6-2005 cl wants contribution of assets scrunched with other assets (not here)
				}
				if (alloc_expense.ToString("0") != "0") {
					k1.line13c_text = "Deductions portfolio (2% floor)";
					k1.line13c_3 = k1.line13c = alloc_expense;	// wi added // 11-29-06
				}
				if (alloc_forTax.ToString("0") != "0") {
					k1.line16a_text = "Passive category";
					k1.line16a_3 = k1.line16a = alloc_forTax;		// wi added
				}
				if (alloc_tax.ToString("0") != "0") {
					k1.line16b_text = "Total foreign taxes paid";
					k1.line16b_3 = k1.line16b = alloc_tax;		// wi added
				}
				k1.line18a = alloc_taxfree;
				k1.line18a_2 = -k1.line5_2;
				k1.line18a_3=k1.line18a+k1.line18a_2;
				k1.line18c_3 = k1.line18c = alloc_expns_ndt;		// wi added
				// Withdrawal amounts are stored even when no label is set.
				if (dist.CashWithdrawn.ToString("0") != "0")
					k1.line19a_text = "Cash and marketable securities";
				k1.line19a_3 = k1.line19a = dist.CashWithdrawn;	// wi added
				if (dist.StockWithdrawn.ToString("0") != "0")
					k1.line19b_text = "Other property";
				k1.line19b_3 = k1.line19b = dist.StockWithdrawn;	// wi added
				// US government interest is apportioned by the member's share of ordinary
				// interest. With att_col1 of 200 and member interest of 250 out of 1000, line20 is
				// 50; when the club has no interest it is 0. Column two negates it, so line20_3
				// always nets to zero.
				k1.line20 = (dis_interest!=0)?(i1065.att_col1*(alloc_int/dis_interest)):(dis_interest==0?0:(i1065.att_col1*part2/100));	// wi added
				k1.line20_2 = -k1.line20;	// wi added
				k1.line20_3 = k1.line20+k1.line20_2;
                if (k1.line20 != 0)
                    k1.line20_text = "US Gov. interest";
				k1.line21 = k1.line5_3 + k1.line6_3 + k1.line11_3 + gross_sales*part2/100;	// wi added
				k1.memId=memKey;
				K1s.Add(k1);
			}
			// Partner counts come from the finished list. Nonresidents are counted with the same
			// case-insensitive "wi" test used in the member loop.
			i1065.num_partners = K1s.Count;
			i1065.num_nonres_partners = 0;
			foreach (CK1_WI k1 in K1s)
				if (!k1.res_state.ToLower().Equals("wi"))
					i1065.num_nonres_partners++;
		}
	}

}
