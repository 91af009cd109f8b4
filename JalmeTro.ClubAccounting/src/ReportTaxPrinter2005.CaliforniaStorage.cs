/*
 * Reads and writes the stored California 565 return data for the current club. This covers the
 * main form row, per-member K-1 rows, the Schedule D summary and the attachment lines that go with
 * them. Every query filters on club.ID, and each table name is built by prefixing club.DB.Prefix.
 * The readers copy columns into C565, C565K1 or CSchedD objects, and when no row matches they
 * return the newly constructed object as it is. get565_CA and getSchedD_CA run further queries
 * after the main row to fill attachment lists in stored line order, while InsertSchedD_CA writes a
 * Schedule D summary row and then its attachment rows.
 */
using JalmeTro.Data;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2005 : Report
	{
		#region 565 CALIFORNIA

		public C565K1 get565K1_CA(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_K1   where tca2_club =      @club and tca2_member=@member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			C565K1 ret = new C565K1();

			using(IDataReader dr = cmd.ExecuteReader())
			{
				// Only the first matching row is copied; if there is none, the caller gets the
				// C565K1 exactly as its constructor left it.
				if(dr.Read())
				{
					ret.f1_4 = (string)dr["tca2_f1_4"];
					ret.f1_5 = (string)dr["tca2_f1_5"];
					ret.f1_6 = (string)dr["tca2_f1_6"];
					ret.f1_7 = (string)dr["tca2_f1_7"];
					ret.f1_8 = (string)dr["tca2_f1_8"];
					ret.f1_9 = (string)dr["tca2_f1_9"];
					ret.f1_10 = (string)dr["tca2_f1_10"];
					ret.f1_11 = (string)dr["tca2_f1_11"];
					ret.f1_12 = (string)dr["tca2_f1_12"];
					ret.f1_13 = (string)dr["tca2_f1_13"];
					ret.f1_14 = (string)dr["tca2_f1_14"];
					ret.f1_15 = (string)dr["tca2_f1_15"];
					ret.f1_16 = (string)dr["tca2_f1_16"];
					ret.f1_17 = (string)dr["tca2_f1_17"];
					ret.f1_18 = (string)dr["tca2_f1_18"];

					ret.f1_33 = (string)dr["tca2_f1_33"];
					ret.f1_34 = (string)dr["tca2_f1_34"];
					ret.f1_33c = (string)dr["tca2_f1_33c"];
					ret.f1_34c = (string)dr["tca2_f1_34c"];
					ret.f1_33t = (string)dr["tca2_f1_33t"];
					ret.f1_34t = (string)dr["tca2_f1_34t"];
					ret.f1_36 = (string)dr["tca2_f1_36"];
					ret.f1_37 = (string)dr["tca2_f1_37"];
					ret.f1_38 = (string)dr["tca2_f1_38"];
					ret.f1_39 = (string)dr["tca2_f1_39"];

					ret.f1_43 = (string)dr["tca2_f1_43"];

					ret.f1_45 = (string)dr["tca2_f1_45"];
					ret.f1_47 = (string)dr["tca2_f1_47"];

					ret.f2_2 = (string)dr["tca2_f2_2"];
					ret.f2_2c = (string)dr["tca2_f2_2c"];
					ret.f2_2t = (string)dr["tca2_f2_2t"];
					ret.f2_3 = (string)dr["tca2_f2_3"];

					ret.f2_15 = (string)dr["tca2_f2_15"];

					ret.f2_14 = (string)dr["tca2_f2_14"];

					ret.f2_23 = (string)dr["tca2_f2_23"];

					ret.f2_27 = (string)dr["tca2_f2_27"];
					ret.f2_27c = (string)dr["tca2_f2_27c"];
					ret.f2_27t = (string)dr["tca2_f2_27t"];
					ret.f2_28c = (string)dr["tca2_f2_28c"];
					ret.f2_28t = (string)dr["tca2_f2_28t"];
					ret.f2_29 = (string)dr["tca2_f2_29"];
					ret.f2_30 = (string)dr["tca2_f2_30"];
					ret.f2_31 = (string)dr["tca2_f2_31"];

					// These casts unbox the value, so the provider must return these columns as
					// System.Boolean; any other numeric type would make the cast fail.
					ret.c1_1 = (bool)dr["tca2_c1_1"];
					ret.c1_2 = (bool)dr["tca2_c1_2"];
					ret.c1_3 = (bool)dr["tca2_c1_3"];
					ret.c1_4 = (bool)dr["tca2_c1_4"];
					ret.c1_5 = (bool)dr["tca2_c1_5"];
					ret.c1_7 = (bool)dr["tca2_c1_7"];
					ret.c1_8 = (bool)dr["tca2_c1_8"];
					ret.c2_1 = (bool)dr["tca2_c2_1"];
				}
			}

			// The reader is disposed before returning, so the result holds only copied values and
			// no open database resources.
			return ret;
		}



		/// <summary>
		/// Builds the Schedule D data in two steps: first the single summary row, then every
		/// attachment row, which is routed into the short-term or long-term list according to its
		/// type code.
		/// </summary>
		public CSchedD getSchedD_CA()
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_SCHED_D   where tca3_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			CSchedD ret = new CSchedD();			
			using(IDataReader dr = cmd.ExecuteReader())
			{
				// Only the first summary row is used; if none exists, the summary fields keep the
				// values CSchedD's constructor gave them, and club_name_ein is not built.
				if(dr.Read()) 
				{
					ret.club_name = (string)dr["tca3_club_name"];
					ret.tin0 = (string)dr["tca3_tin0"];
					ret.tin1 = (string)dr["tca3_tin1"];
					// Joins the name and the two identifier parts into one display string; for
					// example, club_name "Alpha", tin0 "12" and tin1 "3456789" give "Alpha,
					// 12-3456789".
					ret.club_name_ein = ret.club_name + ", "+ret.tin0+"-"+ret.tin1;
					ret.stcg_all = (string)dr["tca3_stcg_all"];
					ret.ltcg_all = (string)dr["tca3_ltcg_all"];
					ret.gain_dis = (string)dr["tca3_gain_dis"];
					ret.gains_all = (string)dr["tca3_gains_all"];
				}
			}

			// This query runs even when no summary row was found. Ordering by tca4_line makes the
			// records append to each list in the line order they were stored with.
			cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_SCHED_D_ATT   where tca4_club =      @club  order by tca4_line");
			club.DB.Param(cmd, "@club", club.ID);

			byte type;
			using(IDataReader dr = cmd.ExecuteReader())
			{
				while(dr.Read())
				{
					// The cast unboxes the value, so tca4_type must come back as a byte; rows
					// whose type matches neither constant are read and skipped.
					type = (byte)dr["tca4_type"];

					if(type == TAccount.DIST_US_STCG)
					{
						ret.addStcgRecord((string)dr["tca4_a"],
							(string)dr["tca4_b"],
							(string)dr["tca4_c"],
							(string)dr["tca4_d"],
							(string)dr["tca4_e"],
							(string)dr["tca4_f"]);
					}
					else if (type == TAccount.DIST_US_LTCG)
					{
						ret.addLtcgRecord((string)dr["tca4_a"],
							(string)dr["tca4_b"],
							(string)dr["tca4_c"],
							(string)dr["tca4_d"],
							(string)dr["tca4_e"],
							(string)dr["tca4_f"]);
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// Loads the main 565 row and then fills four attachment objects from two further tables.
		/// The attachment queries and the club-name assignment run whether or not the main row
		/// exists.
		/// </summary>
		public C565 get565_CA()
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_565   where tca1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);

			C565 ret = new C565();
			using(IDataReader dr = cmd.ExecuteReader())
			{
				// Only the first row for the club is copied; the same unboxing casts apply, so a
				// DBNull or a wrongly typed column throws.
				if(dr.Read())
				{
					ret.f1_4 = (string)dr["tca1_f1_4"];
					ret.f1_5 = (string)dr["tca1_f1_5"];
					ret.f1_7 = (string)dr["tca1_f1_7"];
					ret.f1_58 = (string)dr["tca1_f1_58"];
					ret.f1_9 = (string)dr["tca1_f1_9"];
					ret.f1_10 = (string)dr["tca1_f1_10"];
					ret.f1_15 = (string)dr["tca1_f1_15"];
					ret.f1_60 = (string)dr["tca1_f1_60"];
					ret.f2_201 = (string)dr["tca1_f2_201"];
					ret.f2_202 = (string)dr["tca1_f2_202"];
					ret.f2_101 = (string)dr["tca1_f2_101"];
					ret.f2_18 = (string)dr["tca1_f2_18"];
					ret.f2_19 = (string)dr["tca1_f2_19"];
					ret.f2_20 = (string)dr["tca1_f2_20"];
					ret.f2_21 = (string)dr["tca1_f2_21"];
					ret.f2_22 = (string)dr["tca1_f2_22"];

					ret.f3_201 = (string)dr["tca1_f3_201"];
					ret.f3_202 = (string)dr["tca1_f3_202"];
					ret.f3_75 = (string)dr["tca1_f3_75"];
					ret.f3_11 = (string)dr["tca1_f3_11"];
					ret.f3_12 = (string)dr["tca1_f3_12"];
					ret.f3_13 = (string)dr["tca1_f3_13"];
					ret.f3_14 = (string)dr["tca1_f3_14"];

					ret.f3_11c = (string)dr["tca1_f3_11c"];
					ret.f3_12c = (string)dr["tca1_f3_12c"];
					ret.f3_13c = (string)dr["tca1_f3_13c"];
					ret.f3_14c = (string)dr["tca1_f3_14c"];

					ret.f3_11t = (string)dr["tca1_f3_11t"];
					ret.f3_12t = (string)dr["tca1_f3_12t"];
					ret.f3_13t = (string)dr["tca1_f3_13t"];
					ret.f3_14t = (string)dr["tca1_f3_14t"];
					
					ret.f3_17 = (string)dr["tca1_f3_17"];
					ret.f3_18 = (string)dr["tca1_f3_18"];
					ret.f3_19 = (string)dr["tca1_f3_19"];
					ret.f3_20 = (string)dr["tca1_f3_20"];
					ret.f3_21 = (string)dr["tca1_f3_21"];
					ret.f3_22 = (string)dr["tca1_f3_22"];
					
					ret.f3_29 = (string)dr["tca1_f3_29"];
					ret.f3_30 = (string)dr["tca1_f3_30"];
					
					ret.f3_33 = (string)dr["tca1_f3_33"];
					ret.f3_34 = (string)dr["tca1_f3_34"];
					
					ret.f3_55 = (string)dr["tca1_f3_55"];
					ret.f3_56 = (string)dr["tca1_f3_56"];
					
					ret.f3_55c = (string)dr["tca1_f3_55c"];
					ret.f3_56c = (string)dr["tca1_f3_56c"];
					
					ret.f3_55t = (string)dr["tca1_f3_55t"];
					ret.f3_56t = (string)dr["tca1_f3_56t"];
					
					ret.f3_57 = (string)dr["tca1_f3_57"];
					ret.f3_58 = (string)dr["tca1_f3_58"];

					ret.f3_103 = (string)dr["tca1_f3_103"];
					ret.f3_104 = (string)dr["tca1_f3_104"];

					ret.f3_85 = (string)dr["tca1_f3_85"];
					ret.f3_86 = (string)dr["tca1_f3_86"];

					ret.f3_91 = (string)dr["tca1_f3_91"];
					ret.f3_92 = (string)dr["tca1_f3_92"];

					ret.f3_91c = (string)dr["tca1_f3_91c"];
					ret.f3_92c = (string)dr["tca1_f3_92c"];

					ret.f3_91t = (string)dr["tca1_f3_91t"];
					ret.f3_92t = (string)dr["tca1_f3_92t"];

					ret.f3_93c = (string)dr["tca1_f3_93c"];
					ret.f3_94c = (string)dr["tca1_f3_94c"];

					ret.f3_93t = (string)dr["tca1_f3_93t"];
					ret.f3_94t = (string)dr["tca1_f3_94t"];

					ret.f3_95 = (string)dr["tca1_f3_95"];
					ret.f3_96 = (string)dr["tca1_f3_96"];
					ret.f3_97 = (string)dr["tca1_f3_97"];
					ret.f3_98 = (string)dr["tca1_f3_98"];
					ret.f3_99 = (string)dr["tca1_f3_99"];
					ret.f3_100 = (string)dr["tca1_f3_100"];
					ret.f3_101 = (string)dr["tca1_f3_101"];
				
					ret.f4_201 = (string)dr["tca1_f4_201"];
					ret.f4_202 = (string)dr["tca1_f4_202"];
					ret.f4_1 = (string)dr["tca1_f4_1"];
					ret.f4_2 = (string)dr["tca1_f4_2"];
					ret.f4_1c = (string)dr["tca1_f4_1c"];
					ret.f4_2c = (string)dr["tca1_f4_2c"];

					ret.f4_1t = (string)dr["tca1_f4_1t"];
					ret.f4_2t = (string)dr["tca1_f4_2t"];

					ret.f4_4 = (string)dr["tca1_f4_4"];
					ret.f4_10 = (string)dr["tca1_f4_10"];

					ret.tf_interest = (string)dr["tca1_tf_interest"];
					ret.gov_interest = (string)dr["tca1_gov_interest"];
					ret.tf_dividend = (string)dr["tca1_tf_dividend"];
					ret.gov_dividend = (string)dr["tca1_gov_dividend"];

					ret.c1_1 = (bool)dr["tca1_c1_1"];
					ret.c1_3 = (bool)dr["tca1_c1_3"];
					ret.c1_7 = (bool)dr["tca1_c1_7"];
					ret.c1_2 = (bool)dr["tca1_c1_2"];
					ret.c1_4 = (bool)dr["tca1_c1_4"];

					ret.c2_10 = (bool)dr["tca1_c2_10"];
					ret.c2_11 = (bool)dr["tca1_c2_11"];
					ret.c2_12 = (bool)dr["tca1_c2_12"];
					ret.c2_13 = (bool)dr["tca1_c2_13"];
					ret.c2_14 = (bool)dr["tca1_c2_14"];
					ret.c2_15 = (bool)dr["tca1_c2_15"];
					ret.c2_16 = (bool)dr["tca1_c2_16"];
					ret.c2_17 = (bool)dr["tca1_c2_17"];
					ret.c2_18 = (bool)dr["tca1_c2_18"];
					ret.c2_19 = (bool)dr["tca1_c2_19"];
					ret.c2_20 = (bool)dr["tca1_c2_20"];
					ret.c2_21 = (bool)dr["tca1_c2_21"];
					ret.c2_22 = (bool)dr["tca1_c2_22"];
					ret.c2_23 = (bool)dr["tca1_c2_23"];
					ret.c2_24 = (bool)dr["tca1_c2_24"];
					ret.c2_25 = (bool)dr["tca1_c2_25"];
					ret.c2_26 = (bool)dr["tca1_c2_26"];
					ret.c2_27 = (bool)dr["tca1_c2_27"];
					ret.c2_28 = (bool)dr["tca1_c2_28"];
					ret.c2_29 = (bool)dr["tca1_c2_29"];
					ret.c2_30 = (bool)dr["tca1_c2_30"];
					ret.c2_31 = (bool)dr["tca1_c2_31"];
					ret.c2_32 = (bool)dr["tca1_c2_32"];
					ret.c2_33 = (bool)dr["tca1_c2_33"];
					ret.c2_34 = (bool)dr["tca1_c2_34"];
					ret.c2_35 = (bool)dr["tca1_c2_35"];
					ret.c2_40 = (bool)dr["tca1_c2_40"];
					ret.c2_41 = (bool)dr["tca1_c2_41"];
					ret.c2_42 = (bool)dr["tca1_c2_42"];
					ret.c2_43 = (bool)dr["tca1_c2_43"];
					ret.c2_44 = (bool)dr["tca1_c2_44"];
					ret.c2_45 = (bool)dr["tca1_c2_45"];
					ret.c2_46 = (bool)dr["tca1_c2_46"];
					ret.c2_47 = (bool)dr["tca1_c2_47"];
					ret.c2_48 = (bool)dr["tca1_c2_48"];
					ret.c2_49 = (bool)dr["tca1_c2_49"];
					ret.c2_50 = (bool)dr["tca1_c2_50"];
					ret.c2_51 = (bool)dr["tca1_c2_51"];
					ret.c2_52 = (bool)dr["tca1_c2_52"];
					ret.c2_53 = (bool)dr["tca1_c2_53"];
					ret.c2_54 = (bool)dr["tca1_c2_54"];
					ret.c2_60 = (bool)dr["tca1_c2_60"];
					ret.c2_61 = (bool)dr["tca1_c2_61"];
					ret.c2_62 = (bool)dr["tca1_c2_62"];
					ret.c2_63 = (bool)dr["tca1_c2_63"];
					ret.c2_64 = (bool)dr["tca1_c2_64"];
					ret.c2_65 = (bool)dr["tca1_c2_65"];
					ret.c2_66 = (bool)dr["tca1_c2_66"];
					ret.c2_67 = (bool)dr["tca1_c2_67"];
					ret.c2_68 = (bool)dr["tca1_c2_68"];
					ret.c2_69 = (bool)dr["tca1_c2_69"];
					ret.c2_70 = (bool)dr["tca1_c2_70"];
					ret.c2_71 = (bool)dr["tca1_c2_71"];
					ret.c2_72 = (bool)dr["tca1_c2_72"];
					ret.c2_73 = (bool)dr["tca1_c2_73"];
					ret.c2_74 = (bool)dr["tca1_c2_74"];

					ret.c3_1 = (bool)dr["tca1_c3_1"];
				}
			}

			// The chained assignment gives i10, i22, i23 and i4f the same label, built from f4_201
			// and f4_202. If no main row was read, those two fields hold whatever C565's
			// constructor set.
			ret.i10.clubName = ret.i22.clubName = ret.i23.clubName = ret.i4f.clubName = ret.f4_201 + ", " + ret.f4_202;
			
			cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_565_ATT1   where tca5_club =      @club   order by tca5_line ");
			club.DB.Param(cmd, "@club", club.ID);

			// Attachment rows carry a type code: 0 goes to i4f, 1 to i10 and 2 to i22. Rows with
			// any other code are dropped without error.
			byte type = 0;
			using(IDataReader dr = cmd.ExecuteReader())
			{
				while(dr.Read())
				{
					type = (byte)dr["tca5_type"];

					if(type == 0)//4f
					{
						ret.i4f.addRecord((string)dr["tca5_a"], (string)dr["tca5_b"], (string)dr["tca5_c"]);
					}
					else if (type == 1)//10
					{
						ret.i10.addRecord((string)dr["tca5_a"], (string)dr["tca5_b"], (string)dr["tca5_c"]);
					}
					else if (type == 2)//22
					{
						ret.i22.addRecord((string)dr["tca5_a"], (string)dr["tca5_b"], (string)dr["tca5_c"]);
					}
				}
			}

			// Every row of this second attachment table goes to i23. Its rows have six value
			// columns instead of the three used above, again appended in tca6_line order.
			cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_565_ATT2   where tca6_club =      @club   order by tca6_line ");
			club.DB.Param(cmd, "@club", club.ID);

			using(IDataReader dr = cmd.ExecuteReader())
			{
				while(dr.Read())
				{
					ret.i23.addRecord((string)dr["tca6_a"],
						(string)dr["tca6_b"],
						(string)dr["tca6_c"],
						(string)dr["tca6_d"],
						(string)dr["tca6_e"],
						(string)dr["tca6_f"]);
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns true as soon as any main 565 row exists for the club. It does not look at the
		/// K-1, Schedule D or attachment tables, so a club with only those rows reports false.
		/// </summary>
		public bool AlreadyGenerated_CA()
		{
			IDbCommand cmd = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX05_CA_565   where tca1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);

			using(IDataReader dr = cmd.ExecuteReader())
			{
				if(dr.Read())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes the Schedule D summary row and then one attachment row per stored record. It does
		/// not check for or remove rows already present for the club.
		/// </summary>
		void InsertSchedD_CA(CSchedD SchedD)
		{
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_CA_SCHED_D (" +
			"    tca3_club, " +
			"	tca3_club_name, " +
			"	tca3_tin0, " +
			"	tca3_tin1, " +
			"	tca3_stcg_all, " +
			"	tca3_ltcg_all, " +
			"	tca3_gains_all, " +
			"	tca3_gain_dis) " +
			"  values (" +
			"        @club, " +
			"	@club_name, " +
			"	@tin0, " +
			"	@tin1, " +
			"	@stcg_all, " +
			"	@ltcg_all, " +
			"	@gains_all, " +
			"	@gain_dis)" +
			"  ");

			club.DB.Param(cmd, "@club", club.ID);
			// The StringFormat argument gives each text parameter its size, for example 200 for
			// the club name and 15 for each amount.
			club.DB.Param(cmd, "@club_name", new StringFormat(200), SchedD.club_name);
			club.DB.Param(cmd, "@tin0", new StringFormat(15), SchedD.tin0);
			club.DB.Param(cmd, "@tin1", new StringFormat(30), SchedD.tin1);
			club.DB.Param(cmd, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
			club.DB.Param(cmd, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
			club.DB.Param(cmd, "@gains_all", new StringFormat(15), SchedD.gains_all);
			club.DB.Param(cmd, "@gain_dis", new StringFormat(15), SchedD.gain_dis);

			cmd.ExecuteNonQuery();

			// One insert command is built once and reused for every short-term and long-term
			// record; only its parameter values change between executions.
			cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX05_CA_SCHED_D_ATT (" +
				"    tca4_club," +
				"    tca4_type," +
				"    tca4_line, " +
				"	tca4_a, " +
				"	tca4_b, " +
				"	tca4_c, " +
				"	tca4_d, " +
				"	tca4_e, " +
				"	tca4_f)  " +
				"  values (" +
				"        @club, " +
				"         @type, " +
				"         @line, " +
				"	@a, " +
				"	@b, " +
				"	@c, " +
				"	@d, " +
				"	@e, " +
				"	@f) ");

			int i;
			CSchedDrecord rec = null;
			for(i=0;i<SchedD.stcgRecords.Count;i++)
			{
				// The lists are read by index and cast, so every element must be a CSchedDrecord
				// or the cast throws.
				rec = (CSchedDrecord)SchedD.stcgRecords[i];

				// Clearing before each row means every execution carries exactly one binding per
				// placeholder, instead of also holding those added for the previous record.
				cmd.Parameters.Clear();
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_STCG);
				// Line numbers restart at 1 for each list, so with two short-term and one
				// long-term record the keys are (STCG,1), (STCG,2) and (LTCG,1). getSchedD_CA
				// orders only by line, then splits the rows back apart by type.
				club.DB.Param(cmd, "@line", i+1);
				club.DB.Param(cmd, "@a", new StringFormat(50), rec.a);
				club.DB.Param(cmd, "@b", new StringFormat(15), rec.b);
				club.DB.Param(cmd, "@c", new StringFormat(15), rec.c);
				club.DB.Param(cmd, "@d", new StringFormat(15), rec.d);
				club.DB.Param(cmd, "@e", new StringFormat(15), rec.e);
				club.DB.Param(cmd, "@f", new StringFormat(15), rec.f);

				cmd.ExecuteNonQuery();
			}

			// Long-term records are inserted after all short-term ones, with the same columns and
			// their own 1-based line numbering.
			for(i=0;i<SchedD.ltcgRecords.Count;i++)
			{
				rec = (CSchedDrecord)SchedD.ltcgRecords[i];

				cmd.Parameters.Clear();
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_LTCG);
				club.DB.Param(cmd, "@line", i+1);
				club.DB.Param(cmd, "@a", new StringFormat(50), rec.a);
				club.DB.Param(cmd, "@b", new StringFormat(15), rec.b);
				club.DB.Param(cmd, "@c", new StringFormat(15), rec.c);
				club.DB.Param(cmd, "@d", new StringFormat(15), rec.d);
				club.DB.Param(cmd, "@e", new StringFormat(15), rec.e);
				club.DB.Param(cmd, "@f", new StringFormat(15), rec.f);

				cmd.ExecuteNonQuery();
			}
		}

		#endregion 565 CALIFORNIA
	}
}
