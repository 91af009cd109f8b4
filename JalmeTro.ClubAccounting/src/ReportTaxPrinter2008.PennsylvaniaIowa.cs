/*
 * Stores and reloads a club's Pennsylvania and Iowa tax return data. Insert1065_PA writes one
 * Pennsylvania return row and reads back the new identity, and MembersWithK1s_PA maps stored
 * Pennsylvania schedule rows back to loaded Member objects. For Iowa, the overload of
 * CalculateReportIA with an out parameter builds the return and one record per member from
 * class-level distribution totals, per-member allocations and unit totals, after first calling
 * Load. The other overload runs that calculation and then, in one transaction, replaces the club's
 * stored Iowa rows. get1065_IA, get1065record_IA and AlreadyGenerated_IA read those rows back,
 * always filtered by club.ID.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
		int Insert1065_PA(C1065PA i1065) {
			int id = 0;
			IDbCommand cmd = club.DB.Cmd("insert into "+ club.DB.Prefix +"ICA_TAX08_PA_1065 " +
				"(" +
				"       tpa1_club," +
				"       tpa1_club_ein1," +
				"       tpa1_club_ein2," +
				"       tpa1_club_name," +
				"       tpa1_pa_account," +
				"       tpa1_naic_code," +
				"       tpa1_club_address," +
				"       tpa1_club_city," +
				"       tpa1_club_state," +
				"       tpa1_club_zip," +
				"       tpa1_start_date," +
				"       tpa1_line3," +
				"       tpa1_line4," +
				"       tpa1_line5b," +
				"       tpa1_line9," +
				"       tpa1_line10," +
				"       tpa1_line11," +
				"       tpa1_line12," +
				"       tpa1_line15," +
				"       tpa1_c_p65," +
				"       tpa1_c_cash," +
				"       tpa1_c_initial," +
				"       tpa1_c_final," +
				"       tpa1_c_addresschange," +
				"       tpa1_c_amended," +
				"       tpa1_c2," +
				"       tpa1_c3," +
				"       tpa1_c4," +
				"       tpa1_c5," +
				"       tpa1_c6," +
				"       tpa1_c7," +
				"       tpa1_c8," +
				"       tpa1_c9," +
				"       tpa1_c10," +
				"       tpa1_c11," +
				"       tpa1_pa_line1," +
				"       tpa1_pa_line3," +
				"       tpa1_pa_line4," +
				"       tpa1_pa_line6," +
				"       tpa1_pa_line7," +
				"       tpa1_pa_line8," +
				"       tpa1_pa_us_interest_message," +
				"       tpa1_pa_pa_interest_message," +
				"       tpa1_pb_line1 ," +
				"       tpa1_pb_line3 ," +
				"       tpa1_pb_line4 ," +
				"       tpa1_pb_line6 ," +
				"       tpa1_pb_line7 ," +
				"       tpa1_pb_line8 ," +
				"       tpa1_pb_line9 ," +
				"       tpa1_pb_us_dividend_message," +
				"       tpa1_pb_pa_dividend_message," +
				"       tpa1_pd1_line3 ," +
				"       tpa1_pd1_line4 ," +
				"       tpa1_pd1_line7 ," +
				"       tpa1_pd1_line8 ," +
				"       tpa1_pd1_line10," +
				"       tpa1_pd1_line12," +
				"       tpa1_pd1_line14," +
				"       tpa1_pd1_line16," +
				"       tpa1_pd1_line17," +
				"       tpa1_pd1_line18," +
				"       tpa1_pd2_c_blank," +
				"       tpa1_pd3_c_blank," +
				"       tpa1_pd4_c_blank," +
				"       tpa1_pm1_line4a," +
				"       tpa1_pm1_line4c," +
				"       tpa1_pm1_line5a," +
				"       tpa1_pm1_line5d," +
				"       tpa1_pm1_line7a," +
				"       tpa1_pm1_line7e," +
				"       tpa1_pm1_line8a," +
				"       tpa1_pm1_line8d," +
				"       tpa1_pm1_line8e," +
				"       tpa1_pm1_line11a," +
				"       tpa1_pm1_line11c," +
				"       tpa1_pm1_line12a," +
				"       tpa1_pm1_line12c," +
				"       tpa1_pm1_line12d," +
				"       tpa1_pm1_line12e) " +
				" values " +
				"(" +
				"      @club                ," +
				"       @club_ein1," +
				"       @club_ein2," +
				"       @club_name," +
				"       @pa_account," +
				"       @naic_code," +
				"       @club_address," +
				"       @club_city," +
				"       @club_state," +
				"       @club_zip," +
				"       @start_date," +
				"       @line3," +
				"       @line4," +
				"       @line5b," +
				"       @line9," +
				"       @line10," +
				"       @line11," +
				"       @line12," +
				"       @line15," +
				"       @c_p65," +
				"       @c_cash," +
				"       @c_initial," +
				"       @c_final," +
				"       @c_addresschange," +
				"       @c_amended," +
				"       @c2," +
				"       @c3," +
				"       @c4," +
				"       @c5," +
				"       @c6," +
				"       @c7," +
				"       @c8," +
				"       @c9," +
				"       @c10," +
				"       @c11," +
				"       @pa_line1," +
				"       @pa_line3," +
				"       @pa_line4," +
				"       @pa_line6," +
				"       @pa_line7," +
				"       @pa_line8," +
				"       @pa_us_interest_message," +
				"       @pa_pa_interest_message," +
				"       @pb_line1 ," +
				"       @pb_line3 ," +
				"       @pb_line4 ," +
				"       @pb_line6 ," +
				"       @pb_line7 ," +
				"       @pb_line8 ," +
				"       @pb_line9 ," +
				"       @pb_us_dividend_message," +
				"       @pb_pa_dividend_message," +
				"       @pd1_line3 ," +
				"       @pd1_line4 ," +
				"       @pd1_line7 ," +
				"       @pd1_line8 ," +
				"  \t   @pd1_line10, " +
				"  \t   @pd1_line12, " +
				"  \t   @pd1_line14, " +
				"  \t   @pd1_line16," +
				"       @pd1_line17," +
				"       @pd1_line18," +
				"       @pd2_c_blank," +
				"       @pd3_c_blank," +
				"       @pd4_c_blank," +
				"       @pm1_line4a," +
				"       @pm1_line4c," +
				"       @pm1_line5a," +
				"       @pm1_line5d," +
				"       @pm1_line7a," +
				"       @pm1_line7e," +
				"       @pm1_line8a," +
				"       @pm1_line8d," +
				"       @pm1_line8e," +
				"       @pm1_line11a," +
				"       @pm1_line11c," +
				"       @pm1_line12a," +
				"       @pm1_line12c," +
				"       @pm1_line12d," +
				"       @pm1_line12e)" );
			// The club key comes from club.ID, not from i1065, so the row always belongs to the
			// current club whatever the object holds.
			club.DB.Param(cmd,"@club", club.ID);
			// Text fields are bound with StringFormat(100). Money fields below are bound with
			// DecimalFormat(19, 6), and check-box fields are bound with no format.
			club.DB.Param(cmd,"@club_ein1", new StringFormat(100), i1065.club_ein1);
			club.DB.Param(cmd,"@club_ein2", new StringFormat(100), i1065.club_ein2);
			club.DB.Param(cmd,"@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd,"@pa_account", new StringFormat(100), i1065.pa_account);
			club.DB.Param(cmd,"@naic_code", new StringFormat(100), i1065.naic_code);
			club.DB.Param(cmd,"@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd,"@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd,"@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd,"@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(cmd,"@start_date", new StringFormat(100), i1065.start_date);
			// Each double is cast to decimal before binding. An explicit double-to-decimal cast
			// throws OverflowException for NaN, infinity or magnitudes beyond decimal's range, so
			// one bad amount aborts the whole insert.
			club.DB.Param(cmd,"@line3", new DecimalFormat(19, 6),(decimal)i1065.line3);
			club.DB.Param(cmd,"@line4", new DecimalFormat(19, 6),(decimal)i1065.line4);
			club.DB.Param(cmd,"@line5b", new DecimalFormat(19, 6),(decimal)i1065.line5b);
			club.DB.Param(cmd,"@line9", new DecimalFormat(19, 6),(decimal)i1065.line9);
			club.DB.Param(cmd,"@line10", new DecimalFormat(19, 6),(decimal)i1065.line10);
			club.DB.Param(cmd,"@line11", new DecimalFormat(19, 6),(decimal)i1065.line11);
			club.DB.Param(cmd,"@line12", new DecimalFormat(19, 6),(decimal)i1065.line12);
			club.DB.Param(cmd,"@line15", new DecimalFormat(19, 6),(decimal)i1065.line15);
			// Flag fields are passed through as they are. Their column types must accept whatever
			// type i1065 declares for them.
			club.DB.Param(cmd,"@c_p65", i1065.c_p65);
			club.DB.Param(cmd,"@c_cash", i1065.c_cash);
			club.DB.Param(cmd,"@c_initial", i1065.c_initial);
			club.DB.Param(cmd,"@c_final", i1065.c_final);
			club.DB.Param(cmd,"@c_addresschange", i1065.c_addresschange);
			club.DB.Param(cmd,"@c_amended", i1065.c_amended);
			club.DB.Param(cmd,"@c2", i1065.c2);
			club.DB.Param(cmd,"@c3", i1065.c3);
			club.DB.Param(cmd,"@c4", i1065.c4);
			club.DB.Param(cmd,"@c5", i1065.c5);
			club.DB.Param(cmd,"@c6", i1065.c6);
			club.DB.Param(cmd,"@c7", i1065.c7);
			club.DB.Param(cmd,"@c8", i1065.c8);
			club.DB.Param(cmd,"@c9", i1065.c9);
			club.DB.Param(cmd,"@c10", i1065.c10);
			club.DB.Param(cmd,"@c11", i1065.c11);
			club.DB.Param(cmd,"@pa_line1", new DecimalFormat(19, 6),(decimal)i1065.pa_line1);
			club.DB.Param(cmd,"@pa_line3", new DecimalFormat(19, 6),(decimal)i1065.pa_line3);
			club.DB.Param(cmd,"@pa_line4", new DecimalFormat(19, 6),(decimal)i1065.pa_line4);
			club.DB.Param(cmd,"@pa_line6", new DecimalFormat(19, 6),(decimal)i1065.pa_line6);
			club.DB.Param(cmd,"@pa_line7", new DecimalFormat(19, 6),(decimal)i1065.pa_line7);
			club.DB.Param(cmd,"@pa_line8", new DecimalFormat(19, 6),(decimal)i1065.pa_line8);
			club.DB.Param(cmd,"@pa_us_interest_message", new StringFormat(100), i1065.pa_us_interest_message);
			club.DB.Param(cmd,"@pa_pa_interest_message", new StringFormat(100), i1065.pa_pa_interest_message);
			club.DB.Param(cmd,"@pb_line1 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line1 );
			club.DB.Param(cmd,"@pb_line3 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line3 );
			club.DB.Param(cmd,"@pb_line4 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line4 );
			club.DB.Param(cmd,"@pb_line6 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line6 );
			club.DB.Param(cmd,"@pb_line7 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line7 );
			club.DB.Param(cmd,"@pb_line8 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line8 );
			club.DB.Param(cmd,"@pb_line9 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line9 );
			club.DB.Param(cmd,"@pb_us_dividend_message", new StringFormat(100), i1065.pb_us_dividend_message);
			club.DB.Param(cmd,"@pb_pa_dividend_message", new StringFormat(100), i1065.pb_pa_dividend_message);
			club.DB.Param(cmd,"@pd1_line3 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line3 );
			club.DB.Param(cmd,"@pd1_line4 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line4 );
			club.DB.Param(cmd,"@pd1_line7 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line7 );
			club.DB.Param(cmd,"@pd1_line8 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line8 );
			club.DB.Param(cmd,"@pd1_line10",new DecimalFormat(19, 6),(decimal)i1065.pd1_line10);
			club.DB.Param(cmd,"@pd1_line12",new DecimalFormat(19, 6),(decimal)i1065.pd1_line12);
			club.DB.Param(cmd,"@pd1_line14",new DecimalFormat(19, 6),(decimal)i1065.pd1_line14);
			club.DB.Param(cmd,"@pd1_line16",new DecimalFormat(19, 6),(decimal)i1065.pd1_line16);
			club.DB.Param(cmd,"@pd1_line17",new DecimalFormat(19, 6),(decimal)i1065.pd1_line17);
			club.DB.Param(cmd,"@pd1_line18",new DecimalFormat(19, 6),(decimal)i1065.pd1_line18);
			club.DB.Param(cmd,"@pd2_c_blank", i1065.pd2_c_blank);
			club.DB.Param(cmd,"@pd3_c_blank", i1065.pd3_c_blank);
			club.DB.Param(cmd,"@pd4_c_blank", i1065.pd4_c_blank);
			club.DB.Param(cmd,"@pm1_line4a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line4a);
			club.DB.Param(cmd,"@pm1_line4c",new DecimalFormat(19, 6),(decimal)i1065.pm1_line4c);
			club.DB.Param(cmd,"@pm1_line5a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line5a);
			club.DB.Param(cmd,"@pm1_line5d",new DecimalFormat(19, 6),(decimal)i1065.pm1_line5d);
			club.DB.Param(cmd,"@pm1_line7a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line7a);
			club.DB.Param(cmd,"@pm1_line7e",new DecimalFormat(19, 6),(decimal)i1065.pm1_line7e);
			club.DB.Param(cmd,"@pm1_line8a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line8a);
			club.DB.Param(cmd,"@pm1_line8d",new DecimalFormat(19, 6),(decimal)i1065.pm1_line8d);
			club.DB.Param(cmd,"@pm1_line8e",new DecimalFormat(19, 6),(decimal)i1065.pm1_line8e);
			club.DB.Param(cmd,"@pm1_line11a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line11a);
			club.DB.Param(cmd,"@pm1_line11c",new DecimalFormat(19, 6),(decimal)i1065.pm1_line11c);
			club.DB.Param(cmd,"@pm1_line12a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12a);
			club.DB.Param(cmd,"@pm1_line12c",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12c);
			club.DB.Param(cmd,"@pm1_line12d",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12d);
			club.DB.Param(cmd,"@pm1_line12e",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12e);
			// The insert must run before the identity query, which reports the identity generated
			// by the last insert.
			cmd.ExecuteNonQuery();
			using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if( reader.Read() ) {
					// The value is turned into text and parsed, so any numeric type the provider
					// returns works as long as its text is a plain integer.
					id = int.Parse(reader[0].ToString());
				}
			}
			return id; 
		}

		/// <summary>
		/// Returns, in the order the rows are read, the Member objects whose IDs appear in the
		/// club's stored Pennsylvania schedule rows. Each row scans the full member list, so cost
		/// grows with rows times members. A row with no matching member is skipped. Duplicate rows
		/// add the same member more than once.
		/// </summary>
		public ArrayList MembersWithK1s_PA() {
			IDbCommand cmd = club.DB.Cmd("select tpa2_member " +
				"  from "+ club.DB.Prefix +"ICA_TAX08_PA_K1" +
				" where tpa2_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			// All members are loaded before the reader is opened, so the scan below runs against a
			// list already in memory.
			ArrayList all_members = club.loadAllMembers();
			ArrayList list  = new ArrayList();
			using (IDataReader reader = cmd.ExecuteReader()) {
				while(reader.Read()) {
					// The column must come back as an int. Any other numeric type makes this
					// unboxing cast throw InvalidCastException.
					int mem_id = (int)reader["tpa2_member"];
					foreach (Member member in all_members) {
						if (member.ID == mem_id) {
							list.Add(member);
							break;
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Runs the calculation and then persists the result. The pr assigned here is replaced by
		/// the out argument of the call below.
		/// </summary>
		public void CalculateReportIA(string ClubName, string EIN, string Street, string City, string State, string Zip,  DateTime FoundingDate,
			int C1, string InterestIowa, string InterestFederal, string Income3yAgo, string Income2yAgo, string Income1yAgo, Hashtable ssnmembers, Hashtable residents) {
			C1065IA pr = new C1065IA();

			CalculateReportIA(ClubName, EIN, Street, City, State, Zip, FoundingDate,
				C1, InterestIowa, InterestFederal, Income3yAgo, Income2yAgo, Income1yAgo, ssnmembers, residents, out pr);
			// Deleting and inserting share one transaction. The commit is reached only if every
			// delete and insert succeeds, so a failure never leaves the old rows removed without
			// new ones committed.
			using( IDisposable tran = club.DB.BeginTran() ) {
				// The club's earlier Iowa rows are deleted before the new ones are inserted, so each
				// run replaces them and never adds to them. The schedules are removed first, then the
				// return.
				IDbCommand cmd = club.DB.Cmd("delete from "+ club.DB.Prefix +"ICA_TAX08_IA_K1 " +
					" where tia2_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("delete from "+ club.DB.Prefix +"ICA_TAX08_IA_1065 " +
					" where tia1_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				// The return row is written before the per-member rows, one InsertK1_IA call per
				// partner, in the order the partners were added.
				Insert1065_IA(pr);
				for ( int i = 0; i < pr.getNumOfPartners(); i++ ) {
					InsertK1_IA(pr.getPartner(i));
				}
				club.DB.CommitTran();
			}
		}
		/// <summary>
		/// Computes the Iowa return and its per-member records in memory without writing anything.
		/// Load runs first, before any distribution total or member allocation is read.
		/// </summary>
		public void CalculateReportIA(string ClubName, string EIN, string Street, string City, string State, string Zip,  DateTime FoundingDate,
			int C1, string InterestIowa, string InterestFederal, string Income3yAgo, string Income2yAgo, string Income1yAgo, Hashtable ssnmembers, Hashtable residents,
			out C1065IA i1065) {

			C1065 pr = new C1065();
			CSchedD sd = new CSchedD();
			Load(pr, sd);
			i1065 = new C1065IA();
			// C1 selects the entity type: 1 sets partnership, 2 sets llc, and any other value
			// leaves both false.
			i1065.partnership = C1 == 1;
			i1065.llc = C1 == 2;
			// ToShortDateString formats with the current culture, so the stored text depends on
			// the machine's settings.
			i1065.date_started = FoundingDate.ToShortDateString();
			double interest_sum = GetDistributionTotal(TAccount.DIST_INTEREST);
			// Dividends include money-market dividends.
			double divs_sum = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double stcg_sum = GetDistributionTotal(TAccount.DIST_US_STCG);
			double ltcg_sum = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double fiveycg_sum = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double income_sum = GetDistributionTotal(TAccount.DIST_INCOME);
			// Charity and expense totals are negated. For example, a total of -500 becomes 500
			// here. The raw sign of the other totals is kept.
			double charity_sum = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double expenses_sum = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			
			i1065.line1 = interest_sum + divs_sum + stcg_sum + ltcg_sum + fiveycg_sum + income_sum;
			// TryParse with a null provider uses the current culture and NumberStyles.Number
			// allows thousands separators, so "1,234.50" gives 1234.5 under a culture that uses
			// comma grouping. Text that fails to parse leaves the field at 0 rather than throwing.
			Double.TryParse(InterestIowa, System.Globalization.NumberStyles.Number, null, out i1065.line2);
			i1065.line4 = i1065.line2;
			Double.TryParse(InterestFederal, System.Globalization.NumberStyles.Number, null, out i1065.line5);
			i1065.line7 = i1065.line5;
			i1065.line8 = i1065.line4 - i1065.line7;
			i1065.line9 = i1065.line1 + i1065.line8;
			Double.TryParse(Income3yAgo, System.Globalization.NumberStyles.Number, null, out i1065.income_3y_ago); 
			Double.TryParse(Income2yAgo, System.Globalization.NumberStyles.Number, null, out i1065.income_2y_ago); 
			Double.TryParse(Income1yAgo, System.Globalization.NumberStyles.Number, null, out i1065.income_1y_ago); 


			// Builds one record per entry in Members and adds the column 5 to 7 amounts into
			// running club totals.
			foreach( int mem_id in Members.Keys ) {
				DistMember member = (DistMember)Members[mem_id];
				// A blank SSN is filled in from ssnmembers, which changes the shared DistMember
				// itself. An SSN that is already set is never replaced.
				if (member.SSN=="" && ssnmembers.ContainsKey(mem_id))
					member.SSN = (string)ssnmembers[mem_id];

				// These club-wide unit totals do not depend on the member, so they are the same on
				// every pass of the loop.
				double start = totalStartUnits;
				// End totals below 0.003 count as zero, so a club with almost no units left gives
				// a 0 percentage instead of dividing by a tiny remainder.
				double end = totalEndUnits < 0.003 ? 0.0 : totalEndUnits;
				double startp = totalStartUnitsPlusAnnounced;
				double endp = totalEndUnitsPlusAnnounced < 0.003 ? 0.0 : totalEndUnitsPlusAnnounced;

				double startpct = start == 0.0 ? 0.0 : 100 * member.StartUnits / start ;
				double endpct = end == 0.0 ? 0.0 : 100 * member.EndUnits / end ;
				double startp_pct = startp == 0.0 ? 0.0 : 100 * member.StartUnitsPlusAnnounced / startp;
				double endp_pct =  endp == 0.0 ? 0.0 : 100 * member.EndUnitsPlusAnnounced / endp;

				double _interest = GetMemberAllocation(mem_id, TAccount.DIST_INTEREST);
				double _divs = GetMemberAllocation(mem_id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(mem_id, TAccount.DIST_MMDIVIDEND);
				double _stcg = GetMemberAllocation(mem_id, TAccount.DIST_US_STCG);
				double _ltcg = GetMemberAllocation(mem_id, TAccount.DIST_US_LTCG);
				double _income = GetMemberAllocation(mem_id, TAccount.DIST_INCOME);
				double _charity = -GetMemberAllocation(mem_id, TAccount.DIST_CHARITY);
				double _expenses = -GetMemberAllocation(mem_id, TAccount.DIST_EXPENSE);

				C1065record_IA record = new C1065record_IA();
				record.name = member.FirstName + " " + member.LastName;
				record.address = member.Street1 + " " + member.Street2 + " " + member.City + " " + member.State + " " + member.Zip;
				record.resident = residents.ContainsKey(mem_id);
				record.ssn = member.SSN;

				double sum1 = interest_sum + divs_sum + stcg_sum + ltcg_sum + income_sum + charity_sum + expenses_sum;
				double sum2 = _interest + _divs + _stcg + _ltcg + _income + _charity + _expenses;

				// The share is a fraction, not a percentage. If the club sum is 2000 and the
				// member sum is 500, the share is 0.25. If the club sum is exactly zero, it falls
				// back to the member's end units plus announced units over the club total, divided
				// by 100 to match the fraction scale.
				record.percent = sum1 == 0 ? endp_pct / 100.0 : sum2 / sum1;
				record.col5 = i1065.line8 * record.percent;
				record.col6 = i1065.line9 * record.percent;
				record.col7 = record.resident ? record.col6 : 0;
				record.memId = mem_id;
				i1065.col5_sum += record.col5;
				i1065.col6_sum += record.col6;
				i1065.col7_sum += record.col7;

				record.line5 = _interest;
				record.line6 = _divs;
				record.line8 = _stcg;
				record.line9 = _ltcg;
				record.line11 = _income;
				record.line13 = _charity + _expenses;
				record.line17 = record.col5;
				record.line18 = 0;
				record.line19 = 0;

				i1065.addPartner(record);

				// Every member is counted exactly once, so residents plus non_residents equals the
				// number of partners added.
				if (residents.ContainsKey(mem_id))
					i1065.residents++;
				else
					i1065.non_residents++;
			}
			// The club's identity fields are copied from the arguments after the loop and are not
			// checked or changed.
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.club_ein = EIN;
		}

		/// <summary>
		/// Reads the first stored Iowa schedule row for this club and member. If there is none, it
		/// returns a newly constructed record untouched, so the caller cannot tell a missing row
		/// from an empty one.
		/// </summary>
		public C1065record_IA get1065record_IA(int MemberID) {
			IDbCommand cmd = club.DB.Cmd("select * " +
				"  from "+ club.DB.Prefix +"ICA_TAX08_IA_K1" +
				" where tia2_club = @club" + 
				"   and tia2_member = @member" );
			club.DB.Param(cmd,"@club", club.ID);
			club.DB.Param(cmd,"@member", MemberID);
			C1065record_IA record = new C1065record_IA();

			using (IDataReader reader = cmd.ExecuteReader()) {
				if (reader.Read()) {
					record.name = (string)reader["tia2_name"];
					record.address = (string)reader["tia2_address"];
					record.ssn = (string)reader["tia2_ssn"];
					// Money columns are unboxed as decimal and then converted to double. A NULL
					// column arrives as DBNull and makes these casts throw InvalidCastException,
					// as does a non-decimal column type.
					record.percent = (double)(decimal)reader["tia2_percent"];
					record.resident = (bool)reader["tia2_resident"];
					record.col5 = (double)(decimal)reader["tia2_col5"];
					record.col6 = (double)(decimal)reader["tia2_col6"];
					record.col7 = (double)(decimal)reader["tia2_col7"];
					record.line5 = (double)(decimal)reader["tia2_line5"];
					record.line6 = (double)(decimal)reader["tia2_line6"];
					record.line8 = (double)(decimal)reader["tia2_line8"];
					record.line9 = (double)(decimal)reader["tia2_line9"];
					record.line10 = (double)(decimal)reader["tia2_line10"];
					record.line11 = (double)(decimal)reader["tia2_line11"];
					record.line13 = (double)(decimal)reader["tia2_line13"];
					record.line17 = (double)(decimal)reader["tia2_line17"];
					record.line18 = (double)(decimal)reader["tia2_line18"];
					record.line19 = (double)(decimal)reader["tia2_line19"];
				}
			}
			return record;
		}
		/// <summary>
		/// Reads the club's stored Iowa return row. With no row, a newly constructed C1065IA is
		/// returned, and with several rows only the first read is used.
		/// </summary>
		public C1065IA get1065_IA() {
			IDbCommand cmd = club.DB.Cmd("select * " +
				"  from "+ club.DB.Prefix +"ICA_TAX08_IA_1065" +
				" where tia1_club =      @club");
			club.DB.Param(cmd,"@club", club.ID);
			C1065IA record = new C1065IA();
			using (IDataReader reader = cmd.ExecuteReader()) {
				if (reader.Read()) {
					// Count columns must be int and flag columns bit/bool. Every column is cast
					// directly, so any NULL throws instead of defaulting.
					record.residents = (int)reader["tia1_residents"];
					record.non_residents = (int)reader["tia1_non_residents"];
					record.partnership = (bool)reader["tia1_partnership"];
					record.llc = (bool)reader["tia1_llc"];
					record.club_name = (string)reader["tia1_club_name"];
					record.club_address = (string)reader["tia1_club_address"];
					record.club_city = (string)reader["tia1_club_city"];
					record.club_state = (string)reader["tia1_club_state"];
					record.club_zip = (string)reader["tia1_club_zip"];
					record.club_ein = (string)reader["tia1_club_ein"];
					record.date_started = (string)reader["tia1_date_started"];
					record.line1  = (double)(decimal)reader["tia1_line1"];
					record.line2 = (double)(decimal)reader["tia1_line2"];
					record.line4 = (double)(decimal)reader["tia1_line4"];
					record.line5 = (double)(decimal)reader["tia1_line5"];
					record.line7 = (double)(decimal)reader["tia1_line7"];
					record.line8 = (double)(decimal)reader["tia1_line8"];
					record.line9 = (double)(decimal)reader["tia1_line9"];
					record.income_3y_ago = (double)(decimal)reader["tia1_income_3y_ago"];
					record.income_2y_ago = (double)(decimal)reader["tia1_income_2y_ago"];
					record.income_1y_ago = (double)(decimal)reader["tia1_income_1y_ago"];
					record.col5_sum = (double)(decimal)reader["tia1_col5_sum"];
					record.col6_sum = (double)(decimal)reader["tia1_col6_sum"];
					record.col7_sum = (double)(decimal)reader["tia1_col7_sum"];
				}
			}
			return record;
		}

		/// <summary>
		/// Reports whether the club has any stored Iowa return row. Returning from inside the using
		/// block still disposes the reader.
		/// </summary>
		public bool AlreadyGenerated_IA() {
			IDbCommand cmd = club.DB.Cmd("select * " +
				"  from "+ club.DB.Prefix +"ICA_TAX08_IA_1065" +
				" where tia1_club =      @club");
			club.DB.Param(cmd,"@club", club.ID);
			using (IDataReader reader = cmd.ExecuteReader()) {
				if (reader.Read()) {
					return true;
				}
			}
			return false;
		}
	}
}
