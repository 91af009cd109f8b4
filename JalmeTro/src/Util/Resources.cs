/*
 * Opens resources embedded in an assembly by prefixing the given name with the assembly's simple
 * name, either as a raw stream or wrapped in a text reader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace JalmeTro.Util
{
    public sealed class Resources
    {
        private Resources() { }

        public static Stream OpenBinary(Assembly assembly, string name)
        {
            // For example, an assembly named Foo and the name data.txt look up Foo.data.txt. If no
            // resource has that name, a general Exception is thrown instead of null being
            // returned.
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + name);
            if (stream == null)
            {
                throw new Exception(
                    string.Format(
                        CultureInfo.InvariantCulture, 
                        "The assembly {0} does not contain a resource named “{1}”.",
                        assembly.GetName().Name, 
                        name));
            }
            return stream;
        }

        public static Stream OpenBinary(string name)
        {
            // GetCallingAssembly resolves to the assembly that called this overload.
            return OpenBinary(Assembly.GetCallingAssembly(), name);
        }

        public static TextReader OpenText(Assembly assembly, string name)
        {
            // The reader wraps the stream, so disposing the reader also closes the stream.
            return new StreamReader(OpenBinary(assembly, name));
        }

        public static TextReader OpenText(string name)
        {
            return OpenText(Assembly.GetCallingAssembly(), name);
        }
    }
}
