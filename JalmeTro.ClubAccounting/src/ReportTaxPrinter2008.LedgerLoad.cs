/*
 * Loads one reporting period of club accounting data into the shared report state (Members,
 * Allocations and the running totals), and writes detail rows into the 1065 attachment lists and
 * the Schedule D gain lists. It runs a fixed sequence of queries, each bound to the club and the
 * StartDate/EndDate fields, and reads the rows from a data reader. Members is built first from
 * distributions, liability entries and withdrawals, and placeholder entries are swapped for full
 * records from loadAllMembers. The later unit and liability queries only update members already in
 * Members, so the order of the queries matters. The californiaTaxes flag changes how sales are
 * classified and how the Schedule D totals are filled.
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Data;



namespace JalmeTro.ClubAccounting
{    
	public partial class ReportTaxPrinter2008 :Report
	{
		/// <summary>
		/// Needs club, StartDate and EndDate set, and i1065/SchedD holding empty record lists.
		/// Totals use +=, so fields such as TotalAssets, cashDist and totalDistributed add onto
		/// whatever they held on entry.
		/// </summary>
		private void Load(C1065 i1065, CSchedD SchedD, bool californiaTaxes) {
			// Sums distributions per member and type for dates after StartDate up to and including
			// EndDate, so each member/type pair gives one row.
			IDbCommand DBCom0 = club.DB.Cmd("select cdm_member,        cdm_type,        sum(cdm_amount) as amount   from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER   where cdm_club =       @club and             cdm_date >       @start_date and         cdm_date <=      @end_date        group by cdm_member, cdm_type  ");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader DataReader50 = DBCom0.ExecuteReader())
			{
				while(DataReader50.Read()) {
					// A SUM over no non-null values is NULL and becomes 0. The boxed value is
					// unboxed as decimal first, because a boxed decimal cannot be unboxed straight
					// to double.
					double amount = ((DataReader50.IsDBNull(DataReader50.GetOrdinal("amount")))?0.0:(double) (decimal) DataReader50["amount"]);
					byte distType = (byte)DataReader50["cdm_type"];
					int memberId = (int)DataReader50["cdm_member"];
					Allocations.Add(new CDistRecord(memberId, distType, amount));
					
					// Every distributing member gets a placeholder keyed by ID, even if one
					// already exists. It is replaced by the full record later when the member is
					// live at EndDate.
					Members[memberId] = new DistMember("Member", "#" + memberId);
					
					// totalDistributed skips these four types. For example, rows of 100 ordinary
					// and 20 basis adjustment add only 100.
					if ((distType != TAccount.DIST_QDIVIDEND) &&
					    (distType != TAccount.DIST_BASIS_ADJ) &&
					    (distType != TAccount.DIST_US_STCG_POST_55) &&
					    (distType != TAccount.DIST_US_LTCG_POST_55)) {
						totalDistributed += amount;
					}
				}
			}
			
			// Members with liability entries in the period are added as placeholders, but only
			// when absent, so entries made from distributions stay as they are.
			DBCom0 = club.DB.Cmd(" Select distinct cll_member  FROM " + club.DB.Prefix + "ICA_LIABILITY_LEDGER  WHERE cll_club=@club AND        cll_date>@start_date AND        cll_date<=@end_date ");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			
			using (IDataReader DataReader51 = DBCom0.ExecuteReader())
			{
				while(DataReader51.Read()) {
					int memberId = (int)DataReader51["cll_member"];
					if (!Members.ContainsKey(memberId)) {
						Members[memberId] = new DistMember("Member", "#" + memberId);
					}
				}
			}
			
			// Capital gain distribution income rows dated from StartDate up to but not including
			// EndDate. Each amount is added to cashDist, which later feeds the Schedule D
			// distribution and long-term figures.
			DBCom0 = club.DB.Cmd("select cin_amount as amount   from " + club.DB.Prefix + "ICA_INCOME   where cin_club =       @club and             cin_date >=      @start_date and         cin_date <       @end_date   and         cin_type in (" + TAccount.DIST_US_STCG + "," + TAccount.DIST_US_LTCG + "," + TAccount.DIST_US_5YCG + ")");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader DataReader27 = DBCom0.ExecuteReader())
			{
				while(DataReader27.Read()) {
					double amount = ((DataReader27.IsDBNull(DataReader27.GetOrdinal("amount")))?0.0:(double) (decimal) DataReader27["amount"]);
					
					cashDist+=amount;
				}
			}
			
			// Cumulative cost basis from the unit ledger up to EndDate, with no start bound. It is
			// added to the non-petty-cash balance below to form TotalAssets.
			DBCom0 = club.DB.Cmd("select sum(cul_cost_basis) as amount   from " + club.DB.Prefix + "ICA_UNIT_LEDGER   where cul_club =       @club and               cul_date <=      @end_date       ");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader DataReader28 = DBCom0.ExecuteReader())
			{
				if(DataReader28.Read()) {
					TotalAssets+=((DataReader28.IsDBNull(DataReader28.GetOrdinal("amount")))?0.0:(double) (decimal) DataReader28["amount"]);
				}
			}
			
			DBCom0 = club.DB.Cmd("select sum(ccl_amount) as amount   from " + club.DB.Prefix + "ICA_CASH_LEDGER   where ccl_club =       @club and               ccl_date <=      @end_date and           ccl_cash_account in (select cca_id from " + club.DB.Prefix + "ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader DataReader29 = DBCom0.ExecuteReader())
			{
				if(DataReader29.Read()) {
					TotalAssets+=((DataReader29.IsDBNull(DataReader29.GetOrdinal("amount")))?0.0:(double) (decimal) DataReader29["amount"]);
				}
			}
			
			// Full records replace placeholders only for IDs already in Members. Live members with
			// no activity in the period are not added.
			ArrayList liveMembers = club.loadAllMembers(EndDate);
			foreach(Member member in liveMembers) {
				if (Members.ContainsKey(member.ID)) {
					Members[member.ID] = new DistMember(member);
				}
			}
			
			// The inner join to the cash ledger and left join to the security ledger let a
			// cash-only withdrawal still return a row, with StockWithdrawn NULL. Both amounts are
			// negated so withdrawals come out positive. Rows are grouped per member, cash amount
			// and date.
			DBCom0 = club.DB.Cmd("select cul_member as Member,        -ccl_amount as CashWithdrawn,        ccl_date   as DateStamp,        sum(-csl_cost_basis) as StockWithdrawn  FROM ((ICA_TRANSACTION AS T INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) LEFT JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_date = CL.ccl_date) AND (T.ctx_club = CL.ccl_club)   where cul_club =       @club and             cul_date >=      @start_date and         cul_date <       @end_date   and         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")  group by cul_member, ccl_amount, ccl_date");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader DataReader30 = DBCom0.ExecuteReader())
			{
				while(DataReader30.Read()) {
					double cashWithdrawn = (double) (decimal) DataReader30["CashWithdrawn"];
					
					// NULL when no security ledger rows joined, which means a cash-only
					// withdrawal; treated as 0.
					double stockWithdrawn = ((DataReader30.IsDBNull(DataReader30.GetOrdinal("StockWithdrawn")))?0.0:(double) (decimal) DataReader30["StockWithdrawn"]);
					
					int memberId = (int)DataReader30["Member"];
					
					DateTime stamp = (DateTime)DataReader30["DateStamp"];
					
					// Withdrawing members not found earlier are added here, with the full record
					// when they are live at EndDate and a placeholder otherwise.
					if (!Members.ContainsKey(memberId)) {
						Members[memberId] = new DistMember("Member", "#" + memberId);
						
						// Scans the whole live list to find the matching ID. If none matches, the
						// placeholder added just above stays.
						foreach(Member member in liveMembers) {
							if (member.ID == memberId) {
								Members[member.ID] = new DistMember(member);
							}
						}
					}
					
					// Members needs a cast because its values come back untyped. The entry is
					// guaranteed to exist by the check above.
					DistMember memberTotals = (DistMember)Members[memberId];
					
					memberTotals.CashWithdrawn += cashWithdrawn;
					memberTotals.StockWithdrawn += stockWithdrawn;
					
					// Only non-zero cash withdrawals get an i22 detail line, but zero rows still
					// reach the per-member and report totals.
					if (cashWithdrawn != 0.0) {
						i1065.i22.addRecord(stamp.ToShortDateString(), memberTotals.FirstName + " " + memberTotals.LastName,
						                    Format.Financial(cashWithdrawn));
					}
					
					TotalCashWithdrawn += cashWithdrawn;
					TotalStockWithdrawn += stockWithdrawn;
				}
			}
			
			// A blank separator and a Total line are added only when at least one detail line was
			// written.
			if (i1065.i22.records.Count > 0) {
				i1065.i22.addRecord("", "", "");
				i1065.i22.addRecord("", "Total", Format.Financial(TotalCashWithdrawn));
			}
			
			// Per-lot stock withdrawals with security names, ordered by date and then member. The
			// subtotal logic below works on consecutive rows, so a member whose rows are split by
			// another member's rows gets a separate subtotal block for each run.
			DBCom0 = club.DB.Cmd("select csl_date,       -csl_cost_basis as StockWithdrawn,        -csl_shares as SharesWithdrawn,        csl_sale_basis as SaleBasis,        cse_name as SecurityName,        cul_member as Member  FROM ICA_SECURITY AS A INNER JOIN ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) ON (A.cse_id = SL.csl_security) AND (A.cse_club = SL.csl_club)   where csl_club =       @club and             csl_date >=      @start_date and         csl_date <       @end_date   and         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")  order by csl_date, cul_member");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			
			double subTotalStockWithdrawn = 0.0;
			double subTotalSaleBasis = 0.0;
			// 0 means no row has been written yet, so the first row never emits a subtotal.
			int previousMemberId = 0;
			double grandTotalStockWithdrawn = 0.0;
			double grandTotalSaleBasis = 0.0;
			
			using (IDataReader DataReader31 = DBCom0.ExecuteReader())
			{
				while(DataReader31.Read()) {
					double stockWithdrawn = ((DataReader31.IsDBNull(DataReader31.GetOrdinal("StockWithdrawn")))?0.0:(double) (decimal) DataReader31["StockWithdrawn"]);
					
					double sharesWithdrawn = ((DataReader31.IsDBNull(DataReader31.GetOrdinal("SharesWithdrawn")))?0.0:(double) (decimal) DataReader31["SharesWithdrawn"]);
					
					double saleBasis = ((DataReader31.IsDBNull(DataReader31.GetOrdinal("SaleBasis")))?0.0:(double) (decimal) DataReader31["SaleBasis"]);
					
					string securityName = (string)DataReader31["SecurityName"];
					// Names are cut to 15 characters to fit the i23 column.
					if (securityName.Length > 15) {
						securityName = securityName.Substring(0, 15);
					}
					int memberId = (int)DataReader31["Member"];
					DateTime tradeDate = (DateTime)DataReader31["csl_date"];
					
					// Rows with zero shares are skipped entirely. They add nothing to the totals
					// and do not change previousMemberId.
					if (sharesWithdrawn != 0.0) {
						
						// For member rows A, A, B: reading B writes A's Total line and a blank
						// line, then resets the subtotals before B's line is added.
						if ((previousMemberId != 0) && (previousMemberId != memberId)) {
							i1065.i23.addRecord("", "Total", Format.Financial(subTotalStockWithdrawn),
							                    "", "", Format.Financial(subTotalSaleBasis));
							i1065.i23.addRecord("", "", "", "", "", "");
							subTotalStockWithdrawn = 0.0;
							subTotalSaleBasis = 0.0;
						}
						
						previousMemberId = memberId;
						// The fallback name is used for display only and is not stored in Members.
						DistMember result = new DistMember("Member", "#" + memberId);
						
						if (Members.ContainsKey(memberId)) {
							result = (DistMember)Members[memberId];
						}
						
						i1065.i23.addRecord(tradeDate.ToShortDateString(), result.FirstName + " " + result.LastName,
						                    Format.Financial(stockWithdrawn), Format.Financial(sharesWithdrawn),
						                    securityName, Format.Financial(saleBasis));
						subTotalStockWithdrawn += stockWithdrawn;
						subTotalSaleBasis += saleBasis;
						grandTotalStockWithdrawn += stockWithdrawn;
						grandTotalSaleBasis += saleBasis;
					}
				}
			}
			
			// Closes the last member's block, which no member change ever triggered, then adds a
			// blank line and the grand total.
			if (i1065.i23.records.Count > 0) {
				i1065.i23.addRecord("", "Total", Format.Financial(subTotalStockWithdrawn), "", "", Format.Financial(subTotalSaleBasis));
				i1065.i23.addRecord("", "", "", "", "", "");
				i1065.i23.addRecord("", "Grand Total", Format.Financial(grandTotalStockWithdrawn), "", "", Format.Financial(grandTotalSaleBasis));
			}
			
			// Reads foreign tax rows in the period. The correlated subquery sums dividend income
			// for the same security on the same date, and that sum is added on top of the foreign
			// tax.
			DBCom0 = club.DB.Cmd("select I.cin_amount,        (select sum(cin_amount) from " + club.DB.Prefix + "ica_income I2 where I2.cin_club=@club and I2.cin_date=I.cin_date and I2.cin_security=I.cin_security and I2.cin_type=" + TAccount.DIST_DIVIDEND + ")+0.0 as AdditionalForTax   from " + club.DB.Prefix + "ICA_INCOME I  where I.cin_club =       @club and             I.cin_date >=      @start_date and         I.cin_date <       @end_date   and         I.cin_type = " + TAccount.DIST_FOREIGN_TAX);
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader DataReader32 = DBCom0.ExecuteReader())
			{
				while(DataReader32.Read()) {
					// For example, a foreign tax row of 5 with 100 of same-day dividends on that
					// security raises TotalForTax by 105.
					TotalForTax+=(double) (decimal) DataReader32["cin_amount"];
					
					if (!DataReader32.IsDBNull(DataReader32.GetOrdinal("AdditionalForTax"))) {
						double add = 0.0;
						// The value goes through ToString and TryParse, so any numeric type the
						// provider returns can be read. If parsing fails, add is left at 0.
						double.TryParse((DataReader32["AdditionalForTax"]).ToString(), out add);
						TotalForTax+=add;
					}
					
				}
			}
			
			// Expense amounts tied to charity transactions in the period are summed into
			// TotalCashContributions. This query adds no detail lines.
			DBCom0 = club.DB.Cmd(" SELECT EX.cex_amount  FROM  " + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN        " + club.DB.Prefix + "ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction  WHERE (T.ctx_date < @end_date) AND        (T.ctx_club = @club) AND        (T.ctx_type IN (" + TAccount.CHARITY + ")) AND        (T.ctx_date >= @start_date) ");
			club.DB.Param(DBCom0, "@end_date", EndDate);
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			using (IDataReader DataReader33 = DBCom0.ExecuteReader())
			{
				while(DataReader33.Read()) {
					TotalCashContributions += (double) (decimal) DataReader33["cex_amount"];
				}
			}
			
			// Joins deductible expenses with buy and DRIP service charges marked as expenses. A
			// union takes its column names from the first select, so trade rows are also read as
			// cex_amount, cex_date and ctx_user_remarks. "order by 2" sorts by the date column.
			DBCom0 = club.DB.Cmd("select cex_amount,        cex_date,        ctx_user_remarks   from " + club.DB.Prefix + "ICA_EXPENSE E  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date   where cex_club =       @club and             cex_date >=      @start_date and         cex_date <       @end_date   and         cex_is_deductable <> 0  and         ctx_type = " + TAccount.EXPENSE + "  union all select ctr_service_charge,        ctr_date,        ctx_user_remarks   from " + club.DB.Prefix + "ICA_TRADE TR   inner join " + club.DB.Prefix + "ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date   where ctr_club =       @club and             ctr_date >=      @start_date and         ctr_date <       @end_date   and         ctx_type in (" + TAccount.DRIP_BUY + "," + TAccount.BUY_SECURITY + ") and         ctr_service_charge_is_expense<>0 and         ctr_service_charge<>0  order by 2");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			
			double total1065_fee = 0.0;
			using (IDataReader DataReader34 = DBCom0.ExecuteReader())
			{
				while(DataReader34.Read()) {
					double amount = (double) (decimal) DataReader34["cex_amount"];
					DateTime txDate = (DateTime)DataReader34["cex_date"];
					string description = (string)DataReader34["ctx_user_remarks"];
					
					// Descriptions are cut to 45 characters for the attachment column.
					if (description.Length > 45) {
						description = description.Substring(0, 45);
					}
					
					i1065.i10.addRecord(txDate.ToShortDateString(), description, Format.Financial(amount));
					total1065_fee += amount;
				}
			}
			
			// The i10 Total line is written only when there is at least one expense or fee line.
			if (i1065.i10.records.Count > 0) {
				i1065.i10.addRecord("", "", "");
				i1065.i10.addRecord("", "Total", Format.Financial(total1065_fee));
			}
			
			// Income rows of the DIST_INCOME type in the period, listed with their transaction
			// remarks in i4f.
			DBCom0 = club.DB.Cmd("select cin_amount,        cin_date,        ctx_user_remarks   from " + club.DB.Prefix + "ICA_INCOME I  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date   where cin_club =       @club and             cin_date >=      @start_date and         cin_date <       @end_date   and         cin_type = " + TAccount.DIST_INCOME);
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			// The same local now totals i4f. It is reset here so the i10 total does not carry
			// over.
			total1065_fee = 0.0;
			using (IDataReader DataReader35 = DBCom0.ExecuteReader())
			{
				while(DataReader35.Read()) {
					double amount = (double) (decimal) DataReader35["cin_amount"];
					DateTime txDate = (DateTime)DataReader35["cin_date"];
					string description = (string)DataReader35["ctx_user_remarks"];
					
					if (description.Length > 45) {
						description = description.Substring(0, 45);
					}
					
					i1065.i4f.addRecord(txDate.ToShortDateString(), description, Format.Financial(amount));
					total1065_fee += amount;
				}
			}
			
			if (i1065.i4f.records.Count > 0) {
				i1065.i4f.addRecord("", "", "");
				i1065.i4f.addRecord("", "Total", Format.Financial(total1065_fee));
			}
			
			// find unit values
			double startUnitValue = AccountingBusinessLogic.GetUnitValue(club, StartDate.AddDays(-1.0), true);
			double endUnitValue = AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1.0), true);
			
			// find starting units
			DBCom0 = club.DB.Cmd("select cul_member,                              sum(cul_units) as units   from " + club.DB.Prefix + "ICA_UNIT_LEDGER   where cul_club =       @club and                    cul_date <      @start_date             group by cul_member                    ");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			using (IDataReader reader = DBCom0.ExecuteReader())
			{
				while(reader.Read()) {
					double units = ((reader.IsDBNull(reader.GetOrdinal("units")))?0.0:(double) (decimal) reader["units"]);
					
					int memberId = (int)reader["cul_member"];
					
					if (Members.ContainsKey(memberId)) {
						DistMember m = (DistMember)Members[memberId];
						m.StartUnits = m.StartUnitsPlusAnnounced = units;
						totalStartUnits += units;
					}
				}
			}
			// Assigned after the loop, so the announced adjustments below start from the summed
			// opening units.
			totalStartUnitsPlusAnnounced = totalStartUnits;
			
			// Each member's liability balance before StartDate is turned into units at the start
			// unit value and subtracted. For example, a balance of 250 at a unit value of 12.5
			// removes 20 units. Zero balances, unknown members and a zero unit value leave the
			// figures unchanged.
			DBCom0 = club.DB.Cmd("select cll_member as member_id,                      sum(cll_amount) as amount              from   " + club.DB.Prefix + "ica_liability_ledger where  cll_date<@start_date and                      cll_club=@club                         group by cll_member                           ");
			
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@club", club.ID);
			using (IDataReader reader = DBCom0.ExecuteReader())
			{
				while(reader.Read()) {
					double amount = 0.0;
					
					if (!reader.IsDBNull(reader.GetOrdinal("amount"))) {
						amount = (double) (decimal) reader["amount"];
					}
					int memberId = (int)reader["member_id"];
					if ((amount != 0) && Members.ContainsKey(memberId)) {
						DistMember m = (DistMember)Members[memberId];
						if (startUnitValue != 0) {
							m.StartUnitsPlusAnnounced -= amount / startUnitValue;
							totalStartUnitsPlusAnnounced -= amount / startUnitValue;
						}
					}
				}
			}
			
			// Closing units include rows dated on EndDate. The closing liability query below uses
			// dates before EndDate.
			DBCom0 = club.DB.Cmd("select cul_member,                              sum(cul_units) as units   from " + club.DB.Prefix + "ICA_UNIT_LEDGER    where cul_club =       @club and                    cul_date <=      @end_date              group by cul_member                    ");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			using (IDataReader reader = DBCom0.ExecuteReader())
			{
				while (reader.Read()) {
					double units = ((reader.IsDBNull(reader.GetOrdinal("units")))?0.0:(double) (decimal) reader["units"]);
					
					int memberId = (int)reader["cul_member"];
					
					if (Members.ContainsKey(memberId)) {
						DistMember m = (DistMember)Members[memberId];
						m.EndUnits = m.EndUnitsPlusAnnounced = units;
						totalEndUnits += units;
					}
				}
			}
			// Assigned after the loop, for the same reason as the opening figure.
			totalEndUnitsPlusAnnounced = totalEndUnits;
			
			DBCom0 = club.DB.Cmd("select cll_member as member_id,                      sum(cll_amount) as amount              from   " + club.DB.Prefix + "ica_liability_ledger where  cll_date<@end_date and                        cll_club=@club                         group by cll_member                           ");
			
			club.DB.Param(DBCom0, "@end_date", EndDate);
			club.DB.Param(DBCom0, "@club", club.ID);
			using (IDataReader reader = DBCom0.ExecuteReader())
			{
				while(reader.Read()) {
					double amount = 0.0;
					
					if (!reader.IsDBNull(reader.GetOrdinal("amount"))) {
						amount = (double) (decimal) reader["amount"];
					}
					int memberId = (int)reader["member_id"];
					if ((amount != 0) && Members.ContainsKey(memberId)) {
						DistMember m = (DistMember)Members[memberId];
						if (endUnitValue != 0) {
							m.EndUnitsPlusAnnounced -= amount / endUnitValue;
							totalEndUnitsPlusAnnounced -= amount / endUnitValue;
						}
					}
				}
			}
			
			// Security ledger rows for sales, or with csl_type 1, are joined to the tax lot to get
			// the purchase date. Cost basis and shares are negated, while gain adds the stored
			// cost basis to the sale basis.
			DBCom0 = club.DB.Cmd("select cse_symbol,        cse_name,        ctl_tax_date,        csl_date,        -csl_cost_basis as csl_cost_basis,        csl_sale_basis,        -csl_shares as csl_shares,        csl_cost_basis+csl_sale_basis as gain  FROM (ICA_SECURITY AS S INNER JOIN (ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)   where csl_club =       @club and             csl_date >=      @start_date and         csl_date <       @end_date   and         (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1)  order by csl_date, csl_security, csl_tax_lot");
			club.DB.Param(DBCom0, "@club", club.ID);
			club.DB.Param(DBCom0, "@start_date", StartDate);
			club.DB.Param(DBCom0, "@end_date", EndDate);
			
			double totalShortTermProceeds = 0.0;
			double totalLongTermProceeds = 0.0;
			
			using (IDataReader dataReader = DBCom0.ExecuteReader())
			{
				while(dataReader.Read()) {
                    var symbol = (string)dataReader["cse_symbol"];
					string securityName = (string)dataReader["cse_name"];
					if (securityName.Length > 18) {
						securityName = securityName.Substring(0, 18);
					}
					
					DateTime purchaseDate = (DateTime)dataReader["ctl_tax_date"];
					
					DateTime saleDate = (DateTime)dataReader["csl_date"];
					
					double purchasePrice = ((dataReader.IsDBNull(dataReader.GetOrdinal("csl_cost_basis")))?0.0:(double) (decimal) dataReader["csl_cost_basis"]);
					
					double saleBasis = (double) (decimal) dataReader["csl_sale_basis"];
					
					double shares = (double) (decimal) dataReader["csl_shares"];
					
					// When the database gain is NULL, it is recomputed from the two bases read
					// above.
					double gain = ((dataReader.IsDBNull(dataReader.GetOrdinal("gain")))?saleBasis-purchasePrice:(double) (decimal) dataReader["gain"]);
					
					// Only the two values compared below add a row. Any other returned type drops
					// the sale.
					int gainType = Main.Get_Gain_Type(saleDate, purchaseDate, gain);
					
					// Zero-share lots are skipped even if they carry a gain.
					if (shares != 0) {
						
						if (californiaTaxes) {
							// california reports all gains as long term
							gainType = TAccount.DIST_US_LTCG;
						}
						
						if (gainType == TAccount.DIST_US_STCG) {
							SchedD.addStcgRecord(securityName, purchaseDate.ToShortDateString(), saleDate.ToShortDateString(),
							                     Format.Financial(saleBasis), Format.Financial(purchasePrice), Format.Financial(gain));
							// These totals add up gains, not sale proceeds. They become stcg_all
							// and ltcg_all.
							totalShortTermProceeds += gain;
						} else if (gainType == TAccount.DIST_US_LTCG) {
							SchedD.addLtcgRecord(securityName, purchaseDate.ToShortDateString(), saleDate.ToShortDateString(),
							                     Format.Financial(saleBasis), Format.Financial(purchasePrice), Format.Financial(gain));
							totalLongTermProceeds += gain;
						}
					}
				}
			}
			
			if (!californiaTaxes) {
				// When a list has more than four entries, three blank rows and a "See attachment"
				// row carrying the total are added with the extra 0 argument, followed by a blank
				// row and a TOTAL row without it.
				if (SchedD.stcgRecords.Count > 4) {
					SchedD.addStcgRecord("", "", "", "", "", "", 0);
					SchedD.addStcgRecord("", "", "", "", "", "", 0);
					SchedD.addStcgRecord("", "", "", "", "", "", 0);
					SchedD.addStcgRecord("See", "attachment", "", "", "",
					                     Format.Financial(totalShortTermProceeds), 0);
					
					SchedD.addStcgRecord("", "", "", "", "", "");
					SchedD.addStcgRecord("TOTAL", "", "", "", "",
					                     Format.Financial(totalShortTermProceeds));
				}
				
				if (SchedD.ltcgRecords.Count > 4) {
					SchedD.addLtcgRecord("", "", "", "", "", "", 0);
					SchedD.addLtcgRecord("", "", "", "", "", "", 0);
					SchedD.addLtcgRecord("", "", "", "", "", "", 0);
					SchedD.addLtcgRecord("See", "attachment", "", "", "",
					                     Format.Financial(totalLongTermProceeds), 0);
					
					SchedD.addLtcgRecord("", "", "", "", "", "");
					SchedD.addLtcgRecord("TOTAL", "", "", "", "",
					                     Format.Financial(totalLongTermProceeds));
				}
				
				// In the federal case, capital gain distributions go into the long-term total.
				SchedD.ltcg_all = Format.Financial(totalLongTermProceeds + cashDist);
				
			} else {
				// In the California case, ltcg_all holds sales only, and the distributions go into
				// gains_all instead.
				SchedD.ltcg_all = Format.Financial(totalLongTermProceeds);
				SchedD.gains_all = Format.Financial(totalLongTermProceeds + cashDist);
				// Unlike the federal case, a TOTAL row is added as soon as there is one long-term
				// record.
				if (SchedD.ltcgRecords.Count > 0) {
					SchedD.addLtcgRecord("", "", "", "", "", "");
					SchedD.addLtcgRecord("TOTAL", "", "", "", "", Format.Financial(totalLongTermProceeds));
				}
			}
			
			// Both figures are set the same way whatever the californiaTaxes flag is.
			SchedD.stcg_all = Format.Financial(totalShortTermProceeds);
			SchedD.gain_dis = Format.Financial(cashDist);
			
			// Withdrawal-by-value transactions for the club, with no date filter. The left join
			// gives a NULL cll_date when no liability ledger row is linked.
			DBCom0 = club.DB.Cmd("SELECT cll_date,                                         ctx_date,                                         cwd_payment_transaction,                          cwd_member                                  FROM (ICA_TRANSACTION AS T LEFT JOIN ICA_LIABILITY_LEDGER AS LL ON (T.ctx_id = LL.cll_transaction) AND (T.ctx_date = LL.cll_date) AND (T.ctx_club = LL.cll_club)) INNER JOIN ICA_WITHDRAWAL AS W ON (T.ctx_id = W.cwd_transaction) AND (T.ctx_date = W.cwd_date) AND (T.ctx_club = W.cwd_club)  WHERE (T.ctx_club =      @club) AND                          (T.ctx_type = " + TAccount.WITHDRAWAL_VALUE + ")"
			                         );
			club.DB.Param(DBCom0, "@club", club.ID);
			using (IDataReader withdrawalReader = DBCom0.ExecuteReader())
			{
				while(withdrawalReader.Read()) {
					DateTime ctx_date = (DateTime)withdrawalReader["ctx_date"];
					int memberId = (int)withdrawalReader["cwd_member"];
					
					DateTime realDate = ctx_date;
					bool paymentFlag = false;
					
					// When a liability row is linked, its date replaces the transaction date and
					// marks the withdrawal as having a payment entry.
					if (!withdrawalReader.IsDBNull(withdrawalReader.GetOrdinal("cll_date"))) {
						realDate = (DateTime)withdrawalReader["cll_date"];
						paymentFlag = true;
					}
					
					// Withdrawn is cleared for a known member when the withdrawal has no liability
					// row, or when the transaction falls in StartDate's year and its liability
					// entry is in another year. This loop never sets Withdrawn to true.
					if (Members.ContainsKey(memberId) && (((ctx_date.Year == StartDate.Year) && (realDate.Year != ctx_date.Year)) || (paymentFlag == false))) {
						((DistMember)Members[memberId]).Withdrawn = false;
					}
				}
			}
		}
	}
}
