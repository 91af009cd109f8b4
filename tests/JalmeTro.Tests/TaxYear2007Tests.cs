/*
 * Tests the 2007 tax printer against temporary club databases that all start from the same
 * two-member 2007 club, built by NewClub. Each test runs one federal or state calculation on a
 * ReportTaxPrinter2007. Federal results are read from the out parameters, or read back from
 * storage after the overload without them runs. State results are always read back by building a
 * fresh printer on the same club and calling its getters. Residency reaches the state calculations
 * as a Hashtable keyed by member ID, and members left out of it come back as nonresidents in every
 * state test here that checks residency. Each test's database is disposed by its using block.
 */
using System;
using System.Collections;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// Tax year 2007 (ReportTaxPrinter2007) on a club database made by the library's own calls:
    /// Ann deposits 1000 and Bob 3000 on 10 Jan 2007 (units at 10.00: 100 and 300), the club earns
    /// 200 interest on 30 Jun 2007, and the year's earnings are distributed, so Ann gets 50 and
    /// Bob 150, and they hold 25% and 75% of the units at year end. Ann lives in the state of each
    /// state return, Bob does not. The state returns are stored by the calculation and read back
    /// through the loaders the 2007 state PDF generators use.
    /// </summary>
    public class TaxYear2007Tests {
        /// <summary>
        /// Every return in this class is calculated under this one EIN, taken from TaxYearClub so
        /// it matches whatever that helper sets up.
        /// </summary>
        private const string EIN = TaxYearClub.EIN;
        /// <summary>
        /// Handed to every calculation that takes a date in this position; CalculateReportMA, GA
        /// and MO take none.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2007, 1, 1);

        /// <summary>
        /// The account ID comes out with the members so tests can record later deposits, income and
        /// withdrawals against the same account.
        /// </summary>
        private static DesktopClub NewClub(DesktopClubAccountingFactory db, out DesktopMember ann, out DesktopMember bob, out int account) {
            DesktopClub club = TaxYearClub.Saving(db, 2007, out ann, out bob, out account);
            // Distributing 2007 before any return is calculated is what gives Ann and Bob the 50
            // and 150 shares the asserts expect; the empty tables, 0 and null are the plainest
            // arguments Distribute accepts here.
            club.Distribute(2007, new Hashtable(), new Hashtable(), 0, null);
            return club;
        }

        /// <summary>
        /// Builds a residency table from alternating member ID and value pairs, so
        /// Residents(ann.ID, true) marks only Ann. An odd number of arguments throws on the i + 1
        /// read, no arguments give an empty table, and a repeated ID keeps the later value because
        /// the indexer overwrites.
        /// </summary>
        private static Hashtable Residents(params object[] memberAndValue) {
            Hashtable residents = new Hashtable();
            for (int i = 0; i < memberAndValue.Length; i += 2)
                residents[memberAndValue[i]] = memberAndValue[i + 1];
            return residents;
        }

        // The call of the 2007 tax printer's Finish: Schedule B type 1, no other answers.
        private static ArrayList Federal(Club club, bool shortYear, out ReportTaxPrinter2007.C1065 f1065, out ReportTaxPrinter2007.CSchedD schedD) {
            // Only the out overload hands the forms and K-1 list straight back, so federal asserts
            // need no second printer.
            ArrayList k1s;
            // The shortYear flag goes to the constructor, not to CalculateReport, so one argument
            // list serves both the full 2007 year and the short final year.
            new ReportTaxPrinter2007(club, shortYear).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "", "", Start,
                1, "", false, false, false, "", "", "", "", "", "", false, false, false, false, "", false, false, "Ogden", false, 0,
                new Hashtable(), out f1065, out schedD, out k1s);
            return k1s;
        }

        /// <summary>
        /// Linear search by member ID; null when the member has no K-1, so a missing K-1 shows up
        /// as a NullReferenceException in the assert that follows.
        /// </summary>
        private static ReportTaxPrinter2007.C1065K1 K1Of(ArrayList k1s, int memId) {
            foreach (ReportTaxPrinter2007.C1065K1 k1 in k1s)
                if (k1.memId == memId) return k1;
            return null;
        }

        [Fact]
        public void FederalReturn_SplitsTheYearsInterestByUnits() {
            // OpenTemporary gives each test its own database, so clubs, stored returns and
            // withdrawals never leak between tests.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);

                ReportTaxPrinter2007.C1065 f1065;
                ReportTaxPrinter2007.CSchedD schedD;
                ArrayList k1s = Federal(club, false, out f1065, out schedD);
                Assert.Equal("200", f1065.f3_11);
                Assert.Equal("00", f1065.f3_12);
                Assert.Equal("2", f1065.f1_15);
                // With shortYear false and the club still running, c1_1 is set and c1_3 is not;
                // the dissolved-club test below shows the reverse.
                Assert.True(f1065.c1_1);
                Assert.False(f1065.c1_3);
                Assert.Equal("3456789", schedD.tin1);
                // One K-1 per member, looked up by ID because the list order is not relied on.
                Assert.Equal(2, k1s.Count);
                ReportTaxPrinter2007.C1065K1 annK1 = K1Of(k1s, ann.ID), bobK1 = K1Of(k1s, bob.ID);
                // Federal K-1 amounts carry a trailing space, so the expected strings must include
                // it.
                Assert.Equal("50.00 ", annK1.f1_33);
                // Ann's 100 of the 400 units gives 100 / 400 = 25.00 percent.
                Assert.Equal("25.00", annK1.f1_16);
                Assert.Equal("123456789", annK1.f1_6);
                Assert.Equal("150.00 ", bobK1.f1_33);
                Assert.Equal("75.00", bobK1.f1_16);

                // The stored return, as the loaders read it back.
                new ReportTaxPrinter2007(club).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "", "", Start,
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, false, "", false, false, "Ogden", false, 0, new Hashtable());
                // A fresh printer has no calculated state of its own, so AlreadyGenerated and the
                // getters can only be answered from the stored return.
                ReportTaxPrinter2007 stored = new ReportTaxPrinter2007(club);
                Assert.True(stored.AlreadyGenerated());
                Assert.Equal("200", stored.get1065().f3_55);
                Assert.Equal("200", stored.get1065().f3_11);
                Assert.Equal("50.00 ", stored.get1065K1(ann.ID).f1_33);
            }
        }

        [Fact]
        public void WithdrawalThisYear_IsSeenInItsOwnYearOnly() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // A printer built with shortYear false looks at 2007, where the fixture records
                // deposits and interest but no withdrawal.
                Assert.False(new ReportTaxPrinter2007(club, false).IsThereAWithdrawalThisYear());
                // With no withdrawal recorded, LastWithdrawal returns an empty string rather than
                // a date.
                Assert.Equal("", new ReportTaxPrinter2007(club).LastWithdrawal());

                // Bob takes out 50 units at 10.50 on 30 Sep 2007.
                MemberTransactions.RecordWithdrawal(club, new DateTime(2007, 9, 30), bob.ID, account, 525.0,
                    new Hashtable(), 0, 0, false, false, 50, "", new DateTime(2007, 9, 30));
                // 50 units at 10.50 is the 525.0 passed above; 10.50 is the unit value after
                // distribution, 4200 over 400 units.
                Assert.True(new ReportTaxPrinter2007(club, false).IsThereAWithdrawalThisYear());
                // The short-year printer does not see the 30 Sep 2007 withdrawal, so the flag
                // moves the year being checked away from 2007.
                Assert.False(new ReportTaxPrinter2007(club, true).IsThereAWithdrawalThisYear());
                // Both sides are formatted by ToShortDateString under the same culture, so the
                // comparison holds whatever the machine's date format.
                Assert.Equal(new DateTime(2007, 9, 30).ToShortDateString(), new ReportTaxPrinter2007(club).LastWithdrawal());
                // Bob still holds 250 units and Ann 100, so a partial withdrawal leaves the club
                // running into the next year.
                Assert.False(ReportTaxPrinter2007.ClubDissolvedNextYear(club));
            }
        }

        [Fact]
        public void ClubDissolvedNextYear_GetsAShortYearFinalReturn() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // Income of 100 in 2008 splits 25 to Ann and 75 to Bob by their 25% and 75% of the
                // units.
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(2008, 3, 31), account, "", TAccount.DIST_INTEREST);
                // Income alone in 2008 does not count as dissolving the club.
                Assert.False(ReportTaxPrinter2007.ClubDissolvedNextYear(club));

                // Both members take out their whole value (1075 and 3225) on 30 Jun 2008.
                foreach (Member member in club.loadAllMembers(new DateTime(2008, 6, 1)))
                    MemberTransactions.RecordWithdrawal(club, new DateTime(2008, 6, 30), member.ID, account, member.ID == ann.ID ? 1075.0 : 3225.0,
                        new Hashtable(), 0, 0, true, false, member.Balance, "", new DateTime(2008, 6, 30));
                // The whole values are Ann's 100 units at 10.50 plus her 25 of the 2008 income,
                // 1050 + 25 = 1075, and Bob's 3150 + 75 = 3225. Withdrawing member.Balance units
                // for each member loaded at 1 Jun 2008 empties the club before the 2008
                // distribution.
                club.Distribute(2008, new Hashtable(), new Hashtable(), 0, null);
                // Only after every member has withdrawn and 2008 is distributed does the printer
                // report the club as dissolved in the following year.
                Assert.True(ReportTaxPrinter2007.ClubDissolvedNextYear(club));

                ReportTaxPrinter2007.C1065 f1065;
                ReportTaxPrinter2007.CSchedD schedD;
                // With shortYear true the federal return carries the 2008 income of 100 instead of
                // 2007's 200, and c1_3 replaces c1_1.
                ArrayList k1s = Federal(club, true, out f1065, out schedD);
                Assert.Equal("100", f1065.f3_11);
                Assert.True(f1065.c1_3);
                Assert.False(f1065.c1_1);
                ReportTaxPrinter2007.C1065K1 annK1 = K1Of(k1s, ann.ID);
                // Ann's 25% of the 100 of 2008 income.
                Assert.Equal("25.00 ", annK1.f1_33);
                // The withdrawn 1075 appears with a thousands separator and the same trailing
                // space as other K-1 amounts.
                Assert.Equal("1,075.00 ", annK1.f2_30);
                Assert.True(annK1.c1_7);

                // The same club without the short-year flag still yields the ordinary 2007 return,
                // with no withdrawal amount on Ann's K-1.
                k1s = Federal(club, false, out f1065, out schedD);
                Assert.Equal("200", f1065.f3_11);
                Assert.False(f1065.c1_3);
                Assert.Equal("", K1Of(k1s, ann.ID).f2_30);
            }
        }

        [Fact]
        public void ArizonaReturn_CountsResidentsAndSharesThePartners() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // Only Ann is in the residency table, so the return should count one resident and
                // one nonresident.
                new ReportTaxPrinter2007(club, false).CalculateReportAZ(club.Name, EIN, "1 Main St", "Phoenix", "AZ", "85001", Start,
                    false, "", "", false, "", false, "", "", "", "", false, new Hashtable(), Residents(ann.ID, true));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C165AZ az = report.get165_AZ();
                // Bob, left out of the residency table, is counted as the nonresident.
                Assert.Equal(1, az.num_of_partners_r);
                Assert.Equal(1, az.num_of_partners_nr);
                // The end date is asserted in two-digit-year form for the 2007 year.
                Assert.Equal("12/31/07", az.end_date);
                // Percentages come back as strings with two decimals, 100 / 400 units giving 25.00
                // for Ann.
                Assert.Equal("25.00", report.get165K1_AZ(ann.ID).ppa);
                Assert.True(report.get165K1_AZ(ann.ID).resident);
                Assert.Equal("75.00", report.get165K1_AZ(bob.ID).ppa);
                Assert.False(report.get165K1_AZ(bob.ID).resident);
            }
        }

        [Fact]
        public void ColoradoReturn_ListsThePartnersShares() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // The "123" after the ZIP code is the value read back as colorado_id.
                new ReportTaxPrinter2007(club, false).CalculateReportCO(club.Name, EIN, "1 Main St", "Denver", "CO", "80201", "123", Start,
                    false, false, false, "", "", "", new Hashtable());

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                // Colorado amounts and percentages are integers, unlike the string fields of the
                // federal forms.
                Assert.Equal(200, report.get106_CO().f1_2);
                Assert.Equal("123", report.get106_CO().colorado_id);
                Assert.Equal(25, report.get106record_CO(ann.ID).percent);
                Assert.Equal(75, report.get106record_CO(bob.ID).percent);
            }
        }

        [Fact]
        public void GeorgiaReturn_SplitsTheIncome() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // "Fulton" is passed in the position read back as f1_8.
                new ReportTaxPrinter2007(club, false).CalculateReportGA(club.Name, EIN, "1 Main St", "Atlanta", "GA", "30301", "060", "Fulton", "",
                    false, false, "", "", "", "555", false, Residents(ann.ID, true), new Hashtable());

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C700GA ga = report.get700_GA();
                Assert.Equal("200", ga.f1_13);
                Assert.Equal("Fulton", ga.f1_8);
                // Georgia shows the percentage as a whole number string, 25 rather than 25.00.
                Assert.Equal("25", report.get700K1_GA(ann.ID).f5);
                Assert.Equal("123456789", report.get700K1_GA(ann.ID).f4);
                Assert.Equal("75", report.get700K1_GA(bob.ID).f5);
            }
        }

        [Fact]
        public void IowaReturn_ShowsTheResidentsIncome() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                new ReportTaxPrinter2007(club, false).CalculateReportIA(club.Name, EIN, "1 Main St", "Ames", "IA", "50010", Start,
                    1, "", "", "", "", "", new Hashtable(), Residents(ann.ID, true));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C1065IA ia = report.get1065_IA();
                // Iowa amounts are integers; line1 carries the club's full 200 of interest.
                Assert.Equal(200, ia.line1);
                Assert.Equal(1, ia.residents);
                // col7 is nonzero only for the resident Ann, so its sum is her 50 alone.
                Assert.Equal(50, ia.col7_sum);
                Assert.Equal(50, report.get1065record_IA(ann.ID).col7);
                Assert.Equal(0, report.get1065record_IA(bob.ID).col7);
                // Bob still gets his 150 share in col6 while his col7 stays 0.
                Assert.Equal(150, report.get1065record_IA(bob.ID).col6);
            }
        }

        [Fact]
        public void MassachusettsReturn_GivesEachPartnerHisShare() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                new ReportTaxPrinter2007(club, false).CalculateReportMA(club.Name, EIN, "1 Main St", "Boston", "MA", "02101",
                    false, false, false, false, false, "", "", "", new Hashtable(), Residents(ann.ID, true));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                // Both members are counted here, whatever their residency.
                Assert.Equal(2, report.getF3_MA().num_of_partners);
                Assert.Equal("20000", report.getF3_MA().gross_income);
                ReportTaxPrinter2007.CK1_MA annK1 = report.getK1_MA(ann.ID), bobK1 = report.getK1_MA(bob.ID);
                Assert.Equal("50", annK1.f10);
                // The resident Ann gets box c1_1 and the nonresident Bob gets c1_2.
                Assert.True(annK1.c1_1);
                // Ann's 1000 deposit plus her 50 distributed share gives 1050.
                Assert.Equal("1050", annK1.f30);
                Assert.Equal("150", bobK1.f10);
                Assert.True(bobK1.c1_2);
            }
        }

        [Fact]
        public void MarylandReturn_MarksTheResidentPartner() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // The 1 after the date goes in the same position as the entity choice in the New
                // York calls; the "555" and "1" are passed through as strings.
                new ReportTaxPrinter2007(club, false).CalculateReportMD(club.Name, EIN, "1 Main St", "Baltimore", "MD", "21201", Start,
                    false, 1, false, false, "555", "1", false, "", "", new Hashtable(), Residents(ann.ID, true));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C510MD md = report.get510_MD();
                Assert.Equal(200, md.line2);
                // One resident and one nonresident, again from Ann alone being in the table.
                Assert.Equal(1, md.residents);
                Assert.Equal(1, md.non_residents);
                Assert.True(report.get510record_MD(ann.ID).resident);
                // The Maryland percent for Ann is asserted as the integer 50.
                Assert.Equal(50, report.get510record_MD(ann.ID).percent);
                Assert.False(report.get510record_MD(bob.ID).resident);
            }
        }

        [Fact]
        public void MinnesotaReturn_GivesEachPartnerHisShare() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                new ReportTaxPrinter2007(club, false).CalculateReportMN(club.Name, EIN, "1 Main St", "Duluth", "MN", "55801", Start,
                    "", "123", false, false, false, "", "", new Hashtable());

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                Assert.Equal(2, report.getM3_MN().num_of_partners);
                Assert.Equal("123", report.getM3_MN().minn_id);
                Assert.Equal(25, report.getKPI_MN(ann.ID).share);
                Assert.Equal(75, report.getKPI_MN(bob.ID).share);
            }
        }

        [Fact]
        public void MissouriReturn_FilesANonresidentStatementForBobOnly() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                new ReportTaxPrinter2007(club, false).CalculateReportMO(club.Name, EIN, "1 Main St", "Joplin", "MO", "64801",
                    false, false, false, "", "", new Hashtable(), Residents(ann.ID, true));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                // The second address line is built as city, comma, state, space, ZIP from the
                // arguments.
                Assert.Equal("Joplin, MO 64801", report.get1065_MO().club_addr2);
                // Ann, the resident, gets no nonresident statement, so her member name stays
                // empty.
                Assert.Equal("", report.getK1_MO(ann.ID).member_name);
                // Only Bob, missing from the residency table, gets a statement with his name and
                // his 150 share.
                Assert.Equal("Bob Ray", report.getK1_MO(bob.ID).member_name);
                Assert.Equal("150", report.getK1_MO(bob.ID).line5_k1);
            }
        }

        [Fact]
        public void NewJerseyReturn_IsStoredAndReadBackForThePdf() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // As 011's form: residency codes "1" resident, "3" nonresident without tax.
                new ReportTaxPrinter2007(club, false).CalculateReportNJ(club.Name, EIN, "1 Main St", "Newark", "NJ", "07101", Start,
                    1, false, false, false, true, "", "", "", "", "", "", "", new Hashtable(), Residents(ann.ID, "1", bob.ID, "3"));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C1065NJ nj = report.get1065_NJ();
                Assert.Equal("200.00", nj.line5);
                Assert.Equal(1, nj.num_res);
                // Bob's code "3" is counted in num_without, Ann's "1" in num_res.
                Assert.Equal(1, nj.num_without);
                // The activity is not among the arguments, so the printer supplies "Finance"
                // itself.
                Assert.Equal("Finance", nj.club_activity);
                ReportTaxPrinter2007.CK1_NJ annK1 = report.getK1_NJ(ann.ID);
                // Ann's resident code comes back as "RI" and Bob's nonresident code as "NR".
                Assert.Equal("RI", annK1.res_status);
                Assert.Equal("50.00", annK1.line1);
                Assert.Equal("25.00", annK1.d1_2);
                Assert.True(annK1.print);
                Assert.Equal("NR", report.getK1_NJ(bob.ID).res_status);
            }
        }

        [Fact]
        public void NewYorkReturn_ListsThePartnersWithTheirShares() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // The 1 after Start selects the entity box; the second New York test passes 4.
                new ReportTaxPrinter2007(club, false).CalculateReportNY(club.Name, EIN, "1 Main St", "Albany", "NY", "12201", Start,
                    false, 1, false, false, false, false, "", false, "", "", new Hashtable(), Residents(ann.ID, true), new Hashtable(), new Hashtable(), new Hashtable());

                ReportTaxPrinter2007.C204NY ny = new ReportTaxPrinter2007(club).get204_NY();
                Assert.Equal(200, ny.line91);
                Assert.Equal(2, ny.getNumOfPartners());
                Assert.False(ny.lineL);
                // Partners are read by index and matched by ID, so the asserts hold whatever order
                // the partners are stored in.
                for (int i = 0; i < ny.getNumOfPartners(); i++) {
                    ReportTaxPrinter2007.C204record_NY partner = ny.getPartner(i);
                    Assert.Equal(partner.id == ann.ID ? 50 : 150, partner.line_5);
                    Assert.Equal(partner.id == ann.ID ? 25 : 75, partner.percent);
                    // Everyone not in the residency table, here only Bob, is flagged as a New York
                    // nonresident.
                    Assert.Equal(partner.id != ann.ID, partner.nys_nonres);
                }
            }
        }

        [Fact]
        public void PennsylvaniaReturn_IsStoredAndReadBackForThePdf() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // The "9999" after the 1 is passed in the position read back as pa_account.
                new ReportTaxPrinter2007(club, false).CalculateReportPA(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", Start,
                    1, "9999", false, false, false, false, "", "", "", "", "",
                    false, false, false, false, false, false, false, false, false, false, new Hashtable(), Residents(ann.ID, true));

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C1065PA pa = report.get1065_PA();
                // Both line3 and line9 carry the full 200 of interest, since the club has no other
                // income.
                Assert.Equal(200, pa.line3);
                Assert.Equal(200, pa.line9);
                Assert.Equal("9999", pa.pa_account);
                ReportTaxPrinter2007.CK1_PA annK1 = report.getK1_PA(ann.ID), bobK1 = report.getK1_PA(bob.ID);
                Assert.Equal("RI", annK1.res_code);
                Assert.Equal(50, annK1.line2);
                // Ann's 25% share is asserted in the fixed-width form 02500.
                Assert.Equal("02500", annK1.d1);
                Assert.Equal("6789", annK1.ssn3);
                Assert.Equal("NR", bobK1.res_code);
                // Bob, the nonresident, has 0 on line8.
                Assert.Equal(0, bobK1.line8);
            }
        }

        [Fact]
        public void WisconsinReturn_IsStoredAndReadBackForThePdf() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // "Ann" is passed in the position read back as contact_person.
                new ReportTaxPrinter2007(club, false).CalculateReportWI(club.Name, EIN, "1 Main St", "Madison", "WI", "53701", Start,
                    1, false, false, "", "", "Ann", "555", "", new Hashtable(), new Hashtable(), new Hashtable());

                ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club);
                ReportTaxPrinter2007.C1065WI wi = report.get1065_WI();
                Assert.Equal(200, wi.line5);
                Assert.Equal(2, wi.num_partners);
                Assert.Equal("Ann", wi.contact_person);
                // The formation year is not among the arguments as a string, so the printer
                // derives "2007" itself.
                Assert.Equal("2007", wi.club_formation_year);
                Assert.Equal(50, report.getK1_WI(ann.ID).line5);
                // d2_1 holds Bob's 75 percent as an integer.
                Assert.Equal(75, report.getK1_WI(bob.ID).d2_1);
            }
        }

        [Fact]
        public void MassachusettsReturn_LeavesADepositOfTheNextYearToIt() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // A 400 deposit dated 1 Jan 2008 falls outside the 2007 year.
                TaxYearClub.Deposit(club, account, new DateTime(2008, 1, 1), ann.ID, 400);
                new ReportTaxPrinter2007(club, false).CalculateReportMA(club.Name, EIN, "1 Main St", "Boston", "MA", "02101",
                    false, false, false, false, false, "", "", "", new Hashtable(), Residents(ann.ID, true));

                // Contributed 1000, nothing withdrawn, 1050 at the end of 2007.
                ReportTaxPrinter2007.CK1_MA annK1 = new ReportTaxPrinter2007(club).getK1_MA(ann.ID);
                // Ann's contribution stays 1000 rather than 1400, and the empty middle field shows
                // nothing withdrawn.
                Assert.Equal(new[] { "1000", "", "1050" }, new[] { annK1.f28, annK1.f29, annK1.f30 });
            }
        }

        [Fact]
        public void NewYorkReturn_StoresTheChosenEntityBox() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                // Passing 4 here instead of the 1 used in the other New York test should set the
                // fourth of the five entity boxes.
                new ReportTaxPrinter2007(club, false).CalculateReportNY(club.Name, EIN, "1 Main St", "Albany", "NY", "12201", Start,
                    false, 4, false, false, false, false, "", false, "", "", new Hashtable(), Residents(ann.ID, true), new Hashtable(), new Hashtable(), new Hashtable());

                ReportTaxPrinter2007.C204NY ny = new ReportTaxPrinter2007(club).get204_NY();
                // Only c1_4 is true, so the entity number maps one-to-one onto the boxes c1_1
                // through c1_5.
                Assert.Equal(new[] { false, false, false, true, false }, new[] { ny.c1_1, ny.c1_2, ny.c1_3, ny.c1_4, ny.c1_5 });
            }
        }
    }
}
