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

namespace JalmeTro.Tests {
    /// <summary>
    /// The 2007 state tax printer's six forms from the activation gate on: each run is a program of
    /// its own (State2007Driver) on a club database and registry of its own, with the Trading club
    /// of 2007 (Ann 25% and Bob 75%; 100 dividends and a 500 short-term gain, so Ann gets 25 and
    /// 125). Ann lives in the state. The test reads back the final_xx.pdf the form wrote.
    /// </summary>
    public class State2007Tests {
        [Fact]
        public void Arizona_PrintsForm165WithAResidentAndANonresidentK1() {
            using (StateRun run = new StateRun("AZ")) {
                run.AssertWizard("dialog SelectResidents residents=1/-");
                Assert.Contains("12 Elm St", run.Page("165.pdf - page 1", "Test Club"));
                Assert.Contains("25.00", run.Page("165_SchK-1.pdf", "Ann Lee"));
                Assert.Contains("75.00", run.Page("165_SchK-1NR.pdf", "Bob Ray"));
            }
        }

        [Fact]
        public void Iowa_PrintsForm1065IAAndThePartnerSchedule() {
            using (StateRun run = new StateRun("IA")) {
                run.AssertWizard("dialog SelectResidents residents=1/-");
                Assert.Contains("600.00", run.Page("IA1065.pdf - page 1", "Test Club"));
                string partners = run.Page("PartnerSchedule.pdf", "Ann Lee");
                Assert.Contains("150.00", partners);
                Assert.Contains("450.00", partners);
            }
        }

        [Fact]
        public void Massachusetts_PrintsForm3AndK1sWithoutTheEfileWarning() {
            using (StateRun run = new StateRun("MA")) {
                run.AssertWizard("dialog SelectResidents residents=1/-");
                // A club this small is within the limits: no "must efile" box.
                Assert.DoesNotContain(run.Log, l => l.StartsWith("box"));
                Assert.Contains("500", run.Page("e_form3.pdf - page 3", "100"));
                Assert.Contains("125", run.Page("e_k1.pdf - page 2", "123-45-6789"));
            }
        }

        [Fact]
        public void NewJersey_PrintsNJ1065WithTheResidentAndTheNonresident() {
            using (StateRun run = new StateRun("NJ")) {
                run.AssertWizard("dialog SelectResidentsNJ residents=1/3");
                Assert.Contains("600 00", run.Page("NJ-1065.pdf - page 1", "Test Club"));
                Assert.Contains("RI", run.Page("NJ-1065.pdf - page 4", "Ann Lee"));
                Assert.Contains("NR", run.Page("NJ-1065.pdf - page 4", "Bob Ray"));
            }
        }

        [Fact]
        public void NewYork_PrintsIT204AndTheNonresidentsAttachment() {
            using (StateRun run = new StateRun("NY")) {
                run.AssertWizard("dialog SelectResidentsNY residents=1/- residents2=-/- residents3=-/-",
                    "dialog SelectPartnerStatusNY partner_status=1/1");
                Assert.Contains("600.", run.Page("it204.pdf - page 5", "500."));
                Assert.Contains("There are a total of 1 nonresident partners", run.Text);
                Assert.Contains("125.", run.Page("it204k1.pdf - page 2", "25."));
            }
        }

        [Fact]
        public void Wisconsin_PrintsForm3AndTheK1s() {
            using (StateRun run = new StateRun("WI")) {
                run.AssertWizard("dialog SelectResidentsWI partner_status=1/1 partner_state=WI/");
                Assert.Contains("500", run.Page("07ip-030.pdf - page 1", "Test Club"));
                Assert.Contains("125", run.Page("07ip-032.pdf - page 1", "Ann Lee"));
                Assert.Contains("375", run.Page("07ip-032.pdf - page 1", "Bob Ray"));
            }
        }

        /// <summary>
        /// One run of State2007Driver in a folder of its own (home, settings and working folder),
        /// with a fake desktop PDF opener (xdg-open) first on its PATH.
        /// </summary>
        private sealed class StateRun : IDisposable {
            private static readonly Lazy<string> launcher = new Lazy<string>(Compile);
            private readonly string folder = Path.Combine(Path.GetTempPath(), "State2007Tests-" + Guid.NewGuid().ToString("N"));
            public readonly string[] Log;
            public readonly string Text;

            public StateRun(string state) {
                Log = DriverProgram.Run(launcher.Value, folder, state);
                Text = DriverProgram.PdfText(Path.Combine(folder, "final_" + state.ToLower() + ".pdf"));
            }

            /// <summary>
            /// The residency dialogs came up in turn with Ann's and Bob's answers (Ann lives in the
            /// state); nothing chosen left Finish disabled; the street typed in was saved and a new
            /// form restored it.
            /// </summary>
            public void AssertWizard(params string[] dialogs) {
                Assert.Equal(dialogs, Log.Where(l => l.StartsWith("dialog ")).ToArray());
                Assert.Contains("nothing chosen: Empty, finish False", Log);
                Assert.Contains("all chosen: Complete, finish True", Log);
                Assert.Contains("street 12 Elm St", Log);
            }

