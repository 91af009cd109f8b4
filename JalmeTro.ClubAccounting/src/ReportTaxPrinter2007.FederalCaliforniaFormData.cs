/*
 * Plain data holders that carry computed values for two returns, their supplements and the
 * per-member statements, from the code that fills them to the code that reads them. Most fields
 * are public strings that start as empty text, so a field nobody fills stays blank rather than
 * null, while a few flags and label fields start preset. Each return class creates its supplement
 * objects with fixed titles. Those supplements, like the capital-gain schedule, collect row
 * objects in ArrayLists whose order is the order rows were added or inserted. Distribution records
 * are the entries the allocation helpers sum by member and type.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
    // Result classes of the 2007 federal and California returns, after those of 2008.
    public partial class ReportTaxPrinter2007 : Report
    {
        /// <summary>
        /// Holds one member's statement values. c1_1 and c1_4 start true, while c1_2, c1_3, c1_5,
        /// c1_7, c1_8 and c2_1 start false, so a statement that is never filled still has exactly
        /// those two flags set.
        /// </summary>
        public class C1065K1
        {
            public bool c1_1 = true;
            public bool c1_4 = true;
            public string IRSCenter = "";
            public string userName = "";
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
            public string f1_36 = "";
            public string f1_37 = "";
            public string f1_38 = "";
            public string f1_39 = "";
            public string f1_43 = "";
            public string f1_45 = "";
            public string f1_47 = "";
            public string f1_48 = "";
            public string f1_49 = "";
            public string f1_50 = "";
            public string f1_51 = "";
            public string f1_52 = "";
            /// <summary>
            /// Stays 0 until the filling code assigns it, so an unassigned statement cannot be told
            /// apart from one for a member whose id is 0.
            /// </summary>
            public int memId;
            public bool c1_2;
            public bool c1_3;
            public bool c1_5;
            public bool c1_7;
            public bool c1_8;
            public string f2_2 = "";
            public string f2_3 = "";
            public string f2_14 = "";
            public string f2_15 = "";
            public string f2_23 = "";
            public string f2_27 = "";
            public string f2_29 = "";
            public string f2_30 = "";
            public string f2_31 = "";
            public bool c2_1;
        }

        /// <summary>
        /// Holds the club-level values of the partnership return. f1_1, f1_2 and f1_3 come preset
        /// with fixed text and keep it unless assigned. c1_2 starts true and every other flag
        /// starts false. The three C1065aux1 supplements and the C1065aux2 list are created
        /// together with the object, so callers can add rows at once without null checks.
        /// </summary>
        public class C1065
        {
            public string f1_1 = "Finance";
            public string f1_2 = "Investment Club";
            public string f1_3 = "525990";
            public string f1_4 = "";
            public string f1_5 = "";
            public string f1_7 = "";
            public bool c1_1;
            public bool c1_3;
            public bool c1_7;
            public string f1_58 = "";
            public bool c1_4;
            public string f1_9 = "";
            public string f1_10 = "";
            public string f1_15 = "";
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
            public string f2_201 = "";
            public string f2_202 = "";
            public string f2_101 = "";
            public string f2_18 = "";
            public string f2_19 = "";
            public string f2_20 = "";
            public string f2_21 = "";
            public string f2_22 = "";
            public bool c3_1;
            public string f3_201 = "";
            public string f3_202 = "";
            public string f3_75 = "";
            public string f3_11 = "";
            public string f3_12 = "";
            public string f3_13 = "";
            public string f3_14 = "";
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
            public string f3_57 = "";
            public string f3_58 = "";
            public string f3_103 = "";
            public string f3_104 = "";
            public string f3_85 = "";
            public string f3_86 = "";
            public string f3_91 = "";
            public string f3_92 = "";
            public string f3_95 = "";
            public string f3_96 = "";
            public string f3_97 = "";
            public string f3_98 = "";
            public string f3_99 = "";
            public string f3_100 = "";
            public string f3_101 = "";
            public string f3_102 = "";
            public string f3_105 = "";
            public string f3_106 = "";
            public string f3_107 = "";
            public string f4_201 = "";
            public string f4_202 = "";
            public string f4_1 = "";
            public string f4_2 = "";
            public bool c1_2 = true;
            /// <summary>
            /// Each supplement gets its titles and line label at construction. The empty last
            /// argument replaces the "Source" initializer of C1065aux1.blinker, because the
            /// constructor assigns that field. clubName is not passed, so it stays empty until set.
            /// </summary>
            public C1065aux1 i4f = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2007", "Line 11", "");
            public C1065aux1 i10 = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2007", "Line 13d", "");
            public C1065aux1 i22 = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2007", "Line 19a", "");
            /// <summary>
            /// C1065aux2 takes no constructor arguments, so its clubName and its records list both
            /// start empty.
            /// </summary>
            public C1065aux2 i23 = new C1065aux2();
            public string f4_4 = "";
            public string f4_10 = "";
        }

        /// <summary>
        /// Holds the capital-gain schedule: header strings plus two independent row lists,
        /// stcgRecords and ltcgRecords. Each add method builds a CSchedDrecord from six strings.
        /// The overloads without an index append, and those with one insert at that position.
        /// </summary>
        public class CSchedD
        {
            public string amended = "";
            public string club_name = "";
            public string club_name_ein = "";
            public string tin0 = "";
            public string tin1 = "";
            public string stcg_all = "";
            public string gain_dis = "";
            public string ltcg_all = "";
            public string gains_all = "";
            /// <summary>
            /// The add methods below only ever put CSchedDrecord objects into these lists, so code
            /// reading them casts each item back to that type.
            /// </summary>
            public ArrayList stcgRecords = new ArrayList();
            public ArrayList ltcgRecords = new ArrayList();

            /// <summary>
            /// Arguments land in the record by position: date_purch becomes a, date_sold b, desc c,
            /// co_sales d, com e and cond f. A caller that swaps two arguments therefore swaps the
            /// record's columns without any error.
            /// </summary>
            public void addStcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond)
            {
                stcgRecords.Add(new CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            /// <summary>
            /// ArrayList.Insert accepts an index from 0 to Count, and an index equal to Count
            /// appends. Below 0 or above Count it throws ArgumentOutOfRangeException. With two rows
            /// already present, index 0 puts the new row first and shifts the others to positions 1
            /// and 2.
            /// </summary>
            public void addStcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond, int index)
            {
                stcgRecords.Insert(index, new CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            /// <summary>
            /// Same positional mapping as addStcgRecord, but into ltcgRecords. The index of the
            /// inserting overload counts only rows of this list.
            /// </summary>
            public void addLtcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond)
            {
                ltcgRecords.Add(new CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            public void addLtcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond, int index)
            {
                ltcgRecords.Insert(index, new CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }
        }

        /// <summary>
        /// One schedule row. a to f hold the six strings in the order the add methods pass them, so
        /// that order is the only link between a letter and the value it carries.
        /// </summary>
        public class CSchedDrecord
        {
            public string a = "";
            public string b = "";
            public string c = "";
            public string d = "";
            public string e = "";
            public string f = "";

            /// <summary>
            /// Stores the arguments as given. A null argument stays null and replaces the
            /// empty-string default.
            /// </summary>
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
        /// Supplement with three title lines, a line label and a list of three-column rows. The
        /// constructor sets every field except clubName and records. blinker's "Source" initializer
        /// runs first and is then overwritten by the constructor argument, so the field only holds
        /// "Source" if a caller passes that.
        /// </summary>
        public class C1065aux1
        {
            public string clubName = "";
            public string title1 = "";
            public string title2 = "";
            public string title3 = "";
            public string line1065 = "";
            public string blinker = "Source";
            public ArrayList records = new ArrayList();

            public C1065aux1(string title1, string title2, string title3, string line1065, string blinker)
            {
                this.title1 = title1;
                this.title2 = title2;
                this.title3 = title3;
                this.line1065 = line1065;
                this.blinker = blinker;
            }

            /// <summary>
            /// Appends a C1065aux1record with a, b and c in argument order. There is no inserting
            /// overload, so rows stay in call order.
            /// </summary>
            public void addRecord(string a, string b, string c)
            {
                records.Add(new C1065aux1record(a, b, c));
            }
        }

        public class C1065aux1record
        {
            public string a = "";
            public string b = "";
            public string c = "";

            public C1065aux1record(string a, string b, string c)
            {
                this.a = a;
                this.b = b;
                this.c = c;
            }
        }

        /// <summary>
        /// Six-column supplement list with no titles of its own. Nothing here assigns clubName, so
        /// the caller must set it.
        /// </summary>
        public class C1065aux2
        {
            public string clubName = "";
            public ArrayList records = new ArrayList();

            /// <summary>
            /// Appends in call order, with a to f following the argument order exactly.
            /// </summary>
            public void addRecord(string a, string b, string c, string d, string e, string f)
            {
                records.Add(new C1065aux2record(a, b, c, d, e, f));
            }
        }

        public class C1065aux2record
        {
            public string a = "";
            public string b = "";
            public string c = "";
            public string d = "";
            public string e = "";
            public string f = "";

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
        /// Date reads DateTime.Now in local time when the object is created, so a new CWithdrawal
        /// carries its creation moment until the caller overwrites it. Transaction starts at 0.
        /// </summary>
        public class CWithdrawal
        {
            public int Transaction;
            public DateTime Date = DateTime.Now;
        }

        /// <summary>
        /// One allocation entry: a member id, a type code and an amount. GetDistributionTotal
        /// matches on type and GetMemberAllocation matches on member and type. Several records with
        /// the same member and type therefore add up rather than replace each other.
        /// </summary>
        public class CDistRecord
        {
            public int member;
            public int type;
            public double amount;

            public CDistRecord(int member, int type, double amount)
            {
                this.member = member;
                this.type = type;
                this.amount = amount;
            }
        }

        /// <summary>
        /// Per-member snapshot for distributions. Neither constructor sets the withdrawal and unit
        /// amounts, so they start at 0 and are filled after construction.
        /// </summary>
        public class DistMember
        {
            public bool Withdrawn;
            public double CashWithdrawn;
            public double StockWithdrawn;
            public double StartUnits;
            public double EndUnits;
            public double StartUnitsPlusAnnounced;
            public double EndUnitsPlusAnnounced;
            public string FirstName = "";
            public string LastName = "";
            public string Street1 = "";
            public string Street2 = "";
            public string State = "";
            public string City = "";
            public string Zip = "";
            public string SSN = "";

            /// <summary>
            /// With the name-only constructor, the address fields and SSN stay empty and Withdrawn
            /// stays false.
            /// </summary>
            public DistMember(string FirstName, string LastName)
            {
                this.FirstName = FirstName;
                this.LastName = LastName;
            }

            /// <summary>
            /// Copies name, address and SSN from the member. Withdrawn comes from an exact
            /// comparison with 0.0, so a balance of 0.00001 leaves it false, whereas
            /// ClubDissolvedNextYear treats anything up to 0.0001 as empty.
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
                SSN = member.SSN;
                Withdrawn = member.Balance == 0.0;
            }
        }

        /// <summary>
        /// Holds a return laid out like C1065, with added c and t suffixed variants of several
        /// fields and four extra strings for interest and dividend amounts. f1_3 here is a preset
        /// text with four spaces between its characters, unlike the compact text in C1065.f1_3.
        /// c1_2, c2_43, c2_52 and c2_73 start true and every other flag starts false.
        /// </summary>
        public class C565
        {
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
            public string tf_interest = "";
            public string gov_interest = "";
            public string tf_dividend = "";
            public string gov_dividend = "";
            public C565aux1 i4f = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2007", "Line 4e", "");
            public C565aux1 i10 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2007", "Line 10", "");
            public C565aux1 i22 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2007", "Line 20", "");
            public C565aux2 i23 = new C565aux2();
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

        /// <summary>
        /// Mirrors C1065aux1 with line565 in place of line1065. Here too the constructor overwrites
        /// the "Source" initializer of blinker with its argument, and clubName is left empty.
        /// </summary>
        public class C565aux1
        {
            public string clubName = "";
            public string title1 = "";
            public string title2 = "";
            public string title3 = "";
            public string line565 = "";
            public string blinker = "Source";
            public ArrayList records = new ArrayList();

            public C565aux1(string title1, string title2, string title3, string line565, string blinker)
            {
                this.title1 = title1;
                this.title2 = title2;
                this.title3 = title3;
                this.line565 = line565;
                this.blinker = blinker;
            }

            public void addRecord(string a, string b, string c)
            {
                records.Add(new C565aux1record(a, b, c));
            }
        }

        public class C565aux1record
        {
            /// <summary>
            /// The three values are fixed explicitly at 0, 1 and 2, so their integer forms do not
            /// change if the members are reordered. Because the enum is nested, outside code names
            /// it C565aux1record.OFType.
            /// </summary>
            public enum OFType { From_1_to_3 = 0, From_10_to_21 = 1, InterestDetail = 2 }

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
            public string clubName = "";
            public string line565 = "Line 21";
            public ArrayList records = new ArrayList();

            /// <summary>
            /// Appends a C565aux2record in call order, with a to f following the argument order.
            /// </summary>
            public void addRecord(string a, string b, string c, string d, string e, string f)
            {
                records.Add(new C565aux2record(a, b, c, d, e, f));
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
        /// Per-member statement for the C565 return. Like C1065K1, only c1_1 and c1_4 start true
        /// and memId starts at 0, and it adds c and t suffixed variants of several amounts.
        /// </summary>
        public class C565K1
        {
            public bool c1_2;
            public bool c1_3;
            public bool c1_5;
            public bool c1_7;
            public bool c1_8;
            public bool c1_9;
            public bool c1_10;
            public bool c2_1;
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
        }
    }
}
