using System;
using System.Data.SqlTypes;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Text;
using JalmeTro.Testing;

namespace JalmeTro.Util
{
	//
	// This class handles templates for string merging fields.
	//
	// The template text can contain fields of the form ${}.  The name of
	// the field is contained in the famous hanging braces.  Each field is
	// looked up in a dictionary; a field missing from it is an error.
	// Fields can contain right-padding or left-padding for columnar
	// formatting.  Padding is layered on top of the substitution text.
	//
	// In general field merges look like this:
	//
	//	.${Plain}.
	//	.${   PadLeft}.
	//	.${PadRight    }.
	//	.${    Pad    }.
	//
	// Leading spaces right-align the value, trailing spaces left-align it,
	// and both center it, within the width of the whole field.
	//
	// There are 3 escape sequences \$, \\, and \n (or any character, really).
	// The resulting text would be $, \, and n (or that character).
	//
	public class MergeTemplate {

		//
		// Construction.
		//

		public MergeTemplate()
		{
		}

		public MergeTemplate(string text) {
			// A null string throws here before it reaches the Text setter.
			Text = text.ToCharArray();
		}

		public MergeTemplate(TextReader textReader) {
			// The template takes ownership of the reader and disposes it after reading.
			using (textReader) {
				Text = textReader.ReadToEnd().ToCharArray();
			}
		}

		//
		// Parsing.
		//

		// Holds the unrendered pieces of a template.
		IList _parsed;
		// Parsing state.
		struct ParseState
		{
			public readonly char [] Text;
			public int Pos;
			public ParseState(char [] text)
			{
				Text = text;
				Pos = 0; 
			}
		}
		interface ITemplateElement
		{
			void Render(TextWriter writer, MergeTemplate template);
		}
		class NewlineElement : MergeTemplate.ITemplateElement
		{
			private NewlineElement()
			{
			}

			static NewlineElement _instance = new NewlineElement();

			void MergeTemplate.ITemplateElement.Render(System.IO.TextWriter writer, MergeTemplate template) {
				writer.WriteLine();
			}

			public static ITemplateElement Parse(ref ParseState state)
			{
				// A CRLF pair becomes one newline element, with Pos left on the LF so the caller's
				// increment skips it.
				if (state.Text[state.Pos] == '\r') {
					if (state.Pos + 1 < state.Text.Length &&
						state.Text[state.Pos + 1] == '\n')
						state.Pos++;
					return _instance;
				}
				else if (state.Text[state.Pos] == '\n') {
					return _instance;
				}
				return null;
			}
		}
		class LiteralElement : ITemplateElement
		{
			private int _index;
			private int _length;

			public LiteralElement(int index, int length)
			{
				_index = index;
				_length = length;
			}

			void ITemplateElement.Render(TextWriter writer, MergeTemplate template)
			{
				writer.Write(template.Text, _index, _length);
			}
		}
		class EscapeElement : ITemplateElement
		{
			private char _char;

			private EscapeElement(char chr)
			{
				_char = chr;
			}

			void ITemplateElement.Render(TextWriter writer, MergeTemplate template) {
				writer.Write(_char);
			}

			public static ITemplateElement Parse(ref ParseState state)
			{
				if (state.Text[state.Pos] != '\\')
					return null;
				state.Pos++;
				if (state.Pos == state.Text.Length) {
					throw new TemplateFormatException("Unexpected EOF. Expected character following '\\'.",
													  state.Pos);
				}
				return new EscapeElement(state.Text[state.Pos]);
			}
		}
		class SubstitutionElement : ITemplateElement
		{
			enum Pad {
				None = 0,
				Left = 1,
				Right = 2,
				Both = Left | Right
			}

			// Position in the template text.
			private int _index;
			// The name of the field, e.g. "Last" for "${Last}".
			private string _variableName;
			// Padding.
			private Pad _pad;
			private int _width;

