/*
 * Computes annualized rates of return for a club's securities and members by treating each one as
 * a series of dated cash flows and solving for the rate at which those flows, compounded forward
 * to the end date, add up to zero. Get_Securities_CAR and Get_Member_CAR query the club database
 * and turn the rows into CFlow entries grouped per security or per member. They then add a
 * negative starting-value flow and a positive closing market-value flow, and call Find_CAR once
 * per group and once on all flows pooled together. Find_CAR evaluates each trial rate through
 * Projected_Value. Results are written onto the passed Security and Member objects and into the
 * two ref totals.
 */
namespace JalmeTro.ClubAccounting {

    using System;
    using System.Collections;
    using System.Data;

    public class CAR {
        /// <summary>
        /// One dated amount in a return calculation. As the callers build them, negative values are
        /// money put into the holding and positive values are money taken out or still held.
        /// DaysAgo drives the math; the methods here never assign Date, so it keeps the time the
        /// object was constructed.
        /// </summary>
        public class CFlow : IComparable {
            public int Security = 0;
            public int Member = 0;
            /// <summary>
            /// Whole days from the flow to the end date; 0 marks the closing market value and
            /// larger numbers mark earlier flows.
            /// </summary>
            public int DaysAgo = 0;
            public double Flow = 0;
            public DateTime Date = DateTime.Now;

            /// <summary>
            /// Orders by Date only; the cast throws InvalidCastException when obj is not a CFlow.
            /// </summary>
            public int CompareTo(object obj) {
                return Date.CompareTo(((CFlow)obj).Date);
            }
        }

        /// <summary>
        /// Step budget shared by the bisection and secant branches of Find_CAR. The post-increment
        /// test lets 51 steps run before the current estimate is returned, whether or not it has
        /// converged.
        /// </summary>
        const int MAX_ITERATIONS = 50;

        /// <summary>
        /// Sums every flow's value at the end date: each amount is multiplied by (1+rate) raised to
        /// its age in years, taking 365.25 days per year. The rate that makes this sum zero is the
        /// return. Example: -100 at 365.25 days ago plus +110 now, at rate 0.10, gives -110 + 110 =
        /// 0. An empty list returns 0.
        /// </summary>
        public static double Projected_Value(double rate, ArrayList FlowArray) {
            double result = 0;
            foreach (CFlow cf in FlowArray) {
                result += cf.Flow * Math.Pow((1.0 + rate), cf.DaysAgo / 365.25);
            }
            return result;
        }

