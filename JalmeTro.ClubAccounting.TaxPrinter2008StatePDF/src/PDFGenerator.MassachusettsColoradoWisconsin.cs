/*
 * Produces state tax-return PDFs for Massachusetts, Colorado and Wisconsin by stamping text and
 * marks onto blank form pages loaded from embedded resources, writing the result into a
 * caller-supplied byte stream. Each drawing method imports its template pages into one PdfWriter.
 * For every output page it calls document.newPage, lays the imported page down as a template, and
 * then writes fields at fixed coordinates between beginText and endText. The Colorado and
 * Wisconsin entry points first read the club's member ids from the database and build report
 * objects through ReportTaxPrinter2008, then pass them to a drawing overload. Draft marking is
 * switched per state by IsDraftMA and IsDraftCO.
 */
using System;
using System.Data;
using System.Collections;
using com.lowagie.text;
using com.lowagie.text.pdf;
using JalmeTro.ClubAccounting;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF {
    public partial class PDFGenerator {

        /// <summary>
        /// Output order is a cover page, then (only when iF3 is non-null) four Form 3 pages and
        /// optional appendices A and B, then two pages per entry of K1s. The foreach casts every
        /// element to CK1_MA, so any other element type throws InvalidCastException, and a null K1s
        /// throws. An empty K1s adds no K-1 pages.
        /// </summary>
        public void GenerateMA(ReportTaxPrinter2008.CF3MA iF3, ArrayList K1s, ref java.io.ByteArrayOutputStream os) {
            // UseGridsForMA selects between two variants of the Form 3 and K-1 templates. The
            // cover and both appendices come in a single variant.
            PdfReader reader = new PdfReader(GetSByteFromResource(UseGridsForMA ? "IRSForms.MA.e_form3_grids.pdf" : "IRSForms.MA.e_form3.pdf"));
            PdfReader readerK1 = new PdfReader(GetSByteFromResource(UseGridsForMA ? "IRSForms.MA.e_k1_grids.pdf" : "IRSForms.MA.e_k1.pdf"));
            PdfReader readerCover = new PdfReader(GetSByteFromResource("IRSForms.MA.irs_ma.pdf"));
            PdfReader readerAppA = new PdfReader(GetSByteFromResource("IRSForms.MA.app_A.pdf"));
            PdfReader readerAppB = new PdfReader(GetSByteFromResource("IRSForms.MA.app_B.pdf"));

            Document document = new Document(reader.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();
            PdfContentByte cb = writer.getDirectContent();
            document.setPageSize(reader.getPageSizeWithRotation(1));
            // Each template page is imported into this writer once and reused by every addTemplate
            // call. The K-1 template is therefore shared by all partners instead of being copied
            // per partner.
            PdfImportedPage page1 = writer.getImportedPage(reader, 1);
            PdfImportedPage page2 = writer.getImportedPage(reader, 2);
            PdfImportedPage page3 = writer.getImportedPage(reader, 3);
            PdfImportedPage page4 = writer.getImportedPage(reader, 4);

            PdfImportedPage pageK1_1 = writer.getImportedPage(readerK1, 1);
            PdfImportedPage pageK1_2 = writer.getImportedPage(readerK1, 2);

            PdfImportedPage pageCover = writer.getImportedPage(readerCover, 1);
            PdfImportedPage pageA = writer.getImportedPage(readerAppA, 1);
            PdfImportedPage pageB = writer.getImportedPage(readerAppB, 1);

            // These are standard built-in fonts with CP1252 encoding and no embedding (the false
            // argument). Only Helvetica-Bold is drawn with in this method.
            BaseFont Courier_BoldFont_small = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont CourierFont_small = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont HelveticaFont_small = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            
                // The cover is written unconditionally, so the output has at least this page even
                // with a null iF3 and an empty K1s.
                document.newPage();
                cb.addTemplate(pageCover, 1, 0, 0, 1, 0, 0);
            

            //F3
            if (iF3 != null) {
                document.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);

                // ShowDraftText runs inside the open text block and before setFontAndSize. Because
                // the font is set after it, the fields below use 12pt Helvetica-Bold whatever font
                // the draft text selected.
                cb.beginText();
				if(IsDraftMA)
					ShowDraftText(ref cb);

                cb.setFontAndSize(HelveticaFont_small, 12);
                // Each Form 3 and K-1 page prints its own fixed header string at its own position,
                // and the string differs from page to page. Copy these strings exactly as written.
                cb.showTextAligned(Element.ALIGN_LEFT, "MA0800711248", 144, 649, 0);
                // The generation timestamp comes from the local clock, formatted with the current
                // culture's short date and time patterns. It is repeated at 110,62 on every
                // stamped Form 3 and K-1 page.
                cb.showTextAligned(Element.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), 110, 62, 0);                
                
                // The tax period is fixed to calendar year 2008 and written as MMDDYYYY strings.
                cb.showTextAligned(Element.ALIGN_LEFT, "01012008", 96, 613, 0);	//date_started
                cb.showTextAligned(Element.ALIGN_LEFT, "12312008", 182, 613, 0);	//date_ended

                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_name, 51, 566, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_ein, 289, 566, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_address, 51, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_city, 231, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_state, 409, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_zip, 432, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_date, 132, 506, 0);
                // Amounts are right-aligned at x 569, so each number ends at the column's right
                // edge and longer values extend to the left.
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.gross_income, true), 569, 422, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "Investment Club", 160, 410, 0);	//Line 6
                cb.showTextAligned(Element.ALIGN_LEFT, "1", 511, 314, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "000000", 529, 314, 0);
                // The partner count is converted to text by concatenating it to an empty string.
                cb.showTextAligned(Element.ALIGN_RIGHT, "" + iF3.num_of_partners, 569, 266, 0);
                cb.endText();

                // Checkmarks are drawn after endText because PDF does not allow path painting
                // inside a text object. Each flag that is true marks one fixed box on page 1.
                if (iF3.c1_1)
                    setCross(cb, 152, 493);
                if (iF3.c1_2)
                    setCross(cb, 217, 493);
                if (iF3.c1_3)
                    setCross(cb, 281, 493);
                if (iF3.c1_4)
                    setCross(cb, 353, 493);
                if (iF3.c1_5)
                    setCross(cb, 152, 481);
                if (iF3.c1_6)
                    setCross(cb, 138, 457);
                if (iF3.c1_7)
                    setCross(cb, 411, 385);
                if (iF3.c1_8)
                    setCross(cb, 447, 361);
                if (iF3.c1_9)
                    setCross(cb, 447, 349);
                if (iF3.c1_10)
                    setCross(cb, 447, 324);
                if (iF3.c1_12)
                    setCross(cb, 447, 301);

                // Pages 2 and 4 receive only the header string, the timestamp, the EIN and (on
                // page 4) the club name. Page 3 carries the income lines.
                document.newPage();
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);                
                cb.beginText();
				if(IsDraftMA)
					ShowDraftText(ref cb);
                cb.setFontAndSize(HelveticaFont_small, 12);
                cb.showTextAligned(Element.ALIGN_LEFT, "MA0800721248", 51, 637, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), 110, 62, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_ein, 55, 601, 0);
                cb.endText();

                document.newPage();
                cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);                
                cb.beginText();
				if(IsDraftMA)
					ShowDraftText(ref cb);
                cb.setFontAndSize(HelveticaFont_small, 12);
                cb.showTextAligned(Element.ALIGN_LEFT, "MA0800731248", 51, 637, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), 110, 62, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_ein, 55, 601, 0);
                
                // Unlike gross income on page 1, these amounts go through chopCents with false as
                // its second argument.
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.f15, false), 569, 566, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.f16, false), 569, 555, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.f17, false), 569, 542, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.f18, false), 569, 530, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.f19, false), 569, 517, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, chopCents(iF3.f22, false), 569, 494, 0);
                // A minus sign is added only when the negative flag is set and the value is
                // non-empty, so a blank line does not show a lone "-". For example, c23_neg true
                // and f23 "1500" gives "-" followed by chopCents("1500", false). A null f23 throws
                // at Length.
                cb.showTextAligned(Element.ALIGN_RIGHT, (iF3.c23_neg && iF3.f23.Length > 0 ? "-" : "") + chopCents(iF3.f23, false), 569, 482, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (iF3.c26_neg && iF3.f26.Length > 0 ? "-" : "") + chopCents(iF3.f26, false), 569, 422, 0);

                cb.endText();

                document.newPage();
                cb.addTemplate(page4, 1, 0, 0, 1, 0, 0);                
                cb.beginText();
				if(IsDraftMA)
					ShowDraftText(ref cb);
                cb.setFontAndSize(HelveticaFont_small, 12);
                cb.showTextAligned(Element.ALIGN_LEFT, "MA0800741248", 51, 637, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), 110, 62, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_ein, 55, 601, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_name, 55, 566, 0);
                cb.endText();

                // Appendix A is added only when f17 is non-empty, and Appendix B only when f18 is
                // non-empty. Both follow page 4 and come before any K-1. These pages show name and
                // EIN at 9pt and get no draft text.
                if (iF3.f17.Length > 0) {
                    document.newPage();
                    cb.addTemplate(pageA, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(HelveticaFont_small, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);
                    cb.endText();
                }
                if (iF3.f18.Length > 0) {
                    document.newPage();
                    cb.addTemplate(pageB, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(HelveticaFont_small, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);
                    cb.endText();
                }
            }


            //K1
            foreach (ReportTaxPrinter2008.CK1_MA iK1 in K1s) {
                // Each K-1 entry produces two pages, in list order, drawn on the shared K-1
                // templates imported above.
                document.newPage();
                cb.addTemplate(pageK1_1, 1, 0, 0, 1, 0, 0);
                
                cb.beginText();
				if(IsDraftMA)
					ShowDraftText(ref cb);
                cb.setFontAndSize(HelveticaFont_small, 12);
                cb.showTextAligned(Element.ALIGN_LEFT, "MA083K111248", 189, 649, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), 110, 62, 0);                
                
                cb.showTextAligned(Element.ALIGN_LEFT, "01012008", 96, 613, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "12312008", 182, 613, 0);

                cb.showTextAligned(Element.ALIGN_LEFT, iK1.name, 51, 566, 0);
                // The SSN passes through CUtils.formatSSN here and in the header of the second K-1
                // page.
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(iK1.ssn), 289, 566, 0);
                // The partner address is cut to its first 25 characters. For example, a
                // 30-character address prints characters 0 through 24. A null address throws.
                cb.showTextAligned(Element.ALIGN_LEFT, (iK1.address.Length <= 25 ? iK1.address : iK1.address.Substring(0, 25)), 51, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.city, 231, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.state, 409, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.zip, 432, 554, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.club_name, 51, 542, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.club_ein, 289, 542, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.club_address, 51, 530, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.club_city, 231, 530, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.club_state, 409, 530, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.club_zip, 432, 530, 0);
                // K-1 amounts are printed exactly as the strings are held, with no chopCents step
                // as on Form 3.
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f8, 569, 230, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f9, 569, 218, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f10, 569, 206, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f11, 569, 193, 0);	                
                cb.endText();

                if (iK1.c1_1)
                    setCross(cb, 122, 505);
                if (iK1.c1_2)
                    setCross(cb, 209, 505);
                if (iK1.c1_3)
                    setCross(cb, 109, 481);
                if (iK1.c1_4)
                    setCross(cb, 152, 481);

                document.newPage();
                cb.addTemplate(pageK1_2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
				if(IsDraftMA)
					ShowDraftText(ref cb);
                cb.setFontAndSize(HelveticaFont_small, 12);
                cb.showTextAligned(Element.ALIGN_LEFT, "MA083K121248", 51, 637, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), 110, 62, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(iK1.ssn), 55, 601, 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f14, 569, 554, 0);	                
                // Here only the boolean flag decides the minus sign. There is no emptiness check
                // on the value as there is on Form 3 page 3.
                cb.showTextAligned(Element.ALIGN_RIGHT, (iK1.c15 ? "-" : "") + iK1.f15, 569, 542, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, (iK1.c18 ? "-" : "") + iK1.f18, 569, 506, 0);	                
                
                cb.showTextAligned(Element.ALIGN_RIGHT, (iK1.c25 ? "-" : "") + iK1.f25, 569, 374, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, (iK1.c26 ? "-" : "") + iK1.f26, 569, 362, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, (iK1.c27 ? "-" : "") + iK1.f27, 569, 350, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f28, 569, 338, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f29, 569, 326, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, (iK1.c30 ? "-" : "") + iK1.f30, 569, 314, 0);	                

                // Rows 31 to 33 each have four parts. Parts 1 and 3 are right-aligned to end at x
                // 431 and x 525, and parts 2 and 4 are left-aligned to start at x 440 and x 533,
                // so each pair sits on either side of a small gap.
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f31_1, 431, 278, 0);	                
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.f31_2, 440, 278, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f31_3, 525, 278, 0);	                
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.f31_4, 533, 278, 0);	                

                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f32_1, 431, 266, 0);	                
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.f32_2, 440, 266, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f32_3, 525, 266, 0);	                
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.f32_4, 533, 266, 0);	                 

                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f33_1, 431, 254, 0);	                
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.f33_2, 440, 254, 0);	                
                cb.showTextAligned(Element.ALIGN_RIGHT, iK1.f33_3, 525, 254, 0);	                
                cb.showTextAligned(Element.ALIGN_LEFT, iK1.f33_4, 533, 254, 0);	                
                cb.endText();
            }

            // Closing the document writes the remaining PDF structure into os, and the caller
            // reads the bytes afterward.
            document.close();
        }
        
        /// <summary>
        /// Builds the Form 106 data from the report, adds one partner per member id stored for this
        /// club, then draws the PDF with the overload below. The query has no ORDER BY, so partners
        /// are added in whatever order the database returns.
        /// </summary>
        public void GenerateCO(ref java.io.ByteArrayOutputStream os) {
            //Fill club information
            ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club);
            ReportTaxPrinter2008.C106CO i106 = report.get106_CO(); 

            // The table name carries the club database prefix, and the club id is bound as the
            // @club parameter rather than concatenated into the SQL.
            IDbCommand cmd = club.DB.Cmd(
                    "select tco2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX08_CO_K1 " +
                    "  where tco2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);

            // Member ids are collected into a list first, and the reader is disposed by the using
            // block before any per-member get106record_CO call runs.
            System.Collections.ArrayList members = new System.Collections.ArrayList();
            using (IDataReader reader = cmd.ExecuteReader()) {
                while (reader.Read()) {
                    // The unboxing cast needs the column value to be an Int32. Any other type
                    // throws InvalidCastException.
                    members.Add((int)reader["tco2_member"]);
                }
            }

            foreach (int member in members) {
                ReportTaxPrinter2008.C106record_CO mem2 = report.get106record_CO(member);
                i106.addPartner(mem2.name, mem2.address1, mem2.address2, mem2.ssn, mem2.percent, mem2.memId);
            }

            GenerateCO(i106, ref os);
        }

        public void GenerateCO(ReportTaxPrinter2008.C106CO i106, ref java.io.ByteArrayOutputStream os) {
            PdfReader reader = new PdfReader(GetSByteFromResource("IRSForms.CO.f106.pdf"));
            PdfReader readerAtt = new PdfReader(GetSByteFromResource("IRSForms.CO.f106att.pdf"));
            PdfReader readerCover = new PdfReader(GetSByteFromResource("IRSForms.CO.irs_co.pdf"));

            Document document = new Document(reader.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();
            PdfContentByte cb = writer.getDirectContent();
            document.setPageSize(reader.getPageSizeWithRotation(1));

            PdfImportedPage page1 = writer.getImportedPage(reader, 1);
            PdfImportedPage page2 = writer.getImportedPage(readerAtt, 1);
            PdfImportedPage pageCover = writer.getImportedPage(readerCover, 1);

            BaseFont Courier_BoldFont_small = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont CourierFont_small = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont HelveticaFont_small = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            document.newPage();
            cb.addTemplate(pageCover, 1, 0, 0, 1, 0, 0);

            if (i106 != null) {
                document.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
				if(IsDraftCO)
					ShowDraftText(ref cb);
                // The fixed string at the top-left is drawn in 10pt Courier-Bold. Copy it exactly
                // as written.
                cb.setFontAndSize(Courier_BoldFont_small, 10);
                cb.showTextAligned(Element.ALIGN_LEFT, "1248", 45, 770, 0);

                cb.setFontAndSize(HelveticaFont_small, 8);
                cb.showTextAligned(Element.ALIGN_LEFT, i106.club_ein, 400, 570, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, i106.colorado_id, 400, 610, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, i106.club_name, 90, 620, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, i106.club_address, 90, 578, 0);                
                // City, state and ZIP are joined with single spaces and printed on one line.
                cb.showTextAligned(Element.ALIGN_LEFT, i106.club_city + " " + i106.club_state + " " + i106.club_zip, 90, 558, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, i106.date_started, 210, 504, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, "Finance", 160, 513, 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, "0", 300, 532, 0);              //SIC Code 1  
                cb.showTextAligned(Element.ALIGN_LEFT, "0", 300, 522, 0);              //SIC Code 2
                cb.showTextAligned(Element.ALIGN_LEFT, "" + i106.getNumOfPartners(), 270, 460, 0);

                // Amounts are numeric fields converted with CUtils.getIntPart before printing,
                // right-aligned at x 549.
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_2, false), 549, 415, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_3, false), 549, 403, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_4, false), 549, 391, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_5, false), 549, 379, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_6, false), 549, 367, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_7, false), 549, 355, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_8, false), 549, 343, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_9, false), 549, 320, 0);

                cb.endText();

                // The box at 227,547 is marked on every form. The final flag and the adjustment
                // flag each pick one box of a pair, so one box of each pair is always marked. The
                // amended box is marked only when its flag is true.
                setCheckbox(cb, 227, 547);
                if (i106.chb_final)
                    setCheckbox(cb, 155, 499);
                else
                    setCheckbox(cb, 198, 499);
                if (i106.chb_amended)
                    setCheckbox(cb, 50, 672);
                if (i106.chb_adj)
                    setCheckbox(cb, 202, 477);
                else
                    setCheckbox(cb, 237, 477);

                // The attachment lists partners at 16 per page. Continuation pages repeat the club
                // name and EIN but not the Courier header string, and no attachment page gets
                // draft text.
                document.newPage();
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                cb.setFontAndSize(Courier_BoldFont_small, 10);
                cb.showTextAligned(Element.ALIGN_LEFT, "1248", 45, 770, 0);

                cb.setFontAndSize(HelveticaFont_small, 9);
                cb.showTextAligned(Element.ALIGN_LEFT, i106.club_name, 120, 770, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i106.club_ein, 420, 770, 0);

                // i counts the rows already on the current attachment page. When it reaches 16 it
                // resets to 0 and a fresh attachment page is started before the next partner is
                // drawn.
                int i = 0;
                for (int numPartner = 0; numPartner < i106.getNumOfPartners(); numPartner++) {
                    ReportTaxPrinter2008.C106record_CO iRecord = i106.getPartner(numPartner);
                    if (i == 16) {
                        i = 0;
                        cb.endText();
                        document.newPage();
                        cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        cb.setFontAndSize(HelveticaFont_small, 9);
                        cb.showTextAligned(Element.ALIGN_LEFT, i106.club_name, 120, 770, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, i106.club_ein, 420, 770, 0);
                    }
                    int newY = i * 36;
                    cb.showTextAligned(Element.ALIGN_LEFT, iRecord.name, 60, 643 - newY, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, iRecord.address1, 60, 630 - newY, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, iRecord.address2, 60, 620 - newY, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(iRecord.ssn), 315, 630 - newY, 0);
                    // The percent is rounded to three places and then formatted with two decimals.
                    // For example, 33.3333 prints as "33.33".
                    cb.showTextAligned(Element.ALIGN_RIGHT, Math.Round(iRecord.percent, 3).ToString("0.00"), 465, 630 - newY, 0);
                    cb.endText();
                    cb.beginText();
                    i++;
                }
                cb.endText();

                // These extra pages use no template. Text is drawn directly on a blank page at
                // 12pt and 9pt, one page per partner.
                if (i106.f1_9 != 0) {//Print C106att2 if needed
                    for (int numPartner = 0; numPartner < i106.getNumOfPartners(); numPartner++) {
                        ReportTaxPrinter2008.C106record_CO iRecord = i106.getPartner(numPartner);
                        document.newPage();
                        cb.beginText();
                        cb.setFontAndSize(HelveticaFont_small, 12);

                        cb.showTextAligned(Element.ALIGN_LEFT, "Additional Information for Use in Preparing 2008 CO Form 104", 50, 750, 0);
                        cb.setFontAndSize(HelveticaFont_small, 9);
                        cb.showTextAligned(Element.ALIGN_LEFT, "CLUB NAME : " + i106.club_name, 50, 730, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "CLUB ADDRESS : " + i106.club_address + " " + i106.club_city + " " + i106.club_state + " " + i106.club_zip, 50, 710, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "CLUB TAX ID : " + i106.club_ein, 50, 690, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "TAX YEAR : 2008", 50, 670, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "TAX FORM : 106", 50, 650, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "PARTNER NAME: " + iRecord.name, 50, 580, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "PARTNER ADDRESS: " + iRecord.address1 + " " + iRecord.address2, 50, 560, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "PARTNER SSN: " + CUtils.formatSSN(iRecord.ssn), 50, 540, 0);
                        // Each partner's share is percent × total / 100, rounded to two places.
                        // For example, 25 percent of an f1_3 of 1000 prints "250.00".
                        cb.showTextAligned(Element.ALIGN_LEFT, "Municipal interest from sources outside of Colorado (report on Form 104, line 3): " + Math.Round(iRecord.percent * i106.f1_3 / 100.0, 2).ToString("0.00"), 50, 520, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "US government interest (report on Form 104, line 6): " + Math.Round(iRecord.percent * i106.f1_6 / 100.0, 2).ToString("0.00"), 50, 500, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "Colorado source capital gain (report on Form 104, line 9): " + Math.Round(iRecord.percent * i106.ex_colorado_gain / 100.0, 2).ToString("0.00"), 50, 480, 0);
                        cb.endText();
                    }
                }
            }
            document.close();
        }

        /// <summary>
        /// Wraps a single member id in a list. A member of 0 leaves the list empty, which the
        /// overload below treats as every member of the club.
        /// </summary>
        public void GenerateWI(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os) {
            ArrayList members = new ArrayList();
            if (member != 0) {
                members.Add(member);
            }
            GenerateWI(Generate1065, GenerateK1s, members, ref os);
        }
        /// <summary>
        /// The members list passed in is changed in place. It is filled with every member id of the
        /// club when it is empty and either form is requested, and it is cleared when neither is
        /// requested.
        /// </summary>
        public void GenerateWI(bool Generate1065, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os) {

            ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club);
            // The 1065 data is built only when requested. Otherwise null is passed on to the
            // drawing overload.
            ReportTaxPrinter2008.C1065WI i1065WI = Generate1065 ? report.get1065_WI() : null;

            if (GenerateK1s || Generate1065) {
                if (members.Count == 0) {
                    IDbCommand cmd = club.DB.Cmd(
					    "select twi2_member " +
					    "  from " + club.DB.Prefix + "ICA_TAX08_WI_K1 " +
					    "  where twi2_club = @club");
				    club.DB.Param(cmd, "@club", club.ID);

				    using (IDataReader reader = cmd.ExecuteReader()) {
					    while (reader.Read()) {
						    members.Add((int)reader["twi2_member"]);
					    }
				    }
                }
            } else {
                members.Clear();
            }
            
            System.Collections.ArrayList K1s = new System.Collections.ArrayList();
            // One K-1 object is fetched through report.getK1_WI for each member id, in list order,
            // whether or not K-1s are requested.
            foreach (int mem in members) {
                ReportTaxPrinter2008.CK1_WI i1 = report.getK1_WI(mem);
                if (!GenerateK1s)
                    i1.print = false; //This way we will have 0-element array and all checks will work fine
                K1s.Add(i1);
            }

            // The Wisconsin data and the K-1 list go to the drawing overload, which receives a
            // null form object when Generate1065 is false.
            GenerateWI(i1065WI, K1s, ref os);
        }
    }
}
