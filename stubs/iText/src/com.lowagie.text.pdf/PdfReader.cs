// Stands in for com.lowagie.text.pdf.PdfReader of the J# build of iText: reads a form template from
// Java's signed bytes, wrapping iTextSharp.text.pdf.PdfReader.
using System;
using com.lowagie.text;

namespace com.lowagie.text.pdf
{
	public class PdfReader
	{
		internal readonly iTextSharp.text.pdf.PdfReader reader;

		public PdfReader(sbyte[] pdfIn) {
			byte[] bytes = new byte[pdfIn.Length];
			Buffer.BlockCopy(pdfIn, 0, bytes, 0, pdfIn.Length);
			reader = new iTextSharp.text.pdf.PdfReader(bytes);
		}

		/// <summary>
		/// The size of a page (numbered from 1), turned by its rotation.
		/// </summary>
		public Rectangle getPageSizeWithRotation(int index) {
			return new Rectangle(reader.GetPageSizeWithRotation(index));
		}
	}
}
