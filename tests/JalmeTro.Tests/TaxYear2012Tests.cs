/*
 * Runs the 2012 tax printer, federal and state by state, over one scenario that TestClub builds
 * from scratch through the library's own posting calls. Most tests call the overload whose out
 * parameters hand back the form and K-1 list. The federal, California, Indiana and second New York
 * tests call the overload that returns nothing and read the result through a new
 * ReportTaxPrinter2012(club). Two lookup helpers fit the two result shapes: K1Of searches an
 * ArrayList of K-1s, and Partner searches forms that expose a partner count and an indexed getter.
 * Each test owns its TestClub and disposes it.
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
    /// Tax year 2012 (ReportTaxPrinter2012) on a club database made by the library's own calls:
    /// Ann deposits 1000 and Bob 3000 on 10 Jan 2012 (25% and 75% of the units), the club buys
    /// 10 ABC for 1000 on 1 Feb, earns 200 interest on 30 Jun and sells the 10 ABC at 140 on
    /// 4 Sep (a short-term gain of 400), and the year's earnings are distributed: Ann gets 50
    /// interest and 100 gain, Bob 150 and 300. Ann lives in the state, Bob does not.
    /// The state returns are computed as the 2012 state printer's forms call them.
    /// </summary>
    public class TaxYear2012Tests {
        /// <summary>
        /// The EIN is a literal here; the forms split it at the dash.
        /// </summary>
        private const string EIN = "12-3456789";
        private static readonly DateTime Start = new DateTime(2012, 1, 1);

        /// <summary>
        /// The constructor does all setup in posting order: club, account, members, deposit, buy,
        /// interest, sale, distribution. Dispose releases the temporary database.
        /// </summary>
        private sealed class TestClub : IDisposable {
            public DesktopClubAccountingFactory Db = DesktopClubAccountingFactory.OpenTemporary();
            public DesktopClub Club;
            public DesktopMember Ann, Bob;
            public int Security, Sale, TaxLot;
            /// <summary>
            /// AnnResident maps Ann's ID to true for most states; AnnResident1 maps it to the
            /// string code "1" for the New Jersey and New York calls.
            /// </summary>
            public Hashtable AnnResident = new Hashtable(), AnnResident1 = new Hashtable();

            public TestClub() {
                Club = Db.MakeClub();
                Club.Name = "Test Club";
                Club.Insert();
                // The one cash account used for every posting below.
                int account = Main.NewCashAccount(Club, "Broker", "Broker");
                Ann = NewMember("Ann", "Lee", "123-45-6789");
                // Bob gets an empty SSN.
                Bob = NewMember("Bob", "Ray", "");
                AnnResident[Ann.ID] = true;
                AnnResident1[Ann.ID] = "1";	// SelectResidentsNJ/NY's code for a full-year resident
                Hashtable deposits = new Hashtable();
                deposits[Ann.ID] = 1000.0;
                deposits[Bob.ID] = 3000.0;
                // Deposits of 1000 and 3000 on one date give the 25% and 75% unit split.
                MemberTransactions.RecordDeposit(Club, new DateTime(2012, 1, 10), account, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "");
                Security = JalmeTro.ClubAccounting.Security.Create(Club, "ABC", "ABC Corp", 0, 0, "");
                // The buy of 10 shares for 1000 returns a ledger entry, which is turned into the
                // tax lot id that the sale and the cost-basis key need.
                TaxLot = Main.GetTaxLotFromSecLedger(Club, RecordTrade.RecordBuy(Club, Security, 1000, new DateTime(2012, 2, 1), "", 10, 0, 0, account));
                AccountIncome.RecordAccountIncome(Club, 200, new DateTime(2012, 6, 30), account, "", TAccount.DIST_INTEREST);
                Hashtable lots = new Hashtable();
                // Sell all 10 shares of the lot: at 140 the proceeds are 1400, a gain of 400 =
                // 1400 - 1000.
                lots[TaxLot] = 10.0;
                Sale = RecordTrade.RecordSell(Club, Security, 140, new DateTime(2012, 9, 4), "", 0, lots, account, false);
                // Distributing after every posting gives Ann 50 + 100 and Bob 150 + 300.
                Club.Distribute(2012, new Hashtable(), new Hashtable(), 0, null);
            }

            /// <summary>
            /// Insert runs first and InsertProfile last, after the names and SSN are set.
            /// </summary>
            private DesktopMember NewMember(string first, string last, string ssn) {
                DesktopMember m = Db.MakeMember(Club);
                m.Insert();
                m.FirstName = first;
                m.LastName = last;
                m.SSN = ssn;
                m.InsertProfile();
                return m;
            }

            /// <summary>
            /// The two-argument constructor is used for computing; tests that read stored results
            /// use the one-argument constructor.
            /// </summary>
            public ReportTaxPrinter2012 Report() {
                return new ReportTaxPrinter2012(Club, false);
            }

            public void Dispose() {
                Db.Dispose();
            }
        }

        /// <summary>
        /// foreach casts each ArrayList item to T, so a list of another type throws; a missing id
        /// gives default(T), which is null for the K-1 classes.
        /// </summary>
        private static T K1Of<T>(ArrayList k1s, Func<T, int> memId, int id) {
            foreach (T k1 in k1s)
                if (memId(k1) == id) return k1;
            return default(T);
        }

        [Fact]
        public void FederalReturn_IsStoredWithTheForm8949CostBasisAndReadBack() {
            using (TestClub c = new TestClub()) {
                // The broker reported a basis of 990 for the sale's lot, where the books have 1000.
                Dictionary<string, string> costBasis = new Dictionary<string, string>();
                // The cost basis is keyed by sale, security and tax lot ids joined with
                // underscores.
                costBasis[c.Sale + "_" + c.Security + "_" + c.TaxLot] = "990";
                c.Report().CalculateReport(c.Club.Name, EIN, "1 Main St", "Springfield", "IL", "62701", Start,
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, "", false, "", false, "", "", "Ogden", false, 0,
                    costBasis, new Hashtable());

                ReportTaxPrinter2012 report = new ReportTaxPrinter2012(c.Club);
                ReportTaxPrinter2012.C1065 f1065 = report.get1065();
                // Worked numbers: interest 200, gain 400, 2 members, total 600 = 200 + 400.
                Assert.Equal(new[] { "200", "400", "2", "600" }, new[] { f1065.f3_11, f1065.f3_17, f1065.f1_15, f1065.f4_1 });
                ReportTaxPrinter2012.CSchedD schedD = report.getSchedD();
                Assert.Equal("400.00", schedD.stcg_all);
                // Assert.Single fails unless there is exactly one short-term record.
                ReportTaxPrinter2012.CSchedDrecord sale = (ReportTaxPrinter2012.CSchedDrecord)Assert.Single(schedD.stcgRecords);
                // Proceeds 1,400.00; the basis is the entered 990 as typed, while the gain 400.00
                // still comes from the books (1400 - 1000); the adjustment (10.00) is 990 - 1000
                // in parentheses.
                Assert.Equal(new[] { "ABC Corp", "1,400.00", "990", "400.00", "a", "(10.00)" }, new[] { sale.a, sale.d, sale.e, sale.f, sale.status, sale.adjustment });
                ReportTaxPrinter2012.C1065K1 ann = report.get1065K1(c.Ann.ID), bob = report.get1065K1(c.Bob.ID);
                // Ann's K-1: SSN without dashes, 25%, interest 50 and gain 100.
                Assert.Equal(new[] { "123456789", "25.00", "50.00 ", "100.00 " }, new[] { ann.f1_6, ann.f1_16, ann.f1_33, ann.f1_36 });
                Assert.Equal(new[] { "75.00", "150.00 ", "300.00 " }, new[] { bob.f1_16, bob.f1_33, bob.f1_36 });
            }
        }

        [Fact]
        public void Arizona_SharesAndTheNewAddress() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C165AZ i165;
                ArrayList k1s;
                // The return address has no state, while a second address, 2 Oak Ave in Tempe, is
                // given further along; AnnResident is last before the outs.
                c.Report().CalculateReportAZ(c.Club.Name, EIN, "1 Main St", "Phoenix", "", "85001", Start, true, "", "", false, "", true, "",
                    "2 Oak Ave", "Tempe", "AZ", "85281", "", "", false, new Hashtable(), c.AnnResident, out i165, out k1s);
                // One resident (Ann) and one nonresident (Bob).
                Assert.Equal(new[] { 1, 1 }, new[] { i165.num_of_partners_r, i165.num_of_partners_nr });
                // The second address is the one stored in the c7 fields.
                Assert.Equal("2 Oak Ave Tempe AZ 85281", string.Join(" ", i165.c7_street, i165.c7_city, i165.c7_state, i165.c7_zip));
                ReportTaxPrinter2012.C165K1_AZ ann = K1Of<ReportTaxPrinter2012.C165K1_AZ>(k1s, k => k.memId, c.Ann.ID);
                // ppa carries each member's percent as a two-decimal string.
                Assert.Equal("25.00", ann.ppa);
                Assert.True(ann.resident);
                Assert.Equal("75.00", K1Of<ReportTaxPrinter2012.C165K1_AZ>(k1s, k => k.memId, c.Bob.ID).ppa);
            }
        }

        [Fact]
        public void California_IsStoredAndReadBackForThePdf() {
            using (TestClub c = new TestClub()) {
                // The overload without outs; the results are read back through a new printer
                // below.
                c.Report().CalculateReportCA(c.Club.Name, EIN, "1 Main St", "Fresno", "", "93701", Start, 1, "", false, false, false, false, false,
                    false, false, false, false, false, false, false, false, 0, 0, 0, 0, new Hashtable(), c.AnnResident);

                ReportTaxPrinter2012 report = new ReportTaxPrinter2012(c.Club);
                ReportTaxPrinter2012.C565 i565 = report.get565_CA();
                Assert.Equal(new[] { "200", "400", "600" }, new[] { i565.f3_11, i565.f3_17, i565.f4_1 });
                ReportTaxPrinter2012.CSchedD schedD = report.getSchedD_CA();
                Assert.Equal("400.00", schedD.stcg_all);
                // California's short-term records are the sale, a blank row and a TOTAL row, in
                // that order.
                Assert.Equal(new[] { "ABC Corp", "", "TOTAL" }, new[] { 0, 1, 2 }.Select(i => ((ReportTaxPrinter2012.CSchedDrecord)schedD.stcgRecords[i]).a));
                ReportTaxPrinter2012.C565K1 ann = report.get565K1_CA(c.Ann.ID), bob = report.get565K1_CA(c.Bob.ID);
                // California K-1 amounts have no trailing space, unlike the federal K-1.
                Assert.Equal(new[] { "25.00", "50.00", "100.00" }, new[] { ann.f1_16, ann.f1_33, ann.f1_36 });
                Assert.Equal(new[] { "75.00", "150.00", "300.00" }, new[] { bob.f1_16, bob.f1_33, bob.f1_36 });
            }
        }

        [Fact]
        public void Colorado_SplitsIncomeIntoDividendsAndGains() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C106CO i106;
                c.Report().CalculateReportCO(c.Club.Name, EIN, "1 Main St", "Denver", "CO", "80201", "123", Start, false, false, false, "", "", "", new Hashtable(), out i106);
                // f1_8 is the total 600, f3_12_b the gain 400, f3_12_c the interest 200 and
                // f3_12_f their sum 600.
                Assert.Equal(new[] { 600.0, 400, 200, 600 }, new[] { i106.f1_8, i106.f3_12_b, i106.f3_12_c, i106.f3_12_f });
                // Colorado exposes partners by count and index, so Partner is used instead of
                // K1Of.
                Assert.Equal(25, Partner(i106.getNumOfPartners(), i106.getPartner, p => p.memId, c.Ann.ID).percent);
                Assert.Equal(75, Partner(i106.getNumOfPartners(), i106.getPartner, p => p.memId, c.Bob.ID).percent);
            }
        }

        [Fact]
        public void Georgia_ReportsIncomeAndShares() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C700GA i700;
                ArrayList k1s;
                // Georgia takes the residents table before the empty one, the reverse of the other
                // states here.
                c.Report().CalculateReportGA(c.Club.Name, EIN, "1 Main St", "Atlanta", "GA", "30301", "060", "Fulton", "", "", "", "", "", false, false,
                    "", "", "", "", false, c.AnnResident, new Hashtable(), out i700, out k1s);
                // Interest 200, gain 400 and total 600 as strings.
                Assert.Equal(new[] { "200", "400", "600" }, new[] { i700.f3_5, i700.f3_7, i700.f3_14 });
                // f5 is the share as a whole-number string.
                Assert.Equal("25", K1Of<ReportTaxPrinter2012.C700K1_GA>(k1s, k => k.memId, c.Ann.ID).f5);
                Assert.Equal("75", K1Of<ReportTaxPrinter2012.C700K1_GA>(k1s, k => k.memId, c.Bob.ID).f5);
            }
        }

        [Fact]
        public void Iowa_SharesIncomeByPartner() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C1065IA i1065;
                // Iowa puts the residents table before its five flags.
                c.Report().CalculateReportIA(c.Club.Name, EIN, "1 Main St", "Ames", "IA", "50010", Start, 1, "", "", "", "", "", new Hashtable(), c.AnnResident,
                    false, false, false, false, false, "", "", out i1065);
                Assert.Equal(600, i1065.line1);
                ReportTaxPrinter2012.C1065record_IA ann = Partner(i1065.getNumOfPartners(), i1065.getPartner, p => p.memId, c.Ann.ID);
                // Iowa's percent is a fraction, 0.25 rather than 25; line5 is interest 50 and
                // line8 gain 100.
                Assert.Equal(new[] { 0.25, 50, 100 }, new[] { ann.percent, ann.line5, ann.line8 });
                Assert.True(ann.resident);
            }
        }

        [Fact]
        public void Indiana_IsStoredAndReadBack() {
            using (TestClub c = new TestClub()) {
                // The overload without outs; each getK1_IN below uses a new printer that reads the
                // stored result.
                c.Report().CalculateReportIN(c.Club.Name, EIN, "1 Main St", "Gary", "IN", "46401", Start, 1, false, false, false, false, false,
                    "", "", "Lake", "IN", "2012", new Hashtable(), c.AnnResident);
                ReportTaxPrinter2012.CK1_IN ann = new ReportTaxPrinter2012(c.Club).getK1_IN(c.Ann.ID);
                // line14 is the total 150 = 50 + 100.
                Assert.Equal(new[] { 25.0, 50, 100, 150 }, new[] { ann.percentage, ann.line5, ann.line8, ann.line14 });
                Assert.True(ann.resident);
                Assert.Equal(75, new ReportTaxPrinter2012(c.Club).getK1_IN(c.Bob.ID).percentage);
            }
        }

        [Fact]
        public void Massachusetts_SharesInterestAndGains() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.CF3MA f3;
                ArrayList k1s;
                c.Report().CalculateReportMA(c.Club.Name, EIN, "1 Main St", "Boston", "MA", "02101", 1, false, false, false, false, false, false, "", "", "",
                    new Hashtable(), c.AnnResident, out f3, out k1s);
                // fed_42 is the string 200, while stcg is the number 400.
                Assert.Equal("200", f3.fed_42);
                Assert.Equal(400, f3.stcg);
                ReportTaxPrinter2012.CK1_MA ann = K1Of<ReportTaxPrinter2012.CK1_MA>(k1s, k => k.memId, c.Ann.ID), bob = K1Of<ReportTaxPrinter2012.CK1_MA>(k1s, k => k.memId, c.Bob.ID);
                // Interest and gain per member as whole-number strings: Ann 50 and 100, Bob 150
                // and 300.
                Assert.Equal(new[] { "50", "100", "150", "300" }, new[] { ann.f10, ann.f14, bob.f10, bob.f14 });
            }
        }

        [Fact]
        public void Maryland_SharesIncomeByPartner() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C510MD i510;
                c.Report().CalculateReportMD(c.Club.Name, EIN, "1 Main St", "Baltimore", "MD", "21201", Start, false, 1, false, false, "", "", false, "", "",
                    new Hashtable(), c.AnnResident, out i510);
                // The total 600, then one resident and one nonresident.
                Assert.Equal(new[] { 600.0, 1, 1 }, new[] { i510.line2, i510.residents, i510.non_residents });
                ReportTaxPrinter2012.C510record_MD ann = Partner(i510.getNumOfPartners(), i510.getPartner, p => p.memId, c.Ann.ID);
                Assert.Equal(150, ann.percent);	// the share of income, not a percentage
                Assert.True(ann.resident);
            }
        }

        [Fact]
        public void Minnesota_SharesCarryTheClubsMinnesotaId() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.CM3MN m3;
                ArrayList k1s;
                // "1234567" is the club's Minnesota id argument; the empty Hashtable is the only
                // table passed.
                c.Report().CalculateReportMN(c.Club.Name, EIN, "1 Main St", "Duluth", "MN", "55801", Start, "", "1234567", false, false, false, "", "",
                    new Hashtable(), out m3, out k1s);
                ReportTaxPrinter2012.CKPI_MN ann = K1Of<ReportTaxPrinter2012.CKPI_MN>(k1s, k => k.memId, c.Ann.ID);
                // Each member's record repeats the club's Minnesota id next to the 25% share.
                Assert.Equal(new object[] { 25.0, "1234567" }, new object[] { ann.share, ann.club_minn_id });
                Assert.Equal(75, K1Of<ReportTaxPrinter2012.CKPI_MN>(k1s, k => k.memId, c.Bob.ID).share);
            }
        }

        [Fact]
        public void Missouri_GivesTheNonresidentHisShare() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C1065MO i1065;
                ArrayList nrps;
                c.Report().CalculateReportMO(c.Club.Name, EIN, "1 Main St", "Joplin", "MO", "64801", false, false, false, "", "", new Hashtable(), c.AnnResident,
                    out i1065, out nrps);
                // Only nonresidents get a record, so the list holds Bob alone.
                ReportTaxPrinter2012.CNRP_MO bob = (ReportTaxPrinter2012.CNRP_MO)Assert.Single(nrps);
                // line5 is the club total 600 and line5_k1 is Bob's 450 = 75% of 600.
                Assert.Equal(new object[] { c.Bob.ID, "600", "450" }, new object[] { bob.memId, bob.line5, bob.line5_k1 });
            }
        }

        [Fact]
        public void NewJersey_SharesIncomeByResidence() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C1065NJ nj;
                ArrayList k1s;
                // New Jersey reads the "1" code table, not the true/false one.
                c.Report().CalculateReportNJ(c.Club.Name, EIN, "1 Main St", "Newark", "NJ", "07101", Start, 1, false, false, false, true, "", "", "", "", "", "", "",
                    new Hashtable(), c.AnnResident1, out nj, out k1s);
                // Interest 200, gain 400 and total 600 as two-decimal strings.
                Assert.Equal(new[] { "200.00", "400.00", "600.00" }, new[] { nj.line5, nj.line8, nj.line12 });
                ReportTaxPrinter2012.CK1_NJ ann = K1Of<ReportTaxPrinter2012.CK1_NJ>(k1s, k => k.memId, c.Ann.ID), bob = K1Of<ReportTaxPrinter2012.CK1_NJ>(k1s, k => k.memId, c.Bob.ID);
                // Ann RI with 150 = 25% of 600, Bob NR with 450 = 75% of 600.
                Assert.Equal(new[] { "RI", "150.00", "NR", "450.00" }, new[] { ann.res_status, ann.line1, bob.res_status, bob.line1 });
            }
        }

        [Fact]
        public void NewYork_SharesIncomeByPartner() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C204NY i204;
                // The 1 here is the kind of entity; the last test passes 4 and checks the checkbox
                // it selects.
                c.Report().CalculateReportNY(c.Club.Name, EIN, "1 Main St", "Albany", "NY", "12201", Start, false, 1, false, false, false, false, "", false, "", "",
                    new Hashtable(), c.AnnResident1, new Hashtable(), new Hashtable(), new Hashtable(), out i204);
                Assert.Equal(new[] { 200.0, 400, 600 }, new[] { i204.line91, i204.line94, i204.line106 });
                // New York's partner record keys the member by id rather than memId.
                ReportTaxPrinter2012.C204record_NY ann = Partner(i204.getNumOfPartners(), i204.getPartner, p => p.id, c.Ann.ID);
                Assert.Equal(new[] { 25.0, 50, 100 }, new[] { ann.percent, ann.line_5, ann.line_8 });
                // The "1" code in AnnResident1 sets nys_full for Ann.
                Assert.True(ann.nys_full);
            }
        }

        [Fact]
        public void Pennsylvania_SharesIncomeByResidence() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C1065PA pa;
                ArrayList k1s;
                // The preparer SSN is left empty in this call.
                c.Report().CalculateReportPA(c.Club.Name, EIN, "1 Main St", "Erie", "PA", "16501", Start, 1, "9999", false, false, false, false, "", "", "", "", "",
                    false, false, false, false, false, false, false, false, false, false, "", new Hashtable(), c.AnnResident, out pa, out k1s);
                Assert.Equal(new[] { 200.0, 400, 600 }, new[] { pa.line3, pa.line5b, pa.line9 });
                ReportTaxPrinter2012.CK1_PA ann = K1Of<ReportTaxPrinter2012.CK1_PA>(k1s, k => k.memId, c.Ann.ID);
                // d1 is 02500 for Ann's 25%; line2 is her interest 50.
                Assert.Equal(new object[] { "RI", "02500", 50.0 }, new object[] { ann.res_code, ann.d1, ann.line2 });
                Assert.Equal("07500", K1Of<ReportTaxPrinter2012.CK1_PA>(k1s, k => k.memId, c.Bob.ID).d1);
            }
        }

        [Fact]
        public void Wisconsin_SharesIncomeByPartner() {
            using (TestClub c = new TestClub()) {
                ReportTaxPrinter2012.C1065WI wi;
                ArrayList k1s;
                // Wisconsin gets three empty tables and no residents.
                c.Report().CalculateReportWI(c.Club.Name, EIN, "1 Main St", "Madison", "WI", "53701", Start, 1, false, false, "", "", "", "", "",
                    new Hashtable(), new Hashtable(), new Hashtable(), out wi, out k1s);
                Assert.Equal(new[] { 200.0, 400, 600 }, new[] { wi.line5, wi.line8, wi.line_21 });
                ReportTaxPrinter2012.CK1_WI ann = K1Of<ReportTaxPrinter2012.CK1_WI>(k1s, k => k.memId, c.Ann.ID), bob = K1Of<ReportTaxPrinter2012.CK1_WI>(k1s, k => k.memId, c.Bob.ID);
                Assert.Equal(new[] { 50.0, 100, 150, 300 }, new[] { ann.line5, ann.line8, bob.line5, bob.line8 });
            }
        }

        /// <summary>
        /// Linear scan over indexes 0 to count - 1 that calls partner(i) again to return the match;
        /// a missing id gives default(T).
        /// </summary>
        private static T Partner<T>(int count, Func<int, T> partner, Func<T, int> memId, int id) {
            for (int i = 0; i < count; i++)
                if (memId(partner(i)) == id) return partner(i);
            return default(T);
        }

        [Fact]
        public void FederalReturn_ListsTwoEqualFeesOfOneDay() {
            using (TestClub c = new TestClub()) {
                // On 20 Dec the bank charges two fees of 10, both deductible.
                int account = ((CAccount)c.Club.loadAllAccounts(new DateTime(2012, 12, 31))[0]).cca_id;
                // Two identical fees of 10 on the same date and account, so only their order tells
                // them apart.
                for (int i = 0; i < 2; i++)
                    Expense.RecordExpense(c.Club, TAccount.EXPENSE, TAccount.DISTSCHEME_BY_SHARE, true, 10, account, new DateTime(2012, 12, 20), "bank fee", new ArrayList());
                // Distributing 2012 again after the fees brings them into the members' shares
                // before the return is computed.
                c.Club.Distribute(2012, new Hashtable(), new Hashtable(), 0, null);

                ReportTaxPrinter2012.C1065 f1065;
                ReportTaxPrinter2012.CSchedD schedD;
                ArrayList k1s;
                c.Report().CalculateReport(c.Club.Name, EIN, "1 Main St", "Springfield", "IL", "62701", Start,
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, "", false, "", false, "", "", "Ogden", false, 0,
                    new Hashtable(), out f1065, out schedD, out k1s);
                // Both fees are listed as separate 10.00 rows rather than merged, followed by a
                // blank row and the 20.00 total.
                Assert.Equal(new[] { "10.00", "10.00", "", "20.00" }, f1065.i10.records.Cast<ReportTaxPrinter2012.C1065aux1record>().Select(r => r.c));
            }
        }

        [Fact]
        public void NewYork_StoresTheKindOfEntityChosen() {
            using (TestClub c = new TestClub()) {
                // Entity kind 4 through the overload without outs; the form is read back through a
                // new printer.
                c.Report().CalculateReportNY(c.Club.Name, EIN, "1 Main St", "Albany", "NY", "12201", Start, false, 4, false, false, false, false, "", false, "", "",
                    new Hashtable(), c.AnnResident1, new Hashtable(), new Hashtable(), new Hashtable());
                ReportTaxPrinter2012.C204NY i204 = new ReportTaxPrinter2012(c.Club).get204_NY();
                // Only the fourth of the five checkboxes is set, matching the 4 passed in.
                Assert.Equal(new[] { false, false, false, true, false }, new[] { i204.c1_1, i204.c1_2, i204.c1_3, i204.c1_4, i204.c1_5 });
            }
        }
    }
}
