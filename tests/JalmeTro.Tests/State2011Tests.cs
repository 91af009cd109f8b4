using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using Xunit;
using StatePA = JalmeTro.ClubAccounting.TaxPrinter2011State.StatePA;

namespace JalmeTro.Tests {
    /// <summary>
    /// The 2011 State Tax Printer from the activation gate on: its Pennsylvania form in a
    /// program of its own (State2011Driver) on a club database and registry of its own.
    /// </summary>
    public class State2011Tests {
        private static readonly Lazy<string[]> run = new Lazy<string[]>(Run);

        [Fact]
        public void Pennsylvania_WizardPrintsTheReturnAndTheNextRunRestoresTheAnswers() {
            string[] log = run.Value[0].Split('\n');
            Assert.Equal(new[] { "residents Ann Lee, Bob Ray", "step 1 finish False", "step 2 finish False", "step 3 finish False",
                "step 4 finish True", "restored Lancaster | 987-65-4321 | 1234567" }, log.Where(l => l.StartsWith("residents") || l.StartsWith("step") || l.StartsWith("restored")));

            string[] pages = run.Value[1].Split('\f');
            // Cover, the return (3), schedules A, B, D (4) and M (2), the partner list, then one
            // schedule per partner: Bob, a nonresident, and Ann, checked as resident.
            Assert.Equal(15, pages.Count(p => p.Contains("(placeholder)")));
            Assert.Contains("LANCASTER", pages[1]);
            Assert.Contains("987654321", pages[3]);
            Assert.Contains("PA1234567", pages[3]);
            Assert.Contains("2011_pa65_nrk_scnbnd.pdf", pages[13]);
            Assert.Contains("RAY", pages[13]);
            // Ann's quarter of the dividends (100) and of the short-term gain (500).
            Assert.Contains("2011_pa65_rk_scnbnd.pdf", pages[14]);
            Assert.Contains("LEE", pages[14]);
            Assert.Contains("25\n", pages[14]);
            Assert.Contains("125\n", pages[14]);
        }

        [Fact]
        public void Pennsylvania_NothingChosenDisablesFinish() {
            Assert.Contains("nothing chosen: Empty, finish False", run.Value[0].Split('\n'));
            Assert.Contains("all chosen again: Complete, finish True", run.Value[0].Split('\n'));
        }

        /// <summary>
        /// Runs State2011Driver in a folder of its own (home, settings and working folder), with a
        /// stand-in for the desktop's PDF opener first on its PATH; gives its log and the text of
        /// final_pa.pdf.
        /// </summary>
        private static string[] Run() {
            string folder = Path.Combine(Path.GetTempPath(), "State2011Tests-" + Guid.NewGuid().ToString("N"));
            try {
                string log = string.Join("\n", Run(folder));
                return new[] { log, Text(folder) };
            } finally {
                try {
                    Directory.Delete(folder, true);
                } catch (IOException) {
                }
            }
        }

        private static string[] Run(string folder) {
            Directory.CreateDirectory(folder);
            string exe = DriverProgram.Compile(Path.Combine(folder, "State2011Driver.exe"), "JalmeTro.Tests.State2011Driver.Main()");
            return DriverProgram.Run(exe, folder, "");
        }

        private static string Text(string folder) {
            return DriverProgram.PdfText(Path.Combine(folder, "final_pa.pdf"));
        }
    }

    /// <summary>
    /// The 2011 Pennsylvania form behind its activation gate, as a program of its own. It makes the
    /// Trading club of 2011 in the user's club database and takes the steps StatePA.PreLaunch takes
    /// after activation (allocating the earnings, the saved answers, the member list, the residency
    /// dialog, where the user checks Ann). The user fills the wizard's steps, notes whether Finish
    /// is offered, and clicks Finish on the last; a second form then loads the saved answers. What it
    /// sees goes to driver.log.
    /// </summary>
    public static class State2011Driver {
        public static void Main() {
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenDefault()) {
                DesktopMember ann, bob;
                TaxYearClub.Trading(db, 2011, out ann, out bob);
            }
            Timer user = new Timer();
            user.Interval = 200;
            user.Tick += delegate {
                foreach (SelectResidents dialog in Application.OpenForms.OfType<SelectResidents>().Where(f => f.Visible).ToArray()) {
                    CheckBox[] boxes = Controls(dialog).OfType<CheckBox>().ToArray();
                    Note("residents " + string.Join(", ", boxes.Select(c => c.Text)));
                    boxes.First(c => c.Text == "Ann Lee").Checked = true;
                    Controls(dialog).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                }
            };
            user.Start();

            using (ClubManager manager = new ClubManager()) {
                manager.RegistryKey = ClubAccounting.TaxPrinter2011State.Config.RegistryKey;
                manager.UseSnapshotDatabase = true;
                DesktopClub club = manager.CurrentClub;
                using (DistributeEarnings earnings = new DistributeEarnings(club, 2011))
                    earnings.Distribute();
                using (StatePA form = Open(club)) {
                    ArrayList members = ((Club)club).loadAllMembers();
                    ArrayList memberID = Get<ArrayList>(form, "memberID");
                    for (int i = members.Count - 1; i >= 0; i--)
                        if (!memberID.Contains(((Member)members[i]).ID))
                            members.RemoveAt(i);
                    using (SelectResidents f = new SelectResidents(members, "PA"))
                        if (f.ShowDialog() == DialogResult.OK)
                            Set(form, "residents", f.residents);

                    string[][] answers = {
                        new[] { "street", "1 Main St", "city", "Lancaster", "state", "PA", "zip", "17601", "AccountPA", "1234567" },
                        new string[0], new[] { "ssn", "987-65-4321" }, new string[0] };
                    for (int step = 1; step <= 4; step++) {
                        for (int i = 0; i < answers[step - 1].Length; i += 2)
                            Get<TextBox>(form, answers[step - 1][i]).Text = answers[step - 1][i + 1];
                        Note("step " + step + " finish " + Get<Button>(form, "FinishButton").Enabled);
                        if (step < 4)
                            Call(form, "NextButton_Click", null, EventArgs.Empty);
                    }
                    Call(form, "ClearAllButton_Click", null, EventArgs.Empty);
                    Get<CheckBox>(form, "chbSchK").Checked = false;
                    Note("nothing chosen: " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
                    Get<CheckBox>(form, "chbSchK").Checked = true;
                    Call(form, "SelectAllButton_Click", null, EventArgs.Empty);
                    Note("all chosen again: " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
                    try {
                        Call(form, "FinishButton_Click", null, EventArgs.Empty);
                    } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) {
                        // The printer opens final_pa.pdf last, through the desktop's opener,
                        // which this Mono may fail to start.
                        Note("not opened: " + e.InnerException.Message);
                    }
                }
                using (StatePA form = Open(club))
                    Note("restored " + Get<TextBox>(form, "city").Text + " | " + Get<TextBox>(form, "ssn").Text + " | " + Get<TextBox>(form, "AccountPA").Text);
            }
        }

        private static StatePA Open(DesktopClub club) {
            StatePA form = new StatePA();
            Set(form, "club", club);
            Call(form, "LoadSchBSettings");
            Call(form, "LoadK1Members");
            return form;
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent) {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        private static void Note(string line) {
            File.AppendAllText("driver.log", line + Environment.NewLine);
        }

        internal static T Get<T>(Form form, string name) {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        internal static void Set(Form form, string name, object value) {
            form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, value);
        }

        internal static void Call(Form form, string name, params object[] args) {
            form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }
    }
}
