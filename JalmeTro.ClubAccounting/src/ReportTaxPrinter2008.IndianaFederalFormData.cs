/*
 * Stores and loads one club's rows in the ICA_TAX08_IN_1065 and ICA_TAX08_IN_K1 tables, and
 * declares the data-holder classes that tax forms are filled from. Each query builds its table
 * name from club.DB.Prefix and binds club.ID as @club, so every read and write is limited to the
 * current club's rows. get65_IN and AlreadyGenerated_IN run the same select: one copies the first
 * row into a C65IN, the other only tests whether a row exists. Insert65_IN and InsertK1_IN each
 * add one row and perform no existence check. MembersWithK1s_IN matches K1 rows against the club's
 * loaded members in memory. The nested classes are field bags, some with list helpers that add,
 * insert and fetch records by index.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        /// <summary>
        /// Returns a new C65IN, filled from the first matching row only; any further rows are
        /// ignored. With no row, the freshly constructed object is returned unchanged, so callers
        /// cannot tell "no row" from "empty values" without AlreadyGenerated_IN.
        /// </summary>
        public ReportTaxPrinter2008.C65IN get65_IN()
        {
            ReportTaxPrinter2008.C65IN c65IN = new ReportTaxPrinter2008.C65IN();
            // Only the prefix is concatenated into the SQL text; the club id travels as a
            // parameter. The extra spaces inside the literal are plain whitespace to the database.
            IDbCommand dbCommand = this.club.DB.Cmd("select *   from " + this.club.DB.Prefix + "ICA_TAX08_IN_1065   where tin1_club =      @club");
            this.club.DB.Param(dbCommand, "@club", this.club.ID);
            // The using block disposes the reader on every path, including when one of the casts
            // below throws.
            using (IDataReader dataReader = dbCommand.ExecuteReader())
            {
                if (dataReader.Read())
                {
                    // Each direct cast needs the column to come back as exactly that type; a NULL
                    // column arrives as DBNull and the cast throws InvalidCastException, so every
                    // read column must be non-null.
                    c65IN.club_name = (string)dataReader["tin1_club_name"];
                    c65IN.club_ein = (string)dataReader["tin1_club_ein"];
                    c65IN.club_address = (string)dataReader["tin1_club_address"];
                    c65IN.club_business_code = (string)dataReader["tin1_club_business_code"];
                    c65IN.club_city = (string)dataReader["tin1_club_city"];
                    c65IN.club_state = (string)dataReader["tin1_club_state"];
                    c65IN.club_zip = (string)dataReader["tin1_club_zip"];
                    c65IN.club_phone = (string)dataReader["tin1_club_phone"];
                    c65IN.club_county = (string)dataReader["tin1_club_county"];
                    c65IN.club_founding_state = (string)dataReader["tin1_club_founding_state"];
                    c65IN.club_founding_year = (string)dataReader["tin1_club_founding_year"];
                    c65IN.initial_return_year = (string)dataReader["tin1_initial_return_year"];
                    c65IN.year_start_month = (string)dataReader["tin1_year_start_month"];
                    c65IN.year_start_day = (string)dataReader["tin1_year_start_day"];
                    c65IN.year_end_month = (string)dataReader["tin1_year_end_month"];
                    c65IN.year_end_day = (string)dataReader["tin1_year_end_day"];
                    c65IN.year_end_year = (string)dataReader["tin1_year_end_year"];
                    // Unboxing to bool needs the provider to return a boolean for these columns;
                    // any other type makes the cast fail.
                    c65IN.c_llc = (bool)dataReader["tin1_c_llc"];
                    c65IN.c_amended = (bool)dataReader["tin1_c_amended"];
                    c65IN.c_final = (bool)dataReader["tin1_c_final"];
                    c65IN.c_initial = (bool)dataReader["tin1_c_initial"];
                    c65IN.c_cash = (bool)dataReader["tin1_c_cash"];
                    c65IN.c_extension = (bool)dataReader["tin1_c_extension"];
                    c65IN.c_member_of_other = (bool)dataReader["tin1_c_member_of_other"];
                    c65IN.num_partners = (int)dataReader["tin1_num_partners"];
                    c65IN.num_nonres_partners = (int)dataReader["tin1_num_nonres_partners"];
                    // The amount columns come back boxed as Decimal, and a boxed value can only be
                    // unboxed to its own type, so the code unboxes to Decimal first and then
                    // converts to double. Unboxing straight to double would throw. For example, a
                    // stored 1234.560000 becomes the double 1234.56.
                    c65IN.line1 = (double)(Decimal)dataReader["tin1_line1"];
                    c65IN.line2e = (double)(Decimal)dataReader["tin1_line2e"];
                    c65IN.line2g = (double)(Decimal)dataReader["tin1_line2g"];
                    c65IN.line3 = (double)(Decimal)dataReader["tin1_line3"];
                    c65IN.line4 = (double)(Decimal)dataReader["tin1_line4"];
                }
            }
            return c65IN;
        }

        /// <summary>
        /// Runs the same select as get65_IN and returns true as soon as one row is read, false when
        /// the result is empty. Insert65_IN does no such check itself.
        /// </summary>
        public bool AlreadyGenerated_IN()
        {
            IDbCommand dbCommand = this.club.DB.Cmd("select *   from " + this.club.DB.Prefix + "ICA_TAX08_IN_1065   where tin1_club =      @club");
            this.club.DB.Param(dbCommand, "@club", this.club.ID);
            using (IDataReader dataReader = dbCommand.ExecuteReader())
            {
                if (dataReader.Read())
                    return true;
            }
            return false;
        }

        private void InsertK1_IN(ReportTaxPrinter2008.CK1_IN k1)
        {
            // The member id goes to @member, while @club always comes from this.club.ID rather
            // than from k1, so the row is filed under the current club whatever k1 holds.
            int memId = k1.memId;
            IDbCommand dbCommand = this.club.DB.Cmd("insert into " + this.club.DB.Prefix + "ICA_TAX08_IN_K1 (    tin2_club         , \tt" +
                "in2_member       ,    tin2_year_start_month\t  ,    tin2_year_start_day\t  ,    t" +
                "in2_year_end_month \t\t  ,    tin2_year_end_day\t  ,    tin2_year_end_year\t\t  , " +
                "   tin2_club_ein \t  ,    tin2_club_name  ,    tin2_ssn   ,    tin2_first_name \t  , " +
                "   tin2_last_name   ,    tin2_state   ,    tin2_tax_withheld   ,    tin2_resident  " +
                " ,    tin2_percentage \t\t  ,    tin2_line5 \t  ,    tin2_line6 \t  ,    tin2_line8" +
                " \t\t  ,    tin2_line9a \t\t  ,    tin2_line11  ,    tin2_line14  ,    tin2_line15_2" +
                "e   ,    tin2_line15a\t\t  )  values (   @club         , \t@member       ,    @year" +
                "_start_month\t  ,    @year_start_day\t  ,    @year_end_month \t\t  ,    @year_end_day" +
                "\t  ,    @year_end_year\t\t  ,    @club_ein \t  ,    @club_name  ,    @ssn   ,    @firs" +
                "t_name \t  ,    @last_name   ,    @state   ,    @tax_withheld   ,    @resident   ,   " +
                " @percentage \t\t  ,    @line5 \t  ,    @line6 \t  ,    @line8 \t\t  ,    @line9a \t\t  ," +
                "    @line11  ,    @line14  ,    @line15_2e   ,    @line15a \t\t  ) ");
            this.club.DB.Param(dbCommand, "@club", this.club.ID);
            this.club.DB.Param(dbCommand, "@member", memId);
            // All text fields are bound with the same StringFormat(100) descriptor, including
            // tax_withheld, which is stored as text rather than as a number.
            this.club.DB.Param(dbCommand, "@year_start_month", new JalmeTro.Data.StringFormat(100), k1.year_start_month);
            this.club.DB.Param(dbCommand, "@year_start_day", new JalmeTro.Data.StringFormat(100), k1.year_start_day);
            this.club.DB.Param(dbCommand, "@year_end_month", new JalmeTro.Data.StringFormat(100), k1.year_end_month);
            this.club.DB.Param(dbCommand, "@year_end_day", new JalmeTro.Data.StringFormat(100), k1.year_end_day);
            this.club.DB.Param(dbCommand, "@year_end_year", new JalmeTro.Data.StringFormat(100), k1.year_end_year);
            this.club.DB.Param(dbCommand, "@club_ein", new JalmeTro.Data.StringFormat(100), k1.club_ein);
            this.club.DB.Param(dbCommand, "@club_name", new JalmeTro.Data.StringFormat(100), k1.club_name);
            this.club.DB.Param(dbCommand, "@ssn", new JalmeTro.Data.StringFormat(100), k1.ssn);
            this.club.DB.Param(dbCommand, "@first_name", new JalmeTro.Data.StringFormat(100), k1.first_name);
            this.club.DB.Param(dbCommand, "@last_name", new JalmeTro.Data.StringFormat(100), k1.last_name);
            this.club.DB.Param(dbCommand, "@state", new JalmeTro.Data.StringFormat(100), k1.state);
            this.club.DB.Param(dbCommand, "@tax_withheld", new JalmeTro.Data.StringFormat(100), k1.tax_withheld);
            // resident is bound without a format descriptor, like the flag and count parameters in
            // Insert65_IN.
            this.club.DB.Param(dbCommand, "@resident", k1.resident);
            // Each double is explicitly converted to Decimal before binding. That conversion
            // throws OverflowException for NaN, infinity or values outside the Decimal range, so
            // such an amount aborts the insert before ExecuteNonQuery runs.
            this.club.DB.Param(dbCommand, "@percentage", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.percentage);
            this.club.DB.Param(dbCommand, "@line5", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line5);
            this.club.DB.Param(dbCommand, "@line6", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line6);
            this.club.DB.Param(dbCommand, "@line8", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line8);
            this.club.DB.Param(dbCommand, "@line9a", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line9a);
            this.club.DB.Param(dbCommand, "@line11", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line11);
            this.club.DB.Param(dbCommand, "@line14", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line14);
            this.club.DB.Param(dbCommand, "@line15_2e", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line15_2e);
            this.club.DB.Param(dbCommand, "@line15a", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)k1.line15a);
            // The insert runs here; any database error propagates to the caller, and no row id is
            // read back, unlike Insert65_IN.
            dbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts one row and returns the identity value the database reports for it, or 0 if the
        /// identity query yields no row. Like InsertK1_IN, the column list, the values list and the
        /// Param calls must stay aligned name for name.
        /// </summary>
        private int Insert65_IN(ReportTaxPrinter2008.C65IN i1065)
        {
            int result = 0;
            IDbCommand dbCommand = this.club.DB.Cmd("insert into " + this.club.DB.Prefix + "ICA_TAX08_IN_1065 (       tin1_club  \t\t\t    ,       tin1_" +
                "club_name,       tin1_club_ein,       tin1_club_address,       tin1_club_business" +
                "_code,       tin1_club_city,       tin1_club_state,       tin1_club_zip,       tin1_c" +
                "lub_phone,       tin1_club_county,       tin1_club_founding_state,       tin1_club_" +
                "founding_year,       tin1_initial_return_year,       tin1_year_start_month,       tin" +
                "1_year_start_day,       tin1_year_end_month,       tin1_year_end_day,       tin1_year" +
                "_end_year,       tin1_c_llc,       tin1_c_amended,       tin1_c_final,       tin1_c_initi" +
                "al,       tin1_c_cash,       tin1_c_extension,       tin1_c_member_of_other,       tin1_n" +
                "um_partners,       tin1_num_nonres_partners,       tin1_line1,       tin1_line2e,       " +
                "tin1_line2g,       tin1_line3,       tin1_line4   )  values (      @club            " +
                "    ,       @club_name    ,       @club_ein    ,       @club_address\t    ,       @club" +
                "_business_code\t\t    ,       @club_city    ,       @club_state    ,       @club_zip    ," +
                "       @club_phone \t\t\t    ,       @club_county\t\t\t    ,       @club_founding_state\t    " +
                ",       @club_founding_year\t    ,       @initial_return_year\t    ,       @year_start_" +
                "month\t    ,       @year_start_day,       @year_end_month,       @year_end_day,       @y" +
                "ear_end_year    ,       @c_llc    ,       @c_amended\t    ,       @c_final\t\t\t    ,       @c" +
                "_initial,       @c_cash    ,       @c_extension    ,       @c_member_of_other,       @num" +
                "_partners,       @num_nonres_partners    ,       @line1    ,       @line2e,       @line" +
                "2g    ,       @line3    ,       @line4    )");
            // As in InsertK1_IN, the club id comes from this.club, not from the passed object.
            this.club.DB.Param(dbCommand, "@club", this.club.ID);
            this.club.DB.Param(dbCommand, "@club_name", new JalmeTro.Data.StringFormat(100), i1065.club_name);
            this.club.DB.Param(dbCommand, "@club_ein", new JalmeTro.Data.StringFormat(100), i1065.club_ein);
            this.club.DB.Param(dbCommand, "@club_address", new JalmeTro.Data.StringFormat(100), i1065.club_address);
            this.club.DB.Param(dbCommand, "@club_business_code", new JalmeTro.Data.StringFormat(100), i1065.club_business_code);
            this.club.DB.Param(dbCommand, "@club_city", new JalmeTro.Data.StringFormat(100), i1065.club_city);
            this.club.DB.Param(dbCommand, "@club_state", new JalmeTro.Data.StringFormat(100), i1065.club_state);
            this.club.DB.Param(dbCommand, "@club_zip", new JalmeTro.Data.StringFormat(100), i1065.club_zip);
            this.club.DB.Param(dbCommand, "@club_phone", new JalmeTro.Data.StringFormat(100), i1065.club_phone);
            this.club.DB.Param(dbCommand, "@club_county", new JalmeTro.Data.StringFormat(100), i1065.club_county);
            this.club.DB.Param(dbCommand, "@club_founding_state", new JalmeTro.Data.StringFormat(100), i1065.club_founding_state);
            this.club.DB.Param(dbCommand, "@club_founding_year", new JalmeTro.Data.StringFormat(100), i1065.club_founding_year);
            this.club.DB.Param(dbCommand, "@initial_return_year", new JalmeTro.Data.StringFormat(100), i1065.initial_return_year);
            this.club.DB.Param(dbCommand, "@year_start_month", new JalmeTro.Data.StringFormat(100), i1065.year_start_month);
            this.club.DB.Param(dbCommand, "@year_start_day", new JalmeTro.Data.StringFormat(100), i1065.year_start_day);
            this.club.DB.Param(dbCommand, "@year_end_month", new JalmeTro.Data.StringFormat(100), i1065.year_end_month);
            this.club.DB.Param(dbCommand, "@year_end_day", new JalmeTro.Data.StringFormat(100), i1065.year_end_day);
            this.club.DB.Param(dbCommand, "@year_end_year", new JalmeTro.Data.StringFormat(100), i1065.year_end_year);
            // The seven check flags and the two counts are bound by value with no format
            // descriptor; the five amounts below use the same Decimal conversion as InsertK1_IN,
            // with the same overflow rule.
            this.club.DB.Param(dbCommand, "@c_llc", i1065.c_llc);
            this.club.DB.Param(dbCommand, "@c_amended", i1065.c_amended);
            this.club.DB.Param(dbCommand, "@c_final", i1065.c_final);
            this.club.DB.Param(dbCommand, "@c_initial", i1065.c_initial);
            this.club.DB.Param(dbCommand, "@c_cash", i1065.c_cash);
            this.club.DB.Param(dbCommand, "@c_extension", i1065.c_extension);
            this.club.DB.Param(dbCommand, "@c_member_of_other", i1065.c_member_of_other);
            this.club.DB.Param(dbCommand, "@num_partners", i1065.num_partners);
            this.club.DB.Param(dbCommand, "@num_nonres_partners", i1065.num_nonres_partners);
            this.club.DB.Param(dbCommand, "@line1", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)i1065.line1);
            this.club.DB.Param(dbCommand, "@line2e", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)i1065.line2e);
            this.club.DB.Param(dbCommand, "@line2g", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)i1065.line2g);
            this.club.DB.Param(dbCommand, "@line3", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)i1065.line3);
            this.club.DB.Param(dbCommand, "@line4", new JalmeTro.Data.DecimalFormat(19, 6), (Decimal)i1065.line4);
            // The insert must run before the identity query, since @@IDENTITY reports the last
            // identity value generated on the connection.
            dbCommand.ExecuteNonQuery();
            // The id is read with a second command right after the insert, so this relies on both
            // commands sharing one connection and on nothing else inserting a row with an identity
            // in between, such as a trigger.
            using (IDataReader dataReader = this.club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (dataReader.Read())
                    result = int.Parse(dataReader[0].ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns the Member objects that have a K1 row for this club, in the order the reader
        /// returns the rows. A K1 row whose member id matches no loaded member is skipped, and two
        /// K1 rows for one member add that member twice.
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_IN()
        {
            IDbCommand dbCommand = this.club.DB.Cmd("select tin2_member   from " + this.club.DB.Prefix + "ICA_TAX08_IN_K1   where tin2_club =      @club");
            this.club.DB.Param(dbCommand, "@club", this.club.ID);
            // All members are loaded before the reader opens, so the lookups below run in memory
            // rather than as one query per row.
            System.Collections.ArrayList allMembers = this.club.loadAllMembers();
            System.Collections.ArrayList membersWithK1s = new System.Collections.ArrayList();
            using (IDataReader dataReader = dbCommand.ExecuteReader())
            {
                while (dataReader.Read())
                {
                    // The member column must come back as an int; any other type or NULL makes the
                    // unboxing cast throw.
                    int memberId = (int)dataReader["tin2_member"];
                    // A linear scan per K1 row, so the cost grows with K1 rows times members. The
                    // break stops at the first member with that id.
                    foreach (Member member in allMembers)
                    {
                        if (member.ID == memberId)
                        {
                            membersWithK1s.Add(member);
                            break;
                        }
                    }
                }
            }
            return membersWithK1s;
        }

        /// <summary>
        /// Holds one K1 form's field values and orders instances by a name parsed from f1_7: last
        /// name first, then first name. Sorting an ArrayList of these puts K1s into name order.
        /// </summary>
        public class C1065K1 : IComparable
        {
            /// <summary>
            /// c1_1 and c1_4 start checked, the other flags start false, and every text field
            /// starts empty, so f1_7 is never null unless a caller assigns null.
            /// </summary>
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
            /// memId has no initializer and is 0 until set.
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

            /// <summary>
            /// Any argument that is not a C1065K1, null included, compares as equal (0). Otherwise
            /// last names decide; only when they are equal do first names decide.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (!(obj is ReportTaxPrinter2008.C1065K1))
                    return 0;
                ReportTaxPrinter2008.C1065K1 c1065K1 = obj as ReportTaxPrinter2008.C1065K1;
                // The equality test is ordinal, but CompareTo on strings uses a culture-sensitive
                // comparison, so two last names that differ only in ways the culture treats as
                // equal can return 0 here before the first names are compared.
                if (c1065K1._last_name != this._last_name)
                    return this._last_name.CompareTo(c1065K1._last_name);
                return this._first_name.CompareTo(c1065K1._first_name);
            }

            /// <summary>
            /// Splits f1_7 on single spaces and returns the second piece. "Ann Lee" gives "Lee",
            /// and "Ann Marie Lee" gives "Marie", since later pieces are ignored. A one-word or
            /// empty f1_7 gives "", so all such entries sort together ahead of named ones. A
            /// leading space, as in " Ann Lee", makes the first piece empty and returns "Ann".
            /// </summary>
            private string _last_name
            {
                get
                {
                    string[] strArray = this.f1_7.Split(' ');
                    if (strArray.Length <= 1)
                        return "";
                    return strArray[1];
                }
            }

            /// <summary>
            /// Uses the same split as _last_name but returns the first piece. A single word returns
            /// "" rather than the word, so "Cher" has both an empty first name and an empty last
            /// name.
            /// </summary>
            private string _first_name
            {
                get
                {
                    string[] strArray = this.f1_7.Split(' ');
                    if (strArray.Length <= 1)
                        return "";
                    return strArray[0];
                }
            }
        }

        /// <summary>
        /// Holds the field values for one form. The constructor sets every text field to a non-null
        /// value and builds the supplement objects, so printing code can read any of them without
        /// null checks.
        /// </summary>
        public class C1065
        {
            public string f1_1;
            public string f1_2;
            public string f1_3;
            public string f1_4;
            public string f1_5;
            public bool generated;
            public string f1_7;
            public bool c1_1;
            public bool c1_3;
            public bool c1_7;
            public string f1_58;
            public bool c1_4;
            public string f1_9;
            public string f1_10;
            public string f1_15;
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
            public string f2_201;
            public string f2_202;
            public string f2_101;
            public string f2_102;
            public string f2_103;
            public string f2_104;
            public string f2_18;
            public string f2_19;
            public string f2_20;
            public string f2_21;
            public string f2_22;
            public bool c3_1;
            public string f3_201;
            public string f3_202;
            public string f3_75;
            public string f3_11;
            public string f3_12;
            public string f3_13;
            public string f3_14;
            public string f3_17;
            public string f3_18;
            public string f3_19;
            public string f3_20;
            public string f3_21;
            public string f3_22;
            public string f3_29;
            public string f3_30;
            public string f3_33;
            public string f3_34;
            public string f3_55;
            public string f3_56;
            public string f3_57;
            public string f3_58;
            public string f3_103;
            public string f3_104;
            public string f3_85;
            public string f3_86;
            public string f3_91;
            public string f3_92;
            public string f3_95;
            public string f3_96;
            public string f3_97;
            public string f3_98;
            public string f3_99;
            public string f3_100;
            public string f3_101;
            public string f3_102;
            public string f3_105;
            public string f3_106;
            public string f3_107;
            public string f4_201;
            public string f4_202;
            public string f4_1;
            public string f4_2;
            public bool c1_2;
            public ReportTaxPrinter2008.C1065aux1 i4f;
            public ReportTaxPrinter2008.C1065aux1 i10;
            public ReportTaxPrinter2008.C1065aux1 i22;
            public ReportTaxPrinter2008.C1065aux2 i23;
            public string f4_4;
            public string f4_10;

            public C1065()
            {
                // The first three text fields start with fixed values and are the only fields
                // prefilled with text; every other text field starts empty.
                this.f1_1 = "Finance";
                this.f1_2 = "Investment Club";
                this.f1_3 = "525990";
                this.f1_4 = "";
                this.f1_5 = "";
                this.f1_7 = "";
                this.f1_58 = "";
                this.f1_9 = "";
                this.f1_10 = "";
                this.f1_15 = "";
                this.f2_201 = "";
                this.f2_202 = "";
                this.f2_101 = "";
                this.f2_102 = "";
                this.f2_103 = "";
                this.f2_104 = "";
                this.f2_18 = "";
                this.f2_19 = "";
                this.f2_20 = "";
                this.f2_21 = "";
                this.f2_22 = "";
                this.f3_201 = "";
                this.f3_202 = "";
                this.f3_75 = "";
                this.f3_11 = "";
                this.f3_12 = "";
                this.f3_13 = "";
                this.f3_14 = "";
                this.f3_17 = "";
                this.f3_18 = "";
                this.f3_19 = "";
                this.f3_20 = "";
                this.f3_21 = "";
                this.f3_22 = "";
                this.f3_29 = "";
                this.f3_30 = "";
                this.f3_33 = "";
                this.f3_34 = "";
                this.f3_55 = "";
                this.f3_56 = "";
                this.f3_57 = "";
                this.f3_58 = "";
                this.f3_103 = "";
                this.f3_104 = "";
                this.f3_85 = "";
                this.f3_86 = "";
                this.f3_91 = "";
                this.f3_92 = "";
                this.f3_95 = "";
                this.f3_96 = "";
                this.f3_97 = "";
                this.f3_98 = "";
                this.f3_99 = "";
                this.f3_100 = "";
                this.f3_101 = "";
                this.f3_102 = "";
                this.f3_105 = "";
                this.f3_106 = "";
                this.f3_107 = "";
                this.f4_201 = "";
                this.f4_202 = "";
                this.f4_1 = "";
                this.f4_2 = "";
                // c1_2 starts checked; the other flags stay false.
                this.c1_2 = true;
                // Each supplement gets three title lines and a line label, and passes "" as its
                // last argument, which replaces C1065aux1's default "Source".
                this.i4f = new ReportTaxPrinter2008.C1065aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2008", "Line 11", "");
                this.i10 = new ReportTaxPrinter2008.C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2008", "Line 13d", "");
                this.i22 = new ReportTaxPrinter2008.C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2008", "Line 19a", "");
                this.i23 = new ReportTaxPrinter2008.C1065aux2();
                this.f4_4 = "";
                this.f4_10 = "";
            }
        }

        /// <summary>
        /// Collects two separate record lists, filled through the add and get helpers, plus header
        /// text fields that start empty. The lists are created in the constructor and are never
        /// null afterwards.
        /// </summary>
        public class CSchedD
        {
            public string amended = "";
            public string club_name = "";
            public string club_name_ein = "";
            public string tin0 = "";
            public string tin1 = "";
            public string stcg_all = "";
            public string stcg_all_pm5 = "";
            public string gain_dis = "";
            public string gain_dis_pm5 = "";
            public string ltcg_all = "";
            public string ltcg_all_pm5 = "";
            public string gains_all = "";
            public bool generated;
            public ArrayList stcgRecords;
            public ArrayList ltcgRecords;

            public CSchedD()
            {
                this.stcgRecords = new ArrayList();
                this.ltcgRecords = new ArrayList();
            }

            /// <summary>
            /// Appends to the end; the overload with an index inserts instead and shifts later
            /// records.
            /// </summary>
            public void addStcgRecord(ReportTaxPrinter2008.CSchedDrecord record)
            {
                this.stcgRecords.Add(record);
            }

            /// <summary>
            /// The index must be between 0 and the current count, inclusive; anything else makes
            /// ArrayList.Insert throw ArgumentOutOfRangeException.
            /// </summary>
            public void addStcgRecord(ReportTaxPrinter2008.CSchedDrecord record, int index)
            {
                this.stcgRecords.Insert(index, record);
            }

            /// <summary>
            /// The six strings map in order to the record's a through f fields.
            /// </summary>
            public void addStcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond)
            {
                this.stcgRecords.Add(new ReportTaxPrinter2008.CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            public void addStcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond, int index)
            {
                this.stcgRecords.Insert(index, new ReportTaxPrinter2008.CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            /// <summary>
            /// The index must be between 0 and Count minus 1, or the ArrayList indexer throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public ReportTaxPrinter2008.CSchedDrecord getStcgRecord(int i)
            {
                return (ReportTaxPrinter2008.CSchedDrecord)this.stcgRecords[i];
            }

            /// <summary>
            /// Same behavior as the stcg helpers above, but on the ltcg list, which is kept fully
            /// separate.
            /// </summary>
            public void addLtcgRecord(ReportTaxPrinter2008.CSchedDrecord record)
            {
                this.ltcgRecords.Add(record);
            }

            public void addLtcgRecord(ReportTaxPrinter2008.CSchedDrecord record, int index)
            {
                this.ltcgRecords.Insert(index, record);
            }

            public void addLtcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond)
            {
                this.ltcgRecords.Add(new ReportTaxPrinter2008.CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            public void addLtcgRecord(string date_purch, string date_sold, string desc, string co_sales, string com, string cond, int index)
            {
                this.ltcgRecords.Insert(index, new ReportTaxPrinter2008.CSchedDrecord(date_purch, date_sold, desc, co_sales, com, cond));
            }

            public ReportTaxPrinter2008.CSchedDrecord getLtcgRecord(int i)
            {
                return (ReportTaxPrinter2008.CSchedDrecord)this.ltcgRecords[i];
            }
        }

        /// <summary>
        /// One row of six text cells. The parameterless constructor leaves all six empty; the other
        /// stores its arguments as given, so a null argument stays null.
        /// </summary>
        public class CSchedDrecord
        {
            public string a = "";
            public string b = "";
            public string c = "";
            public string d = "";
            public string e = "";
            public string f = "";

            public CSchedDrecord()
            {
            }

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
        /// A supplement page: three title lines, a line label, the blinker text and a list of
        /// three-cell records. The parameterless constructor keeps empty titles and the "Source"
        /// blinker; the five-argument one replaces all of them.
        /// </summary>
        public class C1065aux1
        {
            public string clubName = "";
            public string title1 = "";
            public string title2 = "";
            public string title3 = "";
            public string line1065 = "";
            public string blinker = "Source";
            public bool generated;
            public ArrayList records;

            public C1065aux1()
            {
                this.records = new ArrayList();
            }

            public C1065aux1(string title1, string title2, string title3, string line1065, string blinker)
            {
                this.title1 = title1;
                this.title2 = title2;
                this.title3 = title3;
                this.line1065 = line1065;
                this.blinker = blinker;
                // Both constructors create the list, so addRecord and getRecord never see a null
                // list.
                this.records = new ArrayList();
            }

            public void addRecord(ReportTaxPrinter2008.C1065aux1record record)
            {
                this.records.Add(record);
            }

            public void addRecord(string a, string b, string c)
            {
                this.records.Add(new ReportTaxPrinter2008.C1065aux1record(a, b, c));
            }

            /// <summary>
            /// Valid indexes run from 0 to records.Count minus 1; others make the indexer throw.
            /// </summary>
            public ReportTaxPrinter2008.C1065aux1record getRecord(int i)
            {
                return (ReportTaxPrinter2008.C1065aux1record)this.records[i];
            }
        }

        /// <summary>
        /// A three-cell row; a null constructor argument is stored as null.
        /// </summary>
        public class C1065aux1record
        {
            public string a = "";
            public string b = "";
            public string c = "";

            public C1065aux1record()
            {
            }

            public C1065aux1record(string a, string b, string c)
            {
                this.a = a;
                this.b = b;
                this.c = c;
            }
        }

        public class C1065aux2
        {
            public string clubName = "";
            public string line1065 = "Line 19b";
            public bool generated;
            public ArrayList records;

            public C1065aux2()
            {
                this.records = new ArrayList();
            }

            public void addRecord(ReportTaxPrinter2008.C1065aux2record record)
            {
                this.records.Add(record);
            }

            /// <summary>
            /// The six strings map in order to the record's a through f fields.
            /// </summary>
            public void addRecord(string a, string b, string c, string d, string e, string f)
            {
                this.records.Add(new ReportTaxPrinter2008.C1065aux2record(a, b, c, d, e, f));
            }

            public ReportTaxPrinter2008.C1065aux2record getRecord(int i)
            {
                return (ReportTaxPrinter2008.C1065aux2record)this.records[i];
            }
        }

        /// <summary>
        /// A six-cell row; a null constructor argument is stored as null.
        /// </summary>
        public class C1065aux2record
        {
            public string a = "";
            public string b = "";
            public string c = "";
            public string d = "";
            public string e = "";
            public string f = "";

            public C1065aux2record()
            {
            }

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

        public class CWithdrawal
        {
            public int Transaction;
            /// <summary>
            /// The initializer runs at construction, so Date holds the local time at which the
            /// object was created until a caller sets it.
            /// </summary>
            public DateTime Date = DateTime.Now;

            public CWithdrawal()
            {
            }
        }

        /// <summary>
        /// Pairs a member id and an integer type with an amount; the constructor stores all three
        /// as given.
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
        /// Holds one member's name, address and SSN along with withdrawal and unit figures. All
        /// numeric fields start at 0 and Withdrawn starts false unless the Member constructor sets
        /// it.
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
            public string FirstName;
            public string LastName;
            public string Street1;
            public string Street2;
            public string State;
            public string City;
            public string Zip;
            public string Country;
            public string SSN;

            /// <summary>
            /// Every text field is first blanked, then the names are set, so the address fields and
            /// SSN are empty but a null name argument stays null.
            /// </summary>
            public DistMember(string FirstName, string LastName)
            {
                this.FirstName = "";
                this.LastName = "";
                this.Street1 = "";
                this.Street2 = "";
                this.State = "";
                this.City = "";
                this.Zip = "";
                this.Country = "";
                this.SSN = "";
                this.FirstName = FirstName;
                this.LastName = LastName;
            }

            /// <summary>
            /// Copies the name, address and SSN from the member after the same blanking, so any
            /// null member property is stored as null.
            /// </summary>
            public DistMember(Member member)
            {
                this.FirstName = "";
                this.LastName = "";
                this.Street1 = "";
                this.Street2 = "";
                this.State = "";
                this.City = "";
                this.Zip = "";
                this.Country = "";
                this.SSN = "";
                this.FirstName = member.FirstName;
                this.LastName = member.LastName;
                this.Zip = member.Zip;
                this.Street1 = member.Street1;
                this.Street2 = member.Street2;
                this.City = member.City;
                this.State = member.State;
                this.Country = member.Country;
                this.SSN = member.SSN;
                // Withdrawn is true only when Balance equals 0.0 exactly; a leftover such as
                // 0.0000001 counts as not withdrawn.
                this.Withdrawn = member.Balance == 0.0;
            }
        }

        public partial class C565
        {
            /// <summary>
            /// Every flag is a plain bool with no initializer, so all start false.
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
