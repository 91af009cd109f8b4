/*
 * Stores and reads back the club's computed partnership tax-return data. Each insert method builds
 * a parameterized insert tied to the current club's ID. Insert106_CO also reads back the generated
 * row ID with a follow-up select. MembersWithK1s_CO maps the stored member IDs for the Colorado
 * share table back to the club's loaded Member objects. CalculateReportNJ gets its figures from an
 * overload with out parameters, then, in one transaction, deletes the club's earlier New Jersey
 * rows and writes the new return followed by each member share.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2010 : Report
	{
		/// <summary>
		/// Writes one member-share row for the Colorado return. The club column always comes from
		/// club.ID, and the member column from the record's memId.
		/// </summary>
		private void InsertK1_CO( C106record_CO k1 ) 
		{
		int memId = k1.memId;
		
		IDbCommand stmt = club.DB.Cmd
			( "insert into " + club.DB.Prefix + "ICA_TAX10_CO_K1 " 
				+ "(    tco2_club     , " + 
				"	tco2_member   ,  " + 
				"   tco2_name     ,  " + 
				"   tco2_address1 ,  " + 
				"   tco2_address2 ,  " + 
				"   tco2_ssn      ,  " + 
				"   tco2_percent  )" 
				+ " values ( "  
				+ " @club         , " + 
				"	@member       ,  " + 
				"   @name         ,  " + 
				"   @address1     ,  " + 
				"   @address2     ,  " + 
				"   @ssn          ,  " + 
				"   @percent      ) "
			);
				

		club.DB.Param( stmt, "@club", club.ID );
		club.DB.Param( stmt, "@member", memId );
		club.DB.Param( stmt, "@name    ", new StringFormat( 100 ), k1.name );
		club.DB.Param( stmt, "@address1", new StringFormat( 100 ), k1.address1 );
		club.DB.Param( stmt, "@address2", new StringFormat( 100 ), k1.address2 );
		club.DB.Param( stmt, "@ssn     ", new StringFormat( 100 ), k1.ssn );
		// The percent is cast to decimal before binding, using the same DecimalFormat(19, 6) as
		// the return's amount fields in Insert106_CO.
		club.DB.Param( stmt, "@percent ", new DecimalFormat( 19, 6 ), (decimal)(k1.percent) );
		

		// Runs immediately. This method opens no transaction of its own.
		stmt.ExecuteNonQuery();
		}
	
		/// <summary>
		/// Inserts the club's Colorado return row and returns its generated ID. It returns 0 if the
		/// identity select yields no row.
		/// </summary>
		private int Insert106_CO( C106CO i106 )
		{
		int newId = 0;
		
		IDbCommand stmt = club.DB.Cmd
			( "insert into " + club.DB.Prefix + "ICA_TAX10_CO_106 "
				+ "(       tco1_club           ," +
				"	tco1_chb_adj        ," +
				"   tco1_chb_final      ," +
				"   tco1_chb_amended    ," +
				"   tco1_club_name      ," +
				"   tco1_club_address   ," +
				"   tco1_club_city      ," +
				"   tco1_club_state     ," +
				"   tco1_club_zip       ," +
				"   tco1_club_ein       ," +
				"   tco1_colorado_id    ," +
				"   tco1_date_started   ," +
				"   tco1_f1_2           ," +
				"   tco1_f1_3           ," +
				"   tco1_f1_4           ," +
				"   tco1_f1_5           ," +
				"   tco1_f1_6           ," +
				"   tco1_f1_7           ," +
				"   tco1_f1_8           ," +
				"   tco1_f1_9           ," +
				"   tco1_ex_colorado_gain)" 
				+ " values ( "  
				+ "@club            ,"  +
				"	@chb_adj         ," +
				"   @chb_final       ," +
				"   @chb_amended     ," +
				"   @club_name       ," +
				"   @club_address    ," +
				"   @club_city       ," +
				"   @club_state      ," +
				"   @club_zip      ," +
				"	@club_ein        ," +
				"   @colorado_id," +
				"   @date_started    ," +
				"   @f1_2            ," +
				"   @f1_3            ," +
				"   @f1_4            ," +
				"   @f1_5            ," +
				"   @f1_6            ," +
				"   @f1_7            ," +
				"   @f1_8            ," +
				"   @f1_9            ," +
				"   @ex_colorado_gain )"
			);


		club.DB.Param( stmt, "@club", club.ID );
		// The three check-box values are bound as they are, with no format object, unlike the text
		// and amount fields below.
		club.DB.Param( stmt, "@chb_adj", i106.chb_adj );
		club.DB.Param( stmt, "@chb_final", i106.chb_final );
		club.DB.Param( stmt, "@chb_amended", i106.chb_amended );
		club.DB.Param( stmt, "@club_name", new StringFormat( 100 ), i106.club_name );
		club.DB.Param( stmt, "@club_address", new StringFormat( 100 ), i106.club_address );
		club.DB.Param( stmt, "@club_city", new StringFormat( 100 ), i106.club_city );
		club.DB.Param( stmt, "@club_state", new StringFormat( 100 ), i106.club_state );
		club.DB.Param( stmt, "@club_zip", new StringFormat( 100 ), i106.club_zip );
		club.DB.Param( stmt, "@club_ein", new StringFormat( 100 ), i106.club_ein );
		club.DB.Param( stmt, "@colorado_id", new StringFormat( 100 ), i106.colorado_id );
		club.DB.Param( stmt, "@date_started", new StringFormat( 100 ), i106.date_started );
		// Each of the f1 amounts and ex_colorado_gain is cast to decimal and bound with the same
		// DecimalFormat(19, 6).
		club.DB.Param( stmt, "@f1_2", new DecimalFormat( 19, 6 ), (decimal)i106.f1_2 );
		club.DB.Param( stmt, "@f1_3", new DecimalFormat( 19, 6 ), (decimal)i106.f1_3 );
		club.DB.Param( stmt, "@f1_4", new DecimalFormat( 19, 6 ), (decimal)i106.f1_4 );
		club.DB.Param( stmt, "@f1_5", new DecimalFormat( 19, 6 ), (decimal)i106.f1_5 );
		club.DB.Param( stmt, "@f1_6", new DecimalFormat( 19, 6 ), (decimal)i106.f1_6 );
		club.DB.Param( stmt, "@f1_7", new DecimalFormat( 19, 6 ), (decimal)i106.f1_7 );
		club.DB.Param( stmt, "@f1_8", new DecimalFormat( 19, 6 ), (decimal)i106.f1_8 );
		club.DB.Param( stmt, "@f1_9", new DecimalFormat( 19, 6 ), (decimal)i106.f1_9 );
		club.DB.Param( stmt, "@ex_colorado_gain", new DecimalFormat( 19, 6 ), (decimal)i106.ex_colorado_gain );
		

		stmt.ExecuteNonQuery();
		
		// @@IDENTITY is read in a separate command issued right after the insert. It must stay
		// directly after ExecuteNonQuery so that the value belongs to this insert and not to a
		// later one.
		using ( IDataReader reader = club.DB.Cmd( "select @@IDENTITY" ).ExecuteReader() )
			{
			if ( reader.Read() )
				{
				// The value goes through ToString before int.Parse, so the result does not depend
				// on which numeric type the provider returns.
				newId = int.Parse( reader[0].ToString() );
				}
			}
		
		return newId;
		}
		
		/// <summary>
		/// Returns the Member objects that have a stored Colorado share row for this club, in the
		/// order the reader yields the rows.
		/// </summary>
		public ArrayList MembersWithK1s_CO() 
		{
		IDbCommand stmt = club.DB.Cmd 
			( "select tco2_member " + 
				"  from " + club.DB.Prefix + "ICA_TAX10_CO_K1 " +
				" where tco2_club =      @club"
			);
			
		club.DB.Param( stmt, "@club", this.club.ID );
		ArrayList members = this.club.loadAllMembers();
		ArrayList result = new ArrayList();
		
		using ( IDataReader rdr = stmt.ExecuteReader() )
			{
			while ( rdr.Read() )     
				{
				// The cast expects the provider to return the column as an int.
				int memId = (int)rdr["tco2_member"];
				// A linear search over the loaded members for each row. A stored ID with no
				// matching member is skipped, and duplicate rows give duplicate entries. For
				// example, rows 7, 7, 9 with only member 7 loaded produce [m7, m7].
				foreach (Member m in members)
					{
					if (m.ID == memId)
						{
						result.Add(m);
						break;
						}
					}
				}      
			}      
			
		return result;
		}
		
		/// <summary>
		/// Public entry point for the New Jersey return. The caller passes the form answers as
		/// strings and booleans, plus the ssnmembers and residents tables, and the results end up
		/// in the ICA_TAX10_NJ tables.
		/// </summary>
		public void CalculateReportNJ(
		string ClubName, 
		string EIN, 
		string Street, 
		string City, 
		string State, 
		string Zip, 
		DateTime ClubStartDate, 
		int PartnershipType,
		bool Amended, 
		bool Final, 
		bool Initial, 
		bool Hedge, 
		string InterestUS, 
		string InterestNJ, 
		string Gain, 
		string Payment, 
		string DisbandVote, 
		string FinalWithdrawal, 
		string GainAfterVote, 
		Hashtable ssnmembers,
		Hashtable residents)
		{
		// These initial objects are replaced, because the overload assigns both out parameters.
		ClubAccounting.ReportTaxPrinter2010.C1065NJ c1065 = new ReportTaxPrinter2010.C1065NJ();
		ArrayList k1s = new ArrayList();
		
		// The overload with out parameters does the calculation itself. This method only
		// calculates, clears and stores.
		CalculateReportNJ(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, Amended, Final, Initial, Hedge
						, InterestUS, InterestNJ, Gain, Payment, DisbandVote, FinalWithdrawal, GainAfterVote
						, ssnmembers, residents
						, out c1065, out k1s);
			
		// The return and every member share are committed together. If any insert throws, nothing
		// is committed and the earlier return stays in the tables.
		using ( club.DB.BeginTran() )
			{
			// Both old New Jersey tables for this club are cleared first, so a recalculation replaces
			// the earlier return instead of adding a second copy. The deletes run inside the
			// transaction, so they are undone if the inserts below fail.
			IDbCommand cmdD = club.DB.Cmd 
					("delete from " + club.DB.Prefix + "ICA_TAX10_NJ_K1 " +
					"              where tnj2_club =      @club");
		
			club.DB.Param( cmdD, "@club", this.club.ID );
		
			cmdD.ExecuteNonQuery();
		
		

			// The same command variable is reused for the second delete. The share rows are
			// cleared before the return rows.
			cmdD = club.DB.Cmd 
					("delete from " + club.DB.Prefix + "ICA_TAX10_NJ_1065 " +
					"            where tnj1_club =      @club");
		
			club.DB.Param( cmdD, "@club", this.club.ID );
		
			cmdD.ExecuteNonQuery();
			
			// The return row is inserted before any member share, all inside the same transaction.
			Insert1065_NJ(c1065);
			
			foreach (CK1_NJ k1 in k1s)
			{
				InsertK1_NJ(k1);
			}

		
			club.DB.CommitTran();
			}
		
		}
	}
}
