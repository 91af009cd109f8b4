// Stand-in for System.Data.OleDb.OleDbTransaction (Jet OLE DB provider; Mono does not implement it).
// The outer transaction is an SQLite transaction; Begin() opens a nested one (Jet nests transactions)
// as an SQLite savepoint.
using System;
using System.Data;
using System.Data.Common;

public sealed class OleDbTransaction : DbTransaction
{
	private OleDbConnection _connection;
	private readonly IsolationLevel _isolationLevel;
	private readonly int _level;
	private OleDbTransaction _parent, _nested;

	internal OleDbTransaction(OleDbConnection connection, IsolationLevel isolationLevel, int level)
	{
		_connection = connection;
		_isolationLevel = isolationLevel;
		_level = level;
	}

	public new OleDbConnection Connection { get { return _connection; } }

	protected override DbConnection DbConnection { get { return _connection; } }

	public override IsolationLevel IsolationLevel { get { return _isolationLevel; } }

	/// <summary>Opens a transaction nested in this one.</summary>
	public OleDbTransaction Begin()
	{
		Check();
		if (_nested != null) throw new InvalidOperationException("OleDbTransaction does not support parallel nested transactions.");
		_connection.Execute("SAVEPOINT jet" + (_level + 1));
		_nested = new OleDbTransaction(_connection, _isolationLevel, _level + 1);
		_nested._parent = this;
		return _nested;
	}

	public override void Commit()
	{
		Check();
		_connection.Execute(_level == 0 ? "COMMIT" : "RELEASE jet" + _level);
		Abandon();
	}

	public override void Rollback()
	{
		Check();
		_connection.Execute(_level == 0 ? "ROLLBACK" : "ROLLBACK TO jet" + _level + "; RELEASE jet" + _level);
		Abandon();
	}

	private void Check()
	{
		if (_connection == null) throw new InvalidOperationException("This OleDbTransaction has completed; it is no longer usable.");
	}

	/// <summary>Ends this transaction (and any nested in it) without touching the database.</summary>
	internal void Abandon()
	{
		if (_nested != null) _nested.Abandon();
		if (_parent != null) _parent._nested = null;
		else if (_connection != null) _connection.Transaction = null;
		_connection = null;
	}

	internal bool Includes(OleDbTransaction transaction)
	{
		for (OleDbTransaction t = this; t != null; t = t._nested)
		{
			if (t == transaction) return true;
		}
		return false;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && _connection != null) Rollback();
		base.Dispose(disposing);
	}
}
