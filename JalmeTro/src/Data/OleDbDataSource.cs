using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlTypes;

namespace JalmeTro.Data
{
	/// <summary>
	/// A DataSource over OleDb, such as the Jet engine of an Access database.
	/// </summary>
	public class OleDbDataSource : DataSource
	{
		#region OleDbState

		protected class OleDbState : State
		{
			private readonly OleDbConnectionManager _connectionManager;

			public OleDbState(OleDbConnectionManager connectionManager,
			                  string prefix)
				: base(connectionManager, prefix)
			{
				_connectionManager = connectionManager;
			}

			public OleDbConnectionManager ConnectionManager { get { return _connectionManager; } }

			protected override ConnectionManager InternalConnectionManager { get { return _connectionManager; } }
		}

		#endregion

		protected class OleDbConnectionManager : ConnectionManager
		{
			private readonly string _connStr;

			private IDbTransaction _tran;
			private readonly IList _nested = new ArrayList();
			private OleDbConnection _conn;

			public OleDbConnectionManager(string connStr)
			{
				_connStr = connStr;
			}

			protected override void InternalCreateConnection()
			{
				_conn = new OleDbConnection(_connStr);
			}

			protected override IDbConnection InternalConn { get { return _conn; } }

			public OleDbConnection Conn
			{
				get
				{
					// ensure creation
					IDbConnection ignore = base.Conn;

					return _conn;
				}
			}

			protected internal override IDbTransaction InternalTran { get { return Innermost(Math.Max(TranCount - 1, 0)); } }

			/// <summary>
			/// Jet nests transactions: each inner level is a transaction begun in the one around it.
			/// The base class calls only on an inner level's rollback, so one that ended with
			/// CommitTran is committed when the level around it next takes its transaction (for a
			/// command, a new level or its own end).
			/// </summary>
			private IDbTransaction Innermost(int depth)
			{
				while (_nested.Count > depth)
				{
					((OleDbTransaction) _nested[_nested.Count - 1]).Commit();
					_nested.RemoveAt(_nested.Count - 1);
				}
				return _nested.Count == 0 ? _tran : (IDbTransaction) _nested[_nested.Count - 1];
			}

			protected override void Save(string savepoint)
			{
				_nested.Add(((OleDbTransaction) Innermost(TranCount - 1)).Begin());
			}

			protected override void RollbackTo(string savepoint)
			{
				((OleDbTransaction) Innermost(TranCount)).Rollback();
				_nested.RemoveAt(_nested.Count - 1);
			}

			protected override void InternalBeginTran(IsolationLevel isolationLevel)
			{
				// Unspecified uses the provider's default isolation level.
				if (isolationLevel == IsolationLevel.Unspecified)
				{
					_tran = Conn.BeginTransaction();
				}
				else
				{
					_tran = Conn.BeginTransaction(isolationLevel);
				}
			}

			protected override void InternalEndTran()
			{
				_tran = null;
			}

			protected override void InternalClearConn()
			{
				_conn = null;
			}
		}

		public OleDbDataSource(string schemaName)
			: base(schemaName)
		{ }

		public new OleDbConnection Conn
		{
			get { return CurrentState.ConnectionManager.Conn; }
		}

		public OleDbCommand Cmd(string commandText)
		{
			// Every command is bound to the current transaction, which is null when none is open.
			OleDbCommand cmd = new OleDbCommand(commandText, Conn);
			((IDbCommand) cmd).Transaction = Tran;
			return cmd;
		}

		protected override IDbCommand InternalCmd(string commandText)
		{
			return Cmd(commandText);
		}

		protected new OleDbState CurrentState
		{
			get { return (OleDbState) CurrentStateObject; }
		}

		public void InitState(string connStr)
		{
			// The using block drops the creator's reference, which leaves the new OleDbState as the
			// only owner.
			using (OleDbConnectionManager conn = new OleDbConnectionManager(connStr))
			{
				Initialize(new OleDbState(conn, ""));
			}
		}

#region Parameter handling

		protected override IDataParameter AddParam(IDbCommand command, string name, DbType type,
			ValueType value, ParameterDirection direction)
		{
			return Place(command, base.AddParam(command, name, type, Plain(value), direction));
		}

		protected override IDataParameter AddParam(IDbCommand command, string name,
			DbType type, Object value, ParameterDirection direction)
		{
			return Place(command, base.AddParam(command, name, type, Plain(value), direction));
		}

		protected override IDataParameter AddStringParam(IDbCommand command, string name, DbType type, int size,
			Object value, ParameterDirection direction)
		{
			OleDbParameter fld = (OleDbParameter) (object)base.AddStringParam(command, name, type, size, value, direction);
			fld.Size = size;
			return Place(command, fld);
		}

		protected override IDataParameter AddDecimalParam(IDbCommand command, string name, DbType type, byte precision, byte scale,
			Object value, ParameterDirection direction)
		{
			OleDbParameter fld = (OleDbParameter) (object)base.AddDecimalParam(command, name, type, precision, scale, Plain(value), direction);
			fld.Precision = precision;
			fld.Scale = scale;
			return Place(command, fld);
		}

		/// <summary>
		/// OleDb knows no SqlTypes: a null one is sent as DBNull, any other as its CLR value.
		/// </summary>
		private static object Plain(object value)
		{
			INullable nullable = value as INullable;
			if (nullable == null)
				return value;
			if (nullable.IsNull)
				return DBNull.Value;
			return value.GetType().GetProperty("Value").GetValue(value, null);
		}

		/// <summary>
		/// OleDb binds parameters by position, not by name. Each parameter is moved before those
		/// whose names first appear later in the command text; one that does not appear goes last.
		/// </summary>
		private static IDataParameter Place(IDbCommand command, IDataParameter fld)
		{
			IList parameters = command.Parameters;
			int at = FirstUse(command.CommandText, fld.ParameterName);
			parameters.Remove(fld);
			int index = 0;
			while (index < parameters.Count && FirstUse(command.CommandText, ((IDataParameter) parameters[index]).ParameterName) <= at)
				index++;
			parameters.Insert(index, fld);
			return fld;
		}

		private static int FirstUse(string commandText, string name)
		{
			for (int i = commandText.IndexOf(name, StringComparison.Ordinal); i >= 0; i = commandText.IndexOf(name, i + 1, StringComparison.Ordinal))
			{
				int end = i + name.Length;
				if (end == commandText.Length || !(char.IsLetterOrDigit(commandText[end]) || commandText[end] == '_'))
					return i;
			}
			return name != name.Trim() ? FirstUse(commandText, name.Trim()) : int.MaxValue;
		}

#endregion
	}
}
