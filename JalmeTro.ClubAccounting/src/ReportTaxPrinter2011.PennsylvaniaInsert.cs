/*
 * Writes two kinds of tax-form rows into the club's database: one method stores a single member's
 * K-1 record, and the other stores the club's 1065 record and returns the key the database gave
 * the new row. Both build a fixed INSERT against a table named club.DB.Prefix plus a constant,
 * bind each value through club.DB.Param, and run it with ExecuteNonQuery. Text fields go in with
 * StringFormat(100), amounts are cast to decimal and bound with DecimalFormat(19, 6), and
 * flag-like fields use the overload with no format object. The two methods share only the club's
 * DB object. Neither calls the other, and the key returned by the 1065 insert is not passed into
 * the K-1 insert.
 */
using System.Data;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
		/// <summary>
		/// Stores one member's K-1 figures as a new row and returns nothing, so a caller that needs
		/// the row's key must look it up itself. The row is identified in the data by club.ID and
		/// k1.memId. Nothing here checks for an existing row with the same pair, so calling it
		/// twice for one member attempts two inserts. Whether the second one succeeds depends on
		/// the table; if the database rejects it, ExecuteNonQuery throws.
		/// </summary>
		private void InsertK1_PA(CK1_PA k1)
		{
			// memId is read once into a local and bound as @member. Every other value comes from
			// k1, except the club, which comes from club.ID.
			int memId = k1.memId;
			// Only club.DB.Prefix is concatenated into the SQL text, and it is joined to the table
			// name with no separator, so any separator it needs must be part of the prefix itself.
			// The column list and the values list pair up by position, 36 entries each. A new
			// field therefore needs a column, a placeholder in the same slot, and a Param call
			// with the same name. Padding spaces and tabs inside the literals are ignored by SQL,
			// and the blank at each join keeps pieces such as "tpa2_c_llc)" and " values" from
			// fusing.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX11_PA_K1 " +
				"(                                                " +
				"   tpa2_club         , 	                        " +
				"	tpa2_member       ,                         " +
				"   tpa2_first_name , 	                        " +
				"	tpa2_last_name ,                            " +
				"   tpa2_ssn1 ,                                 " +
				"   tpa2_ssn2 ,                                 " +
				"   tpa2_ssn3 ,                                 " +
				"   tpa2_address ,                              " +
				"   tpa2_city ,                                 " +
				"   tpa2_state ,                                " +
				"   tpa2_zip ,                                  " +
				"   tpa2_club_name ,                            " +
				"   tpa2_club_ein1 ,                            " +
				"   tpa2_club_ein2 ,                            " +
				"   tpa2_club_city ,                            " +
				"   tpa2_club_state ,                           " +
				"   tpa2_club_zip ,                             " +
				"   tpa2_club_account ,                         " +
				"   tpa2_res_code ,                             " +
				"   tpa2_d1 ,                                   " +
				"   tpa2_d2 ,                                   " +
				"   tpa2_d3 ,                                   " +
				"   tpa2_line2 ,                                " +
				"   tpa2_line3 ,                                " +
				"   tpa2_line4 ,                                " +
				"   tpa2_line8 ,                                " +
				"	tpa2_line10 ,                               " +
				"	tpa2_line16 ,                               " +
				"	tpa2_c_loss ,                               " +
				"	tpa2_c_final ,                              " +
				"	tpa2_c_amended ,                            " +
				"   tpa2_c_individual ,                         " +
				"   tpa2_c_general ,                            " +
				"   tpa2_c_limited ,                            " +
				"   tpa2_c_partnership ,                        " +
				"   tpa2_c_llc)                                 " +

				" values                                        " +
				"( " +
				"   @club         , 	                        " +
				"	@member       ,                         " +
				"   @first_name , 	                        " +
				"	@last_name ,                            " +
				"   @ssn1 ,                                 " +
				"   @ssn2 ,                                 " +
				"   @ssn3 ,                                 " +
				"   @address ,                              " +
				"   @city ,                                 " +
				"   @state ,                                " +
				"   @zip ,                                  " +
				"   @club_name ,                            " +
				"   @club_ein1 ,                            " +
				"   @club_ein2 ,                            " +
				"   @club_city ,                            " +
				"   @club_state ,                           " +
				"   @club_zip ,                             " +
				"   @club_account ,                         " +
				"   @res_code ,                             " +
				"   @d1 ,                                   " +
				"   @d2 ,                                   " +
				"   @d3 ,                                   " +
				"   @line2 ,                                " +
				"	@line3 ,                                " +
				"	@line4 ,                                " +
				"	@line8 ,                                " +
				"	@line10 ,                               " +
				"	@line16 ,                               " +
				"	@c_loss ,                               " +
				"	@c_final ,                              " +
				"	@c_amended ,                            " +
				"   @c_individual ,                         " +
				"   @c_general ,                            " +
				"   @c_limited ,                            " +
				"   @c_partnership ,                        " +
				"   @c_llc) "

			);
			// The club id and member id use the Param overload without a format object, so each
			// parameter's type follows its own value.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memId);
			// Each text field gets a fresh StringFormat(100): names, the three ssn parts, address
			// parts, the club name, club_ein1 and club_ein2, and the d1 to d3 values. Every one
			// uses the same 100 argument, so a longer value meets the same limit whichever field
			// it is in.
			club.DB.Param(cmd, "@first_name", new StringFormat(100), k1.first_name);
			club.DB.Param(cmd, "@last_name", new StringFormat(100), k1.last_name);
			// The three ssn fields are bound as three separate columns. This method neither joins
			// nor checks them, so they are stored exactly as the k1 object holds them.
			club.DB.Param(cmd, "@ssn1", new StringFormat(100), k1.ssn1);
			club.DB.Param(cmd, "@ssn2", new StringFormat(100), k1.ssn2);
			club.DB.Param(cmd, "@ssn3", new StringFormat(100), k1.ssn3);
			club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
			club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
			club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
			club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
			club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
			club.DB.Param(cmd, "@club_ein1", new StringFormat(100), k1.club_ein1);
			club.DB.Param(cmd, "@club_ein2", new StringFormat(100), k1.club_ein2);
			club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
			club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
			club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
			club.DB.Param(cmd, "@club_account", new StringFormat(100), k1.club_account);
			club.DB.Param(cmd, "@res_code", new StringFormat(100), k1.res_code);
			// d1, d2 and d3 are bound as text, not amounts, even though they sit next to the
			// numeric line columns in the column list.
			club.DB.Param(cmd, "@d1", new StringFormat(100), k1.d1);
			club.DB.Param(cmd, "@d2", new StringFormat(100), k1.d2);
			club.DB.Param(cmd, "@d3", new StringFormat(100), k1.d3);
			// Each line amount is cast to decimal in C# before binding, so the database always
			// receives a decimal paired with DecimalFormat(19, 6). All six amount lines (2, 3, 4,
			// 8, 10 and 16) use the same (19, 6) arguments, and the cast runs before the database
			// sees anything.
			club.DB.Param(cmd, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
			club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
			club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (decimal)k1.line4);
			club.DB.Param(cmd, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
			club.DB.Param(cmd, "@line10", new DecimalFormat(19, 6), (decimal)k1.line10);
			club.DB.Param(cmd, "@line16", new DecimalFormat(19, 6), (decimal)k1.line16);
			// The c_ values use the unformatted overload, so each parameter's type comes from the
			// field's own value. The eight values map one-to-one onto the eight tpa2_c_ columns,
			// from c_loss through c_llc.
			club.DB.Param(cmd, "@c_loss", k1.c_loss);
			club.DB.Param(cmd, "@c_final", k1.c_final);
			club.DB.Param(cmd, "@c_amended", k1.c_amended);
			club.DB.Param(cmd, "@c_individual", k1.c_individual);
			club.DB.Param(cmd, "@c_general", k1.c_general);
			club.DB.Param(cmd, "@c_limited", k1.c_limited);
			club.DB.Param(cmd, "@c_partnership", k1.c_partnership);
			club.DB.Param(cmd, "@c_llc", k1.c_llc);
			// Runs the insert. The affected-row count it returns is dropped, and any database
			// error surfaces as an exception from this call.
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores the club's 1065 figures as one new row, then reads back the identity value the
		/// database assigned and returns it, or 0 if that query yields no row. Unlike the K-1
		/// insert there is no member column, so the row is tied to the club only through club.ID.
		/// </summary>
		private int Insert1065_PA(C1065PA i1065)
		{
			// Starts at 0 so that a read returning no row leaves 0 as the result. A caller can
			// tell that case apart from a real key only if real keys are never 0.
			int ident = 0;
			// Built the same way as the K-1 statement: a prefixed table name, then column and
			// value lists that must pair position by position. Columns run in this order: club
			// identity and address, the main lines, the
			// p65/cash/initial/final/addresschange/amended flags, c2 to c11, then the pa_, pb_,
			// pd1_, pd2 to pd4 and pm1_ groups. The values list repeats that order with the tpa1_
			// prefix dropped; for example, tpa1_pd1_line10 pairs with @pd1_line10.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX11_PA_1065                   " +
				"(                                                                     " +
				"      tpa1_club,                                                      " +
				"      tpa1_club_ein1,                                                 " +
				"      tpa1_club_ein2,                                                 " +
				"      tpa1_club_name,                                                 " +      
				"      tpa1_pa_account,                                                " +
				"      tpa1_naic_code,                                                 " +
				"      tpa1_club_address,                                              " +
				"      tpa1_club_city,                                                 " +
				"      tpa1_club_state,                                                " +
				"      tpa1_club_zip,                                                  " +
				"      tpa1_start_date,                                                " +
				"      tpa1_line3,                                                     " +
				"      tpa1_line4,                                                     " +
				"      tpa1_line5b,                                                    " +
				"      tpa1_line9,                                                     " +
				"      tpa1_line10,                                                    " +
				"      tpa1_line11,                                                    " +
				"      tpa1_line12,                                                    " +
				"      tpa1_line15,                                                    " +


				"      tpa1_c_p65,                                                     " +
				"      tpa1_c_cash,                                                    " +
				"      tpa1_c_initial,                                                 " +
				"      tpa1_c_final,                                                   " +
				"      tpa1_c_addresschange,                                           " +
				"      tpa1_c_amended,                                                 " +

				"      tpa1_c2,                                                        " +
				"      tpa1_c3,                                                        " +
				"      tpa1_c4,                                                        " +
				"      tpa1_c5,                                                        " +
				"      tpa1_c6,                                                        " +
				"      tpa1_c7,                                                        " +
				"      tpa1_c8,                                                        " +
				"      tpa1_c9,                                                        " +
				"      tpa1_c10,                                                       " +
				"      tpa1_c11,                                                       " +

				"      tpa1_pa_line1,                                                  " +
				"      tpa1_pa_line3,                                                  " +
				"      tpa1_pa_line4,                                                  " +
				"      tpa1_pa_line6,                                                  " +
				"      tpa1_pa_line7,                                                  " +
				"      tpa1_pa_line8,                                                  " +
				"      tpa1_pa_us_interest_message,                                    " +
				"      tpa1_pa_pa_interest_message,                                    " +

				"      tpa1_pb_line1 ,                                                 " +
				"      tpa1_pb_line3 ,                                                 " +
				"      tpa1_pb_line4 ,                                                 " +
				"      tpa1_pb_line6 ,                                                 " +
				"      tpa1_pb_line7 ,                                                 " +
				"      tpa1_pb_line8 ,                                                 " +
				"      tpa1_pb_line9 ,                                                 " +
				"      tpa1_pb_us_dividend_message,                                    " +
				"      tpa1_pb_pa_dividend_message,                                    " +

				"      tpa1_pd1_line3 ,                                                " +
				"      tpa1_pd1_line4 ,                                                " +
				"      tpa1_pd1_line7 ,                                                " +
				"      tpa1_pd1_line8 ,                                                " +
				"	   tpa1_pd1_line10,                                                " +
				"	   tpa1_pd1_line12,                                                " +
				"	   tpa1_pd1_line14,                                                " +
				"	   tpa1_pd1_line16,                                                " +
				"      tpa1_pd1_line17,                                                " +
				"      tpa1_pd1_line18,                                                " +

				"      tpa1_pd2_c_blank,                                               " +
				"      tpa1_pd3_c_blank,                                               " +
				"      tpa1_pd4_c_blank,                                               " +

				"	   tpa1_pm1_line4a,                                                " +
				"      tpa1_pm1_line4c,                                                " +
				"      tpa1_pm1_line5a,                                                " +
				"      tpa1_pm1_line5d,                                                " +
				"      tpa1_pm1_line7a,                                                " +
				"      tpa1_pm1_line7e,                                                " +
				"      tpa1_pm1_line8a,                                                " +
				"      tpa1_pm1_line8d,                                                " +
				"      tpa1_pm1_line8e,                                                " +
				"      tpa1_pm1_line11a,                                               " +
				"      tpa1_pm1_line11c,                                               " +
				"      tpa1_pm1_line12a,                                               " +
				"      tpa1_pm1_line12c,                                               " +
				"      tpa1_pm1_line12d,                                               " +
				"      tpa1_pm1_line12e) " +
				
				" values " +
				"(    " +
				"      @club              ,                                                 " +
				"      @club_ein1,                                                     " +
				"      @club_ein2,                                                     " +
				"      @club_name,                                                     " +
				"      @pa_account,                                                    " +
				"      @naic_code,                                                     " +
				"      @club_address,                                                  " +
				"      @club_city,                                                     " +
				"      @club_state,                                                    " +
				"      @club_zip,                                                      " +
				"      @start_date,                                                    " +
				"      @line3,                                                         " +
				"      @line4,                                                         " +
				"      @line5b,                                                        " +
				"      @line9,                                                         " +
				"      @line10,                                                        " +
				"      @line11,                                                        " +
				"      @line12,                                                        " +
				"      @line15,                                                        " +


				"      @c_p65,                                                         " +
				"      @c_cash,                                                        " +
				"      @c_initial,                                                     " +
				"      @c_final,                                                       " +
				"      @c_addresschange,                                               " +
				"      @c_amended,                                                     " +

				"      @c2,                                                            " +
				"      @c3,                                                            " +
				"      @c4,                                                            " +
				"      @c5,                                                            " +
				"      @c6,                                                            " +
				"      @c7,                                                            " +
				"      @c8,                                                            " +
				"      @c9,                                                            " +
				"      @c10,                                                           " +
				"      @c11,                                                           " +

				"      @pa_line1,                                                      " +
				"      @pa_line3,                                                      " +
				"      @pa_line4,                                                      " +
				"      @pa_line6,                                                      " +
				"      @pa_line7,                                                      " +
				"      @pa_line8,                                                      " +
				"      @pa_us_interest_message,                                        " +
				"      @pa_pa_interest_message,                                        " +

				"      @pb_line1 ,                                                     " +
				"      @pb_line3 ,                                                     " +
				"      @pb_line4 ,                                                     " +
				"      @pb_line6 ,                                                     " +
				"      @pb_line7 ,                                                     " +
				"      @pb_line8 ,                                                     " +
				"      @pb_line9 ,                                                     " +
				"      @pb_us_dividend_message,                                        " +
				"      @pb_pa_dividend_message,                                        " +

				"      @pd1_line3 ,                                                    " +
				"      @pd1_line4 ,                                                    " +
				"      @pd1_line7 ,                                                    " +
				"      @pd1_line8 ,                                                    " +
				"	   @pd1_line10,                                                    " +
				"	   @pd1_line12,                                                    " +
				"	   @pd1_line14,                                                    " +
				"	   @pd1_line16,                                                    " +
				"      @pd1_line17,                                                    " +
				"      @pd1_line18,                                                    " +

				"      @pd2_c_blank,                                                   " +
				"      @pd3_c_blank,                                                   " +
				"      @pd4_c_blank,                                                   " +

				"	   @pm1_line4a,                                                    " +
				"      @pm1_line4c,                                                    " +
				"      @pm1_line5a,                                                    " +
				"      @pm1_line5d,                                                    " +
				"      @pm1_line7a,                                                    " +
				"      @pm1_line7e,                                                    " +
				"      @pm1_line8a,                                                    " +
				"      @pm1_line8d,                                                    " +
				"      @pm1_line8e,                                                    " +
				"      @pm1_line11a,                                                   " +
				"      @pm1_line11c,                                                   " +
				"      @pm1_line12a,                                                   " +
				"      @pm1_line12c,                                                   " +
				"      @pm1_line12d,                                                   " +
				"      @pm1_line12e)"
				);
		   

			// Only @club comes from the club object. The name, address, account, code and ein
			// values all come from i1065, so the stored copies are whatever the caller put into
			// that object.
			club.DB.Param(cmd, "@club", club.ID);
			// club_ein1 and club_ein2 are bound as two separate text columns, with no joining or
			// checking here.
			club.DB.Param(cmd, "@club_ein1", new StringFormat(100), i1065.club_ein1);
			club.DB.Param(cmd, "@club_ein2", new StringFormat(100), i1065.club_ein2);
			club.DB.Param(cmd, "@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd, "@pa_account", new StringFormat(100), i1065.pa_account);
			club.DB.Param(cmd, "@naic_code", new StringFormat(100), i1065.naic_code);
			club.DB.Param(cmd, "@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd, "@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd, "@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
			// start_date is bound as text with StringFormat(100), not as a date, so it is stored
			// exactly as the string on i1065, with no parsing or date check in this method.
			club.DB.Param(cmd, "@start_date", new StringFormat(100), i1065.start_date);
			// Main-page amounts, eight in all from line3 to line15. Each is cast to decimal and
			// bound with DecimalFormat(19, 6), the same pair used for every amount in both
			// methods.
			club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)i1065.line3);
			club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (decimal)i1065.line4);
			club.DB.Param(cmd, "@line5b", new DecimalFormat(19, 6), (decimal)i1065.line5b);
			club.DB.Param(cmd, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
			club.DB.Param(cmd, "@line10", new DecimalFormat(19, 6), (decimal)i1065.line10);
			club.DB.Param(cmd, "@line11", new DecimalFormat(19, 6), (decimal)i1065.line11);
			club.DB.Param(cmd, "@line12", new DecimalFormat(19, 6), (decimal)i1065.line12);
			club.DB.Param(cmd, "@line15", new DecimalFormat(19, 6), (decimal)i1065.line15);


			// The six return-level flags use the unformatted overload, so their parameter types
			// come from the field values. Their order matches the six tpa1_c_ columns after
			// tpa1_line15.
			club.DB.Param(cmd, "@c_p65", i1065.c_p65);
			club.DB.Param(cmd, "@c_cash", i1065.c_cash);
			club.DB.Param(cmd, "@c_initial", i1065.c_initial);
			club.DB.Param(cmd, "@c_final", i1065.c_final);
			club.DB.Param(cmd, "@c_addresschange", i1065.c_addresschange);
			club.DB.Param(cmd, "@c_amended", i1065.c_amended);

			// c2 to c11 are ten more unformatted values bound in sequence. There is no c1,
			// matching the column list, which also starts at tpa1_c2.
			club.DB.Param(cmd, "@c2", i1065.c2);
			club.DB.Param(cmd, "@c3", i1065.c3);
			club.DB.Param(cmd, "@c4", i1065.c4);
			club.DB.Param(cmd, "@c5", i1065.c5);
			club.DB.Param(cmd, "@c6", i1065.c6);
			club.DB.Param(cmd, "@c7", i1065.c7);
			club.DB.Param(cmd, "@c8", i1065.c8);
			club.DB.Param(cmd, "@c9", i1065.c9);
			club.DB.Param(cmd, "@c10", i1065.c10);
			club.DB.Param(cmd, "@c11", i1065.c11);

			// pa_ group: six amounts cast to decimal, followed by two message strings.
			club.DB.Param(cmd, "@pa_line1", new DecimalFormat(19, 6), (decimal)i1065.pa_line1);
			club.DB.Param(cmd, "@pa_line3", new DecimalFormat(19, 6), (decimal)i1065.pa_line3);
			club.DB.Param(cmd, "@pa_line4", new DecimalFormat(19, 6), (decimal)i1065.pa_line4);
			club.DB.Param(cmd, "@pa_line6", new DecimalFormat(19, 6), (decimal)i1065.pa_line6);
			club.DB.Param(cmd, "@pa_line7", new DecimalFormat(19, 6), (decimal)i1065.pa_line7);
			club.DB.Param(cmd, "@pa_line8", new DecimalFormat(19, 6), (decimal)i1065.pa_line8);
			// The two interest messages are strings, not amounts, so they get the same
			// StringFormat(100) binding as the address fields rather than DecimalFormat.
			club.DB.Param(cmd, "@pa_us_interest_message", new StringFormat(100), i1065.pa_us_interest_message);
			club.DB.Param(cmd, "@pa_pa_interest_message", new StringFormat(100), i1065.pa_pa_interest_message);

			// pb_ group mirrors pa_: seven amounts, line1 through line9 with gaps, then two
			// dividend message strings bound as text.
			club.DB.Param(cmd, "@pb_line1", new DecimalFormat(19, 6), (decimal)i1065.pb_line1);
			club.DB.Param(cmd, "@pb_line3", new DecimalFormat(19, 6), (decimal)i1065.pb_line3);
			club.DB.Param(cmd, "@pb_line4", new DecimalFormat(19, 6), (decimal)i1065.pb_line4);
			club.DB.Param(cmd, "@pb_line6", new DecimalFormat(19, 6), (decimal)i1065.pb_line6);
			club.DB.Param(cmd, "@pb_line7", new DecimalFormat(19, 6), (decimal)i1065.pb_line7);
			club.DB.Param(cmd, "@pb_line8", new DecimalFormat(19, 6), (decimal)i1065.pb_line8);
			club.DB.Param(cmd, "@pb_line9", new DecimalFormat(19, 6), (decimal)i1065.pb_line9);
			club.DB.Param(cmd, "@pb_us_dividend_message", new StringFormat(100), i1065.pb_us_dividend_message);
			club.DB.Param(cmd, "@pb_pa_dividend_message", new StringFormat(100), i1065.pb_pa_dividend_message);

			// pd1_ group: ten amounts, bound in the same order as their tpa1_pd1_ columns.
			club.DB.Param(cmd, "@pd1_line3", new DecimalFormat(19, 6), (decimal)i1065.pd1_line3);
			club.DB.Param(cmd, "@pd1_line4", new DecimalFormat(19, 6), (decimal)i1065.pd1_line4);
			club.DB.Param(cmd, "@pd1_line7", new DecimalFormat(19, 6), (decimal)i1065.pd1_line7);
			club.DB.Param(cmd, "@pd1_line8", new DecimalFormat(19, 6), (decimal)i1065.pd1_line8);
			club.DB.Param(cmd, "@pd1_line10", new DecimalFormat(19, 6), (decimal)i1065.pd1_line10);
			club.DB.Param(cmd, "@pd1_line12", new DecimalFormat(19, 6), (decimal)i1065.pd1_line12);
			club.DB.Param(cmd, "@pd1_line14", new DecimalFormat(19, 6), (decimal)i1065.pd1_line14);
			club.DB.Param(cmd, "@pd1_line16", new DecimalFormat(19, 6), (decimal)i1065.pd1_line16);
			club.DB.Param(cmd, "@pd1_line17", new DecimalFormat(19, 6), (decimal)i1065.pd1_line17);
			club.DB.Param(cmd, "@pd1_line18", new DecimalFormat(19, 6), (decimal)i1065.pd1_line18);

			// The three pd _c_blank values use the unformatted overload like the other flags, so
			// their types follow the field values.
			club.DB.Param(cmd, "@pd2_c_blank", i1065.pd2_c_blank);
			club.DB.Param(cmd, "@pd3_c_blank", i1065.pd3_c_blank);
			club.DB.Param(cmd, "@pd4_c_blank", i1065.pd4_c_blank);

			// pm1_ group: fifteen amounts, ending at pm1_line12e, whose column and placeholder
			// close both lists. Each amount is cast to decimal with the same (19, 6) format.
			club.DB.Param(cmd, "@pm1_line4a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line4a);
			club.DB.Param(cmd, "@pm1_line4c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line4c);
			club.DB.Param(cmd, "@pm1_line5a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line5a);
			club.DB.Param(cmd, "@pm1_line5d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line5d);
			club.DB.Param(cmd, "@pm1_line7a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line7a);
			club.DB.Param(cmd, "@pm1_line7e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line7e);
			club.DB.Param(cmd, "@pm1_line8a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8a);
			club.DB.Param(cmd, "@pm1_line8d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8d);
			club.DB.Param(cmd, "@pm1_line8e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8e);
			club.DB.Param(cmd, "@pm1_line11a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line11a);
			club.DB.Param(cmd, "@pm1_line11c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line11c);
			club.DB.Param(cmd, "@pm1_line12a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12a);
			club.DB.Param(cmd, "@pm1_line12c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12c);
			club.DB.Param(cmd, "@pm1_line12d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12d);
			club.DB.Param(cmd, "@pm1_line12e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12e);
			

			// The insert must finish before the identity query runs, because @@IDENTITY reports
			// the last identity value generated in the current session. If the insert throws, the
			// method stops here and no identity is read.
			cmd.ExecuteNonQuery();
			// In SQL Server, @@IDENTITY is per session and covers every scope. The result is this
			// row's key only when this command runs in the insert's session and no other identity
			// insert happens in between. The using block closes the reader even if parsing throws.
			using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				// At most one row is expected. If Read returns false, ident keeps its starting 0.
				if (rdr.Read())
				{
					// SQL Server returns @@IDENTITY as a numeric value, not an int, so it is
					// converted to text and parsed. For example, a key of 42 arrives as the
					// decimal 42, becomes "42", and parses to 42. A key above int.MaxValue makes
					// int.Parse throw OverflowException.
					ident = int.Parse(rdr[0].ToString());
				}
			}
			// Returns the key to the caller. InsertK1_PA takes no such key, so the K-1 rows it
			// writes carry club and member values but not this one.
			return ident;
		}
	}
}
