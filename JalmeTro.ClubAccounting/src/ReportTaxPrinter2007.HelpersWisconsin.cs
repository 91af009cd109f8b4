/*
 * Supports building the tax report. Three helpers total the distribution records in Allocations by
 * type, by member and type, or test whether a member has any at all. A query counts withdrawal
 * transactions between StartDate and EndDate. A static check compares member balances at two fixed
 * year ends. Insert1065_WI writes one prepared C1065WI row into the club database. All database
 * work goes through club.DB, the same source the DB property returns, and every value except the
 * table prefix is passed as a command parameter.
 */
using System;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2007 : Report {
		/// <summary>
		/// Linear scan that sums amount over every record whose type matches; an empty list or an
		/// unmatched type gives 0. With records (member 1, type 2, 10.0), (member 2, type 2, 5.5)
		/// and (member 1, type 3, 4.0), type 2 totals 15.5.
		/// </summary>
		double GetDistributionTotal(int DistType) {
			double r = 0;
			foreach (CDistRecord cdr in Allocations) {
				if (cdr.type == DistType)
					r += cdr.amount;
			}
			return r;
		}

		/// <summary>
		/// Same scan, but member must match too. The sample records above give 10.0 for member 1
		/// with type 2, and 0 for member 2 with type 3. Duplicate records add up.
		/// </summary>
		double GetMemberAllocation(int Member, int DistType) {
			double r = 0;
			foreach (CDistRecord cdr in Allocations) {
				if (cdr.type == DistType && cdr.member == Member)
					r += cdr.amount;
			}
			return r;
		}

		/// <summary>
		/// Returns true at the first record for the member, whatever its type or amount, so a
		/// member whose only allocation is 0.0 still counts as having allocations.
		/// </summary>
		bool MemberHasAllocations(int Member) {
			foreach (CDistRecord cdr in Allocations) {
				if (cdr.member == Member)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Counts this club's withdrawal and withdrawal-payment transactions dated after StartDate
		/// and up to EndDate. A transaction dated exactly StartDate is left out, and one dated
		/// exactly EndDate is counted.
		/// </summary>
		public bool IsThereAWithdrawalThisYear() {
			IDbCommand cmd = club.DB.Cmd(
				"select count(*) as num_of_withd " +
				"  from " + club.DB.Prefix + "ICA_TRANSACTION " +
				"  where ctx_club = @club and " +
				"        ctx_date > @start_date and " +
				"        ctx_date <= @end_date and " +
				"        ctx_type in (@withdrawal, @withdrawal_payment)");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);
			club.DB.Param(cmd, "@withdrawal", TAccount.WITHDRAWAL);
			club.DB.Param(cmd, "@withdrawal_payment", TAccount.WITHDRAWAL_PAYMENT);
			int numWithd = 0;
			// count(*) yields a single row, so the loop reads it once. numWithd stays 0 only if no
			// row comes back. The using block disposes the reader even if reading throws.
			using (IDataReader dr = cmd.ExecuteReader()) {
				while (dr.Read()) {
					numWithd = (int)dr["num_of_withd"];
				}
			}
			return numWithd > 0;
		}

		/// <summary>
		/// True when some member held money at the end of 2007 and none does at the end of 2008.
		/// </summary>
		public static bool ClubDissolvedNextYear(Club club) {
			bool hadMoney = false;
			foreach (Member m in club.loadAllMembers(new DateTime(2007, 12, 31))) {
				// Balances up to 0.0001 count as empty, so a rounding residue such as 0.00003 does
				// not make the club look funded.
				if (m.Balance > .0001)
					hadMoney = true;
			}
			// A club with no money at the first year end returns false here, so a club that was
			// already empty is never reported as dissolving.
			if (!hadMoney)
				return false;
			// Any member still above the threshold at the second year end ends the check with
			// false at once, so true needs every member at or below it. For example, balances of
			// 120.50 and 0 at the first date and 0.00005 and 0 at the second give true.
			foreach (Member m in club.loadAllMembers(new DateTime(2008, 12, 31))) {
				if (m.Balance > .0001)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Inserts one row per call. Nothing here looks for an existing row, so two calls for the
		/// same club write two rows unless the table refuses the second.
		/// </summary>
		private void Insert1065_WI(C1065WI i1065) {
			// The column list and the values list must keep the same count and order, and every
			// placeholder needs its Param call below. Adding a field means editing all three
			// places in step.
			IDbCommand cmd = club.DB.Cmd(
				"insert into "+ club.DB.Prefix+"ICA_TAX07_WI_1065 "+
						" (" + 
						"       twi1_club  						"+
						"       ,       twi1_club_name 			"+
						"       ,       twi1_club_ein 			"+
						"       ,       twi1_club_address 			"+
						"       ,       twi1_club_business_code 			"+
						"       ,       twi1_club_city 			"+
						"       ,       twi1_club_state 			"+
						"       ,       twi1_club_zip 			"+
						"       ,       twi1_club_formation_state 			"+
						"       ,       twi1_club_formation_year 			"+
						"       ,       twi1_contact_person 			"+
						"       ,       twi1_contact_phone 			"+
						"       ,       twi1_contact_fax 			"+
						"       ,       twi1_c1_partnership 			"+
						"       ,       twi1_c2_llp 			"+
						"       ,       twi1_c3_lp 			"+
						"       ,       twi1_c4_llc 			"+
						"       ,       twi1_c5_other 			"+
						"       ,       twi1_c_amended 			"+
						"       ,       twi1_c_final 			"+
						"       ,       twi1_num_partners 			"+
						"       ,       twi1_num_nonres_partners 			"+
						"       ,       twi1_line5 			"+
						"       ,       twi1_line5_2 			"+
						"       ,       twi1_line5_3 			"+
						"       ,       twi1_line6 			"+
						"       ,       twi1_line6_3 			"+
						"       ,       twi1_line8 			"+
						"       ,       twi1_line8_3 			"+
						"       ,       twi1_line9 			"+
						"       ,       twi1_line9_3 			"+
						"       ,       twi1_line11 			"+
						"       ,       twi1_line11_3 			"+
						"       ,       twi1_line13a 			"+
						"       ,       twi1_line13a_3 			"+
						"       ,       twi1_line13d 			"+
						"       ,       twi1_line13d_3 			"+
						"       ,       twi1_line16d 			"+
						"       ,       twi1_line16d_3 			"+
						"       ,       twi1_line16l 			"+
						"       ,       twi1_line16l_3 			"+
						"       ,       twi1_c_paid 			"+
						"       ,       twi1_line_18a 			"+
						"       ,       twi1_line_18a_2 			"+
						"       ,       twi1_line_18a_3 			"+
						"       ,       twi1_line_18c 			"+
						"       ,       twi1_line_18c_3 			"+
						"       ,       twi1_line_19a 			"+
						"       ,       twi1_line_19a_3 			"+
						"       ,       twi1_line_19b 			"+
						"       ,       twi1_line_19b_3 			"+
						"       ,       twi1_line_20a 			"+
						"       ,       twi1_line_20a_2 			"+
						"       ,       twi1_line_20a_3 			"+
						"       ,       twi1_line_20b 			"+
						"       ,       twi1_line_20b_3 			"+
						"       ,       twi1_line_21 			"+
						"       ,       twi1_line_21_3 			"+
						"       ,       twi1_line_22_3 			"+
						"       ,       twi1_att_col1 			"+
						"       ,       twi1_att_col2 			"+
						"       ,       twi1_att_col3 			"+
						"              ) " + 
					" values " +
						"  ( "+
						"      @club                "+
						"       ,       @club_name 			"+
						"       ,       @club_ein 			"+
						"       ,       @club_address 			"+
						"       ,       @club_business_code 			"+
						"       ,       @club_city 			"+
						"       ,       @club_state 			"+
						"       ,       @club_zip 			"+
						"       ,       @club_formation_state 			"+
						"       ,       @club_formation_year 			"+
						"       ,       @contact_person 			"+
						"       ,       @contact_phone 			"+
						"       ,       @contact_fax 			"+
						"       ,       @c1_partnership 			"+
						"       ,       @c2_llp 			"+
						"       ,       @c3_lp 			"+
						"       ,       @c4_llc 			"+
						"       ,       @c5_other 			"+
						"       ,       @c_amended 			"+
						"       ,       @c_final 			"+
						"       ,       @num_partners 			"+
						"       ,       @num_nonres_partners 			"+
						"       ,       @line5 			"+
						"       ,       @line5_2 			"+
						"       ,       @line5_3 			"+
						"       ,       @line6 			"+
						"       ,       @line6_3 			"+
						"       ,       @line8 			"+
						"       ,       @line8_3 			"+
						"       ,       @line9 			"+
						"       ,       @line9_3 			"+
						"       ,       @line11 			"+
						"       ,       @line11_3 			"+
						"       ,       @line13a 			"+
						"       ,       @line13a_3 			"+
						"       ,       @line13d 			"+
						"       ,       @line13d_3 			"+
						"       ,       @line16d 			"+
						"       ,       @line16d_3 			"+
						"       ,       @line16l 			"+
						"       ,       @line16l_3 			"+
						"       ,       @c_paid 			"+
						"       ,       @line_18a 			"+
						"       ,       @line_18a_2 			"+
						"       ,       @line_18a_3 			"+
						"       ,       @line_18c 			"+
						"       ,       @line_18c_3 			"+
						"       ,       @line_19a 			"+
						"       ,       @line_19a_3 			"+
						"       ,       @line_19b 			"+
						"       ,       @line_19b_3 			"+
						"       ,       @line_20a 			"+
						"       ,       @line_20a_2 			"+
						"       ,       @line_20a_3 			"+
						"       ,       @line_20b 			"+
						"       ,       @line_20b_3 			"+
						"       ,       @line_21 			"+
						"       ,       @line_21_3 			"+
						"       ,       @line_22_3 			"+
						"       ,       @att_col1 			"+
						"       ,       @att_col2 			"+
						"       ,       @att_col3 			"+
						"            )"	
			);

			// club.ID ties the row to the club. The text fields that follow are each declared with
			// a 100-character StringFormat.
			club.DB.Param(cmd,	"@club", club.ID);
			club.DB.Param(cmd,	"@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd,	"@club_ein", new StringFormat(100), i1065.club_ein);
			club.DB.Param(cmd,	"@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd,	"@club_business_code", new StringFormat(100), i1065.club_business_code);
			club.DB.Param(cmd,	"@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd,	"@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd,	"@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(cmd,	"@club_formation_state", new StringFormat(100), i1065.club_formation_state);
			club.DB.Param(cmd,	"@club_formation_year", new StringFormat(100), i1065.club_formation_year);
			club.DB.Param(cmd,	"@contact_person", new StringFormat(100), i1065.contact_person);
			club.DB.Param(cmd,	"@contact_phone", new StringFormat(100), i1065.contact_phone);
			club.DB.Param(cmd,	"@contact_fax", new StringFormat(100), i1065.contact_fax);
			// Flags and partner counts are passed without a format, taking the types of the
			// C1065WI fields as they are.
			club.DB.Param(cmd,	"@c1_partnership", i1065.c1_partnership);
			club.DB.Param(cmd,	"@c2_llp", i1065.c2_llp);
			club.DB.Param(cmd,	"@c3_lp", i1065.c3_lp);
			club.DB.Param(cmd,	"@c4_llc", i1065.c4_llc);
			club.DB.Param(cmd,	"@c5_other", i1065.c5_other);
			club.DB.Param(cmd,	"@c_amended", i1065.c_amended);
			club.DB.Param(cmd,	"@c_final", i1065.c_final);
			club.DB.Param(cmd,	"@num_partners", i1065.num_partners);
			club.DB.Param(cmd,	"@num_nonres_partners", i1065.num_nonres_partners);
			// Amounts are converted to decimal for a DecimalFormat of 19 digits with 6 after the
			// point. If a source field is a double or float, the explicit conversion throws
			// OverflowException for NaN, infinity or a value outside decimal's range, so each
			// amount must be a finite number before this call.
			club.DB.Param(cmd,	"@line5", new DecimalFormat(19,6), (decimal)i1065.line5);
			club.DB.Param(cmd,	"@line5_2", new DecimalFormat(19,6), (decimal)i1065.line5_2);
			club.DB.Param(cmd,	"@line5_3", new DecimalFormat(19,6), (decimal)i1065.line5_3);
			club.DB.Param(cmd,	"@line6", new DecimalFormat(19,6), (decimal)i1065.line6);
			club.DB.Param(cmd,	"@line6_3", new DecimalFormat(19,6), (decimal)i1065.line6_3);
			club.DB.Param(cmd,	"@line8", new DecimalFormat(19,6), (decimal)i1065.line8);
			club.DB.Param(cmd,	"@line8_3", new DecimalFormat(19,6), (decimal)i1065.line8_3);
			club.DB.Param(cmd,	"@line9", new DecimalFormat(19,6), (decimal)i1065.line9);
			club.DB.Param(cmd,	"@line9_3", new DecimalFormat(19,6), (decimal)i1065.line9_3);
			club.DB.Param(cmd,	"@line11", new DecimalFormat(19,6), (decimal)i1065.line11);
			club.DB.Param(cmd,	"@line11_3", new DecimalFormat(19,6), (decimal)i1065.line11_3);
			club.DB.Param(cmd,	"@line13a", new DecimalFormat(19,6), (decimal)i1065.line13a);
			club.DB.Param(cmd,	"@line13a_3", new DecimalFormat(19,6), (decimal)i1065.line13a_3);
			club.DB.Param(cmd,	"@line13d", new DecimalFormat(19,6), (decimal)i1065.line13d);
			club.DB.Param(cmd,	"@line13d_3", new DecimalFormat(19,6), (decimal)i1065.line13d_3);
			club.DB.Param(cmd,	"@line16d", new DecimalFormat(19,6), (decimal)i1065.line16d);
			club.DB.Param(cmd,	"@line16d_3", new DecimalFormat(19,6), (decimal)i1065.line16d_3);
			club.DB.Param(cmd,	"@line16l", new DecimalFormat(19,6), (decimal)i1065.line16l);
			club.DB.Param(cmd,	"@line16l_3", new DecimalFormat(19,6), (decimal)i1065.line16l_3);
			club.DB.Param(cmd,	"@c_paid", i1065.c_paid);
			club.DB.Param(cmd,	"@line_18a", new DecimalFormat(19,6), (decimal)i1065.line_18a);
			club.DB.Param(cmd,	"@line_18a_2", new DecimalFormat(19,6), (decimal)i1065.line_18a_2);
			club.DB.Param(cmd,	"@line_18a_3", new DecimalFormat(19,6), (decimal)i1065.line_18a_3);
			club.DB.Param(cmd,	"@line_18c", new DecimalFormat(19,6), (decimal)i1065.line_18c);
			club.DB.Param(cmd,	"@line_18c_3", new DecimalFormat(19,6), (decimal)i1065.line_18c_3);
			club.DB.Param(cmd,	"@line_19a", new DecimalFormat(19,6), (decimal)i1065.line_19a);
			club.DB.Param(cmd,	"@line_19a_3", new DecimalFormat(19,6), (decimal)i1065.line_19a_3);
			club.DB.Param(cmd,	"@line_19b", new DecimalFormat(19,6), (decimal)i1065.line_19b);
			club.DB.Param(cmd,	"@line_19b_3", new DecimalFormat(19,6), (decimal)i1065.line_19b_3);
			club.DB.Param(cmd,	"@line_20a", new DecimalFormat(19,6), (decimal)i1065.line_20a);
			club.DB.Param(cmd,	"@line_20a_2", new DecimalFormat(19,6), (decimal)i1065.line_20a_2);
			club.DB.Param(cmd,	"@line_20a_3", new DecimalFormat(19,6), (decimal)i1065.line_20a_3);
			club.DB.Param(cmd,	"@line_20b", new DecimalFormat(19,6), (decimal)i1065.line_20b);
			club.DB.Param(cmd,	"@line_20b_3", new DecimalFormat(19,6), (decimal)i1065.line_20b_3);
			club.DB.Param(cmd,	"@line_21", new DecimalFormat(19,6), (decimal)i1065.line_21);
			club.DB.Param(cmd,	"@line_21_3", new DecimalFormat(19,6), (decimal)i1065.line_21_3);
			club.DB.Param(cmd,	"@line_22_3", new DecimalFormat(19,6), (decimal)i1065.line_22_3);
			club.DB.Param(cmd,	"@att_col1", new DecimalFormat(19,6), (decimal)i1065.att_col1);
			club.DB.Param(cmd,	"@att_col2", new DecimalFormat(19,6), (decimal)i1065.att_col2);
			club.DB.Param(cmd,	"@att_col3", new DecimalFormat(19,6), (decimal)i1065.att_col3);

			// The affected-row count returned by ExecuteNonQuery is ignored, so a failed insert
			// surfaces only as an exception from the provider.
			cmd.ExecuteNonQuery();
		}
	}
}
