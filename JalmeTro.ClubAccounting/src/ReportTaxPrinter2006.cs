/*
 * Loads one club's saved tax-form data and member lists for a single tax year. It runs
 * parameterised queries through the club's database helper and copies the columns into the nested
 * form objects. The year is 2006 by default and moves to 2007 when CalculateNextYearShortReturn is
 * set, which shifts StartDate and EndDate. The allocation and withdrawal queries filter by that
 * year, while the form queries filter by club, and by member for K1, only. Member IDs from query
 * rows are matched against club.loadAllMembers(), so rows for members not in that list are
 * dropped.
 */
using JalmeTro.Data;
using JalmeTro.Testing;
using System;
using System.Collections;
using System.Data;
namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2006 : Report {
		/// <summary>
		/// Change this through CalculateNextYearShortReturn, not directly, so that StartDate and
		/// EndDate move with it.
		/// </summary>
		private bool calculateNextYearShortReturn = false;
		private double cashDist;
		private double TotalAssets;
		private double TotalCashWithdrawn;
		private double TotalStockWithdrawn;
		private double TotalForTax;
		private double TotalCashContributions;
		private double totalStartUnits;
		private double totalEndUnits;
		private double totalStartUnitsPlusAnnounced;
		private double totalEndUnitsPlusAnnounced;
		private double totalDistributed;
		/// <summary>
		/// MembersWithAllocation treats StartDate as exclusive and EndDate as inclusive, so a
		/// distribution dated exactly on StartDate is skipped and one dated on EndDate is counted.
		/// </summary>
		private System.DateTime StartDate = new System.DateTime(2006,1,1);
		private System.DateTime EndDate = new System.DateTime(2007,1,1);
		private ArrayList Allocations = new ArrayList();
		private Hashtable Members = new Hashtable();
		/// <summary>
		/// Assigning through the property, not the field, also moves the date range to the chosen
		/// year.
		/// </summary>
		public ReportTaxPrinter2006(Club club, bool calculateNextYearShortReturn) : base(club) {
			this.club = club;
			this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
		}
		/// <summary>
		/// Leaves the flag false, so the default 2006 dates stay in place.
		/// </summary>
		public ReportTaxPrinter2006(Club club) : base(club) {
			this.club = club;
		}
		public bool CalculateNextYearShortReturn {
			set {
				this.calculateNextYearShortReturn = value;
				// Convert.ToInt32 gives 0 for false and 1 for true, so true moves both boundaries
				// one year later and the range covers 2007 instead of 2006.
				this.StartDate = new System.DateTime(2006+Convert.ToInt32(this.calculateNextYearShortReturn),1,1);
				this.EndDate = new System.DateTime(2006+Convert.ToInt32(this.calculateNextYearShortReturn)+1,1,1);
			}
			get {
				return calculateNextYearShortReturn;
			}
		}
		
		/// <summary>
		/// Runs the same scan as MembersWithAllocation but keeps only members whose SSN is an empty
		/// string.
		/// </summary>
		public ArrayList MembersWithoutSSN() {
			return MembersWithAllocation(true);
		}
		public ArrayList MembersWithAllocation() {
			return MembersWithAllocation(false);
		}
		/// <summary>
		/// Finds the distinct member IDs with a distribution in the date range whose type is not 0
		/// and whose amount is non-zero, then maps each ID to its loaded Member object.
		/// </summary>
		private ArrayList MembersWithAllocation(bool no_ssn_only) {
			ArrayList total = new ArrayList();
			ArrayList members = club.loadAllMembers();
			// only current distributions with a non-zero amount
			IDbCommand c = club.DB.Cmd(@"select distinct cdm_member "+
				" from "+club.DB.Prefix+@"ica_distribution_to_member where cdm_club=@club and
				cdm_date>@start_date and
				cdm_date<=@end_date and
				cdm_type <> 0 and "+
				"cdm_amount <> 0"
			);
			club.DB.Param(c,"@club",club.ID);
			club.DB.Param(c,"@start_date",StartDate);
			club.DB.Param(c,"@end_date",EndDate);
			using(IDataReader r = c.ExecuteReader()) {
				while(r.Read()) {
					// find record for this particular member
					int id = (int) r["cdm_member"];
					// Linear search through all loaded members for each row. The break stops at
					// the first match, and an ID with no matching member adds nothing.
					foreach (Member m in members)
						if (m.ID == id) {
							// when asked, keep only those without SSN/TIN
							if (!no_ssn_only || m.SSN == "") {
								total.Add(m);
								break;
							}
						}
				}
			}

			// ArrayList.Sort orders the list through Member's own IComparable implementation.
			total.Sort();
			return total;
		}
		/// <summary>
		/// Reads the stored K1 row for one member of this club. The query does not filter by year.
		/// </summary>
		public ReportTaxPrinter2006.C1065K1 get1065K1(int MemberID) {	
			IDbCommand c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_K1
  where ct2_club = 
		@club and ct2_member=@member");
			club.DB.Param(c,"@club",club.ID);
			club.DB.Param(c,"@member",MemberID);
			C1065K1 f = new C1065K1();
			using(IDataReader r = c.ExecuteReader()) {
				// Only the first row is read. If there is no row, the caller gets a new C1065K1
				// with its fields left at their defaults.
				if (r.Read()) {
					// The direct casts require non-null columns, because casting DBNull to string
					// or bool throws InvalidCastException.
					f.f1_4 = (string) r["ct2_f1_4"];
					f.f1_5 = (string) r["ct2_f1_5"];
					f.f1_6 = (string) r["ct2_f1_6"];
					f.f1_7 = (string) r["ct2_f1_7"];
					f.f1_8 = (string) r["ct2_f1_8"];
					f.f1_9 = (string) r["ct2_f1_9"];
					f.f1_10 = (string) r["ct2_f1_10"];
					f.f1_11 = (string) r["ct2_f1_11"];
					f.f1_12 = (string) r["ct2_f1_12"];
					f.f1_13 = (string) r["ct2_f1_13"];
					f.f1_14 = (string) r["ct2_f1_14"];
					f.f1_15 = (string) r["ct2_f1_15"];
					f.f1_16 = (string) r["ct2_f1_16"];
					f.f1_17 = (string) r["ct2_f1_17"];
					f.f1_18 = (string) r["ct2_f1_18"];
					f.f1_33 = (string) r["ct2_f1_33"];
					f.f1_34 = (string) r["ct2_f1_34"];
					f.f1_48 = (string) r["ct2_f1_48"];
					f.f1_36 = (string) r["ct2_f1_36"];
					f.f1_38 = (string) r["ct2_f1_38"];
					f.f1_39 = (string) r["ct2_f1_39"];
					f.f1_43 = (string) r["ct2_f1_43"];
					f.f1_45 = (string) r["ct2_f1_45"];
					f.f2_15 = (string) r["ct2_f2_15"];
					f.f2_14 = (string) r["ct2_f2_14"];
					f.f2_23 = (string) r["ct2_f2_23"];
					f.f2_27 = (string) r["ct2_f2_27"];
					f.f2_29 = (string) r["ct2_f2_29"];
					f.f2_30 = (string) r["ct2_f2_30"];
					f.f2_31 = (string) r["ct2_f2_31"];
					f.f2_2 = (string) r["ct2_f2_2"];
					f.f2_3 = (string) r["ct2_f2_3"];
					f.f1_51 = (string) r["ct2_f1_51"];
					f.f1_52 = (string) r["ct2_f1_52"];
					f.c1_1 = (bool) r["ct2_c1_1"];
					f.c1_2 = (bool) r["ct2_c1_2"];
					f.c1_3 = (bool) r["ct2_c1_3"];
					f.c1_4 = (bool) r["ct2_c1_4"];
					f.c1_5 = (bool) r["ct2_c1_5"];
					f.c1_7 = (bool) r["ct2_c1_7"];
					f.c1_8 = (bool) r["ct2_c1_8"];
					f.IRSCenter = (string) r["ct2_irs_center"];
				}
			}
			return f;
		}
		/// <summary>
		/// Builds the full 1065 form. It reads the main row first, then fills the attachment lists
		/// from two further tables in line order.
		/// </summary>
		public ReportTaxPrinter2006.C1065 get1065() {	
			IDbCommand c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_1065
  where ct1_club = 
		@club");
			club.DB.Param(c,"@club",club.ID);
			C1065 f = new C1065();
			using(IDataReader r = c.ExecuteReader()) {
				// If no main row exists, the fields keep their defaults, but the attachment
				// queries below still run.
				if (r.Read()) {
					f.f1_4 = (string) r["ct1_f1_4"];
					f.f1_5 = (string) r["ct1_f1_5"];
					f.f1_7 = (string) r["ct1_f1_7"];
					f.f1_58 = (string) r["ct1_f1_58"];
					f.f1_9 = (string) r["ct1_f1_9"];
					f.f1_10 = (string) r["ct1_f1_10"];
					f.f1_15 = (string) r["ct1_f1_15"];
					f.c1_1 = (bool) r["ct1_c1_1"];
					f.c1_3 = (bool) r["ct1_c1_3"];
					f.c1_7 = (bool) r["ct1_c1_7"];

					f.c1_2 = (bool) r["ct1_c1_2"];
					f.c1_4 = (bool) r["ct1_c1_4"];

					f.f2_201 = (string) r["ct1_f2_201"];
					f.f2_202 = (string) r["ct1_f2_202"];
					f.f2_18 = (string) r["ct1_f2_18"];
					f.f2_101 = (string) r["ct1_f2_101"];
					f.f2_19 = (string) r["ct1_f2_19"];
					f.f2_20 = (string) r["ct1_f2_20"];
					f.f2_21 = (string) r["ct1_f2_21"];
					f.f2_22 = (string) r["ct1_f2_22"];
					f.c2_10 = (bool) r["ct1_c2_10"];
					f.c2_11 = (bool) r["ct1_c2_11"];
					f.c2_12 = (bool) r["ct1_c2_12"];
					f.c2_13 = (bool) r["ct1_c2_13"];
					f.c2_14 = (bool) r["ct1_c2_14"];
					f.c2_15 = (bool) r["ct1_c2_15"];
					f.c2_16 = (bool) r["ct1_c2_16"];
					f.c2_17 = (bool) r["ct1_c2_17"];
					f.c2_18 = (bool) r["ct1_c2_18"];
					f.c2_19 = (bool) r["ct1_c2_19"];
					f.c2_20 = (bool) r["ct1_c2_20"];
					f.c2_21 = (bool) r["ct1_c2_21"];
					f.c2_22 = (bool) r["ct1_c2_22"];
					f.c2_23 = (bool) r["ct1_c2_23"];
					f.c2_24 = (bool) r["ct1_c2_24"];
					f.c2_25 = (bool) r["ct1_c2_25"];
					f.c2_26 = (bool) r["ct1_c2_26"];
					f.c2_27 = (bool) r["ct1_c2_27"];
					f.c2_28 = (bool) r["ct1_c2_28"];
					f.c2_29 = (bool) r["ct1_c2_29"];
					f.c2_30 = (bool) r["ct1_c2_30"];
					f.c2_31 = (bool) r["ct1_c2_31"];
					f.c2_32 = (bool) r["ct1_c2_32"];
					f.c2_33 = (bool) r["ct1_c2_33"];
					f.c2_34 = (bool) r["ct1_c2_34"];
					f.c2_35 = (bool) r["ct1_c2_35"];
					f.f3_201 = (string) r["ct1_f3_201"];
					f.f3_202 = (string) r["ct1_f3_202"];
					f.f3_11 = (string) r["ct1_f3_11"];
					f.f3_12 = (string) r["ct1_f3_12"];
					f.f3_13 = (string) r["ct1_f3_13"];
					f.f3_14 = (string) r["ct1_f3_14"];
					f.f3_17 = (string) r["ct1_f3_17"];
					f.f3_18 = (string) r["ct1_f3_18"];
					f.f3_19 = (string) r["ct1_f3_19"];
					f.f3_20 = (string) r["ct1_f3_20"];
					f.f3_102 = (string) r["ct1_f3_102"];
					f.f3_107 = (string) r["ct1_f3_107"];
					f.f3_101 = (string) r["ct1_f3_101"];
					f.f3_21 = (string) r["ct1_f3_21"];
					f.f3_22 = (string) r["ct1_f3_22"];
					f.f3_29 = (string) r["ct1_f3_29"];
					f.f3_30 = (string) r["ct1_f3_30"];
					f.f3_33 = (string) r["ct1_f3_33"];
					f.f3_34 = (string) r["ct1_f3_34"];
					f.f3_103 = (string) r["ct1_f3_103"];
					f.f3_104 = (string) r["ct1_f3_104"];
					f.f3_91 = (string) r["ct1_f3_91"];
					f.f3_92 = (string) r["ct1_f3_92"];
					f.f3_95 = (string) r["ct1_f3_95"];
					f.f3_96 = (string) r["ct1_f3_96"];
					f.f3_97 = (string) r["ct1_f3_97"];
					f.f3_98 = (string) r["ct1_f3_98"];
					f.f3_99 = (string) r["ct1_f3_99"];
					f.f3_100 = (string) r["ct1_f3_100"];
					f.f3_85 = (string) r["ct1_f3_85"];
					f.f3_86 = (string) r["ct1_f3_86"];
					f.f3_55 = (string) r["ct1_f3_55"];
					f.f3_56 = (string) r["ct1_f3_56"];
					f.f3_57 = (string) r["ct1_f3_57"];
					f.f3_58 = (string) r["ct1_f3_58"];
					f.f4_201 = (string) r["ct1_f4_201"];
					f.f4_202 = (string) r["ct1_f4_202"];
					f.f4_1 = (string) r["ct1_f4_1"];
					f.f4_2 = (string) r["ct1_f4_2"];
					f.f4_4 = (string) r["ct1_f4_4"];
					f.f4_10 = (string) r["ct1_f4_10"];
				}
			}
			// The same text, f4_201 and f4_202 joined with ", ", becomes the clubName of all four
			// attachments. It is set before their records are added.
			f.i10.clubName =f.i22.clubName = f.i23.clubName =f.i4f.clubName =  f.f4_201 + ", " + f.f4_202;
			c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_1065_ATT1
  where ct5_club = 
		@club
  order by ct5_line ");
			club.DB.Param(c,"@club",club.ID);
			using(IDataReader r = c.ExecuteReader()) {
				// The order-by on ct5_line makes records enter each attachment in line order. Type
				// 0 goes to i4f, 1 to i10 and 2 to i22, and any other type is ignored.
				while (r.Read()) {
					// The unboxing cast requires the column to come back as a byte, not a wider
					// integer.
					byte type = (byte) r["ct5_type"];
					if (type==0)
						f.i4f.addRecord((string) r["ct5_a"], (string) r["ct5_b"], (string) r["ct5_c"]);
					else if (type==1)
						f.i10.addRecord((string) r["ct5_a"], (string) r["ct5_b"], (string) r["ct5_c"]);
					else if (type==2)
						f.i22.addRecord((string) r["ct5_a"], (string) r["ct5_b"], (string) r["ct5_c"]);
				}
			}

			c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_1065_ATT2
  where ct6_club = 
		@club
  order by ct6_line ");
			club.DB.Param(c,"@club",club.ID);
			using(IDataReader r = c.ExecuteReader()) {
				while (r.Read()) {
					// Every row of this table goes to i23, and each carries six text columns.
					f.i23.addRecord((string) r["ct6_a"], (string) r["ct6_b"], (string) r["ct6_c"], (string) r["ct6_d"], (string) r["ct6_e"], (string) r["ct6_f"]);
				}
			}

			return f;
		}
		/// <summary>
		/// Loads Schedule D header values and its short-term and long-term gain detail rows for the
		/// club.
		/// </summary>
		public ReportTaxPrinter2006.CSchedD getSchedD() {	
			IDbCommand c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_SCHED_D
  where ct3_club = 
		@club");
			club.DB.Param(c,"@club",club.ID);
			CSchedD f = new CSchedD();
			using(IDataReader r = c.ExecuteReader()) {
				if (r.Read()) {
					f.club_name = (string) r["ct3_club_name"];
					f.tin0 = (string) r["ct3_tin0"];
					f.tin1 = (string) r["ct3_tin1"];
					// Name and both TIN parts are joined as "name, tin0-tin1". For example, A, B
					// and C give "A, B-C".
					f.club_name_ein = f.club_name + ", "+f.tin0+"-"+f.tin1;
					f.stcg_all = (string) r["ct3_stcg_all"];
					f.ltcg_all = (string) r["ct3_ltcg_all"];
					f.gain_dis = (string) r["ct3_gain_dis"];
				}
			}

			c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_SCHED_D_ATT
  where ct4_club = 
		@club  order by ct4_line");
			club.DB.Param(c,"@club",club.ID);
			using(IDataReader r = c.ExecuteReader()) {
				while (r.Read()) {
					byte type = (byte) r["ct4_type"];
					// Rows are routed by comparing the byte type with the TAccount distribution
					// constants, and rows of any other type are dropped.
					if (type==TAccount.DIST_US_STCG)
						f.addStcgRecord((string) r["ct4_a"], (string) r["ct4_b"], (string) r["ct4_c"], (string) r["ct4_d"], (string) r["ct4_e"],(string) r["ct4_f"]);
					else
						if (type==TAccount.DIST_US_LTCG)
						f.addLtcgRecord((string) r["ct4_a"], (string) r["ct4_b"], (string) r["ct4_c"], (string) r["ct4_d"], (string) r["ct4_e"],  (string) r["ct4_f"]);					
				}
			}

			return f;
		}
		/// <summary>
		/// Returns the loaded Member objects that have a stored K1 row, in the order the reader
		/// returns them and without sorting. Rows for IDs not among the loaded members are skipped.
		/// </summary>
		public ArrayList MembersWithK1s() {
			// check in DB, which members already have k1
			IDbCommand c = club.DB.Cmd(@"select ct2_member
  from "+club.DB.Prefix+@"ICA_TAX06_K1
  where ct2_club = 
		@club");
			club.DB.Param(c,"@club",club.ID);
			ArrayList members = club.loadAllMembers(), k1s = new ArrayList();
			using(IDataReader r = c.ExecuteReader()) {
				while (r.Read()) {
					int id = (int) r["ct2_member"];
					foreach (Member m in members)
						if (m.ID == id) {
							k1s.Add(m);
							break;
						}
				}
			}
			return k1s;
		}
		public ArrayList MemberWithdrawals(int MemberID) {	
			
			
			// Joins each transaction to its unit-ledger rows on club, transaction ID and date. It
			// keeps the two withdrawal types for the given member, so each matching ledger row
			// yields one entry.
			IDbCommand c = club.DB.Cmd(@"select ctx_id, ctx_date
  from "+club.DB.Prefix+@"ICA_TRANSACTION T
  inner join "+club.DB.Prefix+@"ICA_UNIT_LEDGER UL
	on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date
  where ctx_club = 
		@club and 
		ctx_date>=@start_date and 
		ctx_date<=@end_date and 
		ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_VALUE+@") and 
		cul_member = 
		@member");
			club.DB.Param(c,"@club",club.ID);
			club.DB.Param(c,"@member",MemberID);
			// The bounds come from the flag rather than StartDate and EndDate, so this range runs
			// from January 1 to December 31 of the chosen year, with both ends inclusive.
			club.DB.Param(c,"@start_date",new System.DateTime(2006+Convert.ToInt32(this.calculateNextYearShortReturn),1,1));
			club.DB.Param(c,"@end_date",new System.DateTime(2006+Convert.ToInt32(this.calculateNextYearShortReturn),12,31));
			ArrayList w = new ArrayList();
			using(IDataReader r = c.ExecuteReader()) {
				while (r.Read()) {
					int transaction = (int) r["ctx_id"];
					System.DateTime dt = (System.DateTime) r["ctx_date"];
					// Each entry records only the transaction date and ID, and amounts are left to
					// the caller.
					CWithdrawal cw = new CWithdrawal();
					cw.Date = dt;
					cw.Transaction = transaction;
					w.Add(cw);
				}
			}
			return w;
		}
		
		/// <summary>
		/// Returns true as soon as any 1065 row exists for the club, whatever its year. The reader
		/// is closed by the using block before the method returns.
		/// </summary>
		public bool AlreadyGenerated() {
			IDbCommand c = club.DB.Cmd(@"select *
  from "+club.DB.Prefix+@"ICA_TAX06_1065
  where ct1_club = 
		@club");
			club.DB.Param(c,"@club",club.ID);
			using(IDataReader r = c.ExecuteReader()) {
				if (r.Read()) return true;
			}
			return false;
		}

	}
}
