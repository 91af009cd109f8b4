/*
 * Builds the data for a club's annual tax report by running a series of queries against the club's
 * ledgers. Results go into shared fields on the report, such as Members, Allocations, the
 * withdrawal, asset and unit totals, and into display rows appended to the i1065 and SchedD
 * objects passed in. Members is built in stages: distributions and liability entries add
 * placeholders, loadAllMembers replaces them with full entries, and withdrawals can add more. The
 * unit queries only update members already in the map, so the order of the steps matters. Load
 * adds onto existing field values and does not reset them first.
 */
using System;
using System.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Summary description for ReportTaxPrinter2007.
	/// </summary>
	public partial class ReportTaxPrinter2007 : Report
	{
		/// <summary>
		/// Runs every query in sequence and returns nothing. californiaTaxes forces every sale gain
		/// into the long-term list and changes which SchedD summary values get ledger gains alone
		/// and which also include cashDist.
		/// </summary>
		private void Load(C1065 i1065, CSchedD SchedD, bool californiaTaxes)
		{
			// One command variable is reused for each query. Each reader is disposed by its using
			// block before the next command is built.
			IDbCommand cmd;

			// Load Allocations
			cmd=club.DB.Cmd(
				"select cdm_member,		"+
				"cdm_type,		"+
				"sum(cdm_amount) as amount "+
				"from "+club.DB.Prefix+"ICA_DISTRIBUTION_TO_MEMBER "+
				"where cdm_club = 		@club and "+
				"		  cdm_date > 	@start_date and "+
				"		  cdm_date <= 	@end_date "+
				
				"group by cdm_member, cdm_type "
				);
			// This range is open at the start and closed at the end (start < date <= end), unlike
			// the income, withdrawal and expense queries below, which use start <= date < end.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					// A group whose amounts are all NULL sums to NULL and counts as 0. The
					// unboxing cast needs the provider to return decimal; any other boxed type
					// throws InvalidCastException.
					double amount=(reader.IsDBNull(reader.GetOrdinal("amount"))?0:(double)(decimal)reader["amount"]);
					// Unboxing needs cdm_type to come back as exactly a byte, and cdm_member as an
					// int.
					byte type=(byte)reader["cdm_type"];
					int member=(int)reader["cdm_member"];

					Allocations.Add(new CDistRecord(member,type,amount));						
					// A member with several distribution types gets one row per type. Each row
					// overwrites the entry with an equal placeholder, which the loadAllMembers
					// pass later replaces.
					Members[member]=new DistMember("Member","#"+member);

					// These four types still go into Allocations but not into totalDistributed.
					// For example, a row of 100 of another type and 40 of DIST_QDIVIDEND raise
					// totalDistributed by 100 only.
					if (type!=TAccount.DIST_QDIVIDEND && type!=TAccount.DIST_BASIS_ADJ && 
						type!=TAccount.DIST_US_STCG_POST_55 && type!=TAccount.DIST_US_LTCG_POST_55)
					{
						totalDistributed+=amount;
					}
				}
			}
			// find members without distributions
			cmd=club.DB.Cmd(
				" Select distinct cll_member "+ 
				" FROM "+club.DB.Prefix+"ICA_LIABILITY_LEDGER "+
				" WHERE cll_club=@club AND "+
				"       cll_date>@start_date AND "+
				"       cll_date<=@end_date "
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					int member=(int)reader["cll_member"];
					// Only members with no distribution rows get a placeholder here, so entries
					// already added above are kept.
					if (!Members.ContainsKey(member))
						Members[member]=new DistMember("Member","#"+member);
				}
			}

			// get distribution amounts from income transactions
				cmd=club.DB.Cmd(
				"select cin_amount as amount "+
				"from "+club.DB.Prefix+"ICA_INCOME "+
				"where cin_club = 		@club and "+
				" 	  cin_date >= 		@start_date and "+
				" 	  cin_date <  		@end_date "+
				"and  cin_type in ("+TAccount.DIST_US_STCG+","+TAccount.DIST_US_LTCG+","+TAccount.DIST_US_5YCG+")");
			// Every income row of the three listed types adds to cashDist. The Schedule D section
			// below reports cashDist as gain_dis and adds it to ltcg_all or gains_all.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					double amount=(reader.IsDBNull(reader.GetOrdinal("amount"))?0:(double)(decimal)reader["amount"]);
					cashDist+=amount;
				}
			}

			// get total assets
			cmd=club.DB.Cmd(
				"select sum(cul_cost_basis) as amount "+
				"from "+club.DB.Prefix+"ICA_UNIT_LEDGER "+
				"where cul_club = 		@club and "+
				"		cul_date <= 	@end_date "
				);
			// TotalAssets becomes the cumulative cost basis in the unit ledger up to EndDate, plus
			// the cash ledger balance added by the next query.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader = cmd.ExecuteReader())
			{
				// An aggregate without GROUP BY returns exactly one row, NULL when nothing
				// matches, so one Read is enough and NULL adds 0.
				if(reader.Read())
				{
					TotalAssets+=(reader.IsDBNull(reader.GetOrdinal("amount"))?0:(double)(decimal)reader["amount"]);

				}
			}

			// The subquery keeps only cash accounts whose petty-cash flag is 0, so petty-cash
			// balances are left out of TotalAssets.
			cmd=club.DB.Cmd(
				"select sum(ccl_amount) as amount "+
				"from "+club.DB.Prefix+"ICA_CASH_LEDGER "+
				"where ccl_club = 		@club and "+
				"		ccl_date <= 	@end_date and "+
				"ccl_cash_account in (select cca_id from "+club.DB.Prefix+"ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				if (reader.Read())
				{
					TotalAssets+=(reader.IsDBNull(reader.GetOrdinal("amount"))?0:(double)(decimal)reader["amount"]);
				}
			}

			// Members already in the map get a full DistMember built from the member list. Members
			// with no distributions or liability entries in the period are not added.
			ArrayList members=club.loadAllMembers(EndDate);
			foreach (Member member in members)
			{
				if (Members.ContainsKey(member.ID))
				{
					Members[member.ID]=new DistMember(member);
				}
			}
			// Get cash withdrawals (includes withdrawal payments)
			cmd=club.DB.Cmd(
				"select cul_member as Member,"+
				"        -ccl_amount as CashWithdrawn,"+
				"        ccl_date   as DateStamp,"+
				"        sum(-csl_cost_basis) as StockWithdrawn"+
				" from ((ICA_TRANSACTION AS T inner join ICA_UNIT_LEDGER AS UL on T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date and T.ctx_club=UL.cul_club)"+ 
				"left join ICA_SECURITY_LEDGER AS SL on T.ctx_id=SL.csl_transaction and T.ctx_date=SL.csl_date and T.ctx_club=SL.csl_club)"+
				"inner join ICA_CASH_LEDGER AS CL on T.ctx_id=CL.ccl_transaction and T.ctx_date=CL.ccl_date and T.ctx_club=CL.ccl_club"+
				"  where cul_club = 		@club and "+
				"		cul_date >= 	@start_date and "+
				"		cul_date <  	@end_date "+
				"and ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+") "+
				" group by cul_member, ccl_amount, ccl_date");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					double cashWithdrawn=(double)(decimal)reader["CashWithdrawn"];
					double stockWithdrawn=(reader.IsDBNull(reader.GetOrdinal("StockWithdrawn"))?0:(double)(decimal)reader["StockWithdrawn"]);

					int member=(int)reader["Member"];
					DateTime datestamp=(DateTime)reader["DateStamp"];

					// A withdrawing member not yet in Members is looked up in the full member
					// list. If the ID is absent there too, a placeholder entry is added.
					if (!Members.ContainsKey(member))
					{
						// This is a linear scan of the loaded member list for each withdrawal by a
						// member not yet in the map.
						foreach (Member xMember in members)
						{
							if (xMember.ID == member)
							{
								Members[xMember.ID]=new DistMember(xMember);
							}
						}
					}
					if (!Members.ContainsKey(member))
						Members[member]=new DistMember("Member","#"+member);

					DistMember mbr=(DistMember)Members[member];

					mbr.CashWithdrawn+=cashWithdrawn;
					mbr.StockWithdrawn+=stockWithdrawn;

					// Zero-cash rows produce no i22 line but still add their stock amount to the
					// member and overall totals.
					if (cashWithdrawn!=0)
					{
						i1065.i22.addRecord(
							datestamp.ToShortDateString(),
							mbr.FirstName+" "+mbr.LastName,
							Format.Financial(cashWithdrawn));
					}

					TotalCashWithdrawn+=cashWithdrawn;
					TotalStockWithdrawn+=stockWithdrawn;
				}
			}
			// The blank separator and the Total row are added only when at least one record
			// exists.
			if (i1065.i22.records.Count>0)
			{
				i1065.i22.addRecord("","","");

				i1065.i22.addRecord(
					"",
					"Total",
					Format.Financial(TotalCashWithdrawn));
			}
			// Get stock withdrawals
			cmd=club.DB.Cmd(
				"select csl_date,"+
				"       -csl_cost_basis as StockWithdrawn,"+
				"        -csl_shares as SharesWithdrawn,"+
				"        csl_sale_basis as SaleBasis,"+
				"        cse_name as SecurityName,"+
				"        cul_member as Member"+
				" from ICA_SECURITY as A inner join ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) on A.cse_id = SL.csl_security and A.cse_club=SL.csl_club"+ 
				"  where csl_club = 		@club and "+
				"		csl_date >= 	@start_date and "+
				"		csl_date <  	@end_date "+
				"and ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+") "+
				" order by csl_date, cul_member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				// total and total2 are per-run subtotals of cost basis and sale basis. grandTotal
				// and grandTotal2 cover every printed row.
				double total=0;
				double total2=0;

				// 0 stands for "no row yet", so no subtotal is printed before the first row.
				int member=0;

				double grandTotal=0;
				double grandTotal2=0;

				while (reader.Read())
				{
					double stockWithdrawn=(reader.IsDBNull(reader.GetOrdinal("StockWithdrawn"))?0:(double)(decimal)reader["StockWithdrawn"]);
					double sharesWithdrawn=(reader.IsDBNull(reader.GetOrdinal("SharesWithdrawn"))?0:(double)(decimal)reader["SharesWithdrawn"]);
					double saleBasis=(reader.IsDBNull(reader.GetOrdinal("SaleBasis"))?0:(double)(decimal)reader["SaleBasis"]);
					string securityName=(string)reader["SecurityName"];
					// Security names are cut to their first 15 characters.
					if (securityName.Length>15)
						securityName=securityName.Substring(0,15);

					int mem=(int)reader["Member"];
					DateTime date=(DateTime)reader["csl_date"];

					// Rows with zero shares are skipped entirely: they are not printed and not
					// counted in any total.
					if (sharesWithdrawn!=0)
					{
						// A subtotal is printed each time the member changes between consecutive
						// rows. For example, rows (m1, 100), (m2, 50), (m1, 30) give: m1 row,
						// Total 100, blank, m2 row, Total 50, blank, m1 row, then after the loop
						// Total 30, blank, Grand Total 180.
						if (member!=0 && member!=mem)
						{
							// print total
							i1065.i23.addRecord("","Total",Format.Financial(total),"","",Format.Financial(total2));
							i1065.i23.addRecord("","","","","","");

							total=total2=0;
						}

						member=mem;

						// The name comes from the Members entry when there is one. Otherwise a
						// placeholder is used for display and is not stored.
						DistMember mbr=new DistMember("Member","#"+mem);
						if (Members.ContainsKey(mem))
						{
							mbr=(DistMember)Members[mem];
						}

						i1065.i23.addRecord(
							date.ToShortDateString(),
							mbr.FirstName+" "+mbr.LastName,
							Format.Financial(stockWithdrawn),
							Format.Financial(sharesWithdrawn),
							securityName,
							Format.Financial(saleBasis));

						total+=stockWithdrawn;
						total2+=saleBasis;
						grandTotal+=stockWithdrawn;
						grandTotal2+=saleBasis;
					}
				}
				// This prints the subtotal of the last run, then the grand total over all printed
				// rows.
				if (i1065.i23.records.Count>0)
				{
					// print total
					i1065.i23.addRecord("","Total",Format.Financial(total),"","",Format.Financial(total2));
					i1065.i23.addRecord("","","","","","");
					i1065.i23.addRecord("","Grand Total",Format.Financial(grandTotal),"","",Format.Financial(grandTotal2));
				}

			}
			// Get Revenues from Other 1099 Amounts (non-dividend income with foreign taxes paid)
			cmd=club.DB.Cmd(
				"select I.cin_amount,"+
				"(select sum(cin_amount) from "+club.DB.Prefix+"ica_income I2"+
				" where I2.cin_club=@club and"+
				"       I2.cin_date=I.cin_date and"+
				"       I2.cin_security=I.cin_security and"+
				"       I2.cin_type="+TAccount.DIST_DIVIDEND+")+0.0 as AdditionalForTax"+
				" from "+club.DB.Prefix+"ICA_INCOME I "+
				" where I.cin_club = 		@club and "+
				"	     I.cin_date >= 	@start_date and "+
				"	     I.cin_date <  	@end_date "+
				" and  I.cin_type = "+TAccount.DIST_FOREIGN_TAX+" "
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					// For example, a foreign-tax row of 3 with dividends of 40 and 10 on that date
					// and security raises TotalForTax by 53.
					TotalForTax+=(double)(decimal)reader["cin_amount"];
					if (!reader.IsDBNull(reader.GetOrdinal("AdditionalForTax")))
					{
						double additionalForTax=0;
						// The value is read through its string form. If TryParse fails, it sets
						// additionalForTax to 0, so nothing extra is added.
						double.TryParse(reader["AdditionalForTax"].ToString(), out additionalForTax);
						TotalForTax+=additionalForTax;
					}
				}
			}
			// Get Contributions
			cmd=club.DB.Cmd(
				" SELECT EX.cex_amount "+
				" FROM  "+
				club.DB.Prefix+"ICA_TRANSACTION T INNER JOIN "+
				club.DB.Prefix+"ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction "+
				" WHERE (T.ctx_date < @end_date) AND "+
				"       (T.ctx_club = @club) AND "+
				"       (T.ctx_type IN ("+TAccount.CHARITY+")) AND "+
				"       (T.ctx_date >= @start_date) "
				);
			club.DB.Param(cmd, "@end_date", EndDate);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					// Every expense amount attached to a CHARITY transaction in the period adds to
					// TotalCashContributions. A NULL amount would fail the cast.
					TotalCashContributions+=(double)(decimal)reader["cex_amount"];
				}
			}
			// Get Other Deductions
			cmd=club.DB.Cmd(
				"select cex_amount,"+
				"        cex_date,"+
				"        ctx_user_remarks"+
				"   from "+club.DB.Prefix+"ICA_EXPENSE E "+
				" inner join "+club.DB.Prefix+"ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date "+
				"  where cex_club = 		@club and "+
				"		cex_date >= 	@start_date and "+
				"		cex_date <  	@end_date "+
				"and  cex_is_deductable <> 0 "+
				" and ctx_type = "+TAccount.EXPENSE+" "+
				" union all "+ 
				"select ctr_service_charge,"+
				"        ctr_date,"+
				"        ctx_user_remarks"+
				"   from "+club.DB.Prefix+"ICA_TRADE TR "+
				"   inner join "+club.DB.Prefix+"ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date "+
				"  where ctr_club = 		@club and "+
				"		ctr_date >= 	@start_date and "+
				"		ctr_date <  	@end_date "+
				"and ctx_type in ("+TAccount.DRIP_BUY+","+TAccount.BUY_SECURITY+") "+
				" and ctr_service_charge_is_expense<>0 and ctr_service_charge<>0 "+
				" order by 2"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				double Total=0;
				while (reader.Read())
				{
					double cex_amount=(double)(decimal)reader["cex_amount"];
					DateTime cex_date=(DateTime)reader["cex_date"];
					// The remarks column must not be NULL, since a DBNull fails the string cast.
					// Remarks are cut to 45 characters.
					string txremarks=(string)reader["ctx_user_remarks"];
					if (txremarks.Length>45) txremarks=txremarks.Substring(0,45);

					i1065.i10.addRecord(
						cex_date.ToShortDateString(),
						txremarks,
						Format.Financial(cex_amount));
					Total+=cex_amount;
				}
				// The blank row and the Total row are appended only when i10 holds at least one
				// record.
				if (i1065.i10.records.Count>0)
				{
					i1065.i10.addRecord("","","");

					i1065.i10.addRecord(
						"",
						"Total",
						Format.Financial(Total));
				}
			}
			// Get Dividends taxable not taxable
			cmd=club.DB.Cmd(
				"select cin_amount,"+
				"        cin_date,"+
				"        ctx_user_remarks"+
				"   from "+club.DB.Prefix+"ICA_INCOME I "+
				" inner join "+club.DB.Prefix+"ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date "+
				"  where cin_club = 		@club and "+
				"		cin_date >= 	@start_date and "+
				"		cin_date <  	@end_date "+
				" and cin_type = "+TAccount.DIST_INCOME+" "
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using(IDataReader reader=cmd.ExecuteReader())
			{
				double Total=0;
				while (reader.Read())
				{
					// Each DIST_INCOME row is listed with its date and remarks, and a Total
					// follows when any rows exist.
					double amount=(double)(decimal)reader["cin_amount"];
					DateTime date=(DateTime)reader["cin_date"];
					string txremarks=(string)reader["ctx_user_remarks"];
					if (txremarks.Length>45) txremarks=txremarks.Substring(0,45);

					i1065.i4f.addRecord(
						date.ToShortDateString(),
						txremarks,
						Format.Financial(amount));
					Total+=amount;
				}
				if (i1065.i4f.records.Count>0)
				{
					i1065.i4f.addRecord("","","");

					i1065.i4f.addRecord(
						"",
						"Total",
						Format.Financial(Total));
				}
			}
			// get unit values
			double startUnitValue=AccountingBusinessLogic.GetUnitValue(club, StartDate.AddDays(-1), true);
			double endUnitValue=AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), true);

			// Load Beginning Units
			cmd=club.DB.Cmd(
				"select cul_member,"+
				"              sum(cul_units) as units "+
				"from "+club.DB.Prefix+"ICA_UNIT_LEDGER "+
				"where cul_club = 		@club and "+
				"       cul_date <      @start_date "+
				"      group by cul_member "+
				"      "
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					double units=(reader.IsDBNull(reader.GetOrdinal("units"))?0:(double)(decimal)reader["units"]);
					int member=(int)reader["cul_member"];

					if (Members.ContainsKey(member))
					{
						DistMember mbr=(DistMember)Members[member];
						mbr.StartUnits=mbr.StartUnitsPlusAnnounced=units;
						totalStartUnits+=units;
					}
				}
			}
			// The combined total starts from totalStartUnits. The liability step below then
			// subtracts from it.
			totalStartUnitsPlusAnnounced=totalStartUnits;
			// Add withdrawn not expired
			cmd=club.DB.Cmd(
				"select cll_member as member_id, "+
				"      sum(cll_amount) as amount"+
				"  from  "+club.DB.Prefix+"ica_liability_ledger"+
				" where  cll_date<@start_date and "+
				"        cll_club=@club "+
				"        group by cll_member  "
				);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					double amount=0;
					if (!reader.IsDBNull(reader.GetOrdinal("amount")))
						amount=(double)(decimal)reader["amount"];
					int mbrId=(int)reader["member_id"];
					if(amount!=0 && Members.ContainsKey(mbrId))
					{
						DistMember mbr=(DistMember)Members[mbrId];

						if(startUnitValue!=0)
						{
							mbr.StartUnitsPlusAnnounced-=(amount/startUnitValue);
							totalStartUnitsPlusAnnounced-=(amount/startUnitValue);
						}
					}
				}
			}
			// Load Ending Units
			cmd=club.DB.Cmd(
				"select cul_member,"+
				"              sum(cul_units) as units "+
				"from "+club.DB.Prefix+"ICA_UNIT_LEDGER "+
				"where cul_club = 		@club and "+
				"       cul_date <=      @end_date "+
				"      group by cul_member "+
				"      "
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					double units=(reader.IsDBNull(reader.GetOrdinal("units"))?0:(double)(decimal)reader["units"]);
					int member=(int)reader["cul_member"];

					if (Members.ContainsKey(member))
					{
						DistMember mbr=(DistMember)Members[member];
						mbr.EndUnits=mbr.EndUnitsPlusAnnounced=units;
						totalEndUnits+=units;
					}
				}
			}
			totalEndUnitsPlusAnnounced=totalEndUnits;
			// Add withdrawn not expired
			cmd=club.DB.Cmd(
				"select cll_member as member_id, "+
				"      sum(cll_amount) as amount"+
				"  from  "+club.DB.Prefix+"ica_liability_ledger"+
				" where  cll_date<@end_date and "+
				"        cll_club=@club "+
				"        group by cll_member  "
				);
			club.DB.Param(cmd, "@end_date", EndDate);
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					double amount=0;
					if (!reader.IsDBNull(reader.GetOrdinal("amount")))
						amount=(double)(decimal)reader["amount"];
					int mbrId=(int)reader["member_id"];
					if(amount!=0 && Members.ContainsKey(mbrId))
					{
						DistMember mbr=(DistMember)Members[mbrId];

						if(endUnitValue!=0)
						{
							mbr.EndUnitsPlusAnnounced-=(amount/endUnitValue);
							totalEndUnitsPlusAnnounced-=(amount/endUnitValue);
						}
					}
				}
			}
			// getting short term capital gains/losses
			cmd=club.DB.Cmd(
				"select cse_symbol,"+
				"        cse_name,"+
				"        ctl_tax_date,"+
				"        csl_date,"+
				"        -csl_cost_basis as csl_cost_basis,"+
				"        csl_sale_basis,"+
				"        -csl_shares as csl_shares,"+
				"        csl_cost_basis+csl_sale_basis as gain "+
				"  FROM (ICA_SECURITY AS S INNER JOIN (ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)"+
				"  where csl_club = 		@club and "+
				"		csl_date >= 	@start_date and "+
				"		csl_date <  	@end_date "+
				"and (ctx_type = "+TAccount.SELL_SECURITY+" or csl_type=1) "+
				" order by csl_date, csl_security, csl_tax_lot"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			double stTotal=0;
			double ltTotal=0;

			using (IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					string security=(string)reader["cse_symbol"];
					string securityName=(string)reader["cse_name"];
					// Security names are cut to 18 characters on these rows.
					if (securityName.Length>18) 
						securityName=securityName.Substring(0,18);
					DateTime ctl_tax_date=(DateTime)reader["ctl_tax_date"];
					DateTime sell_date=(DateTime)reader["csl_date"];
					double basis=(reader.IsDBNull(reader.GetOrdinal("csl_cost_basis"))?0:(double)(decimal)reader["csl_cost_basis"]);
					double sale=(double)(decimal)reader["csl_sale_basis"];
					double shares=(double)(decimal)reader["csl_shares"];
					// A NULL gain falls back to sale minus basis. When the cost basis was NULL,
					// basis is 0, so the gain equals the sale.
					double gain=(reader.IsDBNull(reader.GetOrdinal("gain"))?sale-basis:(double)(decimal)reader["gain"]);
					// Only the STCG and LTCG results below produce rows. Any other returned type
					// adds nothing to either list or total.
					int gainType = Main.Get_Gain_Type(sell_date, ctl_tax_date, gain);

					if (shares!=0)
					{
						// With californiaTaxes set, every row with shares goes to the long-term
						// list and stTotal stays 0.
						if (californiaTaxes) gainType = TAccount.DIST_US_LTCG;

						if (gainType==TAccount.DIST_US_STCG)
						{
							SchedD.addStcgRecord(
								securityName,
								ctl_tax_date.ToShortDateString(),
								sell_date.ToShortDateString(),
								Format.Financial(sale),
								Format.Financial(basis),
								Format.Financial(gain));
							stTotal+=gain;
						}
						else if (gainType==TAccount.DIST_US_LTCG)
						{
							SchedD.addLtcgRecord(
								securityName,
								ctl_tax_date.ToShortDateString(),
								sell_date.ToShortDateString(),
								Format.Financial(sale),
								Format.Financial(basis),
								Format.Financial(gain));
							ltTotal+=gain;
						}
					}
				}
				if (!californiaTaxes)
				{
					// With five or more short-term rows, the list gets three padding rows, a "See
					// attachment" row carrying the total, a blank row and a TOTAL row.
					if (SchedD.stcgRecords.Count>4)
					{
						SchedD.addStcgRecord("","","","","","",0);
						SchedD.addStcgRecord("","","","","","",0);
						SchedD.addStcgRecord("","","","","","",0);
						SchedD.addStcgRecord("See","attachment","","","",Format.Financial(stTotal),0);
						SchedD.addStcgRecord("","","","","","");
						SchedD.addStcgRecord("TOTAL","","","","",Format.Financial(stTotal));
					}

					if (SchedD.ltcgRecords.Count>4)
					{
						SchedD.addLtcgRecord("","","","","","",0);
						SchedD.addLtcgRecord("","","","","","",0);
						SchedD.addLtcgRecord("","","","","","",0);
						SchedD.addLtcgRecord("See","attachment","","","",Format.Financial(ltTotal),0);
						SchedD.addLtcgRecord("","","","","","");
						SchedD.addLtcgRecord("TOTAL","","","","",Format.Financial(ltTotal));
					}
					// For example, ltTotal 1200 and cashDist 300 give ltcg_all 1500.
					SchedD.ltcg_all=Format.Financial(ltTotal+cashDist);
				}
				else
				{
					// In this branch ltcg_all holds ledger gains only, and gains_all carries the
					// sum with cashDist.
					SchedD.ltcg_all=Format.Financial(ltTotal);
					SchedD.gains_all=Format.Financial(ltTotal+cashDist);

					if (SchedD.ltcgRecords.Count>0)
					{
						SchedD.addLtcgRecord("","","","","","");
						SchedD.addLtcgRecord("TOTAL","","","","",Format.Financial(ltTotal));
					}
				}
				// stcg_all and gain_dis are set in both branches.
				SchedD.stcg_all=Format.Financial(stTotal);

				SchedD.gain_dis=Format.Financial(cashDist);
			}
			// getting cumulative withdrawals not taxed
			cmd=club.DB.Cmd("SELECT cll_date,"+
				"       ctx_date,"+
				"       cwd_payment_transaction,"+
				"       cwd_member "+
				" from "+
				" (ICA_TRANSACTION AS T LEFT JOIN ICA_LIABILITY_LEDGER AS LL ON "+
				"   (T.ctx_id = LL.cll_transaction) AND "+
				"   (T.ctx_date = LL.cll_date) AND "+
				"   (T.ctx_club = LL.cll_club)) INNER JOIN "+
				"    ICA_WITHDRAWAL AS W ON "+
				"     (T.ctx_id = W.cwd_transaction) AND "+
				"     (T.ctx_date = W.cwd_date) AND "+
				"     (T.ctx_club = W.cwd_club) "+
				" WHERE (T.ctx_club =      @club) AND "+
				" (T.ctx_type = "+TAccount.WITHDRAWAL_VALUE+")"
				);
			club.DB.Param(cmd, "@club", club.ID);
			using(IDataReader reader=cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					DateTime ctx_date=(DateTime)reader["ctx_date"];
					int member=(int)reader["cwd_member"];

					DateTime liability_date=ctx_date;
					bool expired=false;
					// A row with a liability entry counts as expired and takes that entry's date.
					// Otherwise the transaction date is used.
					if (!reader.IsDBNull(reader.GetOrdinal("cll_date")))
					{
						liability_date=(DateTime)reader["cll_date"];
						expired=true;
					}

					// Withdrawn is cleared for a known member when the withdrawal has no liability
					// entry, or when it falls in StartDate's year and its liability entry is dated
					// in a different year. This step only ever sets Withdrawn to false.
					if (Members.ContainsKey(member) && ((ctx_date.Year==StartDate.Year && liability_date.Year!=ctx_date.Year)||!expired))
					{
						((DistMember)Members[member]).Withdrawn=false;
					}
				}
			}
		}
	}
}
