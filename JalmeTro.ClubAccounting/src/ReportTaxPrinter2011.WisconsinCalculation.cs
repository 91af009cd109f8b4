/*
 * Builds the Wisconsin partnership return (C1065WI) and one CK1_WI schedule per club member for
 * the report period, and reads a stored schedule back. CalculateReportWI calls Load(c, d) first,
 * then reads distribution totals, member allocations and unit totals from the report's shared
 * state. It also parses two user-entered interest figures and sums sale basis from the security
 * ledger. Return lines follow one pattern: column 1 is the club figure, column 2 a Wisconsin
 * adjustment, and column 3 their sum or a copy of column 1. Member schedules are then derived from
 * per-member allocations and unit percentages. getK1_WI is separate: it rebuilds a CK1_WI from a
 * stored row.
 */
using JalmeTro.Util;
using System;
using System.Collections;
using System.Data;
namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2011 : Report {
		/// <summary>
		/// Both outputs are created fresh on each call. The K1s list holds CK1_WI items in the
		/// order Members enumerates its keys.
		/// </summary>
		public void CalculateReportWI(
			string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate,
			int PartnershipType, bool Amended, bool Final,
			string InterestUS, string InterestWI, string ContactName, string ContactPhone, string ContactFax,
			Hashtable ssnmembers,
			Hashtable partner_status, Hashtable partner_state,
			out C1065WI i1065, out ArrayList K1s) {
			C1065 c = new C1065();
			CSchedD d = new CSchedD();
			// Load runs before any total is read, so every figure below is taken after that call.
			Load(c, d);

			// These club-wide totals are the denominators for per-member shares further down.
			// Charity and expense are negated so they carry the sign the form lines use.
			double DiviInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double DiviDividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double DiviQualDividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double DiviSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			double DiviSTCG28 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double DiviLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double DiviLTCG28 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double DiviLTCG5 = GetDistributionTotal(TAccount.DIST_US_5YCG); // qual 5yoa
			double DiviCharity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double DiviIncome = GetDistributionTotal(TAccount.DIST_INCOME);
			double DiviExpenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double DiviForeignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double DiviMunicipalInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double DiviNonDeductableExpenses = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			double DiviOther = totalDistributed - DiviNonDeductableExpenses - DiviMunicipalInterest;

			i1065 = new C1065WI();

			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;

			i1065.club_ein = EIN;
			i1065.club_business_code = "525990";

			i1065.club_formation_state = "WI";

			i1065.club_formation_year = ClubStartDate.Year.ToString();

			i1065.contact_person = ContactName;
			i1065.contact_phone = ContactPhone;
			i1065.contact_fax = ContactFax;

			// Type codes map 1 to partnership, 2 to LP, 3 to LLC, 4 to LLP and 5 to other. Any
			// other value leaves all five boxes false.
			i1065.c1_partnership = PartnershipType == 1;
			i1065.c2_llp = PartnershipType == 4;
			i1065.c3_lp = PartnershipType == 2;
			i1065.c4_llc = PartnershipType == 3;
			i1065.c5_other = PartnershipType == 5;

			i1065.c_amended = Amended;
			i1065.c_final = Final;

			i1065.line5 = GetDistributionTotal(TAccount.DIST_INTEREST);
			// TryParse sets line5_2 to 0 when the text does not parse, so a blank or bad entry
			// means no Wisconsin interest adjustment.
			double.TryParse(InterestWI, out i1065.line5_2);
			i1065.line5_3 = i1065.line5 + i1065.line5_2;

			i1065.line6_3 = i1065.line6 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);

			i1065.line8 = i1065.line8_3 = GetDistributionTotal(TAccount.DIST_US_STCG);
			i1065.line9 = i1065.line9_3 = GetDistributionTotal(TAccount.DIST_US_LTCG) + GetDistributionTotal(TAccount.DIST_US_5YCG);

			i1065.line11 = i1065.line11_3 = GetDistributionTotal(TAccount.DIST_INCOME);

			i1065.line13a = i1065.line13a_3 = -GetDistributionTotal(TAccount.DIST_CHARITY);
			i1065.line13d = i1065.line13d_3 = -GetDistributionTotal(TAccount.DIST_EXPENSE);

			i1065.line16d = i1065.line16d_3 = TotalForTax;
			i1065.line16l = i1065.line16l_3 = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			// c_paid is only set here, never cleared, so it stays at its default when there is no
			// foreign tax.
			if (i1065.line16l != 0.0) {
				i1065.c_paid = true;
			}

			i1065.line_18a = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			// Column 2 is the negated Wisconsin interest. Example: tax-free interest 500 and
			// InterestWI "200" give 500, -200 and 300 across the three columns.
			i1065.line_18a_2 = -i1065.line5_2;
			i1065.line_18a_3 = i1065.line_18a + i1065.line_18a_2;

			i1065.line_18c = i1065.line_18c_3 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			i1065.line_19a = i1065.line_19a_3 = TotalCashWithdrawn;
			i1065.line_19b = i1065.line_19b_3 = TotalStockWithdrawn;

			// Column 1 totals interest, dividends and other income. Column 2 carries the Wisconsin
			// interest added in line5_2.
			i1065.line_20a = i1065.line5 + i1065.line6 + i1065.line11;
			i1065.line_20a_2 = i1065.line5_2;
			i1065.line_20a_3 = i1065.line_20a + i1065.line_20a_2;
			i1065.line_20b = i1065.line_20b_3 = i1065.line13d;

			Double.TryParse(InterestUS, out i1065.att_col1);
			i1065.att_col2 = -i1065.att_col1;
			i1065.att_col3 = 0;

			// Example: interest 100, dividends 50, gains 0, income 0, charity 20, expense 10 and
			// InterestUS 30 give 100+50-20-10-30 = 90.
			i1065.line_21 = i1065.line5 + i1065.line6 + i1065.line8 + i1065.line9 + i1065.line11 - i1065.line13a - i1065.line13d + i1065.att_col2;
			i1065.line_21_3 = i1065.line5_3 + i1065.line6_3 + i1065.line8_3 + i1065.line9_3 + i1065.line11_3 - i1065.line13a_3 - i1065.line13d_3 + i1065.att_col2;

			double SalesGross = 0;
			{
				// Sums sale basis for ledger rows dated from StartDate inclusive to EndDate
				// exclusive. Rows belonging to any of the three withdrawal transaction types are
				// excluded.
				IDbCommand cmd = club.DB.Cmd( " SELECT sum(csl_sale_basis) AS GrossSales " +
					" FROM  " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL " +
					" inner join " + club.DB.Prefix + "ICA_TRANSACTION T on T.ctx_id=SL.csl_transaction and T.ctx_club=SL.csl_club " +
					" WHERE (csl_club=@club) and (csl_date>=@start_date) and (csl_date<@end_date) " +
					" and (ctx_type not in ("+
					TAccount.WITHDRAWAL +"," + TAccount.WITHDRAWAL_PAYMENT + "," + TAccount.WITHDRAWAL_VALUE + "))");
				club.DB.Param( cmd, "@club", club.ID );
				club.DB.Param( cmd, "@start_date", StartDate );
				club.DB.Param( cmd, "@end_date", EndDate );

				// SUM returns NULL when no rows match, so SalesGross stays 0. Otherwise the
				// provider's decimal is unboxed first and then converted to double.
				using ( IDataReader reader = cmd.ExecuteReader() ) {
					if ( reader.Read() )
						if ( !reader.IsDBNull( reader.GetOrdinal( "GrossSales" ) ) )
							SalesGross = (double)(decimal)reader[ "GrossSales" ];
				}
				// Gross income is column 3 of interest, dividends and other income plus the gross
				// sale basis from the query.
				i1065.line_22_3 =  i1065.line5_3 + i1065.line6_3 + i1065.line11_3 + SalesGross;

				K1s = new ArrayList();

				foreach ( int id in Members.Keys ) {
					DistMember m = (DistMember)Members[ id ];
					CK1_WI k1 = new CK1_WI();


					// End totals below 0.003 are treated as zero, so leftover fractions of units
					// yield 0% instead of a huge percentage. Start totals are not clamped this
					// way.
					double totalStart = totalStartUnits;
					double totalEnd = totalEndUnits;
					if ( totalEnd < 0.003 )
						totalEnd = 0;
					double totalStartP = totalStartUnitsPlusAnnounced;
					double totalEndP = totalEndUnitsPlusAnnounced;
					if ( totalEndP < 0.003 )
						totalEndP = 0;

					// Percentages are on a 0–100 scale. Example: 25 of 200 units gives 12.5, and a
					// zero total gives 0 instead of dividing by zero.
					double unitStart = totalStart != 0 ? 100 * m.StartUnits / totalStart : 0;
					double unitEnd = totalEnd != 0 ? 100 * m.EndUnits / totalEnd : 0;

					double unitStartP = totalStartP != 0 ? 100 * m.StartUnitsPlusAnnounced / totalStartP : 0;
					double unitEndP = totalEndP != 0 ? 100 * m.EndUnitsPlusAnnounced / totalEndP : 0;

					k1.name = m.FirstName + " " + m.LastName;
					k1.ssn = m.SSN;
					// The fallback SSN from ssnmembers is only used when the member's own SSN is
					// exactly the empty string.
					if ( k1.ssn == "" && ssnmembers.ContainsKey( id ) )
						k1.ssn = (string)ssnmembers[ id ];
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

					// Only a partner_status value that equals the string "2" marks a limited
					// partner. Every other member, including one with no entry, is general.
					k1.c_limited = partner_status.ContainsKey( id ) && partner_status[ id ].Equals( "2" );
					k1.c_general = !k1.c_limited;

					k1.d1_1 = unitStart;
					k1.d1_2 = unitStart;
					k1.d1_3 = unitStartP;
					k1.d2_1 = unitEnd;
					k1.d2_2 = unitEnd;
					k1.d2_3 = unitEndP;

					// A partner_state entry overrides the member's address state. The result
					// decides the Wisconsin-resident handling below.
					k1.res_state = partner_state.ContainsKey( id ) ? partner_state[ id ].ToString() : m.State;

					k1.c_final = Final || m.Withdrawn;
					k1.c_amended = Amended;

					// WI This is for Foreign Partners which are NOT Wisconcin residents
					if ( !k1.res_state.ToLower().Equals( "wi" ) ) {
						k1.c_apportionment = true;
						k1.app_percentage = "0";
					}

					double MemAlloc_DIST_INTEREST = GetMemberAllocation( id, TAccount.DIST_INTEREST );
					double MemAlloc_DIST_DIVIDEND = GetMemberAllocation( id, TAccount.DIST_DIVIDEND ) + GetMemberAllocation( id, TAccount.DIST_MMDIVIDEND );
					double MemAlloc_DIST_QDIVIDEND = GetMemberAllocation( id, TAccount.DIST_QDIVIDEND );
					double MemAlloc_DIST_US_STCG = GetMemberAllocation( id, TAccount.DIST_US_STCG );
					double MemAlloc_DIST_US_STCG_POST_55 = GetMemberAllocation( id, TAccount.DIST_US_STCG_POST_55 );
					double MemAlloc_DIST_US_LTCG = GetMemberAllocation( id, TAccount.DIST_US_LTCG );
					double MemAlloc_DIST_US_LTCG_POST_55 = GetMemberAllocation( id, TAccount.DIST_US_LTCG_POST_55 );
					double MemAlloc_DIST_US_5YCG = GetMemberAllocation( id, TAccount.DIST_US_5YCG );
					double MemAlloc_DIST_INCOME = GetMemberAllocation( id, TAccount.DIST_INCOME );
					double MemAlloc_DIST_CHARITY = -GetMemberAllocation( id, TAccount.DIST_CHARITY );
					double MemAlloc_DIST_EXPENSE = -GetMemberAllocation( id, TAccount.DIST_EXPENSE );

					// The tax total is shared by the end-of-period unit percentage, not by
					// GetMemberAllocation. Example: 1000 at 12.5% gives 125.
					double MemAlloc_DIST_TOTAL_FOR_TAX = TotalForTax * unitEnd / 100.0;

					double MemAlloc_DIST_FOREIGN_TAX = -GetMemberAllocation( id, TAccount.DIST_FOREIGN_TAX );
					double MemAlloc_DIST_TAX_FREE_INTEREST = GetMemberAllocation( id, TAccount.DIST_TAX_FREE_INTEREST );
					double MemAlloc_DIST_EXPENSE_NODEDUCT = GetMemberAllocation( id, TAccount.DIST_EXPENSE_NODEDUCT );


					k1.line5 = MemAlloc_DIST_INTEREST;
					// The Wisconsin interest adjustment is split in proportion to the member's
					// share of tax-free interest. Example: 1000 with 30 of 120 tax-free gives 250.
					// It is 0 when the club has no tax-free interest.
					k1.line5_2 = DiviMunicipalInterest != 0 ? i1065.line5_2 * ( MemAlloc_DIST_TAX_FREE_INTEREST / DiviMunicipalInterest ) : ( DiviMunicipalInterest == 0 ) ? 0 : i1065.line5_2 * unitEnd / 100.0;
					k1.line5_3 = k1.line5 + k1.line5_2;

					// The chained assignment gives every column-4 field the same value: empty for
					// Wisconsin residents and "0" for everyone else.
					k1.line5_4 = k1.line6_4 = k1.line8_4 = k1.line9_4 = k1.line11_4 = k1.line13a_4 = k1.line13b_4 = k1.line13c_4 = k1.line16a_4 = k1.line16b_4 = k1.line16c_4 = k1.res_state.ToLower().Equals( "wi" ) ? "" : "0";

					k1.line6_3 = k1.line6 = MemAlloc_DIST_DIVIDEND;
					k1.line8_3 = k1.line8 = MemAlloc_DIST_US_STCG;
					k1.line9_3 = k1.line9 = MemAlloc_DIST_US_LTCG + MemAlloc_DIST_US_5YCG;
					// ToString("0") rounds to whole units. A description is written only when the
					// amount rounds to a nonzero whole number, but the amount itself is always
					// stored.
					if ( MemAlloc_DIST_INCOME.ToString( "0" ) != "0" )
						k1.line11_text = "Other portfolio income (loss)";
					k1.line11_3 = k1.line11 = MemAlloc_DIST_INCOME;
					// The member's charity share of the club total is applied to the cash
					// contributions. The rest of the member's charity allocation counts as stock.
					// Example: 50 of 400 with 240 cash gives 30 cash and 20 stock.
					double Charity = DiviCharity != 0 ? MemAlloc_DIST_CHARITY / DiviCharity : 0;
					double CharityCash = System.Math.Round( Charity * TotalCashContributions, 2 );
					double CharityStock = System.Math.Round( MemAlloc_DIST_CHARITY - CharityCash, 2 );
					// When either part rounds to zero, its 13a or 13b fields are not assigned and
					// keep their defaults.
					if ( CharityCash.ToString( "0" ) != "0" ) {
						k1.line13a_text = "Cash Contributions (50%)";
						k1.line13a_3 = k1.line13a = CharityCash;
					}
					if ( CharityStock.ToString( "0" ) != "0" ) {
						k1.line13b_text = "Capital gain property to a 50% org.";
						k1.line13b_3 = k1.line13b = CharityStock;
					}
					if ( MemAlloc_DIST_EXPENSE.ToString( "0" ) != "0" ) {
						k1.line13c_text = "Deductions portfolio (2% floor)";
						k1.line13c_3 = k1.line13c = MemAlloc_DIST_EXPENSE;
					}
					if ( MemAlloc_DIST_TOTAL_FOR_TAX.ToString( "0" ) != "0" ) {
						k1.line16a_text = "Passive category";
						k1.line16a_3 = k1.line16a = MemAlloc_DIST_TOTAL_FOR_TAX;
					}
					if ( MemAlloc_DIST_FOREIGN_TAX.ToString( "0" ) != "0" ) {
						k1.line16b_text = "Total foreign taxes paid";
						k1.line16b_3 = k1.line16b = MemAlloc_DIST_FOREIGN_TAX;
					}
					k1.line18a = MemAlloc_DIST_TAX_FREE_INTEREST;
					k1.line18a_2 = -k1.line5_2;
					k1.line18a_3 = k1.line18a + k1.line18a_2;
					k1.line18c_3 = k1.line18c = MemAlloc_DIST_EXPENSE_NODEDUCT;
					if ( m.CashWithdrawn.ToString( "0" ) != "0" )
						k1.line19a_text = "Cash and marketable securities";
					k1.line19a_3 = k1.line19a = m.CashWithdrawn;
					if ( m.StockWithdrawn.ToString( "0" ) != "0" )
						k1.line19b_text = "Other property";
					k1.line19b_3 = k1.line19b = m.StockWithdrawn;
					// US interest is split by the member's share of club interest. Column 2
					// negates column 1, so column 3 always sums to zero.
					k1.line20 = DiviInterest != 0 ? i1065.att_col1 * ( MemAlloc_DIST_INTEREST / DiviInterest ) : DiviInterest == 0 ? 0 : i1065.att_col1 * unitEnd / 100.0;
					k1.line20_2 = -k1.line20;
					k1.line20_3 = k1.line20 + k1.line20_2;
					if ( k1.line20 != 0 )
						k1.line20_text = "US Gov. interest";
					// The member's gross income adds their end-percentage share of SalesGross to
					// their column-3 interest, dividends and other income.
					k1.line21 = k1.line5_3 + k1.line6_3 + k1.line11_3 + SalesGross * unitEnd / 100.0;

					k1.memId = id;
					K1s.Add( k1 );
				}


				// The resident test matches the one used in the loop: any residence state other
				// than "wi" in any letter case counts as nonresident.
				i1065.num_partners = K1s.Count;
				i1065.num_nonres_partners = 0;
				foreach ( CK1_WI k1 in K1s ) {
					if ( !k1.res_state.ToLower().Equals( "wi" ) ) {
						i1065.num_nonres_partners++;
					}
				}

			}
		}
		/// <summary>
		/// Loads the stored Wisconsin schedule for this club and member and reads only the first
		/// row. With no row it returns a blank CK1_WI whose memId is left at its default. Every
		/// column read must be non-null and of the cast type, or the cast throws. Numeric columns
		/// must come back as decimal, which is then converted to double.
		/// </summary>
		public CK1_WI getK1_WI( int MemberID ) {
			CK1_WI k1 = new CK1_WI();
			IDbCommand DBC2 = club.DB.Cmd( "select *" +
					" from " + club.DB.Prefix + "ICA_TAX11_WI_K1 " +
					" where twi2_club =      @club and twi2_member=@member" );
			club.DB.Param( DBC2, "@club", club.ID );
			club.DB.Param( DBC2, "@member", MemberID );
			using ( IDataReader reader = DBC2.ExecuteReader() ) {
				if ( reader.Read() ) {
					k1.memId = MemberID;
					k1.club_ein = (string)reader[ "twi2_club_ein" ];
					k1.club_name = (string)reader[ "twi2_club_name" ];
					k1.club_address = (string)reader[ "twi2_club_address" ];
					k1.club_city = (string)reader[ "twi2_club_city" ];
					k1.club_state = (string)reader[ "twi2_club_state" ];
					k1.club_zip = (string)reader[ "twi2_club_zip" ];
					k1.ssn = (string)reader[ "twi2_ssn" ];
					k1.name = (string)reader[ "twi2_name" ];
					k1.address = (string)reader[ "twi2_address" ];
					k1.city = (string)reader[ "twi2_city" ];
					k1.state = (string)reader[ "twi2_state" ];
					k1.zip = (string)reader[ "twi2_zip" ];
					k1.irs_center = (string)reader[ "twi2_irs_center" ];
					k1.c_general = (bool)reader[ "twi2_c_general" ];
					k1.c_limited = (bool)reader[ "twi2_c_limited" ];
					k1.c_domestic = (bool)reader[ "twi2_c_domestic" ];
					k1.partner_type = (string)reader[ "twi2_partner_type" ];
					k1.d1_1 = (double)(decimal)reader[ "twi2_d1_1" ];
					k1.d1_2 = (double)(decimal)reader[ "twi2_d1_2" ];
					k1.d1_3 = (double)(decimal)reader[ "twi2_d1_3" ];
					k1.d2_1 = (double)(decimal)reader[ "twi2_d2_1" ];
					k1.d2_2 = (double)(decimal)reader[ "twi2_d2_2" ];
					k1.d2_3 = (double)(decimal)reader[ "twi2_d2_3" ];
					k1.res_state = (string)reader[ "twi2_res_state" ];
					k1.c_apportionment = (bool)reader[ "twi2_c_apportionment" ];
					k1.app_percentage = (string)reader[ "twi2_app_percentage" ];
					k1.c_final = (bool)reader[ "twi2_c_final" ];
					k1.c_amended = (bool)reader[ "twi2_c_amended" ];
					k1.line5 = (double)(decimal)reader[ "twi2_line5" ];
					k1.line5_2 = (double)(decimal)reader[ "twi2_line5_2" ];
					k1.line5_3 = (double)(decimal)reader[ "twi2_line5_3" ];
					k1.line5_4 = (string)reader[ "twi2_line5_4" ];
					k1.line6 = (double)(decimal)reader[ "twi2_line6" ];
					k1.line6_3 = (double)(decimal)reader[ "twi2_line6_3" ];
					k1.line6_4 = (string)reader[ "twi2_line6_4" ];
					k1.line8 = (double)(decimal)reader[ "twi2_line8" ];
					k1.line8_3 = (double)(decimal)reader[ "twi2_line8_3" ];
					k1.line8_4 = (string)reader[ "twi2_line8_4" ];
					k1.line9 = (double)(decimal)reader[ "twi2_line9" ];
					k1.line9_3 = (double)(decimal)reader[ "twi2_line9_3" ];
					k1.line9_4 = (string)reader[ "twi2_line9_4" ];
					k1.line11_text = (string)reader[ "twi2_line11_text" ];
					k1.line11 = (double)(decimal)reader[ "twi2_line11" ];
					k1.line11_3 = (double)(decimal)reader[ "twi2_line11_3" ];
					k1.line11_4 = (string)reader[ "twi2_line11_4" ];
					k1.line13a_text = (string)reader[ "twi2_line13a_text" ];
					k1.line13a = (double)(decimal)reader[ "twi2_line13a" ];
					k1.line13a_3 = (double)(decimal)reader[ "twi2_line13a_3" ];
					k1.line13a_4 = (string)reader[ "twi2_line13a_4" ];
					k1.line13b_text = (string)reader[ "twi2_line13b_text" ];
					k1.line13b = (double)(decimal)reader[ "twi2_line13b" ];
					k1.line13b_3 = (double)(decimal)reader[ "twi2_line13b_3" ];
					k1.line13b_4 = (string)reader[ "twi2_line13b_4" ];
					k1.line13c_text = (string)reader[ "twi2_line13c_text" ];
					k1.line13c = (double)(decimal)reader[ "twi2_line13c" ];
					k1.line13c_3 = (double)(decimal)reader[ "twi2_line13c_3" ];
					k1.line13c_4 = (string)reader[ "twi2_line13c_4" ];
					k1.line16a_text = (string)reader[ "twi2_line16a_text" ];
					k1.line16a = (double)(decimal)reader[ "twi2_line16a" ];
					k1.line16a_3 = (double)(decimal)reader[ "twi2_line16a_3" ];
					k1.line16a_4 = (string)reader[ "twi2_line16a_4" ];
					k1.line16b_text = (string)reader[ "twi2_line16b_text" ];
					k1.line16b = (double)(decimal)reader[ "twi2_line16b" ];
					k1.line16b_3 = (double)(decimal)reader[ "twi2_line16b_3" ];
					k1.line16b_4 = (string)reader[ "twi2_line16b_4" ];
					k1.line16c_text = (string)reader[ "twi2_line16c_text" ];
					k1.line16c = (double)(decimal)reader[ "twi2_line16c" ];
					k1.line16c_3 = (double)(decimal)reader[ "twi2_line16c_3" ];
					k1.line16c_4 = (string)reader[ "twi2_line16c_4" ];
					k1.line18a = (double)(decimal)reader[ "twi2_line18a" ];
					k1.line18a_2 = (double)(decimal)reader[ "twi2_line18a_2" ];
					k1.line18a_3 = (double)(decimal)reader[ "twi2_line18a_3" ];
					k1.line18b = (double)(decimal)reader[ "twi2_line18b" ];
					k1.line18b_2 = (double)(decimal)reader[ "twi2_line18b_2" ];
					k1.line18b_3 = (double)(decimal)reader[ "twi2_line18b_3" ];
					k1.line18c = (double)(decimal)reader[ "twi2_line18c" ];
					k1.line18c_2 = (double)(decimal)reader[ "twi2_line18c_2" ];
					k1.line18c_3 = (double)(decimal)reader[ "twi2_line18c_3" ];
					k1.line19a_text = (string)reader[ "twi2_line19a_text" ];
					k1.line19a = (double)(decimal)reader[ "twi2_line19a" ];
					k1.line19a_2 = (double)(decimal)reader[ "twi2_line19a_2" ];
					k1.line19a_3 = (double)(decimal)reader[ "twi2_line19a_3" ];
					k1.line19b_text = (string)reader[ "twi2_line19b_text" ];
					k1.line19b = (double)(decimal)reader[ "twi2_line19b" ];
					k1.line19b_2 = (double)(decimal)reader[ "twi2_line19b_2" ];
					k1.line19b_3 = (double)(decimal)reader[ "twi2_line19b_3" ];
					k1.line20_text = (string)reader[ "twi2_line20_text" ];
					k1.line20 = (double)(decimal)reader[ "twi2_line20" ];
					k1.line20_2 = (double)(decimal)reader[ "twi2_line20_2" ];
					k1.line20_3 = (double)(decimal)reader[ "twi2_line20_3" ];
					k1.line21 = (double)(decimal)reader[ "twi2_line21" ];
				}
			}
			return k1;
		}

	}
}
