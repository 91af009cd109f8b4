using System;
using System.Collections;
using System.IO;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    public class TaxYear2007Tests {
        private const string EIN = "12-3456789";

        private static DesktopClub NewClub(DesktopClubAccountingFactory db, out DesktopMember ann, out DesktopMember bob, out int account) {
            DesktopClub club = db.MakeClub();
            club.Name = "Test Club";
            club.Insert();
            account = JalmeTro.ClubAccounting.Main.NewCashAccount(club, "Broker", "Broker");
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
            Hashtable deposits = new Hashtable();
            deposits[ann.ID] = 1000.0;
            deposits[bob.ID] = 3000.0;
            MemberTransactions.RecordDeposit(club, new DateTime(2007, 1, 10), account, TAccount.DEPOSIT_CASH, deposits, new Hashtable(), "");
            AccountIncome.RecordAccountIncome(club, 200, new DateTime(2007, 6, 30), account, "", TAccount.DIST_INTEREST);
            club.Distribute(2007, new Hashtable(), new Hashtable(), 0, null);
            return club;
        }

        static void Dump(TextWriter w, string title, object o) {
            w.WriteLine("== " + title);
            foreach (var f in o.GetType().GetFields()) {
                object v = f.GetValue(o);
                if (v is string && (string)v == "") continue;
                if (v is bool && !(bool)v) continue;
                if (v is double && (double)v == 0) continue;
                if (v is int && (int)v == 0) continue;
                w.WriteLine("  " + f.Name + " = [" + v + "]");
            }
        }

        [Fact]
        public void Explore() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary())
            using (StreamWriter w = new StreamWriter("/tmp/y7/explore.txt")) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                ReportTaxPrinter2007.C1065 f1065;
                ReportTaxPrinter2007.CSchedD schedD;
                ArrayList k1s;
                new ReportTaxPrinter2007(club, false).CalculateReport(club.Name, EIN, "1 Main St", "Lancaster", "", "", new DateTime(2007, 1, 1),
                    1, "", false, false, false, "", "", "", "", "", "", false, false, false, false, "", false, false, "Ogden", false, 0,
                    new Hashtable(), out f1065, out schedD, out k1s);
                Dump(w, "1065", f1065);
                Dump(w, "SchedD", schedD);
                foreach (object k in k1s) Dump(w, "K1", k);
            }
        }

        static void Run(TextWriter w, string st, Action a) {
            try { a(); } catch (Exception e) { w.WriteLine("!! " + st + " " + e); }
        }

        [Fact]
        public void ExploreStates() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary())
            using (StreamWriter w = new StreamWriter("/tmp/y7/states.txt")) {
                DesktopMember ann, bob;
                int account;
                DesktopClub club = NewClub(db, out ann, out bob, out account);
                Hashtable res = new Hashtable(); res[ann.ID] = true;
                Hashtable none = new Hashtable();
                DateTime start = new DateTime(2007, 1, 1);
                ReportTaxPrinter2007 r = new ReportTaxPrinter2007(club, false);
                ReportTaxPrinter2007 g = new ReportTaxPrinter2007(club);
                Run(w, "AZ", () => { new ReportTaxPrinter2007(club, false).CalculateReportAZ(club.Name, EIN, "1 Main St", "Phoenix", "AZ", "85001", start, false, "", "", false, "", false, "", "", "", "", false, none, res);
                    Dump(w, "AZ", g.get165_AZ()); Dump(w, "AZ ann", g.get165K1_AZ(ann.ID)); Dump(w, "AZ bob", g.get165K1_AZ(bob.ID)); });
                Run(w, "CO", () => { new ReportTaxPrinter2007(club, false).CalculateReportCO(club.Name, EIN, "1 Main St", "Denver", "CO", "80201", "123", start, false, false, false, "", "", "", none);
                    Dump(w, "CO", g.get106_CO()); Dump(w, "CO ann", g.get106record_CO(ann.ID)); });
                Run(w, "GA", () => { new ReportTaxPrinter2007(club, false).CalculateReportGA(club.Name, EIN, "1 Main St", "Atlanta", "GA", "30301", "060", "Fulton", "", false, false, "", "", "", "555", false, res, none);
                    Dump(w, "GA", g.get700_GA()); Dump(w, "GA ann", g.get700K1_GA(ann.ID)); Dump(w, "GA bob", g.get700K1_GA(bob.ID)); });
                Run(w, "IA", () => { new ReportTaxPrinter2007(club, false).CalculateReportIA(club.Name, EIN, "1 Main St", "Ames", "IA", "50010", start, 1, "", "", "", "", "", none, res);
                    Dump(w, "IA", g.get1065_IA()); Dump(w, "IA ann", g.get1065record_IA(ann.ID)); Dump(w, "IA bob", g.get1065record_IA(bob.ID)); });
                Run(w, "MA", () => { new ReportTaxPrinter2007(club, false).CalculateReportMA(club.Name, EIN, "1 Main St", "Boston", "MA", "02101", false, false, false, false, false, "", "", "", none, res);
                    Dump(w, "MA", g.getF3_MA()); Dump(w, "MA ann", g.getK1_MA(ann.ID)); Dump(w, "MA bob", g.getK1_MA(bob.ID)); });
                Run(w, "MD", () => { new ReportTaxPrinter2007(club, false).CalculateReportMD(club.Name, EIN, "1 Main St", "Baltimore", "MD", "21201", start, false, 1, false, false, "555", "1", false, "", "", none, res);
                    Dump(w, "MD", g.get510_MD()); Dump(w, "MD ann", g.get510record_MD(ann.ID)); Dump(w, "MD bob", g.get510record_MD(bob.ID)); });
                Run(w, "MN", () => { new ReportTaxPrinter2007(club, false).CalculateReportMN(club.Name, EIN, "1 Main St", "Duluth", "MN", "55801", start, "", "123", false, false, false, "", "", none);
                    Dump(w, "MN", g.getM3_MN()); Dump(w, "MN ann", g.getKPI_MN(ann.ID)); });
                Run(w, "MO", () => { new ReportTaxPrinter2007(club, false).CalculateReportMO(club.Name, EIN, "1 Main St", "Joplin", "MO", "64801", false, false, false, "", "", none, res);
                    Dump(w, "MO", g.get1065_MO()); Dump(w, "MO ann", g.getK1_MO(ann.ID)); Dump(w, "MO bob", g.getK1_MO(bob.ID)); });
                Run(w, "dbg", () => {
                    foreach (string q in new string[] { "SELECT min(cul_date) AS StartDate FROM ICA_UNIT_LEDGER WHERE (cul_member = @member) AND (cul_club = @club)" }) {
                        System.Data.IDbCommand c = club.DB.Cmd(q); club.DB.Param(c, "@member", ann.ID); club.DB.Param(c, "@club", club.ID);
                        using (System.Data.IDataReader d = c.ExecuteReader()) { while (d.Read()) for (int i = 0; i < d.FieldCount; i++) w.WriteLine("dbg " + d.GetName(i) + " " + d.GetValue(i).GetType() + " " + d.GetValue(i)); }
                    }
                });
                Hashtable resNJ = new Hashtable(); resNJ[ann.ID] = "1"; resNJ[bob.ID] = "3";
                Run(w, "NJ", () => { new ReportTaxPrinter2007(club, false).CalculateReportNJ(club.Name, EIN, "1 Main St", "Newark", "NJ", "07101", start, 1, false, false, false, true, "", "", "", "", "", "", "", none, resNJ);
                    Dump(w, "NJ", g.get1065_NJ()); Dump(w, "NJ ann", g.getK1_NJ(ann.ID)); Dump(w, "NJ bob", g.getK1_NJ(bob.ID)); });
                Run(w, "NY", () => { new ReportTaxPrinter2007(club, false).CalculateReportNY(club.Name, EIN, "1 Main St", "Albany", "NY", "12201", start, false, 1, false, false, false, false, "", false, "", "", none, res, none, none, none);
                    ReportTaxPrinter2007.C204NY ny = g.get204_NY(); Dump(w, "NY", ny); for (int i = 0; i < ny.getNumOfPartners(); i++) Dump(w, "NY p", ny.getPartner(i)); });
                Run(w, "PA", () => { new ReportTaxPrinter2007(club, false).CalculateReportPA(club.Name, EIN, "1 Main St", "Lancaster", "PA", "17601", start, 1, "9999", false, false, false, false, "", "", "", "", "", false, false, false, false, false, false, false, false, false, false, none, res);
                    Dump(w, "PA", g.get1065_PA()); Dump(w, "PA ann", g.getK1_PA(ann.ID)); Dump(w, "PA bob", g.getK1_PA(bob.ID)); });
                Run(w, "WI", () => { new ReportTaxPrinter2007(club, false).CalculateReportWI(club.Name, EIN, "1 Main St", "Madison", "WI", "53701", start, 1, false, false, "", "", "Ann", "555", "", none, none, none);
                    Dump(w, "WI", g.get1065_WI()); Dump(w, "WI ann", g.getK1_WI(ann.ID)); Dump(w, "WI bob", g.getK1_WI(bob.ID)); });
            }
        }
    }
}
