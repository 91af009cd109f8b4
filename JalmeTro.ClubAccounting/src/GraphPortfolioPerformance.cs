/*
 * Builds a date-ordered series of cost basis and market value for a club's portfolio, or for one
 * member's share of it, at each official club valuation. Calculate runs one query that sums units
 * and cost basis from the unit ledger up to each official valuation date. Each row becomes a
 * CEntry that holds its units in Value. A second pass multiplies each new entry's units by the
 * unit value on its date, and then the whole list is sorted by date. An optional progress handler
 * is advanced in small steps during both passes.
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
    public class GraphPortfolioPerformance : Report {
        /// <summary>
        /// Calculate appends to this list and never clears it, so a second call keeps the earlier
        /// entries and the final Sort interleaves both sets by date.
        /// </summary>
        public ArrayList entries = new ArrayList();

        public GraphPortfolioPerformance(Club club)
            : base(club) {
            this.club = club;
        }

        /// <summary>
        /// Runs the same calculation with no progress reporting.
        /// </summary>
        public bool Calculate(int member_id) {
            return Calculate(member_id, null);
        }

        public bool Calculate(int member_id, IProgressHandler progressForm) {
            DataSource source = club.DB;
            IDbCommand load_portfolios;
            double prog;
            int count;

            bool p_formit = (progressForm != null);

            // get the historic portfolio
            load_portfolios = source.Cmd(" SELECT ccv_date as DateStamp, "
                + " (SELECT SUM(cul_units)"
                + " FROM " + club.DB.Prefix + "ica_unit_ledger"
                + " WHERE cul_date <= ccv_date AND "
                + (member_id != 0 ? "  cul_member = @member AND " : "")
                + "                cul_club = @club)*1 AS Units, "
                + " (SELECT SUM(cul_cost_basis)"
                + " FROM " + club.DB.Prefix + "ica_unit_ledger"
                + " WHERE cul_date <= ccv_date AND "
                + (member_id != 0 ? "  cul_member = @member AND " : "")
                + "                cul_club = @club)*1 AS Cost"
                + "  FROM " + club.DB.Prefix + "ICA_CLUB_VALUATION"
                + "  WHERE (ccv_club = @club) "
                + "  AND (ccv_is_official <> 0) "
                + "  ORDER BY ccv_date                                  ");
            // A member_id of 0 means the whole club: the member filter is left out of both
            // subqueries and @member is never bound.
            if (member_id != 0)
                club.DB.Param(load_portfolios, "@member", member_id);
            club.DB.Param(load_portfolios, "@club", club.ID);
            if (p_formit)
                progressForm.Progress(0.05, "Retrieving historic valuation data; please be patient ...");
            // prog is a budget of 0.35 spent in 0.005 steps, so only the first 70 rows advance the
            // bar; later rows send a zero increment with just the message.
            prog = .35;
            count = 0;
            // Marks where this call's rows begin, so the value pass below touches only the entries
            // added now.
            int first = entries.Count;
            using (System.Data.IDataReader reader = load_portfolios.ExecuteReader()) {
                int unit_index = reader.GetOrdinal("Units");
                int cost_index = reader.GetOrdinal("Cost");

                while (reader.Read()) {
                    DateTime date = (DateTime)reader["DateStamp"];
                    // A NULL sum, when no ledger rows exist by that date, becomes 0; the value is
                    // converted through its string form whatever numeric type the provider
                    // returns.
                    double units = reader.IsDBNull(unit_index) ? 0 : double.Parse(reader[unit_index].ToString());
                    double cost_basis = reader.IsDBNull(cost_index) ? 0 : double.Parse(reader[cost_index].ToString());
                    CEntry ce;
                    // Value temporarily holds the unit count here; the second pass turns it into a
                    // market value.
                    ce = new CEntry(date, cost_basis, units);
                    entries.Add(ce);

                    if (p_formit) {
                        count += 1;

                        if (prog > 0) {
                            progressForm.Progress(0.005, count.ToString() + " valuations processed ...");
                            prog -= 0.005;
                        }
                        else
                            progressForm.Progress(0, count.ToString() + " valuations processed ...");
                    }
                }
            }

            // Any unspent budget is reported at once; for example, 10 rows use 0.05 and leave
            // 0.30.
            if (p_formit)
                progressForm.Progress(prog);


            // calculate the value
            prog = .35;
            count = 0;
            // Each entry's value is its units times the unit value on its date; for example, 120
            // units at 15.5 give 1860.
            for (int i = first; i < entries.Count; i++) {
                CEntry c = (CEntry)entries[i];
                if (p_formit) {
                    count += 1;
                    if (prog > 0) {
                        progressForm.Progress(0.005, "Calculating historic values (" + count.ToString() + " of " + (entries.Count - first).ToString() + ")");
                        prog -= 0.005;
                    } else {
                        progressForm.Progress(0, "Calculating historic values (" + count.ToString() + " of " + (entries.Count - first).ToString() + ")");
                    }
                }

                // set the value
                c.Value *= AccountingBusinessLogic.GetUnitValue(club, c.Date, true, false);
            }

            // Rows from the query already arrive ordered by ccv_date, so this sort matters when
            // entries from earlier calls are present.
            entries.Sort();

            return true;
        }

        public class CEntry : IComparable {
            public DateTime Date;
            public double Cost;
            /// <summary>
            /// Holds the unit count until Calculate's second pass, then the market value.
            /// </summary>
            public double Value;

            public CEntry(DateTime Date, double Cost, double Value) {
                this.Date = Date;
                this.Cost = Cost;
                this.Value = Value;
            }

            /// <summary>
            /// Orders by Date alone, so two entries with the same date compare equal; any object
            /// that is not a CEntry raises ArgumentException.
            /// </summary>
            public int CompareTo(object obj) {
                if (obj is CEntry) {
                    CEntry a = this;
                    CEntry b = (CEntry)obj;
                    return a.Date.CompareTo(b.Date);
                }
                throw new ArgumentException("object is not a CEntry");
            }
        }
    }
}
