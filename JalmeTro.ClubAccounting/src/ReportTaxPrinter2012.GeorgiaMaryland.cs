/*
 * Builds the club's Georgia 700 return with its per-member K-1 list, and the Maryland 510 return
 * with its partner list, from the club's distribution totals, member unit holdings and member
 * allocations. It also stores and reads these forms in per-club tables whose names start with
 * club.DB.Prefix. Both calculators first call Load with fresh C1065 and CSchedD objects, then read
 * GetDistributionTotal results and the shared Members table. The Georgia calculator hands its form
 * and K-1s back to the caller through out parameters. One Maryland overload computes the return,
 * and the other computes it and then replaces the club's stored 510 and K-1 rows inside a single
 * transaction. The get methods fill a new object from only the first matching row for club.ID.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Collections;
using System.Globalization;
using JalmeTro.Data;
namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        /***************GEORGIA**************************/
#region "Georgia"
        public void CalculateReportGA(
            string ClubName,string EIN,string Street,string City,string State,string Zip,
            string CountyCode, string County,
            string OldAddress, string OldName, string OldCity, string OldState, string OldZip,
            bool C1,bool C2 /*taxmode amended final*/,
            string C3_Text,string C4_Text,
            string Books, string Telephone/*contact person name/telephone*/,bool Amended,
            Hashtable residents,
            Hashtable ssnmembers,
            out C700GA i700,out ArrayList K1s)
        {
            // Load is called before any distribution total, Members entry or unit total is read
            // below, so keep this call first when moving code.
            JalmeTro.ClubAccounting.ReportTaxPrinter2012.C1065 i1065 = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C1065();
            JalmeTro.ClubAccounting.ReportTaxPrinter2012.CSchedD scheduleD = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.CSchedD();
            Load(i1065, scheduleD);
            
            i700 = new C700GA();
            i700.f1_1 = EIN;
            i700.f1_2 = ClubName;
            i700.f1_3 = Books ;
            i700.f1_4 = Street;
            i700.f1_5 = Telephone;
            i700.f1_6 = City;
            i700.f1_7 = State;
            i700.f1_8 = County;
            i700.f1_9 = CountyCode;
            i700.f1_10 = Zip;
            i700.old_addr = OldAddress;
            i700.old_name = OldName;
            i700.old_city = OldCity;
            i700.old_state = OldState;
            i700.old_zip = OldZip;
            // The two return-type boxes exclude each other: Amended true checks c1_2 and clears
            // c1_1. C1 goes straight to c1_3.
            i700.c1_1 = !Amended;
            i700.c1_2 = Amended;
            i700.c1_3 = C1;
            // The changed-address box is checked whenever any old-address text was given. For
            // example, "" leaves it false and "12 Elm" checks it.
            i700.c1_4 = (OldAddress.Length > 0);
            // c1_6 is checked when the member count exceeds the resident count, and c1_7 is always
            // its opposite. With 10 members and 7 residents, c1_6 is true, c1_7 is false and f1_18
            // later becomes "3".
            i700.c1_6 = (Members.Count - residents.Count) > 0 ;
            i700.c1_7 = !i700.c1_6;
            i700.f2_1 = ClubName;
            i700.f2_2 = EIN;

            // NumberStyles.Number with a null provider uses the current culture and allows
            // thousands separators, so "1,234.50" gives 1234.5. Text that does not parse leaves C3
            // or C4 at 0 instead of throwing.
            double C3=0; double.TryParse(C3_Text,NumberStyles.Number ,null,out C3);
            double C4=0; double.TryParse(C4_Text,NumberStyles.Number ,null,out C4);

            // Math.Round without a mode rounds halves to even, so 2.5 prints "2" and 3.5 prints
            // "4". The money figures below are all rounded this way and formatted in the current
            // culture.
            i700.f2_5 = i700.f2_6 = Math.Round(C3, 0).ToString();

            i700.f3_1 = ClubName;
            i700.f3_2 = EIN;
            i700.f3_3 = i700.f3_4 = Math.Round(C4,0).ToString();

            // These are club-wide totals by distribution kind. Money-market dividends are folded
            // into dividends, and five-year gains are added to long-term gains on f3_8.
            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal( TAccount.DIST_MMDIVIDEND);
            double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double fiveYearGain = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double otherIncome = GetDistributionTotal(TAccount.DIST_INCOME) ;

            i700.f3_5 = Math.Round(interest, 0).ToString();
            i700.f3_6 = Math.Round(dividends, 0).ToString();
            i700.f3_7 = Math.Round(stcg, 0).ToString();
            i700.f3_8 = Math.Round(ltcg + fiveYearGain, 0).ToString();
            i700.f3_9 = Math.Round(otherIncome, 0).ToString();
            // f3_10 rounds the exact sum, not the sum of the rounded lines, so it can differ from
            // adding f3_5 through f3_9. For example, interest 0.4 and dividends 0.4 print as "0"
            // and "0" but give a total of "1".
            i700.f3_10 = Math.Round(interest + dividends + stcg + ltcg + fiveYearGain + otherIncome, 0).ToString();
            // f3_11 and f3_13 reuse the already rounded C3 and C4 strings, so they always match
            // f2_5 and f3_3.
            i700.f3_11 = i700.f2_5;
            // f3_12 adds C3, and f3_14 then subtracts C4, each rounded from unrounded values.
            // Example: income 385.7, C3 14.6 and C4 20 give f3_10 "386", f3_12 "400" and f3_14
            // "380".
            i700.f3_12 = Math.Round(interest + dividends + stcg + ltcg + fiveYearGain + otherIncome + C3, 0).ToString();
            i700.f3_13 = i700.f3_3 ;
            i700.f3_14 = Math.Round(interest + dividends + stcg + ltcg + fiveYearGain + otherIncome + C3 - C4, 0).ToString();
            i700.f1_13 = i700.f3_14;
            i700.f1_14 = i700.f1_13 ;
            i700.f1_15 = "0";
            i700.f1_16 = i700.f1_13 ;
            i700.f1_17 = i700.f1_13;
            // Both counts come from Members.Count, not from K1s, so members skipped in the loop
            // below are still counted.
            i700.f1_18 = (Members.Count - residents.Count)+"";
            i700.f1_19 = (Members.Count) + "";

            // K1s gets one C700K1_GA for each member kept. n counts only added K-1s, so they are
            // numbered 1, 2, 3 with no gaps for skipped members. The order follows Hashtable key
            // enumeration, which is not sorted by member id.
            K1s = new ArrayList();
            int n=0;
            /*for pagination of the 700K1's, 
                  *a list of DataWindows will have to be created one for each member*/

            foreach (int mid in Members.Keys)
            {
                /*K-1 dialog*/
                DistMember m = (DistMember)Members[mid];
                // Only an empty SSN string, not null, triggers the lookup. When ssnmembers has the
                // id, its value is assigned onto the DistMember read from Members. The Maryland
                // loop does the same.
                if (m.SSN == "" &&
                    ssnmembers.ContainsKey(mid))
                {
                    m.SSN = (string)ssnmembers[mid];
                }
                JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700K1_GA k1 = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700K1_GA();                
                // The four unit totals are read from fields on every pass, although nothing in the
                // loop changes them. An end total below 0.003, including a negative one, is
                // clamped to 0, so the matching percentage then falls to 0 through the zero guard.
                double totalStart = this.totalStartUnits;
                double totalEnd = this.totalEndUnits;
                if(totalEnd<0.003)
                    totalEnd=0.00;
      
                double totalStartPlusAnnounced = this.totalStartUnitsPlusAnnounced;
                double totalEndPlusAnnounced = this.totalEndUnitsPlusAnnounced;
                if(totalEndPlusAnnounced<0.003)
                    totalEndPlusAnnounced=0.00; 
                // Each percentage is the member's units divided by the club total, times 100, or 0
                // when that total is 0. Example: 25 end units out of a 200-unit total gives
                // endPercent 12.5, which prints on f5 as "12.5" after rounding to two places.
                double startPercent =totalStart!=0?  100.00 * m.StartUnits/totalStart:0.00;
                double endPercent = totalEnd!=0? 100.00 * m.EndUnits/totalEnd:0.00;
                double startPercentPlusAnnounced =totalStartPlusAnnounced!=0?  100.00 * m.StartUnitsPlusAnnounced/totalStartPlusAnnounced:0.00;
                double endPercentPlusAnnounced = totalEndPlusAnnounced!=0? 100.00 * m.EndUnitsPlusAnnounced/totalEndPlusAnnounced:0.00;
                // A member is skipped only when all four percentages are below 0.00001 in size and
                // MemberHasAllocations(mid) is false. A member with no units at either date but
                // with income allocated still gets a K-1.
                if (Math.Abs(startPercent)<0.00001 &&Math.Abs(endPercent)<0.00001  && Math.Abs(startPercentPlusAnnounced) < 0.00001 && Math.Abs(endPercentPlusAnnounced) < 0.00001 && !MemberHasAllocations(mid) )
                    continue;
                // The parts are joined with fixed separators, so an empty Street2 leaves a
                // trailing space. Only the end percentage is printed; the start and announced
                // percentages serve only the skip test above.
                k1.f1 = m.FirstName + " " + m.LastName; 
                k1.f2 = m.Street1 + " " + m.Street2;
                k1.f3 = m.City + ", " + m.State + " " + m.Zip;
                k1.f4=m.SSN;
                k1.f5 = Math.Round (endPercent,2).ToString();
                k1.f7 = (++n)+"";
                // memId is not printed, but InsertK1_GA uses it as the member key of the stored
                // row.
                k1.memId = mid;

                K1s.Add(k1);
                
            }
        }
        /// <summary>
        /// Returns the stored Georgia K-1 for one member of the current club. Only the first
        /// matching row is read, and with no match the object keeps the values it was constructed
        /// with. Each column read must be non-NULL, because DBNull cannot be cast to string.
        /// </summary>
        public JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700K1_GA get700K1_GA(int MemberID)
        {
            IDbCommand dbcmd = club.DB.Cmd("select *" +
                       "   from " + club.DB.Prefix + "ICA_TAX12_GA_K1 " +
                       "   where tga2_club = @club and tga2_member = @member"
                       );
            club.DB.Param(dbcmd, "@club", club.ID);
            club.DB.Param(dbcmd, "@member", MemberID);

            JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700K1_GA ret = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700K1_GA();
            // The using block closes the reader before returning, including when a cast throws.
            using (IDataReader dr = dbcmd.ExecuteReader())
            {
            if (dr.Read())
            {
                ret.f1 = (string)dr["tga2_f1"];
                ret.f2 = (string)dr["tga2_f2"];
                ret.f3 = (string)dr["tga2_f3"];
                ret.f4 = (string)dr["tga2_f4"];
                ret.f5 = (string)dr["tga2_f5"];
                ret.f6 = (string)dr["tga2_f6"];
                ret.f7 = (string)dr["tga2_f7"];
            }
            } /*using (IDataReader dr = dbcmd.ExecuteReader())*/
            return ret;
        } /*get700K1_GA()*/
        
        /// <summary>
        /// Loads the club's stored 700 into a new C700GA using only the first row found. The c1
        /// columns must hold booleans and every other column a string; a NULL in any of them makes
        /// its cast throw.
        /// </summary>
        public JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700GA get700_GA()
        {
            IDbCommand dbcmd = club.DB.Cmd("select *" +
                        "   from " + club.DB.Prefix + "ICA_TAX12_GA_700 " +
                        "   where tga1_club =      @club"
                        );
            club.DB.Param(dbcmd, "@club", club.ID);

            JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700GA ret = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700GA();
            using ( IDataReader dr = dbcmd.ExecuteReader())
            {
            if (dr.Read())
            {
                ret.c1_1 = (bool)dr["tga1_c1_1"];
                ret.c1_2 = (bool)dr["tga1_c1_2"];
                ret.c1_3 = (bool)dr["tga1_c1_3"];
                ret.c1_4 = (bool)dr["tga1_c1_4"];
                ret.c1_5 = (bool)dr["tga1_c1_5"];
                ret.c1_6 = (bool)dr["tga1_c1_6"];
                ret.c1_7 = (bool)dr["tga1_c1_7"];
                ret.c1_8 = (bool)dr["tga1_c1_8"];
                ret.f1_1 = (string)dr["tga1_f1_1"];
                ret.f1_2 = (string)dr["tga1_f1_2"];
                ret.f1_3 = (string)dr["tga1_f1_3"];
                ret.f1_4 = (string)dr["tga1_f1_4"];
                ret.f1_5 = (string)dr["tga1_f1_5"];
                ret.f1_6 = (string)dr["tga1_f1_6"];
                ret.f1_7 = (string)dr["tga1_f1_7"];
                ret.f1_8 = (string)dr["tga1_f1_8"];
                ret.f1_9 = (string)dr["tga1_f1_9"];
                ret.f1_10 = (string)dr["tga1_f1_10"];
                ret.f1_11 = (string)dr["tga1_f1_11"];
                ret.f1_12 = (string)dr["tga1_f1_12"];
                ret.f1_13 = (string)dr["tga1_f1_13"];
                ret.f1_14 = (string)dr["tga1_f1_14"];
                ret.f1_15 = (string)dr["tga1_f1_15"];
                ret.f1_16 = (string)dr["tga1_f1_16"];
                ret.f1_17 = (string)dr["tga1_f1_17"];
                ret.f1_18 = (string)dr["tga1_f1_18"];
                ret.f1_19 = (string)dr["tga1_f1_19"];
                ret.f2_1 = (string)dr["tga1_f2_1"];
                ret.f2_2 = (string)dr["tga1_f2_2"];
                ret.f2_3 = (string)dr["tga1_f2_3"];
                ret.f2_4 = (string)dr["tga1_f2_4"];
                ret.f2_5 = (string)dr["tga1_f2_5"];
                ret.f2_6 = (string)dr["tga1_f2_6"];
                ret.f3_1 = (string)dr["tga1_f3_1"];
                ret.f3_2 = (string)dr["tga1_f3_2"];
                ret.f3_3 = (string)dr["tga1_f3_3"];
                ret.f3_4 = (string)dr["tga1_f3_4"];
                ret.f3_5 = (string)dr["tga1_f3_5"];
                ret.f3_6 = (string)dr["tga1_f3_6"];
                ret.f3_7 = (string)dr["tga1_f3_7"];
                ret.f3_8 = (string)dr["tga1_f3_8"];
                ret.f3_9 = (string)dr["tga1_f3_9"];
                ret.f3_10 = (string)dr["tga1_f3_10"];
                ret.f3_11 = (string)dr["tga1_f3_11"];
                ret.f3_12 = (string)dr["tga1_f3_12"];
                ret.f3_13 = (string)dr["tga1_f3_13"];
                ret.f3_14 = (string)dr["tga1_f3_14"];
                ret.old_addr = (string)dr["tga1_old_addr"];
                ret.old_name = (string)dr["tga1_old_name"];
                ret.old_city = (string)dr["tga1_old_city"];
                ret.old_state = (string)dr["tga1_old_state"];
                ret.old_zip = (string)dr["tga1_old_zip"];
            }
            }
            return ret;
        }
        /// <summary>
        /// Reports whether any 700 row exists for the current club. It selects all columns just to
        /// test for a row, and returning from inside the using block still disposes the reader.
        /// </summary>
        public bool AlreadyGenerated_GA()
        {
           IDbCommand dbcmd = club.DB.Cmd("select *" +
                        "   from " + club.DB.Prefix + "ICA_TAX12_GA_700 " +
                        "   where tga1_club =      @club"
                        );
            club.DB.Param(dbcmd, "@club", club.ID);

            using ( IDataReader dr = dbcmd.ExecuteReader())
            {
            if (dr.Read())
            {
                return true;
            }
            }
            return false;
        }
        
        /// <summary>
        /// Writes one K-1 row keyed by club.ID and k1.memId, binding each of the seven text fields
        /// with StringFormat(100). No existing row is checked first, so a second call for the same
        /// member stores another row, and get700K1_GA reads only the first.
        /// </summary>
        private void InsertK1_GA(JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700K1_GA k1)
        {
              int memId = k1.memId;
              
              // The tab characters in the SQL text are only whitespace between column names.
              IDbCommand dbcmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX12_GA_K1 (" +
                            "    tga2_club      , \t" +
                            "    tga2_member    ,    " +
                            "    tga2_f1        ,    " +
                            "    tga2_f2        ,    " +
                            "    tga2_f3        ,    " +
                            "    tga2_f4        ,    " +
                            "    tga2_f5        ,    " +
                            "    tga2_f6        ,    " +
                            "    tga2_f7        " +
                
              ")  values (   " +
                            "    @club          , \t" +
                            "    @member        ,    " +
                            "    @f1            ,    " +
                            "    @f2            ,    " +
                            "    @f3            ,    " +
                            "    @f4            ,    " +
                            "    @f5            ,    " +
                            "    @f6            ,    " +
                            "    @f7            " +
                ") ");
              club.DB.Param(dbcmd,"@club",club.ID);
              club.DB.Param(dbcmd,"@member",memId);
              club.DB.Param(dbcmd,"@f1" ,new StringFormat(100),k1.f1);
              club.DB.Param(dbcmd,"@f2" ,new StringFormat(100),k1.f2);
              club.DB.Param(dbcmd,"@f3" ,new StringFormat(100),k1.f3);
              club.DB.Param(dbcmd,"@f4" ,new StringFormat(100),k1.f4);
              club.DB.Param(dbcmd,"@f5" ,new StringFormat(100),k1.f5);
              club.DB.Param(dbcmd,"@f6" ,new StringFormat(100),k1.f6);
              club.DB.Param(dbcmd,"@f7" ,new StringFormat(100),k1.f7);
              dbcmd.ExecuteNonQuery();

        }
        /// <summary>
        /// Inserts the club's 700 row: the club key plus 52 form columns (8 check boxes, 19 page-1,
        /// 6 page-2, 14 page-3 and 5 old-address fields). It returns the identity read afterwards,
        /// or 0 when that query gives no row.
        /// </summary>
        private int Insert700_GA(JalmeTro.ClubAccounting.ReportTaxPrinter2012.C700GA i700)
        {
            int id=0;
            IDbCommand dbcmd;
            dbcmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX12_GA_700 (" +                
                "       tga1_club," +
                
                "       tga1_c1_1 ," +
                "       tga1_c1_2 ," +
                "       tga1_c1_3 ," +
                "       tga1_c1_4 ," +
                "       tga1_c1_5 ," +
                "       tga1_c1_6 ," +
                "       tga1_c1_7 ," +
                "       tga1_c1_8 ," +
                "       tga1_f1_1 ," +
                "       tga1_f1_2 ," +
                "       tga1_f1_3 ," +
                "       tga1_f1_4 ," +
                "       tga1_f1_5 ," +
                "       tga1_f1_6 ," +
                "       tga1_f1_7 ," +
                "       tga1_f1_8 ," +
                "       tga1_f1_9 ," +
                "       tga1_f1_10," +
                "       tga1_f1_11," +
                "       tga1_f1_12," +
                "       tga1_f1_13," +
                "       tga1_f1_14," +
                "       tga1_f1_15," +
                "       tga1_f1_16," +
                "       tga1_f1_17," +
                "       tga1_f1_18," +
                "       tga1_f1_19," +
                "       tga1_f2_1 ," +
                "       tga1_f2_2 ," +
                "       tga1_f2_3 ," +
                "       tga1_f2_4 ," +
                "       tga1_f2_5 ," +
                "       tga1_f2_6 ," +
                "       tga1_f3_1 ," +
                "       tga1_f3_2 ," +
                "       tga1_f3_3 ," +
                "       tga1_f3_4 ," +
                "       tga1_f3_5 ," +
                "       tga1_f3_6 ," +
                "       tga1_f3_7 ," +
                "       tga1_f3_8 ," +
                "       tga1_f3_9 ," +
                "       tga1_f3_10," +
                "       tga1_f3_11," +
                "       tga1_f3_12," +
                "       tga1_f3_13," +
                "       tga1_f3_14," +
                "       tga1_old_addr," +
                "       tga1_old_name," +
                "       tga1_old_city," +
                "       tga1_old_state," +
                "       tga1_old_zip" +
                ") values (   " +
                "       @club," +
                               
                "       @c1_1 ," +
                "       @c1_2 ," +
                "       @c1_3 ," +
                "       @c1_4 ," +
                "       @c1_5 ," +
                "       @c1_6 ," +
                "       @c1_7 ," +
                "       @c1_8 ," +
                "       @f1_1 ," +
                "       @f1_2 ," +
                "       @f1_3 ," +
                "       @f1_4 ," +
                "       @f1_5 ," +
                "       @f1_6 ," +
                "       @f1_7 ," +
                "       @f1_8 ," +
                "       @f1_9 ," +
                "       @f1_10," +
                "       @f1_11," +
                "       @f1_12," +
                "       @f1_13," +
                "       @f1_14," +
                "       @f1_15," +
                "       @f1_16," +
                "       @f1_17," +
                "       @f1_18," +
                "       @f1_19," +
                "       @f2_1 ," +
                "       @f2_2 ," +
                "       @f2_3 ," +
                "       @f2_4 ," +
                "       @f2_5 ," +
                "       @f2_6 ," +
                "       @f3_1 ," +
                "       @f3_2 ," +
                "       @f3_3 ," +
                "       @f3_4 ," +
                "       @f3_5 ," +
                "       @f3_6 ," +
                "       @f3_7 ," +
                "       @f3_8 ," +
                "       @f3_9 ," +
                "       @f3_10," +
                "       @f3_11," +
                "       @f3_12," +
                "       @f3_13," +
                "       @f3_14," +
                "       @old_addr," +
                "       @old_name," +
                "       @old_city," +
                "       @old_state," +
                "       @old_zip)"
                );
            club.DB.Param(dbcmd, "@club", club.ID);
            club.DB.Param(dbcmd, "@c1_1" /*tga1_c1_1*/ , i700.c1_1);
            club.DB.Param(dbcmd, "@c1_2" /*tga1_c1_2*/ , i700.c1_2);
            club.DB.Param(dbcmd, "@c1_3" /*tga1_c1_3*/ , i700.c1_3);
            club.DB.Param(dbcmd, "@c1_4" /*tga1_c1_4*/ , i700.c1_4);
            club.DB.Param(dbcmd, "@c1_5" /*tga1_c1_5*/ , i700.c1_5);
            club.DB.Param(dbcmd, "@c1_6" /*tga1_c1_6*/ , i700.c1_6);
            club.DB.Param(dbcmd, "@c1_7" /*tga1_c1_7*/ , i700.c1_7);
            club.DB.Param(dbcmd, "@c1_8" /*tga1_c1_8*/ , i700.c1_8);
            club.DB.Param(dbcmd, "@f1_1" /*tga1_f1_1*/ ,new StringFormat(100), i700.f1_1);
            club.DB.Param(dbcmd, "@f1_2" /*tga1_f1_2*/ ,new StringFormat(100), i700.f1_2);
            club.DB.Param(dbcmd, "@f1_3" /*tga1_f1_3*/ ,new StringFormat(100), i700.f1_3);
            club.DB.Param(dbcmd, "@f1_4" /*tga1_f1_4*/ ,new StringFormat(100), i700.f1_4);
            club.DB.Param(dbcmd, "@f1_5" /*tga1_f1_5*/ ,new StringFormat(100), i700.f1_5);
            club.DB.Param(dbcmd, "@f1_6" /*tga1_f1_6*/ ,new StringFormat(100), i700.f1_6);
            club.DB.Param(dbcmd, "@f1_7" /*tga1_f1_7*/ ,new StringFormat(100), i700.f1_7);
            club.DB.Param(dbcmd, "@f1_8" /*tga1_f1_8*/ ,new StringFormat(100), i700.f1_8);
            club.DB.Param(dbcmd, "@f1_9" /*tga1_f1_9*/ ,new StringFormat(100), i700.f1_9);
            club.DB.Param(dbcmd, "@f1_10" /*tga1_f1_10*/,new StringFormat(100), i700.f1_10);
            club.DB.Param(dbcmd, "@f1_11" /*tga1_f1_11*/,new StringFormat(100), i700.f1_11);
            club.DB.Param(dbcmd, "@f1_12" /*tga1_f1_12*/,new StringFormat(100), i700.f1_12);
            club.DB.Param(dbcmd, "@f1_13" /*tga1_f1_13*/,new StringFormat(100), i700.f1_13);
            club.DB.Param(dbcmd, "@f1_14" /*tga1_f1_14*/,new StringFormat(100), i700.f1_14);
            club.DB.Param(dbcmd, "@f1_15" /*tga1_f1_15*/,new StringFormat(100), i700.f1_15);
            club.DB.Param(dbcmd, "@f1_16" /*tga1_f1_16*/,new StringFormat(100), i700.f1_16);
            club.DB.Param(dbcmd, "@f1_17" /*tga1_f1_17*/,new StringFormat(100), i700.f1_17);
            club.DB.Param(dbcmd, "@f1_18" /*tga1_f1_18*/,new StringFormat(100), i700.f1_18);
            // f1_19, which holds the member count from CalculateReportGA, is the one field bound
            // with StringFormat(15) instead of 100.
            club.DB.Param(dbcmd, "@f1_19" /*tga1_f1_19*/,new StringFormat( 15), i700.f1_19);
            club.DB.Param(dbcmd, "@f2_1" /*tga1_f2_1*/ ,new StringFormat(100), i700.f2_1);
            club.DB.Param(dbcmd, "@f2_2" /*tga1_f2_2*/ ,new StringFormat(100), i700.f2_2);
            club.DB.Param(dbcmd, "@f2_3" /*tga1_f2_3*/ ,new StringFormat(100), i700.f2_3);
            club.DB.Param(dbcmd, "@f2_4" /*tga1_f2_4*/ ,new StringFormat(100), i700.f2_4);
            club.DB.Param(dbcmd, "@f2_5" /*tga1_f2_5*/ ,new StringFormat(100), i700.f2_5);
            club.DB.Param(dbcmd, "@f2_6" /*tga1_f2_6*/ ,new StringFormat(100), i700.f2_6);
            club.DB.Param(dbcmd, "@f3_1" /*tga1_f3_1*/ ,new StringFormat(100), i700.f3_1);
            club.DB.Param(dbcmd, "@f3_2" /*tga1_f3_2*/ ,new StringFormat(100), i700.f3_2);
            club.DB.Param(dbcmd, "@f3_3" /*tga1_f3_3*/ ,new StringFormat(100), i700.f3_3);
            club.DB.Param(dbcmd, "@f3_4" /*tga1_f3_4*/ ,new StringFormat(100), i700.f3_4);
            club.DB.Param(dbcmd, "@f3_5" /*tga1_f3_5*/ ,new StringFormat(100), i700.f3_5);
            club.DB.Param(dbcmd, "@f3_6" /*tga1_f3_6*/ ,new StringFormat(100), i700.f3_6);
            club.DB.Param(dbcmd, "@f3_7" /*tga1_f3_7*/ ,new StringFormat(100), i700.f3_7);
            club.DB.Param(dbcmd, "@f3_8" /*tga1_f3_8*/ ,new StringFormat(100), i700.f3_8);
            club.DB.Param(dbcmd, "@f3_9" /*tga1_f3_9*/ ,new StringFormat(100), i700.f3_9);
            club.DB.Param(dbcmd, "@f3_10"/*tga1_f3_10*/,new StringFormat(100), i700.f3_10);
            club.DB.Param(dbcmd, "@f3_11"/*tga1_f3_11*/,new StringFormat(100), i700.f3_11);
            club.DB.Param(dbcmd, "@f3_12"/*tga1_f3_12*/,new StringFormat(100), i700.f3_12);
            club.DB.Param(dbcmd, "@f3_13"/*tga1_f3_13*/,new StringFormat(100), i700.f3_13);
            club.DB.Param(dbcmd, "@f3_14"/*tga1_f3_14*/,new StringFormat(100), i700.f3_14);
            club.DB.Param(dbcmd, "@old_addr"/* tga1_old_addr*/ ,new StringFormat(100), i700.old_addr);
            club.DB.Param(dbcmd, "@old_name"/* tga1_old_name*/ ,new StringFormat(100), i700.old_name);
            club.DB.Param(dbcmd, "@old_city"/* tga1_old_city*/ ,new StringFormat(100), i700.old_city);
            club.DB.Param(dbcmd, "@old_state"/* tga1_old_state*/,new StringFormat(100), i700.old_state);
            club.DB.Param(dbcmd, "@old_zip"/* tga1_old_zip*/,new StringFormat(100), i700.old_zip);

            dbcmd.ExecuteNonQuery();

            // SQL Server's @@IDENTITY gives the last identity value created in the session, so
            // this query must run after ExecuteNonQuery. Its value goes through ToString and
            // Int32.Parse.
            using (IDataReader idr = club.DB.Cmd("select @@IDENTITY").ExecuteReader ())
            {
                if (idr.Read())
                {
                    id = Int32.Parse(idr[0].ToString());
                }
            }
            return id;
        }
        /// <summary>
        /// Lists the loaded Member objects that have a stored Georgia K-1. All members are loaded
        /// once, then each K-1 row is matched by a linear scan that stops at the first equal ID, so
        /// the cost grows as rows times members. Rows with no matching member are dropped, and
        /// duplicate rows add the same member twice.
        /// </summary>
        public ArrayList MembersWithK1s_GA()
        {
            IDbCommand dbcmd = club.DB.Cmd("select tga2_member  " +
                        "   from " + club.DB.Prefix + "ICA_TAX12_GA_K1 " +
                        "   where tga2_club =      @club"
                        );
            club.DB.Param(dbcmd, "@club", club.ID);

            ArrayList members = club.loadAllMembers();
            ArrayList ret = new ArrayList();
            using ( IDataReader dr = dbcmd.ExecuteReader())
            {
            while (dr.Read())
            {
                // tga2_member must come back as a boxed int, because unboxing another integer type
                // throws.
                int memid = (int)dr ["tga2_member"];
                foreach (Member m in members)
                {
                    if (m.ID == memid)
                    {
                        ret.Add(m);
                        break;
                    }
                }//foreach (Member m in members)
            }
            }
            return ret;
        } /*MembersWithK1s_GA()*/
