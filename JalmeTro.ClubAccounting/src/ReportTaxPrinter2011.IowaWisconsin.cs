/*
 * Loads, stores and regenerates one club's state partnership tax figures, with one return row per
 * club and one K-1 row per member. The Iowa readers run a parameterized select scoped to club.ID,
 * copy the first matching row column by column into a record object, and return that object even
 * when nothing matched. The private Iowa inserts do the reverse, binding each field as a typed
 * parameter. AlreadyGenerated_IA and MembersWithK1s_IA tell callers what is stored.
 * CalculateReportWI computes the Wisconsin return through an overload, then replaces the club's
 * stored Wisconsin rows inside one transaction. Every table name is built from club.DB.Prefix.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2011 : Report {
		/// <summary>
		/// Returns the member's Iowa K-1 as stored for this club. If no row matches, the freshly
		/// constructed record is returned unfilled, so callers cannot tell "not generated" from
		/// "stored defaults" by this result alone.
		/// </summary>
		public ReportTaxPrinter2011.C1065record_IA get1065record_IA(int MemberID) {
			IDbCommand sel = club.DB.Cmd(@"select *
				  from " + club.DB.Prefix + @"ICA_TAX11_IA_K1 
				  where tia2_club = @club
				  and tia2_member = @member");
			club.DB.Param(sel, "@club", club.ID);
			club.DB.Param(sel, "@member", MemberID);

			ReportTaxPrinter2011.C1065record_IA k1 = new ReportTaxPrinter2011.C1065record_IA();

			// Only the first row is read. If duplicate rows exist for the same club and member,
			// the rest are ignored.
			using (IDataReader sdr = sel.ExecuteReader()) {
				if (sdr.Read()) {



					// Each cast unboxes the column to its exact stored type, so a NULL column
					// (DBNull) throws InvalidCastException rather than yielding null or zero.
					k1.name = (string)sdr["tia2_name"];
					k1.address = (string)sdr["tia2_address"];
					k1.address2 = (string)sdr["tia2_address2"];
					k1.ssn = (string)sdr["tia2_ssn"];
					// Decimal columns must first be unboxed as decimal and only then converted. A
					// direct (double) unbox of a boxed decimal would throw.
					k1.percent = (double)(decimal)sdr["tia2_percent"];
					k1.resident = (bool)sdr["tia2_resident"];
					k1.col5 = (double)(decimal)sdr["tia2_col5"];
					k1.col6 = (double)(decimal)sdr["tia2_col6"];
					k1.col7 = (double)(decimal)sdr["tia2_col7"];
					k1.line5 = (double)(decimal)sdr["tia2_line5"];
					k1.line6 = (double)(decimal)sdr["tia2_line6"];
					k1.line8 = (double)(decimal)sdr["tia2_line8"];
					k1.line9 = (double)(decimal)sdr["tia2_line9"];
					k1.line10 = (double)(decimal)sdr["tia2_line10"];
					k1.line11 = (double)(decimal)sdr["tia2_line11"];
					k1.line13 = (double)(decimal)sdr["tia2_line13"];
					k1.line17 = (double)(decimal)sdr["tia2_line17"];
					k1.line18 = (double)(decimal)sdr["tia2_line18"];
					k1.line19 = (double)(decimal)sdr["tia2_line19"];
				}
			}

			return k1;
		}

		/// <summary>
		/// Reads the club's Iowa return header and totals. It follows the same pattern as
		/// get1065record_IA: the first row only, and an unfilled object when the club has none.
		/// </summary>
		public ReportTaxPrinter2011.C1065IA get1065_IA() {
			IDbCommand sel = club.DB.Cmd(@"select *
				  from " + club.DB.Prefix + @"ICA_TAX11_IA_1065 
				  where tia1_club =      @club");
			club.DB.Param(sel, "@club", club.ID);

			ReportTaxPrinter2011.C1065IA i1065 = new ReportTaxPrinter2011.C1065IA();

			using (IDataReader sdr = sel.ExecuteReader()) {
				if (sdr.Read()) {



					// Integer and bit columns are unboxed straight to int and bool. They must not
					// be NULL, or the cast throws.
					i1065.residents = (int)sdr["tia1_residents"];
					i1065.non_residents = (int)sdr["tia1_non_residents"];
					i1065.partnership = (bool)sdr["tia1_partnership"];
					i1065.llc = (bool)sdr["tia1_llc"];
					i1065.club_name = (string)sdr["tia1_club_name"];
					i1065.club_address = (string)sdr["tia1_club_address"];
					i1065.club_city = (string)sdr["tia1_club_city"];
					i1065.club_state = (string)sdr["tia1_club_state"];
					i1065.club_zip = (string)sdr["tia1_club_zip"];
					i1065.club_ein = (string)sdr["tia1_club_ein"];
					i1065.date_started = (string)sdr["tia1_date_started"];
					i1065.line1 = (double)(decimal)sdr["tia1_line1"];
					i1065.line2 = (double)(decimal)sdr["tia1_line2"];
					i1065.line4 = (double)(decimal)sdr["tia1_line4"];
					i1065.line5 = (double)(decimal)sdr["tia1_line5"];
					i1065.line7 = (double)(decimal)sdr["tia1_line7"];
					i1065.line8 = (double)(decimal)sdr["tia1_line8"];
					i1065.line9 = (double)(decimal)sdr["tia1_line9"];
					// The three prior-year income values are stored and loaded as separate
					// columns. Nothing here combines them.
					i1065.income_3y_ago = (double)(decimal)sdr["tia1_income_3y_ago"];
					i1065.income_2y_ago = (double)(decimal)sdr["tia1_income_2y_ago"];
					i1065.income_1y_ago = (double)(decimal)sdr["tia1_income_1y_ago"];
					i1065.col5_sum = (double)(decimal)sdr["tia1_col5_sum"];
					i1065.col6_sum = (double)(decimal)sdr["tia1_col6_sum"];
					i1065.col7_sum = (double)(decimal)sdr["tia1_col7_sum"];
					i1065.amended = (bool)sdr["tia1_amended"];
					i1065.address_change = (bool)sdr["tia1_address_change"];
					i1065.llp = (bool)sdr["tia1_llp"];
					i1065.income_within_iowa = (bool)sdr["tia1_income_within_iowa"];
					i1065.rent_within_iowa = (bool)sdr["tia1_rent_within_iowa"];
					i1065.other_activity = (bool)sdr["tia1_other_activity"];
					i1065.contact_person = (string)sdr["tia1_contact_person"];
					i1065.contact_person_phone = (string)sdr["tia1_contact_person_phone"];
					i1065.num_of_partners = (int)sdr["tia1_num_of_partners"];
				}
			}
			return i1065;
		}

		/// <summary>
		/// Returns true as soon as the reader yields any row for the club, without reading its
		/// contents. This lets callers decide whether a stored Iowa return can be shown.
		/// </summary>
		public bool AlreadyGenerated_IA() {
			IDbCommand sel = club.DB.Cmd(@"select *
				  from " + club.DB.Prefix + @"ICA_TAX11_IA_1065 
				  where tia1_club =      @club");
			club.DB.Param(sel, "@club", club.ID);

			using (IDataReader sdr = sel.ExecuteReader()) {
				if (sdr.Read()) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes one Iowa K-1 row. The member key comes from k1.memId and the club from club.ID,
		/// so the caller must set memId before calling.
		/// </summary>
		private void InsertK1_IA(ReportTaxPrinter2011.C1065record_IA k1) {
			int memId = k1.memId;


            // The column list and the values list must stay in the same order, since values are
            // matched to columns by position.
            IDbCommand ins = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX11_IA_K1
				(
					tia2_club     ,
					tia2_member
				   ,
					tia2_name
				   ,
					tia2_address
				   ,
					tia2_address2
				   ,
					tia2_ssn
				   ,
					tia2_percent
				   ,
					tia2_col5
				   ,
					tia2_col6
				   ,
					tia2_col7
				   ,
					tia2_line5
				   ,
					tia2_line6
				   ,
					tia2_line8
				   ,
					tia2_line9
				   ,
					tia2_line10
				   ,
					tia2_line11
				   ,
					tia2_line13
				   ,
					tia2_line17
				   ,
					tia2_line18
				   ,
					tia2_line19
				   ,
					tia2_resident
				) 
				values 
				(
					@club         ,
					@member
				   ,
					@name         ,
					@address      ,
					@address2      ,
					@ssn          ,
					@percent      ,
					@col5         ,
					@col6         ,
					@col7         ,
					@line5        ,
					@line6        ,
					@line8        ,
					@line9        ,
					@line10       ,
					@line11       ,
					@line13       ,
					@line17       ,
					@line18       ,
					@line19       ,
					@resident     
				)
				");
			club.DB.Param(ins, "@club", club.ID);
			club.DB.Param(ins, "@member", memId);
			// Strings are bound with a length of 100 through StringFormat. How longer values are
			// handled depends on club.DB.Param and the provider.
			club.DB.Param(ins, "@name    "
                , new StringFormat(100)
                , k1.name);
			club.DB.Param(ins, "@address "
                , new StringFormat(100)
                , k1.address);
			club.DB.Param(ins, "@address2 "
                , new StringFormat(100)
                , k1.address2);
			club.DB.Param(ins, "@ssn     "
                , new StringFormat(100)
                , k1.ssn);
			// Each double is converted to decimal before binding with precision 19 and scale 6. A
			// double outside decimal's range, or NaN, throws OverflowException at this cast. For
			// example, 0.25 becomes 0.25m and is stored as 0.250000.
			club.DB.Param(ins, "@percent "
                , new DecimalFormat(19, 6)
                , (decimal)k1.percent);
			club.DB.Param(ins, "@col5    "
                , new DecimalFormat(19, 6)
                , (decimal)k1.col5);
			club.DB.Param(ins, "@col6    "
                , new DecimalFormat(19, 6)
                , (decimal)k1.col6);
			club.DB.Param(ins, "@col7    "
                , new DecimalFormat(19, 6)
                , (decimal)k1.col7);
			club.DB.Param(ins, "@line5   "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line5);
			club.DB.Param(ins, "@line6   "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line6);
			club.DB.Param(ins, "@line8   "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line8);
			club.DB.Param(ins, "@line9   "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line9);
			club.DB.Param(ins, "@line10  "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line10);
			club.DB.Param(ins, "@line11  "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line11);
			club.DB.Param(ins, "@line13  "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line13);
			club.DB.Param(ins, "@line17  "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line17);
			club.DB.Param(ins, "@line18  "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line18);
			club.DB.Param(ins, "@line19  "
                , new DecimalFormat(19, 6)
                , (decimal)k1.line19);
			// The resident flag is bound from its bool value with no explicit format.
			club.DB.Param(ins, "@resident", k1.resident);

			// Runs the insert on its own. Any transaction has to be opened by the caller.
			ins.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the club's Iowa return row and returns the identity value the database generated
		/// for it. The result is 0 if the identity query returns no row.
		/// </summary>
		private int Insert1065_IA(ReportTaxPrinter2011.C1065IA i1065) {
			int id = 0;

			IDbCommand ins = club.DB.Cmd(@"insert into " + 
				club.DB.Prefix + @"ICA_TAX11_IA_1065
				(
					   tia1_club           ,
					   tia1_partnership    ,
					   tia1_llc            ,
					   tia1_club_name      ,
					   tia1_club_address   ,
					   tia1_club_city      ,
					   tia1_club_state     ,
					   tia1_club_zip       ,
					   tia1_club_ein       ,
					   tia1_date_started   ,
					   tia1_residents      ,
					   tia1_non_residents  ,
					   tia1_line1          ,
					   tia1_line2          ,
					   tia1_line4          ,
					   tia1_line5          ,
					   tia1_line7          ,
					   tia1_line8          ,
					   tia1_line9          ,
					   tia1_income_3y_ago  ,
					   tia1_income_2y_ago  ,
					   tia1_income_1y_ago  ,
					   tia1_col5_sum       ,
					   tia1_col6_sum       ,
					   tia1_col7_sum       ,
					   tia1_amended        ,
					   tia1_address_change,
					   tia1_num_of_partners       ,
					   tia1_contact_person       ,
					   tia1_contact_person_phone       ,
					   tia1_llp       ,
					   tia1_income_within_iowa       ,
					   tia1_rent_within_iowa       ,
					   tia1_other_activity       
					) values (
					   @club            ,
					   @partnership     ,
					   @llc             ,
					   @club_name       ,
					   @club_address    ,
					   @club_city       ,
					   @club_state      ,
					   @club_zip        ,
					   @club_ein        ,
					   @date_started    ,
					   @residents       ,
					   @non_residents   ,
					   @line1           ,
					   @line2           ,
					   @line4           ,
					   @line5           ,
					   @line7           ,
					   @line8           ,
					   @line9           ,
					   @income_3y_ago   ,
					   @income_2y_ago   ,
					   @income_1y_ago   ,
					   @col5_sum        ,
					   @col6_sum        ,
					   @col7_sum        ,
					   @amended        ,
					   @address_change        ,
					   @num_of_partners        ,
					   @contact_person        ,
					   @contact_person_phone        ,
					   @llp        ,
					   @income_within_iowa        ,
					   @rent_within_iowa        ,
					   @other_activity        
					)");
            
			// Unlike InsertK1_IA, these parameter names carry no padding. Each bound name matches
			// its placeholder in the SQL text exactly.
			club.DB.Param(ins, "@club", club.ID);
			club.DB.Param(ins, "@partnership", i1065.partnership);
			club.DB.Param(ins, "@llc", i1065.llc);
			club.DB.Param(ins, "@club_name"
                , new StringFormat(100)
                , i1065.club_name);
			club.DB.Param(ins, "@club_address", new StringFormat(100)
                , i1065.club_address);
			club.DB.Param(ins, "@club_city", new StringFormat(100)
                , i1065.club_city);
			club.DB.Param(ins, "@club_state", new StringFormat(100)
                , i1065.club_state);
			club.DB.Param(ins, "@club_zip", new StringFormat(100)
                , i1065.club_zip);
			club.DB.Param(ins, "@club_ein", new StringFormat(100)
                , i1065.club_ein);
			club.DB.Param(ins, "@date_started", new StringFormat(100)
                , i1065.date_started);
			// Counts and flags are bound as plain int and bool values.
			club.DB.Param(ins, "@residents", i1065.residents);
			club.DB.Param(ins, "@non_residents", i1065.non_residents);
			// Money and line amounts use the same double-to-decimal conversion and decimal(19,6)
			// format as the K-1 insert.
			club.DB.Param(ins, "@line1", new DecimalFormat(19, 6)
                , (decimal)i1065.line1);
			club.DB.Param(ins, "@line2", new DecimalFormat(19, 6)
                , (decimal)i1065.line2);
			club.DB.Param(ins, "@line4", new DecimalFormat(19, 6)
                , (decimal)i1065.line4);
			club.DB.Param(ins, "@line5", new DecimalFormat(19, 6)
                , (decimal)i1065.line5);
			club.DB.Param(ins, "@line7", new DecimalFormat(19, 6)
                , (decimal)i1065.line7);
			club.DB.Param(ins, "@line8", new DecimalFormat(19, 6)
                , (decimal)i1065.line8);
			club.DB.Param(ins, "@line9", new DecimalFormat(19, 6)
                , (decimal)i1065.line9);
			club.DB.Param(ins, "@income_3y_ago", new DecimalFormat(19, 6)
                , (decimal)i1065.income_3y_ago);
			club.DB.Param(ins, "@income_2y_ago", new DecimalFormat(19, 6)
                , (decimal)i1065.income_2y_ago);
			club.DB.Param(ins, "@income_1y_ago", new DecimalFormat(19, 6)
                , (decimal)i1065.income_1y_ago);
			club.DB.Param(ins, "@col5_sum", new DecimalFormat(19, 6)
                , (decimal)i1065.col5_sum);
			club.DB.Param(ins, "@col6_sum", new DecimalFormat(19, 6)
                , (decimal)i1065.col6_sum);
			club.DB.Param(ins, "@col7_sum", new DecimalFormat(19, 6)
                , (decimal)i1065.col7_sum);
			club.DB.Param(ins, "@amended", i1065.amended);
			club.DB.Param(ins, "@address_change", i1065.address_change);
			club.DB.Param(ins, "@num_of_partners", i1065.num_of_partners);
			club.DB.Param(ins, "@contact_person", new StringFormat(100)
                , i1065.contact_person);
			club.DB.Param(ins, "@contact_person_phone", new StringFormat(100)
                , i1065.contact_person_phone);
			club.DB.Param(ins, "@llp", i1065.llp);
			club.DB.Param(ins, "@income_within_iowa", i1065.income_within_iowa);
			club.DB.Param(ins, "@rent_within_iowa", i1065.rent_within_iowa);
			club.DB.Param(ins, "@other_activity", i1065.other_activity);

			ins.ExecuteNonQuery();

			// @@IDENTITY is read in a second command on the same connection. It returns the last
			// identity value generated in the session, which can come from a trigger's insert
			// rather than this one.
			using (IDataReader sdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
				if (sdr.Read()) {
					// The value is parsed from its text form because @@IDENTITY is returned as a
					// numeric type, and unboxing it straight to int would fail.
					id = Int32.Parse(sdr[0].ToString());
				}

			return id;
		}

		/// <summary>
		/// Lists the Member objects that have an Iowa K-1 row stored for this club. The list
		/// follows the reader's row order.
		/// </summary>
		public ArrayList MembersWithK1s_IA() {
			IDbCommand sel = club.DB.Cmd(@"select tia2_member
				  from " + club.DB.Prefix + @"ICA_TAX11_IA_K1 
				  where tia2_club =      @club");
			club.DB.Param(sel, "@club", club.ID);

			// Loads every member of the club up front, so each K-1 row can be matched in memory
			// instead of through a join.
			ArrayList members = club.loadAllMembers();

			ArrayList k1members = new ArrayList();

			using (IDataReader sdr = sel.ExecuteReader()) {
				// Each row does a linear scan of members, so the cost grows with K-1 rows times
				// members. A row whose member ID is not in the loaded list is skipped without
				// error, and duplicate K-1 rows for one member add that member twice.
				while (sdr.Read()) {
					int m = (int)sdr["tia2_member"];
					foreach (Member me in members) {
						if (me.ID == m) {
							k1members.Add(me);
							break;
						}
					}
				}
			}
			return k1members;
		}

		/// <summary>
		/// Computes the Wisconsin return and its K-1s from the given club details and per-member
		/// tables, then replaces what is stored for the club. The three Hashtable arguments are
		/// passed through unchanged to the computing overload.
		/// </summary>
		public void CalculateReportWI(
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
			string InterestUS,
			string InterestWI,
			string ContactName,
			string ContactPhone,
			string ContactFax,
			Hashtable ssnmembers,
			Hashtable partner_status,
			Hashtable partner_state) {

			// These initial objects are placeholders only. Out arguments must be assigned by the
			// overload, so the objects it produces replace them.
			ReportTaxPrinter2011.C1065WI i1065 = new ReportTaxPrinter2011.C1065WI();
			ArrayList k1s = new ArrayList();

			// The overload does the actual computation. Nothing is written to the database until
			// it returns, so an exception here leaves the stored return untouched.
			CalculateReportWI(
				ClubName,
				EIN,
				Street,
				City,
				State,
				Zip,
				ClubStartDate,
				PartnershipType,
				Amended,
				Final,
				InterestUS,
				InterestWI,
				ContactName,
				ContactPhone,
				ContactFax,
				ssnmembers,
				partner_status,
				partner_state,
				out i1065,
				out k1s);

			using (club.DB.BeginTran()) {
				// The old rows are deleted inside this transaction, so a failure in the inserts
				// leaves the club's stored return for this state in place.
				IDbCommand delk1s = club.DB.Cmd(@"delete from " + 
					club.DB.Prefix + @"ICA_TAX11_WI_K1
               where twi2_club =      @club");
				// The club's K-1 rows are removed before its return row, and the order is reversed
				// on insert. The return row is written first, then each K-1.
				club.DB.Param(delk1s, "@club", club.ID);
				delk1s.ExecuteNonQuery();

				IDbCommand del = club.DB.Cmd(@"delete from " + 
					club.DB.Prefix + @"ICA_TAX11_WI_1065
               where twi1_club =      @club");
				club.DB.Param(del, "@club", club.ID);
				del.ExecuteNonQuery();

				// The insert helpers run their commands inside the transaction opened above.
				Insert1065_WI(i1065);

				foreach (ReportTaxPrinter2011.CK1_WI k1 in k1s) {
					InsertK1_WI(k1);
				}

				// Only this commit makes the deletes and inserts permanent. If any step throws,
				// disposing the transaction without a commit discards the whole batch.
				club.DB.CommitTran();
			}
		}
	}
}
