namespace JalmeTro.Mail.MIME {
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using JalmeTro.Testing;
    /// <summary>
    /// A MIME content type: media, subtype and an ordered attribute list, with change events that
    /// allow read-only instances.
    /// </summary>
    public class ContentType
    {
	public event EventHandler
	Changed;

	public event EventHandler
	WillChange;

	private bool
	_changing;

	private byte
	_trancount;

	/// <summary>
	/// _trancount nests changes, so a setter called inside CopyFrom or Clear raises WillChange and
	/// Changed only once, at the outermost level. A WillChange handler that throws stops the change
	/// before _trancount is raised.
	/// </summary>
	private void
	OnWillChange()
	{
		// Reentry from a WillChange handler would see a half-made change, so it is refused.
		if (_changing)
			throw new InvalidOperationException(
				"A WillChange handler cannot (directly or indirectly)"
				+ " modify the subject of the WillChange handler."
			);
		_changing = true;
		try
		{
			if (_trancount == 0 && WillChange != null)
				WillChange(this, EventArgs.Empty);
		}
		finally
		{
			_changing = false;
		}
		_trancount += 1;
	}

	private void
	OnChanged()
	{
		// Every change, including attribute changes, drops the cached text and charset.
		_trancount -= 1;
		_cached = null;
		_cachedCharset = null;
		_cachedCharsetValid = false;
		if (_trancount == 0 && Changed != null)
			Changed(this, EventArgs.Empty);
	}

	/* ---------------------------------------------------------------- *\
	 * ContentType()
	 *
	 * Constructor.
	 *
	 * May throw: Nothing

	 * EXIT:  media‐class and attribute collection construed to be empty.
	\* ---------------------------------------------------------------- */
	public ContentType()
	{
	}

	public ContentType(string text)
	{
		if (!this.Parse(text))
			throw new FormatException(
				string.Format(
					CultureInfo.InvariantCulture,
					"Invalid MIME content type: {0}",
					text
				)
			);
	}

	public ContentType(ContentType type)
	{
		this.CopyFrom(type);
	}

	public ContentType(string media, string subtype)
	{
		this.Media = media;
		this.Subtype = subtype;
	}
	public ContentType(string media, string subtype, FieldCollection attributes)
	{
		this.Media = media;
		this.Subtype = subtype;
		this.Attributes.CopyFrom(attributes);
	}

	public bool Parse(string text)
	{
		if (text == null)
		{
			this.Clear();
			return true;
		}
		return Parse(new FieldLexer(text), true);
	}
	
	public void CopyFrom(ContentType peer)
	{
		this.OnWillChange();
		
		this.Media = peer.Media;
		this.Subtype = peer.Subtype;
		// The attributes are read through HasAttributes so that no collection is created for a
		// type without attributes.
		if (this.HasAttributes)
			this.Attributes.Clear();
		if (peer.HasAttributes)
			this.Attributes.CopyFrom(peer.Attributes);
		
		this.OnChanged();
	}
	
