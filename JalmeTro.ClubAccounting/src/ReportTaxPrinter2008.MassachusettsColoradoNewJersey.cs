/*
 * Builds, saves and reads back per-state tax report data for a club: MA schedule and return rows,
 * CO return and partner rows, and NJ return and schedule rows. CalculateReportCO and
 * CalculateReportNJ first call an overload with out parameters that computes everything in memory.
 * Then, in one transaction, they delete the club's saved rows for that state and call the private
 * Insert methods, the return first and then each partner. The CO computation reads the class's
 * Members collection and unit totals after Load, turns unit counts into percentage shares, and
 * lists only partners whose share reaches 0.01 percent on at least one of four measures. Every
 * table read, insert and delete goes through club.DB with its table prefix and is scoped by
 * club.ID; the get and MembersWithK1s methods read saved rows back and fall back to default
 * objects or drop ids that match nothing.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {

        /// <summary>
        /// Saves one member schedule row for the club; the member id comes from the schedule
        /// object, not from the caller.
        /// </summary>
        private void InsertK1_MA(CK1_MA k1)
        {
            int MemberID = k1.memId;

            // The column list and the values list are matched by position, so adding or moving a
            // column means changing both lists and adding a matching Param call. The table name is
            // built by joining club.DB.Prefix to a fixed name, so each club database uses its own
            // prefixed table.
            IDbCommand cmd = club.DB.Cmd
                (
                    "insert into " + club.DB.Prefix + "ICA_TAX08_MA_K1 (" +
                    "    tma2_club   , " +
                    "	tma2_member ," +
                    "    tma2_name         , " +
                    "	tma2_ssn          ," +
                    "    tma2_address      ," +
                    "    tma2_city         ," +
                    "    tma2_state        ," +
                    "    tma2_zip          ," +
                    "    tma2_club_name    ," +
                    "    tma2_club_ein     ," +
                    "    tma2_club_address ," +
                    "    tma2_club_city    ," +
                    "    tma2_club_state   ," +
                    "    tma2_club_zip     ," +
                    "    tma2_f8           ," +
                    "    tma2_f9           ," +
                    "    tma2_f10          ," +
                    "    tma2_f11          ," +
                    "    tma2_f13          ," +
                    "    tma2_f14          ," +
                    "    tma2_f15          ," +
                    "    tma2_f18          ," +
                    "    tma2_f25          ," +
                    "    tma2_f26          ," +
                    "    tma2_f27          ," +
                    "    tma2_f28          ," +
                    "    tma2_f29          ," +
                    "    tma2_f30          ," +
                    "    tma2_c1_1         ," +
                    "    tma2_c1_2         ," +
                    "    tma2_c15          ," +
                    "    tma2_c18          ," +
                    "    tma2_c25          ," +
                    "    tma2_c26          ," +
                    "    tma2_c27          ," +
                    "    tma2_c30          ," +
                    "    tma2_f31_1        ," +
                    "    tma2_f31_2        ," +
                    "    tma2_f31_3        ," +
                    "    tma2_f31_4        ," +
                    "    tma2_f32_1        ," +
                    "    tma2_f32_2        ," +
                    "    tma2_f32_3        ," +
                    "    tma2_f32_4        ," +
                    "    tma2_f33_1        ," +
                    "    tma2_f33_2        ," +
                    "    tma2_f33_3        ," +
                    "    tma2_f33_4        " +
                    ")" +
                    "  values (" +
                    "   @club         , " +
                    "	@member          ," +
                    "    @name         , " +
                    "	@ssn          ," +
                    "    @address      ," +
                    "    @city         ," +
                    "    @state        ," +
                    "    @zip          ," +
                    "    @club_name    ," +
                    "    @club_ein     ," +
                    "    @club_address ," +
                    "    @club_city    ," +
                    "    @club_state   ," +
                    "    @club_zip     ," +
                    "    @f8           ," +
                    "    @f9           ," +
                    "    @f10          ," +
                    "    @f11          ," +
                    "    @f13          ," +
                    "    @f14          ," +
                    "    @f15          ," +
                    "    @f18          ," +
                    "    @f25          ," +
                    "    @f26          ," +
                    "    @f27          ," +
                    "    @f28          ," +
                    "    @f29          ," +
                    "    @f30          ," +
                    "    @c1_1         ," +
                    "    @c1_2         ," +
                    "    @c15          ," +
                    "    @c18          ," +
                    "    @c25          ," +
                    "    @c26          ," +
                    "    @c27          ," +
                    "    @c30          ," +
                    "    @f31_1        ," +
                    "    @f31_2        ," +
                    "    @f31_3        ," +
                    "    @f31_4        ," +
                    "    @f32_1        ," +
                    "    @f32_2        ," +
                    "    @f32_3        ," +
                    "    @f32_4        ," +
                    "    @f33_1        ," +
                    "    @f33_2        ," +
                    "    @f33_3        ," +
                    "    @f33_4        " +
                    ") "
                );
            // Binding @club to club.ID scopes the row to this club, and MembersWithK1s_MA later
            // filters on that same column to find these rows again.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            // The name, SSN and address fields of the member and the club are bound as strings of
            // width 100. The numbered amounts below are bound as strings of width 15, so an amount
            // whose text is longer than 15 characters must fit that width.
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
            // The c-prefixed values use the two-argument Param overload with no explicit format,
            // so their database type comes from that overload and the value's own type.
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
            // The affected-row count is not read, so a failed insert shows up only as an exception
            // thrown from here.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Saves one club return row and returns its new identity, or 0 if no identity can be read
        /// back.
        /// </summary>
        private int InsertF3_MA(CF3MA iF3)
        {
            // Stays 0 unless the identity query below returns a row, which is how callers can tell
            // that no identity was read back.
            int iF3ID = 0;

            // As in the schedule insert, the column and value lists are positional and must stay
            // in the same order as each other.
            IDbCommand cmd = club.DB.Cmd
                (
                    "insert into " + club.DB.Prefix + "ICA_TAX08_MA_F3 (" +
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
                    "	   tma1_c1_9           ," +
                    "	   tma1_c1_10          ," +
                    "	   tma1_c1_11          ," +
                    "	   tma1_c1_12          ," +
                    "       tma1_c23_neg        ," +
                    "       tma1_c26_neg        ," +
                    "       tma1_stcg           ," +
                    "       tma1_stcl           " +
                    ")" +
                    "  values (" +
                    "      @club           ," +
                    "       @club_name      ," +
                    "       @club_ein       ," +
                    "       @club_address   ," +
                    "       @club_city      ," +
                    "       @club_state     ," +
                    "       @club_zip       ," +
                    "       @gross_income   ," +
                    "       @f15            ," +
                    "       @f16            ," +
                    " 	   @f17            ," +
                    "	   @f18            ," +
                    "	   @f19            ," +
                    "	   @f21            ," +
                    "       @f22            ," +
                    "       @f23            ," +
                    "       @f26            ," +
                    "       @num_of_partners," +
                    "       @c1_1           ," +
                    "       @c1_2           ," +
                    "       @c1_3           ," +
                    "       @c1_4           ," +
                    "       @c1_5           ," +
                    "       @c1_6           ," +
                    "       @c1_7           ," +
                    "       @c1_8           ," +
                    "       @c1_9           ," +
                    "       @c1_10          ," +
                    "       @c1_11          ," +
                    "       @c1_12          ," +
                    "       @c23_neg        ," +
                    "       @c26_neg        ," +
                    "       @stcg           ," +
                    "       @stcl           " +
                    ") "
                );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@club_name      ", new StringFormat(100), iF3.club_name);
            club.DB.Param(cmd, "@club_ein       ", new StringFormat(100), iF3.club_ein);
            club.DB.Param(cmd, "@club_address   ", new StringFormat(100), iF3.club_address);
            club.DB.Param(cmd, "@club_city      ", new StringFormat(100), iF3.club_city);
            club.DB.Param(cmd, "@club_state     ", new StringFormat(100), iF3.club_state);
            club.DB.Param(cmd, "@club_zip       ", new StringFormat(100), iF3.club_zip);
            // Gross income is bound with width 100, unlike the line amounts that follow, which use
            // width 15.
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
            // The partner count and the c-prefixed values are bound with no explicit format, so
            // their stored type follows the value's type through the two-argument overload.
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
            // The gain and loss are converted to decimal before binding; a double too large for
            // decimal throws here.
            club.DB.Param(cmd, "@stcg           ", new DecimalFormat(19, 6), (decimal)iF3.stcg);
            club.DB.Param(cmd, "@stcl           ", new DecimalFormat(19, 6), (decimal)iF3.stcl);
            // The insert must run before the identity query so that @@IDENTITY reflects this
            // insert on the same connection.
            cmd.ExecuteNonQuery();

            // @@IDENTITY is read on the same connection right after the insert; it reports the
            // last identity made in the session, which can come from a trigger's insert rather
            // than this table.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                // The identity is turned to text and parsed; a NULL result becomes an empty
                // string, which int.Parse rejects, and a value beyond the int range throws an
                // overflow.
                if (reader.Read())
                    iF3ID = int.Parse(reader[0].ToString());
            }

            return iF3ID;
        }

        /// <summary>
        /// Returns the members that have a saved schedule, in the order the rows are read; ids with
        /// no matching member are left out, and duplicate rows give duplicate entries.
        /// </summary>
        public ArrayList MembersWithK1s_MA()
        {
            // Only the member column is selected, and only for this club, so each saved schedule
            // row gives one member id.
            IDbCommand cmd = club.DB.Cmd
                (
                    "select tma2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_MA_K1 " +
                    " where tma2_club =      @club"
                );
            club.DB.Param(cmd, "@club", club.ID);

            // All members are loaded once and searched linearly for each row, so the cost grows
            // with rows times members.
            ArrayList loadMembers = club.loadAllMembers();
            ArrayList result = new ArrayList();
            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The column is cast straight to int, so a NULL member id in a row throws here
                    // instead of being skipped.
                    int memID = (int)reader["tma2_member"];
                    foreach (Member member in loadMembers)
                    {
                        // The first member with a matching ID is added and the search stops, so
                        // one row never adds the same member twice.
                        if (member.ID == memID)
                        {
                            result.Add(member);
                            break;
                        }
                    }
                }
            }
            // The list holds Member objects from loadAllMembers, not ids, and is empty when the
            // club has no saved schedules.
            return result;
        }

        /// <summary>
        /// Recomputes this club's Colorado rows, then clears the saved ones and saves the return and
        /// every partner record in one transaction.
        /// </summary>
        public void CalculateReportCO(string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate, bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain, Hashtable ssnmembers)
        {
            C106CO i106 = new C106CO();

            // All computation happens before the transaction opens, so if Load or the calculation
            // throws, nothing has been deleted yet.
            CalculateReportCO(ClubName, EIN, Street, City, State, Zip, ColoradoID, FoundingDate, Final, Amended, Adjustments, Line3, Line6, ExColoradoGain, ssnmembers, out i106);
            // The return and all partner rows are committed together; if any insert throws,
            // CommitTran is not reached and none of them are kept.
            using (club.DB.BeginTran())
            {
                // Old partner rows and the old return are deleted before the new ones are written,
                // so a rerun never leaves two returns for the club; these deletes run inside the
                // transaction, so a failed insert leaves the saved return in place.
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_CO_K1 " +
                                           "              where tco2_club =      @club");
                // The club filter limits the delete to this club's partner rows; other clubs
                // sharing the table are not touched.
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_CO_106 " +
                                           "              where tco1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Partner rows are written with club and member ids only, so they do not depend on
                // the identity that Insert106_CO returns.
                Insert106_CO(i106);
                // Partners are read by index from 0 to one less than the count, so they are saved
                // in the order addPartner was called during the calculation.
                for (int i = 0; i < i106.getNumOfPartners(); i++)
                {
                    InsertK1_CO(i106.getPartner(i));
                }
                club.DB.CommitTran();
            }
        }

        /// <summary>
        /// Computes the return and partner list in memory without touching the database, so it can
        /// also be used to preview results; club details are filled in last.
        /// </summary>
        public void CalculateReportCO(string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate, bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain, Hashtable ssnmembers, out C106CO i106)
        {
            C1065 f10 = new C1065();
            CSchedD SchD = new CSchedD();
            // Load fills the federal return and Schedule D objects and the member and unit totals
            // that the distribution below reads.
            Load(f10, SchD);
            // A fresh return object is created for every call, so no values carry over from an
            // earlier calculation on this instance.
            i106 = new C106CO();
            i106.chb_final = Final;
            i106.chb_amended = Amended;
            i106.chb_adj = Adjustments;
            // ToShortDateString uses the current culture's short date pattern, so the stored text
            // depends on the culture the program runs under.
            i106.date_started = FoundingDate.ToShortDateString();
            i106.colorado_id = ColoradoID;
            // TryParse leaves the field at 0 when the text is empty or not a number, so a blank
            // entry adds nothing to lines 4 and 7.
            double.TryParse(Line3, System.Globalization.NumberStyles.Number, null, out i106.f1_3);
            double.TryParse(Line6, System.Globalization.NumberStyles.Number, null, out i106.f1_6);
            double.TryParse(ExColoradoGain, System.Globalization.NumberStyles.Number, null, out i106.ex_colorado_gain);
            
            // Each total is taken per distribution kind from GetDistributionTotal, which reads
            // data prepared by Load above.
            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double stgain = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltgain = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double fygain = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double divcred = GetDistributionTotal(TAccount.DIST_INCOME);
            // Expense distributions are negated so line 5 holds the expense total as the shown
            // code expects it to be subtracted.
            double expenses = - GetDistributionTotal(TAccount.DIST_EXPENSE);
            // Line 2 is all income kinds together, e.g. 100 interest + 200 dividends + 50 gains =
            // 350; line 4 adds line 3, line 7 is line 5 plus line 6, and line 8 is line 4 minus
            // line 7.
            i106.f1_2 = interest + dividend + stgain + divcred + ltgain + fygain;
            i106.f1_4 = i106.f1_2 + i106.f1_3;
            i106.f1_5 = expenses;
            i106.f1_7 = i106.f1_5 + i106.f1_6;
            i106.f1_8 = i106.f1_4 - i106.f1_7;
            // Line 9 always equals line 8 here.
            i106.f1_9 = i106.f1_8;

            // distribute the partnership income to the members
            double totalStartUnits = this.totalStartUnits;
            double totalEndUnits = this.totalEndUnits;
            // A total below 0.003 units is treated as zero, so every member's end share becomes 0
            // instead of dividing by a near-zero total; the same cutoff is used for the announced
            // total below.
            if (totalEndUnits < 0.003)  // The unit value as of the end of the year
                totalEndUnits = 0;
            // The totals that include announced units are kept apart from the plain unit totals,
            // and each member's share is measured against the matching total.
            double totalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
            double totalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
            if (totalEndUnitsPlusAnnounced < 0.003)  // The unit value as of the end of the year
                totalEndUnitsPlusAnnounced = 0;

            // Partners are added in the enumeration order of Members.Keys, which this code does
            // not sort, so the saved partner order follows that order.
            foreach (int id in Members.Keys)
            {
                // Each value in Members is cast to DistMember, so any other kind of object in the
                // collection throws here.
                DistMember m = (DistMember)Members[id];
                // A blank SSN on the member record is filled from the caller's table keyed by
                // member id; a non-blank SSN is kept even if the table holds another value.
                if (m.SSN == "" && ssnmembers.ContainsKey(id))
                {
                    // The table value is cast to string, so a non-string entry throws instead of
                    // being stored.
                    m.SSN = (string)ssnmembers[id];
                }
                
                // Shares are percentages of total units, e.g. 25 units out of 200 gives 12.5; a
                // zero total gives 0 for everyone rather than a division by zero.
                double distStart = totalStartUnits != 0 ? (100.0 * m.StartUnits / totalStartUnits) : 0;
                double distEnd = totalEndUnits != 0 ? (100.0 * m.EndUnits / totalEndUnits) : 0;

                // These two shares use the totals that include announced units, e.g. 30 units out
                // of 240 gives 12.5 percent, and they fall to 0 when that total is 0.
                double distStartPlusAnnounced = totalStartUnitsPlusAnnounced != 0 ? (100.0 * m.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnounced) : 0;
                double distEndPlusAnnounced = totalEndUnitsPlusAnnounced != 0 ? (100.0 * m.EndUnitsPlusAnnounced / totalEndUnitsPlusAnnounced) : 0;


                // only add the partner if he had a balance
                if (Math.Abs(distEnd) < 0.01 && Math.Abs(distEndPlusAnnounced) < 0.01 && Math.Abs(distStartPlusAnnounced) < 0.01 && Math.Abs(distStart) < 0.01) continue;
                // The percentage stored for the partner is the end-of-year share including
                // announced units; the other three shares only decide whether the partner is
                // listed at all.
                i106.addPartner(m.FirstName + " " + m.LastName, m.Street1 + " " + m.Street2, m.City + " " + m.State + " " + m.Zip, m.SSN, distEndPlusAnnounced, id);
            }
            // The caller's club details are stored as given, with no trimming or checks, after all
            // partners have been added.
            i106.club_name = ClubName;
            i106.club_address = Street;
            i106.club_city = City;
            i106.club_state = State;
            i106.club_zip = Zip;
            i106.club_ein = EIN;
        }

        /// <summary>
        /// Returns an empty record when the member has no saved row, so callers cannot tell missing
        /// from blank by the return value alone.
        /// </summary>
        public ReportTaxPrinter2008.C106record_CO get106record_CO(int MemberID)
        {
            // The query is filtered by both club and member, and only the first row it returns is
            // read into the record.
            IDbCommand cmd = club.DB.Cmd
                (
                    "select *" +
                    "  from " + club.DB.Prefix + "ICA_TAX08_CO_K1 " +
                    " where tco2_club = @club and tco2_member = @member"
                );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);

            // A new record with default fields is made before the query, which is what is returned
            // when no row matches.
            C106record_CO record = new C106record_CO();
            using (IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    record.name = (string)reader["tco2_name"];
                    record.address1 = (string)reader["tco2_address1"];
                    record.address2 = (string)reader["tco2_address2"];
                    record.ssn = (string)reader["tco2_ssn"];
                    // The stored percent is read as decimal and narrowed to double; a NULL column
                    // throws on these casts.
                    record.percent = (double)(decimal)reader["tco2_percent"];
                }
            }

            return record;
        }

        /// <summary>
        /// Reads the club's saved return; if none exists every field is left at its default.
        /// </summary>
        public ReportTaxPrinter2008.C106CO get106_CO()
        {
            // Only the first matching row is read; when rows are saved through CalculateReportCO,
            // the delete before each insert keeps at most one return per club.
            IDbCommand cmd = club.DB.Cmd
                (
                    "select *" +
                    "  from " + club.DB.Prefix + "ICA_TAX08_CO_106 " +
                    " where tco1_club =      @club"
                );
            club.DB.Param(cmd, "@club", club.ID);

            C106CO Res = new C106CO();
            using (IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    // The flags are cast directly to bool, so they depend on the saved columns
                    // holding boolean values that are not NULL.
                    Res.chb_adj = (bool)reader["tco1_chb_adj"];
                    Res.chb_final = (bool)reader["tco1_chb_final"];
                    Res.chb_amended = (bool)reader["tco1_chb_amended"];
                    Res.club_name = (string)reader["tco1_club_name"];
                    Res.club_address = (string)reader["tco1_club_address"];
                    Res.club_city = (string)reader["tco1_club_city"];
                    Res.club_state = (string)reader["tco1_club_state"];
                    Res.club_zip = (string)reader["tco1_club_zip"];
                    Res.club_ein = (string)reader["tco1_club_ein"];
                    Res.colorado_id = (string)reader["tco1_colorado_id"];
                    Res.date_started = (string)reader["tco1_date_started"];
                    // The line amounts are saved as decimals with 6 decimal places and converted
                    // back to double here, so a value such as 0.1 comes back as the nearest
                    // double.
                    Res.f1_2 = (double)(decimal)reader["tco1_f1_2"];
                    Res.f1_3 = (double)(decimal)reader["tco1_f1_3"];
                    Res.f1_4 = (double)(decimal)reader["tco1_f1_4"];
                    Res.f1_5 = (double)(decimal)reader["tco1_f1_5"];
                    Res.f1_6 = (double)(decimal)reader["tco1_f1_6"];
                    Res.f1_7 = (double)(decimal)reader["tco1_f1_7"];
                    Res.f1_8 = (double)(decimal)reader["tco1_f1_8"];
                    Res.f1_9 = (double)(decimal)reader["tco1_f1_9"];
                    Res.ex_colorado_gain = (double)(decimal)reader["tco1_ex_colorado_gain"];
                }
            }

            return Res;
        }

        /// <summary>
        /// True when the club already has a saved return row.
        /// </summary>
        public bool AlreadyGenerated_CO()
        {
            // All columns are selected only to test whether a row exists; nothing from the row is
            // read.
            IDbCommand cmd = club.DB.Cmd
                (
                    "select *" +
                    "  from " + club.DB.Prefix + "ICA_TAX08_CO_106 " +
                    " where tco1_club =      @club"
                );
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader reader = cmd.ExecuteReader())
            {
                // Returning inside the using block still disposes the reader before the method
                // exits.
                if (reader.Read())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Writes one partner row keyed by club and by the record's memId; CalculateReportCO calls
        /// it once per partner inside its transaction, after the return row is written.
        /// </summary>
        private void InsertK1_CO(C106record_CO k1)
        {
            int MemberID = k1.memId;

            IDbCommand cmd = club.DB.Cmd
                (
                    "insert into " + club.DB.Prefix + "ICA_TAX08_CO_K1 (" +
                    "    tco2_club     , " +
                    "	tco2_member   ," +
                    "    tco2_name     ," +
                    "    tco2_address1 ," +
                    "    tco2_address2 ," +
                    "    tco2_ssn      ," +
                    "    tco2_percent  " +
                    ")" +
                    "  values (" +
                    "   @club         , " +
                    "	@member       ," +
                    "    @name         ," +
                    "    @address1     ," +
                    "    @address2     ," +
                    "    @ssn          ," +
                    "    @percent      " +
                    ") "
                );
            // Club and member ids are bound with no explicit format, while the text fields below
            // are bound as strings of width 100.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
            club.DB.Param(cmd, "@address1", new StringFormat(100), k1.address1);
            club.DB.Param(cmd, "@address2", new StringFormat(100), k1.address2);
            club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
            // Percent is stored with 6 decimal places, so a share like 33.3333333 is kept as
            // 33.333333.
            club.DB.Param(cmd, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);

            // As with the other inserts, the affected-row count is not read, so a failure shows up
            // only as a thrown exception.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Saves the return row and returns its new identity, or 0 if none can be read back.
        /// </summary>
        private int Insert106_CO(C106CO i106)
        {
            // Stays 0 unless the identity query returns a row after the insert.
            int iF106ID = 0;

            // The column and value lists are positional and must be kept in step. The verbatim
            // literal joined after @colorado_id is an ordinary comma.
            IDbCommand cmd = club.DB.Cmd
                (
                    "insert into " + club.DB.Prefix + "ICA_TAX08_CO_106 (" +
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
                    ")" +
                    "  values (" +
                    "      @club            ," +
                    "       @chb_adj         ," +
                    "       @chb_final       ," +
                    "       @chb_amended     ," +
                    "       @club_name       ," +
                    "       @club_address    ," +
                    "       @club_city       ," +
                    "       @club_state      ," +
                    "       @club_zip        ," +
                    "       @club_ein        ," +
                    "       @colorado_id" + @"," +
                    "       @date_started    ," +
                    "       @f1_2            ," +
                    "       @f1_3            ," +
                    "       @f1_4            ," +
                    "       @f1_5            ," +
                    "       @f1_6            ," +
                    "       @f1_7            ," +
                    "       @f1_8            ," +
                    "       @f1_9            ," +
                    "       @ex_colorado_gain " +
                    ")"
                );
            club.DB.Param(cmd, "@club", club.ID);
            // The three flags are bound with no explicit format, so the flag type comes from the
            // bool overload of Param.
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
            // Each line amount is cast from double to decimal before binding; NaN, infinity or a
            // value outside the decimal range throws here, which aborts the surrounding
            // transaction before CommitTran. Values are bound with 6 decimal places.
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

            // Same read-back as in InsertF3_MA, using the session's last identity right after this
            // insert.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (reader.Read())
                    iF106ID = int.Parse(reader[0].ToString());
            }

            return iF106ID;
        }

        /// <summary>
        /// Same lookup as for the first state's schedules, over the Colorado partner table.
        /// </summary>
        public ArrayList MembersWithK1s_CO()
        {
            // Selects only the member ids of this club's saved partner rows; each row is matched
            // to a loaded member below.
            IDbCommand cmd = club.DB.Cmd
                (
                    "select tco2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_CO_K1 " +
                    " where tco2_club =      @club"
                );
            club.DB.Param(cmd, "@club", club.ID);

            // Members are loaded once and searched linearly for each row, the same way as in
            // MembersWithK1s_MA.
            ArrayList loadMembers = club.loadAllMembers();
            ArrayList result = new ArrayList();
            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // A NULL member id in a row throws on this cast.
                    int memID = (int)reader["tco2_member"];
                    foreach (Member member in loadMembers)
                    {
                        if (member.ID == memID)
                        {
                            result.Add(member);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same flow as the Colorado report: recompute, then delete this club's saved New Jersey
        /// rows and insert the return and each partner schedule in one transaction.
        /// </summary>
        public void CalculateReportNJ(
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
            bool Initial,
            bool Hedge,
            string InterestUS,
            string InterestNJ,
            string Gain,
            string Payment,
            string DisbandVote,
            string FinalWithdrawal,
            string GainAfterVote,
            Hashtable ssnmembers,
            Hashtable residents
            )
        {

            // Both objects are replaced through the out parameters of the call below.
            C1065NJ i1065 = new C1065NJ();
            ArrayList partners = new ArrayList();

            // The computing overload runs before the transaction opens, so if it throws, the saved
            // New Jersey rows are left as they were.
            CalculateReportNJ(ClubName, EIN, Street, City, State, Zip, ClubStartDate,
                PartnershipType, Amended, Final, Initial, Hedge,
                InterestUS, InterestNJ, Gain, Payment, DisbandVote, FinalWithdrawal, GainAfterVote, ssnmembers, residents,
                out i1065, out partners);

            using (club.DB.BeginTran())
            {
                // These deletes run inside the transaction, so a failure after them leaves the saved
                // New Jersey data for the club in place.
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_NJ_K1 " +
                                           "              where tnj2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_NJ_1065 " +
                                           "            where tnj1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The return row is inserted before the partner schedules, matching the order used
                // for the Colorado report.
                Insert1065_NJ(i1065);

                // Each list entry is cast to CK1_NJ by the foreach, so an entry of any other type
                // throws and the transaction is not committed.
                foreach (CK1_NJ k1 in partners)
                {
                    InsertK1_NJ(k1);
                }
                // Reached only when both deletes and every insert have finished without throwing.
                club.DB.CommitTran();
            }
        }

    }
}
