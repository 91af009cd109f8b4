/*
 * Loads and stores the NJ figures that ReportTaxPrinter2011 keeps in two tables named with
 * club.DB.Prefix: one row per club in ICA_TAX11_NJ_1065 and one row per club and member in
 * ICA_TAX11_NJ_K1. Each reader builds a command with club.DB.Cmd, binds the club ID (and member
 * ID) with club.DB.Param, reads at most the first row, and copies its columns into a new CK1_NJ or
 * C1065NJ object. AlreadyGenerated_NJ runs the same per-club query as get1065_NJ but only tests
 * whether a row comes back. InsertK1_NJ writes one member row from a CK1_NJ, keyed by that
 * object's memId. Every method takes its connection, table prefix and club ID from the shared club
 * field.
 */
using System;
using System.Web;
using System.Web.Services.Protocols;
using System.Data;

using JalmeTro.Util;
using JalmeTro.Data;


namespace JalmeTro.ClubAccounting
{
  public partial class ReportTaxPrinter2011 : Report
  {
    /// <summary>
    /// Returns a new CK1_NJ filled from the first ICA_TAX11_NJ_K1 row that matches both the current
    /// club and MemberID. When no row matches, the object is returned just as it was constructed,
    /// with no fields assigned here. It is never null, so callers cannot tell a missing row from an
    /// empty one by the return value alone.
    /// </summary>
    public ReportTaxPrinter2011.CK1_NJ getK1_NJ(int MemberID)
    {
      ReportTaxPrinter2011.CK1_NJ oRet = new ReportTaxPrinter2011.CK1_NJ();
      
      // The table name is built from club.DB.Prefix, while the club and member IDs go in as
      // parameters bound below. The @club and @member names must match the placeholders in this
      // text.
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX11_NJ_K1" +
        "  where tnj2_club = @club" +
        "    and tnj2_member= @member");
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", MemberID);

      using (IDataReader dr = cmd.ExecuteReader())
      {
        // Only the first row is read; if several rows share this club and member, the rest are
        // ignored.
        if (dr.Read())
        {
          // Each column is cast directly, so a database NULL (DBNull.Value) in any of these
          // columns throws InvalidCastException instead of yielding null or a default.
          oRet.name = (string)dr["tnj2_name"];
          oRet.ssn = (string)dr["tnj2_ssn"];
          oRet.address = (string)dr["tnj2_address"];
          oRet.city = (string)dr["tnj2_city"];
          oRet.state = (string)dr["tnj2_state"];
          oRet.zip = (string)dr["tnj2_zip"];
          oRet.club_name = (string)dr["tnj2_club_name"];
          oRet.club_ein = (string)dr["tnj2_club_ein"];
          oRet.club_address = (string)dr["tnj2_club_address"];
          oRet.club_city = (string)dr["tnj2_club_city"];
          oRet.club_state = (string)dr["tnj2_club_state"];
          oRet.club_zip = (string)dr["tnj2_club_zip"];
          oRet.res_status = (string)dr["tnj2_res_status"];
          // start_date is read as a DateTime here, unlike club_start_date in get1065_NJ, which is
          // read as a string.
          oRet.start_date = (DateTime)dr["tnj2_start_date"];
          oRet.d1_1 = (string)dr["tnj2_d1_1"];
          oRet.d1_2 = (string)dr["tnj2_d1_2"];
          oRet.d2_1 = (string)dr["tnj2_d2_1"];
          oRet.d2_2 = (string)dr["tnj2_d2_2"];
          oRet.d3_1 = (string)dr["tnj2_d3_1"];
          oRet.d3_2 = (string)dr["tnj2_d3_2"];
          oRet.line1 = (string)dr["tnj2_line1"];
          oRet.line1b = (string)dr["tnj2_line1b"];
          oRet.line4 = (string)dr["tnj2_line4"];
          oRet.line4b = (string)dr["tnj2_line4b"];
          oRet.line6 = (string)dr["tnj2_line6"];
          oRet.line6b = (string)dr["tnj2_line6b"];
          // The provider must return the c columns as bool; any other boxed type, such as an
          // integer, makes this unboxing cast throw.
          oRet.c1 = (bool)dr["tnj2_c1"];
          oRet.c2 = (bool)dr["tnj2_c2"];
          oRet.c3 = (bool)dr["tnj2_c3"];
        }
      }

      return oRet;
    }

