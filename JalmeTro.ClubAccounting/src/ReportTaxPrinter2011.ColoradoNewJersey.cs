/*
 * Writes a club's 2011 state tax data for Colorado and New Jersey to database tables whose names
 * start with club.DB.Prefix, and reads some of it back. Each statement binds club.ID, so every row
 * written, read or deleted belongs to the current club. InsertK1_CO and Insert106_CO each add one
 * Colorado row; Insert106_CO also returns the new row's identity. MembersWithK1s_CO turns the
 * stored Colorado share rows back into Member objects. CalculateReportNJ gets a New Jersey return
 * and its share list from an overload, then swaps them for the stored rows inside one transaction.
 */
using System;
using System.Web;
using System.Net.Mail;
using System.Data;
using System.Collections;
using System.Security.Permissions;
using JalmeTro.Util;
using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2011 : Report
    {
        /// <summary>
        /// For CO
        /// </summary>
        /// <param name="k1"></param>
        private void InsertK1_CO(C106record_CO k1)
        {
            // The member id is stored in tco2_member, the column MembersWithK1s_CO later matches
            // against Member.ID.
            int memid = k1.memId;
            // The column list and the values list pair up by position, so a new column needs an
            // entry in both lists and a matching Param call below.
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX11_CO_K1 " +
                "   (    tco2_club     , " +
                "   	tco2_member   ,  " +
                "   	tco2_name     ,  " +
                "   	tco2_address1 ,  " +
                "   	tco2_address2 ,  " +
                "   	tco2_ssn      ,  " +
                "   	tco2_percent  )  " +
                "  values  " +
                "   (   @club         , " +
                "   	@member       ,  " +
                "   	@name         ,  " +
                "   	@address1     ,  " +
                "   	@address2     ,  " +
                "   	@ssn          ,  " +
                "   	@percent      ) "
                );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memid);
            // Each text field is bound with the same 100-length StringFormat.
            club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
            club.DB.Param(cmd, "@address1", new StringFormat(100), k1.address1);
            club.DB.Param(cmd, "@address2", new StringFormat(100), k1.address2);
            club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
            // percent is cast to decimal and bound with DecimalFormat(19,6), the same format the
            // Colorado 106 amounts use.
            club.DB.Param(cmd, "@percent ", new DecimalFormat(19,6), (decimal)k1.percent);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// For CO
        /// </summary>
        /// <param name="i106"></param>
        private int Insert106_CO(C106CO i106)
        {
            // ID_106 stays 0 when the identity query returns no row, so a caller gets 0 rather
            // than an id in that case.
            int ID_106 = 0;
            // As in InsertK1_CO, columns and parameters are matched by position, so both lists and
            // the Param calls have to change together.
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX11_CO_106 " +
                "   (       tco1_club           , " +
                "   		tco1_chb_adj        , " +
                "   		tco1_chb_final      , " +
                "   		tco1_chb_amended    , " +
                "   		tco1_club_name      , " +
                "   		tco1_club_address   , " +
                "   		tco1_club_city      , " +
                "   		tco1_club_state     , " +
                "   		tco1_club_zip       , " +
                "   		tco1_club_ein       , " +
                "   		tco1_colorado_id    , " +
                "   		tco1_date_started   , " +
                "   		tco1_f1_2           , " +
                "   		tco1_f1_3           , " +
                "   		tco1_f1_4           , " +
                "   		tco1_f1_5           , " +
                "   		tco1_f1_6           , " +
                "   		tco1_f1_7           , " +
                "   		tco1_f1_8           , " +
                "   		tco1_f1_9           , " +
                "   		tco1_ex_colorado_gain)  " +
                "  values  " +
                "   (      @club            , " +
                "   		@chb_adj         , " +
                "   		@chb_final       , " +
                "   		@chb_amended     , " +
                "   		@club_name       , " +
                "   		@club_address    , " +
                "   		@club_city       , " +
                "   		@club_state      , " +
                "   		@club_zip        , " +
                "   		@club_ein        , " +
                "@colorado_id," +
                "   		@date_started    , " +
                "   		@f1_2            , " +
                "   		@f1_3            , " +
                "   		@f1_4            , " +
                "   		@f1_5            , " +
                "   		@f1_6            , " +
                "   		@f1_7            , " +
                "   		@f1_8            , " +
                "   		@f1_9            , " +
                "   		@ex_colorado_gain ) "
                );
            club.DB.Param(cmd, "@club", club.ID);
            // The three check-box values are bound without a format object, unlike the text and
            // amount fields that follow.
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
            // date_started is bound as text with the 100-length format, not as a date value.
            club.DB.Param(cmd, "@date_started", new StringFormat(100), i106.date_started);
            // Each line amount is cast to decimal and bound with the same (19,6) format.
            club.DB.Param(cmd, "@f1_2", new DecimalFormat(19,6), (decimal)i106.f1_2);
            club.DB.Param(cmd, "@f1_3", new DecimalFormat(19,6), (decimal)i106.f1_3);
            club.DB.Param(cmd, "@f1_4", new DecimalFormat(19,6), (decimal)i106.f1_4);
            club.DB.Param(cmd, "@f1_5", new DecimalFormat(19,6), (decimal)i106.f1_5);
            club.DB.Param(cmd, "@f1_6", new DecimalFormat(19,6), (decimal)i106.f1_6);
            club.DB.Param(cmd, "@f1_7", new DecimalFormat(19,6), (decimal)i106.f1_7);
            club.DB.Param(cmd, "@f1_8", new DecimalFormat(19,6), (decimal)i106.f1_8);
            club.DB.Param(cmd, "@f1_9", new DecimalFormat(19,6), (decimal)i106.f1_9);
            club.DB.Param(cmd, "@ex_colorado_gain", new DecimalFormat(19,6), (decimal)i106.ex_colorado_gain);
            cmd.ExecuteNonQuery();
            // select @@IDENTITY returns the last identity value generated in the session, so it
            // has to run straight after the insert above, before anything else inserts.
            using (IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (dr.Read())
                {
                    // @@IDENTITY comes back as a numeric value, not an int, so it goes through
                    // ToString and int.Parse instead of a direct cast.
                    ID_106 = int.Parse(dr[0].ToString());
                }
            }
            return ID_106;
        }

        public ArrayList MembersWithK1s_CO()
        {
            // Only member ids are read; the where clause filters by club alone, and the 2011 year
            // is part of the table name.
            IDbCommand cmd = club.DB.Cmd("select tco2_member   from " + club.DB.Prefix + "ICA_TAX11_CO_K1   where tco2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            // All members are loaded once and then searched for every row, so the work grows as
            // rows times members.
            ArrayList members = club.loadAllMembers();
            ArrayList res = new ArrayList();
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // The direct cast needs tco2_member to come back as an int.
                    int memid = (int)dr["tco2_member"];
                    // The first member with a matching ID is added. Ids with no such member are
                    // skipped, and an id stored twice adds that member twice. The list follows the
                    // order the reader returns rows in.
                    foreach (Member m in members)
                    {
                        if (m.ID == memid)
                        {
                            res.Add(m);
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Recalculates the report for New Jersey and saves it
        /// </summary>
        /// <param name="ClubName"></param>
        /// <param name="EIN"></param>
        /// <param name="Street"></param>
        /// <param name="City"></param>
        /// <param name="State"></param>
        /// <param name="Zip"></param>
        /// <param name="ClubStartDate"></param>
        /// <param name="PartnershipType"></param>
        /// <param name="Amended"></param>
        /// <param name="Final"></param>
        /// <param name="Initial"></param>
        /// <param name="Hedge"></param>
        /// <param name="InterestUS"></param>
        /// <param name="InterestNJ"></param>
        /// <param name="Gain"></param>
        /// <param name="Payment"></param>
        /// <param name="DisbandVote"></param>
        /// <param name="FinalWithdrawal"></param>
        /// <param name="GainAfterVote"></param>
        /// <param name="ssnmembers"></param>
        /// <param name="residents"></param>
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
            // The overload assigns both through out parameters, so these starting objects are
            // replaced before they are used.
            C1065NJ report1065 = new C1065NJ();
            ArrayList K1s = new ArrayList();
            // All the calculation happens in the overload; this method only stores the return and
            // share list it hands back.
            this.CalculateReportNJ(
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
                Initial,
                Hedge,
                InterestUS,
                InterestNJ,
                Gain,
                Payment,
                DisbandVote,
                FinalWithdrawal,
                GainAfterVote,
                ssnmembers,
                residents,
                out report1065,
                out K1s);

            // The deletes and the inserts are inside the transaction, so the stored return is
            // replaced by the new return and its member shares together, or kept if they fail.
            using (club.DB.BeginTran())
            {
                // delete current entries for this club for this year
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX11_NJ_K1 " +
                    "              where tnj2_club =      @club");
                // Like the select in MembersWithK1s_CO, both deletes match on club only, since the
                // year is fixed by the table names.
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX11_NJ_1065 " +
                    "            where tnj1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The new return is written first, then one row for each member share in K1s.
                this.Insert1065_NJ(report1065);
                // Each element of K1s is cast to CK1_NJ, so an element of another type throws
                // InvalidCastException before the commit is reached.
                foreach (CK1_NJ SelectedK1 in K1s)
                {
                    this.InsertK1_NJ(SelectedK1);
                }
                // The commit is reached only when both deletes and all inserts finish without an
                // exception.
                club.DB.CommitTran();
            }
        }
    }
}
