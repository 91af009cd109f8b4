/*
 * Reads and writes the stored MO return and its per-partner attachment rows for the current club.
 * It also builds the NY return object from the club's distribution totals and per-member
 * allocations. Every query filters on club.ID, and every table name gets club.DB.Prefix in front
 * of it. Insert1065_MO writes a header row and then numbered attachment rows, and get1065_MO reads
 * those rows back in the same numbered order. For NY, the out-parameter overload of
 * CalculateReportNY fills a C204NY, and the other overload replaces the club's stored NY rows with
 * it. ScanLineNY builds the scan-line text for each page, ending in a computed check digit.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
		//----------------------------------------
		public C1065MO get1065_MO()
		//----------------------------------------
		{
			IDbCommand cmd;
			IDataReader dr;
			// A new object is returned even when the club has no stored row, so callers cannot
			// tell "not generated" from this result alone; AlreadyGenerated_MO answers that
			// question.
			ReportTaxPrinter2008.C1065MO mo1065=new C1065MO();

			//------------------
			// Get 1065
			//------------------
			cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX08_MO_1065 "+
				"  where tmo1_club =     @club" );
			club.DB.Param(cmd,"@club"		,club.ID);
			using (dr=cmd.ExecuteReader())
			{
				// Only the first matching row is read. If there is none, every header field keeps
				// its default and the attachment query below still runs.
				if (dr.Read())
				{
					// Each value is cast directly from the reader, so a column holding DBNull
					// throws InvalidCastException instead of yielding a default.
					mo1065.is_amended=(bool)dr["tmo1_is_amended"];
					mo1065.is_final=(bool)dr["tmo1_is_final"];
					mo1065.is_name_change=(bool)dr["tmo1_is_name_change"];
					mo1065.c4=(bool)dr["tmo1_c4"];
					mo1065.c5=(bool)dr["tmo1_c5"];
					mo1065.c6=(bool)dr["tmo1_c6"];
					mo1065.c7=(bool)dr["tmo1_c7"];
					mo1065.addition=(bool)dr["tmo1_addition"];
					mo1065.subtraction=(bool)dr["tmo1_subtraction"];
					mo1065.club_name=(string)dr["tmo1_club_name"];
					mo1065.club_addr1=(string)dr["tmo1_club_addr1"];
					mo1065.club_addr2=(string)dr["tmo1_club_addr2"];
					mo1065.club_ein=(string)dr["tmo1_club_ein"];
					mo1065.line4=(string)dr["tmo1_line4"];
					mo1065.line6=(string)dr["tmo1_line6"];
					mo1065.line10=(string)dr["tmo1_line10"];
					mo1065.line11=(string)dr["tmo1_line11"];
					mo1065.line13=(string)dr["tmo1_line13"];
					mo1065.line17=(string)dr["tmo1_line17"];
					mo1065.line18=(string)dr["tmo1_line18"];
					mo1065.line19=(string)dr["tmo1_line19"];

				}
			}

			//------------------
			// Get attachments
			//------------------
			cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX08_MO_1065_ATT1 "+
				"  where tmo3_club =     @club "+
				"  order by tmo3_line " );

			club.DB.Param(cmd,"@club"		,club.ID);
			using (dr=cmd.ExecuteReader())
			{
				while (dr.Read())
				{
					mo1065.addPartner(
						(string)	dr["tmo3_name"],
						(bool)		dr["tmo3_resident"],
						(string)	dr["tmo3_ssn"],
						(string)	dr["tmo3_share"],
						(string)	dr["tmo3_adjustment"]
						);
				}
			}
			
			return mo1065;
		}
		//----------------------------------------
		public bool AlreadyGenerated_MO()
		//----------------------------------------
		{
			IDbCommand cmd;
			IDataReader dr;
			bool found=false;

			// The query selects every column, but only whether a first row exists is used.
			cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX08_MO_1065 "+
				"  where tmo1_club =     @club" );

			club.DB.Param(cmd,"@club"		,club.ID);
			using (dr=cmd.ExecuteReader())
			{
				if (dr.Read())
				{
					// At least one header row for this club counts as generated. Duplicate rows
					// still give true.
					found=true;
				}
			}

			return found;
		}
		//----------------------------------------
		private void InsertK1_MO(ReportTaxPrinter2008.CNRP_MO k1 )
		//----------------------------------------
		{
			// The member id goes into tmo2_member, and MembersWithK1s_MO later matches that column
			// against club members.
			int memId=k1.memId;

			IDbCommand cmd=club.DB.Cmd("insert into " + club.DB.Prefix +"ICA_TAX08_MO_K1 ( "+
				"tmo2_club          , "+
				"tmo2_member        , "+
				"tmo2_club_name     , "+
				"tmo2_club_ein      , "+
				"tmo2_member_name   , "+
				"tmo2_ssn           , "+
				"tmo2_line5         , "+
				"tmo2_line11        , "+
				"tmo2_line13a       , "+
				"tmo2_line13b       , "+
				"tmo2_line5_k1      , "+
				"tmo2_line11_k1     , "+
				"tmo2_line13a_k1    , "+
				"tmo2_line13b_k1    , "+
				"tmo2_t_line6       , "+
				"tmo2_t_line10      , "+
				"tmo2_t_line13      , "+
				"tmo2_t_line17      , "+
				"tmo2_t_line18      , "+
				"tmo2_t_line19      , "+
				"tmo2_line18        , "+
				"tmo2_line19        )"+
				" values ( "+
				"@club         , "+
				"@member       , "+
				"@club_name    , "+
				"@club_ein     , "+
				"@member_name  , "+
				"@ssn          , "+
				"@line5        , "+
				"@line11       , "+
				"@line13a      , "+
				"@line13b      , "+
				"@line5_k1     , "+
				"@line11_k1    , "+
				"@line13a_k1   , "+
				"@line13b_k1   , "+
				"@t_line6      , "+
				"@t_line10     , "+
				"@t_line13     , "+
				"@t_line17     , "+
				"@t_line18     , "+
				"@t_line19     , "+
				"@line18       , "+
				"@line19       ) " );
			
			// Club and member ids are passed without a StringFormat. Each text value is passed
			// with the size given in its StringFormat (50 for names, 20 for EIN/SSN, 15 for
			// amounts).
			club.DB.Param(cmd,"@club"			,club.ID);
			club.DB.Param(cmd,"@member"			,memId);
			club.DB.Param(cmd,"@club_name "		,new StringFormat(50),	k1.club_name);
			club.DB.Param(cmd,"@club_ein "		,new StringFormat(20),	k1.club_ein);
			club.DB.Param(cmd,"@member_name "	,new StringFormat(50),	k1.member_name);
			club.DB.Param(cmd,"@ssn "			,new StringFormat(20),	k1.ssn);
			club.DB.Param(cmd,"@line5 "			,new StringFormat(15),	k1.line5);
			club.DB.Param(cmd,"@line11 "		,new StringFormat(15),	k1.line11);
			club.DB.Param(cmd,"@line13a "		,new StringFormat(15),	k1.line13a);
			club.DB.Param(cmd,"@line13b "		,new StringFormat(15),	k1.line13b);
			club.DB.Param(cmd,"@line5_k1 "		,new StringFormat(15),	k1.line5_k1);
			club.DB.Param(cmd,"@line11_k1 "		,new StringFormat(15),	k1.line11_k1);
			club.DB.Param(cmd,"@line13a_k1 "	,new StringFormat(15),	k1.line13a_k1);
			club.DB.Param(cmd,"@line13b_k1 "	,new StringFormat(15),	k1.line13b_k1);
			club.DB.Param(cmd,"@t_line6 "		,new StringFormat(15),	k1.t_line6);
			club.DB.Param(cmd,"@t_line10 "		,new StringFormat(15),	k1.t_line10);
			club.DB.Param(cmd,"@t_line13 "		,new StringFormat(15),	k1.t_line13);
			club.DB.Param(cmd,"@t_line17 "		,new StringFormat(15),	k1.t_line17);
			club.DB.Param(cmd,"@t_line18 "		,new StringFormat(15),	k1.t_line18);
			club.DB.Param(cmd,"@t_line19 "		,new StringFormat(15),	k1.t_line19);
			club.DB.Param(cmd,"@line18 "		,new StringFormat(15),	k1.line18);
			club.DB.Param(cmd,"@line19 "		,new StringFormat(15),	k1.line19);
			
			// This writes a single row and makes no check for an existing K1 row for the same club
			// and member.
			cmd.ExecuteNonQuery();

		}
		//----------------------------------------
		private int Insert1065_MO(ReportTaxPrinter2008.C1065MO i1065 )
		//----------------------------------------
		{
			// Stays 0 unless the identity query below returns a row, and 0 is the value callers
			// get when no attachments were written.
			int lastID=0;

			IDbCommand cmd=club.DB.Cmd("insert into " + club.DB.Prefix +"ICA_TAX08_MO_1065 ( "+
				"    tmo1_club           , "+
				"    tmo1_is_amended    , "+
				"    tmo1_is_final      , "+
				"    tmo1_is_name_change, "+
				"    tmo1_c4            , "+
				"    tmo1_c5            , "+
				"    tmo1_c6            , "+
				"    tmo1_c7            , "+
				"    tmo1_addition      , "+
				"    tmo1_subtraction   , "+
				"    tmo1_club_name     , "+
				"    tmo1_club_addr1    , "+
				"    tmo1_club_addr2    , "+
				"    tmo1_club_ein      , "+
				"    tmo1_line4         , "+
				"    tmo1_line6         , "+
				"    tmo1_line10        , "+
				"    tmo1_line11        , "+
				"    tmo1_line13        , "+
				"    tmo1_line17        , "+
				"    tmo1_line18        , "+
				"    tmo1_line19        )"+
				" values ( "+
				"   @club           , "+
				"    @is_amended     , "+
				"    @is_final       , "+
				"    @is_name_change , "+
				"    @c4             , "+
				"    @c5             , "+
				"    @c6             , "+
				"    @c7             , "+
				"    @addition       , "+
				"    @subtraction    , "+
				"    @club_name      , "+
				"    @club_addr1     , "+
				"    @club_addr2     , "+
				"    @club_ein       , "+
				"    @line4          , "+
				"    @line6          , "+
				"    @line10         , "+
				"    @line11         , "+
				"    @line13         , "+
				"    @line17         , "+
				"    @line18         , "+
				"    @line19         ) " );

			// The boolean flags are passed as they are. Every text field is sized through
			// StringFormat: 100 for club identity fields and 15 for line amounts.
			club.DB.Param(cmd,"@club"				,club.ID);
			club.DB.Param(cmd,"@is_amended     "	,i1065.is_amended);
			club.DB.Param(cmd,"@is_final       "	,i1065.is_final);
			club.DB.Param(cmd,"@is_name_change "	,i1065.is_name_change);
			club.DB.Param(cmd,"@c4             "	,i1065.c4);
			club.DB.Param(cmd,"@c5             "	,i1065.c5);
			club.DB.Param(cmd,"@c6             "	,i1065.c6);
			club.DB.Param(cmd,"@c7             "	,i1065.c7);
			club.DB.Param(cmd,"@addition       "	,i1065.addition);
			club.DB.Param(cmd,"@subtraction    "	,i1065.subtraction);
			club.DB.Param(cmd,"@club_name      "	,new StringFormat(100),	i1065.club_name);
			club.DB.Param(cmd,"@club_addr1     "	,new StringFormat(100),	i1065.club_addr1);
			club.DB.Param(cmd,"@club_addr2     "	,new StringFormat(100),	i1065.club_addr2);
			club.DB.Param(cmd,"@club_ein       "	,new StringFormat(100),	i1065.club_ein);
			club.DB.Param(cmd,"@line4          "	,new StringFormat(15),	i1065.line4);
			club.DB.Param(cmd,"@line6          "	,new StringFormat(15),	i1065.line6);
			club.DB.Param(cmd,"@line10         "	,new StringFormat(15),	i1065.line10);
			club.DB.Param(cmd,"@line11         "	,new StringFormat(15),	i1065.line11);
			club.DB.Param(cmd,"@line13         "	,new StringFormat(15),	i1065.line13);
			club.DB.Param(cmd,"@line17         "	,new StringFormat(15),	i1065.line17);
			club.DB.Param(cmd,"@line18         "	,new StringFormat(15),	i1065.line18);
			club.DB.Param(cmd,"@line19         "	,new StringFormat(15),	i1065.line19);

			cmd.ExecuteNonQuery();

			// SQL Server's @@IDENTITY returns the last identity value generated on this
			// connection. The header insert must run right before this query, or the value could
			// belong to another insert.
			using (IDataReader dr=club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if(dr.Read())
				{
					// The value is read through ToString and int.Parse, so an identity returned as
					// a decimal, such as 42, becomes 42.
					lastID=(int.Parse(dr[0].ToString()));
				}
			}

			// Without an identity value, the method stops before writing any partner rows and
			// reports 0.
			if (lastID==0)
			{
				return 0;
			}

			// One command is reused for every partner. Its parameters are cleared and re-added on
			// each pass so the values from the previous partner do not carry over.
			cmd=club.DB.Cmd("insert into " + club.DB.Prefix +"ICA_TAX08_MO_1065_ATT1 ( "+
				"    tmo3_club, "+
				"    tmo3_line, "+
				"    tmo3_name, "+
				"    tmo3_resident, "+
				"	tmo3_ssn, "+
				"	tmo3_share, "+
				"	tmo3_adjustment)"+
				" values ( "+
				"   @club, "+
				"    @line, "+
				"    @name, "+
				"    @resident, "+
				"	@ssn, "+
				"	@share, "+
				"	@adjustment) " );

			// With zero partners the loop does not run, and the header id is still returned.
			for(int i=0;i<i1065.getNumOfPartners();i++)
			{
				ReportTaxPrinter2008.C1065record_MO record=i1065.getPartner(i);

				cmd.Parameters.Clear();
				
				club.DB.Param(cmd,"@club"			,club.ID);
				club.DB.Param(cmd,"@line"			,i);
				club.DB.Param(cmd,"@name"			,new StringFormat(50), record.name);
				club.DB.Param(cmd,"@resident"		,record.resident);
				club.DB.Param(cmd,"@ssn"			,new StringFormat(15),record.ssn);
				club.DB.Param(cmd,"@share"			,new StringFormat(15),record.share);
				club.DB.Param(cmd,"@adjustment"		,new StringFormat(15),record.adjustment);

				cmd.ExecuteNonQuery();
			}
			return lastID;
		}
		//----------------------------------------
		public ArrayList MembersWithK1s_MO()
		//----------------------------------------
		{
			IDbCommand cmd;

			cmd=club.DB.Cmd(
				"select tmo2_member "+
				"  from "+club.DB.Prefix+"ICA_TAX08_MO_K1 "+
				"  where tmo2_club =     @club" );

			club.DB.Param(cmd,"@club"		,club.ID);

			IDataReader dr;

			// Each K1 row's member id is matched by a linear search of all loaded club members.
			// The cost grows with rows × members.
			ArrayList membersWithK1s=new ArrayList();
			// Every club member is loaded once up front instead of querying for each K1 row.
			ArrayList clubMembers=club.loadAllMembers();
			
			using (dr=cmd.ExecuteReader())
			{
				while(dr.Read())
				{
					int id=(int)dr["tmo2_member"];
					// An id with no matching club member adds nothing. If the same member has two
					// K1 rows, that member is added twice, in reader order.
					foreach(Member clubMember in clubMembers)
					{
						if(clubMember.ID==id)
						{
							membersWithK1s.Add(clubMember);
							// The search stops at the first member with a matching ID, so at most
							// one member is added per K1 row.
							break;
						}
					}
				}
			}
			return membersWithK1s;
		}
		//----------------------------------------
		private string ScanLineNY(string form_id,string tax_id)
		//----------------------------------------
		{
			// Hyphens are removed before the lengths are checked. A null tax_id or form_id throws
			// here.
			tax_id = tax_id.Replace("-","");
			form_id = form_id.Replace("-","");
			// The form id is forced to exactly 10 characters: longer values are cut from the right
			// and shorter ones are zero-padded on the left, so "123" becomes "0000000123".
			if (form_id.Length>10)
			{
				form_id=form_id.Substring(0,10);
			}
			if (form_id.Length<10)
			{
				int a,b;
				a = form_id.Length;
				for (b=0;b<(10-a);b++)
				{
					form_id = "0" + form_id;
				}
			}
			// The tax id is forced to exactly 9 characters the same way, so "12345" becomes
			// "000012345".
			if (tax_id.Length>9)
			{
				tax_id=tax_id.Substring(0,9);
			}
			if (tax_id.Length<9)
			{
				int a,b;
				a = tax_id.Length;
				for (b=0;b<(9-a);b++)
				{
					tax_id = "0" + tax_id;
				}
			}
			// This is a weighted digit sum where position i+1 is the weight. A non-digit adds
			// nothing but still uses up its position's weight.
			int sum=0;
			for (int i=0;i<tax_id.Length;i++)
			{
				int d = 0;
				char c = tax_id[i];
				if (int.TryParse(c.ToString() ,out d))
				{
					sum = sum + (d * (i+1));
				}
			}
			int r=0;
			// The check digit is 9 minus (sum mod 9). For tax id "12-3456789", the sum is
			// 1·1+2·2+…+9·9 = 285, 285 mod 9 = 6, and the digit is 3. When the remainder is 0 the
			// digit is 9, so it always falls in 1–9.
			System.Math.DivRem(sum,9,out r);
			sum = 9 - r;
			// The result is the padded form id, two spaces, the padded tax id, two spaces and the
			// check digit, e.g. "0000000123  123456789  3".
			string scn = 	 form_id + "  " + tax_id + "  " + sum;
			return scn;
		}
		//----------------------------------------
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
			bool y2003, 
			bool y2004, 
			string Reason, 
			bool Audit, 
			string TFInterest, 
			string GovInterest, 
			Hashtable ssnmembers,
			Hashtable residents,
			Hashtable residents2,
			Hashtable residents3,
			Hashtable partner_status
			)
		//----------------------------------------
		{
			ReportTaxPrinter2008.C204NY i204;

			IDbCommand cmd;

			// All calculation happens in the out-parameter overload. This overload only persists
			// the C204NY it produces.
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
				out i204);

			// The deletes and the insert run inside a transaction, so a failed insert leaves the
			// old rows in place.
			using (club.DB.BeginTran())
			{
				// Attachment rows are deleted before the header rows, and both deletes use the
				// same club filter as the insert that follows.
				cmd=club.DB.Cmd(
					"delete from " + club.DB.Prefix +"ICA_TAX08_NY_204_ATT1 "+
					"        where tny2_club =     @club" );
				club.DB.Param(cmd,"@club"		,club.ID);
				cmd.ExecuteNonQuery();

				cmd=club.DB.Cmd(
					"delete from " + club.DB.Prefix +"ICA_TAX08_NY_204 "+
					"        where tny1_club =     @club" );
				club.DB.Param(cmd,"@club"		,club.ID);
				cmd.ExecuteNonQuery();

				Insert204_NY(i204);

				club.DB.CommitTran();
			}

		}
		//----------------------------------------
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
			out ReportTaxPrinter2008.C204NY i204
			)
		//----------------------------------------
		{
			ReportTaxPrinter2008.C1065 i1065=new C1065();
			ReportTaxPrinter2008.CSchedD sd=new CSchedD();

			Load(i1065,sd);

			i204=new ReportTaxPrinter2008.C204NY();

			// At most one of the five flags is set, and only when C1 is between 1 and 5. Any other
			// value leaves all five false.
			i204.c1_1=(C1==1 ? true : false);
			i204.c1_2=(C1==2 ? true : false);
			i204.c1_3=(C1==3 ? true : false);
			i204.c1_4=(C1==4 ? true : false);
			i204.c1_5=(C1==5 ? true : false);

			i204.c2_1=NewAddress;
			// The flag is set only for a founding year of 2008 and is never cleared here. Founding
			// on March 5, 2007 gives date_started "03-05-2007".
			if (FoundingDate.Year==2008)
			{
				i204.c2_2=true;
			}
			i204.date_started=FoundingDate.ToString("MM-dd-yyyy");
			i204.c2_3=Amended;
			i204.c2_4=Final;
			i204.reason=Reason;

			// Each pair is complementary, so exactly one box of each pair is true.
			i204.c3_1=y2005;
			i204.c3_2=!y2005;
			i204.c3_3=y2006;
			i204.c3_4=!y2006;
			
			// The parse uses the current culture. Text that fails to parse gives 0, which leaves
			// line107_num empty and makes each member's line_20a 0.
			double.TryParse(TFInterest,System.Globalization.NumberStyles.Number,null,out i204.line107a);
			i204.line107b=(i204.line107a!=0 ? "" : "");
			i204.line107_num=(i204.line107a!=0 ? "3" : "");
			i204.line108=i204.line107a;

			double.TryParse(GovInterest,System.Globalization.NumberStyles.Number,null,out i204.line109a);
			i204.line109b=(i204.line109a!=0 ? "" : "");
			i204.line109_num=(i204.line109a!=0 ? "3" : "");
			i204.line110=i204.line109a;

			i204.lineL= IsThereAWithdrawalThisYear();
			
			i204.lineN=Audit;

			// These totals are club-wide. The per-member loop below repeats the same categories
			// through GetMemberAllocation.
			double taxableInterest=this.GetDistributionTotal(TAccount.DIST_INTEREST);
			double ordinaryDividends = this.GetDistributionTotal(TAccount.DIST_DIVIDEND)
				+this.GetDistributionTotal(TAccount.DIST_MMDIVIDEND); 
			double qualifiedDividends = this.GetDistributionTotal(TAccount.DIST_QDIVIDEND); 
			double stShortGain = this.GetDistributionTotal(TAccount.DIST_US_STCG);
			double ltLongGain = this.GetDistributionTotal(TAccount.DIST_US_LTCG);
			double stShortGainPost55 = this.GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double ltLongGainPost55 = this.GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double lt5Gain = this.GetDistributionTotal(TAccount.DIST_US_5YCG);
			double otherDeductions = -this.GetDistributionTotal(TAccount.DIST_CHARITY);
			double otherIncome = this.GetDistributionTotal(TAccount.DIST_INCOME);
			double otherExpenses = -this.GetDistributionTotal(TAccount.DIST_EXPENSE);
			double taxCredits = this.GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double taxfreeInterest = this.GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double expenseNoDeduct = this.GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			// For example, totalDistributed 1000 with 50 non-deductible expense and 200 tax-free
			// interest gives 750.
			double entityTF=totalDistributed-expenseNoDeduct-taxfreeInterest;	

			i204.line91=taxableInterest;
			i204.line92=ordinaryDividends;
			i204.line94=stShortGain;
			i204.line95=ltLongGain;
			i204.line97=otherIncome;
			i204.line99=otherDeductions+otherExpenses;
			i204.line102=taxfreeInterest+expenseNoDeduct;
			i204.line103=this.TotalCashWithdrawn;
			i204.line104=this.TotalStockWithdrawn;
			i204.line106=entityTF;

			// Each page's scan line pairs a fixed form id with the club EIN, so all pages share
			// one tax id and one check digit.
			i204.p1_scan_line = ScanLineNY("2041071248",EIN);
			i204.p2_scan_line = ScanLineNY("2042071248",EIN);
			i204.p3_scan_line = ScanLineNY("2043071248",EIN);
			i204.p4_scan_line = ScanLineNY("2044071248",EIN);
			i204.p5_scan_line = ScanLineNY("2045071248",EIN);
			i204.p6_scan_line = ScanLineNY("2046071248",EIN);
			i204.p7_scan_line = ScanLineNY("2047071248",EIN);
			i204.p8_scan_line = ScanLineNY("2048071248",EIN);
			i204.patt_scan_line = ScanLineNY("2441071248",EIN);

			int limpartners=0;
			int genpartners=0;
			
			foreach (int id in this.Members.Keys)
			{
				DistMember m = (DistMember)(this.Members[id]);
				// A stored SSN is kept. The supplied map fills it only when the stored value is
				// blank.
				if (m.SSN=="" && ssnmembers.ContainsKey(id))
				{
					m.SSN=(string)(ssnmembers[id]);
				}
				double totalStartUnits=this.totalStartUnits;
				double totalEndUnits=this.totalEndUnits;
				// End totals below 0.003 are treated as zero, so a leftover unit residue gives 0%
				// instead of a huge percentage from dividing by a tiny number.
				if (totalEndUnits<0.003)
				{
					totalEndUnits=0;
				}
				double totalStartUnitsPlusAnnounced=this.totalStartUnitsPlusAnnounced;
				double totalEndUnitsPlusAnnounced=this.totalEndUnitsPlusAnnounced;
				if (totalEndUnitsPlusAnnounced<0.003)
				{
					totalEndUnitsPlusAnnounced=0;
				}
				// Each percentage is this member's share of the matching total. For example, 25
				// start units out of 200 gives 12.5, and a zero total gives 0.
				double pct1 = totalStartUnits==0 ? 0 : 100 * m.StartUnits / totalStartUnits;
				double pct2 = totalEndUnits==0 ? 0 : 100 * m.EndUnits / totalEndUnits;
				double pct3 = totalStartUnitsPlusAnnounced==0 ? 0 : 100 * m.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnounced;
				double pct4 = totalEndUnitsPlusAnnounced==0 ? 0 : 100 * m.EndUnitsPlusAnnounced / totalEndUnitsPlusAnnounced;
				// A member is reported when any of the four shares is at least 1e-05 in size, or
				// when allocations exist even with all shares at zero.
				if (!(Math.Abs(pct1) < 1e-05 
					&& Math.Abs(pct2) < 1e-05
					&& Math.Abs(pct3) < 1e-05
					&& Math.Abs(pct4) < 1e-05)
					|| this.MemberHasAllocations( id ))
				{
					ReportTaxPrinter2008.C204record_NY m2=new ReportTaxPrinter2008.C204record_NY();

					m2.id=id;
					m2.name=m.FirstName+" "+m.LastName;
					m2.address1=m.Street1+" "+m.Street2;
					m2.city=m.City;
					m2.state=m.State;
					m2.zip=m.Zip;
					m2.ssn=m.SSN;
					m2.percent=pct2;

					// Residency codes are "1" for full and "2" for part. A member missing from the
					// table is neither, and any other code leaves both false.
					m2.nys_full=(residents.Contains(id) ? (residents[id].ToString()=="1") : false);
					m2.nyc_full=(residents2.Contains(id) ? (residents2[id].ToString()=="1") : false);
					m2.yonkers_full=(residents3.Contains(id) ? (residents3[id].ToString()=="1") : false);

					m2.nys_part=(residents.Contains(id) ? (residents[id].ToString()=="2") : false);
					m2.nyc_part=(residents2.Contains(id) ? (residents2[id].ToString()=="2") : false);
					m2.yonkers_part=(residents3.Contains(id) ? (residents3[id].ToString()=="2") : false);

					// The non-resident flags depend only on whether the id is absent from the
					// table, not on its code.
					m2.nys_nonres=!residents.Contains(id);
					m2.yonkers_nonres=!residents3.Contains(id);

					// A member counts as final when the end share including announced units rounds
					// to 0.00, so 0.004% is final and 0.005% is not.
					m2.final=(Math.Round(pct4,2)==0?  true:false);

					m2.amended=Amended;
					m2.lineG=m2.final;

					m2.d1_1=Math.Round(pct1,4);
					m2.d1_2=Math.Round(pct1,4);
					m2.d1_3=Math.Round(pct3,4);

					m2.d2_1=Math.Round(pct2,4);
					m2.d2_2=Math.Round(pct2,4);
					m2.d2_3=Math.Round(pct4,4);

					double member_taxableInterest=this.GetMemberAllocation(id,TAccount.DIST_INTEREST);
					double member_ordinaryDividends = this.GetMemberAllocation(id,TAccount.DIST_DIVIDEND)
						+this.GetMemberAllocation(id,TAccount.DIST_MMDIVIDEND); 
					double member_qualifiedDividends = this.GetMemberAllocation(id,TAccount.DIST_QDIVIDEND); 
					double member_stShortGain = this.GetMemberAllocation(id,TAccount.DIST_US_STCG);
					double member_stShortGainPost55 = this.GetMemberAllocation(id,TAccount.DIST_US_STCG_POST_55);
					double member_ltLongGain = this.GetMemberAllocation(id,TAccount.DIST_US_LTCG);
					double member_ltLongGainPost55 = this.GetMemberAllocation(id,TAccount.DIST_US_LTCG_POST_55);
					double member_lt5Gain = this.GetMemberAllocation(id,TAccount.DIST_US_5YCG);
					double member_otherIncome = this.GetMemberAllocation(id,TAccount.DIST_INCOME);
					double member_charitableContributions = -this.GetMemberAllocation(id,TAccount.DIST_CHARITY);
					double member_otherExpenses = -this.GetMemberAllocation(id,TAccount.DIST_EXPENSE);
					double member_entityTF=(this.TotalForTax)*pct2/100;
					double member_taxCredits = this.GetMemberAllocation(id,TAccount.DIST_FOREIGN_TAX);
					double member_taxfreeInterest = this.GetMemberAllocation(id,TAccount.DIST_TAX_FREE_INTEREST);
					double member_expenseNoDeduct = this.GetMemberAllocation(id,TAccount.DIST_EXPENSE_NODEDUCT);

					m2.line_5=member_taxableInterest;
					m2.line_6=member_ordinaryDividends;
					m2.line_8=member_stShortGain;
					m2.line_9=member_ltLongGain;
					m2.line_11=member_otherIncome;
					m2.line_13=member_charitableContributions+member_otherExpenses;
					m2.line_16=member_taxfreeInterest+member_expenseNoDeduct;
					m2.line_17=m.CashWithdrawn;
					m2.line_18=m.StockWithdrawn;

					// The member's share of the club amount is rounded to cents: 12.5% of 400
					// gives 50.00.
					m2.line_20a=(Math.Round((m2.percent * i204.line107a/100),2));
					m2.line_20_num=(m2.line_20a!=0 ? "3" : "");
					m2.line_20b=(m2.line_20a!=0 ? "" : "");
					m2.line_21=m2.line_20a;

					m2.line_22a=((Math.Round(m2.percent * i204.line109a/100,2)));
					m2.line_22_num=(m2.line_22a!=0 ? "3" : "");
					m2.line_22b=(m2.line_22a!=0 ? "" : "");
					m2.line_23=m2.line_22a;

					// A status code of "1" means general and "2" means limited. A missing or other
					// code sets neither flag.
					m2.lineD_general=(partner_status.ContainsKey(id) ? partner_status[id].ToString()=="1" : false);
					m2.lineD_limited=(partner_status.ContainsKey(id) ? partner_status[id].ToString()=="2" : false);

					// Any limited partner sets lineJ. Every member that is not limited, including
					// one with no status, is counted as general.
					if (m2.lineD_limited)
					{
						i204.lineJ=true;
						limpartners++;
					}
					else
					{
						genpartners++;
					}

					// The member pages use the member's SSN as the tax id, so each member's scan
					// lines carry their own check digit.
					m2.p1_scan_line = ScanLineNY("1181071248",m2.ssn);
					m2.p2_scan_line = ScanLineNY("1182071248",m2.ssn);
					m2.p3_scan_line = ScanLineNY("1183071248",m2.ssn);
					m2.p4_scan_line = ScanLineNY("1184071248",m2.ssn);

					i204.addPartner(m2);
				}
			}

			i204.line106f_1=genpartners;
			i204.line106f_2=limpartners;
			// The entity amount goes to 106b_1 only when general partners outnumber limited ones.
			// A tie such as 3 and 3 sends it to 106b_2.
			if (genpartners>limpartners)
			{
				i204.line106b_1=i204.line106;
			}
			else
			{
				i204.line106b_2=i204.line106;
			}

			// The club identity fields come straight from the arguments and are not looked up from
			// stored data.
			i204.club_name=ClubName;
			i204.club_address=Street;
			i204.club_city=City;
			i204.club_state=State;
			i204.club_zip=Zip;
			i204.club_ein=EIN;


			return;
		}
	}
}
