using System.Collections;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2011PDF
{
	/// <summary>
	/// Generates the PDF of the 2011 federal return. When the return answers Schedule B question
	/// 2 with Yes, a blank Schedule B-1 follows for the user to fill in by hand.
	/// </summary>
	public class PDFGenerator : FederalPDFGenerator
	{
		private Club club;

		public PDFGenerator(Club club)
		{
			this.club = club;
		}

		public void Generate(ReportTaxPrinter2011.C1065 i1065, ReportTaxPrinter2011.CSchedD iSchedD, ArrayList K1s, ref ByteArrayOutputStream os)
		{
			Generate(i1065, iSchedD, K1s, (i1065 != null && i1065.c2_16)? "f1065sb1.pdf": null, ref os);
		}
	}
}
