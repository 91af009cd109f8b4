/*
 * Fills one C1065NJ and one CK1_NJ per member for the club's tax year, and returns them through
 * the out parameters i1065 and K1s. Club-wide amounts come from GetDistributionTotal, and each
 * member's amounts come from GetMemberAllocation. Both are read after Load has run on fresh C1065
 * and CSchedD objects. When Final is set and both the disband vote and the final withdrawal fall
 * in the report year, the code also reads sells made on or after the vote date and the unit
 * ledger. It then splits those post-vote gains among members by their cumulative units. It ends
 * with the fee section and a scan-band string that carries a weighted check digit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        /// <summary>
        /// All amount and date inputs arrive as strings and are read with TryParse, so a blank or
        /// unreadable value becomes 0, or the fallback date, rather than throwing. Residents values
        /// "1" and "2" are counted separately, and any other value falls into the third count. The
        /// method also reads inherited state: Members, StartDate, EndDate, the total unit fields
        /// and the club.
        /// </summary>
        public void CalculateReportNJ(string ClubName, string EIN, string Street, string City, string State, string Zip,
                                       DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool Hedge,
                                       string InterestUS, string InterestNJ, string Gain, string Payment, string DisbandVote, string FinalWithdrawal, string GainAfterVote,
                                       Hashtable ssnmembers, Hashtable residents,
                                       out C1065NJ i1065, out ArrayList K1s)
        {
            // One command variable is reused for every query in turn. Each reader is consumed
            // inside its own using block before the next command is assigned.
            IDbCommand cmd = null;
            // Keyed by sell date, with each date's gains summed as a decimal, so the member loop
            // walks the dates in order. It is filled only in the Schedule L branch; otherwise it
            // stays empty and every member's post-vote share is 0.
            SortedList almost_closed_trades = new SortedList();

            if (!Final)
            {
                // Blanking these makes the parses below fail, so a non-final return always gets
                // the fallback dates and a post-vote gain of 0.
                GainAfterVote = FinalWithdrawal = DisbandVote = "";
            }


            // Load receives these objects before any distribution total is read below.
            C1065 f1065 = new C1065();
            CSchedD SchedD = new CSchedD();
            //load up the form

        Load(f1065, SchedD);

            //treat 5yr US Gov bond interest as US Government delivative.
            double lineA = GetDistributionTotal(TAccount.DIST_INTEREST);
            //treat dividends from money market accounts as ordinary dividends.
            double lineB = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            // Each value is a club-wide total for one distribution category. lineA, lineB, the
            // three gain totals, lineK and lineE feed the return lines and the member ratios
            // further down.
            double lineC = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);

            double StashortcgPost55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double ltcgPost55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double ltt5cg = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double Charity = GetDistributionTotal(TAccount.DIST_CHARITY);
            double lineK = GetDistributionTotal(TAccount.DIST_INCOME);
            double lineN = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double NJ_QUAL_DIV_TAX = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double lineE = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);


            double EXPENSE_NODEDUCT = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double totalDistributedExpenses = totalDistributed - EXPENSE_NODEDUCT - lineE;

            // January 1, 2013 is the fallback for both dates when the input is missing or
            // unreadable.
            DateTime des = new DateTime(2013, 1, 1);
            DateTime dfw = new DateTime(2013, 1, 1);
            double dgv = 0;
            // A failed TryParse sets the out value to DateTime.MinValue (year 1). The year check
            // then restores the fallback date, so a blank vote date still passes the later
            // des.Year > 1800 test.
            DateTime.TryParse(DisbandVote, out des);
            if (des.Year < 1800)
                des = new DateTime(2013, 1, 1);
            DateTime.TryParse(FinalWithdrawal, out dfw);
            if (dfw.Year < 1800)
                dfw = new DateTime(2013, 1, 1);

            // A blank or unreadable GainAfterVote leaves dgv at 0, which makes schL_line8c zero.
            double.TryParse(GainAfterVote, out dgv);

            //create the single 1065 form
            i1065 = new C1065NJ();


            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            i1065.club_ein = EIN;
            i1065.club_start_date = ClubStartDate.ToShortDateString();

            //get the total number of members with non-res status
            foreach (string resident in residents.Values)
            {
                // Every residents entry is counted once. For example, values "1", "2", "3" and ""
                // give num_res 1, num_with 1 and num_without 2.
                if (resident == "1")
                    i1065.num_res++;
                else if (resident == "2")
                    i1065.num_with++;
                else
                    i1065.num_without++;
            }

            i1065.c1 = Initial;
            i1065.c2 = Final;
            i1065.c3 = Amended;
            // Counts every entry in Members, including members the K-1 loop later skips for having
            // no units.
            i1065.c4 = Members.Keys.Count > 10;
            i1065.c5 = Hedge;
            i1065.c6 = true;

            // At most one of these four flags is true; a PartnershipType outside 1 to 4 leaves all
            // four false.
            i1065.c7 = PartnershipType == 1;
            i1065.c8 = PartnershipType == 2;
            i1065.c9 = PartnershipType == 3;
            i1065.c10 = PartnershipType == 4;

            // True from ten members up, one member below the threshold used for c4.
            i1065.online = Members.Keys.Count > 9;


            // Amounts are stored as two-decimal strings. line8 is overwritten further down when
            // the Schedule L branch runs.
            i1065.line5 = lineA.ToString("0.00");
            i1065.line6 = lineB.ToString("0.00");
            i1065.line8 = (stcg + ltcg + ltt5cg).ToString("0.00");

            // With blank dates replaced by the fallback, this test mostly depends on Final. The
            // date flags below then decide whether the detailed branch runs.
            if (Final && des.Year > 1800)
            {
                // Each flag is true only when that date's year equals the report's StartDate year.
                // The month, day and year strings are filled only for a true flag.
                i1065.schL_c1 = (des.Year == StartDate.Year);
                i1065.schL_c2 = (dfw.Year == StartDate.Year);

                if (i1065.schL_c1)
                {
                    i1065.schL_c1_date_1 = des.Month.ToString();
                    i1065.schL_c1_date_2 = des.Day.ToString();
                    i1065.schL_c1_date_3 = des.Year.ToString();
                }

                if (i1065.schL_c2)
                {
                    i1065.schL_c2_date_1 = dfw.Month.ToString();
                    i1065.schL_c2_date_2 = dfw.Day.ToString();
                    i1065.schL_c2_date_3 = dfw.Year.ToString();
                }
                // Only when both the vote and the final withdrawal are in the report year are the
                // pre-vote and post-vote capital gain lines split.
                if (i1065.schL_c1 && i1065.schL_c2)
                {
                    i1065.schL_line5a = lineA;
                    i1065.schL_line6a = lineB;
                    i1065.schL_line8a = (stcg + ltcg + ltt5cg);
                    i1065.schL_line8b = 0;

                    // Selects security-ledger rows joined to their transaction, security and
                    // tax-lot date, taking sells or rows with csl_type 1. The gain column adds the
                    // raw cost and sale bases, while the displayed cost basis and shares are
                    // negated. Rows are ordered by date, security and lot.
                    cmd = club.DB.Cmd("select cse_symbol," +
                              "        cse_name," +
                              "        ctl_tax_date," +
                              "        csl_date as TransationDate," +
                              "        -csl_cost_basis as csl_cost_basis," +
                              "        csl_sale_basis," +
                              "        -csl_shares as csl_shares," +
                              "        csl_cost_basis+csl_sale_basis as gain " +
                              " FROM (" + club.DB.Prefix + "ICA_SECURITY AS S INNER JOIN (" + club.DB.Prefix + "ICA_TRANSACTION AS T INNER JOIN " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN " + club.DB.Prefix + "ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)  " +
                              "  where csl_club =       @club and " +
                              "            csl_date >=      @start_date and        " +
                              "        csl_date <       @end_date   and        " +
                              "        (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1) " +
                              " order by csl_date, csl_security, csl_tax_lot");

                    // The range runs from the vote date, inclusive, to EndDate, exclusive.
                    club.DB.Param(cmd, "@club", this.club.ID);
                    club.DB.Param(cmd, "@start_date", des);
                    club.DB.Param(cmd, "@end_date", this.EndDate);

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Gains are totalled per transaction date for the member split, and
                            // summed overall into schL_line8b. For example, rows of 100 and -40 on
                            // one date store 60 under that date.
                            decimal gain = (decimal)reader["gain"];
                            DateTime transDate = (DateTime)reader["TransationDate"];
                            if (!almost_closed_trades.ContainsKey(transDate))
                                almost_closed_trades[transDate] = new decimal();
                            almost_closed_trades[transDate] = ((decimal)almost_closed_trades[transDate]) + gain;
                            i1065.schL_line8b += ((double)gain);
                        }
                    }
                    // Worked example: schL_line8a 1000, schL_line8b 300 and dgv 200 give 8c -200,
                    // 8d 100, 8f 700, and line8 becomes "700.00", the gains before the vote.
                    i1065.schL_line8c = -dgv;
                    i1065.schL_line8d = i1065.schL_line8b + i1065.schL_line8c;
                    i1065.schL_line8f = i1065.schL_line8a - i1065.schL_line8b;
                    i1065.line8 = i1065.schL_line8f.ToString("0.00");


                    // Chained assignment copies lineK to both 10a and 10f, and lineE to both 11a
                    // and 11f.
                    i1065.schL_line10a = i1065.schL_line10f = lineK;
                    i1065.schL_line11a = i1065.schL_line11f = lineE;
                    i1065.schL_line12d = i1065.schL_line8d;
                }
            }
            i1065.line10 = lineK.ToString("0.00");
            i1065.line11 = lineE.ToString("0.00");


            // schL_line8b is set only inside the Schedule L branch, so post-vote gains are removed
            // from the total only there. For example, A 100, B 50, gains 300, K 0, E 20 and no
            // branch give "470.00".
            i1065.line12 = (lineA + lineB + stcg + ltcg + ltt5cg + lineK + lineE - i1065.schL_line8b).ToString("0.00");


            //Line 13b contains all expenses on this schd K, in this version we enter it through the form.
            double line20_loss = 0;
            double line20_income = 0;
            double.TryParse(Gain, out line20_income);

            double inus = 0;
            double.TryParse(InterestUS, out inus);
            double inj = 0;
            double.TryParse(InterestNJ, out inj);

            i1065.interest_us = inus.ToString("0.00");
            i1065.interest_nj = inj.ToString("0.00");

            // The sign is flipped so the line holds a positive amount. For example, Gain "-30"
            // gives "30.00"; a positive Gain leaves line13b untouched.
            if (line20_income < 0)
                i1065.line13b = (-line20_income).ToString("0.00"); // because we add it to total.
            i1065.line13c = i1065.line13b;
            // Repeats the line12 sum and adds the magnitude of a negative Gain. Continuing the
            // example, 470 + 30 gives "500.00".
            i1065.line14 = (lineA + lineB + stcg + ltcg + ltt5cg + lineK + lineE - i1065.schL_line8b + (line20_income < 0 ? -line20_income : 0)).ToString("0.00");



            double line18 = 0;

            // Reading the formatted string back means line16 is computed from amounts already
            // rounded to cents.
            double.TryParse(i1065.line14, out line18);

            if (line20_income > 0)
                i1065.line15g = line20_income.ToString("0.00");
            double line19 = 0;
            // US interest, NJ interest and a positive Gain are summed. For example, 10 + 5 + 0
            // gives "15.00".
            i1065.line15h = (inus + inj + (line20_income > 0 ? line20_income : 0)).ToString("0.00");
            double line21 = 0;


            double.TryParse(i1065.line15h, out line19);

            // line14 minus line15h, with no floor at zero. Continuing the example, 500 - 15 gives
            // "485.00"; a result below zero stays negative.
            i1065.line16 = (line18 - line19).ToString("0.00");//make sure negative value stays negative. could be leading to refunds for klub.



            // The later summary lines copy line16, and their companion "b" lines are fixed at
            // zero.
            i1065.line16b = "0.00";
            i1065.line19 = i1065.line16;
            i1065.line19b = "0.00";
            i1065.line21 = i1065.line16;
            i1065.line21b = "0.00";
            double.TryParse(i1065.line21, out line21);


            //Gather Member Distributions
            Hashtable unitsPerUnitTransactionDateMember = new Hashtable();
            Hashtable unitTransactionsMember = new Hashtable();

            // Runs only for a final return. It builds two unit tables used to split post-vote
            // gains among members; when it does not run, both tables stay empty and every member's
            // line6 comes out 0.00.
            if (Final && des.Year > 1800)
            {
                //get the fractions
                cmd = club.DB.Cmd("select cul_member, " +
                                  "                                  cul_units as units,                           cul_date                                 from " + club.DB.Prefix + "ICA_UNIT_LEDGER    where cul_club =       @club            ");
                club.DB.Param(cmd, "@club", this.club.ID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        decimal item = reader.IsDBNull(reader.GetOrdinal("units")) ? 0 : (decimal)reader["units"];

                        int memId = (int)reader["cul_member"];
                        DateTime date = (DateTime)reader["cul_date"];
                        // The key joins the short date string and the member id with an
                        // underscore. The member loop splits and parses it back, so units on the
                        // same day for one member are summed under one key.
                        String signiture = date.ToShortDateString() + "_" + memId;

                        if (!unitsPerUnitTransactionDateMember.ContainsKey(signiture))
                        {
                            unitsPerUnitTransactionDateMember[signiture] = new decimal();
                        }
                        unitsPerUnitTransactionDateMember[signiture] = ((decimal)unitsPerUnitTransactionDateMember[signiture]) + item;
                    }
                }

                // Gives each member's total units held strictly before the vote date. These
                // weights split the gain after the vote in line6.
                cmd = club.DB.Cmd("select cul_member, " +
                                     "sum(cul_units) as units  " +
                                     "from " + club.DB.Prefix + "ICA_UNIT_LEDGER   " +
                                     "where cul_club =       @club  and  " +
                                     " cul_date <      @start_date        " +
                                     "group by cul_member            ");
                club.DB.Param(cmd, "@club", this.club.ID);
                club.DB.Param(cmd, "@start_date", des);


                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        decimal item = reader.IsDBNull(reader.GetOrdinal("units")) ? 0 : (decimal)reader["units"];

                        int memId = (int)reader["cul_member"];

                        unitTransactionsMember[memId] = item;
                    }
                }
            }


            // One CK1_NJ is added per member who has units at the start or the end.
            K1s = new ArrayList();
            i1065.schL_c3 = Final;


            foreach (int memId in Members.Keys)
            {
                DistMember member = (DistMember)Members[memId];
                // A member whose start and end units are both within 0.0001 of zero gets no K-1.
                if (Math.Abs(member.StartUnits) < .0001 && Math.Abs(member.EndUnits) < .0001)
                    continue;

                CK1_NJ K1;
                K1 = new CK1_NJ();

                decimal totus = 0;
                // For each post-vote sell date, the member gets the fraction of that day's gain
                // equal to their cumulative units on or before that date over all members'
                // cumulative units. For example, a 600 gain with 10 of 30 units adds 200 to totus.
                foreach (DateTime date in almost_closed_trades.Keys)
                {
                    decimal memusd = 0;
                    decimal totusd = 0;

                    foreach (string sign in unitsPerUnitTransactionDateMember.Keys)
                    {
                        string[] split = sign.Split('_');
                        if (split.Length >= 2)
                        {
                            DateTime trandate = DateTime.Parse(split[0]);
                            int tranmemId = int.Parse(split[1]);
                            if (trandate <= date)
                            {
                                if (memId == tranmemId)
                                    memusd += (decimal)unitsPerUnitTransactionDateMember[sign];
                                totusd += (decimal)unitsPerUnitTransactionDateMember[sign];
                            }
                        }
                    }

                    // Dates before any unit activity have a zero total, and the guard skips them
                    // rather than dividing by zero.
                    if (totusd != 0)
                    {
                        decimal memvalue = (decimal)almost_closed_trades[date] * (memusd) / totusd;
                        totus += memvalue;
                    }

                }

                // These hold club-wide totals, not member values. An end total below 0.003 is
                // forced to 0, so a near-empty club reports 0 percent instead of dividing by a
                // tiny value.
                double totalUnits = totalStartUnits;
                double memEnd = totalEndUnits;
                if (memEnd < 0.003)
                    memEnd = 0d;

                double totalPlusAnnounced = totalStartUnitsPlusAnnounced;
                double memEndPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (memEndPlusAnnounced < 0.003)
                    memEndPlusAnnounced = 0d;
                //In Schedule K-1 (Form 1065), Partner's Share of Income, Credits,
                //deductions, etc. (See page 15 of the 2006 IRS instructions.)
                // You must provide each partner with the proper information
                //to prepare their income tax return. Show each partners share as a
                //percentage on Form 1065 Line 16 and Schedule
                //K-1 (Form 1065) Line G (% Share Column).
                //The percentage is based on Units of Partnership, which is the
                //big square of Units. Identical partners (people)
                //get identical fractions.
                double startPct = 0 != totalUnits ? 100.0 * member.StartUnits / totalUnits : 0;
                // Each percentage is the member's units over the club total, times 100, with 0
                // when the total is 0. For example, 25 units of 200 gives 12.5, shown as "12.50".
                double endPct = 0 != memEnd ? 100.0 * member.EndUnits / memEnd : 0;
                double startPctPlusAnnounced = 0 != totalPlusAnnounced ? 100.0 * member.StartUnitsPlusAnnounced / totalPlusAnnounced : 0;
                double endPctPlusAnnounced = 0 != memEndPlusAnnounced ? 100.0 * member.EndUnitsPlusAnnounced / memEndPlusAnnounced : 0;
                double memberAllocation;

                //get the start date for each member
                cmd = club.DB.Cmd(" SELECT min(cul_date) AS StartDate " +
                                " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                                " WHERE (cul_member =  @member) AND " +
                                "       (cul_club   =  @club) ");
                club.DB.Param(cmd, "@member", memId);
                club.DB.Param(cmd, "@club", this.club.ID);

                // Reads the member's earliest unit-ledger date. If the member has no ledger rows,
                // MIN returns NULL and start_date is left unset.
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read() && !reader.IsDBNull(reader.GetOrdinal("StartDate")))
                    {
                        K1.start_date = (DateTime)reader["StartDate"];
                    }
                }

                // Only status "1" gives "RI". Every other status, and a member missing from
                // residents, gives "NR". Lookup uses the int member id as the key.
                if (residents.ContainsKey(memId))
                {
                    string ResidentStatus = residents[memId].ToString();
                    //1 = resident, 2 = qualified non-resident, 3 = non-resident (non-qualified)
                    switch (ResidentStatus)
                    {
                        case "1":
                            K1.res_status = "RI";
                            break;
                        case "2":
                            K1.res_status = "NR";
                            break;
                        case "3":
                            K1.res_status = "NR";
                            break;
                        default:
                            K1.res_status = "NR";
                            break;
                    }
                }
                else
                {
                    K1.res_status = "NR";
                }

                //made liquidation if end percentage is NIL
                K1.c1 = (Math.Round(endPct, 2) == 0 && Math.Round(endPctPlusAnnounced, 2) == 0);
                K1.c2 = Hedge;
                K1.c3 = Amended;

                K1.name = member.FirstName + " " + member.LastName;

                K1.ssn = member.SSN;
                // The ssnmembers value is used only when the member record's SSN is an empty
                // string.
                if (K1.ssn == "" && ssnmembers.ContainsKey(memId))
                    K1.ssn = (string)ssnmembers[memId];
                K1.address = member.Street1 + " " + member.Street2;
                K1.state = member.State;
                K1.city = member.City;
                K1.zip = member.Zip;

                K1.club_ein = i1065.club_ein;
                K1.club_name = i1065.club_name;
                K1.club_address = i1065.club_address;
                K1.club_city = i1065.club_city;
                K1.club_state = i1065.club_state;
                K1.club_zip = i1065.club_zip;

                // The d1 and d2 pairs both show the plain start and end percentages. The d3 pair
                // uses the unit totals that include announced units.
                K1.d1_1 = startPct.ToString("0.00");
                K1.d1_2 = endPct.ToString("0.00");
                K1.d2_1 = startPct.ToString("0.00");
                K1.d2_2 = endPct.ToString("0.00");
                K1.d3_1 = startPctPlusAnnounced.ToString("0.00");
                K1.d3_2 = endPctPlusAnnounced.ToString("0.00");

                //Proportionately allocate income or loss.
                double taxInterestDeduction = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
                // Each call returns this member's share of one distribution category, the
                // per-member counterpart of the club totals read at the top.
                double qualDivDeduction = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND)
                                 + GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
                double QuaDivDeduction = GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);
                double stcgDeduction = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
                double stcgPost55Deduction = GetMemberAllocation(memId, TAccount.DIST_US_STCG_POST_55);
                double ltcgDeduction = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
                double ltcgPost55Deduction = GetMemberAllocation(memId, TAccount.DIST_US_LTCG_POST_55);
                double ltt5cgDeduction = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
                double incomeDeduction = GetMemberAllocation(memId, TAccount.DIST_INCOME);
                double charityDeduction = GetMemberAllocation(memId, TAccount.DIST_CHARITY);
                double expenseDeduction = GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
                double nonNJRFeeDeduction = GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
                double taxFreeDeduction = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
                double taxExpenseNodeduction = GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);

                // Includes interest, both dividend kinds in qualDivDeduction, the three gain
                // categories, income and tax-free interest. It leaves out QDIVIDEND, charity and
                // expense allocations.
                double memberTotal = taxInterestDeduction + qualDivDeduction + stcgDeduction + ltcgDeduction + ltt5cgDeduction + incomeDeduction + taxFreeDeduction;

                // Each ratio starts at the member's end percentage as a fraction. When the
                // category total is nonzero, it is replaced by the member's actual share of that
                // total: xs for gains, ys for interest and dividends, and zs for tax-free
                // interest.
                double xs = endPct / 100.0;
                double ys = xs;
                double zs = xs;
                double us = xs;
                if ((stcg + ltcg + ltt5cg) != 0)
                    xs = (stcgDeduction + ltcgDeduction + ltt5cgDeduction) / (stcg + ltcg + ltt5cg); //Line 21 req Line 12 by percent.
                if ((lineA + lineB) != 0)
                    ys = (taxInterestDeduction + qualDivDeduction) / (lineA + lineB); //Line 21 req Line 12 by percent.
                if (lineE != 0)
                    zs = taxFreeDeduction / lineE; //Line 21 req Line 12 by percent.



                // An unset line13b or line15g fails to parse and counts as 0.
                double line195 = 0;
                double.TryParse(i1065.line13b, out line195);
                double line201 = 0;
                double.TryParse(i1065.line15g, out line201);

                // Worked example: memberTotal 100, line13b 30 with xs 0.25, inus 10 with ys 0.2,
                // inj 5 with zs 0.5, and line15g 0 gives 100 + 7.5 - 2 - 2.5 - 0 = 103.
                memberAllocation = memberTotal + (line195 * xs) - inus * ys - inj * zs - line201 * xs;

                K1.line1 = memberAllocation.ToString("0.00");
                K1.line1b = "";


                // line4 always repeats line1.
                K1.line4 = K1.line1;
                K1.line4b = "";

                // A member with no units before the vote gets 0, and so gets no part of the
                // post-vote gain on line6.
                decimal memberShares = unitTransactionsMember.ContainsKey(memId) ? ((decimal)unitTransactionsMember[memId]) : 0;
                decimal sharesTot = 0;
                foreach (int memid in unitTransactionsMember.Keys)
                {
                    sharesTot += (decimal)unitTransactionsMember[memid];
                }
                // Adds totus to this member's pre-vote unit share of schL_line8c. For example, dgv
                // 400 gives 8c -400, and 10 of 40 units adds -100. sharesTot is the same for every
                // member.
                K1.line6 = (totus + (sharesTot == 0 ? 0 : (decimal)i1065.schL_line8c * memberShares / (sharesTot))).ToString("0.00");

                K1.memId = memId;
                K1s.Add(K1);
            }




            // The club value is units times unit value on the day before EndDate. exempt needs
            // both a total below 278900 and an average per K-1 below 39100. With no K-1s, the
            // division gives infinity or NaN, so exempt is false.
            double tval = AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1)) * AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);
            bool exempt = (tval < 278900 && (tval / K1s.Count) < 39100);

            // puling the ein
            string pein = EIN;
            // Separators are stripped first. A nine-character result is shown in three groups of
            // three followed by " / 000".
            pein = pein.Replace("-", "");
            pein = pein.Replace("/", "");
            pein = pein.Replace(".", "");

            string pein2 = pein;
            if (pein.Length == 9)
                pein = pein.Substring(0, 3) + " - " + pein.Substring(3, 3) + " - " + pein.Substring(6, 3);
            pein = pein + " / 000";

            // pein2 is forced to exactly nine characters by cutting or right-padding with zeros.
            // For example, "12-34567" becomes "1234567" and then "123456700".
            if (pein2.Length > 9)
                pein2 = pein2.Substring(0, 9);
            if (pein2.Length < 9)
            {
                int pein2Length = pein2.Length;
                for (int i = 0; i < 9 - pein2Length; i++)
                {
                    pein2 = pein2 + "0";
                }
            }

            // At most the first four characters of the club name go into the scan band.
            string clname = i1065.club_name;
            if (clname.Length > 4)
                clname = clname.Substring(0, 4);

            i1065.p100_amended = Amended;

            i1065.p100_vendor_id = "1248";
            // An exempt club reports zero in all three counts, so its fee below is zero.
            i1065.p100_num_res = !exempt ? i1065.num_res : 0;
            i1065.p100_num_with = !exempt ? i1065.num_with : 0;
            i1065.p100_num_without = !exempt ? i1065.num_without : 0;
            //I have no idea what this is.  I bet it is the number of the 
            //Members that are flagged as 'C corporation'.  There does not seem to be
            //any input form anywhere for this.
            i1065.p100_corporate_factor = 0;
            // Each counted member adds 150. p100_corporate_factor is 0, so the third amount is
            // always 0.
            i1065.p100_money_res = 150 * i1065.p100_num_res;
            i1065.p100_money_with = 150 * i1065.p100_num_with;
            i1065.p100_money_without = 150 * i1065.p100_num_without * i1065.p100_corporate_factor;

            i1065.p100_total_fee = i1065.p100_money_res + i1065.p100_money_with + i1065.p100_money_without;

            // puling the ein

            i1065.p100_ein = EIN;
            i1065.p100_club_name = i1065.club_name;
            i1065.p100_club_address = i1065.club_address;
            i1065.p100_club_city = i1065.club_city;
            i1065.p100_club_state = i1065.club_state;
            i1065.p100_club_zip = i1065.club_zip;



            i1065.p100_line1 = i1065.p100_total_fee;
            // A non-final return adds half of line1 again; a final return adds nothing.
            i1065.p100_line2 = Final ? 0 : (i1065.p100_line1 / 2);
            i1065.p100_line3 = 0;
            i1065.p100_line4 = 0;
            i1065.p100_line5 = i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 + i1065.p100_line4;
            i1065.p100_line6 = 0;

            double payment = 0;
            double.TryParse(Payment, out payment);

            i1065.p100_line7 = payment;
            // The balance goes to line8 when positive, or as a positive amount to line9 and refund
            // when negative. For example, a 450 fee, non-final, gives line5 675; a payment of 700
            // makes line8 0 and line9 and refund 25.
            double line8 = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7;
            i1065.p100_line8 = line8 > 0 ? line8 : 0;
            i1065.p100_line9 = line8 < 0 ? -line8 : 0;
            i1065.p100_refund = line8 < 0 ? -line8 : 0;


            // The balance is rounded to whole units before the times-100 scaling, so the last two
            // digits are always zero. Math.Round rounds halves to even. For example, 123.45
            // becomes 12300, which is padded to "0000012300".
            double emoney = Math.Round(i1065.p100_line8) * 100;
            string emoneyLine = emoney.ToString("0");
            int emoneyLineLength = emoneyLine.Length;
            if (emoneyLine.Length < 10)
            {
                for (int i = 0; i < (10 - emoneyLineLength); i++)
                {
                    emoneyLine = "0" + emoneyLine;
                }
            }



            // Built from fixed digits, the nine-character pein2, three zeros, up to four name
            // characters, more fixed digits and the padded amount. The check digit is inserted
            // later at position 17.
            i1065.p100_scanband_line = "02352" + pein2 + "000" + clname + "061205" + emoneyLine;

            // now we will calculate the last digit for our scanline.
            int result_number = 0;
            // The weights repeat 1, 3, 7 and are applied to characters in order from the first
            // position.
            int[] numberconst = { 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3 };

            // Upper-casing lets lower-case name letters hit the letter cases below.
            i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();
            int j = 0;
            foreach (char chr in i1065.p100_scanband_line)
            {
                int m = 0;
                if (chr >= '0' && chr <= '9')
                {
                    m = int.Parse(chr.ToString());
                }
                else
                {
                    switch (chr)
                    {
                        case 'A':
                            m = 1;
                            break;
                        case 'B':
                            m = 2;
                            break;
                        case 'C':
                            m = 3;
                            break;
                        case 'D':
                            m = 4;
                            break;
                        case 'E':
                            m = 5;
                            break;
                        case 'F':
                            m = 6;
                            break;
                        case 'G':
                            m = 7;
                            break;
                        case 'H':
                            m = 8;
                            break;
                        case 'I':
                            m = 9;
                            break;
                        case 'J':
                            m = 1;
                            break;
                        case 'K':
                            m = 2;
                            break;
                        case 'L':
                            m = 3;
                            break;
                        case 'M':
                            m = 4;
                            break;
                        case 'N':
                            m = 5;
                            break;
                        case 'O':
                            m = 6;
                            break;
                        case 'P':
                            m = 7;
                            break;
                        case 'Q':
                            m = 8;
                            break;
                        case 'R':
                            m = 9;
                            break;
                        case 'S':
                            m = 2;
                            break;
                        case 'T':
                            m = 3;
                            break;
                        case 'U':
                            m = 4;
                            break;
                        case 'V':
                            m = 5;
                            break;
                        case 'W':
                            m = 6;
                            break;
                        case 'X':
                            m = 7;
                            break;
                        case 'Y':
                            m = 8;
                            break;
                        case 'Z':
                            m = 9;
                            break;
                        default:
                            m = 0;
                            break;
                    }
                }
                result_number += m * numberconst[j];
                j++;
            }

            // Takes the weighted sum modulo 10 through floor arithmetic. For example, a sum of 123
            // gives remainder 3 and check digit (10 - 3) % 10 = 7.
            int checknumber = (int)Math.Round(((((double)result_number) / 10) - Math.Floor(((double)result_number) / 10)) * 10, 0);
            // A remainder of 0 gives a check digit of 0; the check digit goes
            // after the first 17 characters.
            i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0, 17) + ((10 - checknumber) % 10).ToString() + i1065.p100_scanband_line.Substring(17, i1065.p100_scanband_line.Length - 17);


        }
    }
}
