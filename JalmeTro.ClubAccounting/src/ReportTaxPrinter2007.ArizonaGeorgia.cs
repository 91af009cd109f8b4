using System;
using System.Data;
using System.Collections;

using JalmeTro;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007:Report
	{
		public void CalculateReportAZ(
			string ClubName, 
			string EIN, 
			string Street,
			string City,
			string State,
			string Zip,
			
			DateTime FoundingDate,
			bool C1,
			string C2_Text,
			string C3_Text,
			bool C4,
			string C5_Text,
			bool C6,
			string C6_Text,
			string C7_Text,
			string C8_Text,
			string C9_Text,
			
			bool Amended,
			Hashtable ssnmembers, //Hashtable of ssn to member id
			Hashtable residents,	//Hashtable of members (residents of this state)
			out C165AZ i165,
			out ArrayList K1s)
		{
			//Load the information on the C1065 and Sched D
			//so that we can get at the distributions.
			C1065 c1065 = new C1065();
			CSchedD cSchedD = new CSchedD();
			Load(c1065, cSchedD);

			i165 = new C165AZ();
			
			string a_remainder = Street;
			string b_remainder = City;
			string c_remainder = Zip;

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
			
			double.TryParse(C8_Text, System.Globalization.NumberStyles.Number,
				null, out i165.a2);
			double.TryParse(C9_Text, System.Globalization.NumberStyles.Number,
				null, out i165.b3);
			
			i165.start_date = StartDate.ToString("MM/dd/yy");
            i165.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");
			
			string ar_club_name = ClubName;
			string ar_club_addr1 = a_remainder;
			string ar_club_addr2 = b_remainder + " " + c_remainder;
			
			string ar_ein, club_start_date;
			
			club_start_date = FoundingDate.ToString("MM/dd/yyyy");
			
			string[] ph = {"", ""};
            ph[0] = EIN.Split('-')[0];
            
			if(EIN.Split('-').Length > 1)
				ph[1] = EIN.Split('-')[1];
			else
			{
				if(ph[0].Length > 2)
				{
					ph[1] = ph[0].Substring(2);
					ph[0] = ph[0].Substring(0,2);
				}
			}
			ar_ein = ph[0] + " " + ph[1];
			
			double INTEREST, DIV, STCG, LTCG, FiveYCG, DIST_INCOME,
				CHARITY_DONATION, INVESTMENT_EXP,
				FOREIGN_TAX, TAX_FREE_INTEREST,
				NON_DEDUC_EXPENSE;
					
			INTEREST = GetDistributionTotal(TAccount.DIST_INTEREST);
			DIV = GetDistributionTotal(TAccount.DIST_DIVIDEND)
				+ GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			STCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			LTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			FiveYCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
			DIST_INCOME = GetDistributionTotal(TAccount.DIST_INCOME);
			CHARITY_DONATION = GetDistributionTotal(TAccount.DIST_CHARITY);
			INVESTMENT_EXP = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			FOREIGN_TAX = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			TAX_FREE_INTEREST = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			NON_DEDUC_EXPENSE = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			
			double doc5 = 0;
			
			int found = Members.Keys.Count;
			
			i165.amended = Amended;
			
			i165.generated = true;
			
			i165.club_name = ar_club_name;
			i165.club_addr1 = ar_club_addr1;
			i165.club_addr2 = ar_club_addr2;
			i165.ein = ar_ein;
			i165.club_start_date = club_start_date;
			
			//These only count towards state members.
			i165.num_of_partners_r = residents.Count;
			i165.num_of_partners_nr = found - residents.Count;
			
			i165.adj1 = doc5;
			i165.adj2 = i165.a2;
			i165.adj3 = doc5 + i165.a2;
			i165.adj4 = i165.b3;
			i165.adj5 = doc5 + i165.a2 - i165.b3;
			i165.adj6 = i165.a2 - i165.b3;
			
			K1s = new ArrayList();
			foreach(int memId in Members.Keys)
			{
				DistMember distMember = (DistMember)Members[memId];

				C165K1_AZ k1 = new C165K1_AZ();
				double tUnit1, tUnit2, tUnitPlus1, tUnitPlus2;
				tUnit1 = this.totalStartUnits;
				tUnit2 = this.totalEndUnits;
				if(tUnit2 < 0.003)	//Sts Added
					tUnit2 = 0.0;				//Sts Added
				tUnitPlus1	= this.totalStartUnitsPlusAnnounced;	//Sts Added
				tUnitPlus2	= this.totalEndUnitsPlusAnnounced;		//Sts Added
				if(tUnitPlus2 < 0.003)						//Sts Added
					tUnitPlus2 = 0.0;									//Sts Added
				
				//Allocation factors (share)
				double Res1, Res2, Res1Plus, Res2Plus;
				Res1		= tUnit1 != 0.0 ? 100.0 * distMember.StartUnits / tUnit1 : 0.0;
				Res2		= tUnit2 != 0.0 ? 100.0 * distMember.EndUnits / tUnit2 : 0.0;
				Res1Plus	= tUnitPlus1 != 0.0 ? 100.0 * distMember.StartUnitsPlusAnnounced / tUnitPlus1 : 0.0;
				Res2Plus	= tUnitPlus2 != 0.0 ? 100.0 * distMember.EndUnitsPlusAnnounced / tUnitPlus2 : 0.0;

				if(	Math.Abs(Res1) >= 0.00001 ||
					Math.Abs(Res2) >= 0.00001 ||
					Math.Abs(Res1Plus) >= 0.00001 ||     //Add 5/2/05
					Math.Abs(Res2Plus) >= 0.00001 ||     //Add 5/2/05
					MemberHasAllocations(memId) == true	//Sts Added - allow to save if allocations exist
					)									//Sts Added
				{
					bool Withdrawn = distMember.Withdrawn;
					
					if(distMember.SSN == "" && ssnmembers.ContainsKey(memId))
						distMember.SSN = (string)ssnmembers[memId];
					
					string r1 = distMember.FirstName + " " + distMember.LastName;
					string r2 = distMember.Street1 + " " + distMember.Street2;
					string r3 = distMember.City + ", "
						+ distMember.State + " " + distMember.Zip;
					string r4 = distMember.SSN;
					
					string d2 = ClubName;
					string d3 = Street;
					string d4 = City + " " + Zip;
					
					k1.ssn = r4;
					k1.addr1 = r1;
					k1.addr2 = r2;
					k1.addr3 = r3;
					
					k1.ein = club.EIN;
					
					k1.club_addr1 = d2;
					k1.club_addr2 = d3;
					k1.club_addr3 = d4;
					
					k1.ppb = Math.Round(Res1, 2).ToString("0.00");
					k1.plb = Math.Round(Res1, 2).ToString("0.00");
					k1.pob = Math.Round(Res1, 2).ToString("0.00");
					k1.ppa = Math.Round(Res2, 2).ToString("0.00");
					k1.pla = Math.Round(Res2, 2).ToString("0.00");
					k1.poa = Math.Round(Res2, 2).ToString("0.00");
					
					k1.amended = Amended;
					
					k1.line12a = Math.Round(i165.adj6 * Res2 / 100, 2).ToString("0.00");
					
					k1.start_date = StartDate.ToString("MM/dd/yy");
					k1.end_date = EndDate.AddDays(-1).ToString("MM/dd/yy");
					
					k1.line1 = i165.adj6;
					k1.line2 = Res2 / 100;
					k1.line3 = k1.line2 * k1.line1;
					
					k1.resident = residents.ContainsKey(memId);
					
					k1.memId = memId;
					
					K1s.Add(k1);
				} //Sts Added
			}
		}
		
		public C165K1_AZ
			get165K1_AZ(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				" from " + club.DB.Prefix + "ICA_TAX07_AZ_K1" +
				" where taz2_club = " +
				" 	@club" +
				" and taz2_member=@member");
			
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			
			C165K1_AZ k1 = new C165K1_AZ();
			
			using(IDataReader r = cmd.ExecuteReader())
			{
				if(r.Read())
				{
					k1.start_date = (string) r["taz2_start_date"];
					k1.end_date = (string) r["taz2_end_date"];
					
					k1.amended = (bool) r["taz2_amended"];
					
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
			}
			return k1;

		}
		
		//And we need to be able to get the header information from the database
		public C165AZ 
			get165_AZ()
		{
			
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				" from " + club.DB.Prefix + "ICA_TAX07_AZ_165" +
				" where taz1_club = " +
				" 	@club");
			
			club.DB.Param(cmd, "@club", club.ID);
			
			C165AZ rt = new C165AZ();
			using(IDataReader r = cmd.ExecuteReader())
				if(r.Read())
				{
					rt.start_date = (string) r["taz1_start_date"];
					rt.end_date = (string) r["taz1_end_date"];
					
					rt.amended = (bool) r["taz1_amended"];
					
					rt.club_name = (string) r["taz1_club_name"];
					rt.club_addr1 = (string) r["taz1_club_addr1"];
					rt.club_addr2 = (string) r["taz1_club_addr2"];
					rt.ein = (string) r["taz1_ein"];
					
					rt.first_return = (bool) r["taz1_first_return"];
					rt.address_change = (bool) r["taz1_address_change"];
					
					rt.num_of_partners_r = (int) r["taz1_num_of_partners_r"];
					rt.num_of_partners_nr = (int) r["taz1_num_of_partners_nr"];
					rt.club_start_date = (string) r["taz1_club_start_date"];
					
					rt.c1 = (bool) r["taz1_c1"];
					rt.c2 = (bool) r["taz1_c2"];
					rt.c3 = (bool) r["taz1_c3"];
					rt.c4 = (bool) r["taz1_c4"];
					rt.c5 = (bool) r["taz1_c5"];
					
					rt.c2_text = (string) r["taz1_c2_text"];
					rt.c3_text = (string) r["taz1_c3_text"];
					rt.c5_text = (string) r["taz1_c5_text"];
					
					rt.c6_text = (string) r["taz1_c6_text"];
					rt.c7_text = (string) r["taz1_c7_text"];
					
					rt.adj1 = (double) (decimal) r["taz1_adj1"];
					rt.adj2 = (double) (decimal) r["taz1_adj2"];
					rt.adj3 = (double) (decimal) r["taz1_adj3"];
					rt.adj4 = (double) (decimal) r["taz1_adj4"];
					rt.adj5 = (double) (decimal) r["taz1_adj5"];
					rt.adj6 = (double) (decimal) r["taz1_adj6"];
					
					rt.a2 = (double) (decimal) r["taz1_a2"];
					rt.b3 = (double) (decimal) r["taz1_b3"];

				}
			
			return rt;
		}
		
		public bool 
			AlreadyGenerated_AZ()
		{
			//Determines if there is already records that have
			//been generated for this club.
			
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				" from " + club.DB.Prefix + "ICA_TAX07_AZ_165" +
				" where taz1_club = " +
				" 	@club");
			
			club.DB.Param(cmd, "@club", club.ID);
			
			using(IDataReader r = cmd.ExecuteReader())
				if(r.Read())
				{
					return true;
				}
			return false;
		}
		
		//Writes our return results to the database.
		//Makes it easier to go about page 1 and page 2 work.
		private void InsertK1_AZ(C165K1_AZ k1)
		{
			int memID = k1.memId;
			
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_AZ_K1 (" +
				"    taz2_club       , \n" +      
				"	taz2_member     , \n" +      
				"    taz2_start_date ,\n" +
				"    taz2_end_date   ,\n" +
				"    taz2_amended    ,\n" +
				"    taz2_ssn        ,\n" +
				"    taz2_ein        ,\n" +
				"    taz2_addr1      ,\n" +
				"    taz2_addr2      ,\n" +
				"    taz2_addr3      ,\n" +
				"    taz2_club_addr1 ,\n" +
				"    taz2_club_addr2 ,\n" +
				"    taz2_club_addr3 ,\n" +
				"    taz2_ppb        ,\n" +
				"    taz2_plb        ,\n" +
				"    taz2_pob        ,\n" +
				"    taz2_ppa        ,\n" +
				"    taz2_pla        ,\n" +
				"    taz2_poa        ,\n" +
				"    taz2_line1      ,\n" +
				"    taz2_line2      ,\n" +
				"    taz2_line3      ,\n" +
				"    taz2_line12a    ,\n" +
				"    taz2_memId      ,\n" +
				"    taz2_resident   )" +
				"  values " +
				"(   @club           , \n" +
				"	@member         ,\n" +
				"    @start_date ,\n" +
				"    @end_date   ,\n" +
				"    @amended    ,\n" +
				"    @ssn        ,\n" +
				"    @ein        ,\n" +
				"    @addr1      ,\n" +
				"    @addr2      ,\n" +
				"    @addr3      ,\n" +
				"    @club_addr1 ,\n" +
				"    @club_addr2 ,\n" +
				"    @club_addr3 ,\n" +
				"    @ppb        ,\n" +
				"    @plb        ,\n" +
				"    @pob        ,\n" +
				"    @ppa        ,\n" +
				"    @pla        ,\n" +
				"    @poa        ,\n" +
				"    @line1      ,\n" +
				"    @line2      ,\n" +
				"    @line3      ,\n" +
				"    @line12a    ,\n" +
				"    @memId      ,\n" +
				"    @resident   ) ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memID);
			club.DB.Param(cmd, "@start_date", new StringFormat(30), k1.start_date);
			club.DB.Param(cmd, "@end_date", new StringFormat(30), k1.end_date);
			club.DB.Param(cmd, "@amended", k1.amended);
			club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
			club.DB.Param(cmd, "@ein", new StringFormat(100), k1.ein);
			club.DB.Param(cmd, "@addr1", new StringFormat(100), k1.addr1);
			club.DB.Param(cmd, "@addr2", new StringFormat(100), k1.addr2);
			club.DB.Param(cmd, "@addr3", new StringFormat(100), k1.addr3);
			club.DB.Param(cmd, "@club_addr1", new StringFormat(100), k1.club_addr1);
			club.DB.Param(cmd, "@club_addr2", new StringFormat(100), k1.club_addr2);
			club.DB.Param(cmd, "@club_addr3", new StringFormat(100), k1.club_addr3);
			club.DB.Param(cmd, "@ppb", new StringFormat(15), k1.ppb);
			club.DB.Param(cmd, "@plb", new StringFormat(15), k1.plb);
			club.DB.Param(cmd, "@pob", new StringFormat(15), k1.pob);
			club.DB.Param(cmd, "@ppa", new StringFormat(15), k1.ppa);
			club.DB.Param(cmd, "@pla", new StringFormat(15), k1.pla);
			club.DB.Param(cmd, "@poa", new StringFormat(15), k1.poa);
			club.DB.Param(cmd, "@line1", new DecimalFormat(19,6), (decimal) k1.line1);
			club.DB.Param(cmd, "@line2", new DecimalFormat(19,6), (decimal) k1.line2);
			club.DB.Param(cmd, "@line3", new DecimalFormat(19,6), (decimal) k1.line3);
			
			club.DB.Param(cmd, "@line12a", new StringFormat(15), k1.line12a);
			club.DB.Param(cmd, "@memId", k1.memId);
			club.DB.Param(cmd, "@resident", k1.resident);

			cmd.ExecuteNonQuery();
		}
		
		//Returns the ID number of our inserted 165AZ
		private int Insert165_AZ(C165AZ i165)
		{
			int ret = 0;
			
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_AZ_165 (" +
				"      taz1_club,\n" +
				"      taz1_start_date        ,\n" +
				"      taz1_end_date          ,\n" +
				"      taz1_amended           ,\n" +
				"      taz1_club_name         ,\n" +
				"      taz1_club_addr1        ,\n" +
				"      taz1_club_addr2        ,\n" +
				"      taz1_ein               ,\n" +
				"      taz1_first_return      ,\n" +
				"      taz1_address_change    ,\n" +
				"      taz1_num_of_partners_r ,\n" +
				"      taz1_num_of_partners_nr,\n" +
				"      taz1_club_start_date   ,\n" +
				"      taz1_c1                ,\n" +
				"      taz1_c2                ,\n" +
				"      taz1_c3                ,\n" +
				"      taz1_c4                ,\n" +
				"      taz1_c5                ,\n" +
				"      taz1_c2_text           ,\n" +
				"      taz1_c3_text           ,\n" +
				"      taz1_c5_text           ,\n" +
				"      taz1_c6_text           ,\n" +
				"      taz1_c7_text           ,\n" +
				"      taz1_adj1              ,\n" +
				"      taz1_adj2              ,\n" +
				"      taz1_adj3              ,\n" +
				"      taz1_adj4              ,\n" +
				"      taz1_adj5              ,\n" +
				"      taz1_adj6              ,\n" +
				"      taz1_a2                ,\n" +
				"      taz1_b3                )" +
				" 	values " +
				" (     @club,\n" +
				"      @start_date        ,\n" +
				"      @end_date          ,\n" +
				"      @amended           ,\n" +
				"      @club_name         ,\n" +
				"      @club_addr1        ,\n" +
				"      @club_addr2        ,\n" +
				"      @ein               ,\n" +
				"      @first_return      ,\n" +
				"      @address_change    ,\n" +
				"      @num_of_partners_r ,\n" +
				"      @num_of_partners_nr,\n" +
				"      @club_start_date   ,\n" +
				"      @c1                ,\n" +
				"      @c2                ,\n" +
				"      @c3                ,\n" +
				"      @c4                ,\n" +
				"      @c5                ,\n" +
				"      @c2_text           ,\n" +
				"      @c3_text           ,\n" +
				"      @c5_text           ,\n" +
				"      @c6_text           ,\n" +
				"      @c7_text           ,\n" +
				"      @adj1              ,\n" +
				"      @adj2              ,\n" +
				"      @adj3              ,\n" +
				"      @adj4              ,\n" +
				"      @adj5              ,\n" +
				"      @adj6              ,\n" +
				"      @a2                ,\n" +
				"      @b3                ) ");
			
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", new StringFormat(100), i165.start_date);
			club.DB.Param(cmd, "@end_date", new StringFormat(100), i165.end_date);
			club.DB.Param(cmd, "@amended", i165.amended);
			club.DB.Param(cmd, "@club_name", new StringFormat(100), i165.club_name);
			club.DB.Param(cmd, "@club_addr1", new StringFormat(100), i165.club_addr1);
			club.DB.Param(cmd, "@club_addr2", new StringFormat(100), i165.club_addr2);
			club.DB.Param(cmd, "@ein", new StringFormat(100), i165.ein);
			club.DB.Param(cmd, "@first_return", i165.first_return);
			club.DB.Param(cmd, "@address_change", i165.address_change);
			club.DB.Param(cmd, "@num_of_partners_r", i165.num_of_partners_r);
			club.DB.Param(cmd, "@num_of_partners_nr", i165.num_of_partners_nr);
			club.DB.Param(cmd, "@club_start_date", new StringFormat(100), i165.club_start_date);
			club.DB.Param(cmd, "@c1", i165.c1);
			club.DB.Param(cmd, "@c2", i165.c2);
			club.DB.Param(cmd, "@c3", i165.c3);
			club.DB.Param(cmd, "@c4", i165.c4);
			club.DB.Param(cmd, "@c5", i165.c5);
			club.DB.Param(cmd, "@c2_text", new StringFormat(100), i165.c2_text);
			club.DB.Param(cmd, "@c3_text", new StringFormat(100), i165.c3_text);
			club.DB.Param(cmd, "@c5_text", new StringFormat(100), i165.c5_text);
			club.DB.Param(cmd, "@c6_text", new StringFormat(100), i165.c6_text);
			club.DB.Param(cmd, "@c7_text", new StringFormat(100), i165.c7_text);
			club.DB.Param(cmd, "@adj1", new DecimalFormat(19,6), (decimal) i165.adj1);
			club.DB.Param(cmd, "@adj2", new DecimalFormat(19,6), (decimal) i165.adj2);
			club.DB.Param(cmd, "@adj3", new DecimalFormat(19,6), (decimal) i165.adj3);
			club.DB.Param(cmd, "@adj4", new DecimalFormat(19,6), (decimal) i165.adj4);
			club.DB.Param(cmd, "@adj5", new DecimalFormat(19,6), (decimal) i165.adj5);
			club.DB.Param(cmd, "@adj6", new DecimalFormat(19,6), (decimal) i165.adj6);
			club.DB.Param(cmd, "@a2", new DecimalFormat(19,6), (decimal) i165.a2);
			club.DB.Param(cmd, "@b3", new DecimalFormat(19,6), (decimal) i165.b3);
			
			cmd.ExecuteNonQuery();
			
			//now get the id of our inserted 165
			cmd = club.DB.Cmd("select @@IDENTITY");
			using(IDataReader r = cmd.ExecuteReader())
				if(r.Read())
				{
					ret = int.Parse(r[0].ToString());
				}
			
			return ret;
		}
		
		public ArrayList 
			MembersWithK1s_AZ()
		{
			//This is called by our user printer interface and provides
			//a list of members that have an associated K1 with their AZ report
			IDbCommand cmd = club.DB.Cmd(
				"select taz2_member" +
				" from " + club.DB.Prefix + "ICA_TAX07_AZ_K1" +
				" where taz2_club = " +
				" 	@club");
			
			club.DB.Param(cmd, "@club", club.ID);
			
			//Get Members Sorted By Last Name
			ArrayList members = club.loadAllMembers();

			ArrayList withK1 = new ArrayList();
			
			using(IDataReader r = cmd.ExecuteReader())
			{
				while(r.Read())
				{
					int o = (int) r["taz2_member"];
					
					//find o in members
					foreach(Member m in members)
						if(m.ID == o)
						{
							withK1.Add(m);
							break;
						}
				}
			}
			return withK1;
		}

		
		//This exists as a way to generate our report with the
		//Georgia Outputs.  Fortunatly, much of our information
		//has a lot in common with our AZ members.
		public void CalculateReportGA(
			string ClubName, string EIN, string Street, 
			string City, string State, string Zip,
			
			string CountyCode, string County, //Not the used County @ cO:1 Members File
			string OldAddress, //Not in the Members File
			
			bool C1, bool C2, //Not in the MemberFile
			
			string C3_Text, string C4_Text, //Not in the Member File
			string Books, //Not in the Member File
			
			string Telephone, //Not in the Member File
			
			bool Amended, //Not in the Member File
			
			//The output of Contributions/Withdrawals per members 
			//are segregated by state ... from which we need residents
			//and members.
			Hashtable residents, //Hashtable of type members, memID as key
			Hashtable ssnmembers	//Hashtable of memberID as key and SSN as value
			)
		{
			C700GA rt = new C700GA();

			ArrayList K1s = new ArrayList();				//Not touched

			CalculateReportGA(
				ClubName, EIN, Street, City, State, Zip, CountyCode, County,
                OldAddress, C1, C2, C3_Text, C4_Text, Books, Telephone, Amended,
                residents, ssnmembers, out rt, out K1s);

			IDisposable tx = club.DB.BeginTran();
			try
			{
				//remove this tax record
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_GA_K1" +
					"    where tga2_club = @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				
				//remove this tax record
				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_GA_700" +
					" where tga1_club = @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				
				Insert700_GA(rt);
				
				foreach(C700K1_GA k1 in K1s)
					InsertK1_GA(k1);

				club.DB.CommitTran();
			}
			finally
			{
				if(tx != null)
					tx.Dispose();
			}
		}

		//This used to mimic our AZ version but as of 6/8/04, we changed
		//the method to not touch the database.
		public void CalculateReportGA(
			string ClubName, string EIN, string Street, 
			string City, string State, string Zip,
			
			string CountyCode, string County, //Not the used County @ cO:1 Members File
			string OldAddress, //Not in the Members File
			
			bool C1, bool C2, //Not in the MemberFile
			
			string C3_Text, string C4_Text, //Not in the Member File
			string Books, //Not in the Member File
			
			string Telephone, //Not in the Member File
			
			bool Amended, //Not in the Member File
			
			//The output of Contributions/Withdrawals per members 
			//are segregated by state ... from which we need residents
			//and members.
			Hashtable residents, //Hashtable of type members, memID as key
			Hashtable ssnmembers,	//Hashtable of memberID as key and SSN as value
			out C700GA i700,
			out ArrayList K1s)
		{
			//Load the information on the C1065 and Sched D
			//so that we can get at the distributions.
			C1065 c1065 = new C1065();
			CSchedD cSchedD = new CSchedD();
			Load(c1065, cSchedD);
			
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
			
			i700.c1_1 = !Amended;
			i700.c1_2 = Amended;
			i700.c1_3 = C1;
			
			i700.c1_4 = OldAddress.Length > 0;
			
			//This is an assumption - that the all of the members living
			//in this state have been processed together.
			//7/7/05 - there are exceptions when non-resident (Delaware filings)
			i700.c1_6 = residents.Count == 0 ? (Members.Count) > 0 : (Members.Count - residents.Count) > 0;
			i700.c1_7 = !i700.c1_6;
			
			double _C3_Text = 0, _C4_Text = 0; //Text may have trailing $ and , remove safely
			
			double.TryParse(C3_Text, System.Globalization.NumberStyles.Number,
				null, out _C3_Text);
			double.TryParse(C4_Text, System.Globalization.NumberStyles.Number,
				null, out _C4_Text);
			  
			i700.f2_5 = i700.f2_6 = Math.Round(_C3_Text, 0).ToString(); //Whole Number
			i700.f3_3 = i700.f3_4 = Math.Round(_C4_Text, 0).ToString(); //Whole Number
			
			double INTEREST, DIV, STCG, LTCG, FiveYCG, DIST_INCOME;
					
			INTEREST = GetDistributionTotal(TAccount.DIST_INTEREST);
			DIV = GetDistributionTotal(TAccount.DIST_DIVIDEND) 
				+ GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			STCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			LTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			FiveYCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
			DIST_INCOME = GetDistributionTotal(TAccount.DIST_INCOME);
			
					
			//The Wants for Income, interest, dividends, net profit
			
			//Interest Income - if there is some here we will use it,
			//otherwise all of this will come from the DIST_INCOME
			i700.f3_5 = Math.Round(INTEREST, 0).ToString(); 
			
			//Dividend Income
			i700.f3_6 = Math.Round(DIV, 0).ToString();
			
			//Net Short Term Capital Gain (no Net short-term capital losses - as offset)
			i700.f3_7 = Math.Round(STCG, 0).ToString();
			
			//Net long term capital gains (no Net long term capital losses - as offset)
			i700.f3_8 = Math.Round(LTCG + FiveYCG, 0).ToString(); //sts Round added
			
			//Net Profits or (loss) from trade, business, or profession 
			i700.f3_9 = Math.Round(DIST_INCOME, 0).ToString();
			
			//Total
			//We need to exlude foreign tax, tax free interest
			i700.f3_10 = Math.Round(INTEREST + DIV + STCG + LTCG + FiveYCG 
				+ DIST_INCOME, 0).ToString(); //Whole Number sts Round added
			
			//Total Expenses
			i700.f3_11 = i700.f2_5; //Whole Number
			
			//Exempt Organizations Only
			i700.f3_12 = Math.Round(INTEREST + DIV + STCG + LTCG + FiveYCG 
				+ DIST_INCOME + _C3_Text, 0).ToString(); //Whole Number sts Round added
			
			//State Income Taxes
			i700.f3_13 = i700.f3_3; //Whole Number
			
			//Net Taxable Income
			i700.f1_13 = i700.f3_14 = Math.Round(INTEREST + DIV + STCG + LTCG + FiveYCG 
				+ DIST_INCOME + _C3_Text
				- _C4_Text, 0).ToString();  //sts Round added
			
			//Interest, Dividends, Capital Gains, Net Profits
			i700.f1_14 = i700.f1_13;
			
			//Adjustments For Gen Partners
			i700.f1_15 = "0";
			
			i700.f1_16 = i700.f1_13;
			i700.f1_17 = i700.f1_13;
			
			//7/7/05 - in Delaware there does not need to be a local resident
			i700.f1_18 = (residents.Count > 0 ? (Members.Count - residents.Count) : (Members.Count)) + "";
			
			i700.f1_19 = Members.Count + "";
			
			K1s = new ArrayList();
			int count = 0;
			
			//Members are indexed by memberid in the Hashtable
			//with each element of the Hashtable being a DistMember.
			foreach(int memberId in Members.Keys)
			{
				DistMember distMember = (DistMember)Members[memberId];

				//Maps to their SSN in K1
				if(distMember.SSN == "" && ssnmembers.ContainsKey(memberId))
					distMember.SSN = (string)ssnmembers[memberId];

				C700K1_GA k1 = new C700K1_GA();
				double Unit1, Unit2, UnitPlus1, UnitPlus2;
				Unit1		= this.totalStartUnits;
				Unit2		= this.totalEndUnits;
				if(Unit2 < 0.003)	//Sts Added
					Unit2 = 0.0;				//Sts Added
				UnitPlus1	= this.totalStartUnitsPlusAnnounced;	//Sts Added
				UnitPlus2	= this.totalEndUnitsPlusAnnounced;		//Sts Added
				if(UnitPlus2 < 0.003)						//Sts Added
					UnitPlus2 = 0.0;									//Sts Added

				//Allocation factors (share)
				double Res1, Res2, Res1Plus, Res2Plus;
				Res1		= Unit1 != 0.0 ? 100.0 * distMember.StartUnits / Unit1 : 0.0;
				Res2		= Unit2 != 0.0 ? 100.0 * distMember.EndUnits / Unit2 : 0.0;
				Res1Plus	= UnitPlus1 != 0.0 ? 100.0 * distMember.StartUnitsPlusAnnounced/ UnitPlus1 : 0.0;
				Res2Plus	= UnitPlus2 != 0.0 ? 100.0 * distMember.EndUnitsPlusAnnounced / UnitPlus2 : 0.0;
				
				if(	Math.Abs(Res1) >= 0.00001 ||
					Math.Abs(Res2) >= 0.00001 ||
					Math.Abs(Res1Plus) >= 0.00001 ||     //Add 5/2/05
					Math.Abs(Res2Plus) >= 0.00001 ||     //Add 5/2/05
					MemberHasAllocations(memberId) == true	//Sts Added - allow to save if allocations exist
					
					)									//Sts Added
				{
					k1.f1 = distMember.FirstName + " " + distMember.LastName;
					k1.f2 = distMember.Street1 + " " + distMember.Street2;
					k1.f3 = distMember.City + ", " 
						+ distMember.State + " " + distMember.Zip;
					k1.f4 = distMember.SSN;
					k1.f5 = Math.Round(Res2, 2).ToString();
					k1.f7 = (++count).ToString();
					
					//We need to be able to map this k1 to a certain member
					//presenting which k1.f5 amount.
					k1.memId = memberId;

					K1s.Add(k1);
				}
			}
		}
	}
}
