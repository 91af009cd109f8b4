/*
 * Stores a club's state partnership return data in database tables and reads it back, as one part
 * of a partial report class. The _MA methods insert a return row and per-partner K1 rows, and map
 * the club's stored K1 member IDs back to Member objects. For _CO, a computing overload builds the
 * return from distribution totals and member unit holdings, choosing partners by ownership share;
 * a wrapper then replaces the club's stored 106 and K1 rows. Reader methods return the stored
 * rows, or empty objects when nothing is stored. The _NJ wrapper follows the same compute, delete,
 * then insert order, and every statement is filtered or keyed by club.ID under club.DB.Prefix.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007 : Report
	{
        /// <summary>
        /// Writes one K1 row for a single partner, keyed by the current club's ID and the record's
        /// memId. It neither checks for nor removes an existing row, so a caller that regenerates
        /// must clear the club's rows first.
        /// </summary>
        private void InsertK1_MA(CK1_MA k1)
        {
            // The member ID comes from the record itself, not from a parameter, so the K1 object
            // must already carry the right memId.
            int iMem = k1.memId;

            // Columns and placeholders match by position and by name. A new field needs a column
            // here, a placeholder in the values list and a Param call below, or the insert fails
            // or binds the wrong value.
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX07_MA_K1 (" +
                " tma2_club        ," +
                " tma2_member      ," +
                " tma2_name        ," +
                " tma2_ssn         ," +
                " tma2_address     ," +
                " tma2_city        ," +
                " tma2_state       ," +
                " tma2_zip         ," +
                " tma2_club_name   ," +
                " tma2_club_ein    ," +
                " tma2_club_address," +
                " tma2_club_city   ," +
                " tma2_club_state  ," +
                " tma2_club_zip    ," +
                " tma2_f8          ," +
                " tma2_f9          ," +
                " tma2_f10         ," +
                " tma2_f11         ," +
                " tma2_f13         ," +
                " tma2_f14         ," +
                " tma2_f15         ," +
                " tma2_f18         ," +
                " tma2_f25         ," +
                " tma2_f26         ," +
                " tma2_f27         ," +
                " tma2_f28         ," +
                " tma2_f29         ," +
                " tma2_f30         ," +
                " tma2_c1_1        ," +
                " tma2_c1_2        ," +
                " tma2_c15         ," +
                " tma2_c18         ," +
                " tma2_c25         ," +
                " tma2_c26         ," +
                " tma2_c27         ," +
                " tma2_c30         ," +
                " tma2_f31_1       ," +
                " tma2_f31_2       ," +
                " tma2_f31_3       ," +
                " tma2_f31_4       ," +
                " tma2_f32_1       ," +
                " tma2_f32_2       ," +
                " tma2_f32_3       ," +
                " tma2_f32_4       ," +
                " tma2_f33_1       ," +
                " tma2_f33_2       ," +
                " tma2_f33_3       ," +
                " tma2_f33_4       " +
                " ) values ( " +
                "  @club        ," +
                "  @member      ," +
                "  @name        ," +
                "  @ssn         ," +
                "  @address     ," +
                "  @city        ," +
                "  @state       ," +
                "  @zip         ," +
                "  @club_name   ," +
                "  @club_ein    ," +
                "  @club_address," +
                "  @club_city   ," +
                "  @club_state  ," +
                "  @club_zip    ," +
                "  @f8          ," +
                "  @f9          ," +
                "  @f10         ," +
                "  @f11         ," +
                "  @f13         ," +
                "  @f14         ," +
                "  @f15         ," +
                "  @f18         ," +
                "  @f25         ," +
                "  @f26         ," +
                "  @f27         ," +
                "  @f28         ," +
                "  @f29         ," +
                "  @f30         ," +
                "  @c1_1        ," +
                "  @c1_2        ," +
                "  @c15         ," +
                "  @c18         ," +
                "  @c25         ," +
                "  @c26         ," +
                "  @c27         ," +
                "  @c30         ," +
                "  @f31_1       ," +
                "  @f31_2       ," +
                "  @f31_3       ," +
                "  @f31_4       ," +
                "  @f32_1       ," +
                "  @f32_2       ," +
                "  @f32_3       ," +
                "  @f32_4       ," +
                "  @f33_1       ," +
                "  @f33_2       ," +
                "  @f33_3       ," +
                "  @f33_4       " +
                " ) ");

            // The two key columns are bound without a format, so Param chooses how to type the
            // club ID and member ID.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", iMem);
            // Name, SSN, address and club identity values are bound as text with
            // StringFormat(100).
            club.DB.Param(cmd, "@name        ", new StringFormat(100), k1.name);
            club.DB.Param(cmd, "@ssn         ", new StringFormat(100), k1.ssn);
            club.DB.Param(cmd, "@address     ", new StringFormat(100), k1.address);
            club.DB.Param(cmd, "@city        ", new StringFormat(100), k1.city);
            club.DB.Param(cmd, "@state       ", new StringFormat(100), k1.state);
            club.DB.Param(cmd, "@zip         ", new StringFormat(100), k1.zip);
            club.DB.Param(cmd, "@club_name   ", new StringFormat(100), k1.club_name);
            club.DB.Param(cmd, "@club_ein    ", new StringFormat(100), k1.club_ein);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address);
            club.DB.Param(cmd, "@club_city   ", new StringFormat(100), k1.club_city);
            club.DB.Param(cmd, "@club_state  ", new StringFormat(100), k1.club_state);
            club.DB.Param(cmd, "@club_zip    ", new StringFormat(100), k1.club_zip);
            // The numbered f values are bound as text with StringFormat(15), a narrower width than
            // the name and address fields.
            club.DB.Param(cmd, "@f8          ", new StringFormat(15), k1.f8);
            club.DB.Param(cmd, "@f9          ", new StringFormat(15), k1.f9);
            club.DB.Param(cmd, "@f10         ", new StringFormat(15), k1.f10);
            club.DB.Param(cmd, "@f11         ", new StringFormat(15), k1.f11);
            club.DB.Param(cmd, "@f13         ", new StringFormat(15), k1.f13);
            club.DB.Param(cmd, "@f14         ", new StringFormat(15), k1.f14);
            club.DB.Param(cmd, "@f15         ", new StringFormat(15), k1.f15);
            club.DB.Param(cmd, "@f18         ", new StringFormat(15), k1.f18);
            club.DB.Param(cmd, "@f25         ", new StringFormat(15), k1.f25);
            club.DB.Param(cmd, "@f26         ", new StringFormat(15), k1.f26);
            club.DB.Param(cmd, "@f27         ", new StringFormat(15), k1.f27);
            club.DB.Param(cmd, "@f28         ", new StringFormat(15), k1.f28);
            club.DB.Param(cmd, "@f29         ", new StringFormat(15), k1.f29);
            club.DB.Param(cmd, "@f30         ", new StringFormat(15), k1.f30);
            // The c values are bound with no format object, so their database type follows
            // whatever overload Param picks for the field's own type.
            club.DB.Param(cmd, "@c1_1        ", k1.c1_1);
            club.DB.Param(cmd, "@c1_2        ", k1.c1_2);
            club.DB.Param(cmd, "@c15         ", k1.c15);
            club.DB.Param(cmd, "@c18         ", k1.c18);
            club.DB.Param(cmd, "@c25         ", k1.c25);
            club.DB.Param(cmd, "@c26         ", k1.c26);
            club.DB.Param(cmd, "@c27         ", k1.c27);
            club.DB.Param(cmd, "@c30         ", k1.c30);
            club.DB.Param(cmd, "@f31_1       ", new StringFormat(15), k1.f31_1);
            club.DB.Param(cmd, "@f31_2       ", new StringFormat(15), k1.f31_2);
            club.DB.Param(cmd, "@f31_3       ", new StringFormat(15), k1.f31_3);
            club.DB.Param(cmd, "@f31_4       ", new StringFormat(15), k1.f31_4);
            club.DB.Param(cmd, "@f32_1       ", new StringFormat(15), k1.f32_1);
            club.DB.Param(cmd, "@f32_2       ", new StringFormat(15), k1.f32_2);
            club.DB.Param(cmd, "@f32_3       ", new StringFormat(15), k1.f32_3);
            club.DB.Param(cmd, "@f32_4       ", new StringFormat(15), k1.f32_4);
            club.DB.Param(cmd, "@f33_1       ", new StringFormat(15), k1.f33_1);
            club.DB.Param(cmd, "@f33_2       ", new StringFormat(15), k1.f33_2);
            club.DB.Param(cmd, "@f33_3       ", new StringFormat(15), k1.f33_3);
            club.DB.Param(cmd, "@f33_4       ", new StringFormat(15), k1.f33_4);

            // The statement runs once; no transaction is opened here, so any grouping with other
            // inserts is up to the caller.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the single return row for the club and returns the identity value the database
        /// generated for it, or 0 when that value cannot be read.
        /// </summary>
        private int InsertF3_MA(CF3MA iF3)
        {
            // Stays 0 unless the identity query returns a row.
            int iMem = 0;
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX07_MA_F3 (" +
                "       tma1_club           ," +
                "       tma1_club_name      ," +
                "       tma1_club_ein       ," +
                "       tma1_club_address   ," +
                "       tma1_club_city      ," +
                "       tma1_club_state     ," +
                "       tma1_club_zip       ," +
                "       tma1_gross_income   ," +
                "       tma1_f15            ," +
                "       tma1_f16            ," +
                "       tma1_f17            ," +
                "       tma1_f18            ," +
                "       tma1_f19            ," +
                "       tma1_f21            ," +
                "       tma1_f22            ," +
                "       tma1_f23            ," +
                "       tma1_f26            ," +
                "       tma1_num_of_partners," +
                "       tma1_c1_1           ," +
                "       tma1_c1_2           ," +
                "       tma1_c1_3           ," +
                "       tma1_c1_4           ," +
                "       tma1_c1_5           ," +
                "       tma1_c1_6           ," +
                "       tma1_c1_7           ," +
                "       tma1_c1_8           ," +
                "       tma1_c1_9           ," +
                "       tma1_c1_10          ," +
                "       tma1_c1_11          ," +
                "       tma1_c1_12          ," +
                "       tma1_c23_neg        ," +
                "       tma1_c26_neg        ," +
                "       tma1_stcg           ," +
                "       tma1_stcl           " +
                " ) values ( " +
                "      @club           ," +
                "      @club_name      ," +
                "      @club_ein       ," +
                "      @club_address   ," +
                "      @club_city      ," +
                "      @club_state     ," +
                "      @club_zip       ," +
                "      @gross_income   ," +
                "      @f15            ," +
                "      @f16            ," +
                "      @f17            ," +
                "      @f18            ," +
                "      @f19            ," +
                "      @f21            ," +
                "      @f22            ," +
                "      @f23            ," +
                "      @f26            ," +
                "      @num_of_partners," +
                "      @c1_1           ," +
                "      @c1_2           ," +
                "      @c1_3           ," +
                "      @c1_4           ," +
                "      @c1_5           ," +
                "      @c1_6           ," +
                "      @c1_7           ," +
                "      @c1_8           ," +
                "      @c1_9           ," +
                "      @c1_10          ," +
                "      @c1_11          ," +
                "      @c1_12          ," +
                "      @c23_neg        ," +
                "      @c26_neg        ," +
                "      @stcg           ," +
                "      @stcl           " +
                " ) ");
            // Only the club ID is bound from the report itself; every other value comes from the
            // iF3 object.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@club_name      ", new StringFormat(100), iF3.club_name);
            club.DB.Param(cmd, "@club_ein       ", new StringFormat(100), iF3.club_ein);
            club.DB.Param(cmd, "@club_address   ", new StringFormat(100), iF3.club_address);
            club.DB.Param(cmd, "@club_city      ", new StringFormat(100), iF3.club_city);
            club.DB.Param(cmd, "@club_state     ", new StringFormat(100), iF3.club_state);
            club.DB.Param(cmd, "@club_zip       ", new StringFormat(100), iF3.club_zip);
            // Gross income is bound as 100-wide text, unlike the 15-wide f amounts that follow.
            club.DB.Param(cmd, "@gross_income   ", new StringFormat(100), iF3.gross_income);
            club.DB.Param(cmd, "@f15            ", new StringFormat(15), iF3.f15);
            club.DB.Param(cmd, "@f16            ", new StringFormat(15), iF3.f16);
            club.DB.Param(cmd, "@f17            ", new StringFormat(15), iF3.f17);
            club.DB.Param(cmd, "@f18            ", new StringFormat(15), iF3.f18);
            club.DB.Param(cmd, "@f19            ", new StringFormat(15), iF3.f19);
            club.DB.Param(cmd, "@f21            ", new StringFormat(15), iF3.f21);
            club.DB.Param(cmd, "@f22            ", new StringFormat(15), iF3.f22);
            club.DB.Param(cmd, "@f23            ", new StringFormat(15), iF3.f23);
            club.DB.Param(cmd, "@f26            ", new StringFormat(15), iF3.f26);
            // The partner count and the c flags are bound without a format, like the key columns.
            club.DB.Param(cmd, "@num_of_partners", iF3.num_of_partners);
            club.DB.Param(cmd, "@c1_1           ", iF3.c1_1);
            club.DB.Param(cmd, "@c1_2           ", iF3.c1_2);
            club.DB.Param(cmd, "@c1_3           ", iF3.c1_3);
            club.DB.Param(cmd, "@c1_4           ", iF3.c1_4);
            club.DB.Param(cmd, "@c1_5           ", iF3.c1_5);
            club.DB.Param(cmd, "@c1_6           ", iF3.c1_6);
            club.DB.Param(cmd, "@c1_7           ", iF3.c1_7);
            club.DB.Param(cmd, "@c1_8           ", iF3.c1_8);
            club.DB.Param(cmd, "@c1_9           ", iF3.c1_9);
            club.DB.Param(cmd, "@c1_10          ", iF3.c1_10);
            club.DB.Param(cmd, "@c1_11          ", iF3.c1_11);
            club.DB.Param(cmd, "@c1_12          ", iF3.c1_12);
            club.DB.Param(cmd, "@c23_neg        ", iF3.c23_neg);
            club.DB.Param(cmd, "@c26_neg        ", iF3.c26_neg);
            // The short-term gain and loss are cast to decimal and bound as decimal(19,6), so a
            // value of 1234.5 is stored as 1234.500000.
            club.DB.Param(cmd, "@stcg           ", new DecimalFormat(19,6), (decimal)iF3.stcg);
            club.DB.Param(cmd, "@stcl           ", new DecimalFormat(19,6), (decimal)iF3.stcl);

            cmd.ExecuteNonQuery();

            // @@IDENTITY returns the last identity value made on this connection, across scopes in
            // SQL Server, so this query has to run right after the insert on the same connection.
            using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (rdr.Read())
                {
                    // The value is parsed through its string form because its runtime type depends
                    // on the provider.
                    iMem = Int32.Parse(rdr[0].ToString());
                }
            }

            return iMem;
        }


        /// <summary>
        /// Returns the Member objects of every member with a stored K1 row for this club, in the
        /// order the reader returns the rows.
        /// </summary>
        public ArrayList MembersWithK1s_MA()
        {
            IDbCommand cmd = club.DB.Cmd("select tma2_member " + 
                " from " + club.DB.Prefix + "ICA_TAX07_MA_K1 " +
                " where tma2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            // All members are loaded once and then searched in memory for each K1 row.
            ArrayList members = club.loadAllMembers();
            ArrayList retval = new ArrayList();

            using (IDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // The cast needs tma2_member to come back as a 32-bit integer.
                    int memid = (int)rdr["tma2_member"];
                    // A linear scan per row, so the cost grows as K1 rows times members; a stored
                    // ID with no loaded member adds nothing.
                    foreach (Member mem in members)
                    {
                        if (mem.ID == memid)
                        {
                            retval.Add(mem);
                            // Stops at the first match, so each row adds at most one Member,
                            // though duplicate rows for one member would add it twice.
                            break;
                        }
                    }
                }
            }
            return retval;
        }


        /// <summary>
        /// This regenerates the club's stored return. The return is recomputed, then the existing
        /// K1 and 106 rows for the club are deleted and the new ones inserted, so only one
        /// generated set exists per club. The deletes and the inserts are committed together.
        /// </summary>
        public void CalculateReportCO(
            string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate, bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain, Hashtable ssnmembers)
        {
            // Filled by the computing overload through its out parameter before any rows are
            // touched.
            C106CO i106;
            // The computation runs outside the transaction, so a failure here leaves the stored
            // rows unchanged.
            this.CalculateReportCO(
                ClubName, EIN, Street, City, State, Zip, ColoradoID, FoundingDate, Final, Amended, Adjustments, Line3, Line6, ExColoradoGain, ssnmembers, out i106);

            // The two deletes and all inserts share one transaction, committed only after the last
            // K1 insert.
            using (IDisposable tran = club.DB.BeginTran())
            {
                // Both tables are cleared for this club before inserting, so a member who no
                // longer qualifies as a partner keeps no stale K1 row.
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_CO_K1 " +
                    " where tco2_club =      @club");

                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The 106 row is removed as well, so the club never has more than the one inserted
                // below.
                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_CO_106 " +
                    " where tco1_club =      @club");

                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The returned identity is not used; K1 rows link to the return only through the
                // club and member columns.
                Insert106_CO(i106);

                // Inserts one K1 row per partner, in the order addPartner received them.
                for (int i = 0; i < i106.getNumOfPartners(); i++)
                {
                    this.InsertK1_CO(i106.getPartner(i));
                }

                // Commits while still inside the using block, before the transaction object is
                // disposed.
                club.DB.CommitTran();
            }
            
        }

        /// <summary>
        /// Computes the Colorado return and its partner list in memory and writes nothing to the
        /// database, which lets callers preview the result or, like the wrapper above, store it.
        /// </summary>
        public void CalculateReportCO(
            string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate, bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain, Hashtable ssnmembers, out C106CO i106)
        {
            // These two objects are passed to Load and are not read again in this method.
            C1065 iReport = new C1065();
            CSchedD iSchedD = new CSchedD();

            // Load runs before the distribution totals, unit totals and Members are read below.
            Load(iReport, iSchedD);

            // A fresh object is assigned to the out parameter, so the caller never sees state from
            // an earlier run.
            i106 = new C106CO();
            i106.chb_final = Final;
            i106.chb_amended = Amended;
            i106.chb_adj = Adjustments;
            // ToShortDateString follows the current culture, so the stored date text depends on
            // the machine's settings.
            i106.date_started = FoundingDate.ToShortDateString();
            i106.colorado_id = ColoradoID;

            // TryParse with NumberStyles.Number and the current culture accepts signs, a decimal
            // point and thousands separators, so "1,250.50" gives 1250.5 in a US culture; text
            // that fails to parse leaves the line at 0 instead of throwing.
            double.TryParse(Line3, System.Globalization.NumberStyles.Number, null, out i106.f1_3);
            double.TryParse(Line6, System.Globalization.NumberStyles.Number, null, out i106.f1_6);
            double.TryParse(ExColoradoGain, System.Globalization.NumberStyles.Number, null, out i106.ex_colorado_gain);

            // Each total is read from the club's distributions by category, once per run.
            double Interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            // Ordinary dividends and money-market dividends are added into one figure.
            double Dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double CapGainST = GetDistributionTotal(TAccount.DIST_US_STCG);
            double CapGainLT = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double CapGain5y = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double OtherInc = GetDistributionTotal(TAccount.DIST_INCOME);
            // The expense total's sign is reversed, so a total of -40 gives Expenses = 40.
            double Expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);

            // Example: interest 100, dividends 200, short-term 50, long-term 300, five-year and
            // other 0 gives f1_2 = 650; with Line3 "25", f1_4 = 675; expenses 40 and Line6 "10"
            // give f1_7 = 50; so f1_8 = 625.
            i106.f1_2 = Interest + Dividend + CapGainST + OtherInc + CapGainLT + CapGain5y;
            i106.f1_4 = i106.f1_2 + i106.f1_3;
            i106.f1_5 = Expenses;
            i106.f1_7 = i106.f1_5 + i106.f1_6;
            i106.f1_8 = i106.f1_4 - i106.f1_7;
            i106.f1_9 = i106.f1_8;

            //Compute K1
            double totalStartUnits = this.totalStartUnits;

            // An end total below 0.003, which includes any negative total, is treated as 0, so
            // every end-of-year ownership share then comes out 0 instead of dividing by a
            // near-zero amount.
            double totalEndUnits = this.totalEndUnits;
            if (totalEndUnits < 0.003)
                totalEndUnits = 0;

            // The start totals are not clamped; only a total of exactly 0 makes the matching share
            // 0.
            double totalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
            double totalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
            if (totalEndUnitsPlusAnnounced < 0.003)
                totalEndUnitsPlusAnnounced = 0;

            // Hashtable order is not defined, so partners, and later their K1 rows, come out in no
            // fixed member order.
            foreach (int memid in Members.Keys)
            {
                DistMember mem = (DistMember)Members[memid];

                // A member's blank SSN is filled from ssnmembers when that table has an entry,
                // changing the shared DistMember object itself; a null SSN is not replaced,
                // because only the empty string is checked.
                if (mem.SSN == "" && ssnmembers.ContainsKey(memid))
                    mem.SSN = (string)ssnmembers[memid];

                // Each share is a percentage of the matching total: 25 units out of 200 gives
                // 12.5.
                double OwnershipStartBeforePurchases = totalStartUnits != 0 ? (100.0 * mem.StartUnits) / totalStartUnits : 0.0;
                double OwnershipEndAfterPurchases = totalEndUnits != 0 ? (100.0 * mem.EndUnits) / totalEndUnits : 0.0;
                double OwnershipStartBeforePurchasesPlusAnnounced = totalStartUnitsPlusAnnounced != 0 ? (100.0 * mem.StartUnitsPlusAnnounced) / totalStartUnitsPlusAnnounced : 0.0;
                double OwnershipEndAferPurchases = totalEndUnitsPlusAnnounced != 0 ? (100.0 * mem.EndUnitsPlusAnnounced) / totalEndUnitsPlusAnnounced : 0.0;
                
                // A member becomes a partner when any of the four shares is at least 0.01 percent
                // in absolute value, so someone who sold out during the year still gets a K1.
                if (
                (Math.Abs(OwnershipEndAfterPurchases) >= 0.01) ||
                (Math.Abs(OwnershipEndAferPurchases) >= 0.01) ||
                (Math.Abs(OwnershipStartBeforePurchasesPlusAnnounced) >= 0.01) ||
                (Math.Abs(OwnershipStartBeforePurchases) >= 0.01)
                )
                {
                    // The percent passed is always the end-of-year share including announced
                    // units, which can be 0 for a member kept only by a start share. Parts are
                    // joined by single spaces, so an empty Street2 leaves a trailing space.
                    i106.addPartner(
                    mem.FirstName + " " + mem.LastName,
                    mem.Street1 + " " + mem.Street2,
                    mem.City + " " + mem.State + " " + mem.Zip,
                    mem.SSN,
                    OwnershipEndAferPurchases,
                    memid
                    );
                }
            }

            // The club's identity fields are copied from the arguments after the partners have
            // been added.
            i106.club_name = ClubName;
            i106.club_address = Street;
            i106.club_city = City;
            i106.club_state = State;
            i106.club_zip = Zip;
            i106.club_ein = EIN;
        }

        /// <summary>
        /// Loads the stored K1 row for one member of this club; with no row it returns a new record
        /// left at its default values.
        /// </summary>
        public C106record_CO get106record_CO(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd("select * " +
                " from " + club.DB.Prefix + "ICA_TAX07_CO_K1 " +
                " where tco2_club = @club and tco2_member = @member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            // Only name, the two address lines, SSN and percent are filled from the row below.
            C106record_CO i106 = new C106record_CO();

            using (IDataReader rdr = cmd.ExecuteReader())
            {
                // Only the first matching row is read.
                if (rdr.Read())
                {
                    i106.name = (string)rdr["tco2_name"];
                    i106.address1 = (string)rdr["tco2_address1"];
                    i106.address2 = (string)rdr["tco2_address2"];
                    i106.ssn = (string)rdr["tco2_ssn"];
                    // Percent is stored as decimal and converted to double; the direct casts need
                    // the columns to be non-null and of exactly these types.
                    i106.percent = (double)(decimal)rdr["tco2_percent"];
                }
            }
            return i106;
        }

        /// <summary>
        /// Loads the club's stored 106 return, or returns an empty C106CO when none exists;
        /// AlreadyGenerated_CO tells these two cases apart.
        /// </summary>
        public C106CO get106_CO()
        {
            IDbCommand cmd = club.DB.Cmd("select * " +
                " from " + club.DB.Prefix + "ICA_TAX07_CO_106 " +
                " where tco1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            // Partners are not loaded here; per-member rows come from get106record_CO.
            C106CO i106 = new C106CO();

            using (IDataReader rdr = cmd.ExecuteReader())
            {
                // A club has at most one row after the wrapper runs, so reading just the first is
                // enough.
                if (rdr.Read())
                {
                    i106.chb_adj = (bool)rdr["tco1_chb_adj"];
                    i106.chb_final = (bool)rdr["tco1_chb_final"];
                    i106.chb_amended = (bool)rdr["tco1_chb_amended"];
                    i106.club_name = (string)rdr["tco1_club_name"];
                    i106.club_address = (string)rdr["tco1_club_address"];
                    i106.club_city = (string)rdr["tco1_club_city"];
                    i106.club_state = (string)rdr["tco1_club_state"];
                    i106.club_zip = (string)rdr["tco1_club_zip"];
                    i106.club_ein = (string)rdr["tco1_club_ein"];
                    i106.colorado_id = (string)rdr["tco1_colorado_id"];
                    i106.date_started = (string)rdr["tco1_date_started"];
                    // Amounts are read as decimal and converted to double, the reverse of
                    // Insert106_CO's cast.
                    i106.f1_2 = (double)(decimal)rdr["tco1_f1_2"];
                    i106.f1_3 = (double)(decimal)rdr["tco1_f1_3"];
                    i106.f1_4 = (double)(decimal)rdr["tco1_f1_4"];
                    i106.f1_5 = (double)(decimal)rdr["tco1_f1_5"];
                    i106.f1_6 = (double)(decimal)rdr["tco1_f1_6"];
                    i106.f1_7 = (double)(decimal)rdr["tco1_f1_7"];
                    i106.f1_8 = (double)(decimal)rdr["tco1_f1_8"];
                    i106.f1_9 = (double)(decimal)rdr["tco1_f1_9"];
                    i106.ex_colorado_gain = (double)(decimal)rdr["tco1_ex_colorado_gain"];
                }
            }
            return i106;
        }

        /// <summary>
        /// Reports whether a 106 row is stored for this club, so callers can offer the saved return
        /// instead of regenerating it.
        /// </summary>
        public bool AlreadyGenerated_CO()
		{
	        IDbCommand cmd = club.DB.Cmd("select * " +
		        " from " + club.DB.Prefix + "ICA_TAX07_CO_106 " +
		        " where tco1_club =      @club");
	        club.DB.Param( cmd, "@club", club.ID );
			
	        using( IDataReader rdr = cmd.ExecuteReader() )
	        {
		        if( rdr.Read() )
		        {
                    // Returning inside the using block still disposes the reader.
                    return true;
                }
	        }
            
            return false;
		}

        /// <summary>
        /// Writes one partner's K1 row, keyed by club ID and the record's memId, with no check for
        /// an existing row.
        /// </summary>
        private void InsertK1_CO(C106record_CO k1)
        {
            int iMem = k1.memId;

            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX07_CO_K1 (" +
                " tco2_club     ," +
                " tco2_member   ," +
                " tco2_name     ," +
                " tco2_address1 ," +
                " tco2_address2 ," +
                " tco2_ssn      ," +
                " tco2_percent  " +
                " ) values ( " +
                "  @club         ," +
                "  @member       ," +
                "  @name         ," +
                "  @address1     ," +
                "  @address2     ," +
                "  @ssn          ," +
                "  @percent      " +
                " ) ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", iMem);
            // The name, two address lines and SSN are bound as text with StringFormat(100).
            club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
            club.DB.Param(cmd, "@address1", new StringFormat(100), k1.address1);
            club.DB.Param(cmd, "@address2", new StringFormat(100), k1.address2);
            club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
            // Percent is converted to decimal and stored as decimal(19,6), so 12.5 is kept as
            // 12.500000.
            club.DB.Param(cmd, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);

            // Runs inside the caller's transaction when called from CalculateReportCO.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the club's single 106 return row and returns the identity the database
        /// generated, or 0 when none can be read.
        /// </summary>
        private int Insert106_CO(C106CO i106)
        {
            // Remains 0 if the identity query returns no row.
            int iMem = 0;
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX07_CO_106 (" +
                "       tco1_club           ," +
                "       tco1_chb_adj        ," +
                "       tco1_chb_final      ," +
                "       tco1_chb_amended    ," +
                "       tco1_club_name      ," +
                "       tco1_club_address   ," +
                "       tco1_club_city      ," +
                "       tco1_club_state     ," +
                "       tco1_club_zip       ," +
                "       tco1_club_ein       ," +
                "       tco1_colorado_id    ," +
                "       tco1_date_started   ," +
                "       tco1_f1_2           ," +
                "       tco1_f1_3           ," +
                "       tco1_f1_4           ," +
                "       tco1_f1_5           ," +
                "       tco1_f1_6           ," +
                "       tco1_f1_7           ," +
                "       tco1_f1_8           ," +
                "       tco1_f1_9           ," +
                "       tco1_ex_colorado_gain" +
                ") values ( " +
                "      @club            ," +
                "      @chb_adj         ," +
                "      @chb_final       ," +
                "      @chb_amended     ," +
                "      @club_name       ," +
                "      @club_address    ," +
                "      @club_city       ," +
                "      @club_state      ," +
                "      @club_zip        ," +
                "      @club_ein        ," +
                "      @colorado_id," +
                "      @date_started    ," +
                "      @f1_2            ," +
                "      @f1_3            ," +
                "      @f1_4            ," +
                "      @f1_5            ," +
                "      @f1_6            ," +
                "      @f1_7            ," +
                "      @f1_8            ," +
                "      @f1_9            ," +
                "      @ex_colorado_gain " +
                ")");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@chb_adj", i106.chb_adj);
            club.DB.Param(cmd, "@chb_final", i106.chb_final);
            club.DB.Param(cmd, "@chb_amended", i106.chb_amended);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), i106.club_name);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i106.club_address);
            club.DB.Param(cmd, "@club_city", new StringFormat(100), i106.club_city);
            club.DB.Param(cmd, "@club_state", new StringFormat(100), i106.club_state);
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), i106.club_zip);
            club.DB.Param(cmd, "@club_ein", new StringFormat(100), i106.club_ein);
            club.DB.Param(cmd, "@colorado_id", new StringFormat(100), i106.colorado_id);
            club.DB.Param(cmd, "@date_started", new StringFormat(100), i106.date_started);
            // Each computed line is cast from double to decimal and bound as decimal(19,6) to
            // match the columns get106_CO reads back.
            club.DB.Param(cmd, "@f1_2", new DecimalFormat(19, 6), (decimal)i106.f1_2);
            club.DB.Param(cmd, "@f1_3", new DecimalFormat(19, 6), (decimal)i106.f1_3);
            club.DB.Param(cmd, "@f1_4", new DecimalFormat(19, 6), (decimal)i106.f1_4);
            club.DB.Param(cmd, "@f1_5", new DecimalFormat(19, 6), (decimal)i106.f1_5);
            club.DB.Param(cmd, "@f1_6", new DecimalFormat(19, 6), (decimal)i106.f1_6);
            club.DB.Param(cmd, "@f1_7", new DecimalFormat(19, 6), (decimal)i106.f1_7);
            club.DB.Param(cmd, "@f1_8", new DecimalFormat(19, 6), (decimal)i106.f1_8);
            club.DB.Param(cmd, "@f1_9", new DecimalFormat(19, 6), (decimal)i106.f1_9);
            club.DB.Param(cmd, "@ex_colorado_gain", new DecimalFormat(19, 6), (decimal)i106.ex_colorado_gain);

            cmd.ExecuteNonQuery();

            // Has to follow the insert directly on the same connection, because @@IDENTITY reports
            // that connection's last generated identity.
            using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (rdr.Read())
                {
                    iMem = Int32.Parse(rdr[0].ToString());
                }
            }

            return iMem;
        }


        /// <summary>
        /// Same lookup as MembersWithK1s_MA, against the CO K1 table: stored member IDs are mapped
        /// to loaded Member objects in reader order.
        /// </summary>
        public ArrayList MembersWithK1s_CO()
        {
            IDbCommand cmd = club.DB.Cmd("select tco2_member " + 
                " from " + club.DB.Prefix + "ICA_TAX07_CO_K1 " +
                " where tco2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            ArrayList members = club.loadAllMembers();
            ArrayList retval = new ArrayList();

            using (IDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // IDs with no loaded member are skipped; duplicate rows would list the member
                    // twice.
                    int memid = (int)rdr["tco2_member"];
                    foreach (Member mem in members)
                    {
                        if (mem.ID == memid)
                        {
                            retval.Add(mem);
                            break;
                        }
                    }
                }
            }
            return retval;
        }


        /// <summary>
        /// This is the same regenerate pattern for the other state. The overload computes the
        /// return and its K1 list, then the old K1 and 1065 rows are deleted and the inserts run,
        /// all in one transaction.
        /// </summary>
        public void CalculateReportNJ(
            string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool Hedge, string InterestUS, string InterestNJ, string Gain, string Payment, string DisbandVote, string FinalWithdrawal, string GainAfterVote, Hashtable ssnmembers, Hashtable residents)
        {
            C1065NJ i1065;
            // The out argument below replaces this list with the one the overload produces.
            ArrayList k1list = new ArrayList();

            // The whole calculation finishes before the transaction begins, so parse or compute
            // errors leave the stored NJ rows untouched.
            this.CalculateReportNJ(
                ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, Amended, Final, Initial, Hedge, InterestUS, InterestNJ, Gain, Payment, DisbandVote, FinalWithdrawal, GainAfterVote, ssnmembers, residents, out i1065, out k1list);

            // Both deletes and every insert share this transaction and are committed together at
            // the end.
            using (IDisposable tran = club.DB.BeginTran())
            {
                // K1 rows are cleared first, and the 1065 row after them, so only the newly
                // computed set remains for this club.
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_NJ_K1 " +
                    " where tnj2_club =      @club");

                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_NJ_1065 " +
                    " where tnj1_club =      @club");

                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The 1065 row goes in before the K1 rows, in the same order the CO wrapper uses.
                Insert1065_NJ(i1065);

                // One K1 row is inserted for each entry the overload put in k1list, in list order.
                foreach (CK1_NJ i1 in k1list)
                {
                    InsertK1_NJ(i1);
                }

                // Committed inside the using block, after the last K1 insert.
                club.DB.CommitTran();
            } 
        }
    }
}
