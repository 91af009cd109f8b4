/*
 * Holds a club's activation and support details, its list of securities, and a valuation summary
 * as of currentDate. The summary covers the securities total, cash, portfolio value and unit
 * value. The nested PortfolioData carries one security's symbol, id, url, share count, last
 * valuation and market value, so rows can be sorted before reporting.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Drawing.Imaging;

namespace JalmeTro.ClubAccounting.JALVEFEN {
    public class ClubData {

        public bool isActivated = false;
        public bool OnlinePricesDownloaded;
        
        /// <summary>
        /// Serial number, activation code and system id start as empty strings rather than null.
        /// </summary>
        public string clubSerialNum = "";
        public string activationCode = "";
        public string systemID = "";
        public string SupportStatus;
        public DateTime SupportExpirationDate;
        public string SupportSerialNum;

        /** Securities */
        public ArrayList Securities = new ArrayList();

        /** Security Prices and valuation summary */
        public decimal SecurityTotals;
        public decimal Cash;
        public decimal PortfolioValue;
        public decimal UnitValue;
        public DateTime currentDate;

        /** Intermediate step.. For sorting the securities to be displayed in reporting*/
        public class PortfolioData
        {
            public string SecuritySymbol = "";
            public int SecurityId;
            public string Url; // security's url entered in wizard/security manager
            public decimal NumShares;
            public decimal LastValuation;
            public decimal MarketValue;
        }


        public ClubData()
        {
            // Each new instance is explicitly marked as not yet having online prices.
            OnlinePricesDownloaded = false;
        }

    }
}
