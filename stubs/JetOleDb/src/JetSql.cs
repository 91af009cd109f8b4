// Stand-in for the Jet 4.0 SQL engine behind the OLE DB provider: rewrites the Jet SQL the
// program sends into SQLite SQL, and works out the Jet type of every result column, so that the
// reader hands back the CLR types Jet would (Long -> Int32, Byte -> Byte, Yes/No -> Boolean,
// Currency/Decimal -> Decimal, Date -> DateTime, Text/Memo -> String, Double -> Double).
//
// Storage in the SQLite file: dates are Jet's own numbers (days since 30 Dec 1899, DateTime.ToOADate),
// Yes/No is -1/0, decimals are SQLite numbers. Declared column types keep the Jet words.
//
// Rewrites:
//   ?, @name                 positional parameters (bound in order of first use, names ignored)
//   @@IDENTITY               last_insert_rowid()
//   SELECT TOP n ...         SELECT ... LIMIT n
//   #m/d/yyyy#               the date's number; also a 'm/d/yyyy' string compared with = < > ...
//   "text"                   'text' (a string in Jet), except as an alias after AS
//   True / False             -1 / 0
//   CREATE TABLE / ALTER TABLE ... ADD: COUNTER filled from the rowid by a trigger (so @@IDENTITY
//     works and explicit ids may still be inserted), MEMO -> LONGTEXT (text, not numeric, storage),
//     text columns compare without case, Yes/No defaults to 0
//   a second statement after ';' fails, as in Jet
// Year(), DateDiff("d", ...) and Round() (banker's rounding) are functions of the connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal enum JetType { Unknown, Null, Boolean, Byte, Short, Long, Single, Double, Currency, Decimal, Date, Text }

internal delegate JetType JetColumnLookup(string column);

internal sealed class JetToken
{
	public string Pre;	// white space before the token
	public string Text;
	public char Kind;	// w word, b [bracketed], q "quoted", s 'string', n number, d #date#, p parameter, o operator

	public JetToken(string pre, string text, char kind)
	{
		Pre = pre;
		Text = text;
		Kind = kind;
	}

	public bool Is(string word)
	{
		return (Kind == 'w' || Kind == 'o') && string.Compare(Text, word, StringComparison.OrdinalIgnoreCase) == 0;
	}

	/// <summary>The text without its brackets, quotes or #s.</summary>
	public string Name
	{
		get
		{
			if (Kind == 's' || Kind == 'q') return Text.Substring(1, Text.Length - 2).Replace(Text.Substring(0, 1) + Text.Substring(0, 1), Text.Substring(0, 1));
			return Kind == 'b' || Kind == 'd' ? Text.Substring(1, Text.Length - 2) : Text;
		}
	}
}

internal sealed class JetStatement
{
	public List<JetToken> Tokens;		// the Jet statement
	public string Sql;					// the SQLite statement
	public List<string> After = new List<string>();
	public int ParameterCount;			// distinct parameters: a name used again is the same parameter
	public List<int> ParameterMap = new List<int>();	// the parameter each ? of Sql takes
	public bool ChangesSchema;
	public string NewPassword, OldPassword;	// ALTER DATABASE PASSWORD
	public bool IsPasswordChange;
}

internal static class JetSql
{
	private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	#region Tokens

