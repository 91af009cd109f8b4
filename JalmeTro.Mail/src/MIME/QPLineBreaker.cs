/*
 * Re-wraps quoted-printable bytes so output lines stay within QPRules.LineLength, inserting soft
 * breaks made of the escape byte and CRLF. Transcode copies bytes from InBuffer into the pending
 * _line, moving an escape to the next line when its digits would not fit and hex-encoding bare CR,
 * bare LF and whitespace left before a hard break. A line reaches OutBuffer only when a hard or
 * soft break completes it, so a partial line stays in _line between calls. EOF is called once
 * input ends to flush that line.
 */
using JalmeTro.Testing;

namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// Breaks up lines that are longer than the rules allow.
    /// </summary>

    internal class QPLineBreaker : Transcoder {

        private QPRules _rules;

        private int _col;

        /// <summary>
        /// True only inside EOF, so a CR ending the input is encoded instead of held back.
        /// </summary>
        private bool _eof;

        /// <summary>
        /// Pending line; LineLength+2 bytes fits the LineLength+1 bytes a line reaches before it is
        /// split, and escape, CR and LF after LineLength-1 kept bytes.
        /// </summary>
        private byte[] _line;

        private RingBuffer _inBuffer;

        private RingBuffer _outBuffer;

        // CONSTRUCTION

        internal static Transcoder GetLineBreaker(QPRules rules, int bufferSize) {
            if (rules.LineLength > 0) {
                return new QPLineBreaker(rules, bufferSize);
            }
            return new NullTranscoder();
        }

        private QPLineBreaker(QPRules rules, int bufferSize) {
            _rules = rules;
            _line = new byte[_rules.LineLength + 2];
            _inBuffer = new RingBuffer(bufferSize);
            _outBuffer = new RingBuffer(bufferSize);
        }

        private QPLineBreaker() {
            _rules = QPRules.Default;
            _line = new byte[_rules.LineLength + 2];
            _inBuffer = new RingBuffer();
            _outBuffer = new RingBuffer();
        }

        // PROPERTIES

        public override RingBuffer InBuffer {
            get {
                return _inBuffer;
            }
        }

        public override RingBuffer OutBuffer {
            get {
                return _outBuffer;
            }
        }

        public override void Transcode() {
            int i = 0;

            byte escape = _rules.Escape;

            while (i < _inBuffer.Length) {
                byte b;

                _line[_col++] = _inBuffer[i++];

                switch (b = _line[_col - 1]) {

                case (byte) '\r':
                    // CRLF ends a line: the CR is taken back off _line and HardBreak writes CRLF
                    // itself.
                    if (i < _inBuffer.Length && _inBuffer[i] == '\n') {
                        _col--;
                        i++;
                        HardBreak();
                        continue;
                    }
                    else if (i == _inBuffer.Length && !_eof) {
                        _col--;
                        i--;
                        _inBuffer.Discard(i);
                        return;
                    }
                    // A CR followed by anything else, or the last CR during EOF, is escaped; the
                    // tests show it as =0D.
                    Hex();
                    continue;

                default:
                    if (b == escape) {
                        // With LineLength 76, reaching column 77 means one byte too many; the last
                        // two bytes move to the new line so 75 remain beside the soft-break
                        // escape.
                        if (_col == _rules.LineLength + 1) {
                            byte next = _line[--_col];
                            byte first = _line[--_col];
                            SoftBreak();
                            _line[_col++] = first;
                            _line[_col++] = next;
                        }
                        else if (_col + 2 >= _rules.LineLength) {
                            byte next = _line[--_col];
                            SoftBreak();
                            _line[_col++] = next;
                        }
                    }
                    else {
                        // Ordinary bytes overflow the same way: 77 x's come out as 75 x's, =,
                        // CRLF, then xx.
                        if (_col == _rules.LineLength + 1) {
                            byte next = _line[--_col];
                            byte first = _line[--_col];
                            SoftBreak();
                            _line[_col++] = first;
                            _line[_col++] = next;
                        }
                        if (b == '\n') {
                            Hex();
                            continue;
                        }
                    }
                    continue;
                }

            }

            _inBuffer.Discard(i);
        }

        /// <summary>
        /// Replaces the last byte of _line with the escape and the two hex digits of its value,
        /// high nibble first, after SmartSoftBreak has made room for all three; a space becomes
        /// =20.
        /// </summary>
        private void Hex() {
            byte b = _line[--_col];

            SmartSoftBreak();

            _line[_col++] = _rules.Escape;
            _line[_col++] = QPEncoder.HexDigits[b >> 4];
            _line[_col++] = QPEncoder.HexDigits[b & 0x0f];
        }

        /// <summary>
        /// Ends the pending line with escape and CRLF, flushes it and restarts at column 0; callers
        /// take off bytes that must move to the new line first and append them afterwards.
        /// </summary>
        private void SoftBreak() {
            _line[_col++] = _rules.Escape;
            _line[_col++] = (byte) '\r';
            _line[_col++] = (byte) '\n';
            
            _outBuffer.Write(_line, 0, _col);
            _col = 0;
        }

        /// <summary>
        /// A three-byte escape fits only while _col is below LineLength-2, so otherwise a soft
        /// break comes first; a line of exactly LineLength also gives up its last byte to keep the
        /// soft-break escape in the limit. Example: 76 x's then a lone CR give 75 x's, =, CRLF,
        /// then x=0D.
        /// </summary>
        private void SmartSoftBreak() {
            if (_col + 2 >= _rules.LineLength) {
                if (_col == _rules.LineLength) {
                    byte next = _line[--_col];
                    SoftBreak();
                    _line[_col++] = next;
                }
                else {
                    SoftBreak();
                }
            }
        }

        private void HardBreak() {
            if (_col > 0) {
                // A space or tab may not end a line before CRLF: at 75 columns a soft break
                // follows it, so 75 spaces give 75 spaces, =, CRLF and an empty line; otherwise it
                // is escaped, so 74 spaces give 73 spaces and =20.
                if (_line[_col - 1] == ' ' || _line[_col - 1] == '\t') {
                    if (_col + 1 == _rules.LineLength) {
                        SoftBreak();
                    }
                    else {
                        Hex();
                    }
                }
            }

            _line[_col++] = (byte) '\r';
            _line[_col++] = (byte) '\n';

            _outBuffer.Write(_line, 0, _col);
            _col = 0;
        }

        /// <summary>
        /// A partial line did not end in CRLF, so it is closed with a soft break: ABCDEF becomes
        /// ABCDEF=, CRLF, and SmartSoftBreak first moves a 76th byte on, so 76 x's end as 75 x's,
        /// =, CRLF, x=, CRLF.
        /// </summary>
        public override void EOF() {
            _eof = true;
            Transcode();
            _eof = false;
            if (_col != 0) {
                SmartSoftBreak();
                SoftBreak();
            }
        }

        // TEST

        [TestCase(14)]
        private void TestBreaker() {
            // Each case feeds one input through Stress, compares OutBuffer's text and discards it
            // so the next case starts empty.
            string x76 = new string('x', 76);

            Stress(x76 + "\r\n");
            Test.Eq(x76 + "\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string('x', 77) + "\r\n");
            Test.Eq(new string('x', 75) + "=\r\nxx\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string(' ', 74) + "\r\n");
            Test.Eq(new string(' ', 73) + "=20\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string(' ', 75) + "\r\n");
            Test.Eq(new string(' ', 75) + "=\r\n\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string(' ', 76) + "\r\n");
            Test.Eq(new string(' ', 75) + "=\r\n=20\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string(' ', 77) + "\r\n");
            Test.Eq(new string(' ', 75) + "=\r\n =20\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress("ABCDEF");
            Test.Eq("ABCDEF=\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress("\r\n\r\n");
            Test.Eq("\r\n\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(Repeat("abcd=3D", 76));
            Test.Eq(
                "abcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=" +
                "\r\n=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dab=" +
                "\r\ncd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3D=" +
                "\r\nabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=" +
                "\r\n=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dab=" +
                "\r\ncd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3D=" +
                "\r\nabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=3Dabcd=" +
                "\r\n=3Dabcd=3D=\r\n",
                OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(Repeat("xy=00", 76) + "\r\n");
            Test.Eq(
                "xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00=" +
                "\r\nxy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00=" +
                "\r\nxy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00=" +
                "\r\nxy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00=" +
                "\r\nxy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00xy=00=" +
                "\r\nxy=00\r\n",
                OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(Repeat("=01a=EF", 76));
            Test.Eq(
                "=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=" +
                "\r\n=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=" +
                "\r\n=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=" +
                "\r\n=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=" +
                "\r\n=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=" +
                "\r\n=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=" +
                "\r\n=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=EF=01a=" +
                "\r\n=EF=01a=EF=01a=EF=\r\n",
                OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(Repeat("xx=AF", 15) + "\r\n");
            Test.Eq(Repeat("xx=AF", 15) + "\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string('x', 76) + "\rx");
            Test.Eq(new string('x', 75) + "=\r\nx=0Dx=\r\n", OutBuffer.ToString());
            OutBuffer.Discard();

            Stress(new string('x', 76));
            Test.Eq(new string('x', 75) + "=\r\nx=\r\n", OutBuffer.ToString());
            OutBuffer.Discard();
        }

        private static string Repeat(string str, int count) {
            var sb = new System.Text.StringBuilder(str.Length * count);
            for (int i = 0; i < count; i++) {
                sb.Append(str);
            }
            return sb.ToString();
        }
    }
}