			private SubstitutionElement(int index,
										string variableName,
										Pad pad, int width)
			{
				_index = index;
				_variableName = variableName;
				_pad = pad;
				_width = width;
			}

			void ITemplateElement.Render(TextWriter writer, MergeTemplate template)
			{
				// A field missing from the data is an error, but a field present with a null value
				// renders as empty text.
				if (!template.Data.Contains(_variableName)) {
					throw new TemplateFormatException("Field ${" + _variableName +
													  "} missing from merge data.",
													  _index);
				}
				object value = template.Data[_variableName];
				string str;
				{
					if (value == null) {
						str = "";
					} else {
						INullable nullable = value as INullable;
						// SQL null values such as SqlString.Null render as empty text rather than
						// their ToString output.
						if (nullable != null && nullable.IsNull) {
							str = "";
						} else {
							str = value.ToString();
							if (str == null)
								str = "";
						}
					}
				}
				// Left padding.
				int pad = 0;
				// A value longer than the width makes pad negative, so no spaces are written and
				// the value is never truncated.
				if (_pad == Pad.Left)
					pad = _width - str.Length;
				else if (_pad == Pad.Both)
					pad = (_width - str.Length) / 2;
				for (int i = 0; i < pad; ++i)
					writer.Write(' ');
				// Write, converting bare \n to \r\n.
				bool gotCR = false;
				foreach (char chr in str) {
					switch (chr) {
					case '\n':
						// A LF right after a CR is already covered by the CR's WriteLine, so
						// "\r\n", "\r" and "\n" each give exactly one line break.
						if (!gotCR)
							writer.WriteLine();
						gotCR = false;
						break;
					case '\r':
						writer.WriteLine();
						gotCR = true;
						break;
					default:
						writer.Write(chr);
						gotCR = false;
						break;
					}
				}
				// Right padding.
				pad = 0;
				if (_pad == Pad.Right)
					pad = _width - str.Length;
				else if (_pad == Pad.Both)
					pad = _width - str.Length - (_width - str.Length) / 2;
				for (int i = 0; i < pad; ++i)
					writer.Write(' ');
			}

			public static ITemplateElement Parse(ref ParseState state)
			{
				int index = state.Pos;
				if (state.Text[state.Pos] != '$')
					return null;
				state.Pos++;
				if (state.Pos == state.Text.Length || state.Text[state.Pos] != '{') {
					throw new TemplateFormatException("Expected '{' following '$'.", state.Pos);
				}
				state.Pos++;
				int leftSpaces = 0;
				while (state.Pos < state.Text.Length) {
					if (state.Text[state.Pos] != ' ')
						break;
					state.Pos++;
					leftSpaces++;
				}
				int current = state.Pos;
				int chars = 0;
				for (; ; ) {
					if (state.Pos == state.Text.Length) {
						throw new TemplateFormatException("Unexpected EOF. Expected '}' following '${'.", state.Pos);
					}
					char chr = state.Text[state.Pos];
					if (chr == '}') {
						if (chars == 0)
							throw new TemplateFormatException("Substitution name is empty.", state.Pos);
						break;
					}
					else if (!char.IsLetterOrDigit(chr) && chr != '_') {
						// The name ends at the first character that is not a letter, digit or
						// underscore. Only spaces may follow it before "}".
						break;
					}
					++chars;
					++state.Pos;
				}
				int rightSpaces = 0;
				while (state.Pos < state.Text.Length) {
					if (state.Text[state.Pos] != ' ')
						break;
					state.Pos++;
					rightSpaces++;
				}
				if (state.Pos == state.Text.Length) {
					throw new TemplateFormatException("Unexpected EOF. Expected '}' following '${'.", state.Pos);
				}
				if (state.Text[state.Pos] != '}') {
					throw new TemplateFormatException("Illegal character '" + state.Text[state.Pos] +
													  "' in substitution.", state.Pos);
				}
				Pad pad = Pad.None;
				if (leftSpaces != 0)
					pad |= Pad.Left;
				if (rightSpaces != 0)
					pad |= Pad.Right;
				// Width spans the whole field as written, "${" plus spaces, name and "}", so the
				// padded output lines up with the template. For "${left    }" that is 2 + 0 + 4 +
				// 4 + 1 = 11.
				int width = (pad == Pad.None) ? 0 : 2 + leftSpaces + chars + rightSpaces + 1;
				return new SubstitutionElement(index, new String(state.Text, current, chars), pad, width);
			}
		}

