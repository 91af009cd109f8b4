/*
 * Runs the desktop club-accounting library against real club databases. DesktopCases hands each
 * case name that PartCases.Of finds in the DesktopClub assembly to a single xunit theory.
 * DesktopClubTests drives ClubManager, DesktopClub, ReportsDelegate and the transaction helpers
 * directly. Most of its tests build a throwaway database with OpenTemporary, then a club and
 * members through NewClub and NewMember. The ClubManager tests instead go through UserFolder,
 * which must be disposed so the process-wide XDG_CONFIG_HOME value and its registry key are put
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.JALVEFEN;
using Microsoft.Win32;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The [TestCase] methods of JalmeTro.ClubAccounting.Desktop, one xunit case each.
    /// They open club databases through the Jet stand-in.
    /// </summary>
    public class DesktopCases {
        /// <summary>
        /// Each element is the argument array of one Run call, so xunit lists and reports every
        /// case on its own; which cases exist is decided by PartCases.Of.
        /// </summary>
        public static IEnumerable<object[]> Cases {
            get { return PartCases.Of(typeof(DesktopClub).Assembly); }
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void Run(string name) {
            // The whole case runs by name inside PartCases; a failure there fails only this row of
            // the theory.
            PartCases.Run(name);
        }
    }

    /// <summary>
    /// The club database as the programs use it: the user's clubs through ClubManager, the tax
    /// printers' snapshot and settings, the report data sets and the year-end distribution.
    /// ClubManager works on the user's own database, so these tests move the user's settings folder
    /// (XDG_CONFIG_HOME) and share the AppServices collection, whose tests start programs.
    /// </summary>
    [Collection("AppServices")]
    public class DesktopClubTests {
        [Fact]
        public void ClubsAreAddedChosenAndDeletedInTheUsersDatabase() {
            // The folder must exist as the settings location before any ClubManager is made, so
            // that the database lands at DatabasePath rather than in the real user's folder.
            using (UserFolder user = new UserFolder()) {
                using (ClubManager cm = user.Manager(false)) {
                    DesktopClub alpha = cm.AddClub("Alpha");
                    cm.AddClub("Beta");
                    // A newly added club already holds these three accounts, in this order,
                    // without any being added by the test.
                    Assert.Equal(new[] { "Bank", "Broker", "Suspense" },
                        alpha.loadAllAccounts(DateTime.Today).Cast<CAccount>().Select(a => a.cca_brief_name));
                }
                // Disposing the manager leaves the database file in place, so the next manager
                // reopens the same clubs.
                Assert.True(File.Exists(user.DatabasePath));
                using (ClubManager cm = user.Manager(false)) {
                    Assert.Equal(new[] { "Alpha", "Beta" }, cm.Clubs.Cast<DesktopClub>().Select(c => c.Name));
                    // Nothing chose a club yet, so the first one added is current; the choice of
                    // Beta below must survive into the next manager.
                    Assert.Equal("Alpha", cm.CurrentClub.Name);
                    cm.CurrentClub = cm.Clubs[1];
                }
                using (ClubManager cm = user.Manager(false)) {
                    Assert.Equal("Beta", cm.CurrentClub.Name);
                    // Deleting the current club moves the choice to the one left; deleting that
                    // one leaves no current club, which reads as null.
                    cm.DeleteClub(cm.CurrentClub);
                    Assert.Equal("Alpha", cm.CurrentClub.Name);
                    cm.DeleteClub(cm.CurrentClub);
                    Assert.Null(cm.CurrentClub);
                    Assert.Equal(0, cm.Clubs.Count);
                }
                using (ClubManager cm = user.Manager(false))
                    Assert.Equal(0, cm.Clubs.Count);
                // Opening the file directly shows that deleting the clubs also removed their cash
                // accounts, not only the list entries.
                using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.Open(user.DatabasePath, FileMode.Open))
                    Assert.Equal(0, Convert.ToInt32(db.DB.Cmd("select count(*) from ica_cash_account").ExecuteScalar()));
            }
        }

        [Fact]
        public void TaxPrintersWorkOnASnapshotAndKeepTheirSettingsPerClub() {
            using (UserFolder user = new UserFolder()) {
                using (ClubManager cm = user.Manager(false)) {
                    cm.AddClub("Alpha");
                    cm.AddClub("Beta");
                }
                DateTime start = new DateTime(2012, 3, 1);
                // With the snapshot on, Beta's deletion below does not reach the user's database,
                // as the count of 2 in the next manager shows; the settings written through
                // SetNode do persist.
                using (ClubManager cm = user.Manager(true)) {
                    DesktopClub alpha = cm.Clubs[0];
                    cm.DeleteClub(cm.Clubs[1]);
                    alpha.SetNode(user.RegistryKey, "schB_street", "1 Main St");
                    alpha.SetNode(user.RegistryKey, "schB_amended", true);
                    alpha.SetNode(user.RegistryKey, "schB_c1", 3);
                    // The date is stored as its short string; start has no time part, so reading
                    // it back through GetNodeDateTime gives an equal DateTime.
                    alpha.SetNode(user.RegistryKey, "schB_startDate", start.ToShortDateString());
                }
                using (ClubManager cm = user.Manager(true)) {
                    Assert.Equal(2, cm.Clubs.Count);
                    DesktopClub alpha = cm.Clubs[0], beta = cm.Clubs[1];
                    Assert.Equal("1 Main St", alpha.GetNodeString(user.RegistryKey, "schB_street", ""));
                    Assert.True(alpha.GetNodeBool(user.RegistryKey, "schB_amended", false));
                    Assert.Equal(3, alpha.GetNodeInt(user.RegistryKey, "schB_c1", 1));
                    Assert.Equal(start, alpha.GetNodeDateTime(user.RegistryKey, "schB_startDate", DateTime.MinValue));
                    // Another club, a name never set and a value of another kind give the default.
                    Assert.Equal("none", beta.GetNodeString(user.RegistryKey, "schB_street", "none"));
                    Assert.True(alpha.GetNodeBool(user.RegistryKey, "schB_final", true));
                    Assert.Equal(7, alpha.GetNodeInt(user.RegistryKey, "schB_street", 7));
                }
            }
        }

        [Fact]
        public void MemberInformationReportShowsTheStoredProfiles() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                DesktopMember jane = NewMember(db, club, "Jane", "Doe");
                jane.SSN = "123-45-6789";
                jane.Street1 = "1 Main St";
                jane.City = "Toronto";
                jane.State = "ON";
                jane.CountryIndex = 1;
                // The error text is not checked; the assertions on the User table show whether the
                // profile was written.
                jane.updateProfile(out string error, 0);

                DataSet data = new ReportsDelegate(club).GetMemberInformation(club.GetMemberIdList(), true, true, false, new DateTime(2012, 12, 31));
                // The first cell of SumTable carries the club's name as set in NewClub.
                Assert.Equal("Pantera", data.Tables["SumTable"].Rows[0][0]);
                DataRow row = data.Tables["User"].Rows.Cast<DataRow>().Single();
                // City and state are joined with a space into Addr2, and the country stored as
                // index 1 comes back as its name.
                Assert.Equal(new object[] { "Jane", "Doe", "1 Main St", "Toronto ON", "Canada", "123-45-6789", true },
                    new[] { row["First"], row["Last"], row["Addr1"], row["Addr2"], row["Addr3"], row["SSN"], row["Active"] });
            }
        }

        [Fact]
        public void DistributeAllocatesTheYearsIncomeByOwnership() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank");
                DesktopMember jane = NewMember(db, club, "Jane", "Doe"), john = NewMember(db, club, "John", "Roe");
                // Jane puts in 1000 and John 3000, so they own a quarter and three quarters of the
                // club.
                MemberTransactions.RecordDeposit(club, new DateTime(2012, 1, 10), bank, TAccount.DEPOSIT_CASH,
                    new Hashtable { { jane.ID, 1000.0 }, { john.ID, 3000.0 } }, new Hashtable(), "dues");
                AccountIncome.RecordAccountIncome(club, 200.0, new DateTime(2012, 6, 30), bank, "interest", TAccount.DIST_INTEREST);

                // Allocates the income of 2012 with no extra entries in either table; the 200 of
                // interest splits by ownership: 200 × 1/4 = 50 for Doe, 200 × 3/4 = 150 for Roe.
                club.Distribute(2012, new Hashtable(), new Hashtable(), 0, null);

                DataSet data = new ReportsDelegate(club).GetAllocationIncomeExpensesData(new DateTime(2012, 12, 31));
                var members = data.Tables["OneTable"].Rows.Cast<DataRow>().Where(r => (string)r["Group"] == "Remaining Income Distribution");
                Assert.Equal(new[] { "Doe 50", "Roe 150" }, members.Select(r => r["LName"] + " " + Math.Round((double)r["TaxInt"], 2)).OrderBy(s => s));
                // The allocated total equals the whole 200 of interest, and with an even split no
                // adjustment rows are needed.
                Assert.Equal(200.0, Math.Round((double)data.Tables["TotAllocatedTable"].Rows[0]["TaxInt"], 2));
                Assert.Empty(data.Tables["AdjTable"].Rows.Cast<DataRow>());
            }
        }

        [Fact]
        public void ReportsFillTheirDataSets() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank");
                DesktopMember jane = NewMember(db, club, "Jane", "Doe"), john = NewMember(db, club, "John", "Roe");
                MemberTransactions.RecordDeposit(club, new DateTime(2012, 1, 10), bank, TAccount.DEPOSIT_CASH,
                    new Hashtable { { jane.ID, 1000.0 }, { john.ID, 3000.0 } }, new Hashtable(), "dues");
                int msft = Security.Create(club, "MSFT", "Microsoft", 0, 1, "", 1);
                // 100 shares for 2000 with 10 of commission: the buy costs 2010, which is the
                // Investments figure asserted below.
                RecordTrade.RecordBuy(club, msft, 2000.0, new DateTime(2012, 2, 1), "buy", 100.0, 10.0, 0.0, bank);
                Dividends.RecordIncome(club, msft, 50.0, TAccount.DIST_DIVIDEND, new DateTime(2012, 5, 1), bank, "dividend", new DateTime(2012, 4, 25));
                AccountIncome.RecordAccountIncome(club, 200.0, new DateTime(2012, 6, 30), bank, "interest", TAccount.DIST_INTEREST);
                // John takes 100 out of the bank, so his deposits total 3000 - 100 = 2900 in the
                // deposits report.
                int withdrawal = MemberTransactions.RecordWithdrawal(club, new DateTime(2012, 9, 1), john.ID, bank, 100.0, new Hashtable(),
                    0, 0, false, false, 10.0, "withdrawal", new DateTime(2012, 9, 1));
                club.Distribute(2012, new Hashtable(), new Hashtable(), 0, null);
                DateTime start = new DateTime(2012, 1, 1), end = new DateTime(2012, 12, 31);
                // The price is set on the loaded security before CreateValuation, so the year-end
                // valuation holds 100 × 25 = 2500.
                ArrayList held = club.loadAllSecurities(end);
                ((Security)held[0]).price = 25.0;
                ValuationDate.CreateValuation(club, end, held);

                ArrayList members = club.GetMemberIdList(), securities = new ArrayList { msft }, accounts = new ArrayList { bank };
                ArrayList names;
                ReportsDelegate reports = new ReportsDelegate(club);
                DataSet balance = reports.GetBalanceSheetData(start, end, false);
                // Cash traced: 4000 deposited - 2010 for the buy + 50 dividend + 200 interest -
                // 100 withdrawn = 2140.
                Assert.Equal(2140.0, (double)balance.Tables["ReportTable"].Rows[0]["TotalCash"], 6);
                Assert.Equal(2010.0, (double)balance.Tables["ReportTable"].Rows[0]["Investments"], 6);
                DataSet valuation = reports.GetValuationStatementData(end, start);
                Assert.Equal("MSFT 100 2500", valuation.Tables["DataTable"].Rows.Cast<DataRow>().Select(r => r["Ticker"] + " " + r["Shares"] + " " + r["TotVal"]).Single());
                DataSet deposits = reports.GetMemberDeposits(members, start, end, false);
                Assert.Equal(new[] { "Doe, Jane 1000", "Roe, John 2900" },
                    deposits.Tables["TotTable"].Rows.Cast<DataRow>().Select(r => r["Name"] + " " + r["Total"]).OrderBy(s => s));
                Assert.Equal(50.0, (double)reports.GetSecurityDividendsData(securities, start, end, true).Tables["SecurityDividendsTable"].Rows[0]["QAmount"]);
                // The call returns three entries for the two members.
                Assert.Equal(4, reports.GetExportMemberAddressesReportData(members).Count + 1);

                DataSet[] others = {
                    reports.GetMemberStatusReportData(end, end, start),
                    reports.GetSecurityTransactionsHistoryData(securities, start, end, true),
                    reports.GetCompleteJournalData(start, end),
                    reports.GetPettyCashJournalData(start, end),
                    reports.GetCashJournalReportData(accounts, start, end, out names),
                    reports.GetMemberWithdrawalData(withdrawal),
                    reports.GetAllocationIncomeExpensesData(end),
                    reports.GetClubExpensesData(accounts, start, end),
                    reports.GetClubCapitalGainsData(start, end),
                    reports.GetIndividualValuationData(members, start, end, end, false),
                    reports.GetAddressLabels(members),
                    reports.GetMemberInformation(members, true, false, false, end),
                    reports.GetTransactionsSummary(start, end, true),
                    reports.GetPortfolioPerformance(jane.ID, true),
                    reports.GetSecurityPerformance(msft, start, end),
                    reports.GetClubAssets(end),
                    reports.GetMemberOwnership(end) };
                // These reports are only checked for filling at least one row in some table of
                // their data set, not for their figures.
                Assert.All(others, data => Assert.NotEqual(0, data.Tables.Cast<DataTable>().Sum(t => t.Rows.Count)));
                // No petty-cash account was used, so the contributions journal stays empty.
                Assert.Empty(reports.GetPettyCashContributionsData(start, end).Tables["JournalTable"].Rows.Cast<DataRow>());
                // The graph's year-end point is the club's total on the valuation statement.
                Assert.Equal((double)valuation.Tables["SummaryTable"].Rows[0]["TSCVal"], (double)reports.GetPortfolioPerformance(jane.ID, true)
                    .Tables["PerformanceTable"].Rows.Cast<DataRow>().Single(r => (DateTime)r["Date"] == end)["Value"], 6);
            }
        }

        [Fact]
        public void SaleEnteredAsATransactionIsBookedAtItsPricePerShare() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int broker = Main.NewCashAccount(club, "Broker");
                DesktopMember jane = NewMember(db, club, "Jane", "Doe");
                MemberTransactions.RecordDeposit(club, new DateTime(2012, 1, 10), broker, TAccount.DEPOSIT_CASH, new Hashtable { { jane.ID, 1000.0 } }, new Hashtable(), "dues");
                int msft = Security.Create(club, "MSFT", "Microsoft", 0, 1, "", 1);
                // RecordBuy returns a ledger id; the tax lot taken from it is the key that
                // SharesSold uses to say which shares are sold.
                int lot = Main.GetTaxLotFromSecLedger(club, RecordTrade.RecordBuy(club, msft, 500.0, new DateTime(2012, 2, 1), "buy", 20.0, 5.0, 0.0, broker));

                // 10 of the 20 (cost 252.50) at 30 less 5 commission: 295 to the broker, a gain of 42.50.
                club.SetTransactionData(new TransactionData { Type = TransactionData.TransType.SellSecurity, Date = new DateTime(2012, 6, 1), Remarks = "sell",
                    AccountIndex = broker, SecurityIndex = msft, NumShares = 10, PricePerShare = 30, Commission = 5, SharesSold = new Hashtable { { lot, 10.0 } } }, null);

                // The buy took 500 + 5 = 505 from the broker account and the sale returned 295, so
                // the balance is 1000 - 505 + 295 = 790.
                Assert.Equal(1000 - 505 + 295, AccountingBusinessLogic.GetAccountBalance(club, broker, new DateTime(2012, 12, 31), 0), 6);
                Assert.Equal("252.5 42.5", new ReportsDelegate(club).GetClubCapitalGainsData(new DateTime(2012, 1, 1), new DateTime(2012, 12, 31)).Tables["DataTable"].Rows
                    .Cast<DataRow>().Select(r => r["CostBasis"] + " " + r["Gain"]).Single());
                // The highest ctx_id is the transaction written last, the sale; its shares and
                // price read back as decimals.
                TransactionData sale = club.GetTransactionData(Convert.ToInt32(db.DB.Cmd("select max(ctx_id) from ica_transaction").ExecuteScalar()));
                Assert.Equal(new object[] { TransactionData.TransType.SellSecurity, 10m, 30m }, new object[] { sale.Type, sale.NumShares, sale.PricePerShare });
            }
        }

        [Fact]
        public void AddedSecurityKeepsItsQuoteId() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                DesktopSecurity abc = (DesktopSecurity)db.MakeSecurity(club);
                abc.cse_symbol = "ABC";
                abc.cse_name = "ABC Corp";
                abc.cse_quote_id = 501;
                club.AddSecurityData(abc);
                // Reading the security back by its id shows that AddSecurityData stored the quote
                // id set on it.
                Assert.Equal(501, club.GetSecurityData(abc.ID).cse_quote_id);
            }
        }

        [Fact]
        public void WithdrawalsReadBackAsKindsNotSaved() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank");
                DesktopMember jane = NewMember(db, club, "Jane", "Doe"), john = NewMember(db, club, "John", "Roe");
                MemberTransactions.RecordDeposit(club, new DateTime(2012, 1, 10), bank, TAccount.DEPOSIT_CASH,
                    new Hashtable { { jane.ID, 1000.0 }, { john.ID, 3000.0 } }, new Hashtable(), "dues");
                // Paid on the day it is valued (one transaction), and paid later (a value and a payment).
                MemberTransactions.RecordWithdrawal(club, new DateTime(2012, 9, 1), john.ID, bank, 100.0, new Hashtable(), 0, 0, false, false, 10.0, "partial", new DateTime(2012, 9, 1));
                // Jane's full withdrawal is valued on 1 Oct and paid on 15 Oct, so it adds two
                // transactions to the one for John's partial withdrawal.
                MemberTransactions.RecordWithdrawal(club, new DateTime(2012, 10, 1), jane.ID, bank, 1000.0, new Hashtable(), 0, 0, true, false, 100.0, "full", new DateTime(2012, 10, 15));

                ArrayList ids = new ArrayList();
                // Ordering by ctx_id lines the ids up with the expected list below.
                using (IDataReader reader = db.DB.Cmd("select ctx_id from ica_transaction order by ctx_id").ExecuteReader())
                    while (reader.Read())
                        ids.Add(reader.GetInt32(0));
                // Every one of the four transactions, the deposit included, reads back with its
                // remarks but with type None.
                Assert.Equal(new[] { "dues None", "partial None", "full None", "full None" },
                    ids.Cast<int>().Select(club.GetTransactionData).Select(t => t.Remarks + " " + t.Type));
            }
        }

        static DesktopClub NewClub(DesktopClubAccountingFactory db) {
            DesktopClub club = db.MakeClub();
            // The name is set before Insert, so the stored club carries it; the member report's
            // SumTable reads it back.
            club.Name = "Pantera";
            club.Insert();
            return club;
        }

        static DesktopMember NewMember(DesktopClubAccountingFactory db, DesktopClub club, string first, string last) {
            DesktopMember member = db.MakeMember(club);
            // The member is inserted first; the names, set afterwards, are written by
            // InsertProfile.
            member.Insert();
            member.FirstName = first;
            member.LastName = last;
            member.InsertProfile();
            return member;
        }

        /// <summary>
        /// A settings folder and a registry key of the test's own, dropped afterwards.
        /// </summary>
        sealed class UserFolder : IDisposable {
            /// <summary>
            /// Random suffixes keep the folder and the registry key apart from other runs and from
            /// the real user's settings.
            /// </summary>
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "desktop-" + Guid.NewGuid().ToString("N"));
            public readonly string RegistryKey = @"SOFTWARE\JalmeTro\Tests\Desktop" + Guid.NewGuid().ToString("N");
            /// <summary>
            /// Field initializers run before the constructor body, so this holds the value from
            /// before the test, which Dispose puts back; if it was unset, null removes the variable
            /// again.
            /// </summary>
            readonly string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

            public UserFolder() {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            }

            public string DatabasePath {
                // The library lays its database out under the settings folder like this; the first
                // test checks that the file appears here.
                get { return Path.Combine(Folder, "JalmeTro", "Club Accounting", "Club Data.mdb"); }
            }

            public ClubManager Manager(bool snapshot) {
                // Each call makes a fresh manager that reads the state left by the previous one,
                // which is what lets the tests check what persisted.
                return new ClubManager { RegistryKey = RegistryKey, UseSnapshotDatabase = snapshot };
            }

            public void Dispose() {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
                // Passing false means a key that was never created is not an error.
                Registry.CurrentUser.DeleteSubKeyTree(RegistryKey, false);
                // A test may never have created the database, so the folder might not exist.
                if (Directory.Exists(Folder))
                    Directory.Delete(Folder, true);
            }
        }
    }
}
