/*
 * Loads a club's stored tax form data from two tables whose names start with club.DB.Prefix.
 * get204_NY reads one header row keyed on the club into a C204NY. It then reads that club's
 * partner rows, ordered by tny2_line, and attaches each one to the header object through
 * addPartner. AlreadyGenerated_NY runs the same header query and only reports whether a row
 * exists. Both methods use the class's club field for the database access and the ID, and bind
 * that ID as the @club parameter instead of writing it into the SQL text.
 */
using System; 			// Exception
using System.Data; 		// IDbDataParameter, IDataReader
using System.IO; 		// TextReader
using System.Text; 		// StringBuilder
using System.Collections; 	// IEnumerator
using JalmeTro.Testing;
using JalmeTro.Util;

//Tax
// Object for reading & writing our database
namespace JalmeTro.ClubAccounting 
{public partial class ReportTaxPrinter2007 : Report 
{

/// <summary>
/// The result is never null: when no header row exists, the header fields stay at whatever C204NY
/// sets by default, but partner rows are still read and added.
/// </summary>
public C204NY get204_NY()
{
	// Only the table prefix is concatenated into the SQL; the club value goes in as a bound
	// parameter.
	IDbCommand cmd = club.DB.Cmd(
	      "select * " +
	      "  from " + club.DB.Prefix + "ICA_TAX07_NY_204 " +
	      "  where tny1_club =  " +
	      " 	 @club " 
	  );
	// The name passed here must match the @club placeholder in the query text exactly.
	club.DB.Param(cmd, "@club", club.ID);
			
	C204NY out204 = new C204NY();
			
	// Only the first matching row is read, and any further rows for the same club are ignored. The
	// using block closes this reader before the second query runs.
	using (IDataReader reader1 = cmd.ExecuteReader())
		if (reader1.Read())
	        {
	        	
	        	// String columns are cast directly, so a NULL column arrives as DBNull and the
	        	// cast throws InvalidCastException; every text column in the row must hold a
	        	// value.
	        	out204.club_name = (string)reader1["tny1_club_name"];
	        	out204.club_address = (string)reader1["tny1_club_address"];
	        	out204.club_city = (string)reader1["tny1_club_city"];
	        	out204.club_state = (string)reader1["tny1_club_state"];
	        	out204.club_zip = (string)reader1["tny1_club_zip"];
	        	out204.club_ein = (string)reader1["tny1_club_ein"];
	        	out204.date_started = (string)reader1["tny1_date_started"];
	        	out204.reason = (string)reader1["tny1_reason"];
	        	out204.p1_scan_line = (string)reader1["tny1_p1_scan_line"];
	        	out204.p2_scan_line = (string)reader1["tny1_p2_scan_line"];
	        	out204.p3_scan_line = (string)reader1["tny1_p3_scan_line"];
	        	out204.p4_scan_line = (string)reader1["tny1_p4_scan_line"];
	        	out204.p5_scan_line = (string)reader1["tny1_p5_scan_line"];
	        	out204.p6_scan_line = (string)reader1["tny1_p6_scan_line"];
	        	out204.p7_scan_line = (string)reader1["tny1_p7_scan_line"];
	        	out204.p8_scan_line = (string)reader1["tny1_p8_scan_line"];
	        	out204.patt_scan_line = (string)reader1["tny1_patt_scan_line"];
	        	// Flag columns are unboxed straight to bool, so the provider must return a boolean
	        	// value, not an integer or NULL.
	        	out204.c1_1 = (bool)reader1["tny1_c1_1"];
	        	out204.c1_2 = (bool)reader1["tny1_c1_2"];
	        	out204.c1_2 = (bool)reader1["tny1_c1_2"];
	        	out204.c1_3 = (bool)reader1["tny1_c1_3"];
	        	out204.c1_4 = (bool)reader1["tny1_c1_4"];
	        	out204.c1_5 = (bool)reader1["tny1_c1_5"];
	        	out204.c2_1 = (bool)reader1["tny1_c2_1"];
	        	out204.c2_2 = (bool)reader1["tny1_c2_2"];
	        	out204.c2_3 = (bool)reader1["tny1_c2_3"];
	        	out204.c2_4 = (bool)reader1["tny1_c2_4"];
	        	out204.c3_1 = (bool)reader1["tny1_c3_1"];
	        	out204.c3_2 = (bool)reader1["tny1_c3_2"];
	        	out204.c3_3 = (bool)reader1["tny1_c3_3"];
	        	out204.c3_4 = (bool)reader1["tny1_c3_4"];
	        	out204.lineB1 = (bool)reader1["tny1_lineB1"];
	        	out204.lineG1 = (bool)reader1["tny1_lineG1"];
	        	out204.lineG2 = (bool)reader1["tny1_lineG2"];
	        	out204.lineH = (bool)reader1["tny1_lineH"];
	        	out204.lineI = (bool)reader1["tny1_lineI"];
	        	out204.lineJ = (bool)reader1["tny1_lineJ"];
	        	out204.lineK = (bool)reader1["tny1_lineK"];
	        	out204.lineL = (bool)reader1["tny1_lineL"];
	        	out204.lineM = (bool)reader1["tny1_lineM"];
	        	out204.lineN = (bool)reader1["tny1_lineN"];
	        	out204.lineO = (bool)reader1["tny1_lineO"];
	        	out204.line117 = (bool)reader1["tny1_line117"];
	        	// Money columns come back boxed as decimal and must be unboxed to decimal before
	        	// the conversion to double, because a direct double cast on the boxed object would
	        	// throw. For example, a stored 1234.50 becomes the double 1234.5.
	        	out204.a3 = (double)(decimal)reader1["tny1_a3"];
	        	out204.s3 = (double)(decimal)reader1["tny1_s3"];
	        	out204.line91 = (double)(decimal)reader1["tny1_line91"];
	        	out204.line92 = (double)(decimal)reader1["tny1_line92"];
	        	out204.line94 = (double)(decimal)reader1["tny1_line94"];
	        	out204.line95 = (double)(decimal)reader1["tny1_line95"];
	        	out204.line97 = (double)(decimal)reader1["tny1_line97"];
	        	out204.line99 = (double)(decimal)reader1["tny1_line99"];
	        	out204.line102 = (double)(decimal)reader1["tny1_line102"];
	        	out204.line103 = (double)(decimal)reader1["tny1_line103"];
	        	out204.line104 = (double)(decimal)reader1["tny1_line104"];
	        	out204.line106 = (double)(decimal)reader1["tny1_line106"];
	        	out204.line106b_1 = (double)(decimal)reader1["tny1_line106b_1"];
	        	out204.line106b_2 = (double)(decimal)reader1["tny1_line106b_2"];
	        	// These two columns are unboxed as int, so the column type must map to a 32-bit
	        	// integer; a bigint or decimal value would throw here.
	        	out204.line106f_1 = (int)reader1["tny1_line106f_1"];
	        	out204.line106f_2 = (int)reader1["tny1_line106f_2"];
	        	out204.line107a = (double)(decimal)reader1["tny1_line107a"];
	        	// Paired with the amount above, this field is read as text rather than as a
	        	// number.
	        	out204.line107b = (string)reader1["tny1_line107b"];
	        	out204.line108 = (double)(decimal)reader1["tny1_line108"];
	        	out204.line109a = (double)(decimal)reader1["tny1_line109a"];
	        	out204.line109b = (string)reader1["tny1_line109b"];
	        	out204.line110 = (double)(decimal)reader1["tny1_line110"];
	        	out204.line107_num = (string)reader1["tny1_line107_num"];
	        	out204.line109_num = (string)reader1["tny1_line109_num"];
	        	
	        }
	        
	// The cmd variable is reassigned to a new command for the partner table. The order by clause
	// fixes the sequence in which partners reach addPartner.
	cmd = club.DB.Cmd(
	      "select * " +
	      "  from " + club.DB.Prefix + "ICA_TAX07_NY_204_ATT1" +
	      "  where tny2_club =  " +
	      " 	 @club " +
	      "	order by tny2_line "
	      
	 );
	// The new command needs its own @club binding, because the binding made on the first command
	// does not carry over.
	club.DB.Param(cmd, "@club", club.ID);
   		
   		// Each row builds one fresh record. With zero rows, no partner is added and the header
   		// object is returned as it is.
   		using (IDataReader reader2 = cmd.ExecuteReader())
	        while (reader2.Read())
	        {
	        	C204record_NY rec = new C204record_NY();
	        	
	        	// The member id is unboxed as int, while every other identifying column in the row
	        	// is read as a string.
	        	rec.id = (int)reader2["tny2_member"];
	        	rec.name = (string)reader2["tny2_name"];
	        	rec.address1 = (string)reader2["tny2_address1"];
	        	rec.address2 = (string)reader2["tny2_address2"];
	        	rec.city = (string)reader2["tny2_city"];
	        	rec.state = (string)reader2["tny2_state"];
	        	rec.zip = (string)reader2["tny2_zip"];
	        	rec.ssn = (string)reader2["tny2_ssn"];
	        	rec.p1_scan_line = (string)reader2["tny2_p1_scan_line"];
	        	rec.p2_scan_line = (string)reader2["tny2_p2_scan_line"];
	        	rec.p3_scan_line = (string)reader2["tny2_p3_scan_line"];
	        	rec.p4_scan_line = (string)reader2["tny2_p4_scan_line"];
	        	// The share is converted the same way as the money columns, so a stored 25.00
	        	// becomes 25.0.
	        	rec.percent = (double)(decimal)reader2["tny2_percent"];
	        	rec.nys_full = (bool)reader2["tny2_nys_full"];
	        	rec.nyc_full = (bool)reader2["tny2_nyc_full"];
	        	rec.yonkers_full = (bool)reader2["tny2_yonkers_full"];
	        	rec.nys_part = (bool)reader2["tny2_nys_part"];
	        	rec.nyc_part = (bool)reader2["tny2_nyc_part"];
	        	rec.yonkers_part = (bool)reader2["tny2_yonkers_part"];
	        	rec.nys_nonres = (bool)reader2["tny2_nys_nonres"];
	        	rec.yonkers_nonres = (bool)reader2["tny2_yonkers_nonres"];
	        	rec.final = (bool)reader2["tny2_final"];
	        	rec.amended = (bool)reader2["tny2_amended"];
	        	rec.lineA_investment = (bool)reader2["tny2_lineA_investment"];
	        	rec.lineD_general = (bool)reader2["tny2_lineD_general"];
	        	rec.lineD_limited = (bool)reader2["tny2_lineD_limited"];
	        	rec.lineE_individual = (bool)reader2["tny2_lineE_individual"];
	           	rec.lineG = (bool)reader2["tny2_lineG"];
	        	rec.d1_1 = (double)(decimal)reader2["tny2_d1_1"];
	        	rec.d1_2 = (double)(decimal)reader2["tny2_d1_2"];
	        	rec.d1_3 = (double)(decimal)reader2["tny2_d1_3"];
	        	rec.d2_1 = (double)(decimal)reader2["tny2_d2_1"];
	        	rec.d2_2 = (double)(decimal)reader2["tny2_d2_2"];
	        	rec.d2_3 = (double)(decimal)reader2["tny2_d2_3"];
	        	rec.line_5 = (double)(decimal)reader2["tny2_line_5"];
	        	rec.line_6 = (double)(decimal)reader2["tny2_line_6"];
	        	rec.line_8 = (double)(decimal)reader2["tny2_line_8"];
	        	rec.line_9 = (double)(decimal)reader2["tny2_line_9"];
	        	rec.line_11 = (double)(decimal)reader2["tny2_line_11"];
	        	rec.line_13 = (double)(decimal)reader2["tny2_line_13"];
	        	rec.line_16 = (double)(decimal)reader2["tny2_line_16"];
	        	rec.line_17 = (double)(decimal)reader2["tny2_line_17"];
	        	rec.line_18 = (double)(decimal)reader2["tny2_line_18"];
	        	rec.line_20a = (double)(decimal)reader2["tny2_line_20a"];
	        	rec.line_20b = (string)reader2["tny2_line_20b"];
	        	rec.line_21 = (double)(decimal)reader2["tny2_line_21"];
	        	rec.line_22a = (double)(decimal)reader2["tny2_line_22a"];
	        	rec.line_22b = (string)reader2["tny2_line_22b"];
	        	rec.line_23 = (double)(decimal)reader2["tny2_line_23"];
	        	rec.line_20_num = (string)reader2["tny2_line_20_num"];
	        	rec.line_22_num = (string)reader2["tny2_line_22_num"];
	        	// Records are added in query order, so the partner order inside out204 follows
	        	// tny2_line.
	        	out204.addPartner(rec);
	 	}
	    // Both readers have been disposed by this point, since each using block ends before this
	    // return.
	    return out204;
}
        
/// <summary>
/// Returns true when at least one header row exists for the club. It selects every column but only
/// checks whether a first row can be read.
/// </summary>
public bool AlreadyGenerated_NY()
{
    IDbCommand cmd = club.DB.Cmd(
        "select * "+
        "  from "+club.DB.Prefix+"ICA_TAX07_NY_204 " +
        "  where tny1_club =  " +
        " 	 @club "     );
    club.DB.Param(cmd, "@club", club.ID);
    using (IDataReader reader = cmd.ExecuteReader())
    {
       // Returning inside the using block still disposes the reader before the method exits.
       if (reader.Read()) {
       	   return true;
       }
    }
    // This is reached only when the query returned no rows for the club.
    return false;
}
}
}
