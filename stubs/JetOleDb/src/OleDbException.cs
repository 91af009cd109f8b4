// Stand-in for System.Data.OleDb.OleDbException (Jet OLE DB provider; Mono does not implement it).
// Every error of the database engine reaches the caller as this exception.
using System;
using System.Runtime.InteropServices;

public sealed class OleDbException : ExternalException
{
	internal OleDbException(string message)
		: base(message)
	{}

	internal OleDbException(string message, Exception inner)
		: base(message, inner)
	{}
}
