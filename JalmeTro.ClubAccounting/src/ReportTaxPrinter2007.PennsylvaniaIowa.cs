/*
 * Stores, computes and reads back a club's 2007 Pennsylvania and Iowa partnership returns, in
 * tables whose names start with the database prefix. The Pennsylvania code inserts a return row
 * and lists the members that have K-1 rows. The Iowa code works out a return from the club's
 * distribution totals and each member's allocations. It then swaps the stored return row and
 * per-partner rows for the new ones inside one transaction. Reads go back through the getters or
 * the existence check, and every query filters on club.ID through named parameters bound with
 * club.DB.Param.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007 : Report
	{
		/// <summary>
		/// Inserts one Pennsylvania return row for the current club from the given object and
		/// returns the identity value the database assigned, or 0 when the identity query yields no
		/// row.
		/// </summary>
		private int Insert1065_PA (C1065PA i1065)
		{
			//-- create record for this club and stick it in a database

			int		id = 0;
			// The column list and the values list must keep the same order and count; adding a
			// field means adding a column, a placeholder and a matching Param call below.
			IDbCommand cmd = club.DB.Cmd ("insert into " + club.DB.Prefix + "ICA_TAX07_PA_1065 (" +
				"       tpa1_club, " +
				"       tpa1_club_ein1, " +
				"       tpa1_club_ein2, " +
				"       tpa1_club_name, " +
				"       tpa1_pa_account, " +
				"       tpa1_naic_code, " +
				"       tpa1_club_address, " +
				"       tpa1_club_city, " +
				"       tpa1_club_state, " +
				"       tpa1_club_zip, " +
				"       tpa1_start_date, " +
				"       tpa1_line3, " +
				"       tpa1_line4, " +
				"       tpa1_line5b, " +
				"       tpa1_line9, " +
				"       tpa1_line10, " +
				"       tpa1_line11, " +
				"       tpa1_line12, " +
				"       tpa1_line15, " +
				"       tpa1_c_p65, " +
				"       tpa1_c_cash, " +
				"       tpa1_c_initial, " +
				"       tpa1_c_final, " +
				"       tpa1_c_addresschange, " +
				"       tpa1_c_amended, " +
				"       tpa1_c2, " +
				"       tpa1_c3, " +
				"       tpa1_c4, " +
				"       tpa1_c5, " +
				"       tpa1_c6, " +
				"       tpa1_c7, " +
				"       tpa1_c8, " +
				"       tpa1_c9, " +
				"       tpa1_c10, " +
				"       tpa1_c11, " +
				"       tpa1_pa_line1, " +
				"       tpa1_pa_line3, " +
				"       tpa1_pa_line4, " +
				"       tpa1_pa_line6, " +
				"       tpa1_pa_line7, " +
				"       tpa1_pa_line8, " +
				"       tpa1_pa_us_interest_message, " +
				"       tpa1_pa_pa_interest_message, " +

				"       tpa1_pb_line1 , " +
				"       tpa1_pb_line3 , " +
				"       tpa1_pb_line4 , " +
				"       tpa1_pb_line6 , " +
				"       tpa1_pb_line7 , " +
				"       tpa1_pb_line8 , " +
				"       tpa1_pb_line9 , " +
				"       tpa1_pb_us_dividend_message, " +
				"       tpa1_pb_pa_dividend_message, " +

				"       tpa1_pd1_line3 , " +
				"       tpa1_pd1_line4 , " +
				"       tpa1_pd1_line7 , " +
				"       tpa1_pd1_line8 , " +
				"	tpa1_pd1_line10," +
				"	tpa1_pd1_line12," +
				"	tpa1_pd1_line14," +
				"	tpa1_pd1_line16," +
				"       tpa1_pd1_line17, " +
				"       tpa1_pd1_line18, " +

				"       tpa1_pd2_c_blank, " +
				"       tpa1_pd3_c_blank, " +
				"       tpa1_pd4_c_blank, " +

				"       tpa1_pm1_line4a, " +
				"       tpa1_pm1_line4c, " +
				"       tpa1_pm1_line5a, " +
				"       tpa1_pm1_line5d, " +
				"       tpa1_pm1_line7a, " +
				"       tpa1_pm1_line7e, " +
				"       tpa1_pm1_line8a, " +
				"       tpa1_pm1_line8d, " +
				"       tpa1_pm1_line8e, " +
				"       tpa1_pm1_line11a, " +
				"       tpa1_pm1_line11c, " +
				"       tpa1_pm1_line12a, " +
				"       tpa1_pm1_line12c, " +
				"       tpa1_pm1_line12d, " +
				"       tpa1_pm1_line12e)  " +
			"values (      " +
			"       @club                , " +
				"       @club_ein1, " +
				"       @club_ein2, " +
				"       @club_name, " +
				"       @pa_account, " +
				"       @naic_code, " +
				"       @club_address, " +
				"       @club_city, " +
				"       @club_state, " +
				"       @club_zip, " +
				"       @start_date, " +
				"       @line3, " +
				"       @line4, " +
				"       @line5b, " +
				"       @line9, " +
				"       @line10, " +
				"       @line11, " +
				"       @line12, " +
				"       @line15, " +
				"       @c_p65, " +
				"       @c_cash, " +
				"       @c_initial, " +
				"       @c_final, " +
				"       @c_addresschange, " +
				"       @c_amended, " +
				"       @c2, " +
				"       @c3, " +
				"       @c4, " +
				"       @c5, " +
				"       @c6, " +
				"       @c7, " +
				"       @c8, " +
				"       @c9, " +
				"       @c10, " +
				"       @c11, " +
				"       @pa_line1, " +
				"       @pa_line3, " +
				"       @pa_line4, " +
				"       @pa_line6, " +
				"       @pa_line7, " +
				"       @pa_line8, " +
				"       @pa_us_interest_message, " +
				"       @pa_pa_interest_message, " +


				"       @pb_line1 , " +
				"       @pb_line3 , " +
				"       @pb_line4 , " +
				"       @pb_line6 , " +
				"       @pb_line7 , " +
				"       @pb_line8 , " +
				"       @pb_line9 , " +
				"       @pb_us_dividend_message, " +
				"       @pb_pa_dividend_message, " +

				"       @pd1_line3 , " +
				"       @pd1_line4 , " +
				"       @pd1_line7 , " +
				"       @pd1_line8 , " +
			"	@pd1_line10, " +
			"	@pd1_line12, " +
			"	@pd1_line14, " +
			"	@pd1_line16, " +
				"       @pd1_line17, " +
				"       @pd1_line18, " +

				"       @pd2_c_blank, " +
				"       @pd3_c_blank, " +
				"       @pd4_c_blank, " +

				"       @pm1_line4a, " +
				"       @pm1_line4c, " +
				"       @pm1_line5a, " +
				"       @pm1_line5d, " +
				"       @pm1_line7a, " +
				"       @pm1_line7e, " +
				"       @pm1_line8a, " +
				"       @pm1_line8d, " +
				"       @pm1_line8e, " +
				"       @pm1_line11a, " +
				"       @pm1_line11c, " +
				"       @pm1_line12a, " +
				"       @pm1_line12c, " +
				"       @pm1_line12d, " +
				"       @pm1_line12e)" );

			// The club key comes from club.ID, not from the return object, so the row always
			// belongs to the club this report is running for.
			club.DB.Param (cmd, "@club", club.ID);
			// Every text field is bound with StringFormat (100), and every amount further down
			// with DecimalFormat (19, 6).
			club.DB.Param (cmd, "@club_ein1", new StringFormat (100), i1065.club_ein1);
			club.DB.Param (cmd, "@club_ein2", new StringFormat (100), i1065.club_ein2);
			club.DB.Param (cmd, "@club_name", new StringFormat (100), i1065.club_name);
			club.DB.Param (cmd, "@pa_account", new StringFormat (100), i1065.pa_account);
			club.DB.Param (cmd, "@naic_code", new StringFormat (100), i1065.naic_code);
			club.DB.Param (cmd, "@club_address", new StringFormat (100), i1065.club_address);
			club.DB.Param (cmd, "@club_city", new StringFormat (100), i1065.club_city);
			club.DB.Param (cmd, "@club_state", new StringFormat (100), i1065.club_state);
			club.DB.Param (cmd, "@club_zip", new StringFormat (100), i1065.club_zip);
			club.DB.Param (cmd, "@start_date", new StringFormat (100), i1065.start_date);
			// Amounts are held as double and cast to decimal here; a C# double-to-decimal cast
			// throws OverflowException for NaN, infinity or values beyond decimal's range, which
			// would abort the insert.
			club.DB.Param (cmd, "@line3", new DecimalFormat (19, 6), (decimal) i1065.line3);
			club.DB.Param (cmd, "@line4", new DecimalFormat (19, 6), (decimal) i1065.line4);
			club.DB.Param (cmd, "@line5b", new DecimalFormat (19, 6), (decimal) i1065.line5b);
			club.DB.Param (cmd, "@line9", new DecimalFormat (19, 6), (decimal) i1065.line9);
			club.DB.Param (cmd, "@line10", new DecimalFormat (19,6), (decimal) i1065.line10);
			club.DB.Param (cmd, "@line11", new DecimalFormat (19,6), (decimal) i1065.line11);
			club.DB.Param (cmd, "@line12", new DecimalFormat (19,6), (decimal) i1065.line12);
			club.DB.Param (cmd, "@line15", new DecimalFormat (19,6), (decimal) i1065.line15);
			// Check-box flags are bound without a format object, so the overload is chosen by the
			// field's own type.
			club.DB.Param (cmd, "@c_p65", i1065.c_p65);
			club.DB.Param (cmd, "@c_cash", i1065.c_cash);
			club.DB.Param (cmd, "@c_initial", i1065.c_initial);
			club.DB.Param (cmd, "@c_final", i1065.c_final);
			club.DB.Param (cmd, "@c_addresschange", i1065.c_addresschange);
			club.DB.Param (cmd, "@c_amended", i1065.c_amended);
			club.DB.Param (cmd, "@c2", i1065.c2);
			club.DB.Param (cmd, "@c3", i1065.c3);
			club.DB.Param (cmd, "@c4", i1065.c4);
			club.DB.Param (cmd, "@c5", i1065.c5);
			club.DB.Param (cmd, "@c6", i1065.c6);
			club.DB.Param (cmd, "@c7", i1065.c7);
			club.DB.Param (cmd, "@c8", i1065.c8);
			club.DB.Param (cmd, "@c9", i1065.c9);
			club.DB.Param (cmd, "@c10", i1065.c10);
			club.DB.Param (cmd, "@c11", i1065.c11);
			club.DB.Param (cmd, "@pa_line1", new DecimalFormat(19, 6), (decimal) i1065.pa_line1);
			club.DB.Param (cmd, "@pa_line3", new DecimalFormat(19, 6), (decimal) i1065.pa_line3);
			club.DB.Param (cmd, "@pa_line4", new DecimalFormat(19, 6), (decimal) i1065.pa_line4);
			club.DB.Param (cmd, "@pa_line6", new DecimalFormat(19, 6), (decimal) i1065.pa_line6);
			club.DB.Param (cmd, "@pa_line7", new DecimalFormat(19, 6), (decimal) i1065.pa_line7);
			club.DB.Param (cmd, "@pa_line8", new DecimalFormat(19, 6), (decimal) i1065.pa_line8);
			club.DB.Param (cmd, "@pa_us_interest_message", new StringFormat (100), i1065.pa_us_interest_message);
			club.DB.Param (cmd, "@pa_pa_interest_message", new StringFormat (100), i1065.pa_pa_interest_message);
			club.DB.Param (cmd, "@pb_line1 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line1);
			club.DB.Param (cmd, "@pb_line3 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line3);
			club.DB.Param (cmd, "@pb_line4 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line4);
			club.DB.Param (cmd, "@pb_line6 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line6);
			club.DB.Param (cmd, "@pb_line7 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line7);
			club.DB.Param (cmd, "@pb_line8 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line8);
			club.DB.Param (cmd, "@pb_line9 ", new DecimalFormat (19, 6), (decimal) i1065.pb_line9);
			club.DB.Param (cmd, "@pb_us_dividend_message", new StringFormat (100), i1065.pb_us_dividend_message);
			club.DB.Param (cmd, "@pb_pa_dividend_message", new StringFormat (100), i1065.pb_pa_dividend_message);
			club.DB.Param (cmd, "@pd1_line3 ", new DecimalFormat (19, 6), (decimal) i1065.pd1_line3);
			club.DB.Param (cmd, "@pd1_line4 ", new DecimalFormat (19, 6), (decimal) i1065.pd1_line4);
			club.DB.Param (cmd, "@pd1_line7 ", new DecimalFormat (19, 6), (decimal) i1065.pd1_line7);
			club.DB.Param (cmd, "@pd1_line8 ", new DecimalFormat (19, 6), (decimal) i1065.pd1_line8);
			club.DB.Param (cmd, "@pd1_line10",new DecimalFormat (19, 6), (decimal) i1065.pd1_line10);
			club.DB.Param (cmd, "@pd1_line12",new DecimalFormat (19, 6), (decimal) i1065.pd1_line12);
			club.DB.Param (cmd, "@pd1_line14",new DecimalFormat (19, 6), (decimal) i1065.pd1_line14);
			club.DB.Param (cmd, "@pd1_line16",new DecimalFormat (19, 6), (decimal) i1065.pd1_line16);
			club.DB.Param (cmd, "@pd1_line17",new DecimalFormat (19, 6), (decimal) i1065.pd1_line17);
			club.DB.Param (cmd, "@pd1_line18",new DecimalFormat (19, 6), (decimal) i1065.pd1_line18);
			club.DB.Param (cmd, "@pd2_c_blank", i1065.pd2_c_blank);
			club.DB.Param (cmd, "@pd3_c_blank", i1065.pd3_c_blank);
			club.DB.Param (cmd, "@pd4_c_blank", i1065.pd4_c_blank);
			club.DB.Param (cmd, "@pm1_line4a", new DecimalFormat (19, 6), (decimal) i1065.pm1_line4a);
			club.DB.Param (cmd, "@pm1_line4c", new DecimalFormat (19, 6), (decimal) i1065.pm1_line4c);
			club.DB.Param (cmd, "@pm1_line5a", new DecimalFormat (19, 6), (decimal) i1065.pm1_line5a);
			club.DB.Param (cmd, "@pm1_line5d", new DecimalFormat (19, 6), (decimal) i1065.pm1_line5d);
			club.DB.Param (cmd, "@pm1_line7a", new DecimalFormat (19, 6), (decimal) i1065.pm1_line7a);
			club.DB.Param (cmd, "@pm1_line7e", new DecimalFormat (19, 6), (decimal) i1065.pm1_line7e);
			club.DB.Param (cmd, "@pm1_line8a", new DecimalFormat (19, 6), (decimal) i1065.pm1_line8a);
			club.DB.Param (cmd, "@pm1_line8d", new DecimalFormat (19, 6), (decimal) i1065.pm1_line8d);
			club.DB.Param (cmd, "@pm1_line8e", new DecimalFormat (19, 6), (decimal) i1065.pm1_line8e);
			club.DB.Param (cmd, "@pm1_line11a", new DecimalFormat (19, 6), (decimal) i1065.pm1_line11a);
			club.DB.Param (cmd, "@pm1_line11c", new DecimalFormat (19, 6), (decimal) i1065.pm1_line11c);
			club.DB.Param (cmd, "@pm1_line12a", new DecimalFormat (19, 6), (decimal) i1065.pm1_line12a);
			club.DB.Param (cmd, "@pm1_line12c", new DecimalFormat (19, 6), (decimal) i1065.pm1_line12c);
			club.DB.Param (cmd, "@pm1_line12d", new DecimalFormat (19, 6), (decimal) i1065.pm1_line12d);
			club.DB.Param (cmd, "@pm1_line12e", new DecimalFormat (19, 6), (decimal) i1065.pm1_line12e);

			// If the insert throws, the identity query below never runs and no id is returned.
			cmd.ExecuteNonQuery();

			// @@IDENTITY gives the last identity value made on the connection, so it must run
			// after the insert on the same connection; its SQL type is numeric, which is why the
			// value goes through its string form rather than a direct int cast.
			using (IDataReader dr = club.DB.Cmd ("select @@IDENTITY").ExecuteReader())
			{
				if (dr.Read ())
				{
					id = int.Parse (dr[0].ToString ());
				}
			}
			return id;
		}


		/// <summary>
		/// Returns the Member objects whose ids appear in this club's Pennsylvania K-1 rows, in the
		/// order the rows are read; ids with no matching member are skipped, and an id on two rows
		/// yields that member twice.
		/// </summary>
		public ArrayList MembersWithK1s_PA ()
		{
			IDbCommand cmd = club.DB.Cmd ("select tpa2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX07_PA_K1 " +
				"  where tpa2_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			// All members are loaded once before reading, so each K-1 row is matched by an
			// in-memory scan rather than a further query.
			ArrayList all_mems = club.loadAllMembers ();
			ArrayList result = new ArrayList ();
			using (IDataReader dr = cmd.ExecuteReader ())
			{
				while (dr.Read())
				{
					// The unboxing cast requires the column to come back as an int; any other type
					// throws InvalidCastException.
					int id = (int) dr["tpa2_member"];
					foreach (Member mem in all_mems)
					{
						if (mem.ID == id)
						{
							result.Add (mem);
							// Stops at the first member with this id, so each K-1 row adds at most
							// one member.
							break;
						}
					}
				}
			}
			return result;
		}



		/// <summary>
		/// Replaces the club's stored Iowa return: computes a new return, then clears the old rows
		/// and stores it with one row per partner, in one transaction.
		/// </summary>
		public void CalculateReportIA 
		(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			DateTime FoundingDate,
			int	C1,
			string InterestIowa,
			string InterestFederal,
			string Income3yAgo,
			string Income2yAgo,
			string Income1yAgo,
			Hashtable ssnmembers, 
			Hashtable residents
		)
		{
			// Filled by the out overload below, which does all the arithmetic and touches no rows.
			C1065IA		i1065;

			// The return is computed before the transaction opens, so only the deletes and inserts
			// run inside it.
			CalculateReportIA (ClubName, EIN, Street, City, State, Zip, FoundingDate, C1, InterestIowa, InterestFederal,
				Income3yAgo, Income2yAgo, Income1yAgo, ssnmembers, residents, out i1065);

			using (club.DB.BeginTran ())
			{

				// Old K-1 rows and the return row are deleted before the inserts so each club holds
				// one Iowa return; the deletes run inside this transaction, so a failure during
				// the inserts leaves the stored return in place.
				IDbCommand cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX07_IA_K1 " +
					"              where tia2_club =      @club");
				// Both deletes filter on this club only, leaving other clubs' Iowa rows untouched.
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd ("delete from " + club.DB.Prefix + "ICA_TAX07_IA_1065 " +
					"             where tia1_club =      @club");
				club.DB.Param (cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// The return row is written before the partner rows, and the partners follow in
				// the order the calculation added them.
				Insert1065_IA (i1065);
				for (int i = 0; i < i1065.getNumOfPartners (); i++)
				{
					InsertK1_IA (i1065.getPartner (i));
				}
				// Commit is reached only when both deletes and every insert have succeeded.
				club.DB.CommitTran ();
			}
		}

		/// <summary>
		/// Computes the Iowa return and one partner record per member without writing anything:
		/// club income comes from the distribution totals, is adjusted by the user-entered Iowa and
		/// federal interest, and each member's share of the result is set by the fraction of
		/// distributions allocated to them.
		/// </summary>
		public void CalculateReportIA 
		(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			DateTime FoundingDate,
			int	C1,
			string InterestIowa,
			string InterestFederal,
			string Income3yAgo,
			string Income2yAgo,
			string Income1yAgo,
			Hashtable ssnmembers, 
			Hashtable residents,
			out C1065IA i1065
		)
		{
			// Per-member allocation figures, reassigned on every pass of the member loop.
			double		alloc_int;
			double		alloc_div;
			double		alloc_stcg;
			double		alloc_ltcg;
			double		alloc_inc;
			double		alloc_cha;
			double		alloc_exp;
			double		dist_total;
			double		alloc_total;

			C1065		old = new C1065 ();
			CSchedD		sched = new CSchedD ();

			Load (old, sched);

			i1065 = new C1065IA ();
			// A C1 of 1 marks a partnership and 2 an LLC; any other value leaves both flags false.
			i1065.partnership = (C1 == 1);
			i1065.llc = (C1 == 2);
			// The founding date is stored as text in the current culture's short date format.
			i1065.date_started = FoundingDate.ToShortDateString ();

			//-- income
			double	dist_int = GetDistributionTotal (TAccount.DIST_INTEREST);
			// Money-market dividends are counted together with ordinary dividends.
			double	dist_div = GetDistributionTotal (TAccount.DIST_DIVIDEND) + GetDistributionTotal (TAccount.DIST_MMDIVIDEND);
			double	dist_stcg = GetDistributionTotal (TAccount.DIST_US_STCG);
			double	dist_ltcg = GetDistributionTotal (TAccount.DIST_US_LTCG);
			double	dist_5ycg = GetDistributionTotal (TAccount.DIST_US_5YCG);
			double	dist_inc = GetDistributionTotal (TAccount.DIST_INCOME);
			// Charity and expense totals are negated, so they enter the sums below with the
			// opposite sign to the value GetDistributionTotal returns.
			double	dist_cha = -GetDistributionTotal (TAccount.DIST_CHARITY);
			double	dist_exp = -GetDistributionTotal (TAccount.DIST_EXPENSE);

			i1065.line1 = dist_int + dist_div + dist_stcg + dist_ltcg + dist_5ycg + dist_inc;

			// NumberStyles.Number accepts a sign, thousands separators and a decimal point, and a
			// null provider means the current culture; on failed or empty input TryParse sets the
			// target to 0, so a blank field counts as no interest.
			double.TryParse (InterestIowa, System.Globalization.NumberStyles.Number, null, out i1065.line2);
			i1065.line4 = i1065.line2;
			double.TryParse (InterestFederal, System.Globalization.NumberStyles.Number, null, out i1065.line5);
			i1065.line7 = i1065.line5;

			i1065.line8 = i1065.line4 - i1065.line7;

			i1065.line9 = i1065.line1 + i1065.line8;

			// The three prior-year incomes are parsed the same way and also fall back to 0 on bad
			// input.
			double.TryParse (Income3yAgo, System.Globalization.NumberStyles.Number, null, out i1065.income_3y_ago);
			double.TryParse (Income2yAgo, System.Globalization.NumberStyles.Number, null, out i1065.income_2y_ago);
			double.TryParse (Income1yAgo, System.Globalization.NumberStyles.Number, null, out i1065.income_1y_ago);

			//-- generate K1 data for each member
			foreach (int memId in Members.Keys)
			{
				// Members maps member id to DistMember.
				DistMember dm = (DistMember) Members [memId];

				// A supplied SSN is used only when the member has none on record; a stored SSN is
				// never replaced.
				if (dm.SSN == "")
				{
					if (ssnmembers.ContainsKey (memId))
					{
						dm.SSN = (string) ssnmembers [memId];
					}
				}
				// A unit total below 0.003 is treated as zero so the percentage below falls back
				// to 0 instead of dividing by a near-zero total.
				double	tot_end_ann = (totalEndUnitsPlusAnnounced < 0.003) ? 0.0 : totalEndUnitsPlusAnnounced;
				// The member's share of end units plus announced units as a percentage, e.g. 25 of
				// 200 units gives 12.5.
				double	part_end_ann = (tot_end_ann != 0.0) ? ((100.0 * dm.EndUnitsPlusAnnounced) / tot_end_ann) : 0.0;

				// Allocations follow the same categories as the totals above except five-year
				// gains, which have no per-member figure here.
				alloc_int = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
				alloc_div = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND)
					+ GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
				alloc_stcg = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
				alloc_ltcg = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
				alloc_inc = GetMemberAllocation(memId, TAccount.DIST_INCOME);
				alloc_cha = -GetMemberAllocation(memId, TAccount.DIST_CHARITY);
				alloc_exp = -GetMemberAllocation(memId, TAccount.DIST_EXPENSE);

				var person = new C1065record_IA ();
				person.name = dm.FirstName + " " + dm.LastName;
				person.address = dm.Street1+" "+dm.Street2+" "+dm.City+" "+dm.State+" "+dm.Zip;
				person.resident = residents.ContainsKey (memId);
				person.ssn = dm.SSN;

				dist_total = dist_int + dist_div + dist_stcg + dist_ltcg + dist_inc + dist_cha + dist_exp;
				alloc_total = alloc_int + alloc_div + alloc_stcg + alloc_ltcg + alloc_inc + alloc_cha + alloc_exp;

				// The share is a fraction: an allocation of 135 out of a total of 675 gives 0.2.
				// When distributions net to zero the unit share is used instead, so 12.5 becomes
				// 0.125. When both are zero the member gets 0.
				person.percent = 0.0;
				if (dist_total != 0.0)
				{
					person.percent = alloc_total / dist_total;
				}
				else if (part_end_ann != 0.0)
				{
					person.percent = part_end_ann / 100.0;
				}
				person.col5 = i1065.line8 * person.percent;
				person.col6 = i1065.line9 * person.percent;

				// Only residents carry an amount in column 7; non-residents get 0.
				person.col7 = person.resident ? person.col6 : 0;

				person.memId = memId;
				i1065.col5_sum += person.col5;
				i1065.col6_sum += person.col6;
				i1065.col7_sum += person.col7;

				person.line5 = alloc_int;
				person.line6 = alloc_div;
				person.line8 = alloc_stcg;
				person.line9 = alloc_ltcg;
				person.line11 = alloc_inc;
				person.line13 = alloc_cha + alloc_exp;
				person.line17 = person.col5;
				person.line18 = 0.0;
				person.line19 = 0.0;

				// Partners are added in Hashtable key order, which is not defined, so partner
				// order can differ between runs.
				i1065.addPartner (person);

				// Uses the same residents test as person.resident, so the counts agree with the
				// partner flags.
				if (residents.ContainsKey (memId))
				{
					i1065.residents ++;
				}
				else
				{
					i1065.non_residents ++;
				}
			}

			// The club heading fields are set last, straight from the arguments; EIN goes to
			// club_ein unchanged.
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.club_ein = EIN;
		}
		
		/// <summary>
		/// Reads this club's stored Iowa K-1 row for one member; when there is no row, a new record
		/// with default values is returned, and only the first row read is used.
		/// </summary>
		public C1065record_IA get1065record_IA (int MemberID)
		{
			IDbCommand cmd = club.DB.Cmd ("select *" +
				"  from " + club.DB.Prefix + "ICA_TAX07_IA_K1 " +
				"  where tia2_club = @club and tia2_member = @member");
			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@member", MemberID);
			C1065record_IA	i1065 = new C1065record_IA ();
			using (IDataReader dr = cmd.ExecuteReader())
			{
				if (dr.Read ())
				{
					i1065.name = (string) dr["tia2_name"];
					i1065.address = (string) dr["tia2_address"];
					i1065.ssn = (string) dr["tia2_ssn"];
					// Amount columns come back boxed as decimal, and a boxed decimal cannot be
					// unboxed straight to double, so each is unboxed to decimal first and then
					// converted; a NULL column would throw here.
					i1065.percent = (double) (decimal) dr["tia2_percent"];
					i1065.resident = (bool) dr["tia2_resident"];
					i1065.col5 = (double) (decimal) dr["tia2_col5"];
					i1065.col6 = (double) (decimal) dr["tia2_col6"];
					i1065.col7 = (double) (decimal) dr["tia2_col7"];
					i1065.line5 = (double) (decimal) dr["tia2_line5"];
					i1065.line6 = (double) (decimal) dr["tia2_line6"];
					i1065.line8 = (double) (decimal) dr["tia2_line8"];
					i1065.line9 = (double) (decimal) dr["tia2_line9"];
					i1065.line10 = (double) (decimal) dr["tia2_line10"];
					i1065.line11 = (double) (decimal) dr["tia2_line11"];
					i1065.line13 = (double) (decimal) dr["tia2_line13"];
					i1065.line17 = (double) (decimal) dr["tia2_line17"];
					i1065.line18 = (double) (decimal) dr["tia2_line18"];
					i1065.line19 = (double) (decimal) dr["tia2_line19"];
				}
			}
			return i1065;
		}
		
		/// <summary>
		/// Reads the club's stored Iowa return row, returning a new object with default values when
		/// none has been stored.
		/// </summary>
		public C1065IA get1065_IA ()
		{
			IDbCommand cmd = club.DB.Cmd ("select *" +
				"  from " + club.DB.Prefix + "ICA_TAX07_IA_1065 " +
				"  where tia1_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			C1065IA	i1065 = new C1065IA ();
			using (IDataReader dr = cmd.ExecuteReader())
			{
				if (dr.Read ())
				{
					i1065.residents = (int) dr["tia1_residents"];
					i1065.non_residents = (int) dr["tia1_non_residents"];
					i1065.partnership = (bool) dr["tia1_partnership"];
					i1065.llc = (bool) dr["tia1_llc"];
					i1065.club_name = (string) dr["tia1_club_name"];
					i1065.club_address = (string) dr["tia1_club_address"];
					i1065.club_city = (string) dr["tia1_club_city"];
					i1065.club_state = (string) dr["tia1_club_state"];
					i1065.club_zip = (string) dr["tia1_club_zip"];
					i1065.club_ein = (string) dr["tia1_club_ein"];
					// The start date comes back as the text it was stored as, not as a DateTime.
					i1065.date_started = (string) dr["tia1_date_started"];
					i1065.line1 = (double) (decimal) dr["tia1_line1"];
					i1065.line2 = (double) (decimal) dr["tia1_line2"];
					i1065.line4 = (double) (decimal) dr["tia1_line4"];
					i1065.line5 = (double) (decimal) dr["tia1_line5"];
					i1065.line7 = (double) (decimal) dr["tia1_line7"];
					i1065.line8 = (double) (decimal) dr["tia1_line8"];
					i1065.line9 = (double) (decimal) dr["tia1_line9"];
					i1065.income_3y_ago = (double) (decimal) dr["tia1_income_3y_ago"];
					i1065.income_2y_ago = (double) (decimal) dr["tia1_income_2y_ago"];
					i1065.income_1y_ago = (double) (decimal) dr["tia1_income_1y_ago"];
					// The column sums are read as stored, not recomputed from the partner rows.
					i1065.col5_sum = (double) (decimal) dr["tia1_col5_sum"];
					i1065.col6_sum = (double) (decimal) dr["tia1_col6_sum"];
					i1065.col7_sum = (double) (decimal) dr["tia1_col7_sum"];
				}
			}
			return i1065;
		}
		
		/// <summary>
		/// Only tests whether a row can be read, so the selected columns are never used; a club
		/// that has never run the Iowa calculation gets false.
		/// </summary>
		public bool AlreadyGenerated_IA ()
		{
			//-- returns true if the Iowa return was already generated for this club

			IDbCommand cmd = club.DB.Cmd ("select *" +
				"  from " + club.DB.Prefix + "ICA_TAX07_IA_1065 " +
				"  where tia1_club =      @club");
			club.DB.Param (cmd, "@club", club.ID);
			using (IDataReader dr = cmd.ExecuteReader())
			{
				if (dr.Read ())
				{
					// Returning inside the using block still disposes the reader before the value
					// is handed back.
					return true;
				}
			}
			return false;
		}
	}
}
