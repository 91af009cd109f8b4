/*
 * Declares nested holder classes inside the partial ReportTaxPrinter2010 report. Most of them are
 * only public strings, booleans, numbers and dates with preset defaults that callers read and
 * assign directly. Some of them also keep an ArrayList of row objects: C565aux1, C565aux2, C510MD,
 * C1065MO, C204NY, C106CO and C1065IA. A caller appends rows with an add method and reads them
 * back by position, in insertion order, through a getter that casts the untyped element to the row
 * type. The C565 holder creates and owns four auxiliary holders in its field initializers; no
 * other holder refers to another. Apart from C510MD joining address parts and C1065IA copying a
 * record, no method derives or checks any value.
 */
using System;
using System.Web.Services;
using System.Collections;
using JalmeTro.Util;


namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2010: Report {

		public partial class C565 {

			/// <summary>
			/// Only the first three page-one fields start with text; every other string here starts
			/// empty. f1_3 is a literal with embedded runs of spaces, and its exact spacing is what
			/// the field holds.
			/// </summary>
			public string f1_1 = "Finance";
			public string f1_2 = "Investment Club";
			public string f1_3 = "5    2    3    9    1    0";
			public string f1_4 = "";
			public string f1_5 = "";
			public string f1_7 = "";
			public string f1_58 = "";
			public string f1_9 = "";
			public string f1_10 = "";
			public string f1_15 = "";
			public string f1_60 = "";

			/// <summary>
			/// The f-prefixed strings are grouped by the number after f. Each group after the first
			/// opens with a 201/202 pair.
			/// </summary>
			public string f2_201 = "";
			public string f2_202 = "";
			public string f2_101 = "";
			public string f2_18 = "";
			public string f2_19 = "";
			public string f2_20 = "";
			public string f2_21 = "";
			public string f2_22 = "";

			public string f3_201 = "";
			public string f3_202 = "";
			/// <summary>
			/// Many numbers appear three times: plain, with a c suffix and with a t suffix (for
			/// example f3_11, f3_11c, f3_11t). Each is an independent string, and nothing here
			/// keeps a triple consistent, so a caller must set each member of a triple itself.
			/// </summary>
			public string f3_75 = "";
			public string f3_11 = "";
			public string f3_12 = "";
			public string f3_13 = "";
			public string f3_14 = "";
			public string f3_11c = "";
			public string f3_12c = "";
			public string f3_13c = "";
			public string f3_14c = "";
			public string f3_11t = "";
			public string f3_12t = "";
			public string f3_13t = "";
			public string f3_14t = "";
			public string f3_17 = "";
			public string f3_18 = "";
			public string f3_19 = "";
			public string f3_20 = "";
			public string f3_21 = "";
			public string f3_22 = "";
			public string f3_29 = "";
			public string f3_30 = "";
			public string f3_33 = "";
			public string f3_34 = "";
			public string f3_55 = "";
			public string f3_56 = "";
			public string f3_55c = "";
			public string f3_56c = "";
			public string f3_55t = "";
			public string f3_56t = "";
			public string f3_57 = "";
			public string f3_58 = "";
			public string f3_103 = "";
			public string f3_104 = "";
			public string f3_85 = "";
			public string f3_86 = "";
			public string f3_91 = "";
			public string f3_92 = "";
			public string f3_91c = "";
			public string f3_92c = "";
			public string f3_91t = "";
			public string f3_92t = "";
			public string f3_93c = "";
			public string f3_94c = "";
			public string f3_93t = "";
			public string f3_94t = "";
			public string f3_95 = "";
			public string f3_96 = "";
			public string f3_97 = "";
			public string f3_98 = "";
			public string f3_99 = "";
			public string f3_100 = "";
			public string f3_101 = "";

			public string f4_201 = "";
			public string f4_202 = "";
			public string f4_1 = "";
			public string f4_2 = "";
			public string f4_1c = "";
			public string f4_2c = "";
			public string f4_1t = "";
			public string f4_2t = "";
			public string f4_4 = "";
			public string f4_10 = "";

			/// <summary>
			/// These flags default to true, unlike the false default of an uninitialised bool. An
			/// untouched C565 therefore reports all four as set, and a caller must assign false to
			/// clear one.
			/// </summary>
			public bool c1_2 = true;
			public bool c2_43 = true;
			public bool c2_52 = true;
			public bool c2_73 = true;

			/// <summary>
			/// These four strings sit outside the numbered field scheme and stay empty until
			/// assigned.
			/// </summary>
			public string tf_interest = "";
			public string gov_interest = "";
			public string tf_dividend = "";
			public string gov_dividend = "";

			public C565aux1 i4f = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2010", "Line 4e", "");
			public C565aux1 i10 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2010", "Line 10", "");
			public C565aux1 i22 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2010", "Line 20", "");

			/// <summary>
			/// Unlike the three holders above, i23 takes no constructor arguments. Its line label
			/// comes from C565aux2's own initializer, and it has no title lines.
			/// </summary>
			public C565aux2 i23 = new C565aux2();
		}

		/// <summary>
		/// Holds header text for one supplement plus a list of three-string rows. generated and
		/// clubName are not touched by the constructor, so they start as false and "".
		/// </summary>
		public class C565aux1 {
			public bool generated;
			public string clubName = "";
			public string title1 = "";
			public string title2 = "";
			public string title3 = "";
			public string line565 = "";
			/// <summary>
			/// The only constructor assigns blinker, so this "Source" initializer is overwritten on
			/// every instance.
			/// </summary>
			public string blinker = "Source";
			/// <summary>
			/// records is public and untyped, so code can add any object directly. getRecord later
			/// casts each element and throws InvalidCastException for one that is not a
			/// C565aux1record.
			/// </summary>
			public ArrayList records = new ArrayList();

			public C565aux1(string title1, string title2, string title3, string line565, string blinker) {
				this.title1 = title1;
				this.title2 = title2;
				this.title3 = title3;
				this.line565 = line565;
				this.blinker = blinker;
			}

			/// <summary>
			/// Appends at the end with no null check. A null appended here comes back as null from
			/// getRecord, because casting null to a class type yields null.
			/// </summary>
			public void addRecord(C565aux1record record) {
				records.Add(record);
			}

			/// <summary>
			/// Wraps the three strings into a new row in the given order, so a maps to a, b to b
			/// and c to c.
			/// </summary>
			public void addRecord(string a, string b, string c) {
				records.Add(new C565aux1record(a, b, c));
			}

			/// <summary>
			/// i must lie between 0 and records.Count - 1, or ArrayList throws
			/// ArgumentOutOfRangeException. This class has no count method, so callers loop using
			/// records.Count.
			/// </summary>
			public C565aux1record getRecord(int i) {
				return (C565aux1record) records[i];
			}

			// End of C565aux1
		}

		/// <summary>
		/// A three-string row. The constructor overwrites the "" initializers, so passing null
		/// leaves the field null rather than empty.
		/// </summary>
		public class C565aux1record {
			public string a = "";
			public string b = "";
			public string c = "";

			public C565aux1record(string a, string b, string c) {
				this.a = a;
				this.b = b;
				this.c = c;
			}
		}

		public class C565aux2 {
			public bool generated;
			public string clubName = "";
			public string line565 = "Line 21";
			public ArrayList records = new ArrayList();

			/// <summary>
			/// records is public here as well, so the same casting rule applies to getRecord.
			/// </summary>
			public void addRecord(C565aux2record record) {
				records.Add(record);
			}

			/// <summary>
			/// Packs the six arguments positionally into a new row, in a, b, c, d, e, f order.
			/// </summary>
			public void addRecord(string a, string b, string c, string d, string e, string f) {
				records.Add(new C565aux2record(a, b, c, d, e, f));
			}

			/// <summary>
			/// Casts and indexes like C565aux1.getRecord: ArgumentOutOfRangeException outside
			/// 0..Count - 1, InvalidCastException for a foreign element.
			/// </summary>
			public C565aux2record getRecord(int i) {
				return (C565aux2record) records[i];
			}
		}

		public class C565aux2record {

			public string a = "";
			public string b = "";
			public string c = "";
			public string d = "";
			public string e = "";
			public string f = "";

			/// <summary>
			/// Leaves all six strings empty so a caller can fill them one at a time. The
			/// six-argument constructor below assigns them all at once.
			/// </summary>
			public C565aux2record() { }

			public C565aux2record(string a, string b, string c,
								  string d, string e, string f) {
				this.a = a;
				this.b = b;
				this.c = c;
				this.d = d;
				this.e = e;
				this.f = f;
			}
		}

		/// <summary>
		/// Holds values for one member identified by memId. Its flags default to false except c1_1
		/// and c1_4, which start true.
		/// </summary>
		public class C565K1 {
			public bool generated;

			public bool c1_2;
			public bool c1_3;
			public bool c1_5;
			public bool c1_7;
			public bool c1_8;
			public bool c1_9;
			public bool c1_10;
			public bool c2_1;

			/// <summary>
			/// Stays 0 until assigned, so a holder whose memId was never set carries 0.
			/// </summary>
			public int memId;

			public string f1_4 = "";
			public string f1_5 = "";
			public string f1_6 = "";
			public string f1_7 = "";
			public string f1_8 = "";
			public string f1_9 = "";
			public string f1_10 = "";
			public string f1_11 = "";
			public string f1_12 = "";
			public string f1_13 = "";
			public string f1_14 = "";
			public string f1_15 = "";
			public string f1_16 = "";
			public string f1_17 = "";
			public string f1_18 = "";
			public string f1_33 = "";
			public string f1_34 = "";
			/// <summary>
			/// Follows the same plain, c-suffix and t-suffix pattern as C565, with no linkage
			/// between the three strings.
			/// </summary>
			public string f1_33c = "";
			public string f1_34c = "";
			public string f1_33t = "";
			public string f1_34t = "";
			public string f1_36 = "";
			public string f1_37 = "";
			public string f1_38 = "";
			public string f1_39 = "";
			public string f1_43 = "";
			public string f1_45 = "";
			public string f1_47 = "";
			/// <summary>
			/// A plain string kept among the page-one fields; nothing here fills it from another
			/// member.
			/// </summary>
			public string userName = "";

			public string f2_2 = "";
			public string f2_2c = "";
			public string f2_2t = "";
			public string f2_3 = "";
			public string f2_15 = "";
			public string f2_14 = "";
			public string f2_23 = "";
			public string f2_27 = "";
			public string f2_27c = "";
			public string f2_27t = "";
			public string f2_28c = "";
			public string f2_28t = "";
			public string f2_29 = "";
			public string f2_30 = "";
			public string f2_31 = "";

			public bool c1_1 = true;
			public bool c1_4 = true;

			// End of C565K1
		}

		/// <summary>
		/// Club-level values with string dates that are never parsed or validated here.
		/// first_return and address_change start true; the other flags start false.
		/// </summary>
		public class C165AZ
		{

			public bool generated;

			public bool amended;

			/// <summary>
			/// These date strings are preset text. Callers that need another period must overwrite
			/// both start_date and end_date.
			/// </summary>
			public string start_date = "01/01/06";
			public string end_date = "12/31/06";
			public string club_name = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public string ein = "";
			public bool first_return = true;
			public bool address_change = true;
			public string club_start_date = "00/00/0000";

			/// <summary>
			/// Two independent counters that nothing here sums or reconciles with any partner list.
			/// </summary>
			public int num_of_partners_r;
			public int num_of_partners_nr;

			public bool c1;
			public bool c2;
			public bool c3;
			public bool c4;
			public bool c5;

			public string c2_text = "";
			public string c3_text = "";
			public string c5_text = "";
			public string c6_text = "";
			public string c7_text = "";

			/// <summary>
			/// All eight doubles start at 0.0 until assigned.
			/// </summary>
			public double adj1;
			public double adj2;
			public double adj3;
			public double adj4;
			public double adj5;
			public double adj6;
			public double a2;
			public double b3;

		} // end of C165AZ

		/// <summary>
		/// Values for one member. print and resident start true, while amended starts false.
		/// </summary>
		public class C165K1_AZ
		{
			public bool amended;

			public bool print = true;

			public int memId;
			public string start_date = "01/01/06";
			public string end_date = "12/31/06";
			public string ssn = "";
			public string ein = "";
			public string addr1 = "";
			public string addr2 = "";
			public string addr3 = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public string club_addr3 = "";
			/// <summary>
			/// line1 to line3 are doubles starting at 0.0. The three-letter strings that follow are
			/// free text, empty by default.
			/// </summary>
			public double line1;
			public double line2;
			public double line3;
			public string ppb = "";
			public string plb = "";
			public string pob = "";
			public string ppa = "";
			public string pla = "";
			public string poa = "";
			public string line12a = "";
			public bool resident = true;

		} // end of C165K1_AZ

		/// <summary>
		/// Among the c1_ flags only c1_8 starts true. The f1_, f2_ and f3_ groups are independent
		/// strings starting empty.
		/// </summary>
		public class C700GA {

			public bool generated;

			public bool c1_1;
			public bool c1_2;
			public bool c1_3;
			public bool c1_4;
			public bool c1_5;
			public bool c1_6;
			public bool c1_7;
			public bool c1_8 = true;

			public string f1_1 = "";
			public string f1_2 = "";
			public string f1_3 = "";
			public string f1_4 = "";
			public string f1_5 = "";
			public string f1_6 = "";
			public string f1_7 = "";
			public string f1_8 = "";
			public string f1_9 = "";
			public string f1_10 = "";
			public string f1_11 = "";
			public string f1_12 = "";
			public string f1_13 = "";
			public string f1_14 = "";
			public string f1_15 = "";
			public string f1_16 = "";
			public string f1_17 = "";
			public string f1_18 = "";
			public string f1_19 = "";

			public string f2_1 = "";
			public string f2_2 = "";
			public string f2_3 = "";
			public string f2_4 = "";
			public string f2_5 = "";
			public string f2_6 = "";

			public string f3_1 = "";
			public string f3_2 = "";
			public string f3_3 = "";
			public string f3_4 = "";
			public string f3_5 = "";
			public string f3_6 = "";
			public string f3_7 = "";
			public string f3_8 = "";
			public string f3_9 = "";
			public string f3_10 = "";
			public string f3_11 = "";
			public string f3_12 = "";
			public string f3_13 = "";
			public string f3_14 = "";

			/// <summary>
			/// old_addr is a separate string and is not derived from any other field.
			/// </summary>
			public string old_addr = "";

			// End of C700GA
		}

		/// <summary>
		/// Holds a memId plus seven strings that start empty.
		/// </summary>
		public class C700K1_GA {

			public int memId;

			public string f1 = "";
			public string f2 = "";
			public string f3 = "";
			public string f4 = "";
			public string f5 = "";
			public string f6 = "";
			public string f7 = "";

			// End of C700K1_GA
		}

		/// <summary>
		/// Club-level values plus a private partner list. addPartner is the only way to add to that
		/// list, and getPartner and getNumOfPartners are the only ways to read it.
		/// </summary>
		public class C510MD {
			public bool generated;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			public int residents;
			public int non_residents;
			public double line2;
			public double line4;
			public string phone = "";
			public double tf_interest;
			public double gov_interest;

			public bool c1_1;
			public bool c1_2;
			public bool c2_1;
			public bool c2_2;
			public bool c2_3;
			public bool c2_4;
			public bool chb_adj;
			public bool chb_passthrough;

			public string years = "";

			private ArrayList partners = new ArrayList();

			/// <summary>
			/// Builds a fresh C510record_MD from the arguments and appends it to partners.
			/// </summary>
			public void addPartner(string name, string address, 
					   string city, string state, string zip, 
			                       string ssn, double percent, bool resident, 
					   int memId) {

				C510record_MD record = new C510record_MD();
				record.name = name;
				record.address1 = address;
				// Joins city, state and zip with single spaces. For example, "A", "B", "C" gives
				// "A B C", and an empty city gives " B C". A null part concatenates as empty text,
				// so it never throws here.
				record.address2 = city + " " + state + " " + zip;
				// The three parts are also stored separately, so callers can use either the joined
				// line or the individual pieces.
				record.city = city;
				record.state = state;
				record.zip = zip;
				record.ssn = ssn;
				record.percent = percent;
				record.resident = resident;
				record.memId=memId;
				partners.Add(record);
			}

			/// <summary>
			/// Throws ArgumentOutOfRangeException for i outside 0..getNumOfPartners() - 1.
			/// </summary>
			public C510record_MD getPartner(int i) {
				return (C510record_MD) partners[i];
			}

			/// <summary>
			/// The list is private and only appended to, so this count always equals the number of
			/// addPartner calls on this instance.
			/// </summary>
			public int getNumOfPartners() {
				return partners.Count;
			}
		}

		/// <summary>
		/// One partner row. percent, resident and memId start at 0.0, false and 0 until addPartner
		/// assigns them.
		/// </summary>
		public class C510record_MD {
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string ssn = "";
			public double percent;
			public bool resident;
			public int memId;

		}

		/// <summary>
		/// Has no partner list; num_of_partners is a plain int that callers must set themselves.
		/// </summary>
		public class CM3MN {
			public bool generated;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string minn_id = "";
			public string club_ein = "";
			public string old_address = "";
			public int num_of_partners;

			public bool c1_1;
			public bool c1_2;
			public bool c1_3;
			public bool c1_4;
		}

		/// <summary>
		/// Values for one member. share, line1 and line6 are doubles that start at 0.0.
		/// </summary>
		public class CKPI_MN {
			public double share;
			public double line1;
			public double line6;
			public bool amended;

			public int memId;

			public string name = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string ssn = "";
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
		}

		/// <summary>
		/// Club-level values with a private partner list. c7 starts true, and every other flag
		/// starts false.
		/// </summary>
		public class C1065MO {
			public bool generated;

			public bool is_amended;
			public bool is_final;
			public bool is_name_change;
			public bool c4;
			public bool c5;
			public bool c6;
			public string club_name = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public string club_ein = "";
			public bool c7 = true;
			public string line4 = "";
			public string line6 = "";
			public string line10 = "";
			public string line11 = "";
			public string line13 = "";
			public string line17 = "";
			public string line18 = "";
			public string line19 = "";
			public bool addition;
			public bool subtraction;

			private ArrayList partners = new ArrayList();

			/// <summary>
			/// share and adjustment arrive as strings, unlike C510MD's double percent, so any
			/// number formatting must happen before this call.
			/// </summary>
			public void addPartner(string name, bool resident,
					   string ssn, string share, string adjustment) {

				C1065record_MO record = new C1065record_MO();
				record.name = name;
				record.resident = resident;
				record.ssn = ssn;
				record.share = share;
				record.adjustment = adjustment;
				partners.Add(record);
			}

			/// <summary>
			/// Uses the same index range and cast as the other getPartner methods.
			/// </summary>
			public C1065record_MO getPartner(int i) {
				return (C1065record_MO) partners[i];
			}

			/// <summary>
			/// Counts addPartner calls, since only addPartner appends to the private list.
			/// </summary>
			public int getNumOfPartners() {
				return partners.Count;
			}
		}

		/// <summary>
		/// One partner row holding only name, residency, ssn, share and adjustment.
		/// </summary>
		public class C1065record_MO {
			public bool resident;
			public string name = "";
			public string ssn = "";
			public string share = "";
			public string adjustment = "";
		}

		/// <summary>
		/// Values for one member. The plain, _k1-suffixed and t_-prefixed line fields are separate
		/// strings that nothing here keeps in step.
		/// </summary>
		public class CNRP_MO {
			public int memId;
			public string club_name = "";
			public string club_ein = "";
			public string member_name = "";
			public string ssn = "";
			public string line5 = "";
			public string line11 = "";
			public string line13a = "";
			public string line13b = "";
			public string line5_k1 = "";
			public string line11_k1 = "";
			public string line13a_k1 = "";
			public string line13b_k1 = "";
			public string t_line6 = "";
			public string t_line10 = "";
			public string t_line13 = "";
			public string t_line17 = "";
			public string t_line18 = "";
			public string t_line19 = "";
			public string line18 = "";
			public string line19 = "";
		}

		/// <summary>
		/// Club-level values mixing doubles, ints, strings and flags, plus a private partner list.
		/// All flags start false.
		/// </summary>
		public class C204NY {
			public bool generated;
		
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			public string reason = "";

			public double line91;          
			public double line92;             
			public double line94;             
			public double line95;             
			public double line97;          	
			public double line99;             
			public double line102;            
			public double line103;            
			public double line104;         	
			public double line106;         	
			public string line107b = "";
			public string line109b = "";
			public double line106b_1;      
			public double line106b_2;      
			/// <summary>
			/// These two are ints rather than doubles, so assigning a fractional value requires an
			/// explicit conversion by the caller.
			/// </summary>
			public int line106f_1;    
			public int line106f_2;     
			public string line107_num ="";  
			public double line107a;          
			public double line108;          
			public string line109_num = "";
			public double line109a;          
			public double line110;          

			public bool c1_1;
			public bool c1_2;
			public bool c1_3;
			public bool c1_4;
			public bool c1_5;
			public bool c2_1;
			public bool c2_2;
			public bool c2_3;
			public bool c2_4;
			public bool c3_1;
			public bool c3_2;
			public bool c3_3;
			public bool c3_4;

			public bool lineB1;
			public bool lineG1;
			public bool lineG2;
			public bool lineH;
			public bool lineI;
			public bool lineJ;
			public bool lineK;
			public bool lineL;
			public bool lineM;
			public bool lineN;
			public bool lineO;
			public bool line117;

			/// <summary>
			/// Each pN_scan_line string starts empty and is never built from the other fields here.
			/// </summary>
			public string p1_scan_line = "";
			public string p2_scan_line = "";
			public string p3_scan_line = "";
			public string p4_scan_line = "";
			public string p5_scan_line = "";
			public string p6_scan_line = "";
			public string p7_scan_line = "";
			public string p8_scan_line = "";
			public string patt_scan_line = "";
		
		
			public double a3;
			public double s3;

			private ArrayList partners = new ArrayList();

			/// <summary>
			/// Stores the caller's object itself rather than a copy, so later changes to that
			/// record are visible through getPartner.
			/// </summary>
			public void addPartner(C204record_NY record) {
				partners.Add(record);
			}

			/// <summary>
			/// Throws ArgumentOutOfRangeException when i is outside 0..getNumOfPartners() - 1.
			/// </summary>
			public C204record_NY getPartner(int i) {
				return (C204record_NY) partners[i];
			}

			public int getNumOfPartners() {
				return partners.Count;
			}
		}

		/// <summary>
		/// One partner row. lineA_investment starts true, and all other flags start false.
		/// </summary>
		public class C204record_NY {

			public int id;
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public double percent;
			public double d1_1;
			public double d1_2;
			public double d1_3;
			public double d2_1;
			public double d2_2;
			public double d2_3;
			public double line_5;
			public double line_6;
			public double line_8;
			public double line_9;
			public double line_11;
			public double line_13;
			public double line_16;
			public double line_17;
			public double line_18;
			public double line_20a;
			public string line_20b ="";
			public double line_21;
			public double line_22a;
			public string line_22b ="";
			public double line_23;
			/// <summary>
			/// These residency flags are independent, and nothing here stops several from being set
			/// at once or all left clear.
			/// </summary>
			public bool nys_full;
			public bool nyc_full;
			public bool yonkers_full;
			public bool nys_part;
			public bool nyc_part;
			public bool yonkers_part;
			public bool nys_nonres;
			public bool yonkers_nonres;
			public bool final;
			public bool amended;
			/// <summary>
			/// Dash-separated preset date strings that are stored as text and never parsed here.
			/// </summary>
			public string start_date = "01-01-2010";
			public string end_date = "12-31-2010";
			public bool lineD_general;
			public bool lineD_limited;
			public bool lineE_individual;
			public bool lineA_investment = true;
			public bool lineG;
			public string line_20_num ="";
			public string line_22_num ="";

			public string p1_scan_line = "";
			public string p2_scan_line = "";
			public string p3_scan_line = "";
			public string p4_scan_line = "";
		}

		/// <summary>
		/// Club-level values. StartDate and EndDate are real DateTime values fixed at construction,
		/// and c1_6 through c1_12 start true.
		/// </summary>
		public class CF3MA {
			public bool generated;

			public System.DateTime StartDate = new System.DateTime(2010, 01, 01);
			public System.DateTime EndDate = new System.DateTime(2010, 12, 31);
			public int num_of_partners;
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_date = "";
			public string gross_income = "";
			public bool c1_1;
			public bool c1_2;
			public bool c1_3;
			public bool c1_4;
			public bool c1_5;
			public bool c1_6 = true;
			public bool c1_7 = true;
			public bool c1_8 = true;
			public bool c1_9 = true;
			public bool c1_10 = true;
			public bool c1_11 = true;
			public bool c1_12 = true;
			public bool c23_neg;
			public bool c26_neg;
			public string f15 = "";
			public string f16 = "";
			public string f17 = "";
			public string f18 = "";
			public string f19 = "";
			public string f21 = "";
			public string f22 = "";
			public string f23 = "";
			public string f26 = "";

			/// <summary>
			/// type starts at 1, not 0. The fed_ strings that follow start empty and are not filled
			/// from any other holder here.
			/// </summary>
			public int type = 1;
			public string fed_42 = "";
			public string fed_43a = "";
			public string fed_43b = "";
			public string fed_45 = "";
			public string fed_46a = "";
			public string fed_48 = "";
			public string fed_50d = "";
			public string fed_51c = "";
			public string fed_52a = "";
			public string fed_52b = "";
			public string fed_53a = "";
			public string fed_53b = "";
			public string fed_54 = "";

			/// <summary>
			/// Two doubles that start at 0.0.
			/// </summary>
			public double stcg;
			public double stcl;

			public bool audit;

			/// <summary>
			/// The empty constructor adds nothing, so the field initializers above are the only
			/// defaults.
			/// </summary>
			public CF3MA() { }
		}

		/// <summary>
		/// Values for one member. Its DateTime period defaults match CF3MA's, but the two are set
		/// independently.
		/// </summary>
		public class CK1_MA {
			public System.DateTime StartDate = new System.DateTime(2010, 01, 01);
			public System.DateTime EndDate = new System.DateTime(2010, 12, 31);
			public int memId;
			public string name = "";
			public string ssn ="";       
			public string address = "";  
			public string city ="";      
			public string state ="";     
			public string zip ="";       
			public string club_name = "";
			public string club_ein = "";  
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public bool c1_1;            
			public bool c1_2;          
			public bool c1_3;            
			public bool c1_4;            
			public string f8 = "";
			public string f9 = "";
			public string f10 = "";
			public string f11 = "";
			public string f13 = "";
			public string f14 = "";
			public string f15 = "";

			/// <summary>
			/// Each cN flag is a separate bool, and none is tied to the string field that follows
			/// it.
			/// </summary>
			public bool c15;
			public string f18 = "";

			public bool c18;
			public string f25 = "";
			public string f26 = "";
			public string f27 = "";

			public bool c25;
			public bool c26;
			public bool c27;
			public string f28 = "";
			public string f29 = "";
			public string f30 = "";

			public bool c30;
			public string f31_1 = "";
			public string f31_2 = "";
			public string f31_3 = "";
			public string f31_4 = "";
			public string f32_1 = "";
			public string f32_2 = "";
			public string f32_3 = "";
			public string f32_4 = "";
			public string f33_1 = "";
			public string f33_2 = "";
			public string f33_3 = "";
			public string f33_4 = "";
		}


		/// <summary>
		/// Club-level values with a private partner list. Its f1_ lines are doubles here, unlike
		/// the string fields of the same names in other holders.
		/// </summary>
		public class C106CO {
			public bool generated;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string colorado_id = "";
			public string date_started = "";
			public bool chb_final;
			public bool chb_amended;
			public bool chb_adj;
			public double f1_2;
			public double f1_3;
			public double f1_4;
			public double f1_5;
			public double f1_6;
			public double f1_7;
			public double f1_8;
			public double f1_9;
			public double ex_colorado_gain;

			private ArrayList partners = new ArrayList();

			/// <summary>
			/// Takes two already-formatted address lines, unlike C510MD, which joins city, state
			/// and zip itself.
			/// </summary>
			public void addPartner(string name, string address1,
					string address2, string ssn, double percent, int memId) {

				C106record_CO record = new C106record_CO();
				record.name = name;
				record.address1 = address1;
				record.address2 = address2;
				record.ssn = ssn;
				record.percent = percent;
				record.memId = memId;
				partners.Add(record);
			}

			/// <summary>
			/// Uses the same index range and cast rules as the other getPartner methods.
			/// </summary>
			public C106record_CO getPartner(int i) {
				return (C106record_CO) partners[i];
			}

			public int getNumOfPartners() {
				return partners.Count;
			}
		}

		public class C106record_CO {
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
			public double percent;
			public int memId;
		}

		/// <summary>
		/// Club-level values. club_factor starts as the text "0", club_activity as "Finance", and
		/// c4 and c6 as true.
		/// </summary>
		public class C1065NJ {
			public bool generated;

			public bool online;
			public int num_res;
			public int num_with;
			public int num_without;
			public bool c1;
			public bool c2;
			public bool c3;
			public bool c5;
			public bool c7;
			public bool c8;
			public bool c9;
			public bool c10;

			/// <summary>
			/// The p100_ group duplicates several club details in separate fields, and nothing here
			/// copies club_ values into it.
			/// </summary>
			public int p100_num_res;
			public int p100_num_with;
			public int p100_num_without;
			public double p100_money_res;
			public double p100_money_with;
			public double p100_money_without;
			public int p100_corporate_factor;
			public double p100_total_fee;
			public double p100_line1;
			public double p100_line2;
			public double p100_line3;
			public double p100_line4;
			public double p100_line5;
			public double p100_line6;
			public double p100_line7;
			public double p100_line8;
			public double p100_line9;
			public double p100_refund;
			public bool p100_amended;

			/// <summary>
			/// schL_ values are doubles starting at 0.0 and flags starting false.
			/// </summary>
			public double schL_line5a;
			public double schL_line6a;
			public double schL_line8a;
			public double schL_line8b;
			public double schL_line8c;
			public double schL_line8d;
			public double schL_line8f;
			public double schL_line10a;
			public double schL_line10f;
			public double schL_line11a;
			public double schL_line11f;
			public double schL_line12d;
			public bool schL_c1;
			public bool schL_c2;
			public bool schL_c3;
			
			public string club_ein = "";
			public string club_factor = "0";
			public string club_activity = "Finance";
			public string club_start_date = "";
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string line5 = "";
			public string line6 = "";
			public string line8 = "";
			public string line10 = "";
			public string line11 = "";
			public string line12 = "";
			public string line13b = "";
			public string line13c = "";
			public string line14 = "";
			public string interest_us = "";
			public string interest_nj = "";
			public string line15g = "";
			public string line15h = "";
			public string line16 = "";
			public string line16b = "";
			public string line19 = "";
			public string line19b = "";
			public string line21 = "";
			public string line21b = "";
			public bool c4 = true;
			public bool c6 = true;
	
			public string p100_club_name = "";
			public string p100_club_address = "";
			public string p100_club_city = "";
			public string p100_club_state = "";
			public string p100_club_zip = "";
			public string p100_vendor_id = "";
			public string p100_scanband_line = "";
			public string p100_ein = "";
			public string schL_c1_date_1 = "";
			public string schL_c1_date_2 = "";
			public string schL_c1_date_3 = "";
			public string schL_c2_date_1 = "";
			public string schL_c2_date_2 = "";
			public string schL_c2_date_3 = "";
		}

		public class CK1_NJ {
			public int memId;
			public string name = "";
			public string ssn = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string res_status = "";
			/// <summary>
			/// Defaults to DateTime.Now at the moment the object is created, so two instances made
			/// at different times differ. Callers needing a fixed date must assign one.
			/// </summary>
			public DateTime start_date = DateTime.Now;
			public bool c1;
			public bool c2;
			public bool c3;
			public string line1 = "";
			public string line1b = "";
			public string line4 = "";
			public string line4b = "";
			public string line6 = "";
			public string line6b = "";
			public string d1_1 = "";
			public string d1_2 = "";
			public string d2_1 = "";
			public string d2_2 = "";
			public string d3_1 = "";
			public string d3_2 = "";
			/// <summary>
			/// print starts true, so a new member holder counts as printable until a caller clears
			/// it.
			/// </summary>
			public bool print = true;
		}

		/// <summary>
		/// Club-level values. c_p65 and c_cash start true, and the remaining c_ flags start false.
		/// </summary>
		public class C1065PA {
			public bool generated;

			public bool c_p65 = true;
			public bool c_pa20s;
			public bool c_koz;
			public bool c_initial;
			public bool c_final;
			public bool c_addresschange;
			public bool c_amended;
			public bool c_cash = true;

			public string club_ein1 = "";
			public string club_ein2 = "";
			public string club_name = "";
			public string pa_account = "";
			public string naic_code = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string start_date = "";

			/// <summary>
			/// Each double here starts at the number in its own name, for example line3 = 3 and
			/// line15 = 15. A field that is never assigned therefore holds that number, not 0.0.
			/// </summary>
			public double line3 = 3;
			public double line4 = 4;
			public double line5b = 5;
			public double line9 = 9;
			public double line10 = 10;
			public double line11 = 11;
			public double line12 = 12;
			public double line15 = 15;

			public bool c2;
			public bool c3;
			public bool c4;
			public bool c5;
			public bool c6;
			public bool c7;
			public bool c8;
			public bool c9;
			public bool c10;
			public bool c11;
			public bool c12;

			public string preparer_ssn = "";

			public double pa_line1 = 1;
			public double pa_line3 = 3;
			public double pa_line4 = 4;
			public double pa_line6 = 6;
			public double pa_line7 = 7;
			public double pa_line8 = 8;
			/// <summary>
			/// Both message strings start as "See attachment" rather than empty.
			/// </summary>
			public string pa_us_interest_message = "See attachment";
			public string pa_pa_interest_message = "See attachment";

			public double pb_line1 = 1;
			public double pb_line3 = 3;
			public double pb_line4 = 4;
			public double pb_line6 = 6;
			public double pb_line7 = 7;
			public double pb_line8 = 8;
			public double pb_line9 = 9;
			public string pb_us_dividend_message = "See attachment";
			public string pb_pa_dividend_message = "See attachment";

			/// <summary>
			/// The same rule holds for the pd1_, pb_, pa_ and pm1_ doubles: lettered variants use
			/// the leading number, so pm1_line12e starts at 12.
			/// </summary>
			public double pd1_line3 = 3;
			public double pd1_line4 = 4;
			public double pd1_line7 = 7;
			public double pd1_line8 = 8;
			public double pd1_line10 = 10;
			public double pd1_line12 = 12;
			public double pd1_line14 = 14;
			public double pd1_line16 = 16;
			public double pd1_line17 = 17;
			public double pd1_line18 = 18;
			/// <summary>
			/// These three flags start true.
			/// </summary>
			public bool pd2_c_blank = true;
			public bool pd3_c_blank = true;
			public bool pd4_c_blank = true;

			public double pm1_line4a = 4;
			public double pm1_line4c = 4;
			public double pm1_line5a = 5;
			public double pm1_line5d = 5;
			public double pm1_line7a = 7;
			public double pm1_line7e = 7;
			public double pm1_line8a = 8;
			public double pm1_line8d = 8;
			public double pm1_line8e = 8;
			public double pm1_line11a = 11;
			public double pm1_line11c = 11;
			public double pm1_line12a = 12;
			public double pm1_line12c = 12;
			public double pm1_line12d = 12;
			public double pm1_line12e = 12;

		}

		/// <summary>
		/// Values for one member. ssn and club_ein are split across numbered string fields, and
		/// nothing here splits or joins them.
		/// </summary>
		public class CK1_PA {
			public bool c_limited;

			public int memId;

			public string first_name = "";
			public string last_name = "";
			public string ssn1 = "";
			public string ssn2 = "";
			public string ssn3 = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string club_name = "";
			public string club_ein1 = "";
			public string club_ein2 = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";

			public string club_account = "";
			public string res_code = "";
			public string d1 = "";
			public string d2 = "";
			public string d3 = "";

			/// <summary>
			/// As in C1065PA, each line double starts at the number in its name, for example line16
			/// = 16.
			/// </summary>
			public double line2 = 2;
			public double line3 = 3;
			public double line4 = 4;
			public double line8 = 8;
			public double line10 = 10;
			public double line16 = 16;

			/// <summary>
			/// All seven of these flags start true, while c_limited above starts false.
			/// </summary>
			public bool c_loss = true;
			public bool c_final = true;
			public bool c_amended = true;
			public bool c_individual = true;
			public bool c_general = true;
			public bool c_partnership = true;
			public bool c_llc = true;

			public string phone = "";
			public bool print = true;
		}

		public partial class C1065IA {

			/// <summary>
			/// generated starts false; nothing in this part sets it.
			/// </summary>
			public bool generated;

			public int residents;
			public int non_residents;

			public bool llc;

			public double line1;
			public double line2;
			public double line4;
			public double line5;
			public double line7;
			public double line8;
			public double line9;
			/// <summary>
			/// The three prior-year incomes and the col sums are plain doubles. Nothing here
			/// computes the col5_sum to col7_sum totals from partner rows.
			/// </summary>
			public double income_3y_ago;
			public double income_2y_ago;
			public double income_1y_ago;
			public double col5_sum;
			public double col6_sum;
			public double col7_sum;

			public bool address_change;
			public bool amended;
			public int num_of_partners;
			public bool llp;
			public bool income_within_iowa;
			public bool rent_within_iowa;
			public bool other_activity;

			/// <summary>
			/// Copies each listed field of the argument into a new C1065record_IA before appending
			/// it to partners. Later changes to the argument do not reach the stored row, and any
			/// field not listed keeps the new instance's default. A null argument throws
			/// NullReferenceException on the first field read.
			/// </summary>
			public void addPartner(C1065record_IA _record) {
			
				C1065record_IA record = new C1065record_IA();
				record.name = _record.name;
				record.address = _record.address;
				record.address2 = _record.address2;
				record.resident = _record.resident;
				record.ssn = _record.ssn;
				record.percent = _record.percent;
				record.col5 = _record.col5;
				record.col6 = _record.col6;
				record.col7 = _record.col7;
				record.line5 = _record.line5;
				record.line6 = _record.line6;
				record.line8 = _record.line8;
				record.line9 = _record.line9;
				record.line10 = _record.line10;
				record.line11 = _record.line11;
				record.line13 = _record.line13;
				record.line17 = _record.line17;
				record.line18 = _record.line18;
				record.line19 = _record.line19;
				record.memId = _record.memId;
				partners.Add(record);
			}

			/// <summary>
			/// Throws ArgumentOutOfRangeException when i is outside 0..getNumOfPartners() - 1.
			/// </summary>
			public C1065record_IA getPartner(int i) {
				return (C1065record_IA) partners[i];
			}

			/// <summary>
			/// Returns the current size of partners.
			/// </summary>
			public int getNumOfPartners() {
				return partners.Count;
			}

		}

	}
}
