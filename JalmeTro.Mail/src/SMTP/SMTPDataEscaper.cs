namespace JalmeTro.Mail.SMTP {
    /// <summary>
    /// Prepares a message for the SMTP DATA command: a dot that starts a line is doubled, and EOF
    /// ends the data with a line holding only a dot, after a CRLF if the message lacks one.
    /// </summary>
    internal class SMTPDataEscaper : Transcoder {

        private readonly RingBuffer _inBuffer = new RingBuffer();

        private readonly RingBuffer _outBuffer = new RingBuffer();

        private bool _lineStart = true;

        private bool _afterCR;

        // Set once the terminating line is written, so a repeated EOF adds nothing.
        private bool _ended;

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
                byte b = _inBuffer.ReadByte();
                if (b == '.' && _lineStart) {
                    _outBuffer.Write((byte) '.');
                }
                _outBuffer.Write(b);
                _lineStart = b == '\n' && _afterCR;
                _afterCR = b == '\r';
                _ended = false;
            }
        }

        public override void EOF() {
            Transcode();
            if (!_ended) {
                _outBuffer.Write(_lineStart ? ".\r\n" : "\r\n.\r\n");
                _lineStart = true;
                _afterCR = false;
                _ended = true;
            }
        }
    }
}
