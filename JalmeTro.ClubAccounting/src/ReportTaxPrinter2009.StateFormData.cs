/*
 * Bundles the values for a set of report pages as plain data classes nested in
 * ReportTaxPrinter2009, most of them public fields with starting defaults. Several classes pair
 * with a record class and keep those records in an ArrayList, reached through add methods, a
 * zero-based indexed getter that casts on the way out, and a count method. C565 builds its three
 * C565aux1 supplements and its C565aux2 list in field initializers, so all four exist as soon as a
 * C565 is created. None of the methods shown computes a total or checks a value; they only store,
 * copy, count or return what they are given.
 */
using System;
using System.Collections;
using System.Security;
using System.Security.Permissions;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009 : Report
	{
		public partial class C565
		{
			
			public string f1_1 = "Finance";
			public string f1_2 = "Investment Club";
			/// <summary>
			/// Stored as one literal with runs of spaces inside; nothing in this class splits or
			/// reformats it.
			/// </summary>
			public string f1_3 = "5    2    3    9    1    0";

			public string f1_4 = "";
			public string f1_5 = "";
			public string f1_7 = "";
			public string f1_58 = "";
			public string f1_9 = "";
			public string f1_10 = "";
			public string f1_15 = "";
			public string f1_60 = "";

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

			public bool c1_2 = true;
			public bool c2_43 = true;
			public bool c2_52 = true;
			public bool c2_73 = true;

      /// <summary>
      /// These four are strings here, while C510MD has fields of the same names typed as double, so
      /// values moving between the two need a conversion.
      /// </summary>
      public string tf_interest = "";
      public string gov_interest = "";
      public string tf_dividend = "";
      public string gov_dividend = "";

			/// <summary>
			/// Constructor arguments fill title1, title2, title3, line565 and blinker in that
			/// order. All three supplements pass an empty last argument, so blinker ends up as an
			/// empty string in each of them rather than the class default.
			/// </summary>
			public C565aux1 i4f = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2009", "Line 4e", "");
			public C565aux1 i10 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2009", "Line 10", "");
			public C565aux1 i22 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2009", "Line 20", "");
			public C565aux2 i23 = new C565aux2();
		}
		/// <summary>
		/// A titled list of three-string records. records is a public ArrayList, so items can also
		/// be added to it directly, bypassing addRecord, but getRecord casts whatever it reads to
		/// C565aux1record.
		/// </summary>
		public class C565aux1
		{
			/// <summary>
			/// Starts false, and no member of this class changes it.
			/// </summary>
			public bool generated = false;
			public string clubName = "";

			public string title1 = "";
			public string title2 = "";
			public string title3 = "";
			public string line565 = "";
			/// <summary>
			/// This default never survives construction, because the only constructor assigns
			/// blinker from its last argument and runs after field initializers.
			/// </summary>
			public string blinker = "Source";

			/// <summary>
			/// Appends the reference as given, so later changes to that object show up in the list.
			/// A null record is stored as is, and getRecord hands it back as null.
			/// </summary>
			public void addRecord(C565aux1record record)
			{
				records.Add(record);
			}
			/// <summary>
			/// Builds a new record from a, b and c in constructor order and appends it, so records
			/// stay in insertion order.
			/// </summary>
			public void addRecord(string a, string b, string c)
			{
				records.Add(new C565aux1record(a,b,c));
			}
			/// <summary>
			/// Index is zero-based. A negative index, or one at or past records.Count, throws
			/// ArgumentOutOfRangeException, and an element that is not a C565aux1record throws
			/// InvalidCastException at the cast.
			/// </summary>
			public C565aux1record getRecord(int i)
			{
				return (C565aux1record) records[i];
			}
			/// <summary>
			/// Declared after the methods, but field initializers run before any constructor body,
			/// so the list already exists when the constructor or any method touches it.
			/// </summary>
			public ArrayList records = new ArrayList();

			/// <summary>
			/// Stores the five values positionally without checks; empty or null strings are kept
			/// as passed.
			/// </summary>
			public C565aux1(string title1, string title2, string title3, string line565, string blinker)
			{
				this.title1 = title1;
				this.title2 = title2;
				this.title3 = title3;
				this.line565 = line565;
				this.blinker = blinker;
			}
		}
		/// <summary>
		/// The only constructor takes all three values, so no instance can be created without
		/// supplying a, b and c.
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
		}
		/// <summary>
		/// Uses the same list pattern as C565aux1, but holds six-string records and has no titles
		/// or constructor, so line565 and clubName keep their defaults until they are assigned.
		/// </summary>
		public class C565aux2
		{
			/// <summary>
			/// Starts false, and no member of this class changes it.
			/// </summary>
			public bool generated = false;
			public string clubName = "";
			public string line565 = "Line 21";
			public void addRecord(C565aux2record record)
			{
				records.Add(record);
			}
			/// <summary>
			/// Arguments map to fields a through f in order. Because all six are strings, two
			/// swapped arguments at a call site still compile and are stored in the wrong fields.
			/// </summary>
			public void addRecord(string a, string b, string c, string d, string e, string f)
			{
				records.Add(new C565aux2record(a,b,c,d,e,f));
			}
			/// <summary>
			/// Follows the same rules as C565aux1.getRecord: an out-of-range index throws
			/// ArgumentOutOfRangeException, and an element of another type throws
			/// InvalidCastException.
			/// </summary>
			public C565aux2record getRecord(int i)
			{
				return (C565aux2record) records[i];
			}
			public ArrayList records = new ArrayList();
		}
		public class C565aux2record
		{
			public string a = "";
			public string b = "";
			public string c = "";
			public string d = "";
			public string e = "";
			public string f = "";
			/// <summary>
			/// Leaves all six fields at their empty-string defaults, so a record can be filled one
			/// field at a time.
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
		}
		/// <summary>
		/// Has no initializer for memId, so a new instance has memId 0 until it is assigned. Of the
		/// bool fields, c1_1 and c1_4 start true and the rest start false.
		/// </summary>
		public class C565K1
		{
			public bool generated = false;
			public int memId;

			public bool c1_1 = true;

			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = true;
			public bool c1_5 = false;
			public bool c1_7 = false;
			public bool c1_8 = false;
			public bool c1_9 = false;
			public bool c1_10 = false;
			public bool c2_1 = false;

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
		}

		/// <summary>
		/// The two partner counters are ints, and the six adjustments plus a2 and b3 are doubles
		/// starting at 0, so arithmetic on them needs no parsing, unlike the string fields of C565.
		/// Both first_return and address_change start true.
		/// </summary>
		public class C165AZ
		{
			public bool generated = false;
			public bool amended = false;
			public string start_date = "01/01/06";
			public string end_date = "12/31/06";
			public string club_name = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public int num_of_partners_r = 0;
			public int num_of_partners_nr = 0;
			public string ein = "";
			public bool first_return = true;
			public bool address_change = true;
			public string club_start_date = "00/00/0000";
			public bool c1 = false;
			public bool c2 = false;
			public string c2_text = "";
			public bool c3 = false;
			public string c3_text = "";
			public bool c4 = false;
			public bool c5 = false;
			public string c5_text = "";
			public string c6_text = "";
			public string c7_text = "";
			public double adj1 = 0;			
			public double adj2 = 0;
			public double adj3 = 0;
			public double adj4 = 0;
			public double adj5 = 0;
			public double adj6 = 0;
			public double a2 = 0;
			public double b3 = 0;
		}

		/// <summary>
		/// Both print and resident start true, and memId starts at 0 like every other uninitialized
		/// memId field in this file.
		/// </summary>
		public class C165K1_AZ
		{
			public int memId;
			public string start_date = "01/01/06";
			public string end_date = "12/31/06";
			public bool print = true;
			public bool amended = false;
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
			public double line1 = 0;
			public double line2 = 0;
			public double line3 = 0;
			public string line12a = "";
			public bool resident = true;
		}

		/// <summary>
		/// Of the c1_ flags, only c1_8 starts true. All string fields start empty.
		/// </summary>
		public class C700GA
		{
			public bool generated = false;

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
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = false;
			public bool c1_5 = false;
			public bool c1_6 = false;
			public bool c1_7 = false;
			public bool c1_8 = true;
			public string old_addr = "";
		}

		public class C700K1_GA
		{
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
		/// The partner list is private, so records can enter only through addPartner and be read
		/// only through getPartner and getNumOfPartners. Because of this, the cast in getPartner
		/// cannot meet an element of a foreign type, unlike the public lists in C565aux1 and
		/// C565aux2.
		/// </summary>
		public class C510MD
		{
			public bool generated = false;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			public string years = "";
			public int residents = 0;
			public int non_residents = 0;
			public string phone = "";
			public double line2 = 0;
			public double line4 = 0;
			public double tf_interest = 0;
			public double gov_interest = 0;
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c2_1 = false;
			public bool c2_2 = false;
			public bool c2_3 = false;
			public bool c2_4 = false;
			public bool chb_adj = false;
			public bool chb_passthrough = false;

			private ArrayList partners = new ArrayList();
			/// <summary>
			/// Creates a fresh C510record_MD on each call and copies the seven arguments into it.
			/// Nothing checks for a repeated memId or ssn, so adding the same partner twice
			/// produces two entries.
			/// </summary>
			public void addPartner(string name, string address1, string address2, string ssn, double percent, bool resident, int memId)
			{
				C510record_MD record = new C510record_MD();
				record.name = name;
				record.address1 = address1;
				record.address2 = address2;
				record.ssn = ssn;
				record.percent = percent;
				record.resident = resident;
				record.memId = memId;
				partners.Add(record);
			}

			/// <summary>
			/// Zero-based. Valid indexes run from 0 to getNumOfPartners() - 1; for example, with 3
			/// partners, index 3 throws ArgumentOutOfRangeException.
			/// </summary>
			public C510record_MD getPartner(int i)
			{
				return (C510record_MD) partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		/// <summary>
		/// percent is stored exactly as passed to addPartner, with no range check.
		/// </summary>
		public class C510record_MD
		{
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
			public double percent = 0;
			public bool resident = false;
			public int memId;
		}

		/// <summary>
		/// num_of_partners is a plain counter that is assigned from outside. Unlike the classes
		/// that hold partner lists, nothing here counts entries to produce it.
		/// </summary>
		public class CM3MN
		{
			public bool generated = false;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string minn_id = "";
			public int num_of_partners = 0;
			public string club_ein = "";
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = false;
			public string old_address = "";
		}

		/// <summary>
		/// Holds its own copy of the club name, address and ein fields alongside the partner's
		/// fields. An instance therefore carries everything it needs, but a change to club data has
		/// to be repeated in every instance.
		/// </summary>
		public class CKPI_MN
		{
			public string name = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string ssn = "";
			public double share = 0;
			public double line1 = 0;
			public double line6 = 0;
			public bool amended = false;
			public int memId;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
		}

		/// <summary>
		/// c7 starts true and every other bool starts false. The line values are strings, so they
		/// hold exactly the text the caller stored, formatting included.
		/// </summary>
		public class C1065MO
		{
			public bool generated = false;

			public bool is_amended = false;
			public bool is_final = false;
			public bool is_name_change = false;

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
			public bool c4 = false;
			public bool c5 = false;
			public bool c6 = false;
			public bool addition = false;
			public bool subtraction = false;

			private ArrayList partners = new ArrayList();
			/// <summary>
			/// share and adjustment arrive as strings and are stored unparsed. A new record is made
			/// on every call, so the list entry does not change when the caller later reassigns its
			/// own variables.
			/// </summary>
			public void addPartner(string name, bool resident, string ssn, string share, string adjustment)
			{
				C1065record_MO record = new C1065record_MO();
				record.name = name;
				record.resident = resident;
				record.ssn = ssn;
				record.share = share;
				record.adjustment = adjustment;
				partners.Add(record);
			}

			/// <summary>
			/// Same zero-based index rule as the other getPartner methods: an index at or past
			/// getNumOfPartners() throws ArgumentOutOfRangeException.
			/// </summary>
			public C1065record_MO getPartner(int i)
			{
				return (C1065record_MO) partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		/// <summary>
		/// resident has no initializer, so it starts false, but addPartner assigns it on every
		/// call.
		/// </summary>
		public class C1065record_MO
		{
			public bool resident;
			public string name = "";
			public string ssn = "";
			public string share = "";
			public string adjustment = "";
		}

		/// <summary>
		/// Each line value appears in a plain form, a _k1 form and, for some lines, a t_ form. All
		/// of these are independent strings, and no member keeps them in step.
		/// </summary>
		public class CNRP_MO
		{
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
			public int memId;
		}

		/// <summary>
		/// Amounts are doubles, except line106f_1 and line106f_2, which are ints and so cannot hold
		/// fractional values.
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

			public double line91 = 0;
			public double line92 = 0;
			public double line94 = 0;
			public double line95 = 0;
			public double line97 = 0;
			public double line99 = 0;
			public double line102 = 0;
			public double line103 = 0;
			public double line104 = 0;
			public double line106 = 0;
			public double line106b_1 = 0;
			public double line106b_2 = 0;
			public int line106f_1 = 0;
			public int line106f_2 = 0;
			public double line107a = 0;
			public string line107b = "";
			public double line108 = 0;
			public double line109a = 0;
			public string line109b = "";
			public double line110 = 0;

			public string date_started = "";
			public string reason = "";

			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = false;
			public bool c1_5 = false;
			public bool c2_1 = false;
			public bool c2_2 = false;
			public bool c2_3 = false;
			public bool c2_4 = false;
			public bool c3_1 = false;
			public bool c3_2 = false;
			public bool c3_3 = false;
			public bool c3_4 = false;

			public bool lineB1 = false;
			public bool lineG1 = false;
			public bool lineG2 = false;
			public bool lineH = false;
			public bool lineI = false;
			public bool lineJ = false;
			public bool lineK = false;
			public bool lineL = false;
			public bool lineM = false;
			public bool lineN = false;
			public bool lineO = false;

			public bool line117 = false;
			public double a3 = 0;
			public double s3 = 0;

			private ArrayList partners = new ArrayList();
			/// <summary>
			/// Stores the caller's record object itself, not a copy, so changing that object after
			/// the call also changes what getPartner returns. This differs from C1065IA.addPartner,
			/// which copies.
			/// </summary>
			public void addPartner(C204record_NY record)
			{
				partners.Add(record);
			}

			/// <summary>
			/// Zero-based; an index outside 0 to getNumOfPartners() - 1 throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public C204record_NY getPartner(int i)
			{
				return (C204record_NY) partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}

			public string line107_num = "";
			public string line109_num = "";

			public string p1_scan_line = "";
			public string p2_scan_line = "";
			public string p3_scan_line = "";
			public string p4_scan_line = "";
			public string p5_scan_line = "";
			public string p6_scan_line = "";
			public string p7_scan_line = "";
			public string p8_scan_line = "";
			public string patt_scan_line = "";
		}
		/// <summary>
		/// Identified by an int id field rather than memId. Of its bool fields, only
		/// lineA_investment starts true.
		/// </summary>
		public class C204record_NY
		{
			public int id;
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public double percent = 0;
			public double d1_1 = 0;
			public double d1_2 = 0;
			public double d1_3 = 0;
			public double d2_1 = 0;
			public double d2_2 = 0;
			public double d2_3 = 0;
			public double line_5 = 0;
			public double line_6 = 0;
			public double line_8 = 0;
			public double line_9 = 0;
			public double line_11 = 0;
			public double line_13 = 0;
			public double line_16 = 0;
			public double line_17 = 0;
			public double line_18 = 0;
			public string line_20b = "";
			public double line_20a = 0;
			public double line_21 = 0;
			public string line_22b = "";
			public double line_22a = 0;
			public double line_23 = 0;
			public bool nys_full = false;
			public bool nyc_full = false;
			public bool yonkers_full = false;
			public bool nys_part = false;
			public bool nyc_part = false;
			public bool yonkers_part = false;
			public bool nys_nonres = false;
			public bool yonkers_nonres = false;
			public bool lineD_general = false;
			public bool lineD_limited = false;
			public bool lineE_individual = false;
			public bool lineG = false;
			public bool final = false;
			public bool amended = false;
			public string start_date = "01-01-2009";
			public string end_date = "12-31-2009";

			public string line_20_num = "";
			public string line_22_num = "";

			public bool lineA_investment = true;

			public string p1_scan_line = "";
			public string p2_scan_line = "";
			public string p3_scan_line = "";
			public string p4_scan_line = "";
		}

		/// <summary>
		/// c1_1 through c1_5 start false and c1_6 through c1_12 start true. stcg and stcl are
		/// doubles, while gross_income and the f fields are strings.
		/// </summary>
		public class CF3MA
		{
			public bool generated = false;

			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = false;
			public bool c1_5 = false;
			public bool c1_6 = true;
			public bool c1_7 = true;
			public bool c1_8 = true;
			public bool c1_9 = true;
			public bool c1_10 = true;
			public bool c1_11 = true;
			public bool c1_12 = true;
			public int num_of_partners = 0;
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_date = "";
			public string gross_income = "";
			public double stcg = 0;
			public double stcl = 0;
			public bool c23_neg = false;
			public bool c26_neg = false;
			public string f15 = "";
			public string f16 = "";
			public string f17 = "";
			public string f18 = "";
			public string f19 = "";
			public string f21 = "";
			public string f22 = "";
			public string f23 = "";
			public string f26 = "";
		}

		/// <summary>
		/// Several string fields have a bool with the same number (f15 and c15, f18 and c18, f25
		/// through f27 with c25 through c27, f30 and c30). Each pair is two independent fields, and
		/// nothing here keeps them consistent.
		/// </summary>
		public class CK1_MA
		{
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = false;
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
			public string f8 = "";
			public string f9 = "";
			public string f10 = "";
			public string f11 = "";
			public string f13 = "";
			public string f14 = "";
			public string f15 = "";
			public bool c15 = false;
			public string f18 = "";
			public bool c18 = false;
			public string f25 = "";
			public bool c25 = false;
			public string f26 = "";
			public bool c26 = false;
			public string f27 = "";
			public bool c27 = false;
			public string f28 = "";
			public string f29 = "";
			public string f30 = "";
			public bool c30 = false;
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
			public int memId;
		}

		/// <summary>
		/// Follows the same private-list pattern as C510MD, but addPartner takes no resident flag
		/// and C106record_CO has no such field.
		/// </summary>
		public class C106CO
		{
			public bool generated = false;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string colorado_id = "";
			public bool chb_final = false;
			public bool chb_amended = false;
			public bool chb_adj = false;
			public string date_started = "";

			public double f1_2 = 0;
			public double f1_3 = 0;
			public double f1_4 = 0;
			public double f1_5 = 0;
			public double f1_6 = 0;
			public double f1_7 = 0;
			public double f1_8 = 0;
			public double f1_9 = 0;
			public double ex_colorado_gain = 0;

			private ArrayList partners = new ArrayList();
			/// <summary>
			/// Copies the six arguments into a new record on each call. Duplicates are not
			/// detected, so each call adds one entry.
			/// </summary>
			public void addPartner(string name, string address1, string address2, string ssn, double percent, int memId)
			{
				C106record_CO record = new C106record_CO();
				record.name = name;
				record.address1 = address1;
				record.address2 = address2;
				record.ssn = ssn;
				record.percent = percent;
				record.memId = memId;
				partners.Add(record);
			}

			public C106record_CO getPartner(int i)
			{
				return (C106record_CO) partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		public class C106record_CO
		{
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
			public double percent = 0;
			public int memId;
		}

		/// <summary>
		/// c4 and c6 start true. club_factor starts as the string "0", so an unfilled instance
		/// reads as zero there rather than empty. The p100_ club fields are separate from the plain
		/// club fields (for example p100_club_name beside club_name), and no member copies one into
		/// the other.
		/// </summary>
		public class C1065NJ
		{
			public bool generated = false;
			public bool online = false;

			public bool c1 = false;
			public bool c2 = false;
			public bool c3 = false;
			public bool c4 = true;
			public bool c5 = false;
			public bool c6 = true;
			public bool c7 = false;
			public bool c8 = false;
			public bool c9 = false;
			public bool c10 = false;

			public int num_res = 0;
			public int num_with = 0;
			public int num_without = 0;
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

			public string club_ein = "";
			public string club_factor = "0";
			public string club_activity = "Finance";
			public string club_start_date = "";

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";

			// Page 1 of the INFO-100
			public int p100_num_res = 0;
			public int p100_num_with = 0;
			public int p100_num_without = 0;
			public double p100_money_res = 0;
			public double p100_money_with = 0;
			public double p100_money_without = 0;
			/// <summary>
			/// This is an int, while club_factor is a string, so moving a value between them needs
			/// a conversion.
			/// </summary>
			public int p100_corporate_factor = 0;
			public double p100_total_fee = 0;
			public double p100_line1 = 0;
			public double p100_line2 = 0;
			public double p100_line3 = 0;
			public double p100_line4 = 0;
			public double p100_line5 = 0;
			public double p100_line6 = 0;
			public double p100_line7 = 0;
			public double p100_line8 = 0;
			public double p100_line9 = 0;
			public double p100_refund = 0;
			public bool p100_amended = false;

			public string p100_club_name = "";
			public string p100_club_address = "";
			public string p100_club_city = "";
			public string p100_club_state = "";
			public string p100_club_zip = "";

			// Page 2 of the INFO-100
			public string p100_vendor_id = "";
			public string p100_scanband_line = "";
			public string p100_ein = "";

			// Schedule L
			public double schL_line5a = 0;
			public double schL_line6a = 0;
			public double schL_line8a = 0;
			public double schL_line8b = 0;
			public double schL_line8c = 0;
			public double schL_line8d = 0;
			public double schL_line8f = 0;
			public double schL_line10a = 0;
			public double schL_line10f = 0;
			public double schL_line11a = 0;
			public double schL_line11f = 0;
			public bool schL_c1 = false;
			public bool schL_c2 = false;
			public bool schL_c3 = false;
			public string schL_c1_date_1 = "";
			public string schL_c1_date_2 = "";
			public string schL_c1_date_3 = "";
			public string schL_c2_date_1 = "";
			public string schL_c2_date_2 = "";
			public string schL_c2_date_3 = "";
			public double schL_line12d = 0;
		}

		/// <summary>
		/// print starts true and the three c flags start false.
		/// </summary>
		public class CK1_NJ
		{
			public bool c1 = false;
			public bool c2 = false;
			public bool c3 = false;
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
			/// Set from DateTime.Now when each instance is created, so it holds the local clock
			/// time of construction, including the time of day, until it is overwritten.
			/// </summary>
			public DateTime start_date = DateTime.Now;
			public string d1_1 = "";
			public string d1_2 = "";
			public string d2_1 = "";
			public string d2_2 = "";
			public string d3_1 = "";
			public string d3_2 = "";
			public string line1 = "";
			public string line1b = "";
			public string line4 = "";
			public string line4b = "";
			public string line6 = "";
			public string line6b = "";
			public bool print = true;
		}

		/// <summary>
		/// c_p65, c_cash and the three pdN_c_blank flags start true, and every other bool starts
		/// false. The four message strings start with the same text.
		/// </summary>
		public class C1065PA
		{
			public bool generated = false;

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

			public bool c_pa20s = false;
			public bool c_koz = false;
			public bool c_initial = false;
			public bool c_final = false;
			public bool c_addresschange = false;
			public bool c_amended = false;
			public bool c2 = false;
			public bool c3 = false;
			public bool c4 = false;
			public bool c5 = false;
			public bool c6 = false;
			public bool c7 = false;
			public bool c8 = false;
			public bool c9 = false;
			public bool c10 = false;
			public bool c11 = false;
			public bool c12 = false;

			public double line3 = 3;
			public double line4 = 4;
			public double line5b = 5;
			public double line9 = 9;
			public double line10 = 10;
			public double line11 = 11;
			public double line12 = 12;
			public double line15 = 15;
			public bool c_p65 = true;
			public bool c_cash = true;
			public string preparer_ssn = "";

			public double pa_line1 = 1;
			public double pa_line3 = 3;
			public double pa_line4 = 4;
			public double pa_line6 = 6;
			public double pa_line7 = 7;
			public double pa_line8 = 8;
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
		/// c_limited starts false; every other bool, including print, starts true.
		/// </summary>
		public class CK1_PA
		{
			public bool c_limited = false;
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

			public double line2 = 2;
			public double line3 = 3;
			public double line4 = 4;
			public double line8 = 8;
			public double line10 = 10;
			public double line16 = 16;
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

		/// <summary>
		/// residents and non_residents have no initializers and start at 0. col5_sum, col6_sum and
		/// col7_sum are plain fields that addPartner does not update, so they do not track the col5
		/// to col7 values of the stored records on their own.
		/// </summary>
		public class C1065IA
		{
			public bool generated = false;
			public int residents;
			public int non_residents;
			public bool llc = false;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";

			private ArrayList partners = new ArrayList();

			public double line1 = 0;
			public double line2 = 0;
			public double line4 = 0;
			public double line5 = 0;
			public double line7 = 0;
			public double line8 = 0;
			public double line9 = 0;
			public double income_3y_ago = 0;
			public double income_2y_ago = 0;
			public double income_1y_ago = 0;
			public double col5_sum = 0;
			public double col6_sum = 0;
			public double col7_sum = 0;

			public bool partnership = true;

			/// <summary>
			/// Copies every field of the passed C1065record_IA into a new record before storing it,
			/// so the caller can reuse or change _record afterwards without affecting the list. A
			/// field added to C1065record_IA must also be copied here, or it stays at its default
			/// in the stored entry. A null _record throws NullReferenceException at the first copy.
			/// </summary>
			public void addPartner(C1065record_IA _record)
			{
				C1065record_IA record = new C1065record_IA();
				record.name = _record.name;
				record.address = _record.address;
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
			/// Zero-based; an index at or past getNumOfPartners() throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public C1065record_IA getPartner(int i)
			{
				return (C1065record_IA) partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		/// <summary>
		/// Has only the implicit parameterless constructor, so instances are filled field by field.
		/// Until a field is assigned, the doubles are 0, resident is false and the strings are
		/// empty.
		/// </summary>
		public class C1065record_IA
		{
			public bool resident = false;
			public double percent = 0;
			public double col5 = 0;
			public double col6 = 0;
			public double col7 = 0;
			public double line5 = 0;
			public double line6 = 0;
			public double line8 = 0;
			public double line9 = 0;
			public double line10 = 0;
			public double line11 = 0;
			public double line13 = 0;
			public double line17 = 0;
			public double line18 = 0;
			public double line19 = 0;
			public int memId;
			public string name = "";
			public string address = "";
			public string ssn = "";
		}
	}
}
