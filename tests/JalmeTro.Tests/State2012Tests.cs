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
using JalmeTro.ClubAccounting.TaxPrinter2012State;
using Xunit;
using Config = JalmeTro.ClubAccounting.TaxPrinter2012State.Config;
using PDF2012 = JalmeTro.ClubAccounting.TaxPrinter2012StatePDF.PDFGenerator;

namespace JalmeTro.Tests {
    /// <summary>
    /// The 2012 state tax printer (on the 2012 StatePDF library): each state's form from the activation gate on, and
    /// the state picker. Each run is a program of its own (State2012Driver) on a club database and
    /// registry of its own; a state run takes the steps PreLaunch takes once activated, answers the
    /// residency dialog (Ann the state's resident), and clicks Finish; the test reads back the
    /// final_xx.pdf it wrote.
    /// </summary>
    public class State2012Tests {
        [Fact]
        public void Launcher_StopsAtTheActivationGate() {
            using (TaxServices server = new TaxServices())
            using (StateRun run = new StateRun(server, "launch")) {
                Assert.Equal(new[] { "clubs Test Club, Test Club", "states 14", "registration Register Online" }, run.Log);
                Assert.False(File.Exists(Path.Combine(run.Folder, "final_az.pdf")));
            }
        }

        [Fact]
        public void ChooseState_MarksDraftsRemembersTheChoiceAndCtrlOkClearsTheDraft() {
            using (StateRun run = new StateRun("choose")) {
                Assert.Equal(new[] {
                    "shown Georgia (DRAFT), checked Indiana",
                    "result GA, draft False",
                    "shown Georgia, checked Georgia",
                    "result GA, draft False",
                }, run.Log);
            }
        }

        /// <summary>
        /// The Trading club of 2012 (Ann 25%, Bob 75%; 100 dividends and a 500 short-term gain,
        /// so Ann's share is 25 and 125, 150 in all), Ann marked as the state's resident and,
        /// where the form lists members, only Ann chosen for a K-1. "!" marks text that must not
        /// be printed. For California the club also sells ABC, bought in 2011, at a long-term gain
        /// of 300: Schedule D lists both sales and totals 800.
        /// </summary>
        [Theory]
        [InlineData("AZ", "AZ 165_SchK-1.pdf", "Pro rata share of line 5 amount: 25.00%", "!165_SchK-1NR")]
        [InlineData("CA", "Ann Lee , 123-45-6789", "125.00", "!Bob Ray", "XYZ Corp", "ABC Corp", "800.00")]
        [InlineData("CO", "PARTNER NAME: Ann Lee", "PARTNER NAME: Bob Ray", "600")]
        [InlineData("GA", "Ann Lee", "123-45-6789", "600")]
        [InlineData("IA", "Ann Lee", "150.00", "125.00")]
        [InlineData("IN", "IN IT_65comp.pdf", "Bob Ray", "ANN", "150")]
        [InlineData("MA", "Ann Lee", "125", "!Bob Ray")]
        [InlineData("MD", "Ann Lee", "150 00")]
        [InlineData("MN", "Ann Lee", "25.00", "!Bob Ray")]
        [InlineData("MO", "MO monrp.pdf", "Bob Ray", "450")]
        [InlineData("NJ", "RI", "NR", "150.00")]
        [InlineData("NY", "There are a total of 1 nonresident partners.", "Ann Lee", "125.")]
        [InlineData("PA", "PA 2012_pa65_rk_scnbnd.pdf", "ANN", "!pa65_nrk")]
        [InlineData("WI", "ANN LEE", "125", "!BOB RAY")]
        public void Finish_PrintsTheStatesReturnForTheChosenMembers(string state, params string[] printed) {
            using (StateRun run = new StateRun(state)) {
                Assert.True(File.Exists(Path.Combine(run.Folder, "final_" + state.ToLower() + ".pdf")));
                Assert.Contains("Test Club", run.Text, StringComparison.OrdinalIgnoreCase);
                foreach (string text in printed) {
                    if (text.StartsWith("!"))
                        Assert.DoesNotContain(text.Substring(1), run.Text);
                    else
                        Assert.Contains(text, run.Text);
                }
                if (state != "CO" && state != "MN")
                    Assert.EndsWith(" Ann Lee, Bob Ray", run.Log[0]);
            }
        }

