/*
 * Builds the MO partnership return and nonresident K-1 records from member units and allocations,
 * stores them in the prefixed ICA_TAX12_MO tables and reads them back, and also provides NY
 * helpers. CalculateReportMO works only in memory: it fills a C1065MO header and one partner row
 * per qualifying member, and returns a CNRP_MO record for each listed member missing from the
 * residents table. Insert1065_MO writes the header and then its partner rows, numbered by list
 * index, and get1065_MO reads them back in that order. InsertK1_MO stores a K-1 under its memId;
 * getK1_MO and MembersWithK1s_MO read those rows. CalculateReportNY recomputes the NY 204 return
 * and replaces this club's stored copy inside one transaction.
 */
using System;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Report Tax Printer Class
	/// </summary>
	public partial class ReportTaxPrinter2012:Report
	{
		/// <summary>
		/// Line4 and Line11 are user-entered amount texts and must not be null, because their
		/// Length is read later. Members found in residents get only a partner row on the return;
		/// all other listed members also get a K-1 in K1s.
		/// </summary>
		public void CalculateReportMO(string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			bool NewAddress,
			bool Amended,
			bool Final,
			string Line4,
			string Line11,
			System.Collections.Hashtable ssnmembers,
			System.Collections.Hashtable residents,
			out C1065MO i1065,
			out System.Collections.ArrayList K1s
			)
		{

			C1065 m1065=new C1065();
			CSchedD schedD=new CSchedD();
			this.Load(m1065,schedD);

			i1065=new C1065MO();

			double LineL4=0;
			double LineL11=0;

			// TryParse uses NumberStyles.Number with the current culture, so a sign and thousands
			// separators are accepted. Text that cannot be parsed sets the value to 0 rather than
			// throwing.
			double.TryParse(Line4		,System.Globalization.NumberStyles.Number,null,out LineL4);
			double.TryParse(Line11		,System.Globalization.NumberStyles.Number,null,out LineL11);

			i1065.is_final=Final;
			i1065.is_amended=Amended;
			i1065.is_name_change=NewAddress;
			LineL4=Math.Round(LineL4	,0);
			LineL11=Math.Round(LineL11	,0);
			i1065.line4=CUtils.getIntPart(LineL4);
			i1065.line6=i1065.line4;
			i1065.line10=i1065.line4;
			i1065.line11=CUtils.getIntPart(LineL11);
			i1065.line13=i1065.line11;
			i1065.line17=i1065.line11;
			// At most one of line18 and line19 is set. For example, 1000 against 1200 gives line19
			// from 200 and sets subtraction. When the amounts are equal, neither line is set, and
			// addition and subtraction keep their defaults.
			if(LineL4-LineL11>0)
			{
				i1065.line18=CUtils.getIntPart(LineL4-LineL11);
				i1065.addition=true;
			}
			else if(LineL4-LineL11<0)
			{
				i1065.line19=CUtils.getIntPart(LineL11-LineL4);
				i1065.subtraction=true;
			}
			i1065.club_name=ClubName;
			i1065.club_addr1=Street;
			// For example, City "Springfield", State "MO" and Zip "65801" give "Springfield, MO
			// 65801". An empty State drops the comma, which gives "Springfield 65801".
			i1065.club_addr2=City+(State==""?"":", "+State)+" "+Zip;
			i1065.club_ein=EIN;

			// c4 depends on the raw text, so an entry that did not parse still sets c4. c5 is
			// always its opposite.
			i1065.c4=Line4.Length>0 || Line11.Length>0;
			i1065.c5=!i1065.c4;

			// These club-wide totals are the same for every K-1. Charity and expense totals are
			// negated, so they carry the opposite sign to what GetDistributionTotal returns.
			double totalInterestDistributions=GetDistributionTotal(TAccount.DIST_INTEREST);
			double totalDividendDistributions=GetDistributionTotal(TAccount.DIST_DIVIDEND)+GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double totalSTCGDistributions=GetDistributionTotal(TAccount.DIST_US_STCG);
			double totalLTCGDistributions=GetDistributionTotal(TAccount.DIST_US_LTCG);
			double totalCFIGDistributions=GetDistributionTotal(TAccount.DIST_US_5YCG);
			double totalCharityDistributions=-GetDistributionTotal(TAccount.DIST_CHARITY);
			double totalMemberIncomeDistributions=GetDistributionTotal(TAccount.DIST_INCOME);
			double totalMemberExpenseDistributions=-GetDistributionTotal(TAccount.DIST_EXPENSE);


			K1s=new System.Collections.ArrayList();

			foreach(int mid in this.Members.Keys)
			{
				DistMember member=(DistMember) this.Members[mid];
				// A blank SSN is filled from ssnmembers by member id. This changes the DistMember
				// object held in this.Members, not a copy.
				if(member.SSN=="" && ssnmembers.ContainsKey(mid))
				{
					member.SSN=(string) ssnmembers[mid];
				}
				// End totals below 0.003 are treated as zero. The matching end percentage then
				// becomes 0 instead of being divided by a leftover fraction of a unit; for
				// example, a total of 0.002 gives lEndPerc 0.
				double lTotalStartUnit=totalStartUnits		;
				double lTotalEndUnit=totalEndUnits			;
				if(lTotalEndUnit<0.003)
					lTotalEndUnit=0;
				
				double lTotalStartUnitPlusAnnounced=totalStartUnitsPlusAnnounced	;
				double lTotalEndUnitPlusAnnounced=totalEndUnitsPlusAnnounced		;
				if(lTotalEndUnitPlusAnnounced<0.003)
					lTotalEndUnitPlusAnnounced=0;

				// Percentages are on a 0 to 100 scale. For example, 25 units out of 200 gives
				// 12.5. A zero total gives 0 instead of dividing by zero.
				double lStartPerc=lTotalStartUnit==0?0:100*member.StartUnits/lTotalStartUnit;
				double lEndPerc=lTotalEndUnit==0?0:100*member.EndUnits/lTotalEndUnit;			
				double lStartPercAnnounced=lTotalStartUnitPlusAnnounced==0?0:100*member.StartUnitsPlusAnnounced/lTotalStartUnitPlusAnnounced;									
				double lEndPercAnnounced=lTotalEndUnitPlusAnnounced==0?0:100*member.EndUnitsPlusAnnounced/lTotalEndUnitPlusAnnounced;
				
				// A member is listed when any of the four percentages is not effectively zero, or
				// when the member has allocations. A member who ended with no units but received
				// allocations is therefore still included.
				if( ! (Math.Abs(lStartPerc)<0.00001 &&
					Math.Abs(lEndPerc)<0.00001 &&
					Math.Abs(lStartPercAnnounced)<0.00001 &&
					Math.Abs(lEndPercAnnounced)<0.00001) || this.MemberHasAllocations(mid))
				{
					string line18Per=CUtils.getIntPart(Math.Round(Math.Abs(LineL4-LineL11)*lEndPerc/100.0,0));
					i1065.addPartner(member.FirstName+" "+member.LastName,
						residents.ContainsKey(mid),
						member.SSN,
						Math.Round(lEndPerc,2).ToString("0.00"),
						line18Per.Length>0?(line18Per + ".00"):"0.00");

				
					// c6 and c7 are set only when a listed member is a nonresident. If every
					// listed member is a resident, both keep their defaults.
					if(!residents.ContainsKey(mid))
					{
						i1065.c6=true;
						i1065.c7=false;

						// These are the same distribution kinds, with the same sign flips, but
						// limited to this member's allocations.
						double M_totalInterestDistributions=GetMemberAllocation(mid, TAccount.DIST_INTEREST);
						double M_totalDividendDistributions=GetMemberAllocation(mid, TAccount.DIST_DIVIDEND)+GetMemberAllocation(mid, TAccount.DIST_MMDIVIDEND);
						double M_totalSTCGDistributions=GetMemberAllocation(mid, TAccount.DIST_US_STCG);
						double M_totalLTCGDistributions=GetMemberAllocation(mid, TAccount.DIST_US_LTCG);
						double M_totalCFIGDistributions=GetMemberAllocation(mid, TAccount.DIST_US_5YCG);
						double M_totalCharityDistributions=-GetMemberAllocation(mid, TAccount.DIST_CHARITY);
						double M_totalMemberIncomeDistributions=GetMemberAllocation(mid, TAccount.DIST_INCOME);
						double M_totalMemberExpenseDistributions=-GetMemberAllocation(mid, TAccount.DIST_EXPENSE);
	
						CNRP_MO k1=new CNRP_MO();
						k1.club_name=i1065.club_name;
						k1.club_ein=i1065.club_ein;
						k1.member_name=member.FirstName+" "+member.LastName;
						k1.ssn=member.SSN;
						k1.line5=CUtils.getIntPart(totalInterestDistributions+totalDividendDistributions+totalSTCGDistributions+totalLTCGDistributions+totalCFIGDistributions);
						k1.line5_k1=CUtils.getIntPart(M_totalInterestDistributions+M_totalDividendDistributions+M_totalSTCGDistributions+M_totalLTCGDistributions+M_totalCFIGDistributions);
						k1.line11=CUtils.getIntPart(totalMemberIncomeDistributions);
                        k1.line11_k1=CUtils.getIntPart(M_totalMemberIncomeDistributions);
                        k1.line13a=CUtils.getIntPart(totalCharityDistributions);
                        k1.line13a_k1=CUtils.getIntPart(M_totalCharityDistributions);
                        k1.line13b=CUtils.getIntPart(totalMemberExpenseDistributions);
                        k1.line13b_k1=CUtils.getIntPart(M_totalMemberExpenseDistributions);

                        // The t_ fields copy the return's own totals. t_line6 takes line4, which
                        // equals line6 above.
                        k1.t_line6=i1065.line4;
                        k1.t_line10=i1065.line10;
                        k1.t_line13=i1065.line13;
                        k1.t_line17=i1065.line17;
                        k1.t_line18=i1065.line18;
                        k1.t_line19=i1065.line19;
                        // The member's share string goes to line18 or line19, following whichever
                        // side the club difference fell on. When the difference is zero, neither
                        // field is set.
                        if(i1065.addition)
                        {
                            k1.line18=line18Per;
                        }
                        if(i1065.subtraction)
                        {
                            k1.line19=line18Per;
                        }
	
						// memId is what InsertK1_MO uses as the tmo2_member key.
						k1.memId=mid;
						K1s.Add(k1);
					}		
				}
			}
		}
		/// <summary>
		/// Returns the stored K-1 for this club and member, or a new empty CNRP_MO when no row
		/// exists. Each column is cast to string, so a database NULL in any column throws
		/// InvalidCastException.
		/// </summary>
		public CNRP_MO getK1_MO(int MemberID)
		{
			System.Data.IDbCommand cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX12_MO_K1 "+
				"  where tmo2_club = "+
				"     @club "+
				"  and tmo2_member="+
				"     @member"
				);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);
			CNRP_MO k1=new CNRP_MO();
			using(IDataReader reader=cmd.ExecuteReader())
			{
				if (reader.Read())
				{
                    k1.club_name=(string)reader["tmo2_club_name"];
                    k1.club_ein=(string)reader["tmo2_club_ein"];
                    k1.member_name=(string)reader["tmo2_member_name"];
                    k1.ssn=(string)reader["tmo2_ssn"];
                    k1.line5=(string)reader["tmo2_line5"];
                    k1.line11=(string)reader["tmo2_line11"];
                    k1.line13a=(string)reader["tmo2_line13a"];
                    k1.line13b=(string)reader["tmo2_line13b"];

                    k1.line5_k1=(string)reader["tmo2_line5_k1"];
                    k1.line11_k1=(string)reader["tmo2_line11_k1"];
                    k1.line13a_k1=(string)reader["tmo2_line13a_k1"];
                    k1.line13b_k1=(string)reader["tmo2_line13b_k1"];

                    k1.t_line6=(string)reader["tmo2_t_line6"];
                    k1.t_line10=(string)reader["tmo2_t_line10"];
                    k1.t_line13=(string)reader["tmo2_t_line13"];
                    k1.t_line17=(string)reader["tmo2_t_line17"];
                    k1.t_line18=(string)reader["tmo2_t_line18"];
                    k1.t_line19=(string)reader["tmo2_t_line19"];
                    k1.line18=(string)reader["tmo2_line18"];
                    k1.line19=(string)reader["tmo2_line19"];
				}
			}
			return k1;
		}
		/// <summary>
		/// Reads the header row, then the partner rows ordered by tmo3_line. Insert1065_MO writes
		/// that column as the partner's list index, so partners come back in their original
		/// addPartner order. If no header row exists, any partner rows are still added to a default
		/// C1065MO.
		/// </summary>
		public C1065MO get1065_MO()
		{
			System.Data.IDbCommand cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX12_MO_1065 "+
				"  where tmo1_club = "+
				"     @club "
				);
			club.DB.Param(cmd,"@club",club.ID);
			C1065MO kk=new C1065MO();
			using(IDataReader reader=cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					kk.is_amended=(bool)reader["tmo1_is_amended"];
					kk.is_final=(bool)reader["tmo1_is_final"];
					kk.is_name_change=(bool)reader["tmo1_is_name_change"];
					kk.c4=(bool)reader["tmo1_c4"];
					kk.c5=(bool)reader["tmo1_c5"];
					kk.c6=(bool)reader["tmo1_c6"];
					kk.c7=(bool)reader["tmo1_c7"];
					kk.addition=(bool)reader["tmo1_addition"];
					kk.subtraction=(bool)reader["tmo1_subtraction"];

					kk.club_name=(string)reader["tmo1_club_name"];
					kk.club_addr1=(string)reader["tmo1_club_addr1"];
					kk.club_addr2=(string)reader["tmo1_club_addr2"];
					kk.club_ein=(string)reader["tmo1_club_ein"];
					kk.line4=(string)reader["tmo1_line4"];
					kk.line6=(string)reader["tmo1_line6"];
					kk.line10=(string)reader["tmo1_line10"];
					kk.line11=(string)reader["tmo1_line11"];
					kk.line13=(string)reader["tmo1_line13"];
					kk.line17=(string)reader["tmo1_line17"];
					kk.line18=(string)reader["tmo1_line18"];
					kk.line19=(string)reader["tmo1_line19"];
				}
			}
			cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX12_MO_1065_ATT1 "+
				"  where tmo3_club = "+
				"     @club "+
				"  order by tmo3_line "
				);
			club.DB.Param(cmd,"@club",club.ID);
			using(IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					kk.addPartner(
						(string) reader["tmo3_name"],
						(bool) reader["tmo3_resident"],
						(string) reader["tmo3_ssn"],
						(string) reader["tmo3_share"],
						(string)reader["tmo3_adjustment"]
						);

				}
			}
			return kk;
		}

		/// <summary>
		/// Returns true as soon as any MO header row exists for this club; the row's contents are
		/// not checked.
		/// </summary>
		public bool AlreadyGenerated_MO()
		{
			System.Data.IDbCommand cmd=club.DB.Cmd(
				"select * "+
				"  from "+club.DB.Prefix+"ICA_TAX12_MO_1065 "+
				"  where tmo1_club = "+
				"     @club "
				);
			club.DB.Param(cmd,"@club",club.ID);
			using(IDataReader reader=cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Inserts one K-1 row keyed by club and k1.memId. String columns get a StringFormat
		/// length: 50 for names, 20 for EIN and SSN, and 15 for every amount.
		/// </summary>
		private void InsertK1_MO(CNRP_MO k1)
		{
			int memid=k1.memId;
			System.Data.IDbCommand cmd=club.DB.Cmd(
				"insert into	"+club.DB.Prefix+"ICA_TAX12_MO_K1( "+
				"   tmo2_club         , "+
				"	tmo2_member       ,   "+
				"   tmo2_club_name   , "+
				"	tmo2_club_ein    ,   "+
				"   tmo2_member_name ,   "+
				"   tmo2_ssn         ,   "+
				"   tmo2_line5       ,   "+
				"   tmo2_line11      ,   "+
				"   tmo2_line13a     ,   "+
				"   tmo2_line13b     ,   "+
				"   tmo2_line5_k1    ,   "+
				"   tmo2_line11_k1   ,   "+
				"   tmo2_line13a_k1  ,   "+
				"   tmo2_line13b_k1  ,   "+
				"   tmo2_t_line6     ,   "+
				"   tmo2_t_line10    ,   "+
				"   tmo2_t_line13    ,   "+
				"   tmo2_t_line17    ,   "+
				"   tmo2_t_line18    ,   "+
				"   tmo2_t_line19    ,   "+
				"   tmo2_line18      ,   "+
				"   tmo2_line19      ) "+
				"values ( "+
				"   @club        , "+
				"	@member      ,   "+
				"   @club_name   , "+
				"	@club_ein    ,   "+
				"   @member_name ,   "+
				"   @ssn         ,   "+
				"   @line5       ,   "+
				"   @line11      ,   "+
				"   @line13a     ,   "+
				"   @line13b     ,   "+
				"   @line5_k1    ,   "+
				"   @line11_k1   ,   "+
				"   @line13a_k1  ,   "+
				"   @line13b_k1  ,   "+
				"   @t_line6     ,   "+
				"   @t_line10    ,   "+
				"   @t_line13    ,   "+
				"   @t_line17    ,   "+
				"   @t_line18    ,   "+
				"   @t_line19    ,   "+
				"   @line18      ,   "+
				"   @line19      ) "
				);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",memid);
			club.DB.Param(cmd,"@club_name  ",new StringFormat(50 ),k1.club_name  );
			club.DB.Param(cmd,"@club_ein   ",new StringFormat(20 ),k1.club_ein   );
			club.DB.Param(cmd,"@member_name",new StringFormat(50 ),k1.member_name);
			club.DB.Param(cmd,"@ssn        ",new StringFormat(20 ),k1.ssn        );
			club.DB.Param(cmd,"@line5      ",new StringFormat(15 ),k1.line5      );
			club.DB.Param(cmd,"@line11     ",new StringFormat(15 ),k1.line11     );
			club.DB.Param(cmd,"@line13a    ",new StringFormat(15 ),k1.line13a    );
			club.DB.Param(cmd,"@line13b    ",new StringFormat(15 ),k1.line13b    );
			club.DB.Param(cmd,"@line5_k1   ",new StringFormat(15 ),k1.line5_k1   );
			club.DB.Param(cmd,"@line11_k1  ",new StringFormat(15 ),k1.line11_k1  );
			club.DB.Param(cmd,"@line13a_k1 ",new StringFormat(15 ),k1.line13a_k1 );
			club.DB.Param(cmd,"@line13b_k1 ",new StringFormat(15 ),k1.line13b_k1 );
			club.DB.Param(cmd,"@t_line6    ",new StringFormat(15 ),k1.t_line6    );
			club.DB.Param(cmd,"@t_line10   ",new StringFormat(15 ),k1.t_line10   );
			club.DB.Param(cmd,"@t_line13   ",new StringFormat(15 ),k1.t_line13   );
			club.DB.Param(cmd,"@t_line17   ",new StringFormat(15 ),k1.t_line17   );
			club.DB.Param(cmd,"@t_line18   ",new StringFormat(15 ),k1.t_line18   );
			club.DB.Param(cmd,"@t_line19   ",new StringFormat(15 ),k1.t_line19   );
			club.DB.Param(cmd,"@line18     ",new StringFormat(15 ),k1.line18     );
			club.DB.Param(cmd,"@line19     ",new StringFormat(15 ),k1.line19     );
			cmd.ExecuteNonQuery();
		}
		/// <summary>
		/// Inserts the header row, reads back the identity value, and only then writes the partner
		/// rows. It returns that identity value, or 0 when none could be read, in which case no
		/// partner rows are written.
		/// </summary>
		private int Insert1065_MO(C1065MO i1065)
		{
			int year=0;
			System.Data.IDbCommand cmd=club.DB.Cmd(
				"insert into	"+club.DB.Prefix+"ICA_TAX12_MO_1065( "+
				"   tmo1_club           , "+
				"   tmo1_is_amended    , "+
				"   tmo1_is_final      , "+
				"   tmo1_is_name_change, "+
				"   tmo1_c4            , "+
				"   tmo1_c5            , "+
				"   tmo1_c6            , "+
				"   tmo1_c7            , "+
				"   tmo1_addition      , "+
				"   tmo1_subtraction   , "+
				"   tmo1_club_name     , "+
				"   tmo1_club_addr1    , "+
				"   tmo1_club_addr2    , "+
				"   tmo1_club_ein      , "+
				"   tmo1_line4         , "+
				"   tmo1_line6         , "+
				"   tmo1_line10        , "+
				"   tmo1_line11        , "+
				"   tmo1_line13        , "+
				"   tmo1_line17        , "+
				"   tmo1_line18        , "+
				"   tmo1_line19        ) "+
				"values ( "+
				"   @club           , "+
				"   @is_amended     , "+
				"   @is_final       , "+
				"   @is_name_change , "+
				"   @c4             , "+
				"   @c5             , "+
				"   @c6             , "+
				"   @c7             , "+
				"   @addition       , "+
				"   @subtraction    , "+
				"	@club_name      , "+
				"	@club_addr1     , "+
				"	@club_addr2     , "+
				"	@club_ein       , "+
				"   @line4          , "+
				"   @line6          , "+
				"   @line10         , "+
				"   @line11         , "+
				"   @line13         , "+
				"   @line17         , "+
				"   @line18         , "+
				"   @line19         ) "
				);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@is_amended    ",i1065.is_amended    );
			club.DB.Param(cmd,"@is_final      ",i1065.is_final      );
			club.DB.Param(cmd,"@is_name_change",i1065.is_name_change);
			club.DB.Param(cmd,"@c4            ",i1065.c4            );
			club.DB.Param(cmd,"@c5            ",i1065.c5            );
			club.DB.Param(cmd,"@c6            ",i1065.c6            );
			club.DB.Param(cmd,"@c7            ",i1065.c7            );
			club.DB.Param(cmd,"@addition      ",i1065.addition      );
			club.DB.Param(cmd,"@subtraction   ",i1065.subtraction   );
			club.DB.Param(cmd,"@club_name     ",new StringFormat(100), i1065.club_name     );
			club.DB.Param(cmd,"@club_addr1    ",new StringFormat(100), i1065.club_addr1    );
			club.DB.Param(cmd,"@club_addr2    ",new StringFormat(100), i1065.club_addr2    );
			club.DB.Param(cmd,"@club_ein      ",new StringFormat(100), i1065.club_ein      );
			club.DB.Param(cmd,"@line4         ",new StringFormat(15), i1065.line4         );
			club.DB.Param(cmd,"@line6         ",new StringFormat(15), i1065.line6         );
			club.DB.Param(cmd,"@line10        ",new StringFormat(15), i1065.line10        );
			club.DB.Param(cmd,"@line11        ",new StringFormat(15), i1065.line11        );
			club.DB.Param(cmd,"@line13        ",new StringFormat(15), i1065.line13        );
			club.DB.Param(cmd,"@line17        ",new StringFormat(15), i1065.line17        );
			club.DB.Param(cmd,"@line18        ",new StringFormat(15), i1065.line18        );
			club.DB.Param(cmd,"@line19        ",new StringFormat(15), i1065.line19        );
			cmd.ExecuteNonQuery();
			// @@IDENTITY is the last identity value generated in the session, so this query must
			// run on the same connection directly after the insert above.
			using(IDataReader reader=club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if(reader.Read())
				{
					year=int.Parse(reader[0].ToString());
				}
			}
			if(year==0)
				return 0;
			// One insert command serves every partner row. Its parameters are cleared at the start
			// of each pass, because Param adds parameters to the command.
			cmd=club.DB.Cmd("insert into	"+club.DB.Prefix+"ICA_TAX12_MO_1065_ATT1( "+
				"   tmo3_club,   "+
				"   tmo3_line,   "+
				"   tmo3_name,   "+
				"   tmo3_resident, "+
				"	tmo3_ssn, "+
				"	tmo3_share, "+
				"	tmo3_adjustment) "+
				"values ( "+
				"   @club,   "+
				"   @line,   "+
				"   @name,   "+
				"   @resident, "+
				"	@ssn, "+
				"	@share, "+
				"	@adjustment) "
				);
			for(int i=0;i<i1065.getNumOfPartners();i++)
			{
				C1065record_MO par=i1065.getPartner(i);
				cmd.Parameters.Clear();
				club.DB.Param(cmd,"@club",club.ID);
				// The zero-based list index is stored as tmo3_line, which get1065_MO uses to
				// restore the partner order.
				club.DB.Param(cmd,"@line",i);
				club.DB.Param(cmd,"@name",new StringFormat(50),par.name);
				club.DB.Param(cmd,"@resident",par.resident);
				club.DB.Param(cmd,"@ssn",new StringFormat(15),par.ssn);
				club.DB.Param(cmd,"@share",new StringFormat(15),par.share);
				club.DB.Param(cmd,"@adjustment",new StringFormat(15),par.adjustment);
				cmd.ExecuteNonQuery();
			}
			return year;
		}
		/// <summary>
		/// Returns the Member objects that have a stored MO K-1, in the order the reader yields
		/// them. Each row triggers a linear search of all club members, and a row whose id matches
		/// no member is skipped.
		/// </summary>
		public System.Collections.ArrayList MembersWithK1s_MO()
		{
			System.Data.IDbCommand cmd=club.DB.Cmd(
				"select tmo2_member "+
				"  from "+club.DB.Prefix+"ICA_TAX12_MO_K1 "+
				"  where tmo2_club = "+
				"     @club "
				);
			club.DB.Param(cmd,"@club",club.ID);
			System.Collections.ArrayList lAllMembers=this.club.loadAllMembers();
			System.Collections.ArrayList AL=new System.Collections.ArrayList();
			using(IDataReader reader=cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					int TKIDNO=(int)reader["tmo2_member"];
					foreach(Member member in lAllMembers)
					{
						if(member.ID==TKIDNO)
						{
							AL.Add(member);
							break;
						}
					}
				}
			}
			return AL;
		}
		/// <summary>
		/// Hyphens are stripped, then form_id is cut or left-padded with zeros to 10 characters and
		/// tax_id to 9. The result is the form id, two spaces, the tax id, two spaces and a check
		/// digit.
		/// </summary>
		private string ScanLineNY(string form_id, string tax_id)
		{
			tax_id = tax_id.Replace("-","");
			form_id=form_id.Replace("-","");
			if(form_id.Length>10)
			{
				form_id=form_id.Substring(0,10);
			}
			if(form_id.Length<10)
			{
				int inilen=form_id.Length;
				for(int i=0;i<10-inilen;i++)
				{
					form_id="0"+form_id;
				}
			}
			if(tax_id.Length>9)
			{
				tax_id=tax_id.Substring(0,9);
			}
			if(tax_id.Length<9)
			{
				int inilen=tax_id.Length;
				for(int i=0;i<9-inilen;i++)
				{
					tax_id="0"+tax_id;
				}
			}
			int sum=0;
			// Each digit is weighted by its 1-based position. A non-digit character adds nothing
			// but still takes its position. For example, "12-3456789" becomes "123456789", and the
			// sum is 1×1 + 2×2 + … + 9×9 = 285.
			for(int i=0;i<tax_id.Length;i++)
			{
				int digit=0;
				if(int.TryParse(""+tax_id[i],out digit))
				{
					sum+=digit*(1+i);
				}
			}		
			int rr=0;
			Math.DivRem(sum,9,out rr);
			// The check digit is 9 minus the sum modulo 9, so it ranges from 1 to 9; a remainder
			// of 0 gives 9. Continuing the example, 285 mod 9 = 6, so the check digit is 3.
			int checkDigit=9-rr;
			string result=form_id+"  "+tax_id+"  "+checkDigit;
			return result;
		}

		/// <summary>
		/// Recomputes the NY 204 return from the given inputs and replaces this club's stored NY
		/// rows with it.
		/// </summary>
		public void CalculateReportNY(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			System.DateTime FoundingDate,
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
			System.Collections.Hashtable ssnmembers,
			System.Collections.Hashtable residents,
			System.Collections.Hashtable residents2,
			System.Collections.Hashtable residents3,
			System.Collections.Hashtable partner_status
			)
		{
			C204NY i204;
			// Recalculates the return into i204 before anything is deleted or inserted. The deletes
			// run inside the transaction below and are undone if the insert fails.
			CalculateReportNY(ClubName,EIN,Street,City,State,Zip,FoundingDate,NewAddress,C1,Amended,Final,y2003,y2004,Reason,Audit,TFInterest,GovInterest,ssnmembers,residents,residents2,residents3,partner_status,out i204);
			using(club.DB.BeginTran())
			{
				// Both deletes are limited to this club, so other clubs' stored returns stay as
				// they are. Attachment rows are removed before the header rows.
				System.Data.IDbCommand cmd=club.DB.Cmd(
					"delete from "+club.DB.Prefix+"ICA_TAX12_NY_204_ATT1 "+
					"        where tny2_club = "+
					"     @club"
					);
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				cmd=club.DB.Cmd(
					"delete from "+club.DB.Prefix+"ICA_TAX12_NY_204 "+
					"             where tny1_club = "+
					"     @club"
					);
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				// Insert204_NY writes the freshly computed i204, and CommitTran runs only after it
				// returns without throwing.
				Insert204_NY(i204);
				club.DB.CommitTran();
			}
		}
	}
}
