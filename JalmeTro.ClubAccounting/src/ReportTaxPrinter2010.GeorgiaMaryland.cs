/*
 * Reads and writes a club's 2010 Georgia and Maryland partnership tax data in prefixed database
 * tables, and every query is filtered by club.ID. The Georgia part only moves data: get700_GA and
 * get700K1_GA read the form row and a member row, the private inserters write them, and
 * AlreadyGenerated_GA and MembersWithK1s_GA report what is stored. The Maryland part computes a
 * C510MD from club distribution totals and per-member allocations. The storing overload of
 * CalculateReportMD then replaces the club's 510 and K1 rows inside one transaction. get510_MD and
 * get510record_MD read those rows back, so they show only the most recently stored calculation.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2010 : Report
	{
		#region 700K1_GA
		/// <summary>
		/// Returns the Georgia member row for this club and MemberID. Only the first matching row
		/// is read. With no match, the newly constructed C700K1_GA is returned without any field
		/// being assigned. Each column is cast straight to string, so a NULL column throws
		/// InvalidCastException instead of giving null.
		/// </summary>
		public C700K1_GA get700K1_GA(int MemberID)
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_GA_K1" +
			    "  where tga2_club = @club and tga2_member = @member"
			    );
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			C700K1_GA result = new C700K1_GA();
			using (IDataReader rd = cmd.ExecuteReader())
			{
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
		#endregion

		#region 700_GA
		/// <summary>
		/// Loads the club's Georgia form row into a new C700GA, reading only the first row. If no
		/// row exists, the object comes back exactly as its constructor left it.
		/// </summary>
		public C700GA get700_GA()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_GA_700" +
			    "  where tga1_club =      @club"
			    );
			club.DB.Param(cmd, "@club", club.ID);

			C700GA result = new C700GA();
			using (IDataReader rd = cmd.ExecuteReader())
			{
				if (rd.Read())
				{
					// Unboxing casts need each c1_* column to hold a boolean and each f* column a
					// string; a DBNull value in any of them throws InvalidCastException partway
					// through filling the result.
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
					result.old_addr = (string)rd["tga1_old_addr"];
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Returns true once at least one Georgia form row exists for the club. No column is
		/// inspected, so any stored row counts, whatever its contents.
		/// </summary>
		public bool AlreadyGenerated_GA()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_GA_700" +
			    "  where tga1_club =      @club"
			    );
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader rd = cmd.ExecuteReader())
			{
				if (rd.Read())
				{
					return true;
				}
			}
			return false;
		}

		#region InsertK1_GA
		/// <summary>
		/// Appends one member row keyed by club.ID and k1.memId and deletes nothing first. If a row
		/// for that member already exists, a second one is added, and get700K1_GA will then read
		/// whichever row the reader returns first.
		/// </summary>
		private void InsertK1_GA(
		    C700K1_GA k1
		    )
		{
			int memId = k1.memId;
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "insert into " + club.DB.Prefix + "ICA_TAX10_GA_K1 " +
			    "(    tga2_club      , " +
			    "	tga2_member    , " +
			    "    tga2_f1        , " +
			    "    tga2_f2        , " +
			    "    tga2_f3        , " +
			    "    tga2_f4        , " +
			    "    tga2_f5        , " +
			    "    tga2_f6        , " +
			    "    tga2_f7        " +
			    ")  values " +
			    "(   @club          , " +
			    "	@member        , " +
			    "    @f1            , " +
			    "    @f2            , " +
			    "    @f3            , " +
			    "    @f4            , " +
			    "    @f5            , " +
			    "    @f6            , " +
			    "    @f7            " +
			    ") "
			    );

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memId);
			// Each text value is passed with StringFormat(100), the parameter format club.DB.Param
			// uses for these columns.
			club.DB.Param(cmd, "@f1", new StringFormat(100), k1.f1);
			club.DB.Param(cmd, "@f2", new StringFormat(100), k1.f2);
			club.DB.Param(cmd, "@f3", new StringFormat(100), k1.f3);
			club.DB.Param(cmd, "@f4", new StringFormat(100), k1.f4);
			club.DB.Param(cmd, "@f5", new StringFormat(100), k1.f5);
			club.DB.Param(cmd, "@f6", new StringFormat(100), k1.f6);
			club.DB.Param(cmd, "@f7", new StringFormat(100), k1.f7);

			cmd.ExecuteNonQuery();
		}
		#endregion

		#region Insert700_GA
		/// <summary>
		/// Inserts the club's Georgia form row from i700 and returns the identity value read back
		/// afterwards. It returns 0 if that follow-up query yields no row.
		/// </summary>
		private int Insert700_GA(
		    C700GA i700
		    )
		{
			int ret = 0;
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "insert into " + club.DB.Prefix + "ICA_TAX10_GA_700 " +
			    "(       tga1_club,             " +
			    "       tga1_c1_1 ,             " +
			    "       tga1_c1_2 ,             " +
			    "       tga1_c1_3 ,             " +
			    "       tga1_c1_4 ,             " +
			    "       tga1_c1_5 ,             " +
			    "       tga1_c1_6 ,             " +
			    "       tga1_c1_7 ,             " +
			    "       tga1_c1_8 ,             " +
			    "       tga1_f1_1 ,             " +
			    "       tga1_f1_2 ,             " +
			    "       tga1_f1_3 ,             " +
			    "       tga1_f1_4 ,             " +
			    "       tga1_f1_5 ,             " +
			    "       tga1_f1_6 ,             " +
			    "       tga1_f1_7 ,             " +
			    "       tga1_f1_8 ,             " +
			    "       tga1_f1_9 ,             " +
			    "       tga1_f1_10,             " +
			    "       tga1_f1_11,             " +
			    "       tga1_f1_12,             " +
			    "       tga1_f1_13,             " +
			    "       tga1_f1_14,             " +
			    "       tga1_f1_15,             " +
			    "       tga1_f1_16,             " +
			    "       tga1_f1_17,             " +
			    "       tga1_f1_18,             " +
			    "       tga1_f1_19,             " +
			    "       tga1_f2_1 ,             " +
			    "       tga1_f2_2 ,             " +
			    "       tga1_f2_3 ,             " +
			    "       tga1_f2_4 ,             " +
			    "       tga1_f2_5 ,             " +
			    "       tga1_f2_6 ,             " +
			    "       tga1_f3_1 ,             " +
			    "       tga1_f3_2 ,             " +
			    "       tga1_f3_3 ,             " +
			    "       tga1_f3_4 ,             " +
			    "       tga1_f3_5 ,             " +
			    "       tga1_f3_6 ,             " +
			    "       tga1_f3_7 ,             " +
			    "       tga1_f3_8 ,             " +
			    "       tga1_f3_9 ,             " +
			    "       tga1_f3_10,             " +
			    "       tga1_f3_11,             " +
			    "       tga1_f3_12,             " +
			    "       tga1_f3_13,             " +
			    "       tga1_f3_14,             " +
			    "       tga1_old_addr)             " +
			    " values " +
			    "(      @club,            " +
			    "       @c1_1 ,   	" +
			    "       @c1_2 ,   	" +
			    "       @c1_3 ,   	" +
			    "       @c1_4 ,   	" +
			    "       @c1_5 ,   	" +
			    "       @c1_6 ,   	" +
			    "       @c1_7 ,   	" +
			    "       @c1_8 ,   	" +
			    "       @f1_1 ,   	" +
			    "       @f1_2 ,   	" +
			    "       @f1_3 ,   	" +
			    "       @f1_4 ,   	" +
			    "       @f1_5 ,   	" +
			    "       @f1_6 ,   	" +
			    "       @f1_7 ,   	" +
			    "       @f1_8 ,   	" +
			    "       @f1_9 ,   	" +
			    "       @f1_10,   	" +
			    "       @f1_11,   	" +
			    "       @f1_12,   	" +
			    "       @f1_13,   	" +
			    "       @f1_14,   	" +
			    "       @f1_15,   	" +
			    "       @f1_16,   	" +
			    "       @f1_17,   	" +
			    "       @f1_18,   	" +
			    "       @f1_19,   	" +
			    "       @f2_1 ,   	" +
			    "       @f2_2 ,   	" +
			    "       @f2_3 ,   	" +
			    "       @f2_4 ,   	" +
			    "       @f2_5 ,   	" +
			    "       @f2_6 ,   	" +
			    "       @f3_1 ,   	" +
			    "       @f3_2 ,   	" +
			    "       @f3_3 ,   	" +
			    "       @f3_4 ,   	" +
			    "       @f3_5 ,   	" +
			    "       @f3_6 ,   	" +
			    "       @f3_7 ,   	" +
			    "       @f3_8 ,   	" +
			    "       @f3_9 ,   	" +
			    "       @f3_10,   	" +
			    "       @f3_11,   	" +
			    "       @f3_12,   	" +
			    "       @f3_13,   	" +
			    "       @f3_14,   	" +
			    "       @old_addr)"
			    );

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@c1_1", i700.c1_1);
			club.DB.Param(cmd, "@c1_2", i700.c1_2);
			club.DB.Param(cmd, "@c1_3", i700.c1_3);
			club.DB.Param(cmd, "@c1_4", i700.c1_4);
			club.DB.Param(cmd, "@c1_5", i700.c1_5);
			club.DB.Param(cmd, "@c1_6", i700.c1_6);
			club.DB.Param(cmd, "@c1_7", i700.c1_7);
			club.DB.Param(cmd, "@c1_8", i700.c1_8);
			club.DB.Param(cmd, "@f1_1", new StringFormat(100), i700.f1_1);
			club.DB.Param(cmd, "@f1_2", new StringFormat(100), i700.f1_2);
			club.DB.Param(cmd, "@f1_3", new StringFormat(100), i700.f1_3);
			club.DB.Param(cmd, "@f1_4", new StringFormat(100), i700.f1_4);
			club.DB.Param(cmd, "@f1_5", new StringFormat(100), i700.f1_5);
			club.DB.Param(cmd, "@f1_6", new StringFormat(100), i700.f1_6);
			club.DB.Param(cmd, "@f1_7", new StringFormat(100), i700.f1_7);
			club.DB.Param(cmd, "@f1_8", new StringFormat(100), i700.f1_8);
			club.DB.Param(cmd, "@f1_9", new StringFormat(100), i700.f1_9);
			club.DB.Param(cmd, "@f1_10", new StringFormat(100), i700.f1_10);
			club.DB.Param(cmd, "@f1_11", new StringFormat(100), i700.f1_11);
			club.DB.Param(cmd, "@f1_12", new StringFormat(100), i700.f1_12);
			club.DB.Param(cmd, "@f1_13", new StringFormat(100), i700.f1_13);
			club.DB.Param(cmd, "@f1_14", new StringFormat(100), i700.f1_14);
			club.DB.Param(cmd, "@f1_15", new StringFormat(100), i700.f1_15);
			club.DB.Param(cmd, "@f1_16", new StringFormat(100), i700.f1_16);
			club.DB.Param(cmd, "@f1_17", new StringFormat(100), i700.f1_17);
			club.DB.Param(cmd, "@f1_18", new StringFormat(100), i700.f1_18);
			// f1_19 is the one field given StringFormat(15) instead of 100.
			club.DB.Param(cmd, "@f1_19", new StringFormat(15), i700.f1_19);
			club.DB.Param(cmd, "@f2_1", new StringFormat(100), i700.f2_1);
			club.DB.Param(cmd, "@f2_2", new StringFormat(100), i700.f2_2);
			club.DB.Param(cmd, "@f2_3", new StringFormat(100), i700.f2_3);
			club.DB.Param(cmd, "@f2_4", new StringFormat(100), i700.f2_4);
			club.DB.Param(cmd, "@f2_5", new StringFormat(100), i700.f2_5);
			club.DB.Param(cmd, "@f2_6", new StringFormat(100), i700.f2_6);
			club.DB.Param(cmd, "@f3_1", new StringFormat(100), i700.f3_1);
			club.DB.Param(cmd, "@f3_2", new StringFormat(100), i700.f3_2);
			club.DB.Param(cmd, "@f3_3", new StringFormat(100), i700.f3_3);
			club.DB.Param(cmd, "@f3_4", new StringFormat(100), i700.f3_4);
			club.DB.Param(cmd, "@f3_5", new StringFormat(100), i700.f3_5);
			club.DB.Param(cmd, "@f3_6", new StringFormat(100), i700.f3_6);
			club.DB.Param(cmd, "@f3_7", new StringFormat(100), i700.f3_7);
			club.DB.Param(cmd, "@f3_8", new StringFormat(100), i700.f3_8);
			club.DB.Param(cmd, "@f3_9", new StringFormat(100), i700.f3_9);
			club.DB.Param(cmd, "@f3_10", new StringFormat(100), i700.f3_10);
			club.DB.Param(cmd, "@f3_11", new StringFormat(100), i700.f3_11);
			club.DB.Param(cmd, "@f3_12", new StringFormat(100), i700.f3_12);
			club.DB.Param(cmd, "@f3_13", new StringFormat(100), i700.f3_13);
			club.DB.Param(cmd, "@f3_14", new StringFormat(100), i700.f3_14);
			club.DB.Param(cmd, "@old_addr", new StringFormat(100), i700.old_addr);
			cmd.ExecuteNonQuery();

			// @@IDENTITY is a SQL Server value that is specific to the session. This read only
			// gets the id of the insert above if the new command runs on the same connection.
			using (IDataReader rd = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				// The value is parsed from its text form. A DBNull result becomes an empty string,
				// and int.Parse throws FormatException on it.
				if (rd.Read()) ret = int.Parse(rd[0].ToString());
			}
			return ret;
		}
		#endregion

		/// <summary>
		/// Returns a Member for each Georgia K1 row of this club, in the order the reader returns
		/// the rows. IDs are matched against the club's full member list.
		/// </summary>
		public System.Collections.ArrayList MembersWithK1s_GA()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select tga2_member" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_GA_K1" +
			    "  where tga2_club =      @club"
			    );
			club.DB.Param(cmd, "@club", club.ID);

			// Load the Members
			ArrayList allMembers = club.loadAllMembers();

			ArrayList members = new ArrayList();
			using (IDataReader rd = cmd.ExecuteReader())
			{
				while (rd.Read())
				{
					int memberId = (int)rd["tga2_member"];
					// Linear search that stops at the first member with a matching ID. A stored ID
					// with no loaded member is skipped. A member with two K1 rows is added twice.
					foreach (Member member in allMembers)
					{
						if (member.ID == memberId)
						{
							members.Add(member);
							break;
						}
					}
				}
			}
			return members;
		}


		#region 510_MD

		/// <summary>
		/// Computes the Maryland 510 through the overload below, then stores the result. The
		/// previous 510 and K1 rows for the club are replaced, not merged.
		/// </summary>
		public void CalculateReportMD(
		    string ClubName, string EIN,
		    string Street,
		    string City,
		    string State,
		    string Zip,
		    System.DateTime FoundingDate,
		    bool NewAddress,
		    int C1,
		    bool Amended,
		    bool Final,
		    string Phone,
		    string Years,
		    bool PassThrough,
		    string TFInterest,
		    string GovInterest,
		    Hashtable ssnmembers,
		    Hashtable residents
		    )
		{

			C510MD cc;

			// The calculation runs before the transaction opens. If it throws, the delete and
			// insert commands below never run.
			CalculateReportMD(ClubName, EIN
			                  , Street, City, State, Zip
			                  , FoundingDate
			                  , NewAddress
			                  , C1
			                  , Amended, Final
			                  , Phone
			                  , Years
			                  , PassThrough
			                  , TFInterest, GovInterest
			                  , ssnmembers, residents
			                  , out cc
			                  );

			// store it all
			using (club.DB.BeginTran())
			{

				//delete both amounts
				System.Data.IDbCommand cmd;
				// Both Maryland tables are cleared for this club before inserting. Without this, a
				// rerun would add a second 510 row and duplicate K1 rows, and the single-row
				// readers would pick one of them.
				cmd = club.DB.Cmd(
				    "delete from " + club.DB.Prefix + "ICA_TAX10_MD_K1" +
				    "  where tmd2_club =      @club"
				    );
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
				    "delete from " + club.DB.Prefix + "ICA_TAX10_MD_510" +
				    "  where tmd1_club =      @club"
				    );
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// The 510 row is written first, then the partner rows in index order 0 through
				// getNumOfPartners() - 1. CommitTran is reached only if every delete and insert
				// succeeds.
				Insert510_MD(cc);
				for (int i = 0; i < cc.getNumOfPartners(); i++)
				{
					InsertK1_MD(cc.getPartner(i));
				}

				// commit it
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Builds a C510MD for the caller without touching the Maryland tables. It combines the
		/// entered form values, the club's distribution totals and each member's allocations. i510
		/// is always assigned before any member is processed.
		/// </summary>
		public void CalculateReportMD(
		    string ClubName, string EIN,
		    string Street,
		    string City,
		    string State,
		    string Zip,
		    System.DateTime FoundingDate,
		    bool NewAddress,
		    int C1,
		    bool Amended,
		    bool Final,
		    string Phone,
		    string Years,
		    bool PassThrough,
		    string TFInterest,
		    string GovInterest,
		    Hashtable ssnmembers,
		    Hashtable residents,
			out C510MD i510)
		{

			// ---------------------------------------------------------------------
			// load 1065 & schedD stuff
			C1065 i1065 = new C1065();
			CSchedD iSchedD = new CSchedD();
			Load(i1065, iSchedD);

			// ---------------------------------------------------------------------
			// calculate the fields

			i510 = new C510MD();

			// C1 picks one of two boxes. For example, C1 = 2 sets c1_2 true and c1_1 false. Any
			// value other than 1 or 2 leaves both false.
			i510.c1_1 = (C1 == 1);
			i510.c1_2 = (C1 == 2);
			i510.c2_1 = NewAddress;
			i510.c2_3 = Final;
			i510.c2_4 = Amended;
			i510.phone = Phone;
			i510.years = Years;
			// chb_adj is true when Years is not empty. For example, "2008" gives true and "" gives
			// false. A null Years throws NullReferenceException here.
			i510.chb_adj = (i510.years.Length > 0);
			i510.chb_passthrough = PassThrough;

			// c2_2 is set only when the founding year is 2010. In any other year it keeps the
			// value C510MD's constructor gave it.
			if (FoundingDate.Year == 2010)
				i510.c2_2 = true;
			i510.date_started = FoundingDate.ToShortDateString();

			// NumberStyles.Number with a null provider parses with the current culture and allows
			// a sign, a decimal point and group separators. Under an en-US culture, "1,234.50"
			// gives 1234.5. Text that fails to parse sets the field to 0 and raises no error.
			double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i510.tf_interest);
			double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i510.gov_interest);
			// The club total adds six distribution amounts, with money-market dividends counted
			// together with ordinary dividends. This total is both the base of line2 and the
			// divisor in each member's share below.
			double interestDist = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividendDist = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double stcgDist = GetDistributionTotal(TAccount.DIST_US_STCG);
			double ltcgDist = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double ltcg5Dist = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double incomeDist = GetDistributionTotal(TAccount.DIST_INCOME);
			double total = interestDist + dividendDist + stcgDist
						   + incomeDist + ltcgDist + ltcg5Dist;

			// Worked example: total 1000, tf_interest 50, gov_interest 20 gives line2 = 1000 + (50
			// - 20) = 1030. line4 takes the same value.
			i510.line2
				= total
				  + (i510.tf_interest - i510.gov_interest);
			i510.line4 = i510.line2;

			// -------------------------------------------
			// distribute fields
			DistMember dMem;
			// Partners are added in the enumeration order of Members.Keys. That order becomes the
			// partner index order used when the rows are inserted.
			foreach (int key in Members.Keys)
			{
				dMem = (DistMember)Members[key];
				// A stored SSN is kept. The ssnmembers entry is used only when the member's SSN is
				// the empty string, and the value is written back onto the DistMember itself.
				if (dMem.SSN == "" && ssnmembers.ContainsKey(key))
				{
					dMem.SSN = (string)ssnmembers[key];
				}
				double iMem = GetMemberAllocation(key, TAccount.DIST_INTEREST);
				double dMem_ = GetMemberAllocation(key, TAccount.DIST_DIVIDEND) + GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
				// Short-term gains go into ltMem and US long-term and five-year gains into ltMem5,
				// so the member shares add up to the club total, which includes ltcg5Dist.
				double ltMem = GetMemberAllocation(key, TAccount.DIST_US_STCG);
				double ltMem5 = GetMemberAllocation(key, TAccount.DIST_US_LTCG) + GetMemberAllocation(key, TAccount.DIST_US_5YCG);
				double inMem = GetMemberAllocation(key, TAccount.DIST_INCOME);
				double totMem = iMem + dMem_ + ltMem + ltMem5 + inMem;

				// The member's amount plus a share of the net interest adjustment, in proportion
				// to that member's part of the club total. With total 1000, tf 50, gov 20 and
				// totMem 250, the result is 250 + 30 * 250 / 1000 = 257.5. When total is 0, the
				// value stays 0 and no division happens.
				double percent = 0;
				if (total != 0)
				{
					percent = totMem
							  + (i510.tf_interest - i510.gov_interest) * totMem / total;
				}
				// Name and street are each joined with a single space. An empty Street2 therefore
				// leaves a trailing space in the address.
				i510.addPartner(
				    dMem.FirstName + " " + dMem.LastName,
				    dMem.Street1 + " " + dMem.Street2,
				    dMem.City,
				    dMem.State,
				    dMem.Zip,
				    dMem.SSN,
				    percent,
					residents.ContainsKey(key),
				    key
				    );

				// Each member adds to exactly one of the two counters. The counters sum to the
				// number of keys in Members, and the same residents lookup sets the partner's
				// resident flag above.
				if (residents.ContainsKey(key))
				{
					i510.residents++;
				}
				else
				{
					i510.non_residents++;
				}
			}

			// The club identity fields are copied as entered, after the partner loop. They take no
			// part in the amounts.
			i510.club_name = ClubName;
			i510.club_address = Street;
			i510.club_city = City;
			i510.club_state = State;
			i510.club_zip = Zip;
			i510.club_ein = EIN;
		}
		/// <summary>
		/// Returns the stored Maryland K1 row for this club and MemberID, or an unfilled
		/// C510record_MD when there is none. memId is not set from the row.
		/// </summary>
		public C510record_MD get510record_MD(int MemberID)
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_MD_K1" +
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

					// The unboxing cast needs a decimal column. A double or NULL value throws
					// InvalidCastException. The decimal is then converted to double.
					result.percent = (double)(decimal)rd["tmd2_percent"];
					result.resident = (bool)rd["tmd2_resident"];
				}
			}
			return result;
		}
		/// <summary>
		/// Reads the club's stored Maryland 510 row into a new C510MD. The partner list is not
		/// loaded here; partner rows are read one at a time through get510record_MD.
		/// </summary>
		public C510MD get510_MD()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_MD_510" +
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
					// The counts must come back as int, and the four amounts as decimal before the
					// double conversion. Any other column type makes the unboxing cast throw.
					result.residents = (int)rd["tmd1_residents"];
					result.non_residents = (int)rd["tmd1_non_residents"];
					result.line2 = (double)(decimal)rd["tmd1_line2"];
					result.line4 = (double)(decimal)rd["tmd1_line4"];
					result.tf_interest = (double)(decimal)rd["tmd1_tf_interest"];
					result.gov_interest = (double)(decimal)rd["tmd1_gov_interest"];
				}
			}
			return result;
		}
		/// <summary>
		/// Returns true once any Maryland 510 row exists for the club. The storing
		/// CalculateReportMD always deletes and rewrites this row, so a true result means a
		/// calculation has been stored at least once.
		/// </summary>
		public bool AlreadyGenerated_MD()
		{
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "select *" +
			    "  from " + club.DB.Prefix + "ICA_TAX10_MD_510" +
			    "  where tmd1_club =      @club"
			    );
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader rd = cmd.ExecuteReader())
			{
				if (rd.Read())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Inserts one Maryland partner row for this club. It is called only after the delete in
		/// the storing CalculateReportMD, and in the same transaction, so each run writes one row
		/// per partner.
		/// </summary>
		private void InsertK1_MD(
		    C510record_MD k1
		    )
		{
			int memId = k1.memId;
			System.Data.IDbCommand cmd = club.DB.Cmd(
			    "insert into " + club.DB.Prefix + "ICA_TAX10_MD_K1 " +
			    "(    tmd2_club     , " +
			    "	tmd2_member   , " +
			    "    tmd2_name     , " +
			    "    tmd2_address1 , " +
			    "    tmd2_address2 , " +
			    "    tmd2_city , " +
			    "    tmd2_state , " +
			    "    tmd2_zip , " +
			    "    tmd2_ssn      , " +
			    "    tmd2_percent  , " +
			    "    tmd2_resident " +
			    ")  values " +
			    "(   @club         , " +
			    "	@member       , " +
			    "    @name         , " +
			    "    @address1     , " +
			    "    @address2     , " +
			    "    @city     , " +
			    "    @state     , " +
			    "    @zip     , " +
			    "    @ssn          , " +
			    "    @percent      , " +
			    "    @resident     " +
			    ") "
			    );

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memId);
			club.DB.Param(cmd, "@name    ", new StringFormat(100), k1.name);
			club.DB.Param(cmd, "@address1", new StringFormat(100), k1.address1);
			club.DB.Param(cmd, "@address2", new StringFormat(100), k1.address2);
			// Text widths differ by column: 100 for name, addresses and SSN, 30 for city, 20 for
			// state and 10 for zip.
			club.DB.Param(cmd, "@city", new StringFormat(30), k1.city);
			club.DB.Param(cmd, "@state", new StringFormat(20), k1.state);
			club.DB.Param(cmd, "@zip", new StringFormat(10), k1.zip);
			club.DB.Param(cmd, "@ssn     ", new StringFormat(100), k1.ssn);
			// The double is cast to decimal before binding. A NaN, an infinity or a value too
			// large for decimal throws OverflowException, and the storing transaction never
			// reaches CommitTran.
			club.DB.Param(cmd, "@percent ", new DecimalFormat(19, 6), (decimal)k1.percent);
			club.DB.Param(cmd, "@resident", k1.resident);

			cmd.ExecuteNonQuery();
		}
		#endregion
	}
}
