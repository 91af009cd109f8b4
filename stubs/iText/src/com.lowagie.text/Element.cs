// Stands in for com.lowagie.text.Element of the J# build of iText: the text alignment constants,
// handed on from iTextSharp.text.Element.
namespace com.lowagie.text
{
	public static class Element
	{
		public const int ALIGN_LEFT = iTextSharp.text.Element.ALIGN_LEFT;
		public const int ALIGN_CENTER = iTextSharp.text.Element.ALIGN_CENTER;
		public const int ALIGN_RIGHT = iTextSharp.text.Element.ALIGN_RIGHT;
	}
}
