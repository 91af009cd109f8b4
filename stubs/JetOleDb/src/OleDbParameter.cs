// Stand-in for System.Data.OleDb.OleDbParameter and OleDbParameterCollection (Jet OLE DB provider;
// Mono does not implement them). The command binds them by position; a DbType of Date drops the time
// of day, as OLE DB's DBDate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

public sealed class OleDbParameter : DbParameter
{
	private string _parameterName = "";
	private object _value;
	private DbType _dbType = DbType.String;
	private ParameterDirection _direction = ParameterDirection.Input;
	private int _size;
	private string _sourceColumn = "";

	public OleDbParameter()
	{}

	public OleDbParameter(string name, object value)
	{
		_parameterName = name;
		_value = value;
	}

	public override DbType DbType
	{
		get { return _dbType; }
		set { _dbType = value; }
	}

	public override void ResetDbType()
	{
		_dbType = DbType.String;
	}

	public override ParameterDirection Direction
	{
		get { return _direction; }
		set { _direction = value; }
	}

	/// <summary>
	/// In this stub the setter is ignored and the getter always gives true, whereas OleDbParameter
	/// keeps the value that is set, false by default.
	/// </summary>
	public override bool IsNullable { get { return true; } set {} }

	public override string ParameterName
	{
		get { return _parameterName; }
		set { _parameterName = value == null ? "" : value; }
	}

	public override int Size
	{
		get { return _size; }
		set { _size = value; }
	}

	public override string SourceColumn
	{
		get { return _sourceColumn; }
		set { _sourceColumn = value == null ? "" : value; }
	}

	/// <summary>
	/// Ignores the value set and always gives false, whereas OleDbParameter stores it.
	/// </summary>
	public override bool SourceColumnNullMapping { get { return false; } set {} }

	/// <summary>
	/// Ignores the value set and always gives Current, whereas OleDbParameter stores it.
	/// </summary>
	public override DataRowVersion SourceVersion { get { return DataRowVersion.Current; } set {} }

	public override object Value
	{
		get { return _value; }
		set { _value = value; }
	}
}

public sealed class OleDbParameterCollection : DbParameterCollection
{
	private readonly List<OleDbParameter> _items = new List<OleDbParameter>();

	public OleDbParameter Add(OleDbParameter value)
	{
		_items.Add(value);
		return value;
	}

	public OleDbParameter Add(string parameterName, object value)
	{
		return Add(new OleDbParameter(parameterName, value));
	}

	public new OleDbParameter this[int index]
	{
		get { return _items[index]; }
		set { _items[index] = value; }
	}

	public new OleDbParameter this[string parameterName]
	{
		get { return _items[IndexOf(parameterName)]; }
		set { _items[IndexOf(parameterName)] = value; }
	}

	public override int Add(object value)
	{
		Add((OleDbParameter)value);
		return _items.Count - 1;
	}

	public override void AddRange(Array values)
	{
		foreach (object value in values) Add(value);
	}

	public override void Clear()
	{
		_items.Clear();
	}

	public override bool Contains(object value)
	{
		return _items.Contains((OleDbParameter)value);
	}

	public override bool Contains(string value)
	{
		return IndexOf(value) >= 0;
	}

	public override void CopyTo(Array array, int index)
	{
		((ICollection)_items).CopyTo(array, index);
	}

	public override int Count { get { return _items.Count; } }

	public override IEnumerator GetEnumerator()
	{
		return _items.GetEnumerator();
	}

	protected override DbParameter GetParameter(int index)
	{
		return _items[index];
	}

	protected override DbParameter GetParameter(string parameterName)
	{
		return this[parameterName];
	}

	public override int IndexOf(object value)
	{
		return _items.IndexOf((OleDbParameter)value);
	}

	public override int IndexOf(string parameterName)
	{
		return _items.FindIndex(delegate(OleDbParameter p) { return string.Compare(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase) == 0; });
	}

	public override void Insert(int index, object value)
	{
		_items.Insert(index, (OleDbParameter)value);
	}

	public override bool IsFixedSize { get { return false; } }

	public override bool IsReadOnly { get { return false; } }

	public override bool IsSynchronized { get { return false; } }

	public override void Remove(object value)
	{
		_items.Remove((OleDbParameter)value);
	}

	public override void RemoveAt(int index)
	{
		_items.RemoveAt(index);
	}

	public override void RemoveAt(string parameterName)
	{
		_items.RemoveAt(IndexOf(parameterName));
	}

	protected override void SetParameter(int index, DbParameter value)
	{
		_items[index] = (OleDbParameter)value;
	}

	protected override void SetParameter(string parameterName, DbParameter value)
	{
		_items[IndexOf(parameterName)] = (OleDbParameter)value;
	}

	public override object SyncRoot { get { return ((ICollection)_items).SyncRoot; } }
}
