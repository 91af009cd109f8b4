/*
 * Runs the case methods of JalmeTro.AppServices under xunit and tests its update, registration,
 * error-report, single-instance, activation, model-observer and window-placement services. Tests
 * that need windows set up an InstalledProgram in a temporary folder and run AppServicesProgram in
 * it as a separate mono process, with its own HOME, PATH and proxy. They then compare the lines
 * that the process and the msiexec under stubs/msiexec append to program.log. TaxServices starts
 * the python server that the program reaches through http_proxy. Inside the program, a WinForms
 * timer logs each window once and presses the button a user would, so the log order is the order
 * of events. The activation, observer and placement tests run in this process against keys under
 * HKEY_CURRENT_USER.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using JalmeTro.AppServices;
using Microsoft.Win32;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The [TestCase] methods of JalmeTro.AppServices, one xunit case each.
    /// </summary>
    public class AppServicesCases {
        /// <summary>
        /// One string serves as both the reason in PartCases.Skipped and the Skip text of the fact
        /// below, so the two stay identical.
        /// </summary>
        private const string MintsCode = "ProductActivation.TestActivation computes a valid activation code (for its test serial) to see it activate; no test here computes one.";

        /// <summary>
        /// A static constructor runs before any static member is read, so the skip is recorded
        /// before MemberData reads Cases and PartCases enumerates them.
        /// </summary>
        static AppServicesCases() {
            PartCases.Skipped["JalmeTro.AppServices.ProductActivation.TestActivation"] = MintsCode;
        }

        /// <summary>
        /// Takes the cases from the assembly that defines Update, JalmeTro.AppServices. Each
        /// object[] carries one case name for Run.
        /// </summary>
        public static IEnumerable<object[]> Cases {
            get { return PartCases.Of(typeof(Update).Assembly); }
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void Run(string name) {
            PartCases.Run(name);
        }

        /// <summary>
        /// Keeps the skipped case visible in the results under its own name.
        /// </summary>
        [Fact(Skip = MintsCode)]
        public void ProductActivation_TestActivation() { }
    }

    /// <summary>
    /// The application services' jobs. The windows run in AppServicesProgram, a program started as
    /// its own process against the loopback stand-ins, as an installed product runs.
    /// </summary>
    [Collection("AppServices")]
    public class AppServicesTests {
        /// <summary>
        /// Ids that the server's --patch arguments take as "from, to, file" pairs. ProgramUpdate
        /// reports V1, so V1 to V2 and V2 to V3 chain two patches.
        /// </summary>
        private const string V1 = "1.0 build 1", V2 = "1.1 build 2", V3 = "1.2 build 3";

        [Fact]
        public void UpdateCheckFindsNoneAndCloses() {
            // The only patch on offer leads from an older id to V1, so the check finds nothing to
            // fetch and no patches folder is ever created.
            using (InstalledProgram program = new InstalledProgram())
            using (TaxServices server = new TaxServices("--patch", "0.9 build 9", V1, program.Write("old.msp", 10))) {
                // Run requires the process to end within a minute with exit code 0, so the log
                // below is complete.
                program.Run(server, "update");
                Assert.Equal(new[] { "check NoUpdatesAvailable", "exiting" }, program.Log);
                Assert.False(Directory.Exists(Path.Combine(program.Folder, "patches")));
            }
        }

        [Fact]
        public void UpdateIsDownloadedThenAppliedInOrderAfterTheProgramExits() {
            using (InstalledProgram program = new InstalledProgram()) {
                // These are 50000 and 70000 bytes, which is where the 120000 in the dialog and
                // progress texts below comes from.
                string patch1 = program.Write("p1.msp", 50000), patch2 = program.Write("p2.msp", 70000);
                using (TaxServices server = new TaxServices("--patch", V1, V2, patch1, "--patch", V2, V3, patch2,
                                                            "--message", "Read <a href=http://www.taxservices.example/notes>the notes</a> first.")) {
                    // The HTML link in --message must reach UpdateMessageDialog as plain text with
                    // one link, and that dialog is logged first.
                    program.Run(server, "update");
                    // The run command returns once the program exits, but the Bootstrapper patches
                    // and restarts it later. The test waits for the restarted copy's line before
                    // the server is shut down.
                    program.WaitFor("restarted in " + program.Folder);
                }
                // Downloads land in patches/1 under the names patch1.msp and patch2.msp, in chain
                // order.
                string folder = Path.Combine(program.Folder, "patches", "1");
                Assert.Equal(File.ReadAllBytes(patch1), File.ReadAllBytes(Path.Combine(folder, "patch1.msp")));
                Assert.Equal(File.ReadAllBytes(patch2), File.ReadAllBytes(Path.Combine(folder, "patch2.msp")));
                Assert.True(File.Exists(Path.Combine(folder, "patch2.log")));
                // The msiexec records come after "exiting", showing that patching waited for the
                // program to end. They also show patch1 applied before patch2, each with its own
                // /L* log.
                Assert.Equal(new[] {
                    "message Read the notes first. (1 link)",
                    "check dialog There are 2 updates  available, totaling " + JalmeTro.Util.Str.FormatByteSize(120000) + ". Click OK to download these updates now. Download will proceed in the background; you will be notified when it is complete.",
                    "check Success",
                    "download dialog Updates were downloaded successfully and are ready to be installed. | Downloaded 120000 of 120000 bytes.",
                    "download Success " + folder,
                    "exiting",
                    "patch1.msp\t/qb /p patch1.msp REINSTALL=ALL REINSTALLMODE=omus REBOOT=Supress /L* patch1.log",
                    "patch2.msp\t/qb /p patch2.msp REINSTALL=ALL REINSTALLMODE=omus REBOOT=Supress /L* patch2.log",
                    "restarted in " + program.Folder }, program.Log);
            }
        }

        /// <summary>
        /// Runs Update in this process with the process-wide DefaultWebProxy pointed at the server,
        /// and restores the old proxy in finally.
        /// </summary>
        [Fact]
        public void DownloadFailuresKeepTheirReason() {
            using (InstalledProgram program = new InstalledProgram()) {
                string patch2 = program.Write("p2.msp", 100);
                // This is not a using block because the server is stopped midway. The second
                // Dispose in finally finds the process exited and only waits.
                TaxServices server = new TaxServices("--patch", V1, V2, program.Write("p1.msp", 100), "--patch", V2, V3, patch2);
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                try {
                    WebRequest.DefaultWebProxy = new WebProxy(server.Proxy, true);
                    Update first = Checked(program), second = Checked(program);

                    // The first patch comes, the second does not: that is no success.
                    File.Delete(patch2);
                    // The check listed both patches while p2.msp still existed, so only the second
                    // fetch fails. The result is Error, not Success with one file.
                    first.Download();
                    Assert.Equal(UpdateResult.Error, first.Result);
                    Assert.Equal("Download failed.", first.Message);

                    // With the server killed, the same request cannot connect, and that failure is
                    // reported as ConnectionRefused rather than as a generic Error.
                    server.Dispose();
                    second.Download();
                    Assert.Equal(UpdateResult.ConnectionRefused, second.Result);
                } finally {
                    WebRequest.DefaultWebProxy = proxy;
                    server.Dispose();
                }
            }
        }

        // A check that found the two patches, made without windows (Synchronize), ready to download.
        private static Update Checked(InstalledProgram program) {
            Update update = new AppServicesProgram.ProgramUpdate("http://www.taxservices.example/webservices/2005/update/");
            update.Synchronize = true;
            update.CheckForUpdates();
            Assert.Equal(UpdateResult.Success, update.Result);
            // Both chained patches must be listed, or the download tests above would prove
            // nothing.
            Assert.Equal(2, update.Patches.Count);
            update.DownloadFolder = Path.Combine(program.Folder, "patches");
            return update;
        }

        [Fact]
        public void RegistrationIsRefusedAndLeavesTheProductUnactivated() {
            using (InstalledProgram program = new InstalledProgram())
            using (TaxServices server = new TaxServices()) {
                // The timer first types serial XXX, which fails validation (first box). It then
                // types TST, which is sent and refused (second box). Finally it cancels the
                // dialog.
                program.Run(server, "register");
                Assert.Equal(new[] {
                    "box Invalid Serial Number",
                    "box Registration Refused",
                    "registration DeclinedWithReason Registration is not available in this environment.",
                    "activated False" }, program.Log);
            }
        }

        /// <summary>
        /// Main's "errors" case produces two alerts: one from the failing paint handler and one
        /// from the exception thrown after Application.Run returns.
        /// </summary>
        [Fact]
        public void ErrorsAreWrittenToTheReportAndShown() {
            using (InstalledProgram program = new InstalledProgram()) {
                program.Run(null, "errors");
                // Expected lines: alert, layout, alert, layout.
                string[] log = program.Log;
                Assert.Equal(4, log.Length);
                Assert.Equal("alert NonfatalExceptionAlert AppServices Test Program Error: AppServices Test Program encountered a serious error. To protect your data, you should finish your work and quit the program immediately.", log[0]);
                Assert.Equal("alert FatalExceptionAlert AppServices Test Program Error: AppServices Test Program encountered a serious error and has to quit.", log[2]);
                // FlowLayout stacks the alert's visible controls 8 apart inside a 12 margin, the
                // SizedLabels taking the height of their wrapped text, and fits the window to them.
                foreach (string layout in new[] { log[1], log[3] }) {
                    // The top and bottom of each control, then the window's client height.
                    int[] n = layout.Split(' ').Skip(1).Select(int.Parse).ToArray();
                    // Worked example: "layout 12 40 48 70 82" gives n = 12,40,48,70,82. The first
                    // top is 12. Bottom 40 + 8 = next top 48. The loop stops before the last
                    // bottom, and 70 + 12 = client height 82.
                    Assert.Equal(12, n[0]);
                    for (int i = 1; i + 1 < n.Length - 1; i += 2)
                        Assert.Equal(n[i] + 8, n[i + 1]);
                    Assert.Equal(n[n.Length - 2] + 12, n[n.Length - 1]);
                    // The first control must be at least 12 pixels tall, so an empty or collapsed
                    // message label fails.
                    Assert.True(n[1] - n[0] >= 12, layout);
                }
                // ErrorService writes both failures to the report that Main set up next to the
                // exe.
                string report = File.ReadAllText(Path.Combine(program.Folder, "Errors.html"));
                Assert.Contains("A handler failed.", report);
                Assert.Contains("The program failed.", report);
            }
        }

        [Fact]
        public void SecondCopyIsKeptOut() {
            using (InstalledProgram program = new InstalledProgram()) {
                // The first copy's stdin is redirected so that it blocks in ReadLine while holding
                // the lock.
                using (Process first = program.Start(null, true, "lock", "JalmeTro.AppServices.Tests")) {
                    program.WaitFor("locked");
                    // The second copy exits with code 0 without writing "locked", so the log still
                    // has one line.
                    program.Run(null, "lock", "JalmeTro.AppServices.Tests");
                    Assert.Equal(new[] { "locked" }, program.Log);
                    // Closing stdin makes ReadLine return and the first copy exit. The lock lasts
                    // only as long as that process, so the third run gets it.
                    first.StandardInput.Close();
                    Assert.True(first.WaitForExit(30000));
                }
                program.Run(null, "lock", "JalmeTro.AppServices.Tests");
                Assert.Equal(new[] { "locked", "locked" }, program.Log);
            }
        }

        [Fact]
        public void ActivationNeedsTheCodeForThisSerialAndSystem() {
            const string key = @"SOFTWARE\JalmeTro\AppServicesTests";
            try {
                using (ProductActivation p = new ProductActivation()) {
                    // The validator accepts only serials that start with "TST 11", ignoring case.
                    p.UsesGroupName = true;
                    p.RegistryPath = key;
                    p.GroupName = "Test Club";
                    p.ValidatingSerialNumber += delegate(object sender, CancelEventArgs e) {
                        e.Cancel = !p.SerialNumber.ToUpper().StartsWith("TST 11");
                    };
                    Assert.False(p.IsActivated);
                    p.SerialNumber = "TST 1111-222222333";
                    Assert.True(p.ValidateSerialNumber());
                    Assert.False(p.IsActivated);
                    // Any stored code that is not the right one for this serial leaves the product
                    // unactivated.
                    p.ActivationCode = "GOBBLEDY";
                    Assert.False(p.IsActivated);
                    // Changing the serial makes the validator reject it, and this must not read as
                    // an expired demo.
                    p.SerialNumber = "XXX 1111-222222333";
                    Assert.False(p.ValidateSerialNumber());
                    Assert.False(p.HasDemoExpired);
                }
                // A fresh instance with the same RegistryPath and serial reads back what the first
                // one stored.
                using (ProductActivation p = new ProductActivation()) {
                    p.RegistryPath = key;
                    p.SerialNumber = "TST 1111-222222333";
                    // The code stored for the serial is read back, and still does not activate.
                    Assert.Equal("GOBBLEDY", p.ActivationCode);
                    Assert.False(p.IsActivated);
                }
            } finally {
                // false: no exception if the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void ModelChangesReachTheViewLaterAndOnce() {
            using (Form view = new Form())
            using (Container components = new Container())
            using (OnlineRegistration model = new OnlineRegistration()) {
                // Reading Handle creates the window, which the observer needs to deliver its
                // notifications later.
                Assert.NotEqual(IntPtr.Zero, view.Handle);
                ModelObserver observer = new ModelObserver(components);
                int told = 0;
                observer.ModelChanged += delegate { told++; };
                observer.View = view;
                observer.Model = model;
                model.FirstName = "Ann";
                model.LastName = "Lee";
                Assert.Equal(0, told);
                // Two changes before the message loop runs are reported as a single notification.
                Application.DoEvents();
                Assert.Equal(1, told);
                // While suspended, changes are not reported even when messages are pumped.
                observer.Suspend();
                model.Email = "ann@example.com";
                Application.DoEvents();
                Assert.Equal(1, told);
                // Resume reports the held-back change at once, without DoEvents.
                observer.Resume();
                Assert.Equal(2, told);
            }
        }

        [Fact]
        public void WindowPlacementIsRestored() {
            const string key = @"SOFTWARE\JalmeTro\AppServicesTests\Windows";
            try {
                System.Drawing.Rectangle placed = new System.Drawing.Rectangle(40, 60, 300, 200);
                using (Form form = new Form()) {
                    form.Name = "Placed";
                    PersistentWindowState state = new PersistentWindowState();
                    state.RegistryPath = key;
                    state.Parent = form;
                    form.Show();
                    // The form's Name is the registry value under which its placement is stored.
                    form.Bounds = placed;
                    Application.DoEvents();
                    // The bounds are read back after pumping messages, because the window system
                    // may adjust them. The read-back value is what Restore must reproduce.
                    placed = form.Bounds;
                    form.Close();
                }
                // The stored value starts with the window state, here Normal.
                Assert.StartsWith("Normal: ", (string)Registry.CurrentUser.OpenSubKey(key).GetValue("Placed"));
                using (Form form = new Form()) {
                    form.Name = "Placed";
                    PersistentWindowState state = new PersistentWindowState();
                    state.RegistryPath = key;
                    state.Parent = form;
                    // Restore returns true when it finds stored placement, sets StartPosition to
                    // Manual so that the form keeps the bounds, and applies them.
                    Assert.True(state.Restore());
                    Assert.Equal(FormStartPosition.Manual, form.StartPosition);
                    Assert.Equal(placed, form.Bounds);
                }
            } finally {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        // The test's own folder (the assembly may run from a shadow copy).
        internal static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(AppServicesTests).Assembly.CodeBase).LocalPath);

        /// <summary>
        /// Climbs from the test folder until a parent contains a stubs folder, then resolves path
        /// against that parent.
        /// </summary>
        internal static string Repo(string path) {
            string dir = Bin;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, path);
        }
    }

    /// <summary>
    /// stubs/servers/taxservices.py on a free loopback port, for at most two minutes.
    /// </summary>
    internal sealed class TaxServices : IDisposable {
        private readonly Process process;
        public readonly string Proxy;

        /// <summary>
        /// Port 0 lets the server pick a free port, and it stops itself after 120 seconds. Each
        /// argument is wrapped in quotes.
        /// </summary>
        public TaxServices(params string[] args) {
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Join(" ",
                new[] { AppServicesTests.Repo("stubs/servers/taxservices.py"), "--port", "0", "--stop-after", "120" }.Concat(args).Select(a => "\"" + a + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            // Blocks until the server prints its first line, "listening on " followed by
            // host:port, which becomes the proxy address.
            Proxy = "http://" + process.StandardOutput.ReadLine().Substring("listening on ".Length) + "/";
        }

        /// <summary>
        /// Waiting after Kill makes sure the server is gone before the next test starts one.
        /// Calling this twice is harmless.
        /// </summary>
        public void Dispose() {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// AppServicesProgram installed in a folder of its own: a small exe (compiled here) that runs it,
    /// so that it has an entry assembly with a title, bin/Bootstrapper.exe, a .config naming the
    /// services, and its own home (registry) and PATH (the msiexec stand-in first).
    /// </summary>
    internal sealed class InstalledProgram : IDisposable {
        /// <summary>
        /// A new GUID per instance, so concurrent or leftover runs never share a folder.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "AppServicesTests-" + Guid.NewGuid().ToString("N"));
        private readonly List<Process> started = new List<Process>();

        public InstalledProgram() {
            string bin = AppServicesTests.Bin;
            Directory.CreateDirectory(Path.Combine(Folder, "bin"));
            Directory.CreateDirectory(Path.Combine(Folder, "home"));
            // The Bootstrapper that applies downloaded patches and restarts the program is
            // expected under bin.
            File.Copy(Path.Combine(bin, "Bootstrapper.exe"), Path.Combine(Folder, "bin", "Bootstrapper.exe"));
            // The compiled exe only calls AppServicesProgram.Main. Its assembly title is the
            // product name that the error alerts show.
            DriverProgram.Compile(Exe, "JalmeTro.Tests.AppServicesProgram.Main(args)", "[assembly: System.Reflection.AssemblyTitle(\"AppServices Test Program\")]\n");
            // Main reads these two addresses through ConfigurationManager.
            File.WriteAllText(Exe + ".config",
                "<configuration><appSettings>\n" +
                "<add key=\"JalmeTro.AppServices.Update\" value=\"http://www.taxservices.example/webservices/2005/update/\"/>\n" +
                "<add key=\"JalmeTro.AppServices.OnlineRegistration\" value=\"http://www.taxservices.example/webservices/registration/test.aspx\"/>\n" +
                "</appSettings></configuration>\n");
        }

        public string Exe {
            get { return Path.Combine(Folder, "AppServicesProgram.exe"); }
        }

        /// <summary>
        /// An empty array until the program or msiexec has written a line.
        /// </summary>
        public string[] Log {
            get {
                string log = Path.Combine(Folder, "program.log");
                return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
            }
        }

        /// <summary>
        /// The generator is seeded with the size, so a given size always gives the same bytes.
        /// Returns the full path.
        /// </summary>
        public string Write(string name, int bytes) {
            byte[] data = new byte[bytes];
            new Random(bytes).NextBytes(data);
            File.WriteAllBytes(Path.Combine(Folder, name), data);
            return Path.Combine(Folder, name);
        }

        public Process Start(TaxServices server, bool input, params string[] args) {
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Join(" ", new[] { Exe }.Concat(args).Select(a => "\"" + a + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardInput = input;
            // Lets the program resolve the test and AppServices assemblies from the test folder.
            info.EnvironmentVariables["MONO_PATH"] = AppServicesTests.Bin;
            info.EnvironmentVariables["HOME"] = Path.Combine(Folder, "home");
            // Puts stubs/msiexec first, so the Bootstrapper's msiexec resolves there.
            info.EnvironmentVariables["PATH"] = AppServicesTests.Repo("stubs/msiexec") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            // msiexec appends its records to the same program.log that Note writes, which keeps
            // the two in one order.
            info.EnvironmentVariables["MSIEXEC_RECORD"] = Path.Combine(Folder, "program.log");
            // Without a server, no proxy is set.
            if (server != null)
                info.EnvironmentVariables["http_proxy"] = server.Proxy;
            Process process = Process.Start(info);
            // Every started process is kept so that Dispose can kill any left running.
            started.Add(process);
            return process;
        }

        public void Run(TaxServices server, params string[] args) {
            using (Process process = Start(server, false, args)) {
                Assert.True(process.WaitForExit(60000), "the program did not end");
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// Polls the log every 100 ms for up to 60 s. The final Contains fails with the log shown
        /// if the line never came.
        /// </summary>
        public void WaitFor(string line) {
            for (int i = 0; i < 600 && !Log.Contains(line); i++)
                Thread.Sleep(100);
            Assert.Contains(line, Log);
        }

        /// <summary>
        /// InvalidOperationException covers a process that can no longer be queried. A folder that
        /// is still in use is left behind rather than failing the test.
        /// </summary>
        public void Dispose() {
            foreach (Process process in started) {
                try {
                    if (!process.HasExited)
                        process.Kill();
                } catch (InvalidOperationException) {
                }
            }
            try {
                Directory.Delete(Folder, true);
            } catch (IOException) {
            }
        }
    }

    /// <summary>
    /// A program built on JalmeTro.AppServices the way the products build theirs, run by the tests as its own
    /// process: "errors", "lock NAME", "update", "register"; with no arguments, as the Bootstrapper
    /// restarts it, it notes the folder it runs in. A timer stands in for the user: it notes what
    /// each window shows in program.log and clicks what a user would.
    /// </summary>
    public static class AppServicesProgram {
        /// <summary>
        /// Reports V1 and builds the list and download addresses from the base address it is given.
        /// </summary>
        public sealed class ProgramUpdate : Update {
            public ProgramUpdate(string servicesURL) {
                Product = "AppServices Test Program";
                ListURL = servicesURL + "list.aspx";
                DownloadURL = servicesURL + "download.aspx";
                Version = "1.0 build 1";
            }
        }

        // As the products' TaxPrinterRegistrationDialog: the service address comes from the .config.
        public sealed class ProgramRegistrationDialog : RegistrationDialog {
            public ProgramRegistrationDialog(ProductActivation activation) : base(activation) {
            }

            protected override OnlineRegistration CreateRegistration() {
                OnlineRegistration registration = base.CreateRegistration();
                registration.ServiceURL = ConfigurationManager.AppSettings["JalmeTro.AppServices.OnlineRegistration"];
                return registration;
            }
        }

        /// <summary>
        /// handled stops a later tick from acting on the same window twice. alerts, submits and
        /// boxes are counters that the cases in Act use to decide their next step.
        /// </summary>
        private static readonly HashSet<Form> handled = new HashSet<Form>();
        private static int alerts, submits, boxes;

        public static void Main(string[] args) {
            // A WinForms timer ticks only while a message loop runs on this thread. ShowDialog and
            // Application.Run provide that loop, so Act acts inside every window shown below.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
            user.Interval = 100;
            user.Tick += Act;
            user.Start();
            switch (args.Length == 0 ? "" : args[0]) {
            // The Bootstrapper restarts the program with no arguments. The folder it notes must be
            // the install folder.
            case "":
                Note("restarted in " + Environment.CurrentDirectory);
                break;
            case "errors":
                using (ErrorService errors = new ErrorService()) {
                    errors.ReportFile = Path.Combine(Application.StartupPath, "Errors.html");
                    errors.Manage(new MethodInvoker(FailingStart));
                }
                break;
            // A second copy does not get past Lock to Note, as SecondCopyIsKeptOut checks.
            case "lock":
                SingleInstance instance = new SingleInstance();
                instance.MutexName = args[1];
                instance.Lock();
                Note("locked");
                Console.In.ReadLine();
                break;
            case "update":
                Update update = new ProgramUpdate(ConfigurationManager.AppSettings["JalmeTro.AppServices.Update"]);
                update.DownloadFolder = Path.Combine(Application.StartupPath, "patches");
                // Empties the folder before checking, so only this run's downloads are there.
                update.ClearDownloadFolder();
                using (UpdateCheckDialog dialog = new UpdateCheckDialog(update, true, true))
                    dialog.ShowDialog();
                Note("check " + update.Result);
                // The download dialog is shown only if the result reads Downloaded at this point.
                if (update.Result == UpdateResult.Downloaded) {
                    using (UpdateDownloadDialog dialog = new UpdateDownloadDialog(update, true, "Updates were downloaded successfully and are ready to be installed."))
                        dialog.ShowDialog();
                    Note("download " + update.Result + " " + update.DownloadFolder);
                    // Long enough for the Bootstrapper to have patched, had it not waited.
                    Thread.Sleep(3000);
                }
                Note("exiting");
                break;
            case "register":
                using (ProductActivation activation = new ProductActivation()) {
                    activation.UsesGroupName = true;
                    activation.RegistryPath = @"SOFTWARE\JalmeTro\AppServices Test Program";
                    activation.GroupName = "Test Investment Club";
                    // Same rule as the activation test: only serials starting with "TST 11" pass.
                    activation.ValidatingSerialNumber += delegate(object sender, CancelEventArgs e) {
                        e.Cancel = !activation.SerialNumber.ToUpper().StartsWith("TST 11");
                    };
                    using (RegistrationDialog dialog = new ProgramRegistrationDialog(activation)) {
                        dialog.ShowDialog();
                        // Logs the result and the reasons joined by "|", the format the
                        // registration test expects.
                        Note("registration " + dialog.Registration.Result + " " + string.Join("|", dialog.Registration.GetReasons()));
                    }
                    Note("activated " + activation.IsActivated);
                }
                break;
            }
        }

        private static void FailingStart() {
            using (Form form = new Form()) {
                form.Name = "MainForm";
                // The window's first paint fails: an error in a handler its message loop runs.
                bool failed = false;
                form.Paint += delegate {
                    if (!failed) {
                        failed = true;
                        throw new InvalidOperationException("A handler failed.");
                    }
                };
                Application.Run(form);
            }
            // Reached once Act has closed MainForm after the first alert. This exception gives the
            // second, fatal alert.
            throw new ApplicationException("The program failed.");
        }

        /// <summary>
        /// StartupPath is the install folder, so these lines go to the program.log that the test
        /// reads.
        /// </summary>
        private static void Note(string line) {
            File.AppendAllText(Path.Combine(Application.StartupPath, "program.log"), line + Environment.NewLine);
        }

        /// <summary>
        /// Searches child controls too and takes the first match. A missing name throws.
        /// </summary>
        private static Control Find(Form form, string name) {
            return form.Controls.Find(name, true)[0];
        }

        private static void Act(object sender, EventArgs e) {
            // Copied to an array because closing a form inside the loop would change OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) {
                if (handled.Contains(form))
                    continue;
                // The window whose paint failed is closed once the error has been shown.
                if (form.Name == "MainForm" && alerts > 0) {
                    // Marked handled first, so it is closed only once.
                    handled.Add(form);
                    form.Close();
                }
                // A form that is not yet visible is skipped, and a later tick sees it.
                if (!form.Visible)
                    continue;
                switch (form.Name) {
                case "NonfatalExceptionAlert":
                case "FatalExceptionAlert":
                    handled.Add(form);
                    Note("alert " + form.Name + " " + form.Text + ": " + Find(form, "message").Text);
                    // Visible controls sorted top to bottom. The layout line lists each control's
                    // top and bottom, then the client height, which the error test parses.
                    Control[] flow = form.Controls.Cast<Control>().Where(c => c.Visible).OrderBy(c => c.Top).ToArray();
                    Note("layout " + string.Join(" ", flow.SelectMany(c => new[] { c.Top, c.Bottom })) + " " + form.ClientSize.Height);
                    // Counted before the click, so the next tick can close MainForm.
                    alerts++;
                    ((Button)Find(form, form.Name == "FatalExceptionAlert" ? "quit" : "ok")).PerformClick();
                    break;
                // The update notice is logged with its text and link count, then dismissed.
                case "UpdateMessageDialog":
                    handled.Add(form);
                    LinkLabel message = (LinkLabel)Find(form, "messageLabel");
                    Note("message " + message.Text + " (" + message.Links.Count + " link)");
                    ((Button)Find(form, "okButton")).PerformClick();
                    break;
                case "UpdateCheckDialog":
                case "UpdateDownloadDialog":
                    Button ok = (Button)Find(form, "okButton");
                    string text = Find(form, "statusMessage").Text;
                    // Waits while OK is disabled, the status is empty or a download is in
                    // progress. Only a settled dialog is logged and closed.
                    if (!ok.Enabled || text.Length == 0 || text.StartsWith("Downloading"))
                        break;
                    handled.Add(form);
                    Note((form.Name == "UpdateCheckDialog" ? "check dialog " : "download dialog ") + text
                        + (form.Name == "UpdateCheckDialog" ? "" : " | " + Find(form, "progressMessage").Text));
                    ok.PerformClick();
                    break;
                case "RegistrationDialog":
                    // A message box from the last submit is still open. Wait until it is counted
                    // and closed.
                    if (submits != boxes)
                        break;
                    // Both serials have been tried, so the dialog is cancelled.
                    if (submits == 2) {
                        handled.Add(form);
                        ((Button)Find(form, "cancel")).PerformClick();
                        break;
                    }
                    // First try XXX, which fails validation. Second try TST, which gives "TST
                    // 1111-222222333" and passes.
                    Find(form, "serialNumberA").Text = submits == 0 ? "XXX" : "TST";
                    Find(form, "serialNumberB").Text = "1111";
                    Find(form, "serialNumberC").Text = "222222";
                    Find(form, "serialNumberD").Text = "333";
                    Find(form, "firstName").Text = "Ann";
                    Find(form, "lastName").Text = "Lee";
                    Find(form, "email").Text = "ann@example.com";
                    submits++;
                    ((Button)Find(form, "register")).PerformClick();
                    break;
                // Message boxes are recognised by the form type name MessageBoxForm. They are
                // logged by title and closed.
                default:
                    if (form.GetType().Name != "MessageBoxForm")
                        break;
                    handled.Add(form);
                    boxes++;
                    Note("box " + form.Text);
                    form.Close();
                    break;
                }
            }
        }
    }
}
