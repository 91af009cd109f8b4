/*
 * Defines the value holders for several tax forms, nested inside the partial ReportTaxPrinter2006
 * class, so outside code names them as ReportTaxPrinter2006.C565 and so on. Nearly every member is
 * a public field with an initial value: a caller builds an instance, overwrites the fields it
 * knows, and any field left alone keeps its initial value. Form-level classes such as C565,
 * C165AZ, C510MD or C1065NJ hold club-wide values, while classes carrying memId hold one member's
 * values. C565 builds its own supplement objects (C565aux1 and C565aux2), which collect rows
 * through addRecord. Four form classes keep a private partner list reachable only through
 * addPartner, getPartner and getNumOfPartners. There are no static fields, so instances never
 * share state.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		public partial class C565
		{
			/// <summary>
			/// The first three fields start with fixed text rather than empty, so a freshly built
			/// C565 already carries them. Every other string field in this class starts empty.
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
			/// The 201 and 202 suffixes repeat on the f2, f3 and f4 prefixes as separate fields.
			/// Nothing here copies one to another, so each must be set on its own.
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
			public string f3_11 = "";
			public string f3_12 = "";
			public string f3_13 = "";
			public string f3_14 = "";
			/// <summary>
			/// The c and t suffixed strings sit beside the plain field of the same number where one
			/// exists (93 and 94 have only c and t, for example). Nothing in the class keeps the
			/// three in step.
			/// </summary>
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
			/// These four check flags start true, unlike the string fields around them, so a caller
			/// must clear any that should come out unchecked.
			/// </summary>
			public bool c1_2 = true;
			public bool c2_43 = true;
			public bool c2_52 = true;
			public bool c2_73 = true;
			/// <summary>
			/// Interest and dividend amounts are held as text here, whereas C510MD keeps
			/// tf_interest and gov_interest as double. Any formatting or parsing between the two is
			/// left to the caller.
			/// </summary>
			public string tf_interest = "";
			public string gov_interest = "";
			public string tf_dividend = "";
			public string gov_dividend = "";
			/// <summary>
			/// Each C565 builds its own three supplement objects when it is constructed, passing
			/// three heading strings and a line label. The last argument is "", which sets blinker
			/// to empty and overrides its initial value.
			/// </summary>
			public C565aux1 i4f = new C565aux1("SUPPLEMENT FOR SCHEDULE K","OTHER PORTFOLIO INCOME","2006","Line 4e","");
			public C565aux1 i10 = new C565aux1("SUPPLEMENT FOR SCHEDULE K","PORTFOLIO INCOME","DEDUCTIONS 2006","Line 10","");
			public C565aux1 i22 = new C565aux1("SUPPLEMENT FOR SCHEDULE K","PORTFOLIO DISTRIBUTIONS","OF MONEY 2006","Line 20","");
			/// <summary>
			/// C565aux2 takes no arguments; its line label comes from its own field initializer.
			/// </summary>
			public C565aux2 i23 = new C565aux2();
		}
		/// <summary>
		/// A titled list of three-column rows. Rows keep the order in which they were added, and
		/// nothing rejects a duplicate row.
		/// </summary>
		public class C565aux1
		{
			/// <summary>
			/// Starts false and is never changed by this class itself. clubName likewise stays
			/// empty until a caller sets it.
			/// </summary>
			public bool generated = false;
			public string clubName = "";
			public string title1 = "";
			public string title2 = "";
			public string title3 = "";
			public string line565 = "";
			/// <summary>
			/// This initializer runs before the constructor body, and the only constructor always
			/// assigns blinker from its argument, so "Source" is overwritten on every construction.
			/// The three C565 instances pass "" and end up with an empty blinker.
			/// </summary>
			public string blinker = "Source";
			/// <summary>
			/// Public, so code can also Add to it directly. getRecord casts each entry it returns,
			/// so only C565aux1record objects should be stored here.
			/// </summary>
			public ArrayList records = new ArrayList();

			/// <summary>
			/// The only constructor, so every C565aux1 needs all five strings. No argument is
			/// checked, so a null goes straight into its field.
			/// </summary>
			public C565aux1(string title1, string title2, string title3, string line565, string blinker)
			{
				this.title1 = title1;
				this.title2 = title2;
				this.title3 = title3;
				this.line565 = line565;
				this.blinker = blinker;
			}

			public void addRecord(C565aux1record record)
			{
				records.Add(record);
			}

			/// <summary>
			/// Wraps the three strings in a new C565aux1record and appends it. For example,
			/// addRecord(x, y, z) adds one row whose a, b and c are x, y and z.
			/// </summary>
			public void addRecord(string a, string b, string c)
			{
				records.Add(new C565aux1record(a,b,c));
			}			

			/// <summary>
			/// i must run from 0 to records.Count - 1; outside that range ArrayList throws
			/// ArgumentOutOfRangeException. An entry of another type makes the cast throw
			/// InvalidCastException. The row returned is the stored object, so changing its fields
			/// changes the list entry.
			/// </summary>
			public C565aux1record getRecord(int i)
			{				
				return (C565aux1record)records[i];
			}
		}
		/// <summary>
		/// One supplement row of three text cells. With only the three-argument constructor, a row
		/// cannot be created without supplying all three.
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
		/// Six-column counterpart of C565aux1, with no titles and no constructor arguments. The
		/// same ordering and indexing rules apply to its records list, which is public as well.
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
			/// Builds a C565aux2record from six strings in argument order, a through f, and appends
			/// it at the end.
			/// </summary>
			public void addRecord(string a, string b, string c, string d, string e, string f)
			{
				records.Add(new C565aux2record(a,b,c,d,e,f));
			}			

			public C565aux2record getRecord(int i)
			{				
				return (C565aux2record)records[i];
			}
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
			/// Declaring the six-argument constructor removes the implicit default one. This empty
			/// constructor is what allows creating a row with all six cells empty and filling them
			/// afterwards.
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
		/// Per-member values tied to a member through memId, which stays 0 until set. c1_1 and c1_4
		/// start true; every other flag here starts false.
		/// </summary>
		public class C565K1
		{
			public bool generated = false;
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
			public int memId = 0;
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
			/// f1_33, f1_34, f2_2 and f2_27 carry c and t suffixed companions as separate strings,
			/// while f2_28 has only the suffixed pair. None of them is derived from another.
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
		}
		/// <summary>
		/// Club-level values. The partner count is split into two int fields and the adjustments
		/// are doubles, while names, addresses and ein are text.
		/// </summary>
		public class C165AZ
		{
			public bool generated = false;
			public bool amended = false;
			public int num_of_partners_r = 0;
			public int num_of_partners_nr = 0;
			public bool c1 = false;
			public bool c2 = false;    
			public bool c3 = false;    
			public bool c4 = false;    
			public bool c5 = false;    			
			public double adj1 = 0;    
			public double adj2 = 0;    
			public double adj3 = 0;    
			public double adj4 = 0;    
			public double adj5 = 0;    
			public double adj6 = 0;
			public double a2 = 0;
			public double b3 = 0;
			/// <summary>
			/// The period fields start with fixed text. C165K1_AZ holds its own copies with the
			/// same initial text, so changing one object's period does not change the other's.
			/// </summary>
			public string start_date = "01/01/06";
			public string end_date = "12/31/06";
			public string club_name = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public string ein = "";
			/// <summary>
			/// first_return and address_change start true, so a club for which neither applies must
			/// have both cleared.
			/// </summary>
			public bool first_return = true;
			public bool address_change = true;
			public string club_start_date = "00/00/00";
			/// <summary>
			/// Text fields exist for c2, c3, c5, c6 and c7. c6_text and c7_text have no matching
			/// bool field, and none of the text fields is tied to a flag by code here.
			/// </summary>
			public string c2_text = "";
			public string c3_text = "";
			public string c5_text = "";
			public string c6_text = "";
			public string c7_text = "";
		}
		/// <summary>
		/// Per-member record with line amounts as doubles, three address lines each for the member
		/// and the club, and resident starting true. memId starts at 0 until a caller sets it.
		/// </summary>
		public class C165K1_AZ
		{
			public bool amended = false;
			public double line1 = 0;
			public double line2 = 0;
			public double line3 = 0;
			public int memId = 0;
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
			public string ppb = "";
			public string plb = "";
			public string pob = "";
			public string ppa = "";
			public string pla = "";
			public string poa = "";
			public string line12a = "";
			public bool resident = true;
		}
		/// <summary>
		/// Club-level values in which c1_8 is the only check flag that starts true. All text
		/// fields, including old_addr, start empty.
		/// </summary>
		public class C700GA
		{
			public bool generated = false;
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;    
			public bool c1_4 = false;    
			public bool c1_5 = false;
			public bool c1_6 = false;    
			public bool c1_7 = false;    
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
			public string old_addr = "";
		}
		/// <summary>
		/// Per-member record holding only memId and seven text fields, f1 to f7.
		/// </summary>
		public class C700K1_GA
		{
			public int memId = 0;
			public string f1 = "";
			public string f2 = "";
			public string f3 = "";
			public string f4 = "";
			public string f5 = "";
			public string f6 = "";
			public string f7 = "";
		}
		/// <summary>
		/// Mixes club-level values with a private partner list. Outside code reaches partners only
		/// through the three methods below, so it can add and read partners but never remove or
		/// reorder them.
		/// </summary>
		public class C510MD
		{
			public bool generated = false;
			/// <summary>
			/// residents and non_residents are plain counts. Nothing here derives them from the
			/// partner list or from each partner's resident flag.
			/// </summary>
			public int residents = 0;
			public int non_residents = 0;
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
			/// No access modifier, so this list is private to C510MD.
			/// </summary>
			ArrayList partners = new ArrayList();

			/// <summary>
			/// Appends one C510record_MD built from the arguments, in call order. No check rejects
			/// a repeated memId or ssn, so calling twice for one member yields two rows. percent is
			/// stored as passed, and nothing checks that the percents add up to any total.
			/// </summary>
			public void addPartner(string name, string address1, string address2, string ssn, double percent, bool resident, int memId)
			{
				C510record_MD rec = new C510record_MD();
				rec.name = name;
				rec.address1 = address1;
				rec.address2 = address2;
				rec.ssn = ssn;
				rec.percent = percent;
				rec.resident = resident;
				rec.memId = memId;
				partners.Add(rec);
			}

			/// <summary>
			/// i must be from 0 to getNumOfPartners() - 1. For example, after three addPartner
			/// calls getPartner(2) is the third partner, while getPartner(3) throws
			/// ArgumentOutOfRangeException. The record returned is the stored object, so editing it
			/// edits the list entry.
			/// </summary>
			public C510record_MD getPartner(int i)
			{				
				return (C510record_MD)partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		public class C510record_MD
		{
			public double percent = 0;
			public bool resident = false;
			public int memId = 0;
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
		}
		
		/// <summary>
		/// num_of_partners is a plain field here, not the count of a list, so it stays 0 until a
		/// caller sets it.
		/// </summary>
		public class CM3MN
		{
			public bool generated = false;
			public int num_of_partners = 0;
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;    
			public bool c1_4 = false;    
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string minn_id = "";
			public string club_ein = "";
			public string old_address = "";
		}
		/// <summary>
		/// Per-member record that repeats the club's name, address and ein beside the member's own.
		/// Each member object therefore needs the club fields filled separately.
		/// </summary>
		public class CKPI_MN
		{
			public double share = 0;
			public double line1 = 0;
			public double line6 = 0;
			public int memId = 0;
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
		/// c7 starts true while every other flag here starts false. addition and subtraction are
		/// independent bools, so nothing stops both being true at once.
		/// </summary>
		public class C1065MO
		{
			public bool generated = false;
			public bool is_amended = false;
			public bool is_final = false;
			public bool is_name_change = false;
			public bool c4 = false;
			public bool c5 = false;
			public bool c6 = false;
			public bool c7 = true;
			public bool addition = false;
			public bool subtraction = false;

			public string club_name = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public string club_ein = "";
			public string line4 = "";
			public string line6 = "";
			public string line10 = "";
			public string line11 = "";
			public string line13 = "";
			public string line17 = "";
			public string line18 = "";
			public string line19 = "";
			ArrayList partners = new ArrayList();

			/// <summary>
			/// Unlike the other addPartner methods, share and adjustment arrive as text and no
			/// memId is stored. Rows can therefore only be matched back to a member by name or ssn.
			/// </summary>
			public void addPartner(string name, bool resident, string ssn, string share, string adjustment)
			{
				C1065record_MO rec = new C1065record_MO();
				rec.name = name;
				rec.resident = resident;
				rec.ssn = ssn;
				rec.share = share;
				rec.adjustment = adjustment;
				partners.Add(rec);
			}
			
			public C1065record_MO getPartner(int i)
			{				
				return (C1065record_MO)partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		public class C1065record_MO
		{
			public bool resident = false;
			public string name = "";
			public string ssn = "";
			public string share = "";
			public string adjustment = "";
		}
		/// <summary>
		/// Per-member record in which line5, line11, line13a and line13b each have a _k1 twin,
		/// while the t_ fields use their own line numbers. All are independent strings, with no
		/// arithmetic between them here.
		/// </summary>
		public class CNRP_MO
		{
			public int memId = 0;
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
		/// a3 and s3 are doubles beside three groups of check flags. Nothing here ties any flag to
		/// an amount.
		/// </summary>
		public class C204NY
		{
			public bool generated = false;
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c2_1 = false;
			public bool c2_2 = false;
			public bool c2_3 = false;
			public bool c2_4 = false;
			public bool c3_1 = false;
			public bool c3_2 = false;
			public bool c3_3 = false;
			public bool c3_4 = false;
			public double a3 = 0;
			public double s3 = 0;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			public string reason = "";
			ArrayList partners = new ArrayList();

			/// <summary>
			/// Stores nys, nyc and yonkers as three independent flags, so one partner may carry any
			/// combination of them, including none. Rows keep call order and duplicates are not
			/// rejected.
			/// </summary>
			public void addPartner(string name, string address1, string address2, string ssn, double percent, bool nys, bool nyc, bool yonkers)
			{
				C204record_NY rec = new C204record_NY();
				rec.name = name;
				rec.address1 = address1;
				rec.address2 = address2;
				rec.ssn = ssn;
				rec.percent = percent;
				rec.nys = nys;
				rec.nyc = nyc;
				rec.yonkers = yonkers;
				partners.Add(rec);
			}
			
			public C204record_NY getPartner(int i)
			{				
				return (C204record_NY)partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		public class C204record_NY
		{
			public double percent = 0;
			public bool nys = false;
			public bool nyc = false;
			public bool yonkers = false;
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
		}		
		/// <summary>
		/// c1_6 to c1_12 start true and c1_1 to c1_5 start false. c23_neg and c26_neg are kept
		/// apart from the text fields f23 and f26, so setting one does not change the other.
		/// </summary>
		public class CF3MA
		{
			public bool generated = false;
			public int num_of_partners = 0;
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
			public bool c23_neg = false;    
			public bool c26_neg = false;    
			/// <summary>
			/// stcg and stcl are separate doubles; nothing here nets one against the other.
			/// </summary>
			public double stcg = 0;
			public double stcl = 0;
                    
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_date = "";
			public string gross_income = "";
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
		/// Per-member record. The f31, f32 and f33 groups each have four numbered parts as separate
		/// strings. c15, c18, c25, c26, c27 and c30 share their numbers with text fields but are
		/// not linked to them.
		/// </summary>
		public class CK1_MA
		{
			public bool c1_1 = false;
			public bool c1_2 = false;
			public bool c1_3 = false;
			public bool c1_4 = false;

			public bool c15 = false;
			public bool c18 = false;
			public bool c25 = false;
			public bool c26 = false;
			public bool c27 = false;
			public bool c30 = false;

			public int memId = 0;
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
			public string f18 = "";    
			public string f25 = "";    
			public string f26 = "";    
			public string f27 = "";    
			public string f28 = "";    
			public string f29 = "";    
			public string f30 = "";    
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
		/// Amounts are doubles here, unlike the text amounts of C565. Partners live in a private
		/// list that only addPartner can extend.
		/// </summary>
		public class C106CO
		{
			public bool generated = false;
			public bool chb_final = false;
			public bool chb_adj = false;
			public double f1_2 = 0;
			public double f1_3 = 0;
			public double f1_4 = 0;
			public double f1_5 = 0;
			public double f1_6 = 0;
			public double f1_7 = 0;
			public double f1_8 = 0;
			public double f1_9 = 0;
			public double ex_colorado_gain = 0;

			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string colorado_id = "";
			public string date_started = "";
			ArrayList partners = new ArrayList();

			/// <summary>
			/// Appends in call order with no duplicate check on memId. getPartner(i) then needs 0
			/// &lt;= i &lt; getNumOfPartners(), or ArrayList throws ArgumentOutOfRangeException.
			/// </summary>
			public void addPartner(string name, string address1, string address2, string ssn, double percent, int memId) 
			{
				C106record_CO rec = new C106record_CO();
				rec.name = name;
				rec.address1 = address1;
				rec.address2 = address2;
				rec.ssn = ssn;
				rec.percent = percent;
				rec.memId = memId;
				partners.Add(rec);
			}
			
			public C106record_CO getPartner(int i)
			{				
				return (C106record_CO)partners[i];
			}

			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}
		public class C106record_CO
		{
			public double percent = 0;
			public int memId = 0;
			public string name = "";
			public string address1 = "";
			public string address2 = "";
			public string ssn = "";
		}
		/// <summary>
		/// Holds the main values together with a p100-prefixed set, kept as separate fields; for
		/// example, club_name and p100_club_name, or club_ein and p100_ein. Filling one set leaves
		/// the other at its initial value.
		/// </summary>
		public class C1065NJ
		{
			public bool generated = false;
			public bool online = false;
			public int num_res = 0;
			public int num_with = 0;
			public int num_without = 0;
			public bool c1 = false;
			public bool c2 = false;
			public bool c3 = false;
			public bool c5 = false;
			public bool c7 = false;
			public bool c8 = false;
			public bool c9 = false;
			public bool c10 = false;
			public int p100_num_res = 0;
			public int p100_num_with = 0;
			public int p100_num_without = 0;
			public double p100_money_res = 0;
			public double p100_money_with = 0;
			public double p100_money_without = 0;
			/// <summary>
			/// p100_corporate_factor is an int while club_factor is a string with its own initial
			/// text. Nothing converts between them.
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
			public bool p100_amended = false;
			public bool p100_refund = false;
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
			/// <summary>
			/// c4 and c6 start true, whereas the other c flags of this class start false.
			/// </summary>
			public bool c4 = true;
			public bool c6 = true;
			public string p100_club_name = "";
			public string p100_club_address = "";
			public string p100_club_address2 = "";
			public string p100_vendor_id = "";
			public string p100_scanband_line = "";
			public string p100_ein = "";
		}
		/// <summary>
		/// Per-member record in which d1, d2 and d3 each come as a _1/_2 pair of strings, and print
		/// starts true.
		/// </summary>
		public class CK1_NJ
		{
			public bool c1 = false;
			public bool c2 = false;
			public bool c3 = false;
			public int memId = 0;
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
			/// Evaluated when each object is constructed, so the value is the local clock time at
			/// creation, not a date taken from member data. Two records made at different moments
			/// can differ.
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
			public bool print = true;
		}
		/// <summary>
		/// Unlike most form classes here, many fields start with non-empty text or a nonzero
		/// number, and several flags start true. A caller that sets only some fields leaves the
		/// rest holding these initial values rather than zero or blank.
		/// </summary>
		public class C1065PA
		{
			public bool generated = false;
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
			/// <summary>
			/// The ein is kept in two parts, so a caller has to split the number and fill both
			/// club_ein1 and club_ein2.
			/// </summary>
			public string club_ein1 = "23";    
			public string club_ein2 = "234554";
			public string club_name = "Pantera";
			public string pa_account = "12356";
			public string naic_code = "123452";
			public string club_address = "100 example st";
			public string club_city = "cambridge";
			public string club_state = "ma";
			public string club_zip = "02138";
			public string start_date = "12/32/1944";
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
			public double pa_line1 = 1;    
			public double pa_line3 = 3;    
			public double pa_line4 = 4;    
			public double pa_line6 = 6;    
			public double pa_line7 = 7;    
			public double pa_line8 = 8;    
			/// <summary>
			/// The four message fields start as "See attachment" rather than empty and remain so
			/// unless overwritten.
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
		/// Per-member record in which the ssn is split into ssn1 to ssn3 and the club ein into
		/// club_ein1 and club_ein2. Every flag except c_limited starts true, print included, and
		/// the line amounts start nonzero.
		/// </summary>
		public class CK1_PA
		{
			public bool c_limited = false;
			public int memId = 0;
			public string first_name = "";
			public string last_name = "";
			public string ssn1 = "";
			public string ssn2 = "";
			public string ssn3 = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			/// <summary>
			/// The club fields start with fixed text and are independent of the matching fields in
			/// C1065PA, so each object needs its own setting.
			/// </summary>
			public string club_name = "Pantera";    
			public string club_ein1 = "12";    
			public string club_ein2 = "342563";    
			public string club_city = "Cambridge";    
			public string club_state = "MA";    
			public string club_zip = "02138";    
			public string club_account = "213453";    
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
			public bool print = true;
		}
	}
}
