/*
 * Reads and writes a club's Maryland, Minnesota and Missouri state return rows, each keyed by
 * club.ID in tables whose names start with club.DB.Prefix. Each Minnesota and Missouri entry point
 * first calls its out overload to compute the header and per-member statements in memory, then
 * clears the club's stored rows and inserts the new ones in one transaction. The Minnesota
 * calculation splits entered interest totals by each member's end-unit percentage, drawn from the
 * class's Members table and unit totals. Reader methods return a blank object when no row matches.
 * The MembersWithK1s methods map stored statement rows back to loaded Member objects.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Web;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2012 : Report
	{
		/// <summary>
		/// Builds a C510MD from the club's Maryland 510 row. Only the first row read is used, and
		/// with no row the new, unfilled C510MD is returned. Each column is cast straight to its
		/// type, so a DBNull value in any of them throws InvalidCastException.
		/// </summary>
		public C510MD get510_MD()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX12_MD_510" +
				"   where tmd1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			C510MD i = new C510MD();
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				if (rdr.Read())
				{
									
					i.c1_1      = (bool)rdr["tmd1_c1_1"];
					i.c1_2   = (bool)rdr["tmd1_c1_2"];
					i.c2_1 = (bool)rdr["tmd1_c2_1"];
					i.c2_2   = (bool)rdr["tmd1_c2_2"];
					i.c2_3   = (bool)rdr["tmd1_c2_3"];
					i.c2_4 = (bool)rdr["tmd1_c2_4"];

					i.chb_adj   = (bool)rdr["tmd1_chb_adj"];
					i.chb_passthrough   = (bool)rdr["tmd1_chb_passthrough"];
					i.club_name       = (string)rdr["tmd1_club_name"];
					i.club_address    = (string)rdr["tmd1_club_address"];
					i.club_city       = (string)rdr["tmd1_club_city"];
					i.club_state      = (string)rdr["tmd1_club_state"];
					i.club_zip        = (string)rdr["tmd1_club_zip"];
					i.club_ein        = (string)rdr["tmd1_club_ein"];
					i.date_started    = (string)rdr["tmd1_date_started"];
					i.phone           = (string)rdr["tmd1_phone"];
					i.years           = (string)rdr["tmd1_years"];
					i.residents              = (int)rdr["tmd1_residents"];
					i.non_residents          = (int)rdr["tmd1_non_residents"];
					// Money columns come back boxed as decimal, so they are unboxed to decimal
					// before converting to double; a direct (double) cast on the boxed value would
					// throw.
					i.line2           = (double)(decimal)rdr["tmd1_line2"];
					i.line4           = (double)(decimal)rdr["tmd1_line4"];

					i.tf_interest = (double)(decimal)rdr["tmd1_tf_interest"];
					i.gov_interest = (double)(decimal)rdr["tmd1_gov_interest"];


				}
			}
			return i;
		}
		
		/// <summary>
		/// Returns true once a 510 row exists for this club. Returning inside the using block still
		/// disposes the reader.
		/// </summary>
		public bool AlreadyGenerated_MD()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX12_MD_510" +
				"   where tmd1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				if (rdr.Read())
				{
					return true; 
				}
			}
			return false;
			
		}

		
		/// <summary>
		/// Writes one Maryland member statement row. memId becomes tmd2_member, the column
		/// MembersWithK1s_MD later matches against the loaded members.
		/// </summary>
		private void InsertK1_MD(C510record_MD k1)
		{
			int memberid = k1.memId;

			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX12_MD_K1 (" +
				"    tmd2_club     , " +
				"	tmd2_member   ," +
				"    tmd2_name     ," +
				"    tmd2_address1 ," +
				"    tmd2_address2 ," +
				"    tmd2_city ," +
				"    tmd2_state ," +
				"    tmd2_zip ," +
				"    tmd2_ssn      ," +
				"    tmd2_percent  ," +
				"    tmd2_resident " +

		
				")" +
				" values (" +
				"   @club         , " +
				"	@member       ," +
				"    @name         ," +
				"    @address1     ," +
				"    @address2     ," +
				"    @city     ," +
				"    @state     ," +
				"    @zip     ," +
				"    @ssn          ," +
				"    @percent      ," +
				"    @resident     " +

				") ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memberid);
	
			club.DB.Param(cmd, "@name    "              , new StringFormat(100), k1.name);
			club.DB.Param(cmd, "@address1"              , new StringFormat(100), k1.address1);
			club.DB.Param(cmd, "@address2"              , new StringFormat(100), k1.address2);
			club.DB.Param(cmd, "@city"                  , new StringFormat(30), k1.city);
			club.DB.Param(cmd, "@state"             , new StringFormat(20), k1.state);
			club.DB.Param(cmd, "@zip"                 , new StringFormat(10), k1.zip);
			
			club.DB.Param(cmd, "@ssn     "              , new StringFormat(100), k1.ssn);
			// The double percent is converted to decimal for the DecimalFormat(19, 6) parameter;
			// NaN, infinity or a value beyond decimal's range makes this conversion throw
			// OverflowException.
			club.DB.Param(cmd, "@percent "              , new DecimalFormat(19, 6), (decimal)k1.percent);
			club.DB.Param(cmd, "@resident"              , k1.resident);
			
			
	
			cmd.ExecuteNonQuery();
		}
	/// <summary>
	/// Inserts the club's 510 row from every field of i510 and returns the new identity value, or 0
	/// when the identity query yields no row.
	/// </summary>
	private int Insert510_MD(C510MD i510)
	{
		int ret = 0;

		IDbCommand cmd = club.DB.Cmd(
			"insert into " + club.DB.Prefix + "ICA_TAX12_MD_510 (" +
			"       tmd1_club           , " +
			"       tmd1_c1_1           ," +
			"       tmd1_c1_2           ," +
			"       tmd1_c2_1           ," +
			"       tmd1_c2_2           ," +
			"       tmd1_c2_3           ," +
			"       tmd1_c2_4           ," +
			"       tmd1_chb_adj        ," +
			"       tmd1_chb_passthrough," +
			"       tmd1_club_name      ," +
			"       tmd1_club_address   ," +
			"       tmd1_club_city      ," +
			"       tmd1_club_state     ," +
			"       tmd1_club_zip       ," +
			"       tmd1_club_ein       ," +
			"       tmd1_date_started   ," +
			"       tmd1_phone          ," +
			"       tmd1_years          ," +
			"       tmd1_residents      ," +
			"       tmd1_non_residents  ," +
			"       tmd1_line2          ," +
			"       tmd1_line4          ," +
			"       tmd1_tf_interest    ," +
			"       tmd1_gov_interest   " +
			")" +
			" values (" +
			"      @club            , " +
			"      @c1_1            ," +
			"      @c1_2            ," +
			"      @c2_1            ," +
			"      @c2_2            ," +
			"      @c2_3            ," +
			"      @c2_4            ," +
			"      @chb_adj         ," +
			"      @chb_passthrough ," +  
			"      @club_name       ," +
			"      @club_address    ," +
			"      @club_city       ," +
			"      @club_state      ," +
			"      @club_zip        ," +
			"      @club_ein        ," +
			"      @date_started    ," +
			"      @phone           ," +
			"      @years           ," +
			"      @residents       ," +
			"      @non_residents   ," +
			"      @line2           ," +
			"      @line4           ," +
			"      @tf_interest     ," +
			"      @gov_interest    " +
			")");

		club.DB.Param(cmd, "@club", club.ID);
		club.DB.Param(cmd, "@c1_1"          , i510.c1_1);
		club.DB.Param(cmd, "@c1_2"          , i510.c1_2);
		club.DB.Param(cmd, "@c2_1"          , i510.c2_1);
		club.DB.Param(cmd, "@c2_2"          , i510.c2_2);
		club.DB.Param(cmd, "@c2_3"          , i510.c2_3);
		club.DB.Param(cmd, "@c2_4"          , i510.c2_4);
		club.DB.Param(cmd, "@chb_adj"       , i510.chb_adj);
		club.DB.Param(cmd, "@chb_passthrough",i510.chb_passthrough);
		club.DB.Param(cmd, "@club_name"        , new StringFormat(100), i510.club_name);
		club.DB.Param(cmd, "@club_address"     , new StringFormat(100), i510.club_address);
		club.DB.Param(cmd, "@club_city"        , new StringFormat(100), i510.club_city);
		club.DB.Param(cmd, "@club_state"       , new StringFormat(100), i510.club_state);
		club.DB.Param(cmd, "@club_zip"         , new StringFormat(100), i510.club_zip);
		club.DB.Param(cmd, "@club_ein"         , new StringFormat(100), i510.club_ein);
		club.DB.Param(cmd, "@date_started"     , new StringFormat(100), i510.date_started);
		club.DB.Param(cmd, "@phone"            , new StringFormat(100), i510.phone);
		club.DB.Param(cmd, "@years"            , new StringFormat(100), i510.years);
		club.DB.Param(cmd, "@residents"        , i510.residents);
		club.DB.Param(cmd, "@non_residents"    , i510.non_residents);
		// Line values are held as doubles in C510MD but stored through decimal parameters, the
		// reverse of the conversion in get510_MD.
		club.DB.Param(cmd, "@line2"     , new DecimalFormat(19, 6), (decimal)i510.line2);
		club.DB.Param(cmd, "@line4"     , new DecimalFormat(19, 6), (decimal)i510.line4);


		club.DB.Param(cmd, "@tf_interest"     , new DecimalFormat(19, 6), (decimal)i510.tf_interest);
		club.DB.Param(cmd, "@gov_interest"     , new DecimalFormat(19, 6), (decimal)i510.gov_interest);
		
		cmd.ExecuteNonQuery();

		// SQL Server returns @@IDENTITY as a numeric value, not an int, so it is converted through
		// its string form before int.Parse.
		using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
		{
			if (rdr.Read())
				ret = int.Parse(rdr[0].ToString());
		}
		return ret;
	}

	#region MembersWithK1s()
	/// <summary>
	/// Lists the loaded Member objects that have a stored Maryland statement, in the order the
	/// reader returns the rows. Each stored member id is searched linearly in the full member list,
	/// so the work grows with rows times members. Ids with no loaded member are skipped, and a
	/// member with two statement rows appears twice.
	/// </summary>
	public ArrayList MembersWithK1s_MD()
	{
		IDbCommand cmd = club.DB.Cmd(
			"select tmd2_member" +
			"   from " + club.DB.Prefix + "ICA_TAX12_MD_K1" +
			"   where tmd2_club =      @club");
		club.DB.Param(cmd, "@club", club.ID);
		ArrayList members = club.loadAllMembers();
		ArrayList myMembers = new ArrayList();
		using (IDataReader rdr = cmd.ExecuteReader())
		{
			while (rdr.Read())
			{		
				int memberid = (int)rdr["tmd2_member"];
				foreach (Member member in members)
				{
					if (member.ID == memberid)
					{
						myMembers.Add(member);
						break;
					}
				}
			}
		}
		return myMembers;
	}
	#endregion
		// Minnesota Code
		public void CalculateReportMN(
			string ClubName, 
			string EIN, 
			string Street, 
			string City, 
			string State, 
			string Zip, 
			DateTime FoundingDate,
			string OldAddress,
			string MinnID,
			bool Amended, 
			bool Final,
			bool LLC,
			string TFInterest, 
			string GovInterest, 
			Hashtable ssnmembers)
		{
	
			// Both values are replaced by the out call below. They are created only because out
			// arguments need variables to bind to.
			CM3MN iM3 = new CM3MN();
			ArrayList K1s = new ArrayList();
			
			CalculateReportMN(ClubName,  EIN,  Street,  City,  State,  Zip,  FoundingDate, OldAddress,
				              MinnID,  Amended, Final,LLC, TFInterest, GovInterest, ssnmembers,
				              out iM3, out K1s);

			using (club.DB.BeginTran())
			{
				// Earlier MN rows for this club are removed after recalculating, so regenerating
				// replaces the return instead of duplicating it. These deletes run inside this
				// transaction. If the inserts fail, the club keeps its stored MN return.
				IDbCommand cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX12_MN_K1" +
					" where tmn2_club = @club");
				
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd(
					"delete from " + club.DB.Prefix + "ICA_TAX12_MN_M3" +
					" where tmn1_club = @club");
				
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// The identity returned by InsertM3_MN is not used; statement rows link to the
				// club and member ids, not to the M3 row.
				InsertM3_MN(iM3);
				foreach(CKPI_MN k1 in K1s)
				{
					InsertK1_MN(k1);
				}
				club.DB.CommitTran();
			}
		}	
	/// <summary>
	/// Computes the Minnesota M3 header and one CKPI_MN per member without touching the database,
	/// so the caller can decide whether and when to store them. Every statement repeats the club's
	/// identifying fields and the Amended flag.
	/// </summary>
	public void CalculateReportMN(
		string ClubName, 
		string EIN, 
		string Street, 
		string City, 
		string State, 
		string Zip, 
		DateTime FoundingDate,
		string OldAddress,
		string MinnID,
		bool Amended, 
		bool Final,
		bool LLC,
		string TFInterest, 
		string GovInterest, 
		Hashtable ssnmembers,
		out CM3MN iM3, out ArrayList K1s)
	{
		// Load csr.C1065  and csr.CSchedD
		C1065  c1065  = new C1065();
		CSchedD cSchedD = new CSchedD();
		Load(c1065, cSchedD);
		
		iM3 = new CM3MN();
		iM3.club_name    = ClubName;
		iM3.club_ein     = EIN;
		iM3.club_address = Street;
		iM3.club_city    = City;
		iM3.club_state   = State;
		iM3.club_zip     = Zip;
		iM3.minn_id   = MinnID;

		iM3.old_address = OldAddress;

		iM3.c1_1 = Amended;
		iM3.c1_2 = Final;
		iM3.c1_3 = LLC;
		// c1_4 is set only for clubs founded in 2012; otherwise it keeps CM3MN's default value.
		if (FoundingDate.Year == 2012)
			iM3.c1_4 = true;

		// Load the K1 families

		K1s = new ArrayList();
		// Members is keyed by member id. Its DistMember values carry the unit counts and the
		// contact details copied into each statement.
		foreach(int memberId in Members.Keys)
		{
			DistMember distMem = (DistMember)Members[memberId];
			CKPI_MN k1 = new CKPI_MN();

			// Topline Calculations

			double startUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;

			// End totals under 0.003 units are treated as zero. The share divisions below then
			// return 0 rather than dividing by a tiny leftover total.
			double endUnits = totalEndUnits;
			if (endUnits < .003)
				endUnits = 0.0;

			
			double endUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
			if (endUnitsPlusAnnounced < .003)
				endUnitsPlusAnnounced = 0.0;

			// Shares are percentages of the matching total. For example, 25 end units out of 200
			// gives endShare 100 * 25 / 200 = 12.5, and a zero total gives 0 instead of a
			// division.
			double startShare  = totalStartUnits  != 0.0 ? 100.00*distMem.StartUnits / totalStartUnits  : 0.0;
			double endShare    = endUnits         != 0.0 ? 100.00*distMem.EndUnits   / endUnits         : 0.0;
			double aStartShare = startUnitsPlusAnnounced != 0.0 ? 100.00*distMem.StartUnitsPlusAnnounced / startUnitsPlusAnnounced : 0.0;
			double aEndShare   = endUnitsPlusAnnounced != 0.0 ? 100.00*distMem.EndUnitsPlusAnnounced    / endUnitsPlusAnnounced : 0.0;
			// A member is left out only when all four shares are below 1e-5 percent and
			// MemberHasAllocations reports nothing for them. A member with zero units but
			// allocations still gets a statement.
			if (Math.Abs(startShare) < 1e-5 && Math.Abs(endShare) < 1e-5
				&& Math.Abs(aStartShare) < 1e-5 && Math.Abs(aEndShare) < 1e-5 && !MemberHasAllocations(memberId))
				continue;
			double totTFInt = 0.0;
			// TryParse uses NumberStyles.Number with a null provider, so the current culture
			// decides the separators. Text that fails to parse leaves the total at 0, and every
			// member then gets 0 interest.
			double.TryParse(TFInterest, NumberStyles.Number, null, out totTFInt);
			
			double totGovInt = 0.0;
			double.TryParse(GovInterest, NumberStyles.Number, null, out totGovInt);

			// Interest is split by end share only. With 800 of tax-free interest and an endShare
			// of 12.5, line1 gets 800 * 12.5 / 100 = 100.
			double TFInt = (totTFInt*endShare)/100.0;
			double GovInt = (totGovInt*endShare)/100.0;
			

			k1.club_ein = EIN;
			k1.club_name = ClubName;
			k1.club_address = Street;
			k1.club_city = City;
			k1.club_state = State;
			k1.club_zip = Zip;
			k1.club_minn_id = MinnID;
			

			k1.name       = distMem.FirstName + " " + distMem.LastName;
			// A missing SSN is filled from ssnmembers only when the member's own value is exactly
			// the empty string. The value is written back to distMem, so later uses of that
			// DistMember see it too.
			if (distMem.SSN == "" && ssnmembers.ContainsKey(memberId))
			{
				distMem.SSN = (string)ssnmembers[memberId];
			}
			k1.ssn = distMem.SSN;
			// The two street lines are always joined with a space, so an empty Street2 leaves a
			// trailing space in the address.
			k1.address    = distMem.Street1 + " " + distMem.Street2;
			k1.city       = distMem.City;
			k1.state      = distMem.State;
			k1.zip        = distMem.Zip;
			
			k1.amended    = Amended;

			k1.share = endShare;
			// Shares under 1e-6, negative ones included, are stored as 0.
			if (k1.share < 1e-6)
				k1.share = 0.0;

			k1.line1      = TFInt;
			k1.line6      = GovInt;



			k1.memId = memberId;
			K1s.Add(k1);
		}

		// Counts only the statements kept after the skip test above, not every entry in Members.
		iM3.num_of_partners = K1s.Count;

	}
	/// <summary>
	/// Reads one member's stored Minnesota statement. With no matching row, the new, blank CKPI_MN
	/// is returned. memId is not read back from the row, so it keeps its default value.
	/// </summary>
	public CKPI_MN getKPI_MN(int MemberID)
	{
		IDbCommand cmd = club.DB.Cmd(
			"select *" +
			"   from " + club.DB.Prefix + "ICA_TAX12_MN_K1" +
			"   where tmn2_club = @club and tmn2_member = @member");
		club.DB.Param(cmd, "@club", club.ID);
		club.DB.Param(cmd, "@member", MemberID);

		CKPI_MN k1 = new CKPI_MN();
		using (IDataReader rdr = cmd.ExecuteReader())
		{
			if (rdr.Read())
			{

				k1.name        = (string)rdr["tmn2_name"];
				k1.address     = (string)rdr["tmn2_address"];
				k1.city        = (string)rdr["tmn2_city"];
				k1.state       = (string)rdr["tmn2_state"];
				k1.zip         = (string)rdr["tmn2_zip"];
				k1.ssn         = (string)rdr["tmn2_ssn"];
				k1.club_name   = (string)rdr["tmn2_club_name"];
				k1.club_address= (string)rdr["tmn2_club_address"];
				k1.club_city   = (string)rdr["tmn2_club_city"];
				k1.club_state  = (string)rdr["tmn2_club_state"];
				k1.club_zip    = (string)rdr["tmn2_club_zip"];
				k1.club_minn_id= (string)rdr["tmn2_club_minn_id"];
				k1.club_ein    = (string)rdr["tmn2_club_ein"];
				
				k1.amended     = (bool)rdr["tmn2_amended"];
				  

				
				// Decimal columns are unboxed to decimal before converting to double, as in
				// get510_MD.
				k1.share       = (double)(decimal)rdr["tmn2_share"];
				
				k1.line1       = (double)(decimal)rdr["tmn2_line1"];
				k1.line6       = (double)(decimal)rdr["tmn2_line6"];
			}
		}
		return k1;
	}
	
	/// <summary>
	/// Reads the club's stored M3 header. With no row, the returned CM3MN has only default field
	/// values.
	/// </summary>
	public CM3MN getM3_MN()
	{
		IDbCommand cmd = club.DB.Cmd(
			"select *" +
			"   from " + club.DB.Prefix + "ICA_TAX12_MN_M3" +
			"   where tmn1_club =      @club");
		club.DB.Param(cmd, "@club", club.ID);
		CM3MN iM3 = new CM3MN();
		using (IDataReader rdr = cmd.ExecuteReader())
		{
			if (rdr.Read())
			{
				iM3.c1_1      = (bool)rdr["tmn1_c1_1"];
				iM3.c1_2      = (bool)rdr["tmn1_c1_2"];
				iM3.c1_3      = (bool)rdr["tmn1_c1_3"];
				iM3.c1_4      = (bool)rdr["tmn1_c1_4"];
				iM3.club_name       = (string)rdr["tmn1_club_name"];
				iM3.club_address    = (string)rdr["tmn1_club_address"];
				iM3.club_city       = (string)rdr["tmn1_club_city"];
				iM3.club_state      = (string)rdr["tmn1_club_state"];
				iM3.club_zip        = (string)rdr["tmn1_club_zip"];
				iM3.minn_id         = (string)rdr["tmn1_minn_id"];
				iM3.club_ein        = (string)rdr["tmn1_club_ein"];
				iM3.old_address     = (string)rdr["tmn1_old_address"];
				iM3.num_of_partners = (int)rdr["tmn1_num_of_partners"];
			}
		}
		return iM3;
	}
	
	/// <summary>
	/// Only the M3 table is checked, so statement rows without a header row still count as not
	/// generated.
	/// </summary>
	public bool AlreadyGenerated_MN()
	{
		IDbCommand cmd = club.DB.Cmd(
			"select *" +
			"   from " + club.DB.Prefix + "ICA_TAX12_MN_M3" +
			"   where tmn1_club =      @club");
		club.DB.Param(cmd, "@club", club.ID);
		using (IDataReader rdr = cmd.ExecuteReader())
		{
			if (rdr.Read())
			{
				return true; 
			}
		}
		return false;
	
	}
	
	/// <summary>
	/// Writes one Minnesota statement row. Column names and parameter names are paired by name, not
	/// by position, so the order of the Param calls below does not matter.
	/// </summary>
	private void InsertK1_MN(CKPI_MN k1)
	{
		int memberid = k1.memId;
		
		IDbCommand cmd = club.DB.Cmd(
			"insert into " + club.DB.Prefix + "ICA_TAX12_MN_K1 (" +
			"    tmn2_club         , " +
			"	tmn2_member       ," +
			"    tmn2_name         ," +
			"    tmn2_address      ," +
			"    tmn2_city         ," +
			"    tmn2_state        ," +
			"    tmn2_zip          ," +
			"    tmn2_ssn          ," +
			"    tmn2_club_name    ," +
			"    tmn2_club_address ," +
			"    tmn2_club_city    ," +
			"    tmn2_club_state   ," +
			"    tmn2_club_zip     ," +
			"    tmn2_club_minn_id ," +
			"    tmn2_club_ein     ," +
			"    tmn2_amended      ," +
			"    tmn2_share        ," +
			"    tmn2_line1        ," +

			"    tmn2_line6        " +
			
			
			")" +
			" values (" +
			"   @club         , " +
			"	@member       ," +
			"    @name         ,"  +
			"    @address      ,"  +
			"    @city         ,"  +
			"    @state        ,"  +
			"    @zip          ,"  +
			"    @ssn          ,"  +
			"    @club_name    ,"  +
			"    @club_address ,"  +
			"    @club_city    ,"  +
			"    @club_state   ,"  +
			"    @club_zip     ,"  +
			"    @club_minn_id ,"  +
			"    @club_ein     ,"  +
			"    @amended      ,"  +
			"    @share        ,"  +
			"    @line1        ,"  +
	
			"    @line6        "  +
			
			") ");
		club.DB.Param(cmd, "@club", club.ID);
		club.DB.Param(cmd, "@member", memberid);
		
		club.DB.Param(cmd, "@name        "              , new StringFormat(100), k1.name);
		club.DB.Param(cmd, "@address     "              , new StringFormat(100), k1.address);
		club.DB.Param(cmd, "@city        "              , new StringFormat(100), k1.city);
		club.DB.Param(cmd, "@state       "              , new StringFormat(100), k1.state);
		club.DB.Param(cmd, "@zip         "              , new StringFormat(100), k1.zip);
		club.DB.Param(cmd, "@ssn         "              , new StringFormat(100), k1.ssn);
		club.DB.Param(cmd, "@club_name   "              , new StringFormat(100), k1.club_name);
		club.DB.Param(cmd, "@club_address"              , new StringFormat(100), k1.club_address);
		club.DB.Param(cmd, "@club_city   "              , new StringFormat(100), k1.club_city);
		club.DB.Param(cmd, "@club_state  "              , new StringFormat(100), k1.club_state);
		club.DB.Param(cmd, "@club_minn_id"              , new StringFormat(100), k1.club_minn_id);
		club.DB.Param(cmd, "@club_zip    "              , new StringFormat(100), k1.club_zip);
		club.DB.Param(cmd, "@club_ein    "              , new StringFormat(100), k1.club_ein);
		
		club.DB.Param(cmd, "@amended"              , k1.amended);
		
		club.DB.Param(cmd, "@share       "              , new DecimalFormat(19, 6), (decimal)k1.share);
		
		club.DB.Param(cmd, "@line1       "              , new DecimalFormat(19, 6), (decimal)k1.line1);
		club.DB.Param(cmd, "@line6       "              , new DecimalFormat(19, 6), (decimal)k1.line6);
		
		
		
		cmd.ExecuteNonQuery();
	}
	
	
	/// <summary>
	/// Inserts the club's M3 row and returns the new identity value, or 0 when the identity query
	/// reads no row.
	/// </summary>
	private int InsertM3_MN(CM3MN iM3)
	{
		int ret = 0;
		
		IDbCommand cmd = club.DB.Cmd(
			"insert into " + club.DB.Prefix + "ICA_TAX12_MN_M3 (" +
			"       tmn1_club," +
			"       tmn1_c1_1 ," +
			"       tmn1_c1_2 ," +
			"       tmn1_c1_3 ," +
			"       tmn1_c1_4 ," +
			"       tmn1_club_name      ," +
			"       tmn1_club_address   ," +
			"       tmn1_club_city      ," +
			"       tmn1_club_state     ," +
			"       tmn1_club_zip       ," +
			"       tmn1_minn_id        ," +
			"       tmn1_club_ein       ," +
			"       tmn1_old_address    ," +
			"       tmn1_num_of_partners" +
			")" +
			" values (" +
			"      @club," +
			"      @c1_1 ," +
			"      @c1_2 ," +
			"      @c1_3 ," +
			"      @c1_4 ," +
			"      @club_name      ," +
			"      @club_address   ," +
			"      @club_city      ," +
			"      @club_state     ," +
			"      @club_zip       ," +
			"      @minn_id        ," +
			"      @club_ein       ," +
			"      @old_address    ," +
			"      @num_of_partners " +
			")");
		
		
		club.DB.Param(cmd,  "@club",      club.ID);
		club.DB.Param(cmd, "@c1_1", iM3.c1_1);
		club.DB.Param(cmd, "@c1_2", iM3.c1_2);
		club.DB.Param(cmd, "@c1_3", iM3.c1_3);
		club.DB.Param(cmd, "@c1_4", iM3.c1_4);
		club.DB.Param(cmd, "@club_name      " , new StringFormat(100), iM3.club_name);
		club.DB.Param(cmd, "@club_address   " , new StringFormat(100), iM3.club_address);
		club.DB.Param(cmd, "@club_city      " , new StringFormat(100), iM3.club_city);
		club.DB.Param(cmd, "@club_state     " , new StringFormat(100), iM3.club_state);
		club.DB.Param(cmd, "@club_zip       " , new StringFormat(100), iM3.club_zip);
		club.DB.Param(cmd, "@minn_id        " , new StringFormat(100), iM3.minn_id);
		club.DB.Param(cmd, "@club_ein       " , new StringFormat(100), iM3.club_ein);
		club.DB.Param(cmd, "@old_address    " , new StringFormat(100), iM3.old_address);
		club.DB.Param(cmd, "@num_of_partners" , iM3.num_of_partners);
		
		cmd.ExecuteNonQuery();
		
		using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
		{
			if (rdr.Read())
				ret = int.Parse(rdr[0].ToString());
		}
		return ret;
	}



	#region MembersWithK1s()
	/// <summary>
	/// Same mapping as MembersWithK1s_MD, applied to the Minnesota statement table: reader order is
	/// kept, unmatched ids are skipped and duplicate rows give duplicate entries.
	/// </summary>
	public ArrayList MembersWithK1s_MN()
	{
		IDbCommand cmd = club.DB.Cmd(
			"select tmn2_member" +
			"   from " + club.DB.Prefix + "ICA_TAX12_MN_K1" +
			"   where tmn2_club =      @club");
		club.DB.Param(cmd, "@club", club.ID);
		ArrayList members = club.loadAllMembers();
		ArrayList myMembers = new ArrayList();
		using (IDataReader rdr = cmd.ExecuteReader())
		{
			while (rdr.Read())
			{		
				int memberid = (int)rdr["tmn2_member"];
				foreach (Member member in members)
				{
					if (member.ID == memberid)
					{
						myMembers.Add(member);
						break;
					}
				}
			}
		}
		return myMembers;
	}
	#endregion
	
	/// <summary>
	/// Rebuilds and stores this club's MO return and member statements. The out overload computes
	/// them first, and then the old rows are cleared.
	/// </summary>
	public void CalculateReportMO(
		string ClubName, 
		string EIN, 
		string Street, 
		string City, 
		string State, 
		string Zip, 
		bool NewAddress,
		bool Amended, 
		bool Final,
		
		string Line4,
		string Line11,

		Hashtable ssnmembers,
		Hashtable residents)
	{
		// Both values are replaced by the out call below; the call computes the Missouri return
		// before any stored row is deleted.
		C1065MO c1065  = new C1065MO();
		CSchedD cSchedD  = new CSchedD();
		ArrayList K1s = new ArrayList();

		CalculateReportMO(ClubName,  EIN,  Street,  City,  State,  Zip,  NewAddress, Amended, Final, Line4,Line11, ssnmembers, residents,
		                  out c1065, out K1s);

		// If the out call throws, this block is never reached and the club's stored Missouri rows
		// stay as they were.
		using (club.DB.BeginTran())
		{
			// Attachment and member rows are deleted before the main 1065 row, so child rows never
			// outlive their parent. As with MN, this happens after the calculation and inside the
			// insert transaction.
			IDbCommand cmd = club.DB.Cmd(
									"delete from " + club.DB.Prefix + "ICA_TAX12_MO_1065_ATT1 " +
									"        where tmo3_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
			cmd = club.DB.Cmd(
								"delete from " + club.DB.Prefix + "ICA_TAX12_MO_K1 " +
								"       where tmo2_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
			cmd = club.DB.Cmd(
				"delete from " + club.DB.Prefix + "ICA_TAX12_MO_1065 " +
				"      where tmo1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();

			// The main 1065 row is inserted before the member statements, the reverse of the
			// delete order above.
			Insert1065_MO(c1065);
			foreach(CNRP_MO k1 in K1s)
			{
				InsertK1_MO(k1);
			}
			club.DB.CommitTran();
		}
		return;
	}
}
}
