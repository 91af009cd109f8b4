/*
 * Reads and writes a club's stored California tax figures for one report class. Each getter runs a
 * parameterised query against a table named with club.DB.Prefix and filtered by club.ID, and
 * copies the first matching row into a new form object. Where the form has attached line items, it
 * then runs a second query ordered by line number and routes each row into the right list by a
 * type code. InsertSchedD_CA writes Schedule D as one header row plus numbered attachment rows,
 * the same layout getSchedD_CA reads back. AlreadyGenerated_CA only tests whether a 565 row exists
 * for the club, and all methods share the club field for connection, prefix and ID.
 */
#region _using Block
using System.Data;
#endregion

namespace JalmeTro.ClubAccounting {
  public partial class ReportTaxPrinter2007 : Report {
    /// <summary>
    /// Returns the K-1 figures for one member of the current club. Only the first row matching both
    /// club.ID and MemberID is copied. If none matches, the new C565K1 comes back exactly as its
    /// constructor left it, so the return value alone does not show whether a row was found.
    /// </summary>
    public C565K1 get565K1_CA(int MemberID) {
      IDbCommand Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_K1
  where tca2_club =      @club and tca2_member=@member");
      // Values are bound as parameters rather than concatenated into the SQL; only the table
      // prefix is spliced into the text.
      club.DB.Param(Command, "@club", club.ID);
      club.DB.Param(Command, "@member", MemberID);

      C565K1 tempReport = new C565K1();
      // The using block disposes the reader even when one of the casts below throws.
      using (IDataReader reader = Command.ExecuteReader()) {
        if (reader.Read()) {
          // Each direct cast unboxes the column value, so every column read here must be non-null
          // and of the matching type. A DBNull value makes the cast throw InvalidCastException,
          // and the method fails instead of returning a partly filled object.
          tempReport.f1_4 = (string)reader["tca2_f1_4"];
          tempReport.f1_5 = (string)reader["tca2_f1_5"];
          tempReport.f1_6 = (string)reader["tca2_f1_6"];
          tempReport.f1_7 = (string)reader["tca2_f1_7"];
          tempReport.f1_8 = (string)reader["tca2_f1_8"];
          tempReport.f1_9 = (string)reader["tca2_f1_9"];
          tempReport.f1_10 = (string)reader["tca2_f1_10"];
          tempReport.f1_11 = (string)reader["tca2_f1_11"];
          tempReport.f1_12 = (string)reader["tca2_f1_12"];
          tempReport.f1_13 = (string)reader["tca2_f1_13"];
          tempReport.f1_14 = (string)reader["tca2_f1_14"];
          tempReport.f1_15 = (string)reader["tca2_f1_15"];
          tempReport.f1_16 = (string)reader["tca2_f1_16"];
          tempReport.f1_17 = (string)reader["tca2_f1_17"];
          tempReport.f1_18 = (string)reader["tca2_f1_18"];
          tempReport.f1_33 = (string)reader["tca2_f1_33"];
          tempReport.f1_34 = (string)reader["tca2_f1_34"];
          tempReport.f1_33c = (string)reader["tca2_f1_33c"];
          tempReport.f1_34c = (string)reader["tca2_f1_34c"];
          tempReport.f1_33t = (string)reader["tca2_f1_33t"];
          tempReport.f1_34t = (string)reader["tca2_f1_34t"];
          tempReport.f1_36 = (string)reader["tca2_f1_36"];
          tempReport.f1_37 = (string)reader["tca2_f1_37"];
          tempReport.f1_38 = (string)reader["tca2_f1_38"];
          tempReport.f1_39 = (string)reader["tca2_f1_39"];
          tempReport.f1_43 = (string)reader["tca2_f1_43"];
          tempReport.f1_45 = (string)reader["tca2_f1_45"];
          tempReport.f1_47 = (string)reader["tca2_f1_47"];

          tempReport.f2_2 = (string)reader["tca2_f2_2"];
          tempReport.f2_2c = (string)reader["tca2_f2_2c"];
          tempReport.f2_2t = (string)reader["tca2_f2_2t"];
          tempReport.f2_3 = (string)reader["tca2_f2_3"];
          tempReport.f2_15 = (string)reader["tca2_f2_15"];
          tempReport.f2_14 = (string)reader["tca2_f2_14"];
          tempReport.f2_23 = (string)reader["tca2_f2_23"];
          tempReport.f2_27 = (string)reader["tca2_f2_27"];
          tempReport.f2_27c = (string)reader["tca2_f2_27c"];
          tempReport.f2_27t = (string)reader["tca2_f2_27t"];
          tempReport.f2_28c = (string)reader["tca2_f2_28c"];
          tempReport.f2_28t = (string)reader["tca2_f2_28t"];
          tempReport.f2_29 = (string)reader["tca2_f2_29"];
          tempReport.f2_30 = (string)reader["tca2_f2_30"];
          tempReport.f2_31 = (string)reader["tca2_f2_31"];
          tempReport.userName = (string)reader["tca2_username"];

          // Flag columns are unboxed to bool, so the provider must return them as boolean values,
          // not as integers.
          tempReport.c1_1 = (bool)reader["tca2_c1_1"];
          tempReport.c1_2 = (bool)reader["tca2_c1_2"];
          tempReport.c1_3 = (bool)reader["tca2_c1_3"];
          tempReport.c1_4 = (bool)reader["tca2_c1_4"];
          tempReport.c1_5 = (bool)reader["tca2_c1_5"];
          tempReport.c1_7 = (bool)reader["tca2_c1_7"];
          tempReport.c1_8 = (bool)reader["tca2_c1_8"];

          tempReport.c2_1 = (bool)reader["tca2_c2_1"];
        }
      }

      return tempReport;
    }

