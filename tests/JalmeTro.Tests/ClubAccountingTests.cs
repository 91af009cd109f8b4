/*
 * Runs the club-accounting library end to end on throwaway databases. Each fact opens a temporary
 * DesktopClubAccountingFactory, builds a club with the library's own recording calls, and then
 * checks balances, units, holdings and report tables against figures worked out by hand. The
 * private helpers build the shared scenario: UnitsScenario sits on top of NewClub, NewMember and
 * Value. Other helpers read results back as short strings (Units, Holding, Status, Books, Who), so
 * each assertion compares one flat value per account, member or security. The facts share nothing
 * but the static YearEnd date, and any file a fact writes is deleted in a finally block.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.JALVEFEN;
using JalmeTro.Util;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The ClubAccounting library's jobs on the Jet stand-in, through the library's own calls: the
    /// transactions that DesktopCases and the tax-year tests leave out, copying a club, importing an
    /// XML export, backup and restore; and the rules they rest on: units bought and paid out at the
    /// last valuation's unit value, a sale's gain from its lots, earnings shared by the units held
    /// when they were earned, the database's password and schema version.
    /// </summary>
    public class ClubAccountingTests {
        /// <summary>
        /// The report date used by most of the 2011 facts; the 2012 and 2007 facts pass their own
        /// dates instead.
        /// </summary>
        static readonly DateTime YearEnd = new DateTime(2011, 12, 31);

        /// <summary>
        /// Worked balances: the bank has 500 opening + 10 fee + 1000 dues − 300 transfer − 25
        /// expense = 1185. The broker holds the 300 transferred in. Petty cash is 20 − 5 stamps =
        /// 15. The club's cash total of 1485 is bank plus broker, so the petty-cash account is left
        /// out of it.
        /// </summary>
        [Fact]
        public void CashTransactionsMoveTheirAccounts() {
            // Each fact gets its own temporary database, disposed when its using ends, so no fact
            // sees another fact's rows.
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank"), broker = Main.NewCashAccount(club, "Broker");
                int petty = Main.NewCashAccount(club, "Petty", "Petty cash", true);
                DesktopMember ann = NewMember(db, club, "Ann", "Lee"), bob = NewMember(db, club, "Bob", "Ray");
                DateTime start = new DateTime(2011, 1, 1);
                OpeningBalances.RecordCash(club, 500, start, bank, "brought forward");
                // The opening member balance of 500 comes with 50 units, which makes a unit 10.
                // Bob's 1000 of dues then give the 100 units asserted below.
                OpeningBalances.RecordMember(club, 500, start, ann.ID, "brought forward", TAccount.OPENING_BALANCE_MEMBER, 50);
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 5), bank, TAccount.MEMBER_FEE, new Hashtable { { bob.ID, 10.0 } }, new Hashtable(), "fee");
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), bank, TAccount.DEPOSIT_CASH, new Hashtable { { bob.ID, 1000.0 } }, new Hashtable(), "dues");
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 12), petty, TAccount.DEPOSIT_PETTY_CASH, new Hashtable { { bob.ID, 20.0 } }, new Hashtable(), "petty cash");
                Expense.RecordExpensePettyCash(club, 5, new DateTime(2011, 1, 20), "stamps", petty);
                CashTransfer.RecordTransfer(club, 300, new DateTime(2011, 2, 1), bank, broker, "to the broker");
                Expense.RecordExpense(club, TAccount.EXPENSE, TAccount.DISTSCHEME_BY_SHARE, true, 25, bank, new DateTime(2011, 3, 1), "fees", new ArrayList());

                // Each balance is read at YearEnd with 0 as the last argument, in the order bank,
                // broker, petty.
                Assert.Equal(new[] { 1185.0, 300, 15 }, new[] { bank, broker, petty }.Select(a => AccountingBusinessLogic.GetAccountBalance(club, a, YearEnd, 0)));
                // Only the opening balance and the dues buy units; the petty cash is not the club's.
                Assert.Equal(new[] { 50.0, 100 }, new[] { ann.ID, bob.ID }.Select(m => Units(club, m, YearEnd)));
                // 1185 + 300 = 1485, which is the 15 of petty cash short of all three accounts
                // together.
                Assert.Equal(1485.0, AccountingBusinessLogic.GetClubCashBalance(club, YearEnd));
                ReportsDelegate reports = new ReportsDelegate(club);
                // Single fails the fact if any other deposit shows up among the contributions,
                // such as the fee or the dues. Type is trimmed before it is joined with the
                // amount.
                Assert.Equal("Bob Ray 20", reports.GetPettyCashContributionsData(start, YearEnd).Tables["JournalTable"].Rows.Cast<DataRow>()
                    .Select(r => ((string)r["Type"]).Trim() + " " + r["Amount"]).Single());
                // Only bank is passed as the account list, and the expected total is the single 25
                // expense, as a negative figure.
                Assert.Equal(-25.0, (double)reports.GetClubExpensesData(new ArrayList { bank }, start, YearEnd).Tables["SummaryTable"].Rows[0]["GTotal"]);
            }
        }

        /// <summary>
        /// Worked holdings: ABC starts as 10 shares for 200. One reinvested share for 30 and 3 of
        /// plan charges make 11 shares on 233, and the split turns them into 22 shares without
        /// touching the basis. The broker's cash is 1000 dues − 200 buy = 800, so the reinvestment,
        /// the charges and the withheld tax move none of it.
        /// </summary>
        [Fact]
        public void SecurityEventsKeepSharesAndCostBasis() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int broker = Main.NewCashAccount(club, "Broker");
                DesktopMember ann = NewMember(db, club, "Ann", "Lee");
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), broker, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 1000.0 } }, new Hashtable(), "dues");
                // All four securities are created the same way and differ only in symbol and name.
                int abc = Security.Create(club, "ABC", "ABC Corp", 0, 1, "", 1), xyz = Security.Create(club, "XYZ", "XYZ Inc", 0, 1, "", 1);
                int spun = Security.Create(club, "NEW", "NewCo", 0, 1, "", 1), merged = Security.Create(club, "ZZZ", "ZZZ Ltd", 0, 1, "", 1);
                // An opening lot of 10 shares with an 800 basis, acquired on the first date and
                // entered as of the second.
                OpeningBalances.RecordLot(club, xyz, 10, 800, new DateTime(2010, 6, 1), new DateTime(2011, 1, 1), "brought forward");
                RecordTrade.RecordBuy(club, abc, 200, new DateTime(2011, 4, 1), "buy", 10, 0, 0, broker);
                RecordTrade.RecordDripBuy(club, abc, 30, TAccount.DIST_DIVIDEND, new DateTime(2011, 5, 1), "reinvested", 1, 0, 0, new DateTime(2011, 4, 25));
                RecordTrade.RecordChargesPaid(club, abc, 3, new DateTime(2011, 5, 2), "plan charges");
                SecurityTransaction.RecordSplit(club, abc, 11, 0, broker, new DateTime(2011, 6, 1), "2 for 1");
                // XYZ (10 at 12) spins off 20 NewCo at 5: NewCo takes 100 / 220 of XYZ's basis.
                SecurityTransaction.RecordMergerSpinoff(club, xyz, 12, new ArrayList { new CMergerRecord { security_id = spun, Shares = 20, PPS = 5 } },
                    0, broker, new DateTime(2011, 7, 1), "spinoff", TAccount.SPINOFF);
                // NewCo passes its 363.64 of basis (800 × 100 / 220) whole to the 4 ZZZ shares,
                // leaving NewCo with 0 shares and 0 basis. XYZ keeps 800 − 363.64 = 436.36.
                SecurityTransaction.RecordMergerSpinoff(club, spun, 5, new ArrayList { new CMergerRecord { security_id = merged, Shares = 4, PPS = 25 } },
                    0, broker, new DateTime(2011, 8, 1), "merger", TAccount.MERGER);
                Dividends.RecordForTax(club, abc, 2, new DateTime(2011, 9, 1), broker, "foreign tax");

                // The expected strings are "shares basis" as Holding builds them, with the basis
                // rounded to cents.
                Assert.Equal(new[] { "22 233", "10 436.36", "0 0", "4 363.64" }, new[] { abc, xyz, spun, merged }.Select(s => Holding(club, s, YearEnd)));
                Assert.Equal(800.0, AccountingBusinessLogic.GetAccountBalance(club, broker, YearEnd, 0));
                // The 2011 distribution runs before the allocation report is read, and the
                // report's totals row is what the next assertion checks.
                club.Distribute(2011, new Hashtable(), new Hashtable(), 0, null);
                DataRow annual = new ReportsDelegate(club).GetAllocationIncomeExpensesData(YearEnd).Tables["TotAllocatedTable"].Rows[0];
                // The dividends are reported gross: reinvested 30, the plan's charges and the tax withheld.
                Assert.Equal(new[] { 35.0, -2 }, new[] { (double)annual["Div"], (double)annual["Foreign"] });
            }
        }

        /// <summary>
        /// Two copies go into one second database: the first keeps tax IDs and the second is
        /// anonymised. ClubsOf returns them in id order, and the fact reads copied[0] as the tax-ID
        /// copy and copied[1] as the anonymised one. Both must give the source's Books strings, so
        /// units, values, cash and investments survive either kind of copy.
        /// </summary>
        [Fact]
        public void CopiedClubKeepsItsBooks_AnAnonymisedCopyHidesItsMembers() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary())
            using (DesktopClubAccountingFactory copies = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = UnitsScenario(db, out ann, out bob);
                // The EIN is set on the club object handed to CopyClub. The expected EINs are this
                // value for the tax-ID copy and an empty string for the anonymised one.
                club.EIN = "12-3456789";
                int closed = Main.NewCashAccount(club, "Closed", "Closed", false);
                // The account is created and then changed with false, and both copies are expected
                // to list it as inactive. The account created with true stays active.
                Main.ChangeCashAccount(club, "Closed", closed, "Closed", false);
                Main.NewCashAccount(club, "Petty", "Petty", true);
                new DatabaseCopier(CopyOptions.IncludeTaxIDs).CopyClub(club, copies, null);
                new DatabaseCopier(CopyOptions.Anonymize).CopyClub(club, copies, null);

                DesktopClub[] copied = ClubsOf(copies);
                Assert.Equal(2, copied.Length);
                Assert.All(copied, copy => Assert.Equal(Books(club), Books(copy)));
                // Each account keeps its own active flag, whatever its petty-cash flag.
                Assert.All(copied, copy => Assert.Equal(new[] { "Bank True", "Closed False", "Petty True" },
                    copy.loadAllAccounts(new DateTime(2011, 6, 30)).Cast<CAccount>().Select(a => a.cca_brief_name + " " + a.Active).OrderBy(s => s)));
                // Members sort as last name, first name, then SSN with its dashes removed. Bob has
                // no SSN, so his entry ends in a space.
                Assert.Equal(new[] { "Pantera", "Lee Ann 123456789", "Ray Bob " }, Who(copied[0]));
                Assert.Equal(new[] { "12-3456789", "" }, copied.Select(copy => copy.EIN));
                // The anonymised copy takes its names from the word lists and leaves the SSNs out.
                string[] anonymous = Who(copied[1]);
                // The anonymised club name must begin with a word from ClubNouns.txt and end,
                // after a space, with an entry of ClubTypes.txt.
                Assert.Contains(anonymous[0].Split(' ')[0], Words("ClubNouns.txt"));
                Assert.Contains(Words("ClubTypes.txt"), type => anonymous[0].EndsWith(" " + type));
                // Every anonymised member must have a last name and a first name from the word
                // lists, and an empty SSN, which shows as the trailing space.
                Assert.All(anonymous.Skip(1), who => Assert.Equal(new[] { true, true, true }, new[] {
                    Words("LastNames.txt").Contains(who.Split(' ')[0]), Words("FirstNames.txt").Contains(who.Split(' ')[1]), who.EndsWith(" ") }));
            }
        }

        /// <summary>
        /// A small export with one account, two members, one instrument and three transactions.
        /// Dues transaction 101 has two member entries, 1000 for 100 units and 3000 for 300, with
        /// one account entry of 4000. Transaction 102 takes 1000 from the account for 10 shares,
        /// and 103 adds 20 of interest. The bank should therefore end at 4000 − 1000 + 20 = 3020.
        /// </summary>
        const string RealmExport = @"<?xml version=""1.0"" encoding=""utf-8""?>
<realm>
  <account><realm_account_id>100001</realm_account_id><name>Bank</name></account>
  <users><user_id>200001</user_id><first_name>Ann</first_name><last_name>Lee</last_name><phone /><email /><role>member</role><city>Erie</city></users>
  <users><user_id>200002</user_id><first_name>Bob</first_name><last_name>Ray</last_name><phone /><email /><role>member</role><city>Erie</city></users>
  <instrument><realm_instrument_id>300001</realm_instrument_id><ticker_symbol>ABC</ticker_symbol><name>ABC Corp</name><fed_tax_free>false</fed_tax_free><drp_plan>false</drp_plan><average_cost_method>false</average_cost_method><instrument_type>STOCK</instrument_type></instrument>
  <transactions><transaction_id>101</transaction_id><source_class>MEMBER</source_class><date_time>2011-01-10</date_time><modified_date_time>2011-01-10</modified_date_time><remark>dues</remark></transactions>
  <transactions><transaction_id>102</transaction_id><source_class>INSTRUMENT</source_class><date_time>2011-02-01</date_time><modified_date_time>2011-02-01</modified_date_time><remark>buy</remark></transactions>
  <transactions><transaction_id>103</transaction_id><source_class>CASH</source_class><date_time>2011-06-30</date_time><modified_date_time>2011-06-30</modified_date_time><remark>interest</remark></transactions>
  <member_entry><transaction_id>101</transaction_id><user_id>200001</user_id><entry_type>MEMBER_PAYMENT</entry_type><amount>1000</amount><units>100</units><tax_basis>true</tax_basis><valuation_date /></member_entry>
  <member_entry><transaction_id>101</transaction_id><user_id>200002</user_id><entry_type>MEMBER_PAYMENT</entry_type><amount>3000</amount><units>300</units><tax_basis>true</tax_basis><valuation_date /></member_entry>
  <member_allocation><user_id>200001</user_id><allocation_date>2011-12-31</allocation_date><allocation_type>YEAR_END</allocation_type><tax_category>INTEREST</tax_category><amount>5</amount></member_allocation>
  <member_allocation><user_id>200002</user_id><allocation_date>2011-12-31</allocation_date><allocation_type>YEAR_END</allocation_type><tax_category>INTEREST</tax_category><amount>15</amount></member_allocation>
  <account_entry><transaction_id>101</transaction_id><realm_account_id>100001</realm_account_id><entry_type>MEMBER_PAYMENT</entry_type><amount>4000</amount><expense_category_id>NULL</expense_category_id><tax_category /></account_entry>
  <account_entry><transaction_id>102</transaction_id><realm_account_id>100001</realm_account_id><entry_type>INSTRUMENT_BUY</entry_type><amount>-1000</amount><expense_category_id>NULL</expense_category_id><tax_category /></account_entry>
  <account_entry><transaction_id>103</transaction_id><realm_account_id>100001</realm_account_id><entry_type>CASH_INTEREST</entry_type><amount>20</amount><expense_category_id>NULL</expense_category_id><tax_category>INTEREST</tax_category></account_entry>
  <instrument_entry><transaction_id>102</transaction_id><realm_instrument_id>300001</realm_instrument_id><entry_type>INSTRUMENT_BUY</entry_type><amount>1000</amount><count>10</count><external_identifier>5000</external_identifier><tax_category /><acquisition_date>2011-02-01</acquisition_date></instrument_entry>
</realm>";

        [Fact]
        public void XmlExportIsImportedIntoAClub() {
            // OpenByXml reads the export from a path, so it is written to a temporary file, and
            // the finally deletes that file even when an assertion fails.
            string xml = Path.GetTempFileName();
            try {
                File.WriteAllText(xml, RealmExport);
                using (DesktopClubAccountingFactory export = DesktopClubAccountingFactory.OpenByXml(xml))
                using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                    DesktopClub club = NewClub(db);
                    // Unlike the other copies, this one writes into a club already inserted by
                    // NewClub. The export factory's dataSet is passed as the fourth argument.
                    new DatabaseCopier(CopyOptions.IncludeTaxIDs).CopyClub(export.MakeClub(), club, null, export.dataSet);

                    // Member balances here are units, as in Units, so the expected 100 and 300 are
                    // the units given in the export.
                    Assert.Equal(new[] { "Ann Lee 100", "Bob Ray 300" }, club.loadAllMembers(YearEnd).Cast<Member>().Select(m => m.FirstName + " " + m.LastName + " " + m.Balance).OrderBy(s => s));
                    Assert.Equal("Bank 3020", club.loadAllAccounts(YearEnd).Cast<CAccount>().Select(a => a.cca_brief_name + " " + a.balance).Single());
                    Security abc = club.loadAllSecurities(YearEnd).Cast<Security>().Single();
                    // The instrument entry's count and amount become the security's 10 shares and
                    // 1000 basis.
                    Assert.Equal("ABC 10 1000", abc.cse_symbol + " " + abc.shares + " " + abc.cost_basis);
                }
            } finally {
                File.Delete(xml);
            }
        }

        /// <summary>
        /// The scenario's last valuation is 4200 / 300 = 14 a unit, so the status values are 100 ×
        /// 14 = 1400 and 200 × 14 = 2800.
        /// </summary>
        [Fact]
        public void DepositsBuyUnitsAtTheLastValuationsUnitValue() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = UnitsScenario(db, out ann, out bob);
                // 100 units at 10 for Ann; ABC valued at 150 makes a unit 15, so Bob's 3000 buy 200;
                // at 120 the club is worth 3000 + 1200 on 300 units.
                Assert.Equal(new[] { 100.0, 200 }, new[] { ann.ID, bob.ID }.Select(m => Units(club, m, new DateTime(2011, 6, 30))));
                // The unit value is compared to six decimal places, since 4200 / 300 comes out of
                // a division.
                Assert.Equal(14.0, AccountingBusinessLogic.GetUnitValue(club, new DateTime(2011, 6, 30), true), 6);
                // Status lists rows as "last, first value", in the order the report returns them.
                Assert.Equal(new[] { "Lee, Ann 1400", "Ray, Bob 2800" }, Status(club, new DateTime(2011, 6, 30)));
            }
        }

        /// <summary>
        /// Bob's 700 at the unit value of 14 is 50 units. He drops from 200 to 150 units on the
        /// valuation day, while the bank keeps its 3000 until the payout day and only then falls to
        /// 2300. On the payout day his status is 150 × 14 = 2100.
        /// </summary>
        [Fact]
        public void WithdrawalPaysOutUnitsAtTheUnitValue_CashLeavesOnThePayoutDate() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = UnitsScenario(db, out ann, out bob);
                // The scenario has exactly one account, so AccountOf can pick it with Single.
                int bank = AccountOf(club);
                // Valued on 1 July, paid on 15 July; the unit audit works the units out.
                int withdrawal = MemberTransactions.RecordWithdrawal(club, new DateTime(2011, 7, 1), bob.ID, bank, 700, new Hashtable(),
                    0, 0, false, false, 0, "partial", new DateTime(2011, 7, 15));

                Assert.Equal(new[] { 200.0, 150, 150 }, new[] { new DateTime(2011, 6, 30), new DateTime(2011, 7, 1), new DateTime(2011, 7, 15) }.Select(d => Units(club, bob.ID, d)));
                Assert.Equal(new[] { 3000.0, 3000, 2300 }, new[] { 1, 14, 15 }.Select(day => AccountingBusinessLogic.GetAccountBalance(club, bank, new DateTime(2011, 7, day), 0)));
                Assert.Equal(new[] { "Lee, Ann 1400", "Ray, Bob 2100" }, Status(club, new DateTime(2011, 7, 15)));
                DataRow statement = new ReportsDelegate(club).GetMemberWithdrawalData(withdrawal).Tables["AllocationTable"].Rows[0];
                // The statement shows the 50 units as a negative movement at 14 a unit, for net
                // proceeds of 700.
                Assert.Equal(new[] { -50.0, 14, 700 }, new[] { "FairValUnits", "FairValUnitPrice", "NetProceeds" }.Select(c => (double)statement[c]));

                // Edited to be paid on 20 July: the payment of 15 July goes, the cash leaves once.
                MemberTransactions.ChangeWithdrawal(club, new DateTime(2011, 7, 1), bob.ID, bank, 700, new Hashtable(),
                    0, 0, false, false, 0, "partial", withdrawal, new DateTime(2011, 7, 20));
                // After the edit the balance stays 3000 on the old payout day and on the day
                // before the new one, then falls once, to 2300, on the new day. A payment left
                // behind on the old date would show 2300 too early, or 1600 on the new day.
                Assert.Equal(new[] { 3000.0, 3000, 2300 }, new[] { 15, 19, 20 }.Select(day => AccountingBusinessLogic.GetAccountBalance(club, bank, new DateTime(2011, 7, day), 0)));
            }
        }

        /// <summary>
        /// Worked sale: the old lot is 10 shares on 800, acquired in mid-2010 and so held over a
        /// year. The recent lot cost 1500 plus 10 of commission, 1510, bought in March and sold in
        /// September. Each lot gets half of 20 × 180 − 10 = 3590, which is 1795, so the gains are
        /// 1795 − 800 = 995 long term and 1795 − 1510 = 285 short term.
        /// </summary>
        [Fact]
        public void SaleGainIsFiguredFromEachLotsCostBasisAndHoldingPeriod() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank");
                DesktopMember ann = NewMember(db, club, "Ann", "Lee");
                MemberTransactions.RecordDeposit(club, new DateTime(2012, 1, 10), bank, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 3000.0 } }, new Hashtable(), "dues");
                int xyz = Security.Create(club, "XYZ", "XYZ Inc", 0, 1, "", 1);
                // Each recording call's return value goes through GetTaxLotFromSecLedger, and the
                // results key the Hashtable of shares sold from each lot.
                int old = Main.GetTaxLotFromSecLedger(club, OpeningBalances.RecordLot(club, xyz, 10, 800, new DateTime(2010, 6, 1), new DateTime(2012, 1, 1), "brought forward"));
                int recent = Main.GetTaxLotFromSecLedger(club, RecordTrade.RecordBuy(club, xyz, 1500, new DateTime(2012, 3, 1), "buy", 10, 10, 0, bank));
                // 20 at 180 less 10 commission: 1795 for each lot.
                RecordTrade.RecordSell(club, xyz, 180, new DateTime(2012, 9, 1), "sell", 10, new Hashtable { { old, 10.0 }, { recent, 10.0 } }, bank, false);

                DataSet gains = new ReportsDelegate(club).GetClubCapitalGainsData(new DateTime(2012, 1, 1), new DateTime(2012, 12, 31));
                // Ordering by string length puts the shorter long-term line first, so the
                // assertion does not depend on the report's row order.
                Assert.Equal(new[] { "800 995 Long Term Capital Gain", "1510 285 Short Term Capital Gain" },
                    gains.Tables["DataTable"].Rows.Cast<DataRow>().Select(r => r["CostBasis"] + " " + r["Gain"] + " " + r["GainType"]).OrderBy(s => s.Length));
                // Selling both lots whole leaves no shares and no basis.
                Assert.Equal("0 0", Holding(club, xyz, new DateTime(2012, 12, 31)));
                // The bank ends at 3000 − 1510 for the buy + 3590 from the sale = 5080.
                Assert.Equal(3000 - 1510 + 3590, AccountingBusinessLogic.GetAccountBalance(club, bank, new DateTime(2012, 12, 31), 0), 6);
            }
        }

        /// <summary>
        /// Worked shares: Ann's 1000 is 100 units at 10. The 100 of interest lifts the club to
        /// 1100, and the valuation then makes a unit 11, so Bob's 3300 buy 300 units. The later 400
        /// is split 100 : 300 by the units held when it came in, giving Ann 100 + 100 = 200 and Bob
        /// 300.
        /// </summary>
        [Fact]
        public void EarningsAreSharedByTheUnitsHeldWhenTheyWereEarned() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank");
                DesktopMember ann = NewMember(db, club, "Ann", "Lee"), bob = NewMember(db, club, "Bob", "Ray");
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), bank, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 1000.0 } }, new Hashtable(), "dues");
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(2011, 3, 31), bank, "interest", TAccount.DIST_INTEREST);
                // The valuation gets an empty list because the club holds no securities, so its
                // worth is its cash alone.
                ValuationDate.CreateValuation(club, new DateTime(2011, 3, 31), new ArrayList());
                // A unit is worth 11 now: Bob's 3300 buy 300 units to Ann's 100.
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 4, 1), bank, TAccount.DEPOSIT_CASH, new Hashtable { { bob.ID, 3300.0 } }, new Hashtable(), "dues");
                AccountIncome.RecordAccountIncome(club, 400, new DateTime(2011, 6, 30), bank, "interest", TAccount.DIST_INTEREST);

                // Distribute allocates the year's income, and the allocation report rows read next
                // come from it.
                club.Distribute(2011, new Hashtable(), new Hashtable(), 0, null);

                // Ann has the first 100 alone and a quarter of the 400.
                DataSet data = new ReportsDelegate(club).GetAllocationIncomeExpensesData(YearEnd);
                // Only the Remaining Income Distribution group is checked. TaxInt is rounded to
                // cents and last names are trimmed before comparing.
                Assert.Equal(new[] { "Lee 200", "Ray 300" }, data.Tables["OneTable"].Rows.Cast<DataRow>().Where(r => (string)r["Group"] == "Remaining Income Distribution")
                    .Select(r => ((string)r["LName"]).Trim() + " " + Math.Round((double)r["TaxInt"], 2)).OrderBy(s => s));
            }
        }

        /// <summary>
        /// The backup is taken before 50 more income is recorded. The NotEqual proves the extra
        /// income changed the live books, and the restored books must equal the earlier snapshot.
        /// The restored database's file is expected to be gone once its factory is disposed. The
        /// second half stamps a schema version the library rejects and checks that opening its
        /// backup raises ClubDatabaseException with the too-new reason.
        /// </summary>
        [Fact]
        public void BackupRestoresTheBooks_ABackupOfATooNewDatabaseIsRefused() {
            string backup = Path.GetTempFileName();
            try {
                string[] books;
                string restoredPath;
                using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                    DesktopMember ann, bob;
                    DesktopClub club = UnitsScenario(db, out ann, out bob);
                    books = Books(club);
                    db.BackupToFile(backup);
                    AccountIncome.RecordAccountIncome(club, 50, new DateTime(2011, 6, 30), AccountOf(club), "after the backup", TAccount.DIST_INTEREST);
                    Assert.NotEqual(books, Books(club));
                }
                using (DesktopClubAccountingFactory restored = DesktopClubAccountingFactory.OpenBackupFile(backup)) {
                    Assert.Equal(books, Books(ClubsOf(restored).Single()));
                    // The path is kept so that the file can be checked after the factory is
                    // disposed.
                    restoredPath = restored.DatabasePath;
                }
                Assert.False(File.Exists(restoredPath));

                using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                    // The schema row is changed in place through the factory's DB before backing
                    // up, so the backup carries the changed version.
                    db.DB.Cmd("update DB_SCHEMA set sch_version = 6").ExecuteNonQuery();
                    db.BackupToFile(backup);
                }
                ClubDatabaseException e = Assert.Throws<ClubDatabaseException>(() => DesktopClubAccountingFactory.OpenBackupFile(backup));
                Assert.Equal(ClubDatabaseExceptionReason.DatabaseTooNew, e.Reason);
            } finally {
                File.Delete(backup);
            }
        }

        /// <summary>
        /// The database is created, then its password is changed outside the library, and opening
        /// it then fails with Jet's OleDbException. Setting the older password makes it open again.
        /// The final SetPassword changes the current password to itself, so it succeeds only if
        /// that open replaced the older password with the current one.
        /// </summary>
        [Fact]
        public void DatabaseWithAnotherPasswordIsRefused_OneWithTheOldPasswordIsUpgraded() {
            string path = Path.GetTempFileName();
            try {
                // The factory is disposed right after NewClub, so no connection holds the file
                // when SetPassword opens it exclusively.
                using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.Open(path, FileMode.Create))
                    NewClub(db);
                SetPassword(path, "DB_PASSWORD", "another");
                Assert.Throws<OleDbException>(() => DesktopClubAccountingFactory.Open(path, FileMode.Open));

                SetPassword(path, "another", "OLD_DB_PASSWORD");
                using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.Open(path, FileMode.Open))
                    Assert.Equal("Pantera", ClubsOf(db).Single().Name);
                SetPassword(path, "DB_PASSWORD", "DB_PASSWORD");
            } finally {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Ann pays 1000 on 10 Jan 2011 (units at 10), the club buys 10 ABC for 1000 on 1 Feb, ABC
        /// is valued at 150 on 31 Mar, Bob pays 3000 on 1 Apr, and ABC is valued at 120 on 30 Jun.
        /// </summary>
        static DesktopClub UnitsScenario(DesktopClubAccountingFactory db, out DesktopMember ann, out DesktopMember bob) {
            // The single Bank account created here is the one AccountOf later picks.
            DesktopClub club = NewClub(db);
            int bank = Main.NewCashAccount(club, "Bank");
            ann = NewMember(db, club, "Ann", "Lee");
            // The SSN is saved through updateProfile. The copy test expects it with its dashes
            // removed in the tax-ID copy and blank in the anonymised one.
            ann.SSN = "123-45-6789";
            ann.updateProfile(out string error, 0);
            bob = NewMember(db, club, "Bob", "Ray");
            MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), bank, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 1000.0 } }, new Hashtable(), "dues");
            int abc = Security.Create(club, "ABC", "ABC Corp", 0, 1, "", 1);
            // 10 ABC for all 1000 of Ann's dues, which leaves the bank empty until Bob pays.
            RecordTrade.RecordBuy(club, abc, 1000, new DateTime(2011, 2, 1), "buy", 10, 0, 0, bank);
            // With only ABC held, 10 shares at 150 make the club worth 1500 and a unit 15, so
            // Bob's 3000 on the next line buy 200 units.
            Value(club, new DateTime(2011, 3, 31), 150);
            MemberTransactions.RecordDeposit(club, new DateTime(2011, 4, 1), bank, TAccount.DEPOSIT_CASH, new Hashtable { { bob.ID, 3000.0 } }, new Hashtable(), "dues");
            // 3000 cash + 10 × 120 = 4200 on 300 units, so a unit is 14 from here on.
            Value(club, new DateTime(2011, 6, 30), 120);
            return club;
        }

        /// <summary>
        /// The club is named before Insert, and the password test reads that name back after
        /// reopening the file.
        /// </summary>
        static DesktopClub NewClub(DesktopClubAccountingFactory db) {
            DesktopClub club = db.MakeClub();
            club.Name = "Pantera";
            club.Insert();
            return club;
        }

        /// <summary>
        /// The names are set after Insert and before InsertProfile.
        /// </summary>
        static DesktopMember NewMember(DesktopClubAccountingFactory db, DesktopClub club, string first, string last) {
            DesktopMember member = db.MakeMember(club);
            member.Insert();
            member.FirstName = first;
            member.LastName = last;
            member.InsertProfile();
            return member;
        }

        /// <summary>
        /// Securities are loaded as held on the valuation date itself, and each gets the same
        /// price. If nothing is held, the valuation gets an empty list.
        /// </summary>
        static void Value(Club club, DateTime date, double price) {
            ArrayList held = club.loadAllSecurities(date);
            foreach (Security security in held)
                security.price = price;
            ValuationDate.CreateValuation(club, date, held);
        }

        /// <summary>
        /// Single throws unless the club has exactly one account at YearEnd, so this helper only
        /// fits one-account clubs such as UnitsScenario's.
        /// </summary>
        static int AccountOf(Club club) {
            return club.loadAllAccounts(YearEnd).Cast<CAccount>().Single().cca_id;
        }

        /// <summary>
        /// Rounding to six places lets units worked out by division compare equal to whole numbers.
        /// Single throws if the member is not listed on that date.
        /// </summary>
        static double Units(Club club, int member, DateTime date) {
            return Math.Round(club.loadAllMembers(date).Cast<Member>().Single(m => m.ID == member).Balance, 6);
        }

        /// <summary>
        /// Shares and basis are filled in by reference. Shares are printed as they are and the
        /// basis is rounded to cents, giving strings such as "22 233" or "0 0".
        /// </summary>
        static string Holding(Club club, int security, DateTime date) {
            double shares = 0, basis = 0;
            Security.GetSharesAndBasis(club, security, date, ref shares, ref basis);
            return shares + " " + Math.Round(basis, 2);
        }

        /// <summary>
        /// The return date is fixed at the start of 2011. Names are trimmed, values are rounded to
        /// cents, and rows stay in the report's order. The cast needs a DesktopClub, and every club
        /// in these facts is one.
        /// </summary>
        static string[] Status(Club club, DateTime date) {
            return new ReportsDelegate((DesktopClub)club).GetMemberStatusReportData(date, date, new DateTime(2011, 1, 1)).Tables["MemberStatusTable"].Rows
                .Cast<DataRow>().Select(r => ((string)r["Name"]).Trim() + " " + Math.Round((double)r["CurrentValue"], 2)).ToArray();
        }

        /// <summary>
        /// The members' units and values, in order of units, and the club's cash and investments at
        /// the end of June 2011.
        /// </summary>
        static string[] Books(DesktopClub club) {
            // The date is fixed at mid-2011, the scenario's last valuation, whatever club is
            // passed in. Member strings are sorted, so copies that return rows in another order
            // still compare equal. The cash and investments line is appended last.
            DateTime date = new DateTime(2011, 6, 30);
            DataRow sheet = new ReportsDelegate(club).GetBalanceSheetData(new DateTime(2011, 1, 1), date, false).Tables["ReportTable"].Rows[0];
            return new ReportsDelegate(club).GetMemberStatusReportData(date, date, new DateTime(2011, 1, 1)).Tables["MemberStatusTable"].Rows.Cast<DataRow>()
                .Select(r => r["UnitsOwned"] + " " + r["CurrentValue"]).OrderBy(s => s)
                .Concat(new[] { sheet["TotalCash"] + " " + sheet["Investments"] }).ToArray();
        }

        /// <summary>The club's name, then each member's last and first name and SSN.</summary>
        static string[] Who(DesktopClub club) {
            // The club's name stays first and only the member strings are sorted. A null SSN
            // becomes an empty string, and dashes are removed so the tax-ID copy compares against
            // a plain number.
            return new[] { club.Name }.Concat(club.GetMemberIdList().Cast<int>().Select(club.GetMemberData)
                .Select(m => m.LastName + " " + m.FirstName + " " + (m.SSN ?? "").Replace("-", "")).OrderBy(s => s)).ToArray();
        }

        static string[] Words(string list) {
            // Reads a word list embedded in the ClubAccounting assembly, one entry per line,
            // dropping empty lines.
            using (TextReader reader = Resources.OpenText(typeof(Club).Assembly, list))
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static DesktopClub[] ClubsOf(DesktopClubAccountingFactory db) {
            ArrayList ids = new ArrayList();
            // Rows come back ordered by ccb_id, and the copy test reads the first of them as the
            // copy made first.
            using (IDataReader reader = db.DB.Cmd("select ccb_id from ica_club order by ccb_id").ExecuteReader())
                while (reader.Read())
                    ids.Add(reader.GetInt32(0));
            // Each club is loaded by id into a new DesktopClub made by the same factory.
            return ids.Cast<int>().Select(id => {
                DesktopClub club = db.MakeClub();
                club.ID = id;
                club.Load();
                return club;
            }).ToArray();
        }

        /// <summary>Changes the database's password, as Access does, on a connection of its own.</summary>
        static void SetPassword(string path, string password, string newPassword) {
            // The current password goes into the connection string. Mode=12 asks Jet for exclusive
            // use of the file, which ALTER DATABASE PASSWORD needs.
            using (OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database Password=" + password + ";Data Source='" + path + "';Mode=12")) {
                conn.Open();
                // Jet's statement takes the new password first and the current one second.
                using (OleDbCommand cmd = new OleDbCommand("ALTER DATABASE PASSWORD [" + newPassword + "] [" + password + "]", conn))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Ann's partial withdrawal comes before the interest and both of Bob's withdrawals. Bob's
        /// last withdrawal is marked full by its first boolean argument. It takes 2100, his
        /// remaining 150 units at the last valuation's 14, after his 700 partial: 700 + 2100 =
        /// 2800.
        /// </summary>
        [Fact]
        public void WithdrawalStatementTaxesTheMembersOwnGain_AFullOneAddsOnlyLaterDistributions() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = UnitsScenario(db, out ann, out bob);
                int bank = AccountOf(club);
                // Ann takes 1200 at 14 a unit, about 85.71 of her 100 units.
                int annPartial = MemberTransactions.RecordWithdrawal(club, new DateTime(2011, 7, 1), ann.ID, bank, 1200, new Hashtable(), 0, 0, false, false, 0, "partial", new DateTime(2011, 7, 1));
                AccountIncome.RecordAccountIncome(club, 300, new DateTime(2011, 8, 1), bank, "interest", TAccount.DIST_INTEREST);
                MemberTransactions.RecordWithdrawal(club, new DateTime(2011, 9, 1), bob.ID, bank, 700, new Hashtable(), 0, 0, false, false, 0, "partial", new DateTime(2011, 9, 1));
                int bobFull = MemberTransactions.RecordWithdrawal(club, new DateTime(2011, 10, 1), bob.ID, bank, 2100, new Hashtable(), 0, 0, true, false, 0, "full", new DateTime(2011, 10, 1));
                // The year's distribution runs only after all three withdrawals.
                club.Distribute(2011, new Hashtable(), new Hashtable(), 0, null);

                // Ann took 1200 on a basis of 1000 and earned 20 of the interest: a gain of 180,
                // whatever Bob does later. Bob paid in 3000, earned 280 (70 of it with his partial
                // withdrawal) and took out 2800: a loss of 480.
                Assert.Equal(new[] { "180.00", "-480.00" }, new[] { annPartial, bobFull }
                    .Select(w => new ReportsDelegate(club).GetMemberWithdrawalData(w).Tables["AllocationTable"].Rows[0]["RealizedGain"].ToString()));
            }
        }

        /// <summary>
        /// Petty journal: the deposit on the start day appears as its own line, so the balances run
        /// 0 at the start, 20 after it and 15 after the 5 of stamps. The interest recorded with no
        /// remark must still be listed in the complete journal and carried into the copy, whose
        /// club cash is that 100 alone.
        /// </summary>
        [Fact]
        public void JournalsStartFromTheBalanceBeforeTheirFirstDay_AnEntryWithoutRemarksIsListedAndCopied() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary())
            using (DesktopClubAccountingFactory copies = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank"), petty = Main.NewCashAccount(club, "Petty", "Petty cash", true);
                DesktopMember ann = NewMember(db, club, "Ann", "Lee");
                DateTime start = new DateTime(2011, 1, 12);
                MemberTransactions.RecordDeposit(club, start, petty, TAccount.DEPOSIT_PETTY_CASH, new Hashtable { { ann.ID, 20.0 } }, new Hashtable(), "petty cash");
                Expense.RecordExpensePettyCash(club, 5, new DateTime(2011, 1, 20), "stamps", petty);
                // The remark is null here, and both the journal and the copy below are checked
                // with it.
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(2011, 3, 31), bank, null, TAccount.DIST_INTEREST);

                // The 20 paid in on the first day is a line of the journal, not part of its opening balance.
                ReportsDelegate reports = new ReportsDelegate(club);
                Assert.Equal(new[] { 0.0, 20, 15 }, reports.GetPettyCashJournalData(start, YearEnd).Tables["JournalTable"].Rows.Cast<DataRow>().Select(r => (double)r["Balance"]));
                // The complete journal expects exactly a zero starting balance and the 100 of
                // interest, so neither petty-cash entry appears in it.
                Assert.Equal(new[] { "Starting Balance 0", "Interest 100" }, reports.GetCompleteJournalData(start, YearEnd).Tables["LedgerTable"].Rows.Cast<DataRow>()
                    .Select(r => r["Type"] + " " + r["CashDR"]));
                new DatabaseCopier(CopyOptions.IncludeTaxIDs).CopyClub(club, copies, null);
                // The copy's club cash leaves out the 15 of petty cash, as the first fact's total
                // does.
                Assert.Equal(100.0, AccountingBusinessLogic.GetClubCashBalance(ClubsOf(copies).Single(), YearEnd));
            }
        }

        /// <summary>
        /// Both valuations exist before any of the later entries, so the interest, the dues and the
        /// fee all fall between them. A unit is 1000 / 100 = 10 at the first valuation, so Bob's
        /// 3000 buy 300 units. The check is that recording the fee afterwards, on an earlier day,
        /// still leaves him exactly 300.
        /// </summary>
        [Fact]
        public void DepositAfterAFeeBuysUnitsAtTheLastValuationsUnitValue() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int bank = Main.NewCashAccount(club, "Bank");
                DesktopMember ann = NewMember(db, club, "Ann", "Lee"), bob = NewMember(db, club, "Bob", "Ray");
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), bank, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 1000.0 } }, new Hashtable(), "dues");
                ValuationDate.CreateValuation(club, new DateTime(2011, 3, 31), new ArrayList());
                ValuationDate.CreateValuation(club, new DateTime(2011, 6, 30), new ArrayList());
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(2011, 4, 15), bank, "interest", TAccount.DIST_INTEREST);
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 4, 25), bank, TAccount.DEPOSIT_CASH, new Hashtable { { bob.ID, 3000.0 } }, new Hashtable(), "dues");
                // The fee, entered afterwards, is valued at the day's worth (11 a unit); Bob's
                // dues still buy at the 31 March valuation's 10.
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 4, 20), bank, TAccount.MEMBER_FEE, new Hashtable { { bob.ID, 10.0 } }, new Hashtable(), "fee");

                Assert.Equal(300.0, Units(club, bob.ID, new DateTime(2011, 4, 30)));
            }
        }

        /// <summary>
        /// Each security runs the same history through held. Before its June event this leaves 39
        /// shares on 1000 + 2000 + 4000 − 100 for the share sold = 6900. For example, the return of
        /// capital of 390 takes 10 a share off those 39 shares: 6900 − 390 = 6510.
        /// </summary>
        [Fact]
        public void LotsEnteredLaterTakeTheirPartInTheEventsAfterThem() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = NewClub(db);
                int broker = Main.NewCashAccount(club, "Broker");
                DateTime june = new DateTime(2007, 6, 1);
                int spun = Security.Create(club, "NEW", "NewCo", 0, 1, "", 1), merged = Security.Create(club, "ZZZ", "ZZZ Ltd", 0, 1, "", 1);
                // 10 bought in January and an event in June; then lots of 10 for 2000 and 20 for
                // 4000 entered as opening balances of February and March, and the sale of a share
                // of the first lot in April, which works the event out again.
                int first = 0;
                // The lambda stores the January lot's id in first, so after each call first refers
                // to the newest security's lot. The second SPL sale relies on this, because SPL is
                // created last.
                Func<string, Action<int>, int> held = (symbol, juneEvent) => {
                    int id = Security.Create(club, symbol, symbol + " Corp", 0, 1, "", 1);
                    first = Main.GetTaxLotFromSecLedger(club, RecordTrade.RecordBuy(club, id, 1000, new DateTime(2007, 1, 10), "buy", 10, 0, 0, broker));
                    juneEvent(id);
                    OpeningBalances.RecordLot(club, id, 10, 2000, new DateTime(2007, 2, 1), june, "brought forward");
                    OpeningBalances.RecordLot(club, id, 20, 4000, new DateTime(2007, 3, 1), june, "brought forward");
                    RecordTrade.RecordSell(club, id, 150, new DateTime(2007, 4, 1), "sell", 0, new Hashtable { { first, 1.0 } }, broker, false);
                    return id;
                };
                // A return of capital of 390, dated on the event day and paid into the broker
                // account.
                int roc = held("ROC", id => Dividends.RecordIncome(club, id, 390, TAccount.DIST_RETURN_OF_CAPITAL, june, broker, "return of capital", june));
                // Spin-off of 20 NewCo at 25 from XYZ at 100. The asserted figures split XYZ's
                // 6900 into 4600 kept and 2300 moved, a third.
                int parent = held("XYZ", id => SecurityTransaction.RecordMergerSpinoff(club, id, 100,
                    new ArrayList { new CMergerRecord { security_id = spun, Shares = 20, PPS = 25 } }, 0, broker, june, "spinoff", TAccount.SPINOFF));
                // Merger: all of QQQ's 6900 basis moves to the 20 ZZZ shares, and QQQ ends with 0
                // shares.
                int target = held("QQQ", id => SecurityTransaction.RecordMergerSpinoff(club, id, 100,
                    new ArrayList { new CMergerRecord { security_id = merged, Shares = 20, PPS = 25 } }, 0, broker, june, "merger", TAccount.MERGER));
                // A split with a cash part, asserted to leave 44 shares on 6822.47.
                int split = held("SPL", id => SecurityTransaction.RecordSplit(club, id, 5.5, 20, broker, june, "half a share paid in cash"));

                // The return of capital goes by shares in 2007, the spin-off takes a third of each
                // lot's basis, the merger takes every lot, and the split pays its half share in cash.
                Assert.Equal(new[] { "39 6510", "39 4600", "20 2300", "0 0", "20 6900", "44 6822.47" },
                    new[] { roc, parent, spun, target, merged, split }.Select(s => Holding(club, s, YearEnd)));
                // The total is read straight from the security ledger across the whole database,
                // not only SPL, and is compared to six places.
                Assert.Equal(20.0, Convert.ToDouble(db.DB.Cmd("select sum(csl_sale_basis) from ICA_SECURITY_LEDGER where csl_type = 1").ExecuteScalar()), 6);
                // Worked out once more, each lot still has one cash-back row.
                RecordTrade.RecordSell(club, split, 150, new DateTime(2007, 5, 1), "sell", 0, new Hashtable { { first, 1.0 } }, broker, false);
                // After the second one-share sale from SPL's January lot, SPL holds 43 shares on
                // 6721.84.
                Assert.Equal("43 6721.84", Holding(club, split, YearEnd));
            }
        }

        /// <summary>
        /// Both members hold their units at the same unit value from the return date on. Each
        /// member row and the totals row are therefore expected to show the same compound return.
        /// The club option is set before the report is built.
        /// </summary>
        [Fact]
        public void MemberStatusShowsTheCompoundReturnSinceTheReturnDate() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = UnitsScenario(db, out ann, out bob);
                club.AppOptions.ShowCompoundAnnualReturn = true;
                // No deposits after 2 April; the unit falls from 15 to 14 in the 89 days to 30 June.
                DataSet data = new ReportsDelegate(club).GetMemberStatusReportData(new DateTime(2011, 6, 30), new DateTime(2011, 6, 30), new DateTime(2011, 4, 2));
                Assert.Equal(new[] { "-24.66%", "-24.66%", "-24.66%" }, data.Tables["MemberStatusTable"].Rows.Cast<DataRow>().Select(r => r["CompoundReturns"])
                    .Concat(new[] { data.Tables["MemberStatusTotalsTable"].Rows[0]["T_CompoundReturns"] }));
            }
        }
    }
}
