// Stand-in for the Jet 4.0 expression functions that the program's queries call and SQLite lacks
// (or has with other rules): Year(date), DateDiff("d", date1, date2), Round(number, digits).
// Dates are Jet's day numbers (see JetSql).
using System;
using System.Globalization;
using Mono.Data.Sqlite;

[SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
internal sealed class JetYear : SqliteFunction
{
	public override object Invoke(object[] args)
	{
		if (args[0] == null || args[0] is DBNull) return null;
		return (long)DateTime.FromOADate(Convert.ToDouble(args[0], CultureInfo.InvariantCulture)).Year;
	}
}

[SqliteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
internal sealed class JetDateDiff : SqliteFunction
{
	public override object Invoke(object[] args)
	{
		// only the interval "d" is called for (JetSql refuses another one written in the query)
		if (!"d".Equals(Convert.ToString(args[0], CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase)
			|| args[1] == null || args[1] is DBNull || args[2] == null || args[2] is DBNull) return null;
		// whole days from the first date to the second, the time of day ignored
		return (long)(Math.Floor(Convert.ToDouble(args[2], CultureInfo.InvariantCulture)) - Math.Floor(Convert.ToDouble(args[1], CultureInfo.InvariantCulture)));
	}
}

/// <summary>Jet rounds halves to even (2.345 -> 2.34); SQLite's own round() rounds them up.</summary>
[SqliteFunction(Name = "ROUND", Arguments = 2, FuncType = FunctionType.Scalar)]
internal sealed class JetRound : SqliteFunction
{
	public override object Invoke(object[] args)
	{
		if (args[0] == null || args[0] is DBNull) return null;
		decimal value = (decimal)Convert.ToDouble(args[0], CultureInfo.InvariantCulture);
		return (double)Math.Round(value, Convert.ToInt32(args[1], CultureInfo.InvariantCulture), MidpointRounding.ToEven);
	}
}
