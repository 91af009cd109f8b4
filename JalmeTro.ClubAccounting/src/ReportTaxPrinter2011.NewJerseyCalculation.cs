/*
 * Builds the New Jersey partnership return and one member schedule per member from the club's
 * distribution totals, user-entered text amounts, and the unit and security ledgers.
 * CalculateReportNJ first turns distribution totals into form lines. For a final return whose
 * disband vote and final withdrawal fall in StartDate's year, it queries post-vote sales and
 * per-date unit holdings to fill the Schedule L lines. It then loops over Members to allocate
 * income by unit percentages and distribution shares, and finishes with the fee section and a scan
 * band line ending in a check digit. Besides its parameters it reads instance state such as
 * Members, StartDate, EndDate, club and the unit totals.
 */
using System;
using System.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
        /// <summary>
        /// Text inputs such as interest, gain, payment and dates are parsed with TryParse, so empty
        /// or bad text counts as 0 or as the fallback date. residents maps member ID to a code "1",
        /// "2" or another value, and ssnmembers supplies SSNs for members whose own SSN is empty.
        /// </summary>
        public void CalculateReportNJ(string ClubName, string EIN, string Street, string City, string State,
            string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial,
            bool Hedge, string InterestUS, string InterestNJ, string Gain, string Payment,
            string DisbandVote, string FinalWithdrawal, string GainAfterVote,
            Hashtable ssnmembers, Hashtable residents,
            out C1065NJ i1065, out ArrayList K1s)
        {
            // One command variable is reused for every query below, and each use assigns a newly
            // built command.
            IDbCommand dbcmd = null;
            // Maps each post-vote sale date to that day's summed gain. It stays empty unless the
            // Schedule L branch runs, and it drives the per-member operating income split further
            // down.
            SortedList LedgerDates = new SortedList();

            // For a non-final return the disband and withdrawal inputs are blanked, so the parses
            // below fall back to the default date and a zero post-vote gain.
            if (!Final)
            {
                GainAfterVote = FinalWithdrawal = DisbandVote = "";
            }

            // Fill in club info.
            C1065 i1 = new C1065();
            CSchedD i2 = new CSchedD();
            Load(i1, i2);

            // Each value is the club-wide total of one distribution account; interest, dividends
            // (ordinary plus money market) and the US gain totals feed both the NJ lines and the
            // member share ratios.
            double line5a = GetDistributionTotal(TAccount.DIST_INTEREST);
            double line6a = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double line7a = GetDistributionTotal(TAccount.DIST_QDIVIDEND);

            double line8c = GetDistributionTotal(TAccount.DIST_US_STCG);
            double line8a = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double line8b = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double line8e = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double line8j = GetDistributionTotal(TAccount.DIST_US_5YCG);

            double line11f = GetDistributionTotal(TAccount.DIST_CHARITY);

            double line10 = GetDistributionTotal(TAccount.DIST_INCOME);
            double line12 = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double line13c = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double line20 = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);

            double lineover20 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            double totalDistributed3 = totalDistributed - lineover20 - line20;


            // Calculate day after final withdrawal and sale of securites date.
            DateTime DisbandDate = new DateTime(2012, 1, 1);
            DateTime FinalWithdrawalDate = new DateTime(2012, 1, 1);
            double gainPostVoteDouble = 0;
            // A failed TryParse leaves DateTime.MinValue (year 1), so the year check swaps in the
            // fallback date instead of carrying year 1 forward.
            DateTime.TryParse(DisbandVote, out DisbandDate);
            if (DisbandDate.Year < 1800)
            {
                DisbandDate = new DateTime(2012, 1, 1);
            }
            DateTime.TryParse(FinalWithdrawal, out FinalWithdrawalDate);
            if (FinalWithdrawalDate.Year < 1800)
            {
                FinalWithdrawalDate = new DateTime(2012, 1, 1);
            }
            // Empty or non-numeric text leaves gainPostVoteDouble at 0.
            double.TryParse(GainAfterVote, out gainPostVoteDouble);

            // Generate Form NJ-1065 for NJ.
            i1065 = new C1065NJ();
            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            i1065.club_ein = EIN;
            i1065.club_start_date = ClubStartDate.ToShortDateString();
            // Counts members by residence code: "1" goes to num_res, "2" to num_with, and any
            // other value to num_without. These counts later set the fee.
            foreach (string val in residents.Values)
            {
                if (val == "1")
                    i1065.num_res++;
                else if (val == "2")
                    i1065.num_with++;
                else
                    i1065.num_without++;
            }

            // Partnership type.
            i1065.c1 = Initial;
            i1065.c2 = Final;
            i1065.c3 = Amended;
            // c4 needs more than ten members while online needs more than nine, so a club of
            // exactly ten members sets online but not c4.
            i1065.c4 = Members.Keys.Count > 10;
            i1065.c5 = Hedge;
            i1065.c6 = true; // Partnership elected to be domesticated as a resident.
            i1065.c7 = PartnershipType == 1; // Limited.
            i1065.c8 = PartnershipType == 2; // General.
            i1065.c9 = PartnershipType == 3; // LLP.
            i1065.c10 = PartnershipType == 4; // Other.
            i1065.online = Members.Keys.Count > 9;

            i1065.line5 = line5a.ToString("0.00");
            i1065.line6 = line6a.ToString("0.00");
            i1065.line8 = (line8a + line8c + line8j).ToString("0.00");

            // J line 3: If SUI, do special NJ Schedule L tax computations, otherwise show amount.
            if (Final && DisbandDate.Year > 1800)
            {
                // schL_c1 and schL_c2 mark that the disband vote and the final withdrawal fall in
                // StartDate's calendar year; the Schedule L amounts are computed only when both
                // hold.
                i1065.schL_c1 = DisbandDate.Year == StartDate.Year;
                i1065.schL_c2 = FinalWithdrawalDate.Year == StartDate.Year;
                if (i1065.schL_c1)
                {
                    i1065.schL_c1_date_1 = DisbandDate.Month.ToString();
                    i1065.schL_c1_date_2 = DisbandDate.Day.ToString();
                    i1065.schL_c1_date_3 = DisbandDate.Year.ToString();
                }
                if (i1065.schL_c2)
                {
                    i1065.schL_c2_date_1 = FinalWithdrawalDate.Month.ToString();
                    i1065.schL_c2_date_2 = FinalWithdrawalDate.Day.ToString();
                    i1065.schL_c2_date_3 = FinalWithdrawalDate.Year.ToString();
                }
                if (i1065.schL_c1 == true && i1065.schL_c2 == true)
                {
                    i1065.schL_line5a = line5a;
                    i1065.schL_line6a = line6a;
                    i1065.schL_line8a = line8a + line8c + line8j;
                    i1065.schL_line8b = 0;

                    // Selects each security ledger row dated from the disband vote up to EndDate
                    // that belongs to a sell transaction or has csl_type 1, joined to its security
                    // and tax lot. gain is cost basis plus sale basis as stored, while the cost
                    // basis and shares columns come back negated.
                    dbcmd = club.DB.Cmd(@"select cse_symbol,
                            cse_name,
                            ctl_tax_date,
                            csl_date as TransationDate,
                            -csl_cost_basis as csl_cost_basis,
					        csl_sale_basis,
                            -csl_shares as csl_shares,
					        csl_cost_basis+csl_sale_basis as gain
                        FROM (" + club.DB.Prefix + @"ICA_SECURITY AS S INNER JOIN (" + club.DB.Prefix + @"ICA_TRANSACTION AS T INNER JOIN " + club.DB.Prefix + @"ICA_SECURITY_LEDGER AS SL ON
	                        (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON
	                        (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN " + club.DB.Prefix + @"ICA_TAX_LOT_DATE AS TL ON
	                        (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)
                        where csl_club =       @club and
                        		csl_date >=      @start_date and 
        		                csl_date <       @end_date   and
        		                (ctx_type = " + TAccount.SELL_SECURITY + @" or csl_type=1)
                        order by csl_date, csl_security, csl_tax_lot");
                    club.DB.Param(dbcmd, "@club", club.ID);
                    club.DB.Param(dbcmd, "@start_date", DisbandDate);
                    club.DB.Param(dbcmd, "@end_date", EndDate);
                    using (IDataReader rdr = dbcmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            decimal gain = ((decimal)rdr["gain"]);
                            DateTime transdate = (DateTime)rdr["TransationDate"];
                            // Seeding with a decimal zero keeps the unboxing cast on the next line
                            // valid on the first row for each date.
                            if (!LedgerDates.ContainsKey(transdate))
                            {
                                LedgerDates[transdate] = new decimal(0);
                            }

                            LedgerDates[transdate] = (decimal)LedgerDates[transdate] + gain;
                            i1065.schL_line8b += (double)gain;
                        }
                    }

                    i1065.schL_line8c = -gainPostVoteDouble;
                    i1065.schL_line8d = i1065.schL_line8b + i1065.schL_line8c;
                    i1065.schL_line8f = i1065.schL_line8a - i1065.schL_line8b;
                    i1065.line8 = i1065.schL_line8f.ToString("0.00");

                    i1065.schL_line10f = i1065.schL_line10a = line10;
                    i1065.schL_line11f = i1065.schL_line11a = line20;
                    i1065.schL_line12d = i1065.schL_line8d;
                }
            }

            i1065.line10 = line10.ToString("0.00");
            i1065.line11 = line20.ToString("0.00");

            i1065.line12 = (line5a + line6a + line8a + line8c + line8j + line10 + line20 - i1065.schL_line8b).ToString("0.00");

            double line13b = 0;
            double.TryParse(Gain, out line13b);

            // J line 11: Interest US, NJ (not tax-free), and other Municipal state/local interest (not tax-free).
            double interestUS = 0;
            double.TryParse(InterestUS, out interestUS);
            double interestNJ = 0;
            double.TryParse(InterestNJ, out interestNJ);

            i1065.interest_us = interestUS.ToString("0.00");
            i1065.interest_nj = interestNJ.ToString("0.00");

            if (line13b < 0)
            {
                i1065.line13b = ((-line13b)).ToString("0.00");
            }
            i1065.line13c = i1065.line13b;

            i1065.line14 = (line5a + line6a + line8a + line8c + line8j + line10 + line20
                - i1065.schL_line8b
                + (line13b < 0 ? -line13b : 0)).ToString("0.00");

            double line17 = 0;
            // line17 is parsed back from the formatted line14 text, so the subtraction below uses
            // the cent-rounded figure.
            double.TryParse(i1065.line14, out line17);

            if (line13b > 0)
            {
                i1065.line15g = line13b.ToString("0.00");
            }
            i1065.line15h = (interestUS + interestNJ + (line13b > 0 ? line13b : 0)).ToString("0.00");

            double line16 = 0;
            double.TryParse(i1065.line15h, out line16);

            i1065.line16 = (line17 - line16).ToString("0.00");

            i1065.line16b = "0.00";
            i1065.line19 = i1065.line16;
            i1065.line19b = "0.00";
            i1065.line21 = i1065.line16;
            i1065.line21b = "0.00";
            double line21 = 0;
            double.TryParse(i1065.line21, out line21);

            // Get member units for allocation.
            Hashtable oStartUnits = new Hashtable();
            Hashtable UnitTransactions = new Hashtable();

            if (Final && DisbandDate.Year > 1800)
            {
                // Reads every unit ledger row of the club, whatever its date, because the
                // allocation loop needs holdings as of each sale date.
                dbcmd = club.DB.Cmd(@"select cul_member,                                   
                                    cul_units as units,                           
                                    cul_date                                 
                                from " + club.DB.Prefix + @"ICA_UNIT_LEDGER    
                                where cul_club =       @club            ");
                club.DB.Param(dbcmd, "@club", club.ID);
                using (IDataReader rdr = dbcmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // A null units value counts as zero.
                        decimal units = rdr.IsDBNull(rdr.GetOrdinal("units")) ? new decimal(0) : (decimal)rdr["units"];
                        int memberID = (int)rdr["cul_member"];
                        DateTime ledgerDate = (DateTime)rdr["cul_date"];

                        // The key joins the short date text and the member ID with an underscore,
                        // and rows for one member on one date are summed into one entry. The
                        // allocation loop splits the key and re-parses the date with
                        // DateTime.Parse, so the key text must parse back to the same date.
                        string key = ledgerDate.ToShortDateString() + "_" + memberID;
                        if (!UnitTransactions.ContainsKey(key))
                        {
                            UnitTransactions[key] = new decimal(0);
                        }

                        UnitTransactions[key] = (decimal)UnitTransactions[key] + units;
                    }
                }

                dbcmd = club.DB.Cmd(@"select cul_member,                                   
                                sum(cul_units) as units                     
                            from " + club.DB.Prefix + @"ICA_UNIT_LEDGER    
                            where cul_club =       @club  and                  
                                    cul_date <      @start_date             
                            group by cul_member                    ");
                club.DB.Param(dbcmd, "@club", club.ID);
                club.DB.Param(dbcmd, "@start_date", DisbandDate);
                using (IDataReader rdr = dbcmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        decimal units = rdr.IsDBNull(rdr.GetOrdinal("units")) ? new decimal(0) : (decimal)rdr["units"];
                        int memberID = (int)rdr["cul_member"];


                        oStartUnits[memberID] = units;
                    }
                }
            }

            K1s = new ArrayList();

            // Generate one K-1 per member.
            i1065.schL_c3 = Final;
            // Members whose start and end units are both under 0.0001 are skipped and get no K-1.
            foreach (int memID in Members.Keys)
            {
                DistMember m = (DistMember)Members[memID];
                if (Math.Abs(m.StartUnits) < 0.0001 && Math.Abs(m.EndUnits) < 0.0001)
                {
                    continue;
                }

                CK1_NJ k1 = new CK1_NJ();

                decimal operatingIncome = new decimal(0);
                // For each sale date, the member's share is the member's units dated on or before
                // that date over all members' units on or before it, and the day's gain is split
                // by that ratio. Example: a 1,000 gain day with the member at 30 of 120 units
                // gives 250. A day with a zero denominator adds nothing.
                foreach (DateTime ldate in LedgerDates.Keys)
                {
                    decimal numer = new decimal(0);
                    decimal denom = new decimal(0);

                    foreach (string lkey in UnitTransactions.Keys)
                    {
                        string[] parts = lkey.Split('_');
                        // Keys that split into fewer than two parts are ignored.
                        if (parts.Length < 2)
                        {
                            continue;
                        }
                        DateTime dateofchange = DateTime.Parse(parts[0]);
                        int memberkey = int.Parse(parts[1]);
                        if (dateofchange > ldate)
                        {
                            continue;
                        }
                        if (memID == memberkey)
                        {
                            numer += (decimal)UnitTransactions[lkey];
                        }
                        denom += (decimal)UnitTransactions[lkey];
                    }

                    if (denom != 0)
                    {
                        decimal portion = (decimal)LedgerDates[ldate] * numer / denom;
                        operatingIncome += portion;
                    }
                }

                // These are the club-wide start and end unit totals, plain and with announced
                // units. An end total below 0.003 is treated as zero, which makes every end
                // percentage 0 instead of a division by a near-zero total.
                double grandTotStartPercentage = this.totalStartUnits;
                double grandTotEndPercentage = this.totalEndUnits;
                if (grandTotEndPercentage < .003)
                    grandTotEndPercentage = 0;

                double grandTotStartPercentagePlusAnnounced = this.totalStartUnitsPlusAnnounced;
                double grandTotEndPercentagePlusAnnounced = this.totalEndUnitsPlusAnnounced;
                if (grandTotEndPercentagePlusAnnounced < .003)
                    grandTotEndPercentagePlusAnnounced = 0;

                // Percentages are per hundred: a member with 25 of 200 units gets 12.50, and a
                // zero total gives 0.
                double startPercentage = grandTotStartPercentage != 0 ? 100 * m.StartUnits / grandTotStartPercentage : 0;
                double endPercentage = grandTotEndPercentage != 0 ? 100 * m.EndUnits / grandTotEndPercentage : 0;
                double startPercentagePlusAnnounced = grandTotStartPercentagePlusAnnounced != 0 ? 100 * m.StartUnitsPlusAnnounced / grandTotStartPercentagePlusAnnounced : 0;
                double endPercentagePlusAnnounced = grandTotEndPercentagePlusAnnounced != 0 ? 100 * m.EndUnitsPlusAnnounced / grandTotEndPercentagePlusAnnounced : 0;

                // The member's start date is the earliest unit ledger date for that member in this
                // club. With no rows, min returns NULL and k1.start_date is not assigned.
                dbcmd = club.DB.Cmd(" SELECT min(cul_date) AS StartDate  FROM  "
                    + club.DB.Prefix + "ICA_UNIT_LEDGER  WHERE (cul_member =  @member) AND        (cul_club   =  @club) ");
                club.DB.Param(dbcmd, "@member", memID);
                club.DB.Param(dbcmd, "@club", club.ID);
                using (IDataReader rdr = dbcmd.ExecuteReader())
                {
                    if (rdr.Read() && !rdr.IsDBNull(rdr.GetOrdinal("StartDate")))
                    {
                        k1.start_date = (DateTime)rdr["StartDate"];
                    }
                }

                // Only residence code "1" yields RI. Codes "2" and "3", any other code, and
                // members missing from residents all get NR.
                if (residents.ContainsKey(memID))
                {
                    string restype = residents[memID].ToString();
                    switch (restype)
                    {
                        case "1":
                            k1.res_status = "RI";
                            break;

                        case "2":
                            k1.res_status = "NR";
                            break;

                        case "3":
                            k1.res_status = "NR";
                            break;

                        default:
                            k1.res_status = "NR";
                            break;
                    }
                }
                else
                {
                    k1.res_status = "NR";
                }

                // c1 is set when both end percentages round to 0.00, meaning the member holds no
                // units at year end.
                k1.c1 = Math.Round(endPercentage, 2) == 0 && Math.Round(endPercentagePlusAnnounced, 2) == 0;
                k1.c2 = Hedge;
                k1.c3 = Amended;

                k1.name = m.FirstName + " " + m.LastName;
                k1.ssn = m.SSN;
                // The ssnmembers entry is used only when the member's own SSN is the empty string.
                if (k1.ssn == "" && ssnmembers.ContainsKey(memID))
                {
                    k1.ssn = (string)ssnmembers[memID];
                }

                k1.address = m.Street1 + " " + m.Street2;
                k1.state = m.State;
                k1.city = m.City;
                k1.zip = m.Zip;

                k1.club_ein = i1065.club_ein;
                k1.club_name = i1065.club_name;
                k1.club_address = i1065.club_address;
                k1.club_city = i1065.club_city;
                k1.club_state = i1065.club_state;
                k1.club_zip = i1065.club_zip;

                // Rows d1 and d2 both show the plain start and end percentages, and d3 shows the
                // ones that include announced units.
                k1.d1_1 = startPercentage.ToString("0.00");
                k1.d1_2 = endPercentage.ToString("0.00");
                k1.d2_1 = startPercentage.ToString("0.00");
                k1.d2_2 = endPercentage.ToString("0.00");
                k1.d3_1 = startPercentagePlusAnnounced.ToString("0.00");
                k1.d3_2 = endPercentagePlusAnnounced.ToString("0.00");

                // Each value is this member's allocation from one distribution account. total adds
                // interest, dividends, STCG, LTCG, 5YCG, other income and tax-free interest.
                double grandTotDIST_INTEREST = GetMemberAllocation(memID, TAccount.DIST_INTEREST);
                double grandTotDIST_DIVIDEND = GetMemberAllocation(memID, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memID, TAccount.DIST_MMDIVIDEND);
                double grandTotDIST_QDIVIDEND = GetMemberAllocation(memID, TAccount.DIST_QDIVIDEND);
                double grandTotDIST_US_STCG = GetMemberAllocation(memID, TAccount.DIST_US_STCG);
                double grandTotDIST_US_STCG_POST_55 = GetMemberAllocation(memID, TAccount.DIST_US_STCG_POST_55);
                double grandTotDIST_US_LTCG = GetMemberAllocation(memID, TAccount.DIST_US_LTCG);
                double grandTotDIST_US_LTCG_POST_55 = GetMemberAllocation(memID, TAccount.DIST_US_LTCG_POST_55);
                double grandTotDIST_US_5YCG = GetMemberAllocation(memID, TAccount.DIST_US_5YCG);
                double grandTotDIST_INCOME = GetMemberAllocation(memID, TAccount.DIST_INCOME);
                double grandTotDIST_CHARITY = GetMemberAllocation(memID, TAccount.DIST_CHARITY);
                double grandTotDIST_EXPENSE = GetMemberAllocation(memID, TAccount.DIST_EXPENSE);
                double grandTotDIST_FOREIGN_TAX = GetMemberAllocation(memID, TAccount.DIST_FOREIGN_TAX);
                double grandTotDIST_TAX_FREE_INTEREST = GetMemberAllocation(memID, TAccount.DIST_TAX_FREE_INTEREST);
                double grandTotDIST_EXPENSE_NODEDUCT = GetMemberAllocation(memID, TAccount.DIST_EXPENSE_NODEDUCT);
                double total = (
                    +grandTotDIST_INTEREST
                    + grandTotDIST_DIVIDEND
                    + grandTotDIST_US_STCG
                    + grandTotDIST_US_LTCG
                    + grandTotDIST_US_5YCG
                    + grandTotDIST_INCOME
                    + grandTotDIST_TAX_FREE_INTEREST);

                // Each ratio starts as the member's end percentage as a fraction and is replaced
                // by the member's actual share of the matching club total when that total is
                // non-zero. Example: member interest plus dividends of 30 against a club total of
                // 120 gives intPct 0.25.
                double percentOfUnits = endPercentage / 100;

                double intPct = percentOfUnits;
                double taxFreePct = percentOfUnits;
                double gainPct = percentOfUnits;

                if (line5a + line6a != 0)
                {
                    intPct = (grandTotDIST_INTEREST + grandTotDIST_DIVIDEND) / (line5a + line6a);
                }
                if (line8a + line8c + line8j != 0)
                {
                    gainPct = (grandTotDIST_US_STCG + grandTotDIST_US_LTCG + grandTotDIST_US_5YCG) / (line8a + line8c + line8j);
                }
                if (line20 != 0)
                {
                    taxFreePct = grandTotDIST_TAX_FREE_INTEREST / line20;
                }

                double lineOver13b = 0;
                double.TryParse(i1065.line13b, out lineOver13b);

                double lineOver15g = 0;
                double.TryParse(i1065.line15g, out lineOver15g);

                double line1breakout = total + lineOver13b * gainPct - interestUS * intPct - interestNJ * taxFreePct - lineOver15g * gainPct;

                k1.line1 = line1breakout.ToString("0.00");
                k1.line1b = "";

                k1.line4 = k1.line1;
                k1.line4b = "";

                decimal accrueInd = oStartUnits.ContainsKey(memID) ? (decimal)oStartUnits[memID] : new decimal(0);
                decimal accrueTot = new decimal(0);
                foreach (int memkey in oStartUnits.Keys)
                {
                    accrueTot += (decimal)oStartUnits[memkey];
                }

                k1.line6 = (operatingIncome + (accrueTot != new decimal(0) ? (decimal)i1065.schL_line8c * accrueInd / accrueTot : new decimal(0))).ToString("0.00");

                k1.memId = memID;
                K1s.Add(k1);
            }

            // Club value is units times unit value on the day before EndDate. exceedsAssetsLimit
            // is true when that value is under 278900 and the value per issued K-1 is under 39100,
            // and in that case the fee counts below are zeroed.
            double unitValue = AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1)) * AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);
            bool exceedsAssetsLimit = unitValue < 278900 && unitValue / K1s.Count < 39100;

            // Electronic file format. EIN must hyphenated with no check digit, 9-digit number padded with trailing zeroes
            string fedEIN = EIN;
            // Hyphens, slashes and dots are stripped. The plain digits are then cut or
            // right-padded with zeros to nine characters for the scan band, so "12-3456" becomes
            // "123456000".
            fedEIN = fedEIN.Replace("-", "");
            fedEIN = fedEIN.Replace("/", "");
            fedEIN = fedEIN.Replace(".", "");
            string fedEINnohyphen = fedEIN;

            if (fedEIN.Length == 9)
            {
                fedEIN = fedEIN.Substring(0, 3) + " - " + fedEIN.Substring(3, 3) + " - " + fedEIN.Substring(6, 3);
            }
            fedEIN += " / 000";

            if (fedEINnohyphen.Length > 9)
            {
                fedEINnohyphen = fedEINnohyphen.Substring(0, 9);
            }
            if (fedEINnohyphen.Length < 9)
            {
                int sz = fedEINnohyphen.Length;
                for (int c = 0; c < 9 - sz; c++)
                {
                    fedEINnohyphen += "0";
                }
            }

            string clubName = i1065.club_name;
            // Only the first four characters of the club name go into the scan band, and shorter
            // names are used whole.
            if (clubName.Length > 4)
            {
                clubName = clubName.Substring(0, 4);
            }

            i1065.p100_amended = Amended;
            i1065.p100_vendor_id = "1248";
            i1065.p100_num_res = exceedsAssetsLimit ? 0 : i1065.num_res;
            i1065.p100_num_with = exceedsAssetsLimit ? 0 : i1065.num_with;
            i1065.p100_num_without = exceedsAssetsLimit ? 0 : i1065.num_without;
            i1065.p100_corporate_factor = 0; // NJ has 0
            // Each counted member is charged 150, but the without count is multiplied by
            // corporate_factor, which is zero, so it adds nothing to the fee.
            i1065.p100_money_res = 150 * i1065.p100_num_res;
            i1065.p100_money_with = 150 * i1065.p100_num_with;
            i1065.p100_money_without = 150 * i1065.p100_num_without * i1065.p100_corporate_factor;
            i1065.p100_total_fee = i1065.p100_money_res + i1065.p100_money_with + i1065.p100_money_without;
            i1065.p100_ein = EIN;
            i1065.p100_club_name = i1065.club_name;
            i1065.p100_club_address = i1065.club_address;
            i1065.p100_club_city = i1065.club_city;
            i1065.p100_club_state = i1065.club_state;
            i1065.p100_club_zip = i1065.club_zip;
            i1065.p100_line1 = i1065.p100_total_fee;
            i1065.p100_line2 = Final ? 0 : (i1065.p100_line1 / 2);
            i1065.p100_line3 = 0;
            i1065.p100_line4 = 0;
            i1065.p100_line5 = i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 + i1065.p100_line4;
            i1065.p100_line6 = 0;
            double lineover7 = 0;
            // Payment text that does not parse counts as 0.
            double.TryParse(Payment, out lineover7);
            i1065.p100_line7 = lineover7;

            double lx = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7;
            i1065.p100_line8 = lx > 0 ? lx : 0;
            i1065.p100_line9 = lx < 0 ? -lx : 0;
            i1065.p100_refund = lx < 0 ? -lx : 0;

            // The amount due is rounded to a whole number, multiplied by 100, and left-padded with
            // zeros to ten digits; e.g. 675.40 becomes "67500", then "0000067500".
            string lstr = (Math.Round(i1065.p100_line8) * 100).ToString("0");
            int stringsize = lstr.Length;
            if (lstr.Length < 10)
            {
                for (int i = 0; i < 10 - stringsize; i++)
                {
                    lstr = "0" + lstr;
                }
            }

            // The first 17 characters are the fixed prefix, the nine-digit EIN and "000", so the
            // check digit lands just before the club-name part. Upper-casing makes club-name
            // letters match the table below.
            i1065.p100_scanband_line = "02352" + fedEINnohyphen + "000" + clubName + "061205" + lstr;
            int calcOut = 0;
            // Weights repeat 1, 3, 7 by position, starting with 1 at the first character.
            int[] multivals = new int[] { 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3 };
            i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();
            int j = 0;
            foreach (char c in i1065.p100_scanband_line)
            {
                int digitValue = 0;
                if (c >= '0' && c <= '9')
                {
                    digitValue = int.Parse(c.ToString());
                }
                else
                {
                    switch (c)
                    {
                        case 'A': digitValue = 1; break;
                        case 'B': digitValue = 2; break;
                        case 'C': digitValue = 3; break;
                        case 'D': digitValue = 4; break;
                        case 'E': digitValue = 5; break;
                        case 'F': digitValue = 6; break;
                        case 'G': digitValue = 7; break;
                        case 'H': digitValue = 8; break;
                        case 'I': digitValue = 9; break;
                        case 'J': digitValue = 1; break;
                        case 'K': digitValue = 2; break;
                        case 'L': digitValue = 3; break;
                        case 'M': digitValue = 4; break;
                        case 'N': digitValue = 5; break;
                        case 'O': digitValue = 6; break;
                        case 'P': digitValue = 7; break;
                        case 'Q': digitValue = 8; break;
                        case 'R': digitValue = 9; break;
                        case 'S': digitValue = 2; break;
                        case 'T': digitValue = 3; break;
                        case 'U': digitValue = 4; break;
                        case 'V': digitValue = 5; break;
                        case 'W': digitValue = 6; break;
                        case 'X': digitValue = 7; break;
                        case 'Y': digitValue = 8; break;
                        case 'Z': digitValue = 9; break;
                        default: digitValue = 0; break;
                    }
                }

                calcOut += digitValue * multivals[j];
                j++;
            }
            // carryvalue is the last digit of the weighted sum. For calcOut = 123, 12.3 - 12 =
            // 0.3, times 10 rounds to 3, giving check digit 7. The rounding absorbs floating error
            // such as 2.9999.
            int carryvalue = (int)Math.Round((((calcOut / 10.0) - (int)Math.Floor(calcOut / 10.0)) * 10), 0);
            // The check digit is ten minus the last digit of the weighted sum (0 when that digit is 0), and it is inserted
            // after the first 17 characters, so everything after that position shifts one place
            // right.
            i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0, 17) + ((10 - carryvalue) % 10) + i1065.p100_scanband_line.Substring(17);
        }
	}
}
