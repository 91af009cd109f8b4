/*
 * Entry point of the state tax printer. Under an error service that logs to an HTML file, Start
 * takes a single-instance lock and offers to download updates. If nothing was downloaded, it loads
 * the club data, lets the user pick a club when there are several, asks for a state, and runs that
 * state's form. The steps run strictly in that order. Downloading updates ends the run before any
 * club data are read, and cancelling either selection dialog ends it quietly.
 */
using System;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
    public class Launcher
    {
        /// <summary>
        /// Windows Forms dialogs and message loops require the main thread to be a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Disposing the service at the end of the using block closes error handling after
            // Start returns.
            using (JalmeTro.AppServices.ErrorService errSvc = new JalmeTro.AppServices.ErrorService())
            {
                // Setup the error log file.
                errSvc.ReportFile = System.IO.Path.Combine(
                    System.IO.Path.Combine(
                        System.IO.Path.Combine(
                            System.Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData), "JalmeTro"),
                        "2008 State Tax Printer"), "Errors.html");

                // Start runs inside Manage, so errors it does not catch are handled by the error
                // service.
                errSvc.Manage(new MethodInvoker(Start));
            }
        }

        /// <summary>
        /// Returns true only when updates were downloaded. Start then exits so that they can be
        /// installed.
        /// </summary>
        private static bool DownloadUpdates()
        {
            TP2008StateUpdate update = new TP2008StateUpdate();
            // The patches folder lives under the local application-data folder, in a subfolder
            // named after the application title.
            update.DownloadFolder = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData), JalmeTro.Util.AppInfo.Title), "patches");
            // Emptying the folder first leaves only this check's downloads in it.
            update.ClearDownloadFolder();
            using (JalmeTro.AppServices.UpdateCheckDialog dialog =
                new JalmeTro.AppServices.UpdateCheckDialog(update, true, true))
            {
                dialog.ShowDialog();
                // After ShowDialog returns, this waits in 500 ms steps for as long as the dialog
                // still reports DialogResult.None.
                while (dialog != null && dialog.DialogResult == DialogResult.None)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
            // The install prompt appears only when the check actually downloaded something.
            if (update.Result == JalmeTro.AppServices.UpdateResult.Downloaded)
            {
                string extraMessage = "Updates were downloaded successfully and are ready to be installed.";
                using (JalmeTro.AppServices.UpdateDownloadDialog dlg =
                    new JalmeTro.AppServices.UpdateDownloadDialog(update, true, extraMessage))
                {
                    dlg.ShowDialog();
                }
            }
            return update.Result == JalmeTro.AppServices.UpdateResult.Downloaded;

        }

        private static void Start()
        {
            JalmeTro.AppServices.SingleInstance instance = new JalmeTro.AppServices.SingleInstance();
            instance.MutexName = "JalmeTro.ClubAccounting.TaxPrinter2008State";
            // The lock is taken before updates or data are touched, under a mutex name fixed for
            // this program.
            instance.Lock();

            // A successful download ends the run here, before any club data are opened.
            if (DownloadUpdates())
                return;
            using (JalmeTro.ClubAccounting.Desktop.ClubManager cm = new JalmeTro.ClubAccounting.Desktop.ClubManager())
            {
                // The registry key must be set before Clubs is read, because it selects this
                // build's settings.
                cm.RegistryKey = Config.RegistryKey;
                cm.UseSnapshotDatabase = true;
                // With no clubs there is nothing to print, so the user gets a message and the
                // program ends.
                if (cm.Clubs.Count == 0)
                {
                    MessageBox.Show(
                        "No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3.1 installed and there " +
                        "\n\ris at least one club created in it.", "Unable to read data.");
                }
                else
                {
                    // The club picker appears only for two or more clubs. With exactly one club it
                    // is skipped.
                    if (cm.Clubs.Count > 1)
                    {
                        using (SelectClubDialog dialog = new SelectClubDialog(cm))
                        {
                            // Only Cancel stops the run here. Any other result carries on to the
                            // state choice.
                            if (dialog.ShowDialog() == DialogResult.Cancel)
                            {
                                return;
                            }
                        }
                    }
                    string StateSel = "";
                    using (ChooseState statedialog = new ChooseState())
                    {
                        // Any result other than OK, not just Cancel, ends the run.
                        if (statedialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                        StateSel = statedialog.result;
                    }

                    // Every case follows the same pattern: create the state's form, let PreLaunch
                    // prepare it from the club manager, and run it only if PreLaunch returns true.
                    // The form is disposed when its using block ends, and the club manager only
                    // after the switch finishes.
                    switch (StateSel)
                    {
                        case "AZ":
                            using (StateAZ formAZ = new StateAZ())
                            {
                                if (formAZ.PreLaunch(cm))
                                {
                                    // Application.Run shows the form and blocks until it closes.
                                    // Control then returns to dispose it and leave Start.
                                    Application.Run(formAZ);
                                }
                            }
                            break;
                        case "CA":
                            using (StateCA formCA = new StateCA())
                            {
                                if (formCA.PreLaunch(cm))
                                {
                                    Application.Run(formCA);
                                }
                            }
                            break;
                        case "CO":
                            using (StateCO formCo = new StateCO())
                            {
                                if (formCo.PreLaunch(cm))
                                {
                                    Application.Run(formCo);
                                }
                            }
                            break;
                        case "GA":
                            using (StateGA formGA = new StateGA())
                            {
                                if (formGA.PreLaunch(cm))
                                {
                                    Application.Run(formGA);
                                }
                            }
                            break;
                        case "IA":
                            using (StateIA formIA = new StateIA())
                            {
                                if (formIA.PreLaunch(cm))
                                {
                                    Application.Run(formIA);
                                }
                            }
                            break;
                        case "IN":
                            using (StateIN formIN = new StateIN())
                            {
                                if (formIN.PreLaunch(cm))
                                {
                                    Application.Run(formIN);
                                }
                            }
                            break;
                        case "MD":
                            using (StateMD formMD = new StateMD())
                            {
                                if (formMD.PreLaunch(cm))
                                {
                                    Application.Run(formMD);
                                }
                            }
                            break;
                        case "MN":
                            using (StateMN formMN = new StateMN())
                            {
                                if (formMN.PreLaunch(cm))
                                {
                                    Application.Run(formMN);
                                }
                            }
                            break;
                        case "MO":
                            using (StateMO formMO = new StateMO())
                            {
                                if (formMO.PreLaunch(cm))
                                {
                                    Application.Run(formMO);
                                }
                            }
                            break;
                        case "NY":
                            using (StateNY formNY = new StateNY())
                            {
                                if (formNY.PreLaunch(cm))
                                {
                                    Application.Run(formNY);
                                }
                            }
                            break;
                        case "MA":
                            using (StateMA formMA = new StateMA())
                            {
                                if (formMA.PreLaunch(cm))
                                {
                                    Application.Run(formMA);
                                }
                            }
                            break;
                        case "NJ":
                            using (StateNJ formNJ = new StateNJ())
                            {
                                if (formNJ.PreLaunch(cm))
                                {
                                    Application.Run(formNJ);
                                }
                            }
                            break;
                        case "PA":
                            // The PA and WI cases reuse the name forma. This is legal because each
                            // using block has its own scope.
                            using (StatePA forma = new StatePA())
                            {
                                if (forma.PreLaunch(cm))
                                {
                                    Application.Run(forma);
                                }
                            }
                            break;
                        case "WI":
                            using (StateWI forma = new StateWI())
                            {
                                if (forma.PreLaunch(cm))
                                {
                                    Application.Run(forma);
                                }
                            }
                            break;
                        // Any state code without a case of its own lands here and only shows a
                        // message.
                        default:
                            MessageBox.Show("Tax Printer for the selected state (" + StateSel + ") is not yet implemented.");
                            break;

                    }
                }
            }
        }
    }
}
