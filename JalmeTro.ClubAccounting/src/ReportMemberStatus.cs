/*
 * Builds a per-member status report for one club as of a report date. CalculateReport first prices
 * a unit and loads the members, then creates a CEntry for each member with a positive balance,
 * keyed by member ID in ReportEntries. Transaction rows up to the report date are summed into
 * those entries to give units, cost basis, paid-in amounts and the amounts since a chosen date.
 * Market value and ownership share come from the unit price. When Expanded is set, return figures
 * are also gathered through the Member objects, and members' nonzero liability balances are
 * collected into arrLiability before the totals are summed.
 */
using System;
using System.Data;
using JalmeTro.Data;
using System.Collections;


namespace JalmeTro.ClubAccounting {
    public class ReportMemberStatus : Report {
	/// <summary>
	/// Holds one member's figures. The unit, PIPE and paid-in fields start at zero and are added to
	/// for each of the member's transaction rows.
	/// </summary>
	public class CEntry {
	    public int MemberID;
	    public double Balance;

	    public double Units;
	    public double PIPE;
	    public double PaidIn;
	    public double PaidInSince;
	    public double UnitsSince;
	    public double MarketValue;
	    public double Percentage;
	    public double TotalReturn;
	    public double CAR;

	    public String FirstName = "";
	    public String LastName = "";

	    public CEntry () { }
	}
        public ArrayList Members;
        public Hashtable ReportEntries;
        public ArrayList arrLiability;
        public double TotalCAR, TotalReturn;
        public double TotalPI, TotalPISince, TotalPIPE;
        public double TotalUnits, TotalUnitsSince;
        public double TotalMV;
        public double ReportUnitPrice;

        /// <summary>
        /// The club is passed to the base constructor and also stored directly. The collections are
        /// created empty here and filled only by CalculateReport.
        /// </summary>
        public ReportMemberStatus (Club club): base (club) {
            this.club = club;
            Members = new ArrayList ();
            ReportEntries = new Hashtable ();
            arrLiability = new ArrayList ();
            TotalCAR = 0;
            TotalReturn = 0;
        }

