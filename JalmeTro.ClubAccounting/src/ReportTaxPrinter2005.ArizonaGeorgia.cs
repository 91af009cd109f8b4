/*
 * Builds state tax return data for an investment club, one club-level record plus one schedule
 * record per member holding a share, and stores or reloads those records in per-club database
 * tables. For Arizona, CalculateReportAZ returns a C165AZ and a list of C165K1_AZ; the private
 * insert methods write such records, and the get methods read the first stored row back. For
 * Georgia, the public wrapper calls the out-parameter CalculateReportGA and then swaps the club's
 * stored rows inside one transaction. Both calculations share state from the Report base: club,
 * Members, the four unit totals, StartDate, EndDate and GetDistributionTotal. Load must run before
 * any of these totals are read.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2005 : Report
	{
		 #region ARIZONA CODE

         /// <summary>
         /// Fills the Arizona club record from the form inputs and the loaded totals, then adds one
         /// K-1 per member whose ownership share is not near zero. C2_Text, C3_Text and C5_Text
         /// must be non-null because their Length is read. Nothing is written to the database here.
         /// </summary>
         public void CalculateReportAZ(
            string ClubName, string EIN,
            string Street, string City, string State, string Zip,
            DateTime FoundingDate,
            bool C1, string C2_Text, string C3_Text, bool C4, string C5_Text, bool C6,
            string C6_Text, string C7_Text, string C8_Text, string C9_Text, 
            bool Amended,
            Hashtable ssnmembers,
            Hashtable residents,
            out C165AZ i165,
            out ArrayList K1s)
         {
            C1065 i1065 = new C1065();
            CSchedD schedD = new CSchedD();
            // Load runs before Members, the unit totals or GetDistributionTotal are read below, so
            // it has to stay first.
            this.Load(i1065, schedD);

            i165 = new C165AZ();
            string address = Street, city = City, posCode = Zip;

            // Go through user entered data.
            i165.c1 = C1;
            // These flags are true only for non-empty text; a blank C2, C3 or C5 answer clears its
            // box, and the text itself is stored as well.
            i165.c2 = C2_Text.Length > 0;
            i165.c3 = C3_Text.Length > 0;
            i165.c4 = C4;
            i165.c5 = C5_Text.Length > 0;

            i165.c2_text = C2_Text;
            i165.c3_text = C3_Text;
            i165.c5_text = C5_Text;
            i165.c6_text = C6_Text;
            i165.c7_text = C7_Text;
            i165.address_change = C6;

            // TryParse uses the current culture with NumberStyles.Number, so "1,234.50" parses.
            // Empty or unparsable text leaves a2 (and b3 below) at 0 instead of throwing.
            double.TryParse(C8_Text, System.Globalization.NumberStyles.Number, null, out i165.a2);
            double.TryParse(C9_Text, System.Globalization.NumberStyles.Number, null, out i165.b3);

            i165.start_date = this.StartDate.ToString("MM/dd/yy");
            // The printed end date is the day before EndDate, so an EndDate of 01/01/06 shows as
            // 12/31/05.
            i165.end_date   = this.EndDate.AddDays(-1).ToString("MM/dd/yy");

            string clubName = ClubName, formdate = FoundingDate.ToString("MM/dd/yy");

            string[] data = new string[2] {"",""};
            data[0] = EIN.Split('-')[0];
            if (EIN.Split('-').Length > 1)
               data[1] = EIN.Split('-')[1];
            else if (data[0].Length > 2) {
               data[1] = data[0].Substring(2);
               data[0] = data[0].Substring(0,2);
            }

            // Each total is read per distribution type. Money-market dividends are added to
            // dividends, and the expense total has its sign flipped.
            double interest   = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividends  = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                                GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double stcg       = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg       = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double fiveYearGain = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double otherIncome = GetDistributionTotal(TAccount.DIST_INCOME);
            double donation   = GetDistributionTotal(TAccount.DIST_CHARITY);
            double expenses   = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double forInc     = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double taxFreeInt = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double expenseNo  = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            double _a2 = 0;
            int num_of_members = Members.Keys.Count;
            i165.amended = Amended;
            i165.generated = true;

            i165.club_name = clubName;
            i165.club_addr1 = address;
            i165.club_addr2 = city + " " + posCode;
            i165.ein = data[0] + " " + data[1];
            i165.club_start_date = formdate;
            i165.num_of_partners_r = residents.Count;
            // Non-residents are counted as every key in Members minus the residents entries. This
            // count includes members who get no K-1 because the loop below skips them.
            i165.num_of_partners_nr = num_of_members - residents.Count;
            i165.adj1 = _a2;
            i165.adj2 = i165.a2;
            i165.adj3 = _a2 + i165.a2;
            i165.adj4 = i165.b3;
            i165.adj5 = _a2 + i165.a2 - i165.b3;
            i165.adj6 = i165.a2 - i165.b3;

            K1s = new ArrayList();

            // Hashtable enumeration order is unspecified, so the K-1 list is not sorted by member
            // id.
            foreach(int memId in Members.Keys)
            {
               DistMember mem = (DistMember) Members[memId];

               C165K1_AZ k1 = new C165K1_AZ();

               // The end-of-period totals below 0.003 are treated as zero so near-empty holdings
               // give a 0 share. The start totals are not clamped this way.
               double sum1  = totalStartUnits;
               double sum2  = totalEndUnits;
               if (sum2 < 0.003) sum2 = 0;
               double sum3  = totalStartUnitsPlusAnnounced;
               double sum4  = totalEndUnitsPlusAnnounced;
               if (sum4 < 0.003) sum4 = 0;

               // Each share is a percentage of the matching total: 25 units out of 200 gives 12.5.
               // A zero total gives 0 instead of dividing by zero.
               double ppb   = sum1 != 0 ? 100 * mem.StartUnits / sum1 : 0;
               double ppa   = sum2 != 0 ? 100 * mem.EndUnits / sum2 : 0;
               double ppb2   = sum3 != 0 ? 100 * mem.StartUnitsPlusAnnounced / sum3 : 0;
               double ppa2   = sum4 != 0 ? 100 * mem.EndUnitsPlusAnnounced / sum4 : 0;

               // Skips a member only when all four shares, with and without announced units, are
               // below 1e-5, so a member who held units only at the start still gets a K-1.
               if (Math.Abs(ppb) < 1e-5 &&
                   Math.Abs(ppa) < 1e-5 &&
                   Math.Abs(ppb2) < 1e-5 &&
                   Math.Abs(ppa2) < 1e-5) continue;

               bool withdrawn = mem.Withdrawn;

               string name = mem.FirstName + " " + mem.LastName;
               string addr1 = mem.Street1 + " " + mem.Street2;
               string addr2 = mem.City + ", " + mem.State + " " + mem.Zip;
               string ssn = mem.SSN;
               // Only an empty SSN is replaced from ssnmembers. A null SSN is kept as null, and a
               // member missing from ssnmembers keeps the empty string.
               if (ssn == "" && ssnmembers.ContainsKey(memId))
                  ssn = (string) ssnmembers[memId];
               string addr3 = ClubName;
               string addr4 = Street;
               string addr5 = City + " " + Zip;

               k1.ssn      = ssn;
               k1.addr1    = name;
               k1.addr2    = addr1;
               k1.addr3    = addr2;
               // The K-1 EIN comes from club.EIN as stored. The club name and address lines come
               // from this method's parameters.
               k1.ein        = club.EIN;
               k1.club_addr1 = addr3;
               k1.club_addr2 = addr4;
               k1.club_addr3 = addr5;
               // Percentages are rounded to two places and turned into text with the current
               // culture. The three before-period fields repeat ppb, and the three after-period
               // fields repeat ppa.
               k1.ppb = Math.Round(ppb,2).ToString();
               k1.plb = Math.Round(ppb,2).ToString();
               k1.pob = Math.Round(ppb,2).ToString();
               k1.ppa = Math.Round(ppa,2).ToString();
               k1.pla = Math.Round(ppa,2).ToString();
               k1.poa = Math.Round(ppa,2).ToString();
               k1.amended = Amended;
               // The member's amount is adj6 scaled by the end-of-period share: adj6 = 3800 with
               // ppa = 12.5 gives "475".
               k1.line12a = Math.Round(i165.adj6*ppa/100,2).ToString();
               k1.start_date = this.StartDate.ToString("MM/dd/yy");
               k1.end_date   = this.EndDate.AddDays(-1).ToString("MM/dd/yy");
               k1.line1   = i165.adj6;
               // line2 is the unrounded share as a fraction, such as 0.125, and line3 is that
               // fraction times line1, also left unrounded.
               k1.line2   = ppa/100;
               k1.line3   = k1.line2*k1.line1;
               // Residency is decided by key presence in residents only; the value stored under
               // the key is never read.
               k1.resident = residents.ContainsKey(memId);
               k1.memId = memId;
               
               K1s.Add(k1);
            }
         }

         /// <summary>
         /// Loads the stored Arizona K-1 for one member of the current club. If no row exists, it
         /// returns a new C165K1_AZ with default field values rather than null.
         /// </summary>
         public C165K1_AZ get165K1_AZ(int MemberID)
         {
            IDbCommand cmd = club.DB.Cmd("select * " + 
               "from " + club.DB.Prefix + "ICA_TAX05_AZ_K1 " + 
               "where taz2_club =      @club and taz2_member = @member");
            club.DB.Param(cmd, "@club",  club.ID);
            club.DB.Param(cmd, "@member", MemberID);

            C165K1_AZ k1 = new C165K1_AZ();
            using(IDataReader reader = cmd.ExecuteReader())
            {
               // Only the first matching row is read. Any NULL column makes its cast throw, since
               // each value is cast straight to string, bool, int or Decimal.
               if (reader.Read())
               {
                  k1.start_date   = (string) reader["taz2_start_date"];
                  k1.end_date     = (string) reader["taz2_end_date"];
                  k1.amended      = (bool) reader["taz2_amended"];
                  k1.ssn          = (string) reader["taz2_ssn"];
                  k1.ein          = (string) reader["taz2_ein"];
                  k1.addr1        = (string) reader["taz2_addr1"];
                  k1.addr2        = (string) reader["taz2_addr2"];
                  k1.addr3        = (string) reader["taz2_addr3"];
                  k1.club_addr1   = (string) reader["taz2_club_addr1"];
                  k1.club_addr2   = (string) reader["taz2_club_addr2"];
                  k1.club_addr3   = (string) reader["taz2_club_addr3"];
                  k1.ppb          = (string) reader["taz2_ppb"];
                  k1.plb          = (string) reader["taz2_plb"];
                  k1.pob          = (string) reader["taz2_pob"];
                  k1.ppa          = (string) reader["taz2_ppa"];
                  k1.pla          = (string) reader["taz2_pla"];
                  k1.poa          = (string) reader["taz2_poa"];
                  // Numeric columns arrive as Decimal and must be unboxed to Decimal before
                  // converting to double; casting the boxed value directly to double would throw.
                  k1.line1        = (double) (System.Decimal) reader["taz2_line1"];
                  k1.line2        = (double) (System.Decimal) reader["taz2_line2"];
                  k1.line3        = (double) (System.Decimal) reader["taz2_line3"];
                  k1.line12a      = (string) reader["taz2_line12a"];
                  k1.memId        = (int) reader["taz2_memId"];
                  k1.resident     = (bool) reader["taz2_resident"];
               }
            }
            return k1;
         }

         /// <summary>
         /// Loads the stored Arizona club record for the current club. It reads only the first row
         /// and returns a default C165AZ when none exists.
         /// </summary>
         public C165AZ get165_AZ()
         {
            IDbCommand cmd = club.DB.Cmd("select * " + 
               "from " + club.DB.Prefix + "ICA_TAX05_AZ_165 " + 
               "where taz1_club =      @club");
            club.DB.Param(cmd, "@club",  club.ID);

            C165AZ i165 = new C165AZ();
            using(IDataReader reader = cmd.ExecuteReader())
            {
               if (reader.Read())
               {
                  i165.start_date           = (string) reader["taz1_start_date"];
                  i165.end_date             = (string) reader["taz1_end_date"];
                  i165.amended              = (bool)   reader["taz1_amended"];
                  i165.club_name            = (string) reader["taz1_club_name"];
                  i165.club_addr1           = (string) reader["taz1_club_addr1"];
                  i165.club_addr2           = (string) reader["taz1_club_addr2"];
                  i165.ein                  = (string) reader["taz1_ein"];
                  i165.first_return         = (bool)   reader["taz1_first_return"];
                  i165.address_change       = (bool)   reader["taz1_address_change"];
                  i165.num_of_partners_r    = (int)    reader["taz1_num_of_partners_r"];
                  i165.num_of_partners_nr    = (int)    reader["taz1_num_of_partners_nr"];
                  i165.club_start_date      = (string) reader["taz1_club_start_date"];
                  i165.c1                   = (bool)   reader["taz1_c1"];
                  i165.c2                   = (bool)   reader["taz1_c2"];
                  i165.c3                   = (bool)   reader["taz1_c3"];
                  i165.c4                   = (bool)   reader["taz1_c4"];
                  i165.c5                   = (bool)   reader["taz1_c5"];
                  i165.c2_text              = (string) reader["taz1_c2_text"];
                  i165.c3_text              = (string) reader["taz1_c3_text"];
                  i165.c5_text              = (string) reader["taz1_c5_text"];
                  i165.c6_text              = (string) reader["taz1_c6_text"];
                  i165.c7_text              = (string) reader["taz1_c7_text"];
                  i165.adj1                 = (double) ((Decimal) reader["taz1_adj1"]);
                  i165.adj2                 = (double) ((Decimal) reader["taz1_adj2"]);
                  i165.adj3                 = (double) ((Decimal) reader["taz1_adj3"]);
                  i165.adj4                 = (double) ((Decimal) reader["taz1_adj4"]);
                  i165.adj5                 = (double) ((Decimal) reader["taz1_adj5"]);
                  i165.adj6                 = (double) ((Decimal) reader["taz1_adj6"]);
                  i165.a2                   = (double) ((Decimal) reader["taz1_a2"]);
                  i165.b3                   = (double) ((Decimal) reader["taz1_b3"]);
               }
            }
            return i165;
         }

         /// <summary>
         /// Reports whether the current club has any Arizona club row. The check only tests whether
         /// a first row can be read, without looking at its content.
         /// </summary>
         public bool AlreadyGenerated_AZ()
         {
            IDbCommand cmd = club.DB.Cmd("select * " + 
               "from " + club.DB.Prefix + "ICA_TAX05_AZ_165 " + 
               "where taz1_club =      @club");
            club.DB.Param(cmd, "@club",  club.ID);

            using(IDataReader reader = cmd.ExecuteReader()) {
               if (reader.Read())
                  return true;
            }
            return false;
         }

         private void InsertK1_AZ(C165K1_AZ k1)
         {
            int memId = k1.memId;

            IDbCommand cmd = club.DB.Cmd(
               "insert into " + club.DB.Prefix + "ICA_TAX05_AZ_K1 (" + 
               "taz2_club       , " + 
               "taz2_member     , " + 
               "taz2_start_date , " + 
               "taz2_end_date   , " + 
               "taz2_amended    , " + 
               "taz2_ssn        , " + 
               "taz2_ein        , " + 
               "taz2_addr1      , " + 
               "taz2_addr2      , " + 
               "taz2_addr3      , " + 
               "taz2_club_addr1 , " + 
               "taz2_club_addr2 , " + 
               "taz2_club_addr3 , " + 
               "taz2_ppb        , " + 
               "taz2_plb        , " + 
               "taz2_pob        , " + 
               "taz2_ppa        , " + 
               "taz2_pla        , " + 
               "taz2_poa        , " + 
               "taz2_line1      , " + 
               "taz2_line2      , " + 
               "taz2_line3      , " + 
               "taz2_line12a    , " + 
               "taz2_memId      , " + 
               "taz2_resident   " + 
               ") values ( " + 
               "@club           , " + 
               "@member         , " + 
               "@start_date , " + 
               "@end_date   , " + 
               "@amended    , " + 
               "@ssn        , " + 
               "@ein        , " + 
               "@addr1      , " + 
               "@addr2      , " + 
               "@addr3      , " + 
               "@club_addr1 , " + 
               "@club_addr2 , " + 
               "@club_addr3 , " + 
               "@ppb        , " + 
               "@plb        , " + 
               "@pob        , " + 
               "@ppa        , " + 
               "@pla        , " + 
               "@poa        , " + 
               "@line1      , " + 
               "@line2      , " + 
               "@line3      , " + 
               "@line12a    , " + 
               "@memId      , " + 
               "@resident   ) ");
            club.DB.Param(cmd, "@club",        club.ID);
            club.DB.Param(cmd, "@member",      memId);
            // String parameters carry StringFormat widths: 30 for dates, 100 for names, SSN, EIN
            // and addresses, and 15 for percentage text.
            club.DB.Param(cmd, "@start_date", new JalmeTro.Data.StringFormat(30), k1.start_date);
            club.DB.Param(cmd, "@end_date", new JalmeTro.Data.StringFormat(30), k1.end_date);
            club.DB.Param(cmd, "@amended",     k1.amended);
            club.DB.Param(cmd, "@ssn", new JalmeTro.Data.StringFormat(100), k1.ssn);
            club.DB.Param(cmd, "@ein", new JalmeTro.Data.StringFormat(100), k1.ein);
            club.DB.Param(cmd, "@addr1", new JalmeTro.Data.StringFormat(100), k1.addr1);
            club.DB.Param(cmd, "@addr2", new JalmeTro.Data.StringFormat(100), k1.addr2);
            club.DB.Param(cmd, "@addr3", new JalmeTro.Data.StringFormat(100), k1.addr3);
            club.DB.Param(cmd, "@club_addr1", new JalmeTro.Data.StringFormat(100), k1.club_addr1);
            club.DB.Param(cmd, "@club_addr2", new JalmeTro.Data.StringFormat(100), k1.club_addr2);
            club.DB.Param(cmd, "@club_addr3", new JalmeTro.Data.StringFormat(100), k1.club_addr3);
            club.DB.Param(cmd, "@ppb", new JalmeTro.Data.StringFormat(15), k1.ppb);
            club.DB.Param(cmd, "@plb", new JalmeTro.Data.StringFormat(15), k1.plb);
            club.DB.Param(cmd, "@pob", new JalmeTro.Data.StringFormat(15), k1.pob);
            club.DB.Param(cmd, "@ppa", new JalmeTro.Data.StringFormat(15), k1.ppa);
            club.DB.Param(cmd, "@pla", new JalmeTro.Data.StringFormat(15), k1.pla);
            club.DB.Param(cmd, "@poa", new JalmeTro.Data.StringFormat(15), k1.poa);
            // Doubles are cast to Decimal for the DecimalFormat(19,6) parameters. A double outside
            // Decimal's range, or a NaN, makes the cast throw an OverflowException.
            club.DB.Param(cmd, "@line1", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)k1.line1);
            club.DB.Param(cmd, "@line2", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)k1.line2);
            club.DB.Param(cmd, "@line3", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)k1.line3);
            club.DB.Param(cmd, "@line12a", new JalmeTro.Data.StringFormat(15), k1.line12a);
            club.DB.Param(cmd, "@memId",       k1.memId);
            club.DB.Param(cmd, "@resident",    k1.resident);
            cmd.ExecuteNonQuery();
         }

         /// <summary>
         /// Inserts the Arizona club record and returns the identity value read back afterwards, or
         /// 0 if the identity query returns no row.
         /// </summary>
         private int Insert165_AZ(C165AZ i165)
         {
            int id = 0;
            IDbCommand cmd = club.DB.Cmd(
               "insert into " + club.DB.Prefix + "ICA_TAX05_AZ_165 (" + 
               "taz1_club," + 
               "taz1_start_date        , " + 
               "taz1_end_date          , " + 
               "taz1_amended           , " + 
               "taz1_club_name         , " + 
               "taz1_club_addr1        , " + 
               "taz1_club_addr2        , " + 
               "taz1_ein               , " + 
               "taz1_first_return      , " + 
               "taz1_address_change    , " + 
               "taz1_num_of_partners_r , " + 
               "taz1_num_of_partners_nr, " + 
               "taz1_club_start_date   , " + 
               "taz1_c1                , " + 
               "taz1_c2                , " + 
               "taz1_c3                , " + 
               "taz1_c4                , " + 
               "taz1_c5                , " + 
               "taz1_c2_text           , " + 
               "taz1_c3_text           , " + 
               "taz1_c5_text           , " + 
               "taz1_c6_text           , " + 
               "taz1_c7_text           , " + 
               "taz1_adj1              , " + 
               "taz1_adj2              , " + 
               "taz1_adj3              , " + 
               "taz1_adj4              , " + 
               "taz1_adj5              , " + 
               "taz1_adj6              , " + 
               "taz1_a2                , " + 
               "taz1_b3                " + 
               ") values ( " + 
               "@club," + 
               "@start_date        , " + 
               "@end_date          , " + 
               "@amended           , " + 
               "@club_name         , " + 
               "@club_addr1        , " + 
               "@club_addr2        , " + 
               "@ein               , " + 
               "@first_return      , " + 
               "@address_change    , " + 
               "@num_of_partners_r , " + 
               "@num_of_partners_nr, " + 
               "@club_start_date   , " + 
               "@c1                , " + 
               "@c2                , " + 
               "@c3                , " + 
               "@c4                , " + 
               "@c5                , " + 
               "@c2_text           , " + 
               "@c3_text           , " + 
               "@c5_text           , " + 
               "@c6_text           , " + 
               "@c7_text           , " + 
               "@adj1              , " + 
               "@adj2              , " + 
               "@adj3              , " + 
               "@adj4              , " + 
               "@adj5              , " + 
               "@adj6              , " + 
               "@a2                , " + 
               "@b3                ) ");
            // The dates here use width 100, while the K-1 insert uses 30 for the same date text.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", new JalmeTro.Data.StringFormat(100), i165.start_date);
            club.DB.Param(cmd, "@end_date", new JalmeTro.Data.StringFormat(100), i165.end_date);
            club.DB.Param(cmd, "@amended", i165.amended);
            club.DB.Param(cmd, "@club_name", new JalmeTro.Data.StringFormat(100), i165.club_name);
            club.DB.Param(cmd, "@club_addr1", new JalmeTro.Data.StringFormat(100), i165.club_addr1);
            club.DB.Param(cmd, "@club_addr2", new JalmeTro.Data.StringFormat(100), i165.club_addr2);
            club.DB.Param(cmd, "@ein", new JalmeTro.Data.StringFormat(100), i165.ein);
            club.DB.Param(cmd, "@first_return", i165.first_return);
            club.DB.Param(cmd, "@address_change", i165.address_change);
            club.DB.Param(cmd, "@num_of_partners_r", i165.num_of_partners_r);
            club.DB.Param(cmd, "@num_of_partners_nr", i165.num_of_partners_nr);
            club.DB.Param(cmd, "@club_start_date", new JalmeTro.Data.StringFormat(100), i165.club_start_date);
            club.DB.Param(cmd, "@c1", i165.c1);
            club.DB.Param(cmd, "@c2", i165.c2);
            club.DB.Param(cmd, "@c3", i165.c3);
            club.DB.Param(cmd, "@c4", i165.c4);
            club.DB.Param(cmd, "@c5", i165.c5);
            club.DB.Param(cmd, "@c2_text", new JalmeTro.Data.StringFormat(100), i165.c2_text);
            club.DB.Param(cmd, "@c3_text", new JalmeTro.Data.StringFormat(100), i165.c3_text);
            club.DB.Param(cmd, "@c5_text", new JalmeTro.Data.StringFormat(100), i165.c5_text);
            club.DB.Param(cmd, "@c6_text", new JalmeTro.Data.StringFormat(100), i165.c6_text);
            club.DB.Param(cmd, "@c7_text", new JalmeTro.Data.StringFormat(100), i165.c7_text);
            club.DB.Param(cmd, "@adj1", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.adj1);
            club.DB.Param(cmd, "@adj2", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.adj2);
            club.DB.Param(cmd, "@adj3", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.adj3);
            club.DB.Param(cmd, "@adj4", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.adj4);
            club.DB.Param(cmd, "@adj5", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.adj5);
            club.DB.Param(cmd, "@adj6", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.adj6);
            club.DB.Param(cmd, "@a2", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.a2);
            club.DB.Param(cmd, "@b3", new JalmeTro.Data.DecimalFormat(19,6), (Decimal)i165.b3);
            cmd.ExecuteNonQuery();

            // select @@IDENTITY is sent as a separate command after the insert, so it must run on
            // the same connection for the returned id to belong to this row.
            using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
               if (reader.Read())
                  id = int.Parse(reader[0].ToString());
            }

            return id;
         }


         /// <summary>
         /// Lists the club members that have a stored Arizona K-1, in the order the rows are
         /// returned.
         /// </summary>
         public ArrayList MembersWithK1s_AZ()
         {
            IDbCommand cmd = club.DB.Cmd("select taz2_member " + 
               "from " + club.DB.Prefix + "ICA_TAX05_AZ_K1 " + 
               "where taz2_club =      @club");
            club.DB.Param(cmd, "@club",  club.ID);

            // All members are loaded once and searched linearly for each K-1 row. A row whose
            // member id is absent from loadAllMembers is dropped, and duplicate rows add the
            // member again.
            ArrayList members = club.loadAllMembers();
            ArrayList mems = new ArrayList();
            using(IDataReader reader = cmd.ExecuteReader())
            {
               while (reader.Read())
               {
                  int memId = (int) reader["taz2_member"];
                  foreach(Member mem in members) {
                     if (mem.ID == memId) {
                        mems.Add(mem);
                        break;
                     }
                  }
               }
            }
            return mems;
         }
      #endregion


		#region GEORGIA CODE
      
         /// <summary>
         /// Replaces any saved Georgia return for this club: the return is recalculated, then the old
         /// schedule and club rows are deleted and the new rows are inserted in one transaction.
         /// </summary>
         public void CalculateReportGA(
            string ClubName, string EIN,
            string Street, string City, string State, string Zip,
            string CountyCode, string County, string OldAddress,
            bool C1, bool C2, string C3_Text, string C4_Text,
            string Books, string Telephone,
            bool Amended,
            Hashtable ssnmembers)
         {
            C700GA i700 = new C700GA();
            ArrayList K1s = new ArrayList();

            // The out values replace the objects created just above, so the records inserted here
            // are the ones the calculation produced.
            this.CalculateReportGA(
               ClubName, EIN,
               Street, City, State, Zip,
               CountyCode, County, OldAddress,
               C1, C2, C3_Text, C4_Text,
               Books, Telephone,
               Amended,
               ssnmembers, 
               out i700, out K1s);

            // CommitTran is reached only after both deletes and every insert have finished; an
            // exception leaves the using block without committing.
            using (IDisposable tran = club.DB.BeginTran()) {
               // Schedule rows are deleted before the club row, child rows first.
               IDbCommand delCmd1 = club.DB.Cmd(
                  "delete from " + club.DB.Prefix + "ICA_TAX05_GA_K1 " + 
                  "where tga2_club =      @club");
               club.DB.Param(delCmd1, "@club", club.ID);
               delCmd1.ExecuteNonQuery();

               delCmd1 = club.DB.Cmd(
                  "delete from " + club.DB.Prefix + "ICA_TAX05_GA_700 " + 
                  "where tga1_club =      @club");
               club.DB.Param(delCmd1, "@club", club.ID);
               delCmd1.ExecuteNonQuery();

               // The club row is inserted before any K-1 rows. This reverses the delete order, so
               // parent rows are written before the child rows that belong to them.
               this.Insert700_GA(i700);

               foreach(C700K1_GA k1 in K1s)
               {
                  this.InsertK1_GA(k1);
               }
               club.DB.CommitTran();
            }
         }

         /// <summary>
         /// Fills the Georgia club form fields and one K-1 per member with a share, using the same
         /// Load and the same share rules as the Arizona calculation. Amounts are whole dollars
         /// stored as text. OldAddress, C3_Text and C4_Text are read, so OldAddress must be
         /// non-null.
         /// </summary>
         public void CalculateReportGA(
            string ClubName, string EIN,
            string Street, string City, string State, string Zip,
            string CountyCode, string County, string OldAddress,
            bool C1, bool C2, string C3_Text, string C4_Text,
            string Books, string Telephone,
            bool Amended,
            Hashtable ssnmembers,
            out C700GA i700,
            out ArrayList K1s)
         {
            C1065 i1065 = new C1065();
            CSchedD schedD = new CSchedD();
            this.Load(i1065, schedD);

            i700 = new C700GA();
            // The EIN and the club name each fill three form fields that must show the same value.
            i700.f1_1 = i700.f2_2 = i700.f3_2 = EIN;
            i700.f1_2 = i700.f2_1 = i700.f3_1 = ClubName;
            i700.f1_3 = Books;
            i700.f1_4 = Street;
            i700.f1_5 = Telephone;
            i700.f1_6 = City;
            i700.f1_7 = State;
            i700.f1_8 = County;
            i700.f1_9 = CountyCode;
            i700.f1_10 = Zip;
            i700.old_addr = OldAddress;

            // The two amended boxes are exact opposites, and so are c1_6 and c1_7. The
            // address-change box c1_4 is set whenever OldAddress is non-empty.
            i700.c1_1 = !Amended;
            i700.c1_2 = Amended;
            i700.c1_3 = C1;
            i700.c1_4 = OldAddress.Length > 0;
            i700.c1_6 = C2;
            i700.c1_7 = !i700.c1_6;

            double start_basis  = 0;
            // A blank or unparsable starting basis or current loss counts as 0, because TryParse
            // sets its out value to 0 when it fails.
            double.TryParse(C3_Text, System.Globalization.NumberStyles.Number, null, out start_basis);

            double current_loss = 0;
            double.TryParse(C4_Text, System.Globalization.NumberStyles.Number, null, out current_loss);

            // Math.Round with zero decimals uses banker's rounding, so 2.5 becomes "2" and 3.5
            // becomes "4".
            i700.f2_5 = i700.f2_6 =  Math.Round(start_basis,0).ToString();
            i700.f3_3 = i700.f3_4 = Math.Round(current_loss,0).ToString();

            double interest  = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividends  = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                                GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double stcg       = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg       = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double fiveYearGain = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double otherIncome = GetDistributionTotal(TAccount.DIST_INCOME);

            i700.f3_5  = Math.Round(interest,0).ToString();
            i700.f3_6  = Math.Round(dividends,0).ToString();
            i700.f3_7  = Math.Round(stcg,0).ToString();
            // Long-term gains and five-year gains share one line.
            i700.f3_8  = Math.Round(ltcg+fiveYearGain,0).ToString();
            i700.f3_9  = Math.Round(otherIncome,0).ToString();
            // Each total is rounded from the unrounded sum rather than from the rounded lines. For
            // example, interest 0.4 and dividends 0.4 each print as 0, but their total prints as
            // 1.
            i700.f3_10 = Math.Round(interest+dividends+stcg+ltcg+fiveYearGain+otherIncome,0).ToString();

            i700.f3_11 = i700.f2_5;
            // The running total adds the starting basis to the income sum. The line after it then
            // subtracts the current loss, giving the figure copied into f3_14 and f1_13.
            i700.f3_12 = Math.Round(interest+dividends+stcg+ltcg+fiveYearGain+otherIncome+start_basis,0).ToString();

            i700.f3_13 = i700.f3_3;
            i700.f1_13 = i700.f3_14 = Math.Round(interest+dividends+stcg+ltcg+fiveYearGain+otherIncome+start_basis-current_loss,0).ToString();
            i700.f1_14 = i700.f1_13;
            // The figures f1_14, f1_16 and f1_17 all repeat f1_13, and f1_15 is fixed at zero.
            i700.f1_15 = "0";
            i700.f1_16 = i700.f1_13;
            i700.f1_17 = i700.f1_13;

            // The member count includes members who get no K-1 because their share is near zero.
            i700.f1_18 = Members.Keys.Count + "";

            K1s = new ArrayList();


            // K-1
            while(true)
            {
               // The enclosing loop body runs once, because the break after the foreach leaves it.
               // ord restarts at 0 for that single pass.
               int ord = 0;
               foreach(int memId in Members.Keys)
               {
                  DistMember mem = (DistMember) Members[memId];

                  C700K1_GA k1 = new C700K1_GA();

                  // The totals are clamped and the shares computed and filtered exactly as in the
                  // Arizona K-1 loop, so a member gets a Georgia K-1 in the same cases.
                  double sum1  = totalStartUnits;
                  double sum2  = totalEndUnits;
                  if (sum2 < 0.003) sum2 = 0;
                  double sum3  = totalStartUnitsPlusAnnounced;
                  double sum4  = totalEndUnitsPlusAnnounced;
                  if (sum4 < 0.003) sum4 = 0;

                  double ppb   = sum1 != 0 ? 100 * mem.StartUnits / sum1 : 0;
                  double ppa   = sum2 != 0 ? 100 * mem.EndUnits / sum2 : 0;
                  double ppb2   = sum3 != 0 ? 100 * mem.StartUnitsPlusAnnounced / sum3 : 0;
                  double ppa2   = sum4 != 0 ? 100 * mem.EndUnitsPlusAnnounced / sum4 : 0;

                  if (Math.Abs(ppb) < 1e-5 &&
                        Math.Abs(ppa) < 1e-5 &&
                        Math.Abs(ppb2) < 1e-5 &&
                        Math.Abs(ppa2) < 1e-5) continue;

                  k1.f1 = mem.FirstName + " " + mem.LastName;
                  k1.f2 = mem.Street1 + " " + mem.Street2;
                  k1.f3 = mem.City + ", " + mem.State + " " + mem.Zip;
                  // The SSN is taken from mem.SSN as stored, with no lookup in ssnmembers in this
                  // method.
                  k1.f4 = mem.SSN;
                  // Only the end-of-period share is printed, rounded to two places: 12.5 prints as
                  // "12.5".
                  k1.f5 = Math.Round(ppa,2).ToString();
                  // Sequence numbers count only members that pass the share filter, so they run 1,
                  // 2, 3 without gaps even when some members are skipped.
                  k1.f7 = ++ord + "";
                  k1.memId = memId;

                  K1s.Add(k1);
               }
               break;
            }
         }
		#endregion
	}
}
