/*
 * Fills a state partnership return (i1065) and one member schedule per member (K1s) from inherited
 * distribution totals, member allocations, ledger queries and caller-supplied strings. Text inputs
 * for dates, gains, interest and payment are parsed with fallbacks, then the return's income lines
 * are computed. When Final is set and both the disband vote and final withdrawal fall in the
 * report's start year, sales after the vote are read and summed per date, and unit ledger rows are
 * gathered so the member loop can split those gains by unit share. The return lines must be filled
 * before the member loop, which reads line13b, line15g and schL_line8c. Last come the filing fee,
 * the payment balance and a scan line with an inserted check digit.
 */
using System;
using System.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2007 : Report
    {
        #region CalculateReport
        //**************************************
		// CalculateReport
		//**************************************
        public  void CalculateReportNJ(
            string  ClubName,
            string  EIN,
            string  Street,
            string  City,
            string  State, 
            string  Zip,
            DateTime ClubStartDate,
            int     PartnershipType,
            bool    Amended,
            bool    Final,
            bool    Initial, 
            bool    Hedge,
            string  InterestUS,
            string  InterestNJ,
            string  Gain,
            string  Payment,
            string  DisbandVote,
            string  FinalWithdrawal,
            string  GainAfterVote,
            Hashtable ssnmembers,
            Hashtable residents,
            out C1065NJ i1065,
            out ArrayList K1s)
        {
            //
            // PopulateReport
            //
            IDbCommand cmd = null;
            // Keyed by sale date, so the member loop enumerates it in date order; it holds a
            // decimal gain total per date and stays empty unless the Schedule L sale query runs,
            // in which case each member's post-vote gain share (dAfter) is 0.
            SortedList gains = new SortedList();
            
            // Clearing the three strings when the return is not final makes the parses below fail,
            // so the fallback date and a zero gain are used.
            if(!Final)
            {
                GainAfterVote = DisbandVote = FinalWithdrawal = "";
            }

            C1065       irs_1065    = new C1065();
            CSchedD     irs_SchedD  = new CSchedD();


            Load(irs_1065, irs_SchedD);

            // Each total is read by distribution type; dividends add money-market dividends, and
            // expense is negated.
            double dInterest            = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dDividend            = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double dQDividend           = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double dSTCG                = GetDistributionTotal(TAccount.DIST_US_STCG);
            double dLTCG                = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double dSCTG_Post_55        = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double dLCTG_Post_55        = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double d5YCTG               = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double dCharity             = GetDistributionTotal(TAccount.DIST_CHARITY);
            double dIncome              = GetDistributionTotal(TAccount.DIST_INCOME);
            double dExpense             = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double dForeignTax          = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double dTaxExemptInterest   = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double dTotalExpense        = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            // Uses the inherited totalDistributed, less non-deductible expense and tax-exempt
            // interest.
            double dInterestAndDividends= totalDistributed - dTotalExpense - dTaxExemptInterest;
            DateTime dtDisbandVote      = new DateTime(2008, 1, 1);
            DateTime dtFinalWithdrawal  = new DateTime(2008, 1, 1);
            double   dGainAfterVote     = 0;
            // A failed TryParse leaves DateTime's default value in year 1, so the year check
            // replaces any unparsed or implausible date with the fixed fallback date.
            DateTime.TryParse(DisbandVote, out dtDisbandVote);
            if(dtDisbandVote.Year < 1800) dtDisbandVote = new DateTime(2008, 1, 1);

            DateTime.TryParse(FinalWithdrawal, out dtFinalWithdrawal);
            if(dtFinalWithdrawal.Year < 1800) dtFinalWithdrawal = new DateTime(2008, 1, 1);

            // An empty or non-numeric GainAfterVote parses to 0.
            double.TryParse(GainAfterVote, out dGainAfterVote);

            i1065   = new C1065NJ();

            //
            // Partnership's Name and EIN.
            //
            i1065.club_name    = ClubName;
            i1065.club_address = Street;
            i1065.club_city    = City;
            i1065.club_state   = State;
            i1065.club_zip     = Zip;
            i1065.club_ein     = EIN;

            //
            // Club start date
            //
            i1065.club_start_date = ClubStartDate.ToShortDateString();

            //
            // Nummber of residents, Non-residents With taxes, Non-residents Without taxes.
            foreach(string res in residents.Values)
            {
                // "1" counts as resident, "2" as nonresident with tax, and any other string as
                // nonresident without; the foreach casts each value to string, so a non-string
                // value throws.
                if(res == "1") i1065.num_res ++;
                else if(res == "2") i1065.num_with ++;
                else i1065.num_without ++;
            }
            i1065.c1 = Initial;
            i1065.c2 = Final;
            i1065.c3 = Amended;
            // c4 is set with 11 or more members, while online below needs only 10 or more.
            i1065.c4 = Members.Keys.Count > 10;
            i1065.c5 = Hedge;
            i1065.c6 = true;
            // Exactly one of c7 to c10 is true for PartnershipType 1 to 4; any other value leaves
            // all four false.
            i1065.c7 = PartnershipType == 1;
            i1065.c8 = PartnershipType == 2;
            i1065.c9 = PartnershipType == 3;
            i1065.c10 = PartnershipType == 4;
            i1065.online = Members.Keys.Count > 9;

            i1065.line5         = dInterest.ToString("0.00");
            i1065.line6         = (dDividend).ToString("0.00");
            // Sum of short-term, long-term and five-year capital gain distributions; the Schedule
            // L branch replaces it with the pre-vote part only.
            i1065.line8         = (dSTCG + dLTCG + d5YCTG).ToString("0.00");

            //
            // Schedule L
            //
            if (Final && dtDisbandVote.Year > 1800)
            {
                // Each checkbox compares against the inherited StartDate year; the month, day and
                // year strings are filled only for a checked box.
                i1065.schL_c1 = dtDisbandVote.Year == StartDate.Year;
                i1065.schL_c2 = dtFinalWithdrawal.Year == StartDate.Year;
                if(i1065.schL_c1)
                {
                    i1065.schL_c1_date_1 = dtDisbandVote.Month.ToString();
                    i1065.schL_c1_date_2 = dtDisbandVote.Day.ToString();
                    i1065.schL_c1_date_3 = dtDisbandVote.Year.ToString();
                }
                if(i1065.schL_c2)
                {
                    i1065.schL_c2_date_1 = dtFinalWithdrawal.Month.ToString();
                    i1065.schL_c2_date_2 = dtFinalWithdrawal.Day.ToString();
                    i1065.schL_c2_date_3 = dtFinalWithdrawal.Year.ToString();
                }
                // Only when both vote and withdrawal fall in the report year are the column a
                // amounts, the sale query and the line8 split computed; otherwise line8 keeps the
                // full sum and schL_line8b is not assigned here.
                if(i1065.schL_c1 && i1065.schL_c2)
                {
                    i1065.schL_line5a = dInterest;
                    i1065.schL_line6a = dDividend;
                    i1065.schL_line8a = dSTCG + dLTCG + d5YCTG;
                    //
                    // Schl line8 b & c
                    //
                    i1065.schL_line8b = 0;

                    // Reads every security sale from the disband vote date up to but excluding
                    // EndDate, either sell transactions or ledger rows of type 1, joined to
                    // security, transaction and tax lot. Cost basis and shares are negated in the
                    // output, and gain is stored cost basis plus sale basis. Rows are ordered by
                    // date, security and tax lot; club and both dates are bound as parameters
                    // while the table prefix is concatenated.
                    cmd = club.DB.Cmd(
                        "select " +
                        "  cse_symbol, " +
                        "  cse_name, " +
                        "  ctl_tax_date, " +
                        "  csl_date as TransationDate, " +
                        "  -csl_cost_basis as csl_cost_basis, " +
                        "  csl_sale_basis, " +
                        "  -csl_shares as csl_shares, " +
                        "  csl_cost_basis+csl_sale_basis as gain  " +
                        "FROM (" + club.DB.Prefix + "ICA_SECURITY AS S " +
                        "  INNER JOIN " +
                        "   (" + club.DB.Prefix + "ICA_TRANSACTION AS T " +
                        "  INNER JOIN " +
                        "      " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL " +
                        "   ON (T.ctx_id = SL.csl_transaction) " +
                        "  AND " +
                        "      (T.ctx_date = SL.csl_date) " +
                        "  AND " +
                        "      (T.ctx_club = SL.csl_club)) " +
                        "  ON (S.cse_id = SL.csl_security) " +
                        "  AND " +
                        "  (S.cse_club = SL.csl_club)) " +
                        "  INNER JOIN " +
                        "  " + club.DB.Prefix + "ICA_TAX_LOT_DATE AS TL " +
                        "  ON (SL.csl_tax_lot = TL.ctl_id) " +
                        "  AND " +
                        "  (SL.csl_club = TL.ctl_club)   " +
                        "where csl_club =       @club and " +
                        "      csl_date >=      @start_date and " +
                        "      csl_date <       @end_date   and " +
                        "      (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1) " +
                        "order by csl_date, csl_security, csl_tax_lot"
                        );
                    club.DB.Param(cmd, "@club", club.ID);
                    club.DB.Param(cmd, "@start_date", dtDisbandVote);
                    club.DB.Param(cmd, "@end_date", EndDate);
                    // Each row's gain is added both to its date's total in gains and to
                    // schL_line8b; the casts need decimal and DateTime columns, and a null gain
                    // throws.
                    using(IDataReader dr = cmd.ExecuteReader())
                    {
                        while(dr.Read())
                        {
                            decimal dGain = (decimal)dr["gain"];
                            DateTime dtTransDate = (DateTime)dr["TransationDate"];
                            if(!gains.ContainsKey(dtTransDate)) gains[dtTransDate] = new decimal(0);
                            gains[dtTransDate] = (decimal)gains[dtTransDate] + dGain;
                            i1065.schL_line8b += (double)dGain;
                        }
                    }
                    // Gain after the vote is entered as a positive figure and stored negated, so
                    // schL_line8d is sale gains less that figure; for 500 of sales and 200
                    // entered, schL_line8d is 300.
                    i1065.schL_line8c = -dGainAfterVote;
                    i1065.schL_line8d = i1065.schL_line8b + i1065.schL_line8c;
                    // Column f removes post-vote sale gains from all capital gain distributions,
                    // and line8 is overwritten with it; for 1200 distributed and 500 of sales,
                    // line8 becomes 700.
                    i1065.schL_line8f = (i1065.schL_line8a - i1065.schL_line8b);
                    i1065.line8         = (i1065.schL_line8f).ToString("0.00");

                    // The chained assignment gives columns a and f the same value.
                    i1065.schL_line10f = i1065.schL_line10a = dIncome;
                    i1065.schL_line11f = i1065.schL_line11a = dTaxExemptInterest;
                    i1065.schL_line12d = i1065.schL_line8d;
                }
            }

            i1065.line10        = (dIncome).ToString("0.00");
            i1065.line11        = (dTaxExemptInterest).ToString("0.00");
            // Total income: every income kind less the post-vote sale gains in schL_line8b, which
            // only the Schedule L branch fills.
            i1065.line12        = (dInterest + dDividend + dSTCG + dLTCG + d5YCTG + dIncome + dTaxExemptInterest - i1065.schL_line8b).ToString("0.00");
            double dGain_Loss       = 0;
            double dInterestUS      = 0;
            double dInterestNJ      = 0;

            // Each of the three strings parses to 0 when empty or not numeric.
            double.TryParse(Gain,         out dGain_Loss);
            double.TryParse(InterestUS,   out dInterestUS);
            double.TryParse(InterestNJ,   out dInterestNJ);
            i1065.interest_us   = dInterestUS.ToString("0.00");
            i1065.interest_nj   = dInterestNJ.ToString("0.00");

            // A negative Gain is entered on line13b as a positive amount, while a positive Gain
            // goes to line15g below, so at most one of the two is filled.
            if(dGain_Loss < 0)
            {
                i1065.line13b       = (-dGain_Loss).ToString("0.00");
            }
            i1065.line13c       = i1065.line13b;
            // The line12 total plus any loss amount; for income of 1000 and Gain of -50, line14 is
            // 1050.
            i1065.line14        = (dInterest + dDividend + dSTCG + dLTCG + d5YCTG + dIncome + dTaxExemptInterest - i1065.schL_line8b + (dGain_Loss < 0 ? -dGain_Loss : 0)).ToString("0.00");
            double dLine14      = 0;
            // Parsing the formatted text back gives the two-decimal value, so line16 is computed
            // from exactly what line14 shows.
            double.TryParse(i1065.line14, out dLine14);
            if(dGain_Loss > 0)
                i1065.line15g       = dGain_Loss.ToString("0.00");
            // Deduction total of US interest, state interest and a positive Gain; with 100, 40 and
            // a Gain of 60 it is 200.
            i1065.line15h       = (dInterestUS + dInterestNJ + (dGain_Loss > 0 ? dGain_Loss : 0)).ToString("0.00");
            double dLine15h     = 0;
            double.TryParse(i1065.line15h, out dLine15h);
            // line14 less line15h; for 1050 and 200 this is 850, repeated on line19 and line21
            // with zero b columns.
            i1065.line16        = (dLine14 - dLine15h).ToString("0.00");
            i1065.line16b       = "0.00";
            i1065.line19        = i1065.line16;
            i1065.line19b       = "0.00";
            i1065.line21        = i1065.line16;
            i1065.line21b       = "0.00";

            double dLine21      = 0;
            double.TryParse(i1065.line21, out dLine21);

            //
            // Schedule K1s
            //		
            Hashtable prevMembers = new Hashtable();
            Hashtable weights = new Hashtable();
            if(Final && dtDisbandVote.Year > 1800)
            {
                // Pulls every unit ledger row of the club with no date limit, so the member loop
                // can total units posted on or before each sale date.
                cmd = club.DB.Cmd(
                    "select " +
                    "  cul_member, " +
                    "  cul_units as units, " +
                    "  cul_date " +
                    "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                     "where cul_club =       @club            "
                    );
                club.DB.Param(cmd, "@club", club.ID);
                using(IDataReader dr = cmd.ExecuteReader())
                {
                    while(dr.Read())
                    {
                        // A null unit value counts as 0; the key is built with ToShortDateString,
                        // and the member loop splits it on '_' and parses the date back with
                        // DateTime.Parse.
                        decimal dUnits    = dr.IsDBNull(dr.GetOrdinal("units")) ? 0 : (decimal)dr["units"];
                        int cMember      = (int)dr["cul_member"];
                        DateTime date    = (DateTime)dr["cul_date"];
                        string key = date.ToShortDateString() + "_" + cMember;
                        if(!weights.ContainsKey(key)) weights[key] = new decimal(0);
                        weights[key] = (decimal)weights[key] + dUnits;
                    }
                }
                // Units per member before the disband vote date, summed over all earlier ledger
                // rows.
                cmd = club.DB.Cmd(
                    "select " +
                        "  cul_member, " +
                        "  sum(cul_units) as units " +
                        "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                        "where cul_club =       @club  and " +
                        "      cul_date <      @start_date             " +
                        "group by cul_member                    "
                    );
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@start_date", dtDisbandVote);
                using(IDataReader dr = cmd.ExecuteReader())
                {
                    while(dr.Read())
                    {
                        decimal     dUnits    = dr.IsDBNull(dr.GetOrdinal("units")) ? 0 : (decimal)dr["units"];
                        int    cMember   = (int)dr["cul_member"];
             			
                        prevMembers[cMember] = dUnits;
                    }
                }
            }

            // One schedule is added per member in Members, in the hashtable's key order.
            K1s = new ArrayList();

            i1065.schL_c3 = Final;
            foreach(int memid in Members.Keys)
            {
                DistMember member = (DistMember)Members[memid];
                CK1_NJ k1 = new CK1_NJ();

                // Add gains for new member
                decimal dAfter = new decimal(0);
                // For each sale date the member's share is this member's units posted on or before
                // that date over those of all members; a 300 gain with 20 of 60 units gives 100,
                // and a date with zero total units adds nothing.
                foreach(DateTime dt in gains.Keys)
                {
                    decimal user = new decimal(0);
                    decimal all = new decimal(0);
                    foreach(string key in weights.Keys)
                    {
                        // Keys without a second underscore-separated part are ignored; the date
                        // and member id are reparsed for every key, sale date and member.
                        string[] words = key.Split('_');
                        if(words.Length >= 2)
                        {
                            DateTime D1 = DateTime.Parse(words[0]);
                            int U1 = int.Parse(words[1]);
                            if(D1 <= dt)
                            {
                                if(memid == U1)
                                    user += (decimal)weights[key];
                                all += (decimal)weights[key];
                            }
                        }
                    }
                    if(all != new decimal(0))
                    {
                        decimal afterpeace = (decimal)gains[dt] * user / all;
                        dAfter += afterpeace;
                    }
                }
                
                double dStartTotal = totalStartUnits;
                double dEndTotal = totalEndUnits;
                // End totals below 0.003 units count as zero, so a leftover fraction after full
                // withdrawal yields 0% rather than a share of a tiny remainder.
                if(dEndTotal < 0.003) dEndTotal = 0;
                double dStartTotalAnn = totalStartUnitsPlusAnnounced;
                double dEndTotalAnn = totalEndUnitsPlusAnnounced;
                if(dEndTotalAnn < 0.003) dEndTotalAnn = 0;
                // Percentages of the club's units, 0 when the total is 0; 25 of 200 start units
                // gives 12.5.
                double dStart = (dStartTotal == 0 ? 0 : 100 * member.StartUnits / dStartTotal);
                double dEnd = (dEndTotal == 0 ? 0 : 100 * member.EndUnits / dEndTotal);
                double dStartAnn = (dStartTotalAnn == 0 ? 0 : 100 * member.StartUnitsPlusAnnounced / dStartTotalAnn);
                double dEndAnn = (dEndTotalAnn == 0 ? 0 : 100 * member.EndUnitsPlusAnnounced / dEndTotalAnn);

                // Finds the member's earliest unit ledger date; with no rows or a null minimum,
                // start_date keeps its default.
                cmd = club.DB.Cmd
                    (" SELECT min(cul_date) AS StartDate " +
                    " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                    " WHERE (cul_member =  @member) AND        " +
                    "  (cul_club   =  @club) "
                    );
                club.DB.Param(cmd, "@member", memid);
                club.DB.Param(cmd, "@club", club.ID);
                using(IDataReader dr = cmd.ExecuteReader())
                {
                    if(dr.Read() && !dr.IsDBNull(dr.GetOrdinal("StartDate")))
                    {
                        k1.start_date      = (DateTime) dr["StartDate"];
                    }
                }

                // Residency status
                if(residents.ContainsKey(memid))
                {
                    // Only "1" maps to the resident code; "2", "3", any other value and members
                    // missing from residents all get the nonresident code.
                    string res = residents[memid].ToString();
                    switch(res)
                    {
                        case "1": k1.res_status = "RI"; break;
                        case "2": k1.res_status = "NR"; break;
                        case "3": k1.res_status = "NR"; break;
                        default : k1.res_status = "NR"; break;
                    }
                } else {
                    k1.res_status = "NR";
                }
                // Set when both end percentages, with and without announced units, round to 0.00.
                k1.c1               = Math.Round(dEnd, 2) == 0 && Math.Round(dEndAnn, 2) == 0;
                k1.c2               = Hedge;
                k1.c3               = Amended;

                k1.name             = member.FirstName + " " + member.LastName;
                k1.ssn              = member.SSN;
                // The SSN from ssnmembers is used only when the member's own SSN is an empty
                // string.
                if((k1.ssn == "") && ssnmembers.ContainsKey(memid) ) k1.ssn = (string)ssnmembers[memid];
                k1.address          = member.Street1 + " " + member.Street2;
                k1.state            = member.State;
                k1.city             = member.City;
                k1.zip              = member.Zip;

                k1.club_ein         = i1065.club_ein;
                k1.club_name        = i1065.club_name;
                k1.club_address     = i1065.club_address;
                k1.club_city        = i1065.club_city;
                k1.club_state       = i1065.club_state;
                k1.club_zip         = i1065.club_zip;
            
                // Unit percentages (%)
                k1.d1_1             = (dStart).ToString("0.00");
                k1.d1_2             = (dEnd).ToString("0.00");
                // The d1 and d2 pairs carry the same start and end percentages; d3 uses the totals
                // that include announced units.
                k1.d2_1             = (dStart).ToString("0.00");
                k1.d2_2             = (dEnd).ToString("0.00");
                k1.d3_1             = (dStartAnn).ToString("0.00");
                k1.d3_2             = (dEndAnn).ToString("0.00");

                double dMemberInterest      = GetMemberAllocation(memid, TAccount.DIST_INTEREST);
                double dMemberDividend      = GetMemberAllocation(memid, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);
                double dMemberQDividend     = GetMemberAllocation(memid, TAccount.DIST_QDIVIDEND);
                double dMemberSTCG          = GetMemberAllocation(memid, TAccount.DIST_US_STCG);
                double dMemberSCTG_Post_55  = GetMemberAllocation(memid, TAccount.DIST_US_STCG_POST_55);
                double dMemberLTCG          = GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
                double dMemberLCTG_Post_55  = GetMemberAllocation(memid, TAccount.DIST_US_LTCG_POST_55);
                double dMember5YCTG         = GetMemberAllocation(memid, TAccount.DIST_US_5YCG);
                double dMemberIncome        = GetMemberAllocation(memid, TAccount.DIST_INCOME);
                double dMemberCharity       = GetMemberAllocation(memid, TAccount.DIST_CHARITY);
                double dMemberExpense       = GetMemberAllocation(memid, TAccount.DIST_EXPENSE);
                double dMemberForeignTax    = GetMemberAllocation(memid, TAccount.DIST_FOREIGN_TAX);
                double dMemberTaxExemptInterest = GetMemberAllocation(memid, TAccount.DIST_TAX_FREE_INTEREST);
                double dMemberTotalExpense  = GetMemberAllocation(memid, TAccount.DIST_EXPENSE_NODEDUCT);
                // The member's sum of every income kind, mirroring the club total on line12
                // without the post-vote deduction.
                double dMemberInterestAndDividends = dMemberInterest + dMemberDividend + dMemberSTCG + dMemberLTCG + dMember5YCTG + dMemberIncome + dMemberTaxExemptInterest;

                // Each ratio starts as the member's end unit fraction and is replaced by the
                // member's share of the matching club total when that total is nonzero; 50 of 200
                // in capital gains gives prStock 0.25.
                double prStock          = (dEnd / 100);
                double prUS             = prStock;
                double prNR             = prStock;

                if(dSTCG + dLTCG + d5YCTG != 0) prStock = (dMemberSTCG + dMemberLTCG + dMember5YCTG) / (dSTCG + dLTCG + d5YCTG);
                if(dInterest + dDividend != 0) prUS = (dMemberInterest + dMemberDividend) / (dInterest + dDividend);
                if(dTaxExemptInterest != 0) prNR = (dMemberTaxExemptInterest / dTaxExemptInterest);

                double schedK_L4        = 0;
                double schedK_L15g      = 0;
                // The club's formatted line13b and line15g are read back; a field that was never
                // filled fails to parse and gives 0.
                double.TryParse(i1065.line13b, out schedK_L4);
                double.TryParse(i1065.line15g, out schedK_L15g);
                
                //account for the gains 
                double Interest = dMemberInterestAndDividends + (schedK_L4 * prStock) - (dInterestUS * prUS) - (dInterestNJ * prNR) - (schedK_L15g * prStock);

                k1.line1            = Interest.ToString("0.00");
                k1.line1b           = "";

                k1.line4            = k1.line1;
                k1.line4b           = "";



                // This member's units before the vote over the sum for all prior members; that
                // ratio spreads schL_line8c, and dAfter adds the member's part of post-vote sale
                // gains.
                decimal dPreviousUnits = (prevMembers.ContainsKey(memid) ? (decimal)prevMembers[memid] : new decimal(0));
                decimal dWeigthSum = new decimal(0);
                foreach(int memid1 in prevMembers.Keys)
                {
                    dWeigthSum += (decimal)prevMembers[memid1];
                }

                // For dAfter of 100, schL_line8c of -200 and 30 of 120 previous units this gives
                // 100 + (-50) = 50; with no previous units anywhere only dAfter remains.
                k1.line6            = ((dAfter)	+ (dWeigthSum == new decimal(0) ? new decimal(0) : (decimal)i1065.schL_line8c * dPreviousUnits / dWeigthSum)).ToString("0.00");
                k1.memId = memid;

                K1s.Add(k1);
            }


            //
            // Filing Fee
            //
            double dSharePrice = AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1)) * 
                AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);
            // When both total value and value per schedule are under their limits, the counts used
            // for the fee are zeroed below, so the fee comes out as 0.
            bool bRangeBFee = dSharePrice < 278900 && (dSharePrice / K1s.Count < 39100); // Fee is caped for range B
            // Separators are stripped; exactly nine characters produce the spaced display form,
            // and ein1 is cut or right-padded with zeros to nine, so "12-345" becomes "123450000".
            string ein = EIN;
            ein = ein.Replace("-", "");
            ein = ein.Replace("/", "");
            ein = ein.Replace(".", "");
            string ein1 = ein;
            if(ein.Length == 9)
            {
                ein = ein.Substring(0, 3) + " - " +
                        ein.Substring(3, 3) + " - " +
                        ein.Substring(6, 3);
            }
            ein = ein + " / 000";
            if(ein1.Length > 9) ein1 = ein1.Substring(0,9);
            if(ein1.Length < 9)
            {
                int digits = ein1.Length;
                for(int i = 0; i < 9 - digits; i ++)
                {
                    ein1 = ein1 + "0";
                }
            }
            string clubName = i1065.club_name;
            // The first four characters of the name, or the whole name when shorter, go into the
            // scan line.
            if(clubName.Length > 4) clubName = clubName.Substring(0, 4);

            i1065.p100_amended      = Amended;
            i1065.p100_vendor_id    = "1248";

            i1065.p100_num_res      = ( bRangeBFee ? 0 : i1065.num_res);
            i1065.p100_num_with     = ( bRangeBFee ? 0 : i1065.num_with);
            i1065.p100_num_without  = ( bRangeBFee ? 0 : i1065.num_without);

            i1065.p100_corporate_factor = 0;

            // Each counted resident and nonresident with tax adds 150; nonresidents without are
            // multiplied by the corporate factor set to 0 above, so they add nothing. Three
            // residents and two with tax give 750.
            i1065.p100_money_res      = 150 * i1065.p100_num_res;
            i1065.p100_money_with     = 150 * i1065.p100_num_with;
            i1065.p100_money_without  = 150 * i1065.p100_num_without * i1065.p100_corporate_factor;

            i1065.p100_total_fee      = i1065.p100_money_res + i1065.p100_money_with + i1065.p100_money_without;

            i1065.p100_ein            = EIN;
            i1065.p100_club_name      = i1065.club_name;
            i1065.p100_club_address   = i1065.club_address;
            i1065.p100_club_city      = i1065.club_city;
            i1065.p100_club_state     = i1065.club_state;
            i1065.p100_club_zip       = i1065.club_zip;
			
            i1065.p100_line1          = i1065.p100_total_fee;
            // A non-final return adds half of line1 to line5; for 750 that is 375, making line5
            // 1125.
            i1065.p100_line2          = (Final ? 0 : i1065.p100_line1 / 2);
            i1065.p100_line3          = 0;
            i1065.p100_line4          = 0;
            i1065.p100_line5          = i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 + i1065.p100_line4;
            i1065.p100_line6          = 0;
            double amount = 0;
            double.TryParse(Payment, out amount);
            i1065.p100_line7          = amount; // Payment
            // A positive balance goes to line8, an overpayment to both line9 and refund; with 1125
            // due and 1200 paid, line8 is 0 and line9 is 75.
            double p100_line8          = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7;
            i1065.p100_line8          = (p100_line8 > 0 ? p100_line8 : 0);
            i1065.p100_line9          = (p100_line8 < 0 ? -p100_line8 : 0);
            i1065.p100_refund         = (p100_line8 < 0 ? -p100_line8 : 0);

            // The amount due is rounded to whole units before scaling by 100, so its last two
            // digits are zero; 1125 becomes "0000112500" after left-padding to ten characters, and
            // longer strings are left as they are.
            double scanline = Math.Round(i1065.p100_line8) * 100;
            string scanstr = scanline.ToString("0");
            int digitsA = scanstr.Length;
            if(scanstr.Length < 10)
            {
                for(int i = 0; i < 10 - digitsA; i ++)
                {
                    scanstr = "0" + scanstr;
                }
            }
            // Fixed text, the nine-digit ein1, "000", the short name, more fixed text and the
            // ten-digit amount; the string is uppercased next so letters in the name match the
            // switch.
            i1065.p100_scanband_line = "02352" + ein1 + "000" + clubName + "061205" + scanstr;
            int sum = 0;
            // The weights repeat 1, 3, 7 and apply by character position, counted before the check
            // digit is inserted.
            int[] scanWeights = {1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3};
            i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();
            int nWeight = 0;
            for(int i = 0; i < i1065.p100_scanband_line.Length; i ++, nWeight ++)
            {
                char ch = i1065.p100_scanband_line[i];
                int nValue = 0;
                // Digits count their own value; letters A to I, J to R and S to Z map to 1 to 9, 1
                // to 9 and 2 to 9; spaces, punctuation and other characters add 0.
                if(ch >= '0' && ch <= '9') nValue = int.Parse(ch.ToString()); 
                else
                    switch(ch)
                    {
                        case 'A':nValue = 1; break;
                        case 'B':nValue = 2; break;
                        case 'C':nValue = 3; break;
                        case 'D':nValue = 4; break;
                        case 'E':nValue = 5; break;
                        case 'F':nValue = 6; break;
                        case 'G':nValue = 7; break;
                        case 'H':nValue = 8; break;
                        case 'I':nValue = 9; break;
                        case 'J':nValue = 1; break;
                        case 'K':nValue = 2; break;
                        case 'L':nValue = 3; break;
                        case 'M':nValue = 4; break;
                        case 'N':nValue = 5; break;
                        case 'O':nValue = 6; break;
                        case 'P':nValue = 7; break;
                        case 'Q':nValue = 8; break;
                        case 'R':nValue = 9; break;
                        case 'S':nValue = 2; break;
                        case 'T':nValue = 3; break;
                        case 'U':nValue = 4; break;
                        case 'V':nValue = 5; break;
                        case 'W':nValue = 6; break;
                        case 'X':nValue = 7; break;
                        case 'Y':nValue = 8; break;
                        case 'Z':nValue = 9; break;
                        default : nValue = 0; break;
                    }
                sum += nValue * scanWeights[nWeight];
            }
            // Takes the last decimal digit of sum from the fractional part of sum/10; for 247,
            // 24.7 less 24 is 0.7, and times 10 gives 7 once rounding removes floating-point
            // error.
            int nCheckDigit = (int)Math.Round((double)((sum / 10.0) - Math.Floor((double)(sum / 10.0))) * 10, 0);
            // The value inserted is 10 minus that digit, or 0 when the digit is 0, so a sum of
            // 247 inserts 3. Index 17 is the end of the fixed prefix: 5 characters, then the
            // 9-character ein1, then "000".
            // The digit therefore sits just before the club name characters.
            i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0, 17) + ((10 - nCheckDigit) % 10) + i1065.p100_scanband_line.Substring(17);
		}
        #endregion
	}
}
