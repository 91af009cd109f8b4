// Stand-in for System.Data.OleDb.OleDbConnection with the Microsoft Jet 4.0 provider (an Access .mdb
// file); Mono does not implement System.Data.OleDb. The database file is an SQLite file opened through
// Mono.Data.Sqlite. Its password (the connection string's "Jet OLEDB:Database Password") is kept in
// plain text in the file's one-row table MSysPassword (Password TEXT); a file without that table is not
// a database of this format. A wrong password fails to open, as with Jet; ALTER DATABASE PASSWORD
// [new] [old] changes it on a connection opened exclusively (Mode=12).
// An empty database of this format with the password DB_PASSWORD:
//   sqlite3 Blank.mdb "CREATE TABLE MSysPassword (Password TEXT); INSERT INTO MSysPassword VALUES ('DB_PASSWORD');"
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

public sealed class OleDbConnection : DbConnection
{
	static OleDbConnection()
	{
		SqliteFunction.RegisterFunction(typeof(JetYear));
		SqliteFunction.RegisterFunction(typeof(JetDateDiff));
		SqliteFunction.RegisterFunction(typeof(JetRound));
	}

	private string _connectionString = "";
	private SqliteConnection _db;
	private string _password;
	private bool _exclusive;
	private OleDbTransaction _transaction;
	private Hashtable _columns;
	private readonly List<OleDbDataReader> _readers = new List<OleDbDataReader>();

	public OleDbConnection()
	{}

	public OleDbConnection(string connectionString)
	{
		_connectionString = connectionString;
	}

	public override string ConnectionString
	{
		get { return _connectionString; }
		// The string is stored without parsing, so a malformed one only shows up as missing
		// settings at Open; OleDbConnection parses it here and throws ArgumentException.
		set
		{
			if (_db != null) throw new InvalidOperationException("Not allowed to change the 'ConnectionString' property. The connection's current state is open.");
			_connectionString = value;
		}
	}

	public override string Database { get { return ""; } }

	public override string DataSource { get { return Setting("Data Source"); } }

	/// <summary>
	/// A fixed string is returned here even when the connection is closed, whereas OleDbConnection
	/// asks the provider and throws InvalidOperationException on a closed connection.
	/// </summary>
	public override string ServerVersion { get { return "04.00.0000"; } }

	public override ConnectionState State
	{
		get { return _db == null ? ConnectionState.Closed : ConnectionState.Open; }
	}

	/// <summary>A value of the connection string: key=value or key='value' ('' for a quote), pairs split by ';'.</summary>
	private string Setting(string key)
	{
		string s = _connectionString;
		int i = 0;
		while (i < s.Length)
		{
			int eq = s.IndexOf('=', i);
			if (eq < 0) break;
			string name = s.Substring(i, eq - i).Trim();
			for (i = eq + 1; i < s.Length && s[i] == ' '; i++) {}
			StringBuilder value = new StringBuilder();
			if (i < s.Length && (s[i] == '\'' || s[i] == '"'))
			{
				char quote = s[i];
				for (i++; i < s.Length; i++)
				{
					if (s[i] == quote)
					{
						if (i + 1 < s.Length && s[i + 1] == quote) i++;
						else break;
					}
					value.Append(s[i]);
				}
				i = s.IndexOf(';', i);
			}
			else
			{
				int semi = s.IndexOf(';', i);
				value.Append(s.Substring(i, (semi < 0 ? s.Length : semi) - i).Trim());
				i = semi;
			}
			if (string.Compare(name, key, StringComparison.OrdinalIgnoreCase) == 0) return value.ToString();
			if (i < 0) break;
			i++;
		}
		return null;
	}

	public override void Open()
	{
		if (_db != null) throw new InvalidOperationException("The connection is already Open (state=Open).");
		// The Provider keyword is never read or required here, whereas OleDbConnection throws
		// ArgumentException when it is absent.
		string path = DataSource;
		if (path == null || path.Length == 0) throw new OleDbException("Could not find installable ISAM.");
		if (!File.Exists(path)) throw new OleDbException("Could not find file '" + path + "'.");
		if (new FileInfo(path).Length == 0) throw new OleDbException("Unrecognized database format '" + path + "'.");

		SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
		builder.DataSource = path;
		builder.FailIfMissing = true;
		builder.Pooling = false;
		SqliteConnection db = new SqliteConnection(builder.ConnectionString);
		try
		{
			db.Open();
			using (SqliteCommand cmd = new SqliteCommand("select Password from MSysPassword", db))
			{
				object stored = cmd.ExecuteScalar();
				_password = stored == null || stored is DBNull ? "" : (string)stored;
			}
		}
		catch (SqliteException e)
		{
			db.Dispose();
			throw new OleDbException("Unrecognized database format '" + path + "'.", e);
		}
		string given = Setting("Jet OLEDB:Database Password");
		if (_password != (given == null ? "" : given))
		{
			db.Dispose();
			throw new OleDbException("Not a valid password.");
		}
		string mode = Setting("Mode");
		_exclusive = mode != null && (mode == "12" || mode.IndexOf("Exclusive", StringComparison.OrdinalIgnoreCase) >= 0);
		_db = db;
		_columns = null;
		OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
	}

