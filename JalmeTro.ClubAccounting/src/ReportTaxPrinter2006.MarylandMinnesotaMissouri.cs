/*
 * Computes and stores a club's Minnesota and Missouri partnership tax figures, writes Maryland
 * rows, and reads stored rows back by club and member. Each CalculateReport overload with out
 * parameters builds a header record and per-member records from the class's member units and
 * allocations without touching the database. The matching overload without them runs that
 * calculation, then in one transaction deletes the club's earlier rows and inserts the new ones,
 * so re-running replaces a previous attempt. A member's share is end-of-year units over the club
 * total, and totals below 0.0030 count as zero. The get, AlreadyGenerated and MembersWithK1s
 * methods read back what the inserts wrote, keyed by club.ID and, for member rows, the member ID.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
        #region MD
		/// <summary>
		/// Writes one row of the given 510 data for this club and returns the identity value read
		/// back afterwards, or 0 when that read returns no row.
		/// </summary>
		private int Insert510_MD(C510MD i510)
		{
            int k = 0;
			// The column list and the values list must stay in the same order and count; each
			// @name here is bound by a matching Param call below.
			IDbCommand insert = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_MD_510 " +
				"       (" +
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
				"       tmd1_gov_interest   ) " +
				"values" +
				"       ("+
				"       @club            ," +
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
			club.DB.Param(insert, "@club", club.ID);
			club.DB.Param(insert, "@c1_1"                  , i510.c1_1);
			club.DB.Param(insert, "@c1_2"                  , i510.c1_2);
			club.DB.Param(insert, "@c2_1"                  , i510.c2_1);
			club.DB.Param(insert, "@c2_2"                  , i510.c2_2);
			club.DB.Param(insert, "@c2_3"                  , i510.c2_3);
			club.DB.Param(insert, "@c2_4"                  , i510.c2_4);
			club.DB.Param(insert, "@chb_adj"               , i510.chb_adj);
			club.DB.Param(insert, "@chb_passthrough"       , i510.chb_passthrough);
			// Text fields go in with StringFormat(100), and the numeric line fields below go in
			// with DecimalFormat(19,6).
			club.DB.Param(insert, "@club_name"             , new StringFormat(100), i510.club_name);
			club.DB.Param(insert, "@club_address"          , new StringFormat(100), i510.club_address);
			club.DB.Param(insert, "@club_city"             , new StringFormat(100), i510.club_city);
			club.DB.Param(insert, "@club_state"            , new StringFormat(100), i510.club_state);
			club.DB.Param(insert, "@club_zip"              , new StringFormat(100), i510.club_zip);
			club.DB.Param(insert, "@club_ein"              , new StringFormat(100), i510.club_ein);
			club.DB.Param(insert, "@date_started"          , new StringFormat(100), i510.date_started);
			club.DB.Param(insert, "@phone"                 , new StringFormat(100), i510.phone);
			club.DB.Param(insert, "@years"                 , new StringFormat(100), i510.years);
			club.DB.Param(insert, "@residents"             , i510.residents);
			club.DB.Param(insert, "@non_residents"         , i510.non_residents);
			// Casting double to decimal throws OverflowException for NaN, infinity or values
			// beyond decimal's range, so the double fields must hold finite amounts.
			club.DB.Param(insert, "@line2"				   , new DecimalFormat(19,6), (decimal)i510.line2);
			club.DB.Param(insert, "@line4"				   , new DecimalFormat(19,6), (decimal)i510.line4);
			club.DB.Param(insert, "@tf_interest"		   , new DecimalFormat(19,6), (decimal)i510.tf_interest);
			club.DB.Param(insert, "@gov_interest"          , new DecimalFormat(19,6), (decimal)i510.gov_interest);
			insert.ExecuteNonQuery();
            // The identity comes from a second command run after the insert, so the insert must
            // have executed first; the value is parsed from its string form.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (reader.Read())
                {
                    k = int.Parse(reader[0].ToString());
                }
            }
            return k;
		}

        /// <summary>
        /// Returns the Member objects for every member that has a Maryland K1 row for this club, in
        /// the order the reader returns the rows.
        /// </summary>
        public ArrayList MembersWithK1s_MD()
        {
            IDbCommand qryK1 = club.DB.Cmd(
                "select tmd2_member  " +
                "from " + club.DB.Prefix + "ICA_TAX06_MD_K1  " +
                "where tmd2_club =     @club");
            club.DB.Param(qryK1, "@club", club.ID);

            // All members are loaded once and then scanned linearly for each K1 row, so the cost
            // grows with rows times members.
            ArrayList mbrs = club.loadAllMembers();

            ArrayList km = new ArrayList();
            using (IDataReader reader = qryK1.ExecuteReader())
            {
                while (reader.Read())
                {
                    int id = (int)reader["tmd2_member"];
                    // A row whose member ID matches no loaded member adds nothing, and two rows
                    // for the same member would add that member twice.
                    foreach (Member m in mbrs)
                    {
                        if (m.ID == id)
                        {
                            km.Add(m);
                            break;
                        }
                    }
                }
            }
            return km;
        }

		/// <summary>
		/// Public entry point for Minnesota: computes the M3 header and K1 list first, then
		/// replaces this club's stored rows with them.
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
			Hashtable ssnmembers)
		{
            CM3MN iM3 = new CM3MN();
            ArrayList K1s = new ArrayList();

			// The earlier rows are deleted after this call, inside the transaction that follows.
			// Whatever this call produces replaces them.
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
                out K1s);

            // The K1 rows are deleted before the M3 row, and the new M3 row is inserted before its
            // K1 rows; CommitTran is reached only if every delete and insert succeeds.
            using (club.DB.BeginTran())
            {
                // deletes any data from previous attempts
                IDbCommand delK1 = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MN_K1 where tmn2_club = @club");
                club.DB.Param(delK1, "@club", club.ID);
                delK1.ExecuteNonQuery();

                IDbCommand delM3 = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MN_M3 where tmn1_club = @club");
                club.DB.Param(delM3, "@club", club.ID);
                delM3.ExecuteNonQuery();

                InsertM3_MN(iM3);
                // Only members kept by the calculation are written, so a member skipped there
                // loses any K1 row it had before.
                foreach (CKPI_MN k1 in K1s)
                {
                    InsertK1_MN(k1);
                }
                club.DB.CommitTran();
            }
		}

		/// <summary>
		/// Builds the Minnesota M3 header from the given club details and one K1 per member who
		/// holds units or has allocations; the caller decides whether to store them.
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
            out ArrayList K1s)
		{
			C1065 i1065 = new C1065();
			CSchedD iSchedD = new CSchedD();
			// Load runs first on fresh C1065 and CSchedD objects, before the loop reads Members
			// and the unit totals.
			Load(i1065, iSchedD);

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
            // The flag is set only for a founding year of 2006; for any other year c1_4 keeps the
            // value CM3MN starts with.
            if (FoundingDate.Year == 2006)
            {
                iM3.c1_4 = true;
            }

            K1s = new ArrayList();

            // Each pass works out four percentages for one member against the club's start and end
            // totals, with and without announced units.
            foreach (int id in Members.Keys)
            {
                DistMember distMember = (DistMember)Members[id];
                CKPI_MN k;
                k = new CKPI_MN();
                double totalstartshares = totalStartUnits;
                double totalendshares = totalEndUnits;
                // Any end total below 0.0030, including a negative one, becomes 0, which forces
                // the end percentage to 0 instead of dividing by a tiny leftover; e.g. a total of
                // 0.002 units gives endper 0 for every member. Start totals are not clamped.
                if (totalendshares < 0.0030)
                {
                    totalendshares = 0;
                }
                double totalstartsharesplus = totalStartUnitsPlusAnnounced;
                double totalendsharesplus = totalEndUnitsPlusAnnounced;
                if (totalendsharesplus < 0.0030)
                {
                    totalendsharesplus = 0;
                }
                // Each percentage is 100 × member units / total, e.g. 25 units of 200 gives 12.5;
                // a zero total gives 0 rather than dividing by zero.
                double startper = (totalstartshares != 0) ? 100.0 * (distMember.StartUnits / totalstartshares) : 0.00D;
                double endper = (totalendshares != 0) ? 100.0 * (distMember.EndUnits / totalendshares) : 0.00D;
                double startperplus = (totalstartsharesplus != 0) ? 100.0 * (distMember.StartUnitsPlusAnnounced / totalstartsharesplus) : 0.00D;
                double endperplus = (totalendsharesplus != 0) ? 100.0 * (distMember.EndUnitsPlusAnnounced / totalendsharesplus) : 0.00D;

                // A member is left out only when all four percentages are under 0.00001 in size
                // and MemberHasAllocations reports no allocations; such a member gets no K1 and is
                // not counted in num_of_partners.
                if (Math.Abs(startper) < 0.00001 && 
                    Math.Abs(endper) < 0.00001 && 
                    Math.Abs(startperplus) < 0.00001 && 
                    Math.Abs(endperplus) < 0.00001 && 
                    !MemberHasAllocations(id))
                {
                    continue;
                }

                double tfi = 0.0D;
                // Parsing uses NumberStyles.Number with the current culture, so thousands
                // separators are accepted; text that fails to parse leaves the amount at 0.
                double.TryParse(TFInterest, NumberStyles.Number, null, out tfi);
                double gi = 0.0D;
                double.TryParse(GovInterest, NumberStyles.Number, null, out gi);
                // The member's part of each club-wide interest amount uses the end percentage;
                // e.g. TFInterest "1,200.50" and endper 25 give line1 300.125.
                double share1 = (tfi * endper) / 100.00;
                double share6 = (gi * endper) / 100.00;

                k.club_ein = EIN;
                k.club_name = ClubName;
                k.club_address = Street;
                k.club_city = City;
                k.club_state = State;
                k.club_zip = Zip;
                k.name = distMember.FirstName + " " + distMember.LastName;
                // An empty SSN is filled from ssnmembers when it has an entry for this member;
                // this writes into the shared DistMember object, so later reads see the filled
                // value. ssnmembers must be non-null whenever an SSN is empty.
                if (distMember.SSN == "" && ssnmembers.ContainsKey(id))
                {
                    distMember.SSN = (String)ssnmembers[id];
                }
                k.ssn = distMember.SSN;
                // The two street lines are joined with one space, which leaves a trailing space
                // when Street2 is empty.
                k.address = distMember.Street1 + " " + distMember.Street2;
                k.city = distMember.City;
                k.state = distMember.State;
                k.zip = distMember.Zip;
                k.share = endper;
                // Shares below 0.000001, negative ones included, are stored as 0.
                if (k.share < 0.000001)
                {
                    k.share = 0;
                }
                k.line1 = share1;
                k.line6 = share6;
                k.memId = id;

                K1s.Add(k);
            }
            // The partner count is the number of K1 records built, not the number of members
            // loaded.
            iM3.num_of_partners = K1s.Count;
		}

        /// <summary>
        /// Reads the stored Minnesota K1 for one member; with no matching row it returns a new
        /// CKPI_MN with its starting values.
        /// </summary>
        public CKPI_MN getKPI_MN(int MemberID)
        {
            IDbCommand sel = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX06_MN_K1 " +
                " where tmn2_club = @club and tmn2_member = @member");
            club.DB.Param(sel, "@club", club.ID);
            club.DB.Param(sel, "@member", MemberID);
            CKPI_MN K1 = new CKPI_MN();
            using (IDataReader reader = sel.ExecuteReader())
            {
                // Only the first matching row is read, and every cast expects a non-null value, so
                // a null column throws InvalidCastException.
                if (reader.Read())
                {
                    K1.name = (string)reader["tmn2_name"];
                    K1.address = (string)reader["tmn2_address"];
                    K1.city = (string)reader["tmn2_city"];
                    K1.state = (string)reader["tmn2_state"];
                    K1.zip = (string)reader["tmn2_zip"];
                    K1.ssn = (string)reader["tmn2_ssn"];
                    K1.club_name = (string)reader["tmn2_club_name"];
                    K1.club_address = (string)reader["tmn2_club_address"];
                    K1.club_city = (string)reader["tmn2_club_city"];
                    K1.club_state = (string)reader["tmn2_club_state"];
                    K1.club_zip = (string)reader["tmn2_club_zip"];
                    K1.club_ein = (string)reader["tmn2_club_ein"];
                    // Numeric columns come back as decimal and are unboxed as decimal before
                    // converting to double; memId is not filled on the returned object.
                    K1.share = (double)(decimal)reader["tmn2_share"];
                    K1.line1 = (double)(decimal)reader["tmn2_line1"];
                    K1.line6 = (double)(decimal)reader["tmn2_line6"];
                }
            }
            return K1;
        }

        /// <summary>
        /// Reads the club's stored M3 header; with no row it returns a new CM3MN with its starting
        /// values, and a null column makes its cast throw.
        /// </summary>
        public CM3MN getM3_MN()
        {
            IDbCommand sel = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX06_MN_M3 " +
                " where tmn1_club =     @club");
            club.DB.Param(sel, "@club", club.ID);
            CM3MN m3 = new CM3MN();
            using (IDataReader reader = sel.ExecuteReader())
            {
                if (reader.Read())
                {
                    m3.c1_1 = (bool)reader["tmn1_c1_1"];
                    m3.c1_2 = (bool)reader["tmn1_c1_2"];
                    m3.c1_3 = (bool)reader["tmn1_c1_3"];
                    m3.c1_4 = (bool)reader["tmn1_c1_4"];
                    m3.club_name = (string)reader["tmn1_club_name"];
                    m3.club_address = (string)reader["tmn1_club_address"];
                    m3.club_city = (string)reader["tmn1_club_city"];
                    m3.club_state = (string)reader["tmn1_club_state"];
                    m3.club_zip = (string)reader["tmn1_club_zip"];
                    m3.minn_id = (string)reader["tmn1_minn_id"];
                    m3.club_ein = (string)reader["tmn1_club_ein"];
                    m3.old_address = (string)reader["tmn1_old_address"];
                    m3.num_of_partners = (int)reader["tmn1_num_of_partners"];
                }
            }
            return m3;
        }

        /// <summary>
        /// True when at least one M3 row exists for this club; K1 rows are not checked.
        /// </summary>
        public bool AlreadyGenerated_MN()
        {
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX06_MN_M3 " +
				" where tmn1_club =     @club");
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					return true;
				}
			}
            return false;
        }

        /// <summary>
        /// Writes one Minnesota K1 row, keyed by club ID and the member ID stored in memId during
        /// the calculation.
        /// </summary>
        private void InsertK1_MN(CKPI_MN k1)
        {
            int memID = k1.memId;

            IDbCommand insert = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_MN_K1 " +
                "    (" +
                "    tmn2_club         , " +
                "	 tmn2_member       ,    " +
                "    tmn2_name         ,    " +
                "    tmn2_address      ,    " +
                "    tmn2_city         ,    " +
                "    tmn2_state        ,    " +
                "    tmn2_zip          ,    " +
                "    tmn2_ssn          ,    " +
                "    tmn2_club_name    ,    " +
                "    tmn2_club_address ,    " +
                "    tmn2_club_city    ,    " +
                "    tmn2_club_state   ,    " +
                "    tmn2_club_zip     ,    " +
                "    tmn2_club_ein     ,    " +
                "    tmn2_share        ,    " +
                "    tmn2_line1        ,    " +
                "    tmn2_line6        ) " +
                " values " +
                "    (" +
                "   @club         , " +
                "	@member       ,    " +
                "   @name         ,    " +
                "   @address      ,    " +
                "   @city         ,    " +
                "   @state        ,    " +
                "   @zip          ,    " +
                "   @ssn          ,    " +
                "   @club_name    ,    " +
                "   @club_address ,    " +
                "   @club_city    ,    " +
                "   @club_state   ,    " +
                "   @club_zip     ,    " +
                "   @club_ein     ,    " +
                "   @share        ,    " +
                "   @line1        ,    " +
                "   @line6        ) ");
            club.DB.Param(insert, "@club", club.ID);
            club.DB.Param(insert, "@member", memID);
            club.DB.Param(insert, "@name        ", new StringFormat(100), k1.name        );
            club.DB.Param(insert, "@address     ", new StringFormat(100), k1.address     );
            club.DB.Param(insert, "@city        ", new StringFormat(100), k1.city        );
            club.DB.Param(insert, "@state       ", new StringFormat(100), k1.state       );
            club.DB.Param(insert, "@zip         ", new StringFormat(100), k1.zip         );
            club.DB.Param(insert, "@ssn         ", new StringFormat(100), k1.ssn         );
            club.DB.Param(insert, "@club_name   ", new StringFormat(100), k1.club_name   );
            club.DB.Param(insert, "@club_address", new StringFormat(100), k1.club_address);
            club.DB.Param(insert, "@club_city   ", new StringFormat(100), k1.club_city   );
            club.DB.Param(insert, "@club_state  ", new StringFormat(100), k1.club_state  );
            club.DB.Param(insert, "@club_zip    ", new StringFormat(100), k1.club_zip    );
            club.DB.Param(insert, "@club_ein    ", new StringFormat(100), k1.club_ein    );
            // share, line1 and line6 are doubles cast to decimal, so each must be finite and
            // within decimal's range.
            club.DB.Param(insert, "@share       ", new DecimalFormat(19,6), (decimal)k1.share     );
            club.DB.Param(insert, "@line1       ", new DecimalFormat(19,6), (decimal)k1.line1     );
            club.DB.Param(insert, "@line6       ", new DecimalFormat(19,6), (decimal)k1.line6     );
            insert.ExecuteNonQuery();
        }

		/// <summary>
		/// Writes the club's M3 header row and returns the identity value read back afterwards, or
		/// 0 when that read returns no row.
		/// </summary>
		private int InsertM3_MN(CM3MN iM3)
		{
            int k = 0;
			IDbCommand insert = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX06_MN_M3 " +
				"       ( " +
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
                "       tmn1_club_ein    	,	" +
				"       tmn1_old_address     ," +
				"       tmn1_num_of_partners)" +
				" values (" +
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
				"       @club_ein    	,	" +
				"       @old_address     ," +
				"       @num_of_partners )"
				);
			club.DB.Param(insert, "@club", club.ID);
			club.DB.Param(insert, "@c1_1"           , iM3.c1_1);
			club.DB.Param(insert, "@c1_2"           , iM3.c1_2);
			club.DB.Param(insert, "@c1_3"           , iM3.c1_3);
			club.DB.Param(insert, "@c1_4"           , iM3.c1_4);
			club.DB.Param(insert, "@club_name      ", new StringFormat(100), iM3.club_name      );
			club.DB.Param(insert, "@club_address   ", new StringFormat(100), iM3.club_address   );
			club.DB.Param(insert, "@club_city      ", new StringFormat(100), iM3.club_city      );
			club.DB.Param(insert, "@club_state     ", new StringFormat(100), iM3.club_state     );
			club.DB.Param(insert, "@club_zip       ", new StringFormat(100), iM3.club_zip       );
			club.DB.Param(insert, "@minn_id        ", new StringFormat(100), iM3.minn_id        );
			club.DB.Param(insert, "@club_ein       ", new StringFormat(100), iM3.club_ein       );
			club.DB.Param(insert, "@old_address    ", new StringFormat(100), iM3.old_address    );
            // num_of_partners goes in without a format, as an int.
            club.DB.Param(insert, "@num_of_partners", iM3.num_of_partners );
			insert.ExecuteNonQuery();
            // Runs as a separate command after the insert and parses the value from its string
            // form.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (reader.Read())
                {
                    k = int.Parse(reader[0].ToString());
                }
            }
            return k;
		}

        /// <summary>
        /// Same lookup as the Maryland version, driven by the club's Minnesota K1 rows: members are
        /// matched by ID from a single load, and unmatched rows are passed over.
        /// </summary>
        public ArrayList MembersWithK1s_MN()
        {
            IDbCommand qryK1 = club.DB.Cmd(
                "select tmn2_member  " +
                "from " + club.DB.Prefix + "ICA_TAX06_MN_K1  " +
                "where tmn2_club =     @club");
            club.DB.Param(qryK1, "@club", club.ID);

            ArrayList mbrs = club.loadAllMembers();

            ArrayList km = new ArrayList();
            using (IDataReader reader = qryK1.ExecuteReader())
            {
                while (reader.Read())
                {
                    int id = (int)reader["tmn2_member"];
                    foreach (Member m in mbrs)
                    {
                        if (m.ID == id)
                        {
                            km.Add(m);
                            break;
                        }
                    }
                }
            }
            return km;
        }

        /// <summary>
        /// Public entry point for Missouri: computes the 1065 header and the nonresident K1 list,
        /// then replaces this club's stored rows with them.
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
            Hashtable residents)
        {
            C1065MO i1065 = new C1065MO();
            CSchedD iSchedD = new CSchedD();
            ArrayList K1s = new ArrayList();

            // The three tables are cleared after the calculation, inside the transaction below, so
            // re-running replaces any earlier attempt for this club.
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
                out K1s);

            // Attachment rows are deleted first, then K1 rows, then the 1065 row; the new 1065 row
            // is written before its K1 rows, and CommitTran runs only after all of them succeed.
            using (club.DB.BeginTran())
            {
                // deletes any data from previous attempts
                IDbCommand delAtt = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MO_1065_ATT1 " +
                    "        where tmo3_club =     @club");
                club.DB.Param(delAtt, "@club", club.ID);
                delAtt.ExecuteNonQuery();

                IDbCommand delK1 = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MO_K1 " +
                    "       where tmo2_club =     @club");
                club.DB.Param(delK1, "@club", club.ID);
                delK1.ExecuteNonQuery();

                IDbCommand del1065 = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MO_1065 " +
                    "         where tmo1_club =     @club");
                club.DB.Param(del1065, "@club", club.ID);
                del1065.ExecuteNonQuery();

                Insert1065_MO(i1065);
                foreach (CNRP_MO k in K1s)
                {
                    InsertK1_MO(k);
                }
                club.DB.CommitTran();
            }
        }

		/// <summary>
		/// Builds the Missouri 1065 header, registers a partner line for every member kept, and
		/// creates a K1 only for members not listed in residents.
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
            out ArrayList K1s)
		{
            C1065 i1040Orig = new C1065();
            CSchedD iSchedD = new CSchedD();
            Load(i1040Orig, iSchedD);

            i1065 = new C1065MO();
            double Line4D = 0;
            double Line11D = 0;
            // Both amounts parse with the current culture's number rules, and text that fails to
            // parse gives 0; Line4 and Line11 must be non-null because their Length is read below.
            double.TryParse(Line4, NumberStyles.Number, null, out Line4D);
            double.TryParse(Line11, NumberStyles.Number, null, out Line11D);
            i1065.is_final = Final;
            i1065.is_amended = Amended;
            i1065.is_name_change = NewAddress;

            // Math.Round with no mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4;
            // all later lines use these whole amounts.
            Line4D = Math.Round(Line4D, 0);
            Line11D = Math.Round(Line11D, 0);
            i1065.line4 = CUtils.getIntPart(Line4D);
            // Line6 and line10 repeat line4, and line13 and line17 repeat line11.
            i1065.line6 = i1065.line4;
            i1065.line10 = i1065.line4;
            i1065.line11 = CUtils.getIntPart(Line11D);
            i1065.line13 = i1065.line11;
            i1065.line17 = i1065.line11;
            // Exactly one of line18 and line19 gets the difference, with its matching flag; e.g.
            // Line4 "1,500.4" → 1500 and Line11 "900.6" → 901 give line18 for 599 with addition
            // set, and equal amounts set neither.
            if (Line4D - Line11D > 0)
            {
                i1065.line18 = CUtils.getIntPart(Line4D - Line11D);
                i1065.addition = true;
            }
            else if (Line4D - Line11D < 0)
            {
                i1065.line19 = CUtils.getIntPart(Line11D - Line4D);
                i1065.subtraction = true;
            }

            i1065.club_name = ClubName;
            i1065.club_addr1 = Street;
            // The second address line is city and zip joined by a space; State is not included.
            i1065.club_addr2 = City + " " + Zip;
            i1065.club_ein = EIN;
            // c4 is true when either text was entered, even if it did not parse to a number; c5 is
            // always its opposite.
            i1065.c4 = Line4.Length > 0 || Line11.Length > 0;
            i1065.c5 = !i1065.c4;

            // Qualifying Income Sheet
            double QualInt = GetDistributionTotal(TAccount.DIST_INTEREST);
            double QualDiv = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double QualShortTerm = GetDistributionTotal(TAccount.DIST_US_STCG);
            double QualLongTerm = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double our5ycg = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double QualTaxiDevDexp = -GetDistributionTotal(TAccount.DIST_CHARITY);
            double NoQualOtherIncome = GetDistributionTotal(TAccount.DIST_INCOME);
            double NoQualOtherExpenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);

            // LLC Member List
            K1s = new ArrayList();

            foreach (int id in Members.Keys)
            {
                DistMember distMember = (DistMember) Members[id];
                // Same SSN fill as the Minnesota calculation, done before any check so even a
                // skipped member's DistMember is updated.
                if (distMember.SSN == "" && ssnmembers.ContainsKey(id))
                {
                    distMember.SSN = (String) ssnmembers[id];
                }

                // Totals, percentages and the skip test repeat the Minnesota calculation: end
                // totals below 0.0030 count as zero, and members with no units and no allocations
                // are passed over.
                double totalstartshares = totalStartUnits;
                double totalendshares = totalEndUnits;
                if (totalendshares < 0.0030)
                {
                    totalendshares = 0;
                }
                double totalstartsharesplus = totalStartUnitsPlusAnnounced;
                double totalendsharesplus = totalEndUnitsPlusAnnounced;
                if (totalendsharesplus < 0.0030)
                {
                    totalendsharesplus = 0;
                }
                double startper = (totalstartshares != 0) ? 100.0 * (distMember.StartUnits / totalstartshares) : 0.00D;
                double endper = (totalendshares != 0) ? 100.0 * (distMember.EndUnits / totalendshares) : 0.00D;
                double startperplus = (totalstartsharesplus != 0) ? 100.0 * (distMember.StartUnitsPlusAnnounced / totalstartsharesplus) : 0.00D;
                double endperplus = (totalendsharesplus != 0) ? 100.0 * (distMember.EndUnitsPlusAnnounced / totalendsharesplus) : 0.00D;

                if (Math.Abs(startper) < 0.00001 &&
                    Math.Abs(endper) < 0.00001 &&
                    Math.Abs(startperplus) < 0.00001 &&
                    Math.Abs(endperplus) < 0.00001 &&
                    !MemberHasAllocations(id))
                {
                    continue;
                }

                // The member's part of the modification is |Line4D − Line11D| × endper / 100
                // rounded to whole; e.g. 599 × 25 / 100 = 149.75 gives "150", passed as "150.00",
                // and empty text is passed as "0.00".
                string mshare = CUtils.getIntPart(System.Math.Round(System.Math.Abs(Line4D - Line11D) * endper / 100.00, 0));
                // Every kept member, resident or not, is added as a partner, with the percentage
                // formatted to two decimals using the current culture's separator.
                i1065.addPartner(
                    distMember.FirstName + " " + distMember.LastName,
                    residents.ContainsKey(id),
                    distMember.SSN,
                    System.Math.Round(endper, 2).ToString("0.00"),
                    mshare.Length > 0 ? mshare + ".00" : "0.00");

                // Create K-1
                if (!residents.ContainsKey(id))
                {
                    // Once any nonresident is found c6 stays true and c7 false; if all kept
                    // members are residents both keep the values C1065MO starts with.
                    i1065.c6 = true;
                    i1065.c7 = false;

                    // Get member qualifying income and dispersement
                    double memQualInt = GetMemberAllocation(id, TAccount.DIST_INTEREST);
                    double memQualDiv = GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
                    double memTotQualShortTerm = GetMemberAllocation(id, TAccount.DIST_US_STCG);
                    double memTotQualLongTerm = GetMemberAllocation(id, TAccount.DIST_US_LTCG);
                    double mem5ycg = GetMemberAllocation(id, TAccount.DIST_US_5YCG);
                    double memQualTaxiDevDexp = -GetMemberAllocation(id, TAccount.DIST_CHARITY);
                    double memNoQualOtherIncome = GetMemberAllocation(id, TAccount.DIST_INCOME);
                    double memNoQualOtherExpenses = -GetMemberAllocation(id, TAccount.DIST_EXPENSE);

                    CNRP_MO k1 = new CNRP_MO();
                    k1.club_name = i1065.club_name;
                    k1.club_ein = i1065.club_ein;
                    k1.member_name = distMember.FirstName + " " + distMember.LastName;
                    k1.ssn = distMember.SSN;
                    // line5 is the club's total qualifying income, interest, dividends and the
                    // three capital gain kinds, and line5_k1 is this member's part of the same
                    // sum.
                    k1.line5 = CUtils.getIntPart(QualInt + QualDiv + QualShortTerm + QualLongTerm + our5ycg);
                    k1.line5_k1 = CUtils.getIntPart(memQualInt + memQualDiv + memTotQualShortTerm + memTotQualLongTerm + mem5ycg);
                    k1.line11 = CUtils.getIntPart(NoQualOtherIncome);
                    k1.line11_k1 = CUtils.getIntPart(memNoQualOtherIncome);
                    k1.line13a = CUtils.getIntPart(QualTaxiDevDexp);
                    k1.line13a_k1 = CUtils.getIntPart(memQualTaxiDevDexp);
                    k1.line13b = CUtils.getIntPart(NoQualOtherExpenses);
                    k1.line13b_k1 = CUtils.getIntPart(memNoQualOtherExpenses);
                    // The club's own 1065 lines are copied onto each K1, so every K1 carries the
                    // same header totals.
                    k1.t_line6 = i1065.line4;
                    k1.t_line10 = i1065.line10;
                    k1.t_line13 = i1065.line13;
                    k1.t_line17 = i1065.line17;
                    k1.t_line18 = i1065.line18;
                    k1.t_line19 = i1065.line19;
                    // The member's share goes to line18 or line19 to match whichever the header
                    // used; when the two amounts are equal neither is set.
                    if (i1065.addition)
                    {
                        k1.line18 = mshare;
                    }
                    else if (i1065.subtraction)
                    {
                        k1.line19 = mshare;
                    }
                    k1.memId = id;

                    K1s.Add(k1);
                }
            }
		}

        /// <summary>
        /// Reads the stored Missouri K1 for one member; with no row it returns a new CNRP_MO with
        /// its starting values.
        /// </summary>
        public CNRP_MO getK1_MO(int MemberID)
        {
            IDbCommand sel = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX06_MO_K1 " +
                " where tmo2_club =     @club and tmo2_member=@member");
            club.DB.Param(sel, "@club", club.ID);
            club.DB.Param(sel, "@member", MemberID);
            CNRP_MO K1 = new CNRP_MO();
            using (IDataReader reader = sel.ExecuteReader())
            {
                // Only the first matching row is read, all fields come back as text, and a null
                // column makes its cast throw InvalidCastException.
                if (reader.Read())
                {
                    K1.club_name = (string)reader["tmo2_club_name"];
                    K1.club_ein = (string)reader["tmo2_club_ein"];
                    K1.member_name = (string)reader["tmo2_member_name"];
                    K1.ssn = (string)reader["tmo2_ssn"];
                    K1.line5 = (string)reader["tmo2_line5"];
                    K1.line11 = (string)reader["tmo2_line11"];
                    K1.line13a = (string)reader["tmo2_line13a"];
                    K1.line13b = (string)reader["tmo2_line13b"];
                    K1.line5_k1 = (string)reader["tmo2_line5_k1"];
                    K1.line11_k1 = (string)reader["tmo2_line11_k1"];
                    K1.line13a_k1 = (string)reader["tmo2_line13a_k1"];
                    K1.line13b_k1 = (string)reader["tmo2_line13b_k1"];
                    K1.t_line6 = (string)reader["tmo2_t_line6"];
                    K1.t_line10 = (string)reader["tmo2_t_line10"];
                    K1.t_line13 = (string)reader["tmo2_t_line13"];
                    K1.t_line17 = (string)reader["tmo2_t_line17"];
                    K1.t_line18 = (string)reader["tmo2_t_line18"];
                    K1.t_line19 = (string)reader["tmo2_t_line19"];
                    K1.line18 = (string)reader["tmo2_line18"];
                    K1.line19 = (string)reader["tmo2_line19"];
                }
            }
            return K1;
        }
        #endregion
    }
}
