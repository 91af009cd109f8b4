/*
 * Encodes bytes written to InBuffer as quoted-printable, checking each byte against bit tables
 * from the rules. Literal runs are copied through, and other bytes are either substituted or
 * escaped as an escape byte plus two hex digits. The result feeds a line-breaker transcoder whose
 * output buffer is this encoder's OutBuffer, and that second stage does the line wrapping.
 */
using JalmeTro.Testing; 
using System.Text;

namespace JalmeTro.Mail.MIME {
  internal class QPEncoder: Transcoder {
    public readonly QPRules Rules;
    internal static readonly byte[] HexDigits =
      new byte[] {(byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5',
                  (byte)'6', (byte)'7', (byte)'8', (byte)'9', (byte)'A', (byte)'B',
                  (byte)'C', (byte)'D', (byte)'E', (byte)'F'};
    private readonly Transcoder _lineBreaker;
    /// <summary>
    /// Index in _inBuffer of the next byte to examine; bytes before it form a pending literal run.
    /// </summary>
    private int _pos;
    private readonly RingBuffer _inBuffer;
    private readonly RingBuffer _prvBuffer;
    private readonly RingBuffer _outBuffer;
    private readonly byte[] _buf = new byte[3];

    public QPEncoder() {
      Rules = QPRules.Default;
      _inBuffer = new RingBuffer();
      _lineBreaker = QPLineBreaker.GetLineBreaker(Rules, 0);
      _prvBuffer = _lineBreaker.InBuffer;
      _outBuffer = _lineBreaker.OutBuffer;
    }

    public QPEncoder(QPRules rules) {
      Rules = rules;
      _inBuffer = new RingBuffer();
      _lineBreaker = QPLineBreaker.GetLineBreaker(Rules, 0);
      _prvBuffer = _lineBreaker.InBuffer;
      _outBuffer = _lineBreaker.OutBuffer;
    }

    public QPEncoder(QPRules rules, int bufferSize) {
      Rules = rules;
      _inBuffer = new RingBuffer(bufferSize);
      _lineBreaker = QPLineBreaker.GetLineBreaker(Rules, bufferSize);
      _prvBuffer = _lineBreaker.InBuffer;
      _outBuffer = _lineBreaker.OutBuffer;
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
      var inc = _inBuffer.Length;
      while(_pos < inc) {
        byte b = _inBuffer[_pos];
        // Byte b lives at word b>>5, bit b&31; a clear bit means b cannot pass through as is.
        if((Rules.LiteralTable[b>>5] & (1<<(b&0x1f))) == 0) {
          if((Rules.HackEncodeTable[b>>5] & (1<<(b&0x1f))) != 0) {
            // The substituted byte stays in place and goes out with the literal run.
            _inBuffer[_pos] = Rules.HackEncodeMap[b]; 
          } else {
            // Flush the run ahead of b, drop b, and shrink inc by those _pos+1 bytes. _pos
            // restarts at -1 so the increment lands on the new first byte. For 0x21 the digits are
            // "2" and "1".
            _inBuffer.WriteTo(_prvBuffer, _pos);
            _inBuffer.Discard(1);
            inc -= (_pos+1);
            _pos = -1;
            _buf[0] = Rules.Escape;
            _buf[1] = HexDigits[b >> 4];
            _buf[2] = HexDigits[b & 0x0f];
            _prvBuffer.Write(_buf, 0, 3);
          }
        }
        _pos++;
      }
      // Whatever remains is literal, so after copying it _pos resets and the line breaker runs.
      _inBuffer.WriteTo(_prvBuffer, _pos);
      _pos = 0;
      _lineBreaker.Transcode();
    }

    /// <summary>
    /// Flushes this stage before the line breaker finishes its output.
    /// </summary>
    public override void EOF() {
      Transcode();
      _lineBreaker.EOF();
    }
    
    [TestCase(3)]
    private void TestEncode() {
      Stress("ABCDEF");
      Test.OK(OutBuffer.ToString() == "ABCDEF=\r\n");
      OutBuffer.Discard();
      Stress("Mary had a little lamb       \r\nits fleece was white as snow \r\nand everywhere that mary went\r\nthat lamb was sure to go!    ");
      Test.Eq("Mary had a little lamb      =20\r\nits fleece was white as snow=20\r\nand everywhere that mary went\r\nthat lamb was sure to go=21    =\r\n", OutBuffer.ToString());
      OutBuffer.Discard();
      Stress(" \r");
      Test.OK(OutBuffer.ToString() == " =0D=\r\n");
      OutBuffer.Discard();
    }
    
    /// <summary>
    /// Runs a default-rules encoder over the whole array in one pass; a bare line feed comes out as
    /// "=0A" under these rules.
    /// </summary>
    public static string Encode(byte[] data) {
      Transcoder tc = new QPEncoder();
      tc.InBuffer.Write(data);
      tc.EOF();
      return tc.OutBuffer.ToString();
    }

    [TestCase]
    private static void TestStaticEncode() {
      string s = Encode(Encoding.ASCII.GetBytes("Ring around the roses\n"
        + "Pocket full of posies\n"
        + "Ashes, ashes\n"
        + "We all fall down\n"));
      Test.Eq("Ring around the roses=0APocket full of posies=0AAshes, ashes=0AWe all fall =\r\ndown=0A=\r\n", s);
    }
  }
}
