/*
 * Gathers, for one club and the period from StartDate to EndDate, the figures the tax report
 * prints: member allocations, withdrawals, expenses, income, foreign tax, contributions, unit
 * holdings and realized gains. Load runs a fixed series of parameterized queries on club.DB. It
 * sums the results into the report's shared totals and the Members map, and appends rows to the
 * statement lists of i1065 and to the short and long-term lists of SchedD. Order matters:
 * allocations and withdrawals must fill Members before the unit and liability queries, which
 * update only members already in the map, and cashDist must be totalled before the Schedule D
 * summary fields are set. The three helpers at the end then answer per-type and per-member
 * questions from Allocations.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		/// <summary>
		/// Fills the report's totals, the Members map and the statement lists on i1065 and SchedD.
		/// When californiaTaxes is true, every sold lot counts as long-term and the Schedule D
		/// summary fields are set differently. Accumulators such as totalDistributed, cashDist and
		/// TotalAssets are only added to here, never reset.
		/// </summary>
		private void Load( C1065 i1065, CSchedD SchedD, bool californiaTaxes )
		{
			IDbCommand cmd;

			// load allocations
			cmd = club.DB.Cmd
			(
				"select cdm_member,        " +
				"cdm_type,        " +
				"sum(cdm_amount) as amount   " +
				"from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER   " +
				"where cdm_club =       @club and             " +
				"cdm_date >       @start_date and         " +
				"cdm_date <=      @end_date        " +
				"group by cdm_member, cdm_type  "
			);

			// The allocation query covers dates after StartDate up to and including EndDate. It
			// returns one summed row per member and distribution type.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );
			
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					// SUM yields NULL when every summed amount is NULL, so that case counts as
					// 0.0. The unboxing cast needs the value to be a decimal before it becomes a
					// double.
					double amount = dr.IsDBNull( dr.GetOrdinal( "amount" ) ) ? 0.0 : (double)(decimal)dr[ "amount" ];
					byte type = (byte)dr[ "cdm_type" ];
					int member = (int)dr[ "cdm_member" ];

					Allocations.Add( new CDistRecord( member, type, amount ) );
					// Each allocated member gets a placeholder named "Member" "#id", recreated on
					// every row of that member. The loop after the cash-ledger totals swaps in
					// full member data where the member exists.
					Members[ member ] = new DistMember( "Member", "#" + member );
					// Qualified dividends, basis adjustments and the two post-55 gain types stay
					// in Allocations but are left out of totalDistributed.
					if( type != TAccount.DIST_QDIVIDEND && type != TAccount.DIST_BASIS_ADJ && type != TAccount.DIST_US_STCG_POST_55 && type != TAccount.DIST_US_LTCG_POST_55 )
						totalDistributed += amount;
				}
			}

			// load cash distributions/totals
			cmd = club.DB.Cmd
			(
				"select cin_amount as amount   " +
				"from " + club.DB.Prefix + "ICA_INCOME   " +
				"where cin_club =       @club and             " +
				"cin_date >=      @start_date and         " +
				"cin_date <       @end_date   and         " +
				"cin_type in (" + TAccount.DIST_US_STCG + "," + TAccount.DIST_US_LTCG + "," + TAccount.DIST_US_5YCG + ")"
			);

			// cashDist sums short, long and five-year capital-gain distributions dated from
			// StartDate up to, but not including, EndDate. It later feeds the Schedule D gain
			// fields.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double amount = dr.IsDBNull( dr.GetOrdinal( "amount" ) ) ? 0.0 : (double)(decimal)dr[ "amount" ];
					cashDist += amount;
				}
			}

			cmd = club.DB.Cmd
			(
				"select sum(cul_cost_basis) as amount   " +
				"from " + club.DB.Prefix + "ICA_UNIT_LEDGER   " +
				"where cul_club =       @club and               " +
				"cul_date <=      @end_date       "
			);
			
			// TotalAssets first gets the club's total unit-ledger cost basis through EndDate
			// inclusive. A NULL sum adds 0.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@end_date", EndDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				if( dr.Read() )
					TotalAssets += dr.IsDBNull( dr.GetOrdinal( "amount" ) ) ? 0 : (double)(decimal)dr[ "amount" ];
			}

			cmd = club.DB.Cmd
			(
				"select sum(ccl_amount) as amount   " +
				"from " + club.DB.Prefix + "ICA_CASH_LEDGER   " +
				"where ccl_club =       @club and               " +
				"ccl_date <=      @end_date and           " +
				"ccl_cash_account in (select cca_id from " + club.DB.Prefix + "ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)"
			);

			// Only the balances of cash accounts flagged as not petty cash are added to
			// TotalAssets.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@end_date", EndDate );
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				if( dr.Read() )
					TotalAssets += dr.IsDBNull( dr.GetOrdinal( "amount" ) ) ? 0 : (double)(decimal)dr[ "amount" ];
			}

			// Only members already in the map from allocations are upgraded to full records.
			// Loaded members with no allocation are not added here.
			ArrayList mems = club.loadAllMembers( EndDate );
			foreach( Member mem in mems )
				if( Members.ContainsKey( mem.ID ) ) // fill the ones with withdrawals data too
					Members[ mem.ID ] = new DistMember( mem );

			// select all cash withdrawals
			cmd = club.DB.Cmd
			(
				"select cul_member as Member,        " + 
				"-ccl_amount as CashWithdrawn,        " +
				"ccl_date   as DateStamp,        " +
				"sum(-csl_cost_basis) as StockWithdrawn  " +
				"FROM " +
					"((ICA_TRANSACTION AS T INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) " +
					"LEFT JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) " +
					"INNER JOIN ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_date = CL.ccl_date) AND (T.ctx_club = CL.ccl_club) " +
				"where cul_club =       @club and             " +
				"cul_date >=      @start_date and         " +
				"cul_date <       @end_date   and         " +
				"ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ") " +
				"group by cul_member, ccl_amount, ccl_date"
			);
			
			// The query returns one row per member, cash amount and date, with the cash and
			// cost-basis columns negated. StockWithdrawn is NULL when the left join finds no
			// security-ledger rows.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					// CashWithdrawn is read without a NULL check, so the inner join on the cash
					// ledger has to supply a value.
					double CashWithdrawn = (double)(decimal)dr[ "CashWithdrawn" ];
					double StockWithdrawn = dr.IsDBNull( dr.GetOrdinal( "StockWithdrawn" ) ) ? 0.0 : (double)(decimal)dr[ "StockWithdrawn" ];
					int Member = (int)dr[ "Member" ];
					DateTime DateStamp = (DateTime)dr[ "DateStamp" ];

					// A member not yet in the map is looked up in the full member list and,
					// failing that, given the same "#id" placeholder, so the cast below always
					// finds an entry.
					if( !Members.ContainsKey( Member ) )
						foreach( Member mem in mems )
							if( mem.ID == Member )
								Members[ mem.ID ] = new DistMember( mem );
					if( !Members.ContainsKey( Member ) )
						Members[ Member ] = new DistMember( "Member", "#" + Member );

					DistMember m = (DistMember)Members[ Member ];
					m.CashWithdrawn += CashWithdrawn;
					m.StockWithdrawn += StockWithdrawn;
					
					// Only nonzero cash withdrawals get a line on i22. Stock-only withdrawals
					// still add to the member and overall totals.
					if( CashWithdrawn != 0.0 )
						i1065.i22.addRecord( DateStamp.ToShortDateString(), m.FirstName + " " + m.LastName, Format.Financial( CashWithdrawn ) );

					TotalCashWithdrawn += CashWithdrawn;
					TotalStockWithdrawn += StockWithdrawn;
				}
			}

			// The blank and Total rows are added only when at least one line exists, so an empty
			// statement stays empty.
			if( i1065.i22.records.Count > 0 )
			{
				i1065.i22.addRecord( "", "", "" );
				i1065.i22.addRecord( "", "Total", Format.Financial( TotalCashWithdrawn ) );
			}

			// select all stock withdrawals
			cmd = club.DB.Cmd
			(
				"select csl_date,       " +
				"-csl_cost_basis as StockWithdrawn,        " +
				"-csl_shares as SharesWithdrawn,        " +
				"csl_sale_basis as SaleBasis,        " +
				"cse_name as SecurityName,        " +
				"cul_member as Member  " +
				"FROM " +
					"ICA_SECURITY AS A INNER JOIN ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) " +
					"INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) ON (A.cse_id = SL.csl_security) AND (A.cse_club = SL.csl_club) " +
				"where csl_club =       @club and             " +
				"csl_date >=      @start_date and         " +
				"csl_date <       @end_date   and         " +
				"ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ") " +
				"order by csl_date, cul_member"
			);
			
			// Rows come ordered by date and then member, with shares and cost basis negated in the
			// query.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			// subGross and subSale hold the running subtotal of the current member group, and
			// curruid holds that group's member id, with 0 meaning no group yet. GrandTotal1 and
			// GrandTotal2 hold the totals over all printed rows.
			double subGross = 0.0, subSale = 0.0;
			int curruid = 0;
			double GrandTotal1 = 0.0, GrandTotal2 = 0.0;

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double StockWithdrawn = dr.IsDBNull( dr.GetOrdinal( "StockWithdrawn" ) ) ? 0.0 : (double)(decimal)dr[ "StockWithdrawn" ];
					double SharesWithdrawn = dr.IsDBNull( dr.GetOrdinal( "SharesWithdrawn" ) ) ? 0.0 : (double)(decimal)dr[ "SharesWithdrawn" ];
					double SaleBasis = dr.IsDBNull( dr.GetOrdinal( "SaleBasis" ) ) ? 0.0 : (double)(decimal)dr[ "SaleBasis" ];
					string SecurityName = (string)dr[ "SecurityName" ];

					// Security names are cut to 15 characters.
					if( SecurityName.Length > 15 ) SecurityName = SecurityName.Substring( 0, 15 );

					int Member = (int)dr[ "Member" ];
					DateTime DateStamp = (DateTime)dr[ "csl_date" ];

					// Rows whose share count is exactly zero are skipped entirely and count toward
					// neither the lines nor the totals.
					if( SharesWithdrawn != 0.0 ) // check for weird rounding errors, because we only get 2 decimals here
					{
						// A subtotal is flushed whenever the member differs from the previous
						// printed row. Because rows are ordered by date first, one member can get
						// several groups: rows (d1, A), (d1, B), (d2, A) produce subtotals for A,
						// then B, then A again.
						if( curruid != 0 && curruid != Member )
						{
							i1065.i23.addRecord( "", "Total", Format.Financial( subGross ), "", "", Format.Financial( subSale ) );
							i1065.i23.addRecord( "", "", "", "", "", "" );
							subGross = subSale = 0.0;
						}
                        
						curruid = Member;

						// The placeholder serves only for the printed name and is not stored in
						// Members.
						DistMember m = new DistMember( "Member", "#" + Member );
	                    
						if( Members.ContainsKey( Member ) )
							m = (DistMember)Members[ Member ];

						i1065.i23.addRecord
						(
							DateStamp.ToShortDateString(),
							m.FirstName + " " + m.LastName,
							Format.Financial( StockWithdrawn ),
							Format.Financial( SharesWithdrawn ),
							SecurityName, // Underlying Security
							Format.Financial( SaleBasis )
						);

						subGross += StockWithdrawn;
						subSale += SaleBasis;
						GrandTotal1 += StockWithdrawn;
						GrandTotal2 += SaleBasis;
					}
				}
			}

			// The last group's subtotal is never flushed inside the loop, so it is written here
			// before the grand total.
			if( i1065.i23.records.Count > 0 )
			{
				i1065.i23.addRecord( "", "Total", Format.Financial( subGross ), "", "", Format.Financial( subSale ) );
				i1065.i23.addRecord( "", "", "", "", "", "" );
				i1065.i23.addRecord( "", "Grand Total", Format.Financial( GrandTotal1 ), "", "", Format.Financial( GrandTotal2 ) );
			}

			// select foreign taxes and the dividends they belong to
			cmd = club.DB.Cmd
			(
				"select I.cin_amount,        " +
				"(select sum(cin_amount) from " + club.DB.Prefix + "ica_income I2 where I2.cin_club=@club and I2.cin_date=I.cin_date and I2.cin_security=I.cin_security and I2.cin_type=" + TAccount.DIST_DIVIDEND + ")+0.0 as AdditionalForTax   " +
				"from " + club.DB.Prefix + "ICA_INCOME I  " +
				"where I.cin_club =       @club and             " +
				"I.cin_date >=      @start_date and         " +
				"I.cin_date <       @end_date   and         " +
				"I.cin_type = " + TAccount.DIST_FOREIGN_TAX + "  "
			);

			// For each foreign-tax row, TotalForTax gets the tax amount plus the sum of dividend
			// income for the same security on the same date.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					TotalForTax += (double)(decimal)dr[ "cin_amount" ];
					// The subquery sum is NULL when no matching dividend exists. Otherwise it is
					// read through ToString and double.TryParse rather than a decimal cast, and
					// TryParse leaves 0 if the text does not parse.
					if( !dr.IsDBNull( dr.GetOrdinal( "AdditionalForTax" ) ) )
					{
						double TotalAfterTax = 0.0;
						double.TryParse( dr[ "AdditionalForTax" ].ToString(), out TotalAfterTax );
						TotalForTax += TotalAfterTax;
					}
				}
			}

			// select all charitable contributions
			cmd = club.DB.Cmd
			(
				" SELECT EX.cex_amount  " +
				"FROM  " +
				club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN        " + club.DB.Prefix + "ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction  " +
				"WHERE (T.ctx_date < @end_date) AND        " +
				"(T.ctx_club = @club) AND        " +
				"(T.ctx_type IN (" + TAccount.CHARITY + ")) AND        " +
				"(T.ctx_date >= @start_date) "
			);

			// Charitable-expense amounts dated from StartDate up to, but not including, EndDate
			// are added to TotalCashContributions.
			club.DB.Param( cmd, "@end_date", EndDate );
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
					TotalCashContributions += (double)(decimal)dr[ "cex_amount" ];
			}

			// select expenses
			cmd = club.DB.Cmd
			(
				"select cex_amount,        " +
				"cex_date,        " +
				"ctx_user_remarks   " +
				"from " + club.DB.Prefix + "ICA_EXPENSE E  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date   " +
				"where cex_club =       @club and             " +
				"cex_date >=      @start_date and         " +
				"cex_date <       @end_date   and         " +
				"cex_is_deductable <> 0  and         " +
				"ctx_type = " + TAccount.EXPENSE + "  " +
				"union all select ctr_service_charge,        " +
				"ctr_date,        " +
				"ctx_user_remarks   " +
				"from " + club.DB.Prefix + "ICA_TRADE TR   inner join " + club.DB.Prefix + "ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date   " +
				"where ctr_club =       @club and             " +
				"ctr_date >=      @start_date and         " +
				"ctr_date <       @end_date   and         " +
				"ctx_type in (" + TAccount.DRIP_BUY + "," + TAccount.BUY_SECURITY + ") and         " +
				"ctr_service_charge_is_expense<>0 and         " +
				"ctr_service_charge<>0  " +
				"order by 2"
			);

			// The union joins deductible expenses with nonzero service charges on DRIP and buy
			// trades that are flagged as expenses. Result columns take the names of the first
			// select, so charges are read as cex_amount and cex_date, and "order by 2" sorts all
			// rows by date.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			// total is reset and reused for the distribution-income statement below.
			double total = 0.0;
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double amount = (double)(decimal)dr[ "cex_amount" ];
					DateTime date = (DateTime)dr[ "cex_date" ];
					string desc = (string)dr[ "ctx_user_remarks" ];
					// Remarks are cut to 45 characters.
					if( desc.Length > 45 ) desc = desc.Substring( 0, 45 );
					i1065.i10.addRecord( date.ToShortDateString(), desc, Format.Financial( amount ) );
					total += amount;
				}
			}
			if( i1065.i10.records.Count > 0 )
			{
				i1065.i10.addRecord( "", "", "" );
				i1065.i10.addRecord( "", "Total", Format.Financial( total ) );
			}

			//select distribution income    
			cmd = club.DB.Cmd
			(
				"select cin_amount,        " +
				"cin_date,        " +
				"ctx_user_remarks   " +
				"from " + club.DB.Prefix + "ICA_INCOME I  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date   " +
				"where cin_club =       @club and             " +
				"cin_date >=      @start_date and         " +
				"cin_date <       @end_date   and         " +
				"cin_type = " + TAccount.DIST_INCOME + "  "
			);

			// Builds the same three-column statement as the expenses, from DIST_INCOME rows, and
			// writes it to i4f with its own total.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			total = 0.0;
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double amount = (double)(decimal)dr[ "cin_amount" ];
					DateTime date = (DateTime)dr[ "cin_date" ];
					string desc = (string)dr[ "ctx_user_remarks" ];
					if( desc.Length > 45 ) desc = desc.Substring( 0, 45 );
					i1065.i4f.addRecord( date.ToShortDateString(), desc, Format.Financial( amount ) );
					total += amount;
				}
			}
			if( i1065.i4f.records.Count > 0 )
			{
				i1065.i4f.addRecord( "", "", "" );
				i1065.i4f.addRecord( "", "Total", Format.Financial( total ) );
			}

			// Unit values are taken for the day before StartDate and the day before EndDate. They
			// convert liability amounts into units below.
			double beginClubUnitValue = AccountingBusinessLogic.GetUnitValue( club, StartDate.AddDays( -1 ), true );
			double endClubUnitValue = AccountingBusinessLogic.GetUnitValue( club, EndDate.AddDays( -1 ), true );
			
			cmd = club.DB.Cmd
			(
				"select cul_member,                              " +
				"sum(cul_units) as units   " +
				"from " + club.DB.Prefix + "ICA_UNIT_LEDGER   " +
				"where cul_club =       @club and                    " +
				"cul_date <      @start_date             " +
				"group by cul_member                    "
			);
			
			// Sums units held before StartDate per member. Only members already in the map are
			// updated, so totalStartUnits covers just those members.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double units = dr.IsDBNull( dr.GetOrdinal( "units" ) ) ? 0.0 : (double)(decimal)dr[ "units" ];
					int mid = (int)dr[ "cul_member" ];
					if( Members.ContainsKey( mid ) )
					{
						DistMember m = (DistMember)Members[ mid ];
						m.StartUnits = m.StartUnitsPlusAnnounced = units;
						totalStartUnits += units;
					}
				}
			}
			// The "plus announced" totals start equal to the plain unit totals and are then
			// reduced by the liability adjustments.
			totalStartUnitsPlusAnnounced = totalStartUnits;

			cmd = club.DB.Cmd
			(
				"select cll_member as member_id,                      " +
				"sum(cll_amount) as amount              " +
				"from   " + club.DB.Prefix + "ica_liability_ledger " +
				"where  cll_date<@start_date and                      " +
				"cll_club=@club                         " +
				"group by cll_member                           "
			);
			
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@club", club.ID );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double amount = 0.0;
					if( !dr.IsDBNull( dr.GetOrdinal( "amount" ) ) )
						amount = (double)(decimal)dr[ "amount" ];
					int mid = (int)dr[ "member_id" ];
					// Each member's summed liabilities before StartDate are converted to units at
					// the starting unit value and subtracted. For example, 500.00 at a unit value
					// of 10.00 removes 50 units from both the member's figure and the total. A
					// zero unit value or a zero amount leaves the counts unchanged.
					if( amount != 0.0 && Members.ContainsKey( mid ) )
					{
						DistMember m = (DistMember)Members[ mid ];
						if( beginClubUnitValue != 0.0 )
						{
							m.StartUnitsPlusAnnounced -= amount / beginClubUnitValue;
							totalStartUnitsPlusAnnounced -= amount / beginClubUnitValue;
						}
					}
				}
			}

			cmd = club.DB.Cmd
			(
				"select cul_member,                              " +
				"sum(cul_units) as units   " +
				"from " + club.DB.Prefix + "ICA_UNIT_LEDGER    " +
				"where cul_club =       @club and                    " +
				"cul_date <=      @end_date              " +
				"group by cul_member                    "
			);
			
			// End units include ledger rows dated on EndDate, while the liability adjustment below
			// uses only rows strictly before EndDate.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@end_date", EndDate );

			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double units = dr.IsDBNull( dr.GetOrdinal( "units" ) ) ? 0.0 : (double)(decimal)dr[ "units" ];
					int mid = (int)dr[ "cul_member" ];
					if( Members.ContainsKey( mid ) )
					{
						DistMember m = (DistMember)Members[ mid ];
						m.EndUnits = m.EndUnitsPlusAnnounced = units;
						totalEndUnits += units;
					}
				}
			}
			totalEndUnitsPlusAnnounced = totalEndUnits;

			cmd = club.DB.Cmd
			(
				"select cll_member as member_id,                      " +
				"sum(cll_amount) as amount              " +
				"from   " + club.DB.Prefix + "ica_liability_ledger " +
				"where  cll_date<@end_date and                        " +
				"cll_club=@club                         " +
				"group by cll_member                           "
			);
			
			club.DB.Param( cmd, "@end_date", EndDate );
			club.DB.Param( cmd, "@club", club.ID );
			
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					double amount = 0.0;
					if( !dr.IsDBNull( dr.GetOrdinal( "amount" ) ) )
						amount = (double)(decimal)dr[ "amount" ];
					
					int mid = (int)dr[ "member_id" ];
					if( amount != 0.0 && Members.ContainsKey( mid ) )
					{
						DistMember m = (DistMember)Members[ mid ];
						// Uses the same conversion as the start figures, with the unit value of
						// the day before EndDate.
						if( endClubUnitValue != 0.0 )
						{
							m.EndUnitsPlusAnnounced -= amount / endClubUnitValue;
							totalEndUnitsPlusAnnounced -= amount / endClubUnitValue;
						}
					}
				}
			}

			cmd = club.DB.Cmd
			(
				"select cse_symbol,        " +
				"cse_name,        " +
				"ctl_tax_date,        " +
				"csl_date,        " +
				"-csl_cost_basis as csl_cost_basis,        " +
				"csl_sale_basis,        " +
				"-csl_shares as csl_shares,        " +
				"csl_cost_basis+csl_sale_basis as gain  " +
				"FROM " +
					"(ICA_SECURITY AS S INNER JOIN (ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) " +
					"ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) " +
					"INNER JOIN ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club) " +
				"where csl_club =       @club and             " +
				"csl_date >=      @start_date and         " +
				"csl_date <       @end_date   and         " +
				"(ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1)  " +
				"order by csl_date, csl_security, csl_tax_lot"
			);

			// Selects each sold lot in the period, from SELL_SECURITY transactions or rows with
			// csl_type 1, along with its tax-lot date. Cost basis and shares are negated in the
			// query, and gain is the stored cost basis plus the sale basis. For example, a lot
			// printed with cost 1000 and sale 1200 has a stored cost of -1000, so its gain is 200.
			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			club.DB.Param( cmd, "@end_date", EndDate );

			double stcgTotal = 0.0, ltcgTotal = 0.0;
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					string symbol = (string)dr[ "cse_symbol" ];
					string name = (string)dr[ "cse_name" ];
					if( name.Length > 18 ) name = name.Substring( 0, 18 );
					DateTime buydate = (DateTime)dr[ "ctl_tax_date" ];
					DateTime selldate = (DateTime)dr[ "csl_date" ];
					double buysingle = dr.IsDBNull( dr.GetOrdinal( "csl_cost_basis" ) ) ? 0.0 : (double)(decimal)dr[ "csl_cost_basis" ];
					double sellsingle = (double)(decimal)dr[ "csl_sale_basis" ];
					double shares = (double)(decimal)dr[ "csl_shares" ];
                    // When gain is NULL it is recomputed as sale minus cost, with a NULL cost
                    // counted as 0.
                    double gain = dr.IsDBNull( dr.GetOrdinal( "gain" ) ) ? sellsingle - buysingle : (double)(decimal)dr[ "gain" ];
					// Main.Get_Gain_Type picks short or long-term from the sale date, the tax-lot
					// date and the gain. Any other result puts the lot on neither list.
					int glt = Main.Get_Gain_Type( selldate, buydate, gain );

					// for cali, all rev services lots are long term
					if( shares != 0.0 ) // check for weird rounding errors, because we only get 2 decimals here
					{
						// With californiaTaxes, every lot with nonzero shares is forced to
						// long-term.
						if( californiaTaxes )
							glt = TAccount.DIST_US_LTCG;
						
						if( glt == TAccount.DIST_US_STCG )
						{
							SchedD.addStcgRecord( name, buydate.ToShortDateString(), selldate.ToShortDateString(), Format.Financial( sellsingle ), Format.Financial( buysingle ), Format.Financial( gain ) );
							stcgTotal += gain;
						}
						else if( glt == TAccount.DIST_US_LTCG )
						{
							SchedD.addLtcgRecord( name, buydate.ToShortDateString(), selldate.ToShortDateString(), Format.Financial( sellsingle ), Format.Financial( buysingle ), Format.Financial( gain ) );
							ltcgTotal += gain;
						}
					}
				}

				if( !californiaTaxes )
				{
					// When there are more than four short-term lines, the code appends three blank
					// rows, a "See attachment" row carrying the total, a blank row and a TOTAL
					// row. Four or fewer lines get no total rows here, and the long-term list
					// below follows the same rule.
					if( SchedD.stcgRecords.Count > 4 )
					{
						SchedD.addStcgRecord( "", "", "", "", "", "", 0 );
						SchedD.addStcgRecord( "", "", "", "", "", "", 0 );
						SchedD.addStcgRecord( "", "", "", "", "", "", 0 );
						SchedD.addStcgRecord( "See", "attachment", "", "", "", Format.Financial( stcgTotal ), 0 );
						SchedD.addStcgRecord( "", "", "", "", "", "" );
						SchedD.addStcgRecord( "TOTAL", "", "", "", "", Format.Financial( stcgTotal ) );
					}

					if( SchedD.ltcgRecords.Count > 4 )
					{
						SchedD.addLtcgRecord( "", "", "", "", "", "", 0 );
						SchedD.addLtcgRecord( "", "", "", "", "", "", 0 );
						SchedD.addLtcgRecord( "", "", "", "", "", "", 0 );
						SchedD.addLtcgRecord( "See", "attachment", "", "", "", Format.Financial( ltcgTotal ), 0 );
						SchedD.addLtcgRecord( "", "", "", "", "", "" );
						SchedD.addLtcgRecord( "TOTAL", "", "", "", "", Format.Financial( ltcgTotal ) );
					}

					// Outside California, ltcg_all includes the capital-gain distributions in
					// cashDist. In the California branch, ltcg_all holds lots only and gains_all
					// holds lots plus cashDist.
					SchedD.ltcg_all = Format.Financial( ltcgTotal + cashDist );
				}
				else
				{
					SchedD.ltcg_all = Format.Financial( ltcgTotal );
					SchedD.gains_all = Format.Financial( ltcgTotal + cashDist );
					// The California long-term list gets a TOTAL row whenever it has any line,
					// whatever the count.
					if( SchedD.ltcgRecords.Count > 0 )
					{
						SchedD.addLtcgRecord( "", "", "", "", "", "" );
						SchedD.addLtcgRecord( "TOTAL", "", "", "", "", Format.Financial( ltcgTotal ) );
					}
				}
				// These two fields are set in both branches.
				SchedD.stcg_all = Format.Financial( stcgTotal );
				SchedD.gain_dis = Format.Financial( cashDist );
			}

			cmd = club.DB.Cmd
			(
				"SELECT cll_date," +
				"       ctx_date," +
				"       cwd_payment_transaction," +
				"       cwd_member " +
				" FROM (ICA_TRANSACTION AS T LEFT JOIN ICA_LIABILITY_LEDGER AS LL ON (T.ctx_id = LL.cll_transaction) AND (T.ctx_date = LL.cll_date) AND (T.ctx_club = LL.cll_club)) " +
				"      INNER JOIN ICA_WITHDRAWAL AS W ON (T.ctx_id = W.cwd_transaction) AND (T.ctx_date = W.cwd_date) AND (T.ctx_club = W.cwd_club) " +
				" WHERE (T.ctx_club =      @club) AND (T.ctx_type = " + TAccount.WITHDRAWAL_VALUE + ")" 
			);

			// This query has no date filter. It scans every WITHDRAWAL_VALUE transaction of the
			// club that has a withdrawal row, and the left join brings a liability date where one
			// exists.
			club.DB.Param( cmd, "@club", club.ID );
			using( IDataReader dr = cmd.ExecuteReader() )
			{
				while( dr.Read() )
				{
					DateTime ctxDate = (DateTime)dr[ "ctx_date" ];
					int memberID = (int)dr[ "cwd_member" ];

					// Without a liability row, the transaction date stands in and hasLiability
					// stays false.
					DateTime withdrawalDate = ctxDate; 

					bool hasLiability = false;
					if( !dr.IsDBNull( dr.GetOrdinal( "cll_date" ) ) )
					{
						withdrawalDate = (DateTime)dr[ "cll_date" ];
						hasLiability = true;
					}
					// Withdrawn is set false when there is no liability row, or when the
					// transaction falls in StartDate's year but the liability is dated in another
					// year. For example, a transaction in the report year paired with a liability
					// dated the next year clears the flag. The flag is never set true here.
					if( ( ( ctxDate.Year == StartDate.Year && withdrawalDate.Year != ctxDate.Year ) || !hasLiability ) && Members.ContainsKey( memberID ) )
						((DistMember)Members[ memberID ]).Withdrawn = false;
				}
			}
		}

		/// <summary>
		/// Sums the allocation amounts of one distribution type over all members, giving 0.0 when
		/// none match.
		/// </summary>
		private double GetDistributionTotal( int DistType )
		{
			double ret = 0.0;
			foreach( CDistRecord r in Allocations )
				if( r.type == DistType )
					ret += r.amount;

			return ret;
		}

		/// <summary>
		/// Sums the allocations of one type for one member, giving 0.0 when the member has none of
		/// that type.
		/// </summary>
		private double GetMemberAllocation( int Member, int DistType )
		{
			double ret = 0.0;
			foreach( CDistRecord r in Allocations )
				if( r.type == DistType && r.member == Member )
					ret += r.amount;

			return ret;
		}


		/// <summary>
		/// Returns true as soon as any allocation record names the member, even one with a zero
		/// amount.
		/// </summary>
		private bool MemberHasAllocations( int Member )
		{
			foreach( CDistRecord r in Allocations )
				if( r.member == Member )
					return true;

			return false;
		}
	}
}
