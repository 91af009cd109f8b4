/*
 * Stores and rebuilds per-club 2005 state tax report data for Missouri, New York and
 * Massachusetts. Each filing is a header row plus numbered attachment rows, all keyed by club.ID
 * rather than by the header's identity value. The getters rebuild the in-memory report from the
 * header first and then from its rows in line order. The inserters write the header, read
 * @@IDENTITY, and only then write attachment rows numbered from zero. The public New York and
 * Massachusetts Calculate methods first build the report through their out overloads, then in one
 * transaction delete the club's previous rows (child tables first) and insert the new ones.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
public partial class ReportTaxPrinter2005:JalmeTro.ClubAccounting.Report {


	/* 1065 for Missouri */

	public JalmeTro.ClubAccounting.ReportTaxPrinter2005.C1065MO get1065_MO(){
		IDbCommand cmd;
		IDataReader rdr;
		JalmeTro.ClubAccounting.ReportTaxPrinter2005.C1065MO rpt;
		// Reads at most the first header row for the club. If there is none, rpt keeps the default
		// field values of a new C1065MO, but the partner rows below are still loaded.
		cmd = club.DB.Cmd("select *"
			+" from "+club.DB.Prefix+"ICA_TAX05_MO_1065"
			+" where tmo1_club = @club");
		club.DB.Param(cmd,"@club",club.ID);
		rpt = new ReportTaxPrinter2005.C1065MO();
		using(rdr = cmd.ExecuteReader()){
			if(rdr.Read()){
				// Each cast requires a non-null column of the matching type, because a DBNull
				// value makes the (bool) or (string) cast throw InvalidCastException.
				rpt.is_amended = (bool)rdr["tmo1_is_amended"];
				rpt.is_final = (bool)rdr["tmo1_is_final"];
				rpt.is_name_change = (bool)rdr["tmo1_is_name_change"];
				rpt.c4 = (bool)rdr["tmo1_c4"];
				rpt.c5 = (bool)rdr["tmo1_c5"];
				rpt.c6 = (bool)rdr["tmo1_c6"];
				rpt.c7 = (bool)rdr["tmo1_c7"];
				rpt.addition = (bool)rdr["tmo1_addition"];
				rpt.subtraction = (bool)rdr["tmo1_subtraction"];
				rpt.club_name = (string)rdr["tmo1_club_name"];
				rpt.club_addr1 = (string)rdr["tmo1_club_addr1"];
				rpt.club_addr2 = (string)rdr["tmo1_club_addr2"];
				rpt.club_ein = (string)rdr["tmo1_club_ein"];
				rpt.line4 = (string)rdr["tmo1_line4"];
				rpt.line6 = (string)rdr["tmo1_line6"];
				rpt.line10 = (string)rdr["tmo1_line10"];
				rpt.line11 = (string)rdr["tmo1_line11"];
				rpt.line13 = (string)rdr["tmo1_line13"];
				rpt.line17 = (string)rdr["tmo1_line17"];
				rpt.line18 = (string)rdr["tmo1_line18"];
				rpt.line19 = (string)rdr["tmo1_line19"];
			}
		}
		// Partner rows come back ordered by tmo3_line, which Insert1065_MO fills with each
		// partner's zero-based index, so addPartner rebuilds the list in the order it was saved.
		cmd = club.DB.Cmd("select *"
			+" from "+club.DB.Prefix+"ICA_TAX05_MO_1065_ATT1"
			+" where tmo3_club = @club"
			+" order by tmo3_line ");
		club.DB.Param(cmd,"@club",club.ID);
		using(rdr = cmd.ExecuteReader()){
			while(rdr.Read()){
				rpt.addPartner((string)rdr["tmo3_name"],
					(bool)rdr["tmo3_resident"],
					(string)rdr["tmo3_ssn"],
					(string)rdr["tmo3_share"],
					(string)rdr["tmo3_adjustment"]);
			}
		}

		return rpt;
	}

	/// <summary>
	/// Returns true as soon as one header row exists for the club. The attachment and K1 tables are
	/// not checked, so a club with only partner rows counts as not generated.
	/// </summary>
	public bool AlreadyGenerated_MO(){
		IDbCommand cmd;
		IDataReader rdr;
		cmd = club.DB.Cmd("select *"
			+" from "+club.DB.Prefix+"ICA_TAX05_MO_1065"
			+" where tmo1_club = @club");
		club.DB.Param(cmd,"@club",club.ID);
		using(rdr = cmd.ExecuteReader()){
			if(rdr.Read())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Writes one K1 row keyed by club and k1.memId. Nothing here removes an earlier row for the
	/// same member, so a second call for that member adds another row, and MembersWithK1s_MO would
	/// then list the member twice.
	/// </summary>
	private void InsertK1_MO(JalmeTro.ClubAccounting.ReportTaxPrinter2005.CNRP_MO k1){
		int member = k1.memId;
		IDbCommand cmd;
		cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX05_MO_K1 ("
			+"    tmo2_club         "
			+", 	tmo2_member       "
			+",    tmo2_club_name   "
			+", 	tmo2_club_ein    "
			+",    tmo2_member_name "
			+",    tmo2_ssn         "
			+",    tmo2_line5       "
			+",    tmo2_line11      "
			+",    tmo2_line13a     "
			+",    tmo2_line13b     "
			+",    tmo2_line5_k1    "
			+",    tmo2_line11_k1   "
			+",    tmo2_line13a_k1  "
			+",    tmo2_line13b_k1  "
			+",    tmo2_t_line6     "
			+",    tmo2_t_line10    "
			+",    tmo2_t_line13    "
			+",    tmo2_t_line17    "
			+",    tmo2_t_line18    "
			+",    tmo2_t_line19    "
			+",    tmo2_line18      "
			+",    tmo2_line19      "
			+") values ("
			+"  @club        "
			+", 	@member      "
			+",    @club_name   "
			+", 	@club_ein    "
			+",    @member_name "
			+",    @ssn         "
			+",    @line5       "
			+",    @line11      "
			+",    @line13a     "
			+",    @line13b     "
			+",    @line5_k1    "
			+",    @line11_k1   "
			+",    @line13a_k1  "
			+",    @line13b_k1  "
			+",    @t_line6     "
			+",    @t_line10    "
			+",    @t_line13    "
			+",    @t_line17    "
			+",    @t_line18    "
			+",    @t_line19    "
			+",    @line18      "
			+",    @line19      "
			+") "
			);
		club.DB.Param(cmd,"@club",club.ID);
		club.DB.Param(cmd,"@member",member);
		// StringFormat gives each string parameter a size: 50 for the two names, 20 for EIN and
		// SSN, and 15 for every amount line.
		club.DB.Param(cmd,"@club_name  ",new StringFormat(50),k1.club_name);
		club.DB.Param(cmd,"@club_ein   ",new StringFormat(20),k1.club_ein);
		club.DB.Param(cmd,"@member_name",new StringFormat(50),k1.member_name);
		club.DB.Param(cmd,"@ssn        ",new StringFormat(20),k1.ssn);
		club.DB.Param(cmd,"@line5      ",new StringFormat(15),k1.line5);
		club.DB.Param(cmd,"@line11     ",new StringFormat(15),k1.line11);
		club.DB.Param(cmd,"@line13a    ",new StringFormat(15),k1.line13a);
		club.DB.Param(cmd,"@line13b    ",new StringFormat(15),k1.line13b);
		club.DB.Param(cmd,"@line5_k1   ",new StringFormat(15),k1.line5_k1);
		club.DB.Param(cmd,"@line11_k1  ",new StringFormat(15),k1.line11_k1);
		club.DB.Param(cmd,"@line13a_k1 ",new StringFormat(15),k1.line13a_k1);
		club.DB.Param(cmd,"@line13b_k1 ",new StringFormat(15),k1.line13b_k1);
		club.DB.Param(cmd,"@t_line6    ",new StringFormat(15),k1.t_line6);
		club.DB.Param(cmd,"@t_line10   ",new StringFormat(15),k1.t_line10);
		club.DB.Param(cmd,"@t_line13   ",new StringFormat(15),k1.t_line13);
		club.DB.Param(cmd,"@t_line17   ",new StringFormat(15),k1.t_line17);
		club.DB.Param(cmd,"@t_line18   ",new StringFormat(15),k1.t_line18);
		club.DB.Param(cmd,"@t_line19   ",new StringFormat(15),k1.t_line19);
		club.DB.Param(cmd,"@line18     ",new StringFormat(15),k1.line18);
		club.DB.Param(cmd,"@line19     ",new StringFormat(15),k1.line19);
		cmd.ExecuteNonQuery();
	}

	/// <summary>
	/// Returns the new header's identity value, or 0 when none could be read, in which case no
	/// partner rows are written.
	/// </summary>
	private int Insert1065_MO(JalmeTro.ClubAccounting.ReportTaxPrinter2005.C1065MO i1065){
		int i1065ID = 0;
		IDbCommand cmd;
		cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX05_MO_1065 ("
			+"       tmo1_club           "
			+",       tmo1_is_amended    "
			+",       tmo1_is_final      "
			+",       tmo1_is_name_change"
			+",       tmo1_c4            "
			+",       tmo1_c5            "
			+",       tmo1_c6            "
			+",       tmo1_c7            "
			+",       tmo1_addition      "
			+",       tmo1_subtraction   "
			+",       tmo1_club_name     "
			+",       tmo1_club_addr1    "
			+",       tmo1_club_addr2    "
			+",       tmo1_club_ein      "
			+",       tmo1_line4         "
			+",       tmo1_line6         "
			+",       tmo1_line10        "
			+",       tmo1_line11        "
			+",       tmo1_line13        "
			+",       tmo1_line17        "
			+",       tmo1_line18        "
			+",       tmo1_line19        "
			+") values ("
			+"      @club           "
			+",       @is_amended     "
			+",       @is_final       "
			+",       @is_name_change "
			+",       @c4             "
			+",       @c5             "
			+",       @c6             "
			+",       @c7             "
			+",       @addition       "
			+",       @subtraction    "
			+", 	   @club_name      "
			+", 	   @club_addr1     "
			+", 	   @club_addr2     "
			+", 	   @club_ein       "
			+",       @line4          "
			+",       @line6          "
			+",       @line10         "
			+",       @line11         "
			+",       @line13         "
			+",       @line17         "
			+",       @line18         "
			+",       @line19         "
			+") "
			);
		club.DB.Param(cmd,"@club",club.ID);
		club.DB.Param(cmd,"@is_amended    ",i1065.is_amended);
		club.DB.Param(cmd,"@is_final      ",i1065.is_final);
		club.DB.Param(cmd,"@is_name_change",i1065.is_name_change);
		club.DB.Param(cmd,"@c4            ",i1065.c4);
		club.DB.Param(cmd,"@c5            ",i1065.c5);
		club.DB.Param(cmd,"@c6            ",i1065.c6);
		club.DB.Param(cmd,"@c7            ",i1065.c7);
		club.DB.Param(cmd,"@addition      ",i1065.addition);
		club.DB.Param(cmd,"@subtraction   ",i1065.subtraction);
		// The club name, address and EIN are sized 100 here, against 50 and 20 for the same kind
		// of values in the K1 insert.
		club.DB.Param(cmd,"@club_name     ",new StringFormat(100),i1065.club_name);
		club.DB.Param(cmd,"@club_addr1    ",new StringFormat(100),i1065.club_addr1);
		club.DB.Param(cmd,"@club_addr2    ",new StringFormat(100),i1065.club_addr2);
		club.DB.Param(cmd,"@club_ein      ",new StringFormat(100),i1065.club_ein);
		club.DB.Param(cmd,"@line4         ",new StringFormat(15),i1065.line4);
		club.DB.Param(cmd,"@line6         ",new StringFormat(15),i1065.line6);
		club.DB.Param(cmd,"@line10        ",new StringFormat(15),i1065.line10);
		club.DB.Param(cmd,"@line11        ",new StringFormat(15),i1065.line11);
		club.DB.Param(cmd,"@line13        ",new StringFormat(15),i1065.line13);
		club.DB.Param(cmd,"@line17        ",new StringFormat(15),i1065.line17);
		club.DB.Param(cmd,"@line18        ",new StringFormat(15),i1065.line18);
		club.DB.Param(cmd,"@line19        ",new StringFormat(15),i1065.line19);
		cmd.ExecuteNonQuery();

		// @@IDENTITY returns the last identity value created on this connection in any scope, so
		// it has to run straight after the header insert. An insert by a trigger in between would
		// change the value it returns.
		using(IDataReader dr1 = club.DB.Cmd("select @@IDENTITY").ExecuteReader()){
			if(dr1.Read()){
				i1065ID = Int32.Parse(dr1[0].ToString());
			}
		}
		// A zero id stops before the attachment insert and leaves the header without partner rows.
		if(i1065ID == 0)
			return 0;

		// The insert command is built once and reused for every partner.
		cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX05_MO_1065_ATT1 ("
			+"    tmo3_club"
			+",    tmo3_line"
			+",    tmo3_name"
			+",    tmo3_resident"
			+", 	tmo3_ssn"
			+", 	tmo3_share"
			+", 	tmo3_adjustment"
			+") values ("
			+"   @club"
			+",    @line"
			+",    @name"
			+",    @resident"
			+", 	@ssn"
			+", 	@share"
			+", 	@adjustment"
			+") "
			);

		for(int i=0; i<i1065.getNumOfPartners(); i++){
			JalmeTro.ClubAccounting.ReportTaxPrinter2005.C1065record_MO p = i1065.getPartner(i);
			// The parameters are cleared on each pass so that the next partner's values replace
			// the previous ones instead of being added under duplicate names.
			cmd.Parameters.Clear();
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@line",i);
			club.DB.Param(cmd,"@name",new StringFormat(50),p.name);
			club.DB.Param(cmd,"@resident",p.resident);
			club.DB.Param(cmd,"@ssn",new StringFormat(15),p.ssn);
			club.DB.Param(cmd,"@share",new StringFormat(15),p.share);
			club.DB.Param(cmd,"@adjustment",new StringFormat(15),p.adjustment);
			cmd.ExecuteNonQuery();
		}

		return i1065ID;
	}

	/// <summary>
	/// Maps each K1 row's member id to a loaded Member by linear search and keeps the K1 row order.
	/// Ids with no matching member are dropped, and repeated ids give repeated entries. The work
	/// grows as K1 rows times members.
	/// </summary>
	public ArrayList MembersWithK1s_MO(){
		IDbCommand cmd;
		IDataReader rdr;
		cmd = club.DB.Cmd("select tmo2_member "
			+" from "+club.DB.Prefix+"ICA_TAX05_MO_K1"
			+" where tmo2_club = @club");
		club.DB.Param(cmd,"@club",club.ID);
		ArrayList members = club.loadAllMembers();
		ArrayList ret = new ArrayList();
		using(rdr = cmd.ExecuteReader()){
			while(rdr.Read()){
				// The (int) cast requires tmo2_member to be a non-null int column.
				int m = (int)rdr["tmo2_member"];
				foreach(Member mem in members){
					if(mem.ID == m){
						ret.Add(mem);
						break;
					}
				}
			}
		}

		return ret;
	}

	/* DONE with Missouri */



	/* Start for New York */




	public void CalculateReportNY(string ClubName, 
			string EIN,
			string Street, string City, string State, string Zip,
			DateTime FoundingDate, bool NewAddress, int C1, bool Amended,
			bool Final, bool y2003, bool y2004,
			string Reason, string TFInterest,
			string GovInterest, Hashtable ssnmembers, 
			Hashtable residents,
			Hashtable residents2,
			Hashtable residents3){

		ReportTaxPrinter2005.C204NY i204;

		IDbCommand cmd;

		// The whole 204 is built in memory before any row is touched, so an exception while
		// computing leaves the stored filing unchanged.
		CalculateReportNY(ClubName, EIN, Street, City, State, Zip,
			FoundingDate, NewAddress, C1, Amended, Final,
			y2003, y2004, Reason, TFInterest, GovInterest,
			ssnmembers, residents, residents2, residents3,
			out i204);

		// The deletes and the inserts are in the transaction, so the old rows are replaced by the
		// header and its partner rows together, or kept.
		using(IDisposable trans = club.DB.BeginTran()){
			// The existing NY rows for this club are deleted before the insert so regenerating
			// replaces the filing instead of adding a second one. The attachment rows are removed
			// before their header.
			cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_NY_204_ATT1"
				+"         where tny2_club = @club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();
			cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_NY_204"
				+"              where tny1_club = @club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();
			// The id that Insert204_NY returns is not checked, so the commit follows even when it
			// is 0 and no partner rows were written.
			Insert204_NY(i204);
			club.DB.CommitTran();
		}
	}

	/// <summary>
	/// Builds the 204 from the form answers and from the club's unit totals, and writes nothing to
	/// the 204 tables. Load is given a fresh C1065 and CSchedD first, and the partner loop
	/// afterwards reads Members and the total-unit fields.
	/// </summary>
	public void CalculateReportNY(string ClubName, 
			string EIN,
			string Street, string City, string State, string Zip,
			DateTime FoundingDate, bool NewAddress, int C1, bool Amended,
			bool Final, bool y2003, bool y2004,
			string Reason, string TFInterest,
			string GovInterest, Hashtable ssnmembers,
			Hashtable residents,
			Hashtable residents2,
			Hashtable residents3,
			out ReportTaxPrinter2005.C204NY i204){

		ReportTaxPrinter2005.C1065 i1065 = new ReportTaxPrinter2005.C1065();
		ReportTaxPrinter2005.CSchedD i1065d = new ReportTaxPrinter2005.CSchedD();

		Load(i1065, i1065d);

		i204 = new ReportTaxPrinter2005.C204NY();

		// C1 picks one of two boxes: 1 checks c1_1, 2 checks c1_2, and any other value leaves both
		// false.
		i204.c1_1 = (C1 == 1);
		i204.c1_2 = (C1 == 2);

		i204.c2_1 = NewAddress;
		// c2_2 is only ever set to true here, for a club founded in 2005. Otherwise it keeps the
		// value a new C204NY starts with.
		if(FoundingDate.Year == 2005)
			i204.c2_2 = true;
		i204.date_started = FoundingDate.ToShortDateString();
		i204.c2_3 = Amended;
		i204.c2_4 = Final;
		i204.reason = Reason;

		// Each year answer fills a yes/no pair, so exactly one box of c3_1/c3_2 and exactly one of
		// c3_3/c3_4 is true.
		i204.c3_1 = y2003;
		i204.c3_2 = (!y2003);
		i204.c3_3 = y2004;
		i204.c3_4 = (!y2004);

		// NumberStyles.Number accepts a sign, thousands separators and a decimal point in the
		// current culture, so "1,250.75" gives 1250.75 under an English culture. Text that fails
		// to parse sets a3 or s3 to 0 without raising an error.
		double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i204.a3);
		double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i204.s3);

		// Partners are added in whatever order Members.Keys yields, and that order becomes their
		// tny2_line numbering when the report is saved.
		foreach(int i in Members.Keys){
			DistMember dw = (DistMember)Members[i];

			// The totals do not depend on the member, so every pass computes the same four values.
			double CAZstart = totalStartUnits;
			double CAZend = totalEndUnits;
			// An end total below 0.003, including a negative one, is treated as zero. The matching
			// end percentage then becomes 0 instead of a share of an almost-empty total.
			if(CAZend < 0.003)
				CAZend = 0;
			double CAZstartA = totalStartUnitsPlusAnnounced;
			double CAZendA = totalEndUnitsPlusAnnounced;
			if(CAZendA < 0.003)
				CAZendA = 0;

			// Each share is the member's units as a percent of the matching total, so 25 end units
			// of a 200-unit total gives endPerc 12.5. A zero total gives 0 rather than dividing by
			// zero.
			double startPerc = CAZstart!=0 ? (100 * dw.StartUnits / CAZstart) : 0;
			double endPerc = CAZend!=0 ? (100 * dw.EndUnits / CAZend) : 0;
			double startPercA = CAZstartA!=0 ? (100 * dw.StartUnitsPlusAnnounced / CAZstartA) : 0;
			double endPercA = CAZendA!=0 ? (100 * dw.EndUnitsPlusAnnounced / CAZendA) : 0;

			// A member is skipped only when all four shares are below 0.00001. Someone who held
			// units at the start but none at the end still gets a line, with endPerc 0.
			if(Math.Abs(startPerc	) < 0.00001 && Math.Abs(endPerc		) < 0.00001 &&
			   Math.Abs(startPercA	) < 0.00001 && Math.Abs(endPercA	) < 0.00001)
				continue;

			// Only the end-of-period percent goes on the form. Address parts are joined with
			// single spaces, so an empty part leaves an extra space. The three ContainsKey results
			// fill the flags that get204_NY reads back from tny2_nys, tny2_nyc and tny2_yonkers,
			// in that order, and a member key missing from a table leaves that flag false.
			i204.addPartner(dw.FirstName + " " + dw.LastName,dw.Street1 + " " + dw.Street2,
					dw.City + " " + dw.State + " " + dw.Zip,dw.SSN,endPerc,residents.ContainsKey(i),residents2.ContainsKey(i),residents3.ContainsKey(i));
		}
		// The club details come straight from the arguments, not from stored data.
		i204.club_name = ClubName;
		i204.club_address = Street;
		i204.club_city = City;
		i204.club_state = State;
		i204.club_zip = Zip;
		i204.club_ein = EIN;
	}

	/// <summary>
	/// Uses the same two-step read as get1065_MO: at most one header row, then the partner rows
	/// ordered by tny2_line. With no header row, the header fields keep their defaults.
	/// </summary>
	public JalmeTro.ClubAccounting.ReportTaxPrinter2005.C204NY get204_NY(){
		IDbCommand cmd;
		IDataReader rdr;
		JalmeTro.ClubAccounting.ReportTaxPrinter2005.C204NY rpt;
		cmd = club.DB.Cmd("select *"
			+" from "+club.DB.Prefix+"ICA_TAX05_NY_204"
			+" where tny1_club = @club");
		club.DB.Param(cmd,"@club",club.ID);
		rpt = new ReportTaxPrinter2005.C204NY();
		using(rdr = cmd.ExecuteReader()){
			if(rdr.Read()){
				rpt.club_name = (string)rdr["tny1_club_name"];
				rpt.club_address = (string)rdr["tny1_club_address"];
				rpt.club_city = (string)rdr["tny1_club_city"];
				rpt.club_state = (string)rdr["tny1_club_state"];
				rpt.club_zip = (string)rdr["tny1_club_zip"];
				rpt.club_ein = (string)rdr["tny1_club_ein"];
				rpt.date_started = (string)rdr["tny1_date_started"];
				rpt.reason = (string)rdr["tny1_reason"];
				rpt.c1_1 = (bool)rdr["tny1_c1_1"];
				rpt.c1_2 = (bool)rdr["tny1_c1_2"];
				rpt.c2_1 = (bool)rdr["tny1_c2_1"];
				rpt.c2_2 = (bool)rdr["tny1_c2_2"];
				rpt.c2_3 = (bool)rdr["tny1_c2_3"];
				rpt.c2_4 = (bool)rdr["tny1_c2_4"];
				rpt.c3_1 = (bool)rdr["tny1_c3_1"];
				rpt.c3_2 = (bool)rdr["tny1_c3_2"];
				rpt.c3_3 = (bool)rdr["tny1_c3_3"];
				rpt.c3_4 = (bool)rdr["tny1_c3_4"];
				// The amounts are stored as decimal and are unboxed as decimal before conversion
				// to double, so the column must be a non-null decimal type or the cast throws.
				rpt.a3 = (double)(decimal)rdr["tny1_a3"];
				rpt.s3 = (double)(decimal)rdr["tny1_s3"];
			}
		}
		cmd = club.DB.Cmd("select *"
			+" from "+club.DB.Prefix+"ICA_TAX05_NY_204_ATT1"
			+" where tny2_club = @club"
			+" order by tny2_line ");
		club.DB.Param(cmd,"@club",club.ID);
		using(rdr = cmd.ExecuteReader()){
			while(rdr.Read()){
				// The argument order matches the order CalculateReportNY passes to addPartner, so
				// the three flags keep their meaning across a save and reload.
				rpt.addPartner((string)rdr["tny2_name"],
					(string)rdr["tny2_address1"],
					(string)rdr["tny2_address2"],
					(string)rdr["tny2_ssn"],
					(double)(decimal)rdr["tny2_percent"],
					(bool)rdr["tny2_nys"],
					(bool)rdr["tny2_nyc"],
					(bool)rdr["tny2_yonkers"]);
			}
		}

		return rpt;
	}

	/// <summary>
	/// Returns true when at least one 204 header row exists for the club. Partner rows alone do not
	/// count.
	/// </summary>
	public bool AlreadyGenerated_NY(){
		IDbCommand cmd;
		IDataReader rdr;
		cmd = club.DB.Cmd("select *"
			+" from "+club.DB.Prefix+"ICA_TAX05_NY_204"
			+" where tny1_club = @club");
		club.DB.Param(cmd,"@club",club.ID);
		using(rdr = cmd.ExecuteReader()){
			if(rdr.Read())
				return true;
		}
		return false;
	}

	private int Insert204_NY(ReportTaxPrinter2005.C204NY i204){
		int i204ID = 0;
		IDbCommand cmd;
		cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX05_NY_204 ("
			+"       tny1_club           "
			+",       tny1_club_name   "
			+",       tny1_club_address"
			+",       tny1_club_city   "
			+",       tny1_club_state  "
			+",       tny1_club_zip    "
			+",       tny1_club_ein    "
			+",       tny1_date_started"
			+",       tny1_reason      "
			+",       tny1_c1_1        "
			+",       tny1_c1_2        "
			+",       tny1_c2_1        "
			+",       tny1_c2_2        "
			+",       tny1_c2_3        "
			+",       tny1_c2_4        "
			+",       tny1_c3_1        "
			+",       tny1_c3_2        "
			+",       tny1_c3_3        "
			+",       tny1_c3_4        "
			+",       tny1_a3          "
			+",       tny1_s3          "
			+") values ("
			+"      @club           "
			+",       @club_name   "
			+",       @club_address"
			+",       @club_city   "
			+",       @club_state  "
			+",       @club_zip    "
			+",       @club_ein    "
			+",       @date_started"
			+",       @reason      "
			+",       @c1_1        "
			+", 	   @c1_2        "
			+", 	   @c2_1        "
			+", 	   @c2_2        "
			+", 	   @c2_3        "
			+",       @c2_4        "
			+",       @c3_1        "
			+",       @c3_2        "
			+",       @c3_3        "
			+",       @c3_4        "
			+",       @a3          "
			+",       @s3          "
			+") "
			);
		club.DB.Param(cmd,"@club",club.ID);
		club.DB.Param(cmd,"@club_name   ",new StringFormat(100),i204.club_name);
		club.DB.Param(cmd,"@club_address",new StringFormat(100),i204.club_address);
		club.DB.Param(cmd,"@club_city   ",new StringFormat(100),i204.club_city);
		club.DB.Param(cmd,"@club_state  ",new StringFormat(10),i204.club_state);
		club.DB.Param(cmd,"@club_zip    ",new StringFormat(10),i204.club_zip);
		club.DB.Param(cmd,"@club_ein    ",new StringFormat(20),i204.club_ein);
		club.DB.Param(cmd,"@date_started",new StringFormat(20),i204.date_started);
		club.DB.Param(cmd,"@reason      ",new StringFormat(100),i204.reason);
		club.DB.Param(cmd,"@c1_1        ",i204.c1_1);
		club.DB.Param(cmd,"@c1_2        ",i204.c1_2);
		club.DB.Param(cmd,"@c2_1        ",i204.c2_1);
		club.DB.Param(cmd,"@c2_2        ",i204.c2_2);
		club.DB.Param(cmd,"@c2_3        ",i204.c2_3);
		club.DB.Param(cmd,"@c2_4        ",i204.c2_4);
		club.DB.Param(cmd,"@c3_1        ",i204.c3_1);
		club.DB.Param(cmd,"@c3_2        ",i204.c3_2);
		club.DB.Param(cmd,"@c3_3        ",i204.c3_3);
		club.DB.Param(cmd,"@c3_4        ",i204.c3_4);
		// The doubles are converted to decimal for the (19,6) parameter. That conversion throws
		// OverflowException for NaN, infinities or values outside decimal's range.
		club.DB.Param(cmd,"@a3          ",new DecimalFormat(19,6),(decimal)i204.a3);
		club.DB.Param(cmd,"@s3          ",new DecimalFormat(19,6),(decimal)i204.s3);
		cmd.ExecuteNonQuery();

		using(IDataReader dr1 = club.DB.Cmd("select @@IDENTITY").ExecuteReader()){
			if(dr1.Read()){
				i204ID = Int32.Parse(dr1[0].ToString());
			}
		}
		if(i204ID == 0)
			return 0;

		// The insert command is built once for all partners, with the parameters cleared and
		// re-added on each pass of the loop.
		cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX05_NY_204_ATT1 ("
		+"    tny2_club"
		+",         tny2_line"
		+",         tny2_name"
		+",         tny2_address1"
		+",     tny2_address2"
		+", 	tny2_ssn"
		+",       	tny2_percent"
		+",   	tny2_nys"
		+",       	tny2_nyc"
		+",         tny2_yonkers"
		+"   ) values ("
		+"   @club"
		+",             @line"
		+",             @name"
		+",             @address1"
		+",      	@address2"
		+",      	@ssn"
		+",           	@percent"
		+",       	@nys"
		+",           	@nyc"
		+",           	@yonkers"
		+"       )"
		);
		

		for(int i=0; i<i204.getNumOfPartners(); i++){
			ReportTaxPrinter2005.C204record_NY k1 = i204.getPartner(i);
			cmd.Parameters.Clear();
			club.DB.Param(cmd,"@club",club.ID);
			// tny2_line is the partner's index in i204, so the Members.Keys order used when
			// building the report is the order get204_NY restores.
			club.DB.Param(cmd,"@line",i);
			club.DB.Param(cmd,"@name",new StringFormat(100),k1.name);
			club.DB.Param(cmd,"@address1",new StringFormat(100),k1.address1);
			club.DB.Param(cmd,"@address2",new StringFormat(100),k1.address2);
			club.DB.Param(cmd,"@ssn",new StringFormat(20),k1.ssn);
			// percent uses the same (19,6) decimal format as a3 and s3, and get204_NY reverses it
			// with a (double)(decimal) cast.
			club.DB.Param(cmd,"@percent",new DecimalFormat(19,6),(decimal)k1.percent);
			club.DB.Param(cmd,"@nys",k1.nys);
			club.DB.Param(cmd,"@nyc",k1.nyc);
			club.DB.Param(cmd,"@yonkers",k1.yonkers);
			cmd.ExecuteNonQuery();
		}

		return i204ID;
	}


	/* Start for Massachusetts */


	public bool CalculateReportMA(string ClubName, 
			string EIN,
			string Street, string City, string State, string Zip,
			bool Amended, bool Final, bool Initial, bool NameChange,
			bool AddressChange, string MAInterest, string GovInterest, string NonMAInterest, 
			Hashtable ssnmembers, Hashtable residents){
		JalmeTro.ClubAccounting.ReportTaxPrinter2005.CF3MA i3;
		ArrayList k1s = new ArrayList();

		IDbCommand cmd;

		// The computation runs before the transaction begins. Its bool result is kept and returned
		// after the rows are written.
		bool ret = CalculateReportMA(ClubName,EIN,Street,City,State,Zip,
				Amended,Final,Initial,NameChange,AddressChange,
				MAInterest,GovInterest,NonMAInterest,ssnmembers,residents,
				out i3,out k1s);

		// The old K1 rows and F3 header are deleted, and the new F3 header and every K1 inserted,
		// in one transaction. The return value of CalculateReportMA is passed on whether or not
		// anything was inserted.
		using(IDisposable trans = club.DB.BeginTran()){
			cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MA_K1"
				+"               where tma2_club = @club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();
			cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX05_MA_F3"
				+"               where tma1_club = @club");
			club.DB.Param(cmd,"@club",club.ID);
			cmd.ExecuteNonQuery();
			InsertF3_MA(i3);
			// Every K1 in the list is inserted after the F3 header, inside the same transaction,
			// so a failed K1 insert happens before CommitTran is reached.
			foreach(JalmeTro.ClubAccounting.ReportTaxPrinter2005.CK1_MA k1 in k1s){
				InsertK1_MA(k1);
			}
			club.DB.CommitTran();
		}

		return ret;
	}
}
}
