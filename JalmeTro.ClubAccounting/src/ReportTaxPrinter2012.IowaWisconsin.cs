/*
 * Loads and stores a club's Iowa partnership return and per-member K-1 figures, and rebuilds its
 * Wisconsin return data. Every query is limited to the current club's ID, and every table name is
 * prefixed with club.DB.Prefix. The Iowa reads fill a new record from the first matching row, or
 * return it with default values when no row matches, and AlreadyGenerated_IA runs the same
 * return-table query only to test whether a row exists. The Iowa inserts each write one row from
 * the same fields the reads fill. The Wisconsin rebuild computes its records through an overload,
 * then deletes and reinserts them in one transaction.
 */
namespace JalmeTro.ClubAccounting
{
	using System;
	using System.Data;
	using System.Collections;
	using JalmeTro.Util;
	using JalmeTro.Data;

	/// <summary>
	/// Contains methods used for printing various IRS Tax Related Forms.
	/// </summary>
	public partial class ReportTaxPrinter2012 : Report
	{
		#region IA Report Print Methods

		/// <summary>
		/// Reads this club's K-1 row for one member. If no row matches, the record comes back with
		/// its constructor defaults, and if several match, only the first one read is used. Every
		/// column must be non-null and of exactly the type it is cast to, because a DBNull or a
		/// column of another type makes the cast throw InvalidCastException.
		/// </summary>
		public C1065record_IA get1065record_IA( int MemberID )
		{
			// The query selects all columns, so fields are read by column name and the order of
			// the columns does not matter.
			IDbCommand cmd = club.DB.Cmd(
				"select " +
				"*" +
				" from " +
				club.DB.Prefix + "ICA_TAX12_IA_K1 " +
				" where tia2_club = @club and tia2_member = @member");
			club.DB.Param(cmd, "@club", this.club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			C1065record_IA myRec = new C1065record_IA();

			// The using block disposes the reader on every path, including an exception thrown by
			// one of the casts below.
			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					myRec.name = (string)reader["tia2_name"];
					myRec.address = (string)reader["tia2_address"];
					myRec.address2 = (string)reader["tia2_address2"];
					myRec.ssn = (string)reader["tia2_ssn"];
					// The boxed value must be unboxed to decimal before it is converted to double,
					// because casting a boxed decimal straight to double throws. A stored
					// 12.500000 becomes the double 12.5.
					myRec.percent = (double)((decimal)reader["tia2_percent"]);
					myRec.resident = (bool)reader["tia2_resident"];
					myRec.col5 = (double)((decimal)reader["tia2_col5"]);
					myRec.col6 = (double)((decimal)reader["tia2_col6"]);
					myRec.col7 = (double)((decimal)reader["tia2_col7"]);
					myRec.line5 = (double)((decimal)reader["tia2_line5"]);
					myRec.line6 = (double)((decimal)reader["tia2_line6"]);
					myRec.line8 = (double)((decimal)reader["tia2_line8"]);
					myRec.line9 = (double)((decimal)reader["tia2_line9"]);
					myRec.line10 = (double)((decimal)reader["tia2_line10"]);
					myRec.line11 = (double)((decimal)reader["tia2_line11"]);
					myRec.line13 = (double)((decimal)reader["tia2_line13"]);
					myRec.line17 = (double)((decimal)reader["tia2_line17"]);
					myRec.line18 = (double)((decimal)reader["tia2_line18"]);
					myRec.line19 = (double)((decimal)reader["tia2_line19"]);
				}
			}
			// The record is returned even when no row was found.
			return myRec;
		}

