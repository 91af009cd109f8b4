/*
 * Builds, stores and reads back 2009 state partnership tax forms for one club: a Maryland 510 row,
 * the Minnesota M3 with its per-member K1 records, and the Missouri 1065 with non-resident member
 * records. Each public CalculateReport method first calls its overload with out parameters, which
 * runs Load, copies the caller's header fields onto the form object, then walks the Members table
 * and turns unit holdings into percentage shares. A member gets a record only when one of its four
 * start or end shares is non-zero or MemberHasAllocations reports allocations for it. The saving
 * overload then opens one transaction, deletes the club's earlier rows and inserts the fresh form
 * and member rows. The get, MembersWithK1s and AlreadyGenerated_MN methods read those rows back by
 * club id and member id.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	#region CReport2009 Class

	public partial class ReportTaxPrinter2009 : Report
	{
        #region M510 DAL

        /// <summary>
        /// Writes one Maryland 510 row for the current club from the C510MD fields and returns the
        /// identity value the database reports for it, or 0 when the identity query yields no row.
        /// </summary>
        private int Insert510_MD(C510MD i510)
        {
            int ITax509Id = 0; // Id for the Guy

            // Save it in the DB
            IDbCommand c = club.DB.Cmd("insert into " + club.DB.Prefix + @"ICA_TAX09_MD_510 (
       tmd1_club           ,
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
       tmd1_gov_interest   ) values (
      @club            ,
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
       @gov_interest    )");

            // Parameters ...
            club.DB.Param(c, "@club", club.ID);
            
            // The checkbox-style values, the adjustment flags and the resident counts go in
            // without a format object, unlike the text columns and the four money columns below.
            club.DB.Param(c, "@c1_1", i510.c1_1);
            club.DB.Param(c, "@c1_2", i510.c1_2);
            
            club.DB.Param(c, "@c2_1", i510.c2_1);
            club.DB.Param(c, "@c2_2", i510.c2_2);
            club.DB.Param(c, "@c2_3", i510.c2_3);
            club.DB.Param(c, "@c2_4", i510.c2_4);
            
            club.DB.Param(c, "@chb_adj", i510.chb_adj);
            club.DB.Param(c, "@chb_passthrough", i510.chb_passthrough);

            club.DB.Param(c, "@club_name", new StringFormat(100), i510.club_name);
            club.DB.Param(c, "@club_address", new StringFormat(100), i510.club_address);
            club.DB.Param(c, "@club_city", new StringFormat(100), i510.club_city);
            club.DB.Param(c, "@club_state", new StringFormat(100), i510.club_state);
            club.DB.Param(c, "@club_zip", new StringFormat(100), i510.club_zip);
            club.DB.Param(c, "@club_ein", new StringFormat(100), i510.club_ein);

            club.DB.Param(c, "@date_started", new StringFormat(100), i510.date_started);
            club.DB.Param(c, "@phone", new StringFormat(100), i510.phone);
            club.DB.Param(c, "@years", new StringFormat(100), i510.years);
            
            club.DB.Param(c, "@residents", i510.residents);
            club.DB.Param(c, "@non_residents", i510.non_residents);
            
            // The explicit double to decimal casts throw OverflowException for NaN, infinite or
            // out-of-range values, so these four amounts must be finite numbers.
            club.DB.Param(c, "@line2", new DecimalFormat(19, 6), (decimal)i510.line2);
            club.DB.Param(c, "@line4", new DecimalFormat(19, 6), (decimal)i510.line4);
            club.DB.Param(c, "@tf_interest", new DecimalFormat(19, 6), (decimal)i510.tf_interest);
            club.DB.Param(c, "@gov_interest", new DecimalFormat(19, 6), (decimal)i510.gov_interest);
            
            c.ExecuteNonQuery();

            // The new id comes from a separate select of @@IDENTITY, so it has to run right after
            // ExecuteNonQuery on the same connection. It is parsed from its string form, which
            // works whatever numeric type the provider returns.
            using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (r.Read())
                {
                    ITax509Id = int.Parse(r[0].ToString());
                }
            }

            return ITax509Id;
        }

        #endregion M510 DAL

        #region Maryland Report Functions

        /// <summary>
        /// Get the list of all Members that have K1s
        /// Will need this if in the future we want to 
        /// generate reports in bulk for members
        /// </summary>
        /// <returns></returns>
        public ArrayList MembersWithK1s_MD()
        {
            // Returns the Member objects for every Maryland K1 row stored for this club, in the
            // order the rows are read.
            IDbCommand r = club.DB.Cmd(@"select tmd2_member
                                       from " + club.DB.Prefix + @"ICA_TAX09_MD_K1
                                       where tmd2_club = @club");
            club.DB.Param(r, "@club", club.ID);
            // All club members are loaded once, and each row's member id is then matched against
            // them by a linear search. Ids with no matching member are skipped, and an id stored
            // twice appears twice in the result.
            ArrayList master = club.loadAllMembers();
            ArrayList K1s = new ArrayList();

            // Loop it over ...
            using (IDataReader z = r.ExecuteReader())
            {
                while (z.Read())
                {
                    // This cast needs tmd2_member to come back as a non-null int.
                    int memID = (int)z["tmd2_member"];
                    foreach (Member mi in master)
                    {
                        if (mi.ID == memID)
                        {
                            K1s.Add(mi);
                            break;
                        }
                    }
                }
            }
            return K1s;
        }

        #endregion Maryland Report Functions

        #region Minnesota Reports Functions

        /// <summary>
        /// Saves the report to DB
        /// DELETES ALL REPORTS FOR GIVEN CLUB
        /// </summary>
        public void CalculateReportMN(string ClubName, string EIN, string Street, string City, string State, string Zip, 
            DateTime FoundingDate, string OldAddress, string MinnID, bool Amended, bool Final, bool LLC, 
            string TFInterest, string GovInterest, Hashtable ssnmembers)
        {
            // Declare some stuff
            CM3MN iM3 = new CM3MN();
            // Both values are overwritten by the out arguments of the calculating overload, which
            // runs before the transaction opens. Only the deletes and inserts below happen inside
            // it.
            ArrayList K1s = new ArrayList();

            // calcurate the reports
            CalculateReportMN(ClubName, EIN, Street, City, State, Zip, FoundingDate, OldAddress, MinnID, Amended, Final,  LLC, TFInterest, GovInterest, ssnmembers, out iM3, out K1s);

            // Save em to DB
            using (club.DB.BeginTran())
            {
                // First delete all previusly saved reports
                IDbCommand c = club.DB.Cmd("delete from " + club.DB.Prefix + @"ICA_TAX09_MN_K1 where tmn2_club = @club");
                // The old K1 rows and then the M3 row are removed before any insert. Running the
                // save again for the same club therefore replaces the previous report instead of
                // adding a second copy.
                club.DB.Param(c, "@club", club.ID);
                c.ExecuteNonQuery();
                c = club.DB.Cmd("delete from " + club.DB.Prefix + @"ICA_TAX09_MN_M3 where tmn1_club = @club");
                club.DB.Param(c, "@club", club.ID);
                c.ExecuteNonQuery();

                // The id returned by InsertM3_MN is not kept. The K1 rows carry the club and
                // member ids, not a link to the M3 row.
                InsertM3_MN(iM3);
                foreach (CKPI_MN ki in K1s)
                {
                    InsertK1_MN(ki);
                }
                // Commit is reached only after every delete and insert has run without throwing.
                club.DB.CommitTran();
            } // using
        }

        /// <summary>
        /// Main function to caclurate the report ...
        /// </summary>
        public void CalculateReportMN(string ClubName, string EIN, string Street, string City, string State, string Zip, 
            DateTime FoundingDate, string OldAddress, string MinnID, bool Amended, bool Final, bool LLC, 
            string TFInterest, string GovInterest, Hashtable ssnmembers,
            out CM3MN iM3, out ArrayList K1s)
        {
            // Copied from 8879 Report
            C1065 r1065 = new C1065();
            // Load receives both objects and runs before the member loop, which reads Members and
            // the unit totals.
            CSchedD d1065 = new CSchedD();
            // Load stuff
            Load(r1065, d1065);

            // Create return value VM3
            iM3 = new CM3MN();
            // The header fields are copied unchanged from the caller. Amended, Final and LLC
            // become the c1_1, c1_2 and c1_3 flags.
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
            // c1_4 is set only when the founding date falls in 2009; otherwise it keeps the value
            // a new CM3MN gives it.
            if (FoundingDate.Year == 2009)
                iM3.c1_4 = true;
            // K1s!!!!!!

            // Prep some values
            K1s = new ArrayList();
            DistMember dm;
            CKPI_MN kpi;
            // The totals are kept in two forms, units alone and units plus announced units, which
            // gives four percentages per member.
            double sumStart, sumEnd; // Sum of all shares, need it to calculate the %
            double nsumStart, nsumEnd; // Sum of all shares, need it to calculate the %
            double sumsStart, sumsEnd; // Sum of all shares, need it to calculate the %
            double nsumsStart, nsumsEnd; // Sum of all shares, need it to calculate the %
            double res, tt_interest, line1, line6;
            // Loop over all members
            foreach (int key in Members.Keys)
            {
                dm = (DistMember)Members[key];
                kpi = new CKPI_MN();
                sumStart = totalStartUnits;
                sumEnd = totalEndUnits;
                // Any end total below 0.003, negative ones included, counts as zero, so every
                // member's end share then becomes 0. For example, a total of 0.002 units gives
                // sumsEnd 0 for all members.
                if (sumEnd < 0.003) sumEnd = 0;
                nsumStart = totalStartUnitsPlusAnnounced; 
                nsumEnd = totalEndUnitsPlusAnnounced;
                if (nsumEnd < 0.003) nsumEnd = 0;
                // Shares are percentages. A member with 25 end units out of 200 gets 100 * 25 /
                // 200 = 12.5, and a zero total gives 0 instead of dividing.
                sumsStart = (sumStart != 0) ? 100 * dm.StartUnits / sumStart : 0;
                sumsEnd = (sumEnd != 0) ? 100 * dm.EndUnits / sumEnd : 0;
                nsumsStart = (nsumStart != 0) ? 100 * dm.StartUnitsPlusAnnounced / nsumStart : 0;
                // The test below treats a share under 0.00001 in absolute value as zero. A member
                // is kept if any of the four shares is non-zero or if MemberHasAllocations(key) is
                // true.
                nsumsEnd = (nsumEnd != 0) ? 100 * dm.EndUnitsPlusAnnounced / nsumEnd : 0;

                // # Zero % Distributions
                // i.e. when this particular member does NOT have any share in the group
                // we shouldn't print out the K1 for that member at all

                // ISSUE: Check if there are allocations that need to be printed ...
                if (!(Math.Abs(sumsStart) < 0.00001) || !(Math.Abs(sumsEnd) < 0.00001)
                   || !(Math.Abs(nsumsStart) < 0.00001) || !(Math.Abs(nsumsEnd) < 0.00001) || MemberHasAllocations(key))
                {
                    // Calculate allocations ...
                    res = 0; double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out res);
                    // Both interest strings are parsed with NumberStyles.Number and the current
                    // culture, so a thousands separator as in "1,000.50" is accepted. Text that
                    // fails to parse leaves the value at 0.
                    tt_interest = 0; double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out tt_interest);
                    // Only the end share is used. TFInterest "1000" with sumsEnd 12.5 gives line1
                    // = 1000 * 12.5 / 100 = 125, and line6 is worked out the same way from
                    // GovInterest.
                    line1 = res * sumsEnd / 100;
                    line6 = tt_interest * sumsEnd / 100;
                    
                    // Fill in the KPI
                    kpi.club_ein = EIN;
                    kpi.club_name = ClubName;
                    kpi.club_address = Street;
                    kpi.club_city = City;
                    kpi.club_state = State;
                    kpi.club_zip = Zip;
                    kpi.name = dm.FirstName + " " + dm.LastName;
                    // Only an SSN equal to the empty string is replaced, and only when ssnmembers
                    // holds an entry under the same Members key.
                    if (dm.SSN == "" && ssnmembers.ContainsKey(key))
                        dm.SSN = (string)ssnmembers[key];
                    kpi.ssn = dm.SSN;
                    // The two street lines are joined with one space, so an empty Street2 leaves a
                    // trailing space in the address.
                    kpi.address = dm.Street1 + " " + dm.Street2;
                    kpi.city = dm.City;
                    kpi.state = dm.State;
                    kpi.zip = dm.Zip;

                    // Every K1 carries the same amended flag as the M3.
                    kpi.amended = Amended; // Always check it out
                    kpi.share = sumsEnd;
                    // A share below 0.000001, including any negative share, is stored as 0.
                    if (kpi.share < 0.000001) kpi.share = 0;
                    kpi.line1 = line1;
                    kpi.line6 = line6;
                    // InsertK1_MN writes memId as tmn2_member, which is the key getKPI_MN later
                    // searches by.
                    kpi.memId = key;

                    // Store em ...
                    K1s.Add(kpi);
                }
            } // foreach member
            // The partner count is the number of K1s kept, so members dropped by the zero-share
            // test are not counted.
            iM3.num_of_partners = K1s.Count;
        }

        /// <summary>
        /// Are some some helpers ...
        /// </summary>
        /// <param name="MemberID"></param>
        /// <returns></returns>
        public CKPI_MN getKPI_MN(int MemberID)
        {
            // return member data
            IDbCommand r = club.DB.Cmd(@"select *
                                       from " + club.DB.Prefix + @"ICA_TAX09_MN_K1
                                       where tmn2_club = @club and tmn2_member = @member");
            // Reads the stored Minnesota K1 for one member of this club. Only the first matching
            // row is used, and when there is none a new CKPI_MN with default field values is
            // returned.
            club.DB.Param(r, "@club", club.ID);
            club.DB.Param(r, "@member", MemberID);
            CKPI_MN iMN = new CKPI_MN();
            using (IDataReader z = r.ExecuteReader())
            {
                if (z.Read())
                {
                    // Each cast expects a non-null value of exactly that type; a DBNull in any of
                    // these columns makes the cast throw InvalidCastException.
                    iMN.name = (string)z["tmn2_name"];
                    iMN.address = (string)z["tmn2_address"];
                    iMN.city = (string)z["tmn2_city"];
                    iMN.state = (string)z["tmn2_state"];
                    iMN.zip = (string)z["tmn2_zip"];
                    iMN.ssn = (string)z["tmn2_ssn"];
                    iMN.club_name = (string)z["tmn2_club_name"];
                    iMN.club_address = (string)z["tmn2_club_address"];
                    iMN.club_city = (string)z["tmn2_club_city"];
                    iMN.club_state = (string)z["tmn2_club_state"];
                    iMN.club_zip = (string)z["tmn2_club_zip"];
                    iMN.club_ein = (string)z["tmn2_club_ein"];
                    iMN.amended = (bool)z["tmn2_amended"];
                    // The money columns come back boxed as decimal, so they are unboxed as decimal
                    // first and then converted to double.
                    iMN.share = (double)((decimal)z["tmn2_share"]);
                    iMN.line1 = (double)((decimal)z["tmn2_line1"]);
                    iMN.line6 = (double)((decimal)z["tmn2_line6"]);
                }
            }
            return iMN;
        }

        /// <summary>
        /// And this as well ...
        /// </summary>
        /// <returns></returns>
        public CM3MN getM3_MN()
        {
            // return member data
            IDbCommand r = club.DB.Cmd(@"select *
                                       from " + club.DB.Prefix + @"ICA_TAX09_MN_M3
                                       where tmn1_club = @club");
            // Reads the first stored M3 row for this club, or returns a default CM3MN when none
            // has been saved.
            club.DB.Param(r, "@club", club.ID);
            CM3MN iM3 = new CM3MN();
            using (IDataReader z = r.ExecuteReader())
            {
                if (z.Read())
                {
                    iM3.c1_1 = (bool)z["tmn1_c1_1"];
                    iM3.c1_2 = (bool)z["tmn1_c1_2"];
                    iM3.c1_3 = (bool)z["tmn1_c1_3"];
                    iM3.c1_4 = (bool)z["tmn1_c1_4"];
                    iM3.club_name = (string)z["tmn1_club_name"];
                    iM3.club_address = (string)z["tmn1_club_address"];
                    iM3.club_city = (string)z["tmn1_club_city"];
                    iM3.club_state = (string)z["tmn1_club_state"];
                    iM3.club_zip = (string)z["tmn1_club_zip"];
                    iM3.minn_id = (string)z["tmn1_minn_id"];
                    iM3.club_ein = (string)z["tmn1_club_ein"];
                    iM3.old_address = (string)z["tmn1_old_address"];
                    // This unboxing cast needs num_of_partners to be a non-null int.
                    iM3.num_of_partners = (int)z["tmn1_num_of_partners"];
                }
            }
            return iM3;
        }

        /// <summary>
        /// TRUE - means drill down page
        /// FALSE - means report generation page
        /// </summary>
        public bool AlreadyGenerated_MN()
        {
            // return member data
            IDbCommand r = club.DB.Cmd(@"select *
                                       from " + club.DB.Prefix + @"ICA_TAX09_MN_M3
                                       where tmn1_club = @club");
            // Any M3 row for the club counts as a generated report; CalculateReportMN deletes and
            // re-inserts that row on every save.
            club.DB.Param(r, "@club", club.ID);
            using (IDataReader z = r.ExecuteReader())
            {
                // The using block disposes the reader on both return paths.
                if (z.Read())
                {
                    return true;
                }
            }
            return false;
        }

        #region Minnesota Report DAL functions

        /// <summary>
        /// Inserts single KPI into the DB
        /// Sets the club and member Id on it
        /// </summary>
        /// <param name="k1"></param>
        private void InsertK1_MN(CKPI_MN k1)
        {
            // Writes one Minnesota K1 row for the club and for the member in k1.memId. Nothing
            // here checks for an existing row, so the caller deletes the earlier rows first, as
            // CalculateReportMN does.
            int memID = k1.memId;
            // Save it in the DB
            IDbCommand c = club.DB.Cmd("insert into " + club.DB.Prefix + @"ICA_TAX09_MN_K1 (    tmn2_club         , 	tmn2_member       ,    tmn2_name         ,    tmn2_address      ,    tmn2_city         ,    tmn2_state        ,    tmn2_zip          ,    tmn2_ssn          ,    tmn2_club_name    ,    tmn2_club_address ,    tmn2_club_city    ,    tmn2_club_state   ,    tmn2_club_zip     ,    tmn2_club_ein     ,    tmn2_amended      ,    tmn2_share        ,    tmn2_line1        ,    tmn2_line6        )  values (   @club         , 	@member       ,    @name         ,    @address      ,    @city         ,    @state        ,    @zip          ,    @ssn          ,    @club_name    ,    @club_address ,    @club_city    ,    @club_state   ,    @club_zip     ,    @club_ein     ,    @amended      ,    @share        ,    @line1        ,    @line6        ) ");

            // Parameters ...
            club.DB.Param(c, "@club", club.ID);
            club.DB.Param(c, "@member", memID);
            club.DB.Param(c, "@name        ", new StringFormat(100), k1.name);
            club.DB.Param(c, "@address     ", new StringFormat(100), k1.address);
            club.DB.Param(c, "@city        ", new StringFormat(100), k1.city);
            club.DB.Param(c, "@state       ", new StringFormat(100), k1.state);
            club.DB.Param(c, "@zip         ", new StringFormat(100), k1.zip);
            club.DB.Param(c, "@ssn         ", new StringFormat(100), k1.ssn);
            club.DB.Param(c, "@club_name   ", new StringFormat(100), k1.club_name);
            club.DB.Param(c, "@club_address", new StringFormat(100), k1.club_address);
            club.DB.Param(c, "@club_city   ", new StringFormat(100), k1.club_city);
            club.DB.Param(c, "@club_state  ", new StringFormat(100), k1.club_state);
            club.DB.Param(c, "@club_zip    ", new StringFormat(100), k1.club_zip);
            club.DB.Param(c, "@club_ein    ", new StringFormat(100), k1.club_ein);
            club.DB.Param(c, "@amended", k1.amended);
            // The share and both amounts are cast from double to decimal, which throws
            // OverflowException for NaN or infinite values.
            club.DB.Param(c, "@share       ", new DecimalFormat(19, 6), (decimal)k1.share);
            club.DB.Param(c, "@line1       ", new DecimalFormat(19, 6), (decimal)k1.line1);
            club.DB.Param(c, "@line6       ", new DecimalFormat(19, 6), (decimal)k1.line6);
            c.ExecuteNonQuery();
            
        }

        /// <summary>
        /// Insert the M3 into the DB
        /// Set club Id on it
        /// </summary>
        /// <param name="iM3"></param>
        private int InsertM3_MN(CM3MN iM3)
        {
            // Writes the club's M3 row and returns the identity read from @@IDENTITY straight
            // after the insert, or 0 if that query gives no row.
            int ITax509Id = 0; // Id for the Guy

            // Save it in the DB
            IDbCommand c = club.DB.Cmd("insert into " + club.DB.Prefix + @"ICA_TAX09_MN_M3 (       tmn1_club,       tmn1_c1_1 ,       tmn1_c1_2 ,       tmn1_c1_3 ,       tmn1_c1_4 ,       tmn1_club_name      ,       tmn1_club_address   ,       tmn1_club_city      ,       tmn1_club_state     ,       tmn1_club_zip       ,       tmn1_minn_id        ,       tmn1_club_ein       ,       tmn1_old_address    ,       tmn1_num_of_partners) values (      @club,       @c1_1 ,       @c1_2 ,       @c1_3 ,       @c1_4 ,       @club_name      ,       @club_address   ,       @club_city      ,       @club_state     ,       @club_zip       ,       @minn_id        ,       @club_ein       ,       @old_address    ,       @num_of_partners )");
            
            // Parameters ...
            club.DB.Param(c, "@club", club.ID);
            club.DB.Param(c, "@c1_1", iM3.c1_1);
            club.DB.Param(c, "@c1_2", iM3.c1_2);
            club.DB.Param(c, "@c1_3", iM3.c1_3);
            club.DB.Param(c, "@c1_4", iM3.c1_4);
            club.DB.Param(c, "@club_name      ", new StringFormat(100), iM3.club_name);
            club.DB.Param(c, "@club_address   ", new StringFormat(100), iM3.club_address);
            club.DB.Param(c, "@club_city      ", new StringFormat(100), iM3.club_city);
            club.DB.Param(c, "@club_state     ", new StringFormat(100), iM3.club_state);
            club.DB.Param(c, "@club_zip       ", new StringFormat(100), iM3.club_zip);
            club.DB.Param(c, "@minn_id        ", new StringFormat(100), iM3.minn_id);
            club.DB.Param(c, "@club_ein       ", new StringFormat(100), iM3.club_ein);
            club.DB.Param(c, "@old_address    ", new StringFormat(100), iM3.old_address);
            // num_of_partners holds the K1 count set at the end of the calculating overload.
            club.DB.Param(c, "@num_of_partners", iM3.num_of_partners);

            c.ExecuteNonQuery();

            using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (r.Read())
                {
                    ITax509Id = int.Parse(r[0].ToString());
                }
            }

            return ITax509Id;
        }

        /// <summary>
        /// Get the list of all Members that have K1s
        /// Will need this if in the future we want to 
        /// generate reports in bulk for members
        /// </summary>
        /// <returns></returns>
        public ArrayList MembersWithK1s_MN()
        {
            // Same lookup as MembersWithK1s_MD, but over the Minnesota K1 table. Each stored
            // member id is matched against every loaded Member, and ids with no match are dropped.
            IDbCommand r = club.DB.Cmd(@"select tmn2_member
                                       from " + club.DB.Prefix + @"ICA_TAX09_MN_K1
                                       where tmn2_club = @club");
            club.DB.Param(r, "@club", club.ID);
            ArrayList master = club.loadAllMembers();
            ArrayList K1s = new ArrayList();

            // Loop it over ...
            using (IDataReader z = r.ExecuteReader())
            {
                while (z.Read())
                {
                    int memID = (int)z["tmn2_member"];
                    foreach (Member mi in master)
                    {
                        if (mi.ID == memID)
                        {
                            K1s.Add(mi);
                            break;
                        }
                    }
                }
            }
            return K1s;
        }

        #endregion Minnesota Report DAL functions

        #endregion Minnesota Reports Functions

        #region Missouri Report Functions

        /// <summary>
        /// Saves the report to DB
        /// DELETES ALL REPORTS FOR GIVEN CLUB
        /// </summary>
        public void CalculateReportMO(string ClubName, string EIN, string Street, string City, string State,
           string Zip, bool NewAddress, bool Amended, bool Final,
           string Line4, string Line11, Hashtable ssnmembers, Hashtable residents)
        {
            // Declare some stuff
            C1065MO i1065 = new C1065MO();
            // Replaced by the out arguments of the calculating call, which runs before the
            // transaction.
            ArrayList K1s = new ArrayList();

            // Calcurate the reports
            CalculateReportMO(ClubName, EIN, Street, City, State, Zip, NewAddress, Amended, Final, Line4, Line11, 
                ssnmembers, residents, out i1065, out K1s);

            // Save em to DB
            using (club.DB.BeginTran())
            {
                // First delete all previusly saved reports
                IDbCommand c = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX09_MO_1065_ATT1
                                   where tmo3_club = @club");
                // The club's attachment rows, K1 rows and 1065 rows are all deleted before the new
                // 1065 and K1 rows are inserted, so a re-run replaces the saved Missouri report.
                club.DB.Param(c, "@club", club.ID);
                c.ExecuteNonQuery();
                c = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX09_MO_K1
                              where tmo2_club = @club");
                club.DB.Param(c, "@club", club.ID);
                c.ExecuteNonQuery();
                c = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX09_MO_1065
                             where tmo1_club = @club");
                club.DB.Param(c, "@club", club.ID);
                c.ExecuteNonQuery();

                Insert1065_MO(i1065);
                // K1s holds CNRP_MO entries only for non-resident members, so residents get no K1
                // row.
                foreach (CNRP_MO kpi in K1s)
                {
                    InsertK1_MO(kpi);
                }
                // Committed only after all three deletes and every insert have completed.
                club.DB.CommitTran();
            } // using
        }

        /// <summary>
        /// Main function to caclurate the report ...
        /// </summary>
        public void CalculateReportMO(string ClubName, string EIN, string Street, string City, string State, 
            string Zip, bool NewAddress, bool Amended, bool Final, string Line4, string Line11,
            Hashtable ssnmembers, Hashtable residents,
            out C1065MO i1065, out ArrayList K1s)
        {
            // Copied from 8879 Report
            C1065 r1065 = new C1065();
            CSchedD d1065 = new CSchedD();
            // Load stuff
            Load(r1065, d1065);
            i1065 = new C1065MO();

            // Have to parse the Input line4/Line11 now that they don't come directly from 1065
            double L4 = 0;
            double L11 = 0;
            // Both amounts arrive as text and are parsed with NumberStyles.Number; a failed parse
            // leaves the amount at 0.
            double.TryParse(Line4, System.Globalization.NumberStyles.Number, null, out L4);
            double.TryParse(Line11, System.Globalization.NumberStyles.Number, null, out L11);

            // Fill in the CNR
            i1065.is_final = Final;
            i1065.is_amended = Amended;
            i1065.is_name_change = NewAddress;
            // Both amounts are rounded to whole units with Math.Round's default
            // round-half-to-even, so 1500.5 becomes 1500 and 1501.5 becomes 1502, before
            // getIntPart turns them into strings.
            L4 = Math.Round(L4, 0);
            L11 = Math.Round(L11, 0);
            // The line4 value is repeated in line6 and line10, and the line11 value is repeated in
            // line13 and line17.
            i1065.line4 = CUtils.getIntPart(L4);
            i1065.line6 = i1065.line4;
            i1065.line10 = i1065.line4;
            i1065.line11 = CUtils.getIntPart(L11);
            i1065.line13 = i1065.line11;
            i1065.line17 = i1065.line11;
            // Only one of line18 and line19 is filled, depending on the sign of the difference. L4
            // 1500 and L11 900 give line18 600 with addition set, L4 900 and L11 1500 give line19
            // 600 with subtraction set, and equal amounts leave both flags false.
            if (L4 - L11 > 0)
            {
                i1065.line18 = CUtils.getIntPart(L4 - L11);
                i1065.addition = true;
            }
            else if (L4 - L11 < 0)
            {
                i1065.line19 = CUtils.getIntPart(L11 - L4);
                i1065.subtraction = true;
            }
            i1065.club_name = ClubName;
            i1065.club_addr1 = Street;
            // The second address line has the form "City, State Zip"; when State is empty the
            // comma is left out, which gives "City Zip".
            i1065.club_addr2 = City + (State == "" ? "" : ", " + State) + " " + Zip;
            i1065.club_ein = EIN;
            // c4 is set when either input string has any text, even text that failed to parse, and
            // c5 is always its opposite.
            i1065.c4 = Line4.Length > 0 || Line11.Length > 0;
            i1065.c5 = !i1065.c4;

            #region K1s!!!!!!

            // Create distribution totals
            double t_PD_interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            // The club-wide totals are taken once, before the member loop. Dividends include
            // money-market dividends, and the charity and expense totals have their sign flipped
            // relative to what GetDistributionTotal returns.
            double t_PD_dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double t_PD_stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double t_PD_ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double t_PD_5stcg = GetDistributionTotal(TAccount.DIST_US_5YCG) ;
            double t_PD_charity = -GetDistributionTotal(TAccount.DIST_CHARITY);
            double t_inc = GetDistributionTotal(TAccount.DIST_INCOME);
            double t_exp = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            // End Distributions

            // Prep some values
            K1s = new ArrayList();
            DistMember dm;
            double shareStart, shareEnd, sumStart, sumEnd, d1, d2, d3, d4, nsumStart, nsumEnd, nshareStart, nshareEnd;
            string line2;
            // Loop over all members
            foreach (int key in Members.Keys)
            {
                dm = (DistMember)Members[key];
                // Here the SSN is filled before the zero-share test, so every member with an empty
                // SSN and an ssnmembers entry gets it, kept or not.
                if (dm.SSN == "" && ssnmembers.ContainsKey(key))
                    dm.SSN = (string)ssnmembers[key];
                // The share computation and the 0.003 and 0.00001 thresholds are the same as in
                // CalculateReportMN.
                sumStart = totalStartUnits;
                sumEnd = totalEndUnits;
                if (sumEnd < 0.003) sumEnd = 0;
                nsumStart = totalStartUnitsPlusAnnounced;
                nsumEnd = totalEndUnitsPlusAnnounced;
                if (nsumEnd < 0.003) nsumEnd = 0;
                shareStart = (sumStart != 0) ? 100 * dm.StartUnits / sumStart : 0;
                shareEnd = (sumEnd != 0) ? 100 * dm.EndUnits / sumEnd : 0;
                nshareStart = (nsumStart != 0) ? 100 * dm.StartUnitsPlusAnnounced / nsumStart : 0;
                nshareEnd = (nsumEnd != 0) ? 100 * dm.EndUnitsPlusAnnounced / nsumEnd : 0;
                
                // # Zero % Distributions
                // i.e. when this particular member does NOT have any share in the group
                // we shouldn't print out the K1 for that member at all

                // ISSUE: Check if there are allocations that need to be printed ...
                if (!(Math.Abs(shareStart) < 0.00001) || !(Math.Abs(shareEnd) < 0.00001)
                   || !(Math.Abs(nshareStart) < 0.00001) || !(Math.Abs(nshareEnd) < 0.00001) || MemberHasAllocations(key))
                {
                    // The member's part of the absolute difference uses only the end share. A
                    // difference of 600 with shareEnd 12.5 gives Math.Round(75, 0) = 75, which is
                    // printed below as "75.00".
                    line2 = CUtils.getIntPart(Math.Round(Math.Abs(L4 - L11) * shareEnd / 100, 0));
                    // Every kept member is added to the 1065 partner list with its residents flag,
                    // its end share rounded to two decimals such as "12.50", and the amount. When
                    // getIntPart yields an empty string, the amount is "0.00".
                    i1065.addPartner(dm.FirstName + " " + dm.LastName, residents.ContainsKey(key), dm.SSN
                        , Math.Round(shareEnd, 2).ToString("0.00"), (line2.Length > 0) ? line2 + ".00" : "0.00");
                    // Get allocations from the Distribution module
                    if (!residents.ContainsKey(key))
                    {
                        // Prep file and FS name flags for this (non residents)
                        i1065.c6 = true;
                        // c6 and c7 are set only when at least one non-resident member is found;
                        // if all members are residents, they keep the values a new C1065MO gives
                        // them.
                        i1065.c7 = false;
                        // The member allocations mirror the club totals above, with the same
                        // grouping of dividends and the same sign flips for charity and expense.
                        d1 = GetMemberAllocation(key, TAccount.DIST_INTEREST);
                        d2 = GetMemberAllocation(key, TAccount.DIST_DIVIDEND)
                            + GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
                        d3 = GetMemberAllocation(key, TAccount.DIST_US_STCG);
                        d4 = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
                        double d5 = GetMemberAllocation(key, TAccount.DIST_US_5YCG);
                        double d6 = -GetMemberAllocation(key, TAccount.DIST_CHARITY);
                        double d7 = GetMemberAllocation(key, TAccount.DIST_INCOME);
                        double d8 = -GetMemberAllocation(key, TAccount.DIST_EXPENSE);
                        // Create KPI report class ...
                        CNRP_MO kpi = new CNRP_MO();
                        kpi.club_name = i1065.club_name;
                        kpi.club_ein = i1065.club_ein;
                        kpi.member_name = dm.FirstName + " " + dm.LastName;
                        kpi.ssn = dm.SSN;
                        // line5 sums the club's interest, both dividend kinds, and short-term,
                        // long-term and five-year gains. line5_k1 sums the same five for this
                        // member.
                        kpi.line5 = CUtils.getIntPart(t_PD_interest + t_PD_dividend + t_PD_stcg + t_PD_ltcg + t_PD_5stcg);
                        kpi.line5_k1 = CUtils.getIntPart(d1 + d2 + d3 + d4 + d5);
                        kpi.line11 = CUtils.getIntPart(t_inc);
                        kpi.line11_k1 = CUtils.getIntPart(d7);
                        kpi.line13a = CUtils.getIntPart(t_PD_charity);
                        kpi.line13a_k1 = CUtils.getIntPart(d6);
                        kpi.line13b = CUtils.getIntPart(t_exp);
                        kpi.line13b_k1 = CUtils.getIntPart(d8);
                        // t_line6 takes line4, which holds the same value as line6 because both
                        // were set from it.
                        kpi.t_line6 = i1065.line4;
                        kpi.t_line10 = i1065.line10;
                        kpi.t_line13 = i1065.line13;
                        kpi.t_line17 = i1065.line17;
                        kpi.t_line18 = i1065.line18;
                        kpi.t_line19 = i1065.line19;
                        // line2 goes into line18 or line19, matching whichever of addition or
                        // subtraction was set; when neither is set, both stay unset.
                        if (i1065.addition)
                            kpi.line18 = line2;
                        if (i1065.subtraction)
                            kpi.line19 = line2;
                        kpi.memId = key;

                        K1s.Add(kpi);
                    }

                }   // Has allocations or share > 0
            }   // Loop thru Members

            #endregion K1s!!!!!!
        }

        /// <summary>
        /// Are some some helpers ...
        /// </summary>
        /// <param name="MemberID"></param>
        /// <returns></returns>
        public CNRP_MO getK1_MO(int MemberID)
        {
            // return member data
            IDbCommand r = club.DB.Cmd(@"select *
                                   from " + club.DB.Prefix + @"ICA_TAX09_MO_K1
                                   where tmo2_club = @club and tmo2_member=@member");
            // Reads the first stored Missouri K1 for this member and club; when there is no row, a
            // default CNRP_MO is returned.
            club.DB.Param(r, "@club", club.ID);
            club.DB.Param(r, "@member", MemberID);
            CNRP_MO kpi = new CNRP_MO();
            using (IDataReader z = r.ExecuteReader())
            {
                if (z.Read())
                {
                    // Every field comes back as a string, the same form the calculation fills them
                    // in. A DBNull in any column makes its cast throw.
                    kpi.club_name = (string)z["tmo2_club_name"];
                    kpi.club_ein = (string)z["tmo2_club_ein"];
                    kpi.member_name = (string)z["tmo2_member_name"];
                    kpi.ssn = (string)z["tmo2_ssn"];
                    kpi.line5 = (string)z["tmo2_line5"];
                    kpi.line11 = (string)z["tmo2_line11"];
                    kpi.line13a = (string)z["tmo2_line13a"];
                    kpi.line13b = (string)z["tmo2_line13b"];
                    kpi.line5_k1 = (string)z["tmo2_line5_k1"];
                    kpi.line11_k1 = (string)z["tmo2_line11_k1"];
                    kpi.line13a_k1 = (string)z["tmo2_line13a_k1"];
                    kpi.line13b_k1 = (string)z["tmo2_line13b_k1"];
                    kpi.t_line6 = (string)z["tmo2_t_line6"];
                    kpi.t_line10 = (string)z["tmo2_t_line10"];
                    kpi.t_line13 = (string)z["tmo2_t_line13"];
                    kpi.t_line17 = (string)z["tmo2_t_line17"];
                    kpi.t_line18 = (string)z["tmo2_t_line18"];
                    kpi.t_line19 = (string)z["tmo2_t_line19"];
                    kpi.line18 = (string)z["tmo2_line18"];
                    kpi.line19 = (string)z["tmo2_line19"];
                }
            }
            return kpi;
        }

        #endregion Missouri Report Functions

    }

	#endregion CReport2009 Class
}
