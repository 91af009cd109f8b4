using System;
using System.Collections;
using System.Text;

namespace JalmeTro.Testing {
    /// <summary>
    /// Options a test case may carry. The runner accepts them and runs the case as any other.
    /// </summary>
    public enum TestCaseFlags {
        None = 0,
        TestEncoding = 1
    }

    /// <summary>
    /// When a test case runs. The runner accepts it and runs the case as any other.
    /// </summary>
    public enum TestAction {
        Default = 0,
        RunAlways = 1
    }

    /// <summary>
    /// Marks a method as a test case. The number given is the count of checks the case plans to make;
    /// a case that makes another number of checks fails.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class TestCaseAttribute : Attribute {
        public const int Unplanned = -1;
        private int planned = Unplanned;
        private TestCaseFlags flags;
        private TestAction action;

        public TestCaseAttribute() { }
        public TestCaseAttribute(int planned) { this.planned = planned; }
        public TestCaseAttribute(TestCaseFlags flags) { this.flags = flags; }
        public TestCaseAttribute(TestAction action) { this.action = action; }

        public int Planned { get { return planned; } }
        public TestCaseFlags Flags { get { return flags; } }
        public TestAction Action { get { return action; } }
    }

    /// <summary>
    /// The checks of the test case that runs on this thread. Static calls go to <see cref="Current"/>;
    /// a subtest becomes current until it ends, and counts as one check of its parent.
    /// </summary>
    public class Test {
        [ThreadStatic]
        private static Test current;

        private readonly Test parent;
        private readonly int planned;
        private int count;
        private int failed;
        private string nextName;
        private readonly StringBuilder log = new StringBuilder();

        private Test(Test parent, int planned) {
            this.parent = parent;
            this.planned = planned;
        }

        public static Test Current { get { return current; } }

        /// <summary>Begins the checks of a new test case on this thread.</summary>
        public static Test Begin(int planned) {
            current = new Test(null, planned);
            return current;
        }

        public int Count { get { return count; } }
        public int Failed { get { return failed; } }
        public int Planned { get { return planned; } }
        public string Output { get { return log.ToString(); } }

        /// <summary>True when every check passed and, if a plan was given, as many were made.</summary>
        public bool Passed {
            get { return failed == 0 && (planned < 0 || planned == count); }
        }

        public static void OK(bool ok) { Check(ok, null); }
        public static void OK(bool ok, string name) { Check(ok, name); }

        public static void Eq<T>(T expected, T actual) {
            bool ok = Object.Equals(expected, actual);
            Check(ok, ok ? null : "expected <" + Show(expected) + "> but got <" + Show(actual) + ">");
        }

        public static void Name(string name) { Here().nextName = name; }

        public static void Log(string text) { Here().Write("# " + text); }

        public static void Except(Exception e) {
            Test t = Here();
            t.failed++;
            t.Write("exception: " + e);
        }

        public Test StartSubtest(int planned) {
            Test sub = new Test(this, planned);
            current = sub;
            return sub;
        }

        public void End(string name) {
            current = parent;
            if (parent == null)
                return;
            parent.log.Append(log.ToString());
            parent.nextName = null;
            Check(Passed, name + (planned >= 0 && planned != count ? " (planned " + planned + " checks, made " + count + ")" : ""));
        }

        private static Test Here() {
            if (current == null)
                current = new Test(null, -1);
            return current;
        }

        private static void Check(bool ok, string detail) {
            Test t = Here();
            t.count++;
            string name = t.nextName;
            t.nextName = null;
            if (ok)
                return;
            t.failed++;
            t.Write("not ok " + t.count + (name != null ? " - " + name : "") + (detail != null ? ": " + detail : ""));
        }

        private void Write(string line) {
            log.Append(line).Append(Environment.NewLine);
        }

        private static string Show(object o) {
            if (o == null)
                return "null";
            if (o is string)
                return "\"" + o + "\"";
            if (o is ICollection) {
                StringBuilder sb = new StringBuilder("[");
                foreach (object item in (ICollection)o)
                    sb.Append(sb.Length > 1 ? ", " : "").Append(Show(item));
                return sb.Append("]").ToString();
            }
            return o.ToString();
        }
    }
}
