using System;

namespace JalmeTro.ClubAccounting.TaxPrinter2009
{
	/// <summary>
	/// The version of this build, read from the assembly version the project sets
	/// (major.minor.build).
	/// </summary>
	internal class Constants
	{
		private static readonly Version version = typeof(Constants).Assembly.GetName().Version;

		public static int Major
		{
			get { return version.Major; }
		}

		public static int Minor
		{
			get { return version.Minor; }
		}

		public static int BuildNumber
		{
			get { return version.Build; }
		}
	}
}