    /// <summary>
    /// Builds the Schedule D object in two passes: first the club's header row, then all attachment
    /// rows, which are split into short-term and long-term lists.
    /// </summary>
    public CSchedD getSchedD_CA() {
      IDbCommand Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_SCHED_D
  where tca3_club =      @club");
      club.DB.Param(Command, "@club", club.ID);

      CSchedD tempSchedD = new CSchedD();
      // If the club has several header rows, only the first returned is copied.
      using (IDataReader reader = Command.ExecuteReader()) {
        if (reader.Read()) {
          tempSchedD.club_name = (string)reader["tca3_club_name"];
          tempSchedD.tin0 = (string)reader["tca3_tin0"];
          tempSchedD.tin1 = (string)reader["tca3_tin1"];
          // The combined label is derived here, not stored. For example, club_name "Oak", tin0
          // "12" and tin1 "3456789" give "Oak, 12-3456789". It is built only when a header row
          // exists; otherwise club_name_ein keeps its constructor value.
          tempSchedD.club_name_ein = tempSchedD.club_name + ", " + tempSchedD.tin0 + "-" + tempSchedD.tin1;
          tempSchedD.stcg_all = (string)reader["tca3_stcg_all"];
          tempSchedD.ltcg_all = (string)reader["tca3_ltcg_all"];
          tempSchedD.gain_dis = (string)reader["tca3_gain_dis"];
          tempSchedD.gains_all = (string)reader["tca3_gains_all"];
        }
      }

      // Command is replaced by a new command only after the first reader has been disposed, so the
      // two queries never have readers open at the same time.
      Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_SCHED_D_ATT
  where tca4_club =      @club
  order by tca4_line");
      club.DB.Param(Command, "@club", club.ID);

      using (IDataReader reader = Command.ExecuteReader()) {
        while (reader.Read()) {
          // The unboxing cast needs the column to arrive as a byte. A row whose type matches
          // neither constant is skipped silently.
          byte type = (byte)reader["tca4_type"];
          if (type == TAccount.DIST_US_STCG)
            tempSchedD.addStcgRecord((string)reader["tca4_a"], (string)reader["tca4_b"], (string)reader["tca4_c"], (string)reader["tca4_d"], (string)reader["tca4_e"], (string)reader["tca4_f"]);
          else if (type == TAccount.DIST_US_LTCG)
            tempSchedD.addLtcgRecord((string)reader["tca4_a"], (string)reader["tca4_b"], (string)reader["tca4_c"], (string)reader["tca4_d"], (string)reader["tca4_e"], (string)reader["tca4_f"]);
        }
      }

      return tempSchedD;
    }

