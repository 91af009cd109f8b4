/*
 * Copies bytes from InBuffer to OutBuffer, dropping each run of spaces and tabs that comes right
 * before a CR or LF. Transcode can run after every added byte: trailing blanks stay held in
 * InBuffer until a line break drops them or a later byte releases them, and EOF discards those
 * still held.
 */
using JalmeTro.Testing;

namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// Removes line breaks as specified for the given encoding basing the joiner on
    /// the given rules.
    /// </summary>
    internal class QPLineJoiner: Transcoder {
        public static Transcoder GetLineJoiner(QPRules rules, int bufferSize) {
            if (rules.LineLength > 0) {
                return new QPLineJoiner(bufferSize);
            }
            return new NullTranscoder(bufferSize);
        }

        private QPLineJoiner(int bufferSize) {
            _inBuffer = new RingBuffer(bufferSize);
            _outBuffer = new RingBuffer(bufferSize);
        }

        [TestCase]
        private void TestJoiner() {
            Stress(new RingBuffer(new string(' ', 76) + "\r\n"));
            Test.OK(OutBuffer.ToString() == "\r\n");
        }

        #region QPLineJoiner Members

        /// <summary>
        /// Number of held bytes at the front of InBuffer; between calls they are all spaces or
        /// tabs.
        /// </summary>
        private int _pos;

        #region Transcoder Overrides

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
            int end = _inBuffer.Length;
            int soft = 0;
            // soft moves with _pos except on a blank, so it ends just past the last non-blank
            // byte, which is the part that can be written now.
            for ( ;
                _pos < end;
                ++soft, ++_pos) {
                switch (_inBuffer[_pos]) {
                    case (byte)'\r':
                    case (byte)'\n':
                        // Blanks sit before this break, so write the text ahead of them, discard
                        // them, and rebase the indices so the break is at 0.
                        if (soft < _pos) {
                            _inBuffer.WriteTo(_outBuffer, soft);
                            _inBuffer.Discard(_pos - soft);
                            end -= _pos;
                            soft = _pos = 0;
                        }
                        break;
                    case (byte)'\t':
                    case (byte)' ':
                        --soft;
                        break;
                    default:
                        soft = _pos;
                        break;
                }
            }
            _inBuffer.WriteTo(_outBuffer, soft);
            _pos -= soft;
        }

        public override void EOF() {
            Transcode();
            _inBuffer.Discard();
            _pos = 0;
        }

        #endregion

        private readonly RingBuffer _inBuffer;

        private readonly RingBuffer _outBuffer;

        private QPLineJoiner() {
            _inBuffer = new RingBuffer();
            _outBuffer = new RingBuffer();
        }

        #endregion
    }
}
