// Stands in for com.lowagie.text.pdf.PdfContentByte of the J# build of iText: draws template pages,
// text and lines on the page being written, wrapping iTextSharp.text.pdf.PdfContentByte.
namespace com.lowagie.text.pdf
{
	public class PdfContentByte
	{
		public const int ALIGN_LEFT = iTextSharp.text.pdf.PdfContentByte.ALIGN_LEFT;
		public const int ALIGN_CENTER = iTextSharp.text.pdf.PdfContentByte.ALIGN_CENTER;
		public const int ALIGN_RIGHT = iTextSharp.text.pdf.PdfContentByte.ALIGN_RIGHT;

		readonly iTextSharp.text.pdf.PdfContentByte cb;

		internal PdfContentByte(iTextSharp.text.pdf.PdfContentByte cb) {
			this.cb = cb;
		}

		public void addTemplate(PdfImportedPage template, float x, float y) {
			cb.AddTemplate(template.page, x, y);
		}

		/// <summary>
		/// Draws the template through the matrix a b c d e f, e.g. 1,0,0,1,0,0 as it is or
		/// 0,1,-1,0,width,0 turned by 90 degrees.
		/// </summary>
		public void addTemplate(PdfImportedPage template, float a, float b, float c, float d, float e, float f) {
			cb.AddTemplate(template.page, a, b, c, d, e, f);
		}

		public void beginText() {
			cb.BeginText();
		}

		public void endText() {
			cb.EndText();
		}

		public void setFontAndSize(BaseFont bf, float size) {
			cb.SetFontAndSize(bf.font, size);
		}

		/// <summary>
		/// Writes text aligned on x (ALIGN_LEFT, ALIGN_CENTER or ALIGN_RIGHT), turned by rotation degrees.
		/// </summary>
		public void showTextAligned(int alignment, string text, float x, float y, float rotation) {
			cb.ShowTextAligned(alignment, text, x, y, rotation);
		}

		public void setLineWidth(float w) {
			cb.SetLineWidth(w);
		}

		public void moveTo(float x, float y) {
			cb.MoveTo(x, y);
		}

		public void lineTo(float x, float y) {
			cb.LineTo(x, y);
		}

		public void stroke() {
			cb.Stroke();
		}

		public void closePathFillStroke() {
			cb.ClosePathFillStroke();
		}
	}
}