	public static List<JetToken> Tokenize(string sql)
	{
		List<JetToken> tokens = new List<JetToken>();
		int i = 0, n = sql.Length;
		while (true)
		{
			int start = i;
			while (i < n && char.IsWhiteSpace(sql[i])) i++;
			if (i >= n) break;
			string pre = sql.Substring(start, i - start);
			char c = sql[i];
			int s = i;
			char kind;
			if (c == '\'' || c == '"')
			{
				kind = c == '\'' ? 's' : 'q';
				for (i++; i < n; i++)
				{
					if (sql[i] == c)
					{
						if (i + 1 < n && sql[i + 1] == c) i++;
						else break;
					}
				}
				i = Closing(sql, i, s);
			}
			else if (c == '[' || c == '#')
			{
				kind = c == '[' ? 'b' : 'd';
				i = Closing(sql, sql.IndexOf(c == '[' ? ']' : '#', i + 1), s);
			}
			else if (c == '@' && i + 1 < n && sql[i + 1] == '@')
			{
				kind = 'w';
				for (i += 2; i < n && IsWordChar(sql[i]); i++) {}
			}
			else if (c == '@' || c == '?')
			{
				kind = 'p';
				for (i++; c == '@' && i < n && IsWordChar(sql[i]); i++) {}
			}
			else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
			{
				kind = 'n';
				for (i++; i < n && (char.IsDigit(sql[i]) || sql[i] == '.'); i++) {}
				if (i + 1 < n && (sql[i] == 'e' || sql[i] == 'E') && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
				{
					for (i += 2; i < n && char.IsDigit(sql[i]); i++) {}
				}
			}
			else if (IsWordChar(c))
			{
				kind = 'w';
				for (i++; i < n && IsWordChar(sql[i]); i++) {}
			}
			else
			{
				kind = 'o';
				string two = i + 1 < n ? sql.Substring(i, 2) : "";
				i += (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "||") ? 2 : 1;
			}
			tokens.Add(new JetToken(pre, sql.Substring(s, i - s), kind));
		}
		return tokens;
	}

	private static int Closing(string sql, int end, int start)
	{
		if (end < 0 || end >= sql.Length)
			throw new OleDbException("Syntax error in query. Incomplete query clause: " + sql.Substring(start));
		return end + 1;
	}

	private static bool IsWordChar(char c)
	{
		return char.IsLetterOrDigit(c) || c == '_' || c == '$';
	}

	private static string Join(List<JetToken> tokens)
	{
		StringBuilder sb = new StringBuilder();
		foreach (JetToken token in tokens) sb.Append(token.Pre).Append(token.Text);
		return sb.ToString().Trim();
	}

	/// <summary>Index of the bracket closing the one at <paramref name="open"/>.</summary>
	private static int Match(List<JetToken> t, int open)
	{
		int depth = 0;
		for (int i = open; i < t.Count; i++)
		{
			if (t[i].Is("(")) depth++;
			else if (t[i].Is(")") && --depth == 0) return i;
		}
		throw new OleDbException("Syntax error: missing ')'.");
	}

	/// <summary>Indexes of the commas at the top level of [from, to).</summary>
	private static List<int> Commas(List<JetToken> t, int from, int to)
	{
		List<int> commas = new List<int>();
		for (int i = from; i < to; i++)
		{
			if (t[i].Is("(")) i = Match(t, i);
			else if (t[i].Is(",")) commas.Add(i);
		}
		return commas;
	}

	#endregion

	#region Translation

	public static JetStatement Translate(string sql)
	{
		List<JetToken> t = Tokenize(sql);
		while (t.Count > 0 && t[t.Count - 1].Is(";")) t.RemoveAt(t.Count - 1);
		for (int i = 0; i < t.Count; i++)
		{
			if (t[i].Is(";")) throw new OleDbException("Characters found after end of SQL statement.");
		}
		if (t.Count == 0) throw new OleDbException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");

		JetStatement st = new JetStatement();
		st.Tokens = t;
		t = new List<JetToken>(t);

		if (t.Count >= 3 && t[0].Is("ALTER") && t[1].Is("DATABASE") && t[2].Is("PASSWORD"))
		{
			if (t.Count != 5) throw new OleDbException("Syntax error in ALTER DATABASE PASSWORD statement.");
			st.IsPasswordChange = true;
			st.NewPassword = t[3].Is("NULL") ? "" : t[3].Name;
			st.OldPassword = t[4].Is("NULL") ? "" : t[4].Name;
			return st;
		}
		st.ChangesSchema = t[0].Is("CREATE") || t[0].Is("ALTER") || t[0].Is("DROP");
		if (t.Count > 3 && t[0].Is("CREATE") && t[1].Is("TABLE"))
		{
			int open = 3;
			if (!t[open].Is("(")) throw new OleDbException("Syntax error in CREATE TABLE statement.");
			int close = Match(t, open);
			List<JetToken> defs = new List<JetToken>();
			int from = open + 1;
			List<int> commas = Commas(t, from, close);
			commas.Add(close);
			foreach (int comma in commas)
			{
				defs.AddRange(Column(st, t[2].Name, t.GetRange(from, comma - from)));
				defs.Add(t[comma]);
				from = comma + 1;
			}
			t.RemoveRange(open + 1, close - open);
			t.InsertRange(open + 1, defs);
		}
		else if (t.Count > 4 && t[0].Is("ALTER") && t[1].Is("TABLE") && t[3].Is("ADD") && !t[4].Is("CONSTRAINT"))
		{
			int from = t[4].Is("COLUMN") ? 5 : 4;
			List<JetToken> def = Column(st, t[2].Name, t.GetRange(from, t.Count - from));
			t.RemoveRange(from, t.Count - from);
			t.AddRange(def);
		}

		for (int i = t.Count - 1; i >= 0; i--)
		{
			if (t[i].Is("TOP") && i + 1 < t.Count && t[i + 1].Kind == 'n')
			{
				int end = ScopeEnd(t, i);
				t.Insert(end, new JetToken(" ", "LIMIT " + t[i + 1].Text, 'w'));
				t.RemoveRange(i, 2);
			}
		}
		Dictionary<string, int> names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < t.Count; i++)
		{
			JetToken x = t[i];
			string prev = i > 0 ? t[i - 1].Text : "";
			switch (x.Kind)
			{
			case 'p':
				t[i] = new JetToken(x.Pre, "?", 'p');
				if (x.Text == "?" || !names.ContainsKey(x.Text)) names[x.Text == "?" ? "?" + i : x.Text] = st.ParameterCount++;
				st.ParameterMap.Add(names[x.Text == "?" ? "?" + i : x.Text]);
				break;
			case 'd':
				t[i] = new JetToken(x.Pre, DateNumber(x.Name), 'n');
				break;
			case 'q':
				if (!(i > 0 && t[i - 1].Is("AS"))) t[i] = new JetToken(x.Pre, "'" + x.Name.Replace("'", "''") + "'", 's');
				break;
			case 's':
				if (Regex.IsMatch(x.Name, @"^\d{1,2}/\d{1,2}/\d{4}$") && Array.IndexOf(new string[] { "=", "<>", "<", ">", "<=", ">=" }, prev) >= 0)
					t[i] = new JetToken(x.Pre, DateNumber(x.Name), 'n');
				break;
			case 'w':
				if (prev == ".") break;
				if (x.Is("@@IDENTITY")) t[i] = new JetToken(x.Pre, "last_insert_rowid()", 'w');
				else if (x.Is("TRUE")) t[i] = new JetToken(x.Pre, "-1", 'n');
				else if (x.Is("FALSE")) t[i] = new JetToken(x.Pre, "0", 'n');
				else if (x.Is("DATEDIFF") && i + 2 < t.Count && (t[i + 2].Kind == 'q' || t[i + 2].Kind == 's') && !t[i + 2].Name.Equals("d", StringComparison.OrdinalIgnoreCase))
					throw new OleDbException("Invalid procedure call: DateDiff(\"" + t[i + 2].Name + "\", ...) is not supported.");
				break;
			}
		}
		st.Sql = Join(t);
		return st;
	}

