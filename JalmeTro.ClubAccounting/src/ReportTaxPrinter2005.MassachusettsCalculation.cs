/*
 * Builds a club's Massachusetts partnership return for one period. CalculateReportMA calls Load,
 * then combines distribution totals, user-entered interest splits and ledger queries into one
 * CF3MA form and one CK1_MA per member with a real share. It also returns whether income, member
 * count and sales stay within fixed limits. Form amounts are digit strings: cents without a
 * decimal point on the form and whole dollars on each K-1, with most losses printed as absolute
 * values plus a sign flag. getF3_MA, getK1_MA and AlreadyGenerated_MA only read rows already
 * stored for the club, returning new empty objects or false when there are none.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2005 : Report
	{
		/// <summary>
		/// Fills iF3 and K1s as out values and returns true only when interest plus dividends is at
		/// most 50000, fewer than 25 K-1s were made, and the period's sale basis total is at most
		/// 100000.
		/// </summary>
		public bool CalculateReportMA( string ClubName, string EIN, string Street, string City, string State,
			string Zip, bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange, string MAInterest,
			string GovInterest, string NonMAInterest, Hashtable ssnmembers, Hashtable residents,
			out CF3MA iF3, out ArrayList K1s )
		{			
			C1065 Form = new C1065( );
			CSchedD Form_D = new CSchedD( );
			Load( Form, Form_D );

			iF3 = new CF3MA(  );
			double ma_int   = 0;
			double nonma_int  = 0;
			double gov_int  = 0;
			// TryParse leaves the value at 0 when the text is empty or not a number, so a blank
			// box means none of that interest; NumberStyles.Number with a null provider accepts
			// thousands separators in the current culture.
			double.TryParse( MAInterest, System.Globalization.NumberStyles.Number, null, out ma_int );
			double.TryParse( NonMAInterest, System.Globalization.NumberStyles.Number, null, out nonma_int );
			double.TryParse( GovInterest, System.Globalization.NumberStyles.Number, null, out gov_int );
			// date_open starts at Now and is passed by ref to FirstTransactionDate, which can
			// replace it; it is then written as eight digits, month, day, year.
			DateTime date_open = DateTime.Now;
			AccountingBusinessLogic.FirstTransactionDate( club, ref date_open );

			iF3.club_date = date_open.ToString( "MMddyyyy" );
			iF3.num_of_partners = Members.Keys.Count;
			iF3.generated = true;
			iF3.club_name = ClubName;
			iF3.club_ein = EIN.Replace( "-", "" );
			iF3.club_address = Street;
			iF3.club_city = City;
			iF3.club_state = State;
			iF3.club_zip = Zip;
			iF3.c1_1 = Initial;
			iF3.c1_2 = Final;
			iF3.c1_3 = NameChange;
			iF3.c1_4 = AddressChange;
			iF3.c1_5 = Amended;
			double interest = GetDistributionTotal( TAccount.DIST_INTEREST );
			double dividend = GetDistributionTotal( TAccount.DIST_DIVIDEND ) + GetDistributionTotal( TAccount.DIST_MMDIVIDEND );
			double lg_cap_gain = GetDistributionTotal( TAccount.DIST_US_LTCG );
			double sh_cap_gain = GetDistributionTotal( TAccount.DIST_US_STCG );
			double inc = GetDistributionTotal( TAccount.DIST_INCOME );
			// gross_income and f15 get the same string: interest plus dividends rounded to cents
			// with the point removed, so 1234.5 becomes "123450" when the culture's decimal
			// separator is a period.
			iF3.gross_income = 
			iF3.f15 = Math.Round( interest + dividend, 2 ).ToString( "0.00" ).Replace( ".", "" );
			// f16, f17, f19 and f21 are set only when the rounded amount is non-zero, so a zero
			// leaves the field as CF3MA starts it.
			if( Math.Round( gov_int, 2 ) != 0 ) iF3.f16 = Math.Round( gov_int, 2 ).ToString( "0.00" ).Replace( ".", "" );
			if( Math.Round( ma_int, 2 ) != 0 ) iF3.f17 = Math.Round( ma_int, 2 ).ToString( "0.00" ).Replace( ".", "" );
			// f18 is the interest and dividends left after the government and Massachusetts
			// amounts; 1000 total, 200 government and 300 MA give "50000".
			if( Math.Round( interest + dividend - gov_int - ma_int, 2 ) != 0 ) iF3.f18 = Math.Round( interest + dividend - gov_int - ma_int, 2 ).ToString( "0.00" ).Replace( ".", "" );
			if( Math.Round( nonma_int, 2 ) != 0 ) iF3.f19 = Math.Round( nonma_int, 2 ).ToString( "0.00" ).Replace( ".", "" ); 
			if( Math.Round( inc , 2 ) != 0 ) iF3.f21 = Math.Round( inc, 2 ).ToString( "0.00" ).Replace( ".", "" );

			// short_term_gain gathers only positive short-term amounts, first from income
			// distributions and then from sales, so it is a gross gain with losses left out.
			double short_term_gain = 0;
			IDbCommand cmd2 = club.DB.Cmd
				(
				" SELECT cin_amount AS Amount " +
				" FROM  " + club.DB.Prefix + "ICA_INCOME I " +
				" WHERE (cin_date <=      @end_date) AND" +
				"        (cin_club =      @club_id) AND" +
				"        (cin_date >=      @start_date) AND" +
				"        (I.cin_type = " + TAccount.DIST_US_STCG + ") " );
			
			club.DB.Param( cmd2, "@end_date", EndDate.AddDays( -1 ) );
			club.DB.Param( cmd2, "@club_id", club.ID );
			club.DB.Param( cmd2, "@start_date", StartDate );
			using( IDataReader r = cmd2.ExecuteReader( ) )
			{
				int fAmount = r.GetOrdinal( "Amount" );
				while( r.Read( ) )
				{
					// Null amounts are skipped and only amounts above zero are added; negative
					// short-term income ends up in stcl below.
					if( !r.IsDBNull( fAmount ) )
					{
						double amount = (double)(decimal)r[ "Amount" ];
						if( amount > 0 ) short_term_gain += amount;
					}
				}
			}

			// Rows are security-ledger entries from sale transactions or with csl_type 1, each
			// joined to its tax lot for the lot's tax date; the amount is sale basis plus cost
			// basis.
			IDbCommand cmd = club.DB.Cmd
				(
				" SELECT SL.csl_date AS DateStamp," +
				"         SL.csl_sale_basis + SL.csl_cost_basis AS Amount," +
				"         TL.ctl_tax_date as TaxDate " +
				" FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN        " +
				club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN        " +
				club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id " +
				" WHERE (SL.csl_date <= @end_date) AND" +
				"        (SL.csl_club = @club_id) AND" +
				"        (SL.csl_date >= @start_date) AND" +
				"        (T.ctx_type = " + TAccount.SELL_SECURITY + " or SL.csl_type = 1) " );
			
			club.DB.Param( cmd, "@end_date", EndDate.AddDays( -1 ) );
			club.DB.Param( cmd, "@club_id", club.ID );
			club.DB.Param( cmd, "@start_date", StartDate );
			using( IDataReader r = cmd.ExecuteReader( ) )
			{
				while( r.Read( ) )
				{
					DateTime TaxDate = (DateTime)r[ "TaxDate" ];
					DateTime DateStamp = (DateTime)r[ "DateStamp" ];
					double amt = (double)(decimal)r[ "Amount" ];
					// Get_Gain_Type classifies each row from the sale date, the lot's tax date and
					// the amount; only short-term rows with a positive amount add to the gain.
					int gain_type = Main.Get_Gain_Type( DateStamp, TaxDate, amt );
					if( gain_type == TAccount.DIST_US_STCG )
						if( amt > 0 ) 
							short_term_gain += amt;
				}
			}

			// stcl is the rest of the net short-term distribution, so stcg + stcl always equals
			// sh_cap_gain; with a net of 600 and gains of 1000, stcl is -400.
			iF3.stcg = short_term_gain;
			iF3.stcl = sh_cap_gain - short_term_gain;
			if( Math.Round( short_term_gain, 2 ) != 0 ) iF3.f22 = Math.Round( short_term_gain, 2 ).ToString( "0.00" ).Replace( ".", "" );
			if( Math.Round( sh_cap_gain - short_term_gain, 2 ) != 0 )
			{
				// The printed value is the absolute amount and c23_neg marks a negative one, as
				// c26_neg does for long-term.
				iF3.f23 = Math.Round( Math.Abs( sh_cap_gain - short_term_gain ), 2 ).ToString( "0.00" ).Replace( ".", "" );
				if( sh_cap_gain - short_term_gain < 0 ) iF3.c23_neg = true;
			}
			if( Math.Round( lg_cap_gain, 2 ) != 0 )
			{
				iF3.f26 = Math.Round( Math.Abs( lg_cap_gain ), 2 ).ToString( "0.00" ).Replace( ".", "" );
				if( lg_cap_gain < 0 ) iF3.c26_neg = true;
			}
			
			K1s = new ArrayList( );
			// Each member whose share is not negligible gets one CK1_MA, added in the order
			// Members yields its keys.
			foreach( int MemberID in Members.Keys )
			{
				DistMember m = (DistMember)Members[ MemberID ];
				double tSUnits = totalStartUnits;
				double tEUnits = totalEndUnits;
				// End totals below .003 units count as zero, which makes every end portion 0
				// instead of a division by a leftover fraction of a unit.
				if( tEUnits < .003 ) tEUnits = 0;
				double tSUAnn = totalStartUnitsPlusAnnounced;
				double tEUAnn = totalEndUnitsPlusAnnounced;
				if( tEUAnn < .003 ) tEUAnn = 0;
				// Portions are percentages of the total units, 0 when the total is zero; 25 of 200
				// units gives 12.5.
				double start_portion = tSUnits != 0 ? 100 * m.StartUnits / tSUnits : 0;
				double end_portion = tEUnits != 0 ? 100 * m.EndUnits / tEUnits : 0;
				double ann_sp = tSUAnn != 0 ? 100 * m.StartUnitsPlusAnnounced / tSUAnn : 0;
				double ann_ep = tEUAnn != 0 ? 100 * m.EndUnitsPlusAnnounced / tEUAnn : 0;
				// A member whose four portions are all under .00001 percent gets no K-1 and is not
				// counted in K1s.Count.
				if( Math.Abs( start_portion ) < .00001 && Math.Abs( end_portion ) < .00001 && Math.Abs( ann_sp ) < .00001 && Math.Abs( ann_ep ) < .00001 ) continue;
				CK1_MA iK1 = new CK1_MA();
				double dInterest = GetMemberAllocation( MemberID, TAccount.DIST_INTEREST );
				double dDividend = GetMemberAllocation( MemberID, TAccount.DIST_DIVIDEND ) + GetMemberAllocation( MemberID, TAccount.DIST_MMDIVIDEND );
				double sGainLoss = GetMemberAllocation( MemberID, TAccount.DIST_US_STCG );
				double lGainLoss = GetMemberAllocation( MemberID, TAccount.DIST_US_LTCG );
				double dIncome = GetMemberAllocation( MemberID, TAccount.DIST_INCOME );
				// These three are negated here and subtracted again in dNonSigDist, so there each
				// adds its allocation with the sign it is stored with.
				double dCharity = -GetMemberAllocation( MemberID, TAccount.DIST_CHARITY );
				double dExpense = -GetMemberAllocation( MemberID, TAccount.DIST_EXPENSE );
				double dExempt = GetMemberAllocation( MemberID, TAccount.DIST_TAX_FREE_INTEREST );
				double dNonDeduct = GetMemberAllocation( MemberID, TAccount.DIST_EXPENSE_NODEDUCT );
				double dForeign = -GetMemberAllocation( MemberID, TAccount.DIST_FOREIGN_TAX );
				
				// The form-wide MA, non-MA and government interest are split by end-of-period
				// ownership only; 1000 of MA interest at 12.5 percent gives 125.
				double maInt = ma_int * end_portion / 100;
				double nonmaInt = nonma_int * end_portion / 100;
				double govInt = gov_int * end_portion / 100;
				// The member's short-term result is split in the ratio stcg : stcl; with stcg
				// 1000, stcl -400 and sGainLoss 60, short_gain is 100 and short_loss -40, and both
				// are 0 when the net is 0.
				double short_gain = ( iF3.stcg + iF3.stcl ) != 0 ? sGainLoss * iF3.stcg / ( iF3.stcg + iF3.stcl ) : 0;
				double short_loss = ( iF3.stcg + iF3.stcl ) != 0 ? sGainLoss * iF3.stcl / ( iF3.stcg + iF3.stcl ) : 0;

				iK1.club_ein = EIN.Replace( "-", "" );
				iK1.club_name = ClubName;
				iK1.club_address = Street;
				iK1.club_city = City;
				iK1.club_state = State;
				iK1.club_zip = Zip;
				iK1.name = m.FirstName + " " + m.LastName;
				iK1.ssn = m.SSN.Replace( "-", "" );
				iK1.address = m.Street1 + " " + m.Street2;
				iK1.city = m.City;
				iK1.state = m.State;
				iK1.zip = m.Zip;
				// A member counts as a resident when its ID is a key in residents, and c1_2 is
				// always the opposite of c1_1.
				iK1.c1_1 = residents.ContainsKey( MemberID );
				iK1.c1_2 = !iK1.c1_1;
				iK1.c1_3 = Final;
				iK1.c1_4 = Amended;
				// Each pair passes the fraction, not the percentage, so 12.5 percent goes in as
				// 0.125, and getFloatPart gets 5 as its last argument; f31 and f32 carry the same
				// start and end values, and f33 uses the ones that include announced units.
				iK1.f31_1 = CUtils.getIntPart( start_portion / 100, false, true );
				iK1.f31_2 = CUtils.getFloatPart( start_portion / 100, false, true, 5 );
				iK1.f31_3 = CUtils.getIntPart( end_portion / 100, false, true );
				iK1.f31_4 = CUtils.getFloatPart( end_portion / 100, false, true, 5 );
				iK1.f32_1 = CUtils.getIntPart( start_portion / 100, false, true );
				iK1.f32_2 = CUtils.getFloatPart( start_portion / 100, false, true, 5 );
				iK1.f32_3 = CUtils.getIntPart( end_portion / 100, false, true );
				iK1.f32_4 = CUtils.getFloatPart( end_portion / 100, false, true, 5 );
				iK1.f33_1 = CUtils.getIntPart( ann_sp / 100, false, true );
				iK1.f33_2 = CUtils.getFloatPart( ann_sp / 100, false, true, 5 );
				iK1.f33_3 = CUtils.getIntPart( ann_ep / 100, false, true );
				iK1.f33_4 = CUtils.getFloatPart( ann_ep / 100, false, true, 5 );
				// K-1 amounts are rounded to whole dollars; f10 is the member's interest and
				// dividends less its government and MA shares.
				iK1.f8 = Math.Round( govInt, 0 ).ToString( "0" );
				iK1.f9 = Math.Round( maInt, 0 ).ToString( "0" );
				iK1.f10 = Math.Round( dInterest + dDividend - govInt - maInt , 0 ).ToString( "0" );
				iK1.f11 = Math.Round( nonmaInt, 0 ).ToString( "0" );
				iK1.f13 = Math.Round( dIncome, 0 ).ToString( "0" );
				iK1.f14 = Math.Round( short_gain, 0 ).ToString( "0" );
				// Short-term loss and long-term result print as absolute values, with c15 and c18
				// marking negatives.
				iK1.f15 = Math.Round( Math.Abs( short_loss ), 0 ).ToString( "0" );
				iK1.f18 = Math.Round( Math.Abs( lGainLoss ), 0 ).ToString( "0" );
				if( short_loss < 0 ) iK1.c15 = true;
				if( lGainLoss < 0 ) iK1.c18 = true;

				double dStartBasis = Distributions.MemberBasis( club, StartDate, MemberID );
				// dSigDist takes out the member's government interest but adds its non-MA
				// interest, plus short gain and loss (which sum to sGainLoss) and the long-term
				// result.
				double dSigDist = dInterest + dDividend - govInt + nonmaInt + dIncome + short_gain + short_loss + lGainLoss;
				// dNonSigDist uses the full allocated amounts, including tax-free interest and
				// nondeductible expense.
				double dNonSigDist = dInterest + dDividend + sGainLoss + lGainLoss + dIncome + dExempt - dCharity - dExpense - dForeign + dNonDeduct;
				double dEndBasis = 0;
				// Sums the member's cost basis on unit-ledger rows from cash deposits and member
				// fees in the period; the join to the transaction also requires the dates to
				// match.
				IDbCommand cmd3 = club.DB.Cmd
					(
					" SELECT SUM(cul_cost_basis) AS Basis " +
					" FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " +
					club.DB.Prefix + "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date " +
					" WHERE cul_date <=      @end_date" +
					" AND" +
					"        cul_date >=      @start_date AND" +
					"        cul_club =      @club_id AND" +
					"        cul_member =      @member_id AND" +
					"        ctx_type in (" + TAccount.DEPOSIT_CASH + "," + TAccount.MEMBER_FEE + ")");

				// Like the other queries, this one subtracts a day from EndDate, so with <= its
				// range stops at the last day of the period.
				IDataParameter endDate = club.DB.Param( cmd3, "@end_date", EndDate.AddDays( -1 ) );
				club.DB.Param( cmd3, "@start_date", StartDate );
				club.DB.Param( cmd3, "@club_id", club.ID );
				club.DB.Param( cmd3, "@member_id", MemberID );
				using( IDataReader r3 = cmd3.ExecuteReader( ) )
				{
					// SUM yields one row, null when nothing matches, and dEndBasis then stays 0.
					while( r3.Read( ) )
					{
						if( !r3.IsDBNull( r3.GetOrdinal( "Basis" ) ) )
							dEndBasis = (double)(decimal)r3[ "Basis" ];
					}
				}
				double dEndBasis2 = Distributions.MemberBasis( club, EndDate, MemberID );
				// dEndBasis2 counts the deposits and fees dated EndDate too; they belong to the
				// next period, as in dEndBasis, so they come off dEndBasis2 and dEndBasis1 still
				// balances.
				endDate.Value = EndDate;
				// cmd3 runs again after r3's using block has closed its reader, now with EndDate
				// itself in range, so the result is the earlier sum plus anything dated EndDate,
				// or DBNull when there is none.
				object onEndDate = cmd3.ExecuteScalar( );
				// A sum of 700 through EndDate against 500 before it takes 200 off dEndBasis2; a
				// DBNull result is not decimal and changes nothing.
				if( onEndDate is decimal ) dEndBasis2 -= (double)(decimal)onEndDate - dEndBasis;
				// Opening basis plus full distributions plus deposits minus closing basis: 1000 +
				// 50 + 200 - 1200 gives 50.
				double dEndBasis1 = dStartBasis + dNonSigDist + dEndBasis - dEndBasis2;
				iK1.f25 = Math.Round( Math.Abs( dStartBasis ), 0 ).ToString( "0" );
				iK1.f26 = Math.Round( Math.Abs( dSigDist ), 0 ).ToString( "0" );
				iK1.f27 = Math.Round( Math.Abs( dNonSigDist ), 0 ).ToString( "0" );
				// f28 and f29 keep their sign in the text, such as "-50", and have no sign flag.
				iK1.f28 = Math.Round( dEndBasis, 0 ).ToString( "0" );
				iK1.f29 = Math.Round( dEndBasis1, 0 ).ToString( "0" );
				iK1.f30 = Math.Round( Math.Abs( dEndBasis2 ), 0 ).ToString( "0" );
				if( dStartBasis < 0 ) iK1.c25 = true;
				if( dSigDist < 0 ) iK1.c26 = true;
				if( dNonSigDist < 0 ) iK1.c27 = true;
				if( dEndBasis2 < 0 ) iK1.c30 = true;

				// Zero amounts become empty strings and their sign flags are cleared, so a blank
				// field never carries a negative mark.
				if( iK1.f8.Equals( "0" ) ) iK1.f8 = "";
				if( iK1.f9.Equals( "0" ) ) iK1.f9 = "";
				if( iK1.f10.Equals( "0" ) ) iK1.f10 = "";
				if( iK1.f11.Equals( "0" ) ) iK1.f11 = "";
				if( iK1.f13.Equals( "0" ) ) iK1.f13 = "";
				if( iK1.f14.Equals( "0" ) ) iK1.f14 = "";
				if( iK1.f15.Equals( "0" ) ) { iK1.f15 = ""; iK1.c15 = false; }
				if( iK1.f18.Equals( "0" ) ) { iK1.f18 = ""; iK1.c18 = false; }
				if( iK1.f25.Equals( "0" ) ) { iK1.f25 = ""; iK1.c25 = false; }
				if( iK1.f26.Equals( "0" ) ) { iK1.f26 = ""; iK1.c26 = false; }
				if( iK1.f27.Equals( "0" ) ) { iK1.f27 = ""; iK1.c27 = false; }
				if( iK1.f28.Equals( "0" ) ) iK1.f28 = "";
				if( iK1.f29.Equals( "0" ) ) iK1.f29 = "";
				if( iK1.f30.Equals( "0" ) ) { iK1.f30 = ""; iK1.c30 = false; }
				iK1.memId = MemberID;

				K1s.Add( iK1 );
			}

			// Totals sale basis over every ledger row in the period, not just sales; csl_date <
			// EndDate matches the other queries' EndDate minus one day for dates without a time of
			// day.
			IDbCommand cmd4 = club.DB.Cmd
				(
				" select sum(csl_sale_basis) as TotalSell" +
				"    from " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
				"    where csl_club =  @club" +
				"      and csl_date >= @start_date" +
				"      and csl_date <  @end_date " );

			club.DB.Param( cmd4, "@club", club.ID );
			club.DB.Param( cmd4, "@start_date", StartDate );
			club.DB.Param( cmd4, "@end_date", EndDate );

			double dSellTotal = 0;
			using( IDataReader r4 = cmd4.ExecuteReader( ) )
			{
				while( r4.Read( ) )
				{
					if( !r4.IsDBNull( r4.GetOrdinal( "TotalSell" ) ) )
						dSellTotal += (double)(decimal)r4[ "TotalSell" ];}
			}
			return ( interest + dividend <= 50000 && K1s.Count < 25 && dSellTotal <= 100000 );
		}

		/// <summary>
		/// Reads the stored K-1 row for this club and member, using only the first row; with no
		/// row, a new unfilled CK1_MA is returned, and fields the row does not hold, such as the
		/// ownership pairs and memId, stay unset either way.
		/// </summary>
		public CK1_MA getK1_MA( int MemberID )
		{
			IDbCommand cmd = club.DB.Cmd
				( "select *" +
				"   from " + club.DB.Prefix + "ICA_TAX05_MA_K1" +
				"   where tma2_club =      @club" + 
				" and tma2_member=@member" );

			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@member", MemberID );

			CK1_MA iK1 = new CK1_MA();
			using( IDataReader r = cmd.ExecuteReader( ) )
			{
				if( r.Read( ) )
				{
					// Each column is cast directly, so a null column would make its cast throw.
					iK1.name = (string)r[ "tma2_name" ];
					iK1.ssn = (string)r[ "tma2_ssn" ];
					iK1.address = (string)r[ "tma2_address" ];
					iK1.city = (string)r[ "tma2_city" ];
					iK1.state = (string)r[ "tma2_state" ];
					iK1.zip = (string)r[ "tma2_zip" ];
					iK1.club_name = (string)r[ "tma2_club_name" ];
					iK1.club_ein = (string)r[ "tma2_club_ein" ];
					iK1.club_address = (string)r[ "tma2_club_address" ];
					iK1.club_city = (string)r[ "tma2_club_city" ];
					iK1.club_state = (string)r[ "tma2_club_state" ];
					iK1.club_zip = (string)r[ "tma2_club_zip" ];
					iK1.f8 = (string)r[ "tma2_f8" ];
					iK1.f9 = (string)r[ "tma2_f9" ];
					iK1.f10 = (string)r[ "tma2_f10" ];
					iK1.f11 = (string)r[ "tma2_f11" ];
					iK1.f13 = (string)r[ "tma2_f13" ];
					iK1.f14 = (string)r[ "tma2_f14" ];
					iK1.f15 = (string)r[ "tma2_f15" ];
					iK1.f18 = (string)r[ "tma2_f18" ];
					iK1.f25 = (string)r[ "tma2_f25" ];
					iK1.f26 = (string)r[ "tma2_f26" ];
					iK1.f27 = (string)r[ "tma2_f27" ];
					iK1.f28 = (string)r[ "tma2_f28" ];
					iK1.f29 = (string)r[ "tma2_f29" ];
					iK1.f30 = (string)r[ "tma2_f30" ];
					iK1.c1_1 = (bool)r[ "tma2_c1_1" ];
					iK1.c1_2 = (bool)r[ "tma2_c1_2" ];
					iK1.c15 = (bool)r[ "tma2_c15" ];
					iK1.c18 = (bool)r[ "tma2_c18" ];
					iK1.c25 = (bool)r[ "tma2_c25" ];
					iK1.c26 = (bool)r[ "tma2_c26" ];
					iK1.c27 = (bool)r[ "tma2_c27" ];
					iK1.c30 = (bool)r[ "tma2_c30" ];
				}
			}
			return iK1;
		}

		/// <summary>
		/// Reads the stored form row for the club, using only the first row, or returns a new CF3MA
		/// when there is none; c1_6 to c1_12 come from the row, though CalculateReportMA sets only
		/// c1_1 to c1_5.
		/// </summary>
		public CF3MA getF3_MA()
		{
			IDbCommand cmd = club.DB.Cmd
				( "select *" +
				"   from " + club.DB.Prefix + "ICA_TAX05_MA_F3" +
				"   where tma1_club =      @club" );

			club.DB.Param( cmd, "@club", club.ID );

			CF3MA iF3 = new CF3MA();
			using( IDataReader r = cmd.ExecuteReader( ) )
			{
				if( r.Read( ) )
				{
					iF3.club_name = (string)r[ "tma1_club_name" ];
					iF3.club_ein = (string)r[ "tma1_club_ein" ];
					iF3.club_address = (string)r[ "tma1_club_address" ];
					iF3.club_city = (string)r[ "tma1_club_city" ];
					iF3.club_state = (string)r[ "tma1_club_state" ];
					iF3.club_zip = (string)r[ "tma1_club_zip" ];
					iF3.gross_income = (string)r[ "tma1_gross_income" ];
					iF3.f15 = (string)r[ "tma1_f15" ];
					iF3.f16 = (string)r[ "tma1_f16" ];
					iF3.f17 = (string)r[ "tma1_f17" ];
					iF3.f18 = (string)r[ "tma1_f18" ];
					iF3.f19 = (string)r[ "tma1_f19" ];
					iF3.f21 = (string)r[ "tma1_f21" ];
					iF3.f22 = (string)r[ "tma1_f22" ];
					iF3.f23 = (string)r[ "tma1_f23" ];
					iF3.f26 = (string)r[ "tma1_f26" ];
					iF3.num_of_partners = (int)r[ "tma1_num_of_partners" ];
					iF3.c1_1 = (bool)r[ "tma1_c1_1" ];
					iF3.c1_2 = (bool)r[ "tma1_c1_2" ];
					iF3.c1_3 = (bool)r[ "tma1_c1_3" ];
					iF3.c1_4 = (bool)r[ "tma1_c1_4" ];
					iF3.c1_5 = (bool)r[ "tma1_c1_5" ];
					iF3.c1_6 = (bool)r[ "tma1_c1_6" ];
					iF3.c1_7 = (bool)r[ "tma1_c1_7" ];
					iF3.c1_8 = (bool)r[ "tma1_c1_8" ];
					iF3.c1_9 = (bool)r[ "tma1_c1_9" ];
					iF3.c1_10 = (bool)r[ "tma1_c1_10" ];
					iF3.c1_11 = (bool)r[ "tma1_c1_11" ];
					iF3.c1_12 = (bool)r[ "tma1_c1_12" ];
					iF3.c23_neg = (bool)r[ "tma1_c23_neg" ];
					iF3.c26_neg = (bool)r[ "tma1_c26_neg" ];
					// stcg and stcl are the unformatted sums behind f22 and f23, stored as
					// decimals and read back as doubles.
					iF3.stcg = (double)(decimal)r[ "tma1_stcg" ];
					iF3.stcl = (double)(decimal)r[ "tma1_stcl" ];}
			}
			return iF3;
		}

		/// <summary>
		/// Returns true when any form row exists for the club, whatever it holds.
		/// </summary>
		public bool AlreadyGenerated_MA()
		{
			IDbCommand cmd = club.DB.Cmd
				( "select *" +
				"   from " + club.DB.Prefix + "ICA_TAX05_MA_F3" +
				"   where tma1_club =      @club" );

			club.DB.Param( cmd, "@club", club.ID );

			using( IDataReader r = cmd.ExecuteReader( ) )
			{
				if( r.Read( ) )
					return true;
			}
			return false;
		}
	}
}
