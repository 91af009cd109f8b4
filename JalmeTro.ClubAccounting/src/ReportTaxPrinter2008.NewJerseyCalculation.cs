/*
 * Builds one C1065NJ return and one CK1_NJ per member. It draws on club distribution totals,
 * caller-supplied strings and queries on the unit and security ledgers. Club-level lines are
 * computed first. When Final is set and both the disband-vote and final-withdrawal dates fall in
 * StartDate's year, the gains from sales between the vote date and EndDate are summed per sale
 * date into saleData. Each member's K1 then gets a share of those gains in proportion to units
 * held up to each sale date, plus a share of the hedge gain by units held before the vote. A fee
 * section and a scan line ending in a weighted check digit are built last.
 */
using System;
using System.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting {
public partial class ReportTaxPrinter2008: Report {

	/// <summary>
	/// InterestUS, InterestNJ, Gain, Payment and GainAfterVote arrive as strings and go through
	/// double.TryParse, so an empty or unparsable value counts as 0. The residents table maps a
	/// member id to "1", "2" or any other code. The ssnmembers table supplies an SSN only where the
	/// member's own SSN is empty.
	/// </summary>
	public void CalculateReportNJ(
		string ClubName,
		string EIN,
		string Street,
		string City,
		string State,
		string Zip,
		System.DateTime ClubStartDate,
		int PartnershipType,
		bool Amended,
		bool Final,
		bool Initial,
		bool Hedge,
		string InterestUS,
		string InterestNJ,	
		string Gain,
		string Payment,
		string DisbandVote,
		string FinalWithdrawal,
		string GainAfterVote,
		Hashtable ssnmembers,
		Hashtable residents,
		out C1065NJ i1065,
		out ArrayList K1s
		) {

		IDbCommand cmd = null;

		// Keyed by sale date with a summed decimal gain as the value; SortedList keeps the dates
		// ascending. It stays empty unless the schedule branch below runs, and then every member's
		// sold share is zero.
		SortedList saleData = new SortedList();


		if (!Final) {
			// Blanking these makes the date parses below fail and hedgeGain stay 0, so they can
			// only take effect on a final return.
			DisbandVote = FinalWithdrawal = GainAfterVote = "";
		}

		C1065 c1065 = new C1065();
		CSchedD cSchedD = new CSchedD();

		Load(c1065, cSchedD);

		double taxFreeDistInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
		double taxFreeDistExemptDiv =
			GetDistributionTotal(TAccount.DIST_DIVIDEND) +
			GetDistributionTotal(TAccount.DIST_MMDIVIDEND);

		double capGainST = GetDistributionTotal(TAccount.DIST_US_STCG);
		double capGainLT = GetDistributionTotal(TAccount.DIST_US_LTCG);
		double capGain5YR = GetDistributionTotal(TAccount.DIST_US_5YCG);



		double otherIncome = GetDistributionTotal(TAccount.DIST_INCOME);

		double textIncome = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);

		DateTime sellStartDate = new DateTime(2009,1,1);
		DateTime ssellStartDate = new DateTime(2009,1,1);
		double hedgeGain = 0;


		// A failed TryParse sets the result to DateTime.MinValue (year 1), and the year check
		// swaps that for 1 January 2009. The same holds for the second date below.
		DateTime.TryParse(DisbandVote, out sellStartDate);
		if (sellStartDate.Year < 1800) {
			sellStartDate = new DateTime(2009,1,1);
		}

		DateTime.TryParse(FinalWithdrawal, out ssellStartDate);
		if (ssellStartDate.Year < 1800) {
			ssellStartDate = new DateTime(2009,1,1);
		}


		double.TryParse(GainAfterVote, out hedgeGain);		

		i1065 = new C1065NJ();
		i1065.club_name = ClubName;
		i1065.club_address = Street;
		i1065.club_city = City;
		i1065.club_state = State;
		i1065.club_zip = Zip;
		i1065.club_ein = EIN ;

		i1065.club_start_date = ClubStartDate.ToShortDateString();
		// A code of "1" counts as resident and "2" as "with". Anything else, including an empty
		// string, counts as "without", so the three counts always add up to residents.Count.
		foreach (string residency in residents.Values) {
			if (residency == "1") {
				i1065.num_res ++;
			} else if (residency == "2") {
				i1065.num_with ++;
			} else {
				i1065.num_without ++;
			}
		}

		i1065.c2 = Final;
		i1065.c6 = true;
		i1065.c5 = Hedge;
		i1065.c3 = Amended;

		i1065.c7 = PartnershipType == 1;
		i1065.c8 = PartnershipType == 2;
		i1065.c9 = PartnershipType == 3;
		i1065.c10 = PartnershipType == 4;

		i1065.c1 = Initial;

		// With exactly 10 members, online is set but c4 is not.
		i1065.c4 = Members.Keys.Count > 10;
		i1065.online = Members.Keys.Count > 9;


		i1065.line5 = taxFreeDistInterest.ToString("0.00");
		i1065.line6 = taxFreeDistExemptDiv.ToString("0.00");
		// This is the plain sum of the three capital gain totals. It is overwritten with
		// schL_line8f when the schedule branch runs.
		i1065.line8 = (capGainST + capGainLT + capGain5YR).ToString("0.00"); 



		if (Final && sellStartDate.Year > 1800) {
			i1065.schL_c1 = (sellStartDate.Year == StartDate.Year);
			i1065.schL_c2 = (ssellStartDate.Year == StartDate.Year);

			if (i1065.schL_c1)
			{
				i1065.schL_c1_date_1 = sellStartDate.Month.ToString();
				i1065.schL_c1_date_2 = sellStartDate.Day.ToString();
				i1065.schL_c1_date_3 = sellStartDate.Year.ToString();
			}
			if (i1065.schL_c2)
			{
				i1065.schL_c2_date_1 = ssellStartDate.Month.ToString();
				i1065.schL_c2_date_2 = ssellStartDate.Day.ToString();
				i1065.schL_c2_date_3 = ssellStartDate.Year.ToString();
			}

			if (i1065.schL_c1 && i1065.schL_c2) {
				i1065.schL_line5a = taxFreeDistInterest;
				i1065.schL_line6a = taxFreeDistExemptDiv;
	
				i1065.schL_line8a = capGainST + capGainLT + capGain5YR;
				i1065.schL_line8b = 0;

				// This selects security-ledger rows of sell transactions, or rows with csl_type 1,
				// from the vote date up to but not including EndDate. The gain column adds the raw
				// cost and sale basis columns, while the returned cost basis and shares are
				// sign-flipped.
				cmd = club.DB.Cmd("select cse_symbol,        "
					+ "cse_name,        "
					+ "ctl_tax_date,        "
					+ "csl_date as TransationDate,        "
					+ "-csl_cost_basis as csl_cost_basis,        "
					+ "csl_sale_basis,        "
					+ "-csl_shares as csl_shares,        "
					+ "csl_cost_basis+csl_sale_basis as gain  "
					+ "FROM (" + club.DB.Prefix + "ICA_SECURITY AS S INNER JOIN "
					+ "(" + club.DB.Prefix + "ICA_TRANSACTION AS T INNER JOIN "
					+ club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND "
					+ "(T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON "
					+ "(S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) "
					+ "INNER JOIN " + club.DB.Prefix + "ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)   "
					+ "where csl_club =       @club and             "
					+ "csl_date >=      @start_date and         "
					+ "csl_date <       @end_date   and         "
					+ "(ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1)  " 
					+ "order by csl_date, csl_security, csl_tax_lot");
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@start_date", sellStartDate);
				club.DB.Param(cmd, "@end_date", EndDate);
				using (IDataReader dr = cmd.ExecuteReader()) {

					while (dr.Read()) {
						decimal gain = (decimal)dr["gain"];
						DateTime dt = (DateTime)dr["TransationDate"];
						if (!saleData.ContainsKey(dt)) {
							saleData[dt] = new decimal(0);
						}
						// Gains on the same date add together. For example, two sales on one day
						// with gains of 100 and -40 store 60 under that date, and both also go
						// into schL_line8b.
						saleData[dt] = (decimal)saleData[dt] + gain;
						i1065.schL_line8b += (double)gain;
					}
				}

				
				// The hedge gain enters as a negative. For example, GainAfterVote "300" gives 8c =
				// -300, and 8d = 8b - 300.
				i1065.schL_line8c = -hedgeGain;
				i1065.schL_line8d = i1065.schL_line8b + i1065.schL_line8c;
				i1065.schL_line8f = i1065.schL_line8a - i1065.schL_line8b;

				i1065.line8 = i1065.schL_line8f.ToString("0.00");


				i1065.schL_line10f = i1065.schL_line10a = otherIncome;
				i1065.schL_line11f = i1065.schL_line11a = textIncome;
				
				i1065.schL_line12d = i1065.schL_line8d;
			}

		}
		
		i1065.line10 = otherIncome.ToString("0.00");
		i1065.line11 = textIncome.ToString("0.00");

		// This is the sum of all distribution totals less the sale gains gathered above, which are
		// 0 when the schedule branch did not run.
		i1065.line12 = (taxFreeDistInterest + taxFreeDistExemptDiv + capGainST + capGainLT + capGain5YR + otherIncome + textIncome - i1065.schL_line8b).ToString("0.00"); 

		double gainDouble = 0;
		double.TryParse(Gain, out gainDouble);

		double interestUSDouble = 0;
		double.TryParse(InterestUS, out interestUSDouble);

		double interestNJDouble = 0;
		double.TryParse(InterestNJ, out interestNJDouble);


		i1065.interest_us = interestUSDouble.ToString("0.00");
		i1065.interest_nj = interestNJDouble.ToString("0.00");


		if (gainDouble < 0) {
			i1065.line13b = (-gainDouble).ToString("0.00");
		}
		i1065.line13c = i1065.line13b;

		i1065.line14 = (taxFreeDistInterest + taxFreeDistExemptDiv + capGainST + capGainLT + capGain5YR + otherIncome + textIncome - i1065.schL_line8b + (gainDouble<0?-gainDouble:0)).ToString("0.00"); 

		double line14 = 0;
		double.TryParse(i1065.line14, out line14);
		
		if (gainDouble > 0) {
			i1065.line15g = gainDouble.ToString("0.00");
		}

		i1065.line15h = (interestUSDouble + interestNJDouble + (gainDouble > 0? 
		                                                        gainDouble : 0)
		                 ).ToString("0.00"); 

		double line15h = 0;
		double.TryParse(i1065.line15h, out line15h);

		i1065.line16 = (line14 - line15h).ToString("0.00");

		i1065.line16b = "0.00";
		i1065.line19 = i1065.line16;
		i1065.line19b = "0.00";
		i1065.line21 = i1065.line16;
		i1065.line21b = "0.00";

		Hashtable homeTradingDates = new Hashtable();
		Hashtable memberTradingDates = new Hashtable();
			
		// Determining total units on trading date
		if (Final && sellStartDate.Year > 1800) {
			// This reads every unit-ledger row of the club with no date filter and sums units per
			// date and member. The key is the short date string, an underscore and the member id,
			// and the per-member loop splits it back apart.
			cmd = club.DB.Cmd("select cul_member,                                   "
					+ "cul_units as units,                           "
					+ "cul_date                                 "
					+ "from " + club.DB.Prefix + "ICA_UNIT_LEDGER    "
					+ "where cul_club =       @club            ");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader dr = cmd.ExecuteReader()) {

				while (dr.Read()) {
					decimal units = dr.IsDBNull(dr.GetOrdinal("units")) ? new decimal(0) :(decimal)dr["units"];
					int member = (int)dr["cul_member"];
					DateTime d = (DateTime)dr["cul_date"];
					string key = d.ToShortDateString() + "_" + member;
					if (!memberTradingDates.ContainsKey(key)) {
						memberTradingDates[key] = new decimal(0);
					}
					memberTradingDates[key] = (decimal)memberTradingDates[key] + units;
				}
			}

			// This gives each member's unit balance from before the vote date. The balances are
			// used later to prorate the hedge gain.
			cmd = club.DB.Cmd("select cul_member,                                   "
					+ "sum(cul_units) as units                     "
					+ "from " + club.DB.Prefix + "ICA_UNIT_LEDGER    "
					+ "where cul_club =       @club  and                  "
					+ "cul_date <      @start_date             "
					+ "group by cul_member                    ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", sellStartDate);
			using (IDataReader dr = cmd.ExecuteReader()) {

				while (dr.Read()) {
					decimal units = dr.IsDBNull(dr.GetOrdinal("units")) ? new decimal(0) :(decimal)dr["units"];
					int member = (int)dr["cul_member"];
					homeTradingDates[member] = units;
				}
			}
		}

			K1s = new ArrayList();

			i1065.schL_c3 = Final;


			foreach (int memId in Members.Keys) {
				DistMember m = (DistMember)Members[memId];
				CK1_NJ k1 = new CK1_NJ();
				decimal totalMemberSold = 0;

				// For each sale date, only ledger entries dated on or before it count. The
				// member's gain share is the sale-day gain times the member's units over all
				// units. For example, a 1000 gain with 30 of 120 units adds 250.
				foreach (DateTime d in saleData.Keys) {

					decimal sold = 0;
					decimal dateTotal = 0;
					foreach (string dateKey in memberTradingDates.Keys) {
						string[] parts = dateKey.Split('_');
						if (parts.Length >= 2) {
							// DateTime.Parse reads back a string that ToShortDateString wrote, so
							// it depends on the same current culture being used for both.
							DateTime dDate = DateTime.Parse(parts[0]);
							int dMemId = int.Parse(parts[1]);
							if (dDate > d) {
								continue;
							}
							if (memId == dMemId) {
								sold += (decimal)memberTradingDates[dateKey];
							}
							dateTotal += (decimal)memberTradingDates[dateKey];
						}
					}

					if (dateTotal != new decimal(0)) {

						totalMemberSold += (decimal)saleData[d] * sold / dateTotal;
					}
				}

				double startUnits = totalStartUnits;
				double endUnits =  totalEndUnits;
				// Totals below 0.003 are treated as zero, so a club with near-zero end units
				// reports 0% rather than inflated percentages.
				if (endUnits < .003) {
					endUnits = 0;
				}

				double startUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
				double endUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
				if (endUnitsPlusAnnounced < .003) {
					endUnitsPlusAnnounced = 0;
				}

				double startPercent = startUnits != 0 ? 100 * m.StartUnits / startUnits : 0;
				double endPercent = endUnits != 0 ? 100 * m.EndUnits / endUnits : 0;

				double startPercentPlusAnnounced = startUnitsPlusAnnounced != 0 ? 100 * m.StartUnitsPlusAnnounced / startUnitsPlusAnnounced : 0;
				double endPercentPlusAnnounced = endUnitsPlusAnnounced != 0 ? 100 * m.EndUnitsPlusAnnounced / endUnitsPlusAnnounced : 0;

				cmd = club.DB.Cmd(
					" SELECT min(cul_date) AS StartDate "
					+" FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER "
					+" WHERE (cul_member =  @member)" 
					+" AND        (cul_club   =  @club) " 
					);
				club.DB.Param(cmd, "@member", memId);
				club.DB.Param(cmd, "@club", club.ID);
				using (IDataReader dr = cmd.ExecuteReader()) {
					// A member with no unit-ledger rows gets a null minimum, which leaves
					// k1.start_date at its default.
					if (dr.Read() && !dr.IsDBNull(dr.GetOrdinal("StartDate"))) {
						k1.start_date = (DateTime)dr["StartDate"];
					}
				}



				// Only code "1" maps to RI. Every other code, and any member missing from
				// residents, maps to NR.
				if (residents.ContainsKey(memId)) {
					string residency = residents[memId].ToString();
					switch (residency){
						case "1": 						k1.res_status = "RI"; break;
						case "2": 						k1.res_status = "NR"; break;
						case "3": 						k1.res_status = "NR"; break;
						default: 						k1.res_status = "NR"; break;
					}
				} else {
					k1.res_status = "NR";
				}
				
				// This is set when both end percentages round to zero at two decimals, meaning the
				// member holds nothing at period end.
				k1.c1 = Math.Round(endPercent,2) == 0 && Math.Round(endPercentPlusAnnounced,2) == 0;
				
					
				k1.c2 = Hedge;
				k1.c3 = Amended;
				
				k1.name = m.FirstName + " " + m.LastName;
				
				k1.ssn = m.SSN;
				if (k1.ssn == "" && ssnmembers.ContainsKey(memId)) {
					k1.ssn = (string) ssnmembers[memId];
				}
				
				k1.address = m.Street1 + " " + m.Street2;
				k1.state = m.State;
				k1.city = m.City;
				k1.zip = m.Zip;
					
				k1.club_ein = i1065.club_ein;
				k1.club_name = i1065.club_name;
				k1.club_address = i1065.club_address;
				k1.club_city = i1065.club_city;
				k1.club_state = i1065.club_state;
				k1.club_zip = i1065.club_zip;

				
				k1.d1_1 = startPercent.ToString("0.00");
				k1.d1_2 = endPercent.ToString("0.00");
					
				k1.d2_1 = startPercent.ToString("0.00");
				k1.d2_2 = endPercent.ToString("0.00");
					
				k1.d3_1 = startPercentPlusAnnounced.ToString("0.00");
				k1.d3_2 = endPercentPlusAnnounced.ToString("0.00");
					

				double memberTaxFreeDistInterest = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
				double memberTaxFreeDistExemptDiv = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) +
					GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);

				double memberCapGainST = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
				double memberCapGainLT = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
				double memberCapGain5YR = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);

				double memberOtherIncome = GetMemberAllocation(memId, TAccount.DIST_INCOME);

				double memberTextIncome = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);

				double memberTotal = memberTaxFreeDistInterest + memberTaxFreeDistExemptDiv +
					memberCapGainST + memberCapGainLT + memberCapGain5YR +
					memberOtherIncome + memberTextIncome;
				
		
				// Each fraction falls back to the member's end percentage when the matching club
				// total is zero. Otherwise it is the member's allocation over the club total,
				// which keeps the division from being by zero.
				double percentage = endPercent / 100;

				double longFraction = percentage;
				double otherFraction = percentage;
				double textFraction = percentage;

				if (capGainST+capGainLT+capGain5YR!= 0) {
					longFraction = (memberCapGainST+memberCapGainLT + memberCapGain5YR)/(
						capGainST+capGainLT+capGain5YR);
				}
				if (taxFreeDistInterest+taxFreeDistExemptDiv!= 0) {
					otherFraction = (memberTaxFreeDistInterest+memberTaxFreeDistExemptDiv)/(taxFreeDistInterest+taxFreeDistExemptDiv);
				}
				if (textIncome!= 0) { 
					textFraction = memberTextIncome/textIncome;
				}


				double g13b = 0;
				double.TryParse(i1065.line13b, out g13b);

				double g15g = 0;
				double.TryParse(i1065.line15g, out g15g);

				// The loss is added back and the interest and gain adjustments are taken out, each
				// scaled by its fraction. For example, memberTotal 500, InterestUS 100 at
				// otherFraction 0.25 and all else zero gives 475.
				double dist = memberTotal + g13b * longFraction - interestUSDouble * otherFraction - 
					interestNJDouble * textFraction -  g15g * longFraction;

				k1.line1 = dist.ToString("0.00");
				k1.line1b = "";

				k1.line4 = k1.line1;
				k1.line4b = "";

				decimal homeBalance = homeTradingDates.ContainsKey(memId) ? (decimal)homeTradingDates[memId] : 0;
				decimal total = 0;

				foreach (int mId in homeTradingDates.Keys) {
					total += (decimal)homeTradingDates[mId];
				}

				// The hedge amount in schL_line8c is prorated by pre-vote units. For example, 8c =
				// -300 with 40 of 200 units adds -60 to the member's sale share.
				k1.line6 = (totalMemberSold + (total != 0 ? (decimal)i1065.schL_line8c * homeBalance / total : 0)).ToString("0.00");
				k1.memId = memId;
				K1s.Add(k1);
			}

				// This is the club value at the day before EndDate, as total units times unit
				// value. Under both thresholds the fee counts below become zero.
				double totalUnits = 
					AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1)) * 
					AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);

				bool useSmallPaper = totalUnits < 278900 && totalUnits/(K1s.Count) < 39100;
				string ein = EIN;
				// With the separators removed, a nine-character EIN is shown as "123 - 456 - 789 /
				// 000". For the scan band the EIN is cut or right-padded with zeros to nine
				// characters, so "12-345" becomes "123450000".
				ein = ein.Replace("-","");
				ein = ein.Replace("/","");
				ein = ein.Replace(".","");
				string einScanBand = ein;
				if (ein.Length == 9) {
					ein = ein.Substring(0,3) + " - " + ein.Substring(3,3) + " - " + ein.Substring(6,3); 
				}
				ein += " / 000";
				if (einScanBand.Length > 9) {
					einScanBand = einScanBand.Substring(0,9);
				}
				if (einScanBand.Length < 9) {
					int einLen = einScanBand.Length;
					for (int x = 0; x < 9-einLen; x++) {
						einScanBand += "0";
					}
				}

				// Names shorter than four characters are kept whole, so the scan line length
				// varies with the club name.
				string clubNameScanBand = i1065.club_name;
				if (clubNameScanBand.Length > 4) {
					clubNameScanBand = clubNameScanBand.Substring(0,4);
				}

				i1065.p100_amended = Amended;
				i1065.p100_vendor_id = "1248";
				i1065.p100_num_res = useSmallPaper?0:i1065.num_res;
				i1065.p100_num_with = useSmallPaper?0:i1065.num_with;
				i1065.p100_num_without = useSmallPaper?0:i1065.num_without;
				i1065.p100_corporate_factor = 0;
				i1065.p100_money_res = 150 * i1065.p100_num_res;
				i1065.p100_money_with = 150 * i1065.p100_num_with;
				// The corporate factor is 0, so the "without" members add nothing to the fee. For
				// example, 3 resident and 2 "with" members give 450 + 300 = 750.
				i1065.p100_money_without = 150 * i1065.p100_num_without * i1065.p100_corporate_factor;
				i1065.p100_total_fee = i1065.p100_money_res + 
					i1065.p100_money_with +
					i1065.p100_money_without;
				i1065.p100_ein = EIN;
				i1065.p100_club_name = i1065.club_name;
				i1065.p100_club_address = i1065.club_address;
				i1065.p100_club_city = i1065.club_city;
				i1065.p100_club_state = i1065.club_state;
				i1065.p100_club_zip = i1065.club_zip;
				i1065.p100_line1 =  i1065.p100_total_fee;
				i1065.p100_line2 =  (Final?0:(i1065.p100_line1 /2));
				i1065.p100_line3 =  0;
				i1065.p100_line4 =  0;
				i1065.p100_line5 =  i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 +
					i1065.p100_line4;
				i1065.p100_line6 =  0;

				double paymentAmt = 0;
				double.TryParse(Payment, out paymentAmt);

				i1065.p100_line7 =  paymentAmt;

				double line8 = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7 ;
				i1065.p100_line8 =  (line8 > 0? line8 : 0);
				i1065.p100_line9 =  (line8 < 0? -line8 : 0);
				i1065.p100_refund =  (line8 < 0? -line8 : 0);
				// The amount due is rounded to whole units, scaled by 100 and left-padded to ten
				// digits. For example, 150.4 becomes "0000015000".
				string scanCheck = (Math.Round(i1065.p100_line8)*100).ToString("0");
				int len = scanCheck.Length;
				if (scanCheck.Length < 10) {
					for (int x = 0; x < (10-len); x++) {
						scanCheck = "0" + scanCheck;	
					}
				}
				i1065.p100_scanband_line = "02352" + einScanBand + "000" + clubNameScanBand + "061205" + scanCheck;
				int checkTotal = 0;
				int[] mult =  { 1,3,7, 1,3,7, 1,3,7, 1,3,7, 1,3,7, 1,3,7,       1,3,7, 1,3,7, 1,3,7, 1,3,7,       1,3,7, 1,3,7, 1,3};
				// Uppercasing lets the letter switch cover lowercase name characters. Any other
				// character, such as a space, scores 0 but still uses up a weight position.
				i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();

				int scanIdx = 0;
				foreach (char c in i1065.p100_scanband_line) {
					int x = 0; 
					if (c >= '0' && c <= '9' ) {
						x = int.Parse(c.ToString());
					} else 
					switch (c) {
						case 'A': x = 1; break;
						case 'B': x = 2; break;
						case 'C': x = 3; break;
						case 'D': x = 4; break;
						case 'E': x = 5; break;
						case 'F': x = 6; break;
						case 'G': x = 7; break;
						case 'H': x = 8; break;
						case 'I': x = 9; break;
						case 'J': x = 1; break;
						case 'K': x = 2; break;
						case 'L': x = 3; break;
						case 'M': x = 4; break;
						case 'N': x = 5; break;
						case 'O': x = 6; break;
						case 'P': x = 7; break;
						case 'Q': x = 8; break;
						case 'R': x = 9; break;
						case 'S': x = 2; break;
						case 'T': x = 3; break;
						case 'U': x = 4; break;
						case 'V': x = 5; break;
						case 'W': x = 6; break;
						case 'X': x = 7; break;
						case 'Y': x = 8; break;
						case 'Z': x = 9; break;
					}
					checkTotal += x * mult[scanIdx];
					scanIdx++;
				}

				// The remainder is checkTotal mod 10, worked out in floating point and rounded
				// back to a whole digit. The value 10 minus the remainder, taken mod 10, is then
				// inserted after the first 17 characters of the scan line. For example, a
				// checkTotal of 123 gives a remainder of 3, so "7" is inserted.
				int remainder = (int)Math.Round(((checkTotal /10.0)-Math.Floor(checkTotal/10.0)) * 10.0 ,0);
				// The first 17 characters are the five-character prefix, the nine EIN digits and
				// three zeros. The check digit therefore sits between those zeros and the club
				// name.
				i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0,17) + ((10-remainder)%10) + i1065.p100_scanband_line.Substring(17);
			}
		}
	}
