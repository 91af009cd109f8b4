/*
 * Gathers the tax year's figures for the 2011 report from the club database into fields shared
 * across this partial class and into the form objects passed in. Load runs a fixed sequence of
 * parameterized queries bounded by StartDate and EndDate. Distributions and liability holders
 * first build the Members map and the Allocations list. Later queries sum assets, withdrawals,
 * foreign taxes, contributions, expenses, non-taxable income, start and end units, capital gains
 * and withdrawal-value transfers. Order matters: most per-member steps only update members already
 * in Members. Totals are added with +=, so they build on whatever the fields held before the call.
 */
using System;
using System.Data;
using JalmeTro.Util;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// 2011 U.S. Tax Year Reporting
	/// </summary>
	public partial class ReportTaxPrinter2011 : Report
	{
		/// <summary>
		/// Fills Members, Allocations and the report totals, writes detail and total rows into the
		/// i1065 lists and SchedD, and sets the Schedule D total strings. californiaTaxes only
		/// changes how those Schedule D totals and TOTAL rows are written. Each query binds by name
		/// only the parameters it uses.
		/// </summary>
		void Load(C1065 i1065, CSchedD SchedD, bool californiaTaxes)
		{
			//============================================================
			// load distributed profit
			//============================================================
			IDbCommand cmd = club.DB.Cmd("select cdm_member,"
				                          +"       cdm_type,"
				                          +"       sum(cdm_amount) as amount "
				                          +"  from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER  "
				                          +" where cdm_club =       @club and "
				                          +"       cdm_date >       @start_date and "
				                          +"       cdm_date <=      @end_date "
				                          +"       group by cdm_member, cdm_type ");
			// The distribution window leaves out StartDate and includes EndDate (cdm_date > start
			// and <= end). The income, expense and withdrawal queries further down do the reverse:
			// they include StartDate and leave out EndDate.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					// A null sum becomes 0. The value is unboxed to decimal before converting to
					// double, because unboxing a boxed decimal straight to double throws.
					double amount = (r.IsDBNull(r.GetOrdinal("amount")))?0:(double)(decimal)r["amount"];
					byte type = (byte)r["cdm_type"];
					int cdm_member = (int)r["cdm_member"];
					// One CDistRecord is kept per member and type, so GetDistributionTotal can
					// later total a single type.
					Allocations.Add(new CDistRecord(cdm_member,type,amount));
					// Members is keyed by member ID. A member seen only here gets a placeholder
					// made from the text "Member" and "#" plus the ID, such as "#42". It may be
					// replaced by a full entry below.
					if (!Members.ContainsKey(cdm_member)) Members[cdm_member] = new DistMember("Member","#"+cdm_member);
					DistMember member = (DistMember)Members[cdm_member];
					// Every type adds to the member's TotalDistributed. The four types tested next
					// are left out of the club-wide totalDistributed.
					member.TotalDistributed += amount;
					if (type != TAccount.DIST_QDIVIDEND && type != TAccount.DIST_BASIS_ADJ && type != TAccount.DIST_US_STCG_POST_55 && type != TAccount.DIST_US_LTCG_POST_55)
						totalDistributed += amount;
				}
			}

			//============================================================
			// load anyone else with liabilities
			//============================================================
            cmd = club.DB.Cmd(" Select distinct cll_member "
                                + " FROM " + club.DB.Prefix + "ICA_LIABILITY_LEDGER "
                                + " WHERE cll_club=@club AND "
                                + "        cll_date>@start_date AND "
                                + "        cll_date<=@end_date ");
                                    
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					int cdm_member = (int)r["cll_member"];
					// Adds members who had liability entries in the period but no distributions,
					// so later per-member steps include them. Members already present keep their
					// entries and totals.
					if (!Members.ContainsKey(cdm_member)) Members[cdm_member] = new DistMember("Member","#"+cdm_member);
				}
			}

			//============================================================
			// cash distribution
			//============================================================
			cmd = club.DB.Cmd("select cin_amount as amount "
				                          +"  from " + club.DB.Prefix + "ICA_INCOME  "
				                          +" where cin_club =       @club and "
				                          +"       cin_date >=      @start_date and "
				                          +"       cin_date <       @end_date   and "
				                          +"       cin_type in ("+TAccount.DIST_US_STCG+","+TAccount.DIST_US_LTCG+","+TAccount.DIST_US_5YCG+")");
			// Only income of types DIST_US_STCG, DIST_US_LTCG and DIST_US_5YCG is summed into
			// cashDist. That total later feeds the Schedule D gain figures.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
	        	while (r.Read())
				{
		        	double amount = (r.IsDBNull(r.GetOrdinal("amount")))?0:(double)(decimal)r["amount"];
					cashDist += amount;
				}
			}
			
			//============================================================
			// total assets--stock/real estate
			//============================================================
			cmd = club.DB.Cmd("select sum(cul_cost_basis) as amount "
				                          +"  from " + club.DB.Prefix + "ICA_UNIT_LEDGER  "
				                          +" where cul_club =       @club and "
				                          +"       cul_date <=      @end_date "
				                          +"       ");
			// There is no start date here, so the cost-basis sum covers every unit-ledger row up
			// to EndDate. The result is a year-end balance, not the year's movement. The cash
			// query below adds to the same TotalAssets.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
	        	// An aggregate query returns one row. A null sum, which happens when no rows
	        	// match, adds 0.
	        	if (r.Read())
				{
		        	TotalAssets +=
						(r.IsDBNull(r.GetOrdinal("amount")))?0:(double)(decimal)r["amount"];
				}
			}

			//============================================================
			// total assets--cash
			//============================================================
			cmd = club.DB.Cmd("select sum(ccl_amount) as amount "
                                  + "  from " + club.DB.Prefix + "ICA_CASH_LEDGER "
                                  + " where ccl_club =       @club and "
                                  + "       ccl_date <=      @end_date and "
                                  + "       ccl_cash_account in (select cca_id from " + club.DB.Prefix + "ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)");
			// The subquery limits the cash balance to the club's accounts whose cca_is_petty_cash
			// is 0.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
	        	if (r.Read())
				{
		        	TotalAssets +=
						(r.IsDBNull(r.GetOrdinal("amount")))?0:(double)(decimal)r["amount"];
				}
			}


			//============================================================
			// mark members withdrawn from club, so we know to 
			// put a departure date in address box
			//============================================================
			ArrayList members = club.loadAllMembers(EndDate);
			// A member found in both the loaded list and Members has its entry rebuilt from the
			// Member record. TotalDistributed is the only value set earlier, so it is saved and
			// copied onto the new entry. Loaded members who are not already in Members are not
			// added here.
			foreach (Member member in members)
			{
				if (Members.ContainsKey(member.ID))
				{
					double totalDist = ((DistMember)Members[member.ID]).TotalDistributed;
					Members[member.ID] = new DistMember(member);
					DistMember dm = (DistMember)Members[member.ID];
					dm.TotalDistributed = totalDist;
				}
			}

			//============================================================
			// withdrawn by member
			//============================================================
			cmd = club.DB.Cmd("select cul_member as Member,"
				                          +"        -ccl_amount as CashWithdrawn,"
				                          +"        ccl_date   as DateStamp,"
				                          +"        sum(-csl_cost_basis) as StockWithdrawn "
				                          +"  FROM ((ICA_TRANSACTION AS T INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) LEFT JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_date = CL.ccl_date) AND (T.ctx_club = CL.ccl_club) "
				                          +"  where cul_club =       @club and "
				                          +"       cul_date >=      @start_date and "
				                          +"       cul_date <       @end_date   and "
				                          +"       ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+") "
				                          +" group by cul_member, ccl_amount, ccl_date");
			// Each row holds one member's cash amount and date from a withdrawal transaction, with
			// the stock cost basis summed across its security rows. Both values are negated in
			// SQL. Because of the left join to the security ledger, StockWithdrawn is null when
			// there are no security rows; the reader turns that into 0.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					double cashWithdrawn = (double)(decimal)r["CashWithdrawn"];
					double stockWithdrawn = (r.IsDBNull(r.GetOrdinal("StockWithdrawn")))?0:(double)(decimal)r["StockWithdrawn"];
					int cul_member = (int)r["Member"];
					DateTime date_stamp = (DateTime)r["DateStamp"];
					// If the member is not in the list from loadAllMembers, a placeholder entry is
					// added.
					if (!Members.ContainsKey(cul_member))
					{
						foreach (Member member in members)
						if (member.ID == cul_member)
						{
							Members[member.ID] = new DistMember(member);
						}
					}
					// If the loop found no matching member, this adds the placeholder, so the
					// updates below always have an entry.
					if (!Members.ContainsKey(cul_member)) Members[cul_member] = new DistMember("Member","#"+cul_member);
					DistMember m = (DistMember)Members[cul_member];
					m.CashWithdrawn += cashWithdrawn;
					m.StockWithdrawn += stockWithdrawn;

					// Only nonzero cash withdrawals get a detail row in i22, using the member
					// entry's names. Stock-only withdrawals still add to the member and club
					// totals.
					if (cashWithdrawn != 0) i1065.i22.addRecord(
						date_stamp.ToShortDateString(),
						m.FirstName+" "+m.LastName,
						Format.Financial(cashWithdrawn));
					TotalCashWithdrawn += cashWithdrawn;
					TotalStockWithdrawn += stockWithdrawn;

				}
			}

			// A blank row and then a Total row close the list, but only when at least one detail
			// row was written.
			if (i1065.i22.records.Count > 0)
			{
				i1065.i22.addRecord("","","");
				i1065.i22.addRecord("","Total",Format.Financial(TotalCashWithdrawn));
			}


			// Lists each security leg of withdrawals in the period, ordered by date and then
			// member, and the subtotal breaks below follow that order. For example, rows (day 1,
			// member 7), (day 1, member 9), (day 2, member 7) form three groups, each with its own
			// Total.
			cmd = club.DB.Cmd("select csl_date,"
				                          +"       -csl_cost_basis as StockWithdrawn,"
				                          +"        -csl_shares as SharesWithdrawn,"
				                          +"        csl_sale_basis as SaleBasis,"
				                          +"        cse_name as SecurityName,"
				                          +"        cul_member as Member "
			                              +"  FROM ICA_SECURITY AS A INNER JOIN ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) ON (A.cse_id = SL.csl_security) AND (A.cse_club = SL.csl_club) "
				                          +"  where csl_club =       @club and "
				                          +"       csl_date >=      @start_date and "
				                          +"       csl_date <       @end_date   and "
				                          +"       ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+") "
								          +" order by csl_date, cul_member");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			// These hold the running subtotals for the current member group and the grand totals
			// across all listed rows. last_member 0 means no group has started yet, so a member ID
			// of 0 never triggers a subtotal break.
			double subtotal = 0,sub_SaleBasis = 0;
			int last_member = 0;
			double SaleGrandTotal = 0,gtotal_SaleBasis = 0;

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        	double StockWithdrawn = (r.IsDBNull(r.GetOrdinal("StockWithdrawn")))?0:(double)(decimal)r["StockWithdrawn"];
		        	double SharesWithdrawn = (r.IsDBNull(r.GetOrdinal("SharesWithdrawn")))?0:(double)(decimal)r["SharesWithdrawn"];
		        	double SaleBasis = (r.IsDBNull(r.GetOrdinal("SaleBasis")))?0:(double)(decimal)r["SaleBasis"];
					string SecurityName = (string)r["SecurityName"];
					// Security names longer than 15 characters are cut to their first 15.
					if (SecurityName.Length > 15)
						SecurityName = SecurityName.Substring(0,15);
					int cul_member = (int)r["Member"];
					DateTime csl_date = (DateTime)r["csl_date"];
					// Rows with zero shares are skipped entirely: they are neither listed nor
					// totalled.
					if (SharesWithdrawn != 0)
					{
						// When the member changes, the previous group's Total row and a blank row
						// are written and the subtotals reset. For example, member 7 with 100 and
						// 50 and then member 9 with 30 gives 7's two rows, Total 150, a blank row,
						// then 9's row.
						if (last_member != 0 && last_member != cul_member)
						{
							i1065.i23.addRecord("","Total",Format.Financial(subtotal),"","",Format.Financial(sub_SaleBasis));
							i1065.i23.addRecord("","","","","","");
							subtotal = 0;
							sub_SaleBasis = 0;
						}
						last_member = cul_member;
						// A member missing from the map gets a local placeholder used only for the
						// name. It is not stored in Members.
						DistMember m = new DistMember("Member","#"+cul_member);
						if (Members.ContainsKey(cul_member)) m = (DistMember)Members[cul_member];
						
						i1065.i23.addRecord(
							csl_date.ToShortDateString(),
							m.FirstName+" "+m.LastName,
							Format.Financial(StockWithdrawn),
							Format.Financial(SharesWithdrawn),
							SecurityName,
							Format.Financial(SaleBasis));
						subtotal += StockWithdrawn;
						sub_SaleBasis += SaleBasis;
						SaleGrandTotal += StockWithdrawn;
						gtotal_SaleBasis += SaleBasis;
					}
				}
			}
			// The last group never reaches the break above, so its Total is written here, followed
			// by the Grand Total of every listed row.
			if (i1065.i23.records.Count > 0)
			{
				i1065.i23.addRecord("","Total",Format.Financial(subtotal),"","",Format.Financial(sub_SaleBasis));
				i1065.i23.addRecord("","","","","","");
				i1065.i23.addRecord("","Grand Total",Format.Financial(SaleGrandTotal),"","",Format.Financial(gtotal_SaleBasis));
			}


			//============================================================
			// foreign taxes
			//============================================================
			cmd = club.DB.Cmd("select I.cin_amount,"
				              +"       (select sum(cin_amount) from " + club.DB.Prefix + "ica_income I2 where I2.cin_club=@club and I2.cin_date=I.cin_date and I2.cin_security=I.cin_security and I2.cin_type="+TAccount.DIST_DIVIDEND+")+0.0 as AdditionalForTax "
								          +"  from " + club.DB.Prefix + "ICA_INCOME I "
								          +" where I.cin_club =       @club and "
				                          +"       I.cin_date >=      @start_date and "
				                          +"       I.cin_date <       @end_date   and "
				                          +"       I.cin_type = "+TAccount.DIST_FOREIGN_TAX);
			// Each DIST_FOREIGN_TAX row adds its own amount. The correlated subquery also adds the
			// sum of DIST_DIVIDEND income on the same date and security.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					TotalForTax += (double)(decimal)r["cin_amount"];
					// A null subquery result, meaning no matching dividend, adds nothing.
					// Otherwise the value is read through its string form with TryParse, so text
					// that doesn't parse adds 0.
					if (!r.IsDBNull(r.GetOrdinal("AdditionalForTax")))
					{
						double val = 0;
						double.TryParse(r["AdditionalForTax"].ToString(), out val);
						TotalForTax += val;
					}

				}
			}

			//============================================================
			// cash contributions
			//============================================================
			cmd = club.DB.Cmd(" SELECT EX.cex_amount "
				                   +"  FROM  "+club.DB.Prefix+"ICA_TRANSACTION T INNER JOIN "       
				                           +"        "+club.DB.Prefix+"ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND "
				                           +"                            T.ctx_id = EX.cex_transaction "
				                  +" WHERE (T.ctx_date < @end_date) AND "
				                          +"        (T.ctx_club = @club) AND "
				                          +"        (T.ctx_type IN ("+TAccount.CHARITY+")) AND "
				                          +"        (T.ctx_date >= @start_date) ");
			// Only transactions of type CHARITY count; their expense amounts are summed into
			// TotalCashContributions.
			club.DB.Param(cmd,"@end_date",EndDate);
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);

			using (IDataReader r = cmd.ExecuteReader())
			{
	        	while (r.Read())
				{
		        	TotalCashContributions += (double)(decimal)r["cex_amount"];
				}
			}

			//============================================================
			// load tax-deducable expenses
			//============================================================
			cmd = club.DB.Cmd("select cex_amount,"
				                          +"       cex_date,"
				                          +"       ctx_user_remarks "
				                          +"  from " + club.DB.Prefix + "ICA_EXPENSE E " 
				                          +"  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date "
				                          +"  where cex_club =       @club and "
				                          +"       cex_date >=      @start_date and "
				                          +"       cex_date <       @end_date   and "
				                          +"       cex_is_deductable <> 0  and "
				                          +"       ctx_type = "+TAccount.EXPENSE+"  "
				                          +"  union all select ctr_service_charge,"
				                          +"               ctr_date,"
				                          +"               ctx_user_remarks "
				                          +"  from " + club.DB.Prefix + "ICA_TRADE TR "
				                          +"  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date "
				                          +"  where ctr_club =       @club and "
				                          +"       ctr_date >=      @start_date and "
				                          +"       ctr_date <       @end_date   and "
				                          +"       ctx_type in ("+TAccount.DRIP_BUY+","+TAccount.BUY_SECURITY+") and "
				                          +"       ctr_service_charge_is_expense<>0 and "
				                          +"       ctr_service_charge<>0 "
				                          +" order by 2");
			// The union combines deductible EXPENSE rows with nonzero service charges on DRIP_BUY
			// and BUY_SECURITY trades that are flagged as expenses. "order by 2" sorts all
			// combined rows by their date column. A union takes its column names from the first
			// select, so the reader uses cex_amount and cex_date for the trade rows too.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);
			// subtotal still holds the withdrawal listing's last group, so it must be reset before
			// this list.
			subtotal = 0;

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        	double cex_amount = (double)(decimal)r["cex_amount"];
					DateTime cex_date = (DateTime)r["cex_date"];
					String remarks = (String)r["ctx_user_remarks"];
					// Remarks are cut to 45 characters for the detail row.
					if (remarks.Length>45) remarks = remarks.Substring(0,45);
					i1065.i10.addRecord(
						cex_date.ToShortDateString(),
						remarks,
						Format.Financial(cex_amount));
					subtotal += cex_amount;
				}
			}
			// A blank row and a Total row follow, but only if any expense rows were listed.
			if (i1065.i10.records.Count > 0)
			{
				i1065.i10.addRecord("","","");
				i1065.i10.addRecord("","Total",Format.Financial(subtotal));
			}
			
			//============================================================
			// load non-taxable income
			//============================================================
			cmd = club.DB.Cmd("select cin_amount,"
				              +"       cin_date,"
				              +"       ctx_user_remarks  "
				              +"  from " + club.DB.Prefix + "ICA_INCOME I "
				              +"  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date "
								          +"  where cin_club =       @club and "
				                          +"       cin_date >=      @start_date and "
				                          +"       cin_date <       @end_date   and "
				                          +"       cin_type = "+TAccount.DIST_INCOME);
			// Lists DIST_INCOME rows in i4f with the same date, 45-character remarks and amount
			// layout as the expense list, ending in a Total.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);
			// This reset keeps the expense total out of the non-taxable income total.
			subtotal = 0;

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        	double cin_amount = (double)(decimal)r["cin_amount"];
					DateTime cin_date = (DateTime)r["cin_date"];
					String remarks = (String)r["ctx_user_remarks"];
					if (remarks.Length>45) remarks = remarks.Substring(0,45);
					i1065.i4f.addRecord(
						cin_date.ToShortDateString(),
						remarks,
						Format.Financial(cin_amount));
					subtotal += cin_amount;
				}
			}
			if (i1065.i4f.records.Count > 0)
			{
				i1065.i4f.addRecord("","","");
				i1065.i4f.addRecord("","Total",Format.Financial(subtotal));
			}
						
			//============================================================
			// load effective unit value
			//============================================================
			double unit_value = AccountingBusinessLogic.GetUnitValue(club,StartDate.AddDays(-1),true);
			double EndUnitValue = AccountingBusinessLogic.GetUnitValue(club,EndDate.AddDays(-1),true);

			// Start units are the sum of unit-ledger rows strictly before StartDate. Only members
			// already in Members are updated and counted in totalStartUnits.
			cmd = club.DB.Cmd("select cul_member,"
                              +"                              sum(cul_units) as units "
                              +"  from " + club.DB.Prefix + "ICA_UNIT_LEDGER  "
                              +" where cul_club =       @club and "
                                  +"       cul_date <      @start_date "
                              +"       group by cul_member "
                              +"                      ");
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
				
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        		double units = (r.IsDBNull(r.GetOrdinal("units")))?0:(double)(decimal)r["units"];
					int cul_member = (int)r["cul_member"];
					if (Members.ContainsKey(cul_member))
					{
						DistMember m = (DistMember)Members[cul_member];
						// The plain figure and the announced-adjusted figure start from the same
						// value.
						m.StartUnits = m.StartUnitsPlusAnnounced = units;
						totalStartUnits += units;
					}
				}
			}
			// The adjusted total starts equal to the plain total, and the liability step next
			// adjusts it.
			totalStartUnitsPlusAnnounced = totalStartUnits;

			// Sums each member's liability ledger strictly before StartDate. The cll_club test is
			// the only other filter.
			cmd = club.DB.Cmd("select cll_member as member_id, "
				             +"                     sum(cll_amount) as amount"
				             +"              from   "+club.DB.Prefix+"ica_liability_ledger"
				             +" where  cll_date<@start_date and "
				             +"        cll_club=@club "
				             +"        group by cll_member   "
				             +"                        ");
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@club",club.ID);
				
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        	double   amount =0;
					if (!r.IsDBNull(r.GetOrdinal("amount")))
					{
		        		amount = (double)(decimal)r["amount"];
					}
					int cul_member = (int)r["member_id"];
					// now, add announced purchases not completed to start units if they sought unit amount
					if (amount!=0 && Members.ContainsKey(cul_member))
					{
						DistMember m = (DistMember)Members[cul_member];
                        if (unit_value != 0)
                        {
                            // The liability amount is converted to units at the start unit value
                            // and subtracted. For example, an amount of -500 at unit value 10 adds
                            // 50 units, while 500 removes 50. A zero unit value skips the
                            // adjustment instead of dividing by zero.
                            m.StartUnitsPlusAnnounced -= amount / unit_value;
                            totalStartUnitsPlusAnnounced -= amount / unit_value;
                        }
					}
				}
			}	

			//============================================================
			// load end units
			//============================================================
			cmd = club.DB.Cmd("select cul_member,"
                              +"                              sum(cul_units) as units "
                              +"  from " + club.DB.Prefix + "ICA_UNIT_LEDGER  "
                              +" where cul_club =       @club and "
                              +"       cul_date <=      @end_date "
                              +"       group by cul_member "
                              +"                      ");
			// End units include rows dated on EndDate (<=). The end liability query below uses
			// cll_date < EndDate.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@end_date",EndDate);
				
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        		double units = (r.IsDBNull(r.GetOrdinal("units")))?0:(double)(decimal)r["units"];
					int cul_member = (int)r["cul_member"];
					if (Members.ContainsKey(cul_member))
					{
						DistMember m = (DistMember)Members[cul_member];
						m.EndUnits = m.EndUnitsPlusAnnounced = units;
						totalEndUnits += units;
					}
				}
			}
			totalEndUnitsPlusAnnounced = totalEndUnits;

			cmd = club.DB.Cmd("select cll_member as member_id, "
				              +"                     sum(cll_amount) as amount"
				              +"              from   "+club.DB.Prefix+"ica_liability_ledger"
				              +" where  cll_date<@end_date and "
				              +"        cll_club=@club "
				              +"        group by cll_member   "
				              +"                        ");
			club.DB.Param(cmd,"@end_date",EndDate);
			club.DB.Param(cmd,"@club",club.ID);
				
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        		double amount = 0;
					if (!r.IsDBNull(r.GetOrdinal("amount")))
					{
		        		amount = (double)(decimal)r["amount"];
					}
					int cul_member = (int)r["member_id"];
					// now, add announced purchases not completed to end units if they sought unit amount
					if (amount != 0 && Members.ContainsKey(cul_member))
					{
						DistMember m = (DistMember)Members[cul_member];
                        if (EndUnitValue != 0)
                        {
                            // This is the same conversion as the start step, but at EndUnitValue.
                            // For example, -300 at 12 adds 25 units.
                            m.EndUnitsPlusAnnounced -= amount / EndUnitValue;
                            totalEndUnitsPlusAnnounced -= amount / EndUnitValue;
                        }
					}
				}
			}

			//============================================================
			// load capital gains
			//============================================================
			cmd = club.DB.Cmd("select cse_symbol,"
				                          +"       cse_name,"
				                          +"        ctl_tax_date,"
				                          +"        csl_date,"
				                          +"        -csl_cost_basis as csl_cost_basis,"
				                          +"        csl_sale_basis,"
				                          +"        -csl_shares as csl_shares,"
								          +"        csl_cost_basis+csl_sale_basis as gain "
				                          +"  FROM (ICA_SECURITY AS S INNER JOIN (ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club) "
				                          +"  where csl_club =       @club and "
				                          +"       csl_date >=      @start_date and "
				                          +"       csl_date <       @end_date   and "
						                  +"       (ctx_type = "+TAccount.SELL_SECURITY+" or csl_type=1) " 
				          				  +" order by csl_date, csl_security, csl_tax_lot");
			// Selects security-ledger rows in the period that belong to SELL_SECURITY transactions
			// or have csl_type 1, joined to their tax lot date. Cost basis and shares are negated
			// in SQL. gain is computed from the raw columns as csl_cost_basis + csl_sale_basis.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@start_date",StartDate);
			club.DB.Param(cmd,"@end_date",EndDate);

			double stcg_all = 0;
			double ltcg_all = 0;

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
		        	string cse_symbol = (string)r["cse_symbol"];
					string cse_name = (string)r["cse_name"];
					// Security names are cut to 18 characters for Schedule D.
					if (cse_name.Length>18) cse_name = cse_name.Substring(0,18);
					DateTime ctl_tax_date = (DateTime)r["ctl_tax_date"];
					DateTime csl_date = (DateTime)r["csl_date"];
		        	double csl_cost_basis = (r.IsDBNull(r.GetOrdinal("csl_cost_basis")))?0:(double)(decimal)r["csl_cost_basis"];
		        	double csl_sale_basis = (double)(decimal)r["csl_sale_basis"];
		        	double csl_shares = (double)(decimal)r["csl_shares"];
					// When the SQL gain is null, it is rebuilt as sale basis minus the negated
					// cost basis, after a null cost basis has become 0. For example, sale 1200 and
					// cost 1000 give 200.
					double gain = (r.IsDBNull(r.GetOrdinal("gain")))?csl_sale_basis-csl_cost_basis:(double)(decimal)r["gain"];

					// Main.Get_Gain_Type picks the category from the sale date, the tax lot date
					// and the gain. Only DIST_US_STCG and DIST_US_LTCG results are listed and
					// totalled; any other result is dropped.
					int type = Main.Get_Gain_Type(csl_date,ctl_tax_date,gain);

					// Rows with zero shares are ignored.
					if (csl_shares != 0)
					{
						if (type == TAccount.DIST_US_STCG)
						{
							SchedD.addStcgRecord(cse_name,ctl_tax_date.ToShortDateString(),csl_date.ToShortDateString(),Format.Financial(csl_sale_basis),Format.Financial(csl_cost_basis),Format.Financial(gain));
							stcg_all += gain;
						}
						else if (type == TAccount.DIST_US_LTCG)
						{
							SchedD.addLtcgRecord(cse_name,ctl_tax_date.ToShortDateString(),csl_date.ToShortDateString(),Format.Financial(csl_sale_basis),Format.Financial(csl_cost_basis),Format.Financial(gain));
							ltcg_all += gain;
						}
					}

				}
			}


            // schedule D totals
            if (californiaTaxes)
            {
                // With californiaTaxes, cashDist goes into gains_all and ltcg_all stays pure.
                // Without it, cashDist is added to ltcg_all. For example, ltcg_all 300 and
                // cashDist 40 give ltcg 300 and gains_all 340 with the flag, and ltcg 340 without
                // it.
                SchedD.ltcg_all = Format.Financial(ltcg_all); // ltcg
                SchedD.stcg_all = Format.Financial(stcg_all);
                SchedD.gains_all = Format.Financial(ltcg_all + cashDist);
            }
            else
            {
                SchedD.ltcg_all = Format.Financial(ltcg_all + cashDist);
            }
            // stcg_all and gain_dis are set the same way in both cases; gain_dis carries cashDist
            // alone.
            SchedD.stcg_all = Format.Financial(stcg_all);
            SchedD.gain_dis = Format.Financial(cashDist);
                
            if (californiaTaxes)
            { 

                // TOTAL rows are added only with californiaTaxes, each after a blank row, and only
                // to lists that already have records.
                if (SchedD.ltcgRecords.Count > 0)
                {
                    SchedD.addLtcgRecord("","","","","","");
				    SchedD.addLtcgRecord("TOTAL","","","","",Format.Financial(ltcg_all));
			    }
                if (SchedD.stcgRecords.Count > 0)
                {
                    SchedD.addStcgRecord("","","","","","");
                    SchedD.addStcgRecord("TOTAL", "", "", "", "", Format.Financial(stcg_all));
                }
		    }

			//============================================================
			// load transfers
			//============================================================
			cmd = club.DB.Cmd(
                    "SELECT cll_date, "+
                           "ctx_date, "+
                           "cwd_payment_transaction, "+
                           "cwd_member " +
                    " FROM (ICA_TRANSACTION AS T "+
                    " LEFT JOIN ICA_LIABILITY_LEDGER AS LL "+
                             "ON (T.ctx_id = LL.cll_transaction) "+
                                "AND (T.ctx_date = LL.cll_date) "+
                                "AND (T.ctx_club = LL.cll_club)) "+
                    " INNER JOIN ICA_WITHDRAWAL AS W "+
                            "ON (T.ctx_id = W.cwd_transaction) "+
                               "AND (T.ctx_date = W.cwd_date) "+
                               "AND (T.ctx_club = W.cwd_club) "+
                    " WHERE (T.ctx_club =      @club) "+
                          "AND (T.ctx_type = " + TAccount.WITHDRAWAL_VALUE + ")");

			// This query filters only by club, not by dates, so every WITHDRAWAL_VALUE transaction
			// is read and the year test happens in code. The left join gives a null cll_date when
			// a withdrawal has no liability entry.
			club.DB.Param(cmd,"@club",club.ID);

			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					DateTime ctx_date = (DateTime)r["ctx_date"];
					int cwd_member = (int)r["cwd_member"];
					// cll_date defaults to the transaction date, so the year comparison below
					// cannot pass without a liability; has_liability covers that case instead.
					DateTime cll_date = ctx_date;
					bool has_liability = false;
					if (!r.IsDBNull(r.GetOrdinal("cll_date"))) 
					{
						cll_date = (DateTime)r["cll_date"];
						has_liability = true;
					}
					// A withdrawal is cleared when it starts this year but its liability falls in
					// another year, or when it has no liability at all. Members missing from the
					// map are skipped.
					if (Members.ContainsKey(cwd_member) && ((ctx_date.Year == StartDate.Year && cll_date.Year != ctx_date.Year) || !has_liability))
					{
						((DistMember)Members[cwd_member]).Withdrawn = false;
					}
				}
			}
		}


		/// <summary>
		/// Sums the amounts of every Allocations record whose type equals DistType, and returns 0
		/// when none match. Load stores one record per member and type, so the result is the
		/// club-wide total for that type. For example, records of 100 and 60 of one type give 160.
		/// </summary>
		double GetDistributionTotal(int DistType)
		{
			double result = 0;
			foreach (CDistRecord record in Allocations)
			{
				if (record.type == DistType)
					result += record.amount;
			}
			return result;
		}
	}
}
