/*
 * Stores a California 565 return with its attachment lists, lists the members who have California
 * K1 rows, and rebuilds the stored Arizona 165 return with its K1s, all for the club held in the
 * shared club field. Every query goes through club.DB, builds its table name from club.DB.Prefix,
 * and filters or tags rows with club.ID. Insert565_CA writes the main row, reads the new identity
 * at once, and only then writes the ATT1 and ATT2 rows keyed by club. CalculateReportAZ first lets
 * its out-parameter overload compute the return. Then, inside one transaction, it deletes the
 * club's AZ K1 and 165 rows, inserts the new 165 row and each K1, and commits.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
    public partial class ReportTaxPrinter2010 : Report {
        /// <summary>
        /// Saves one California 565 return for the current club: one main row, then its attachment
        /// rows. Returns the new row's identity, or 0 when it cannot be read. The attachment rows
        /// are keyed by club, not by the returned id.
        /// </summary>
        private int Insert565_CA(C565 i565) {
            // id stays 0 unless the identity query below returns a row. That 0 is the value the
            // caller sees when no attachment rows are written.
            int id = 0;
            // The column list and the values list pair up by position. A new field must be added
            // at the same place in both lists and then bound by its @ name further down. The table
            // name is the club's DB prefix joined to ICA_TAX10_CA_565, so the same text works for
            // any prefix the club's database uses.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX10_CA_565 ( " +
                "      tca1_club, " +
                "      tca1_f1_4  , " +
                "      tca1_f1_5  , " +
                "      tca1_f1_7  , " +
                "      tca1_f1_58 , " +
                "      tca1_f1_9  , " +
                "      tca1_f1_10 , " +
                "      tca1_f1_15 , " +
                "      tca1_f1_60 , " +
                "      tca1_f2_201, " +
                "      tca1_f2_202, " +
                "      tca1_f2_101, " +
                "      tca1_f2_18 , " +
                "      tca1_f2_19 , " +
                "      tca1_f2_20 , " +
                "      tca1_f2_21 , " +
                "      tca1_f2_22 , " +
                "      tca1_f3_201, " +
                "      tca1_f3_202, " +
                "      tca1_f3_75 , " +
                "      tca1_f3_11 , " +
                "      tca1_f3_12 , " +
                "      tca1_f3_13 , " +
                "      tca1_f3_14 , " +
                "      tca1_f3_11c, " +
                "      tca1_f3_12c, " +
                "      tca1_f3_13c, " +
                "      tca1_f3_14c, " +
                "      tca1_f3_11t, " +
                "      tca1_f3_12t, " +
                "      tca1_f3_13t, " +
                "      tca1_f3_14t, " +
                "      tca1_f3_17 , " +
                "      tca1_f3_18 , " +
                "      tca1_f3_19 , " +
                "      tca1_f3_20 , " +
                "      tca1_f3_21 , " +
                "      tca1_f3_22 , " +
                "      tca1_f3_29 , " +
                "      tca1_f3_30 , " +
                "      tca1_f3_33 , " +
                "      tca1_f3_34 , " +
                "      tca1_f3_55 , " +
                "      tca1_f3_56 , " +
                "      tca1_f3_55c, " +
                "      tca1_f3_56c, " +
                "      tca1_f3_55t, " +
                "      tca1_f3_56t, " +
                "      tca1_f3_57 , " +
                "      tca1_f3_58 , " +
                "      tca1_f3_103, " +
                "      tca1_f3_104, " +
                "      tca1_f3_85 , " +
                "      tca1_f3_86 , " +
                "      tca1_f3_91 , " +
                "      tca1_f3_92 , " +
                "      tca1_f3_91c, " +
                "      tca1_f3_92c, " +
                "      tca1_f3_91t, " +
                "      tca1_f3_92t, " +
                "      tca1_f3_93c, " +
                "      tca1_f3_94c, " +
                "      tca1_f3_93t, " +
                "      tca1_f3_94t, " +
                "      tca1_f3_95 , " +
                "      tca1_f3_96 , " +
                "      tca1_f3_97 , " +
                "      tca1_f3_98 , " +
                "      tca1_f3_99 , " +
                "      tca1_f3_100, " +
                "      tca1_f3_101, " +
                "      tca1_f4_201, " +
                "      tca1_f4_202, " +
                "      tca1_f4_1  , " +
                "      tca1_f4_2  , " +
                "      tca1_f4_1c , " +
                "      tca1_f4_2c , " +
                "      tca1_f4_1t , " +
                "      tca1_f4_2t , " +
                "      tca1_f4_4  , " +
                "      tca1_f4_10 , " +
                "      tca1_c1_1  , " +
                "      tca1_c1_3  , " +
                "      tca1_c1_7  , " +
                "      tca1_c1_2  , " +
                "      tca1_c1_4  , " +
                "      tca1_c2_10 , " +
                "      tca1_c2_11 , " +
                "      tca1_c2_12 , " +
                "      tca1_c2_13 , " +
                "      tca1_c2_14 , " +
                "      tca1_c2_15 , " +
                "      tca1_c2_16 , " +
                "      tca1_c2_17 , " +
                "      tca1_c2_18 , " +
                "      tca1_c2_19 , " +
                "      tca1_c2_20 , " +
                "      tca1_c2_21 , " +
                "      tca1_c2_22 , " +
                "      tca1_c2_23 , " +
                "      tca1_c2_24 , " +
                "      tca1_c2_25 , " +
                "      tca1_c2_26 , " +
                "      tca1_c2_27 , " +
                "      tca1_c2_28 , " +
                "      tca1_c2_29 , " +
                "      tca1_c2_30 , " +
                "      tca1_c2_31 , " +
                "      tca1_c2_32 , " +
                "      tca1_c2_33 , " +
                "      tca1_c2_34 , " +
                "      tca1_c2_35 , " +
                "      tca1_c2_40 , " +
                "      tca1_c2_41 , " +
                "      tca1_c2_42 , " +
                "      tca1_c2_43 , " +
                "      tca1_c2_44 , " +
                "      tca1_c2_45 , " +
                "      tca1_c2_46 , " +
                "      tca1_c2_47 , " +
                "      tca1_c2_48 , " +
                "      tca1_c2_49 , " +
                "      tca1_c2_50 , " +
                "      tca1_c2_51 , " +
                "      tca1_c2_52 , " +
                "      tca1_c2_53 , " +
                "      tca1_c2_54 , " +
                "      tca1_c2_60 , " +
                "      tca1_c2_61 , " +
                "      tca1_c2_62 , " +
                "      tca1_c2_63 , " +
                "      tca1_c2_64 , " +
                "      tca1_c2_65 , " +
                "      tca1_c2_66 , " +
                "      tca1_c2_67 , " +
                "      tca1_c2_68 , " +
                "      tca1_c2_69 , " +
                "      tca1_c2_70 , " +
                "      tca1_c2_71 , " +
                "      tca1_c2_72 , " +
                "      tca1_c2_73 , " +
                "      tca1_c2_74 , " +
                "      tca1_c3_1  , " +
                "      tca1_tf_interest  , " +
                "      tca1_gov_interest , " +
                "      tca1_tf_dividend  , " +
                "      tca1_gov_dividend " +
                ") " +
                " values ( " +
                "      @club, " +
                "      @f1_4  , " +
                "      @f1_5  , " +
                "      @f1_7  , " +
                "      @f1_58 , " +
                "      @f1_9  , " +
                "      @f1_10 , " +
                "      @f1_15 , " +
                "      @f1_60 , " +
                "      @f2_201, " +
                "      @f2_202, " +
                "      @f2_101, " +
                "      @f2_18 , " +
                "      @f2_19 , " +
                "      @f2_20 , " +
                "      @f2_21 , " +
                "      @f2_22 , " +
                "      @f3_201, " +
                "      @f3_202, " +
                "      @f3_75 , " +
                "      @f3_11 , " +
                "      @f3_12 , " +
                "      @f3_13 , " +
                "      @f3_14 , " +
                "      @f3_11c, " +
                "      @f3_12c, " +
                "      @f3_13c, " +
                "      @f3_14c, " +
                "      @f3_11t, " +
                "      @f3_12t, " +
                "      @f3_13t, " +
                "      @f3_14t, " +
                "      @f3_17 , " +
                "      @f3_18 , " +
                "      @f3_19 , " +
                "      @f3_20 , " +
                "      @f3_21 , " +
                "      @f3_22 , " +
                "      @f3_29 , " +
                "      @f3_30 , " +
                "      @f3_33 , " +
                "      @f3_34 , " +
                "      @f3_55 , " +
                "      @f3_56 , " +
                "      @f3_55c, " +
                "      @f3_56c, " +
                "      @f3_55t, " +
                "      @f3_56t, " +
                "      @f3_57 , " +
                "      @f3_58 , " +
                "      @f3_103, " +
                "      @f3_104, " +
                "      @f3_85 , " +
                "      @f3_86 , " +
                "      @f3_91 , " +
                "      @f3_92 , " +
                "      @f3_91c, " +
                "      @f3_92c, " +
                "      @f3_91t, " +
                "      @f3_92t, " +
                "      @f3_93c, " +
                "      @f3_94c, " +
                "      @f3_93t, " +
                "      @f3_94t, " +
                "      @f3_95 , " +
                "      @f3_96 , " +
                "      @f3_97 , " +
                "      @f3_98 , " +
                "      @f3_99 , " +
                "      @f3_100, " +
                "      @f3_101, " +
                "      @f4_201, " +
                "      @f4_202, " +
                "      @f4_1  , " +
                "      @f4_2  , " +
                "      @f4_1c , " +
                "      @f4_2c , " +
                "      @f4_1t , " +
                "      @f4_2t , " +
                "      @f4_4  , " +
                "      @f4_10 , " +
                "      @c1_1  , " +
                "      @c1_3  , " +
                "      @c1_7  , " +
                "      @c1_2  , " +
                "      @c1_4  , " +
                "      @c2_10 , " +
                "      @c2_11 , " +
                "      @c2_12 , " +
                "      @c2_13 , " +
                "      @c2_14 , " +
                "      @c2_15 , " +
                "      @c2_16 , " +
                "      @c2_17 , " +
                "      @c2_18 , " +
                "      @c2_19 , " +
                "      @c2_20 , " +
                "      @c2_21 , " +
                "      @c2_22 , " +
                "      @c2_23 , " +
                "      @c2_24 , " +
                "      @c2_25 , " +
                "      @c2_26 , " +
                "      @c2_27 , " +
                "      @c2_28 , " +
                "      @c2_29 , " +
                "      @c2_30 , " +
                "      @c2_31 , " +
                "      @c2_32 , " +
                "      @c2_33 , " +
                "      @c2_34 , " +
                "      @c2_35 , " +
                "      @c2_40 , " +
                "      @c2_41 , " +
                "      @c2_42 , " +
                "      @c2_43 , " +
                "      @c2_44 , " +
                "      @c2_45 , " +
                "      @c2_46 , " +
                "      @c2_47 , " +
                "      @c2_48 , " +
                "      @c2_49 , " +
                "      @c2_50 , " +
                "      @c2_51 , " +
                "      @c2_52 , " +
                "      @c2_53 , " +
                "      @c2_54 , " +
                "      @c2_60 , " +
                "      @c2_61 , " +
                "      @c2_62 , " +
                "      @c2_63 , " +
                "      @c2_64 , " +
                "      @c2_65 , " +
                "      @c2_66 , " +
                "      @c2_67 , " +
                "      @c2_68 , " +
                "      @c2_69 , " +
                "      @c2_70 , " +
                "      @c2_71 , " +
                "      @c2_72 , " +
                "      @c2_73 , " +
                "      @c2_74 , " +
                "      @c3_1  , " +
                "      @tf_interest  , " +
                "      @gov_interest , " +
                "      @tf_dividend  , " +
                "      @gov_dividend " +
                ") "
            );
            // Every row is tied to the current club's ID, not to anything in i565.
            club.DB.Param(cmd, "@club", club.ID);
            // Text fields are limited to 100 characters. Amount fields from f3_75 onward, and f4_1
            // through f4_10, are limited to 15. The c1, c2 and c3 values are bound without a
            // format, so their type comes from the value passed.
            club.DB.Param(cmd, "@f1_4", new StringFormat(100), i565.f1_4);
            // Each Param call binds one field of i565 to its matching @ name. All of the f1 and f2
            // values take the 100-character format.
            club.DB.Param(cmd, "@f1_5", new StringFormat(100), i565.f1_5);
            club.DB.Param(cmd, "@f1_7", new StringFormat(100), i565.f1_7);
            club.DB.Param(cmd, "@f1_58", new StringFormat(100), i565.f1_58);
            club.DB.Param(cmd, "@f1_9", new StringFormat(100), i565.f1_9);
            club.DB.Param(cmd, "@f1_10", new StringFormat(100), i565.f1_10);
            club.DB.Param(cmd, "@f1_15", new StringFormat(100), i565.f1_15);
            club.DB.Param(cmd, "@f1_60", new StringFormat(100), i565.f1_60);
            club.DB.Param(cmd, "@f2_201", new StringFormat(100), i565.f2_201);
            club.DB.Param(cmd, "@f2_202", new StringFormat(100), i565.f2_202);
            club.DB.Param(cmd, "@f2_101", new StringFormat(100), i565.f2_101);
            club.DB.Param(cmd, "@f2_18", new StringFormat(100), i565.f2_18);
            club.DB.Param(cmd, "@f2_19", new StringFormat(100), i565.f2_19);
            club.DB.Param(cmd, "@f2_20", new StringFormat(100), i565.f2_20);
            club.DB.Param(cmd, "@f2_21", new StringFormat(100), i565.f2_21);
            club.DB.Param(cmd, "@f2_22", new StringFormat(100), i565.f2_22);
            club.DB.Param(cmd, "@f3_201", new StringFormat(100), i565.f3_201);
            club.DB.Param(cmd, "@f3_202", new StringFormat(100), i565.f3_202);
            // f3_75 is bound before f3_11 because that is its place in the column list. The list
            // does not follow numeric order.
            club.DB.Param(cmd, "@f3_75", new StringFormat(15), i565.f3_75);
            club.DB.Param(cmd, "@f3_11", new StringFormat(15), i565.f3_11);
            club.DB.Param(cmd, "@f3_12", new StringFormat(15), i565.f3_12);
            club.DB.Param(cmd, "@f3_13", new StringFormat(15), i565.f3_13);
            club.DB.Param(cmd, "@f3_14", new StringFormat(15), i565.f3_14);
            // The c and t variants of f3_11 to f3_14 follow their plain values in the same order
            // as in both SQL lists. A new variant needs a column, an @ name and a Param call.
            club.DB.Param(cmd, "@f3_11c", new StringFormat(15), i565.f3_11c);
            club.DB.Param(cmd, "@f3_12c", new StringFormat(15), i565.f3_12c);
            club.DB.Param(cmd, "@f3_13c", new StringFormat(15), i565.f3_13c);
            club.DB.Param(cmd, "@f3_14c", new StringFormat(15), i565.f3_14c);
            club.DB.Param(cmd, "@f3_11t", new StringFormat(15), i565.f3_11t);
            club.DB.Param(cmd, "@f3_12t", new StringFormat(15), i565.f3_12t);
            club.DB.Param(cmd, "@f3_13t", new StringFormat(15), i565.f3_13t);
            club.DB.Param(cmd, "@f3_14t", new StringFormat(15), i565.f3_14t);
            // f3_17 through f3_22 are single amounts with no c or t forms. Each is bound once at
            // the 15 width.
            club.DB.Param(cmd, "@f3_17", new StringFormat(15), i565.f3_17);
            club.DB.Param(cmd, "@f3_18", new StringFormat(15), i565.f3_18);
            club.DB.Param(cmd, "@f3_19", new StringFormat(15), i565.f3_19);
            club.DB.Param(cmd, "@f3_20", new StringFormat(15), i565.f3_20);
            club.DB.Param(cmd, "@f3_21", new StringFormat(15), i565.f3_21);
            club.DB.Param(cmd, "@f3_22", new StringFormat(15), i565.f3_22);
            club.DB.Param(cmd, "@f3_29", new StringFormat(15), i565.f3_29);
            club.DB.Param(cmd, "@f3_30", new StringFormat(15), i565.f3_30);
            club.DB.Param(cmd, "@f3_33", new StringFormat(15), i565.f3_33);
            club.DB.Param(cmd, "@f3_34", new StringFormat(15), i565.f3_34);
            // The same plain, c and t pattern repeats for f3_55 and f3_56, and later for f3_91 and
            // f3_92.
            club.DB.Param(cmd, "@f3_55", new StringFormat(15), i565.f3_55);
            club.DB.Param(cmd, "@f3_56", new StringFormat(15), i565.f3_56);
            club.DB.Param(cmd, "@f3_55c", new StringFormat(15), i565.f3_55c);
            club.DB.Param(cmd, "@f3_56c", new StringFormat(15), i565.f3_56c);
            club.DB.Param(cmd, "@f3_55t", new StringFormat(15), i565.f3_55t);
            club.DB.Param(cmd, "@f3_56t", new StringFormat(15), i565.f3_56t);
            club.DB.Param(cmd, "@f3_57", new StringFormat(15), i565.f3_57);
            club.DB.Param(cmd, "@f3_58", new StringFormat(15), i565.f3_58);
            // f3_103 and f3_104 sit between f3_58 and f3_85 here, matching their place in the
            // column list rather than numeric order.
            club.DB.Param(cmd, "@f3_103", new StringFormat(15), i565.f3_103);
            club.DB.Param(cmd, "@f3_104", new StringFormat(15), i565.f3_104);
            club.DB.Param(cmd, "@f3_85", new StringFormat(15), i565.f3_85);
            club.DB.Param(cmd, "@f3_86", new StringFormat(15), i565.f3_86);
            club.DB.Param(cmd, "@f3_91", new StringFormat(15), i565.f3_91);
            club.DB.Param(cmd, "@f3_92", new StringFormat(15), i565.f3_92);
            club.DB.Param(cmd, "@f3_91c", new StringFormat(15), i565.f3_91c);
            club.DB.Param(cmd, "@f3_92c", new StringFormat(15), i565.f3_92c);
            club.DB.Param(cmd, "@f3_91t", new StringFormat(15), i565.f3_91t);
            club.DB.Param(cmd, "@f3_92t", new StringFormat(15), i565.f3_92t);
            // f3_93 and f3_94 appear only in their c and t forms. No plain f3_93 or f3_94 column
            // or parameter exists in this insert.
            club.DB.Param(cmd, "@f3_93c", new StringFormat(15), i565.f3_93c);
            club.DB.Param(cmd, "@f3_94c", new StringFormat(15), i565.f3_94c);
            club.DB.Param(cmd, "@f3_93t", new StringFormat(15), i565.f3_93t);
            club.DB.Param(cmd, "@f3_94t", new StringFormat(15), i565.f3_94t);
            club.DB.Param(cmd, "@f3_95", new StringFormat(15), i565.f3_95);
            club.DB.Param(cmd, "@f3_96", new StringFormat(15), i565.f3_96);
            club.DB.Param(cmd, "@f3_97", new StringFormat(15), i565.f3_97);
            club.DB.Param(cmd, "@f3_98", new StringFormat(15), i565.f3_98);
            club.DB.Param(cmd, "@f3_99", new StringFormat(15), i565.f3_99);
            club.DB.Param(cmd, "@f3_100", new StringFormat(15), i565.f3_100);
            club.DB.Param(cmd, "@f3_101", new StringFormat(15), i565.f3_101);
            // f4_201 and f4_202 go back to the 100 width, like the 201 and 202 values of the f2
            // and f3 groups.
            club.DB.Param(cmd, "@f4_201", new StringFormat(100), i565.f4_201);
            club.DB.Param(cmd, "@f4_202", new StringFormat(100), i565.f4_202);
            // The f4 amounts use the plain, c and t pattern for f4_1 and f4_2, then add f4_4 and
            // f4_10 as single values.
            club.DB.Param(cmd, "@f4_1", new StringFormat(15), i565.f4_1);
            club.DB.Param(cmd, "@f4_2", new StringFormat(15), i565.f4_2);
            club.DB.Param(cmd, "@f4_1c", new StringFormat(15), i565.f4_1c);
            club.DB.Param(cmd, "@f4_2c", new StringFormat(15), i565.f4_2c);
            club.DB.Param(cmd, "@f4_1t", new StringFormat(15), i565.f4_1t);
            club.DB.Param(cmd, "@f4_2t", new StringFormat(15), i565.f4_2t);
            club.DB.Param(cmd, "@f4_4", new StringFormat(15), i565.f4_4);
            club.DB.Param(cmd, "@f4_10", new StringFormat(15), i565.f4_10);
            // The c1 values are bound in the order c1_1, c1_3, c1_7, c1_2, c1_4, which is also the
            // order of their columns and @ names in the SQL text.
            club.DB.Param(cmd, "@c1_1", i565.c1_1);
            club.DB.Param(cmd, "@c1_3", i565.c1_3);
            club.DB.Param(cmd, "@c1_7", i565.c1_7);
            club.DB.Param(cmd, "@c1_2", i565.c1_2);
            club.DB.Param(cmd, "@c1_4", i565.c1_4);
            club.DB.Param(cmd, "@c2_10", i565.c2_10);
            club.DB.Param(cmd, "@c2_11", i565.c2_11);
            club.DB.Param(cmd, "@c2_12", i565.c2_12);
            club.DB.Param(cmd, "@c2_13", i565.c2_13);
            club.DB.Param(cmd, "@c2_14", i565.c2_14);
            club.DB.Param(cmd, "@c2_15", i565.c2_15);
            club.DB.Param(cmd, "@c2_16", i565.c2_16);
            club.DB.Param(cmd, "@c2_17", i565.c2_17);
            club.DB.Param(cmd, "@c2_18", i565.c2_18);
            club.DB.Param(cmd, "@c2_19", i565.c2_19);
            club.DB.Param(cmd, "@c2_20", i565.c2_20);
            club.DB.Param(cmd, "@c2_21", i565.c2_21);
            club.DB.Param(cmd, "@c2_22", i565.c2_22);
            club.DB.Param(cmd, "@c2_23", i565.c2_23);
            club.DB.Param(cmd, "@c2_24", i565.c2_24);
            club.DB.Param(cmd, "@c2_25", i565.c2_25);
            club.DB.Param(cmd, "@c2_26", i565.c2_26);
            club.DB.Param(cmd, "@c2_27", i565.c2_27);
            club.DB.Param(cmd, "@c2_28", i565.c2_28);
            club.DB.Param(cmd, "@c2_29", i565.c2_29);
            club.DB.Param(cmd, "@c2_30", i565.c2_30);
            club.DB.Param(cmd, "@c2_31", i565.c2_31);
            club.DB.Param(cmd, "@c2_32", i565.c2_32);
            club.DB.Param(cmd, "@c2_33", i565.c2_33);
            club.DB.Param(cmd, "@c2_34", i565.c2_34);
            club.DB.Param(cmd, "@c2_35", i565.c2_35);
            // The c2 values jump from c2_35 to c2_40, and later from c2_54 to c2_60. Only the
            // numbers named in the SQL text have columns here.
            club.DB.Param(cmd, "@c2_40", i565.c2_40);
            club.DB.Param(cmd, "@c2_41", i565.c2_41);
            club.DB.Param(cmd, "@c2_42", i565.c2_42);
            club.DB.Param(cmd, "@c2_43", i565.c2_43);
            club.DB.Param(cmd, "@c2_44", i565.c2_44);
            club.DB.Param(cmd, "@c2_45", i565.c2_45);
            club.DB.Param(cmd, "@c2_46", i565.c2_46);
            club.DB.Param(cmd, "@c2_47", i565.c2_47);
            club.DB.Param(cmd, "@c2_48", i565.c2_48);
            club.DB.Param(cmd, "@c2_49", i565.c2_49);
            club.DB.Param(cmd, "@c2_50", i565.c2_50);
            club.DB.Param(cmd, "@c2_51", i565.c2_51);
            club.DB.Param(cmd, "@c2_52", i565.c2_52);
            club.DB.Param(cmd, "@c2_53", i565.c2_53);
            club.DB.Param(cmd, "@c2_54", i565.c2_54);
            club.DB.Param(cmd, "@c2_60", i565.c2_60);
            club.DB.Param(cmd, "@c2_61", i565.c2_61);
            club.DB.Param(cmd, "@c2_62", i565.c2_62);
            club.DB.Param(cmd, "@c2_63", i565.c2_63);
            club.DB.Param(cmd, "@c2_64", i565.c2_64);
            club.DB.Param(cmd, "@c2_65", i565.c2_65);
            club.DB.Param(cmd, "@c2_66", i565.c2_66);
            club.DB.Param(cmd, "@c2_67", i565.c2_67);
            club.DB.Param(cmd, "@c2_68", i565.c2_68);
            club.DB.Param(cmd, "@c2_69", i565.c2_69);
            club.DB.Param(cmd, "@c2_70", i565.c2_70);
            club.DB.Param(cmd, "@c2_71", i565.c2_71);
            club.DB.Param(cmd, "@c2_72", i565.c2_72);
            club.DB.Param(cmd, "@c2_73", i565.c2_73);
            club.DB.Param(cmd, "@c2_74", i565.c2_74);
            // c3_1 is the only c3 value this insert writes.
            club.DB.Param(cmd, "@c3_1", i565.c3_1);
            // The four interest and dividend amounts come last and use the 15-character width, the
            // same as the f3 and f4 amounts.
            club.DB.Param(cmd, "@tf_interest", new StringFormat(15), i565.tf_interest);
            club.DB.Param(cmd, "@tf_dividend", new StringFormat(15), i565.tf_dividend);
            club.DB.Param(cmd, "@gov_interest", new StringFormat(15), i565.gov_interest);
            club.DB.Param(cmd, "@gov_dividend", new StringFormat(15), i565.gov_dividend);
            // The count that ExecuteNonQuery returns is not checked. An exception from the
            // provider is the only sign that the main row failed, and it ends the method before
            // any identity is read.
            cmd.ExecuteNonQuery();

            // Reads the identity value created by the insert above. It must run right after that
            // insert, before any other insert, or it returns the wrong row's id.
            using (IDataReader dr = club.DB.Cmd("select      @@IDENTITY").ExecuteReader()) {
                // When the select yields no row, id keeps its 0 and the method returns 0 below.
                if (dr.Read()) {
                    // The value is turned into text and then parsed, so any integral identity that
                    // fits in an int works. A DBNull gives an empty string, and int.Parse throws
                    // FormatException. A value above int.MaxValue throws OverflowException. Either
                    // way, the using block still disposes the reader.
                    id = int.Parse(dr[0].ToString());
                }
            }

            // If no identity could be read, return 0 and write no attachment rows. The main return
            // row has already been inserted at this point.
            if (id == 0) return 0;

            // One ATT1 command serves the i4f, i10 and i22 loops. The cmd variable is replaced by
            // the ATT2 command only after all three loops have run.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX10_CA_565_ATT1 ( "+
                "    tca5_club,"+
                "    tca5_type,"+
                "    tca5_line, " +
                "	tca5_a, " +
                "	tca5_b, " +
                "	tca5_c)" +
                " values ( "+
                "   @club,"+
                "    @type,"+
                "    @line, " +
                "	@a, " +
                "	@b, " +
                "	@c) "
                );
            {
                // Three lists share the ATT1 table and are told apart by @type: 0 for i4f, 1 for
                // i10, 2 for i22. Line numbers restart at 1 for each list. For example, two i4f
                // records and one i10 record are stored as (type 0, line 1), (type 0, line 2) and
                // (type 1, line 1).
                C565aux1record record = null;
                // An empty i4f list skips this loop and writes no type 0 rows. The records list is
                // read by index, so k also yields the line number.
                for (int k = 0; k < i565.i4f.records.Count; k++) {
                    // Each entry is cast to C565aux1record. Any other object in the list throws
                    // InvalidCastException and stops the method, after the rows before it have
                    // already been inserted.
                    record = (C565aux1record)i565.i4f.records[k];
                    // The same command is reused for every row, so its parameters are cleared
                    // first. Each row then binds only its own values.
                    cmd.Parameters.Clear();
                    // @club has to be bound again on every pass because Clear removed it along
                    // with the other parameters.
                    club.DB.Param(cmd, "@club", club.ID);
                    // The type value is cast to byte so the parameter is bound as a byte rather
                    // than an int.
                    club.DB.Param(cmd, "@type", (byte)0);
                    // Line numbers are 1-based positions in the list, so the stored order follows
                    // the list order.
                    club.DB.Param(cmd, "@line", k + 1);
                    // The width limits follow the attachment columns: 25 for a, and 50 for b and
                    // c.
                    club.DB.Param(cmd, "@a", new StringFormat(25), record.a);
                    club.DB.Param(cmd, "@b", new StringFormat(50), record.b);
                    club.DB.Param(cmd, "@c", new StringFormat(50), record.c);
                    // Each record costs one insert round trip, so a list of n records runs n
                    // inserts through this one command.
                    cmd.ExecuteNonQuery();
                }
                for (int k = 0; k < i565.i10.records.Count; k++) {
                    record = (C565aux1record)i565.i10.records[k];
                    // Without this Clear, the parameters left from the last i4f row would remain
                    // on the command alongside the new ones.
                    cmd.Parameters.Clear();
                    club.DB.Param(cmd, "@club", club.ID);
                    club.DB.Param(cmd, "@type", (byte)1);
                    club.DB.Param(cmd, "@line", k + 1);
                    club.DB.Param(cmd, "@a", new StringFormat(25), record.a);
                    club.DB.Param(cmd, "@b", new StringFormat(50), record.b);
                    club.DB.Param(cmd, "@c", new StringFormat(50), record.c);
                    cmd.ExecuteNonQuery();
                }
                for (int k = 0; k < i565.i22.records.Count; k++) {
                    record = (C565aux1record)i565.i22.records[k];
                    cmd.Parameters.Clear();
                    club.DB.Param(cmd, "@club", club.ID);
                    // The byte cast keeps @type bound with the same type as in the two loops
                    // above.
                    club.DB.Param(cmd, "@type", (byte)2);
                    club.DB.Param(cmd, "@line", k + 1);
                    club.DB.Param(cmd, "@a", new StringFormat(25), record.a);
                    club.DB.Param(cmd, "@b", new StringFormat(50), record.b);
                    club.DB.Param(cmd, "@c", new StringFormat(50), record.c);
                    // Rows of one list are inserted in index order. The line value rises with no
                    // gaps from 1 to the list's count.
                    cmd.ExecuteNonQuery();
                }

                // ATT2 has no type column because it holds only the i23 list. Its lines are
                // numbered from 1 in list order, the same way as ATT1.
                cmd = club.DB.Cmd(
                    "insert into " + club.DB.Prefix + "ICA_TAX10_CA_565_ATT2 ( " +
                    "    tca6_club," +
                    "    tca6_line, " +
                    "	tca6_a, " +
                    "	tca6_b, " +
                    "	tca6_c, " +
                    "	tca6_d, " +
                    "	tca6_e, " +
                    "	tca6_f)" +
                    " values ( " +
                    "   @club," +
                    "    @line, " +
                    "	@a, " +
                    "	@b, " +
                    "	@c, " +
                    "	@d, " +
                    "	@e, " +
                    "	@f) "
                    );
                // r2 is reused for each i23 entry. The cast to C565aux2record throws
                // InvalidCastException for any other object in the list.
                C565aux2record r2 = null;
                // An empty i23 list writes no ATT2 rows, and the method still returns the main
                // row's id.
                for (int k = 0; k < i565.i23.records.Count; k++) {
                    r2 = (C565aux2record)i565.i23.records[k];
                    // The ATT2 command is new, but the loop reuses it, so each pass clears the
                    // parameters bound on the pass before.
                    cmd.Parameters.Clear();
                    // ATT2 rows carry only the club ID and a line number as keys. Like ATT1 rows,
                    // they hold no link to the id of the main row.
                    club.DB.Param(cmd, "@club", club.ID);
                    club.DB.Param(cmd, "@line", k + 1);
                    // The ATT2 widths differ from ATT1: 15 for a, 50 for b, and 30 for c through
                    // f.
                    club.DB.Param(cmd, "@a", new StringFormat(15), r2.a);
                    club.DB.Param(cmd, "@b", new StringFormat(50), r2.b);
                    club.DB.Param(cmd, "@c", new StringFormat(30), r2.c);
                    club.DB.Param(cmd, "@d", new StringFormat(30), r2.d);
                    club.DB.Param(cmd, "@e", new StringFormat(30), r2.e);
                    club.DB.Param(cmd, "@f", new StringFormat(30), r2.f);
                    // After the last i23 row, control reaches the return. A throw from any insert
                    // leaves the method without returning the id.
                    cmd.ExecuteNonQuery();
                }
                // Returns the identity of the main ICA_TAX10_CA_565 row. It is returned only once
                // every attachment insert has run without throwing.
                return id;
            }
        }

        /// <summary>
        /// Returns the Member objects whose IDs appear in this club's California K1 rows, in the
        /// order the rows are read. A row whose member is not in loadAllMembers() is skipped.
        /// Duplicate rows give duplicate entries. If there are no rows, the list is empty.
        /// </summary>
        public ArrayList MembersWithK1s_CA() {
            // Only the member column is read, filtered by club. There is no ORDER BY, so the row
            // order is whatever the database returns.
            IDbCommand cmd = club.DB.Cmd(
                "select tca2_member " +
                "   from " + club.DB.Prefix + "ICA_TAX10_CA_K1 " +
                "   where tca2_club =      @club");
            // Binding club.ID leaves out the K1 rows of any other club stored in the same table.
            club.DB.Param(cmd, "@club", club.ID);

            // All members are loaded once and searched linearly for each K1 row. The cost grows
            // with rows times members.
            ArrayList members = club.loadAllMembers();
            // ret starts empty. The caller gets it empty when the club has no K1 rows or when none
            // of the ids match a loaded member.
            ArrayList ret = new ArrayList();
            // The using block disposes the reader even when the cast or the member search throws.
            using (IDataReader dr = cmd.ExecuteReader()) {
                while (dr.Read()) {
                    // The cast assumes tca2_member holds an int. Any other column type throws
                    // InvalidCastException here.
                    int id = (int)dr["tca2_member"];
                    // Matching is by ID only. For example, K1 rows with member ids 7, 7 and 9,
                    // where only member 7 is loaded, give a list holding that member twice and
                    // nothing for 9.
                    foreach (Member m in members) {
                        if (m.ID == id) {
                            ret.Add(m);
                            // Stops at the first match, so each K1 row adds at most one member.
                            break;
                        }
                    }
                }
            }
            // The list holds the Member objects taken from the loadAllMembers result, not new
            // objects built from the K1 rows.
            return ret;
        }

        /// <summary>
        /// Rebuilds the Arizona 165 return and its member K1s for the current club. It has the
        /// overload with out parameters compute fresh values, and then clears the stored AZ rows
        /// and stores the new ones in one transaction.
        /// </summary>
        public void CalculateReportAZ(
            string ClubName, string EIN, string Street, string City,
            string State, string Zip, DateTime FoundingDate, bool C1,
            string C2_Text, string C3_Text, bool C4, string C5_Text, bool C6,
            string C6_Text, string C7_Text, string C8_Text, string C9_Text,
            bool Amended, Hashtable ssnmembers, Hashtable residents) {

            // These starting values are replaced by the out parameters of the call below.
            C165AZ i165 = new C165AZ();
            // After the call, aK1s is the list passed back through the out parameter. The foreach
            // below treats each entry as C165K1_AZ and throws InvalidCastException for any other
            // type.
            ArrayList aK1s = new ArrayList();


            // The overload with out parameters does the calculation. This method only clears the
            // old rows and saves the result.
            CalculateReportAZ(
                ClubName, EIN, Street, City, State, Zip, FoundingDate, C1,
                C2_Text, C3_Text, C4, C5_Text, C6, C6_Text, C7_Text, C8_Text,
                C9_Text, Amended, ssnmembers, residents, out i165, out aK1s);

            //guardar datos
            using (club.DB.BeginTran()) {
                // The K1 rows are deleted before the 165 row. Both deletes are filtered by club only,
                // so every stored AZ row for this club is removed.
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX10_AZ_K1 " +
                    "              where taz2_club =      @club");
                // The parameter is bound on this command only. The second delete gets a new
                // command and binds the club again.
                club.DB.Param(cmd, "@club", club.ID);
                // The deleted-row count is ignored. A club with no stored AZ rows passes through
                // both deletes and goes straight on to the inserts.
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX10_AZ_165 " +
                    "             where taz1_club =      @club");
                // club.ID is bound again because this is a new command object with no parameters.
                club.DB.Param(cmd, "@club", club.ID);
                // Once both deletes have run, the code below writes the new 165 row first and then
                // one K1 row per entry of aK1s, in list order.
                cmd.ExecuteNonQuery();

                //Insert165_AZ
                Insert165_AZ(i165);
                //K1s
                foreach (C165K1_AZ k in aK1s) {
                    // Each member K1 is inserted inside the same transaction as the 165 row.
                    InsertK1_AZ(k);
                }
                // The commit is reached only if the 165 insert and every K1 insert succeed.
                club.DB.CommitTran();
            }

        }


    }
}
