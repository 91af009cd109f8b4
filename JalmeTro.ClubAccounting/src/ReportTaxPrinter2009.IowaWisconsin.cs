/*
 * Stores and reads a club's IA partnership return and its per-member K-1 rows, and rebuilds the
 * club's WI return. Every query filters on club.ID, so the same tables hold the figures of every
 * club. Amounts are decimal columns in the database but double fields on the record classes, so
 * reads unbox to decimal and then convert, and writes convert back to decimal before binding. The
 * WI rebuild computes all figures first and only then replaces the stored rows inside one
 * transaction.
 */
using System;
using System.Data;
using System.Collections;

using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009 : Report
	{

		/// <summary>
		/// Loads the stored IA K-1 figures for one member of this club. Only the first row the
		/// reader returns is used. When no row matches, the caller gets a new record with its
		/// fields as the constructor left them, so the numbers alone can't tell an empty result
		/// from a stored row.
		/// </summary>
		public C1065record_IA get1065record_IA(int MemberID)
		{
			IDbCommand selk1 = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX09_IA_K1 " +
				"  where tia2_club = @club and tia2_member = @member");
			club.DB.Param(selk1, "@club", club.ID);
			club.DB.Param(selk1, "@member", MemberID);

			C1065record_IA k1 = new C1065record_IA();
			using (IDataReader r1 = selk1.ExecuteReader())
			{
				if (r1.Read())
				{
					k1.name = (string)r1["tia2_name"];
					k1.address = (string)r1["tia2_address"];
					k1.ssn = (string)r1["tia2_ssn"];
					// The boxed value must be unboxed as decimal before converting. Casting the
					// object straight to double throws InvalidCastException, because unboxing
					// needs the exact stored type. A database NULL in any column read here fails
					// its cast as well, including the string and bool columns above.
					k1.percent = (double)(decimal)r1["tia2_percent"];
					k1.resident = (bool)r1["tia2_resident"];

					k1.col5 = (double)(decimal)r1["tia2_col5"];
					k1.col6 = (double)(decimal)r1["tia2_col6"];
					k1.col7 = (double)(decimal)r1["tia2_col7"];

					k1.line5 = (double)(decimal)r1["tia2_line5"];
					k1.line6 = (double)(decimal)r1["tia2_line6"];
					k1.line8 = (double)(decimal)r1["tia2_line8"];
					k1.line9 = (double)(decimal)r1["tia2_line9"];
					k1.line10 = (double)(decimal)r1["tia2_line10"];
					k1.line11 = (double)(decimal)r1["tia2_line11"];
					k1.line13 = (double)(decimal)r1["tia2_line13"];
					k1.line17 = (double)(decimal)r1["tia2_line17"];
					k1.line18 = (double)(decimal)r1["tia2_line18"];
					k1.line19 = (double)(decimal)r1["tia2_line19"];
				}
			}
			return k1;
		}

		/// <summary>
		/// Loads this club's IA return row. It follows get1065record_IA: only the first row is
		/// used, an empty record comes back when none matches, and amounts go through the same
		/// decimal-to-double conversion.
		/// </summary>
		public C1065IA get1065_IA()
		{
			IDbCommand selk1 = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX09_IA_1065 " +
				"  where tia1_club =      @club");
			club.DB.Param(selk1, "@club", club.ID);

			C1065IA k1 = new C1065IA();
			using (IDataReader r1 = selk1.ExecuteReader())
			{
				if (r1.Read())
				{
					// The int and bool columns are unboxed directly, so the provider must return
					// exactly those CLR types for them.
					k1.residents = (int)r1["tia1_residents"];
					k1.non_residents = (int)r1["tia1_non_residents"];
					k1.partnership = (bool)r1["tia1_partnership"];
					k1.llc = (bool)r1["tia1_llc"];
					k1.club_name = (string)r1["tia1_club_name"];
					k1.club_address = (string)r1["tia1_club_address"];
					k1.club_city = (string)r1["tia1_club_city"];
					k1.club_state = (string)r1["tia1_club_state"];
					k1.club_zip = (string)r1["tia1_club_zip"];
					k1.club_ein = (string)r1["tia1_club_ein"];
					k1.date_started = (string)r1["tia1_date_started"];

					k1.line1 = (double)(decimal)r1["tia1_line1"];
					k1.line2 = (double)(decimal)r1["tia1_line2"];
					k1.line4 = (double)(decimal)r1["tia1_line4"];
					k1.line5 = (double)(decimal)r1["tia1_line5"];
					k1.line7 = (double)(decimal)r1["tia1_line7"];
					k1.line8 = (double)(decimal)r1["tia1_line8"];
					k1.line9 = (double)(decimal)r1["tia1_line9"];
					k1.income_3y_ago = (double)(decimal)r1["tia1_income_3y_ago"];
					k1.income_2y_ago = (double)(decimal)r1["tia1_income_2y_ago"];
					k1.income_1y_ago = (double)(decimal)r1["tia1_income_1y_ago"];
					k1.col5_sum = (double)(decimal)r1["tia1_col5_sum"];
					k1.col6_sum = (double)(decimal)r1["tia1_col6_sum"];
					k1.col7_sum = (double)(decimal)r1["tia1_col7_sum"];
				}
			}
			return k1;
		}

		/// <summary>
		/// Runs the same query as get1065_IA but only checks whether a row exists. Callers can use
		/// it to tell a stored return from the empty record the loader returns when nothing is
		/// found.
		/// </summary>
		public bool AlreadyGenerated_IA()
		{
			IDbCommand selk1 = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX09_IA_1065 " +
				"  where tia1_club =      @club");
			club.DB.Param(selk1, "@club", club.ID);

			using (IDataReader r1 = selk1.ExecuteReader())
			{
				if (r1.Read())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Writes one K-1 row for this club. The member key comes from k1.memId, not from a
		/// separate argument. No existing row is removed first, so clearing older rows is left to
		/// the caller.
		/// </summary>
		private void InsertK1_IA(C1065record_IA k1)
		{
			int memID = k1.memId;
			IDbCommand insert = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX09_IA_K1 (" +
				"    tia2_club     " +
				", \ttia2_member   " + 
				",    tia2_name     " +
				",    tia2_address  " +
				",    tia2_ssn      " +
				",    tia2_percent  " +
				",    tia2_col5     " +
				",    tia2_col6     " +
				",    tia2_col7     " +
				",    tia2_line5    " +
				",    tia2_line6    " +
				",    tia2_line8    " +
				",    tia2_line9    " +
				",    tia2_line10   " +
				",    tia2_line11   " +
				",    tia2_line13   " +
				",    tia2_line17   " +
				",    tia2_line18   " +
				",    tia2_line19   " +
				",    tia2_resident )" +
				"  values ( " +
				"  @club         " +
				", \t@member       " +
				",    @name         " +
				",    @address      " +
				",    @ssn          " +
				",    @percent      " +
				",    @col5         " +
				",    @col6         " +
				",    @col7         " +
				",    @line5        " +
				",    @line6        " +
				",    @line8        " +
				",    @line9        " +
				",    @line10       " +
				",    @line11       " +
				",    @line13       " +
				",    @line17       " +
				",    @line18       " +
				",    @line19       " +
				",    @resident     ) ");

			club.DB.Param(insert, "@club", club.ID);
			club.DB.Param(insert, "@member", memID);

			// Strings are bound with StringFormat(100) and amounts with DecimalFormat(19, 6),
			// matched by name to the placeholders in the SQL text above. A column added to the
			// insert needs both a placeholder and a Param call.
			club.DB.Param(insert, "@name    ", new StringFormat(100), k1.name);
			club.DB.Param(insert, "@address ", new StringFormat(100), k1.address);
			club.DB.Param(insert, "@ssn     ", new StringFormat(100), k1.ssn);
			// The explicit double-to-decimal conversion throws OverflowException for NaN, infinity
			// or a magnitude beyond decimal's range. That exception stops the method before the
			// insert runs.
			club.DB.Param(insert, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);
			club.DB.Param(insert, "@col5    ", new DecimalFormat(19, 6), (decimal)k1.col5);
			club.DB.Param(insert, "@col6    ", new DecimalFormat(19, 6), (decimal)k1.col6);
			club.DB.Param(insert, "@col7    ", new DecimalFormat(19, 6), (decimal)k1.col7);
			club.DB.Param(insert, "@line5   ", new DecimalFormat(19, 6), (decimal)k1.line5);
			club.DB.Param(insert, "@line6   ", new DecimalFormat(19, 6), (decimal)k1.line6);
			club.DB.Param(insert, "@line8   ", new DecimalFormat(19, 6), (decimal)k1.line8);
			club.DB.Param(insert, "@line9   ", new DecimalFormat(19, 6), (decimal)k1.line9);
			club.DB.Param(insert, "@line10  ", new DecimalFormat(19, 6), (decimal)k1.line10);
			club.DB.Param(insert, "@line11  ", new DecimalFormat(19, 6), (decimal)k1.line11);
			club.DB.Param(insert, "@line13  ", new DecimalFormat(19, 6), (decimal)k1.line13);
			club.DB.Param(insert, "@line17  ", new DecimalFormat(19, 6), (decimal)k1.line17);
			club.DB.Param(insert, "@line18  ", new DecimalFormat(19, 6), (decimal)k1.line18);
			club.DB.Param(insert, "@line19  ", new DecimalFormat(19, 6), (decimal)k1.line19);

			club.DB.Param(insert, "@resident", k1.resident);

			insert.ExecuteNonQuery();
		}

		/// <summary>
		/// Writes this club's IA return row and returns the identity value the database generated
		/// for it. It returns 0 if the follow-up query yields no row.
		/// </summary>
		private int Insert1065_IA(C1065IA i1065)
		{
			int id = 0;
			IDbCommand insert = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX09_IA_1065 (" +
				"       tia1_club           " +
				",       tia1_partnership    " +
				",       tia1_llc            " +
				",       tia1_club_name      " +
				",       tia1_club_address   " +
				",       tia1_club_city      " +
				",       tia1_club_state     " +
				",       tia1_club_zip       " +
				",       tia1_club_ein       " +
				",       tia1_date_started   " +
				",       tia1_residents      " +
				",       tia1_non_residents  " +
				",       tia1_line1          " +
				",       tia1_line2          " +
				",       tia1_line4          " +
				",       tia1_line5          " +
				",       tia1_line7          " +
				",       tia1_line8          " +
				",       tia1_line9          " +
				",       tia1_income_3y_ago  " +
				",       tia1_income_2y_ago  " +
				",       tia1_income_1y_ago  " +
				",       tia1_col5_sum       " +
				",       tia1_col6_sum       " +
				",       tia1_col7_sum       " +
				") values (" +
				"      @club            " +
				",       @partnership     " +
				",       @llc             " +
				",       @club_name       " +
				",       @club_address    " +
				",       @club_city       " +
				",       @club_state      " +
				",       @club_zip        " +
				",       @club_ein        " +
				",       @date_started    " +
				",       @residents       " +
				",       @non_residents   " +
				",       @line1           " +
				",       @line2           " +
				",       @line4           " +
				",       @line5           " +
				",       @line7           " +
				",       @line8           " +
				",       @line9           " +
				",       @income_3y_ago   " +
				",       @income_2y_ago   " +
				",       @income_1y_ago   " +
				",       @col5_sum        " +
				",       @col6_sum        " +
				",       @col7_sum        " +
				")");

			club.DB.Param(insert, "@club", club.ID);
			club.DB.Param(insert, "@partnership", i1065.partnership);
			club.DB.Param(insert, "@llc", i1065.llc);
			club.DB.Param(insert, "@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(insert, "@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(insert, "@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(insert, "@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(insert, "@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(insert, "@club_ein", new StringFormat(100), i1065.club_ein);
			club.DB.Param(insert, "@date_started", new StringFormat(100), i1065.date_started);
			club.DB.Param(insert, "@residents", i1065.residents);
			club.DB.Param(insert, "@non_residents", i1065.non_residents);

			// Every amount goes through the same double-to-decimal conversion as in InsertK1_IA.
			// Any out-of-range value therefore throws before ExecuteNonQuery is reached.
			club.DB.Param(insert, "@line1", new DecimalFormat(19, 6), (decimal)i1065.line1);
			club.DB.Param(insert, "@line2", new DecimalFormat(19, 6), (decimal)i1065.line2);
			club.DB.Param(insert, "@line4", new DecimalFormat(19, 6), (decimal)i1065.line4);
			club.DB.Param(insert, "@line5", new DecimalFormat(19, 6), (decimal)i1065.line5);
			club.DB.Param(insert, "@line7", new DecimalFormat(19, 6), (decimal)i1065.line7);
			club.DB.Param(insert, "@line8", new DecimalFormat(19, 6), (decimal)i1065.line8);
			club.DB.Param(insert, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
			club.DB.Param(insert, "@income_3y_ago", new DecimalFormat(19, 6), (decimal)i1065.income_3y_ago);
			club.DB.Param(insert, "@income_2y_ago", new DecimalFormat(19, 6), (decimal)i1065.income_2y_ago);
			club.DB.Param(insert, "@income_1y_ago", new DecimalFormat(19, 6), (decimal)i1065.income_1y_ago);
			club.DB.Param(insert, "@col5_sum", new DecimalFormat(19, 6), (decimal)i1065.col5_sum);
			club.DB.Param(insert, "@col6_sum", new DecimalFormat(19, 6), (decimal)i1065.col6_sum);
			club.DB.Param(insert, "@col7_sum", new DecimalFormat(19, 6), (decimal)i1065.col7_sum);

			insert.ExecuteNonQuery();

			// @@IDENTITY is read with a separate command right after the insert. It gives the last
			// identity value created in the session, so another identity-generating insert in
			// between, including one made by a trigger, would change the number returned.
			using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
				if (r.Read()) id = int.Parse(r[0].ToString());

			return id;
		}

		/// <summary>
		/// Returns the Member objects for the K-1 rows stored for this club, in the order the
		/// reader yields the rows.
		/// </summary>
		public ArrayList MembersWithK1s_IA()
		{
			IDbCommand selk1 = club.DB.Cmd(	   
				"select tia2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX09_IA_K1 " +
				"  where tia2_club =      @club");
			club.DB.Param(selk1, "@club", club.ID);

			// All members are loaded once and then scanned linearly for each K-1 row, stopping at
			// the first ID match. A K-1 member ID with no loaded member is skipped, and an ID that
			// appears in two rows adds that member twice.
			ArrayList allMems = club.loadAllMembers();
			ArrayList mems = new ArrayList();
			using (IDataReader r1 = selk1.ExecuteReader())
			{
				while (r1.Read())
				{
					int id = (int)r1["tia2_member"];
					foreach (Member mem in allMems)
						if (mem.ID == id) { mems.Add(mem); break; }
				}
			}
			return mems;
		}

		/// <summary>
		/// Replaces this club's Wisconsin return. The figures are recalculated through the
		/// overload with out parameters, and then the existing rows are removed and the new rows
		/// written in one transaction.
		/// </summary>
		public void CalculateReportWI ( 
			string ClubName,
			string EIN, 
			string Street,
			string City, 
			string State, 
			string Zip,
			DateTime ClubStartDate, 
			int PartnershipType, 
			Boolean Amended,
			Boolean Final,
			String InterestUS,
			String InterestWI,
			string ContactName,
			string ContactPhone,
			string ContactFax,
			Hashtable ssnmembers,
			Hashtable partner_status,
			Hashtable partner_state )
		{
			// These initial objects are replaced by the out arguments below, since the called
			// overload must assign both before it returns.
			C1065WI i1065 = new C1065WI();
			ArrayList k1s = new ArrayList();



			// All figures are computed before the transaction opens. An exception in the
			// calculation therefore leaves the stored WI rows untouched.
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



			// write to database
			IDisposable t = club.DB.BeginTran();
			try 
			{
				// delete prior rows
				IDbCommand delk = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX09_WI_K1 " +
					"              where twi2_club =      @club");
				// Both deletes touch only this club's rows, so other clubs' WI returns stay in the
				// tables. The K-1 rows are removed before the return row.
				club.DB.Param(delk, "@club", club.ID);
				delk.ExecuteNonQuery();

				delk = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX09_WI_1065 " +
					"            where twi1_club =      @club");
				club.DB.Param(delk, "@club", club.ID);
				delk.ExecuteNonQuery();

				// The new return row is written first, then one K-1 row for each entry in k1s.
				// Each entry is cast to CK1_WI, so an object of another type in the list throws
				// InvalidCastException inside the transaction.
				Insert1065_WI(i1065);

				foreach (CK1_WI k1 in k1s)
					InsertK1_WI(k1);

				// Committing is the last step of the try block. If a delete or insert throws, the
				// commit is skipped and only the Dispose below runs.
				club.DB.CommitTran();
			}
			finally
			{
				// The handle is disposed on both the success and the failure path. The null check
				// covers BeginTran returning no handle.
				if (t != null) t.Dispose();
			}
		}

	}
}
