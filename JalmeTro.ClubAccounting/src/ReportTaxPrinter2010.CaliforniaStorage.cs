/*
 * Loads a club's saved tax-form data from the ICA_TAX10_CA_* tables into C565, C565K1 and CSchedD
 * objects, reports whether that data already exists, and writes Schedule D data back. Every query
 * is built from club.DB.Prefix plus a table name and filtered by club.ID, so all methods share the
 * `club` field's connection and identity. InsertSchedD_CA writes a header row and then detail rows
 * tagged with TAccount type codes and line numbers. getSchedD_CA reads the same header and detail
 * rows back, sorting details into short- and long-term lists by those codes. get565_CA reads a
 * header row and then fills four attachment objects from two detail tables.
 */
using System.Data;
using System.Xml.Xsl;
using System.Xml.XPath;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2010 : Report
	{
		#region get565
		/// <summary>
		/// Selects the K1 row for the given member of the current club and copies each column into
		/// a new C565K1. Every field is named after the column minus the tca2_ prefix, so adding a
		/// field means adding both the column and a line here.
		/// </summary>
		public C565K1 get565K1_CA(int MemberID)
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX10_CA_K1"
			                                   + "	where tca2_club = " 
			                                   + "		@club and tca2_member=@member");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			club.DB.Param(idbSelect, "@member", MemberID);
			// create return value
			C565K1 rVal = new C565K1();
			// get database row
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first matching row is read. If the member has no row, rVal keeps
				// whatever values the C565K1 constructor gave it.
				if (dseR.Read())
				{
					// The direct string casts expect each column to hold a string; a database null
					// arrives as DBNull, and the cast throws on it instead of yielding null.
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
					// The numbering jumps from 18 to 33 because only the columns that exist are
					// mapped. Assignment order does not matter, since every value is fetched by
					// column name.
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
					// The bool casts expect the columns to come back as booleans; a column the
					// provider returns as another type, such as an integer, makes the cast throw.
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
			// An empty C565K1 is returned when no row was found, so the result alone does not tell
			// a caller whether the member's data exists.
			return rVal;
		}
		/// <summary>
		/// Runs two queries: one for the single Schedule D header row of the club, then one for all
		/// of its detail rows. Details are sorted into the short-term and long-term lists by their
		/// type code.
		/// </summary>
		public CSchedD getSchedD_CA	()
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX10_CA_SCHED_D"
			                                   + "	where tca3_club = " 
			                                   + "		@club");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			// create return value
			CSchedD rVal = new CSchedD();
			// get database row
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first header row is used; without one, the header fields and
				// club_name_ein keep their CSchedD defaults.
				if (dseR.Read())
				{
					rVal.club_name = (string)dseR["tca3_club_name"];
					rVal.tin0 = (string)dseR["tca3_tin0"];
					rVal.tin1 = (string)dseR["tca3_tin1"];
					// club_name_ein is not stored; it is built from three columns here. For
					// example, club_name "Alpha", tin0 "12" and tin1 "3456789" give "Alpha,
					// 12-3456789".
					rVal.club_name_ein = rVal.club_name + ", " + rVal.tin0 + "-" + rVal.tin1;
					// Gain totals are kept as strings and copied without parsing.
					rVal.stcg_all = (string)dseR["tca3_stcg_all"];
					rVal.ltcg_all = (string)dseR["tca3_ltcg_all"];
					rVal.gain_dis = (string)dseR["tca3_gain_dis"];
					rVal.gains_all = (string)dseR["tca3_gains_all"];
				}
			}
			// add short and long term records
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX10_CA_SCHED_D_ATT"
			                        + "	where tca4_club = " 
			                        + "		@club"
			                        + "  order by tca4_line");
			// idbSelect now refers to a new command, so @club must be bound again for it.
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// The column must come back as a byte for this cast. InsertSchedD_CA writes
					// the type as a byte.
					byte type = (byte)dseR["tca4_type"];
					// short term capital gains
					if ((type == TAccount.DIST_US_STCG))
					{
						// Columns a to f map positionally onto the six arguments of addStcgRecord.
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
						// Rows whose type matches neither code are skipped without error.
						rVal.addLtcgRecord((string)dseR["tca4_a"],
						                   (string)dseR["tca4_b"],
						                   (string)dseR["tca4_c"],
						                   (string)dseR["tca4_d"],
						                   (string)dseR["tca4_e"],
						                   (string)dseR["tca4_f"]);
					}
				}
			}
			return rVal;
		}
		/// <summary>
		/// Reads the club's header row into a new C565, then fills the attachments: i4f, i10 and
		/// i22 from ATT1 by type code, and i23 from every row of ATT2.
		/// </summary>
		public C565 get565_CA()
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX10_CA_565"
			                                   + "	where tca1_club = " 
			                                   + "		@club");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			// create return value
			C565 rVal = new C565();
			// get database row
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first header row is read; with none, every field keeps the C565
				// default.
				if (dseR.Read())
				{
					rVal.f1_4 = (string) dseR["tca1_f1_4"];
					rVal.f1_5 = (string) dseR["tca1_f1_5"];
					rVal.f1_7 = (string) dseR["tca1_f1_7"];
					// f1_58 and f1_60 sit among lower numbers, but assignment order has no effect
					// because each value is fetched by column name.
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
					// These four interest and dividend totals are plain string columns, read like
					// the numbered fields.
					rVal.tf_interest = (string)dseR["tca1_tf_interest"];
					rVal.gov_interest = (string)dseR["tca1_gov_interest"];
					rVal.tf_dividend = (string)dseR["tca1_tf_dividend"];
					rVal.gov_dividend = (string)dseR["tca1_gov_dividend"];
					// The boolean columns must come back as bool for these casts to succeed.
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
			                        + "	from " + club.DB.Prefix + "ICA_TAX10_CA_565_ATT1"
			                        + "	where tca5_club = " 
			                        + "		@club"
			                        + "	order by tca5_line ");
			// The attachments' club name is set just above from f4_201 and f4_202 joined by ", ".
			// That happens before any attachment rows are added, and even when no header row was
			// read, in which case it is built from defaults.
			club.DB.Param(idbSelect, "@club", club.ID);
			// Rows are ordered by tca5_line, so records within each attachment keep their stored
			// line order.
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// The type column must come back as a byte. Codes 0, 1 and 2 pick i4f, i10 and
					// i22; any other value is ignored.
					byte type = (byte)dseR["tca5_type"];
					// US interest
					if (type== 0)
					{
						// Three columns, a, b and c, map positionally onto addRecord.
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
			                        + "	from " + club.DB.Prefix + "ICA_TAX10_CA_565_ATT2"
			                        + "	where tca6_club = " 
			                        + "		@club"
			                        + "	order by tca6_line ");
			// ATT2 has no type column; every row for the club goes to i23, in tca6_line order.
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// This addRecord takes six values, a to f, unlike the three-value records of
					// ATT1.
					rVal.i23.addRecord((string) dseR["tca6_a"],
					                   (string) dseR["tca6_b"],
					                   (string) dseR["tca6_c"],
					                   (string) dseR["tca6_d"],
					                   (string) dseR["tca6_e"],
					                   (string) dseR["tca6_f"]);
				}
			}
			// The returned C565 always has its attachments' club name set, even when no rows were
			// found.
			return rVal;
		}
		#endregion

		#region get AlreadyGenerated
		/// <summary>
		/// Returns true when the club has at least one row in the 565 header table. The K1 and
		/// Schedule D tables are not checked, so data found there alone still gives false.
		/// </summary>
		public bool AlreadyGenerated_CA()
		{
			// create database command
			IDbCommand idbSelect = club.DB.Cmd("select "
			                              + "	*"
			                              + "	from " + club.DB.Prefix + "ICA_TAX10_CA_565"
			                              + "	where tca1_club = " 
			                              + "		@club");
			// set up parameters
			club.DB.Param(idbSelect, "@club", club.ID);
			// Both return paths leave through the using block, so the reader is disposed either
			// way.
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				if (dseR.Read())
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		#endregion

		#region Insert Methods
		/// <summary>
		/// Writes one Schedule D header row for the club, then one detail row per short-term and
		/// per long-term record. Rows are only added; any rows the club already has stay in place.
		/// </summary>
		private void InsertSchedD_CA(CSchedD SchedD)
		{
			IDbCommand idbInsert = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX10_CA_SCHED_D ("
			                               + "	tca3_club, "
			                               + "	tca3_club_name, "
			                               + "	tca3_tin0, "
			                               + "	tca3_tin1, "
			                               + "	tca3_stcg_all, "
			                               + "	tca3_ltcg_all, "
			                               + "	tca3_gains_all, "
			                               + "	tca3_gain_dis)"
			                               + "  values ("
			                               + "	@club, "
			                               + "	@club_name, "
			                               + "	@tin0, "
			                               + "	@tin1, "
			                               + "	@stcg_all, "
			                               + "	@ltcg_all, "
			                               + "	@gains_all, "
			                               + "	@gain_dis)");
			// club.ID is bound without a format. Each string parameter carries a StringFormat with
			// the size shown: 200 for the name, 30 for tin1 and 15 for the rest; club.DB.Param
			// decides how that size applies.
			club.DB.Param(idbInsert, "@club", club.ID);
			club.DB.Param(idbInsert, "@club_name", new StringFormat(200), SchedD.club_name);
			club.DB.Param(idbInsert, "@tin0", new StringFormat(15), SchedD.tin0);
			club.DB.Param(idbInsert, "@tin1", new StringFormat(30), SchedD.tin1);
			club.DB.Param(idbInsert, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
			club.DB.Param(idbInsert, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
			club.DB.Param(idbInsert, "@gains_all", new StringFormat(15), SchedD.gains_all);
			club.DB.Param(idbInsert, "@gain_dis", new StringFormat(15), SchedD.gain_dis);
			// The header is written before the detail command is built, so it is stored even if a
			// detail insert later fails.
			idbInsert.ExecuteNonQuery();
			// insert details now
			idbInsert = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX10_CA_SCHED_D_ATT ("
			                        + "	tca4_club, "
			                        + "	tca4_type, "
			                        + "	tca4_line, "
			                        + "	tca4_a, "
			                        + "	tca4_b, "
			                        + "	tca4_c, "
			                        + "	tca4_d, "
			                        + "	tca4_e, "
			                        + "	tca4_f)"															
			                        + "  values ("
			                        + "	@club, "
			                        + "	@type, "
			                        + "	@line, "
			                        + "	@a, "
			                        + "	@b, "
			                        + "	@c, "
			                        + "	@d, "
			                        + "	@e, "
			                        + "	@f)");
			// One command object is reused for every detail row, and its parameters are rebuilt
			// for each record.
			CSchedDrecord recs = null;
			// short term capital gains
			for (int i = 0; i < SchedD.stcgRecords.Count; i++)
			{
				// Elements of stcgRecords must be CSchedDrecord instances, or this cast throws.
				recs = (CSchedDrecord)SchedD.stcgRecords[i];
				// Clearing first is needed because Param adds parameters; without it, the second
				// row would bind each name twice.
				idbInsert.Parameters.Clear();
				club.DB.Param(idbInsert, "@club", club.ID);
				// This byte code is the value getSchedD_CA compares against to put the row back in
				// the short-term list.
				club.DB.Param(idbInsert, "@type", (byte) TAccount.DIST_US_STCG);
				club.DB.Param(idbInsert, "@line", i+1);
				// Field a is passed with size 50; b to f use 15.
				club.DB.Param(idbInsert, "@a", new StringFormat(50), recs.a);
				club.DB.Param(idbInsert, "@b", new StringFormat(15), recs.b);
				club.DB.Param(idbInsert, "@c", new StringFormat(15), recs.c);
				club.DB.Param(idbInsert, "@d", new StringFormat(15), recs.d);
				club.DB.Param(idbInsert, "@e", new StringFormat(15), recs.e);
				club.DB.Param(idbInsert, "@f", new StringFormat(15), recs.f);
				// One insert runs per record; an empty list writes no detail rows.
				idbInsert.ExecuteNonQuery();
			}
			// long term capital gains
			for (int i = 0; i < SchedD.ltcgRecords.Count; i++)
			{
				// Elements of ltcgRecords must also be CSchedDrecord instances.
				recs = (CSchedDrecord)SchedD.ltcgRecords[i];
				// Cleared again so the bindings left from the last short-term row are not carried
				// over.
				idbInsert.Parameters.Clear();
				club.DB.Param(idbInsert, "@club", club.ID);
				// Tagged with the long-term code so getSchedD_CA routes these rows to the
				// long-term list.
				club.DB.Param(idbInsert, "@type", (byte) TAccount.DIST_US_LTCG);
				club.DB.Param(idbInsert, "@line", i+1);
				club.DB.Param(idbInsert, "@a", new StringFormat(50), recs.a);
				club.DB.Param(idbInsert, "@b", new StringFormat(15), recs.b);
				club.DB.Param(idbInsert, "@c", new StringFormat(15), recs.c);
				club.DB.Param(idbInsert, "@d", new StringFormat(15), recs.d);
				club.DB.Param(idbInsert, "@e", new StringFormat(15), recs.e);
				club.DB.Param(idbInsert, "@f", new StringFormat(15), recs.f);
				idbInsert.ExecuteNonQuery();
			}
		}	
		#endregion
	}
}
