using System;
using System.Diagnostics;
using System.IO;

namespace Bootstrapper
{
    class Whatever
    {
        [STAThread]
        static void Main (string [] args)
        {
            if (args.Length < 1) {
                return;
            }

            string updater = args [0];
            string updaterName = Path.GetFileNameWithoutExtension(updater);

            Process[] processes = Process.GetProcessesByName (updaterName);
            // Query again after each exit, because several instances may run or a new one may
            // start; patching begins only once no process with this name remains.
            while (processes.Length > 0) {
                processes [0].WaitForExit ();
                processes = Process.GetProcessesByName (updaterName);
            }

            int i = 1;
            // Postfix increment yields "patch1.msp" and leaves i at 2.
            string name = "patch" + i++ + ".msp";

            // Patches apply in numbered order and stop at the first missing number, so with patch1
            // and patch3 only patch1 applies.
            while (File.Exists (name)) {
                Process msiexec = new Process ();
                msiexec.StartInfo.FileName = "msiexec.exe";
                msiexec.StartInfo.WorkingDirectory = Process.GetCurrentProcess ().StartInfo.WorkingDirectory;
                msiexec.StartInfo.Arguments = "/qb /p " + name + " REINSTALL=ALL REINSTALLMODE=omus REBOOT=Supress /L* " + Path.GetFileNameWithoutExtension (name) + ".log";
                msiexec.Start ();
                // Each patch finishes before the next starts, keeping the order.
                msiexec.WaitForExit ();

                name = "patch" + i++ + ".msp";
            }

            Process.Start (updater);
        }
    }
}
