/*
 * Moves a club's stored tax figures between the database and in-memory objects. Three public
 * getters rebuild C565K1, CSchedD and C565 objects from the prefixed ICA_TAX12_CA_* tables, and
 * two private insert methods write CSchedD and C565 objects back. Every table read and write is
 * scoped by club.ID (the K1 read also by member), table names come from club.DB.Prefix, and every
 * value is bound through club.DB.Param. Each object is stored as one header row plus zero or more
 * attachment rows numbered by a line column: getters read the first header row and then fill
 * record lists in line order, while inserters write the header first and number attachment rows
 * from 1. A numeric type column routes attachment rows to the right list, and the type codes the
 * inserters write match the ones the getters test.
 */
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2012 : Report
	{
		#region get565
		/// <summary>
		/// Builds a C565K1 for one member of the current club, filtering on both club.ID and
		/// MemberID. If no row matches, the freshly constructed object is returned unchanged, so a
		/// missing row and a row holding the constructor's default values look the same to the
		/// caller.
		/// </summary>
		public C565K1 get565K1_CA(int MemberID)
		{
			// select * is used and columns are then fetched by name, so a renamed or dropped
			// column in ICA_TAX12_CA_K1 shows up only at run time, as an exception from the
			// reader's indexer.
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX12_CA_K1"
			                                   + "	where tca2_club = " 
			                                   + "		@club and tca2_member=@member");
			// Club and member go in as parameters; only the table prefix is concatenated into the
			// SQL text.
			club.DB.Param(idbSelect, "@club", club.ID);
			club.DB.Param(idbSelect, "@member", MemberID);
			// Created before the query so that a result exists even when the reader returns no
			// row.
			C565K1 rVal = new C565K1();
			// The using block disposes the reader once the single row has been copied out.
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first row is consumed. The query has no order by, so if several rows
				// share this club and member, which one is read depends on the database and the
				// rest are ignored.
				if (dseR.Read())
				{
					// Each string column is cast directly, so every one must hold a non-null
					// string: a NULL arrives as DBNull.Value and the cast throws
					// InvalidCastException. The fields read are not a contiguous range, so adding
					// a field means adding both the property and a line here for the tca2_ column
					// with the same suffix.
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
					// The c and t suffixes after a number are separate columns, each read into its
					// own string field.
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
					// userName is the one K1 string read from a column outside the f-number
					// pattern.
					rVal.userName = (string) dseR["tca2_username"];
					// The c fields are unboxed to bool, so their columns must be non-null and map
					// to System.Boolean.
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
			// Returned whether or not a row was found.
			return rVal;
		}
		/// <summary>
		/// Builds a CSchedD for the current club from two tables: a header row in
		/// ICA_TAX12_CA_SCHED_D and ordered attachment rows in ICA_TAX12_CA_SCHED_D_ATT that are
		/// split by type into two record lists. Neither query uses values from the other, and both
		/// filter only on club.ID.
		/// </summary>
		public CSchedD getSchedD_CA	()
		{
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX12_CA_SCHED_D"
			                                   + "	where tca3_club = " 
			                                   + "		@club");
			club.DB.Param(idbSelect, "@club", club.ID);
			// Allocated up front, so a club with no header row still gets an object, and
			// attachment records can still be added to it.
			CSchedD rVal = new CSchedD();
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first header row is read; with no order by, which row that is among
				// several depends on the database.
				if (dseR.Read())
				{
					// String columns are cast directly and must be non-null, as in the K1 read.
					rVal.club_name = (string)dseR["tca3_club_name"];
					rVal.tin0 = (string)dseR["tca3_tin0"];
					rVal.tin1 = (string)dseR["tca3_tin1"];
					// Derived rather than stored, and InsertSchedD_CA does not write it. For
					// club_name "Oak Club", tin0 "12" and tin1 "345" it yields "Oak Club, 12-345".
					// It is set only when a header row exists.
					rVal.club_name_ein = rVal.club_name + ", " + rVal.tin0 + "-" + rVal.tin1;
					rVal.stcg_all = (string)dseR["tca3_stcg_all"];
					rVal.ltcg_all = (string)dseR["tca3_ltcg_all"];
					rVal.gain_dis = (string)dseR["tca3_gain_dis"];
					rVal.gains_all = (string)dseR["tca3_gains_all"];
				}
			}
			// The command variable is reused for the attachment query; the first reader is already
			// closed by its using block before this one opens. order by tca4_line keeps records in
			// the order InsertSchedD_CA numbered them. Line numbers restart at 1 for each type, so
			// rows of the two types interleave in the result, but each type goes to its own list
			// and keeps its own 1, 2, 3 order.
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX12_CA_SCHED_D_ATT"
			                        + "	where tca4_club = " 
			                        + "		@club"
			                        + "  order by tca4_line");
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// The type column is unboxed straight to byte, so its provider type must map
					// to System.Byte; an int column would make this cast throw.
					byte type = (byte)dseR["tca4_type"];
					// A row whose type matches neither constant falls through both branches and is
					// skipped without error.
					if ((type == TAccount.DIST_US_STCG))
					{
						// The six string columns a to f are passed in that order, the same six
						// that feed addLtcgRecord below.
						rVal.addStcgRecord((string)dseR["tca4_a"],
						                   (string)dseR["tca4_b"],
						                   (string)dseR["tca4_c"],
						                   (string)dseR["tca4_d"],
						                   (string)dseR["tca4_e"],
						                   (string)dseR["tca4_f"]);
					}
					else if ((type == TAccount.DIST_US_LTCG))
					{
						rVal.addLtcgRecord((string)dseR["tca4_a"],
						                   (string)dseR["tca4_b"],
						                   (string)dseR["tca4_c"],
						                   (string)dseR["tca4_d"],
						                   (string)dseR["tca4_e"],
						                   (string)dseR["tca4_f"]);
					}
				}
			}
			// Header fields keep their defaults when no header row exists, while the two
			// attachment lists may still have been filled.
			return rVal;
		}
		/// <summary>
		/// Builds a C565 for the current club from three tables: the header row in
		/// ICA_TAX12_CA_565, three record lists from ICA_TAX12_CA_565_ATT1 selected by type, and
		/// one list from ICA_TAX12_CA_565_ATT2. Each reader is closed by its using block before the
		/// next query opens one.
		/// </summary>
		public C565 get565_CA()
		{
			IDbCommand idbSelect = club.DB.Cmd("select "
			                                   + "	*"
			                                   + "	from " + club.DB.Prefix + "ICA_TAX12_CA_565"
			                                   + "	where tca1_club = " 
			                                   + "		@club");
			club.DB.Param(idbSelect, "@club", club.ID);
			// Created before any query, so the clubName assignment and the attachment loops have
			// an object to write into even when no header row exists.
			C565 rVal = new C565();
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				// Only the first header row for the club is read; any further rows are not
				// consumed.
				if (dseR.Read())
				{
					// f1_58 is read between f1_7 and f1_9, the same column order Insert565_CA
					// uses. Each assignment is independent, so the order has no effect on the
					// result.
					rVal.f1_4 = (string) dseR["tca1_f1_4"];
					rVal.f1_5 = (string) dseR["tca1_f1_5"];
					rVal.f1_7 = (string) dseR["tca1_f1_7"];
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
					// These four columns come last in Insert565_CA's column list but are read here
					// before the c fields; reads go by name, so the position difference has no
					// effect.
					rVal.tf_interest = (string)dseR["tca1_tf_interest"];
					rVal.gov_interest = (string)dseR["tca1_gov_interest"];
					rVal.tf_dividend = (string)dseR["tca1_tf_dividend"];
					rVal.gov_dividend = (string)dseR["tca1_gov_dividend"];
					// Boolean columns are unboxed with a direct cast and must be non-null. The c2
					// numbers skip 36 to 39 and 55 to 59, exactly as in the columns Insert565_CA
					// writes.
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
			// Runs after the header read whether or not a row was found, and gives all four
			// sub-objects the same clubName string built from f4_201 and f4_202. For "Oak Club"
			// and "12-345" the value is "Oak Club, 12-345"; if both fields are null it becomes ",
			// ", because concatenation treats null as empty. Insert565_CA never stores clubName,
			// so this is the only place it is set here.
			rVal.i10.clubName = rVal.i22.clubName = rVal.i23.clubName = rVal.i4f.clubName = rVal.f4_201 + ", " + rVal.f4_202;
			// ICA_TAX12_CA_565_ATT1 holds three record lists in one table, told apart by
			// tca5_type. Ordering by tca5_line keeps each list in insertion order, because
			// Insert565_CA restarts line numbers at 1 for each type.
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX12_CA_565_ATT1"
			                        + "	where tca5_club = " 
			                        + "		@club"
			                        + "	order by tca5_line ");
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// Unboxed as byte, matching the (byte) values Insert565_CA binds for this
					// column.
					byte type = (byte)dseR["tca5_type"];
					// Type 0 feeds i4f, 1 feeds i10 and 2 feeds i22, the same codes Insert565_CA
					// writes for those lists; a row with any other value is skipped.
					if (type== 0)
					{
						rVal.i4f.addRecord((string) dseR["tca5_a"],
						                   (string) dseR["tca5_b"],
						                   (string) dseR["tca5_c"]);
					}
					else if (type== 1)
					{
						rVal.i10.addRecord((string) dseR["tca5_a"],
						                   (string) dseR["tca5_b"],
						                   (string) dseR["tca5_c"]);
					}
					else if (type== 2)
					{
						rVal.i22.addRecord((string) dseR["tca5_a"],
						                   (string) dseR["tca5_b"],
						                   (string) dseR["tca5_c"]);
					}
				}
			}
			// ATT2 has no type column, so all its rows for the club go to i23, in tca6_line order.
			idbSelect = club.DB.Cmd("select "
			                        + "	*"
			                        + "	from " + club.DB.Prefix + "ICA_TAX12_CA_565_ATT2"
			                        + "	where tca6_club = " 
			                        + "		@club"
			                        + "	order by tca6_line ");
			club.DB.Param(idbSelect, "@club", club.ID);
			using (IDataReader dseR = idbSelect.ExecuteReader())
			{
				while (dseR.Read())
				{
					// Six strings a to f per row, matching the six columns Insert565_CA writes for
					// each i23 record.
					rVal.i23.addRecord((string) dseR["tca6_a"],
					                   (string) dseR["tca6_b"],
					                   (string) dseR["tca6_c"],
					                   (string) dseR["tca6_d"],
					                   (string) dseR["tca6_e"],
					                   (string) dseR["tca6_f"]);
				}
			}
			// The result carries the header fields, the shared clubName on all four sub-objects
			// and every attachment row found for the club.
			return rVal;
		}
		#endregion

		#region Insert Methods
		/// <summary>
		/// Writes a CSchedD as one ICA_TAX12_CA_SCHED_D header row plus one
		/// ICA_TAX12_CA_SCHED_D_ATT row per short-term and long-term record, the inverse of
		/// getSchedD_CA. club_name_ein is not written, because getSchedD_CA rebuilds it. The method
		/// only adds rows and does not remove any existing rows for the club.
		/// </summary>
		private void InsertSchedD_CA(CSchedD SchedD)
		{
			IDbCommand idbInsert = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX12_CA_SCHED_D ("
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
			// The StringFormat argument varies by column: 200 for club_name, 30 for tin1 and 15
			// for tin0 and the four amount fields.
			club.DB.Param(idbInsert, "@club", club.ID);
			club.DB.Param(idbInsert, "@club_name", new StringFormat(200), SchedD.club_name);
			club.DB.Param(idbInsert, "@tin0", new StringFormat(15), SchedD.tin0);
			club.DB.Param(idbInsert, "@tin1", new StringFormat(30), SchedD.tin1);
			club.DB.Param(idbInsert, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
			club.DB.Param(idbInsert, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
			club.DB.Param(idbInsert, "@gains_all", new StringFormat(15), SchedD.gains_all);
			club.DB.Param(idbInsert, "@gain_dis", new StringFormat(15), SchedD.gain_dis);
			// The header is written before any attachment row. The two tables share only the club
			// id, so the attachment rows do not reference the header row itself.
			idbInsert.ExecuteNonQuery();
			// One command text serves every attachment row of both types; only the bound values
			// change from row to row.
			idbInsert = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX12_CA_SCHED_D_ATT ("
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
			// Shared by both loops. Each list element is cast to CSchedDrecord, so both lists must
			// hold only that type or the cast throws InvalidCastException.
			CSchedDrecord recs = null;
			for (int i = 0; i < SchedD.stcgRecords.Count; i++)
			{
				recs = (CSchedDrecord)SchedD.stcgRecords[i];
				// Clears the previous row's bindings before all nine values are bound again, so no
				// earlier binding carries over to this execution.
				idbInsert.Parameters.Clear();
				club.DB.Param(idbInsert, "@club", club.ID);
				// The type byte is what getSchedD_CA tests to send this row back to the short-term
				// list.
				club.DB.Param(idbInsert, "@type", (byte) TAccount.DIST_US_STCG);
				club.DB.Param(idbInsert, "@line", i+1);
				// Column a uses a StringFormat of 50; b through f use 15.
				club.DB.Param(idbInsert, "@a", new StringFormat(50), recs.a);
				club.DB.Param(idbInsert, "@b", new StringFormat(15), recs.b);
				club.DB.Param(idbInsert, "@c", new StringFormat(15), recs.c);
				club.DB.Param(idbInsert, "@d", new StringFormat(15), recs.d);
				club.DB.Param(idbInsert, "@e", new StringFormat(15), recs.e);
				club.DB.Param(idbInsert, "@f", new StringFormat(15), recs.f);
				idbInsert.ExecuteNonQuery();
			}
			// Same as the loop above but for long-term records, tagged with DIST_US_LTCG so the
			// getter puts them in the long-term list.
			for (int i = 0; i < SchedD.ltcgRecords.Count; i++)
			{
				recs = (CSchedDrecord)SchedD.ltcgRecords[i];
				idbInsert.Parameters.Clear();
				club.DB.Param(idbInsert, "@club", club.ID);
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

		/// <summary>
		/// Writes a C565 as one ICA_TAX12_CA_565 header row, then its i4f, i10 and i22 records into
		/// ICA_TAX12_CA_565_ATT1 and its i23 records into ICA_TAX12_CA_565_ATT2, the inverse of
		/// get565_CA. It returns the identity value read after the header insert, or 0 when that
		/// value is 0 or no row comes back; in that case no attachment rows are written.
		/// </summary>
		private int Insert565_CA(C565 i565) {
			// Stays 0 unless the identity query returns a row; 0 is the value tested before any
			// attachment insert.
			int id = 0;
			// The column list and the values list must keep the same count and order, because the
			// insert pairs them by position. Adding a field means adding a column, a placeholder
			// and a Param call in matching positions.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX12_CA_565 ( " +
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
			// Parameters are bound in the same order the placeholders appear, so the statement
			// stays correct even with providers that bind by position rather than by name.
			club.DB.Param(cmd, "@club", club.ID);
			// The f1 and f2 fields, f3_201, f3_202, f4_201 and f4_202 use a StringFormat of 100;
			// the other f3 and f4 fields and the four interest and dividend fields use 15.
			club.DB.Param(cmd, "@f1_4", new StringFormat(100), i565.f1_4);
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
			club.DB.Param(cmd, "@f3_75", new StringFormat(15), i565.f3_75);
			club.DB.Param(cmd, "@f3_11", new StringFormat(15), i565.f3_11);
			club.DB.Param(cmd, "@f3_12", new StringFormat(15), i565.f3_12);
			club.DB.Param(cmd, "@f3_13", new StringFormat(15), i565.f3_13);
			club.DB.Param(cmd, "@f3_14", new StringFormat(15), i565.f3_14);
			club.DB.Param(cmd, "@f3_11c", new StringFormat(15), i565.f3_11c);
			club.DB.Param(cmd, "@f3_12c", new StringFormat(15), i565.f3_12c);
			club.DB.Param(cmd, "@f3_13c", new StringFormat(15), i565.f3_13c);
			club.DB.Param(cmd, "@f3_14c", new StringFormat(15), i565.f3_14c);
			club.DB.Param(cmd, "@f3_11t", new StringFormat(15), i565.f3_11t);
			club.DB.Param(cmd, "@f3_12t", new StringFormat(15), i565.f3_12t);
			club.DB.Param(cmd, "@f3_13t", new StringFormat(15), i565.f3_13t);
			club.DB.Param(cmd, "@f3_14t", new StringFormat(15), i565.f3_14t);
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
			club.DB.Param(cmd, "@f3_55", new StringFormat(15), i565.f3_55);
			club.DB.Param(cmd, "@f3_56", new StringFormat(15), i565.f3_56);
			club.DB.Param(cmd, "@f3_55c", new StringFormat(15), i565.f3_55c);
			club.DB.Param(cmd, "@f3_56c", new StringFormat(15), i565.f3_56c);
			club.DB.Param(cmd, "@f3_55t", new StringFormat(15), i565.f3_55t);
			club.DB.Param(cmd, "@f3_56t", new StringFormat(15), i565.f3_56t);
			club.DB.Param(cmd, "@f3_57", new StringFormat(15), i565.f3_57);
			club.DB.Param(cmd, "@f3_58", new StringFormat(15), i565.f3_58);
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
			// get565_CA joins these two values into the clubName it gives the four sub-objects
			// when the row is read back.
			club.DB.Param(cmd, "@f4_201", new StringFormat(100), i565.f4_201);
			club.DB.Param(cmd, "@f4_202", new StringFormat(100), i565.f4_202);
			club.DB.Param(cmd, "@f4_1", new StringFormat(15), i565.f4_1);
			club.DB.Param(cmd, "@f4_2", new StringFormat(15), i565.f4_2);
			club.DB.Param(cmd, "@f4_1c", new StringFormat(15), i565.f4_1c);
			club.DB.Param(cmd, "@f4_2c", new StringFormat(15), i565.f4_2c);
			club.DB.Param(cmd, "@f4_1t", new StringFormat(15), i565.f4_1t);
			club.DB.Param(cmd, "@f4_2t", new StringFormat(15), i565.f4_2t);
			club.DB.Param(cmd, "@f4_4", new StringFormat(15), i565.f4_4);
			club.DB.Param(cmd, "@f4_10", new StringFormat(15), i565.f4_10);
			// Boolean fields use the Param overload that takes no StringFormat.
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
			club.DB.Param(cmd, "@c3_1", i565.c3_1);
			club.DB.Param(cmd, "@tf_interest", new StringFormat(15), i565.tf_interest);
			club.DB.Param(cmd, "@gov_interest", new StringFormat(15), i565.gov_interest);
			club.DB.Param(cmd, "@tf_dividend", new StringFormat(15), i565.tf_dividend);
			club.DB.Param(cmd, "@gov_dividend", new StringFormat(15), i565.gov_dividend);
			// The header must be inserted before the identity query below, and no other insert may
			// run on this connection in between, or @@IDENTITY would report that other row's
			// identity.
			cmd.ExecuteNonQuery();

			// @@IDENTITY returns the last identity value generated on the connection. The reader
			// is closed by the using block before the attachment inserts run.
			using (IDataReader dr = club.DB.Cmd("select      @@IDENTITY").ExecuteReader()) {
				if (dr.Read()) {
					// The value passes through its string form, so a numeric result such as
					// decimal 42 becomes "42" and parses to 42.
					id = int.Parse(dr[0].ToString());
				}
			}

			// A zero id ends the method before any attachment row is written. The header row has
			// already been inserted at this point and stays in place.
			if (id == 0) return 0;

			// One command text serves all three ATT1 lists; their rows differ only in tca5_type,
			// the line number and the three values.
			cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX12_CA_565_ATT1 ( "+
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
				// Shared by the three loops. Each element is cast to C565aux1record, so all three
				// lists must hold only that type.
				C565aux1record record = null;
				for (int k = 0; k < i565.i4f.records.Count; k++) {
					record = (C565aux1record)i565.i4f.records[k];
					// Bindings from the previous row are cleared before the six values are bound
					// again.
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					// Type 0 marks i4f rows, 1 marks i10 and 2 marks i22; get565_CA uses the same
					// codes to sort rows back into these lists.
					club.DB.Param(cmd, "@type", (byte)0);
					club.DB.Param(cmd, "@line", k + 1);
					// Column a uses a StringFormat of 25; b and c use 50.
					club.DB.Param(cmd, "@a", new StringFormat(25), record.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), record.b);
					club.DB.Param(cmd, "@c", new StringFormat(50), record.c);
					cmd.ExecuteNonQuery();
				}
				// Same pattern for i10, tagged with type 1.
				for (int k = 0; k < i565.i10.records.Count; k++) {
					record = (C565aux1record)i565.i10.records[k];
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@type", (byte)1);
					club.DB.Param(cmd, "@line", k + 1);
					club.DB.Param(cmd, "@a", new StringFormat(25), record.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), record.b);
					club.DB.Param(cmd, "@c", new StringFormat(50), record.c);
					cmd.ExecuteNonQuery();
				}
				// Same pattern for i22, tagged with type 2. Only a, b and c are stored for each
				// record; clubName is not written.
				for (int k = 0; k < i565.i22.records.Count; k++) {
					record = (C565aux1record)i565.i22.records[k];
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@type", (byte)2);
					club.DB.Param(cmd, "@line", k + 1);
					club.DB.Param(cmd, "@a", new StringFormat(25), record.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), record.b);
					club.DB.Param(cmd, "@c", new StringFormat(50), record.c);
					cmd.ExecuteNonQuery();
				}

				// ATT2 has no type column, so i23 rows are told apart only by club and line.
				cmd = club.DB.Cmd(
					"insert into " + club.DB.Prefix + "ICA_TAX12_CA_565_ATT2 ( " +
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
				// Each element is cast to C565aux2record, whose six string fields a to f are
				// written in that order.
				C565aux2record r2 = null;
				// Lines again start at 1, independent of the numbering in ATT1.
				for (int k = 0; k < i565.i23.records.Count; k++) {
					r2 = (C565aux2record)i565.i23.records[k];
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@line", k + 1);
					// StringFormat arguments are 15 for a, 50 for b and 30 for c through f.
					club.DB.Param(cmd, "@a", new StringFormat(15), r2.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), r2.b);
					club.DB.Param(cmd, "@c", new StringFormat(30), r2.c);
					club.DB.Param(cmd, "@d", new StringFormat(30), r2.d);
					club.DB.Param(cmd, "@e", new StringFormat(30), r2.e);
					club.DB.Param(cmd, "@f", new StringFormat(30), r2.f);
					cmd.ExecuteNonQuery();
				}
				// The returned id comes from the header insert; none of the attachment rows
				// written above stores this value.
				return id;
			}
		}

	}
}
