/*
 * Each Transcode call writes what is buffered in InBuffer to OutBuffer; both buffers are created
 * once by the constructor and kept for the object's life.
 */
namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// Passes its input to its output unchanged.
    /// </summary>
    internal class NullTranscoder : Transcoder {

        private readonly RingBuffer _inBuffer;

        private readonly RingBuffer _outBuffer;

        public NullTranscoder() {
            _inBuffer = new RingBuffer();
            _outBuffer = new RingBuffer();
        }

        /// <summary>
        /// Both buffers get the same bufferSize; the parameterless constructor leaves sizing to
        /// RingBuffer's own default.
        /// </summary>
        public NullTranscoder(int bufferSize) {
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
            // No state is kept between calls, so this one buffer-to-buffer write is all the work.
            _inBuffer.WriteTo(_outBuffer);
        }
    }
}
