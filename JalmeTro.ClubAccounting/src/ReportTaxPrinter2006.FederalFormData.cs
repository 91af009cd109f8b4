/*
 * Declares plain data holders that CalculateReport and InsertSchedD_CA fill and read. C1065 holds
 * the return's text fields and check boxes, and C1065K1 holds one member's copy. CSchedD holds the
 * gain schedule with its CSchedDrecord rows, while C1065aux1 and C1065aux2 hold supplement pages
 * with their record lists. DistMember carries one member's contact data, withdrawal amounts and
 * unit counts, which CalculateReport turns into percentages; CDistRecord and CWithdrawal are small
 * value groups. Text fields mostly start as empty strings and the generated flags start false, so
 * a field nobody assigns stays empty.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report 
	{
		#region C1065
		/// <summary>
		/// Every field is public and set directly. CalculateReport assigns most text fields and
		/// boxes, and anything it skips keeps the initial value given here.
		/// </summary>
		public class C1065 
		{
			public bool      generated = false; 
			/// <summary>
			/// Fixed texts every return carries unless something overwrites them.
			/// </summary>
			public string    f1_1 = "Finance";
			public string    f1_2 = "Investment Club";
			public string    f1_3 = "525990";
			public string    f1_4 = "";
			public string    f1_5 = "";
			public string    f1_7 = "";
			/// <summary>
			/// f1_58 and f1_9 receive the parts of the EIN on either side of the first dash.
			/// </summary>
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
			/// c1_2 starts checked, and CalculateReport never assigns it.
			/// </summary>
			public bool      c1_2 = true;
			public bool      c1_3;
			public bool      c1_7;
			public bool      c1_4;
			/// <summary>
			/// c2_10 to c2_15 are the six type boxes chosen by SchedB1. From c2_16 on, each yes box
			/// n pairs with no box n + 10, except c2_19, which CalculateReport always checks, and
			/// c2_29, which it never assigns.
			/// </summary>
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
			/// Each supplement is built with fixed titles and a line label. Passing "" for blinker
			/// replaces the "Source" default that the parameterless C1065aux1 constructor keeps.
			/// </summary>
			public C1065aux1 i4f = new C1065aux1 ( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "OTHER PORTFOLIO INCOME",
				/* title 3 */ "2006",
				/* line    */ "Line 11",
				/* blinker */ "" );
			public C1065aux1 i10 = new C1065aux1 ( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "PORTFOLIO INCOME",
				/* title 3 */ "DEDUCTIONS 2006",
				/* line    */ "Line 13d",
				/* blinker */ "" );
			public C1065aux1 i22 = new C1065aux1 ( 
				/* title 1 */ "SUPPLEMENT FOR SCHEDULE K",
				/* title 2 */ "PORTFOLIO DISTRIBUTIONS",
				/* title 3 */ "OF MONEY 2006",
				/* line    */ "Line 19a",
				/* blinker */ "" );
			public C1065aux2 i23 = new C1065aux2();
		}


		/// <summary>
		/// Record order matters: InsertSchedD_CA numbers rows by list position. InsertSchedD_CA
		/// does not write club_name_ein or the *_pm5 fields.
		/// </summary>
		public class CSchedD 
		{
			public bool					generated			 = false;
			/// <summary>
			/// Stays empty unless CalculateReport runs for an amended return, which sets it to
			/// "amended".
			/// </summary>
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
			public ArrayList           stcgRecords          = new ArrayList();
			public ArrayList           ltcgRecords          = new ArrayList();
			public void   addStcgRecord(CSchedDrecord record) { stcgRecords.Add(record); }
			/// <summary>
			/// ArrayList.Insert throws ArgumentOutOfRangeException when index is below 0 or above
			/// Count; an index equal to Count appends.
			/// </summary>
			public void   addStcgRecord(CSchedDrecord record, int index) { stcgRecords.Insert(index, record); }
			public void   addStcgRecord(string a, string b, string c, string d, string e, string f) { stcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f)); }
			public void   addStcgRecord(string a, string b, string c, string d, string e, string f, int index) { stcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f)); }
			/// <summary>
			/// ArrayList indexing throws ArgumentOutOfRangeException outside 0 to Count - 1.
			/// </summary>
			public CSchedDrecord getStcgRecord(int i) { return (CSchedDrecord)stcgRecords[i]; }
			public void   addLtcgRecord(CSchedDrecord record) { ltcgRecords.Add(record); }
			public void   addLtcgRecord(CSchedDrecord record, int index) { ltcgRecords.Insert(index, record); }
			public void   addLtcgRecord(string a, string b, string c, string d, string e, string f) { ltcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f)); }
			public void   addLtcgRecord(string a, string b, string c, string d, string e, string f, int index) { ltcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f)); }
			public CSchedDrecord getLtcgRecord(int i) { return (CSchedDrecord)ltcgRecords[i]; }
		}


		/// <summary>
		/// One Schedule D row of six text columns; InsertSchedD_CA sends a with length 50 and b
		/// through f with length 15.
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
		/// A supplement page with a list of three-column records; title, line label and blinker are
		/// set once through the constructor.
		/// </summary>
		public class C1065aux1 
		{
			public bool generated = false;
			public string    clubName        = "";
			public string    title1			 = "";
			public string    title2			 = "";
			public string    title3			 = "";
			public string    line1065        = "";
			/// <summary>
			/// Kept only by the parameterless constructor; the five-argument constructor replaces
			/// it with its argument.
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
			public void addRecord(C1065aux1record record) { records.Add(record); }
			public void addRecord(string a, string b, string c) { records.Add(new C1065aux1record(a,b,c)); }
			public C1065aux1record getRecord(int i) { return (C1065aux1record)records[i]; }
		}
		
		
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



		public class C1065aux2 
		{
			public bool      generated = false;
			public string    clubName        = "";
			public string    line1065        = "Line 19b";
			public ArrayList records         = new ArrayList();
			              
			public C1065aux2() {}
			public void addRecord(C1065aux2record record) { records.Add(record); }
			public void addRecord(string a, string b, string c, string d, string e, string f) { records.Add(new C1065aux2record(a,b,c,d,e,f)); }
			public C1065aux2record getRecord(int i) { return (C1065aux2record)records[i]; }
		}
		
		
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
		/// Date defaults to the local DateTime.Now at the moment the object is constructed.
		/// </summary>
		public class CWithdrawal 
		{
			public int    Transaction;
			public DateTime Date = DateTime.Now;
		}
		/// <summary>
		/// Groups a member key, an account type code and an amount.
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
		/// The name-only constructor leaves address fields empty, amounts at zero and Withdrawn
		/// false. Unit counts and withdrawal amounts are set after construction; CalculateReport
		/// divides them by club totals.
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
			public DistMember(string FirstName, string LastName) 
			{
				this.FirstName = FirstName;
				this.LastName = LastName;
			}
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
				// True only when Balance equals 0 exactly.
				Withdrawn = (member.Balance == 0);
			}
		}
		#endregion
		#region C1065-K1
		/// <summary>
		/// c1_1 and c1_4 start checked. For SchedB1 values 2, 3 and 4, CalculateReport clears c1_1
		/// and sets c1_2 or c1_3.
		/// </summary>
		public class C1065K1 
		{
			/// <summary>
			/// The member key, carried so a later step can find the member again.
			/// </summary>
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
			/// CalculateReport stores the same text here and in f1_47.
			/// </summary>
			public string IRSCenter = "";
		}
		#endregion

		/// <summary>
		/// The check boxes of the state partnership return, kept apart from its text fields.
		/// </summary>
		public partial class C565
		{
			/// <summary>
			/// Each box starts false until assigned. The names reuse C1065's box names from c1_1 to
			/// c3_1 and add boxes c2_40 to c2_74.
			/// </summary>
			public bool generated;
			public bool c1_1;
			public bool c1_3;
			public bool c1_7;
			public bool c1_4;
			public bool c2_10;
			public bool c2_11;
			public bool c2_12;
			public bool c2_13;
			public bool c2_14;
			public bool c2_15;
			public bool c2_16;
			public bool c2_17;
			public bool c2_18;
			public bool c2_19;
			public bool c2_20;
			public bool c2_21;
			public bool c2_22;
			public bool c2_23;
			public bool c2_24;
			public bool c2_25;
			public bool c2_26;
			public bool c2_27;
			public bool c2_28;
			public bool c2_29;
			public bool c2_30;
			public bool c2_31;
			public bool c2_32;
			public bool c2_33;
			public bool c2_34;
			public bool c2_35;
			public bool c2_40;
			public bool c2_41;
			public bool c2_42;
			public bool c2_44;
			public bool c2_45;
			public bool c2_46;
			public bool c2_47;
			public bool c2_48;
			public bool c2_49;
			public bool c2_50;
			public bool c2_51;
			public bool c2_53;
			public bool c2_54;
			public bool c2_60;
			public bool c2_61;
			public bool c2_62;
			public bool c2_63;
			public bool c2_64;
			public bool c2_65;
			public bool c2_66;
			public bool c2_67;
			public bool c2_68;
			public bool c2_69;
			public bool c2_70;
			public bool c2_71;
			public bool c2_72;
			public bool c2_74;
			public bool c3_1;
		}
	}
}
