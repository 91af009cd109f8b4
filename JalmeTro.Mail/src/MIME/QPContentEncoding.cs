/*
 * Supplies quoted-printable transcoders built from a QPRules table, named "quoted-printable" by
 * default.
 */
namespace JalmeTro.Mail.MIME {
  internal class QPContentEncoding: ContentEncoding {
    public readonly QPRules Rules;

    internal QPContentEncoding(): base("quoted-printable") {
      Rules = QPRules.Default;
    }

    public QPContentEncoding(QPRules rules, string name): base(name) {
      Rules = rules;
    }

    /// <summary>
    /// Encoders and decoders use the rules held in the Rules field.
    /// </summary>
    public override Transcoder CreateEncoder(int bufferSize) {
      return new QPEncoder(Rules, bufferSize);
    }

    public override Transcoder CreateDecoder(int bufferSize) {
      return new QPDecoder(Rules, bufferSize);
    }

    protected internal override bool HidesBoundaries {
      get {
        const byte dash = (byte) '-';
        // The table packs 32 bits per word, so '-' (45) is word 1, bit 13. A clear bit means the
        // dash is always escaped, giving true.
        uint mask = Rules.LiteralTable[dash>>5] & (1<<(dash&0x1f));
        bool ret = mask == 0;
        return ret;
      }
    }
  }
}
