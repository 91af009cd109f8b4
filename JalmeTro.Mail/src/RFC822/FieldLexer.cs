/*
 * Splits a character slice of an RFC 822-style header into tokens one at a time. Each _Lex call
 * moves past the current token and classifies the next character. For comments, quoted strings,
 * domain literals and atoms it calls a scanner that finds the token's extent and may collect
 * unescaped text in _tokenData. Callers step with Expect, which skips whitespace and comments
 * unless asked for them and rewinds on a miss using State, the same snapshot Save returns for
 * one-token lookahead. TokenText turns the current token into a string, parsing comment text only
 * when first asked.
 */
using System;
using System.Text;

namespace JalmeTro.Mail.RFC822 {
    /// <summary>
    /// Provide lexing, mainly for compound email addresses, but which
    /// is also suitable for processing RFC 822-based headers.
    /// </summary>
    public sealed class FieldLexer {
        /// <summary>
        /// Holds the state of the block. Can be used to implement a one-token
        /// lookahead.
        /// </summary>
        public struct State {
            /// <summary>
            /// Only the token's start and whether no token had been read are kept; Restore rebuilds
            /// the rest by lexing again.
            /// </summary>
            private int _tokenStart;
            private bool _start;

            public State(FieldLexer lexer) {
                _tokenStart = lexer._tokenStart;
                _start = lexer._token == Tokens.None;
            }

            /// <summary>
            /// Reset clears the token data, and the saved start with length 0 then makes _Lex
            /// rescan the same token. For example, a saved quoted string at index 4 is scanned
            /// again from 4 and its text is rebuilt. A snapshot taken before the first token leaves
            /// the lexer at None.
            /// </summary>
            public void Restore(FieldLexer lexer) {
                lexer.Reset();
                lexer._tokenStart = _tokenStart;
                lexer._tokenLength = 0;
                if (!_start) {
                    lexer._Lex();
                }
            }
        }
                    
        // The base of the header
        private char[] _data;

        // The base of the block
        private int _dataStart;
        
        // The end of the block, start plus length
        private int _dataLength;

        // The current token
        private Tokens _token;

        // The start of the current token
        private int _tokenStart;

        // The length of the current token
        private int _tokenLength;

        // StringBuilder to hold the calculated data
        private StringBuilder _tokenData = new StringBuilder(); 
        /// <summary>
        /// Shared zero-length array that the string and array Reset overloads use in place of null
        /// input, so null becomes an empty block.
        /// </summary>
        private static readonly char[] _empty = new char [ 0 ] ;

        public FieldLexer() {
            Reset(_empty, 0, 0);
        }

        public FieldLexer(string data) {
            Reset(data);
        }

        public FieldLexer(char[] data) {
            Reset(data);
        }

        public FieldLexer(char[] data, int start, int length) {
            Reset(data, start, length);
        }

        /// <summary>
        /// A null string gives an empty block; otherwise the whole string is copied into a char
        /// array.
        /// </summary>
        public void Reset(string data) {
            Reset((data != null) ? data.ToCharArray() : _empty,
                0,
                (data != null) ? data.Length : 0);
        }

        public void Reset(char[] data) {
            Reset((data != null) ? data : _empty,
                0,
                (data != null) ? data.Length : 0);
        }

        /// <summary>
        /// Callers must keep start and length inside data, because nothing is checked here.
        /// _dataLength becomes an end index: start 5 and length 10 let tokens run over indices 5 to
        /// 14.
        /// </summary>
        public void Reset(char[] data, int start, int length) {
            _data = data;
            _dataStart = start;
            _dataLength = start + length;
            Reset();
        }

        public void Reset() {
            _token = Tokens.None;
            _tokenStart = _dataStart;
            _tokenLength = 0;
            _tokenData.Length = 0;
        }

        /// <summary>
        /// Index just past the current token; before the first _Lex it equals the block start.
        /// </summary>
        public int CurrentIndex {
            get {
                return _tokenStart + _tokenLength;
            }
        }

        public Tokens Token
        {
            get
            {
                return _token;
            }
        }

        /// <summary>
        /// Quoted strings and domain literals return the unescaped text gathered while scanning,
        /// without their delimiters. Atoms and single-character tokens return the raw characters
        /// from _data.
        /// </summary>
        public string TokenText
        {
            get
            {
                switch (Token)
                {

                    case Tokens.Comment:
                        // Comment text is parsed on first request only; a length of 2 is just the
                        // two parentheses and has no text.
                        if (_tokenData.Length == 0 && _tokenLength > 2)
                            _ParseComment();
                        return _tokenData.ToString();

                    case Tokens.QuotedString:
                    case Tokens.DomainLiteral:
                        return _tokenData.ToString();

                    case Tokens.Atom:
                        return new String(_data, _tokenStart, _tokenLength);

                    default:
                        return new String(_data, _tokenStart, _tokenLength);
                }
            }
        }

