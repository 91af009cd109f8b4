/*
 * Loads and stores the NJ K1 and 1065 data for the current club, using per-club tables whose names
 * come from the database prefix. getK1_NJ reads one member's K1 row, get1065_NJ reads the club's
 * 1065 row, AlreadyGenerated_NJ reports whether that 1065 row exists, and InsertK1_NJ writes a
 * member's K1 row. Every statement is filtered by club.ID through a bound @club parameter, and the
 * K1 statements also bind @member. When no row matches, each getter returns a newly constructed
 * object whose fields hold their default values rather than null.
 */
using System;
using System.Data;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
  public partial class ReportTaxPrinter2012
  {
    /// <summary>
    /// Gets the K1-NJ information from the database for printing.
    /// </summary>
    /// <param name="MemberID">The ID of the member for which the k1 information is to be gotten.</param>
    /// <returns>A k1 object with information relating to the member w/ the ID given pulled from the database.</returns>
    public CK1_NJ getK1_NJ(int MemberID)
    {
      // The object is created before the query runs, so a member with no stored row still gets a
      // non-null result.
      CK1_NJ k1 = new CK1_NJ();

      // Only the table prefix is joined into the SQL text, while the club and member values are
      // bound as parameters; the two where conditions together pick a single member within a
      // single club.
      IDbCommand cmd = this.club.DB.Cmd(
@"select *
  from " + club.DB.Prefix + @"ICA_TAX12_NJ_K1
  where tnj2_club = 
     @club and tnj2_member=@member");

      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", MemberID);

      // The using block disposes the reader when the block exits, including when one of the casts
      // below throws.
      using (IDataReader rd = cmd.ExecuteReader())
      {
        // Only the first matching row is read, and any further rows for the same club and member
        // are ignored.
        if (rd.Read())
        {
          
          // Each column is cast directly to its field type, so a DBNull or a column of another
          // type makes the cast throw InvalidCastException; every column read here must therefore
          // hold a non-null value of the expected type.
          k1.name = (string)rd["tnj2_name"];
          k1.ssn = (string)rd["tnj2_ssn"];
          k1.address = (string)rd["tnj2_address"];
          k1.city = (string)rd["tnj2_city"];
          k1.state = (string)rd["tnj2_state"];
          k1.zip = (string)rd["tnj2_zip"];
          k1.club_name = (string)rd["tnj2_club_name"];
          k1.club_ein = (string)rd["tnj2_club_ein"];
          k1.club_address = (string)rd["tnj2_club_address"];
          k1.club_city = (string)rd["tnj2_club_city"];
          k1.club_state = (string)rd["tnj2_club_state"];
          k1.club_zip = (string)rd["tnj2_club_zip"];
          k1.res_status = (string)rd["tnj2_res_status"];
          // The start date is unboxed as a DateTime here, while the 1065 reader keeps its club
          // start date as a string.
          k1.start_date = (System.DateTime)rd["tnj2_start_date"];
          k1.d1_1 = (string)rd["tnj2_d1_1"];
          k1.d1_2 = (string)rd["tnj2_d1_2"];
          k1.d2_1 = (string)rd["tnj2_d2_1"];
          k1.d2_2 = (string)rd["tnj2_d2_2"];
          k1.d3_1 = (string)rd["tnj2_d3_1"];
          k1.d3_2 = (string)rd["tnj2_d3_2"];
          k1.line1 = (string)rd["tnj2_line1"];
          k1.line1b = (string)rd["tnj2_line1b"];
          k1.line4 = (string)rd["tnj2_line4"];
          k1.line4b = (string)rd["tnj2_line4b"];
          k1.line6 = (string)rd["tnj2_line6"];
          k1.line6b = (string)rd["tnj2_line6b"];
          // The three flags require a column that the provider returns as a boxed bool.
          k1.c1 = (bool)rd["tnj2_c1"];
          k1.c2 = (bool)rd["tnj2_c2"];
          k1.c3 = (bool)rd["tnj2_c3"];

          
        }
      }
      // The same object is returned whether or not a row was read, so a blank object stands for a
      // missing row.
      return k1;
    }

    /// <summary>
    /// Builds the club's 1065 object from the one row stored for club.ID, filling its header, line,
    /// flag, p100 and schedule L fields in a single pass; if no row exists, every field keeps its
    /// default value.
    /// </summary>
    public C1065NJ get1065_NJ() {
      C1065NJ nj = new C1065NJ();

      IDbCommand cmd = club.DB.Cmd(
@"select *
  from " + club.DB.Prefix + @"ICA_TAX12_NJ_1065
  where tnj1_club = 
     @club");
      club.DB.Param(cmd, "@club", club.ID);

      using(IDataReader rd = cmd.ExecuteReader()){
        if (rd.Read()){
          nj.online = (bool)rd["tnj1_online"];

          nj.club_ein = (string)rd["tnj1_club_ein"];
          nj.club_factor = (string)rd["tnj1_club_factor"];
          nj.club_activity = (string)rd["tnj1_club_activity"];
          nj.club_start_date = (string)rd["tnj1_club_start_date"];
          nj.club_name = (string)rd["tnj1_club_name"];
          nj.club_address = (string)rd["tnj1_club_address"];
          nj.club_city = (string)rd["tnj1_club_city"];
          nj.club_state = (string)rd["tnj1_club_state"];
          nj.club_zip = (string)rd["tnj1_club_zip"];
          // These counts are unboxed as int, so the columns must come back as 32-bit integers; any
          // other integer width throws on the cast.
          nj.num_res = (int)rd["tnj1_num_res"];
          nj.num_with = (int)rd["tnj1_num_with"];
          nj.num_without = (int)rd["tnj1_num_without"];
          nj.line5 = (string)rd["tnj1_line5"];
          nj.line6 = (string)rd["tnj1_line6"];
          nj.line8 = (string)rd["tnj1_line8"];
          nj.line10 = (string)rd["tnj1_line10"];
          nj.line11 = (string)rd["tnj1_line11"];
          nj.line12 = (string)rd["tnj1_line12"];
          nj.line13b = (string)rd["tnj1_line13b"];
          nj.line13c = (string)rd["tnj1_line13c"];
          nj.line14 = (string)rd["tnj1_line14"];
          nj.interest_us = (string)rd["tnj1_interest_us"];
          nj.interest_nj = (string)rd["tnj1_interest_nj"];
          nj.line15g = (string)rd["tnj1_line15g"];
          nj.line15h = (string)rd["tnj1_line15h"];
          nj.line16 = (string)rd["tnj1_line16"];
          nj.line16b = (string)rd["tnj1_line16b"];
          nj.line19 = (string)rd["tnj1_line19"];
          nj.line19b = (string)rd["tnj1_line19b"];
          nj.line21 = (string)rd["tnj1_line21"];
          nj.line21b = (string)rd["tnj1_line21b"];

          nj.c1 = (bool)rd["tnj1_c1"];
          nj.c2 = (bool)rd["tnj1_c2"];
          nj.c3 = (bool)rd["tnj1_c3"];
          nj.c4 = (bool)rd["tnj1_c4"];
          nj.c5 = (bool)rd["tnj1_c5"];
          nj.c6 = (bool)rd["tnj1_c6"];
          nj.c7 = (bool)rd["tnj1_c7"];
          nj.c8 = (bool)rd["tnj1_c8"];
          nj.c9 = (bool)rd["tnj1_c9"];
          nj.c10 = (bool)rd["tnj1_c10"];

          nj.p100_num_res = (int)rd["tnj1_p100_num_res"];
          nj.p100_num_with = (int)rd["tnj1_p100_num_with"];
          nj.p100_num_without = (int)rd["tnj1_p100_num_without"];
          // Money columns come back as boxed decimal, which must be unboxed as decimal before
          // converting, since casting the object straight to double throws; for example, a stored
          // 1234.56 becomes 1234.56m and then the nearest double to 1234.56.
          nj.p100_money_res = (double)(decimal)rd["tnj1_p100_money_res"];
          nj.p100_money_with = (double)(decimal)rd["tnj1_p100_money_with"];
          nj.p100_money_without = (double)(decimal)rd["tnj1_p100_money_without"];
          // The corporate factor is unboxed as an int, unlike the club factor above, which is read
          // as a string.
          nj.p100_corporate_factor = (int)rd["tnj1_p100_corporate_factor"];
          nj.p100_total_fee = (double)(decimal)rd["tnj1_p100_total_fee"];
          // The p100 name and address fields are read from their own columns, separate from the
          // club fields read above.
          nj.p100_club_name = (string)rd["tnj1_p100_club_name"];
          nj.p100_club_address = (string)rd["tnj1_p100_club_address"];
          nj.p100_club_city = (string)rd["tnj1_p100_club_city"];
          nj.p100_club_state = (string)rd["tnj1_p100_club_state"];
          nj.p100_club_zip = (string)rd["tnj1_p100_club_zip"];
          nj.p100_line1 = (double)(decimal)rd["tnj1_p100_line1"];
          nj.p100_line2 = (double)(decimal)rd["tnj1_p100_line2"];
          nj.p100_line3 = (double)(decimal)rd["tnj1_p100_line3"];
          nj.p100_line4 = (double)(decimal)rd["tnj1_p100_line4"];
          nj.p100_line5 = (double)(decimal)rd["tnj1_p100_line5"];
          nj.p100_line6 = (double)(decimal)rd["tnj1_p100_line6"];
          nj.p100_line7 = (double)(decimal)rd["tnj1_p100_line7"];
          nj.p100_line8 = (double)(decimal)rd["tnj1_p100_line8"];
          nj.p100_line9 = (double)(decimal)rd["tnj1_p100_line9"];
          nj.p100_vendor_id = (string)rd["tnj1_p100_vendor_id"];
          nj.p100_scanband_line = (string)rd["tnj1_p100_scanband_line"];
          nj.p100_ein = (string)rd["tnj1_p100_ein"];
          nj.p100_amended = (bool)rd["tnj1_p100_amended"];
          nj.p100_refund = (double)(decimal)rd["tnj1_p100_refund"];

          // The schedule L date fields stay as strings, while the schedule L amounts after them go
          // through the decimal-to-double conversion.
          nj.schL_c1_date_1 = (string)rd["tnj1_schL_c1_date_1"];
          nj.schL_c1_date_2 = (string)rd["tnj1_schL_c1_date_2"];
          nj.schL_c1_date_3 = (string)rd["tnj1_schL_c1_date_3"];
          nj.schL_c2_date_1 = (string)rd["tnj1_schL_c2_date_1"];
          nj.schL_c2_date_2 = (string)rd["tnj1_schL_c2_date_2"];
          nj.schL_c2_date_3 = (string)rd["tnj1_schL_c2_date_3"];
          nj.schL_line5a = (double)(decimal)rd["tnj1_schL_line5a"];
          nj.schL_line6a = (double)(decimal)rd["tnj1_schL_line6a"];
          nj.schL_line8a = (double)(decimal)rd["tnj1_schL_line8a"];
          nj.schL_line8b = (double)(decimal)rd["tnj1_schL_line8b"];
          nj.schL_line8c = (double)(decimal)rd["tnj1_schL_line8c"];
          nj.schL_line8d = (double)(decimal)rd["tnj1_schL_line8d"];
          nj.schL_line8f = (double)(decimal)rd["tnj1_schL_line8f"];
          nj.schL_line10a = (double)(decimal)rd["tnj1_schL_line10a"];
          nj.schL_line10f = (double)(decimal)rd["tnj1_schL_line10f"];
          nj.schL_line11a = (double)(decimal)rd["tnj1_schL_line11a"];
          nj.schL_line11f = (double)(decimal)rd["tnj1_schL_line11f"];
          nj.schL_line12d = (double)(decimal)rd["tnj1_schL_line12d"];
          nj.schL_c1 = (bool)rd["tnj1_schL_c1"];
          nj.schL_c2 = (bool)rd["tnj1_schL_c2"];
          nj.schL_c3 = (bool)rd["tnj1_schL_c3"];
        }
      }
      // As with the K1 reader, a missing row yields an object with default values rather than
      // null.
      return nj;
    }

    /// <summary>
    /// Runs the same club-filtered query as get1065_NJ but only tests whether any row comes back,
    /// returning true on the first row read; the using block still disposes the reader on that
    /// early return.
    /// </summary>
    public bool AlreadyGenerated_NJ() {
      IDbCommand cmd = club.DB.Cmd(
@"select *
  from " + club.DB.Prefix + @"ICA_TAX12_NJ_1065
  where tnj1_club = 
     @club");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader rd = cmd.ExecuteReader()) {
        if (rd.Read()) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Writes one K1 row for the member whose ID is carried in k1.memId, binding every field of the
    /// object to a parameter whose name matches its column; columns and values pair by position in
    /// the two lists, so a column added to one list must go into the same place in the other.
    /// </summary>
    private void InsertK1_NJ(CK1_NJ k1)
    {
      // The member ID comes from the object itself rather than from a separate argument, so memId
      // must already be set before the call.
      int MemberID = k1.memId;
      IDbCommand cmd = this.club.DB.Cmd(
@"insert into " + club.DB.Prefix + @"ICA_TAX12_NJ_K1 (
    tnj2_club         , 
	tnj2_member       ,
    tnj2_name		  , 
	tnj2_ssn		  ,
    tnj2_address  	  ,
    tnj2_city		  ,
    tnj2_state		  ,
    tnj2_zip		  ,
    tnj2_club_name 	  ,
    tnj2_club_ein 	  ,
    tnj2_club_address ,
    tnj2_club_city 	  ,
    tnj2_club_state   ,
    tnj2_club_zip 	  ,
    tnj2_res_status   ,
    tnj2_start_date   ,
    tnj2_d1_1		  ,
    tnj2_d1_2		  ,
    tnj2_d2_1		  ,
    tnj2_d2_2		  ,
    tnj2_d3_1		  ,
    tnj2_d3_2		  ,
    tnj2_line1		  ,
    tnj2_line1b 	  ,
    tnj2_line4		  ,
    tnj2_line4b 	  ,
    tnj2_line6		  ,
    tnj2_line6b 	  ,
    tnj2_c1		  ,
    tnj2_c2		  ,
    tnj2_c3		  
)  values (
   @club         , 
	@member       ,
    @name		  , 
	@ssn		  ,
    @address  	  ,
    @city		  ,
    @state		  ,
    @zip		  ,
    @club_name 	  ,
    @club_ein 	  ,
    @club_address ,
    @club_city 	  ,
    @club_state   ,
    @club_zip 	  ,
    @res_status   ,
    @start_date   ,
    @d1_1		  ,
    @d1_2		  ,
    @d2_1		  ,
    @d2_2		  ,
    @d3_1		  ,
    @d3_2		  ,
    @line1		  ,
    @line1b 	  ,
    @line4		  ,
    @line4b 	  ,
    @line6		  ,
    @line6b 	  ,
    @c1		  ,
    @c2		  ,
    @c3		  
) ");

      // The club ID is taken from the current club instead of from k1, so the row is always stored
      // under club.ID.
      this.club.DB.Param(cmd, "@club", club.ID);
      this.club.DB.Param(cmd, "@member", MemberID);
      // Name, tax-ID and address parameters are passed with StringFormat(100), while the status,
      // date-code and line parameters below use StringFormat(50).
      this.club.DB.Param(cmd, "@name", new StringFormat(100), k1.name);
      this.club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
      this.club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
      this.club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
      this.club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
      this.club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
      this.club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
      this.club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein);
      this.club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address);
      this.club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
      this.club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
      this.club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
      this.club.DB.Param(cmd, "@res_status", new StringFormat(50), k1.res_status);
      // The start date and the three flags are bound without a StringFormat argument and rely on
      // the Param overload for their own types.
      this.club.DB.Param(cmd, "@start_date", k1.start_date);
      this.club.DB.Param(cmd, "@d1_1", new StringFormat(50), k1.d1_1);
      this.club.DB.Param(cmd, "@d1_2", new StringFormat(50), k1.d1_2);
      this.club.DB.Param(cmd, "@d2_1", new StringFormat(50), k1.d2_1);
      this.club.DB.Param(cmd, "@d2_2", new StringFormat(50), k1.d2_2);
      this.club.DB.Param(cmd, "@d3_1", new StringFormat(50), k1.d3_1);
      this.club.DB.Param(cmd, "@d3_2", new StringFormat(50), k1.d3_2);
      this.club.DB.Param(cmd, "@line1", new StringFormat(50), k1.line1);
      this.club.DB.Param(cmd, "@line1b", new StringFormat(50), k1.line1b);
      this.club.DB.Param(cmd, "@line4", new StringFormat(50), k1.line4);
      this.club.DB.Param(cmd, "@line4b", new StringFormat(50), k1.line4b);
      this.club.DB.Param(cmd, "@line6", new StringFormat(50), k1.line6);
      this.club.DB.Param(cmd, "@line6b", new StringFormat(50), k1.line6b);
      this.club.DB.Param(cmd, "@c1", k1.c1);
      this.club.DB.Param(cmd, "@c2", k1.c2);
      this.club.DB.Param(cmd, "@c3", k1.c3);
      // The insert runs at once on this command, and the returned count of affected rows is
      // discarded.
      cmd.ExecuteNonQuery();
    }
  }
}
