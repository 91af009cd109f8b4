/*
 * Declares plain data holders, nested in ReportTaxPrinter2011, that carry values for a set of tax
 * forms: a group built around C565 and per-state groups whose summaries name Arizona, Georgia,
 * Maryland, Minnesota, Missouri, New York, Massachusetts, Colorado, New Jersey, Pennsylvania and
 * Iowa. Nearly every member is a public field with an initializer, so other code fills an instance
 * field by field and reads it back, and no method here computes any amount. Repeating rows go
 * through small ArrayList wrappers: a header object appends with addRecord or addPartner and reads
 * by zero-based index with getRecord or getPartner, using getNumOfPartners as the loop bound where
 * one exists. Each row read back is cast to its record type, so each list may hold only that type
 * or null.
 */
using System;
using System.Collections;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
        public partial class C565
        {
            /// <summary>
            /// Three fields start with fixed text and the rest start as empty strings, so a C565
            /// that is never filled still yields these three values, and no string field reads as
            /// null unless code assigns null to it.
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
            /// The f2, f3 and f4 groups each open with a _201 and _202 pair, while the f1 group has
            /// none.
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
            public string f3_75 = "";
            /// <summary>
            /// Several stems, here 11 through 14, come in three forms: plain, with a c suffix and
            /// with a t suffix. They are separate strings and nothing here keeps them consistent,
            /// so a caller that sets one variant has to set the others itself if they are meant to
            /// agree.
            /// </summary>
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
            /// <summary>
            /// The 93 and 94 stems exist only in their c and t forms, with no plain field beside
            /// them.
            /// </summary>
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
            /// All four flags start true, so a new C565 reports them as set until code assigns
            /// false.
            /// </summary>
            public bool c1_2 = true;
            public bool c2_43 = true;
            public bool c2_52 = true;
            public bool c2_73 = true;

            /// <summary>
            /// These interest and dividend values are strings, so any number formatting happens
            /// where they are assigned; nothing here converts them.
            /// </summary>
            public string tf_interest = "";
            public string gov_interest = "";
            public string tf_dividend = "";
            public string gov_dividend = "";

            /// <summary>
            /// Each supplement list is created with the instance and splits its heading across
            /// title1 to title3, with the fourth argument stored as line565. The fifth argument,
            /// empty in all three, is assigned to blinker by the constructor, so these instances
            /// hold an empty blinker rather than that field's initializer.
            /// </summary>
            public C565aux1 i4f = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2011", "Line 4e", "");
            public C565aux1 i10 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2011", "Line 10", "");
            public C565aux1 i22 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2011", "Line 20", "");
            /// <summary>
            /// i23 uses the parameterless C565aux2, so its line565 comes from that class's
            /// initializer instead of being passed in, and it has no title fields at all.
            /// </summary>
            public C565aux2 i23 = new C565aux2();
        };

        /// <summary>
        /// Holds one supplement's headings and its rows; rows go in through either addRecord
        /// overload and come back by index through getRecord, and ArrayList keeps insertion order,
        /// so index 0 is always the first row added.
        /// </summary>
        public class C565aux1
        {
            /// <summary>
            /// Starts false and is not changed by any member of this class.
            /// </summary>
            public bool generated = false;
            /// <summary>
            /// The constructor does not take a club name, so clubName stays empty until assigned
            /// from outside.
            /// </summary>
            public string clubName = "";
            public string title1 = "";
            public string title2 = "";
            public string title3 = "";
            public string line565 = "";
            /// <summary>
            /// The only constructor assigns blinker from its argument, so every instance ends up
            /// with whatever the caller passed, including an empty string.
            /// </summary>
            public string blinker = "Source";

            /// <summary>
            /// Public and untyped, so code can also add to it or read Count directly; anything
            /// added that is not a C565aux1record makes getRecord throw InvalidCastException at
            /// that index, while a null entry comes back as null.
            /// </summary>
            public ArrayList records = new ArrayList();

            /// <summary>
            /// Sets the three titles, line565 and blinker; clubName, generated and records keep
            /// their initializers, so each new instance starts with an empty record list.
            /// </summary>
            public C565aux1(string title1, string title2, string title3, string line565, string blinker)
            {
                this.title1 = title1;
                this.title2 = title2;
                this.title3 = title3;
                this.line565 = line565;
                this.blinker = blinker;
            }

            /// <summary>
            /// Appends the given object as is, null included, because ArrayList accepts null;
            /// getRecord then returns null at that position.
            /// </summary>
            public void addRecord(C565aux1record record)
            {
                records.Add(record);
            }

            /// <summary>
            /// Wraps three strings into a new C565aux1record, keeping argument order: the first
            /// goes to a, the second to b, the third to c.
            /// </summary>
            public void addRecord(string a, string b, string c)
            {
                records.Add(new C565aux1record(a, b, c));
            }

            /// <summary>
            /// Index is zero-based; a value below 0 or not less than records.Count throws
            /// ArgumentOutOfRangeException from the ArrayList indexer. Example: after two calls to
            /// addRecord, only indexes 0 and 1 are valid.
            /// </summary>
            public C565aux1record getRecord(int i)
            {
                return ((C565aux1record)(records[i]));
            }
        };

        /// <summary>
        /// The constructor takes its three strings positionally, so swapping arguments at a call
        /// site swaps the stored values without any error.
        /// </summary>
        public class C565aux1record
        {
            public string a = "";
            public string b = "";
            public string c = "";

            public C565aux1record(string a, string b, string c)
            {
                this.a = a;
                this.b = b;
                this.c = c;
            }
        };

        /// <summary>
        /// Same pattern as C565aux1 with six-string rows, but it has no constructor parameters:
        /// clubName starts empty, generated starts false and line565 keeps its fixed initializer.
        /// </summary>
        public class C565aux2
        {
            public bool generated = false;
            public string clubName = "";
            public string line565 = "Line 21";

            public ArrayList records = new ArrayList();

            public void addRecord(C565aux2record record)
            {
                records.Add(record);
            }

            /// <summary>
            /// Builds a C565aux2record from six strings, stored in order into a through f.
            /// </summary>
            public void addRecord(string a, string b, string c, string d, string e, string f)
            {
                records.Add(new C565aux2record(a, b, c, d, e, f));
            }

            /// <summary>
            /// Same indexing rule as C565aux1.getRecord: zero-based, and out of range throws
            /// ArgumentOutOfRangeException; a non-record entry throws InvalidCastException.
            /// </summary>
            public C565aux2record getRecord(int i)
            {
                return ((C565aux2record)(records[i]));
            }
        };

        public class C565aux2record 
        {
            public string a = "";
            public string b = "";
            public string c = "";
            public string d = "";
            public string e = "";
            public string f = "";

            /// <summary>
            /// Leaves all six fields as empty strings, so a caller can assign them one at a time
            /// before passing the record to addRecord.
            /// </summary>
            public C565aux2record()
            {
            }

            public C565aux2record(string a, string b, string c, string d, string e, string f)
            {
                this.a = a;
                this.b = b;
                this.c = c;
                this.d = d;
                this.e = e;
                this.f = f;
            }
        };

        /// <summary>
        /// Row that carries a memId plus many string and bool values; it has no methods, so every
        /// value is assigned from outside.
        /// </summary>
        public class C565K1
        {
            public bool generated = false;
            /// <summary>
            /// The flags from c1_2 to c2_1 have no initializer and start false, while c1_1 and
            /// c1_4, declared at the end, start true.
            /// </summary>
            public bool c1_2;
            public bool c1_3;
            public bool c1_5;
            public bool c1_7;
            public bool c1_8;
            public bool c1_9;
            public bool c1_10;
            public bool c2_1;

            /// <summary>
            /// An int that defaults to 0, so a record whose memId is never assigned cannot be told
            /// apart from one assigned 0.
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
            /// The 33 and 34 stems, like 2, 27 and 28 below, come in plain, c and t variants that
            /// are separate strings; 28 has only its c and t forms.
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
        };

        /// <summary>
        /// Arizona.  ADOR 10331
        /// </summary>
        public class C165AZ
        {
            /// <summary>
            /// Both flags start false; the period strings that follow start with fixed text.
            /// </summary>
            public bool generated = false;
            public bool amended = false;

            /// <summary>
            /// Period bounds are preformatted strings rather than DateTime, so no validation or
            /// formatting happens here; the text is used as assigned.
            /// </summary>
            public string start_date = "01/01/06";
            public string end_date = "12/31/06";

            public string club_name = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string ein = "";
            /// <summary>
            /// Both start true, so a new instance reports them as set until code assigns false.
            /// </summary>
            public bool first_return = true;
            public bool address_change = true;
            public string club_start_date = "00/00/0000";
            public int num_of_partners_r;	// number of resident partners
            public int num_of_partners_nr;	// non-resident partners
            public bool c1;		// Cash basis
            public bool c2;		// GAAP
            public bool c3;		// IRS basis
            public bool c4;		// No tax attribs
            /// <summary>
            /// Text fields sit beside some of the flags above; nothing here ties a text field to
            /// its flag, so one can be filled while the other is unset.
            /// </summary>
            public string c2_text = "";
            public string c3_text = "";
            public bool c5;		// non-conformity	
            public string c5_text = "";
            public string c6_text = "";
            public string c7_text = "";
            /// <summary>
            /// The adjustment amounts are doubles that start at 0.0 until assigned.
            /// </summary>
            public double adj1;			// computation
            public double adj2;
            public double adj3;
            public double adj4;
            public double adj5;
            public double adj6;
            public double a2;		// a2,b2,b3 - AZ data from Investments
            public double b3;		// and Changes screens
        }

        /// <summary>
        /// Arizona.  ADOR 10403.  Schedule K-1, Arizona Members Share of Income Etc.
        /// </summary>
        public class C165K1_AZ
        {
            /// <summary>
            /// amended starts false and print starts true, so every new instance has print set
            /// until code clears it.
            /// </summary>
            public bool amended;
            public bool print = true;
            public string start_date = "01/01/06";
            public string end_date = "12/31/06";
            /// <summary>
            /// Identity and address values are strings that start empty; the club address lines are
            /// kept apart from the row's own three address lines.
            /// </summary>
            public string ssn = "";
            public string ein = "";
            public string addr1 = "";
            public string addr2 = "";
            public string addr3 = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string club_addr3 = "";
            public string ppb = "";
            public string plb = "";
            public string pob = "";
            public string ppa = "";
            public string pla = "";
            public string poa = "";
            public string line12a = "";
            public double line1;		// quorum schedule
            public double line2;		// charitable contributions
            public double line3;		// foreign taxes taken
            /// <summary>
            /// An int that defaults to 0 when never assigned.
            /// </summary>
            public int memId;
            /// <summary>
            /// Starts true, so a new instance reads as resident unless code assigns false.
            /// </summary>
            public bool resident = true;
        }

        /// <summary>
        /// Georgia.  Schedule 700.  Arrayed data structures
        /// </summary>
        public class C700GA
        {
            /// <summary>
            /// Of the c1 flags, only c1_8 starts true; c1_1 to c1_7 start false.
            /// </summary>
            public bool generated = false;
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public bool c1_5;
            public bool c1_6;
            public bool c1_7;
            public bool c1_8 = true;
            /// <summary>
            /// The numbered strings are grouped as f1, f2 and f3, all starting empty.
            /// </summary>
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
            /// Previous name and address parts are held in separate strings, each starting empty,
            /// apart from the numbered fields.
            /// </summary>
            public string old_addr = "";
            public string old_name = "";
            public string old_city = "";
            public string old_state = "";
            public string old_zip = "";
        }

        /// <summary>
        /// Georgia.  Schedule 700 K-1.
        /// </summary>
        public class C700K1_GA
        {
            /// <summary>
            /// Row holding a memId and seven string fields, f1 to f7, all starting empty.
            /// </summary>
            public int memId;
            public string f1 = "";
            public string f2 = "";
            public string f3 = "";
            public string f4 = "";
            public string f5 = "";
            public string f6 = "";
            public string f7 = "";
        }

        /// <summary>
        /// Maryland.  Form 510
        /// </summary>
		public class C510MD
		{
            /// <summary>
            /// Header values plus a private partner list; rows go in only through addPartner and
            /// come out through getPartner, with getNumOfPartners as the bound.
            /// </summary>
            public bool generated = false;
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			public string phone = "";
			public string years = "";
			/// <summary>
			/// Private, so no other code can add rows of another type; every entry here is a
			/// C510record_MD built by addPartner, which keeps the cast in getPartner from failing.
			/// </summary>
			private ArrayList partners = new ArrayList();
			/// <summary>
			/// addPartner leaves these counts unchanged; they are set separately from the partner
			/// list and nothing here makes them match its length.
			/// </summary>
			public int residents;
			public int non_residents;
			public double line2;
			public double line4;
			/// <summary>
			/// Held as doubles here, while C565 keeps values of the same names as strings.
			/// </summary>
			public double tf_interest;
			public double gov_interest;
			public bool c1_1;
			public bool c1_2;
            public bool c2_1;
            public bool c2_2;
            public bool c2_3;
            public bool c2_4;
            /// <summary>
            /// Both start false explicitly, the same as the other bool fields here that have no
            /// initializer.
            /// </summary>
            public bool chb_adj = false;
            public bool chb_passthrough = false;

            /// <summary>
            /// Creates a new C510record_MD, copies every argument into it and appends it. address2
            /// joins city, state and zip with single spaces: city A, state B and zip C give "A B
            /// C"; empty parts still leave their spaces, so three empty parts give two spaces, and
            /// a null part adds nothing because concatenation treats null as empty. City, state and
            /// zip are also kept separately.
            /// </summary>
            public void addPartner(string name, string address, string city, string state, string zip, string ssn, double percent, bool resident, int memId)
            {
                C510record_MD partner = new C510record_MD();
                partner.name = name;
                partner.address1 = address;
                partner.address2 = city + " " + state + " " + zip;
                partner.city = city;
                partner.state = state;
                partner.zip = zip;
                partner.ssn = ssn;
                partner.percent = percent;
                partner.resident = resident;
                partner.memId = memId;
                partners.Add(partner);
            }

            /// <summary>
            /// Zero-based; an index outside 0 to getNumOfPartners() minus 1 throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public C510record_MD getPartner(int i)
            {
                return ((C510record_MD)(partners[i]));
            }

            /// <summary>
            /// Number of rows added so far; a loop from 0 up to, but not including, this value
            /// visits every partner in the order added.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

		};

        /// <summary>
        /// Created here only by C510MD.addPartner; percent is stored as given, so its scale depends
        /// on the caller.
        /// </summary>
        public class C510record_MD
        {
            public double percent;
            public bool resident;
            public int memId;
            public string name = "";
            public string address1 = "";
            public string address2 = "";
            public string city = "";
            public string state = "";
            public string zip = "";
            public string ssn = "";
        };

        /// <summary>
        /// Minnesota.  Form M3 PA
        /// </summary>
        public class CM3MN
        {
            /// <summary>
            /// num_of_partners is a plain int counter; this class holds no partner list.
            /// </summary>
            public bool generated = false;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string minn_id = "";
            public string club_ein = "";
            /// <summary>
            /// Defaults to 0 when never assigned.
            /// </summary>
            public int num_of_partners;
            public bool c1_1;               // initial return
            public bool c1_2;				// final return
            public bool c1_3;				// corporate status changed
            public bool c1_4;				// amended return
            public string old_address = ""; // old address if c1_3
        };

        /// <summary>
        /// Minnesota.  Form KPI
        /// </summary>
        public class CKPI_MN
        {
            /// <summary>
            /// Row that repeats the club name, address and EIN, so each one carries that
            /// information without the header object.
            /// </summary>
            public string name = "";
            public string address = "";
            public string city = "";
            public string state = "";
            public string zip = "";
            public string ssn = "";
            /// <summary>
            /// Amounts are doubles that start at 0.0.
            /// </summary>
            public double share;
            public double line1;
            public double line6;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public bool amended;
            public int memId;
        };

        /// <summary>
        /// Missouri.  Schedule NRP
        /// </summary>
        public class C1065MO
        {
            /// <summary>
            /// The three status flags start false explicitly; of c4 to c7 only c7 starts true.
            /// </summary>
            public bool generated = false;
            public bool is_amended = false;          
            public bool is_final = false;
            public bool is_name_change = false;
            public string club_name = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string club_ein = "";
            public bool c4;               // 4: Information Only            
            public bool c5;               // 5: NY Apportionment          
            public bool c6;               // 6: Total Members          
            public bool c7 = true;        // 7: members only
            /// <summary>
            /// Line values are strings, so any number formatting happens before assignment.
            /// </summary>
            public string line4 = "";
            public string line6 = "";
            public string line10 = "";
            public string line11 = "";
            public string line13 = "";
            public string line17 = "";
            public string line18 = "";
            public string line19 = "";
            /// <summary>
            /// Two separate flags that start false; nothing here prevents both being true at once.
            /// </summary>
            public bool addition;
            public bool subtraction;
            /// <summary>
            /// Private, so rows enter only through addPartner as C1065record_MO, which keeps the
            /// cast in getPartner from failing.
            /// </summary>
            private ArrayList partners = new ArrayList();

            /// <summary>
            /// Unlike C510MD.addPartner, share and adjustment arrive as strings and are stored as
            /// given. Each call appends a new record, and nothing checks for a member already in
            /// the list, so adding the same member twice yields two rows.
            /// </summary>
            public void addPartner(string name, bool resident, string ssn, string share, string adjustment)
            {
                C1065record_MO partner = new C1065record_MO();
                partner.name = name;
                partner.resident = resident;
                partner.ssn = ssn; 
                partner.share = share;
                partner.adjustment = adjustment;
                partners.Add(partner);
            }

            /// <summary>
            /// Zero-based; an out-of-range index throws ArgumentOutOfRangeException from the
            /// ArrayList indexer.
            /// </summary>
            public C1065record_MO getPartner(int i)
            {
                return ((C1065record_MO)(partners[i]));
            }

            /// <summary>
            /// Count of rows added so far, the bound for loops over getPartner.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }
        };

        /// <summary>
        /// Missouri.  (NRP) Schedule NRP -- Members Share of Income etc.
        /// </summary>
        public class C1065record_MO
        {
            /// <summary>
            /// Starts false, so a row built without setting it reads as non-resident.
            /// </summary>
            public bool resident;
            public string name = "";             // id, name
            public string ssn = "";              // ssn
            public string share = "";            // share
            public string adjustment = "";       // adjustment
        };

        /// <summary>
        /// Missouri.  Federal K-1
        /// </summary>
        public class CNRP_MO
        {
            public string club_name = "";
            public string club_ein = "";
            public string member_name = "";
            /// <summary>
            /// Defaults to 0 when never assigned.
            /// </summary>
            public int memId;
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
        };

        /// <summary>
        /// New York.  Form 204
        /// </summary>
        public class C204NY
        {
            public bool generated = false;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public string date_started = "";
            public string reason = "";
            /// <summary>
            /// Numbered line amounts are doubles that start at 0.0.
            /// </summary>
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
            public double line106b_1;
            public double line106b_2;
            public int line106f_1;		// Part-year resident days			
            public int line106f_2;		// Non-resident days		
            public double line107a;
            /// <summary>
            /// line107b and line109b, and line107_num and line109_num, are strings stored beside
            /// the doubles line107a and line109a; nothing here links their values.
            /// </summary>
            public string line107b = "";
            public double line108;
            public double line109a;
            public string line109b = "";
            public double line110;
            public string line107_num = "";
            public string line109_num = "";
            /// <summary>
            /// Nine separate scan-line strings, p1 to p8 plus patt, all starting empty.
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
            public bool c1_1;           //2008 Changes
            public bool c1_2;           //2008 Changes
            public bool c1_3;           //2008 Changes
            public bool c1_4;           //2008 Changes
            public bool c1_5;           //2008 Changes
            public bool c2_1;           //Schedule K-1 
            public bool c2_2;           //Schedule K-1 
            public bool c2_3;           //Schedule K-1 
            public bool c2_4;           //Schedule K-1 
            public bool c3_1;           //Type of Entity
            public bool c3_2;           //Type of Entity
            public bool c3_3;           //Type of Entity
            public bool c3_4;           //Type of Entity

            /// <summary>
            /// The letter-line flags and line117 start false.
            /// </summary>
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
            public double a3;
            public double s3;

            /// <summary>
            /// Stores the caller's object itself, not a copy, so changes made to it after this call
            /// show up through getPartner; a null argument is stored and later returned as null.
            /// </summary>
            public void addPartner(C204record_NY record)
            {
                partners.Add(record);
            }

            /// <summary>
            /// Zero-based; an out-of-range index throws ArgumentOutOfRangeException.
            /// </summary>
            public C204record_NY getPartner(int i)
            {
                return ((C204record_NY)(partners[i]));
            }

            /// <summary>
            /// Number of records added, the bound for loops over getPartner.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Declared after the methods, but field initializers run when the instance is created,
            /// before any constructor body, so addPartner can be called on a new C204NY.
            /// </summary>
            private ArrayList partners = new ArrayList();
        };

        /// <summary>
        /// New York.  Form 204.  Data structure for partner information.
        /// </summary>
        public class C204record_NY
        {
            /// <summary>
            /// id is an int that starts at 0; of the line flags, only lineA_investment starts true.
            /// </summary>
            public int id;
            public bool lineA_investment = true;
            public bool lineD_general;
            public bool lineD_limited;
            public bool lineE_individual;
            public bool lineG;
            public string name = "";
            public string address1 = "";
            public string address2 = "";
            public string ssn = "";
            public string city = "";
            public string state = "";
            public string zip = "";
            /// <summary>
            /// Period bounds are strings with fixed default text, unlike CF3MA, which uses
            /// DateTime.
            /// </summary>
            public string start_date = "01-01-2011";
            public string end_date = "12-31-2011";
            /// <summary>
            /// Stored as a double that starts at 0.0; its scale depends on the caller.
            /// </summary>
            public double percent;
            public double d1_1;
            public double d1_2;
            public double d1_3;
            public double d2_1;
            public double d2_2;
            public double d2_3;
            /// <summary>
            /// The residency flags are separate booleans, all false by default, and nothing here
            /// keeps them mutually exclusive.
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
            /// line_20b and line_22b are strings kept beside the doubles line_20a and line_22a;
            /// nothing here derives one from the other.
            /// </summary>
            public string line_20b = "";
            public string line_22b = "";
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
            public double line_21;
            public double line_22a;
            public double line_23;
            /// <summary>
            /// Two number strings and four scan-line strings, all starting empty.
            /// </summary>
            public string line_20_num = "";
            public string line_22_num = "";
            public string p1_scan_line = "";
            public string p2_scan_line = "";
            public string p3_scan_line = "";
            public string p4_scan_line = "";
        };

        /// <summary>
        /// Massachusetts.  Schedule PFP (Form F3).
        /// </summary>
        public class CF3MA
        {
            /// <summary>
            /// Header values for one filing; num_of_partners is a plain counter, as this class
            /// holds no partner list.
            /// </summary>
            public bool generated = false;
            public string club_name = "";
            public string club_ein = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_date = "";
            public int num_of_partners;
            /// <summary>
            /// c1_1 to c1_5 start false, while c1_6 to c1_12 below start true.
            /// </summary>
            public bool c1_1;           
            public bool c1_2;            
            public bool c1_3;            
            public bool c1_4;            
            public bool c1_5;
            public string gross_income = "";
            public bool c1_6 = true;     // cash basis
            public bool c1_7 = true;     // no adjustment
            public bool c1_8 = true;     // schedule included
            public bool c1_9 = true;     // adjusted net stcg/stl report
            public bool c1_10 = true;    // short period return
            public bool c1_11 = true;    // net capital gain reported on line 49 of Federal form 1065
            public bool c1_12 = true;    // net capital gain on form 1120S only
            public bool c23_neg;         // line 23, fed 1065
            public bool c26_neg;         // line 26, fed 1065
            public bool audit;
            /// <summary>
            /// Numbered amounts are kept as strings, so formatting happens before assignment.
            /// </summary>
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
            /// Starts at 1, not 0.
            /// </summary>
            public int type = 1;
            /// <summary>
            /// Doubles that start at 0.0.
            /// </summary>
            public double stcg;
            public double stcl;
            // Asks the following questions
            public string fed_42 = "";	//42, Interest
            public string fed_43a = "";	//43a, Dividends
            public string fed_43b = "";	//43b, Dividends qualified
            public string fed_45 = "";	//45, Taxable refunds
            public string fed_46a = "";	//46a, Schedule D			
            public string fed_48 = "";	//48, Other income
            public string fed_50d = "";	//50, Contributions
            public string fed_51c = "";	//51, IRC 179
            public string fed_52a = "";	//52a, Short term capital gain/loss
            public string fed_52b = "";	//52b, Long term capital gain/loss
            public string fed_53a = "";	//53a, Long term capital gain
            public string fed_53b = "";	//53b, Qualified dividends
            public string fed_54 = "";	//54, Investment interest expenses
            /// <summary>
            /// Unlike the string period fields of most classes here, these are DateTime values, so
            /// formatting is left to the code that reads them.
            /// </summary>
            public DateTime StartDate = new DateTime(2011, 1, 1);
            public DateTime EndDate = new DateTime(2011, 12, 31);
        };

        /// <summary>
        /// Massachusetts.  Schedule K1 Form F3.
        /// </summary>
        public class CK1_MA
        {
            /// <summary>
            /// Row repeating the club's name, EIN and address beside the member's own; the numbered
            /// string fields all start empty.
            /// </summary>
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
            public bool c1_1;           // regular class (a, b) members
            public bool c1_2;           // private foundation class c members
            public bool c1_3;           // exempt organization class e (non-invest gains)
            public bool c1_4;           // exempt organization class e (invest gains)
            /// <summary>
            /// These flags share their numbers with the string fields f15, f18, f25, f26, f27 and
            /// f30; nothing here ties a flag to its field.
            /// </summary>
            public bool c15;
            public bool c18;
            public bool c25;
            public bool c26;
            public bool c27;
            public bool c30;
            public string f8 = "";
            public string f9 = "";
            public string f10 = "";
            public string f11 = "";
            public string f13 = "";
            public string f14 = "";
            public string f15 = "";
            public string f18 = "";
            public string f25 = "";
            public string f26 = "";
            public string f27 = "";
            public string f28 = "";
            public string f29 = "";
            public string f30 = "";
            /// <summary>
            /// Three groups of four strings, f31 to f33, each cell starting empty.
            /// </summary>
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
            /// <summary>
            /// Each instance gets its own DateTime values, independent of CF3MA's.
            /// </summary>
            public DateTime StartDate = new DateTime(2011, 1, 1);
            public DateTime EndDate = new DateTime(2011, 12, 31);
            /// <summary>
            /// Defaults to 0 when never assigned.
            /// </summary>
            public int memId;
        }

        /// <summary>
        /// Colorado.  Form 106.
        /// </summary>
        public class C106CO
        {
            /// <summary>
            /// Header values with a private partner list reached through addPartner, getPartner and
            /// getNumOfPartners.
            /// </summary>
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public string colorado_id = "";
            public string date_started = "";
            /// <summary>
            /// Private, so only C106record_CO rows built by addPartner enter it, which keeps the
            /// cast in getPartner from failing.
            /// </summary>
            private ArrayList partners = new ArrayList();
            public bool chb_final;
            public bool chb_amended;
            public bool chb_adj;
            /// <summary>
            /// The f1 amounts are doubles starting at 0.0 and run from f1_2 to f1_9, with no f1_1.
            /// </summary>
            public double f1_2;
            public double f1_3;
            public double f1_4;
            public double f1_5;
            public double f1_6;
            public double f1_7;
            public double f1_8;
            public double f1_9;
            public double ex_colorado_gain;
            /// <summary>
            /// Has no initializer but still starts false, as every bool field does.
            /// </summary>
            public bool generated;

            /// <summary>
            /// Takes both address lines already formed and stores them as given, unlike
            /// C510MD.addPartner, which builds its second line from city, state and zip.
            /// </summary>
            public void addPartner(string name, string address1, string address2, string ssn, double percent, int memId)
            {
                C106record_CO partner = new C106record_CO();
                partner.name = name;
                partner.address1 = address1;
                partner.address2 = address2;
                partner.ssn = ssn;
                partner.percent = percent;
                partner.memId = memId;
                partners.Add(partner);
            }

            /// <summary>
            /// Zero-based; an out-of-range index throws ArgumentOutOfRangeException.
            /// </summary>
            public C106record_CO getPartner(int i)
            {
                return ((C106record_CO)(partners[i]));
            }

            /// <summary>
            /// Number of rows added, the bound for loops over getPartner.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }
        };

        /// <summary>
        /// Created here only by C106CO.addPartner; percent is stored as passed.
        /// </summary>
        public class C106record_CO
        {
            public string name = "";
            public string address1 = "";
            public string address2 = "";
            public string ssn = "";
            public double percent;
            public int memId;
        };

        /// <summary>
        /// New Jersey.  Form NJ-1000.
        /// </summary>
        public class C1065NJ
        {
            /// <summary>
            /// club_factor is text that starts as "0" and club_activity starts with fixed text; the
            /// other club strings start empty.
            /// </summary>
            public string club_ein = "";
            public string club_factor = "0";
            public string club_activity = "Finance";
            public string club_start_date = "";
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            /// <summary>
            /// Line values here are strings, while the P100 and Schedule L values below are doubles
            /// and ints.
            /// </summary>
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
            public string line15g = "";             // Inter/Guaranteed resident
            public string line15h = "";             // Inter/Guaranteed nonres
            public string line16 = "";
            public string line16b = "";
            public string line19 = "";
            public string line19b = "";
            public string line21 = "";
            public string line21b = "";
            /// <summary>
            /// c4 and c6 start true; the other numbered flags start false.
            /// </summary>
            public bool c4 = true;
            public bool c6 = true;
            public int num_res;		// number of resident members
            public int num_with;	// number of members with loss limitation
            public int num_without;	// without loss limitation
            public bool c1;		// computed staus of GP's
            public bool c2;		// computed status of LP's
            public bool c3;		// computed status of LLC's
            public bool c5;		// New York source income
            public bool c7;		// Amended return
            public bool c8;		// Final return
            public bool c9;		// Short period return
            public bool c10;		// Change of address
            public bool generated = false;
            public bool online;		// TRUE for online filling
			// Electronic filing, Schedule P100
			public int p100_num_res;
			/// <summary>
			/// Counts are ints and money amounts are doubles; the p100_club_ fields and p100_ein
			/// repeat the club identity held above, and nothing here copies one set into the other.
			/// </summary>
			public int p100_num_with;
			public int p100_num_without;
			public double p100_money_res;
			public double p100_money_with;
			public double p100_money_without;
			/// <summary>
			/// An int, while club_factor above is a string; nothing here converts between them.
			/// </summary>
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
			public string p100_club_name = "";
			public string p100_club_address = "";
			public string p100_club_city = "";
			public string p100_club_state = "";
			public string p100_club_zip = "";
			public string p100_vendor_id = "";
			public string p100_scanband_line= "";
			public string p100_ein = "";
            public bool p100_amended;
			// Schedule L
			public double schL_line5a;
			/// <summary>
			/// Schedule L amounts are doubles starting at 0.0.
			/// </summary>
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
			/// <summary>
			/// Three separate flags, all false by default.
			/// </summary>
			public bool schL_c1;
			public bool schL_c2;
			public bool schL_c3;
			/// <summary>
			/// schL_c1 and schL_c2 each have three date strings; schL_c3 has none.
			/// </summary>
			public string schL_c1_date_1 = "";
			public string schL_c1_date_2 = "";
			public string schL_c1_date_3 = "";
			public string schL_c2_date_1 = "";
			public string schL_c2_date_2 = "";
			public string schL_c2_date_3 = "";
		};

        /// <summary>
        /// New Jersey.  K-1, Form NJ-1065.
		/// </summary>
        public class CK1_NJ
        {
			/// <summary>
			/// Row repeating club identity beside the member's own; most fields are strings that
			/// start empty.
			/// </summary>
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
            /// DateTime.Now is read when each instance is created, so start_date holds that local
            /// moment, time of day included, until code assigns another value.
            /// </summary>
            public DateTime start_date = DateTime.Now;
            public string d1_1 = "";
            public string d1_2 = "";
            public string d2_1 = "";
            public string d2_2 = "";
            public string d3_1 = "";
            public string d3_2 = "";
            /// <summary>
            /// Line values come in pairs, a plain field and a b field, all strings.
            /// </summary>
            public string line1 = "";
            public string line1b = "";
            public string line4 = "";
            public string line4b = "";
            public string line6 = "";
            public string line6b = "";
            /// <summary>
            /// Defaults to 0 when never assigned.
            /// </summary>
            public int memId;
            public bool c1;		// general partner
            public bool c2;		// limited partner
            public bool c3;		// LLC member
            /// <summary>
            /// Starts true, so a new instance has print set until code clears it.
            /// </summary>
            public bool print = true;
        }

        /// <summary>
        /// Pennsylvania.  PA-1065.
        /// </summary>
        public class C1065PA
        {
            /// <summary>
            /// Header values for one return; the status flags with comments below start false.
            /// </summary>
            public bool generated = false;
            public bool c_pa20s;
            public bool c_koz;
			public bool c_initial;                      // initial return
			public bool c_final;                        // final return
			public bool c_addresschange;                // address change
			public bool c_amended;                      // amended return
            /// <summary>
            /// The EIN is held in two separate strings; nothing here joins or splits them.
            /// </summary>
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
            public double line3 = 3;
            public double line4 = 4;
            public double line5b = 5;
            public double line9 = 9;
            public double line10 = 10;
            public double line11 = 11;
            public double line12 = 12;
            public double line15 = 15;
            /// <summary>
            /// Both flags start true.
            /// </summary>
            public bool c_p65 = true;
            public bool c_cash = true;
            public bool c2;
            public bool c3;						// P-65 votes held
            public bool c4;						// b-corp status unchanged
			public bool c5;						// not regulated investment
            public bool c6;						// pennsylvania s corporation
			public bool c7;						// qualified S corporation subsidiary
            public bool c8;						// elective S corp subsidiary
            public bool c9;						// quoz zone business
            public bool c10;						// quoz zone business partnership
            public bool c11;						// research credit attached
            public bool c12;						// enterprize zone credit attached
            public string preparer_ssn = "";					// Preparer SSN
            public double pa_line1 = 1;            // Part A, interest income on US government obligations
            public double pa_line3 = 3;            // Part A, tax-exempt interest income
            public double pa_line4 = 4;            // Part A, corporate dividends
            public double pa_line6 = 6;            // Part A, capital gains
            public double pa_line7 = 7;            // Part A, net taxable gains
            public double pa_line8 = 8;            // Part A, PA capital loss
            /// <summary>
            /// Both messages start with the same fixed text rather than empty strings.
            /// </summary>
            public string pa_us_interest_message = "See attachment";
            public string pa_pa_interest_message = "See attachment";
            public double pb_line1 = 1;            // Part C, interest taxable in PA
            public double pb_line3 = 3;            // Part C, tax-exempt interest
            public double pb_line4 = 4;            // Part C, corporate dividends
            public double pb_line6 = 6;            // Part C, capital gains
            public double pb_line7 = 7;            // Part C, net taxable gains
            public double pb_line8 = 8;            // Part C, PA capital losses
            public double pb_line9 = 9;            // Part C, net dividends and capital gains from out-of-state corporations
            /// <summary>
            /// Same fixed starting text as the Part A messages.
            /// </summary>
            public string pb_us_dividend_message = "See attachment";
            public string pb_pa_dividend_message = "See attachment";
            public double pd1_line3 = 3;           // Part D1, interest income from interstate commerce
            public double pd1_line4 = 4;           // Part D1, intangible income from interstate commerce
            public double pd1_line7 = 7;           // Part D1, interest income and interstate commerce
            public double pd1_line8 = 8;           // Part D1, intangible income and interstate commerce
            public double pd1_line10 = 10;         // Part D1, interstate sales
            public double pd1_line12 = 12;         // Part D1, interstate property
            public double pd1_line14 = 14;         // Part D1, interstate compensation
            public double pd1_line16 = 16;         // Part D1, numerator
            public double pd1_line17 = 17;         // Part D1, denominator
            public double pd1_line18 = 18;         // Part D1, apportionment factor
            /// <summary>
            /// All three start true.
            /// </summary>
            public bool pd2_c_blank = true;           // Part D2, S corporation
            public bool pd3_c_blank = true;          // Part D3, nondomiciliary trustees
            public bool pd4_c_blank = true;
            public double pm1_line4a = 4;           // supplemental schedule M1: passthrough income PA
            public double pm1_line4c = 4;           // supplemental schedule M1: passthrough income other
            public double pm1_line5a = 5;           // supplemental schedule M1: passthdeductions PA
            public double pm1_line5d = 5;           // supplemental schedule M1: passthdeductions other
            public double pm1_line7a = 7;           // supplemental schedule M1: income per books PA
            public double pm1_line7e = 7;           // supplemental schedule M1: income per books other
            public double pm1_line8a = 8;           // supplemental schedule M1: income not recorded on books PA
            public double pm1_line8d = 8;           // supplemental schedule M1: income not recorded on books other
            public double pm1_line8e = 8;           // supplemental schedule M1: passthrough income
            public double pm1_line11a = 11;          // supplemental schedule M1: direct loss
            public double pm1_line11c = 11;          // supplemental schedule M1: passthrough loss
            public double pm1_line12a = 12;          // supplemental schedule M1: deductions from fedral return PA
            public double pm1_line12c = 12;          // supplemental schedule M1: deductions from fedral return PA
            public double pm1_line12d = 12;          // supplemental schedule M1: passthrough deductions
            public double pm1_line12e = 12;          // supplemental schedule M1: total deductions
        }

        /// <summary>
        /// Pennsylvania.  Schedule PA-20S/PA-65 K-1.
        /// </summary>
        public class CK1_PA
        {
            /// <summary>
            /// First and last names are separate strings, and the SSN is held in three separate
            /// strings that nothing here joins.
            /// </summary>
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
			/// <summary>
			/// The club EIN is likewise held in two separate strings.
			/// </summary>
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
            public double line2 = 2;     // pre-17 year business loss
            public double line3 = 3;     // pre-17 1/1/1996 business loss
            public double line4 = 4;     // portfolio loss
            public double line8 = 8;     // intangible income
            public double line10 = 10;    // other income (loss)
            public double line16 = 16;    // KOZ and/or Research credit
            /// <summary>
            /// All these flags start true except c_limited, which starts false.
            /// </summary>
            public bool c_loss = true;
            public bool c_limited;
            public bool c_final = true;
            public bool c_amended = true;
            public bool c_individual = true;
            public bool c_general = true;
            public bool c_partnership = true;
            public bool c_llc = true;
            /// <summary>
            /// Defaults to 0 when never assigned.
            /// </summary>
            public int memId;
            public string phone = "";
            /// <summary>
            /// Starts true, so a new instance has print set until code clears it.
            /// </summary>
            public bool print = true;
        }

        /// <summary>
        /// Iowa.  Form 27.  Data structures.
        /// </summary>
        public partial class C1065IA
		{
            /// <summary>
            /// Header values plus partner rows reached through addPartner, getPartner and
            /// getNumOfPartners.
            /// </summary>
            public bool generated = false;
            public bool llc;
            /// <summary>
            /// These counts are set separately from the partner rows; addPartner does not update
            /// them.
            /// </summary>
            public int residents;
            public int non_residents;
            public int num_of_partners;
            public bool llp;
            public bool income_within_iowa;
            public bool rent_within_iowa;
            public bool other_activity;
            public double line1;
            public double line2;
            public double line4;
            public double line5;
            public double line7;
            public double line8;
            public double line9;
            public double income_3y_ago;
            public double income_2y_ago;
            public double income_1y_ago;
            /// <summary>
            /// Column sums are separate doubles; addPartner does not add a new row's col5, col6 or
            /// col7 to them.
            /// </summary>
            public double col5_sum;
            public double col6_sum;
            public double col7_sum;
            public bool address_change;
            public bool amended;

			/// <summary>
			/// Copies the listed fields from the argument into a new C1065record_IA and stores that
			/// copy, so assigning the argument's fields after the call does not change the stored
			/// row. Any field of the record not listed here keeps the new object's default. A null
			/// argument throws NullReferenceException at the first field read.
			/// </summary>
			public void addPartner(C1065record_IA _record)
			{
				C1065record_IA partner = new C1065record_IA();
				partner.name = _record.name;
				partner.address = _record.address;
				partner.address2 = _record.address2;
				partner.resident = _record.resident;
				partner.ssn = _record.ssn;
				partner.percent = _record.percent;
				partner.col5 = _record.col5;
				partner.col6 = _record.col6;
				partner.col7 = _record.col7;
				partner.line5 = _record.line5;
				partner.line6 = _record.line6;
				partner.line8 = _record.line8;
				partner.line9 = _record.line9;
				partner.line10 = _record.line10;
				partner.line11 = _record.line11;
				partner.line13 = _record.line13;
				partner.line17 = _record.line17;
				partner.line18 = _record.line18;
				partner.line19 = _record.line19;
				partner.memId = _record.memId;
				partners.Add(partner);
			}

			/// <summary>
			/// Zero-based; an out-of-range index throws ArgumentOutOfRangeException.
			/// </summary>
			public C1065record_IA getPartner(int i)
			{
				return ((C1065record_IA)(partners[i]));
            }

            /// <summary>
            /// Number of rows added, the bound for loops over getPartner.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }
		};
	}
}
