/*
 * Loads, checks and stores per-club tax report data in the MO, NY and MA tables: one header row
 * per club plus numbered partner or K-1 rows. Every select and delete here is filtered by club.ID,
 * and the readers rebuild the same C1065MO and C204NY objects that the inserts write.
 * Insert1065_MO and Insert204_NY write the header first, fetch its identity with select
 * @@IDENTITY, then write one child row per partner numbered from 0, which the readers sort back by
 * that number. The public CalculateReport methods build a report through an out overload and then,
 * in one transaction, delete the club's child rows, then its header row, and insert the new ones.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro;
using JalmeTro.Util;

using JalmeTro.Data;


namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006: Report
	{
		/// <summary>
		/// Reads the club's 1065 header and then its ATT1 partner rows into a new C1065MO. If there
		/// is no header row, the flags and strings keep whatever defaults C1065MO gives them, but
		/// partner rows are still loaded. The casts need non-null columns of exactly these types,
		/// since a DBNull value cannot be cast to bool or string.
		/// </summary>
		public C1065MO get1065_MO()
		{
			IDbCommand sel = club.DB.Cmd(@"select *
   from " + club.DB.Prefix + @"ICA_TAX06_MO_1065
   where tmo1_club =      @club");
			club.DB.Param(sel, "@club", club.ID);
			C1065MO info = new C1065MO();
			using (IDataReader dataReader = sel.ExecuteReader())
			{

				// Only the first header row is used; any further rows for the same club are
				// ignored.
				if(dataReader.Read())
				{
					info.is_amended = (bool)dataReader["tmo1_is_amended"];
					info.is_final = (bool)dataReader["tmo1_is_final"];
					info.is_name_change = (bool)dataReader["tmo1_is_name_change"];
					info.c4 = (bool)dataReader["tmo1_c4"];
					info.c5 = (bool)dataReader["tmo1_c5"];
					info.c6 = (bool)dataReader["tmo1_c6"];
					info.c7 = (bool)dataReader["tmo1_c7"];
					info.addition = (bool)dataReader["tmo1_addition"];
					info.subtraction = (bool)dataReader["tmo1_subtraction"];
					info.club_name  = (string)dataReader["tmo1_club_name"];
					info.club_addr1 = (string)dataReader["tmo1_club_addr1"];
					info.club_addr2 = (string)dataReader["tmo1_club_addr2"];
					info.club_ein   = (string)dataReader["tmo1_club_ein"];
					info.line4  = (string)dataReader["tmo1_line4"];
					info.line6  = (string)dataReader["tmo1_line6"];
					info.line10 = (string)dataReader["tmo1_line10"];
					info.line11 = (string)dataReader["tmo1_line11"];
					info.line13 = (string)dataReader["tmo1_line13"];
					info.line17 = (string)dataReader["tmo1_line17"];
					info.line18 = (string)dataReader["tmo1_line18"];
					info.line19 = (string)dataReader["tmo1_line19"];
				}
			}

			// The first reader is disposed by its using block before this second command runs, so
			// the sel variable can be reused.
			sel = club.DB.Cmd(@"select *
   from " + club.DB.Prefix + @"ICA_TAX06_MO_1065_ATT1
   where tmo3_club =      @club
   order by tmo3_line ");
			club.DB.Param(sel, "@club", club.ID);
			using (IDataReader dataReader = sel.ExecuteReader())
			{
				// Ordering by tmo3_line returns partners in the order Insert1065_MO wrote them,
				// because it stores the loop index as the line.
				while(dataReader.Read())
				{
					info.addPartner(
						(string)dataReader["tmo3_name"],
						(bool)dataReader["tmo3_resident"],
						(string)dataReader["tmo3_ssn"],
						(string)dataReader["tmo3_share"],
						(string)dataReader["tmo3_adjustment"]);
				}
			}
			return info;
		}

		/// <summary>
		/// Returns true as soon as one header row exists for the club. The using block still
		/// disposes the reader on that early return.
		/// </summary>
		public bool AlreadyGenerated_MO()
		{
			IDbCommand sel = club.DB.Cmd(@"select *
   from " + club.DB.Prefix + @"ICA_TAX06_MO_1065
   where tmo1_club =      @club");
			club.DB.Param(sel, "@club", club.ID);
			using (IDataReader dataReader = sel.ExecuteReader())
			{
				if(dataReader.Read())
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Writes one K-1 row for the member in k1.memId, copying every field from the CNRP_MO
		/// object. No existing row is removed first, so calling this twice for the same member
		/// stores two rows.
		/// </summary>
		private void InsertK1_MO(CNRP_MO k1)
		{
			int memId = k1.memId;
			IDbCommand ins = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_MO_K1 ( 
   tmo2_club         , 
	tmo2_member       , 
   tmo2_club_name    ,
	tmo2_club_ein     , 
   tmo2_member_name  , 
   tmo2_ssn          , 
   tmo2_line5        , 
   tmo2_line11       , 
   tmo2_line13a      , 
   tmo2_line13b      , 
   tmo2_line5_k1     , 
   tmo2_line11_k1    , 
   tmo2_line13a_k1   , 
   tmo2_line13b_k1   , 
   tmo2_t_line6      , 
   tmo2_t_line10     , 
   tmo2_t_line13     , 
   tmo2_t_line17     , 
   tmo2_t_line18     , 
   tmo2_t_line19     , 
   tmo2_line18       , 
   tmo2_line19       )
values (   @club        , 
	@member      , 
   @club_name   , 
	@club_ein    , 
   @member_name , 
   @ssn         , 
   @line5       , 
   @line11      , 
   @line13a     , 
   @line13b     , 
   @line5_k1    , 
   @line11_k1   , 
   @line13a_k1  , 
   @line13b_k1  , 
   @t_line6     , 
   @t_line10    , 
   @t_line13    , 
   @t_line17    , 
   @t_line18    , 
   @t_line19    , 
   @line18      , 
   @line19      )
");
			club.DB.Param(ins, "@club", club.ID);
			club.DB.Param(ins, "@member",  memId);  
			
			// The StringFormat sizes here are 50 for names, 20 for the EIN and SSN, and 15 for
			// every line amount; Insert1065_MO uses 100 for the club name and EIN instead.
			club.DB.Param(ins, "@club_name  ",  new StringFormat(50),  k1.club_name);  
			club.DB.Param(ins, "@club_ein   ",  new StringFormat(20),  k1.club_ein);   
			         
			club.DB.Param(ins, "@member_name",  new StringFormat(50),  k1.member_name);
			club.DB.Param(ins, "@ssn        ",  new StringFormat(20),  k1.ssn);        
			club.DB.Param(ins, "@line5      ",  new StringFormat(15),  k1.line5);      
			club.DB.Param(ins, "@line11     ",  new StringFormat(15),  k1.line11);     
			club.DB.Param(ins, "@line13a    ",  new StringFormat(15),  k1.line13a);    
			club.DB.Param(ins, "@line13b    ",  new StringFormat(15),  k1.line13b);    
			club.DB.Param(ins, "@line5_k1   ",  new StringFormat(15),  k1.line5_k1);   
			club.DB.Param(ins, "@line11_k1  ",  new StringFormat(15),  k1.line11_k1);  
			club.DB.Param(ins, "@line13a_k1 ",  new StringFormat(15),  k1.line13a_k1); 
			club.DB.Param(ins, "@line13b_k1 ",  new StringFormat(15),  k1.line13b_k1); 
			club.DB.Param(ins, "@t_line6    ",  new StringFormat(15),  k1.t_line6);    
			club.DB.Param(ins, "@t_line10   ",  new StringFormat(15),  k1.t_line10);   
			club.DB.Param(ins, "@t_line13   ",  new StringFormat(15),  k1.t_line13);   
			club.DB.Param(ins, "@t_line17   ",  new StringFormat(15),  k1.t_line17);   
			club.DB.Param(ins, "@t_line18   ",  new StringFormat(15),  k1.t_line18);   
			club.DB.Param(ins, "@t_line19   ",  new StringFormat(15),  k1.t_line19);   
			club.DB.Param(ins, "@line18     ",  new StringFormat(15),  k1.line18);     
			club.DB.Param(ins, "@line19     ",  new StringFormat(15),  k1.line19);     

			ins.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the header row, reads back its identity, and only then writes one ATT1 row per
		/// partner. Returns the new header ID, or 0 when no identity was read, in which case no
		/// partner rows are written.
		/// </summary>
		private int Insert1065_MO(C1065MO i1065)
		{
			int newID = 0;
			IDbCommand ins = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_MO_1065 ( 
   tmo1_club           ,
   tmo1_is_amended    , 
   tmo1_is_final      , 
   tmo1_is_name_change, 
   tmo1_c4            , 
   tmo1_c5            , 
   tmo1_c6            , 
   tmo1_c7            , 
   tmo1_addition      , 
   tmo1_subtraction   , 
   tmo1_club_name     , 
   tmo1_club_addr1    , 
   tmo1_club_addr2    , 
   tmo1_club_ein      , 
   tmo1_line4         , 
   tmo1_line6         , 
   tmo1_line10        , 
   tmo1_line11        , 
   tmo1_line13        , 
   tmo1_line17        , 
   tmo1_line18        , 
   tmo1_line19        )
values (  
   @club           , 
   @is_amended     , 
   @is_final       , 
   @is_name_change , 
   @c4             , 
   @c5             , 
   @c6             , 
   @c7             , 
   @addition       , 
   @subtraction    , 
	@club_name      , 
	@club_addr1     , 
	@club_addr2     , 
	@club_ein       , 
   @line4          , 
   @line6          , 
   @line10         , 
   @line11         , 
   @line13         , 
   @line17         , 
   @line18         , 
   @line19         )
");
			club.DB.Param(ins, "@club", club.ID);
			club.DB.Param(ins, "@is_amended    ", i1065.is_amended    );
			club.DB.Param(ins, "@is_final      ", i1065.is_final      );
			club.DB.Param(ins, "@is_name_change", i1065.is_name_change);
			club.DB.Param(ins, "@c4            ", i1065.c4            );
			club.DB.Param(ins, "@c5            ", i1065.c5            );
			club.DB.Param(ins, "@c6            ", i1065.c6            );
			club.DB.Param(ins, "@c7            ", i1065.c7            );
			club.DB.Param(ins, "@addition      ", i1065.addition      );
			club.DB.Param(ins, "@subtraction   ", i1065.subtraction   );
			club.DB.Param(ins, "@club_name     ", new StringFormat(100), i1065.club_name     );
			club.DB.Param(ins, "@club_addr1    ", new StringFormat(100), i1065.club_addr1    );
			club.DB.Param(ins, "@club_addr2    ", new StringFormat(100), i1065.club_addr2    );
			club.DB.Param(ins, "@club_ein      ", new StringFormat(100), i1065.club_ein      );
			club.DB.Param(ins, "@line4         ", new StringFormat( 15), i1065.line4         );
			club.DB.Param(ins, "@line6         ", new StringFormat( 15), i1065.line6         );
			club.DB.Param(ins, "@line10        ", new StringFormat( 15), i1065.line10        );
			club.DB.Param(ins, "@line11        ", new StringFormat( 15), i1065.line11        );
			club.DB.Param(ins, "@line13        ", new StringFormat( 15), i1065.line13        );
			club.DB.Param(ins, "@line17        ", new StringFormat( 15), i1065.line17        );
			club.DB.Param(ins, "@line18        ", new StringFormat( 15), i1065.line18        );
			club.DB.Param(ins, "@line19        ", new StringFormat( 15), i1065.line19        );


			ins.ExecuteNonQuery();

			// select @@IDENTITY returns the last identity value generated on the connection. The
			// value goes through ToString and int.Parse, so it must be a whole number that fits in
			// an int.
			using(IDataReader dataReader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if(dataReader.Read())
				{
					newID = int.Parse(dataReader[0].ToString());
				}
			}

			// A zero ID means the identity read produced no row, so the partner rows are skipped
			// because they would have no header to belong to.
			if(newID == 0)
				return 0;

			ins = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_MO_1065_ATT1 ( 
   tmo3_club,
   tmo3_line,
   tmo3_name,
   tmo3_resident, 
	tmo3_ssn, 
	tmo3_share, 
	tmo3_adjustment)
values(
   @club,
   @line,
   @name,
   @resident, 
	@ssn, 
	@share, 
	@adjustment)
");

			// With three partners the rows get tmo3_line 0, 1 and 2, which get1065_MO's order by
			// clause uses to rebuild the same sequence.
			for(int i=0; i<i1065.getNumOfPartners(); i++)
			{
				C1065record_MO part = i1065.getPartner(i);
				// The one command is reused for every partner, so its parameters are cleared first
				// and only this partner's values are bound.
				ins.Parameters.Clear();
				club.DB.Param(ins, "@club", club.ID);
				club.DB.Param(ins, "@line", i);
				club.DB.Param(ins, "@name", new StringFormat(50), part.name);
				club.DB.Param(ins, "@resident", part.resident);
				club.DB.Param(ins, "@ssn", new StringFormat(15), part.ssn);
				club.DB.Param(ins, "@share", new StringFormat(15), part.share);
				club.DB.Param(ins, "@adjustment", new StringFormat(15), part.adjustment);
				ins.ExecuteNonQuery();
			}
			return newID;
		}

		/// <summary>
		/// Returns the Member objects that have a MO K-1 row for this club. Each stored member ID
		/// is matched against club.loadAllMembers() by ID. IDs with no matching member are dropped,
		/// and the same ID stored twice adds that member twice. The result follows the reader's row
		/// order.
		/// </summary>
		public ArrayList MembersWithK1s_MO()
		{
			IDbCommand sel = club.DB.Cmd(@"select tmo2_member
   from " + club.DB.Prefix + @"ICA_TAX06_MO_K1
   where tmo2_club =      @club");
			club.DB.Param(sel, "@club", club.ID);
			ArrayList allMembers = club.loadAllMembers();
			ArrayList res = new ArrayList();

			using (IDataReader dataReader = sel.ExecuteReader())
			{
				while (dataReader.Read())
				{
					// The cast requires tmo2_member to come back as an int.
					int memID = (int)dataReader["tmo2_member"];
					foreach(Member m in allMembers)
						if(m.ID == memID)
						{
							res.Add(m);
							break;
						}
				}
			}
			return res;
		}

		/// <summary>
		/// Computes the 204 data through the out overload, then replaces the stored copy. The ATT1
		/// rows are deleted before the header row, and the new rows are inserted, all before the
		/// single commit. The ID returned by Insert204_NY is not checked, so a zero ID still
		/// commits the header without partner rows.
		/// </summary>
		public void CalculateReportNY(string ClubName, string EIN, string Street,
			string City, string State, string Zip, DateTime FoundingDate,
			bool NewAddress, int C1, bool Amended, bool Final, bool y2003,
			bool y2004, string Reason, string TFInterest, string GovInterest,
			Hashtable ssnmembers, Hashtable residents, Hashtable residents2, Hashtable residents3)
		{
			C204NY i204;
			
			CalculateReportNY(ClubName, EIN, Street,
				City, State, Zip, FoundingDate,
				NewAddress, C1, Amended, Final, y2003,
				y2004, Reason, TFInterest, GovInterest,
				ssnmembers, residents, residents2, residents3, out i204);

			using(club.DB.BeginTran())
			{
				IDbCommand del = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX06_NY_204_ATT1
         where tny2_club =      @club");
				club.DB.Param(del, "@club", club.ID);
				del.ExecuteNonQuery();

				del = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX06_NY_204 
         where tny1_club =      @club");
				club.DB.Param(del, "@club", club.ID);
				del.ExecuteNonQuery();

				Insert204_NY(i204);
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Fills a new C204NY from the arguments and from the Members table. Nothing is read from
		/// or written to the 204 tables here. C1 selects c1_1 when it is 1 and c1_2 when it is 2;
		/// any other value leaves both false.
		/// </summary>
		public void CalculateReportNY(string ClubName, string EIN, string Street,
			string City, string State, string Zip, DateTime FoundingDate,
			bool NewAddress, int C1, bool Amended, bool Final, bool y2003,
			bool y2004, string Reason, string TFInterest, string GovInterest,
			Hashtable ssnmembers, Hashtable residents, Hashtable residents2, Hashtable residents3,
			out C204NY i204)
		{
			C1065 info = new C1065();
			CSchedD sd = new CSchedD();
			// Load is given a fresh C1065 and CSchedD before any members are read.
			Load(info, sd);

			i204 = new C204NY();
			i204.c1_1 = (C1 == 1);
			i204.c1_2 = (C1 == 2);
			i204.c2_1 = NewAddress;
			// c2_2 is set only for a founding year of 2006; for any other year it keeps the C204NY
			// default.
			if(FoundingDate.Year == 2006)
				i204.c2_2 = true;
			i204.date_started = FoundingDate.ToShortDateString();
			i204.c2_3 = Amended;
			i204.c2_4 = Final;
			i204.reason = Reason;
			// Each year flag fills a complementary pair: y2003 true gives c3_1 true and c3_2
			// false, and false gives the reverse.
			i204.c3_1 = y2003;
			i204.c3_2 = !y2003;
			i204.c3_3 = y2004;
			i204.c3_4 = !y2004;
			// TryParse uses NumberStyles.Number and the current culture, so "1,234.50" gives
			// 1234.5. Text that cannot be parsed sets a3 or s3 to 0 instead of throwing.
			double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i204.a3);
			double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i204.s3);

			foreach(int memberId in Members.Keys)
			{
				DistMember m = (DistMember)Members[memberId];
				// An SSN from ssnmembers is used only when the member's own SSN is an empty
				// string.
				if(m.SSN == "" && ssnmembers.ContainsKey(memberId))
					m.SSN = (string)ssnmembers[memberId];

				double tStartUnits = totalStartUnits;
				double tEndUnits = totalEndUnits;
				// End totals under 0.003 are treated as zero, so the matching percentage becomes 0
				// instead of dividing by a tiny leftover; start totals are not clamped this way.
				if(tEndUnits < 0.003)
					tEndUnits = 0;

				double tStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
				double tEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
				if(tEndUnitsPlusAnnounced < 0.003)
					tEndUnitsPlusAnnounced = 0;

				// Each share is 100 times the member's units over the total. For example, 25 units
				// out of 200 gives 12.5, and a zero total gives 0 instead of dividing.
				double startPercent = tStartUnits!=0?100.0*m.StartUnits/tStartUnits:0;
				double endPercent = tEndUnits!=0?100.0*m.EndUnits/tEndUnits:0;
				double startPercentPlusAnnounced = tStartUnitsPlusAnnounced!=0?100.0*m.StartUnitsPlusAnnounced/tStartUnitsPlusAnnounced:0;
				double endPercentPlusAnnounced = tEndUnitsPlusAnnounced!=0?100.0*m.EndUnitsPlusAnnounced/tEndUnitsPlusAnnounced:0;

				// A member is left off the form only if all four percentages are below 0.00001 in
				// magnitude and MemberHasAllocations reports no allocations for it.
				if(
					(Math.Abs(startPercent) < 0.00001) &&
					(Math.Abs(endPercent) < 0.00001) &&
					(Math.Abs(startPercentPlusAnnounced) < 0.00001) &&
					(Math.Abs(endPercentPlusAnnounced) < 0.00001)
					&& !MemberHasAllocations(memberId)
					)
					continue;

				// Only endPercent is stored for the partner. Street and city parts are joined with
				// single spaces, so an empty Street2 leaves a trailing space. The three residence
				// flags depend only on whether the member ID is a key in each table; the table
				// values are never read.
				i204.addPartner(
					m.FirstName + " " + m.LastName,
					m.Street1 + " " + m.Street2,
					m.City + " " + m.State + " " + m.Zip,
					m.SSN,
					endPercent,
					residents.ContainsKey(memberId),
					residents2.ContainsKey(memberId),
					residents3.ContainsKey(memberId));
			}

			// The club fields are copied as given, with no checks, after the partner loop.
			i204.club_name = ClubName;
			i204.club_address = Street;
			i204.club_city = City;
			i204.club_state = State;
			i204.club_zip = Zip;
			i204.club_ein = EIN;
		}

		/// <summary>
		/// Reads the club's 204 header and its ATT1 partner rows into a new C204NY. As in
		/// get1065_MO, a missing header leaves the C204NY defaults, and the casts need non-null
		/// columns.
		/// </summary>
		public C204NY get204_NY()
		{
			IDbCommand sel = club.DB.Cmd(@"select *
   from " + club.DB.Prefix + @"ICA_TAX06_NY_204
   where tny1_club =      @club");
			club.DB.Param(sel, "@club", club.ID);
			C204NY info = new C204NY();
			using (IDataReader dataReader = sel.ExecuteReader())
			{

				if(dataReader.Read())
				{
					info.club_name  = (string)dataReader["tny1_club_name"];
					info.club_address = (string)dataReader["tny1_club_address"];
					info.club_city = (string)dataReader["tny1_club_city"];
					info.club_state = (string)dataReader["tny1_club_state"];
					info.club_zip = (string)dataReader["tny1_club_zip"];
					info.club_ein = (string)dataReader["tny1_club_ein"];
					info.date_started = (string)dataReader["tny1_date_started"];
					info.reason = (string)dataReader["tny1_reason"];
					info.c1_1 = (bool)dataReader["tny1_c1_1"];
					info.c1_2 = (bool)dataReader["tny1_c1_2"];
					info.c2_1 = (bool)dataReader["tny1_c2_1"];
					info.c2_2 = (bool)dataReader["tny1_c2_2"];
					info.c2_3 = (bool)dataReader["tny1_c2_3"];
					info.c2_4 = (bool)dataReader["tny1_c2_4"];
					info.c3_1 = (bool)dataReader["tny1_c3_1"];
					info.c3_2 = (bool)dataReader["tny1_c3_2"];
					info.c3_3 = (bool)dataReader["tny1_c3_3"];
					info.c3_4 = (bool)dataReader["tny1_c3_4"];
					// Unboxing must name the exact stored type, so these columns have to come back
					// as decimal before they are converted to double.
					info.a3 = (double)(decimal)dataReader["tny1_a3"];
					info.s3 = (double)(decimal)dataReader["tny1_s3"];
				}
			}

			sel = club.DB.Cmd(@"select *
   from " + club.DB.Prefix + @"ICA_TAX06_NY_204_ATT1
   where tny2_club =      @club
   order by tny2_line ");
			club.DB.Param(sel, "@club", club.ID);
			using (IDataReader dataReader = sel.ExecuteReader())
			{
				// Rows come back in tny2_line order, which Insert204_NY sets to each partner's
				// index.
				while(dataReader.Read())
				{
					info.addPartner(
						(string)dataReader["tny2_name"],
						(string)dataReader["tny2_address1"],
						(string)dataReader["tny2_address2"],
						(string)dataReader["tny2_ssn"],
						(double)(decimal)dataReader["tny2_percent"],
						(bool)dataReader["tny2_nys"],
						(bool)dataReader["tny2_nyc"],
						(bool)dataReader["tny2_yonkers"]);
				}
			}
			return info;
		}

		/// <summary>
		/// Returns true as soon as one 204 header row exists for the club.
		/// </summary>
		public bool AlreadyGenerated_NY()
		{
			IDbCommand sel = club.DB.Cmd(@"select *
   from " + club.DB.Prefix + @"ICA_TAX06_NY_204
   where tny1_club =      @club");
			club.DB.Param(sel, "@club", club.ID);
			using (IDataReader dataReader = sel.ExecuteReader())
			{
				if(dataReader.Read())
				{
					return true;
				}
			}
			return false;
		}
		
		private int Insert204_NY(C204NY i204)
		{
			int newID = 0;
			IDbCommand ins = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_NY_204 ( 
   tny1_club           ,
   tny1_club_name   ,
   tny1_club_address,
   tny1_club_city   ,
   tny1_club_state  ,
   tny1_club_zip    ,
   tny1_club_ein    ,
   tny1_date_started,
   tny1_reason      ,
   tny1_c1_1        ,
   tny1_c1_2        ,
   tny1_c2_1        ,
   tny1_c2_2        ,
   tny1_c2_3        ,
   tny1_c2_4        ,
   tny1_c3_1        ,
   tny1_c3_2        ,
   tny1_c3_3        ,
   tny1_c3_4        ,
   tny1_a3          ,
   tny1_s3          )
values (  
   @club           ,
   @club_name   ,
   @club_address,
   @club_city   ,
   @club_state  ,
   @club_zip    ,
   @club_ein    ,
   @date_started,
   @reason      ,
   @c1_1        ,
	@c1_2        ,
	@c2_1        ,
	@c2_2        ,
	@c2_3        ,
   @c2_4        ,
   @c3_1        ,
   @c3_2        ,
   @c3_3        ,
   @c3_4        ,
   @a3          ,
   @s3          )
");
			club.DB.Param(ins, "@club", club.ID);
			club.DB.Param(ins, "@club_name   ", new StringFormat(100), i204.club_name);
			club.DB.Param(ins, "@club_address", new StringFormat(100), i204.club_address);
			club.DB.Param(ins, "@club_city   ", new StringFormat(100), i204.club_city);
			club.DB.Param(ins, "@club_state  ", new StringFormat( 10), i204.club_state);
			club.DB.Param(ins, "@club_zip    ", new StringFormat( 10), i204.club_zip);
			club.DB.Param(ins, "@club_ein    ", new StringFormat( 20), i204.club_ein);
			club.DB.Param(ins, "@date_started", new StringFormat( 20), i204.date_started);
			club.DB.Param(ins, "@reason      ", new StringFormat(100), i204.reason);
			club.DB.Param(ins, "@c1_1        ", i204.c1_1);
			club.DB.Param(ins, "@c1_2        ", i204.c1_2);
			club.DB.Param(ins, "@c2_1        ", i204.c2_1);
			club.DB.Param(ins, "@c2_2        ", i204.c2_2);
			club.DB.Param(ins, "@c2_3        ", i204.c2_3);
			club.DB.Param(ins, "@c2_4        ", i204.c2_4);
			club.DB.Param(ins, "@c3_1        ", i204.c3_1);
			club.DB.Param(ins, "@c3_2        ", i204.c3_2);
			club.DB.Param(ins, "@c3_3        ", i204.c3_3);
			club.DB.Param(ins, "@c3_4        ", i204.c3_4);
			// Converting a double to decimal throws OverflowException for NaN, infinity or values
			// outside the decimal range, so a3 and s3 must be finite. DecimalFormat(19,6) is the
			// same format used for the partner percent.
			club.DB.Param(ins, "@a3          ", new DecimalFormat(19,6), (decimal)i204.a3);
			club.DB.Param(ins, "@s3          ", new DecimalFormat(19,6), (decimal)i204.s3);

			ins.ExecuteNonQuery();

			using(IDataReader dataReader = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if(dataReader.Read())
				{
					newID = int.Parse(dataReader[0].ToString());
				}
			}

			if(newID == 0)
				return 0;

			ins = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_NY_204_ATT1 ( 
   tny2_club,
   tny2_line,
   tny2_name,
   tny2_address1, 
   tny2_address2,
  	tny2_ssn, 
  	tny2_percent, 
  	tny2_nys, 
  	tny2_nyc,
   tny2_yonkers
   ) values (
   @club,
   @line,
   @name,
   @address1, 
   @address2,
	@ssn, 
	@percent, 
	@nys, 
	@nyc,
   @yonkers
   )");

			// Partner i is stored with tny2_line = i, starting at 0.
			for(int i=0; i<i204.getNumOfPartners(); i++)
			{
				C204record_NY part = i204.getPartner(i);
				ins.Parameters.Clear();
				club.DB.Param(ins, "@club", club.ID);
				club.DB.Param(ins, "@line", i);
				club.DB.Param(ins, "@name", new StringFormat(100), part.name);
				club.DB.Param(ins, "@address1", new StringFormat(100), part.address1);
				club.DB.Param(ins, "@address2", new StringFormat(100), part.address2);
				club.DB.Param(ins, "@ssn", new StringFormat(20), part.ssn);
				club.DB.Param(ins, "@percent", new DecimalFormat(19,6), (decimal)part.percent);
				club.DB.Param(ins, "@nys", part.nys);
				club.DB.Param(ins, "@nyc", part.nyc);
				club.DB.Param(ins, "@yonkers", part.yonkers);
				ins.ExecuteNonQuery();
			}
			return newID;
		}

		/// <summary>
		/// Returns the result of the out overload, which builds the F3 data and its list of K-1
		/// objects. The stored rows are replaced whatever that result is; res is only handed back
		/// to the caller.
		/// </summary>
		public bool CalculateReportMA(string ClubName, string EIN, string Street,
			string City, string State, string Zip, bool Amended, bool Final,
			bool Initial, bool NameChange, bool AddressChange, string MAInterest,
			string GovInterest, string NonMAInterest, Hashtable ssnmembers, Hashtable residents)
		{
			// Both objects are replaced by the out arguments of the call below, so their initial
			// values are never used.
			CF3MA i = new CF3MA();
			ArrayList k1s = new ArrayList();

			bool res = CalculateReportMA(ClubName, EIN, Street,
				City, State, Zip, Amended, Final,
				Initial, NameChange, AddressChange, MAInterest,
				GovInterest, NonMAInterest, 
				ssnmembers, residents, out i, out k1s);

			using(IDisposable tran = club.DB.BeginTran())
			{
				// K-1 rows are deleted before the F3 header row, inside the transaction.
				IDbCommand del = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX06_MA_K1
               where tma2_club =      @club");
				club.DB.Param(del, "@club", club.ID);
				del.ExecuteNonQuery();

				del = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX06_MA_F3
               where tma1_club =      @club");
				club.DB.Param(del, "@club", club.ID);
				del.ExecuteNonQuery();

				// The deletes, the F3 header and every K-1 row commit together. If an insert
				// throws, the transaction is disposed before CommitTran runs.
				InsertF3_MA(i);
				// Each CK1_MA object in the list gets its own row, in list order.
				foreach(CK1_MA k1 in k1s)
					InsertK1_MA(k1);
				club.DB.CommitTran();
			}
			return res;
		}
	}
}
