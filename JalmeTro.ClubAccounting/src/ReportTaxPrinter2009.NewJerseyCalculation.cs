/*
 * Builds a club's New Jersey partnership return, one K-1 per member and the filing-fee voucher
 * with its scan line, returning them through the two out parameters. The method relies on
 * inherited state: `Load` is called first, then club-wide totals come from `GetDistributionTotal`
 * and member figures from `GetMemberAllocation`, `Members` and the unit totals. When the return is
 * final, three database queries gather sales and unit-ledger data dated from the disband vote.
 * These let Schedule L and each K-1 split out gains after the vote. The fee section then uses the
 * club's net asset value and the resident counts, and finishes with a weighted check digit for the
 * scan band.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalmeTro.Util;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2009 : Report
    {
        public void CalculateReportNJ(string ClubName, 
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
                                      Hashtable residents,
                                      out C1065NJ i1065,
                                      out ArrayList K1s)
        {
            IDbCommand cmd;

            SortedList stocksGainLost = new SortedList();

            // For a non-final return the vote, withdrawal and post-vote gain strings are blanked,
            // so the parsing below falls back to defaults and contributes no post-vote gain.
            if (Final == false)
            {
                GainAfterVote = FinalWithdrawal = DisbandVote = "";
            }

            // `Load` gets fresh federal return and Schedule D objects before any totals are read.
            // Neither object is used again in this method.
            C1065 i1065_2 = new C1065();
            CSchedD schedd = new CSchedD();

            Load(i1065_2, schedd);

            double ordIncome = GetDistributionTotal(TAccount.DIST_INTEREST);
            double divinc = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double qdivinc = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double folIncome = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcgIncome = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double stcg_post55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double ltcg_post55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double fiveyrIncome = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double charity = GetDistributionTotal(TAccount.DIST_CHARITY);
            double income = GetDistributionTotal(TAccount.DIST_INCOME);
            // The expense total is negated so that it is held as a positive amount.
            double expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double foreignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double txFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double expense_nd = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double netDistributed = totalDistributed - expense_nd - txFreeInterest;

            // These are fallback dates. A failed `TryParse` leaves `DateTime.MinValue` (year 1),
            // and the year checks below put 2010-01-01 back in its place.
            DateTime disbandDate = new DateTime(2010, 1, 1);
            DateTime withdrawalDate = new DateTime(2010, 1, 1);
            double GainAfter = 0;

            DateTime.TryParse(DisbandVote, out disbandDate);
            if (disbandDate.Year < 1800) disbandDate = new DateTime(2010, 1, 1);
            DateTime.TryParse(FinalWithdrawal, out withdrawalDate);
            if (withdrawalDate.Year < 1800) withdrawalDate = new DateTime(2010, 1, 1);
            // A blank or non-numeric `GainAfterVote` parses to 0.
            Double.TryParse(GainAfterVote, out GainAfter);

            i1065 = new C1065NJ();
            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            i1065.club_ein = EIN;
            i1065.club_start_date = ClubStartDate.ToShortDateString();
            // Resident codes are counted as "1" resident, "2" with, and any other value without.
            // Every entry in `residents` lands in exactly one count.
            foreach (string s in residents.Values)
            {
                if (s == "1") i1065.num_res++;
                else if (s == "2") i1065.num_with++;
                else i1065.num_without++;
            }

            i1065.c1 = Initial;
            i1065.c2 = Final;
            i1065.c3 = Amended;
            // Two different member thresholds are used: `c4` needs more than 10 members and
            // `online` needs more than 9.
            i1065.c4 = (Members.Keys.Count > 10 ? true : false);
            i1065.c5 = Hedge;
            i1065.c6 = true;
            i1065.c7 = (PartnershipType == 1 ? true : false);
            i1065.c8 = (PartnershipType == 2 ? true : false);
            i1065.c9 = (PartnershipType == 3 ? true : false);
            i1065.c10 = (PartnershipType == 4 ? true : false);

            i1065.online = (Members.Keys.Count>9?true:false);

            i1065.line5 = ordIncome.ToString("0.00");
            i1065.line6 = divinc.ToString("0.00");

            i1065.line8 = (folIncome + ltcgIncome + fiveyrIncome).ToString("0.00");

            // Schedule L checkboxes are ticked when the disband date and the final withdrawal date
            // fall in the same year as the report's `StartDate`. The split-out lines are filled
            // only when both are ticked.
            if (Final && disbandDate.Year > 1800)
            {
                i1065.schL_c1 = (disbandDate.Year == StartDate.Year);
                i1065.schL_c2 = (withdrawalDate.Year == StartDate.Year);

                if (i1065.schL_c1)
                {
                    i1065.schL_c1_date_1 = disbandDate.Month.ToString();
                    i1065.schL_c1_date_2 = disbandDate.Day.ToString();
                    i1065.schL_c1_date_3 = disbandDate.Year.ToString();
                }
                if (i1065.schL_c2)
                {
                    i1065.schL_c2_date_1 = withdrawalDate.Month.ToString();
                    i1065.schL_c2_date_2 = withdrawalDate.Day.ToString();
                    i1065.schL_c2_date_3 = withdrawalDate.Year.ToString();
                }

                if (i1065.schL_c1 && i1065.schL_c2)
                {
                    i1065.schL_line5a = ordIncome;
                    i1065.schL_line6a = divinc;

                    i1065.schL_line8a = folIncome + ltcgIncome + fiveyrIncome;
                    i1065.schL_line8b = 0;
                    
                    // The query selects security sales (`SELL_SECURITY` transactions or ledger
                    // type 1) from the disband vote up to, but not including, `EndDate`. Gain is
                    // cost basis plus sale basis, and cost basis and shares are negated in the
                    // output columns.
                    cmd = club.DB.Cmd(
                        "select cse_symbol," +
                        "       cse_name, " +
                        "       ctl_tax_date, " +
                        "       csl_date as TransationDate, " +
                        "       -csl_cost_basis as csl_cost_basis, " +
                        "       csl_sale_basis, " +
                        "       -csl_shares as csl_shares, " +
                        "       csl_cost_basis+csl_sale_basis as gain  " +
                        "FROM (" + club.DB.Prefix + "ICA_SECURITY AS S INNER JOIN (" + club.DB.Prefix + "ICA_TRANSACTION AS T INNER " +
                        "JOIN " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND " +
                        "   (T.ctx_date = SL.csl_date) AND " +
                        "   (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) " +
                        "   AND (S.cse_club = SL.csl_club)) INNER JOIN " +
                        "   " + club.DB.Prefix + "ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)  " +
                        " where csl_club =       @club " +
                        " and             csl_date >=      @start_date " +
                        "and         csl_date <       @end_date  " +
                        " and         (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1)" +
                        " order by csl_date, csl_security, csl_tax_lot");
                    club.DB.Param(cmd, "@club", club.ID);
                    club.DB.Param(cmd, "@start_date", disbandDate);
                    club.DB.Param(cmd, "@end_date", EndDate);

                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The provider must return `gain` as a decimal and the date as a
                            // `DateTime`, or these casts throw.
                            decimal gain = (decimal)reader["gain"];
                            DateTime date = (DateTime)reader["TransationDate"];
                            if (!stocksGainLost.ContainsKey(date))
                            {
                                stocksGainLost[date] = (decimal)0;
                            }
                            stocksGainLost[date] = (decimal)stocksGainLost[date] + gain;
                            i1065.schL_line8b += (double)gain;
                        }
                    }
                    i1065.schL_line8c = -GainAfter;
                    i1065.schL_line8d = i1065.schL_line8b + i1065.schL_line8c;
                    i1065.schL_line8f = i1065.schL_line8a - i1065.schL_line8b;
                    i1065.line8 = i1065.schL_line8f.ToString("0.00");

                    i1065.schL_line10f = i1065.schL_line10a = income;
                    i1065.schL_line11f = i1065.schL_line11a = txFreeInterest;

                    i1065.schL_line12d = i1065.schL_line8d;
                }
            }

            i1065.line10 = income.ToString("0.00");
            i1065.line11 = txFreeInterest.ToString("0.00");

            i1065.line12 = (ordIncome + divinc + folIncome + ltcgIncome + fiveyrIncome + income + txFreeInterest - i1065.schL_line8b).ToString("0.00");

            double gainafter = 0;
            Double.TryParse(Gain, out gainafter);
            double intrest_us = 0;
            Double.TryParse(InterestUS, out intrest_us);
            double intrest_nj = 0;
            Double.TryParse(InterestNJ, out intrest_nj);
            i1065.interest_us = intrest_us.ToString("0.00");
            i1065.interest_nj = intrest_nj.ToString("0.00");

            if (gainafter < 0)
            {
                i1065.line13b = (-gainafter).ToString("0.00");
            }

            i1065.line13c = i1065.line13b;
            i1065.line14 = (ordIncome + divinc + folIncome + ltcgIncome + fiveyrIncome + income + txFreeInterest -
                i1065.schL_line8b + (gainafter < 0 ? -gainafter : 0)).ToString("0.00");

            double line14Value = 0;
            Double.TryParse(i1065.line14, out line14Value);

            if (gainafter > 0)
            {
                i1065.line15g = gainafter.ToString("0.00");
            }

            i1065.line15h = (intrest_us + intrest_nj + (gainafter > 0 ? gainafter : 0)).ToString("0.00");

            double line15hValue = 0;
            Double.TryParse(i1065.line15h, out line15hValue);
            i1065.line16 = (line14Value - line15hValue).ToString("0.00");

            i1065.line16b = "0.00";

            i1065.line19 = i1065.line16;
            i1065.line19b = "0.00";
            i1065.line21 = i1065.line16;
            i1065.line21b = "0.00";

            double line21Value = 0;
            Double.TryParse(i1065.line21, out line21Value);

            // `unitsDate` maps a "shortdate_member" key to the net units posted to that member on
            // that day. `units` maps a member id to the units held before the disband vote. Both
            // stay empty for a non-final return.
            Hashtable units = new Hashtable();
            Hashtable unitsDate = new Hashtable();

            if(Final && disbandDate.Year>1800)
            {
                // The query reads every unit-ledger row for the club, with no date filter, so
                // holdings can be rebuilt as of any sale date.
                cmd = club.DB.Cmd(
                "select cul_member," +
                "       cul_units as units," +
                "       cul_date " +
                "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                "   where cul_club =       @club " +
                "   " +
                "   ");
                club.DB.Param(cmd, "@club", club.ID);
                
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A null units value counts as 0.
                        decimal gain = (reader.IsDBNull(reader.GetOrdinal("units")) ? 0 : (decimal)reader["units"]);
                        int member = (int)reader["cul_member"];
                        DateTime date = (DateTime)reader["cul_date"];

                        // The key uses `ToShortDateString` and is parsed back with
                        // `DateTime.Parse` in the member loop, so both steps depend on the same
                        // current culture. The date part must not contain '_'.
                        string key = date.ToShortDateString()+"_"+member;

                        if (!unitsDate.ContainsKey(key))
                        {
                            unitsDate[key] = (decimal)0;
                        }
                        unitsDate[key] = (decimal)unitsDate[key] + gain;
                    }
                }

                // The query sums units per member strictly before the disband date. `GROUP BY`
                // yields one row per member, so each assignment below sets that member's total
                // once.
                cmd = club.DB.Cmd(
                "select cul_member," +
                "       sum(cul_units) as units " +
                "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                "   where cul_club =       @club " +
                "  and cul_date <      @start_date " +
                " group by cul_member " +
                " ");
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@start_date", disbandDate);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        decimal gain = (reader.IsDBNull(reader.GetOrdinal("units")) ? 0 : (decimal)reader["units"]);
                        int member = (int)reader["cul_member"];

                        units[member] = gain;
                    }
                }
            }

            K1s = new ArrayList();
            i1065.schL_c3 = Final;
            // Each member in `Members` yields one K-1, keyed by the member id used for
            // allocations, ledger lookups, residency and the SSN fallback.
            foreach (int key in Members.Keys)
            {
                DistMember member = (DistMember)Members[key];

                CK1_NJ k1 = new CK1_NJ(); 

                decimal line6_extra = 0;

                // For each post-vote sale date, the member's share of that day's gain is units
                // posted to the member on or before the date, divided by all members' units on or
                // before it. For example, 10 of 50 units against a gain of 70 adds 14. A date with
                // zero total units adds nothing.
                foreach (DateTime date in stocksGainLost.Keys)
                {
                    decimal units_n = 0;
                    decimal units_d = 0;

                    foreach (string key2 in unitsDate.Keys)
                    {
                        string[] values = key2.Split('_');
                        if (values.Length >= 2)
                        {
                            DateTime unitDate = DateTime.Parse(values[0]);
                            int MEMBER_ID = Int32.Parse(values[1]);
                            if (unitDate <= date)
                            {
                                if (key == MEMBER_ID)
                                {
                                    units_n += (decimal)unitsDate[key2];
                                }
                                units_d += (decimal)unitsDate[key2];
                            }
                        }
                    }

                    if (units_d != 0)
                    {
                        decimal line6_e = (decimal)stocksGainLost[date] * units_n / units_d;
                        line6_extra += line6_e;
                    }
                }

                // Ending totals below 0.003 are treated as zero, so a club that has paid out
                // nearly all units shows 0 percent ending shares instead of dividing by a residue.
                double st_units = totalStartUnits;
                double en_units = totalEndUnits;
                if (en_units < 0.003) en_units = 0;
                double st_units_a = totalStartUnitsPlusAnnounced;
                double en_units_a = totalEndUnitsPlusAnnounced;
                if (en_units_a < 0.003) en_units_a = 0;
                // Percent shares are computed at the start and end of the period, with and without
                // announced units. For example, 5 start units out of 200 gives 2.50.
                double d1_1 = (st_units != 0 ? 100 * member.StartUnits / st_units : 0);
                double d1_2 = (en_units != 0 ? 100 * member.EndUnits / en_units : 0);
                double d2_1 = (st_units_a != 0 ? 100 * member.StartUnitsPlusAnnounced / st_units_a : 0);
                double d2_2 = (en_units_a != 0 ? 100 * member.EndUnitsPlusAnnounced / en_units_a : 0);

                // One query runs per member to find the first unit-ledger date. If the member has
                // no rows, `MIN` returns null and `start_date` is left unset.
                cmd = club.DB.Cmd(
                    " SELECT min(cul_date) AS StartDate " +
                    " FROM  "+club.DB.Prefix+"ICA_UNIT_LEDGER" +
                    " WHERE (cul_member =  @member) AND " +
                    "       (cul_club   =  @club) ");
                club.DB.Param(cmd, "@member", key);
                club.DB.Param(cmd, "@club", club.ID);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read() && !reader.IsDBNull(reader.GetOrdinal("StartDate")))
                    {
                        k1.start_date = (DateTime)reader["StartDate"];
                    }
                }

                // Only code "1" maps to "RI". Codes "2", "3", any other value, or a member missing
                // from `residents` all map to "NR".
                if (residents.ContainsKey(key))
                {
                    string val = residents[key].ToString();
                    switch (val)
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


                // The K-1 is flagged when both ending percentages round to 0.00, meaning the
                // member holds no units at year end.
                k1.c1 = System.Math.Round(d1_2, 2)==0 && System.Math.Round(d2_2, 2)==0;
                k1.c2 = Hedge;
                k1.c3 = Amended;

                k1.name= member.FirstName + " " + member.LastName;
                k1.ssn = member.SSN;
                // The SSN entered through `ssnmembers` is used only when the member record's SSN
                // is the empty string.
                if (k1.ssn == "" && ssnmembers.ContainsKey(key))
                {
                    k1.ssn = (string)ssnmembers[key];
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

                // `d2_1` and `d2_2` take the `d1` values, while the `d3` pair holds the
                // announced-unit percentages.
                k1.d1_1 = d1_1.ToString("0.00");
                k1.d1_2 = d1_2.ToString("0.00");
                k1.d2_1 = d1_1.ToString("0.00");
                k1.d2_2 = d1_2.ToString("0.00");
                k1.d3_1 = d2_1.ToString("0.00");
                k1.d3_2 = d2_2.ToString("0.00");

                double ordi_n = GetMemberAllocation(key, TAccount.DIST_INTEREST);
                double divi_n = GetMemberAllocation(key, TAccount.DIST_DIVIDEND) + GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
                double qdivi_n = GetMemberAllocation(key, TAccount.DIST_QDIVIDEND);
                double fol_n = GetMemberAllocation(key, TAccount.DIST_US_STCG);
                double ltcg_n1 = GetMemberAllocation(key, TAccount.DIST_US_STCG_POST_55);
                double ltcg_n = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
                double ltcg_n1_5 = GetMemberAllocation(key, TAccount.DIST_US_LTCG_POST_55);
                double fiveyr_n = GetMemberAllocation(key, TAccount.DIST_US_5YCG);
                double income_n = GetMemberAllocation(key, TAccount.DIST_INCOME);
                double charity_n = GetMemberAllocation(key, TAccount.DIST_CHARITY);
                double expense_n = GetMemberAllocation(key, TAccount.DIST_EXPENSE);
                double foreignTax_n = GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);
                double txFreeInterest_n = GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);
                double expense_nd_n = GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);

                double total_n = ordi_n + divi_n + fol_n + ltcg_n + fiveyr_n + income_n + txFreeInterest_n;

                // Each ratio defaults to the member's ending share and is replaced by the member's
                // actual allocation proportion whenever the matching club total is nonzero. This
                // avoids division by zero.
                double ord_ratio = d1_2 / 100.0;
                double div_ratio = ord_ratio;
                double txFree_ratio = ord_ratio;
                double capt_ratio = ord_ratio;

                if ((folIncome + ltcgIncome + fiveyrIncome)!=0)
                {
                    div_ratio = (fol_n + ltcg_n + fiveyr_n) / (folIncome + ltcgIncome + fiveyrIncome);
                }
                if ((ordIncome + divinc) != 0)
                {
                    capt_ratio = (ordi_n + divi_n) / (ordIncome + divinc);
                }
                if (txFreeInterest != 0)
                {
                    txFree_ratio = (txFreeInterest_n) / (txFreeInterest);
                }

                double line13_n = 0;
                Double.TryParse(i1065.line13b, out line13_n);
                double line15_n = 0;
                Double.TryParse(i1065.line15g, out line15_n);

                double l = (total_n + (line13_n * div_ratio) - (intrest_us * capt_ratio) - (intrest_nj * txFree_ratio) - (line15_n * div_ratio));

                k1.line1 = l.ToString("0.00");
                k1.line1b = "";
                k1.line4 = k1.line1;
                k1.line4b = "";

                decimal unitsDate_n = (units.ContainsKey(key) ? (decimal)units[key] : 0);
                decimal unitsDate_d = 0;
                foreach (int k in units.Keys)
                {
                    unitsDate_d += (decimal)units[k];
                }

                k1.line6 = (line6_extra + 
                    (unitsDate_d != 0 ? (decimal)i1065.schL_line8c * unitsDate_n / unitsDate_d : 0)).ToString("0.00");
                k1.memId = key;
                K1s.Add(k1);
            }

            // Net asset value is units times unit value on the day before `EndDate`. In `double`
            // arithmetic, an empty K-1 list makes `nav/K1s.Count` infinite or NaN, so the
            // comparison fails and `noFee` is false.
            double feeunits = AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1));
            double nav = feeunits * AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);
            bool noFee = nav<278900 && (nav/K1s.Count)<39100;

            // EIN punctuation is stripped. Exactly nine remaining characters are shown as three
            // groups of three ("123 - 456 - 789"), and " / 000" is always appended.
            string p100line1 = EIN;
            p100line1 = p100line1.Replace("-", "");
            p100line1 = p100line1.Replace("/", "");
            p100line1 = p100line1.Replace(".", "");
            string lastEIN = p100line1;

            if (p100line1.Length == 9)
            {
                p100line1 = p100line1.Substring(0, 3) + " - " + p100line1.Substring(3, 3) + " - " + p100line1.Substring(6, 3);
            }
            p100line1 += " / 000";
            // The scan-band copy of the EIN is forced to nine characters by truncating or
            // right-padding with zeros. For example, "1234567" becomes "123456700".
            if (lastEIN.Length > 9)
                lastEIN = lastEIN.Substring(0, 9);
            if (lastEIN.Length < 9)
            {
                int mm = lastEIN.Length;
                for (int i = 0; i < (9 - mm); i++)
                {
                    lastEIN += "0";
                }
            }
            // Only the first four characters of the club name go into the scan band. A shorter
            // name is used whole, which makes the line shorter.
            string lastNAme = i1065.club_name;
            if (lastNAme.Length > 4)
                lastNAme = lastNAme.Substring(0, 4);

            i1065.p100_amended = Amended;
            i1065.p100_vendor_id = "1248";
            // When `noFee` holds, every count is zero and so is the fee. Otherwise residents and
            // "with" members cost 150 each, and "without" members are multiplied by a corporate
            // factor of 0.
            i1065.p100_num_res = (noFee ? 0 : i1065.num_res);
            i1065.p100_num_with = (noFee ? 0 : i1065.num_with);
            i1065.p100_num_without = (noFee ? 0 : i1065.num_without);
            i1065.p100_corporate_factor = 0;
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
            i1065.p100_line2 = (Final ? 0 : i1065.p100_line1 / 2);
            i1065.p100_line3 = 0;
            i1065.p100_line4 = 0;
            i1065.p100_line5 = i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 + i1065.p100_line4;
            i1065.p100_line6 = 0;
            double ppayment_ = 0;
            Double.TryParse(Payment, out ppayment_);
            i1065.p100_line7 = ppayment_;
            double diff = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7;
            i1065.p100_line8 = diff > 0 ? diff : 0;
            i1065.p100_line9 = diff < 0 ? -diff : 0;
            i1065.p100_refund = diff < 0 ? -diff : 0;

            // The amount due is rounded to whole units and expressed in cents, then left-padded to
            // ten digits. For example, 900 becomes "90000" and then "0000090000".
            decimal amountCents = (decimal)System.Math.Round(i1065.p100_line8) * 100;
            string amount = amountCents.ToString("0");
            int amountLength = amount.Length;
            if (amount.Length < 10)
            {
                for (int i = 0; i < (10 - amountLength); i++)
                {
                    amount = "0" + amount;
                }
            }
            // Calculate check digit

            i1065.p100_scanband_line = "02352"+lastEIN+"000"+lastNAme+"061205" + amount;
            // The scan band is the fixed prefix, nine EIN digits, "000", the name prefix, a fixed
            // code and the ten-digit amount. That is 37 characters with a four-character name,
            // which fits the 38 weights in `multi`.
            int w = 0;
            int[] multi = new int[] {1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3,7,1,3 };
            // The line is upper-cased first, so lowercase name letters map through the letter
            // table below.
            i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();
            
            int j = 0;
            foreach (char c in i1065.p100_scanband_line)
            {
                int val = 0;
                if (c >= '0' && c <= '9')
                {
                    val = Int32.Parse(c.ToString());
                }
                else
                {
                    switch(c)
                    {
                        case 'A':
                            val = 1; break;
                        case 'B':
                            val = 2; break;
                        case 'C':
                            val = 3; break;
                        case 'D':
                            val = 4; break;
                        case 'E':
                            val = 5; break;
                        case 'F':
                            val = 6; break;
                        case 'G':
                            val = 7; break;
                        case 'H':
                            val = 8; break;
                        case 'I':
                            val = 9; break;
                        case 'J':
                            val = 1; break;
                        case 'K':
                            val = 2; break;
                        case 'L':
                            val = 3; break;
                        case 'M':
                            val = 4; break;
                        case 'N':
                            val = 5; break;
                        case 'O':
                            val = 6; break;
                        case 'P':
                            val = 7; break;
                        case 'Q':
                            val = 8; break;
                        case 'R':
                            val = 9; break;
                        case 'S':
                            val = 2; break;
                        case 'T':
                            val = 3; break;
                        case 'U':
                            val = 4; break;
                        case 'V':
                            val = 5; break;
                        case 'W':
                            val = 6; break;
                        case 'X':
                            val = 7; break;
                        case 'Y':
                            val = 8; break;
                        case 'Z':
                            val = 9; break;
                        default:
                            val = 0; break;
                    }
                }
                // Each character's value is multiplied by the weight at its position, cycling 1,
                // 3, 7, and the products are summed.
                w += val * multi[j];
                j++;
            }


            // `w1` is the last decimal digit of `w`, taken through floating point and rounded back
            // to an integer. The check digit is (10 - w1) % 10, so 123 gives 7 and 120 gives 0.
            int w1 = (int)System.Math.Round(((double)w / 10 - System.Math.Floor((double)w / 10)) * 10, 0);
            // The check digit is inserted at index 17, right after the five-character prefix, the
            // nine EIN digits and "000", so the finished line is one character longer.
            i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0, 17) + ((10 - w1) % 10) + i1065.p100_scanband_line.Substring(17);
        }
    }
}