        /// <summary>
        /// Searches for the rate at which Projected_Value is zero, starting from the trial rates
        /// 1.0 and 5. While the two latest values have the same sign, it takes secant steps and
        /// slides the pair forward. Once a sign change is bracketed, it switches to bisection,
        /// which keeps the bracket. It stops when the value at c is within 1e-6 of zero or when the
        /// step budget runs out, and it returns 0 when no secant step can be formed.
        /// </summary>
        public static double Find_CAR(ArrayList FlowArray) {
            int iter = 0;
            double b = 1.0;
            double c = 5;
            double fa = Projected_Value(b, FlowArray);
            double fc = Projected_Value(c, FlowArray);
            // Equal values at both starting points (an empty or all-zero flow set) give no rate.
            if (fa == fc) return 0;
            // Only fc is tested. A bisection step that replaces b leaves fc unchanged, so the loop
            // continues until c's side converges or the budget ends it.
            while (Math.Abs(fc) > .000001) {
                double bisect = 0;
                if (Math.Sign(fa) != Math.Sign(fc)) {
                    bisect = (b + c) / 2;
                    double f = Projected_Value(bisect, FlowArray);
                    // Keeps the bracket: the midpoint replaces whichever end has the same sign as
                    // the midpoint's value. A midpoint value of exactly 0 falls to the else
                    // branch, sets fc to 0, and ends the loop with c as the answer.
                    if ((f < 0 && fa < 0) || (f > 0 && fa > 0)) {
                        b = bisect;
                        fa = f;
                    } else {
                        c = bisect;
                        fc = f;
                    }
                    if (iter++ >= MAX_ITERATIONS) return bisect;
                } else {
                    if (fa != fc) {
                        // Secant step through (b, fa) and (c, fc). Example: fa=10 at b=1 and fc=4
                        // at c=5 give 5 - 4*(5-1)/(4-10) = 7.67, extrapolating toward the zero.
                        bisect = c - fc * (c - b) / (fc - fa);
                        // A rate below -1 would make 1+rate negative, and Math.Pow with a
                        // fractional exponent then returns NaN. Such a step is replaced by the
                        // midpoint between -1 and c.
                        if (bisect < -1) {
                            bisect = ((-1) + c) / 2;
                        }
                        // Slides the pair forward: the old c becomes b, so the next step uses the
                        // two newest points.
                        b = c;
                        c = bisect;
                        fa = fc;
                        fc = Projected_Value(c, FlowArray);
                        if (iter++ >= MAX_ITERATIONS) return c;
                    } else {
                        // Equal values would make the secant denominator zero, so 0 is returned.
                        return 0;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Raises MaxDays and sets CAR and TotalReturn on each Security in Securities, sets
        /// first_date for holdings still open, and returns pooled figures through TotalCAR and
        /// TotalReturn. Flow ages are measured back from Date. Only flows dated after FromDate
        /// count, and the market_value from club.loadAllSecurities(FromDate) stands in as the
        /// opening purchase. When include_previous_ownership is false, flows from holdings closed
        /// before the current one are dropped. spinoff_on_market_value chooses between market value
        /// and cost basis for spinoff flows.
        /// </summary>
        public static void Get_Securities_CAR(Club club, DateTime Date,
			DateTime FromDate, ArrayList Securities, ref double TotalCAR,
			ref double TotalReturn, bool include_previous_ownership,
			bool spinoff_on_market_value) {
            //
            //Calculate internal rate of return per security
            //
            int club_id = club.ID;

            // Securities of interest keyed by ID. Every later step is filtered against this table,
            // so only these securities get flows and results. Hashtable.Add throws on a duplicate
            // ID.
            Hashtable s = new Hashtable(Securities.Count);
            foreach (Security security in Securities) {
                s.Add(security.ID, security);
            }
            // stopdates holds, per security, the day after its last position closed; flows dated
            // before that day belong to an earlier holding. startdates holds the first ledger date
            // of the holding still open. Both stay empty when include_previous_ownership is true,
            // so every flow counts.
            Hashtable stopdates = new Hashtable();
            Hashtable startdates = new Hashtable();
            {
                int sec_id;
                double sum;
                double carry;
                DateTime transaction_date;

                // Running share count per security, carried across reader rows.
                Hashtable carries = new Hashtable();
                if (!include_previous_ownership) {
                    // VERSION 2.0 Jan 4, 2005
                    // The following process is a bit tricky but by sorting
                    // the security ledger we are guaranteed to have all units
                    // sold before the same day purchases.  This allows us
                    // to keep a running tally of unit count and reset to zero
                    // when the holding closes.  After the holding is closed
                    // we can reset the holding using a new starting point which
                    // grabs the correct holding starting point.  This way we
                    // never consider security holdings that were sold prior
                    // to the current holding even if they had the same cost date.
                    // You may think to simply move the cost date of the security
                    // holding to the sold date, but this is not appropriate because
                    // when there is both a withdrawal and a sale on the same day
                    // we are double counting the remaining sales.
                    //
                    // So the algorithm is:
                    // 1) sort security ledger by holding/transaction date by account
                    // 2) running count of securities by account, at zero start date over*
                    // 3) store start date of account in hashtable startdates
                    // * note we must reset to zero before we close out the previous holding.
                    //   and after the transaction (but its order is already assured to be prior
                    //   to any new securities.  However, in case they are in the same transaction
                    //   cost date, we must reset before that date.
                    // 4) select flows now knowing the start date of each holding to prevent
                    //    any flows from counting in a holding prior to its cost date.
                    //
                    IDbCommand cmd = club.DB.Cmd(
						  " SELECT " +
						  "     csl_security," +
						  "     csl_shares, " +
						  "     csl_date " +
						  " FROM " +
						  "  " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
						  "  WHERE (csl_club = @club) " +
						  "     ORDER BY csl_date,csl_transaction "
							 + // essential 1st--all m-buys of date prior to m-sells...
						  " asc, csl_shares+10000  desc "// Making sure RESET COMES AFTER ALL TRANSACIONS
						  );
                    //
                    club.DB.Param(cmd, "@club", club_id);
                    using (IDataReader reader = cmd.ExecuteReader()) {
                        while (reader.Read()) {
                            // A simple stop point at the last sell
                            // closing any prior holding with respect to the transaction date.
                            sum = (double)(decimal)reader["csl_shares"];
                            sec_id = (int)reader["csl_security"];
                            transaction_date = (DateTime)reader["csl_date"];
                            if (carries.ContainsKey(sec_id)) {
                                carry = (double)carries[sec_id];
                            } else {
                                carry = 0;
                            }
                            // The first row of a holding fixes its start date; later rows leave it
                            // alone until the holding closes.
                            if (!startdates.ContainsKey(sec_id))
                            	startdates[sec_id] = transaction_date;
                            carry += sum;
                            // A count at or below zero closes the holding. Example: buying 10 and
                            // then selling 10 on day D gives carry 0 and stopdates = D+1, and
                            // removes the start. A purchase on D+3 then begins a new holding with
                            // start D+3, and every flow dated before D+1 is ignored.
                            if (carry <= 0) {
                                stopdates[sec_id] = transaction_date.AddDays(1);
                                startdates.Remove(sec_id); // we are ending the holdings just set a new one
                            }
                            carries[sec_id] = carry;
                        }
                    }
                }
                // Gathers every per-security cash flow as rows of Security, Sign, Flow, DateStamp
                // and DaysAgo (days from DateStamp to @date). The five unioned parts are: negated
                // purchase cost basis grouped by tax lot date, negated trade service charges, sale
                // and withdrawal sale basis, spinoff amounts, and income amounts. The
                // service-charge part has no @date bound and keeps only rows dated before
                // @date2001 or flagged as an expense. A spinoff row gets a nonzero Sign when its
                // ledger security differs from the source security.
                IDbCommand ccmd = club.DB.Cmd(
               " SELECT " +
               " SL.csl_security AS Security, " +
               "          0 as Sign, " +
               "        SUM(- SL.csl_cost_basis) AS Flow, " +
               "        TL.ctl_tax_date AS DateStamp, " +
               "        DATEDIFF(\"d\", TL.ctl_tax_date, @date) AS DaysAgo " +

               " FROM " +
               "  (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL " +
               "       INNER JOIN " +
                "       " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL " +
               "            ON SL.csl_club = TL.ctl_club " +
               "           AND SL.csl_tax_lot = TL.ctl_id) " +
               "       INNER JOIN " +
               "       " + club.DB.Prefix + "ICA_TRANSACTION T " +
               "            ON SL.csl_club = T.ctx_club " +
               "           AND SL.csl_transaction = T.ctx_id " +

               " WHERE " +
               "       (SL.csl_club = @club) AND " +
               "       (SL.csl_date <= @date) AND " +
               "       (SL.csl_type=" + (int)SecurityEntryType.Normal +
               " AND T.ctx_type IN (" + TAccount.BUY_SECURITY + "," + TAccount.DRIP_BUY
										+ "," + TAccount.OPENING_BALANCE_SECURITY + "))" +
               "  GROUP BY " +
               "        SL.csl_security, " +
               "        TL.ctl_tax_date" +


               "    union" +

               "    SELECT " +
               "        SL.csl_security AS Security, " +
               "          0 as Sign, " +
               "        SUM(- TR.ctr_service_charge) AS Flow, " +
               "        SL.csl_date AS DateStamp, " +
               "        DATEDIFF(\"d\", SL.csl_date, @date) AS DaysAgo " +

               " FROM " +
               "  (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL " +
               "       INNER JOIN " +
               "       " + club.DB.Prefix + "ICA_TRADE TR " +
               "            ON SL.csl_club = TR.ctr_club " +
               "           AND SL.csl_transaction = TR.ctr_transaction) " +
               "       INNER JOIN " +
               "       " + club.DB.Prefix + "ICA_TRANSACTION T " +
               "            ON SL.csl_club = T.ctx_club " +
               "           AND SL.csl_transaction = T.ctx_id " +

               " WHERE " +
               "       (SL.csl_club = @club) AND " +
               "        (SL.csl_type=" + (int)SecurityEntryType.Normal +
               " AND T.ctx_type IN (" + TAccount.BUY_SECURITY + "," + TAccount.SELL_SECURITY + "," + TAccount.DRIP_BUY + ")) AND " +
               "       (SL.csl_date < @date2001 OR TR.ctr_service_charge_is_expense <> 0) " +


               "  GROUP BY " +
               "        SL.csl_security, " +
               "        SL.csl_date" +

               "    union" +

               "    SELECT " +
               "        SL.csl_security AS Security, " +
               "          0 as Sign, " +
               "        SUM(SL.csl_sale_basis) AS Flow, " +
               "        SL.csl_date AS DateStamp, " +
               "        DATEDIFF(\"d\", SL.csl_date, @date) AS DaysAgo " +

               " FROM " +
               "  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL " +
               "       INNER JOIN " +
               "       " + club.DB.Prefix + "ICA_TRANSACTION T " +
               "            ON SL.csl_club = T.ctx_club " +
               "           AND SL.csl_transaction = T.ctx_id " +

               " WHERE " +
               "       (SL.csl_club = @club) AND " +
               "       (SL.csl_date <= @date) AND " +
               "       (SL.csl_type=" + (int)SecurityEntryType.Normal +
               " AND T.ctx_type IN (" + TAccount.WITHDRAWAL + "," + TAccount.SELL_SECURITY + "," + TAccount.WITHDRAWAL_PAYMENT + ")) " +

               "  GROUP BY " +
               "        SL.csl_security, " +
               "        SL.csl_date" +

               "    union" +

               "    SELECT " +
               "        SL.csl_security AS Security, " +
               "          SO.cso_source_security - SL.csl_security as Sign, " +
				(spinoff_on_market_value ?
		   "        SO.cso_shares_received * SO.cso_price_per_share AS Flow,  " :
		   "        -sum(csl_cost_basis) AS Flow,  ") +

				   "        SL.csl_date AS DateStamp, " +
               "        DATEDIFF(\"d\", SL.csl_date, @date) AS DaysAgo " +

               " FROM " +
               "  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL " +
               "       INNER JOIN " +
               "       " + club.DB.Prefix + "ICA_SPINOFF SO " +
               "            ON SL.csl_club = SO.cso_club " +
               "           AND SL.csl_transaction = SO.cso_transaction " +

               " WHERE " +
               "       (SL.csl_club = @club) AND " +
               "       (SL.csl_date <= @date) " +
				(spinoff_on_market_value ?
			"" : // if spinoff on market value we don't have to break down to the tax lot level
			   " GROUP by csl_transaction,csl_security,csl_date,cso_source_security ") +


               "   union " +

                "    SELECT  " +
               " I.cin_security AS Security, " +
               "          0 as Sign, " +
               "        SUM(I.cin_amount) AS Flow, " +
               "        T.ctx_date AS DateStamp, " +
               "        DATEDIFF(\"d\", T.ctx_date, @date) AS DaysAgo " +

               " FROM " +
               "  " + club.DB.Prefix + "ICA_INCOME I " +
               "       INNER JOIN " +
               "       " + club.DB.Prefix + "ICA_TRANSACTION T " +
               "            ON I.cin_club = T.ctx_club " +
               "           AND I.cin_transaction = T.ctx_id " +

               " WHERE " +
               "       (I.cin_club = @club) AND " +
               "       (T.ctx_date <= @date) " +

               "  GROUP BY " +
               "        I.cin_security, " +
               "        T.ctx_date " +
               "  HAVING " +
               "        (I.cin_security IS NOT NULL) "

               );
                club.DB.Param(ccmd, "@date", Date);
                club.DB.Param(ccmd, "@club", club_id);
                // @date2001 is the earlier of the day after Date and a fixed cutoff. It bounds
                // which service charges count without the expense flag.
                DateTime early_2001 = new DateTime(2001, 1, 1);
                club.DB.Param(ccmd, "@date2001",
					(Date.AddDays(1) < early_2001) ? Date.AddDays(1) : early_2001);

                // Flows per security ID, each stored as an ArrayList of CFlow. maxx tracks the
                // largest DaysAgo among the kept flows and later sets the holding period of the
                // pooled return.
                Hashtable flow_data = new Hashtable();
                int maxx = 0;
                using (IDataReader cdr = ccmd.ExecuteReader()) {
                    int _Flow = cdr.GetOrdinal("Flow");
                    while (cdr.Read()) {
                        CFlow cf = new CFlow();
                        cf.Security = (int)(cdr["Security"]);
                        // A NULL sum reads as 0, and the nonzero test below then drops it.
                        cf.Flow = cdr.IsDBNull(_Flow) ? 0 : (double)cdr.GetDecimal(_Flow);
                        cf.DaysAgo = (int)(cdr["DaysAgo"]);
                        // A Sign of 0 keeps the amount and any other value negates it; only
                        // spinoff rows can carry a nonzero Sign.
                        int sign = (int)(cdr["Sign"]) == 0 ? 1 : -1;
                        cf.Flow = cf.Flow * sign;
                        DateTime _date = (DateTime)(cdr["DateStamp"]);
                        // Flows dated before a security's stop date belong to a closed holding and
                        // are skipped. A security with no stop date passes every flow.
                        if (!stopdates.ContainsKey(cf.Security) || _date >= (DateTime)stopdates[cf.Security]) { //the flow is in the latest holding
                            // Only flows strictly after FromDate count; the opening position is
                            // added below as a market-value flow instead.
                            if (_date > FromDate && cf.Flow != 0) {
                                // maxx below is updated only for securities in the requested set,
                                // so the total period matches the requested ones.
                                if (s.ContainsKey(cf.Security)) {
                                    ArrayList flows = new ArrayList();
                                    if (flow_data.ContainsKey(cf.Security)) {
                                        flows = (ArrayList)flow_data[cf.Security];
                                    }
                                    flows.Add(cf);
                                    flow_data[cf.Security] = flows;
                                    Security security = (Security)s[cf.Security];
                                    if (security.MaxDays < cf.DaysAgo) {
                                        security.MaxDays = cf.DaysAgo;
                                    }
                                    if (maxx < cf.DaysAgo) {
                                        maxx = cf.DaysAgo;
                                    }
                                }
                            }
                        }
                    }
                }
                // Period length in whole days; the opening flow is placed this far back. Example:
                // a 365-day span puts the opening flow at DaysAgo 365, about 0.9993 years.
                int period = (Date - FromDate).Days;
                ArrayList securs = club.loadAllSecurities(FromDate);
                // WE HAVE TO USE A VERIFIED START FOR EACH SECURITY HOLDING 
                foreach (Security _security in securs) {
                    // A holding that closed on or after FromDate already has the purchase flows of
                    // its current holding inside the period, so no opening value is added for it.
                    if (stopdates.ContainsKey(_security.ID) &&
                        (DateTime)stopdates[_security.ID] >= FromDate)
                        continue; //we have a valid start date that doesn't honor the other selling point
                    if (!s.ContainsKey(_security.ID)) continue;// this is not a security of interest so skip
                    ArrayList flows = new ArrayList();
                    if (flow_data.ContainsKey(_security.ID)) {
                        flows = (ArrayList)flow_data[_security.ID];
                    }
                    CFlow cf = new CFlow();
                    cf.Security = _security.ID;
                    cf.DaysAgo = period; // end of period - thats the purpose of this bit
                    // The starting market value enters as a negative flow at the start of the
                    // period, as if bought then. A zero value adds no flow, but the security still
                    // gets a flow list.
                    cf.Flow = -_security.market_value;
                    if (cf.Flow != 0) {
                        flows.Add(cf);
                        Security held = (Security)s[_security.ID];
                        if (held.MaxDays < period) {
                            held.MaxDays = period;
                        }
                        if (maxx < period) {
                            maxx = period;
                        }
                    }
                    flow_data[_security.ID] = flows;
                }
                // Every requested security gets its closing market value as a positive flow at
                // DaysAgo 0, even when that value is zero, so each one has a flow list and a
                // result.
                foreach (int security_id in s.Keys) {
                    Security security = (Security)s[security_id];
                    ArrayList flows = new ArrayList();
                    if (flow_data.ContainsKey(security_id)) {
                        flows = (ArrayList)flow_data[security_id];
                    }
                    CFlow cf = new CFlow();
                    cf.Security = security_id;
                    cf.DaysAgo = 0;
                    cf.Flow = security.market_value;
                    flows.Add(cf);
                    flow_data[security_id] = flows;
                }
                ArrayList flow_array = new ArrayList();
                // Every key here is also in s, because each insertion above was checked against
                // it.
                foreach (int security_id in flow_data.Keys) {
                    ArrayList Flow_array = (ArrayList)flow_data[security_id];
                    foreach (CFlow cf in Flow_array) {
                        flow_array.Add(cf);
                    }
                    Security security = (Security)s[security_id];
                    security.CAR = Find_CAR((ArrayList)flow_data[security_id]);
                    // Converts the annual rate into a return over the security's oldest flow age.
                    // Example: CAR 0.10 and MaxDays 730 give 1.1^(730/365.25) - 1 ≈ 0.2098.
                    security.TotalReturn = Math.Pow((1.0 + security.CAR), security.MaxDays / 365.25) - 1.0;
                    // first_date is set only for holdings still open at the end of the ledger
                    // scan; startdates stays empty when include_previous_ownership is true.
                    if (startdates.ContainsKey(security.ID))
                        security.first_date = (DateTime)startdates[security.ID];
                }

                // The pooled rate is solved over all flows together rather than averaged from the
                // per-security rates; maxx, the oldest kept flow age, sets its period.
                TotalCAR = Find_CAR(flow_array);
                TotalReturn = Math.Pow((1.0 + TotalCAR), maxx / 365.25) - 1.0;
            }
        }

        /// <summary>
        /// Works like the securities version but per member. Unit ledger rows in (FromDate, ToDate]
        /// supply the negated unit cost basis of deposits, fees and opening balances, and
        /// withdrawals as cash plus sale basis. StartingMarketValue enters as a negative flow at
        /// FromDate and MarketValue as a positive flow at ToDate. Sets CAR, TotalReturn and
        /// DaysSinceOldestFlow on each Member and returns pooled figures. Hashtable.Add throws if
        /// two members share an ID.
        /// </summary>
        public static void Get_Member_CAR(Club club, DateTime FromDate,
			DateTime ToDate, ArrayList Members, ref double TotalCAR, ref double TotalReturn) {
            int club_id = club.ID;
            Hashtable s = new Hashtable(Members.Count);
            foreach (Member member in Members) {
                s.Add(member.ID, member);
            }
            {
                // Each row is one member's unit entry for a transaction, joined by club,
                // transaction and date, with the transaction's cash amount and the summed sale
                // basis of securities. The right joins keep transactions that have no cash or
                // security ledger row and leave those columns NULL. DaysAgo counts from cul_date
                // to ToDate.
                IDbCommand cmd = club.DB.Cmd(
                    " SELECT " +
                    " cul_member AS Member, " +
                    "        -cul_cost_basis AS CostBasis," +
                    "        DATEDIFF(\"d\",cul_date,@to_date) as DaysAgo, " +
                    "        -ccl_amount as WDAmount,  " +
                    "        SUM(csl_sale_basis) AS WDAmount2,  " +
                    "        DATEDIFF(\"d\",@from_date,@to_date) as TotalDays,  " +
                    "        ctx_type AS Type,  " +
                    "        cul_type AS SubType " +

                    " FROM (" +
                    " " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL RIGHT JOIN (" +
                    " " + club.DB.Prefix + "ICA_CASH_LEDGER AS CL RIGHT JOIN " +
                    " " + club.DB.Prefix + "ICA_TRANSACTION AS T ON (CL.ccl_date = T.ctx_date) AND (CL.ccl_club = T.ctx_club) " +
                    " AND (CL.ccl_transaction = T.ctx_id)) ON (SL.csl_date = T.ctx_date) " +
                    " AND (SL.csl_transaction = T.ctx_id) AND (SL.csl_club = T.ctx_club)) INNER JOIN " +
                    " " + club.DB.Prefix + "ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_club = UL.cul_club) " +
                    " AND (T.ctx_date = UL.cul_date) " +

                    " WHERE (cul_date >  @from_date) AND " +
                    "        (cul_date <= @to_date) AND " +
                    "        (cul_club = @club) " +
                    "  GROUP BY " +
                    "        UL.cul_member, " +
                    "        UL.cul_date, " +
                    "        T.ctx_type, " +
                    "        UL.cul_cost_basis," +
                    "        ccl_amount, " +
                    "        UL.cul_type"
                  );
                club.DB.Param(cmd, "@to_date", ToDate);
                club.DB.Param(cmd, "@from_date", FromDate);
                club.DB.Param(cmd, "@club", club_id);

                Hashtable flow_data = new Hashtable();
                // Calendar-day span used for the starting-value flow; .Date drops the time of day
                // before subtracting.
                int actual_total_days = (ToDate.Date - FromDate.Date).Days;
                // Starts at the smallest int, so the first kept flow sets it.
                int maxx = Int32.MinValue;
                using (IDataReader dr = cmd.ExecuteReader()) {
                    int _WDAmount = dr.GetOrdinal("WDAmount");
                    int _WDAmount2 = dr.GetOrdinal("WDAmount2");
                    while (dr.Read()) {
                        // TotalDays is the same on every row, so it is read once; with no rows it
                        // keeps the value taken from the dates.
                        if (actual_total_days == 0) {
                            actual_total_days = (int)dr["TotalDays"];
                        }
                        CFlow cf = new CFlow();
                        cf.Member = (int)dr["Member"];

                        // Both type columns are unboxed as byte. A realized-gain unit entry is
                        // treated as its own type, whatever the transaction type is.
                        int _type = (byte)dr["Type"];
                        int subtype = (byte)dr["SubType"];
                        if (subtype == (byte)UnitEntryType.RealizedGain) {
                            _type = TAccount.REALIZED_GAIN;
                        }
                        // A withdrawal pays the member both the cash amount, negated in the query,
                        // and the sale basis of securities handed out; either part may be NULL and
                        // then counts as 0.
                        if (_type == TAccount.WITHDRAWAL || _type == TAccount.WITHDRAWAL_PAYMENT) {
                            cf.Flow = ((dr.IsDBNull(_WDAmount) ? 0 : (double)dr.GetDecimal(_WDAmount)) +
										      (dr.IsDBNull(_WDAmount2) ? 0 : (double)dr.GetDecimal(_WDAmount2)));
                        } else if (_type == TAccount.DEPOSIT_CASH || _type == TAccount.MEMBER_FEE
							 || _type == TAccount.OPENING_BALANCE_EARNINGS
							 || _type == TAccount.OPENING_BALANCE_MEMBER) {
                            // Money in from the member is the unit cost basis negated in the
                            // query.
                            cf.Flow = (double)dr.GetDecimal(dr.GetOrdinal("CostBasis"));
                        } else {
                            // Other types still add a zero flow; it does not change
                            // Projected_Value, but its age still counts toward DaysSinceOldestFlow
                            // and maxx.
                            cf.Flow = 0;
                        }
                        cf.DaysAgo = (int)dr["DaysAgo"];

                        if (s.ContainsKey(cf.Member)) {
                            Member member = (Member)s[cf.Member];
                            ArrayList flows = new ArrayList();
                            if (flow_data.ContainsKey(cf.Member)) {
                                flows = (ArrayList)flow_data[cf.Member];
                            }
                            flows.Add(cf);
                            flow_data[cf.Member] = flows;
                            if (member.DaysSinceOldestFlow < cf.DaysAgo) {
                                member.DaysSinceOldestFlow = cf.DaysAgo;
                            }
                            if (maxx < cf.DaysAgo) {
                                maxx = cf.DaysAgo;
                            }
                        }
                    }
                }
                foreach (int member_id in s.Keys) {
                    ArrayList flows = new ArrayList();
                    if (flow_data.ContainsKey(member_id)) {
                        flows = (ArrayList)flow_data[member_id];
                    }
                    Member member = (Member)s[member_id];
                    // A member holding value at FromDate gets it as a negative flow at the start
                    // of the period, and both the member's period and maxx are overwritten with
                    // the full span.
                    if (member.StartingMarketValue != 0) {
                        maxx = actual_total_days;
                        member.DaysSinceOldestFlow = actual_total_days;
                        CFlow cf = new CFlow();
                        cf.Member = member_id;
                        cf.DaysAgo = actual_total_days;
                        cf.Flow = -member.StartingMarketValue;
                        flows.Add(cf);
                    }
                    // The closing market value is added for every member, zero included, so each
                    // requested member gets a result.
                    CFlow cf2 = new CFlow();
                    cf2.Member = member_id;
                    cf2.DaysAgo = 0;
                    cf2.Flow = member.MarketValue;
                    flows.Add(cf2);
                    flow_data[member_id] = flows;
                }
                ArrayList flow_array = new ArrayList();
                foreach (int member_id in flow_data.Keys) {
                    Member member = (Member)s[member_id];
                    foreach (CFlow cf in (ArrayList)flow_data[member_id]) {
                        flow_array.Add(cf);
                    }
                    member.CAR = Find_CAR((ArrayList)flow_data[member_id]);
                    // Example: a CAR of 0.05 over 182 days gives 1.05^(182/365.25) - 1 ≈ 0.0246.
                    member.TotalReturn = Math.Pow((1.0 + member.CAR), member.DaysSinceOldestFlow / 365.25) - 1.0;
                }
                // Pooled over every member's flows, with maxx as its period.
                TotalCAR = Find_CAR(flow_array);
                TotalReturn = Math.Pow((1.0 + TotalCAR), maxx / 365.25) - 1.0;
            }
        }
    }
}
