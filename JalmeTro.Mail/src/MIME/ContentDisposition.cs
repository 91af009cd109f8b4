/*
 * Holds a Content-Disposition value: a type such as inline or attachment, plus name/value
 * parameters. Parse fills both from a FieldLexer and rolls back on failure. ToString writes them
 * out and caches the text. The cache is dropped whenever Type changes, Clear runs, or the
 * attribute collection reports a change through its OnChanged override.
 */
using System;
using System.Collections;
using JalmeTro.Testing;

namespace JalmeTro.Mail.MIME {
  public class ContentDisposition {
    private string _type;
    private FieldCollection _attrs;
    private string _cached;
    
    public ContentDisposition() {
    }

    public ContentDisposition(string text) {
      if(!Parse(text)) {
        throw new FormatException("Invalid content disposition format.");
      }
    }
    
    /// <summary>
    /// CopyFrom fills the lazily created attribute collection, so each copied name must pass that
    /// collection's token check.
    /// </summary>
    public ContentDisposition(string type, FieldCollection attributes) {
      Type = type;
      Attributes.CopyFrom(attributes);
    }

    public bool Parse(string text) {
      return Parse(new FieldLexer(text), true);
    }

    /// <summary>
    /// The grammar is a type token or quoted string, then any number of "; name=value" pairs, then
    /// end of input when expectEnd is set. Every return records success so the finally block knows
    /// the outcome. On failure, or if the Type setter or Attributes.Add throws, it clears the
    /// disposition and restores the lexer to its saved position.
    /// </summary>
    public bool Parse(FieldLexer lexer, bool expectEnd) {
      Clear();
      FieldLexer.State state = lexer.Save();
      bool success = false;
      try {
        if(!lexer.Expect(Tokens.Token | Tokens.QuotedString)) {
          return success = false;
        }
        Type = lexer.TokenText;
        while(lexer.Expect(Tokens.Semicolon)) {
          if(!lexer.Expect(Tokens.Token)) {
            return success = false;
          }
          string name = lexer.TokenText;
          if(!lexer.Expect(Tokens.Equals)) {
            return success = false;
          }
          if(!lexer.Expect(Tokens.Token | Tokens.QuotedString)) {
            return success = false;
          }
          Attributes.Add(name, lexer.TokenText);
        }
        if(expectEnd) {
          if(!lexer.Expect(Tokens.End)) {
            return success = false;
          }
        }
        return success = true;
      } finally {
        if(!success) {
          Clear();
          state.Restore(lexer);
        }
      }
    }
    
    [TestCase(20)]
    private void TestParse() {
      Test.OK(Parse("inline"));
      Test.OK(Type == "inline");
      Test.OK(Attributes.Count == 0);
      Test.OK(Parse("    attachment     "));
      Test.OK(Type == "attachment");
      Test.OK(Attributes.Count == 0);
      Test.OK(Parse("attachment; filename=\"virus.doc.exe\""));
      Test.OK(Type == "attachment");
      Test.OK(Attributes.Count == 1);
      Test.OK(Attributes["filename"] == "virus.doc.exe");
      Test.OK(Parse("attachment; filename=trojan.doc.pif"));
      Test.OK(Type == "attachment");
      Test.OK(Attributes.Count == 1);
      Test.OK(Attributes["filename"] == "trojan.doc.pif");
      Test.OK(Parse("x-dogcow; filename=Clarus; x-dog=Spot; x-cow=Ferdinand"));
      Test.OK(Type == "x-dogcow");
      Test.OK(Attributes.Count == 3);
      Test.OK(Attributes["filename"] == "Clarus");
      Test.OK(Attributes["x-dog"] == "Spot");
      Test.OK(Attributes["x-cow"] == "Ferdinand");
    }

    public string Type {
      get {
        return _type;
      }
      set {
        if(!Token.IsSafe(value)) {
          throw new FormatException("Content disposition type “" + value +
                                    "” contains disallowed characters.");
        } else {
          _type = value;
        }
        _cached = null;
      }
    }
    
    /// <summary>
    /// Created on first access and bound to this disposition, so attribute edits invalidate the
    /// cached text.
    /// </summary>
    public FieldCollection Attributes {
      get {
        if(_attrs==null) {
          _attrs = new AttributesCollection(this);
        }
        return _attrs;
      }
    }

    /// <summary>
    /// Checks the field directly, so asking does not create the collection.
    /// </summary>
    public bool HasAttributes {
      get {
        return _attrs!=null && _attrs.Count!=0;
      }
    }

    /// <summary>Determines the high-level disposition class from the disposition type.</summary>
    public DispositionClass Class {
      get {
        CaseInsensitiveComparer cic = CaseInsensitiveComparer.DefaultInvariant;
        // The comparison ignores case, so "INLINE" is Inline; a null Type compares unequal and so
        // reports Attachment.
        if(cic.Compare(Type, "inline")==0) {
          return DispositionClass.Inline;
        } else {
          // any string not recognized is attachment, because attachment is safer.
          return DispositionClass.Attachment;
        }
      }
    }
    
    [TestCase(3)]
    private void TestClass()  {
      Parse("inline");
      Test.OK(Class==DispositionClass.Inline);
      Parse("attachment");
      Test.OK(Class==DispositionClass.Attachment);
      Parse("x-dogcow; x-dog=Spot; x-cow=Ferdinand");
      Test.OK(Class==DispositionClass.Attachment);
    }

    private class AttributesCollection: FieldCollection {
      private ContentDisposition _mom;
      
      public AttributesCollection(ContentDisposition mom) {
        _mom = mom;
      }
      
      /// <summary>
      /// Replaces the base null checks with a check that the name is a valid MIME token; values are
      /// not checked here.
      /// </summary>
      protected override void Validate(Field value) {
        if(!Token.IsSafe(value.Name)) {
          throw new FormatException("Content disposition attribute name “" + value.Name + "” is not a valid MIME token.");
        }
      }
      
      protected override void OnChanged() {
        _mom._cached = null;
        base.OnChanged();
      }
    }
    
    /// <summary>
    /// The type and names go through WriteToken and the values through WriteWord. The text stays
    /// cached until Type, Clear or an attribute change resets _cached.
    /// </summary>
    public override string ToString() {
      if(_cached==null) {
        FieldWriter w = new FieldWriter();
        w.WriteToken(Type);
        for(var i = 0; i < Attributes.Count; i++) {
          Field fld = Attributes[i];
          w.WriteToken(Tokens.Semicolon);
          w.WriteToken(fld.Name);
          w.WriteToken(Tokens.Equals);
          w.WriteWord(fld.Value);
        }
        _cached = w.ToString();
      }
      return _cached;
    }

    /// <summary>True if the disposition was not set at all.</summary>
    public bool IsNull {
      get {
        return Type==null;
      }
    }

    /// <summary>Clears the disposition.</summary>
    public void Clear() {
      // _type is set directly, so null is stored without the Type setter's token check; a failed
      // Parse therefore leaves IsNull true.
      _cached = null;
      _type = null;
      if(_attrs!=null) {
        _attrs.Clear();
      }
    }
  }
}
