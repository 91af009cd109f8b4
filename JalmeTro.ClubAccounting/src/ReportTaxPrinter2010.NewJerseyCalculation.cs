/*
 * Builds a New Jersey partnership return and one K-1 per member for an investment club, then fills
 * the payment voucher fields and a scan-band string with a check digit. The single method first
 * reads club-wide distribution totals. For a final return whose vote and withdrawal dates both
 * fall in the period's start year, it also sums sale gains from the vote date onward, grouped by
 * date. For any final return it gathers unit-ledger holdings. It then derives the return's income
 * lines, loops over members to compute percentages, allocations and time-weighted gain shares, and
 * ends with fees, balance due and the check digit; results leave only through the two out
 * parameters.
 */
using System;
using System.Data;
using JalmeTro.Testing;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;


namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2010:Report
	{
        /// <summary>
        /// Numeric inputs arrive as strings and are read with TryParse, so blank or malformed text
        /// counts as 0. The residents values are compared as "1" or "2", and ssnmembers is used
        /// only as an SSN fallback; both are keyed by member id. The method reads inherited state
        /// such as Members, StartDate, EndDate and club, and queries the database several times.
        /// </summary>
        public void CalculateReportNJ(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, Boolean Amended, Boolean Final, Boolean Initial, Boolean Hedge, string InterestUS, string InterestNJ, string Gain, string Payment, string DisbandVote, string FinalWithdrawal, string GainAfterVote, Hashtable ssnmembers, Hashtable residents, out C1065NJ i1065, out ArrayList K1s)
        {
            // One command variable is reused for every query below; each assignment replaces the
            // previous command.
            IDbCommand dbCmdLedger = null;
            // Maps a sale date to the summed gain of that date, in date order. It stays empty
            // unless the vote-and-withdrawal branch runs, which leaves every member's estimated
            // gain at 0.
            SortedList byTransactionDate = new SortedList();

            // Used taxxable line entrys onlie in case of final return 
            if (!Final)
            {
                // Clearing these makes the TryParse calls below fail, so a non-final return always
                // gets the 2011-01-01 defaults and a gainAfterVote of 0.
                DisbandVote = GainAfterVote = FinalWithdrawal = "";
            }

            C1065 federalReturn = new C1065();
            CSchedD federalSchedD = new CSchedD();
            Load(federalReturn, federalSchedD);

            // Club-wide totals per distribution account; the member loop later divides member
            // allocations by these same totals.
            double dDINT = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dDDIV = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double dDQDI = GetDistributionTotal(TAccount.DIST_QDIVIDEND);

            double dDSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
            double dDLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double dDNTSTCG = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double dDNTLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double dD5CG = GetDistributionTotal(TAccount.DIST_US_5YCG);

            double dDDON = GetDistributionTotal(TAccount.DIST_CHARITY);
            double dDICO = GetDistributionTotal(TAccount.DIST_INCOME);
            // Expense is negated so that it is carried as a positive figure.
            double dDEXP = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double dDFTAX = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double dDTFINT = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double dDEXPND = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            double dDNEXPND = totalDistributed - dDEXPND - dDTFINT;

            DateTime votingFinalDate = new DateTime(2011, 1, 1);
            DateTime withdrawalFinalDate = new DateTime(2011, 1, 1);
            double gainAfterVote = 0;
            // A failed TryParse yields DateTime.MinValue (year 1), which the year check below
            // replaces with the 2011-01-01 default.
            DateTime.TryParse(DisbandVote, out votingFinalDate);
            if (votingFinalDate.Year < 1800)
            {
                votingFinalDate = new DateTime(2011, 1, 1);
            }
            DateTime.TryParse(FinalWithdrawal, out withdrawalFinalDate);
            if (withdrawalFinalDate.Year < 1800)
            {
                withdrawalFinalDate = new DateTime(2011, 1, 1);
            }
            double.TryParse(GainAfterVote, out gainAfterVote);

            i1065 = new C1065NJ();

            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            i1065.club_ein = EIN;
            i1065.club_start_date = ClubStartDate.ToShortDateString();

            // Each value is cast to string, so a non-string value throws InvalidCastException. "1"
            // counts as resident, "2" as num_with, and anything else as num_without.
            foreach (string member in residents.Values)
            {
                if (member == "1")
                    i1065.num_res++;
                else if (member == "2")
                    i1065.num_with++;
                else  i1065.num_without++;
            }
            
            i1065.c1 = Initial;
            i1065.c2 = Final;
            i1065.c3 = Amended;
            // c4 needs more than 10 member keys and online needs 10 or more. Both counts include
            // members that the K-1 loop later skips for holding no units.
            i1065.c4 = Members.Keys.Count > 10;
            i1065.c5 = Hedge;
            i1065.c6 = true;
            i1065.c7 = PartnershipType == 1;
            i1065.c8 = PartnershipType == 2;
            i1065.c9 = PartnershipType == 3;
            i1065.c10 = PartnershipType == 4;
            i1065.online = Members.Keys.Count > 9;
            i1065.line5 = dDINT.ToString("0.00");
            i1065.line6 = dDDIV.ToString("0.00");
            // This default line8 is overwritten by schL_line8f when both schedule dates fall in
            // the start year.
            i1065.line8 = (dDSTCG + dDLTCG + dD5CG).ToString("0.00");

            if (Final &&  votingFinalDate.Year > 1800)
            {
                // Each flag is true only when that date's year equals the report period's start
                // year; the dates are split into month, day and year strings.
                i1065.schL_c1 = votingFinalDate.Year == StartDate.Year;
                i1065.schL_c2 = withdrawalFinalDate.Year == StartDate.Year;

                if (i1065.schL_c1)
                {
                    i1065.schL_c1_date_1 = votingFinalDate.Month.ToString();                   
                    i1065.schL_c1_date_2 = votingFinalDate.Day.ToString();
                    i1065.schL_c1_date_3 = votingFinalDate.Year.ToString();
                }

                if (i1065.schL_c2)
                {
                    i1065.schL_c2_date_1 = withdrawalFinalDate.Month.ToString();
                    i1065.schL_c2_date_2 = withdrawalFinalDate.Day.ToString();
                    i1065.schL_c2_date_3 = withdrawalFinalDate.Year.ToString();
                }

                // This branch is the only place byTransactionDate and schL_line8b are filled.
                if (i1065.schL_c1 && i1065.schL_c2)
                {
                    i1065.schL_line5a = dDINT;
                    i1065.schL_line6a = dDDIV;
                    i1065.schL_line8a = dDSTCG + dDLTCG + dD5CG;
                    i1065.schL_line8b = 0;

                    // Reads security-ledger rows from the vote date up to, but not including,
                    // EndDate. Only sell transactions or ledger rows with csl_type 1 are kept, and
                    // each row's gain is cost basis plus sale basis.
                    dbCmdLedger = club.DB.Cmd(
                        " select cse_symbol,        cse_name,        ctl_tax_date,        csl_date as TransationDate,        -csl_cost_basis as csl_cost_basis,        csl_sale_basis,        -csl_shares as csl_shares,        csl_cost_basis+csl_sale_basis as gain" +
                        " FROM (" + club.DB.Prefix + "ICA_SECURITY AS S INNER JOIN (" + club.DB.Prefix + "ICA_TRANSACTION AS T INNER JOIN " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN " + club.DB.Prefix + "ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club) " +
                        " where csl_club =       @club and             csl_date >=      @start_date and         csl_date <       @end_date "+
                        "   and         (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1) "+ // Exclude BuyIn/Out and Change security. Include orther taxable entries if some of them are done 
                        " order by csl_date, csl_security, csl_tax_lot");

                    club.DB.Param(dbCmdLedger, "@club", club.ID);
                    club.DB.Param(dbCmdLedger, "@start_date", votingFinalDate);
                    club.DB.Param(dbCmdLedger, "@end_date", EndDate);
                    using (IDataReader rd = dbCmdLedger.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            // The decimal casts throw if gain or date is NULL. Each row adds to
                            // its date's running sum and to schL_line8b.
                            decimal AmountGain = (decimal)rd["gain"];
                            DateTime Date = (DateTime)rd["TransationDate"];
                            if (!byTransactionDate.ContainsKey(Date))
                                byTransactionDate[Date] = new decimal(0);
                            byTransactionDate[Date] = (decimal)byTransactionDate[Date] + AmountGain;
                            i1065.schL_line8b += (double)AmountGain;
                        }
                    }

                    // Worked case: schL_line8a 1000, schL_line8b 300 and GainAfterVote "50" give
                    // schL_line8c -50, schL_line8d 250 and schL_line8f 700, so line8 becomes
                    // "700.00".
                    i1065.schL_line8c = -gainAfterVote;
                    i1065.schL_line8d = i1065.schL_line8b + i1065.schL_line8c;
                    i1065.schL_line8f = i1065.schL_line8a - i1065.schL_line8b;

                    i1065.line8 = i1065.schL_line8f.ToString("0.00");

                    i1065.schL_line10f = i1065.schL_line10a = dDICO;
                    i1065.schL_line11f = i1065.schL_line11a = dDTFINT;                    
                    i1065.schL_line12d = i1065.schL_line8d;
                }            
                

            }

            i1065.line10 = dDICO.ToString("0.00");
            i1065.line11 = dDTFINT.ToString("0.00");
            // Subtracting schL_line8b removes post-vote sale gains from the sum; outside the
            // branch it holds whatever the field already had.
            i1065.line12 = (dDINT + dDDIV + dDSTCG + dDLTCG + dD5CG + dDICO + dDTFINT - i1065.schL_line8b).ToString("0.00");


            double dDGAIN = 0;
            double.TryParse(Gain, out dDGAIN);
            double dINTUS = 0;
            double.TryParse(InterestUS, out dINTUS);
            double dINTNJ = 0;
            double.TryParse(InterestNJ, out dINTNJ);

            i1065.interest_us = dINTUS.ToString("0.00");
            i1065.interest_nj = dINTNJ.ToString("0.00");
            
            // A negative Gain enters as a positive add-on in line13b, line13c and line14. A
            // positive Gain goes instead to line15g and into line15h. For example, Gain "-200"
            // with a base of 1000 gives line14 "1200.00".
            if (dDGAIN < 0)
            {
                i1065.line13b = (-dDGAIN).ToString("0.00");
            }

            i1065.line13c = i1065.line13b;

            i1065.line14 = ((dDINT + dDDIV + dDSTCG + dDLTCG + dD5CG + dDICO + dDTFINT - i1065.schL_line8b) + ((dDGAIN < 0) ? -dDGAIN : 0)).ToString("0.00");


            double schedKSum = 0;
            // Re-parsing the formatted string makes later arithmetic use the value rounded to two
            // decimals.
            double.TryParse(i1065.line14, out schedKSum);
            if (dDGAIN > 0)
            {
                i1065.line15g = dDGAIN.ToString("0.00");
            }           

            i1065.line15h = (dINTUS + dINTNJ + ((dDGAIN > 0) ? dDGAIN : 0)).ToString("0.00");

            double schedNnetSum = 0;
            double.TryParse(i1065.line15h, out schedNnetSum);

            // Worked case: line14 1200, US interest 100, NJ interest 50 and a non-positive Gain
            // give line15h 150, so line16 is 1050.00, which is copied to line19 and line21.
            i1065.line16 = (schedKSum - schedNnetSum).ToString("0.00");

            i1065.line16b = "0.00";
            i1065.line19 = i1065.line16;
            i1065.line19b = "0.00";
            i1065.line21 = i1065.line16;
            i1065.line21b = "0.00";

            double dD = 0;
            double.TryParse(i1065.line21, out dD);

            // Calculation of allocations during club existence


            Hashtable startUnits = new Hashtable();
            // Keyed by "short date_member id" and summing units per member per date over the
            // club's whole unit ledger. The key is parsed back with DateTime.Parse, so both steps
            // must run under the same culture.
            Hashtable summaryOfUnitLedger = new Hashtable();
            if ( Final && votingFinalDate.Year > 1800)
            {
                dbCmdLedger = club.DB.Cmd(
                " select cul_member,                                   cul_units as units,                           cul_date"+
                " from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                " where cul_club =       @club            ");                  

                club.DB.Param(dbCmdLedger, "@club", club.ID);                
                using (IDataReader rd = dbCmdLedger.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        decimal units = rd.IsDBNull(rd.GetOrdinal("units")) ? 0 : (decimal)rd["units"];
                        int cul_member = (int)rd["cul_member"];
                        DateTime cul_date = (DateTime)rd["cul_date"];

                        string keyWeight = cul_date.ToShortDateString() + "_" + cul_member;

                        if (!summaryOfUnitLedger.ContainsKey(keyWeight))
                        {
                            summaryOfUnitLedger[keyWeight] = new decimal(0);
                        }

                        summaryOfUnitLedger[keyWeight] = (decimal)summaryOfUnitLedger[keyWeight] + units;
                    }
                }


                // Units each member held before the vote date. They later split schL_line8c across
                // members.
                dbCmdLedger = club.DB.Cmd(
                " select cul_member,                                   sum(cul_units) as units " +
                "                     from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                "    where cul_club =       @club  and                  cul_date <      @start_date " +
                " group by cul_member                    ");
                club.DB.Param(dbCmdLedger, "@club", club.ID);
                club.DB.Param(dbCmdLedger, "@start_date", votingFinalDate);
                using (IDataReader rd = dbCmdLedger.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        decimal units = rd.IsDBNull(rd.GetOrdinal("units")) ? 0 : (decimal)rd["units"];
                        int cul_member = (int)rd["cul_member"];
                        startUnits[cul_member] = units;
                    }
                }                
            }


            K1s = new ArrayList();

            i1065.schL_c3 = Final;
           
            // Members whose start and end units are both under 0.0001 in magnitude get no K-1.
            foreach (int memId in Members.Keys)
            {
                DistMember member = (DistMember)Members[memId];
                if ((Math.Abs(member.StartUnits) < .0001) && (Math.Abs(member.EndUnits) < .0001))
                    continue;
                CK1_NJ k1 = new CK1_NJ();

                decimal k1EstimatedGainValue = 0;

                // For each sale date, the member's share is their cumulative units through that
                // date divided by all members' cumulative units through that date. Worked case: a
                // 500 gain when the member holds 20 of 100 units adds 100. A date with zero total
                // units contributes nothing.
                foreach (DateTime Date in byTransactionDate.Keys)
                {
                    decimal estNominator = 0;
                    decimal estDenimerator = 0;
                    foreach (string key in summaryOfUnitLedger.Keys)
                    {
                        String[] keys = key.Split('_');
                        if (keys.Length < 2)
                            continue;
                        DateTime keyDate = DateTime.Parse(keys[0]);
                        int keyMemId = int.Parse(keys[1]);
                        if (keyDate <= Date)
                        {
                            if (memId == keyMemId)
                            {
                                estNominator += (decimal)summaryOfUnitLedger[key];
                            }
                            estDenimerator += (decimal)summaryOfUnitLedger[key];
                        }
                    }

                    if (estDenimerator != 0)
                    {
                        decimal memberEstimatedGain = (decimal)byTransactionDate[Date] * estNominator / estDenimerator;
                        k1EstimatedGainValue += memberEstimatedGain;
                    }
                }

                double totalSU = totalStartUnits;
                double totalEU = totalEndUnits;

                double memSU = member.StartUnits;
                double memEU = member.EndUnits;

                // End totals below 0.003 count as zero, so the end percentage becomes 0 instead of
                // dividing by a tiny remainder.
                if (totalEU < 0.003) totalEU = 0;

                double totalSUPank = totalStartUnitsPlusAnnounced;
                double totalEUPank = totalEndUnitsPlusAnnounced;

                double memSUPank = member.StartUnitsPlusAnnounced;
                double memEUPank = member.EndUnitsPlusAnnounced;

                if (totalEUPank < 0.003) totalEUPank = 0;

                // Percentages out of 100; for example, 10 of 40 start units gives dPS1 25. The
                // second pair uses the totals that include announced units.
                double dPS1 = totalSU != 0 ? (100 * memSU / totalSU) : 0;
                double dPE1 = totalEU != 0 ? (100 * memEU / totalEU) : 0;

                double dPS2 = totalSUPank != 0 ? (100 * memSUPank / totalSUPank) : 0;
                double dPE2 = totalEUPank != 0 ? (100 * memEUPank / totalEUPank) : 0;


                // The member's earliest unit-ledger date. MIN returns NULL when no rows exist, and
                // start_date is then left unset.
                dbCmdLedger = club.DB.Cmd(
                    " SELECT min(cul_date) AS StartDate" +
                    " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                    " WHERE (cul_member =  @member) AND" +
                    "        (cul_club   =  @club)");
                club.DB.Param(dbCmdLedger, "@member", memId);
                club.DB.Param(dbCmdLedger, "@club", club.ID);
                using (IDataReader rd = dbCmdLedger.ExecuteReader())
                {
                    if (rd.Read() && !rd.IsDBNull(rd.GetOrdinal("StartDate")))
                    {
                        k1.start_date = (DateTime)rd["StartDate"];
                    }
                }                

                // Only code "1" maps to "RI"; any other code, or a member missing from residents,
                // gets "NR".
                if (residents.ContainsKey(memId))
                {
                    string r = residents[memId].ToString();
                    switch (r)
                    {
                        case "1": k1.res_status = "RI"; break;
                        case "2": k1.res_status = "NR"; break;
                        case "3": k1.res_status = "NR"; break;
                        default: k1.res_status = "NR"; break;
                    }
                }
                else
                {
                    k1.res_status = "NR";
                }



                // True only when both end percentages round to 0.00.
                k1.c1 = (Math.Round(dPE1,2) == 0) && (Math.Round(dPE2, 2) == 0);
                k1.c2 = Hedge;
                k1.c3 = Amended;
                k1.name = member.FirstName + " " + member.LastName;
                k1.ssn = member.SSN;
                // The fallback applies only when SSN is exactly the empty string; a null SSN is
                // kept.
                if (k1.ssn == "" && ssnmembers.ContainsKey(memId))
                {
                    k1.ssn = (string)ssnmembers[memId];
                }
                k1.address = member.Street1 + " " + member.Street2;
                k1.state = member.State;
                k1.city = member.City;
                k1.zip = member.Zip;
                k1.club_ein = i1065.club_ein;
                k1.club_name = i1065.club_name;
                k1.club_address = i1065.club_address;
                k1.club_city = i1065.club_city;
                k1.club_state = i1065.club_state;
                k1.club_zip = i1065.club_zip;

                // The d1 and d2 fields both carry the plain-unit percentages; only d3 uses the
                // announced-unit ones.
                k1.d1_1 = dPS1.ToString("0.00");
                k1.d1_2 = dPE1.ToString("0.00");
                k1.d2_1 = dPS1.ToString("0.00");
                k1.d2_2 = dPE1.ToString("0.00");
                k1.d3_1 = dPS2.ToString("0.00");
                k1.d3_2 = dPE2.ToString("0.00");

                double mDINT = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
                double mDDIV = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
                double mDQDI = GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);

                double mDSTCG = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
                double mDNTSTCG = GetMemberAllocation(memId, TAccount.DIST_US_STCG_POST_55);
                double mDLTCG = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
                double mDNTLTCG = GetMemberAllocation(memId, TAccount.DIST_US_LTCG_POST_55);
                double mD5CG = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);

                double mDDON = GetMemberAllocation(memId, TAccount.DIST_CHARITY);
                double mDICO = GetMemberAllocation(memId, TAccount.DIST_INCOME);

                double mDEXP = GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
                double mDFTAX = GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);

                double mDEXPND = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
                double mDTFINT = GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);                

                double Sall = mDINT + mDDIV + mDSTCG + mDLTCG + mD5CG + mDICO + mDEXPND;

                // Each ratio starts at the end-unit fraction and becomes the member's share of the
                // matching club total when that total is nonzero. For example, a member gain of
                // 500 against a club gain of 2000 gives nPE1 0.25.
                double kPE = dPE1 / 100;
                double nPE1 = kPE;
                double nPE2 = kPE;
                double nPE3 = kPE;

                if (dDSTCG + dDLTCG + dD5CG != 0) nPE1 = (mDSTCG + mDLTCG + mD5CG) / (dDSTCG + dDLTCG + dD5CG);

                if (dDINT + dDDIV != 0) nPE2 = (mDINT + mDDIV) / (dDINT + dDDIV);

                if (dDTFINT != 0) nPE3 = mDEXPND / dDTFINT;


                // When these lines hold no number, TryParse gives 0, so the terms they feed drop
                // out.
                double taxableGain = 0;
                double.TryParse(i1065.line13b, out taxableGain);

                double discountOnInterest = 0;
                double.TryParse(i1065.line15g, out discountOnInterest);


                // Worked case: Sall 1000, taxableGain 200 with nPE1 0.25, US interest 100 with
                // nPE2 0.3, NJ interest 50 with nPE3 0.2, and no line15g give 1000 + 50 - 30 - 10
                // = 1010.
                double Sspecial = Sall + taxableGain * nPE1 - dINTUS * nPE2 - dINTNJ * nPE3 - discountOnInterest * nPE1;

                k1.line1 = Sspecial.ToString("0.00");
                k1.line1b = "";
                k1.line4 = k1.line1;
                k1.line4b = "";


                // schL_line8c is split by units held before the vote date. For example, -50 with
                // the member holding 30 of 150 units adds -10 to the estimated gain. Members
                // absent from startUnits get 0.
                decimal memtaxFreeInterest = startUnits.ContainsKey(memId) ? (decimal)startUnits[memId] : 0;                
                decimal alluntaxFreeInterest = 0;
                foreach (int memberKey in startUnits.Keys)
                {
                    alluntaxFreeInterest += (decimal)startUnits[memberKey];
                }
                
                k1.line6 = (k1EstimatedGainValue + (alluntaxFreeInterest != 0 ? (decimal)i1065.schL_line8c * memtaxFreeInterest / alluntaxFreeInterest : 0)).ToString("0.00");
                

                k1.memId = memId;
                K1s.Add(k1);
            }



            // Club value is units times unit value on the day before EndDate.
            double dAmount = AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1)) *
                AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);

            // With no K-1s the division gives Infinity or NaN, and both compare false, so dOnline
            // is false.
            Boolean dOnline = (dAmount < 278900 && (dAmount / K1s.Count < 39100));


            // cleaning EIN

            string clubEIN = EIN;
            // Separators are removed. clubEINClean is then cut or right-padded with zeros to
            // exactly nine characters; for example, "12-345678" becomes "123456780".
            clubEIN = clubEIN.Replace("-", "");
            clubEIN = clubEIN.Replace("/", "");
            clubEIN = clubEIN.Replace(".", "");

            string clubEINClean = clubEIN;
            if (clubEIN.Length == 9)
            {
                clubEIN = clubEIN.Substring(0, 3) + " - " + clubEIN.Substring(3, 3) + " - " + clubEIN.Substring(6, 3);
            }
            clubEIN += " / 000";
            if (clubEINClean.Length > 9)
            {
                clubEINClean = clubEINClean.Substring(0, 9);
            }

            if (clubEINClean.Length < 9)
            {
                int N = clubEINClean.Length;
                for (int j = 0; j < (9 - N); j++)
                {
                    clubEINClean += "0";
                }
            }


            // The name may be shorter than four characters, which shortens the scan-band line.
            string club_name4 = i1065.club_name;
            if (club_name4.Length > 4)
            {
                club_name4 = club_name4.Substring(0, 4);
            }

            i1065.p100_amended = Amended;
            i1065.p100_vendor_id = "1248";

            // When dOnline is true, all counts are zeroed, so the fee and every derived line start
            // at 0.
            i1065.p100_num_res = dOnline ? 0 : i1065.num_res;
            i1065.p100_num_with = dOnline ? 0 : i1065.num_with;
            i1065.p100_num_without = dOnline ? 0 : i1065.num_without;
            i1065.p100_corporate_factor = 0; // Not supported in NJ
            // The "without" fee always multiplies by the corporate factor of 0. Example: 3
            // residents and 2 with give a fee of 750.
            i1065.p100_money_res = 150 * i1065.p100_num_res;
            i1065.p100_money_with = 150 * i1065.p100_num_with;
            i1065.p100_money_without = 150 * i1065.p100_num_without * i1065.p100_corporate_factor;
            i1065.p100_total_fee = i1065.p100_money_res+i1065.p100_money_with+i1065.p100_money_without;
            
            i1065.p100_ein = EIN;
            i1065.p100_club_name = i1065.club_name;
            i1065.p100_club_address = i1065.club_address;
            i1065.p100_club_city = i1065.club_city;
            i1065.p100_club_state = i1065.club_state;
            i1065.p100_club_zip = i1065.club_zip;

            i1065.p100_line1 = i1065.p100_total_fee;
            // Half the fee is added unless the return is final. For example, 750 gives line2 375
            // and line5 1125.
            i1065.p100_line2 = Final ? 0 : i1065.p100_line1/2.0 ;
            i1065.p100_line3 = 0; // Not supported in NJ            
            i1065.p100_line4 = 0; // Not supported in NJ

            i1065.p100_line5 = i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 + i1065.p100_line4;
            i1065.p100_line6 = 0; // Not supported in NJ

            double paymentBeforeExp = 0;
            double.TryParse(Payment, out paymentBeforeExp);

            i1065.p100_line7 = paymentBeforeExp;
            // A positive result goes to line8 as amount due and a negative one to line9 and
            // refund. For example, line5 1125 with Payment "1000" leaves 125 due.
            double resultDue = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7;

            i1065.p100_line8 = resultDue > 0 ? resultDue : 0;
            i1065.p100_line9 = resultDue < 0 ? -resultDue : 0;

            i1065.p100_refund = resultDue < 0 ? -resultDue : 0;           

            // Rounds to whole units and then scales by 100, left-padded to ten digits. For
            // example, 123.45 rounds to 123 and becomes "0000012300"; longer values are not
            // truncated.
            string barcode = (Math.Round(i1065.p100_line8)*100).ToString("0");            
            int barcodeLen = barcode.Length;
            if (barcode.Length < 10)
            {
                for (int i = 0; i < 10 - barcodeLen; i++)
                {
                    barcode = "0" + barcode;
                }
            }

            // The concatenated pieces fix the EIN at offset 5 and the three zeros at offset 14,
            // which the check-digit insertion below relies on.
            i1065.p100_scanband_line = "02352" + clubEINClean + "000" + club_name4 + "061205" + barcode;

            // Calculation checker digit

            int isum = 0;
            // Position weights cycle 1, 3, 7 across 38 entries. A line with a four-character name
            // and a ten-digit barcode is 37 characters long and fits.
            int[] weightArray = new int[] { 1, 3, 7, 1,
                                            3, 7, 1, 3, 
                                            7, 1, 3, 7, 
                                            1, 3, 7, 1, 
                                            3, 7, 1, 3, 
                                            7, 1, 3, 7, 
                                            1, 3, 7, 1, 
                                            3, 7, 1, 3, 
                                            7, 1, 3, 7,
                                            1, 3 };

            // Upper-casing lets lower-case name letters reach the letter cases below.
            i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();            
            int j1 = 0;

            foreach (char ch in i1065.p100_scanband_line)
            {
                int number = 0;
                if (ch >= '0' && ch <= '9')
                {
                    number = int.Parse(ch.ToString());
                }
                else
                {
                    switch (ch)
                    {
                        case 'A': number = 1; break;
                        case 'B': number = 2; break;
                        case 'C': number = 3; break;
                        case 'D': number = 4; break;
                        case 'E': number = 5; break;
                        case 'F': number = 6; break;
                        case 'G': number = 7; break;
                        case 'H': number = 8; break;
                        case 'I': number = 9; break;
                        case 'J': number = 1; break;
                        case 'K': number = 2; break;
                        case 'L': number = 3; break;
                        case 'M': number = 4; break;
                        case 'N': number = 5; break;
                        case 'O': number = 6; break;
                        case 'P': number = 7; break;
                        case 'Q': number = 8; break;
                        case 'R': number = 9; break;
                        case 'S': number = 2; break;
                        case 'T': number = 3; break;
                        case 'U': number = 4; break;
                        case 'V': number = 5; break;
                        case 'W': number = 6; break;
                        case 'X': number = 7; break;
                        case 'Y': number = 8; break;
                        case 'Z': number = 9; break;
                        default: number = 0; break;
                    }
                }
                isum += number * weightArray[j1];
                j1++;
            }

            // Takes the last decimal digit of isum from the fractional part. Math.Round absorbs
            // floating error, so for 137, 0.7 times 10 yields 7 even if the product is 6.999….
            int checkerSum = (int)Math.Round((isum / 10.0 - Math.Floor(isum / 10.0)) * 10, 0);
            // The check digit goes in at offset 17, right after the five-character prefix, the
            // nine EIN characters and the three zeros. It is 10 minus the sum mod 10, taken mod 10,
            // so a sum ending in 0 writes the single digit "0".
            i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0, 17) + ((10-checkerSum) % 10) + i1065.p100_scanband_line.Substring(17);

        }
    }

}
