/*
 * Gives each schema-bound DataSource object a State that points at a reference-counted
 * ConnectionManager, kept in a table stored through a ContextSlot, so several data sources can
 * share one connection and one transaction. Callers first initialize the state, through InitState
 * on SqlDataSource. They then get commands, connections and typed parameters, and bracket work
 * with BeginTran, CommitTran and disposal of the returned handle. The manager turns nested
 * BeginTran calls into savepoints on one real transaction, and commits only when the outermost
 * level ends with its commit flag set. Close or DisposeAll release state references, and the
 * connection closes when the last reference goes, rolling back any transaction still open.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using JalmeTro.Util;
using JalmeTro.Testing;
using Log=JalmeTro.Util.Log;

namespace JalmeTro.Data
{
	#region State and Connection Managers

	/// <summary>
	/// Defines a class that can access a database in the style of OleDb.
	/// </summary>
	public abstract class DataSource
	{
		private static object _shLock = new object();

		/// <summary>
		/// Holds the Hashtable that maps each DataSource instance to its State; _StateTable creates
		/// the table on first use.
		/// </summary>
		private static ContextSlot _StateTableStorage = new ContextSlot(typeof(DataSource));

		/// <summary>
		/// Binds a DataSource to a shared ConnectionManager and caches its table-name prefix. The
		/// constructor takes one reference on the manager and Dispose gives that reference back, so
		/// each State must be disposed exactly once.
		/// </summary>
		protected abstract class State : IDisposable
		{
			/// <summary>
			/// Null means not yet looked up; the DataSource.Prefix getter fills it in from
			/// LookupPrefix on first read and caches it here.
			/// </summary>
			public string Prefix;

			protected State(ConnectionManager connectionManager, string prefix)
			{
				connectionManager.Retain();

				Prefix = prefix;
			}

			protected abstract ConnectionManager InternalConnectionManager { get; }

			public ConnectionManager ConnectionManager
			{
				get { return InternalConnectionManager; }
			}

			public void Dispose()
			{
				ConnectionManager.Dispose();
			}
		}

		#region ConnectionManager

		/// <summary>
		/// Owns one connection and the stack of open transaction levels for every DataSource
		/// sharing it. _refs starts at 1 for the creator, each State adds one through Retain, and
		/// Dispose closes the connection when the count returns to zero.
		/// </summary>
		protected abstract class ConnectionManager : IDisposable
		{
			private int _refs = 1;
			/// <summary>
			/// Stack of DataSource objects, one per open BeginTran level, innermost last; its Count
			/// is the nesting level.
			/// </summary>
			private IList _trans = new ArrayList();

			protected ConnectionManager()
			{}

			#region Data Access Interface

			/// <summary>
			/// Creates the connection on first use and opens it whenever it is closed, but only
			/// outside a transaction. A closed connection with levels still open means the
			/// transaction is gone, so it throws rather than silently reopening.
			/// </summary>
			public IDbConnection Conn
			{
				get
				{
					IDbConnection conn = InternalConn;
					if (conn == null) {
						InternalCreateConnection();
						conn = InternalConn;
					}
					if (conn.State == ConnectionState.Closed)
					{
						if (TranCount == 0)
						{
							conn.Open();
						}
						else
						{
							throw new Exception("Database connection closed.");
						}
					}
					return conn;
				}
			}

			public IDbTransaction Tran
			{
				get { return InternalTran; }
			}

			#endregion

			protected virtual void Close()
			{
				IDbConnection conn = InternalConn;
				if (conn != null) {
					conn.Close();
					conn.Dispose();
					InternalClearConn();
				}
			}

			#region Transaction handling

			public int TranCount { get { return _trans.Count; } }
			public bool ShouldCommit { set { _commit = value; } }
			/// <summary>
			/// The first level starts the real transaction with the given isolation level. Deeper
			/// levels only set a savepoint named after the current depth, e.g. the second BeginTran
			/// runs at count 1 and saves autosave1. The caller is pushed afterwards so
			/// EndTransaction can match it.
			/// </summary>
			public void BeginTransaction(DataSource dataSource, IsolationLevel isolationLevel)
			{
				if (_trans.Count == 0)
					InternalBeginTran(isolationLevel);
				else
				{
					if (isolationLevel != IsolationLevel.Unspecified) {
						throw new InvalidOperationException("The transaction isolation level cannot be specified for a nested transaction (savepoint). The desired isolation level must be specified with the outermost call to BeginTran.");
					}
					Save("autosave" + TranCount);
				}
				_trans.Add(dataSource);
			}

			/// <summary>
			/// Commit flag set by CommitTran through ShouldCommit. It is shared by all levels and
			/// reset to false after every EndTransaction, so each level must call CommitTran for
			/// itself.
			/// </summary>
			private bool _commit;
			/// <summary>
			/// Pops the innermost level. An uncommitted nested level rolls back to its savepoint:
			/// after the pop, the count equals the depth used when saving, e.g. popping from 2 to 1
			/// rolls back to autosave1. A committed nested level keeps its work, but the outer
			/// level still decides. The last level commits or rolls back the real transaction.
			/// </summary>
			public void EndTransaction(DataSource dataSource)
			{
				bool valid;
				if (_trans.Count == 0)
					valid = false;
				else
				{
					// Only the inner most tran will commit
					valid = (object) dataSource == (object) (DataSource) _trans[_trans.Count - 1];
				}

				// An unbalanced call never commits: the flag is dropped, the top level is still
				// popped and rolled back, and the exception below follows.
				_commit = (valid && _commit);
				if (_trans.Count > 0)
				{
					_trans.RemoveAt(_trans.Count - 1);
					if (_trans.Count > 0)
					{
						if (!this._commit)
							RollbackTo("autosave" + _trans.Count);
					}
					else
					{
						if (!this._commit)
							Tran.Rollback();
						else
							Tran.Commit();
						// Lets the subclass forget its transaction object, so Tran reads null
						// outside a transaction.
						InternalEndTran();
					}
				}

				// false is the default
				_commit = false;

				if (!valid)
				{
					throw new InvalidOperationException("DataSource: Transactions are not balanced.");
				}
			}

			#endregion

			#region Properties

			protected abstract IDbConnection InternalConn { get; }

			protected abstract void InternalCreateConnection();
			protected internal abstract IDbTransaction InternalTran { get; }
			/// <summary>
			/// Called to begin a new transaction when TranCount is zero.
			/// </summary>
			protected abstract void InternalBeginTran(IsolationLevel isolationLevel);
			/// <summary>
			/// Called when a nested transaction begins.
			/// </summary>
			protected abstract void Save(string name);
			/// <summary>
			/// Called when a nested transaction is rolled back.
			/// </summary>
			protected abstract void RollbackTo(string name);
			/// <summary>
			/// Called at the end of the outer most transaction,
			/// after either commit or rollback.
			/// </summary>
			protected abstract void InternalEndTran();
			protected abstract void InternalClearConn();

			#endregion

			#region Reference Counting

			/// <summary>
			/// A count at zero or below means the manager has already been closed; Retain and
			/// Dispose both refuse to work on it.
			/// </summary>
			private void _NotIfDisposed()
			{
				if (_refs <= 0)
					throw new ObjectDisposedException(GetType().FullName);
			}

			public void Retain()
			{
				_NotIfDisposed();
				++_refs;
			}

			public void Dispose()
			{
				_NotIfDisposed();
				if (--_refs == 0)
				{
					// Reaching zero with levels still open means some BeginTran handle was never
					// disposed. The transaction is rolled back, and driver errors from that
					// rollback are only logged, so the connection is still closed.
					if (_trans.Count > 0)
					{
						Log.Error("JalmeTro.Data.DataSource: {0} transactions were not properly ended. Rolling back.", _trans.Count);
						try
						{
							Tran.Rollback();
						}
						catch (OleDbException ex) { Log.Warning(ex.ToString()); }
						catch (System.Data.SqlClient.SqlException ex) { Log.Warning(ex.ToString()); }
					}
					Close();
				}
			}

			#endregion
		}
		
		/// <summary>
		/// Returned by BeginTran; disposing it ends that caller's level. Clearing _ds makes a
		/// second Dispose do nothing, so the level is never ended twice.
		/// </summary>
		private class TransactionHandle : System.IDisposable
		{
			private DataSource _ds;
		
			internal TransactionHandle(DataSource dataSource)
			{
				this._ds = dataSource;
			}
		
			public void Dispose()
			{
				if (_ds != null)
				{
					// Looks up the state at dispose time, so the DataSource must still be
					// initialized when the handle is disposed.
					_ds.CurrentState.ConnectionManager.EndTransaction(_ds);
					_ds = null;
				}
			}
		}

		#endregion
		
		/// <summary>
		/// Disposes every State in the current table, keeps going when one throws, then clears the
		/// table. Only the first exception collected becomes the inner exception of the one thrown
		/// at the end.
		/// </summary>
		public static void DisposeAll()
		{
			IList exceptions = null;
			// Closed data sources remain as keys with null values, hence the null check.
			foreach (State dataAccessorState in _StateTable.Values)
			{
				if (dataAccessorState != null)
				{
					try
					{
						dataAccessorState.Dispose();
					} 
					catch (Exception ex)
					{
						if (exceptions == null) exceptions = new ArrayList();
						exceptions.Add(ex);
					}
				}
			}
			_StateTable.Clear();

			if (exceptions != null) throw new Exception("Exception thrown disposing data source state.", (Exception)exceptions[0]);
		}

		#region State

		/// <summary>
		/// Creates the table lazily and stores it back in the slot, so every later read through the
		/// slot sees the same table.
		/// </summary>
		private static Hashtable _StateTable
		{
			get
			{
				Hashtable retval = _StateTableStorage.Value as Hashtable;
				if (retval == null)
				{
					_StateTableStorage.Value = retval = new Hashtable();
				}
				return retval;
			}
		}

		private object _CurrentState
		{
			get
			{
				return _StateTable[this];
			}
			// Setting a state releases the reference held by any prior state. Setting null is
			// Close. Setting a new state over an existing one is a double initialization: the old
			// reference is still released, the entry is set to null, and the exception leaves the
			// data source uninitialized.
			set
			{
				Hashtable stateTable = _StateTable;
				State priorState = stateTable[this] as State;
				if (priorState != null)
				{
					priorState.ConnectionManager.Dispose();
					if (value != null)
					{
						_StateTable[this] = null; // restore proper api behavior
						throw new DataSourceInitializationException(
							string.Format(CultureInfo.InvariantCulture, "Invalid attempt to double-initialize the {0} DataSource. Invoke DisposeState before invoking InitState again.", SchemaName),
							this);
					}
				}
				_StateTable[this] = value;
			}
		}

		protected void Initialize(State state)
		{
			_CurrentState = state;
		}

		/// <summary>
		/// Stores null rather than removing the key and releases this data source's reference,
		/// after which a new InitState is accepted.
		/// </summary>
		public void Close()
		{
			_CurrentState = null;
		}

		private State CurrentState
		{
			get
			{
				return (State)CurrentStateObject;
			}
		}

		protected object CurrentStateObject
		{
			get
			{
				// When uninitialized, the error message lists the schemas that are initialized:
				// {0} is this schema and {1} the comma-joined names. For example, with A and B
				// initialized it ends: Only these schemas have been initialized: A, B.
				object retval = _CurrentState;
				if (retval == null)
				{
					Hashtable initializedSchemas = _StateTable;
					string[] schemaNames = new string[initializedSchemas.Count];
					int schemaCount = 0;
					foreach (DictionaryEntry initializedStateEntry in initializedSchemas)
					{
						// Only entries with a state count. The array is sized for all keys, and
						// Join uses just the first schemaCount names.
						if (initializedStateEntry.Value != null) schemaNames[schemaCount++] = ((DataSource)initializedStateEntry.Key).SchemaName;
					}
					string staticSTR;
					switch (schemaCount)
					{
					case 0:
						staticSTR = "No schemas have been initialized. If this is a new application, see DataSource.cs.";
						break;
					case 1:
						staticSTR = "Only the {1} schema has been initialized.";
						break;
					default:
						staticSTR = "Only these schemas have been initialized: {1}";
						break;
					}
					throw new DataSourceInitializationException(string.Format(CultureInfo.InvariantCulture, "The connection to the {0} schema must be initialized before use. " + staticSTR,
						SchemaName, string.Join(", ", schemaNames, 0, schemaCount)),
						this);
				}
				return retval;
			}
		}

		protected DataSource(string schemaName)
		{
			_schemaName = schemaName;
		}

		private readonly string _schemaName;
		
		public string SchemaName { get { return _schemaName; } }

		#endregion

		#region Data Access Accessors

		public IDbConnection Conn { get { return CurrentState.ConnectionManager.Conn; } }

		public IDbTransaction Tran { get { return CurrentState.ConnectionManager.Tran; } }

		/// <summary>
		/// Reads the prefix once per state. An empty string given at InitState is used as is, while
		/// null triggers a database lookup on first access.
		/// </summary>
		public virtual string Prefix
		{
			get
			{
				State state = CurrentState;
				if (state.Prefix == null) state.Prefix = LookupPrefix(SchemaName);
				return state.Prefix;
			}
		}

		#endregion

		#region Parameters

		/// <summary>
		/// The value-type overload stores the boxed value unchanged; the object overloads below map
		/// null to DBNull.Value so the driver sends SQL NULL.
		/// </summary>
		protected virtual IDataParameter AddParam(IDbCommand command, string name, DbType type,
			ValueType value, ParameterDirection direction)
		{
			IDataParameter fld = command.CreateParameter();
			fld.ParameterName = name;
			fld.DbType = type;
			fld.Value = value;
			fld.Direction = direction;
			command.Parameters.Add(fld);
			return fld;
		}

		protected virtual IDataParameter AddParam(IDbCommand command, string name,
			DbType type, Object value, ParameterDirection direction)
		{
			IDataParameter fld = command.CreateParameter();
			fld.ParameterName = name;
			fld.DbType = type;
			fld.Value = (value == null) ? DBNull.Value : value;
			fld.Direction = direction;
			command.Parameters.Add(fld);
			return fld;
		}

		/// <summary>
		/// Length is not applied here; SqlDataSource overrides this to set the parameter Size.
		/// </summary>
		protected virtual IDataParameter AddStringParam(IDbCommand command, string name, DbType type, int length, Object value, ParameterDirection direction)
		{
			IDataParameter fld = command.CreateParameter();
			fld.ParameterName = name;
			fld.DbType = type;
			fld.Value = (value == null) ? DBNull.Value : value;
			fld.Direction = direction;
			command.Parameters.Add(fld);
			return fld;
		}

		/// <summary>
		/// Precision and scale are not applied here; SqlDataSource overrides this to set them on
		/// the parameter.
		/// </summary>
		protected virtual IDataParameter AddDecimalParam(IDbCommand command, string name, DbType type, byte precision, byte scale, Object value, ParameterDirection direction)
		{
			IDataParameter fld = command.CreateParameter();
			fld.ParameterName = name;
			fld.DbType = type;
			fld.Value = (value == null) ? DBNull.Value : value;
			fld.Direction = direction;
			command.Parameters.Add(fld);
			return fld;
		}

		// primitives
		public virtual IDataParameter Param(IDbCommand command, string name, long value) { return AddParam(command, name, DbType.Int64, value, ParameterDirection.Input); }
		/// <summary>
		/// Each typed overload picks the DbType from the C# type and always adds an input
		/// parameter; output parameters go through the DbType and direction overload further down.
		/// </summary>
		public virtual IDataParameter Param(IDbCommand command, string name, int value) { return AddParam(command, name, DbType.Int32, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, short value) { return AddParam(command, name, DbType.Int16, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, byte value) { return AddParam(command, name, DbType.Byte, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, bool value) { return AddParam(command, name, DbType.Boolean, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, DateTime value) { return AddParam(command, name, DbType.Date, value, ParameterDirection.Input); }

		// Sql Server compliance
		public virtual IDataParameter Param(IDbCommand command, string name, System.Data.SqlTypes.SqlInt64 value) { return AddParam(command, name, DbType.Int64, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, System.Data.SqlTypes.SqlInt32 value) { return AddParam(command, name, DbType.Int32, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, System.Data.SqlTypes.SqlInt16 value) { return AddParam(command, name, DbType.Int16, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, System.Data.SqlTypes.SqlByte value) { return AddParam(command, name, DbType.Byte, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, System.Data.SqlTypes.SqlDateTime value) { return AddParam(command, name, DbType.Date, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, System.Data.SqlTypes.SqlBoolean value) { return AddParam(command, name, DbType.Boolean, value, ParameterDirection.Input); }

		// UNSIGNED INTEGERS
		[CLSCompliant(false)]
		public virtual IDataParameter Param(IDbCommand command, string name, ulong value) { return AddParam(command, name, DbType.UInt64, value, ParameterDirection.Input); }
		[CLSCompliant(false)]
		public virtual IDataParameter Param(IDbCommand command, string name, uint value) { return AddParam(command, name, DbType.UInt32, value, ParameterDirection.Input); }
		[CLSCompliant(false)]
		public virtual IDataParameter Param(IDbCommand command, string name, ushort value) { return AddParam(command, name, DbType.UInt16, value, ParameterDirection.Input); }
		[CLSCompliant(false)]
		public virtual IDataParameter Param(IDbCommand command, string name, sbyte value) { return AddParam(command, name, DbType.SByte, value, ParameterDirection.Input); }

		// StringFormat
		public virtual IDataParameter Param(IDbCommand command, string name, StringFormat format, string value) { return AddStringParam(command, name, DbType.String, format.MaxLength, value, ParameterDirection.Input); }

		// Decimal
		public virtual IDataParameter Param(IDbCommand command, string name, DecimalFormat format, System.Data.SqlTypes.SqlDecimal value) { return AddDecimalParam(command, name, DbType.Decimal, format.Precision, format.Scale, value, ParameterDirection.Input); }
		public virtual IDataParameter Param(IDbCommand command, string name, DecimalFormat format, decimal value) { return AddDecimalParam(command, name, DbType.Decimal, format.Precision, format.Scale, value, ParameterDirection.Input); }

		[Obsolete("String parameters must specify a StringFormat.")]
		public IDataParameter Param(IDbCommand command, string name, int length, string value) { return AddStringParam(command, name, DbType.String, length, value, ParameterDirection.Input); }
		/// <summary>
		/// These take scale before precision and pass them to AddDecimalParam in its precision,
		/// scale order.
		/// </summary>
		[Obsolete("Specify a DecimalFormat instead of hardcoding precision and scale.")]
		public IDataParameter Param(IDbCommand command, string name, byte scale, byte precision, System.Data.SqlTypes.SqlDecimal value) { return AddDecimalParam(command, name, DbType.Decimal, precision, scale, value, ParameterDirection.Input); }
		[Obsolete("Specify a DecimalFormat instead of hardcoding precision and scale.")]
		public IDataParameter Param(IDbCommand command, string name, byte scale, byte precision, decimal value) { return AddDecimalParam(command, name, DbType.Decimal, precision, scale, value, ParameterDirection.Input); }

		/// <summary>
		/// For output or return parameters. No value is given, so it starts as DBNull.Value, which
		/// resolves to the object overload of AddParam.
		/// </summary>
		public IDataParameter Param(IDbCommand command, string name, DbType type, ParameterDirection direction)
		{
			return AddParam(command, name, type, DBNull.Value, direction);
		}

		/// <summary>
		/// With error set to true in Obsolete, calls to these overloads fail to compile; the bodies
		/// throw only if one is reached some other way, such as by reflection.
		/// </summary>
		[Obsolete("String parameters must specify a StringFormat.", true)]
		public void Param(IDbCommand cmd, string name, string value) { throw new InvalidOperationException("String parameters must specify a length."); }

		[Obsolete("Decimal parameters must specify a DecimalFormat.", true)]
		public void Param(IDbCommand cmd, string name, decimal value) { throw new InvalidOperationException("Decimal parameters must specify a scale and precision."); }
		[Obsolete("Decimal parameters must specify a DecimalFormat.", true)]
		public void Param(IDbCommand cmd, string name, System.Data.SqlTypes.SqlDecimal value) { throw new InvalidOperationException("Decimal parameters must specify a scale and precision."); }
		[Obsolete("Use decimals with the database instead of floats or doubles.", true)]
		public void Param(IDbCommand cmd, string name, double value) { throw new InvalidOperationException("Use decimals with the database instead of floats or doubles."); }
		[Obsolete("Use decimals with the database instead of floats or doubles.", true)]
		public void Param(IDbCommand cmd, string name, System.Data.SqlTypes.SqlDouble value) { throw new InvalidOperationException("Use decimals with the database instead of floats or doubles."); }

		private static StringFormat _SchemaNameFormat;
		/// <summary>
		/// Built once with a maximum length of 30 for the schema-name parameter; the second null
		/// check inside the lock stops two threads from both creating it.
		/// </summary>
		private static StringFormat SchemaNameFormat
		{
			get
			{
				if (_SchemaNameFormat == null) {
					lock (typeof(DataSource)) {
						if (_SchemaNameFormat == null) _SchemaNameFormat = new StringFormat(30);
					}
				}
				return _SchemaNameFormat;
			}
		}

		/// <summary>
		/// Maps a logical schema name to its physical name through the DBA_SCHEMA table and appends
		/// two dots so a table name can follow, e.g. physical name X yields X.. here. Runs on this
		/// data source's own connection and transaction; a missing row or NULL name throws.
		/// </summary>
		public string LookupPrefix(string schemaName)
		{
			IDbCommand cmd = Cmd("select dbs_phys_name from DBA_SCHEMA where dbs_name = @schema");
			Param(cmd, "@schema", SchemaNameFormat, schemaName);
			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (!reader.Read() || reader.IsDBNull(0))
				{
					throw new InvalidOperationException("No link exists to schema " + schemaName + ".");
				}
				return reader.GetString(0) + "..";
			}
		}
		#endregion

		#region Command Support
		public IDbCommand Cmd(string commandText)
		{
			return InternalCmd(commandText);
		}

		#endregion
		#region Transaction Support

		/// <summary>
		/// Pushes a level and returns a handle whose Dispose ends it. Use it with using, and call
		/// CommitTran before the block ends, or the level rolls back.
		/// </summary>
		public IDisposable BeginTran()
		{
			CurrentState.ConnectionManager.BeginTransaction(this, IsolationLevel.Unspecified);
			return new TransactionHandle(this);
		}

		public IDisposable BeginTran(IsolationLevel isolationLevel)
		{
			CurrentState.ConnectionManager.BeginTransaction(this, isolationLevel);
			return new TransactionHandle(this);
		}

		/// <summary>
		/// Only sets the flag; the commit, or keeping of the savepoint's work, happens when the
		/// handle is disposed.
		/// </summary>
		public void CommitTran()
		{
			CurrentState.ConnectionManager.ShouldCommit = true;
		}

		public int TransactionNestingLevel
		{
			get { return CurrentState.ConnectionManager.TranCount; }
		}

		/// <summary>
		/// Guard for callers that need a specific depth, e.g. 0 to insist that no transaction is
		/// open.
		/// </summary>
		public void AssertTransactionNestingLevel(int level)
		{
			if (TransactionNestingLevel != level)
			{
				throw new InvalidOperationException("Transaction nesting level must be " + level + ", but is currently " + TransactionNestingLevel + ".");
			}
		}

		#endregion
		#region Abstract

		protected abstract IDbCommand InternalCmd(string commandText);

		#endregion
	}

	#endregion

	public class SqlDataSource : DataSource
	{
		#region SqlState

		/// <summary>
		/// Hides State.ConnectionManager with the SQL Server typed manager;
		/// InternalConnectionManager returns the same object for base-class use.
		/// </summary>
		protected class SqlState : State
		{
			private readonly SqlConnectionManager _connectionManager;

			public SqlState(SqlConnectionManager connectionManager,
			                string prefix)
				: base(connectionManager, prefix)
			{
				_connectionManager = connectionManager;
			}

			public SqlConnectionManager ConnectionManager { get { return _connectionManager; } }

			protected override ConnectionManager InternalConnectionManager { get { return _connectionManager; } }
		}

		#endregion

		/// <summary>
		/// Creates the connection lazily from the stored string and keeps the transaction in _tran
		/// between InternalBeginTran and InternalEndTran.
		/// </summary>
		protected class SqlConnectionManager : ConnectionManager
		{
			private readonly string _connStr;

			private System.Data.SqlClient.SqlTransaction _tran;
			private System.Data.SqlClient.SqlConnection _conn;

			public SqlConnectionManager(string connStr)
			{
				_connStr = connStr;
			}

			protected override void InternalCreateConnection()
			{
				_conn = new System.Data.SqlClient.SqlConnection(_connStr);
			}

			protected override IDbConnection InternalConn { get { return _conn; } }

			public System.Data.SqlClient.SqlConnection Conn
			{
				get
				{
					// ensure creation
					IDbConnection ignore = base.Conn;

					// base.Conn has already created and opened the connection or thrown, so _conn
					// is set here.
					return _conn;
				}
			}

			protected internal override IDbTransaction InternalTran { get { return _tran; } }

			public System.Data.SqlClient.SqlTransaction Tran { get { return _tran; } }

			protected override void RollbackTo(string savepoint)
			{
				// WARNING: savepoint keyword does not work with parameter values.
				Tran.Rollback(savepoint);
			}

			protected override void Save(string savepoint)
			{
				// WARNING: savepoint keyword does not work with parameter values.
				Tran.Save(savepoint);
			}

			protected override void InternalBeginTran(IsolationLevel isolationLevel)
			{
				// Unspecified takes the parameterless overload, leaving the server's default
				// level.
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
	
		public SqlDataSource(string schemaName)
			: base(schemaName)
		{ }

		/// <summary>
		/// These hide the base Conn and Tran with typed versions that reach the manager through the
		/// typed CurrentState.
		/// </summary>
		public new System.Data.SqlClient.SqlConnection Conn
		{
			get { return CurrentState.ConnectionManager.Conn; }
		}

		public new System.Data.SqlClient.SqlTransaction Tran
		{
			get { return CurrentState.ConnectionManager.Tran; }
		}

		public System.Data.SqlClient.SqlCommand Cmd(string commandText)
		{
			// Reading Conn opens the connection if needed. Tran is null outside a transaction, so
			// the command is enlisted only when one is open.
			return new System.Data.SqlClient.SqlCommand(commandText, Conn, Tran);
		}

		protected override IDbCommand InternalCmd(string commandText)
		{
			return Cmd(commandText);
		}

		protected new SqlState CurrentState
		{
			get { return (SqlState) CurrentStateObject; }
		}

		/// <summary>
		/// The using drops the creator's reference after SqlState has retained one, e.g. refs go 1
		/// to 2 to 1, leaving the state as sole owner. No connection is opened here, so a bad
		/// connection string fails only on first use of Conn.
		/// </summary>
		public void InitState(string connStr)
		{
			using (SqlConnectionManager conn = new SqlConnectionManager(connStr))
			{
				Initialize(new SqlState(conn, ""));
			}
		}

		/// <summary>
		/// Shares the master's connection manager and adds a reference, so this data source uses
		/// the same connection and transaction stack. The connection stays open until every sharer
		/// is closed. The prefix is used as given; the overload below passes null so it is looked
		/// up.
		/// </summary>
		public void InitState(SqlDataSource master, string prefix)
		{
			Initialize(new SqlState(master.CurrentState.ConnectionManager, prefix));
		}

		public void InitState(SqlDataSource master)
		{
			Initialize(new SqlState(master.CurrentState.ConnectionManager, null));
		}

		/// <summary>
		/// Checks that InitState and DisposeAll survive bad connection strings. DisposeAll between
		/// runs prevents the double-initialization error on the next InitState.
		/// </summary>
		[TestCase(3)]
		private static void _TestInitState()
		{
			SqlDataSource ds = new SqlDataSource("TEST");
			try
			{
				ds.InitState("Gobbledygook");
			}
			finally
			{
				DisposeAll();
			}
			Test.OK(true, "great! we survived that");
			Test.Name("yeah, but will we survive this???");
			try
			{
				ds.InitState("Gobbledygook");
				try
				{
					// Opening fails on the bad string; the error is swallowed so only disposal is
					// under test.
					IDbConnection conn = ds.Conn;
				}
				catch
				{
				}
			}
			finally
			{
				DisposeAll();
			}
			Test.OK(true);
			Test.Name("did we have to let them detonate 3/4 of the ship?");
			try
			{
				ds.InitState("server=localhost; integrated security=sspi");
			}
			finally
			{
				DisposeAll();
			}
			Test.OK(true);
		}

		/// <summary>
		/// The first block ends without CommitTran and rolls back; the second commits. Both need a
		/// reachable test database.
		/// </summary>
		[TestCase]
		private static void TestEndTran()
		{
			SqlDataSource ds = new SqlDataSource("TEST");
			ds.InitState("server=db.example;user id=testuser;password=<password>;database=TEST_DB");

			try
			{
				using (ds.BeginTran())
				{}

				using (ds.BeginTran())
				{
					ds.CommitTran();
				}
			}
			finally
			{
				DisposeAll();
			}
			Test.OK(true, "survived");
		}

#region Parameter handling

		/// <summary>
		/// The cast needs the command to come from SqlCommand, as Cmd here does; the length becomes
		/// the parameter Size.
		/// </summary>
		protected override IDataParameter AddStringParam(IDbCommand command, string name, DbType type, int size,
			Object value, ParameterDirection direction)
		{
			System.Data.SqlClient.SqlParameter fld = (System.Data.SqlClient.SqlParameter) (object)base.AddStringParam(command, name, type, size, value, direction);
			fld.Size = size;
			return fld;
		}

		/// <summary>
		/// Sets the precision and scale on the SqlParameter after the base method has built and
		/// added it.
		/// </summary>
		protected override IDataParameter AddDecimalParam(IDbCommand command, string name, DbType type, byte precision, byte scale, 
			Object value, ParameterDirection direction)
		{
			System.Data.SqlClient.SqlParameter fld = (System.Data.SqlClient.SqlParameter) (object)base.AddDecimalParam(command, name, type, precision, scale, value, direction);
			fld.Scale = scale;
			fld.Precision = precision;
			return fld;
		}

#endregion
	}
}
