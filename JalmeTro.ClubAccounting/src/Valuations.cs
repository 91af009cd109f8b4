/*
 * Recomputes each member's units and cost basis in a club's unit ledger by replaying ledger rows
 * in date order from a chosen start date. Update_Unit_Ledger seeds per-member running totals from
 * rows before that date and loads later rows through get_entry_cur. It adds missing expense shares
 * for other unit holders, then prices each row at Get_Unit_Value's rate and rewrites, inserts or
 * deletes the stored row when its numbers change. Get_Unit_Value keeps the last rate and the
 * surrounding valuation dates in instance fields, which Reset clears at the start of each run.
 * Suspend_Audit and Resume_Audit record a start time in Audit_Suspended and replay from it later.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	// ===========================================================================
	//
	//						UPDATE UNIT RECORD PORTION
	//
	// ===========================================================================
	#region --- UPDATE_UNIT_RECORD PORTION
	public class Valuations
	{
		/// <summary>
		/// Supplies the database connection, table prefix, ID and unit settings for every query;
		/// Init also writes the club's initial unit value back into it.
		/// </summary>
		public readonly Club club;

		/// <summary>
		/// Init runs immediately, so creating an instance queries the database and overwrites
		/// club.initial_unit_value before any ledger update.
		/// </summary>
		public Valuations(Club club)
		{
			this.club = club;
			Init();
		}

		/// <summary>
		/// The shorter overloads pass force_start_date as false and no progress handler.
		/// </summary>
		public void Update_Unit_Ledger(DateTime starting_from_date)
		{
			this.Update_Unit_Ledger(starting_from_date, false);
		}

		public void Update_Unit_Ledger(
			DateTime starting_from_date,
			IProgressHandler progressHandler)
		{
			this.Update_Unit_Ledger(starting_from_date, false, progressHandler);
		}

		public void Update_Unit_Ledger(
			DateTime starting_from_date, bool force_start_date)
		{
			Update_Unit_Ledger(starting_from_date, force_start_date, null);
		}

		/// <summary>
		/// force_start_date makes starting_from_date the replay start even when a later
		/// post-earnings date exists; progressDialog may be null.
		/// </summary>
		public void Update_Unit_Ledger(
			DateTime starting_from_date,
			bool force_start_date,
			IProgressHandler progressDialog)
		{
			CUtils.UpdateProgressDialog(progressDialog, "Running unit ledger audit ...", 0.05);
			double rate;
			double units_flow;
			double basis_flow;
			DateTime prev_date = new DateTime(1, 1, 1);
			// prev_units and basis_prev_entry collect the flows of rows sharing the current date;
			// they fold into total_units and prev_basis only when the date changes, so total_units
			// counts units held before the row's date.
			double prev_units = 0;
			double prev_basis = 0;
			double total_units = 0;
			double basis_prev_entry = 0;
			// Running units and cost basis per member ID, seeded from rows before the start and
			// updated after every row; withdrawals and gains read them as the member's position
			// before the row.
			Hashtable members_units = new Hashtable();
			Hashtable members_basis = new Hashtable();
			// Transaction whose distributions were last spread as post-earnings units; 0 means
			// none yet. post_earnings_units is the per-member snapshot used for that transaction.
			int post_earnings_transaction = 0;
			double post_earnings_amount = 0;
			Hashtable post_earnings_units = new Hashtable();
			DateTime no_unit_payout_date = new DateTime(1, 1, 1);
			bool no_unit_payout_date_determined = false;
			// Replaced by the year of club.no_units_from_doe_starting on the first post-earnings
			// row reached.
			int no_units_from_doe = 3000;
			string withdrawal_handling;

			// audit just beginning
			if (this.Audit_Suspended.Year != 1 && this.Audit_Suspended > starting_from_date)
			{
				// A suspended audit later replays from Audit_Suspended; pulling it back to an
				// earlier start keeps that later replay from skipping the rows between the two
				// dates.
				this.Audit_Suspended = starting_from_date;
			}

			// assume both supercede all time and start collection of entries
			// with these numbers added as baseline
			rate = club.initial_unit_value;

			// reset valuation handler to get latest unit valuations
			Reset();

			// find most recent post earnings entry for transaction starting date
			IDbCommand cmd = club.DB.Cmd(" select max(ctx_date) as Start_Date "
										 + " from " + club.DB.Prefix + "ICA_TRANSACTION "
										 + " where ctx_club = @club_id "
										 + " and ctx_type = " + TAccount.POST_EARNINGS
										 + " and ctx_date <= @sysdate "
										 );
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@sysdate", DateTime.Now);
			// max returns one row holding null when the club has no post-earnings transaction up
			// to now, which leaves the year-1 marker in place.
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				if (rdr.Read())
				{
					if (!rdr.IsDBNull(0))
						no_unit_payout_date = rdr.GetDateTime(0);
				}
			}
			// A post-earnings date later than this fixed date is pulled back to it.
			if (no_unit_payout_date.Year != 1 && no_unit_payout_date > new DateTime(2001, 1, 1))
			{
				no_unit_payout_date = new DateTime(2001, 1, 1);
			}

			// The replay starts at the later of the clamped post-earnings date and
			// starting_from_date; force_start_date, or no post-earnings row at all, makes it
			// exactly starting_from_date. When the post-earnings date is the later one, rows
			// between the two dates are replayed too.
			if (force_start_date || no_unit_payout_date.Year == 1 || no_unit_payout_date < starting_from_date)
			{
				no_unit_payout_date = starting_from_date;
			}

			// Sums every member's ledger rows strictly before the replay start; these become the
			// opening running totals, and those rows themselves are not touched.
			cmd = club.DB.Cmd(
				" SELECT cul_member          AS MemberID, "
				+ "                    SUM(cul_units)      AS Units, "
				+ "                    SUM(cul_cost_basis) AS CostBasis "
				+ "            FROM " + club.DB.Prefix + "ICA_UNIT_LEDGER "
				+ "             WHERE (cul_club = @club_id) AND (cul_date < @date) "
				+ " GROUP BY cul_member "
				);
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@date", no_unit_payout_date);
			// start with units of everybody prior to this date
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				while (rdr.Read())
				{
					// A null SUM leaves the member at zero; the decimal column is unboxed as
					// decimal before converting to double.
					double units = 0;
					if (!rdr.IsDBNull(rdr.GetOrdinal("Units")))
						units = (double)(decimal)rdr["Units"];
					double basis = 0;
					if (!rdr.IsDBNull(rdr.GetOrdinal("CostBasis")))
						basis = (double)(decimal)rdr["CostBasis"];

					int mbr = (int)rdr["MemberID"];
					members_units[mbr] = units;
					members_basis[mbr] = basis;

					total_units += units;
					prev_basis += basis;
				}
			}

			// retrieve all entries after date in question, then go through
			// each transaction and audit
			ArrayList entries = get_entry_cur(no_unit_payout_date);

			#region --- CHECK EXPENSES ---

			// check expenses, make sure someone is charged
			int last_e_trans = 0;
			// Walks backwards so an entry inserted at index i lands before the current row and is
			// never revisited, while rows still to be visited at lower indexes keep their
			// positions. last_e_trans skips the query for further rows of a transaction already
			// handled, since rows of one transaction are adjacent in the date, transaction, type
			// order.
			for (int i = entries.Count - 1; i >= 0; i -= 1)
			{
				CEntry chk = (CEntry)entries[i];

				if (chk.TransactionType == TAccount.EXPENSE || chk.TransactionType == TAccount.CHARITY)
				{
					if (chk.Transaction != last_e_trans)
					{
						last_e_trans = chk.Transaction;

						cmd = club.DB.Cmd(
							" SELECT cul_member     AS Member,"
							+ "              SUM(cul_units) AS Units  "
							+ "         FROM " + club.DB.Prefix + "ICA_UNIT_LEDGER "
							+ " WHERE (cul_club = @club_id) AND  "
							+ "              (cul_date < @date) "
							+ "   GROUP BY cul_member "
							);

						club.DB.Param(cmd, "@club_id", club.ID);
						club.DB.Param(cmd, "@date", chk.DateStamp);
						using (IDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								double units = 0;
								if (!rdr.IsDBNull(rdr.GetOrdinal("Units")))
									units = (double)(decimal)rdr["Units"];

								int mbr = (int)rdr["Member"];
								// Each other member holding more than 0.0001 units before the
								// expense date needs a row in this transaction; one copied from
								// the charged row is added when missing, with Inserted set so it
								// is written with InsertUnitLedger. Its units and basis start at
								// zero and are filled by the expense branch below.
								if (units > .0001 && mbr != chk.Member)
								{
									// see if member is already listed
									bool mbr_has_entry = false;
									foreach (CEntry c in entries)
									{
										if ((c.Transaction == chk.Transaction) && (c.Member == mbr))
										{
											mbr_has_entry = true;
											break;
										}
									}

									if (!mbr_has_entry)
									{
										CEntry record_this = new CEntry();

										record_this.Transaction = chk.Transaction;
										record_this.TransactionType = chk.TransactionType;
										record_this.DateStamp = chk.DateStamp;
										record_this.UseValuationStatement = chk.UseValuationStatement;
										record_this.Member = mbr;
										record_this.ExpenseAmount = chk.ExpenseAmount;
										record_this.Type = chk.Type;
										record_this.Inserted = true;

										entries.Insert(i, record_this);
									}
								}
							}
						}
					}
				}
			}
			#endregion

			CUtils.UpdateProgressDialog(progressDialog, 0.05);
			// With fewer than ten entries unitFactor is 0 and unitCount, starting at 1, never
			// equals it, so no intermediate progress steps are reported.
			int unitFactor = entries.Count / 10;
			int unitCount = 0;
			foreach (CEntry chk in entries)
			{
				++unitCount;
				if (unitCount == unitFactor)
				{
					CUtils.UpdateProgressDialog(progressDialog, 0.05);
					unitCount = 0;
				}

				// Each branch below may replace these defaults; a type handled by no branch keeps
				// its stored units and basis. The rate fetched below is the unit value for the
				// row's date, with the distributions flag set only for post-earnings rows.
				if (chk.CostBasis == 0) basis_flow = 0;
				else basis_flow = chk.CostBasis;
				units_flow = chk.Units;

				// if new date -
				if ((prev_date.Year == 1) || (prev_date != chk.DateStamp))
				{
					// Flows of the previous date join the totals only now, so all rows on one date
					// see the same total_units. Example: rows on day 5 adding 10 and 20 units
					// leave total_units unchanged until the first row of day 6.
					total_units += prev_units;
					prev_basis += basis_prev_entry;
					prev_units = 0;
					basis_prev_entry = 0;
					prev_date = chk.DateStamp;
				}

				// get unit value as of date
				rate = this.Get_Unit_Value(chk.DateStamp, chk.UseValuationStatement,
					chk.TransactionType == TAccount.POST_EARNINGS, chk.Transaction);

				// check to see if sum units and cost basis agree
				if (chk.TransactionType == TAccount.WITHDRAWAL_VALUE)
				{
					// value given
					if (chk.IsFullWithdrawal && members_units.ContainsKey(chk.Member))
					{
						// A full withdrawal takes out every unit the member holds; otherwise units
						// are value over rate, so ValueWithdrawn 500 at rate 10 gives -50 units.
						// Either way the member's whole running cost basis is removed below.
						units_flow = -(double)members_units[chk.Member];
					}
					else
					{
						units_flow = -chk.ValueWithdrawn / rate;
					}

					if (members_basis.ContainsKey(chk.Member))
					{
						basis_flow = -(double)members_basis[chk.Member];
					}
					else
					{
						basis_flow = 0;
					}
				}
				else if (chk.TransactionType == TAccount.WITHDRAWAL)
				{
					// The member's running position just before this row; a member with no earlier
					// row starts at zero.
					double basis_before = 0;
					double units_before = 0;
					if (members_basis.ContainsKey(chk.Member))
					{
						basis_before = (double)members_basis[chk.Member];
					}

					if (members_units.ContainsKey(chk.Member))
					{
						units_before = (double)members_units[chk.Member];
					}

					if (chk.IsFullWithdrawal)
					{
						units_flow = -units_before;
						basis_flow = -basis_before;
					}
					else // not a full withdrawal
					{
						{
							// find new factor that accounts for penalty in a partial withdrawal
							units_flow = 0;
							if (chk.TransactionType == TAccount.WITHDRAWAL)
							{
								// PenaltyAffectsCash grosses up only the cash: cash 900, penalty
								// 0.1, fee 10, no securities and rate 10 give (1000 + 10) / 10 =
								// 101 units; otherwise the whole sum is grossed up, (910 / 0.9) /
								// 10 ≈ 101.11 units. The result is capped at the units the member
								// holds.
								if (chk.PenaltyAffectsCash)
									units_flow = -(((chk.WithdrawalCashAmount / (1 - chk.PercentPenalty)) + chk.WithdrawalFee + chk.ValueOfSecurities) / rate);
								else
									units_flow = -((chk.WithdrawalCashAmount + chk.ValueOfSecurities + chk.WithdrawalFee) / (1 - chk.PercentPenalty)) / rate;
							}
							if (Math.Abs(units_flow) > units_before)
								units_flow = -units_before;
						}

						// Distributions already made to this member in this transaction, leaving
						// out the three listed distribution types; a null sum or no row leaves
						// zero.
						cmd = club.DB.Cmd(" select sum(cdm_amount) as Amount "
										  + " from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER "
										  + " where cdm_club        = @club_id "
										  + " and cdm_member      = @member_id "
										  + " and cdm_type not in ("
										  + TAccount.DIST_QDIVIDEND + ","
										  + TAccount.DIST_US_LTCG_POST_55 + ","
										  + TAccount.DIST_US_STCG_POST_55 + ")"
										  + " and cdm_transaction = @transaction_id "
										  );
						club.DB.Param(cmd, "@club_id", club.ID);
						club.DB.Param(cmd, "@member_id", chk.Member);
						club.DB.Param(cmd, "@transaction_id", chk.Transaction);
						double total_distributed = 0;
						using (IDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								total_distributed = !rdr.IsDBNull(rdr.GetOrdinal("Amount"))
									? (double)(decimal)rdr["Amount"] : 0;
							}
						}

						// Basis removal compares cash taken with basis plus distributions. With
						// basis_before 1000 and 50 distributed (total 1050) and no securities:
						// cash 300 gives 50 - 300 = -250; cash 1200 gives 50 - 1200 = -1150,
						// unless the remarks read oldstyle, when -1000, the whole basis, is
						// removed.
						double total_mbr_withdrawals = basis_before + total_distributed;

						// Transaction remarks with trailing spaces trimmed; only the exact,
						// case-sensitive text oldstyle switches off the first rule below.
						withdrawal_handling = (chk.OldStyle ?? string.Empty).TrimEnd();
						if (chk.WithdrawalCashAmount > total_mbr_withdrawals &&
							(withdrawal_handling.Length == 0 || !withdrawal_handling.Equals("oldstyle")))
						{
							basis_flow = total_distributed - chk.WithdrawalCashAmount;
						}
						else
						{
							if ((chk.WithdrawalCashAmount + chk.CostBasisOfSecurities) >= total_mbr_withdrawals)
							{
								basis_flow = -basis_before;
							}
							else
							{
								basis_flow = total_distributed -
									(chk.WithdrawalCashAmount + chk.CostBasisOfSecurities);
							}
						}
					}
				}
				else if (chk.TransactionType == TAccount.EXPENSE || chk.TransactionType == TAccount.CHARITY)
				{
					// set all new units to existing members
					cmd = club.DB.Cmd(
						" SELECT cul_member AS Member,"
						+ "                     SUM(cul_units) AS Units   "
						+ "           FROM " + club.DB.Prefix + "ICA_UNIT_LEDGER   "
						+ "            WHERE (cul_club = @club_id) AND  "
						+ "                (cul_date < @date) "
						+ " GROUP BY cul_member "
						);

					club.DB.Param(cmd, "@club_id", club.ID);
					club.DB.Param(cmd, "@date", chk.DateStamp);
					// Counts members holding more than 0.0001 units before the expense date; each
					// holder's share is ExpenseAmount divided by that count and by the rate.
					// Example: ExpenseAmount -60 over 3 holders at rate 10 gives -2 units on each
					// of their rows.
					int boardSize = 0;
					bool executive_included = false;
					using (IDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							double units = 0;
							if (!rdr.IsDBNull(rdr.GetOrdinal("Units")))
								units = (double)(decimal)rdr["Units"];

							int mbr = (int)rdr["Member"];
							if (units > .0001)
							{
								++boardSize;
								if (mbr == chk.Member)
									executive_included = true;
							}
						}
					}

					basis_flow = 0;

					// before we make any changes, make sure the other members are in list
					if (boardSize > 0)
						units_flow = chk.ExpenseAmount / boardSize / rate;
					else
						units_flow = 0;
					units_flow = Math.Round(units_flow, 6); // rounding to avoid floating-point problem

					// A row for a member who held no units then gets no share and is removed by
					// the delete step at the end of the loop.
					if (!executive_included)
					{
						units_flow = 0;

						// only an orphan record if someone isn't included
						chk.Deleted = true;
					}
				}
				else if (chk.TransactionType == TAccount.DEPOSIT_CASH)
				{
					// Units bought at the day's rate: 250 deposited at rate 12.5 gives 20 units.
					basis_flow = chk.CostBasis;
					units_flow = chk.CostBasis / rate;
					units_flow = Math.Round(units_flow, 6); // rounding to avoid floating-point problem
				}
				else if (chk.TransactionType == TAccount.POST_EARNINGS)
				{
					basis_flow = chk.CostBasis;

					// The club's year is read once per run, on the first post-earnings row
					// reached.
					if (!no_unit_payout_date_determined)
					{
						no_unit_payout_date_determined = true;
						no_units_from_doe = club.no_units_from_doe_starting.Year;
					}

					// Rows whose previous day falls in that year or later keep their stored cost
					// basis but get no units.
					if ((chk.DateStamp.AddDays(-1)).Year >= no_units_from_doe)
					{
						// do not reset post earnings for recently formed clubs
						units_flow = 0;
					}
					else
					{
						// if this transaction is different from last payout transaction
						if (post_earnings_transaction == 0 || chk.Transaction != post_earnings_transaction)
						{
							// get entire amount in payout for this transaction
							cmd = club.DB.Cmd(" SELECT SUM(cdm_amount) AS Distributions_Received "
											  + " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER "
											  + " WHERE cdm_club = @club_id AND "
											  + "       cdm_type not in (" + TAccount.DIST_QDIVIDEND + ","
											  + TAccount.DIST_US_LTCG_POST_55 + ",\n"
											  + TAccount.DIST_US_STCG_POST_55 + ") AND "
											  + "       cdm_transaction = @transaction_id ");
							club.DB.Param(cmd, "@club_id", club.ID);
							club.DB.Param(cmd, "@transaction_id", chk.Transaction);
							// The transaction's total distributions, without the listed types,
							// become units per unit held: 1000 distributed with 500 units
							// outstanding at rate 20 gives 1000 / 10000 = 0.1. With no units
							// outstanding the factor is zero.
							double dist_to_date = 0;
							using (IDataReader rdr = cmd.ExecuteReader())
							{
								while (rdr.Read())
								{
									dist_to_date = !rdr.IsDBNull(rdr.GetOrdinal("Distributions_Received"))
										? (double)(decimal)rdr["Distributions_Received"] : 0;
								}
							}

							// calculate factor per $1 unit to give holders based on
							// total earnings in this payout and total outstanding membership
							if (total_units == 0)
								post_earnings_amount = 0;
							else
								post_earnings_amount = dist_to_date / (total_units * rate);

							// setup a temp member ref to pop off
							post_earnings_units.Clear();
							// The snapshot is taken at the transaction's first row, so units added
							// by earlier rows of the same transaction don't change later members'
							// shares.
							foreach (int m in members_units.Keys)
								post_earnings_units[m] = (double)members_units[m];

							// indicate this latest transaction
							post_earnings_transaction = chk.Transaction;
						}

						// determine how many units are entitled to share post earnings
						// add them up to produce the actual amount for this member
						if (post_earnings_units.ContainsKey(chk.Member))
						{
							// A member holding 40 units in the snapshot gets 40 × 0.1 = 4 units;
							// removing the member means a second row for them in the same
							// transaction gets zero.
							units_flow = Math.Round(((double)post_earnings_units[chk.Member]) * post_earnings_amount, 6); // rounding to avoid floating-point problem

							// remove member from post_earnings list so we don't
							// give them post earnings more than once
							post_earnings_units.Remove(chk.Member);
						}
						else
							units_flow = 0;
					}
				}
				else if (chk.TransactionType == TAccount.OPENING_BALANCE_MEMBER || chk.TransactionType == TAccount.OPENING_BALANCE_EARNINGS)
				{
					// Opening balances are taken as stored.
					basis_flow = chk.CostBasis;
					units_flow = chk.Units;
				}
				else if (chk.TransactionType == TAccount.REALIZED_GAIN)
				{
					// set adjustment to have more cost basis -- we have to
					// load the realized gain's cost basis adjustment amount

					units_flow = 0;
					// Rows with ledger type 1 arrive here from get_entry_cur. When the member's
					// running basis is negative, the row adds back exactly that amount, bringing
					// the basis to zero, and the matching basis-adjustment distribution row is set
					// to the same amount; otherwise the stored cost basis is kept.
					if (members_basis.ContainsKey(chk.Member) &&
						(double)members_basis[chk.Member] < 0)
					{
						basis_flow = Math.Abs((double)members_basis[chk.Member]);

						cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER "
										  + "    set cdm_amount      = @amount "
										  + " where cdm_club        = @club_id "
										  + "   and cdm_transaction = @transaction_id "
										  + "   and cdm_member      = @member_id "
										  + "   and cdm_type        = " + TAccount.DIST_BASIS_ADJ
										  );

						club.DB.Param(cmd, "@amount", new DecimalFormat(19, 6), (decimal)Math.Abs(basis_flow));
						club.DB.Param(cmd, "@club_id", club.ID);
						club.DB.Param(cmd, "@transaction_id", chk.Transaction);
						club.DB.Param(cmd, "@member_id", chk.Member);
						cmd.ExecuteNonQuery();
					}
				}

				// update runners
				if (!members_units.ContainsKey(chk.Member)) members_units[chk.Member] = 0.0;
				if (!members_basis.ContainsKey(chk.Member)) members_basis[chk.Member] = 0.0;
				// Row flows reach the member's totals at once but reach total_units only when the
				// date changes.
				members_units[chk.Member] = (double)members_units[chk.Member] + units_flow;
				members_basis[chk.Member] = (double)members_basis[chk.Member] + basis_flow;
				prev_units += units_flow;
				basis_prev_entry += basis_flow;

				// update as needed
				if (chk.Units == 0 || chk.CostBasis == 0
					|| units_flow != chk.Units || basis_flow != chk.CostBasis)
				{
					// Rows are rewritten when their stored units or basis differ exactly from the
					// computed ones, and also whenever either stored value is zero, so zero rows
					// are written again on every run.
					chk.Units = units_flow;
					chk.CostBasis = basis_flow;
					chk.Updated = true;
					if (chk.Inserted)
					{
						// Only rows added by the expense check take the insert path.
						Main.InsertUnitLedger(
							this.club,
							chk.DateStamp,
							chk.Transaction,
							chk.Member,
							chk.CashAccount,
							chk.CostBasis,
							chk.Units,
							chk.UseValuationStatement);
					}
					else
					{
						// Existing rows are matched by club, transaction, member and ledger type,
						// the same key the delete below uses.
						cmd = club.DB.Cmd(" update " + club.DB.Prefix + "ICA_UNIT_LEDGER "
										  + "    set cul_units       = @units, "
										  + "        cul_cost_basis  = @cost_basis "
										  + "  where cul_club        = @club_id "
										  + "    and cul_transaction = @transaction_id "
										  + "    and cul_member      = @member_id "
										  + "    and cul_type        = " + chk.Type);

						club.DB.Param(cmd, "@units", new DecimalFormat(19, 6), (decimal)chk.Units);
						club.DB.Param(cmd, "@cost_basis", new DecimalFormat(19, 6), (decimal)chk.CostBasis);
						club.DB.Param(cmd, "@club_id", club.ID);
						club.DB.Param(cmd, "@transaction_id", chk.Transaction);
						club.DB.Param(cmd, "@member_id", chk.Member);
						cmd.ExecuteNonQuery();
					}
				}

				// delete orphaned entries -
				if (chk.Deleted)
				{
					// A flagged row is updated above first when its values changed, then removed
					// here.
					cmd = club.DB.Cmd(" delete from " + club.DB.Prefix + "ICA_UNIT_LEDGER "
									  + "  where cul_club        = @club_id "
									  + "    and cul_transaction = @transaction_id "
									  + "    and cul_member      = @member_id "
									  + "    and cul_type        = " + chk.Type);
					club.DB.Param(cmd, "@club_id", club.ID);
					club.DB.Param(cmd, "@transaction_id", chk.Transaction);
					club.DB.Param(cmd, "@member_id", chk.Member);
					cmd.ExecuteNonQuery();
				}
			}
		}


		/// <summary>
		/// Loads the club's initial unit value, used as the rate before the first row is priced;
		/// with no club row the value on club is left unchanged.
		/// </summary>
		void Init()
		{
			IDbCommand cmd = club.DB.Cmd(
				" select ccb_initial_unit_value " +
					"       from " + club.DB.Prefix + "ICA_CLUB " +
					"  where ccb_id = @club_id "
				);
			club.DB.Param(cmd, "@club_id", club.ID);

			IDataReader rdr = cmd.ExecuteReader();
			try
			{
				if (rdr.Read())
				{
					club.initial_unit_value = (double)(decimal)rdr[0];
				}
			}
			finally
			{
				rdr.Close();
			}
		}

		/// <summary>
		/// One unit-ledger row joined with its transaction's type, withdrawal, expense and
		/// securities figures; Deleted and Inserted steer the write-back at the end of each row,
		/// and Updated records that the row was rewritten.
		/// </summary>
		class CEntry
		{
			public int Member;
			public int CashAccount;
			public double CostBasis;
			public DateTime DateStamp;
			public double Units;
			public int Transaction = 0;
			public int TransactionType = 0;
			public int Type;
			public bool UseValuationStatement = false;
			public double WithdrawalCashAmount;
			public double WithdrawalFee;
			public double PercentPenalty;
			public bool IsFullWithdrawal;
			public bool PenaltyAffectsCash;
			public double CostBasisOfSecurities;
			public double ValueOfSecurities;
			public double ExpenseAmount = 0;
			public string OldStyle;
			public double ValueWithdrawn = 0;

			public bool Deleted = false;
			public bool Updated = false;
			public bool Inserted = false;
		}

		/// <summary>
		/// Arguments of the last Get_Unit_Value call; with a non-zero Cached_Unit_Value they let an
		/// identical call return at once.
		/// </summary>
		DateTime Last_Date = new DateTime(1, 1, 1);
		bool Last_Force = false;
		bool Last_Distributions = false;
		/// <summary>
		/// Zero means no cached rate and forces the next lookup to run its checks again.
		/// </summary>
		double Cached_Unit_Value = 0;

		//  used to cache the two values delimiting same value range
		//  to avoid repeated calculations of unit values on sequential dates
		DateTime Prev_Date = new DateTime(1, 1, 1);
		/// <summary>
		/// Valuation dates around the last lookup. A date inside [Prev_Date, Next_Date), asked with
		/// the same flags, reuses Cached_Unit_Value without a new query.
		/// </summary>
		DateTime Next_Date = new DateTime(1, 1, 1);

		/// <summary>
		/// Year 1 means no suspension; otherwise it is the time from which Resume_Audit replays the
		/// ledger.
		/// </summary>
		DateTime Audit_Suspended = new DateTime(1, 1, 1);


		/// <summary>
		/// Reads every unit-ledger row of the club on or after start_date, ordered by date,
		/// transaction and ledger type, with the matching withdrawal, expense and summed
		/// security-ledger figures joined by club, transaction and date. The GROUP BY lists every
		/// column that isn't summed, so each ledger row gives one entry with its security figures
		/// added up.
		/// </summary>
		ArrayList get_entry_cur(DateTime start_date)
		{
			ArrayList list = new ArrayList();

			IDbCommand cmd = club.DB.Cmd(
				" select UL.cul_member                  AS MemberID              , " +
				"        UL.cul_cash_account            AS CashAccount           , " +
				"        UL.cul_cost_basis              AS CostBasis             , " +
				"        UL.cul_date                    AS DateStamp             , " +
				"        UL.cul_units                   AS Units                 , " +
				"        UL.cul_transaction             AS TransactionID         , " +
				"        T.ctx_type                     AS TransactionType       , " +
				"        UL.cul_type                    AS Type                  , " +
				"        UL.cul_use_valuation_statement AS UseValuationStatement , " +
				"        W1.cwd_cash_amount             AS WithdrawalCashAmount1 , " +
				"        W1.cwd_flat_fee                AS WithdrawalFee1        , " +
				"        W1.cwd_cash_percent_penalty    AS PercentPenalty1       , " +
				"        W1.cwd_is_full_withdrawal      AS IsFullWithdrawal1     , " +
				"        W1.cwd_penalty_affects_cash    AS PenaltyAffectsCash1   , " +
				"        W2.cwd_cash_amount             AS WithdrawalCashAmount2 , " +
				"        W2.cwd_flat_fee                AS WithdrawalFee2        , " +
				"        W2.cwd_cash_percent_penalty    AS PercentPenalty2       , " +
				"        W2.cwd_is_full_withdrawal      AS IsFullWithdrawal2     , " +
				"        W2.cwd_penalty_affects_cash    AS PenaltyAffectsCash2   , " +
				"        -E.cex_amount                  AS ExpenseAmount         , " +
				"        T.ctx_user_remarks             AS OldStyle              , " +
				"        sum(SL.csl_cost_basis)         AS CostBasisOfSecurities , " +
				"		   sum(SL.csl_sale_basis)         AS ValueOfSecurities "
				+ "      FROM ((((" + club.DB.Prefix + "ICA_TRANSACTION AS T LEFT JOIN " + club.DB.Prefix + "ICA_WITHDRAWAL AS W2 ON (T.ctx_date = W2.cwd_date) AND (T.ctx_id = W2.cwd_transaction) AND (T.ctx_club = W2.cwd_club)) LEFT JOIN " + club.DB.Prefix + "ICA_EXPENSE AS E ON (T.ctx_id = E.cex_transaction) AND (T.ctx_date = E.cex_date) AND (T.ctx_club = E.cex_club)) LEFT JOIN " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN " + club.DB.Prefix + "ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) LEFT JOIN " + club.DB.Prefix + "ICA_WITHDRAWAL AS W1 ON (T.ctx_club = W1.cwd_club) AND (T.ctx_id = W1.cwd_transaction) AND (T.ctx_date = W1.cwd_date) "
				+ " where ctx_club = @club_id " +
					"          and ctx_date >= @date " +
					"          group BY UL.cul_date, " +
					"                                     T.ctx_user_remarks, " +
					"                              E.cex_amount, " +
					"                                    W1.cwd_penalty_affects_cash, " +
					"                                     W2.cwd_penalty_affects_cash, " +
					"                                     W1.cwd_is_full_withdrawal, " +
					"                                       W2.cwd_is_full_withdrawal, " +
					"                                       W1.cwd_cash_percent_penalty, " +
					"                                     W2.cwd_cash_percent_penalty, " +
					"                                     W1.cwd_flat_fee, " +
					"                                                 W2.cwd_flat_fee, " +
					"                                                 W1.cwd_cash_amount, " +
					"                                              W2.cwd_cash_amount, " +
					"                                              UL.cul_use_valuation_statement, " +
					"                                      UL.cul_type, " +
					"                                                     T.ctx_type, " +
					"                                                      UL.cul_transaction, " +
					"                                              UL.cul_units, " +
					"                                                    UL.cul_cost_basis, " +
					"                                                UL.cul_member, " +
					"                                                   UL.cul_cash_account " +
					"             ORDER BY UL.cul_date,UL.cul_transaction,UL.cul_type              "
				);

			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@date", start_date);
			using (IDataReader rdr = cmd.ExecuteReader())
			{
				while (rdr.Read())
				{
					CEntry entry = new CEntry();

					entry.Member    = (int)rdr["MemberID"];
					if( ! rdr.IsDBNull( rdr.GetOrdinal( "CashAccount" ) ) )
						entry.CashAccount    = (int)rdr["CashAccount"];
					entry.CostBasis = (double)(decimal)rdr["CostBasis"];
					entry.DateStamp = (DateTime)rdr["DateStamp"];
					entry.Units     = (double)(decimal)rdr["Units"];
					entry.Transaction = (int)rdr["TransactionID"];
					// Transaction type and ledger type come back as bytes.
					entry.TransactionType = (byte)rdr["TransactionType"];
					entry.Type = (byte)rdr["Type"];
					// Ledger type 1 rows are treated as realized gains whatever their transaction
					// type.
					if (entry.Type == 1)
					{
						entry.TransactionType = TAccount.REALIZED_GAIN;
					}
					entry.UseValuationStatement = (bool)rdr["UseValuationStatement"];
					// Each withdrawal figure takes the W1 column, then W2, then zero when neither
					// join matched.
					entry.WithdrawalCashAmount  =  !rdr.IsDBNull( rdr.GetOrdinal( "WithdrawalCashAmount1" ) )
												   ? (double)(decimal) rdr["WithdrawalCashAmount1"]
												   : !rdr.IsDBNull( rdr.GetOrdinal( "WithdrawalCashAmount2" ) )
														? (double)(decimal) rdr["WithdrawalCashAmount2"]
														: 0;
					entry.WithdrawalFee         = !rdr.IsDBNull( rdr.GetOrdinal( "WithdrawalFee1" ) )
												   ? (double)(decimal) rdr["WithdrawalFee1"]
												   : !rdr.IsDBNull( rdr.GetOrdinal( "WithdrawalFee2" ) )
												     ? (double)(decimal) rdr["WithdrawalFee2"]
													 : 0;
					entry.PercentPenalty        = !rdr.IsDBNull( rdr.GetOrdinal( "PercentPenalty1" ) )
												   ? (double)(decimal) rdr["PercentPenalty1"]
												   : !rdr.IsDBNull( rdr.GetOrdinal( "PercentPenalty2" ) )
													 ? (double)(decimal) rdr["PercentPenalty2"]
													 : 0;
					// Flags may come back as bool or byte depending on the column type; a non-zero
					// byte counts as true.
					entry.IsFullWithdrawal      = !rdr.IsDBNull( rdr.GetOrdinal( "IsFullWithdrawal1" ) )
													? ( rdr["IsFullWithdrawal1"] is bool )
													    ? (bool) rdr["IsFullWithdrawal1"]
														: (byte) rdr["IsFullWithdrawal1"] != 0
												  : !rdr.IsDBNull( rdr.GetOrdinal( "IsFullWithdrawal2" ) )
													  ? ( rdr["IsFullWithdrawal2"] is bool )
													     ? (bool) rdr["IsFullWithdrawal2"]
													     : (byte) rdr["IsFullWithdrawal2"] != 0
													  : false;
					entry.PenaltyAffectsCash    = !rdr.IsDBNull( rdr.GetOrdinal( "PenaltyAffectsCash1" ) )
													? ( rdr["PenaltyAffectsCash1"] is bool )
													    ? (bool) rdr["PenaltyAffectsCash1"]
														: (byte) rdr["PenaltyAffectsCash1"] != 0
												: !rdr.IsDBNull( rdr.GetOrdinal( "PenaltyAffectsCash2" ) )
												  ? ( rdr["PenaltyAffectsCash2"] is bool )
												     ? (bool) rdr["PenaltyAffectsCash2"]
												     : (byte) rdr["PenaltyAffectsCash2"] != 0
												  : false;
					// Security figures are summed by the query and stored as absolute values; rows
					// without securities keep zero.
					if ( !rdr.IsDBNull( rdr.GetOrdinal( "CostBasisOfSecurities" ) ) )
						entry.CostBasisOfSecurities = Math.Abs( (double)(decimal) rdr["CostBasisOfSecurities"] );
					if ( !rdr.IsDBNull( rdr.GetOrdinal( "ValueOfSecurities" ) ) )
						entry.ValueOfSecurities = Math.Abs( (double)(decimal) rdr["ValueOfSecurities"] );
					// The value an announced withdrawal (WITHDRAWAL_VALUE) takes out: its cash and
					// securities with the fee, grossed up by the penalty.
					entry.ValueWithdrawn = ( entry.WithdrawalCashAmount + entry.ValueOfSecurities + entry.WithdrawalFee ) / ( 1 - entry.PercentPenalty );
					if ( !rdr.IsDBNull( rdr.GetOrdinal( "ExpenseAmount" ) ) )
						entry.ExpenseAmount = (double)(decimal) rdr["ExpenseAmount"];
					if ( !rdr.IsDBNull( rdr.GetOrdinal( "OldStyle" ) ) )
						entry.OldStyle = rdr["OldStyle"].ToString();
					list.Add(entry);
				}
			}

			return list;
		}


		void Suspend_Audit()
		{
			// Marks the current time; Update_Unit_Ledger pulls it back when it starts from an
			// earlier date.
			Audit_Suspended = DateTime.Now;
		}

		/// <summary>
		/// Clears the suspension before replaying and replays only when run_audit is set; club_id
		/// is not read. Without a suspension nothing happens.
		/// </summary>
		void Resume_Audit( int club_id, bool run_audit ) 
		{
			if ( Audit_Suspended.Year != 1 )
			{
				DateTime start_date = Audit_Suspended;
				Audit_Suspended = new DateTime(1, 1, 1);
				if( run_audit )
					Update_Unit_Ledger( start_date );
			}
		}

	
		/// <summary>
		/// Clears the cached rate and range but not the Last_ fields; a zero Cached_Unit_Value
		/// alone makes the next Get_Unit_Value check again.
		/// </summary>
		void Reset() 
		{
			Cached_Unit_Value = 0;
			Prev_Date = new DateTime(1, 1, 1);
			Next_Date = new DateTime(1, 1, 1);
		}


		/// <summary>
		/// Returns the unit value for on_date, querying only when needed. With valuations on days
		/// 10 and 20, a call for day 12 loads Prev_Date 10 and Next_Date 20; day 15 with the same
		/// flags reuses the cached value; day 20 reloads. force_valuation and the negated
		/// distributions flag go to AccountingBusinessLogic.GetUnitValue.
		/// </summary>
		double Get_Unit_Value(DateTime on_date, bool force_valuation, bool distributions, int pending_transaction )
		{
			// if data is stale -
			if (Cached_Unit_Value == 0
				|| (on_date != Last_Date)
				|| (force_valuation != Last_Force)
				|| (distributions != Last_Distributions))
			{
				// query the buffering dates from ledger table
				if ((Prev_Date.Year == 1 && Next_Date.Year == 1)
					|| ((on_date < Prev_Date || on_date >= Next_Date))
					|| force_valuation != Last_Force || distributions != Last_Distributions)
				{
					// load the sorrounding dates if needed
					IDbCommand cmd = club.DB.Cmd(
						" select max(ccv_date) as Prev_Date " +
							"                      from " + club.DB.Prefix + "ICA_CLUB_VALUATION " +
							"                  where ccv_club = @club_id " +
							"                              and ccv_date <= @on_date " +
							"                         "
						);
					club.DB.Param(cmd, "@club_id", club.ID);
					club.DB.Param(cmd, "@on_date", on_date);

					// A null max leaves Prev_Date at its earlier value.
					using (IDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							if (!rdr.IsDBNull(rdr.GetOrdinal("Prev_Date")))
								Prev_Date = (DateTime)rdr["Prev_Date"];
						}
					}

					cmd = club.DB.Cmd(
						" select MIN(ccv_date) as Next_Date " +
							"                      from " + club.DB.Prefix + "ICA_CLUB_VALUATION " +
							"                  where ccv_club = @club_id " +
							"                              and ccv_date >= @on_date_plus " +
							"                    "
						);
					club.DB.Param(cmd, "@club_id", club.ID);
					// Searching from the next day keeps a valuation on on_date itself out of
					// Next_Date, so the range is from the latest valuation on or before the date
					// up to the earliest one after it. With no later valuation Next_Date keeps its
					// old value, and after Reset every call queries again.
					club.DB.Param(cmd, "@on_date_plus", on_date.AddDays(1));
					using (IDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							if (!rdr.IsDBNull(rdr.GetOrdinal("Next_Date")))
								Next_Date = (DateTime)rdr["Next_Date"];
						}
					}

					Cached_Unit_Value = AccountingBusinessLogic.GetUnitValue( club, on_date, force_valuation, !distributions, false, pending_transaction );
				}

				// Recorded even when the range check reused the cached value, so the next call
				// with the same arguments returns at once.
				Last_Date = on_date;
				Last_Force = force_valuation;
				Last_Distributions = distributions;
			}

			return Cached_Unit_Value;
		}
		#endregion
	}
}
