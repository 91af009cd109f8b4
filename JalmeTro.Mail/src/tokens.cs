namespace JalmeTro.Mail {
	/// <summary>
	/// Specifies what kind of tokens a scanner returns.
	/// </summary>
	[System.Flags]
	public enum Tokens {
		/// <summary>
		/// No token type is specified.
		/// </summary>
		None				= 0,

		/// <summary>
		/// A contiguous sequence of whitespace.
		/// </summary>
		Whitespace			= 0x000001,

		/// <summary>
		/// A parenthesized comment.
		/// </summary>
		Comment				= 0x000002,

		/// <summary>
		/// A double-quoted string
		/// </summary>
		QuotedString		= 0x000004,

		/// <summary>
		/// Any non-delimiter character not returned for another token.
		/// </summary>
		Token				= 0x000008,

		/// <summary>
		/// A right parenthesis.
		/// </summary>
		RightParenthesis	= 0x000010,

		/// <summary>
		/// A left angle bracket.
		/// </summary>
		LeftAngle			= 0x000020,

		/// <summary>
		/// A right angle bracket.
		/// </summary>
		RightAngle			= 0x000040,

		/// <summary>
		/// A left square bracket.
		/// </summary>
		LeftBracket			= 0x000080,

		/// <summary>
		/// A right square bracket.
		/// </summary>
		RightBracket		= 0x000100,

		/// <summary>
		/// An at-sign.
		/// </summary>
		At					= 0x000200,

		/// <summary>
		/// A comma.
		/// </summary>
		Comma				= 0x000400,

		/// <summary>
		/// A semicolon.
		/// </summary>
		Semicolon			= 0x000800,

		/// <summary>
		/// A colon.
		/// </summary>
		Colon				= 0x001000,

		/// <summary>
		/// A backwards slash.
		/// </summary>
		Backwhack			= 0x002000,

		/// <summary>
		/// A forward slash.
		/// </summary>
		Slash				= 0x004000,

		/// <summary>
		/// A question mark.
		/// </summary>
		Que					= 0x008000,

		/// <summary>
		/// An equals-sign.
		/// </summary>
		Equals				= 0x010000,

		/// <summary>
		/// The end of the input stream.
		/// </summary>
		End					= 0x020000,

		/// <summary>
		/// A sub text (not top level).
		/// </summary>
		DomainLiteral		= 0x040000,

		/// <summary>
		/// Atom.
		/// </summary>
		Atom				= 0x080000,

		/// <summary>
		/// A dot.
		/// </summary>
		Dot					= 0x100000,	

		/// <summary>
		/// A left parenthesis.
		/// </summary>
		LeftParenthesis		= 0x200000,

		/// <summary>
		/// Any RFC 822 token type.
		/// </summary>
		RFC822 =	Whitespace |
					Comment |
					QuotedString |
					RightParenthesis |
					LeftAngle |
					RightAngle |
					LeftBracket |
					RightBracket |
					At |
					Comma |
					Semicolon |
					Colon |
					DomainLiteral |
					Atom |
					Dot |
					End,

		/// <summary>
		/// Any MIME token type; this includes the entire space of supported
		/// token types.
		/// </summary>
		MIME =	Whitespace |
				Comment |
				QuotedString |
				Token |
				RightParenthesis |
				LeftAngle |
				RightAngle |
				LeftBracket |
				RightBracket |
				At |
				Comma |
				Semicolon |
				Colon |
				Backwhack |
				Slash |
				Que |
				Equals |
				End
	}
}
