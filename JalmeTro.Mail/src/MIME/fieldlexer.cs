/*
 * Splits a header field value into tokens one at a time, keeping only the current token's kind,
 * start and length within a character range. Callers drive it through Expect, which reads the next
 * token, passes over whitespace and comments unless those are asked for, and rewinds on a
 * mismatch. Save and State.Restore let a parser such as ContentType.Parse rewind across several
 * Expect calls. TokenText builds the current token's text on demand.
 */
namespace JalmeTro.Mail.MIME {
    using System.Text;
    public sealed class FieldLexer
    {
	private static readonly char[] _empty = new char[0];

	private char[] _data;
	private int _dataStart;
	private int _dataLength;
	private Tokens _token;
	private int _tokenStart;
	private int _tokenLength;
	private StringBuilder _tokenData = new StringBuilder();

	public FieldLexer()
	{
		Reset(_empty, 0, 0);
	}

	public FieldLexer(string fieldValue)
	{
		Reset(fieldValue);
	}

	public FieldLexer(char[] fieldValue)
	{
		Reset(fieldValue);
	}

	public FieldLexer(char[] fieldValue, int start, int length)
	{
		Reset(fieldValue, start, length);
	}

	public void Reset(string data)
	{
		Reset(
			data != null ? data.ToCharArray() : _empty,
			0,
			data != null ? data.Length : 0
		);
	}

	public void Reset(char[] data)
	{
		Reset(
			data != null ? data : _empty,
			0,
			data != null ? data.Length : 0
		);
	}

	public void Reset(char[] data, int start, int length)
	{
		_data = data;
		_dataStart = start;
		_dataLength = start + length;
		this.Reset();
	}
	
	/// <summary>
	/// Rewinds to the start of the range with no current token, so the next _Lex reads the first
	/// character.
	/// </summary>
	public void Reset()
	{
		_token = Tokens.None;
		_tokenStart = _dataStart;
		_tokenLength = 0;
		_tokenData.Length = 0;
	}

	public Tokens Token { get { return _token; } }
	public string TokenText
	{
		get
		{
			if (this.Token == Tokens.Comment)
			{
				// Comment text is built lazily: _ScanComment only measures the comment, and
				// _ParseComment fills the buffer here. "()" has length 2 and yields an empty
				// string.
				if (_tokenData.Length == 0 && _tokenLength > 2)
					this._ParseComment();
				return _tokenData.ToString();
			}
			else if (this.Token == Tokens.QuotedString)
				return _tokenData.ToString();
			
			else if (this.Token == Tokens.Token)
				return new string(_data, _tokenStart, _tokenLength);
			
			else
				return new string(_data, _tokenStart, _tokenLength);
		}
	}

	public bool Expect(Tokens tokens)
	{
		State	state = this.Save();
		bool	happy = false;

		try
		{
			this._Lex();
			// Whitespace and comments are passed over unless tokens includes their kind. Tokens is
			// tested as a bit set, so any shared bit is a match. For " /", Expect(Tokens.Slash)
			// reads a whitespace token, then the slash, and returns true.
			while (_token == Tokens.Whitespace || _token == Tokens.Comment)
			{
				if ((tokens & _token) != 0)
					return (happy = true);
				this._Lex();
			}
			return (happy = (tokens & _token) != 0);
		}
		finally
		{
			// On a mismatch the lexer returns to the token it held before the call, so a failed
			// Expect consumes nothing.
			if (!happy)
				state.Restore(this);
		}
	}

	private bool _Lex()
	{
		// Each token starts where the previous one ended. Single-character tokens, including each
		// whitespace character, keep the length of 1 set below.
		_tokenStart += _tokenLength;
		_tokenData.Length = 0;

		// The end test compares the position with the end of the range, start plus length.
		if (_tokenStart >= _dataLength)
		{
			_token = Tokens.End;
			return false;
		}
		
		_tokenLength = 1;
		switch (_data[_tokenStart])
		{
			case '<':
				_token = Tokens.LeftAngle;
				break;
			case '>':
				_token = Tokens.RightAngle;
				break;
			case '[':
				_token = Tokens.LeftBracket;
				break;
			case ']':
				_token = Tokens.RightBracket;
				break;
			case '@':
				_token = Tokens.At;
				break;
			case ';':
				_token = Tokens.Semicolon;
				break;
			case ':':
				_token = Tokens.Colon;
				break;
			case '\\':
				_token = Tokens.Backwhack;
				break;
			case '/':
				_token = Tokens.Slash;
				break;
			case '?':
				_token = Tokens.Que;
				break;
			case '=':
				_token = Tokens.Equals;
				break;
			case '(':
				_token = Tokens.Comment;
				this._ScanComment();
				break;
			case '"':
				_token = Tokens.QuotedString;
				this._ScanQString();
				break;
			case ')':
				_token = Tokens.RightParenthesis;
				break;
			case ',':
				_token = Tokens.Comma;
				break;
			case ' ':
			case '\t':
			case '\r':
			case '\n':
				_token = Tokens.Whitespace;
				break;
			default:
				_token = Tokens.Token;
				this._ScanToken();
				break;
		}

		return true;
	}

