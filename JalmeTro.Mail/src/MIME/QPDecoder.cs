/*
 * Decodes quoted-printable bytes in two stages: input written to InBuffer first passes through a
 * line joiner built from the same rules, and the decoder then scans the joiner's output buffer for
 * escape sequences. Decoded and literal bytes are moved into OutBuffer. An escape too close to the
 * end of the data stays in the joiner's output until more input arrives. Transcode can be called
 * repeatedly as data streams in, while EOF flushes the joiner, decodes once more and copies
 * whatever remains unchanged.
 */
using System;
using System.Text;
using JalmeTro.Testing;

namespace JalmeTro.Mail.MIME {
    internal class QPDecoder : Transcoder {
        #region Actual Transcode* and EOF methods.

        public readonly QPRules Rules;
        private readonly Transcoder _lineJoiner;
        private readonly RingBuffer _inBuffer, _outBuffer;

        /// Initializes a new instance of the <see cref="QPDecoder" />
        /// class with <c>RFC2046</c> quoted-printable decoding rules.
        public QPDecoder() {
            Rules = QPRules.Default;
            _lineJoiner = QPLineJoiner.GetLineJoiner(Rules, 0);
            // The decoder reads the joiner's output buffer directly instead of copying it, so both
            // stages share this buffer.
            _inBuffer = _lineJoiner.OutBuffer;
            _outBuffer = new RingBuffer();
        }

        /// Initializes a new instance of the <see cref="QPDecoder" />
        /// class with specified quoted-printable decoding rules.
        public QPDecoder(QPRules rules) {
            Rules = rules;
            _lineJoiner = QPLineJoiner.GetLineJoiner(Rules, 0);
            _inBuffer = _lineJoiner.OutBuffer;
            _outBuffer = new RingBuffer();
        }

        /// Initializes a new instance of the <see cref="QPDecoder" />
        /// class with specified quoted-printable decoding rules, and
        /// specified internal buffer size in bytes.
        public QPDecoder(QPRules rules, int bufferSize) {
            Rules = rules;
            // bufferSize goes to both the joiner and the output buffer, so both stages are sized
            // alike.
            _lineJoiner = QPLineJoiner.GetLineJoiner(Rules, bufferSize);
            _inBuffer = _lineJoiner.OutBuffer;
            _outBuffer = new RingBuffer(bufferSize);
        }

        /// <summary>
        /// Callers write encoded data to the joiner's input, not to the buffer that Transcode
        /// scans.
        /// </summary>
        public override RingBuffer InBuffer {
            get { return _lineJoiner.InBuffer; }
        }

        public override RingBuffer OutBuffer {
            get { return _outBuffer; }
        }

        private const byte _0=(byte)'0', _9=(byte)'9', _A=(byte)'A', _F=(byte)'F', _a=(byte)'a', _f=(byte)'f';
        /// <summary>
        /// Scan position inside _inBuffer; every Transcode call returns it to 0 before leaving.
        /// </summary>
        private int _pos = 0;

