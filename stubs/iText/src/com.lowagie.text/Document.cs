// Stands in for com.lowagie.text.Document of the J# build of iText: the PDF being generated,
// wrapping iTextSharp.text.Document.
namespace com.lowagie.text
{
	public class Document
	{
		internal readonly iTextSharp.text.Document document;

		public Document(Rectangle pageSize) {
			document = new iTextSharp.text.Document(pageSize.rectangle);
		}

		public void open() {
			document.Open();
		}

		/// <summary>
		/// Ends the last page and closes the writer and the stream it writes to.
		/// </summary>
		public void close() {
			document.Close();
		}

		public bool newPage() {
			return document.NewPage();
		}

		/// <summary>
		/// Takes effect from the next page on.
		/// </summary>
		public bool setPageSize(Rectangle pageSize) {
			return document.SetPageSize(pageSize.rectangle);
		}
	}
}
