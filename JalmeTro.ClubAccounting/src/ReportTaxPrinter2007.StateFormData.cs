/*
 * Declares plain data holders, nested in the partial report printer, that carry the values for a
 * set of state partnership return forms. Most states get two classes: one for the club-level
 * return and one for a single partner's record. None of these classes compute anything; they only
 * store what a caller assigns. Five return classes (C510MD, C1065MO, C204NY, C106CO, C1065IA) keep
 * their partner records in a private ArrayList. That list is reached only through addPartner,
 * getPartner and getNumOfPartners, so records come back in insertion order at indexes zero to
 * count minus one. Defaults matter: most strings start empty rather than null, while several bool
 * fields start true and the C1065PA and CK1_PA fields start with non-empty, nonzero values.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
    // Result classes of the 2007 state returns (but California), after those of 2008.
    public partial class ReportTaxPrinter2007 : Report
    {
        /// <summary>
        /// Club-level values with no partner list of its own. Every field is public and set
        /// directly, and no method checks one field against another.
        /// </summary>
        public class C165AZ
        {
            public bool generated;
            public bool amended;
            /// <summary>
            /// The two partner counts are separate ints that nothing here keeps in step with each
            /// other or with any list of records; each starts at zero.
            /// </summary>
            public int num_of_partners_r;
            public int num_of_partners_nr;
            /// <summary>
            /// start_date and end_date are plain strings with preset values, so no date parsing or
            /// checking happens here. A caller that doesn't assign them keeps those presets.
            /// </summary>
            public string start_date = "01/01/06";
            public string end_date = "12/31/06";
            public string club_name = "";
            public string club_addr1 = "";
            public string club_addr2 = "";
            public string ein = "";
            public bool c1;
            /// <summary>
            /// first_return starts true while c1 starts false, so a freshly built instance already
            /// has one of these flags set.
            /// </summary>
            public bool first_return = true;

            public bool c2;
            public bool c3;
            public bool c4;
            public bool c5;
            /// <summary>
            /// club_start_date starts as a zero-filled string in slash layout rather than empty, so
            /// a test for an empty string won't show whether a caller ever set it.
            /// </summary>
            public string club_start_date = "00/00/0000";

            /// <summary>
            /// address_change also starts true, so it must be cleared explicitly when it doesn't
            /// apply; the c2_text to c7_text strings start empty.
            /// </summary>
            public bool address_change = true;
            public string c2_text = "";
            public string c3_text = "";
            public string c5_text = "";
            public string c6_text = "";
            public string c7_text = "";

            /// <summary>
            /// These amounts are doubles that start at zero. No rounding or summing is done here,
            /// so any total must be worked out by the caller.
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
        /// One partner's record. print and resident start true, and amended starts false, so a new
        /// record is marked for printing and resident unless the caller changes it.
        /// </summary>
        public class C165K1_AZ
        {
            public bool print = true;
            public bool amended;
            /// <summary>
            /// memId starts at 0, so a record whose memId was never set looks the same as one
            /// deliberately set to 0.
            /// </summary>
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
            /// line1 to line3 are doubles, while the ppb to poa and line12a fields beside them are
            /// strings kept exactly as the caller writes them.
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
        }

        /// <summary>
        /// Flags and text fields with no numbers at all: every f field is a string, so formatting
        /// of amounts is left entirely to whoever fills them.
        /// </summary>
        public class C700GA
        {
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public bool c1_5;
            public bool c1_6;
            public bool c1_7;
            /// <summary>
            /// Of the eight c1_ flags only c1_8 starts true; the other seven start false.
            /// </summary>
            public bool c1_8 = true;
            /// <summary>
            /// The text fields form three prefixed groups: f1_1 to f1_19, f2_1 to f2_6 and f3_1 to
            /// f3_14, all starting empty.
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
            public string old_addr = "";
        }

        /// <summary>
        /// A per-partner record pairing memId with seven string fields, f1 to f7, that start empty.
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
        /// Club-level return that owns its partner list. The residents and non_residents counts are
        /// separate fields and getNumOfPartners never reads them, so they can disagree with the
        /// list.
        /// </summary>
        public class C510MD
        {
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
            /// line2 and line4 are doubles starting at zero, and the c1_ and c2_ flags all start
            /// false.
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
            /// Both chb flags start false and are independent; nothing here stops them being set
            /// together.
            /// </summary>
            public bool chb_adj;
            public bool chb_passthrough;

            /// <summary>
            /// tf_interest and gov_interest are plain doubles with no link to the partner records'
            /// percent values.
            /// </summary>
            public double tf_interest;
            public double gov_interest;

            /// <summary>
            /// Builds a new C510record_MD from the seven arguments, one per record field, and
            /// appends it. No check is made for duplicate memId or ssn values, or for percent
            /// ranges. Adding the same member twice gives two entries, and percents are stored
            /// exactly as passed.
            /// </summary>
            public void addPartner(string name, string address1, string address2, string ssn, double percent, bool resident, int memId)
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
            /// Casts the stored entry back to C510record_MD. Only addPartner fills the private
            /// list, so the cast always matches. After three adds, getPartner(2) returns the third
            /// record and getPartner(3) throws ArgumentOutOfRangeException.
            /// </summary>
            public C510record_MD getPartner(int i)
            {
                return (C510record_MD)partners[i];
            }

            /// <summary>
            /// Returns the live list count; a loop from 0 to this value minus one visits each added
            /// partner once.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Declared after the methods but initialized when the object is constructed, so
            /// addPartner and getPartner never see a null list.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// Per-partner record filled only through C510MD.addPartner; resident defaults to false
        /// here.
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
        /// num_of_partners is a stored int, not a count of any list, so it stays at zero unless
        /// assigned.
        /// </summary>
        public class CM3MN
        {
            public int num_of_partners;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string minn_id = "";
            public string club_ein = "";
            /// <summary>
            /// The four c1_ flags start false and are independent; nothing enforces that only one
            /// is set.
            /// </summary>
            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public string old_address = "";
        }

        /// <summary>
        /// Per-partner record that repeats the club's name, address and EIN fields, so each record
        /// carries its own copy and changes to one record don't reach the others.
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
            /// share, line1 and line6 are doubles starting at zero; no share is scaled or checked
            /// against 100 here.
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
        /// Club-level return whose amount fields are strings, so text is kept exactly as the caller
        /// writes it and no arithmetic happens here.
        /// </summary>
        public class C1065MO
        {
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
            /// <summary>
            /// c7 is the only bool here that starts true; addition and subtraction start false and
            /// may be set together.
            /// </summary>
            public bool c7 = true;
            public string line4 = "";
            public string line6 = "";
            public string line10 = "";
            public string line11 = "";
            public string line13 = "";
            public string line17 = "";
            public string line18 = "";
            public string line19 = "";

            /// <summary>
            /// Appends a new C1065record_MO built from all five arguments. share and adjustment are
            /// taken as text, so no numeric checks or rounding happen, and duplicates are kept as
            /// separate entries.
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
            /// Casts back to C1065record_MO; an index outside zero to count minus one throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public C1065record_MO getPartner(int i)
            {
                return (C1065record_MO)partners[i];
            }

            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Initialized at construction, so the list exists before the first addPartner call.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// Record built only by C1065MO.addPartner; every field is a string except resident.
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
        /// Per-partner record holding parallel string sets: plain line fields, matching _k1 fields
        /// and t_ prefixed fields. Nothing here ties one set to another, so each must be assigned
        /// on its own.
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
        /// Club-level return with a partner list. Unlike the other list owners, addPartner takes a
        /// finished record object rather than field values.
        /// </summary>
        public class C204NY
        {
            /// <summary>
            /// Created with the object, so getNumOfPartners returns 0 before any add.
            /// </summary>
            private ArrayList partners = new ArrayList();

            public bool generated;

            /// <summary>
            /// Nine scan-line strings start empty; they are stored as given and nothing here builds
            /// or checks them.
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
            /// The numbered line amounts are doubles starting at zero, except line106f_1 and
            /// line106f_2, which are ints, so fractional values assigned there would need a cast by
            /// the caller.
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
            /// <summary>
            /// Three groups of flags, c1_ with five and c2_ and c3_ with four each, all starting
            /// false; nothing here limits how many in a group are set.
            /// </summary>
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
            public string reason = "";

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
            /// line107b and line109b and the two _num fields are strings beside the double line107a
            /// and line109a amounts, so the caller keeps text and numbers consistent.
            /// </summary>
            public string line107b = "";
            public string line109b = "";

            public string line107_num = "";
            public string line109_num = "";

            public bool line117;

            public double a3;
            public double s3;

            /// <summary>
            /// Stores the caller's record object itself, not a copy, so later changes to that
            /// object show up through getPartner. A null argument is accepted by ArrayList and
            /// later comes back as null from getPartner.
            /// </summary>
            public void addPartner(C204record_NY record)
            {
                partners.Add(record);
            }

            /// <summary>
            /// The cast of a stored null yields null rather than throwing; an index at or past
            /// getNumOfPartners throws ArgumentOutOfRangeException.
            /// </summary>
            public C204record_NY getPartner(int i)
            {
                return (C204record_NY)partners[i];
            }

            /// <summary>
            /// Counts every added entry, including duplicates and any nulls.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }
        }

        /// <summary>
        /// One partner's record, passed whole into C204NY.addPartner and shared by reference after
        /// that.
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
            /// These preset date strings use a dash layout, unlike the slash layout preset in the
            /// C165 classes, so code reading both can't assume one separator.
            /// </summary>
            public string start_date = "01-01-2007";
            public string end_date = "12-31-2007";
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
            public string line_20b = "";
            public string line_22b = "";
            /// <summary>
            /// The six _full and _part flags and the two _nonres flags are independent bools
            /// starting false; nothing here keeps them mutually exclusive.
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
            /// lineA_investment starts true while the lineD_ and lineE_ flags start false.
            /// </summary>
            public bool lineA_investment = true;
            public bool lineD_general;
            public bool lineD_limited;
            public bool lineE_individual;
            public bool lineG;
            public string line_20_num = "";
            public string line_22_num = "";

            /// <summary>
            /// Each record has its own four scan-line strings, apart from the club-level ones in
            /// C204NY.
            /// </summary>
            public string p1_scan_line = "";
            public string p2_scan_line = "";
            public string p3_scan_line = "";
            public string p4_scan_line = "";
        }

        /// <summary>
        /// Club-level return without a partner list. num_of_partners is a stored count, not derived
        /// from any collection.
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
            /// <summary>
            /// gross_income is text, not a number.
            /// </summary>
            public string gross_income = "";

            public bool c1_1;
            public bool c1_2;
            public bool c1_3;
            public bool c1_4;
            public bool c1_5;
            /// <summary>
            /// c1_6 through c1_12 all start true, seven flags in all, while c1_1 to c1_5 start
            /// false.
            /// </summary>
            public bool c1_6 = true;
            public bool c1_7 = true;
            public bool c1_8 = true;
            public bool c1_9 = true;
            public bool c1_10 = true;
            public bool c1_11 = true;
            public bool c1_12 = true;
            public string f15 = "";
            public string f16 = "";
            public string f17 = "";
            public string f18 = "";
            public string f19 = "";
            public string f21 = "";
            public string f22 = "";
            public string f23 = "";
            /// <summary>
            /// c23_neg and c26_neg are separate bools; nothing here links them to the text in f23
            /// or f26.
            /// </summary>
            public bool c23_neg;
            public bool c26_neg;
            public string f26 = "";
            /// <summary>
            /// stcg and stcl are doubles starting at zero, kept separately with no netting done
            /// here.
            /// </summary>
            public double stcg;
            public double stcl;
        }

        /// <summary>
        /// Per-partner record that repeats the club's identifying fields, so each record carries
        /// its own copy of them.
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
            /// All bool fields here start false, unlike the mostly-true defaults of the matching
            /// club-level class.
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
            /// f31_1 to f33_4 form a three-by-four grid of strings, each starting empty and set
            /// independently.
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
        /// Club-level return with a partner list; the flags start false and the f1_ amounts start
        /// at zero.
        /// </summary>
        public class C106CO
        {
            public bool chb_final;
            public bool chb_amended;
            public bool chb_adj;
            /// <summary>
            /// The amount fields run from f1_2 to f1_9; there is no f1_1 field.
            /// </summary>
            public double f1_2;
            public double f1_3;
            public double f1_4;
            public double f1_5;
            public double f1_6;
            public double f1_7;
            public double f1_8;
            public double f1_9;
            /// <summary>
            /// ex_colorado_gain is a double kept apart from the f1_ amounts, and nothing here adds
            /// it into them.
            /// </summary>
            public double ex_colorado_gain;

            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public string colorado_id = "";
            public string date_started = "";

            /// <summary>
            /// Creates a C106record_CO from the six arguments, one per record field, and appends
            /// it. No duplicate or percent check is made.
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
            /// Casts back to C106record_CO; out-of-range indexes throw ArgumentOutOfRangeException.
            /// </summary>
            public C106record_CO getPartner(int i)
            {
                return (C106record_CO)partners[i];
            }

            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Initialized at construction despite being declared last, so the list is ready before
            /// the first call.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// Per-partner record with no resident field, unlike the C510record_MD record added the
        /// same way.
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
        /// Unlike most classes here, nearly every string and double field starts with a non-empty,
        /// nonzero preset value instead of empty text or zero, so any field a caller never assigns
        /// keeps its preset rather than a blank.
        /// </summary>
        public class C1065PA
        {
            /// <summary>
            /// The EIN is held in two string fields, club_ein1 and club_ein2, each preset.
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
            public double line3 = 3;
            public double line4 = 4;
            public double line5b = 5;
            public double line9 = 9;
            public double line10 = 10;
            public double line11 = 11;
            public double line12 = 12;
            public double line15 = 15;
            /// <summary>
            /// These bools start false, while c_p65 and c_cash below start true.
            /// </summary>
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
            public bool c_p65 = true;
            public bool c_cash = true;
            public double pa_line1 = 1;
            public double pa_line3 = 3;
            public double pa_line4 = 4;
            public double pa_line6 = 6;
            public double pa_line7 = 7;
            public double pa_line8 = 8;
            /// <summary>
            /// The four message strings start with the same non-empty text, so leaving them
            /// unassigned still yields text rather than an empty string.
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
            /// <summary>
            /// The three pd_c_blank flags start true.
            /// </summary>
            public bool pd2_c_blank = true;
            public bool pd3_c_blank = true;
            public bool pd4_c_blank = true;
            /// <summary>
            /// The pm1_ amounts are doubles with nonzero presets, and several share a preset value,
            /// so equal values don't show that a caller set them.
            /// </summary>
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
        /// Per-partner record whose bool fields all start true except c_limited. A caller must
        /// clear each flag that shouldn't hold, including several that describe the partner type.
        /// </summary>
        public class CK1_PA
        {
            public bool c_limited;
            public int memId;
            public string first_name = "";
            public string last_name = "";
            /// <summary>
            /// The ssn is held in three string parts that start empty, while the club fields below
            /// start with preset text.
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
            /// The line amounts start at nonzero presets, as in C1065PA, so unassigned lines keep
            /// those values rather than zero.
            /// </summary>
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

        /// <summary>
        /// Club-level return with a partner list. residents and non_residents are stored counts
        /// that getNumOfPartners never consults.
        /// </summary>
        public class C1065IA
        {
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
            /// partnership starts true and llc false; nothing here keeps them exclusive.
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
            /// col5_sum to col7_sum are stored doubles, not computed from the partners' col5 to
            /// col7, so they change only when a caller assigns them.
            /// </summary>
            public double col5_sum;
            public double col6_sum;
            public double col7_sum;

            /// <summary>
            /// The three prior-year income figures are independent doubles starting at zero.
            /// </summary>
            public double income_3y_ago;
            public double income_2y_ago;
            public double income_1y_ago;

            /// <summary>
            /// Copies every field of the passed record into a new C1065record_IA, all nineteen, so
            /// later changes to _record don't affect the stored copy. A null argument throws
            /// NullReferenceException at the first field read, before anything is added. A field
            /// added to C1065record_IA must also be copied here, or stored copies keep its default.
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
            /// Returns the stored copy, not the object passed to addPartner, so changes made
            /// through this result do alter the list entry.
            /// </summary>
            public C1065record_IA getPartner(int i)
            {
                return (C1065record_IA)partners[i];
            }

            /// <summary>
            /// Counts stored copies, with duplicates kept, so adding the same record twice gives a
            /// count of 2.
            /// </summary>
            public int getNumOfPartners()
            {
                return partners.Count;
            }

            /// <summary>
            /// Created with the object; only addPartner adds to it, so every entry is a
            /// C1065record_IA.
            /// </summary>
            private ArrayList partners = new ArrayList();
        }

        /// <summary>
        /// Per-partner record, both the input to C1065IA.addPartner and the type of its stored
        /// copies. Every field here is value-typed or a string, so the field-by-field copy shares
        /// no mutable object with the caller.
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