	/// <summary>
	/// Same calculation with no progress reporting.
	/// </summary>
	public bool
	CalculateReport (DateTime ReportDate, DateTime ReturnDate, DateTime SinceDate,
			 bool Expanded) {
	    return CalculateReport (ReportDate, ReturnDate, SinceDate, Expanded, null);
	}
	public bool
	CalculateReport (DateTime ReportDate, DateTime ReturnDate, DateTime SinceDate,
			 bool Expanded, IProgressHandler progressForm) {
	    if (progressForm != null) progressForm.Progress (.05, "Retrieving member information ...");

	    // DateChange is false only when the club's most recent valuation date is exactly
	    // ReportDate; it is passed on to GetUnitValue.
	    DateTime MrValDate = ReportDate;
	    bool DateChange = true;
	    if (ValuationDate.MostRecent (this.club, ref MrValDate)) {
		if (MrValDate == ReportDate) {
		    DateChange = false;
		}
	    }
	    this.ReportUnitPrice = AccountingBusinessLogic.GetUnitValue (club, ReportDate, false, true, DateChange);
            this.Members = club.loadAllMembers (ReportDate);
            this.Members.Sort (new CMemberSort (false));
            foreach (Member d in Members) {
                // Only members whose balance is at least 0.0003 get an entry. Every later step
                // skips members that have no entry.
                if (d.Balance >= 0.0003) {
                    CEntry de;
                    de = new CEntry ();
                    de.FirstName = d.FirstName + " " + d.Initial;
                    de.LastName = d.LastName;
                    de.MemberID = d.ID;
                    de.Balance = d.Balance;
                    // Hashtable.Add throws if the ID is already present, for example from an
                    // earlier call on this same instance.
                    ReportEntries.Add (de.MemberID, de);
                }
            }

            DataSource DS = club.DB;
	    IDbCommand _Sql = DS.Cmd ("select cul_transaction as TransactionId, " + 
				      "ctx_type as Type, " +
				      "cul_type as SubType, " +
				      "cul_date as DateStamp, " +
				      "cul_units as Units, " +
				      "cul_cost_basis as PIPE_CB, " +
				      "cul_member as MemberId, " +
				      "-ccl_amount as CashWithdrawn, " +
				      "sum(-csl_sale_basis) as SaleBasis " + 
				      " FROM " + club.DB.Prefix + "ICA_CASH_LEDGER AS CL  " +
				      " RIGHT JOIN ((" + club.DB.Prefix + "ICA_TRANSACTION AS T  " +
				      " INNER JOIN " +
				      club.DB.Prefix + "ICA_UNIT_LEDGER AS UL " +
				      "     ON (T.ctx_id = UL.cul_transaction) " +
				      "    and (T.ctx_date = UL.cul_date) " +
				      "    AND (T.ctx_club = UL.cul_club)) " +
				      "  LEFT JOIN " +
				      club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL " +
				      "     ON (T.ctx_id = SL.csl_transaction) " +
				      "    and (T.ctx_date = SL.csl_date) " +
				      "    AND (T.ctx_club = SL.csl_club)) " +
				      "     ON (CL.ccl_transaction = T.ctx_id) " +
				      "    and (CL.ccl_date = T.ctx_date) " +
				      "    AND (CL.ccl_club = T.ctx_club)" +
				      " where (ctx_date < @date or (ctx_date = @date and ctx_type = 19)) " +
				      "   and ctx_club  = @club " +
				      "                                       group by cul_transaction, " +
				      "ctx_type, cul_date, cul_units, cul_cost_basis,  " +
				      "cul_member, cul_type, ccl_amount");

	    // The upper bound is the day after ReportDate, so every row dated on ReportDate passes the
	    // < test. Rows dated on that next day are kept only when their type is 19.
	    DS.Param (_Sql, "@date", ReportDate.AddDays (1));
	    DS.Param (_Sql, "@club", this.club.ID);

            TotalUnits = 0;
	    if (progressForm != null) progressForm.Progress (.05, "Retrieving transactions; please be patient ...");
	    // wtMarker holds the part of a 0.5 progress share that has not yet been reported. Each ten
	    // transactions use 0.005 of it, so the share is spent after about a thousand rows.
	    // Whatever is left is passed along at the unit value step.
	    double wtMarker = .5;
	    int iTransCount = 0;

            IDataReader Data = _Sql.ExecuteReader ();
            using (Data) {
            int ordTransId = Data.GetOrdinal ("TransactionId");
            int ordTransType = Data.GetOrdinal ("Type");
            int ordTransSubType = Data.GetOrdinal ("SubType");
            int ordVal = Data.GetOrdinal ("DateStamp");
            int ordUnits = Data.GetOrdinal ("Units");
            int ordPIPE = Data.GetOrdinal ("PIPE_CB");
            int ordMemberId = Data.GetOrdinal ("MemberId");
            int ordCashWithdrawn = Data.GetOrdinal ("CashWithdrawn");
            int ordSaleBasis = Data.GetOrdinal ("SaleBasis");

	    while (Data.Read ()) {
		int memberId = Data.GetInt32 (ordMemberId);
		int TransactionType = Data.GetByte (ordTransType);
		byte TransactionSubType = Data.GetByte (ordTransSubType);
		// A subtype of 1 makes the row count as a realized gain, whatever its transaction type.
		if (TransactionSubType == 1) TransactionType = TAccount.REALIZED_GAIN;

		DateTime TransactionDate = Data.GetDateTime (ordVal);
		// Earnings posted on January 1 are moved back to December 31. With a SinceDate of January
		// 1, they then fall before the since period rather than inside it.
		if (TransactionType == TAccount.POST_EARNINGS && TransactionDate.Day == 1 && TransactionDate.Month == 1) {
		    TransactionDate = TransactionDate.AddDays (-1);
		}
		// Rows for members without an entry are skipped entirely, including from TotalUnits.
		if (this.ReportEntries.ContainsKey (memberId)) {
		    CEntry ceTmp = (CEntry) this.ReportEntries[memberId];
		    double PaidInTrans = 0;
		    if (TransactionType == TAccount.WITHDRAWAL || TransactionType == TAccount.WITHDRAWAL_PAYMENT) {
			// The query already negates both columns, so paid-in goes down by the cash plus the
			// size of the sale basis. For example, cash 100 and sale basis -50 give -(100 + 50) =
			// -150.
			PaidInTrans = -((Data.IsDBNull (ordCashWithdrawn) ? 0 : (double) Data.GetDecimal (ordCashWithdrawn)) + Math.Abs (Data.IsDBNull (ordSaleBasis) ? 0 : (double) Data.GetDecimal (ordSaleBasis)));
		    } else if (TransactionType == TAccount.POST_EARNINGS || TransactionType == TAccount.OPENING_BALANCE_EARNINGS || TransactionType == TAccount.REALIZED_GAIN) {
			// Earnings and gains add units and cost basis below but are not counted as money paid
			// in.
			PaidInTrans = 0;
		    } else {
			PaidInTrans = (double) Data.GetDecimal (ordPIPE);
		    }
		    ceTmp.Units += (double) Data.GetDecimal (ordUnits);
		    ceTmp.PIPE += (double) Data.GetDecimal (ordPIPE);
		    ceTmp.PaidIn += PaidInTrans;
		    if (TransactionDate >= SinceDate) {
			ceTmp.PaidInSince += PaidInTrans;
			ceTmp.UnitsSince += (double) Data.GetDecimal (ordUnits);
		    }
		    // TotalUnits covers only members that have entries, so the Percentage values of those
		    // members add up to 1.
		    TotalUnits += (double) Data.GetDecimal (ordUnits);
		    if (progressForm != null) {
			iTransCount++;
                        if (wtMarker > 0 && (iTransCount % 10) == 0) {
			    progressForm.Progress (.005, iTransCount.ToString () + " transactions processed ...");
			    wtMarker -= .005;
			} else if ((iTransCount % 10) == 0) {
			    progressForm.Progress (0, iTransCount.ToString () + " transactions processed ...");
			}
		    }
		}
	    }
            }

	    if (progressForm != null) progressForm.Progress (wtMarker, "Retrieving unit value ...");
            TotalMV = 0;
            foreach (CEntry e in ReportEntries.Values) {
                // For example, 20 units at a unit price of 12.5 give a market value of 250. The
                // value is also copied onto the matching Member object.
                e.MarketValue = e.Units * this.ReportUnitPrice;
                TotalMV += e.MarketValue;
                foreach (Member d in Members) {
                    if (d.ID == e.MemberID) {
                        d.MarketValue = e.MarketValue;
                    }
                }
                // Percentage stays 0 when no units are held, which avoids a division by zero.
                if (this.TotalUnits != 0)
                    e.Percentage = e.Units / this.TotalUnits;
            }

	    // A new 0.15 progress share covers the expanded and liability steps. The reports inside
	    // the expanded block take 0.05 at a time from it.
	    wtMarker = .15;
            if (Expanded) {
		if (progressForm != null) {
		    progressForm.Progress (.05, "Calculating member CAR ...");
		    wtMarker -= .05;
		}
		// Starting market value is the units a member holds through ReturnDate, priced at
		// ReturnDate's unit value. Members with no ledger rows keep whatever StartingMarketValue
		// they already had.
		double BeginningUnitPrice = AccountingBusinessLogic.GetUnitValue (club, ReturnDate, false);
		_Sql = club.DB.Cmd (
		    " select sum(cul_units) as Units,         " +
		    "        cul_member as Member        " +
		    " from " + club.DB.Prefix + "ICA_UNIT_LEDGER     " +
		    " where cul_club = @club                        " +
		    "     and cul_date <= @date                     " +
		    " group by cul_member                       " +
		    "                                           ");
		club.DB.Param (_Sql, "@club", club.ID);
		club.DB.Param (_Sql, "@date", ReturnDate);
                    
                Data = _Sql.ExecuteReader ();
                using (Data) {
		int unitsOrd = Data.GetOrdinal ("Units");
                while (Data.Read ()) {
		    double Units = (Data.IsDBNull (unitsOrd) ? 0: (double) Data.GetDecimal (unitsOrd));
                    int member = (int) Data["Member"];
			foreach (Member d in this.Members) {
			    if (d.ID == member) {
				d.StartingMarketValue = BeginningUnitPrice * Units;
			    }
			}
                }
                }

		if (progressForm != null) {
		    progressForm.Progress (.05);
		    wtMarker -= .05;
		}

                // Members goes in with MarketValue and StartingMarketValue set, and TotalCAR and
                // TotalReturn are filled by reference. Each member's CAR and TotalReturn are then
                // copied from the Member objects into the matching entries.
                CAR.Get_Member_CAR (club, ReturnDate, ReportDate, Members, ref TotalCAR, ref TotalReturn);
                for (int i = 0; i < Members.Count; i++) {
                    Member d = (Member) Members[i];
                    if (this.ReportEntries.ContainsKey (d.ID)) {
                        CEntry e = (CEntry) ReportEntries[d.ID];
                        e.CAR = d.CAR;
                        e.TotalReturn = d.TotalReturn;
                    }
                }
            }

	    if (progressForm != null) progressForm.Progress (wtMarker, "Retrieving member balances ...");
	    // Liability is summed per member through ReportDate inclusive. Unlike the transaction
	    // query, this bound is not moved a day forward.
	    _Sql = club.DB.Cmd ("select cll_member as member, " +
				"            sum(cll_amount) as balance " +
				"  from " + club.DB.Prefix + "ICA_LIABILITY_LEDGER     " +
				"      where cll_club=@club and " +
				"           cll_date<=@date     " +
				"       group by cll_member         " +
				"          ");
            club.DB.Param (_Sql, "@club", club.ID);
            club.DB.Param (_Sql, "@date", ReportDate);

            Data = _Sql.ExecuteReader ();
            using (Data) {
	    int balanceOrd = Data.GetOrdinal ("balance");
            while (Data.Read ()) {
                double balance = (double) Data.GetDecimal (balanceOrd);
                // Zero sums are left out. A member ID that is not among the loaded members is
                // shown as "Member " followed by the ID.
                if (balance != 0) {
                    int member = (int) Data["member"];
                    string name = "Member " + member;
                    foreach (Member d in Members) {
                        if (d.ID == member) name = d.Name;
                    }
                    CLiabilityMember c = new CLiabilityMember (name, balance);
                    arrLiability.Add (c);
                }
            }
            }

	    if (progressForm != null) progressForm.Progress (.05, "Calculating totals ...");

            // The totals are added onto whatever the fields already hold, since they are not
            // cleared in this method. Only members with a positive DisplayBalance are counted.
            foreach (Member d in Members) {
                if (d.DisplayBalance > 0) {
                    CEntry ceTmp;
                    ceTmp = (CEntry) ReportEntries[d.ID];
                    TotalPI += ceTmp.PaidIn;
                    TotalPISince += ceTmp.PaidInSince;
                    TotalPIPE += ceTmp.PIPE;
                    TotalUnitsSince += ceTmp.UnitsSince;
                }
            }
            return true;
        }
        /// <summary>
        /// One line of the liability section: a display name and that member's nonzero summed
        /// liability.
        /// </summary>
        public class CLiabilityMember {
            public string name;
            public double balance;

            public CLiabilityMember (string name, double balance) {
                this.name = name;
                this.balance = balance;
            }
        }
    }
}