	/* ---------------------------------------------------------------- *\
	 * ✥public bool Parse(FieldLexer lexer, bool expectEnd)
	 *
	 * Attempt to consume a complete MIME content type from the specified
	 * lexer. If the input parses as MIME content type, return *true*. If
	 * the input did not parse, ensure that the receiving content type is
	 * null, ensure that the lexer is restored to its initial state, and
	 * return *false*.
	 *
	 * May throw: Nothing
	 *
	 * ENTRY: `lexer` is set to the beginning of a MIME content type. If
	 * `expectEnd` is true, the content type must be the last item in the
	 * field; otherwise the parse returns true provided that some prefix
	 * of the remaining unconsumed input (the remainder of the textual
	 * data from which the lexer was constructed) contains a valid
	 * representation of a MIME content type.
	 *
	 * EXIT:  If *false,* the receiver is null and the lexer has been
	 * restored to its state at entry. If *true,* the type has been
	 * parsed successfully and the lexer has been advanced past the
	 * subtype and any attribute/value pairs that follow it.
	 *
	 * ALGORITHM:
	 * ⋄ Inhale the top‐level media type. No attempt is made to
	 *   translate the media to a specific case.
	 * ⋄ Inhale the subtype, then any attribute/value pairs.

	 * Take the *type,* a keyword which identifies the most general type
	 * of data that the entity contains, and the *subtype,* a keyword
	 * which identifies a more specific type of data and thereby
	 * determines the format of the data, plus optional parameters just to
	 * keep it all interesting.
	\* ---------------------------------------------------------------- */
	public bool Parse(FieldLexer lexer, bool expectEnd)
	{
		// Clearing first means a failed parse leaves IsNull true, as the self-test checks.
		this.Clear();
		FieldLexer.State parseState = lexer.Save();
		bool	pIsHappy = false;
		
		try
		{
			if (!lexer.Expect(Tokens.QuotedString | Tokens.Token))
				return (pIsHappy = false);
			// A quoted media name is taken unescaped and still goes through the Media setter's
			// token check, which can throw.
			Media = lexer.TokenText;
			
			if (!lexer.Expect(Tokens.Slash))
				return (pIsHappy = false);
			
			if (!lexer.Expect(Tokens.QuotedString | Tokens.Token))
				return (pIsHappy = false);
			Subtype = lexer.TokenText;

			string	attrName;
			// Parse any attribute/value specifications.
			while (lexer.Expect(Tokens.Semicolon))
			{
				// Attribute names must be bare tokens; only values may be quoted.
				if (!lexer.Expect(Tokens.Token))
					return (pIsHappy = false);
				
				attrName = lexer.TokenText;
				if (!lexer.Expect(Tokens.Equals))
					return (pIsHappy = false);

				if (!lexer.Expect(
					Tokens.QuotedString | Tokens.Token
				))
					return pIsHappy = false;
				
				// Attributes are appended in header order; Compare and ToString depend on that
				// order.
				Attributes.Add(attrName, lexer.TokenText);
			}

			// With expectEnd false, trailing text is left for the caller to read.
			if (expectEnd && !lexer.Expect(Tokens.End))
				return (pIsHappy = false);
			
			return (pIsHappy = true);
		}
		finally
		{
			if (!pIsHappy)
			{
				Clear();
				parseState.Restore(lexer);
			}
		}
	}

	/* ---------------------------------------------------------------- *\
	 * ✥private void _TestParse():
	 *
	 * Just a weak low‐level test for ContentType.Parse()
	 * 
	\* ---------------------------------------------------------------- */
	[TestCase(24)]
	private void _TestParse()
	{
		Test.OK(Parse("message/rfc822"));
		Test.OK(Media == "message");
		Test.OK(Subtype == "rfc822");
		Test.OK(Attributes.Count == 0);

		Test.OK(Parse("text/plain; charset=us-ascii"));
		Test.Name("Media");		Test.Eq("text", Media);
		Test.Name("Subtype");	Test.Eq("plain", Subtype);
		Test.Name("Attributes.Count");		Test.Eq(1, Attributes.Count);
		Test.Name("Attributes[\"charset\"]");	Test.Eq("us-ascii", Attributes["charset"]);
		
		Test.Eq(true, Parse("multipart/mixed"));
		Test.Name("Media");		Test.Eq("multipart", Media);
		Test.Name("Subtype");	Test.Eq("mixed", Subtype);
		Test.Name("Attributes.Count");		Test.Eq(0, Attributes.Count);
		Test.Name("HasAttributes");		Test.Eq(false, HasAttributes);

		Test.OK(Parse("text/html"));
		Test.Name("Media");		Test.Eq("text", Media);
		Test.Name("Subtype");	Test.Eq("html", Subtype);
		Test.Name("Attributes.Count");		Test.Eq(0, Attributes.Count);

		Test.OK(Parse("application/quicktime"));
		Test.Name("Media");		Test.Eq("application", Media);
		Test.Name("Subtype");	Test.Eq("quicktime", Subtype);
		Test.Name("Attributes.Count");		Test.Eq(0, Attributes.Count);

		Test.OK(!Parse("gobbledygook"), "parse fails on gobbledygook");
		Test.Name("IsNull (after a failed parse)"); Test.Eq(true, IsNull);
	}

	
	private string
	_media;

