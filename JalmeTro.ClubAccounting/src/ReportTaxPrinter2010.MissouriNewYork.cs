/*
 * Builds and stores a club's Missouri partnership return and New York 204 return, and reads the
 * Missouri data back. Every query is limited to the current club's ID. Insert1065_MO writes the
 * Missouri header and then numbers each partner row from zero, and get1065_MO reads those rows
 * back in that order. For New York, the overload with the out parameter computes a C204NY in
 * memory from the club's distribution totals and each member's allocations. The other overload
 * then swaps that result for the stored return inside one transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2010: Report {
		

		/// <summary>
		/// Fills a fresh C1065MO from the first header row for the club, then adds the partner
		/// attachment rows. With no header row, the header fields keep whatever defaults the
		/// C1065MO constructor sets. Each column must be non-null, because casting a DBNull value
		/// to bool or string throws.
		/// </summary>
		public C1065MO get1065_MO () {
			IDbCommand cmd = club.DB.Cmd (
			      "select * " +
			      "  from " + club.DB.Prefix + "ICA_TAX10_MO_1065 " +
			      "  where tmo1_club =      @club"
			);
			club.DB.Param (cmd, "@club", club.ID);
			C1065MO result = new C1065MO ();

			using (IDataReader reader = cmd.ExecuteReader ()) {
				if (reader.Read ()) {
					result.is_amended		= (bool)		reader["tmo1_is_amended"];
					result.is_final			= (bool)		reader["tmo1_is_final"];
					result.is_name_change	= (bool)		reader["tmo1_is_name_change"];
					result.c4				= (bool)		reader["tmo1_c4"];
					result.c5				= (bool)		reader["tmo1_c5"];
					result.c6				= (bool)		reader["tmo1_c6"];
					result.c7				= (bool)		reader["tmo1_c7"];
					result.addition			= (bool)		reader["tmo1_addition"];
					result.subtraction		= (bool)		reader["tmo1_subtraction"];
					result.club_name		= (string)		reader["tmo1_club_name"];
					result.club_addr1		= (string)		reader["tmo1_club_addr1"];
					result.club_addr2		= (string)		reader["tmo1_club_addr2"];
					result.club_ein			= (string)		reader["tmo1_club_ein"];
					result.line4			= (string)		reader["tmo1_line4"];
					result.line6			= (string)		reader["tmo1_line6"];
					result.line10			= (string)		reader["tmo1_line10"];
					result.line11			= (string)		reader["tmo1_line11"];
					result.line13			= (string)		reader["tmo1_line13"];
					result.line17			= (string)		reader["tmo1_line17"];
					result.line18			= (string)		reader["tmo1_line18"];
					result.line19			= (string)		reader["tmo1_line19"];
				}
			}
			// Partner rows are read even when no header row was found. Ordering by tmo3_line adds
			// them in the order Insert1065_MO numbered them (0, 1, 2 and so on), so partner
			// indexes match the ones that were written.
			cmd = club.DB.Cmd (
			      "select * " +
			      "  from " + club.DB.Prefix + "ICA_TAX10_MO_1065_ATT1 " +
			      "  where tmo3_club =      @club " +
			      "  order by tmo3_line "
			);
			club.DB.Param (cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader ()) {
				while (reader.Read ()) {
					result.addPartner(
						(string)		reader["tmo3_name"],
						(bool)			reader["tmo3_resident"],
						(string)		reader["tmo3_ssn"],
						(string)		reader["tmo3_share"],
						(string)		reader["tmo3_adjustment"]
					);
				}
			}
			return result;
		}

		/// <summary>
		/// Only the header table is checked, so attachment rows alone do not count as a generated
		/// return. The method returns true as soon as one row is read.
		/// </summary>
		public bool AlreadyGenerated_MO() {
			IDbCommand cmd = club.DB.Cmd (
			      "select * " +
			      "  from " + club.DB.Prefix + "ICA_TAX10_MO_1065 " +
			      "  where tmo1_club =      @club"
			);
			club.DB.Param (cmd, "@club", club.ID);
			using (IDataReader reader = cmd.ExecuteReader ()) {
				if (reader.Read ())  {
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Writes exactly one K-1 row for the given member. Nothing here removes an earlier row for
		/// the same club and member, so the caller decides whether duplicates can arise.
		/// MembersWithK1s_MO would then list that member once per row.
		/// </summary>
		private void InsertK1_MO(CNRP_MO k1) {
			int memId = k1.memId;
			               

			IDbCommand cmd = club.DB.Cmd (
			     "insert into " + club.DB.Prefix + "ICA_TAX10_MO_K1 ( " +
				    "	tmo2_club         , " +
				    "	tmo2_member       , " +
				    "   tmo2_club_name   , " +
				    "   tmo2_club_ein    , " +
				    "   tmo2_member_name , " +
				    "   tmo2_ssn         , " +
				    "	tmo2_line5       , " +
				    "	tmo2_line11      , " +
				    "	tmo2_line13a     , " +
				    "	tmo2_line13b     , " +
                    "	tmo2_line5_k1    , " +
				    "	tmo2_line11_k1   , " +
				    "	tmo2_line13a_k1  , " +
				    "	tmo2_line13b_k1  , " +
				    "	tmo2_t_line6     , " +
				    "	tmo2_t_line10    , " +
				    "	tmo2_t_line13    , " +
                    "	tmo2_t_line17    , " +
                    "	tmo2_t_line18    , " +
                    "   tmo2_t_line19    , " +
				    "	tmo2_line18      , " +
				    "	tmo2_line19      ) " +
				    "values ( " +
				    "	@club        , " +
				    "	@member      , " +
				    "   @club_name   , " +
				    "   @club_ein    , " +
				    "   @member_name , " +
				    "   @ssn         , " +
				    "	@line5       , " +
				    "	@line11      , " +
				    "	@line13a     , " +
				    "	@line13b     , " +
                    "	@line5_k1    , " +
				    "	@line11_k1   , " +
				    "	@line13a_k1  , " +
				    "	@line13b_k1  , " +
				    "	@t_line6     , " +
				    "	@t_line10    , " +
				    "	@t_line13    , " +
                    "	@t_line17    , " +
                    "	@t_line18    , " +
                    "   @t_line19    , " +
				    "	@line18      , " +
				    "	@line19      ) "
			);
			// The club and member IDs are passed without a StringFormat, while each text field is
			// given one with a per-field number.
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@member", memId);
			club.DB.Param (cmd, "@club_name  ",	    new StringFormat (50), k1.club_name);
			club.DB.Param (cmd, "@club_ein   ",	    new StringFormat (20), k1.club_ein);
			club.DB.Param (cmd, "@member_name",     new StringFormat (50), k1.member_name);
			club.DB.Param (cmd, "@ssn        ",     new StringFormat (20), k1.ssn);
			club.DB.Param (cmd, "@line5      ",     new StringFormat (15), k1.line5);
			club.DB.Param (cmd, "@line11     ",     new StringFormat (15), k1.line11);
			club.DB.Param (cmd, "@line13a    ",     new StringFormat (15), k1.line13a);
			club.DB.Param (cmd, "@line13b    ",     new StringFormat (15), k1.line13b);
			club.DB.Param (cmd, "@line5_k1   ",     new StringFormat (15), k1.line5_k1);
			club.DB.Param (cmd, "@line11_k1  ",     new StringFormat (15), k1.line11_k1);
			club.DB.Param (cmd, "@line13a_k1 ",     new StringFormat (15), k1.line13a_k1);
			club.DB.Param (cmd, "@line13b_k1 ",     new StringFormat (15), k1.line13b_k1);
			club.DB.Param (cmd, "@t_line6    ",	    new StringFormat (15), k1.t_line6);
			club.DB.Param (cmd, "@t_line10   ",     new StringFormat (15), k1.t_line10);
			club.DB.Param (cmd, "@t_line13   ",     new StringFormat (15), k1.t_line13);
			club.DB.Param (cmd, "@t_line17   ",     new StringFormat (15), k1.t_line17);
			club.DB.Param (cmd, "@t_line18   ",     new StringFormat (15), k1.t_line18);
			club.DB.Param (cmd, "@t_line19   ",     new StringFormat (15), k1.t_line19);
			club.DB.Param (cmd, "@line18     ",     new StringFormat (15), k1.line18);
			club.DB.Param (cmd, "@line19     ",     new StringFormat (15), k1.line19);
			cmd.ExecuteNonQuery();
		}


		/// <summary>
		/// Writes the Missouri header, reads back its identity value, and only then writes the
		/// partner rows. It returns that identity, or 0 when none could be read.
		/// </summary>
		private int Insert1065_MO(C1065MO i1065) {
			int id = 0;
			IDbCommand cmd = club.DB.Cmd (
			     "insert into " + club.DB.Prefix + "ICA_TAX10_MO_1065 ( " +
				    "   tmo1_club           , " +
				    "   tmo1_is_amended    , " +
				    "   tmo1_is_final      , " +
				    "   tmo1_is_name_change, " +
				    "   tmo1_c4            , " +
				    "   tmo1_c5            , " +
				    "   tmo1_c6            , " +
				    "   tmo1_c7            , " +
				    "   tmo1_addition      , " +
				    "   tmo1_subtraction   , " +
				    "   tmo1_club_name     , " +
				    "   tmo1_club_addr1    , " +
				    "   tmo1_club_addr2    , " +
				    "   tmo1_club_ein      , " +
				    "   tmo1_line4         , " +
				    "   tmo1_line6         , " +
				    "   tmo1_line10        , " +
				    "   tmo1_line11        , " +
				    "   tmo1_line13        , " +
				    "   tmo1_line17        , " +
				    "   tmo1_line18        , " +
				    "   tmo1_line19        ) " +
				    "values ( " +
				    "   @club           , " +
				    "   @is_amended     , " +
				    "   @is_final       , " +
				    "   @is_name_change , " +
				    "   @c4             , " +
				    "   @c5             , " +
				    "   @c6             , " +
				    "   @c7             , " +
				    "   @addition       , " +
				    "   @subtraction    , " +
				    "   @club_name      , " +
				    "   @club_addr1     , " +
				    "   @club_addr2     , " +
				    "   @club_ein       , " +
				    "   @line4          , " +
				    "   @line6          , " +
				    "   @line10         , " +
				    "   @line11         , " +
				    "   @line13         , " +
				    "   @line17         , " +
				    "   @line18         , " +
				    "   @line19         ) "
			);
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@is_amended    ", 				i1065.is_amended);
			club.DB.Param (cmd, "@is_final      ",				i1065.is_final);
			club.DB.Param (cmd, "@is_name_change",				i1065.is_name_change);
			club.DB.Param (cmd, "@c4            ",				i1065.c4);
			club.DB.Param (cmd, "@c5            ",				i1065.c5);
			club.DB.Param (cmd, "@c6            ",				i1065.c6);
			club.DB.Param (cmd, "@c7            ",				i1065.c7);
			club.DB.Param (cmd, "@addition      ",				i1065.addition);
			club.DB.Param (cmd, "@subtraction   ",				i1065.subtraction);
			club.DB.Param (cmd, "@club_name     ",				new StringFormat(100), i1065.club_name);
			club.DB.Param (cmd, "@club_addr1    ",				new StringFormat(100), i1065.club_addr1);
			club.DB.Param (cmd, "@club_addr2    ",				new StringFormat(100), i1065.club_addr2);
			club.DB.Param (cmd, "@club_ein      ",				new StringFormat(100), i1065.club_ein);
			club.DB.Param (cmd, "@line4         ",				new StringFormat (15), i1065.line4);
			club.DB.Param (cmd, "@line6         ",				new StringFormat (15), i1065.line6);
			club.DB.Param (cmd, "@line10        ",				new StringFormat (15), i1065.line10);
			club.DB.Param (cmd, "@line11        ",				new StringFormat (15), i1065.line11);
			club.DB.Param (cmd, "@line13        ",				new StringFormat (15), i1065.line13);
			club.DB.Param (cmd, "@line17        ",				new StringFormat (15), i1065.line17);
			club.DB.Param (cmd, "@line18        ",				new StringFormat (15), i1065.line18);
			club.DB.Param (cmd, "@line19        ",				new StringFormat (15), i1065.line19);
			cmd.ExecuteNonQuery();

			// The identity comes from a separate "select @@IDENTITY" command. It is parsed from
			// its text form, so a non-integer value would make int.Parse throw.
			using (IDataReader rd = club.DB.Cmd ("select @@IDENTITY").ExecuteReader ()) {
				if (rd.Read ()) {
					id = int.Parse (rd[0].ToString ());
				}
			}

			// With no identity or an identity of 0, the method stops here, so no partner rows are
			// written for that header.
			if (id == 0) {
				return 0;
			}
			
			cmd = club.DB.Cmd (
			     "insert into " + club.DB.Prefix + "ICA_TAX10_MO_1065_ATT1 ( " +
				    "   tmo3_club, " +
				    "   tmo3_line, " +
				    "   tmo3_name, " +
				    "   tmo3_resident, " +
				    "	tmo3_ssn, " +
				    "	tmo3_share, " +
				    "	tmo3_adjustment) " +
				    "values ( " +
				    "   @club, " +
				    "   @line, " +
				    "   @name, " +
				    "   @resident, " +
				    "	@ssn, " +
				    "	@share, " +
				    "	@adjustment) "
			);
			// One command is reused for every partner. The parameters are cleared each time,
			// because adding them again without clearing would leave duplicate names on the
			// command. The loop index k becomes tmo3_line, which get1065_MO sorts by.
			for (int k = 0; k < i1065.getNumOfPartners() ; k++) {
				C1065record_MO record = i1065.getPartner(k);
				cmd.Parameters.Clear();
				club.DB.Param (cmd, "@club", club.ID);
				club.DB.Param (cmd, "@line", k);
				club.DB.Param (cmd, "@name", new StringFormat(50), record.name);
				club.DB.Param (cmd, "@resident", record.resident);
				club.DB.Param (cmd, "@ssn", new StringFormat(15), record.ssn);
				club.DB.Param (cmd, "@share", new StringFormat(15), record.share);
				club.DB.Param (cmd, "@adjustment", new StringFormat(15), record.adjustment);
				cmd.ExecuteNonQuery();
			}
			return id;
		}

		/// <summary>
		/// Returns Member objects for the club's K-1 rows, in the order the reader yields them.
		/// Each row is matched against the full member list by a linear scan (rows × members). A
		/// row whose member ID is not in that list is skipped, and repeated rows add the same
		/// member again.
		/// </summary>
		public ArrayList MembersWithK1s_MO () {

			IDbCommand cmd = club.DB.Cmd (
			      "select tmo2_member " +
			      "  from " + club.DB.Prefix + "ICA_TAX10_MO_K1 " +
			      "  where tmo2_club =      @club"
			);
			club.DB.Param (cmd, "@club", club.ID);

			ArrayList members = club.loadAllMembers();
			ArrayList result = new ArrayList();

			using (IDataReader reader = cmd.ExecuteReader ()) {
				while (reader.Read ()) {
					int id = (int)reader["tmo2_member"];
					foreach(Member mem in members) {
						if (mem.ID == id) {
							result.Add(mem);
							break;
						}
					}

				}
			}
			return result;
		}

		/// <summary>
		/// Builds a scan line: the form ID padded or cut to 10 characters, two spaces, the tax ID
		/// padded or cut to 9, two spaces, and one check digit. Dashes are removed before
		/// measuring. Both IDs must be non-null, since Replace is called on them.
		/// </summary>
		private string	ScanLineNY(string form_id, string tax_id) {
			tax_id  = tax_id.Replace("-", "");
			form_id = form_id.Replace("-", "");
			int i;
			// A form ID longer than 10 keeps its first 10 characters, and a shorter one is
			// left-padded with zeros; for example "123" becomes "0000000123".
			if (form_id.Length > 10) {
				form_id = form_id.Substring(0, 10);
			} 
			else if (form_id.Length < 10) {
				int len = form_id.Length;
				for (i = 0; i < (10 - len); i++) {
					form_id = "0" + form_id;
				}
			}
			if (tax_id.Length > 9) {
				tax_id = tax_id.Substring(0, 9);
			} 
			else if (tax_id.Length < 9) {
				int len = tax_id.Length;
				for (i = 0; i < (9 - len); i++) {
					tax_id = "0" + tax_id;
				}
			}
			int sum = 0;
			// Each digit is weighted by its 1-based position, and non-digit characters add
			// nothing. For "12-3456789" the cleaned ID is "123456789", so the sum is 1×1 + 2×2 + …
			// + 9×9 = 285.
			for (int j = 0; j < tax_id.Length; j++) {
				int t = 0;
				if (int.TryParse(tax_id[j].ToString(), out t)) {
					sum = sum + t * (j + 1);
				}
			}

			int rem = 0;
			Math.DivRem(sum, 9, out rem);
			// The sum is never negative, so the remainder is 0 to 8 and the check digit is 1 to 9.
			// For 285 the remainder is 6, which gives a check of 3.
			int check = 9 - rem;
			string result = form_id + "  " + tax_id + "  " + check;
			return result;
		}
		/// <summary>
		/// Computes the New York return first, outside any transaction. Only the deletes and the
		/// insert run inside the transaction.
		/// </summary>
		public void CalculateReportNY(
				  string ClubName, string EIN, 
				  string Street, string City, string State, string Zip, 
				  DateTime FoundingDate, bool NewAddress, 
				  int C1, bool Amended, bool Final, 
				  bool y2003, bool y2004, string Reason,
				  bool Audit,
				  string TFInterest, string GovInterest,
				  Hashtable ssnmembers,
				  Hashtable residents,
                  Hashtable residents2,
                  Hashtable residents3,
				  Hashtable partner_status
		) {

			C204NY i204;
			
			// The y2003 and y2004 flags are passed by position, so they land in the other
			// overload's y2005 and y2006 parameters.
			CalculateReportNY(
						ClubName, EIN, 
						Street, City, State, Zip, 
						FoundingDate, NewAddress, 
						C1, Amended, Final, 
						y2003, y2004, Reason,
						Audit,
						TFInterest, GovInterest,
						ssnmembers,
						residents,
						residents2,
                        residents3,
						partner_status,
						out i204
				);
			// The deletes and the insert of the new return are inside the transaction.
			using (club.DB.BeginTran()) {
				// Old NY rows are deleted before the new rows are written so each club keeps one
				// return. The attachment rows go first because they belong to the 204 row. These
				// deletes run inside the transaction that writes the new rows.
				IDbCommand cmd = club.DB.Cmd (
						  "delete from " + club.DB.Prefix + "ICA_TAX10_NY_204_ATT1 " +
						  "        where tny2_club =      @club"
				);
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd (
						  "delete from " + club.DB.Prefix + "ICA_TAX10_NY_204 " +
						  "        where tny1_club =      @club"
				);
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				Insert204_NY(i204);
				// The commit is reached only after both deletes and Insert204_NY have returned
				// without throwing.
				club.DB.CommitTran();
			}
		}
		/// <summary>
		/// Fills the out parameter with a complete C204NY and writes nothing to the database. It
		/// reads the distribution totals, the member allocations, the Members table and the unit
		/// totals available to the report. The per-member loop also sets the club-level fields
		/// lineJ, line106f_1, line106f_2 and one of line106b_1 or line106b_2.
		/// </summary>
		public void CalculateReportNY(
				  string ClubName, string EIN, 
				  string Street, string City, string State, string Zip, 
				  DateTime FoundingDate, bool NewAddress, 
				  int C1, bool Amended, bool Final, 
				  bool y2005, bool y2006, string Reason,
				  bool Audit,
				  string TFInterest, string GovInterest,
				  Hashtable ssnmembers,
				  Hashtable residents,
                  Hashtable residents2,
                  Hashtable residents3,
				  Hashtable partner_status,
				  out C204NY i204) {

			C1065 i1065 = new C1065();
			CSchedD iSchD = new CSchedD();
			Load(i1065, iSchD);

			i204 = new C204NY();
			// Exactly one of the five boxes is checked when C1 is between 1 and 5; for example C1
			// = 3 sets only c1_3. Any other value leaves all five unchecked.
			i204.c1_1 = (C1 == 1);
			i204.c1_2 = (C1 == 2);
			i204.c1_3 = (C1 == 3);
			i204.c1_4 = (C1 == 4);
			i204.c1_5 = (C1 == 5);

			i204.c2_1 = NewAddress;
			// c2_2 is set only when the founding year is 2010, and is otherwise left at its
			// default. The date is written with literal dashes, so 5 March 2010 becomes
			// "03-05-2010".
			if (FoundingDate.Year == 2010)
				i204.c2_2 = true;
			i204.date_started = FoundingDate.ToString("MM-dd-yyyy");
			i204.c2_3 = Amended;
			i204.c2_4 = Final;

			i204.reason = Reason;

			// Each year flag fills a yes/no pair, so exactly one box in each pair is checked.
			i204.c3_1 = y2005;
			i204.c3_2 = !y2005;
			i204.c3_3 = y2006;
			i204.c3_4 = !y2006;

			double d;
			// TryParse uses the current culture and sets d to 0 when the text cannot be parsed.
			// Unparsable or empty input therefore leaves the amount at 0, and the form label and
			// count blank. Because d is overwritten on every call, the first value never carries
			// over into line109a.
			double.TryParse(TFInterest, NumberStyles.Number, null, out d);
			i204.line107a = d;
			i204.line107b = (i204.line107a != 0) ? "TF-1120A" : "";
			i204.line107_num = (i204.line107a != 0) ? "3" : "";
			i204.line108 = i204.line107a;
			double.TryParse(GovInterest, NumberStyles.Number, null, out d);
			i204.line109a = d;
			i204.line109b = (i204.line109a != 0) ? "IT-141" : "";
			i204.line109_num = (i204.line109a != 0) ? "3" : "";
			i204.line110 = i204.line109a;

			i204.lineL = IsThereAWithdrawalThisYear();
			i204.lineN = Audit;

			// These are club-wide totals for each distribution type, and each form line below
			// takes one of them directly or as a sum.
			double interestTotal = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividendTotal = (
					       GetDistributionTotal(TAccount.DIST_DIVIDEND)
					       + GetDistributionTotal(TAccount.DIST_MMDIVIDEND)
			);
#pragma warning disable 168
			double qdividendTotal = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
#pragma warning restore 168
			double STCGTotal = GetDistributionTotal(TAccount.DIST_US_STCG);
			double LTCGTotal = GetDistributionTotal(TAccount.DIST_US_LTCG);
#pragma warning disable 168
			double STCG55Total = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double LTCG55Total = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double FTCGTotal = GetDistributionTotal(TAccount.DIST_US_5YCG);
#pragma warning restore 168
			// Charity and expense totals are negated before use, so line99 holds the negated sum;
			// for example, totals of -100 and -50 give 150.
			double charityTotal = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double incomeTotal = GetDistributionTotal(TAccount.DIST_INCOME);
			double expenseTotal = -GetDistributionTotal(TAccount.DIST_EXPENSE);
#pragma warning disable 168
			double foreignTaxTotal = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
#pragma warning restore 168
			double taxFreeInterestTotal = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double nodeductTotal = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			// For example, totalDistributed 1000 with 30 non-deductible and 70 tax-free interest
			// gives 900. This value goes to line106 and later to line106b_1 or line106b_2.
			double taxableTaxFreeInterestTotal = totalDistributed - nodeductTotal - taxFreeInterestTotal;

			i204.line91 = interestTotal;
			i204.line92 = dividendTotal;
			i204.line94 = STCGTotal;
			i204.line95 = LTCGTotal;
			i204.line97 = incomeTotal;
			i204.line99 = charityTotal + expenseTotal;
			i204.line102 = taxFreeInterestTotal + nodeductTotal;
			i204.line103 = TotalCashWithdrawn;
			i204.line104 = TotalStockWithdrawn;
			i204.line106 = taxableTaxFreeInterestTotal;

			// Each page's scan line pairs a fixed form ID with the club EIN.
			i204.p1_scan_line	= ScanLineNY("2041071248", EIN);
			i204.p2_scan_line	= ScanLineNY("2042071248", EIN);
			i204.p3_scan_line	= ScanLineNY("2043071248", EIN);
			i204.p4_scan_line	= ScanLineNY("2044071248", EIN);
			i204.p5_scan_line	= ScanLineNY("2045071248", EIN);
			i204.p6_scan_line	= ScanLineNY("2046071248", EIN);
			i204.p7_scan_line	= ScanLineNY("2047071248", EIN);
			i204.p8_scan_line	= ScanLineNY("2048071248", EIN);
			i204.patt_scan_line	= ScanLineNY("2441071248", EIN);

			int nResCount=0;
			int nNonCount=0;
			// Builds one partner record per member in Members. Members whose percentages are all
			// near zero and who have no allocations are skipped.
			foreach (int memId in Members.Keys) {
				DistMember rec = (DistMember) Members[memId];

				// A blank SSN is filled from ssnmembers. This changes the shared DistMember record
				// as well as the partner record built from it.
				if (rec.SSN == "" && ssnmembers.ContainsKey (memId)) {
					rec.SSN = (string) ssnmembers [memId];
				}

				// End totals below 0.003, including any negative value, are treated as zero. The
				// matching percentages then become 0 instead of being divided by a tiny remainder;
				// for example, a total of 0.002 gives an end percent of 0.
				double endUnits			= totalEndUnits;
				if (endUnits < 0.003) 
					endUnits = 0;
				double endUnitsPlus		= totalEndUnitsPlusAnnounced;
				if (endUnitsPlus < 0.003) 
					endUnitsPlus = 0;

				// Percentages run on a 0–100 scale, and a zero total gives 0 rather than a
				// division error. For example, 25 of 200 start units gives 12.5.
				double startPercent		= (totalStartUnits           != 0) ? 100 * rec.StartUnits           / totalStartUnits           : 0;
				double endPercent		= (endUnits                  != 0) ? 100 * rec.EndUnits             / endUnits                  : 0;
				double endPercentPlus	= (endUnitsPlus              != 0) ? 100 * rec.EndUnitsPlusAnnounced/ endUnitsPlus              : 0;
				double startPercentPlus	= (totalStartUnitsPlusAnnounced != 0) ? 100 * rec.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnounced : 0;

				if (Math.Abs (startPercent)     < 0.00001 && Math.Abs (endPercent)     < 0.00001 
					&& Math.Abs (startPercentPlus) < 0.00001 && Math.Abs (endPercentPlus) < 0.00001 
					&& !MemberHasAllocations (memId)) {
					continue;
				}

				C204record_NY rec2 = new C204record_NY();

				rec2.id				= memId;
				rec2.name           = rec.FirstName + " " + rec.LastName;
				rec2.address1       = rec.Street1 + " " + rec.Street2;
				rec2.city           = rec.City;
				rec2.state          = rec.State;
				rec2.zip            = rec.Zip;
				rec2.ssn            = rec.SSN;


				rec2.percent      	= endPercent;
				// Each residents table maps a member to "1" for a full-year resident or "2" for a
				// part-year resident. A member with no key in residents or residents3 is marked
				// nonresident for that jurisdiction. A key with any other value sets none of that
				// jurisdiction's flags.
				rec2.nys_full     	= residents.Contains(memId) && residents[memId].ToString() == "1";
				rec2.nyc_full     	= residents2.Contains(memId) && residents2[memId].ToString() == "1";
				rec2.yonkers_full   = residents3.Contains(memId) && residents3[memId].ToString() == "1";
				rec2.nys_part    	= residents.Contains(memId) && residents[memId].ToString() == "2";
				rec2.nyc_part   	= residents2.Contains(memId) && residents2[memId].ToString() == "2";
				rec2.yonkers_part   = residents3.Contains(memId) && residents3[memId].ToString() == "2";
				rec2.nys_nonres     = !residents.Contains(memId);
				rec2.yonkers_nonres = !residents3.Contains(memId);
				
				// A member is final when the end-plus-announced percent rounds to 0.00; for
				// example, 0.004 rounds to 0. lineG always matches final.
				rec2.final         	= Math.Round (endPercentPlus, 2) == 0;
				rec2.amended       	= Amended;
				rec2.lineG			= rec2.final;

				// The beginning-of-year and end-of-year shares are kept to four decimals. The
				// first two fields of each set hold the same plain percent, and the third holds
				// the plus-announced percent.
				rec2.d1_1          	= Math.Round (startPercent, 4);
				rec2.d1_2          	= Math.Round (startPercent, 4);
				rec2.d1_3          	= Math.Round (startPercentPlus, 4);

				rec2.d2_1          	= Math.Round (endPercent, 4);
				rec2.d2_2          	= Math.Round (endPercent, 4);
				rec2.d2_3          	= Math.Round (endPercentPlus, 4);

				double interestMem 		= GetMemberAllocation (memId, TAccount.DIST_INTEREST);
				double dividendMem 		= GetMemberAllocation (memId, TAccount.DIST_DIVIDEND)
								    	+ GetMemberAllocation (memId, TAccount.DIST_MMDIVIDEND);
#pragma warning disable 168
				double qdividendMem 	= GetMemberAllocation (memId, TAccount.DIST_QDIVIDEND);
#pragma warning restore 168
				double STCGMem 			= GetMemberAllocation (memId, TAccount.DIST_US_STCG);
#pragma warning disable 168
				double STCG55Mem 		= GetMemberAllocation (memId, TAccount.DIST_US_STCG_POST_55);
#pragma warning restore 168
				double LTCGMem 			= GetMemberAllocation (memId, TAccount.DIST_US_LTCG);
#pragma warning disable 168
				double LTCG55Mem 		= GetMemberAllocation (memId, TAccount.DIST_US_LTCG_POST_55);
				double FTCGMem 			= GetMemberAllocation (memId, TAccount.DIST_US_5YCG);
#pragma warning restore 168
				double incomeMem 		= GetMemberAllocation (memId, TAccount.DIST_INCOME);
				double charityMem 		= -GetMemberAllocation (memId, TAccount.DIST_CHARITY);
				double expenseMem 		= -GetMemberAllocation (memId, TAccount.DIST_EXPENSE);
				GetMemberAllocation (memId, TAccount.DIST_FOREIGN_TAX);
				double taxFreeInterestMem 	= GetMemberAllocation (memId, TAccount.DIST_TAX_FREE_INTEREST);
				double nodeductMem 			= GetMemberAllocation (memId, TAccount.DIST_EXPENSE_NODEDUCT);

				rec2.line_5  = interestMem;
				rec2.line_6  = dividendMem;
				rec2.line_8  = STCGMem;
				rec2.line_9  = LTCGMem;
				rec2.line_11 = incomeMem;
				rec2.line_13 = charityMem + expenseMem;
				rec2.line_16 = taxFreeInterestMem + nodeductMem;
				rec2.line_17 = rec.CashWithdrawn;
				rec2.line_18 = rec.StockWithdrawn;
				// The member's share of the club amount uses the unrounded end percent and is
				// rounded to cents; for example, 12.5 percent of 800 gives 100.00. A zero share
				// leaves the form label and count blank.
				rec2.line_20a= Math.Round(rec2.percent * i204.line107a/100, 2);
				rec2.line_20_num  = (rec2.line_20a != 0) ? "3" : "";
				rec2.line_20b= (rec2.line_20a != 0) ? "TF-1120A" : "";
				rec2.line_21 = rec2.line_20a;
				rec2.line_22a= Math.Round(rec2.percent * i204.line109a/100, 2);
				rec2.line_22_num = (rec2.line_22a != 0) ? "3" : "";
				rec2.line_22b= (rec2.line_22a != 0) ? "IT-141" : "";
				rec2.line_23 = rec2.line_22a;

				// partner_status maps "1" to a general partner and "2" to a limited partner. Any
				// limited partner sets the club-level lineJ. Limited partners are counted in
				// nNonCount, and every other member, including one with no status, is counted in
				// nResCount.
				rec2.lineD_general = partner_status.ContainsKey (memId) && partner_status[memId].ToString() == "1";
				rec2.lineD_limited = partner_status.ContainsKey (memId) && partner_status[memId].ToString() == "2";
				if (rec2.lineD_limited) {
					i204.lineJ = true;
					nNonCount++;
				} else {
					nResCount++;
				}

				// Member scan lines use the partner's SSN as the tax ID, so an SSN still blank
				// after the fill-in produces a zero-padded ID.
				rec2.p1_scan_line = ScanLineNY("1181071248", rec2.ssn);
				rec2.p2_scan_line = ScanLineNY("1182071248", rec2.ssn);
				rec2.p3_scan_line = ScanLineNY("1183071248", rec2.ssn);
				rec2.p4_scan_line = ScanLineNY("1184071248", rec2.ssn);

				i204.addPartner(rec2);
			}
			// line106 goes to line106b_1 only when nResCount is strictly greater than nNonCount.
			// Ties go to line106b_2, including the case of no partners at all (0 and 0).
			i204.line106f_1 = nResCount;
			i204.line106f_2 = nNonCount;
			if (nResCount > nNonCount) {
				i204.line106b_1 = i204.line106;
			} else {
				i204.line106b_2 = i204.line106;
			}

			// The club identity fields are stored as given, so the EIN keeps any dashes even
			// though the scan lines strip them.
			i204.club_name			= ClubName;
			i204.club_address		= Street;
			i204.club_city			= City;
			i204.club_state			= State;
			i204.club_zip			= Zip;
			i204.club_ein			= EIN;
		}
	}
}
