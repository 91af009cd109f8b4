using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalmeTro.AppServices;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The 2008 State Tax Printer (with the 2008 StatePDF generators). Each run is a program of its own
    /// (State2008Driver) on a club database and registry of its own, holding the Trading club of
    /// 2008: Ann Lee 25%, Bob Ray 75%; 100 dividends and a 500 short-term gain, so Ann's share is
    /// 25 and 125, 150 in all. The test reads back the PDF the run wrote, page by page (each blank
    /// form names itself and its page).
    /// </summary>
    public class State2008Tests {
        // Behind the activation gate: the residency dialog makes Ann a resident and Bob not; where
        // the form lists members, only Ann is chosen, so hers is the one K-1.
        [Theory]
        [InlineData("AZ", 4, "2008 AZ 165_SchK-1.pdf - page 1", "Ann Lee", "25.00")]
        [InlineData("CA", 4, "2008 CA f565k1.pdf - page 1", "Ann Lee", "125.00")]
        [InlineData("CO", 4, "2008 CO f106att.pdf - page 1", "Ann Lee", "25.00")]
        [InlineData("GA", 4, "2008 GA Attachment.pdf - page 1", "Ann Lee", "25")]
        [InlineData("IA", 4, "2008 IA PartnerSchedule.pdf - page 1", "Ann Lee", "150.00")]
        [InlineData("IN", 4, "2008 IN IT_65.pdf - page 2", "ANN", "125")]
        [InlineData("MA", 4, "2008 MA e_k1.pdf - page 2", "123-45-6789", "125")]
        [InlineData("MD", 4, "2008 MD 510att.pdf - page 1", "Ann Lee", "150")]
        [InlineData("MN", 4, "2008 MN kpi.pdf - page 1", "Ann Lee", "25.00")]
        [InlineData("MO", 3, "2008 MO monrp.pdf - page 1", "Bob Ray", "450")]
        [InlineData("NJ", 4, "2008 NJ NJ-1065.pdf - page 4", "Ann Lee", "RI", "150.00")]
        [InlineData("NY", 4, "2008 NY it204k1.pdf - page 1", "Ann Lee", "25.")]
        [InlineData("PA", 4, "2008 PA pa20s65_scanband_final.pdf - page 8", "ANN", "LEE")]
        [InlineData("WI", 4, "2008 WI ip-032.pdf - page 1", "ANN LEE", "125")]
        public void Finish_WritesTheReturnWithTheChosenMembersFigures(string state, int steps, string page, params string[] figures) {
            using (StateRun run = new StateRun(null, state)) {
                Assert.Contains("steps " + steps, run.Log);
                // Nothing chosen on the last step: the form says so and Finish stays off.
                Assert.Contains("nothing chosen: Empty, finish False", run.Log);
                Assert.Contains("restored 12 Elm St", run.Log);
                Assert.Single(run.Pages, p => p.Contains(page));
                foreach (string figure in figures)
                    Assert.Contains(figure, run.Pages.First(p => p.Contains(page)));
            }
        }

        [Fact]
        public void ShiftOk_PrintsTheChosenStatesGridForms() {
            using (StateRun run = new StateRun(null, "choose")) {
                Assert.Contains("chose NY, grids MA False NY False PA False", run.Log);
                Assert.Contains("chose PA, grids MA False NY False PA True", run.Log);
                Assert.Contains(run.Pages, p => p.Contains("2008 PA pa20s65_scanband_final_grid.pdf - page 1"));
                Assert.DoesNotContain(run.Pages, p => p.Contains("2008 PA pa20s65_scanband_final.pdf"));
            }
        }

        [Fact]
        public void Start_ShowsTheClubsAndStatesThenStopsAtTheActivationGate() {
            using (TaxServices server = new TaxServices())
            using (StateRun run = new StateRun(server, "start")) {
                // The update check finds nothing and closes by itself.
                Assert.Equal(new[] {
                    "clubs Test Club, Second Club",
                    "states 14: Indiana, Wisconsin, Iowa, Pennsylvania, New Jersey, Colorado, Arizona, California, Georgia, Maryland, Massachusetts, Minnesota, Missouri, New York",
                    "box Invalid Serial Number",
                    "box Registration Refused",
                    "ended" }, run.Log);
                Assert.Empty(run.Pages);
            }
        }

        /// <summary>
        /// One run of State2008Driver in a folder of its own (home, settings and working folder),
        /// with a stand-in for the desktop's PDF opener first on its PATH.
        /// </summary>
        private sealed class StateRun : IDisposable {
            private static readonly Lazy<string> driver = new Lazy<string>(Compile);
            private readonly string folder = Path.Combine(Path.GetTempPath(), "State2008Tests-" + Guid.NewGuid().ToString("N"));
            public readonly string[] Log;
            public readonly List<string> Pages = new List<string>();

            public StateRun(TaxServices server, string job) {
                Log = DriverProgram.Run(driver.Value, folder, job, server != null ? server.Proxy : null).Where(l => !l.StartsWith("not opened")).ToArray();
                foreach (string pdf in Directory.GetFiles(folder, "final_*.pdf"))
                    Pages.AddRange(DriverProgram.PdfText(pdf).Split('\f').Where(p => p.Trim().Length > 0));
            }

            // The driver has the product's title and service addresses, as the printer has.
            private static string Compile() {
                string exe = DriverProgram.Compile(Path.Combine(Path.GetTempPath(), "State2008Driver-" + Guid.NewGuid().ToString("N") + ".exe"),
                    "JalmeTro.Tests.State2008Driver.Main(args)", "[assembly: System.Reflection.AssemblyTitle(\"Tax Printer 2008 State\")]\n");
                File.Copy(AppServicesTests.Repo("JalmeTro.ClubAccounting.TaxPrinter2008State/App.config"), exe + ".config");
                return exe;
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
    /// The 2008 State Tax Printer as a program of its own, with the Trading club of 2008 in the
    /// user's club database and a timer standing in for the user, who answers each window (noted
    /// in driver.log). "start" runs the printer's own start (with a second club) up to its
    /// activation gate, where it offers a serial of another year, then one of 2008, and cancels.
    /// "ST" runs that state's form behind the gate: the steps PreLaunch takes after activation
    /// (allocating the earnings, the member list, the residency dialog, the saved answers), a
    /// street entered, the wizard walked to its last step, nothing chosen there, then the return
    /// and Ann chosen and Finish; a fresh form then loads the saved answers. "choose" first takes
    /// New York and then, holding Shift, Pennsylvania in ChooseState, and runs PA.
    /// </summary>
    public static class State2008Driver {
        private const string Product = "JalmeTro.ClubAccounting.TaxPrinter2008State";
        private static readonly HashSet<Form> handled = new HashSet<Form>();
        private static int ann, submits, boxes;
        private static string pick;

        public static void Main(string[] args) {
            string job = args[0];
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenDefault()) {
                DesktopMember a, b;
                TaxYearClub.Trading(db, 2008, out a, out b);
                ann = a.ID;
                if (job == "start") {
                    DesktopClub second = db.MakeClub();
                    second.Name = "Second Club";
                    second.Insert();
                }
            }
            Timer user = new Timer();
            user.Interval = 200;
            user.Tick += Act;
            user.Start();

            if (job == "start") {
                pick = "MO";
                Type.GetType(Product + ".Launcher, " + Product).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                Note("ended");
                return;
            }
            using (ClubManager manager = new ClubManager()) {
                manager.RegistryKey = (string)Type.GetType(Product + ".Config, " + Product).GetProperty("RegistryKey").GetValue(null, null);
                manager.UseSnapshotDatabase = true;
                if (job == "choose") {
                    foreach (string state in new[] { "NY", "PA" }) {
                        pick = state;
                        using (Form choose = Create("ChooseState"))
                            choose.ShowDialog();
                        Note("chose " + state + ", grids MA " + PDFGenerator.UseGridsForMA + " NY " + PDFGenerator.UseGridsForNY + " PA " + PDFGenerator.UseGridsForPA);
                    }
                    job = "PA";
                }
                using (Form form = Create("State" + job))
                    Wizard(form, manager.CurrentClub, job);
                using (Form form = Create("State" + job)) {
                    Set(form, "club", manager.CurrentClub);
                    Call(form, "LoadSchBSettings");
                    Note("restored " + Get<TextBox>(form, "street").Text);
                }
            }
        }

        private static Form Create(string name) {
            return (Form)Activator.CreateInstance(Type.GetType(Product + "." + name + ", " + Product));
        }

        private static void Wizard(Form form, DesktopClub club, string state) {
            Set(form, "club", club);
            using (DistributeEarnings earnings = new DistributeEarnings(club, 2008))
                earnings.Distribute();
            Call(form, "LoadK1Members");
            ArrayList ids = Get<ArrayList>(form, "memberID");
            ArrayList members = new ArrayList(club.loadAllMembers().Cast<Member>().Where(m => ids.Contains(m.ID)).ToArray());
            Form[] dialogs = state == "CO" || state == "MN" ? new Form[0]
                : state == "NJ" ? new Form[] { new SelectResidentsNJ(members) }
                : state == "NY" ? new Form[] { new SelectResidentsNY(members), new SelectPartnerStatusNY(members) }
                : state == "WI" ? new Form[] { new SelectResidentsWI(members) }
                : new Form[] { new SelectResidents(members, state) };
            foreach (Form dialog in dialogs) {
                using (dialog) {
                    if (dialog.ShowDialog() == DialogResult.OK) {
                        foreach (FieldInfo answer in dialog.GetType().GetFields().Where(f => f.FieldType == typeof(Hashtable)))
                            Set(form, answer.Name, answer.GetValue(dialog));
                    }
                }
            }
            Call(form, "LoadSchBSettings");
            Get<TextBox>(form, "street").Text = "12 Elm St";

            PropertyInfo step = form.GetType().GetProperty("CurrentStep", BindingFlags.Instance | BindingFlags.NonPublic);
            int last = 0;
            while ((int)step.GetValue(form, null) != last) {
                last = (int)step.GetValue(form, null);
                Call(form, "NextButton_Click", null, EventArgs.Empty);
            }
            Note("steps " + last);

            CheckBox[] returns = new[] { "chbSchK", "chbSchD" }.Where(name => Field(form, name) != null).Select(name => Get<CheckBox>(form, name)).ToArray();
            ListBox list = Field(form, "lstMember") == null ? null : Get<ListBox>(form, "lstMember");
            foreach (CheckBox box in returns)
                box.Checked = false;
            if (list != null)
                list.ClearSelected();
            Note("nothing chosen: " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
            foreach (CheckBox box in returns)
                box.Checked = true;
            if (list != null)
                list.SetSelected(ids.IndexOf(ann), true);
            try {
                Call(form, "FinishButton_Click", null, EventArgs.Empty);
            } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) {
                // The printer opens the PDF last, through the desktop's opener, which this Mono
                // may fail to start.
                Note("not opened: " + e.InnerException.Message);
            }
        }

        /// <summary>
        /// The user: Ann is a resident (of the state, full-year; a general partner living in WI),
        /// Bob is not (a limited partner living in IL); message boxes are closed.
        /// </summary>
        private static void Act(object sender, EventArgs e) {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !handled.Contains(f)).ToArray()) {
                if (form.GetType().Name == "MessageBoxForm") {
                    handled.Add(form);
                    boxes++;
                    Note("box " + form.Text);
                    form.Close();
                } else if (form.Name == "UpdateCheckDialog") {
                    Button ok = (Button)Find(form, "okButton");
                    string text = Find(form, "statusMessage").Text;
                    if (!ok.Enabled || text.Length == 0)
                        continue;
                    handled.Add(form);
                    Note("check dialog " + text);
                    ok.PerformClick();
                } else if (form is SelectClubDialog) {
                    handled.Add(form);
                    ListBox clubs = (ListBox)Find(form, "lstClubs");
                    Note("clubs " + string.Join(", ", clubs.Items.Cast<string>()));
                    clubs.SelectedItem = "Test Club";
                    ((Button)Find(form, "okButton")).PerformClick();
                } else if (form.GetType().Name == "ChooseState") {
                    handled.Add(form);
                    RadioButton[] states = Find(form, "groupBox1").Controls.Cast<RadioButton>().ToArray();
                    Note("states " + states.Length + ": " + string.Join(", ", states.Select(r => r.Text)));
                    states.First(r => (string)r.Tag == pick).Checked = true;
                    Shift(pick == "PA");
                    ((Button)Find(form, "okButton")).PerformClick();
                    Shift(false);
                } else if (form is RegistrationDialog) {
                    if (submits != boxes || !Find(form, "register").Enabled)
                        continue;
                    if (submits == 2) {
                        handled.Add(form);
                        ((Button)Find(form, "cancel")).PerformClick();
                        continue;
                    }
                    Find(form, "serialNumberA").Text = "CXW";
                    Find(form, "serialNumberB").Text = submits == 0 ? "0811" : "0911";
                    Find(form, "serialNumberC").Text = "222222";
                    Find(form, "serialNumberD").Text = "333";
                    Find(form, "firstName").Text = "Ann";
                    Find(form, "lastName").Text = "Lee";
                    Find(form, "email").Text = "ann@example.com";
                    submits++;
                    ((Button)Find(form, "register")).PerformClick();
                } else if (form.GetType().Name.StartsWith("Select")) {
                    handled.Add(form);
                    foreach (Control c in Find(form, "Panel").Controls) {
                        bool isAnn = c.Name.EndsWith("_" + ann);
                        if (c is CheckBox && c.Name.StartsWith("resident_"))
                            ((CheckBox)c).Checked = isAnn;
                        else if (c is CheckBox && c.Name.StartsWith("limited_"))
                            ((CheckBox)c).Checked = !isAnn;
                        else if (c is TextBox && c.Name.StartsWith("state_"))
                            c.Text = isAnn ? "WI" : "IL";
                        else if (c is ComboBox && c.Name.StartsWith("residency_"))
                            ((ComboBox)c).SelectedIndex = isAnn ? 0 : 2;
                        else if (c is ComboBox && c.Name.StartsWith("state_"))
                            ((ComboBox)c).SelectedIndex = isAnn ? 1 : 0;
                        else if (c is ComboBox && c.Name.StartsWith("status_"))
                            ((ComboBox)c).SelectedIndex = isAnn ? 0 : 1;
                    }
                    ((Button)Find(form, "okButton")).PerformClick();
                }
            }
        }

        /// <summary>
        /// Holds or releases Shift, as the X11 driver of Windows Forms records it from the keyboard.
        /// </summary>
        private static void Shift(bool down) {
            FieldInfo keyboard = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic);
            object x11 = keyboard.GetValue(null);
            byte[] keys = (byte[])x11.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(x11);
            keys[(int)Keys.ShiftKey] = (byte)(down ? 0x80 : 0);
        }

        private static Control Find(Form form, string name) {
            return form.Controls.Find(name, true)[0];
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
