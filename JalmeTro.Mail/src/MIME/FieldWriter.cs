/*
 * Serializes the tokens of a structured header field to a TextWriter, choosing its own spacing
 * instead of copying the input's whitespace. Every write passes through _WriteWhitespace, which
 * compares the new token kind with _lastToken to decide whether one space comes first, then
 * records the new kind. Words go out bare when IsAtom allows and otherwise quoted, and quoted
 * strings and comments escape their special characters with a backslash. Setting Writer or calling
 * Reset clears _lastToken, so the next token has no leading space.
 */
using System;
using System.Globalization;
using System.IO;

namespace JalmeTro.Mail.MIME {
    public sealed class FieldWriter {

        private TextWriter _writer;

        /// <summary>
        /// Kind of the last token written, or Tokens.None since the last reset; _WriteWhitespace
        /// reads and updates it.
        /// </summary>
        private Tokens _lastToken;

        // CONSTRUCTION

        public FieldWriter() {
            // A StringWriter is what lets ToString return the text later.
            Writer = new StringWriter(CultureInfo.InvariantCulture);
            Reset();
        }

        public FieldWriter(TextWriter writer) {
            Writer = writer;
            Reset();
        }

        public TextWriter Writer {
            get { return _writer; }
            set { _writer = value; Reset(); }
        }

        public void Reset() {
            _lastToken = Tokens.None;
        }

        // OUTPUT

        public void WriteLexer(FieldLexer lexer) {
            // Writes tokens until End; the loop ends only if Expect moves the lexer on, since
            // otherwise the same token is written again.
            while (lexer.Token != Tokens.End) {
                WriteToken(lexer);
                lexer.Expect(Tokens.MIME);
            }
        }

        public void WriteToken(FieldLexer lexer) {
            // Lexer whitespace is dropped because _WriteWhitespace inserts spaces itself; kinds
            // with text go to the string overloads, every other kind to the single-character
            // overload.
            switch (lexer.Token) {
            case Tokens.None:
            case Tokens.End:
            case Tokens.Whitespace: break;
            case Tokens.Comment: WriteComment(lexer.TokenText); break;
            case Tokens.QuotedString: WriteQuotedString(lexer.TokenText); break;
            case Tokens.Token: WriteToken(lexer.TokenText); break;
            default: WriteToken(lexer.Token); break;
            }
        }

        public void WriteToken(Tokens token) {
            char c;
            switch (token) {
            case Tokens.Whitespace: c = ' '; break;
            // A left parenthesis cannot stand alone, since WriteComment writes both parentheses;
            // kinds with no single character, such as Token or Comment, throw in the default case.
            case Tokens.LeftParenthesis: throw new InvalidOperationException();
            case Tokens.RightParenthesis: c = ')'; break;
            case Tokens.LeftAngle: c = '<'; break;
            case Tokens.RightAngle: c = '>'; break;
            case Tokens.LeftBracket: c = '['; break;
            case Tokens.RightBracket: c = ']'; break;
            case Tokens.At: c = '@'; break;
            case Tokens.Comma: c = ','; break;
            case Tokens.Semicolon: c = ';'; break;
            case Tokens.Colon: c = ':'; break;
            case Tokens.Backwhack: c = '\\'; break;
            case Tokens.Slash: c = '/'; break;
            case Tokens.Que: c = '?'; break;
            case Tokens.Equals: c = '='; break;
            case Tokens.Dot: c = '.'; break;
            default: throw new InvalidOperationException();
            }
            _WriteWhitespace(token);
            _writer.Write(c);
        }

        public void WriteComment(string comment) {
            _WriteWhitespace(Tokens.Comment);
            _writer.Write('(');
            // Parentheses, backslash and CR get a backslash before them, so the text a)b is
            // written as (a\)b) and cannot close the comment early.
            foreach (char c in comment) {
                switch (c) {
                case '(':
                case ')':
                case '\\':
                case '\r':
                    _writer.Write('\\');
                    break;
                }
                _writer.Write(c);
            }
            _writer.Write(')');
        }

        public void WriteWord(string word) {
            // Example: John is written bare, while J. Doe is quoted as "J. Doe" because space and
            // '.' are not atom characters; an empty word is written as two quotes.
            if (IsAtom(word)) {
                WriteToken(word);
            }
            else {
                WriteQuotedString(word);
            }
        }

        /// <summary>
        /// True when the word can be written bare; otherwise WriteWord quotes it.
        /// </summary>
        internal static bool IsAtom(string word) {
            if (word.Length == 0) {
                return false;
            }
            // Rejects control characters 0 to 31 and 127, the space and the listed specials; other
            // characters, non-ASCII included, are accepted.
            foreach (char c in word) {
                switch (c) {
                case '\0': case '\x1': case '\x2': case '\x3': case '\x4': case '\x5':
                case '\x6': case '\a': case '\b': case '\t': case '\n': case '\v':
                case '\f': case '\r': case '\xe': case '\xf': case '\x10': case '\x11':
                case '\x12': case '\x13': case '\x14': case '\x15': case '\x16':
                case '\x17': case '\x18': case '\x19': case '\x1a': case '\x1b':
                case '\x1c': case '\x1d': case '\x1e': case '\x1f': case ' ': case '"':
                case '(': case ')': case ',': case '.': case ':': case ';': case '<':
                case '>': case '@': case '[': case '\\': case ']': case (char) 127:
                    return false;
                }
            }
            return true;
        }

        public void WriteToken(string tokenText) {
            _WriteWhitespace(Tokens.Token);
            _writer.Write(tokenText);
        }

        public void WriteQuotedString(string quotedString) {
            _WriteWhitespace(Tokens.QuotedString);
            _writer.Write('"');
            // Double quote, backslash and CR are escaped, so say "hi" becomes "say \"hi\"".
            foreach (char c in quotedString) {
                switch (c) {
                case '"':
                case '\\':
                case '\r':
                    _writer.Write('\\');
                    break;
                }
                _writer.Write(c);
            }
            _writer.Write('"');
        }

        /// <summary>
        /// A space goes before the new token only if something was written, the last token does not
        /// bind to what follows (&lt;, [, @, /, \, =, .) and the new one does not bind to what
        /// precedes (=, ., ?, \, /, &gt;, ), ], comma, semicolon, colon, @). So a, @, b gives a@b
        /// but a, ;, b gives a; b.
        /// </summary>
        private void _WriteWhitespace(Tokens token) {
            if (_lastToken != Tokens.None &&
                _lastToken != Tokens.LeftAngle &&
                _lastToken != Tokens.LeftBracket &&
                _lastToken != Tokens.At &&
                _lastToken != Tokens.Slash &&
                _lastToken != Tokens.Backwhack &&
                _lastToken != Tokens.Equals &&
                _lastToken != Tokens.Dot &&
                token != Tokens.Equals &&
                token != Tokens.Dot &&
                token != Tokens.Que &&
                token != Tokens.Backwhack &&
                token != Tokens.Slash &&
                token != Tokens.RightAngle &&
                token != Tokens.RightParenthesis &&
                token != Tokens.RightBracket &&
                token != Tokens.Comma &&
                token != Tokens.Semicolon &&
                token != Tokens.Colon &&
                token != Tokens.At) {
                    _writer.Write(' ');
            }
            _lastToken = token;
        }

        // STRING-HELPER

        public override string ToString() {
            // Any writer other than a StringWriter makes this throw InvalidOperationException;
            // Reset does not clear text already written.
            var sw = _writer as StringWriter;
            if (sw == null) {
                throw new InvalidOperationException();
            }
            return sw.GetStringBuilder().ToString();
        }

    }

}
