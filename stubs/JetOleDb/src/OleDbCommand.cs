// Stand-in for System.Data.OleDb.OleDbCommand (Jet OLE DB provider; Mono does not implement it).
// The Jet SQL is rewritten for SQLite (JetSql) and run on the connection's SQLite database.
// Parameters bind by position, as with OLE DB: the n-th ? or distinct @name of the text takes the
// n-th parameter, whatever its name; a name used again is the same parameter, as in Jet.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

public sealed class OleDbCommand : DbCommand
{
	private string _commandText = "";
	private OleDbConnection _connection;
	private OleDbTransaction _transaction;
	private readonly OleDbParameterCollection _parameters = new OleDbParameterCollection();
	private int _commandTimeout = 30;

	public OleDbCommand()
	{}

	public OleDbCommand(string commandText)
	{
		CommandText = commandText;
	}

	public OleDbCommand(string commandText, OleDbConnection connection)
	{
		CommandText = commandText;
		_connection = connection;
	}

	public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction)
	{
		CommandText = commandText;
		_connection = connection;
		_transaction = transaction;
	}

	public override string CommandText
	{
		get { return _commandText; }
		set { _commandText = value == null ? "" : value; }
	}

	/// <summary>
	/// The value is never passed to SQLite, and negative values are accepted here, whereas
	/// OleDbCommand throws ArgumentException for them.
	/// </summary>
	public override int CommandTimeout
	{
		get { return _commandTimeout; }
		set { _commandTimeout = value; }
	}

	/// <summary>
	/// Only Text is accepted here, whereas OleDbCommand also takes StoredProcedure and TableDirect.
	/// </summary>
	public override CommandType CommandType
	{
		get { return CommandType.Text; }
		set
		{
			if (value != CommandType.Text) throw new NotSupportedException("Only CommandType.Text is supported.");
		}
	}

	/// <summary>
	/// Always false here and the setter is ignored, whereas OleDbCommand defaults to true and keeps
	/// what is set.
	/// </summary>
	public override bool DesignTimeVisible { get { return false; } set {} }

	/// <summary>
	/// Always None here and the setter is ignored, whereas OleDbCommand defaults to Both.
	/// </summary>
	public override UpdateRowSource UpdatedRowSource { get { return UpdateRowSource.None; } set {} }

	public new OleDbConnection Connection
	{
		get { return _connection; }
		set { _connection = value; }
	}

	protected override DbConnection DbConnection
	{
		get { return _connection; }
		set { _connection = (OleDbConnection)value; }
	}

	public new OleDbTransaction Transaction
	{
		get { return _transaction; }
		set { _transaction = value; }
	}

	protected override DbTransaction DbTransaction
	{
		get { return _transaction; }
		set { _transaction = (OleDbTransaction)value; }
	}

	public new OleDbParameterCollection Parameters { get { return _parameters; } }

	protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }

	public new OleDbParameter CreateParameter()
	{
		return new OleDbParameter();
	}

	protected override DbParameter CreateDbParameter()
	{
		return CreateParameter();
	}

	/// <summary>
	/// Does nothing here, whereas OleDbCommand asks the provider to cancel the running command.
	/// </summary>
	public override void Cancel()
	{}

	public override void Prepare()
	{}

	public override int ExecuteNonQuery()
	{
		JetStatement statement;
		using (SqliteCommand command = Start(out statement))
		{
			try
			{
				int count = command.ExecuteNonQuery();
				Finish(statement);
				return count;
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}
	}

	public override object ExecuteScalar()
	{
		using (OleDbDataReader reader = ExecuteReader())
		{
			return reader.Read() ? reader.GetValue(0) : null;
		}
	}

	public new OleDbDataReader ExecuteReader()
	{
		return ExecuteReader(CommandBehavior.Default);
	}

	/// <summary>
	/// The behavior is ignored here, so CloseConnection, SingleRow or SchemaOnly change nothing,
	/// unlike in OleDbCommand.
	/// </summary>
	public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
	{
		JetStatement statement;
		SqliteCommand command = Start(out statement);
		try
		{
			SqliteDataReader reader = command.ExecuteReader();
			Finish(statement);
			return new OleDbDataReader(_connection, command, reader, statement);
		}
		catch (SqliteException e)
		{
			command.Dispose();
			throw new OleDbException(e.Message, e);
		}
	}

	protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
	{
		return ExecuteReader(behavior);
	}

	/// <summary>Checks the connection and transaction, and binds the parameters to the SQLite statement.</summary>
	private SqliteCommand Start(out JetStatement statement)
	{
		if (_connection == null) throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
		SqliteConnection db = _connection.Db;
		OleDbTransaction pending = _connection.Transaction;
		if (pending != null && _transaction == null)
			throw new InvalidOperationException("Execute requires the command to have a transaction when the connection assigned to the command is in a pending local transaction.  The Transaction property of the command has not been initialized.");
		if (pending != null ? !pending.Includes(_transaction) : _transaction != null && _transaction.Connection != null)
			throw new InvalidOperationException("The transaction is either not associated with the current connection or has been completed.");

		statement = JetSql.Translate(_commandText);
		if (statement.IsPasswordChange)
		{
			_connection.ChangePassword(statement.NewPassword, statement.OldPassword);
			statement.Sql = "select 0 where 0";
		}
		if (_parameters.Count < statement.ParameterCount) throw new OleDbException("No value given for one or more required parameters.");
		SqliteCommand command = new SqliteCommand(statement.Sql, db);
		foreach (int i in statement.ParameterMap)
		{
			OleDbParameter parameter = _parameters[i];
			SqliteParameter value = new SqliteParameter();
			value.Value = JetSql.ToStored(parameter.Value, parameter.DbType == DbType.Date);
			command.Parameters.Add(value);
		}
		return command;
	}

	private void Finish(JetStatement statement)
	{
		foreach (string sql in statement.After) _connection.Execute(sql);
		if (statement.ChangesSchema) _connection.SchemaChanged();
	}
}
