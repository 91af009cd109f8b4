/*
 * Holds the values an investment club's 2005 tax forms need and writes the state-level ones to the
 * database. Classes named after 1065, 565, Schedule D and the K-1 carry form boxes as public
 * fields: text boxes as preformatted strings and check boxes as bools. The supplement classes
 * gather repeating rows in ArrayLists that callers append to and read back by index. InsertF3_MA
 * and InsertK1_MA each build a parameterized insert into a table under club.DB.Prefix, tag the row
 * with club.ID and run it. MembersWithK1s_MA reads back which members have a K1 row and turns
 * those ids into loaded Member objects, so it only finds what InsertK1_MA has written for the same
 * club.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2005 : Report 
	{
		#region C1065

		/// <summary>
		/// Writes one member's K1 values as a single new row, keyed by the current club's ID and
		/// k1.memId. It only inserts and never updates, so calling it twice for the same member
		/// leaves two rows. MembersWithK1s_MA reads these rows back.
		/// </summary>
		private void InsertK1_MA(CK1_MA k1) 
		{
			// The member id is copied out once and bound to @member alongside club.ID, which pairs
			// each K1 row with a club and a member.
			int member = k1.memId;

			// The column list and the values list follow the same order, two names per line, so
			// each tma2_ column takes the @ placeholder in the same position. Adding a field means
			// adding it in both lists and adding a matching Param call below; a placeholder with
			// nothing bound would make the insert fail.
			IDbCommand s = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_MA_K1 " + 
				"(    tma2_club   , \ttma2_member " + 
				",    tma2_name         , \ttma2_ssn          " + 
				",    tma2_address      ,    tma2_city         " + 
				",    tma2_state        ,    tma2_zip          " + 
				",    tma2_club_name    ,    tma2_club_ein     " + 
				",    tma2_club_address ,    tma2_club_city    " + 
				",    tma2_club_state   ,    tma2_club_zip     " + 
				",    tma2_f8           ,    tma2_f9           " + 
				",    tma2_f10          ,    tma2_f11          " + 
				",    tma2_f13          ,    tma2_f14          " + 
				",    tma2_f15          ,    tma2_f18          " + 
				",    tma2_f25          ,    tma2_f26          " + 
				",    tma2_f27          ,    tma2_f28          " + 
				",    tma2_f29          ,    tma2_f30          " + 
				",    tma2_c1_1         ,    tma2_c1_2         " + 
				",    tma2_c15          ,    tma2_c18          " + 
				",    tma2_c25          ,    tma2_c26          " + 
				",    tma2_c27          ,    tma2_c30          " + 
				")  values (" + 
				"   @club         , \t@member          " + 
				",    @name         , \t@ssn          " + 
				",    @address      ,    @city         " + 
				",    @state        ,    @zip          " + 
				",    @club_name    ,    @club_ein     " + 
				",    @club_address ,    @club_city    " + 
				",    @club_state   ,    @club_zip     " + 
				",    @f8           ,    @f9           " + 
				",    @f10          ,    @f11          " + 
				",    @f13          ,    @f14          " + 
				",    @f15          ,    @f18          " + 
				",    @f25          ,    @f26          " + 
				",    @f27          ,    @f28          " + 
				",    @f29          ,    @f30          " + 
				",    @c1_1         ,    @c1_2         " + 
				",    @c15          ,    @c18          " + 
				",    @c25          ,    @c26          " + 
				",    @c27          ,    @c30          " + 
				") ");	
			
			// The two key values are bound without a format object, unlike the text fields that
			// follow.
			club.DB.Param(s, "@club", club.ID); 
			club.DB.Param(s, "@member", member);
			// Name, SSN, address and club identity fields are all bound with StringFormat(100),
			// the widest text format used in this insert.
			club.DB.Param(s, "@name        " , new StringFormat(100), k1.name        );
			club.DB.Param(s, "@ssn         " , new StringFormat(100), k1.ssn         );
			club.DB.Param(s, "@address     " , new StringFormat(100), k1.address     );
			club.DB.Param(s, "@city        " , new StringFormat(100), k1.city        );
			club.DB.Param(s, "@state       " , new StringFormat(100), k1.state       );
			club.DB.Param(s, "@zip         " , new StringFormat(100), k1.zip         );
			club.DB.Param(s, "@club_name   " , new StringFormat(100), k1.club_name   );
			club.DB.Param(s, "@club_ein    " , new StringFormat(100), k1.club_ein    );
			club.DB.Param(s, "@club_address" , new StringFormat(100), k1.club_address);
			club.DB.Param(s, "@club_city   " , new StringFormat(100), k1.club_city   );
			club.DB.Param(s, "@club_state  " , new StringFormat(100), k1.club_state  );
			club.DB.Param(s, "@club_zip    " , new StringFormat(100), k1.club_zip    );
			// The numbered f values are bound as strings with the narrower StringFormat(15), so
			// they go in as text already formatted by whoever filled k1.
			club.DB.Param(s, "@f8          " , new StringFormat(15), k1.f8          );
			club.DB.Param(s, "@f9          " , new StringFormat(15), k1.f9          );
			club.DB.Param(s, "@f10         " , new StringFormat(15), k1.f10         );
			club.DB.Param(s, "@f11         " , new StringFormat(15), k1.f11         );
			club.DB.Param(s, "@f13         " , new StringFormat(15), k1.f13         );
			club.DB.Param(s, "@f14         " , new StringFormat(15), k1.f14         );
			club.DB.Param(s, "@f15         " , new StringFormat(15), k1.f15         );
			club.DB.Param(s, "@f18         " , new StringFormat(15), k1.f18         );
			club.DB.Param(s, "@f25         " , new StringFormat(15), k1.f25         );
			club.DB.Param(s, "@f26         " , new StringFormat(15), k1.f26         );
			club.DB.Param(s, "@f27         " , new StringFormat(15), k1.f27         );
			club.DB.Param(s, "@f28         " , new StringFormat(15), k1.f28         );
			club.DB.Param(s, "@f29         " , new StringFormat(15), k1.f29         );
			club.DB.Param(s, "@f30         " , new StringFormat(15), k1.f30         );
			// The check-box values are bound with no format object, just like the integer keys
			// above.
			club.DB.Param(s, "@c1_1        " , k1.c1_1);
			club.DB.Param(s, "@c1_2        " , k1.c1_2);
			club.DB.Param(s, "@c15         " , k1.c15);
			club.DB.Param(s, "@c18         " , k1.c18);
			club.DB.Param(s, "@c25         " , k1.c25);
			club.DB.Param(s, "@c26         " , k1.c26);
			club.DB.Param(s, "@c27         " , k1.c27);
			club.DB.Param(s, "@c30         " , k1.c30);
			// The row count from ExecuteNonQuery is discarded, and nothing is read back, unlike
			// InsertF3_MA, which returns the new identity.
			s.ExecuteNonQuery(); 
		}
		
		/// <summary>
		/// Holds every box of the 1065 form as a public field, with mostly empty strings and false
		/// bools until a caller fills them. It also holds three titled one-column supplements and
		/// one six-column supplement, each keeping its own row list.
		/// </summary>
		public class C1065 
		{
			/// <summary>
			/// Starts false, and nothing in this class changes it.
			/// </summary>
			public bool      generated = false; 
			/// <summary>
			/// f1_1 through f1_3 start out preset rather than empty, so a form that is never filled
			/// still shows these three values.
			/// </summary>
			public string    f1_1 = "Finance";
			public string    f1_2 = "Investment Club";
			public string    f1_3 = "525990";
			public string    f1_4 = "";
			public string    f1_5 = "";
			public string    f1_7 = "";
			public string    f1_58= "";
			public string    f1_9 = "";
			public string    f1_10= "";
			public string    f1_15= "";
			public string    f2_201= "";
			public string    f2_202= "";
			public string    f2_101= "";
			public string    f2_18= "";
			public string    f2_19= "";
			public string    f2_20= "";
			public string    f2_21= "";
			public string    f2_22= "";
			public string    f3_201= "";
			public string    f3_202= "";
			public string    f3_75= "";
			public string    f3_11= "";
			public string    f3_12= "";
			public string    f3_13= "";
			public string    f3_14= "";
			public string    f3_17= "";
			public string    f3_18= "";
			public string    f3_19= "";
			public string    f3_20= "";
			public string    f3_21= "";
			public string    f3_22= "";
			public string    f3_29= "";
			public string    f3_30= "";
			public string    f3_33= "";
			public string    f3_34= "";
			public string    f3_55= "";
			public string    f3_56= "";
			public string    f3_57= "";
			public string    f3_58= "";
			public string    f3_103= "";
			public string    f3_104= "";
			public string    f3_85= "";
			public string    f3_86= "";
			public string    f3_91= "";
			public string    f3_92= "";
			public string    f3_95= "";
			public string    f3_96= "";
			public string    f3_97= "";
			public string    f3_98= "";
			public string    f3_99= "";
			public string    f3_100= "";
			public string    f3_101= "";
			public string    f3_102= "";
			public string    f3_105= "";
			public string    f3_106= "";
			public string    f3_107= "";
			public string    f4_201= "";
			public string    f4_202= "";
			public string    f4_1= "";
			public string    f4_2= "";
			public string    f4_4= "";
			public string    f4_10= "";
			public bool      c1_1;
			/// <summary>
			/// c1_2 is the only check box in this class that starts checked; all the other bools
			/// default to false.
			/// </summary>
			public bool      c1_2 = true;
			public bool      c1_3;
			public bool      c1_7;
			public bool      c1_4;
			public bool      c2_10;
			public bool      c2_11;
			public bool      c2_12;
			public bool      c2_13;
			public bool      c2_14;
			public bool      c2_15;
			public bool      c2_16;
			public bool      c2_17;
			public bool      c2_18;
			public bool      c2_19;
			public bool      c2_20;
			public bool      c2_21;
			public bool      c2_22;
			public bool      c2_23;
			public bool      c2_24;
			public bool      c2_25;
			public bool      c2_26;
			public bool      c2_27;
			public bool      c2_28;
			public bool      c2_29;
			public bool      c2_30;
			public bool      c2_31;
			public bool      c2_32;
			public bool      c2_33;
			public bool      c2_34;
			public bool      c2_35;
			public bool      c3_1;

			/// <summary>
			/// Each C1065aux1 receives three title lines, the form line label it supports and an
			/// empty blinker. The empty string replaces that class's "Source" default.
			/// </summary>
			public C1065aux1 i4f = new C1065aux1 ( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "OTHER PORTFOLIO INCOME",
				/* title 3 */ "2005",
				/* line    */ "Line 11",
				/* blinker */ "" );
			public C1065aux1 i10 = new C1065aux1 ( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "PORTFOLIO INCOME",
				/* title 3 */ "DEDUCTIONS 2005",
				/* line    */ "Line 13d",
				/* blinker */ "" );
			public C1065aux1 i22 = new C1065aux1 ( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "PORTFOLIO DISTRIBUTIONS",
				/* title 3 */ "OF MONEY 2005",
				/* line    */ "Line 19a",
				/* blinker */ "" );
			/// <summary>
			/// Created with the parameterless constructor, so it keeps its preset line label and
			/// starts with an empty list of rows.
			/// </summary>
			public C1065aux2 i23 = new C1065aux2();
		}


		/// <summary>
		/// Holds the Schedule D header strings plus two separate record lists, one for stcg and one
		/// for ltcg. Each list has its own add and get methods.
		/// </summary>
		public class CSchedD 
		{
			public bool					generated			 = false;
			public string              amended              = "";
			public string              club_name            = "";
			public string              club_name_ein        = "";
			public string              tin0                 = "";
			public string              tin1                 = "";
			public string			   stcg_all             = "";
			public string              stcg_all_pm5         = "";
			public string              gain_dis             = "";
			public string              gain_dis_pm5         = "";
			public string              ltcg_all             = "";
			public string              ltcg_all_pm5         = "";
			public string              gains_all            = "";
			/// <summary>
			/// The two lists are untyped ArrayLists that are only meant to hold CSchedDrecord
			/// objects; the get methods cast each item back to that type.
			/// </summary>
			public ArrayList           stcgRecords          = new ArrayList();
			public ArrayList           ltcgRecords          = new ArrayList();
			/// <summary>
			/// Each list has four add overloads: append a built record, insert one at a position,
			/// or build one from six strings and append or insert it.
			/// </summary>
			public void   addStcgRecord(CSchedDrecord record) { stcgRecords.Add(record); }
			/// <summary>
			/// ArrayList.Insert shifts later items up. For example, index 0 on a list of 2 makes
			/// the new record first and the list 3 long. Index equal to Count appends, and a larger
			/// or negative index throws ArgumentOutOfRangeException.
			/// </summary>
			public void   addStcgRecord(CSchedDrecord record, int index) { stcgRecords.Insert(index, record); }
			public void   addStcgRecord(string a, string b, string c, string d, string e, string f) { stcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f)); }
			public void   addStcgRecord(string a, string b, string c, string d, string e, string f, int index) { stcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f)); }
			/// <summary>
			/// Casts the stored item back to CSchedDrecord. An index outside 0..Count-1 throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public CSchedDrecord getStcgRecord(int i) { return (CSchedDrecord)stcgRecords[i]; }
			public void   addLtcgRecord(CSchedDrecord record) { ltcgRecords.Add(record); }
			public void   addLtcgRecord(CSchedDrecord record, int index) { ltcgRecords.Insert(index, record); }
			public void   addLtcgRecord(string a, string b, string c, string d, string e, string f) { ltcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f)); }
			public void   addLtcgRecord(string a, string b, string c, string d, string e, string f, int index) { ltcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f)); }
			public CSchedDrecord getLtcgRecord(int i) { return (CSchedDrecord)ltcgRecords[i]; }
		}


		/// <summary>
		/// One six-column Schedule D row. Both constructors leave each column a non-null string
		/// unless a caller passes null.
		/// </summary>
		public class CSchedDrecord 
		{
			public string a = "";
			public string b = "";
			public string c = "";
			public string d = "";
			public string e = "";
			public string f = "";

			public CSchedDrecord() { }
			public CSchedDrecord(string a, string b, string c, string d, string e, string f) 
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
		/// A titled supplement page for one 1065 line. It carries three title lines, the line
		/// label, a blinker string and a list of three-column records.
		/// </summary>
		public class C1065aux1 
		{
			/// <summary>
			/// Starts false, and nothing in this class sets it.
			/// </summary>
			public bool generated = false;
			public string    clubName        = "";
			public string    title1			 = "";
			public string    title2			 = "";
			public string    title3			 = "";
			public string    line1065        = "";
			/// <summary>
			/// "Source" only survives with the parameterless constructor, because the five-argument
			/// constructor always overwrites it. The three instances in C1065 pass "".
			/// </summary>
			public string    blinker		 = "Source";
			public ArrayList records         = new ArrayList();
			              
			public C1065aux1() {}
			public C1065aux1(string title1, string title2, string title3, string line1065, string blinker) 
			{
				this.title1  = title1;
				this.title2  = title2;
				this.title3  = title3;
				this.line1065 = line1065;
				this.blinker = blinker;
			}
			/// <summary>
			/// Records are appended in call order, and getRecord reads them back by that position.
			/// </summary>
			public void addRecord(C1065aux1record record) { records.Add(record); }
			public void addRecord(string a, string b, string c) { records.Add(new C1065aux1record(a,b,c)); }
			/// <summary>
			/// Casts back to C1065aux1record. It throws ArgumentOutOfRangeException for an index
			/// outside the list.
			/// </summary>
			public C1065aux1record getRecord(int i) { return (C1065aux1record)records[i]; }
		}
		
		
		/// <summary>
		/// One three-column supplement row.
		/// </summary>
		public class C1065aux1record 
		{
			public string a = "";
			public string b = "";
			public string c = "";

			public C1065aux1record() { }
			public C1065aux1record(string a, string b, string c) 
			{
				this.a = a;
				this.b = b;
				this.c = c;
			}
		}



		/// <summary>
		/// A supplement for one 1065 line with six-column rows and no titles or blinker. The line
		/// label comes preset.
		/// </summary>
		public class C1065aux2 
		{
			public bool      generated = false;
			public string    clubName        = "";
			/// <summary>
			/// The preset label is fixed here; no constructor takes a different one.
			/// </summary>
			public string    line1065        = "Line 19b";
			public ArrayList records         = new ArrayList();
			              
			public C1065aux2() {}
			/// <summary>
			/// Rows are appended only; this class has no insert-at-index overload, unlike CSchedD.
			/// </summary>
			public void addRecord(C1065aux2record record) { records.Add(record); }
			public void addRecord(string a, string b, string c, string d, string e, string f) { records.Add(new C1065aux2record(a,b,c,d,e,f)); }
			/// <summary>
			/// Throws ArgumentOutOfRangeException for an index outside the list.
			/// </summary>
			public C1065aux2record getRecord(int i) { return (C1065aux2record)records[i]; }
		}
		
		
		/// <summary>
		/// One six-column row for C1065aux2.
		/// </summary>
		public class C1065aux2record 
		{
			public string a = "";
			public string b = "";
			public string c = "";
			public string d = "";
			public string e = "";
			public string f = "";

			public C1065aux2record() { }
			public C1065aux2record(string a, string b, string c, string d, string e, string f) 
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
		/// Pairs a transaction number with a timestamp.
		/// </summary>
		public class CWithdrawal 
		{
			public int    Transaction;
			/// <summary>
			/// The timestamp is the local time when the object is created, so it records creation
			/// time unless a caller replaces it.
			/// </summary>
			public DateTime Date = DateTime.Now;
		}
		/// <summary>
		/// A single distribution amount tied to a member id and a type code. All three values come
		/// from the constructor.
		/// </summary>
		public class CDistRecord 
		{
			public int member;
			public int type;
			public double amount;
			public CDistRecord(int member, int type, double amount) 
			{
				this.member   = member;
				this.type     = type;
				this.amount   = amount;
			}
		}
		/// <summary>
		/// Holds one member's contact details together with the cash, stock and unit figures used
		/// for distributions.
		/// </summary>
		public class DistMember 
		{
			public string FirstName = "";
			public string LastName = "";
			public bool   Withdrawn;
			public string Street1 = "";
			public string Street2 = "";
			public string State = "";
			public string City = "";
			public string Zip = "";
			public string Country = "";
			public string SSN = "";
			public double CashWithdrawn;
			public double StockWithdrawn;
			public double StartUnits;
			public double EndUnits;
			public double StartUnitsPlusAnnounced;
			public double EndUnitsPlusAnnounced;
			/// <summary>
			/// Only the names are set; the other strings stay "", the numbers stay 0 and Withdrawn
			/// stays false.
			/// </summary>
			public DistMember(string FirstName, string LastName) 
			{
				this.FirstName = FirstName;
				this.LastName = LastName;
			}
			/// <summary>
			/// Copies name, address, country and SSN from a loaded Member. The withdrawn amounts
			/// and unit counts are left at 0 for the caller to fill.
			/// </summary>
			public DistMember(Member member) 
			{
				FirstName = member.FirstName;
				LastName = member.LastName;
				Zip = member.Zip;
				Street1 = member.Street1;
				Street2 = member.Street2;
				City = member.City;
				State = member.State;
				Country = member.Country;
				SSN = member.SSN;
				// A member counts as withdrawn only when Balance equals zero exactly. For example,
				// a balance of 0 sets Withdrawn true, while 0.01 leaves it false.
				Withdrawn = (member.Balance == 0);
			}
		}
		#endregion




	    #region C565
		/// <summary>
		/// Holds every box of the 565 form as a public field, shaped like C1065 but with more
		/// fields. It has its own supplement types with different line labels.
		/// </summary>
		public class C565 
		{
			public bool      generated = false; 
			public string    f1_1 = "Finance";
			public string    f1_2 = "Investment Club";
			/// <summary>
			/// Preset like C1065.f1_3, but here the characters are stored separated by runs of
			/// spaces, so the string is written out exactly as stored.
			/// </summary>
			public string    f1_3 = "5    2    3    9    1    0";
			public string    f1_4 = "";
			public string    f1_5 = "";
			public string    f1_7 = "";
			public string    f1_58= "";
			public string    f1_9 = "";
			public string    f1_10= "";
			public string    f1_15= "";
			public string    f1_60= "";
			public string    f2_201= "";
			public string    f2_202= "";
			public string    f2_101= "";
			public string    f2_18= "";
			public string    f2_19= "";
			public string    f2_20= "";
			public string    f2_21= "";
			public string    f2_22= "";
			public string    f3_201= "";
			public string    f3_202= "";
			public string    f3_75= "";
			public string    f3_11= "";
			public string    f3_12= "";
			public string    f3_13= "";
			public string    f3_14= "";

			/// <summary>
			/// Several amount fields have companions with a c and a t suffix. They start out empty,
			/// like the base field, and have to be filled separately.
			/// </summary>
			public string    f3_11c= "";
			public string    f3_12c= "";
			public string    f3_13c= "";
			public string    f3_14c= "";
			public string    f3_11t= "";
			public string    f3_12t= "";
			public string    f3_13t= "";
			public string    f3_14t= "";

			public string    f3_17= "";
			public string    f3_18= "";
			public string    f3_19= "";
			public string    f3_20= "";
			public string    f3_21= "";
			public string    f3_22= "";
			public string    f3_29= "";
			public string    f3_30= "";
			public string    f3_33= "";
			public string    f3_34= "";
			public string    f3_55= "";
			public string    f3_56= "";

			public string    f3_55c= "";
			public string    f3_56c= "";
			public string    f3_55t= "";
			public string    f3_56t= "";

			public string    f3_57= "";
			public string    f3_58= "";
			public string    f3_103= "";
			public string    f3_104= "";
			public string    f3_85= "";
			public string    f3_86= "";
			public string    f3_91= "";
			public string    f3_92= "";

			public string    f3_91c= "";
			public string    f3_92c= "";
			public string    f3_91t= "";
			public string    f3_92t= "";
			public string    f3_93c= "";
			public string    f3_94c= "";
			public string    f3_93t= "";
			public string    f3_94t= "";

			public string    f3_95= "";
			public string    f3_96= "";
			public string    f3_97= "";
			public string    f3_98= "";
			public string    f3_99= "";
			public string    f3_100= "";
			public string    f3_101= "";
			public string    f4_201= "";
			public string    f4_202= "";
			public string    f4_1= "";
			public string    f4_2= "";

			public string    f4_1c= "";
			public string    f4_2c= "";
			public string    f4_1t= "";
			public string    f4_2t= "";

			public string    f4_4= "";
			public string    f4_10= "";
			public bool      c1_1;
			public bool      c1_2 = true;
			public bool      c1_3;
			public bool      c1_7;
			public bool      c1_4;
			public bool      c2_10;
			public bool      c2_11;
			public bool      c2_12;
			public bool      c2_13;
			public bool      c2_14;
			public bool      c2_15;
			public bool      c2_16;
			public bool      c2_17;
			public bool      c2_18;
			public bool      c2_19;
			public bool      c2_20;
			public bool      c2_21;
			public bool      c2_22;
			public bool      c2_23;
			public bool      c2_24;
			public bool      c2_25;
			public bool      c2_26;
			public bool      c2_27;
			public bool      c2_28;
			public bool      c2_29;
			public bool      c2_30;
			public bool      c2_31;
			public bool      c2_32;
			public bool      c2_33;
			public bool      c2_34;
			public bool      c2_35;
			public bool      c2_40;
			public bool      c2_41;
			public bool      c2_42;
			/// <summary>
			/// Beyond c1_2, only c2_43, c2_52 and c2_73 start checked; every other check box in
			/// this class defaults to false.
			/// </summary>
			public bool      c2_43 = true;
			public bool      c2_44;
			public bool      c2_45;
			public bool      c2_46;
			public bool      c2_47;
			public bool      c2_48;
			public bool      c2_49;
			public bool      c2_50;
			public bool      c2_51;
			public bool      c2_52 = true;
			public bool      c2_53;
			public bool      c2_54;
			public bool      c2_60;
			public bool      c2_61;
			public bool      c2_62;
			public bool      c2_63;
			public bool      c2_64;
			public bool      c2_65;
			public bool      c2_66;
			public bool      c2_67;
			public bool      c2_68;
			public bool      c2_69;
			public bool      c2_70;
			public bool      c2_71;
			public bool      c2_72;
			public bool      c2_73 = true;
			public bool      c2_74;
			public bool      c3_1;

			/// <summary>
			/// Four more text fields that are named rather than numbered, and also start empty.
			/// </summary>
			public string		tf_interest = "";
			public string		gov_interest = "";
			public string		tf_dividend = "";
			public string		gov_dividend = "";

			public C565aux1 i4f = new C565aux1( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "OTHER PORTFOLIO INCOME",
				/* title 3 */ "2005",
				/* line    */ "Line 4e",
				/* blinker */ "" );
			public C565aux1 i10 = new C565aux1( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "PORTFOLIO INCOME",
				/* title 3 */ "DEDUCTIONS 2005",
				/* line    */ "Line 10",
				/* blinker */ "" );
			public C565aux1 i22 = new C565aux1( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "PORTFOLIO DISTRIBUTIONS",
				/* title 3 */ "OF MONEY 2005",
				/* line    */ "Line 20",
				/* blinker */ "" );
			public C565aux2 i23 = new C565aux2();
		}


		/// <summary>
		/// The 565 counterpart of C1065aux1. Its only constructor takes five arguments, so every
		/// instance gets explicit titles, a line label and a blinker, and the "Source" default is
		/// always overwritten.
		/// </summary>
		public class C565aux1 
		{
			public bool generated = false;
			public string    clubName        = "";
			public string    title1			 = "";
			public string    title2			 = "";
			public string    title3			 = "";
			public string    line565        = "";
			public string    blinker		 = "Source";
			public ArrayList records         = new ArrayList();
			              
			public C565aux1(string title1, string title2, string title3, string line565, string blinker) 
			{
				this.title1  = title1;
				this.title2  = title2;
				this.title3  = title3;
				this.line565 = line565;
				this.blinker = blinker;
			}
			/// <summary>
			/// Rows keep the order of the addRecord calls.
			/// </summary>
			public void addRecord(C565aux1record record) { records.Add(record); }
			public void addRecord(string a, string b, string c) { records.Add(new C565aux1record(a,b,c)); }
			/// <summary>
			/// Throws ArgumentOutOfRangeException for an index outside the list.
			/// </summary>
			public C565aux1record getRecord(int i) { return (C565aux1record)records[i]; }
		}
		
		
		/// <summary>
		/// Has no parameterless constructor, so a row can only be made with all three strings.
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



		public class C565aux2 
		{
			public bool      generated = false;
			public string    clubName        = "";
			public string    line565        = "Line 21";
			public ArrayList records         = new ArrayList();
			              
			public C565aux2() {}
			public void addRecord(C565aux2record record) { records.Add(record); }
			public void addRecord(string a, string b, string c, string d, string e, string f) { records.Add(new C565aux2record(a,b,c,d,e,f)); }
			/// <summary>
			/// Throws ArgumentOutOfRangeException for an index outside the list.
			/// </summary>
			public C565aux2record getRecord(int i) { return (C565aux2record)records[i]; }
		}
		
		
		/// <summary>
		/// One six-column row for C565aux2.
		/// </summary>
		public class C565aux2record 
		{
			public string a = "";
			public string b = "";
			public string c = "";
			public string d = "";
			public string e = "";
			public string f = "";

			public C565aux2record() { }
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



		#endregion
		#region C1065-K1
		/// <summary>
		/// One member's 1065 K-1 values, keyed by memId. It holds strings, check boxes and an
		/// IRSCenter string, all defaulting to empty or false except as noted.
		/// </summary>
		public class C1065K1 
		{
			public   int          memId;
			public string userName ="";
			public string f1_4 ="";
			public string f1_5 ="";
			public string f1_6 ="";
			public string f1_7 ="";
			public string f1_8 ="";
			public string f1_9 ="";
			public string f1_10 ="";
			public string f1_11 ="";
			public string f1_12 ="";
			public string f1_13 ="";
			public string f1_14 ="";
			public string f1_15 ="";
			public string f1_16 ="";
			public string f1_17 ="";
			public string f1_18 ="";
			public string f1_33 ="";
			public string f1_34 ="";
			public string f1_36 ="";
			public string f1_37 ="";
			public string f1_38 ="";
			public string f1_39 ="";
			public string f1_43 ="";
			public string f1_45 ="";
			public string f1_47 ="";
			public string f1_48 ="";
			public string f1_49 ="";
			public string f1_50 ="";
			public string f1_51 ="";
			public string f1_52 ="";
			/// <summary>
			/// c1_1 and c1_4 start checked; the remaining check boxes default to false.
			/// </summary>
			public bool   c1_1 = true;
			public bool   c1_2;
			public bool   c1_3;
			public bool   c1_4 = true;
			public bool   c1_5;
			public bool   c1_7;
			public bool   c1_8;
			public bool   c2_1;
			public string f2_2 ="";
			public string f2_3 ="";
			public string f2_15="";
			public string f2_14="";
			public string f2_23="";
			public string f2_27="";
			public string f2_29="";
			public string f2_30="";
			public string f2_31="";
			
			/// <summary>
			/// Kept apart from the numbered form fields and set by a caller.
			/// </summary>
			public string IRSCenter = "";
		}
		#endregion
	    #region C565-K1
		/// <summary>
		/// One member's 565 K-1 values. It has a generated flag, two more check boxes than C1065K1,
		/// and c and t companions for several amounts.
		/// </summary>
		public class C565K1 
		{
			public   bool generated = false; 
			/// <summary>
			/// As in C1065K1, c1_1 and c1_4 start checked and the others start false.
			/// </summary>
			public   bool      c1_1 = true;
			public   bool      c1_2;
			public   bool      c1_3;
			public   bool      c1_4 = true;
			public   bool      c1_5;
			public   bool      c1_7;
			public   bool      c1_8;
			public   bool      c1_9;
			public   bool      c1_10;
			public   bool      c2_1;
			/// <summary>
			/// Identifies the member the values belong to. It defaults to 0 until a caller sets it.
			/// </summary>
			public   int      memId;
			public string f1_4 ="";
			public string f1_5 ="";
			public string f1_6 ="";
			public string f1_7 ="";
			public string f1_8 ="";
			public string f1_9 ="";
			public string f1_10 ="";
			public string f1_11 ="";
			public string f1_12 ="";
			public string f1_13 ="";
			public string f1_14 ="";
			public string f1_15 ="";
			public string f1_16 ="";
			public string f1_17 ="";
			public string f1_18 ="";
			public string f1_33 ="";
			public string f1_34 ="";

			public string f1_33c ="";
			public string f1_34c ="";
			public string f1_33t ="";
			public string f1_34t ="";

			public string f1_36 ="";
			public string f1_37 ="";
			public string f1_38 ="";
			public string f1_39 ="";
			public string f1_43 ="";
			public string f1_45 ="";
			public string f1_47 ="";
			public string userName ="";
			public string f2_2 ="";

			public string f2_2c ="";
			public string f2_2t ="";

			public string f2_3 ="";
			public string f2_15="";
			public string f2_14="";
			public string f2_23="";
			public string f2_27="";

			public string f2_27c="";
			public string f2_27t="";

			public string f2_28c="";
			public string f2_28t="";

			public string f2_29="";
			public string f2_30="";
			public string f2_31="";
		}
		#endregion

		/// <summary>
		/// Inserts one row of state form values for the current club and returns the identity value
		/// the database gives that row. It returns 0 if the identity query produces no row.
		/// </summary>
		private int InsertF3_MA(CF3MA iF3) 
		{
			// Stays 0 unless the identity query below returns a row.
			int tma1 = 0;
			// The columns and the @ placeholders run in the same order. Each placeholder is bound
			// by one Param call below, so adding a column means changing all three places.
			IDbCommand s = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_MA_F3 " + 
				"(       tma1_club           " + 
				",       tma1_club_name      ,       tma1_club_ein       " + 
				",       tma1_club_address   ,       tma1_club_city      " + 
				",       tma1_club_state     ,       tma1_club_zip       " + 
				",       tma1_gross_income   ,       tma1_f15            " + 
				",       tma1_f16            ,       tma1_f17            " + 
				",       tma1_f18            ,       tma1_f19            " + 
				",       tma1_f21            ,       tma1_f22            " + 
				",       tma1_f23            ,       tma1_f26            " + 
				",       tma1_num_of_partners,       tma1_c1_1           " + 
				",       tma1_c1_2           ,       tma1_c1_3           " + 
				",       tma1_c1_4           ,       tma1_c1_5           " + 
				",       tma1_c1_6           ,       tma1_c1_7           " + 
				",       tma1_c1_8           , \t   tma1_c1_9           " + 
				", \t   tma1_c1_10          , \t   tma1_c1_11          " + 
				", \t   tma1_c1_12          ,       tma1_c23_neg        " + 
				",       tma1_c26_neg        ,       tma1_stcg           " + 
				",       tma1_stcl           " +
				")  values (" + 
				"      @club           " + 
				",       @club_name      ,       @club_ein       " + 
				",       @club_address   ,       @club_city      " + 
				",       @club_state     ,       @club_zip       " + 
				",       @gross_income   ,       @f15            " + 
				",       @f16            ,  \t   @f17            " + 
				", \t   @f18            , \t   @f19            " + 
				", \t   @f21            ,       @f22            " + 
				",       @f23            ,       @f26            " + 
				",       @num_of_partners,       @c1_1           " + 
				",       @c1_2           ,       @c1_3           " + 
				",       @c1_4           ,       @c1_5           " + 
				",       @c1_6           ,       @c1_7           " + 
				",       @c1_8           ,       @c1_9           " + 
				",       @c1_10          ,       @c1_11          " + 
				",       @c1_12          ,       @c23_neg        " + 
				",       @c26_neg        ,       @stcg           " + 
				",       @stcl           " +
				") ");

			// Only the club ID ties the row to a club; this insert has no member column.
			club.DB.Param(s, "@club", club.ID); 
			// The club identity fields and gross_income are bound as text with StringFormat(100).
			club.DB.Param(s, "@club_name      ", new StringFormat(100), iF3.club_name      );
			club.DB.Param(s, "@club_ein       ", new StringFormat(100), iF3.club_ein       );
			club.DB.Param(s, "@club_address   ", new StringFormat(100), iF3.club_address   );
			club.DB.Param(s, "@club_city      ", new StringFormat(100), iF3.club_city      );
			club.DB.Param(s, "@club_state     ", new StringFormat(100), iF3.club_state     );
			club.DB.Param(s, "@club_zip       ", new StringFormat(100), iF3.club_zip       );
			club.DB.Param(s, "@gross_income   ", new StringFormat(100), iF3.gross_income   );
			// The numbered f values go in as text with StringFormat(15).
			club.DB.Param(s, "@f15            ", new StringFormat(15),  iF3.f15            );
			club.DB.Param(s, "@f16            ", new StringFormat(15),  iF3.f16            );
			club.DB.Param(s, "@f17            ", new StringFormat(15),  iF3.f17            );
			club.DB.Param(s, "@f18            ", new StringFormat(15),  iF3.f18            );
			club.DB.Param(s, "@f19            ", new StringFormat(15),  iF3.f19            );
			club.DB.Param(s, "@f21            ", new StringFormat(15),  iF3.f21            );
			club.DB.Param(s, "@f22            ", new StringFormat(15),  iF3.f22            );
			club.DB.Param(s, "@f23            ", new StringFormat(15),  iF3.f23            );
			club.DB.Param(s, "@f26            ", new StringFormat(15),  iF3.f26            );
			// The partner count and every check box are bound without a format object.
			club.DB.Param(s, "@num_of_partners", iF3.num_of_partners);
			club.DB.Param(s, "@c1_1           ", iF3.c1_1           );
			club.DB.Param(s, "@c1_2           ", iF3.c1_2           );
			club.DB.Param(s, "@c1_3           ", iF3.c1_3           );
			club.DB.Param(s, "@c1_4           ", iF3.c1_4           );
			club.DB.Param(s, "@c1_5           ", iF3.c1_5           );
			club.DB.Param(s, "@c1_6           ", iF3.c1_6           );
			club.DB.Param(s, "@c1_7           ", iF3.c1_7           );
			club.DB.Param(s, "@c1_8           ", iF3.c1_8           );
			club.DB.Param(s, "@c1_9           ", iF3.c1_9           );
			club.DB.Param(s, "@c1_10          ", iF3.c1_10          );
			club.DB.Param(s, "@c1_11          ", iF3.c1_11          );
			club.DB.Param(s, "@c1_12          ", iF3.c1_12          );
			club.DB.Param(s, "@c23_neg        ", iF3.c23_neg        );
			club.DB.Param(s, "@c26_neg        ", iF3.c26_neg        );
			// stcg and stcl are converted from double to decimal before binding. That explicit
			// cast throws OverflowException for NaN, infinity or a value beyond decimal's range,
			// and the insert is then never run.
			club.DB.Param(s, "@stcg           ", new DecimalFormat(19,6), (decimal)iF3.stcg        );
			club.DB.Param(s, "@stcl           ", new DecimalFormat(19,6), (decimal)iF3.stcl        );

			// Must run before the identity query, which reads the value this insert produced.
			s.ExecuteNonQuery(); 
			
			// SQL Server's @@IDENTITY returns the last identity value generated in the session, so
			// this query is only meaningful right after the insert above.
			using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) 
			{
				// Goes through ToString and int.Parse, so any numeric type the provider returns
				// for the identity becomes an int.
				if (r.Read()) 
					tma1 = int.Parse(r[0].ToString());
			}
			return tma1;
		}
		/// <summary>
		/// Returns the club's Member objects that have a row in the K1 table, in the order the
		/// reader yields the rows.
		/// </summary>
		public ArrayList MembersWithK1s_MA() 
		{
			// Filters by club only, so it returns every K1 row InsertK1_MA has written for this
			// club.
			IDbCommand s = club.DB.Cmd("select tma2_member " + 
				"  from " + club.DB.Prefix + "ICA_TAX05_MA_K1 " +
				"  where tma2_club =      @club");
			club.DB.Param(s, "@club", club.ID);  

			// All members are loaded once before reading, and each K1 row is matched against this
			// in-memory list.
			ArrayList members = club.loadAllMembers();
			ArrayList membersWithK1s = new ArrayList();
			
			using (IDataReader r = s.ExecuteReader()) 
			{
				while (r.Read()) 
				{
					// The unboxing cast requires the column to come back as an int; any other
					// stored type throws InvalidCastException.
					int mem_id = (int)r["tma2_member"];
					// A linear search that stops at the first member with a matching ID. Ids with
					// no loaded member are skipped. A member with two K1 rows is added twice; for
					// example, rows 5, 5, 9 with members 5 and 7 loaded return member 5 twice.
					foreach (Member mem in members) 
					{
						if (mem.ID == mem_id) 
						{
							membersWithK1s.Add(mem);
							break;
						}
					}
				}
			}
			// Empty when the club has no K1 rows or none of their ids match a loaded member.
			return membersWithK1s;
		}
	}
}
