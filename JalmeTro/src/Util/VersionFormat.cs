/*
 * Compiles a small pattern language for version numbers and turns matching strings into a compact
 * hexadecimal key plus named tags. The constructor parses the pattern by recursive descent
 * (Grammar, Alternation, Sequence, then each element with optional tags and a quantifier) into a
 * tree of Production nodes and validates it. TryParse then makes two passes over one
 * NumberParseState: Match walks the tree against the input and pushes a frame for each decision,
 * and Pack walks it again, replaying those frames in push order through Shift while writing bit
 * fields into a BitPacker. Each Pack must Shift exactly where its Match pushed.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;
using JalmeTro.Testing;

namespace JalmeTro.Util {
    /// <summary>Specifies a format for building and parsing custom version numbers.</summary>
    /// <remarks>
    /// A format specifies a pattern that version numbers must match in order to be parsed
    /// successfully. Version numbers may also specify additional information in the
    /// form of tagged substrings. Tagged substrings allow you to add arbitrary meta information
    /// to a version number without affecting how the version number is parsed or compared
    /// against other version numbers.
    /// </remarks>
    public sealed class VersionFormat : IComparable {

        #region Production Types

        /// <summary>
        /// Cursor over the pattern text while it is compiled; ErrorMessage keeps the last failure
        /// reason and is read only when the constructor gets a null grammar back.
        /// </summary>
        internal sealed class FormatParseState {
            public readonly string Text;
            public int Pos;
            public string ErrorMessage;
            public FormatParseState(string text) { Text = text; }
        }

        #region Number Parsing

        /// <summary>
        /// Holds everything one TryParse needs: the input and cursor, the frames recorded by Match,
        /// the replay pointer used by Pack, the bit packer and the tags. Each call uses a new
        /// instance because the replay pointer is never rewound.
        /// </summary>
        private sealed class NumberParseState {

            public NumberParseState(string text) { Text = text; }

            public string Text;
            public int Pos;

            public int Depth { get { return _stackDepth; } }
            public Frame[] Stack { get { return _stack; } }
            public BitPacker Packer = new BitPacker();
            /// <summary>
            /// Tag names are compared case-insensitively under the invariant culture, so
            /// "&lt;Build&gt;" and "&lt;build&gt;" write the same entry.
            /// </summary>
            public NameValueCollection Tags = new NameValueCollection(CaseInsensitiveHashCodeProvider.DefaultInvariant, CaseInsensitiveComparer.DefaultInvariant);

            /// <summary>
            /// Undoes a failed partial match by dropping every frame from savepoint up. Every
            /// cursor advance is followed by a push before anything else, so the frame just below
            /// the savepoint holds where the cursor stood when the savepoint was taken; a savepoint
            /// of 0 rewinds to the start.
            /// </summary>
            public void Restore(int savepoint) {
                if (_stackDepth < savepoint)
                    throw new InvalidOperationException();

                if (savepoint == 0)
                    Pos = 0;
                else
                    Pos = _stack[savepoint - 1].Pos;

                _stackDepth = savepoint;
            }

            /// <summary>
            /// Replays the next frame in push order: it moves Pos to where the cursor stood when
            /// that frame was pushed and returns its Info. If a Pack shifts where its Match did not
            /// push, every later frame is read by the wrong production.
            /// </summary>
            public int Shift(Production production) {
                Pos = _stack[_ptr].Pos;
                return _stack[_ptr++].Info;
            }
            public void Pop() {
                if (_stackDepth <= 0)
                    throw new InvalidOperationException();

                Frame frame = _stack[_stackDepth = _stackDepth - 1];
                Pos = frame.Pos;
            }
            /// <summary>
            /// The stack doubles when it is full, starting at 20 frames. Each frame stores the
            /// current cursor, which Restore and Shift later use as a position.
            /// </summary>
            public void Push(Production production, int info) {
                if (_stackDepth == _stack.Length) {
                    Frame[] all = new Frame[unchecked(_stack.Length) * 2];
                    Array.Copy(_stack, all, _stack.Length);
                    _stack = all;
                }
                _stack[_stackDepth++] = new Frame(production, info, Pos);
            }

            /// <summary>
            /// One recorded decision. Info depends on the production: the chosen alternate index, a
            /// character's digit, a numeral's value or a count of extra repetitions. Pos is the
            /// cursor at push time.
            /// </summary>
            public struct Frame {
                public int Info;
                public Production Production;
                public int Pos;
                public Frame(Production p, int info, int position) {
                    Info = info;
                    Production = p;
                    Pos = position;
                }
            }
            private int _ptr;
            private Frame[] _stack = new Frame[20];
            private int _stackDepth;
        }

        #endregion

        /// <summary>
        /// Appends fixed-width bit fields, most significant bit first, into a growing array of
        /// 32-bit words that starts with one word.
        /// </summary>
        internal sealed class BitPacker {
            private uint[] _data = new uint[1];
            private int _bits;

            /// <summary>
            /// Appends data as a field just wide enough for values below radix; data must not be
            /// negative.
            /// </summary>
            public void PackField(int data, int radix) {
                if (data < 0) throw new ArgumentOutOfRangeException("data");

                uint d = unchecked((uint)data);
                // n ends as the smallest width with 2^n >= radix: 0x1000 gives 12 bits, 36 gives
                // 6, 2 gives 1, and 1 gives 0, so a value of 0 in radix 1 adds no bits.
                int n = 0;
                for (long value = 1; value < radix; value <<= 1)
                    unchecked { n++; }
                
                if (d >= (2 << n))
                    throw new ArgumentOutOfRangeException("data");

                // Make room
                if ((_bits + n) >> 5 >= _data.Length) {
                    // The check runs before writing, so the word at index (_bits + n) >> 5 that
                    // the spill step may write always exists. One doubling suffices because a
                    // field is at most 31 bits wide. In the test below the array grows to 2 words
                    // before the third field and to 4 before the fifth.
                    uint[] expanded = new uint[unchecked(_data.Length) + unchecked(_data.Length)];
                    _data.CopyTo(expanded, 0);
                    _data = expanded;
                }

                // Move to MSB
                d <<= (32 - n);

                // Mask off the bits that have already been packed.
                int offset = _bits & 0x1f;

                // Shift the data until it lines up to the next unused bit.
                // Then, mask it onto the buffer.
                _data[_bits >> 5] |= (d >> offset);

                // Update the packing offset.
                _bits = checked(_bits + n);

                // If the value does not fit, shift the remaining bits across to the next dword.
                if (n > 32 - offset) {
                    // Example: the field 0xEFB packed at _bits 24 has offset 24, so the current
                    // word gets 0xEF in its low byte and 0xB0000000 goes into the next word, with
                    // _bits now 36. Plain assignment works here because that next word holds no
                    // bits yet.
                    d <<= (32 - offset);
                    _data[_bits >> 5] = d;
                }
            }

            /// <summary>
            /// Emits one hex digit for each 4 packed bits, taking the high nibble of each word
            /// first; a trailing partial nibble is padded with zero bits, so 13 bits give 4 digits.
            /// </summary>
            public override string ToString() {
                System.Text.StringBuilder sb = new System.Text.StringBuilder((_bits + 31) >> 5);
                for (int word = 0, n = _bits; n > 0; word++) {
                    uint w = _data[word];
                    for (int i = 0; i < 8 && n > 0; i++, n -= 4, w <<= 4)
                        sb.Append("0123456789ABCDEF"[(int) (w >> 28)]);
                }
                return sb.ToString();
            }

            /// <summary>Verifies <see cref="PackField"/>.</summary>
            /// <remarks>
            /// This test case exercises the packer with values that in a specific ratio
            /// will cause the initial allocation to be exhausted. The default contiguous
            /// allocation is automatically doubled when bits are packed.
            /// </remarks>
            [TestCase]
            void Exercise() {
                // Four 12-bit fields and one 16-bit field fill exactly 64 bits; the third field
                // straddles the first word boundary and the last one ends exactly on the second.
                PackField(0xDEA, 0x1000);
                PackField(0xDBE, 0x1000);
                PackField(0xEFB, 0x1000);
                PackField(0xEEF, 0x1000);
                PackField(0xDEAD, 0x10000);
                Test.Eq("DEADBEEFBEEFDEAD", ToString());
            }
        }

        /// <summary>
        /// Node of the compiled pattern tree. Match advances the cursor and pushes frames, and Pack
        /// replays them to write bits. MatchesEmpty says whether the node can succeed without
        /// consuming input; Repetition.Validate relies on it.
        /// </summary>
        private abstract class Production {
            /// <summary>Called once just after the production grammar is parsed.</summary>
            /// <exception name="FormatException">Validation  failed.</exception>
            public abstract void Validate();
            public virtual bool MatchesEmpty { get { return false; } }
            public abstract bool Match(NumberParseState state);
            public abstract void Pack(NumberParseState state);

            /// <summary>
            /// Called after the caller has consumed '('; it parses a full alternation inside and
            /// then requires the closing ')'.
            /// </summary>
            public static Production ParseGrouping(FormatParseState s) {
                Production production = Alternation.Parse(s);
                if (production == null)
                    return null;
                if (s.Pos < s.Text.Length && s.Text[s.Pos] == ')') {
                    s.Pos++;
                    return production;
                }
                s.ErrorMessage = "Expected “)”.";
                return null;
            }
        }
        
        /// <summary>
        /// Root node: it wraps the top alternation, requires the whole input to be consumed and
        /// pushes the last frame of a match.
        /// </summary>
        private sealed class Grammar : Production {
            public Grammar(Production root) {
                _root = root;
            }
            /// <summary>
            /// Leftover text means the top alternation stopped at a character no element can start
            /// with, such as a stray ')'.
            /// </summary>
            public static Grammar Parse(FormatParseState s) {
                Production root = Alternation.Parse(s);
                if (root == null)
                    return null;
                if (s.Pos != s.Text.Length) {
                    s.ErrorMessage = "Expected “(”, “[”, “\\”, or alphanumerics, but found “" + s.Text[s.Pos] + "”.";
                    return null;
                }
                return new Grammar(root);
            }
            public override void Validate() { _root.Validate(); }
            public override bool MatchesEmpty { get { return _root.MatchesEmpty; } }
            /// <summary>
            /// The root frame is pushed only after the entire input has matched, so Pack shifts it
            /// last.
            /// </summary>
            public override bool Match(NumberParseState s) {
                if (_root.Match(s) && s.Pos == s.Text.Length) {
                    s.Push(this, 0);
                    return true;
                }
                return false;
            }
            public override void Pack(NumberParseState s) {
                // A tag at the very start of the pattern records s.Pos before any Shift has moved
                // it, so the cursor that Match left at the end must be rewound to 0.
                s.Pos = 0;
                _root.Pack(s);
                s.Shift(this);
            }

            private Production _root;
        }

        /// <summary>
        /// A fixed run of characters, matched case-sensitively and ordinally.
        /// </summary>
        private class Literal : Production {
            public Literal(string text) { _text = text; }

            /// <summary>
            /// ParseStringLiteral takes the whole run of alphanumerics and escaped characters, so
            /// in "ab+" the quantifier applies to "ab", not just "b".
            /// </summary>
            public static Literal Parse(FormatParseState s) {
                string text = ParseStringLiteral(s);
                if (text == null)
                    return null;
                return new Literal(text);
            }

            public override bool MatchesEmpty { get { return _text.Length == 0; } }
            public override bool Match(VersionFormat.NumberParseState s) {
                // The bounds check runs first so the ordinal compare never reads past the end of
                // the input.
                if (s.Pos + _text.Length > s.Text.Length)
                    return false;
                if (string.CompareOrdinal(s.Text, s.Pos, _text, 0, _text.Length) != 0)
                    return false;

                s.Pos += _text.Length;
                s.Push(this, 0);
                return true;
            }
            public override void Validate() { }
            /// <summary>
            /// A literal can match only one way, so it writes no bits. Its Shift keeps the replay
            /// in step and moves the cursor past the literal for an enclosing tag.
            /// </summary>
            public override void Pack(VersionFormat.NumberParseState s) {
                s.Shift(this);
            }

            private string _text;
        }

        /// <summary>
        /// One character from a list of ranges, coded as its index across the ranges laid end to
        /// end.
        /// </summary>
        private class CharSet : Production {
            protected readonly int Radix;

            public CharSet(CharRange[] ranges, int length) {
                _ranges = new CharRange[length];
                for (int i = 0; i < length; i++)
                    _ranges[i] = ranges[i];

                // When '\0' lies in no range, MatchChar adds up every range's size, so Radix
                // becomes the number of characters the set can match: [0-9a-f] gives 10 + 6 = 16.
                if (ranges.Length != 0) {
                    int radix;
                    this.MatchChar('\0', out radix);
                    Radix = radix;
                }
            }
            /// <summary>
            /// Called after '[' has been consumed. Each item is a character or a range "x-y", and y
            /// may be below x. A ']' followed by '#' yields a Numeral instead. An empty "[]"
            /// produces a set with no ranges, which Validate rejects.
            /// </summary>
            public static CharSet Parse(FormatParseState s) {
                int n = 0;
                CharRange[] ranges = new CharRange[10];

                while (s.Pos < s.Text.Length) {
                    // Reached the terminator?
                    if (s.Text[s.Pos] == ']') {
                        if (++s.Pos < s.Text.Length && s.Text[s.Pos] == '#') {
                            s.Pos++;
                            return new Numeral(ranges, n);
                        }
                        return new CharSet(ranges, n);
                    }

                    CharRange range = new CharRange();
                    if (!ParseCharLiteral(s, out range.Min))
                        return null;
                    range.Max = range.Min;
                    // A '-' must be followed by a second character; a '-' at the very end of the
                    // pattern is an unterminated range.
                    if (s.Pos < s.Text.Length && s.Text[s.Pos] == '-') {
                        s.Pos++;
                        if (s.Pos >= s.Text.Length) {
                            s.ErrorMessage = "Unterminated range in character class.";
                            return null;
                        }
                        if (!ParseCharLiteral(s, out range.Max))
                            return null;
                    }

                    if (n == ranges.Length) {
                        CharRange[] grown = new CharRange[n * 2];
                        Array.Copy(ranges, grown, n);
                        ranges = grown;
                    }
                    ranges[n++] = range;
                }
                s.ErrorMessage = "Unterminated character class. Expected “]”.";
                return null;
            }

            /// <summary>
            /// Runs once after parsing, so an unusable set fails in the constructor rather than
            /// during matching.
            /// </summary>
            public override void Validate() {
                if (_ranges.Length == 0 || Radix == 0) {
                    throw new FormatException("Character set is empty.");
                }
            }
            public override bool Match(VersionFormat.NumberParseState s) {
                int digit;

                if (s.Pos >= s.Text.Length || !MatchChar(s.Text[s.Pos], out digit))
                    return false;

                s.Pos++;
                s.Push(this, digit);
                return true;
            }

            /// <summary>
            /// digit accumulates the sizes of the ranges that miss, then adds the offset inside the
            /// range that hits. With [0-9a-f], 'b' gives 10 + 1 = 11. A reversed range z-x counts
            /// downward, mapping 'z' to 0 and 'x' to 2.
            /// </summary>
            protected bool MatchChar(char c, out int digit) {
                digit = 0;
                for (int i = 0; i < _ranges.Length; ++i) {
                    CharRange range = _ranges[i];
                    if (range.Min <= range.Max) {
                        if (range.Min <= c && c <= range.Max) {
                            digit = digit + (c - range.Min);
                            return true;
                        }
                        else
                            digit = digit + (1 + range.Max - range.Min);
                    }
                    else {
                        if (range.Max <= c && c <= range.Min) {
                            digit = digit + (range.Min - c);
                            return true;
                        }
                        else
                            digit = digit + (1 + range.Min - range.Max);
                    }
                }
                return false;
            }

            /// <summary>Packs the matching character using radix-coding.</summary>
            public override void Pack(VersionFormat.NumberParseState state) {
                // The field width follows Radix, so a 16-character set uses 4 bits per character.
                state.Packer.PackField(state.Shift(this), Radix);
            }

            private CharRange[] _ranges;
        }

        /// <summary>A numeral is a character class marked with '#' that matches a run of digits.</summary>
        private class Numeral : CharSet {
            public Numeral(CharRange[] ranges, int length) : base(ranges, length) { }
            /// <summary>
            /// Reads the longest run of set characters as a base-Radix number, with the first
            /// character as the most significant digit. If the first character is digit 0 the run
            /// ends there: with [0-9]#, "0123" matches only "0", while "123" builds 1, 12, 123.
            /// </summary>
            public override bool Match(VersionFormat.NumberParseState s) {
                int digit;

                if (s.Pos >= s.Text.Length || !MatchChar(s.Text[s.Pos], out digit))
                    return false;

                int start = s.Pos;
                s.Pos++;

                if (digit != 0) {
                    // Accumulate matching digits in a linear integer value.
                    int d;
                    while (s.Pos < s.Text.Length && MatchChar(s.Text[s.Pos], out d)) {
                        s.Pos++;
                        // Because the whole run is consumed, a run whose value would exceed
                        // int does not match.
                        if (digit > (int.MaxValue - d) / Radix) {
                            // Putting the cursor back where the numeral began leaves the state as
                            // a failed match should, with no frame pushed.
                            s.Pos = start;
                            return false;
                        }
                        digit = digit * Radix + d;
                    }
                }

                s.Push(this, digit);
                return true;
            }

            /// <summary>Packs the numeral as a variable-length sequence of radix digits.</summary>
            public override void Pack(NumberParseState s) {
                // Worked example: 123 in radix 10 packs three 1-bits, a 0-bit, and then 3, 2 and 1
                // in 4-bit fields, 16 bits in all. A value of 0 packs only the single 0-bit.
                int info = s.Shift(this);

                // Write a 'continue' flag for each digit position.
                for (long place = 1; place <= info; place *= Radix)
                    s.Packer.PackField(1, 2);

                // Write a 'stop' flag to terminate the digit count.
                s.Packer.PackField(0, 2);

                // Pack the digits, least significant first, using radix-coding.
                for (long place = 1; place <= info; place *= Radix)
                    s.Packer.PackField((int)((info / place) % Radix), Radix);
            }
        }

        /// <summary>Tags the preceeding production.</summary>
        private class Tag : Production {
            public Tag(Production production, string name, string value, bool clear) {
                _production = production;
                _name = name;
                _value = value;
                _clear = clear;
            }
            /// <summary>
            /// Reads any number of tags after an element, each one wrapping the result so far.
            /// "&lt;name&gt;" stores "", "&lt;name=value&gt;" stores value, "&lt;=name&gt;" stores
            /// the text the element matched, and a leading '!' as in "&lt;!name&gt;" stores null. A
            /// tag with nothing before it wraps null and matches empty.
            /// </summary>
            public static Production Parse(FormatParseState s, Production production) {
                while (s.Pos < s.Text.Length && s.Text[s.Pos] == '<') {
                    s.Pos++;

                    bool clear = false;
                    if (s.Pos < s.Text.Length && s.Text[s.Pos] == '!') {
                        s.Pos++;
                        clear = true;
                    }

                    // A '=' before the name leaves value null, which Pack reads as "use the
                    // matched text".
                    bool valueless = false;
                    if (s.Pos < s.Text.Length && s.Text[s.Pos] == '=') {
                        s.Pos++;
                        valueless = true;
                    }

                    string name = ParseStringLiteral(s);
                    if (name == null) {
                        s.ErrorMessage = "Expected tag name.";
                        return null;
                    }

                    string value;
                    if (valueless) {
                        value = null;
                    }
                    else if (s.Pos < s.Text.Length && s.Text[s.Pos] == '=') {
                        s.Pos++;
                        value = ParseStringLiteral(s);
                        if (value == null) {
                            s.ErrorMessage = "Expected tag value.";
                            return null;
                        }
                    }
                    else {
                        value = "";
                    }

                    if (s.Pos < s.Text.Length && s.Text[s.Pos] == '>') {
                        s.Pos++;
                    }
                    else {
                        s.ErrorMessage = "Expected “>”.";
                        return null;
                    }
                    production = new Tag(production, name, value, clear);
                }
                return production;
            }

            public override bool MatchesEmpty { get { return _production == null || _production.MatchesEmpty; } }
            /// <summary>
            /// Tags push no frame, so their Pack shifts none of its own; a tag with no element
            /// always succeeds without consuming input.
            /// </summary>
            public override bool Match(NumberParseState s) { return _production == null || _production.Match(s); }
            public override void Validate() { if (_production != null) _production.Validate(); }
            public override void Pack(NumberParseState s) {
                // start is the cursor left by the previous replay; after the wrapped Pack the
                // cursor sits past the element's last frame, so the substring is the element's
                // matched text. Pack runs left to right, so a later tag with the same name
                // overwrites an earlier one.
                int start = s.Pos;
                if (_production != null) {
                    _production.Pack(s);
                }
                string value;
                if (_clear)
                    value = null;
                else if (_value != null)
                    value = _value;
                else
                    value = s.Text.Substring(start, s.Pos - start);

                s.Tags[_name] = value;
            }

            private Production _production;
            private string _name;
            private string _value;
            private bool _clear;
        }

        /// <summary>
        /// Quantified element: _min required matches plus up to _max - _min more, where _max -1
        /// means unbounded.
        /// </summary>
        private class Repetition : Production {
            public Repetition(Production production, int minMatches, int maxMatches, bool greedy) {
                _production = production; _min = minMatches; _max = maxMatches; _greedy = greedy;
            }
            /// <summary>
            /// Tries one quantifier after an element: '+', '?', '*', "{n}" or "{n,m}". A following
            /// '?' clears the greedy flag, which only changes the marker bits Pack writes.
            /// </summary>
            public static Production Parse(FormatParseState s, Production production) {
                if (s.Pos >= s.Text.Length)
                    return production;

                int minMatches;
                int maxMatches;

                switch (s.Text[s.Pos++]) {
                case '+': minMatches = 1;  maxMatches = -1; break;
                case '?': minMatches = 0;  maxMatches = 1;  break;
                case '*': minMatches = 0;  maxMatches = -1; break;
                case '{':
                    if (!ParseInt(s, out minMatches)) {
                        s.ErrorMessage = "Expected number.";
                        return null;
                    }
                    maxMatches = minMatches;

                    if (s.Pos < s.Text.Length && s.Text[s.Pos] == ',') {
                        s.Pos++;
                        if (!ParseInt(s, out maxMatches)) {
                            s.ErrorMessage = "Expected number.";
                            return null;
                        }
                    }

                    if (s.Pos >= s.Text.Length || s.Text[s.Pos] != '}') {
                        s.ErrorMessage = "Unterminated repetition.";
                        return null;
                    }
                    s.Pos++;
                    break;
                default:
                    // Puts back the character the switch consumed so that the sequence parser sees
                    // it.
                    s.Pos--;
                    return production;
                }

                bool greedy = true;
                if (s.Pos < s.Text.Length && s.Text[s.Pos] == '?') {
                    s.Pos++;
                    greedy = false;
                }

                return new Repetition(production, minMatches, maxMatches, greedy);
            }
            /// <summary>
            /// Repeating an element that can match empty is rejected, because an unbounded loop in
            /// Match could keep succeeding without consuming input.
            /// </summary>
            public override void Validate() {
                if (_production.MatchesEmpty)
                    throw new FormatException("Reptition cannot be applied to an element which matches the empty string.");
                _production.Validate();
            }
            /// <summary>
            /// With zero required occurrences the whole repetition can match nothing.
            /// </summary>
            public override bool MatchesEmpty { get { return _min == 0; } }
            /// <summary>
            /// Extra matches are taken for as long as the element keeps matching, up to _max, and a
            /// shorter count is never retried. Example: a{1,3} on "aaaa" takes one required and two
            /// extra matches, so Info is 2 and one 'a' is left for what follows.
            /// </summary>
            public override bool Match(NumberParseState s) {
                int save = s.Depth;

                // Match the minimum required occurrences.
                for (int i = 0; i < _min; i++) {
                    if (!_production.Match(s)) {
                        s.Restore(save);
                        return false;
                    }
                }

                // Extend the match to the maximum desired.
                if (_min < _max || _max < 0) {
                    // The frame is pushed only when extras are possible, and after the required
                    // matches, mirroring Pack, which shifts after packing the required
                    // occurrences. Info in this frame counts the extras.
                    int sub = s.Depth;
                    s.Push(this, 0);
                    for (int i = _min; (i < _max || _max < 0); i++) {
                        if (!_production.Match(s))
                            break;
                        s.Stack[sub].Info++;
                    }
                }
                return true;
            }

            /// <summary>Packs the production as a sequence of continue-marked follow sets.</summary>
            public override void Pack(VersionFormat.NumberParseState state) {
                // The required occurrences are packed without markers.
                for (int i = 0; i < _min; ++i)
                    _production.Pack(state);

                // Each further occurrence is prefixed with a single-bit marker,
                // and a final marker terminates the list.
                if (_min < _max || _max < 0) {
                    // Example, greedy with a count of 2: 1, element, 1, element, 0. The non-greedy
                    // form flips every marker.
                    int count = state.Shift(this);
                    for (int i = 0; i < count; ++i) {
                        state.Packer.PackField(_greedy ? 1 : 0, 2);
                        _production.Pack(state);
                    }
                    state.Packer.PackField(_greedy ? 0 : 1, 2);
                }
            }

            private Production _production;
            private int _min;
            private int _max;
            private bool _greedy;
        }

        /// <summary>
        /// Ordered choice among sequences; the index of the first one that matches is what gets
        /// packed.
        /// </summary>
        private class Alternation : Production {
            public Alternation(IList alternates) {
                _alternates = new Production[alternates.Count];
                alternates.CopyTo(_alternates, 0);
            }
            /// <summary>
            /// Parses "seq|seq|…"; a single sequence without '|' is returned as it is. An empty
            /// side such as the right of "a|" becomes an empty Sequence, which matches empty.
            /// </summary>
            public static Production Parse(FormatParseState s) {
                Production left = Sequence.Parse(s);
                if (left == null)
                    return null;

                if (s.Pos >= s.Text.Length || s.Text[s.Pos] != '|')
                    return left;

                ArrayList all = new ArrayList();
                all.Add(left);

                do {
                    s.Pos++;

                    Production right = Sequence.Parse(s);
                    if (right == null)
                        return null;

                    all.Add(right);
                } while (s.Pos < s.Text.Length && s.Text[s.Pos] == '|');

                return new Alternation(all);
            }
            public override bool MatchesEmpty {
                get {
                    for (int i = 0; i < _alternates.Length; ++i)
                        if (_alternates[i].MatchesEmpty)
                            return true;
                    return false;
                }
            }
            /// <summary>
            /// The frame is pushed before any alternate is tried so it comes before their frames.
            /// The first alternate that matches wins, and later ones are not tried again if the
            /// rest of the pattern fails afterwards.
            /// </summary>
            public override bool Match(NumberParseState s) {
                int save = s.Depth;
                s.Push(this, 0);
                for (int i = 0; i < _alternates.Length; ++i) {
                    if (_alternates[i].Match(s)) {
                        s.Stack[save].Info = i;
                        return true;
                    }
                }
                s.Restore(save);
                return false;
            }
            public override void Validate() {
                foreach (Production production in _alternates)
                    production.Validate();
            }

            /// <summary>The alternation is packed out with a variable-radix matching the number of alternates.</summary>
            public override void Pack(VersionFormat.NumberParseState state) {
                // Example: 3 alternates give a 2-bit index field, while a single alternate gives a
                // 0-bit field.
                int carrier = state.Shift(this);

                state.Packer.PackField(carrier, _alternates.Length);
                _alternates[carrier].Pack(state);
            }

            private Production[] _alternates;
        }

        /// <summary>
        /// Concatenation of elements matched in order; a null list stands for the empty pattern.
        /// </summary>
        private sealed class Sequence : Production {
            public Sequence(ICollection sequence) {
                if (sequence != null) {
                    _sequence = new Production[sequence.Count];
                    sequence.CopyTo(_sequence, 0);
                }
            }
            /// <summary>
            /// Whitespace in the pattern is skipped, so a literal space must be escaped. Tags bind
            /// before a quantifier, so "x&lt;t&gt;*" repeats the tagged element. Parsing stops at
            /// ')', '|' or any other character no element starts with, leaving it for the caller;
            /// one element is returned bare and none gives an empty Sequence.
            /// </summary>
            public static Production Parse(FormatParseState s) {
                Production prod = null;
                ArrayList array = null;

                while (s.Pos < s.Text.Length) {
                    Production d;
                    char c = s.Text[s.Pos];

                    if (Char.IsWhiteSpace(c)) {
                        s.Pos++;
                        continue;
                    }

                    if (c == '(') {
                        s.Pos++;
                        d = Production.ParseGrouping(s);
                    }
                    else if (c == '<') {
                        d = Tag.Parse(s, null);
                    }
                    else if (c == '[') {
                        s.Pos++;
                        d = CharSet.Parse(s);
                    }
                    else if (c == '\\' || Char.IsLetterOrDigit(c)) {   // Character escape or literal
                        d = Literal.Parse(s);
                    }
                    else {
                        break;
                    }

                    if (d != null)
                        d = Tag.Parse(s, d);
                    if (d != null)
                        d = Repetition.Parse(s, d);

                    // A failed sub-parse aborts the whole sequence; the sub-parser has already set
                    // ErrorMessage.
                    if (d == null)
                        return null;

                    if (array != null) {
                        array.Add(d);
                    }
                    else if (prod != null) {
                        array = new ArrayList();
                        array.Add(prod);
                        array.Add(d);
                        prod = null;
                    }
                    else {
                        prod = d;
                    }
                }

                if (prod != null)
                    return prod;
                return new Sequence(array);
            }

            public override bool MatchesEmpty {
                get {
                    if (_sequence != null) {
                        for (int i = 0; i < _sequence.Length; ++i)
                            if (!_sequence[i].MatchesEmpty)
                                return false;
                    }
                    return true;
                }
            }
            public override bool Match(NumberParseState s) {
                int save = s.Depth;
                // The frame is pushed even though its Info stays 0, because Pack shifts once for
                // every Sequence.
                s.Push(this, 0);
                if (_sequence != null) {
                    for (int i = 0; i < _sequence.Length; ++i) {
                        if (!_sequence[i].Match(s)) {
                            s.Restore(save);
                            return false;
                        }
                    }
                }
                return true;
            }

            public override void Validate() {
                if (_sequence != null) {
                    foreach (Production production in _sequence)
                        production.Validate();
                }
            }

            /// <summary>Sequences are packed sequentially.</summary>
            public override void Pack(VersionFormat.NumberParseState state) {
                state.Shift(this);
                if (_sequence != null) {
                    foreach (Production production in _sequence)
                        production.Pack(state);
                }
            }

            private Production[] _sequence;
        }

        #endregion

        #region Parsing Primitives

        /// <summary>
        /// Inclusive bounds; Min above Max is allowed and reverses the digit order within the
        /// range.
        /// </summary>
        private struct CharRange {
            public char Min;
            public char Max;
        }

        /// <summary>
        /// Reads an unsigned decimal run for "{n,m}". The checked arithmetic throws
        /// OverflowException for a count beyond int, and that exception leaves the constructor as
        /// it is.
        /// </summary>
        private static bool ParseInt(FormatParseState s, out int value) {
            value = 0;
            if (s.Pos >= s.Text.Length)
                return false;
            if (s.Text[s.Pos] < '0' || '9' < s.Text[s.Pos])
                return false;

            do {
                value = checked(value * 10 + s.Text[s.Pos++] - '0');
            } while (s.Pos < s.Text.Length && '0' <= s.Text[s.Pos] && s.Text[s.Pos] <= '9');

            return true;
        }

        /// <summary>Parses an literal, possibly escaped, string.</summary>
        private static string ParseStringLiteral(FormatParseState s) {
            // Stops at the first character ParseCharLiteral rejects, which is left unconsumed, and
            // returns null if nothing was read. The ErrorMessage set by that rejection remains
            // even after a successful read and is shown only if an outer parse fails.
            StringBuilder sb = new StringBuilder();
            while (s.Pos < s.Text.Length) {
                char c;
                if (!ParseCharLiteral(s, out c))
                    break;
                sb.Append(c);
            }
            if (sb.Length == 0)
                return null;
            return sb.ToString();
        }

        /// <summary>Parses a literal, possibly escaped, character.</summary>
        private static bool ParseCharLiteral(FormatParseState s, out char c) {
            // Pos must be in range on entry. Letters, digits and '_' stand for themselves, and '\'
            // takes the next non-alphanumeric character literally. Any other character is put back
            // so callers can treat it as syntax, for example the '>' that ends a tag.
            c = s.Text[s.Pos++];
            if (Char.IsLetterOrDigit(c) || c == '_')
                return true;
            if (c == '\\') {
                if (s.Pos >= s.Text.Length) {
                    s.ErrorMessage = "Unterminated escape sequence.";
                    return false;
                }
                c = s.Text[s.Pos];
                if (Char.IsLetterOrDigit(c) || c == '_') {
                    s.Pos--;
                    s.ErrorMessage = "Unrecognized escape sequence, “\\" + c + "”. (Do not escape alphanumerics.)";
                    return false;
                }
                s.Pos++;
                return true;
            }
            s.Pos--;
            s.ErrorMessage = "Unrecognized special character. (Escape all non-alphanumeric characters.)";
            return false;
        }

        #endregion

        #region Implementation

        /// <summary>Initializes a VersionFormat that can parse custom version numbers.</summary>
        /// <exception name="ArgumentNullException">grammar is null.</exception>
        /// <exception name="FormatException">grammar is malformed.</exception>
        public VersionFormat(string grammar) {
            // The grammar is stored only after both parsing and Validate succeed, so a constructed
            // format always holds a validated tree.
            if (grammar == null)
                throw new ArgumentNullException("grammar");

            FormatParseState fs = new FormatParseState(_text = grammar);
            Grammar g = Grammar.Parse(fs);
            if (g == null)
                throw new FormatException("Could not parse version format. " + fs.ErrorMessage);

            // Throws FormatException.
            g.Validate();

            _grammar = g;
        }

        /// <summary>Parses a VersionNumber using this version format.</summary>
        /// <exception name="FormatException">version is not a valid version number.</exception>
        public VersionNumber Parse(string version) {
            // A null input returns null instead of throwing; any other string that does not match
            // throws FormatException.
            if (version == null)
                return null;

            VersionNumber number = TryParse(version);
            if (number == null)
                throw new FormatException("Invalid version number.");

            return number;
        }
        /// <summary>Attempts to parse a VersionNumber using this version format.</summary>
        /// <remarks>
        /// If parsing succeeds, a VersionNumber instance is returned describing
        /// the details of the number.
        /// If parsing fails, a null reference is returned.
        /// </remarks>
        public VersionNumber TryParse(string version) {
            // Match records the frames, then Pack replays them into bits and tags; the key passed
            // to VersionNumber is the packer's hex string.
            NumberParseState s = new NumberParseState(version);
            if (!_grammar.Match(s))
                return null;

            _grammar.Pack(s);
            return new VersionNumber(this, version, s.Packer.ToString(), s.Tags);
        }

        /// <summary>
        /// Hashing and comparison use only the pattern text.
        /// </summary>
        public override int GetHashCode() { return _text.GetHashCode(); }

        public override string ToString() {
            return _text;
        }

        /// <summary>
        /// The same reference, including two nulls, gives 0, and null orders first. Otherwise the
        /// pattern texts are compared case-sensitively with the invariant culture and the result is
        /// reduced to -1, 0 or 1.
        /// </summary>
        public static int Compare(VersionFormat formatA, VersionFormat formatB) {
            if (formatA == formatB)
                return 0;
            if (formatA == null)
                return -1;
            if (formatB == null)
                return 1;

            return Math.Sign(string.Compare(formatA.ToString(), formatB.ToString(), false, CultureInfo.InvariantCulture));
        }
        public int CompareTo(VersionFormat format) { return VersionFormat.Compare(this, format); }
        /// <summary>
        /// An object that is not a VersionFormat becomes null through "as", so it orders before
        /// this format.
        /// </summary>
        int IComparable.CompareTo(object obj) { return VersionFormat.Compare(this, obj as VersionFormat); }

        /// <summary>
        /// _text is the pattern as given and _grammar is its validated root.
        /// </summary>
        private string _text;
        private Production _grammar;
        #endregion
    }
}
