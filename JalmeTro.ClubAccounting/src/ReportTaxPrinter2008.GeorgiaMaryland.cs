/*
 * Stores and reads back per-club state tax data for two report sets, each kept in a pair of tables
 * named with club.DB.Prefix: one form row per club (ICA_TAX08_GA_700, ICA_TAX08_MD_510) and one
 * row per club member (the _K1 tables). Every query filters on club.ID, so all methods act on the
 * current club only. The MD side also computes its figures: CalculateReportMD builds a C510MD from
 * the club's distribution totals and per-member allocations, then replaces the stored rows in one
 * transaction. The get and AlreadyGenerated methods read those rows back.
 */
using System;
using System.Data;
using System.Globalization;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
    public partial class ReportTaxPrinter2008:Report 
    {

		#region Report GA

		///////////////////////////////////////////////////////////////////////////////////////
		///  Format GA GET
		///////////////////////////////////////////////////////////////////////////////////////
        public C700K1_GA get700K1_GA(int MemberID) 
		{ 
			// Reads one member's stored K1 row for the current club. Matching is on both club and
			// member, so the same member ID under another club is never returned.
			IDbCommand cmd = club.DB.Cmd ("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_GA_K1" +
                " where tga2_club = @club and tga2_member = @member"); 
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			// Created before the query, so if no row matches, the caller gets a C700K1_GA still
			// holding whatever the constructor set, not null.
			ReportTaxPrinter2008.C700K1_GA k1 = new ReportTaxPrinter2008.C700K1_GA();
			using (IDataReader dr = cmd.ExecuteReader ()) 
			{ 
				// Only the first matching row is read; any extra rows for the same club and member
				// are ignored.
				if (dr.Read ()) 
				{
					// Direct string casts require each column to be non-null; a DBNull value makes
					// the cast throw InvalidCastException rather than yield an empty string.
					k1.f1 = (string)dr["tga2_f1"];
					k1.f2 = (string)dr["tga2_f2"];
					k1.f3 = (string)dr["tga2_f3"];
					k1.f4 = (string)dr["tga2_f4"];
					k1.f5 = (string)dr["tga2_f5"];
					k1.f6 = (string)dr["tga2_f6"];
					k1.f7 = (string)dr["tga2_f7"];
				}
			}

			return k1;
		}

		/// <summary>
		/// Loads the club's single stored form row into a C700GA, field for field with the columns
		/// InsertK1_GA's sibling Insert700_GA writes, so adding a column means changing both
		/// methods and the class.
		/// </summary>
		public C700GA get700_GA() 
		{ 
			IDbCommand cmd = club.DB.Cmd ("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_GA_700" +
				" where tga1_club =      @club"); 
			club.DB.Param(cmd, "@club", club.ID);

			// As in get700K1_GA, a club with no stored row gets an unfilled C700GA back, not null.
			C700GA rec220 = new C700GA();

			using (IDataReader dr = cmd.ExecuteReader ()) 
			{ 
				if (dr.Read ()) 
				{
					
					// The c1_* columns hold booleans and are cast with (bool); every other column
					// in this row is read as a string.
					rec220.c1_1 = (bool)dr["tga1_c1_1"];
					rec220.c1_2 = (bool)dr["tga1_c1_2"];
					rec220.c1_3 = (bool)dr["tga1_c1_3"];
					rec220.c1_4 = (bool)dr["tga1_c1_4"];
					rec220.c1_5 = (bool)dr["tga1_c1_5"];
					rec220.c1_6 = (bool)dr["tga1_c1_6"];
					rec220.c1_7 = (bool)dr["tga1_c1_7"];
					rec220.c1_8 = (bool)dr["tga1_c1_8"];
                        
					rec220.f1_1 = (string)dr["tga1_f1_1"];
					rec220.f1_2 = (string)dr["tga1_f1_2"];
					rec220.f1_3 = (string)dr["tga1_f1_3"];
					rec220.f1_4 = (string)dr["tga1_f1_4"];
					rec220.f1_5 = (string)dr["tga1_f1_5"];
					rec220.f1_6 = (string)dr["tga1_f1_6"];
					rec220.f1_7 = (string)dr["tga1_f1_7"];
					rec220.f1_8 = (string)dr["tga1_f1_8"];
					rec220.f1_9 = (string)dr["tga1_f1_9"];
					rec220.f1_10 = (string)dr["tga1_f1_10"];
					rec220.f1_11 = (string)dr["tga1_f1_11"];
					rec220.f1_12 = (string)dr["tga1_f1_12"];
					rec220.f1_13 = (string)dr["tga1_f1_13"];
					rec220.f1_14 = (string)dr["tga1_f1_14"];
					rec220.f1_15 = (string)dr["tga1_f1_15"];
					rec220.f1_16 = (string)dr["tga1_f1_16"];
					rec220.f1_17 = (string)dr["tga1_f1_17"];
					rec220.f1_18 = (string)dr["tga1_f1_18"];

					rec220.f2_1 = (string)dr["tga1_f2_1"];
					rec220.f2_2 = (string)dr["tga1_f2_2"];
					rec220.f2_3 = (string)dr["tga1_f2_3"];
					rec220.f2_4 = (string)dr["tga1_f2_4"];
					rec220.f2_5 = (string)dr["tga1_f2_5"];
					rec220.f2_6 = (string)dr["tga1_f2_6"];

					rec220.f3_1 = (string)dr["tga1_f3_1"];
					rec220.f3_2 = (string)dr["tga1_f3_2"];
					rec220.f3_3 = (string)dr["tga1_f3_3"];
					rec220.f3_4 = (string)dr["tga1_f3_4"];
					rec220.f3_5 = (string)dr["tga1_f3_5"];
					rec220.f3_6 = (string)dr["tga1_f3_6"];
					rec220.f3_7 = (string)dr["tga1_f3_7"];
					rec220.f3_8 = (string)dr["tga1_f3_8"];
					rec220.f3_9 = (string)dr["tga1_f3_9"];
					rec220.f3_10 = (string)dr["tga1_f3_10"];
					rec220.f3_11 = (string)dr["tga1_f3_11"];
					rec220.f3_12 = (string)dr["tga1_f3_12"];
					rec220.f3_13 = (string)dr["tga1_f3_13"];
					rec220.f3_14 = (string)dr["tga1_f3_14"];

					// old_addr is read last but is an ordinary text column like the f columns.
					rec220.old_addr = (string)dr["tga1_old_addr"];
				}
			}
			return rec220;
		}


		///////////////////////////////////////////////////////////////////////////////////////
		///  Format 700 Util
		///////////////////////////////////////////////////////////////////////////////////////

		public bool AlreadyGenerated_GA() 
		{ 
			// Tests for any form row for the club: the first successful Read is enough, so the
			// result does not depend on how many rows exist.
			IDbCommand cmd = club.DB.Cmd ("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_GA_700" +
				" where tga1_club =      @club"); 
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader dr = cmd.ExecuteReader()) 
			{ 
				if (dr.Read ()) 
				{
					// Returning inside the using block still disposes the reader before control
					// leaves.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes one K1 row for the current club. The member ID comes from k1.memId, not from a
		/// parameter, so the caller must set it on the object first.
		/// </summary>
		private void InsertK1_GA(C700K1_GA k1) 
		{
			int m_memberId = k1.memId;

			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX08_GA_K1 " +
				
				"(    tga2_club      , \t" +
				"tga2_member    ,    " +

				"tga2_f1        ,    " +
				"tga2_f2        ,    " +
				"tga2_f3        ,    " +
				"tga2_f4        ,    " +
				"tga2_f5        ,    " +
				"tga2_f6        ,    " +
				"tga2_f7        )" +
			
			" values	(   @club          , \t" +
				"@member        ,    " +

				"@f1            ,    " +
				"@f2            ,    " +
				"@f3            ,    " +
				"@f4            ,    " +
				"@f5            ,    " +
				"@f6            ,    " +
				"@f7            ) "
				); 

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", m_memberId);

			// Each of the seven text fields is bound with StringFormat(100), the same argument the
			// other text writers in this file use.
			club.DB.Param(cmd, "@f1", new StringFormat (100), k1.f1);
			club.DB.Param(cmd, "@f2", new StringFormat (100), k1.f2);
			club.DB.Param(cmd, "@f3", new StringFormat (100), k1.f3);
			club.DB.Param(cmd, "@f4", new StringFormat (100), k1.f4);
			club.DB.Param(cmd, "@f5", new StringFormat (100), k1.f5);
			club.DB.Param(cmd, "@f6", new StringFormat (100), k1.f6);
            club.DB.Param(cmd, "@f7", new StringFormat (100), k1.f7);
			
			// Executes one insert per call. Nothing here removes an earlier row for the same club
			// and member, and get700K1_GA reads only the first match.
			cmd.ExecuteNonQuery();
		}
		

		/// <summary>
		/// Inserts the club's form row and returns the identity value the database assigned to it.
		/// </summary>
		private int Insert700_GA(C700GA i700) 
		{
			// Stays 0 when the identity query returns no row.
			int identity = 0;

			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX08_GA_700 (      " +

				"tga1_club,      " +

				"tga1_c1_1 ,      " +
				"tga1_c1_2 ,      " +
				"tga1_c1_3 ,      " +
				"tga1_c1_4 ,      " +
				"tga1_c1_5 ,      " +
				"tga1_c1_6 ,      " +
				"tga1_c1_7 ,      " +
				"tga1_c1_8 ,      " +

				"tga1_f1_1 ,      " +
				"tga1_f1_2 ,      " +
				"tga1_f1_3 ,      " +
				"tga1_f1_4 ,      " +
				"tga1_f1_5 ,      " +
				"tga1_f1_6 ,      " +
				"tga1_f1_7 ,      " +
				"tga1_f1_8 ,      " +
				"tga1_f1_9 ,      " +
				"tga1_f1_10,      " +
				"tga1_f1_11,      " +
				"tga1_f1_12,      " +
				"tga1_f1_13,      " +
				"tga1_f1_14,      " +
				"tga1_f1_15,      " +
				"tga1_f1_16,      " +
				"tga1_f1_17,      " +
				"tga1_f1_18,      " +

				"tga1_f2_1 ,      " +
				"tga1_f2_2 ,      " +
				"tga1_f2_3 ,      " +
				"tga1_f2_4 ,      " +
				"tga1_f2_5 ,      " +
				"tga1_f2_6 ,      " +
				
				"tga1_f3_1 ,      " +
				"tga1_f3_2 ,      " +
				"tga1_f3_3 ,      " +
				"tga1_f3_4 ,      " +
				"tga1_f3_5 ,      " +
				"tga1_f3_6 ,      " +
				"tga1_f3_7 ,      " +
				"tga1_f3_8 ,      " +
				"tga1_f3_9 ,      " +
				"tga1_f3_10,      " +
				"tga1_f3_11,      " +
				"tga1_f3_12,      " +
				"tga1_f3_13,      " +
				"tga1_f3_14,      " +

				"tga1_old_addr) values (      " +

				"@club,      " +

				"@c1_1 ,      " +
				"@c1_2 ,      " +
				"@c1_3 ,      " +
				"@c1_4 ,      " +
				"@c1_5 ,      " +
				"@c1_6 ,      " +
				"@c1_7 ,      " +
				"@c1_8 ,      " +

				"@f1_1 ,      " +
				"@f1_2 ,      " +
				"@f1_3 ,      " +
				"@f1_4 ,      " +
				"@f1_5 ,      " +
				"@f1_6 ,      " +
				"@f1_7 ,      " +
				"@f1_8 ,      " +
				"@f1_9 ,      " +
				"@f1_10,      " +
				"@f1_11,      " +
				"@f1_12,      " +
				"@f1_13,      " +
				"@f1_14,      " +
				"@f1_15,      " +
				"@f1_16,      " +
				"@f1_17,      " +
				"@f1_18,      " +

				"@f2_1 ,      " +
				"@f2_2 ,      " +
				"@f2_3 ,      " +
				"@f2_4 ,      " +
				"@f2_5 ,      " +
				"@f2_6 ,      " +
				
				"@f3_1 ,      " +
				"@f3_2 ,      " +
				"@f3_3 ,      " +
				"@f3_4 ,      " +
				"@f3_5 ,      " +
				"@f3_6 ,      " +
				"@f3_7 ,      " +
				"@f3_8 ,      " +
				"@f3_9 ,      " +
				"@f3_10,      " +
				"@f3_11,      " +
				"@f3_12,      " +
				"@f3_13,      " +
				"@f3_14,      " +
				
				"@old_addr)");

			// Parameter names must match the placeholders in the values list above; the columns
			// and placeholders are in the same order, eight booleans then 38 text values plus
			// old_addr.
			club.DB.Param(cmd, "@club", club.ID);

			club.DB.Param(cmd, "@c1_1", i700.c1_1);
			club.DB.Param(cmd, "@c1_2", i700.c1_2);
			club.DB.Param(cmd, "@c1_3", i700.c1_3);
			club.DB.Param(cmd, "@c1_4", i700.c1_4);
			club.DB.Param(cmd, "@c1_5", i700.c1_5);
			club.DB.Param(cmd, "@c1_6", i700.c1_6);
			club.DB.Param(cmd, "@c1_7", i700.c1_7);
			club.DB.Param(cmd, "@c1_8", i700.c1_8);

			club.DB.Param(cmd, "@f1_1", new StringFormat (100), i700.f1_1);
			club.DB.Param(cmd, "@f1_2", new StringFormat (100), i700.f1_2);
			club.DB.Param(cmd, "@f1_3", new StringFormat (100), i700.f1_3);
			club.DB.Param(cmd, "@f1_4", new StringFormat (100), i700.f1_4);
			club.DB.Param(cmd, "@f1_5", new StringFormat (100), i700.f1_5);
			club.DB.Param(cmd, "@f1_6", new StringFormat (100), i700.f1_6);
			club.DB.Param(cmd, "@f1_7", new StringFormat (100), i700.f1_7);
			club.DB.Param(cmd, "@f1_8", new StringFormat (100), i700.f1_8);
			club.DB.Param(cmd, "@f1_9", new StringFormat (100), i700.f1_9);
			club.DB.Param(cmd, "@f1_10", new StringFormat (100), i700.f1_10);
			club.DB.Param(cmd, "@f1_11", new StringFormat (100), i700.f1_11);
			club.DB.Param(cmd, "@f1_12", new StringFormat (100), i700.f1_12);
			club.DB.Param(cmd, "@f1_13", new StringFormat (100), i700.f1_13);
			club.DB.Param(cmd, "@f1_14", new StringFormat (100), i700.f1_14);
			club.DB.Param(cmd, "@f1_15", new StringFormat (100), i700.f1_15);
			club.DB.Param(cmd, "@f1_16", new StringFormat (100), i700.f1_16);
			club.DB.Param(cmd, "@f1_17", new StringFormat (100), i700.f1_17);
			club.DB.Param(cmd, "@f1_18", new StringFormat (100), i700.f1_18);
			
			club.DB.Param(cmd, "@f2_1", new StringFormat (100), i700.f2_1);
			club.DB.Param(cmd, "@f2_2", new StringFormat (100), i700.f2_2);
			club.DB.Param(cmd, "@f2_3", new StringFormat (100), i700.f2_3);
			club.DB.Param(cmd, "@f2_4", new StringFormat (100), i700.f2_4);
			club.DB.Param(cmd, "@f2_5", new StringFormat (100), i700.f2_5);
			club.DB.Param(cmd, "@f2_6", new StringFormat (100), i700.f2_6);
			
			club.DB.Param(cmd, "@f3_1", new StringFormat (100), i700.f3_1);
			club.DB.Param(cmd, "@f3_2", new StringFormat (100), i700.f3_2);
			club.DB.Param(cmd, "@f3_3", new StringFormat (100), i700.f3_3);
			club.DB.Param(cmd, "@f3_4", new StringFormat (100), i700.f3_4);
			club.DB.Param(cmd, "@f3_5", new StringFormat (100), i700.f3_5);
			club.DB.Param(cmd, "@f3_6", new StringFormat (100), i700.f3_6);
			club.DB.Param(cmd, "@f3_7", new StringFormat (100), i700.f3_7);
			club.DB.Param(cmd, "@f3_8", new StringFormat (100), i700.f3_8);
			club.DB.Param(cmd, "@f3_9", new StringFormat (100), i700.f3_9);
			club.DB.Param(cmd, "@f3_10", new StringFormat (100), i700.f3_10);
			club.DB.Param(cmd, "@f3_11", new StringFormat (100), i700.f3_11);
			club.DB.Param(cmd, "@f3_12", new StringFormat (100), i700.f3_12);
			club.DB.Param(cmd, "@f3_13", new StringFormat (100), i700.f3_13);
			club.DB.Param(cmd, "@f3_14", new StringFormat (100), i700.f3_14);
			
			club.DB.Param(cmd, "@old_addr", new StringFormat (100), i700.old_addr);

			// The row is inserted before the identity is asked for; @@IDENTITY reports the last
			// identity value generated on the connection, so a reordering or an insert in between
			// would change the result.
			cmd.ExecuteNonQuery();

			using (IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) 
			{ 
				if (dr.Read()) 
				{
					// The value is converted through its text form, so whatever numeric type the
					// provider returns is parsed into an int.
					identity = int.Parse(dr[0].ToString());
				}
			}

			return identity;
		}

		/// <summary>
		/// Returns the Member objects for every member of the club who has a stored K1 row, in the
		/// order the reader returns those rows.
		/// </summary>
		public ArrayList MembersWithK1s_GA() 
		{ 
			IDbCommand cmd = club.DB.Cmd ("select tga2_member" +
				" from " + club.DB.Prefix + "ICA_TAX08_GA_K1" +
				" where tga2_club =      @club"); 
			club.DB.Param(cmd, "@club", club.ID);

			// All members are loaded once and then searched for each K1 row instead of being
			// queried one by one.
			ArrayList m = club.loadAllMembers ();
			ArrayList mem = new ArrayList();

			using (IDataReader dr = cmd.ExecuteReader ()) 
			{ 
				while (dr.Read ()) 
				{
				    int memberid = (int)dr["tga2_member"];

					// Linear search: a K1 row whose member ID matches no loaded member is skipped,
					// and a member with two K1 rows is added twice.
					foreach (Member mp in m)
					{
						if (mp.ID == memberid)
						{
							mem.Add (mp);
							break;
						}
					}
				}
			}

			return mem;
		}

		#endregion

		#region Report MD

        /// <summary>
        /// Computes the return through the overload with the out parameter, then stores it. The
        /// stored rows are replaced only after the computation has finished, so a failure while
        /// computing leaves the earlier rows in place.
        /// </summary>
        public void CalculateReportMD (  string ClubName
                                       , string EIN
                                       , string Street
                                       , string City
                                       , string State
                                       , string Zip
                                       , System.DateTime FoundingDate
                                       , bool NewAddress
                                       , int C1
                                       , bool Amended
                                       , bool Final
                                       , string Phone
                                       , string Years
                                       , bool PassThrough
                                       , string TFInterest
                                       , string GovInterest
                                       , Hashtable ssnmembers
                                       , Hashtable residents)
        {
            ReportTaxPrinter2008.C510MD i510;

            CalculateReportMD (  ClubName,EIN,Street,City,State,Zip
                               , FoundingDate,NewAddress,C1,Amended,Final,Phone,Years,PassThrough
                               , TFInterest,GovInterest,ssnmembers,residents,out i510);

            // The deletes and inserts share one transaction, which is committed only after every
            // partner row has been written.
            using (club.DB.BeginTran())
            {
				// Existing member rows and the form row for this club are removed before the new
				// ones are inserted, so each club keeps one generated return. AlreadyGenerated_MD
				// and the get methods read that single row.
				IDbCommand cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX08_MD_K1" +
                    " where tmd2_club =      @club"); 
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX08_MD_510" +
                    " where tmd1_club =      @club"); 
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

                // The form row is written before the member rows, each of which comes from the
                // partner list the computation built.
                Insert510_MD (i510);

                // getNumOfPartners and getPartner walk partners in the order addPartner added
                // them, one per entry in Members.
                for (int i = 0; i < i510.getNumOfPartners(); i++) 
                {
                    InsertK1_MD(i510.getPartner(i));
                }
                club.DB.CommitTran();
            }
		}

        /// <summary>
        /// Builds the C510MD in memory without touching the database tables, so callers can preview
        /// the figures; the other overload stores them.
        /// </summary>
        public void CalculateReportMD (  string ClubName
                                       , string EIN
                                       , string Street
                                       , string City
                                       , string State
                                       , string Zip
                                       , System.DateTime FoundingDate
                                       , bool NewAddress
                                       , int C1
                                       , bool Amended
                                       , bool Final
                                       , string Phone
                                       , string Years
                                       , bool PassThrough
                                       , string TFInterest
                                       , string GovInterest
                                       , Hashtable ssnmembers
                                       , Hashtable residents
                                       , out JalmeTro.ClubAccounting.ReportTaxPrinter2008.C510MD i510)
		{
            ReportTaxPrinter2008.C1065 i1065 = new ReportTaxPrinter2008.C1065 ();
            ReportTaxPrinter2008.CSchedD iSchedD = new ReportTaxPrinter2008.CSchedD ();

			Load (i1065, iSchedD);

			i510 = new ReportTaxPrinter2008.C510MD ();

            // C1 selects one of two boxes: 1 sets c1_1, 2 sets c1_2, and any other value leaves
            // both false.
            i510.c1_1 = (C1 == 1);
            i510.c1_2 = (C1 == 2);

            i510.c2_1 = NewAddress;
            i510.c2_3 = Final;
            i510.c2_4 = Amended;
            
            i510.phone = Phone;
            i510.years = Years;
			// The adjustment box is ticked whenever Years is non-empty, for example "2007" gives
			// true and "" gives false.
			i510.chb_adj = (i510.years.Length > 0);
			i510.chb_passthrough = PassThrough;

            // c2_2 is set only for a founding year of 2008 and otherwise keeps its default.
            if (FoundingDate.Year == 2008)
                i510.c2_2 = true;

            // ToShortDateString uses the current culture, so the stored text depends on the
            // machine's settings.
            i510.date_started = FoundingDate.ToShortDateString();

            // A null provider means the current culture. Text that fails to parse leaves the value
            // 0, because TryParse always writes its out argument; for example "1,234.50" gives
            // 1234.5 under a US culture, while "abc" gives 0.
            Double.TryParse (TFInterest, NumberStyles.Number, null, out i510.tf_interest);
            Double.TryParse (GovInterest, NumberStyles.Number, null, out i510.gov_interest);

            // Money-market dividends are added to ordinary dividends, so both count in the same
            // total.
            double d_interest = GetDistributionTotal (TAccount.DIST_INTEREST);
            double d_dividend = GetDistributionTotal (TAccount.DIST_DIVIDEND) 
                              + GetDistributionTotal (TAccount.DIST_MMDIVIDEND);
            double d_stcg = GetDistributionTotal (TAccount.DIST_US_STCG);
            double d_ltcg = GetDistributionTotal (TAccount.DIST_US_LTCG);
            double d_5ycg = GetDistributionTotal (TAccount.DIST_US_5YCG);
            double d_income = GetDistributionTotal (TAccount.DIST_INCOME);

			// Club total of the six distribution types, which is also the basis for each member's
			// share below.
			double total_maryland_special = d_interest + d_dividend + d_stcg + d_income + d_ltcg + d_5ycg;
            
            // line2 adds the difference between the two interest entries to the total; for example
            // a total of 1000, tf_interest 50 and gov_interest 20 give 1030. line4 is set to the
            // same value.
            i510.line2 = total_maryland_special + (i510.tf_interest - i510.gov_interest);
            i510.line4 = i510.line2;

            // One partner is added per entry in Members, whatever its allocation, so members with
            // zero allocation still appear.
            foreach(int id in Members.Keys)
            {
				ReportTaxPrinter2008.DistMember matching_dm = (ReportTaxPrinter2008.DistMember) Members [id];
				// An SSN from ssnmembers is used only when the member record holds an empty
				// string; a non-empty SSN on the record wins.
				if (matching_dm.SSN == "" && ssnmembers.ContainsKey(id))
				{
					matching_dm.SSN = (string)ssnmembers[id];
				}
            
                double d_m_interest = GetMemberAllocation (id, TAccount.DIST_INTEREST);
                double d_m_dividend = GetMemberAllocation (id, TAccount.DIST_DIVIDEND) 
                                    + GetMemberAllocation (id, TAccount.DIST_MMDIVIDEND);
                double d_m_stcg = GetMemberAllocation (id, TAccount.DIST_US_STCG);
                double d_m_ltcg = GetMemberAllocation (id, TAccount.DIST_US_LTCG);
                double d_m_5ycg = GetMemberAllocation (id, TAccount.DIST_US_5YCG);
				double d_m_income = GetMemberAllocation (id, TAccount.DIST_INCOME);
                
				double total_m_maryland_special = d_m_interest + d_m_dividend + d_m_stcg + d_m_ltcg + d_m_income + d_m_5ycg;
				double member_maryland = 0;

                // The interest difference is spread in proportion to each member's share of the
                // total. With a total of 1000, a member share of 250 and a difference of 30, the
                // result is 250 + 30 × 250 / 1000 = 257.5. When the total is 0, every member gets
                // 0, which also avoids dividing by zero.
                if (total_maryland_special != 0)
                {
                    member_maryland = total_m_maryland_special + (i510.tf_interest - i510.gov_interest) * total_m_maryland_special / total_maryland_special;
                }

                // Address parts are joined with single spaces, so an empty Street2 leaves a
                // trailing space on the first address line.
                i510.addPartner (matching_dm.FirstName + " " + matching_dm.LastName, 
					matching_dm.Street1 + " " + matching_dm.Street2, 
					matching_dm.City + " " + matching_dm.State + " " + matching_dm.Zip, 
					matching_dm.SSN, 
					member_maryland, 
					residents.ContainsKey(id),
                    id);

				// Only the presence of the member's key in residents counts; its value is never
				// read. Each member raises exactly one of the two counters.
				if (residents.ContainsKey(id)) 
					i510.residents++;
				else
					i510.non_residents++;
            }

            // The club's identity fields are copied from the arguments at the end, so they never
            // affect any of the computed figures above.
            i510.club_name    = ClubName;
            i510.club_address = Street;
            i510.club_city    = City;
            i510.club_state   = State;
            i510.club_zip     = Zip;
            i510.club_ein     = EIN;            
		}


        /// <summary>
        /// Reads one member's stored row; when none matches, a default C510record_MD is returned
        /// rather than null.
        /// </summary>
        public C510record_MD get510record_MD (int MemberID) 
		{ 
			IDbCommand cmd = club.DB.Cmd ("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_MD_K1" +
				" where tmd2_club = @club and tmd2_member = @member"); 
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			ReportTaxPrinter2008.C510record_MD rec510 = new ReportTaxPrinter2008.C510record_MD();

			using (IDataReader dr = cmd.ExecuteReader ()) 
			{ 
				if (dr.Read ()) 
				{
					rec510.name     = (string)dr["tmd2_name"];
					rec510.address1 = (string)dr["tmd2_address1"];
					rec510.address2 = (string)dr["tmd2_address2"];
					rec510.ssn      = (string)dr["tmd2_ssn"];
					// The percent column comes back as decimal and is converted to double,
					// mirroring InsertK1_MD, which casts it to decimal on the way in.
					rec510.percent  = (double)(decimal)dr["tmd2_percent"];
					rec510.resident = (bool)dr["tmd2_resident"];
				}
			}
			
			return rec510;
		}
		
		/// <summary>
		/// Reads the form row only; no partners are added to the returned C510MD, so
		/// getNumOfPartners reflects only what its constructor sets.
		/// </summary>
		public C510MD get510_MD() 
		{ 
			IDbCommand cmd = club.DB.Cmd ("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_MD_510" +
				" where tmd1_club =      @club"); 
			club.DB.Param(cmd, "@club", club.ID);

			C510MD rec510 = new C510MD();

			using (IDataReader dr = cmd.ExecuteReader ()) 
			{ 
				if (dr.Read ()) 
				{
					// Every one of these fields must be non-null in the table, since each is read
					// with a direct cast.
					rec510.c1_1 = (bool)dr["tmd1_c1_1"];
					rec510.c1_2 = (bool)dr["tmd1_c1_2"];
					rec510.c2_1 = (bool)dr["tmd1_c2_1"];
					rec510.c2_2 = (bool)dr["tmd1_c2_2"];
					rec510.c2_3 = (bool)dr["tmd1_c2_3"];
					rec510.c2_4 = (bool)dr["tmd1_c2_4"];

					rec510.chb_adj = (bool)dr["tmd1_chb_adj"];
					rec510.chb_passthrough = (bool)dr["tmd1_chb_passthrough"];

					rec510.club_name    = (string) dr["tmd1_club_name"];
					rec510.club_address = (string) dr["tmd1_club_address"];
					rec510.club_city    = (string) dr["tmd1_club_city"];
					rec510.club_state   = (string) dr["tmd1_club_state"];
					rec510.club_zip     = (string) dr["tmd1_club_zip"];
					rec510.club_ein     = (string) dr["tmd1_club_ein"];

					rec510.date_started = (string) dr["tmd1_date_started"];
					rec510.phone        = (string) dr["tmd1_phone"];
					rec510.years        = (string) dr["tmd1_years"];
					rec510.residents    = (int) dr["tmd1_residents"];
					rec510.non_residents = (int) dr["tmd1_non_residents"];

					// Money columns are stored as decimal and converted to double here, the type
					// used by the computation above.
					rec510.line2 = (double)(decimal)dr["tmd1_line2"];
					rec510.line4 = (double)(decimal)dr["tmd1_line4"];
					rec510.tf_interest = (double)(decimal)dr["tmd1_tf_interest"];
					rec510.gov_interest = (double)(decimal)dr["tmd1_gov_interest"];

				}
			}
			
			return rec510;
		}

		///////////////////////////////////////////////////////////////////////////////////////
		///  Format 510 Util
		///////////////////////////////////////////////////////////////////////////////////////

		public bool AlreadyGenerated_MD() 
		{ 
			// Same check as AlreadyGenerated_GA: true as soon as one form row exists for the club.
			IDbCommand cmd = club.DB.Cmd ("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_MD_510" +
				" where tmd1_club =      @club"); 
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader dr = cmd.ExecuteReader ()) 
			{ 
				if (dr.Read ()) 
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes one member row; as with InsertK1_GA, the member ID is read from k1.memId, which
		/// the partner object must carry.
		/// </summary>
		private void InsertK1_MD(C510record_MD k1) 
		{
			int m_memberId = k1.memId;

			IDbCommand cmd = club.DB.Cmd (
				"insert into " + club.DB.Prefix + "ICA_TAX08_MD_K1 (    " +
				"tmd2_club     , \t" +
				"tmd2_member   ,    " +

				"tmd2_name     ,    " +
				"tmd2_address1 ,    " +
				"tmd2_address2 ,    " +
				"tmd2_ssn      ,    " +
				"tmd2_percent  ,    " +
				"tmd2_resident )" +

				"values	(   @club         , \t" +
				"@member       ,    " +

				"@name         ,    " +
				"@address1     ,    " +
				"@address2     ,    " +
				"@ssn          ,    " +
				"@percent      ,    " +
				"@resident     ) "
				); 

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", m_memberId);

			club.DB.Param(cmd, "@name    ", new StringFormat (100), k1.name);
			club.DB.Param(cmd, "@address1", new StringFormat (100), k1.address1);
            club.DB.Param(cmd, "@address2", new StringFormat (100), k1.address2);
			club.DB.Param(cmd, "@ssn     ", new StringFormat (100), k1.ssn);
			// The double is cast to decimal before binding with DecimalFormat(19, 6), matching the
			// decimal read in get510record_MD.
			club.DB.Param(cmd, "@percent ", new DecimalFormat(19, 6), (decimal) k1.percent);
			club.DB.Param(cmd, "@resident", k1.resident);

			// One row per call; CalculateReportMD deletes the club's earlier rows before calling
			// this, inside the same transaction.
			cmd.ExecuteNonQuery();
		}

		#endregion

	}
}
