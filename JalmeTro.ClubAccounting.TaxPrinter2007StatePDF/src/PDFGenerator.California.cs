/*
 * Builds one PDF from blank form pages stored as embedded resources. Each output page is an
 * imported template page with field values and check marks drawn over it at fixed coordinates.
 * GenerateCA emits pages in a fixed order: the irs_ca page, four 565 pages, one Schedule D page,
 * three pages per K1 record, then continuation sheets for the Schedule D records and for the 565's
 * i4f, i10, i22 and i23 record lists. Every page goes through one shared PdfContentByte in the
 * same sequence: newPage, addTemplate, a beginText/endText block for strings, then check marks.
 * The method closes the document itself, so os holds the finished PDF when it returns.
 */
using com.lowagie.text;
using com.lowagie.text.pdf;


namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF {
    public partial class PDFGenerator {

        /// <summary>
        /// i565 and iSchedD may each be null, and their pages and continuation sheets are then
        /// skipped. K1s is enumerated directly, so it must be non-null; an empty list simply
        /// produces no K1 pages. Each element is cast to C565K1 by the foreach, so an element of
        /// any other type throws InvalidCastException. The PDF bytes are written into os through
        /// the PdfWriter created below.
        /// </summary>
        public void GenerateCA(ReportTaxPrinter2007.C565 i565, ReportTaxPrinter2007.CSchedD iSchedD, System.Collections.ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
			// Every template is loaded in full before any drawing starts, including templates
			// whose section may turn out to be empty. A missing resource therefore fails the whole
			// call before anything is written.
			PdfReader f565 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565.pdf"));			
			PdfReader f565aux1 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565aux1.pdf"));
			PdfReader f565aux2 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565aux2.pdf"));
			PdfReader f565sd = new PdfReader(GetSByteFromResource("IRSForms.CA.f565sd.pdf"));
			PdfReader f565sdAtt = new PdfReader(GetSByteFromResource("IRSForms.CA.f565sdAtt.pdf"));
			PdfReader f565k1 = new PdfReader(GetSByteFromResource("IRSForms.CA.f565k1.pdf"));
			PdfReader irs_ca = new PdfReader(GetSByteFromResource("IRSForms.CA.irs_ca.pdf"));

			// The page size is taken from page 1 of the 565 template. It is set again before the
			// first page, and no later page changes it, so every output page, including the K1 and
			// auxiliary sheets, uses this one size.
			Document document = new Document(f565.getPageSizeWithRotation(1));

			// The writer is bound to os here. Whatever the document produces from now on goes into
			// the caller's stream.
			PdfWriter writer = PdfWriter.getInstance(document, os);

			// The document has to be open before getDirectContent and newPage are used. The
			// content byte obtained next stays in use for every page until close.
			document.open();
			PdfContentByte cb = writer.getDirectContent();

			document.setPageSize(f565.getPageSizeWithRotation(1));
			// Importing a page turns it into a reusable template. The same object can be stamped
			// on any number of output pages, which is how k1, k2 and k3 are repeated for every K1
			// record and s1/s2 for every overflow sheet.
			PdfImportedPage g1 = writer.getImportedPage(f565,1);
			PdfImportedPage g2 = writer.getImportedPage(f565,2);
			PdfImportedPage g3 = writer.getImportedPage(f565,3);
			PdfImportedPage g4 = writer.getImportedPage(f565,4);

			PdfImportedPage k1 = writer.getImportedPage(f565k1,1);
			PdfImportedPage k2 = writer.getImportedPage(f565k1,2);
			PdfImportedPage k3 = writer.getImportedPage(f565k1,3);

			PdfImportedPage s1 = writer.getImportedPage(f565aux1,1);
			PdfImportedPage s2 = writer.getImportedPage(f565aux2,1);

			// sd1 is the Schedule D form itself. sd2 is the ruled attachment sheet that receives
			// the long-term gain records further down.
			PdfImportedPage sd1 = writer.getImportedPage(f565sd,1);
			PdfImportedPage sd2 = writer.getImportedPage(f565sdAtt,1);
			PdfImportedPage irsca = writer.getImportedPage(irs_ca,1);
			
			// The fonts are standard built-in PDF fonts in CP1252 encoding and are not embedded.
			// Helvetica Bold is used for headers and names. The Courier faces are fixed-width, so
			// the digit columns drawn with them line up.
			BaseFont _bfCourierBold = BaseFont.createFont(BaseFont.COURIER_BOLD,BaseFont.CP1252,false);
			BaseFont _bfCourier = BaseFont.createFont(BaseFont.COURIER,BaseFont.CP1252,false);
			BaseFont _bfHelveticaBold = BaseFont.createFont(BaseFont.HELVETICA_BOLD,BaseFont.CP1252,false);

			// Every page is started with newPage followed by addTemplate using the identity matrix
			// (1,0,0,1,0,0). That places the imported page at its original position and scale, so
			// all coordinates below are in the template's own points, measured from its
			// bottom-left corner.
			document.newPage();
			// The irs_ca page is placed on every call, whether or not any section has data.
			cb.addTemplate(irsca,1,0,0,1,0,0);

			//
			// Generate 565
			//
			if (i565!= null) 
			{
				document.newPage();
				cb.addTemplate(g1,1,0,0,1,0,0);
				// Text calls must sit between beginText and endText, and a font must be set before
				// the first showTextAligned. Each page repeats setFontAndSize because the text
				// state is not carried over from the previous page.
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.f1_1,90,680,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.f1_2,90,644,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.f1_3,95,610,0);	
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_4,150,687,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_5,150,640,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_7,150,615,0);	
				// The TIN-like parts are passed through getExtendedString with a width argument
				// before drawing. These three pieces share baseline 687 or 615 with the
				// neighbouring left-aligned fields.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(i565.f1_58,3),477,687,0);			
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(i565.f1_9,2),504,687,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_10,500,663,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(i565.f1_60,3),353,615,0);
				// The literal is drawn unconditionally at x 325 on the same baseline as the value
				// placed at x 353, so it appears on every 565 first page.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,"C  A",325,615,0);	
				cb.endText();
				// Check marks are drawn after endText, outside the text block. Each boolean field
				// maps to one fixed box position, and a false flag leaves that box empty.
				if (i565.c1_1) 
					setCheckbox(cb, 492, 613);
				if (i565.c1_2) 
					setCheckbox(cb, 56, 595);
				if (i565.c1_3) 
					setCheckbox(cb, 492, 603);
				if (i565.c1_4) 
					setCheckbox(cb, 104, 595);
				if (i565.c1_7) 
					setCheckbox(cb, 539, 604);
				
				document.newPage();
				cb.addTemplate(g2,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f2_201,120,765,0);
				// Pages 2 to 4 of the 565 repeat the same header: a name-like value at x 120 and
				// an EIN formatted by CUtils.formatEIN at x 430, both on baseline 765.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(i565.f2_202),430,765,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f2_18,200,443,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f1_15,540,410,0);
				cb.endText();
				if (i565.c2_10) 
					setCheckbox(cb, 80, 521);
				if (i565.c2_13) 
					setCheckbox(cb, 80, 462);
				if (i565.c2_15) 
					setCheckbox(cb, 80, 449);
				// The two offsets shift groups of check boxes vertically. sumY2 moves the upper
				// group down by 1 point, so 386 becomes 385. sumX2_1 moves the lower group down by
				// 61 points, so 305 becomes 244. Despite its name, sumX2_1 is only ever added to y
				// values.
				int sumY2=-1;
				int sumX2_1=-61;

				if (i565.c2_40) 
					setCheckbox(cb, 525, 386+sumY2);
				if (i565.c2_41) 
					setCheckbox(cb, 525, 374+sumY2);
				if (i565.c2_42) 
					setCheckbox(cb, 525, 362+sumY2);
				if (i565.c2_43) 
					setCheckbox(cb, 525, 350+sumY2);
				if (i565.c2_44) 
					setCheckbox(cb, 525, 338+sumY2);
				if (i565.c2_45) 
					setCheckbox(cb, 525, 320+sumY2);
				if (i565.c2_46) 
					setCheckbox(cb, 525, 302+sumY2);
				if (i565.c2_47) 
					setCheckbox(cb, 525, 290+sumY2);
				// These two boxes are marked on every 565 page 2, whatever the data, at y
				// 305-61=244 and 286-61=225 in the right-hand column.
				setCheckbox(cb, 557, 305+sumX2_1);
				setCheckbox(cb, 557, 286+sumX2_1);

				if (i565.c2_48) 
					setCheckbox(cb, 525, 272+sumY2);
				// From c2_49 on, the lower boxes are shifted by both offsets. For example,
				// 254-61-12 gives y 181, and each following box sits 12 points lower: 169, 157,
				// and so on down to 194-73=121.
				if (i565.c2_49) 
					setCheckbox(cb, 525, 254+sumX2_1-12);
				if (i565.c2_50) 
					setCheckbox(cb, 525, 242+sumX2_1-12);
				if (i565.c2_51) 
					setCheckbox(cb, 525, 230+sumX2_1-12);
				if (i565.c2_52) 
					setCheckbox(cb, 525, 218+sumX2_1-12);
				if (i565.c2_53) 
					setCheckbox(cb, 525, 206+sumX2_1-12);
				if (i565.c2_54) 
					setCheckbox(cb, 525, 194+sumX2_1-12);
				// These three right-column boxes are also drawn unconditionally, at 170-73=97, 85
				// and 73.
				setCheckbox(cb, 557, 170+sumX2_1-12);
				setCheckbox(cb, 557, 158+sumX2_1-12);
				setCheckbox(cb, 557, 146+sumX2_1-12);

				// The c2_60 to c2_74 flags mark the right column at x 557 on exactly the same y
				// values as c2_40 to c2_54 in the left column at x 525. Each row can therefore
				// show one mark per column.
				if (i565.c2_60) 
					setCheckbox(cb, 557, 386+sumY2);
				if (i565.c2_61) 
					setCheckbox(cb, 557, 374+sumY2);
				if (i565.c2_62) 
					setCheckbox(cb, 557, 362+sumY2);
				if (i565.c2_63) 
					setCheckbox(cb, 557, 350+sumY2);
				if (i565.c2_64) 
					setCheckbox(cb, 557, 338+sumY2);
				if (i565.c2_65) 
					setCheckbox(cb, 557, 320+sumY2);
				if (i565.c2_66) 
					setCheckbox(cb, 557, 302+sumY2);
				if (i565.c2_67) 
					setCheckbox(cb, 557, 290+sumY2);
				if (i565.c2_68) 
					setCheckbox(cb, 557, 272+sumY2);
				if (i565.c2_69) 
					setCheckbox(cb, 557, 254+sumX2_1-12);
				if (i565.c2_70) 
					setCheckbox(cb, 557, 242+sumX2_1-12);
				if (i565.c2_71) 
					setCheckbox(cb, 557, 230+sumX2_1-12);
				if (i565.c2_72) 
					setCheckbox(cb, 557, 218+sumX2_1-12);
				if (i565.c2_73) 
					setCheckbox(cb, 557, 206+sumX2_1-12);
				if (i565.c2_74) 
					setCheckbox(cb, 557, 194+sumX2_1-12);

				document.newPage();
				cb.addTemplate(g3,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f3_201,120,765,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(i565.f3_202),430,765,0);
				// Amounts are switched to fixed-width Courier Bold. This makes right-aligned
				// numbers end on the same x and keeps their digits in column.
				cb.setFontAndSize(_bfCourierBold,9);
				// Each amount is built by joining its whole and fractional fields with a dot, then
				// passed through notEmpty. It is right-aligned to x 416 for the first amount
				// column or x 480 for the fields ending in c. For example, f3_11 "1200" and f3_12
				// "50" form "1200.50", whose last character ends at x 416.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_11+"."+i565.f3_12),416f,627f,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_13+"."+i565.f3_14),416f,614f,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_11c+"."+i565.f3_12c),480,627,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_13c+"."+i565.f3_14c),480,614,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_17 + "." + i565.f3_18),416,590,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_19 + "." + i565.f3_20),416,579,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_21 + "." + i565.f3_22),416,542,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_29 + "." + i565.f3_30),416,482,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_33 + "." + i565.f3_34),416,422,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_55 + "." + i565.f3_56),416,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_55c + "." + i565.f3_56c),480,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_57 + "." + i565.f3_58),416,170,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_91 + "." + i565.f3_92),416,242,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_91c + "." + i565.f3_92c),480,242,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_93c + "." + i565.f3_94c),480,230,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_95 + "." + i565.f3_96),416,218,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_97 + "." + i565.f3_98),416,206,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f3_99 + "." + i565.f3_100),416,194,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f4_1 + "." + i565.f4_2),416,134,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,notEmpty(i565.f4_1c + "." + i565.f4_2c),480,134,0);
				// These two fields are right-aligned to x 310 as drawn, without joining or
				// notEmpty.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,i565.f4_4,310,98,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,i565.f4_10,310,86,0);
				
				// The last column splits each amount around x 561. braceToChar with "-" and true
				// gives the part drawn right-aligned so that it ends at 561, and the one-argument
				// call gives the part drawn left-aligned starting at 561. Both parts share the
				// same baseline, so they meet at one vertical line.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_11t,"-",true),561,627,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_12t),561,627,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_13t,"-",true),561,614,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_14t),561,614,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_17,"-",true),561,590,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_19,"-",true),561,579,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_18),561,590,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_20),561,579,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_21,"-",true),561,542,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_22),561,542,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_29,"-",true),561,482,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_30),561,482,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_33,"-",true),561,422,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_34),561,422,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_55t,"-",true),561,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_56t),561,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_57,"-",true),561,170,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_58),561,170,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_91t,"-",true),561,242,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_92t),561,242,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_93t,"-",true),561,230,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_94t),561,230,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_95,"-",true),561,218,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_96),561,218,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_97,"-",true),561,206,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_98),561,206,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f3_99,"-",true),561,194,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f3_100),561,194,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.braceToChar(i565.f4_1t,"-",true),561,134,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.braceToChar(i565.f4_2t),561,134,0);
				cb.endText();

				// Page 4 only receives the repeated header and has no amounts or check marks.
				document.newPage();
				cb.addTemplate(g4,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.f4_201,120,765,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(i565.f4_202),430,765,0);
				cb.endText();
				
			}

			//
			// Generate Schedule D
			//
			if (iSchedD != null) {
				// The Schedule D page uses larger fonts for the club name and TIN than the 565
				// pages do. Its three totals are centred on x 540.
				document.newPage();
				cb.addTemplate(sd1,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,iSchedD.club_name,40,695,0);
				// The two TIN parts meet at x 468/469: the first is right-aligned to end at 468
				// and the second starts at 469, so they read as one number with a one-point gap.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,getExtendedString(iSchedD.tin0,3),468,670,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,getExtendedString(iSchedD.tin1,3),469,670,0);
				cb.setFontAndSize(_bfCourier,10);
				// The text "See attachment" is always printed on this page. The record rows
				// themselves only go onto sd2 pages, which are emitted later and only when
				// ltcgRecords is not empty.
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,"See attachment",130,635,0);				
				cb.setFontAndSize(_bfCourier,9);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.gains_all,540,480,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.gain_dis,540,502,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.ltcg_all,540,540,0);
				cb.endText();
			}

			//
			// Generate K1s
			//

			foreach(ReportTaxPrinter2007.C565K1 k1r in K1s) {
				// Every K1 record produces exactly three pages from the k1, k2 and k3 templates,
				// in list order. Nothing is carried between records except the shared fonts and
				// content byte.
				document.newPage();
				cb.addTemplate(k1,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				// The identifying number is formatted by CUtils.formatSSN. The partnership number
				// below is formed by concatenating f1_4 and f1_5 before CUtils.formatEIN is
				// applied.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatSSN(k1r.f1_6),180,697,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.f1_7,50,672,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.f1_8,50,655,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.f1_9,50,638,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.f1_10,320,665,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.f1_11,320,648,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.f1_12,320,633,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.formatEIN(k1r.f1_4+
					k1r.f1_5),470,697,0);
				// The Courier 8 setting is replaced by the next call before any text is drawn, so
				// the text that follows uses Courier Bold 9.
				cb.setFontAndSize(_bfCourier,8);
				cb.setFontAndSize(_bfCourierBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1r.f1_13,186,499,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1r.f1_14,186,488,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1r.f1_15,186,476,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1r.f1_16,272,499,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1r.f1_17,272,488,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,k1r.f1_18,272,476,0);
				// Amounts in the first two columns go through CUtils.setBraces and are
				// right-aligned to x 315, or x 380 for the fields ending in c.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_33),315,275,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_33c),380,275,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_34),315,258,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_34c),380,258,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_36),315,221,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_38),315,205,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_39),315,127,0);
				// The last column splits each amount at x 465/466: getIntPart is right-aligned to
				// end at 465 and getFloatPart is left-aligned from 466. The two halves meet at one
				// point, as on the 565 page 3 but with a one-point gap.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_33t,false,false,true),465,275,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_34t,false,false,true),465,258,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_36,false,false,true),465,221,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_38,false,false,true),465,205,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_39,false,false,true),465,127,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_33t),466,275,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_34t),466,258,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_36),466,221,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_38),466,205,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_39),466,127,0);

				cb.endText();
				if (k1r.c1_1) 
					setCheckbox(cb, 126, 620);
				if (k1r.c1_3) 
					setCheckbox(cb, 216, 620);
				// These three boxes are marked on every K1 first page, regardless of the record's
				// flags.
				setCheckbox(cb, 60, 597);
				setCheckbox(cb, 281, 558);
				setCheckbox(cb, 569, 532);
				if (k1r.c1_7) 
					setCheckbox(cb, 333, 512);
				if (k1r.c1_8) 
					setCheckbox(cb, 455, 512);
				if (k1r.c1_9) 
					setCheckbox(cb, 516, 501);
				if (k1r.c1_10) 
					setCheckbox(cb, 558, 501);

				document.newPage();
				cb.addTemplate(k2,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				// The record's userName is drawn at the top of pages 2 and 3. This ties
				// continuation pages back to the same K1 record when they are printed.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.userName,330,765,0);			
				cb.setFontAndSize(_bfCourierBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_43),315,663,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f1_45),315,579,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_2),315,143,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_2c),380,143,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_3),315,130,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_27),315,249,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_27c),380,249,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_28c),380,225,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_29),315,201,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_30),315,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.setBraces(k1r.f2_31),315,156,0);

				// The same integer and fraction split at x 465/466 is applied to the page 2
				// amounts. Some rows use the field ending in t here and the plain or c field in
				// the earlier columns.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_43,false,false,true),465,663,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f1_45,false,false,true),465,579,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_2t,false,false,true),465,143,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_3,false,false,true),465,130,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_29,false,false,true),465,201,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_30,false,false,true),465,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_31,false,false,true),465,156,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_27t,false,false,true),465,249,0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,CUtils.getIntPart(k1r.f2_28t,false,false,true),465,225,0);
				 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_43),466,663,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f1_45),466,579,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_2t),466,143,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_3),466,130,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_29),466,201,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_30),466,182,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_31),466,156,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_27t),466,249,0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,CUtils.getFloatPart(k1r.f2_28t),466,225,0);
				 
				cb.endText();
				
				document.newPage();
				cb.addTemplate(k3,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfHelveticaBold,9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,k1r.userName,330,765,0);			
				cb.endText();
			}
			
			//
			// Generate comment
			//

			if (iSchedD != null && iSchedD.ltcgRecords.Count > 0) {
				// The attachment is only emitted when Schedule D data exists and has at least one
				// record. The && short-circuits, so a null iSchedD never has ltcgRecords read.
				document.newPage();
				cb.addTemplate(sd2,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfCourierBold,14);			
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.club_name,300,720,0);
				cb.setFontAndSize(_bfCourier,9);

				// recNo counts the rows on the current sheet, and i counts records overall. The
				// page-full check runs before a row is drawn, so a new sheet is only started when
				// another record actually exists. With exactly 20 records there is one sheet, and
				// with 21 the second sheet holds one row.
				int recNo = 0;
				for (int i=0;i<iSchedD.ltcgRecords.Count;i++) {
					// A text block cannot cross a page, so it is closed before newPage. It is
					// reopened with the title and the font reset on the new sheet.
					if (recNo == 20) {
						cb.endText();
						document.newPage();
						cb.addTemplate(sd2,1,0,0,1,0,0);
						cb.beginText();
						cb.setFontAndSize(_bfCourierBold,14);			
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,iSchedD.club_name,300,720,0);
						cb.setFontAndSize(_bfCourier,9);
						recNo = 0;
					}

					// The records are stored untyped and cast here. Any element that is not a
					// CSchedDrecord throws InvalidCastException.
					ReportTaxPrinter2007.CSchedDrecord rec =
						(ReportTaxPrinter2007.CSchedDrecord) iSchedD.ltcgRecords[i];
					// Rows step down 26.8421 points from y 602, and the result is truncated to
					// int. Row 1 lands at 575 (575.1579). Row 19 lands at 92, because
					// 602-509.9999=92.0001. Six centred columns share each baseline.
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.a,130,(int)(602-26.8421*recNo),0);	 
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.b,240,(int)(602-26.8421*recNo),0);			
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.c,295,(int)(602-26.8421*recNo),0);
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.d,360,(int)(602-26.8421*recNo),0);
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.e,425,(int)(602-26.8421*recNo),0);
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.f,490,(int)(602-26.8421*recNo),0);
						recNo++;
				}
				cb.endText();
			}

			//
			// Generate 565 aux1
			//

			if (i565!=null && i565.i4f.records.Count > 0) {
				// The 565 continuation lists i4f, i10 and i22 share the s1 template and the same
				// layout. Each list gets its own sheets only when it has records, and i565 is
				// checked first so a null never reaches the records property.
				document.newPage();
				cb.addTemplate(s1,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfCourierBold,12);			
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.clubName,300,725,0);
				cb.setFontAndSize(_bfHelveticaBold,12);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title1,300,700,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title2,300,685,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title3,300,670,0);
				// The header block, with club name, three titles, blinker and line565, is redrawn
				// on every overflow sheet below. Any change made here has to be mirrored there.
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.blinker,300,641,0);	
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i4f.line565,77,663,0);

				cb.setFontAndSize(_bfCourier,9);

				// Up to 30 rows fit on one s1 sheet, with the same check-before-draw rule as the
				// attachment: 30 records give one sheet, and 31 give two.
				int recNo = 0;
				for (int i=0;i<i565.i4f.records.Count;i++) {
					if (recNo == 30) {
						recNo = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(s1,1,0,0,1,0,0);
						cb.beginText();
						cb.setFontAndSize(_bfCourierBold,12);			
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.clubName,300,725,0);
						cb.setFontAndSize(_bfHelveticaBold,12);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title1,300,700,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title2,300,685,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.title3,300,670,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i4f.blinker,300,641,0);	
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i4f.line565,77,663,0);
						cb.setFontAndSize(_bfCourier,9);
						
					}
					ReportTaxPrinter2007.C565aux1record rec =
						(ReportTaxPrinter2007.C565aux1record) i565.i4f.records[i];
					// Rows step down 18.24 points from y 623, truncated. Row 1 lands at 604
					// (604.76), and row 29 lands at 94 (623-528.96=94.04). Column b is
					// left-aligned at x 170, between the centred columns a and c.
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.a,105,(int)(623-18.24*recNo),0);	 
					cb.showTextAligned(
						PdfContentByte.ALIGN_LEFT,rec.b,170,(int)(623-18.24*recNo),0);			
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.c,470,(int)(623-18.24*recNo),0);
					recNo++;
				}
				cb.endText();
			}

			if (i565!=null && i565.i10.records.Count > 0) {
				document.newPage();
				cb.addTemplate(s1,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfCourierBold,12);			
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.clubName,300,725,0);
				cb.setFontAndSize(_bfHelveticaBold,12);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title1,300,700,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title2,300,685,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title3,300,670,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.blinker,300,641,0);	
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i10.line565,77,663,0);
				cb.setFontAndSize(_bfCourier,9);

				int recNo = 0;
				for (int i=0;i<i565.i10.records.Count;i++) {
					if (recNo == 30) {
						recNo = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(s1,1,0,0,1,0,0);
						cb.beginText();
						cb.setFontAndSize(_bfCourierBold,12);			
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.clubName,300,725,0);
						cb.setFontAndSize(_bfHelveticaBold,12);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title1,300,700,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title2,300,685,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.title3,300,670,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i10.blinker,300,641,0);	
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i10.line565,77,663,0);
						cb.setFontAndSize(_bfCourier,9);
					}
					ReportTaxPrinter2007.C565aux1record rec =
						(ReportTaxPrinter2007.C565aux1record) i565.i10.records[i];
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.a,105,(int)(623-18.24*recNo),0);	 
					// Only in the i10 list is the description clipped to its first 45 characters.
					// A 50-character value therefore shows characters 0 to 44.
					cb.showTextAligned(
						PdfContentByte.ALIGN_LEFT,rec.b.Length>45?rec.b.Substring(0,45):rec.b,170,(int)(623-18.24*recNo),0);			
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.c,470,(int)(623-18.24*recNo),0);
					recNo++;
				}
				cb.endText();
			}

			if (i565!=null && i565.i22.records.Count > 0) {
				document.newPage();
				cb.addTemplate(s1,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfCourierBold,12);			
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.clubName,300,725,0);
				cb.setFontAndSize(_bfHelveticaBold,12);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title1,300,700,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title2,300,685,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title3,300,670,0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.blinker,300,641,0);	
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i22.line565,77,663,0);
				cb.setFontAndSize(_bfCourier,9);

				int recNo = 0;
				for (int i=0;i<i565.i22.records.Count;i++) {
					if (recNo == 30) {
						recNo = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(s1,1,0,0,1,0,0);
						cb.beginText();
						cb.setFontAndSize(_bfCourierBold,12);			
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.clubName,300,725,0);
						cb.setFontAndSize(_bfHelveticaBold,12);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title1,300,700,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title2,300,685,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.title3,300,670,0);
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i22.blinker,300,641,0);	
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i22.line565,77,663,0);
						cb.setFontAndSize(_bfCourier,9);
					}
					ReportTaxPrinter2007.C565aux1record rec =
						(ReportTaxPrinter2007.C565aux1record) i565.i22.records[i];
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.a,105,(int)(623-18.24*recNo),0);	 
					cb.showTextAligned(
						PdfContentByte.ALIGN_LEFT,rec.b,170,(int)(623-18.24*recNo),0);			
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.c,470,(int)(623-18.24*recNo),0);
					recNo++;
				}
				cb.endText();
			}

			//
			// Generate 565 aux2
			//

			if (i565!=null && i565.i23.records.Count > 0) {
				// The i23 list uses the s2 template. Its header holds just the club name and
				// line565, without the titles or blinker of the s1 sheets.
				document.newPage();
				cb.addTemplate(s2,1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(_bfCourierBold,12);			
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i23.clubName,300,725,0);
				cb.setFontAndSize(_bfHelveticaBold,12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i23.line565,77,663,0);
				cb.setFontAndSize(_bfCourier,9);

				// As with s1, there are 30 rows per sheet, checked before drawing. Here the rows
				// start at y 620, so row 29 falls at 91 (620-528.96=91.04), and six columns are
				// drawn.
				int recNo = 0;
				for (int i=0;i<i565.i23.records.Count;i++) {
					if (recNo == 30) {
						recNo = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(s2,1,0,0,1,0,0);
						cb.beginText();
						cb.setFontAndSize(_bfCourierBold,12);			
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER,i565.i23.clubName,300,725,0);
						cb.setFontAndSize(_bfHelveticaBold,12);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT,i565.i23.line565,77,663,0);
						cb.setFontAndSize(_bfCourier,9);
						
					}
					ReportTaxPrinter2007.C565aux2record rec =
						(ReportTaxPrinter2007.C565aux2record) i565.i23.records[i];
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.a,83,(int)(620-18.24*recNo),0);	 
					cb.showTextAligned(
						PdfContentByte.ALIGN_LEFT,rec.b,120,(int)(620-18.24*recNo),0);			
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.c,265,(int)(620-18.24*recNo),0);
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.d,335,(int)(620-18.24*recNo),0);
					cb.showTextAligned(
						PdfContentByte.ALIGN_LEFT,rec.e,380,(int)(620-18.24*recNo),0);			
					cb.showTextAligned(
						PdfContentByte.ALIGN_CENTER,rec.f,490,(int)(620-18.24*recNo),0);
						recNo++;
				}
				cb.endText();
			}

			// Closing finishes the PDF and writes the rest of it into os. After this the document
			// and writer cannot take more pages, and os holds the complete file.
			document.close();
        }
    }
}
