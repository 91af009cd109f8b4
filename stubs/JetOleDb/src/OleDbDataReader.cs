// Stand-in for System.Data.OleDb.OleDbDataReader (Jet OLE DB provider; Mono does not implement it).
// Reads the SQLite result and hands each value back as the CLR type of its Jet type: the declared
// type of a column, else the type Jet gives the select-list expression (JetSql.ResultTypes).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

public sealed class OleDbDataReader : DbDataReader
{
	private OleDbConnection _connection;
	private SqliteCommand _command;
	private SqliteDataReader _reader;
	private readonly JetStatement _statement;
	private JetType[] _types;

	internal OleDbDataReader(OleDbConnection connection, SqliteCommand command, SqliteDataReader reader, JetStatement statement)
	{
		_connection = connection;
		_command = command;
		_reader = reader;
		_statement = statement;
		_connection.Readers.Add(this);
	}

	/// <summary>The Jet type of column i.</summary>
	private JetType TypeOf(int i)
	{
		if (_types == null)
		{
			bool compound;
			JetType[] inferred = JetSql.ResultTypes(_statement.Tokens, _connection.ColumnType, out compound);
			if (inferred != null && inferred.Length != _reader.FieldCount) inferred = null;
			_types = new JetType[_reader.FieldCount];
			for (int c = 0; c < _types.Length; c++)
			{
				JetType declared = JetSql.TypeOfDeclared(_reader.GetDataTypeName(c));
				JetType guessed = inferred == null ? JetType.Unknown : inferred[c];
				_types[c] = declared != JetType.Unknown && (!compound || guessed == JetType.Unknown || guessed == JetType.Null) ? declared : guessed;
			}
		}
		return _types[i];
	}

	public override object GetValue(int i)
	{
		if (_reader.IsDBNull(i)) return DBNull.Value;
		object value;
		// Mono.Data.Sqlite would read a declared date column as text; the stored value is a number
		if (JetSql.TypeOfDeclared(_reader.GetDataTypeName(i)) == JetType.Date)
		{
			try
			{
				value = _reader.GetDouble(i);
			}
			catch (InvalidCastException)
			{
				value = _reader.GetString(i);
			}
		}
		else value = _reader.GetValue(i);
		return JetSql.ToClr(value, TypeOf(i));
	}

	public override int GetValues(object[] values)
	{
		int count = Math.Min(values.Length, FieldCount);
		for (int i = 0; i < count; i++) values[i] = GetValue(i);
		return count;
	}

	public override object this[int ordinal] { get { return GetValue(ordinal); } }

	public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

	public override bool Read()
	{
		try
		{
			return _reader.Read();
		}
		catch (SqliteException e)
		{
			throw new OleDbException(e.Message, e);
		}
	}

	public override bool NextResult()
	{
		return false;
	}

	public override void Close()
	{
		if (_reader == null) return;
		_reader.Close();
		_command.Dispose();
		_reader = null;
		_connection.Readers.Remove(this);
	}

	public override int Depth { get { return 0; } }

	public override int FieldCount { get { return _reader.FieldCount; } }

	public override bool HasRows { get { return _reader.HasRows; } }

	public override bool IsClosed { get { return _reader == null; } }

	/// <summary>
	/// After Close this stub gives -1, whereas OleDbDataReader still reports the count, since
	/// RecordsAffected may be read on a closed reader.
	/// </summary>
	public override int RecordsAffected { get { return _reader == null ? -1 : _reader.RecordsAffected; } }

	public override string GetName(int ordinal)
	{
		return _reader.GetName(ordinal);
	}

	public override int GetOrdinal(string name)
	{
		for (int i = 0; i < FieldCount; i++)
		{
			if (GetName(i) == name) return i;
		}
		for (int i = 0; i < FieldCount; i++)
		{
			if (string.Compare(GetName(i), name, StringComparison.OrdinalIgnoreCase) == 0) return i;
		}
		throw new IndexOutOfRangeException(name);
	}

	public override string GetDataTypeName(int ordinal)
	{
		return _reader.GetDataTypeName(ordinal);
	}

	public override Type GetFieldType(int ordinal)
	{
		Type type = JetSql.ClrType(TypeOf(ordinal));
		return type == null ? _reader.GetFieldType(ordinal) : type;
	}

	public override bool IsDBNull(int ordinal)
	{
		return _reader.IsDBNull(ordinal);
	}

	public override bool GetBoolean(int ordinal)
	{
		return (bool)JetSql.ToClr(GetValue(ordinal), JetType.Boolean);
	}

	public override byte GetByte(int ordinal)
	{
		return (byte)JetSql.ToClr(GetValue(ordinal), JetType.Byte);
	}

	public override short GetInt16(int ordinal)
	{
		return (short)JetSql.ToClr(GetValue(ordinal), JetType.Short);
	}

	public override int GetInt32(int ordinal)
	{
		return (int)JetSql.ToClr(GetValue(ordinal), JetType.Long);
	}

	public override long GetInt64(int ordinal)
	{
		return Convert.ToInt64(GetValue(ordinal));
	}

	public override float GetFloat(int ordinal)
	{
		return (float)JetSql.ToClr(GetValue(ordinal), JetType.Single);
	}

	public override double GetDouble(int ordinal)
	{
		return (double)JetSql.ToClr(GetValue(ordinal), JetType.Double);
	}

	public override decimal GetDecimal(int ordinal)
	{
		return (decimal)JetSql.ToClr(GetValue(ordinal), JetType.Decimal);
	}

	public override DateTime GetDateTime(int ordinal)
	{
		return (DateTime)JetSql.ToClr(GetValue(ordinal), JetType.Date);
	}

	public override string GetString(int ordinal)
	{
		return (string)JetSql.ToClr(GetValue(ordinal), JetType.Text);
	}

	public override char GetChar(int ordinal)
	{
		return GetString(ordinal)[0];
	}

	public override Guid GetGuid(int ordinal)
	{
		return _reader.GetGuid(ordinal);
	}

	public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
	{
		return _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
	}

	public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
	{
		return _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
	}

	public override DataTable GetSchemaTable()
	{
		return _reader.GetSchemaTable();
	}

	public override IEnumerator GetEnumerator()
	{
		return new DbEnumerator(this);
	}
}
