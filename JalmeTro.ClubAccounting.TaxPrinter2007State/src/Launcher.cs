/*
 * Main sets up an error log file and runs Start under the error service. Start holds a
 * single-instance lock and offers downloaded updates, stopping if any were downloaded. It then
 * loads club data, asks for a club when there is more than one, and asks for a state with
 * ChooseState. The state code picks one state form, which must pass PreLaunch before
 * Application.Run shows it.
 */
using System;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
    public class Launcher
    {
        /// <summary>
        /// Windows Forms dialogs need the UI thread to be in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The log goes to the roaming application data folder, under JalmeTro\2007 State Tax
            // Printer\Errors.html.
            using (JalmeTro.AppServices.ErrorService errSvc = new JalmeTro.AppServices.ErrorService())
            {
                // Setup the error log file.
                errSvc.ReportFile = System.IO.Path.Combine(
                    System.IO.Path.Combine(
                        System.IO.Path.Combine(
                            System.Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData), "JalmeTro"),
                        "2007 State Tax Printer"), "Errors.html");
                // All of the program's work happens inside Manage, and the using disposes the
                // service after Start returns.
                errSvc.Manage(new MethodInvoker(Start));
            }
        }

        /// <summary>
        /// Returns true only when the check ended with updates downloaded. Start then returns
        /// without opening any club data.
        /// </summary>
        private static bool DownloadUpdates()
        {
            TP2007StateUpdate update = new TP2007StateUpdate();
            update.DownloadFolder = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData), JalmeTro.Util.AppInfo.Title), "patches");
            // The patches folder is emptied before every check.
            update.ClearDownloadFolder();
            using (JalmeTro.AppServices.UpdateCheckDialog dialog =
                new JalmeTro.AppServices.UpdateCheckDialog(update, true, true))
            {
                dialog.ShowDialog();
            }
            // The download dialog appears only in the Downloaded case. Any other result falls
            // through to a false return.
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
            // Because the name is fixed, every launch of this program uses the same mutex.
            instance.MutexName = "JalmeTro.ClubAccounting.TaxPrinter2007State";
            instance.Lock();

            if (DownloadUpdates())
                return;
            // The using disposes cm when Start ends. The chosen state form also receives cm
            // through PreLaunch.
            using (ClubManager cm = new ClubManager())
            {
                // The same key that ChooseState uses for its saved state.
                cm.RegistryKey = Config.RegistryKey;
                cm.UseSnapshotDatabase = true;
                // With no clubs the program shows a message and ends.
                if (cm.Clubs.Count == 0)
                {
                    MessageBox.Show(
                        "No club accounting data have been found in your system.  \n\rMake sure you have Club Accounting 3.1 installed and there " +
                        "\n\ris at least one club created in it.", "Unable to read data.");
                    return;
                }
                // With exactly one club, no selection dialog is shown.
                if (cm.Clubs.Count > 1)
                {
                    using (SelectClubDialog dialog = new SelectClubDialog(cm))
                    {
                        if (dialog.ShowDialog() == DialogResult.Cancel)
                            return;
                    }
                }
                string StateSel = "";
                using (ChooseState statedialog = new ChooseState())
                {
                    // Any result other than OK ends the program.
                    if (statedialog.ShowDialog() != DialogResult.OK)
                        return;
                    StateSel = statedialog.result;
                }

                // The cases must match the Tag codes that ChooseState assigns, so adding a state
                // means changing both places.
                switch (StateSel)
                {
                    // When PreLaunch returns false, the form is never shown. Otherwise
                    // Application.Run blocks until the form closes.
                    case "AZ":
                        using (StateAZ formAZ = new StateAZ())
                            if (formAZ.PreLaunch(cm)) Application.Run(formAZ);
                        break;
                    case "IA":
                        using (StateIA formIA = new StateIA())
                            if (formIA.PreLaunch(cm)) Application.Run(formIA);
                        break;
                    case "MA":
                        using (StateMA formMA = new StateMA())
                            if (formMA.PreLaunch(cm)) Application.Run(formMA);
                        break;
                    case "NJ":
                        using (StateNJ formNJ = new StateNJ())
                            if (formNJ.PreLaunch(cm)) Application.Run(formNJ);
                        break;
                    case "NY":
                        using (StateNY formNY = new StateNY())
                            if (formNY.PreLaunch(cm)) Application.Run(formNY);
                        break;
                    case "WI":
                        using (StateWI formWI = new StateWI())
                            if (formWI.PreLaunch(cm)) Application.Run(formWI);
                        break;
                    default:
                        // Also reached when result is empty, which shows "()" in the message.
                        MessageBox.Show("Tax Printer for the selected state (" + StateSel + ") is not yet implemented.");
                        break;
                }
            }
        }
    }
}
