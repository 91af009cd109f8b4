using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// A test's driver as a program of its own, for the jobs that need an entry assembly (AppInfo
    /// reads its title) or their own home, settings and windows: a small exe, compiled here, whose
    /// Main calls the driver in this assembly.
    /// </summary>
    internal static class DriverProgram {
        /// <summary>
        /// Compiles <paramref name="exe"/>, whose Main makes <paramref name="call"/> (such as
        /// "JalmeTro.Tests.X.Main(args)"), with <paramref name="attributes"/> (a title) before it.
        /// </summary>
        public static string Compile(string exe, string call, string attributes = "") {
            CompilerParameters parameters = new CompilerParameters(new[] { Path.Combine(AppServicesTests.Bin, "JalmeTro.Tests.dll") }, exe);
            parameters.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                attributes + "static class Launcher { [System.STAThread] static void Main(string[] args) { " + call + "; } }\n");
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Output.Cast<string>()));
            return exe;
        }

        /// <summary>
        /// Runs <paramref name="exe"/> in <paramref name="folder"/> as a user of its own (home and
        /// settings folder there), with a fake desktop PDF opener (xdg-open) first on its PATH that
        /// notes "open FILE" in driver.log, and the HTTP proxy when one is given; returns driver.log.
        /// </summary>
        public static string[] Run(string exe, string folder, string args, string proxy = null) {
            Directory.CreateDirectory(Path.Combine(folder, "opener"));
            string opener = Path.Combine(folder, "opener", "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"open $*\" >> driver.log\n");
            Process.Start("chmod", "+x \"" + opener + "\"").WaitForExit();

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.WorkingDirectory = folder;
            info.EnvironmentVariables["MONO_PATH"] = AppServicesTests.Bin;
            info.EnvironmentVariables["HOME"] = folder;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(folder, "config");
            info.EnvironmentVariables["PATH"] = Path.GetDirectoryName(opener) + Path.PathSeparator + System.Environment.GetEnvironmentVariable("PATH");
            if (proxy != null)
                info.EnvironmentVariables["http_proxy"] = proxy;
            using (Process process = Process.Start(info)) {
                string errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(180000), "the printer did not end");
                Assert.True(process.ExitCode == 0, errors);
            }
            return File.ReadAllLines(Path.Combine(folder, "driver.log"));
        }

        /// <summary>The text of a PDF as pdftotext gives it, its pages split by form feeds.</summary>
        public static string PdfText(string pdf) {
            ProcessStartInfo text = new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -");
            text.UseShellExecute = false;
            text.RedirectStandardOutput = true;
            using (Process process = Process.Start(text)) {
                string result = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return result;
            }
        }
    }
}
