/*
 * Reads and writes a club's saved 2007 Missouri 1065 return and builds the New York 204
 * partnership return. get1065_MO loads the saved header row and then the partner attachment rows
 * in line order into one C1065MO. Insert1065_MO writes those rows in that order. InsertK1_MO
 * writes one member's K1 row, and MembersWithK1s_MO maps the saved K1 member ids back to Member
 * objects. The out-parameter CalculateReportNY builds a C204NY from distribution totals and each
 * member's unit shares, and the other overload runs it and then replaces the club's saved NY rows
 * inside a transaction. Each table statement filters or stamps its rows with club.ID, and every
 * table name is prefixed with club.DB.Prefix.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;


namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2007 : Report
    {
		#region Tax Printer report
		#region 1065
		// MO
	
		public C1065MO get1065_MO()
		{
			// The same command variable is reused, first for the header query and then for the
			// partner query.
			IDbCommand com;
			// header
			com = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MO_1065 " +
				"  where tmo1_club =      @club");
			// Only the table prefix is concatenated into the SQL text; the club id is bound as a
			// parameter.
			club.DB.Param(com, "@club", club.ID);
			// If no header row exists, rec keeps its constructor defaults, but any partner rows
			// found below are still added to it.
			C1065MO rec = new C1065MO();
			using (IDataReader reader = com.ExecuteReader())
			{
				// Only the first matching row is read; any further header rows for the club are
				// ignored.
				if (reader.Read())
				{
					// Each column is cast directly, so a NULL in any of these columns throws
					// InvalidCastException, because DBNull cannot be cast to bool or string.
					rec.is_amended = (bool)reader["tmo1_is_amended"];
					rec.is_final = (bool)reader["tmo1_is_final"];
					rec.is_name_change = (bool)reader["tmo1_is_name_change"];
					rec.c4 = (bool)reader["tmo1_c4"];
					rec.c5 = (bool)reader["tmo1_c5"];
					rec.c6 = (bool)reader["tmo1_c6"];
					rec.c7 = (bool)reader["tmo1_c7"];
					rec.addition = (bool)reader["tmo1_addition"];
					rec.subtraction = (bool)reader["tmo1_subtraction"];
					rec.club_name = (string)reader["tmo1_club_name"];
					rec.club_addr1 = (string)reader["tmo1_club_addr1"];
					rec.club_addr2 = (string)reader["tmo1_club_addr2"];
					rec.club_ein = (string)reader["tmo1_club_ein"];	
					rec.line4 = (string)reader["tmo1_line4"];
					rec.line6 = (string)reader["tmo1_line6"];
					rec.line10 = (string)reader["tmo1_line10"];
					rec.line11 = (string)reader["tmo1_line11"];				
					rec.line13 = (string)reader["tmo1_line13"];
					rec.line17 = (string)reader["tmo1_line17"];
					rec.line18 = (string)reader["tmo1_line18"];
					rec.line19 = (string)reader["tmo1_line19"];				
				}
			}
			// partners
			com = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MO_1065_ATT1 " +
				"  where tmo3_club =      @club " +
				"  order by tmo3_line ");
			// The new command needs its own binding of the club id.
			club.DB.Param(com, "@club", club.ID);
			using (IDataReader reader = com.ExecuteReader())
			{
				// Rows arrive sorted by tmo3_line, which Insert1065_MO fills with the zero-based
				// partner index, so partners come back in the order they were written.
				while (reader.Read())
				{
					// The arguments are positional: name, resident flag, SSN, share, adjustment.
					rec.addPartner(				
						(string)reader["tmo3_name"],
						(bool)reader["tmo3_resident"],
						(string)reader["tmo3_ssn"],
						(string)reader["tmo3_share"],
						(string)reader["tmo3_adjustment"]);
				}
			}
			
			// The record is returned even when neither query found anything.
			return rec;
		}

		// MO
		public bool AlreadyGenerated_MO()
		{
			IDbCommand com;
			// saved header
			com = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MO_1065 " +
				"  where tmo1_club =      @club");
			club.DB.Param(com, "@club", club.ID);
			using (IDataReader reader = com.ExecuteReader())
			{
				// Returns true as soon as one header row exists; the using block still disposes
				// the reader on this early return.
				if (reader.Read()) return true;
			}

			return false;
		}

		// MO
		private void InsertK1_MO(CNRP_MO k1)
		{
			int memId = k1.memId;
			// K1 adjustments
			IDbCommand com = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_MO_K1 (    " +
				"	tmo2_club         , " +
				"	tmo2_member       ,    " +
				"	tmo2_club_name   , " +
				"	tmo2_club_ein    ,    " +
				"	tmo2_member_name ,    " +
				"	tmo2_ssn         ,    " +
				"	tmo2_line5       ,    " +
				"	tmo2_line11      ,    " +
				"	tmo2_line13a     ,    " +
				"	tmo2_line13b     ,    " +
				"	tmo2_line5_k1    ,    " +
				"	tmo2_line11_k1   ,    " +
				"	tmo2_line13a_k1  ,    " +
				"	tmo2_line13b_k1  ,    " +
				"	tmo2_t_line6     ,    " +
				"	tmo2_t_line10    ,    " +
				"	tmo2_t_line13    ,    " +
				"	tmo2_t_line17    ,    " +
				"	tmo2_t_line18    ,    " +
				"	tmo2_t_line19    ,    " +
				"	tmo2_line18      ,    " +
				"	tmo2_line19      )  " +
				"values (   " +
				"	@club        , " +
				"	@member      ,    " +
				"	@club_name   , " +
				"	@club_ein    ,    " +
				"	@member_name ,    " +
				"	@ssn         ,    " +
				"	@line5       ,    " +
				"	@line11      ,    " +
				"	@line13a     ,    " +
				"	@line13b     ,    " +
				"	@line5_k1    ,    " +
				"	@line11_k1   ,    " +
				"	@line13a_k1  ,    " +
				"	@line13b_k1  ,    " +
				"	@t_line6     ,    " +
				"	@t_line10    ,    " +
				"	@t_line13    ,    " +
				"	@t_line17    ,    " +
				"	@t_line18    ,    " +
				"	@t_line19    ,    " +
				"	@line18      ,    " +
				"	@line19      ) ");
			// The text values are bound with StringFormat widths of 50 for names, 20 for EIN and
			// SSN, and 15 for each line amount, so the amounts travel as strings.
			club.DB.Param(com, "@club", club.ID);
			club.DB.Param(com, "@member", memId);
			club.DB.Param(com, "@club_name  ", new StringFormat(50), k1.club_name);
			club.DB.Param(com, "@club_ein   ", new StringFormat(20), k1.club_ein);
			club.DB.Param(com, "@member_name", new StringFormat(50), k1.member_name);
			club.DB.Param(com, "@ssn        ", new StringFormat(20), k1.ssn);
			club.DB.Param(com, "@line5      ", new StringFormat(15), k1.line5);
			club.DB.Param(com, "@line11     ", new StringFormat(15), k1.line11);
			club.DB.Param(com, "@line13a    ", new StringFormat(15), k1.line13a);
			club.DB.Param(com, "@line13b    ", new StringFormat(15), k1.line13b);
			club.DB.Param(com, "@line5_k1   ", new StringFormat(15), k1.line5_k1);
			club.DB.Param(com, "@line11_k1  ", new StringFormat(15), k1.line11_k1);
			club.DB.Param(com, "@line13a_k1 ", new StringFormat(15), k1.line13a_k1);
			club.DB.Param(com, "@line13b_k1 ", new StringFormat(15), k1.line13b_k1);
			club.DB.Param(com, "@t_line6    ", new StringFormat(15), k1.t_line6);
			club.DB.Param(com, "@t_line10   ", new StringFormat(15), k1.t_line10);
			club.DB.Param(com, "@t_line13   ", new StringFormat(15), k1.t_line13);
			club.DB.Param(com, "@t_line17   ", new StringFormat(15), k1.t_line17);
			club.DB.Param(com, "@t_line18   ", new StringFormat(15), k1.t_line18);
			club.DB.Param(com, "@t_line19   ", new StringFormat(15), k1.t_line19);
			club.DB.Param(com, "@line18     ", new StringFormat(15), k1.line18);
			club.DB.Param(com, "@line19     ", new StringFormat(15), k1.line19);
			// Runs one insert; this method does not look for an existing row for the same club and
			// member.
			com.ExecuteNonQuery();
		}

		// MO
		private int Insert1065_MO(C1065MO i1065)
		{
			// The value stays 0 unless an identity value is read back, and 0 is what the caller
			// gets on failure.
			int reportId = 0;
			// 1065 header
			IDbCommand com = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_MO_1065 (   " +
				"   tmo1_club           ,   " +
				"   tmo1_is_amended    ,   " +
				"   tmo1_is_final      ,   " +
				"   tmo1_is_name_change,   " +
				"   tmo1_c4            ,   " +
				"   tmo1_c5            ,   " +
				"   tmo1_c6            ,   " +
				"   tmo1_c7            ,   " +
				"   tmo1_addition      ,   " +
				"   tmo1_subtraction   ,   " +
				"   tmo1_club_name     ,   " +
				"   tmo1_club_addr1    ,   " +
				"   tmo1_club_addr2    ,   " +
				"   tmo1_club_ein      ,   " +
				"   tmo1_line4         ,   " +
				"   tmo1_line6         ,   " +
				"   tmo1_line10        ,   " +
				"   tmo1_line11        ,   " +
				"   tmo1_line13        ,   " +
				"   tmo1_line17        ,   " +
				"   tmo1_line18        ,   " +
				"   tmo1_line19        )  " +
				" values (  " +
				"  @club           ,   " +
				"  @is_amended     ,   " +
				"  @is_final       ,   " +
				"  @is_name_change ,   " +
				"  @c4             ,   " +
				"  @c5             ,   " +
				"  @c6             ,   " +
				"  @c7             ,   " +
				"  @addition       ,   " +
				"  @subtraction    ,   " +
				"  @club_name      , " +
				"  @club_addr1     , " +
				"  @club_addr2     , " +
				"  @club_ein       ,   " +
				"  @line4          ,   " +
				"  @line6          ,   " +
				"  @line10         ,   " +
				"  @line11         ,   " +
				"  @line13         ,   " +
				"  @line17         ,   " +
				"  @line18         ,   " +
				"  @line19         ) ");
			club.DB.Param(com, "@club", club.ID);
			club.DB.Param(com, "@is_amended    ", i1065.is_amended);
			club.DB.Param(com, "@is_final      ", i1065.is_final);
			club.DB.Param(com, "@is_name_change", i1065.is_name_change);
			club.DB.Param(com, "@c4            ", i1065.c4);
			club.DB.Param(com, "@c5            ", i1065.c5);
			club.DB.Param(com, "@c6            ", i1065.c6);
			club.DB.Param(com, "@c7            ", i1065.c7);
			club.DB.Param(com, "@addition      ", i1065.addition);
			club.DB.Param(com, "@subtraction   ", i1065.subtraction);
			// The header's name, address and EIN use width 100, wider than the K1 table's name and
			// EIN widths.
			club.DB.Param(com, "@club_name     ", new StringFormat(100), i1065.club_name);
			club.DB.Param(com, "@club_addr1    ", new StringFormat(100), i1065.club_addr1);
			club.DB.Param(com, "@club_addr2    ", new StringFormat(100), i1065.club_addr2);
			club.DB.Param(com, "@club_ein      ", new StringFormat(100), i1065.club_ein);
			club.DB.Param(com, "@line4         ", new StringFormat(15) , i1065.line4);
			club.DB.Param(com, "@line6         ", new StringFormat(15) , i1065.line6);
			club.DB.Param(com, "@line10        ", new StringFormat(15) , i1065.line10);
			club.DB.Param(com, "@line11        ", new StringFormat(15) , i1065.line11);
			club.DB.Param(com, "@line13        ", new StringFormat(15) , i1065.line13);
			club.DB.Param(com, "@line17        ", new StringFormat(15) , i1065.line17);
			club.DB.Param(com, "@line18        ", new StringFormat(15) , i1065.line18);
			club.DB.Param(com, "@line19        ", new StringFormat(15) , i1065.line19);
			// The header must be inserted before @@IDENTITY is read, or the value read back would
			// belong to an earlier insert.
			com.ExecuteNonQuery();
			// report id
			using (IDataReader reader = club.DB.Cmd(
						   "select @@IDENTITY").ExecuteReader())
			{
				// @@IDENTITY returns the last identity value produced on this connection in any
				// table, and it is parsed from its text form.
				if (reader.Read())
					reportId = int.Parse(reader[0].ToString());
			}
			// When no id was obtained, the method returns without writing partner rows and leaves
			// the header row in place. Otherwise the id serves only as this gate and as the return
			// value, because partner rows are keyed by club and line, not by report id.
			if (reportId == 0) return 0;
			// partners
			com = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_MO_1065_ATT1 (    " +
				"	tmo3_club,    " +
				"	tmo3_line,    " +
				"	tmo3_name,    " +
				"	tmo3_resident, " +
				"	tmo3_ssn, " +
				"	tmo3_share, " +
				"	tmo3_adjustment)  " +
				"values (   " +
				"	@club,    " +
				"	@line,    " +
				"	@name,    " +
				"	@resident, " +
				"	@ssn, " +
				"	@share, " +
				"	@adjustment) ");
			// getNumOfPartners() is evaluated on every pass; with zero partners only the header is
			// written.
			for (int i = 0; i < i1065.getNumOfPartners(); i++)
			{
				C1065record_MO rec = i1065.getPartner(i);
				// Clearing the parameters lets the one command be reused, so each pass binds a
				// fresh set instead of adding to the previous pass's parameters.
				com.Parameters.Clear();
				club.DB.Param(com, "@club", club.ID);
				club.DB.Param(com, "@line", i);
				club.DB.Param(com, "@name", new StringFormat(50), rec.name);
				club.DB.Param(com, "@resident", rec.resident);
				club.DB.Param(com, "@ssn", new StringFormat(15), rec.ssn);
				club.DB.Param(com, "@share", new StringFormat(15), rec.share);
				club.DB.Param(com, "@adjustment", new StringFormat(15), rec.adjustment);
				com.ExecuteNonQuery();
			}
			return reportId;
		}	
		
		// MO
		public ArrayList MembersWithK1s_MO()
		{
			IDbCommand com = club.DB.Cmd(
				"select tmo2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MO_K1 " +
				"  where tmo2_club =      @club");
			club.DB.Param(com, "@club", club.ID);
			// All members are loaded once, and each K1 row is then matched by a linear scan, so
			// the cost grows with K1 rows times members.
			ArrayList allMembers = club.loadAllMembers();
			ArrayList k1members = new ArrayList();
			using (IDataReader reader = com.ExecuteReader())
			{
				while (reader.Read())
				{
					// The direct cast requires the column to come back as a 32-bit integer.
					int id = (int)reader["tmo2_member"];
					foreach (Member m in allMembers) {
						if (m.ID == id) {
							// K1 rows whose member id matches no loaded Member are skipped
							// silently, and two K1 rows for the same member add that member twice.
							k1members.Add(m);
							break;
						}
					}
				}
			}
			return k1members;	
		}	
				
		#endregion 1065

		#region NY

		/// <summary>
		/// Builds a scan line from the form id (10 characters), the tax id (9 characters) and a
		/// check digit, with two spaces between the parts.
		/// </summary>
		private string ScanLineNY(string form_id, string tax_id)
		{
			// Dashes are removed before the length checks, so "12-3456789" counts as nine
			// characters.
			tax_id = tax_id.Replace("-", "");
			form_id = form_id.Replace("-", "");
			// Longer ids keep their leftmost characters, and shorter ids are left-padded with
			// zeros. For example, a form id "1234" becomes "0000001234".
			if (form_id.Length > 10) form_id = form_id.Substring(0, 10);
			if (form_id.Length < 10) {
				int len = form_id.Length;
				for (int i = 0; i < 10 - len; i++) form_id = "0" + form_id;
			}
			if (tax_id.Length > 9) tax_id = tax_id.Substring(0, 9);
			// The tax id is padded the same way, so an empty SSN becomes "000000000".
			if (tax_id.Length < 9) {
				int len = tax_id.Length;
				for (int i = 0; i < 9 - len; i++) tax_id = "0" + tax_id;
			}
			int s = 0;
			// Each digit is weighted by its 1-based position. A non-digit character adds nothing,
			// but it still takes its position.
			for (int i = 0; i < tax_id.Length; i++) {
				int d = 0;
				if (int.TryParse(tax_id[i].ToString(), out d)) {
					s = s + d * (i + 1);
				}
			}
			int rem;
			// Only the remainder is used; the quotient is discarded.
			Math.DivRem(s, 9, out rem);
			// Because the remainder is 0 to 8, the check digit is always 1 to 9, and a remainder
			// of 0 gives 9. For example, "123456789" sums to 1·1+2·2+…+9·9 = 285, 285 mod 9 = 6,
			// so the check digit is 3. All zeros give 9.
			int cc = 9 - rem;
			string s1 = form_id + "  " + tax_id + "  " + cc;
			return s1;			
		}
		/// <summary>
		/// Replaces the saved NY return for this club. Both delete statements run inside the
		/// transaction with the insert, so a failure in the calculation or the insert leaves the
		/// saved return in place. The partner table is cleared before the header table.
		/// </summary>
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
				bool y2003, bool y2004,
				string Reason,
				bool Audit,
				string TFInterest,
				string GovInterest,
				Hashtable ssnmembers,
				Hashtable residents,
				Hashtable residents2,
				Hashtable residents3,
				Hashtable partner_status)
		{
			C204NY temprep = new C204NY();
			// The calculation runs before the transaction opens, so an exception here touches no
			// saved rows. The y2003 and y2004 arguments fill the overload's y2005 and y2006
			// positions.
			CalculateReportNY(
				ClubName,
				EIN,
				Street,
				City,
				State,
				Zip,
				FoundingDate,
				NewAddress,
				C1,
				Amended,
				Final,
				y2003,
				y2004,
				Reason,
				Audit,
				TFInterest,
				GovInterest,
				ssnmembers,
				residents,
				residents2,
				residents3,
				partner_status,
				out temprep);
			// The deletes and the insert run inside this transaction, so they are committed or
			// rolled back together.
			using (club.DB.BeginTran())
			{
				IDbCommand com = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_NY_204_ATT1 " +
					"        where tny2_club =      @club");
				club.DB.Param(com, "@club", club.ID);
				com.ExecuteNonQuery();
				com = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_NY_204 " +
					"             where tny1_club =      @club");
				club.DB.Param(com, "@club", club.ID);
				com.ExecuteNonQuery();
				// The insert follows both deletes, so the club ends up with only the freshly
				// calculated return.
				Insert204_NY(temprep);

				club.DB.CommitTran();
			}
		}

        /// <summary>
        /// Computes the return into i204 without saving anything; the other overload does the
        /// saving.
        /// </summary>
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
				bool y2005, bool y2006,
				string Reason,
				bool Audit,
				string TFInterest,
				string GovInterest,
				Hashtable ssnmembers,
				Hashtable residents,
				Hashtable residents2,
				Hashtable residents3,
				Hashtable partner_status,
				out C204NY i204)
		{
			// load other reports' data
			C1065 i1065 = new C1065();
			CSchedD iSchedD = new CSchedD();
			// Runs before any of the totals and member data below are read.
			Load(i1065, iSchedD);

			i204 = new C204NY();

			// club type
			i204.c1_1 = (C1 == 1);
			// C1 selects one of five club-type boxes; a value outside 1–5 leaves all five
			// unchecked.
			i204.c1_2 = (C1 == 2);
			i204.c1_3 = (C1 == 3);
			i204.c1_4 = (C1 == 4);
			i204.c1_5 = (C1 == 5);

			// club header
			i204.c2_1 = NewAddress;
			// c2_2 is set only for a founding year of 2007; otherwise it keeps its default.
			if (FoundingDate.Year == 2007) i204.c2_2 = true;
			// Formats the date with dashes, for example 03-15-2007.
			i204.date_started = FoundingDate.ToString("MM-dd-yyyy");
			i204.c2_3 = Amended;
			i204.c2_4 = Final;
			i204.reason = Reason;

			i204.c3_1 = y2005;	// TY2005
			// Each year is recorded as a complementary pair, so exactly one box of each pair is
			// checked.
			i204.c3_2 = !y2005;	// NOT TY2005
			i204.c3_3 = y2006;	// TY2006
			i204.c3_4 = !y2006;	// NOT TY2006
			
			double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i204.line107a);
			i204.line107b = i204.line107a != 0 ? "3" : "";
			i204.line107_num = i204.line107a != 0 ? "3" : "";
			i204.line108 = i204.line107a;
			double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i204.line109a);
			i204.line109b = i204.line109a != 0 ? "3" : "";
			i204.line109_num = i204.line109a != 0 ? "3" : "";
			i204.line110 = i204.line109a;

			// Section L
			i204.lineL = IsThereAWithdrawalThisYear();
			// Section N
			i204.lineN = Audit;

			// totals
			double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			// Dividends combine the regular and money-market dividend categories.
			double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double scg = GetDistributionTotal(TAccount.DIST_US_STCG);
			double lcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
			// The charity and expense totals are negated, and line99 adds both negated values. For
			// example, totals of −100 and −250 give line99 = 350.
			double addback = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double income = GetDistributionTotal(TAccount.DIST_INCOME);
			double expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double tax_exempt = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double non_deduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			// For example, 10,000 distributed less 200 of nondeductible expense and 300 of
			// tax-exempt interest gives 9,500 for line106.
			double distributed = totalDistributed - non_deduct - tax_exempt;
			i204.line91 = interest;
			i204.line92 = dividend;
			i204.line94 = scg;
			i204.line95 = lcg;
			i204.line97 = income;
			i204.line99 = addback + expense;
			i204.line102 = tax_exempt + non_deduct;
			i204.line103 = TotalCashWithdrawn;
			i204.line104 = TotalStockWithdrawn;
			i204.line106 = distributed;

			// header
			i204.p1_scan_line = ScanLineNY("2041071248", EIN);
			i204.p2_scan_line = ScanLineNY("2042071248", EIN);
			i204.p3_scan_line = ScanLineNY("2043071248", EIN);
			i204.p4_scan_line = ScanLineNY("2044071248", EIN);
			i204.p5_scan_line = ScanLineNY("2045071248", EIN);
			i204.p6_scan_line = ScanLineNY("2046071248", EIN);
			i204.p7_scan_line = ScanLineNY("2047071248", EIN);
			i204.p8_scan_line = ScanLineNY("2048071248", EIN);
			i204.patt_scan_line = ScanLineNY("2441071248", EIN);

			// gencnt counts every included partner that is not limited, including partners with no
			// status entry.
			int gencnt = 0;
			int ltdcnt = 0;
			foreach (int memid in Members.Keys)
			{
				DistMember dr = (DistMember)Members[memid];
				// The fallback SSN is written into the shared DistMember object, and only when its
				// own SSN is empty.
				if (dr.SSN == "" && ssnmembers.ContainsKey(memid))
					dr.SSN = (string)ssnmembers[memid];
				double smstartun = totalStartUnits;
				double smendun = totalEndUnits;
				// End totals below 0.003 units are treated as zero, so such a residue gives every
				// member a 0 end percent instead of a share of it. Start totals are not clamped.
				if (smendun < 0.003) smendun = 0;
				double sumstartpluandan = totalStartUnitsPlusAnnounced;
				double sumendpluandan = totalEndUnitsPlusAnnounced;
				if (sumendpluandan < 0.003) sumendpluandan = 0;
				// percent
				double memstartpercent = smstartun == 0 ? 0.0 :
					(double)(100.0 * dr.StartUnits / smstartun);
				// Each percent is 100 × member units / total, or 0 when the total is zero. For
				// example, 25 of 200 end units gives 12.5.
				double memendpercent = smendun == 0 ? 0.0 :
					(double)(100.0 * dr.EndUnits / smendun);
				double memstartpluspercent = sumstartpluandan == 0 ? 0.0 :
					(double)(100.0 * dr.StartUnitsPlusAnnounced / sumstartpluandan);
				double memendpluspercent = sumendpluandan == 0 ? 0.0 :
					(double)(100.0 * dr.EndUnitsPlusAnnounced / sumendpluandan);
				// A member with all four percents under 0.00001 and no allocations is skipped
				// entirely and counts toward neither partner tally.
				if (Math.Abs(memstartpercent) >= 0.00001 ||
					Math.Abs(memendpercent) >= 0.00001 ||
					Math.Abs(memstartpluspercent) >= 0.00001 ||
					Math.Abs(memendpluspercent) >= 0.00001 ||
					MemberHasAllocations(memid))
				{
					C204record_NY dn = new C204record_NY();
					dn.id = memid;
					dn.name = dr.FirstName + " " + dr.LastName;
					// The two street lines are joined with a space, so an empty Street2 leaves a
					// trailing space.
					dn.address1 = dr.Street1 + " " + dr.Street2;
					dn.city = dr.City;
					dn.state = dr.State;
					dn.zip = dr.Zip;
					dn.ssn = dr.SSN;

					// percentage
					dn.percent = memendpercent;
					dn.d1_1 = Math.Round(memstartpercent, 2);
					dn.d1_2 = Math.Round(memstartpercent, 2);
					dn.d1_3 = Math.Round(memstartpluspercent, 2);
					dn.d2_1 = Math.Round(memendpercent, 2);
					dn.d2_2 = Math.Round(memendpercent, 2);
					dn.d2_3 = Math.Round(memendpluspercent, 2);
					// Residency codes are compared as text: "1" means full-year and "2" means
					// part-year. A member absent from a table is a nonresident, while a member
					// present with any other code gets none of these flags.
					dn.nys_full = (residents.Contains(memid) && residents[memid].ToString() == "1");
					dn.nyc_full = (residents2.Contains(memid) && residents2[memid].ToString() == "1");
					dn.yonkers_full = (residents3.Contains(memid) && residents3[memid].ToString() == "1");
					dn.nys_part = (residents.Contains(memid) && residents[memid].ToString() == "2");
					dn.nyc_part = (residents2.Contains(memid) && residents2[memid].ToString() == "2");
					dn.yonkers_part = (residents3.Contains(memid) && residents3[memid].ToString() == "2");
					dn.nys_nonres = !residents.Contains(memid);
					dn.yonkers_nonres = !residents3.Contains(memid);

					// A member is final when the end-plus-announced percent rounds to 0 at two
					// places; for example, 0.004 rounds to 0.00. lineG mirrors this.
					dn.final = Math.Round(memendpluspercent, 2) == 0;
					dn.amended = Amended;
					dn.lineG = dn.final;

					// member totals
					double m_interest = GetMemberAllocation(memid, TAccount.DIST_INTEREST);
					double m_dividend = GetMemberAllocation(memid, TAccount.DIST_DIVIDEND)
						+ GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);
					double m_scg = GetMemberAllocation(memid, TAccount.DIST_US_STCG);
					double m_lcg = GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
					double m_income = GetMemberAllocation(memid, TAccount.DIST_INCOME);
					// Member amounts use the same categories and negations as the club totals
					// above.
					double m_addback = -GetMemberAllocation(memid, TAccount.DIST_CHARITY);
					double m_expense = -GetMemberAllocation(memid, TAccount.DIST_EXPENSE);
					double m_tax_free = GetMemberAllocation(memid, TAccount.DIST_TAX_FREE_INTEREST);
					double m_non_deduct = GetMemberAllocation(memid, TAccount.DIST_EXPENSE_NODEDUCT);
					dn.line_5 = m_interest;
					dn.line_6 = m_dividend;
					dn.line_8 = m_scg;
					dn.line_9 = m_lcg;
					dn.line_11 = m_income;
					dn.line_13 = m_addback + m_expense;
					dn.line_16 = m_tax_free + m_non_deduct;
					dn.line_17 = dr.CashWithdrawn;
					dn.line_18 = dr.StockWithdrawn;
					// The member's share of line107a is rounded to cents. For example, 12.5% of
					// 840 gives 105.00, and line_21 gets the same value.
					dn.line_21 = dn.line_20a = Math.Round(dn.percent * i204.line107a / 100, 2);
					dn.line_20_num = dn.line_20a != 0 ? "3" : "";
					dn.line_20b = dn.line_20a != 0 ? "3" : "";
					dn.line_23 = dn.line_22a = Math.Round(dn.percent * i204.line109a / 100, 2);
					dn.line_22_num = dn.line_22a != 0 ? "3" : "";
					dn.line_22b = dn.line_22a != 0 ? "3" : "";
					// The member scan lines use the member's SSN, which is padded to nine zeros
					// when empty.
					dn.p1_scan_line = ScanLineNY("1181071248", dn.ssn);
					dn.p2_scan_line = ScanLineNY("1182071248", dn.ssn);
					dn.p3_scan_line = ScanLineNY("1183071248", dn.ssn);
					dn.p4_scan_line = ScanLineNY("1184071248", dn.ssn);

					// Status "1" marks a general partner and "2" a limited one, and any limited
					// partner sets lineJ.
					dn.lineD_general = (partner_status.ContainsKey(memid) && partner_status[memid].ToString() == "1");
					dn.lineD_limited = (partner_status.ContainsKey(memid) && partner_status[memid].ToString() == "2");
					if (dn.lineD_limited)
					{
						i204.lineJ = true;
						ltdcnt++;
					}
					else
						gencnt++;

					i204.addPartner(dn);
				}
			}
			// These counts reflect only the members that passed the inclusion test above.
			i204.line106f_1 = gencnt;
			i204.line106f_2 = ltdcnt;

			// line106 goes to the general column only when general partners outnumber limited
			// ones; a tie, including 0 and 0, puts it in line106b_2.
			if (gencnt > ltdcnt) i204.line106b_1 = i204.line106;
			else i204.line106b_2 = i204.line106;

			i204.club_name = ClubName;
			i204.club_address = Street;
			i204.club_city = City;
			i204.club_state = State;
			i204.club_zip = Zip;
			// The EIN is stored as given, dashes included, while the scan lines use it with the
			// dashes removed.
			i204.club_ein = EIN;
		}
		#endregion NY
		#endregion Tax Printer report

    }
}
