/*
 * Stores a California 565 return with its attachment rows for the current club, lists the members
 * that have a saved California K1 row, and rebuilds the Arizona 165 return with its K1 schedules.
 * Insert565_CA writes one main row from a C565 object and reads back its identity. Only when that
 * identity is non-zero does it go on to write ATT1 rows from three record lists and ATT2 rows from
 * a fourth. MembersWithK1s_CA matches the member ids stored in the CA K1 table against the club's
 * loaded members. CalculateReportAZ recalculates the AZ forms first, then deletes and re-inserts
 * the club's AZ rows inside one transaction. Every statement here is scoped by club.ID and runs
 * through club.DB.
 */
namespace JalmeTro.ClubAccounting
{
  using System;
  using System.Data;
  using System.Collections;
  using JalmeTro.Data;

  public partial class ReportTaxPrinter2008 : Report
  {
    #region insert CA 565
    /// <summary>
    /// Returns the identity value of the new 565 row, or 0 when none could be read. It only
    /// inserts, so saved CA rows for the club are not removed here. The attachment rows written
    /// afterwards carry only the club id and their own type and line, not this identity.
    /// </summary>
    private int Insert565_CA (ReportTaxPrinter2008.C565 i565)
    {
      // Holds the identity read back from the database, not a count of affected rows. It stays 0
      // if the identity query yields no row, and that 0 decides whether the attachments are
      // written.
      int rows = 0;
      // Columns and values are paired by position in the insert, so the two lists must keep the
      // same order and the same length. Each column tca1_X takes the placeholder @X, so a new
      // field needs a column, a placeholder and a Param call in matching form.
      IDbCommand cmd = club.DB.Cmd ( 
        " insert into " + club.DB.Prefix + "ICA_TAX08_CA_565 (" +
        "       tca1_club," +
        "       tca1_f1_4  ,       tca1_f1_5  ,       tca1_f1_7  ,       tca1_f1_58 ," +
        "       tca1_f1_9  ,       tca1_f1_10 ,       tca1_f1_15 ,       tca1_f1_60 ," +
        ""    +
        "       tca1_f2_201,       tca1_f2_202,       tca1_f2_101,       tca1_f2_18 ," +
        "       tca1_f2_19 ,       tca1_f2_20 ,       tca1_f2_21 ,       tca1_f2_22 ," +
        ""    +
        "       tca1_f3_201,       tca1_f3_202,       tca1_f3_75 ,       tca1_f3_11 ," +
        "       tca1_f3_12 ,       tca1_f3_13 ,       tca1_f3_14 ,       tca1_f3_11c," +
        "       tca1_f3_12c,       tca1_f3_13c,       tca1_f3_14c,       tca1_f3_11t," +
        "       tca1_f3_12t,       tca1_f3_13t,       tca1_f3_14t,        tca1_f3_17 ," +
        "       tca1_f3_18 ,       tca1_f3_19 ,       tca1_f3_20 ,       tca1_f3_21 ," +
        "       tca1_f3_22 ,       tca1_f3_29 ,       tca1_f3_30 ,       tca1_f3_33 ," +
        "       tca1_f3_34 ,       tca1_f3_55 ,       tca1_f3_56 ,       tca1_f3_55c," +
        "       tca1_f3_56c,       tca1_f3_55t,       tca1_f3_56t,       tca1_f3_57 ," +
        "       tca1_f3_58 ,       tca1_f3_103,       tca1_f3_104,       tca1_f3_85 ," +
        "       tca1_f3_86 ,       tca1_f3_91 ,       tca1_f3_92 ,       tca1_f3_91c," +
        "       tca1_f3_92c,       tca1_f3_91t,       tca1_f3_92t,       tca1_f3_93c," +
        "       tca1_f3_94c,       tca1_f3_93t,       tca1_f3_94t,       tca1_f3_95 ," +
        "       tca1_f3_96 ,       tca1_f3_97 ,       tca1_f3_98 ,       tca1_f3_99 ," +
        "       tca1_f3_100,       tca1_f3_101,   " +
        ""    +
        "       tca1_f4_201,       tca1_f4_202,       tca1_f4_1  ,       tca1_f4_2  ," +
        "       tca1_f4_1c ,       tca1_f4_2c ,       tca1_f4_1t ,       tca1_f4_2t ," +
        "       tca1_f4_4  ,       tca1_f4_10 ," +
        ""    +
        "       tca1_c1_1  ,       tca1_c1_3  ,       tca1_c1_7  ,       tca1_c1_2  ," +
        "       tca1_c1_4  ," +
        "       tca1_c2_10 ,       tca1_c2_11 ,       tca1_c2_12 ,       tca1_c2_13 ," +
        "       tca1_c2_14 ,       tca1_c2_15 ,       tca1_c2_16 ,       tca1_c2_17 ," +
        "       tca1_c2_18 ,       tca1_c2_19 ,       tca1_c2_20 ,       tca1_c2_21 ," +
        "       tca1_c2_22 ,       tca1_c2_23 ,       tca1_c2_24 ,       tca1_c2_25 ," +
        "       tca1_c2_26 ,       tca1_c2_27 ,       tca1_c2_28 ,       tca1_c2_29 ," +
        "       tca1_c2_30 ,       tca1_c2_31 ,       tca1_c2_32 ,       tca1_c2_33 ," +
        "       tca1_c2_34 ,       tca1_c2_35 ," +
        "       tca1_c2_40 ,       tca1_c2_41 ,       tca1_c2_42 ,       tca1_c2_43 ," +
        "       tca1_c2_44 ,       tca1_c2_45 ,       tca1_c2_46 ,       tca1_c2_47 ," +
        "       tca1_c2_48 ,       tca1_c2_49 ,       tca1_c2_50 ,       tca1_c2_51 ," +
        "       tca1_c2_52 ,       tca1_c2_53 ,       tca1_c2_54 ," +
        "       tca1_c2_60 ,       tca1_c2_61 ,       tca1_c2_62 ,       tca1_c2_63 ," +
        "       tca1_c2_64 ,       tca1_c2_65 ,       tca1_c2_66 ,       tca1_c2_67 ," +
        "       tca1_c2_68 ,       tca1_c2_69 ,       tca1_c2_70 ,       tca1_c2_71 ," +
        "       tca1_c2_72 ,       tca1_c2_73 ,       tca1_c2_74 ,       tca1_c3_1  ," +
        ""    +
        "       tca1_tf_interest  ,       tca1_gov_interest ," +
        "       tca1_tf_dividend  ,       tca1_gov_dividend " +
        ")  values (" +
        "       @club," +
        "       @f1_4  ,       @f1_5  ,       @f1_7  ,       @f1_58 ," +
        "       @f1_9  ,       @f1_10 ,       @f1_15 ,       @f1_60 ," +
        ""    +
        "       @f2_201,       @f2_202,       @f2_101,       @f2_18 ," +
        "       @f2_19 ,       @f2_20 ,       @f2_21 ,       @f2_22 ," +
        ""    +
        "       @f3_201,       @f3_202,       @f3_75 ,       @f3_11 ," +
        "       @f3_12 ,       @f3_13 ,       @f3_14 ,       @f3_11c," +
        "       @f3_12c,       @f3_13c,       @f3_14c,       @f3_11t," +
        "       @f3_12t,       @f3_13t,       @f3_14t,        @f3_17 ," +
        "       @f3_18 ,       @f3_19 ,       @f3_20 ,       @f3_21 ," +
        "       @f3_22 ,       @f3_29 ,       @f3_30 ,       @f3_33 ," +
        "       @f3_34 ,       @f3_55 ,       @f3_56 ,       @f3_55c," +
        "       @f3_56c,       @f3_55t,       @f3_56t,       @f3_57 ," +
        "       @f3_58 ,       @f3_103,       @f3_104,       @f3_85 ," +
        "       @f3_86 ,       @f3_91 ,       @f3_92 ,       @f3_91c," +
        "       @f3_92c,       @f3_91t,       @f3_92t,       @f3_93c," +
        "       @f3_94c,       @f3_93t,       @f3_94t,       @f3_95 ," +
        "       @f3_96 ,       @f3_97 ,       @f3_98 ,       @f3_99 ," +
        "       @f3_100,       @f3_101,   " +
        ""    +
        "       @f4_201,       @f4_202,       @f4_1  ,       @f4_2  ," +
        "       @f4_1c ,       @f4_2c ,       @f4_1t ,       @f4_2t ," +
        "       @f4_4  ,       @f4_10 ," +
        ""    +
        "       @c1_1  ,       @c1_3  ,       @c1_7  ,       @c1_2  ," +
        "       @c1_4  ," +
        "       @c2_10 ,       @c2_11 ,       @c2_12 ,       @c2_13 ," +
        "       @c2_14 ,       @c2_15 ,       @c2_16 ,       @c2_17 ," +
        "       @c2_18 ,       @c2_19 ,       @c2_20 ,       @c2_21 ," +
        "       @c2_22 ,       @c2_23 ,       @c2_24 ,       @c2_25 ," +
        "       @c2_26 ,       @c2_27 ,       @c2_28 ,       @c2_29 ," +
        "       @c2_30 ,       @c2_31 ,       @c2_32 ,       @c2_33 ," +
        "       @c2_34 ,       @c2_35 ," +
        "       @c2_40 ,       @c2_41 ,       @c2_42 ,       @c2_43 ," +
        "       @c2_44 ,       @c2_45 ,       @c2_46 ,       @c2_47 ," +
        "       @c2_48 ,       @c2_49 ,       @c2_50 ,       @c2_51 ," +
        "       @c2_52 ,       @c2_53 ,       @c2_54 ," +
        "       @c2_60 ,       @c2_61 ,       @c2_62 ,       @c2_63 ," +
        "       @c2_64 ,       @c2_65 ,       @c2_66 ,       @c2_67 ," +
        "       @c2_68 ,       @c2_69 ,       @c2_70 ,       @c2_71 ," +
        "       @c2_72 ,       @c2_73 ,       @c2_74 ,       @c3_1  ," +
        ""    +
        "       @tf_interest  ,       @gov_interest ," +
        "       @tf_dividend  ,       @gov_dividend " +
        ") "
      );
      // Parameters are bound by name, so their order need not follow the column order. Every
      // placeholder in the statement text still needs exactly one Param call, and the club id
      // comes from club.ID rather than from the 565 object.
      club.DB.Param ( cmd, "@club",       club.ID                   );
      // The f1 and f2 text values, like f3_201, f3_202, f4_201 and f4_202, are bound with
      // StringFormat(100). Each other f3 and f4 value uses StringFormat(15), so a new field should
      // take the argument of the group it joins.
      club.DB.Param ( cmd, "@f1_4"      , new StringFormat (100), i565.f1_4 );
      club.DB.Param ( cmd, "@f1_5"      , new StringFormat (100), i565.f1_5 );
      club.DB.Param ( cmd, "@f1_7"      , new StringFormat (100), i565.f1_7 );
      club.DB.Param ( cmd, "@f1_58"     , new StringFormat (100), i565.f1_58 );
      club.DB.Param ( cmd, "@f1_9"      , new StringFormat (100), i565.f1_9 );
      club.DB.Param ( cmd, "@f1_10"     , new StringFormat (100), i565.f1_10 );
      club.DB.Param ( cmd, "@f1_15"     , new StringFormat (100), i565.f1_15 );
      club.DB.Param ( cmd, "@f1_60"     , new StringFormat (100), i565.f1_60 );
      club.DB.Param ( cmd, "@f2_201"    , new StringFormat (100), i565.f2_201 );
      club.DB.Param ( cmd, "@f2_202"    , new StringFormat (100), i565.f2_202 );
      club.DB.Param ( cmd, "@f2_101"    , new StringFormat (100), i565.f2_101 );
      club.DB.Param ( cmd, "@f2_18"     , new StringFormat (100), i565.f2_18 );
      club.DB.Param ( cmd, "@f2_19"     , new StringFormat (100), i565.f2_19 );
      club.DB.Param ( cmd, "@f2_20"     , new StringFormat (100), i565.f2_20 );
      club.DB.Param ( cmd, "@f2_21"     , new StringFormat (100), i565.f2_21 );
      club.DB.Param ( cmd, "@f2_22"     , new StringFormat (100), i565.f2_22 );
      club.DB.Param ( cmd, "@f3_201"    , new StringFormat (100), i565.f3_201 );
      club.DB.Param ( cmd, "@f3_202"    , new StringFormat (100), i565.f3_202 );
      // From f3_75 on, the f3 values switch to StringFormat(15); only f3_201 and f3_202 in this
      // group use 100.
      club.DB.Param ( cmd, "@f3_75"     , new StringFormat (15), i565.f3_75 );
      club.DB.Param ( cmd, "@f3_11"     , new StringFormat (15), i565.f3_11 );
      club.DB.Param ( cmd, "@f3_12"     , new StringFormat (15), i565.f3_12 );
      club.DB.Param ( cmd, "@f3_13"     , new StringFormat (15), i565.f3_13 );
      club.DB.Param ( cmd, "@f3_14"     , new StringFormat (15), i565.f3_14 );
      club.DB.Param ( cmd, "@f3_11c"    , new StringFormat (15), i565.f3_11c );
      club.DB.Param ( cmd, "@f3_12c"    , new StringFormat (15), i565.f3_12c );
      club.DB.Param ( cmd, "@f3_13c"    , new StringFormat (15), i565.f3_13c );
      club.DB.Param ( cmd, "@f3_14c"    , new StringFormat (15), i565.f3_14c );
      club.DB.Param ( cmd, "@f3_11t"    , new StringFormat (15), i565.f3_11t );
      club.DB.Param ( cmd, "@f3_12t"    , new StringFormat (15), i565.f3_12t );
      club.DB.Param ( cmd, "@f3_13t"    , new StringFormat (15), i565.f3_13t );
      club.DB.Param ( cmd, "@f3_14t"    , new StringFormat (15), i565.f3_14t );
      club.DB.Param ( cmd, "@f3_17"     , new StringFormat (15), i565.f3_17 );
      club.DB.Param ( cmd, "@f3_18"     , new StringFormat (15), i565.f3_18 );
      club.DB.Param ( cmd, "@f3_19"     , new StringFormat (15), i565.f3_19 );
      club.DB.Param ( cmd, "@f3_20"     , new StringFormat (15), i565.f3_20 );
      club.DB.Param ( cmd, "@f3_21"     , new StringFormat (15), i565.f3_21 );
      club.DB.Param ( cmd, "@f3_22"     , new StringFormat (15), i565.f3_22 );
      club.DB.Param ( cmd, "@f3_29"     , new StringFormat (15), i565.f3_29 );
      club.DB.Param ( cmd, "@f3_30"     , new StringFormat (15), i565.f3_30 );
      club.DB.Param ( cmd, "@f3_33"     , new StringFormat (15), i565.f3_33 );
      club.DB.Param ( cmd, "@f3_34"     , new StringFormat (15), i565.f3_34 );
      club.DB.Param ( cmd, "@f3_55"     , new StringFormat (15), i565.f3_55 );
      club.DB.Param ( cmd, "@f3_56"     , new StringFormat (15), i565.f3_56 );
      club.DB.Param ( cmd, "@f3_55c"    , new StringFormat (15), i565.f3_55c );
      club.DB.Param ( cmd, "@f3_56c"    , new StringFormat (15), i565.f3_56c );
      club.DB.Param ( cmd, "@f3_55t"    , new StringFormat (15), i565.f3_55t );
      club.DB.Param ( cmd, "@f3_56t"    , new StringFormat (15), i565.f3_56t );
      club.DB.Param ( cmd, "@f3_57"     , new StringFormat (15), i565.f3_57 );
      club.DB.Param ( cmd, "@f3_58"     , new StringFormat (15), i565.f3_58 );
      club.DB.Param ( cmd, "@f3_103"    , new StringFormat (15), i565.f3_103 );
      club.DB.Param ( cmd, "@f3_104"    , new StringFormat (15), i565.f3_104 );
      club.DB.Param ( cmd, "@f3_85"     , new StringFormat (15), i565.f3_85 );
      club.DB.Param ( cmd, "@f3_86"     , new StringFormat (15), i565.f3_86 );
      club.DB.Param ( cmd, "@f3_91"     , new StringFormat (15), i565.f3_91 );
      club.DB.Param ( cmd, "@f3_92"     , new StringFormat (15), i565.f3_92 );
      club.DB.Param ( cmd, "@f3_91c"    , new StringFormat (15), i565.f3_91c );
      club.DB.Param ( cmd, "@f3_92c"    , new StringFormat (15), i565.f3_92c );
      club.DB.Param ( cmd, "@f3_91t"    , new StringFormat (15), i565.f3_91t );
      club.DB.Param ( cmd, "@f3_92t"    , new StringFormat (15), i565.f3_92t );
      club.DB.Param ( cmd, "@f3_93c"    , new StringFormat (15), i565.f3_93c );
      club.DB.Param ( cmd, "@f3_94c"    , new StringFormat (15), i565.f3_94c );
      club.DB.Param ( cmd, "@f3_93t"    , new StringFormat (15), i565.f3_93t );
      club.DB.Param ( cmd, "@f3_94t"    , new StringFormat (15), i565.f3_94t );
      club.DB.Param ( cmd, "@f3_95"     , new StringFormat (15), i565.f3_95 );
      club.DB.Param ( cmd, "@f3_96"     , new StringFormat (15), i565.f3_96 );
      club.DB.Param ( cmd, "@f3_97"     , new StringFormat (15), i565.f3_97 );
      club.DB.Param ( cmd, "@f3_98"     , new StringFormat (15), i565.f3_98 );
      club.DB.Param ( cmd, "@f3_99"     , new StringFormat (15), i565.f3_99 );
      club.DB.Param ( cmd, "@f3_100"    , new StringFormat (15), i565.f3_100 );
      club.DB.Param ( cmd, "@f3_101"    , new StringFormat (15), i565.f3_101 );
      // Both f4_201 and f4_202 go back to StringFormat(100), while the remaining f4 values use 15.
      club.DB.Param ( cmd, "@f4_201"    , new StringFormat (100), i565.f4_201 );
      club.DB.Param ( cmd, "@f4_202"    , new StringFormat (100), i565.f4_202 );
      club.DB.Param ( cmd, "@f4_1"      , new StringFormat (15), i565.f4_1 );
      club.DB.Param ( cmd, "@f4_2"      , new StringFormat (15), i565.f4_2 );
      club.DB.Param ( cmd, "@f4_1c"     , new StringFormat (15), i565.f4_1c );
      club.DB.Param ( cmd, "@f4_2c"     , new StringFormat (15), i565.f4_2c );
      club.DB.Param ( cmd, "@f4_1t"     , new StringFormat (15), i565.f4_1t );
      club.DB.Param ( cmd, "@f4_2t"     , new StringFormat (15), i565.f4_2t );
      club.DB.Param ( cmd, "@f4_4"      , new StringFormat (15), i565.f4_4 );
      club.DB.Param ( cmd, "@f4_10"     , new StringFormat (15), i565.f4_10 );
      // The c1, c2 and c3 values use the Param overload without a StringFormat, so how they are
      // bound depends on that overload and on the type of each field.
      club.DB.Param ( cmd, "@c1_1"  	, i565.c1_1 );
      club.DB.Param ( cmd, "@c1_3"  	, i565.c1_3 );
      club.DB.Param ( cmd, "@c1_7"    , i565.c1_7 );
      club.DB.Param ( cmd, "@c1_2"    , i565.c1_2 );
      club.DB.Param ( cmd, "@c1_4"  	, i565.c1_4 );
      club.DB.Param ( cmd, "@c2_10" 	, i565.c2_10 );
      club.DB.Param ( cmd, "@c2_11" 	, i565.c2_11 );
      club.DB.Param ( cmd, "@c2_12" 	, i565.c2_12 );
      club.DB.Param ( cmd, "@c2_13" 	, i565.c2_13 );
      club.DB.Param ( cmd, "@c2_14" 	, i565.c2_14 );
      club.DB.Param ( cmd, "@c2_15" 	, i565.c2_15 );
      club.DB.Param ( cmd, "@c2_16" 	, i565.c2_16 );
      club.DB.Param ( cmd, "@c2_17" 	, i565.c2_17 );
      club.DB.Param ( cmd, "@c2_18" 	, i565.c2_18 );
      club.DB.Param ( cmd, "@c2_19" 	, i565.c2_19 );
      club.DB.Param ( cmd, "@c2_20" 	, i565.c2_20 );
      club.DB.Param ( cmd, "@c2_21" 	, i565.c2_21 );
      club.DB.Param ( cmd, "@c2_22" 	, i565.c2_22 );
      club.DB.Param ( cmd, "@c2_23" 	, i565.c2_23 );
      club.DB.Param ( cmd, "@c2_24" 	, i565.c2_24 );
      club.DB.Param ( cmd, "@c2_25" 	, i565.c2_25 );
      club.DB.Param ( cmd, "@c2_26" 	, i565.c2_26 );
      club.DB.Param ( cmd, "@c2_27" 	, i565.c2_27 );
      club.DB.Param ( cmd, "@c2_28" 	, i565.c2_28 );
      club.DB.Param ( cmd, "@c2_29" 	, i565.c2_29 );
      club.DB.Param ( cmd, "@c2_30" 	, i565.c2_30 );
      club.DB.Param ( cmd, "@c2_31" 	, i565.c2_31 );
      club.DB.Param ( cmd, "@c2_32" 	, i565.c2_32 );
      club.DB.Param ( cmd, "@c2_33" 	, i565.c2_33 );
      club.DB.Param ( cmd, "@c2_34" 	, i565.c2_34 );
      club.DB.Param ( cmd, "@c2_35" 	, i565.c2_35 );
      club.DB.Param ( cmd, "@c2_40" 	, i565.c2_40 );
      club.DB.Param ( cmd, "@c2_41" 	, i565.c2_41 );
      club.DB.Param ( cmd, "@c2_42" 	, i565.c2_42 );
      club.DB.Param ( cmd, "@c2_43" 	, i565.c2_43 );
      club.DB.Param ( cmd, "@c2_44" 	, i565.c2_44 );
      club.DB.Param ( cmd, "@c2_45" 	, i565.c2_45 );
      club.DB.Param ( cmd, "@c2_46" 	, i565.c2_46 );
      club.DB.Param ( cmd, "@c2_47" 	, i565.c2_47 );
      club.DB.Param ( cmd, "@c2_48" 	, i565.c2_48 );
      club.DB.Param ( cmd, "@c2_49" 	, i565.c2_49 );
      club.DB.Param ( cmd, "@c2_50" 	, i565.c2_50 );
      club.DB.Param ( cmd, "@c2_51" 	, i565.c2_51 );
      club.DB.Param ( cmd, "@c2_52" 	, i565.c2_52 );
      club.DB.Param ( cmd, "@c2_53" 	, i565.c2_53 );
      club.DB.Param ( cmd, "@c2_54" 	, i565.c2_54 );
      club.DB.Param ( cmd, "@c2_60" 	, i565.c2_60 );
      club.DB.Param ( cmd, "@c2_61" 	, i565.c2_61 );
      club.DB.Param ( cmd, "@c2_62" 	, i565.c2_62 );
      club.DB.Param ( cmd, "@c2_63" 	, i565.c2_63 );
      club.DB.Param ( cmd, "@c2_64" 	, i565.c2_64 );
      club.DB.Param ( cmd, "@c2_65" 	, i565.c2_65 );
      club.DB.Param ( cmd, "@c2_66" 	, i565.c2_66 );
      club.DB.Param ( cmd, "@c2_67" 	, i565.c2_67 );
      club.DB.Param ( cmd, "@c2_68" 	, i565.c2_68 );
      club.DB.Param ( cmd, "@c2_69" 	, i565.c2_69 );
      club.DB.Param ( cmd, "@c2_70" 	, i565.c2_70 );
      club.DB.Param ( cmd, "@c2_71" 	, i565.c2_71 );
      club.DB.Param ( cmd, "@c2_72" 	, i565.c2_72 );
      club.DB.Param ( cmd, "@c2_73" 	, i565.c2_73 );
      club.DB.Param ( cmd, "@c2_74" 	, i565.c2_74 );
      club.DB.Param ( cmd, "@c3_1"  	, i565.c3_1 );
      // These four values are bound in a different order from their columns: interest, dividend,
      // then the government pair. This is harmless because binding is by name.
      club.DB.Param ( cmd, "@tf_interest" ,     new StringFormat(15) , i565.tf_interest );
      club.DB.Param ( cmd, "@tf_dividend" ,     new StringFormat(15) , i565.tf_dividend );
      club.DB.Param ( cmd, "@gov_interest" ,     new StringFormat(15) , i565.gov_interest );
      club.DB.Param ( cmd, "@gov_dividend" ,     new StringFormat(15) , i565.gov_dividend );
      // The main row must be executed before the identity query, since the query reads the
      // identity this insert produced.
      cmd.ExecuteNonQuery();
      // The SQL Server @@IDENTITY query runs as a separate command right after the insert, so
      // nothing else may insert on the same connection between the two. The value is read through
      // its string form; for example an identity of 42 gives "42" and then 42, and a value that is
      // not an integer makes int.Parse throw.
      using (IDataReader res = club.DB.Cmd ( "select      @@IDENTITY").ExecuteReader()) {
        if (res.Read ()) {
          rows = int.Parse(res[0].ToString ());
        }
      }
      // When no identity was read, the method returns 0 without writing any attachment rows. The
      // main insert above has already executed by then.
      if (rows == 0)
        return 0;

      // --------------------------------
      // Attachment 565 ATT1
      // --------------------------------
      cmd = club.DB.Cmd(
          " insert into " + club.DB.Prefix + "ICA_TAX08_CA_565_ATT1 (" +
          "    tca5_club," +
          "    tca5_type," +
          "    tca5_line, " +
          "	tca5_a, " +
          "	tca5_b, " +
          "	tca5_c" +
          ")  values (" +
          "   @club," +
          "    @type," +
          "    @line, " +
          "	@a, " +
          "	@b, " +
          "	@c" +
          ") "
      );

      // The record variables are reused across the loops below. Each list entry is cast
      // explicitly, so an entry of another type throws InvalidCastException and stops the
      // remaining inserts.
      ReportTaxPrinter2008.C565aux1record auxrecord = null;
      ReportTaxPrinter2008.C565aux2record auxrecord2 = null;
      
      for (int i = 0; i < i565.i4f.records.Count; i++)
      {
        auxrecord = (ReportTaxPrinter2008.C565aux1record)i565.i4f.records[i];

        // One command object serves every iteration, so its parameters are cleared before binding
        // again. This way each execution carries only the current record's values.
        cmd.Parameters.Clear();

        club.DB.Param(cmd, "@club", club.ID);
        // The type value tells the three source lists apart in the shared ATT1 table: 0 for i4f, 1
        // for i10 and 2 for i22. Line numbering restarts for each type, so a row is identified by
        // type and line together.
        club.DB.Param(cmd, "@type", (byte)0);
        club.DB.Param(cmd, "@line", i + 1);
        // In ATT1 rows, a is bound with StringFormat(25), and b and c with StringFormat(50); all
        // three loops use the same arguments.
        club.DB.Param(cmd, "@a", new StringFormat(25), auxrecord.a);
        club.DB.Param(cmd, "@b", new StringFormat(50), auxrecord.b);
        club.DB.Param(cmd, "@c", new StringFormat(50), auxrecord.c);

        cmd.ExecuteNonQuery();
      }
      // Records from i10 get type 1 and their own line numbers starting at 1, while the same ATT1
      // command and parameter layout are used.
      for (int i = 0; i < i565.i10.records.Count; i++)
      {
        auxrecord = (ReportTaxPrinter2008.C565aux1record)i565.i10.records[i];

        cmd.Parameters.Clear();

        club.DB.Param(cmd, "@club", club.ID);
        club.DB.Param(cmd, "@type", (byte)1);
        club.DB.Param(cmd, "@line", i + 1);
        club.DB.Param(cmd, "@a", new StringFormat(25), auxrecord.a);
        club.DB.Param(cmd, "@b", new StringFormat(50), auxrecord.b);
        club.DB.Param(cmd, "@c", new StringFormat(50), auxrecord.c);

        cmd.ExecuteNonQuery();
      }
      // Records from i22 get type 2, numbered from 1 the same way.
      for (int i = 0; i < i565.i22.records.Count; i++)
      {
        auxrecord = (ReportTaxPrinter2008.C565aux1record)i565.i22.records[i];

        cmd.Parameters.Clear();

        club.DB.Param(cmd, "@club", club.ID);
        club.DB.Param(cmd, "@type", (byte)2);
        club.DB.Param(cmd, "@line", i + 1);
        club.DB.Param(cmd, "@a", new StringFormat(25), auxrecord.a);
        club.DB.Param(cmd, "@b", new StringFormat(50), auxrecord.b);
        club.DB.Param(cmd, "@c", new StringFormat(50), auxrecord.c);

        cmd.ExecuteNonQuery();
      }
      // --------------------------------
      // Attachment 565 ATT2
      // --------------------------------
      cmd = club.DB.Cmd(
          " insert into " + club.DB.Prefix + "ICA_TAX08_CA_565_ATT2 (" +
          "    tca6_club," +
          "    tca6_line, " +
          "	tca6_a, " +
          "	tca6_b, " +
          "	tca6_c, " +
          "	tca6_d, " +
          "	tca6_e, " +
          "	tca6_f" +
          ")  values (" +
          "   @club," +
          "    @line, " +
          "	@a, " +
          "	@b, " +
          "	@c, " +
          "	@d, " +
          "	@e, " +
          "	@f" +
          ") "
      );
      // ATT2 has no type column, so only the i23 list feeds it, and line is again the 1-based list
      // position.
      for (int i = 0; i < i565.i23.records.Count; i++)
      {
        // Entries of i23 must be C565aux2record, which is a different record class from the one
        // the ATT1 lists hold.
        auxrecord2 = (ReportTaxPrinter2008.C565aux2record)i565.i23.records[i];

        cmd.Parameters.Clear();

        club.DB.Param(cmd, "@club", club.ID);
        club.DB.Param(cmd, "@line", i + 1);
        // In ATT2 rows, a uses StringFormat(15), b uses 50, and c through f use 30.
        club.DB.Param(cmd, "@a", new StringFormat(15), auxrecord2.a);
        club.DB.Param(cmd, "@b", new StringFormat(50), auxrecord2.b);
        club.DB.Param(cmd, "@c", new StringFormat(30), auxrecord2.c);
        club.DB.Param(cmd, "@d", new StringFormat(30), auxrecord2.d);
        club.DB.Param(cmd, "@e", new StringFormat(30), auxrecord2.e);
        club.DB.Param(cmd, "@f", new StringFormat(30), auxrecord2.f);

        cmd.ExecuteNonQuery();
      }

      // The result is the main row's identity, not the number of rows written; attachment inserts
      // do not change it.
      return rows;
    }// end of insert
    #endregion
    #region members with K1 CA
    /// <summary>
    /// Returns the club's Member objects whose ID equals a tca2_member value in its CA K1 rows, in
    /// the order the reader returns those rows; the query has no ORDER BY. A member id that appears
    /// twice yields the same member twice, an id with no loaded member is skipped, and a club with
    /// no K1 rows gives an empty list.
    /// </summary>
    public ArrayList MembersWithK1s_CA ()
    {
      ArrayList m_members;
      // The club id is passed as a parameter rather than joined into the statement text.
      IDbCommand cmd = club.DB.Cmd (
      " select tca2_member " +
      "   from " + club.DB.Prefix + "ICA_TAX08_CA_K1 " +
      "  where tca2_club =     " + " @club "
      );
      club.DB.Param (cmd, "@club", club.ID);
      // Members are loaded once, and every K1 row is matched by a linear scan of this list, so the
      // cost grows with K1 rows times members.
      m_members = club.loadAllMembers ();
      ArrayList res = new ArrayList ();
      using (IDataReader r = cmd.ExecuteReader ()) {
        int member = -1;
        while (r.Read ()) {
          // The cast expects the column to come back as an int, and a value of another type
          // throws. Setting member to -1 beforehand has no effect on matching, because each row
          // assigns it before use.
          member = (int)r ["tca2_member"];
          foreach (Member m in m_members) {
            if (m.ID == member) {
              res.Add (m);
              // The scan stops at the first member with a matching ID, so each K1 row adds at most
              // one entry.
              break;
            }
          }
        }
      }
      return res;
    }// end of MembersWithK1s_CA
    #endregion
    #region calculate report AZ
    /// <summary>
    /// Rebuilds the AZ 165 return and its K1 schedules for this club. The forms are recalculated
    /// by the overload with out parameters; then any saved ones are deleted and the results are
    /// inserted, in one transaction.
    /// </summary>
    public void CalculateReportAZ (
      string ClubName,                                 // (1)
      string EIN,                                      // (2)
      string Street, string City, string State, string Zip, // residence adress
      DateTime FoundingDate,                           // (4) formation date of entity
      Boolean C1,                                      // (6) ...
      string C2_Text,                                  // (7)
      string C3_Text,                                  // desciption of entities activities
      bool C4,                                         // exempt entity
      string C5_Text,                                  // linkage to exempt org
      bool C6, string C6_Text,                         // (10) (11) reported as exempt entity
      string C7_Text,                                  // real estate
      string C8_Text,                                  // lease agreements
      string C9_Text,                                  // code section (only if C6 is true)
      bool Amended,
      Hashtable ssnmembers, Hashtable residents        // SSN and STATE RESIDENCE
    )
    {
      ReportTaxPrinter2008.C165AZ c165Report = new ReportTaxPrinter2008.C165AZ ();
      ArrayList K1_AZ = new ArrayList ();

      // The overload fills c165Report and K1_AZ through its out parameters. Nothing is written
      // before it returns, so if it throws, the saved AZ rows stay as they were.
      CalculateReportAZ (
        ClubName,                   // (1)
        EIN,                        // (2)
        Street, City, State, Zip,   // residence adress
        FoundingDate,               // (4) formation date of entity
        C1,                         // (6) ...
        C2_Text,                    // (7)
        C3_Text,                    // desciption of entities activities
        C4,                         // exempt entity
        C5_Text,                    // linkage to exempt org
        C6, C6_Text,                // (10) (11) reported as exempt entity
        C7_Text,                    // real estate
        C8_Text,                    // lease agreements
        C9_Text,                    // code section (only if C6 is true)
        Amended,
        ssnmembers, residents,      // SSN and STATE RESIDENCE
        out c165Report, 
        out K1_AZ
      );
      
      // --------------------------------
      // insert the reference of form
      // --------------------------------
      using (IDisposable tr = club.DB.BeginTran()) {
        // --------------------------------
        // Delete report from AZ 165
        // --------------------------------
        // delete K1
        IDbCommand cmd = club.DB.Cmd (
         " delete from " + club.DB.Prefix + "ICA_TAX08_AZ_K1 " +
         "              where taz2_club =    " + " @club "
        );
        // Every saved AZ K1 row for this club is deleted first, so the rebuilt return is never
        // mixed with K1s from an earlier calculation.
        club.DB.Param (cmd, "@club", club.ID);
        cmd.ExecuteNonQuery ();
        // delete 165
        cmd = club.DB.Cmd (
         " delete from " + club.DB.Prefix + "ICA_TAX08_AZ_165 " +
         "             where taz1_club =     " + " @club "
        );
        // The club's saved 165 rows are deleted the same way, scoped only by club id, before the
        // new one is inserted.
        club.DB.Param (cmd, "@club", club.ID);
        cmd.ExecuteNonQuery ();
        // --------------------------------
        // --------------------------------

        Insert165_AZ (c165Report);
        // K1 rows are inserted after the 165 row, one per element of the list, and each element
        // must be a C165K1_AZ or the foreach cast throws.
        foreach (ReportTaxPrinter2008.C165K1_AZ k1 in K1_AZ) {
          InsertK1_AZ (k1);
        }
        // The commit is reached only if every delete and insert above returned without throwing.
        // An exception skips it and leaves the using block, which disposes the transaction object.
        club.DB.CommitTran ();
      }
      // --------------------------------
      // --------------------------------
    }
    #endregion calculate report AZ
  }
}
