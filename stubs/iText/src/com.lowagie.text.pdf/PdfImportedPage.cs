// Stands in for com.lowagie.text.pdf.PdfImportedPage of the J# build of iText: a template page taken
// into the document being written, wrapping iTextSharp.text.pdf.PdfImportedPage.
namespace com.lowagie.text.pdf
{
	public class PdfImportedPage
	{
		internal readonly iTextSharp.text.pdf.PdfImportedPage page;

		internal PdfImportedPage(iTextSharp.text.pdf.PdfImportedPage page) {
			this.page = page;
		}
	}
}
