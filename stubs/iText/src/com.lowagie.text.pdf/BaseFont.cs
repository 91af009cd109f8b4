// Stands in for com.lowagie.text.pdf.BaseFont of the J# build of iText: a standard Type 1 font, or a
// TrueType font read from a file, wrapping iTextSharp.text.pdf.BaseFont.
namespace com.lowagie.text.pdf
{
	public class BaseFont
	{
		public const string COURIER = iTextSharp.text.pdf.BaseFont.COURIER;
		public const string COURIER_BOLD = iTextSharp.text.pdf.BaseFont.COURIER_BOLD;
		public const string HELVETICA_BOLD = iTextSharp.text.pdf.BaseFont.HELVETICA_BOLD;
		public const string CP1252 = iTextSharp.text.pdf.BaseFont.CP1252;
		public const string WINANSI = iTextSharp.text.pdf.BaseFont.WINANSI;
		public const string IDENTITY_H = iTextSharp.text.pdf.BaseFont.IDENTITY_H;
		public const bool EMBEDDED = iTextSharp.text.pdf.BaseFont.EMBEDDED;
		public const bool NOT_EMBEDDED = iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED;

		internal readonly iTextSharp.text.pdf.BaseFont font;

		BaseFont(iTextSharp.text.pdf.BaseFont font) {
			this.font = font;
		}

		/// <summary>
		/// name is a standard font name such as COURIER, or the path of a .ttf file.
		/// </summary>
		public static BaseFont createFont(string name, string encoding, bool embedded) {
			return new BaseFont(iTextSharp.text.pdf.BaseFont.CreateFont(name, encoding, embedded));
		}
	}
}
