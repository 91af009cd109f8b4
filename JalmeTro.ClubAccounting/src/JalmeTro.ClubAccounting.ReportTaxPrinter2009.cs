/*
 * Computes and stores state partnership tax-return data for the current club, and reads it back.
 * The Massachusetts part writes one K-1 row or one F3 row per call, and lists the members that
 * have stored K-1 rows. The Colorado path runs in a fixed order: a calculating overload builds an
 * in-memory 106 and its partner list from distribution totals and member unit counts, then the
 * public void overload deletes the club's old K-1 and 106 rows, inserts the new ones and commits
 * them in one transaction. Readers return those rows by club or by member. The New Jersey path
 * follows the same compute-then-replace order. Every query is scoped by club.ID and uses club.DB
 * for commands, parameters and transactions.
 */
using System;
using System.Data;
using JalmeTro.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// This report prints itself appropriate to the following documents:
	///  - Federal form 1065
	///  - Federal form Schedule K-1
	///  - Colorado form 106
	///  - New Jersey form 1065
	///  - New Jersey form NJK-1
	/// It is a report for tax year 2009
	/// </summary>
	public partial class ReportTaxPrinter2009 : Report {
		//------------------ Massachusetts --------------------
		private void InsertK1_MA (CK1_MA k1) {
			// Writes one Massachusetts K-1 row for the member k1.memId under the current club. No
			// earlier row is deleted first, so a caller that reruns it must clear old rows itself,
			// as the Colorado and New Jersey paths do for their own tables.
			int memberID = k1.memId;
			// The column list and the @-placeholder list are in the same order. Adding a column
			// means adding its placeholder at the same position and a matching Param call.
			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX09_MA_K1 (" +
					"   tma2_club   , \r\n" +
					"	tma2_member ,\r\n" +
					"    tma2_name         , \r\n" +
					"	tma2_ssn          , \r\n" +
					"    tma2_address      , \r\n" +
					"    tma2_city         , \r\n" +
					"    tma2_state        , \r\n" +
					"    tma2_zip          , \r\n" +
					"    tma2_club_name    , \r\n" +
					"    tma2_club_ein     , \r\n" +
					"    tma2_club_address , \r\n" +
					"    tma2_club_city    , \r\n" +
					"    tma2_club_state   , \r\n" +
					"    tma2_club_zip     , \r\n" +
					"    tma2_f8           , \r\n" +
					"    tma2_f9           , \r\n" +
					"    tma2_f10          , \r\n" +
					"    tma2_f11          , \r\n" +
					"    tma2_f13          , \r\n" +
					"    tma2_f14          , \r\n" +
					"    tma2_f15          , \r\n" +
					"    tma2_f18          , \r\n" +
					"    tma2_f25          , \r\n" +
					"    tma2_f26          , \r\n" +
					"    tma2_f27          , \r\n" +
					"    tma2_f28          , \r\n" +
					"    tma2_f29          , \r\n" +
					"    tma2_f30          , \r\n" +
					"    tma2_c1_1         , \r\n" +
					"    tma2_c1_2         , \r\n" +
					"    tma2_c15          , \r\n" +
					"    tma2_c18          , \r\n" +
					"    tma2_c25          , \r\n" +
					"    tma2_c26          , \r\n" +
					"    tma2_c27          , \r\n" +
					"    tma2_c30          , \r\n" +
					"    tma2_f31_1        , \r\n" +
					"    tma2_f31_2        , \r\n" +
					"    tma2_f31_3        , \r\n" +
					"    tma2_f31_4        , \r\n" +
					"    tma2_f32_1        , \r\n" +
					"    tma2_f32_2        , \r\n" +
					"    tma2_f32_3        , \r\n" +
					"    tma2_f32_4        , \r\n" +
					"    tma2_f33_1        , \r\n" +
					"    tma2_f33_2        , \r\n" +
					"    tma2_f33_3        , \r\n" +
					"    tma2_f33_4        )  values (" +
					"   @club         , \r\n" +
					"	@member          ,\r\n" +
					"    @name         , \r\n" +
					"	@ssn          , \r\n" +
					"    @address      , \r\n" +
					"    @city         , \r\n" +
					"    @state        , \r\n" +
					"    @zip          , \r\n" +
					"    @club_name    , \r\n" +
					"    @club_ein     , \r\n" +
					"    @club_address , \r\n" +
					"    @club_city    , \r\n" +
					"    @club_state   , \r\n" +
					"    @club_zip     , \r\n" +
					"    @f8           , \r\n" +
					"    @f9           , \r\n" +
					"    @f10          , \r\n" +
					"    @f11          , \r\n" +
					"    @f13          , \r\n" +
					"    @f14          , \r\n" +
					"    @f15          , \r\n" +
					"    @f18          , \r\n" +
					"    @f25          , \r\n" +
					"    @f26          , \r\n" +
					"    @f27          , \r\n" +
					"    @f28          , \r\n" +
					"    @f29          , \r\n" +
					"    @f30          , \r\n" +
					"    @c1_1         , \r\n" +
					"    @c1_2         , \r\n" +
					"    @c15          , \r\n" +
					"    @c18          , \r\n" +
					"    @c25          , \r\n" +
					"    @c26          , \r\n" +
					"    @c27          , \r\n" +
					"    @c30          , \r\n" +
					"    @f31_1        , \r\n" +
					"    @f31_2        , \r\n" +
					"    @f31_3        , \r\n" +
					"    @f31_4        , \r\n" +
					"    @f32_1        , \r\n" +
					"    @f32_2        , \r\n" +
					"    @f32_3        , \r\n" +
					"    @f32_4        , \r\n" +
					"    @f33_1        , \r\n" +
					"    @f33_2        , \r\n" +
					"    @f33_3        , \r\n" +
					"    @f33_4        ) "
			);
			// The club and member ids are bound with the plain Param overload. The identity and
			// address strings that follow are bound with a length-100 string format.
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@member", memberID);
			club.DB.Param (cmd, "@name        ", new StringFormat (100), k1.name          );
			club.DB.Param (cmd, "@ssn         ", new StringFormat (100), k1.ssn           );  
			club.DB.Param (cmd, "@address     ", new StringFormat (100), k1.address       );
			club.DB.Param (cmd, "@city        ", new StringFormat (100), k1.city          );
			club.DB.Param (cmd, "@state       ", new StringFormat (100), k1.state         );
			club.DB.Param (cmd, "@zip         ", new StringFormat (100), k1.zip           );   
			club.DB.Param (cmd, "@club_name   ", new StringFormat (100), k1.club_name     );
			club.DB.Param (cmd, "@club_ein    ", new StringFormat (100), k1.club_ein      ); 
			club.DB.Param (cmd, "@club_address", new StringFormat (100), k1.club_address  );
			club.DB.Param (cmd, "@club_city   ", new StringFormat (100), k1.club_city     );
			club.DB.Param (cmd, "@club_state  ", new StringFormat (100), k1.club_state    );
			club.DB.Param (cmd, "@club_zip    ", new StringFormat (100), k1.club_zip      );  
			// The f-line values are bound with a length-15 string format, much narrower than the
			// 100 used for names and addresses.
			club.DB.Param (cmd, "@f8          ", new StringFormat (15), k1.f8            );
			club.DB.Param (cmd, "@f9          ", new StringFormat (15), k1.f9            );
			club.DB.Param (cmd, "@f10         ", new StringFormat (15), k1.f10           );
			club.DB.Param (cmd, "@f11         ", new StringFormat (15), k1.f11           );   
			club.DB.Param (cmd, "@f13         ", new StringFormat (15), k1.f13           );
			club.DB.Param (cmd, "@f14         ", new StringFormat (15), k1.f14           );
			club.DB.Param (cmd, "@f15         ", new StringFormat (15), k1.f15           );
			club.DB.Param (cmd, "@f18         ", new StringFormat (15), k1.f18           );   
			club.DB.Param (cmd, "@f25         ", new StringFormat (15), k1.f25           );
			club.DB.Param (cmd, "@f26         ", new StringFormat (15), k1.f26           );
			club.DB.Param (cmd, "@f27         ", new StringFormat (15), k1.f27           );
			club.DB.Param (cmd, "@f28         ", new StringFormat (15), k1.f28           );    
			club.DB.Param (cmd, "@f29         ", new StringFormat (15), k1.f29           );
			club.DB.Param (cmd, "@f30         ", new StringFormat (15), k1.f30           );
			// The c-values are bound with the plain Param overload, like the ids, not with a
			// string format.
			club.DB.Param (cmd, "@c1_1        ", k1.c1_1             );   
			club.DB.Param (cmd, "@c1_2        ", k1.c1_2             );
			club.DB.Param (cmd, "@c15         ", k1.c15              );
			club.DB.Param (cmd, "@c18         ", k1.c18              );   
			club.DB.Param (cmd, "@c25         ", k1.c25              );
			club.DB.Param (cmd, "@c26         ", k1.c26              );
			club.DB.Param (cmd, "@c27         ", k1.c27              );
			club.DB.Param (cmd, "@c30         ", k1.c30              );    
			club.DB.Param (cmd, "@f31_1       ", new StringFormat (15), k1.f31_1        );  
			club.DB.Param (cmd, "@f31_2       ", new StringFormat (15), k1.f31_2        );
			club.DB.Param (cmd, "@f31_3       ", new StringFormat (15), k1.f31_3        );
			club.DB.Param (cmd, "@f31_4       ", new StringFormat (15), k1.f31_4        );
			club.DB.Param (cmd, "@f32_1       ", new StringFormat (15), k1.f32_1        );
			club.DB.Param (cmd, "@f32_2       ", new StringFormat (15), k1.f32_2        );
			club.DB.Param (cmd, "@f32_3       ", new StringFormat (15), k1.f32_3        );
			club.DB.Param (cmd, "@f32_4       ", new StringFormat (15), k1.f32_4        );    
			club.DB.Param (cmd, "@f33_1       ", new StringFormat (15), k1.f33_1        );  
			club.DB.Param (cmd, "@f33_2       ", new StringFormat (15), k1.f33_2        );
			club.DB.Param (cmd, "@f33_3       ", new StringFormat (15), k1.f33_3        );
			club.DB.Param (cmd, "@f33_4       ", new StringFormat (15), k1.f33_4        );    

			// Unlike InsertF3_MA, no identity is read back, and the method returns nothing.
			cmd.ExecuteNonQuery();
		}
		
		private int InsertF3_MA (CF3MA iF3) {
			// The id stays 0 if the identity query returns no row.
			int id = 0;
			// Writes one club-level Massachusetts F3 row. It has no member column, so it carries
			// only club data, line values, flags and the partner count.
			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX09_MA_F3 (" +     
					"       tma1_club           ,\r\n" +
					"       tma1_club_name      ,\r\n" +
					"       tma1_club_ein       ,\r\n" +
					"       tma1_club_address   ,\r\n" +
					"       tma1_club_city      ,\r\n" +
					"       tma1_club_state     ,\r\n" +
					"       tma1_club_zip       ,\r\n" +
					"       tma1_gross_income   ,\r\n" +
					"       tma1_f15            ,\r\n" +
					"       tma1_f16            ,\r\n" +
					"       tma1_f17            ,\r\n" +
					"       tma1_f18            ,\r\n" +
					"       tma1_f19            ,\r\n" +
					"       tma1_f21            ,\r\n" +
					"       tma1_f22            ,\r\n" +
					"       tma1_f23            ,\r\n" +
					"       tma1_f26            ,\r\n" +
					"       tma1_num_of_partners,\r\n" +
					"       tma1_c1_1           ,\r\n" +
					"       tma1_c1_2           ,\r\n" +
					"       tma1_c1_3           ,\r\n" +
					"       tma1_c1_4           ,\r\n" +
					"       tma1_c1_5           ,\r\n" +
					"       tma1_c1_6           ,\r\n" +
					"       tma1_c1_7           ,\r\n" +
					"       tma1_c1_8           ,\r\n" +
					"	   tma1_c1_9           ,\r\n" +
					"	   tma1_c1_10          ,\r\n" +
					"	   tma1_c1_11          ,\r\n" +
					"	   tma1_c1_12          ,\r\n" +
					"       tma1_c23_neg        ,\r\n" +
					"       tma1_c26_neg        ,\r\n" +
					"       tma1_stcg           ,\r\n" +
					"       tma1_stcl           " +
					")  values (" +
					"      @club           ,\r\n" +
					"      @club_name      ,\r\n" +
					"      @club_ein       ,\r\n" +
					"      @club_address   ,\r\n" +
					"      @club_city      ,\r\n" +
					"      @club_state     ,\r\n" +
					"      @club_zip       ,\r\n" +
					"      @gross_income   ,\r\n" +
					"      @f15            ,\r\n" +
					"      @f16            ,\r\n" +
					" 	   @f17            ,\r\n" +
					"	   @f18            ,\r\n" +
					"	   @f19            ,\r\n" +
					"	   @f21            ,\r\n" +
					"      @f22            ,\r\n" +
					"      @f23            ,\r\n" +
					"      @f26            ,\r\n" +
					"      @num_of_partners,\r\n" +
					"      @c1_1           ,\r\n" +
					"      @c1_2           ,\r\n" +
					"      @c1_3           ,\r\n" +
					"      @c1_4           ,\r\n" +
					"      @c1_5           ,\r\n" +
					"      @c1_6           ,\r\n" +
					"      @c1_7           ,\r\n" +
					"      @c1_8           ,\r\n" +
					"      @c1_9           ,\r\n" +
					"      @c1_10          ,\r\n" +
					"      @c1_11          ,\r\n" +
					"      @c1_12          ,\r\n" +
					"      @c23_neg        ,\r\n" +
					"      @c26_neg        ,\r\n" +
					"      @stcg           ,\r\n" +
					"      @stcl           " +
					") "
			);
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@club_name      ", new StringFormat (100), iF3.club_name      );
			club.DB.Param (cmd, "@club_ein       ", new StringFormat (100), iF3.club_ein       );
			club.DB.Param (cmd, "@club_address   ", new StringFormat (100), iF3.club_address   );
			club.DB.Param (cmd, "@club_city      ", new StringFormat (100), iF3.club_city      );
			club.DB.Param (cmd, "@club_state     ", new StringFormat (100), iF3.club_state     );
			club.DB.Param (cmd, "@club_zip       ", new StringFormat (100), iF3.club_zip       );
			// gross_income is bound with the length-100 format, not the length-15 format used for
			// the f-lines below it.
			club.DB.Param (cmd, "@gross_income   ", new StringFormat (100), iF3.gross_income   );
			club.DB.Param (cmd, "@f15            ", new StringFormat (15), iF3.f15            );
			club.DB.Param (cmd, "@f16            ", new StringFormat (15), iF3.f16            ); 
			club.DB.Param (cmd, "@f17            ", new StringFormat (15), iF3.f17            );
			club.DB.Param (cmd, "@f18            ", new StringFormat (15), iF3.f18            );
			club.DB.Param (cmd, "@f19            ", new StringFormat (15), iF3.f19            );
			club.DB.Param (cmd, "@f21            ", new StringFormat (15), iF3.f21            ); 
			club.DB.Param (cmd, "@f22            ", new StringFormat (15), iF3.f22            );
			club.DB.Param (cmd, "@f23            ", new StringFormat (15), iF3.f23            );
			club.DB.Param (cmd, "@f26            ", new StringFormat (15), iF3.f26            );
			// The partner count and the c-values are bound with the plain Param overload, as the
			// ids are.
			club.DB.Param (cmd, "@num_of_partners", iF3.num_of_partners );
			club.DB.Param (cmd, "@c1_1           ", iF3.c1_1           );
			club.DB.Param (cmd, "@c1_2           ", iF3.c1_2           );
			club.DB.Param (cmd, "@c1_3           ", iF3.c1_3           );
			club.DB.Param (cmd, "@c1_4           ", iF3.c1_4           );
			club.DB.Param (cmd, "@c1_5           ", iF3.c1_5           );
			club.DB.Param (cmd, "@c1_6           ", iF3.c1_6           );
			club.DB.Param (cmd, "@c1_7           ", iF3.c1_7           );
			club.DB.Param (cmd, "@c1_8           ", iF3.c1_8           );
			club.DB.Param (cmd, "@c1_9           ", iF3.c1_9           );
			club.DB.Param (cmd, "@c1_10          ", iF3.c1_10          );
			club.DB.Param (cmd, "@c1_11          ", iF3.c1_11          );
			club.DB.Param (cmd, "@c1_12          ", iF3.c1_12          );
			club.DB.Param (cmd, "@c23_neg        ", iF3.c23_neg        );
			club.DB.Param (cmd, "@c26_neg        ", iF3.c26_neg        );
			// The double-to-decimal cast throws OverflowException for NaN, infinity or a magnitude
			// beyond decimal's range. That happens before the insert runs, so no row is written.
			club.DB.Param (cmd, "@stcg           ", new DecimalFormat (19,6), (decimal) iF3.stcg           );
			club.DB.Param (cmd, "@stcl           ", new DecimalFormat (19,6), (decimal) iF3.stcl           );

			cmd.ExecuteNonQuery();
			// A second command reads @@IDENTITY, the last identity value generated in the session.
			// The value goes through ToString and Int32.Parse: a numeric 42 becomes "42" and then
			// 42. If @@IDENTITY is NULL, DBNull.ToString() gives "" and Parse throws
			// FormatException.
			using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if (rdr.Read()) {
					id = Int32.Parse(rdr[0].ToString());
				}
			}
			return id;
		}
		
		/// <summary>
		/// Returns the Member objects whose ids appear in the club's Massachusetts K-1 rows, in the
		/// order the reader returns those rows. The query has no ORDER BY.
		/// </summary>
		public ArrayList MembersWithK1s_MA () {
			IDbCommand cmd = club.DB.Cmd ("select tma2_member   from " + club.DB.Prefix + "ICA_TAX09_MA_K1   where tma2_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			// All members are loaded once, before the rows are read, so that each row is matched
			// in memory.
			ArrayList allMembers = club.loadAllMembers();
			ArrayList members = new ArrayList();
			using (IDataReader rdr = cmd.ExecuteReader()) {
				while (rdr.Read()) {
					// Each row's id is searched for linearly in allMembers. An id with no matching
					// Member is skipped. Two rows for the same member add that member twice.
					int memberId = (int) rdr ["tma2_member"];
					foreach (Member m in allMembers) {
						if (m.ID == memberId) {
							members.Add(m);
							break;
						}
					}
				}
			}
			return members;
		}
		//------------------ Colorado --------------------
		public void CalculateReportCO (
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			string ColoradoID,
			DateTime FoundingDate,
			bool Final,
			bool Amended,
			bool Adjustments,
			string Line3,
			string Line6,
			string ExColoradoGain,
			Hashtable ssnmembers) {
			C106CO i106 = new C106CO();

			// The calculating overload runs first. Nothing is deleted until the in-memory 106 and
			// its partner list are complete, so an exception there leaves the stored rows as they
			// were.
			CalculateReportCO (ClubName, EIN, Street, City, State, Zip, ColoradoID, FoundingDate, Final, Amended, Adjustments, Line3, Line6, ExColoradoGain,
				ssnmembers, out i106);
			// The deletes, the return row and every K-1 row are committed together. If any insert
			// fails before CommitTran, the club keeps its earlier Colorado results.
			using (club.DB.BeginTran()) {
				// Earlier K-1 rows are deleted before the 106 row.
				IDbCommand cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX09_CO_K1               where tco2_club =      @club");
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX09_CO_106              where tco1_club =      @club");
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// K-1 rows are keyed by club and member, as InsertK1_CO shows, so they don't need
				// the identity this call returns.
				Insert106_CO (i106);
				// Partners are inserted in the order addPartner received them. With zero partners,
				// only the 106 row is written.
				for (int i=0; i<i106.getNumOfPartners(); ++i) {
					InsertK1_CO (i106.getPartner (i));
				}
				club.DB.CommitTran();
			}
		}
		public void CalculateReportCO (
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			string ColoradoID,
			DateTime FoundingDate,
			bool Final,
			bool Amended,
			bool Adjustments,
			string Line3,
			string Line6,
			string ExColoradoGain,
			Hashtable ssnmembers,
			out C106CO i106) {
			// Builds a Colorado 106 in memory from the arguments, the distribution totals and each
			// member's units, without reading or writing the Colorado tables. The void overload
			// persists the result. Load receives fresh 1065 and Schedule D objects, and only i106
			// leaves this method.
			C1065 i1065 = new C1065();
			CSchedD iSchedD = new CSchedD();

			Load (i1065, iSchedD);

			i106 = new C106CO();
			i106.chb_final = Final;
			i106.chb_amended = Amended;
			i106.chb_adj = Adjustments;
			// ToShortDateString follows the current culture's short date pattern, so the stored
			// date text depends on the machine's culture.
			i106.date_started = FoundingDate.ToShortDateString ();
			i106.colorado_id = ColoradoID;
			// With NumberStyles.Number and a null provider, text such as "1,234.50" parses to
			// 1234.5 under a culture whose group separator is a comma. Text that fails to parse,
			// such as "abc" or "", sets the field to 0 rather than throwing.
			double.TryParse (Line3, System.Globalization.NumberStyles.Number, null, out i106.f1_3);
			double.TryParse (Line6, System.Globalization.NumberStyles.Number, null, out i106.f1_6);
			double.TryParse (ExColoradoGain, System.Globalization.NumberStyles.Number, null, out i106.ex_colorado_gain);

			double interest = GetDistributionTotal (TAccount.DIST_INTEREST);
			double dividends = GetDistributionTotal (TAccount.DIST_DIVIDEND) + GetDistributionTotal (TAccount.DIST_MMDIVIDEND);
			double SCG = GetDistributionTotal (TAccount.DIST_US_STCG);
			double LCG = GetDistributionTotal (TAccount.DIST_US_LTCG);
			double FCG = GetDistributionTotal (TAccount.DIST_US_5YCG);
			double mexincome = GetDistributionTotal (TAccount.DIST_INCOME);
			double mexexp = -GetDistributionTotal (TAccount.DIST_EXPENSE);
			
			i106.f1_2 = interest + dividends +
				SCG + mexincome +
				LCG +
				FCG;
			i106.f1_4 = i106.f1_2 + i106.f1_3;
			i106.f1_5 = mexexp;
			i106.f1_7 = i106.f1_5 + i106.f1_6;
			i106.f1_8 = i106.f1_4 - i106.f1_7;
			i106.f1_9 = i106.f1_8;

			// Only the end totals are clamped below. The start totals are used as read.
			double startUnits = totalStartUnits;
			double endUnits = totalEndUnits;
			// Sometimes totalEndUnits is .0010001403643613184 instead of 0
			if (endUnits < 0.003) {
				endUnits = 0;
			}
			double startUnitsPlusAllocations = totalStartUnitsPlusAnnounced;
			double endUnitsPlusAllocations = totalEndUnitsPlusAnnounced;
			// Sometimes totalEndUnitsPlusAnnounced is .0010001403643613184 instead of 0
			if (endUnitsPlusAllocations < 0.003) {
				endUnitsPlusAllocations = 0;
			}

 			// Members is iterated by its keys, and the resulting partner order is the order in
 			// which K-1 rows are later inserted.
 			foreach (int memberId in Members.Keys) {
				DistMember m = (DistMember)Members [memberId];

				// get SSN from ssnmembers hashtable
				if (m.SSN == "" && ssnmembers.ContainsKey (memberId)) {
					m.SSN = (string)ssnmembers [memberId];
				}
				// Each share is 100 times the member's units over the club total, or 0 when the
				// total is 0. For example, 25 of 200 end units gives 12.5.
				double ownershipBeginning = (startUnits != 0 ? 100 * m.StartUnits / startUnits : 0);
				double ownershipAll = (endUnits != 0 ? 100 * m.EndUnits / endUnits : 0);
				double ownershipPlusAllocationBeginning = (startUnitsPlusAllocations != 0 ? 100 * m.StartUnitsPlusAnnounced / startUnitsPlusAllocations : 0);
				double ownershipPlusAllocations = (endUnitsPlusAllocations != 0 ? 100 * m.EndUnitsPlusAnnounced / endUnitsPlusAllocations : 0);
				// People who didn't belong to the club can receive distributions, and if they didnt
				// receive much they will cause division by 0 on this function
				// check for division by 0 and fix
				if (
					Math.Abs (ownershipAll) < 0.01 &&
					Math.Abs (ownershipPlusAllocations) < 0.01 &&
					Math.Abs (ownershipPlusAllocationBeginning) < 0.01 &&
					Math.Abs (ownershipBeginning) < 0.01
					) {
					continue;
				}
				// Only the end share including announced units is passed to addPartner. Address
				// parts are joined with single spaces, so an empty Street2 leaves a trailing space
				// after Street1.
				i106.addPartner(
					m.FirstName + " " + m.LastName, 
					m.Street1 + " " + m.Street2, 
					m.City + " " + m.State + " " + m.Zip, 
					m.SSN, 
					ownershipPlusAllocations,
					memberId
					);
			}
			// The club fields are set after the partner loop. They don't affect the partner rows,
			// which carry only member data.
			i106.club_name = ClubName;
			i106.club_address = Street;
			i106.club_city = City;
			i106.club_state = State;
			i106.club_zip = Zip;
			i106.club_ein = EIN;
		}
		/// <summary>
		/// Returns the first stored Colorado K-1 row for this club and member. If no row exists,
		/// the returned record keeps its default field values.
		/// </summary>
		public C106record_CO get106record_CO (int MemberID) {
			IDbCommand cmd = club.DB.Cmd (@"select *   from " + club.DB.Prefix + @"ICA_TAX09_CO_K1   where tco2_club = @club and tco2_member = @member");
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@member", MemberID);

			C106record_CO rec = new C106record_CO();
			using (IDataReader rdr = cmd.ExecuteReader()) {
				if (rdr.Read()) {
					// Each direct cast throws InvalidCastException if the column holds DBNull. The
					// percent is stored as decimal and converted to double.
					rec.name = (string) rdr ["tco2_name"];
					rec.address1 = (string) rdr ["tco2_address1"];
					rec.address2 = (string) rdr ["tco2_address2"];
					rec.ssn = (string) rdr ["tco2_ssn"];
					rec.percent = (double) (decimal) rdr ["tco2_percent"];
				}
			}
			return rec;
		}
		
		/// <summary>
		/// Reads the club's stored Colorado 106 back into a C106CO. Unlike the calculating
		/// overload, no partners are added. With no stored row, a default object is returned.
		/// </summary>
		public C106CO get106_CO () {
			IDbCommand cmd = club.DB.Cmd ("select *   from " + club.DB.Prefix + "ICA_TAX09_CO_106   where tco1_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			
			C106CO rec = new C106CO();
			using (IDataReader rdr = cmd.ExecuteReader()) {
				if (rdr.Read()) {
					rec.chb_adj = (bool) rdr ["tco1_chb_adj"];
					rec.chb_final = (bool) rdr ["tco1_chb_final"];
					rec.chb_amended = (bool) rdr ["tco1_chb_amended"];
					rec.club_name = (string) rdr ["tco1_club_name"];
					rec.club_address = (string) rdr ["tco1_club_address"];
					rec.club_city = (string) rdr ["tco1_club_city"];
					rec.club_state = (string) rdr ["tco1_club_state"];
					rec.club_zip = (string) rdr ["tco1_club_zip"];
					rec.club_ein = (string) rdr ["tco1_club_ein"];
					rec.colorado_id = (string) rdr ["tco1_colorado_id"];
					rec.date_started = (string) rdr ["tco1_date_started"];
					// The line amounts were written as decimal(19,6) by Insert106_CO and are
					// converted back to double here.
					rec.f1_2 = (double) (decimal) rdr ["tco1_f1_2"];
					rec.f1_3 = (double) (decimal) rdr ["tco1_f1_3"];
					rec.f1_4 = (double) (decimal) rdr ["tco1_f1_4"];
					rec.f1_5 = (double) (decimal) rdr ["tco1_f1_5"];
					rec.f1_6 = (double) (decimal) rdr ["tco1_f1_6"];
					rec.f1_7 = (double) (decimal) rdr ["tco1_f1_7"];
					rec.f1_8 = (double) (decimal) rdr ["tco1_f1_8"];
					rec.f1_9 = (double) (decimal) rdr ["tco1_f1_9"];
					rec.ex_colorado_gain = (double) (decimal) rdr ["tco1_ex_colorado_gain"];
				}
			}			
			return rec;
		}

		/// <summary>
		/// Returns true as soon as one 106 row exists for the club. K-1 rows are not checked, but
		/// CalculateReportCO commits the 106 row and its K-1 rows in the same transaction.
		/// </summary>
		public bool AlreadyGenerated_CO () {
			IDbCommand cmd = club.DB.Cmd ("select *   from " + club.DB.Prefix + "ICA_TAX09_CO_106   where tco1_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			
			using (IDataReader rdr = cmd.ExecuteReader()) {
				if (rdr.Read()) {
					return true;
				}
			}			
			return false;
		}

		private void InsertK1_CO (C106record_CO k1) {
			// Writes one Colorado K-1 row keyed by club and member. Only the name, both address
			// lines, the SSN and the ownership percent are stored.
			int memberID = k1.memId;
			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX09_CO_K1 (" +
					"    tco2_club     , \r\n" +
					"	tco2_member   ,\r\n" +
					"    tco2_name     ,\r\n" +
					"    tco2_address1 ,\r\n" +
					"    tco2_address2 ,\r\n" +
					"    tco2_ssn      ,\r\n" +
					"    tco2_percent  )  values (" +
					"   @club         , \r\n" +
					"	@member       ,\r\n" +
					"    @name         ,\r\n" +
					"    @address1     ,\r\n" +
					"    @address2     ,\r\n" +
					"    @ssn          ,\r\n" +
					"    @percent      ) "
			);
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@member", memberID);
			club.DB.Param (cmd, "@name    ", new StringFormat (100), k1.name);
			club.DB.Param (cmd, "@address1", new StringFormat (100), k1.address1);
			club.DB.Param (cmd, "@address2", new StringFormat (100), k1.address2);
			club.DB.Param (cmd, "@ssn     ", new StringFormat (100), k1.ssn);
			// The double percent is cast to decimal. NaN, infinity or an out-of-range value throws
			// OverflowException before the insert.
			club.DB.Param (cmd, "@percent ", new DecimalFormat (19,6), (decimal) k1.percent );

			cmd.ExecuteNonQuery();
		}
		
		private int Insert106_CO (C106CO i106) {	
			// Writes the club's single Colorado 106 row and returns the identity generated for it,
			// or 0 if the identity query returns no row.
			int id = 0;
			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX09_CO_106 (" +     
					"       tco1_club           ,\r\n" +
					"       tco1_chb_adj        ,\r\n" +
					"       tco1_chb_final      ,\r\n" +
					"       tco1_chb_amended    ,\r\n" +
					"       tco1_club_name      ,\r\n" +
					"       tco1_club_address   ,\r\n" +
					"       tco1_club_city      ,\r\n" +
					"       tco1_club_state     ,\r\n" +
					"       tco1_club_zip       ,\r\n" +
					"       tco1_club_ein       ,\r\n" +
					"       tco1_colorado_id    ,\r\n" +
					"       tco1_date_started   ,\r\n" +
					"       tco1_f1_2           ,\r\n" +
					"       tco1_f1_3           ,\r\n" +
					"       tco1_f1_4           ,\r\n" +
					"       tco1_f1_5           ,\r\n" +
					"       tco1_f1_6           ,\r\n" +
					"       tco1_f1_7           ,\r\n" +
					"       tco1_f1_8           ,\r\n" +
					"       tco1_f1_9           ,\r\n" +
					"       tco1_ex_colorado_gain)  values (" +
					"      @club            ,\r\n" +
					"      @chb_adj         ,\r\n" +
					"      @chb_final       ,\r\n" +
					"      @chb_amended     ,\r\n" +
					"      @club_name       ,\r\n" +
					"      @club_address    ,\r\n" +
					"      @club_city       ,\r\n" +
					"      @club_state      ,\r\n" +
					"      @club_zip        ,\r\n" +
					"      @club_ein        ,\r\n" +
					"      @colorado_id,\r\n" +
					"      @date_started    ,\r\n" +
					"      @f1_2            ,\r\n" +
					"      @f1_3            ,\r\n" +
					"      @f1_4            ,\r\n" +
					"      @f1_5            ,\r\n" +
					"      @f1_6            ,\r\n" +
					"      @f1_7            ,\r\n" +
					"      @f1_8            ,\r\n" +
					"      @f1_9            ,\r\n" +
					"      @ex_colorado_gain )"
			);
			club.DB.Param (cmd, "@club", club.ID);
			// The three checkbox flags are bound with the plain Param overload. The strings below
			// use the length-100 format, including the culture-formatted start date.
			club.DB.Param (cmd, "@chb_adj", i106.chb_adj);
			club.DB.Param (cmd, "@chb_final", i106.chb_final);
			club.DB.Param (cmd, "@chb_amended", i106.chb_amended);
			club.DB.Param (cmd, "@club_name", new StringFormat (100), i106.club_name);
			club.DB.Param (cmd, "@club_address", new StringFormat (100), i106.club_address);
			club.DB.Param (cmd, "@club_city", new StringFormat (100), i106.club_city);
			club.DB.Param (cmd, "@club_state", new StringFormat (100), i106.club_state);
			club.DB.Param (cmd, "@club_zip", new StringFormat (100), i106.club_zip);
			club.DB.Param (cmd, "@club_ein", new StringFormat (100), i106.club_ein);
			club.DB.Param (cmd, "@colorado_id", new StringFormat (100), i106.colorado_id);
			club.DB.Param (cmd, "@date_started", new StringFormat (100), i106.date_started);
			// Each double line amount is cast to decimal for the (19,6) format. An out-of-range
			// value or NaN throws OverflowException before any row is written.
			club.DB.Param (cmd, "@f1_2", new DecimalFormat (19,6), (decimal) i106.f1_2);
			club.DB.Param (cmd, "@f1_3", new DecimalFormat (19,6), (decimal) i106.f1_3);
			club.DB.Param (cmd, "@f1_4", new DecimalFormat (19,6), (decimal) i106.f1_4);
			club.DB.Param (cmd, "@f1_5", new DecimalFormat (19,6), (decimal) i106.f1_5);
			club.DB.Param (cmd, "@f1_6", new DecimalFormat (19,6), (decimal) i106.f1_6);
			club.DB.Param (cmd, "@f1_7", new DecimalFormat (19,6), (decimal) i106.f1_7);
			club.DB.Param (cmd, "@f1_8", new DecimalFormat (19,6), (decimal) i106.f1_8);
			club.DB.Param (cmd, "@f1_9", new DecimalFormat (19,6), (decimal) i106.f1_9);
			club.DB.Param (cmd, "@ex_colorado_gain", new DecimalFormat (19,6), (decimal) i106.ex_colorado_gain);
	
			cmd.ExecuteNonQuery();
			// The identity is read the same way as in InsertF3_MA, with the same FormatException
			// if @@IDENTITY is NULL.
			using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if (rdr.Read()) {
					id = Int32.Parse(rdr[0].ToString());
				}
			}
			return id;
		}
		
		public ArrayList MembersWithK1s_CO () {
			// Works like MembersWithK1s_MA against the Colorado K-1 table. Ids without a matching
			// Member are skipped, and duplicate rows give duplicate entries.
			IDbCommand cmd = club.DB.Cmd ("select tco2_member   from " + club.DB.Prefix + "ICA_TAX09_CO_K1   where tco2_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			ArrayList allMembers = club.loadAllMembers();
			ArrayList members = new ArrayList();
			using (IDataReader rdr = cmd.ExecuteReader()) {
				while (rdr.Read()) {
					int memberId = (int) rdr ["tco2_member"];
					foreach (Member m in allMembers) {
						if (m.ID == memberId) {
							members.Add(m);
							break;
						}
					}
				}
			}			
			return members;
		}
		//------------------ New Jersey --------------------
		public void CalculateReportNJ (
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			DateTime ClubStartDate,
			int PartnershipType,
			bool Amended,
			bool Final,
			bool Initial,
			bool Hedge,
			string InterestUS,
			string InterestNJ,
			string Gain,
			string Payment,
			string DisbandVote,
			string FinalWithdrawal,
			string GainAfterVote,
			Hashtable ssnmembers,
			Hashtable residents
			) {
			C1065NJ i1065 = new C1065NJ();
			ArrayList iK1s = new ArrayList();

			IDbCommand		cmd;

			// The calculating overload fills i1065 and iK1s before any stored New Jersey row is
			// touched.
			CalculateReportNJ (ClubName,
				EIN,
				Street,
				City,
				State, 
				Zip,
				ClubStartDate,
				PartnershipType, 
				Amended,
				Final,
				Initial, 
				Hedge,
				InterestUS,
				InterestNJ, 
				Gain, 
				Payment,
				DisbandVote,
				FinalWithdrawal,
				GainAfterVote,
				ssnmembers,
				residents,
				out i1065,
				out iK1s);
			// The deletes, the 1065 row and all K-1 rows commit together or not at all.
			using (club.DB.BeginTran()) {
				// The NJ K-1 rows and the 1065 row are cleared before the new ones are written.
				cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX09_NJ_K1               where tnj2_club =      @club");
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX09_NJ_1065             where tnj1_club =      @club");
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// The 1065 row is inserted before the K-1 rows, matching the Colorado order.
				Insert1065_NJ (i1065);
				// Each element of iK1s is cast to CK1_NJ. Any other type throws
				// InvalidCastException, which leaves the transaction before CommitTran.
				foreach (CK1_NJ k1 in iK1s) {
					InsertK1_NJ (k1);
				}
				club.DB.CommitTran();
			}
		}
	}
}
