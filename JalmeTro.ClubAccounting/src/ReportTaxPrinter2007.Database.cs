using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2007 : Report {
		// ReportTaxPrinter2007.FederalInsert.cs writes to the club database as DB.
		DataSource DB {
			get { return club.DB; }
		}
	}
}
