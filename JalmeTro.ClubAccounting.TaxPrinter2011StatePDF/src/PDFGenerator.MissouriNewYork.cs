/*
 * Fills state partnership return PDF templates for Missouri and prepares New York generation
 * requests. GenerateMO loads seven template PDFs from embedded resources and imports the first
 * page of each. It then stamps text and checkboxes onto one document written to the caller's
 * stream, in this order: a statement cover, the main return, partner attachment pages, optional
 * attachments A and B, and one page per K1s entry. The GenerateNY overloads normalize the member
 * list and pass it to a further overload that takes the built partnership object. Every
 * setCheckbox call sits outside a beginText/endText pair on the shared content byte, so the text
 * blocks are closed and reopened around them.
 */
using System.Collections;
using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// When i1065 is null, only the cover and the K-1 pages are written. Each K1s element is
		/// cast to CNRP_MO in the foreach, so another element type throws InvalidCastException, and
		/// a null K1s throws NullReferenceException. With i1065 null and K1s empty, the output has
		/// just the one cover page.
		/// </summary>
		public void GenerateMO(ReportTaxPrinter2011.C1065MO i1065, ArrayList K1s, ref java.io.ByteArrayOutputStream os) {
			PdfReader reader =  new PdfReader(GetSByteFromResource("IRSForms.MO.m1065.pdf"));
			PdfReader readerA = new PdfReader(GetSByteFromResource("IRSForms.MO.m1065att.pdf"));
			PdfReader readerN = new PdfReader(GetSByteFromResource("IRSForms.MO.monrp.pdf"));
			PdfReader readerNS = new PdfReader(GetSByteFromResource("IRSForms.MO.irs_mo_res.pdf"));
			PdfReader readerNSNS = new PdfReader(GetSByteFromResource("IRSForms.MO.irs_mo_nonres.pdf"));
			PdfReader attA = new PdfReader(GetSByteFromResource("IRSForms.MO.att_A.pdf"));
			PdfReader attB = new PdfReader(GetSByteFromResource("IRSForms.MO.att_B.pdf"));

			// The page size comes from the main form's first page. Every template is later placed
			// at the origin with the identity matrix (1,0,0,1,0,0), so none is scaled or moved.
			Document document = new Document(reader.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();

			document.setPageSize(reader.getPageSizeWithRotation(1));
			// An imported page can be stamped onto several output pages; page1A is reused for
			// every block of 22 partners.
			PdfImportedPage page1 = writer.getImportedPage(reader, 1);
			PdfImportedPage page1A = writer.getImportedPage(readerA, 1);
			PdfImportedPage pageN = writer.getImportedPage(readerN, 1);
			PdfImportedPage pageNS = writer.getImportedPage(readerNS, 1);
			PdfImportedPage pageNSNS = writer.getImportedPage(readerNSNS, 1);

			PdfImportedPage attPageA = writer.getImportedPage(attA, 1);
			PdfImportedPage attPageB = writer.getImportedPage(attB, 1);

			// The third argument of createFont is false, so these standard fonts are not embedded
			// in the output.
			BaseFont cCourierBold = BaseFont.createFont("Courier-Bold", "Cp1252", false);
			BaseFont cCourier = BaseFont.createFont("Courier", "Cp1252", false);
			BaseFont helvetica = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252,  false);

			document.newPage();
			// The first page is chosen from c6 alone: the nonresident statement cover when c6 is
			// set, the resident one otherwise, including when there is no main form data.
			if (i1065 == null || !i1065.c6) {
				cb.addTemplate(pageNS, 1, 0, 0, 1, 0, 0);
			} else {
				cb.addTemplate(pageNSNS, 1, 0, 0, 1, 0, 0);
			}
			if (i1065 != null) {
				document.newPage();
				cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
				cb.beginText();
				// The font is set explicitly after each ShowDraftText call, so whatever that call
				// leaves selected does not carry into the following text.
				if (IsDraftMO)
				{
					ShowDraftText(ref cb);
				}
				cb.setFontAndSize(cCourierBold, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#248", 120, 25, 0);
				if (IsDraftMO)
				{
					ShowDraftText(ref cb);
				}
				cb.setFontAndSize(helvetica, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, 50, 671, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_addr1, 50, 645, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_addr2, 50, 622, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 460, 625, 0);

				int shift = 12;
				// Right alignment at x=435 or x=565 puts each amount's last digit at the edge of
				// one of two columns.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line4, 435, 500, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line6, 565, 475, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line10, 565, 427 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line11, 435, 405 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13, 565, 380 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line17, 565, 332 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line18, 565, 320 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line19, 565, 308 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "SEE ATTACHMENT", 50, 248 + shift, 0);
				cb.endText();
				if (i1065.is_amended) {
					setCheckbox(cb, 30, 700);
				}
				if (i1065.is_final) {
					setCheckbox(cb, 138, 700);
				}
				if (i1065.is_name_change) {
					setCheckbox(cb, 227, 700);
				}
				if (i1065.c4) {
					setCheckbox(cb, 384, 602);
				}
				if (i1065.c5) {
					setCheckbox(cb, 420, 602);
				}
				if (i1065.c6) {
					setCheckbox(cb, 384, 590);
				}
				if (i1065.c7) {
					setCheckbox(cb, 420, 590);
				}

				// write attachment page(s)
				document.newPage();
				cb.addTemplate(page1A, 1, 0, 0, 1, 0, 0);
				if (i1065.addition) {
					setCheckbox(cb, 450, 672);
				} 
				if (i1065.subtraction) {
					setCheckbox(cb, 502, 672);
				}
				cb.beginText();
				cb.setFontAndSize(helvetica, 9);
				int row = 0;
				// Partners are walked from the last index down to 0, so the last partner fills the
				// top row. Rows step down 27 points from y=645; row 21 sits at y=78. Reaching row
				// 22 starts a fresh attachment page.
				for (int i = i1065.getNumOfPartners() - 1; i >= 0; i--) {
					ReportTaxPrinter2011.C1065record_MO partner = i1065.getPartner(i);
					if (row == 22) {
						row = 0;
						cb.endText();
						document.newPage();
						// A continuation page repeats the addition/subtraction checkboxes so every
						// attachment page carries them.
						cb.addTemplate(page1A, 1, 0, 0, 1, 0, 0);
						if (i1065.addition) {
							setCheckbox(cb, 450, 672);
						}
						if (i1065.subtraction) {
							setCheckbox(cb, 502, 672);
						}
						cb.beginText();
						cb.setFontAndSize(helvetica, 9);
					}
					int vShift = row*27;
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, 70, 645 - vShift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), 310, 645 - vShift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, partner.share, 430, 645 - vShift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, partner.adjustment, 510, 645 - vShift, 0);
					// The text block is closed for the nonresident checkbox and reopened at the
					// end of the iteration. This keeps the endText after the loop balanced,
					// including when there are no partners.
					cb.endText();
					if (!partner.resident) {
						setCheckbox(cb, 270, 645 - vShift);
					}
					cb.beginText();
					row++;
				}
				cb.endText();

				// attachments
				if (i1065.line4.Length > 0)
				{
					// Reached only when line4 is non-empty. A null line4 throws at the Length
					// check.
					document.newPage();
					cb.addTemplate(attPageA, 1, 0, 0, 1, 0, 0);
					cb.beginText();
					cb.setFontAndSize(helvetica, 9);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, 120, 709, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 400, 709, 0);
					cb.endText();
				}
				if (i1065.line11.Length > 0)
				{
					// Attachment B follows the same pattern as A, driven by line11.
					document.newPage();
					cb.addTemplate(attPageB, 1, 0, 0, 1, 0, 0);
					cb.beginText();
					cb.setFontAndSize(helvetica, 9);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, 120, 709, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 400, 709, 0);
					cb.endText();
				}
			}
			
			// write K-1 pages
			foreach (ReportTaxPrinter2011.CNRP_MO K1 in K1s) {
				// One page is written per K1s element, independent of whether i1065 was supplied.
				document.newPage();
				cb.addTemplate(pageN, 1, 0, 0, 1, 0, 0);
				cb.beginText();
				if (IsDraftMO)
				{
					ShowDraftText(ref cb);
				}
				cb.setFontAndSize(cCourierBold, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,  "#248", 100, 20, 0);
				if (IsDraftMO)
				{
					ShowDraftText(ref cb);
				}

				cb.setFontAndSize(helvetica, 9);
				// Here the shift is 10, so line5 prints at y=539.
				int shift = 10;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_name, 50, 680, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.club_ein), 490, 680, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.member_name, 50, 657, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), 470, 657, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line5, 355, 529 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line11, 355, 506 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line13a, 355, 482 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line13b, 355, 466 + shift, 0);
				// The _k1 values share rows with the first column but sit in the right-hand
				// column, ending at x=507.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line5_k1, 507, 529 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line11_k1, 507, 506 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line13a_k1, 507, 482 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line13b_k1, 507, 466 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.t_line6, 355, 378 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.t_line10, 355, 341 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.t_line13, 355, 315 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.t_line17, 355, 267 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.t_line18, 355, 253 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.t_line19, 355, 240 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line18, 507, 253 + shift, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.line19, 507, 240 + shift, 0);
				cb.endText();
			}

			document.close();
		}
		/// <summary>
		/// A member of 0 means none was chosen. With GenerateK1s set, that leaves the list empty,
		/// so the next overload expands it to every partner.
		/// </summary>
		public void GenerateNY(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os) {
			ArrayList members = new ArrayList();
			if (member != 0) {
				members.Add(member);
			}
			GenerateNY(Generate1065, GenerateK1s, members, ref os);
		}
		/// <summary>
		/// The members list is modified in place, so the caller's ArrayList ends up holding the
		/// added partner ids or is emptied.
		/// </summary>
		public void GenerateNY(bool Generate1065, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os) {

			ReportTaxPrinter2011 r2011 = new ReportTaxPrinter2011(club);
			// Generate1065 is only recorded on the partnership object here; the overload called at
			// the end decides what it means.
			ReportTaxPrinter2011.C204NY partship = r2011.get204_NY();
			partship.generated = Generate1065;

			if (GenerateK1s) {
				// An empty list means all partners. For example, with three partners their ids are
				// added in index order 0, 1 and 2.
				if (members.Count == 0) {
					for (int i = 0; i < partship.getNumOfPartners(); i++) {
						int m = partship.getPartner(i).id;
						members.Add(m);
					}
				}
			} else {
				// Clearing the list hands the final overload no members when K-1s are not
				// requested, even if the caller named some.
				members.Clear();
			}

			GenerateNY(partship, members, ref os);
		}
	}
}
