/*
 * Runs the .NET ngen.exe tool to compile or delete native images for the entry assembly and for
 * each assembly reachable from it through references of assemblies that are not in the global
 * assembly cache. GetDependentAssemblies walks that reference graph. GetAssemblyFileNames turns
 * each file code base into a local path. RunNGen quotes those paths onto one command line after
 * the ngen verb and starts the process, either waiting for it or leaving it running at idle
 * priority.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using JalmeTro.Collections;
using JalmeTro.Testing;

namespace JalmeTro.AppServices
{
	public sealed class NativeImage
	{
		private NativeImage() {
		}

		public static void Generate() {
			Generate(true);
		}

		public static void Generate(bool asynchronous) {
			try {
				RunNGen("", asynchronous);
			}
			catch (Exception e) {
				throw new Exception("Couldn't generate native image.", e);
			}
		}

		public static void Delete() {
			try {
				RunNGen("/delete", false);
			}
			catch (Exception e) {
				throw new Exception("Couldn't remove native images.", e);
			}
		}

		/// <summary>
		/// Returns silently when ngen.exe is absent from the runtime directory. The arguments are
		/// the verb followed by each quoted path, e.g. /delete "C:\app\App.exe" "C:\app\Lib.dll".
		/// With the empty verb that Generate passes, no leading space is added.
		/// </summary>
		private static void RunNGen(string command, bool async) {
			string ngen = NGenPath;

			if (!File.Exists(ngen))
				return;

			StringBuilder sb = new StringBuilder(command);

			foreach (string asmFile in GetAssemblyFileNames(GetDependentAssemblies())) {
				if (sb.Length != 0)
					sb.Append(' ');
				sb.Append('"');
				sb.Append(asmFile);
				sb.Append('"');
			}

			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;
			startInfo.ErrorDialog = false;
			startInfo.FileName = ngen;
			startInfo.Arguments = sb.ToString();

			using (Process process = Process.Start(startInfo)) {
				// Asynchronous runs are not awaited and are lowered to idle priority; synchronous
				// runs block until ngen exits.
				if (async)
					process.PriorityClass = ProcessPriorityClass.Idle;
				else
					process.WaitForExit();
			}
		}

		private static string NGenPath {
			get {
				return Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "ngen.exe");
			}
		}

		private static string[] GetAssemblyFileNames(AssemblyName[] assemblies) {
			ArrayList a = new ArrayList(assemblies.Length);

			foreach (AssemblyName n in assemblies) {
				Assembly asm = Assembly.Load(n);

				if (asm.CodeBase.StartsWith("file:///")) {
					a.Add(asm.CodeBase.Substring("file:///".Length).Replace('/', Path.DirectorySeparatorChar));
				}
				else if (asm.CodeBase.StartsWith("file://")) {
					a.Add(asm.CodeBase.Substring("file://".Length).Replace('/', Path.DirectorySeparatorChar));
				}
			}

			string[] items = new string[a.Count];

			a.CopyTo(items, 0);
			return items;
		}

		/// <summary>
		/// Breadth-first walk from the entry assembly, with duplicates removed by full name.
		/// Assemblies loaded from the global assembly cache are excluded and their references are
		/// not followed. The result is sorted by full name.
		/// </summary>
		private static AssemblyName[] GetDependentAssemblies() {
			HashSet seen = new HashSet();
			Queue queue = new Queue();

			queue.Enqueue(Assembly.GetEntryAssembly().GetName());

			ArrayList a = new ArrayList();

			while (queue.Count != 0) {
				AssemblyName n = (AssemblyName)queue.Dequeue();

				if (seen.Contains(n.FullName))
					continue;
				seen.Add(n.FullName);

				Assembly asm = Assembly.Load(n);

				if (RuntimeEnvironment.FromGlobalAccessCache(asm))
					continue;

				a.Add(n);

				foreach (AssemblyName r in asm.GetReferencedAssemblies())
					queue.Enqueue(r);
			}

			AssemblyName[] assemblies = new AssemblyName[a.Count];

			a.CopyTo(assemblies, 0);

			string[] keys = new string[assemblies.Length];

			for (int i = 0; i < assemblies.Length; ++i)
				keys[i] = assemblies[i].FullName;

			Array.Sort(keys, assemblies);
			return assemblies;
		}

		[TestCase(2)]
		private static void TestNativeImage() {
			Generate(false);
			Test.OK(true, "Generate should finish without exceptions");

			Delete();
			Test.OK(true, "Delete should finish without exceptions");
		}
	}
}