        /// <summary>
        /// Tokens is tested as a bit mask, so several kinds can be accepted at once. Whitespace and
        /// comments are skipped unless the mask names them. For example, Expect(Tokens.Atom) on two
        /// spaces, (x), a space and foo steps over three whitespace tokens and one comment and
        /// stops on foo. On a miss the finally block restores the saved state, so a failed Expect
        /// consumes nothing.
        /// </summary>
        public bool Expect(Tokens tokens)
        {
            State save = Save();
            bool found = false;
            try
            {
                _Lex();
                while (_token == Tokens.Whitespace || _token == Tokens.Comment)
                {
                    if ((tokens & _token) != 0)
                    {
                        // Setting found here keeps the finally block from rewinding a match on
                        // whitespace or a comment.
                        return found = true;
                    }
                    _Lex();
                }
                return found = ((tokens & _token) != 0);
            }
            finally
            {
                if (!found)
                {
                    save.Restore(this);
                }
            }
        }

        /// <summary>
        /// Advances by the old length, so after a Restore with length 0 it rescans the same token.
        /// Every single-character token, including each whitespace character on its own, keeps
        /// length 1, and the scanners extend it. Returns false once the block is used up, with the
        /// token set to End.
        /// </summary>
        private bool _Lex()
        {
            _tokenStart += _tokenLength;
            _tokenData.Length = 0;
            if (_tokenStart >= _dataLength)
            {
                _token = Tokens.End;
                return false;
            }
            _tokenLength = 1;
            switch(_data[_tokenStart])
            {

                case ' ':
                case '\t':
                case '\r':
                case '\n':
                    _token = Tokens.Whitespace;
                    break;

                case '(':
                    _token = Tokens.Comment;
                    _ScanComment();
                    break;

                case '[':
                    _token = Tokens.DomainLiteral;
                    _ScanDomainLiteral();
                    break;

                case '"':
                    _token = Tokens.QuotedString;
                    _ScanQString();
                    break;

                case ')':
                    _token = Tokens.RightParenthesis;
                    break;

                case '<':
                    _token = Tokens.LeftAngle;
                    break;

                case '>':
                    _token = Tokens.RightAngle;
                    break;

                case ']':
                    _token = Tokens.RightBracket;
                    break;

                case '@':
                    _token = Tokens.At;
                    break;

                case ',':
                    _token = Tokens.Comma;
                    break;

                case ';':
                    _token = Tokens.Semicolon;
                    break;

                case ':':
                    _token = Tokens.Colon;
                    break;

                case '.':
                    _token = Tokens.Dot;
                    break;

                // Any other character, including a lone backslash, starts an atom.
                default:
                    _token = Tokens.Atom;
                    _ScanAtom();
                    break;

            }
             return true;
        }

