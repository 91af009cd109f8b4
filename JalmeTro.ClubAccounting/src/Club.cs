/*
 * Builds a club's members, securities, cash accounts and saleable tax lots from SQL queries
 * against the factory's data source, or from an in-memory DataSet with tables such as "users",
 * "instrument" and "account". Concrete subclasses supply the factory, loaders, inserts, countries,
 * quote-service authentication, timeouts and quote error handling. Loading securities from the
 * database is a chain of steps over one list: the base rows with their latest valuation, then
 * ledger totals, then optional first-ownership dates, then optional removal of securities with no
 * ledger rows, then optional online quotes that also write back quote ids. The class can also
 * bulk-delete a club's data and notify registered observers.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.ClubAccounting.QuoteService;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// This class represents an JalmeTro Club to JalmeTro and Club Accounting Servers
	/// </summary>
	public abstract class Club : IObservable
	{
		// This avoids having to create a property for each field that's read/write from the database.
		public int ID;

		/// <summary>
		/// CanonicalName is derived from this value on every read.
		/// </summary>
		public string Name = "";

		public int distribution_type;

		public double initial_unit_value = 10.0;

		public bool include_previous_ownership = true;
		public bool spinoff_on_market_value = true;
		/// <summary>
		/// Evaluated when each instance is constructed, so it defaults to January 1 of the year the
		/// object was created.
		/// </summary>
		public DateTime no_units_from_doe_starting = new DateTime(DateTime.Now.Year, 1, 1);
		/// <summary>
		/// The day and month are both 01, so the parsed value is the same whether the current
		/// culture reads the string month-first or day-first.
		/// </summary>
		public DateTime dont_audit_units_before = DateTime.Parse("01/01/1980");

		public string EIN = "";
		/// <summary>
		/// Created lazily, only once, by the EINFormat property.
		/// </summary>
		private static StringFormat _EINFormat;

		public string ClubNumber = "";

		public DataSet dataset;

		#region Factory
		/// <summary>
		/// Supplied by the subclass; Factory and DB both read through it, and every Member and
		/// Security is created by this factory.
		/// </summary>
		protected abstract ClubAccountingFactory InternalFactory { get; }
		public ClubAccountingFactory Factory
		{get {return InternalFactory;}}

		// Never forget: DB now comes from factory!
		public DataSource DB
		{
			// Fetched from the factory on each access; every query prefixes its table names with
			// DB.Prefix.
			get	{return Factory.DB;	}
		}
		#endregion

		public abstract StreamingLoader MakeStreamingLoader();
		public abstract StreamingBuilder MakeStreamingBuilder();
		public abstract void Insert();

		public abstract CountryCollection Countries
		{
			get;
		}

		#region Loaders

		/// <summary>
		/// Passes the current time, so balances include every unit ledger entry dated up to now.
		/// </summary>
		public ArrayList loadAllMembers()
		{
			return loadAllMembers(DateTime.Now);
		}

		/// <summary>
		/// Creates one Member per "users" row. The balance is the sum of "amount" over the
		/// member_entry rows whose user_id matches, and the record count is the number of those
		/// rows. The street1, city, state and zip columns are read only when present, but phone,
		/// email and role must exist.
		/// </summary>
		public virtual ArrayList loadAllMembersDataSet(System.Data.DataSet ds)
		{
			ArrayList members_list = new ArrayList();
			Member mem;

			foreach (System.Data.DataRow row in ds.Tables["users"].Rows)
			{
				mem = Factory.MakeMember(this);
				double newBal = 0.0;
				String criteriaString = "user_id='"+ row["user_id"].ToString()+"'";
				System.Data.DataRow[] entries = this.getRowsByCriteria(ds.Tables["member_entry"], criteriaString);
				newBal = sumAllRowsByColumn(entries, "amount");
				mem.setBalance(newBal, entries.Length);
				// The id is the first six characters parsed as an int, for example "123456abc"
				// gives 123456; a shorter or non-numeric prefix throws.
				mem.ID = int.Parse(row["user_id"].ToString().Substring(0,6));
				mem.FirstName = row["first_name"].ToString();
				mem.LastName = row["last_name"].ToString();

				if (ds.Tables["users"].Columns.Contains("street1"))
				{
					mem.Street1 = row["street1"].ToString();
				}
				mem.WorkPh = row["phone"].ToString();
				mem.Email = row["email"].ToString();
					
				if (ds.Tables["users"].Columns.Contains("city"))
				{
					mem.City = row["city"].ToString();
				}

				if (ds.Tables["users"].Columns.Contains("state"))
				{
					mem.State = row["state"].ToString();
				}

				if (ds.Tables["users"].Columns.Contains("zip"))
				{
					mem.Zip = row["zip"].ToString();
				}

				mem.Role = row["role"].ToString();
			
				members_list.Add(mem);
			}

			return members_list;
		}

		/// <summary>
		/// One query returns every member of the club, ordered by id. The balance is the sum of
		/// unit ledger entries dated on or before date, while the record count covers all of the
		/// member's ledger rows whatever their date. A member with no ledger rows gets a null sum,
		/// which becomes 0.0.
		/// </summary>
		public virtual ArrayList loadAllMembers(DateTime date)
		{
			IDbCommand cmd;

			cmd = DB.Cmd(
				" select cmb.cmb_id,"+
				"        (select sum(cul_units) "+
				"           from " + DB.Prefix+ "ICA_UNIT_LEDGER cul1 "+
				"          where cul1.cul_club = cmb.cmb_club "+
				"            and cul1.cul_club = @cmb_club "+
				"            and cul1.cul_member = cmb.cmb_id "+
				"            and cul1.cul_date <= @date)*1 "+
				"          as cmb_balance, "+
				"        (select count(*) "+
				"           from " + DB.Prefix+ "ICA_UNIT_LEDGER cul2 "+
				"          where cul2.cul_club = cmb.cmb_club "+
				"            and cul2.cul_club = @cmb_club "+
				"            and cul2.cul_member = cmb.cmb_id) "+
				"          as cmb_num_of_records "+
				" from " + DB.Prefix+ "ICA_MEMBER cmb "+
				"   where cmb.cmb_club = @cmb_club "+
				"   order by cmb.cmb_id ");
			DB.Param(cmd, "@cmb_club", ID);
			DB.Param(cmd, "@date", date);

			ArrayList members_list;
			members_list = new ArrayList();
			using (IDataReader dr = cmd.ExecuteReader())
			{
				int cmb_id = dr.GetOrdinal("cmb_id");
				int cmb_balance = dr.GetOrdinal("cmb_balance");
				int num_of_records = dr.GetOrdinal("cmb_num_of_records");
				Member mem;
				double cmb_balance_;

				while (dr.Read())
				{
					mem = Factory.MakeMember(this);
					mem.ID = dr.GetInt32(cmb_id);
					cmb_balance_ = 0.0;
					if (!dr.IsDBNull(cmb_balance))
					{
						// Going through ToString and double.Parse accepts whatever numeric type
						// the SUM comes back as.
						cmb_balance_ = double.Parse(dr[cmb_balance].ToString());
					}
					mem.setBalance(cmb_balance_, dr.IsDBNull(num_of_records)? 0: dr.GetInt32(num_of_records));
					members_list.Add(mem);
				}
			}
			return members_list;
		}

		/// <summary>
		/// Loads every member and scans for the id; when none matches, a fresh factory Member is
		/// returned instead of null.
		/// </summary>
		public Member loadMember(int memID)
		{
			ArrayList a = loadAllMembers(DateTime.Now);

			foreach (Member m in a)
			{
				if (m.ID == memID)
					return m;
			}
			return Factory.MakeMember(this);
		}

		/// <summary>
		/// This overload chain fills the defaults in turn: onlinePrices false, pendingTransaction
		/// 0, loadEmpty false and includePreviousOwnership true.
		/// </summary>
		public virtual ArrayList loadAllSecurities(DateTime date)
		{
			return this.loadAllSecurities(date, false);
		}

		public virtual ArrayList loadAllSecurities(DateTime date, bool onlinePrices)
		{
			return this.loadAllSecurities(date, onlinePrices, 0);
		}

		public virtual ArrayList loadAllSecurities(DateTime date, bool onlinePrices, int pendingTransaction)
		{
			return this.loadAllSecurities(date, onlinePrices, pendingTransaction, false);
		}

		public virtual ArrayList loadAllSecurities(DateTime date, bool onlinePrices, int pendingTransaction, bool loadEmpty)
		{
			return this.loadAllSecurities(date, onlinePrices, pendingTransaction, loadEmpty, true);
		}

		/// <summary>
		/// Creates one Security per "instrument" row, filling it from that row and from matching
		/// instrument_valuation and instrument_entry rows.
		/// </summary>
		public virtual ArrayList loadAllSecuritiesDataSet(System.Data.DataSet ds, DateTime date, bool onlinePrices, 
			int pendingTransaction, bool loadEmpty, bool includePreviousOwnership)
		{
			ArrayList securities_list = new ArrayList();
			Security sec;

			foreach (System.Data.DataRow row in ds.Tables["instrument"].Rows)
			{
				sec = Factory.MakeSecurity(this);
				// Both the ID and cse_quote_id come from the first six characters of
				// realm_instrument_id, parsed as an int.
				sec.ID = int.Parse(row["realm_instrument_id"].ToString().Substring(0,6));
				sec.cse_symbol = row["ticker_symbol"].ToString();
				sec.cse_description = row["name"].ToString();
				sec.cse_name = row["name"].ToString();
				
				// The price comes from the newest instrument_valuation row of the same
				// instrument_Id_0, sorted by date_time descending; when the table or the rows are
				// absent, price and QuoteDate keep the factory defaults.
				if (ds.Tables.Contains("instrument_valuation"))
				{
					System.Data.DataRow[] rows = this.getRowsByCriteria(ds.Tables["instrument_valuation"],
						"instrument_Id_0='"+ row["instrument_Id_0"].ToString()+"'", "date_time desc");
					if (rows.Length > 0)
					{
						sec.price = double.Parse(rows[0]["price_per_share"].ToString());
						sec.QuoteDate = DateTime.Parse(rows[0]["date_time"].ToString());
					}
				}

				sec.uses_average_cost = bool.Parse(row["average_cost_method"].ToString());
				sec.tax_free = bool.Parse(row["fed_tax_free"].ToString());
				sec.drip = bool.Parse(row["drp_plan"].ToString());

				// Only "STOCK" is mapped; any other type leaves type and cse_subtype as the
				// factory set them.
				switch(row["instrument_type"].ToString())
				{
					case "STOCK":
						sec.type = "security";
						sec.cse_subtype = 0;
						break;
				}

				sec.cse_quote_id = int.Parse(row["realm_instrument_id"].ToString().Substring(0,6));
				if (ds.Tables["instrument"].Columns.Contains("exchange_name"))
				{
					sec.Exchange = row.IsNull("exchange_name") ? "" : row["exchange_name"].ToString();
				}

				String criteriaString = "realm_instrument_id='"+ row["realm_instrument_id"].ToString()+"'";
				System.Data.DataRow[] entries = this.getRowsByCriteria(ds.Tables["instrument_entry"], criteriaString);
				sec.num_of_records = entries.Length;
				

				// The amount column is forced to decimal only while the table is empty, since a
				// column that holds data cannot change type. Amounts are summed row by row.
				if (ds.Tables["instrument_entry"].Rows.Count == 0)
					ds.Tables["instrument_entry"].Columns["amount"].DataType
						= System.Type.GetType("System.Decimal");
				// Non-null amounts are summed with the invariant culture. The "R" format and the
				// later TryParse both use the current culture, so the value round-trips.
				double amountSum = 0.0;
				foreach (System.Data.DataRow entryRow in ds.Tables["instrument_entry"].Select("realm_instrument_id=" 
					+ row["realm_instrument_id"].ToString()))
				{
					if (!entryRow.IsNull("amount"))
						amountSum += Convert.ToDouble(entryRow["amount"], System.Globalization.CultureInfo.InvariantCulture);
				}
				String costBasis = amountSum.ToString("R");
				// When no rows match, Compute returns DBNull, whose string is empty; TryParse then
				// fails and shares falls back to 0.0.
				String shares = ds.Tables["instrument_entry"].Compute("Sum(count)", 
					"realm_instrument_id=" 
					+ row["realm_instrument_id"].ToString()).ToString();

				double cost_basis;
				double shares_d;

				if (!double.TryParse(costBasis, out cost_basis)) {
					cost_basis = 0.0;
				} 
				if (!double.TryParse(shares, out shares_d)) {
					shares_d = 0.0;
				}
				
				// first_date is taken from the first matching row that Select returns with no
				// sort, and only when its acquisition_date parses.
				entries = this.getRowsByCriteria(ds.Tables["instrument_entry"], criteriaString, "");

				DateTime d;
				if (entries.Length > 0 && DateTime.TryParse(entries[0]["acquisition_date"].ToString(), out d))
				{
					sec.first_date = d;
				}

				sec.cost_basis = cost_basis;
				sec.shares = shares_d;

				securities_list.Add(sec);
			}

			return securities_list;
		}

		/// <summary>
		/// Runs up to five steps in order over one list: the base query, ledger totals, an optional
		/// first-ownership replay, optional removal of securities with no ledger rows, and optional
		/// online quotes. Last, the list is sorted.
		/// </summary>
		public virtual ArrayList loadAllSecurities(DateTime date, bool onlinePrices, int pendingTransaction, 
			bool loadEmpty, bool includePreviousOwnership)
		{
			// The price and quote_date are the latest valuation on or before date. num_of_records
			// counts all of the security's ledger rows, whatever their date. The inner join to the
			// type table supplies the type name, so a security whose type and subtype pair has no
			// type row is not returned.
			IDbCommand cmd = DB.Cmd(
				"select cse_id, "+
					"       cse_symbol, "+
					"       cse_description, "+
					"       cse_name, "+
					"       cse_type, "+
					"       cse_quote_id, "+
					"       cse_uses_average_cost_method, "+
					"       cse_is_tax_free, "+
					"       cse_is_drip, "+
					"       (select top 1 csv_value "+
					"          from " + DB.Prefix+ "ICA_SECURITY_VALUATION "+
					"         where csv_club = @club "+
					"           and cse_id = csv_security "+
					"           and csv_date <= @date "+
					"       order by csv_club desc, csv_security desc, csv_date desc)*1 as price, "+
					"       (select top 1 csv_date "+
					"          from " + DB.Prefix+ "ICA_SECURITY_VALUATION "+
					"         where csv_club = @club "+
					"           and cse_id = csv_security "+
					"           and csv_date <= @date "+
					"       order by csv_club desc, csv_security desc, csv_date desc) as quote_date, "+
					"       (select count(*) "+
					"          from " + DB.Prefix+ "ICA_SECURITY_LEDGER "+
					"         where csl_club = @club and csl_security = cse_id) as num_of_records, "+
					"       csy_name as type, "+
					"       cse_subtype, "+
					"       cse_exchange "+
					"  from " + DB.Prefix+ "ICA_SECURITY_TYPE ST " +
					"       inner join " + DB.Prefix+ "ICA_SECURITY S "+
					"         on S.cse_type = ST.csy_no "+
					"        and S.cse_subtype = ST.csy_subtype_no "+
					"       where cse_club = @club ");
			DB.Param(cmd, "@club", ID);
			DB.Param(cmd, "@date", date);

			ArrayList securities_list;
			securities_list = new ArrayList();
			using (IDataReader dr = cmd.ExecuteReader())
			{
				int cse_id = dr.GetOrdinal("cse_id");
				int cse_quote_id = dr.GetOrdinal("cse_quote_id");
				int cse_symbol = dr.GetOrdinal("cse_symbol");
				int cse_description = dr.GetOrdinal("cse_description");
				int cse_uses_average_cost_method = dr.GetOrdinal("cse_uses_average_cost_method");
				int cse_is_tax_free = dr.GetOrdinal("cse_is_tax_free");
				int cse_is_drip = dr.GetOrdinal("cse_is_drip");
				int cse_name = dr.GetOrdinal("cse_name");
				int price = dr.GetOrdinal("price");
				int quote_date = dr.GetOrdinal("quote_date");
				int cse_type = dr.GetOrdinal("cse_type");
				int cse_subtype = dr.GetOrdinal("cse_subtype");
				int cse_exchange = dr.GetOrdinal("cse_exchange");
				Security sec;

				while (dr.Read())
				{
					sec = Factory.MakeSecurity(this);
					sec.ID = dr.GetInt32(cse_id);
					sec.cse_symbol = dr.GetString(cse_symbol);
					sec.cse_description = dr.GetString(cse_description);
					sec.cse_name = dr.GetString(cse_name);
					if (!dr.IsDBNull(price))
					{
						sec.price = double.Parse(dr[price].ToString());
					}

					if (!dr.IsDBNull(quote_date))
					{
						sec.QuoteDate = dr.GetDateTime(quote_date);
					}

					sec.uses_average_cost = dr.GetBoolean(cse_uses_average_cost_method);
					sec.tax_free = dr.GetBoolean(cse_is_tax_free);
					sec.drip = dr.GetBoolean(cse_is_drip);
					sec.type = dr["type"].ToString();
					// GetByte expects the type columns to be byte-valued, and the cast on
					// num_of_records needs an Int32 count.
					sec.cse_type = dr.GetByte(cse_type);
					sec.cse_subtype = dr.GetByte(cse_subtype);
					sec.cse_quote_id = dr.IsDBNull(cse_quote_id)? 0: dr.GetInt32(cse_quote_id);
					sec.Exchange = dr.IsDBNull(cse_exchange)? "": dr.GetString(cse_exchange);
					sec.num_of_records = (int)dr["num_of_records"];
					
					securities_list.Add(sec);
				}
			}

			// Totals each security's ledger up to date, leaving out rows of pendingTransaction;
			// with the default 0, only rows whose transaction is 0 are excluded. Securities with
			// no rows in range keep their factory defaults for cost, shares and first date.
			cmd = DB.Cmd(
				"select sum(csl_cost_basis) as cost_basis, "+
					"       sum(csl_shares    ) as shares, "+
					"       min(csl_date      ) as min_date, "+
					"       csl_security        as sec_id "+
					"  from " + DB.Prefix+ "ICA_SECURITY_LEDGER "+
					" where csl_club = @cse_club "+
					"   and csl_date <= @csl_date "+
					"   and csl_transaction<>@pending_transaction "+
					" group by csl_security "+
					"   ");
			DB.Param(cmd, "@cse_club", ID);
			DB.Param(cmd, "@csl_date", date);
			DB.Param(cmd, "@pending_transaction", pendingTransaction);

			using (IDataReader dr = cmd.ExecuteReader())
			{
				int cost_basis = dr.GetOrdinal("cost_basis");
				int shares = dr.GetOrdinal("shares");
				int min_date = dr.GetOrdinal("min_date");
				int sec_id = dr.GetOrdinal("sec_id");

				while (dr.Read())
				{
					int secId = dr.GetInt32(sec_id);
					double costBasis = dr.IsDBNull(cost_basis)? 0.0: (double)dr.GetDecimal(cost_basis);
					double shares_ = dr.IsDBNull(shares)? 0.0: (double)dr.GetDecimal(shares);
					// A null minimum date becomes DateTime(0), the earliest DateTime value.
					DateTime oldestDate = dr.IsDBNull(min_date)? new DateTime(0): dr.GetDateTime(min_date);

					// A linear scan for each grouped row, so the cost grows with the number of
					// securities times the number of held securities.
					foreach (Security sec in securities_list)
					{
						if (sec.ID == secId)
						{
							sec.cost_basis = costBasis;
							sec.shares = shares_;
							sec.first_date = oldestDate;
						}
					}
				}
			}

			// Replays the ledger rows in the order the reader returns them to find where the
			// current holding period starts. A flag marks a security whose running balance has
			// dropped below 0.01. The next row that moves it off zero records its date. Example:
			// buy 10, sell 10 (balance 0, flagged), buy 5 in June: first_date becomes that June
			// date. A security that never returned to zero keeps the minimum date from the step
			// above.
			if (!includePreviousOwnership)
			{
				cmd = DB.Cmd(
					"select csl_shares,"+
					"       csl_date,"+
					"       csl_security"+
					"  from " + DB.Prefix+ "ICA_SECURITY_LEDGER "+
					" where csl_club = @cse_club "+
					"   and csl_date <= @csl_date "+
					"   and csl_transaction<>@pending_transaction "
					);
				DB.Param(cmd, "@cse_club", ID);
				DB.Param(cmd, "@csl_date", date);
				DB.Param(cmd, "@pending_transaction", pendingTransaction);

				Hashtable first_dates = new Hashtable();
				using (IDataReader dr = cmd.ExecuteReader())
				{
					int shares = dr.GetOrdinal("csl_shares");
					int date2 = dr.GetOrdinal("csl_date");
					int sec_id = dr.GetOrdinal("csl_security");

					Hashtable balances = new Hashtable();
					Hashtable flags = new Hashtable();
					while (dr.Read())
					{
						int secId = dr.GetInt32(sec_id);
						// A null share amount counts as 0, so it leaves both the balance and the
						// flag unchanged.
						double shareAmount = dr.IsDBNull(shares)? 0: (double)dr.GetDecimal(shares);
						DateTime ledgerDate = dr.GetDateTime(date2);
						if (!balances.ContainsKey(secId)) {
							balances[secId] = 0.0;
						}
						balances[secId] = (double)balances[secId] + shareAmount;
						if (Math.Abs((double)balances[secId]) >= 0.01 && flags.ContainsKey(secId))
						{
							first_dates[secId] = ledgerDate;
						}
						if (Math.Abs((double)balances[secId]) < 0.01) {
							flags[secId] = 1;
						} else {
							flags.Remove(secId);
						}
					}
				}
				foreach (Security sec in securities_list)
				{
					if (first_dates.ContainsKey(sec.ID))
					{
						sec.first_date = (DateTime)first_dates[sec.ID];
					}
				}
			}

			// Drops securities that have no ledger rows at all, whatever the date or pending
			// transaction. The backward loop removes the first matching entry and stops.
			if (!loadEmpty)
			{
				IDataReader dr;
				
				cmd = DB.Cmd(
					"SELECT cse_id "+
						"  FROM " + DB.Prefix+ "ICA_SECURITY "+
						" WHERE (cse_club = @club) "+
						"   AND (NOT EXISTS "+
						"             (SELECT * "+
						"                FROM " + DB.Prefix+ "ICA_SECURITY_LEDGER "+
						"               WHERE csl_security = cse_id "+
						"                 AND csl_club = @club))"+
					"  ");
				
				DB.Param(cmd, "@club", ID);

				using (dr = cmd.ExecuteReader())
				{
					int cse_id = dr.GetOrdinal("cse_id");
					
					while (dr.Read())
					{
						int secId = dr.GetInt32(cse_id);
						for (int c = securities_list.Count - 1; c>=0; c--)
						{
							Security sec = (Security)securities_list[c];
							if (sec.ID == secId)
							{
								securities_list.Remove(sec);
								break;
							}
						}
					}
				}
			}

			// Runs only when there is something to price. Any exception from the lookups, the
			// quote call or the write-back goes to HandleQuotesException, and the steps after the
			// failure are skipped.
			if (onlinePrices && (securities_list.Count > 0))
			{
				try
				{
					// The same yyyyMMdd form is used to parse quote.date below.
					string dateString = date.ToString("yyyyMMdd");

					Quotes client = OpenQuoteClient(false);

					ArrayList updates = new ArrayList();

					int[] ids = new int[securities_list.Count];
					int aindex = 0;
					foreach (Security sec in securities_list)
					{
						// Securities with no usable quote id (0 or less, except -100) or with no
						// exchange are looked up by symbol, but only when they hold a nonzero
						// share balance above 0.0001.
						if ((sec.cse_quote_id <= 0 && sec.cse_quote_id != -100) || sec.Exchange.Length == 0)
						{
							if (Math.Abs(sec.shares) > 0.0001)
							{
								SecurityProfile[] profiles;
								bool overflow;
	
								client.LookupSecurity(dateString, null, null, sec.cse_symbol, null, 0, out profiles, out overflow);
								// Only the first profile returned is used. It sets the quote id,
								// fills the exchange only if empty, and queues the security for
								// write-back. With no profiles, the security keeps its old values.
								foreach (SecurityProfile profile in profiles)
								{
									sec.cse_quote_id = profile.securityID;
									if (sec.Exchange.Length == 0) {
										sec.Exchange = profile.exchange;
									}						
									updates.Add(sec);
									break;
								}
							}
						}
						// Every security gets a slot, including those still without a quote id, so
						// ids keeps the list order for positional matching.
						ids[aindex++] = sec.cse_quote_id;
					}

					Quote[] quotes;
					client.LookupQuotes(dateString, ids, out quotes);

					aindex = 0;
					// Quotes are matched to securities by position, and the loop stops at
					// whichever of the two is shorter.
					for (;aindex < securities_list.Count && aindex < quotes.Length; aindex++)
					{
						Security sec = (Security)securities_list[aindex];
						// A stored valuation dated exactly on the requested date is kept;
						// otherwise any non-null quote replaces the price and marks it as an
						// online quote.
						if (sec.QuoteDate != date && quotes[aindex] != null) {
							Quote quote = quotes[aindex];
							sec.QuoteDate = System.DateTime.ParseExact(quote.date, "yyyyMMdd", 
								System.Globalization.CultureInfo.InvariantCulture);
							sec.price = (double)quotes[aindex].price;
							sec.is_online_quote = true;
						}
					}

					// Each security whose quote id was found by lookup has its quote id and
					// exchange saved, so later loads skip the symbol lookup.
					foreach (Security updated in updates) {
						cmd = DB.Cmd(
							"update " + DB.Prefix + "ica_security set cse_quote_id=@quote_id"+
							", cse_exchange=@exchange where cse_club=@club and cse_id=@id;");
						DB.Param(cmd, "@quote_id", updated.cse_quote_id);
						DB.Param(cmd, "@exchange", Security.ExchangeFormat, updated.Exchange);
						DB.Param(cmd, "@club", ID);
						DB.Param(cmd, "@id", updated.ID);
						cmd.ExecuteNonQuery();
					}
				}
				catch (System.Exception ex)
				{
					this.HandleQuotesException (ex);
				}
			}

			// Sorting happens last, after the positional quote matching has already used the query
			// order.
			securities_list.Sort(new CSecTickerSort());

			return securities_list;
		}

		/// <summary>
		/// Uses the default chain, so there are no online prices, securities with no ledger rows
		/// are dropped, and previous ownership is included. A fresh Security is returned when the
		/// id is absent.
		/// </summary>
		public Security loadSecurity(DateTime date, int secID)
		{
			ArrayList a = loadAllSecurities(date);

			foreach (Security s in a)
			{
				if (s.ID == secID)
					return s;
			}
			return Factory.MakeSecurity(this);
		}

		/// <summary>
		/// Builds accounts from "account" rows, each one active, with a balance equal to the sum of
		/// matching account_entry amounts. A petty-cash account is recognised only by the exact
		/// name "Petty Cash".
		/// </summary>
		public ArrayList loadAllAccountsDataSet(DataSet ds, DateTime date, bool loadLiabilityAccount, 
			bool loadLiabilityIfZero, bool loadPettyCash)
		{
			ArrayList accounts_list = new ArrayList();
			CAccount acct;

			foreach (System.Data.DataRow row in ds.Tables["account"].Rows)
			{
				acct = new CAccount();

				// The id is the first six characters of realm_account_id parsed as an int, and the
				// brief name is the whole value.
				acct.cca_id = int.Parse(row["realm_account_id"].ToString().Substring(0,6));
				acct.cca_brief_name = row["realm_account_id"].ToString();
				acct.cca_full_name = row["name"].ToString();
				acct.cca_is_petty_cash = row["name"].ToString().Equals("Petty Cash") ? true : false;
				string criteriaString = "realm_account_id='"+ row["realm_account_id"].ToString()+"'";

				acct.balance = sumAllRowsByColumn(this.getRowsByCriteria(ds.Tables["account_entry"],
					criteriaString), "amount");
				acct.Active = true;


				if (loadPettyCash || !acct.cca_is_petty_cash)
				{
					accounts_list.Add(acct);
				}
			}

			return accounts_list;
		}

		/// <summary>
		/// This chain fills the defaults in turn: loadLiabilityAccount false, loadLiabilityIfZero
		/// true and loadPettyCash true.
		/// </summary>
		public ArrayList loadAllAccounts(DateTime date)
		{
			return loadAllAccounts(date, false);
		}

		public ArrayList loadAllAccounts(DateTime date, bool loadLiabilityAccount)
		{
			return loadAllAccounts(date, loadLiabilityAccount, true);
		}

		public ArrayList loadAllAccounts(DateTime date, bool loadLiabilityAccount, bool loadLiabilityIfZero)
		{
			return loadAllAccounts(date, loadLiabilityAccount, loadLiabilityIfZero, true);
		}

		/// <summary>
		/// Returns each cash account with its ledger sum up to date, where a null sum becomes 0.
		/// Active is the inverse of cca_is_inactive, and petty-cash accounts are skipped unless
		/// loadPettyCash is set.
		/// </summary>
		public ArrayList loadAllAccounts(DateTime date, bool loadLiabilityAccount, bool loadLiabilityIfZero, bool loadPettyCash)
		{
			IDbCommand cmd;

			cmd = DB.Cmd(
				" select cca_id, "+
					"        cca_brief_name, "+
					"        cca_full_name, "+
					"        cca_is_petty_cash, "+
					"        cca_is_inactive, "+
					"        (select sum(ccl_amount) "+
					"           from " + DB.Prefix+ "ica_cash_ledger "+
					"          where ccl_club=@club "+
					"            and ccl_date<=@date "+
					"            and ccl_cash_account=cca_id)*1 "+
					"           as balance "+
					"  from " + DB.Prefix+ "ica_cash_account "+
					" where cca_club=@club"+
					"");
			DB.Param(cmd, "@club", ID);
			DB.Param(cmd, "@date", date);

			ArrayList accounts_list;
			accounts_list = new ArrayList();
			using (IDataReader dr = cmd.ExecuteReader())
			{
				int balance = dr.GetOrdinal("balance");
				int cca_id = dr.GetOrdinal("cca_id");
				int cca_brief_name = dr.GetOrdinal("cca_brief_name");
				int cca_full_name = dr.GetOrdinal("cca_full_name");
				int cca_is_petty_cash = dr.GetOrdinal("cca_is_petty_cash");
				int cca_is_inactive = dr.GetOrdinal("cca_is_inactive");
				CAccount acct;

				while (dr.Read())
				{
					acct = new CAccount();
					acct.cca_id = dr.GetInt32(cca_id);
					acct.cca_brief_name = dr.GetString(cca_brief_name);
					acct.cca_full_name = dr.GetString(cca_full_name);
					acct.cca_is_petty_cash = dr.GetBoolean(cca_is_petty_cash);
					acct.balance = dr.IsDBNull(balance)? 0: double.Parse(dr[balance].ToString());
					acct.Active = !dr.GetBoolean(cca_is_inactive);
					if (loadPettyCash || !acct.cca_is_petty_cash)
					{
						accounts_list.Add(acct);
					}
				}
			}

			// Appends one synthetic liability account whose balance is the liability ledger total
			// up to date. It is skipped when that total is zero and loadLiabilityIfZero is false.
			if (loadLiabilityAccount)
			{
				cmd = DB.Cmd(
					" select sum(cll_amount) as balance "+
						"  from " + DB.Prefix+ "ica_liability_ledger "+
						" where cll_club=@club and cll_date<=@date" +
						"");
				DB.Param(cmd, "@club", ID);
				DB.Param(cmd, "@date", date);
				using (IDataReader dr = cmd.ExecuteReader())
				{
					while (dr.Read())
					{
						CAccount liab_acct = new CAccount();
						liab_acct.cca_brief_name = "WD Liability Account";
						liab_acct.cca_full_name = "WD Liability Account";
						liab_acct.cca_is_petty_cash = false;
						// Column 0 is the balance, and the cast requires a decimal value.
						liab_acct.balance = dr.IsDBNull(0)? 0: (double)(decimal)dr["balance"];
						if (liab_acct.balance != 0.0 || loadLiabilityIfZero)
						{
							accounts_list.Add(liab_acct);
						}
					}
				}
			}

			return accounts_list;
		}

		#endregion

		#region Salable Lots Dialog

		/// <summary>
		/// Get a list of the currently saleable securities for a member.
		/// </summary>
		/// <param name="security">The security which we would like to show sellable blocks</param>
		public ArrayList getSaleableSecurityBlocks(int security, DateTime date, int transaction)
		{
			IDbCommand cmd;
			// With transaction 0, the query takes ledger rows on or before date. Otherwise it
			// takes rows strictly before date plus same-day rows of earlier transaction ids, which
			// is the lot state just before that transaction. Rows are grouped per tax lot and
			// ordered by each lot's earliest date.
			cmd = DB.Cmd(
				" SELECT csl_tax_lot AS LotID, "+
					"                    SUM(csl_shares) AS Shares, "+
					"         SUM(csl_cost_basis) AS CostBasis, "+
					"                    MIN(csl_date) AS DateStamp "+
					"          FROM " + DB.Prefix+ "ICA_SECURITY_LEDGER "+
					"   WHERE ((csl_security = @security) AND "+
					"            (csl_date <"+(transaction == 0 ? "=" : "")+" @date) AND "+
					"                   (csl_club = @club))  "+
					"   "+
					(transaction != 0 ? " OR ((csl_security = @security) AND (csl_date = @date) AND (csl_club = @club) AND (csl_transaction < @transaction)) " : "")
					+
					" GROUP BY csl_tax_lot  "+
					"                   ORDER BY MIN(csl_date) "+
					"  ");
			DB.Param(cmd, "@security", security);
			DB.Param(cmd, "@date", date);
			DB.Param(cmd, "@club", ID);
			// @transaction is bound only when the query text refers to it.
			if (transaction != 0)
			{
				DB.Param(cmd, "@transaction", transaction);
			}

			ArrayList L = new ArrayList();
			using (IDataReader dr = cmd.ExecuteReader())
			{
				int lot_id = dr.GetOrdinal("LotID");
				int shares = dr.GetOrdinal("Shares");
				int costbasis = dr.GetOrdinal("CostBasis");
				int date_stamp = dr.GetOrdinal("DateStamp");
				CLot lot;

				while (dr.Read())
				{
					lot = new CLot();
					lot.ID = dr.GetInt32(lot_id);
					lot.Shares = dr.IsDBNull(shares)? 0: (double)dr.GetDecimal(shares);
					lot.CostBasis = dr.IsDBNull(costbasis)? 0: (double)dr.GetDecimal(costbasis);
					lot.Date = dr.GetDateTime(date_stamp);
					// Lots whose net shares are within 0.00001 of zero are fully disposed of and
					// are left out.
					if (Math.Abs(lot.Shares) < 0.00001) continue;
					L.Add(lot);
				}
			}
			return L;
		}

		#endregion

		/// <summary>
		/// For the given calendar year, from January 1 up to but not including the next January 1,
		/// changes DIST_US_STCG income to DIST_DIVIDEND and copies cin_date into the ex-dividend
		/// date. It applies only to securities whose type is not 1 or whose subtype is not 1.
		/// </summary>
		public void ConvertNoncommnIncomeToDividends(int Year)
		{
			IDbCommand cmd;
			cmd = DB.Cmd(
				 "update ica_income "+
					 "   set cin_type=@dividend_type, cin_ex_div_date = cin_date "+
					 " where cin_club=@club "+
					 "   and cin_type=@capgain_type "+
					 "   and cin_date>=@start_date "+
					 "   and cin_date< @end_date "+
					 "   and cin_security in "+
					 "      (select cse_id from ica_security "+
					 "        where cse_club=@club"+
					 "          and (cse_type<>1 or cse_subtype<>1)"+
					 "       ) "+
					 "");
			
			DB.Param(cmd, "@dividend_type", TAccount.DIST_DIVIDEND);
			DB.Param(cmd, "@capgain_type", TAccount.DIST_US_STCG);
			DB.Param(cmd, "@club", ID);
			DB.Param(cmd, "@start_date", new DateTime(Year, 1, 1));
			DB.Param(cmd, "@end_date", new DateTime(Year+1, 1, 1));
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes the club's rows table by table, each with its own command; if one throws,
		/// earlier deletes stay done and the later ones are skipped. Cash accounts are removed only
		/// when delete_accounts is true.
		/// </summary>
		public virtual void EmptyClub(bool delete_accounts)
		{
			IDbCommand cmd;

			cmd = DB.Cmd("delete from ica_individual_remarks where cir_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_withdrawal where cwd_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_trade where ctr_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_spinoff where cso_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_security_valuation where csv_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_petty_cash_deposit where cpc_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_liability_ledger where cll_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_income where cin_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_expense where cex_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_distribution_to_member where cdm_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_club_valuation where ccv_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_unit_ledger where cul_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_security_ledger where csl_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_cash_ledger where ccl_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_transaction where ctx_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_tax_lot where ctl_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			cmd = DB.Cmd("delete from ica_security where cse_club=@club");
			DB.Param(cmd, "@club", ID);
			cmd.ExecuteNonQuery();

			if (delete_accounts)
			{
				cmd = DB.Cmd("delete from ica_cash_account where cca_club=@club");
				DB.Param(cmd, "@club", ID);
				cmd.ExecuteNonQuery();
			}
		}

		#region quote misc functions
		/// <summary>
		/// Double-checked locking on typeof(Club) creates the shared instance once for all clubs.
		/// </summary>
		public static StringFormat EINFormat
		{
			get
			{
				if (_EINFormat == null)
				{
					lock (typeof(Club))
					{
						if (_EINFormat == null)
						{
							_EINFormat = new StringFormat(16);
						}
					}
				}
				return _EINFormat;
			}
		}

		/// <summary>
		/// Shared by every club and built on the first OpenQuoteClient call from the main
		/// assembly's version, with the build number stored as bugfix.
		/// </summary>
		private static SoftwareVersion _clientVersion;

		/// <summary>
		/// Each call makes a new client with its own cookie container. The timeout is short for
		/// informational calls and long otherwise, and the subclass authenticates the client before
		/// it is returned.
		/// </summary>
		public Quotes OpenQuoteClient(bool informationalOnly)
		{
			Quotes qc = new Quotes();
			TimeSpan tsQuoteTimeout = informationalOnly ? ShortQuoteTimeout : LongQuoteTimeout;
			qc.Timeout = (int)tsQuoteTimeout.TotalMilliseconds;

			if (_clientVersion == null)
			{
				Version ver = AppInfo.MainAssembly.GetName().Version;
				SoftwareVersion clientVersion = new SoftwareVersion ();
				clientVersion.vendor = AppInfo.Company;
				clientVersion.product = AppInfo.Title;
				clientVersion.major = ver.Major;
				clientVersion.minor = ver.Minor;
				clientVersion.bugfix = ver.Build;
				_clientVersion = clientVersion;
			}

			qc.CookieContainer = new System.Net.CookieContainer ();
			AuthenticateQuoteClient (qc, _clientVersion);

			return qc;
		}

		protected abstract void AuthenticateQuoteClient(Quotes quoteClient, SoftwareVersion clientVersion);
		protected abstract void HandleQuotesException(System.Exception ex);
		protected abstract TimeSpan ShortQuoteTimeout {get;}
		protected abstract TimeSpan LongQuoteTimeout {get;}
		#endregion

		#region IObservable implementation

		/// <summary>
		/// Created on the first AddObserver; until then, removing observers and signalling changes
		/// do nothing.
		/// </summary>
		ObserverList observers;

		public void AddObserver(IObserver observer)
		{
			if (observers == null) {
				observers = new ObserverList();
			}
			observers.Add(observer);
		}

		public void RemoveObserver(IObserver observer)
		{
			if (observers != null) {
				observers.Remove(observer);
			}
		}

		protected virtual void OnUpdated(EventArgs e)
		{
			if (observers != null) {
				observers.SignalChange(this, e);
			}
		}

		/// <summary>
		/// Signals observers with empty event arguments through OnUpdated, which subclasses may
		/// override.
		/// </summary>
		public void Updated()
		{
			OnUpdated(EventArgs.Empty);
		}

		#endregion

		#region helper functions

		public string CanonicalName
		{
			get {return CanonicalizeName(Name);}
		}
		
		/// <summary>
		/// Keeps only ASCII letters and digits, so "Oak Tree #2" becomes "OakTree2". An empty name
		/// gives "", and a null name throws.
		/// </summary>
		public static string CanonicalizeName(string name)
		{
			string newName="";
			for (int i = 0; i < name.Length; i++)
			{
				if ((name[i] >= '0' && name[i] <= '9') || (name[i] >= 'a' && name[i] <= 'z') || (name[i] >= 'A' && name[i] <= 'Z'))
				{
					newName = newName + name[i];
				}
			}
			return newName;
		}

		/// <summary>
		/// Filters with DataTable.Select expression syntax, so string values in the filter must be
		/// quoted as the callers do.
		/// </summary>
		public System.Data.DataRow[] getRowsByCriteria(System.Data.DataTable dt, string filterExp)
		{
			System.Data.DataRow[] filteredRows = dt.Select(filterExp);
			return filteredRows;
		}

		public System.Data.DataRow[] getRowsByCriteria(System.Data.DataTable dt, string filterExp, string sortExp)
		{
			System.Data.DataRow[] filteredRows = dt.Select(filterExp, sortExp);
			return filteredRows;
		}

		/// <summary>
		/// Each value is parsed from its string form; an empty array gives 0.0, and a DBNull value
		/// turns into "", which makes double.Parse throw.
		/// </summary>
		public static double sumAllRowsByColumn(System.Data.DataRow[] ar, string col)
		{
			double d = 0.0;
			foreach (System.Data.DataRow dr in ar)
			{
				d = d + double.Parse(dr[col].ToString());
			}
			return d;
		}
		#endregion
	}
}
