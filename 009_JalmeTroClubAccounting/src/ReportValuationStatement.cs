using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public class ReportValuationStatement : Report
    {
        public double Units = 0;
        public double WithdrawalLiabilities = 0;
        public double CurrentUnitValue = 0;
        public double TotalCash = 0;
        public double TotalCostBasis = 0;
        public double TotalMarketValue = 0;
        public double TotalReturn = 0;
        public double TotalCAR = 0;
        public double Total = 0;


        public System.Collections.ArrayList Securities;
        public System.Collections.ArrayList Accounts;
        public CAccount PettyCash;

        /// <summary>
        /// Securities and Accounts start empty so the lists exist before CalculateReport replaces
        /// them.
        /// </summary>
        public ReportValuationStatement(Club club)
            : base(club)
        {
            this.club = club;            
            this.Securities = new ArrayList();
            this.Accounts = new ArrayList();
        }
        
        /// <summary>
        /// Loads online quotes and shows no progress.
        /// </summary>
        public bool CalculateReport(DateTime Date, bool Expanded, DateTime CARFromDate)
        {
            return CalculateReport(Date, Expanded, CARFromDate, true, null);
        }
        
        public bool CalculateReport(DateTime Date, bool Expanded, DateTime CARFromDate, bool loadOnlineQuotes)
        {
            return CalculateReport(Date, Expanded, CARFromDate, loadOnlineQuotes, null);
        }
        
        /// <summary>
        /// Fills the totals and lists as of Date. The totals are added to, never reset, so each
        /// instance should be calculated once.
        /// </summary>
        public bool CalculateReport(DateTime Date, bool Expanded, DateTime CARFromDate, bool loadOnlineQuotes, IProgressHandler progressForm)
        {
            // Start calculations            
            bool haveProgress = progressForm != null;

            if (haveProgress) { progressForm.Progress(0.02, "Retrieving club units ..."); }
            // Units as of the report date; zero units skips the unit value recomputation below,
            // leaving the value from GetUnitValue.
            this.Units = AccountingBusinessLogic.GetUnits(this.club, Date);

            if (haveProgress) { progressForm.Progress(0.03, "Calculating unit value ..."); }
            // Preliminary value only: it is overwritten by Total / Units once holdings and cash
            // are summed, unless Units is zero.
            this.CurrentUnitValue = AccountingBusinessLogic.GetUnitValue(this.club, Date, false);

            // Securities
            if (haveProgress) { progressForm.Progress(0.05, "Retrieving security information ..."); }
            this.Securities = this.club.loadAllSecurities(Date, loadOnlineQuotes, 0, false, club.include_previous_ownership);
            // Sorted before the pruning loop so the surviving list stays in ticker order for the
            // report.
            this.Securities.Sort(new CSecTickerSort());
            // Walks backwards because positions are removed during the loop; a forward index would
            // skip the element that slides into a removed slot.
            for (int i = this.Securities.Count - 1; i >= 0; i--)
            {
                Security sec = (Security)this.Securities[i];
                // Positions whose share count is within 0.0001 of zero, on either side, count as
                // closed: they are dropped and add nothing to cost basis or market value.
                if (Math.Abs(sec.shares) >= 0.0001)
                {
                    TotalCostBasis += sec.cost_basis;
                    TotalMarketValue += sec.market_value;
                }
                else
                {
                    // Remove drops the first entry equal to sec, which is the one at index i
                    // unless the list holds an equal earlier entry.
                    Securities.Remove(sec);
                }
            }

            // accounts
            if (haveProgress) { progressForm.Progress(0.05, "Retrieving account information ..."); }
            // The petty cash account is pulled out of this list so it never counts toward
            // TotalCash and is reported separately through PettyCash.
            this.Accounts = this.club.loadAllAccounts(Date, true);
            for (int i = 0; i < this.Accounts.Count; i++)
            {
                CAccount a = (CAccount)this.Accounts[i];
                if (a.cca_is_petty_cash)
                {
                    this.PettyCash = a;
                    this.Accounts.Remove(a);
                    // Only the first petty cash account is taken out; the break also keeps the
                    // loop from going on over a list it has just shortened. PettyCash stays null
                    // when there is none.
                    break;
                }                
            }

            foreach (CAccount a in this.Accounts)
            {
                this.TotalCash += a.balance;
            }

            // Total is market value plus cash, not counting petty cash, and it is the base for the
            // unit value. Example: market 9,000 plus cash 1,000 over 500 units gives 20.00 per
            // unit.
            this.Total = this.TotalMarketValue + this.TotalCash;

            // current unit value
            if (this.Units != 0)
            {
                CurrentUnitValue = this.Total / this.Units;
            }

            // calculate CAR
            if (Expanded)
            {
                // Fills TotalCAR and TotalReturn only for the expanded report; otherwise both stay
                // at 0. It runs over the pruned list, so closed positions are left out.
                CAR.Get_Securities_CAR(club, Date, CARFromDate, Securities, ref TotalCAR, ref TotalReturn, club.include_previous_ownership, club.spinoff_on_market_value);
            }
            return true;
        }
    }
}