        /// Processes input byte array, producing output
        /// byte array.
        public override void Transcode() {
            // Joining runs first so that the scan below sees the joiner's latest output.
            _lineJoiner.Transcode();
            for (; _pos<_inBuffer.Length; ++_pos) {
                byte b = _inBuffer[_pos];
                if (b==Rules.Escape) {
                    // An escape needs two more bytes; if they have not arrived, scanning stops so
                    // the escape and what follows stay buffered for the next call.
                    if (_pos+2>=_inBuffer.Length) break;
                    byte b1 = _inBuffer[_pos+1], b2 = _inBuffer[_pos+2];
                    // An escape followed by CRLF is a soft line break: the bytes before it go to
                    // the output and the three escape bytes are dropped.
                    if (b1==(byte)'\r' && b2==(byte)'\n') {
                        _inBuffer.WriteTo(_outBuffer, _pos);
                        _inBuffer.Discard(3);
                    }
                    else {
                        int v;
                        // Hex digits of either case are accepted, and any other byte makes
                        // continue leave the escape in place as a literal; for example =41 gives
                        // 4<<4 | 1 = 65, the byte 'A'.
                        if (_0<=b1 && b1<=_9) v = (b1-_0);
                        else if (_A<=b1 && b1<=_F) v = (10+b1-_A);
                        else if (_a<=b1 && b1<=_f) v = (10+b1-_a);
                        else continue;
                        v <<= 4;
                        if (_0<=b2 && b2<=_9) v |= (b2-_0);
                        else if (_A<=b2 && b2<=_F) v |= (10+b2-_A);
                        else if (_a<=b2 && b2<=_f) v |= (10+b2-_a);
                        else continue;
                        // The decoded value overwrites the escape byte, the bytes up to and
                        // including it move to the output, and the two hex digits are discarded.
                        _inBuffer[_pos] = (byte)v;
                        _inBuffer.WriteTo(_outBuffer, _pos+1);
                        _inBuffer.Discard(2);
                    }
                    // The consumed prefix is gone from the buffer, so after the loop's increment
                    // scanning restarts at index 0.
                    _pos = -1;
                }
            }
            // Moves the scanned bytes to the output: all of them if the loop finished, or only
            // those before an incomplete escape if it stopped early.
            _inBuffer.WriteTo(_outBuffer, _pos);
            _pos = 0;
        }

        /// Produces output based on any remaining data
        /// in internal buffers.
        public override void EOF() {
            _lineJoiner.EOF();
            Transcode();
            // Anything still held, such as a trailing incomplete escape, is copied unchanged.
            _inBuffer.WriteTo(_outBuffer);
            _pos = 0;
        }

        #endregion

        #region Unit Tests

        [TestCase(TestCaseFlags.TestEncoding)]
        protected override void TestTranscode() {
            Stress("a b=20c=21\r\n");
            Test.OK(OutBuffer.ToString()=="a b c!\r\n");
            OutBuffer.Discard();

            // The expected output keeps the encoded =20 but loses the literal space and tab before
            // the line break.
            Stress("a b c=20 \t\r\n");
            Test.OK(OutBuffer.ToString()=="a b c \r\n");
            OutBuffer.Discard();

            // Two soft breaks, the second preceded by a tab, leave only "a ".
            Stress("a =\r\n=\t\r\n");
            Test.OK(OutBuffer.ToString()=="a ");
            OutBuffer.Discard();

            Stress("Mary had a little lamb=0Aand its fleece was white as snow");
            Test.OK(OutBuffer.ToString()=="Mary had a little lamb\nand its fleece was white as snow");
            OutBuffer.Discard();
        }

        [TestCase]
        void TestNoCrashie() {
            // Pairs an escape with each of the 65536 possible byte pairs, 196608 bytes in all; the
            // test only checks that decoding finishes without throwing.
            byte[] b = new byte[256*256*3];
            int i = 0;
            for (int x=0; x<256; ++x)
                for (int y=0; y<256; ++y) {
                    b[i++] = (byte)'=';
                    b[i++] = (byte)x;
                    b[i++] = (byte)y;
                }
            InBuffer.Write(b);
            Transcode();
            OutBuffer.Discard();
            Test.OK(true);
        }

        /// <summary>Decodes a quoted-printable encoded string.</summary>
        /// <param name="encoded">The quoted-printable encoded string.</param>
        /// <returns>Byte array resulting from decoding.</returns>
        public static byte[] Decode(string encoded) {
            Transcoder t = new QPDecoder(); 
            t.InBuffer.Write(encoded);
            // EOF is used instead of Transcode, so no trailing bytes are left in the buffers.
            t.EOF();
            byte[] r = new byte[t.OutBuffer.Length];
            t.OutBuffer.Read(r, 0, t.OutBuffer.Length);
            return r;
        }

        [TestCase()]
        private static void TestDecode() {
            byte[] bytes = QPDecoder.Decode("Ring around the roses=0APocket full of posies=0AAshes, ashes=0AWe all fall =\r\ndown=0A=\r\n");
            Test.Eq("Ring around the roses\nPocket full of posies\nAshes, ashes\nWe all fall down\n", Encoding.ASCII.GetString(bytes));
        }
        #endregion
    }
}
