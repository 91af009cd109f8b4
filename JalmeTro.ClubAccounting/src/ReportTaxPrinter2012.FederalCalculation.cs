/*
 * Computes the club's partnership return, its schedule D and one partner statement for each member
 * that passes a filter, then stores them. The first CalculateReport overload calls the second one
 * to fill a C1065, a CSchedD and a list of C1065K1 objects. The club-wide figures come from
 * GetDistributionTotal, and each member's figures come from GetMemberAllocation and the member
 * records. The first overload then applies caller-supplied statuses to matching schedule D
 * records. Finally it deletes the club's old rows and inserts the new objects inside one
 * transaction. In the second overload, Load runs before any field is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;

using JalmeTro.Util;	// GetRandomID, etc
using System.Data.SqlClient;
using JalmeTro.Testing;
using JalmeTro;

namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// Printer for the 2012 US Tax forms.
	/// </summary>
	public partial class ReportTaxPrinter2012 : Report {

		/// <summary>
		/// Compute the annual report via various private methods in this class
		/// Save the results in the database.
		/// </summary>
		public void CalculateReport( string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate,
			int SchedB1, string SchedB1Other, bool SchedB2, bool SchedB3, bool SchedB4, string SchedB4Name, string SchedB4SSN, string SchedB4Street,
			string SchedB4City, string SchedB4State, string SchedB4Zip, bool SchedB5, bool SchedB6, bool SchedB7, string SchedB8Num,
			bool SchedB9, string SchedB9ForeignCountry, bool SchedB10, string SchedB10Num, string SchedB11Num, string IRScenter, bool Amended,
			double hurricane_donations, Dictionary<string, string> CostBasisStatus, Hashtable ssnmembers ) {

			C1065 i1065 = new C1065();
			CSchedD SchedD = new CSchedD();
			ArrayList K1s = new ArrayList();

			//
			// -------------------------------- get the data from sql
			//
			CalculateReport( ClubName, EIN, Street, City, State, Zip, FoundingDate, SchedB1, SchedB1Other, SchedB2, SchedB3, SchedB4, SchedB4Name, SchedB4SSN, SchedB4Street, 
				SchedB4City, SchedB4State, SchedB4Zip, SchedB5, SchedB6, SchedB7, SchedB8Num, SchedB9, SchedB9ForeignCountry, SchedB10, 
				SchedB10Num, SchedB11Num, IRScenter, Amended, hurricane_donations, ssnmembers, out i1065, out SchedD, out K1s );

			//
			// Check whether any of the figure 13 items match
			//
			foreach ( string id in CostBasisStatus.Keys ) {
				// Each entry maps a record id to a status. "c" is stored as it is, and an empty
				// string or "b" becomes "b". Any other value is read as an expected amount and
				// marks the record "a".
				string status = CostBasisStatus[id];
				// The loop breaks after the first matching short-term record, so only one record
				// per id changes here. The same id is then searched again among the long-term
				// records.
				for ( int i = 0; i < SchedD.stcgRecords.Count; i++ ) {
					CSchedDrecord r = (CSchedDrecord) SchedD.stcgRecords[i];
					if ( r.id == id ) {
						if ( status == "c" ) {
							r.status = status;
						} else if ( status == "" || status == "b" ) { 
							r.status = "b";
						} else {					// automatic
							r.status = "a";
							double val = 0;
							// A value that fails to parse is treated as 0, both for the record's
							// amount and for the expected amount.
							double.TryParse( r.e, out val );
							double expected = 0;
							double.TryParse( status, out expected );
							// Example: e of "100" and status "98.504" give setBraces(-1.496) as
							// the adjustment, and e becomes "98.5". When the two values are equal,
							// the adjustment is left as it was.
							if ( expected != val ) {
								r.adjustment = CUtils.setBraces( expected - val );
							}
							// The difference above uses the unrounded expected value. Only the
							// stored amount is rounded to two decimals.
							r.e = Math.Round( expected, 2 ).ToString();
						}
						break;
					}
				}

				// This loop applies the same rules as the short-term loop. An id found in both
				// lists updates one record in each list.
				for ( int i = 0; i < SchedD.ltcgRecords.Count; i++ ) {
					CSchedDrecord r = (CSchedDrecord) SchedD.ltcgRecords[i];
					if ( r.id == id ) {
						if ( status == "c" ) {
							r.status = status;
						} else if ( status == "" || status == "b" ) { 
							r.status = "b";
						} else {					// automatic
							r.status = "a";
							double val = 0;
							double.TryParse( r.e, out val );
							double expected = 0;
							double.TryParse( status, out expected );
							if ( expected != val ) {
								r.adjustment = CUtils.setBraces( expected - val );
							}
							r.e = Math.Round( expected, 2 ).ToString();
						}
						break;
					}
				}
			}
			
			// The deletes and all inserts run in one transaction, so the old rows are replaced by
			// the return, schedule D and every partner statement together or not at all.
			using ( club.DB.BeginTran() ) {
				// ---------  Delete old data
				IDbCommand cmd;

				// Every delete is limited to this club by the @club parameter, so other clubs'
				// rows are untouched. The attachment tables are cleared before the main return
				// table.
				cmd = club.DB.Cmd( "delete from " + club.DB.Prefix + "ICA_TAX12_1065_ATT2        where ct6_club =      @club" );
				club.DB.Param( cmd, "@club", club.ID );
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd( "delete from " + club.DB.Prefix + "ICA_TAX12_1065_ATT1        where ct5_club =      @club" );
				club.DB.Param( cmd, "@club", club.ID );
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd( "delete from " + club.DB.Prefix + "ICA_TAX12_SCHED_D_ATT      where ct4_club =      @club" );
				club.DB.Param( cmd, "@club", club.ID );
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd( "delete from " + club.DB.Prefix + "ICA_TAX12_SCHED_D          where ct3_club =      @club" );
				club.DB.Param( cmd, "@club", club.ID );
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd( "delete from " + club.DB.Prefix + "ICA_TAX12_K1               where ct2_club =      @club" );
				club.DB.Param( cmd, "@club", club.ID );
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd( "delete from " + club.DB.Prefix + "ICA_TAX12_1065             where ct1_club =      @club" );
				club.DB.Param( cmd, "@club", club.ID );
				cmd.ExecuteNonQuery();

				// The inserts run only after all six deletes. A second run therefore replaces the
				// club's rows instead of adding a second copy.
				Insert1065( i1065 );
				InsertSchedD( SchedD );
				foreach ( C1065K1 k in K1s ) {
					InsertK1( k );
				}
				// If any delete or insert throws, CommitTran is never reached.
				club.DB.CommitTran();
			}
		}

		/// <summary>
		/// Calculates the values that need to be printed on the 1065, K1 and SchedD, puts them in objects
		/// so they can be printed and also written into the database
		/// </summary>
		public void CalculateReport( string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate,
			int SchedB1, string SchedB1Other, bool SchedB2, bool SchedB3, bool SchedB4, string SchedB4Name, string SchedB4SSN, string SchedB4Street,
			string SchedB4City, string SchedB4State, string SchedB4Zip, bool SchedB5, bool SchedB6, bool SchedB7, string SchedB8Num,
			bool SchedB9, string SchedB9ForeignCountry, bool SchedB10, string SchedB10Num, string SchedB11Num, string IRScenter, bool Amended,
			double hurricane_donations, Hashtable ssnmembers,
			out C1065 i1065, out CSchedD SchedD, out ArrayList K1s ) {

			// The out objects are created fresh on each call. K1s is assigned later, just before
			// the member loop.
			i1065 = new C1065();
			SchedD = new CSchedD();

			// Load runs first, so every assignment below overrides whatever Load put in the same
			// field.
			Load( i1065, SchedD );
			// SchedB1 values 1 to 5 each tick one checkbox. Any other value, including 0, ticks
			// c2_15 and copies SchedB1Other into f2_18.
			if ( SchedB1 == 1 ) i1065.c2_10    = true;
			else if ( SchedB1 == 2 ) i1065.c2_11    = true;
			else if ( SchedB1 == 3 ) i1065.c2_12    = true;
			else if ( SchedB1 == 4 ) i1065.c2_13    = true;
			else if ( SchedB1 == 5 ) i1065.c2_14    = true;
			else {
				i1065.c2_15 = true;
				i1065.f2_18 = SchedB1Other;
			}
			
			// Each yes/no answer sets a pair of checkboxes to opposite values, so exactly one box
			// of each pair is ticked.
			i1065.c2_16    = SchedB2;		i1065.c2_26 = !SchedB2;
			i1065.c2_17    = SchedB3;		i1065.c2_27 = !SchedB3;
			i1065.c2_18    = SchedB4;		i1065.c2_28 = !SchedB4;

			i1065.c2_20    = SchedB5;		i1065.c2_30 = !SchedB5;
			i1065.c2_21    = SchedB6;		i1065.c2_31 = !SchedB6;
			i1065.c2_22    = SchedB7;		i1065.c2_32 = !SchedB7;
			i1065.f2_102   = SchedB8Num;
			i1065.c2_23    = SchedB9;
			// The country is copied only when SchedB9 is true. Otherwise f2_101 keeps the value
			// Load gave it, and the same applies to f2_103 with SchedB10.
			if ( SchedB9 ) {
				i1065.f2_101   = SchedB9ForeignCountry;
			}
			i1065.c2_33    = !SchedB9;
			i1065.c2_25    = SchedB10;
			if ( SchedB10 ) {
				i1065.f2_103   = SchedB10Num;
			}
			i1065.c2_35    = !SchedB10;
			i1065.f2_104   = SchedB11Num;

			i1065.c2_19	= true;

			double TotalGain = 0;

			//
			// Get various totals we need for the report
			//
			double TotalInterest = GetDistributionTotal( TAccount.DIST_INTEREST );
			double TotalDividend = GetDistributionTotal( TAccount.DIST_DIVIDEND ) + GetDistributionTotal( TAccount.DIST_MMDIVIDEND );
			double TotalQualifiedDiv = GetDistributionTotal( TAccount.DIST_QDIVIDEND );
			double TotalSTCG = GetDistributionTotal( TAccount.DIST_US_STCG );
			// TotalGain starts as the long-term gain, and the five-year gain is added just below.
			// The sum later serves as the base for sharing unrecaptured gain among members.
			double LTCG = TotalGain = GetDistributionTotal( TAccount.DIST_US_LTCG );
			double STCGPost55 = GetDistributionTotal( TAccount.DIST_US_STCG_POST_55 );
			double LTCGPost55 = GetDistributionTotal( TAccount.DIST_US_LTCG_POST_55 );

			double lt5year = GetDistributionTotal( TAccount.DIST_US_5YCG );
			TotalGain += lt5year;

			double unrecapturedGain1250Asset = GetDistributionTotal( TAccount.DIST_UNRECAP_1250 );

			double TotalCharity		= -GetDistributionTotal( TAccount.DIST_CHARITY );	// is stored as a CREDIT
			double TotalIncome		= GetDistributionTotal( TAccount.DIST_INCOME );
			double TotalExpenses	= -GetDistributionTotal( TAccount.DIST_EXPENSE );	// Stored as a CREDIT.  Swap here.

			double SchedENonPassiveIncome = TotalInterest + TotalDividend + TotalIncome;
			double SchedENonPassiveLoss = TotalExpenses;
			// TotalForTax feeds this field and also each member's foreign tax column amount.
			double TotalPassiveTotalColumns = TotalForTax;
			// This value stays 0 for the whole method, so the K1 field built from it is always
			// blank.
			double SchedEPassiveTotalColumns = 0;
			double TotalForeignTax			= -GetDistributionTotal( TAccount.DIST_FOREIGN_TAX );
			double TotalForeignTaxPaidOnColumn = TotalForeignTax;
			double TaxExemptInterest = GetDistributionTotal( TAccount.DIST_TAX_FREE_INTEREST );
			double MiscDoNotDistribute = GetDistributionTotal( TAccount.DIST_EXPENSE_NODEDUCT );

			double TotalCashWithdrawn = this.TotalCashWithdrawn;
			double TotalStockWithdrawn = this.TotalStockWithdrawn;

			// Example: 10000 distributed, 200 non-deductible and 300 tax-exempt give 9500 as net
			// income per books.
			double TotalIncomeNotDistributed = this.totalDistributed - MiscDoNotDistribute - TaxExemptInterest;
			double NetIncomePerBooks = TotalIncomeNotDistributed;

			// The first-year box is ticked when the report's start year equals the founding year.
			if ( StartDate.Year == FoundingDate.Year ) i1065.c1_1 = true;

			// The box is ticked when the total of ending units is within 0.0001 of zero.
			if ( Math.Abs( this.totalEndUnits ) < 0.0001 ) i1065.c1_3 = true;
			i1065.c1_7 = Amended;

			//
			// Report header
			//
			string[] tin = { "", "" };
			// Only the digits of the EIN are kept. The first two go to tin[0] and the rest to
			// tin[1], so "12-3456789" gives "12" and "3456789". With fewer than three digits,
			// tin[1] stays empty, and with fewer than two, both parts stay empty.
			string tinNumeric = "";
			foreach ( char c in EIN ) {
				if ( c >= '0' && c <= '9' ) tinNumeric += c;
			}
			if ( tinNumeric.Length >= 2 ) tin[0] = tinNumeric.Substring( 0, 2 );
			if ( tinNumeric.Length > 2 ) tin[1] = tinNumeric.Substring( 2 );

			i1065.f1_4 = ClubName;
			i1065.f2_201 = ClubName;
			i1065.f3_201 = ClubName;
			i1065.f4_201 = ClubName;
			i1065.f1_5 = Street;
			i1065.f1_7 = City + " " + State + " " + Zip;
			i1065.f1_58 = tin[0];
			if ( tin.Length > 1 ) i1065.f1_9 = tin[1];
			i1065.f2_202 = EIN;
			i1065.f3_202 = EIN;
			i1065.f4_202 = EIN;

			i1065.f1_10 = FoundingDate.ToShortDateString();
			
			// A member counts here only when its TotalDistributed is not exactly zero. Members
			// with any nonzero amount, even a tiny one, are counted.
			int activePartners = 0;
			foreach ( DistMember m in Members.Values ) {
				if (m.TotalDistributed != 0) activePartners++;
			}
			i1065.f1_15 = activePartners + "";

			//
			// Sched B
			//
			i1065.f2_19 = SchedB4Name;
			i1065.f2_20 = SchedB4SSN;
			i1065.f2_21 = SchedB4Street;
			i1065.f2_22 = SchedB4City + " " + SchedB4State + " " + SchedB4Zip;

			//
			// Part III
			//
			i1065.f3_11 = CUtils.getIntPart( TotalInterest, true );
			i1065.f3_12 = CUtils.getFloatPart( TotalInterest, true );
			i1065.f3_13 = CUtils.getIntPart( TotalDividend, true );
			i1065.f3_14 = CUtils.getFloatPart( TotalDividend, true );

			// An amount that rounds to zero at two decimals leaves the field blank. Otherwise the
			// decimal point in the formatted text is replaced by a space.
			i1065.f3_102 = Format.Financial( TotalQualifiedDiv );
			if (Math.Round(TotalQualifiedDiv,2) == 0.0) {
				i1065.f3_102 = "";
			} else {
				i1065.f3_102 = i1065.f3_102.Replace(".", " ");
			}

			i1065.f3_107 = Format.Financial( unrecapturedGain1250Asset );
			if (Math.Round(unrecapturedGain1250Asset,2) == 0.0) {
				i1065.f3_107 = "";
			} else {
				i1065.f3_107 = i1065.f3_107.Replace(".", " ");
			}

			// Here the zero check applies but the decimal point is kept.
			i1065.f3_105 = Format.Financial( STCGPost55 );
			if (Math.Round(STCGPost55,2) == 0.0) {
				i1065.f3_105 = "";
			}

			// This field is filled even when the amount is zero.
			i1065.f3_106 = Format.Financial( LTCGPost55 );

			i1065.f3_17 = CUtils.getIntPart( TotalSTCG, true );
			i1065.f3_18 = CUtils.getFloatPart( TotalSTCG, true );
			// The long-term pair includes the five-year gain. The five-year gain alone also goes
			// to f3_75.
			i1065.f3_19 = CUtils.getIntPart( LTCG + lt5year, true );
			i1065.f3_20 = CUtils.getFloatPart( LTCG + lt5year, true );

			i1065.f3_75 = Format.Financial( lt5year );
			if (Math.Round(lt5year,2) == 0.0) {
				i1065.f3_75 = "";
			}

			i1065.f3_21 = CUtils.getIntPart( TotalIncome, true );
			i1065.f3_22 = CUtils.getFloatPart( TotalIncome, true );
			i1065.f3_29 = CUtils.getIntPart( TotalCharity, true );
			i1065.f3_30 = CUtils.getFloatPart( TotalCharity, true );

			i1065.f3_33 = CUtils.getIntPart( TotalExpenses, true );
			i1065.f3_34 = CUtils.getFloatPart( TotalExpenses, true );
			i1065.f3_55 = CUtils.getIntPart( SchedENonPassiveIncome, true );
			i1065.f3_56 = CUtils.getFloatPart( SchedENonPassiveIncome, true );
			i1065.f3_57 = CUtils.getIntPart( SchedENonPassiveLoss, true );
			i1065.f3_58 = CUtils.getFloatPart( SchedENonPassiveLoss, true );

			i1065.f3_103 = CUtils.getIntPart(SchedEPassiveTotalColumns, true);
			i1065.f3_104 = CUtils.getFloatPart(SchedEPassiveTotalColumns, true);

			i1065.f3_101 = Format.Financial( TotalPassiveTotalColumns );
			if (Math.Round(TotalPassiveTotalColumns, 2) == 0.0) {
				i1065.f3_101 = "";
			}

			i1065.f3_85 = CUtils.getIntPart( TotalForeignTaxPaidOnColumn, true );
			i1065.f3_86 = CUtils.getFloatPart( TotalForeignTaxPaidOnColumn, true );
			// The box follows CUtils.isZero on the same amount that fills the two fields above,
			// called with 2 as the second argument.
			i1065.c3_1 = !CUtils.isZero( TotalForeignTaxPaidOnColumn, 2 );

			i1065.f3_91 = CUtils.getIntPart( TaxExemptInterest, true );
			i1065.f3_92 = CUtils.getFloatPart( TaxExemptInterest, true );
			// The non-deductible total is written negated.
			i1065.f3_95 = CUtils.getIntPart( -MiscDoNotDistribute, true );
			i1065.f3_96 = CUtils.getFloatPart( -MiscDoNotDistribute, true );

			
			i1065.f3_97 = CUtils.getIntPart( TotalCashWithdrawn, true );
			i1065.f3_98 = CUtils.getFloatPart( TotalCashWithdrawn, true );
			i1065.f3_99 = CUtils.getIntPart( TotalStockWithdrawn, true );
			i1065.f3_100 = CUtils.getFloatPart( TotalStockWithdrawn, true );

			
			//
			// Part IV
			//
			i1065.f4_1 = CUtils.getIntPart( NetIncomePerBooks, true );
			i1065.f4_2 = CUtils.getFloatPart( NetIncomePerBooks, true );
			// SchedB1 values of 2, 3 or 4 put net income in f4_10, and every other value puts it
			// in f4_4.
			if ( SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4 ) {
				i1065.f4_10 = Format.Financial( NetIncomePerBooks );
			} else {
				i1065.f4_4 = Format.Financial( NetIncomePerBooks );
			}
			
			//
			// K1s
			//
			double originalCharity = TotalCharity;
			// The list is rebuilt on every call, with at most one statement per member.
			K1s = new ArrayList();
			foreach ( int memId in Members.Keys ) {
				DistMember member = (DistMember) Members[memId];
				C1065K1 k1 = new C1065K1();

				double ToTalStartUnits = totalStartUnits;
				double TotalEndUnits = totalEndUnits;
				// Any ending total below 0.003, including a negative one, becomes 0. That makes
				// the matching end split 0 instead of a ratio over a near-zero total.
				if ( TotalEndUnits < 0.003 ) TotalEndUnits = 0;
				double ToTalStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
				double TotalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
				if ( TotalEndUnitsPlusAnnounced < 0.003 ) TotalEndUnitsPlusAnnounced = 0;
				
				// Splits are percentages, so 25 of 200 starting units gives 12.5. A zero total
				// gives 0 instead of a division by zero.
				double rStartSplit = ToTalStartUnits != 0 ? ( 100.0 * member.StartUnits / ToTalStartUnits ) : 0;
				double rEndSplit   = TotalEndUnits != 0 ? 100.0 * member.EndUnits / TotalEndUnits : 0;
				double rStartSplitPlusAnnounced = ToTalStartUnitsPlusAnnounced != 0 ? ( 100.0 * member.StartUnitsPlusAnnounced / ToTalStartUnitsPlusAnnounced ) : 0;
				double rEndSplitPlusAnnounced   = TotalEndUnitsPlusAnnounced != 0 ? 100.0 * member.EndUnitsPlusAnnounced / TotalEndUnitsPlusAnnounced : 0;

				// Member's allocations:
				double memberTotalInterest	= GetMemberAllocation( memId, TAccount.DIST_INTEREST );
				double memberTotalDividend	= GetMemberAllocation( memId, TAccount.DIST_DIVIDEND ) + GetMemberAllocation( memId, TAccount.DIST_MMDIVIDEND );
				double memberTotalUseDiv	= GetMemberAllocation( memId, TAccount.DIST_QDIVIDEND );
				double memberTotalSTCG		= GetMemberAllocation( memId, TAccount.DIST_US_STCG );
				double memberTotalSTCGPost55 = GetMemberAllocation( memId, TAccount.DIST_US_STCG_POST_55 );
				double memberTotalLTCG		= GetMemberAllocation( memId, TAccount.DIST_US_LTCG );
				double memberTotalLTCGPost55 = GetMemberAllocation( memId, TAccount.DIST_US_LTCG_POST_55 );
				double memberTotal5year		= GetMemberAllocation( memId, TAccount.DIST_US_5YCG );

				double memberTotalUnrecaptured = unrecapturedGain1250Asset;
				// Unrecaptured 1250 gain is shared in proportion to the member's long-term plus
				// five-year gain, e.g. 300 of 1200 total gain on 400 unrecaptured gives 100; with
				// no gain it is split by the ending unit percentage.
				if (TotalGain != 0) {
					memberTotalUnrecaptured = (memberTotalLTCG + memberTotal5year) * unrecapturedGain1250Asset / TotalGain;
				} else {
					memberTotalUnrecaptured = unrecapturedGain1250Asset * rEndSplit / 100;
				}
				
				double memberTotalOtherIncome = GetMemberAllocation( memId, TAccount.DIST_INCOME );
				double memberTotalCharity	= -GetMemberAllocation( memId, TAccount.DIST_CHARITY );
				double memberTotalExpenses	= -GetMemberAllocation( memId, TAccount.DIST_EXPENSE );	// Stored as a CREDIT.  Swap here.

				double SchedENonPassiveIncomeMember = memberTotalInterest + memberTotalDividend + memberTotalOtherIncome;
				double SchedENonPassiveLossMember = memberTotalExpenses;

				double memberTotalForeignTax	= -GetMemberAllocation( memId, TAccount.DIST_FOREIGN_TAX );
				double memberTotalForeignTaxPaidOnColumn = 0.0;
				// When the club's foreign tax, rounded to cents, exceeds 0.01 in size, TotalForTax
				// is shared by the member's foreign tax. For example, TotalForTax 500 with a
				// member tax of 30 out of 120 gives 125. Otherwise the amount is shared by the end
				// split percentage.
				if (Math.Abs(Math.Round(TotalForeignTaxPaidOnColumn,2)) > 0.01) {
					memberTotalForeignTaxPaidOnColumn = TotalForTax * memberTotalForeignTax / TotalForeignTaxPaidOnColumn;
				} else {
					memberTotalForeignTaxPaidOnColumn = TotalForTax * rEndSplit / 100;
				}
				double memberTaxExemptInterest = GetMemberAllocation( memId, TAccount.DIST_TAX_FREE_INTEREST );
				double memberMiscDoNotDistribute = GetMemberAllocation( memId, TAccount.DIST_EXPENSE_NODEDUCT );
				double memberStockWithdrawn = member.StockWithdrawn;
				double memberCashWithdrawn = member.CashWithdrawn;

				//
				// only include members who had a balance in this entity, or if we don't hae a balance, who have non-zero allocations.
				//
				if ( !(
					Math.Abs( rStartSplit ) < 0.00001
					&& Math.Abs( rEndSplit ) < 0.00001
					&& Math.Abs( rStartSplitPlusAnnounced ) < 0.00001
					&& Math.Abs( rEndSplitPlusAnnounced ) < 0.00001
						&& Math.Abs( memberTotalInterest			) < 0.00001
						&& Math.Abs( memberTotalDividend			) < 0.00001
						&& Math.Abs( memberTotalUseDiv			   ) < 0.00001
						&& Math.Abs( memberTotalSTCG				) < 0.00001
						&& Math.Abs( memberTotalSTCGPost55		  ) < 0.00001
						&& Math.Abs( memberTotalLTCG				) < 0.00001
						&& Math.Abs( memberTotalLTCGPost55		  ) < 0.00001
						&& Math.Abs( memberTotal5year			   ) < 0.00001
						&& Math.Abs( memberTotalOtherIncome		 ) < 0.00001		// part of schedule E
						&& Math.Abs( memberTotalCharity			 ) < 0.00001
						&& Math.Abs( memberTotalExpenses			) < 0.00001		// part of schedule E
						&& Math.Abs( memberTotalForeignTaxPaidOnColumn ) < 0.00001
						&& Math.Abs( memberTotalForeignTax		  ) < 0.00001
						&& Math.Abs( memberTaxExemptInterest		) < 0.00001
						&& Math.Abs( memberCashWithdrawn			) < 0.00001
						&& Math.Abs( memberStockWithdrawn		   ) < 0.00001
						&& Math.Abs( memberMiscDoNotDistribute	  ) < 0.00001
					)
				) {
					// A member reaches this block when at least one split or amount above is
					// 0.00001 or more in size. The box is ticked when the member's ending split,
					// including announced units, is effectively zero.
					bool b7status = Math.Abs( rEndSplitPlusAnnounced ) < 0.00001;

					string SSN = member.SSN;

					// The ssnmembers table is consulted only when the member's own SSN is empty
					// and the table holds an entry for memId.
					if ( SSN == "" && ssnmembers.ContainsKey( memId ) ) {
						SSN = (string) ssnmembers[memId];
					}
					string MemberAddress = member.FirstName + " " + member.LastName;
					string MemberTaxAddress = member.Street1 + " " + member.Street2;
					string MemberCity = member.City + " " + member.State + " " + member.Zip;
					string ClubNameAndAddress = ClubName;
					string ClubAddress = Street;
					string ClubCity = City + "  " + State + " " + Zip;

					// IRS checkboxes
					if ( SchedB1 == 3 || SchedB1 == 4 ) {
						k1.c1_1	= false;
						k1.c1_3	= true;
					} else if ( SchedB1 == 2 ) {
						k1.c1_1	= false;
						k1.c1_2	= true;
					}

					double percentOfTotal		= 0;
					double memberContributions	= 0;
					double memberOtherWithdrawals = 0;

					// Example: member charity 50 of club charity 200 is a 0.25 share. With cash
					// contributions of 400, this gives 100 in contributions and -50 in other
					// withdrawals. A zero club charity total gives a 0 share, so the other
					// withdrawals equal the member's charity.
					if ( originalCharity != 0 ) {
						percentOfTotal = memberTotalCharity / originalCharity;
					}
					memberContributions = percentOfTotal * this.TotalCashContributions;
					memberOtherWithdrawals = memberTotalCharity - memberContributions;

					k1.userName = MemberAddress + "    " + SSN;
					k1.f1_6 = SSN;
					k1.f1_7 = MemberAddress;
					k1.f1_8 = MemberTaxAddress;
					k1.f1_9 = MemberCity;
					k1.f1_4 = tin.Length == 2 ? tin[0] : "";
					k1.f1_5 = tin.Length == 2 ? tin[1] : tin[0];
					k1.f1_10 = ClubNameAndAddress;
					k1.f1_11 = ClubAddress;
					k1.f1_12 = ClubCity;

					// Two fields each receive the start split and two receive the end split. The
					// announced-unit splits go to f1_15 and f1_18.
					k1.f1_13 = Format.Financial( rStartSplit );
					k1.f1_14 = Format.Financial( rStartSplit );
					k1.f1_15 = Format.Financial( rStartSplitPlusAnnounced );
					k1.f1_16 = Format.Financial( rEndSplit );
					k1.f1_17 = Format.Financial( rEndSplit );
					k1.f1_18 = Format.Financial( rEndSplitPlusAnnounced );
					
					// Each amount is blank when it rounds to zero at two decimals. A non-negative
					// amount gets a trailing space after the text from Format.Financial.
					k1.f1_33 = Math.Round(memberTotalInterest,2) == 0 ? "" : Format.Financial( memberTotalInterest ) + ( memberTotalInterest >= 0 ? " " : "" );
					k1.f1_34 = Math.Round(memberTotalDividend,2) == 0 ? "" : Format.Financial( memberTotalDividend ) + ( memberTotalDividend >= 0 ? " " : "" );
					k1.f1_48 = Math.Round(memberTotalUseDiv,2) == 0 ? "" : Format.Financial( memberTotalUseDiv ) + ( memberTotalUseDiv >= 0 ? " " : "" );
					k1.f1_49 = Math.Round(memberTotalSTCGPost55,2) == 0 ? "" : Format.Financial( memberTotalSTCGPost55 ) + ( memberTotalSTCGPost55 >= 0 ? " " : "" );
					k1.f1_50 = Math.Round(memberTotalLTCGPost55,2) == 0 ? "" : Format.Financial( memberTotalLTCGPost55 ) + ( memberTotalLTCGPost55 >= 0 ? " " : "" );
					k1.f1_36 = Math.Round(memberTotalSTCG,2) == 0 ? "" : Format.Financial( memberTotalSTCG ) + ( memberTotalSTCG >= 0 ? " " : "" );
					// This field combines long-term and five-year gain. The five-year gain is also
					// shown alone in f1_37.
					k1.f1_38 = Math.Round(memberTotalLTCG + memberTotal5year,2) == 0 ? "" : Format.Financial( memberTotalLTCG + memberTotal5year ) + ( memberTotalLTCG + memberTotal5year >= 0 ? " " : "" );
					k1.f1_37 = Math.Round(memberTotal5year,2) == 0 ? "" : Format.Financial( memberTotal5year ) + ( memberTotal5year >= 0 ? " " : "" );
					k1.f1_39 = Math.Round(memberTotalOtherIncome,2) == 0 ? "" : Format.Financial( memberTotalOtherIncome ) + ( memberTotalOtherIncome >= 0 ? " " : "" );
					k1.f1_43 = Math.Round(memberContributions,2) == 0 ? "" : Format.Financial( memberContributions ) + ( memberContributions >= 0 ? " " : "" );
					k1.f1_52 = Math.Round(memberOtherWithdrawals,2) == 0 ? "" : Format.Financial( memberOtherWithdrawals ) + ( memberOtherWithdrawals >= 0 ? " " : "" );
					k1.f1_45 = Math.Round(memberTotalExpenses,2) == 0 ? "" : Format.Financial( memberTotalExpenses ) + ( memberTotalExpenses >= 0 ? " " : "" );
					k1.f1_51 = Math.Round(memberTotalUnrecaptured,2) == 0 ? "" : Format.Financial( memberTotalUnrecaptured ) + ( memberTotalUnrecaptured >= 0 ? " " : "" );
					k1.f2_2 = Math.Round(SchedENonPassiveIncomeMember,2) == 0 ? "" : Format.Financial( SchedENonPassiveIncomeMember ) + ( SchedENonPassiveIncomeMember >= 0 ? " " : "" );
					k1.f2_3 = Math.Round(SchedENonPassiveLossMember,2) == 0 ? "" : Format.Financial( SchedENonPassiveLossMember ) + ( SchedENonPassiveIncomeMember >= 0 ? " " : "" );
					k1.f2_14 = Math.Round(SchedEPassiveTotalColumns,2) == 0 ? "" : Format.Financial( SchedEPassiveTotalColumns ) + ( SchedEPassiveTotalColumns >= 0 ? " " : "" );
					k1.f2_15 = Math.Round(memberTotalForeignTaxPaidOnColumn,2) == 0 ? "" : Format.Financial( memberTotalForeignTaxPaidOnColumn ) + ( memberTotalForeignTaxPaidOnColumn >= 0 ? " " : "" );
					k1.f2_23 = Math.Round(memberTotalForeignTax,2) == 0 ? "" : Format.Financial( memberTotalForeignTax ) + ( memberTotalForeignTax >= 0 ? " " : "" );
					k1.f2_27 = Math.Round(memberTaxExemptInterest,2) == 0 ? "" : Format.Financial( memberTaxExemptInterest ) + ( memberTaxExemptInterest >= 0 ? " " : "" );
					// The amount is printed negated. The blank check uses the unnegated value,
					// which has the same size.
					k1.f2_29 = Math.Round(memberMiscDoNotDistribute,2) == 0 ? "" : Format.Financial( -memberMiscDoNotDistribute ) + ( -memberMiscDoNotDistribute >= 0 ? " " : "" );
					k1.f2_30 = Math.Round(memberCashWithdrawn,2) == 0 ? "" : Format.Financial( memberCashWithdrawn ) + ( memberCashWithdrawn >= 0 ? " " : "" );
					k1.f2_31 = Math.Round(memberStockWithdrawn,2) == 0 ? "" : Format.Financial( memberStockWithdrawn ) + ( memberStockWithdrawn >= 0 ? " " : "" );
					// The IRS center string goes both to the printed field f1_47 and to IRSCenter.
					k1.f1_47 = k1.IRSCenter = IRScenter;
					k1.c1_7 = b7status;
					k1.c2_1 = !CUtils.isZero( memberTotalForeignTax, 2 );
					k1.c1_8 = Amended;

					// The member id is stored on each statement together with its form fields
					// before the statement is added to the list.
					k1.memId = memId;
					K1s.Add( k1 );

				}
			}

			// The schedule D header fields are set after the member loop. The EIN parts reuse the
			// split made for the return.
			if ( Amended ) {
				SchedD.amended = "amended";
			}
			SchedD.club_name = ClubName;
			SchedD.tin0 = tin[0];
			if ( tin.Length > 1 ) {
				SchedD.tin1 = tin[1];
			}
		}



		/// <summary>
		/// Forwards to the three-argument Load with false as the third argument, filling the given
		/// return and schedule D objects.
		/// </summary>
		public void Load( C1065 i1065, CSchedD SchedD ) {
			Load( i1065, SchedD, false );
		}
	}

}
