using System.Globalization;
using System.IO;

namespace JalmeTro.Mail.RFC822 {
    /// <summary>
    /// Writes RFC 822 header values such as addresses and dates. The token rules are those of the
    /// MIME field writer, which this one writes through; it adds phrases, domain literals and the
    /// copying of tokens from an RFC 822 lexer.
    /// </summary>
    public sealed class FieldWriter {

        private MIME.FieldWriter _writer;

        // Set only when this writer made its own text, which Reset then clears.
        private StringWriter _text;

        // CONSTRUCTION

        public FieldWriter() {
            _text = new StringWriter(CultureInfo.InvariantCulture);
            _writer = new MIME.FieldWriter(_text);
        }

        public FieldWriter(TextWriter writer) {
            _writer = new MIME.FieldWriter(writer);
        }

        /// <summary>
        /// Starts over: the next token gets no space before it, and text written so far by a
        /// writer made with the parameterless constructor is dropped.
        /// </summary>
        public void Reset() {
            if (_text != null) {
                _text.GetStringBuilder().Length = 0;
            }
            _writer.Reset();
        }

        // OUTPUT

        public void WriteSpecial(Tokens token) {
            _writer.WriteToken(token);
        }

        public void WriteAtom(string atom) {
            _writer.WriteToken(atom);
        }

        public void WriteWord(string word) {
            _writer.WriteWord(word);
        }

        public void WriteComment(string comment) {
            _writer.WriteComment(comment);
        }

        /// <summary>
        /// Writes a display name: as plain atoms when every word can stand bare, as in
        /// "Alice &amp; Bob Sample", otherwise as one quoted string, as in "\"Jane Q. Doe\"". An
        /// empty phrase writes nothing.
        /// </summary>
        public void WritePhrase(string phrase) {
            if (phrase.Length == 0) {
                return;
            }
            string[] words = phrase.Split(' ');
            foreach (string word in words) {
                if (!MIME.FieldWriter.IsAtom(word)) {
                    _writer.WriteQuotedString(phrase);
                    return;
                }
            }
            foreach (string word in words) {
                _writer.WriteToken(word);
            }
        }

        /// <summary>
        /// Writes the lexer's current token back in its written form; whitespace is dropped.
        /// </summary>
        public void CopyOneToken(FieldLexer lexer) {
            switch (lexer.Token) {
            case Tokens.None:
            case Tokens.End:
            case Tokens.Whitespace: break;
            case Tokens.Comment: _writer.WriteComment(lexer.TokenText); break;
            case Tokens.QuotedString: _writer.WriteQuotedString(lexer.TokenText); break;
            case Tokens.Atom: _writer.WriteToken(lexer.TokenText); break;
            case Tokens.DomainLiteral:
                _writer.WriteToken(Tokens.LeftBracket);
                _writer.WriteToken(lexer.TokenText);
                _writer.WriteToken(Tokens.RightBracket);
                break;
            default: _writer.WriteToken(lexer.Token); break;
            }
        }

        /// <summary>
        /// Copies the tokens from the lexer's position to its end.
        /// </summary>
        public void CopyAllTokens(FieldLexer lexer) {
            while (lexer.Expect(Tokens.RFC822) && lexer.Token != Tokens.End) {
                CopyOneToken(lexer);
            }
        }

        // STRING-HELPER

        public override string ToString() {
            return _writer.ToString();
        }
    }
}
