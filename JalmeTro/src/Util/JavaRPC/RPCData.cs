/*
 * Converts objects to and from a line-based text wire format in which each value is a signature
 * character, a payload and a semicolon. Marshall walks the object graph with RecursiveFlatten,
 * writing into the TextWriter held by a FlattenState. That state also tracks the containers
 * currently being written, so cyclic structures are rejected. Unmarshall walks a char array with
 * RecursiveUnflatten, which advances a cursor shared through UnflattenState and reuses one
 * StringBuilder for scalar payloads. The escape table in EscapeString and the unescape switch in
 * RecursiveUnflatten must stay in step, and format errors found by the parser are reported as
 * RPCProtocolException.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace JalmeTro.Util.JavaRPC {
    #region RPCData

    /// <summary>
    /// Provides services for marshalling and unmarshalling objects used in RPC
    /// calls.
    /// </summary>
    internal class RPCData {
        /*
         * Well formed request structure:
         * Every value is written as a one-character type signature, followed by
         * its payload and a terminating semicolon.  Structured objects are
         * encoded by flattening any nested values and concatenating.
         * Strings are escaped: backslash as '\\', semicolon as '\s', carriage
         * return as '\r', newline as '\n' and NUL as '\0'.
         * DateTimes are transformed into UTC before being flattened.
         * Summary of flattened values:
         *   0;                 Null
         *   i(int);            Integer
         *   l(long);           Long
         *   f(float);          Float
         *   d(double);         Double
         *   b(1 or 0);         Boolean
         *   s(string);         String, which can be the empty string
         *   e(string);         Error
         *   t(date);           DateTime, as yyyy/MM/dd HH:mm:ss
         *   a;(values);        Array of Object, can be empty
         *   h;(key)(value);    Sequence of key, value pairs, can be empty
         * Marshalled form of a RPC request:
         *   (object)\n
         */

        private const char REQUEST_END = '\n';
        /// <summary>
        /// The delimiter ends every value and, where a value's signature would start, also ends an
        /// array or map; no signature character is ';', which keeps that unambiguous.
        /// </summary>
        private const char DELIMITER = ';';
        private const char STRING_SIGNATURE = 's';
        private const char BOOLEAN_SIGNATURE = 'b';
        private const char INT_SIGNATURE = 'i';
        private const char LONG_SIGNATURE = 'l';
        private const char FLOAT_SIGNATURE = 'f';
        private const char DOUBLE_SIGNATURE = 'd';
        private const char DATE_SIGNATURE = 't';
        private const char ARRAY_SIGNATURE = 'a';
        private const char MAP_SIGNATURE = 'h';
        private const char NULL_SIGNATURE = '0';
        private const char ERROR_SIGNATURE = 'e';
        /// <summary>
        /// A backslash starts a two-character escape whose second character is one of the escape
        /// letters below or a second backslash.
        /// </summary>
        private const char ESCAPE_CHAR = '\\';
        private const char NL_ESCAPE = 'n';
        private const char CR_ESCAPE = 'r';
        private const char DELIMITER_ESCAPE = 's';
        private const char ZERO_ESCAPE = '0';

        /// <summary>
        /// Marshalls an object in the Java-compatible serialization format.
        /// </summary>
        /// <param name="obj">the value to marshall</param>
        /// <returns>a string that represents the marshalled object</returns>
        public static string Marshall(object obj) {
            // This overload fixes the writer's culture to invariant, so numbers written through
            // TextWriter.Write use '.' as the decimal separator whatever the thread culture is.
            StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            Marshall(writer, obj);
            return writer.ToString();
        }

        /// <summary>
        /// Marshalls an object into a <see cref="TextWriter" />.
        /// </summary>
        /// <param name="writer">the <see cref="TextWriter" /> to receive the marshalled object</param>
        /// <param name="obj">the value to marshall</param>
        public static void Marshall(TextWriter writer, object obj) {
            // A fresh state per call starts with an empty seen set, and with a caller-supplied
            // writer numbers follow that writer's format provider. Example: a list holding 1 and
            // "a;b" is written as a;i1;sa\sb;; followed by the newline.
            FlattenState state = new FlattenState(writer);
            RecursiveFlatten(obj, state);
            state.writer.Write(REQUEST_END);
        }

        /// <summary>
        /// Converts a flattened command into an object.
        /// </summary>
        /// <param name="response">the command</param>
        /// <returns>an object</returns>
        /// <exception cref="RPCProtocolException">if the command was not properly formed</exception>
        public static object Unmarshall(string response) {
            // The request terminator must be the final character; UnflattenState then excludes it
            // from parsing through max.
            if (response[response.Length - 1] != REQUEST_END) {
                throw new RPCProtocolException("Command does not end with end-of-line.");
            }
            
            UnflattenState state = new UnflattenState(response.ToCharArray());
            object result = RecursiveUnflatten(state);

            // After one top-level value the cursor must sit exactly on the final newline. Example:
            // "i5;\n" has length 4, so max is 3, and parsing i5; leaves curr at 3; "i5;i6;\n"
            // leaves curr at 3 with max 6 and reports i6; as trailing data.
            if (state.curr != state.max) {
                throw new RPCProtocolException("Trailing data before end-of-line: ("
                                                   + state.curr + "/" + state.max + ") " 
                                                   + new String(state.data, state.curr, state.max - state.curr));
            }
            return result;
        }

        /// <summary>
        /// Writes one value as signature, payload and the closing delimiter written at the end of
        /// the method; for containers that delimiter follows the flattened children, so h; and a
        /// final ; bracket a map. The tests run in order, so an object implementing both
        /// IDictionary and IList is written as a map, and arrays such as int[] are written as lists
        /// through IList.
        /// </summary>
        private static void RecursiveFlatten(object obj, FlattenState st) {
            if (obj == null) {
                st.writer.Write(NULL_SIGNATURE);
            }
            else if (obj is IDictionary) {
                // SeenEntry compares by reference, so seen holds exactly the containers on the
                // path from the root to here; a container that contains itself, directly or
                // deeper, is found and rejected.
                SeenEntry current = new SeenEntry(obj);
                if (st.seen.Contains(current)) {
                    throw new RPCProtocolException("Cannot marshall recursive data structures.");
                }
                st.seen.Add(current, current);
                try {
                    IDictionary map = (IDictionary)obj;
                    st.writer.Write(MAP_SIGNATURE);
                    st.writer.Write(DELIMITER);
                    foreach (object entryObject in map) {
                        // Key and value are written back to back with no separator of their own;
                        // the reader pairs them up by reading two values per entry.
                        DictionaryEntry entry = (DictionaryEntry)entryObject;
                        RecursiveFlatten(entry.Key, st);
                        RecursiveFlatten(entry.Value, st);
                    }
                } finally {
                    // Removing the entry on the way out, also when a child throws, lets one
                    // container appear in several sibling positions, such as a list referenced
                    // twice from a parent list, without being taken for a cycle.
                    st.seen.Remove(current);
                }
            }
            else if (obj is IList) {
                SeenEntry current = new SeenEntry(obj);
                if (st.seen.Contains(current)) {
                    throw new RPCProtocolException("Cannot marshall recursive data structures.");
                }
                st.seen.Add(current, current);
                try {
                    IList list = (IList)obj;
                    st.writer.Write(ARRAY_SIGNATURE);
                    st.writer.Write(DELIMITER);
                    foreach (object value in list) {
                        RecursiveFlatten(value, st);
                    }
                } finally {
                    st.seen.Remove(current);
                }
            }
            else if (obj is string) {
                st.writer.Write(STRING_SIGNATURE);
                EscapeString((string)obj, st);
            }
            else if (obj is int) {
                st.writer.Write(INT_SIGNATURE);
                // TextWriter.Write formats the number with the writer's format provider.
                st.writer.Write((int)obj);
            }
            else if (obj is long) {
                st.writer.Write(LONG_SIGNATURE);
                st.writer.Write((long)obj);
            }
            else if (obj is double) {
                st.writer.Write(DOUBLE_SIGNATURE);
                st.writer.Write((double)obj);
            }
            else if (obj is float) {
                st.writer.Write(FLOAT_SIGNATURE);
                st.writer.Write((float)obj);
            }
            else if (obj is bool) {
                st.writer.Write(BOOLEAN_SIGNATURE);
                // Booleans travel as the single digit 1 or 0, the only two payloads the reader
                // accepts.
                st.writer.Write((bool)obj ? '1' : '0');
            }
            else if (obj is Exception) {
                st.writer.Write(ERROR_SIGNATURE);
                // An exception is sent as the text of its ToString result; the reader turns it
                // into an RPCRemoteException value, not the original type.
                EscapeString(obj.ToString(), st);
            }
            else if (obj is DateTime) {
                st.writer.Write(DATE_SIGNATURE);
                DateTime date = (DateTime)obj;
                // The date is converted to UTC and written to whole seconds, so sub-second
                // precision and the kind are not carried.
                EscapeString(date.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo), st);
            }
            else {
                // Every other type, including other integer widths, decimal and char, ends up
                // here.
                throw new RPCProtocolException("Instances of " + obj.GetType().FullName + " cannot be marshalled.");
            }
            // This closing delimiter is shared by all branches; for strings it is what ends the
            // payload, which is why a ';' inside the text must be escaped.
            st.writer.Write(DELIMITER);
        }

        /// <summary>
        /// Writes the payload character by character, replacing backslash, ';', CR, LF and NUL with
        /// two-character escapes so the payload cannot contain the delimiter or the request-ending
        /// newline. Example: a\b;c becomes a\\b\sc.
        /// </summary>
        private static void EscapeString(string str, FlattenState st) {
            for (int i = 0; i < str.Length; i++) {
                char c = str[i];
                switch (c) {
                    case ESCAPE_CHAR:
                        st.writer.Write(new char[2] { ESCAPE_CHAR, ESCAPE_CHAR });
                        break;
                    case DELIMITER:
                        st.writer.Write(new char[2] { ESCAPE_CHAR, DELIMITER_ESCAPE });
                        break;
                    case '\r':
                        st.writer.Write(new char[2] { ESCAPE_CHAR, CR_ESCAPE });
                        break;
                    case '\n':
                        st.writer.Write(new char[2] { ESCAPE_CHAR, NL_ESCAPE });
                        break;
                    case '\0':
                        st.writer.Write(new char[2] { ESCAPE_CHAR, ZERO_ESCAPE });
                        break;
                    default:    
                        st.writer.Write(c);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Reads one value starting at st.curr and leaves st.curr just past its closing delimiter,
        /// so values can be read back to back; array and map parsing recurse through this same
        /// cursor.
        /// </summary>
        private static object RecursiveUnflatten(UnflattenState st) {
            try {
                // The postfix increment consumes the signature before any payload is examined.
                char elementType = st.data[st.curr++];
                switch (elementType) {
                    case NULL_SIGNATURE:
                    case ARRAY_SIGNATURE:
                    case MAP_SIGNATURE:
                        // These three kinds carry no payload, so the signature must be followed
                        // directly by ';'; for null that delimiter is the whole value, while for
                        // arrays and maps it only opens the element sequence.
                        if (st.data[st.curr++] != DELIMITER) {
                            throw new RPCProtocolException("Array, map, or null carried payload.");
                        }
                        if (elementType == ARRAY_SIGNATURE) {
                            IList list = new ArrayList();
                            // Every element starts with a signature, never ';', so a ';' at an
                            // element boundary is the closing delimiter written after the
                            // children. Example: a;i1;; yields a one-element list.
                            while (st.data[st.curr] != DELIMITER) {
                                list.Add(RecursiveUnflatten(st));
                            }
                            ++st.curr;                  // Eat the DELIMITER
                            return list;
                        }
                        else if (elementType == MAP_SIGNATURE) {
                            IDictionary map = new Hashtable();
                            while (st.data[st.curr] != DELIMITER) {
                                // C# evaluates arguments left to right, so the first call reads
                                // the key and the second the value. Hashtable.Add throws its own
                                // exceptions on a repeated or null key, and those do not surface
                                // as RPCProtocolException.
                                map.Add(RecursiveUnflatten(st), RecursiveUnflatten(st));
                            }
                            ++st.curr;                  // Eat the DELIMITER
                            return map;
                        }
                        else if (elementType == NULL_SIGNATURE) {
                            return null;
                        }
                        else {
                            throw new SystemException("Impossible state.");
                        }
                    case BOOLEAN_SIGNATURE:
                    case DOUBLE_SIGNATURE:
                    case ERROR_SIGNATURE:
                    case FLOAT_SIGNATURE:
                    case INT_SIGNATURE:
                    case LONG_SIGNATURE:
                    case STRING_SIGNATURE:
                    case DATE_SIGNATURE:
                        {
                            // Clearing here is enough because a scalar payload holds no nested
                            // value, and the text is copied into resultStr before the next value
                            // is read.
                            st.scratch.Length = 0;
                            for (; st.data[st.curr] != DELIMITER; ++st.curr) {
                                if (st.data[st.curr] == ESCAPE_CHAR) {
                                    // The pre-increment skips the backslash to read the escape
                                    // letter, and the loop's own increment then moves past that
                                    // letter, so an escaped \s is never taken as the closing
                                    // delimiter.
                                    switch (st.data[++st.curr]) {
                                        case NL_ESCAPE:
                                            st.scratch.Append('\n');
                                            break;
                                        case CR_ESCAPE:
                                            st.scratch.Append('\r');
                                            break;
                                        case DELIMITER_ESCAPE:
                                            st.scratch.Append(';');
                                            break;
                                        case ZERO_ESCAPE:
                                            st.scratch.Append('\0');
                                            break;
                                        case ESCAPE_CHAR:
                                            st.scratch.Append('\\');
                                            break;
                                        default:
                                            // Any other letter after a backslash is rejected
                                            // rather than passed through.
                                            throw new RPCProtocolException("Unknown escape sequence: " + st.data[st.curr]);
                                    }
                                } 
                                else {
                                    st.scratch.Append(st.data[st.curr]);
                                }
                            }
                            ++st.curr;                  // Eat the DELIMITER
                            // The unescaped text is parsed according to the signature, with
                            // numbers read in the invariant culture, matching the StringWriter
                            // created by Marshall(object).
                            string resultStr = st.scratch.ToString();
                            switch (elementType) {
                                case STRING_SIGNATURE:
                                    return resultStr;
                                case BOOLEAN_SIGNATURE:
                                    // Only the exact strings "1" and "0" are accepted.
                                    if (resultStr == "1") {
                                        return true;
                                    }
                                    else if (resultStr == "0") {
                                        return false;
                                    }
                                    else {
                                        throw new RPCProtocolException("Invalid boolean.");
                                    }
                                case INT_SIGNATURE:
                                    try {
                                        return Int32.Parse(resultStr, NumberFormatInfo.InvariantInfo);
                                    }
                                    catch (FormatException badInt) {
                                        throw new RPCProtocolException("Invalid integer.", badInt);
                                    }
                                case LONG_SIGNATURE:
                                    try {
                                        return Int64.Parse(resultStr, NumberFormatInfo.InvariantInfo);
                                    }
                                    catch (FormatException badLong) {
                                        throw new RPCProtocolException("Invalid long.", badLong);
                                    }
                                case FLOAT_SIGNATURE:
                                    try {
                                        return Single.Parse(resultStr, NumberFormatInfo.InvariantInfo);
                                    }
                                    catch (FormatException badFloat) {
                                        throw new RPCProtocolException("Invalid float.", badFloat);
                                    }
                                case DOUBLE_SIGNATURE:
                                    try {
                                        return Double.Parse(resultStr, NumberFormatInfo.InvariantInfo);
                                    }
                                    catch (FormatException badFloat) {
                                        throw new RPCProtocolException("Invalid double.", badFloat);
                                    }
                                case DATE_SIGNATURE:
                                    try {
                                        // The pattern matches the one used for writing, so seconds
                                        // are the finest unit, and the result carries no UTC
                                        // marking even though the sender wrote UTC.
                                        return DateTime.ParseExact(resultStr, "yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                                    }
                                    catch (FormatException badFloat) {
                                        throw new RPCProtocolException("Invalid date.", badFloat);
                                    }
                                case ERROR_SIGNATURE:
                                    // The remote error is returned as a value, not thrown, so it
                                    // can appear inside arrays or maps like any other element.
                                    return new RPCRemoteException(resultStr);
                                default:
                                    throw new SystemException("Impossible RPC unflatten state.");
                            }
                        }
                    default:
                        throw new RPCProtocolException("Unrecognized element type: '" + elementType + "'");
                }
            }
            catch (IndexOutOfRangeException indexException) {
                // Any read past the end of the char array, for example a payload with no closing
                // delimiter, is reported as a truncated command.
                throw new RPCProtocolException("Early end-of-command.", indexException);
            }
        }

        /// <summary>
        /// Parser cursor: data is the whole request including the final newline, curr is the next
        /// index to read, and max is the index of that newline, which Unmarshall requires curr to
        /// reach.
        /// </summary>
        private sealed class UnflattenState {
            public UnflattenState(char[] data) {
                this.data = data;
                this.max = data.Length - 1;
                this.scratch = new StringBuilder();
            }
            public char[] data;
            public int curr;
            public int max;
            public StringBuilder scratch;
        }
        /// <summary>
        /// Holds the output writer plus the containers currently being flattened; seen maps each
        /// SeenEntry to itself and is used only as a set.
        /// </summary>
        private sealed class FlattenState {
            public FlattenState(TextWriter writer) {
                this.writer = writer;
            }
            public TextWriter writer;
            public IDictionary seen = new Hashtable();
        }
        /// <summary>
        /// Wraps a container so the Hashtable compares it by identity: Equals uses reference ==, so
        /// two distinct lists with equal contents count as different entries, while GetHashCode
        /// defers to the wrapped object's own hash.
        /// </summary>
        private sealed class SeenEntry {
            public SeenEntry(object obj) {
                if (obj == null) {
                    throw new ArgumentNullException("obj");
                }
                this._obj = obj;
            }
            public override int GetHashCode() {
                return _obj.GetHashCode();
            }
            public override bool Equals(object peer) {
                return (peer is SeenEntry) && (((SeenEntry)peer)._obj == this._obj);
            }
            private object _obj;
        }
    }

    #endregion
}
