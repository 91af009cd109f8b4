/*
 * Saves, reloads and builds a club's Massachusetts and Colorado partnership tax returns, using the
 * club's database connection and table prefix for every query. The Massachusetts side only reads
 * and writes rows: one return row per club plus one schedule row per member, each written with one
 * parameterised insert. The Colorado side first computes the return in memory from distribution
 * totals and member unit holdings. A second overload then replaces the club's saved return and
 * partner schedules inside one transaction. Every loader returns an empty object rather than null
 * when no row matches, so callers check AlreadyGenerated_MA or AlreadyGenerated_CO to tell a saved
 * return from a blank one.
 */
using System;
using System.Data;
using System.Collections;

using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
   public partial class ReportTaxPrinter2010 : Report {

      #region MA Report
      /// <summary>
      /// Reads the saved Massachusetts return for this club. If no row exists, it returns a blank
      /// CF3MA, not null.
      /// </summary>
      public CF3MA getF3_MA() {
         // The table name is built from club.DB.Prefix so each install can use its own prefix.
         // Only the club ID is passed as a parameter, and the filter matches the return row or
         // rows for this club.
         IDbCommand Command = club.DB.Cmd(
            "select * " +
            "  from " + club.DB.Prefix + "ICA_TAX10_MA_F3 " +
            "  where tma1_club =      @club" +
            "");
         // The @club placeholder in the SQL and this parameter name must stay identical, or the
         // query has no value for the club filter.
         club.DB.Param(Command, "@club", club.ID);

         // Created before the read so the method can return it untouched when no row matches. Its
         // field values in that case are whatever the CF3MA constructor sets.
         CF3MA iF3 = new CF3MA();

         using (IDataReader rdr = Command.ExecuteReader()) {
            // Only the first matching row is read, so if a club somehow had two return rows, any
            // later ones would be ignored.
            if (rdr.Read()) {
               // Direct casts throw on a DBNull column, so every column read here must be non-null
               // in the saved row.
               iF3.club_name = (string)rdr["tma1_club_name"];
               iF3.club_ein = (string)rdr["tma1_club_ein"];
               iF3.club_address = (string)rdr["tma1_club_address"];
               iF3.club_city = (string)rdr["tma1_club_city"];
               iF3.club_state = (string)rdr["tma1_club_state"];
               iF3.club_zip = (string)rdr["tma1_club_zip"];
               iF3.gross_income = (string)rdr["tma1_gross_income"];
               // Start and end dates are stored as real date columns and unboxed straight to
               // DateTime, unlike the form amounts, which are text.
               iF3.StartDate = (DateTime)rdr["tma1_start_date"];
               iF3.EndDate = (DateTime)rdr["tma1_end_date"];

               iF3.f15 = (string)rdr["tma1_f15"];
               iF3.f16 = (string)rdr["tma1_f16"];
               iF3.f17 = (string)rdr["tma1_f17"];
               iF3.f18 = (string)rdr["tma1_f18"];
               iF3.f19 = (string)rdr["tma1_f19"];
               iF3.f21 = (string)rdr["tma1_f21"];
               iF3.f22 = (string)rdr["tma1_f22"];
               iF3.f23 = (string)rdr["tma1_f23"];
               iF3.f26 = (string)rdr["tma1_f26"];

               iF3.fed_42 = (string)rdr["tma1_f42"];
               iF3.fed_43a = (string)rdr["tma1_f43a"];
               iF3.fed_43b = (string)rdr["tma1_f43b"];
               iF3.fed_45 = (string)rdr["tma1_f45"];
               iF3.fed_46a = (string)rdr["tma1_f46a"];
               iF3.fed_48 = (string)rdr["tma1_f48"];
               iF3.fed_50d = (string)rdr["tma1_f50d"];
               iF3.fed_51c = (string)rdr["tma1_f51c"];
               iF3.fed_52a = (string)rdr["tma1_f52a"];
               iF3.fed_52b = (string)rdr["tma1_f52b"];
               iF3.fed_53a = (string)rdr["tma1_f53a"];
               iF3.fed_53b = (string)rdr["tma1_f53b"];
               iF3.fed_54 = (string)rdr["tma1_f54"];

               // Flags and counts are stored as native bit and int columns. Reading an int column
               // into a bool, or the reverse, would throw an InvalidCastException.
               iF3.audit = (bool)rdr["tma1_audit"];
               iF3.type = (int)rdr["tma1_type"];
               iF3.num_of_partners = (int)rdr["tma1_num_of_partners"];

               iF3.c1_1 = (bool)rdr["tma1_c1_1"];
               iF3.c1_2 = (bool)rdr["tma1_c1_2"];
               iF3.c1_3 = (bool)rdr["tma1_c1_3"];
               iF3.c1_4 = (bool)rdr["tma1_c1_4"];
               iF3.c1_5 = (bool)rdr["tma1_c1_5"];
               iF3.c1_6 = (bool)rdr["tma1_c1_6"];
               iF3.c1_7 = (bool)rdr["tma1_c1_7"];
               iF3.c1_8 = (bool)rdr["tma1_c1_8"];
               iF3.c1_9 = (bool)rdr["tma1_c1_9"];
               iF3.c1_10 = (bool)rdr["tma1_c1_10"];
               iF3.c1_11 = (bool)rdr["tma1_c1_11"];
               iF3.c1_12 = (bool)rdr["tma1_c1_12"];

               iF3.c23_neg = (bool)rdr["tma1_c23_neg"];
               iF3.c26_neg = (bool)rdr["tma1_c26_neg"];

               // Money columns come back as decimal and must be unboxed to decimal before being
               // converted to double.
               iF3.stcg = (double)(decimal)rdr["tma1_stcg"];
               iF3.stcl = (double)(decimal)rdr["tma1_stcl"];
            }
         }

         // Returns the filled object when a row was read, or the fresh blank one otherwise; never
         // null.
         return iF3;
      }

      /// <summary>
      /// True once any Massachusetts return row exists for this club.
      /// </summary>
      public bool AlreadyGenerated_MA() {
         // Runs the same club filter as getF3_MA, so this returns true exactly when getF3_MA would
         // find a row to load.
         IDbCommand Command = club.DB.Cmd(
            "select * " +
            "  from " + club.DB.Prefix + "ICA_TAX10_MA_F3 " +
            "  where tma1_club =      @club" +
            "");
         club.DB.Param(Command, "@club", club.ID);

         // The reader is disposed by the using block even on the early return, so the connection
         // is not left with an open reader.
         using (IDataReader rdr = Command.ExecuteReader()) {
            if (rdr.Read()) {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Writes one Massachusetts schedule row for a member. Text values are sized 100, and form
      /// amounts are stored as strings sized 15.
      /// </summary>
      private void InsertK1_MA(CK1_MA k1) {
         // The member ID comes from the schedule object itself, so the caller must set memId
         // before calling; nothing here checks that the member exists.
         int member = k1.memId;

         // Columns and values are matched by position, not by name. Any column added or removed
         // here must be added or removed at the same place in the values list and given a matching
         // Param call below.
         IDbCommand Command = club.DB.Cmd(
            "insert into " + club.DB.Prefix + "ICA_TAX10_MA_K1 (" +
            "    tma2_club   , \n" +
            "\ttma2_member , \n" +
            "   tma2_name         , \n" +
            "\ttma2_ssn          , \n" +
            "   tma2_address      , \n" +
            "   tma2_city         , \n" +
            "   tma2_state        , \n" +
            "   tma2_zip          , \n" +
            "   tma2_club_name    , \n" +
            "   tma2_club_ein     , \n" +
            "   tma2_club_address , \n" +
            "   tma2_club_city    , \n" +
            "   tma2_club_state   , \n" +
            "   tma2_club_zip     , \n" +
            "   tma2_start_date     , \n" +
            "   tma2_end_date     , \n" +
            "   tma2_f8           , \n" +
            "   tma2_f9           , \n" +
            "   tma2_f10          , \n" +
            "   tma2_f11          , \n" +
            "   tma2_f13          , \n" +
            "   tma2_f14          , \n" +
            "   tma2_f15          , \n" +
            "   tma2_f18          , \n" +
            "   tma2_f25          , \n" +
            "   tma2_f26          , \n" +
            "   tma2_f27          , \n" +
            "   tma2_f28          , \n" +
            "   tma2_f29          , \n" +
            "   tma2_f30          , \n" +
            "   tma2_c1_1         , \n" +
            "   tma2_c1_2         , \n" +
            "   tma2_c1_3         , \n" +
            "   tma2_c1_4         , \n" +
            "   tma2_c15          , \n" +
            "   tma2_c18          , \n" +
            "   tma2_c25          , \n" +
            "   tma2_c26          , \n" +
            "   tma2_c27          , \n" +
            "   tma2_c30          , \n" +
            "   tma2_f31_1        , \n" +
            "   tma2_f31_2        , \n" +
            "   tma2_f31_3        , \n" +
            "   tma2_f31_4        , \n" +
            "   tma2_f32_1        , \n" +
            "   tma2_f32_2        , \n" +
            "   tma2_f32_3        , \n" +
            "   tma2_f32_4        , \n" +
            "   tma2_f33_1        , \n" +
            "   tma2_f33_2        , \n" +
            "   tma2_f33_3        , \n" +
            "   tma2_f33_4        " +

            ") " +
            "values (" +
            "   @club         , \n" +
            "\t@member  , \n" +
            "   @name         , \n" +
            "\t@ssn          , \n" +
            "   @address      , \n" +
            "   @city         , \n" +
            "   @state        , \n" +
            "   @zip          , \n" +
            "   @club_name    , \n" +
            "   @club_ein     , \n" +
            "   @club_address , \n" +
            "   @club_city    , \n" +
            "   @club_state   , \n" +
            "   @club_zip     , \n" +
            "   @start_date   , \n" +
            "   @end_date     , \n" +
            "   @f8           , \n" +
            "   @f9           , \n" +
            "   @f10          , \n" +
            "   @f11          , \n" +
            "   @f13          , \n" +
            "   @f14          , \n" +
            "   @f15          , \n" +
            "   @f18          , \n" +
            "   @f25          , \n" +
            "   @f26          , \n" +
            "   @f27          , \n" +
            "   @f28          , \n" +
            "   @f29          , \n" +
            "   @f30          , \n" +
            "   @c1_1         , \n" +
            "   @c1_2         , \n" +
            "   @c1_3         , \n" +
            "   @c1_4         , \n" +
            "   @c15          , \n" +
            "   @c18          , \n" +
            "   @c25          , \n" +
            "   @c26          , \n" +
            "   @c27          , \n" +
            "   @c30          , \n" +
            "   @f31_1        , \n" +
            "   @f31_2        , \n" +
            "   @f31_3        , \n" +
            "   @f31_4        , \n" +
            "   @f32_1        , \n" +
            "   @f32_2        , \n" +
            "   @f32_3        , \n" +
            "   @f32_4        , \n" +
            "   @f33_1        , \n" +
            "   @f33_2        , \n" +
            "   @f33_3        , \n" +
            "   @f33_4        " +

            ") ");

         // Club and member IDs are bound without a format, so they go in as plain integers. Only
         // the strings get an explicit StringFormat size.
         club.DB.Param(Command, "@club", club.ID);
         club.DB.Param(Command, "@member", member);
         // Parameter names are padded with spaces to line up with the column list; the padding
         // must match what club.DB.Param expects.
         club.DB.Param(Command, "@name        ", new StringFormat(100), k1.name);
         club.DB.Param(Command, "@ssn         ", new StringFormat(100), k1.ssn);
         club.DB.Param(Command, "@address     ", new StringFormat(100), k1.address);
         club.DB.Param(Command, "@city        ", new StringFormat(100), k1.city);
         club.DB.Param(Command, "@state       ", new StringFormat(100), k1.state);
         club.DB.Param(Command, "@zip         ", new StringFormat(100), k1.zip);
         club.DB.Param(Command, "@club_name   ", new StringFormat(100), k1.club_name);
         club.DB.Param(Command, "@club_ein    ", new StringFormat(100), k1.club_ein);
         club.DB.Param(Command, "@club_address", new StringFormat(100), k1.club_address);
         club.DB.Param(Command, "@club_city   ", new StringFormat(100), k1.club_city);
         club.DB.Param(Command, "@club_state  ", new StringFormat(100), k1.club_state);
         club.DB.Param(Command, "@club_zip    ", new StringFormat(100), k1.club_zip);
         // Dates are passed without a format argument, so they keep their DateTime type rather
         // than being sized as text.
         club.DB.Param(Command, "@start_date  ", k1.StartDate);
         club.DB.Param(Command, "@end_date  ", k1.EndDate);
         club.DB.Param(Command, "@f8          ", new StringFormat(15), k1.f8);
         club.DB.Param(Command, "@f9          ", new StringFormat(15), k1.f9);
         club.DB.Param(Command, "@f10         ", new StringFormat(15), k1.f10);
         club.DB.Param(Command, "@f11         ", new StringFormat(15), k1.f11);
         club.DB.Param(Command, "@f13         ", new StringFormat(15), k1.f13);
         club.DB.Param(Command, "@f14         ", new StringFormat(15), k1.f14);
         club.DB.Param(Command, "@f15         ", new StringFormat(15), k1.f15);
         club.DB.Param(Command, "@f18         ", new StringFormat(15), k1.f18);
         club.DB.Param(Command, "@f25         ", new StringFormat(15), k1.f25);
         club.DB.Param(Command, "@f26         ", new StringFormat(15), k1.f26);
         club.DB.Param(Command, "@f27         ", new StringFormat(15), k1.f27);
         club.DB.Param(Command, "@f28         ", new StringFormat(15), k1.f28);
         club.DB.Param(Command, "@f29         ", new StringFormat(15), k1.f29);
         club.DB.Param(Command, "@f30         ", new StringFormat(15), k1.f30);
         club.DB.Param(Command, "@c1_1        ", k1.c1_1);
         club.DB.Param(Command, "@c1_2        ", k1.c1_2);
         club.DB.Param(Command, "@c1_3        ", k1.c1_3);
         club.DB.Param(Command, "@c1_4        ", k1.c1_4);
         club.DB.Param(Command, "@c15         ", k1.c15);
         club.DB.Param(Command, "@c18         ", k1.c18);
         club.DB.Param(Command, "@c25         ", k1.c25);
         club.DB.Param(Command, "@c26         ", k1.c26);
         club.DB.Param(Command, "@c27         ", k1.c27);
         club.DB.Param(Command, "@c30         ", k1.c30);
         club.DB.Param(Command, "@f31_1       ", new StringFormat(15), k1.f31_1);
         club.DB.Param(Command, "@f31_2       ", new StringFormat(15), k1.f31_2);
         club.DB.Param(Command, "@f31_3       ", new StringFormat(15), k1.f31_3);
         club.DB.Param(Command, "@f31_4       ", new StringFormat(15), k1.f31_4);
         club.DB.Param(Command, "@f32_1       ", new StringFormat(15), k1.f32_1);
         club.DB.Param(Command, "@f32_2       ", new StringFormat(15), k1.f32_2);
         club.DB.Param(Command, "@f32_3       ", new StringFormat(15), k1.f32_3);
         club.DB.Param(Command, "@f32_4       ", new StringFormat(15), k1.f32_4);
         club.DB.Param(Command, "@f33_1       ", new StringFormat(15), k1.f33_1);
         club.DB.Param(Command, "@f33_2       ", new StringFormat(15), k1.f33_2);
         club.DB.Param(Command, "@f33_3       ", new StringFormat(15), k1.f33_3);
         club.DB.Param(Command, "@f33_4       ", new StringFormat(15), k1.f33_4);

         // No row count is checked, so a failed insert is reported only through whatever exception
         // the provider raises.
         Command.ExecuteNonQuery();
      }

      /// <summary>
      /// Inserts the club's Massachusetts return row and returns the identity value the database
      /// assigned to it, or 0 if that value cannot be read back.
      /// </summary>
      private int InsertF3_MA(CF3MA iF3) {
         // Stays 0 unless the identity query below returns a row.
         int index = 0;

         // As with the schedule insert, this list pairs with the values list by position.
         // num_of_partners and c1_1 share one text line here and in the values list, so edits
         // there need extra care to keep both lists in step.
         IDbCommand Command = club.DB.Cmd(
            "insert into " + club.DB.Prefix + "ICA_TAX10_MA_F3 (" +
            "       tma1_club           , \n" +
            "       tma1_club_name      , \n" +
            "       tma1_club_ein       , \n" +
            "       tma1_club_address   , \n" +
            "       tma1_club_city      , \n" +
            "       tma1_club_state     , \n" +
            "       tma1_club_zip       , \n" +
            "       tma1_gross_income   , \n" +
            "       tma1_start_date   , \n" +
            "       tma1_end_date   , \n" +
            "       tma1_f15            , \n" +
            "       tma1_f16            , \n" +
            "       tma1_f17            , \n" +
            "       tma1_f18            , \n" +
            "       tma1_f19            , \n" +
            "       tma1_f21            , \n" +
            "       tma1_f22            , \n" +
            "       tma1_f23            , \n" +
            "       tma1_f26            , \n" +
            "       tma1_audit             , \n" +
            "       tma1_type             , \n" +
            "       tma1_f42             , \n" +
            "       tma1_f43a            , \n" +
            "       tma1_f43b            , \n" +
            "       tma1_f45             , \n" +
            "       tma1_f46a            , \n" +
            "       tma1_f48             , \n" +
            "       tma1_f50d            , \n" +
            "       tma1_f51c            , \n" +
            "       tma1_f52a            , \n" +
            "       tma1_f52b            , \n" +
            "       tma1_f53a            , \n" +
            "       tma1_f53b            , \n" +
            "       tma1_f54             , \n" +
            "       tma1_num_of_partners,       tma1_c1_1           , \n" +
            "       tma1_c1_2           , \n" +
            "       tma1_c1_3           , \n" +
            "       tma1_c1_4           , \n" +
            "       tma1_c1_5           , \n" +
            "       tma1_c1_6           , \n" +
            "       tma1_c1_7           , \n" +
            "       tma1_c1_8           , \n" +
            "\t   tma1_c1_9           , \n" +
            "\t   tma1_c1_10          , \n" +
            "\t   tma1_c1_11          , \n" +
            "\t   tma1_c1_12          , \n" +
            "       tma1_c23_neg        , \n" +
            "       tma1_c26_neg        , \n" +
            "       tma1_stcg           , \n" +
            "       tma1_stcl           " +

            ") " +
            "values (" +
            "      @club           , \n" +
            "      @club_name      , \n" +
            "      @club_ein       , \n" +
            "      @club_address   , \n" +
            "      @club_city      , \n" +
            "      @club_state     , \n" +
            "      @club_zip       , \n" +
            "      @gross_income   , \n" +
            "       @start_date   , \n" +
            "       @end_date   , \n" +
            "      @f15            , \n" +
            "      @f16            , \n" +
            " \t   @f17            , \n" +
            "\t   @f18            , \n" +
            "\t   @f19            , \n" +
            "\t   @f21            , \n" +
            "      @f22            , \n" +
            "      @f23            , \n" +
            "      @f26            , \n" +
            "      @audit             , \n" +
            "      @type             , \n" +
            "      @f42             , \n" +
            "      @f43a            , \n" +
            "      @f43b            , \n" +
            "      @f45             , \n" +
            "      @f46a            , \n" +
            "      @f48             , \n" +
            "      @f50d            , \n" +
            "      @f51c            , \n" +
            "      @f52a            , \n" +
            "      @f52b            , \n" +
            "      @f53a            , \n" +
            "      @f53b            , \n" +
            "      @f54             , \n" +
            "      @num_of_partners,      @c1_1           , \n" +
            "      @c1_2           , \n" +
            "      @c1_3           , \n" +
            "      @c1_4           , \n" +
            "      @c1_5           , \n" +
            "      @c1_6           , \n" +
            "      @c1_7           , \n" +
            "      @c1_8           , \n" +
            "      @c1_9           , \n" +
            "      @c1_10          , \n" +
            "      @c1_11          , \n" +
            "      @c1_12          , \n" +
            "      @c23_neg        , \n" +
            "      @c26_neg        , \n" +
            "      @stcg           , \n" +
            "        @stcl           " +

            ") ");

         // Each string bound here is sized with StringFormat, 100 for the club's name, address and
         // gross income and 15 for the form lines, matching the sizes used for the Massachusetts
         // schedule rows.
         club.DB.Param(Command, "@club", club.ID);
         club.DB.Param(Command, "@club_name      ", new StringFormat(100), iF3.club_name);
         club.DB.Param(Command, "@club_ein       ", new StringFormat(100), iF3.club_ein);
         club.DB.Param(Command, "@club_address   ", new StringFormat(100), iF3.club_address);
         club.DB.Param(Command, "@club_city      ", new StringFormat(100), iF3.club_city);
         club.DB.Param(Command, "@club_state     ", new StringFormat(100), iF3.club_state);
         club.DB.Param(Command, "@club_zip       ", new StringFormat(100), iF3.club_zip);
         club.DB.Param(Command, "@gross_income   ", new StringFormat(100), iF3.gross_income);
         club.DB.Param(Command, "@start_date   ", iF3.StartDate);
         club.DB.Param(Command, "@end_date   ", iF3.EndDate);
         club.DB.Param(Command, "@f15            ", new StringFormat(15), iF3.f15);
         club.DB.Param(Command, "@f16            ", new StringFormat(15), iF3.f16);
         club.DB.Param(Command, "@f17            ", new StringFormat(15), iF3.f17);
         club.DB.Param(Command, "@f18            ", new StringFormat(15), iF3.f18);
         club.DB.Param(Command, "@f19            ", new StringFormat(15), iF3.f19);
         club.DB.Param(Command, "@f21            ", new StringFormat(15), iF3.f21);
         club.DB.Param(Command, "@f22            ", new StringFormat(15), iF3.f22);
         club.DB.Param(Command, "@f23            ", new StringFormat(15), iF3.f23);
         club.DB.Param(Command, "@f26            ", new StringFormat(15), iF3.f26);
         club.DB.Param(Command, "@audit             ", iF3.audit);
         club.DB.Param(Command, "@type             ", iF3.type);
         club.DB.Param(Command, "@f42             ", new StringFormat(15), iF3.fed_42);
         club.DB.Param(Command, "@f43a            ", new StringFormat(15), iF3.fed_43a);
         club.DB.Param(Command, "@f43b            ", new StringFormat(15), iF3.fed_43b);
         club.DB.Param(Command, "@f45             ", new StringFormat(15), iF3.fed_45);
         club.DB.Param(Command, "@f46a            ", new StringFormat(15), iF3.fed_46a);
         club.DB.Param(Command, "@f48             ", new StringFormat(15), iF3.fed_48);
         club.DB.Param(Command, "@f50d            ", new StringFormat(15), iF3.fed_50d);
         club.DB.Param(Command, "@f51c            ", new StringFormat(15), iF3.fed_51c);
         club.DB.Param(Command, "@f52a            ", new StringFormat(15), iF3.fed_52a);
         club.DB.Param(Command, "@f52b            ", new StringFormat(15), iF3.fed_52b);
         club.DB.Param(Command, "@f53a            ", new StringFormat(15), iF3.fed_53a);
         club.DB.Param(Command, "@f53b            ", new StringFormat(15), iF3.fed_53b);
         club.DB.Param(Command, "@f54             ", new StringFormat(15), iF3.fed_54);
         // The partner count is bound as a plain int. It is read back in getF3_MA with an (int)
         // cast, so the column must stay an integer type.
         club.DB.Param(Command, "@num_of_partners", iF3.num_of_partners);
         club.DB.Param(Command, "@c1_1           ", iF3.c1_1);
         club.DB.Param(Command, "@c1_2           ", iF3.c1_2);
         club.DB.Param(Command, "@c1_3           ", iF3.c1_3);
         club.DB.Param(Command, "@c1_4           ", iF3.c1_4);
         club.DB.Param(Command, "@c1_5           ", iF3.c1_5);
         club.DB.Param(Command, "@c1_6           ", iF3.c1_6);
         club.DB.Param(Command, "@c1_7           ", iF3.c1_7);
         club.DB.Param(Command, "@c1_8           ", iF3.c1_8);
         club.DB.Param(Command, "@c1_9           ", iF3.c1_9);
         club.DB.Param(Command, "@c1_10          ", iF3.c1_10);
         club.DB.Param(Command, "@c1_11          ", iF3.c1_11);
         club.DB.Param(Command, "@c1_12          ", iF3.c1_12);
         club.DB.Param(Command, "@c23_neg        ", iF3.c23_neg);
         club.DB.Param(Command, "@c26_neg        ", iF3.c26_neg);
         // stcg and stcl are stored as decimal(19,6); the double to decimal cast throws on values
         // outside the decimal range.
         club.DB.Param(Command, "@stcg           ", new DecimalFormat(19, 6), (decimal)iF3.stcg);
         club.DB.Param(Command, "@stcl           ", new DecimalFormat(19, 6), (decimal)iF3.stcl);

         // The insert must finish before the identity query runs, because @@IDENTITY reports the
         // last identity value generated on the connection.
         Command.ExecuteNonQuery();

         // The value is read through a reader and converted with ToString and Int32.Parse, so any
         // numeric column type works. A null result would give an empty string, and Int32.Parse
         // throws on that.
         using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
            if (rdr.Read()) {
               index = Int32.Parse(rdr[0].ToString());
            }
         }
         // Callers get 0 when the identity query returns no row, which they can treat as "no ID".
         return index;
      }

      /// <summary>
      /// Maps each stored schedule's member ID back to a loaded Member. Schedules whose member is
      /// no longer loaded are skipped, and the list follows the database read order.
      /// </summary>
      public ArrayList MembersWithK1s_MA() {
         // Only the member column is selected, because the schedules are used here just to pick
         // out which members have one.
         IDbCommand Command = club.DB.Cmd(
            "select tma2_member " +
            "  from " + club.DB.Prefix + "ICA_TAX10_MA_K1 " +
            "  where tma2_club =      @club" +
            "");
         club.DB.Param(Command, "@club", club.ID);


         // Loads all members once and scans them linearly for each schedule row, so the cost grows
         // with schedules times members.
         ArrayList membersids = club.loadAllMembers();
         // The result keeps Member objects from club.loadAllMembers, not copies built from the
         // schedule rows.
         ArrayList members = new ArrayList();
         // The reader stays open while the member list is scanned, but that list was fully loaded
         // beforehand, so no second query runs during the loop.
         using (IDataReader rdr = Command.ExecuteReader()) {
            while (rdr.Read()) {
               // Member IDs are unboxed straight to int, so the column must be a non-null integer.
               int member = (int)rdr["tma2_member"];
               // Linear search by ID. If the same member has two schedule rows, that member is
               // added twice, once for each row.
               foreach (Member m in membersids) {
                  if (m.ID == member) {
                     members.Add(m);
                     // Stops at the first match, so a duplicate ID in the loaded member list
                     // cannot add the same schedule twice.
                     break;
                  }
               }
            }
         }

         // An empty list means either no Massachusetts schedules exist or none of their members
         // were found among the loaded members.
         return members;
      }
      #endregion

      #region CO Report
      /// <summary>
      /// Regenerates the stored Colorado return for this club: recalculates, then deletes the old
      /// rows and saves the return and one schedule per partner.
      /// </summary>
      public void CalculateReportCO(
         string ClubName,
         string EIN,
         string Street,
         string City,
         string State,
         string Zip,
         string ColoradoID,
         DateTime FoundingDate,
         bool Final,
         bool Amended,
         bool Adjustments,
         string Line3,
         string Line6,
         string ExColoradoGain,
         Hashtable ssnmembers
         ) {
         // Filled by the in-memory overload through its out parameter. It is never null after that
         // call returns.
         C106CO i106;

         // The whole calculation runs before the transaction opens, so a calculation exception
         // leaves the stored Colorado rows untouched.
         CalculateReportCO(
            ClubName,
            EIN, 
            Street,
            City,
            State,
            Zip,
            ColoradoID,
            FoundingDate,
            Final,
            Amended,
            Adjustments,
            Line3,
            Line6,
            ExColoradoGain,
            ssnmembers,
            out i106
            );

         // Save Results to DB

         using (club.DB.BeginTran()) {
            // Schedules are deleted before the 106 row, and both deletes run inside this
            // transaction. If the calculation or the inserts fail, the club keeps its saved
            // Colorado return.
            IDbCommand Command = club.DB.Cmd(
               "delete from " + club.DB.Prefix + "ICA_TAX10_CO_K1 " +
               "              where tco2_club =      @club" +
               "");
            club.DB.Param(Command, "@club", club.ID);
            // Every earlier schedule for the club is removed, including those for members who will
            // not get a schedule this time.
            Command.ExecuteNonQuery();

            Command = club.DB.Cmd(
               "delete from " + club.DB.Prefix + "ICA_TAX10_CO_106 " +
               "             where tco1_club =      @club" +
               "");
            club.DB.Param(Command, "@club", club.ID);
            Command.ExecuteNonQuery();

            // The return row is written before any schedule, and both inserts run under the
            // transaction opened above.
            Insert106_CO(i106);

            // Schedules are written in partner index order, one insert per partner that addPartner
            // recorded during the calculation.
            for (int i = 0; i < i106.getNumOfPartners(); i++) {
               InsertK1_CO(i106.getPartner(i));
            }
            // Commit is the last step, so the deletes and inserts become visible together. If an
            // exception occurs before this line, no commit is issued.
            club.DB.CommitTran();
         }
      }

      /// <summary>
      /// Works out the Colorado return in memory only and writes nothing to the database; the
      /// caller decides whether to save it.
      /// </summary>
      public void CalculateReportCO(
         string ClubName,
         string EIN,
         string Street,
         string City,
         string State,
         string Zip,
         string ColoradoID,
         DateTime FoundingDate,
         bool Final,
         bool Amended,
         bool Adjustments,
         string Line3,
         string Line6,
         string ExColoradoGain,
         Hashtable ssnmembers,
         out C106CO i106
         ) {
         // These two objects are local, so whatever Load puts in them is discarded when the method
         // returns.
         C1065 f1065 = new C1065();
         CSchedD schedD = new CSchedD();

         // Load fills the 1065 and Schedule D objects, but only the distribution totals below feed
         // the Colorado figures.
         Load(f1065, schedD);

         // A new object is built on every call, so nothing from an earlier calculation or from the
         // saved row carries over.
         i106 = new C106CO();
         i106.chb_final = Final;
         i106.chb_amended = Amended;
         i106.chb_adj = Adjustments;
         // The founding date is stored as a short date string in the current culture, so its
         // format follows the machine's regional settings.
         i106.date_started = FoundingDate.ToShortDateString();
         i106.colorado_id = ColoradoID;

         // A blank or unparsable entry leaves the field at 0, because TryParse writes 0 on
         // failure.
         double.TryParse(Line3, System.Globalization.NumberStyles.Number, null, out i106.f1_3);
         // NumberStyles.Number with a null provider follows the current culture. It accepts
         // thousands separators, a decimal point, a leading or trailing sign and surrounding
         // spaces, but not a currency symbol. Example: in an en-US culture "1,234.50" gives
         // 1234.5, while "$5" fails and leaves 0.
         double.TryParse(Line6, System.Globalization.NumberStyles.Number, null, out i106.f1_6);
         double.TryParse(ExColoradoGain, System.Globalization.NumberStyles.Number, null, out i106.ex_colorado_gain);

         // Load has already run, so each distribution total is read after it.
         double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
         double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
            GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
         double short_term_cap_gain = GetDistributionTotal(TAccount.DIST_US_STCG);
         double long_term_cap_gain = GetDistributionTotal(TAccount.DIST_US_LTCG);
         double fiveyear_term_cap_gain = GetDistributionTotal(TAccount.DIST_US_5YCG);
         double net_realized_investment_gains = GetDistributionTotal(TAccount.DIST_INCOME);

         // Expense distributions are negated so the management fee is carried as a positive amount
         // subtracted on line 8.
         double mgmtfee = -GetDistributionTotal(TAccount.DIST_EXPENSE);

         // Line 2 sums every distributed income type, short, long and five-year gains included.
         // Line 4 adds line 3, line 7 adds line 6 to the fee, and line 8 = line 4 - line 7.
         // Example: 1000 income, 50 on line 3, 20 fee, 0 on line 6 gives line 8 = 1030.
         i106.f1_2 = interest + dividend + short_term_cap_gain + net_realized_investment_gains +
            long_term_cap_gain + fiveyear_term_cap_gain;

         i106.f1_4 = i106.f1_2 + i106.f1_3;
         i106.f1_5 = mgmtfee;
         i106.f1_7 = i106.f1_5 + i106.f1_6;
         i106.f1_8 = i106.f1_4 - i106.f1_7;
         i106.f1_9 = i106.f1_8;

         // Units snapshotted from totalStartUnits/totalEndUnits; each member percentage below
         // divides by these, so every member shares the same base.
         double startunittotal = totalStartUnits;
         double endunittotal = totalEndUnits;
         // An end total under 0.003 units is treated as zero, so a club that has cashed out all
         // units gives every member an end percentage of 0 rather than dividing leftover rounding
         // dust. Example: 0.002 units remaining becomes 0.
         if (endunittotal < 0.003)
            endunittotal = 0;

         // These totals include announced units. They feed only the two "Plus" percentages below,
         // never the plain start and end percentages.
         double startunitplusannouncedtotal = totalStartUnitsPlusAnnounced;
         double endunitplusannouncedtotal = totalEndUnitsPlusAnnounced;
         // Same 0.003 cutoff for the totals that include announced units, keeping the two end
         // percentages consistent when the club is emptied.
         if (endunitplusannouncedtotal < 0.003)
            endunitplusannouncedtotal = 0;

         // Members are visited in the order Members.Keys yields them, and partners are added in
         // that same order, which later becomes the schedule insert order.
         foreach (int member in Members.Keys) {
            // The entry is cast to DistMember, so every value stored in Members must be of that
            // type or the cast throws.
            DistMember m = (DistMember)Members[member];

            // A blank SSN on the member record is filled from ssnmembers keyed by member ID; a
            // non-blank one is never overwritten, and a member missing from both keeps an empty
            // SSN.
            if (m.SSN == "")
               if (ssnmembers.ContainsKey(member))
                  m.SSN = (string)ssnmembers[member];

            // Each percentage is 100 * member units / club units, and 0 when the club total is
            // zero, so division by zero never happens. Example: 25 of 200 start units gives 12.5.
            double percent = startunittotal != 0 ? 100 * m.StartUnits / startunittotal : 0;
            double percentEnd = endunittotal != 0 ? 100 * m.EndUnits / endunittotal : 0;
            double percentPlus = startunitplusannouncedtotal != 0 ? 100 * m.StartUnitsPlusAnnounced / startunitplusannouncedtotal : 0;
            double percentEndPlus = endunitplusannouncedtotal != 0 ? 100 * m.EndUnitsPlusAnnounced / endunitplusannouncedtotal : 0;

            // A member is left off the return only when all four percentages are under 0.01, so
            // someone who joined or left during the year still gets a schedule.
            if (Math.Abs(percentEnd) < 0.01 && Math.Abs(percentEndPlus) < 0.01 && Math.Abs(percentPlus) < 0.01 && Math.Abs(percent) < 0.01)
               continue;

            // The stored share is the end-of-year percentage including announced units; the other
            // three percentages only decide inclusion.
            i106.addPartner(m.FirstName + " " + m.LastName,
               m.Street1 + " " + m.Street2,
               m.City + " " + m.State + " " + m.Zip,
               m.SSN,
               percentEndPlus,
               member);
         }

         // Add Data
         i106.club_name = ClubName;
         // The club's identity fields are copied from the caller's arguments, not read from the
         // database, so the saved return shows exactly what the user entered.
         i106.club_address = Street;
         i106.club_city = City;
         i106.club_state = State;
         i106.club_zip = Zip;
         i106.club_ein = EIN;
      }

      /// <summary>
      /// Returns an empty record when the member has no Colorado schedule, so callers cannot tell a
      /// missing schedule from a blank one.
      /// </summary>
      public C106record_CO get106record_CO(int MemberID) {
         // Both club and member are filtered on, so a member ID from another club cannot fetch
         // this club's schedule.
         IDbCommand Command = club.DB.Cmd(
            "select * " +
            "  from " + club.DB.Prefix + "ICA_TAX10_CO_K1 " +
            "  where tco2_club = @club and tco2_member = @member" +
            "");
         club.DB.Param(Command, "@club", club.ID);
         club.DB.Param(Command, "@member", MemberID);

         // Made before the query so it can be returned unchanged when the member has no schedule
         // row.
         C106record_CO rec = new C106record_CO();

         using (IDataReader rdr = Command.ExecuteReader()) {
            // Only the first matching row is used, so one schedule per member per club is assumed.
            if (rdr.Read()) {
               rec.name = (string)rdr["tco2_name"];
               rec.address1 = (string)rdr["tco2_address1"];
               rec.address2 = (string)rdr["tco2_address2"];
               rec.ssn = (string)rdr["tco2_ssn"];
               // The percent is stored as decimal and unboxed to decimal before widening to
               // double; unboxing straight to double would throw.
               rec.percent = (double)(decimal)rdr["tco2_percent"];
            }
         }

         return rec;
      }

      /// <summary>
      /// Returns a blank C106CO when nothing is saved; partners are not loaded here.
      /// </summary>
      public C106CO get106_CO() {
         // Only the return row is loaded. Partner schedules are fetched one member at a time
         // through get106record_CO.
         IDbCommand Command = club.DB.Cmd(
            "select * " +
            "  from " + club.DB.Prefix + "ICA_TAX10_CO_106 " +
            "  where tco1_club =      @club" +
            "");
         club.DB.Param(Command, "@club", club.ID);

         // Built blank so a club with no saved return still gets a usable object.
         C106CO i106 = new C106CO();

         using (IDataReader rdr = Command.ExecuteReader()) {
            if (rdr.Read()) {
               // As with the Massachusetts loader, these direct casts throw on a DBNull column, so
               // each column read here must be non-null in the saved row.
               i106.chb_adj = (bool)rdr["tco1_chb_adj"];
               i106.chb_final = (bool)rdr["tco1_chb_final"];
               i106.chb_amended = (bool)rdr["tco1_chb_amended"];
               i106.club_name = (string)rdr["tco1_club_name"];
               i106.club_address = (string)rdr["tco1_club_address"];
               i106.club_city = (string)rdr["tco1_club_city"];
               i106.club_state = (string)rdr["tco1_club_state"];
               i106.club_zip = (string)rdr["tco1_club_zip"];
               i106.club_ein = (string)rdr["tco1_club_ein"];
               i106.colorado_id = (string)rdr["tco1_colorado_id"];
               // The start date comes back as the same string written at calculation time, in
               // whatever short-date format that machine's culture used; it is not parsed back to
               // a DateTime.
               i106.date_started = (string)rdr["tco1_date_started"];
               // Each money line is unboxed from decimal and then widened to double, matching the
               // doubles used by the calculation.
               i106.f1_2 = (double)(decimal)rdr["tco1_f1_2"];
               i106.f1_3 = (double)(decimal)rdr["tco1_f1_3"];
               i106.f1_4 = (double)(decimal)rdr["tco1_f1_4"];
               i106.f1_5 = (double)(decimal)rdr["tco1_f1_5"];
               i106.f1_6 = (double)(decimal)rdr["tco1_f1_6"];
               i106.f1_7 = (double)(decimal)rdr["tco1_f1_7"];
               i106.f1_8 = (double)(decimal)rdr["tco1_f1_8"];
               i106.f1_9 = (double)(decimal)rdr["tco1_f1_9"];
               i106.ex_colorado_gain = (double)(decimal)rdr["tco1_ex_colorado_gain"];
            }
         }

         return i106;
      }

      /// <summary>
      /// True once a Colorado 106 row exists. Schedule rows alone do not count.
      /// </summary>
      public bool AlreadyGenerated_CO() {
         // Checks the return table only, so a club with schedule rows but no return row reports
         // false.
         IDbCommand Command = club.DB.Cmd(
            "select * " +
            "  from " + club.DB.Prefix + "ICA_TAX10_CO_106 " +
            "  where tco1_club =      @club" +
            "");
         club.DB.Param(Command, "@club", club.ID);

         // The first row read is enough; no column values are read.
         using (IDataReader rdr = Command.ExecuteReader()) {
            if (rdr.Read()) {
               return true;
            }
         }
         return false;
      }
      #endregion
   }
}
