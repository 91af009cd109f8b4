// ********************************************
// *** Editing of this file not recommended ***
// ********************************************

using System.Data;

using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
public partial class ReportTaxPrinter2007 : Report
{
	// K-1 WI Table
	void InsertK1_WI(CK1_WI k1)
	{
		// Copies one Wisconsin K-1 record for a single member into the club's tax table as one new
		// row. The SQL text lists every column and a matching named placeholder. The calls that
		// follow bind each placeholder from the same-named field of k1, and the command then runs
		// once. Nothing is read back or returned, and the method itself does not check whether a
		// row for this club and member already exists, so each call adds one more row.
		int member_id = k1.memId;
		// The table name is built by joining the database prefix from club.DB.Prefix to a fixed
		// suffix; all data values go through named parameters. The column list and the values list
		// are matched by position, so adding, removing or moving a column means making the same
		// change in both lists and adding or removing the matching Param call below. If the two
		// lists differ in length, the statement fails when it runs.
		IDbCommand cmd = club.DB.Cmd (@"insert into " + club.DB.Prefix + @"ICA_TAX07_WI_K1 (
          twi2_club         , 	twi2_member       ,
          twi2_club_ein		  ,
          twi2_club_name		  ,
          twi2_club_address		  ,
          twi2_club_city		  ,
          twi2_club_state		  ,
          twi2_club_zip		  ,
          twi2_ssn		  ,
          twi2_name		  ,
          twi2_address		  ,
          twi2_city		  ,
          twi2_state		  ,
          twi2_zip		  ,
          twi2_irs_center		  ,
          twi2_c_general		  ,
          twi2_c_limited		  ,
          twi2_c_domestic		  ,
          twi2_partner_type		  ,
          twi2_d1_1		  ,
          twi2_d1_2		  ,
          twi2_d1_3		  ,
          twi2_d2_1		  ,
          twi2_d2_2		  ,
          twi2_d2_3		  ,
          twi2_res_state		  ,
          twi2_c_apportionment		  ,
          twi2_app_percentage		  ,
          twi2_c_final		  ,
          twi2_c_amended		  ,
          twi2_line5		  ,
          twi2_line5_2		  ,
          twi2_line5_3		  ,
          twi2_line5_4		  ,
          twi2_line6		  ,
          twi2_line6_3		  ,
          twi2_line6_4		  ,
          twi2_line8		  ,
          twi2_line8_3		  ,
          twi2_line8_4		  ,
          twi2_line9		  ,
          twi2_line9_3		  ,
          twi2_line9_4		  ,
          twi2_line11_text		  ,
          twi2_line11		  ,
          twi2_line11_3		  ,
          twi2_line11_4		  ,
          twi2_line13a_text		  ,
          twi2_line13a		  ,
          twi2_line13a_3		  ,
          twi2_line13a_4		  ,
          twi2_line13b_text		  ,
          twi2_line13b		  ,
          twi2_line13b_3		  ,
          twi2_line13b_4		  ,
          twi2_line13c_text		  ,
          twi2_line13c		  ,
          twi2_line13c_3		  ,
          twi2_line13c_4		  ,
          twi2_line16a_text		  ,
          twi2_line16a		  ,
          twi2_line16a_3		  ,
          twi2_line16a_4		  ,
          twi2_line16b_text		  ,
          twi2_line16b		  ,
          twi2_line16b_3		  ,
          twi2_line16b_4		  ,
          twi2_line16c_text		  ,
          twi2_line16c		  ,
          twi2_line16c_3		  ,
          twi2_line16c_4		  ,
          twi2_line18a		  ,
          twi2_line18a_2		  ,
          twi2_line18a_3		  ,
          twi2_line18b		  ,
          twi2_line18b_2		  ,
          twi2_line18b_3		  ,
          twi2_line18c		  ,
          twi2_line18c_2		  ,
          twi2_line18c_3		  ,
          twi2_line19a_text		  ,
          twi2_line19a		  ,
          twi2_line19a_2		  ,
          twi2_line19a_3		  ,
          twi2_line19b_text		  ,
          twi2_line19b		  ,
          twi2_line19b_2		  ,
          twi2_line19b_3		  ,
          twi2_line20_text		  ,
          twi2_line20		  ,
          twi2_line20_2		  ,
          twi2_line20_3		  ,
          twi2_line21		  
          ) 
          values (
           @club         , 	@member       ,
      @club_ein		  ,
      @club_name		  ,
      @club_address		  ,
      @club_city		  ,
      @club_state		  ,
      @club_zip		  ,
      @ssn		  ,
      @name		  ,
      @address		  ,
      @city		  ,
      @state		  ,
      @zip		  ,
      @irs_center		  ,
      @c_general		  ,
      @c_limited		  ,
      @c_domestic		  ,
      @partner_type		  ,
      @d1_1		  ,
      @d1_2		  ,
      @d1_3		  ,
      @d2_1		  ,
      @d2_2		  ,
      @d2_3		  ,
      @res_state		  ,
      @c_apportionment		  ,
      @app_percentage		  ,
      @c_final		  ,
      @c_amended		  ,
      @line5		  ,
      @line5_2		  ,
      @line5_3		  ,
      @line5_4		  ,
      @line6		  ,
      @line6_3		  ,
      @line6_4		  ,
      @line8		  ,
      @line8_3		  ,
      @line8_4		  ,
      @line9		  ,
      @line9_3		  ,
      @line9_4		  ,
      @line11_text		  ,
      @line11		  ,
      @line11_3		  ,
      @line11_4		  ,
      @line13a_text		  ,
      @line13a		  ,
      @line13a_3		  ,
      @line13a_4		  ,
      @line13b_text		  ,
      @line13b		  ,
      @line13b_3		  ,
      @line13b_4		  ,
      @line13c_text		  ,
      @line13c		  ,
      @line13c_3		  ,
      @line13c_4		  ,
      @line16a_text		  ,
      @line16a		  ,
      @line16a_3		  ,
      @line16a_4		  ,
      @line16b_text		  ,
      @line16b		  ,
      @line16b_3		  ,
      @line16b_4		  ,
      @line16c_text		  ,
      @line16c		  ,
      @line16c_3		  ,
      @line16c_4		  ,
      @line18a		  ,
      @line18a_2		  ,
      @line18a_3		  ,
      @line18b		  ,
      @line18b_2		  ,
      @line18b_3		  ,
      @line18c		  ,
      @line18c_2		  ,
      @line18c_3		  ,
      @line19a_text		  ,
      @line19a		  ,
      @line19a_2		  ,
      @line19a_3		  ,
      @line19b_text		  ,
      @line19b		  ,
      @line19b_2		  ,
      @line19b_3		  ,
      @line20_text		  ,
      @line20		  ,
      @line20_2		  ,
      @line20_3		  ,
      @line21		  
      ) ");
		// The club key comes from the report's own club object, not from k1. Every row written
		// here is filed under the club this report belongs to, whatever club the record's text
		// fields name.
		club.DB.Param (cmd, "@club", club.ID);
		// The member key is taken from k1.memId. Together with the club key, it ties the row to
		// one partner of one club.
		club.DB.Param (cmd, "@member", member_id);
		// Identity and address fields are bound as text with StringFormat(100). How longer values
		// are handled depends on StringFormat and the Param overload, so keep the column widths in
		// step with this format if either changes.
		club.DB.Param (cmd, "@club_ein", new StringFormat (100), k1.club_ein);
		club.DB.Param (cmd, "@club_name", new StringFormat (100), k1.club_name);
		club.DB.Param (cmd, "@club_address", new StringFormat (100), k1.club_address);
		club.DB.Param (cmd, "@club_city", new StringFormat (100), k1.club_city);
		club.DB.Param (cmd, "@club_state", new StringFormat (100), k1.club_state);
		club.DB.Param (cmd, "@club_zip", new StringFormat (100), k1.club_zip);
		club.DB.Param (cmd, "@ssn", new StringFormat (100), k1.ssn);
		club.DB.Param (cmd, "@name", new StringFormat (100), k1.name);
		club.DB.Param (cmd, "@address", new StringFormat (100), k1.address);
		club.DB.Param (cmd, "@city", new StringFormat (100), k1.city);
		club.DB.Param (cmd, "@state", new StringFormat (100), k1.state);
		club.DB.Param (cmd, "@zip", new StringFormat (100), k1.zip);
		club.DB.Param (cmd, "@irs_center", new StringFormat (100), k1.irs_center);
		// The three classification flags are bound without a format object, so the Param overload
		// picks the database type from the type of the k1 field.
		club.DB.Param (cmd, "@c_general", k1.c_general);
		club.DB.Param (cmd, "@c_limited", k1.c_limited);
		club.DB.Param (cmd, "@c_domestic", k1.c_domestic);
		club.DB.Param (cmd, "@partner_type", new StringFormat (100), k1.partner_type);
		// Each numeric field is cast to decimal and bound with DecimalFormat(19,6), which allows
		// six places after the point. For example, 12.3456789 has seven places and cannot be held
		// exactly in that scale. The d1 and d2 groups each bind three separate values.
		club.DB.Param (cmd, "@d1_1", new DecimalFormat (19,6), (decimal)k1.d1_1);
		club.DB.Param (cmd, "@d1_2", new DecimalFormat (19,6), (decimal)k1.d1_2);
		club.DB.Param (cmd, "@d1_3", new DecimalFormat (19,6), (decimal)k1.d1_3);
		club.DB.Param (cmd, "@d2_1", new DecimalFormat (19,6), (decimal)k1.d2_1);
		club.DB.Param (cmd, "@d2_2", new DecimalFormat (19,6), (decimal)k1.d2_2);
		club.DB.Param (cmd, "@d2_3", new DecimalFormat (19,6), (decimal)k1.d2_3);
		// This state value is bound as plain text like the address fields, with no check against
		// the state columns above.
		club.DB.Param (cmd, "@res_state", new StringFormat (100), k1.res_state);
		// The apportionment flag is bound without a format object, the same way as the
		// classification flags.
		club.DB.Param (cmd, "@c_apportionment", k1.c_apportionment);
		// The apportionment percentage is bound as text with StringFormat(100), not as a decimal.
		// Any value stored here is kept exactly as k1 holds it as a string, and it is not checked
		// as a number.
		club.DB.Param (cmd, "@app_percentage", new StringFormat (100), k1.app_percentage);
		club.DB.Param (cmd, "@c_final", k1.c_final);
		club.DB.Param (cmd, "@c_amended", k1.c_amended);
		club.DB.Param (cmd, "@line5", new DecimalFormat (19,6), (decimal)k1.line5);
		club.DB.Param (cmd, "@line5_2", new DecimalFormat (19,6), (decimal)k1.line5_2);
		club.DB.Param (cmd, "@line5_3", new DecimalFormat (19,6), (decimal)k1.line5_3);
		club.DB.Param (cmd, "@line5_4", new StringFormat (100), k1.line5_4);
		club.DB.Param (cmd, "@line6", new DecimalFormat (19,6), (decimal)k1.line6);
		club.DB.Param (cmd, "@line6_3", new DecimalFormat (19,6), (decimal)k1.line6_3);
		club.DB.Param (cmd, "@line6_4", new StringFormat (100), k1.line6_4);
		club.DB.Param (cmd, "@line8", new DecimalFormat (19,6), (decimal)k1.line8);
		club.DB.Param (cmd, "@line8_3", new DecimalFormat (19,6), (decimal)k1.line8_3);
		club.DB.Param (cmd, "@line8_4", new StringFormat (100), k1.line8_4);
		club.DB.Param (cmd, "@line9", new DecimalFormat (19,6), (decimal)k1.line9);
		club.DB.Param (cmd, "@line9_3", new DecimalFormat (19,6), (decimal)k1.line9_3);
		club.DB.Param (cmd, "@line9_4", new StringFormat (100), k1.line9_4);
		club.DB.Param (cmd, "@line11_text", new StringFormat (100), k1.line11_text);
		club.DB.Param (cmd, "@line11", new DecimalFormat (19,6), (decimal)k1.line11);
		club.DB.Param (cmd, "@line11_3", new DecimalFormat (19,6), (decimal)k1.line11_3);
		club.DB.Param (cmd, "@line11_4", new StringFormat (100), k1.line11_4);
		club.DB.Param (cmd, "@line13a_text", new StringFormat (100), k1.line13a_text);
		club.DB.Param (cmd, "@line13a", new DecimalFormat (19,6), (decimal)k1.line13a);
		club.DB.Param (cmd, "@line13a_3", new DecimalFormat (19,6), (decimal)k1.line13a_3);
		club.DB.Param (cmd, "@line13a_4", new StringFormat (100), k1.line13a_4);
		club.DB.Param (cmd, "@line13b_text", new StringFormat (100), k1.line13b_text);
		club.DB.Param (cmd, "@line13b", new DecimalFormat (19,6), (decimal)k1.line13b);
		club.DB.Param (cmd, "@line13b_3", new DecimalFormat (19,6), (decimal)k1.line13b_3);
		club.DB.Param (cmd, "@line13b_4", new StringFormat (100), k1.line13b_4);
		club.DB.Param (cmd, "@line13c_text", new StringFormat (100), k1.line13c_text);
		club.DB.Param (cmd, "@line13c", new DecimalFormat (19,6), (decimal)k1.line13c);
		club.DB.Param (cmd, "@line13c_3", new DecimalFormat (19,6), (decimal)k1.line13c_3);
		club.DB.Param (cmd, "@line13c_4", new StringFormat (100), k1.line13c_4);
		club.DB.Param (cmd, "@line16a_text", new StringFormat (100), k1.line16a_text);
		club.DB.Param (cmd, "@line16a", new DecimalFormat (19,6), (decimal)k1.line16a);
		club.DB.Param (cmd, "@line16a_3", new DecimalFormat (19,6), (decimal)k1.line16a_3);
		club.DB.Param (cmd, "@line16a_4", new StringFormat (100), k1.line16a_4);
		club.DB.Param (cmd, "@line16b_text", new StringFormat (100), k1.line16b_text);
		club.DB.Param (cmd, "@line16b", new DecimalFormat (19,6), (decimal)k1.line16b);
		club.DB.Param (cmd, "@line16b_3", new DecimalFormat (19,6), (decimal)k1.line16b_3);
		club.DB.Param (cmd, "@line16b_4", new StringFormat (100), k1.line16b_4);
		club.DB.Param (cmd, "@line16c_text", new StringFormat (100), k1.line16c_text);
		club.DB.Param (cmd, "@line16c", new DecimalFormat (19,6), (decimal)k1.line16c);
		club.DB.Param (cmd, "@line16c_3", new DecimalFormat (19,6), (decimal)k1.line16c_3);
		club.DB.Param (cmd, "@line16c_4", new StringFormat (100), k1.line16c_4);
		club.DB.Param (cmd, "@line18a", new DecimalFormat (19,6), (decimal)k1.line18a);
		club.DB.Param (cmd, "@line18a_2", new DecimalFormat (19,6), (decimal)k1.line18a_2);
		club.DB.Param (cmd, "@line18a_3", new DecimalFormat (19,6), (decimal)k1.line18a_3);
		club.DB.Param (cmd, "@line18b", new DecimalFormat (19,6), (decimal)k1.line18b);
		club.DB.Param (cmd, "@line18b_2", new DecimalFormat (19,6), (decimal)k1.line18b_2);
		club.DB.Param (cmd, "@line18b_3", new DecimalFormat (19,6), (decimal)k1.line18b_3);
		club.DB.Param (cmd, "@line18c", new DecimalFormat (19,6), (decimal)k1.line18c);
		club.DB.Param (cmd, "@line18c_2", new DecimalFormat (19,6), (decimal)k1.line18c_2);
		club.DB.Param (cmd, "@line18c_3", new DecimalFormat (19,6), (decimal)k1.line18c_3);
		club.DB.Param (cmd, "@line19a_text", new StringFormat (100), k1.line19a_text);
		club.DB.Param (cmd, "@line19a", new DecimalFormat (19,6), (decimal)k1.line19a);
		club.DB.Param (cmd, "@line19a_2", new DecimalFormat (19,6), (decimal)k1.line19a_2);
		club.DB.Param (cmd, "@line19a_3", new DecimalFormat (19,6), (decimal)k1.line19a_3);
		club.DB.Param (cmd, "@line19b_text", new StringFormat (100), k1.line19b_text);
		club.DB.Param (cmd, "@line19b", new DecimalFormat (19,6), (decimal)k1.line19b);
		club.DB.Param (cmd, "@line19b_2", new DecimalFormat (19,6), (decimal)k1.line19b_2);
		club.DB.Param (cmd, "@line19b_3", new DecimalFormat (19,6), (decimal)k1.line19b_3);
		club.DB.Param (cmd, "@line20_text", new StringFormat (100), k1.line20_text);
		club.DB.Param (cmd, "@line20", new DecimalFormat (19,6), (decimal)k1.line20);
		club.DB.Param (cmd, "@line20_2", new DecimalFormat (19,6), (decimal)k1.line20_2);
		club.DB.Param (cmd, "@line20_3", new DecimalFormat (19,6), (decimal)k1.line20_3);
		club.DB.Param (cmd, "@line21", new DecimalFormat (19,6), (decimal)k1.line21);

		// Runs the insert once, with no transaction of its own. Any exception the provider raises
		// goes to the caller unhandled, and no row is written. The affected-row count is not
		// checked.
		cmd.ExecuteNonQuery();
	}
}
}
