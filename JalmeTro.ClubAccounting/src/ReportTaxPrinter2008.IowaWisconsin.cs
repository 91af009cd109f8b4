/*
 * Computes and stores 2008 state partnership tax data for a club: Iowa return and K-1 records are
 * written to their tables, and a Wisconsin return with one K-1 per member is calculated and saved.
 * The public Wisconsin entry point calls the calculating overload, which only builds objects
 * through out parameters, then deletes the club's existing Wisconsin rows and inserts the new ones
 * inside one transaction. The calculation calls Load before reading the report's distribution
 * totals, per-member allocations, unit totals and withdrawal totals, and runs one ledger query for
 * gross sales. Iowa records arrive already built, and each insert is a single parameterised
 * command.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	// Added for 2008 Tax Reports
	public partial class ReportTaxPrinter2008 : JalmeTro.ClubAccounting.Report
	{
		#region Insert Methods - IA Specific
		/// <summary>
		/// Writes one Iowa K-1 row for the current club and the record's memId. Text fields are
		/// bound as StringFormat(100) and every amount as DecimalFormat(19,6). The method opens no
		/// transaction of its own.
		/// </summary>
		private void InsertK1_IA(C1065record_IA k1)
		{
			int member = k1.memId;

			// The column list and the values list each hold 20 entries in matching order, so a new
			// column needs an entry in both lists plus a Param call below.
			IDbCommand cmd = club.DB.Cmd(
				"insert into "+club.DB.Prefix+"ICA_TAX08_IA_K1 ("+
				"    tia2_club     , "+
				"	tia2_member   ,   "+
				"    tia2_name     ,   "+
				"    tia2_address  ,   "+
				"    tia2_ssn      ,   "+
				"    tia2_percent  ,   "+
				"    tia2_col5     ,   "+
				"    tia2_col6     ,   "+
				"    tia2_col7     ,   "+
				"    tia2_line5    ,   "+
				"    tia2_line6    ,   "+
				"    tia2_line8    ,   "+
				"    tia2_line9    ,   "+
				"    tia2_line10   ,   "+
				"    tia2_line11   ,   "+
				"    tia2_line13   ,   "+
				"    tia2_line17   ,   "+
				"    tia2_line18   ,   "+
				"    tia2_line19   ,   "+
				"    tia2_resident ) "+
				" values (   "+
				"    @club         , "+
				"	@member       ,   "+
				"    @name         ,   "+
				"    @address      ,   "+
				"    @ssn          ,   "+
				"    @percent      ,   "+
				"    @col5         ,   "+
				"    @col6         ,   "+
				"    @col7         ,   "+
				"    @line5        ,   "+
				"    @line6        ,   "+
				"    @line8        ,   "+
				"    @line9        ,   "+
				"    @line10       ,   "+
				"    @line11       ,   "+
				"    @line13       ,   "+
				"    @line17       ,   "+
				"    @line18       ,   "+
				"    @line19       ,   "+
				"    @resident     ) ");
			// Club and member ids are bound with no format object, unlike the text and amount
			// fields that follow.
			club.DB.Param(cmd,"@club", club.ID);
			club.DB.Param(cmd,"@member", member);
			club.DB.Param(cmd,"@name    ", new StringFormat(100), k1.name);
			club.DB.Param(cmd,"@address ", new StringFormat(100), k1.address);
			club.DB.Param(cmd,"@ssn     ", new StringFormat(100), k1.ssn);
			// Each amount is explicitly cast to decimal before binding, so Param always receives a
			// decimal regardless of the record field's declared type.
			club.DB.Param(cmd,"@percent ", new DecimalFormat(19,6), (decimal)k1.percent);
			club.DB.Param(cmd,"@col5    ", new DecimalFormat(19,6), (decimal)k1.col5);
			club.DB.Param(cmd,"@col6    ", new DecimalFormat(19,6), (decimal)k1.col6);
			club.DB.Param(cmd,"@col7    ", new DecimalFormat(19,6), (decimal)k1.col7);
			club.DB.Param(cmd,"@line5   ", new DecimalFormat(19,6), (decimal)k1.line5);
			club.DB.Param(cmd,"@line6   ", new DecimalFormat(19,6), (decimal)k1.line6);
			club.DB.Param(cmd,"@line8   ", new DecimalFormat(19,6), (decimal)k1.line8);
			club.DB.Param(cmd,"@line9   ", new DecimalFormat(19,6), (decimal)k1.line9);
			club.DB.Param(cmd,"@line10  ", new DecimalFormat(19,6), (decimal)k1.line10);
			club.DB.Param(cmd,"@line11  ", new DecimalFormat(19,6), (decimal)k1.line11);
			club.DB.Param(cmd,"@line13  ", new DecimalFormat(19,6), (decimal)k1.line13);
			club.DB.Param(cmd,"@line17  ", new DecimalFormat(19,6), (decimal)k1.line17);
			club.DB.Param(cmd,"@line18  ", new DecimalFormat(19,6), (decimal)k1.line18);
			club.DB.Param(cmd,"@line19  ", new DecimalFormat(19,6), (decimal)k1.line19);
			// Resident is bound as given, with no format object.
			club.DB.Param(cmd,"@resident", k1.resident);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the Iowa 1065 header row for the club and returns the identity value read back
		/// afterwards, or 0 if that query yields no row.
		/// </summary>
		private int Insert1065_IA(C1065IA i1065)
		{
			int newID = 0;
			// There are 25 columns and 25 values, in the same order; the two lists and the Param
			// calls must change together.
			IDbCommand cmd = club.DB.Cmd(
				"insert into "+club.DB.Prefix+"ICA_TAX08_IA_1065 ("+
				"       tia1_club           ,     "+
				"       tia1_partnership    ,     "+
				"       tia1_llc            ,     "+
				"       tia1_club_name      ,     "+
				"       tia1_club_address   ,     "+
				"       tia1_club_city      ,     "+
				"       tia1_club_state     ,     "+
				"       tia1_club_zip       ,     "+
				"       tia1_club_ein       ,     "+
				"       tia1_date_started   ,     "+
				"       tia1_residents      ,     "+
				"       tia1_non_residents  ,     "+
				"       tia1_line1          ,     "+
				"       tia1_line2          ,     "+
				"       tia1_line4          ,     "+
				"       tia1_line5          ,     "+
				"       tia1_line7          ,     "+
				"       tia1_line8          ,     "+
				"       tia1_line9          ,     "+
				"       tia1_income_3y_ago  ,     "+
				"       tia1_income_2y_ago  ,     "+
				"       tia1_income_1y_ago  ,     "+
				"       tia1_col5_sum       ,     "+
				"       tia1_col6_sum       ,     "+
				"       tia1_col7_sum       ) values (    "+
				"      @club            ,     "+
				"       @partnership     ,     "+
				"       @llc             ,     "+
				"       @club_name       ,     "+
				"       @club_address    ,     "+
				"       @club_city       ,     "+
				"       @club_state      ,     "+
				"       @club_zip        ,     "+
				"       @club_ein        ,     "+
				"       @date_started    ,     "+
				"       @residents       ,     "+
				"       @non_residents   ,     "+
				"       @line1           ,     "+
				"       @line2           ,     "+
				"       @line4           ,     "+
				"       @line5           ,     "+
				"       @line7           ,     "+
				"       @line8           ,     "+
				"       @line9           ,     "+
				"       @income_3y_ago   ,     "+
				"       @income_2y_ago   ,     "+
				"       @income_1y_ago   ,     "+
				"       @col5_sum        ,     "+
				"       @col6_sum        ,     "+
				"       @col7_sum        )");

			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@partnership",i1065.partnership);	
			club.DB.Param(cmd,"@llc",i1065.llc);		
			club.DB.Param(cmd,"@club_name",new StringFormat(100),i1065.club_name);	
			club.DB.Param(cmd,"@club_address",new StringFormat(100),i1065.club_address);	
			club.DB.Param(cmd,"@club_city",new StringFormat(100),i1065.club_city);	
			club.DB.Param(cmd,"@club_state",new StringFormat(100),i1065.club_state);	
			club.DB.Param(cmd,"@club_zip",new StringFormat(100),i1065.club_zip);	
			club.DB.Param(cmd,"@club_ein",new StringFormat(100),i1065.club_ein);	
			// The start date is stored as text of up to 100 characters, not as a date value.
			club.DB.Param(cmd,"@date_started",new StringFormat(100),i1065.date_started);
			// Resident and non-resident counts, like the two flags above, are bound without a
			// format object.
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
			
			// @@IDENTITY is queried as a separate command after the insert has run. The value is
			// parsed from its string form, so a DBNull result (empty string) would make int.Parse
			// throw FormatException.
			using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if(r.Read())
				{
					newID = int.Parse(r[0].ToString());
				}
			}
			return newID;
		}

		/// <summary>
		/// Returns the Member objects that have an Iowa K-1 row for this club, in reader order. Ids
		/// with no match in loadAllMembers are skipped, and a member stored twice appears twice.
		/// Each row scans the whole member list.
		/// </summary>
		public ArrayList MembersWithK1s_IA()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select tia2_member   from "+club.DB.Prefix+"ICA_TAX08_IA_K1   where tia2_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			ArrayList allmembers = club.loadAllMembers();

			ArrayList mems = new ArrayList();
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					// The unboxing cast needs the column to arrive as a 32-bit int; any other
					// numeric type or DBNull throws InvalidCastException.
					int mem = (int) r["tia2_member"];
					foreach (Member m in allmembers)
						if (m.ID == mem) 
						{
							mems.Add(m);
							break;
						}
				}
				// Returning inside the using block disposes the reader before the caller receives
				// the list.
				return mems;
			}	
						
		}
		#endregion
        
		#region Wisconsin Specific
		/// <summary>
		/// Calculates the Wisconsin return and its K-1s, then replaces the club's stored Wisconsin
		/// rows with them. PartnershipType takes the codes listed in the parameter comment.
		/// </summary>
		public void CalculateReportWI(
			string ClubName, 
			string EIN,
			string Street, 
			string City,
			string State, 
			string Zip, 
			DateTime ClubStartDate, 
			int PartnershipType,		// 1=Regular, 2=LimitedPartnership, 3=LLC, 4=LLP  5=Other
			bool Amended,
			bool Final,
			string InterestUS,
			string InterestWI,
			string ContactName,
			string ContactPhone,
			string ContactFax,
			Hashtable ssnmembers,
			Hashtable partner_status,
			Hashtable partner_state)
		{
			C1065WI td1065;
			ArrayList K1s = new ArrayList();

			// All calculation happens before any database write, so an exception here leaves the
			// stored rows unchanged.
			CalculateReportWI(
				ClubName,
				EIN,
				Street,
				City,
				State,
				Zip,
				ClubStartDate,
				PartnershipType,
				Amended,
				Final,
				InterestUS,
				InterestWI,
				ContactName,
				ContactPhone,
				ContactFax,
				ssnmembers,
				partner_status,
				partner_state,
				out td1065,
				out K1s);

			using(club.DB.BeginTran())
			{
				// Existing Wisconsin rows for the club are deleted first, so a rerun replaces the
				// return instead of adding a second copy. The deletes run inside the insert
				// transaction, so they only take effect with the commit.
				IDbCommand cmd = club.DB.Cmd(
					"delete from "+club.DB.Prefix+"ICA_TAX08_WI_K1 " +
					"       where twi2_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from "+club.DB.Prefix+"ICA_TAX08_WI_1065 "+
					"       where twi1_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
			
				// The header row is inserted before the K-1 rows, and the K-1s follow in list
				// order.
				Insert1065_WI(td1065);
				foreach(CK1_WI k1 in K1s)
				{
					InsertK1_WI(k1);
				}
				// The commit is the last statement, so anything thrown by a delete or insert skips
				// it.
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Builds the Wisconsin 1065 and one CK1_WI per entry in Members, without writing to the
		/// Wisconsin tables. Each call creates a fresh list for K1s.
		/// </summary>
		public void CalculateReportWI(
			string ClubName, 
			string EIN,
			string Street, 
			string City,
			string State, 
			string Zip, 
			DateTime ClubStartDate, 
			int PartnershipType,		// 1=Regular, 2=LimitedPartnership, 3=LLC, 4=LLP  5=Other
			bool Amended,
			bool Final,
			string InterestUS,
			string InterestWI,
			string ContactName,
			string ContactPhone,
			string ContactFax,
			Hashtable ssnmembers,
			Hashtable partner_status,
			Hashtable partner_state,
			out C1065WI i1065,
			out ArrayList K1s)
		{
			C1065 cur1065 = new C1065();
			CSchedD cDschedD = new CSchedD();

			// Load runs before any distribution total is read.
			Load(cur1065, cDschedD);
			double dis_interest		= GetDistributionTotal(TAccount.DIST_INTEREST);
			double dis_div			= GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double dis_qdiv			= GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double dis_stcg			= GetDistributionTotal(TAccount.DIST_US_STCG);
			double dis_stcg_55		= GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double dis_ltcg			= GetDistributionTotal(TAccount.DIST_US_LTCG);
			double dis_ltcg_55		= GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double dis_ltcg_5y		= GetDistributionTotal(TAccount.DIST_US_5YCG);
			// Charity and expense totals take the opposite sign of GetDistributionTotal; for
			// example, a total of -250 gives 250.
			double dis_charity		= - GetDistributionTotal(TAccount.DIST_CHARITY);
			double dis_income		= GetDistributionTotal(TAccount.DIST_INCOME);
			double dis_expenses		= - GetDistributionTotal(TAccount.DIST_EXPENSE);
			double dis_tax			= GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double dis_tf_interest	= GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double dis_no_deduction	= GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double dis_taxable		= totalDistributed - dis_no_deduction - dis_tf_interest;

			i1065 = new C1065WI();
			i1065.club_name		= ClubName;
			i1065.club_address	= Street;
			i1065.club_city		= City;
			i1065.club_state	= State;
			i1065.club_zip		= Zip;
			i1065.club_ein		= EIN;
			// Only the year of the start date is kept, as text.
			i1065.club_formation_year	= ClubStartDate.Year.ToString();
			// Business code and formation state are fixed values; the formation state is WI
			// whatever State holds.
			i1065.club_business_code	= "525990";
			i1065.club_formation_state	= "WI";
			i1065.contact_person		= ContactName;
			i1065.contact_phone			= ContactPhone;
			i1065.contact_fax			= ContactFax;

			// check boxes
			i1065.c1_partnership = PartnershipType == 1;
			// Together with the line above, codes 1 to 5 each set exactly one box. Code 2 maps to
			// c3_lp and code 4 to c2_llp, and any other code leaves all five clear.
			i1065.c2_llp = PartnershipType == 4;
			i1065.c3_lp = PartnershipType == 2;
			i1065.c4_llc = PartnershipType == 3;
			i1065.c5_other = PartnershipType == 5;

			i1065.c_amended = Amended;
			i1065.c_final = Final;

			// Federal Income
			i1065.line5			= GetDistributionTotal(TAccount.DIST_INTEREST);
			// TryParse uses the current culture; text that fails to parse, or null, leaves line5_2
			// at 0.
			double.TryParse(InterestWI, out i1065.line5_2);
			// Column 3 is the federal amount plus the Wisconsin adjustment; for example, 400 + 100
			// gives 500.
			i1065.line5_3		= i1065.line5 + i1065.line5_2;
			// For lines with no Wisconsin adjustment, a chained assignment makes column 3 equal
			// the federal amount.
			i1065.line6_3		= i1065.line6 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			i1065.line8			= i1065.line8_3 = GetDistributionTotal(TAccount.DIST_US_STCG);
			// Long-term and five-year gains are combined; the post-55 totals do not enter this
			// line.
			i1065.line9			= i1065.line9_3 = GetDistributionTotal(TAccount.DIST_US_LTCG) + GetDistributionTotal(TAccount.DIST_US_5YCG);
			i1065.line11		= i1065.line11_3 = GetDistributionTotal(TAccount.DIST_INCOME);
			i1065.line13a		= i1065.line13a_3 = - GetDistributionTotal(TAccount.DIST_CHARITY);
			i1065.line13d		= i1065.line13d_3 = - GetDistributionTotal(TAccount.DIST_EXPENSE);
			i1065.line16d		= i1065.line16d_3 = TotalForTax;
			i1065.line16l		= i1065.line16l_3 = - GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			// c_paid is only ever set to true here, and only when foreign tax is nonzero.
			if (i1065.line16l != 0)
				i1065.c_paid = true;

			// Wisconsin Adjustments
			i1065.line_18a		= GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			// Wisconsin interest is carried with the opposite sign. Tax-free interest of 300 with
			// Wisconsin interest of 100 gives -100 here and 200 in column 3.
			i1065.line_18a_2	= - i1065.line5_2;
			i1065.line_18a_3	= i1065.line_18a + i1065.line_18a_2;
			i1065.line_18c		= i1065.line_18c_3 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			
			// Wisconsin Property
			i1065.line_19a		= i1065.line_19a_3 = TotalCashWithdrawn;
			i1065.line_19b		= i1065.line_19b_3 = TotalStockWithdrawn;

			// Wisconsin Payment Computation
			i1065.line_20a		= i1065.line5 + i1065.line6 + i1065.line11;
			i1065.line_20a_2	= i1065.line5_2;
			i1065.line_20a_3	= i1065.line_20a + i1065.line_20a_2;
			i1065.line_20b		= i1065.line_20b_3 = i1065.line13d;
			
			// Attachment to 1065
			double.TryParse(InterestUS, out i1065.att_col1);
			// The US interest is carried negated in column 2 and column 3 is zero; text that fails
			// to parse gives 0 in all three columns.
			i1065.att_col2		= - i1065.att_col1;
			i1065.att_col3		= 0;

			// Line 21 includes the attachment, completing Fed & Wisc Income
			i1065.line_21		= i1065.line5 + i1065.line6 + i1065.line8 + i1065.line9 + i1065.line11 - i1065.line13a - i1065.line13d + i1065.att_col2;
			// Column-3 values equal federal ones except line5_3, so line_21_3 always exceeds
			// line_21 by exactly line5_2.
			i1065.line_21_3		= i1065.line5_3 + i1065.line6_3 + i1065.line8_3 + i1065.line9_3 + i1065.line11_3 - i1065.line13a_3 - i1065.line13d_3 + i1065.att_col2;

			// gross sales
			double gross_sales = 0;
			// Sums the sale basis of ledger rows dated from StartDate up to but not including
			// EndDate. Rows whose transaction type is one of the three withdrawal types are
			// excluded.
			IDbCommand cmd = club.DB.Cmd(
					" SELECT sum(csl_sale_basis) AS GrossSales " + 
					" FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL inner join "+club.DB.Prefix+"ICA_TRANSACTION T on T.ctx_id=SL.csl_transaction and T.ctx_club=SL.csl_club" +
					" WHERE (csl_club=@club) and (csl_date>=@start_date) and (csl_date<@end_date) and (ctx_type not in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+","+TAccount.WITHDRAWAL_VALUE+"))");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);
			// SUM over no rows returns NULL, which leaves gross_sales at 0. Otherwise the column
			// must arrive as decimal before it is converted to double.
			using (IDataReader r = cmd.ExecuteReader())
				if (r.Read() && !r.IsDBNull(r.GetOrdinal("GrossSales")))
					gross_sales = (double) (decimal)r["GrossSales"];
			// For example, interest 500, dividends 200, other income 50 and gross sales 10,000
			// give 10,750.
			i1065.line_22_3		= i1065.line5_3 + i1065.line6_3 + i1065.line11_3 + gross_sales;

			// individual K1s
			K1s = new ArrayList();
			// Hashtable key order is unspecified, so the K-1 list order need not follow member id
			// order.
			foreach(int memid in Members.Keys)
			{
				DistMember totalmem = (DistMember) Members[memid];
						
				CK1_WI k1 = new CK1_WI();

				double start_units = totalStartUnits;
				double end_units = totalEndUnits;
				// An end total under 0.003 is treated as 0, which makes every end percentage 0
				// rather than a share of a tiny residual. Start totals have no such threshold.
				if (end_units < 0.003)
					end_units = 0;
				double start_units_pann = totalStartUnitsPlusAnnounced;
				double end_units_pann = totalEndUnitsPlusAnnounced;
				if (end_units_pann < 0.003)
					end_units_pann = 0;
				// Percentages are on a 0–100 scale; 25 units of a 200-unit total gives 12.5.
				double start_units_percent		= start_units == 0 ? 0 : 100.0 * totalmem.StartUnits / start_units;
				double end_units_percent		= end_units == 0 ? 0 : 100.0 * totalmem.EndUnits / end_units;
				double start_units_pann_percent	= start_units_pann == 0 ? 0 : 100.0 * totalmem.StartUnitsPlusAnnounced / start_units_pann;
				double end_units_pann_percent	= end_units_pann == 0 ? 0 : 100.0 * totalmem.EndUnitsPlusAnnounced / end_units_pann;
						
				k1.name				= totalmem.FirstName + " " + totalmem.LastName;
				k1.ssn				= totalmem.SSN;
				// Only an empty string triggers the ssnmembers fallback; a null SSN stays null.
				if (k1.ssn == "" && ssnmembers.ContainsKey(memid))
					k1.ssn = (string) ssnmembers[memid];
				// Street lines are joined with a space, so an empty Street2 leaves a trailing
				// space.
				k1.address			= totalmem.Street1 + " " + totalmem.Street2;
				k1.state			= totalmem.State;
				k1.city				= totalmem.City;
				k1.zip				= totalmem.Zip;
				// Club fields come from i1065, which is fully filled in before this loop starts.
				k1.club_ein			= i1065.club_ein;
				k1.club_name		= i1065.club_name;
				k1.club_address		= i1065.club_address;
				k1.club_city		= i1065.club_city;
				k1.club_state		= i1065.club_state;
				k1.club_zip			= i1065.club_zip;

				// A partner is limited only when the stored value equals the string "2", and every
				// other partner is general.
				k1.c_limited		= partner_status.ContainsKey(memid) && partner_status[memid].Equals("2");
				k1.c_general		= ! k1.c_limited;
				k1.d1_1				= start_units_percent;
				k1.d1_2				= start_units_percent;
				k1.d1_3				= start_units_pann_percent;
				k1.d2_1				= end_units_percent;
				k1.d2_2				= end_units_percent;
				k1.d2_3				= end_units_pann_percent;
				k1.res_state		= partner_state.ContainsKey(memid) ? partner_state[memid].ToString() : totalmem.State;
				// A K-1 is final when the whole return is final or the member has withdrawn.
				k1.c_final			= Final || totalmem.Withdrawn;
				k1.c_amended		= Amended;

				// The "wi" test ignores case; any other residence state gets the apportionment box
				// and a "0" percentage.
				if (! k1.res_state.ToLower().Equals("wi"))
				{
					k1.c_apportionment	= true;
					k1.app_percentage	= "0";
				}

				double memdis_interest		= GetMemberAllocation(memid, TAccount.DIST_INTEREST);
				double memdis_div			= GetMemberAllocation(memid, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);
				double memdis_qdiv			= GetMemberAllocation(memid, TAccount.DIST_QDIVIDEND);
				double memdis_stcg			= GetMemberAllocation(memid, TAccount.DIST_US_STCG);
				double memdis_stcg_55		= GetMemberAllocation(memid, TAccount.DIST_US_STCG_POST_55);
				double memdis_ltcg			= GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
				double memdis_ltcg_55		= GetMemberAllocation(memid, TAccount.DIST_US_LTCG_POST_55);
				double memdis_ltcg_5y		= GetMemberAllocation(memid, TAccount.DIST_US_5YCG);
				double memdis_income		= GetMemberAllocation(memid, TAccount.DIST_INCOME);
				double memdis_charity		= - GetMemberAllocation(memid, TAccount.DIST_CHARITY);
				double memdis_expenses		= - GetMemberAllocation(memid, TAccount.DIST_EXPENSE);
				// Unlike the other lines, this is the club's TotalForTax scaled by the end
				// percentage: 1,000 at 12.5% gives 125.
				double memdis_for_tax		= TotalForTax * end_units_percent / 100;
				double memdis_tax			= - GetMemberAllocation(memid, TAccount.DIST_FOREIGN_TAX);
				double memdis_tf_inerest	= GetMemberAllocation(memid, TAccount.DIST_TAX_FREE_INTEREST);
				double memdis_no_deduction	= GetMemberAllocation(memid, TAccount.DIST_EXPENSE_NODEDUCT);

				k1.line5			= memdis_interest;
				// Wisconsin interest is split by the member's share of tax-free interest. With 100
				// to split, a member holding 30 of 120 gets 25; a zero total gives 0.
				k1.line5_2			= dis_tf_interest != 0 ? i1065.line5_2 * (memdis_tf_inerest/dis_tf_interest) : (dis_tf_interest == 0 ? 0 : i1065.line5_2 * end_units_percent / 100);
				k1.line5_3			= k1.line5 + k1.line5_2;

				// These eleven column-4 strings are empty for Wisconsin residents and "0" for
				// everyone else.
				k1.line5_4=k1.line6_4=k1.line8_4=k1.line9_4=k1.line11_4=k1.line13a_4=k1.line13b_4=k1.line13c_4=k1.line16a_4=k1.line16b_4=k1.line16c_4 = k1.res_state.ToLower().Equals("wi") ? "" : "0";

				k1.line6_3			= k1.line6 = memdis_div;
				k1.line8_3			= k1.line8 = memdis_stcg;
				k1.line9_3			= k1.line9 = memdis_ltcg + memdis_ltcg_5y;
				// ToString("0") rounds to a whole number, so 0.4 counts as zero and sets no label
				// while 0.6 sets one. The amount itself is stored either way.
				if (memdis_income.ToString("0") != "0")
					k1.line11_text = "Other portfolio income (loss)";
				k1.line11_3			= k1.line11 = memdis_income;

				// Charity is split by the member's share of total charity. A member with 50 of 200
				// and cash contributions of 120 gets cash 30.00 and other 20.00.
				double memdis_charity_adj = dis_charity != 0 ? memdis_charity/dis_charity : 0;
				double memdis_charity_cash = Math.Round(memdis_charity_adj * TotalCashContributions, 2);
				double memdis_charity_other = Math.Round(memdis_charity - memdis_charity_cash, 2);

				// When a rounded amount is zero, that line's text and amounts are never assigned
				// and keep whatever a new CK1_WI holds.
				if (memdis_charity_cash.ToString("0") != "0")
				{
					k1.line13a_text		= "Cash Contributions (50%)";
					k1.line13a_3		= k1.line13a = memdis_charity_cash;
				}
				if (memdis_charity_other.ToString("0") != "0")
				{
					k1.line13b_text		= "Capital gain property to a 50% org.";
					k1.line13b_3		= k1.line13b = memdis_charity_other;
				}
				if (memdis_expenses.ToString("0") != "0")
				{
					k1.line13c_text		= "Deductions portfolio (2% floor)";
					k1.line13c_3		= k1.line13c = memdis_expenses;
				}


				if (memdis_for_tax.ToString("0") != "0")
				{
					k1.line16a_text		= "Passive category";
					k1.line16a_3		= k1.line16a = memdis_for_tax;
				}
				// Same rule for foreign taxes: a line is filled only when its amount does not
				// round to zero.
				if (memdis_tax.ToString("0") != "0")
				{
					k1.line16b_text		= "Total foreign taxes paid";
					k1.line16b_3		= k1.line16b = memdis_tax;
				}

				// Mirrors the header: tax-free interest, less this member's Wisconsin interest, in
				// column 3.
				k1.line18a			= memdis_tf_inerest;
				k1.line18a_2		= - k1.line5_2;
				k1.line18a_3		= k1.line18a + k1.line18a_2;
				k1.line18c_3		= k1.line18c = memdis_no_deduction;

				// Withdrawal amounts are always stored, but a label is set only when the amount
				// rounds to nonzero.
				if (totalmem.CashWithdrawn.ToString("0") != "0")
					k1.line19a_text		= "Cash and marketable securities";
				k1.line19a_3		= k1.line19a = totalmem.CashWithdrawn;
				if (totalmem.StockWithdrawn.ToString("0") != "0")
					k1.line19b_text		= "Other property";
				k1.line19b_3		= k1.line19b = totalmem.StockWithdrawn;

				// US interest is split by the member's share of interest: 80 with a member holding
				// 100 of 400 gives 20. Column 2 negates it, so column 3 is 0.
				k1.line20			= dis_interest != 0 ? i1065.att_col1 * (memdis_interest/dis_interest) : (dis_interest == 0 ? 0 : i1065.att_col1 * end_units_percent / 100);
				k1.line20_2			= - k1.line20;
				k1.line20_3			= k1.line20 + k1.line20_2;
				if (k1.line20 != 0)
					k1.line20_text		= "US Gov. interest";

				// Adds the end-percentage share of gross sales; 10,000 at 12.5% adds 1,250.
				k1.line21			= k1.line5_3 + k1.line6_3 + k1.line11_3 + (gross_sales * end_units_percent / 100);

				// memId lets the Wisconsin insert tie each row back to its member.
				k1.memId			= memid;
				K1s.Add(k1);
			}

			// The partner count includes every K-1, withdrawn members too.
			i1065.num_partners		= K1s.Count;
			i1065.num_nonres_partners = 0;
			foreach(CK1_WI k1 in K1s)
			{
				// Uses the same case-insensitive "wi" test that set the apportionment box.
				if (! k1.res_state.ToLower().Equals("wi"))
					i1065.num_nonres_partners ++;
			}
		}
		#endregion
	}
}
