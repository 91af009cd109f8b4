using System;
using System.Collections;
using System.Linq;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// Tax year 2005 (ReportTaxPrinter2005), on the clubs of TaxYearClub (TaxYearTests2008.cs). The
    /// 2005 federal return is computed only (its storing overload and inserts are not in 2005); the
    /// state returns are stored and read back.
    /// </summary>
    public class TaxYearTests2005 {
        private const string EIN = TaxYearClub.EIN;

        // The federal return (Schedule B type 1, no answers); the K-1s come back by member.
        private static Hashtable Federal(Club club, bool shortYear, Hashtable ssnmembers, out ReportTaxPrinter2005.C1065 f1065, out ReportTaxPrinter2005.CSchedD schedD) {
            ArrayList k1s;
            new ReportTaxPrinter2005(club, shortYear).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", new DateTime(2005, 1, 1),
                1, "", false, false, false, "", "", "", "", "", "", false, false, false, false, "", false, false, "Ogden", false, 0, ssnmembers,
                out f1065, out schedD, out k1s);
            Hashtable byMember = new Hashtable();
            foreach (ReportTaxPrinter2005.C1065K1 k1 in k1s)
                byMember[k1.memId] = k1;
            return byMember;
        }

        [Fact]
        public void FederalReturn_GivesEachMemberTheirShare() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2005, out ann, out bob);
                ReportTaxPrinter2005.C1065 f1065;
                ReportTaxPrinter2005.CSchedD schedD;
                Hashtable k1s = Federal(club, false, new Hashtable(), out f1065, out schedD);

                Assert.Equal(new[] { "100", "500", "100", "600", "2" }, new[] { f1065.f3_13, f1065.f3_17, f1065.f3_55, f1065.f4_1, f1065.f1_15 });
                Assert.True(f1065.c1_1);
                ReportTaxPrinter2005.CSchedDrecord sale = (ReportTaxPrinter2005.CSchedDrecord)schedD.stcgRecords[0];
                Assert.Equal(new[] { "XYZ Corp", "1,500.00", "1,000.00", "500.00", "500.00" }, new[] { sale.a, sale.d, sale.e, sale.f, schedD.stcg_all });
                ReportTaxPrinter2005.C1065K1 annK1 = (ReportTaxPrinter2005.C1065K1)k1s[ann.ID], bobK1 = (ReportTaxPrinter2005.C1065K1)k1s[bob.ID];
                Assert.Equal(new[] { "123456789", "25.00", "25.00 ", "125.00 " }, new[] { annK1.f1_6, annK1.f1_16, annK1.f1_34, annK1.f1_36 });
                Assert.Equal(new[] { "", "75.00", "75.00 ", "375.00 " }, new[] { bobK1.f1_6, bobK1.f1_16, bobK1.f1_34, bobK1.f1_36 });
            }
        }

        [Theory]
        [InlineData("AZ"), InlineData("CA"), InlineData("GA"), InlineData("MA"), InlineData("MD"), InlineData("MN"), InlineData("MO"), InlineData("NY")]
        public void StateReturn_IsStoredWithEachMembersShare(string state) {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2005, out ann, out bob);
                // Ann lives in the state, Bob does not.
                Hashtable residents = TaxYearClub.Residents(ann), none = new Hashtable();
                DateTime start = new DateTime(2005, 1, 1);
                string name = club.Name;
                ReportTaxPrinter2005 rep = new ReportTaxPrinter2005(club);
                switch (state) {
                case "AZ":
                    rep.CalculateReportAZ(name, EIN, "1 Main St", "Town", state, "12345", start, false, "", "", false, "", false, "", "", "", "", false, none, residents);
                    Assert.Equal(new[] { 1, 1 }, new[] { rep.get165_AZ().num_of_partners_r, rep.get165_AZ().num_of_partners_nr });
                    Assert.Equal(new object[] { 0.25, "25", true }, new object[] { rep.get165K1_AZ(ann.ID).line2, rep.get165K1_AZ(ann.ID).pla, rep.get165K1_AZ(ann.ID).resident });
                    Assert.Equal(0.75, rep.get165K1_AZ(bob.ID).line2);
                    break;
                case "CA":
                    rep.CalculateReportCA(name, EIN, "1 Main St", "Town", state, "12345", start, 1, "", false, false, false, false, false, false, false, false, false, false, false, false, false, 0, 0, 0, 0, none, residents);
                    ReportTaxPrinter2005.C565 i565 = rep.get565_CA();
                    Assert.Equal(new[] { "100", "500", "600" }, new[] { i565.f3_13, i565.f3_17, i565.f4_1 });
                    Assert.Equal(new[] { "25.00", "125.00" }, new[] { rep.get565K1_CA(ann.ID).f1_34, rep.get565K1_CA(ann.ID).f1_36 });
                    Assert.Equal("375.00", rep.get565K1_CA(bob.ID).f1_36);
                    ReportTaxPrinter2005.CSchedDrecord sale = (ReportTaxPrinter2005.CSchedDrecord)rep.getSchedD_CA().ltcgRecords[0];
                    Assert.Equal(new[] { "XYZ Corp", "1,500.00", "1,000.00", "500.00" }, new[] { sale.a, sale.d, sale.e, sale.f });
                    break;
                case "GA":
                    rep.CalculateReportGA(name, EIN, "1 Main St", "Town", state, "12345", "", "", "", false, false, "", "", "", "", false, none);
                    ReportTaxPrinter2005.C700GA i700 = rep.get700_GA();
                    Assert.Equal(new[] { "100", "500", "600", "2" }, new[] { i700.f3_6, i700.f3_7, i700.f3_14, i700.f1_18 });
                    Assert.Equal(new[] { "25", "75" }, new[] { rep.get700K1_GA(ann.ID).f5, rep.get700K1_GA(bob.ID).f5 });
                    break;
                case "MA":
                    rep.CalculateReportMA(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, false, false, "", "", "", none, residents);
                    Assert.Equal(new[] { "10000", "50000" }, new[] { rep.getF3_MA().f15, rep.getF3_MA().f22 });
                    Assert.Equal(new[] { "25", "125", "150" }, new[] { rep.getK1_MA(ann.ID).f10, rep.getK1_MA(ann.ID).f14, rep.getK1_MA(ann.ID).f26 });
                    Assert.True(rep.getK1_MA(ann.ID).c1_1);
                    Assert.Equal("450", rep.getK1_MA(bob.ID).f26);
                    break;
                case "MD":
                    rep.CalculateReportMD(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, "", "", false, "", "", none, residents);
                    Assert.Equal(new[] { 600.0, 1 }, new[] { rep.get510_MD().line2, rep.get510_MD().residents });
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
                    Assert.Equal("", rep.getK1_MO(ann.ID).line5_k1);
                    Assert.False(rep.get1065_MO().c7);
                    // With every member resident the return checks the all-resident box.
                    residents[bob.ID] = "1";
                    rep.CalculateReportMO(name, EIN, "1 Main St", "Town", state, "12345", false, false, false, "", "", none, residents);
                    Assert.True(rep.get1065_MO().c7);
                    break;
                case "NY":
                    rep.CalculateReportNY(name, EIN, "1 Main St", "Town", state, "12345", start, false, 1, false, false, false, false, "", "", "", none, residents, none, none);
                    ReportTaxPrinter2005.C204NY ny = rep.get204_NY();
                    Assert.Equal(2, ny.getNumOfPartners());
                    ReportTaxPrinter2005.C204record_NY first = ny.getPartner(0), second = ny.getPartner(1);
                    Assert.Equal(new object[] { "Ann Lee", 25.0, true, "Bob Ray", 75.0, false },
                        first.name == "Ann Lee" ? new object[] { first.name, first.percent, first.nys, second.name, second.percent, second.nys }
                                                : new object[] { second.name, second.percent, second.nys, first.name, first.percent, first.nys });
                    break;
                }
            }
        }

        [Fact]
        public void Allocations_FollowTheUnitsHeldWhenTheIncomeCame() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.LateJoiner(db, 2005, out ann, out bob, out account);
                club.Distribute(2005, new Hashtable(), new Hashtable(), 0, null);
                ReportTaxPrinter2005.C1065 f1065;
                ReportTaxPrinter2005.CSchedD schedD;
                Hashtable k1s = Federal(club, false, new Hashtable(), out f1065, out schedD);

                Assert.Equal("300", f1065.f3_11);
                ReportTaxPrinter2005.C1065K1 annK1 = (ReportTaxPrinter2005.C1065K1)k1s[ann.ID], bobK1 = (ReportTaxPrinter2005.C1065K1)k1s[bob.ID];
                Assert.Equal(new[] { "150.00 ", "0.00", "25.00" }, new[] { annK1.f1_33, annK1.f1_13, annK1.f1_16 });
                Assert.Equal(new[] { "150.00 ", "0.00", "75.00" }, new[] { bobK1.f1_33, bobK1.f1_13, bobK1.f1_16 });
                Assert.Equal(new[] { ann.ID, bob.ID }, new ReportTaxPrinter2005(club).MembersWithAllocation().Cast<Member>().Select(m => m.ID));
            }
        }

        [Fact]
        public void MembersWithoutSSN_TakeTheNumberGivenForTheReturn() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                DesktopClub club = TaxYearClub.Trading(db, 2005, out ann, out bob);
                Assert.Equal(new[] { bob.ID }, new ReportTaxPrinter2005(club).MembersWithoutSSN().Cast<Member>().Select(m => m.ID));

                // A member's own SSN wins over one given for the return.
                Hashtable ssnmembers = new Hashtable();
                ssnmembers[bob.ID] = "987-65-4321";
                ssnmembers[ann.ID] = "111-11-1111";
                ReportTaxPrinter2005.C1065 f1065;
                ReportTaxPrinter2005.CSchedD schedD;
                Hashtable k1s = Federal(club, false, ssnmembers, out f1065, out schedD);
                Assert.Equal("987-65-4321", ((ReportTaxPrinter2005.C1065K1)k1s[bob.ID]).f1_6);
                Assert.Equal("123456789", ((ReportTaxPrinter2005.C1065K1)k1s[ann.ID]).f1_6);
            }
        }

        [Fact]
        public void Withdrawals_AreReportedForTheMemberAndTheClub() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.Saving(db, 2005, out ann, out bob, out account);
                // Ann takes out 500 (50 units at 10.00) on 1 Oct: 50 of 350 units are left hers.
                MemberTransactions.RecordWithdrawal(club, new DateTime(2005, 10, 1), ann.ID, account, 500, new Hashtable(), 0, 0, false, false, 50, "", new DateTime(2005, 10, 1));
                club.Distribute(2005, new Hashtable(), new Hashtable(), 0, null);

                ReportTaxPrinter2005 report = new ReportTaxPrinter2005(club);
                Assert.True(report.IsThereAWithdrawalThisYear());
                Assert.Equal(new[] { new DateTime(2005, 10, 1) }, report.MemberWithdrawals(ann.ID).Cast<ReportTaxPrinter2005.CWithdrawal>().Select(w => w.Date));
                Assert.Empty(report.MemberWithdrawals(bob.ID));
                ReportTaxPrinter2005.C1065 f1065;
                ReportTaxPrinter2005.CSchedD schedD;
                Hashtable k1s = Federal(club, false, new Hashtable(), out f1065, out schedD);
                Assert.Equal("500", f1065.f3_97);
                ReportTaxPrinter2005.C1065K1 annK1 = (ReportTaxPrinter2005.C1065K1)k1s[ann.ID];
                Assert.Equal(new[] { "500.00 ", "50.00 ", "14.29" }, new[] { annK1.f2_30, annK1.f1_33, annK1.f1_16 });
                Assert.Equal("", ((ReportTaxPrinter2005.C1065K1)k1s[bob.ID]).f2_30);
            }
        }

        [Fact]
        public void ShortYearReturn_CoversTheYearTheClubWasDissolved() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = TaxYearClub.Saving(db, 2005, out ann, out bob, out account);
                club.Distribute(2005, new Hashtable(), new Hashtable(), 0, null);
                AccountIncome.RecordAccountIncome(club, 100, new DateTime(2006, 3, 31), account, "", TAccount.DIST_INTEREST);
                Assert.False(ReportTaxPrinter2005.ClubDissolvedNextYear(club));

                // Ann's 105 units and Bob's 315 are worth 1075 and 3225 after the 2006 interest.
                foreach (Member member in club.loadAllMembers(new DateTime(2006, 6, 1)))
                    MemberTransactions.RecordWithdrawal(club, new DateTime(2006, 6, 30), member.ID, account, member.ID == ann.ID ? 1075.0 : 3225.0,
                        new Hashtable(), 0, 0, true, false, member.Balance, "", new DateTime(2006, 6, 30));
                club.Distribute(2006, new Hashtable(), new Hashtable(), 0, null);
                Assert.True(ReportTaxPrinter2005.ClubDissolvedNextYear(club));

                ReportTaxPrinter2005.C1065 f1065;
                ReportTaxPrinter2005.CSchedD schedD;
                Hashtable k1s = Federal(club, true, new Hashtable(), out f1065, out schedD);
                Assert.Equal(new[] { "100", "4,300" }, new[] { f1065.f3_11, f1065.f3_97 });
                Assert.True(f1065.c1_3);
                ReportTaxPrinter2005.C1065K1 annK1 = (ReportTaxPrinter2005.C1065K1)k1s[ann.ID];
                Assert.Equal(new[] { "25.00 ", "1,075.00 ", "25.00", "0.00" }, new[] { annK1.f1_33, annK1.f2_30, annK1.f1_13, annK1.f1_16 });
                Assert.True(annK1.c1_7);
                Assert.Equal(new[] { new DateTime(2006, 6, 30) }, new ReportTaxPrinter2005(club, true).MemberWithdrawals(ann.ID).Cast<ReportTaxPrinter2005.CWithdrawal>().Select(w => w.Date));

                // The regular 2005 return is untouched by the 2006 events.
                k1s = Federal(club, false, new Hashtable(), out f1065, out schedD);
                Assert.Equal("200", f1065.f3_11);
                Assert.False(f1065.c1_3);
                Assert.Equal(new[] { "50.00 ", "" }, new[] { ((ReportTaxPrinter2005.C1065K1)k1s[ann.ID]).f1_33, ((ReportTaxPrinter2005.C1065K1)k1s[ann.ID]).f2_30 });
                Assert.Empty(new ReportTaxPrinter2005(club).MemberWithdrawals(ann.ID));
            }
        }
    }
}
