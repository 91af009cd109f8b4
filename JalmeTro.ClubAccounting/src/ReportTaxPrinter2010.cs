/*
 * Gathers a club's stored tax-form data and member lists for a report, reading each piece straight
 * from database tables keyed by club ID. A date window, StartDate to EndDate, covers 2010 by
 * default and moves one year forward when CalculateNextYearShortReturn is set. Only the
 * member-allocation query reads those fields; MemberWithdrawals works out its own year from the
 * same flag. Member lists load every club member once and match them by ID against rows from the
 * distribution or K-1 tables. The form getters copy stored string and bool columns into form
 * objects and leave the object at its defaults when no row exists; get1065 and getSchedD then
 * append ordered attachment rows.
 */
using System;
using System.Data;
using System.Collections;
 
using JalmeTro.Util;

// all money is represented in dollars and cents.

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2010 : Report {
		/// <summary>
		/// Change this only through CalculateNextYearShortReturn, because the setter also moves
		/// StartDate and EndDate to match.
		/// </summary>
		bool calculateNextYearShortReturn = false;
		private DateTime StartDate = new DateTime(2010, 1, 1); //  This is the floating year.  START
		private DateTime EndDate = new DateTime(2011, 1, 1); //  This is the floating year END
		ArrayList Allocations = new ArrayList();
		Hashtable Members = new Hashtable();

		double cashDist; //                  SchedK1 total cash distribution
		double TotalAssets;
		double TotalCashWithdrawn; //            Same as Form_1065 f21
		double TotalStockWithdrawn; //           Same as Form_1065 f22
		double TotalForTax; //                  SchedK1 total income for taxes
		double TotalCashContributions; //        Same as SchedK1 Total cash contributions
		
		//For Estimated use only
		double totalStartUnits = 0;
		double totalEndUnits = 0;
		double totalStartUnitsPlusAnnounced = 0;
		double totalEndUnitsPlusAnnounced = 0;
		double totalDistributed = 0;

		/// <summary>
		/// Sets the flag through the property rather than the field, so passing true moves the
		/// window to start 2011-01-01 and end 2012-01-01.
		/// </summary>
		public ReportTaxPrinter2010(Club club, bool calculateNextYearShortReturn)
			: base(club) {
			this.club = club;
			this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
		}

		/// <summary>
		/// Keeps the field defaults: the flag stays false and the window runs from 2010-01-01 to
		/// 2011-01-01.
		/// </summary>
		public ReportTaxPrinter2010(Club club)
			: base(club) {
			this.club = club;
		}

		public bool CalculateNextYearShortReturn {
			// Rebuilds both bounds each time it is set, so setting true and then false returns the
			// window to 2010 rather than shifting it twice.
			set {
				calculateNextYearShortReturn = value;
				if (calculateNextYearShortReturn) {
					StartDate = new System.DateTime(2010 + 1, 1, 1);
					EndDate = new System.DateTime(2010 + 2, 1, 1); //  This is the floating year END
				} else {
					StartDate = new System.DateTime(2010, 1, 1);
					EndDate = new System.DateTime(2010 + 1, 1, 1); //  This is the floating year END
				}
			}
			get {
				return calculateNextYearShortReturn;
			}
		}

		/// <summary>
		/// Returns members who had a nonzero allocation in the window and whose SSN is exactly the
		/// empty string.
		/// </summary>
		public ArrayList MembersWithoutSSN() {
			return MembersWithAllocation(true, false);	// no_ssn_only flag
		}

		// first one only shows members receiving allocations
		public ArrayList MembersWithAllocation() {
			return MembersWithAllocation(false, false); // load all members, regardless of ssn
		}

		// for the WebService
		public ArrayList MembersWithAllocation(bool no_ssn_only, bool countZeroAllocations) {
			ArrayList alist = new ArrayList();
			ArrayList members = club.loadAllMembers();
			IDbCommand cmd = club.DB.Cmd(
				"select distinct cdm_member "
				+ " from " + club.DB.Prefix + "ica_distribution_to_member where cdm_club=@club and "
				+ "       cdm_date>@start_date and"
				+ "       cdm_date<=@end_date "
				+ (countZeroAllocations ? "" : " and cdm_type <> 0 and cdm_amount <> 0 ")
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);
			using (IDataReader reader = cmd.ExecuteReader()) {
				while (reader.Read()) {
					int member_id = (int)reader["cdm_member"];
					foreach (Member m in members) {
						if (m.ID == member_id) {
							// With no_ssn_only set, only a member whose SSN equals "" is added;
							// otherwise every matched member is added. The break stops the scan at
							// the first ID match.
							if (no_ssn_only ? m.SSN == "" : true) {
								alist.Add(m);
								break;
							}
						}
					}
				}
			}

			// Sorts with the Member type's own comparison, so the order does not depend on the
			// reader's row order.
			alist.Sort();
			return alist;
		}


		/// <summary>
		/// Reads at most one K-1 row for the club and member. With no row it returns a new C1065K1
		/// whose fields are left unset. Every column read here must be non-null, since casting a
		/// DBNull value to string or bool throws.
		/// </summary>
		public C1065K1 get1065K1(int MemberID) {
			IDbCommand cmd = club.DB.Cmd("select *" +
			  " from " + club.DB.Prefix + "ICA_TAX10_K1" +
			  " where ct2_club =" +
			  "      @club and ct2_member=@member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			C1065K1 t = new C1065K1();
			using (IDataReader r = cmd.ExecuteReader()) {
				if (r.Read()) {
					t.f1_4 = (string)r["ct2_f1_4"];
					t.f1_5 = (string)r["ct2_f1_5"];
					t.f1_6 = (string)r["ct2_f1_6"];
					t.f1_7 = (string)r["ct2_f1_7"];
					t.f1_8 = (string)r["ct2_f1_8"];
					t.f1_9 = (string)r["ct2_f1_9"];
					t.f1_10 = (string)r["ct2_f1_10"];
					t.f1_11 = (string)r["ct2_f1_11"];
					t.f1_12 = (string)r["ct2_f1_12"];
					t.f1_13 = (string)r["ct2_f1_13"];
					t.f1_14 = (string)r["ct2_f1_14"];
					t.f1_15 = (string)r["ct2_f1_15"];
					t.f1_16 = (string)r["ct2_f1_16"];
					t.f1_17 = (string)r["ct2_f1_17"];
					t.f1_18 = (string)r["ct2_f1_18"];
					t.f1_33 = (string)r["ct2_f1_33"];
					t.f1_34 = (string)r["ct2_f1_34"];
					t.f1_48 = (string)r["ct2_f1_48"];
					t.f1_36 = (string)r["ct2_f1_36"];
					t.f1_38 = (string)r["ct2_f1_38"];
					t.f1_39 = (string)r["ct2_f1_39"];
					t.f1_43 = (string)r["ct2_f1_43"];
					t.f1_45 = (string)r["ct2_f1_45"];
					t.f2_15 = (string)r["ct2_f2_15"];
					t.f2_14 = (string)r["ct2_f2_14"];
					t.f2_23 = (string)r["ct2_f2_23"];
					t.f2_27 = (string)r["ct2_f2_27"];
					t.f2_29 = (string)r["ct2_f2_29"];
					t.f2_30 = (string)r["ct2_f2_30"];
					t.f2_31 = (string)r["ct2_f2_31"];
					t.f2_2 = (string)r["ct2_f2_2"];
					t.f2_3 = (string)r["ct2_f2_3"];
					t.f1_51 = (string)r["ct2_f1_51"];
					t.f1_52 = (string)r["ct2_f1_52"];
					t.c1_1 = (bool)r["ct2_c1_1"];
					t.c1_2 = (bool)r["ct2_c1_2"];
					t.c1_3 = (bool)r["ct2_c1_3"];
					t.c1_4 = (bool)r["ct2_c1_4"];
					t.c1_5 = (bool)r["ct2_c1_5"];
					t.c1_7 = (bool)r["ct2_c1_7"];
					t.c1_8 = (bool)r["ct2_c1_8"];
					t.IRSCenter = (string)r["ct2_irs_center"];
				}
			}
			return t;
		}

		/// <summary>
		/// Reads only the first 1065 row for the club into a new C1065. A missing row leaves the
		/// form at its defaults, and the attachment queries below still run.
		/// </summary>
		public C1065 get1065() {
			IDbCommand cmd = club.DB.Cmd("select *" +
			  " from " + club.DB.Prefix + "ICA_TAX10_1065" +
			  " where ct1_club =" +
			  "      @club");
			club.DB.Param(cmd, "@club", club.ID);
			C1065 t = new C1065();

			using (IDataReader r = cmd.ExecuteReader()) {
				if (r.Read()) {
					t.f1_4 = (string)r["ct1_f1_4"];
					t.f1_5 = (string)r["ct1_f1_5"];
					t.f1_7 = (string)r["ct1_f1_7"];
					t.f1_58 = (string)r["ct1_f1_58"];
					t.f1_9 = (string)r["ct1_f1_9"];
					t.f1_10 = (string)r["ct1_f1_10"];
					t.f1_15 = (string)r["ct1_f1_15"];
					t.c1_1 = (bool)r["ct1_c1_1"];
					t.c1_3 = (bool)r["ct1_c1_3"];
					t.c1_7 = (bool)r["ct1_c1_7"];
					t.c1_2 = (bool)r["ct1_c1_2"];
					t.c1_4 = (bool)r["ct1_c1_4"];
					t.f2_201 = (string)r["ct1_f2_201"];
					t.f2_202 = (string)r["ct1_f2_202"];
					t.f2_18 = (string)r["ct1_f2_18"];
					t.f2_101 = (string)r["ct1_f2_101"];
					t.f2_102 = (string)r["ct1_f2_102"];
					t.f2_103 = (string)r["ct1_f2_103"];
					t.f2_104 = (string)r["ct1_f2_104"];
					t.f2_19 = (string)r["ct1_f2_19"];
					t.f2_20 = (string)r["ct1_f2_20"];
					t.f2_21 = (string)r["ct1_f2_21"];
					t.f2_22 = (string)r["ct1_f2_22"];
					t.c2_10 = (bool)r["ct1_c2_10"];
					t.c2_11 = (bool)r["ct1_c2_11"];
					t.c2_12 = (bool)r["ct1_c2_12"];
					t.c2_13 = (bool)r["ct1_c2_13"];
					t.c2_14 = (bool)r["ct1_c2_14"];
					t.c2_15 = (bool)r["ct1_c2_15"];
					t.c2_16 = (bool)r["ct1_c2_16"];
					t.c2_17 = (bool)r["ct1_c2_17"];
					t.c2_18 = (bool)r["ct1_c2_18"];
					t.c2_19 = (bool)r["ct1_c2_19"];
					t.c2_20 = (bool)r["ct1_c2_20"];
					t.c2_21 = (bool)r["ct1_c2_21"];
					t.c2_22 = (bool)r["ct1_c2_22"];
					t.c2_23 = (bool)r["ct1_c2_23"];
					t.c2_24 = (bool)r["ct1_c2_24"];
					t.c2_25 = (bool)r["ct1_c2_25"];
					t.c2_26 = (bool)r["ct1_c2_26"];
					t.c2_27 = (bool)r["ct1_c2_27"];
					t.c2_28 = (bool)r["ct1_c2_28"];
					t.c2_29 = (bool)r["ct1_c2_29"];
					t.c2_30 = (bool)r["ct1_c2_30"];
					t.c2_31 = (bool)r["ct1_c2_31"];
					t.c2_32 = (bool)r["ct1_c2_32"];
					t.c2_33 = (bool)r["ct1_c2_33"];
					t.c2_34 = (bool)r["ct1_c2_34"];
					t.c2_35 = (bool)r["ct1_c2_35"];
					t.f3_201 = (string)r["ct1_f3_201"];
					t.f3_202 = (string)r["ct1_f3_202"];
					t.f3_11 = (string)r["ct1_f3_11"];
					t.f3_12 = (string)r["ct1_f3_12"];
					t.f3_13 = (string)r["ct1_f3_13"];
					t.f3_14 = (string)r["ct1_f3_14"];
					t.f3_17 = (string)r["ct1_f3_17"];
					t.f3_18 = (string)r["ct1_f3_18"];
					t.f3_19 = (string)r["ct1_f3_19"];
					t.f3_20 = (string)r["ct1_f3_20"];
					t.f3_102 = (string)r["ct1_f3_102"];
					t.f3_107 = (string)r["ct1_f3_107"];
					t.f3_101 = (string)r["ct1_f3_101"];
					t.f3_21 = (string)r["ct1_f3_21"];
					t.f3_22 = (string)r["ct1_f3_22"];
					t.f3_29 = (string)r["ct1_f3_29"];
					t.f3_30 = (string)r["ct1_f3_30"];
					t.f3_33 = (string)r["ct1_f3_33"];
					t.f3_34 = (string)r["ct1_f3_34"];
					t.f3_103 = (string)r["ct1_f3_103"];
					t.f3_104 = (string)r["ct1_f3_104"];
					t.f3_91 = (string)r["ct1_f3_91"];
					t.f3_92 = (string)r["ct1_f3_92"];
					t.f3_95 = (string)r["ct1_f3_95"];
					t.f3_96 = (string)r["ct1_f3_96"];
					t.f3_97 = (string)r["ct1_f3_97"];
					t.f3_98 = (string)r["ct1_f3_98"];
					t.f3_99 = (string)r["ct1_f3_99"];
					t.f3_100 = (string)r["ct1_f3_100"];
					t.f3_85 = (string)r["ct1_f3_85"];
					t.f3_86 = (string)r["ct1_f3_86"];
					t.f3_55 = (string)r["ct1_f3_55"];
					t.f3_56 = (string)r["ct1_f3_56"];
					t.f3_57 = (string)r["ct1_f3_57"];
					t.f3_58 = (string)r["ct1_f3_58"];
					t.f4_201 = (string)r["ct1_f4_201"];
					t.f4_202 = (string)r["ct1_f4_202"];
					t.f4_1 = (string)r["ct1_f4_1"];
					t.f4_2 = (string)r["ct1_f4_2"];
					t.f4_4 = (string)r["ct1_f4_4"];
					t.f4_10 = (string)r["ct1_f4_10"];
				}
			}
			// One combined value, f4_201 and f4_202 joined by a comma and a space, goes to all
			// four attachment objects. For example, "A" and "B" give "A, B". It is set before the
			// attachment rows are added.
			t.i10.clubName = t.i22.clubName = t.i23.clubName = t.i4f.clubName = t.f4_201 + ", " + t.f4_202;

			// get Form_1065 Schedule 1 info
			cmd = club.DB.Cmd("select *" +
			  " from " + club.DB.Prefix + "ICA_TAX10_1065_ATT1" +
			  " where ct5_club =" +
			  "      @club" +
			  "   order by ct5_line ");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					// Rows are added in ct5_line order: type 0 goes to i4f, 1 to i10 and 2 to i22,
					// and any other type is ignored. The column must hold a byte value, since
					// unboxing needs the exact type.
					byte type = (byte)r["ct5_type"];
					if (type == 0)
						t.i4f.addRecord((string)r["ct5_a"], (string)r["ct5_b"], (string)r["ct5_c"]);
					else if (type == 1)
						t.i10.addRecord((string)r["ct5_a"], (string)r["ct5_b"], (string)r["ct5_c"]);
					else if (type == 2)
						t.i22.addRecord((string)r["ct5_a"], (string)r["ct5_b"], (string)r["ct5_c"]);
				}
			}
			// get attachment2
			cmd = club.DB.Cmd("select *" +
			  " from " + club.DB.Prefix + "ICA_TAX10_1065_ATT2" +
			  " where ct6_club =" +
			  "      @club" +
			  "   order by ct6_line ");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					// Each ATT2 row carries six text columns and goes into i23 in ct6_line order,
					// with no type filter.
					t.i23.addRecord((string)r["ct6_a"], (string)r["ct6_b"], (string)r["ct6_c"], (string)r["ct6_d"], (string)r["ct6_e"], (string)r["ct6_f"]);
				}
			}
			return t;
		}

		/// <summary>
		/// Builds the Schedule D data in two queries: one header row, then attachment lines sorted
		/// by ct4_line.
		/// </summary>
		public CSchedD getSchedD() {
			IDbCommand cmd = club.DB.Cmd("select *" +
			  " from " + club.DB.Prefix + "ICA_TAX10_SCHED_D" +
			  " where ct3_club =" +
			  "      @club");
			club.DB.Param(cmd, "@club", club.ID);
			CSchedD t = new CSchedD();
			using (IDataReader r = cmd.ExecuteReader()) {
				if (r.Read()) {
					t.club_name = (string)r["ct3_club_name"];
					t.tin0 = (string)r["ct3_tin0"];
					t.tin1 = (string)r["ct3_tin1"];
					// Joins the name and the two TIN parts. For example, name "X", tin0 "11" and
					// tin1 "22" give "X, 11-22".
					t.club_name_ein = t.club_name + ", " + t.tin0 + "-" + t.tin1;
					t.stcg_all = (string)r["ct3_stcg_all"];
					t.ltcg_all = (string)r["ct3_ltcg_all"];
					t.gain_dis = (string)r["ct3_gain_dis"];
				}
			}
			cmd = club.DB.Cmd("select *" +
			  " from " + club.DB.Prefix + "ICA_TAX10_SCHED_D_ATT" +
			  " where ct4_club =" +
			  "      @club" +
			  "  order by ct4_line");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					// Only the two distribution types named here are kept, as short-term or
					// long-term records; rows of any other type are skipped.
					byte type = (byte)r["ct4_type"];
					if (type == TAccount.DIST_US_STCG)
						t.addStcgRecord((string)r["ct4_a"], (string)r["ct4_b"], (string)r["ct4_c"], (string)r["ct4_d"], (string)r["ct4_e"], (string)r["ct4_f"]);
					else if (type == TAccount.DIST_US_LTCG)
						t.addLtcgRecord((string)r["ct4_a"], (string)r["ct4_b"], (string)r["ct4_c"], (string)r["ct4_d"], (string)r["ct4_e"], (string)r["ct4_f"]);
				}
			}
			return t;
		}

		/// <summary>
		/// Takes members from K-1 rows for the club with no date filter. The result follows the
		/// reader's row order and is not sorted. A member appears once for each K-1 row that names
		/// them.
		/// </summary>
		public ArrayList MembersWithK1s() {
			IDbCommand cmd = club.DB.Cmd("select ct2_member" +
			  " from " + club.DB.Prefix + "ICA_TAX10_K1" +
			  " where ct2_club =" +
			  "      @club");
			club.DB.Param(cmd, "@club", club.ID);
			ArrayList members = club.loadAllMembers();
			ArrayList alist = new ArrayList();
			using (IDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					int member_id = (int)r["ct2_member"];
					foreach (Member m in members) {
						if (m.ID == member_id) {
							alist.Add(m);
							break;
						}
					}
				}
			}
			return alist;
		}

		/// <summary>
		/// Sets its own date range instead of using StartDate and EndDate: Jan 1 to Dec 31 of 2010,
		/// or of 2011 when the flag is set, with both ends inclusive. Because of the join to the
		/// unit ledger, a transaction can appear once for each ledger row it has for this member.
		/// </summary>
		public ArrayList MemberWithdrawals(int MemberID) { //  This is a floating year.  START
			IDbCommand cmd = club.DB.Cmd("select ctx_id, ctx_date" +
			  " from " + club.DB.Prefix + "ICA_TRANSACTION T" +
			  "   inner join " + club.DB.Prefix + "ICA_UNIT_LEDGER UL" +
			  "     on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date" +
			  "   where ctx_club =" +
			  "      @club and" +
			  "         ctx_date>=@start_date and" +
			  "         ctx_date<=@end_date and" +
			  "         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") and" +
			  "         cul_member =" +
			  "      @member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			// Works out the year from the flag again, so the range follows the flag even though it
			// ignores the StartDate and EndDate fields.
			club.DB.Param(cmd, "@start_date", new System.DateTime(2010 + (calculateNextYearShortReturn ? 1 : 0), 1, 1));
			club.DB.Param(cmd, "@end_date", new System.DateTime(2010 + (calculateNextYearShortReturn ? 1 : 0), 12, 31)); //  This is the floating year END

			ArrayList w = new ArrayList();
			using (IDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					int tran_id = (int)r["ctx_id"];
					DateTime tran_date = (DateTime)r["ctx_date"];
					CWithdrawal cw = new CWithdrawal();
					cw.Date = tran_date;
					cw.Transaction = tran_id;
					w.Add(cw);
				}
			}
			return w;
		}

		/// <summary>
		/// Returns the date of the club's latest withdrawal of either type over all dates, not just
		/// the window. The date is formatted by ToShortDateString in the current culture, and an
		/// empty string means the club has no withdrawals.
		/// </summary>
		public string LastWithdrawal() { //  This is a floating year.  START
			IDbCommand cmd = club.DB.Cmd("select top 1 ctx_date" +
			  " from " + club.DB.Prefix + "ICA_TRANSACTION T" +
			  "   where ctx_club =" +
			  "  @club and" +
			  "         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") order by ctx_date desc");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					// Returning inside the loop means at most one row is read, which matches the
					// top 1 in the query.
					return ((DateTime)r["ctx_date"]).ToShortDateString();
				}
			}
			return "";
		}
		
		/// <summary>
		/// Returns true when any 1065 row exists for the club. Whether the next-year flag is set
		/// makes no difference, because the query has no date filter.
		/// </summary>
		public bool AlreadyGenerated() {
			IDbCommand cmd = club.DB.Cmd("select *" +
			 " from " + club.DB.Prefix + "ICA_TAX10_1065" +
			 " where ct1_club =" +
			 "      @club");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader r = cmd.ExecuteReader()) {
				if (r.Read()) {
					return true;
				}
			}
			return false;
		}
	}
}
