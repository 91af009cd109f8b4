/*
 * Holds one club security's database fields and holdings, with static helpers around the security
 * tables. GetSharesAndBasis sums shares and cost basis from the security ledger, either through
 * the end of a day or up to just before a given transaction. getID resolves a symbol to an
 * existing security from the club's list. If there is none, it may query the quote service for a
 * name and exchange, then inserts a new row through Create. Update writes an instance's fields
 * back by club and ID. Instances sort with active securities first, then by name.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

using JalmeTro.ClubAccounting.QuoteService;

namespace JalmeTro.ClubAccounting
{
    public abstract class Security:IComparable
	{
        /// <summary>
        /// Shared format objects, created lazily by the properties below.
        /// </summary>
        private static StringFormat _NameFormat;
        private static StringFormat _SymbolFormat;
        private static StringFormat _ExchangeFormat;
        private static StringFormat _DescriptionFormat;
        /// <summary>
        /// Set in the constructor and used by Update for its connection and club ID.
        /// </summary>
        public readonly Club Club;
		/// <summary>
		/// Row ID that Update matches on.
		/// </summary>
		public int ID;
        /// <summary>
        /// Double-checked creation under a lock on typeof(Security), so concurrent first readers
        /// end up sharing one instance. Width 64 matches the name length Create and Update bind.
        /// </summary>
        public static StringFormat NameFormat
        {
            get
            {
                if (_NameFormat == null)
                    lock (typeof(Security))
                        if (_NameFormat == null)
                            _NameFormat = new StringFormat(64);
                return _NameFormat;
            }
        }
        /// <summary>
        /// Width 20 matches the symbol length bound in Create and Update.
        /// </summary>
        public static StringFormat SymbolFormat
        {
            get
            {
                if (_SymbolFormat == null)
                    lock (typeof(Security))
                        if (_SymbolFormat == null)
                            _SymbolFormat = new StringFormat(20);
                return _SymbolFormat;
            }
        }
        /// <summary>
        /// Width 16 matches the exchange length bound in Create and Update.
        /// </summary>
        public static StringFormat ExchangeFormat
        {
            get
            {
                if (_ExchangeFormat == null)
                    lock (typeof(Security))
                        if (_ExchangeFormat == null)
                            _ExchangeFormat = new StringFormat(16);
                return _ExchangeFormat;
            }
        }
        public static StringFormat DescriptionFormat
        {
            get
            {
                if (_DescriptionFormat == null)
                    lock (typeof(Security))
                        if (_DescriptionFormat == null)
                            _DescriptionFormat = new StringFormat(255);
                return _DescriptionFormat;
            }
        }

        /// <summary>
        /// These fields mirror ica_security columns written by Update.
        /// </summary>
        public string cse_symbol = "";
        public string cse_description = "";
        public string cse_name = "";
        public int cse_quote_id = 0;
        /// <summary>
        /// Type and subtype default to 1, the same defaults getID and Create use.
        /// </summary>
        public int cse_type = 1;
        public int cse_subtype = 1;
        public string type = "";          //type as assoc string in lookup table   // type for bench.  
        public bool uses_average_cost=false;
        public bool tax_free=false;
        public bool drip=false;

		public double cost_basis = 0;
        public double price = 0;
        public double shares = 0;
        public double CAR = 0;
        public double TotalReturn = 0;        //used by Portfolio Manager
        public int MaxDays = 0;
        public DateTime first_date = DateTime.Now;
        public bool is_online_quote = false;
		public int num_of_records = 0;       // Used by Portfolio Manager.
		/// <summary>
		/// Starts at DateTime.MinValue.
		/// </summary>
		public DateTime QuoteDate = new DateTime(1, 1, 1);
		public string Exchange = "";
		
		protected Security(Club club)
		{
			Club=club;
		}
		

        /// <summary>
        /// A security counts as inactive only when both figures are near zero. For example, shares
        /// 0.005 with basis 0.0005 is inactive, but shares 0.005 with basis 5 is active.
        /// </summary>
        public virtual bool active
        {
            get
            {
                return !(Math.Abs(cost_basis) < 0.001 && Math.Abs(shares) <= 0.01);
            }
        }

        /// <summary>
        /// A price under 0.002 in magnitude yields a market value of 0 whatever the share count.
        /// </summary>
        public double market_value { get { if (Math.Abs(price) < 0.002) return 0; else return price * shares; } }

        /// <summary>
        /// Active securities sort before inactive ones. Within each group, different names use
        /// string comparison. Passing anything other than a Security throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Security)
            {
                Security x = this;
                Security y = (Security)obj;
                if (y.active != x.active)
                {
                    if (x.active)
                        return -1;
                    else
                        return 1;
                }
                else
                {
                    // Among equal names the larger share count sorts first, and ties return 0.
                    if (x.cse_name.Equals(y.cse_name))
                    {
                        if (x.shares > y.shares)
                            return -1;
                        else if (x.shares < y.shares)
                            return 1;
                        else
                            return 0;
                    }
                    else
                        return x.cse_name.CompareTo(y.cse_name);
                }
            }
            else throw new ArgumentException("object is not a Security");
        }
        /// <summary>
        /// A nonzero transaction gives the position just before that transaction: rows on earlier
        /// dates, plus rows on the same date with a lower transaction ID. Transaction 0 delegates
        /// to the end-of-day overload.
        /// </summary>
        public static bool GetSharesAndBasis(Club club, int security, int transaction, DateTime date, ref double shares, ref double costbasis)
        {
            if (transaction == 0) // account only as of end of day after transactions
                return GetSharesAndBasis(club, security, date, ref shares, ref costbasis);
            else
            {
                IDbCommand cmd=null;
                IDataReader reader=null;
                ArrayList result=new ArrayList();
                cmd = club.DB.Cmd(
                    " SELECT SUM(csl_shares) AS Shares, SUM(csl_cost_basis) AS CostBasis " +
                    "    FROM " +
                    club.DB.Prefix + "ICA_SECURITY_LEDGER" +
                    "  WHERE (csl_club = @club) AND (csl_security = @security) AND ((csl_date < @date) " +
                    "or (csl_date=@date and csl_transaction<@transaction))"
                    );
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@security", security);
                club.DB.Param(cmd, "@date", date);
                club.DB.Param(cmd, "@transaction", transaction);

                // SUM queries return a single row; a null sum (no matching rows) becomes 0.
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    shares = reader.IsDBNull(0) ? 0 : (double)reader.GetDecimal(0);
                    costbasis = reader.IsDBNull(1) ? 0 : (double)reader.GetDecimal(1);
                }
                reader.Close();
            }
            return true;
        }

        /// <summary>
        /// Includes every ledger row up to and including the date. Like the other overload, it
        /// returns true whenever no exception is thrown.
        /// </summary>
        public static bool GetSharesAndBasis(Club club, int security, DateTime date, ref double shares, ref double costbasis)
        {
            //we are not supposed to have more than 1 row, because we are aggregating by fund.
            IDbCommand cmd=club.DB.Cmd(
                   
                    " SELECT SUM(csl_shares) AS Shares,"+
                "                    SUM(csl_cost_basis) AS CostBasis " +
                "         FROM " +
                club.DB.Prefix + "ICA_SECURITY_LEDGER" +
                "   WHERE (csl_club = @club) AND " +
                "                        (csl_security = @security) AND " +
                "                (csl_date <= @date) " +
                "                   "
                );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@security", security);
            club.DB.Param(cmd, "@date", date);
            using (IDataReader reader=cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    shares = reader.IsDBNull(0) ? 0 : (double)reader.GetDecimal(0);
                    costbasis = reader.IsDBNull(1) ? 0 : (double)reader.GetDecimal(1);
                }
            }
           return true; 
            
        }

		/// <summary>
		/// Goes online and uses type 1.
		/// </summary>
		public static int getID(Club club, DateTime date, string symbol, out bool wasCreated)
		{
            return getID(club, date, symbol, out wasCreated, true);
		}

		/// <summary>
		/// Uses type 1.
		/// </summary>
		public static int getID(Club club, DateTime date, string symbol, out bool wasCreated, bool goOnline)
		{
            return getID(club, date, symbol, out wasCreated, goOnline, 1);
		}

		/// <summary>
		/// Symbols match case-insensitively after trimming. The first pass prefers a security with
		/// positive shares, so among several records with one symbol the held one wins. The second
		/// pass accepts any match. Only when both passes fail is a new row inserted and wasCreated
		/// set to true.
		/// </summary>
		public static int getID(Club club, DateTime date, string symbol, out bool wasCreated, bool goOnline,int type)
		{
			int ID = 0;
			string securityName = symbol;
			string exchange = "";
			int securityQuoteID = 0;
			wasCreated = false;
			
			// The list is loaded as of the given date, so its share counts reflect that date.
			ArrayList AllSecurities = club.loadAllSecurities(date);
            foreach (Security security in AllSecurities)
                if (security.cse_symbol.ToUpper().Trim().Equals(symbol.ToUpper().Trim())
                    && security.shares>0)
                    return security.ID;

            foreach (Security security in AllSecurities)
                if (security.cse_symbol.ToUpper().Trim().Equals(symbol.ToUpper().Trim()))
                    return security.ID;

			//If we get to this point in the code, then we could not find the transaction security in
			//our database.  So, we'll have to add this security to our database.
			wasCreated = true;
			
			//first, let's see if we can go online to get the security name
			if (goOnline)
			{
				// Any failure in the online lookup is swallowed, leaving the name as the symbol,
				// quote ID 0 and an empty exchange.
				try
				{
					// The date is sent as a yyyyMMdd string.
					string dateStamp = date.ToString("yyyyMMdd");
					
					QuoteService.Quotes QuoteClient = club.OpenQuoteClient(true);
					
					SecurityProfile[] ArrayOfSecurities;
					bool Success;

					// Only the first returned profile is used; the loop breaks after copying it.
					QuoteClient.LookupSecurity(dateStamp, null, null, symbol, null, 0, out ArrayOfSecurities, out Success);
					foreach(SecurityProfile sp in ArrayOfSecurities)
					{
						securityName=sp.name;
						securityQuoteID=sp.securityID;
						exchange = sp.exchange;
						break;
					}
				}
				catch(Exception){}
			}
			
			// The security is created whether or not the online lookup succeeded.
			ID=Create(club, symbol, securityName, securityQuoteID, type, exchange);
			
			return ID;
		}
        /// <summary>
        /// Uses subtype 1.
        /// </summary>
        public static int Create(Club club, string symbol,
            string name, int quoteID, int type, string exchange)
        { return Create(club, symbol, name, quoteID, type, exchange,1);
        }
        /// <summary>
        /// Inserts with an empty description and the tax-free, DRIP and average-cost flags set to
        /// 0. It then reads the new row's identity, returning 0 if no row comes back. Type and
        /// subtype are bound as bytes.
        /// </summary>
        public static int Create(Club club, string symbol,
            string name, int quoteID, int type, string exchange, int subtype)
        {
            IDbCommand cmdInsert = club.DB.Cmd(
                " insert into " + club.DB.Prefix + "ica_security (" +
                "                                   cse_club,                          " +
                "                                   cse_symbol,                        " +
                "                                   cse_description,                   " +
                "                                   cse_name,                          " +
                "                                   cse_quote_id,                      " +
                "                                   cse_is_tax_free,                   " +
                "                                   cse_is_drip,                       " +
                "                                   cse_uses_average_cost_method,      " +
                "                                   cse_type,                          " +
                "                                   cse_subtype,                       " +
                "                                   cse_exchange                   " +
                "                               ) values(                              " +
                "                                   @club,                             " +
                "                                   @symbol,                           " +
                "                                   '',                                " +
                "                                   @name,                             " +
                "                                   @quote_id,                         " +
                "                                   0,                                 " +
                "                                   0,                                 " +
                "                                   0,                                 " +
                "                                   @type,                             " +
                "                                   @subtype,                          " +
                "                                   @exchange                      " +
                "                                 )                                 "
                    );
            club.DB.Param(cmdInsert, "@club", club.ID);
            club.DB.Param(cmdInsert, "@symbol", new JalmeTro.Data.StringFormat(20), symbol);
            club.DB.Param(cmdInsert, "@name", new JalmeTro.Data.StringFormat(64), name);
            club.DB.Param(cmdInsert, "@quote_id", quoteID);
            club.DB.Param(cmdInsert, "@type", (byte)type);
            club.DB.Param(cmdInsert, "@subtype", (byte)subtype);
            club.DB.Param(cmdInsert, "@exchange", new JalmeTro.Data.StringFormat(16), exchange);
            
            // The identity query runs on the same club connection right after the insert.
            cmdInsert.ExecuteNonQuery();
            cmdInsert = club.DB.Cmd("select @@IDENTITY");
            using (IDataReader reader = cmdInsert.ExecuteReader())
                return (reader.Read()) ? int.Parse(reader[0].ToString()) : 0;
        }


		/// <summary>
		/// Writes every editable field, including Exchange and the three flags, to the row matched
		/// by club and ID. It returns true only when exactly one row changed.
		/// </summary>
		public bool Update()
		{
            IDbCommand cmd = Club.DB.Cmd("update " + Club.DB.Prefix + "ica_security set \n" +
                " cse_name=@cse_name, \n"+
                " cse_type=@cse_type, \n"+
                " cse_subtype=@cse_subtype, \n"+
                " cse_symbol=@cse_symbol, \n"+
                " cse_description=@cse_description, \n"+
                " cse_exchange=@cse_exchange, \n"+
                " cse_is_tax_free=@cse_is_tax_free, \n"+
                " cse_is_drip=@cse_is_drip, \n"+
                " cse_quote_id=@cse_quote_id, \n"+
                " cse_uses_average_cost_method=@cse_uses_average_cost_method \n"+
                " where cse_club=@cse_club and cse_id=@cse_id");
            Club.DB.Param(cmd,"@cse_name",new StringFormat(64),cse_name);
            Club.DB.Param(cmd,"@cse_type",(byte)cse_type);
            Club.DB.Param(cmd,"@cse_subtype",(byte)cse_subtype);
            Club.DB.Param(cmd,"@cse_symbol",new StringFormat(20),cse_symbol);
            Club.DB.Param(cmd,"@cse_description",new StringFormat(256),cse_description);
            Club.DB.Param(cmd,"@cse_exchange",new StringFormat(16),Exchange);
            Club.DB.Param(cmd,"@cse_is_tax_free",tax_free);
            Club.DB.Param(cmd,"@cse_is_drip",drip);
            Club.DB.Param(cmd,"@cse_quote_id",cse_quote_id);
            Club.DB.Param(cmd,"@cse_uses_average_cost_method",uses_average_cost);
            Club.DB.Param(cmd,"@cse_club",Club.ID);
            Club.DB.Param(cmd,"@cse_id",ID);
            return cmd.ExecuteNonQuery()==1;
		}
	}
}
