/*
 * Loads, checks and stores a club's Iowa partnership return and its per-member K1 rows in two
 * tables, and rebuilds the club's Wisconsin return. Every query filters on club.ID and builds
 * table names from club.DB.Prefix, so one database holds rows for many clubs. The readers copy
 * columns field by field into C1065IA and C1065record_IA objects, converting stored decimals to
 * double. The insert methods turn those doubles back into decimal parameters. MembersWithK1s_IA
 * matches stored K1 member ids against the club's loaded members in memory, and CalculateReportWI
 * computes through an overload before replacing the stored Wisconsin rows inside one transaction.
 */
#region imports

using System;
using JalmeTro.Testing;
using System.Web.Services;
using System.Data;

using JalmeTro.Util;
using JalmeTro.Data;
using System.Collections;

#endregion imports

namespace JalmeTro.ClubAccounting {
	#region ReportTaxPrinter2010
	public partial class ReportTaxPrinter2010 : Report {
		#region get1065_IA
		/// <summary>
		/// Returns the Iowa K1 figures for one member of this club, reading only the first matching
		/// row. If no row matches, a freshly constructed record comes back with no field read, so
		/// callers can't tell a missing K1 from one whose values equal the defaults.
		/// </summary>
		public C1065record_IA get1065record_IA(int MemberID) {
			IDbCommand command = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX10_IA_K1 " +
				"  where tia2_club = @club and tia2_member = @member");

			// The club and member ids are bound as parameters, while the table prefix is
			// concatenated into the SQL text.
			club.DB.Param(command, "@club", club.ID);
			club.DB.Param(command, "@member", MemberID);

			C1065record_IA Result = new C1065record_IA();

			// The reader is disposed when the block ends, even if one of the casts below throws.
			using (IDataReader reader = command.ExecuteReader()) {
				if (reader.Read()) {
					// Direct casts throw InvalidCastException when a column holds DBNull, so every
					// string and bool column read here has to be non-null in the stored row.
					Result.name = (string)reader["tia2_name"];
					Result.address = (string)reader["tia2_address"];
					Result.address2 = (string)reader["tia2_address2"];
					Result.ssn = (string)reader["tia2_ssn"];
					// The column must come back as a boxed decimal, because unboxing straight to
					// double would throw; hence the decimal cast first. Converting to double can
					// drop digits beyond about 15 significant places: a value like 0.125 survives
					// exactly, but a long 19-digit value may not.
					Result.percent = (double)(decimal)reader["tia2_percent"];
					Result.resident = (bool)reader["tia2_resident"];
					Result.col5 = (double)(decimal)reader["tia2_col5"];
					Result.col6 = (double)(decimal)reader["tia2_col6"];
					Result.col7 = (double)(decimal)reader["tia2_col7"];
					Result.line5 = (double)(decimal)reader["tia2_line5"];
					Result.line6 = (double)(decimal)reader["tia2_line6"];
					Result.line8 = (double)(decimal)reader["tia2_line8"];
					Result.line9 = (double)(decimal)reader["tia2_line9"];
					Result.line10 = (double)(decimal)reader["tia2_line10"];
					Result.line11 = (double)(decimal)reader["tia2_line11"];
					Result.line13 = (double)(decimal)reader["tia2_line13"];
					Result.line17 = (double)(decimal)reader["tia2_line17"];
					Result.line18 = (double)(decimal)reader["tia2_line18"];
					Result.line19 = (double)(decimal)reader["tia2_line19"];
				}
			}
			return Result;
		}

		/// <summary>
		/// Returns the club's stored Iowa 1065 header and totals from the first row found. With no
		/// stored row, the result is a new C1065IA with nothing assigned, the same case in which
		/// AlreadyGenerated_IA returns false.
		/// </summary>
		public C1065IA get1065_IA() {
			IDbCommand command = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX10_IA_1065 " +
				"  where tia1_club =      @club");

			club.DB.Param(command, "@club", club.ID);

			C1065IA Result = new C1065IA();

