/*
 * Runs the 2006 tax report printer on a two-member trading club and checks the federal and state
 * forms it builds. Each test opens a temporary database, builds the club with TaxYearClub.Trading,
 * and then calls one Calculate method. The federal test computes the return once and then reads it
 * back through a fresh printer. The state theory runs one case per state and checks the club
 * totals and each member's share. Every expected amount follows from dividends 100 plus a 500
 * gain, which makes 600, split 25% to Ann and 75% to Bob.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// Tax year 2006 (ReportTaxPrinter2006), on the trading club of TaxYearClub (TaxYearTests.cs):
    /// dividends 100 and a 500 short-term gain, Ann 25% and Bob 75% all year.
    /// </summary>
    public class TaxYear2006Tests {
        /// <summary>
        /// The same identifier goes to every Calculate call, so each form is filed under the club's
        /// own number.
        /// </summary>
        private const string EIN = TaxYearClub.EIN;

        [Fact]
        public void FederalReturn_IsStoredWithEachMembersShare() {
            // Each case gets its own temporary database, and the using block disposes of it when
            // the case ends.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2006, out ann, out bob);
                // This printer is built with false as its second argument and only calculates. The
                // empty Hashtable passes no per-member extras.
                new ReportTaxPrinter2006(club, false).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", new DateTime(2006, 1, 1),
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, false, "", false, false, "Ogden", false, 0, new Hashtable());

                // A fresh printer built on the same club must report the return as already
                // generated. That shows the first printer saved its figures instead of holding
                // them only in memory.
                ReportTaxPrinter2006 report = new ReportTaxPrinter2006(club);
                Assert.True(report.AlreadyGenerated());
                ReportTaxPrinter2006.C1065 f1065 = report.get1065();
                // f4_1 is expected to be 600, the 100 of dividends plus the 500 gain.
                Assert.Equal(new[] { "100", "500", "100", "600", "2" }, new[] { f1065.f3_13, f1065.f3_17, f1065.f3_55, f1065.f4_1, f1065.f1_15 });
                Assert.Equal(new[] { "12", "3456789" }, new[] { f1065.f1_58, f1065.f1_9 });
                Assert.True(f1065.c1_1);
                Assert.Equal("500.00", report.getSchedD().stcg_all);
                // Each K-1 is looked up by member ID from the saved return.
                ReportTaxPrinter2006.C1065K1 annK1 = report.get1065K1(ann.ID), bobK1 = report.get1065K1(bob.ID);
                // Ann gets 25% of 100 dividends, which is 25, and 25% of the 500 gain, which is
                // 125. The trailing spaces in two of the strings are part of the expected text.
                Assert.Equal(new[] { "123456789", "25.00", "25.00 ", "125.00 " }, new[] { annK1.f1_6, annK1.f1_16, annK1.f1_34, annK1.f1_36 });
                // Bob's f1_6 is expected to be empty. At 75% he gets 75 of the dividends and 375
                // of the gain.
                Assert.Equal(new[] { "", "75.00", "75.00 ", "375.00 " }, new[] { bobK1.f1_6, bobK1.f1_16, bobK1.f1_34, bobK1.f1_36 });
            }
        }

        [Fact]
        public void NewJerseyReturn_CarriesTheClubsOwnStartDate() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2006, out ann, out bob);
                ReportTaxPrinter2006 rep = new ReportTaxPrinter2006(club);
                // The start date passed here is 15 March 1998, not a date in the tax year.
                rep.CalculateReportNJ(club.Name, EIN, "1 Main St", "Town", "NJ", "12345", new DateTime(1998, 3, 15), 1, false, false, false, false, "", "", "", "",
                    new Hashtable(), TaxYearClub.Residents(ann));
                // The comparison uses ToShortDateString, so the expected text follows the current
                // culture's date format.
                Assert.Equal(new DateTime(1998, 3, 15).ToShortDateString(), rep.get1065_NJ().club_start_date);
            }
        }

        /// <summary>
        /// Eleven states are listed, and each one has its own case in the switch below.
        /// </summary>
        [Theory]
        [InlineData("AZ"), InlineData("CA"), InlineData("CO"), InlineData("GA"), InlineData("MA"), InlineData("MD")]
        [InlineData("MN"), InlineData("MO"), InlineData("NJ"), InlineData("NY"), InlineData("PA")]
        public void StateReturn_IsStoredWithEachMembersShare(string state) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2006, out ann, out bob);
                // Ann lives in the state, Bob does not.
                Hashtable residents = TaxYearClub.Residents(ann), none = new Hashtable();
                DateTime start = new DateTime(2006, 1, 1);
                string name = club.Name;
                ReportTaxPrinter2006 rep = new ReportTaxPrinter2006(club);
                ArrayList k1s;
                // Each state method takes its own argument list. The same printer then returns
                // that state's forms through its get methods.
                switch (state) {
                case "AZ":
                    // Arizona counts one resident and one nonresident, and it stores shares as
                    // fractions, such as 0.25 for Ann.
                    rep.CalculateReportAZ(name, EIN, "1 Main St", "Town", state, "12345", start, false, "", "", false, "", false, "", "", "", "", false, none, residents);
                    Assert.Equal(new[] { 1, 1 }, new[] { rep.get165_AZ().num_of_partners_r, rep.get165_AZ().num_of_partners_nr });
                    Assert.Equal(new object[] { 0.25, true }, new object[] { rep.get165K1_AZ(ann.ID).line2, rep.get165K1_AZ(ann.ID).resident });
                    Assert.Equal(0.75, rep.get165K1_AZ(bob.ID).line2);
                    break;
                case "CA":
                    rep.CalculateReportCA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, false, false, false, false, false, false, false, false, false, 0, 0, 0, 0, none, residents);
                    // The IDs are sorted before the comparison, so the expected order assumes
                    // Ann's ID is lower than Bob's.
                    Assert.Equal(new[] { ann.ID, bob.ID }, rep.MembersWithK1s_CA().Cast<Member>().Select(m => m.ID).OrderBy(id => id));
                    ReportTaxPrinter2006.C565 i565;
                    ReportTaxPrinter2006.CSchedD schedD;
                    // A second printer runs the same calculation through the overload with out
                    // parameters. That overload returns the form, Schedule D and K-1 objects
                    // directly.
                    new ReportTaxPrinter2006(club).CalculateReportCA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, false, false, false, false, false, false, false, false, false, 0, 0, 0, 0, none, residents, out i565, out schedD, out k1s);
                    Assert.Equal(new[] { "100", "500", "600" }, new[] { i565.f3_13, i565.f3_17, i565.f4_1 });
                    ReportTaxPrinter2006.C565K1 annCA = k1s.Cast<ReportTaxPrinter2006.C565K1>().Single(k => k.memId == ann.ID);
                    Assert.Equal(new[] { "25.00", "125.00" }, new[] { annCA.f1_34, annCA.f1_36 });
                    // California's Schedule D lists every sale with the long-term ones.
                    ReportTaxPrinter2006.CSchedDrecord sale = (ReportTaxPrinter2006.CSchedDrecord)schedD.ltcgRecords[0];
                    // The sale's 500.00 gain is the 1,500.00 in d less the 1,000.00 in e.
                    Assert.Equal(new[] { "XYZ Corp", "1,500.00", "1,000.00", "500.00" }, new[] { sale.a, sale.d, sale.e, sale.f });
                    break;
                case "CO":
                    rep.CalculateReportCO(name, EIN, "1 Main St", "Town", state, "12345", "", start, false, false, "", "", "", none);
                    // Colorado's f1_4 holds the club's total of 600, while its records keep the 25
                    // and 75 percentages.
                    Assert.Equal(600, rep.get106_CO().f1_4);
                    Assert.Equal(new[] { 25.0, 75.0 }, new[] { rep.get106record_CO(ann.ID).percent, rep.get106record_CO(bob.ID).percent });
                    break;
                case "GA":
                    // Georgia takes the residents table before the empty one, unlike the other
                    // states.
                    rep.CalculateReportGA(name, EIN, "1 Main St", "Town", state, "12345", "", "", "", false, false, "", "", "", "", false, residents, none);
                    ReportTaxPrinter2006.C700GA i700 = rep.get700_GA();
                    Assert.Equal(new[] { "100", "500", "600" }, new[] { i700.f3_6, i700.f3_7, i700.f3_14 });
                    Assert.Equal(new[] { "25", "75" }, new[] { rep.get700K1_GA(ann.ID).f5, rep.get700K1_GA(bob.ID).f5 });
                    break;
                case "MA":
                    rep.CalculateReportMA(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, false, false, "", "", "", none, residents);
                    Assert.Equal(new[] { "10000", "50000" }, new[] { rep.getF3_MA().f15, rep.getF3_MA().f22 });
                    // On Ann's Massachusetts K-1, f26 is 150, which is her 25 of dividends plus
                    // her 125 of gain.
                    Assert.Equal(new[] { "25", "125", "150" }, new[] { rep.getK1_MA(ann.ID).f10, rep.getK1_MA(ann.ID).f14, rep.getK1_MA(ann.ID).f26 });
                    // Bob's f26 is 450, which is 75 plus 375.
                    Assert.Equal("450", rep.getK1_MA(bob.ID).f26);
                    break;
                case "MD":
                    rep.CalculateReportMD(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, "", "", false, "", "", none, residents);
                    Assert.Equal(new[] { 600.0, 1 }, new[] { rep.get510_MD().line2, rep.get510_MD().residents });
                    // Despite the field's name, percent holds dollar shares of the 600 total: 25%
                    // gives 150 and 75% gives 450.
                    Assert.Equal(new[] { 150.0, 450.0 }, new[] { rep.get510record_MD(ann.ID).percent, rep.get510record_MD(bob.ID).percent });
                    break;
                case "MN":
                    rep.CalculateReportMN(name, EIN, "1 Main St", "Town", state, "12345", start, "", "", false, false, false, "", "", none);
                    Assert.Equal(2, rep.getM3_MN().num_of_partners);
                    Assert.Equal(new[] { 25.0, 75.0 }, new[] { rep.getKPI_MN(ann.ID).share, rep.getKPI_MN(bob.ID).share });
                    break;
                case "MO":
                    rep.CalculateReportMO(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, "", "", none, residents);
                    // Only the nonresident gets a schedule.
                    Assert.Equal(new[] { "600", "450" }, new[] { rep.getK1_MO(bob.ID).line5, rep.getK1_MO(bob.ID).line5_k1 });
                    // Ann, as a resident, gets an empty line5_k1.
                    Assert.Equal("", rep.getK1_MO(ann.ID).line5_k1);
                    break;
                case "NJ":
                    rep.CalculateReportNJ(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, false, false, "", "", "", "", none, residents);
                    ReportTaxPrinter2006.C1065NJ nj = rep.get1065_NJ();
                    Assert.Equal(new[] { "100.00", "500.00", "600.00" }, new[] { nj.line6, nj.line8, nj.line21 });
                    // Ann is marked RI as a resident with 150. Bob on the next line is marked NR
                    // with 450.
                    Assert.Equal(new[] { "RI", "150.00" }, new[] { rep.getK1_NJ(ann.ID).res_status, rep.getK1_NJ(ann.ID).line1 });
                    Assert.Equal(new[] { "NR", "450.00" }, new[] { rep.getK1_NJ(bob.ID).res_status, rep.getK1_NJ(bob.ID).line1 });
                    break;
                case "NY":
                    rep.CalculateReportNY(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, false, false, "", "", "", none, residents, none, none);
                    ReportTaxPrinter2006.C204NY ny = rep.get204_NY();
                    // Both members are counted as partners on the New York form, resident or not.
                    Assert.Equal(2, ny.getNumOfPartners());
                    break;
                case "PA":
                    // The return carries the club's own start date, not the tax year's.
                    rep.CalculateReportPA(name, EIN, "1 Main St", "Town", state, "12345", new DateTime(1998, 3, 15), 1, "", false, false, false, false, "", "", "", "", "",
                        false, false, false, false, false, false, false, false, false, false, none, residents);
                    // The stored PA row is read back with a raw query, using the club's table
                    // prefix and a @club parameter.
                    IDbCommand cmd = club.DB.Cmd("select tpa1_start_date from " + club.DB.Prefix + "ICA_TAX06_PA_1065 where tpa1_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    // The date is stored as two-digit month, two-digit day and four-digit year, so
                    // 15 March 1998 becomes "03151998".
                    Assert.Equal("03151998", cmd.ExecuteScalar());
                    ReportTaxPrinter2006.C1065PA pa;
                    // A fresh printer reruns the calculation with the tax-year start, this time
                    // through the overload with out parameters, to check the amounts.
                    new ReportTaxPrinter2006(club).CalculateReportPA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, "", "", "", "", "",
                        false, false, false, false, false, false, false, false, false, false, none, residents, out pa, out k1s);
                    // The whole numbers in this array are converted to double to match pa's
                    // fields.
                    Assert.Equal(new[] { 100.0, 500, 600 }, new[] { pa.line4, pa.line5b, pa.line9 });
                    ReportTaxPrinter2006.CK1_PA annPA = k1s.Cast<ReportTaxPrinter2006.CK1_PA>().Single(k => k.memId == ann.ID);
                    // An object array lets the residence code string and the two double amounts be
                    // compared in one assertion.
                    Assert.Equal(new object[] { "RI", 25.0, 125.0 }, new object[] { annPA.res_code, annPA.line3, annPA.line4 });
                    Assert.Equal("NR", k1s.Cast<ReportTaxPrinter2006.CK1_PA>().Single(k => k.memId == bob.ID).res_code);
                    break;
                }
            }
        }
    }
}
