/*
 * Exposes the application settings through one shared, synchronized instance. Its only setting is
 * the address of the quote web service.
 */
namespace JalmeTro.ClubAccounting.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

		/// <summary>
		/// Synchronized wraps the instance so that access from several threads is serialized.
		/// </summary>
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default {
			get {
				return defaultInstance;
			}
		}

		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
		[global::System.Configuration.DefaultSettingValueAttribute("http://quotes.example/webservices/2005/quotes/quotes.asmx")]
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string JalmeTro_ClubAccounting_QuoteService_Quotes {
			get {
				// The setting is application-scoped, so it has no setter. When configuration holds
				// no value, the attribute's default is returned.
				return ((string)(this["JalmeTro_ClubAccounting_QuoteService_Quotes"]));
			}
		}
	}
}
