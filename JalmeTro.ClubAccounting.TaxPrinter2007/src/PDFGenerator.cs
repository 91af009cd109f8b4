/*
 * Produces a club's federal return PDF: the three-form Generate passes its forms and K-1 list to
 * the inherited Generate, adding null as the fourth argument.
 */
using System.Collections;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2007PDF
{
	/// <summary>
	/// Generates the PDF of the 2007 federal return.
	/// </summary>
	public class PDFGenerator : FederalPDFGenerator
	{
		private Club club;

		public PDFGenerator(Club club)
		{
			this.club = club;
		}

		public void Generate(ReportTaxPrinter2007.C1065 i1065, ReportTaxPrinter2007.CSchedD iSchedD, ArrayList K1s, ref ByteArrayOutputStream os)
		{
			Generate(i1065, iSchedD, K1s, null, ref os);
		}
	}
}
