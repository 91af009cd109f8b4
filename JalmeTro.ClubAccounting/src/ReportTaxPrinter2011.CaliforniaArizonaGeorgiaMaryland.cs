/*
 * Reads the club's stored tax-form data from the database into form objects, with one reader
 * method for each form table. Each method builds a select against a table whose name begins with
 * club.DB.Prefix, binds the current club.ID (and a member ID for per-member forms), and copies the
 * first matching row into a newly constructed result, one field at a time. When no row matches,
 * the caller gets the untouched default object, not null or an error. The two California readers
 * for the 565 return and Schedule D also run follow-up queries that append ordered attachment
 * lines to sub-objects of the same result. None of the methods change the shared club object, so
 * they can be called in any order.
 */
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
		/// <summary>
		/// Returns one member's K-1 data for this club. The club and member filters select that
		/// member's row, and only the first row read is used. Every listed column must hold a
		/// non-null value of the cast type, because casting DBNull.Value to string or bool throws
		/// InvalidCastException and stops the whole load.
		/// </summary>
		public C565K1 get565K1_CA(int MemberID)
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX11_CA_K1"
			                                   + "	where tca2_club = " 
			                                   + "		@club and tca2_member=@member");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			// The member ID is bound as a parameter rather than pasted into the text, so the only
			// part of the SQL string that changes is the table prefix.
			club.DB.Param(idbSelect, "@member", MemberID);
			// create return value
			C565K1 rVal = new C565K1();
			// get database row
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// If the member has no row, this block is skipped and the object keeps its
				// constructor values. The return value alone cannot tell a missing member apart
				// from one whose fields are empty.
				if (dseR.Read())
				{
					// Each tca2_ column is copied to the member with the same suffix. Adding a
					// field to the form therefore needs a matching column, or the indexer throws
					// for the unknown name.
					rVal.f1_4 = (string) dseR["tca2_f1_4"];
					rVal.f1_5 = (string) dseR["tca2_f1_5"];
					rVal.f1_6 = (string) dseR["tca2_f1_6"];
					rVal.f1_7 = (string) dseR["tca2_f1_7"];
					rVal.f1_8 = (string) dseR["tca2_f1_8"];
					rVal.f1_9 = (string) dseR["tca2_f1_9"];
					rVal.f1_10 = (string) dseR["tca2_f1_10"];
					rVal.f1_11 = (string) dseR["tca2_f1_11"];
					rVal.f1_12 = (string) dseR["tca2_f1_12"];
					rVal.f1_13 = (string) dseR["tca2_f1_13"];
					rVal.f1_14 = (string) dseR["tca2_f1_14"];
					rVal.f1_15 = (string) dseR["tca2_f1_15"];
					rVal.f1_16 = (string) dseR["tca2_f1_16"];
					rVal.f1_17 = (string) dseR["tca2_f1_17"];
					rVal.f1_18 = (string) dseR["tca2_f1_18"];
					rVal.f1_33 = (string) dseR["tca2_f1_33"];
					rVal.f1_34 = (string) dseR["tca2_f1_34"];
					rVal.f1_33c = (string) dseR["tca2_f1_33c"];
					rVal.f1_34c = (string) dseR["tca2_f1_34c"];
					rVal.f1_33t = (string) dseR["tca2_f1_33t"];
					rVal.f1_34t = (string) dseR["tca2_f1_34t"];
					rVal.f1_36 = (string) dseR["tca2_f1_36"];
					rVal.f1_37 = (string) dseR["tca2_f1_37"];
					rVal.f1_38 = (string) dseR["tca2_f1_38"];
					rVal.f1_39 = (string) dseR["tca2_f1_39"];
					rVal.f1_43 = (string) dseR["tca2_f1_43"];
					rVal.f1_45 = (string) dseR["tca2_f1_45"];
					rVal.f1_47 = (string) dseR["tca2_f1_47"];
					rVal.f2_2 = (string) dseR["tca2_f2_2"];
					rVal.f2_2c = (string) dseR["tca2_f2_2c"];
					rVal.f2_2t = (string) dseR["tca2_f2_2t"];
					rVal.f2_3 = (string) dseR["tca2_f2_3"];
					rVal.f2_15 = (string) dseR["tca2_f2_15"];
					rVal.f2_14 = (string) dseR["tca2_f2_14"];
					rVal.f2_23 = (string) dseR["tca2_f2_23"];
					rVal.f2_27 = (string) dseR["tca2_f2_27"];
					rVal.f2_27c = (string) dseR["tca2_f2_27c"];
					rVal.f2_27t = (string) dseR["tca2_f2_27t"];
					rVal.f2_28c = (string) dseR["tca2_f2_28c"];
					rVal.f2_28t = (string) dseR["tca2_f2_28t"];
					rVal.f2_29 = (string) dseR["tca2_f2_29"];
					rVal.f2_30 = (string) dseR["tca2_f2_30"];
					rVal.f2_31 = (string) dseR["tca2_f2_31"];
					rVal.userName = (string) dseR["tca2_username"];
					// The c columns are unboxed straight to bool, so the reader must return them
					// as System.Boolean. Any other boxed type throws here.
					rVal.c1_1 = (bool) dseR["tca2_c1_1"];
					rVal.c1_2 = (bool) dseR["tca2_c1_2"];
					rVal.c1_3 = (bool) dseR["tca2_c1_3"];
					rVal.c1_4 = (bool) dseR["tca2_c1_4"];
					rVal.c1_5 = (bool) dseR["tca2_c1_5"];
					rVal.c1_7 = (bool) dseR["tca2_c1_7"];
					rVal.c1_8 = (bool) dseR["tca2_c1_8"];
					rVal.c2_1 = (bool) dseR["tca2_c2_1"];
				}
			}
			// The result is returned whether or not a row was found.
			return rVal;
		}

		/// <summary>
		/// Builds the club's Schedule D result in two passes. First, one header row supplies the
		/// club identity and the gain totals. Then every attachment line of a known type is
		/// appended to either the short-term or the long-term list.
		/// </summary>
		public CSchedD getSchedD_CA	()
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX11_CA_SCHED_D"
			                                   + "	where tca3_club = " 
			                                   + "		@club");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			// create return value
			CSchedD rVal = new CSchedD();
			// get database row
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first header row is used. Without one, the identity and total fields
				// keep their defaults, but the attachment pass below still runs.
				if (dseR.Read())
				{
					rVal.club_name = (string)dseR["tca3_club_name"];
					rVal.tin0 = (string)dseR["tca3_tin0"];
					rVal.tin1 = (string)dseR["tca3_tin1"];
					// Worked example: club_name "Oak Club", tin0 "12" and tin1 "3456789" give "Oak
					// Club, 12-3456789". This label is computed once, so it must come after all
					// three reads.
					rVal.club_name_ein = rVal.club_name + ", " + rVal.tin0 + "-" + rVal.tin1;
					rVal.stcg_all = (string)dseR["tca3_stcg_all"];
					rVal.ltcg_all = (string)dseR["tca3_ltcg_all"];
					rVal.gain_dis = (string)dseR["tca3_gain_dis"];
					rVal.gains_all = (string)dseR["tca3_gains_all"];
				}
			}
			// add short and long term records
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX11_CA_SCHED_D_ATT"
			                        + "	where tca4_club = " 
			                        + "		@club"
			                        + "  order by tca4_line");
			// The variable now holds a new command, so @club has to be bound again; parameters
			// belong to the command object, not to the variable.
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Rows arrive sorted by tca4_line, and each add call appends, so records keep that
				// line order within their own list.
				while (dseR.Read())
				{
					// The type column must come back as System.Byte for this unboxing. Rows whose
					// type matches neither distribution constant are read but dropped without
					// notice.
					byte type = (byte)dseR["tca4_type"];
					// short term capital gains
					if ((type == TAccount.DIST_US_STCG))
					{
						rVal.addStcgRecord((string)dseR["tca4_a"],
						                   (string)dseR["tca4_b"],
						                   (string)dseR["tca4_c"],
						                   (string)dseR["tca4_d"],
						                   (string)dseR["tca4_e"],
						                   (string)dseR["tca4_f"]);
					}
						// long term capital gains
					else if ((type == TAccount.DIST_US_LTCG))
					{
						// Both branches pass the same six columns a to f in the same order. The
						// short-term and long-term lists differ only in which add method receives
						// the row.
						rVal.addLtcgRecord((string)dseR["tca4_a"],
						                   (string)dseR["tca4_b"],
						                   (string)dseR["tca4_c"],
						                   (string)dseR["tca4_d"],
						                   (string)dseR["tca4_e"],
						                   (string)dseR["tca4_f"]);
					}
				}
			}
			// With no header row and no attachment rows, this returns the constructed object with
			// no records added.
			return rVal;
		}

		/// <summary>
		/// Assembles the club's 565 return from three tables: the main row, then two attachment
		/// tables whose lines go into the sub-objects i4f, i10, i22 and i23. These sub-objects are
		/// used without null checks, so the C565 constructor must create them.
		/// </summary>
		public C565 get565_CA()
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX11_CA_565"
			                                   + "	where tca1_club = " 
			                                   + "		@club");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			// create return value
			C565 rVal = new C565();
			// get database row
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first row is used. If the club has no row, every field below keeps its
				// default, and the club-name and attachment steps still run against those
				// defaults.
				if (dseR.Read())
				{
					rVal.f1_4 = (string) dseR["tca1_f1_4"];
					rVal.f1_5 = (string) dseR["tca1_f1_5"];
					rVal.f1_7 = (string) dseR["tca1_f1_7"];
					// The reads are not in strict field order. This is harmless, because each
					// column is fetched by name rather than by position.
					rVal.f1_58 = (string)dseR["tca1_f1_58"];
					rVal.f1_9 = (string) dseR["tca1_f1_9"];
					rVal.f1_10 = (string) dseR["tca1_f1_10"];
					rVal.f1_15 = (string) dseR["tca1_f1_15"];
					rVal.f1_60 = (string)dseR["tca1_f1_60"];
					rVal.f2_201 = (string) dseR["tca1_f2_201"];
					rVal.f2_202 = (string) dseR["tca1_f2_202"];
					rVal.f2_101 = (string) dseR["tca1_f2_101"];
					rVal.f2_18 = (string) dseR["tca1_f2_18"];
					rVal.f2_19 = (string) dseR["tca1_f2_19"];
					rVal.f2_20 = (string) dseR["tca1_f2_20"];
					rVal.f2_21 = (string) dseR["tca1_f2_21"];
					rVal.f2_22 = (string) dseR["tca1_f2_22"];
					rVal.f3_201 = (string) dseR["tca1_f3_201"];
					rVal.f3_202 = (string) dseR["tca1_f3_202"];
					rVal.f3_75 = (string) dseR["tca1_f3_75"];
					rVal.f3_11 = (string) dseR["tca1_f3_11"];
					rVal.f3_12 = (string) dseR["tca1_f3_12"];
					rVal.f3_13 = (string) dseR["tca1_f3_13"];
					rVal.f3_14 = (string) dseR["tca1_f3_14"];
					rVal.f3_11c = (string) dseR["tca1_f3_11c"];
					rVal.f3_12c = (string) dseR["tca1_f3_12c"];
					rVal.f3_13c = (string) dseR["tca1_f3_13c"];
					rVal.f3_14c = (string) dseR["tca1_f3_14c"];
					rVal.f3_11t = (string) dseR["tca1_f3_11t"];
					rVal.f3_12t = (string) dseR["tca1_f3_12t"];
					rVal.f3_13t = (string) dseR["tca1_f3_13t"];
					rVal.f3_14t = (string) dseR["tca1_f3_14t"];
					rVal.f3_17 = (string) dseR["tca1_f3_17"];
					rVal.f3_18 = (string) dseR["tca1_f3_18"];
					rVal.f3_19 = (string) dseR["tca1_f3_19"];
					rVal.f3_20 = (string) dseR["tca1_f3_20"];
					rVal.f3_21 = (string) dseR["tca1_f3_21"];
					rVal.f3_22 = (string) dseR["tca1_f3_22"];
					rVal.f3_29 = (string) dseR["tca1_f3_29"];
					rVal.f3_30 = (string) dseR["tca1_f3_30"];
					rVal.f3_33 = (string) dseR["tca1_f3_33"];
					rVal.f3_34 = (string) dseR["tca1_f3_34"];
					rVal.f3_55 = (string) dseR["tca1_f3_55"];
					rVal.f3_56 = (string) dseR["tca1_f3_56"];
					rVal.f3_55c = (string) dseR["tca1_f3_55c"];
					rVal.f3_56c = (string) dseR["tca1_f3_56c"];
					rVal.f3_55t = (string) dseR["tca1_f3_55t"];
					rVal.f3_56t = (string) dseR["tca1_f3_56t"];
					rVal.f3_57 = (string) dseR["tca1_f3_57"];
					rVal.f3_58 = (string) dseR["tca1_f3_58"];
					rVal.f3_103 = (string) dseR["tca1_f3_103"];
					rVal.f3_104 = (string) dseR["tca1_f3_104"];
					rVal.f3_85 = (string) dseR["tca1_f3_85"];
					rVal.f3_86 = (string) dseR["tca1_f3_86"];
					rVal.f3_91 = (string) dseR["tca1_f3_91"];
					rVal.f3_92 = (string) dseR["tca1_f3_92"];
					rVal.f3_91c = (string) dseR["tca1_f3_91c"];
					rVal.f3_92c = (string) dseR["tca1_f3_92c"];
					rVal.f3_91t = (string) dseR["tca1_f3_91t"];
					rVal.f3_92t = (string) dseR["tca1_f3_92t"];
					rVal.f3_93c = (string) dseR["tca1_f3_93c"];
					rVal.f3_94c = (string) dseR["tca1_f3_94c"];
					rVal.f3_93t = (string) dseR["tca1_f3_93t"];
					rVal.f3_94t = (string) dseR["tca1_f3_94t"];
					rVal.f3_95 = (string) dseR["tca1_f3_95"];
					rVal.f3_96 = (string) dseR["tca1_f3_96"];
					rVal.f3_97 = (string) dseR["tca1_f3_97"];
					rVal.f3_98 = (string) dseR["tca1_f3_98"];
					rVal.f3_99 = (string) dseR["tca1_f3_99"];
					rVal.f3_100 = (string) dseR["tca1_f3_100"];
					rVal.f3_101 = (string) dseR["tca1_f3_101"];
					rVal.f4_201 = (string) dseR["tca1_f4_201"];
					rVal.f4_202 = (string) dseR["tca1_f4_202"];
					rVal.f4_1 = (string) dseR["tca1_f4_1"];
					rVal.f4_2 = (string) dseR["tca1_f4_2"];
					rVal.f4_1c = (string) dseR["tca1_f4_1c"];
					rVal.f4_2c = (string) dseR["tca1_f4_2c"];
					rVal.f4_1t = (string) dseR["tca1_f4_1t"];
					rVal.f4_2t = (string) dseR["tca1_f4_2t"];
					rVal.f4_4 = (string) dseR["tca1_f4_4"];
					rVal.f4_10 = (string) dseR["tca1_f4_10"];
					// The interest and dividend subtotals are kept as strings like the f fields,
					// so no arithmetic or formatting happens here. The values are used exactly as
					// stored.
					rVal.tf_interest = (string)dseR["tca1_tf_interest"];
					rVal.gov_interest = (string)dseR["tca1_gov_interest"];
					rVal.tf_dividend = (string)dseR["tca1_tf_dividend"];
					rVal.gov_dividend = (string)dseR["tca1_gov_dividend"];
					// As with the other flags, each c column must be a non-null boolean. A single
					// null among these aborts the load of the whole return.
					rVal.c1_1 = (bool) dseR["tca1_c1_1"];
					rVal.c1_3 = (bool) dseR["tca1_c1_3"];
					rVal.c1_7 = (bool) dseR["tca1_c1_7"];
					rVal.c1_2 = (bool) dseR["tca1_c1_2"];
					rVal.c1_4 = (bool) dseR["tca1_c1_4"];
					rVal.c2_10 = (bool) dseR["tca1_c2_10"];
					rVal.c2_11 = (bool) dseR["tca1_c2_11"];
					rVal.c2_12 = (bool) dseR["tca1_c2_12"];
					rVal.c2_13 = (bool) dseR["tca1_c2_13"];
					rVal.c2_14 = (bool) dseR["tca1_c2_14"];
					rVal.c2_15 = (bool) dseR["tca1_c2_15"];
					rVal.c2_16 = (bool) dseR["tca1_c2_16"];
					rVal.c2_17 = (bool) dseR["tca1_c2_17"];
					rVal.c2_18 = (bool) dseR["tca1_c2_18"];
					rVal.c2_19 = (bool) dseR["tca1_c2_19"];
					rVal.c2_20 = (bool) dseR["tca1_c2_20"];
					rVal.c2_21 = (bool) dseR["tca1_c2_21"];
					rVal.c2_22 = (bool) dseR["tca1_c2_22"];
					rVal.c2_23 = (bool) dseR["tca1_c2_23"];
					rVal.c2_24 = (bool) dseR["tca1_c2_24"];
					rVal.c2_25 = (bool) dseR["tca1_c2_25"];
					rVal.c2_26 = (bool) dseR["tca1_c2_26"];
					rVal.c2_27 = (bool) dseR["tca1_c2_27"];
					rVal.c2_28 = (bool) dseR["tca1_c2_28"];
					rVal.c2_29 = (bool) dseR["tca1_c2_29"];
					rVal.c2_30 = (bool) dseR["tca1_c2_30"];
					rVal.c2_31 = (bool) dseR["tca1_c2_31"];
					rVal.c2_32 = (bool) dseR["tca1_c2_32"];
					rVal.c2_33 = (bool) dseR["tca1_c2_33"];
					rVal.c2_34 = (bool) dseR["tca1_c2_34"];
					rVal.c2_35 = (bool) dseR["tca1_c2_35"];
					rVal.c2_40 = (bool) dseR["tca1_c2_40"];
					rVal.c2_41 = (bool) dseR["tca1_c2_41"];
					rVal.c2_42 = (bool) dseR["tca1_c2_42"];
					rVal.c2_43 = (bool) dseR["tca1_c2_43"];
					rVal.c2_44 = (bool) dseR["tca1_c2_44"];
					rVal.c2_45 = (bool) dseR["tca1_c2_45"];
					rVal.c2_46 = (bool) dseR["tca1_c2_46"];
					rVal.c2_47 = (bool) dseR["tca1_c2_47"];
					rVal.c2_48 = (bool) dseR["tca1_c2_48"];
					rVal.c2_49 = (bool) dseR["tca1_c2_49"];
					rVal.c2_50 = (bool) dseR["tca1_c2_50"];
					rVal.c2_51 = (bool) dseR["tca1_c2_51"];
					rVal.c2_52 = (bool) dseR["tca1_c2_52"];
					rVal.c2_53 = (bool) dseR["tca1_c2_53"];
					rVal.c2_54 = (bool) dseR["tca1_c2_54"];
					rVal.c2_60 = (bool) dseR["tca1_c2_60"];
					rVal.c2_61 = (bool) dseR["tca1_c2_61"];
					rVal.c2_62 = (bool) dseR["tca1_c2_62"];
					rVal.c2_63 = (bool) dseR["tca1_c2_63"];
					rVal.c2_64 = (bool) dseR["tca1_c2_64"];
					rVal.c2_65 = (bool) dseR["tca1_c2_65"];
					rVal.c2_66 = (bool) dseR["tca1_c2_66"];
					rVal.c2_67 = (bool) dseR["tca1_c2_67"];
					rVal.c2_68 = (bool) dseR["tca1_c2_68"];
					rVal.c2_69 = (bool) dseR["tca1_c2_69"];
					rVal.c2_70 = (bool) dseR["tca1_c2_70"];
					rVal.c2_71 = (bool) dseR["tca1_c2_71"];
					rVal.c2_72 = (bool) dseR["tca1_c2_72"];
					rVal.c2_73 = (bool) dseR["tca1_c2_73"];
					rVal.c2_74 = (bool) dseR["tca1_c2_74"];
					rVal.c3_1 = (bool) dseR["tca1_c3_1"];
				}
			}
			// set club name on attachments
			rVal.i10.clubName = rVal.i22.clubName = rVal.i23.clubName = rVal.i4f.clubName = rVal.f4_201 + ", " + rVal.f4_202;
			// add interest attachment
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX11_CA_565_ATT1"
			                        + "	where tca5_club = " 
			                        + "		@club"
			                        + "	order by tca5_line ");
			// Before this query, every attachment's clubName was set to f4_201 + ", " + f4_202;
			// for example, "Oak Club" and "12-3456789" give "Oak Club, 12-3456789". That step
			// reads header fields, so it must stay after the header read.
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Lines come back in tca5_line order, and one addRecord call is made per row. Each
				// attachment therefore lists its records in that line order.
				while (dseR.Read())
				{
					// The type value chooses the target attachment: 0 goes to i4f, 1 to i10, and 2
					// to i22. Any other value is skipped. The column must be returned as
					// System.Byte.
					byte type = (byte)dseR["tca5_type"];
					// US interest
					if (type== 0)
					{
						// Each of the three targets takes the same three text columns a, b and c.
						rVal.i4f.addRecord((string) dseR["tca5_a"],
						                   (string) dseR["tca5_b"],
						                   (string) dseR["tca5_c"]);
					}
						// US dividend
					else if (type== 1)
					{
						rVal.i10.addRecord((string) dseR["tca5_a"],
						                   (string) dseR["tca5_b"],
						                   (string) dseR["tca5_c"]);
					}
						// foreign dividend
					else if (type== 2)
					{
						rVal.i22.addRecord((string) dseR["tca5_a"],
						                   (string) dseR["tca5_b"],
						                   (string) dseR["tca5_c"]);
					}
				}
			}
			// add foreign interest attachment
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX11_CA_565_ATT2"
			                        + "	where tca6_club = " 
			                        + "		@club"
			                        + "	order by tca6_line ");
			// This is a fresh command again, so it gets its own @club binding.
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// This table has no type column, so every row goes to i23. Each row carries
					// six text columns, a to f, passed in that order.
					rVal.i23.addRecord((string) dseR["tca6_a"],
					                   (string) dseR["tca6_b"],
					                   (string) dseR["tca6_c"],
					                   (string) dseR["tca6_d"],
					                   (string) dseR["tca6_e"],
					                   (string) dseR["tca6_f"]);
				}
			}
			// The returned object holds the header values plus whatever attachment records were
			// found, possibly none.
			return rVal;
		}

		/// <summary>
		/// Reads one member's K-1 row from the AZ table. Beyond the text fields, it carries three
		/// money lines, a member id and a residency flag.
		/// </summary>
		public C165K1_AZ get165K1_AZ(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX11_AZ_K1 " +
				"  where taz2_club =   @club " +
				"    and taz2_member= @member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			C165K1_AZ ret = new C165K1_AZ();
			
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				// Only the first matching row is read. Without one, the object keeps its
				// constructor values, including the numeric lines.
				if (rdr.Read())
				{
					ret.start_date = (string)rdr["taz2_start_date"];
					ret.end_date = (string)rdr["taz2_end_date"];
					ret.amended = (bool)rdr["taz2_amended"];
					ret.ssn = (string)rdr["taz2_ssn"];
					ret.ein = (string)rdr["taz2_ein"];
					ret.addr1 = (string)rdr["taz2_addr1"];
					ret.addr2 = (string)rdr["taz2_addr2"];
					ret.addr3 = (string)rdr["taz2_addr3"];
					ret.club_addr1 = (string)rdr["taz2_club_addr1"];
					ret.club_addr2 = (string)rdr["taz2_club_addr2"];
					ret.club_addr3 = (string)rdr["taz2_club_addr3"];
					ret.ppb = (string)rdr["taz2_ppb"];
					ret.plb = (string)rdr["taz2_plb"];
					ret.pob = (string)rdr["taz2_pob"];
					ret.ppa = (string)rdr["taz2_ppa"];
					ret.pla = (string)rdr["taz2_pla"];
					ret.poa = (string)rdr["taz2_poa"];
					// Money columns are unboxed to decimal first, because a boxed value can only
					// be unboxed to its exact type. The value is then converted to double, so
					// 1234.56m becomes the double nearest 1234.56.
					ret.line1 = (double)(decimal)rdr["taz2_line1"];
					ret.line2 = (double)(decimal)rdr["taz2_line2"];
					ret.line3 = (double)(decimal)rdr["taz2_line3"];
					ret.line12a = (string)rdr["taz2_line12a"];
					// memId must be returned as System.Int32. A column of any other integer width
					// would fail this unboxing.
					ret.memId = (int)rdr["taz2_memId"];
					ret.resident = (bool)rdr["taz2_resident"];
					
				}
			}

			return ret;
		}

		/// <summary>
		/// Reads the club-wide row of the AZ 165 form. It holds dates kept as strings, checkbox
		/// flags with their free-text companions, partner counts, and decimal adjustments converted
		/// to double.
		/// </summary>
		public C165AZ get165_AZ()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX11_AZ_165 " +
				"  where taz1_club =   @club");
			club.DB.Param(cmd, "@club", club.ID);
			C165AZ ret = new C165AZ();

			using (IDataReader rdr = cmd.ExecuteReader())
			{
				if (rdr.Read())
				{
					ret.start_date = (string)rdr["taz1_start_date"];
					ret.end_date = (string)rdr["taz1_end_date"];
					ret.amended = (bool)rdr["taz1_amended"];
					ret.club_name = (string)rdr["taz1_club_name"];
					ret.club_addr1 = (string)rdr["taz1_club_addr1"];
					ret.club_addr2 = (string)rdr["taz1_club_addr2"];
					ret.ein = (string)rdr["taz1_ein"];
					ret.first_return = (bool)rdr["taz1_first_return"];
					ret.address_change = (bool)rdr["taz1_address_change"];
					// Resident and nonresident partner counts are read as two separate ints. This
					// code neither adds them together nor checks them against the member rows.
					ret.num_of_partners_r = (int)rdr["taz1_num_of_partners_r"];
					ret.num_of_partners_nr = (int)rdr["taz1_num_of_partners_nr"];
					ret.club_start_date = (string)rdr["taz1_club_start_date"];
					ret.c1 = (bool)rdr["taz1_c1"];
					ret.c2 = (bool)rdr["taz1_c2"];
					ret.c3 = (bool)rdr["taz1_c3"];
					ret.c4 = (bool)rdr["taz1_c4"];
					ret.c5 = (bool)rdr["taz1_c5"];
					ret.c2_text = (string)rdr["taz1_c2_text"];
					ret.c3_text = (string)rdr["taz1_c3_text"];
					ret.c5_text = (string)rdr["taz1_c5_text"];
					ret.c6_text = (string)rdr["taz1_c6_text"];
					ret.c7_text = (string)rdr["taz1_c7_text"];
					// Each of the six adjustments, and a2 and b3, follows the decimal-then-double
					// conversion. For example, 250.00m in the table arrives as 250.0.
					ret.adj1 = (double)(decimal)rdr["taz1_adj1"];
					ret.adj2 = (double)(decimal)rdr["taz1_adj2"];
					ret.adj3 = (double)(decimal)rdr["taz1_adj3"];
					ret.adj4 = (double)(decimal)rdr["taz1_adj4"];
					ret.adj5 = (double)(decimal)rdr["taz1_adj5"];
					ret.adj6 = (double)(decimal)rdr["taz1_adj6"];
					ret.a2 = (double)(decimal)rdr["taz1_a2"];
					ret.b3 = (double)(decimal)rdr["taz1_b3"];
				}
			}

			return ret;
		}

		/// <summary>
		/// Reads one member's K-1 row from the GA table, which consists only of seven text fields,
		/// f1 to f7.
		/// </summary>
		public C700K1_GA get700K1_GA(int MemberID)
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX11_GA_K1" +
			    "  where tga2_club = @club and tga2_member = @member"
			    );
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			C700K1_GA result = new C700K1_GA();
			using (IDataReader rd = cmd.ExecuteReader())
			{
				// Without a matching row, f1 to f7 keep whatever the C700K1_GA constructor gave
				// them.
				if (rd.Read())
				{
					result.f1 = (string)rd["tga2_f1"];
					result.f2 = (string)rd["tga2_f2"];
					result.f3 = (string)rd["tga2_f3"];
					result.f4 = (string)rd["tga2_f4"];
					result.f5 = (string)rd["tga2_f5"];
					result.f6 = (string)rd["tga2_f6"];
					result.f7 = (string)rd["tga2_f7"];
				}
			}
			return result;

		}

		/// <summary>
		/// Reads the club-wide row of the GA 700 form. It holds eight flags, three pages of text
		/// fields, and the former name and address columns.
		/// </summary>
		public C700GA get700_GA()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX11_GA_700" +
			    "  where tga1_club =      @club"
			    );
			club.DB.Param(cmd, "@club", club.ID);

			C700GA result = new C700GA();
			using (IDataReader rd = cmd.ExecuteReader())
			{
				// Only the first row is used. Every column must be non-null for its cast, or the
				// whole read throws.
				if (rd.Read())
				{
					result.c1_1 = (bool)rd["tga1_c1_1"];
					result.c1_2 = (bool)rd["tga1_c1_2"];
					result.c1_3 = (bool)rd["tga1_c1_3"];
					result.c1_4 = (bool)rd["tga1_c1_4"];
					result.c1_5 = (bool)rd["tga1_c1_5"];
					result.c1_6 = (bool)rd["tga1_c1_6"];
					result.c1_7 = (bool)rd["tga1_c1_7"];
					result.c1_8 = (bool)rd["tga1_c1_8"];

					result.f1_1 = (string)rd["tga1_f1_1"];
					result.f1_2 = (string)rd["tga1_f1_2"];
					result.f1_3 = (string)rd["tga1_f1_3"];
					result.f1_4 = (string)rd["tga1_f1_4"];
					result.f1_5 = (string)rd["tga1_f1_5"];
					result.f1_6 = (string)rd["tga1_f1_6"];
					result.f1_7 = (string)rd["tga1_f1_7"];
					result.f1_8 = (string)rd["tga1_f1_8"];
					result.f1_9 = (string)rd["tga1_f1_9"];
					result.f1_10 = (string)rd["tga1_f1_10"];
					result.f1_11 = (string)rd["tga1_f1_11"];
					result.f1_12 = (string)rd["tga1_f1_12"];
					result.f1_13 = (string)rd["tga1_f1_13"];
					result.f1_14 = (string)rd["tga1_f1_14"];
					result.f1_15 = (string)rd["tga1_f1_15"];
					result.f1_16 = (string)rd["tga1_f1_16"];
					result.f1_17 = (string)rd["tga1_f1_17"];
					result.f1_18 = (string)rd["tga1_f1_18"];
					result.f1_19 = (string)rd["tga1_f1_19"];
					result.f2_1 = (string)rd["tga1_f2_1"];
					result.f2_2 = (string)rd["tga1_f2_2"];
					result.f2_3 = (string)rd["tga1_f2_3"];
					result.f2_4 = (string)rd["tga1_f2_4"];
					result.f2_5 = (string)rd["tga1_f2_5"];
					result.f2_6 = (string)rd["tga1_f2_6"];
					result.f3_1 = (string)rd["tga1_f3_1"];
					result.f3_2 = (string)rd["tga1_f3_2"];
					result.f3_3 = (string)rd["tga1_f3_3"];
					result.f3_4 = (string)rd["tga1_f3_4"];
					result.f3_5 = (string)rd["tga1_f3_5"];
					result.f3_6 = (string)rd["tga1_f3_6"];
					result.f3_7 = (string)rd["tga1_f3_7"];
					result.f3_8 = (string)rd["tga1_f3_8"];
					result.f3_9 = (string)rd["tga1_f3_9"];
					result.f3_10 = (string)rd["tga1_f3_10"];
					result.f3_11 = (string)rd["tga1_f3_11"];
					result.f3_12 = (string)rd["tga1_f3_12"];
					result.f3_13 = (string)rd["tga1_f3_13"];
					result.f3_14 = (string)rd["tga1_f3_14"];
					// The previous name and address fields are copied exactly as stored. Nothing
					// in this method decides whether they are printed.
					result.old_addr = (string)rd["tga1_old_addr"];
					result.old_name = (string)rd["tga1_old_name"];
					result.old_city = (string)rd["tga1_old_city"];
					result.old_state = (string)rd["tga1_old_state"];
					result.old_zip = (string)rd["tga1_old_zip"];
				}
			}
			return result;
		}

		/// <summary>
		/// Reads one member's record from the MD table: name, address, SSN, an ownership percent,
		/// and a residency flag.
		/// </summary>
		public C510record_MD get510record_MD(int MemberID)
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX11_MD_K1" +
			    "  where tmd2_club = @club and tmd2_member = @member"
			    );
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			C510record_MD result = new C510record_MD();
			using (IDataReader rd = cmd.ExecuteReader())
			{
				if (rd.Read())
				{
					result.name = (string)rd["tmd2_name"];
					result.address1 = (string)rd["tmd2_address1"];
					result.address2 = (string)rd["tmd2_address2"];
					result.city = (string)rd["tmd2_city"];
					result.state = (string)rd["tmd2_state"];
					result.zip = (string)rd["tmd2_zip"];
					result.ssn = (string)rd["tmd2_ssn"];

					// The percent column is unboxed as decimal and then converted, so a stored
					// 12.5m arrives as the double 12.5.
					result.percent = (double)(decimal)rd["tmd2_percent"];
					result.resident = (bool)rd["tmd2_resident"];
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the club-wide row of the MD 510 form. It holds flags, club identity and contact
		/// text, resident and nonresident counts, and decimal amounts converted to double.
		/// </summary>
		public C510MD get510_MD()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX11_MD_510" +
			    "  where tmd1_club =      @club"
			    );
			club.DB.Param(cmd, "@club", club.ID);

			C510MD result = new C510MD();
			using (IDataReader rd = cmd.ExecuteReader())
			{
				if (rd.Read())
				{
					result.c1_1 = (bool)rd["tmd1_c1_1"];
					result.c1_2 = (bool)rd["tmd1_c1_2"];
					result.c2_1 = (bool)rd["tmd1_c2_1"];
					result.c2_2 = (bool)rd["tmd1_c2_2"];
					result.c2_3 = (bool)rd["tmd1_c2_3"];
					result.c2_4 = (bool)rd["tmd1_c2_4"];
					result.chb_adj = (bool)rd["tmd1_chb_adj"];
					result.chb_passthrough = (bool)rd["tmd1_chb_passthrough"];
					result.club_name = (string)rd["tmd1_club_name"];
					result.club_address = (string)rd["tmd1_club_address"];
					result.club_city = (string)rd["tmd1_club_city"];
					result.club_state = (string)rd["tmd1_club_state"];
					result.club_zip = (string)rd["tmd1_club_zip"];
					result.club_ein = (string)rd["tmd1_club_ein"];
					result.date_started = (string)rd["tmd1_date_started"];
					result.phone = (string)rd["tmd1_phone"];
					result.years = (string)rd["tmd1_years"];
					// Both counts must be returned as System.Int32. They are copied without any
					// check that they add up to the number of member records.
					result.residents = (int)rd["tmd1_residents"];
					result.non_residents = (int)rd["tmd1_non_residents"];
					result.line2 = (double)(decimal)rd["tmd1_line2"];
					result.line4 = (double)(decimal)rd["tmd1_line4"];
					// The interest subtotals here are numbers, not strings as in the California
					// 565 reader, so a caller has to format them itself.
					result.tf_interest = (double)(decimal)rd["tmd1_tf_interest"];
					result.gov_interest = (double)(decimal)rd["tmd1_gov_interest"];
				}
			}
			return result;
		}
	}
}
