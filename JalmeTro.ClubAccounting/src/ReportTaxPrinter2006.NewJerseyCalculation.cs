/*
 * Builds a partnership return object and one per-member schedule from the report's distribution
 * totals and member allocations, then works out a filing-fee voucher whose scan line ends with a
 * check digit. CalculateReportNJ calls Load, reads club totals through GetDistributionTotal and
 * per-member amounts through GetMemberAllocation, and uses the unit totals and Members table held
 * on the report. It also queries the unit ledger for each member's first date and returns both
 * results through out parameters. Most form amounts are kept as strings formatted to two decimals,
 * and several are parsed back so that later lines use the rounded figure. getK1_NJ, get1065_NJ and
 * AlreadyGenerated_NJ only read rows already stored for the current club; nothing in this file
 * writes those rows.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		/// <summary>
		/// residents maps member ids to status strings and ssnmembers maps member ids to SSN
		/// strings. Gain, InterestUS, InterestNJ and Payment go through double.TryParse, so blank
		/// or unparsable text counts as zero.
		/// </summary>
		public void CalculateReportNJ(string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool Hedge, string InterestUS, string InterestNJ, string Gain, string Payment, Hashtable ssnmembers, Hashtable residents, out C1065NJ i1065, out ArrayList K1s)
		{
            C1065 i1065f = new C1065();
            CSchedD scheduleD = new CSchedD();
            Load(i1065f, scheduleD);
			// Calculo todo en funcion de totales
			double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			// Regular and money-market dividends are combined here, and the same pairing is used
			// per member below, so each member's ratio lines up with the club total.
			double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double qdividends = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			
			double stcgus = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcgus = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double stcgus2 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double ltcgus2 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double ltcgus3 = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double donations = GetDistributionTotal(TAccount.DIST_CHARITY);
			double income = GetDistributionTotal(TAccount.DIST_INCOME);
			double expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double foreigntax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double taxfreeint = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double deductnodeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double partnerships = totalDistributed - deductnodeduct - taxfreeint;			
			
			i1065 = new C1065NJ();

			// Club info
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.club_ein = EIN;
			i1065.club_start_date = ClubStartDate.ToShortDateString();

			// The counts come from every entry in residents, not only current Members. "1" counts
			// as resident, "2" as with, and every other value, including "3", as without. Each
			// value must be a string, or the foreach cast throws InvalidCastException.
			foreach (string est in residents.Values)
			{
				if (est == "1")
					i1065.num_res++;
				else if (est == "2")
					i1065.num_with++;
				else
					i1065.num_without++;
			}

			i1065.c1 = Initial;
			i1065.c2 = Final;
			i1065.c3 = Amended;
			// c4 and online use different thresholds on member count: 11 or more members sets c4,
			// while 10 or more sets online.
			i1065.c4 = Members.Keys.Count > 10;
			i1065.c5 = Hedge;
			i1065.c6 = true;
			// Each PartnershipType from 1 to 4 sets exactly one of c7 to c10; any other value
			// leaves all four false.
			i1065.c7 = PartnershipType == 1;
			i1065.c8 = PartnershipType == 2;
			i1065.c9 = PartnershipType == 3;
			i1065.c10 = PartnershipType == 4;
			i1065.online = Members.Keys.Count > 9;
						
			i1065.line5 = interest.ToString("0.00");
			i1065.line6 = dividends.ToString("0.00");
			i1065.line8 = (stcgus + ltcgus + ltcgus3).ToString("0.00");
			i1065.line10 = income.ToString("0.00");
			i1065.line11 = taxfreeint.ToString("0.00");
			// line12 sums interest, dividends, the three US gain categories stcgus, ltcgus and
			// ltcgus3, other income and tax-free interest.
			i1065.line12 = (interest + dividends + stcgus +ltcgus + ltcgus3 + income + taxfreeint).ToString("0.00");
			
			double gain = 0;
			// TryParse leaves gain at 0 on failure, and a zero gain fills neither line13b nor
			// line15g.
			double.TryParse(Gain, out gain);
	
			double interestus = 0;
			double.TryParse(InterestUS, out interestus);
			double interestnj = 0;
			double.TryParse(InterestNJ, out interestnj);
			i1065.interest_us = interestus.ToString("0.00");
			i1065.interest_nj = interestnj.ToString("0.00");

			// A negative Gain goes on line13b as a positive amount and is added into line14, while
			// a positive Gain goes to line15g and is subtracted through line15h. Example: totals
			// 1000, Gain "-200", InterestUS "50", InterestNJ "30" give line14 1200.00, line15h
			// 80.00, line16 1120.00.
			if (gain < 0)
				i1065.line13b = (-gain).ToString("0.00");
			// line13c copies line13b even when that line was never set, so both stay unset by this
			// method when Gain is not negative.
			i1065.line13c = i1065.line13b;
			i1065.line14 = (interest + dividends + stcgus + ltcgus + ltcgus3 + income + taxfreeint + (gain < 0 ? -gain : 0)).ToString("0.00");
			double line14 = 0;
			// Parsing the formatted string back means later lines work from the value rounded to
			// two decimals, not the raw double.
			double.TryParse(i1065.line14, out line14);

			if (gain > 0) i1065.line15g = gain.ToString("0.00");
            i1065.line15h = (interestus + interestnj + (gain > 0 ? gain : 0)).ToString("0.00");
            double line15h = 0;
			double.TryParse(i1065.line15h, out line15h);
			
			i1065.line16 = (line14 - line15h).ToString("0.00");
			i1065.line16b = "0.00";
			// line19 and line21 repeat line16, with their b columns fixed at "0.00".
			i1065.line19 = i1065.line16;
			i1065.line19b = "0.00";
			i1065.line21 = i1065.line16;
            i1065.line21b = "0.00";
            double line21 = 0;
            double.TryParse(i1065.line21, out line21);

			// Claims
			K1s = new ArrayList();
            IDbCommand cmd = null;

			foreach (int id in Members.Keys)
			{
                DistMember dm = (DistMember)Members[id];
				CK1_NJ result = new CK1_NJ();

                // The end totals are copied for each member, and values below 0.003 are forced to
                // zero so that a near-zero leftover gives end shares of 0 instead of a division by
                // a tiny residue. Start totals are not clamped.
                double totalStartUnitsTemp = totalStartUnits;
                double totalEndUnitsTemp = totalEndUnits;
                double totalStartUnitsPlusAnnouncedTemp = totalStartUnitsPlusAnnounced;
                double totalEndUnitsPlusAnnouncedTemp = totalEndUnitsPlusAnnounced;

                if (totalEndUnitsTemp < 0.003)
                    totalEndUnitsTemp = 0;
                if (totalEndUnitsPlusAnnouncedTemp < 0.003)
                    totalEndUnitsPlusAnnouncedTemp = 0;

                // Each share is a percentage of its matching total, or 0 when that total is zero.
                // Example: 25 units out of 200 gives 12.5, written as "12.50".
                double share1 = totalStartUnitsTemp != 0 ? 100 * dm.StartUnits / totalStartUnitsTemp : 0;
                double share2 = totalEndUnitsTemp != 0 ? 100 * dm.EndUnits / totalEndUnitsTemp : 0;
                double share3 = totalStartUnitsPlusAnnouncedTemp != 0 ? 100 * dm.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnouncedTemp : 0;
                double share4 = totalEndUnitsPlusAnnouncedTemp != 0 ? 100 * dm.EndUnitsPlusAnnounced / totalEndUnitsPlusAnnouncedTemp : 0;

                // Finds the member's earliest unit ledger date in this club. MIN returns a single
                // NULL row when there are no entries, so start_date is left unset in that case.
                cmd = club.DB.Cmd(" SELECT min(cul_date) AS StartDate " +
                                  " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
								  " WHERE (cul_member =  @member) AND " +
		                          "       (cul_club   =  @club) ");
                club.DB.Param(cmd, "@member", id);
                club.DB.Param(cmd, "@club", club.ID);

                using (IDataReader cmdMin = cmd.ExecuteReader())
                {
                    if (cmdMin.Read() && !cmdMin.IsDBNull( cmdMin.GetOrdinal( "StartDate" ) ) )
                    {
                        result.start_date = (DateTime)cmdMin["StartDate"];
                    }
                }

				// Members missing from residents, or with any value other than "1" or "2", are
				// reported as "NR".
				if (residents.ContainsKey(id))
				{
					string status = residents[id].ToString();
					switch (status)
					{
						case "1":
							result.res_status = "RI";
							break;
						case "2":
							result.res_status = "PI";
							break;
						case "3":
							result.res_status = "NR";
							break;
						default:
							result.res_status = "NR";
							break;
					}
				}
				else
				{
					result.res_status = "NR";
				}

				// c1 is set when both end shares are zero, which includes end totals clamped to
				// zero above.
				result.c1 = share2 == 0 && share4 == 0;
				result.c2 = Hedge;
				result.c3 = Amended;				
				result.name = dm.FirstName + " " + dm.LastName;
				result.ssn = dm.SSN;
				// The fallback applies only when dm.SSN is the empty string; a null SSN stays
				// null.
				if(result.ssn == "" && ssnmembers.ContainsKey(id))
					result.ssn = (string)ssnmembers[id];
				result.address = dm.Street1 + " " + dm.Street2;
				result.state = dm.State;
				result.city = dm.City;
				result.zip = dm.Zip;
				// The club fields are copied from i1065, so they must be filled in before this
				// loop runs.
				result.club_ein = i1065.club_ein;
				result.club_name = i1065.club_name;
				result.club_address = i1065.club_address;
				result.club_city = i1065.club_city;
				result.club_state = i1065.club_state;
				result.club_zip = i1065.club_zip;
				// d1 and d2 both carry the start and end unit shares, while d3 carries the shares
				// that include announced units.
				result.d1_1 = share1.ToString("0.00");
				result.d1_2 = share2.ToString("0.00");
				result.d2_1 = share1.ToString("0.00");
				result.d2_2 = share2.ToString("0.00");
				result.d3_1 = share3.ToString("0.00");
				result.d3_2 = share4.ToString("0.00");

				// Individuales por claim
				double m_interest = GetMemberAllocation(id, TAccount.DIST_INTEREST);
				double m_dividends = GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
				double m_qdividends = GetMemberAllocation(id, TAccount.DIST_QDIVIDEND);
                double m_stcgus = GetMemberAllocation(id, TAccount.DIST_US_STCG);
                double m_stcgus2 = GetMemberAllocation(id, TAccount.DIST_US_STCG_POST_55);
				double m_ltcgus = GetMemberAllocation(id, TAccount.DIST_US_LTCG);
				double m_ltcgus2 = GetMemberAllocation(id, TAccount.DIST_US_LTCG_POST_55);
				double m_ltcgus3 = GetMemberAllocation(id, TAccount.DIST_US_5YCG);
                double m_income = GetMemberAllocation(id, TAccount.DIST_INCOME);
				double m_donations = GetMemberAllocation(id, TAccount.DIST_CHARITY);
				double m_expenses = GetMemberAllocation(id, TAccount.DIST_EXPENSE);
				double m_foreigntax = GetMemberAllocation(id, TAccount.DIST_FOREIGN_TAX);
                double m_taxfreeint = GetMemberAllocation(id, TAccount.DIST_TAX_FREE_INTEREST);
                double m_expensenodeduct = GetMemberAllocation(id, TAccount.DIST_EXPENSE_NODEDUCT);

                // m_total is the per-member counterpart of line12, built from the same categories.
                double m_total = m_interest + m_dividends + m_stcgus + m_ltcgus + m_ltcgus3 + m_income + m_taxfreeint;

				// Porcentaje de pases ganancias y perdidas					
				double share_extra = share2 / 100;
				double sscgus = share_extra;
				double sltcgus = share_extra;
                double stxint = share_extra;

                if ((stcgus + ltcgus + ltcgus3) != 0) sscgus = (m_stcgus + m_ltcgus + m_ltcgus3) / (stcgus + ltcgus + ltcgus3);
                if ((interest + dividends) != 0) sltcgus = (m_interest + m_dividends) / (interest + dividends);
                if (taxfreeint != 0) stxint = m_taxfreeint / taxfreeint;

                // Calculo de la linea 1
                double c13b = 0;
                // line13b or line15g may be unset; double.TryParse returns false for null and
                // leaves 0, so only the line matching the sign of Gain contributes.
                double.TryParse(i1065.line13b, out c13b);
                double c15g = 0;
                double.TryParse(i1065.line15g, out c15g);

                double f1 = m_total + (c13b * sscgus) - (interestus * sltcgus) - (interestnj * stxint) - (c15g * sscgus);
				
                result.line1 = f1.ToString("0.00");
				result.line1b = "";
				result.line4 = result.line1;
				result.line4b = "";
                result.memId = id;
				K1s.Add(result);
			}
            // The exemption test takes the club's value on the day before EndDate, units times
            // unit value. It checks that value against a total limit and checks the average per
            // schedule built against a per-member limit.
            double val = AccountingBusinessLogic.GetUnits(club, EndDate.AddDays(-1)) * AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), false);
            bool isExempt = val < 278900 && val / K1s.Count < 39100;

			// EIN2 is the display form: separators are stripped, a 9-character value is regrouped
			// as "123 - 456 - 789", and " / 000" is appended; other lengths keep the stripped
			// text. EIN3 is the scan-line form, cut or right-padded with '0' to exactly 9
			// characters, so "12-345" gives "123450000".
			string EIN2 = EIN;
			EIN2 = EIN2.Replace("-", "");
			EIN2 = EIN2.Replace("/", "");
            EIN2 = EIN2.Replace(".", "");

			string EIN3 = EIN2;

			if (EIN2.Length == 9)
				EIN2 = EIN2.Substring(0, 3) + " - " + EIN2.Substring(3, 3) + " - " + EIN2.Substring(6, 3);
			EIN2 += " / 000";

			if (EIN3.Length > 9)
				EIN3 = EIN3.Substring(0, 9);
			if (EIN3.Length < 9)
			{
                int l = EIN3.Length;
				for (int i = 0; i < 9 - l; i++)
					EIN3 += "0";
			}
			
			// first4 takes at most the first four characters of the club name, so a shorter name
			// makes the scan line shorter. It is uppercased together with the rest of the line
			// below.
			string first4 = i1065.club_name;
			if (first4.Length > 4)
				first4 = first4.Substring(0, 4);
			i1065.p100_amended = Amended;
			i1065.p100_vendor_id = "1248";
			// An exempt club reports zero members in every category, which zeroes every fee amount
			// that follows.
			i1065.p100_num_res = (isExempt ? 0 : i1065.num_res);
			i1065.p100_num_with = (isExempt ? 0 : i1065.num_with);
			i1065.p100_num_without = (isExempt ? 0 : i1065.num_without);
			i1065.p100_corporate_factor = 0;
			i1065.p100_money_res = 150 * i1065.p100_num_res;
			i1065.p100_money_with = 150 * i1065.p100_num_with;
			// p100_corporate_factor is set to 0 just above, so this amount is always 0 here.
			i1065.p100_money_without = 150 * i1065.p100_num_without * i1065.p100_corporate_factor;			
			i1065.p100_total_fee = i1065.p100_money_res + i1065.p100_money_with + i1065.p100_money_without;
			i1065.p100_ein = EIN2;
			i1065.p100_club_name = i1065.club_name;
			i1065.p100_club_address = i1065.club_address;
			i1065.p100_club_address2 = i1065.club_city + " " + i1065.club_state + " " + i1065.club_zip;
			i1065.p100_line1 = i1065.p100_total_fee;
			// Unless Final is set, line2 adds half of line1. Example: 3 residents and 2 with, not
			// exempt and not final, give 450 + 300, so line1 is 750, line2 375 and line5 1125; a
			// Payment of "1000" then leaves line8 at 125 and line9 at 0.
			i1065.p100_line2 = Final ? 0 : i1065.p100_line1 / 2;
			i1065.p100_line3 = 0;
			i1065.p100_line4 = 0;
			i1065.p100_line5 = i1065.p100_line1 + i1065.p100_line2 + i1065.p100_line3 + i1065.p100_line4;
			i1065.p100_line6 = 0;
			double m_p100_line7 = 0;
			double.TryParse(Payment, out m_p100_line7);
			i1065.p100_line7 = m_p100_line7;
			double m_p100_line8 = i1065.p100_line5 - i1065.p100_line6 - i1065.p100_line7;
			// The balance is split by sign: line8 holds an amount still due, line9 an overpayment,
			// and p100_refund flags the overpayment case.
			i1065.p100_line8 = m_p100_line8 > 0 ? m_p100_line8 : 0;
			i1065.p100_line9 = m_p100_line8 < 0 ? -m_p100_line8 : 0;
			i1065.p100_refund = m_p100_line8 < 0;

            // Math.Round rounds to whole units with midpoints going to even, so the amount always
            // ends in "00". For example, 125.60 becomes 126, then 12600, padded to "0000012600".
            // Values already ten or more digits long are left as they are.
            double dob = Math.Round(i1065.p100_line8) * 100;
            string val2 = dob.ToString("0");

            int pre = val2.Length;
			if (val2.Length < 10)
			for (int i = 0; i < 10 - pre; i++)
				val2 = "0" + val2;

			i1065.p100_scanband_line = "02352" + EIN3 + "000" + first4 + "061205" + val2;
			int total = 0;

			// The weights repeat 1, 3, 7 and are applied left to right, starting at the first
			// character of the uppercased line.
			int[] rep = { 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3 };
			i1065.p100_scanband_line = i1065.p100_scanband_line.ToUpper();
			int j = 0;
			foreach (char s in i1065.p100_scanband_line)
			{
				int t = 0;
				switch (s)
				{
					case '0':
						t = 0;
						break;
					case '1':
						t = 1;
						break;
					case '2':
						t = 2;
						break;
					case '3':
						t = 3;
						break;
					case '4':
						t = 4;
						break;
					case '5':
						t = 5;
						break;
					case '6':
						t = 6;
						break;
					case '7':
						t = 7;
						break;
					case '8':
						t = 8;
						break;
					case '9':
						t = 9;
						break;
					case 'A':
						t = 1;
						break;
					case 'B':
						t = 2;
						break;
					case 'C':
						t = 3;
						break;
					case 'D':
						t = 4;
						break;
					case 'E':
						t = 5;
						break;
					case 'F':
						t = 6;
						break;
					case 'G':
						t = 7;
						break;
					case 'H':
						t = 8;
						break;
					case 'I':
						t = 9;
						break;
					case 'J':
						t = 1;
						break;
					case 'K':
						t = 2;
						break;
					case 'L':
						t = 3;
						break;
					case 'M':
						t = 4;
						break;
					case 'N':
						t = 5;
						break;
					case 'O':
						t = 6;
						break;
					case 'P':
						t = 7;
						break;
					case 'Q':
						t = 8;
						break;
					case 'R':
						t = 9;
						break;
					case 'S':
						t = 2;
						break;
					case 'T':
						t = 3;
						break;
					case 'U':
						t = 4;
						break;
					case 'V':
						t = 5;
						break;
					case 'W':
						t = 6;
						break;
					case 'X':
						t = 7;
						break;
					case 'Y':
						t = 8;
						break;
					case 'Z':
						t = 9;
						break;
				}
				total += t * rep[j++];
			}
			// residue is total modulo 10 computed with doubles, and rounding removes
			// floating-point error. For example, total 123 gives 12.3 - 12 = 0.3, which times 10
			// rounds to 3.
			int residue = (int)Math.Round(((((double)(total)) / 10) - Math.Floor(((double)(total)) / 10)) * 10, 0);
			// The check digit is 10 minus the residue, taken mod 10, and goes in at position 17,
			// the first character after the prefix and EIN3. A residue of 0 gives a check digit
			// of 0, so the digit is always one character.
			i1065.p100_scanband_line = i1065.p100_scanband_line.Substring(0, 17) + ((10 - residue) % 10).ToString() + i1065.p100_scanband_line.Substring(17);
			
		}

		/// <summary>
		/// Returns the stored schedule row for one member of this club, or a new CK1_NJ with
		/// nothing filled in when no row exists. Only the first matching row is read.
		/// </summary>
		public CK1_NJ getK1_NJ(int MemberID)
		{
			CK1_NJ result = new CK1_NJ();
			IDbCommand cmdMain = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX06_NJ_K1   where tnj2_club =      @club and tnj2_member=@member");
			club.DB.Param(cmdMain, "@club", club.ID);
			club.DB.Param(cmdMain, "@member", MemberID);
			using (IDataReader outerReader = cmdMain.ExecuteReader())
			{
				if (outerReader.Read())
				{
					// Each column is cast directly, so a NULL in any of them makes its cast throw
					// InvalidCastException.
					result.name = (string)outerReader["tnj2_name"];
					result.ssn = (string)outerReader["tnj2_ssn"];
					result.address = (string)outerReader["tnj2_address"];
					result.city = (string)outerReader["tnj2_city"];
					result.state = (string)outerReader["tnj2_state"];
					result.zip = (string)outerReader["tnj2_zip"];
					result.club_name = (string)outerReader["tnj2_club_name"];
					result.club_ein = (string)outerReader["tnj2_club_ein"];
					result.club_address = (string)outerReader["tnj2_club_address"];
					result.club_city = (string)outerReader["tnj2_club_city"];
					result.club_state = (string)outerReader["tnj2_club_state"];
					result.club_zip = (string)outerReader["tnj2_club_zip"];
					result.res_status = (string)outerReader["tnj2_res_status"];
					result.start_date = (DateTime)outerReader["tnj2_start_date"];
					result.d1_1 = (string)outerReader["tnj2_d1_1"];
					result.d1_2 = (string)outerReader["tnj2_d1_2"];
					result.d2_1 = (string)outerReader["tnj2_d2_1"];
					result.d2_2 = (string)outerReader["tnj2_d2_2"];
					result.d3_1 = (string)outerReader["tnj2_d3_1"];
					result.d3_2 = (string)outerReader["tnj2_d3_2"];
					result.line1 = (string)outerReader["tnj2_line1"];
					result.line1b = (string)outerReader["tnj2_line1b"];
					result.line4 = (string)outerReader["tnj2_line4"];
					result.line4b = (string)outerReader["tnj2_line4b"];
					result.c1 = (bool)outerReader["tnj2_c1"];
					result.c2 = (bool)outerReader["tnj2_c2"];
					result.c3 = (bool)outerReader["tnj2_c3"];
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the stored return row for this club and returns an empty C1065NJ when there is
		/// none.
		/// </summary>
		public C1065NJ get1065_NJ()
		{
			C1065NJ result = new C1065NJ();
			IDbCommand cmdMain = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX06_NJ_1065   where tnj1_club =      @club");
			club.DB.Param(cmdMain, "@club", club.ID);
			using (IDataReader outerReader = cmdMain.ExecuteReader())
			{
                if (outerReader.Read())
                {
                    result.online = (bool)outerReader["tnj1_online"];
                    result.club_ein = (string)outerReader["tnj1_club_ein"];
                    result.club_factor = (string)outerReader["tnj1_club_factor"];
                    result.club_activity = (string)outerReader["tnj1_club_activity"];
                    result.club_start_date = (string)outerReader["tnj1_club_start_date"];
                    result.club_name = (string)outerReader["tnj1_club_name"];
                    result.club_address = (string)outerReader["tnj1_club_address"];
                    result.club_city = (string)outerReader["tnj1_club_city"];
                    result.club_state = (string)outerReader["tnj1_club_state"];
                    result.club_zip = (string)outerReader["tnj1_club_zip"];
                    result.num_res = (int)outerReader["tnj1_num_res"];
                    result.num_with = (int)outerReader["tnj1_num_with"];
                    result.num_without = (int)outerReader["tnj1_num_without"];
                    result.line5 = (string)outerReader["tnj1_line5"];
                    result.line6 = (string)outerReader["tnj1_line6"];
                    result.line8 = (string)outerReader["tnj1_line8"];
                    result.line10 = (string)outerReader["tnj1_line10"];
                    result.line11 = (string)outerReader["tnj1_line11"];
                    result.line12 = (string)outerReader["tnj1_line12"];
                    result.line13b = (string)outerReader["tnj1_line13b"];
                    result.line13c = (string)outerReader["tnj1_line13c"];
                    result.line14 = (string)outerReader["tnj1_line14"];
                    result.interest_us = (string)outerReader["tnj1_interest_us"];
                    result.interest_nj = (string)outerReader["tnj1_interest_nj"];
                    result.line15g = (string)outerReader["tnj1_line15g"];
                    result.line15h = (string)outerReader["tnj1_line15h"];
                    result.line16 = (string)outerReader["tnj1_line16"];
                    result.line16b = (string)outerReader["tnj1_line16b"];
                    result.line19 = (string)outerReader["tnj1_line19"];
                    result.line19b = (string)outerReader["tnj1_line19b"];
                    result.line21 = (string)outerReader["tnj1_line21"];
                    result.line21b = (string)outerReader["tnj1_line21b"];
                    result.c1 = (bool)outerReader["tnj1_c1"];
                    result.c2 = (bool)outerReader["tnj1_c2"];
                    result.c3 = (bool)outerReader["tnj1_c3"];
                    result.c4 = (bool)outerReader["tnj1_c4"];
                    result.c5 = (bool)outerReader["tnj1_c5"];
                    result.c6 = (bool)outerReader["tnj1_c6"];
                    result.c7 = (bool)outerReader["tnj1_c7"];
                    result.c8 = (bool)outerReader["tnj1_c8"];
                    result.c9 = (bool)outerReader["tnj1_c9"];
                    result.c10 = (bool)outerReader["tnj1_c10"];
                    result.p100_num_res = (int)outerReader["tnj1_p100_num_res"];
                    result.p100_num_with = (int)outerReader["tnj1_p100_num_with"];
                    result.p100_num_without = (int)outerReader["tnj1_p100_num_without"];
                    // Money columns come back boxed as decimal, so they must be unboxed as decimal
                    // before converting; casting the object straight to double would throw.
                    result.p100_money_res = (double)(decimal)outerReader["tnj1_p100_money_res"];
                    result.p100_money_with = (double)(decimal)outerReader["tnj1_p100_money_with"];
                    result.p100_money_without = (double)(decimal)outerReader["tnj1_p100_money_without"];
                    result.p100_corporate_factor = (int)outerReader["tnj1_p100_corporate_factor"];
                    result.p100_total_fee = (double)(decimal)outerReader["tnj1_p100_total_fee"];
                    result.p100_club_name = (string)outerReader["tnj1_p100_club_name"];
                    result.p100_club_address = (string)outerReader["tnj1_p100_club_address"];
                    result.p100_club_address2 = (string)outerReader["tnj1_p100_club_address2"];
                    result.p100_line1 = (double)(decimal)outerReader["tnj1_p100_line1"];
                    result.p100_line2 = (double)(decimal)outerReader["tnj1_p100_line2"];
                    result.p100_line3 = (double)(decimal)outerReader["tnj1_p100_line3"];
                    result.p100_line4 = (double)(decimal)outerReader["tnj1_p100_line4"];
                    result.p100_line5 = (double)(decimal)outerReader["tnj1_p100_line5"];
                    result.p100_line6 = (double)(decimal)outerReader["tnj1_p100_line6"];
                    result.p100_line7 = (double)(decimal)outerReader["tnj1_p100_line7"];
                    result.p100_line8 = (double)(decimal)outerReader["tnj1_p100_line8"];
                    result.p100_line9 = (double)(decimal)outerReader["tnj1_p100_line9"];
                    result.p100_vendor_id = (string)outerReader["tnj1_p100_vendor_id"];
                    result.p100_scanband_line = (string)outerReader["tnj1_p100_scanband_line"];
                    result.p100_ein = (string)outerReader["tnj1_p100_ein"];
                    result.p100_amended = (bool)outerReader["tnj1_p100_amended"];
                    result.p100_refund = (bool)outerReader["tnj1_p100_refund"];
                }
			}
			return result;
		}

		/// <summary>
		/// Reports whether any stored return row exists for this club. The using block disposes the
		/// reader even on the early return.
		/// </summary>
		public bool AlreadyGenerated_NJ()
		{
			IDbCommand cmdMain = club.DB.Cmd("select *   from " + club.DB.Prefix + "ICA_TAX06_NJ_1065   where tnj1_club =      @club");
			club.DB.Param(cmdMain, "@club", club.ID);
			using (IDataReader outerReader = cmdMain.ExecuteReader())
			{
				if (outerReader.Read())
					return true;
			}
			return false;
		}

	}
}
