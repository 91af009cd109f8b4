/*
 * Reads and writes a club's stored returns in two sets of prefixed tables, one ending in GA and
 * one in MD, each with one header row per club and one K1 row per member. All queries are scoped
 * by club.ID and go through club.DB, which builds commands and binds parameters. The GA methods
 * only read, insert and test for existing rows. For MD, the out overload of CalculateReportMD
 * computes a C510MD from distribution totals and member allocations without touching the tables.
 * The other overload calls it, then in one transaction deletes the club's old MD rows, inserts the
 * header, inserts one K1 per partner and commits. Getters return a new default object when no row
 * matches.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;  

namespace JalmeTro.ClubAccounting  {
	public partial class ReportTaxPrinter2005 : Report {

		/// <summary>
		/// Reads the K1 row for one member of this club. If no row matches, the new C700K1_GA is
		/// returned with its fields unset. Only the first row read is used. A DBNull column makes
		/// the string cast throw InvalidCastException.
		/// </summary>
		public C700K1_GA get700K1_GA(int MemberID) {
			// Only the table name is concatenated, from club.DB.Prefix; the club and member values
			// are bound as parameters.
			IDbCommand cmd = club.DB.Cmd("select *   from "+ club.DB.Prefix +"ICA_TAX05_GA_K1   where tga2_club = @club and tga2_member = @member");
			club.DB.Param(cmd, "@club"    , club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			C700K1_GA ret = new C700K1_GA();
			using(IDataReader rd = cmd.ExecuteReader()) {
				if (rd.Read()) 	{
					ret.f1            = (string)rd["tga2_f1"];
					ret.f2            = (string)rd["tga2_f2"];
					ret.f3            = (string)rd["tga2_f3"];
					ret.f4            = (string)rd["tga2_f4"];
					ret.f5            = (string)rd["tga2_f5"];
					ret.f6            = (string)rd["tga2_f6"];
					ret.f7            = (string)rd["tga2_f7"];
				}
			}
			return ret;
		}

		/// <summary>
		/// Reads this club's single header row into a new C700GA: eight booleans c1_1 to c1_8,
		/// string groups f1 (18), f2 (6) and f3 (14), and old_addr. When no row matches, all fields
		/// keep their defaults. Every column must be non-null and match the cast type exactly.
		/// </summary>
		public C700GA get700_GA() {
			IDbCommand cmd = club.DB.Cmd("select *   from "+ club.DB.Prefix +"ICA_TAX05_GA_700   where tga1_club =      @club");
			club.DB.Param(cmd, "@club"    , club.ID);
			C700GA ret = new C700GA();
			using(IDataReader rd = cmd.ExecuteReader()) {
				if (rd.Read()) 	{
					ret.c1_1          = (bool)rd["tga1_c1_1"];
					ret.c1_2          = (bool)rd["tga1_c1_2"];
					ret.c1_3          = (bool)rd["tga1_c1_3"];
					ret.c1_4          = (bool)rd["tga1_c1_4"];
					ret.c1_5          = (bool)rd["tga1_c1_5"];
					ret.c1_6          = (bool)rd["tga1_c1_6"];
					ret.c1_7          = (bool)rd["tga1_c1_7"];
					ret.c1_8          = (bool)rd["tga1_c1_8"];
					ret.f1_1          = (string)rd["tga1_f1_1"];
					ret.f1_2          = (string)rd["tga1_f1_2"];
					ret.f1_3          = (string)rd["tga1_f1_3"];
					ret.f1_4          = (string)rd["tga1_f1_4"];
					ret.f1_5          = (string)rd["tga1_f1_5"];
					ret.f1_6          = (string)rd["tga1_f1_6"];
					ret.f1_7          = (string)rd["tga1_f1_7"];
					ret.f1_8          = (string)rd["tga1_f1_8"];
					ret.f1_9          = (string)rd["tga1_f1_9"];
					ret.f1_10          = (string)rd["tga1_f1_10"];
					ret.f1_11          = (string)rd["tga1_f1_11"];
					ret.f1_12          = (string)rd["tga1_f1_12"];
					ret.f1_13          = (string)rd["tga1_f1_13"];
					ret.f1_14          = (string)rd["tga1_f1_14"];
					ret.f1_15          = (string)rd["tga1_f1_15"];
					ret.f1_16          = (string)rd["tga1_f1_16"];
					ret.f1_17          = (string)rd["tga1_f1_17"];
					ret.f1_18          = (string)rd["tga1_f1_18"];
					ret.f2_1          = (string)rd["tga1_f2_1"];
					ret.f2_2          = (string)rd["tga1_f2_2"];
					ret.f2_3          = (string)rd["tga1_f2_3"];
					ret.f2_4          = (string)rd["tga1_f2_4"];
					ret.f2_5          = (string)rd["tga1_f2_5"];
					ret.f2_6          = (string)rd["tga1_f2_6"];
					ret.f3_1          = (string)rd["tga1_f3_1"];
					ret.f3_2          = (string)rd["tga1_f3_2"];
					ret.f3_3          = (string)rd["tga1_f3_3"];
					ret.f3_4          = (string)rd["tga1_f3_4"];
					ret.f3_5          = (string)rd["tga1_f3_5"];
					ret.f3_6          = (string)rd["tga1_f3_6"];
					ret.f3_7          = (string)rd["tga1_f3_7"];
					ret.f3_8          = (string)rd["tga1_f3_8"];
					ret.f3_9          = (string)rd["tga1_f3_9"];
					ret.f3_10          = (string)rd["tga1_f3_10"];
					ret.f3_11          = (string)rd["tga1_f3_11"];
					ret.f3_12          = (string)rd["tga1_f3_12"];
					ret.f3_13          = (string)rd["tga1_f3_13"];
					ret.f3_14          = (string)rd["tga1_f3_14"];
					ret.old_addr      = (string)rd["tga1_old_addr"];
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns true as soon as one header row exists for this club. The using block still
		/// disposes the reader on the early return, and no column is read.
		/// </summary>
		public bool AlreadyGenerated_GA() {
			IDbCommand cmd = club.DB.Cmd("select *   from "+ club.DB.Prefix +"ICA_TAX05_GA_700   where tga1_club =      @club");
			club.DB.Param(cmd, "@club"    , club.ID);
			using(IDataReader rd = cmd.ExecuteReader()) {
				if (rd.Read()) 	{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes one K1 row. The member id comes from k1.memId, not from a parameter, so the
		/// caller must set it on the object.
		/// </summary>
		void InsertK1_GA(C700K1_GA k1) {
			int memberId = k1.memId;
			// The column list and the values list must stay in the same order and count (nine
			// each). Each @name here needs a matching Param call below.
			IDbCommand cmd = club.DB.Cmd("insert into "+ club.DB.Prefix +"ICA_TAX05_GA_K1 ( " +
				"   tga2_club      , \r\n" +
				"	tga2_member    , \r\n" +
				"   tga2_f1        , \r\n" +
				"   tga2_f2        , \r\n" +
				"   tga2_f3        , \r\n" +
				"   tga2_f4        , \r\n" +
				"   tga2_f5        , \r\n" +
				"   tga2_f6        , \r\n" +
				"   tga2_f7        ) "+
				"values ( " +
				"  @club          , \r\n" +
				"	@member        , \r\n" +
				"   @f1            , \r\n" +
				"   @f2            , \r\n" +
				"   @f3            , \r\n" +
				"   @f4            , \r\n" +
				"   @f5            , \r\n" +
				"   @f6            , \r\n" +
				"   @f7            ) ");
			club.DB.Param(cmd, "@club"    , club.ID);
			club.DB.Param(cmd, "@member"  , memberId);
			// All seven strings are bound the same way, with StringFormat(100) passed ahead of the
			// value.
			club.DB.Param(cmd, "@f1", new StringFormat(100), k1.f1);
			club.DB.Param(cmd, "@f2", new StringFormat(100), k1.f2);
			club.DB.Param(cmd, "@f3", new StringFormat(100), k1.f3);
			club.DB.Param(cmd, "@f4", new StringFormat(100), k1.f4);
			club.DB.Param(cmd, "@f5", new StringFormat(100), k1.f5);
			club.DB.Param(cmd, "@f6", new StringFormat(100), k1.f6);
			club.DB.Param(cmd, "@f7", new StringFormat(100), k1.f7);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts this club's header row and returns the identity value read back afterwards. It
		/// returns 0 if the identity query yields no row.
		/// </summary>
		int Insert700_GA(C700GA i700) {
            int ret = 0;
			// The statement holds 48 columns: the club, 8 boolean flags, then 18 + 6 + 14 string
			// fields and old_addr. Adding a field means changing the column list, the values list
			// and the Param calls together.
			IDbCommand cmd = club.DB.Cmd("insert into "+ club.DB.Prefix +"ICA_TAX05_GA_700 ( "+
		       "      tga1_club,\r\n" +
		       "      tga1_c1_1 , \r\n" +
		       "      tga1_c1_2 , \r\n" +
		       "      tga1_c1_3 , \r\n" +
		       "      tga1_c1_4 , \r\n" +
		       "      tga1_c1_5 , \r\n" +
		       "      tga1_c1_6 , \r\n" +
		       "      tga1_c1_7 , \r\n" +
		       "      tga1_c1_8 , \r\n" +
		       "      tga1_f1_1 , \r\n" +
		       "      tga1_f1_2 , \r\n" +
		       "      tga1_f1_3 , \r\n" +
		       "      tga1_f1_4 , \r\n" +
		       "      tga1_f1_5 , \r\n" +
		       "      tga1_f1_6 , \r\n" +
		       "      tga1_f1_7 , \r\n" +
		       "      tga1_f1_8 , \r\n" +
		       "      tga1_f1_9 , \r\n" +
		       "      tga1_f1_10, \r\n" +
		       "      tga1_f1_11, \r\n" +
		       "      tga1_f1_12, \r\n" +
		       "      tga1_f1_13, \r\n" +
		       "      tga1_f1_14, \r\n" +
		       "      tga1_f1_15, \r\n" +
		       "      tga1_f1_16, \r\n" +
		       "      tga1_f1_17, \r\n" +
		       "      tga1_f1_18, \r\n" +
		       "      tga1_f2_1 , \r\n" +
		       "      tga1_f2_2 , \r\n" +
		       "      tga1_f2_3 , \r\n" +
		       "      tga1_f2_4 , \r\n" +
		       "      tga1_f2_5 , \r\n" +
		       "      tga1_f2_6 , \r\n" +
		       "      tga1_f3_1 , \r\n" +
		       "      tga1_f3_2 , \r\n" +
		       "      tga1_f3_3 , \r\n" +
		       "      tga1_f3_4 , \r\n" +
		       "      tga1_f3_5 , \r\n" +
		       "      tga1_f3_6 , \r\n" +
		       "      tga1_f3_7 , \r\n" +
		       "      tga1_f3_8 , \r\n" +
		       "      tga1_f3_9 , \r\n" +
		       "      tga1_f3_10, \r\n" +
		       "      tga1_f3_11, \r\n" +
		       "      tga1_f3_12, \r\n" +
		       "      tga1_f3_13, \r\n" +
		       "      tga1_f3_14, \r\n" +
		       "      tga1_old_addr) values (\r\n" +
		       "     @club,\r\n" +
		       "      @c1_1 , \r\n" +
		       "      @c1_2 , \r\n" +
		       "      @c1_3 , \r\n" +
		       "      @c1_4 , \r\n" +
		       "      @c1_5 , \r\n" +
		       "      @c1_6 , \r\n" +
		       "      @c1_7 , \r\n" +
		       "      @c1_8 , \r\n" +
		       "      @f1_1 , \r\n" +
		       "      @f1_2 , \r\n" +
		       "      @f1_3 , \r\n" +
		       "      @f1_4 , \r\n" +
		       "      @f1_5 , \r\n" +
		       "      @f1_6 , \r\n" +
		       "      @f1_7 , \r\n" +
		       "      @f1_8 , \r\n" +
		       "      @f1_9 , \r\n" +
		       "      @f1_10,\r\n" +
		       "      @f1_11,\r\n" +
		       "      @f1_12,\r\n" +
		       "      @f1_13,\r\n" +
		       "      @f1_14,\r\n" +
		       "      @f1_15,\r\n" +
		       "      @f1_16,\r\n" +
		       "      @f1_17,\r\n" +
		       "      @f1_18,\r\n" +
		       "      @f2_1 , \r\n" +
		       "      @f2_2 , \r\n" +
		       "      @f2_3 , \r\n" +
		       "      @f2_4 , \r\n" +
		       "      @f2_5 , \r\n" +
		       "      @f2_6 , \r\n" +
		       "      @f3_1 , \r\n" +
		       "      @f3_2 , \r\n" +
		       "      @f3_3 , \r\n" +
		       "      @f3_4 , \r\n" +
		       "      @f3_5 , \r\n" +
		       "      @f3_6 , \r\n" +
		       "      @f3_7 , \r\n" +
		       "      @f3_8 , \r\n" +
		       "      @f3_9 , \r\n" +
		       "      @f3_10,\r\n" +
		       "      @f3_11,\r\n" +
		       "      @f3_12,\r\n" +
		       "      @f3_13,\r\n" +
		       "      @f3_14,\r\n" +
		       "	  @old_addr)");
			club.DB.Param(cmd, "@club"    , club.ID);
			// The booleans are bound without a format argument, unlike the strings below.
			club.DB.Param(cmd, "@c1_1", i700.c1_1);
			club.DB.Param(cmd, "@c1_2", i700.c1_2);
 			club.DB.Param(cmd, "@c1_3", i700.c1_3);
			club.DB.Param(cmd, "@c1_4", i700.c1_4);
			club.DB.Param(cmd, "@c1_5", i700.c1_5);
			club.DB.Param(cmd, "@c1_6", i700.c1_6);
			club.DB.Param(cmd, "@c1_7", i700.c1_7);
			club.DB.Param(cmd, "@c1_8", i700.c1_8);

			club.DB.Param(cmd, "@f1_1", new StringFormat(100), i700.f1_1);
			club.DB.Param(cmd, "@f1_2", new StringFormat(100), i700.f1_2);
			club.DB.Param(cmd, "@f1_3", new StringFormat(100), i700.f1_3);
			club.DB.Param(cmd, "@f1_4", new StringFormat(100), i700.f1_4);
			club.DB.Param(cmd, "@f1_5", new StringFormat(100), i700.f1_5);
			club.DB.Param(cmd, "@f1_6", new StringFormat(100), i700.f1_6);
			club.DB.Param(cmd, "@f1_7", new StringFormat(100), i700.f1_7);
			club.DB.Param(cmd, "@f1_8", new StringFormat(100), i700.f1_8);
			club.DB.Param(cmd, "@f1_9", new StringFormat(100), i700.f1_9);
			club.DB.Param(cmd, "@f1_10", new StringFormat(100), i700.f1_10);
			club.DB.Param(cmd, "@f1_11", new StringFormat(100), i700.f1_11);
			club.DB.Param(cmd, "@f1_12", new StringFormat(100), i700.f1_12);
			club.DB.Param(cmd, "@f1_13", new StringFormat(100), i700.f1_13);
			club.DB.Param(cmd, "@f1_14", new StringFormat(100), i700.f1_14);
			club.DB.Param(cmd, "@f1_15", new StringFormat(100), i700.f1_15);
			club.DB.Param(cmd, "@f1_16", new StringFormat(100), i700.f1_16);
			club.DB.Param(cmd, "@f1_17", new StringFormat(100), i700.f1_17);
			club.DB.Param(cmd, "@f1_18", new StringFormat(100), i700.f1_18);

			club.DB.Param(cmd, "@f2_1", new StringFormat(100), i700.f2_1);
			club.DB.Param(cmd, "@f2_2", new StringFormat(100), i700.f2_2);
			club.DB.Param(cmd, "@f2_3", new StringFormat(100), i700.f2_3);
			club.DB.Param(cmd, "@f2_4", new StringFormat(100), i700.f2_4);
			club.DB.Param(cmd, "@f2_5", new StringFormat(100), i700.f2_5);
			club.DB.Param(cmd, "@f2_6", new StringFormat(100), i700.f2_6);

			club.DB.Param(cmd, "@f3_1", new StringFormat(100), i700.f3_1);
			club.DB.Param(cmd, "@f3_2", new StringFormat(100), i700.f3_2);
			club.DB.Param(cmd, "@f3_3", new StringFormat(100), i700.f3_3);
			club.DB.Param(cmd, "@f3_4", new StringFormat(100), i700.f3_4);
			club.DB.Param(cmd, "@f3_5", new StringFormat(100), i700.f3_5);
			club.DB.Param(cmd, "@f3_6", new StringFormat(100), i700.f3_6);
			club.DB.Param(cmd, "@f3_7", new StringFormat(100), i700.f3_7);
			club.DB.Param(cmd, "@f3_8", new StringFormat(100), i700.f3_8);
			club.DB.Param(cmd, "@f3_9", new StringFormat(100), i700.f3_9);
			club.DB.Param(cmd, "@f3_10", new StringFormat(100), i700.f3_10);
			club.DB.Param(cmd, "@f3_11", new StringFormat(100), i700.f3_11);
			club.DB.Param(cmd, "@f3_12", new StringFormat(100), i700.f3_12);
			club.DB.Param(cmd, "@f3_13", new StringFormat(100), i700.f3_13);
			club.DB.Param(cmd, "@f3_14", new StringFormat(100), i700.f3_14);

			club.DB.Param(cmd, "@old_addr", new StringFormat(100), i700.old_addr);

			// The insert must run before the identity query, because @@IDENTITY reports the last
			// identity value produced on the connection.
			cmd.ExecuteNonQuery();
			// SQL Server returns @@IDENTITY as a numeric value. Going through ToString and
			// int.Parse turns, for example, a decimal 42 into "42" and then into 42. A NULL result
			// gives an empty string, and int.Parse then throws FormatException.
			using(IDataReader rd = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if (rd.Read()) 	{
					ret = int.Parse(rd[0].ToString());
				}
			}
            return ret;
			}

		/// <summary>
		/// Returns the loaded Member objects that have a GA K1 row for this club. For each K1 row
		/// it scans the full member list and adds the first member with a matching ID. A K1 row
		/// whose member is not in loadAllMembers is skipped. Duplicate K1 rows for a member add
		/// that member again. The order follows the reader's rows, since the query has no ORDER BY.
		/// </summary>
		public ArrayList MembersWithK1s_GA() {
			IDbCommand cmd = club.DB.Cmd("select tga2_member   from "+ club.DB.Prefix +"ICA_TAX05_GA_K1   where tga2_club =      @club");
			club.DB.Param(cmd, "@club"    , club.ID);
			// all members
			ArrayList members = club.loadAllMembers();
			// added members
			ArrayList memAdded = new ArrayList();
			using(IDataReader rd = cmd.ExecuteReader()) {
				while (rd.Read()) 	{
					// The unbox requires tga2_member to come back as a 32-bit int; any other
					// column type throws InvalidCastException.
					int memberId	     = (int)rd["tga2_member"];
					foreach (Member member in members) {
						if (member.ID == memberId) {
							memAdded.Add(member);
							break;
						}
					}
				}
			}
			return memAdded;
		}



		/// <summary>
		/// Replaces this club's stored return. The figures are worked out first, then the old K1
		/// and 510 rows are deleted and the new rows are inserted. The deletes run inside the
		/// transaction below and are part of it.
		/// </summary>
		public void CalculateReportMD(string ClubName, string EIN, string Street, 
			string City, string State, string Zip, DateTime FoundingDate, bool NewAddress,
			int C1, bool Amended, bool Final, 
			string Phone, string Years, bool PassThrough, string TFInterest, 
			string GovInterest, Hashtable ssnmembers, Hashtable residents) {
			// This instance is replaced: the out parameter of the call below must assign i510.
			C510MD i510 = new C510MD();
			// calculate new data
			CalculateReportMD(ClubName, EIN, Street, City, State, Zip, FoundingDate, NewAddress, C1, Amended, Final, Phone, Years, PassThrough, TFInterest, GovInterest, ssnmembers, residents, out i510);
			// The calculation above runs before the transaction opens, so its reads are not part
			// of it. CommitTran is reached only after both deletes and every insert succeed; an
			// exception on the way skips it.
			using(club.DB.BeginTran()) {
				// delete previous k1
				IDbCommand cmd1 = club.DB.Cmd("delete from "+ club.DB.Prefix +"ICA_TAX05_MD_K1               where tmd2_club =      @club");
				club.DB.Param(cmd1, "@club"    , club.ID);
				cmd1.ExecuteNonQuery();
				// remove previous data
				cmd1 = club.DB.Cmd("delete from "+ club.DB.Prefix +"ICA_TAX05_MD_510              where tmd1_club =      @club");
				club.DB.Param(cmd1, "@club"    , club.ID);
				cmd1.ExecuteNonQuery();
				// add new data to database
				Insert510_MD(i510);
				// One K1 row is inserted per partner, in the order the out overload added them,
				// which is the enumeration order of Members.Keys.
				for (int i = 0 ; i < i510.getNumOfPartners() ; i++) {
					InsertK1_MD(i510.getPartner(i));
				}
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Builds the MD return in memory only and writes nothing to the tables. Load is called
		/// first, before any distribution total or member allocation is read.
		/// </summary>
		public void CalculateReportMD(string ClubName, string EIN, string Street, 
			string City, string State, string Zip, DateTime FoundingDate, bool NewAddress,
			int C1, bool Amended, bool Final, 
			string Phone, string Years, bool PassThrough, string TFInterest, 
			string GovInterest, Hashtable ssnmembers, Hashtable residents, out C510MD i510) {
			C1065 orign = new C1065();
			CSchedD origd = new CSchedD();
			// get report from db
			Load(orign, origd);
			// init
			i510 = new C510MD();
			// C1 chooses one of two flags: 1 sets c1_1 and 2 sets c1_2. Any other value leaves
			// both false.
			i510.c1_1 = (C1 == 1);
			i510.c1_2 = (C1 == 2);		
			i510.c2_1 = NewAddress;
			i510.c2_3 = Final;
			i510.c2_4 = Amended;
			i510.phone    = Phone;
			i510.years    = Years;
			// chb_adj is true whenever Years is non-empty. A null Years throws
			// NullReferenceException here.
			i510.chb_adj = (i510.years.Length > 0);
			i510.chb_passthrough = PassThrough;
			// c2_2 is set only for a founding year of 2005; otherwise it keeps its default rather
			// than being set to false.
			if (FoundingDate.Year == 2005) {
				i510.c2_2 = true;
			}
			// The text follows the current culture's short date pattern, so the stored string
			// depends on the thread culture.
			i510.date_started = FoundingDate.ToShortDateString();

			// The TryParse result is ignored. On failure the out field is 0, so "abc" counts as no
			// interest. With NumberStyles.Number and the current culture, "1,234.50" parses to
			// 1234.5 under an en-US culture.
			double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i510.tf_interest);
			double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i510.gov_interest);
			double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double us_short_capgain = GetDistributionTotal(TAccount.DIST_US_STCG);
			double us_long_capgain = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double us_5y_capgain = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double income = GetDistributionTotal(TAccount.DIST_INCOME);
			// The club total adds six distribution kinds, including the 5-year gain; the member
			// total below adds the same six.
			double totalIncome = interest + dividends + us_short_capgain + income + us_long_capgain + us_5y_capgain;
			// set line 2 and 4
			i510.line2 = totalIncome + (i510.tf_interest - i510.gov_interest);
			i510.line4 = i510.line2;
			// add partners
			foreach ( int memid in Members.Keys) {
				DistMember mem = (DistMember)Members[memid];
				double mem_interest = GetMemberAllocation(memid, TAccount.DIST_INTEREST);
				double mem_dividends = GetMemberAllocation(memid, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);
				double mem_us_short_capgain = GetMemberAllocation(memid, TAccount.DIST_US_STCG);
				double mem_us_long_capgain = GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
				double mem_us_5y_capgain = GetMemberAllocation(memid, TAccount.DIST_US_5YCG);
				double mem_income = GetMemberAllocation(memid, TAccount.DIST_INCOME);
				// The same six kinds are summed as for the club, so a member's total is their
				// share of totalIncome.
				double mem_TotalIncome = mem_interest + mem_dividends + mem_us_short_capgain + mem_us_long_capgain + mem_us_5y_capgain + mem_income;
				// A member's figure is their own income plus the net adjustment prorated by their
				// share of club income. For example, 250 of 1000 with an adjustment of 30 gives
				// 250 + 30 × 250 / 1000 = 257.5.
				double ret = 0;
				// When club income is 0 the figure stays 0, even if the member has allocations.
				// This keeps the double division from producing Infinity or NaN.
				if (totalIncome != 0)
					ret = mem_TotalIncome + (i510.tf_interest - i510.gov_interest) * mem_TotalIncome / totalIncome;
				// Name and address parts are joined with single spaces, so an empty Street2 leaves
				// a trailing space.
				i510.addPartner(
					mem.FirstName + " " + mem.LastName,
					mem.Street1 + " " + mem.Street2,
					mem.City + " " + mem.State + " " + mem.Zip,
					mem.SSN, ret, residents.ContainsKey(memid), memid);
				// Every partner is counted exactly once, as either a resident or a non-resident,
				// so residents + non_residents equals the number of partners added.
				if (residents.ContainsKey(memid))
					i510.residents ++;
				else
					i510.non_residents ++;
			}
			// The club identity fields come straight from the arguments, with no trimming or
			// validation.
			i510.club_name = ClubName;
			i510.club_address = Street;
			i510.club_city = City;
			i510.club_state = State;
			i510.club_zip = Zip;
			i510.club_ein = EIN;
		}

		/// <summary>
		/// Reads one member's MD K1 row. When no row matches, a default C510record_MD is returned.
		/// memId is not read from the row.
		/// </summary>
		public C510record_MD get510record_MD(int MemberID) {
			IDbCommand cmd = club.DB.Cmd("select *   from "+ club.DB.Prefix +"ICA_TAX05_MD_K1   where tmd2_club = @club and tmd2_member = @member");
			club.DB.Param(cmd, "@club"    , club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			C510record_MD ret = new C510record_MD();
			using(IDataReader rd = cmd.ExecuteReader()) {
				if (rd.Read()) 	{
					ret.name    = (string)rd["tmd2_name"];
					ret.address1    = (string)rd["tmd2_address1"];
					ret.address2    = (string)rd["tmd2_address2"];
					ret.ssn    = (string)rd["tmd2_ssn"];
					// The boxed value must be unboxed as decimal, its exact stored type, before it
					// can be converted to double. A direct (double) unbox would throw
					// InvalidCastException.
					ret.percent    = (double)((decimal)rd["tmd2_percent"]);
					ret.resident = (bool)rd["tmd2_resident"];
				}
			}
			return ret;
		}

		/// <summary>
		/// Reads only this club's header fields. The partner list is not filled here; K1 rows are
		/// read one member at a time through get510record_MD.
		/// </summary>
		public C510MD get510_MD() {
			IDbCommand cmd = club.DB.Cmd("select *   from "+ club.DB.Prefix +"ICA_TAX05_MD_510   where tmd1_club =      @club");
			club.DB.Param(cmd, "@club"    , club.ID);
			C510MD ret = new C510MD();
			using(IDataReader rd = cmd.ExecuteReader()) {
				if (rd.Read()) 	{
					ret.c1_1                     = (bool)rd["tmd1_c1_1"];
					ret.c1_2                     = (bool)rd["tmd1_c1_2"];
					ret.c2_1                     = (bool)rd["tmd1_c2_1"];
					ret.c2_2                     = (bool)rd["tmd1_c2_2"];
					ret.c2_3                     = (bool)rd["tmd1_c2_3"];
					ret.c2_4                     = (bool)rd["tmd1_c2_4"];
					ret.chb_adj                  = (bool)rd["tmd1_chb_adj"];
					ret.chb_passthrough          = (bool)rd["tmd1_chb_passthrough"];
					ret.club_name                = (string)rd["tmd1_club_name"];
					ret.club_address             = (string)rd["tmd1_club_address"];
					ret.club_city                = (string)rd["tmd1_club_city"];
					ret.club_state               = (string)rd["tmd1_club_state"];
					ret.club_zip                 = (string)rd["tmd1_club_zip"];
					ret.club_ein                 = (string)rd["tmd1_club_ein"];
					ret.date_started             = (string)rd["tmd1_date_started"];
					ret.phone                    = (string)rd["tmd1_phone"];
					ret.years                    = (string)rd["tmd1_years"];
					// The resident counts are read as 32-bit ints, and the money lines are read as
					// decimal and converted to double, matching how get510record_MD reads percent.
					ret.residents                = (int)rd["tmd1_residents"];
					ret.non_residents            = (int)rd["tmd1_non_residents"];
					ret.line2                    = (double)((decimal)rd["tmd1_line2"]);
					ret.line4                    = (double)((decimal)rd["tmd1_line4"]);
					ret.tf_interest              = (double)((decimal)rd["tmd1_tf_interest"]);
					ret.gov_interest             = (double)((decimal)rd["tmd1_gov_interest"]);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns true as soon as one MD header row exists for this club. This is the same check
		/// AlreadyGenerated_GA makes against the GA table.
		/// </summary>
		public bool AlreadyGenerated_MD() {
			IDbCommand cmd = club.DB.Cmd("select *   from "+ club.DB.Prefix +"ICA_TAX05_MD_510   where tmd1_club =      @club");
			club.DB.Param(cmd, "@club"    , club.ID);
			using(IDataReader rd = cmd.ExecuteReader()) {
				if (rd.Read()) 	{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Writes one MD K1 row using k1.memId. percent is converted from double to decimal for
		/// binding, and that conversion throws OverflowException for NaN, infinity or values beyond
		/// decimal's range.
		/// </summary>
		void InsertK1_MD(C510record_MD k1) {
			int memberId = k1.memId;
			IDbCommand cmd = club.DB.Cmd("insert into "+ club.DB.Prefix +"ICA_TAX05_MD_K1 ( " +
				 "     tmd2_club     , \r\n" +
				 "	   tmd2_member   , \r\n" +
				 "     tmd2_name     , \r\n" +
				 "     tmd2_address1 , \r\n" +
				 "     tmd2_address2 , \r\n" +
				 "     tmd2_ssn      , \r\n" +
				 "     tmd2_percent  , \r\n" +
				 "     tmd2_resident ) "+
				"values ( " +
				 "   @club         , \r\n" +
				 "	 @member       , \r\n" +
				 "     @name         , \r\n" +
				 "     @address1     , \r\n" +
				 "     @address2     , \r\n" +
				 "     @ssn          , \r\n" +
				 "     @percent      , \r\n" +
				 "     @resident     ) ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memberId);
			club.DB.Param(cmd, "@name    "            , new StringFormat(100), k1.name     );
			club.DB.Param(cmd, "@address1"            , new StringFormat(100), k1.address1 );
			club.DB.Param(cmd, "@address2"            , new StringFormat(100), k1.address2 );
			club.DB.Param(cmd, "@ssn     "            , new StringFormat(100), k1.ssn      );
			// DecimalFormat(19, 6) is passed with the converted percent value.
			club.DB.Param(cmd, "@percent "            , new DecimalFormat(19, 6), (decimal)k1.percent  );
			// The resident flag is bound without a format argument, like the booleans in the GA
			// insert.
			club.DB.Param(cmd, "@resident"            , k1.resident        );
			cmd.ExecuteNonQuery();
		}
	}
}
