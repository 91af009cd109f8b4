/*
 * Loads and saves the California tax form data kept per club in database tables whose names start
 * with the configured prefix. Each loader runs a parameterized query filtered by the current club
 * ID (and a member ID for the K-1), then copies the columns of the first row into a form object of
 * string and bool fields. Attachment tables are read in line order, and each row is routed by its
 * type column to one of the object's record lists. InsertSchedD_CA is the write side of
 * getSchedD_CA: the line numbers and type codes it stores are the ones that loader later sorts and
 * dispatches on.
 */
#region Using directives

using System.Data;

using JalmeTro.Util;
using JalmeTro.Data;

#endregion

namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// California Tax FTB 565/565K1 report for current fiscal year printing and save storage
	/// </summary>
	 
	public partial class ReportTaxPrinter2008 : Report {
		#region loadings

		/// <summary>
		/// Returns the saved K-1 values for one member of the current club, or a fresh C565K1 with
		/// its default field values if no row matches.
		/// </summary>
		public C565K1 get565K1_CA(int MemberID) {
			// The table name is built from the prefix, but the club and member values are bound as
			// parameters rather than concatenated into the SQL.
			IDbCommand tmpCmd=club.DB.Cmd(
				"select *"
				+" from " + club.DB.Prefix + "ICA_TAX08_CA_K1"
				+" where tca2_club =      @club"
				+" and tca2_member=@member");
			club.DB.Param(tmpCmd,"@club",club.ID);
			club.DB.Param(tmpCmd,"@member",MemberID);
			C565K1 ftbK1=new C565K1();
			using (IDataReader dr=tmpCmd.ExecuteReader()) {
				// Only the first matching row is read, so a duplicate row for the same club and
				// member is ignored. Each column must hold a non-null value of the cast type,
				// since casting DBNull to string or bool throws InvalidCastException.
				if(dr.Read()) {
					ftbK1.f1_4=(string)dr["tca2_f1_4"];
					ftbK1.f1_5=(string)dr["tca2_f1_5"];
					ftbK1.f1_6=(string)dr["tca2_f1_6"];
					ftbK1.f1_7=(string)dr["tca2_f1_7"];
					ftbK1.f1_8=(string)dr["tca2_f1_8"];
					ftbK1.f1_9=(string)dr["tca2_f1_9"];
					ftbK1.f1_10=(string)dr["tca2_f1_10"];
					ftbK1.f1_11=(string)dr["tca2_f1_11"];
					ftbK1.f1_12=(string)dr["tca2_f1_12"];
					ftbK1.f1_13=(string)dr["tca2_f1_13"];
					ftbK1.f1_14=(string)dr["tca2_f1_14"];
					ftbK1.f1_15=(string)dr["tca2_f1_15"];
					ftbK1.f1_16=(string)dr["tca2_f1_16"];
					ftbK1.f1_17=(string)dr["tca2_f1_17"];
					ftbK1.f1_18=(string)dr["tca2_f1_18"];
					ftbK1.f1_33=(string)dr["tca2_f1_33"];
					ftbK1.f1_34=(string)dr["tca2_f1_34"];
					ftbK1.f1_33c=(string)dr["tca2_f1_33c"];
					ftbK1.f1_34c=(string)dr["tca2_f1_34c"];
					ftbK1.f1_33t=(string)dr["tca2_f1_33t"];
					ftbK1.f1_34t=(string)dr["tca2_f1_34t"];
					ftbK1.f1_36=(string)dr["tca2_f1_36"];
					ftbK1.f1_37=(string)dr["tca2_f1_37"];
					ftbK1.f1_38=(string)dr["tca2_f1_38"];
					ftbK1.f1_39=(string)dr["tca2_f1_39"];
					ftbK1.f1_43=(string)dr["tca2_f1_43"];
					ftbK1.f1_45=(string)dr["tca2_f1_45"];
					ftbK1.f1_47=(string)dr["tca2_f1_47"];
					ftbK1.f2_2=(string)dr["tca2_f2_2"];
					ftbK1.f2_2c=(string)dr["tca2_f2_2c"];
					ftbK1.f2_2t=(string)dr["tca2_f2_2t"];
					ftbK1.f2_3=(string)dr["tca2_f2_3"];
					ftbK1.f2_15=(string)dr["tca2_f2_15"];
					ftbK1.f2_14=(string)dr["tca2_f2_14"];
					ftbK1.f2_23=(string)dr["tca2_f2_23"];
					ftbK1.f2_27=(string)dr["tca2_f2_27"];
					ftbK1.f2_27c=(string)dr["tca2_f2_27c"];
					ftbK1.f2_27t=(string)dr["tca2_f2_27t"];
					ftbK1.f2_28c=(string)dr["tca2_f2_28c"];
					ftbK1.f2_28t=(string)dr["tca2_f2_28t"];
					ftbK1.f2_29=(string)dr["tca2_f2_29"];
					ftbK1.f2_30=(string)dr["tca2_f2_30"];
					ftbK1.f2_31=(string)dr["tca2_f2_31"];
					ftbK1.userName=(string)dr["tca2_username"];

					// The c* fields are bool flags, read from bool columns, while the f* fields
					// are text values.
					ftbK1.c1_1=(bool)dr["tca2_c1_1"];
					ftbK1.c1_2=(bool)dr["tca2_c1_2"];
					ftbK1.c1_3=(bool)dr["tca2_c1_3"];
					ftbK1.c1_4=(bool)dr["tca2_c1_4"];
					ftbK1.c1_5=(bool)dr["tca2_c1_5"];
					ftbK1.c1_7=(bool)dr["tca2_c1_7"];
					ftbK1.c1_8=(bool)dr["tca2_c1_8"];

					ftbK1.c2_1=(bool)dr["tca2_c2_1"];
				}
			}

			return ftbK1;
		}
	
		
		/// <summary>
		/// Builds the club's Schedule D from a header table and an attachment table. It returns a
		/// populated object even when no header row exists, in which case only the attachment lists
		/// may have content.
		/// </summary>
		public CSchedD getSchedD_CA() {
			IDbCommand tmpCmd=club.DB.Cmd(
				"select *"
				+" from " + club.DB.Prefix + "ICA_TAX08_CA_SCHED_D"
				+" where tca3_club =      @club");
			club.DB.Param(tmpCmd,"@club",club.ID);
			CSchedD SchedD=new CSchedD();
			using (IDataReader dr=tmpCmd.ExecuteReader()) {
				// If there is no header row, club_name_ein is never assigned and keeps its default
				// value.
				if(dr.Read()) {
					SchedD.club_name=(string)dr["tca3_club_name"];
					SchedD.tin0=(string)dr["tca3_tin0"];
					SchedD.tin1=(string)dr["tca3_tin1"];
					// Derived rather than stored. For example, club_name "A", tin0 "12" and tin1
					// "345" give "A, 12-345".
					SchedD.club_name_ein=SchedD.club_name+", "+SchedD.tin0+"-"+SchedD.tin1;
					SchedD.stcg_all=(string)dr["tca3_stcg_all"];
					SchedD.ltcg_all=(string)dr["tca3_ltcg_all"];
					SchedD.gain_dis=(string)dr["tca3_gain_dis"];
					SchedD.gains_all=(string)dr["tca3_gains_all"];
				}
			}

			// The same command variable is reused for the second query. The first reader has
			// already been disposed by its using block at this point.
			tmpCmd=club.DB.Cmd(
				"select *"
				+" from " + club.DB.Prefix + "ICA_TAX08_CA_SCHED_D_ATT"
				+" where tca4_club =      @club"
				+"  order by tca4_line");
			club.DB.Param(tmpCmd,"@club",club.ID);
 			using (IDataReader dr=tmpCmd.ExecuteReader()) {
				// Rows arrive sorted by line number only, so short-term and long-term rows can
				// interleave. Dispatching on the type keeps each list in its own stored order. For
				// example, stored rows (STCG,1), (STCG,2), (LTCG,1) yield two short-term records
				// and one long-term record.
				while(dr.Read()) {
					byte aType=(byte)dr["tca4_type"];
					// Rows whose type matches neither constant are skipped without error.
					if(aType==TAccount.DIST_US_STCG) {
						SchedD.addStcgRecord((string)dr["tca4_a"],(string)dr["tca4_b"],(string)dr["tca4_c"],(string)dr["tca4_d"],(string)dr["tca4_e"],(string)dr["tca4_f"]);
					}
					else if(aType==TAccount.DIST_US_LTCG) {
						SchedD.addLtcgRecord((string)dr["tca4_a"],(string)dr["tca4_b"],(string)dr["tca4_c"],(string)dr["tca4_d"],(string)dr["tca4_e"],(string)dr["tca4_f"]);
					}
				}

				return SchedD;
			}
		}
			
		
		/// <summary>
		/// Loads the main 565 form for the current club, then fills its four attachment objects
		/// (i4f, i10, i22, i23) from two attachment tables.
		/// </summary>
		public C565 get565_CA() {
			IDbCommand tmpCmd=club.DB.Cmd(
				"select *"
				+" from " + club.DB.Prefix + "ICA_TAX08_CA_565"
				+" where tca1_club =      @club");
			club.DB.Param(tmpCmd,"@club",club.ID);
			C565 ftb565=new C565();
			using (IDataReader dr=tmpCmd.ExecuteReader()) {
				// As in the other loaders, only the first row for the club is used, and any null
				// column would make its cast throw.
				if(dr.Read()) {
					ftb565.f1_4=(string)dr["tca1_f1_4"];
					ftb565.f1_5=(string)dr["tca1_f1_5"];
					ftb565.f1_7=(string)dr["tca1_f1_7"];
					ftb565.f1_58=(string)dr["tca1_f1_58"];
					ftb565.f1_9=(string)dr["tca1_f1_9"];
					ftb565.f1_10=(string)dr["tca1_f1_10"];
					ftb565.f1_15=(string)dr["tca1_f1_15"];
					ftb565.f1_60=(string)dr["tca1_f1_60"];

					ftb565.f2_201=(string)dr["tca1_f2_201"];
					ftb565.f2_202=(string)dr["tca1_f2_202"];
					ftb565.f2_101=(string)dr["tca1_f2_101"];
					ftb565.f2_18=(string)dr["tca1_f2_18"];
					ftb565.f2_19=(string)dr["tca1_f2_19"];
					ftb565.f2_20=(string)dr["tca1_f2_20"];
					ftb565.f2_21=(string)dr["tca1_f2_21"];
					ftb565.f2_22=(string)dr["tca1_f2_22"];

					ftb565.f3_201=(string)dr["tca1_f3_201"];
					ftb565.f3_202=(string)dr["tca1_f3_202"];
					ftb565.f3_75=(string)dr["tca1_f3_75"];
					ftb565.f3_11=(string)dr["tca1_f3_11"];
					ftb565.f3_12=(string)dr["tca1_f3_12"];
					ftb565.f3_13=(string)dr["tca1_f3_13"];
					ftb565.f3_14=(string)dr["tca1_f3_14"];
					ftb565.f3_11c=(string)dr["tca1_f3_11c"];
					ftb565.f3_12c=(string)dr["tca1_f3_12c"];
					ftb565.f3_13c=(string)dr["tca1_f3_13c"];
					ftb565.f3_14c=(string)dr["tca1_f3_14c"];
					ftb565.f3_11t=(string)dr["tca1_f3_11t"];
					ftb565.f3_12t=(string)dr["tca1_f3_12t"];
					ftb565.f3_13t=(string)dr["tca1_f3_13t"];
					ftb565.f3_14t=(string)dr["tca1_f3_14t"];

					ftb565.f3_17=(string)dr["tca1_f3_17"];
					ftb565.f3_18=(string)dr["tca1_f3_18"];
					ftb565.f3_19=(string)dr["tca1_f3_19"];
					ftb565.f3_20=(string)dr["tca1_f3_20"];
					ftb565.f3_21=(string)dr["tca1_f3_21"];
					ftb565.f3_22=(string)dr["tca1_f3_22"];
					ftb565.f3_29=(string)dr["tca1_f3_29"];
					ftb565.f3_30=(string)dr["tca1_f3_30"];
					ftb565.f3_33=(string)dr["tca1_f3_33"];
					ftb565.f3_34=(string)dr["tca1_f3_34"];
					ftb565.f3_55=(string)dr["tca1_f3_55"];
					ftb565.f3_56=(string)dr["tca1_f3_56"];
					ftb565.f3_55c=(string)dr["tca1_f3_55c"];
					ftb565.f3_56c=(string)dr["tca1_f3_56c"];
					ftb565.f3_55t=(string)dr["tca1_f3_55t"];
					ftb565.f3_56t=(string)dr["tca1_f3_56t"];
					ftb565.f3_57=(string)dr["tca1_f3_57"];
					ftb565.f3_58=(string)dr["tca1_f3_58"];
					ftb565.f3_103=(string)dr["tca1_f3_103"];
					ftb565.f3_104=(string)dr["tca1_f3_104"];
					ftb565.f3_85=(string)dr["tca1_f3_85"];
					ftb565.f3_86=(string)dr["tca1_f3_86"];
					ftb565.f3_91=(string)dr["tca1_f3_91"];
					ftb565.f3_92=(string)dr["tca1_f3_92"];
					ftb565.f3_91c=(string)dr["tca1_f3_91c"];
					ftb565.f3_92c=(string)dr["tca1_f3_92c"];
					ftb565.f3_91t=(string)dr["tca1_f3_91t"];
					ftb565.f3_92t=(string)dr["tca1_f3_92t"];
					ftb565.f3_93c=(string)dr["tca1_f3_93c"];
					ftb565.f3_94c=(string)dr["tca1_f3_94c"];
					ftb565.f3_93t=(string)dr["tca1_f3_93t"];
					ftb565.f3_94t=(string)dr["tca1_f3_94t"];
					ftb565.f3_95=(string)dr["tca1_f3_95"];
					ftb565.f3_96=(string)dr["tca1_f3_96"];
					ftb565.f3_97=(string)dr["tca1_f3_97"];
					ftb565.f3_98=(string)dr["tca1_f3_98"];
					ftb565.f3_99=(string)dr["tca1_f3_99"];
					ftb565.f3_100=(string)dr["tca1_f3_100"];
					ftb565.f3_101=(string)dr["tca1_f3_101"];

					ftb565.f4_201=(string)dr["tca1_f4_201"];
					ftb565.f4_202=(string)dr["tca1_f4_202"];
					ftb565.f4_1=(string)dr["tca1_f4_1"];
					ftb565.f4_2=(string)dr["tca1_f4_2"];
					ftb565.f4_1c=(string)dr["tca1_f4_1c"];
					ftb565.f4_2c=(string)dr["tca1_f4_2c"];
					ftb565.f4_1t=(string)dr["tca1_f4_1t"];
					ftb565.f4_2t=(string)dr["tca1_f4_2t"];
					ftb565.f4_4=(string)dr["tca1_f4_4"];
					ftb565.f4_10=(string)dr["tca1_f4_10"];
					ftb565.tf_interest=(string)dr["tca1_tf_interest"];
					ftb565.gov_interest=(string)dr["tca1_gov_interest"];
					ftb565.tf_dividend=(string)dr["tca1_tf_dividend"];
					ftb565.gov_dividend=(string)dr["tca1_gov_dividend"];
					
					ftb565.c1_1=(bool)dr["tca1_c1_1"];
					ftb565.c1_3=(bool)dr["tca1_c1_3"];
					ftb565.c1_7=(bool)dr["tca1_c1_7"];
					ftb565.c1_2=(bool)dr["tca1_c1_2"];
					ftb565.c1_4=(bool)dr["tca1_c1_4"];
					
					ftb565.c2_10=(bool)dr["tca1_c2_10"];
					ftb565.c2_11=(bool)dr["tca1_c2_11"];
					ftb565.c2_12=(bool)dr["tca1_c2_12"];
					ftb565.c2_13=(bool)dr["tca1_c2_13"];
					ftb565.c2_14=(bool)dr["tca1_c2_14"];
					ftb565.c2_15=(bool)dr["tca1_c2_15"];
					ftb565.c2_16=(bool)dr["tca1_c2_16"];
					ftb565.c2_17=(bool)dr["tca1_c2_17"];
					ftb565.c2_18=(bool)dr["tca1_c2_18"];
					ftb565.c2_19=(bool)dr["tca1_c2_19"];
					ftb565.c2_20=(bool)dr["tca1_c2_20"];
					ftb565.c2_21=(bool)dr["tca1_c2_21"];
					ftb565.c2_22=(bool)dr["tca1_c2_22"];
					ftb565.c2_23=(bool)dr["tca1_c2_23"];
					ftb565.c2_24=(bool)dr["tca1_c2_24"];
					ftb565.c2_25=(bool)dr["tca1_c2_25"];
					ftb565.c2_26=(bool)dr["tca1_c2_26"];
					ftb565.c2_27=(bool)dr["tca1_c2_27"];
					ftb565.c2_28=(bool)dr["tca1_c2_28"];
					ftb565.c2_29=(bool)dr["tca1_c2_29"];
					ftb565.c2_30=(bool)dr["tca1_c2_30"];
					ftb565.c2_31=(bool)dr["tca1_c2_31"];
					ftb565.c2_32=(bool)dr["tca1_c2_32"];
					ftb565.c2_33=(bool)dr["tca1_c2_33"];
					ftb565.c2_34=(bool)dr["tca1_c2_34"];
					ftb565.c2_35=(bool)dr["tca1_c2_35"];
					ftb565.c2_40=(bool)dr["tca1_c2_40"];
					ftb565.c2_41=(bool)dr["tca1_c2_41"];
					ftb565.c2_42=(bool)dr["tca1_c2_42"];
					ftb565.c2_43=(bool)dr["tca1_c2_43"];
					ftb565.c2_44=(bool)dr["tca1_c2_44"];
					ftb565.c2_45=(bool)dr["tca1_c2_45"];
					ftb565.c2_46=(bool)dr["tca1_c2_46"];
					ftb565.c2_47=(bool)dr["tca1_c2_47"];
					ftb565.c2_48=(bool)dr["tca1_c2_48"];
					ftb565.c2_49=(bool)dr["tca1_c2_49"];
					ftb565.c2_50=(bool)dr["tca1_c2_50"];
					ftb565.c2_51=(bool)dr["tca1_c2_51"];
					ftb565.c2_52=(bool)dr["tca1_c2_52"];
					ftb565.c2_53=(bool)dr["tca1_c2_53"];
					ftb565.c2_54=(bool)dr["tca1_c2_54"];
					ftb565.c2_60=(bool)dr["tca1_c2_60"];
					ftb565.c2_61=(bool)dr["tca1_c2_61"];
					ftb565.c2_62=(bool)dr["tca1_c2_62"];
					ftb565.c2_63=(bool)dr["tca1_c2_63"];
					ftb565.c2_64=(bool)dr["tca1_c2_64"];
					ftb565.c2_65=(bool)dr["tca1_c2_65"];
					ftb565.c2_66=(bool)dr["tca1_c2_66"];
					ftb565.c2_67=(bool)dr["tca1_c2_67"];
					ftb565.c2_68=(bool)dr["tca1_c2_68"];
					ftb565.c2_69=(bool)dr["tca1_c2_69"];
					ftb565.c2_70=(bool)dr["tca1_c2_70"];
					ftb565.c2_71=(bool)dr["tca1_c2_71"];
					ftb565.c2_72=(bool)dr["tca1_c2_72"];
					ftb565.c2_73=(bool)dr["tca1_c2_73"];
					ftb565.c2_74=(bool)dr["tca1_c2_74"];
			
					ftb565.c3_1=(bool)dr["tca1_c3_1"];
				}
			}
			// Runs even when no main row was found. In that case each attachment's clubName is
			// built from the default f4_201 and f4_202 values plus the ", " separator.
			ftb565.i10.clubName=ftb565.i22.clubName=ftb565.i23.clubName=ftb565.i4f.clubName=ftb565.f4_201+", "+ftb565.f4_202;

			// The first attachment table holds three-column rows. Its type column chooses which
			// attachment receives each row.
			tmpCmd=club.DB.Cmd(
				"select *"
				+" from " + club.DB.Prefix + "ICA_TAX08_CA_565_ATT1"
				+" where tca5_club =      @club"
				+"   order by tca5_line ");
			club.DB.Param(tmpCmd,"@club",club.ID);
 			using (IDataReader dr=tmpCmd.ExecuteReader()) {
				while(dr.Read()) {
					byte aType=(byte)dr["tca5_type"];
					// Type codes here are literal 0, 1 and 2, not TAccount constants: 0 goes to
					// i4f, 1 to i10, 2 to i22. Any other value is dropped.
					if(aType==0) {
						ftb565.i4f.addRecord((string)dr["tca5_a"],(string)dr["tca5_b"],(string)dr["tca5_c"]);
					}
					else if(aType==1) {
						ftb565.i10.addRecord((string)dr["tca5_a"],(string)dr["tca5_b"],(string)dr["tca5_c"]);
					}
					else if(aType==2) {
						ftb565.i22.addRecord((string)dr["tca5_a"],(string)dr["tca5_b"],(string)dr["tca5_c"]);
					}
				} 

				// This query runs inside the still-open scope of the first reader, although that
				// reader has already returned its last row. Every row of this table goes to i23
				// regardless of type, ordered by line.
				tmpCmd=club.DB.Cmd(
					"select *"
					+" from " + club.DB.Prefix + "ICA_TAX08_CA_565_ATT2"
					+" where tca6_club =      @club"
					+"   order by tca6_line ");
				club.DB.Param(tmpCmd,"@club",club.ID);
 				using (IDataReader dr2=tmpCmd.ExecuteReader()) {
					while(dr2.Read()) {
						// Six values per row, unlike the three-value records of the first
						// attachment table.
						ftb565.i23.addRecord((string)dr2["tca6_a"],(string)dr2["tca6_b"],(string)dr2["tca6_c"],(string)dr2["tca6_d"],(string)dr2["tca6_e"],(string)dr2["tca6_f"]);
					}	
				}
				return ftb565;
			}
		}
		
		/// <summary>
		/// Reports whether a main 565 row exists for the current club. Only that table is checked,
		/// so K-1 or Schedule D rows do not affect the result.
		/// </summary>
		public bool AlreadyGenerated_CA() {
			IDbCommand tmpCmd=club.DB.Cmd(
				"select *"
				+" from " + club.DB.Prefix + "ICA_TAX08_CA_565"
				+" where tca1_club =      @club");
			club.DB.Param(tmpCmd,"@club",club.ID);
			using (IDataReader dr=tmpCmd.ExecuteReader()) {
				// One row is enough. The reader is disposed by the using block before the method
				// returns true.
				if(dr.Read()) {
					return true;
				}
			}
			return false;
		}
		#endregion


		#region storage
		/// <summary>
		/// Writes a Schedule D header row, then one attachment row per short-term and long-term
		/// record. Nothing existing is deleted or updated here, so calling it twice for the same
		/// club adds a second set of rows.
		/// </summary>
		private void InsertSchedD_CA(CSchedD SchedD) {
			IDbCommand tmpCmd=club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX08_CA_SCHED_D ("
				+"    tca3_club, "
				+"	tca3_club_name, "
				+"	tca3_tin0, "
				+"	tca3_tin1, "
				+"	tca3_stcg_all, "
				+"	tca3_ltcg_all, "
				+"	tca3_gains_all, "
				+"	tca3_gain_dis)"
				+"  values ("
				+"        @club, "
				+"	@club_name, "
				+"	@tin0, "
				+"	@tin1, "
				+"	@stcg_all, "
				+"	@ltcg_all, "
				+"	@gains_all, "
				+"	@gain_dis)");
			club.DB.Param(tmpCmd,"@club",club.ID);
			// Each StringFormat size sets the declared length of the text parameter: 200 for the
			// name, 50 for the description column a, 30 for tin1 and 15 for the other text values.
			club.DB.Param(tmpCmd,"@club_name",new StringFormat(200),SchedD.club_name);
			club.DB.Param(tmpCmd,"@tin0",new StringFormat(15),SchedD.tin0);
			club.DB.Param(tmpCmd,"@tin1",new StringFormat(30),SchedD.tin1);
			club.DB.Param(tmpCmd,"@stcg_all",new StringFormat(15),SchedD.stcg_all);
			club.DB.Param(tmpCmd,"@ltcg_all",new StringFormat(15),SchedD.ltcg_all);
			club.DB.Param(tmpCmd,"@gains_all",new StringFormat(15),SchedD.gains_all);
			club.DB.Param(tmpCmd,"@gain_dis",new StringFormat(15),SchedD.gain_dis);
			tmpCmd.ExecuteNonQuery();

			// A single insert command is prepared once and executed for every record of both
			// lists.
			tmpCmd=club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX08_CA_SCHED_D_ATT ("
				+"    tca4_club,"
				+"    tca4_type,"
				+"    tca4_line, "
				+"	tca4_a, "
				+"	tca4_b, "
				+"	tca4_c, "
				+"	tca4_d, "
				+"	tca4_e, "
				+"  tca4_f)"
				+"  values ("
				+"        @club, "
				+"        @type, "
				+"        @line, "
				+"	@a, "
				+"	@b, "
				+"	@c, "
				+"	@d, "
				+"	@e, "
				+"	@f)");
			// The lists hold untyped entries, so each one is cast to CSchedDrecord; an entry of
			// any other type would throw InvalidCastException.
			CSchedDrecord rec=null;
			for (int i=0;i<SchedD.stcgRecords.Count;i++) {
				rec=(CSchedDrecord)SchedD.stcgRecords[i];
				// Parameters are rebuilt for every row, so the previous row's set is cleared
				// first. Otherwise the names would be bound again on top of the old ones.
				tmpCmd.Parameters.Clear();
				club.DB.Param(tmpCmd,"@club",club.ID);
				club.DB.Param(tmpCmd,"@type",(byte)TAccount.DIST_US_STCG);
				// Line numbers restart at 1 in each list. With two short-term and one long-term
				// record, the stored pairs are (STCG,1), (STCG,2), (LTCG,1), so type and line
				// together identify a row.
				club.DB.Param(tmpCmd,"@line",i+1);
				club.DB.Param(tmpCmd,"@a",new StringFormat(50),rec.a);
				club.DB.Param(tmpCmd,"@b",new StringFormat(15),rec.b);
				club.DB.Param(tmpCmd,"@c",new StringFormat(15),rec.c);
				club.DB.Param(tmpCmd,"@d",new StringFormat(15),rec.d);
				club.DB.Param(tmpCmd,"@e",new StringFormat(15),rec.e);
				club.DB.Param(tmpCmd,"@f",new StringFormat(15),rec.f);
				tmpCmd.ExecuteNonQuery();
			}
			// Same as the short-term loop, except for the type code. The long-term rows are
			// written after all short-term rows.
			for (int i=0;i<SchedD.ltcgRecords.Count;i++) {
				rec=(CSchedDrecord)SchedD.ltcgRecords[i];
				tmpCmd.Parameters.Clear();
				club.DB.Param(tmpCmd,"@club",club.ID);
				club.DB.Param(tmpCmd,"@type",(byte)TAccount.DIST_US_LTCG);
				club.DB.Param(tmpCmd,"@line",i+1);
				club.DB.Param(tmpCmd,"@a",new StringFormat(50),rec.a);
				club.DB.Param(tmpCmd,"@b",new StringFormat(15),rec.b);
				club.DB.Param(tmpCmd,"@c",new StringFormat(15),rec.c);
				club.DB.Param(tmpCmd,"@d",new StringFormat(15),rec.d);
				club.DB.Param(tmpCmd,"@e",new StringFormat(15),rec.e);
				club.DB.Param(tmpCmd,"@f",new StringFormat(15),rec.f);
				tmpCmd.ExecuteNonQuery();
			}
		}
		#endregion
	}
}