	public override void Close()
	{
		if (_db == null) return;
		foreach (OleDbDataReader reader in _readers.ToArray()) reader.Close();
		if (_transaction != null) _transaction.Abandon();
		_db.Dispose();
		_db = null;
		OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing) Close();
		base.Dispose(disposing);
	}

	public override void ChangeDatabase(string databaseName)
	{
		throw new NotSupportedException();
	}

	public new OleDbCommand CreateCommand()
	{
		return new OleDbCommand("", this);
	}

	protected override DbCommand CreateDbCommand()
	{
		return CreateCommand();
	}

	#region Transactions

	public new OleDbTransaction BeginTransaction()
	{
		return BeginTransaction(IsolationLevel.ReadCommitted);
	}

	public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
	{
		if (_transaction != null) throw new InvalidOperationException("OleDbConnection does not support parallel transactions.");
		Execute("BEGIN");
		_transaction = new OleDbTransaction(this, isolationLevel, 0);
		return _transaction;
	}

	protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
	{
		return BeginTransaction(isolationLevel);
	}

	internal OleDbTransaction Transaction
	{
		get { return _transaction; }
		set { _transaction = value; }
	}

	#endregion

	#region Engine

	internal SqliteConnection Db
	{
		get
		{
			if (_db == null) throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");
			return _db;
		}
	}

	internal void Execute(string sql)
	{
		using (SqliteCommand cmd = new SqliteCommand(sql, Db))
		{
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}
	}

	internal List<OleDbDataReader> Readers { get { return _readers; } }

	internal void ChangePassword(string newPassword, string oldPassword)
	{
		if (!_exclusive) throw new OleDbException("Cannot change password on a shared open database.");
		if (oldPassword != _password) throw new OleDbException("Not a valid password.");
		using (SqliteCommand cmd = new SqliteCommand("update MSysPassword set Password = ?", Db))
		{
			SqliteParameter value = new SqliteParameter();
			value.Value = newPassword;
			cmd.Parameters.Add(value);
			cmd.ExecuteNonQuery();
		}
		_password = newPassword;
	}

	internal void SchemaChanged()
	{
		_columns = null;
	}

	/// <summary>The declared Jet type of a column of any table or saved query (view), by column name.</summary>
	internal JetType ColumnType(string column)
	{
		if (_columns == null)
		{
			Hashtable columns = new Hashtable(StringComparer.OrdinalIgnoreCase);
			_columns = columns;
			using (SqliteCommand cmd = new SqliteCommand(
				"select m.sql, p.cid, p.name, p.type from sqlite_master m join pragma_table_info(m.name) p"
				+ " where m.type in ('table', 'view') order by m.type = 'view', m.rowid, p.cid", Db))
			using (SqliteDataReader r = cmd.ExecuteReader())
			{
				string sql = null;
				JetType[] viewTypes = null;
				while (r.Read())
				{
					JetType type = JetSql.TypeOfDeclared(r.GetString(3));
					if (type == JetType.Unknown)
					{
						// a computed column of a saved query: the type of its expression
						if (r.GetString(0) != sql)
						{
							sql = r.GetString(0);
							List<JetToken> tokens = JetSql.Tokenize(sql);
							int select = tokens.FindIndex(delegate(JetToken x) { return x.Is("SELECT"); });
							int end;
							viewTypes = select < 0 ? null : JetSql.SelectList(tokens, select, ColumnType, out end);
						}
						int cid = r.GetInt32(1);
						if (viewTypes != null && cid < viewTypes.Length) type = viewTypes[cid];
					}
					string name = r.GetString(2);
					if (!columns.ContainsKey(name) || (JetType)columns[name] == JetType.Unknown) columns[name] = type;
				}
			}
		}
		object found = _columns[column];
		return found == null ? JetType.Unknown : (JetType)found;
	}

	#endregion
}