        [Theory]
        [InlineData("NJ"), InlineData("WI"), InlineData("IN"), InlineData("PA")]
        public void SavedAnswers_AreRestoredPerClub(string state) {
            using (StateRun run = new StateRun(state, "restore")) {
                Assert.Equal(new[] { "second club street ''", "second club start 2005-03-01", "first club street '12 Elm St'" }, run.Log.Skip(run.Log.Length - 3));
            }
        }

        [Fact]
        public void NothingChosen_DisablesFinish() {
            using (StateRun run = new StateRun("AZ", "nothing")) {
                Assert.Equal("blinker Empty, finish False", run.Log.Last());
                Assert.Null(run.Text);
            }
        }

        /// <summary>
        /// One run of State2012Driver in a folder of its own (its home, settings folder and working
        /// folder), with a fake desktop PDF opener (xdg-open) first on its PATH.
        /// </summary>
        private sealed class StateRun : IDisposable {
            private static readonly Lazy<string> driver = new Lazy<string>(Compile);
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "State2012Tests-" + Guid.NewGuid().ToString("N"));
            public readonly string[] Log;
            public readonly string Text;

            public StateRun(params string[] args) : this(null, args) {
            }

            public StateRun(TaxServices server, params string[] args) {
                Log = DriverProgram.Run(driver.Value, Folder, string.Join(" ", args), server != null ? server.Proxy : null);
                string pdf = Directory.GetFiles(Folder, "final_*.pdf").FirstOrDefault();
                if (pdf != null)
                    Text = DriverProgram.PdfText(pdf);
            }

            private static string Compile() {
                string exe = DriverProgram.Compile(Path.Combine(Path.GetTempPath(), "State2012Driver-" + Guid.NewGuid().ToString("N") + ".exe"),
                    "JalmeTro.Tests.State2012Driver.Main(args)", "[assembly: System.Reflection.AssemblyTitle(\"Tax Printer 2012 State\")]\n");
                File.Copy(AppServicesTests.Repo("JalmeTro.ClubAccounting.TaxPrinter2012State/App.config"), exe + ".config");
                return exe;
            }

