/*
 * Builds New York partnership return PDFs, Form IT-204 and per-partner IT-204-K1 pages, and
 * gathers Massachusetts Form 3 and K-1 data. GenerateNY loads the NY field coordinates first,
 * because every LocationX/LocationY call below reads them. It then imports pages from embedded
 * blank-form PDFs, stamps each one unscaled as the background of a new page in a document written
 * to the caller's stream, and overlays text and check marks at the named locations. The GenerateMA
 * overloads narrow the inputs step by step: one member ID becomes a list, the list becomes K-1
 * records from the database, and those records go with the Form 3 data to the overload that takes
 * built objects.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;

using com.lowagie.text.pdf;
using com.lowagie.text;
using JalmeTro.ClubAccounting;

using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
	public partial class PDFGenerator
	{
        #region NY

        /// <summary>
        /// Writes the IT-204 pages when i204 exists and is flagged generated. It writes the K-1
        /// pages for every partner whose id is in members, provided i204 is non-null and members is
        /// not empty, so K-1s can be produced without the main return. The finished PDF bytes end
        /// up in os once doc.close runs at the end.
        /// </summary>
        public void GenerateNY(ReportTaxPrinter2012.C204NY i204, ArrayList members, ref ByteArrayOutputStream os)
        {
            // Must run before any LocationX/LocationY lookup, since those calls read the "ny"
            // coordinate set this loads.
            LoadLocations("ny");
            bool p1 = true;
            // With UseGridsForNY set, the "_grid" variant of each form resource is loaded, e.g.
            // "IRSForms.NY.it204_grid.pdf" instead of "IRSForms.NY.it204.pdf".
            var pdfReader1 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204" + (UseGridsForNY ? "_grid" : "") + ".pdf"));
            var pdfReader2 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204k1" + (UseGridsForNY ? "_grid" : "") + ".pdf"));
            // Only page 1 of this third resource is used, as the first page of the IT-204 output.
            var pdfReader3 = new PdfReader(GetSByteFromResource("IRSForms.NY.irs_ny.pdf"));
            // Every output page uses the size of IT-204 page 1, so the other templates are drawn
            // on that page size too.
            var doc = new Document(pdfReader1.getPageSizeWithRotation(1));
            var writer = PdfWriter.getInstance(doc, os);
            doc.open();
            // This one direct-content layer serves every page. After each doc.newPage, the
            // template is drawn first and the text block is written over it.
            PdfContentByte cb = writer.getDirectContent();

            doc.setPageSize(pdfReader1.getPageSizeWithRotation(1));

            // The IT-204 resource must have at least eight pages, because pages 1 through 8 are
            // imported here.
            var tplp3 = writer.getImportedPage(pdfReader1, 1);
            var tplp4 = writer.getImportedPage(pdfReader1, 2);
            var tplp5 = writer.getImportedPage(pdfReader1, 3);
            var tplp6 = writer.getImportedPage(pdfReader1, 4);
            var tplp7 = writer.getImportedPage(pdfReader1, 5);
            var tplp8 = writer.getImportedPage(pdfReader1, 6);
            var tplp9 = writer.getImportedPage(pdfReader1, 7);
            var tplp10 = writer.getImportedPage(pdfReader1, 8);

            // The K-1 resource supplies four pages, and all four are emitted for each selected
            // partner.
            var tplp12 = writer.getImportedPage(pdfReader2, 1);
            var tplp13 = writer.getImportedPage(pdfReader2, 2);
            var tplp14 = writer.getImportedPage(pdfReader2, 3);
            var tplp15 = writer.getImportedPage(pdfReader2, 4);
            var tplp16 = writer.getImportedPage(pdfReader3, 1);


            BaseFont courierBold = BaseFont.createFont("Courier-Bold", BaseFont.WINANSI, false);
            BaseFont courier = BaseFont.createFont("Courier", BaseFont.WINANSI, false);
            BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.WINANSI, false);


            // The embedded TTF is written to a temporary file so BaseFont.createFont can load it
            // from a path. The file is removed after doc.close.
            byte[] byteBuf = GetByteFromResource("OCRAEXT.TTF");
            String tempTTFFile2 = Path.GetTempFileName() + (".TTF");
            FileStream fs2 = new FileStream(tempTTFFile2, FileMode.Create);
            fs2.Write(byteBuf, 0, byteBuf.Length);
            fs2.Close();
            BaseFont ocra2 = BaseFont.createFont(tempTTFFile2, BaseFont.IDENTITY_H, true);
            // ocra2 is reassigned here to the plain Courier WinAnsi font, so each later
            // setFontAndSize(ocra2, 10) selects Courier.
            ocra2 = BaseFont.createFont("Courier", BaseFont.WINANSI, false);


            // Collects only the digits of the club EIN for page 1. It stays empty if the IT-204
            // block is skipped.
            String EINStr = "";

            if (i204 != null && i204.generated)
            {
                // p1 is set true above and never changed, so the irs_ny page is always placed
                // ahead of IT-204 page 1.
                if (p1)
                {
                    doc.newPage();
                    // The identity matrix (1,0,0,1) at offset 0,0 draws the imported page at full
                    // size in the page's lower-left corner, so field coordinates line up with the
                    // blank form.
                    cb.addTemplate(tplp16, 1, 0, 0, 1, 0, 0);
                }

                doc.newPage();
                cb.addTemplate(tplp3, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    // The draft marking is drawn inside the text block before any field values, on
                    // every page that has a template when IsDraftNY is set.
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);
                // This call comes last, so it sets the font that the field text below is drawn in.
                cb.setFontAndSize(courier, 10);

                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "US", LocationX("p1_club_country"), LocationY("p1_club_country"), 0);


                int idx;
                // Drops every non-digit character, e.g. "12-3456789" becomes "123456789", before
                // formatEIN is applied.
                for (idx = 0; idx < i204.club_ein.Length; idx++)
                {
                    if ((i204.club_ein[idx] >= '0') && (i204.club_ein[idx] <= '9'))
                    {
                        EINStr = EINStr + i204.club_ein[idx];
                    }
                }
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(EINStr), LocationX("p1_club_ein"), LocationY("p1_club_ein"), 0);

                // Business activity, principal product and the NAICS code are fixed values, the
                // same for every club.
                cb.showTextAligned(Element.ALIGN_LEFT, "Finance", LocationX("p1_business_activity"), LocationY("p1_business_activity"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "Investment Club", LocationX("p1_principal_product"), LocationY("p1_principal_product"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("p1_naic_code"), LocationY("p1_naic_code"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0);

                // The reason text appears only when one of the two "No" boxes (c3_2 or c3_4) is
                // set. Otherwise that field stays blank.
                if (i204.c3_2 || i204.c3_4)
                {
                    cb.showTextAligned(Element.ALIGN_LEFT, i204.reason, LocationX("p1_reason"), LocationY("p1_reason"), 0);
                }


                // The same partner count is printed at both partner-count locations on page 1.
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.getNumOfPartners() + "", LocationX("p1_num_of_partners_1"), LocationY("p1_num_of_partners_1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.getNumOfPartners() + "", LocationX("p1_num_of_partners_4"), LocationY("p1_num_of_partners_4"), 0);

                // A partner is counted once if flagged as either a full-year or a part-year NYS
                // resident, even when both flags are set.
                int num_res = 0;
                for (int i = 0; i < i204.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2012.C204record_NY partner = i204.getPartner(i);

                    if (partner.nys_full || partner.nys_part)
                    {
                        num_res++;
                    }
                }

                cb.showTextAligned(Element.ALIGN_RIGHT, num_res + "", LocationX("p1_num_of_res_partners"), LocationY("p1_num_of_res_partners"), 0);


                // Each true flag puts a mark at its own box. Nothing here stops more than one box
                // in a group from being marked if several flags are set.
                if (i204.c1_1)
                {
                    setCrossNY(cb, LocationX("p1_c1_gp"), LocationY("p1_c1_gp"), true);
                }
                if (i204.c1_2)
                {
                    setCrossNY(cb, LocationX("p1_c1_llp"), LocationY("p1_c1_llp"), true);
                }
                if (i204.c1_3)
                {
                    setCrossNY(cb, LocationX("p1_c1_lp"), LocationY("p1_c1_lp"), true);
                }
                if (i204.c1_4)
                {
                    setCrossNY(cb, LocationX("p1_c1_llc"), LocationY("p1_c1_llc"), true);
                }
                if (i204.c1_5)
                {
                    setCrossNY(cb, LocationX("p1_c1_other"), LocationY("p1_c1_other"), true);
                }

                if (i204.c2_1)
                {
                    setCrossNY(cb, LocationX("p1_NewAddress"), LocationY("p1_NewAddress"), true);
                }
                if (i204.c2_2)
                {
                    setCrossNY(cb, LocationX("p1_Initial"), LocationY("p1_Initial"), true );
                }
                if (i204.c2_3)
                {
                    setCrossNY(cb, LocationX("p1_Amended"), LocationY("p1_Amended"), true);
                }
                if (i204.c2_4)
                {
                    setCrossNY(cb, LocationX("p1_Final"), LocationY("p1_Final"), true);
                }

                if (i204.c3_1)
                {
                    setCrossNY(cb, LocationX("p1_2YearsAgo_Yes"), LocationY("p1_2YearsAgo_Yes"), true);
                }
                if (i204.c3_2)
                {
                    setCrossNY(cb, LocationX("p1_2YearsAgo_No"), LocationY("p1_2YearsAgo_No"), true);
                }
                if (i204.c3_3)
                {
                    setCrossNY(cb, LocationX("p1_1YearAgo_Yes"), LocationY("p1_1YearAgo_Yes"), true);
                }
                if (i204.c3_4)
                {
                    setCrossNY(cb, LocationX("p1_1YearAgo_No"), LocationY("p1_1YearAgo_No"), true);
                }

                // These "No" answers are marked every time, whatever the i204 data says.
                setCrossNY(cb, LocationX("p1_lineB1_No"), LocationY("p1_lineB1_No"), true);
                setCrossNY(cb, LocationX("p1_lineG1_No"), LocationY("p1_lineG1_No"), true);

                setCrossNY(cb, LocationX("p1_lineG2_No"), LocationY("p1_lineG2_No"), true);
                setCrossNY(cb, LocationX("p1_line_HNo"), LocationY("p1_line_HNo"), true);
                setCrossNY(cb, LocationX("p1_line_INo"), LocationY("p1_line_INo"), true);
                setCrossNY(cb, LocationX("p1_line_KNo"), LocationY("p1_line_KNo"), true);
                setCrossNY(cb, LocationX("p1_line_MNo"), LocationY("p1_line_MNo"), true);
                setCrossNY(cb, LocationX("p1_line_ONo"), LocationY("p1_line_ONo"), true);
                setCrossNY(cb, LocationX("p1_line_D1No"), LocationY("p1_line_D1No"), true);

                // Lines J, L and N each get exactly one mark: Yes when the flag is true, No when
                // it is false (see the matching negated checks below).
                if (i204.lineJ)
                {
                    setCrossNY(cb, LocationX("p1_line_JYes"), LocationY("p1_line_JYes"), true);
                }
                if (i204.lineL)
                {
                    setCrossNY(cb, LocationX("p1_line_LYes"), LocationY("p1_line_LYes"), true);
                }
                if (i204.lineN)
                {
                    setCrossNY(cb, LocationX("p1_line_NYes"), LocationY("p1_line_NYes"), true);
                }

                if (!i204.lineJ)
                {
                    setCrossNY(cb, LocationX("p1_line_JNo"), LocationY("p1_line_JNo"), true);
                }
                if (!i204.lineL)
                {
                    setCrossNY(cb, LocationX("p1_line_LNo"), LocationY("p1_line_LNo"), true);
                }
                if (!i204.lineN)
                {
                    setCrossNY(cb, LocationX("p1_line_NNo"), LocationY("p1_line_NNo"), true);
                }
                setCrossNY(cb, LocationX("p1_line_PNo"), LocationY("p1_line_PNo"), true);
                setCrossNY(cb, LocationX("p1_line_QNo"), LocationY("p1_line_QNo"), true);

                cb.endText();


                // IT-204 pages 2 through 4 get only the template and the optional draft text, with
                // no field values.
                doc.newPage();

                cb.addTemplate(tplp4, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);
                cb.endText();

                doc.newPage();
                cb.addTemplate(tplp5, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);
                cb.endText();

                doc.newPage();
                cb.addTemplate(tplp6, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);

                cb.endText();

                doc.newPage();
                cb.addTemplate(tplp7, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);
                cb.setFontAndSize(courier, 10);

                // Zero amounts are left blank. Any other value gets digit grouping and a trailing
                // period, e.g. 1234567 prints as "1,234,567." with its right edge at the field
                // location.
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line91 == 0 ? "" : i204.line91.ToString("#,###,###") + ".", LocationX("p5_line91"), LocationY("p5_line91"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line92 == 0 ? "" : i204.line92.ToString("#,###,###") + ".", LocationX("p5_line92"), LocationY("p5_line92"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line94 == 0 ? "" : i204.line94.ToString("#,###,###") + ".", LocationX("p5_line94"), LocationY("p5_line94"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line95 == 0 ? "" : i204.line95.ToString("#,###,###") + ".", LocationX("p5_line95"), LocationY("p5_line95"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line97 == 0 ? "" : i204.line97.ToString("#,###,###") + ".", LocationX("p5_line97"), LocationY("p5_line97"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line99 == 0 ? "" : i204.line99.ToString("#,###,###") + ".", LocationX("p5_line99"), LocationY("p5_line99"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line102 == 0 ? "" : i204.line102.ToString("#,###,###") + ".", LocationX("p5_line102"), LocationY("p5_line102"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line103 == 0 ? "" : i204.line103.ToString("#,###,###") + ".", LocationX("p5_line103"), LocationY("p5_line103"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line104 == 0 ? "" : i204.line104.ToString("#,###,###") + ".", LocationX("p5_line104"), LocationY("p5_line104"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line106 == 0 ? "" : i204.line106.ToString("#,###,###") + ".", LocationX("p5_line106"), LocationY("p5_line106"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line106b_1 == 0 ? "" : i204.line106b_1.ToString("#,###,###") + ".", LocationX("p5_line106b_1"), LocationY("p5_line106b_1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line106b_2 == 0 ? "" : i204.line106b_2.ToString("#,###,###") + ".", LocationX("p5_line106b_2"), LocationY("p5_line106b_2"), 0);

                cb.endText();


                doc.newPage();
                cb.addTemplate(tplp8, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);
                cb.setFontAndSize(courier, 10);

                // The "_num" and "b" entries are strings printed left-aligned as given, while the
                // "a" amounts follow the same blank-on-zero rule as above.
                cb.showTextAligned(Element.ALIGN_LEFT, i204.line107_num, LocationX("p6_line107_num"), LocationY("p6_line107_num"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line107a == 0 ? "" : i204.line107a.ToString("#,###,###") + ".", LocationX("p6_line107a"), LocationY("p6_line107a"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.line107b, LocationX("p6_line107b"), LocationY("p6_line107b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line108 == 0 ? "" : i204.line108.ToString("#,###,###") + ".", LocationX("p6_line108"), LocationY("p6_line108"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, i204.line109_num, LocationX("p6_line109_num"), LocationY("p6_line109_num"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line109a == 0 ? "" : i204.line109a.ToString("#,###,###") + ".", LocationX("p6_line109a"), LocationY("p6_line109a"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.line109b, LocationX("p6_line109b"), LocationY("p6_line109b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.line110 == 0 ? "" : i204.line110.ToString("#,###,###") + ".", LocationX("p6_line110"), LocationY("p6_line110"), 0);

                cb.endText();


                doc.newPage();
                cb.addTemplate(tplp9, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);

                setCrossNY(cb, LocationX("p7_line_117No"), LocationY("p7_line_117No"), true);

                cb.endText();

                doc.newPage();
                cb.addTemplate(tplp10, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftNY)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(ocra2, 10);
                cb.endText();

                // Counts partners flagged as NYS nonresidents. This count alone decides whether
                // the attachment page below is added.
                int num_nonres = 0;
                for (int i = 0; i < i204.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2012.C204record_NY partner = i204.getPartner(i);

                    if (partner.nys_nonres)
                    {
                        num_nonres++;
                    }
                }

                // The attachment page has no template. Its text uses fixed coordinates in PDF
                // points from the bottom-left corner of the IT-204-sized page.
                if (num_nonres > 0)
                {
                    //attachment, if needed
                    doc.newPage();
                    cb.beginText();

                    cb.setFontAndSize(helveticaBold, 12);
                    cb.showTextAligned(Element.ALIGN_LEFT, "Attachment to 2012 Form IT-204", 50, 750, 0);

                    cb.setFontAndSize(helveticaBold, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, "CLUB NAME : " + i204.club_name, 50, 730, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "CLUB ADDRESS : " + i204.club_address + " " + i204.club_city + " " + i204.club_state + " " + i204.club_zip, 50, 710, 0);
                    // formatEIN receives club_ein as stored here, not the digit-only EINStr used
                    // on page 1.
                    cb.showTextAligned(Element.ALIGN_LEFT, "CLUB TAX ID : " + CUtils.formatEIN(i204.club_ein), 50, 690, 0);
                    
                    cb.showTextAligned(Element.ALIGN_LEFT, "• This partnership has no income derived from New York sources. ", 50, 580, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "• All other Article 22 partners in the partnership are nonresidents of New York State", 50, 560, 0);
                    // The nonresident count is inserted into the sentence, e.g. 3 gives "There are
                    // a total of 3 nonresident partners."
                    cb.showTextAligned(Element.ALIGN_LEFT, "• There are a total of " + num_nonres + " nonresident partners.", 50, 540, 0);
                    
                    cb.showTextAligned(Element.ALIGN_LEFT, "• If at any time in the course of an audit it is deemed necessary to have copies of ", 50, 520, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "  Forms IT-204-IP for nonresident partners, we will supply this information.", 50, 500, 0);

                    cb.endText();
                }


            }
            // The IT-204 pages are not required here. With i204 present and at least one member
            // ID, K-1 pages are produced even if i204.generated is false.
            if (i204 != null && members.Count > 0)
            {

                for (int i = 0; i < i204.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2012.C204record_NY partner = i204.getPartner(i);

                    // ArrayList.Contains compares with Equals on boxed values, so an ID only
                    // matches an entry of the same type and value as partner.id. Partners with no
                    // match get no pages.
                    if (!members.Contains(partner.id))
                    {
                        continue;
                    }


                    // Each selected partner gets four consecutive K-1 pages, in partner order from
                    // getPartner.
                    doc.newPage();
                    cb.addTemplate(tplp12, 1, 0, 0, 1, 0, 0);

                    cb.beginText();
                    if (IsDraftNY)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(ocra2, 10);
                    cb.setFontAndSize(courier, 10);

                    cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("k1_p1_club_name"), LocationY("k1_p1_club_name"), 0);
                    // As on the attachment page, the raw club_ein is passed to formatEIN.
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i204.club_ein), LocationX("k1_p1_club_ein"), LocationY("k1_p1_club_ein"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, partner.name, LocationX("k1_p1_name"), LocationY("k1_p1_name"), 0);

                    cb.showTextAligned(Element.ALIGN_LEFT, partner.address1 + " " + partner.address2, LocationX("k1_p1_address"), LocationY("k1_p1_address"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), LocationX("k1_p1_ssn"), LocationY("k1_p1_ssn"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, partner.city, LocationX("k1_p1_city"), LocationY("k1_p1_city"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, partner.state, LocationX("k1_p1_state"), LocationY("k1_p1_state"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, partner.zip, LocationX("k1_p1_zip"), LocationY("k1_p1_zip"), 0);

                    // Each share percentage is split into an integer part printed right-aligned
                    // with a trailing period and a four-digit fractional part printed left-aligned
                    // just after it. This keeps the decimal point at a fixed spot on the form.
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(partner.d1_1, false, true) + ".", LocationX("k1_p1_d1_1_int"), LocationY("k1_p1_d1_1_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(partner.d1_1, false, true, 4), LocationX("k1_p1_d1_1_float"), LocationY("k1_p1_d1_1_float"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(partner.d1_2, false, true) + ".", LocationX("k1_p1_d1_2_int"), LocationY("k1_p1_d1_2_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(partner.d1_2, false, true, 4), LocationX("k1_p1_d1_2_float"), LocationY("k1_p1_d1_2_float"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(partner.d1_3, false, true) + ".", LocationX("k1_p1_d1_3_int"), LocationY("k1_p1_d1_3_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(partner.d1_3, false, true, 4), LocationX("k1_p1_d1_3_float"), LocationY("k1_p1_d1_3_float"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(partner.d2_1, false, true) + ".", LocationX("k1_p1_d2_1_int"), LocationY("k1_p1_d2_1_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(partner.d2_1, false, true, 4), LocationX("k1_p1_d2_1_float"), LocationY("k1_p1_d2_1_float"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(partner.d2_2, false, true) + ".", LocationX("k1_p1_d2_2_int"), LocationY("k1_p1_d2_2_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(partner.d2_2, false, true, 4), LocationX("k1_p1_d2_2_float"), LocationY("k1_p1_d2_2_float"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(partner.d2_3, false, true) + ".", LocationX("k1_p1_d2_3_int"), LocationY("k1_p1_d2_3_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(partner.d2_3, false, true, 4), LocationX("k1_p1_d2_3_float"), LocationY("k1_p1_d2_3_float"), 0);


                    if (partner.final)
                    {
                        setCrossNY(cb, LocationX("k1_p1_final"), LocationY("k1_p1_final"), true);
                    }
                    if (partner.amended)
                    {
                        setCrossNY(cb, LocationX("k1_p1_amended"), LocationY("k1_p1_amended"), true);
                    }


                    if (partner.lineD_general)
                    {
                        setCrossNY(cb, LocationX("k1_p1_lineD_general"), LocationY("k1_p1_lineD_general"), true);
                    }
                    if (partner.lineD_limited)
                    {
                        setCrossNY(cb, LocationX("k1_p1_lineD_limited"), LocationY("k1_p1_lineD_limited"), true);
                    }
                    // Entity type is always marked as individual for every partner.
                    setCrossNY(cb, LocationX("k1_p1_lineE_individual"), LocationY("k1_p1_lineE_individual"), true);

                    // Line G always gets exactly one mark, Yes or No, from partner.lineG.
                    if(partner.lineG)
                    setCrossNY(cb, LocationX("k1_p1_lineGYes"), LocationY("k1_p1_lineGYes"), true);
                    else
                    setCrossNY(cb, LocationX("k1_p1_lineGNo"), LocationY("k1_p1_lineGNo"), true);

                    // The residency boxes follow the partner flags independently, so any
                    // combination of NYC, NYS and Yonkers full-year, part-year and nonresident
                    // marks can appear.
                    if (partner.nyc_full)
                    {
                        setCrossNY(cb, LocationX("k1_p1_nyc_full"), LocationY("k1_p1_nyc_full"), true);
                    }
                    if (partner.nys_full)
                    {
                        setCrossNY(cb, LocationX("k1_p1_nys_full"), LocationY("k1_p1_nys_full"), true);
                    }
                    if (partner.yonkers_full)
                    {
                        setCrossNY(cb, LocationX("k1_p1_yonkers_full"), LocationY("k1_p1_yonkers_full"), true);
                    }

                    if (partner.nyc_part)
                    {
                        setCrossNY(cb, LocationX("k1_p1_nyc_part"), LocationY("k1_p1_nyc_part"), true);
                    }
                    if (partner.nys_part)
                    {
                        setCrossNY(cb, LocationX("k1_p1_nys_part"), LocationY("k1_p1_nys_part"), true);
                    }
                    if (partner.yonkers_part)
                    {
                        setCrossNY(cb, LocationX("k1_p1_yonkers_part"), LocationY("k1_p1_yonkers_part"), true);
                    }

                    if (partner.nys_nonres)
                    {
                        setCrossNY(cb, LocationX("k1_p1_nys_nonres"), LocationY("k1_p1_nys_nonres"), true);
                    }
                    if (partner.yonkers_nonres)
                    {
                        setCrossNY(cb, LocationX("k1_p1_yonkers_nonres"), LocationY("k1_p1_yonkers_nonres"), true);
                    }

                    cb.endText();


                    doc.newPage();
                    cb.addTemplate(tplp13, 1, 0, 0, 1, 0, 0);

                    cb.beginText();
                    if (IsDraftNY)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(ocra2, 10);
                    cb.setFontAndSize(courier, 10);

                    // A custom format made only of "#" placeholders turns zero into an empty
                    // string, so zero amounts print blank. Any other amount prints grouped with a
                    // trailing period, e.g. 2500 gives "2,500.".
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_5.ToString("#,###,###") == "" ? "" : partner.line_5.ToString("#,###,###") + ".", LocationX("k1_p2_line_5"), LocationY("k1_p2_line_5"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_6.ToString("#,###,###") == "" ? "" : partner.line_6.ToString("#,###,###") + ".", LocationX("k1_p2_line_6"), LocationY("k1_p2_line_6"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_8.ToString("#,###,###") == "" ? "" : partner.line_8.ToString("#,###,###") + ".", LocationX("k1_p2_line_8"), LocationY("k1_p2_line_8"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_9.ToString("#,###,###") == "" ? "" : partner.line_9.ToString("#,###,###") + ".", LocationX("k1_p2_line_9"), LocationY("k1_p2_line_9"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_11.ToString("#,###,###") == "" ? "" : partner.line_11.ToString("#,###,###") + ".", LocationX("k1_p2_line_11"), LocationY("k1_p2_line_11"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_13.ToString("#,###,###") == "" ? "" : partner.line_13.ToString("#,###,###") + ".", LocationX("k1_p2_line_13"), LocationY("k1_p2_line_13"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_16.ToString("#,###,###") == "" ? "" : partner.line_16.ToString("#,###,###") + ".", LocationX("k1_p2_line_16"), LocationY("k1_p2_line_16"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_17.ToString("#,###,###") == "" ? "" : partner.line_17.ToString("#,###,###") + ".", LocationX("k1_p2_line_17"), LocationY("k1_p2_line_17"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_18.ToString("#,###,###") == "" ? "" : partner.line_18.ToString("#,###,###") + ".", LocationX("k1_p2_line_18"), LocationY("k1_p2_line_18"), 0);

                    // The "_num" and "b" values are strings printed right-aligned as given, with
                    // no formatting.
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_20_num, LocationX("k1_p2_line_20_num"), LocationY("k1_p2_line_20_num"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_20a.ToString("#,###,###") == "" ? "" : partner.line_20a.ToString("#,###,###") + ".", LocationX("k1_p2_line_20a"), LocationY("k1_p2_line_20a"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_20b, LocationX("k1_p2_line_20b"), LocationY("k1_p2_line_20b"), 0);

                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_21.ToString("#,###,###") == "" ? "" : partner.line_21.ToString("#,###,###") + ".", LocationX("k1_p2_line_21"), LocationY("k1_p2_line_21"), 0);
                    
                    cb.endText();


                    doc.newPage();
                    cb.addTemplate(tplp14, 1, 0, 0, 1, 0, 0);

                    cb.beginText();
                    if (IsDraftNY)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(ocra2, 10);
                    cb.setFontAndSize(courier, 10);

                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_22_num, LocationX("k1_p3_line_22_num"), LocationY("k1_p3_line_22_num"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_22a.ToString("#,###,###") == "" ? "" : partner.line_22a.ToString("#,###,###") + ".", LocationX("k1_p3_line_22a"), LocationY("k1_p3_line_22a"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_22b, LocationX("k1_p3_line_22b"), LocationY("k1_p3_line_22b"), 0);

                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.line_23.ToString("#,###,###") == "" ? "" : partner.line_23.ToString("#,###,###") + ".", LocationX("k1_p3_line_23"), LocationY("k1_p3_line_23"), 0);
                    
                    cb.endText();


                    // The fourth K-1 page receives only the template and the optional draft text.
                    doc.newPage();
                    cb.addTemplate(tplp15, 1, 0, 0, 1, 0, 0);

                    cb.beginText();
                    if (IsDraftNY)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(ocra2, 10);
                    cb.endText();


                }
                

            }

            // Closing the document finishes writing the PDF into os. The temporary font file is
            // deleted only after that.
            doc.close();
            System.IO.File.Delete(tempTTFFile2);
        }
        

        #endregion

        /// <summary>
        /// A member ID of 0 means no specific member: the list stays empty, and the list overload
        /// then loads every member with a Massachusetts K-1 row when GenerateK1s is set.
        /// </summary>
        public void GenerateMA(bool GenerateF3, bool GenerateK1s, Int32 member, ref ByteArrayOutputStream os)
        {
            ArrayList members = new ArrayList();
            if (member != 0)
            {
                members.Add(member);
            }
            GenerateMA(GenerateF3, GenerateK1s, members, ref os);
        }
        /// <summary>
        /// The members list is changed in place. It is filled from the database when it is empty
        /// and K-1s are wanted, and cleared when they are not, so the caller's list reflects what
        /// was used.
        /// </summary>
        public void GenerateMA(bool GenerateF3, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            ReportTaxPrinter2012 taxPrinter = new ReportTaxPrinter2012(club);
            
            // f3 stays null when Form 3 is not requested, and that null is passed on to the final
            // GenerateMA call.
            ReportTaxPrinter2012.CF3MA f3 = GenerateF3 ? taxPrinter.getF3_MA() : null;
            
            IDbCommand cmd;
            if (GenerateK1s)
            {
                if (members.Count == 0)
                {
                    // Selects every member ID stored for this club in the prefixed ICA_TAX12_MA_K1
                    // table. The club ID is bound through the @club parameter.
                    cmd = club.DB.Cmd("select " +
                        "tma2_member " +
                        "  from " + club.DB.Prefix + "ICA_TAX12_MA_K1 " +
                        "  where tma2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                
                    using (IDataReader rst = cmd.ExecuteReader())
                    {
                        while (rst.Read())
                        {
                            // The unboxing cast requires the tma2_member column to come back as a
                            // 32-bit integer.
                            members.Add((Int32)rst["tma2_member"]);
                        }
                    }
                }
            }
            else
            {
                // Clearing the list means no K-1 records are built below, even if specific members
                // were passed in.
                members.Clear();
            }
            ArrayList k1s = new ArrayList();
            // foreach casts each entry to Int32, so any other type in the list throws
            // InvalidCastException. One K-1 object is built per ID, in list order.
            foreach (Int32 memberId in members)
            {
                var k1 = taxPrinter.getK1_MA(memberId);
                k1s.Add(k1);
            }

            // Hands the Form 3 data, which may be null, and the K-1 list, which may be empty, to
            // the overload that writes them into os.
            GenerateMA(f3, k1s, ref os);
        }



	}
}