     /// <summary>
     /// Returns a new C1065NJ filled from the first ICA_TAX11_NJ_1065 row for the current club,
     /// using the same query as AlreadyGenerated_NJ. With no row, the object is returned as
     /// constructed and is never null.
     /// </summary>
     public ReportTaxPrinter2011.C1065NJ get1065_NJ()
    {
      ReportTaxPrinter2011.C1065NJ oRet = new ReportTaxPrinter2011.C1065NJ();
      
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX11_NJ_1065" +
        "  where tnj1_club = @club");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader dr = cmd.ExecuteReader())
      {
        if (dr.Read())
        {
          oRet.online = (bool)dr["tnj1_online"];
          oRet.club_ein = (string)dr["tnj1_club_ein"];
          oRet.club_factor = (string)dr["tnj1_club_factor"];
          oRet.club_activity = (string)dr["tnj1_club_activity"];
          oRet.club_start_date = (string) dr["tnj1_club_start_date"];
          oRet.club_name = (string)dr["tnj1_club_name"];
          oRet.club_address = (string)dr["tnj1_club_address"];
          oRet.club_city = (string)dr["tnj1_club_city"];
          oRet.club_state = (string)dr["tnj1_club_state"];
          oRet.club_zip = (string)dr["tnj1_club_zip"];
          // The count columns are unboxed as int, so they must come back as 32-bit integers; a
          // boxed long or short would throw InvalidCastException.
          oRet.num_res = (int)dr["tnj1_num_res"];
          oRet.num_with = (int)dr["tnj1_num_with"];
          oRet.num_without = (int)dr["tnj1_num_without"];
          oRet.line5 = (string)dr["tnj1_line5"];
          oRet.line6 = (string)dr["tnj1_line6"];
          oRet.line8 = (string)dr["tnj1_line8"];
          oRet.line10 = (string)dr["tnj1_line10"];
          oRet.line11 = (string)dr["tnj1_line11"];
          oRet.line12 = (string)dr["tnj1_line12"];
          oRet.line13b = (string)dr["tnj1_line13b"];
          oRet.line13c = (string)dr["tnj1_line13c"];
          oRet.line14 = (string)dr["tnj1_line14"];
          oRet.interest_us = (string)dr["tnj1_interest_us"];
          oRet.interest_nj = (string)dr["tnj1_interest_nj"];
          oRet.line15g = (string)dr["tnj1_line15g"];
          oRet.line15h = (string)dr["tnj1_line15h"];
          oRet.line16 = (string)dr["tnj1_line16"];
          oRet.line16b = (string)dr["tnj1_line16b"];
          oRet.line19 = (string)dr["tnj1_line19"];
          oRet.line19b = (string)dr["tnj1_line19b"];
          oRet.line21 = (string)dr["tnj1_line21"];
          oRet.line21b = (string)dr["tnj1_line21b"];
          oRet.c1 = (bool)dr["tnj1_c1"];
          oRet.c2 = (bool)dr["tnj1_c2"];
          oRet.c3 = (bool)dr["tnj1_c3"];
          oRet.c4 = (bool)dr["tnj1_c4"];
          oRet.c5 = (bool)dr["tnj1_c5"];
          oRet.c6 = (bool)dr["tnj1_c6"];
          oRet.c7 = (bool)dr["tnj1_c7"];
          oRet.c8 = (bool)dr["tnj1_c8"];
          oRet.c9 = (bool)dr["tnj1_c9"];
          oRet.c10 = (bool)dr["tnj1_c10"];
          oRet.p100_num_res = (int)dr["tnj1_p100_num_res"];
          oRet.p100_num_with = (int)dr["tnj1_p100_num_with"];
          oRet.p100_num_without = (int)dr["tnj1_p100_num_without"];
          // Money columns arrive boxed as decimal, so the value is first unboxed to decimal and
          // then converted to double. Casting the object straight to double would throw
          // InvalidCastException. For example, a stored 1250.50 becomes the double 1250.5.
          oRet.p100_money_res = (double)(decimal)dr["tnj1_p100_money_res"];
          oRet.p100_money_with = (double)(decimal)dr["tnj1_p100_money_with"];
          oRet.p100_money_without = (double)(decimal)dr["tnj1_p100_money_without"];
          oRet.p100_corporate_factor = (int)dr["tnj1_p100_corporate_factor"];
          oRet.p100_total_fee = (double)(decimal)dr["tnj1_p100_total_fee"];
          oRet.p100_club_name = (string)dr["tnj1_p100_club_name"];
          oRet.p100_club_address = (string)dr["tnj1_p100_club_address"];
          oRet.p100_club_city = (string)dr["tnj1_p100_club_city"];
          oRet.p100_club_state = (string)dr["tnj1_p100_club_state"];
          oRet.p100_club_zip = (string)dr["tnj1_p100_club_zip"];
          oRet.p100_line1 = (double)(decimal)dr["tnj1_p100_line1"];
          oRet.p100_line2 = (double)(decimal)dr["tnj1_p100_line2"];
          oRet.p100_line3 = (double)(decimal)dr["tnj1_p100_line3"];
          oRet.p100_line4 = (double)(decimal)dr["tnj1_p100_line4"];
          oRet.p100_line5 = (double)(decimal)dr["tnj1_p100_line5"];
          oRet.p100_line6 = (double)(decimal)dr["tnj1_p100_line6"];
          oRet.p100_line7 = (double)(decimal)dr["tnj1_p100_line7"];
          oRet.p100_line8 = (double)(decimal)dr["tnj1_p100_line8"];
          oRet.p100_line9 = (double)(decimal)dr["tnj1_p100_line9"];
          oRet.p100_vendor_id= (string)dr["tnj1_p100_vendor_id"];
          oRet.p100_scanband_line = (string)dr["tnj1_p100_scanband_line"];
          oRet.p100_ein = (string)dr["tnj1_p100_ein"];
          oRet.p100_amended = (bool)dr["tnj1_p100_amended"];
          oRet.p100_refund = (double)(decimal)dr["tnj1_p100_refund"];
          // The schL date fields stay as strings rather than DateTime, so whatever text the table
          // holds is passed on unparsed.
          oRet.schL_c1_date_1 = (string)dr["tnj1_schL_c1_date_1"];
          oRet.schL_c1_date_2 = (string)dr["tnj1_schL_c1_date_2"];
          oRet.schL_c1_date_3 = (string)dr["tnj1_schL_c1_date_3"];
          oRet.schL_c2_date_1 = (string)dr["tnj1_schL_c2_date_1"];
          oRet.schL_c2_date_2 = (string)dr["tnj1_schL_c2_date_2"];
          oRet.schL_c2_date_3 = (string)dr["tnj1_schL_c2_date_3"];
          oRet.schL_line5a = (double)(decimal)dr["tnj1_schL_line5a"];
          oRet.schL_line6a = (double)(decimal)dr["tnj1_schL_line6a"];
          oRet.schL_line8a = (double)(decimal)dr["tnj1_schL_line8a"];
          oRet.schL_line8b = (double)(decimal)dr["tnj1_schL_line8b"];
          oRet.schL_line8c = (double)(decimal)dr["tnj1_schL_line8c"];
          oRet.schL_line8d = (double)(decimal)dr["tnj1_schL_line8d"];
          oRet.schL_line8f = (double)(decimal)dr["tnj1_schL_line8f"];
          oRet.schL_line10a = (double)(decimal)dr["tnj1_schL_line10a"];
          oRet.schL_line10f = (double)(decimal)dr["tnj1_schL_line10f"];
          oRet.schL_line11a = (double)(decimal)dr["tnj1_schL_line11a"];
          oRet.schL_line11f = (double)(decimal)dr["tnj1_schL_line11f"];
          oRet.schL_line12d = (double)(decimal)dr["tnj1_schL_line12d"];
          oRet.schL_c1 = (bool)dr["tnj1_schL_c1"];
          oRet.schL_c2 = (bool)dr["tnj1_schL_c2"];
          oRet.schL_c3 = (bool)dr["tnj1_schL_c3"];
        }
      }

      return oRet;
    }

    /// <summary>
    /// Reports whether a row already exists for the current club by running the same select as
    /// get1065_NJ and returning true as soon as the first row is read. It looks only at
    /// ICA_TAX11_NJ_1065, so K1 rows written by InsertK1_NJ do not affect the result.
    /// </summary>
    public bool AlreadyGenerated_NJ()
    {
      
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX11_NJ_1065" +
        "  where tnj1_club = @club");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader dr = cmd.ExecuteReader())
      {
        if (dr.Read())
        {
          // Returning from inside the using block still disposes the reader before the method
          // exits.
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Inserts one ICA_TAX11_NJ_K1 row built from k1, using k1.memId as the member and the current
    /// club's ID as the club; these are the two keys getK1_NJ later filters on. No check for an
    /// existing row is made here, so whether a second call for the same member adds another row
    /// depends on the table itself.
    /// </summary>
    private void InsertK1_NJ(ReportTaxPrinter2011.CK1_NJ k1)
    {
      int MemberID = k1.memId;
      // The column list and the values list must stay in the same order and count, 31 entries
      // each. Adding a field means adding it to both lists and binding a matching parameter below.
      IDbCommand cmd = club.DB.Cmd(
                    "insert into " + club.DB.Prefix + "ICA_TAX11_NJ_K1 (" +
                    "    tnj2_club         " +
                    ", 	tnj2_member       " +
                    ",    tnj2_name 		  " +
                    ", 	tnj2_ssn 		  " +
                    ",    tnj2_address  	  " +
                    ",    tnj2_city 		  " +
                    ",    tnj2_state 		  " +
                    ",    tnj2_zip 		  " +
                    ",    tnj2_club_name 	  " +
                    ",    tnj2_club_ein 	  " +
                    ",    tnj2_club_address " +
                    ",    tnj2_club_city 	  " +
                    ",    tnj2_club_state   " +
                    ",    tnj2_club_zip 	  " +
                    ",    tnj2_res_status   " +
                    ",    tnj2_start_date   " +
                    ",    tnj2_d1_1 		  " +
                    ",    tnj2_d1_2 		  " +
                    ",    tnj2_d2_1 		  " +
                    ",    tnj2_d2_2 		  " +
                    ",    tnj2_d3_1 		  " +
                    ",    tnj2_d3_2 		  " +
                    ",    tnj2_line1 		  " +
                    ",    tnj2_line1b 	  " +
                    ",    tnj2_line4 		  " +
                    ",    tnj2_line4b 	  " +
                    ",    tnj2_line6 		  " +
                    ",    tnj2_line6b 	  " +
                    ",    tnj2_c1 		  " +
                    ",    tnj2_c2 		  " +
                    ",    tnj2_c3 		  " +
                    ")  values (" +
                    "   @club         " +
                    ", 	@member       " +
                    ",    @name 		  " +
                    ", 	@ssn 		  " +
                    ",    @address  	  " +
                    ",    @city 		  " +
                    ",    @state 		  " +
                    ",    @zip 		  " +
                    ",    @club_name 	  " +
                    ",    @club_ein 	  " +
                    ",    @club_address " +
                    ",    @club_city 	  " +
                    ",    @club_state   " +
                    ",    @club_zip 	  " +
                    ",    @res_status   " +
                    ",    @start_date   " +
                    ",    @d1_1 		  " +
                    ",    @d1_2 		  " +
                    ",    @d2_1 		  " +
                    ",    @d2_2 		  " +
                    ",    @d3_1 		  " +
                    ",    @d3_2 		  " +
                    ",    @line1 		  " +
                    ",    @line1b 	  " +
                    ",    @line4 		  " +
                    ",    @line4b 	  " +
                    ",    @line6 		  " +
                    ",    @line6b 	  " +
                    ",    @c1 		  " +
                    ",    @c2 		  " +
                    ",    @c3 		  " +
                    ") ");
      // Club and member are bound from club.ID and the local MemberID, not from any field inside
      // k1. The k1 club_* values go only into the descriptive columns.
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", MemberID);
      // Text values are bound with a StringFormat argument: 100 for the name, SSN and address
      // fields, and 50 from res_status onward.
      club.DB.Param(cmd, "@name", new StringFormat(100), k1.name);
      club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
      club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
      club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
      club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
      club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
      club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
      club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein);
      club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address);
      club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
      club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
      club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
      club.DB.Param(cmd, "@res_status", new StringFormat(50), k1.res_status);
      // start_date and the three c flags are bound without a StringFormat, passing the DateTime
      // and bool values as they are. This matches the DateTime and bool casts that getK1_NJ
      // applies when reading them back.
      club.DB.Param(cmd, "@start_date", k1.start_date);
      club.DB.Param(cmd, "@d1_1", new StringFormat(50), k1.d1_1);
      club.DB.Param(cmd, "@d1_2", new StringFormat(50), k1.d1_2);
      club.DB.Param(cmd, "@d2_1", new StringFormat(50), k1.d2_1);
      club.DB.Param(cmd, "@d2_2", new StringFormat(50), k1.d2_2);
      club.DB.Param(cmd, "@d3_1", new StringFormat(50), k1.d3_1);
      club.DB.Param(cmd, "@d3_2", new StringFormat(50), k1.d3_2);
      club.DB.Param(cmd, "@line1", new StringFormat(50), k1.line1);
      club.DB.Param(cmd, "@line1b", new StringFormat(50), k1.line1b);
      club.DB.Param(cmd, "@line4", new StringFormat(50), k1.line4);
      club.DB.Param(cmd, "@line4b", new StringFormat(50), k1.line4b);
      club.DB.Param(cmd, "@line6", new StringFormat(50), k1.line6);
      club.DB.Param(cmd, "@line6b", new StringFormat(50), k1.line6b);
      club.DB.Param(cmd, "@c1", k1.c1);
      club.DB.Param(cmd, "@c2", k1.c2);
      club.DB.Param(cmd, "@c3", k1.c3);
      // ExecuteNonQuery runs the insert immediately, and the affected-row count it returns is not
      // used.
      cmd.ExecuteNonQuery();
    }
  }
}
