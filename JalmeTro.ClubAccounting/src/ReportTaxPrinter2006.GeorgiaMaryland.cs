/*
 * Reads, checks and writes a club's 2006 tax records in two groups: the GA methods use the
 * ICA_TAX06_GA_700 and ICA_TAX06_GA_K1 tables, and the MD methods use ICA_TAX06_MD_510 and
 * ICA_TAX06_MD_K1, each name prefixed with club.DB.Prefix and filtered by club.ID. Every statement
 * is built with club.DB.Cmd, and values are bound with club.DB.Param instead of being pasted into
 * the SQL text. The get methods read only the first matching row and return a default-constructed
 * object when there is none. The AlreadyGenerated methods report whether a club's main row exists.
 * For MD, the calculating overload of CalculateReportMD builds a C510MD in memory, and the other
 * overload replaces the stored rows inside one transaction.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		/// <summary>
		/// Loads one member's GA K1 row for the current club. The query filters on both club and
		/// member, and only the first row is read. If no row exists, the caller gets a new, empty
		/// C700K1_GA rather than null.
		/// </summary>
		public C700K1_GA get700K1_GA( int MemberID )
		{
			// The table name is joined from the configured prefix, while club and member IDs are
			// bound as parameters.
			IDbCommand cmd = club.DB.Cmd( 
				"select *" +
				" from " + club.DB.Prefix + "ICA_TAX06_GA_K1" +
				" where tga2_club = @club and tga2_member = @member" );

			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@member", MemberID );
			// The object is created before the query runs, so the method returns it even when no
			// row matches.
			C700K1_GA k1 = new C700K1_GA();

			using( IDataReader reader = cmd.ExecuteReader() )
			{
				// Only the first row is read, so any extra rows for the same club and member are
				// ignored.
				if( reader.Read() ) 
				{
					// Each column is unboxed straight to string, so each column must hold a
					// non-NULL string for the cast to succeed.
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



		/// <summary>
		/// Loads the club's single GA 700 row into a C700GA. This uses the same pattern as
		/// get700K1_GA: only the first row is read, and an empty object is returned when none
		/// exists.
		/// </summary>
		public C700GA get700_GA()
		{
			IDbCommand cmd = club.DB.Cmd( 
				"select *" +
				" from " + club.DB.Prefix + "ICA_TAX06_GA_700" +
				" where tga1_club = 	@club" );

			club.DB.Param( cmd, "@club", club.ID );
			// If the club has no row, this default-constructed object is returned as is.
			C700GA i700 = new C700GA();

			using( IDataReader reader = cmd.ExecuteReader() )
			{
				if( reader.Read() ) 
				{
					// The c1_ columns are unboxed as bool, and the f columns below are unboxed as
					// string, so column types must match these casts exactly.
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
					i700.f1_13= (string)reader["tga1_f1_13"];
					i700.f1_14= (string)reader["tga1_f1_14"];
					i700.f1_15= (string)reader["tga1_f1_15"];
					i700.f1_16= (string)reader["tga1_f1_16"];
					i700.f1_17= (string)reader["tga1_f1_17"];
					i700.f1_18= (string)reader["tga1_f1_18"];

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
					i700.f3_10= (string)reader["tga1_f3_10"];
					i700.f3_11= (string)reader["tga1_f3_11"];
					i700.f3_12= (string)reader["tga1_f3_12"];
					i700.f3_13= (string)reader["tga1_f3_13"];
					i700.f3_14 = (string)reader["tga1_f3_14"];
					// old_addr is the last of the 48 values that Insert700_GA writes; reading and
					// writing cover the same columns.
					i700.old_addr = (string)reader["tga1_old_addr"];

				}
			}

			return i700;
		}


		/// <summary>
		/// Returns true as soon as any GA 700 row exists for this club; the row contents are never
		/// examined.
		/// </summary>
		public bool AlreadyGenerated_GA()
		{
			IDbCommand cmd = club.DB.Cmd( 
				"select *" +
				" from " + club.DB.Prefix + "ICA_TAX06_GA_700" +
				" where tga1_club = 	@club" );

			club.DB.Param( cmd, "@club", club.ID );

			using( IDataReader reader = cmd.ExecuteReader() )
			{
				// The early return inside the using block still disposes the reader.
				if( reader.Read() ) 
				{
					return true;
				}
			}

			return false;

		}


		/// <summary>
		/// Inserts one GA K1 row for the member named by k1.memId under the current club. It adds a
		/// row each time and deletes nothing first.
		/// </summary>
		private void InsertK1_GA( C700K1_GA k1 )
		{
			int memId = k1.memId;

			// The column list and the values list must stay in the same order: seven text fields
			// after club and member.
			IDbCommand cmd = club.DB.Cmd( 
				"insert into " + club.DB.Prefix + "ICA_TAX06_GA_K1 ( " + 
				"   tga2_club      , " + 
				"	tga2_member    , " + 
				"   tga2_f1        , " + 
				"   tga2_f2        , " + 
				"   tga2_f3        , " + 
				"   tga2_f4        , " + 
				"   tga2_f5        , " + 
				"   tga2_f6        , " + 
				"   tga2_f7        " + 
				") values ( " + 
				"   @club          , " + 
				"	@member        , " + 
				"   @f1            , " + 
				"   @f2            , " + 
				"   @f3            , " + 
				"   @f4            , " + 
				"   @f5            , " + 
				"   @f6            , " + 
				"   @f7            " + 
				") " );

			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@member", memId );
			// Each of f1 to f7 is bound with a StringFormat(100) descriptor passed to
			// club.DB.Param.
			club.DB.Param( cmd, "@f1", new StringFormat(100), k1.f1 );
			club.DB.Param( cmd, "@f2", new StringFormat(100), k1.f2 );
			club.DB.Param( cmd, "@f3", new StringFormat(100), k1.f3 );
			club.DB.Param( cmd, "@f4", new StringFormat(100), k1.f4 );
			club.DB.Param( cmd, "@f5", new StringFormat(100), k1.f5 );
			club.DB.Param( cmd, "@f6", new StringFormat(100), k1.f6 );
			club.DB.Param( cmd, "@f7", new StringFormat(100), k1.f7 );

			cmd.ExecuteNonQuery();
		}


		/// <summary>
		/// Inserts the club's GA 700 row and returns the identity value read back afterwards. It
		/// returns 0 if that read yields no row.
		/// </summary>
		private int Insert700_GA( C700GA i700 )
		{
			int id = 0;

			// The columns come in order: club, 8 flags c1_1 to c1_8, 18 fields f1_, 6 fields f2_,
			// 14 fields f3_, then old_addr, for 48 in all. The values list and the Param calls
			// below follow the same order, so a column added here must also be added in both of
			// those places.
			IDbCommand cmd = club.DB.Cmd( 
				"insert into " + club.DB.Prefix + "ICA_TAX06_GA_700 (" + 
				"      tga1_club," + 
				"      tga1_c1_1 ," + 
				"      tga1_c1_2 ," + 
				"      tga1_c1_3 ," + 
				"      tga1_c1_4 ," + 
				"      tga1_c1_5 ," + 
				"      tga1_c1_6 ," + 
				"      tga1_c1_7 ," + 
				"      tga1_c1_8 ," + 
				"      tga1_f1_1 ," + 
				"      tga1_f1_2 ," + 
				"      tga1_f1_3 ," + 
				"      tga1_f1_4 ," + 
				"      tga1_f1_5 ," + 
				"      tga1_f1_6 ," + 
				"      tga1_f1_7 ," + 
				"      tga1_f1_8 ," + 
				"      tga1_f1_9 ," + 
				"      tga1_f1_10," + 
				"      tga1_f1_11," + 
				"      tga1_f1_12," + 
				"      tga1_f1_13," + 
				"      tga1_f1_14," + 
				"      tga1_f1_15," + 
				"      tga1_f1_16," + 
				"      tga1_f1_17," + 
				"      tga1_f1_18," + 
				"      tga1_f2_1 ," + 
				"      tga1_f2_2 ," + 
				"      tga1_f2_3 ," + 
				"      tga1_f2_4 ," + 
				"      tga1_f2_5 ," + 
				"      tga1_f2_6 ," + 
				"      tga1_f3_1 ," + 
				"      tga1_f3_2 ," + 
				"      tga1_f3_3 ," + 
				"      tga1_f3_4 ," + 
				"      tga1_f3_5 ," + 
				"      tga1_f3_6 ," + 
				"      tga1_f3_7 ," + 
				"      tga1_f3_8 ," + 
				"      tga1_f3_9 ," + 
				"      tga1_f3_10," + 
				"      tga1_f3_11," + 
				"      tga1_f3_12," + 
				"      tga1_f3_13," + 
				"      tga1_f3_14," + 
				"      tga1_old_addr" + 
				") values (" + 
				"      @club," + 
				"      @c1_1 ," + 
				"      @c1_2 ," + 
				"      @c1_3 ," + 
				"      @c1_4 ," + 
				"      @c1_5 ," + 
				"      @c1_6 ," + 
				"      @c1_7 ," + 
				"      @c1_8 ," + 
				"      @f1_1 ," + 
				"      @f1_2 ," + 
				"      @f1_3 ," + 
				"      @f1_4 ," + 
				"      @f1_5 ," + 
				"      @f1_6 ," + 
				"      @f1_7 ," + 
				"      @f1_8 ," + 
				"      @f1_9 ," + 
				"      @f1_10," + 
				"      @f1_11," + 
				"      @f1_12," + 
				"      @f1_13," + 
				"      @f1_14," + 
				"      @f1_15," + 
				"      @f1_16," + 
				"      @f1_17," + 
				"      @f1_18," + 
				"      @f2_1 ," + 
				"      @f2_2 ," + 
				"      @f2_3 ," + 
				"      @f2_4 ," + 
				"      @f2_5 ," + 
				"      @f2_6 ," + 
				"      @f3_1 ," + 
				"      @f3_2 ," + 
				"      @f3_3 ," + 
				"      @f3_4 ," + 
				"      @f3_5 ," + 
				"      @f3_6 ," + 
				"      @f3_7 ," + 
				"      @f3_8 ," + 
				"      @f3_9 ," + 
				"      @f3_10," + 
				"      @f3_11," + 
				"      @f3_12," + 
				"      @f3_13," + 
				"      @f3_14," + 
				"      @old_addr)" 
				);

			club.DB.Param( cmd, "@club", club.ID );
			// The c1_ flags are bound as bool values with no format descriptor, unlike the text
			// fields.
			club.DB.Param( cmd, "@c1_1", i700.c1_1 );
			club.DB.Param( cmd, "@c1_2", i700.c1_2 );
			club.DB.Param( cmd, "@c1_3", i700.c1_3 );
			club.DB.Param( cmd, "@c1_4", i700.c1_4 );
			club.DB.Param( cmd, "@c1_5", i700.c1_5 );
			club.DB.Param( cmd, "@c1_6", i700.c1_6 );
			club.DB.Param( cmd, "@c1_7", i700.c1_7 );
			club.DB.Param( cmd, "@c1_8", i700.c1_8 );

			// Every text field, including old_addr, is bound with StringFormat(100).
			club.DB.Param( cmd, "@f1_1", new StringFormat(100), i700.f1_1 );
			club.DB.Param( cmd, "@f1_2", new StringFormat(100), i700.f1_2 );
			club.DB.Param( cmd, "@f1_3", new StringFormat(100), i700.f1_3 );
			club.DB.Param( cmd, "@f1_4", new StringFormat(100), i700.f1_4);
			club.DB.Param( cmd, "@f1_5", new StringFormat(100), i700.f1_5 );
			club.DB.Param( cmd, "@f1_6", new StringFormat(100), i700.f1_6 );
			club.DB.Param( cmd, "@f1_7", new StringFormat(100), i700.f1_7 );
			club.DB.Param( cmd, "@f1_8", new StringFormat(100), i700.f1_8 );
			club.DB.Param( cmd, "@f1_9", new StringFormat(100), i700.f1_9 );
			club.DB.Param( cmd, "@f1_10", new StringFormat(100), i700.f1_10 );
			club.DB.Param( cmd, "@f1_11", new StringFormat(100), i700.f1_11 );
			club.DB.Param( cmd, "@f1_12", new StringFormat(100), i700.f1_12 );
			club.DB.Param( cmd, "@f1_13", new StringFormat(100), i700.f1_13);
			club.DB.Param( cmd, "@f1_14", new StringFormat(100), i700.f1_14);
			club.DB.Param( cmd, "@f1_15", new StringFormat(100), i700.f1_15);
			club.DB.Param( cmd, "@f1_16", new StringFormat(100), i700.f1_16);
			club.DB.Param( cmd, "@f1_17", new StringFormat(100), i700.f1_17);
			club.DB.Param( cmd, "@f1_18", new StringFormat(100), i700.f1_18);

			club.DB.Param( cmd, "@f2_1", new StringFormat(100), i700.f2_1 );
			club.DB.Param( cmd, "@f2_2", new StringFormat(100), i700.f2_2 );
			club.DB.Param( cmd, "@f2_3", new StringFormat(100), i700.f2_3 );
			club.DB.Param( cmd, "@f2_4", new StringFormat(100), i700.f2_4 );
			club.DB.Param( cmd, "@f2_5", new StringFormat(100), i700.f2_5 );
			club.DB.Param( cmd, "@f2_6", new StringFormat(100), i700.f2_6 );

			club.DB.Param( cmd, "@f3_1", new StringFormat(100), i700.f3_1 );
			club.DB.Param( cmd, "@f3_2", new StringFormat(100), i700.f3_2 );
			club.DB.Param( cmd, "@f3_3", new StringFormat(100), i700.f3_3 );
			club.DB.Param( cmd, "@f3_4", new StringFormat(100), i700.f3_4 );
			club.DB.Param( cmd, "@f3_5", new StringFormat(100), i700.f3_5 );
			club.DB.Param( cmd, "@f3_6", new StringFormat(100), i700.f3_6 );
			club.DB.Param( cmd, "@f3_7", new StringFormat(100), i700.f3_7 );
			club.DB.Param( cmd, "@f3_8", new StringFormat(100), i700.f3_8 );
			club.DB.Param( cmd, "@f3_9", new StringFormat(100), i700.f3_9 );
			club.DB.Param( cmd, "@f3_10", new StringFormat(100), i700.f3_10);
			club.DB.Param( cmd, "@f3_11", new StringFormat(100), i700.f3_11);
			club.DB.Param( cmd, "@f3_12", new StringFormat(100), i700.f3_12);
			club.DB.Param( cmd, "@f3_13", new StringFormat(100), i700.f3_13);
			club.DB.Param( cmd, "@f3_14", new StringFormat(100), i700.f3_14);
			club.DB.Param( cmd, "@old_addr", new StringFormat(100), i700.old_addr);

			cmd.ExecuteNonQuery();

			// @@IDENTITY is read with a separate command after the insert has executed. The value
			// comes back as an object, so it is converted to text and parsed into an int.
			using( IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader() )
			{
				if(reader.Read()) 
				{
					id = Int32.Parse(reader[0].ToString());
				}
			}
			
			return id;
		}
		
		/// <summary>
		/// Builds the list of Member objects that have a GA K1 row for this club. Each stored
		/// member ID is matched against club.loadAllMembers(), and IDs with no matching member are
		/// skipped. Results follow the order in which the reader returns rows, and a duplicated K1
		/// row would add the same member twice.
		/// </summary>
		public ArrayList MembersWithK1s_GA()
		{
			IDbCommand cmd = club.DB.Cmd( 
				"select tga2_member" +
				" from " + club.DB.Prefix + "ICA_TAX06_GA_K1" +
				" where tga2_club = 	@club" );

			club.DB.Param( cmd, "@club", club.ID );
			
			// All members are loaded once, before the reader opens, and then searched linearly for
			// each K1 row.
			ArrayList members = club.loadAllMembers();
			ArrayList k1memb = new ArrayList();

			using( IDataReader reader = cmd.ExecuteReader() )
			{
				while( reader.Read() ) 
				{
					// tga2_member is unboxed directly to int, so that column must hold an int
					// value.
					int memid = (int)reader["tga2_member"];
					foreach( Member member in members )
					{
						if( member.ID == memid )
						{
							k1memb.Add( member );
							// The loop stops at the first member with a matching ID, so each K1
							// row adds at most one member.
							break;
						}
					}
				}
			}

			return k1memb;

		}

        /// <summary>
        /// Recomputes and replaces this club's stored return and member statements. Existing rows
        /// are always deleted, in the transaction that inserts the new ones, so calling it again
        /// never leaves duplicates.
        /// </summary>
        public void CalculateReportMD(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate, bool NewAddress, int C1, bool Amended, bool Final, string Phone, string Years, bool PassThrough, string TFInterest, string GovInterest, Hashtable ssnmembers, Hashtable residents)
        {
            // The calculating overload fills this variable through its out parameter.
            C510MD i510;


            // All figures are computed before the transaction begins, so only the deletes and
            // inserts run inside it.
            CalculateReportMD(ClubName, EIN, Street, City, State, Zip,
                FoundingDate, NewAddress, C1, Amended, Final, Phone, Years, PassThrough,
                TFInterest, GovInterest, ssnmembers, residents, out i510);


            using (club.DB.BeginTran())
            {
                // allways recalculate regardless
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MD_K1" +
                    "               where tmd2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_MD_510" +
                    "              where tmd1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // The new 510 row is inserted first, then one K1 row for each partner, in the
                // order getPartner returns them.
                Insert510_MD(i510);
                for (int i = 0; i < i510.getNumOfPartners(); i++)
                    InsertK1_MD(i510.getPartner(i));

                // The commit is reached only if every delete and insert before it completed
                // without throwing.
                club.DB.CommitTran();
            }
        }


        /// <summary>
        /// Computes the MD return for this club without touching the database tables it writes to.
        /// It fills i510 with header flags, the club's distribution total and one partner entry per
        /// member in Members. For example, C1 = 1 sets c1_1 only, C1 = 2 sets c1_2 only, and any
        /// other value leaves both false.
        /// </summary>
        public void CalculateReportMD(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate, bool NewAddress, int C1, bool Amended, bool Final, string Phone, string Years, bool PassThrough, string TFInterest, string GovInterest, Hashtable ssnmembers, Hashtable residents, out C510MD i510)
        {
            C1065 i1065 = new C1065();
            CSchedD iSchedD = new CSchedD();

            // Load is called with fresh C1065 and CSchedD objects before any distribution totals
            // or member allocations are read.
            this.Load(i1065, iSchedD);

            i510 = new C510MD();
            i510.c1_1 = (C1 == 1);
            i510.c1_2 = (C1 == 2);
            i510.c2_1 = NewAddress;
            i510.c2_3 = Final;
            i510.c2_4 = Amended;
            i510.phone = Phone;
            i510.years = Years;
            // chb_adj is true whenever Years is a non-empty string.
            i510.chb_adj = (i510.years.Length > 0);
            i510.chb_passthrough = PassThrough;
            // c2_2 is set only when the founding year is 2006. Any other year leaves it at the
            // C510MD default.
            if (FoundingDate.Year == 2006)
                i510.c2_2 = true;
            i510.date_started = FoundingDate.ToShortDateString();
            // Both interest amounts are parsed with NumberStyles.Number and the current culture.
            // Text that fails to parse leaves the field at 0; for example, "1,250.00" becomes 1250
            // under an en-US culture.
            Double.TryParse(TFInterest, System.Globalization.NumberStyles.Number,
                null, out i510.tf_interest);
            Double.TryParse(GovInterest, System.Globalization.NumberStyles.Number,
                null, out i510.gov_interest);

            double dist_interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            // Dividends are the sum of two accounts, DIST_DIVIDEND and DIST_MMDIVIDEND.
            double dist_dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double dist_ust_cg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double dist_lst_cg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double dist_5y_cg = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double dist_income = GetDistributionTotal(TAccount.DIST_INCOME);
            // line2 totals the six distribution categories before the interest adjustment. It is
            // kept separately because it later serves as the divisor for each member's share.
            double line2 = (dist_interest + dist_dividend +
                dist_ust_cg + dist_income + dist_lst_cg +
                dist_5y_cg);
            // The net interest adjustment, tf_interest minus gov_interest, is added once at club
            // level. For example, line2 1000, tf 50 and gov 10 give 1040, and line4 is then set to
            // the same value.
            i510.line2 = line2 + (i510.tf_interest - i510.gov_interest);
            i510.line4 = i510.line2;

            DistMember dm;
            double member_dist_interest;
            double member_dist_dividend;
            double member_dist_us_stcg;
            double member_dist_us_ltcg;
            double member_dist_income;
            double member_total;
            double member_total_adj;
            // Members maps an int member key to a DistMember. Each entry adds one partner and
            // counts toward either residents or non_residents.
            foreach (int key in Members.Keys)
            {
                dm = (DistMember)Members[key];
                // A blank SSN is filled from ssnmembers when that table has the key. A non-empty
                // SSN is never overwritten.
                if (dm.SSN == "" && ssnmembers.ContainsKey(key))
                    dm.SSN = (string)ssnmembers[key];
                member_dist_interest = GetMemberAllocation(key, TAccount.DIST_INTEREST);
                member_dist_dividend = GetMemberAllocation(key, TAccount.DIST_DIVIDEND) +
                    GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
                member_dist_us_stcg = GetMemberAllocation(key, TAccount.DIST_US_STCG);
                member_dist_us_ltcg = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
                member_dist_income = GetMemberAllocation(key, TAccount.DIST_INCOME);

                // The member total covers the same categories as the club-wide line2, including
                // the 5-year capital gain category.
                member_total =
                    member_dist_interest +
                    member_dist_dividend +
                    member_dist_us_stcg +
                    member_dist_us_ltcg +
                    GetMemberAllocation(key, TAccount.DIST_US_5YCG) +
                    member_dist_income;
                // If the club-wide line2 is zero, the adjusted amount stays 0 even when
                // member_total is not zero, which also keeps the code from dividing by zero.
                member_total_adj = 0;
                if (line2 != 0)
                {
                    // Each member receives a share of the net interest adjustment in proportion to
                    // their part of line2. For example, member_total 250, line2 1000 and a net
                    // adjustment of 40 give 250 + 40 × 250 / 1000 = 260.
                    member_total_adj = member_total +
                        (i510.tf_interest - i510.gov_interest) *
                        member_total /
                            line2;
                }
                // Street1 and Street2 are joined with a space, as are City, State and Zip. A blank
                // part therefore still leaves its separating space.
                i510.addPartner(
                    dm.FirstName + " " + dm.LastName,
                    dm.Street1 + " " + dm.Street2,
                    dm.City + " " + dm.State + " " + dm.Zip,
                    dm.SSN,
                    member_total_adj,
                    residents.ContainsKey(key),
                    key);

                // Residency is decided only by whether residents contains the key. The same test
                // is passed to addPartner above, so the counts agree with the partner flags.
                if (residents.ContainsKey(key))
                    i510.residents++;
                else
                    i510.non_residents++;

            }

            // The club identity fields are copied unchanged from the arguments.
            i510.club_name = ClubName;
            i510.club_address = Street;
            i510.club_city = City;
            i510.club_state = State;
            i510.club_zip = Zip;
            i510.club_ein = EIN;
        }



        /// <summary>
        /// Loads one member's MD K1 row for the current club. Only the first row is read, and a
        /// new, empty C510record_MD is returned when none exists.
        /// </summary>
        public C510record_MD get510record_MD(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                " from " + club.DB.Prefix + "ICA_TAX06_MD_K1" +
                " where tmd2_club = @club and tmd2_member = @member");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            C510record_MD k1 = new C510record_MD();

            using (IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    k1.name = (string)reader["tmd2_name"];
                    k1.address1 = (string)reader["tmd2_address1"];
                    k1.address2 = (string)reader["tmd2_address2"];
                    k1.ssn = (string)reader["tmd2_ssn"];
                    // The stored value is a boxed decimal, so it must be unboxed as decimal before
                    // converting to double; unboxing it directly to double would throw.
                    k1.percent = (double)(decimal)reader["tmd2_percent"];
                    k1.resident = (bool)reader["tmd2_resident"];
                }
            }

            return k1;
        }

        /// <summary>
        /// Loads the club's MD 510 row. It mirrors the fields the calculating overload fills, and
        /// it returns a default C510MD when the club has no row.
        /// </summary>
        public C510MD get510_MD()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                " from " + club.DB.Prefix + "ICA_TAX06_MD_510" +
                " where tmd1_club = 	@club");

            club.DB.Param(cmd, "@club", club.ID);
            C510MD k1 = new C510MD();

            using (IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    k1.c1_1 = (bool)reader["tmd1_c1_1"];
                    k1.c1_2 = (bool)reader["tmd1_c1_2"];
                    k1.c2_1 = (bool)reader["tmd1_c2_1"];
                    k1.c2_2 = (bool)reader["tmd1_c2_2"];
                    k1.c2_3 = (bool)reader["tmd1_c2_3"];
                    k1.c2_4 = (bool)reader["tmd1_c2_4"];
                    k1.chb_adj = (bool)reader["tmd1_chb_adj"];
                    k1.chb_passthrough = (bool)reader["tmd1_chb_passthrough"];
                    k1.club_name = (string)reader["tmd1_club_name"];
                    k1.club_address = (string)reader["tmd1_club_address"];
                    k1.club_city = (string)reader["tmd1_club_city"];
                    k1.club_state = (string)reader["tmd1_club_state"];
                    k1.club_zip = (string)reader["tmd1_club_zip"];
                    k1.club_ein = (string)reader["tmd1_club_ein"];
                    k1.date_started = (string)reader["tmd1_date_started"];
                    k1.phone = (string)reader["tmd1_phone"];
                    k1.years = (string)reader["tmd1_years"];
                    // Resident counts are read back as int, and the four money fields are read as
                    // decimal and converted to double.
                    k1.residents = (int)reader["tmd1_residents"];
                    k1.non_residents = (int)reader["tmd1_non_residents"];
                    k1.line2 = (double)(decimal)reader["tmd1_line2"];
                    k1.line4 = (double)(decimal)reader["tmd1_line4"];
                    k1.tf_interest = (double)(decimal)reader["tmd1_tf_interest"];
                    k1.gov_interest = (double)(decimal)reader["tmd1_gov_interest"];

                }
            }

            return k1;
        }


        /// <summary>
        /// Returns true if a 510 row exists for this club. CalculateReportMD deletes and rewrites
        /// that row, so the result reflects the last committed calculation.
        /// </summary>
        public bool AlreadyGenerated_MD()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                " from " + club.DB.Prefix + "ICA_TAX06_MD_510" +
                " where tmd1_club = 	@club");

            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    return true;
                }
            }

            return false;

        }


        /// <summary>
        /// Inserts one MD K1 row under the current club, keyed by k1.memId. It is called once for
        /// each partner inside the transaction opened by CalculateReportMD.
        /// </summary>
        private void InsertK1_MD(C510record_MD k1)
        {
            int memId = k1.memId;

            // The six data columns follow club and member in the same order as the values list
            // below.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_MD_K1 ( " +
                "   tmd2_club     , " +
                "	tmd2_member   , " +
                "   tmd2_name     , " +
                "   tmd2_address1 , " +
                "   tmd2_address2 , " +
                "   tmd2_ssn      , " +
                "   tmd2_percent  , " +
                "   tmd2_resident " +
                ") values ( " +
                "   @club         , " +
                "	@member       , " +
                "   @name         , " +
                "   @address1     , " +
                "   @address2     , " +
                "   @ssn          , " +
                "   @percent      , " +
                "   @resident     " +
                ") ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memId);
            club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
            club.DB.Param(cmd, "@address1", new StringFormat(100), k1.address1);
            club.DB.Param(cmd, "@address2", new StringFormat(100), k1.address2);
            club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
            // percent is converted from double back to decimal and bound with DecimalFormat(19,
            // 6), which reverses the decimal-to-double read in get510record_MD.
            club.DB.Param(cmd, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);
            // resident is bound as a plain bool with no format descriptor.
            club.DB.Param(cmd, "@resident", k1.resident);

            cmd.ExecuteNonQuery();
        }
	}
}
