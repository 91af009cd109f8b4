using System;
using System.Collections;
using System.Reflection;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// The federal return over blank forms. Each year's PDFGenerator derives from this class and
	/// embeds the forms under its own namespace (IRSForms.FED: the cover page, Form 1065, Schedule
	/// D and its attachment, the K-1, the supplements, and the location table fed.tlv). The
	/// report's form objects hold ready-to-print strings and flags, so each field the table names
	/// for a page, as page prefix + field name, is printed there: text at its point, a true flag
	/// as a tick.
	/// </summary>
	public class FederalPDFGenerator : PDFGeneratorBase
	{
		private Document document;
		private PdfWriter writer;
		private PdfContentByte cb;
		private BaseFont font;

		/// <summary>
		/// Writes the cover page, Form 1065 and Schedule D unless null, the K-1s in list order, the
		/// Schedule D attachment and the supplements that have rows, and last the blank form named
		/// by attachment, if any. The cover page comes first even when nothing else is printed.
		/// </summary>
		protected void Generate(object i1065, object iSchedD, ArrayList K1s, string attachment, ref ByteArrayOutputStream os)
		{
			LoadLocations("fed");

			PdfReader rCover = Form("irs_fed.pdf");
			PdfReader rFrm1065 = Form("f1065.pdf");
			PdfReader rFrmSchedD = Form("f1065sd.pdf");
			PdfReader rFrmSchedDAtt = Form("f1065sdAtt.pdf");
			PdfReader rFrmK1 = Form("f1065k1.pdf");

			document = new Document(rCover.getPageSizeWithRotation(1));
			writer = PdfWriter.getInstance(document, os);
			document.open();
			cb = writer.getDirectContent();
			font = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

			Page(rCover, 1, null, null);
			if (i1065 != null)
			{
				for (int page = 1; page <= 4; page++)
					Page(rFrm1065, page, i1065, "f1065p" + page + ".");
			}
			if (iSchedD != null)
				Page(rFrmSchedD, 1, iSchedD, "sd.");

			foreach (object k1 in K1s)
			{
				Page(rFrmK1, 1, k1, "k1p1.");
				Page(rFrmK1, 2, k1, "k1p2.");
			}

			if (iSchedD != null)
			{
				Rows(rFrmSchedDAtt, 1, iSchedD, "stcgRecords", "sdAtt.", 20);
				Rows(rFrmSchedDAtt, 2, iSchedD, "ltcgRecords", "sdAtt.", 20);
			}
			if (i1065 != null)
			{
				PdfReader rFrmAux1 = Form("f1065aux1.pdf");
				foreach (string supplement in new string[] { "i4f", "i10", "i22" })
					Rows(rFrmAux1, 1, Field(i1065, supplement), "records", "aux1.", 30);
				Rows(Form("f1065aux2.pdf"), 1, Field(i1065, "i23"), "records", "aux2.", 30);
			}

			if (attachment != null)
				Page(Form(attachment), 1, null, null);

			document.close();
		}

		private PdfReader Form(string name)
		{
			return new PdfReader(GetSByteFromResource("IRSForms.FED." + name));
		}

		private static object Field(object form, string name)
		{
			return form.GetType().GetField(name).GetValue(form);
		}

		private void Page(PdfReader reader, int page, object form, string prefix)
		{
			document.newPage();
			cb.addTemplate(writer.getImportedPage(reader, page), 1, 0, 0, 1, 0, 0);
			if (form != null)
				Place(form, prefix, 0);
		}

		/// <summary>
		/// Prints the records of owner's list, rowsPerPage to a page of the template, each row the
		/// table's prefix + "step" lower; every page repeats owner's heading fields.
		/// </summary>
		private void Rows(PdfReader reader, int page, object owner, string list, string prefix, int rowsPerPage)
		{
			ArrayList records = (owner == null)? null: (ArrayList)Field(owner, list);
			if (records == null)
				return;
			for (int i = 0; i < records.Count; i++)
			{
				if (i % rowsPerPage == 0)
					Page(reader, page, owner, prefix);
				Place(records[i], prefix, (i % rowsPerPage) * LocationY(prefix + "step"));
			}
		}

		/// <summary>
		/// Prints each public string or bool field of form that the table names as prefix + field
		/// name, shift points below its place. Fields the table does not name are not printed.
		/// </summary>
		private void Place(object form, string prefix, float shift)
		{
			foreach (FieldInfo field in form.GetType().GetFields())
			{
				string key = prefix + field.Name;
				if (!locations.ContainsKey(key + "_x"))
					continue;
				object value = field.GetValue(form);
				if (value is bool && (bool)value)
					setCheckbox(cb, LocationX(key), LocationY(key) - shift);
				else if (value is string)
				{
					cb.beginText();
					cb.setFontAndSize(font, 9F);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (string)value, LocationX(key), LocationY(key) - shift, 0);
					cb.endText();
				}
			}
		}
	}
}
