/*
 * Builds, stores and reads back the Maryland, Minnesota and Missouri state partnership tax data
 * for the current club. For Minnesota and Missouri, the public overload without out parameters
 * first calls its out-parameter overload, which computes a club-level form object and a list of
 * per-member K1 objects from the shared Members table and unit totals. It then deletes the club's
 * earlier rows and inserts the new ones inside one transaction, so a rerun replaces the stored
 * data. The getters and the MembersWithK1s methods read those rows back by club.ID, and also by
 * member ID where one is given. Every query goes through club.DB, and table names are built from
 * club.DB.Prefix.
 */
using System;
using System.Data;
using System.Collections;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Summary description for ReportTaxPrinter2007.
	/// </summary>
	public partial class ReportTaxPrinter2007 : Report
	{
		#region Zone Maryland

		/// <summary>
		/// Insert the record in table
		/// </summary>
		/// <param name="i510">C510MD</param>
		/// <returns>row con el ID</returns>
		private int 
		Insert510_MD( C510MD  i510 ) 
		{
			// Stays 0 when the identity query returns no row, so 0 means no ID was read.
			int ret = 0;
			// Parameterized insert of one Maryland 510 row; each @name placeholder is bound by
			// name below, and only the table prefix is concatenated into the SQL text.
			IDbCommand cmd = club.DB.Cmd( 
				"insert into " + club.DB.Prefix + "ICA_TAX07_MD_510 "  +
				"("  +
				"       tmd1_club           , " +
				"       tmd1_c1_1           , " +
				"       tmd1_c1_2           , " +
				"       tmd1_c2_1           , " + 
				"       tmd1_c2_2           , " + 
				"       tmd1_c2_3           , " + 
				"       tmd1_c2_4           , " + 
				"       tmd1_chb_adj        , " + 
				"       tmd1_chb_passthrough, " + 
				"       tmd1_club_name      , " + 
				"       tmd1_club_address   , " + 
				"       tmd1_club_city      , " + 
				"       tmd1_club_state     , " + 
				"       tmd1_club_zip       , " + 
				"       tmd1_club_ein       , " + 
				"       tmd1_date_started   , " + 
				"       tmd1_phone          , " + 
				"       tmd1_years          , " + 
				"       tmd1_residents      , " + 
				"       tmd1_non_residents  , " + 
				"       tmd1_line2          , " + 
				"       tmd1_line4          , " + 
				"       tmd1_tf_interest    , " + 
				"       tmd1_gov_interest   ) " +
				"values " +
				"("  +
				"      @club            , " + 
				"       @c1_1            , " + 
				"       @c1_2            , " + 
				"       @c2_1            , " + 
				"       @c2_2            , " + 
				"       @c2_3            , " + 
				"       @c2_4            , " + 
				"       @chb_adj         , " + 
				"       @chb_passthrough , " + 
				"       @club_name       , " + 
				"       @club_address    , " + 
				"       @club_city       , " + 
				"       @club_state      , " + 
				"       @club_zip        , " + 
				"       @club_ein        , " + 
				"       @date_started    , " + 
				"       @phone           , " + 
				"       @years           , " + 
				"       @residents       , " + 
				"       @non_residents   , " + 
				"       @line2           , " + 
				"       @line4           , " + 
				"       @tf_interest     , " + 
				"       @gov_interest    )"
				);
			// The club column comes from club.ID rather than from i510, so the row always belongs
			// to the current club.
			club.DB.Param( cmd, "@club"           , club.ID       ); 
			club.DB.Param( cmd, "@c1_1"           , i510.c1_1     ); 
			club.DB.Param( cmd, "@c1_2"           , i510.c1_2     ); 
			club.DB.Param( cmd, "@c2_1"           , i510.c2_1     ); 
			club.DB.Param( cmd, "@c2_2"           , i510.c2_2     ); 
			club.DB.Param( cmd, "@c2_3"           , i510.c2_3     ); 
			club.DB.Param( cmd, "@c2_4"           , i510.c2_4     ); 
			club.DB.Param( cmd, "@chb_adj"        , i510.chb_adj  ); 
			club.DB.Param( cmd, "@chb_passthrough", i510.chb_passthrough ); 
			// Text fields are bound with StringFormat(100), and amounts below with
			// DecimalFormat(19, 06). The (decimal) casts on the double fields throw
			// OverflowException for NaN, infinity or values outside the decimal range.
			club.DB.Param( cmd, "@club_name"      , new StringFormat(100), i510.club_name    ); 
			club.DB.Param( cmd, "@club_address"   , new StringFormat(100), i510.club_address ); 
			club.DB.Param( cmd, "@club_city"      , new StringFormat(100), i510.club_city    ); 
			club.DB.Param( cmd, "@club_state"     , new StringFormat(100), i510.club_state   ); 
			club.DB.Param( cmd, "@club_zip"       , new StringFormat(100), i510.club_zip     ); 
			club.DB.Param( cmd, "@club_ein"       , new StringFormat(100), i510.club_ein     ); 
			club.DB.Param( cmd, "@date_started"   , new StringFormat(100), i510.date_started ); 
			club.DB.Param( cmd, "@phone"          , new StringFormat(100), i510.phone        ); 
			club.DB.Param( cmd, "@years"          , new StringFormat(100), i510.years        ); 
			club.DB.Param( cmd, "@residents"      , i510.residents     ); 
			club.DB.Param( cmd, "@non_residents"  , i510.non_residents ); 
			club.DB.Param( cmd, "@line2"          , new DecimalFormat(19, 06), (decimal)i510.line2         ); 
			club.DB.Param( cmd, "@line4"          , new DecimalFormat(19, 06), (decimal)i510.line4         ); 
			club.DB.Param( cmd, "@tf_interest"    , new DecimalFormat(19, 06), (decimal)i510.tf_interest   ); 
			club.DB.Param( cmd, "@gov_interest"   , new DecimalFormat(19, 06), (decimal)i510.gov_interest  ); 
			// The insert must run before the identity query so that the query sees this row's
			// generated key.
			cmd.ExecuteNonQuery();
					
			// select @@IDENTITY returns the last identity value produced in the session. Here that
			// is the key of the insert just executed.
			using( IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) 
			{
				if(dr.Read()) 
				{
					// The value is converted through its text, so a NULL identity gives an empty
					// string and int.Parse throws FormatException.
					ret = int.Parse(dr[0].ToString());
				}
			}
			return ret;
		}

		/// <summary>
		/// For the contact information requirement, 
		/// members with K1s is required
		/// </summary>
		/// <returns>ArrayList see Member object</returns>
		public ArrayList
		MembersWithK1s_MD() 
		{			
			// Selects only member IDs; full member data comes from club.loadAllMembers and is
			// matched in memory.
			IDbCommand cmd = club.DB.Cmd(
				"select tmd2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MD_K1 " +
				"  where tmd2_club =     @club"
				);
			club.DB.Param( cmd, "@club", club.ID );			
			// All members are loaded once, and each K1 row then scans this list, so the cost is
			// rows times members.
			ArrayList memberList = club.loadAllMembers();
			ArrayList ret = new ArrayList();

			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					// The cast requires an int column value; a NULL member would throw
					// InvalidCastException.
					int MemberID = (int)dr["tmd2_member"];
					// The first member with a matching ID is added. IDs with no matching member
					// are skipped, and a member with two K1 rows is added twice.
					foreach(Member member in memberList)
					{
						if(member.ID==MemberID)
						{
							ret.Add(member);
							break;
						}
					}
				}
			}
			return ret;
		}
		
		#endregion

		

		#region Zone Minnesota


		/// <summary>
		/// Calculate the form
		/// </summary>
		/// <param name="ClubName">Club Name</param>
		/// <param name="EIN">Club EIN</param>
		/// <param name="Street">Club Street</param>
		/// <param name="City">Club City</param>
		/// <param name="State">Club State</param>
		/// <param name="Zip">Club Zip</param>
		/// <param name="FoundingDate">Club Founding Date</param>
		/// <param name="OldAddress">Club Old Address</param>
		/// <param name="MinnID">Club Minnesota Id</param>
		/// <param name="Amended">Is an amended form?</param>
		/// <param name="Final">Is the Final form?</param>
		/// <param name="LLC">Limited Liability Company</param>
		/// <param name="TFInterest">Tax Free Interest Income</param>
		/// <param name="GovInterest">Gov Interest Income</param>
		/// <param name="ssnmembers">Hashtable with known SSN's for members</param>
		public void 
		CalculateReportMN( 
			string ClubName    ,
			string EIN         ,
			string Street      ,
			string City        ,
			string State       ,
			string Zip         ,
			DateTime FoundingDate ,
			string OldAddress  ,
			string MinnID      ,
			bool   Amended     ,
			bool   Final       ,
			bool   LLC         ,
			string TFInterest  ,
			string GovInterest ,
			Hashtable ssnmembers
			)
		{
			// Left unassigned here because the out overload always assigns it.
			CM3MN iM3;
			// This list is replaced by the one the out overload builds.
			ArrayList K1s = new ArrayList();

			// All calculation happens before the transaction opens, so an exception while
			// computing leaves the stored rows untouched.
			CalculateReportMN( 
				ClubName    ,
				EIN         ,
				Street      ,
				City        ,
				State       ,
				Zip         ,
				FoundingDate ,
				OldAddress  ,
				MinnID      ,
				Amended     ,
				Final       ,
				LLC         ,
				TFInterest  ,
				GovInterest  ,
				ssnmembers   ,
				out iM3     ,
				out K1s );

			// The deletes and inserts share one transaction. CommitTran is reached only if every
			// statement succeeds, and the using block disposes the transaction handle either way.
			using( club.DB.BeginTran() )
			{
				// First delete the previous records of the club
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_MN_K1 where tmn2_club = @club"
					);
				club.DB.Param( cmd, "@club", club.ID );			
				// Deleting the club's K1 rows and then its M3 row first makes each run a
				// replacement, so AlreadyGenerated_MN sees at most the single M3 row inserted
				// below.
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_MN_M3 where tmn1_club = @club"
					);
				club.DB.Param( cmd, "@club", club.ID );			
				cmd.ExecuteNonQuery();

				// The ID returned by InsertM3_MN is not kept; K1 rows are tied to the club and
				// member, not to the M3 row.
				InsertM3_MN( iM3 );
				// Every element must be a CKPI_MN, which the out overload guarantees because it is
				// the only type it adds.
				foreach ( CKPI_MN K1 in K1s ) InsertK1_MN(K1);
				club.DB.CommitTran();
			}
		}


		/// <summary>
		/// Calculate the M3 Form
		/// </summary>
		/// <param name="ClubName">Club Name</param>
		/// <param name="EIN">Club EIN</param>
		/// <param name="Street">Club Street</param>
		/// <param name="City">Club City</param>
		/// <param name="State">Club State</param>
		/// <param name="Zip">Club Zip</param>
		/// <param name="FoundingDate">Club Founding Date</param>
		/// <param name="OldAddress">Club Old Address</param>
		/// <param name="MinnID">Club Minnesota Identifier</param>
		/// <param name="Amended">Is an amended form?</param>
		/// <param name="Final">Is the Final form?</param>
		/// <param name="LLC">Limited Liability Company</param>
		/// <param name="TFInterest">Tax Free Interest Income</param>
		/// <param name="GovInterest">Gov Interest Income</param>
		/// <param name="ssnmembers">Hashtable with known SSN's for members</param>
		/// <param name="iM3">Out parameter M3 form</param>
		/// <param name="K1s">Out parameter K1's</param>
		public void
		CalculateReportMN(
			string ClubName    ,
			string EIN         ,
			string Street      ,
			string City        ,
			string State       ,
			string Zip         ,
			DateTime FoundingDate ,
			string OldAddress  ,
			string MinnID      ,
			bool   Amended     ,
			bool   Final       ,
			bool   LLC         ,
			string TFInterest  ,
			string GovInterest ,
			Hashtable ssnmembers ,
			out CM3MN iM3  ,
			out ArrayList K1s
			)
		{
			// Load runs on fresh objects before the loop below reads Members and the unit totals.
			C1065	   i1065 = new C1065();
			CSchedD schedD = new CSchedD();
			
			Load( i1065, schedD );
			// Header fields are copied straight from the caller's arguments, with no validation or
			// trimming.
			iM3 = new CM3MN();
			iM3.club_name    = ClubName;
			iM3.club_ein     = EIN;
			iM3.club_address = Street;
			iM3.club_city    = City;
			iM3.club_state   = State;
			iM3.club_zip     = Zip;  
			iM3.minn_id      = MinnID;
			iM3.old_address  = OldAddress;
			// The three checkbox fields mirror the Amended, Final and LLC flags in that order.
			iM3.c1_1 = Amended;
			iM3.c1_2 = Final;
			iM3.c1_3 = LLC;
			// c1_4 is set only when the founding year is 2007; for any other year it keeps the
			// value a new CM3MN holds.
			if(FoundingDate.Year==2007) iM3.c1_4 = true;

			// A new list is built on every call, so earlier results are never carried over.
			K1s = new ArrayList();
			foreach( int MemID in Members.Keys )
			{
				DistMember mem = (DistMember)Members[MemID];
				
				CKPI_MN k1 = new CKPI_MN();
				// These totals are the same for every member; only the member's own units change
				// per iteration.
				double ct_1 = totalStartUnits;
				double et_1 = totalEndUnits;
				// End totals below 0.003, including negatives, are treated as zero. For example,
				// 0.002 becomes 0, which forces p2 to 0 instead of dividing by a near-zero total.
				// Start totals are only checked for exact zero.
				if (et_1 < 0.003 ) et_1 = 0;
				double ctpa = totalStartUnitsPlusAnnounced;
				double etpa = totalEndUnitsPlusAnnounced;
				if (etpa < 0.003 ) etpa = 0;

				// Each percentage is the member's units over the club total times 100. For
				// example, 25 end units out of 200 gives p2 = 12.5; a zero total gives 0.
				double p1 = ct_1 != 0 ? 100* mem.StartUnits/ct_1 : 0;
				double p2 = et_1 != 0 ? 100* mem.EndUnits/et_1 : 0;
				double p3 = ctpa != 0 ? 100* mem.StartUnitsPlusAnnounced/ctpa : 0;
				double p4 = etpa != 0 ? 100* mem.EndUnitsPlusAnnounced/etpa : 0;

				// Apply the same thing as the M1 (Distributions) form.
				if( System.Math.Abs(p1) >= 0.00001 ||
					System.Math.Abs(p2) >= 0.00001 ||
					System.Math.Abs(p3) >= 0.00001 ||
					System.Math.Abs(p4) >= 0.00001 ||
					MemberHasAllocations(MemID)
					)
				{
					// Reached only when at least one percentage has magnitude 0.00001 or more, or
					// MemberHasAllocations is true. Other members get no K1 and are not counted in
					// num_of_partners.
					double TFInterestNum	= 0;
					double GovInterestNum	= 0;
					// Parsing uses NumberStyles.Number with the current culture because the
					// provider is null. Text that fails to parse leaves 0, so a bad entry silently
					// yields zero interest.
					double.TryParse( TFInterest , System.Globalization.NumberStyles.Number, null, out TFInterestNum );	
					double.TryParse( GovInterest , System.Globalization.NumberStyles.Number, null, out GovInterestNum );

					// Both interest amounts are split by the end-of-year share p2. For example,
					// "1,000.00" with p2 = 12.5 gives 125.
					double tfi_mem_p = TFInterestNum *p2/100;
					double gi_mem_p = GovInterestNum* p2/100	;

					k1.club_ein      = EIN     ;
					k1.club_name     = ClubName;
					k1.club_address  = Street;
					k1.club_city     = City;
					k1.club_state    = State;
					k1.club_zip      = Zip;  
					k1.name          = mem.FirstName + " "+ mem.LastName;
					// An empty SSN is filled from ssnmembers, and the change is written onto the
					// DistMember stored in Members. A null SSN is not equal to "", so it is not
					// filled, and ssnmembers is only touched when the SSN is empty.
					if(((mem.SSN == "")) && ssnmembers.ContainsKey(MemID)) mem.SSN = (string) ssnmembers[MemID];
					k1.ssn			 = mem.SSN;
					// Street1 and Street2 are joined with a space, so an empty Street2 leaves a
					// trailing space.
					k1.address		 = mem.Street1 + " " + mem.Street2;
					k1.city          = mem.City;
					k1.state         = mem.State;
					k1.zip           = mem.Zip; 
					k1.amended		 = Amended;
					// share is clamped to 0 when below 0.000001, but line1 and line6 above use the
					// unclamped p2.
					k1.share		 = p2;
					if(k1.share < 0.000001) k1.share = 0;
					k1.line1         = tfi_mem_p ;
					k1.line6         = gi_mem_p ;
					// memId is what InsertK1_MN later writes as the member column.
					k1.memId		 = MemID;
					K1s.Add(k1);
				}
			}
			// The partner count equals the number of K1s built, which is the members that passed
			// the filter above.
			iM3.num_of_partners = K1s.Count;			
		}

		/// <summary>
		/// Insert the record in the table
		/// </summary>
		/// <param name="k1">CKPI_MN</param>
		private void
		InsertK1_MN( CKPI_MN k1 ) 
		{
			// The member key comes from memId, which CalculateReportMN sets; the other columns
			// come from the object's fields.
			int MemID = k1.memId;
			// Parameterized insert of one Minnesota K1 row per call. The caller supplies the
			// surrounding transaction and the earlier delete.
			IDbCommand cmd = club.DB.Cmd( 
				"insert into " + club.DB.Prefix + "ICA_TAX07_MN_K1 "  +
				"("  +
				"    tmn2_club         , " +
				"	tmn2_member       , " +
				"    tmn2_name         , " +
				"    tmn2_address      , " +
				"    tmn2_city         , " +
				"    tmn2_state        , " +
				"    tmn2_zip          , " +
				"    tmn2_ssn          , " +
				"    tmn2_club_name    , " +
				"    tmn2_club_address , " +
				"    tmn2_club_city    , " +
				"    tmn2_club_state   , " +
				"    tmn2_club_zip     , " +
				"    tmn2_club_ein     , " +
				"    tmn2_amended      , " +
				"    tmn2_share        , " +
				"    tmn2_line1        , " +
				"    tmn2_line6        ) " +
				" values " +
				"("  +
				"   @club         , " +
				"	@member       , " +
				"   @name         , " +
				"   @address      , " +
				"   @city         , " +
				"   @state        , " +
				"   @zip          , " +
				"   @ssn          , " +
				"   @club_name    , " +
				"   @club_address , " +
				"   @club_city    , " +
				"   @club_state   , " +
				"   @club_zip     , " +
				"   @club_ein     , " +
				"   @amended      , " +
				"   @share        , " +
				"   @line1        , " +
				"   @line6        ) " 
				);

			// Ties the row to the current club regardless of what k1 holds.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@member"       , MemID           );
			club.DB.Param( cmd, "@name        " , new StringFormat(100), k1.name          );
			club.DB.Param( cmd, "@address     " , new StringFormat(100), k1.address       );
			club.DB.Param( cmd, "@city        " , new StringFormat(100), k1.city          );
			club.DB.Param( cmd, "@state       " , new StringFormat(100), k1.state         );
			club.DB.Param( cmd, "@zip         " , new StringFormat(100), k1.zip           );
			club.DB.Param( cmd, "@ssn         " , new StringFormat(100), k1.ssn           );
			club.DB.Param( cmd, "@club_name   " , new StringFormat(100), k1.club_name     );
			club.DB.Param( cmd, "@club_address" , new StringFormat(100), k1.club_address  );
			club.DB.Param( cmd, "@club_city   " , new StringFormat(100), k1.club_city     );
			club.DB.Param( cmd, "@club_state  " , new StringFormat(100), k1.club_state    );
			club.DB.Param( cmd, "@club_zip    " , new StringFormat(100), k1.club_zip      );
			club.DB.Param( cmd, "@club_ein    " , new StringFormat(100), k1.club_ein      );
			// The amended flag is bound as a plain boolean with no format object.
			club.DB.Param( cmd, "@amended",     k1.amended         );
			// share, line1 and line6 are converted from double to decimal and bound as
			// DecimalFormat(19, 06). The conversion throws OverflowException for NaN or
			// out-of-range values.
			club.DB.Param( cmd, "@share       " , new DecimalFormat(19, 06), (decimal)k1.share         );
			club.DB.Param( cmd, "@line1       " , new DecimalFormat(19, 06), (decimal)k1.line1         );
			club.DB.Param( cmd, "@line6       " , new DecimalFormat(19, 06), (decimal)k1.line6         );
			// Nothing is returned, so a failure surfaces only as an exception from
			// ExecuteNonQuery.
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Insert the record in the table
		/// </summary>
		/// <param name="iM3">CM3MN</param>
		private int 
		InsertM3_MN( CM3MN iM3 ) 
		{
			// Returns 0 when the identity query yields no row.
			int ret = 0;
			// Parameterized insert of the single Minnesota M3 row for the club.
			IDbCommand cmd = club.DB.Cmd( 
				"insert into " + club.DB.Prefix + "ICA_TAX07_MN_M3 "  +
				"("  +
				"       tmn1_club," +
				"       tmn1_c1_1 ," +
				"       tmn1_c1_2 ," +
				"       tmn1_c1_3 ," +
				"       tmn1_c1_4 ," +
				"       tmn1_club_name      , " +
				"       tmn1_club_address   , " +
				"       tmn1_club_city      , " +
				"       tmn1_club_state     , " +
				"       tmn1_club_zip       , " +
				"       tmn1_minn_id        , " +
				"       tmn1_club_ein       , " +
				"       tmn1_old_address    , " +
				"       tmn1_num_of_partners) " +
				"values " +
				"("  +
				"      @club," +
				"       @c1_1 ," +
				"       @c1_2 ," +
				"       @c1_3 ," +
				"       @c1_4 ," +
				"       @club_name      , " +
				"       @club_address   , " +
				"       @club_city      , " +
				"       @club_state     , " +
				"       @club_zip       , " +
				"       @minn_id        , " +
				"       @club_ein       , " +
				"       @old_address    , " +
				"       @num_of_partners )"
				);
			// The four checkbox flags are bound as booleans in the same order as c1_1 to c1_4 on
			// the form object.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@c1_1", iM3.c1_1 );
			club.DB.Param( cmd, "@c1_2", iM3.c1_2 );
			club.DB.Param( cmd, "@c1_3", iM3.c1_3 );
			club.DB.Param( cmd, "@c1_4", iM3.c1_4 );

			club.DB.Param( cmd, "@club_name      ", new StringFormat(100), iM3.club_name );
			club.DB.Param( cmd, "@club_address   ", new StringFormat(100), iM3.club_address );
			club.DB.Param( cmd, "@club_city      ", new StringFormat(100), iM3.club_city );
			club.DB.Param( cmd, "@club_state     ", new StringFormat(100), iM3.club_state );
			club.DB.Param( cmd, "@club_zip       ", new StringFormat(100), iM3.club_zip );
			club.DB.Param( cmd, "@minn_id        ", new StringFormat(100), iM3.minn_id );
			club.DB.Param( cmd, "@club_ein       ", new StringFormat(100), iM3.club_ein );
			club.DB.Param( cmd, "@old_address    ", new StringFormat(100), iM3.old_address );
			// num_of_partners is bound as an int and is already set by CalculateReportMN before
			// this runs.
			club.DB.Param( cmd, "@num_of_partners", iM3.num_of_partners );
			cmd.ExecuteNonQuery();
			
			// Reads the key generated by the insert above in the same way as Insert510_MD.
			using( IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) 
			{
				if(dr.Read()) 
				{
					ret = int.Parse(dr[0].ToString());
				}
			}
			return ret;
		}
		

		///<summary>
		/// For the contact information requirement, 
		/// members with K1s is required
		/// </summary>
		/// <returns>ArrayList see Member object</returns>
		public ArrayList
		MembersWithK1s_MN() 
		{			
			// Same lookup as MembersWithK1s_MD, but over the Minnesota K1 table that
			// CalculateReportMN fills.
			IDbCommand cmd = club.DB.Cmd(
				"select tmn2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MN_K1 " +
				"  where tmn2_club =     @club"
				);
			club.DB.Param( cmd, "@club", club.ID );			
			// The full member list is loaded once and scanned for each K1 row.
			ArrayList memberList = club.loadAllMembers();
			ArrayList ret = new ArrayList();

			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					// Requires a non-NULL int member column.
					int MemberID = (int)dr["tmn2_member"];
					foreach(Member member in memberList)
					{
						// Only the first matching member is added per row; unmatched IDs are
						// dropped.
						if(member.ID==MemberID)
						{
							ret.Add(member);
							break;
						}
					}
				}
			}
			return ret;
		}


		/// <summary>
		/// Get a known @CKPI_MN object for a particular member
		/// </summary>
		/// <param name="MemberID">Member Identifier</param>
		/// <returns>
		/// CKPI_MN object
		/// </returns>
		public CKPI_MN
		getKPI_MN( int MemberID )
		{
			// Finds the stored K1 row for one member of the current club.
			IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MN_K1 " +
				"  where tmn2_club = @club and tmn2_member = @member"
				);
			club.DB.Param( cmd, "@club"  , club.ID		);
			club.DB.Param( cmd, "@member", MemberID		);

			// A new CKPI_MN is returned even when no row matches, so callers cannot detect absence
			// by checking for null.
			CKPI_MN ret = new CKPI_MN();
			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				// Only the first row is read if several exist.
				if(dr.Read())
				{
					// Each direct cast throws InvalidCastException if the column holds NULL.
					ret.name         = (string) dr["tmn2_name"];
					ret.address      = (string) dr["tmn2_address"];
					ret.city         = (string) dr["tmn2_city"];
					ret.state        = (string) dr["tmn2_state"];
					ret.zip          = (string) dr["tmn2_zip"];
					ret.ssn          = (string) dr["tmn2_ssn"];
					ret.club_name    = (string) dr["tmn2_club_name"];
					ret.club_address = (string) dr["tmn2_club_address"];
					ret.club_city    = (string) dr["tmn2_club_city"];
					ret.club_state   = (string) dr["tmn2_club_state"];
					ret.club_zip     = (string) dr["tmn2_club_zip"];
					ret.club_ein     = (string) dr["tmn2_club_ein"];
					ret.amended      = (bool)   dr["tmn2_amended"];
					// The amounts come back as boxed decimals, so they are unboxed as decimal and
					// then converted to double; casting the boxed value straight to double would
					// throw.
					ret.share        = (double)(decimal) dr["tmn2_share"];
					ret.line1        = (double)(decimal) dr["tmn2_line1"];
					ret.line6        = (double)(decimal) dr["tmn2_line6"];
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Get the M3_MN from DB
		/// </summary>
		/// <returns>
		/// @CM3MN object
		/// </returns>
		public CM3MN
		getM3_MN()
		{
			// Reads the club's M3 row, or returns a default CM3MN when none is stored.
			IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MN_M3 " +
				"  where tmn1_club =     @club"
				);
			club.DB.Param( cmd, "@club", club.ID );
			CM3MN ret = new CM3MN();
			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				if(dr.Read())
				{
					// Boolean columns are unboxed directly and throw if a value is NULL.
					ret.c1_1            = (bool) dr["tmn1_c1_1"];
					ret.c1_2            = (bool) dr["tmn1_c1_2"];
					ret.c1_3            = (bool) dr["tmn1_c1_3"];
					ret.c1_4            = (bool) dr["tmn1_c1_4"];
					ret.club_name       = (string) dr["tmn1_club_name"       ];
					ret.club_address    = (string) dr["tmn1_club_address"    ];
					ret.club_city       = (string) dr["tmn1_club_city"       ];
					ret.club_state      = (string) dr["tmn1_club_state"      ];
					ret.club_zip        = (string) dr["tmn1_club_zip"        ];
					ret.minn_id         = (string) dr["tmn1_minn_id"         ];
					ret.club_ein        = (string) dr["tmn1_club_ein"        ];
					ret.old_address     = (string) dr["tmn1_old_address"     ];
					// The partner count is unboxed as int and must be stored as a non-NULL
					// integer.
					ret.num_of_partners = (int)    dr["tmn1_num_of_partners"];
				}
			}
			return ret;
		}


		/// <summary>
		/// Willing to know if the carried out process is made, if so I could not carry out again 
		/// </summary>
		public bool
		AlreadyGenerated_MN(  )
		{
			// Any M3 row for the club counts as generated, and only existence is checked.
			IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MN_M3 " +
				"  where tmn1_club =     @club"
				);
			club.DB.Param( cmd, "@club", club.ID );
			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				// Returning inside the using block still disposes the reader.
				if(dr.Read()) return true;
			}
			return false;
		}

		#endregion



		#region Zone Missouri
		/// <summary>
		/// Calculate the form
		/// </summary>
		/// <param name="ClubName">Club Name</param>
		/// <param name="EIN">Club EIN</param>
		/// <param name="Street">Club Street</param>
		/// <param name="City">Club City</param>
		/// <param name="State">Club State</param>
		/// <param name="Zip">Club Zip</param>
		/// <param name="NewAddress">Form name(Sched B)</param>
		/// <param name="Amended">Is an amended form?</param>
		/// <param name="Final">Is the Final form?</param>
		/// <param name="Line4">Tax periodo end</param>
		/// <param name="Line11">Tax periodo start</param>
		/// <param name="ssnmembers">Hashtable with the members SSN</param>
		/// <param name="residents">Hashtable with the resident members</param>
		public void CalculateReportMO( 
			string ClubName    ,
			string EIN         ,
			string Street      ,
			string City        ,
			string State       ,
			string Zip         ,
			bool   NewAddress  ,
			bool   Amended     ,
			bool   Final       ,
			string Line4       ,
			string Line11      ,
			Hashtable ssnmembers,
			Hashtable residents
			)
		{
			// Assigned by the out overload; schedD and the initial K1s list are not read here.
			C1065MO i1065;
			CSchedD schedD = new CSchedD();
			ArrayList K1s = new ArrayList();
			

			// 1) Calculate the form
			CalculateReportMO( 
			ClubName    ,
			EIN         ,
			Street      ,
			City        ,
			State       ,
			Zip         ,
			NewAddress  ,
			Amended     ,
			Final       ,
			Line4       ,
			Line11      ,
			ssnmembers,
			residents    ,
			out i1065   ,
			out K1s
				);
			

			// 2) Insert the record in the tables
			using( club.DB.BeginTran() )
			{
				// First delete records to generate the form from the table		
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_MO_1065_ATT1 "+
					"         where tmo3_club =     @club"
					);
				// The three Missouri tables are cleared for the club before the new rows are
				// inserted, so each run replaces the previous one.
				club.DB.Param( cmd, "@club", club.ID );			
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_MO_K1 "       +
					"         where tmo2_club =     @club"
					);
				club.DB.Param( cmd, "@club", club.ID );			
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX07_MO_1065 "     +
					"         where tmo1_club =     @club"
					);
				club.DB.Param( cmd, "@club", club.ID );			
				cmd.ExecuteNonQuery();

				// One 1065 row is written, followed by one K1 row per nonresident member.
				Insert1065_MO( i1065 );

				// The out overload adds only CNRP_MO objects, and only for members missing from
				// residents.
				foreach ( CNRP_MO K1 in K1s ) InsertK1_MO(K1);

				// The commit comes only after all inserts succeed.
				club.DB.CommitTran();
			}
		}


		/// <summary>
		/// Calculate the C1065MO Form
		/// </summary>
		/// <param name="ClubName">Club Name</param>
		/// <param name="EIN">Club EIN</param>
		/// <param name="Street">Club Street</param>
		/// <param name="City">Club City</param>
		/// <param name="State">Club State</param>
		/// <param name="Zip">Club Zip</param>
		/// <param name="NewAddress">Form name(Sched B)</param>
		/// <param name="Amended">Is an amended form?</param>
		/// <param name="Final">Is the Final form?</param>
		/// <param name="Line4">Tax periodo end</param>
		/// <param name="Line11">Tax periodo start</param>
		/// <param name="ssnmembers">Hashtable with the members SSN</param>
		/// <param name="residents">Hashtable with the resident members</param>
		/// <param name="i1065">C1065MO</param>
		/// <param name="K1s">ArrayList CNRP_MO</param>
		public void CalculateReportMO( 
			string ClubName    ,
			string EIN         ,
			string Street      ,
			string City        ,
			string State       ,
			string Zip         ,
			bool   NewAddress  ,
			bool   Amended     ,
			bool   Final       ,
			string Line4       ,
			string Line11      ,
			Hashtable ssnmembers,
			Hashtable residents,
			out C1065MO i1065  ,
			out ArrayList K1s
			)
		{
			// Load runs on fresh objects before Members and the totals are read below.
			C1065   i1065_gen = new C1065();
			CSchedD schedD = new CSchedD();
			
			Load( i1065_gen, schedD );
			i1065 = new C1065MO();

			// These stay 0 when the text does not parse as a number in the current culture.
			double Line4Value	= 0;
			double Line11Value	= 0;
			
	
			double.TryParse( Line4  , System.Globalization.NumberStyles.Number, null, out Line4Value );	
			double.TryParse( Line11 , System.Globalization.NumberStyles.Number, null, out Line11Value );

			i1065.is_final      = Final;
			i1065.is_amended    = Amended;
			i1065.is_name_change= NewAddress;
			
			// Math.Round to 0 digits rounds halves to even. For example, 1200.5 becomes 1200 and
			// 1201.5 becomes 1202.
			Line4Value	= System.Math.Round(Line4Value	,0);
			Line11Value	= System.Math.Round(Line11Value ,0);

			// line4 is computed once and copied to line6 and line10, and line11 is copied to
			// line13 and line17.
			i1065.line4  = CUtils.getIntPart(Line4Value);
			i1065.line6  = i1065.line4;
			i1065.line10 = i1065.line4;

			i1065.line11  = CUtils.getIntPart(Line11Value);
			i1065.line13  = i1065.line11;
			i1065.line17  = i1065.line11;
			// The rounded difference decides the case. For example, Line4 1500 and Line11 1200
			// give line18 = 300 with addition set. The reverse gives line19 with subtraction set,
			// and equal values set neither.
			if( Line4Value - Line11Value > 0)
			{
				i1065.line18 = CUtils.getIntPart(Line4Value - Line11Value);
				i1065.addition = true;
			} 
			else if( Line4Value - Line11Value < 0)
			{
				i1065.line19 = CUtils.getIntPart(Line11Value - Line4Value);
				i1065.subtraction = true;
			}
			i1065.club_name     = ClubName;
			i1065.club_addr1    = Street;
			// The second address line is City, then ", State" when State is not empty, then a
			// space and Zip.
			i1065.club_addr2    = City + (State ==""? "" : (", " + State)) + " " +  Zip;
			i1065.club_ein      = EIN;
			// c4 depends on the raw text, not the parsed value, so "0" still sets it; c5 is always
			// its negation.
			i1065.c4			= (Line4.Length > 0 || Line11.Length > 0 );
			i1065.c5			= ! i1065.c4;

			// Totals

			double distTotal405 = GetDistributionTotal(TAccount.DIST_INTEREST );
			double distTotal410 = GetDistributionTotal(TAccount.DIST_DIVIDEND ) +
				GetDistributionTotal(TAccount.DIST_MMDIVIDEND );
			double distTotal420 = GetDistributionTotal(TAccount.DIST_US_STCG ) ;
			double distTotal425 = GetDistributionTotal(TAccount.DIST_US_LTCG ) ;
			double distTotal430 = GetDistributionTotal(TAccount.DIST_US_5YCG ) ;
			double distTotal506 = -GetDistributionTotal(TAccount.DIST_CHARITY   ) ;
			double distTotal558 = GetDistributionTotal(TAccount.DIST_INCOME   ) ;
			double distTotal569 = -GetDistributionTotal(TAccount.DIST_EXPENSE   ) ;
            

			K1s = new ArrayList();
			foreach( int MemID in Members.Keys )
			{
				
				DistMember mem = (DistMember)Members[MemID];
				// SSNs are filled before the share filter, so even members who get no K1 may
				// receive one from ssnmembers.
				if(((mem.SSN == "") && ssnmembers.ContainsKey(MemID))) mem.SSN = (string) ssnmembers[MemID];

				double ct_1 = totalStartUnits;
				double et_1 = totalEndUnits;
				// Uses the same 0.003 clamp and percentage rules as the Minnesota calculation.
				if (et_1 < 0.003 ) et_1 = 0;
				double ctpa = totalStartUnitsPlusAnnounced;
				double etpa = totalEndUnitsPlusAnnounced;
				if (etpa < 0.003 ) etpa = 0;

				double p1 = ct_1 != 0 ? 100* mem.StartUnits/ct_1 : 0;
				double p2 = et_1 != 0 ? 100* mem.EndUnits/et_1 : 0;
				double p3 = ctpa != 0 ? 100* mem.StartUnitsPlusAnnounced/ctpa : 0;
				double p4 = etpa != 0 ? 100* mem.EndUnitsPlusAnnounced/etpa : 0;
				
				// Deja de generar para las cuentas sin distribuciones
				// (Solamente capitales aportados y cuentas del cero )

				if( System.Math.Abs(p1) >= 0.00001 ||
					System.Math.Abs(p2) >= 0.00001 ||
					System.Math.Abs(p3) >= 0.00001 ||
					System.Math.Abs(p4) >= 0.00001 ||
					MemberHasAllocations(MemID)
					)
				{
					// The partner's part of the difference is |Line4 - Line11| × p2 / 100, rounded
					// half to even. For example, 300 × 12.5 / 100 = 37.5 rounds to 38.
					string distrib = CUtils.getIntPart( System.Math.Round(  System.Math.Abs(Line4Value - Line11Value) * p2/100.0  ,0));
					// The share is formatted to two decimals, so 12.5 becomes "12.50". The
					// distribution amount gets ".00" appended, or is "0.00" when distrib is empty.
					i1065.addPartner(mem.FirstName + " " + mem.LastName ,
						residents.ContainsKey(MemID),
						mem.SSN            ,
						System.Math.Round(p2,2).ToString("0.00") ,
						distrib.Length > 0 ? distrib + ".00": "0.00" );

					// Only members not listed in residents get a nonresident K1. Seeing one sets
					// c6 and clears c7, and with none these keep C1065MO's initial values.
					if(!residents.ContainsKey(MemID) )
					{
						i1065.c6 = true;
						i1065.c7 = false;

						// allocation of the con distribución
						double distAlloc405 = GetMemberAllocation(MemID, TAccount.DIST_INTEREST );
						double distAlloc410 = GetMemberAllocation(MemID, TAccount.DIST_DIVIDEND ) +
							GetMemberAllocation(MemID, TAccount.DIST_MMDIVIDEND );
						double distAlloc420 = GetMemberAllocation(MemID, TAccount.DIST_US_STCG ) ;
						double distAlloc425 = GetMemberAllocation(MemID, TAccount.DIST_US_LTCG ) ;
						double distAlloc430 = GetMemberAllocation(MemID, TAccount.DIST_US_5YCG ) ;
						double distAlloc506 = -GetMemberAllocation(MemID, TAccount.DIST_CHARITY) ;
						double distAlloc558 = GetMemberAllocation(MemID, TAccount.DIST_INCOME   ) ;
						double distAlloc569 = -GetMemberAllocation(MemID, TAccount.DIST_EXPENSE   ) ;
						
						CNRP_MO k1		 = new CNRP_MO();
						k1.club_name     = i1065.club_name;
						k1.club_ein      = i1065.club_ein;
						k1.member_name   = mem.FirstName + " " + mem.LastName;
						
						k1.ssn			 = mem.SSN;
						
						k1.line5		 = CUtils.getIntPart(distTotal405 + distTotal410 + distTotal420 +
							distTotal425 + distTotal430);

						k1.line5_k1      = CUtils.getIntPart( distAlloc405 + distAlloc410 + distAlloc420 + 
							distAlloc425 + distAlloc430);

						k1.line11 = CUtils.getIntPart(distTotal558);
						k1.line11_k1 = CUtils.getIntPart(distAlloc558);

						k1.line13a = CUtils.getIntPart(distTotal506);
						k1.line13a_k1 = CUtils.getIntPart(distAlloc506);
						k1.line13b = CUtils.getIntPart(distTotal569);
						k1.line13b_k1 = CUtils.getIntPart(distAlloc569);
						
						// The t_ fields copy the club form lines so that each K1 carries the
						// totals it is shown against.
						k1.t_line6 = i1065.line4;
						k1.t_line10 = i1065.line10;
						k1.t_line13 = i1065.line13;
						k1.t_line17 = i1065.line17;
						k1.t_line18 = i1065.line18;
						k1.t_line19 = i1065.line19;

						// Only the line matching the sign of the difference gets distrib; when the
						// difference is zero, neither is set.
						if(i1065.addition) k1.line18		= distrib;
						if(i1065.subtraction)  k1.line19		= distrib;
						// memId lets the stored K1 be looked up later by getK1_MO.
						k1.memId		 = MemID;
						K1s.Add(k1);
					}
				}
			}
		}

		/// <summary>
		/// Get a known @CNRP_MO object for a particular member
		/// </summary>
		/// <param name="MemberID">Member Identifier</param>
		/// <returns>
		/// CNRP_MO object
		/// </returns>
		public CNRP_MO
		getK1_MO( int MemberID )
		{
			// Reads one member's Missouri K1 row for the current club.
			IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX07_MO_K1 " +
				"  where tmo2_club =     @club and tmo2_member=@member"
				);
			club.DB.Param( cmd, "@club"  , club.ID		);
			club.DB.Param( cmd, "@member", MemberID		);

			// A default CNRP_MO is returned when no row matches.
			CNRP_MO ret = new CNRP_MO();
			using ( IDataReader dr = cmd.ExecuteReader() )
			{
				if(dr.Read())
				{
					// Every field is stored as text and cast straight to string, so a NULL column
					// throws InvalidCastException.
					ret.club_name     = (string) dr["tmo2_club_name"];
					ret.club_ein      = (string) dr["tmo2_club_ein"];
					ret.member_name   = (string) dr["tmo2_member_name"];
					ret.ssn           = (string) dr["tmo2_ssn"];
					ret.line5         = (string) dr["tmo2_line5"];
					ret.line11        = (string) dr["tmo2_line11"];
					ret.line13a       = (string) dr["tmo2_line13a"];
					ret.line13b       = (string) dr["tmo2_line13b"];
					ret.line5_k1      = (string) dr["tmo2_line5_k1"];
					ret.line11_k1     = (string) dr["tmo2_line11_k1"];
					ret.line13a_k1     = (string) dr["tmo2_line13a_k1"];
					ret.line13b_k1     = (string) dr["tmo2_line13b_k1"];
					ret.t_line6      = (string) dr["tmo2_t_line6"];
					ret.t_line10     = (string) dr["tmo2_t_line10"];
					ret.t_line13     = (string) dr["tmo2_t_line13"];
					ret.t_line17     = (string) dr["tmo2_t_line17"];
					ret.t_line18     = (string) dr["tmo2_t_line18"];
					ret.t_line19     = (string) dr["tmo2_t_line19"];
					ret.line18       = (string) dr["tmo2_line18"];
					ret.line19       = (string) dr["tmo2_line19"];
				}
			}
			return ret;
		}
		
		

		#endregion
	}
}
