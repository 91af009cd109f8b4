/*
 * Holds the values for a set of tax forms, their supplements and per-member schedules as plain
 * public fields, nested inside ReportTaxPrinter2008. Most string fields start as empty strings and
 * most numbers and flags start at zero or false, so a newly built object can be read without null
 * checks. A few defaults are preset instead, such as several checkbox flags set to true and some
 * fixed title or label strings. Classes that hold several entries keep an ArrayList and expose
 * add, indexed get and, in some classes, count methods. Callers fill the objects field by field,
 * and entries must be added before they are fetched by index. Apart from copying arguments into
 * fields, the classes do no calculation or checking, so any totals, counts or matching flags stay
 * consistent only if the caller sets them together.
 */
#region Using Directives
using System;
using System.Collections;
using System.Resources;
using JalmeTro.Testing;
#endregion

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        public partial class C565
        {
            /// <summary>
            /// The constructor body is empty, so every value comes from the field initializers,
            /// which run before it. A new C565 therefore already holds three preset page-one
            /// strings, empty strings elsewhere, four checkbox flags set to true, and four
            /// supplement objects ready to take rows.
            /// </summary>
            public C565()
            {
            }
            /// <summary>
            /// f1_1 to f1_3 are the only C565 strings with preset non-empty text. Every other
            /// string field starts as "", so it stays null-free unless a caller assigns null.
            /// </summary>
            public string f1_1 = "Finance";
            public string f1_2 = "Investment Club";
            /// <summary>
            /// The runs of spaces are part of the stored value. Trimming or collapsing whitespace
            /// before output would change what this field holds.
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
            /// <summary>
            /// The 201 and 202 suffixes recur on pages three and four (f3_201, f4_201 and so on).
            /// Nothing copies a value from one page to another, so a value meant for every page has
            /// to be assigned to each field.
            /// </summary>
            public string f2_201 = "";
            public string f2_202 = "";
            ///
            /// on page 2 of the form
            ///
            public string f2_101 = "";
            /// <summary>
            /// These page-two strings are independent of one another. The class does no arithmetic,
            /// so any total among them has to be computed by the caller before it is stored.
            /// </summary>
            public string f2_18 = "";
            public string f2_19 = "";
            public string f2_20 = "";
            public string f2_21 = "";
            public string f2_22 = "";
            ///
            /// on page 3 of the form
            ///
            public string f3_201 = "";
            public string f3_202 = "";
            public string f3_75 = "";
            /// <summary>
            /// For each of 11 to 14 there is a plain field, a "c" field and a "t" field, all
            /// separate strings. The class does not keep them in step, so a caller that fills one
            /// must fill the matching ones itself.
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
            /// <summary>
            /// The 55/56 group and the 91 to 94 groups below repeat the plain, "c" and "t" pattern.
            /// 93 and 94 have only "c" and "t" variants and no plain field.
            /// </summary>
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
            ///
            /// on page 4 of the form
            ///
            public string f4_201 = "";
            /// <summary>
            /// The page-four fields follow the same layout as page three: the 201/202 pair first,
            /// then 1 and 2 with their "c" and "t" variants.
            /// </summary>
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
            /// Unlike the generated flags in the other classes, these four checkbox flags start as
            /// true. A consumer that never clears them will see them set.
            /// </summary>
            public bool c1_2 = true;
            public bool c2_43 = true;
            public bool c2_52 = true;
            public bool c2_73 = true;
            /// <summary>
            /// In C565 these interest and dividend amounts are strings. C510MD holds tf_interest
            /// and gov_interest as doubles, so the number must be formatted as text before it is
            /// stored here.
            /// </summary>
            public string tf_interest = "";
            public string gov_interest = "";
            public string tf_dividend = "";
            public string gov_dividend = "";
            public C565aux1 i4f = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2008", "Line 4e", "");
            public C565aux1 i10 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2008", "Line 10", "");
            public C565aux1 i22 = new C565aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2008", "Line 20", "");
            public C565aux2 i23 = new C565aux2();
        }

        /// <summary>
        /// A supplement sheet with three title lines, a line label, a club name and an ordered list
        /// of three-column rows. The rows stay in the order they were added.
        /// </summary>
        public class C565aux1
        {
            /// <summary>
            /// generated starts as false and nothing in this class changes it. Whatever sets or
            /// reads it lies outside these classes.
            /// </summary>
            public bool generated;
            public string clubName = "";
            public string title1 = "";
            public string title2 = "";
            public string title3 = "";
            public string line565 = "";
            /// <summary>
            /// The only declared constructor always assigns blinker, so this "Source" initializer
            /// is overwritten for every instance. It can still be changed afterwards because the
            /// field is public.
            /// </summary>
            public string blinker = "Source";
            /// <summary>
            /// The list is created with the object, so addRecord never finds it null. Because the
            /// field is public, outside code can add any object or replace the list.
            /// </summary>
            public ArrayList records = new ArrayList();

            /// <summary>
            /// The constructor sets only the title, label and blinker fields. clubName stays "" and
            /// generated stays false until a caller sets them.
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
            /// Appends without any check, so duplicates and null are both accepted. A null entry
            /// comes back as null from getRecord.
            /// </summary>
            public void addRecord(C565aux1record record)
            {
                records.Add(record);
            }

            /// <summary>
            /// Has the same effect as calling addRecord(new C565aux1record(a, b, c)). The three
            /// strings are stored as given, in the same order.
            /// </summary>
            public void addRecord(string a, string b, string c)
            {
                records.Add(new C565aux1record(a, b, c));
            }

            /// <summary>
            /// The index is zero-based: after two addRecord calls, 0 and 1 are valid and
            /// getRecord(2) throws ArgumentOutOfRangeException. The cast throws
            /// InvalidCastException if something other than a C565aux1record was put into the
            /// public list directly.
            /// </summary>
            public C565aux1record getRecord(int i)
            {
                return (C565aux1record)records[i];
            }
        }

        /// <summary>
        /// A single three-column row. Its only constructor assigns all three fields, so the ""
        /// initializers are always replaced, including by null if null is passed.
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
        /// The six-column counterpart of C565aux1. It declares no constructor and has no title
        /// fields, only a club name, a line label and the record list.
        /// </summary>
        public class C565aux2
        {
            public bool generated;

            /// <summary>
            /// records is declared further down, but field initializers run before any method can
            /// be called. The list therefore exists here unless a caller has set the public field
            /// to null.
            /// </summary>
            public void addRecord(C565aux2record record)
            {
                records.Add(record);
            }

            /// <summary>
            /// Wraps the six strings in a new C565aux2record in positional order a to f, then
            /// appends it.
            /// </summary>
            public void addRecord(string a, string b, string c, string d, string e, string f)
            {
                records.Add(new C565aux2record(a, b, c, d, e, f));
            }

            /// <summary>
            /// Uses the same zero-based rules as C565aux1.getRecord. It throws
            /// ArgumentOutOfRangeException outside 0 to Count-1 and InvalidCastException for a
            /// foreign object in the public list.
            /// </summary>
            public C565aux2record getRecord(int i)
            {
                return (C565aux2record)records[i];
            }

            public string clubName = "";
            /// <summary>
            /// Fixed default label. Unlike C565aux1, the label is not passed to a constructor, so
            /// it is changed only by assigning the field.
            /// </summary>
            public string line565 = "Line 21";
            public ArrayList records = new ArrayList();
        }

        /// <summary>
        /// A single six-column row for C565aux2.
        /// </summary>
        public class C565aux2record
        {
            public string a = "";
            public string b = "";
            public string c = "";
            public string d = "";
            public string e = "";
            public string f = "";

            /// <summary>
            /// Leaves all six fields as "", so a row can be built one field at a time before it is
            /// passed to addRecord(C565aux2record).
            /// </summary>
            public C565aux2record()
            {
            }

            /// <summary>
            /// The arguments map positionally onto a to f. Swapping two arguments puts the values
            /// in the wrong columns, and nothing here can detect that.
            /// </summary>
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
        /// A per-member record holding form fields and checkbox flags. memId ties it to a member,
        /// and generated starts as false.
        /// </summary>
        public class C565K1
        {
            public bool generated;
            /// <summary>
            /// These checkbox flags start as false, while c1_1 and c1_4 at the end of the class
            /// start as true.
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
            /// memId defaults to 0 until assigned. Any lookup by member id must therefore not treat
            /// 0 as a real member unless the caller sets it.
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
            /// As in C565, the "c" and "t" variants of 33, 34, 2, 27 and 28 are separate strings
            /// that the class never links. f2_28 exists only in its "c" and "t" forms.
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
            /// userName is a plain string like the form fields, with no checks on its format or
            /// length.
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
            /// <summary>
            /// These are the only checkbox flags in C565K1 that start as true.
            /// </summary>
            public bool c1_1 = true;
            public bool c1_4 = true;
        }

        /// <summary>
        /// Header data for a form: the reporting period, club identity, resident and non-resident
        /// partner counts, option flags with text, and numeric adjustments.
        /// </summary>
        public class C165AZ
        {
            public bool generated;
            public bool amended;
            /// <summary>
            /// The resident and non-resident counts are kept apart. Nothing here adds them together
            /// or checks them against a list of members.
            /// </summary>
            public int num_of_partners_r;
            public int num_of_partners_nr;
            /// <summary>
            /// The period is stored as text in a two-digit-year month/day/year form. Code that
            /// needs real dates must parse these strings itself.
            /// </summary>
            public string start_date = "01/01/06";
            public string end_date = "12/31/06";
            public string club_name = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string ein = "";
            public bool c1;
            /// <summary>
            /// first_return and address_change both start as true, so they report as set unless a
            /// caller clears them.
            /// </summary>
            public bool first_return = true;


            public bool c2; //neg income
            public bool c3; //treasury
            public bool c4; //0 income
            public bool c5; //other 
            public string club_start_date = "00/00/0000";

            public bool address_change = true;
            /// <summary>
            /// These text fields are independent strings. Nothing ties them to any checkbox flag,
            /// so each has to be set separately.
            /// </summary>
            public string c2_text = "";
            public string c3_text = "";
            public string c5_text = "";
            public string c6_text = "";
            public string c7_text = "";

            /// <summary>
            /// The adjustments and a2 and b3 are doubles that start at 0.0. The class performs no
            /// rounding or summing on them.
            /// </summary>
            public double adj1;
            public double adj2;
            public double adj3;
            public double adj4;
            public double adj5;
            public double adj6;
            public double a2;
            public double b3;



        }

        /// <summary>
        /// A per-member record for the same state. Its print and resident flags start as true, so a
        /// new record counts as printable and resident until told otherwise.
        /// </summary>
        public class C165K1_AZ
        {
            public bool print = true;
            public bool amended;
            public int memId;
            /// <summary>
            /// These period defaults use the same text form as C165AZ. They are separate copies, so
            /// changing one class's defaults does not change the other's.
            /// </summary>
            public string start_date = "01/01/06";
            public string end_date = "12/31/06";
            public string ssn = "";
            public string ein = "";
            /// <summary>
            /// The member address and the club address each take three string lines, unlike C165AZ,
            /// which uses two lines for the club.
            /// </summary>
            public string addr1 = "";
            public string addr2 = "";
            public string addr3 = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string club_addr3 = "";
            /// <summary>
            /// line1 to line3 are doubles that start at zero. Any share of a club total must be
            /// worked out by the caller before it is stored.
            /// </summary>
            public double line1;
            public double line2;
            public double line3;
            /// <summary>
            /// These six short-named strings are separate values with no defaults beyond "".
            /// </summary>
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
        /// A return header with eight checkbox flags, of which only c1_8 starts as true, plus three
        /// pages of string fields and an old address.
        /// </summary>
        public class C700GA
        {
            public bool generated;
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public bool c1_5;
            public bool c1_6;
            public bool c1_7;
            public bool c1_8 = true;
            /// <summary>
            /// The f1, f2 and f3 prefixes group the fields by page number. Within a page the
            /// numbers run in order, with no variant fields.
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
            /// old_addr is a single string, so a multi-line former address has to be joined by the
            /// caller.
            /// </summary>
            public string old_addr = "";

        }

        /// <summary>
        /// A per-member record of seven text fields. memId links it to a member.
        /// </summary>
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
        /// A return header with club identity, resident and non-resident counts, two money lines,
        /// option flags and a private list of partner entries.
        /// </summary>
        public class C510MD
        {
            public bool generated;
            /// <summary>
            /// These counts are stored on their own. Nothing updates them when addPartner runs, so
            /// they can disagree with the resident flags in the partner list unless the caller
            /// keeps them in step.
            /// </summary>
            public int residents;
            public int non_residents;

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
            /// line2 and line4 are doubles that start at 0.0. Like the other amounts in this class,
            /// they are filled by the caller.
            /// </summary>
            public double line2;
            public double line4;
            public bool c1_1;
            public bool c1_2;
            public bool c2_1;
            public bool c2_2;
            public bool c2_3;
            public bool c2_4;

            /// <summary>
            /// chb_adj and chb_passthrough start as false.
            /// </summary>
            public bool chb_adj;
            public bool chb_passthrough;

            /// <summary>
            /// Here the interest amounts are doubles, whereas the same-named fields in C565 are
            /// strings.
            /// </summary>
            public double tf_interest;
            public double gov_interest;



            /// <summary>
            /// Each call builds a new C510record_MD from the arguments and appends it. Nothing
            /// checks for duplicates or checks the percent range: two calls with the same memId
            /// give two entries, and getNumOfPartners then returns 2.
            /// </summary>
            public void addPartner(string name, string address1, string address2, string ssn, double percent, bool resident, int memId) // ie state==resident
            {
                C510record_MD partner = new C510record_MD();
                partner.name = name;
                partner.address1 = address1;
                partner.address2 = address2;
                partner.ssn = ssn;
                partner.percent = percent;
                partner.resident = resident;
                partner.memId = memId;
                partners.Add(partner);
            }

            /// <summary>
            /// Returns the stored object itself, so changing its fields changes the entry in the
            /// list. The index must lie in 0 to getNumOfPartners()-1, or
            /// ArgumentOutOfRangeException is thrown.
            /// </summary>
            public C510record_MD getPartner(int i)
            {
                return (C510record_MD)partners[i];
            }

            /// <summary>
            /// Returns the count of the list, which grows by one with each addPartner call. It is 0
            /// for a new object.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// The list is private, so addPartner is the only way to add entries. The cast in
            /// getPartner therefore always sees C510record_MD objects.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// A partner entry that holds exactly the values passed to C510MD.addPartner.
        /// </summary>
        public class C510record_MD
        {
            public string name = "";
            public string address1 = "";
            public string address2 = "";
            public string ssn = "";
            public double percent;
            public bool resident;
            public int memId;
        }

        /// <summary>
        /// A return header whose partner count is a plain int that the caller sets. The class keeps
        /// no partner list, and nothing checks the count against the per-member records.
        /// </summary>
        public class CM3MN
        {
            public bool generated;
            public int num_of_partners;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string minn_id = "";
            public string club_ein = "";
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public string old_address = "";
        }

        /// <summary>
        /// A per-member record that repeats the club's name, address and ein alongside the member's
        /// own. The two sets of fields are copied by the caller, not linked.
        /// </summary>
        public class CKPI_MN
        {
            public string name = "";
            public string address = "";
            public string city = "";
            public string state = "";
            public string zip = "";
            public string ssn = "";
            /// <summary>
            /// share is a double. It is not checked for range, and the caller decides the scale.
            /// </summary>
            public double share;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public double line1;
            public double line6;
            public bool amended;
            public int memId;
        }

        /// <summary>
        /// A return header with status flags, text line amounts and a private partner list. c7 is
        /// the only checkbox that starts as true.
        /// </summary>
        public class C1065MO
        {
            public bool generated;
            public bool is_amended;
            public bool is_final;
            public bool is_name_change;
            public string club_name = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string club_ein = "";
            public bool c4;
            public bool c5;
            public bool c6;
            public bool addition;
            public bool subtraction;
            public bool c7 = true;
            /// <summary>
            /// The line amounts are strings, so numbers have to be formatted before they are
            /// assigned.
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
            /// Each call appends a new C1065record_MO. share and adjustment are stored as text, and
            /// unlike the C510MD and C106CO versions this one takes and stores no memId.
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
            /// Returns the stored entry by zero-based index. An index outside 0 to
            /// getNumOfPartners()-1 throws ArgumentOutOfRangeException.
            /// </summary>
            public C1065record_MO getPartner(int i)
            {
                return (C1065record_MO)partners[i];
            }

            /// <summary>
            /// Returns how many times addPartner has been called on this object.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Private, so only addPartner can add to it. The cast in getPartner always succeeds
            /// for any valid index.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// A partner entry with a residency flag and text share and adjustment values, as passed to
        /// C1065MO.addPartner.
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
        /// A per-member record with a set of line fields, a matching set with the _k1 suffix and a
        /// set with the t_ prefix. Each is a separate string with no link between the sets.
        /// </summary>
        public class CNRP_MO
        {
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
        /// A return header with scan-line strings per page, club identity, numeric lines, grouped
        /// checkbox flags and a private partner list.
        /// </summary>
        public class C204NY
        {
            /// <summary>
            /// Private and created at construction, so partners can be added only through
            /// addPartner. The cast in getPartner always sees C204record_NY objects.
            /// </summary>
            private ArrayList partners = new ArrayList();

            public bool generated;

            /// <summary>
            /// There is one scan-line string for each of eight pages plus one for an attachment.
            /// All start empty and are filled by the caller.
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

            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public string date_started = "";
            /// <summary>
            /// The numbered lines are doubles that start at 0.0. line106f_1 and line106f_2 are
            /// ints, so they hold whole numbers only.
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
            public int line106f_1;
            public int line106f_2;
            public double line107a;
            public double line108;
            public double line109a;
            public double line110;
            //C1
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public bool c1_5;
            //C2
            public bool c2_1;
            public bool c2_2;
            public bool c2_3;
            public bool c2_4;
            //C3
            public bool c3_1;
            public bool c3_2;
            public bool c3_3;
            public bool c3_4;
            /// <summary>
            /// reason is free text with no link to any checkbox.
            /// </summary>
            public string reason = "";

            /// <summary>
            /// These line flags all start as false. They are independent, so nothing stops several
            /// being set at once.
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



            /// <summary>
            /// The "b" and "_num" companions of 107 and 109 are strings, while line107a and
            /// line109a are doubles. Each has to be set on its own.
            /// </summary>
            public string line107b = "";
            public string line109b = "";


            public string line107_num = "";
            public string line109_num = "";

            /// <summary>
            /// line117 starts as false.
            /// </summary>
            public bool line117;

            /// <summary>
            /// a3 and s3 are doubles that start at 0.0.
            /// </summary>
            public double a3;
            public double s3;

            /// <summary>
            /// Stores the caller's object itself, not a copy. Later changes the caller makes to
            /// that record show up in this list, unlike C1065IA.addPartner, which copies.
            /// </summary>
            public void addPartner(C204record_NY record)
            {

                partners.Add(record);
            }

            /// <summary>
            /// Returns the stored reference by zero-based index. An index outside 0 to
            /// getNumOfPartners()-1 throws ArgumentOutOfRangeException.
            /// </summary>
            public C204record_NY getPartner(int i)
            {
                return (C204record_NY)partners[i];
            }

            /// <summary>
            /// Returns how many records have been added. Duplicates are counted, because addPartner
            /// does not check for them.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }
        }

        /// <summary>
        /// A per-partner record with address, percent, period, numbered amounts, residency flags,
        /// status flags and page scan lines.
        /// </summary>
        public class C204record_NY
        {
            public int id;
            public string name = "";
            public string address1 = "";
            public string address2 = "";
            public string ssn = "";
            public double percent;
            public string city = "";
            public string state = "";
            public string zip = "";
            /// <summary>
            /// These period defaults use dashes and a four-digit year, a different text form from
            /// the slash defaults in C165AZ and C165K1_AZ.
            /// </summary>
            public string start_date = "01-01-2008";
            public string end_date = "12-31-2008";
            /// <summary>
            /// The d1_ and d2_ values are doubles that start at zero, like the numbered line_
            /// amounts that follow.
            /// </summary>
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
            public double line_21;
            public double line_22a;
            public double line_23;
            /// <summary>
            /// line_20b and line_22b are text companions to the doubles line_20a and line_22a. Each
            /// has to be set on its own.
            /// </summary>
            public string line_20b = "";
            public string line_22b = "";
            /// <summary>
            /// The full-year, part-year and non-resident flags are eight separate booleans. Nothing
            /// makes them mutually exclusive, so the caller must set a consistent combination.
            /// </summary>
            public bool nys_full;
            public bool nyc_full;
            public bool yonkers_full;
            public bool nys_part;
            public bool nyc_part;
            public bool yonkers_part;

            public bool nys_nonres;
            public bool yonkers_nonres;

            /// <summary>
            /// final and amended start as false.
            /// </summary>
            public bool final;
            public bool amended;
            //Lines D and E
            public bool lineA_investment = true;
            /// <summary>
            /// Of the line flags in this group, only lineA_investment starts as true. The lineD and
            /// lineE choices are not exclusive of one another here.
            /// </summary>
            public bool lineD_general;
            public bool lineD_limited;
            public bool lineE_individual;
            public bool lineG;
            public string line_20_num = "";
            public string line_22_num = "";

            /// <summary>
            /// There are four page scan lines per partner, all empty until the caller sets them.
            /// </summary>
            public string p1_scan_line = "";
            public string p2_scan_line = "";
            public string p3_scan_line = "";
            public string p4_scan_line = "";
        }

        /// <summary>
        /// A return header with club identity, a partner count, text line amounts, sign flags for
        /// two lines and short-term gain and loss amounts.
        /// </summary>
        public class CF3MA
        {
            public bool generated;
            public int num_of_partners;
            public string club_name = "";
            public string club_ein = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_date = "";
            public string gross_income = "";

            /// <summary>
            /// c1_1 to c1_5 start as false, while c1_6 to c1_12 start as true.
            /// </summary>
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
            /// <summary>
            /// These line amounts are strings, so numbers have to be formatted before they are
            /// assigned.
            /// </summary>
            public string f15 = "";
            public string f16 = "";
            public string f17 = "";
            public string f18 = "";
            public string f19 = "";
            public string f21 = "";
            public string f22 = "";
            public string f23 = "";
            /// <summary>
            /// The negative-value flags are kept apart from f23 and f26. Nothing derives them from
            /// those strings, so the caller sets each flag together with its value.
            /// </summary>
            public bool c23_neg;
            public bool c26_neg;
            public string f26 = "";
            public double stcg; //ST Capital Gains 
            public double stcl; //ST Loss 
        }

        /// <summary>
        /// A per-member record holding member and club identity, text line amounts, checkbox flags
        /// and a grid of strings.
        /// </summary>
        public class CK1_MA
        {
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
            /// <summary>
            /// All these checkbox flags start as false.
            /// </summary>
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public bool c15;
            public bool c18;
            public bool c25;
            public bool c26;
            public bool c27;
            public bool c30;
            public string f27 = "";
            public string f28 = "";
            public string f29 = "";
            public string f30 = "";
            /// <summary>
            /// The f31, f32 and f33 fields each have four numbered parts, twelve separate strings
            /// in all, with no defaults beyond "".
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
        }

        /// <summary>
        /// A return header with status flags, numeric lines, club identity and a private partner
        /// list.
        /// </summary>
        public class C106CO
        {
            public bool generated;
            public bool chb_final;
            public bool chb_amended;
            public bool chb_adj;
            public double f1_2;//income
            public double f1_3;//add
            public double f1_4;//subtr
            public double f1_5;//pass
            public double f1_6;//tax
            public double f1_7;//pass credit
            public double f1_8;//add tax
            public double f1_9;//net tax
            /// <summary>
            /// ex_colorado_gain is a double separate from the numbered lines, starting at 0.0.
            /// </summary>
            public double ex_colorado_gain;

            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            /// <summary>
            /// colorado_id and date_started are plain strings with no format checks.
            /// </summary>
            public string colorado_id = "";
            public string date_started = "";

            /// <summary>
            /// Appends a new C106record_CO built from the arguments, with no duplicate or range
            /// checks. Unlike C510MD.addPartner, it records no residency flag.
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
            /// Returns the stored entry by zero-based index. Changing it changes the list's
            /// contents, and an index out of range throws ArgumentOutOfRangeException.
            /// </summary>
            public C106record_CO getPartner(int i)
            {
                return (C106record_CO)partners[i];
            }

            /// <summary>
            /// Returns the number of addPartner calls made on this object.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Private, so addPartner is the only way in. getPartner's cast is therefore always
            /// valid for an index in range.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// A partner entry that holds the values passed to C106CO.addPartner.
        /// </summary>
        public class C106record_CO
        {
            public string name = "";
            public string address1 = "";
            public string address2 = "";
            public string ssn = "";
            public double percent;
            public int memId;
        }

        /// <summary>
        /// A return header with partner counts, club identity, option flags, text line amounts and
        /// two regions of numeric fields for related schedules.
        /// </summary>
        public class C1065NJ
        {
            public bool generated;
            public bool online;

            /// <summary>
            /// The three partner counts are independent ints. Nothing totals them or compares them
            /// with the p100 counts further down.
            /// </summary>
            public int num_res;
            public int num_with;
            public int num_without;
            public string club_ein = "";
            /// <summary>
            /// club_factor is the text "0" and club_activity is "Finance" by default.
            /// p100_corporate_factor below is a separate int.
            /// </summary>
            public string club_factor = "0";
            public string club_activity = "Finance";
            public string club_start_date = "";
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";

            /// <summary>
            /// c4 and c6 start as true and the other eight flags start as false.
            /// </summary>
            public bool c1;
            public bool c2;
            public bool c3;
            public bool c4 = true;
            public bool c5;
            public bool c6 = true;
            public bool c7;
            public bool c8;
            public bool c9;
            public bool c10;

            /// <summary>
            /// These line amounts are strings, so numbers have to be formatted before they are
            /// assigned.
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
            public string line15g = "";
            public string line15h = "";
            public string line16 = "";
            public string line16b = "";
            public string line19 = "";
            public string line19b = "";
            public string line21 = "";
            public string line21b = "";

            #region P100

            /// <summary>
            /// The p100 club fields are separate copies of the club identity. Nothing fills them
            /// from club_name and its neighbours, so both sets must be set if both are used.
            /// </summary>
            public string p100_club_name = "";
            public string p100_club_address = "";
            public string p100_club_city = "";
            public string p100_club_state = "";
            public string p100_club_zip = "";
            public string p100_vendor_id = "";
            public string p100_scanband_line = "";
            public string p100_ein = "";
            /// <summary>
            /// The p100 counts are ints and the matching money amounts are doubles. Nothing here
            /// works out the money from the counts.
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
            /// <summary>
            /// p100_refund and p100_amended sit alongside the numbered p100 lines, all starting at
            /// zero or false.
            /// </summary>
            public double p100_refund;
            public bool p100_amended;
            #endregion

            #region Schedule L

            /// <summary>
            /// The Schedule L amounts are doubles that start at 0.0, filled by the caller.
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
            /// <summary>
            /// schL_c1 to schL_c3 start as false.
            /// </summary>
            public bool schL_c1;
            public bool schL_c2;
            public bool schL_c3;

            /// <summary>
            /// Each schedule date is split into three separate strings, so the caller supplies the
            /// parts already split.
            /// </summary>
            public string schL_c1_date_1 = "";
            public string schL_c1_date_2 = "";
            public string schL_c1_date_3 = "";
            public string schL_c2_date_1 = "";
            public string schL_c2_date_2 = "";
            public string schL_c2_date_3 = "";
            #endregion

        }

        /// <summary>
        /// A per-member record with member and club identity, residency text, a start date, text
        /// amounts and a print flag.
        /// </summary>
        public class CK1_NJ
        {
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
            /// DateTime.Now is read when each record is constructed. It is local time, and two
            /// records built at different moments get different start dates unless the field is
            /// assigned.
            /// </summary>
            public DateTime start_date = DateTime.Now;
            /// <summary>
            /// The d1 to d3 fields come in _1 and _2 pairs of strings. They are independent of
            /// start_date.
            /// </summary>
            public string d1_1 = "";
            public string d1_2 = "";
            public string d2_1 = "";
            public string d2_2 = "";
            public string d3_1 = "";
            public string d3_2 = "";
            public bool c1;
            public bool c2;
            public bool c3;
            public string line1 = "";
            public string line1b = "";
            public string line4 = "";
            public string line4b = "";
            public string line6 = "";
            public string line6b = "";
            /// <summary>
            /// print starts as true, so a new record counts as printable until a caller clears it.
            /// </summary>
            public bool print = true;
        }

        /// <summary>
        /// A return data holder whose fields mostly start with non-empty text or non-zero numbers.
        /// Unless a caller overwrites each field, those defaults are what the object carries.
        /// </summary>
        public class C1065PA
        {
            /// <summary>
            /// The ein is held in two strings, club_ein1 and club_ein2. Code that needs the whole
            /// number must join them.
            /// </summary>
            public string club_ein1 = "23";
            public string club_ein2 = "234554";
            public string club_name = "Sample Club";
            public string pa_account = "12356";
            public string naic_code = "123452";
            public string club_address = "100 sample st";
            public string club_city = "sampletown";
            public string club_state = "ma";
            public string club_zip = "00000";
            public string start_date = "12/32/1944";
            /// <summary>
            /// Each numeric field here starts at the number in its own name, for example line3 is 3
            /// and pd1_line18 is 18. Any field not overwritten keeps that value, not zero.
            /// </summary>
            public double line3 = 3;
            public double line4 = 4;
            public double line5b = 5;
            public double line9 = 9;
            public double line10 = 10;
            public double line11 = 11;
            public double line12 = 12;
            public double line15 = 15;
            public bool generated;
            /// <summary>
            /// These checkbox flags start as false, while c_p65 and c_cash start as true.
            /// </summary>
            public bool c_pa20s;
            public bool c_koz;
            public bool c_initial;
            public bool c_final;
            public bool c_addresschange;
            public bool c_amended;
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
            public bool c_p65 = true;
            public bool c_cash = true;
            public double pa_line1 = 1;
            public double pa_line3 = 3;
            public double pa_line4 = 4;
            public double pa_line6 = 6;
            public double pa_line7 = 7;
            public double pa_line8 = 8;
            /// <summary>
            /// The interest and dividend message strings default to "See attachment" and stay that
            /// way unless they are replaced.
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
            //
            //pd1
            //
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
            //
            //pd2
            //
            public bool pd2_c_blank = true;
            //
            //pd3
            //
            public bool pd3_c_blank = true;
            //
            //pd4
            //
            public bool pd4_c_blank = true;
            //
            //pm1
            //
            public double pm1_line4a = 4;
            /// <summary>
            /// As with the other numeric defaults, the pm1 fields start at the number in their
            /// names, so pm1_line4a and pm1_line4c both start at 4.
            /// </summary>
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
        /// A per-member record whose ssn and club ein are split into parts. Many of its defaults
        /// are non-empty.
        /// </summary>
        public class CK1_PA
        {
            public bool c_limited;
            public int memId;
            public string first_name = "";
            public string last_name = "";
            /// <summary>
            /// The ssn is three separate strings. Nothing joins or checks them, so each part is set
            /// on its own.
            /// </summary>
            public string ssn1 = "";
            public string ssn2 = "";
            public string ssn3 = "";
            public string address = "";
            public string city = "";
            public string state = "";
            public string zip = "";
            public string club_name = "Sample Club";
            public string club_ein1 = "12";
            public string club_ein2 = "342563";
            public string club_city = "Sampletown";
            public string club_state = "MA";
            public string club_zip = "00000";
            public string club_account = "213453";
            public string res_code = "";
            public string d1 = "";
            public string d2 = "";
            public string d3 = "";
            /// <summary>
            /// The numeric lines start at the number in their names, for example line16 is 16,
            /// until they are overwritten.
            /// </summary>
            public double line2 = 2;
            public double line3 = 3;
            public double line4 = 4;
            public double line8 = 8;
            public double line10 = 10;
            public double line16 = 16;
            /// <summary>
            /// All eight flags from c_loss to print start as true. A caller must clear each one
            /// that does not apply.
            /// </summary>
            public bool c_loss = true;
            public bool c_final = true;
            public bool c_amended = true;
            public bool c_individual = true;
            public bool c_general = true;
            public bool c_partnership = true;
            public bool c_llc = true;
            public bool print = true;
        }

        /// <summary>
        /// A return header with club identity, resident counts, numeric lines, column totals, three
        /// prior-year incomes and a private partner list.
        /// </summary>
        public class C1065IA
        {
            public bool generated;
            public int residents;
            public int non_residents;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public string date_started = "";
            /// <summary>
            /// partnership starts as true and llc as false. Nothing keeps the two flags exclusive
            /// of each other.
            /// </summary>
            public bool partnership = true;

            public bool llc;
            public double line1;
            public double line2;
            public double line4;
            public double line5;
            public double line7;
            public double line8;
            public double line9;

            /// <summary>
            /// The column totals are stored separately from the per-partner col5 to col7 values.
            /// addPartner does not update them, so the caller must sum them.
            /// </summary>
            public double col5_sum;
            public double col6_sum;
            public double col7_sum;

            /// <summary>
            /// The three prior-year income values are doubles that start at 0.0 and are set by the
            /// caller.
            /// </summary>
            public double income_3y_ago;
            public double income_2y_ago;
            public double income_1y_ago;

            /// <summary>
            /// Copies every field of _record into a new C1065record_IA before adding it. Later
            /// changes to the caller's object therefore do not reach the list. A null argument
            /// throws NullReferenceException at the first read.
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
            /// Returns the stored copy by zero-based index, not the object originally passed in. An
            /// index outside 0 to getNumOfPartners()-1 throws ArgumentOutOfRangeException.
            /// </summary>
            public C1065record_IA getPartner(int i)
            {
                return (C1065record_IA)partners[i];
            }

            /// <summary>
            /// Returns the number of addPartner calls made on this object.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Private, so entries enter only through addPartner, which stores copies.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// A partner entry with identity, percent, column values and numbered line amounts. Every
        /// field is copied by C1065IA.addPartner.
        /// </summary>
        public class C1065record_IA
        {
            public bool resident;
            public string name = "";
            public string address = "";
            public string ssn = "";
            public double percent;
            public double col5;
            public double col6;
            public double col7;
            public double line5;
            public double line6;
            public double line8;
            public double line9;
            public double line10;
            public double line11;
            public double line13;
            public double line17;
            public double line18;
            public double line19;
            public int memId;
        }


    }
}
