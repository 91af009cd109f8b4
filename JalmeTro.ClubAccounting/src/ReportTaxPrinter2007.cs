/*
 * Loads a club's stored tax-form data from tables keyed by club: the main return, per-member K-1s,
 * Schedule D and their attachment rows. It also answers member and withdrawal questions for one
 * tax year. StartDate and EndDate default to 2007 and move one year forward when
 * CalculateNextYearShortReturn is set; MembersWithAllocation reads that window, while
 * MemberWithdrawals works out its own dates from the same flag. Each getter builds a command with
 * club.DB.Cmd plus the table prefix, binds @club, and copies columns onto a result object by
 * direct casts, so the column types must match the casts and the values must not be null. If no
 * row is found, a newly constructed, unfilled object is returned.
 */
using JalmeTro.ClubAccounting;
using JalmeTro.Data;
using JalmeTro.Util;
using System;
using System.Data;
using System.Web.Services;
using System.Collections;
using System.Security.Principal;
using System.Resources;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2007 : Report {
		DateTime StartDate = new DateTime(2007, 1, 1);
		DateTime EndDate = new DateTime(2008, 1, 1);
		ArrayList Allocations = new ArrayList();
		Hashtable Members = new Hashtable();
		bool calculateNextYearShortReturn;
		double cashDist;
		double TotalAssets;
		double TotalCashWithdrawn;
		double TotalStockWithdrawn;
		double TotalForTax;
		double TotalCashContributions;

		double totalStartUnits, totalEndUnits, totalStartUnitsPlusAnnounced, totalEndUnitsPlusAnnounced, totalDistributed;

		/// <summary>
		/// Assigns through the property, not the field, so that StartDate and EndDate are
		/// recomputed for the chosen year.
		/// </summary>
		public ReportTaxPrinter2007(Club club, bool calculateNextYearShortReturn)
			: base(club) {
			this.club = club;
			this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
		}

		/// <summary>
		/// Leaves the flag false and the dates at their 2007 defaults.
		/// </summary>
		public ReportTaxPrinter2007(Club club)
			: base(club) {
			this.club = club;
		}

		public bool CalculateNextYearShortReturn {
			get {
				return calculateNextYearShortReturn;
			}
			// The setter is the only code that moves the window. Setting true gives 2008-01-01 and
			// 2009-01-01; setting false restores 2007-01-01 and 2008-01-01. Writing the backing
			// field directly would leave the dates stale.
			set {
				calculateNextYearShortReturn = value;
				StartDate = new DateTime(2007 + (calculateNextYearShortReturn ? 1 : 0), 1, 1);
				EndDate = new DateTime(2007 + (calculateNextYearShortReturn ? 2 : 1), 1, 1);
			}
		}

		public ArrayList MembersWithoutSSN() {
			return this.MembersWithAllocation(true);
		}

		public ArrayList MembersWithAllocation() {
			return this.MembersWithAllocation(false);
		}
		/// <summary>
		/// Finds the distinct members who have a distribution with a non-zero type and a non-zero
		/// amount inside the StartDate/EndDate window. Each member ID is resolved against the
		/// club's loaded members by a linear scan; IDs with no matching Member are dropped. With
		/// no_ssn_only set, a member is kept only when SSN equals the empty string.
		/// </summary>
		private ArrayList MembersWithAllocation(bool no_ssn_only) {
			ArrayList ret = new ArrayList();
			ArrayList members = club.loadAllMembers();
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select distinct cdm_member" +
				"  from " + club.DB.Prefix + "ica_distribution_to_member" +
				" where cdm_club=@club and" +
				"       cdm_date>@start_date and" +
				"       cdm_date<=@end_date and" +
				"       cdm_type <> 0 and" +
				"       cdm_amount <> 0"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);
			using(IDataReader dr = cmd.ExecuteReader()) {
				while(dr.Read()) {
					int memberId;
					memberId = (int)dr["cdm_member"];
					foreach(Member m in members) {
						if(m.ID == memberId) {
							// When the filter rejects a member, the loop does not break and goes
							// on scanning, but it adds nothing more for that ID.
							if(!no_ssn_only || m.SSN == "") {
								ret.Add(m);
								break;
							}
						}
					}
				}
			}
			// ArrayList.Sort uses the default comparer, so every Member must implement IComparable
			// or the sort throws.
			ret.Sort();
			return ret;
		}

		/// <summary>
		/// Reads the K-1 row for one club and member and copies its text and checkbox columns onto
		/// a C1065K1. Only the first row is used. A member with no stored row gets a default object
		/// rather than null.
		/// </summary>
		public C1065K1 get1065K1(int MemberID) {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_K1"
				+ "  where ct2_club ="
				+ "      @club and ct2_member=@member"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			C1065K1 ret;
			ret = new C1065K1();
			using(IDataReader dr = cmd.ExecuteReader()) {
				if(dr.Read()) {
					ret.f1_4 = (string)dr["ct2_f1_4"];
					ret.f1_5 = (string)dr["ct2_f1_5"];
					ret.f1_6 = (string)dr["ct2_f1_6"];
					ret.f1_7 = (string)dr["ct2_f1_7"];
					ret.f1_8 = (string)dr["ct2_f1_8"];
					ret.f1_9 = (string)dr["ct2_f1_9"];
					ret.f1_10 = (string)dr["ct2_f1_10"];
					ret.f1_11 = (string)dr["ct2_f1_11"];
					ret.f1_12 = (string)dr["ct2_f1_12"];
					ret.f1_13 = (string)dr["ct2_f1_13"];
					ret.f1_14 = (string)dr["ct2_f1_14"];
					ret.f1_15 = (string)dr["ct2_f1_15"];
					ret.f1_16 = (string)dr["ct2_f1_16"];
					ret.f1_17 = (string)dr["ct2_f1_17"];
					ret.f1_18 = (string)dr["ct2_f1_18"];
					ret.f1_33 = (string)dr["ct2_f1_33"];
					ret.f1_34 = (string)dr["ct2_f1_34"];
					ret.f1_48 = (string)dr["ct2_f1_48"];
					ret.f1_36 = (string)dr["ct2_f1_36"];
					ret.f1_38 = (string)dr["ct2_f1_38"];
					ret.f1_39 = (string)dr["ct2_f1_39"];
					ret.f1_43 = (string)dr["ct2_f1_43"];
					ret.f1_45 = (string)dr["ct2_f1_45"];
					ret.f2_15 = (string)dr["ct2_f2_15"];
					ret.f2_14 = (string)dr["ct2_f2_14"];
					ret.f2_23 = (string)dr["ct2_f2_23"];
					ret.f2_27 = (string)dr["ct2_f2_27"];
					ret.f2_29 = (string)dr["ct2_f2_29"];
					ret.f2_30 = (string)dr["ct2_f2_30"];
					ret.f2_31 = (string)dr["ct2_f2_31"];
					ret.f2_2 = (string)dr["ct2_f2_2"];
					ret.f2_3 = (string)dr["ct2_f2_3"];
					ret.f1_51 = (string) dr["ct2_f1_51"];
					ret.f1_52 = (string) dr["ct2_f1_52"];
					ret.c1_1 = (bool)dr["ct2_c1_1"];
					ret.c1_2 = (bool)dr["ct2_c1_2"];
					ret.c1_3 = (bool)dr["ct2_c1_3"];
					ret.c1_4 = (bool)dr["ct2_c1_4"];
					ret.c1_5 = (bool)dr["ct2_c1_5"];
					ret.c1_7 = (bool)dr["ct2_c1_7"];
					ret.c1_8 = (bool)dr["ct2_c1_8"];
					ret.IRSCenter = (string)dr["ct2_irs_center"];
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds the return object from three queries run in order: the main row, then the first
		/// attachment table, then the second one.
		/// </summary>
		public C1065 get1065() {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_1065"
				+ "  where ct1_club ="
				+ "      @club"
				);
			club.DB.Param(cmd, "@club", club.ID);
			C1065 ret;
			ret = new C1065();
			using(IDataReader dr = cmd.ExecuteReader()) {
				if(dr.Read()) {
					ret.f1_4 = (string)dr["ct1_f1_4"];
					ret.f1_5 = (string)dr["ct1_f1_5"];
					ret.f1_7 = (string)dr["ct1_f1_7"];
					ret.f1_58 = (string)dr["ct1_f1_58"];
					ret.f1_9 = (string)dr["ct1_f1_9"];
					ret.f1_10 = (string)dr["ct1_f1_10"];
					ret.f1_15 = (string)dr["ct1_f1_15"];
					ret.c1_1 = (bool)dr["ct1_c1_1"];
					ret.c1_3 = (bool)dr["ct1_c1_3"];
					ret.c1_7 = (bool)dr["ct1_c1_7"];
					ret.c1_2 = (bool)dr["ct1_c1_2"];
					ret.c1_4 = (bool)dr["ct1_c1_4"];
					ret.f2_201 = (string)dr["ct1_f2_201"];
					ret.f2_202 = (string)dr["ct1_f2_202"];
					ret.f2_18 = (string)dr["ct1_f2_18"];
					ret.f2_101 = (string)dr["ct1_f2_101"];
					ret.f2_19 = (string)dr["ct1_f2_19"];
					ret.f2_20 = (string)dr["ct1_f2_20"];
					ret.f2_21 = (string)dr["ct1_f2_21"];
					ret.f2_22 = (string)dr["ct1_f2_22"];
					ret.c2_10 = (bool)dr["ct1_c2_10"];
					ret.c2_11 = (bool)dr["ct1_c2_11"];
					ret.c2_12 = (bool)dr["ct1_c2_12"];
					ret.c2_13 = (bool)dr["ct1_c2_13"];
					ret.c2_14 = (bool)dr["ct1_c2_14"];
					ret.c2_15 = (bool)dr["ct1_c2_15"];
					ret.c2_16 = (bool)dr["ct1_c2_16"];
					ret.c2_17 = (bool)dr["ct1_c2_17"];
					ret.c2_18 = (bool)dr["ct1_c2_18"];
					ret.c2_19 = (bool)dr["ct1_c2_19"];
					ret.c2_20 = (bool)dr["ct1_c2_20"];
					ret.c2_21 = (bool)dr["ct1_c2_21"];
					ret.c2_22 = (bool)dr["ct1_c2_22"];
					ret.c2_23 = (bool)dr["ct1_c2_23"];
					ret.c2_24 = (bool)dr["ct1_c2_24"];
					ret.c2_25 = (bool)dr["ct1_c2_25"];
					ret.c2_26 = (bool)dr["ct1_c2_26"];
					ret.c2_27 = (bool)dr["ct1_c2_27"];
					ret.c2_28 = (bool)dr["ct1_c2_28"];
					ret.c2_29 = (bool)dr["ct1_c2_29"];
					ret.c2_30 = (bool)dr["ct1_c2_30"];
					ret.c2_31 = (bool)dr["ct1_c2_31"];
					ret.c2_32 = (bool)dr["ct1_c2_32"];
					ret.c2_33 = (bool)dr["ct1_c2_33"];
					ret.c2_34 = (bool)dr["ct1_c2_34"];
					ret.c2_35 = (bool)dr["ct1_c2_35"];
					ret.f3_201 = (string)dr["ct1_f3_201"];
					ret.f3_202 = (string)dr["ct1_f3_202"];
					ret.f3_11 = (string)dr["ct1_f3_11"];
					ret.f3_12 = (string)dr["ct1_f3_12"];
					ret.f3_13 = (string)dr["ct1_f3_13"];
					ret.f3_14 = (string)dr["ct1_f3_14"];
					ret.f3_17 = (string)dr["ct1_f3_17"];
					ret.f3_18 = (string)dr["ct1_f3_18"];
					ret.f3_19 = (string)dr["ct1_f3_19"];
					ret.f3_20 = (string) dr["ct1_f3_20"];
					ret.f3_102 = (string) dr["ct1_f3_102"];
					ret.f3_107 = (string) dr["ct1_f3_107"];
					ret.f3_101 = (string) dr["ct1_f3_101"];
					ret.f3_21 = (string) dr["ct1_f3_21"];
					ret.f3_22 = (string) dr["ct1_f3_22"];
					ret.f3_29 = (string)dr["ct1_f3_29"];
					ret.f3_30 = (string)dr["ct1_f3_30"];
					ret.f3_33 = (string)dr["ct1_f3_33"];
					ret.f3_34 = (string)dr["ct1_f3_34"];
					ret.f3_103 = (string)dr["ct1_f3_103"];
					ret.f3_104 = (string) dr["ct1_f3_104"];
					ret.f3_91 = (string)dr["ct1_f3_91"];
					ret.f3_92 = (string) dr["ct1_f3_92"];
					ret.f3_95 = (string)dr["ct1_f3_95"];
					ret.f3_96 = (string) dr["ct1_f3_96"];
					ret.f3_97 = (string) dr["ct1_f3_97"];
					ret.f3_98 = (string) dr["ct1_f3_98"];
					ret.f3_99 = (string) dr["ct1_f3_99"];
					ret.f3_100 = (string) dr["ct1_f3_100"];
					ret.f3_85 = (string) dr["ct1_f3_85"];
					ret.f3_86 = (string) dr["ct1_f3_86"];
					ret.f3_55 = (string) dr["ct1_f3_55"];
					ret.f3_56 = (string) dr["ct1_f3_56"];
					ret.f3_57 = (string) dr["ct1_f3_57"];
					ret.f3_58 = (string) dr["ct1_f3_58"];
					ret.f4_201 = (string) dr["ct1_f4_201"];
					ret.f4_202 = (string) dr["ct1_f4_202"];
					ret.f4_1 = (string) dr["ct1_f4_1"];
					ret.f4_2 = (string) dr["ct1_f4_2"];
					ret.f4_4 = (string) dr["ct1_f4_4"];
					ret.f4_10 = (string) dr["ct1_f4_10"];
				}
			}
			// This runs even when no main row exists. In that case f4_201 and f4_202 keep their
			// defaults from C1065, and the four attachment headers get whatever those defaults
			// produce. For example, "A" and "B" give "A, B".
			ret.i10.clubName = ret.i22.clubName = ret.i23.clubName = ret.i4f.clubName 
				= ret.f4_201 + ", " + ret.f4_202;
			// Attachment rows are read in ct5_line order and routed by ct5_type: 0 goes to i4f, 1
			// to i10 and 2 to i22. Any other type is skipped. The (byte) cast needs a one-byte
			// column type.
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_1065_ATT1"
				+ "  where ct5_club ="
				+ "      @club"
				+ "  order by ct5_line "
				);
			club.DB.Param(cmd, "@club", club.ID);
			using(IDataReader dr = cmd.ExecuteReader()) {
				while(dr.Read()) {
					byte type = (byte)dr["ct5_type"];
					if (type == 0) {
						ret.i4f.addRecord((string) dr["ct5_a"], (string) dr["ct5_b"], (string) dr["ct5_c"]);
					} else if(type == 1) {
						ret.i10.addRecord((string) dr["ct5_a"], (string) dr["ct5_b"], (string) dr["ct5_c"]);
					} else if (type == 2) {
						ret.i22.addRecord((string) dr["ct5_a"], (string) dr["ct5_b"], (string) dr["ct5_c"]);
					}
				}
			}
			// Every row of this table goes to i23 in ct6_line order, with all six text columns.
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_1065_ATT2"
				+ "  where ct6_club ="
				+ "      @club"
				+ "  order by ct6_line "
				);
			club.DB.Param(cmd, "@club", club.ID);
			using(IDataReader dr = cmd.ExecuteReader()) {
				while(dr.Read()) {
					ret.i23.addRecord((string) dr["ct6_a"], (string) dr["ct6_b"], (string) dr["ct6_c"], (string) dr["ct6_d"], (string) dr["ct6_e"], (string) dr["ct6_f"]);
				}
			}
			return ret;
		}

		/// <summary>
		/// Fills a CSchedD from the main Schedule D row, then appends its attachment lines.
		/// </summary>
		public CSchedD getSchedD() {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_SCHED_D"
				+ "  where ct3_club ="
				+ "      @club"
			);
			club.DB.Param(cmd, "@club", club.ID);
			CSchedD ret;
			ret = new CSchedD();
			using (IDataReader dr = cmd.ExecuteReader()) {
				if (dr.Read()) {
					ret.club_name = (string) dr["ct3_club_name"];
					ret.tin0 = (string) dr["ct3_tin0"];
					ret.tin1 = (string) dr["ct3_tin1"];
					// Joins the name and the two TIN parts, so "X", "12" and "3456" give "X,
					// 12-3456". This is set only when a row exists.
					ret.club_name_ein = ret.club_name + ", " + ret.tin0 + "-" + ret.tin1;
					ret.stcg_all = (string) dr["ct3_stcg_all"];
					ret.ltcg_all = (string) dr["ct3_ltcg_all"];
					ret.gain_dis = (string) dr["ct3_gain_dis"];
				}
			}
			// Attachment rows are read in ct4_line order and split by ct4_type against the
			// TAccount distribution constants. Rows of other types are ignored.
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_SCHED_D_ATT"
				+ "  where ct4_club ="
				+ "      @club"
				+ "  order by ct4_line"
			);
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader dr = cmd.ExecuteReader()) {
				while (dr.Read()) {
					byte type = (byte)dr["ct4_type"];
					if (type == TAccount.DIST_US_STCG) {
						ret.addStcgRecord((string) dr["ct4_a"], (string) dr["ct4_b"], (string) dr["ct4_c"],
							(string) dr["ct4_d"], (string) dr["ct4_e"], (string) dr["ct4_f"]);
					} else if (type == TAccount.DIST_US_LTCG) {
						ret.addLtcgRecord((string) dr["ct4_a"], (string)dr["ct4_b"], (string)dr["ct4_c"],
							(string) dr["ct4_d"], (string) dr["ct4_e"], (string) dr["ct4_f"]);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns one Member for each stored K-1 row of the club, in reader order, with no
		/// sorting. Member IDs that do not resolve to a loaded member are skipped.
		/// </summary>
		public ArrayList MembersWithK1s() {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select ct2_member"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_K1"
				+ "  where ct2_club ="
				+ "      @club"
				);
			club.DB.Param(cmd, "@club", club.ID);
			ArrayList members = club.loadAllMembers();
			ArrayList retMembers = new ArrayList();
			using(IDataReader dr = cmd.ExecuteReader()) {
				while(dr.Read()) {
					int memberId;
					memberId = (int) dr["ct2_member"];
					foreach(Member m in members) {
						if (m.ID == memberId) {
							retMembers.Add(m);
							break;
						}
					}
				}
			}
			return retMembers;
		}


		/// <summary>
		/// Lists the member's withdrawal transactions for the tax year by joining transactions to
		/// unit-ledger rows on club, ID and date. No distinct is applied, so each matching ledger
		/// row produces its own CWithdrawal.
		/// </summary>
		public ArrayList MemberWithdrawals(int MemberID) {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select ctx_id, ctx_date"
				+ "  from " + club.DB.Prefix + "ICA_TRANSACTION T"
				+ "  inner join " + club.DB.Prefix + "ICA_UNIT_LEDGER UL"
				+ "    on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date"
				+ "  where ctx_club ="
				+ "      @club and "
				+ "        ctx_date>=@start_date and "
				+ "        ctx_date<=@end_date and "
				+ "        ctx_type in (" + TAccount.WITHDRAWAL + ","+TAccount.WITHDRAWAL_VALUE+") and "
				+ "        cul_member ="
				+ "      @member"
			);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			// This window is computed here rather than taken from StartDate/EndDate. It runs from
			// January 1 through December 31 inclusive of 2007, or of 2008 when the flag is set.
			// Unlike the distribution window, it includes January 1.
			club.DB.Param(cmd, "@start_date", new DateTime(2007 + (calculateNextYearShortReturn ? 1 : 0), 1, 1));
			club.DB.Param(cmd, "@end_date", new DateTime(2007 + (calculateNextYearShortReturn ? 1 : 0), 12, 31));
			ArrayList ret = new ArrayList();
			using (IDataReader dr = cmd.ExecuteReader()) {
				while (dr.Read()) {
					int tranId;
					DateTime tranDate;
					tranId = (int) dr["ctx_id"];
					tranDate = (DateTime) dr["ctx_date"];
					CWithdrawal wd;
					wd = new CWithdrawal();
					wd.Date = tranDate;
					wd.Transaction = tranId;
					ret.Add(wd);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns the date of the club's most recent withdrawal of either type, in any year,
		/// formatted with the current culture's short date pattern. If the club has none, it
		/// returns the empty string. "top 1" is SQL Server syntax.
		/// </summary>
		public string LastWithdrawal() {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select top 1 ctx_date"
				+ "  from " + club.DB.Prefix + "ICA_TRANSACTION T"
				+ "  where ctx_club ="
				+ "   @club and "
				+ "        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") order by ctx_date desc"
			);
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader dr = cmd.ExecuteReader()) {
				// Only one row is read, because the method returns inside the loop on its first
				// pass.
				while (dr.Read()) {
					DateTime dt = (DateTime) dr["ctx_date"];
					return dt.ToShortDateString();
				}
			}
			return "";
		}

		/// <summary>
		/// Reports whether a main return row is stored for the club. This tells callers whether
		/// get1065 would load saved values or just return a blank object.
		/// </summary>
		public bool AlreadyGenerated() {
			IDbCommand cmd;
			cmd = club.DB.Cmd(
				"select *"
				+ "  from " + club.DB.Prefix + "ICA_TAX07_1065"
				+ "  where ct1_club ="
				+ "      @club"
			);
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader dr = cmd.ExecuteReader()) {
				if (dr.Read()) {
					return true;
				}
			}
			return false;
		}
	}
}