#endregion /*Needed tables for Georgia or 700 GA(form)*/
/***************MARYLAND**************************/
#region "Maryland"
        public void CalculateReportMD(string ClubName,string EIN,string Street,string City,string State,string Zip,
            DateTime FoundingDate,bool NewAddress/*muni mode*/,int C1/*Short period mode*/,
            bool Amended, bool Final,
            string Phone /*TEL number*/,string Years,/*Number of years when changing from Md and US*/
            bool PassThrough,string TFInterest,string GovInterest,
            Hashtable ssnmembers,
            Hashtable residents)
        {
            // This overload computes the 510 through the out overload first and only then opens
            // the transaction. A calculation that throws therefore leaves the stored rows
            // untouched.
            C510MD i510;


            CalculateReportMD(ClubName,EIN,Street,City,State,Zip,
                              FoundingDate,NewAddress,C1, Amended, Final, Phone,Years, PassThrough, TFInterest,GovInterest,
                              ssnmembers,
                              residents,out i510);

            // CommitTran is reached only if every delete and insert before it returns normally.
            using (club.DB.BeginTran())
            {
                // The club's old Maryland schedules and form are deleted after the new ones are
                // calculated. These deletes run inside this transaction.
                IDbCommand dbcmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX12_MD_K1 " +
                            "   where tmd2_club =      @club");
                club.DB.Param(dbcmd, "@club", club.ID);
                dbcmd.ExecuteNonQuery();

                dbcmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX12_MD_510 " +
                            "   where tmd1_club =      @club");
                club.DB.Param(dbcmd, "@club", club.ID);
                dbcmd.ExecuteNonQuery();
                
                // The 510 row is inserted first, then one K-1 for each partner index from 0 to
                // getNumOfPartners() - 1.
                Insert510_MD(i510);
                for (int i = 0; i < i510.getNumOfPartners(); i++)
                {
                    InsertK1_MD(i510.getPartner(i));
                }
                
                club.DB.CommitTran();
            }
        }
        /// <summary>
        /// Fills a new C510MD from the parameters, the club distribution totals and each member's
        /// allocations. This method itself writes nothing to the database; the other overload does
        /// the storing.
        /// </summary>
        public void CalculateReportMD(string ClubName,string EIN,string Street,string City,string State,string Zip,
            DateTime FoundingDate,bool NewAddress/*muni mode*/,int C1/*Short period mode*/,
            bool Amended, bool Final,
            string Phone /*TEL number*/,string Years,/*Number of years when changing from Md and US*/
            bool PassThrough,string TFInterest,string GovInterest,
            Hashtable ssnmembers,
            Hashtable residents,out C510MD i510)
        {
            JalmeTro.ClubAccounting.ReportTaxPrinter2012.C1065 i1065 = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C1065();
            JalmeTro.ClubAccounting.ReportTaxPrinter2012.CSchedD scheduleD = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.CSchedD();
            Load(i1065, scheduleD);
            
            i510 = new C510MD();
            // C1 picks the short-period box: 1 checks c1_1, 2 checks c1_2, and any other value
            // leaves both false.
            i510.c1_1 = C1==1;
            i510.c1_2 = C1==2;
            i510.c2_1 = NewAddress;
            i510.c2_3 = Final;
            i510.c2_4 = Amended;
            i510.phone = Phone;
            i510.years = Years;
            // The adjustment box is checked whenever Years text is not empty, so "3" checks it and
            // "" does not.
            i510.chb_adj = i510.years.Length>0;
            i510.chb_passthrough = PassThrough;
            // c2_2 is set only for a founding date in 2012; for other years it keeps the value
            // C510MD starts with.
            if (FoundingDate.Year==2012)
            {
                i510.c2_2 = true;
            }
            // ToShortDateString follows the current thread culture, so the stored date text
            // depends on that setting.
            i510.date_started = FoundingDate.ToShortDateString ();
            // TryParse writes straight into the i510 fields and always assigns its out argument,
            // so text that does not parse sets that field to 0.
            double.TryParse(TFInterest, NumberStyles.Number,null,out i510.tf_interest);
            double.TryParse(GovInterest, NumberStyles.Number,null,out i510.gov_interest);
            
            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal (TAccount.DIST_MMDIVIDEND) ;
            double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double fiveYearGain = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double otherIncome = GetDistributionTotal(TAccount.DIST_INCOME) ;


            // line2 is the six-part income total plus tf_interest minus gov_interest, and line4
            // repeats it. Example: total 1000, tf_interest 40 and gov_interest 20 give line2 1020.
            double total =interest + dividends + stcg + ltcg + fiveYearGain + otherIncome;
            i510.line2 = total + (i510.tf_interest - i510.gov_interest);
            i510.line4 = i510.line2;

            // Unlike the Georgia loop, every member in Members becomes a partner, even one with no
            // units or allocations.
            foreach (int id in Members.Keys)
            {
                DistMember m = (DistMember)Members[id];
                if (m.SSN == ""
                    && ssnmembers.ContainsKey(id))
                {
                    m.SSN = (string)ssnmembers[id];
                }
                // Each member's six allocations mirror the six club totals above, including the
                // merged dividend kinds.
                double memberDFG = GetMemberAllocation(id, TAccount.DIST_INTEREST);
                double memberDFLE = GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation (id, TAccount.DIST_MMDIVIDEND);
                double memberDFSGIN = GetMemberAllocation(id, TAccount.DIST_US_STCG);
                double memberDFLTG = GetMemberAllocation(id, TAccount.DIST_US_LTCG);
                double memberDFGCK = GetMemberAllocation(id, TAccount.DIST_US_5YCG);
                double memberLTI = GetMemberAllocation(id, TAccount.DIST_INCOME);

                // This member sum has the same six parts as the club total above, including the
                // 5-year gains.
                double memberTotal = memberDFG + memberDFLE + memberDFSGIN + memberDFLTG + memberDFGCK + memberLTI;

                // The net adjustment (tf_interest - gov_interest) is shared out in proportion to
                // memberTotal / total, and the result is 0 when total is 0. Example: total 1000,
                // memberTotal 250, tf 40 and gov 20 give 250 + 20 * 250 / 1000 = 255. If the
                // member totals add up to total, the member figures add up to line2.
                double memberAllocation = (total == 0) ? 0 : (memberTotal + (i510.tf_interest - i510.gov_interest) * memberTotal / total);

                // The resident flag passed here and the counters below both test
                // residents.ContainsKey(id), so each member is counted exactly once, either as
                // resident or as nonresident.
                i510.addPartner(
                    m.FirstName + " " + m.LastName,
                    m.Street1 + " " + m.Street2,
                    m.City,
                    m.State,
                    m.Zip,
                    m.SSN,
                    memberAllocation,
                   residents.ContainsKey(id),
                    id);

                if (residents.ContainsKey(id))
                {
                    i510.residents++;
                }
                else 
                {
                    i510.non_residents++;
                }
            }
            // The club identity fields are copied after the loop; nothing in the loop reads them.
            i510.club_name = ClubName;
            i510.club_address = Street;
            i510.club_city = City;
            i510.club_state = State;
            i510.club_zip = Zip;
            i510.club_ein = EIN;
        }
        /// <summary>
        /// Reads the stored Maryland K-1 for one member, using only the first match, and returns
        /// the object as constructed when there is none. tmd2_percent is unboxed as decimal and
        /// then converted to double, so that column must hold a decimal or the cast throws.
        /// </summary>
        public JalmeTro.ClubAccounting.ReportTaxPrinter2012.C510record_MD get510record_MD(int MemberID)
        {
            IDbCommand dbcmd = club.DB.Cmd("select *" +
                        "   from " + club.DB.Prefix + "ICA_TAX12_MD_K1 " +
                        "   where tmd2_club = @club and tmd2_member = @member"
                        );
            club.DB.Param(dbcmd, "@club", club.ID);
            club.DB.Param(dbcmd, "@member", MemberID);

            JalmeTro.ClubAccounting.ReportTaxPrinter2012.C510record_MD ret = new JalmeTro.ClubAccounting.ReportTaxPrinter2012.C510record_MD();
            using (IDataReader dr = dbcmd.ExecuteReader())
            {
            if (dr.Read())
            {
                ret.name = (string)dr["tmd2_name"];
                ret.address1 = (string)dr["tmd2_address1"];
                ret.address2 = (string)dr["tmd2_address2"];
                ret.city = (string)dr["tmd2_city"];
                ret.state = (string)dr["tmd2_state"];
                ret.zip = (string)dr["tmd2_zip"];
                ret.ssn = (string)dr["tmd2_ssn"];
                ret.percent = (double)(decimal)dr["tmd2_percent"];
                ret.resident = (bool)dr["tmd2_resident"];
                ret.memId = (int)dr["tmd2_member"];
            }
            }
             

            return ret;
        }
#endregion 

    }


}