	/* ---------------------------------------------------------------- *\
	 *  ✥public String Media
	 *
	 * Top‐level media type. Language in this comment reflects RFC 2045.
	 *
	 * Setting the media type also determines the entity class (see
	 * Classify).
	 *
	 * Throws: FormatException if `value` contains disallowed characters.
	\* ---------------------------------------------------------------- */
	public String Media
	{
		set
		{
			if (value != null && !Token.IsSafe(value))
				throw new FormatException(
					"MIME media type “" + value + "” contains disallowed characters."
				);

			// Classify runs inside the change so Class and Media never disagree.
			OnWillChange();
			_class = Classify(value);
			_media = value;
			OnChanged();
		}

		get
		{
			return _media;
		}
	}

	private string
	_subtype;

	/* ---------------------------------------------------------------- *\
	 * ✥Subtype
	 * 
	 * Refine `type` and determine a specific entity format.
	 *
	 * Throws: FormatException if `value` contains disallowed characters.
	\* ---------------------------------------------------------------- */
	public string Subtype
	{
		set
		{
			if (value != null && !Token.IsSafe(value))
				throw new FormatException(
					"MIME subtype “" + value + "” contains disallowed characters."
				);
			
			OnWillChange();
			_subtype = value;
			OnChanged();
		}
	
		get
		{
			return _subtype;
		}
	}
	
	#region ⌂Attributes
	
	private class AttributesCollection : FieldCollection
	{
		ContentType
		_mom;

		public AttributesCollection(ContentType mom)
		{
			_mom = mom;
		}
		
		/// <summary>
		/// Only names are checked; values are written by WriteWord, which can quote them.
		/// </summary>
		protected override void
		Validate(Field value)
		{
			if (!Token.IsSafe(value.Name))
				throw new FormatException(
					"Content-type attribute name “" + value.Name
					+ "” is not a valid MIME token."
				);
		}

		/// <summary>
		/// Attribute changes go through the owner's WillChange, so a read-only ContentType also
		/// blocks attribute edits.
		/// </summary>
		protected override void
		OnWillChange()
		{
			_mom.OnWillChange();
			base.OnWillChange();
		}

		protected override void
		OnChanged()
		{
			_mom.OnChanged();
			base.OnChanged();
		}
	}

	
	private FieldCollection
	_attrs;
	
	/* ---------------------------------------------------------------- *\
	 * ✥ContentType.Attributes
	 *
	 * The attribute collection.
	 *
	 * Throws: Nothing
	\* ---------------------------------------------------------------- */
	public FieldCollection Attributes
	{
		get
		{
			// Created on first access; HasAttributes avoids this allocation.
			if (_attrs == null)
				_attrs = new AttributesCollection(this);
			return _attrs;
		}
	}

	public bool HasAttributes
	{
		get
		{
			return _attrs != null && _attrs.Count != 0;
		}
	}

	#endregion ⌂Attributes

	private EntityClass	_class = EntityClass.Data;
	
	public EntityClass Class
	{
		get
		{
			return _class;
		}
	}

	[TestCase(4)]
	private void
	TestClassify()
	{
		Parse("message/rfc822");	Test.OK(this.Class == EntityClass.Message);
		Parse("multipart/mixed");	Test.OK(this.Class == EntityClass.Multipart);
		Parse("text/html");		Test.OK(this.Class == EntityClass.Text);
		Parse("application/quicktime");Test.OK(this.Class == EntityClass.Data);
	}
	
	/// <summary>
	/// Matching ignores case; null or any other media falls to Data.
	/// </summary>
	private static EntityClass Classify(string media)
	{
		CaseInsensitiveComparer	cmp = CaseInsensitiveComparer.DefaultInvariant;
		if (cmp.Compare(media, "multipart") == 0)
			return EntityClass.Multipart;
		else if (cmp.Compare(media, "text") == 0)
			return EntityClass.Text;
		else if (cmp.Compare(media, "message") == 0)
			return EntityClass.Message;
		else
			return EntityClass.Data;
	}
	
	/* ---------------------------------------------------------------- *\
	 * ✥ContentType.DefaultTransferEncoding
	 *
	 * Return the class‐specific (media) default transfer encoding.
	 *
	 * Binary (class: Data) always defaults to base64. Text defaults to
	 * *qp; message and multipart content default to 8bit.
	 *
	 * Throws: Nothing
	 *
	 * ALGORITHM:
	 * ⋄ `switch` on the media class.
	 * ⋄ dutifully return what we're told.
	 * ⋄ Otherwise: return *ContentEncoding.EightBit;
	\* ---------------------------------------------------------------- */
	public ContentEncoding DefaultTransferEncoding
	{
		get
		{
			switch (Class)
			{
				case EntityClass.Data:	return ContentEncoding.Base64;
				case EntityClass.Text:	return ContentEncoding.QP;
				default:					return ContentEncoding.EightBit;
			}
		}
	}

