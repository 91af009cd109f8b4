/*
 * Loads and stores the club's generated California tax return data for 2009. The getters each read
 * one summary row keyed by the club's ID (and, for the K1 data, also by member ID) into a fresh
 * data object, then fill that object's lists from attachment tables in line order. InsertSchedD_CA
 * is the write side for Schedule D: it stores one summary row, then numbers the short-term and
 * long-term records separately and tags each with a type byte that getSchedD_CA later uses to sort
 * them back into their lists. AlreadyGenerated_CA reports whether the main 565 row exists for the
 * club.
 */
using System.Data;
using System.Web;
using System.Runtime;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2009: Report
    {
        /// <summary>
        /// Returns the stored K1 values for one member of the current club. If no row matches, the
        /// C565K1 comes back exactly as its constructor left it, so callers cannot tell a missing
        /// member row from one whose values match those defaults.
        /// </summary>
        public C565K1 get565K1_CA(int MemberID)
        {
            // The table name is built from the database prefix, while the club and member IDs are
            // passed as named parameters rather than pasted into the SQL text.
            IDbCommand cmd = club.DB.Cmd("select *"
                        + "   from " + club.DB.Prefix + "ICA_TAX09_CA_K1"
                        + "   where tca2_club =      @club"
                        + " and tca2_member=@member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member",MemberID );

            // Created before the query so that an empty result still returns an object and never
            // null.
            C565K1 d = new C565K1();

            using (IDataReader rd = cmd.ExecuteReader())
            {
                // Only the first matching row is read; any further rows for the same club and
                // member are ignored.
                if (rd.Read())
                {
                    // Each direct (string) cast needs a non-null column value, because a database
                    // NULL comes back as DBNull.Value and casting that to string throws
                    // InvalidCastException.
                    d.f1_4  = ((string)rd["tca2_f1_4"]);
                    d.f1_5 = ((string)rd["tca2_f1_5"]);
                    d.f1_6  = ((string)rd["tca2_f1_6"]);
                    d.f1_7 = ((string)rd["tca2_f1_7"]);
                    d.f1_8 = ((string)rd["tca2_f1_8"]);
                    d.f1_9 = ((string)rd["tca2_f1_9"]);
                    d.f1_10 = ((string)rd["tca2_f1_10"]);
                    d.f1_11 = ((string)rd["tca2_f1_11"]);
                    d.f1_12 = ((string)rd["tca2_f1_12"]);
                    d.f1_13 = ((string)rd["tca2_f1_13"]);
                    d.f1_14 = ((string)rd["tca2_f1_14"]);
                    d.f1_15 = ((string)rd["tca2_f1_15"]);
                    d.f1_16 = ((string)rd["tca2_f1_16"]);
                    d.f1_17 = ((string)rd["tca2_f1_17"]);
                    d.f1_18 = ((string)rd["tca2_f1_18"]);
                    d.f1_33 = ((string)rd["tca2_f1_33"]);
                    d.f1_34 = ((string)rd["tca2_f1_34"]);
                    d.f1_33c = ((string)rd["tca2_f1_33c"]);
                    d.f1_34c = ((string)rd["tca2_f1_34c"]);
                    d.f1_33t  = ((string)rd["tca2_f1_33t"]);
                    d.f1_34t  = ((string)rd["tca2_f1_34t"]);
                    d.f1_36  = ((string)rd["tca2_f1_36"]);
                    d.f1_37  = ((string)rd["tca2_f1_37"]);
                    d.f1_38  = ((string)rd["tca2_f1_38"]);
                    d.f1_39  = ((string)rd["tca2_f1_39"]);
                    d.f1_43  = ((string)rd["tca2_f1_43"]);
                    d.f1_45  = ((string)rd["tca2_f1_45"]);
                    d.f1_47  = ((string)rd["tca2_f1_47"]);
                    d.f2_2  = ((string)rd["tca2_f2_2"]);
                    d.f2_2c  = ((string)rd["tca2_f2_2c"]);
                    d.f2_2t  = ((string)rd["tca2_f2_2t"]);
                    d.f2_3  = ((string)rd["tca2_f2_3"]);
                    d.f2_15  = ((string)rd["tca2_f2_15"]);
                    d.f2_14  = ((string)rd["tca2_f2_14"]);
                    d.f2_23  = ((string)rd["tca2_f2_23"]);
                    d.f2_27  = ((string)rd["tca2_f2_27"]);
                    d.f2_27c  = ((string)rd["tca2_f2_27c"]);
                    d.f2_27t  = ((string)rd["tca2_f2_27t"]);
                    d.f2_28c  = ((string)rd["tca2_f2_28c"]);
                    d.f2_28t  = ((string)rd["tca2_f2_28t"]);
                    d.f2_29  = ((string)rd["tca2_f2_29"]);
                    d.f2_30  = ((string)rd["tca2_f2_30"]);
                    d.f2_31  = ((string)rd["tca2_f2_31"]);
                    d.userName  = ((string)rd["tca2_username"]);
                    // These checkbox-style columns are unboxed straight to bool, so they must hold
                    // non-null values of a type the provider returns as a boxed bool.
                    d.c1_1  = ((bool)rd["tca2_c1_1"]);
                    d.c1_2 = ((bool)rd["tca2_c1_2"]);
                    d.c1_3 = ((bool)rd["tca2_c1_3"]);
                    d.c1_4 = ((bool)rd["tca2_c1_4"]);
                    d.c1_5 = ((bool)rd["tca2_c1_5"]);
                    d.c1_7 = ((bool)rd["tca2_c1_7"]);
                    d.c1_8 = ((bool)rd["tca2_c1_8"]);
                    d.c2_1 = ((bool)rd["tca2_c2_1"]);

                }
            }
            // The reader is disposed by the using block before the object is returned.
            return d;
        }
        /// <summary>
        /// Builds the club's Schedule D from one summary row plus its attachment lines. The summary
        /// and the attachment lists are loaded independently, so attachments are still read when no
        /// summary row exists.
        /// </summary>
        public CSchedD getSchedD_CA()
        {
            //identificación
            IDbCommand cmd = club.DB.Cmd("select *"
                + "   from " + club.DB.Prefix + "ICA_TAX09_CA_SCHED_D"
                + "   where tca3_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            // Starts from the constructor's defaults; the summary fields stay unset if the first
            // query finds no row.
            CSchedD d = new CSchedD();

            using (IDataReader rd = cmd.ExecuteReader())
            {
                if (rd.Read())
                {
                    d.club_name = ((string)rd["tca3_club_name"]);
                    d.tin0 = ((string)rd["tca3_tin0"]);
                    d.tin1 = ((string)rd["tca3_tin1"]);
                    // Derived rather than stored: for a club_name of "Oak Club", a tin0 of "12"
                    // and a tin1 of "3456789", this yields "Oak Club, 12-3456789".
                    d.club_name_ein = d.club_name + ", " + d.tin0 + "-" + d.tin1;
                    d.stcg_all = ((string)rd["tca3_stcg_all"]);
                    d.ltcg_all = ((string)rd["tca3_ltcg_all"]);
                    d.gain_dis = ((string)rd["tca3_gain_dis"]);
                    d.gains_all = ((string)rd["tca3_gains_all"]);

                }
            }
            //attachments
            cmd = club.DB.Cmd("select *"
                + "   from " + club.DB.Prefix + "ICA_TAX09_CA_SCHED_D_ATT"
                + "   where tca4_club =      @club"
                + "  order by tca4_line");
            // The same club ID filter is bound again because the command object was replaced by
            // the new attachment query.
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rd = cmd.ExecuteReader())
            {
                // tca4_type is unboxed to byte, so the column must come back from the provider as
                // a boxed byte; unboxing fails for any other numeric type.
                byte type;
                while (rd.Read())
                {
                    type = ((byte)rd["tca4_type"]);
                    // The type byte chooses the target list; any value other than the two
                    // distribution constants is skipped without error.
                    if (type == TAccount.DIST_US_STCG)
                        d.addStcgRecord(((string)rd["tca4_a"]),
                           ((string)rd["tca4_b"]),
                           ((string)rd["tca4_c"]),
                           ((string)rd["tca4_d"]),
                           ((string)rd["tca4_e"]),
                           ((string)rd["tca4_f"]));
                    else if (type == TAccount.DIST_US_LTCG)
                        d.addLtcgRecord(((string)rd["tca4_a"]),
                           ((string)rd["tca4_b"]),
                           ((string)rd["tca4_c"]),
                           ((string)rd["tca4_d"]),
                           ((string)rd["tca4_e"]),
                           ((string)rd["tca4_f"]));
                }
            }

            return d;

             
        }
        /// <summary>
        /// Loads the club's main 565 return, then fills four attachment collections from two
        /// further tables. The sub-objects i4f, i10, i22 and i23 are used directly after
        /// construction, so C565 must create them itself.
        /// </summary>
        public C565 get565_CA()
        {
            IDbCommand cmd = club.DB.Cmd("select *"
                        + "   from " + club.DB.Prefix + "ICA_TAX09_CA_565"
                        + "   where tca1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            // If the main query finds no row, all the scalar and checkbox fields keep the values
            // C565 assigns on construction.
            C565 d = new C565();

            using (IDataReader rd = cmd.ExecuteReader())
            {
                if (rd.Read())
                {
                    // These string and bool columns follow the same non-null rule as in
                    // get565K1_CA: any NULL among them makes its cast throw.
                    d.f1_4 = ((string)rd["tca1_f1_4"]);
                    d.f1_5 = ((string)rd["tca1_f1_5"]);
                    d.f1_7 = ((string)rd["tca1_f1_7"]);
                    d.f1_58 = ((string)rd["tca1_f1_58"]);
                    d.f1_9 = ((string)rd["tca1_f1_9"]);
                    d.f1_10 = ((string)rd["tca1_f1_10"]);
                    d.f1_15 = ((string)rd["tca1_f1_15"]);
                    d.f1_60 = ((string)rd["tca1_f1_60"]);
                    d.f2_201 = ((string)rd["tca1_f2_201"]);
                    d.f2_202 = ((string)rd["tca1_f2_202"]);
                    d.f2_101 = ((string)rd["tca1_f2_101"]);
                    d.f2_18 = ((string)rd["tca1_f2_18"]);
                    d.f2_19 = ((string)rd["tca1_f2_19"]);
                    d.f2_20 = ((string)rd["tca1_f2_20"]);
                    d.f2_21 = ((string)rd["tca1_f2_21"]);
                    d.f2_22 = ((string)rd["tca1_f2_22"]);
                    d.f3_201 = ((string)rd["tca1_f3_201"]);
                    d.f3_202 = ((string)rd["tca1_f3_202"]);
                    d.f3_75 = ((string)rd["tca1_f3_75"]);
                    d.f3_11 = ((string)rd["tca1_f3_11"]);
                    d.f3_12 = ((string)rd["tca1_f3_12"]);
                    d.f3_13 = ((string)rd["tca1_f3_13"]);
                    d.f3_14 = ((string)rd["tca1_f3_14"]);
                    d.f3_11c = ((string)rd["tca1_f3_11c"]);
                    d.f3_12c = ((string)rd["tca1_f3_12c"]);
                    d.f3_13c = ((string)rd["tca1_f3_13c"]);
                    d.f3_14c = ((string)rd["tca1_f3_14c"]);
                    d.f3_11t = ((string)rd["tca1_f3_11t"]);
                    d.f3_12t = ((string)rd["tca1_f3_12t"]);
                    d.f3_13t = ((string)rd["tca1_f3_13t"]);
                    d.f3_14t = ((string)rd["tca1_f3_14t"]);
                     d.f3_17 = ((string)rd["tca1_f3_17"]);
                    d.f3_18 = ((string)rd["tca1_f3_18"]);
                    d.f3_19 = ((string)rd["tca1_f3_19"]);
                    d.f3_20 = ((string)rd["tca1_f3_20"]);
                    d.f3_21 = ((string)rd["tca1_f3_21"]);
                    d.f3_22 = ((string)rd["tca1_f3_22"]);
                    d.f3_29 = ((string)rd["tca1_f3_29"]);
                    d.f3_30 = ((string)rd["tca1_f3_30"]);
                    d.f3_33 = ((string)rd["tca1_f3_33"]);
                    d.f3_34 = ((string)rd["tca1_f3_34"]);

                    d.f3_55 = ((string)rd["tca1_f3_55"]);
                    d.f3_56 = ((string)rd["tca1_f3_56"]);
                    d.f3_55c = ((string)rd["tca1_f3_55c"]);
                    d.f3_56c = ((string)rd["tca1_f3_56c"]);
                    d.f3_55t = ((string)rd["tca1_f3_55t"]);
                    d.f3_56t = ((string)rd["tca1_f3_56t"]);

                    d.f3_57 = ((string)rd["tca1_f3_57"]);
                    d.f3_58 = ((string)rd["tca1_f3_58"]);
                    d.f3_103 = ((string)rd["tca1_f3_103"]);
                    d.f3_104 = ((string)rd["tca1_f3_104"]);

                    d.f3_85 = ((string)rd["tca1_f3_85"]);
                    d.f3_86 = ((string)rd["tca1_f3_86"]);
                    d.f3_91 = ((string)rd["tca1_f3_91"]);
                    d.f3_92 = ((string)rd["tca1_f3_92"]);
                    d.f3_91c = ((string)rd["tca1_f3_91c"]);
                    d.f3_92c = ((string)rd["tca1_f3_92c"]);
                    d.f3_91t = ((string)rd["tca1_f3_91t"]);
                    d.f3_92t = ((string)rd["tca1_f3_92t"]);
                    d.f3_93c = ((string)rd["tca1_f3_93c"]);
                    d.f3_94c = ((string)rd["tca1_f3_94c"]);
                    d.f3_93t = ((string)rd["tca1_f3_93t"]);
                    d.f3_94t = ((string)rd["tca1_f3_94t"]);

                    d.f3_95 = ((string)rd["tca1_f3_95"]);
                    d.f3_96 = ((string)rd["tca1_f3_96"]);
                    d.f3_97 = ((string)rd["tca1_f3_97"]);
                    d.f3_98 = ((string)rd["tca1_f3_98"]);
                    d.f3_99 = ((string)rd["tca1_f3_99"]);
                    d.f3_100 = ((string)rd["tca1_f3_100"]);
                    d.f3_101 = ((string)rd["tca1_f3_101"]);

                    d.f4_201 = ((string)rd["tca1_f4_201"]);
                    d.f4_202 = ((string)rd["tca1_f4_202"]);
                    d.f4_1 = ((string)rd["tca1_f4_1"]);
                    d.f4_2 = ((string)rd["tca1_f4_2"]);
                    d.f4_1c = ((string)rd["tca1_f4_1c"]);
                    d.f4_2c = ((string)rd["tca1_f4_2c"]);
                    d.f4_1t = ((string)rd["tca1_f4_1t"]);
                    d.f4_2t = ((string)rd["tca1_f4_2t"]);
                    d.f4_4 = ((string)rd["tca1_f4_4"]);
                    d.f4_10 = ((string)rd["tca1_f4_10"]);
                    d.tf_interest = ((string)rd["tca1_tf_interest"]);
                    d.gov_interest = ((string)rd["tca1_gov_interest"]);
                    d.tf_dividend = ((string)rd["tca1_tf_dividend"]);
                    d.gov_dividend = ((string)rd["tca1_gov_dividend"]);

                    // The checkbox groups are read as bools; their column names jump in ranges,
                    // for example c2_35 to c2_40 and c2_54 to c2_60, and only the listed columns
                    // are mapped.
                    d.c1_1 = ((bool)rd["tca1_c1_1"]);
                    d.c1_3 = ((bool)rd["tca1_c1_3"]);
                    d.c1_7 = ((bool)rd["tca1_c1_7"]);
                    d.c1_2 = ((bool)rd["tca1_c1_2"]);
                    d.c1_4 = ((bool)rd["tca1_c1_4"]);

                    d.c2_10 = ((bool)rd["tca1_c2_10"]);
                    d.c2_11 = ((bool)rd["tca1_c2_11"]);
                    d.c2_12 = ((bool)rd["tca1_c2_12"]);
                    d.c2_13 = ((bool)rd["tca1_c2_13"]);
                    d.c2_14 = ((bool)rd["tca1_c2_14"]);
                    d.c2_15 = ((bool)rd["tca1_c2_15"]);
                    d.c2_16 = ((bool)rd["tca1_c2_16"]);
                    d.c2_17 = ((bool)rd["tca1_c2_17"]);
                    d.c2_18 = ((bool)rd["tca1_c2_18"]);
                    d.c2_19 = ((bool)rd["tca1_c2_19"]);
                    d.c2_20 = ((bool)rd["tca1_c2_20"]);
                    d.c2_21 = ((bool)rd["tca1_c2_21"]);
                    d.c2_22 = ((bool)rd["tca1_c2_22"]);
                    d.c2_23 = ((bool)rd["tca1_c2_23"]);

                    d.c2_24 = ((bool)rd["tca1_c2_24"]);
                    d.c2_25 = ((bool)rd["tca1_c2_25"]);
                    d.c2_26 = ((bool)rd["tca1_c2_26"]);
                    d.c2_27 = ((bool)rd["tca1_c2_27"]);
                    d.c2_28 = ((bool)rd["tca1_c2_28"]);
                    d.c2_29 = ((bool)rd["tca1_c2_29"]);
                    d.c2_30 = ((bool)rd["tca1_c2_30"]);
                    d.c2_31 = ((bool)rd["tca1_c2_31"]);
                    d.c2_32 = ((bool)rd["tca1_c2_32"]);
                    d.c2_33 = ((bool)rd["tca1_c2_33"]);
                    d.c2_34 = ((bool)rd["tca1_c2_34"]);
                    d.c2_35 = ((bool)rd["tca1_c2_35"]);

                    d.c2_40 = ((bool)rd["tca1_c2_40"]);
                    d.c2_41 = ((bool)rd["tca1_c2_41"]);
                    d.c2_42 = ((bool)rd["tca1_c2_42"]);
                    d.c2_43 = ((bool)rd["tca1_c2_43"]);
                    d.c2_44 = ((bool)rd["tca1_c2_44"]);
                    d.c2_45 = ((bool)rd["tca1_c2_45"]);
                    d.c2_46 = ((bool)rd["tca1_c2_46"]);
                    d.c2_47 = ((bool)rd["tca1_c2_47"]);
                    d.c2_48 = ((bool)rd["tca1_c2_48"]);
                    d.c2_49 = ((bool)rd["tca1_c2_49"]);
                    d.c2_50 = ((bool)rd["tca1_c2_50"]);
                    d.c2_51 = ((bool)rd["tca1_c2_51"]);
                    d.c2_52 = ((bool)rd["tca1_c2_52"]);
                    d.c2_53 = ((bool)rd["tca1_c2_53"]);
                    d.c2_54 = ((bool)rd["tca1_c2_54"]);


                    d.c2_60 = ((bool)rd["tca1_c2_60"]);
                    d.c2_61 = ((bool)rd["tca1_c2_61"]);
                    d.c2_62 = ((bool)rd["tca1_c2_62"]);
                    d.c2_63 = ((bool)rd["tca1_c2_63"]);
                    d.c2_64 = ((bool)rd["tca1_c2_64"]);
                    d.c2_65 = ((bool)rd["tca1_c2_65"]);
                    d.c2_66 = ((bool)rd["tca1_c2_66"]);
                    d.c2_67 = ((bool)rd["tca1_c2_67"]);
                    d.c2_68 = ((bool)rd["tca1_c2_68"]);
                    d.c2_69 = ((bool)rd["tca1_c2_69"]);
                    d.c2_70 = ((bool)rd["tca1_c2_70"]);
                    d.c2_71 = ((bool)rd["tca1_c2_71"]);
                    d.c2_72 = ((bool)rd["tca1_c2_72"]);
                    d.c2_73 = ((bool)rd["tca1_c2_73"]);
                    d.c2_74 = ((bool)rd["tca1_c2_74"]);

                    d.c3_1 = ((bool)rd["tca1_c3_1"]);

                    

                }
            }
            // Runs whether or not the main row was found, and gives all four attachment objects
            // the same heading. For example, with f4_201 "Oak Club" and f4_202 "12-3456789", each
            // clubName becomes "Oak Club, 12-3456789".
            d.i10.clubName = d.i22.clubName =  d.i23.clubName =d.i4f.clubName = d.f4_201 + ", " + d.f4_202;

            //attachments
            cmd = club.DB.Cmd("select *"
                + "   from " + club.DB.Prefix + "ICA_TAX09_CA_565_ATT1"
                + "   where tca5_club =      @club"
                + "   order by tca5_line ");
            // Bound on the newly created command, because the parameters from the earlier query
            // stay with the replaced command object.
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rd = cmd.ExecuteReader())
            {
                byte type;
                while (rd.Read())
                {
                    // Same byte unboxing rule as tca5_type: the column must come back as a boxed
                    // byte.
                    type =((byte) rd["tca5_type"]);
                    // Type 0 goes to i4f, 1 to i10 and 2 to i22, each as a three-column record;
                    // rows of any other type are read but dropped.
                    if (type ==0)
                        d.i4f.addRecord(((string)rd["tca5_a"]),
                            ((string)rd["tca5_b"]),
                            ((string)rd["tca5_c"]));
                    else if(type==1)
                        d.i10.addRecord(((string)rd["tca5_a"]),
                            ((string)rd["tca5_b"]),
                            ((string)rd["tca5_c"]));
                    else if (type == 2)
                        d.i22.addRecord(((string)rd["tca5_a"]),
                                    ((string)rd["tca5_b"]),
                                    ((string)rd["tca5_c"]));

                }
            }
            // The second attachment table has no type column; every row in it belongs to i23 and
            // carries six columns instead of three.
            cmd = club.DB.Cmd("select *"
                + "   from " + club.DB.Prefix + "ICA_TAX09_CA_565_ATT2"
                + "   where tca6_club =      @club"
                + "   order by tca6_line ");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rd = cmd.ExecuteReader())
            {
                
                while (rd.Read())
                {
                    // Records are appended in tca6_line order, so the list keeps the stored
                    // sequence.
                    d.i23.addRecord(((string)rd["tca6_a"]),
                           ((string)rd["tca6_b"]),
                           ((string)rd["tca6_c"]),
                           ((string)rd["tca6_d"]),
                           ((string)rd["tca6_e"]),
                           ((string)rd["tca6_f"]));
                }
            }


            // The attachment readers are each disposed before the next query runs, so only one
            // reader is open on the connection at a time.
            return d;
        }
        /// <summary>
        /// Treats the existence of the club's main 565 row as the sign that the California return
        /// was generated. The K1 and Schedule D tables are not checked here.
        /// </summary>
        public bool AlreadyGenerated_CA()
        {
            IDbCommand cmd = club.DB.Cmd("select *"
                        + "   from " + club.DB.Prefix + "ICA_TAX09_CA_565"
                        + "   where tca1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);



            using (IDataReader rd = cmd.ExecuteReader())
            {
                // Returning from inside the using block still disposes the reader before the
                // result reaches the caller.
                if (rd.Read())
                    return true;
            }

            // Reached only when the query returns no rows for this club.
            return false;


        }
        /// <summary>
        /// Writes a Schedule D in the shape getSchedD_CA reads back: one summary row, then one
        /// attachment row per record with a type byte and a line number.
        /// </summary>
        private void InsertSchedD_CA(CSchedD SchedD)
        {
            // Inserts the summary row; nothing here checks for an existing row, and getSchedD_CA
            // reads only the first row it finds.
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX09_CA_SCHED_D ("
           + "    tca3_club, "
           + "	tca3_club_name, "
           + "	tca3_tin0, "
           + "	tca3_tin1, "
           + "	tca3_stcg_all, "
           + "	tca3_ltcg_all, "
           + "	tca3_gains_all, "
           + "	tca3_gain_dis) "
           + " values ("
           + "    @club, "
           + "	@club_name, "
           + "	@tin0, "
           + "	@tin1, "
           + "	@stcg_all, "
           + "	@ltcg_all, "
           + "	@gains_all, "
           + "	@gain_dis) ");
            club.DB.Param(cmd, "@club", club.ID);
            // Each string parameter is bound with a StringFormat length: 200 for the name, 30 for
            // tin1 and 15 for the amounts and tin0.
            club.DB.Param(cmd, "@club_name", new StringFormat(200), SchedD.club_name);
            club.DB.Param(cmd, "@tin0", new StringFormat(15), SchedD.tin0);
            club.DB.Param(cmd, "@tin1", new StringFormat(30), SchedD.tin1);
            club.DB.Param(cmd, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
            club.DB.Param(cmd, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
            club.DB.Param(cmd, "@gains_all", new StringFormat(15), SchedD.gains_all);
            club.DB.Param(cmd, "@gain_dis", new StringFormat(15), SchedD.gain_dis);
            cmd.ExecuteNonQuery();


            
            // This single command object is reused for every attachment row in both loops, with
            // only its parameter values changing.
            cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX09_CA_SCHED_D_ATT ("
           + "    tca4_club, "
           + "   tca4_type, "
           + "   tca4_line,"
           + "	tca4_a, "
           + "	tca4_b, "
           + "	tca4_c, "
           + "	tca4_d, "
           + "	tca4_e, "
           + "	tca4_f) "
           + " values ("
           + "    @club, "
           + "   @type, "
           + "   @line,"
           + "	@a, "
           + "	@b, "
           + "	@c, "
           + "	@d, "
           + "	@e, "
           + "	@f) ");
           
            // The records are cast from their lists to CSchedDrecord, so every element in both
            // lists must be of that type or the cast throws.
            CSchedDrecord sr = null;
            // An empty list simply writes no short-term rows.
            for (int i = 0; i < SchedD.stcgRecords.Count; i++)
            {
                sr = (CSchedDrecord)SchedD.stcgRecords[i];
                // Clears the previous row's parameters so each execution binds only the current
                // record's values under the same names.
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                // Cast to byte to match the (byte) unboxing of tca4_type in getSchedD_CA, which
                // routes the row back to the short-term list.
                club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_STCG);
                club.DB.Param(cmd, "@line", (i + 1));
                club.DB.Param(cmd, "@a", new StringFormat(50), sr.a);
                club.DB.Param(cmd, "@b", new StringFormat(15), sr.b);
                club.DB.Param(cmd, "@c", new StringFormat(15), sr.c);
                club.DB.Param(cmd, "@d", new StringFormat(15), sr.d);
                club.DB.Param(cmd, "@e", new StringFormat(15), sr.e);
                club.DB.Param(cmd, "@f", new StringFormat(15), sr.f);
                cmd.ExecuteNonQuery();
            }
            // The long-term loop restarts its line numbers at 1, so the two kinds share line
            // values and are told apart only by the type byte.
            for (int i = 0; i < SchedD.ltcgRecords.Count; i++)
            {
                sr = (CSchedDrecord)SchedD.ltcgRecords[i];
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                // Tags the row with the long-term constant so getSchedD_CA adds it through
                // addLtcgRecord.
                club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_LTCG);
                club.DB.Param(cmd, "@line", (i + 1));
                club.DB.Param(cmd, "@a", new StringFormat(50), sr.a);
                club.DB.Param(cmd, "@b", new StringFormat(15), sr.b);
                club.DB.Param(cmd, "@c", new StringFormat(15), sr.c);
                club.DB.Param(cmd, "@d", new StringFormat(15), sr.d);
                club.DB.Param(cmd, "@e", new StringFormat(15), sr.e);
                club.DB.Param(cmd, "@f", new StringFormat(15), sr.f);
                cmd.ExecuteNonQuery();
            }
        }
    }

}
