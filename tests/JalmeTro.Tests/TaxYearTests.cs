/*
 * Builds small two-member clubs in a temporary database through the accounting library's own
 * calls, then runs the year-specific tax report classes over them and checks the figures on the
 * federal partnership return, Schedule D, each member's K-1 and a set of state returns.
 * TaxYearClub lays down one scenario of deposits, income, trades and withdrawals, and the tests
 * usually call Distribute for the year before asking for a return. Report classes are found by
 * name through reflection and used through dynamic, so a member that a year's class lacks fails
 * only when the test runs. Federal gives the tests one shape for the federal return whichever
 * year's class produced it. Each test opens its own temporary database in a using block and builds
 * its club from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The small clubs the tax-year tests work on, made by the library's own calls
    /// in a temporary club database. Ann (SSN 123-45-6789) and Bob (no SSN) are its members.
    /// </summary>
    static class TaxYearClub {
        /// <summary>
        /// The EIN given to every return except the New Jersey scan-line test; the federal test
        /// expects it split at the hyphen into "12" and "3456789".
        /// </summary>
        public const string EIN = "12-3456789";

        /// <summary>
        /// Creates and inserts the club first, then its cash account and two members, and makes no
        /// deposits. Each member is inserted before its names are set and InsertProfile is called.
        /// Bob's SSN is never set, which is why MembersWithoutSSN later returns Bob and his federal
        /// K-1 shows an empty number. The account id comes back through the out parameter and every
        /// later deposit, trade and withdrawal in these tests uses it.
        /// </summary>
        public static DesktopClub New(DesktopClubAccountingFactory db, out DesktopMember ann, out DesktopMember bob, out int account) {
            DesktopClub club = db.MakeClub();
            club.Name = "Test Club";
            club.Insert();
            // The returned int is the account id; it is passed to RecordDeposit, RecordBuy,
            // RecordAccountIncome and RecordWithdrawal below.
            account = Main.NewCashAccount(club, "Broker", "Broker");
            ann = db.MakeMember(club);
            ann.Insert();
            ann.FirstName = "Ann";
            ann.LastName = "Lee";
            ann.SSN = "123-45-6789";
            ann.InsertProfile();
            bob = db.MakeMember(club);
            bob.Insert();
            bob.FirstName = "Bob";
            bob.LastName = "Ray";
            bob.InsertProfile();
            return club;
        }

        /// <summary>
        /// Wraps one member's amount in the member-ID-to-amount Hashtable that RecordDeposit takes,
        /// so a single call records a deposit for that member alone. Two calls on the same date, as
        /// in the Massachusetts test, give the same 25:75 unit split that Saving gets from one
        /// table.
        /// </summary>
        public static void Deposit(DesktopClub club, int account, DateTime date, int member, double amount) {
            Hashtable deposits = new Hashtable();
            deposits[member] = amount;
            MemberTransactions.RecordDeposit(club, date, account, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "");
        }

        /// <summary>
        /// Ann deposits 1000 and Bob 3000 on 10 Jan (100 and 300 units at 10.00) and the club earns
        /// 200 interest on 30 Jun: 50 for Ann, 150 for Bob.
        /// </summary>
        public static DesktopClub Saving(DesktopClubAccountingFactory db, int year, out DesktopMember ann, out DesktopMember bob, out int account) {
            // Both deposits go into a single RecordDeposit call, and the interest is recorded
            // after them, so the 200 is shared by units held on 30 Jun: 200 × 100/400 = 50 for
            // Ann, 200 × 300/400 = 150 for Bob. Saving does not call Distribute; each caller does
            // that itself, after adding any withdrawal or income it needs.
            DesktopClub club = New(db, out ann, out bob, out account);
            Hashtable deposits = new Hashtable();
            deposits[ann.ID] = 1000.0;
            deposits[bob.ID] = 3000.0;
            MemberTransactions.RecordDeposit(club, new DateTime(year, 1, 10), account, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "");
            // Arguments are amount, date, account, an empty string and the income kind;
            // DIST_INTEREST is the kind the federal return totals on f3_11 in the tests below.
            AccountIncome.RecordAccountIncome(club, 200, new DateTime(year, 6, 30), account, "", TAccount.DIST_INTEREST);
            return club;
        }

        /// <summary>
        /// A trading year: on 10 Jan Ann deposits 1000 and Bob 3000 (100 and 300 units at 10.00, so
        /// 25% and 75% all year); on 1 Feb the club buys 100 XYZ for 2000; XYZ pays a 100 dividend on
        /// 30 Jun; on 1 Sep 50 shares are sold at 30 (1500 for a basis of 1000: a 500 short-term
        /// gain). The year's earnings are distributed: Ann 25 of dividends and 125 of gain, Bob 75
        /// and 375; 600 in all.
        /// </summary>
        public static DesktopClub Trading(DesktopClubAccountingFactory db, int year, out DesktopMember ann, out DesktopMember bob) {
            // The cash account stays local here because no caller of Trading records anything
            // further against it.
            int account;
            DesktopClub club = New(db, out ann, out bob, out account);
            Hashtable deposits = new Hashtable();
            deposits[ann.ID] = 1000.0;
            deposits[bob.ID] = 3000.0;
            MemberTransactions.RecordDeposit(club, new DateTime(year, 1, 10), account, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "");
            // Security.Create returns the security id that the buy, the dividend and the sale all
            // refer to.
            int xyz = Security.Create(club, "XYZ", "XYZ Corp", 0, 0, "");
            // 100 shares for 2000 puts the cost at 20 a share. The returned id is needed below to
            // find the tax lot this purchase created.
            int buy = RecordTrade.RecordBuy(club, xyz, 2000, new DateTime(year, 2, 1), "", 100, 0, 0, account);
            Dividends.RecordIncome(club, xyz, 100, TAccount.DIST_DIVIDEND, new DateTime(year, 6, 30), account, "", new DateTime(year, 6, 15));
            Hashtable lots = new Hashtable();
            // The lots table maps the purchase's tax lot to the number of shares sold from it: 50
            // × 20 gives the 1000 basis that Schedule D reports.
            lots[Main.GetTaxLotFromSecLedger(club, buy)] = 50.0;
            // 50 shares at 30 bring 1500; held from 1 Feb to 1 Sep, under a year, the 500 gain is
            // short-term and lands in stcgRecords rather than the long-term list.
            RecordTrade.RecordSell(club, xyz, 30, new DateTime(year, 9, 1), "", 0, lots, account, false);
            // Distributes the year's earnings to the members, which the federal and state returns
            // then report; tests built on Trading therefore do not call Distribute again for this
            // year.
            club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);
            return club;
        }

        /// <summary>
        /// Ann alone from 10 Jan (100 units); 100 interest on 31 Mar is all hers; Bob buys 300 units
        /// for 3000 on 10 Apr (still at the 10.00 of the last valuation); 200 interest on 30 Jun is
        /// split 100:300. So Ann gets 100 + 50 = 150 and Bob 150, while they end the year at 25% and
        /// 75% of the units.
        /// </summary>
        public static DesktopClub LateJoiner(DesktopClubAccountingFactory db, int year, out DesktopMember ann, out DesktopMember bob, out int account) {
            // The order of the four calls sets the allocation. Were Bob's deposit recorded before
            // 31 Mar, the first 100 would also split 25:75, giving Ann 25 + 50 = 75 and Bob 75 +
            // 150 = 225 instead of 150 each.
            DesktopClub club = New(db, out ann, out bob, out account);
            Deposit(club, account, new DateTime(year, 1, 10), ann.ID, 1000);
            AccountIncome.RecordAccountIncome(club, 100, new DateTime(year, 3, 31), account, "", TAccount.DIST_INTEREST);
            Deposit(club, account, new DateTime(year, 4, 10), bob.ID, 3000);
            AccountIncome.RecordAccountIncome(club, 200, new DateTime(year, 6, 30), account, "", TAccount.DIST_INTEREST);
            return club;
        }

        /// <summary>
        /// The member-ID-to-"1" table that the state calculations take as their list of residents;
        /// members left out of it are reported as nonresidents. The Missouri case adds Bob's id to
        /// the returned table to make every member resident.
        /// </summary>
        public static Hashtable Residents(DesktopMember member) {
            Hashtable residents = new Hashtable();
            residents[member.ID] = "1";
            return residents;
        }
    }

    /// <summary>
    /// Tax years 2005, 2008 and 2010 (ReportTaxPrinter2005, 2008 and 2010; 2008 is used by the 2008
    /// federal and 2008 state printers), one path for each year. The three classes have the same
    /// members but no common type, so the tests reach them through dynamic. 2008 and 2010 store the
    /// federal return and read it back; 2005 only computes it (its storing overload and inserts are not
    /// in 2005). The state returns are stored and read back.
    /// </summary>
    public class TaxYearTests {
        /// <summary>
        /// Local alias so the calculation calls below can pass the shared club EIN briefly.
        /// </summary>
        private const string EIN = TaxYearClub.EIN;

        /// <summary>
        /// Looks the class up by name in the assembly that holds ReportTaxPrinter2008, so 2010
        /// resolves to JalmeTro.ClubAccounting.ReportTaxPrinter2010. The true argument makes an
        /// unknown year throw instead of returning null.
        /// </summary>
        private static Type ReportType(int year) {
            return typeof(ReportTaxPrinter2008).Assembly.GetType("JalmeTro.ClubAccounting.ReportTaxPrinter" + year, true);
        }

        // new ReportTaxPrinterYYYY(club) or (club, shortYear).
        private static dynamic Report(int year, params object[] args) {
            // Activator chooses the constructor matching the arguments at run time: Report(year,
            // club) uses the one-argument constructor, Report(year, club, true) the one taking the
            // short-year flag. The object comes back as dynamic, so its members are bound at call
            // time.
            return Activator.CreateInstance(ReportType(year), args);
        }

        private static bool ClubDissolvedNextYear(int year, Club club) {
            // ClubDissolvedNextYear is static, hence the null target; the lookup asks for the
            // overload taking exactly a Club, and the boxed result is unboxed to bool.
            return (bool)ReportType(year).GetMethod("ClubDissolvedNextYear", new[] { typeof(Club) }).Invoke(null, new object[] { club });
        }

        private static IEnumerable<int> Ids(IEnumerable members) {
            // Casts each item to Member, so any other item type throws InvalidCastException, and
            // yields IDs lazily in the order given. The federal test sorts the result before
            // comparing, while the allocation test compares MembersWithAllocation in its returned
            // order.
            return members.Cast<Member>().Select(m => m.ID);
        }

        private static IEnumerable<DateTime> Dates(IEnumerable withdrawals) {
            // The withdrawal items are read through dynamic because their type is not named here;
            // each Date is cast to DateTime so the dates can be compared with Assert.Equal.
            return withdrawals.Cast<object>().Select(w => (DateTime)((dynamic)w).Date);
        }

        /// <summary>
        /// Holds one year's federal return in a form the tests use the same way for every year: the
        /// 1065 and Schedule D objects, and K1, which maps a member ID to that member's K-1.
        /// </summary>
        private sealed class FederalReturn {
            public dynamic f1065, schedD;
            public Func<int, dynamic> K1;
        }

        // The federal return (Schedule B type 1, no answers); the K-1s by member.
        private static FederalReturn Federal(int year, Club club, bool shortYear, Hashtable ssnmembers) {
            // The year decides the path: 2005 hands back its forms through out parameters, later
            // years are computed by one instance and read through another.
            FederalReturn federal = new FederalReturn();
            if (year == 2005) {
                ReportTaxPrinter2005.C1065 f1065;
                ReportTaxPrinter2005.CSchedD schedD;
                ArrayList k1s;
                new ReportTaxPrinter2005(club, shortYear).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", new DateTime(2005, 1, 1),
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, false, "", false, false, "Ogden", false, 0, ssnmembers,
                    out f1065, out schedD, out k1s);
                federal.f1065 = f1065;
                federal.schedD = schedD;
                // Single throws when a member has no K-1 or more than one, so a missing K-1 fails
                // the test at the lookup; the closure keeps the k1s list the calculation returned.
                federal.K1 = id => k1s.Cast<ReportTaxPrinter2005.C1065K1>().Single(k1 => k1.memId == id);
            } else {
                // As the storing overload computes it; read back from the tables.
                Report(year, club, shortYear).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", new DateTime(year, 1, 1),
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, "", false, "", false, "", "", "Ogden", false, 0, ssnmembers);
                // The short-year return is read through the two-argument constructor with true and
                // the regular one through the one-argument constructor, the same forms the tests
                // use when they build report objects themselves.
                dynamic report = shortYear ? Report(year, club, true) : Report(year, club);
                federal.f1065 = report.get1065();
                federal.schedD = report.getSchedD();
                // Each K1 call asks the reading instance for the given member's stored K-1 rather
                // than keeping a copy.
                federal.K1 = id => report.get1065K1(id);
            }
            return federal;
        }

        /// <summary>
        /// Runs the Trading scenario through each year's federal return and checks the club totals,
        /// the EIN, the Schedule D sale and both K-1s against the scenario's numbers.
        /// </summary>
        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void FederalReturn_GivesEachMemberTheirShare(int year) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, year, out ann, out bob);
                // The empty ssnmembers table means only numbers stored on the members themselves
                // can appear on the K-1s.
                FederalReturn federal = Federal(year, club, false, new Hashtable());

                dynamic f1065 = federal.f1065, schedD = federal.schedD;
                // The 1065 lines hold whole numbers without separators: Trading's 100 of
                // dividends, 500 of gain and 600 in all. Schedule D below uses two decimals with
                // commas, and K-1 f1_34 and f1_36 end in a space, so the exact strings matter.
                Assert.Equal(new[] { "100", "500", "100", "600", "2" }, new string[] { f1065.f3_13, f1065.f3_17, f1065.f3_55, f1065.f4_1, f1065.f1_15 });
                Assert.Equal(new[] { "12", "3456789" }, new string[] { f1065.f1_58, f1065.f1_9 });
                Assert.True((bool)f1065.c1_1);
                // The first short-term record is the XYZ sale: 1500 proceeds less 1000 basis gives
                // the 500 gain, which is also the whole of stcg_all.
                dynamic sale = schedD.stcgRecords[0];
                Assert.Equal(new[] { "XYZ Corp", "1,500.00", "1,000.00", "500.00", "500.00" }, new string[] { sale.a, sale.d, sale.e, sale.f, schedD.stcg_all });
                dynamic annK1 = federal.K1(ann.ID), bobK1 = federal.K1(bob.ID);
                // Ann's stored SSN is printed without its dashes; Bob's number is empty because he
                // has none and no number was given for the return. Their 25 and 125, and 75 and
                // 375, are 25% and 75% of the 100 dividend and the 500 gain.
                Assert.Equal(new[] { "123456789", "25.00", "25.00 ", "125.00 " }, new string[] { annK1.f1_6, annK1.f1_16, annK1.f1_34, annK1.f1_36 });
                Assert.Equal(new[] { "", "75.00", "75.00 ", "375.00 " }, new string[] { bobK1.f1_6, bobK1.f1_16, bobK1.f1_34, bobK1.f1_36 });
                // From 2008 on, a fresh instance reports AlreadyGenerated and lists both members
                // with K-1s, showing that the calculation run inside Federal was stored.
                if (year != 2005) {
                    dynamic report = Report(year, club);
                    Assert.True((bool)report.AlreadyGenerated());
                    Assert.Equal(new[] { ann.ID, bob.ID }, Ids((IEnumerable)report.MembersWithK1s()).OrderBy(id => id));
                }
            }
        }

        /// <summary>
        /// Runs the Trading scenario through each supported state return for each year. Each case
        /// calls that year's CalculateReport for the state, whose argument list differs between
        /// years, then reads the stored forms back through getters on the same object. Ann's id is
        /// in the residents table and Bob's is not, so cases that separate residents show Ann's
        /// full 150 and Bob's share apart.
        /// </summary>
        [Theory]
        [InlineData(2005, "AZ"), InlineData(2005, "CA"), InlineData(2005, "GA"), InlineData(2005, "MA")]
        [InlineData(2005, "MD"), InlineData(2005, "MN"), InlineData(2005, "MO"), InlineData(2005, "NY")]
        [InlineData(2008, "AZ"), InlineData(2008, "CA"), InlineData(2008, "CO"), InlineData(2008, "GA"), InlineData(2008, "IA"), InlineData(2008, "IN"), InlineData(2008, "MA")]
        [InlineData(2008, "MD"), InlineData(2008, "MN"), InlineData(2008, "MO"), InlineData(2008, "NJ"), InlineData(2008, "NY"), InlineData(2008, "PA"), InlineData(2008, "WI")]
        [InlineData(2010, "AZ"), InlineData(2010, "CA"), InlineData(2010, "CO"), InlineData(2010, "GA"), InlineData(2010, "IA"), InlineData(2010, "IN"), InlineData(2010, "MA")]
        [InlineData(2010, "MD"), InlineData(2010, "MN"), InlineData(2010, "MO"), InlineData(2010, "NJ"), InlineData(2010, "NY"), InlineData(2010, "PA"), InlineData(2010, "WI")]
        public void StateReturn_IsStoredWithEachMembersShare(int year, string state) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, year, out ann, out bob);
                // Ann lives in the state, Bob does not.
                Hashtable residents = TaxYearClub.Residents(ann), none = new Hashtable();
                DateTime start = new DateTime(year, 1, 1);
                string name = club.Name;
                // One object is used for both the calculation and the reads in every case.
                dynamic rep = Report(year, club);
                switch (state) {
                case "AZ":
                    // Arizona gives one resident and one nonresident partner. Ann's line2 is the
                    // fraction 0.25 while pla holds the percentage as text, "25" in 2005 and
                    // "25.00" later.
                    rep.CalculateReportAZ(name, EIN, "1 Main St", "Town", state, "12345", start, false, "", "", false, "", false, "", "", "", "", false, none, residents);
                    Assert.Equal(new[] { 1, 1 }, new int[] { rep.get165_AZ().num_of_partners_r, rep.get165_AZ().num_of_partners_nr });
                    Assert.Equal(new object[] { 0.25, year == 2005 ? "25" : "25.00", true }, new object[] { rep.get165K1_AZ(ann.ID).line2, rep.get165K1_AZ(ann.ID).pla, rep.get165K1_AZ(ann.ID).resident });
                    Assert.Equal(0.75, (double)rep.get165K1_AZ(bob.ID).line2);
                    break;
                case "CA":
                    // California repeats the federal totals; Bob's 375.00 is 75% of the 500 gain.
                    rep.CalculateReportCA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, false, false, false, false, false, false, false, false, false, 0, 0, 0, 0, none, residents);
                    dynamic i565 = rep.get565_CA();
                    Assert.Equal(new[] { "100", "500", "600" }, new string[] { i565.f3_13, i565.f3_17, i565.f4_1 });
                    Assert.Equal(new[] { "25.00", "125.00" }, new string[] { rep.get565K1_CA(ann.ID).f1_34, rep.get565K1_CA(ann.ID).f1_36 });
                    Assert.Equal("375.00", (string)rep.get565K1_CA(bob.ID).f1_36);
                    // California's Schedule D lists every sale with the long-term ones (2010: with the short-term ones).
                    dynamic sale = (year == 2010 ? rep.getSchedD_CA().stcgRecords : rep.getSchedD_CA().ltcgRecords)[0];
                    // Whichever list holds it, the sale carries the same 1500 proceeds, 1000 basis
                    // and 500 gain as the federal Schedule D.
                    Assert.Equal(new[] { "XYZ Corp", "1,500.00", "1,000.00", "500.00" }, new string[] { sale.a, sale.d, sale.e, sale.f });
                    break;
                case "CO":
                    rep.CalculateReportCO(name, EIN, "1 Main St", "Town", state, "12345", "", start, false, false, false, "", "", "", none);
                    // Colorado takes no residents table; its record holds whole percentages, 25
                    // and 75, unlike Arizona's fractions.
                    Assert.Equal(600, (double)rep.get106_CO().f1_4);
                    Assert.Equal(new[] { 25.0, 75.0 }, new double[] { rep.get106record_CO(ann.ID).percent, rep.get106record_CO(bob.ID).percent });
                    break;
                case "GA":
                    // 2005 takes no list of residents: both partners count in f1_18.
                    if (year == 2005)
                        rep.CalculateReportGA(name, EIN, "1 Main St", "Town", state, "12345", "", "", "", false, false, "", "", "", "", false, none);
                    else
                        rep.CalculateReportGA(name, EIN, "1 Main St", "Town", state, "12345", "", "", "", false, false, "", "", "", "", false, residents, none);
                    dynamic i700 = rep.get700_GA();
                    // From 2008 the call takes the residents table, and f1_18 becomes "1", Ann
                    // being the only resident.
                    Assert.Equal(new[] { "100", "500", "600", year == 2005 ? "2" : "1" }, new string[] { i700.f3_6, i700.f3_7, i700.f3_14, i700.f1_18 });
                    Assert.Equal(new[] { "25", "75" }, new string[] { rep.get700K1_GA(ann.ID).f5, rep.get700K1_GA(bob.ID).f5 });
                    break;
                case "IA":
                    if (year == 2010)
                        rep.CalculateReportIA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", "", "", "", "", none, residents, false, false, false, false, false, "", "");
                    else
                        rep.CalculateReportIA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", "", "", "", "", none, residents);
                    // Iowa's line1 is the club's 600. Ann's col7 of 150 is her 25 of dividends
                    // plus 125 of gain, while Bob, absent from the residents table, gets 0 there.
                    Assert.Equal(600, (double)rep.get1065_IA().line1);
                    dynamic annIA = rep.get1065record_IA(ann.ID);
                    Assert.Equal(new[] { 25.0, 125.0, 150.0 }, new double[] { annIA.line6, annIA.line8, annIA.col7 });
                    Assert.Equal(0, (double)rep.get1065record_IA(bob.ID).col7);
                    break;
                case "IN":
                    rep.CalculateReportIN(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, false, false, false, "", "", "", "", "", none, residents);
                    Assert.Equal(600, (double)rep.get65_IN().line1);
                    // Indiana puts Ann's 150 on line14 and 0 on Bob's, while both keep their 25
                    // and 75 percentages.
                    Assert.Equal(new[] { 25.0, 150.0 }, new double[] { rep.getK1_IN(ann.ID).percentage, rep.getK1_IN(ann.ID).line14 });
                    Assert.Equal(new[] { 75.0, 0 }, new double[] { rep.getK1_IN(bob.ID).percentage, rep.getK1_IN(bob.ID).line14 });
                    break;
                case "MA":
                    // The 2010 Massachusetts call takes an extra leading 1 and one more flag than
                    // 2005 and 2008.
                    if (year == 2010)
                        rep.CalculateReportMA(name, EIN, "1 Main St", "Town", state, "12345", 1, false, false, false, false, false, false, "", "", "", none, residents);
                    else
                        rep.CalculateReportMA(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, false, false, "", "", "", none, residents);
                    Assert.Equal(new[] { "10000", "50000" }, new string[] { rep.getF3_MA().f15, rep.getF3_MA().f22 });
                    // Ann's f26 of 150 is her 25 plus 125; Bob's 450 is 75 plus 375. c1_1 is
                    // checked on Ann's K-1, the resident's.
                    Assert.Equal(new[] { "25", "125", "150" }, new string[] { rep.getK1_MA(ann.ID).f10, rep.getK1_MA(ann.ID).f14, rep.getK1_MA(ann.ID).f26 });
                    Assert.True((bool)rep.getK1_MA(ann.ID).c1_1);
                    Assert.Equal("450", (string)rep.getK1_MA(bob.ID).f26);
                    break;
                case "MD":
                    rep.CalculateReportMD(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, "", "", false, "", "", none, residents);
                    // Maryland counts one resident. The record's percent field holds the members'
                    // dollar shares of the 600, 150 and 450, not percentages.
                    Assert.Equal(new[] { 600.0, 1 }, new double[] { rep.get510_MD().line2, rep.get510_MD().residents });
                    Assert.Equal(new[] { 150.0, 450.0 }, new double[] { rep.get510record_MD(ann.ID).percent, rep.get510record_MD(bob.ID).percent });
                    break;
                case "MN":
                    // Minnesota takes no residents table and counts both partners; share holds
                    // whole percentages.
                    rep.CalculateReportMN(name, EIN, "1 Main St", "Town", state, "12345", start, "", "", false, false, false, "", "", none);
                    Assert.Equal(2, (int)rep.getM3_MN().num_of_partners);
                    Assert.Equal(new[] { 25.0, 75.0 }, new double[] { rep.getKPI_MN(ann.ID).share, rep.getKPI_MN(bob.ID).share });
                    break;
                case "MO":
                    rep.CalculateReportMO(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, "", "", none, residents);
                    // Only the nonresident gets a schedule.
                    Assert.Equal(new[] { "600", "450" }, new string[] { rep.getK1_MO(bob.ID).line5, rep.getK1_MO(bob.ID).line5_k1 });
                    // Ann, a resident, has an empty line5_k1, and with Bob a nonresident the c7
                    // box is left unchecked.
                    Assert.Equal("", (string)rep.getK1_MO(ann.ID).line5_k1);
                    Assert.False((bool)rep.get1065_MO().c7);
                    // With every member resident the return checks the all-resident box.
                    residents[bob.ID] = "1";
                    // The same object is calculated again with the enlarged table before c7 is
                    // read.
                    rep.CalculateReportMO(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, "", "", none, residents);
                    Assert.True((bool)rep.get1065_MO().c7);
                    break;
                case "NJ":
                    rep.CalculateReportNJ(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, false, false, "", "", "", "", "", "", "", none, residents);
                    dynamic nj = rep.get1065_NJ();
                    // New Jersey formats totals with two decimals. Resident status comes from the
                    // residents table, RI for Ann and NR for Bob, and line1 holds each member's
                    // 150 and 450.
                    Assert.Equal(new[] { "100.00", "500.00", "600.00" }, new string[] { nj.line6, nj.line8, nj.line21 });
                    Assert.Equal(new[] { "RI", "150.00", "25.00" }, new string[] { rep.getK1_NJ(ann.ID).res_status, rep.getK1_NJ(ann.ID).line1, rep.getK1_NJ(ann.ID).d1_2 });
                    Assert.Equal(new[] { "NR", "450.00" }, new string[] { rep.getK1_NJ(bob.ID).res_status, rep.getK1_NJ(bob.ID).line1 });
                    break;
                case "NY":
                    if (year == 2005) {
                        // The 2005 New York return is checked through its partner list instead of
                        // form lines.
                        rep.CalculateReportNY(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, false, false, "", "", "", none, residents, none, none);
                        dynamic partners = rep.get204_NY();
                        Assert.Equal(2, (int)partners.getNumOfPartners());
                        dynamic first = partners.getPartner(0), second = partners.getPartner(1);
                        // The partner order is not assumed: whichever entry is named Ann Lee
                        // supplies the first three expected values. nys is true for Ann, the
                        // resident.
                        Assert.Equal(new object[] { "Ann Lee", 25.0, true, "Bob Ray", 75.0, false },
                            first.name == "Ann Lee" ? new object[] { first.name, first.percent, first.nys, second.name, second.percent, second.nys }
                                                    : new object[] { second.name, second.percent, second.nys, first.name, first.percent, first.nys });
                        break;
                    }
                    rep.CalculateReportNY(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, false, false, "", false, "", "", none, residents, none, none, none);
                    dynamic ny = rep.get204_NY();
                    Assert.Equal(new[] { 100.0, 500, 600 }, new double[] { ny.line92, ny.line94, ny.line106 });
                    break;
                case "PA":
                    // The 2010 Pennsylvania call takes one extra string before the two tables.
                    if (year == 2010)
                        rep.CalculateReportPA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, "", "", "", "", "", false, false, false, false, false, false, false, false, false, false, "", none, residents);
                    else
                        rep.CalculateReportPA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, "", "", "", "", "", false, false, false, false, false, false, false, false, false, false, none, residents);
                    dynamic pa = rep.get1065_PA();
                    Assert.Equal(new[] { 100.0, 500, 600 }, new double[] { pa.line4, pa.line5b, pa.line9 });
                    // Pennsylvania marks Ann RI and Bob NR and gives Ann 25 of dividends and 125
                    // of gain.
                    Assert.Equal(new object[] { "RI", 25.0, 125.0 }, new object[] { rep.getK1_PA(ann.ID).res_code, rep.getK1_PA(ann.ID).line3, rep.getK1_PA(ann.ID).line4 });
                    Assert.Equal("NR", (string)rep.getK1_PA(bob.ID).res_code);
                    break;
                case "WI":
                    // Wisconsin gets three empty tables and no residents, yet still splits the
                    // totals 25:75 between the partners.
                    rep.CalculateReportWI(name, EIN, "1 Main St", "Town", state, "12345", start, 1, false, false, "", "", "", "", "", none, none, none);
                    dynamic wi = rep.get1065_WI();
                    Assert.Equal(new[] { 100.0, 500, 600 }, new double[] { wi.line6, wi.line8, wi.line_21 });
                    Assert.Equal(new[] { 25.0, 125, 75, 375 }, new double[] { rep.getK1_WI(ann.ID).line6, rep.getK1_WI(ann.ID).line8, rep.getK1_WI(bob.ID).line6, rep.getK1_WI(bob.ID).line8 });
                    break;
                }
            }
        }

        /// <summary>
        /// Shows that income follows the units held on each income date, not the year-end shares:
        /// with LateJoiner both members get 150 of the 300 interest although they end at 25% and
        /// 75%.
        /// </summary>
        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void Allocations_FollowTheUnitsHeldWhenTheIncomeCame(int year) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.LateJoiner(db, year, out ann, out bob, out account);
                // LateJoiner does not distribute, so the test does it before computing the return.
                club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);
                FederalReturn federal = Federal(year, club, false, new Hashtable());

                Assert.Equal("300", (string)federal.f1065.f3_11);
                dynamic annK1 = federal.K1(ann.ID), bobK1 = federal.K1(bob.ID);
                // f1_33 is 150 for each member, while f1_16 carries the year-end 25.00 and 75.00;
                // f1_13 is 0.00 for both, since nobody held units on 1 Jan, the first deposit
                // being on 10 Jan.
                Assert.Equal(new[] { "150.00 ", "0.00", "25.00" }, new string[] { annK1.f1_33, annK1.f1_13, annK1.f1_16 });
                Assert.Equal(new[] { "150.00 ", "0.00", "75.00" }, new string[] { bobK1.f1_33, bobK1.f1_13, bobK1.f1_16 });
                // MembersWithAllocation is compared in the order returned, Ann first.
                Assert.Equal(new[] { ann.ID, bob.ID }, Ids((IEnumerable)Report(year, club).MembersWithAllocation()));
            }
        }

        /// <summary>
        /// Checks that Bob, who has no stored SSN, is the only member reported without one, and how
        /// numbers given for the return reach the K-1s.
        /// </summary>
        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void MembersWithoutSSN_TakeTheNumberGivenForTheReturn(int year) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, year, out ann, out bob);
                // Only Bob appears: Ann's SSN was set when the club was made.
                Assert.Equal(new[] { bob.ID }, Ids((IEnumerable)Report(year, club).MembersWithoutSSN()));

                // A member's own SSN wins over one given for the return.
                Hashtable ssnmembers = new Hashtable();
                ssnmembers[bob.ID] = "987-65-4321";
                ssnmembers[ann.ID] = "111-11-1111";
                // The table gives numbers for both members, but only Bob lacks one of his own.
                FederalReturn federal = Federal(year, club, false, ssnmembers);
                // Bob's given number keeps its dashes, while Ann's own number is printed without
                // them.
                Assert.Equal("987-65-4321", (string)federal.K1(bob.ID).f1_6);
                Assert.Equal("123456789", (string)federal.K1(ann.ID).f1_6);
            }
        }

        /// <summary>
        /// Checks a partial withdrawal on the report's withdrawal queries and on the federal
        /// return, using the Saving club.
        /// </summary>
        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void Withdrawals_AreReportedForTheMemberAndTheClub(int year) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.Saving(db, year, out ann, out bob, out account);
                // Ann takes out 500 (50 units at 10.00) on 1 Oct: 50 of 350 units are left hers.
                MemberTransactions.RecordWithdrawal(club, new DateTime(year, 10, 1), ann.ID, account, 500, new Hashtable(), 0, 0, false, false, 50, "", new DateTime(year, 10, 1));
                // Distribute runs after the withdrawal, so the year's earnings are divided with
                // the withdrawal already recorded.
                club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);

                dynamic report = Report(year, club);
                Assert.True((bool)report.IsThereAWithdrawalThisYear());
                // Ann's one withdrawal is found by its date, and Bob has none.
                Assert.Equal(new[] { new DateTime(year, 10, 1) }, Dates((IEnumerable)report.MemberWithdrawals(ann.ID)));
                Assert.Empty((IEnumerable)report.MemberWithdrawals(bob.ID));
                FederalReturn federal = Federal(year, club, false, new Hashtable());
                Assert.Equal("500", (string)federal.f1065.f3_97);
                dynamic annK1 = federal.K1(ann.ID);
                // f2_30 is the 500 taken out. f1_33 is 50, her share of the 30 Jun interest,
                // earned while she still held 100 of 400 units. Her year-end share is 50 of 350
                // units = 14.2857%, printed as 14.29.
                Assert.Equal(new[] { "500.00 ", "50.00 ", "14.29" }, new string[] { annK1.f2_30, annK1.f1_33, annK1.f1_16 });
                Assert.Equal("", (string)federal.K1(bob.ID).f2_30);
            }
        }

        /// <summary>
        /// Shows that a club whose members all leave in the next year gets a short-year return for
        /// that year, kept apart from the regular return.
        /// </summary>
        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void ShortYearReturn_CoversTheYearTheClubWasDissolved(int year) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.Saving(db, year, out ann, out bob, out account);
                // Closing the first year before the next year's interest keeps the 100 of 31 Mar
                // out of the regular return.
                club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(year + 1, 3, 31), account, "", TAccount.DIST_INTEREST);
                // With both members still holding units, the club is not yet dissolved.
                Assert.False(ClubDissolvedNextYear(year, club));

                // Ann's 105 units and Bob's 315 are worth 1075 and 3225 after the next year's interest.
                foreach (Member member in club.loadAllMembers(new DateTime(year + 1, 6, 1)))
                    MemberTransactions.RecordWithdrawal(club, new DateTime(year + 1, 6, 30), member.ID, account, member.ID == ann.ID ? 1075.0 : 3225.0,
                        new Hashtable(), 0, 0, true, false, member.Balance, "", new DateTime(year + 1, 6, 30));
                club.Distribute(year + 1, new Hashtable(), new Hashtable(), 0, null);
                // Once every member has left and the next year is distributed,
                // ClubDissolvedNextYear turns true.
                Assert.True(ClubDissolvedNextYear(year, club));

                FederalReturn shortYear = Federal(year, club, true, new Hashtable());
                // The short-year 1065 carries the next year's 100 of interest and 4,300 of
                // withdrawals, and c1_3 is checked.
                Assert.Equal(new[] { "100", "4,300" }, new string[] { shortYear.f1065.f3_11, shortYear.f1065.f3_97 });
                Assert.True((bool)shortYear.f1065.c1_3);
                dynamic annK1 = shortYear.K1(ann.ID);
                // Ann gets 25, her 25% of the 100, and her 1,075 withdrawal; her share goes from
                // 25.00 to 0.00, as she holds nothing after leaving. c1_7 is checked on her K-1.
                Assert.Equal(new[] { "25.00 ", "1,075.00 ", "25.00", "0.00" }, new string[] { annK1.f1_33, annK1.f2_30, annK1.f1_13, annK1.f1_16 });
                Assert.True((bool)annK1.c1_7);
                // The short-year report lists her withdrawal dated 30 Jun of the next year.
                Assert.Equal(new[] { new DateTime(year + 1, 6, 30) }, Dates((IEnumerable)Report(year, club, true).MemberWithdrawals(ann.ID)));

                // The regular return is untouched by the next year's events.
                FederalReturn regular = Federal(year, club, false, new Hashtable());
                // The regular return still shows only the first year's 200 of interest, no c1_3,
                // Ann's 50 and no withdrawal.
                Assert.Equal("200", (string)regular.f1065.f3_11);
                Assert.False((bool)regular.f1065.c1_3);
                Assert.Equal(new[] { "50.00 ", "" }, new string[] { regular.K1(ann.ID).f1_33, regular.K1(ann.ID).f2_30 });
                Assert.Empty((IEnumerable)Report(year, club).MemberWithdrawals(ann.ID));
            }
        }

        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void Massachusetts_CapitalAccountTakesOffTheForeignTaxAndLeavesTheNextYearsDeposit(int year) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                // Ann (25%) and Bob (75%) deposit 1000 and 3000; XYZ pays a 100 dividend and 20 of
                // foreign tax is withheld on it. Nobody takes anything out; Ann deposits 400 more on
                // 1 January of the next year, which belongs to that year.
                DesktopMember ann, bob;
                int account;
                // Builds the club step by step instead of with Saving or Trading, because it adds
                // a withheld foreign tax and a deposit after the year.
                DesktopClub club = TaxYearClub.New(db, out ann, out bob, out account);
                TaxYearClub.Deposit(club, account, new DateTime(year, 1, 10), ann.ID, 1000);
                TaxYearClub.Deposit(club, account, new DateTime(year, 1, 10), bob.ID, 3000);
                int xyz = Security.Create(club, "XYZ", "XYZ Corp", 0, 0, "");
                RecordTrade.RecordBuy(club, xyz, 2000, new DateTime(year, 2, 1), "", 100, 0, 0, account);
                Dividends.RecordIncome(club, xyz, 100, TAccount.DIST_DIVIDEND, new DateTime(year, 6, 30), account, "", new DateTime(year, 6, 15));
                // Records 20 of foreign tax withheld on the XYZ dividend; Ann's 25% of it is the 5
                // taken off her capital account.
                Dividends.RecordForTax(club, xyz, 20, new DateTime(year, 6, 30), account, "");
                club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);
                // Dated 1 Jan of the next year, after the year's distribution. Were it counted,
                // f30 would read 1425 instead of 1025.
                TaxYearClub.Deposit(club, account, new DateTime(year + 1, 1, 1), ann.ID, 400);

                dynamic report = Report(year, club);
                // The 2010 Massachusetts call takes an extra leading 1 and one more flag, as in
                // the state test.
                if (year == 2010)
                    report.CalculateReportMA(club.Name, EIN, "1 Main St", "Boston", "MA", "02101", 1, false, false, false, false, false, false, "", "", "",
                        new Hashtable(), TaxYearClub.Residents(ann));
                else
                    report.CalculateReportMA(club.Name, EIN, "1 Main St", "Boston", "MA", "02101", false, false, false, false, false, "", "", "",
                        new Hashtable(), TaxYearClub.Residents(ann));
                // The year adds Ann's 30 of dividends (the tax withheld included) less her 5 of
                // foreign tax; she took nothing out, so line 29 stays empty.
                dynamic annK1 = report.getK1_MA(ann.ID);
                // f27 is 30 less 5 = 25, f28 her opening 1000, f29 empty with no withdrawal, and
                // f30 1000 + 25 = 1025.
                Assert.Equal(new[] { "25", "1000", "", "1025" }, new string[] { annK1.f27, annK1.f28, annK1.f29, annK1.f30 });
            }
        }

        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void MemberWhoJoinedAndLeftInTheYear_GetsAK1(int year) {
            // Checks the K-1 of a member who deposited and withdrew everything within the same
            // year.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.New(db, out ann, out bob, out account);
                // Ann and Bob deposit 1000 each on 10 Jan, the club earns 100 interest on 31 Mar, and
                // Bob takes out all his 100 units, worth 1050, on 30 Apr.
                TaxYearClub.Deposit(club, account, new DateTime(year, 1, 10), ann.ID, 1000);
                TaxYearClub.Deposit(club, account, new DateTime(year, 1, 10), bob.ID, 1000);
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(year, 3, 31), account, "", TAccount.DIST_INTEREST);
                // Bob gives up all 100 units with the flag set to true, as in the short-year test
                // where each member takes out everything; the partial withdrawal test passes
                // false.
                MemberTransactions.RecordWithdrawal(club, new DateTime(year, 4, 30), bob.ID, account, 1050, new Hashtable(), 0, 0, true, false, 100, "", new DateTime(year, 4, 30));
                // The distribution comes after Bob has left, and he still gets his share of the
                // income earned while he held units.
                club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);

                dynamic bobK1 = Federal(year, club, false, new Hashtable()).K1(bob.ID);
                // Bob's 50 is half of the 31 Mar interest, 1,050 is his withdrawal, and 0.00 his
                // year-end share.
                Assert.Equal(new[] { "50.00 ", "1,050.00 ", "0.00" }, new string[] { bobK1.f1_33, bobK1.f2_30, bobK1.f1_16 });
            }
        }

        [Theory]
        [InlineData(2005), InlineData(2008), InlineData(2010)]
        public void MarylandAndWisconsinReturns_ShareFiveYearGainsAmongThePartners(int year) {
            // Checks that Maryland and Wisconsin include a five-year capital gain distribution and
            // split it by units, using the Saving club.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.Saving(db, year, out ann, out bob, out account);
                // Besides the 200 interest, a fund pays a 400 five-year gain on 30 Jul: 100 for Ann, 300 for Bob.
                int fund = Security.Create(club, "FND", "Fund", 0, 0, "");
                // The fund is bought before the distribution so the club holds it when the gain is
                // paid.
                RecordTrade.RecordBuy(club, fund, 2000, new DateTime(year, 2, 1), "", 100, 0, 0, account);
                // DIST_US_5YCG is the kind that carries the five-year gain: 400 split 100 and 300
                // by the 25:75 units.
                Dividends.RecordIncome(club, fund, 400, TAccount.DIST_US_5YCG, new DateTime(year, 7, 30), account, "", new DateTime(year, 7, 15));
                club.Distribute(year, new Hashtable(), new Hashtable(), 0, null);

                dynamic rep = Report(year, club);
                rep.CalculateReportMD(club.Name, EIN, "1 Main St", "Town", "MD", "12345", new DateTime(year, 1, 1), false, 1, false, false, "", "", false, "", "",
                    new Hashtable(), TaxYearClub.Residents(ann));
                // Maryland's line2 is 200 of interest plus 400 of gain = 600.
                Assert.Equal(600.0, (double)rep.get510_MD().line2);
                // Ann's 150 is 50 of interest plus 100 of gain; Bob's 450 is 150 plus 300.
                Assert.Equal(new[] { 150.0, 450.0 }, new double[] { rep.get510record_MD(ann.ID).percent, rep.get510record_MD(bob.ID).percent });
                if (year == 2005) return; // no Wisconsin return in 2005
                // Wisconsin puts the five-year gain on line 9, the club's and each partner's.
                rep = Report(year, club);
                rep.CalculateReportWI(club.Name, EIN, "1 Main St", "Town", "WI", "12345", new DateTime(year, 1, 1), 1, false, false, "", "", "", "", "",
                    new Hashtable(), new Hashtable(), new Hashtable());
                Assert.Equal(new[] { 400.0, 100, 300 }, new double[] { rep.get1065_WI().line9, rep.getK1_WI(ann.ID).line9, rep.getK1_WI(bob.ID).line9 });
            }
        }

        [Theory]
        [InlineData(2008), InlineData(2010)]
        public void NewJerseyScanLine_TakesACheckDigitOfZero(int year) {
            // Runs only for 2008 and 2010, on the Trading club, with an EIN other than the shared
            // one.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, year, out ann, out bob);
                dynamic rep = Report(year, club);
                // With this EIN the line's weighted digit sum is a multiple of ten, so its check digit is 0.
                rep.CalculateReportNJ(club.Name, "12-3456787", "1 Main St", "Town", "NJ", "12345", new DateTime(year, 1, 1), 1, false, false, false, false,
                    "", "", "", "", "", "", "", new Hashtable(), TaxYearClub.Residents(ann));
                // The whole scan line is compared as one string, so any change in its layout or in
                // the values it takes from the return fails this test.
                Assert.Equal("023521234567870000TEST0612050000000000", (string)rep.get1065_NJ().p100_scanband_line);
            }
        }
    }
}