		//
		// Accessors.
		//

		public char [] Text {
			get { return _text; }
			set {
				if (value == null)
					throw new ArgumentNullException("Text");
				_text = value;
			}
		}
		public IDictionary Data {
			get { return _data; }
		}

		//
		// Methods.
		//

		public void Merge(StringBuilder sb, IDictionary data) {
			// The invariant culture fixes how the writer formats text, independent of the current
			// thread's culture.
			Merge(new StringWriter(sb, CultureInfo.InvariantCulture), data);
		}

		public string Merge(IDictionary data)
		{
			// The template length is only a starting capacity, because substitutions and padding
			// change the output size.
			StringBuilder sb = new StringBuilder(_text.Length);
			Merge(sb, data);
			return sb.ToString();
		}
		
		//
		// Internals. Note that merging is handled internally, to enable
		// nesting.
		//

		// Holds the parsed elements, parsed on first use.
		IList _ParsedElements
		{
			get {
				// Parsing happens lazily on the first merge. Setting Text later does not reparse
				// unless Parse is called again.
				if (_parsed == null) {
					Parse();
				}
				return _parsed;
			}
		}
		public void Parse() {
			lock (_mutex) {
				// (Re-)initialize.
				_parsed = new ArrayList();
				ParseState state = new ParseState(this.Text);
				int start = 0;
				state.Pos = 0;
				//
				while (state.Pos < _text.Length) {
					int parseBegin = state.Pos;
					ITemplateElement elem;
					switch (_text[state.Pos]) {
					case '$':
						elem = SubstitutionElement.Parse(ref state);
						break;
					case '\\':
						elem = EscapeElement.Parse(ref state);
						break;
					case '\r':
					case '\n':
						elem = NewlineElement.Parse(ref state);
						break;
					default:
						elem = null;
						break;
					}
					if (elem != null) {
						if (start != parseBegin)
							_parsed.Add(new LiteralElement(start, parseBegin - start));
						// Begin next block.
						start = state.Pos + 1;
						// Save node.
						_parsed.Add(elem);
					}
					state.Pos++;
				}
				if (start != state.Pos)
					_parsed.Add(new LiteralElement(start, state.Pos - start));
			}
		}
		/// Merges data into the parsed elements.
		public void Merge(TextWriter writer, IDictionary data)
		{
			IDictionary oldData;
			lock (_mutex) {
				// Keep old state.
				oldData = _data;
				// Install given state.
				_data = data;
				//
				foreach (ITemplateElement elem in _ParsedElements) {
					elem.Render(writer, this);
				}
				//
				// Restore state.
				_data = oldData;
			}
		}

		//
		// Exercises string formatting.
		//
		[TestCase]
		static void _TestMerge() {
			MergeTemplate mo = new MergeTemplate();
			mo.Text = ( ".${none}.\r\n" +
						".${left    }.\r\n" +
						".${   right}.\r\n" +
						".${ center }.\r\n"
						).ToCharArray();
			IDictionary data = new Hashtable(4);
			data["none"] = "none";
			data["left"] = "left";
			data["right"] = "right";
			data["center"] = "center";
			Test.OK(mo.Merge(data) == ".none.\r\n" +
					".left       .\r\n" +
					".      right.\r\n" +
					".  center   .\r\n");
		}

		//
		// Data.
		//

		// The template text.
		char [] _text = new char[0];

		// The ubiquitous mutex.
		readonly object _mutex = new object();

		// The nested merge data.
		IDictionary _data;
	}
}