    /// <summary>
    /// Reads the 565 form for the current club: one main row, then two attachment tables that fill
    /// i4f, i10, i22 and i23.
    /// </summary>
    public C565 get565_CA() {
      IDbCommand Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_565
  where tca1_club =      @club");
      club.DB.Param(Command, "@club", club.ID);

      C565 tempReport = new C565();
      using (IDataReader reader = Command.ExecuteReader()) {
        if (reader.Read()) {
          tempReport.f1_4 = (string)reader["tca1_f1_4"];
          tempReport.f1_5 = (string)reader["tca1_f1_5"];
          tempReport.f1_7 = (string)reader["tca1_f1_7"];
          tempReport.f1_58 = (string)reader["tca1_f1_58"];
          tempReport.f1_9 = (string)reader["tca1_f1_9"];
          tempReport.f1_10 = (string)reader["tca1_f1_10"];
          tempReport.f1_15 = (string)reader["tca1_f1_15"];
          tempReport.f1_60 = (string)reader["tca1_f1_60"];
          tempReport.f2_201 = (string)reader["tca1_f2_201"];
          tempReport.f2_202 = (string)reader["tca1_f2_202"];
          tempReport.f2_101 = (string)reader["tca1_f2_101"];
          tempReport.f2_18 = (string)reader["tca1_f2_18"];
          tempReport.f2_19 = (string)reader["tca1_f2_19"];
          tempReport.f2_20 = (string)reader["tca1_f2_20"];
          tempReport.f2_21 = (string)reader["tca1_f2_21"];
          tempReport.f2_22 = (string)reader["tca1_f2_22"];
          tempReport.f3_201 = (string)reader["tca1_f3_201"];
          tempReport.f3_202 = (string)reader["tca1_f3_202"];
          tempReport.f3_75 = (string)reader["tca1_f3_75"];
          tempReport.f3_11 = (string)reader["tca1_f3_11"];
          tempReport.f3_12 = (string)reader["tca1_f3_12"];
          tempReport.f3_13 = (string)reader["tca1_f3_13"];
          tempReport.f3_14 = (string)reader["tca1_f3_14"];
          tempReport.f3_11c = (string)reader["tca1_f3_11c"];
          tempReport.f3_12c = (string)reader["tca1_f3_12c"];
          tempReport.f3_13c = (string)reader["tca1_f3_13c"];
          tempReport.f3_14c = (string)reader["tca1_f3_14c"];
          tempReport.f3_11t = (string)reader["tca1_f3_11t"];
          tempReport.f3_12t = (string)reader["tca1_f3_12t"];
          tempReport.f3_13t = (string)reader["tca1_f3_13t"];
          tempReport.f3_14t = (string)reader["tca1_f3_14t"];
          tempReport.f3_17 = (string)reader["tca1_f3_17"];
          tempReport.f3_18 = (string)reader["tca1_f3_18"];
          tempReport.f3_19 = (string)reader["tca1_f3_19"];
          tempReport.f3_20 = (string)reader["tca1_f3_20"];
          tempReport.f3_21 = (string)reader["tca1_f3_21"];
          tempReport.f3_22 = (string)reader["tca1_f3_22"];
          tempReport.f3_29 = (string)reader["tca1_f3_29"];
          tempReport.f3_30 = (string)reader["tca1_f3_30"];
          tempReport.f3_33 = (string)reader["tca1_f3_33"];
          tempReport.f3_34 = (string)reader["tca1_f3_34"];
          tempReport.f3_55 = (string)reader["tca1_f3_55"];
          tempReport.f3_56 = (string)reader["tca1_f3_56"];
          tempReport.f3_55c = (string)reader["tca1_f3_55c"];
          tempReport.f3_56c = (string)reader["tca1_f3_56c"];
          tempReport.f3_55t = (string)reader["tca1_f3_55t"];
          tempReport.f3_56t = (string)reader["tca1_f3_56t"];
          tempReport.f3_57 = (string)reader["tca1_f3_57"];
          tempReport.f3_58 = (string)reader["tca1_f3_58"];
          tempReport.f3_103 = (string)reader["tca1_f3_103"];
          tempReport.f3_104 = (string)reader["tca1_f3_104"];
          tempReport.f3_85 = (string)reader["tca1_f3_85"];
          tempReport.f3_86 = (string)reader["tca1_f3_86"];
          tempReport.f3_91 = (string)reader["tca1_f3_91"];
          tempReport.f3_92 = (string)reader["tca1_f3_92"];
          tempReport.f3_91c = (string)reader["tca1_f3_91c"];
          tempReport.f3_92c = (string)reader["tca1_f3_92c"];
          tempReport.f3_91t = (string)reader["tca1_f3_91t"];
          tempReport.f3_92t = (string)reader["tca1_f3_92t"];
          tempReport.f3_93c = (string)reader["tca1_f3_93c"];
          tempReport.f3_94c = (string)reader["tca1_f3_94c"];
          tempReport.f3_93t = (string)reader["tca1_f3_93t"];
          tempReport.f3_94t = (string)reader["tca1_f3_94t"];
          tempReport.f3_95 = (string)reader["tca1_f3_95"];
          tempReport.f3_96 = (string)reader["tca1_f3_96"];
          tempReport.f3_97 = (string)reader["tca1_f3_97"];
          tempReport.f3_98 = (string)reader["tca1_f3_98"];
          tempReport.f3_99 = (string)reader["tca1_f3_99"];
          tempReport.f3_100 = (string)reader["tca1_f3_100"];
          tempReport.f3_101 = (string)reader["tca1_f3_101"];
          tempReport.f4_201 = (string)reader["tca1_f4_201"];
          tempReport.f4_202 = (string)reader["tca1_f4_202"];
          tempReport.f4_1 = (string)reader["tca1_f4_1"];
          tempReport.f4_2 = (string)reader["tca1_f4_2"];
          tempReport.f4_1c = (string)reader["tca1_f4_1c"];
          tempReport.f4_2c = (string)reader["tca1_f4_2c"];
          tempReport.f4_1t = (string)reader["tca1_f4_1t"];
          tempReport.f4_2t = (string)reader["tca1_f4_2t"];
          tempReport.f4_4 = (string)reader["tca1_f4_4"];
          tempReport.f4_10 = (string)reader["tca1_f4_10"];

          tempReport.tf_interest = (string)reader["tca1_tf_interest"];
          tempReport.gov_interest = (string)reader["tca1_gov_interest"];
          tempReport.tf_dividend = (string)reader["tca1_tf_dividend"];
          tempReport.gov_dividend = (string)reader["tca1_gov_dividend"];

          // As in the K-1 reader, every flag column must be a non-null boolean, or the cast throws
          // and nothing is returned.
          tempReport.c1_1 = (bool)reader["tca1_c1_1"];
          tempReport.c1_3 = (bool)reader["tca1_c1_3"];
          tempReport.c1_7 = (bool)reader["tca1_c1_7"];
          tempReport.c1_2 = (bool)reader["tca1_c1_2"];
          tempReport.c1_4 = (bool)reader["tca1_c1_4"];

          tempReport.c2_10 = (bool)reader["tca1_c2_10"];
          tempReport.c2_11 = (bool)reader["tca1_c2_11"];
          tempReport.c2_12 = (bool)reader["tca1_c2_12"];
          tempReport.c2_13 = (bool)reader["tca1_c2_13"];
          tempReport.c2_14 = (bool)reader["tca1_c2_14"];
          tempReport.c2_15 = (bool)reader["tca1_c2_15"];
          tempReport.c2_16 = (bool)reader["tca1_c2_16"];
          tempReport.c2_17 = (bool)reader["tca1_c2_17"];
          tempReport.c2_18 = (bool)reader["tca1_c2_18"];
          tempReport.c2_19 = (bool)reader["tca1_c2_19"];
          tempReport.c2_20 = (bool)reader["tca1_c2_20"];
          tempReport.c2_21 = (bool)reader["tca1_c2_21"];
          tempReport.c2_22 = (bool)reader["tca1_c2_22"];
          tempReport.c2_23 = (bool)reader["tca1_c2_23"];
          tempReport.c2_24 = (bool)reader["tca1_c2_24"];
          tempReport.c2_25 = (bool)reader["tca1_c2_25"];
          tempReport.c2_26 = (bool)reader["tca1_c2_26"];
          tempReport.c2_27 = (bool)reader["tca1_c2_27"];
          tempReport.c2_28 = (bool)reader["tca1_c2_28"];
          tempReport.c2_29 = (bool)reader["tca1_c2_29"];
          tempReport.c2_30 = (bool)reader["tca1_c2_30"];
          tempReport.c2_31 = (bool)reader["tca1_c2_31"];
          tempReport.c2_32 = (bool)reader["tca1_c2_32"];
          tempReport.c2_33 = (bool)reader["tca1_c2_33"];
          tempReport.c2_34 = (bool)reader["tca1_c2_34"];
          tempReport.c2_35 = (bool)reader["tca1_c2_35"];
          tempReport.c2_40 = (bool)reader["tca1_c2_40"];
          tempReport.c2_41 = (bool)reader["tca1_c2_41"];
          tempReport.c2_42 = (bool)reader["tca1_c2_42"];
          tempReport.c2_43 = (bool)reader["tca1_c2_43"];
          tempReport.c2_44 = (bool)reader["tca1_c2_44"];
          tempReport.c2_45 = (bool)reader["tca1_c2_45"];
          tempReport.c2_46 = (bool)reader["tca1_c2_46"];
          tempReport.c2_47 = (bool)reader["tca1_c2_47"];
          tempReport.c2_48 = (bool)reader["tca1_c2_48"];
          tempReport.c2_49 = (bool)reader["tca1_c2_49"];
          tempReport.c2_50 = (bool)reader["tca1_c2_50"];
          tempReport.c2_51 = (bool)reader["tca1_c2_51"];
          tempReport.c2_52 = (bool)reader["tca1_c2_52"];
          tempReport.c2_53 = (bool)reader["tca1_c2_53"];
          tempReport.c2_54 = (bool)reader["tca1_c2_54"];
          tempReport.c2_60 = (bool)reader["tca1_c2_60"];
          tempReport.c2_61 = (bool)reader["tca1_c2_61"];
          tempReport.c2_62 = (bool)reader["tca1_c2_62"];
          tempReport.c2_63 = (bool)reader["tca1_c2_63"];
          tempReport.c2_64 = (bool)reader["tca1_c2_64"];
          tempReport.c2_65 = (bool)reader["tca1_c2_65"];
          tempReport.c2_66 = (bool)reader["tca1_c2_66"];
          tempReport.c2_67 = (bool)reader["tca1_c2_67"];
          tempReport.c2_68 = (bool)reader["tca1_c2_68"];
          tempReport.c2_69 = (bool)reader["tca1_c2_69"];
          tempReport.c2_70 = (bool)reader["tca1_c2_70"];
          tempReport.c2_71 = (bool)reader["tca1_c2_71"];
          tempReport.c2_72 = (bool)reader["tca1_c2_72"];
          tempReport.c2_73 = (bool)reader["tca1_c2_73"];
          tempReport.c2_74 = (bool)reader["tca1_c2_74"];

          tempReport.c3_1 = (bool)reader["tca1_c3_1"];
        }
      }

      // One chained assignment gives all four attachment objects the same label: f4_201 and f4_202
      // joined by a comma and a space. It runs after the main reader closes, whether or not a row
      // was found. So i10, i22, i23 and i4f must be non-null, and with no row the label is built
      // from whatever f4_201 and f4_202 the constructor set.
      tempReport.i10.clubName = tempReport.i22.clubName = tempReport.i23.clubName = tempReport.i4f.clubName = tempReport.f4_201 + ", " + tempReport.f4_202;

      Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_565_ATT1
  where tca5_club =      @club
  order by tca5_line ");
      club.DB.Param(Command, "@club", club.ID);

      using (IDataReader reader = Command.ExecuteReader()) {
        while (reader.Read()) {
          // Type codes 0, 1 and 2 send the row to i4f, i10 and i22 respectively; any other code is
          // skipped. Rows keep tca5_line order within each target.
          byte type = (byte)reader["tca5_type"];
          if (type == 0)
            tempReport.i4f.addRecord((string)reader["tca5_a"], (string)reader["tca5_b"], (string)reader["tca5_c"]);
          else if (type == 1)
            tempReport.i10.addRecord((string)reader["tca5_a"], (string)reader["tca5_b"], (string)reader["tca5_c"]);
          else if (type == 2)
            tempReport.i22.addRecord((string)reader["tca5_a"], (string)reader["tca5_b"], (string)reader["tca5_c"]);
        }
      }

      Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_565_ATT2
  where tca6_club =      @club
  order by tca6_line ");
      club.DB.Param(Command, "@club", club.ID);

      using (IDataReader reader = Command.ExecuteReader()) {
        while (reader.Read()) {
          // Every row of the second attachment table goes to i23 with six columns, in tca6_line
          // order; this table has no type column to route on.
          tempReport.i23.addRecord((string)reader["tca6_a"], (string)reader["tca6_b"], (string)reader["tca6_c"], (string)reader["tca6_d"], (string)reader["tca6_e"], (string)reader["tca6_f"]);
        }
      }
      return tempReport;
    }

