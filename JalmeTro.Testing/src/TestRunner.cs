using System;
using System.Collections.Generic;
using System.Reflection;

namespace JalmeTro.Testing {
    /// <summary>
    /// One [TestCase] method as it runs on one concrete class.
    /// </summary>
    public class TestCaseInfo {
        public Type Type;
        public MethodInfo Method;
        public TestCaseAttribute Attribute;

        /// <summary>The class, then the class that declares the method where that is another.</summary>
        public string Name {
            get {
                string name = Type.FullName + "." + Method.Name;
                return Method.DeclaringType == Type ? name : name + " (from " + Method.DeclaringType.Name + ")";
            }
        }

        public override string ToString() { return Name; }
    }

    /// <summary>
    /// Finds and runs the test cases of an assembly: methods of any accessibility marked [TestCase],
    /// static or instance, in nested and private types. Instance cases get a fresh object of their
    /// class, made through its parameterless constructor of any accessibility; a case declared on an
    /// abstract class runs on each concrete subclass that has such a constructor, and an override that
    /// carries its own [TestCase] replaces the base one.
    /// </summary>
    public static class TestRunner {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance |
                                         BindingFlags.Static | BindingFlags.DeclaredOnly;

        public static List<TestCaseInfo> Find(Assembly assembly) {
            List<TestCaseInfo> cases = new List<TestCaseInfo>();
            Type[] types;
            try {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e) {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type type in types) {
                if (type.ContainsGenericParameters)
                    continue;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                    // A concrete class runs the cases it declares and those of its abstract bases.
                    if (t != type && !t.IsAbstract)
                        break;
                    foreach (MethodInfo m in t.GetMethods(All)) {
                        TestCaseAttribute a = (TestCaseAttribute)System.Attribute.GetCustomAttribute(m, typeof(TestCaseAttribute), false);
                        if (a == null)
                            continue;
                        if (m.IsStatic ? t != type : (type.IsAbstract || Overridden(type, m) || MakeConstructor(type) == null))
                            continue;
                        cases.Add(new TestCaseInfo { Type = type, Method = m, Attribute = a });
                    }
                }
            }
            return cases;
        }

        /// <summary>Runs one case and returns its checks; an exception out of the case is a failure.</summary>
        public static Test Run(TestCaseInfo info) {
            Test test = Test.Begin(info.Attribute.Planned);
            try {
                object target = null;
                if (!info.Method.IsStatic)
                    target = MakeConstructor(info.Type).Invoke(null);
                info.Method.Invoke(target, null);
            }
            catch (TargetInvocationException e) {
                Test.Except(e.InnerException);
            }
            catch (Exception e) {
                Test.Except(e);
            }
            while (Test.Current != null && Test.Current != test)
                Test.Current.End("unended subtest");
            return test;
        }

        private static ConstructorInfo MakeConstructor(Type type) {
            return type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
        }

        // True when a class between type and m's declaring class overrides m with its own test case.
        private static bool Overridden(Type type, MethodInfo m) {
            if (!m.IsVirtual)
                return false;
            MethodInfo root = m.GetBaseDefinition();
            for (Type t = type; t != null && t != m.DeclaringType; t = t.BaseType) {
                foreach (MethodInfo o in t.GetMethods(All)) {
                    if (o.GetBaseDefinition() == root && System.Attribute.IsDefined(o, typeof(TestCaseAttribute), false))
                        return true;
                }
            }
            return false;
        }
    }
}
