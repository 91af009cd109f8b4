// Stands in for com.lowagie.text.pdf.PdfWriter of the J# build of iText: writes a Document to a
// java.io.OutputStream, wrapping iTextSharp.text.pdf.PdfWriter.
using com.lowagie.text;
using java.io;

namespace com.lowagie.text.pdf
{
	public class PdfWriter
	{
		internal readonly iTextSharp.text.pdf.PdfWriter writer;

		PdfWriter(iTextSharp.text.pdf.PdfWriter writer) {
			this.writer = writer;
		}

		/// <summary>
		/// Closing the document closes os as well.
		/// </summary>
		public static PdfWriter getInstance(Document document, OutputStream os) {
			return new PdfWriter(iTextSharp.text.pdf.PdfWriter.GetInstance(document.document, os.stream));
		}

		public PdfContentByte getDirectContent() {
			return new PdfContentByte(writer.DirectContent);
		}

		/// <summary>
		/// Takes page pageNumber (from 1) of reader, to be drawn with PdfContentByte.addTemplate.
		/// </summary>
		public PdfImportedPage getImportedPage(PdfReader reader, int pageNumber) {
			return new PdfImportedPage(writer.GetImportedPage(reader.reader, pageNumber));
		}
	}
}
