/*
 * Builds two state partnership returns for the current club. For Missouri, it reads and writes the
 * 1065 return row, its partner attachment rows and per-member K-1 rows, and lists the members that
 * have K-1 rows. For New York, CalculateReportNY calls Load, then builds a 204 return from the
 * club's distribution totals, each member's unit shares and allocations, and residency and
 * partner-status tables passed in by the caller. It stamps scan lines on the return and on each
 * partner's page, then replaces the stored New York rows inside a transaction. Every query is
 * filtered by club.ID, and every table name is prefixed with club.DB.Prefix.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting 
{
	public partial class ReportTaxPrinter2011: Report 
	{
		/// <summary>
		/// Runs two queries. The main row fills the flags and line strings; if no row exists, the
		/// object keeps its default field values but partners are still loaded. Attachment rows are
		/// read in tmo3_line order, which is the zero-based index that Insert1065_MO writes, so
		/// partners come back in the order they were added.
		/// </summary>
		public C1065MO get1065_MO()
		{
			IDbCommand cmd = club.DB.Cmd 
			(
				 " select * "
				+" from "+club.DB.Prefix+"ICA_TAX11_MO_1065 "
				+" where tmo1_club = @club " 
			);

			club.DB.Param(cmd, "@club", club.ID);

			C1065MO i1065 = new C1065MO();
			using (IDataReader reader = cmd.ExecuteReader()) 
			{
				if (reader.Read()) 
				{
					i1065.is_amended     = (bool)(reader["tmo1_is_amended"   ]);
					i1065.is_final       = (bool)(reader["tmo1_is_final"     ]);
					i1065.is_name_change = (bool)(reader["tmo1_is_name_change"]);
					i1065.c4             = (bool)(reader["tmo1_c4"           ]);
					i1065.c5             = (bool)(reader["tmo1_c5"           ]);
					i1065.c6             = (bool)(reader["tmo1_c6"           ]);
					i1065.c7             = (bool)(reader["tmo1_c7"           ]);
					i1065.addition       = (bool)(reader["tmo1_addition"     ]);
					i1065.subtraction    = (bool)(reader["tmo1_subtraction"  ]);
					i1065.club_name      = (string)(reader["tmo1_club_name"  ]);
					i1065.club_addr1     = (string)(reader["tmo1_club_addr1" ]);
					i1065.club_addr2     = (string)(reader["tmo1_club_addr2" ]);
					i1065.club_ein       = (string)(reader["tmo1_club_ein"   ]);
					i1065.line4          = (string)(reader["tmo1_line4"      ]);
					i1065.line6          = (string)(reader["tmo1_line6"      ]);
					i1065.line10         = (string)(reader["tmo1_line10"     ]);
					i1065.line11         = (string)(reader["tmo1_line11"     ]);
					i1065.line13         = (string)(reader["tmo1_line13"     ]);
					i1065.line17         = (string)(reader["tmo1_line17"     ]);
					i1065.line18         = (string)(reader["tmo1_line18"     ]);
					i1065.line19         = (string)(reader["tmo1_line19"     ]);
				}
			}

			// The command variable is reused for the second query, and the club parameter has to
			// be bound again on the new command.
			cmd = club.DB.Cmd 
			(
				 " select * "
				+" from "+club.DB.Prefix+"ICA_TAX11_MO_1065_ATT1 "
				+" where tmo3_club = @club " 
				+" order by tmo3_line "
			);

			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader()) 
			{
				while (reader.Read()) 
				{
					i1065.addPartner
						(
						(string)(reader["tmo3_name"      ]),
						(bool)  (reader["tmo3_resident"  ]),
						(string)(reader["tmo3_ssn"       ]),
						(string)(reader["tmo3_share"     ]),
						(string)(reader["tmo3_adjustment"])
						);
				}
			}
			return i1065;
		}//get1065_MO

		/// <summary>
		/// Returns true as soon as the reader yields one main Missouri 1065 row for the club. It
		/// only checks that a row exists and never reads any column.
		/// </summary>
		public bool AlreadyGenerated_MO()
		{
			IDbCommand cmd = club.DB.Cmd 
				(
				 " select * "
				+" from "+club.DB.Prefix+"ICA_TAX11_MO_1065 "
				+" where tmo1_club = @club " 
				);

			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader()) 
			{
				if (reader.Read()) 
				{
					return true;
				}
			}
			return false;
		}//AlreadyGenerated_MO

		/// <summary>
		/// Writes a single K-1 row for the member in k1.memId. Text values are bound with
		/// StringFormat widths: 50 for names, 20 for the club EIN and the SSN, and 15 for every
		/// line amount.
		/// </summary>
		private void InsertK1_MO(CNRP_MO k1)
		{
			int memId = k1.memId;
			IDbCommand cmd = club.DB.Cmd 
				(
				 " insert into " + club.DB.Prefix + "ICA_TAX11_MO_K1 "
				+ " ( "
				+"   tmo2_club         , " 
				+"	tmo2_member       , "
				+"   tmo2_club_name   , "
				+"	tmo2_club_ein    , "
				+"   tmo2_member_name , "
				+"   tmo2_ssn         , "
				+"   tmo2_line5       , "
				+"   tmo2_line11      , "
				+"   tmo2_line13a     , "
				+"   tmo2_line13b     , "
				+"   tmo2_line5_k1    , "
				+"   tmo2_line11_k1   , "
				+"   tmo2_line13a_k1  , "
				+"   tmo2_line13b_k1  , "
				+"   tmo2_t_line6     , "
				+"   tmo2_t_line10    , "
				+"   tmo2_t_line13    , "
				+"   tmo2_t_line17    , "
				+"   tmo2_t_line18    , "
				+"   tmo2_t_line19    , "
				+"   tmo2_line18      , "
				+"   tmo2_line19      "
				+" ) "
				+ " values "
				+ " ( "
				+"   @club        , "
				+"	@member      , "
				+"   @club_name   , "
				+"	@club_ein    , "
				+"   @member_name , "
				+"   @ssn         , "
				+"   @line5       , "
				+"   @line11      , "
				+"   @line13a     , "
				+"   @line13b     , "
				+"   @line5_k1    , "
				+"   @line11_k1   , "
				+"   @line13a_k1  , "
				+"   @line13b_k1  , "
				+"   @t_line6     , "
				+"   @t_line10    , "
				+"   @t_line13    , "
				+"   @t_line17    , "
				+"   @t_line18    , "
				+"   @t_line19    , "
				+"   @line18      , "
				+"   @line19      "
				+" ) "
				);

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memId);
			club.DB.Param(cmd, "@club_name  ",new StringFormat(50), k1.club_name);
			club.DB.Param(cmd, "@club_ein   ",new StringFormat(20), k1.club_ein);
			club.DB.Param(cmd, "@member_name",new StringFormat(50), k1.member_name);
			club.DB.Param(cmd, "@ssn        ",new StringFormat(20), k1.ssn);
			club.DB.Param(cmd, "@line5      ",new StringFormat(15), k1.line5);
			club.DB.Param(cmd, "@line11     ",new StringFormat(15), k1.line11);
			club.DB.Param(cmd, "@line13a    ",new StringFormat(15), k1.line13a);
			club.DB.Param(cmd, "@line13b    ",new StringFormat(15), k1.line13b);
			club.DB.Param(cmd, "@line5_k1   ",new StringFormat(15), k1.line5_k1);
			club.DB.Param(cmd, "@line11_k1  ",new StringFormat(15), k1.line11_k1);
			club.DB.Param(cmd, "@line13a_k1 ",new StringFormat(15), k1.line13a_k1);
			club.DB.Param(cmd, "@line13b_k1 ",new StringFormat(15), k1.line13b_k1);
			club.DB.Param(cmd, "@t_line6    ",new StringFormat(15), k1.t_line6);
			club.DB.Param(cmd, "@t_line10   ",new StringFormat(15), k1.t_line10);
			club.DB.Param(cmd, "@t_line13   ",new StringFormat(15), k1.t_line13);
			club.DB.Param(cmd, "@t_line17   ",new StringFormat(15), k1.t_line17);
			club.DB.Param(cmd, "@t_line18   ",new StringFormat(15), k1.t_line18);
			club.DB.Param(cmd, "@t_line19   ",new StringFormat(15), k1.t_line19);
			club.DB.Param(cmd, "@line18     ",new StringFormat(15), k1.line18);
			club.DB.Param(cmd, "@line19     ",new StringFormat(15), k1.line19);

			cmd.ExecuteNonQuery();
		}//InsertK1_MO

		/// <summary>
		/// Inserts the main row first. It then reads its identity and writes one attachment row per
		/// partner, with tmo3_line set to the partner's zero-based index. The method returns the
		/// new identity, or 0, in which case no partner rows are written.
		/// </summary>
		private int Insert1065_MO(C1065MO i1065)
		{
			int i1065_Id = 0;

			IDbCommand cmd = club.DB.Cmd 
			(
				 " insert into "+club.DB.Prefix+"ICA_TAX11_MO_1065 " 
				+ " ( " 
				+"   tmo1_club           , " 	
				+"   tmo1_is_amended    , "  
				+"   tmo1_is_final      , " 
				+"   tmo1_is_name_change, "
				+"   tmo1_c4            , "  
				+"   tmo1_c5            , " 	
				+"   tmo1_c6            , " 	
				+"   tmo1_c7            , " 	
				+"   tmo1_addition      , " 
				+"   tmo1_subtraction   , "
				+"   tmo1_club_name     , " 
				+"   tmo1_club_addr1    , " 	
				+"   tmo1_club_addr2    , " 	
				+"   tmo1_club_ein      , " 	
				+"   tmo1_line4         , " 
				+"   tmo1_line6         , " 
				+"   tmo1_line10        , " 
				+"   tmo1_line11        , " 
				+"   tmo1_line13        , " 
				+"   tmo1_line17        , " 
				+"   tmo1_line18        , " 
				+"   tmo1_line19        " 
				+ " ) " 
				+ " values " 
				+ " ( " 
				+"   @club           , " 
				+"   @is_amended     , " 
				+"   @is_final       , " 
				+"   @is_name_change , " 
				+"   @c4             , " 
				+"   @c5             , " 
				+"   @c6             , " 
				+"   @c7             , " 
				+"   @addition       , " 
				+"   @subtraction    , " 
				+"   @club_name      , " 
				+"	@club_addr1     , " 
				+"	@club_addr2     , " 
				+"	@club_ein       , " 
				+"   @line4          , " 
				+"   @line6          , " 
				+"   @line10         , " 
				+"   @line11         , " 
				+"   @line13         , " 
				+"   @line17         , " 
				+"   @line18         , " 
				+"   @line19         " 
				+ " )"
			);

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@is_amended    ", i1065.is_amended      );
			club.DB.Param(cmd, "@is_final      ", i1065.is_final        );
			club.DB.Param(cmd, "@is_name_change", i1065.is_name_change  );
			club.DB.Param(cmd, "@c4            ", i1065.c4              );
			club.DB.Param(cmd, "@c5            ", i1065.c5              );
			club.DB.Param(cmd, "@c6            ", i1065.c6              );
			club.DB.Param(cmd, "@c7            ", i1065.c7              );
			club.DB.Param(cmd, "@addition      ", i1065.addition        );
			club.DB.Param(cmd, "@subtraction   ", i1065.subtraction     );
			club.DB.Param(cmd, "@club_name     ", new StringFormat(100), i1065.club_name     );
			club.DB.Param(cmd, "@club_addr1    ", new StringFormat(100), i1065.club_addr1    );
			club.DB.Param(cmd, "@club_addr2    ", new StringFormat(100), i1065.club_addr2    );
			club.DB.Param(cmd, "@club_ein      ", new StringFormat(100), i1065.club_ein      );
			club.DB.Param(cmd, "@line4         ", new StringFormat(15), i1065.line4         );
			club.DB.Param(cmd, "@line6         ", new StringFormat(15), i1065.line6         );
			club.DB.Param(cmd, "@line10        ", new StringFormat(15), i1065.line10        );
			club.DB.Param(cmd, "@line11        ", new StringFormat(15), i1065.line11        );
			club.DB.Param(cmd, "@line13        ", new StringFormat(15), i1065.line13        );
			club.DB.Param(cmd, "@line17        ", new StringFormat(15), i1065.line17        );
			club.DB.Param(cmd, "@line18        ", new StringFormat(15), i1065.line18        );
			club.DB.Param(cmd, "@line19        ", new StringFormat(15), i1065.line19        );

			cmd.ExecuteNonQuery();

			// @@IDENTITY is read on a separate command right after the insert, so it reports the
			// identity generated by that insert on this connection.
			using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if (reader.Read())
				{
					i1065_Id = int.Parse(reader[0].ToString());
				}
			}
			// With no identity the partner rows would have nothing to follow, so the method stops
			// and reports 0.
			if (i1065_Id == 0)
			{
				return 0;
			}

			cmd = club.DB.Cmd 
				(
				 " insert into "+club.DB.Prefix+"ICA_TAX11_MO_1065_ATT1 "
				+" ( "
				+"    tmo3_club,"
				+"    tmo3_line,"
				+"    tmo3_name,"
				+"    tmo3_resident, "
				+"	tmo3_ssn, "
				+"	tmo3_share, "
				+"	tmo3_adjustment"
				+" ) "
				+" values "
				+" ( "
				+"   @club,"
				+"    @line,"
				+"    @name,"
				+"    @resident, "
				+"	@ssn, "
				+"	@share, "
				+"	@adjustment"
				+" ) "
				);

			// The same insert command is reused for every partner. Clearing its parameters at the
			// top of each pass makes each row bind a fresh set of values instead of piling up the
			// previous row's parameters.
			for(int line = 0; line < i1065.getNumOfPartners(); line++)
			{
				C1065record_MO r1065 = i1065.getPartner(line);
				cmd.Parameters.Clear();
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@line", line);
				club.DB.Param(cmd, "@name",new StringFormat(50), r1065.name);
				club.DB.Param(cmd, "@resident", r1065.resident);
				club.DB.Param(cmd, "@ssn",new StringFormat(15), r1065.ssn);
				club.DB.Param(cmd, "@share",new StringFormat(15), r1065.share);
				club.DB.Param(cmd, "@adjustment",new StringFormat(15), r1065.adjustment);
				cmd.ExecuteNonQuery();
			}

			return i1065_Id;
		}//Insert1065_MO

		/// <summary>
		/// Reads every member id from the club's K-1 rows and matches each one against the club's
		/// full member list, loaded once. Ids with no matching member are skipped. An id that
		/// appears in two K-1 rows adds that member twice.
		/// </summary>
		public ArrayList MembersWithK1s_MO()
		{
			IDbCommand cmd = club.DB.Cmd 
				(
				 " select tmo2_member "
				+" from "+club.DB.Prefix+"ICA_TAX11_MO_K1 "
				+" where tmo2_club = @club " 
				);

			club.DB.Param(cmd, "@club", club.ID);

			ArrayList allMembers = club.loadAllMembers();
			ArrayList membersWithK1s = new ArrayList();
			using (IDataReader reader = cmd.ExecuteReader()) 
			{
				while (reader.Read()) 
				{
					int memberId = (int)(reader["tmo2_member"]);
					// This is a linear search per K-1 row, and it stops at the first member whose
					// ID matches.
					foreach (Member mem in allMembers)
					{
						if (mem.ID == memberId)
						{
							membersWithK1s.Add(mem);
							break;
						}
					}
				}
			}
			return membersWithK1s;
		}

		/// <summary>
		/// Builds a scan line from two parts. Dashes are removed from both ids. The form id is cut
		/// or left-padded with zeros to exactly 10 characters, and the tax id to 9. A check digit
		/// follows the digits of the tax id.
		/// </summary>
		private string ScanLineNY(string form_id, string tax_id)
		{
			tax_id = tax_id.Replace("-", "");
			form_id = form_id.Replace("-", "");
			if (form_id.Length > 10)
			{
				form_id = form_id.Substring(0, 10);
			}
			if (form_id.Length < 10)
			{
				// len holds the length before padding, so the loop adds exactly the missing number
				// of zeros. For example, "12345" becomes "0000012345".
				for (int len = form_id.Length, n = 0; n < (10 - len); n++)
				{
					form_id = "0" + form_id;
				}
			}

			if (tax_id.Length > 9)
			{
				tax_id = tax_id.Substring(0, 9);
			}
			if (tax_id.Length < 9)
			{
				for (int len = tax_id.Length, n = 0; n < (9 - len); n++)
				{
					tax_id = "0" + tax_id;
				}
			}

			// Each digit is weighted by its 1-based position, and a non-digit character adds
			// nothing. Example: tax id "123456789" gives 1·1+2·2+…+9·9 = 285.
			int sum = 0;
			for (int i = 0; i < tax_id.Length; i++)
			{
				int n = 0;
				if (int.TryParse(tax_id[i].ToString(), out n))
				{
					sum += n * (i + 1);
				}
			}
			int remainder = 0;
			int checkDigit = 0;
			// The check digit is 9 minus the remainder of the sum divided by 9, so it ranges from
			// 1 to 9. A remainder of 0 gives 9. For 285, the remainder is 6 and the check digit is
			// 3.
			Math.DivRem(sum, 9, out remainder);
			checkDigit = 9 - remainder;

			// The result is the 10-character form id, two spaces, the 9-digit tax id, two spaces
			// and the check digit.
			return (form_id + "  " + tax_id + "  " + checkDigit);
		}


		/// <summary>
		/// Computes the 204 through the overload that has an out parameter, before any database
		/// work starts.
		/// </summary>
		public void CalculateReportNY(string ClubName, string EIN
			, string Street, string City, string State, string Zip
			, DateTime FoundingDate, bool NewAddress, int C1, bool Amended, bool Final
			, bool y2003, bool y2004, string Reason, bool Audit
			, string TFInterest, string GovInterest
			, Hashtable ssnmembers, Hashtable residents, Hashtable residents2, Hashtable residents3 
			, Hashtable partner_status)
		{
			C204NY i204 = new C204NY();
			// The two year flags are passed in the overload's year parameter positions.
			CalculateReportNY(ClubName, EIN, Street, City, State, Zip
				, FoundingDate, NewAddress, C1, Amended, Final, y2003, y2004, Reason, Audit
				, TFInterest, GovInterest
				, ssnmembers, residents, residents2, residents3, partner_status
				, out i204);
			using (club.DB.BeginTran())
			{
				// Earlier New York rows are deleted, attachments before the main return, so running
				// this again replaces the return instead of adding a second one.
				IDbCommand cmd = club.DB.Cmd 
					(
					 " delete from "+club.DB.Prefix+"ICA_TAX11_NY_204_ATT1 "
					+" where tny2_club = @club " 
					);
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd 
					(
					 " delete from "+club.DB.Prefix+"ICA_TAX11_NY_204 "
					+" where tny1_club = @club " 
					);
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				Insert204_NY(i204);
				// CommitTran is the last step inside the using block. It is reached only if both
				// deletes and Insert204_NY finished without throwing.
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Fills a 204 from the caller's answers and from this report's totals, after Load has run
		/// on a fresh 1065 and Schedule D. Members with any nonzero share or allocation become
		/// partner records. Counts of general and limited partners then decide which line106b field
		/// receives the distributable total.
		/// </summary>
		public void CalculateReportNY(string ClubName, string EIN
			, string Street, string City, string State, string Zip
			, DateTime FoundingDate, bool NewAddress, int C1, bool Amended, bool Final
			, bool y2005, bool y2006, string Reason, bool Audit
			, string TFInterest, string GovInterest
			, Hashtable ssnmembers, Hashtable residents, Hashtable residents2, Hashtable residents3 
			, Hashtable partner_status
			, out C204NY i204)
		{
			C1065 i1065 = new C1065();
			CSchedD i1065D = new CSchedD();
			Load(i1065, i1065D);
			i204 = new C204NY();
			// Exactly one of c1_1 through c1_5 is set when C1 is between 1 and 5. Any other value
			// leaves all five false.
			i204.c1_1 = (C1 == 1);
			i204.c1_2 = (C1 == 2);
			i204.c1_3 = (C1 == 3);
			i204.c1_4 = (C1 == 4);
			i204.c1_5 = (C1 == 5);
			i204.c2_1 = NewAddress;
			// c2_2 is set only when the founding date falls in the year written in this
			// comparison. Otherwise it keeps its default value.
			if (FoundingDate.Year == 2011)
			{
				i204.c2_2 = true;
			}
			i204.date_started = FoundingDate.ToString("MM-dd-yyyy");
			i204.c2_3 = Amended;
			i204.c2_4 = Final;
			i204.reason = Reason;
			// Each yes/no question is stored as a pair of opposite flags, so exactly one box of
			// each pair is set.
			i204.c3_1 = y2005;
			i204.c3_2 = !y2005;
			i204.c3_3 = y2006;
			i204.c3_4 = !y2006;

			// The text is parsed with NumberStyles.Number and the current culture, so thousands
			// separators are accepted. If parsing fails, the amount is 0, and the matching b and
			// _num fields are left blank.
			if (!double.TryParse(TFInterest, System.Globalization.NumberStyles.Number,
				null, out i204.line107a))
			{
				i204.line107a = 0;
			}
			i204.line107b = ((i204.line107a != 0) ? "மீ" : "");
			i204.line107_num = ((i204.line107a != 0) ? "3" : "");
			i204.line108 = i204.line107a;

			if (!double.TryParse(GovInterest, System.Globalization.NumberStyles.Number,
				null, out i204.line109a))
			{
				i204.line109a = 0;
			}
			i204.line109b = ((i204.line109a != 0) ? "மீ" : "");
			i204.line109_num = ((i204.line109a != 0) ? "3" : ""); 
			i204.line110 = i204.line109a;

			i204.lineL = IsThereAWithdrawalThisYear();

			i204.lineN = Audit;


			double distr11 = GetDistributionTotal(TAccount.DIST_INTEREST);
			double distr12 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double distr14 = GetDistributionTotal(TAccount.DIST_US_STCG);
			double distr15 = GetDistributionTotal(TAccount.DIST_US_LTCG);
			// Charity and deductible expense totals are negated here before they are added into
			// line99. Member allocations further down are handled the same way.
			double distr34 = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double distr22 = GetDistributionTotal(TAccount.DIST_INCOME);
			double distr24 = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double distr30 = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double distr31 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double distr33 = totalDistributed - distr31 - distr30;		

			i204.line91 = distr11;//total interest
			i204.line92 = distr12;//total dividends
			i204.line94 = distr14;//short
			i204.line95 = distr15;//long
			i204.line97 = distr22;//other income
			i204.line99 = distr34 + distr24;//proportional share of expenses
			i204.line102 = distr30 + distr31;//tax free interest etc
			i204.line103 = TotalCashWithdrawn;
			i204.line104 = TotalStockWithdrawn;
			i204.line106 = distr33;

			// Each page of the return, plus the attachment, gets its own form id combined with the
			// club EIN. Every one of these scan lines carries the same EIN and check digit.
			i204.p1_scan_line = ScanLineNY("2041071248", EIN);
			i204.p2_scan_line = ScanLineNY("2042071248", EIN);
			i204.p3_scan_line = ScanLineNY("2043071248", EIN);
			i204.p4_scan_line = ScanLineNY("2044071248", EIN);
			i204.p5_scan_line = ScanLineNY("2045071248", EIN);
			i204.p6_scan_line = ScanLineNY("2046071248", EIN);
			i204.p7_scan_line = ScanLineNY("2047071248", EIN);
			i204.p8_scan_line = ScanLineNY("2048071248", EIN);
			i204.patt_scan_line = ScanLineNY("2441071248", EIN);

			int gen_cnt = 0;
			int lim_cnt = 0;

			foreach (int k in Members.Keys)
			{
				DistMember mem = (DistMember)Members[k];
				// A member with an empty SSN takes the value from ssnmembers when one exists. The
				// change is written into the DistMember held in Members, so it stays after this
				// call.
				if (mem.SSN == "" && ssnmembers.ContainsKey(k))
				{
					mem.SSN = (string)ssnmembers[k];
				}
				double totalStarting = totalStartUnits;
				double totalEnding = totalEndUnits;
				// An ending total below 0.003 units is treated as zero, which makes every ending
				// share 0 instead of a tiny ratio.
				if (totalEnding < 0.003)
				{
					totalEnding = 0;
				}

				double totalStartingPlusAnnounced = totalStartUnitsPlusAnnounced;
				double totalEndingPlusAnnounced = totalEndUnitsPlusAnnounced;
				if (totalEndingPlusAnnounced < 0.003)
				{
					totalEndingPlusAnnounced = 0;
				}

				// Shares are percentages of the total units. For example, 25 of 200 starting units
				// gives 12.5. A zero total gives a share of 0 instead of dividing by zero.
				double startingShare =
					(totalStarting != 0 ? 100 * (mem.StartUnits) / totalStarting : 0);
				double endingShare =
					(totalEnding != 0 ? 100 * (mem.EndUnits) / totalEnding : 0);

				double startingShareCPA =
					(totalStartingPlusAnnounced != 0 ? 100 * (mem.StartUnitsPlusAnnounced) / totalStartingPlusAnnounced : 0);
				double endingShareCPA =
					(totalEndingPlusAnnounced != 0 ? 100 * (mem.EndUnitsPlusAnnounced) / totalEndingPlusAnnounced : 0);

				// A member is reported if any of the four shares is at least 0.00001 in magnitude,
				// or if the member has allocations. This lets a member with no units but with
				// allocated amounts still appear.
				if ((Math.Abs(startingShare) >= 0.00001) 
					|| (Math.Abs(endingShare) >= 0.00001)
					|| (Math.Abs(startingShareCPA) >= 0.00001) 
					|| (Math.Abs(endingShareCPA) >= 0.00001)
					|| MemberHasAllocations(k)
					)
				{
					C204record_NY i204mem = new C204record_NY();
					i204mem.id = k;
					i204mem.name = mem.FirstName + " " + mem.LastName;
					// The two street lines are joined with a space, so an empty Street2 leaves a
					// trailing space.
					i204mem.address1 = mem.Street1 + " " + mem.Street2;
					i204mem.city = mem.City;
					i204mem.state = mem.State;
					i204mem.zip = mem.Zip;
					i204mem.ssn = mem.SSN;
					i204mem.percent = endingShare;

					// A residency value of "1" means full-year and "2" means part-year. Only a
					// missing key marks the member as non-resident, for the state and for Yonkers.
					// A key holding any other value sets none of the flags.
					i204mem.nys_full = (residents.Contains(k) && residents[k].ToString() == "1");
					i204mem.nyc_full = (residents2.Contains(k) && residents2[k].ToString() == "1");
					i204mem.yonkers_full = (residents3.Contains(k) && residents3[k].ToString() == "1");
					i204mem.nys_part = (residents.Contains(k) && residents[k].ToString() == "2");
					i204mem.nyc_part = (residents2.Contains(k) && residents2[k].ToString() == "2");
					i204mem.yonkers_part = (residents3.Contains(k) && residents3[k].ToString() == "2");
					i204mem.nys_nonres = !(residents.Contains(k));
					i204mem.yonkers_nonres = !(residents3.Contains(k));

					// A member counts as final when the ending share including announced units
					// rounds to 0.00. For example, 0.004 percent counts as final.
					i204mem.final = Math.Round(endingShareCPA, 2) == 0;
					i204mem.amended = Amended;
					i204mem.lineG = i204mem.final;

					// Shares are stored rounded to four decimals. The first two fields of each
					// group receive the same value.
					i204mem.d1_1 = Math.Round(startingShare, 4);
					i204mem.d1_2 = Math.Round(startingShare, 4);
					i204mem.d1_3 = Math.Round(startingShareCPA, 4);
					i204mem.d2_1 = Math.Round(endingShare, 4);
					i204mem.d2_2 = Math.Round(endingShare, 4);
					i204mem.d2_3 = Math.Round(endingShareCPA, 4);

					double memdistr11 = GetMemberAllocation(k, TAccount.DIST_INTEREST);
					double memdistr12 = GetMemberAllocation(k, TAccount.DIST_DIVIDEND) + GetMemberAllocation(k, TAccount.DIST_MMDIVIDEND);
					double memdistr14 = GetMemberAllocation(k, TAccount.DIST_US_STCG);
					double memdistr15 = GetMemberAllocation(k, TAccount.DIST_US_LTCG);
					double memdistr22 = GetMemberAllocation(k, TAccount.DIST_INCOME);
					double memdistr34 = -GetMemberAllocation(k, TAccount.DIST_CHARITY);
					double memdistr24 = -GetMemberAllocation(k, TAccount.DIST_EXPENSE);
					double memdistr28 = GetMemberAllocation(k, TAccount.DIST_TAX_FREE_INTEREST);
					double memdistr29 = GetMemberAllocation(k, TAccount.DIST_EXPENSE_NODEDUCT);

					i204mem.line_5 = memdistr11;
					i204mem.line_6 = memdistr12;
					i204mem.line_8 = memdistr14;
					i204mem.line_9 = memdistr15;
					i204mem.line_11 = memdistr22;
					i204mem.line_13 = memdistr34 + memdistr24;
					i204mem.line_16 = memdistr28 + memdistr29;
					i204mem.line_17 = mem.CashWithdrawn;
					i204mem.line_18 = mem.StockWithdrawn;
					i204mem.line_20a = Math.Round(i204mem.percent * i204.line107a / 100, 2);
					i204mem.line_20_num = ((i204mem.line_20a != 0) ? "3" : "");
					i204mem.line_20b = ((i204mem.line_20a != 0) ? "மீ" : "");
					i204mem.line_21 = i204mem.line_20a;

					i204mem.line_22a = Math.Round(i204mem.percent * i204.line109a / 100, 2);
					i204mem.line_22_num = ((i204mem.line_22a != 0) ? "3" : "");
					i204mem.line_22b = ((i204mem.line_22a != 0) ? "மீ" : "");
					i204mem.line_23 = i204mem.line_22a;

					// A status of "1" is general and "2" is limited. A member with no status, or
					// any other value, is still counted as general in gen_cnt. One limited partner
					// is enough to set lineJ on the return.
					i204mem.lineD_general = (partner_status.ContainsKey(k) && partner_status[k].ToString() == "1");
					i204mem.lineD_limited = (partner_status.ContainsKey(k) && partner_status[k].ToString() == "2");
					if (i204mem.lineD_limited)
					{
						i204.lineJ = true;
						lim_cnt++;
					}
					else
					{
						gen_cnt++;
					}

					// Partner pages use their own form ids combined with the member's SSN after
					// any fill from ssnmembers. An empty SSN yields nine zeros.
					i204mem.p1_scan_line = ScanLineNY("1181071248", i204mem.ssn);
					i204mem.p2_scan_line = ScanLineNY("1182071248", i204mem.ssn);
					i204mem.p3_scan_line = ScanLineNY("1183071248", i204mem.ssn);
					i204mem.p4_scan_line = ScanLineNY("1184071248", i204mem.ssn);

					i204.addPartner(i204mem);
				}//no 0 share
			}//each member

			i204.line106f_1 = gen_cnt;
			i204.line106f_2 = lim_cnt;
			if (gen_cnt > lim_cnt)
			{
				i204.line106b_1 = i204.line106;
			}
			else
			{
				i204.line106b_2 = i204.line106;
			}
			// The club identity fields are copied as given. Only the scan lines use the EIN with
			// its dashes removed.
			i204.club_name    = ClubName;
			i204.club_address = Street;
			i204.club_city    = City;
			i204.club_state   = State;
			i204.club_zip     = Zip;
			i204.club_ein     = EIN;
		}//end of CalculateReportNY
	}//class
}//namespace
