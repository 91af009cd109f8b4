/*
 * Gives both calculations per-member sums over Allocations, plus database and membership checks
 * for withdrawals and for whether the club dissolved the following year.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
		public const string FORM_YEAR = "2011";
		public const string TAX_YEAR = "2011";

		/// <summary>
		/// Sums the amount of every allocation record whose member and type both match; returns 0
		/// when none match.
		/// </summary>
		double GetMemberAllocation(int Member, int DistType)
		{
			double total = 0;
			foreach (CDistRecord item in Allocations)
			{
				if (item.type == DistType && item.member == Member) total += item.amount;
			}
			return total;
		}

		bool MemberHasAllocations(int Member)
		{
			foreach (CDistRecord item in Allocations)
			{
				if (item.member == Member) return true;
			}

			return false;
		}

		public bool IsThereAWithdrawalThisYear()
		{
			IDbCommand cmd;
			int QtyOfRows;

			// Counts both withdrawal transaction types with dates after StartDate and up to and
			// including EndDate; any count above zero returns true.
			cmd = club.DB.Cmd(
			"select count(*) as num_of_withd " +
			"  from " + club.DB.Prefix + "ICA_TRANSACTION " +
			"  where ctx_club=@club and " +
					  "ctx_date > @start_date and " +
					  "ctx_date <= @end_date and " +
					  "ctx_type in (@withdrawal, @withdrawal_payment)");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);
			club.DB.Param(cmd,"@withdrawal",TAccount.WITHDRAWAL);
			club.DB.Param(cmd,"@withdrawal_payment",TAccount.WITHDRAWAL_PAYMENT);
			QtyOfRows = 0;
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				while (rdr.Read()) QtyOfRows=(int)rdr["num_of_withd"];
			}
			if (QtyOfRows <= 0) return false; else return true;
		}

		/// <summary>
		/// Returns true only when some member held a balance above 0.0001 at the first year end and
		/// no member did at the next year end.
		/// </summary>
		public static bool ClubDissolvedNextYear(Club club)
		{
			bool activeMembers2011 = true;
			ArrayList members;

			members = club.loadAllMembers(new DateTime(2011,12,31));
			foreach (Member item in members) if (item.Balance > 0.0001) activeMembers2011 = false;
			if (activeMembers2011 == true) return false; // No member had a balance on 31122011, so it did not dissolve in 2012

			members = club.loadAllMembers(new DateTime(2012, 12, 31)); //Year 2012
			foreach (Member item in members) if (item.Balance > 0.0001) return false;

			return true; // There are not members having balance on 31122012
		}
	}
}
