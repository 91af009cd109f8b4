/*
 * Builds, stores and reads back per-state tax data for the current club as part of
 * ReportTaxPrinter2010. For the MN and MO returns, a public CalculateReport method calls its
 * out-parameter overload. That overload runs Load, turns each entry of Members into percentage
 * shares of the unit totals and builds K1 objects for qualifying members. The wrapper then deletes
 * the club's earlier rows and inserts the new ones inside one transaction. The get and
 * MembersWithK1s methods read rows back by club.ID and member id, returning newly constructed
 * objects or skipping ids when nothing matches; the MD part has only an insert helper and a member
 * lookup.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2010 : Report {
		#region MD data

		#region methods 

		/// <summary>
		/// Writes one row built from i510 under the current club and returns the identity value
		/// read back right after the insert. ID stays 0 when that query returns no row.
		/// </summary>
		private int Insert510_MD(C510MD i510) {
			int ID = 0;

			// The column list and the value list must stay in the same order, since each value
			// lines up with the column in the same position; every @name is then bound by name
			// below.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX10_MD_510 (" +
				"       tmd1_club           ," +
				"       tmd1_c1_1           ," +
				"       tmd1_c1_2           ," +
				"       tmd1_c2_1           ," +
				"       tmd1_c2_2           ," +
				"       tmd1_c2_3           ," +
				"       tmd1_c2_4           ," +
				"       tmd1_chb_adj        ," +
				"       tmd1_chb_passthrough," +
				"       tmd1_club_name      ," +
				"       tmd1_club_address   ," +
				"       tmd1_club_city      ," +
				"       tmd1_club_state     ," +
				"       tmd1_club_zip       ," +
				"       tmd1_club_ein       ," +
				"       tmd1_date_started   ," +
				"       tmd1_phone          ," +
				"       tmd1_years          ," +
				"       tmd1_residents      ," +
				"       tmd1_non_residents  ," +
				"       tmd1_line2          ," +
				"       tmd1_line4          ," +
				"       tmd1_tf_interest    ," +
				"       tmd1_gov_interest   " +
				") values (" +
				"      @club            ," +
				"       @c1_1            ," +
				"       @c1_2            ," +
				"       @c2_1            ," +
				"       @c2_2            ," +
				"       @c2_3            ," +
				"       @c2_4            ," +
				"       @chb_adj         ," +
				"       @chb_passthrough ," +
				"       @club_name       ," +
				"       @club_address    ," +
				"       @club_city       ," +
				"       @club_state      ," +
				"       @club_zip        ," +
				"       @club_ein        ," +
				"       @date_started    ," +
				"       @phone           ," +
				"       @years           ," +
				"       @residents       ," +
				"       @non_residents   ," +
				"       @line2           ," +
				"       @line4           ," +
				"       @tf_interest     ," +
				"       @gov_interest    )");

			// The club key comes from club.ID, not from i510, so the row always belongs to the
			// current club.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@c1_1", i510.c1_1);
			club.DB.Param(cmd, "@c1_2", i510.c1_2);
			club.DB.Param(cmd, "@c2_1", i510.c2_1);
			club.DB.Param(cmd, "@c2_2", i510.c2_2);
			club.DB.Param(cmd, "@c2_3", i510.c2_3);
			club.DB.Param(cmd, "@c2_4", i510.c2_4);

			club.DB.Param(cmd, "@chb_adj", i510.chb_adj);
			club.DB.Param(cmd, "@chb_passthrough", i510.chb_passthrough);
			club.DB.Param(cmd, "@club_name", new StringFormat(100), i510.club_name);
			club.DB.Param(cmd, "@club_address", new StringFormat(100), i510.club_address);
			club.DB.Param(cmd, "@club_city", new StringFormat(100), i510.club_city);
			club.DB.Param(cmd, "@club_state", new StringFormat(100), i510.club_state);
			club.DB.Param(cmd, "@club_zip", new StringFormat(100), i510.club_zip);
			club.DB.Param(cmd, "@club_ein", new StringFormat(100), i510.club_ein);
			club.DB.Param(cmd, "@date_started", new StringFormat(100), i510.date_started);
			club.DB.Param(cmd, "@phone", new StringFormat(100), i510.phone);
			club.DB.Param(cmd, "@years", new StringFormat(100), i510.years);
			club.DB.Param(cmd, "@residents", i510.residents);
			club.DB.Param(cmd, "@non_residents", i510.non_residents);
			// Casting a double to Decimal throws OverflowException for NaN, infinity or magnitudes
			// beyond Decimal's range, so these four amounts must be finite before the insert.
			club.DB.Param(cmd, "@line2", new DecimalFormat(19, 6), (Decimal)i510.line2);
			club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (Decimal)i510.line4);
			club.DB.Param(cmd, "@tf_interest", new DecimalFormat(19, 6), (Decimal)i510.tf_interest);
			club.DB.Param(cmd, "@gov_interest", new DecimalFormat(19, 6), (Decimal)i510.gov_interest);

			cmd.ExecuteNonQuery();

			IDataReader dr;

			// @@IDENTITY is read by a separate command after ExecuteNonQuery, so it has to run
			// directly after the insert to pick up this row's key. Its text form is parsed with
			// int.Parse.
			using (dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {

				if (dr.Read()) {
					ID = int.Parse(dr[0].ToString());
				}

			}

			return (ID);
		}

		/// <summary>
		/// Returns the Member objects whose ids appear in the club's MD K1 rows, in the order the
		/// reader yields them. Each id is matched by a linear scan of loadAllMembers, so ids with
		/// no matching member are dropped and repeated ids yield repeated entries.
		/// </summary>
		public ArrayList MembersWithK1s_MD() {
			IDbCommand cmd = club.DB.Cmd("select tmd2_member "+
				"  from " + club.DB.Prefix + "ICA_TAX10_MD_K1 "+
				"  where tmd2_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			ArrayList AllMembers = club.loadAllMembers();
			ArrayList MembersWithK1s = new ArrayList();
			using (IDataReader dr=cmd.ExecuteReader()){
				while(dr.Read()){
					// The cast needs the column to come back as a boxed int; DBNull or another
					// numeric type throws InvalidCastException.
					int id = (int)dr["tmd2_member"];
					foreach(Member m in AllMembers){
						if(m.ID == id){
							MembersWithK1s.Add(m);
							break;
						}
					}
				}
			}
			return MembersWithK1s;
		}


		#endregion

		#endregion
		#region MN data

		#region methods 

		/// <summary>
		/// Replaces this club's stored Minnesota return. It computes the new K1 and M3 rows with
		/// the overload below, then deletes the old ones and inserts the new ones.
		/// </summary>
		public void CalculateReportMN(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			DateTime FoundingDate,
			string OldAddress,
			string MinnID,
			bool Amended,
			bool Final,
			bool LLC,
			string TFInterest,
			string GovInterest,
			Hashtable ssnmembers
		) {
			// These starting values are replaced, because the overload below assigns both out
			// parameters.
			CM3MN iM3 = new CM3MN();
			ArrayList K1s = new ArrayList();


			// generate the report
			CalculateReportMN(
				ClubName,
				EIN,
				Street,
				City,
				State,
				Zip,
				FoundingDate,
				OldAddress,
				MinnID,
				Amended,
				Final,
				LLC,
				TFInterest,
				GovInterest,
				ssnmembers,
				out iM3,
				out K1s
				);


			// All computation is finished before the transaction opens, so a failure while loading
			// or computing leaves the stored rows untouched. CommitTran is reached only if no
			// delete or insert throws.
			using (club.DB.BeginTran()) {

				// first delete any existing computations:
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_MN_K1 " +
					"where tmn2_club = @club"
					);
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_MN_M3 " +
					"where tmn1_club = @club"
					);
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// The M3 row goes in before the K1 rows, and the identity value InsertM3_MN
				// returns is not used here.
				InsertM3_MN(iM3);

				foreach (CKPI_MN kMN in K1s) {
					InsertK1_MN(kMN);
				}

				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Computes the M3 header and one K1 per qualifying member without writing to the database.
		/// The caller supplies the header text and flags, and the two interest amounts as free text
		/// that is split among members by their end-of-period share.
		/// </summary>
		public void CalculateReportMN(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			DateTime FoundingDate,
			string OldAddress,
			string MinnID,
			bool Amended,
			bool Final,
			bool LLC,
			string TFInterest,
			string GovInterest,
			Hashtable ssnmembers,
			out CM3MN iM3,
			out ArrayList K1s
			) {
			C1065 i1065 = new C1065();
			CSchedD schedD = new CSchedD();
			Load(i1065, schedD);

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

			// c1_4 is set only for a founding year of 2010; for any other year it keeps the
			// default of a new CM3MN.
			if (FoundingDate.Year == 2010) iM3.c1_4 = true;

			K1s = new ArrayList();

			// Each qualifying member yields one K1, in the order Members.Keys enumerates.
			foreach (int MemberID in Members.Keys) {
				DistMember m = (DistMember)Members[MemberID];

				// New K1:
				CKPI_MN k1 = new CKPI_MN();

				// set totals + main info:
				double iTotalStart = totalStartUnits;
				// Only the end totals are floored. An end total below .003 becomes 0, which makes
				// every member's end percentage 0 instead of a ratio over a near-empty total.
				// Start totals are used as they are.
				double iTotalEnd = totalEndUnits;

				if (iTotalEnd < .003) {
					iTotalEnd = 0;
				}

				double iTotalStartPlusAnnounced = totalStartUnitsPlusAnnounced;
				double iTotalEndPlusAnnounced = totalEndUnitsPlusAnnounced;

				if (iTotalEndPlusAnnounced < .003) {
					iTotalEndPlusAnnounced = 0;
				}

				// Shares are percentages of the total. For example, 25 end units of a 200-unit
				// total gives MemberEnd = 100 * 25 / 200 = 12.5. A zero total gives 0 rather than
				// a division by zero.
				double MemberStart = iTotalStart != 0
					? 100 * m.StartUnits / iTotalStart : 0;
				double MemberEnd = iTotalEnd != 0
					? 100 * m.EndUnits / iTotalEnd : 0;

				double MemberStartPlusAnnounced = iTotalStartPlusAnnounced != 0
					? 100 * m.StartUnitsPlusAnnounced / iTotalStartPlusAnnounced : 0;
				double MemberEndPlusAnnounced = iTotalEndPlusAnnounced != 0
					? 100 * m.EndUnitsPlusAnnounced / iTotalEndPlusAnnounced : 0;

				// A member gets a K1 when any of the four percentages reaches .00001 in magnitude
				// or MemberHasAllocations is true. A member who ended with no units but received
				// allocations therefore still gets one.
				if (
					(Math.Abs(MemberStart) >= .00001) ||
					(Math.Abs(MemberEnd) >= .00001) ||
					(Math.Abs(MemberStartPlusAnnounced) >= .00001) ||
					(Math.Abs(MemberEndPlusAnnounced) >= .00001) ||
					MemberHasAllocations(MemberID)
					) {
					// create K1 entry for this member
					double iTFInterest = 0;
					// TryParse uses NumberStyles.Number with the current culture, because the
					// provider is null. Text such as 1,000.50 parses where comma is the group
					// separator, while empty or unparseable text leaves the value at 0.
					double.TryParse(
						TFInterest,
						NumberStyles.Number,
						null,
						out iTFInterest);
					double iGovInterest = 0.0;
					double.TryParse(
						GovInterest,
						NumberStyles.Number,
						null,
						out iGovInterest);

					// Both interest amounts are split by the end share only. For example,
					// TFInterest of 1000 at MemberEnd 12.5 gives 1000 * 12.5 / 100 = 125.
					double iTFAdj = (iTFInterest * MemberEnd) / 100.0;
					double iGovAdj = (iGovInterest * MemberEnd) / 100.0;

					k1.club_ein = EIN;
					k1.club_name = ClubName;
					k1.club_address = Street;
					k1.club_city = City;
					k1.club_state = State;
					k1.club_zip = Zip;
					k1.name = m.FirstName + " " + m.LastName;

					// The supplied SSN is used only when the member's SSN is empty. It is written
					// into the DistMember itself, so it stays on that entry of Members afterwards.
					// ssnmembers must be non-null whenever such a member is reached.
					if (m.SSN == "" && ssnmembers.ContainsKey(MemberID))
						m.SSN = (string)ssnmembers[MemberID];

					k1.ssn = m.SSN;
					k1.address = m.Street1 + " " + m.Street2;
					k1.city = m.City;
					k1.state = m.State;
					k1.zip = m.Zip;
					k1.amended = Amended;
					k1.share = MemberEnd;
					// Shares below .000001, negative ones included, are stored as 0.
					if (k1.share < .000001) k1.share = 0d;
					k1.line1 = iTFAdj;
					k1.line6 = iGovAdj;
					k1.memId = MemberID;

					K1s.Add(k1);
				}
			}

			// num_of_partners counts the K1s built, not all members.
			iM3.num_of_partners = K1s.Count;
		}

		/// <summary>
		/// Reads the stored K1 for one member of the current club. When no row matches, a new
		/// CKPI_MN is returned with its fields as constructed. memId is not filled from the row.
		/// </summary>
		public CKPI_MN getKPI_MN(int MemberID) {
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX10_MN_K1" +
				"  where tmn2_club = @club and tmn2_member = @member"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			CKPI_MN k = new CKPI_MN();

			using (IDataReader dr = cmd.ExecuteReader()) {

				if (dr.Read()) {
					// Direct casts throw InvalidCastException on DBNull, so every one of these
					// columns must hold a non-null value.
					k.name = (string)dr["tmn2_name"];
					k.address = (string)dr["tmn2_address"];
					k.city = (string)dr["tmn2_city"];
					k.state = (string)dr["tmn2_state"];
					k.zip = (string)dr["tmn2_zip"];
					k.ssn = (string)dr["tmn2_ssn"];
					k.club_name = (string)dr["tmn2_club_name"];
					k.club_address = (string)dr["tmn2_club_address"];
					k.club_city = (string)dr["tmn2_club_city"];
					k.club_state = (string)dr["tmn2_club_state"];
					k.club_zip = (string)dr["tmn2_club_zip"];
					k.club_ein = (string)dr["tmn2_club_ein"];
					k.amended = (bool)dr["tmn2_amended"];
					// Unboxing needs the exact type, so the numeric columns must come back as
					// Decimal before they are widened to Double.
					k.share = (Double)(Decimal)dr["tmn2_share"];
					k.line1 = (Double)(Decimal)dr["tmn2_line1"];
					k.line6 = (Double)(Decimal)dr["tmn2_line6"];

				}
			}

			return (k);
		}

		/// <summary>
		/// Returns the first M3 row for the current club, or a new CM3MN with default fields when
		/// there is none.
		/// </summary>
		public CM3MN getM3_MN() {
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX10_MN_M3" +
				"  where tmn1_club =      @club"
				);
			club.DB.Param(cmd, "@club", club.ID);

			CM3MN m = new CM3MN();

			using (IDataReader dr = cmd.ExecuteReader()) {

				if (dr.Read()) {

					m.c1_1 = (bool)dr["tmn1_c1_1"];
					m.c1_2 = (bool)dr["tmn1_c1_2"];
					m.c1_3 = (bool)dr["tmn1_c1_3"];
					m.c1_4 = (bool)dr["tmn1_c1_4"];
					m.club_name = (string)dr["tmn1_club_name"];
					m.club_address = (string)dr["tmn1_club_address"];
					m.club_city = (string)dr["tmn1_club_city"];
					m.club_state = (string)dr["tmn1_club_state"];
					m.club_zip = (string)dr["tmn1_club_zip"];
					m.minn_id = (string)dr["tmn1_minn_id"];
					m.club_ein = (string)dr["tmn1_club_ein"];
					m.old_address = (string)dr["tmn1_old_address"];
					m.num_of_partners = (int)dr["tmn1_num_of_partners"];
				}

			}

			return (m);
		}

		/// <summary>
		/// Reports whether any M3 row exists for the current club. Only the M3 table is checked,
		/// not the K1 rows.
		/// </summary>
		public bool AlreadyGenerated_MN() {
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX10_MN_M3" +
				"  where tmn1_club =      @club"
				);
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader dr = cmd.ExecuteReader()){

				if(dr.Read()){
					return true;
				}

			}

			return(false);
		}

		/// <summary>
		/// Inserts one K1 row keyed by the current club and k1.memId. No identity value is read
		/// back.
		/// </summary>
		private void InsertK1_MN(CKPI_MN k1) {
			int m = k1.memId;

			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX10_MN_K1 (" +
				"    tmn2_club         , " +
				"\ttmn2_member       ," +
				"    tmn2_name         ," +
				"    tmn2_address      ," +
				"    tmn2_city         ," +
				"    tmn2_state        ," +
				"    tmn2_zip          ," +
				"    tmn2_ssn          ," +
				"    tmn2_club_name    ," +
				"    tmn2_club_address ," +
				"    tmn2_club_city    ," +
				"    tmn2_club_state   ," +
				"    tmn2_club_zip     ," +
				"    tmn2_club_ein     ," +
				"    tmn2_amended      ," +
				"    tmn2_share        ," +
				"    tmn2_line1        ," +
				"    tmn2_line6        " +
				" ) " +
				"values (" +
				"   @club         , " +
				"\t@member       ," +
				"    @name         ," +
				"    @address      ," +
				"    @city         ," +
				"    @state        ," +
				"    @zip          ," +
				"    @ssn          ," +
				"    @club_name    ," +
				"    @club_address ," +
				"    @club_city    ," +
				"    @club_state   ," +
				"    @club_zip     ," +
				"    @club_ein     ," +
				"    @amended      ," +
				"    @share        ," +
				"    @line1        ," +
				"    @line6        " +
				") "
				);

			club.DB.Param(cmd, "@club", club.ID );
			club.DB.Param(cmd, "@member", m );

			club.DB.Param(cmd, "@name        ",
				new StringFormat(100), k1.name);
			club.DB.Param(cmd, "@address     ",
				new StringFormat(100), k1.address);
			club.DB.Param(cmd, "@city        ",
				new StringFormat(100), k1.city);
			club.DB.Param(cmd, "@state       ",
				new StringFormat(100), k1.state);
			club.DB.Param(cmd, "@zip         ",
				new StringFormat(100), k1.zip);
			club.DB.Param(cmd, "@ssn         ",
				new StringFormat(100), k1.ssn);
			club.DB.Param(cmd, "@club_name   ",
				new StringFormat(100), k1.club_name);
			club.DB.Param(cmd, "@club_address",
				new StringFormat(100), k1.club_address);
			club.DB.Param(cmd, "@club_city   ",
				new StringFormat(100), k1.club_city);
			club.DB.Param(cmd, "@club_state  ",
				new StringFormat(100), k1.club_state);
			club.DB.Param(cmd, "@club_zip    ",
				new StringFormat(100), k1.club_zip);
			club.DB.Param(cmd, "@club_ein    ",
				new StringFormat(100), k1.club_ein);
			club.DB.Param(cmd, "@amended", k1.amended);
			// As in the MD insert, the double-to-Decimal casts throw OverflowException on NaN,
			// infinity or out-of-range values.
			club.DB.Param(cmd, "@share       ",
				new DecimalFormat(19,6), (Decimal)k1.share);
			club.DB.Param(cmd, "@line1       ",
				new DecimalFormat(19, 6), (Decimal)k1.line1);
			club.DB.Param(cmd, "@line6       ",
				new DecimalFormat(19, 6), (Decimal)k1.line6);

			cmd.ExecuteNonQuery();
		}

		private int InsertM3_MN(CM3MN iM3) {
			int ID = 0;

			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX10_MN_M3 (" +
				"       tmn1_club," +
				"       tmn1_c1_1 ," +
				"       tmn1_c1_2 ," +
				"       tmn1_c1_3 ," +
				"       tmn1_c1_4 ," +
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
				"      @club,"+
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
				"       @num_of_partners )");

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@c1_1", iM3.c1_1);
			club.DB.Param(cmd, "@c1_2", iM3.c1_2);
			club.DB.Param(cmd, "@c1_3", iM3.c1_3);
			club.DB.Param(cmd, "@c1_4", iM3.c1_4);

			club.DB.Param(cmd, "@club_name      ", new StringFormat(100), iM3.club_name);
			club.DB.Param(cmd, "@club_address   ", new StringFormat(100), iM3.club_address);
			club.DB.Param(cmd, "@club_city      ", new StringFormat(100), iM3.club_city);
			club.DB.Param(cmd, "@club_state     ", new StringFormat(100), iM3.club_state);
			club.DB.Param(cmd, "@club_zip       ", new StringFormat(100), iM3.club_zip);
			club.DB.Param(cmd, "@minn_id        ", new StringFormat(100), iM3.minn_id);
			club.DB.Param(cmd, "@club_ein       ", new StringFormat(100), iM3.club_ein);
			club.DB.Param(cmd, "@old_address    ", new StringFormat(100), iM3.old_address);
			club.DB.Param(cmd, "@num_of_partners", iM3.num_of_partners);

			cmd.ExecuteNonQuery();

			IDataReader dr;

			using (dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {

				if (dr.Read()) {
					ID = int.Parse(dr[0].ToString());
				}

			}

			return (ID);
		}

		/// <summary>
		/// Performs the same lookup as MembersWithK1s_MD, but against the MN K1 table, with the
		/// same handling of unmatched and repeated ids.
		/// </summary>
		public ArrayList MembersWithK1s_MN() {
			IDbCommand cmd = club.DB.Cmd("select tmn2_member "+
				"  from " + club.DB.Prefix + "ICA_TAX10_MN_K1 "+
				"  where tmn2_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			ArrayList AllMembers = club.loadAllMembers();
			ArrayList MembersWithK1s = new ArrayList();
			using (IDataReader dr=cmd.ExecuteReader()){
				while(dr.Read()){
					int id = (int)dr["tmn2_member"];
					foreach(Member m in AllMembers){
						if(m.ID == id){
							MembersWithK1s.Add(m);
							break;
						}
					}
				}
			}
			return MembersWithK1s;
		}

		#endregion

		#endregion
		#region MO data

		#region methods 

		/// <summary>
		/// Replaces this club's stored Missouri return. It recomputes it, then deletes the
		/// attachment, K1 and 1065 rows, in that order, and inserts inside one transaction.
		/// </summary>
		public void CalculateReportMO(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			bool NewAddress,
			bool Amended,
			bool Final,
			string Line4,
			string Line11,
			Hashtable ssnmembers,
			Hashtable residents
		) {
			// These starting values are overwritten through the out parameters of the compute call
			// below.
			C1065MO i1065 = new C1065MO();
			CSchedD schedD=new CSchedD();
			ArrayList K1s = new ArrayList();

			// generate the report
			CalculateReportMO(
				ClubName,
				EIN,
				Street,
				City,
				State,
				Zip,
				NewAddress,
				Amended,
				Final,
				Line4,
				Line11,
				ssnmembers,
				residents,
				out i1065,
				out K1s
				);


			// The report is computed first, and only then do the three deletes and the inserts run
			// between BeginTran and CommitTran.
			using (club.DB.BeginTran()) {
			
				// first delete any existing computations:
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_MO_1065_ATT1 " +
					"        where tmo3_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_MO_K1       " +
					"        where tmo2_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX10_MO_1065      " +
					"        where tmo1_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				Insert1065_MO(i1065);

				// The list holds K1s only for non-residents, so residents get no K1 row here.
				foreach (CNRP_MO k1 in K1s) {
					InsertK1_MO(k1);
				}

				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Builds the MO return and the non-resident K1s for the current club without writing to
		/// the database. Line4 and Line11 are free-text amounts: they are parsed, rounded to whole
		/// numbers and compared to decide whether the difference counts as an addition or a
		/// subtraction.
		/// </summary>
		public void CalculateReportMO(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			bool NewAddress,
			bool Amended,
			bool Final,
			string Line4,
			string Line11,
			Hashtable ssnmembers,
			Hashtable residents,
			out C1065MO i1065,
			out ArrayList K1s
			) {
			C1065 I1065=new C1065();
			CSchedD schedD=new CSchedD();
			Load(I1065, schedD);

			i1065 = new C1065MO();
			double l4 = 0.0, l11 = 0.0;
			// Parsing uses the current culture; empty or unparseable text leaves 0.
			double.TryParse(Line4, NumberStyles.Number, null, out l4);
			double.TryParse(Line11, NumberStyles.Number, null, out l11);

			i1065.is_final = Final;
			i1065.is_amended = Amended;
			i1065.is_name_change = NewAddress;

			// Math.Round defaults to rounding half to even, so 1500.5 becomes 1500 and 1501.5
			// becomes 1502.
			l4 = Math.Round(l4, 0);
			l11 = Math.Round(l11, 0);

			i1065.line4 = CUtils.getIntPart(l4);
			i1065.line6 = i1065.line4;
			i1065.line10 = i1065.line4;
			i1065.line11 = CUtils.getIntPart(l11);
			i1065.line13 = i1065.line11;
			i1065.line17 = i1065.line11;

			// For l4 = 1500 and l11 = 900, line18 is built from 600 and addition is set. For l4 =
			// 900 and l11 = 1500, line19 is built from 600 and subtraction is set. Equal values
			// set neither flag and leave both lines at their defaults.
			if (l4 - l11 > 0) {
				i1065.line18 = CUtils.getIntPart(l4 - l11);
				i1065.addition = true;
			} else if (l4 - l11 < 0) {
				i1065.line19 = CUtils.getIntPart(l11 - l4);
				i1065.subtraction = true;
			}

			i1065.club_name = ClubName;
			i1065.club_addr1 = Street;
			// An empty State drops the comma. City "Town", State "ST" and Zip "12345" give "Town,
			// ST 12345", while an empty State gives "Town 12345".
			i1065.club_addr2 = City + (State == "" ? "" : (", " + State))
				+ " " + Zip;
			i1065.club_ein = EIN;
			// c4 tests the raw text, not the parsed amount, so "0" still sets it, and both strings
			// must be non-null. c5 is always the opposite of c4.
			i1065.c4 = ((Line4.Length > 0) || (Line11.Length > 0));
			i1065.c5 = !i1065.c4;


			// Club-wide distribution totals are gathered once before the loop and repeated on
			// every K1. The charity and expense totals are negated.
			double Interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double Dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND)
				+GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double US_STCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			double US_LTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double US_5YCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double Charity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double Income = GetDistributionTotal(TAccount.DIST_INCOME);
			double Expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);

			K1s = new ArrayList() ;

			foreach (int MemberID in Members.Keys) {
				DistMember m = (DistMember)Members[MemberID];

				// As in the MN path, a supplied SSN fills only an empty one and is kept on the
				// shared DistMember.
				if (m.SSN == "" && ssnmembers.ContainsKey(MemberID))
					m.SSN = (string)ssnmembers[MemberID];


				// set totals + main info:
				double iTotalStart = totalStartUnits;
				// The same flooring of end totals below .003 applies as in the MN computation.
				double iTotalEnd = totalEndUnits;

				if (iTotalEnd < .003) {
					iTotalEnd = 0;
				}

				double iTotalStartPlusAnnounced = totalStartUnitsPlusAnnounced;
				double iTotalEndPlusAnnounced = totalEndUnitsPlusAnnounced;

				if (iTotalEndPlusAnnounced < .003) {
					iTotalEndPlusAnnounced = 0;
				}

				double MemberStart = iTotalStart != 0
					? 100 * m.StartUnits / iTotalStart : 0;
				double MemberEnd = iTotalEnd != 0
					? 100 * m.EndUnits / iTotalEnd : 0;

				double MemberStartPlusAnnounced = iTotalStartPlusAnnounced != 0
					? 100 * m.StartUnitsPlusAnnounced / iTotalStartPlusAnnounced : 0;
				double MemberEndPlusAnnounced = iTotalEndPlusAnnounced != 0
					? 100 * m.EndUnitsPlusAnnounced / iTotalEndPlusAnnounced : 0;

				if (
					(Math.Abs(MemberStart) >= .00001) ||
					(Math.Abs(MemberEnd) >= .00001) ||
					(Math.Abs(MemberStartPlusAnnounced) >= .00001) ||
					(Math.Abs(MemberEndPlusAnnounced) >= .00001) ||
					MemberHasAllocations(MemberID)
					) {
					// create K1 entry for this member
					double profit = Math.Abs(l4 - l11);
					// The absolute difference is split by MemberEnd and rounded to a whole number.
					// For example, 600 at 12.5 percent gives 75.
					profit = Math.Round((MemberEnd * profit) / 100.0, 0);
					string profit_str = CUtils.getIntPart(profit);

					// Every qualifying member, resident or not, is added as a partner. The share
					// is formatted with two decimals in the current culture, so 12.5 becomes
					// 12.50. The profit text gets a .00 suffix, and an empty string gives 0.00.
					i1065.addPartner(
						m.FirstName + " " + m.LastName,
						residents.ContainsKey(MemberID),
						m.SSN,
						Math.Round(MemberEnd,2).ToString("0.00"),
						profit_str.Length > 0 ? profit_str + ".00" : "0.00"
						);

					// do the K1 for this member:
					if (!residents.ContainsKey(MemberID)) {
						// Any qualifying non-resident sets c6 and clears c7. If none qualifies,
						// both keep the values they had before the loop.
						i1065.c6 = true;
						i1065.c7 = false;

						// Member amounts come from GetMemberAllocation, using the same categories
						// and sign flips as the club totals above.
						double MemberInterest=GetMemberAllocation(MemberID, TAccount.DIST_INTEREST);
						double MemberDividends=GetMemberAllocation(MemberID, TAccount.DIST_DIVIDEND)
							+GetMemberAllocation(MemberID, TAccount.DIST_MMDIVIDEND);
						double MemberUS_STCG=GetMemberAllocation(MemberID, TAccount.DIST_US_STCG);
						double MemberUS_LTCG=GetMemberAllocation(MemberID, TAccount.DIST_US_LTCG);
						double MemberUS_5YCG=GetMemberAllocation(MemberID, TAccount.DIST_US_5YCG);
						double MemberCharity=-GetMemberAllocation(MemberID, TAccount.DIST_CHARITY);
						double MemberIncome=GetMemberAllocation(MemberID, TAccount.DIST_INCOME);
						double MemberExpense=-GetMemberAllocation(MemberID, TAccount.DIST_EXPENSE);

						CNRP_MO iK1 = new CNRP_MO();

						iK1.club_name = i1065.club_name;
						iK1.club_ein = i1065.club_ein;

						iK1.member_name = m.FirstName + " " + m.LastName;
						iK1.ssn = m.SSN;
						iK1.line5 = CUtils.getIntPart(
							Interest + Dividends + US_STCG + US_LTCG + US_5YCG);
						iK1.line5_k1 = CUtils.getIntPart(
							MemberInterest + MemberDividends
							 + MemberUS_STCG + MemberUS_LTCG + MemberUS_5YCG);
						iK1.line11 = CUtils.getIntPart(Income);
						iK1.line11_k1 = CUtils.getIntPart(MemberIncome);
						iK1.line13a = CUtils.getIntPart(Charity);
						iK1.line13a_k1 = CUtils.getIntPart(MemberCharity);
						iK1.line13b = CUtils.getIntPart(Expense);
						iK1.line13b_k1 = CUtils.getIntPart(MemberExpense);
						// The t_ fields copy the return's line values. t_line6 takes line4, which
						// holds the same value as line6.
						iK1.t_line6 = i1065.line4;
						iK1.t_line10 = i1065.line10;
						iK1.t_line13 = i1065.line13;
						iK1.t_line17 = i1065.line17;
						iK1.t_line18 = i1065.line18;
						iK1.t_line19 = i1065.line19;

						// The member's profit goes on line18 or line19, following the flag chosen
						// above. With equal amounts, neither flag is set and neither line is
						// filled.
						if (i1065.addition) {
							iK1.line18 = profit_str;
						}
						if (i1065.subtraction) {
							iK1.line19 = profit_str;
						}

						iK1.memId = MemberID;

						K1s.Add(iK1);
					}
				}
			}
		}

		/// <summary>
		/// Reads the stored K1 for one member and returns a new CNRP_MO when no row matches. Every
		/// column is cast to string, so each must hold non-null text.
		/// </summary>
		public CNRP_MO getK1_MO(int MemberID) {
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX10_MO_K1" +
				"  where tmo2_club =      @club" +
				" and tmo2_member=@member"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			CNRP_MO k = new CNRP_MO();
			using (IDataReader dr = cmd.ExecuteReader()) {
				if (dr.Read()) {
					k.club_name = (string)dr["tmo2_club_name"];
					k.club_ein = (string)dr["tmo2_club_ein"];
					k.member_name = (string)dr["tmo2_member_name"];
					k.ssn = (string)dr["tmo2_ssn"];
					k.line5 = (string)dr["tmo2_line5"];
					k.line11 = (string)dr["tmo2_line11"];
					k.line13a = (string)dr["tmo2_line13a"];
					k.line13b = (string)dr["tmo2_line13b"];
					k.line5_k1 = (string)dr["tmo2_line5_k1"];
					k.line11_k1 = (string)dr["tmo2_line11_k1"];
					k.line13a_k1 = (string)dr["tmo2_line13a_k1"];
					k.line13b_k1 = (string)dr["tmo2_line13b_k1"];
					k.t_line6 = (string)dr["tmo2_t_line6"];
					k.t_line10 = (string)dr["tmo2_t_line10"];
					k.t_line13 = (string)dr["tmo2_t_line13"];
					k.t_line17 = (string)dr["tmo2_t_line17"];
					k.t_line18 = (string)dr["tmo2_t_line18"];
					k.t_line19 = (string)dr["tmo2_t_line19"];
					k.line18 = (string)dr["tmo2_line18"];
					k.line19 = (string)dr["tmo2_line19"];
				}
			}
			return (k);
		}
		
		#endregion

		#endregion
	}
}