	private static string Quote(string name)
	{
		return "\"" + name.Replace("\"", "\"\"") + "\"";
	}

	private static string DateNumber(string text)
	{
		return DateTime.Parse(text, Inv).ToOADate().ToString("R", Inv);
	}

	/// <summary>The end of the SELECT that a TOP at <paramref name="top"/> belongs to.</summary>
	private static int ScopeEnd(List<JetToken> t, int top)
	{
		int depth = 0;
		for (int i = top; i < t.Count; i++)
		{
			if (t[i].Is("(")) depth++;
			else if (t[i].Is(")") && depth-- == 0) return i;
			else if (depth == 0 && t[i].Is("UNION")) return i;
		}
		return t.Count;
	}

	/// <summary>One column definition of CREATE TABLE / ALTER TABLE ADD, with the Jet type for SQLite.</summary>
	private static List<JetToken> Column(JetStatement st, string table, List<JetToken> def)
	{
		if (def.Count < 2 || def[0].Is("CONSTRAINT") || def[0].Is("PRIMARY") || def[0].Is("UNIQUE") || def[0].Is("FOREIGN") || def[0].Is("CHECK"))
			return def;
		string column = def[0].Name;
		JetType type = TypeOfDeclared(def[1].Text);
		string extra = "";
		switch (def[1].Text.ToUpperInvariant())
		{
		case "COUNTER": case "AUTOINCREMENT": case "IDENTITY":
			def[1] = new JetToken(def[1].Pre, "COUNTER", 'w');
			if (def.Count > 2 && def[2].Is("(")) def.RemoveRange(2, Match(def, 2) - 1);
			for (int i = 2; i + 1 < def.Count; i++)
			{
				if (def[i].Is("NOT") && def[i + 1].Is("NULL")) def.RemoveRange(i--, 2);
			}
			string trigger = Quote(table + "_" + column + "_counter"), t = Quote(table), c = Quote(column);
			st.After.Add("CREATE TRIGGER " + trigger + " AFTER INSERT ON " + t + " BEGIN"
				+ " UPDATE " + t + " SET " + c + " = NEW.rowid WHERE rowid = NEW.rowid AND NEW." + c + " IS NULL;"
				+ " UPDATE " + t + " SET rowid = NEW." + c + " WHERE rowid = NEW.rowid AND NEW." + c + " > NEW.rowid; END");
			break;
		case "MEMO":
			def[1] = new JetToken(def[1].Pre, "LONGTEXT", 'w');
			break;
		}
		if (type == JetType.Text) extra = " COLLATE NOCASE";
		if (type == JetType.Boolean && def.FindIndex(delegate(JetToken x) { return x.Is("DEFAULT"); }) < 0) extra = " DEFAULT 0";
		if (extra.Length > 0) def.Add(new JetToken("", extra, 'w'));
		return def;
	}

