using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The federal tax printers (2007, 2008, 2009, 2011) from the activation gate on: each run is a
    /// program of its own (FederalPrinterDriver) on a club database and registry of its own, that
    /// takes the steps the printer takes once activated and clicks Finish; the test reads back the
    /// final.pdf it wrote, page by page (each blank form names itself on its pages).
    /// </summary>
    public class FederalPrinterTests {
        private const string Cover = "Federal return (Form 1065): cover page", F1065 = "Form 1065 U.S. Return of Partnership Income",
            SchedD = "Schedule D (Form 1065) Capital Gains and Losses", K1 = "Schedule K-1 (Form 1065) Partner's Share of Income",
            ShortTermSales = "Schedule D (Form 1065) attachment: short-term sales 1", Supplement = "Form 1065 supplement";

        [Theory]
        [InlineData(2008), InlineData(2011), InlineData(2007)]
        public void Finish_PrintsTheReturnWithTheChosenMembersK1s(int year) {
            using (PrinterRun run = new PrinterRun(year, "ann", "expense")) {
                Assert.Equal("members Ann Lee | 123456789, Bob Ray | No Tax ID Entered", run.Log[0]);
                Assert.Equal(new[] { Cover, F1065 + " 1", F1065 + " 2", F1065 + " 3", F1065 + " 4", SchedD, K1 + " 1", K1 + " 2", ShortTermSales, Supplement }, run.Forms);
                // Dividends 100 and short-term gain 500 for the club; Ann's quarter of each.
                Assert.Contains("Test Club", run.Page(F1065 + " 1"));
                // Boxes A-C: business activity, product, code.
                Assert.Contains("Finance\nInvestment Club\n525990", run.Page(F1065 + " 1").Replace("\n\n", "\n"));
                // The 40 of fees on the deductions sheet, under its titles.
                Assert.Contains("SUPPLEMENT FOR SCHEDULE K\nPORTFOLIO INCOME\nDEDUCTIONS " + year, run.Page(Supplement).Replace("\n\n", "\n"));
                Assert.Contains("Line 13d", run.Page(Supplement));
                Assert.Contains("Broker fees", run.Page(Supplement));
                Assert.Contains("100", run.Page(F1065 + " 3"));
                Assert.Contains("500", run.Page(F1065 + " 3"));
                Assert.Contains("500.00", run.Page(SchedD));
                Assert.Contains("XYZ Corp", run.Page(ShortTermSales));
                Assert.Contains("1,500.00", run.Page(ShortTermSales));
                string annK1 = run.Page(K1 + " 1");
                Assert.Contains("Ann Lee", annK1);
                Assert.Contains("25.00", annK1);
                Assert.Contains("125.00", annK1);
                Assert.DoesNotContain("Bob Ray", run.Text);
            }
        }

        [Fact]
        public void TaxPrinter2009_PrintsEveryMembersReturnWithTheSavedAnswers() {
            using (PrinterRun run = new PrinterRun(2009)) {
                Assert.Equal(new[] { Cover, F1065 + " 1", F1065 + " 2", F1065 + " 3", F1065 + " 4", SchedD, K1 + " 1", K1 + " 2", K1 + " 1", K1 + " 2", ShortTermSales }, run.Forms);
                Assert.Contains("12 Elm St", run.Page(F1065 + " 1"));
                Assert.Contains("125.00", run.Text);
                Assert.Contains("375.00", run.Text);
            }
        }

        [Fact]
        public void UncheckedForms_AreLeftOutAndEachChosenMemberGetsAK1() {
            using (PrinterRun run = new PrinterRun(2008, "noforms")) {
                Assert.Equal(new[] { Cover, K1 + " 1", K1 + " 2", K1 + " 1", K1 + " 2" }, run.Forms);
                Assert.Contains("Ann Lee", run.Text);
                Assert.Contains("Bob Ray", run.Text);
            }
        }

        [Fact]
        public void ShortYearReturn_ListsAndPrintsTheNextYearsMembers() {
            // The club traded only in 2009: answering Yes to the short-year question puts that year
            // on the 2008 forms.
            using (PrinterRun run = new PrinterRun(2008, "short", "ann")) {
                Assert.Equal("members Ann Lee | 123456789, Bob Ray | No Tax ID Entered", run.Log[0]);
                Assert.Contains("125.00", run.Page(K1 + " 1"));
            }
        }

        [Fact]
        public void NothingChosen_DisablesFinishAndPrintsOnlyTheCoverPage() {
            using (PrinterRun run = new PrinterRun(2008, "nothing")) {
                Assert.Equal("blinker Empty, finish False", run.Log[1]);
                // Back and Next reach the last step again, where Finish stands enabled.
                Assert.Equal("blinker Empty, finish True", run.Log[2]);
                Assert.Equal(new[] { Cover }, run.Forms);
            }
        }

        [Fact]
        public void Question2Yes_AppendsABlankScheduleB1() {
            using (PrinterRun run = new PrinterRun(2011, "q2")) {
                Assert.Contains("box", run.Log);
                Assert.Equal("Schedule B-1 (Form 1065) Information on Partners Owning 50% or More", run.Forms.Last());
            }
        }

        /// <summary>
        /// One run of FederalPrinterDriver in a folder of its own (its home, settings folder and
        /// working folder), with a fake desktop PDF opener (xdg-open) first on its PATH.
        /// </summary>
        private sealed class PrinterRun : IDisposable {
            private static readonly Lazy<string> launcher = new Lazy<string>(Compile);
            private readonly string folder = Path.Combine(Path.GetTempPath(), "FederalPrinterTests-" + Guid.NewGuid().ToString("N"));
            public readonly string[] Log;
            public readonly string Text;
            private readonly string[] pages;

            public PrinterRun(int year, params string[] options) {
                Log = DriverProgram.Run(launcher.Value, folder, year + " " + string.Join(" ", options));
                Text = DriverProgram.PdfText(Path.Combine(folder, "final.pdf"));
                pages = Text.Split('\f').Where(p => p.Trim().Length > 0).ToArray();
            }

            /// <summary>
            /// The form of each page, with the page number when the form has several.
            /// </summary>
            public string[] Forms {
                get {
                    return pages.Select(p => {
                        Match m = Regex.Match(p, @"(.*), page (\d) of (\d) \(placeholder\)");
                        return m.Groups[1].Value + (m.Groups[3].Value == "1" ? "" : " " + m.Groups[2].Value);
                    }).ToArray();
                }
            }

            public string Page(string form) {
                return pages[Array.IndexOf(Forms, form)];
            }

            private static string Compile() {
                return DriverProgram.Compile(Path.Combine(AppServicesTests.Bin, "FederalPrinterDriver.exe"), "JalmeTro.Tests.FederalPrinterDriver.Main(args)");
            }

            public void Dispose() {
                try {
                    Directory.Delete(folder, true);
                } catch (IOException) {
                }
            }
        }
    }

    /// <summary>
    /// A federal tax printer behind its activation gate, as a program of its own: "YEAR [ann]
    /// [expense] [noforms] [short] [nothing] [q2]". It makes the Trading club of the year (of the
    /// next year for a short-year return; "expense" adds 40 of fees on 1 Oct) in the user's club
    /// database, then takes the steps the printer's PreLaunch takes after activation (allocating the
    /// earnings, loading the saved answers and the member list), chooses on the last step (only
    /// Ann; no forms; nothing; Yes to question 2) and clicks Finish; the 2009 printer, which has
    /// no wizard, prints with a saved street. It notes the member list and what it sees in
    /// driver.log, and closes the message boxes the printer shows, noting "box".
    /// </summary>
    public static class FederalPrinterDriver {
        public static void Main(string[] args) {
            int year = int.Parse(args[0]);
            string[] options = args.Skip(1).ToArray();
            bool shortYear = options.Contains("short");
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenDefault()) {
                DesktopMember ann, bob;
                DesktopClub trading = TaxYearClub.Trading(db, shortYear ? year + 1 : year, out ann, out bob);
                if (options.Contains("expense"))
                    Expense.RecordExpense(trading, TAccount.EXPENSE, TAccount.DISTSCHEME_BY_SHARE, true, 40, ((CAccount)trading.loadAllAccounts(new DateTime(year, 12, 31))[0]).cca_id,
                        new DateTime(year, 10, 1), "Broker fees", new ArrayList());
            }
            Timer user = new Timer();
            user.Interval = 200;
            user.Tick += delegate {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray()) {
                    Note("box");
                    box.Close();
                }
            };
            user.Start();

            using (ClubManager manager = new ClubManager()) {
                manager.RegistryKey = @"SOFTWARE\JalmeTro\Club Accounting\TP" + year;
                manager.UseSnapshotDatabase = true;
                DesktopClub club = manager.CurrentClub;
                if (!shortYear) {
                    using (DistributeEarnings earnings = new DistributeEarnings(club, year))
                        earnings.Distribute();
                }
                if (year == 2009) {
                    // The 2009 printer has no wizard: it prints with the answers saved for the club.
                    club.SetNode(manager.RegistryKey, "schB_street", "12 Elm St");
                    Finish(Type.GetType("JalmeTro.ClubAccounting.TaxPrinter2009.TaxPrinter, JalmeTro.ClubAccounting.TaxPrinter2009")
                        .GetMethod("PrintReturn", BindingFlags.Static | BindingFlags.NonPublic), null, club);
                } else {
                    using (Form form = (Form)Activator.CreateInstance(Type.GetType("JalmeTro.ClubAccounting.TaxPrinter" + year + ".TaxPrinterMain, JalmeTro.ClubAccounting.TaxPrinter" + year)))
                        Wizard(form, club, shortYear, options);
                }
            }
        }

        private static void Wizard(Form form, DesktopClub club, bool shortYear, string[] options) {
            Set(form, "club", club);
            Set(form, "calculateShortYearReturn", shortYear);
            Call(form, "LoadSchBSettings");
            Call(form, "LoadK1Members");
            ListBox members = Get<ListBox>(form, "lstMember");
            Note("members " + string.Join(", ", members.Items.Cast<string>()));

            form.GetType().GetProperty("CurrentStep", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, 9, null);
            if (options.Contains("ann")) {
                members.ClearSelected();
                members.SetSelected(members.Items.Cast<string>().ToList().FindIndex(m => m.StartsWith("Ann ")), true);
            }
            if (options.Contains("noforms") || options.Contains("nothing")) {
                Get<CheckBox>(form, "chbSchK").Checked = false;
                Get<CheckBox>(form, "chbSchD").Checked = false;
            }
            if (options.Contains("nothing")) {
                members.ClearSelected();
                Note("blinker " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
                Call(form, "BackButton_Click", null, EventArgs.Empty);
                Call(form, "NextButton_Click", null, EventArgs.Empty);
                Note("blinker " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
            }
            if (options.Contains("q2"))
                Get<CheckBox>(form, "c2").Checked = true;
            Finish(form.GetType().GetMethod("FinishButton_Click", BindingFlags.Instance | BindingFlags.NonPublic), form, null, EventArgs.Empty);
        }

        private static void Finish(MethodInfo finish, object target, params object[] args) {
            try {
                finish.Invoke(target, args);
            } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) {
                // The printer opens final.pdf last, through the desktop's opener, which this Mono
                // may fail to start.
                Note("not opened: " + e.InnerException.Message);
            }
        }

        private static void Note(string line) {
            File.AppendAllText("driver.log", line + Environment.NewLine);
        }

        private static FieldInfo Field(Form form, string name) {
            return form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private static T Get<T>(Form form, string name) {
            return (T)Field(form, name).GetValue(form);
        }

        private static void Set(Form form, string name, object value) {
            Field(form, name).SetValue(form, value);
        }

        private static void Call(Form form, string name, params object[] args) {
            form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }
    }
}