	public Encoding Charset
	{
		set
		{
			// BodyName is the name written to the header, as in "charset=utf-8".
			this.Attributes["charset"] = value.BodyName;
		}
		get
		{
			Encoding	senderCharset = SpecifiedCharset;
			if (senderCharset == null)
				senderCharset = Encoding.ASCII;
			return senderCharset;
		}
	}

	public Encoding SpecifiedCharset
	{
		get
		{
			// An unknown or unsupported charset name is cached as null, so the lookup is not
			// retried until the next change.
			if (_cachedCharsetValid == false)
			{
				string	charset = Attributes["charset"];
				if (charset == null)
					_cachedCharset = null;
				else try
				{
					_cachedCharset = Encoding.GetEncoding(charset);
				}
				catch (ArgumentException)
				{
					_cachedCharset = null;
				}
				catch (NotSupportedException)
				{
					_cachedCharset = null;
				}
				_cachedCharsetValid = true;
			}
			return _cachedCharset;
		}
	}

	/* ---------------------------------------------------------------- *\
	 * ✥public String ToString()
	 
	 * Render the content type as a header field value.
	 
	 * Throws: Nothing
	 *
	 * ENTRY: ContentType is valid
	 
	 * EXIT:  The rendered value has been cached and returned.
	\* ---------------------------------------------------------------- */
	private string
	_cached;

	private bool
	_cachedCharsetValid = false;

	private Encoding
	_cachedCharset;

	/// <summary>
	/// The cached text stays valid because every change goes through OnChanged.
	/// </summary>
	public override string ToString()
	{
		// We cache the result because this method is invoked so often.
		if (_cached == null)
		{
			FieldWriter	output = new FieldWriter();
			output.WriteToken(Media);
			output.WriteToken(Tokens.Slash);
			output.WriteToken(Subtype);
			for (int N = 0; N != Attributes.Count; ++N)
			{
				Field	f = Attributes[N];
				output.WriteToken(Tokens.Semicolon);
				output.WriteToken(f.Name);
				output.WriteToken(Tokens.Equals);
				output.WriteWord(f.Value);
			}
			_cached = output.ToString();
		}
		
		return _cached;
	}

	[TestCase]
	private void
	TestToString()
	{
		this.CopyFrom(ContentType.Mixed);
		Test.Eq(ContentType.Mixed.ToString(), this.ToString());
	}

	private static EventHandler
	_blockChangeHandler;
	
	/// <summary>
	/// Each read returns a new copy; writing to the original does not affect it. Any later change
	/// to the copy, including attribute edits, throws in its WillChange handler.
	/// </summary>
	public ContentType ReadOnly
	{
		get
		{
			if (_blockChangeHandler == null)
				_blockChangeHandler = new EventHandler(BlockChange);
			
			ContentType
			peer = new ContentType(this);
			peer.WillChange += _blockChangeHandler;
			
			return peer;
		}
	}

	private static void
	BlockChange(object sender, System.EventArgs e)
	{
		throw new InvalidOperationException(
			"This MIME content type is read-only."
		);
	}
	
	public bool IsNull
	{
		get
		{
			return _media == null || _subtype == null;
		}
	}

	public void Clear()
	{
		OnWillChange();
		
		Media = null;
		Subtype = null;
		if (HasAttributes)
			Attributes.Clear();
		
		OnChanged();
	}
	
	public bool Equals(
		ContentType	peer,
		bool			compareAttributes
	)
	{
		return Compare(this, peer, compareAttributes) == 0;
	}
	
