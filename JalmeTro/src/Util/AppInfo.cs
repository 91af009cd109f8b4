namespace JalmeTro.Util
{
	using System;
	using System.Reflection;
	using System.Web;
	using System.Globalization;

	////////////////////////////////////////////////////////////////////////
	//
	// AppInfo
	//
	// Static class that retrieves information about the running program from
	// various places in an implementation independent manner.
	//
	////////////////////////////////////////////////////////////////////////

	public sealed class AppInfo
	{
		private static BuildAttribute _DefaultBuildAttribute;

		private AppInfo()
		{
			// References to this class use only static references.
		}

		////////////////////////////////////////////////////////////////

		public static Assembly MainAssembly
		{
			get
			{
				Assembly a = null;

				HttpContext ctx = HttpContext.Current;
				if (ctx != null)
				{
					HttpApplication app = ctx.ApplicationInstance;
					// ASP.NET builds the application instance from a generated subclass, so the
					// base type is the one declared in the application's own assembly.
					if (app != null)
						a = app.GetType().BaseType.Assembly;
				}

				// Reached when there is no HTTP context or no application instance.
				if (a == null)
					a = Assembly.GetEntryAssembly();

				return a;
			}
		}

		public static string Title
		{
			get
			{
				return ((AssemblyTitleAttribute)
					GetAssemblyAttribute (typeof (AssemblyTitleAttribute))).Title;
			}
		}

		public static string Company
		{
			get
			{
				return ((AssemblyCompanyAttribute)
					GetAssemblyAttribute (typeof (AssemblyCompanyAttribute))).Company;
			}
		}

		public static string Copyright
		{
			get
			{
				return ((AssemblyCopyrightAttribute)
					GetAssemblyAttribute (typeof (AssemblyCopyrightAttribute))).Copyright;
			}
		}

		public static VersionNumber Version
		{
			get { return BuildAttr.Version; }
		}

		public static DateTime BuildDate
		{
			get
			{
				BuildAttribute a = BuildAttr;
				// An undated build attribute yields the fixed value constructed here instead of
				// Date.
				return a.IsDated ? a.Date : new DateTime (1900, 1, 1);
			}
		}

		public static int BuildNumber
		{
			get { return BuildAttr.BuildNumber; }
		}

		////////////////////////////////////////////////////////////////

		private static BuildAttribute BuildAttr
		{
			get
			{
				BuildAttribute r =
					(BuildAttribute) GetAssemblyAttribute (
						typeof (BuildAttribute), false);
				if (r == null) {
					// The default is created on first need and cached in the static field for
					// later calls.
					if (_DefaultBuildAttribute == null)
						_DefaultBuildAttribute = new BuildAttribute ("0.0.0x");

					r = _DefaultBuildAttribute;
				}

				return r;
			}
		}

		////////////////////////////////////////////////////////////////

		public static Attribute GetAssemblyAttribute (Type attributeType)
		{
			return GetAssemblyAttribute (attributeType, true);
		}

		public static Attribute GetAssemblyAttribute (
			Type attributeType,
			bool required)
		{
			Assembly asm = MainAssembly;
			Attribute attr = Attribute.GetCustomAttribute (asm,
				attributeType);

			// With required false a missing attribute comes back as null, which BuildAttr relies
			// on; the one-argument overload passes true.
			if (attr == null && required) {
				throw new Exception (
					string.Format (CultureInfo.InvariantCulture,
						"Assembly “{0}” does not define an {1}.",
						new object [] { asm.GetName ().Name, attributeType.FullName }));
			}

			return attr;
		}
	}
}
