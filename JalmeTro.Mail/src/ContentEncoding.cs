/*
 * Represents a MIME content transfer encoding and maps encoding names to shared instances. Each
 * well-known encoding is a lazily created singleton. Get builds a case-insensitive name registry
 * from those singletons on its first call, and Parse turns a header value into one of them. Actual
 * conversion is delegated to Transcoder objects, and the stream helpers wrap a stream only when a
 * transcoder exists, so encodings without one pass data through unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections;
using JalmeTro.Mail.MIME;

namespace JalmeTro.Mail {
  public class ContentEncoding {
    private string _name;
    private static ContentEncoding _base64;
    private static ContentEncoding _qp;
    private static ContentEncoding _sevenBit;
    private static ContentEncoding _eightBit;
    private static ContentEncoding _binary;
    private static ContentEncoding _unknown;
    private static IDictionary _registry;

    public static ContentEncoding Base64 {
      get {
        if(_base64==null) {
          _base64 = new Base64ContentEncoding();
        }
        return _base64;
      }
    }
    
    public static ContentEncoding QP {
      get {
        if(_qp==null) {
          _qp = new QPContentEncoding();
        }
        return _qp;
      }
    }
    
    public static ContentEncoding SevenBit {
      get {
        if(_sevenBit==null) {
          _sevenBit = new ContentEncoding("7bit");
        }
        return _sevenBit;
      }
    }
    
    public static ContentEncoding EightBit {
      get {
        if(_eightBit==null) {
          _eightBit = new ContentEncoding("8bit");
        }
        return _eightBit;
      }
    }
    
    public static ContentEncoding Binary {
      get {
        if(_binary==null) {
          _binary = new ContentEncoding("binary");
        }
        return _binary;
      }
    }
    
    public static ContentEncoding Unknown {
      get {
        if(_unknown==null) {
          _unknown = new ContentEncoding("");
        }
        return _unknown;
      }
    }
    
    /// <summary>
    /// Names match case-insensitively under the invariant culture, so "QUOTED-PRINTABLE" returns
    /// the QP instance. Any unregistered name returns Unknown rather than null. A null name makes
    /// Hashtable.Contains throw.
    /// </summary>
    public static ContentEncoding Get(string name) {
      if(_registry==null) {
        _registry = new Hashtable(new CaseInsensitiveHashCodeProvider(CultureInfo.InvariantCulture), new CaseInsensitiveComparer(CultureInfo.InvariantCulture));
        _registry.Add(Base64.Name, Base64);
        _registry.Add(QP.Name, QP);
        _registry.Add(SevenBit.Name, SevenBit);
        _registry.Add(EightBit.Name, EightBit);
        _registry.Add(Binary.Name, Binary);
      }
      if(_registry.Contains(name)) {
        return (ContentEncoding)_registry[name];
      } else {
        return Unknown;
      }
    }
    
    public ContentEncoding(string name) {
      if(name==null) {
        throw new ArgumentNullException("name");
      }
      _name = name;
    }

    public Stream GetEncoderStream(Stream stream) {
      return GetEncoderStream(stream, 0);
    }
    
    /// <summary>
    /// A null transcoder means the encoding needs no conversion, so the caller gets the same stream
    /// object back. The bufferSize, 0 from the short overload, is handed on unchanged.
    /// </summary>
    public Stream GetEncoderStream(Stream stream, int bufferSize) {
      var tc = CreateEncoder(bufferSize);
      if(tc==null) {
        return stream;
      } else {
        return new TranscoderStream(tc, stream);
      }
    }
    
    public Stream GetDecoderStream(Stream stream) {
      return GetDecoderStream(stream, 0);
    }

    public Stream GetDecoderStream(Stream stream, int bufferSize) {
      var tc = CreateDecoder(bufferSize);
      if(tc==null) {
        return stream;
      } else {
        return new TranscoderStream(tc, stream);
      }
    }

    public Transcoder CreateEncoder() {
      return CreateEncoder(0);
    }
    
    /// <summary>
    /// The base returns null, which is what 7bit, 8bit, binary and Unknown use. The
    /// quoted-printable subclass overrides this and CreateDecoder.
    /// </summary>
    public virtual Transcoder CreateEncoder(int bufferSize) {
      return null;
    }

    public Transcoder CreateDecoder() {
      return CreateDecoder(0);
    }

    public virtual Transcoder CreateDecoder(int bufferSize) {
      return null;
    }
    
    /// <summary>
    /// The base answers false; the quoted-printable override derives its answer from whether '-'
    /// may pass through literally.
    /// </summary>
    protected internal virtual bool HidesBoundaries {
      get {
        return false;
      }
    }

    public virtual string Name {
      get {
        return _name;
      }
    }

    public static ContentEncoding Parse(string fieldValue) {
      if(fieldValue==null) {
        return null;
      }
      return Parse(new FieldLexer(fieldValue));
    }
    
    /// <summary>
    /// Accepts exactly one token followed by end of input. A missing token or trailing text, such
    /// as "base64 extra", yields Unknown.
    /// </summary>
    public static ContentEncoding Parse(FieldLexer lexer) {
      if(!lexer.Expect(Tokens.Token)) {
        return Unknown;
      }
      ContentEncoding enc = Get(lexer.TokenText);
      if(!lexer.Expect(Tokens.End)) {
        return Unknown;
      }
      return enc;
    }

    public void Deparse(FieldWriter writer) {
      writer.WriteToken(Name);
    }

  }
}