    /// <summary>
    /// Returns true as soon as the club has at least one 565 row, and returning from inside the
    /// using block still disposes the reader. Only the 565 table is checked, not the Schedule D or
    /// K-1 tables.
    /// </summary>
    public bool AlreadyGenerated_CA() {
      IDbCommand Command = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX07_CA_565
  where tca1_club =      @club");
      club.DB.Param(Command, "@club", club.ID);
      using (IDataReader reader = Command.ExecuteReader()) {
        if (reader.Read()) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Writes the Schedule D object in the layout getSchedD_CA reads back: one header row, then one
    /// attachment row per record. club_name_ein is not written, because the reader rebuilds it from
    /// the name and tin parts.
    /// </summary>
    private void InsertSchedD_CA(CSchedD SchedD) {
      IDbCommand Command = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX07_CA_SCHED_D (
    tca3_club,	
	tca3_club_name,	
	tca3_tin0,	
	tca3_tin1,	
	tca3_stcg_all,
	tca3_ltcg_all,	
	tca3_gains_all,
	tca3_gain_dis)
values (
        @club, 
	@club_name,	
	@tin0,	
	@tin1,	
	@stcg_all,	
	@ltcg_all, 	
	@gains_all,
	@gain_dis)
");
      club.DB.Param(Command, "@club", club.ID);
      // The StringFormat arguments set the declared parameter lengths: 200 for the name, 15 and 30
      // for the two tin parts, and 15 for each amount.
      club.DB.Param(Command, "@club_name", new JalmeTro.Data.StringFormat(200), SchedD.club_name);
      club.DB.Param(Command, "@tin0", new JalmeTro.Data.StringFormat(15), SchedD.tin0);
      club.DB.Param(Command, "@tin1", new JalmeTro.Data.StringFormat(30), SchedD.tin1);
      club.DB.Param(Command, "@stcg_all", new JalmeTro.Data.StringFormat(15), SchedD.stcg_all);
      club.DB.Param(Command, "@ltcg_all", new JalmeTro.Data.StringFormat(15), SchedD.ltcg_all);
      club.DB.Param(Command, "@gains_all", new JalmeTro.Data.StringFormat(15), SchedD.gains_all);
      club.DB.Param(Command, "@gain_dis", new JalmeTro.Data.StringFormat(15), SchedD.gain_dis);
      // The header row is inserted on its own before any attachment row.
      Command.ExecuteNonQuery();

      // This one insert command is built once and reused for every attachment row of both types,
      // with fresh parameters for each row.
      Command = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX07_CA_SCHED_D_ATT (
    tca4_club,
    tca4_type,
    tca4_line,	
	tca4_a,	
	tca4_b,	
	tca4_c,	
	tca4_d,	
	tca4_e, 	
	tca4_f)
values (
        @club, 
        @type, 
        @line,	
	@a,	
	@b,	
	@c,	
	@d,	
	@e, 	
	@f)
");
      // temp holds the record being written. Each list element is cast to CSchedDrecord, so every
      // entry must be one or the cast throws.
      CSchedDrecord temp = null;
      for (int i = 0; i < SchedD.stcgRecords.Count; i++) {
        temp = (CSchedDrecord)SchedD.stcgRecords[i];
        // Parameters are cleared first so each execution binds only the current row's values,
        // rather than adding to those of earlier rows under the same names.
        Command.Parameters.Clear();
        club.DB.Param(Command, "@club", club.ID);
        club.DB.Param(Command, "@type", (byte)TAccount.DIST_US_STCG);
        club.DB.Param(Command, "@line", i + 1);
        club.DB.Param(Command, "@a", new JalmeTro.Data.StringFormat(50), temp.a);
        club.DB.Param(Command, "@b", new JalmeTro.Data.StringFormat(15), temp.b);
        club.DB.Param(Command, "@c", new JalmeTro.Data.StringFormat(15), temp.c);
        club.DB.Param(Command, "@d", new JalmeTro.Data.StringFormat(15), temp.d);
        club.DB.Param(Command, "@e", new JalmeTro.Data.StringFormat(15), temp.e);
        club.DB.Param(Command, "@f", new JalmeTro.Data.StringFormat(15), temp.f);
        Command.ExecuteNonQuery();
      }
      // Long-term records are written after all the short-term ones, with the same column layout;
      // only the type code differs.
      for (int i = 0; i < SchedD.ltcgRecords.Count; i++) {
        temp = (CSchedDrecord)SchedD.ltcgRecords[i];
        Command.Parameters.Clear();
        club.DB.Param(Command, "@club", club.ID);
        club.DB.Param(Command, "@type", (byte)TAccount.DIST_US_LTCG);
        club.DB.Param(Command, "@line", i + 1);
        club.DB.Param(Command, "@a", new JalmeTro.Data.StringFormat(50), temp.a);
        club.DB.Param(Command, "@b", new JalmeTro.Data.StringFormat(15), temp.b);
        club.DB.Param(Command, "@c", new JalmeTro.Data.StringFormat(15), temp.c);
        club.DB.Param(Command, "@d", new JalmeTro.Data.StringFormat(15), temp.d);
        club.DB.Param(Command, "@e", new JalmeTro.Data.StringFormat(15), temp.e);
        club.DB.Param(Command, "@f", new JalmeTro.Data.StringFormat(15), temp.f);
        Command.ExecuteNonQuery();
      }
    }
  }
}
