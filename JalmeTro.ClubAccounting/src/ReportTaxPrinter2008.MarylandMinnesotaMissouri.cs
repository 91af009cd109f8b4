/*
 * Builds, saves and reads back the 2008 state partnership returns for Maryland, Minnesota and
 * Missouri as one part of the club's tax report printer. For Minnesota and Missouri, a public
 * method that takes form inputs first calls an overload that loads the federal 1065 and Schedule D
 * data, derives each member's percentage share from the report's unit totals, and returns an
 * in-memory return plus a list of per-member schedules. The caller then deletes the club's earlier
 * rows and inserts the new ones inside one transaction. Getter methods read one club's or one
 * member's saved row back into objects, returning an empty object when no row exists. Each select,
 * insert and delete on a state table is filtered or keyed by the club's ID, and table names are
 * built from the database prefix.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        #region MD

        /// <summary>
        /// Inserts one Maryland 510 row for this club from i510 and returns the identity value read
        /// after the insert, or 0 if that read yields no row. Text fields are bound with a
        /// 100-character string format. The four amount fields are converted from double to decimal
        /// with precision 19 and scale 6; a NaN or infinite double throws OverflowException on that
        /// conversion.
        /// </summary>
        private int Insert510_MD(C510MD i510)
        {
            int result = 0;

            // The column list and the parameter list are matched by position, so adding a field
            // means adding it at the same place in both lists and binding a parameter of the same
            // name below.
            IDbCommand cmd = club.DB.Cmd(@"insert into " + club.DB.Prefix + "ICA_TAX08_MD_510 (" +
                @"       tmd1_club           ,
       tmd1_c1_1           ,
       tmd1_c1_2           ,
       tmd1_c2_1           ,
       tmd1_c2_2           ,
       tmd1_c2_3           ,
       tmd1_c2_4           ,
       tmd1_chb_adj        ,
       tmd1_chb_passthrough,
       tmd1_club_name      ,
       tmd1_club_address   ,
       tmd1_club_city      ,
       tmd1_club_state     ,
       tmd1_club_zip       ,
       tmd1_club_ein       ,
       tmd1_date_started   ,
       tmd1_phone          ,
       tmd1_years          ,
       tmd1_residents      ,
       tmd1_non_residents  ,
       tmd1_line2          ,
       tmd1_line4          ,
       tmd1_tf_interest    ,
       tmd1_gov_interest   ) values (" + 
        @"      @club            ,
       @c1_1            ,
       @c1_2            ,
       @c2_1            ,
       @c2_2            ,
       @c2_3            ,
       @c2_4            ,
       @chb_adj         ,
       @chb_passthrough ,
       @club_name       ,
       @club_address    ,
       @club_city       ,
       @club_state      ,
       @club_zip        ,
       @club_ein        ,
       @date_started    ,
       @phone           ,
       @years           ,
       @residents       ,
       @non_residents   ,
       @line2           ,
       @line4           ,
       @tf_interest     ,
       @gov_interest    )
");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@c1_1", i510.c1_1);
            club.DB.Param(cmd, "@c1_2", i510.c1_2);
            club.DB.Param(cmd, "@c2_1", i510.c2_1);
            club.DB.Param(cmd, "@c2_2", i510.c2_2);
            club.DB.Param(cmd, "@c2_3", i510.c2_3);
            club.DB.Param(cmd, "@c2_4", i510.c2_4);
            club.DB.Param(cmd, "@chb_adj", i510.chb_adj);
            club.DB.Param(cmd, "@chb_passthrough", i510.chb_passthrough);
            club.DB.Param(cmd, "@club_name", new JalmeTro.Data.StringFormat(100), i510.club_name);
            club.DB.Param(cmd, "@club_address", new JalmeTro.Data.StringFormat(100), i510.club_address);
            club.DB.Param(cmd, "@club_city", new JalmeTro.Data.StringFormat(100), i510.club_city);
            club.DB.Param(cmd, "@club_state", new JalmeTro.Data.StringFormat(100), i510.club_state);
            club.DB.Param(cmd, "@club_zip", new JalmeTro.Data.StringFormat(100), i510.club_zip);
            club.DB.Param(cmd, "@club_ein", new JalmeTro.Data.StringFormat(100), i510.club_ein);
            club.DB.Param(cmd, "@date_started", new JalmeTro.Data.StringFormat(100), i510.date_started);
            club.DB.Param(cmd, "@phone", new JalmeTro.Data.StringFormat(100), i510.phone);
            club.DB.Param(cmd, "@years", new JalmeTro.Data.StringFormat(100), i510.years);
            club.DB.Param(cmd, "@residents", i510.residents);
            club.DB.Param(cmd, "@non_residents", i510.non_residents);
            club.DB.Param(cmd, "@line2", new Data.DecimalFormat(19, 6), (decimal)i510.line2);
            club.DB.Param(cmd, "@line4", new Data.DecimalFormat(19, 6), (decimal)i510.line4);
            club.DB.Param(cmd, "@tf_interest", new Data.DecimalFormat(19, 6), (decimal)i510.tf_interest);
            club.DB.Param(cmd, "@gov_interest", new Data.DecimalFormat(19, 6), (decimal)i510.gov_interest);
            cmd.ExecuteNonQuery();
            // The identity is read by a second command right after ExecuteNonQuery. @@IDENTITY
            // gives the most recent identity produced on the connection, so no other insert should
            // run between these two calls, or the value returned would belong to that insert.
            using (IDataReader dr1 = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (dr1.Read())
                {
                    // The value is parsed from its string form rather than cast, because
                    // @@IDENTITY comes back as a numeric (decimal) value, not an int.
                    result = int.Parse(dr1[0].ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the Member objects that have a saved Maryland K1 row for this club, in reader
        /// order. All members are loaded once, and each row's ID is matched by a linear scan that
        /// stops at the first hit. A row whose member ID is not in that list is skipped, and two
        /// rows for one member add that member twice.
        /// </summary>
        public ArrayList MembersWithK1s_MD()
        {
            IDbCommand cmd = club.DB.Cmd("select tmd2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MD_K1 " +
                    "  where tmd2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            ArrayList allMembers = club.loadAllMembers();
            ArrayList result = new ArrayList();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // The cast requires the column to hold a non-null int; DBNull or another
                    // numeric type throws InvalidCastException.
                    int memberid = (int)dr["tmd2_member"];
                    foreach (Member m in allMembers)
                    {
                        if (m.ID == memberid)
                        {
                            result.Add(m);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region MN

        /// <summary>
        /// Regenerates the Minnesota return for this club. New schedules and a new M3 row are
        /// calculated first, then the old ones are deleted and the new ones saved in one
        /// transaction. The input form's saved data is left alone.
        /// </summary>
        public void CalculateReportMN(
            String ClubName, String EIN, String Street, String City, 
            String State, String Zip, DateTime FoundingDate, String OldAddress,
            String MinnID, bool Amended, bool Final, bool LLC, 
            String TFInterest, String GovInterest,
            Hashtable ssnmembers)
        {
            // These initial values are only placeholders, because the overload assigns both out
            // parameters before it returns.
            CM3MN iM3 = new CM3MN();
            ArrayList K1s = new ArrayList();

            // calculating
            CalculateReportMN(ClubName, EIN, Street, City, State, Zip, FoundingDate, OldAddress, 
                MinnID, Amended, Final, LLC, TFInterest, GovInterest, ssnmembers, out iM3, out K1s);
            // The calculation finishes before the transaction opens, so a failure in Load or in
            // the member loop writes nothing. Inside the transaction, K1 rows are deleted before
            // the M3 row, and the M3 row is inserted before the K1 rows.
            using (club.DB.BeginTran())
            {
                // remove all previous reports (xmlreport for the input form don't remove)
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_MN_K1 where tmn2_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_MN_M3 where tmn1_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                // The identity returned by InsertM3_MN is not used here.
                InsertM3_MN(iM3);
                foreach (CKPI_MN k1 in K1s)
                {
                    InsertK1_MN(k1);
                }
                // Only this call commits. An exception in any delete or insert skips it and leaves
                // the using block without committing.
                club.DB.CommitTran();
            }
        }

        /// <summary>
        /// Computes the Minnesota M3 header and one CKPI_MN for each member who holds units or has
        /// allocations. It writes nothing to the state tables. The caller gets both results through
        /// the out parameters and decides whether to save them.
        /// </summary>
        public void CalculateReportMN(
            String ClubName, String EIN, String Street, String City, 
            String State, String Zip, DateTime FoundingDate, String OldAddress,
            String MinnID, bool Amended, bool Final, bool LLC, 
                String TFInterest, String GovInterest,
                Hashtable ssnmembers,
            out CM3MN iM3, out ArrayList K1s)
        {
            C1065 i1065 = new C1065();
            CSchedD iSchedD = new CSchedD();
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
            iM3.c1_1 = Amended;//Amended
            iM3.c1_2 = Final;    //final
            iM3.c1_3 = LLC;   //LLC
            // c1_4 is set only when the founding date falls in 2008, the year of this return;
            // otherwise it keeps its default.
            if (FoundingDate.Year == 2008)
            {
                iM3.c1_4 = true;
            }

            K1s = new ArrayList();
            // Members is keyed by member ID, and each value is cast to DistMember, so a value of
            // any other type throws InvalidCastException.
            foreach (int memid in Members.Keys)
            {
                var member = ((DistMember)Members[memid]);
                

                CKPI_MN k1 = new CKPI_MN();

                // The club totals are the same for every member; they are copied on each pass so
                // the end totals can be zeroed locally. An end total under 0.003 units counts as
                // zero, which makes the matching percentage 0 instead of dividing by a tiny
                // remainder. For example, a totalEndUnits of 0.002 gives endPercent 0 for every
                // member.
                double startUnits = totalStartUnits;
                double endUnits = totalEndUnits;
                if (endUnits < 0.003)
                {
                    endUnits = 0;
                }
                double startUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
                double endUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (endUnitsPlusAnnounced < 0.003)
                {
                    endUnitsPlusAnnounced = 0;
                }
                // Percentages are on a scale of 100: a member with 25 end units out of a 200-unit
                // total gets endPercent = 100 × 25 / 200 = 12.5. A zero total yields 0 instead of
                // a division.
                double startPercent = startUnits != 0 
                        ? (100.0 * member.StartUnits / startUnits) : 0;
                double endPercent = endUnits != 0 
                        ? (100.0 * member.EndUnits / endUnits) : 0;
                double startPercentPlusAnnounced = startUnitsPlusAnnounced != 0 
                        ? (100.0 * member.StartUnitsPlusAnnounced / startUnitsPlusAnnounced) : 0;
                double endPercentPlusAnnounced = endUnitsPlusAnnounced != 0 
                        ? (100.0 * member.EndUnitsPlusAnnounced / endUnitsPlusAnnounced) : 0;

                // A member gets a K1 if any of the four percentages is at least 0.00001 in
                // magnitude, or if MemberHasAllocations returns true. A member who held units at
                // the start but none at the end still qualifies, and then gets a share of 0 and
                // interest amounts of 0, since both use only endPercent.
                if (!(Math.Abs(startPercent) < 0.00001)
                    || !(Math.Abs(endPercent) < 0.00001)
                    || !(Math.Abs(startPercentPlusAnnounced) < 0.00001)
                    || !(Math.Abs(endPercentPlusAnnounced) < 0.00001)
                    || MemberHasAllocations(memid))
                {

                    // TryParse with NumberStyles.Number and a null provider uses the current
                    // culture and accepts thousands separators, as in "1,234.50". Empty, null or
                    // unparsable text leaves 0. The same two inputs are parsed again on every
                    // qualifying member.
                    double tfInteres = 0;
                    double.TryParse(TFInterest,
                        System.Globalization.NumberStyles.Number, null, out tfInteres);
                    double govInterest = 0;
                    double.TryParse(GovInterest,
                        System.Globalization.NumberStyles.Number, null, out govInterest);

                    // Only the end-of-year percentage apportions interest. With TFInterest "1,000"
                    // and endPercent 12.5, tfkpi and line1 are 1000 × 12.5 / 100 = 125.
                    double tfkpi = tfInteres * endPercent / 100.0;
                    double govkpi = govInterest * endPercent / 100.0;

                    k1.club_ein = EIN;
                    k1.club_name = ClubName;
                    k1.club_address = Street;
                    k1.club_city = City;
                    k1.club_state = State;
                    k1.club_zip = Zip;

                    k1.name = member.FirstName + " " + member.LastName;
                    // An empty SSN is filled from ssnmembers when that table has the member's ID.
                    // A null SSN is not filled, since only the empty string is checked. The fill
                    // is written back onto member before k1.ssn copies it.
                    if (member.SSN == "" && ssnmembers.ContainsKey(memid))
                    {
                        member.SSN = (string)ssnmembers[memid];
                    }
                    k1.ssn = member.SSN;
                    // Street2 is joined after a space even when it is empty, which leaves a
                    // trailing space in the address.
                    k1.address = member.Street1 + " " + member.Street2;
                    k1.city = member.City;
                    k1.state = member.State;
                    k1.zip = member.Zip;

                    k1.amended = Amended;
                    // A share under 0.000001 is stored as 0; this also turns any negative share
                    // into 0.
                    k1.share = endPercent;
                    if (k1.share < 0.000001)
                    {
                        k1.share = 0;
                    }
                    k1.line1 = (tfkpi);
                    k1.line6 = (govkpi);
                    k1.memId = memid;

                    K1s.Add(k1);
                }
            }
            // num_of_partners counts only the members that received a K1 in the loop above, not
            // every entry in Members.
            iM3.num_of_partners = K1s.Count;
        }



        /// <summary>
        /// Reads this member's saved Minnesota K1 row. If there is no row, a new CKPI_MN with
        /// default fields is returned, so callers cannot tell a missing row from an empty one. Only
        /// the first row is read. Each cast assumes a non-null column of that exact type; a DBNull
        /// throws InvalidCastException. The amounts are stored as decimal and converted back to
        /// double. memId is not set from the row.
        /// </summary>
        public CKPI_MN getKPI_MN(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MN_K1 " +
                    "  where tmn2_club = @club and tmn2_member = @member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            CKPI_MN result = new CKPI_MN();
            using (IDataReader dr1 = cmd.ExecuteReader())
            {
                if (dr1.Read())
                {
                    result.name = ((String)dr1["tmn2_name"]);
                    result.address = (String)dr1["tmn2_address"];
                    result.city = (String)dr1["tmn2_city"];
                    result.state = (String)dr1["tmn2_state"];
                    result.zip = (String)dr1["tmn2_zip"];
                    result.ssn = (String)dr1["tmn2_ssn"];
                    result.club_name = (String)dr1["tmn2_club_name"];
                    result.club_address = (String)dr1["tmn2_club_address"];
                    result.club_city = (String)dr1["tmn2_club_city"];
                    result.club_state = (String)dr1["tmn2_club_state"];
                    result.club_zip = (String)dr1["tmn2_club_zip"];
                    result.club_ein = (String)dr1["tmn2_club_ein"];

                    result.amended = (Boolean)dr1["tmn2_amended"];
                    result.share = (double)(decimal)dr1["tmn2_share"];
                    result.line1 = (double)(decimal)dr1["tmn2_line1"];
                    result.line6 = (double)(decimal)dr1["tmn2_line6"];
                }
            }
            return result;
        }

        /// <summary>
        /// Reads this club's saved M3 row into a new CM3MN. If no row exists, the defaults are
        /// returned unchanged. The casts require non-null columns of the stated types, and
        /// num_of_partners must be stored as an int.
        /// </summary>
        public CM3MN getM3_MN()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MN_M3 " +
                    "  where tmn1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            CM3MN result = new CM3MN();
            using (IDataReader dr1 = cmd.ExecuteReader())
            {
                if (dr1.Read())
                {
                    result.c1_1 = ((Boolean)dr1["tmn1_c1_1"]);
                    result.c1_2 = (Boolean)dr1["tmn1_c1_2"];
                    result.c1_3 = (Boolean)dr1["tmn1_c1_3"];
                    result.c1_4 = (Boolean)dr1["tmn1_c1_4"];
                    result.club_name = (String)dr1["tmn1_club_name"];
                    result.club_address = (String)dr1["tmn1_club_address"];
                    result.club_city = (String)dr1["tmn1_club_city"];
                    result.club_state = (String)dr1["tmn1_club_state"];
                    result.club_zip = (String)dr1["tmn1_club_zip"];
                    result.minn_id = (String)dr1["tmn1_minn_id"];
                    result.club_ein = (String)dr1["tmn1_club_ein"];
                    result.old_address = (String)dr1["tmn1_old_address"];
                    result.num_of_partners = (int)dr1["tmn1_num_of_partners"];
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when at least one M3 row exists for this club, which CalculateReportMN
        /// produces on a successful save. Returning from inside the using block still disposes the
        /// reader.
        /// </summary>
        public Boolean AlreadyGenerated_MN()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MN_M3 " +
                    "  where tmn1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader dr1 = cmd.ExecuteReader())
            {
                if (dr1.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one Minnesota K1 row for k1.memId under this club. It is called only within
        /// CalculateReportMN's transaction, after the old rows are deleted. share, line1 and line6
        /// are converted from double to decimal for the 19,6 format, and a NaN or infinite value
        /// throws OverflowException there.
        /// </summary>
        private void InsertK1_MN(CKPI_MN k1)
        {
            int tmn2_member = k1.memId;
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX08_MN_K1 (" +
                "    tmn2_club         , 	tmn2_member       , " +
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
                "   @club         , 	@member       , " +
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
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", tmn2_member);
            club.DB.Param(cmd, "@name        ", new Data.StringFormat(100), k1.name);
            club.DB.Param(cmd, "@address     ", new Data.StringFormat(100), k1.address);
            club.DB.Param(cmd, "@city        ", new Data.StringFormat(100), k1.city);
            club.DB.Param(cmd, "@state       ", new Data.StringFormat(100), k1.state);
            club.DB.Param(cmd, "@zip         ", new Data.StringFormat(100), k1.zip);
            club.DB.Param(cmd, "@ssn         ", new Data.StringFormat(100), k1.ssn);
            club.DB.Param(cmd, "@club_name   ", new Data.StringFormat(100), k1.club_name);
            club.DB.Param(cmd, "@club_address", new Data.StringFormat(100), k1.club_address);
            club.DB.Param(cmd, "@club_city   ", new Data.StringFormat(100), k1.club_city);
            club.DB.Param(cmd, "@club_state  ", new Data.StringFormat(100), k1.club_state);
            club.DB.Param(cmd, "@club_zip    ", new Data.StringFormat(100), k1.club_zip);
            club.DB.Param(cmd, "@club_ein    ", new Data.StringFormat(100), k1.club_ein);
            club.DB.Param(cmd, "@amended", k1.amended);
            club.DB.Param(cmd, "@share       ", new Data.DecimalFormat(19, 6), (decimal)k1.share);
            club.DB.Param(cmd, "@line1       ", new Data.DecimalFormat(19, 6), (decimal)k1.line1);
            club.DB.Param(cmd, "@line6       ", new Data.DecimalFormat(19, 6), (decimal)k1.line6);
            cmd.ExecuteNonQuery();
        }

        private int InsertM3_MN(CM3MN iM3)
        {
            int result = 0;

            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX08_MN_M3 (" +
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
                @"      @club,
       @c1_1 ,
       @c1_2 ,
       @c1_3 ,
       @c1_4 ,
       @club_name      ,
       @club_address   ,
       @club_city      ,
       @club_state     ,
       @club_zip       ,
       @minn_id        ,
       @club_ein       ,
       @old_address    ,
       @num_of_partners )
");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@c1_1", iM3.c1_1);
            club.DB.Param(cmd, "@c1_2", iM3.c1_2);
            club.DB.Param(cmd, "@c1_3", iM3.c1_3);
            club.DB.Param(cmd, "@c1_4", iM3.c1_4);
            club.DB.Param(cmd, "@club_name      ", new Data.StringFormat(100), iM3.club_name);
            club.DB.Param(cmd, "@club_address   ", new Data.StringFormat(100), iM3.club_address);
            club.DB.Param(cmd, "@club_city      ", new Data.StringFormat(100), iM3.club_city);
            club.DB.Param(cmd, "@club_state     ", new Data.StringFormat(100), iM3.club_state);
            club.DB.Param(cmd, "@club_zip       ", new Data.StringFormat(100), iM3.club_zip);
            club.DB.Param(cmd, "@minn_id        ", new Data.StringFormat(100), iM3.minn_id);
            club.DB.Param(cmd, "@club_ein       ", new Data.StringFormat(100), iM3.club_ein);
            club.DB.Param(cmd, "@old_address    ", new Data.StringFormat(100), iM3.old_address);
            club.DB.Param(cmd, "@num_of_partners", iM3.num_of_partners);
            cmd.ExecuteNonQuery();
            // As in Insert510_MD, the identity must be read before any other insert runs on the
            // connection.
            using (IDataReader dr1 = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (dr1.Read())
                {
                    result = int.Parse(dr1[0].ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Same lookup as MembersWithK1s_MD, but over the Minnesota K1 table. The result follows
        /// reader order, unknown IDs are skipped, and repeated rows repeat the member.
        /// </summary>
        public ArrayList MembersWithK1s_MN()
        {
            IDbCommand cmd = club.DB.Cmd("select tmn2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MN_K1 " +
                    "  where tmn2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            ArrayList allMembers = club.loadAllMembers();
            ArrayList result = new ArrayList();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    int memberid = (int)dr["tmn2_member"];
                    foreach (Member m in allMembers)
                    {
                        if (m.ID == memberid)
                        {
                            result.Add(m);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region MO

        /// <summary>
        /// Regenerates the Missouri return. The new return and schedules are calculated first; then
        /// attachment rows, schedules and the 1065 row are deleted in that order and the new ones
        /// are saved, all in one transaction.
        /// </summary>
        public void CalculateReportMO(
            String ClubName, String EIN, String Street, String City, String State, String Zip,
            bool NewAddress, bool Amended, bool Final, String Line4, String Line11,
            System.Collections.Hashtable ssnmembers,
            Hashtable residents)
        {
            // Placeholders only; the overload assigns both out parameters.
            C1065MO i1065 = new C1065MO();
            CSchedD iSchedD = new CSchedD();
            ArrayList K1nrs = new ArrayList();

            CalculateReportMO(ClubName, EIN, Street, City, State, Zip,
                NewAddress, Amended, Final, Line4, Line11, ssnmembers, residents, 
                out i1065, out K1nrs);
            
            // As with Minnesota, the calculation completes before BeginTran, so a load or parse
            // failure leaves the saved rows untouched. ATT1 rows are deleted here, but this method
            // inserts no new ones.
            using (club.DB.BeginTran())
            {
                // remove all previous reports (xmlreport for the input form don't remove)
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_MO_1065_ATT1 " +
                    "        where tmo3_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
            
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_MO_K1 " +
                    "       where tmo2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_MO_1065 " +
                    "      where tmo1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                //Insert1065_MO
                Insert1065_MO(i1065);
                // K1nrs holds entries only for non-resident members, so residents get no saved
                // Missouri K1 row.
                foreach (CNRP_MO k1 in K1nrs)
                {
                    InsertK1_MO(k1);
                }
                club.DB.CommitTran();
            }
        }

        /// <summary>
        /// Computes the Missouri 1065 return from the two entered amounts and lists every
        /// qualifying member as a partner on it. It also builds a CNRP_MO schedule for each
        /// qualifying member who is not in residents. residents is used only for its keys; a member
        /// counts as resident when the member's ID is present.
        /// </summary>
        public void CalculateReportMO(
            String ClubName, String EIN, String Street, String City, String State, String Zip,
            bool NewAddress, bool Amended, bool Final, String Line4, String Line11,
            System.Collections.Hashtable ssnmembers,
            Hashtable residents,
            out C1065MO i1065, out ArrayList K1s)
        {
            C1065 _i1065 = new C1065();
            CSchedD iSchedD = new CSchedD();
            Load(_i1065, iSchedD);

            i1065 = new C1065MO();

            // Empty or unparsable Line4 or Line11 text leaves 0. Math.Round with no mode rounds
            // halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4, and whole-dollar
            // figures are compared below.
            double d4 = 0;
            double d11 = 0;
            double.TryParse(Line4,
                System.Globalization.NumberStyles.Number, null, out d4);
            double.TryParse(Line11,
                System.Globalization.NumberStyles.Number, null, out d11);

            i1065.is_final = Final;
            i1065.is_amended = Amended;
            i1065.is_name_change = NewAddress;
            d4 = Math.Round(d4, 0);
            d11 = Math.Round(d11, 0);
            i1065.line4 = CUtils.getIntPart(d4);
            i1065.line6 = i1065.line4;
            i1065.line10 = i1065.line4;
            i1065.line11 = CUtils.getIntPart(d11);
            i1065.line13 = i1065.line11;
            i1065.line17 = i1065.line11;
            // The sign of the difference chooses the line. With Line4 1,500 and Line11 900, line18
            // gets 600 and addition is set. With the values reversed, line19 gets 600 and
            // subtraction is set. When they are equal, neither line nor flag is set.
            if (d4 - d11 > 0)
            {
                i1065.line18 = CUtils.getIntPart(d4 - d11);
                i1065.addition = true;
            }
            else
                if (d4 - d11 < 0)
                {
                    i1065.line19 = CUtils.getIntPart(d11 - d4);
                    i1065.subtraction = true;
                }

            // GENERAL INFORMATION
            i1065.club_name = ClubName;
            i1065.club_addr1 = Street;
            // The comma and State are dropped when State is empty: City "Town", State "" and Zip
            // "12345" give "Town 12345".
            i1065.club_addr2 = City + (State == "" ? "" : ", " + State) + " " + Zip;
            i1065.club_ein = EIN;

            // 4. Check Applicable Box(es) and Attach Additional Schedules and Attachments as Required
            i1065.c4 = ((Line4.Length > 0)||(Line11.Length > 0));
            i1065.c5 = !i1065.c4;

            // The club-wide distribution totals are gathered once before the member loop. They are
            // copied unchanged into every non-resident schedule, next to that member's own
            // allocation of the same accounts.
            double i = GetDistributionTotal(TAccount.DIST_INTEREST);
            double d = GetDistributionTotal(TAccount.DIST_DIVIDEND) 
                + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);    
                // Schedule D with Sales of Securities and Worthless Securities
                // Or with Reinvested Dividends
            double wc_st = GetDistributionTotal(TAccount.DIST_US_STCG);
            double wc_lt = GetDistributionTotal(TAccount.DIST_US_LTCG);
            // Worthless Securities with Long Term Holding
            double wc_ghso = GetDistributionTotal(TAccount.DIST_US_5YCG);
            // Worthless Securities with Long Term Holding (held more than 5 years)
            double oci = -GetDistributionTotal(TAccount.DIST_CHARITY); // Contribution to...
                // Other - Description: Contribution to the Missouri Common Cents Check-Off
            double rai = GetDistributionTotal(TAccount.DIST_INCOME);
            double rae = -GetDistributionTotal(TAccount.DIST_EXPENSE);


            K1s = new ArrayList();
            foreach (int memid in Members.Keys)
            {
                var member = ((DistMember)Members[memid]);
                // The SSN fill runs before the eligibility test, so it applies to every member in
                // Members, not only those who get listed.
                if (member.SSN == "" && ssnmembers.ContainsKey(memid))
                {
                    member.SSN = (string)ssnmembers[memid];
                }

                // The unit totals, the 0.003 cut-off and the four percentages work the same way as
                // in the Minnesota calculation.
                double startUnits = totalStartUnits;
                double endUnits = totalEndUnits;
                if (endUnits < 0.003)
                {
                    endUnits = 0;
                }
                double startUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
                double endUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (endUnitsPlusAnnounced < 0.003)
                {
                    endUnitsPlusAnnounced = 0;
                }
                double startPercent = startUnits != 0 ? (100.0 * member.StartUnits / startUnits) : 0;
                double endPercent = endUnits != 0 ? (100.0 * member.EndUnits / endUnits) : 0;
                double startPercentPlusAnnounced =
                        startUnitsPlusAnnounced != 0 ? (100.0 * member.StartUnitsPlusAnnounced / startUnitsPlusAnnounced) : 0;
                double endPercentPlusAnnounced =
                         endUnitsPlusAnnounced != 0 ? (100.0 * member.EndUnitsPlusAnnounced / endUnitsPlusAnnounced) : 0;

                // The same eligibility rule as Minnesota applies. Every qualifying member is added
                // as a partner on the return, whether resident or not.
                if (!(Math.Abs(startPercent) < 0.00001)
                    || !(Math.Abs(endPercent) < 0.00001)
                    || !(Math.Abs(startPercentPlusAnnounced) < 0.00001)
                    || !(Math.Abs(endPercentPlusAnnounced) < 0.00001)
                    || MemberHasAllocations(memid))
                {
                    // The member's part of the Line4 to Line11 gap is rounded to whole dollars.
                    // With a gap of 600 and endPercent 12.5, it is 75, passed as "75.00" alongside
                    // a percentage of "12.50". An empty result from getIntPart is passed as
                    // "0.00".
                    String line13 = CUtils.getIntPart(Math.Round(Math.Abs(d4 - d11) * endPercent / 100.0, 0));
                    
                    i1065.addPartner(
                        member.FirstName + " " + member.LastName,
                        (residents.ContainsKey(memid)),
                        member.SSN,
                        Math.Round(endPercent, 2).ToString("0.00"),
                        line13 == "" ? "0.00" : line13 + ".00");

                    // Any one non-resident sets c6 and clears c7 on the return. If no member is a
                    // non-resident, both keep whatever values C1065MO starts with.
                    if (!residents.ContainsKey(memid))
                    {
                        // Non-resident Partners
                        i1065.c6 = true;
                        i1065.c7 = false;

                        // These are the member's own allocations of the same accounts used for the
                        // club totals above, with charity and expense negated in the same way.
                        double r_i = GetMemberAllocation(memid, TAccount.DIST_INTEREST);
                        double r_d = GetMemberAllocation(memid, TAccount.DIST_DIVIDEND)
                            + GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);    
                            // Schedule D with Sales of Securities and Worthless Securities
                            // Or with Reinvested Dividends
                        double r_wc_st = GetMemberAllocation(memid, TAccount.DIST_US_STCG);
                        double r_wc_lt = GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
                        // Worthless Securities with Long Term Holding
                        double r_wc_ghso = GetMemberAllocation(memid, TAccount.DIST_US_5YCG);
                        // Worthless Securities with Long Term Holding (held more than 5 years)
                        double r_oci = -GetMemberAllocation(memid, TAccount.DIST_CHARITY); // Contribution to...
                            // Other - Description: Contribution to the Missouri Common Cents Check-Off
                        double r_rai = GetMemberAllocation(memid, TAccount.DIST_INCOME);
                        double r_rae = -GetMemberAllocation(memid, TAccount.DIST_EXPENSE);

                        CNRP_MO k1 = new CNRP_MO();

                        k1.club_name = i1065.club_name;
                        k1.club_ein = i1065.club_ein;
                        k1.member_name = member.FirstName + " " + member.LastName;
                        k1.ssn = member.SSN;

                        // Each line pairs the club total with the member's allocated amount. The
                        // _k1 fields hold the member's part, and the plain fields repeat the club
                        // figure on every schedule.
                        k1.line5 = CUtils.getIntPart(i + d + wc_st + wc_lt + wc_ghso); // Scheduled D
                        k1.line5_k1 = CUtils.getIntPart(r_i + r_d + r_wc_st + r_wc_lt + r_wc_ghso);
                        k1.line11 = CUtils.getIntPart(rai); // Other Info: Excess of Revenues
                        k1.line11_k1 = CUtils.getIntPart(r_rai);
                        k1.line13a = CUtils.getIntPart(oci); // Other Info: Other
                        k1.line13a_k1 = CUtils.getIntPart(r_oci);
                        k1.line13b = CUtils.getIntPart(rae);
                        k1.line13b_k1 = CUtils.getIntPart(r_rae);

                        // The return's totals are copied onto each schedule. t_line6 takes line4,
                        // which holds the same value as line6.
                        k1.t_line6 = i1065.line4;
                        k1.t_line10 = i1065.line10;
                        k1.t_line13 = i1065.line13;
                        k1.t_line17 = i1065.line17;
                        k1.t_line18 = i1065.line18;
                        k1.t_line19 = i1065.line19;
   
                        // The member's line13 amount goes to line18 when the return is an addition
                        // and to line19 when it is a subtraction. When Line4 and Line11 round to
                        // the same value, neither field is set.
                        if (i1065.addition) k1.line18 = line13;
                        else if (i1065.subtraction) k1.line19 = line13;

                        k1.memId = memid;

                        K1s.Add(k1);
                    }
                }
            }
        }

        /// <summary>
        /// Reads this member's saved Missouri K1 row. If there is no row, a new CNRP_MO with
        /// default fields is returned. Every column is cast to String, so a DBNull in any of them
        /// throws InvalidCastException. memId is not set from the row.
        /// </summary>
        public CNRP_MO getK1_MO(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MO_K1 " +
                    "  where tmo2_club =      @club and tmo2_member=@member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            CNRP_MO result = new CNRP_MO();
            using (IDataReader dr1 = cmd.ExecuteReader())
            {
                if (dr1.Read())
                {
                    result.club_name = (String)dr1["tmo2_club_name"];
                    result.club_ein = (String)dr1["tmo2_club_ein"];
                    result.member_name = (String)dr1["tmo2_member_name"];
                    result.ssn = (String)dr1["tmo2_ssn"];
                    result.line5 = (String)dr1["tmo2_line5"];
                    result.line11 = (String)dr1["tmo2_line11"];
                    result.line13a = (String)dr1["tmo2_line13a"];
                    result.line13b = (String)dr1["tmo2_line13b"];
                    result.line5_k1 = (String)dr1["tmo2_line5_k1"];
                    result.line11_k1 = (String)dr1["tmo2_line11_k1"];
                    result.line13a_k1 = (String)dr1["tmo2_line13a_k1"];
                    result.line13b_k1 = (String)dr1["tmo2_line13b_k1"];
                    result.t_line6 = (String)dr1["tmo2_t_line6"];
                    result.t_line10 = (String)dr1["tmo2_t_line10"];
                    result.t_line13 = (String)dr1["tmo2_t_line13"];
                    result.t_line17 = (String)dr1["tmo2_t_line17"];
                    result.t_line18 = (String)dr1["tmo2_t_line18"];
                    result.t_line19 = (String)dr1["tmo2_t_line19"];
                    result.line18 = (String)dr1["tmo2_line18"];
                    result.line19 = (String)dr1["tmo2_line19"];
                }
            }
            return result;
        }
        #endregion
    }
}