            public void Dispose() {
                try {
                    Directory.Delete(Folder, true);
                } catch (IOException) {
                }
            }
        }
    }

    /// <summary>
    /// The 2012 state tax printer behind its activation gate, as a program of its own: "launch",
    /// "choose", or a state code with options. It makes the Trading club of 2012 in the user's club
    /// database, then for a state takes the steps the form's PreLaunch takes after activation
    /// (allocating the earnings, the K-1 members, the residency dialog, the saved answers) and
    /// clicks Finish on the last step. A timer stands in for the user: it notes in driver.log what
    /// each window shows and answers it.
    /// </summary>
    public static class State2012Driver {
        private static DesktopMember ann, bob;

        public static void Main(string[] args) {
            string mode = args[0];
            string[] options = args.Skip(1).ToArray();
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenDefault()) {
                DesktopClub trading = TaxYearClub.Trading(db, Config.TaxYear, out ann, out bob);
                if (mode == "CA")
                    LongTermSale(trading);
                if (mode == "launch" || options.Contains("restore")) {
                    // A second club, with members and no transactions.
                    DesktopMember a, b;
                    int account;
                    TaxYearClub.New(db, out a, out b, out account);
                }
            }
            Timer user = new Timer();
            user.Interval = 200;
            user.Tick += delegate { Answer(mode); };
            user.Start();

            if (mode == "launch") {
                typeof(StateBase).Assembly.GetType("JalmeTro.ClubAccounting.TaxPrinter2012State.Launcher")
                    .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            } else if (mode == "choose") {
                PDF2012.IsDraftGA = true;
                Choose(Keys.Control);
                Choose(Keys.None);
            } else {
                using (ClubManager manager = new ClubManager()) {
                    manager.RegistryKey = Config.RegistryKey;
                    manager.UseSnapshotDatabase = true;
                    using (Form form = NewForm(mode))
                        Run(form, manager.Clubs[0], mode, options);
                    if (options.Contains("restore"))
                        Restore(mode, manager.Clubs[0], manager.Clubs[1]);
                }
            }
        }

        /// <summary>
        /// Ann and Bob deposit 250 and 750 on 10 Jan 2011, the club buys 10 ABC for 1000 on 1 Feb
        /// 2011 and sells them at 130 on 1 Oct 2012: a long-term gain of 300.
        /// </summary>
        private static void LongTermSale(DesktopClub club) {
            int account = ((CAccount)club.loadAllAccounts(new DateTime(2012, 12, 31))[0]).cca_id;
            MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), account, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 250.0 }, { bob.ID, 750.0 } }, new Hashtable(), "");
            int abc = Security.Create(club, "ABC", "ABC Corp", 0, 0, "");
            int buy = RecordTrade.RecordBuy(club, abc, 1000, new DateTime(2011, 2, 1), "", 10, 0, 0, account);
            RecordTrade.RecordSell(club, abc, 130, new DateTime(2012, 10, 1), "", 0, new Hashtable { { JalmeTro.ClubAccounting.Main.GetTaxLotFromSecLedger(club, buy), 10.0 } }, account, false);
        }

        private static Form NewForm(string state) {
            return (Form)Activator.CreateInstance(typeof(StateBase).Assembly.GetType("JalmeTro.ClubAccounting.TaxPrinter2012State.State" + state));
        }

        /// <summary>
        /// New forms read back the answers saved per club: the first club's street, and the start
        /// date saved for the second club, which has no first transaction to take it from.
        /// </summary>
        private static void Restore(string state, DesktopClub first, DesktopClub second) {
            using (Form form = NewForm(state)) {
                Set(form, "club", second);
                Call(form, "LoadSchBSettings");
                Note("second club street '" + Get<TextBox>(form, "street").Text + "'");
                Get<DateTimePicker>(form, "startDate").Value = new DateTime(2005, 3, 1);
                Call(form, "SaveSchBSettings");
            }
            using (Form form = NewForm(state)) {
                Set(form, "club", second);
                Call(form, "LoadSchBSettings");
                Note("second club start " + Get<DateTimePicker>(form, "startDate").Value.ToString("yyyy-MM-dd"));
            }
            using (Form form = NewForm(state)) {
                Set(form, "club", first);
                Call(form, "LoadSchBSettings");
                Note("first club street '" + Get<TextBox>(form, "street").Text + "'");
            }
        }

        /// <summary>
        /// Shows the state picker holding a modifier key (or none) on OK (the timer picks Georgia)
        /// and notes what it chose.
        /// </summary>
        private static void Choose(Keys modifier) {
            chooseModifier = modifier;
            using (ChooseState dialog = new ChooseState()) {
                dialog.ShowDialog();
                Note("result " + dialog.result + ", draft " + PDF2012.IsDraftGA);
            }
        }

        private static Keys chooseModifier;

        private static void Run(Form form, DesktopClub club, string state, string[] options) {
            Set(form, "club", club);
            using (DistributeEarnings earnings = new DistributeEarnings(club, Config.TaxYear))
                earnings.Distribute();
            Call(form, "LoadK1Members");
            ArrayList members = club.loadAllMembers();
            ArrayList memberID = Get<ArrayList>(form, "memberID");
            for (int i = members.Count - 1; i >= 0; i--)
                if (!memberID.Contains(((Member)members[i]).ID))
                    members.RemoveAt(i);
            switch (state) {
            case "CO":
            case "MN":
                break;
            case "NJ":
                using (SelectResidentsNJ dialog = new SelectResidentsNJ(members))
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Set(form, "residents", dialog.residents);
                break;
            case "WI":
                using (SelectResidentsWI dialog = new SelectResidentsWI(members))
                    if (dialog.ShowDialog() == DialogResult.OK) {
                        Set(form, "partner_status", dialog.partner_status);
                        Set(form, "partner_state", dialog.partner_state);
                    }
                break;
            case "NY":
                using (SelectResidentsNY dialog = new SelectResidentsNY(members))
                    if (dialog.ShowDialog() == DialogResult.OK) {
                        Set(form, "residents", dialog.residents);
                        Set(form, "residents2", dialog.residents2);
                        Set(form, "residents3", dialog.residents3);
                    }
                using (SelectPartnerStatusNY dialog = new SelectPartnerStatusNY(members))
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Set(form, "partner_status", dialog.partner_status);
                break;
            default:
                using (SelectResidents dialog = new SelectResidents(members, state))
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Set(form, "residents", dialog.residents);
                break;
            }
            Call(form, "LoadSchBSettings");
            if (options.Contains("restore"))
                Get<TextBox>(form, "street").Text = "12 Elm St";

            form.GetType().GetProperty("CurrentStep", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, 4, null);
            if (Field(form, "lstMember") != null) {
                // Only Ann's K-1 is chosen.
                ListBox list = Get<ListBox>(form, "lstMember");
                list.ClearSelected();
                list.SetSelected(list.Items.Cast<string>().ToList().FindIndex(m => m.StartsWith("Ann ")), true);
            }
            if (options.Contains("nothing")) {
                Get<CheckBox>(form, "chbSchK").Checked = false;
                Get<ListBox>(form, "lstMember").ClearSelected();
                Note("blinker " + Get<Label>(form, "blinker").Text + ", finish " + Get<Button>(form, "FinishButton").Enabled);
                return;
            }
            try {
                Call(form, "FinishButton_Click", null, EventArgs.Empty);
            } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) {
                // The printer opens the PDF last, through the desktop's opener, which this Mono
                // may fail to start.
                Note("not opened: " + e.InnerException.Message);
            }
        }

        private static void Answer(string mode) {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray()) {
                switch (form.GetType().Name) {
                case "MessageBoxForm":
                    Note("box " + form.Text);
                    form.Close();
                    break;
                case "SelectClubDialog":
                    Note("clubs " + string.Join(", ", Find<ListBox>(form, "lstClubs").Items.Cast<string>()));
                    Find<Button>(form, "okButton").PerformClick();
                    break;
                case "ChooseState":
                    RadioButton[] states = Controls(form).OfType<RadioButton>().ToArray();
                    if (mode == "launch") {
                        Note("states " + states.Length);
                        states.First(b => (string)b.Tag == "AZ").Checked = true;
                    } else {
                        Note("shown " + states.First(b => (string)b.Tag == "GA").Text + ", checked " + states.First(b => b.Checked).Text);
                        states.First(b => (string)b.Tag == "GA").Checked = true;
                        HoldModifier(chooseModifier);
                    }
                    Find<Button>(form, "okButton").PerformClick();
                    HoldModifier(Keys.None);
                    break;
                case "UpdateCheckDialog":
                    Button ok = Find<Button>(form, "okButton");
                    string text = Find<Control>(form, "statusMessage").Text;
                    if (!ok.Enabled || text.Length == 0)
                        break;
                    Note("check dialog " + text);
                    ok.PerformClick();
                    break;
                case "TaxPrinterRegistrationDialog":
                    Note("registration " + form.Text);
                    form.Close();
                    break;
                case "SelectResidents":
                case "SelectResidentsNJ":
                case "SelectResidentsNY":
                case "SelectPartnerStatusNY":
                case "SelectResidentsWI":
                    Note(form.GetType().Name + " " + string.Join(", ", Controls(form).Where(c => c is Label || c is CheckBox).Select(c => c.Text).Where(t => t.StartsWith("Ann") || t.StartsWith("Bob"))));
                    foreach (Control c in Controls(form)) {
                        if (c.Name == "resident_" + ann.ID)
                            ((CheckBox)c).Checked = true;
                        else if (c.Name == "residency_" + ann.ID || c.Name == "state_" + ann.ID && c is ComboBox)
                            ((ComboBox)c).SelectedIndex = form is SelectResidentsNJ ? 0 : 1;
                        else if (c.Name == "limited_" + bob.ID)
                            ((CheckBox)c).Checked = true;
                    }
                    Controls(form).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    break;
                }
            }
        }

        /// <summary>
        /// Holds Shift or Control down as far as Control.ModifierKeys tells (Mono's X11 key state).
        /// </summary>
        private static void HoldModifier(Keys modifier) {
            Type driver = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = driver.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
            keys[0x10] = (byte)(modifier == Keys.Shift ? 0x80 : 0);
            keys[0x11] = (byte)(modifier == Keys.Control ? 0x80 : 0);
        }

        private static Control[] Controls(Control parent) {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c))).ToArray();
        }

        private static T Find<T>(Form form, string name) where T : Control {
            return (T)Controls(form).First(c => c.Name == name);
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
