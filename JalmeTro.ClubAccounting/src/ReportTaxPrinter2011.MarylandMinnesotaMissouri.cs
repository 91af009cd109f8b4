/*
 * Computes and stores the 2011 Maryland, Minnesota and Missouri partnership-return data for the
 * current club, as part of a partial report class. For MN and MO, the overload with out parameters
 * calls Load, fills a return object, and builds one schedule object for each qualifying member. A
 * member qualifies through unit shares computed over this.Members, or through allocations. The
 * overload without out parameters runs that calculation, then deletes the club's earlier rows and
 * inserts the new return and schedules inside one transaction. Reader methods rebuild objects from
 * stored rows keyed by club.ID and member id. MembersWithK1s_* turn stored member ids into Member
 * objects.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
		#region MD method(s)

		/// <summary>
		/// Writes one 510 row for the current club from i510. It then asks the database for the
		/// identity it generated and returns it, or 0 when that query yields no row.
		/// </summary>
		private int Insert510_MD(C510MD i510)
		{
			int result = 0;
			
			IDbCommand dbCmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX11_MD_510 (" + 
				"       tmd1_club           , " + 
				"       tmd1_c1_1           , " + 
				"       tmd1_c1_2           , " + 
				"       tmd1_c2_1           , " + 
				"       tmd1_c2_2           , " + 
				"       tmd1_c2_3           , " + 
				"       tmd1_c2_4           , " + 
				"       tmd1_chb_adj        , " + 
				"       tmd1_chb_passthrough, " + 
				"       tmd1_club_name      , " + 
				"       tmd1_club_address   , " + 
				"       tmd1_club_city      , " + 
				"       tmd1_club_state     , " + 
				"       tmd1_club_zip       , " + 
				"       tmd1_club_ein       , " + 
				"       tmd1_date_started   , " + 
				"       tmd1_phone          , " + 
				"       tmd1_years          , " + 
				"       tmd1_residents      , " + 
				"       tmd1_non_residents  , " + 
				"       tmd1_line2          , " + 
				"       tmd1_line4          , " + 
				"       tmd1_tf_interest    , " + 
				"       tmd1_gov_interest   " + 
				") values (" + 						
				"      @club            , " +				 
				"      @c1_1            , " +
				"      @c1_2            , " +
				"      @c2_1            , " +
				"      @c2_2            , " +
				"      @c2_3            , " +
				"      @c2_4            , " +
				"      @chb_adj         , " +
				"      @chb_passthrough , " +
				"      @club_name       , " +
				"      @club_address    , " +
				"      @club_city       , " +
				"      @club_state      , " +
				"      @club_zip        , " +
				"      @club_ein        , " +
				"      @date_started    , " +
				"      @phone           , " +
				"      @years           , " +
				"      @residents       , " +
				"      @non_residents   , " +
				"      @line2           , " +
				"      @line4           , " +
				"      @tf_interest     , " +
				"      @gov_interest     " +
				")");
						

			// The club key comes from club.ID, not from i510, so the row always belongs to the
			// club this report was built for.
			club.DB.Param(dbCmd, "@club", club.ID);
			
			// These flag and count fields are bound without a format object, unlike the text
			// fields (StringFormat(100)) and amount fields (DecimalFormat(19, 6)) below.
			club.DB.Param(dbCmd, "@c1_1", i510.c1_1);
			club.DB.Param(dbCmd, "@c1_2", i510.c1_2);
			club.DB.Param(dbCmd, "@c2_1", i510.c2_1);
			club.DB.Param(dbCmd, "@c2_2", i510.c2_2);
			club.DB.Param(dbCmd, "@c2_3", i510.c2_3);
			club.DB.Param(dbCmd, "@c2_4", i510.c2_4);
			club.DB.Param(dbCmd, "@chb_adj", i510.chb_adj);
			club.DB.Param(dbCmd, "@chb_passthrough", i510.chb_passthrough);
			
			club.DB.Param(dbCmd, "@club_name", new StringFormat(100), i510.club_name);
			club.DB.Param(dbCmd, "@club_address", new StringFormat(100), i510.club_address);
			club.DB.Param(dbCmd, "@club_city", new StringFormat(100), i510.club_city);
			club.DB.Param(dbCmd, "@club_state", new StringFormat(100), i510.club_state);
			club.DB.Param(dbCmd, "@club_zip", new StringFormat(100), i510.club_zip);
			club.DB.Param(dbCmd, "@club_ein", new StringFormat(100), i510.club_ein);
			club.DB.Param(dbCmd, "@date_started", new StringFormat(100), i510.date_started);
			club.DB.Param(dbCmd, "@phone", new StringFormat(100), i510.phone);
			club.DB.Param(dbCmd, "@years", new StringFormat(100), i510.years);

			club.DB.Param(dbCmd, "@residents", i510.residents);
			club.DB.Param(dbCmd, "@non_residents", i510.non_residents);
			
			// Casting a double to decimal throws OverflowException for NaN, infinity or values
			// outside decimal's range, so a bad amount fails here before any SQL runs.
			club.DB.Param(dbCmd, "@line2", new DecimalFormat(19, 6), (decimal)i510.line2);
			club.DB.Param(dbCmd, "@line4", new DecimalFormat(19, 6), (decimal)i510.line4);
			club.DB.Param(dbCmd, "@tf_interest", new DecimalFormat(19, 6), (decimal)i510.tf_interest);
			club.DB.Param(dbCmd, "@gov_interest", new DecimalFormat(19, 6), (decimal)i510.gov_interest);
	
			// The insert must run before the identity query below, which reads the value this
			// statement generated.
			dbCmd.ExecuteNonQuery();

			// In SQL Server, @@IDENTITY is the last identity generated on the current connection.
			// The result is only this insert's id if club.DB runs both commands on the same
			// connection.
			using (IDataReader dbRead = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				// The value is parsed through its text form, so a numeric(38,0) identity such as
				// 42 becomes "42" and then 42. A NULL would become an empty string, which
				// int.Parse rejects with FormatException.
				if (dbRead.Read())
					result = int.Parse(dbRead[0].ToString());
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns the Member objects whose ids appear in the club's MD schedule rows, in reader
		/// order. Stored ids with no matching member are skipped, and a duplicated id yields the
		/// member twice.
		/// </summary>
		public ArrayList MembersWithK1s_MD()
		{
			IDbCommand dbCmd = club.DB.Cmd(
				"select tmd2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX11_MD_K1 " + 
				"  where tmd2_club =      @club");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			
			// All members are loaded once, before the reader opens, so each row is matched with an
			// in-memory linear scan instead of a query per row.
			ArrayList members = club.loadAllMembers();
			ArrayList result = new ArrayList();

			using (IDataReader dbRead = dbCmd.ExecuteReader())
			{
				while (dbRead.Read())
				{
					// The direct unboxing cast needs the column to come back as a 32-bit int. A
					// NULL or a different numeric type throws InvalidCastException.
					int memid = (int)dbRead["tmd2_member"];
					foreach (Member member in members)
					{
						if (member.ID == memid)
						{
							result.Add(member);
							// Stops at the first member with this id, so at most one object is
							// added per stored row.
							break;
						}
					}
				}
			}
			
			return result;
		}
		#endregion
		#region MN method(s)
				#region MN public method(s)
		/// <summary>
		/// Runs the MN calculation, then replaces the club's stored M3 return and its schedules
		/// with the freshly computed ones.
		/// </summary>
		public void CalculateReportMN(string ClubName, string EIN, string Street, string City, string State, string Zip,
			DateTime FoundingDate, string OldAddress, string MinnID, bool Amended, bool Final, bool LLC,
			string TFInterest, string GovInterest, System.Collections.Hashtable ssnmembers)
		{
			CM3MN iM3 = new CM3MN();
			ArrayList K1s = new ArrayList();

			// The calculation runs before the transaction opens. An exception here leaves the
			// stored MN data untouched.
			CalculateReportMN(ClubName, EIN, Street, City, State, Zip, 
				FoundingDate, OldAddress, MinnID, Amended, Final, LLC, 
				TFInterest, GovInterest, ssnmembers, 
				out iM3, out K1s);

			using (club.DB.BeginTran())
			{
				// Old schedules and the return are deleted inside the transaction. If a later insert
				// fails, the club keeps the previous run's MN data.
				IDbCommand dbCmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX11_MN_K1 " + 
					"where tmn2_club = @club");

				club.DB.Param(dbCmd, "@club", club.ID);
				dbCmd.ExecuteNonQuery();

				dbCmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX11_MN_M3 " + 
					"where tmn1_club = @club");

				club.DB.Param(dbCmd, "@club", club.ID);
				dbCmd.ExecuteNonQuery();

				// The return is written before the schedules; the identity returned by InsertM3_MN
				// is not used here.
				InsertM3_MN(iM3);

				// Writes one schedule row per member selected by the calculation. Each element
				// must be a CKPI_MN, or the foreach cast throws.
				foreach (CKPI_MN k1 in K1s)
					InsertK1_MN(k1);
				
				// Commit is reached only after every delete and insert above has succeeded.
				club.DB.CommitTran();
			}
		}
		
		/// <summary>
		/// Builds the MN return header from the arguments and a schedule for each member with a
		/// nonzero share or with allocations. Nothing is written to the database. Load runs first,
		/// before members and unit totals are read.
		/// </summary>
		public void CalculateReportMN(string ClubName, string EIN, string Street, string City, string State, string Zip,
			DateTime FoundingDate, string OldAddress, string MinnID, bool Amended, bool Final, bool LLC, 
			string TFInterest, string GovInterest, System.Collections.Hashtable ssnmembers, 
			out CM3MN iM3, out ArrayList K1s)
		{
			C1065 i1065 = new C1065();
			CSchedD iSD = new CSchedD();
			Load(i1065, iSD);

			iM3 = new CM3MN();
			
			iM3.club_name = ClubName;
			iM3.club_ein = EIN;
			iM3.club_address = Street;
			iM3.club_city = City;
			iM3.club_state = State;
			iM3.club_zip = Zip;
			iM3.minn_id = MinnID;
			iM3.old_address = OldAddress;
			
			iM3.c1_1 = Amended;
			iM3.c1_2 = Final;
			iM3.c1_3 = LLC;

			// c1_4 is set only for a club founded in 2011; for any other year it is left as CM3MN
			// initialised it.
			if (FoundingDate.Year == 2011)
				iM3.c1_4 = true;
			
			K1s = new ArrayList();
			
			foreach (int MemId in this.Members.Keys)
			{
				DistMember m = (DistMember) this.Members[MemId];
				CKPI_MN kpi = new CKPI_MN();
								
				// End totals below 0.003 count as zero, so shares become 0 rather than being
				// divided by a tiny leftover. For example, a total of 0.002 units gives cap_end 0.
				// Start totals are not clamped.
				double total_start_units = totalStartUnits;					
				double total_end_units = totalEndUnits;
				if (total_end_units < 0.003)
					total_end_units = 0d;
				
				double total_start_units_a = totalStartUnitsPlusAnnounced;
				double total_end_units_a = totalEndUnitsPlusAnnounced;
				if (total_end_units_a < 0.003)
					total_end_units_a = 0d;
				
				// Shares are percentages, for example 25 of 200 units gives 12.5. A zero total
				// gives 0 instead of a division by zero.
				double cap_start = total_start_units != 0 ? 100d * m.StartUnits / total_start_units : new Double();
				double cap_end = total_end_units != 0 ? 100d * m.EndUnits / total_end_units : new Double();
				double cap_start_a = total_start_units_a != 0 ? 100d * m.StartUnitsPlusAnnounced / total_start_units_a : new Double();
				double cap_end_a = total_end_units_a != 0 ? 100d * m.EndUnitsPlusAnnounced / total_end_units_a : new Double();
				
				// A member gets a schedule when any of the four shares exceeds 0.00001 in size, or
				// when MemberHasAllocations reports allocations. A member with no units at either
				// date and no allocations is left out.
				if (!(Math.Abs(cap_start) < 0.00001) || !(Math.Abs(cap_end) < 0.00001) ||
					!(Math.Abs(cap_start_a) < 0.00001) || !(Math.Abs(cap_end_a) < 0.00001) ||
					MemberHasAllocations(MemId))
				{
					// insert K1 record
					double dblTFInterest = new Double();
					// NumberStyles.Number with a null provider parses with the current culture, so
					// "1,234.50" reads as 1234.5 under en-US. On failure the value stays 0, so a
					// bad or empty entry silently yields zero amounts.
					double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, 
						null, out dblTFInterest);
					
					double dblGovInterest = new Double();
					double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, 
						null, out dblGovInterest);

					// Both amounts are split by the end-of-year share only. For example, 1000 of
					// interest at cap_end 12.5 gives 125. The first amount goes to line1 and the
					// second to line6.
					double federal = dblTFInterest * cap_end / 100;
					double state = dblGovInterest * cap_end / 100;
					
					kpi.club_ein = EIN;
					kpi.club_name = ClubName;
					kpi.club_address = Street;
					kpi.club_city = City;
					kpi.club_state = State;
					kpi.club_zip = Zip;
					
					kpi.name = m.FirstName + " " + m.LastName;
					// The SSN is filled from ssnmembers only when the member's own SSN is exactly
					// "". The DistMember itself is updated, so later reports on this instance see
					// it. ssnmembers is only touched for members lacking an SSN.
					if (m.SSN == "" && ssnmembers.ContainsKey(MemId))
						m.SSN = (string) ssnmembers[MemId];
					kpi.ssn = m.SSN;

					// The street lines are joined with a space, so an empty Street2 leaves a
					// trailing space.
					kpi.address = m.Street1 + " " + m.Street2;
					kpi.city = m.City;
					kpi.state = m.State;
					kpi.zip = m.Zip;

					kpi.amended = Amended;
					kpi.share = cap_end;
					// Any share below 0.000001, negative ones included, is stored as exactly 0.
					if (kpi.share < 0.000001)
						kpi.share = 0d;
					kpi.line1 = federal;
					kpi.line6 = state;
					kpi.memId = MemId;
					K1s.Add (kpi);
				}
			} // foreach (int MemId in this.Members.Keys)
			
			// The partner count is the number of schedules built, not the size of this.Members.
			iM3.num_of_partners = K1s.Count;
		}
		
		/// <summary>
		/// Loads the stored MN schedule for one member of this club. If no row exists, it returns a
		/// fresh CKPI_MN with default fields. A NULL in any read column throws
		/// InvalidCastException, and memId is not filled in.
		/// </summary>
		public CKPI_MN getKPI_MN(int MemberID)
		{
			IDbCommand dbCmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX11_MN_K1 " + 
				"  where tmn2_club = @club and tmn2_member = @member");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			club.DB.Param(dbCmd, "@member", MemberID);
			
			CKPI_MN result = new CKPI_MN();
			
			using (IDataReader dbRead = dbCmd.ExecuteReader())
			{
				if (dbRead.Read())
				{
					result.name = (string)dbRead["tmn2_name"];
					result.address = (string)dbRead["tmn2_address"];
					result.city = (string)dbRead["tmn2_city"];
					result.state = (string)dbRead["tmn2_state"];
					result.zip = (string)dbRead["tmn2_zip"];
					result.ssn = (string)dbRead["tmn2_ssn"];
					result.club_name = (string)dbRead["tmn2_club_name"];
					result.club_address = (string)dbRead["tmn2_club_address"];
					result.club_city = (string)dbRead["tmn2_club_city"];
					result.club_state = (string)dbRead["tmn2_club_state"];
					result.club_zip = (string)dbRead["tmn2_club_zip"];
					result.club_ein = (string)dbRead["tmn2_club_ein"];
					result.amended = (bool)dbRead["tmn2_amended"];
					// The decimal column is unboxed as decimal first and then converted. Unboxing
					// it straight to double would throw.
					result.share = (double)(decimal)dbRead["tmn2_share"];
					result.line1 = (double)(decimal)dbRead["tmn2_line1"];
					result.line6 = (double)(decimal)dbRead["tmn2_line6"];
				}
			}
			return result;
		}
		
		/// <summary>
		/// Loads the club's stored M3 return, or returns a default CM3MN when none exists; only the
		/// first row is read.
		/// </summary>
		public CM3MN getM3_MN()
		{
			IDbCommand dbCmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX11_MN_M3 " + 
				"  where tmn1_club =      @club");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			
			CM3MN result = new CM3MN();
			
			using (IDataReader dbRead = dbCmd.ExecuteReader())
			{
				if (dbRead.Read())
				{
					result.c1_1 = (bool)dbRead["tmn1_c1_1"];
					result.c1_2 = (bool)dbRead["tmn1_c1_2"];
					result.c1_3 = (bool)dbRead["tmn1_c1_3"];
					result.c1_4 = (bool)dbRead["tmn1_c1_4"];
					result.club_name = (string)dbRead["tmn1_club_name"];
					result.club_address = (string)dbRead["tmn1_club_address"];
					result.club_city = (string)dbRead["tmn1_club_city"];
					result.club_state = (string)dbRead["tmn1_club_state"];
					result.club_zip = (string)dbRead["tmn1_club_zip"];
					result.minn_id = (string)dbRead["tmn1_minn_id"];
					result.club_ein = (string)dbRead["tmn1_club_ein"];
					result.old_address = (string)dbRead["tmn1_old_address"];
					result.num_of_partners = (int)dbRead["tmn1_num_of_partners"];
				}
			}
			return result;
		}
		
		/// <summary>
		/// Reports whether the club already has an M3 row. Only the first read is checked, so one
		/// row is enough to return true.
		/// </summary>
		public bool AlreadyGenerated_MN()
		{
			IDbCommand dbCmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX11_MN_M3 " + 
				"  where tmn1_club =      @club");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			
			using (IDataReader dbRead = dbCmd.ExecuteReader())
			{
				if (dbRead.Read())
					return true;
			}
			
			return false;
		}
		#endregion
		#region MN private method(s)		
		/// <summary>
		/// Inserts one MN schedule row. The member key comes from k1.memId, set during the
		/// calculation, so a schedule built elsewhere needs it assigned.
		/// </summary>
		private void InsertK1_MN(CKPI_MN k1)
		{
			int MemberID = k1.memId;	
			IDbCommand dbCmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX11_MN_K1 (" +
				"    tmn2_club         , " +
				"	tmn2_member       , " +
				"    tmn2_name         , " +
				"    tmn2_address      , " +
				"    tmn2_city         , " +
				"    tmn2_state        , " +
				"    tmn2_zip          , " +
				"    tmn2_ssn          , " +
				"    tmn2_club_name    , " +
				"    tmn2_club_address , " +
				"    tmn2_club_city    , " +
				"    tmn2_club_state   , " +
				"    tmn2_club_zip     , " +
				"    tmn2_club_ein     , " +
				"    tmn2_amended      , " +
				"    tmn2_share        , " +
				"    tmn2_line1        , " +
				"    tmn2_line6        " +
				")  values (" + 
				"   @club         , " +
				"	@member       , " +
				"    @name         , " +
				"    @address      , " +
				"    @city         , " +
				"    @state        , " +
				"    @zip          , " +
				"    @ssn          , " +
				"    @club_name    , " +
				"    @club_address , " +
				"    @club_city    , " +
				"    @club_state   , " +
				"    @club_zip     , " +
				"    @club_ein     , " +
				"    @amended      , " +
				"    @share        , " +
				"    @line1        , " +
				"    @line6        " +
				") ");
						
			club.DB.Param(dbCmd, "@club", club.ID);
			club.DB.Param(dbCmd, "@member", MemberID);

			club.DB.Param(dbCmd, "@name        ", new StringFormat(100), k1.name);
			club.DB.Param(dbCmd, "@address     ", new StringFormat(100), k1.address);
			club.DB.Param(dbCmd, "@city        ", new StringFormat(100), k1.city);
			club.DB.Param(dbCmd, "@state       ", new StringFormat(100), k1.state);
			club.DB.Param(dbCmd, "@zip         ", new StringFormat(100), k1.zip);
			club.DB.Param(dbCmd, "@ssn         ", new StringFormat(100), k1.ssn);
			club.DB.Param(dbCmd, "@club_name   ", new StringFormat(100), k1.club_name);
			club.DB.Param(dbCmd, "@club_address", new StringFormat(100), k1.club_address);
			club.DB.Param(dbCmd, "@club_city   ", new StringFormat(100), k1.club_city);
			club.DB.Param(dbCmd, "@club_state  ", new StringFormat(100), k1.club_state);
			club.DB.Param(dbCmd, "@club_zip    ", new StringFormat(100), k1.club_zip);
			club.DB.Param(dbCmd, "@club_ein    ", new StringFormat(100), k1.club_ein);
			club.DB.Param(dbCmd, "@amended", k1.amended);
			club.DB.Param(dbCmd, "@share       ", new DecimalFormat(19, 6), (decimal)k1.share);
			club.DB.Param(dbCmd, "@line1       ", new DecimalFormat(19, 6), (decimal)k1.line1);
			club.DB.Param(dbCmd, "@line6       ", new DecimalFormat(19, 6), (decimal)k1.line6);

			dbCmd.ExecuteNonQuery();
		}
		
		private int InsertM3_MN(CM3MN iM3)
		{
			int result = 0;
			
			IDbCommand dbCmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX11_MN_M3 (" + 
				"       tmn1_club,"	+ 
				"       tmn1_c1_1 ,"	+ 
				"       tmn1_c1_2 ,"	+ 
				"       tmn1_c1_3 ,"	+ 
				"       tmn1_c1_4 ,"	+ 
				"       tmn1_club_name      ," + 
				"       tmn1_club_address   ," + 
				"       tmn1_club_city      ," + 
				"       tmn1_club_state     ," + 
				"       tmn1_club_zip       ," + 
				"       tmn1_minn_id        ," + 
				"       tmn1_club_ein       ," + 
				"       tmn1_old_address    ," + 
				"       tmn1_num_of_partners" + 
				") values (" + 
				"      @club," + 
				"       @c1_1 ," + 
				"       @c1_2 ," + 
				"       @c1_3 ," + 
				"       @c1_4 ," + 
				"       @club_name      ," + 
				"       @club_address   ," + 
				"       @club_city      ," + 
				"       @club_state     ," + 
				"       @club_zip       ," + 
				"       @minn_id        ," + 
				"       @club_ein       ," + 
				"       @old_address    ," + 
				"       @num_of_partners" +
				")");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			club.DB.Param(dbCmd, "@c1_1", iM3.c1_1);
			club.DB.Param(dbCmd, "@c1_2", iM3.c1_2);
			club.DB.Param(dbCmd, "@c1_3", iM3.c1_3);
			club.DB.Param(dbCmd, "@c1_4", iM3.c1_4);			
			club.DB.Param(dbCmd, "@club_name      ", new StringFormat(100), iM3.club_name);
			club.DB.Param(dbCmd, "@club_address   ", new StringFormat(100), iM3.club_address);
			club.DB.Param(dbCmd, "@club_city      ", new StringFormat(100), iM3.club_city);
			club.DB.Param(dbCmd, "@club_state     ", new StringFormat(100), iM3.club_state);
			club.DB.Param(dbCmd, "@club_zip       ", new StringFormat(100), iM3.club_zip);
			club.DB.Param(dbCmd, "@minn_id        ", new StringFormat(100), iM3.minn_id);
			club.DB.Param(dbCmd, "@club_ein       ", new StringFormat(100), iM3.club_ein);
			club.DB.Param(dbCmd, "@old_address    ", new StringFormat(100), iM3.old_address);
			club.DB.Param(dbCmd, "@num_of_partners", iM3.num_of_partners);

			dbCmd.ExecuteNonQuery();

			using (IDataReader dbRead = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if (dbRead.Read())
					result = int.Parse(dbRead[0].ToString());
			}
			
			return result;
		} // private int InsertM3_MN(CM3MN iM3)
		
		/// <summary>
		/// Same lookup as MembersWithK1s_MD but over the MN schedule table; unmatched ids are
		/// skipped and duplicate rows give duplicate entries.
		/// </summary>
		public ArrayList MembersWithK1s_MN()
		{
			IDbCommand dbCmd = club.DB.Cmd(
				"select tmn2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX11_MN_K1 " + 
				"  where tmn2_club =      @club");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			
			ArrayList members = club.loadAllMembers();
			ArrayList result = new ArrayList();

			using (IDataReader dbRead = dbCmd.ExecuteReader())
			{
				while (dbRead.Read())
				{
					int memid = (int)dbRead["tmn2_member"];
					foreach (Member member in members)
					{
						if (member.ID == memid)
						{
							result.Add(member);
							break;
						}
					}
				}
			}
			
			return result;
		}
		#endregion
		#endregion
		#region MO method(s)
		#region MO public method(s)
		/// <summary>
		/// Runs the MO calculation, then replaces the club's stored attachment rows, K-1 rows and
		/// 1065 row with the new results in one transaction.
		/// </summary>
		public void CalculateReportMO(string ClubName, string EIN, string Street, string City, string State, string Zip,
			bool NewAddress, bool Amended, bool Final, string Line4, string Line11,
			Hashtable ssnmembers, Hashtable residents)
		{
			C1065MO i1065 = new C1065MO();
			ArrayList K1s = new ArrayList();
			
			// Calculate taxes
			CalculateReportMO(ClubName, EIN, Street, City, State, Zip, NewAddress, Amended,
				Final, Line4, Line11, ssnmembers, residents, 
				out i1065, out K1s);
			
			using (club.DB.BeginTran())
			{
				// clear the existing K-1 data for this club
				IDbCommand dbCmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX11_MO_1065_ATT1 " + 
					"        where tmo3_club =      @club");
				club.DB.Param(dbCmd, "@club", club.ID);
				dbCmd.ExecuteNonQuery();

				// clear the existing K-1 data for this club
				dbCmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX11_MO_K1 " + 
					"               where tmo2_club =      @club");
				club.DB.Param(dbCmd, "@club", club.ID);
				dbCmd.ExecuteNonQuery();

				dbCmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX11_MO_1065 " + 
					"              where tmo1_club =      @club");
				club.DB.Param(dbCmd, "@club", club.ID);
				dbCmd.ExecuteNonQuery();
				
				// The 1065 row is inserted after all three deletes and before the schedules.
				Insert1065_MO(i1065);
	
				// Only nonresident members have entries in K1s, so residents get no stored
				// schedule row.
				foreach (CNRP_MO k1 in K1s)
					InsertK1_MO(k1);
				
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Builds the MO 1065 and a nonresident schedule for each qualifying member. Line4 and
		/// Line11 are the two inputs; their difference decides whether line18 (addition) or line19
		/// (subtraction) is filled. Nothing is written here.
		/// </summary>
		public void CalculateReportMO(string ClubName, string EIN, string Street, string City, string State, string Zip,
			bool NewAddress, bool Amended, bool Final, string Line4, string Line11,
			Hashtable ssnmembers, Hashtable residents,
			out C1065MO i1065, out ArrayList K1s)
		{
			C1065 i1065x = new C1065();
			CSchedD iSD = new CSchedD();
			Load(i1065x, iSD);
			
			i1065 = new C1065MO();

			double line4 = 0d, line11 = 0d;
			double.TryParse(Line4, System.Globalization.NumberStyles.Number, 
					null, out line4);
			double.TryParse(Line11, System.Globalization.NumberStyles.Number, 
					null, out line11);
						
			i1065.is_final = Final;
			i1065.is_amended = Amended;
			i1065.is_name_change = NewAddress;
			// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4. For example,
			// "1,500.4" parses to 1500.4 and rounds to 1500.
			line4 = Math.Round(line4, 0);
			line11 = Math.Round(line11, 0);
			i1065.line4 = CUtils.getIntPart(line4);
			i1065.line6 = i1065.line4;
			i1065.line10 = i1065.line4;
			i1065.line11 = CUtils.getIntPart(line11);
			i1065.line13 = i1065.line11;
			i1065.line17 = i1065.line11;
			// With line4 1500 and line11 900, the difference 600 goes to line18 and sets addition.
			// If the two are equal, neither flag nor line is set.
			if ((line4 - line11) > 0)
			{
				i1065.line18 = CUtils.getIntPart(line4 - line11);
				i1065.addition = true;
			}
			else if ((line4 - line11) < 0)
			{
				i1065.line19 = CUtils.getIntPart(line11 - line4);
				i1065.subtraction = true;
			}
			
			i1065.club_name = ClubName;
			i1065.club_addr1 = Street;
			// For example City "Columbia", State "MO", Zip "65201" gives "Columbia, MO 65201". An
			// empty State drops the comma and gives "Columbia 65201".
			i1065.club_addr2 = City + (State == "" ? "" : ", " + State) + " " + Zip;
			i1065.club_ein = EIN;
			
			// c4 tests the raw text, so "0" or an unparseable entry still counts as entered; c5 is
			// always its opposite. A null Line4 or Line11 would throw here, though TryParse above
			// accepted it.
			i1065.c4 = (Line4.Length > 0 || Line11.Length > 0);
			i1065.c5 = !i1065.c4;
			
			// Club-wide totals per distribution type. Charity and expense are negated, so a stored
			// -300 becomes 300 on the form.
			double interestTotal = GetDistributionTotal(TAccount.DIST_INTEREST);
			double divedTotal = 
                GetDistributionTotal(TAccount.DIST_DIVIDEND) + 
                GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double stCgTotal = GetDistributionTotal(TAccount.DIST_US_STCG);
			double ltCgTotal = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double fiveYrCgTotal = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double contribTotal = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double incomeTotal = GetDistributionTotal(TAccount.DIST_INCOME);
			double expenseTotal = -GetDistributionTotal(TAccount.DIST_EXPENSE);
						 
			K1s = new ArrayList();

			foreach (int MemId in this.Members.Keys)
			{
				DistMember m = (DistMember) this.Members[MemId];
								
				// Unlike MN, the SSN is filled before the inclusion test, so members who get no
				// schedule are updated too.
				if (m.SSN == "" && ssnmembers.ContainsKey(MemId))
					m.SSN = (string) ssnmembers[MemId];
				
				// Same share computation as in the MN calculation: end totals under 0.003 become
				// zero, and zero totals give 0 shares.
				double total_start_units = totalStartUnits;					
				double total_end_units = totalEndUnits;
				if (total_end_units < 0.003)
					total_end_units = 0d;
				
				double total_start_units_a = totalStartUnitsPlusAnnounced;
				double total_end_units_a = totalEndUnitsPlusAnnounced;
				if (total_end_units_a < 0.003)
					total_end_units_a = 0d;
				
				double cap_start = total_start_units != 0 ? 100d * m.StartUnits / total_start_units : new Double();
				double cap_end = total_end_units != 0 ? 100d * m.EndUnits / total_end_units : new Double();
				double cap_start_a = total_start_units_a != 0 ? 100d * m.StartUnitsPlusAnnounced / total_start_units_a : new Double();
				double cap_end_a = total_end_units_a != 0 ? 100d * m.EndUnitsPlusAnnounced / total_end_units_a : new Double();
				
				if (!(Math.Abs(cap_start) < 0.00001) || 
					!(Math.Abs(cap_end) < 0.00001) ||
					!(Math.Abs(cap_start_a) < 0.00001) ||
					!(Math.Abs(cap_end_a) < 0.00001) ||
					MemberHasAllocations(MemId)) 
				{
					// Each member's gross is the absolute difference times the end share, rounded.
					// For example, 600 at 12.5 gives 75, shown as "75.00". An empty result becomes
					// "0.00".
					string gross = CUtils.getIntPart(Math.Round(Math.Abs(line4 - line11) *
						cap_end / 100, 0));
					// Every included member is added as a partner, resident or not. The share is
					// shown with two decimals, for example 12.5 becomes "12.50".
					i1065.addPartner(m.FirstName + " " + m.LastName,
						residents.ContainsKey(MemId), m.SSN, 
						Math.Round(cap_end, 2).ToString("0.00"), gross.Length > 0 ? gross + ".00" : "0.00");
					
					// Only nonresidents get a schedule. The first one sets c6 and clears c7; with
					// no nonresidents, neither flag is assigned here.
					if (!residents.ContainsKey(MemId))
					{
						i1065.c6 = true;
						i1065.c7 = false;
		
						// Per-member allocations use the same types and sign convention as the
						// club totals above, so each _k1 line pairs with its total.
						double interestAlloc = GetMemberAllocation(MemId, TAccount.DIST_INTEREST);
						double divedAlloc = GetMemberAllocation(MemId, TAccount.DIST_DIVIDEND) + 
                            GetMemberAllocation(MemId, TAccount.DIST_MMDIVIDEND);
						double stCgAlloc = GetMemberAllocation(MemId, TAccount.DIST_US_STCG);
						double ltCgAlloc = GetMemberAllocation(MemId, TAccount.DIST_US_LTCG);
						double fiveYrCgAlloc = GetMemberAllocation(MemId, TAccount.DIST_US_5YCG);
						double contribAlloc = -GetMemberAllocation(MemId, TAccount.DIST_CHARITY);
						double incomeAlloc = GetMemberAllocation(MemId, TAccount.DIST_INCOME);
						double expenseAlloc = -GetMemberAllocation(MemId, TAccount.DIST_EXPENSE);
										
						CNRP_MO k1 = new CNRP_MO();
						
						k1.club_name = i1065.club_name;
						k1.club_ein = i1065.club_ein;
						k1.member_name = m.FirstName + " " + m.LastName;
						k1.ssn = m.SSN;

						// line5 adds interest, both dividend types and the three capital-gain
						// types into one figure, both for the club and for the member.
						k1.line5 = CUtils.getIntPart(interestTotal + divedTotal + stCgTotal + ltCgTotal + fiveYrCgTotal);
						k1.line5_k1 = CUtils.getIntPart(interestAlloc + divedAlloc + stCgAlloc + ltCgAlloc + fiveYrCgAlloc);
						k1.line11 = CUtils.getIntPart(incomeTotal);
						k1.line11_k1 = CUtils.getIntPart(incomeAlloc);
						k1.line13a = CUtils.getIntPart(contribTotal);
						k1.line13a_k1 = CUtils.getIntPart(contribAlloc);
						k1.line13b = CUtils.getIntPart(expenseTotal);
						k1.line13b_k1 = CUtils.getIntPart(expenseAlloc);

						// t_line6 takes line4, which equals line6 since line6 was copied from it.
						k1.t_line6 = i1065.line4;
						k1.t_line10 = i1065.line10;
						k1.t_line13 = i1065.line13;
						k1.t_line17 = i1065.line17;
						k1.t_line18 = i1065.line18;
						k1.t_line19 = i1065.line19;
						
						// The member's gross goes on line18 or line19 to match the club's
						// direction. When line4 equals line11, neither is set.
						if (i1065.addition)
							k1.line18 = gross;
						if (i1065.subtraction)
							k1.line19 = gross;
						
						k1.memId = MemId;
						K1s.Add (k1);
					}
				}
			}
		} // public void CalculateReportMO()
		/// <summary>
		/// Loads one member's stored MO schedule for this club, or returns a default CNRP_MO if
		/// there is no row. Every column is read as a string, so a NULL throws
		/// InvalidCastException, and memId is not filled in.
		/// </summary>
		public CNRP_MO getK1_MO(int MemberID)
		{
			IDbCommand dbCmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX11_MO_K1 " + 
				"  where tmo2_club =      @club and tmo2_member=@member");
			
			club.DB.Param(dbCmd, "@club", club.ID);
			club.DB.Param(dbCmd, "@member", MemberID);
			
			CNRP_MO result = new CNRP_MO();
			
			using (IDataReader dbRead = dbCmd.ExecuteReader())
			{
				if (dbRead.Read())
				{
					result.club_name = (string)dbRead["tmo2_club_name"];
					result.club_ein = (string)dbRead["tmo2_club_ein"];
					result.member_name = (string)dbRead["tmo2_member_name"];
					result.ssn = (string)dbRead["tmo2_ssn"];
					result.line5 = (string)dbRead["tmo2_line5"];
					result.line11 = (string)dbRead["tmo2_line11"];
					result.line13a = (string)dbRead["tmo2_line13a"];
					result.line13b = (string)dbRead["tmo2_line13b"];
					result.line5_k1 = (string)dbRead["tmo2_line5_k1"];
					result.line11_k1 = (string)dbRead["tmo2_line11_k1"];
					result.line13a_k1 = (string)dbRead["tmo2_line13a_k1"];
					result.line13b_k1 = (string)dbRead["tmo2_line13b_k1"];
					result.t_line6 = (string)dbRead["tmo2_t_line6"];
					result.t_line10 = (string)dbRead["tmo2_t_line10"];
					result.t_line13 = (string)dbRead["tmo2_t_line13"];
					result.t_line17 = (string)dbRead["tmo2_t_line17"];
					result.t_line18 = (string)dbRead["tmo2_t_line18"];
					result.t_line19 = (string)dbRead["tmo2_t_line19"];
					result.line18 = (string)dbRead["tmo2_line18"];
					result.line19 = (string)dbRead["tmo2_line19"];
				}
			}			 
			return result;
		}
		#endregion
		#endregion
	} // end of public class ReportTaxPrinter2011 : Report
} // end of namespace JalmeTro.ClubAccounting
