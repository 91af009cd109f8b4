/*
 * Builds Missouri 1065 and Minnesota M3 partnership state returns, with per-member K1 schedules,
 * from the club's distribution data, then stores them in per-club tables and reads them back; it
 * also inserts Maryland 510 rows and lists the members that hold stored Maryland or Minnesota K1s.
 * Each CalculateReport overload without out parameters calls its out-parameter twin to build the
 * objects, then deletes the club's old rows and inserts the new ones inside one transaction. Both
 * builders call Load before they read Members and the unit totals. They turn each member's end
 * units into a percentage of the club total and skip members whose unit shares are all near zero.
 * The get methods read the first matching row into a new object, and return that object blank when
 * no row matches.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Summary description for ReportTaxPrinter2005.
	/// </summary>
	public partial class ReportTaxPrinter2005 : Report
	{
		#region Missouri 1065
		/// <summary>
		/// Inserts one Maryland 510 row for the current club and returns the new row's identity, or
		/// 0 if the identity query returns no row.
		/// </summary>
		private int Insert510_MD(C510MD i510)
		{
			int rval = 0;
			// The column list and the values list each name 24 entries in the same order, so
			// adding or removing a field means editing both lists at the same position.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_MD_510 (" +
				"       tmd1_club           ," +
				"       tmd1_c1_1           ," +
				"       tmd1_c1_2           ," +
				"       tmd1_c2_1           ," +
				"       tmd1_c2_2           ," +
				"       tmd1_c2_3           ," +
				"       tmd1_c2_4           ," +
				"       tmd1_chb_adj        ," +
				"       tmd1_chb_passthrough," +
				"       tmd1_club_name      ," +
				"       tmd1_club_address   ," +
				"       tmd1_club_city      ," +
				"       tmd1_club_state     ," +
				"       tmd1_club_zip       ," +
				"       tmd1_club_ein       ," +
				"       tmd1_date_started   ," +
				"       tmd1_phone          ," +
				"       tmd1_years          ," +
				"       tmd1_residents      ," +
				"       tmd1_non_residents  ," +
				"       tmd1_line2          ," +
				"       tmd1_line4          ," +
				"       tmd1_tf_interest    ," +
				"       tmd1_gov_interest   ) " + 
				"values (" +
				"      @club            ," +
				"       @c1_1            ," +
				"       @c1_2            ," +
				"       @c2_1            ," +
				"       @c2_2            ," +
				"       @c2_3            ," +
				"       @c2_4            ," +
				"       @chb_adj         ," +
				"       @chb_passthrough ," +
				"       @club_name       ," +
				"       @club_address    ," +
				"       @club_city       ," +
				"       @club_state      ," +
				"       @club_zip        ," +
				"       @club_ein        ," +
				"       @date_started    ," +
				"       @phone           ," +
				"       @years           ," +
				"       @residents       ," +
				"       @non_residents   ," +
				"       @line2           ," +
				"       @line4           ," +
				"       @tf_interest     ," +
				"       @gov_interest    )");
			// The club key comes from the current club, not from i510, so the row is filed under
			// whichever club this report is running for.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@c1_1",i510.c1_1);
			club.DB.Param(cmd,"@c1_2",i510.c1_2);
			club.DB.Param(cmd,"@c2_1",i510.c2_1);
			club.DB.Param(cmd,"@c2_2",i510.c2_2);
			club.DB.Param(cmd,"@c2_3",i510.c2_3);
			club.DB.Param(cmd,"@c2_4",i510.c2_4);
			club.DB.Param(cmd,"@chb_adj",i510.chb_adj);
			club.DB.Param(cmd,"@chb_passthrough",i510.chb_passthrough);
			// Every text field is bound at a width of 100 through StringFormat.
			club.DB.Param(cmd,"@club_name",new StringFormat(100),i510.club_name);
			club.DB.Param(cmd,"@club_address",new StringFormat(100),i510.club_address);
			club.DB.Param(cmd,"@club_city",new StringFormat(100),i510.club_city);
			club.DB.Param(cmd,"@club_state",new StringFormat(100),i510.club_state);
			club.DB.Param(cmd,"@club_zip",new StringFormat(100),i510.club_zip);
			club.DB.Param(cmd,"@club_ein",new StringFormat(100),i510.club_ein);
			club.DB.Param(cmd,"@date_started",new StringFormat(100),i510.date_started);
			club.DB.Param(cmd,"@phone",new StringFormat(100),i510.phone);
			club.DB.Param(cmd,"@years",new StringFormat(100),i510.years);
			club.DB.Param(cmd,"@residents",i510.residents);
			club.DB.Param(cmd,"@non_residents",i510.non_residents);
			// The explicit double-to-decimal cast throws OverflowException for NaN, infinity or a
			// value outside the decimal range, so the insert then never runs.
			club.DB.Param(cmd,"@line2",new DecimalFormat(19,6),(decimal)i510.line2);
			club.DB.Param(cmd,"@line4",new DecimalFormat(19,6),(decimal)i510.line4);
			club.DB.Param(cmd,"@tf_interest",new DecimalFormat(19,6),(decimal)i510.tf_interest);
			club.DB.Param(cmd,"@gov_interest",new DecimalFormat(19,6),(decimal)i510.gov_interest);
			cmd.ExecuteNonQuery();
			// On SQL Server @@IDENTITY is the last identity value generated on this connection, so
			// this query must run straight after the insert, before any other insert on the same
			// connection.
			using(IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
				if(dr.Read())
					rval = int.Parse(dr[0].ToString());
			return rval;
		}
		//This method will calculate a 1065 MO with its K1s and store them.
		public void CalculateReportMO(string ClubName,string EIN,string Street,string City,string State,string Zip,
			bool NewAddress,bool Amended,bool Final,string Line4,string Line11,Hashtable ssnmembers, Hashtable residents)
		{
			// The full calculation runs before the transaction opens, so an exception while
			// building the return leaves the stored rows untouched.
			C1065MO i1065;
			ArrayList K1s;
			CalculateReportMO(ClubName,EIN,Street,City,State,Zip,NewAddress,Amended, Final,Line4,Line11,ssnmembers,residents, out i1065, out K1s);
			// The three deletes and all of the inserts share the transaction opened here, and it
			// is committed only after the last K1 insert.
			using(club.DB.BeginTran()) 
			{
				// Old rows are removed child tables first (attachment, then K1, then the 1065) so that
				// no row is left pointing at a parent that is already gone.
				IDbCommand cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MO_1065_ATT1 " +
					"        where tmo3_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MO_K1 " +
					"              where tmo2_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MO_1065 " +
					"             where tmo1_club =      @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();

				// The 1065 row goes in before its K1 rows, which is the reverse of the delete
				// order above.
				Insert1065_MO(i1065);
				// K1s holds only the non-resident members chosen by the calculation, so resident
				// members get no stored K1 row.
				foreach(CNRP_MO k1 in K1s)
				{
					InsertK1_MO(k1);
				}
				club.DB.CommitTran();
			}
		}
		//This method will calculate a 1065 MO and return the created objects.
		public void CalculateReportMO(string ClubName,string EIN,string Street,string City,string State,string Zip,
			bool NewAddress,bool Amended,bool Final,string Line4,string Line11,Hashtable ssnmembers, Hashtable residents,
			out C1065MO i1065, out ArrayList K1s)
		{
			// Load runs before any member data or unit totals are read below.
			C1065 federal1065 = new C1065();
			CSchedD iD = new CSchedD();
			Load(federal1065,iD);
			i1065 = new C1065MO();
			double i4_num = 0;
			double i11_num = 0;
			// A null or unparsable Line4 or Line11 leaves the value at 0, because TryParse outputs
			// 0 on failure; the current culture decides the separators, so under en-US "1,234.56"
			// parses to 1234.56.
			double.TryParse(Line4,System.Globalization.NumberStyles.Number,null,out i4_num);
			double.TryParse(Line11,System.Globalization.NumberStyles.Number,null,out i11_num);

			i1065.is_final = Final;
			i1065.is_amended = Amended;
			i1065.is_name_change = NewAddress;

			//Round these to the nearest dollar
			i4_num = Math.Round(i4_num,0);
			// Math.Round with 0 digits rounds halves to the even neighbour, so 2.5 becomes 2 and
			// 3.5 becomes 4.
			i11_num = Math.Round(i11_num,0);
			
			i1065.line4 = CUtils.getIntPart(i4_num);
			i1065.line6 = i1065.line4;
			i1065.line10 = i1065.line4;
			i1065.line11 = CUtils.getIntPart(i11_num);
			i1065.line13 = i1065.line11;
			i1065.line17 = i1065.line11;

			// Only one of the two branches can run: for example, line4 1500 and line11 1200 set
			// line18 to the 300 difference and mark addition. When the two are equal, neither
			// line18 nor line19 is set, and both flags keep their defaults.
			if(i4_num - i11_num > 0)
			{
				i1065.line18 = CUtils.getIntPart(i4_num - i11_num);
				i1065.addition = true;
			}
			else if(i4_num - i11_num < 0)
			{
				i1065.line19 = CUtils.getIntPart(i11_num - i4_num);
				i1065.subtraction = true;
			}
			i1065.club_name = ClubName;
			i1065.club_addr1 = Street;
			// The second address line joins city and zip with a space; the State argument does not
			// appear on it.
			i1065.club_addr2 = City + " " + Zip;
			i1065.club_ein = EIN;
			
			// c4 is true when either text is non-empty, even if it failed to parse; Line4 and
			// Line11 must be non-null here, because Length is read on both.
			i1065.c4 = (Line4.Length > 0 || Line11.Length > 0);
			i1065.c5 = !i1065.c4;

			// Club totals per distribution type are read once, outside the member loop; dividends
			// combine regular and money-market totals, and charity and expense are sign-flipped
			// the same way as the member amounts below.
			double t_interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double t_dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double t_stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
			double t_ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double t_5ycg = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double t_charity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double t_income = GetDistributionTotal(TAccount.DIST_INCOME);
			double t_exp = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			K1s = new ArrayList();
			foreach(int key in this.Members.Keys)
			{

				DistMember dm = (DistMember) this.Members[key];

				// An end total below .003 is treated as zero so that it gives a 0 share instead of
				// a quotient of a near-zero total; start totals are not clamped this way.
				double TotalStartUnits = this.totalStartUnits;
				double TotalEndUnits = this.totalEndUnits;
				if ( TotalEndUnits < .003)
				{
					TotalEndUnits = 0;
				}
				double TotalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
				double TotalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
				if ( TotalEndUnitsPlusAnnounced < .003)
				{
					TotalEndUnitsPlusAnnounced = 0;
				}

				// Shares are percentages: a member with 25 end units out of 200 gets 12.5.
				double MembersStartUnits = TotalStartUnits != 0 ? 100 * dm.StartUnits / TotalStartUnits : 0;
				double MembersEndUnits   = TotalEndUnits != 0 ? 100 * dm.EndUnits / TotalEndUnits : 0;
				double MembersStartUnitsPlusAnnounced = TotalStartUnitsPlusAnnounced != 0 ? 100 * dm.StartUnitsPlusAnnounced / TotalStartUnitsPlusAnnounced : 0;
				double MembersEndUnitsPlusAnnounced   = TotalEndUnitsPlusAnnounced != 0 ? 100 * dm.EndUnitsPlusAnnounced / TotalEndUnitsPlusAnnounced : 0;

				// A member whose four shares are all under 0.00001 gets neither a partner line nor
				// a K1.
				if (System.Math.Abs(MembersStartUnits) < 0.00001 &&
					System.Math.Abs(MembersEndUnits) < 0.00001 &&
					System.Math.Abs(MembersStartUnitsPlusAnnounced) < 0.00001 &&
					System.Math.Abs(MembersEndUnitsPlusAnnounced) < 0.00001)
				{
					continue;
				}

				string partner_name = dm.FirstName + " " + dm.LastName;
				string partner_ssn = dm.SSN;
			
				// The member's part is their end-unit share of the rounded line4-line11
				// difference. Line4 1500, line11 1200 and a 12.5% share give 300 * 12.5 / 100 =
				// 37.5, which rounds to the even 38.
				string part_share = CUtils.getIntPart(System.Math.Round(System.Math.Abs(i4_num - i11_num) * MembersEndUnits/100,0));
				string part_share_text;
				// A non-empty integer text gets ".00" appended, while an empty one becomes "0.00".
				if(part_share.Length > 0)
				{
					part_share_text = part_share + ".00";
				}
				else
				{
					part_share_text = "0.00";
				}
				// The residency flag is whether the member's key appears in residents, and the
				// share is printed with two decimals, so 12.5 becomes "12.50".
				i1065.addPartner(partner_name,residents.ContainsKey(key),partner_ssn,System.Math.Round(MembersEndUnits,2).ToString("0.00"),part_share_text);
				// Only non-resident members get a K1. The first one sets c6 true and c7 false for
				// the whole return; with no non-residents, both keep their C1065MO defaults.
				if(!residents.ContainsKey(key))
				{
					i1065.c6 = true;
					i1065.c7 = false;

					// Member allocations mirror the club totals above, with the same dividend
					// grouping and the same sign flips, so each pair of club and _k1 lines
					// compares like with like.
					double Member_t_interest = this.GetMemberAllocation(key,TAccount.DIST_INTEREST);
					double Member_t_dividend = this.GetMemberAllocation(key,TAccount.DIST_DIVIDEND) + this.GetMemberAllocation(key,TAccount.DIST_MMDIVIDEND);
					double Member_t_stcg = this.GetMemberAllocation(key,TAccount.DIST_US_STCG);
					double Member_t_ltcg = this.GetMemberAllocation(key,TAccount.DIST_US_LTCG);	
					double Member_t_5ycg = this.GetMemberAllocation(key,TAccount.DIST_US_5YCG);
					double Member_t_charity = -this.GetMemberAllocation(key,TAccount.DIST_CHARITY);
					double Member_t_income = this.GetMemberAllocation(key,TAccount.DIST_INCOME);
					double Member_t_exp = -this.GetMemberAllocation(key,TAccount.DIST_EXPENSE);

					CNRP_MO k1 = new CNRP_MO();
					k1.club_name = i1065.club_name;
					k1.club_ein = i1065.club_ein;
					k1.member_name = dm.FirstName + " " + dm.LastName;
					k1.ssn = dm.SSN;
					k1.line5 = CUtils.getIntPart(t_interest + t_dividend + t_stcg + t_ltcg + t_5ycg );
					k1.line5_k1 = CUtils.getIntPart(Member_t_interest + Member_t_dividend + Member_t_stcg + Member_t_ltcg + Member_t_5ycg );
					k1.line11 = CUtils.getIntPart(t_income);
					k1.line11_k1 = CUtils.getIntPart(Member_t_income);
					k1.line13a = CUtils.getIntPart(t_charity);
					k1.line13a_k1 = CUtils.getIntPart(Member_t_charity);
					k1.line13b = CUtils.getIntPart(t_exp);
					k1.line13b_k1 = CUtils.getIntPart(Member_t_exp);
					// t_line6 is taken from line4, which holds the same value as line6.
					k1.t_line6 = i1065.line4;
					k1.t_line10 = i1065.line10;
					k1.t_line13 = i1065.line13;
					k1.t_line17 = i1065.line17;
					k1.t_line18 = i1065.line18;
					k1.t_line19 = i1065.line19;

					// Since at most one flag is set, the member's part lands on line18 or on
					// line19, and on neither when line4 equals line11.
					if(i1065.addition)
					{
						k1.line18 = part_share;
					}
					if(i1065.subtraction)
					{
						k1.line19 = part_share;
					}
					// memId carries the member key that the stored K1 row is filed under.
					k1.memId = key;
					K1s.Add(k1);
				}
			}
			
		}

		/// <summary>
		/// Reads the first stored Missouri K1 row for the club and member; with no row the result
		/// is a blank CNRP_MO. A NULL column fails its string cast, so every column read must be
		/// filled.
		/// </summary>
		public CNRP_MO getK1_MO(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_MO_K1" +
				"        where tmo2_club =      @club and tmo2_member=@member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);
			CNRP_MO rval = new CNRP_MO();
			using(IDataReader dr = cmd.ExecuteReader())
				if(dr.Read())
				{
					rval.club_name				=  (string)dr["tmo2_club_name"        ];  
					rval.club_ein				=  (string)dr["tmo2_club_ein"         ];
					rval.member_name			=  (string)dr["tmo2_member_name"      ];
					rval.ssn					=  (string)dr["tmo2_ssn"              ];
					rval.line5					=  (string)dr["tmo2_line5"            ];
					rval.line11					=  (string)dr["tmo2_line11"           ];
					rval.line13a				=  (string)dr["tmo2_line13a"          ];
					rval.line13b				=  (string)dr["tmo2_line13b"          ];
					rval.line5_k1				=  (string)dr["tmo2_line5_k1"         ];
					rval.line11_k1				=  (string)dr["tmo2_line11_k1"        ];
					rval.line13a_k1				=  (string)dr["tmo2_line13a_k1"       ];
					rval.line13b_k1				=  (string)dr["tmo2_line13b_k1"       ];
					rval.t_line6				=  (string)dr["tmo2_t_line6"          ];
					rval.t_line10				=  (string)dr["tmo2_t_line10"         ];
					rval.t_line13				=  (string)dr["tmo2_t_line13"         ];
					rval.t_line17				=  (string)dr["tmo2_t_line17"         ];
					rval.t_line18				=  (string)dr["tmo2_t_line18"         ];
					rval.t_line19				=  (string)dr["tmo2_t_line19"         ];
					rval.line18					=  (string)dr["tmo2_line18"           ];
					rval.line19					=  (string)dr["tmo2_line19"           ];

				}
			return rval;
		}
		#endregion

		#region Maryland 510
		/// <summary>
		/// Returns the Member objects whose IDs have a stored Maryland K1 row, in reader order. It
		/// matches each ID by a linear search of loadAllMembers, and an ID with no matching member
		/// is dropped.
		/// </summary>
		public ArrayList MembersWithK1s_MD()
		{
			IDbCommand cmd = club.DB.Cmd("select tmd2_member   from " + club.DB.Prefix + "ICA_TAX05_MD_K1" +
				"  where tmd2_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			ArrayList all = club.loadAllMembers();
			ArrayList rval = new ArrayList();
			using(IDataReader dr = cmd.ExecuteReader())
				while(dr.Read())
				{
					int memID = (int)dr["tmd2_member"];
					foreach(Member m in all)
					{
						if(m.ID == memID)
						{
							rval.Add(m);
							break;
						}
					}
				}
			return rval;
		}

		//This method will calculate an M3 MN with its K1s and store them.
		public void CalculateReportMN(
			string ClubName,string EIN,string Street,string City,string State,
			string Zip,System.DateTime FoundingDate,string OldAddress,string MinnID,
			bool Amended,bool Final, bool LLC
			,string TFInterest
			,string GovInterest, Hashtable ssnmembers)
		{
			// The objects are fully built before the transaction opens, as in the Missouri flow.
			CM3MN M3;
			ArrayList K1s;
			CalculateReportMN(
				ClubName,EIN,Street,City,State,Zip,FoundingDate,
				OldAddress,MinnID,Amended,Final,LLC,TFInterest,GovInterest, ssnmembers,
				out M3,out K1s);
			// The K1 rows are deleted before the M3 row, and the M3 row is inserted before the K1
			// rows, all inside one transaction committed at the end.
			using(club.DB.BeginTran()) 
			{
				IDbCommand cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MN_K1 " +
					"  where tmn2_club = @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MN_M3 " +
					" where tmn1_club = @club");
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				InsertM3_MN(M3);
				foreach(CKPI_MN k1 in K1s)
				{
					InsertK1_MN(k1);
				}
				club.DB.CommitTran();
			}
		}
		//This method will calculate an M3 MN and return the created objects.
		public void CalculateReportMN(
			string ClubName,string EIN,string Street,string City,string State,
			string Zip,System.DateTime FoundingDate,string OldAddress,string MinnID,
			bool Amended,bool Final, bool LLC, 
			string TFInterest, string GovInterest,
			Hashtable ssnmembers, out CM3MN iM3, out ArrayList K1s)
		{
			C1065 i1065 = new C1065();
			CSchedD iD = new CSchedD();
			// Load runs before the member data and unit totals below are read.
			Load(i1065,iD);
			iM3 = new CM3MN();

			iM3.club_name = ClubName; 
			iM3.club_ein  = EIN;
			iM3.club_address = Street;
			iM3.club_city = City;
			iM3.club_state = State;
			iM3.club_zip = Zip;
			iM3.minn_id = MinnID;
			iM3.old_address = OldAddress;
			iM3.c1_1 = Amended;
			iM3.c1_2 = Final;
			iM3.c1_3 = LLC;
			// The founding-year box is set only for a 2005 founding year; otherwise it keeps the
			// CM3MN default.
			if(FoundingDate.Year == 2005)
			{
				iM3.c1_4 = true;
			}
			
			K1s = new ArrayList();
			// Unlike Missouri, this loop applies no residency filter: every member who passes the
			// near-zero check gets a K1.
			foreach(int key in this.Members.Keys)
			{
				DistMember dm = (DistMember) this.Members[key];
				CKPI_MN k1_mn = new CKPI_MN();
				
				double TotalStartUnits = this.totalStartUnits;
				double TotalEndUnits = this.totalEndUnits;
				// End totals below .003 count as zero here too, so the matching shares become 0.
				if ( TotalEndUnits < .003)
				{
					TotalEndUnits = 0;
				}
				double TotalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
				double TotalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
				if ( TotalEndUnitsPlusAnnounced < .003)
				{
					TotalEndUnitsPlusAnnounced = 0;
				}

				double MembersStartUnits = TotalStartUnits != 0 ? 100 * dm.StartUnits / TotalStartUnits : 0;
				double MembersEndUnits   = TotalEndUnits != 0 ? 100 * dm.EndUnits / TotalEndUnits : 0;
				double MembersStartUnitsPlusAnnounced = TotalStartUnitsPlusAnnounced != 0 ? 100 * dm.StartUnitsPlusAnnounced / TotalStartUnitsPlusAnnounced : 0;
				double MembersEndUnitsPlusAnnounced   = TotalEndUnitsPlusAnnounced != 0 ? 100 * dm.EndUnitsPlusAnnounced / TotalEndUnitsPlusAnnounced : 0;

				if (System.Math.Abs(MembersStartUnits) < 0.00001 &&
					System.Math.Abs(MembersEndUnits) < 0.00001 &&
					System.Math.Abs(MembersStartUnitsPlusAnnounced) < 0.00001 &&
					System.Math.Abs(MembersEndUnitsPlusAnnounced) < 0.00001)
				{
					continue;
				}

				// Both interest texts are parsed again on each pass with the same result; a null
				// or unparsable text yields 0.
				double d_TFInterest = 0;
				double.TryParse(TFInterest,System.Globalization.NumberStyles.Number,null,out d_TFInterest);
				double d_GovInterest = 0;
				double.TryParse(GovInterest,System.Globalization.NumberStyles.Number,null,out d_GovInterest);

				// Each interest amount is split by end-unit share and is not rounded, so 800 of
				// tax-free interest at 12.5% gives 100.
				double L4fromTF = d_TFInterest * MembersEndUnits / 100;
				double L4fromGov = d_GovInterest * MembersEndUnits / 100;

				k1_mn.club_ein = EIN;
				k1_mn.club_name = ClubName;
				k1_mn.club_address = Street;
				k1_mn.club_city = City;
				k1_mn.club_state = State;
				k1_mn.club_zip = Zip;
				k1_mn.name = dm.FirstName + " " + dm.LastName;
				k1_mn.ssn = dm.SSN;
				// The two street lines are joined with a space, so an empty Street2 leaves a
				// trailing space.
				k1_mn.address = dm.Street1 + " " + dm.Street2;
				k1_mn.city = dm.City;
				k1_mn.state = dm.State;
				k1_mn.zip = dm.Zip;
				k1_mn.share = MembersEndUnits;
				// Any share below .000001, including a negative one, is stored as 0.
				if ( k1_mn.share < .000001)
				{
					k1_mn.share = 0;
				}
				k1_mn.line1 = L4fromTF;
				k1_mn.line6 = L4fromGov;
				k1_mn.memId = key;
				K1s.Add(k1_mn);
			}
			// The partner count equals the number of K1s built, so skipped members are not
			// counted.
			iM3.num_of_partners = K1s.Count;
		}

		/// <summary>
		/// Reads the first stored Minnesota K1 row for the club and member, or returns a blank
		/// CKPI_MN. The money columns are unboxed as decimal before the double conversion, so they
		/// must come back as decimal values and not NULL.
		/// </summary>
		public CKPI_MN getKPI_MN(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_MN_K1" +
				"  where tmn2_club = @club and tmn2_member = @member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);
			CKPI_MN rval = new CKPI_MN();
			using(IDataReader dr = cmd.ExecuteReader())
				if(dr.Read())
				{
					rval.name = (string)dr["tmn2_name"];                        
					rval.address = (string)dr["tmn2_address"];
					rval.city = (string)dr["tmn2_city"];
					rval.state = (string)dr["tmn2_state"];
					rval.zip = (string)dr["tmn2_zip"];
					rval.ssn = (string)dr["tmn2_ssn"];
					rval.club_name = (string)dr["tmn2_club_name"];
					rval.club_address = (string)dr["tmn2_club_address"];
					rval.club_city = (string)dr["tmn2_club_city"];
					rval.club_state = (string)dr["tmn2_club_state"];
					rval.club_zip = (string)dr["tmn2_club_zip"];
					rval.club_ein = (string)dr["tmn2_club_ein"];
					rval.share = (double)(decimal)dr["tmn2_share"];
					rval.line1 = (double)(decimal)dr["tmn2_line1"];
					rval.line6 = (double)(decimal)dr["tmn2_line6"];
				}
			return rval;
		}

		/// <summary>
		/// Reads the club's first stored M3 row into a new CM3MN, or leaves it blank. The box
		/// columns must come back as bool and the partner count as int for the unboxing casts to
		/// succeed.
		/// </summary>
		public CM3MN getM3_MN()
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_MN_M3" +
				"  where tmn1_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			CM3MN rval = new CM3MN();
			using(IDataReader dr = cmd.ExecuteReader())
				if(dr.Read())
				{
					rval.c1_1 = (bool)dr["tmn1_c1_1"            ];
					rval.c1_2 = (bool)dr["tmn1_c1_2"            ];
					rval.c1_3 = (bool)dr["tmn1_c1_3"            ];
					rval.c1_4 = (bool)dr["tmn1_c1_4"            ];
					rval.club_name = (string)dr["tmn1_club_name"     ];
					rval.club_address = (string)dr["tmn1_club_address"  ];
					rval.club_city = (string)dr["tmn1_club_city"     ];
					rval.club_state = (string)dr["tmn1_club_state"    ];
					rval.club_zip = (string)dr["tmn1_club_zip"      ];
					rval.minn_id = (string)dr["tmn1_minn_id"       ];
					rval.club_ein = (string)dr["tmn1_club_ein"      ];
					rval.old_address = (string)dr["tmn1_old_address"   ];
					rval.num_of_partners = (int)dr["tmn1_num_of_partners"];
				}
			return rval;
		}

		/// <summary>
		/// Reports whether an M3 row exists for the club, by checking only whether the reader
		/// yields a first row.
		/// </summary>
		public bool AlreadyGenerated_MN()
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_MN_M3" +
				"  where tmn1_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			using(IDataReader dr = cmd.ExecuteReader())
				if(dr.Read())
				{
					return true;
				}
			return false;
		}

		/// <summary>
		/// Inserts one Minnesota K1 row keyed by club and by the member key carried in memId; the
		/// 17 columns and 17 values must stay in matching order.
		/// </summary>
		private void InsertK1_MN(CKPI_MN k1)
		{
			int MemId = k1.memId;
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_MN_K1 (" +
				"    tmn2_club         , " +
				"	tmn2_member       ," +
				"    tmn2_name         ," +
				"    tmn2_address      ," +
				"    tmn2_city         ," +
				"    tmn2_state        ," +
				"    tmn2_zip          ," +
				"    tmn2_ssn          ," +
				"    tmn2_club_name    ," +
				"    tmn2_club_address ," +
				"    tmn2_club_city    ," +
				"    tmn2_club_state   ," +
				"    tmn2_club_zip     ," +
				"    tmn2_club_ein     ," +
				"    tmn2_share        ," +
				"    tmn2_line1        ," +
				"    tmn2_line6        " +
				" ) values ( " +
				"   @club         , " +
				"	@member       ," +
				"   @name         ," +
				"   @address      ," +
				"   @city         ," +
				"   @state        ," +
				"   @zip          ," +
				"   @ssn          ," +
				"   @club_name    ," +
				"   @club_address ," +
				"   @club_city    ," +
				"   @club_state   ," +
				"   @club_zip     ," +
				"   @club_ein     ," +
				"   @share        ," +
				"   @line1        ," +
				"   @line6        " +
				") ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemId);
			club.DB.Param(cmd,"@name        ",new StringFormat(100),k1.name);
			club.DB.Param(cmd,"@address     ",new StringFormat(100),k1.address);
			club.DB.Param(cmd,"@city        ",new StringFormat(100),k1.city);
			club.DB.Param(cmd,"@state       ",new StringFormat(100),k1.state);
			club.DB.Param(cmd,"@zip         ",new StringFormat(100),k1.zip);
			club.DB.Param(cmd,"@ssn         ",new StringFormat(100),k1.ssn);
			club.DB.Param(cmd,"@club_name   ",new StringFormat(100),k1.club_name);
			club.DB.Param(cmd,"@club_address",new StringFormat(100),k1.club_address);
			club.DB.Param(cmd,"@club_city   ",new StringFormat(100),k1.club_city);
			club.DB.Param(cmd,"@club_state  ",new StringFormat(100),k1.club_state);
			club.DB.Param(cmd,"@club_zip    ",new StringFormat(100),k1.club_zip);
			club.DB.Param(cmd,"@club_ein    ",new StringFormat(100),k1.club_ein);
			// Share and line amounts pass through the same double-to-decimal cast as the 510
			// insert, so NaN, infinity or out-of-range values throw before the insert runs.
			club.DB.Param(cmd,"@share       ",new DecimalFormat(19,6),(decimal)k1.share);
			club.DB.Param(cmd,"@line1       ",new DecimalFormat(19,6),(decimal)k1.line1);
			club.DB.Param(cmd,"@line6       ",new DecimalFormat(19,6),(decimal)k1.line6);
			cmd.ExecuteNonQuery();
		}
	
		private int InsertM3_MN(CM3MN iM3)
		{
			int rval = 0;
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_MN_M3 (" +
				"       tmn1_club,"+
				"       tmn1_c1_1 ," +
				"       tmn1_c1_2 ," +
				"       tmn1_c1_3 ," +
				"       tmn1_c1_4 ," +
				"       tmn1_club_name      ," +
				"       tmn1_club_address   ," +
				"       tmn1_club_city      ," +
				"       tmn1_club_state     ," +
				"       tmn1_club_zip       ," +
				"       tmn1_minn_id        ," +
				"       tmn1_club_ein       ," +
				"       tmn1_old_address    ," +
				"       tmn1_num_of_partners) " + 
				"values (" +
				"      @club," +
				"       @c1_1 ," +
				"       @c1_2 ," +
				"       @c1_3 ," +
				"       @c1_4 ," +
				"       @club_name      ," +
				"       @club_address   ," +
				"       @club_city      ," +
				"       @club_state     ," +
				"       @club_zip       ," +
				"       @minn_id        ," +
				"       @club_ein       ," +
				"       @old_address    ," +
				"       @num_of_partners )");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@c1_1",iM3.c1_1);
			club.DB.Param(cmd,"@c1_2",iM3.c1_2);
			club.DB.Param(cmd,"@c1_3",iM3.c1_3);
			club.DB.Param(cmd,"@c1_4",iM3.c1_4);
			club.DB.Param(cmd,"@club_name      ",new StringFormat(100),iM3.club_name);
			club.DB.Param(cmd,"@club_address   ",new StringFormat(100),iM3.club_address);
			club.DB.Param(cmd,"@club_city      ",new StringFormat(100),iM3.club_city);
			club.DB.Param(cmd,"@club_state     ",new StringFormat(100),iM3.club_state);
			club.DB.Param(cmd,"@club_zip       ",new StringFormat(100),iM3.club_zip);
			club.DB.Param(cmd,"@minn_id        ",new StringFormat(100),iM3.minn_id);
			club.DB.Param(cmd,"@club_ein       ",new StringFormat(100),iM3.club_ein);
			club.DB.Param(cmd,"@old_address    ",new StringFormat(100),iM3.old_address);
			club.DB.Param(cmd,"@num_of_partners",iM3.num_of_partners);
			cmd.ExecuteNonQuery();
			using(IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
				if(dr.Read())
					rval = int.Parse(dr[0].ToString());
			return rval;
		}
		#endregion
		
		#region Minnesota
		//
		//This section is all Minnesota M3 PII stuff.
		//
		public ArrayList MembersWithK1s_MN()
		{
			// Works like the Maryland lookup above, but reads member IDs from the Minnesota K1
			// table. IDs without a matching loaded member are dropped.
			IDbCommand cmd = club.DB.Cmd("select tmn2_member   from " + club.DB.Prefix + "ICA_TAX05_MN_K1" +
				"  where tmn2_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			ArrayList all = club.loadAllMembers();
			ArrayList rval = new ArrayList();
			using(IDataReader dr = cmd.ExecuteReader())
				while(dr.Read())
				{
					int memID = (int)dr["tmn2_member"];
					foreach(Member m in all)
					{
						if(m.ID == memID)
						{
							rval.Add(m);
							break;
						}
					}
				}
			return rval;
		}
		#endregion
	}
}