	private void _ScanWhiteSpace()
	{
		while (_tokenStart + _tokenLength < _dataLength)
		{
			switch (_data[_tokenStart + _tokenLength])
			{
				case ' ':
				case '\t':
				case '\r':
				case '\n':
					++_tokenLength;
					continue;

				default:
					return;
			}
		}
	}

	private void _ScanComment()
	{
		_tokenData.Length = 0;
		int	parenthetical = 0;
		bool	quoteNext = false;

		while (_tokenStart + _tokenLength < _dataLength)
		{
			// Counts nested parentheses, so "(a (b) c)" ends at the last ')'. A backslash keeps
			// the next character from counting. The closing ')' is included in _tokenLength, and
			// an unclosed comment runs to the end of the range.
			char	theChar = _data[_tokenStart + _tokenLength++];

			if (quoteNext)
				quoteNext = false;
			else
				switch (theChar)
				{
					case ')':
						if (parenthetical == 0)
							return;
						--parenthetical;
						break;
					
					case '(':
						++parenthetical;
						break;

					case '\\':
						quoteNext = true;
						break;
				}
		}
	}

	private void _ParseComment()
	{
		_tokenData.Length = 0;
		bool	pendingQuote = false;
		// Skips the outer parentheses, drops each backslash but keeps the character after it, and
		// drops CR and LF. So "(x \) y)" yields "x ) y".
		for (int N = 1; N < _tokenLength - 1; ++N)
		{
			char	theChar = _data[_tokenStart + N];
			if (pendingQuote)
			{
				_tokenData.Append(theChar);
				pendingQuote = false;
			}
			else
				switch (theChar)
				{
					case '(':
					case ')':
						_tokenData.Append(theChar);
						break;

					case '\\':
						pendingQuote = true;
						break;

					case '\r':
					case '\n':
						break;
	
					default:
						_tokenData.Append(theChar);
						break;
				}
		}
	}

	private void _ScanQString()
	{
		bool	pendingQuo = false;
		while (_tokenStart + _tokenLength < _dataLength)
		{
			// The opening quote was counted by _Lex. The closing quote is consumed but not stored,
			// backslashes are removed, and an unclosed string runs to the end of the range.
			char	theChar = _data[_tokenStart + _tokenLength++];
			if (pendingQuo)
			{
				_tokenData.Append(theChar);
				pendingQuo = false;
			}
			else
				switch (theChar)
				{
					case '"':
						return;

					case '\\':
						pendingQuo = true;
						break;

					default:
						_tokenData.Append(theChar);
						break;
				}
		}
	}

	private void _ScanToken()
	{
		_tokenData.Append(_data[_tokenStart]);
		// The first character was counted by _Lex. The token grows until whitespace or a special
		// character, which is left for the next _Lex, so "us-ascii;" gives length 8.
		while (_tokenStart + _tokenLength < _dataLength)
		{
			char		theChar = _data[_tokenStart + _tokenLength];

			switch (theChar)
			{
				case ' ':
				case '\t':
				case '\r':
				case '\n':
				case ',':
				case '(':
				case ')':
				case '@':
				case '[':
				case ']':
				case '<':
				case '>':
				case ':':
				case ';':
				case '\\':
				case '/':
				case '?':
				case '=':
				case '"':
					return;
				default:
					++_tokenLength;
					_tokenData.Append(theChar);
					break;
			}
		}
	}

	public State Save()
	{
		return new State(this);
	}

	public struct State
	{
		private int _tokenStart;
		private bool _start;

		public State(FieldLexer lexer)
		{
			_tokenStart = lexer._tokenStart;
			_start = lexer._token == Tokens.None;
		}

		public void Restore(FieldLexer lexer)
		{
			// Reset empties the token buffer. When a token was current, it is therefore scanned
			// again from its saved start with _tokenLength 0, which rebuilds its kind and its
			// TokenText.
			lexer.Reset();
			lexer._tokenStart = _tokenStart;
			lexer._tokenLength = 0;

			if (!_start)
				lexer._Lex();
		}
	}
 }
}
