using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalmeTro.Testing;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// Runs the [TestCase] methods of the parts through the JalmeTro.Testing runner, one xunit case
    /// each. A case that needs what cannot be had here is listed in Skipped, with its reason, and
    /// stands as a skipped xunit case ([Fact(Skip = reason)]) in its part's *Cases class.
    /// </summary>
    public static class PartCases {
        public static readonly Dictionary<string, string> Skipped = new Dictionary<string, string>();

        private static readonly Dictionary<string, TestCaseInfo> all = new Dictionary<string, TestCaseInfo>();

        public static IEnumerable<object[]> Of(Assembly assembly) {
            List<object[]> rows = new List<object[]>();
            foreach (TestCaseInfo info in TestRunner.Find(assembly)) {
                lock (all)
                    all[info.Name] = info;
                if (!Skipped.ContainsKey(info.Name))
                    rows.Add(new object[] { info.Name });
            }
            return rows;
        }

        public static void Run(string name) {
            TestCaseInfo info;
            lock (all)
                info = all[name];
            Test result = TestRunner.Run(info);
            string plan = result.Planned >= 0 && result.Planned != result.Count
                ? "planned " + result.Planned + " checks, made " + result.Count + Environment.NewLine : "";
            Assert.True(result.Passed, plan + result.Output);
        }
    }
}
