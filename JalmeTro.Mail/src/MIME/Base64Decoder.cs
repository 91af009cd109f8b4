namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// Streaming base64 decoding: characters outside the alphabet, such as line breaks, are
    /// ignored, and a pad character or the end of input finishes the group held so far.
    /// </summary>
    /// <seealso cref="Base64Encoder" />
    public class Base64Decoder : Transcoder {

        public readonly Base64Alphabet Alphabet;

        private readonly Base64CharClass[] _classes = new Base64CharClass[256];

        private readonly byte[] _values = new byte[256];

        private readonly RingBuffer _inBuffer;

        private readonly RingBuffer _outBuffer;

        // The sextets of the group being decoded, and how many there are.
        private uint _data;

        private int _count;

        // Set by a pad character; the rest of the input is ignored until EOF.
        private bool _padded;

        // The minimal constructor.
        public Base64Decoder() : this(Base64Alphabet.Default, 0) {
        }

        public Base64Decoder(Base64Alphabet alphabet, int bufferSize) {
            Alphabet = alphabet;
            for (int i = 0; i < alphabet.Alphabet.Length; ++i) {
                _classes[alphabet.Alphabet[i]] = Base64CharClass.Data;
                _values[alphabet.Alphabet[i]] = (byte) i;
            }
            _classes[alphabet.Pad] = Base64CharClass.Pad;
            _inBuffer = new RingBuffer(bufferSize);
            _outBuffer = new RingBuffer(bufferSize);
        }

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
            while (_inBuffer.Length != 0) {
                byte c = _inBuffer.ReadByte();
                switch (_padded ? Base64CharClass.Ignore : _classes[c]) {
                case Base64CharClass.Data:
                    _data = (_data << 6) | _values[c];
                    // Four sextets make three bytes, e.g. "REVG" gives "DEF".
                    if (++_count == 4) {
                        Flush();
                    }
                    break;
                case Base64CharClass.Pad:
                    Flush();
                    _padded = true;
                    break;
                }
            }
        }

        public override void EOF() {
            Transcode();
            Flush();
            _padded = false;
        }

        /// <summary>
        /// Writes the whole bytes of the group held so far: two sextets give one byte, three give
        /// two and four give three.
        /// </summary>
        private void Flush() {
            if (_count > 1) {
                uint data = _data << (6 * (4 - _count));
                _outBuffer.Write((byte) (data >> 16));
                if (_count > 2) {
                    _outBuffer.Write((byte) (data >> 8));
                }
                if (_count > 3) {
                    _outBuffer.Write((byte) data);
                }
            }
            _data = 0;
            _count = 0;
        }
    }
}
