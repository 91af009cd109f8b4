/*
 * Describes the base64 transfer encoding: its name goes to the ContentEncoding base, each Create
 * call returns a new Base64 encoder or decoder over the default alphabet with the caller's buffer
 * size, and HidesBoundaries reports true.
 */
namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// Represents the encoding <c>base64</c>.
    /// </summary>
    /// <seealso cref="Base64Decoder" />
    /// <seealso cref="Base64Encoder" />

    internal class Base64ContentEncoding : ContentEncoding {

        public Base64ContentEncoding() : base("base64") {
        }

        public override Transcoder CreateEncoder(int bufferSize) {
            return new Base64Encoder(Base64Alphabet.Default, bufferSize);
        }

        public override Transcoder CreateDecoder(int bufferSize) {
            return new Base64Decoder(Base64Alphabet.Default, bufferSize);
        }

        protected internal override bool HidesBoundaries {
            get {
                return true;
            }
        }
    }

}
