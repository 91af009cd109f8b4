/*
 * Computes, stores and reads back per-state partnership tax data for a club. Every row it writes
 * carries club.ID, and every table name starts with club.DB.Prefix. For Colorado, the out overload
 * of CalculateReportCO calls Load and turns distribution totals, three text line inputs and each
 * member's unit share into a C106CO with a partner list. The other overload then replaces the
 * club's stored K-1 and 106 rows inside one transaction, and get106_CO, get106record_CO,
 * AlreadyGenerated_CO and MembersWithK1s_CO read those rows back. New Jersey follows the same
 * calculate, delete, then insert order, while the Massachusetts part holds K-1 and F3 insert
 * helpers and a lookup of members with stored K-1s.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Linq;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2006 : Report
    {
        #region MA

        /// <summary>
        /// Writes one Massachusetts K-1 row for the member named by k1.memId under the current
        /// club, copying each field of k1 into its own column. Nothing here removes an earlier row
        /// for the same club and member, so a second call for one member stores another row, and
        /// MembersWithK1s_MA returns one entry per stored row.
        /// </summary>
        private void InsertK1_MA(CK1_MA k1)
        {
            // k1.memId becomes the member column, which MembersWithK1s_MA later compares with
            // Member.ID.
            int memId = k1.memId;
            // An SQL insert pairs columns with values by position, so a new field must go into
            // both lists at the same place and also be bound as a parameter below.
            IDbCommand com = club.DB.Cmd(@"insert into " + club.DB.Prefix + "ICA_TAX06_MA_K1 ( " +
                                         @"   tma2_club   , 	tma2_member ,   " +
                                         @"   tma2_name         , 	tma2_ssn          ,   " +
                                         @"   tma2_address      ,   tma2_city         ,   " +
                                         @"   tma2_state        ,   tma2_zip          ,   " +
                                         @"   tma2_club_name    ,   tma2_club_ein     ,   " +
                                         @"   tma2_club_address ,   tma2_club_city    ,   " +
                                         @"   tma2_club_state   ,   tma2_club_zip     ,   " +
                                         @"   tma2_f8           ,   tma2_f9           ,   " +
                                         @"   tma2_f10          ,   tma2_f11          ,   " +
                                         @"   tma2_f13          ,   tma2_f14          ,   " +
                                         @"   tma2_f15          ,   tma2_f18          ,   " +
                                         @"   tma2_f25          ,   tma2_f26          ,   " +
                                         @"   tma2_f27          ,   tma2_f28          ,   " +
                                         @"   tma2_f29          ,   tma2_f30          ,   " +
                                         @"   tma2_c1_1         ,   tma2_c1_2         ,   " +
                                         @"   tma2_c15          ,   tma2_c18          ,   " +
                                         @"   tma2_c25          ,   tma2_c26          ,   " +
                                         @"   tma2_c27          ,   tma2_c30          ,   " +
                                         @"   tma2_f31_1        ,   tma2_f31_2        ,   " +
                                         @"   tma2_f31_3        ,   tma2_f31_4        ,   " +
                                         @"   tma2_f32_1        ,   tma2_f32_2        ,   " +
                                         @"   tma2_f32_3        ,   tma2_f32_4        ,   " +
                                         @"   tma2_f33_1        ,   tma2_f33_2        ,   " +
                                         @"   tma2_f33_3        ,   tma2_f33_4        ) " +
                                         @" values ( " +
                                         @"   @club         , 	@member          ,   " +
                                         @"   @name         , 	@ssn          ,   " +
                                         @"   @address      ,   @city         ,   " +
                                         @"   @state        ,   @zip          ,   " +
                                         @"   @club_name    ,   @club_ein     ,   " +
                                         @"   @club_address ,   @club_city    ,   " +
                                         @"   @club_state   ,   @club_zip     ,   " +
                                         @"   @f8           ,   @f9           ,   " +
                                         @"   @f10          ,   @f11          ,   " +
                                         @"   @f13          ,   @f14          ,   " +
                                         @"   @f15          ,   @f18          ,   " +
                                         @"   @f25          ,   @f26          ,   " +
                                         @"   @f27          ,   @f28          ,   " +
                                         @"   @f29          ,   @f30          ,   " +
                                         @"   @c1_1         ,   @c1_2         ,   " +
                                         @"   @c15          ,   @c18          ,   " +
                                         @"   @c25          ,   @c26          ,   " +
                                         @"   @c27          ,   @c30          ,   " +
                                         @"   @f31_1        ,   @f31_2        ,   " +
                                         @"   @f31_3        ,   @f31_4        ,   " +
                                         @"   @f32_1        ,   @f32_2        ,   " +
                                         @"   @f32_3        ,   @f32_4        ,   " +
                                         @"   @f33_1        ,   @f33_2        ,   " +
                                         @"   @f33_3        ,   @f33_4        ) ");
            // The club and member keys are bound without a format object, while the text fields
            // below use StringFormat(100) for identity and address values and StringFormat(15) for
            // the f fields.
            club.DB.Param(com, "@club", club.ID);
            club.DB.Param(com, "@member", memId);
            club.DB.Param(com, "@name        ", new JalmeTro.Data.StringFormat(100), k1.name);
            club.DB.Param(com, "@ssn         ", new JalmeTro.Data.StringFormat(100), k1.ssn);
            club.DB.Param(com, "@address     ", new JalmeTro.Data.StringFormat(100), k1.address);
            club.DB.Param(com, "@city        ", new JalmeTro.Data.StringFormat(100), k1.city);
            club.DB.Param(com, "@state       ", new JalmeTro.Data.StringFormat(100), k1.state);
            club.DB.Param(com, "@zip         ", new JalmeTro.Data.StringFormat(100), k1.zip);
            club.DB.Param(com, "@club_name   ", new JalmeTro.Data.StringFormat(100), k1.club_name);
            club.DB.Param(com, "@club_ein    ", new JalmeTro.Data.StringFormat(100), k1.club_ein);
            club.DB.Param(com, "@club_address", new JalmeTro.Data.StringFormat(100), k1.club_address);
            club.DB.Param(com, "@club_city   ", new JalmeTro.Data.StringFormat(100), k1.club_city);
            club.DB.Param(com, "@club_state  ", new JalmeTro.Data.StringFormat(100), k1.club_state);
            club.DB.Param(com, "@club_zip    ", new JalmeTro.Data.StringFormat(100), k1.club_zip);
            club.DB.Param(com, "@f8          ", new JalmeTro.Data.StringFormat(15), k1.f8);
            club.DB.Param(com, "@f9          ", new JalmeTro.Data.StringFormat(15), k1.f9);
            club.DB.Param(com, "@f10         ", new JalmeTro.Data.StringFormat(15), k1.f10);
            club.DB.Param(com, "@f11         ", new JalmeTro.Data.StringFormat(15), k1.f11);
            club.DB.Param(com, "@f13         ", new JalmeTro.Data.StringFormat(15), k1.f13);
            club.DB.Param(com, "@f14         ", new JalmeTro.Data.StringFormat(15), k1.f14);
            club.DB.Param(com, "@f15         ", new JalmeTro.Data.StringFormat(15), k1.f15);
            club.DB.Param(com, "@f18         ", new JalmeTro.Data.StringFormat(15), k1.f18);
            club.DB.Param(com, "@f25         ", new JalmeTro.Data.StringFormat(15), k1.f25);
            club.DB.Param(com, "@f26         ", new JalmeTro.Data.StringFormat(15), k1.f26);
            club.DB.Param(com, "@f27         ", new JalmeTro.Data.StringFormat(15), k1.f27);
            club.DB.Param(com, "@f28         ", new JalmeTro.Data.StringFormat(15), k1.f28);
            club.DB.Param(com, "@f29         ", new JalmeTro.Data.StringFormat(15), k1.f29);
            club.DB.Param(com, "@f30         ", new JalmeTro.Data.StringFormat(15), k1.f30);
            // The c fields are bound with no format object, leaving their database type to the
            // Param overload chosen for each value's C# type.
            club.DB.Param(com, "@c1_1        ", k1.c1_1);
            club.DB.Param(com, "@c1_2        ", k1.c1_2);
            club.DB.Param(com, "@c15         ", k1.c15);
            club.DB.Param(com, "@c18         ", k1.c18);
            club.DB.Param(com, "@c25         ", k1.c25);
            club.DB.Param(com, "@c26         ", k1.c26);
            club.DB.Param(com, "@c27         ", k1.c27);
            club.DB.Param(com, "@c30         ", k1.c30);
            club.DB.Param(com, "@f31_1       ", new JalmeTro.Data.StringFormat(15), k1.f31_1);
            club.DB.Param(com, "@f31_2       ", new JalmeTro.Data.StringFormat(15), k1.f31_2);
            club.DB.Param(com, "@f31_3       ", new JalmeTro.Data.StringFormat(15), k1.f31_3);
            club.DB.Param(com, "@f31_4       ", new JalmeTro.Data.StringFormat(15), k1.f31_4);
            club.DB.Param(com, "@f32_1       ", new JalmeTro.Data.StringFormat(15), k1.f32_1);
            club.DB.Param(com, "@f32_2       ", new JalmeTro.Data.StringFormat(15), k1.f32_2);
            club.DB.Param(com, "@f32_3       ", new JalmeTro.Data.StringFormat(15), k1.f32_3);
            club.DB.Param(com, "@f32_4       ", new JalmeTro.Data.StringFormat(15), k1.f32_4);
            club.DB.Param(com, "@f33_1       ", new JalmeTro.Data.StringFormat(15), k1.f33_1);
            club.DB.Param(com, "@f33_2       ", new JalmeTro.Data.StringFormat(15), k1.f33_2);
            club.DB.Param(com, "@f33_3       ", new JalmeTro.Data.StringFormat(15), k1.f33_3);
            club.DB.Param(com, "@f33_4       ", new JalmeTro.Data.StringFormat(15), k1.f33_4);
            // No transaction is started here; the insert joins one only if the caller has begun it
            // on club.DB.
            com.ExecuteNonQuery();
        }
        
        /// <summary>
        /// Inserts the club's Massachusetts F3 row from iF3 and returns the identity value of the
        /// new row, or 0 when the identity query yields no row. It has no member column, so it
        /// holds club-wide figures only.
        /// </summary>
        private int InsertF3_MA(CF3MA iF3)
        {
            int id = 0;
            IDbCommand com = club.DB.Cmd(@"insert into " + club.DB.Prefix + "ICA_TAX06_MA_F3 ( " +
                                         @"   	tma1_club         	,   	tma1_club_name    	,   	tma1_club_ein     	,   	tma1_club_address 	,   	tma1_club_city    	,   	tma1_club_state   	,   	tma1_club_zip     	,   	tma1_gross_income 	,   	tma1_f15          	,   	tma1_f16          	,   " +
                                         @"   	tma1_f17          	,   	tma1_f18          	,   	tma1_f19          	,   	tma1_f21          	,   	tma1_f22          	,   	tma1_f23          	,   	tma1_f26          	,   	tma1_num_of_partners	,   	tma1_c1_1         	,   	tma1_c1_2         	,   " +
                                         @"   	tma1_c1_3         	,   	tma1_c1_4         	,   	tma1_c1_5         	,   	tma1_c1_6         	,   	tma1_c1_7         	,   	tma1_c1_8         	, 	tma1_c1_9         	, 	tma1_c1_10        	, 	tma1_c1_11        	, 	tma1_c1_12        	,   	tma1_c23_neg      	,   " +
                                         @"   	tma1_c26_neg      	,   	tma1_stcg         	,   	tma1_stcl         	) values (  " +
                                         @"   	@club         	,   	@club_name    	,   	@club_ein     	,   	@club_address 	,   	@club_city    	,   	@club_state   	,   	@club_zip     	,   	@gross_income 	,   	@f15          	,   	@f16          	,   " +
                                         @"   	@f17          	, 	@f18          	, 	@f19          	, 	@f21          	,   	@f22          	,   	@f23          	,   	@f26          	,   	@num_of_partners	,   	@c1_1         	,   	@c1_2         	,   " +
                                         @"   	@c1_3         	,   	@c1_4         	,   	@c1_5         	,   	@c1_6         	,   	@c1_7         	, 	@c1_8         	,   	@c1_9         	,   	@c1_10        	,   	@c1_11        	,   	@c1_12        	,   	@c23_neg      	,   " +
                                         @"   	@c26_neg      	,   	@stcg         	,   	@stcl         	) ");
            // Only club.ID identifies the row; the club name, EIN and address come from iF3 as
            // given, not from the club object.
            club.DB.Param(com, "@club", club.ID);
            club.DB.Param(com, "@club_name      ", new JalmeTro.Data.StringFormat(100), iF3.club_name);
            club.DB.Param(com, "@club_ein       ", new JalmeTro.Data.StringFormat(100), iF3.club_ein);
            club.DB.Param(com, "@club_address   ", new JalmeTro.Data.StringFormat(100), iF3.club_address);
            club.DB.Param(com, "@club_city      ", new JalmeTro.Data.StringFormat(100), iF3.club_city);
            club.DB.Param(com, "@club_state     ", new JalmeTro.Data.StringFormat(100), iF3.club_state);
            club.DB.Param(com, "@club_zip       ", new JalmeTro.Data.StringFormat(100), iF3.club_zip);
            club.DB.Param(com, "@gross_income   ", new JalmeTro.Data.StringFormat(100), iF3.gross_income);
            club.DB.Param(com, "@f15            ", new JalmeTro.Data.StringFormat(15), iF3.f15);
            club.DB.Param(com, "@f16            ", new JalmeTro.Data.StringFormat(15), iF3.f16);
            club.DB.Param(com, "@f17            ", new JalmeTro.Data.StringFormat(15), iF3.f17);
            club.DB.Param(com, "@f18            ", new JalmeTro.Data.StringFormat(15), iF3.f18);
            club.DB.Param(com, "@f19            ", new JalmeTro.Data.StringFormat(15), iF3.f19);
            club.DB.Param(com, "@f21            ", new JalmeTro.Data.StringFormat(15), iF3.f21);
            club.DB.Param(com, "@f22            ", new JalmeTro.Data.StringFormat(15), iF3.f22);
            club.DB.Param(com, "@f23            ", new JalmeTro.Data.StringFormat(15), iF3.f23);
            club.DB.Param(com, "@f26            ", new JalmeTro.Data.StringFormat(15), iF3.f26);
            // num_of_partners and the c fields take no format object, while gross_income uses the
            // same 100-length text format as the address fields.
            club.DB.Param(com, "@num_of_partners", iF3.num_of_partners);
            club.DB.Param(com, "@c1_1           ", iF3.c1_1);
            club.DB.Param(com, "@c1_2           ", iF3.c1_2);
            club.DB.Param(com, "@c1_3           ", iF3.c1_3);
            club.DB.Param(com, "@c1_4           ", iF3.c1_4);
            club.DB.Param(com, "@c1_5           ", iF3.c1_5);
            club.DB.Param(com, "@c1_6           ", iF3.c1_6);
            club.DB.Param(com, "@c1_7           ", iF3.c1_7);
            club.DB.Param(com, "@c1_8           ", iF3.c1_8);
            club.DB.Param(com, "@c1_9           ", iF3.c1_9);
            club.DB.Param(com, "@c1_10          ", iF3.c1_10);
            club.DB.Param(com, "@c1_11          ", iF3.c1_11);
            club.DB.Param(com, "@c1_12          ", iF3.c1_12);
            club.DB.Param(com, "@c23_neg        ", iF3.c23_neg);
            club.DB.Param(com, "@c26_neg        ", iF3.c26_neg);
            // stcg and stcl are converted from double to decimal for DecimalFormat(19, 6), and
            // that conversion throws OverflowException for NaN, infinity or values beyond
            // decimal's range.
            club.DB.Param(com, "@stcg           ", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)iF3.stcg);
            club.DB.Param(com, "@stcl           ", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)iF3.stcl);
            com.ExecuteNonQuery();
            // A separate select @@IDENTITY command reads the identity the server last generated.
            // The scalar comes back as a numeric value, so it is turned into an int through its
            // text: 42 becomes "42", then 42.
            IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader();
            if (r.Read())
            {
                id = int.Parse(r[0].ToString());
            }
            // The reader is closed before returning, so it is released before any further command
            // runs on club.DB.
            r.Close();
            return id;
        }
        
        /// <summary>
        /// Returns the Member objects of the current club that have a stored Massachusetts K-1 row,
        /// in the order the database returns the rows. A row whose member is missing from
        /// club.loadAllMembers() is skipped, and a member with two rows appears twice.
        /// </summary>
        public ArrayList MembersWithK1s_MA()
        {
            IDbCommand com = club.DB.Cmd(@"select tma2_member " +
                                         @"  from " + club.DB.Prefix + "ICA_TAX06_MA_K1 " +
                                         @"  where tma2_club = 	@club");
            club.DB.Param(com, "@club", club.ID);
            // Every member of the club is loaded once, before the reader opens, and each K-1 row
            // is then matched against that list.
            ArrayList allMembers = club.loadAllMembers();
            ArrayList chosenMembers = new ArrayList();
            IDataReader r = com.ExecuteReader();
            while(r.Read())
            {
                // The column is unboxed straight to int, so it must come back as an int value; any
                // other numeric type raises InvalidCastException.
                int memId = (int)r["tma2_member"];
                // This is a linear search through every loaded member for each row, and break
                // stops at the first matching ID. With 50 rows and 200 members, that is up to
                // 10,000 comparisons.
                foreach(Member m in allMembers)
                {
                    if(m.ID == memId)
                    {
                        chosenMembers.Add(m);
                        break;
                    }
                }
            }
            r.Close();
            return chosenMembers;
        }

        #endregion



        #region CO

        /// <summary>
        /// Rebuilds the Colorado return for this club. It recomputes the figures, then removes any
        /// Colorado K-1 and 106 rows already stored for the club and writes the new 106 row and one
        /// K-1 row per partner in one transaction. Running it again replaces the earlier results.
        /// </summary>
        public void CalculateReportCO(String ClubName, String EIN, String Street, String City, String State, String Zip,
                                           String ColoradoID, DateTime FoundingDate,
                                           bool Final, bool Adjustments,
                                           String Line3, String Line6, String ExColoradoGain,
                                           Hashtable ssnmembers)
        {
            C106CO i106 = new C106CO();
            // All figures are calculated before the transaction opens, so an exception thrown
            // while calculating stops this method before any delete below runs.
            CalculateReportCO(ClubName, EIN, Street, City, State, Zip,
                                   ColoradoID, FoundingDate,
                                   Final, Adjustments,
                                   Line3, Line6, ExColoradoGain,
                                   ssnmembers, out i106);
            int k1;
            // The deletes and inserts all run in the transaction begun here. CommitTran is reached
            // only after each statement has run without throwing, and the using block disposes the
            // transaction object either way.
            using (club.DB.BeginTran())
            {
                // The K-1 rows are deleted before the 106 row, and both deletes run inside this
                // transaction.
                IDbCommand k1Del = club.DB.Cmd(@"delete from " + club.DB.Prefix + "ICA_TAX06_CO_K1 " +
                                               @"  where tco2_club = 	@club");
                club.DB.Param(k1Del, "@club", club.ID);
                k1Del.ExecuteNonQuery();
                IDbCommand r106del = club.DB.Cmd(@"delete from " + club.DB.Prefix + "ICA_TAX06_CO_106 " +
                                                 @"  where tco1_club = 	@club");
                club.DB.Param(r106del, "@club", club.ID);
                r106del.ExecuteNonQuery();
                // The K-1 rows carry the club and member IDs, not the identity of this 106 row, so
                // get106_CO and get106record_CO both find their rows by club.
                Insert106_CO(i106);
                // Partners are indexed from 0 to getNumOfPartners() - 1 and written in that order.
                // A return with no partners still stores its 106 row.
                for (k1 = 0; k1 < i106.getNumOfPartners(); k1++)
                {
                    // getPartner returns the record at position k1, and InsertK1_CO stores it
                    // under that record's memId.
                    InsertK1_CO(i106.getPartner(k1));
                }
                // The commit happens only here, after the last K-1 insert.
                club.DB.CommitTran();
            }
        }
        
        /// <summary>
        /// Computes the Colorado 106 figures and partner list into i106; this method itself inserts
        /// no rows. It calls Load with fresh C1065 and CSchedD objects, then reads distribution
        /// totals, the end-unit totals and Members. From those and the three text inputs it fills
        /// the form lines, and it adds one partner for each member whose share is not negligible.
        /// </summary>
        public void CalculateReportCO(String ClubName, String EIN, String Street, String City, String State, String Zip,
                                           String ColoradoID, DateTime FoundingDate,
                                           bool Final, bool Adjustments,
                                           String Line3, String Line6, String ExColoradoGain,
                                           Hashtable ssnmembers, out C106CO i106)
        {
            C1065 f1065 = new C1065();
            CSchedD iSchedD = new CSchedD();
            // Load runs before any distribution total, unit total or Members entry is read in this
            // method.
            Load(f1065, iSchedD);

            // As an out parameter, i106 must be assigned here before use; the new object starts
            // with default field values, which the steps below fill.
            i106 = new C106CO();
            i106.chb_final = Final;
            i106.chb_adj = Adjustments;
            // ToShortDateString uses the current culture, so the stored start date follows the
            // machine's short date format.
            i106.date_started = FoundingDate.ToShortDateString();
            i106.colorado_id = ColoradoID;
            // TryParse with NumberStyles.Number and a null provider uses the current culture and
            // accepts thousands separators, a sign and a decimal point. Text that fails to parse
            // leaves the field at 0: "1,250.75" gives 1250.75 under a US culture, and "n/a" gives
            // 0.
            Double.TryParse(Line3, NumberStyles.Number, null, out i106.f1_3);
            Double.TryParse(Line6, NumberStyles.Number, null, out i106.f1_6);
            Double.TryParse(ExColoradoGain, NumberStyles.Number, null, out i106.ex_colorado_gain);
            double totalInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
            // The dividend total adds the DIST_DIVIDEND and DIST_MMDIVIDEND distribution totals
            // together.
            double totalDividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                                   GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            // The interest, dividend, three gain and other-income totals are not stored
            // separately; they appear only summed in f1_2.
            double totalSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
            double totalLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double total5YCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double totalOther = GetDistributionTotal(TAccount.DIST_INCOME);
            // The expense total is negated, so a distribution total of -20 becomes 20 on f1_5.
            double totalExpense = -1 * GetDistributionTotal(TAccount.DIST_EXPENSE);
            // Worked example: interest 100 and dividends 50, with no gains or other income, give
            // f1_2 = 150. Line3 "10" makes f1_4 = 160. Expenses of 20 plus Line6 "5" make f1_7 =
            // 25. Then f1_8 = 160 - 25 = 135, and f1_9 copies it.
            i106.f1_2 = totalInterest + totalDividend + totalSTCG + totalOther + totalLTCG + total5YCG;
            i106.f1_4 = i106.f1_2 + i106.f1_3;
            i106.f1_5 = totalExpense;
            i106.f1_7 = i106.f1_5 + i106.f1_6;
            i106.f1_8 = i106.f1_4 - i106.f1_7;
            i106.f1_9 = i106.f1_8;
            double totalEnd = totalEndUnits;
            // Totals below 0.003, negative ones included, are treated as zero, which makes every
            // share computed from that total 0 instead of dividing by a zero or near-zero total.
            if (totalEnd < 0.003)
            {
                totalEnd = 0;
            }
            // The units-plus-announced total gets the same floor, so each of the two shares below
            // is guarded on its own.
            double totalEndPlus = totalEndUnitsPlusAnnounced;
            if (totalEndPlus < 0.003)
            {
                totalEndPlus = 0;
            }
            // foreach casts each key of Members to int, so every key must be an int, and each
            // value is then cast to DistMember.
            foreach (int memid in Members.Keys)
            {
                DistMember dm = (DistMember) Members[memid];
                // A blank SSN is filled from ssnmembers when that table has the member ID as a
                // key; an SSN that is already set is never replaced.
                if (dm.SSN == "" && ssnmembers.ContainsKey(memid))
                {
                    dm.SSN = (String) ssnmembers[memid];
                }
                // Each share is a percentage of its total. For example, 50 end units out of 200
                // gives 25, and 50 units-plus-announced out of 250 gives 20.
                double percentageEnd = totalEnd == 0 ? 0 : (100*dm.EndUnits)/totalEnd;
                double percentageEndPlus = totalEndPlus == 0 ? 0 : (100*dm.EndUnitsPlusAnnounced)/totalEndPlus;
                // A member is left out only when both shares are under 0.01 percent in magnitude.
                // Shares of 25 and 20 add the member; shares of 0.004 and 0 do not.
                if (!(Math.Abs(percentageEnd) < 0.01 && Math.Abs(percentageEndPlus) < 0.01))
                {
                    // The percentage stored for the partner is the units-plus-announced share (20
                    // in the example), not the end-units share. Name, street and city/state/zip
                    // are each joined with single spaces.
                    i106.addPartner(dm.FirstName + " " + dm.LastName, dm.Street1 + " " + dm.Street2,
                                    dm.City + " " + dm.State + " " + dm.Zip, dm.SSN, percentageEndPlus, memid);
                }
            }
            // The club identity fields are set last and come only from the arguments.
            i106.club_name = ClubName;
            i106.club_address = Street;
            i106.club_city = City;
            i106.club_state = State;
            i106.club_zip = Zip;
            i106.club_ein = EIN;
        }


        /// <summary>
        /// Returns the stored Colorado K-1 data for one member of the current club. When no row
        /// exists, the record comes back newly constructed with no fields set, and only the first
        /// matching row is read.
        /// </summary>
        public C106record_CO get106record_CO(int MemberID)
        {
            IDbCommand com = club.DB.Cmd(@"select * " +
                                         @"  from " + club.DB.Prefix + "ICA_TAX06_CO_K1 " +
                                         @"  where tco2_club = 	@club and tco2_member = @member");
            club.DB.Param(com, "@club", club.ID);
            club.DB.Param(com, "@member", MemberID);
            C106record_CO rec = new C106record_CO();
            IDataReader read = com.ExecuteReader();
            if (read.Read())
            {
                rec.name = (String) read["tco2_name"];
                rec.address1 = (String) read["tco2_address1"];
                rec.address2 = (String) read["tco2_address2"];
                rec.ssn = (String) read["tco2_ssn"];
                // The percent column is unboxed as decimal and then converted to double; a null
                // column value would raise InvalidCastException at these casts.
                rec.percent = (double) (decimal) read["tco2_percent"];
            }
            read.Close();
            return rec;
        }


        /// <summary>
        /// Reads the club's stored 106 row into a new C106CO, mapping each column back to the field
        /// Insert106_CO wrote it from. With no row, the object is returned as constructed. Partners
        /// are not loaded here; get106record_CO reads them one member at a time.
        /// </summary>
        public C106CO get106_CO()
        {
            IDbCommand com = club.DB.Cmd(@"select * " +
                                         @"  from " + club.DB.Prefix + "ICA_TAX06_CO_106 " +
                                         @"  where tco1_club = 	@club");
            club.DB.Param(com, "@club", club.ID);
            C106CO i106 = new C106CO();
            IDataReader read = com.ExecuteReader();
            if (read.Read())
            {
                // Each cast needs a non-null column of the exact type: bool for the check boxes,
                // string for text, and decimal for the figures, which are then converted to
                // double.
                i106.chb_adj = (bool) read["tco1_chb_adj"];
                i106.chb_final = (bool) read["tco1_chb_final"];
                i106.club_name = (String) read["tco1_club_name"];
                i106.club_address = (String) read["tco1_club_address"];
                i106.club_city = (String) read["tco1_club_city"];
                i106.club_state = (String) read["tco1_club_state"];
                i106.club_zip = (String) read["tco1_club_zip"];
                i106.club_ein = (String) read["tco1_club_ein"];
                i106.colorado_id = (String) read["tco1_colorado_id"];
                i106.date_started = (String) read["tco1_date_started"];
                i106.f1_2 = (double) (decimal) read["tco1_f1_2"];
                i106.f1_3 = (double) (decimal) read["tco1_f1_3"];
                i106.f1_4 = (double) (decimal) read["tco1_f1_4"];
                i106.f1_5 = (double) (decimal) read["tco1_f1_5"];
                i106.f1_6 = (double) (decimal) read["tco1_f1_6"];
                i106.f1_7 = (double) (decimal) read["tco1_f1_7"];
                i106.f1_8 = (double) (decimal) read["tco1_f1_8"];
                i106.f1_9 = (double) (decimal) read["tco1_f1_9"];
                i106.ex_colorado_gain = (double) (decimal) read["tco1_ex_colorado_gain"];
            }
            read.Close();
            return i106;
        }


        /// <summary>
        /// Reports whether a 106 row exists for the club, fetching the whole row but only testing
        /// that one was read. Since CalculateReportCO deletes and rewrites that row, the answer
        /// turns true once a run has committed.
        /// </summary>
        public bool AlreadyGenerated_CO()
        {
            IDbCommand com = club.DB.Cmd(@"select * " +
                                         @"  from " + club.DB.Prefix + "ICA_TAX06_CO_106 " +
                                         @"  where tco1_club = 	@club");
            club.DB.Param(com, "@club", club.ID);
            IDataReader r = com.ExecuteReader();
            if (r.Read())
            {
                r.Close();
                return true;
            }
            r.Close();
            return false;
        }

        /// <summary>
        /// Inserts one Colorado K-1 row from a partner record; memId links it to the member that
        /// MembersWithK1s_CO and get106record_CO look up.
        /// </summary>
        private void InsertK1_CO(C106record_CO k1)
        {
            int memId = k1.memId;
            IDbCommand com = club.DB.Cmd(@"insert into " + club.DB.Prefix + "ICA_TAX06_CO_K1 ( " +
                                         @"    tco2_club     , 	tco2_member   ,   " +
                                         @"    tco2_name     ,    tco2_address1 ,   " +
                                         @"    tco2_address2 ,    tco2_ssn      ,   " +
                                         @"    tco2_percent  ) " +
                                         @"  values ( " +
                                         @"    @club         , 	@member       ,   " +
                                         @"    @name         ,    @address1     ,   " +
                                         @"    @address2     ,    @ssn          ,   " +
                                         @"    @percent      ) ");
            club.DB.Param(com, "@club", club.ID);
            club.DB.Param(com, "@member", memId);
            club.DB.Param(com, "@name    ", new JalmeTro.Data.StringFormat(100), k1.name);
            club.DB.Param(com, "@address1", new JalmeTro.Data.StringFormat(100), k1.address1);
            club.DB.Param(com, "@address2", new JalmeTro.Data.StringFormat(100), k1.address2);
            club.DB.Param(com, "@ssn     ", new JalmeTro.Data.StringFormat(100), k1.ssn);
            // The conversion from double to decimal throws OverflowException for NaN or infinity.
            // Shares built in CalculateReportCO avoid dividing by a zero total because such a
            // total yields 0.
            club.DB.Param(com, "@percent ", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.percent);
            com.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the club's 106 row and returns its identity, or 0 when the identity query yields
        /// no row. The numeric lines are converted from double to decimal, which throws
        /// OverflowException for NaN or infinite values.
        /// </summary>
        private int Insert106_CO(C106CO i106)
        {
            int id = 0;
            IDbCommand com = club.DB.Cmd(@"insert into " + club.DB.Prefix + "ICA_TAX06_CO_106 ( " +
                                         @"       tco1_club           ,       tco1_chb_adj        ,   " +
                                         @"       tco1_chb_final      ,       tco1_club_name      ,   " +
                                         @"       tco1_club_address   ,       tco1_club_city      ,   " +
                                         @"       tco1_club_state     ,       tco1_club_zip       ,   " +
                                         @"       tco1_club_ein       ,       tco1_colorado_id    ,   " +
                                         @"       tco1_date_started   ,       tco1_f1_2           ,   " +
                                         @"       tco1_f1_3           ,       tco1_f1_4           ,   " +
                                         @"       tco1_f1_5           ,       tco1_f1_6           ,   " +
                                         @"       tco1_f1_7           ,       tco1_f1_8           ,   " +
                                         @"       tco1_f1_9           ,       tco1_ex_colorado_gain) " +
                                         @"  values ( " +
                                         @"      @club            ,       @chb_adj         ,   " +
                                         @"       @chb_final       ,       @club_name       ,   " +
                                         @"       @club_address    ,       @club_city       ,   " +
                                         @"       @club_state      ,       @club_zip        ,   " +
                                         @"       @club_ein        ,       @colorado_id     ,   " +
                                         @"       @date_started    ,       @f1_2            ,   " +
                                         @"       @f1_3            ,       @f1_4            ,   " +
                                         @"       @f1_5            ,       @f1_6            ,   " +
                                         @"       @f1_7            ,       @f1_8            ,   " +
                                         @"       @f1_9            ,       @ex_colorado_gain )");
            club.DB.Param(com, "@club", club.ID);
            club.DB.Param(com, "@chb_adj", i106.chb_adj);
            club.DB.Param(com, "@chb_final", i106.chb_final);
            club.DB.Param(com, "@club_name", new JalmeTro.Data.StringFormat(100), i106.club_name);
            club.DB.Param(com, "@club_address", new JalmeTro.Data.StringFormat(100), i106.club_address);
            club.DB.Param(com, "@club_city", new JalmeTro.Data.StringFormat(100), i106.club_city);
            club.DB.Param(com, "@club_state", new JalmeTro.Data.StringFormat(100), i106.club_state);
            club.DB.Param(com, "@club_zip", new JalmeTro.Data.StringFormat(100), i106.club_zip);
            club.DB.Param(com, "@club_ein", new JalmeTro.Data.StringFormat(100), i106.club_ein);
            club.DB.Param(com, "@colorado_id", new JalmeTro.Data.StringFormat(100), i106.colorado_id);
            club.DB.Param(com, "@date_started", new JalmeTro.Data.StringFormat(100), i106.date_started);
            club.DB.Param(com, "@f1_2", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_2);
            club.DB.Param(com, "@f1_3", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_3);
            club.DB.Param(com, "@f1_4", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_4);
            club.DB.Param(com, "@f1_5", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_5);
            club.DB.Param(com, "@f1_6", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_6);
            club.DB.Param(com, "@f1_7", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_7);
            club.DB.Param(com, "@f1_8", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_8);
            club.DB.Param(com, "@f1_9", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)i106.f1_9);
            club.DB.Param(com, "@ex_colorado_gain", new JalmeTro.Data.DecimalFormat(19, 6),
                          (decimal)i106.ex_colorado_gain);
            com.ExecuteNonQuery();
            // As in the Massachusetts insert, the identity is read by a separate command and
            // parsed from its text form.
            IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader();
            if (r.Read())
            {
                id = int.Parse(r[0].ToString());
            }
            r.Close();
            return id;
        }


        /// <summary>
        /// Performs the same lookup as MembersWithK1s_MA against the Colorado K-1 table: one Member
        /// per stored row whose ID matches a loaded member, in reader order.
        /// </summary>
        public ArrayList MembersWithK1s_CO()
        {
            IDbCommand com = club.DB.Cmd(@"select tco2_member " +
                                         @"  from " + club.DB.Prefix + "ICA_TAX06_CO_K1 " +
                                         @"  where tco2_club = 	@club");
            club.DB.Param(com, "@club", club.ID);
            ArrayList allMembers = club.loadAllMembers();
            ArrayList chosenMembers = new ArrayList();
            IDataReader r = com.ExecuteReader();
            while (r.Read())
            {
                int memId = (int) r["tco2_member"];
                foreach (Member m in allMembers)
                {
                    if (m.ID == memId)
                    {
                        chosenMembers.Add(m);
                        break;
                    }
                }
            }
            r.Close();
            return chosenMembers;
        }
        #endregion



        #region NJ

        /// <summary>
        /// Rebuilds the New Jersey return. It computes the new figures through the out overload,
        /// then deletes the club's stored NJ K-1 and 1065 rows and inserts the 1065 row and every
        /// K-1 in a single transaction.
        /// </summary>
        public void CalculateReportNJ(String ClubName, String EIN, String Street, String City, String State, String Zip,
                                           DateTime ClubStartDate, int PartnershipType,
                                           bool Amended, bool Final, bool Initial, bool Hedge,
                                           String InterestUS, String InterestNJ, String Gain, String Payment,
                                           Hashtable ssnmembers,
                                           Hashtable residents)
        {
            C1065NJ i1065;
            ArrayList k1s = new ArrayList();
            // All figures come from the out overload before the transaction opens, so a failure
            // there stops the method before any stored New Jersey row is deleted.
            CalculateReportNJ(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType,
                                   Amended, Final, Initial, Hedge,
                                   InterestUS, InterestNJ, Gain, Payment,
                                   ssnmembers, residents, out i1065, out k1s);
            // Both deletes and all inserts share this transaction, and CommitTran runs only after
            // every statement has completed without throwing.
            using (club.DB.BeginTran())
            {
                // The K-1 rows are removed before the 1065 row, and both deletes run inside this
                // transaction.
                IDbCommand k1Del = club.DB.Cmd(@"delete from " + club.DB.Prefix + "ICA_TAX06_NJ_K1 " +
                                               @"  where tnj2_club = 	@club");
                club.DB.Param(k1Del, "@club", club.ID);
                k1Del.ExecuteNonQuery();
                IDbCommand r1065del = club.DB.Cmd(@"delete from " + club.DB.Prefix + "ICA_TAX06_NJ_1065 " +
                                                  @"  where tnj1_club = 	@club");
                club.DB.Param(r1065del, "@club", club.ID);
                r1065del.ExecuteNonQuery();
                // Insert1065_NJ writes the return row, then each K-1 in k1s is inserted in list
                // order. The foreach casts each item to CK1_NJ, so any other type in the list
                // raises InvalidCastException.
                Insert1065_NJ(i1065);
                foreach (CK1_NJ k1 in k1s)
                {
                    InsertK1_NJ(k1);
                }
                club.DB.CommitTran();
            }
        }

        #endregion
    }
}
