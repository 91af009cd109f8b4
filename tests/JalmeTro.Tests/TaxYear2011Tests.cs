/*
 * Runs the 2011 tax printer over a saving club whose only income is interest, built by
 * TaxYearClub.Saving. NewClub then distributes 2011 before any return is computed. Federal wraps
 * the out-parameter overload of CalculateReport and returns the K-1 list, and K1Of finds one
 * member's K-1 in that list. The first test checks the full-year split and the second checks the
 * Pennsylvania return read back through a new printer. The third extends the books into 2012,
 * where both members withdraw everything. It then compares the short-year final return with the
 * regular one for the same club.
 */
using System;
using System.Collections;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// Tax year 2011 (ReportTaxPrinter2011) on a club database made by the library's own calls:
    /// Ann deposits 1000 and Bob 3000 on 10 Jan 2011 (units at 10.00: 100 and 300), the club earns
    /// 200 interest on 30 Jun 2011, and the year's earnings are distributed, so Ann gets 50 and
    /// Bob 150, and they hold 25% and 75% of the units at year end.
    /// </summary>
    public class TaxYear2011Tests {
        /// <summary>
        /// Shared with TaxYearClub, so the split EIN fields match the club.
        /// </summary>
        private const string EIN = TaxYearClub.EIN;

        /// <summary>
        /// Saving also hands back the cash account id, which the dissolution test uses to post 2012
        /// income and withdrawals.
        /// </summary>
        private static DesktopClub NewClub(DesktopClubAccountingFactory db, out DesktopMember ann, out DesktopMember bob, out int account) {
            DesktopClub club = TaxYearClub.Saving(db, 2011, out ann, out bob, out account);
            // Distributing 2011 first gives the members their 50 and 150 of the 200 interest.
            club.Distribute(2011, new Hashtable(), new Hashtable(), 0, null);
            return club;
        }

        // The call of the 2011 tax printer's Finish: Schedule B type 1, no other answers.
        private static ArrayList Federal(Club club, bool shortYear, out ReportTaxPrinter2011.C1065 f1065, out ReportTaxPrinter2011.CSchedD schedD) {
            // shortYear goes to the printer's constructor; no state or ZIP is given, and the empty
            // Hashtable is the last answer before the outs.
            ArrayList k1s;
            new ReportTaxPrinter2011(club, shortYear).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "", "", new DateTime(2011, 1, 1),
                1, "", false, false, false, "", "", "", "", "", "", false, false, false, "", false, "", false, "", "", "Ogden", false, 0,
                new Hashtable(), out f1065, out schedD, out k1s);
            return k1s;
        }

        /// <summary>
        /// Linear search that returns null when no K-1 has the id, so a missing member shows up as
        /// a NullReferenceException in the caller's assertions.
        /// </summary>
        private static ReportTaxPrinter2011.C1065K1 K1Of(ArrayList k1s, int memId) {
            foreach (ReportTaxPrinter2011.C1065K1 k1 in k1s)
                if (k1.memId == memId) return k1;
            return null;
        }

        [Fact]
        public void FederalReturn_SplitsTheYearsInterestByUnits() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);

                ReportTaxPrinter2011.C1065 f1065;
                ReportTaxPrinter2011.CSchedD schedD;
                ArrayList k1s = Federal(club, false, out f1065, out schedD);

                // The 200 of interest is the only income line.
                Assert.Equal("200", f1065.f3_11);
                Assert.Equal("00", f1065.f3_12);
                Assert.Equal("2", f1065.f1_15);
                // In a full year c1_1 is set and c1_3 clear; the short-year test expects the
                // opposite.
                Assert.True(f1065.c1_1);
                Assert.False(f1065.c1_3);
                // The Schedule D object carries the EIN split into a two-digit prefix and the
                // remaining seven digits.
                Assert.Equal("12", schedD.tin0);
                Assert.Equal("3456789", schedD.tin1);
                Assert.Equal(2, k1s.Count);
                ReportTaxPrinter2011.C1065K1 annK1 = K1Of(k1s, ann.ID), bobK1 = K1Of(k1s, bob.ID);
                // Ann's 50 = 25% of 200, with the K-1's trailing space.
                Assert.Equal("50.00 ", annK1.f1_33);
                Assert.Equal("25.00", annK1.f1_16);
                Assert.Equal("123456789", annK1.f1_6);
                Assert.Equal("150.00 ", bobK1.f1_33);
                Assert.Equal("75.00", bobK1.f1_16);
                // c1_7 stays clear on a full-year return and is set on the final short-year K-1
                // below.
                Assert.False(annK1.c1_7);
            }
        }

        [Fact]
        public void PennsylvaniaReturn_IsStoredAndReadBackForThePdf() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // Only Ann is marked resident; Bob is absent from the table.
                Hashtable residents = new Hashtable();
                residents[ann.ID] = true;

                // The 9999 account number and the preparer SSN are passed in; this overload
                // returns nothing, so the results are read back below.
                new ReportTaxPrinter2011(club, false).CalculateReportPA(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601",
                    new DateTime(2011, 1, 1), 1, "9999", false, false, false, false, "", "", "", "", "",
                    false, false, false, false, false, false, false, false, false, false, "987-65-4321", new Hashtable(), residents);

                // A new instance made from the club alone reads what the call above left behind.
                ReportTaxPrinter2011 report = new ReportTaxPrinter2011(club);
                ReportTaxPrinter2011.C1065PA pa = report.get1065_PA();
                // With interest as the only income, line3 and the total on line9 are both 200.
                Assert.Equal(200, pa.line3);
                Assert.Equal(200, pa.line9);
                Assert.Equal("12", pa.club_ein1);
                Assert.Equal("9999", pa.pa_account);
                Assert.True(pa.c_p65);
                // Residency sets res_code: RI for Ann and NR for Bob.
                ReportTaxPrinter2011.CK1_PA annK1 = report.getK1_PA(ann.ID), bobK1 = report.getK1_PA(bob.ID);
                Assert.Equal("RI", annK1.res_code);
                Assert.Equal(50, annK1.line2);
                // d1 holds the share as the string 02500 for Ann and 07500 for Bob.
                Assert.Equal("02500", annK1.d1);
                // ssn3 holds the last group of the SSN, 6789.
                Assert.Equal("6789", annK1.ssn3);
                Assert.Equal("NR", bobK1.res_code);
                Assert.Equal("07500", bobK1.d1);
                // Bob, the nonresident, gets 0 on line8.
                Assert.Equal(0, bobK1.line8);
            }
        }

        [Fact]
        public void ClubDissolvedNextYear_GetsAShortYearFinalReturn() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // 100 of 2012 interest; with both members still holding units, the club is not yet
                // dissolved.
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(2012, 3, 31), account, "", TAccount.DIST_INTEREST);
                Assert.False(ReportTaxPrinter2011.ClubDissolvedNextYear(club));

                // Both members take out their whole value (1075 and 3225) on 30 Jun 2012.
                foreach (Member member in club.loadAllMembers(new DateTime(2012, 6, 1)))
                    MemberTransactions.RecordWithdrawal(club, new DateTime(2012, 6, 30), member.ID, account, member.ID == ann.ID ? 1075.0 : 3225.0,
                        new Hashtable(), 0, 0, true, false, member.Balance, "", new DateTime(2012, 6, 30));
                // Distributing 2012 after the withdrawals is what makes ClubDissolvedNextYear
                // report true on the next line.
                club.Distribute(2012, new Hashtable(), new Hashtable(), 0, null);
                Assert.True(ReportTaxPrinter2011.ClubDissolvedNextYear(club));

                ReportTaxPrinter2011.C1065 f1065;
                ReportTaxPrinter2011.CSchedD schedD;
                // With shortYear true, income is 2012's 100 rather than 2011's 200, and c1_3
                // replaces c1_1.
                ArrayList k1s = Federal(club, true, out f1065, out schedD);
                Assert.Equal("100", f1065.f3_11);
                Assert.True(f1065.c1_3);
                Assert.False(f1065.c1_1);
                ReportTaxPrinter2011.C1065K1 annK1 = K1Of(k1s, ann.ID);
                // Ann's share of the 2012 interest is 25 = 25% of 100.
                Assert.Equal("25.00 ", annK1.f1_33);
                // f2_30 carries her withdrawal of 1,075.00, and c1_7 marks the K-1 as final.
                Assert.Equal("1,075.00 ", annK1.f2_30);
                Assert.True(annK1.c1_7);

                // The same club computed without shortYear returns to the 2011 figures, and the
                // withdrawal field is empty.
                k1s = Federal(club, false, out f1065, out schedD);
                Assert.Equal("200", f1065.f3_11);
                Assert.False(f1065.c1_3);
                Assert.Equal("", K1Of(k1s, ann.ID).f2_30);
            }
        }
    }
}