		/// <summary>
		/// Reads this club's Iowa return row with the same first-row-only rule as get1065record_IA.
		/// When no row matches, it returns a C1065IA with default field values.
		/// </summary>
		public C1065IA get1065_IA()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select " +
				"*" +
				" from " +
				club.DB.Prefix + "ICA_TAX12_IA_1065 " +
				" where tia1_club = 	@club");
			club.DB.Param(cmd, "@club", this.club.ID);
			C1065IA myIA = new C1065IA();

			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					// Integer columns must hold 32-bit int values for these unboxing casts to
					// succeed.
					myIA.residents = (int)reader["tia1_residents"];
					myIA.non_residents = (int)reader["tia1_non_residents"];
					myIA.partnership = (bool)reader["tia1_partnership"];
					myIA.llc = (bool)reader["tia1_llc"];
					myIA.club_name = (string)reader["tia1_club_name"];
					myIA.club_address = (string)reader["tia1_club_address"];
					myIA.club_city = (string)reader["tia1_club_city"];
					myIA.club_state = (string)reader["tia1_club_state"];
					myIA.club_zip = (string)reader["tia1_club_zip"];
					myIA.club_ein = (string)reader["tia1_club_ein"];
					// The start date is stored and read as text, not as a DateTime.
					myIA.date_started = (string)reader["tia1_date_started"];
					myIA.line1 = (double)((decimal)reader["tia1_line1"]);
					myIA.line2 = (double)((decimal)reader["tia1_line2"]);
					myIA.line4 = (double)((decimal)reader["tia1_line4"]);
					myIA.line5 = (double)((decimal)reader["tia1_line5"]);
					myIA.line7 = (double)((decimal)reader["tia1_line7"]);
					myIA.line8 = (double)((decimal)reader["tia1_line8"]);
					myIA.line9 = (double)((decimal)reader["tia1_line9"]);
					myIA.income_3y_ago = (double)((decimal)reader["tia1_income_3y_ago"]);
					myIA.income_2y_ago = (double)((decimal)reader["tia1_income_2y_ago"]);
					myIA.income_1y_ago = (double)((decimal)reader["tia1_income_1y_ago"]);
					myIA.col5_sum = (double)((decimal)reader["tia1_col5_sum"]);
					myIA.col6_sum = (double)((decimal)reader["tia1_col6_sum"]);
					myIA.col7_sum = (double)((decimal)reader["tia1_col7_sum"]);
					myIA.amended = (bool)reader["tia1_amended"];
					myIA.address_change = (bool)reader["tia1_address_change"];
					myIA.llp = (bool)reader["tia1_llp"];
					myIA.income_within_iowa = (bool)reader["tia1_income_within_iowa"];
					myIA.rent_within_iowa = (bool)reader["tia1_rent_within_iowa"];
					myIA.other_activity = (bool)reader["tia1_other_activity"];
					myIA.contact_person = (string)reader["tia1_contact_person"];
					myIA.contact_person_phone = (string)reader["tia1_contact_person_phone"];
					myIA.num_of_partners = (int)reader["tia1_num_of_partners"];
				}
			}
			return myIA;
		}

		/// <summary>
		/// Runs the same query as get1065_IA but only checks whether a row exists. It returns true
		/// as soon as one row is read, and false when the club has no Iowa return row.
		/// </summary>
		public bool AlreadyGenerated_IA()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select " +
				"*" +
				" from " +
				club.DB.Prefix + "ICA_TAX12_IA_1065 " +
				" where tia1_club = 	@club");
			club.DB.Param(cmd, "@club", this.club.ID);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					// Returning from inside the using block still disposes the reader.
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Inserts one K-1 row for this club and the member given in k1.memId. Nothing in this
		/// method removes an earlier row for the same club and member.
		/// </summary>
		private void InsertK1_IA(C1065record_IA k1)
		{
			int memID = k1.memId;

			// The column list and the values list must stay in the same order and have the same
			// count; each has 21 entries, ending with tia2_resident and @resident.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX12_IA_K1 (\r\n" +
					"\t   tia2_club     ,\r\n" +
					"\t   tia2_member   ,\r\n" +
					"\t   tia2_name     ,\r\n" +
					"\t   tia2_address  ,\r\n" +
					"\t   tia2_address2  ,\r\n" +
					"\t   tia2_ssn      ,\r\n" +
					"\t   tia2_percent  ,\r\n" +
					"\t   tia2_col5     ,\r\n" +
					"\t   tia2_col6     ,\r\n" +
					"\t   tia2_col7     ,\r\n" +
					"\t   tia2_line5    ,\r\n" +
					"\t   tia2_line6    ,\r\n" +
					"\t   tia2_line8    ,\r\n" +
					"\t   tia2_line9    ,\r\n" +
					"\t   tia2_line10   ,\r\n" +
					"\t   tia2_line11   ,\r\n" +
					"\t   tia2_line13   ,\r\n" +
					"\t   tia2_line17   ,\r\n" +
					"\t   tia2_line18   ,\r\n" +
					"\t   tia2_line19   ,\r\n" +
					"\t   tia2_resident )\r\n" +
					" values (\r\n" +
					"\t @club         ,\r\n" +
					"\t @member       ,\r\n" +
					"\t @name         ,\r\n" +
					"\t @address      ,\r\n" +
					"\t @address2      ,\r\n" +
					"\t @ssn          ,\r\n" +
					"\t @percent      ,\r\n" +
					"\t @col5         ,\r\n" +
					"\t @col6         ,\r\n" +
					"\t @col7         ,\r\n" +
					"\t @line5        ,\r\n" +
					"\t @line6        ,\r\n" +
					"\t @line8        ,\r\n" +
					"\t @line9        ,\r\n" +
					"\t @line10       ,\r\n" +
					"\t @line11       ,\r\n" +
					"\t @line13       ,\r\n" +
					"\t @line17       ,\r\n" +
					"\t @line18       ,\r\n" +
					"\t @line19       ,\r\n" +
					"\t @resident     ) ");


			// The club ID always comes from this report's club, never from the record.
			club.DB.Param(cmd, "@club", this.club.ID);
			club.DB.Param(cmd, "@member", memID);
			// Text fields are passed with StringFormat(100), and money and percent fields with
			// DecimalFormat(19,6).
			club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
			club.DB.Param(cmd, "@address ", new StringFormat(100), k1.address);
			club.DB.Param(cmd, "@address2 ", new StringFormat(100), k1.address2);
			club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
			// Converting a double to decimal throws OverflowException for NaN, infinities, or
			// values outside the decimal range, so every line value must be a finite number.
			club.DB.Param(cmd, "@percent ", new DecimalFormat(19,6), (decimal)k1.percent);
			club.DB.Param(cmd, "@col5    ", new DecimalFormat(19,6), (decimal)k1.col5);
			club.DB.Param(cmd, "@col6    ", new DecimalFormat(19,6), (decimal)k1.col6);
			club.DB.Param(cmd, "@col7    ", new DecimalFormat(19,6), (decimal)k1.col7);
			club.DB.Param(cmd, "@line5   ", new DecimalFormat(19,6), (decimal)k1.line5);
			club.DB.Param(cmd, "@line6   ", new DecimalFormat(19,6), (decimal)k1.line6);
			club.DB.Param(cmd, "@line8   ", new DecimalFormat(19,6), (decimal)k1.line8);
			club.DB.Param(cmd, "@line9   ", new DecimalFormat(19,6), (decimal)k1.line9);
			club.DB.Param(cmd, "@line10  ", new DecimalFormat(19,6), (decimal)k1.line10);
			club.DB.Param(cmd, "@line11  ", new DecimalFormat(19,6), (decimal)k1.line11);
			club.DB.Param(cmd, "@line13  ", new DecimalFormat(19,6), (decimal)k1.line13);
			club.DB.Param(cmd, "@line17  ", new DecimalFormat(19,6), (decimal)k1.line17);
			club.DB.Param(cmd, "@line18  ", new DecimalFormat(19,6), (decimal)k1.line18);
			club.DB.Param(cmd, "@line19  ", new DecimalFormat(19,6), (decimal)k1.line19);
			club.DB.Param(cmd, "@resident", k1.resident);

			// Nothing is read back for a K-1 row; only the return insert below reports an identity
			// value.
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts this club's Iowa return row and returns the identity value generated for it. It
		/// returns 0 if the identity query yields no row.
		/// </summary>
		private int Insert1065_IA(C1065IA i1065)
		{
			int partnershipID = 0;

			// This insert has 34 columns, and each must pair with the value at the same position
			// in the values list.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX12_IA_1065 (\r\n" +
				"      tia1_club           ,\r\n" +
				"      tia1_partnership    ,\r\n" +
				"      tia1_llc            ,\r\n" +
				"      tia1_club_name      ,\r\n" +
				"      tia1_club_address   ,\r\n" +
				"      tia1_club_city      ,\r\n" +
				"      tia1_club_state     ,\r\n" +
				"      tia1_club_zip       ,\r\n" +
				"      tia1_club_ein       ,\r\n" +
				"      tia1_date_started   ,\r\n" +
				"      tia1_residents      ,\r\n" +
				"      tia1_non_residents  ,\r\n" +
				"      tia1_line1          ,\r\n" +
				"      tia1_line2          ,\r\n" +
				"      tia1_line4          ,\r\n" +
				"      tia1_line5          ,\r\n" +
				"      tia1_line7          ,\r\n" +
				"      tia1_line8          ,\r\n" +
				"      tia1_line9          ,\r\n" +
				"      tia1_income_3y_ago  ,\r\n" +
				"      tia1_income_2y_ago  ,\r\n" +
				"      tia1_income_1y_ago  ,\r\n" +
				"      tia1_col5_sum       ,\r\n" +
				"      tia1_col6_sum       ,\r\n" +
				"      tia1_col7_sum       ,\r\n" +
				"      tia1_amended        ,\r\n" +
				"      tia1_address_change,\r\n" +
				"      tia1_num_of_partners       ,\r\n" +
				"      tia1_contact_person       ,\r\n" +
				"      tia1_contact_person_phone       ,\r\n" +
				"      tia1_llp       ,\r\n" +
				"      tia1_income_within_iowa       ,\r\n" +
				"      tia1_rent_within_iowa       ,\r\n" +
				"      tia1_other_activity       \r\n" +
				"      ) values (\r\n " +
				"      @club            ,\r\n" +
				"      @partnership     ,\r\n" +
				"      @llc             ,\r\n" +
				"      @club_name       ,\r\n" +
				"      @club_address    ,\r\n" +
				"      @club_city       ,\r\n" +
				"      @club_state      ,\r\n" +
				"      @club_zip        ,\r\n" +
				"      @club_ein        ,\r\n" +
				"      @date_started    ,\r\n" +
				"      @residents       ,\r\n" +
				"      @non_residents   ,\r\n" +
				"      @line1           ,\r\n" +
				"      @line2           ,\r\n" +
				"      @line4           ,\r\n" +
				"      @line5           ,\r\n" +
				"      @line7           ,\r\n" +
				"      @line8           ,\r\n" +
				"      @line9           ,\r\n" +
				"      @income_3y_ago   ,\r\n" +
				"      @income_2y_ago   ,\r\n" +
				"      @income_1y_ago   ,\r\n" +
				"      @col5_sum        ,\r\n" +
				"      @col6_sum        ,\r\n" +
				"      @col7_sum        ,\r\n" +
				"      @amended        ,\r\n" +
				"      @address_change        ,\r\n" +
				"      @num_of_partners        ,\r\n" +
				"      @contact_person        ,\r\n" +
				"      @contact_person_phone        ,\r\n" +
				"      @llp        ,\r\n" +
				"      @income_within_iowa        ,\r\n" +
				"      @rent_within_iowa        ,\r\n" +
				"      @other_activity        )");

			club.DB.Param(cmd, "@club", this.club.ID);
			club.DB.Param(cmd, "@partnership", i1065.partnership);
			club.DB.Param(cmd, "@llc", i1065.llc);
			club.DB.Param(cmd, "@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd, "@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd, "@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd, "@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(cmd, "@club_ein", new StringFormat(100), i1065.club_ein);
			club.DB.Param(cmd, "@date_started", new StringFormat(100), i1065.date_started);
			club.DB.Param(cmd, "@residents", i1065.residents);
			club.DB.Param(cmd, "@non_residents", i1065.non_residents);
			club.DB.Param(cmd, "@line1", new DecimalFormat(19,6), (decimal)i1065.line1);
			club.DB.Param(cmd, "@line2", new DecimalFormat(19,6), (decimal)i1065.line2);
			club.DB.Param(cmd, "@line4", new DecimalFormat(19,6), (decimal)i1065.line4);
			club.DB.Param(cmd, "@line5", new DecimalFormat(19,6), (decimal)i1065.line5);
			club.DB.Param(cmd, "@line7", new DecimalFormat(19,6), (decimal)i1065.line7);
			club.DB.Param(cmd, "@line8", new DecimalFormat(19,6), (decimal)i1065.line8);
			club.DB.Param(cmd, "@line9", new DecimalFormat(19,6), (decimal)i1065.line9);
			club.DB.Param(cmd, "@income_3y_ago", new DecimalFormat(19,6), (decimal)i1065.income_3y_ago);
			club.DB.Param(cmd, "@income_2y_ago", new DecimalFormat(19,6), (decimal)i1065.income_2y_ago);
			club.DB.Param(cmd, "@income_1y_ago", new DecimalFormat(19,6), (decimal)i1065.income_1y_ago);
			club.DB.Param(cmd, "@col5_sum", new DecimalFormat(19,6), (decimal)i1065.col5_sum);
			club.DB.Param(cmd, "@col6_sum", new DecimalFormat(19,6), (decimal)i1065.col6_sum);
			club.DB.Param(cmd, "@col7_sum", new DecimalFormat(19,6), (decimal)i1065.col7_sum);
			club.DB.Param(cmd, "@amended", i1065.amended);
			club.DB.Param(cmd, "@address_change", i1065.address_change);
			club.DB.Param(cmd, "@num_of_partners", i1065.num_of_partners);
			club.DB.Param(cmd, "@contact_person", new StringFormat(100), i1065.contact_person);
			club.DB.Param(cmd, "@contact_person_phone", new StringFormat(100), i1065.contact_person_phone);
			club.DB.Param(cmd, "@llp", i1065.llp);
			club.DB.Param(cmd, "@income_within_iowa", i1065.income_within_iowa);
			club.DB.Param(cmd, "@rent_within_iowa", i1065.rent_within_iowa);
			club.DB.Param(cmd, "@other_activity", i1065.other_activity);

			// The insert must run before the identity query, which reads the value generated by
			// the most recent insert.
			cmd.ExecuteNonQuery();

			// @@IDENTITY is read with a separate command right after the insert. The value comes
			// back as a numeric object, so it is converted through its string form before parsing.
			using (IDataReader reader2 = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) 
			{
				if (reader2.Read()) 
				{
					// int.Parse throws if the value is DBNull, because its string form is empty,
					// or if the value does not fit in an int.
					partnershipID = int.Parse(reader2[0].ToString());
				}
			}
			return partnershipID;
		}

		/// <summary>
		/// Returns the Member objects for every K-1 row of this club, in the order the reader
		/// returns the rows. A row whose member ID matches no loaded member is skipped. A member
		/// with two K-1 rows appears twice.
		/// </summary>
		public ArrayList MembersWithK1s_IA()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select tia2_member " +
				"   from " + club.DB.Prefix + "ICA_TAX12_IA_K1 " +
				"   where tia2_club = 	@club");
			club.DB.Param(cmd, "@club", this.club.ID);

			// All members are loaded once before the rows are read, so each row costs a linear
			// scan of this list rather than a database query. For example, 40 K-1 rows and 200
			// members need at most 8000 ID comparisons.
			ArrayList members = this.club.loadAllMembers();

			ArrayList myList = new ArrayList();

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					// tia2_member must hold a non-null int for this cast to succeed.
					int tia2_member = (int)reader["tia2_member"];
					foreach (Member mem in members)
					{
						if (mem.ID == tia2_member)
						{
							myList.Add(mem);
							// The loop stops at the first member with a matching ID, so at most
							// one Member is added per row.
							break;
						}
					}
				}
			}
			return myList;
		}


		/// <summary>
		/// Rebuilds this club's WI return and member records from the given input. The new ones are
		/// computed first by the overload with out parameters, and then the old WI rows are deleted
		/// and everything is inserted.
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
			Hashtable partner_state
			)
		{
			// These values are overwritten, because the out parameters must be assigned by the
			// overload before it returns.
			C1065WI i1065 = new C1065WI();

			ArrayList k1s = new ArrayList();

			//now we calculate the report based upon the users input and the chosen variables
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

			// Both deletes run inside this transaction, so a failure while inserting the new
			// return or member records leaves the club's old WI data in place. The return row is
			// inserted before any member row.
			using(club.DB.BeginTran())
			{
				//we need to delete the old reports before we insert new ones
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX12_WI_K1 " +
					"			 where twi2_club = 	@club");
				// The member rows are deleted before the return row, and both deletes are limited
				// to this club.
				club.DB.Param(cmd, "@club", this.club.ID);
				cmd.ExecuteNonQuery();

				// The same command variable is reused for the second delete, with its own @club
				// parameter.
				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX12_WI_1065 " +
					"			 where twi1_club = 	@club");
				club.DB.Param(cmd, "@club", this.club.ID);
				cmd.ExecuteNonQuery();

				// Any exception thrown by the inserts skips CommitTran below.
				Insert1065_WI(i1065);
				// Each CK1_WI record in the computed list is inserted in list order.
				foreach(CK1_WI k1 in k1s)
				{
					InsertK1_WI(k1);
				}
				// CommitTran runs only after every delete and insert above has completed without
				// an exception.
				club.DB.CommitTran();
			}
		}
		#endregion


	}
}