			using (IDataReader reader = command.ExecuteReader()) {
				if (reader.Read()) {
					// Int columns are unboxed directly, so the column's type has to map to Int32;
					// a value boxed as Int16 or Int64 would throw InvalidCastException here.
					Result.residents = (int)reader["tia1_residents"];
					Result.non_residents = (int)reader["tia1_non_residents"];
					Result.partnership = (bool)reader["tia1_partnership"];
					Result.llc = (bool)reader["tia1_llc"];
					Result.club_name = (string)reader["tia1_club_name"];
					Result.club_address = (string)reader["tia1_club_address"];
					Result.club_city = (string)reader["tia1_club_city"];
					Result.club_state = (string)reader["tia1_club_state"];
					Result.club_zip = (string)reader["tia1_club_zip"];
					Result.club_ein = (string)reader["tia1_club_ein"];
					// The start date is stored and read as text, not as a DateTime.
					Result.date_started = (string)reader["tia1_date_started"];
					Result.line1 = (double)(decimal)reader["tia1_line1"];
					Result.line2 = (double)(decimal)reader["tia1_line2"];
					Result.line4 = (double)(decimal)reader["tia1_line4"];
					Result.line5 = (double)(decimal)reader["tia1_line5"];
					Result.line7 = (double)(decimal)reader["tia1_line7"];
					Result.line8 = (double)(decimal)reader["tia1_line8"];
					Result.line9 = (double)(decimal)reader["tia1_line9"];
					Result.income_3y_ago = (double)(decimal)reader["tia1_income_3y_ago"];
					Result.income_2y_ago = (double)(decimal)reader["tia1_income_2y_ago"];
					Result.income_1y_ago = (double)(decimal)reader["tia1_income_1y_ago"];
					Result.col5_sum = (double)(decimal)reader["tia1_col5_sum"];
					Result.col6_sum = (double)(decimal)reader["tia1_col6_sum"];
					Result.col7_sum = (double)(decimal)reader["tia1_col7_sum"];
					Result.amended = (bool)reader["tia1_amended"];
					Result.address_change = (bool)reader["tia1_address_change"];
					Result.llp = (bool)reader["tia1_llp"];
					Result.income_within_iowa = (bool)reader["tia1_income_within_iowa"];
					Result.rent_within_iowa = (bool)reader["tia1_rent_within_iowa"];
					Result.other_activity = (bool)reader["tia1_other_activity"];
					Result.contact_person = (string)reader["tia1_contact_person"];
					Result.contact_person_phone = (string)reader["tia1_contact_person_phone"];
					Result.num_of_partners = (int)reader["tia1_num_of_partners"];
				}
			}
			return Result;
		}

		/// <summary>
		/// Reports whether a 1065 row already exists for this club, using the same query as
		/// get1065_IA but reading no columns. Returning from inside the using block still disposes
		/// the reader.
		/// </summary>
		public bool AlreadyGenerated_IA() {
			IDbCommand command = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX10_IA_1065 " +
				"  where tia1_club =      @club");

			club.DB.Param(command, "@club", club.ID);

			using (IDataReader reader = command.ExecuteReader()) {
				if (reader.Read()) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes one K1 row for the member given by k1.memId. It inserts without looking for an
		/// existing row, so calling it twice for the same member stores two rows, and
		/// get1065record_IA would then read only one of them.
		/// </summary>
		private void InsertK1_IA(C1065record_IA k1) {
			int MemberID = k1.memId;
			IDbCommand command = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX10_IA_K1 (\n" +
				"    tia2_club     , " + "\n" +
				"	tia2_member   ,\n" +
				"    tia2_name     ,\n" +
				"    tia2_address  ,\n" +
				"    tia2_address2  ,\n" +
				"    tia2_ssn      ,\n" +
				"    tia2_percent  ,\n" +
				"    tia2_col5     ,\n" +
				"    tia2_col6     ,\n" +
				"    tia2_col7     ,\n" +
				"    tia2_line5    ,\n" +
				"    tia2_line6    ,\n" +
				"    tia2_line8    ,\n" +
				"    tia2_line9    ,\n" +
				"    tia2_line10   ,\n" +
				"    tia2_line11   ,\n" +
				"    tia2_line13   ,\n" +
				"    tia2_line17   ,\n" +
				"    tia2_line18   ,\n" +
				"    tia2_line19   ,\n" +
				"    tia2_resident " +
				")\n" +
				"values (\n" +
				"    @club         , \n" +
				"	@member       ,\n" +
				"    @name         ,\n" +
				"    @address      ,\n" +
				"    @address2      ,\n" +
				"    @ssn          ,\n" +
				"    @percent      ,\n" +
				"    @col5         ,\n" +
				"    @col6         ,\n" +
				"    @col7         ,\n" +
				"    @line5        ,\n" +
				"    @line6        ,\n" +
				"    @line8        ,\n" +
				"    @line9        ,\n" +
				"    @line10       ,\n" +
				"    @line11       ,\n" +
				"    @line13       ,\n" +
				"    @line17       ,\n" +
				"    @line18       ,\n" +
				"    @line19       ,\n" +
				"    @resident     " +
				") " 
				);

			club.DB.Param(command, "@club", club.ID);
			club.DB.Param(command, "@member", MemberID);
			club.DB.Param(command, "@name    ", new StringFormat(100), k1.name);
			club.DB.Param(command, "@address ", new StringFormat(100), k1.address);
			club.DB.Param(command, "@address2 ", new StringFormat(100), k1.address2);
			club.DB.Param(command, "@ssn     ", new StringFormat(100), k1.ssn);
			// Each double is cast to decimal for its parameter; that cast throws OverflowException
			// for NaN, infinities or magnitudes beyond the decimal range.
			club.DB.Param(command, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);
			club.DB.Param(command, "@col5    ", new DecimalFormat(19, 6), (decimal)k1.col5);
			club.DB.Param(command, "@col6    ", new DecimalFormat(19, 6), (decimal)k1.col6);
			club.DB.Param(command, "@col7    ", new DecimalFormat(19, 6), (decimal)k1.col7);
			club.DB.Param(command, "@line5   ", new DecimalFormat(19, 6), (decimal)k1.line5);
			club.DB.Param(command, "@line6   ", new DecimalFormat(19, 6), (decimal)k1.line6);
			club.DB.Param(command, "@line8   ", new DecimalFormat(19, 6), (decimal)k1.line8);
			club.DB.Param(command, "@line9   ", new DecimalFormat(19, 6), (decimal)k1.line9);
			club.DB.Param(command, "@line10  ", new DecimalFormat(19, 6), (decimal)k1.line10);
			club.DB.Param(command, "@line11  ", new DecimalFormat(19, 6), (decimal)k1.line11);
			club.DB.Param(command, "@line13  ", new DecimalFormat(19, 6), (decimal)k1.line13);
			club.DB.Param(command, "@line17  ", new DecimalFormat(19, 6), (decimal)k1.line17);
			club.DB.Param(command, "@line18  ", new DecimalFormat(19, 6), (decimal)k1.line18);
			club.DB.Param(command, "@line19  ", new DecimalFormat(19, 6), (decimal)k1.line19);
			// Booleans and ids are bound without a format argument, unlike the strings and
			// decimals.
			club.DB.Param(command,	"@resident", k1.resident);
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the club's 1065 row and returns the identity value the database reports for it,
		/// or 0 if the identity query yields no row.
		/// </summary>
		private int Insert1065_IA(C1065IA i1065) {
			int Result = 0;
			IDbCommand command = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX10_IA_1065 (" +
				"      tia1_club           , " +
				"      tia1_partnership    , " +
				"      tia1_llc            , " +
				"      tia1_club_name      , " +
				"      tia1_club_address   , " +
				"      tia1_club_city      , " +
				"      tia1_club_state     , " +
				"      tia1_club_zip       , " +
				"      tia1_club_ein       , " +
				"      tia1_date_started   , " +
				"      tia1_residents      , " +
				"      tia1_non_residents  , " +
				"      tia1_line1          , " +
				"      tia1_line2          , " +
				"      tia1_line4          , " +
				"      tia1_line5          , " +
				"      tia1_line7          , " +
				"      tia1_line8          , " +
				"      tia1_line9          , " +
				"      tia1_income_3y_ago  , " +
				"      tia1_income_2y_ago  , " +
				"      tia1_income_1y_ago  , " +
				"      tia1_col5_sum       , " +
				"      tia1_col6_sum       , " +
				"      tia1_col7_sum       , " +
				"      tia1_amended        , " +
				"      tia1_address_change," +
				"      tia1_num_of_partners       , " +
				"      tia1_contact_person       , " +
				"      tia1_contact_person_phone       , " +
				"      tia1_llp       , " +
				"      tia1_income_within_iowa       , " +
				"      tia1_rent_within_iowa       , " +
				"      tia1_other_activity       " +
				") values (" +
				"      @club            , " +
				"      @partnership     , " +
				"      @llc             , " +
				"      @club_name       , " +
				"      @club_address    , " +
				"      @club_city       , " +
				"      @club_state      , " +
				"      @club_zip        , " +
				"      @club_ein        , " +
				"      @date_started    , " +
				"      @residents       , " +
				"      @non_residents   , " +
				"      @line1           , " +
				"      @line2           , " +
				"      @line4           , " +
				"      @line5           , " +
				"      @line7           , " +
				"      @line8           , " +
				"      @line9           , " +
				"      @income_3y_ago   , " +
				"      @income_2y_ago   , " +
				"      @income_1y_ago   , " +
				"      @col5_sum        , " +
				"      @col6_sum        , " +
				"      @col7_sum        , " +
				"      @amended        , " +
				"      @address_change        , " +
				"      @num_of_partners        , " +
				"      @contact_person        , " +
				"      @contact_person_phone        , " +
				"      @llp        , " +
				"      @income_within_iowa        , " +
				"      @rent_within_iowa        , " +
				"      @other_activity        " +
				")");

			// Parameters are bound in the same order as the column list, and each name has to
			// match a placeholder in the SQL text.
			club.DB.Param(command, "@club", club.ID);
			club.DB.Param(command, "@partnership", i1065.partnership);
			club.DB.Param(command, "@llc", i1065.llc);
			club.DB.Param(command, "@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(command, "@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(command, "@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(command, "@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(command, "@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(command, "@club_ein", new StringFormat(100), i1065.club_ein);
			club.DB.Param(command, "@date_started", new StringFormat(100), i1065.date_started);
			club.DB.Param(command, "@residents", i1065.residents);
			club.DB.Param(command, "@non_residents", i1065.non_residents);			
			club.DB.Param(command, "@line1", new DecimalFormat(19, 6), (decimal)i1065.line1);
			club.DB.Param(command, "@line2", new DecimalFormat(19, 6), (decimal)i1065.line2);
			club.DB.Param(command, "@line4", new DecimalFormat(19, 6), (decimal)i1065.line4);
			club.DB.Param(command, "@line5", new DecimalFormat(19, 6), (decimal)i1065.line5);
			club.DB.Param(command, "@line7", new DecimalFormat(19, 6), (decimal)i1065.line7);
			club.DB.Param(command, "@line8", new DecimalFormat(19, 6), (decimal)i1065.line8);
			club.DB.Param(command, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
			club.DB.Param(command, "@income_3y_ago", new DecimalFormat(19, 6), (decimal)i1065.income_3y_ago);
			club.DB.Param(command, "@income_2y_ago", new DecimalFormat(19, 6), (decimal)i1065.income_2y_ago);
			club.DB.Param(command, "@income_1y_ago", new DecimalFormat(19, 6), (decimal)i1065.income_1y_ago);
			club.DB.Param(command, "@col5_sum", new DecimalFormat(19, 6), (decimal)i1065.col5_sum);
			club.DB.Param(command, "@col6_sum", new DecimalFormat(19, 6), (decimal)i1065.col6_sum);
			club.DB.Param(command, "@col7_sum", new DecimalFormat(19, 6), (decimal)i1065.col7_sum);
			club.DB.Param(command, "@amended", i1065.amended);
			club.DB.Param(command, "@address_change", i1065.address_change);
			club.DB.Param(command, "@num_of_partners", i1065.num_of_partners);
			club.DB.Param(command, "@contact_person", new StringFormat(100), i1065.contact_person);
			club.DB.Param(command, "@contact_person_phone", new StringFormat(100), i1065.contact_person_phone);
			club.DB.Param(command, "@llp", i1065.llp);
			club.DB.Param(command, "@income_within_iowa", i1065.income_within_iowa);
			club.DB.Param(command, "@rent_within_iowa", i1065.rent_within_iowa);
			club.DB.Param(command, "@other_activity", i1065.other_activity);
			// The affected-row count is ignored; only an exception signals that the insert failed.
			command.ExecuteNonQuery();

			// On SQL Server, @@IDENTITY is the last identity value produced in the current
			// session. It has to run right after the insert, since any other identity-generating
			// insert in between, including one made by a trigger, would change the value returned.
			using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if (reader.Read()) {
					// Parsing the text form accepts whatever numeric type the driver returns; for
					// example, a decimal 42 prints as "42" and parses to 42.
					Result = int.Parse(reader[0].ToString());
				}
			}
			return Result;
		}

		/// <summary>
		/// Lists the Member objects of this club that have stored Iowa K1 rows, in the order the
		/// reader returns them. Each row's id is matched by a linear scan of all loaded members, so
		/// the cost grows with rows times members. A K1 row whose member is absent from
		/// loadAllMembers is skipped, and a member with two K1 rows is added twice.
		/// </summary>
		public ArrayList MembersWithK1s_IA () {
			IDbCommand command = club.DB.Cmd(
								"select tia2_member  " +
				"  from " + club.DB.Prefix + "ICA_TAX10_IA_K1 " +
				"  where tia2_club =      @club");
			club.DB.Param(command, "@club", club.ID);

			// loadAllMembers is called once, before the reader opens, rather than once per K1 row.
			ArrayList allMembers = club.loadAllMembers();
			ArrayList MembersWithK1s = new ArrayList();

			using (IDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					int tia2_member = (int)reader["tia2_member"];
					foreach(Member m in allMembers) {
						if (m.ID == tia2_member) {
							MembersWithK1s.Add(m);
							// Member ids are treated as unique: the first match ends the scan.
							break;
						}
					}
				}
			}
			return MembersWithK1s;
		}
		#endregion get1065_IA

		#region CalculateReportWI

		/// <summary>
		/// Rebuilds the club's WI return. It recalculates the WI 1065 and K1 rows from the given
		/// values and member tables, then deletes the stored rows and inserts the new return and
		/// its K1s together.
		/// </summary>
		public void CalculateReportWI(string ClubName 
				,string EIN
				,string Street
				,string City
				,string State
				,string Zip
				,DateTime ClubStartDate
				,int PartnershipType
				,bool Amended
				,bool Final
				,string InterestUS
				,string InterestWI
				,string ContactName
				,string ContactPhone
				,string ContactFax
				,Hashtable ssnmembers
				,Hashtable partner_status
				,Hashtable partner_state
				) {

			C1065WI i1065wi = new C1065WI();
			ArrayList arlK1s = new ArrayList();

			// The calculation runs before the transaction begins, so if it throws, no delete has
			// been issued yet.
			CalculateReportWI(ClubName 
				,EIN
				,Street
				,City
				,State
				,Zip
				,ClubStartDate
				,PartnershipType
				,Amended
				,Final
				,InterestUS
				,InterestWI
				,ContactName
				,ContactPhone
				,ContactFax
				,ssnmembers
				,partner_status
				,partner_state
				,out i1065wi
				,out arlK1s);
			
			// The deletes and the inserts share this transaction, so a failure here leaves the
			// club's stored WI rows as they were.
			IDisposable tran = club.DB.BeginTran();
			try {
				// The K1 rows are deleted first and the 1065 row second; the inserts below run the
				// other way, the 1065 first and then each K1.
				IDbCommand command = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_WI_K1 " +				
					"              where twi2_club =      @club");
			
				club.DB.Param(command, "@club", club.ID);
				command.ExecuteNonQuery();

				command = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_WI_1065 " +
					"            where twi1_club =      @club");

				club.DB.Param(command, "@club", club.ID);
				command.ExecuteNonQuery();

				// foreach casts each list element to CK1_WI, so an element of any other type would
				// throw InvalidCastException partway through, before the commit.
				Insert1065_WI(i1065wi);
				foreach (CK1_WI k1 in arlK1s) {
					InsertK1_WI(k1);
				}
				// CommitTran is reached only if every delete and insert above succeeded.
				club.DB.CommitTran();
			} finally {
				// Dispose runs on both paths; after an exception it runs without a preceding
				// commit.
				if (tran != null) tran.Dispose();
			}
		}
		#endregion CalculateReportWI

	}
	#endregion ReportTaxPrinter2010
	
}
