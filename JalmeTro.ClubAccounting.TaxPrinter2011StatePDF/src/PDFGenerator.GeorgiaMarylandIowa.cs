/*
 * Builds filled-in state partnership returns as PDF bytes for Georgia and Maryland by importing
 * pages of blank forms bundled as resources and stamping text and checkbox marks over them at
 * named coordinates; it also gathers the Iowa data. The Maryland and Iowa overloads that take only
 * the stream read the club's member IDs from the state's K1 table, build the report object with
 * one partner per member, and pass it to the overload that draws the pages. Each drawing method
 * calls LoadLocations with its state code before any LocationX/LocationY lookup, creates one
 * Document bound to the caller's stream, and closes it at the end. The methods share the `club`
 * field, the loaded positions and the draft flags.
 */
using System;
using System.Data;
using com.lowagie.text.pdf;
using com.lowagie.text;
using JalmeTro.ClubAccounting;

using JalmeTro.Util;
using System.Collections;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF {
    public partial class PDFGenerator {
        /// <summary>
        /// Output order: the single instruction page, then the three Form 700 pages when i700 is
        /// not null, then member attachment pages with 13 rows each when K1s is not empty. K1s must
        /// not be null because its Count is read, and every element must be a C700K1_GA or the cast
        /// inside the loop throws InvalidCastException.
        /// </summary>
        public void GenerateGA(ReportTaxPrinter2011.C700GA i700, ArrayList K1s, ref java.io.ByteArrayOutputStream os) {
            // Called before any LocationX/LocationY lookup below, with the "ga" code that selects
            // Georgia's positions.
            LoadLocations("ga");
            PdfReader irs700Reader = new PdfReader(GetSByteFromResource("IRSForms.GA.700.pdf"));
            PdfReader irsAttachmentReader = new PdfReader(GetSByteFromResource("IRSForms.GA.Attachment.pdf"));
            PdfReader irsIRSReader = new PdfReader(GetSByteFromResource("IRSForms.GA.irs_ga.pdf"));

            // Page 1 of the 700 form sets the size of the document, so every output page,
            // including the instruction and attachment pages, gets that size.
            Document document = new Document(irs700Reader.getPageSizeWithRotation(1));
            
            // The writer is bound to the caller's stream before open; the finished PDF reaches os
            // only once document.close runs at the end.
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();

            // One content object serves the whole method: after each newPage, what is drawn on cb
            // lands on the new page.
            PdfContentByte cb = writer.getDirectContent();
            // setPageSize affects pages started by later newPage calls; here it repeats the size
            // the document was opened with.
            document.setPageSize(irs700Reader.getPageSizeWithRotation(1));

            // Imported pages are templates, so one import can be stamped onto several output
            // pages, as pageAttachment is for each attachment page.
            PdfImportedPage page1 = writer.getImportedPage(irs700Reader, 1);
            PdfImportedPage page2 = writer.getImportedPage(irs700Reader, 2);
            PdfImportedPage page3 = writer.getImportedPage(irs700Reader, 3);
            PdfImportedPage pageAttachment = writer.getImportedPage(irsAttachmentReader, 1);
            PdfImportedPage pageIRS = writer.getImportedPage(irsIRSReader, 1);

            BaseFont courierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false); 
            BaseFont courier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false); 

            // The instruction page is always first, even when i700 is null and K1s is empty. The
            // matrix 1,0,0,1,0,0 places the template unscaled at the page origin.
            document.newPage();
            cb.addTemplate(pageIRS, 1, 0, 0, 1, 0, 0);

            // With a null i700 the form pages are skipped, but the attachment pages below can
            // still be written.
            if (i700 != null) {
                document.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                // ShowDraftText runs inside the open text block and before setFontAndSize, so the
                // field text that follows is always Helvetica Bold 9 whatever font the draft text
                // left set.
                if (IsDraftGA) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9f);

                // The EIN goes through CUtils.formatEIN; the other text fields are printed exactly
                // as stored in i700.
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i700.f1_1), LocationX("club_ein"), LocationY("club_ein"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_2, LocationX("f1_2"), LocationY("f1_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_3, LocationX("f1_3"), LocationY("f1_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_4, LocationX("f1_4"), LocationY("f1_4"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_5, LocationX("f1_5"), LocationY("f1_5"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_6, LocationX("f1_6"), LocationY("f1_6"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_7, LocationX("f1_7"), LocationY("f1_7"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_9, LocationX("f1_9"), LocationY("f1_9"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_10, LocationX("f1_10"), LocationY("f1_10"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_addr, LocationX("old_addr"), LocationY("old_addr"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_name, LocationX("old_name"), LocationY("old_name"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_city, LocationX("old_city"), LocationY("old_city"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_state, LocationX("old_state"), LocationY("old_state"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_zip, LocationX("old_zip"), LocationY("old_zip"), 0);
                // The business code and the "Investment Club" label are fixed text, printed on
                // every return regardless of the data.
                cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("v525990"), LocationY("v525990"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "Investment Club", LocationX("investment_club"), LocationY("investment_club"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_18, LocationX("f1_18"), LocationY("f1_18"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_19, LocationX("f1_19"), LocationY("f1_19"), 0);

                // Amount fields are right-aligned, so each stored X coordinate marks where the
                // number ends, and numbers of different lengths line up on the right.
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_13, LocationX("f1_13"), LocationY("f1_13"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_14, LocationX("f1_14"), LocationY("f1_14"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_15, LocationX("f1_15"), LocationY("f1_15"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_16, LocationX("f1_16"), LocationY("f1_16"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_17, LocationX("f1_17"), LocationY("f1_17"), 0);
                // The text block is closed before the setCheckbox calls, which are all made
                // outside beginText/endText.
                cb.endText();
                // Each flag that is true draws a mark at its box; a false flag leaves the box
                // blank.
                if (i700.c1_1) {
                    setCheckbox(cb, LocationX("c1_1"), LocationY("c1_1"));
                }
                if (i700.c1_2) {
                    setCheckbox(cb, LocationX("c1_2"), LocationY("c1_2"));
                }
                if (i700.c1_3) {
                    setCheckbox(cb, LocationX("c1_3"), LocationY("c1_3"));
                }
                if (i700.c1_4) {
                    setCheckbox(cb, LocationX("c1_4"), LocationY("c1_4"));
                }
                if (i700.c1_6) {
                    setCheckbox(cb, LocationX("c1_6"), LocationY("c1_6"));
                }
                if (i700.c1_7) {
                    setCheckbox(cb, LocationX("c1_7"), LocationY("c1_7"));
                }
                if (i700.c1_8) {
                    setCheckbox(cb, LocationX("c1_8"), LocationY("c1_8"));
                }



                // Page 2 repeats the pattern: new page, template, a text block with optional draft
                // text, then fields.
                document.newPage();
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftGA) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9f);

                cb.showTextAligned(Element.ALIGN_LEFT, i700.f2_1, LocationX("f2_1"), LocationY("f2_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i700.f2_2), LocationX("f2_2"), LocationY("f2_2"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f2_5, LocationX("f2_5"), LocationY("f2_5"), 0);
                // Fixed text pointing the reader to the member list written on the attachment
                // pages further down.
                cb.showTextAligned(Element.ALIGN_LEFT, "See attachment", LocationX("see_attachment"), LocationY("see_attachment"), 0);
                cb.endText();

                document.newPage();
                cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftGA) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9f);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f2_6, LocationX("f2_6"), LocationY("f2_6"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, i700.f3_1, LocationX("f3_1"), LocationY("f3_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i700.f3_2), LocationX("f3_2"), LocationY("f3_2"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_3, LocationX("f3_3"), LocationY("f3_3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_4, LocationX("f3_4"), LocationY("f3_4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_5, LocationX("f3_5"), LocationY("f3_5"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_6, LocationX("f3_6"), LocationY("f3_6"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_7, LocationX("f3_7"), LocationY("f3_7"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_8, LocationX("f3_8"), LocationY("f3_8"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_9, LocationX("f3_9"), LocationY("f3_9"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_10, LocationX("f3_10"), LocationY("f3_10"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_11, LocationX("f3_11"), LocationY("f3_11"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_12, LocationX("f3_12"), LocationY("f3_12"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_13, LocationX("f3_13"), LocationY("f3_13"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_14, LocationX("f3_14"), LocationY("f3_14"), 0);
                cb.endText();
            }

            // One row is written per K1 entry; a K1 list with no entries writes no attachment page
            // at all.
            if (K1s.Count > 0) {
                document.newPage();
                cb.addTemplate(pageAttachment, 1, 0, 0, 1, 0, 0);

                // i is the 1-based row on the current attachment page and n the index into K1s.
                // Trace: n=0 gives i=1 on the page added just above; n=12 gives i=13, the last
                // row; n=13 raises i to 14, which resets it to 1 and starts a new page, so each
                // page holds 13 rows.
                int i = 0;
                for (int n = 0; n< K1s.Count; n++) {
                    ReportTaxPrinter2011.C700K1_GA k1 = (ReportTaxPrinter2011.C700K1_GA)K1s[n];

                    i++;
                    if (i == 14) {
                        i = 1;
                        document.newPage();
                        cb.addTemplate(pageAttachment, 1, 0, 0, 1, 0, 0);
                    }

                    // Each row opens its own text block, so the draft text is passed to
                    // ShowDraftText again for every row.
                    cb.beginText();
                    if (IsDraftGA) ShowDraftText(ref cb);
                    cb.setFontAndSize(helveticaBold, 9f);

                    // Row positions here are fixed numbers, not loaded locations. Each row sits
                    // (i-1)*46.7 points lower, truncated to int: row 2 drops 46, row 3 drops 93
                    // (93.4), row 13 drops 560 (560.4), putting its first line at 716-560=156. f1,
                    // f2, f3 and the SSN stack at y offsets 716, 705, 694 and 682 at x=100.
                    cb.showTextAligned(Element.ALIGN_LEFT, k1.f1, 100, 716 - (int)((i - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, k1.f2, 100, 705 - (int)((i - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, k1.f3, 100, 694 - (int)((i - 1) * 46.7), 0);
                    // The SSN is passed through CUtils.formatSSN before printing.
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(k1.f4), 100, 682 - (int)((i - 1) * 46.7), 0);
                    // f5 and f6 share the row's top line at x=350 and x=470.
                    cb.showTextAligned(Element.ALIGN_LEFT, k1.f5, 350, 716 - (int)((i - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, k1.f6, 470, 716 - (int)((i - 1) * 46.7), 0);

                    // The row number uses n, not i, so numbering keeps counting across attachment
                    // pages (the first row of page 2 is 14).
                    cb.showTextAligned(Element.ALIGN_LEFT, (n + 1) + "", 60, 700 - (int)((i - 1) * 46.7), 0);
                    cb.endText();
                }
            }

            // Closing the document completes the PDF in os; no page can be added after this.
            document.close();
        }


        /// <summary>
        /// Builds the Maryland 510 data for the current club: the report object comes from
        /// get510_MD, then each member listed for this club in the Maryland K1 table is added as a
        /// partner before the drawing overload is called with the same stream.
        /// </summary>
        public void GenerateMD(ref java.io.ByteArrayOutputStream os) {
            ReportTaxPrinter2011 rep510 = new ReportTaxPrinter2011(club);
            ReportTaxPrinter2011.C510MD md = rep510.get510_MD();

            // The table name carries club.DB.Prefix, while the club ID is passed as the @club
            // parameter, not concatenated into the SQL.
            IDbCommand cmd = club.DB.Cmd("select tmd2_member " +
                " from " + club.DB.Prefix + "ICA_TAX11_MD_K1 " +
                " where tmd2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);

            ArrayList arrMembers = new ArrayList();

            // All IDs are read and the reader is disposed before the per-member lookups run, so
            // those lookups never overlap with this open reader.
            using (IDataReader irdr = cmd.ExecuteReader()) {
                while (irdr.Read()) {
                    // The unboxing cast requires the column to come back as a 32-bit integer; any
                    // other type throws InvalidCastException.
                    arrMembers.Add((int)irdr["tmd2_member"]);
                }
            }

            // The query has no ORDER BY, so partner order, and with it the numbering on the
            // partner list and the order of K-1 pages, is whatever order the database returns.
            foreach (int member in arrMembers) {
                ReportTaxPrinter2011.C510record_MD md2 = rep510.get510record_MD(member);
                md.addPartner(md2.name, md2.address1, md2.city, md2.state, md2.zip, md2.ssn, md2.percent, md2.resident, md2.memId);
            }

            GenerateMD(md, ref  os);
        }

        /// <summary>
        /// Output order: the instruction page, then, when i510 is not null, the three 510 pages
        /// (the third being the partner list, repeated for every 16 partners), then two K-1 pages
        /// per partner. A null i510 yields only the instruction page.
        /// </summary>
        public void GenerateMD(ReportTaxPrinter2011.C510MD i510, ref java.io.ByteArrayOutputStream os) {
            LoadLocations("md");

            PdfReader form510Reader = new PdfReader(GetSByteFromResource("IRSForms.MD.510.pdf"));
            PdfReader form510K1Reader = new PdfReader(GetSByteFromResource("IRSForms.MD.510K-1.pdf"));
            PdfReader irsIRSReader = new PdfReader(GetSByteFromResource("IRSForms.MD.irs_md.pdf"));

            Document document = new Document(form510Reader.getPageSizeWithRotation(1));
            
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();

            PdfContentByte cb = writer.getDirectContent();
            document.setPageSize(form510Reader.getPageSizeWithRotation(1));

            PdfImportedPage page1 = writer.getImportedPage(form510Reader, 1);
            PdfImportedPage page2 = writer.getImportedPage(form510Reader, 2);
            PdfImportedPage page3 = writer.getImportedPage(form510Reader, 3);
            PdfImportedPage page510K11 = writer.getImportedPage(form510K1Reader, 1);
            PdfImportedPage page510K12 = writer.getImportedPage(form510K1Reader, 2);
            PdfImportedPage pageIRS = writer.getImportedPage(irsIRSReader, 1);

            BaseFont courierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont courier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            document.newPage();
            cb.addTemplate(pageIRS, 1, 0, 0, 1, 0, 0);

            if (i510 != null) {
                document.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMD) ShowDraftText(ref cb);
                // Page 1 uses 8 point text; the later pages use 9 point.
                cb.setFontAndSize(helveticaBold, 8f);

                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("p1_ein"), LocationY("p1_ein"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("p1_business_code"), LocationY("p1_business_code"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.residents + "", LocationX("p1_residents"), LocationY("p1_residents"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.non_residents + "", LocationX("p1_non_residents"), LocationY("p1_non_residents"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i510.non_residents + i510.residents) + "", LocationX("p1_non_residents_and_residents"), LocationY("p1_non_residents_and_residents"), 0);
                
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i510.line2, false), LocationX("p1_line2_int"), LocationY("p1_line2_int"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(i510.line2, false), LocationX("p1_line2_float"), LocationY("p1_line2_float"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i510.line4, false), LocationX("p1_line4_int"), LocationY("p1_line4_int"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(i510.line4, false), LocationX("p1_line4_float"), LocationY("p1_line4_float"), 0);

                // When the club has at least one non-resident partner the fixed text "705" is
                // printed in 12 point, and the size is set back to 8 point so any text after it
                // keeps the page's size.
                if (i510.non_residents > 0) {
                    cb.setFontAndSize(helveticaBold, 12f);
                    cb.showTextAligned(Element.ALIGN_LEFT, "705", LocationX("p1_705"), LocationY("p1_705"), 0);
                    cb.setFontAndSize(helveticaBold, 8f);
                }
                
                cb.endText();

                if (i510.c1_1) {
                    setCheckbox(cb, LocationX("p1_partnership"), LocationY("p1_partnership"));
                }
                if (i510.c1_2)
                {
                    setCheckbox(cb, LocationX("p1_llc"), LocationY("p1_llc"));
                }

                // The return-type flags are independent; any combination of them can be marked.
                if (i510.c2_1)
                {
                    setCheckbox(cb, LocationX("p1_name_change"), LocationY("p1_name_change"));
                }
                if (i510.c2_2) {
                    setCheckbox(cb, LocationX("p1_first_return"), LocationY("p1_first_return"));
                }
                if (i510.c2_3)
                {
                    setCheckbox(cb, LocationX("p1_final"), LocationY("p1_final"));
                }
                if (i510.c2_4)
                {
                    setCheckbox(cb, LocationX("p1_amended"), LocationY("p1_amended"));
                }


                document.newPage();
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMD) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9f);

                cb.showTextAligned(Element.ALIGN_LEFT, i510.phone, LocationX("p2_phone"), LocationY("p2_phone"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "MARYLAND", LocationX("p2_maryland"), LocationY("p2_maryland"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i510.years, LocationX("p2_years"), LocationY("p2_years"), 0);
                cb.endText();
                // The adjustment and pass-through questions are yes/no pairs: exactly one box of
                // each pair is marked, with false marking "no".
                if (i510.chb_adj) {
                    setCheckbox(cb, LocationX("p2_adj_yes"), LocationY("p2_adj_yes"));
                } else {
                    setCheckbox(cb, LocationX("p2_adj_no"), LocationY("p2_adj_no"));
                }

                if (i510.chb_passthrough)
                {
                    setCheckbox(cb, LocationX("p2_passthrough_yes"), LocationY("p2_passthrough_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("p2_passthrough_no"), LocationY("p2_passthrough_no"));
                }


                // The partner list page begins with the club name and EIN header, repeated on
                // every continuation page.
                document.newPage();
                cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                cb.setFontAndSize(helveticaBold, 9f);
                
                cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("b_club_name"), LocationY("b_club_name"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("b_club_ein"), LocationY("b_club_ein"), 0);

                // i is the 0-based row on the current list page. Trace: partners n=0..15 take rows
                // 0..15 of the first page; at n=16 i equals 16, resets to 0 and a fresh page is
                // started. Because the check runs at the top of the loop, exactly 16 partners fill
                // one page without adding an empty one.
                int i = 0;
                for (int n = 0; n < i510.getNumOfPartners(); n++) {
                    ReportTaxPrinter2011.C510record_MD members = i510.getPartner(n);

                    if (i == 16)
                    {
                        i = 0;
                        // The open text block is closed before newPage and a new one begun after,
                        // keeping each beginText/endText pair on a single page.
                        cb.endText();

                        document.newPage();
                        cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        cb.setFontAndSize(helveticaBold, 9f);
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("b_club_name"), LocationY("b_club_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("b_club_ein"), LocationY("b_club_ein"), 0);
                    }


                    int step;
                    // Row offset = i*b_step + b_step_shift, with both values read through
                    // LocationY and each part truncated to int separately. For example, with
                    // b_step 30 and b_step_shift 0, the third row (i=2) is drawn 60 points below
                    // the first; every field of the row subtracts the same step.
                    step = (int)(i * LocationY("b_step")) + (int)LocationY("b_step_shift");

                    cb.showTextAligned(Element.ALIGN_LEFT, (n + 1) + "", LocationX("b_number"), LocationY("b_number") - step, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, (members.name), LocationX("b_name"), LocationY("b_name") - step, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, (members.address1), LocationX("b_address1"), LocationY("b_address1") - step, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, (members.address2), LocationX("b_address2"), LocationY("b_address2") - step, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(members.ssn), LocationX("b_ssn"), LocationY("b_ssn") - step, 0);

                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(members.percent), LocationX("b_percent_int"), LocationY("b_percent_int") - step, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(members.percent), LocationX("b_percent_float"), LocationY("b_percent_float") - step, 0);

                    cb.endText();

                    // The resident mark uses the same row step, so it lines up with the partner's
                    // row.
                    if (members.resident) {
                        setCheckbox(cb, LocationX("b_resident_yes"), LocationY("b_resident_yes") - step);
                    } else {
                        setCheckbox(cb, LocationX("b_resident_no"), LocationY("b_resident_no") - step);
                    }

                    cb.beginText();
                    i++;
                }

                cb.endText();

                // Partners are visited in the same order as the list, each getting a filled first
                // K-1 page followed by the second K-1 page.
                for (int n = 0; n < i510.getNumOfPartners(); n++) {
                    ReportTaxPrinter2011.C510record_MD members = i510.getPartner(n);

                    document.newPage();
                    cb.addTemplate(page510K11, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(helveticaBold, 9f);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_city, LocationX("k1_club_city"), LocationY("k1_club_city"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_state, LocationX("k1_club_state"), LocationY("k1_club_state"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_zip, LocationX("k1_club_zip"), LocationY("k1_club_zip"), 0);
                    
                    cb.showTextAligned(Element.ALIGN_LEFT, members.name, LocationX("k1_member_name"), LocationY("k1_member_name"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, members.address1, LocationX("k1_member_address"), LocationY("k1_member_address"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, members.city, LocationX("k1_member_city"), LocationY("k1_member_city"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, members.state, LocationX("k1_member_state"), LocationY("k1_member_state"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, members.zip, LocationX("k1_member_zip"), LocationY("k1_member_zip"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(members.ssn), LocationX("k1_member_ssn"), LocationY("k1_member_ssn"), 0);
                    // The share is percent*100/line2, rounded to two decimals. Trace: percent 250
                    // and line2 1000 give 25.00. The share assumes line2 is not zero.
                    cb.showTextAligned(Element.ALIGN_LEFT, Math.Round(members.percent * 100 / i510.line2, 2).ToString("0.00"), LocationX("k1_member_percent"), LocationY("k1_member_percent"), 0);
                    // The amount is formatted with two decimals and the point replaced by three
                    // spaces so the cents fall in their own box: 250 prints as "250   00".
                    cb.showTextAligned(Element.ALIGN_RIGHT, members.percent.ToString("0.00").Replace(".", "   "), LocationX("k1_member_line_a1"), LocationY("k1_member_line_a1"), 0);
                    // The partner's portion of each interest amount is percent/line2 times the
                    // club total, rounded to cents. Trace: 250/1000*80 = 20, printed as "20   00";
                    // lines c1 uses gov_interest the same way.
                    cb.showTextAligned(Element.ALIGN_RIGHT, Math.Round(members.percent / i510.line2 * i510.tf_interest, 2).ToString("0.00").Replace(".", "   "), LocationX("k1_member_line_b1"), LocationY("k1_member_line_b1"), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, Math.Round(members.percent / i510.line2 * i510.gov_interest, 2).ToString("0.00").Replace(".", "   "), LocationX("k1_member_line_c1"), LocationY("k1_member_line_c1"), 0);

                    cb.endText();

                    if (members.resident)
                    {
                        setCheckbox(cb, LocationX("k1_member_resident_yes"), LocationY("k1_member_resident_yes"));
                    }
                    else
                    {
                        setCheckbox(cb, LocationX("k1_member_resident_no"), LocationY("k1_member_resident_no"));
                    }

                    // The second K-1 page is the blank template with an empty text block; no data
                    // is written on it.
                    document.newPage();
                    cb.addTemplate(page510K12, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(helveticaBold, 9f);
                    cb.endText();
                }

            }

            // Closing completes the PDF in os after the last K-1 page.
            document.close();
        }

        /// <summary>
        /// Gathers the Iowa 1065 data the same way as the Maryland loader: members listed for this
        /// club in the Iowa K1 table are looked up one by one and added as whole records before the
        /// drawing overload receives the result.
        /// </summary>
        public void GenerateIA(ref java.io.ByteArrayOutputStream os) {
            ReportTaxPrinter2011 rep1065 = new ReportTaxPrinter2011(club);
            ReportTaxPrinter2011.C1065IA md = rep1065.get1065_IA();

            IDbCommand cmd = club.DB.Cmd("select tia2_member " +
                " from " + club.DB.Prefix + "ICA_TAX11_IA_K1 " +
                " where tia2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);

            ArrayList arrMembers = new ArrayList();

            // As in the Maryland loader, all member IDs are collected and the reader disposed
            // before any get1065record_IA lookup runs.
            using (IDataReader irdr = cmd.ExecuteReader()) {
                while (irdr.Read()) {
                    arrMembers.Add((int)irdr["tia2_member"]);
                }
            }

            // Without an ORDER BY in the query, partner order is whatever order the database
            // returns the rows.
            foreach (int member in arrMembers) {
                ReportTaxPrinter2011.C1065record_IA md2 = rep1065.get1065record_IA(member);
                md.addPartner(md2);
            }

            GenerateIA(md, ref  os);
        }
    }
}
