/*
 * Builds a partnership return (C1065PA) and one CK1_PA record per member from the club's
 * distribution data, and reads and writes those records in database tables keyed by club.ID.
 * CalculateReportPA first hands a fresh C1065 and CSchedD to Load, then reads club-wide totals
 * through GetDistributionTotal and fills the return so that later lines are derived from earlier
 * ones. It then walks Members, computing each member's unit percentages and GetMemberAllocation
 * amounts to fill a CK1_PA. get1065_PA and getK1_PA read stored rows back field by field,
 * AlreadyGenerated_PA reports whether a return row exists, and InsertK1_PA writes one K-1 row.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting 
{
	public partial class ReportTaxPrinter2007: Report 
    {
        /// <summary>
        /// Produces the return through i1065 and the member records through K1s. The four amount
        /// strings (InterestUS, InterestPA, DividendUS, DividendPA) and Gain are parsed with
        /// double.TryParse, so a null, empty or unparseable value counts as 0 rather than failing.
        /// The C2 to C11 flags are copied onto the return unchanged.
        /// </summary>
        public void CalculateReportPA(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, string AccountNum, bool Amended, bool Final,
          bool Initial, bool AddressChange, string InterestUS, string InterestPA, string DividendUS, string DividendPA, string Gain, bool C2, bool C3, bool C4, bool C5, bool C6, bool C7, bool C8, bool C9,
          bool C10, bool C11, Hashtable ssnmembers, Hashtable residents, out C1065PA i1065, out ArrayList K1s)
        {
            // Both objects start empty and are filled by Load. schedd.gain_dis is read later for
            // the return and again for each resident member.
            C1065 t1065 = new C1065();
            CSchedD schedd = new CSchedD();
            this.Load(t1065, schedd);
            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            // Dividends combine two distribution codes, and each member's a3 is built the same
            // way, so the per-member ratio a3 / dividend stays consistent.
            double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double qdividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double ststcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltstcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double ststcg20 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double ltstcg20 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double capfivegains = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double charity = GetDistributionTotal(TAccount.DIST_CHARITY);
            double misincome = GetDistributionTotal(TAccount.DIST_INCOME);
            double expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double foreigntax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double txfreeint = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double noDeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            // Cash and stock withdrawals are kept apart here and added together for line15.
            double line15 = this.TotalCashWithdrawn;
            double line15Stock = this.TotalStockWithdrawn;
            // Nondeductible expense is taken off the distributed total. For example,
            // totalDistributed 5000 with noDeduct 200 gives 4800, which becomes line10.
            double lineDist = this.totalDistributed - noDeduct;

            C1065PA pa1065 = new C1065PA();
            // The out parameter is assigned at once, and every later write goes to the same
            // object.
            i1065 = pa1065;
            pa1065.c2 = C2;
            pa1065.c3 = C3;
            pa1065.c4 = C4;
            pa1065.c5 = C5;
            pa1065.c6 = C6;
            pa1065.c7 = C7;
            pa1065.c8 = C8;
            pa1065.c9 = C9;
            pa1065.c10 = C10;
            pa1065.c11 = C11;

            pa1065.club_name = ClubName;
            pa1065.club_address = Street;
            pa1065.club_city = City;
            pa1065.club_state = State;
            pa1065.club_zip = Zip;
            // Formats the start date as two-digit month, day and year with no separators, giving
            // six characters.
            pa1065.start_date = ClubStartDate.ToString("MMddyy");
            // Dashes are removed before splitting. "12-3456789" gives club_ein1 "12" and club_ein2
            // "3456789". With exactly two characters only club_ein1 is set, and with fewer neither
            // is set.
            EIN = EIN.Replace("-", "");
            if (EIN.Length >= 2)
                pa1065.club_ein1 = EIN.Substring(0, 2);
            if (EIN.Length > 2)
                pa1065.club_ein2 = EIN.Substring(2, EIN.Length - 2);
            pa1065.c_amended = Amended;
            pa1065.c_final = Final;
            pa1065.c_initial = Initial;
            pa1065.c_addresschange = AddressChange;
            // These flags, the NAIC code and the three blank flags below are fixed values that no
            // input can change.
            pa1065.c_p65 = true;
            pa1065.c_cash = true;
            pa1065.pa_account = AccountNum;
            pa1065.naic_code = "525990";
            pa1065.pd2_c_blank = pa1065.pd3_c_blank = pa1065.pd4_c_blank = true;
            // Interest section: line6 is this club's interest plus the parsed InterestPA amount,
            // and line8 subtracts the parsed InterestUS amount. Interest 300, PA 50 and US 20 give
            // line6 350 and line8 330.
            pa1065.pa_line1 = interest;
            pa1065.pa_line3 = pa1065.pa_line1;
            double dPA_interest = 0;
            double.TryParse(InterestPA, out dPA_interest);
            pa1065.pa_line4 = dPA_interest;
            pa1065.pa_line6 = dPA_interest + interest;
            double dInterestUS = 0;
            double.TryParse(InterestUS, out dInterestUS);
            pa1065.pa_line7 = dInterestUS;
            pa1065.pa_line8 = dPA_interest + interest - dInterestUS;
            // Each message is set only when its line is nonzero. Otherwise it keeps the C1065PA
            // default.
            if (pa1065.pa_line4 != 0)
                pa1065.pa_us_interest_message = "SEE ATTACHED STATEMENT";
            if (pa1065.pa_line7 != 0)
                pa1065.pa_pa_interest_message = "SEE ATTACHED STATEMENT";
            // Dividend section: line7 adds dividends, the parsed DividendPA amount and
            // schedd.gain_dis, and line9 subtracts DividendUS. For example, 400 + 0 + 100 − 0
            // gives 500.
            pa1065.pb_line1 = dividend;
            pa1065.pb_line3 = pa1065.pb_line1;
            double dPA_dividend = 0;
            double.TryParse(DividendPA, out dPA_dividend);
            pa1065.pb_line4 = dPA_dividend;
            double gainD = 0;
            // An empty or non-numeric gain_dis leaves gainD at 0.
            double.TryParse(schedd.gain_dis, out gainD);
            pa1065.pb_line6 = gainD;
            pa1065.pb_line7 = dividend + dPA_dividend + gainD;
            double dDividendUS = 0;
            double.TryParse(DividendUS, out dDividendUS);
            pa1065.pb_line8 = dDividendUS;
            pa1065.pb_line9 = dividend + dPA_dividend + gainD - dDividendUS;
            if (pa1065.pb_line4 != 0)
                pa1065.pb_us_dividend_message = "SEE ATTACHED STATEMENT";
            if (pa1065.pb_line8 != 0)
                pa1065.pb_pa_dividend_message = "SEE ATTACHED STATEMENT";
            // Each assignment chain writes the same value to two columns of one row.
            pa1065.pm1_line4a = pa1065.pm1_line4c = interest;
            pa1065.pm1_line5a = pa1065.pm1_line5d = dividend;
            pa1065.pm1_line7a = pa1065.pm1_line7e = ststcg;
            pa1065.pm1_line8a = ltstcg;
            pa1065.pm1_line8d = gainD;
            double dGain = 0;
            double.TryParse(Gain, out dGain);
            // Long-term gain less gainD less the parsed Gain. For example, 1000 − 100 − 200 gives
            // 700.
            pa1065.pm1_line8e = pa1065.pm1_line8a - pa1065.pm1_line8d - dGain;
            pa1065.pm1_line11a = pa1065.pm1_line11c = misincome;
            // Column a totals the five a-column rows. Columns c, d and e each total their own
            // rows.
            pa1065.pm1_line12a = pa1065.pm1_line4a + pa1065.pm1_line5a + pa1065.pm1_line7a + pa1065.pm1_line8a + pa1065.pm1_line11a;
            pa1065.pm1_line12c = pa1065.pm1_line4c;
            pa1065.pm1_line12d = pa1065.pm1_line8d + pa1065.pm1_line5d;
            pa1065.pm1_line12e = pa1065.pm1_line7e + pa1065.pm1_line8e;
            pa1065.pd1_line3 = pa1065.pm1_line7a;
            pa1065.pd1_line4 = pa1065.pm1_line8a;
            pa1065.pd1_line7 = pa1065.pm1_line8d;
            // Short-term plus long-term gain less gainD. For example, 200 + 1000 − 100 gives 1100.
            // That amount is then copied unchanged down to line17, so line18 (line16 − line17) is
            // always 0.
            pa1065.pd1_line8 = pa1065.pd1_line3 + pa1065.pd1_line4 - pa1065.pd1_line7;
            pa1065.pd1_line10 = pa1065.pd1_line8;
            pa1065.pd1_line12 = pa1065.pd1_line10;
            pa1065.pd1_line14 = pa1065.pd1_line12;
            pa1065.pd1_line16 = pa1065.pd1_line14;
            pa1065.pd1_line17 = pa1065.pd1_line16;
            pa1065.pd1_line18 = pa1065.pd1_line16 - pa1065.pd1_line17;
            pa1065.line3 = pa1065.pa_line8;
            pa1065.line4 = pa1065.pb_line9;
            pa1065.line5b = pa1065.pd1_line16;
            // Total income is net interest plus net dividends plus the carried gain. line12 then
            // compares distributions with that total: a line10 of 4800 and a line9 of 1930 give a
            // line12 of 2870.
            pa1065.line9 = pa1065.line3 + pa1065.line4 + pa1065.line5b;
            pa1065.line10 = lineDist;
            pa1065.line11 = pa1065.line9;
            pa1065.line12 = pa1065.line10 - pa1065.line11;
            pa1065.line15 = line15 + line15Stock;
            // One entry is added per key of Members, in Hashtable enumeration order, which is not
            // sorted by member ID.
            K1s = new ArrayList();
            DistMember m;
            foreach (int MemID in this.Members.Keys)
            {
                m = (DistMember)Members[MemID];

                CK1_PA k1 = new CK1_PA();

                // These totals are the same for every member and are only copied here.
                double totalStarting = totalStartUnits;
                double totalEnding = totalEndUnits;
                // An ending total below .003 is treated as 0, so a tiny leftover balance gives ep
                // = 0 through the guard below instead of a huge percentage.
                if (totalEnding < .003)
                    totalEnding = 0;

                double totalStartingPlusAnnounced = totalStartUnitsPlusAnnounced;
                double totalEndingPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (totalEndingPlusAnnounced < .003)
                    totalEndingPlusAnnounced = 0;

                // Each percentage is the member's units over the club total, times 100, and stays
                // 0 when the total is 0. For example, 25 of 200 ending units gives ep = 12.5.
                double sp = 0;
                if (totalStarting != 0)
                    sp = (m.StartUnits * 100.0) / totalStarting;
                double ep = 0;
                if (totalEnding != 0)
                    ep = (m.EndUnits * 100.0) / totalEnding;
                double spPlusAnnounced = 0;
                if (totalStartingPlusAnnounced != 0)
                    spPlusAnnounced = (m.StartUnitsPlusAnnounced * 100.0) / totalStartingPlusAnnounced;
                double epPlusAnnounced = 0;
                if (totalEndingPlusAnnounced != 0)
                    epPlusAnnounced = (m.EndUnitsPlusAnnounced * 100.0) / totalEndingPlusAnnounced;

                // allocations
                double a2 = GetMemberAllocation(MemID, TAccount.DIST_INTEREST);
                // Built from the same two codes as dividend so that a3 / dividend is the member's
                // dividend share.
                double a3 = GetMemberAllocation(MemID, TAccount.DIST_DIVIDEND) + GetMemberAllocation(MemID, TAccount.DIST_MMDIVIDEND);
                double a3q = GetMemberAllocation(MemID, TAccount.DIST_QDIVIDEND);
                double a4 = GetMemberAllocation(MemID, TAccount.DIST_US_STCG);
                double a4sp = GetMemberAllocation(MemID, TAccount.DIST_US_STCG_POST_55);
                double a4lp = GetMemberAllocation(MemID, TAccount.DIST_US_LTCG);
                double a4lplus = GetMemberAllocation(MemID, TAccount.DIST_US_LTCG_POST_55);
                double a4five = GetMemberAllocation(MemID, TAccount.DIST_US_5YCG);
                double a10 = GetMemberAllocation(MemID, TAccount.DIST_INCOME);
                // Charity and expense allocations are negated here and then subtracted again in
                // line16.
                double a11c = -GetMemberAllocation(MemID, TAccount.DIST_CHARITY);
                double a11d = -GetMemberAllocation(MemID, TAccount.DIST_EXPENSE);
                double a11h = GetMemberAllocation(MemID, TAccount.DIST_FOREIGN_TAX);
                double a12 = GetMemberAllocation(MemID, TAccount.DIST_TAX_FREE_INTEREST);
                double a14 = GetMemberAllocation(MemID, TAccount.DIST_EXPENSE_NODEDUCT);
                double i15 = m.CashWithdrawn;
                double i15Stock = m.StockWithdrawn;

                if (residents.ContainsKey(MemID))
                    k1.res_code = "RI";
                else
                    k1.res_code = "NR";

                k1.first_name = m.FirstName;
                k1.last_name = m.LastName;
                // Falls back to ssnmembers only when the member's SSN is empty. The value is
                // written back into the DistMember itself, not only into the K-1.
                if (m.SSN == "" && ssnmembers.ContainsKey(MemID))
                {
                    m.SSN = (string)ssnmembers[MemID];
                }
                // Splits the digits 3-2-4, so "123456789" gives "123", "45" and "6789". A shorter
                // string leaves the later parts unset; for example, six digits fill only ssn1 and
                // ssn2.
                string ssn = m.SSN.Replace("-", "");
                if (ssn.Length >= 3)
                    k1.ssn1 = ssn.Substring(0, 3);
                if (ssn.Length >= 5)
                    k1.ssn2 = ssn.Substring(3, 2);
                if (ssn.Length >= 9)
                    k1.ssn3 = ssn.Substring(5, 4); ;
                // Street1 and Street2 are always joined with a space, so an empty Street2 leaves a
                // trailing space.
                k1.address = m.Street1 + " " + m.Street2;
                k1.state = m.State;
                k1.city = m.City;
                k1.zip = m.Zip;
                // The percentage is scaled by 100, rounded to a whole number and left-padded to
                // five digits. ep 12.5 gives "01250", and ep 100 gives "10000". d1 and d2 both
                // come from ep, and d3 comes from the percentage that includes announced units.
                k1.d1 = addZeroes((ep * 100.0).ToString("0"), 5);
                k1.d2 = addZeroes((ep * 100.0).ToString("0"), 5);
                k1.d3 = addZeroes((epPlusAnnounced * 100.0).ToString("0"), 5);

                k1.club_ein1 = pa1065.club_ein1;
                k1.club_ein2 = pa1065.club_ein2;
                k1.club_name = pa1065.club_name;
                k1.club_city = pa1065.club_city;
                k1.club_state = pa1065.club_state;
                k1.club_zip = pa1065.club_zip;
                k1.club_account = AccountNum;
                // A member is marked final only when both ending percentages are below .02 in
                // absolute value, meaning the member holds almost no units at the end.
                if ((Math.Abs(ep) < .02) && (Math.Abs(epPlusAnnounced) < .02))
                    k1.c_final = true;
                else
                    k1.c_final = false;
                k1.c_amended = Amended;
                k1.c_individual = true;
                k1.c_general = true;
                // Exactly one of the two flags is set: type 1 gives partnership, and any other
                // value gives LLC.
                if (PartnershipType == 1)
                    k1.c_partnership = true;
                else
                    k1.c_llc = true;
                if (residents.ContainsKey(MemID))
                {
                    double ggD = 0;
                    double.TryParse(schedd.gain_dis, out ggD);
                    // The member's share of gain_dis is in proportion to their share of long-term
                    // gain. With ggD 100, a4lp 250 and ltstcg 1000 it is 25, which is added to
                    // line3 and taken out of line4.
                    double extraStar = ltstcg == 0 ? 0 : ggD * a4lp / ltstcg;
                    // Interest is adjusted by the member's share of the club-level PA and US
                    // adjustments. The share of pa_line4 uses a12 / txfreeint, and the share of
                    // pa_line7 uses a2 / interest. Each ratio is 0 when its denominator is 0.
                    k1.line2 = a2 + (txfreeint == 0 ? 0 : a12 / txfreeint * pa1065.pa_line4) - (interest == 0 ? 0 : a2 / interest * pa1065.pa_line7);
                    // The same pattern applies to dividends, using pb_line4 and pb_line8, plus the
                    // gain share from extraStar.
                    k1.line3 = a3 + (txfreeint == 0 ? 0 : a12 / txfreeint * pa1065.pb_line4) + extraStar - (dividend == 0 ? 0 : a3 / dividend * pa1065.pb_line8);
                    k1.line4 = a4 + a4lp - extraStar;
                    k1.line10 = i15 + i15Stock;
                    k1.line16 = a2 + a3 + a4 + a4lp + a10 - a11c - a11d + a12 - a14 - k1.line2 - k1.line3 - k1.line4;
                }
                else
                {
                    // Non-resident members get only their combined cash and stock withdrawals.
                    k1.line8 = i15 + i15Stock;
                }
                k1.memId = MemID;

                K1s.Add(k1);
            }
        }

        /// <summary>
        /// Pads on the left with zeros up to length, so "37" with length 5 gives "00037". A string
        /// already at least that long is returned unchanged.
        /// </summary>
        private string addZeroes(string line, int length)
        {
            if (line.Length < length)
            {
                int diff = length - line.Length;
                for (int i = 0; i < diff; i++)
                {
                    line = "0" + line;
                }
            }
            return line;
        }
        /// <summary>
        /// Loads the stored K-1 row for this club and member. When there is no row, a new CK1_PA
        /// with default fields is returned. A database NULL in any column throws
        /// InvalidCastException at its cast. memId is not filled from the row.
        /// </summary>
        public CK1_PA getK1_PA(int MemberID)
        {
            CK1_PA k1 = new CK1_PA();
            IDbCommand cmd =
            club.DB.Cmd(
            "select *   from " + club.DB.Prefix + "ICA_TAX07_PA_K1   where tpa2_club =      @club and tpa2_member=@member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            using (IDataReader rsK1 = cmd.ExecuteReader())
            {
                if (rsK1.Read())
                {
                    k1.first_name = (string)rsK1["tpa2_first_name"];
                    k1.last_name = (string)rsK1["tpa2_last_name"];
                    k1.ssn1 = (string)rsK1["tpa2_ssn1"];
                    k1.ssn2 = (string)rsK1["tpa2_ssn2"];
                    k1.ssn3 = (string)rsK1["tpa2_ssn3"];
                    k1.address = (string)rsK1["tpa2_address"];
                    k1.city = (string)rsK1["tpa2_city"];
                    k1.state = (string)rsK1["tpa2_state"];
                    k1.zip = (string)rsK1["tpa2_zip"];

                    k1.club_name = (string)rsK1["tpa2_club_name"];
                    k1.club_ein1 = (string)rsK1["tpa2_club_ein1"];
                    k1.club_ein2 = (string)rsK1["tpa2_club_ein2"];
                    k1.club_city = (string)rsK1["tpa2_club_city"];
                    k1.club_state = (string)rsK1["tpa2_club_state"];
                    k1.club_zip = (string)rsK1["tpa2_club_zip"];
                    k1.club_account = (string)rsK1["tpa2_club_account"];
                    k1.res_code = (string)rsK1["tpa2_res_code"];
                    k1.d1 = (string)rsK1["tpa2_d1"];
                    k1.d2 = (string)rsK1["tpa2_d2"];
                    k1.d3 = (string)rsK1["tpa2_d3"];
                    // Each amount is unboxed as decimal before it is converted to double, because
                    // a boxed decimal cannot be unboxed directly to double.
                    k1.line2 = (Double)(decimal)rsK1["tpa2_line2"];
                    k1.line3 = (Double)(decimal)rsK1["tpa2_line3"];
                    k1.line4 = (Double)(decimal)rsK1["tpa2_line4"];
                    k1.line8 = (Double)(decimal)rsK1["tpa2_line8"];
                    k1.line10 = (Double)(decimal)rsK1["tpa2_line10"];
                    k1.line16 = (Double)(decimal)rsK1["tpa2_line16"];
                    k1.c_loss = (bool)rsK1["tpa2_c_loss"];
                    k1.c_final = (bool)rsK1["tpa2_c_final"];
                    k1.c_amended = (bool)rsK1["tpa2_c_amended"];
                    k1.c_individual = (bool)rsK1["tpa2_c_individual"];
                    k1.c_general = (bool)rsK1["tpa2_c_general"];
                    k1.c_limited = (bool)rsK1["tpa2_c_limited"];
                    k1.c_partnership = (bool)rsK1["tpa2_c_partnership"];
                    k1.c_llc = (bool)rsK1["tpa2_c_llc"];
                }
            }
            return k1;
        }

        /// <summary>
        /// Reads the club's stored return the same way. When no row exists, a default C1065PA is
        /// returned, and only the first row is read if there are several.
        /// </summary>
        public C1065PA get1065_PA()
        {
            C1065PA pa1065 = new C1065PA();
            IDbCommand cmd =
            club.DB.Cmd(
            "select *   from " + club.DB.Prefix + "ICA_TAX07_PA_1065   where tpa1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader r1065 = cmd.ExecuteReader())
            {
                if (r1065.Read())
                {
                    pa1065.club_ein1 = (string)r1065["tpa1_club_ein1"];
                    pa1065.club_ein2 = (string)r1065["tpa1_club_ein2"];
                    pa1065.club_name = (string)r1065["tpa1_club_name"];
                    pa1065.pa_account = (string)r1065["tpa1_pa_account"];
                    pa1065.naic_code = (string)r1065["tpa1_naic_code"];
                    pa1065.club_address = (string)r1065["tpa1_club_address"];
                    pa1065.club_city = (string)r1065["tpa1_club_city"];
                    pa1065.club_state = (string)r1065["tpa1_club_state"];
                    pa1065.club_zip = (string)r1065["tpa1_club_zip"];
                    pa1065.start_date = (string)r1065["tpa1_start_date"];
                    pa1065.line3 = (Double)(decimal)r1065["tpa1_line3"];
                    pa1065.line4 = (Double)(decimal)r1065["tpa1_line4"];
                    pa1065.line5b = (Double)(decimal)r1065["tpa1_line5b"];
                    pa1065.line9 = (Double)(decimal)r1065["tpa1_line9"];
                    pa1065.line10 = (Double)(decimal)r1065["tpa1_line10"];
                    pa1065.line11 = (Double)(decimal)r1065["tpa1_line11"];
                    pa1065.line12 = (Double)(decimal)r1065["tpa1_line12"];
                    pa1065.line15 = (Double)(decimal)r1065["tpa1_line15"];
                    pa1065.c_p65 = (bool)r1065["tpa1_c_p65"];
                    pa1065.c_cash = (bool)r1065["tpa1_c_cash"];
                    pa1065.c_initial = (bool)r1065["tpa1_c_initial"];
                    pa1065.c_final = (bool)r1065["tpa1_c_final"];
                    pa1065.c_addresschange = (bool)r1065["tpa1_c_addresschange"];
                    pa1065.c_amended = (bool)r1065["tpa1_c_amended"];
                    pa1065.c2 = (bool)r1065["tpa1_c2"];
                    pa1065.c3 = (bool)r1065["tpa1_c3"];
                    pa1065.c4 = (bool)r1065["tpa1_c4"];
                    pa1065.c5 = (bool)r1065["tpa1_c5"];
                    pa1065.c6 = (bool)r1065["tpa1_c6"];
                    pa1065.c7 = (bool)r1065["tpa1_c7"];
                    pa1065.c8 = (bool)r1065["tpa1_c8"];
                    pa1065.c9 = (bool)r1065["tpa1_c9"];
                    pa1065.c10 = (bool)r1065["tpa1_c10"];
                    pa1065.c11 = (bool)r1065["tpa1_c11"];
                    pa1065.pa_line1 = (Double)(decimal)r1065["tpa1_pa_line1"];
                    pa1065.pa_line3 = (Double)(decimal)r1065["tpa1_pa_line3"];
                    pa1065.pa_line4 = (Double)(decimal)r1065["tpa1_pa_line4"];
                    pa1065.pa_line6 = (Double)(decimal)r1065["tpa1_pa_line6"];
                    pa1065.pa_line7 = (Double)(decimal)r1065["tpa1_pa_line7"];
                    pa1065.pa_line8 = (Double)(decimal)r1065["tpa1_pa_line8"];
                    pa1065.pa_us_interest_message = (string)r1065["tpa1_pa_us_interest_message"];
                    pa1065.pa_pa_interest_message = (string)r1065["tpa1_pa_pa_interest_message"];
                    pa1065.pb_line1 = (Double)(decimal)r1065["tpa1_pb_line1"];
                    pa1065.pb_line3 = (Double)(decimal)r1065["tpa1_pb_line3"];
                    pa1065.pb_line4 = (Double)(decimal)r1065["tpa1_pb_line4"];
                    pa1065.pb_line6 = (Double)(decimal)r1065["tpa1_pb_line6"];
                    pa1065.pb_line7 = (Double)(decimal)r1065["tpa1_pb_line7"];
                    pa1065.pb_line8 = (Double)(decimal)r1065["tpa1_pb_line8"];
                    pa1065.pb_line9 = (Double)(decimal)r1065["tpa1_pb_line9"];
                    pa1065.pb_us_dividend_message = (string)r1065["tpa1_pb_us_dividend_message"];
                    pa1065.pb_pa_dividend_message = (string)r1065["tpa1_pb_pa_dividend_message"];
                    pa1065.pd1_line3 = (Double)(decimal)r1065["tpa1_pd1_line3"];
                    pa1065.pd1_line4 = (Double)(decimal)r1065["tpa1_pd1_line4"];
                    pa1065.pd1_line7 = (Double)(decimal)r1065["tpa1_pd1_line7"];
                    pa1065.pd1_line8 = (Double)(decimal)r1065["tpa1_pd1_line8"];
                    pa1065.pd1_line10 = (Double)(decimal)r1065["tpa1_pd1_line10"];
                    pa1065.pd1_line12 = (Double)(decimal)r1065["tpa1_pd1_line12"];
                    pa1065.pd1_line14 = (Double)(decimal)r1065["tpa1_pd1_line14"];
                    pa1065.pd1_line16 = (Double)(decimal)r1065["tpa1_pd1_line16"];
                    pa1065.pd1_line17 = (Double)(decimal)r1065["tpa1_pd1_line17"];
                    pa1065.pd1_line18 = (Double)(decimal)r1065["tpa1_pd1_line18"];
                    pa1065.pd2_c_blank = (bool)r1065["tpa1_pd2_c_blank"];
                    pa1065.pd3_c_blank = (bool)r1065["tpa1_pd3_c_blank"];
                    pa1065.pd4_c_blank = (bool)r1065["tpa1_pd4_c_blank"];
                    pa1065.pm1_line4a = (Double)(decimal)r1065["tpa1_pm1_line4a"];
                    pa1065.pm1_line4c = (Double)(decimal)r1065["tpa1_pm1_line4c"];
                    pa1065.pm1_line5a = (Double)(decimal)r1065["tpa1_pm1_line5a"];
                    pa1065.pm1_line5d = (Double)(decimal)r1065["tpa1_pm1_line5d"];
                    pa1065.pm1_line7a = (Double)(decimal)r1065["tpa1_pm1_line7a"];
                    pa1065.pm1_line7e = (Double)(decimal)r1065["tpa1_pm1_line7e"];
                    pa1065.pm1_line8a = (Double)(decimal)r1065["tpa1_pm1_line8a"];
                    pa1065.pm1_line8d = (Double)(decimal)r1065["tpa1_pm1_line8d"];
                    pa1065.pm1_line8e = (Double)(decimal)r1065["tpa1_pm1_line8e"];
                    pa1065.pm1_line11a = (Double)(decimal)r1065["tpa1_pm1_line11a"];
                    pa1065.pm1_line11c = (Double)(decimal)r1065["tpa1_pm1_line11c"];
                    pa1065.pm1_line12a = (Double)(decimal)r1065["tpa1_pm1_line12a"];
                    pa1065.pm1_line12c = (Double)(decimal)r1065["tpa1_pm1_line12c"];
                    pa1065.pm1_line12d = (Double)(decimal)r1065["tpa1_pm1_line12d"];
                    pa1065.pm1_line12e = (Double)(decimal)r1065["tpa1_pm1_line12e"];
                }
            }
            return pa1065;
        }
        /// <summary>
        /// Runs the same query as get1065_PA but only checks whether a first row exists.
        /// </summary>
        public Boolean AlreadyGenerated_PA()
        {
            IDbCommand cmd =
            club.DB.Cmd(
            "select *   from " + club.DB.Prefix + "ICA_TAX07_PA_1065   where tpa1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader r1065 = cmd.ExecuteReader())
            {
                if (r1065.Read())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes one K-1 row. The table prefix is joined into the SQL text, while every value is
        /// passed as a parameter.
        /// </summary>
        private void InsertK1_PA(CK1_PA k1)
        {
            int memId = k1.memId;
            IDbCommand ins = 
            club.DB.Cmd(
            "insert into " + club.DB.Prefix + "ICA_TAX07_PA_K1 (" + 
            "    tpa2_club          , " + 
            "	tpa2_member        , " + 
            "   tpa2_first_name   , " + 
            "	tpa2_last_name   , " + 
            "   tpa2_ssn1   , " + 
            "   tpa2_ssn2   , " + 
            "   tpa2_ssn3   , " + 
            "   tpa2_address   , " + 
            "   tpa2_city   , " + 
            "   tpa2_state   , " + 
            "   tpa2_zip   , " + 
            "   tpa2_club_name   , " + 
            "   tpa2_club_ein1   , " + 
            "   tpa2_club_ein2   , " + 
            "   tpa2_club_city   , " + 
            "   tpa2_club_state   , " + 
            "   tpa2_club_zip   , " + 
            "   tpa2_club_account   , " + 
            "   tpa2_res_code   , " + 
            "   tpa2_d1   , " + 
            "   tpa2_d2   , " + 
            "   tpa2_d3   , " + 
            "   tpa2_line2   , " + 
            "   tpa2_line3   , " + 
            "   tpa2_line4   , " + 
            "   tpa2_line8   , " + 
            "   tpa2_line10   , " +
            "   tpa2_line16   , " +
            "   tpa2_c_loss   , " + 
            "   tpa2_c_final   , " + 
            "   tpa2_c_amended   , " + 
            "   tpa2_c_individual   , " + 
            "   tpa2_c_general   , " + 
            "   tpa2_c_limited   , " + 
            "   tpa2_c_partnership   , " + 
            "   tpa2_c_llc)   " + 
            " values (   " +
            "    @club          , " +
            "	@member        , " +
            "   @first_name   , " +
            "	@last_name   , " +
            "   @ssn1   , " +
            "   @ssn2   , " +
            "   @ssn3   , " +
            "   @address   , " + 
            "   @city   , " + 
            "   @state   , " + 
            "   @zip   , " + 
            "   @club_name   , " + 
            "   @club_ein1   , " + 
            "   @club_ein2   , " + 
            "   @club_city   , " + 
            "   @club_state   , " + 
            "   @club_zip   , " + 
            "   @club_account   , " +
            "   @res_code   , " +
            "   @d1   , " +
            "   @d2   , " +
            "   @d3   , " +
            "   @line2   , " +
            "   @line3   , " +
            "   @line4   , " +
            "   @line8   , " +
            "   @line10   , " + 
            "   @line16   , " + 
            "   @c_loss   , " +
            "   @c_final   , " +
            "   @c_amended   , " +
            "   @c_individual   , " +
            "   @c_general   , " +
            "   @c_limited   , " +
            "   @c_partnership   , " +
            "   @c_llc) ");

            club.DB.Param(ins, "@club", club.ID);
            club.DB.Param(ins, "@member", memId);
            // Every text field is bound with the same 100-length StringFormat.
            club.DB.Param(ins, "@first_name", new StringFormat(100), k1.first_name);
            club.DB.Param(ins, "@last_name", new StringFormat(100), k1.last_name);
            club.DB.Param(ins, "@ssn1", new StringFormat(100), k1.ssn1);
            club.DB.Param(ins, "@ssn2", new StringFormat(100), k1.ssn2);
            club.DB.Param(ins, "@ssn3", new StringFormat(100), k1.ssn3);
            club.DB.Param(ins, "@address", new StringFormat(100), k1.address);
            club.DB.Param(ins, "@city", new StringFormat(100), k1.city);
            club.DB.Param(ins, "@state", new StringFormat(100), k1.state);
            club.DB.Param(ins, "@zip", new StringFormat(100), k1.zip);
            club.DB.Param(ins, "@club_name", new StringFormat(100), k1.club_name);
            club.DB.Param(ins, "@club_ein1", new StringFormat(100), k1.club_ein1);
            club.DB.Param(ins, "@club_ein2", new StringFormat(100), k1.club_ein2);
            club.DB.Param(ins, "@club_city", new StringFormat(100), k1.club_city);
            club.DB.Param(ins, "@club_state", new StringFormat(100), k1.club_state);
            club.DB.Param(ins, "@club_zip", new StringFormat(100), k1.club_zip);
            club.DB.Param(ins, "@club_account", new StringFormat(100), k1.club_account);
            club.DB.Param(ins, "@res_code", new StringFormat(100), k1.res_code);
            club.DB.Param(ins, "@d1", new StringFormat(100), k1.d1);
            club.DB.Param(ins, "@d2", new StringFormat(100), k1.d2);
            club.DB.Param(ins, "@d3", new StringFormat(100), k1.d3);
            // The explicit double-to-decimal conversion throws OverflowException for NaN, infinity
            // or a value outside the decimal range before the insert runs.
            club.DB.Param(ins, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
            club.DB.Param(ins, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
            club.DB.Param(ins, "@line4", new DecimalFormat(19, 6), (decimal)k1.line4);
            club.DB.Param(ins, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
            club.DB.Param(ins, "@line10", new DecimalFormat(19, 6), (decimal)k1.line10);
            club.DB.Param(ins, "@line16", new DecimalFormat(19, 6), (decimal)k1.line16);
            club.DB.Param(ins, "@c_loss", k1.c_loss);
            club.DB.Param(ins, "@c_final", k1.c_final);
            club.DB.Param(ins, "@c_amended", k1.c_amended);
            club.DB.Param(ins, "@c_individual", k1.c_individual);
            club.DB.Param(ins, "@c_general", k1.c_general);
            club.DB.Param(ins, "@c_limited", k1.c_limited);
            club.DB.Param(ins, "@c_partnership", k1.c_partnership);
            club.DB.Param(ins, "@c_llc", k1.c_llc);
            // Executes a plain insert. Nothing here checks for an existing row for this club and
            // member first.
            ins.ExecuteNonQuery();
        }
	}
}
