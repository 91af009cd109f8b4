/*
 * Loads a club's saved 2005 tax-return data and lists the members that data concerns. The report
 * year comes from CalculateNextYearShortReturn, which moves StartDate and EndDate forward one year
 * when set. MembersWithAllocation and MembersWithK1s run a query for member IDs and match each ID
 * against club.loadAllMembers(). get1065, get1065K1 and getSchedD copy stored ICA_TAX05 form rows
 * and their ordered attachment rows into C1065, C1065K1 and CSchedD objects. Each method opens its
 * own command and reader, so the methods can be called in any order. AlreadyGenerated reports
 * whether the 1065 row that get1065 reads exists yet.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2005 : Report
	{
		/// <summary>
		/// Assigning through the property rather than the field makes the setter recompute
		/// StartDate and EndDate for the chosen year.
		/// </summary>
		public ReportTaxPrinter2005(Club club, bool calculateNextYearShortReturn) : base(club)
		{
			this.club = club;
			this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
		}
		/// <summary>
		/// Leaves calculateNextYearShortReturn false, so the report keeps the field defaults of
		/// 2005-01-01 to 2006-01-01.
		/// </summary>
		public ReportTaxPrinter2005(Club club) : base(club) { this.club = club; }

		public bool CalculateNextYearShortReturn {
			get { return calculateNextYearShortReturn; }
			// Keeps the flag and both dates consistent. For example, true gives StartDate
			// 2006-01-01 and EndDate 2007-01-01, and false gives 2005-01-01 and 2006-01-01.
			// MembersWithAllocation uses these dates, but MemberWithdrawals builds its own range
			// from the flag.
			set
			{
				this.calculateNextYearShortReturn = value;
				this.StartDate = new DateTime(2005+(calculateNextYearShortReturn?1:0),1,1);
				this.EndDate = new DateTime(2005+(calculateNextYearShortReturn?2:1),1,1);
			}
		}
		private bool calculateNextYearShortReturn;
		private double cashDist = 0;

		private double TotalAssets = 0;
		private double TotalCashWithdrawn = 0;
		private double TotalStockWithdrawn = 0;
		private double TotalForTax = 0;
		private double totalStartUnits = 0;
		private double totalEndUnits = 0;
		private double totalStartUnitsPlusAnnounced = 0;
		private double totalEndUnitsPlusAnnounced = 0;
		private double totalDistributed = 0;


		/// <summary>
		/// These defaults equal what the property setter gives for false, so the one-argument
		/// constructor needs no setter call.
		/// </summary>
		private DateTime StartDate = new DateTime(2005,1,1);
		private DateTime EndDate = new DateTime(2006,1,1);

		private ArrayList Allocations = new ArrayList();
		private Hashtable Members = new Hashtable();
		
		/// <summary>
		/// Only members whose SSN is the empty string are kept; a null SSN does not pass the
		/// filter.
		/// </summary>
		public ArrayList MembersWithoutSSN()
		{
			return this.MembersWithAllocation(true);
		}

		public ArrayList MembersWithAllocation()
		{
			return this.MembersWithAllocation(false);
		}

		/// <summary>
		/// Finds members with a nonzero distribution of nonzero type dated after StartDate and on
		/// or before EndDate. With the defaults, a row dated 2006-01-01 is counted and a row dated
		/// 2005-01-01 is not.
		/// </summary>
		private ArrayList MembersWithAllocation(bool no_ssn_only)
		{
			ArrayList result = new ArrayList();

			ArrayList members = club.loadAllMembers();
			IDbCommand cmd = club.DB.Cmd("select distinct cdm_member " +
				" from " + club.DB.Prefix + "ica_distribution_to_member" +
				" where cdm_club=@club and " +
				"       cdm_date>@start_date and " +
				"       cdm_date<=@end_date and " +
				"       cdm_type <> 0 and " +
				"       cdm_amount <> 0");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);
			using (IDataReader rd = cmd.ExecuteReader())
			{
				while(rd.Read())
				{
					// Each ID is looked up by a linear scan of the loaded members. IDs with no
					// matching Member are silently dropped.
					int mid = (int)rd["cdm_member"];
					foreach(Member m in members)
					{
						if(m.ID == mid)
						{
							// When no_ssn_only is false the condition is always true, so every
							// matched member is added.
							if(!no_ssn_only || m.SSN == "")
							{
								result.Add(m);
								break;
							}
						}
					}
				}
			}

			// Orders the result by the Member type's own comparison, so the list does not depend
			// on database row order.
			result.Sort();
			return result;
		}


		////////////////// 1065K1 Table
		public C1065K1 get1065K1(int MemberID)
		{
			// Reads the saved K1 row for one member of this club.
			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_K1" +
				" where ct2_club = " +
				"      @club and ct2_member=@member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);

			C1065K1 result = new C1065K1();

			using (IDataReader rd = cmd.ExecuteReader())
			{
				// Only the first row is read. If no row exists, the caller gets a fresh C1065K1
				// with its default field values. A database NULL in any column makes its cast
				// throw.
				if(rd.Read())
				{
					result.f1_4 = (string)rd["ct2_f1_4"];
					result.f1_5 = (string)rd["ct2_f1_5"];
					result.f1_6 = (string)rd["ct2_f1_6"];
					result.f1_7 = (string)rd["ct2_f1_7"];
					result.f1_8 = (string)rd["ct2_f1_8"];
					result.f1_9 = (string)rd["ct2_f1_9"];
					result.f1_10 = (string)rd["ct2_f1_10"];
					result.f1_11 = (string)rd["ct2_f1_11"];
					result.f1_12 = (string)rd["ct2_f1_12"];
					result.f1_13 = (string)rd["ct2_f1_13"];
					result.f1_14 = (string)rd["ct2_f1_14"];
					result.f1_15 = (string)rd["ct2_f1_15"];
					result.f1_16 = (string)rd["ct2_f1_16"];
					result.f1_17 = (string)rd["ct2_f1_17"];
					result.f1_18 = (string)rd["ct2_f1_18"];
					result.f1_33 = (string)rd["ct2_f1_33"];
					result.f1_34 = (string)rd["ct2_f1_34"];
					result.f1_48 = (string)rd["ct2_f1_48"];
					result.f1_36 = (string)rd["ct2_f1_36"];
					result.f1_38 = (string)rd["ct2_f1_38"];
					result.f1_39 = (string)rd["ct2_f1_39"];
					result.f1_43 = (string)rd["ct2_f1_43"];
					result.f1_45 = (string)rd["ct2_f1_45"];
					result.f2_15 = (string)rd["ct2_f2_15"];
					result.f2_14 = (string)rd["ct2_f2_14"];
					result.f2_23 = (string)rd["ct2_f2_23"];
					result.f2_27 = (string)rd["ct2_f2_27"];
					result.f2_29 = (string)rd["ct2_f2_29"];
					result.f2_30 = (string)rd["ct2_f2_30"];
					result.f2_31 = (string)rd["ct2_f2_31"];
					result.f2_2 = (string)rd["ct2_f2_2"];
					result.f2_3 = (string)rd["ct2_f2_3"];
					result.f1_51 = (string)rd["ct2_f1_51"];
					result.f1_52 = (string)rd["ct2_f1_52"];
					result.c1_1 = (bool)rd["ct2_c1_1"];
					result.c1_2 = (bool)rd["ct2_c1_2"];
					result.c1_3 = (bool)rd["ct2_c1_3"];
					result.c1_4 = (bool)rd["ct2_c1_4"];
					result.c1_5 = (bool)rd["ct2_c1_5"];
					result.c1_7 = (bool)rd["ct2_c1_7"];
					result.c1_8 = (bool)rd["ct2_c1_8"];
					result.IRSCenter = (string)rd["ct2_irs_center"];
				}
			}

			return result;
		}
		/// <summary>
		/// Builds the 1065 in three steps: the main form row, the first attachment table split into
		/// three schedules, then the second attachment table.
		/// </summary>
		public C1065 get1065()
		{
			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_1065" +
				" where ct1_club = " +
				"      @club");
			club.DB.Param(cmd,"@club",club.ID);

			C1065 result = new C1065();

			using (IDataReader rd = cmd.ExecuteReader())
			{
				// As in get1065K1, a missing row leaves the C1065 defaults and a NULL column makes
				// its cast throw.
				if(rd.Read())
				{
					result.f1_4 = (string)rd["ct1_f1_4"];
					result.f1_5 = (string)rd["ct1_f1_5"];
					result.f1_7 = (string)rd["ct1_f1_7"];
					result.f1_58 = (string)rd["ct1_f1_58"];
					result.f1_9 = (string)rd["ct1_f1_9"];
					result.f1_10 = (string)rd["ct1_f1_10"];
					result.f1_15 = (string)rd["ct1_f1_15"];
					result.c1_1 = (bool)rd["ct1_c1_1"];
					result.c1_3 = (bool)rd["ct1_c1_3"];
					result.c1_7 = (bool)rd["ct1_c1_7"];
					result.c1_2 = (bool)rd["ct1_c1_2"];
					result.c1_4 = (bool)rd["ct1_c1_4"];
					result.f2_201 = (string)rd["ct1_f2_201"];
					result.f2_202 = (string)rd["ct1_f2_202"];
					result.f2_18 = (string)rd["ct1_f2_18"];
					result.f2_101 = (string)rd["ct1_f2_101"];
					result.f2_19 = (string)rd["ct1_f2_19"];
					result.f2_20 = (string)rd["ct1_f2_20"];
					result.f2_21 = (string)rd["ct1_f2_21"];
					result.f2_22 = (string)rd["ct1_f2_22"];
					result.c2_10 = (bool)rd["ct1_c2_10"];
					result.c2_11 = (bool)rd["ct1_c2_11"];
					result.c2_12 = (bool)rd["ct1_c2_12"];
					result.c2_13 = (bool)rd["ct1_c2_13"];
					result.c2_14 = (bool)rd["ct1_c2_14"];
					result.c2_15 = (bool)rd["ct1_c2_15"];
					result.c2_16 = (bool)rd["ct1_c2_16"];
					result.c2_17 = (bool)rd["ct1_c2_17"];
					result.c2_18 = (bool)rd["ct1_c2_18"];
					result.c2_19 = (bool)rd["ct1_c2_19"];
					result.c2_20 = (bool)rd["ct1_c2_20"];
					result.c2_21 = (bool)rd["ct1_c2_21"];
					result.c2_22 = (bool)rd["ct1_c2_22"];
					result.c2_23 = (bool)rd["ct1_c2_23"];
					result.c2_24 = (bool)rd["ct1_c2_24"];
					result.c2_25 = (bool)rd["ct1_c2_25"];
					result.c2_26 = (bool)rd["ct1_c2_26"];
					result.c2_27 = (bool)rd["ct1_c2_27"];
					result.c2_28 = (bool)rd["ct1_c2_28"];
					result.c2_29 = (bool)rd["ct1_c2_29"];
					result.c2_30 = (bool)rd["ct1_c2_30"];
					result.c2_31 = (bool)rd["ct1_c2_31"];
					result.c2_32 = (bool)rd["ct1_c2_32"];
					result.c2_33 = (bool)rd["ct1_c2_33"];
					result.c2_34 = (bool)rd["ct1_c2_34"];
					result.c2_35 = (bool)rd["ct1_c2_35"];
					result.f3_201 = (string)rd["ct1_f3_201"];
					result.f3_202 = (string)rd["ct1_f3_202"];
					result.f3_11 = (string)rd["ct1_f3_11"];
					result.f3_12 = (string)rd["ct1_f3_12"];
					result.f3_13 = (string)rd["ct1_f3_13"];
					result.f3_14 = (string)rd["ct1_f3_14"];
					result.f3_17 = (string)rd["ct1_f3_17"];
					result.f3_18 = (string)rd["ct1_f3_18"];
					result.f3_19 = (string)rd["ct1_f3_19"];
					result.f3_20 = (string)rd["ct1_f3_20"];
					result.f3_102 = (string)rd["ct1_f3_102"];
					result.f3_107 = (string)rd["ct1_f3_107"];
					result.f3_101 = (string)rd["ct1_f3_101"];
					result.f3_21 = (string)rd["ct1_f3_21"];
					result.f3_22 = (string)rd["ct1_f3_22"];
					result.f3_29 = (string)rd["ct1_f3_29"];
					result.f3_30 = (string)rd["ct1_f3_30"];
					result.f3_33 = (string)rd["ct1_f3_33"];
					result.f3_34 = (string)rd["ct1_f3_34"];
					result.f3_103 = (string)rd["ct1_f3_103"];
					result.f3_104 = (string)rd["ct1_f3_104"];
					result.f3_91 = (string)rd["ct1_f3_91"];
					result.f3_92 = (string)rd["ct1_f3_92"];
					result.f3_95 = (string)rd["ct1_f3_95"];
					result.f3_96 = (string)rd["ct1_f3_96"];
					result.f3_97 = (string)rd["ct1_f3_97"];
					result.f3_98 = (string)rd["ct1_f3_98"];
					result.f3_99 = (string)rd["ct1_f3_99"];
					result.f3_100 = (string)rd["ct1_f3_100"];
					result.f3_85 = (string)rd["ct1_f3_85"];
					result.f3_86 = (string)rd["ct1_f3_86"];
					result.f3_55 = (string)rd["ct1_f3_55"];
					result.f3_56 = (string)rd["ct1_f3_56"];
					result.f3_57 = (string)rd["ct1_f3_57"];
					result.f3_58 = (string)rd["ct1_f3_58"];
					result.f4_201 = (string)rd["ct1_f4_201"];
					result.f4_202 = (string)rd["ct1_f4_202"];
					result.f4_1 = (string)rd["ct1_f4_1"];
					result.f4_2 = (string)rd["ct1_f4_2"];
					result.f4_4 = (string)rd["ct1_f4_4"];
					result.f4_10 = (string)rd["ct1_f4_10"];
				}
			}
			// All four attachment schedules share one heading, built from f4_201 and f4_202 joined
			// by a comma. It is assigned even when no main row was found.
			result.i10.clubName = result.i22.clubName = result.i23.clubName = result.i4f.clubName = result.f4_201 + ", " + result.f4_202;

			// The order by ct5_line makes records reach each schedule in stored line order.
			cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_1065_ATT1" +
				" where ct5_club = " +
				"      @club" +
				" order by ct5_line");
			club.DB.Param(cmd,"@club",club.ID);
			using (IDataReader rd = cmd.ExecuteReader())
			{
				while(rd.Read())
				{
					// ct5_type must come back as a byte for this cast. Types 0, 1 and 2 go to i4f,
					// i10 and i22; rows of any other type are skipped.
					byte type = (byte)rd["ct5_type"];
					if(type == 0)
					{
						result.i4f.addRecord(
							(string)rd["ct5_a"],
							(string)rd["ct5_b"],
							(string)rd["ct5_c"]);
					}
					else if(type == 1)
					{
						result.i10.addRecord(
							(string)rd["ct5_a"],
							(string)rd["ct5_b"],
							(string)rd["ct5_c"]);
					}
					else if(type == 2)
					{
						result.i22.addRecord(
							(string)rd["ct5_a"],
							(string)rd["ct5_b"],
							(string)rd["ct5_c"]);
					}
				}
			}

			// Every second-attachment row goes to i23 with six text columns, in ct6_line order.
			cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_1065_ATT2" +
				" where ct6_club = " +
				"      @club" +
				" order by ct6_line");
			club.DB.Param(cmd,"@club",club.ID);
			using (IDataReader rd = cmd.ExecuteReader())
			{
				while(rd.Read())
				{
					result.i23.addRecord(
						(string)rd["ct6_a"],
						(string)rd["ct6_b"],
						(string)rd["ct6_c"],
						(string)rd["ct6_d"],
						(string)rd["ct6_e"],
						(string)rd["ct6_f"]);
				}
			}
			return result;
		}
		/// <summary>
		/// Loads the Schedule D header row, then its detail lines split into short-term and
		/// long-term lists.
		/// </summary>
		public CSchedD getSchedD()
		{
			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_SCHED_D" +
				" where ct3_club = " +
				"      @club");
			club.DB.Param(cmd,"@club",club.ID);

			CSchedD result = new CSchedD();

			using (IDataReader rd = cmd.ExecuteReader())
			{
				if(rd.Read())
				{
					result.club_name = (string)rd["ct3_club_name"];
					result.tin0 = (string)rd["ct3_tin0"];
					result.tin1 = (string)rd["ct3_tin1"];
					// Builds the combined heading, for example name "Club", tin0 "12" and tin1
					// "3456" give "Club, 12-3456". It is only set when a header row exists.
					result.club_name_ein = result.club_name + ", " + result.tin0 + "-" + result.tin1;
					result.stcg_all = (string)rd["ct3_stcg_all"];
					result.ltcg_all = (string)rd["ct3_ltcg_all"];
					result.gain_dis = (string)rd["ct3_gain_dis"];
				}
			}

			cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_SCHED_D_ATT" +
				" where ct4_club = " +
				"      @club" +
				" order by ct4_line");
			club.DB.Param(cmd,"@club",club.ID);
			using (IDataReader rd = cmd.ExecuteReader())
			{
				while(rd.Read())
				{
					byte type = (byte)rd["ct4_type"];
					// Rows are routed by comparing the stored type with the TAccount distribution
					// codes. Types other than short-term and long-term are ignored, and each list
					// keeps ct4_line order.
					if(type == TAccount.DIST_US_STCG)
					{
						result.addStcgRecord(
							(string)rd["ct4_a"],
							(string)rd["ct4_b"],
							(string)rd["ct4_c"],
							(string)rd["ct4_d"],
							(string)rd["ct4_e"],
							(string)rd["ct4_f"]);
					}
					else if(type == TAccount.DIST_US_LTCG)
					{
						result.addLtcgRecord(
							(string)rd["ct4_a"],
							(string)rd["ct4_b"],
							(string)rd["ct4_c"],
							(string)rd["ct4_d"],
							(string)rd["ct4_e"],
							(string)rd["ct4_f"]);
					}
				}
			}

			return result;
		}


		/// <summary>
		/// Returns one Member for each K1 row of this club whose member ID is among the loaded
		/// members. Unlike MembersWithAllocation, the list is not sorted and keeps the database's
		/// row order.
		/// </summary>
		public ArrayList MembersWithK1s()
		{
			IDbCommand cmd = club.DB.Cmd("select ct2_member" +
				" from " + club.DB.Prefix + "ICA_TAX05_K1" +
				" where ct2_club = " +
				"      @club");
			club.DB.Param(cmd,"@club",club.ID);

			ArrayList members = club.loadAllMembers();

			ArrayList result = new ArrayList();

			using (IDataReader rd = cmd.ExecuteReader())
			{
				while(rd.Read())
				{
					int mid = (int)rd["ct2_member"];
					foreach(Member m in members)
					{
						if(m.ID == mid)
						{
							result.Add(m);
							break;
						}
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Lists withdrawal transactions in the report year that touched this member's units. The
		/// inner join on club, transaction ID and date drops transactions with no ledger row for
		/// the member. It returns one record per matching ledger row, so a transaction with two
		/// such rows appears twice.
		/// </summary>
		public ArrayList MemberWithdrawals(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd("select ctx_id, ctx_date" +
				" from " + club.DB.Prefix + "ICA_TRANSACTION T" +
				" inner join " + club.DB.Prefix + "ICA_UNIT_LEDGER UL" +
				" on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date" +
				" where ctx_club = " +
				"      @club and " +
				"         ctx_date>=@start_date and " +
				"         ctx_date<=@end_date and " +
				"         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") and " +
				"         cul_member = " +
				"      @member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);
			// The range runs from January 1 through December 31 of the report year, using both
			// bounds inclusively. It is built from the flag, not from StartDate and EndDate.
			club.DB.Param(cmd,"@start_date",new DateTime(2005+(calculateNextYearShortReturn?1:0),1,1));
			club.DB.Param(cmd,"@end_date",new DateTime(2005+(calculateNextYearShortReturn?1:0),12,31));

			ArrayList result = new ArrayList();

			using (IDataReader rd = cmd.ExecuteReader())
			{
				while(rd.Read())
				{
					int tid = (int)rd["ctx_id"];
					DateTime date = (DateTime)rd["ctx_date"];

					// Only the date and transaction ID are filled; any other CWithdrawal fields
					// keep their defaults.
					CWithdrawal rec = new CWithdrawal();
					rec.Date = date;
					rec.Transaction = tid;
					result.Add(rec);
				}
			}

			return result;
		}
		/// <summary>
		/// Checks the same table and club filter that get1065 reads, so true means get1065 will
		/// find a main form row.
		/// </summary>
		public bool AlreadyGenerated()
		{
			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX05_1065" +
				" where ct1_club = " +
				"      @club");
			club.DB.Param(cmd,"@club",club.ID);

			using (IDataReader rd = cmd.ExecuteReader())
			{
				if(rd.Read()) return true;
			}

			return false;
		}
	}
}