	/// <summary>
	/// Nulls sort first. Media and subtype are compared without regard to case, then attributes in
	/// pairs by position. When all shared pairs match, the list with more attributes sorts later.
	/// </summary>
	public static int Compare(
		ContentType		x,
		ContentType		y,
		bool				compareAttributes
	)
	{
		if (x != null && y == null)
			return 1;
		else if (x == null && y != null)
			return -1;
		else if (x == null && y == null)
			return 0;
		
		CaseInsensitiveComparer
		comparer = CaseInsensitiveComparer.DefaultInvariant;

		int
		cmp = comparer.Compare(x.Media, y.Media);
		if (cmp == 0)
			cmp = comparer.Compare(x.Subtype, y.Subtype);
		
		if (cmp == 0 && compareAttributes)
		{
			Field	xField;
			Field	yField;
			
			for (
				int N = 0;
				cmp == 0 && N < x.Attributes.Count && N < y.Attributes.Count;
				++N
			)
			{
				xField = x.Attributes[N];
				yField = y.Attributes[N];
				
				cmp = comparer.Compare(xField.Name, yField.Name);
				if (cmp == 0)
					cmp = comparer.Compare(xField.Value, yField.Value);
			}
		
			if (cmp == 0)
				cmp = comparer.Compare(x.Attributes.Count, y.Attributes.Count);
		}
		
		return cmp;
	}
	
	#region ⌂Constants
	
	private static ContentType
	_Null;
	
	public static ContentType Null
	{
		get
		{
			// Lazy setup without a lock; two threads may each build a copy, which is harmless
			// because the copies are equal and read-only.
			if (_Null == null)
				_Null = new ContentType().ReadOnly;
			return _Null;
		}
	}

	private static ContentType
	_Text;

	public static ContentType Text
	{
		get
		{
			if (_Text == null)
				_Text = new ContentType("text/plain").ReadOnly;
			return _Text;
		}
	}

	private static ContentType
	_ASCIIText;

	public static ContentType ASCIIText
	{
		get
		{
			if (_ASCIIText == null)
				_ASCIIText = new ContentType("text/plain; charset=us-ascii").ReadOnly;
			return _ASCIIText;
		}
	}
	
	private static ContentType
	_UTF8Text;
	
	public static ContentType UTF8Text
	{
		get
		{
			if (_UTF8Text == null)
				_UTF8Text = new ContentType("text/plain; charset=utf-8").ReadOnly;
			return _UTF8Text;
		}
	}
	
	private static ContentType
	_HTML;

	public static ContentType HTML
	{
		get
		{
			if (_HTML == null)
				_HTML = new ContentType("text/html").ReadOnly;
			return _HTML;
		}
	}

	private static ContentType
	_OctetStream;

	public static ContentType OctetStream
	{
		get
		{
			if (_OctetStream == null)
				_OctetStream = new ContentType("application/octet-stream").ReadOnly;
			return _OctetStream;
		}
	}
	
	private static ContentType
	_Mixed;

	public static ContentType Mixed
	{
		get
		{
			if (_Mixed == null)
				_Mixed = new ContentType("multipart/mixed").ReadOnly;
			return _Mixed;
		}
	}

	private static ContentType
	_Alternatives;

	public static ContentType Alternatives
	{
		get
		{
			if (_Alternatives == null)
				_Alternatives = new ContentType("multipart/alternative").ReadOnly;
			return _Alternatives;
		}
	}

	private static ContentType
	_Message;

	public static ContentType Message
	{
		get
		{
			if (_Message == null)
				_Message = new ContentType("message/rfc822").ReadOnly;
			return _Message;
		}
	}

	private static ContentType
	_Digest;

	public static ContentType Digest
	{
		get
		{
			if (_Digest == null)
				_Digest = new ContentType("multipart/digest").ReadOnly;
			return _Digest;
		}
	}

	private static ContentType
	_FormData;

	public static ContentType FormData
	{
		get
		{
			if (_FormData == null)
				_FormData = new ContentType("multipart", "form-data").ReadOnly;
			return _FormData;
		}
	}

	private static ContentType
	_URLEncodedForm;

	public static ContentType URLEncodedForm
	{
		get
		{
			if (_URLEncodedForm == null)
				_URLEncodedForm = new ContentType("application", "x-www-form-urlencoded").ReadOnly;
			return _URLEncodedForm;
		}
	}

	private static ContentType
	_XML;

	public static ContentType XML
	{
		get
		{
			if (_XML == null)
				_XML = new ContentType("text", "xml").ReadOnly;
			return _XML;
		}
	}

	#endregion Constants
    }
}
