/*
 * Starts the state tax printer. Main sets an error report file under the roaming application-data
 * folder and hands Start to the error service. Start takes the single-instance lock, runs the
 * update check, and ends early when updates were downloaded. Otherwise it opens the club data
 * through a ClubManager, lets the user pick a club when there are several, and runs the PA form
 * only if its PreLaunch succeeds.
 */
using System;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2011State
{
    public class Launcher
    {
        [STAThread]
        static void Main()
        {
            // The error service stays alive until Start returns, which covers the whole
            // Application.Run message loop.
            using (JalmeTro.AppServices.ErrorService errSvc = new JalmeTro.AppServices.ErrorService())
            {
                // Setup the error log file.
                errSvc.ReportFile = System.IO.Path.Combine(
                    System.IO.Path.Combine(
                        System.IO.Path.Combine(
                            System.Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData), "JalmeTro"),
                        "2011 State Tax Printer"), "Errors.html");

                // ReportFile is assigned before Manage, so the log location is set before Start
                // begins.
                errSvc.Manage(new MethodInvoker(Start));
            }
        }

        /// <summary>
        /// Returns true only when the check dialog leaves update.Result at Success, and the
        /// download dialog is shown only in that case.
        /// </summary>
        private static bool DownloadUpdates()
        {
            TP2011StateUpdate update = new TP2011StateUpdate();
            update.DownloadFolder = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData), JalmeTro.Util.AppInfo.Title), "patches");
            // The patches folder is emptied before each check.
            update.ClearDownloadFolder();
            using (JalmeTro.AppServices.UpdateCheckDialog dialog =
                new JalmeTro.AppServices.UpdateCheckDialog(update, true, true))
            {
                dialog.ShowDialog();
            }
            if (update.Result == JalmeTro.AppServices.UpdateResult.Success)
            {
                string extraMessage = "Updates were downloaded successfully and are ready to be installed.";
                using (JalmeTro.AppServices.UpdateDownloadDialog dlg =
                    new JalmeTro.AppServices.UpdateDownloadDialog(update, true, extraMessage))
                {
                    dlg.ShowDialog();
                }
            }
            return update.Result == JalmeTro.AppServices.UpdateResult.Success;
        }

        private static void Start()
        {
            JalmeTro.AppServices.SingleInstance instance = new JalmeTro.AppServices.SingleInstance();
            instance.MutexName = "JalmeTro.ClubAccounting.TaxPrinter2011State";
            instance.Lock();

            // A true result ends Start here, so the form is never opened when updates are ready.
            if (DownloadUpdates())
                return;
            using (ClubManager cm = new ClubManager())
            {
                cm.RegistryKey = Config.RegistryKey;
                cm.UseSnapshotDatabase = true;
                if (cm.Clubs.Count == 0)
                {
                    MessageBox.Show(
                        "No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3.1 installed and there " +
                        "\n\ris at least one club created in it.", "Unable to read data.");
                }
                else
                {
                    // With exactly one club no selection dialog appears, and Cancel in the dialog
                    // ends Start.
                    if (cm.Clubs.Count > 1)
                    {
                        using (SelectClubDialog dialog = new SelectClubDialog(cm))
                        {
                            if (dialog.ShowDialog() == DialogResult.Cancel)
                            {
                                return;
                            }
                        }
                    }
                    // Pennsylvania is the one state form of this year.
                    using (StatePA forma = new StatePA())
                    {
                        // The form runs only when PreLaunch returns true, and the using block
                        // disposes it either way.
                        if (forma.PreLaunch(cm))
                        {
                            Application.Run(forma);
                        }
                    }
                }
            }
        }
    }
}
