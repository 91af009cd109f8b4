/*
 * Builds a multi-page PDF by stamping pages of embedded PDF templates as backgrounds and drawing
 * field values over them, at coordinates that are either looked up by key or written into the
 * code. GenerateCA imports every template page up front and then emits pages in a fixed order: the
 * irs_ca template page, four main-form pages when i565 is present, one page when iSchedD is
 * present, three pages for each entry of K1s, and then paged record lists for iSchedD.ltcgRecords
 * and for the i4f, i10, i22 and i23 record sets. One direct-content layer, cb, is shared by every
 * page. Each page follows the same order: newPage, addTemplate, a beginText/endText block for
 * text, and then checkbox marks drawn after the block closes. Closing the document at the end
 * writes the finished PDF into the caller's stream.
 */
using System.Data.OleDb;
using System.Collections;
using JalmeTro.ClubAccounting;
using java.io;
using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
public partial class PDFGenerator
{
    /// <summary>
    /// i565 and iSchedD may each be null, which skips their pages. K1s is enumerated
    /// unconditionally, so a null list raises NullReferenceException, and an empty list simply adds
    /// no per-entry pages. The foreach casts each element to C565K1, so an element of any other
    /// type raises InvalidCastException. All output goes through os; the stream is not replaced,
    /// and it holds the PDF bytes once document.close runs at the end.
    /// </summary>
    public void GenerateCA(ReportTaxPrinter2008.C565 i565, ReportTaxPrinter2008.CSchedD iSchedD, ArrayList K1s, ref ByteArrayOutputStream os)
    {
        // Called before any LocationX/LocationY lookup. Those lookups take string keys such as
        // "f1_1" or "iclubid_p1" and supply the positions used on the keyed pages below.
        LoadLocations("ca");

        // Each template is parsed from an embedded resource before anything is written. All seven
        // are loaded even when the sections that use them are skipped, so a missing resource fails
        // the whole call.
        PdfReader rFrm565 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565.pdf"));
        PdfReader rFrm565aux1 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565aux1.pdf"));
        PdfReader rFrm565aux2 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565aux2.pdf"));
        PdfReader rFrmSchedD = new PdfReader(GetSByteFromResource("IRSForms.CA.f565sd.pdf"));
        PdfReader rFrmSchedDAtt = new PdfReader(GetSByteFromResource("IRSForms.CA.f565sdAtt.pdf"));
        PdfReader rFrmK1 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565k1.pdf"));
        PdfReader rFrmIRS_ca = new PdfReader(GetSByteFromResource("IRSForms.CA.irs_ca.pdf"));

        // The output page size is taken from page 1 of the main form, and every later page keeps
        // that size. getInstance binds the document to os, so all content is streamed into the
        // caller's buffer.
        Document document = new Document(rFrm565.getPageSizeWithRotation(1));
        PdfWriter writer = PdfWriter.getInstance(document, os);

        document.open();
        // cb is fetched once and reused after every newPage. Whatever is drawn through it lands on
        // the page that is current at that moment.
        PdfContentByte cb = writer.getDirectContent();

        document.setPageSize(rFrm565.getPageSizeWithRotation(1));

        // Each imported page is taken once and can be stamped any number of times. The K1 pages
        // are reused for every K1 entry, and the aux pages are reused for every overflow page of
        // the record lists.
        PdfImportedPage pFrm565P1 = writer.getImportedPage(rFrm565, 1);
        PdfImportedPage pFrm565P2 = writer.getImportedPage(rFrm565, 2);
        PdfImportedPage pFrm565P3 = writer.getImportedPage(rFrm565, 3);
        PdfImportedPage pFrm565P4 = writer.getImportedPage(rFrm565, 4);
		
        PdfImportedPage pFrmK1P1 = writer.getImportedPage(rFrmK1, 1);
        PdfImportedPage pFrmK1P2 = writer.getImportedPage(rFrmK1, 2);
        PdfImportedPage pFrmK1P3 = writer.getImportedPage(rFrmK1, 3);

        PdfImportedPage pFrm565AuxP1 = writer.getImportedPage(rFrm565aux1, 1);
        PdfImportedPage pFrm565Aux2P1 = writer.getImportedPage(rFrm565aux2, 1);
        PdfImportedPage pFrmSchedD = writer.getImportedPage(rFrmSchedD, 1);
        PdfImportedPage pFrmSchedDAtt = writer.getImportedPage(rFrmSchedDAtt, 1);
        PdfImportedPage pFrmIRS = writer.getImportedPage(rFrmIRS_ca, 1);

        // Standard Type1 fonts with Cp1252 encoding. The false argument means they are not
        // embedded. Courier-Bold (bf) is used for amounts and titles, plain Courier for the keyed
        // "131" text and list rows, and Helvetica-Bold for most filled fields.
        BaseFont bf = BaseFont.createFont("Courier-Bold", "Cp1252", false);
        BaseFont normalCourier = BaseFont.createFont("Courier", "Cp1252", false);
        BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

        // The irs_ca template page goes out before any conditional section and has nothing drawn
        // on it, so the PDF contains at least this page even when every input is null or empty.
        document.newPage();
        // The identity matrix (1,0,0,1) at offset (0,0) lays the imported page unscaled at the
        // page origin. Text and marks drawn afterwards appear on top of it.
        cb.addTemplate(pFrmIRS, 1, 0, 0, 1, 0, 0);

        //page 1
        if(i565 != null)
        {
            // The four main-form pages are produced only together, and only when i565 is non-null.
            // Page 1 takes every field position from the keyed location table; pages 2 to 4 use
            // coordinates written in the code.
            document.newPage();
            cb.addTemplate(pFrm565P1, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
			
	        // The literal is drawn in 12pt Courier at a keyed spot. The same step, with a
	        // different key, opens every form page in this method.
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_p1"),LocationY("iclubid_p1"),0);
		
            // Runs while the text block is still open and the font is 12pt Courier. The font is
            // set again on the next line, so any font that ShowDraftText selects does not carry
            // over to the field values.
            if(IsDraftCA) this.ShowDraftText(ref cb);

            cb.setFontAndSize(helveticaBold, 9F);

            // The first three fields are centred on their keyed point, and the others are
            // left-aligned from it. If a key's position changes, the alignment decides whether the
            // point is the middle or the start of the text.
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.f1_1, LocationX("f1_1"), LocationY("f1_1"),0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.f1_2, LocationX("f1_2"), LocationY("f1_2"),0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.f1_3, LocationX("f1_3"), LocationY("f1_3"),0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_4, LocationX("f1_4"), LocationY("f1_4"),0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_5, LocationX("f1_5"), LocationY("f1_5"),0);
			
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_7, LocationX("f1_7"), LocationY("f1_7"),0);
            // The second argument to getExtendedString differs by field (3 for f1_58 and f1_60, 2
            // for f1_9). Keep each value paired with its field.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(i565.f1_58,3), LocationX("f1_58"), LocationY("f1_58"),0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(i565.f1_9,2), LocationX("f1_9"), LocationY("f1_9"),0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(i565.f1_60,3), LocationX("f1_60"), LocationY("f1_60"),0);
            // A fixed literal is written at the keyed "state" position on every run; no field from
            // i565 feeds it.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"C  A",LocationX("state"),LocationY("state"),0);	

            cb.endText();

            // Checkbox marks are drawn only after endText, outside the text block. Each flag that
            // is false simply leaves its box empty.
            if(i565.c1_1) setCheckbox(cb,LocationX("c1_1"),LocationY("c1_1"));
            if(i565.c1_2) setCheckbox(cb,LocationX("c1_2"), LocationY("c1_2"));
            if(i565.c1_3) setCheckbox(cb,LocationX("c1_3"), LocationY("c1_3"));
            if(i565.c1_4) setCheckbox(cb,LocationX("c1_4"), LocationY("c1_4"));
            if(i565.c1_7) setCheckbox(cb,LocationX("c1_7"), LocationY("c1_7"));

            //page2
            document.newPage();
            // From page 2 on, positions are fixed numbers instead of table keys, so moving a field
            // means editing the coordinate here.
            cb.addTemplate(pFrm565P2, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_p2"),LocationY("iclubid_p2"),0);
		
            if(IsDraftCA) this.ShowDraftText(ref cb);

            cb.setFontAndSize(helveticaBold, 9F);

            // Every row on page 2 is lifted by this shift. For example, f2_18 is drawn at y = 436
            // + 28 = 464, and f1_15 at 410 + 28 = 438.
            int iOffset=28;

            // The header name and the formatted EIN sit at y=765, at x=120 and x=430. Pages 3 and
            // 4 repeat this header with their own fields.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f2_201,120,765 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(i565.f2_202),430,765,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f2_18,200,436 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_15,540,410 + iOffset,0);
            cb.endText();

            // These three boxes share x=80. With the shift, c2_10 lands at y=542, c2_13 at 483 and
            // c2_15 at 470.
            if(i565.c2_10) setCheckbox(cb,80, 514 + iOffset);
            if(i565.c2_13) setCheckbox(cb,80, 455 + iOffset);
            if(i565.c2_15) setCheckbox(cb,80, 442 + iOffset);

            // Both derived offsets are added to y coordinates: iOffsetX = -1 + 28 = 27 and
            // iOffsetY = -61 + 28 = -33. For example, c2_40 lands at 386 + 27 = 413.
            int iOffsetX=-1 + iOffset;
            int iOffsetY=-61 + iOffset;

            // c2_40 to c2_48 fill the column at x=525, and c2_60 to c2_68 fill the column at x=557
            // on the same rows. A row's two boxes must use the same y to stay side by side.
            if(i565.c2_40) setCheckbox(cb,525, 386 + iOffsetX);
            if(i565.c2_41) setCheckbox(cb,525, 374 + iOffsetX);
            if(i565.c2_42) setCheckbox(cb,525, 362 + iOffsetX);
            if(i565.c2_43) setCheckbox(cb,525, 350 + iOffsetX);
            if(i565.c2_44) setCheckbox(cb,525, 338 + iOffsetX);
            if(i565.c2_45) setCheckbox(cb,525, 320 + iOffsetX);
            if(i565.c2_46) setCheckbox(cb,525, 302 + iOffsetX);
            if(i565.c2_47) setCheckbox(cb,525, 290 + iOffsetX);
            // These two marks are drawn on every run, with no flag from i565. They land at x=557,
            // y = 305 - 33 = 272 and y = 286 - 33 = 253.
            setCheckbox(cb,557, 305 + iOffsetY);
            setCheckbox(cb,557, 286 + iOffsetY);
            if(i565.c2_48) setCheckbox(cb,525, 272 + iOffsetX);
            // Rows from c2_49 downward subtract another 12 points. For example, c2_49 lands at 254
            // - 33 - 12 = 209, and c2_54 at 194 - 45 = 149.
            if(i565.c2_49) setCheckbox(cb,525, 254 + iOffsetY-12);
            if(i565.c2_50) setCheckbox(cb,525, 242 + iOffsetY-12);
            if(i565.c2_51) setCheckbox(cb,525, 230 + iOffsetY-12);
            if(i565.c2_52) setCheckbox(cb,525, 218 + iOffsetY-12);
            if(i565.c2_53) setCheckbox(cb,525, 206 + iOffsetY-12);
            if(i565.c2_54) setCheckbox(cb,525, 194 + iOffsetY-12);
            // Three more unconditional marks at x=557: y = 170 - 45 = 125, 158 - 45 = 113 and 146
            // - 45 = 101.
            setCheckbox(cb,557, 170 + iOffsetY-12);
            setCheckbox(cb,557, 158 + iOffsetY-12);
            setCheckbox(cb,557, 146 + iOffsetY-12);
            // This second column mirrors the first row for row. For example, c2_60 shares y=413
            // with c2_40, and c2_69 shares y=209 with c2_49.
            if(i565.c2_60) setCheckbox(cb,557, 386 + iOffsetX);
            if(i565.c2_61) setCheckbox(cb,557, 374 + iOffsetX);
            if(i565.c2_62) setCheckbox(cb,557, 362 + iOffsetX);
            if(i565.c2_63) setCheckbox(cb,557, 350 + iOffsetX);
            if(i565.c2_64) setCheckbox(cb,557, 338 + iOffsetX);
            if(i565.c2_65) setCheckbox(cb,557, 320 + iOffsetX);
            if(i565.c2_66) setCheckbox(cb,557, 302 + iOffsetX);
            if(i565.c2_67) setCheckbox(cb,557, 290 + iOffsetX);
            if(i565.c2_68) setCheckbox(cb,557, 272 + iOffsetX);
            if(i565.c2_69) setCheckbox(cb,557, 254 + iOffsetY-12);
            if(i565.c2_70) setCheckbox(cb,557, 242 + iOffsetY-12);
            if(i565.c2_71) setCheckbox(cb,557, 230 + iOffsetY-12);
            if(i565.c2_72) setCheckbox(cb,557, 218 + iOffsetY-12);
            if(i565.c2_73) setCheckbox(cb,557, 206 + iOffsetY-12);
            if(i565.c2_74) setCheckbox(cb,557, 194 + iOffsetY-12);
            // The last two unconditional marks land at y = 144 - 33 - 25 = 86 and y = 144 - 33 -
            // 45 = 66.
            setCheckbox(cb,557, 144 + iOffsetY-25);
            setCheckbox(cb,557, 144 + iOffsetY-45);

            //page3
            document.newPage();
            // Page 3 holds the money amounts, drawn in three columns whose right edges are x=416
            // and x=480 and whose centre point is x=561.
            cb.addTemplate(pFrm565P3, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_p3"),LocationY("iclubid_p3"),0);
		
            if(IsDraftCA) this.ShowDraftText(ref cb);

            cb.setFontAndSize(helveticaBold, 9F);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f3_201,120,765 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(i565.f3_202),430,765,0);
            // Everything after the header is drawn in 9pt Courier-Bold. Its fixed-width glyphs
            // keep right-aligned figures lined up in a column.
            cb.setFontAndSize(bf, 9F);

            // This offset lifts every page-3 row by 14 points. For example, the first amount row
            // sits at 627 + 14 = 641.
            iOffset=14;
            // The two fields are joined with a period before being passed to notEmpty. The result
            // is right-aligned, so its last character ends at x=416; the "c" variants end at
            // x=480.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_11 + "." + i565.f3_12), 416,627 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_13 + "." + i565.f3_14), 416,614 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_11c + "." + i565.f3_12c), 480,627 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_13c + "." + i565.f3_14c), 480,614 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_17 + "." + i565.f3_18), 416,590 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_19 + "." + i565.f3_20), 416,579 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_21 + "." + i565.f3_22), 416,542 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_29 + "." + i565.f3_30), 416,482 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_33 + "." + i565.f3_34), 416,422 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_55 + "." + i565.f3_56), 416,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_55c + "." + i565.f3_56c), 480,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_57 + "." + i565.f3_58), 416,170 + iOffset,0);

            // Calls are not in top-to-bottom order. Rows are placed only by their y values, such
            // as 242, 230 and 218 (plus 14), so reordering these lines changes nothing on the
            // page.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_91 + "." + i565.f3_92), 416,242 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_91c + "." + i565.f3_92c), 480,242 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_93c + "." + i565.f3_94c), 480,230 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_95 + "." + i565.f3_96), 416,218 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_97 + "." + i565.f3_98), 416,206 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_99 + "." + i565.f3_100), 416,194 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f4_1 + "." + i565.f4_2), 416,134 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f4_1c + "." + i565.f4_2c), 480,134 + iOffset,0);

            // These two values are drawn as they are, with no notEmpty or braceToChar step,
            // right-aligned to x=310 at y=112 and y=100.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,i565.f4_4, 310,98 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,i565.f4_10, 310,86 + iOffset,0);

            // Each total is drawn in two halves that meet at x=561. The first is right-aligned so
            // it ends there, and the second is left-aligned so it starts there. The extra
            // arguments "-" and true are passed only to the first half of each pair.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_11t,"-",true), 561,627 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_12t), 561,627 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_13t,"-",true), 561,614 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_14t), 561,614 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_17,"-",true), 561,590 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_19,"-",true), 561,579 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_18), 561,590 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_20), 561,579 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_21,"-",true), 561,542 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_22), 561,542 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_29,"-",true), 561,482 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_30), 561,482 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_33,"-",true), 561,422 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_34), 561,422 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_55t,"-",true), 561,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_56t), 561,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_57,"-",true), 561,170 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_58), 561,170 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_91t,"-",true), 561,242 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_92t), 561,242 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_93t,"-",true), 561,230 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_94t), 561,230 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_95,"-",true), 561,218 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_96), 561,218 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_97,"-",true), 561,206 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_98), 561,206 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_99,"-",true), 561,194 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_100), 561,194 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f4_1t,"-",true), 561,134 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f4_2t), 561,134 + iOffset,0);
			
            // Page 3 has no checkboxes, so the text block is the only content after the template.
            cb.endText();

            //page4
            document.newPage();
            // Page 4 carries only the keyed literal, the optional draft text and the repeated
            // header, over the stamped template.
            cb.addTemplate(pFrm565P4, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_p4"),LocationY("iclubid_p4"),0);
		
            if(IsDraftCA) this.ShowDraftText(ref cb);

            cb.setFontAndSize(helveticaBold, 9F);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f4_201,120,765 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(i565.f4_202),430,765,0);
			
            cb.endText();
        }

        //Page5
        if(iSchedD!=null)
        {
            // This single page is emitted whenever iSchedD is non-null, even if ltcgRecords is
            // empty. The matching attachment pages further down also require at least one record.
            document.newPage();
            cb.addTemplate(pFrmSchedD, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
			
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_d"),LocationY("iclubid_d"),0);
				
            if(IsDraftCA) this.ShowDraftText(ref cb);

            cb.setFontAndSize(helveticaBold, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,iSchedD.club_name,40,695 ,0);
            // The two tin pieces meet near x=501. tin0 ends at 501 and tin1 begins at 502, leaving
            // a one-point gap between them.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,getExtendedString(iSchedD.tin0,3),501,695 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(iSchedD.tin1,3),502,695 ,0);

            cb.setFontAndSize(normalCourier, 10F);
            // A fixed note is centred at (130,635) on every run. The record details themselves go
            // on the attachment pages emitted after the K1 pages.
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,"See attachment", 130,635 ,0);
            cb.setFontAndSize(normalCourier, 9F);
            // All three totals are right-aligned to x=560. From the top of the page they run
            // ltcg_all (y=540), gain_dis (502) and gains_all (480), which is not the order of
            // these calls.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,iSchedD.gains_all, 560, 480, 0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,iSchedD.gain_dis,560, 502, 0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,iSchedD.ltcg_all,560, 540, 0);

            cb.endText();
        }

        //K1 Pages

        int intCount=0;

        // Each entry produces three pages in a row, so N entries add 3N pages between the iSchedD
        // page and the attachments.
        foreach(ReportTaxPrinter2008.C565K1 k1 in K1s) 
        {
            //page 1
            document.newPage();
            cb.addTemplate(pFrmK1P1, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_k1_p1"),LocationY("iclubid_k1_p1"),0);
				
            if(IsDraftCA) this.ShowDraftText(ref cb);
			
            cb.setFontAndSize(helveticaBold, 9F);

            // K1 fields use fixed coordinates, unlike page 1 of the main form. The formatted SSN
            // sits at (180,697), level with the EIN at x=470.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatSSN(k1.f1_6),180,697 ,0);

            // f1_7 to f1_9 are stacked at x=50 with 17-point spacing (672, 655, 638). f1_10 to
            // f1_12 form a second block at x=320.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.f1_7,50,672 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.f1_8,50,655 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.f1_9,50,638 ,0);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.f1_10,320,665 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.f1_11,320,648 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.f1_12,320,633,0);

            // The two fields are joined before formatting, so formatEIN receives a single combined
            // value.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(k1.f1_4 + k1.f1_5),470,697 ,0);
            cb.setFontAndSize(normalCourier, 8F);

            // Amounts from here on use 9pt Courier-Bold. Its fixed-width glyphs keep the
            // right-aligned columns ending at x=186 and x=272 lined up.
            cb.setFontAndSize(bf, 9F);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1.f1_13,186,499,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1.f1_14,186,488,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1.f1_15,186,476,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1.f1_16,272,499 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1.f1_17,272,488 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1.f1_18,272,476 ,0);

            // This variable belongs to the loop body and is separate from the one in the i565
            // block. It lifts rows by 15; for example, f1_33 is drawn at y = 275 + 15 = 290.
            int iOffset = 15;
            // setBraces values are right-aligned to x=315 and, for the "c" fields, to x=380.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_33),315,275 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_33c),380,275 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_34),315,258 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_34c),380,258 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_36),315,221 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_38),315,205 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_39),315,127 + iOffset,0);

            // Each total is split into two halves. getIntPart ends at x=465 and getFloatPart
            // starts at x=466, so the halves sit one point apart on the same row. Rows that use a
            // "t" field take both halves from that field.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_33t, false, false, true),465, 275 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_34t, false, false, true),465, 258 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_36, false, false, true), 465, 221 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_38, false, false, true), 465, 205 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_39, false, false, true), 465, 127 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_33t),466,275 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_34t),466,258 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_36),466,221 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_38),466,205 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_39),466,127 + iOffset,0);
            cb.endText();

            // Drawn after endText. c1_1 and c1_3 share the row at y=620, and c1_7 to c1_10 are
            // marked by flag. The three marks at (60,597), (281,558) and (569,522) are drawn for
            // every entry regardless of its data.
            if(k1.c1_1) setCheckbox(cb,126,620);
            if(k1.c1_3) setCheckbox(cb,216,620);

            setCheckbox(cb,60,597);
            setCheckbox(cb,281,558);
            setCheckbox(cb,569,522);

            if(k1.c1_7) setCheckbox(cb,333,502);
            if(k1.c1_8) setCheckbox(cb,455,502);
            if(k1.c1_9) setCheckbox(cb,516,491);
            if(k1.c1_10) setCheckbox(cb,558,491);

            //page 2
            document.newPage();
            // Page 2 of each entry follows the same stamp, literal and draft sequence, then places
            // the name and amounts.
            cb.addTemplate(pFrmK1P2, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
	        cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_k1_p2"),LocationY("iclubid_k1_p2"),0);
			
            if(IsDraftCA) this.ShowDraftText(ref cb);

            cb.setFontAndSize(helveticaBold, 9F);
            // The shift now lowers rows by 2 points. For example, f1_43 is drawn at 663 - 2 = 661.
            iOffset = -2;
            // userName is placed in Helvetica-Bold at (330,765) on both page 2 and page 3 of each
            // entry.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.userName, 330,765 ,0);
            cb.setFontAndSize(bf, 9F);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_43),315,663 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f1_45),315,579 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_2),315,143 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_2c),380,143 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_3),315,130 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_27),315,249 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_27c),380,249 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_28c),380,225 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_29),315,201 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_30),315,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1.f2_31),315,156 + iOffset,0);


            // The int/float halves meet at 465/466, as on page 1. For the f2_2, f2_27 and f2_28
            // rows, the split is taken from their "t" variants, not from the setBraces fields at
            // x=315 and x=380.
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_43, false, false, true),465,663 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f1_45, false, false, true),465,579 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_2t, false, false, true),465,143 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_3, false, false, true),465,130 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_29, false, false, true),465,201 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_30, false, false, true),465,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_31, false, false, true),465,156 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_27t, false, false, true),465,249 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1.f2_28t, false, false, true),465,225 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_43),466,663 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f1_45),466,579 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_2t),466,143 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_3),466,130 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_29),466,201 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_30),466,182 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_31),466,156 + iOffset,0);

            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_27t),466,249 + iOffset,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1.f2_28t),466,225 + iOffset,0);
            cb.endText();

            //page 3
            document.newPage();
            // Page 3 of each entry carries only the literal, the optional draft text and userName
            // over the template.
            cb.addTemplate(pFrmK1P3, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(normalCourier, 12F);
				
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"131", LocationX("iclubid_k1_p3"),LocationY("iclubid_k1_p3"),0);
			
            if(IsDraftCA) this.ShowDraftText(ref cb);
				
            cb.setFontAndSize(helveticaBold, 9F);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1.userName, 330,765 ,0);
            cb.endText();
        }

        //ltcg
        if(iSchedD!=null && iSchedD.ltcgRecords.Count>0) 
        {
            document.newPage();
            cb.addTemplate(pFrmSchedDAtt, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(bf, 14F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.club_name,300,720 ,0);
            cb.setFontAndSize(normalCourier, 9F);
            // intCount counts rows on the current page and starts at 0 for each list.
            intCount=0;
            for(int i=0;i<iSchedD.ltcgRecords.Count;i++)
            {
                // The test runs before each record is drawn, so at most 20 rows fit on a page.
                // When the 21st record arrives, the text block is closed, a fresh attachment page
                // is stamped with the same centred club name, and the count resets. For example,
                // 45 records give pages of 20, 20 and 5 rows.
                if(intCount==20)
                {
                    cb.endText();
                    document.newPage();
                    cb.addTemplate(pFrmSchedDAtt, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf, 14F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.club_name,300,720 ,0);
                    cb.setFontAndSize(normalCourier, 9F);
                    intCount=0;
                }

                // Each element must be a CSchedDrecord; any other type raises InvalidCastException
                // here.
                ReportTaxPrinter2008.CSchedDrecord r = (ReportTaxPrinter2008.CSchedDrecord)iSchedD.ltcgRecords[i];

                // Row y is 602 - intCount × 26.8421, truncated by the int cast. Row 0 is at 602,
                // row 1 at 575.1579 → 575, and row 19 at 92.0001 → 92. Columns a to f are centred
                // at x = 130, 240, 295, 360, 425 and 490.
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.a,130,(int)(602 - (intCount*26.8421)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.b,240,(int)(602 - (intCount*26.8421)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.c,295,(int)(602 - (intCount*26.8421)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.d,360,(int)(602 - (intCount*26.8421)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.e,425,(int)(602 - (intCount*26.8421)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.f,490,(int)(602 - (intCount*26.8421)),0);
                intCount++;
            }
            cb.endText();
        }

        //i565aux1    -->  4f
        if(i565!=null && i565.i4f.records.Count>0)
        {
            document.newPage();
            cb.addTemplate(pFrm565AuxP1, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(bf, 12F);
            // The club name, three centred titles, blinker and line565 are drawn on the first page
            // and redrawn on every overflow page, so each page reads on its own.
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.clubName,300,725 ,0);

            cb.setFontAndSize(helveticaBold, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title1,300,700 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title2,300,685 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title3,300,670 ,0);

            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.blinker,300,641 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i4f.line565, 77, 663 ,0);

            cb.setFontAndSize(normalCourier, 9F);
            intCount=0;
            for(int i=0;i<i565.i4f.records.Count;i++) 
            {
                // These lists allow 30 rows per page. The break check runs before drawing, so the
                // 31st record starts a new page with the full header repeated and the count reset
                // to 0.
                if(intCount==30)
                {
                    intCount=0;
                    cb.endText();
                    document.newPage();
                    cb.addTemplate(pFrm565AuxP1, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.clubName,300,725 ,0);

                    cb.setFontAndSize(helveticaBold, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title1,300,700 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title2,300,685 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title3,300,670 ,0);

                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.blinker,300,641 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i4f.line565, 77, 663 ,0);

                    cb.setFontAndSize(normalCourier, 9F);

                }
                ReportTaxPrinter2008.C565aux1record r = (ReportTaxPrinter2008.C565aux1record)i565.i4f.records[i];

                // Row y is 623 - intCount × 18.24, truncated by the int cast. Row 1 is 604.76 →
                // 604, and row 29 is 94.04 → 94. Column a is centred at x=105, b is left-aligned
                // from x=170, and c is centred at x=470.
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.a,105,(int)(623 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT,r.b,170,(int)(623 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.c,470,(int)(623 - (intCount*18.24)),0);
                intCount++;
            }
            cb.endText();
        }

        //i565aux1    -->  10
        if(i565!=null && i565.i10.records.Count>0)
        {
            // Same layout and 30-row paging as the i4f block, driven by i565.i10.
            document.newPage();
            cb.addTemplate(pFrm565AuxP1, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(bf, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.clubName,300,725 ,0);

            cb.setFontAndSize(helveticaBold, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title1,300,700 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title2,300,685 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title3,300,670 ,0);

            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.blinker,300,641 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i10.line565, 77, 663 ,0);

            cb.setFontAndSize(normalCourier, 9F);
            intCount=0;
            for(int i=0;i<i565.i10.records.Count;i++) 
            {
                if(intCount==30)
                {
                    intCount=0;
                    cb.endText();
                    document.newPage();
                    cb.addTemplate(pFrm565AuxP1, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.clubName,300,725 ,0);

                    cb.setFontAndSize(helveticaBold, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title1,300,700 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title2,300,685 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title3,300,670 ,0);

                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.blinker,300,641 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i10.line565, 77, 663 ,0);

                    cb.setFontAndSize(normalCourier, 9F);

                }
                ReportTaxPrinter2008.C565aux1record r = (ReportTaxPrinter2008.C565aux1record)i565.i10.records[i];

                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.a,105,(int)(623 - (intCount*18.24)),0);
                // Only this list clips column b to its first 45 characters, so long text stops
                // before reaching column c at x=470. The i4f and i22 lists draw b at full length.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT,r.b.Length>45?r.b.Substring(0,45):r.b,170,(int)(623 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.c,470,(int)(623 - (intCount*18.24)),0);

                intCount++;
            }
            cb.endText();
        }

        //i565aux1    -->  22
        if(i565!=null && i565.i22.records.Count>0)
        {
            // Same layout and paging again, driven by i565.i22.
            document.newPage();
            cb.addTemplate(pFrm565AuxP1, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(bf, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.clubName,300,725 ,0);

            cb.setFontAndSize(helveticaBold, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title1,300,700 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title2,300,685 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title3,300,670 ,0);

            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.blinker,300,641 ,0);
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i22.line565, 77, 663 ,0);

            cb.setFontAndSize(normalCourier, 9F);
            intCount=0;
            for(int i=0;i<i565.i22.records.Count;i++) 
            {
                if(intCount==30)
                {
                    intCount=0;
                    cb.endText();
                    document.newPage();
                    cb.addTemplate(pFrm565AuxP1, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.clubName,300,725 ,0);

                    cb.setFontAndSize(helveticaBold, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title1,300,700 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title2,300,685 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title3,300,670 ,0);

                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.blinker,300,641 ,0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i22.line565, 77, 663 ,0);

                    cb.setFontAndSize(normalCourier, 9F);

                }
                ReportTaxPrinter2008.C565aux1record r = (ReportTaxPrinter2008.C565aux1record)i565.i22.records[i];

                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.a,105,(int)(623 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT,r.b,170,(int)(623 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.c,470,(int)(623 - (intCount*18.24)),0);
                intCount++;
            }
            cb.endText();
        }

        //i565aux2
        if(i565!=null && i565.i23.records.Count>0)
        {
            // The i23 list uses the aux2 template and C565aux2record rows, with the same 30-row
            // paging.
            document.newPage();
            cb.addTemplate(pFrm565Aux2P1, 1, 0, 0, 1, 0, 0);
            cb.beginText();
            cb.setFontAndSize(bf, 12F);
            cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i23.clubName,300,725 ,0);

            cb.setFontAndSize(helveticaBold, 12F);
            // Unlike the aux1 lists, only the club name and line565 form the header; no titles or
            // blinker are drawn.
            cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i23.line565, 77, 663 ,0);

            cb.setFontAndSize(normalCourier, 9F);
            intCount=0;
            for(int i=0;i<i565.i23.records.Count;i++) 
            {
                if(intCount==30)
                {
                    intCount=0;
                    cb.endText();
                    document.newPage();
                    cb.addTemplate(pFrm565Aux2P1, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i23.clubName,300,725 ,0);

                    cb.setFontAndSize(helveticaBold, 12F);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i23.line565, 77, 663 ,0);

                    cb.setFontAndSize(normalCourier, 9F);
                }

                ReportTaxPrinter2008.C565aux2record r = (ReportTaxPrinter2008.C565aux2record)i565.i23.records[i];

                // Row y is 620 - intCount × 18.24, truncated by the int cast, so row 29 lands at
                // 91.04 → 91. Six columns start or centre at x = 83, 120, 265, 335, 380 and 490,
                // with b and e left-aligned and the rest centred.
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.a,83,(int)(620 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT,r.b,120,(int)(620 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.c,265,(int)(620 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.d,335,(int)(620 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT,r.e,380,(int)(620 - (intCount*18.24)),0);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER,r.f,490,(int)(620 - (intCount*18.24)),0);

                intCount++;
            }
            cb.endText();
        }

        // Closing the document finishes the PDF and closes os through the writer. Closing a
        // ByteArrayOutputStream has no effect on its buffer, so the bytes stay readable from os
        // afterwards.
        document.close();
    }
}
}
