namespace JalmeTro.Util
{
	using System;
	using System.Globalization;

	////////////////////////////////////////////////////////////////////////
	//
	// BuildAttribute
	//
	// The version of a program, as "major.minor.build" and an optional
	// release letter (e.g. "2.1.15b"), and optionally the date it was
	// built (as "yyyy-MM-dd").
	//
	////////////////////////////////////////////////////////////////////////

	[AttributeUsage (AttributeTargets.Assembly)]
	public sealed class BuildAttribute : Attribute
	{
		private static readonly VersionFormat _Format =
			new VersionFormat (@"[0-9]# \. [0-9]# \. [0-9]#<=build> [a-z]?");

		private readonly VersionNumber _version;
		private readonly bool _isDated;
		private readonly DateTime _date;

		public BuildAttribute (string version)
		{
			_version = _Format.Parse (version);
		}

		public BuildAttribute (string version, string date) : this (version)
		{
			_date = DateTime.ParseExact (date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
			_isDated = true;
		}

		public VersionNumber Version
		{
			get { return _version; }
		}

		public int BuildNumber
		{
			get { return int.Parse (_version.Tags ["build"], CultureInfo.InvariantCulture); }
		}

		public bool IsDated
		{
			get { return _isDated; }
		}

		public DateTime Date
		{
			get { return _date; }
		}
	}
}
