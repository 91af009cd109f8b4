/*
 * Runs the 2009 tax printer over a two-member trading club built by TaxYearClub.Trading and checks
 * the computed form fields against the club's 100 of dividends and 500 short-term gain, split 25%
 * and 75%. The federal test computes with one printer instance and reads the result back through a
 * new instance made from the club alone, so it proves the result outlives the instance that
 * computed it. The state theory runs one CalculateReport method per state, always with a residents
 * table that marks only Ann. It then reads that state's forms back through the printer's getters.
 * Each case opens its own temporary database in a using block, so no case sees another's data.
 */
using System;
using System.Collections;
using System.Linq;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// Tax year 2009 (ReportTaxPrinter2009, used by the 2009 federal printer), on the trading club of
    /// TaxYearClub (TaxYearTests.cs): dividends 100 and a 500 short-term gain, Ann 25% and Bob 75%
    /// all year.
    /// </summary>
    public class TaxYear2009Tests {
        /// <summary>
        /// The club's EIN comes from TaxYearClub, so the EIN pieces asserted on the 1065 match
        /// whatever the club was built with.
        /// </summary>
        private const string EIN = TaxYearClub.EIN;

        [Fact]
        public void FederalReturn_IsStoredWithEachMembersShare() {
            // Disposing the factory at the end of the block releases the temporary database.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                // Trading builds the 2009 club with its trades and income and hands back both
                // members through out parameters.
                DesktopClub club = TaxYearClub.Trading(db, 2009, out ann, out bob);
                // This instance only computes and is then dropped; everything asserted below is
                // read through the separate instance made on the next line.
                new ReportTaxPrinter2009(club, false).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", new DateTime(2009, 1, 1),
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, "", false, "", false, "", "", "Ogden", false, 0, new Hashtable());

                // The one-argument constructor computes nothing itself, so AlreadyGenerated being
                // true shows CalculateReport left its result behind for later readers.
                ReportTaxPrinter2009 report = new ReportTaxPrinter2009(club);
                Assert.True(report.AlreadyGenerated());
                ReportTaxPrinter2009.C1065 f1065 = report.get1065();
                // Worked numbers: dividends 100 appear on both f3_13 and f3_55, the gain 500 on
                // f3_17, total income 600 = 100 + 500 on f4_1, and the member count 2 on f1_15,
                // all as whole-number strings.
                Assert.Equal(new[] { "100", "500", "100", "600", "2" }, new[] { f1065.f3_13, f1065.f3_17, f1065.f3_55, f1065.f4_1, f1065.f1_15 });
                // The EIN is stored split, as a two-digit prefix and the remaining seven digits.
                Assert.Equal(new[] { "12", "3456789" }, new[] { f1065.f1_58, f1065.f1_9 });
                Assert.True(f1065.c1_1);
                // Schedule D keeps two decimals for the same 500 that the 1065 shows as a whole
                // number.
                Assert.Equal("500.00", report.getSchedD().stcg_all);
                ReportTaxPrinter2009.C1065K1 annK1 = report.get1065K1(ann.ID), bobK1 = report.get1065K1(bob.ID);
                // Ann's K-1 has her SSN without dashes, 25.00 percent, dividends 25 = 25% of 100
                // and gain 125 = 25% of 500; the amount fields end in a space, so the expected
                // strings must keep it.
                Assert.Equal(new[] { "123456789", "25.00", "25.00 ", "125.00 " }, new[] { annK1.f1_6, annK1.f1_16, annK1.f1_34, annK1.f1_36 });
                // Bob has no SSN, so f1_6 is empty; his shares are 75 = 75% of 100 and 375 = 75%
                // of 500.
                Assert.Equal(new[] { "", "75.00", "75.00 ", "375.00 " }, new[] { bobK1.f1_6, bobK1.f1_16, bobK1.f1_34, bobK1.f1_36 });
                // MembersWithK1s is a non-generic collection, hence Cast; the ids are sorted, so
                // this passes only while Ann's ID is lower than Bob's.
                Assert.Equal(new[] { ann.ID, bob.ID }, report.MembersWithK1s().Cast<Member>().Select(m => m.ID).OrderBy(id => id));
            }
        }

        /// <summary>
        /// Each inline state picks one branch of the switch below; a state without a case would
        /// pass without asserting anything.
        /// </summary>
        [Theory]
        [InlineData("CA"), InlineData("CO"), InlineData("IN"), InlineData("MA"), InlineData("MN")]
        [InlineData("MO"), InlineData("NJ"), InlineData("NY"), InlineData("PA"), InlineData("WI")]
        public void StateReturn_IsStoredWithEachMembersShare(string state) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2009, out ann, out bob);
                // Ann lives in the state, Bob does not.
                Hashtable residents = TaxYearClub.Residents(ann), none = new Hashtable();
                // The start of the tax year is passed only to the state methods whose signatures
                // take a date.
                DateTime start = new DateTime(2009, 1, 1);
                string name = club.Name;
                // Unlike the federal test, one instance both computes and answers the getters,
                // except in the PA case.
                ReportTaxPrinter2009 rep = new ReportTaxPrinter2009(club);
                switch (state) {
                case "CA":
                    // The two Hashtables sit last, with the empty one before the residents table,
                    // as in most of the state calls below.
                    rep.CalculateReportCA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, false, false, false, false, false, false, false, false, false, 0, 0, 0, 0, none, residents);
                    ReportTaxPrinter2009.C565 i565 = rep.get565_CA();
                    // The state form repeats the federal figures: 100, 500 and 600 = 100 + 500.
                    Assert.Equal(new[] { "100", "500", "600" }, new[] { i565.f3_13, i565.f3_17, i565.f4_1 });
                    // Ann's state K-1 shows her dividend share 25 and gain share 125 with two
                    // decimals and, unlike the federal K-1, no trailing space.
                    Assert.Equal(new[] { "25.00", "125.00" }, new[] { rep.get565K1_CA(ann.ID).f1_34, rep.get565K1_CA(ann.ID).f1_36 });
                    Assert.Equal("375.00", rep.get565K1_CA(bob.ID).f1_36);
                    // stcgRecords holds untyped objects, so the first record needs a cast.
                    ReportTaxPrinter2009.CSchedDrecord sale = (ReportTaxPrinter2009.CSchedDrecord)rep.getSchedD_CA().stcgRecords[0];
                    // The sale is reported as proceeds 1,500.00 less cost 1,000.00 for a gain of
                    // 500.00, with thousands separators.
                    Assert.Equal(new[] { "XYZ Corp", "1,500.00", "1,000.00", "500.00" }, new[] { sale.a, sale.d, sale.e, sale.f });
                    break;
                case "CO":
                    rep.CalculateReportCO(name, EIN, "1 Main St", "Town", state, "12345", "", start, false, false, false, "", "", "", none);
                    // Colorado's form keeps amounts as numbers, so the total 600 is compared as a
                    // number, not a string.
                    Assert.Equal(600, rep.get106_CO().f1_4);
                    Assert.Equal(new[] { 25.0, 75.0 }, new[] { rep.get106record_CO(ann.ID).percent, rep.get106record_CO(bob.ID).percent });
                    break;
                case "IN":
                    rep.CalculateReportIN(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, false, false, false, "", "", "", "", "", none, residents);
                    Assert.Equal(600, rep.get65_IN().line1);
                    // Ann, the resident, gets line14 150 = 25 + 125, her whole share of income.
                    Assert.Equal(new[] { 25.0, 150.0 }, new[] { rep.getK1_IN(ann.ID).percentage, rep.getK1_IN(ann.ID).line14 });
                    // Bob, who is not in the residents table, gets 0 on the same line.
                    Assert.Equal(new[] { 75.0, 0 }, new[] { rep.getK1_IN(bob.ID).percentage, rep.getK1_IN(bob.ID).line14 });
                    break;
                case "MA":
                    rep.CalculateReportMA(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, false, false, "", "", "", none, residents);
                    Assert.Equal(new[] { "10000", "50000" }, new[] { rep.getF3_MA().f15, rep.getF3_MA().f22 });
                    // Massachusetts K-1 amounts are whole-number strings: 25, 125 and 150 = 25 +
                    // 125.
                    Assert.Equal(new[] { "25", "125", "150" }, new[] { rep.getK1_MA(ann.ID).f10, rep.getK1_MA(ann.ID).f14, rep.getK1_MA(ann.ID).f26 });
                    // Bob's total is 450 = 75 + 375.
                    Assert.Equal("450", rep.getK1_MA(bob.ID).f26);
                    break;
                case "MN":
                    rep.CalculateReportMN(name, EIN, "1 Main St", "Town", state, "12345", start, "", "", false, false, false, "", "", none);
                    // num_of_partners counts both members.
                    Assert.Equal(2, rep.getM3_MN().num_of_partners);
                    Assert.Equal(new[] { 25.0, 75.0 }, new[] { rep.getKPI_MN(ann.ID).share, rep.getKPI_MN(bob.ID).share });
                    break;
                case "MO":
                    rep.CalculateReportMO(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, "", "", none, residents);
                    // Only the nonresident gets a schedule.
                    Assert.Equal(new[] { "600", "450" }, new[] { rep.getK1_MO(bob.ID).line5, rep.getK1_MO(bob.ID).line5_k1 });
                    // Ann is a resident, so her share line stays empty.
                    Assert.Equal("", rep.getK1_MO(ann.ID).line5_k1);
                    break;
                case "NJ":
                    rep.CalculateReportNJ(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, false, false, "", "", "", "", "", "", "", none, residents);
                    ReportTaxPrinter2009.C1065NJ nj = rep.get1065_NJ();
                    // New Jersey writes two-decimal strings: dividends 100, gain 500, total 600.
                    Assert.Equal(new[] { "100.00", "500.00", "600.00" }, new[] { nj.line6, nj.line8, nj.line21 });
                    // Residency decides res_status: RI for Ann, who is in the table, and NR for
                    // Bob; line1 is 150 = 25% of 600.
                    Assert.Equal(new[] { "RI", "150.00" }, new[] { rep.getK1_NJ(ann.ID).res_status, rep.getK1_NJ(ann.ID).line1 });
                    Assert.Equal(new[] { "NR", "450.00" }, new[] { rep.getK1_NJ(bob.ID).res_status, rep.getK1_NJ(bob.ID).line1 });
                    break;
                case "NY":
                    rep.CalculateReportNY(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, false, false, "", false, "", "", none, residents, none, none, none);
                    ReportTaxPrinter2009.C204NY ny = rep.get204_NY();
                    // The array mixes 100.0 with integers, which makes it double[] to match the
                    // form's numeric lines.
                    Assert.Equal(new[] { 100.0, 500, 600 }, new[] { ny.line92, ny.line94, ny.line106 });
                    break;
                case "PA":
                    // This overload is given the preparer SSN with dashes and returns nothing; the
                    // assertions use the out-parameter overload on the next call.
                    rep.CalculateReportPA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, "", "", "", "", "",
                        false, false, false, false, false, false, false, false, false, false, "123-45-6789", none, residents);
                    ReportTaxPrinter2009.C1065PA pa;
                    ArrayList k1s;
                    // A fresh instance is run through the out-parameter overload with the same
                    // answers, which hands back the form and the K-1 list directly.
                    new ReportTaxPrinter2009(club).CalculateReportPA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, "", "", "", "", "",
                        false, false, false, false, false, false, false, false, false, false, "123-45-6789", none, residents, out pa, out k1s);
                    Assert.Equal(new[] { 100.0, 500, 600 }, new[] { pa.line4, pa.line5b, pa.line9 });
                    // The preparer SSN entered as 123-45-6789 comes back with its dashes removed.
                    Assert.Equal("123456789", pa.preparer_ssn);
                    // Single throws unless the list holds exactly one K-1 for Ann.
                    ReportTaxPrinter2009.CK1_PA annPA = k1s.Cast<ReportTaxPrinter2009.CK1_PA>().Single(k => k.memId == ann.ID);
                    // object[] because the code is a string and the amounts are doubles: dividends
                    // 25 and gain 125.
                    Assert.Equal(new object[] { "RI", 25.0, 125.0 }, new object[] { annPA.res_code, annPA.line3, annPA.line4 });
                    Assert.Equal("NR", k1s.Cast<ReportTaxPrinter2009.CK1_PA>().Single(k => k.memId == bob.ID).res_code);
                    break;
                case "WI":
                    // Wisconsin is given three empty tables and no residents table.
                    rep.CalculateReportWI(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, "", "", "", "", "", none, none, none);
                    ReportTaxPrinter2009.C1065WI wi = rep.get1065_WI();
                    Assert.Equal(new[] { 100.0, 500, 600 }, new[] { wi.line6, wi.line8, wi.line_21 });
                    // The K-1 lines follow the same split: Ann 25 and 125, Bob 75 and 375.
                    Assert.Equal(new[] { 25.0, 125, 75, 375 }, new[] { rep.getK1_WI(ann.ID).line6, rep.getK1_WI(ann.ID).line8, rep.getK1_WI(bob.ID).line6, rep.getK1_WI(bob.ID).line8 });
                    break;
                }
            }
        }
    }
}
