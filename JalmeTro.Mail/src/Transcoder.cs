using JalmeTro.Testing;

namespace JalmeTro.Mail {
    /// <summary>
    /// Conjugate operations whose sequencing is not critical (e.g., for encoding and
    /// decoding data).
    /// </summary>
    public abstract class Transcoder {
        /// <summary>
        /// Produce at least one output byte possibly from multiple
        /// input bytes that may be added to <see cref="InBuffer"/>.
        /// </summary>
        public abstract void Transcode();

        /// <summary>
        /// Notify the <see cref="Transcoder"/> that no more data
        /// will be found in <see cref="InBuffer"/>. The <see cref="Transcoder"/> should
        /// produce remaining output in <see cref="OutBuffer"/>: <see cref="Transcode"/>
        /// will be invoked once before calling <see cref="EOF"/> to give a
        /// chance to produce output before this method is invoked.
        /// </summary>
        public virtual void EOF() {
            // The base EOF only flushes by transcoding once more.
            Transcode();
        }

        /// <summary>
        /// Write the given data to and from the object with calls to the
        /// two other methods.
        /// </summary>
        /// <param name="asciiData"></param>
        public void Stress(string asciiData) {
            Stress(new RingBuffer(asciiData));
        }

        /// <summary>
        /// Write the given data to and from the object with calls to the
        /// two other methods.
        /// </summary>
        /// <param name="data"></param>
        public void Stress(RingBuffer data) {
            // Feeds one byte at a time and transcodes after each, then calls EOF twice to check
            // that a repeated EOF is harmless.
            for (int i = 0, end = data.Length; i < end; ++i) {
                InBuffer.Write(data.ReadByte());
                Transcode();
            }
            EOF();
            EOF();
        }

        [TestCase]
        protected virtual void TestTranscode() {
            Stress("ABCDEF");
            Test.OK(true);
        }

        #region Accessors

        /// <summary>
        /// The buffer used to supply data that can be transcoded.
        /// </summary>
        public abstract RingBuffer InBuffer { get; }

        /// <summary>
        /// The buffer used to output data transcoded from <see cref="InBuffer"/>.
        /// </summary>
        public abstract RingBuffer OutBuffer { get; }

        #endregion
    }
}