	#endregion

	#region Types

	private static readonly Hashtable DeclaredTypes = DeclaredTypeTable(
		"COUNTER AUTOINCREMENT IDENTITY LONG INTEGER INT INTEGER4=Long;BYTE TINYINT INTEGER1=Byte;SHORT SMALLINT INTEGER2=Short;"
		+ "BIT YESNO LOGICAL LOGICAL1 BOOLEAN=Boolean;CURRENCY MONEY=Currency;DECIMAL NUMERIC DEC=Decimal;"
		+ "DOUBLE FLOAT FLOAT8 NUMBER=Double;SINGLE REAL FLOAT4 IEEESINGLE=Single;DATETIME DATE TIME TIMESTAMP=Date;"
		+ "TEXT CHAR VARCHAR CHARACTER NCHAR NVARCHAR MEMO LONGTEXT=Text");

	private static Hashtable DeclaredTypeTable(string spec)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (string group in spec.Split(';'))
		{
			string[] words = group.Split('=');
			foreach (string word in words[0].Split(' ')) table[word] = Enum.Parse(typeof(JetType), words[1]);
		}
		return table;
	}

	/// <summary>The Jet type of a declared column type such as "LONG" or "DECIMAL(19,6)".</summary>
	public static JetType TypeOfDeclared(string declared)
	{
		if (declared == null) return JetType.Unknown;
		int paren = declared.IndexOf('(');
		string word = (paren < 0 ? declared : declared.Substring(0, paren)).Trim();
		if (word.IndexOf(' ') > 0) word = word.Substring(0, word.IndexOf(' '));
		object type = DeclaredTypes[word];
		return type == null ? JetType.Unknown : (JetType)type;
	}

	/// <summary>
	/// The Jet types of the result columns of a SELECT (the branches of a UNION merged), or null
	/// when the statement selects * or is no SELECT.
	/// </summary>
	public static JetType[] ResultTypes(List<JetToken> t, JetColumnLookup lookup, out bool compound)
	{
		compound = false;
		if (t.Count == 0 || !t[0].Is("SELECT")) return null;
		int end;
		JetType[] types = SelectList(t, 0, lookup, out end);
		for (int i = end; types != null && i < t.Count; i++)
		{
			if (t[i].Is("(")) i = Match(t, i);
			else if (t[i].Is("UNION"))
			{
				compound = true;
				while (i < t.Count && !t[i].Is("SELECT")) i++;
				JetType[] more = SelectList(t, i, lookup, out end);
				if (more == null || more.Length != types.Length) return null;
				for (int c = 0; c < types.Length; c++) types[c] = Widen(types[c], more[c]);
				i = end - 1;
			}
		}
		return types;
	}

	/// <summary>
	/// The types of the select list of the SELECT at <paramref name="select"/> (null if it has a *);
	/// <paramref name="end"/> is the index of the first token after the list.
	/// </summary>
	public static JetType[] SelectList(List<JetToken> t, int select, JetColumnLookup lookup, out int end)
	{
		int i = select + 1;
		while (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("DISTINCTROW") || t[i].Is("ALL"))) i++;
		if (i + 1 < t.Count && t[i].Is("TOP")) i += 2;
		int from = i;
		for (end = from; end < t.Count; end++)
		{
			if (t[end].Is("(")) end = Match(t, end);
			else if (t[end].Is(")") || t[end].Is("FROM") || t[end].Is("UNION") || t[end].Is("WHERE") || t[end].Is("ORDER") || t[end].Is("GROUP") || t[end].Is("INTO")) break;
		}
		List<int> commas = Commas(t, from, end);
		commas.Add(end);
		JetType[] types = new JetType[commas.Count];
		for (int c = 0; c < commas.Count; c++)
		{
			int a = from, b = commas[c];
			from = b + 1;
			if (b - a >= 2 && t[b - 2].Is("AS")) b -= 2;
			if (b > a && t[b - 1].Is("*")) return null;
			types[c] = Infer(t, a, b, lookup);
		}
		return types;
	}

	/// <summary>The Jet type of the expression [a, b).</summary>
	private static JetType Infer(List<JetToken> t, int a, int b, JetColumnLookup lookup)
	{
		List<JetType> operands = new List<JetType>();
		List<string> operators = new List<string>();
		int i = a;
		while (i < b)
		{
			JetToken x = t[i];
			if (x.Kind == 'o' && !x.Is("("))
			{
				operators.Add(x.Text);
				i++;
				continue;
			}
			if (x.Kind == 'w' && (x.Is("AND") || x.Is("OR") || x.Is("NOT") || x.Is("LIKE") || x.Is("IS") || x.Is("IN") || x.Is("BETWEEN") || x.Is("MOD")))
			{
				operators.Add(x.Text.ToUpperInvariant());
				i++;
				continue;
			}
			JetType type = JetType.Unknown;
			if (x.Is("("))
			{
				int close = Match(t, i);
				if (t[i + 1].Is("SELECT"))
				{
					int end;
					JetType[] inner = SelectList(t, i + 1, lookup, out end);
					type = inner == null ? JetType.Unknown : inner[0];
				}
				else type = Infer(t, i + 1, close, lookup);
				i = close + 1;
			}
			else if (x.Kind == 'n') { type = x.Text.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0 ? JetType.Double : JetType.Long; i++; }
			else if (x.Kind == 's' || x.Kind == 'q') { type = JetType.Text; i++; }
			else if (x.Kind == 'd') { type = JetType.Date; i++; }
			else if (x.Kind == 'p') { i++; }
			else if (x.Is("NULL")) { type = JetType.Null; i++; }
			else if (x.Is("TRUE") || x.Is("FALSE")) { type = JetType.Boolean; i++; }
			else if (x.Is("@@IDENTITY")) { type = JetType.Long; i++; }
			else if (i + 1 < b && t[i + 1].Is("(") && x.Kind == 'w')
			{
				int close = Match(t, i + 1);
				List<JetType> args = new List<JetType>();
				int from = i + 2;
				List<int> commas = Commas(t, from, close);
				commas.Add(close);
				foreach (int comma in commas)
				{
					args.Add(Infer(t, from, comma, lookup));
					from = comma + 1;
				}
				type = Function(x.Text.ToUpperInvariant(), args);
				i = close + 1;
			}
			else
			{
				while (i + 2 < b && t[i + 1].Is(".")) i += 2;
				type = lookup(t[i].Name);
				i++;
			}
			operands.Add(type);
		}

		JetType result = JetType.Null;
		foreach (JetType type in operands) result = Widen(result, type);
		foreach (string op in operators)
		{
			switch (op)
			{
			case "=": case "<>": case "<": case ">": case "<=": case ">=": case "!=":
			case "AND": case "OR": case "NOT": case "LIKE": case "IS": case "IN": case "BETWEEN":
				return JetType.Boolean;
			case "&":
				return JetType.Text;
			case "/":
				if (result != JetType.Decimal && result != JetType.Currency) result = JetType.Double;
				break;
			case "\\": case "MOD":
				result = JetType.Long;
				break;
			case "-":
				if (operands.FindAll(delegate(JetType o) { return o == JetType.Date; }).Count > 1) result = JetType.Double;
				break;
			}
		}
		return result;
	}

	private static JetType Function(string name, List<JetType> args)
	{
		JetType first = args.Count > 0 ? args[0] : JetType.Unknown;
		switch (name)
		{
		case "COUNT": case "YEAR": case "DATEDIFF":
			return JetType.Long;
		case "SUM":
			if (first == JetType.Byte || first == JetType.Short || first == JetType.Boolean) return JetType.Long;
			return first == JetType.Single ? JetType.Double : first;
		case "AVG":
			return first == JetType.Decimal || first == JetType.Currency || first == JetType.Unknown ? first : JetType.Double;
		case "MIN": case "MAX": case "ROUND": case "ABS":
			return first;
		case "IIF":
			return args.Count == 3 ? Widen(args[1], args[2]) : JetType.Unknown;
		}
		return JetType.Unknown;
	}

	/// <summary>The type that holds values of both types (the branches of a UNION, the operands of + - *).</summary>
	public static JetType Widen(JetType a, JetType b)
	{
		if (a == JetType.Null || a == JetType.Unknown) return b == JetType.Null ? a : b;
		if (b == JetType.Null || b == JetType.Unknown || a == b) return a;
		if (a == JetType.Text || b == JetType.Text) return JetType.Text;
		if (a == JetType.Date || b == JetType.Date) return JetType.Date;
		int ra = Rank(a), rb = Rank(b);
		if (ra == rb) return JetType.Short;	// Byte or Short with Yes/No
		return ra > rb ? a : b;
	}

	private static int Rank(JetType type)
	{
		switch (type)
		{
		case JetType.Byte: return 1;
		case JetType.Boolean: case JetType.Short: return 2;
		case JetType.Long: return 3;
		case JetType.Single: return 4;
		case JetType.Double: return 5;
		case JetType.Currency: return 6;
		default: return 7;
		}
	}

	/// <summary>The CLR value of a stored value read as the given Jet type.</summary>
	public static object ToClr(object value, JetType type)
	{
		if (value == null || value is DBNull) return DBNull.Value;
		if (value is bool && type != JetType.Boolean) value = (bool)value ? -1L : 0L;
		switch (type)
		{
		case JetType.Boolean:
			return value is bool ? value : Convert.ToDouble(value, Inv) != 0;
		case JetType.Byte:
			return Convert.ToByte(value, Inv);
		case JetType.Short:
			return Convert.ToInt16(value, Inv);
		case JetType.Long:
			return Convert.ToInt32(value, Inv);
		case JetType.Single:
			return Convert.ToSingle(value, Inv);
		case JetType.Double:
			return Convert.ToDouble(value, Inv);
		case JetType.Currency: case JetType.Decimal:
			return value is double ? (decimal)(double)value : Convert.ToDecimal(value, Inv);
		case JetType.Date:
			if (value is DateTime) return value;
			if (value is string) return DateTime.Parse((string)value, Inv);
			return DateTime.FromOADate(Convert.ToDouble(value, Inv));
		case JetType.Text:
			return Convert.ToString(value, Inv);
		}
		if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue) return (int)(long)value;
		return value;
	}

	public static Type ClrType(JetType type)
	{
		switch (type)
		{
		case JetType.Boolean: return typeof(bool);
		case JetType.Byte: return typeof(byte);
		case JetType.Short: return typeof(short);
		case JetType.Long: return typeof(int);
		case JetType.Single: return typeof(float);
		case JetType.Double: return typeof(double);
		case JetType.Currency: case JetType.Decimal: return typeof(decimal);
		case JetType.Date: return typeof(DateTime);
		case JetType.Text: return typeof(string);
		}
		return null;
	}

	/// <summary>The value of a parameter as stored: dates as Jet's day numbers, Yes as -1.</summary>
	public static object ToStored(object value, bool dateOnly)
	{
		if (value == null || value is DBNull) return DBNull.Value;
		if (value is System.Data.SqlTypes.INullable)
		{
			if (((System.Data.SqlTypes.INullable)value).IsNull) return DBNull.Value;
			value = value.GetType().GetProperty("Value").GetValue(value, null);
		}
		if (value is DateTime) return (dateOnly ? ((DateTime)value).Date : (DateTime)value).ToOADate();
		if (value is bool) return (bool)value ? -1L : 0L;
		if (value is string || value is byte[]) return value;
		if (value is decimal || value is double || value is float) return Convert.ToDouble(value, Inv);
		TypeCode code = Type.GetTypeCode(value.GetType());
		if (code >= TypeCode.Char && code <= TypeCode.UInt64) return Convert.ToInt64(value, Inv);
		return Convert.ToString(value, Inv);
	}

	#endregion
}
