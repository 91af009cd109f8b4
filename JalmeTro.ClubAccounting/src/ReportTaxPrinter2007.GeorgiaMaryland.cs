/*
 * Stores and reloads the 2007 Georgia and Maryland partnership tax form data for the current club.
 * Each form has a main table and a K-1 table, named from club.DB.Prefix and keyed by club.ID. The
 * Georgia readers, the Maryland readers and both private insert methods map fixed column lists
 * onto C700GA, C700K1_GA, C510MD and C510record_MD fields. The out overload of CalculateReportMD
 * builds the Maryland 510 and its partner records from distribution totals and per-member
 * allocations. The other overload calls it, then replaces the club's stored Maryland rows inside
 * one transaction.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007 : Report
	{
		/// <summary>
		/// Returns the Georgia K-1 values stored for one member of this club. When no row matches,
		/// the caller gets a new C700K1_GA with its fields left at their initial values, not null.
		/// Only the first matching row is read.
		/// </summary>
		public C700K1_GA get700K1_GA(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd("select *"+
				" from "+club.DB.Prefix+"ICA_TAX07_GA_K1"+
				" where tga2_club = @club and tga2_member = @member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);
			C700K1_GA k1 = new C700K1_GA();
			using(IDataReader reader = cmd.ExecuteReader()){
				if(reader.Read()){
					// The string casts expect every tga2_f column to come back as a string value.
					// Columns f1 to f7 map one to one onto the fields that InsertK1_GA writes.
					k1.f1 = (string)reader["tga2_f1"];
					k1.f2 = (string)reader["tga2_f2"];
					k1.f3 = (string)reader["tga2_f3"];
					k1.f4 = (string)reader["tga2_f4"];
					k1.f5 = (string)reader["tga2_f5"];
					k1.f6 = (string)reader["tga2_f6"];
					k1.f7 = (string)reader["tga2_f7"];
				}
			}
			return k1;
		}

		public C700GA get700_GA()
		{
			// Reads the club's Georgia 700 row. As in get700K1_GA, a missing row yields an
			// unfilled C700GA rather than null, so callers cannot tell a missing row from an empty
			// one here; AlreadyGenerated_GA answers that.
			IDbCommand cmd = club.DB.Cmd("select *"+ 
				" from "+club.DB.Prefix+"ICA_TAX07_GA_700"+
				" where tga1_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			C700GA i700 = new C700GA();
			using(IDataReader reader = cmd.ExecuteReader()){
				if(reader.Read()){
					// The c1 columns are unboxed as bool, so the column type must map to bool. The
					// f columns and old_addr are unboxed as string.
					i700.c1_1 = (bool)reader["tga1_c1_1"];
					i700.c1_2 = (bool)reader["tga1_c1_2"];
					i700.c1_3 = (bool)reader["tga1_c1_3"];
					i700.c1_4 = (bool)reader["tga1_c1_4"];
					i700.c1_5 = (bool)reader["tga1_c1_5"];
					i700.c1_6 = (bool)reader["tga1_c1_6"];
					i700.c1_7 = (bool)reader["tga1_c1_7"];
					i700.c1_8 = (bool)reader["tga1_c1_8"];

					i700.f1_1 = (string)reader["tga1_f1_1"];
					i700.f1_2 = (string)reader["tga1_f1_2"];
					i700.f1_3 = (string)reader["tga1_f1_3"];
					i700.f1_4 = (string)reader["tga1_f1_4"];
					i700.f1_5 = (string)reader["tga1_f1_5"];
					i700.f1_6 = (string)reader["tga1_f1_6"];
					i700.f1_7 = (string)reader["tga1_f1_7"];
					i700.f1_8 = (string)reader["tga1_f1_8"];
					i700.f1_9 = (string)reader["tga1_f1_9"];
					i700.f1_10 = (string)reader["tga1_f1_10"];
					i700.f1_11 = (string)reader["tga1_f1_11"];
					i700.f1_12 = (string)reader["tga1_f1_12"];
					i700.f1_13 = (string)reader["tga1_f1_13"];
					i700.f1_14 = (string)reader["tga1_f1_14"];
					i700.f1_15 = (string)reader["tga1_f1_15"];
					i700.f1_16 = (string)reader["tga1_f1_16"];
					i700.f1_17 = (string)reader["tga1_f1_17"];
					i700.f1_18 = (string)reader["tga1_f1_18"];

					i700.f2_1 = (string)reader["tga1_f2_1"];
					i700.f2_2 = (string)reader["tga1_f2_2"];
					i700.f2_3 = (string)reader["tga1_f2_3"];
					i700.f2_4 = (string)reader["tga1_f2_4"];
					i700.f2_5 = (string)reader["tga1_f2_5"];
					i700.f2_6 = (string)reader["tga1_f2_6"];

					i700.f3_1 = (string)reader["tga1_f3_1"];
					i700.f3_2 = (string)reader["tga1_f3_2"];
					i700.f3_3 = (string)reader["tga1_f3_3"];
					i700.f3_4 = (string)reader["tga1_f3_4"];
					i700.f3_5 = (string)reader["tga1_f3_5"];
					i700.f3_6 = (string)reader["tga1_f3_6"];
					i700.f3_7 = (string)reader["tga1_f3_7"];
					i700.f3_8 = (string)reader["tga1_f3_8"];
					i700.f3_9 = (string)reader["tga1_f3_9"];
					i700.f3_10 = (string)reader["tga1_f3_10"];
					i700.f3_11 = (string)reader["tga1_f3_11"];
					i700.f3_12 = (string)reader["tga1_f3_12"];
					i700.f3_13 = (string)reader["tga1_f3_13"];
					i700.f3_14 = (string)reader["tga1_f3_14"];
					
					i700.old_addr = (string)reader["tga1_old_addr"];
				}
			}
			return i700;
		}

		public bool AlreadyGenerated_GA()
		{
			// Runs the same query as get700_GA but only asks whether at least one row exists,
			// without reading any columns.
			bool found;
			IDbCommand cmd = club.DB.Cmd("select *"+
				" from "+club.DB.Prefix+"ICA_TAX07_GA_700"+
				" where tga1_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			using(IDataReader reader = cmd.ExecuteReader()){
				// The reader is disposed before the result is returned, so no open reader is left
				// on the shared connection.
				found = reader.Read();
			}

			return found;
		}

		/// <summary>
		/// Writes one Georgia K-1 row. The member key comes from k1.memId, not from a parameter, so
		/// the record must carry its member ID before this is called.
		/// </summary>
		private void InsertK1_GA(C700K1_GA k1)
		{
			int memId = k1.memId;
			IDbCommand cmdInsert = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX07_GA_K1 ("+
				"    tga2_club      , "+
				"	tga2_member    ,   "+
				"    tga2_f1        ,   "+
				"    tga2_f2        ,   "+
				"    tga2_f3        ,   "+
				"    tga2_f4        ,   "+
				"    tga2_f5        ,   "+
				"    tga2_f6        ,   "+
				"    tga2_f7 "+
				") "+				
				" values ("+
				"   @club          , "+
				"	@member        ,  "+
				"    @f1            ,  "+
				"    @f2            ,  "+
				"    @f3            ,  "+
				"    @f4            ,  "+
				"    @f5            ,  "+
				"    @f6            ,  "+
				"    @f7 "+
				") ");
			club.DB.Param(cmdInsert,"@club",club.ID);
			club.DB.Param(cmdInsert,"@member",memId);
			// Each string value is bound with StringFormat(100). The same format is used for every
			// Georgia text column in both insert methods.
			club.DB.Param(cmdInsert,"@f1",new JalmeTro.Data.StringFormat(100), k1.f1);
			club.DB.Param(cmdInsert,"@f2",new JalmeTro.Data.StringFormat(100), k1.f2);
			club.DB.Param(cmdInsert,"@f3",new JalmeTro.Data.StringFormat(100), k1.f3);
			club.DB.Param(cmdInsert,"@f4",new JalmeTro.Data.StringFormat(100), k1.f4);
			club.DB.Param(cmdInsert,"@f5",new JalmeTro.Data.StringFormat(100), k1.f5);
			club.DB.Param(cmdInsert,"@f6",new JalmeTro.Data.StringFormat(100), k1.f6);
			club.DB.Param(cmdInsert,"@f7",new JalmeTro.Data.StringFormat(100), k1.f7);
		
			cmdInsert.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the club's Georgia 700 row and returns the identity value the database assigned
		/// to it. The result is 0 if the identity query returns no row.
		/// </summary>
		private int Insert700_GA(C700GA i700)
		{
			int i700_id = 0;
			// The column list and the values list must stay in the same order and count: 1 club
			// column, 8 c1 flags, 18 f1, 6 f2 and 14 f3 fields, and old_addr, for 48 in all.
			IDbCommand cmdInsert = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX07_GA_700 ("+
				"       tga1_club,"+

				"       tga1_c1_1 ,"+
				"       tga1_c1_2 ,"+
				"       tga1_c1_3 ,"+
				"       tga1_c1_4 ,"+
				"       tga1_c1_5 ,"+
				"       tga1_c1_6 ,"+
				"       tga1_c1_7 ,"+
				"       tga1_c1_8 ,"+

				"       tga1_f1_1 ,"+
				"       tga1_f1_2 ,"+
				"       tga1_f1_3 ,"+
				"       tga1_f1_4 ,"+
				"       tga1_f1_5 ,"+
				"       tga1_f1_6 ,"+
				"       tga1_f1_7 ,"+
				"       tga1_f1_8 ,"+
				"       tga1_f1_9 ,"+
				"       tga1_f1_10,"+
				"       tga1_f1_11,"+
				"       tga1_f1_12,"+
				"       tga1_f1_13,"+
				"       tga1_f1_14,"+
				"       tga1_f1_15,"+
				"       tga1_f1_16,"+
				"       tga1_f1_17,"+
				"       tga1_f1_18,"+

				"       tga1_f2_1 ,"+
				"       tga1_f2_2 ,"+
				"       tga1_f2_3 ,"+
				"       tga1_f2_4 ,"+
				"       tga1_f2_5 ,"+
				"       tga1_f2_6 ,"+

				"       tga1_f3_1 ,"+
				"       tga1_f3_2 ,"+
				"       tga1_f3_3 ,"+
				"       tga1_f3_4 ,"+
				"       tga1_f3_5 ,"+
				"       tga1_f3_6 ,"+
				"       tga1_f3_7 ,"+
				"       tga1_f3_8 ,"+
				"       tga1_f3_9 ,"+
				"       tga1_f3_10,"+
				"       tga1_f3_11,"+
				"       tga1_f3_12,"+
				"       tga1_f3_13,"+
				"       tga1_f3_14, "+
				"       tga1_old_addr)"+

				" values ("+
				"       @club,"+

				"       @c1_1 ,"+
				"       @c1_2 ,"+
				"       @c1_3 ,"+
				"       @c1_4 ,"+
				"       @c1_5 ,"+
				"       @c1_6 ,"+
				"       @c1_7 ,"+
				"       @c1_8 ,"+

				"       @f1_1 ,"+
				"       @f1_2 ,"+
				"       @f1_3 ,"+
				"       @f1_4 ,"+
				"       @f1_5 ,"+
				"       @f1_6 ,"+
				"       @f1_7 ,"+
				"       @f1_8 ,"+
				"       @f1_9 ,"+
				"       @f1_10,"+
				"       @f1_11,"+
				"       @f1_12,"+
				"       @f1_13,"+
				"       @f1_14,"+
				"       @f1_15,"+
				"       @f1_16,"+
				"       @f1_17,"+
				"       @f1_18,"+

				"       @f2_1 ,"+
				"       @f2_2 ,"+
				"       @f2_3 ,"+
				"       @f2_4 ,"+
				"       @f2_5 ,"+
				"       @f2_6 ,"+

				"       @f3_1 ,"+
				"       @f3_2 ,"+
				"       @f3_3 ,"+
				"       @f3_4 ,"+
				"       @f3_5 ,"+
				"       @f3_6 ,"+
				"       @f3_7 ,"+
				"       @f3_8 ,"+
				"       @f3_9 ,"+
				"       @f3_10,"+
				"       @f3_11,"+
				"       @f3_12,"+
				"       @f3_13,"+
				"       @f3_14, "+
				"       @old_addr)");
			club.DB.Param(cmdInsert,"@club",club.ID);

			// The c1 flags are bound without a format, so Param picks the type from the bool
			// value.
			club.DB.Param(cmdInsert,"@c1_1",i700.c1_1);
			club.DB.Param(cmdInsert,"@c1_2",i700.c1_2);
			club.DB.Param(cmdInsert,"@c1_3",i700.c1_3);
			club.DB.Param(cmdInsert,"@c1_4",i700.c1_4);
			club.DB.Param(cmdInsert,"@c1_5",i700.c1_5);
			club.DB.Param(cmdInsert,"@c1_6",i700.c1_6);
			club.DB.Param(cmdInsert,"@c1_7",i700.c1_7);
			club.DB.Param(cmdInsert,"@c1_8",i700.c1_8);

			club.DB.Param(cmdInsert,"@f1_1",new JalmeTro.Data.StringFormat(100), i700.f1_1);
			club.DB.Param(cmdInsert,"@f1_2",new JalmeTro.Data.StringFormat(100), i700.f1_2);
			club.DB.Param(cmdInsert,"@f1_3",new JalmeTro.Data.StringFormat(100), i700.f1_3);
			club.DB.Param(cmdInsert,"@f1_4",new JalmeTro.Data.StringFormat(100), i700.f1_4);
			club.DB.Param(cmdInsert,"@f1_5",new JalmeTro.Data.StringFormat(100), i700.f1_5);
			club.DB.Param(cmdInsert,"@f1_6",new JalmeTro.Data.StringFormat(100), i700.f1_6);
			club.DB.Param(cmdInsert,"@f1_7",new JalmeTro.Data.StringFormat(100), i700.f1_7);
			club.DB.Param(cmdInsert,"@f1_8",new JalmeTro.Data.StringFormat(100), i700.f1_8);
			club.DB.Param(cmdInsert,"@f1_9",new JalmeTro.Data.StringFormat(100), i700.f1_9);
			club.DB.Param(cmdInsert,"@f1_10",new JalmeTro.Data.StringFormat(100), i700.f1_10);
			club.DB.Param(cmdInsert,"@f1_11",new JalmeTro.Data.StringFormat(100), i700.f1_11);
			club.DB.Param(cmdInsert,"@f1_12",new JalmeTro.Data.StringFormat(100), i700.f1_12);
			club.DB.Param(cmdInsert,"@f1_13",new JalmeTro.Data.StringFormat(100), i700.f1_13);
			club.DB.Param(cmdInsert,"@f1_14",new JalmeTro.Data.StringFormat(100), i700.f1_14);
			club.DB.Param(cmdInsert,"@f1_15",new JalmeTro.Data.StringFormat(100), i700.f1_15);
			club.DB.Param(cmdInsert,"@f1_16",new JalmeTro.Data.StringFormat(100), i700.f1_16);
			club.DB.Param(cmdInsert,"@f1_17",new JalmeTro.Data.StringFormat(100), i700.f1_17);
			club.DB.Param(cmdInsert,"@f1_18",new JalmeTro.Data.StringFormat(100), i700.f1_18);

			club.DB.Param(cmdInsert,"@f2_1",new JalmeTro.Data.StringFormat(100), i700.f2_1);
			club.DB.Param(cmdInsert,"@f2_2",new JalmeTro.Data.StringFormat(100), i700.f2_2);
			club.DB.Param(cmdInsert,"@f2_3",new JalmeTro.Data.StringFormat(100), i700.f2_3);
			club.DB.Param(cmdInsert,"@f2_4",new JalmeTro.Data.StringFormat(100), i700.f2_4);
			club.DB.Param(cmdInsert,"@f2_5",new JalmeTro.Data.StringFormat(100), i700.f2_5);
			club.DB.Param(cmdInsert,"@f2_6",new JalmeTro.Data.StringFormat(100), i700.f2_6);
	
			club.DB.Param(cmdInsert,"@f3_1",new JalmeTro.Data.StringFormat(100), i700.f3_1);
			club.DB.Param(cmdInsert,"@f3_2",new JalmeTro.Data.StringFormat(100), i700.f3_2);
			club.DB.Param(cmdInsert,"@f3_3",new JalmeTro.Data.StringFormat(100), i700.f3_3);
			club.DB.Param(cmdInsert,"@f3_4",new JalmeTro.Data.StringFormat(100), i700.f3_4);
			club.DB.Param(cmdInsert,"@f3_5",new JalmeTro.Data.StringFormat(100), i700.f3_5);
			club.DB.Param(cmdInsert,"@f3_6",new JalmeTro.Data.StringFormat(100), i700.f3_6);
			club.DB.Param(cmdInsert,"@f3_7",new JalmeTro.Data.StringFormat(100), i700.f3_7);
			club.DB.Param(cmdInsert,"@f3_8",new JalmeTro.Data.StringFormat(100), i700.f3_8);
			club.DB.Param(cmdInsert,"@f3_9",new JalmeTro.Data.StringFormat(100), i700.f3_9);
			club.DB.Param(cmdInsert,"@f3_10",new JalmeTro.Data.StringFormat(100), i700.f3_10);
			club.DB.Param(cmdInsert,"@f3_11",new JalmeTro.Data.StringFormat(100), i700.f3_11);
			club.DB.Param(cmdInsert,"@f3_12",new JalmeTro.Data.StringFormat(100), i700.f3_12);
			club.DB.Param(cmdInsert,"@f3_13",new JalmeTro.Data.StringFormat(100), i700.f3_13);
			club.DB.Param(cmdInsert,"@f3_14",new JalmeTro.Data.StringFormat(100), i700.f3_14);	
			
			club.DB.Param(cmdInsert,"@old_addr",new JalmeTro.Data.StringFormat(100), i700.old_addr);

			// The insert must run before the identity query below, because @@IDENTITY reports the
			// last identity value generated on the connection.
			cmdInsert.ExecuteNonQuery();

			//select identity, to retrieve the ID of the row just inserted
			using(IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader()){
				if(reader.Read()){
					// The scalar is turned into text and parsed, so any numeric type the provider
					// returns for @@IDENTITY ends up as an int.
					i700_id = int.Parse(reader[0].ToString());
				}
			}
			return i700_id;
		}

		/// <summary>
		/// Returns the Member objects for every member that has a stored Georgia K-1 row in this
		/// club. Results are in the order the K-1 rows are read.
		/// </summary>
		public ArrayList MembersWithK1s_GA(){
			IDbCommand cmd = club.DB.Cmd("select tga2_member"+
				" from "+club.DB.Prefix+"ICA_TAX07_GA_K1"+
				" where tga2_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			// All club members are loaded once, and each K-1 row is then matched by a linear
			// search. With 3 K-1 rows and 40 members this is at most 120 comparisons.
			ArrayList members = club.loadAllMembers();
			ArrayList result = new ArrayList();
			using(IDataReader reader = cmd.ExecuteReader()){
				while(reader.Read()){
					// Each row adds at most one member because of the break. A K-1 member ID with
					// no matching Member adds nothing. Two K-1 rows for the same member would add
					// that member twice.
					int i = (int)reader["tga2_member"];
					
					foreach(Member m in members){
						if(m.ID==i){
							result.Add(m);
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Computes the Maryland 510 through the out overload and then saves it. Every argument is
		/// passed through unchanged. The saved rows are what get510_MD, get510record_MD and
		/// AlreadyGenerated_MD read later.
		/// </summary>
		public void CalculateReportMD(string ClubName, string EIN, string Street, string City, string State, 
			string Zip, DateTime FoundingDate, bool NewAddress, int C1, bool Amended, bool Final, 
			string Phone, string Years, bool PassThrough, string TFInterest, string GovInterest, 
			Hashtable ssnmembers, Hashtable residents){			
			
			C510MD i510;
			CalculateReportMD(ClubName, EIN, Street, City, State, 
				Zip, FoundingDate, NewAddress, C1, Amended, Final, 
				Phone, Years, PassThrough, TFInterest, GovInterest, 
				ssnmembers, residents, out i510);
			
			// The deletes and inserts run between BeginTran and CommitTran, so the commit happens
			// only after every row has been written.
			using(club.DB.BeginTran()){
				// Existing Maryland rows for this club are deleted before the inserts, so regenerating
				// replaces the old form instead of adding a second set beside it. The K-1 rows are
				// removed before the 510 row.
				IDbCommand cmdClean = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX07_MD_K1"+
					"               where tmd2_club =      @club");			
				club.DB.Param(cmdClean,"@club",club.ID);
				cmdClean.ExecuteNonQuery();
				cmdClean = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX07_MD_510"+
					"              where tmd1_club =      @club");			
				club.DB.Param(cmdClean,"@club",club.ID);
				cmdClean.ExecuteNonQuery();
				// The 510 row is inserted before its partner rows.
				Insert510_MD(i510);
				// One K-1 row is written per partner, in the order the out overload added them,
				// which follows the enumeration of Members.Keys.
				for(int i=0; i<i510.getNumOfPartners(); i++){
					InsertK1_MD(i510.getPartner(i));
				}
                club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Builds the Maryland 510 and its partner list in memory. It makes no inserts or deletes.
		/// C1 selects the c1 box: 1 sets c1_1, 2 sets c1_2, and any other value leaves both false.
		/// ssnmembers and residents are keyed by member ID.
		/// </summary>
		public void CalculateReportMD(string ClubName, string EIN, string Street, string City, string State,
			string Zip, DateTime FoundingDate, bool NewAddress, int C1, bool Amended, bool Final,
			string Phone, string Years, bool PassThrough, string TFInterest, string GovInterest,
			Hashtable ssnmembers, Hashtable residents, out C510MD i510)
		{
			//Get 1065 report data
			C1065 i1065 = new C1065();
			CSchedD iSchedD = new CSchedD();
			// Load is called first, before the distribution totals and the member loop below.
			this.Load(i1065, iSchedD);

			i510 = new C510MD();

			//Set dialog box fields
			i510.c1_1 = (C1==1);
			i510.c1_2 = (C1==2);
			// c2_2 is set only for a founding year of 2007. In any other year it keeps C510MD's
			// initial value.
			if(FoundingDate.Year==2007){
				i510.c2_2 = true;
			}
			i510.c2_1 = NewAddress;
			i510.c2_3 = Final;
			i510.c2_4 = Amended;
			i510.phone = Phone;
			i510.years = Years;
			// chb_adj is true whenever a Years text was given. For example, "2005" gives true and
			// an empty string gives false. A null Years would fail on Length.
			i510.chb_adj = (i510.years.Length>0);
			i510.chb_passthrough = PassThrough;

			i510.date_started = FoundingDate.ToShortDateString();
			// The interest texts are parsed with NumberStyles.Number in the current culture, so
			// "1,234.50" reads as 1234.5 under en-US. A text that cannot be parsed leaves the
			// field at 0 rather than raising an error.
			Double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i510.tf_interest);
			Double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i510.gov_interest);

			//Calculate line2
			double interest = this.GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividends = this.GetDistributionTotal(TAccount.DIST_DIVIDEND)
				+ this.GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double stcg = this.GetDistributionTotal(TAccount.DIST_US_STCG);
			double ltcg = this.GetDistributionTotal(TAccount.DIST_US_LTCG);
			double fcg = this.GetDistributionTotal(TAccount.DIST_US_5YCG);
			double ubig = this.GetDistributionTotal(TAccount.DIST_INCOME);
			// The total adds interest, all three dividend kinds, short-term, long-term and
			// five-year gains, and DIST_INCOME. The per-member sum below uses the same set of
			// accounts.
			double totalAmount = interest + dividends + stcg + ubig + ltcg + fcg;
			i510.line2 = totalAmount + (i510.tf_interest - i510.gov_interest);
			i510.line4 = i510.line2;
			
			//Add K-1 partners
			foreach(int mid in Members.Keys){
				DistMember m = (DistMember)Members[mid];
				
				//Add ssn to members that have none
				if(m.SSN=="" && ssnmembers.ContainsKey(mid)){
					m.SSN = (string)ssnmembers[mid];
				}
				
				//Calculate amount to add for the member
				double memInterest = this.GetMemberAllocation(mid, TAccount.DIST_INTEREST);
				double memDividends = this.GetMemberAllocation(mid, TAccount.DIST_DIVIDEND)
					+	this.GetMemberAllocation(mid, TAccount.DIST_MMDIVIDEND);
				double memSTCG = this.GetMemberAllocation(mid, TAccount.DIST_US_STCG);
				double memLTCG = this.GetMemberAllocation(mid, TAccount.DIST_US_LTCG);
				double memUBIG = this.GetMemberAllocation(mid, TAccount.DIST_INCOME);;
				double memTotalAmount	= memInterest + memDividends + memSTCG + memLTCG + memUBIG + this.GetMemberAllocation(mid, TAccount.DIST_US_5YCG);
				double memAmount = 0;
				// Each member gets their own total plus a share of the net interest adjustment in
				// proportion to their part of the club total. For example, a member total of 250
				// out of 1000 with a net of 30 gives 250 + 30 × 250/1000 = 257.5.
				if(totalAmount!=0){
					// When the club total is 0, the amount stays 0. This avoids dividing by zero,
					// even if the member has allocations of their own.
					memAmount = memTotalAmount +	(i510.tf_interest - i510.gov_interest)*memTotalAmount/totalAmount;
				}

				//Add partner to list
				i510.addPartner(m.FirstName + " " + m.LastName, m.Street1 + " " + m.Street2, 
							m.City + " " + m.State + " " + m.Zip, m.SSN, 
							memAmount, residents.ContainsKey(mid), mid);

				// Each member counts toward exactly one of the two tallies, decided only by
				// whether the residents table has the member's ID as a key.
				if(residents.ContainsKey(mid)){
					i510.residents++;
				}else{
					i510.non_residents++;
				}
			}

			//Add club data
			i510.club_name = ClubName;
			i510.club_address = Street;
			i510.club_city = City;
			i510.club_state = State;
			i510.club_zip = Zip;
			i510.club_ein = EIN;
		}

		/// <summary>
		/// Returns the saved Maryland K-1 record for one member. A missing row yields an unfilled
		/// C510record_MD. The member ID field is not read back from the row.
		/// </summary>
		public C510record_MD get510record_MD(int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd("select *"+
				" from "+club.DB.Prefix+"ICA_TAX07_MD_K1"+
				" where tmd2_club = @club and tmd2_member = @member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@member",MemberID);
			C510record_MD k1 = new C510record_MD();
			using(IDataReader reader = cmd.ExecuteReader()){
				if(reader.Read()){
					k1.name = (string)reader["tmd2_name"];
					k1.address1 = (string)reader["tmd2_address1"];
					k1.address2 = (string)reader["tmd2_address2"];
					k1.ssn = (string)reader["tmd2_ssn"];
					// The percent column must come back as decimal. It is unboxed to decimal first
					// and then converted to double, because unboxing straight to double would
					// fail.
					k1.percent = (double)(decimal)reader["tmd2_percent"];
					k1.resident = (bool)reader["tmd2_resident"];
				}
			}
			return k1;
		}

		public C510MD get510_MD()
		{
			// Reloads the club's saved 510 row. The money columns are decimal in storage and
			// double in C510MD. When no row exists, the result is an unfilled C510MD.
			IDbCommand cmd = club.DB.Cmd("select *"+ 
				" from "+club.DB.Prefix+"ICA_TAX07_MD_510"+
				" where tmd1_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			C510MD i510 = new C510MD();
			using(IDataReader reader = cmd.ExecuteReader()){
				if(reader.Read()){
					i510.c1_1 = (bool)reader["tmd1_c1_1"];
					i510.c1_2 = (bool)reader["tmd1_c1_2"];
					i510.c2_1 = (bool)reader["tmd1_c2_1"];
					i510.c2_2 = (bool)reader["tmd1_c2_2"];
					i510.c2_3 = (bool)reader["tmd1_c2_3"];
					i510.c2_4 = (bool)reader["tmd1_c2_4"];
					i510.chb_adj = (bool)reader["tmd1_chb_adj"];
					i510.chb_passthrough = (bool)reader["tmd1_chb_passthrough"];
					i510.club_name = (string)reader["tmd1_club_name"];
					i510.club_address = (string)reader["tmd1_club_address"];
					i510.club_city = (string)reader["tmd1_club_city"];
					i510.club_state = (string)reader["tmd1_club_state"];
					i510.club_zip = (string)reader["tmd1_club_zip"];
					i510.club_ein = (string)reader["tmd1_club_ein"];
					i510.date_started = (string)reader["tmd1_date_started"];
					i510.phone = (string)reader["tmd1_phone"];
					i510.years = (string)reader["tmd1_years"];
					// The resident and non-resident counts are read back as stored totals. They
					// are not recounted from the K-1 rows.
					i510.residents = (int)reader["tmd1_residents"];
					i510.non_residents = (int)reader["tmd1_non_residents"];
					i510.line2 = (double)(decimal)reader["tmd1_line2"];
					i510.line4 = (double)(decimal)reader["tmd1_line4"];
					i510.tf_interest = (double)(decimal)reader["tmd1_tf_interest"];
					i510.gov_interest = (double)(decimal)reader["tmd1_gov_interest"];
				}
			}
			return i510;
		}

		public bool AlreadyGenerated_MD()
		{
			bool found;
			// Says whether a saved Maryland 510 row exists for this club. The row is not read.
			IDbCommand cmd = club.DB.Cmd("select *"+
				" from "+club.DB.Prefix+"ICA_TAX07_MD_510"+
				" where tmd1_club =      @club");
			club.DB.Param(cmd,"@club",club.ID);
			using(IDataReader reader = cmd.ExecuteReader()){
				found = reader.Read();
			}
			return found;
		}

		/// <summary>
		/// Writes one Maryland K-1 row for a partner built by CalculateReportMD. The member key
		/// comes from k1.memId.
		/// </summary>
		private void InsertK1_MD(C510record_MD k1)
		{
			int memId = k1.memId;
			IDbCommand cmdInsert = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX07_MD_K1 ("+
				"    tmd2_club     , "+
				"	tmd2_member   ,   "+
				"    tmd2_name     ,   "+
				"    tmd2_address1 ,   "+
				"    tmd2_address2 ,   "+
				"    tmd2_ssn      ,   "+
				"    tmd2_percent  ,   "+
				"    tmd2_resident "+
				") "+				
				" values ("+
				"   @club         , "+
				"	@member       ,  "+
				"    @name         ,  "+
				"    @address1     ,  "+
				"    @address2     ,  "+
				"    @ssn          ,  "+
				"    @percent      ,  "+
				"    @resident "+
				") ");
			club.DB.Param(cmdInsert,"@club",club.ID);
			club.DB.Param(cmdInsert,"@member",memId);
			// The text columns are bound with StringFormat(100), the same format used for the
			// Georgia tables.
			club.DB.Param(cmdInsert,"@name    ",new JalmeTro.Data.StringFormat(100), k1.name);
			club.DB.Param(cmdInsert,"@address1",new JalmeTro.Data.StringFormat(100), k1.address1);
			club.DB.Param(cmdInsert,"@address2",new JalmeTro.Data.StringFormat(100), k1.address2);
			club.DB.Param(cmdInsert,"@ssn     ",new JalmeTro.Data.StringFormat(100), k1.ssn);
			// The double percent is converted to decimal and bound with DecimalFormat(19,6),
			// matching the decimal that get510record_MD reads back.
			club.DB.Param(cmdInsert,"@percent ",new JalmeTro.Data.DecimalFormat(19,6), (decimal)k1.percent);
			club.DB.Param(cmdInsert,"@resident",k1.resident);
			
			cmdInsert.ExecuteNonQuery();
		}
	}
}
