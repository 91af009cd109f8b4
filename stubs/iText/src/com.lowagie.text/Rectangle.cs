// Stands in for com.lowagie.text.Rectangle of the J# build of iText: a page size read from a template,
// wrapping iTextSharp.text.Rectangle.
namespace com.lowagie.text
{
	public class Rectangle
	{
		internal readonly iTextSharp.text.Rectangle rectangle;

		internal Rectangle(iTextSharp.text.Rectangle rectangle) {
			this.rectangle = rectangle;
		}

		public float width() {
			return rectangle.Width;
		}
	}
}