        /// <summary>
        /// Scan until something that is no white-space
        /// </summary>
        private void _ScanWhiteSpace()
        {
            // Extends the current token over spaces, tabs, CR and LF; vertical tab, form feed and
            // every other character end the run.
            while (_tokenStart + _tokenLength < _dataLength)
            {
                switch (_data[_tokenStart + _tokenLength])
                {
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        ++_tokenLength;
                        break;

                    case '\x0b':
                    case '\x0c':
                        return;

                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Find the extent of the current comment, including properly nested
        /// comments in it, and the surrounding parentheses.
        /// </summary>
        private void _ScanComment()
        {
            // Only the length is found here, and _tokenData is filled later by _ParseComment.
            // depth counts open nested parentheses, and a backslash makes the next character
            // plain, so (a\)b) is one token of six characters. Without a closing parenthesis the
            // token runs to the end of the block.
            _tokenData.Length = 0;
            int depth = 0;
            bool quote = false;
            while (_tokenStart + _tokenLength < _dataLength)
            {
                char ch = _data[_tokenStart + _tokenLength ++];
                if (quote)
                {
                    quote = false;
                    continue;
                }
                switch (ch)
                {

                    case ')':
                        {
                            if (depth == 0)
                            {
                                return;
                            }
                            --depth;
                        }
                        break;

                    case '(':
                        ++depth;
                        break;

                    case '\\':
                        quote = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads between the outer parentheses, drops CR and LF, and keeps nested parentheses. For
        /// a backslash it keeps only the next character, so (a\)b) gives a)b.
        /// </summary>
        private void _ParseComment()
        {
            _tokenData.Length = 0;
            bool quoted = false;
            for (int offset = 1; offset < _tokenLength-1; ++ offset)
            {
                char ch = _data[_tokenStart + offset];
                if (quoted) {
                    _tokenData.Append(ch);
                    quoted = false;
                    continue;
                }
                switch (ch)
                {
                    case '\n':
                    case '\r':
                        break;

                    case '(':
                    case ')':
                        _tokenData.Append(ch);
                        break;

                    case '\\':
                        quoted = true;
                        break;

                    default:
                        _tokenData.Append(ch);
                        break;
                }
            }
        }

        /// <summary>
        /// Collects the characters after the opening bracket up to the first unescaped closing
        /// bracket, with backslashes removed. The closing bracket ends the token but is not stored;
        /// if none comes, the token runs to the end of the block.
        /// </summary>
        private void _ScanDomainLiteral()
        {
            bool quote = false;
            while (_tokenStart + _tokenLength < _dataLength)
            {
                char ch = _data[_tokenStart + _tokenLength ++];
                if (quote)
                {
                    _tokenData.Append(ch);
                    quote = false;
                    continue;
                }
                switch (ch)
                {
                    case ']':
                        return;

                    case '\\':
                        quote = true;
                        break;

                    default:
                        _tokenData.Append(ch);
                        break;
                }
            }
        }

        /// <summary>
        /// Same scheme as domain literals, ending at the first unescaped double quote, so the input
        /// "a\"b" gives the text a"b.
        /// </summary>
        private void _ScanQString()
        {
            bool quote = false;
            while (_tokenStart + _tokenLength < _dataLength)
            {
                char ch = _data[_tokenStart + _tokenLength ++];
                if (quote)
                {
                    _tokenData.Append(ch);
                    quote = false;
                    continue;
                }
                switch (ch)
                {

                    case '"':
                        return;

                    case '\\':
                        quote = true;
                        break;

                    default:
                        _tokenData.Append(ch);
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from length 1 and grows until whitespace, a special character, a backslash or the
        /// block end. Equals signs and question marks are not special, so an encoded word such as
        /// =?utf-8?q?abc?= forms one atom.
        /// </summary>
        private void _ScanAtom()
        {
            _tokenData.Append(_data[_tokenStart]);
            while (_tokenStart + _tokenLength < _dataLength)
            {
                switch (_data[_tokenStart + _tokenLength])
                {
                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                    case '<':
                    case '>':
                    case '(':
                    case ')':
                    case '"':
                    case '\\':
                    case '@':
                    case '[':
                    case ']':
                    case ',':
                    case ';':
                    case ':':
                    case '.':
                        goto InvalidChar;

                    default:
                        break;
                    
                }
                ++ _tokenLength;
            }
            
            // A token over six characters that starts with =? and ends with ?= is handed to
            // _ScanEncodedWord; when that returns false, the atom's characters are appended to
            // _tokenData.
            InvalidChar:
            
            if (_tokenLength > 6
                && _data[_tokenStart] == '='
                && _data[_tokenStart + 1] == '?'
                && _data[_tokenStart + _tokenLength - 2] == '?'
                && _data[_tokenStart + _tokenLength - 1] == '='
                && _ScanEncodedWord())
            {
                return;
            }
            _tokenData.Append(_data, _tokenStart, _tokenLength);
        }
        
        /// <summary>
        /// Checks the layout =?charset?Q?text?= or the same with B, with the letter in either case.
        /// start walks forward from just after =?, and end is the index of the closing ?=.
        /// </summary>
        private bool _ScanEncodedWord()
        {
            // Save start and end of string
            int start = _tokenStart;
            int end = _tokenStart + _tokenLength - 2;
            
            start += 2;

            // Figure out where the character set ends and
            // the encoding selection begins.
            int charsetname = start;
            int charsetnameEnd;
            for (; start < end; ++ start)
            {
                if (_data[start] == '?')
                {
                    // charsetnameEnd holds the name's length, not an end index: for
                    // =?utf-8?q?abc?= the first question mark after the name is at offset 7 and
                    // the name starts at 2, giving 5.
                    charsetnameEnd = start - charsetname;
                    goto WellFormed;
                }
            }
            
            return false;
            
            WellFormed:
            
            // Make sure it's followed by "?(Q|B)?"
            if (start >= end || _data[start] != '?')
                return false;
            ++ start;
            bool isBase64;
            if (start < end)
            {
                switch (_data[start ++])
                {
                    case 'Q':
                    case 'q':
                        isBase64 = false;
                        break;
                    case 'B':
                    case 'b':
                        isBase64 = true;
                        break;
                    default:
                        return false;
                }
            }
            else
                return false;
            
            if (start >= end || _data[start] != '?')
                return false;
            ++ start;
            
            // Now start..end contains an encoded string.
            try
            {
                // Encoding.GetEncoding throws ArgumentException for a name it does not know, and
                // the catch turns that into false.
                Encoding.GetEncoding(new string(_data, charsetname, charsetnameEnd));
            }
            #pragma warning disable 168
            catch (System.ArgumentException ex)
            {
                return false;
            }
            #pragma warning restore 168
            
            return false;
        }

        /// <summary>
        /// Get a snapshot of the state of the lexer for backtracking purposes
        /// </summary>
        public State Save() {
            return new State(this);
        }
    }
}
