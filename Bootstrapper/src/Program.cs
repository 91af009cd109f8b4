/*
 * Waits until no process is running the program whose path is the first argument, then applies
 * patch1.msp, patch2.msp and so on from the current directory through msiexec, one at a time. It
 * stops at the first number with no file, then restarts that program from its own folder. Process
 * lookup also matches programs hosted by Mono, by reading their /proc command lines.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace Bootstrapper
{
    class Program
    {
        [STAThread]
        static void Main (string [] args)
        {
            // With no program path there is nothing to wait for or restart, so nothing is patched.
            if (args.Length < 1) {
                return;
            }

            string updater = args [0];
            string updaterName = Path.GetFileNameWithoutExtension(updater);

            Process[] processes = GetProcessesByName (updaterName);
            // The lookup is repeated after each exit, so the loop ends only once no matching
            // process remains.
            while (processes.Length > 0) {
                processes [0].WaitForExit ();
                processes = GetProcessesByName (updaterName);
            }

            int i = 1;
            // The post-increment gives patch1.msp first and leaves i at 2 for the next name.
            string name = "patch" + i++ + ".msp";

            while (File.Exists (name)) {
                Process msiexec = new Process ();
                msiexec.StartInfo.FileName = "msiexec.exe";
                msiexec.StartInfo.WorkingDirectory = Process.GetCurrentProcess ().StartInfo.WorkingDirectory;
                // Each patch writes its own log, e.g. patch1.log for patch1.msp.
                msiexec.StartInfo.Arguments = "/qb /p " + name + " REINSTALL=ALL REINSTALLMODE=omus REBOOT=Supress /L* " + Path.GetFileNameWithoutExtension (name) + ".log";
                msiexec.Start ();
                // Waiting here applies patches strictly in numeric order.
                msiexec.WaitForExit ();

                name = "patch" + i++ + ".msp";
            }

            // The program clears the download folder when it starts, so it is restarted in its own folder.
            Directory.SetCurrentDirectory (Path.GetDirectoryName (updater));
            Process.Start (updater);
        }

        // Under Mono a program runs as the runtime's process ("mono"), so it is also looked for by
        // the first .exe on each such process's command line.
        static Process[] GetProcessesByName (string name)
        {
            ArrayList found = new ArrayList (Process.GetProcessesByName (name));
            foreach (Process process in Process.GetProcesses ()) {
                // Processes that exit meanwhile or whose /proc entry can't be read are skipped by
                // the catches below.
                try {
                    if (!process.ProcessName.StartsWith ("mono"))
                        continue;
                    // The arguments in /proc/<id>/cmdline are separated by NUL characters.
                    foreach (string arg in File.ReadAllText ("/proc/" + process.Id + "/cmdline").Split ('\0')) {
                        if (arg.EndsWith (".exe")) {
                            if (Path.GetFileNameWithoutExtension (arg) == name)
                                found.Add (process);
                            break;
                        }
                    }
                } catch (InvalidOperationException) {
                } catch (IOException) {
                }
            }
            return (Process[]) found.ToArray (typeof (Process));
        }
    }
}