            /// <summary>
            /// The first page of the form (each blank form names itself on its pages) that shows
            /// the text given.
            /// </summary>
            public string Page(string form, string shows) {
                string page = Text.Split('\f').FirstOrDefault(p => p.Contains(form + " ") && p.Contains(shows));
                Assert.True(page != null, form + " with " + shows + " in:\n" + Text);
                return page;
            }

            private static string Compile() {
                return DriverProgram.Compile(Path.Combine(Path.GetTempPath(), "State2007Driver-" + Guid.NewGuid().ToString("N") + ".exe"),
                    "JalmeTro.Tests.State2007Driver.Main(args)");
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
    /// A 2007 state form behind its activation gate, as a program of its own: "ST". It makes the
    /// Trading club of 2007 with Ann living in the state, takes the steps PreLaunch takes after
    /// activation (allocating the earnings, loading the saved answers and the K-1 members, the
    /// residency dialogs, where the user clicks OK), types a street, goes through the wizard,
    /// chooses nothing on the last step and then everything again, and clicks Finish. A second
    /// form then loads the saved answers. What it sees goes to driver.log.
    /// </summary>
    public static class State2007Driver {
        public static void Main(string[] args) {
            string state = args[0];
            int ann, bob;
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenDefault()) {
                DesktopMember annLee, bobRay;
                TaxYearClub.Trading(db, 2007, out annLee, out bobRay);
                annLee.State = state;
                string error;
                annLee.updateProfile(out error, 0);
                ann = annLee.ID;
                bob = bobRay.ID;
            }
            Timer user = new Timer();
            user.Interval = 200;
            user.Tick += delegate {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray()) {
                    if (dialog.GetType().Name == "MessageBoxForm") {
                        Note("box " + dialog.Text);
                        dialog.Close();
                    } else if (dialog.GetType().Name.StartsWith("Select")) {
                        dialog.Controls.Cast<Control>().OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    }
                }
            };
            user.Start();

            using (ClubManager manager = new ClubManager()) {
                manager.RegistryKey = Config.RegistryKey;
                manager.UseSnapshotDatabase = true;
                DesktopClub club = manager.CurrentClub;
                using (Form form = NewForm(state)) {
                    Set(form, "clubManager", manager);
                    Set(form, "club", club);
                    using (DistributeEarnings earnings = new DistributeEarnings(club, Config.TaxYear))
                        earnings.Distribute();
                    Call(form, "LoadSchBSettings");
                    Call(form, "LoadK1Members");
                    ArrayList members = ((Club)club).loadAllMembers();
                    ArrayList memberID = Get<ArrayList>(form, "memberID");
                    members = new ArrayList(members.Cast<Member>().Where(m => memberID.Contains(m.ID)).ToArray());
                    foreach (Form dialog in Dialogs(state, members)) {
                        using (dialog) {
                            if (dialog.ShowDialog() != DialogResult.OK)
                                continue;
                            string line = "dialog " + dialog.GetType().Name;
                            foreach (FieldInfo answer in dialog.GetType().GetFields().Where(f => f.FieldType == typeof(Hashtable))) {
                                Hashtable table = (Hashtable)answer.GetValue(dialog);
                                Set(form, answer.Name, table);
                                line += " " + answer.Name + "=" + (table.Contains(ann) ? table[ann] : "-") + "/" + (table.Contains(bob) ? table[bob] : "-");
                            }
                            Note(line);
                        }
                    }

                    Get<TextBox>(form, "street").Text = "12 Elm St";
                    PropertyInfo step = form.GetType().GetProperty("CurrentStep", BindingFlags.Instance | BindingFlags.NonPublic);
                    while ((int)step.GetValue(form, null) < 4)
                        Call(form, "NextButton_Click", null, EventArgs.Empty);
                    CheckBox schK = Get<CheckBox>(form, "chbSchK");
                    ListBox list = Field(form, "lstMember") == null ? null : Get<ListBox>(form, "lstMember");
                    schK.Checked = false;
                    if (list != null)
                        list.ClearSelected();
                    Note("nothing chosen: " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
                    schK.Checked = true;
                    for (int i = 0; list != null && i < list.Items.Count; i++)
                        list.SetSelected(i, true);
                    Note("all chosen: " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
                    try {
                        Call(form, "FinishButton_Click", null, EventArgs.Empty);
                    } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) {
                        // The form opens its PDF last, through the desktop's opener.
                        Note("not opened: " + e.InnerException.Message);
                    }
                }
                using (Form again = NewForm(state)) {
                    Set(again, "club", club);
                    Call(again, "LoadSchBSettings");
                    Note("street " + Get<TextBox>(again, "street").Text);
                }
            }
        }

        private static Form NewForm(string state) {
            return (Form)Activator.CreateInstance(typeof(Config).Assembly.GetType("JalmeTro.ClubAccounting.TaxPrinter2007State.State" + state));
        }

        // The residency dialogs PreLaunch shows for the state.
        private static Form[] Dialogs(string state, ArrayList members) {
            switch (state) {
            case "NJ": return new Form[] { new SelectResidentsNJ(members) };
            case "NY": return new Form[] { new SelectResidentsNY(members), new SelectPartnerStatusNY(members) };
            case "WI": return new Form[] { new SelectResidentsWI(members) };
            default: return new Form[] { new SelectResidents(members, state) };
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
