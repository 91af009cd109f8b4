/*
 * Computes the club's federal partnership return data: the Form 1065 fields, a Schedule D header
 * and one K-1 record for each member with any activity. Values come from club-level distribution
 * totals and per-member allocations. The first CalculateReport overload runs the out-parameter
 * overload. Then, in one transaction, it deletes the club's earlier rows from six tables and
 * inserts the new records. The calculating overload reads instance state set elsewhere in the
 * class, such as Members, the start and end unit totals, TotalForTax, totalDistributed and the
 * withdrawal and cash-contribution totals.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Testing;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
		/// <summary>
		/// Calculates the return and replaces the club's stored results with it.
		/// </summary>
		public void    CalculateReport (		
				string ClubName,
				string EIN,
				string Street,
				string City,
				string State,
				string Zip,
				DateTime FoundingDate,
				int SchedB1,
				string SchedB1Other,
				bool SchedB2,
				bool SchedB3,
				bool SchedB4,
				string SchedB4Name,
				string SchedB4SSN,
				string SchedB4Street,
				string SchedB4City,
				string SchedB4State,
				string SchedB4Zip,
				bool SchedB5,
				bool SchedB6,
				bool SchedB7,
				string SchedB8Num,
				bool SchedB9,
				string SchedB9ForeignCountry,
				bool SchedB10,
				string SchedB10Num,
				string SchedB11Num,
				string IRScenter,
				bool Amended,
				double hurricane_donations,
				Hashtable ssnmembers
			)
		{
			C1065		i1065 = new C1065();
			CSchedD		SchedD = new CSchedD();
			ArrayList	K1s = new ArrayList();
	
			
			// All calculation happens here, before the transaction starts, so an exception from
			// the calculation leaves the stored rows as they were.
			CalculateReport (	ClubName,
								EIN,
								Street,
								City,
								State,
								Zip,
								FoundingDate,
								SchedB1,
								SchedB1Other,
								SchedB2,
								SchedB3,
								SchedB4,
								SchedB4Name,
								SchedB4SSN,
								SchedB4Street,
								SchedB4City,
								SchedB4State,
								SchedB4Zip,
								SchedB5,
								SchedB6,
								SchedB7,
								SchedB8Num,
								SchedB9,
								SchedB9ForeignCountry,
								SchedB10,
								SchedB10Num,
								SchedB11Num,
								IRScenter,
								Amended,
								hurricane_donations,
								ssnmembers,
								out i1065,
								out SchedD,
								out K1s);



			// save results
			IDisposable tran = club.DB.BeginTran();

			// If any delete or insert throws, CommitTran is skipped and the finally block only
			// disposes the transaction handle.
			try
			{
				//cleanup
				IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_1065_ATT2		where ct6_club =	@club");	
				// The club id is bound as a parameter; only the table prefix is concatenated into
				// the SQL. The deletes run from the attachment tables through Schedule D and the
				// K-1 table, and the main 1065 table is deleted last. Each table names its club
				// column differently.
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_1065_ATT1		where ct5_club =	@club");	
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
			
				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_SCHED_D_ATT		where ct4_club =	@club");	
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
			
				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_SCHED_D			where ct3_club =	@club");	
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
			
				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_K1				where ct2_club =	@club");	
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX08_1065				where ct1_club =	@club");	
				club.DB.Param(cmd, "@club",  club.ID);
				cmd.ExecuteNonQuery();
			
				// Inserts run only after every delete, writing one 1065 record, one Schedule D
				// record and one record per K-1 in list order.
				Insert1065 ( i1065 );
				InsertSchedD ( SchedD );
				foreach (C1065K1 xK1 in K1s)
				{
					InsertK1 ( xK1 );
				}
							
				// Reached only when every delete and insert has succeeded.
				club.DB.CommitTran();
			}
			finally
			{
				// Null-checked before disposing.
				if(tran!=null) tran.Dispose();
			}
		}

 
		/// <summary>
		/// Fills the three out parameters without writing them anywhere. K1s gets a C1065K1 only
		/// for members whose percentages or amounts are not all near zero.
		/// </summary>
		public void CalculateReport (		
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			DateTime FoundingDate,
			int SchedB1,
			string SchedB1Other,
			bool SchedB2,
			bool SchedB3,
			bool SchedB4,
			string SchedB4Name,
			string SchedB4SSN,
			string SchedB4Street,
			string SchedB4City,
			string SchedB4State,
			string SchedB4Zip,
			bool SchedB5,
			bool SchedB6,
			bool SchedB7,
			string SchedB8Num,
			bool SchedB9,
			string SchedB9ForeignCountry,
			bool SchedB10,
			string SchedB10Num,
			string SchedB11Num,
			string IRScenter,
			bool Amended,
			double hurricane_donations,
			Hashtable ssnmembers,
			out C1065		i1065,
			out CSchedD		SchedD,
			out ArrayList	K1s
		)
		{
			double	dividends ;
			double	qualified_dividends = 0 ;
			double	interest ;
			double	tax_free_interest ;
			double	long_term;
			double	unrecap_1250;
			double	long_term_post_55 = 0 ;
			double	short_term_post_55 = 0 ;
			double	short_term;
			double	five_year;
			double	charity;
			double	formation;
			double	contributions;
			double	expenses;
			double	partnership_expenses_nodeduct;

			double	foreign_taxes;

			// New objects are filled by Load first, and the inputs below then overwrite individual
			// fields on top of that base.
			i1065 = new C1065();
			SchedD = new CSchedD();

			// Calls the two-argument wrapper at the end of the class, which passes false.
			Load ( i1065, SchedD );

			// Values 1 to 5 select one check box. Any other value, such as 0 or 7, checks c2_15
			// and copies SchedB1Other into f2_18.
			if ( SchedB1 == 1 ) i1065.c2_10 = true;
			else if ( SchedB1 == 2 ) i1065.c2_11 = true;
			else if ( SchedB1 == 3 ) i1065.c2_12 = true;
			else if ( SchedB1 == 4 ) i1065.c2_13 = true;
			else if ( SchedB1 == 5 ) i1065.c2_14 = true;
			else
			{
				i1065.c2_15 = true ;
				i1065.f2_18 = SchedB1Other;
			}

			// Each yes/no answer sets a pair of boxes to the value and its negation, so one box of
			// each pair is checked.
			i1065.c2_16 = SchedB2;
			i1065.c2_26 = !SchedB2;

			i1065.c2_17 = SchedB3;
			i1065.c2_27 = !SchedB3;

			i1065.c2_18 = SchedB4;
			i1065.c2_28 = !SchedB4;

			i1065.c2_20 = SchedB5;
			i1065.c2_30 = !SchedB5;

			i1065.c2_21 = SchedB6;
			i1065.c2_31 = !SchedB6;

			i1065.c2_22 = SchedB7;
			i1065.c2_32 = !SchedB7;

			i1065.f2_102 = SchedB8Num;

			i1065.c2_23 = SchedB9;
			// The country text, like SchedB10Num below, is copied only on a yes answer; otherwise
			// the field keeps what Load put there.
			if ( SchedB9 ) i1065.f2_101 = SchedB9ForeignCountry;
			i1065.c2_33 = !SchedB9;

			i1065.c2_25 = SchedB10;
			if ( SchedB10 ) i1065.f2_103 = SchedB10Num;
			i1065.c2_35 = !SchedB10;

			i1065.f2_104 = SchedB11Num;

			// Set to true for every club, whatever the inputs.
			i1065.c2_19 = true;


			// Club totals come from GetDistributionTotal per TAccount category. Dividends add
			// regular and money-market dividends.
			interest				= GetDistributionTotal ( TAccount.DIST_INTEREST );
			dividends				= GetDistributionTotal ( TAccount.DIST_DIVIDEND ) +
			                          GetDistributionTotal ( TAccount.DIST_MMDIVIDEND );
			
			qualified_dividends      = GetDistributionTotal ( TAccount.DIST_QDIVIDEND );

			short_term				= GetDistributionTotal ( TAccount.DIST_US_STCG );

			long_term				= GetDistributionTotal ( TAccount.DIST_US_LTCG );

			short_term_post_55		= GetDistributionTotal ( TAccount.DIST_US_STCG_POST_55 );

			long_term_post_55		= GetDistributionTotal ( TAccount.DIST_US_LTCG_POST_55 );

			five_year				= GetDistributionTotal ( TAccount.DIST_US_5YCG );
			// Kept as the denominator that spreads the unrecaptured gain across members in the
			// loop below.
			double total_long_term	= long_term + five_year ;

			unrecap_1250			= GetDistributionTotal ( TAccount.DIST_UNRECAP_1250 );
			double total_unrecap_1250 = unrecap_1250 ;

			// Negated, like expenses and foreign taxes below, so a negative distribution total
			// becomes a positive figure.
			charity					= - GetDistributionTotal ( TAccount.DIST_CHARITY );

			formation				= GetDistributionTotal ( TAccount.DIST_INCOME );

			expenses				= - GetDistributionTotal ( TAccount.DIST_EXPENSE );

			// Example: interest 100, dividends 50, formation 20 gives contributions 170.
			contributions		    = interest + dividends + formation ;
			double other_deductions = expenses ;
			// The club level takes TotalForTax as is; each member's share is TotalForTax scaled by
			// that member's current percent.
			double nonqualified_dividends = TotalForTax;
			double other_amount = 0 ;

			foreign_taxes			= - GetDistributionTotal ( TAccount.DIST_FOREIGN_TAX );

			tax_free_interest       = GetDistributionTotal ( TAccount.DIST_TAX_FREE_INTEREST );
            
			partnership_expenses_nodeduct = GetDistributionTotal ( TAccount.DIST_EXPENSE_NODEDUCT ) ;

			double isc_cash_withdrawn = TotalCashWithdrawn ;
			double isc_non_financial = TotalStockWithdrawn ;
			// Example: totalDistributed 5000, nondeductible expenses 200, tax-free interest 300
			// gives 4500.
			double net_cash_dist = totalDistributed - partnership_expenses_nodeduct - tax_free_interest;
			double all_cash_dist = net_cash_dist;


			// determine if its first year of operation
			if (FoundingDate.Year == StartDate.Year)
				i1065.c1_1 = true;
    
			// determine if the club liquidated all units
			if (Math.Abs(totalEndUnits) < 0.0001)
				i1065.c1_3 = true;

			// determine if its amended return

			i1065.c1_7 =  Amended;
		

		
		// set main club fields

			string [] numTIN = { "", "" };
			// Keeps only the digits of the EIN. "12-3456789" becomes "123456789" and splits into
			// "12" and "3456789". Fewer than two digits leaves both parts empty, and exactly two
			// leaves the second part empty.
			string TINnodash = "" ;
			foreach (char c in EIN) 
				if (c >= '0' && c <= '9') TINnodash += c ;
			if ( TINnodash.Length >= 2 ) numTIN[0] = TINnodash.Substring ( 0, 2 );
			if ( TINnodash.Length > 2 ) numTIN[1] = TINnodash.Substring ( 2 );

			i1065.f1_4 = ClubName;
			i1065.f2_201 = ClubName;
			i1065.f3_201 = ClubName;
			i1065.f4_201 = ClubName;
			i1065.f1_5 = Street;
			i1065.f1_7 = City + " " + State + " " + Zip;
			i1065.f1_58 = numTIN[0];
			if ( numTIN.Length > 1 ) i1065.f1_9 = numTIN[1];

			i1065.f2_202 = EIN;
			i1065.f3_202 = EIN;
			i1065.f4_202 = EIN;
			i1065.f1_10 = FoundingDate.ToShortDateString();
			// Counts every member, including those who get no K-1 below.
			i1065.f1_15 = Members.Count + "";

			i1065.f2_19 = SchedB4Name;
			i1065.f2_20 = SchedB4SSN;
			i1065.f2_21 = SchedB4Street;
			i1065.f2_22 = SchedB4City + " " + SchedB4State + " " + SchedB4Zip;
		
		// save schedule K values
			i1065.f3_11 = CUtils.getIntPart(interest, true);
			// Schedule K amounts are written as an integer part and a fractional part through
			// CUtils.
			i1065.f3_12 = CUtils.getFloatPart(interest, true);

			i1065.f3_13 = CUtils.getIntPart(dividends, true);
			i1065.f3_14 = CUtils.getFloatPart(dividends, true);

			// Blank when the value rounds to zero at two decimals; otherwise the decimal point
			// becomes a space. Unrecaptured gain below works the same way. Short-term post-55 gain
			// is blanked but keeps its point, and long-term post-55 gain is never blanked.
			i1065.f3_102 = Format.Financial( qualified_dividends ); if (Math.Round(qualified_dividends, 2) == 0) i1065.f3_102 = ""; else i1065.f3_102 = i1065.f3_102.Replace(".", " ");

			i1065.f3_107 = Format.Financial( unrecap_1250 ); if ( Math.Round ( unrecap_1250, 2 ) == 0 ) i1065.f3_107 = ""; else i1065.f3_107 = i1065.f3_107.Replace(".", " ");
			i1065.f3_105 = Format.Financial( short_term_post_55 ); if ( Math.Round ( short_term_post_55, 2 ) == 0 ) i1065.f3_105 = "";
			i1065.f3_106 = Format.Financial( long_term_post_55 );

			i1065.f3_17 = CUtils.getIntPart(short_term, true);
			i1065.f3_18 = CUtils.getFloatPart(short_term, true);

			// The long-term line includes five-year gain, and f3_75 repeats the five-year part
			// alone.
			i1065.f3_19 = CUtils.getIntPart(long_term + five_year, true);
			i1065.f3_20 = CUtils.getFloatPart(long_term + five_year, true);
			i1065.f3_75 = Format.Financial( five_year ); if ( Math.Round ( five_year, 2 ) == 0 ) i1065.f3_75 = "";

			i1065.f3_21 = CUtils.getIntPart(formation, true);
			i1065.f3_22 = CUtils.getFloatPart(formation, true);

			i1065.f3_29 = CUtils.getIntPart(charity, true);
			i1065.f3_30 = CUtils.getFloatPart(charity, true);

			i1065.f3_33 = CUtils.getIntPart(expenses, true);
			i1065.f3_34 = CUtils.getFloatPart(expenses, true);

			i1065.f3_55 = CUtils.getIntPart(contributions, true);
			i1065.f3_56 = CUtils.getFloatPart(contributions, true);
			i1065.f3_57 = CUtils.getIntPart(other_deductions, true);
			i1065.f3_58 = CUtils.getFloatPart(other_deductions, true);
			i1065.f3_103 = CUtils.getIntPart(other_amount, true);
            i1065.f3_104 = CUtils.getFloatPart(other_amount, true);

			i1065.f3_101 = Format.Financial(nonqualified_dividends); if ( Math.Round (nonqualified_dividends, 2) == 0 ) i1065.f3_101 = "";

			i1065.f3_85 = CUtils.getIntPart(foreign_taxes, true);
			i1065.f3_86 = CUtils.getFloatPart(foreign_taxes, true);
			// Checked when CUtils.isZero at precision 2 reports nonzero foreign taxes.
			i1065.c3_1 = !CUtils.isZero(foreign_taxes, 2) ;

			i1065.f3_91 = CUtils.getIntPart(tax_free_interest, true);
			i1065.f3_92 = CUtils.getFloatPart(tax_free_interest, true);

			// Nondeductible expenses are shown with their sign flipped.
			i1065.f3_95 = CUtils.getIntPart(-partnership_expenses_nodeduct, true);
			i1065.f3_96 = CUtils.getFloatPart(-partnership_expenses_nodeduct, true);

			i1065.f3_97 = CUtils.getIntPart(isc_cash_withdrawn, true);
			i1065.f3_98 = CUtils.getFloatPart(isc_cash_withdrawn, true);
			i1065.f3_99 = CUtils.getIntPart(isc_non_financial, true);
			i1065.f3_100 = CUtils.getFloatPart(isc_non_financial, true);
            
			i1065.f4_1 = CUtils.getIntPart(net_cash_dist, true);
			i1065.f4_2 = CUtils.getFloatPart(net_cash_dist, true);
            // A SchedB1 of 2, 3 or 4 puts the total cash distribution in f4_10; any other value
            // puts it in f4_4.
            if ( SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4 ) i1065.f4_10 = Format.Financial ( all_cash_dist );
			else i1065.f4_4 = Format.Financial ( all_cash_dist );


		// save K-1 values
			double total = charity;
			K1s = new ArrayList();
			// Members are visited in the collection's key order, which also sets the order of the
			// K-1 list and its inserts.
			foreach (int memId in Members.Keys) 
			{
				DistMember mem = (DistMember)Members[memId];
				C1065K1 K1 = new C1065K1();

				// These locals shadow the fields. An end total below .003 is treated as zero, so a
				// nearly liquidated club gets a current percent of 0 instead of a division by a
				// tiny leftover.
				double totalStartUnits = this.totalStartUnits ;
				double totalEndUnits = this.totalEndUnits ;
				if (totalEndUnits < .003) totalEndUnits = 0;

				double totalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced ;
				double totalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced ;
				if (totalEndUnitsPlusAnnounced < .003) totalEndUnitsPlusAnnounced = 0;

				// Example: 25 member units out of 200 gives 12.5. A zero total gives 0 rather than
				// dividing by zero.
				double prevPercent = (totalStartUnits != 0) ? 100 * mem.StartUnits / totalStartUnits : 0;
				double currPercent = (totalEndUnits != 0) ?   100 * mem.EndUnits   / totalEndUnits   : 0;

				// Same formula on the unit counts that include announced units.
				double prevPercent2 = (totalStartUnitsPlusAnnounced != 0) ? 100 * mem.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnounced : 0;
				double currPercent2 = (totalEndUnitsPlusAnnounced != 0) ?   100 * mem.EndUnitsPlusAnnounced   / totalEndUnitsPlusAnnounced   : 0;


				// Reuses the club-level locals for the member's allocations. The club values were
				// already written into i1065 above.
				interest				= GetMemberAllocation ( memId, TAccount.DIST_INTEREST );
				dividends				= GetMemberAllocation ( memId, TAccount.DIST_DIVIDEND )  + 
				                          GetMemberAllocation ( memId, TAccount.DIST_MMDIVIDEND );
				qualified_dividends     = GetMemberAllocation ( memId, TAccount.DIST_QDIVIDEND );
				short_term				= GetMemberAllocation ( memId, TAccount.DIST_US_STCG );
				short_term_post_55		= GetMemberAllocation ( memId, TAccount.DIST_US_STCG_POST_55 );
				long_term				= GetMemberAllocation ( memId, TAccount.DIST_US_LTCG );
				long_term_post_55		= GetMemberAllocation ( memId, TAccount.DIST_US_LTCG_POST_55 );
				five_year				= GetMemberAllocation ( memId, TAccount.DIST_US_5YCG );

				// The unrecaptured 1250 gain is spread in proportion to each member's long-term
				// plus five-year gain. Example: club long-term 1000, unrecap 200, member long-term
				// 250 gives 50. When total_long_term is zero, it is split by the current unit
				// percent instead.
				if ( total_long_term !=  0 )
					unrecap_1250		= ( long_term + five_year ) * total_unrecap_1250 / total_long_term;
				else
					unrecap_1250		= total_unrecap_1250 * currPercent / 100 ;
				// Charity and expenses are negated, as at club level.
				formation				= GetMemberAllocation ( memId, TAccount.DIST_INCOME );
				charity					= - GetMemberAllocation ( memId, TAccount.DIST_CHARITY );
				expenses				= - GetMemberAllocation ( memId, TAccount.DIST_EXPENSE );

				contributions		    = interest + dividends + formation ;
				other_deductions		= expenses ;
				// Example: TotalForTax 1000 and a current percent of 12.5 gives 125. This comes
				// from the unit share, not from a per-member allocation.
				nonqualified_dividends	= TotalForTax * currPercent / 100 ;
				foreign_taxes           = - GetMemberAllocation ( memId, TAccount.DIST_FOREIGN_TAX );
				tax_free_interest		= GetMemberAllocation ( memId, TAccount.DIST_TAX_FREE_INTEREST );
				partnership_expenses_nodeduct = GetMemberAllocation ( memId, TAccount.DIST_EXPENSE_NODEDUCT );
				isc_cash_withdrawn = mem.CashWithdrawn;
				isc_non_financial = mem.StockWithdrawn;

				// A K-1 is built only when at least one percentage or amount differs from zero by
				// at least .00001. A member with all zero values gets none.
				if ( !(
					Math.Abs(prevPercent) < .00001 &&
					Math.Abs(currPercent) < .00001 &&
					Math.Abs(prevPercent2) < .00001 &&
					Math.Abs(currPercent2) < .00001 &&
					Math.Abs(interest) < .00001 &&
					Math.Abs(dividends) < .00001 &&
					Math.Abs(qualified_dividends) < .00001 &&
					Math.Abs(short_term) < .00001 &&
					Math.Abs(short_term_post_55) < .00001 &&
					Math.Abs(long_term) < .00001 &&
					Math.Abs(long_term_post_55) < .00001 &&
					Math.Abs(five_year) < .00001 &&
					Math.Abs(formation) < .00001 &&
					Math.Abs(charity) < .00001 &&
					Math.Abs(expenses) < .00001 &&
					Math.Abs(nonqualified_dividends) < .00001 &&
					Math.Abs(foreign_taxes) < .00001 &&
					Math.Abs(tax_free_interest) < .00001 &&
					Math.Abs(isc_cash_withdrawn) < .00001 &&
					Math.Abs(isc_non_financial) < .00001 &&
					Math.Abs(partnership_expenses_nodeduct) < .00001
				)) 
				{
					// True when the member's current percent including announced units is zero;
					// written to c1_7 below.
					bool taxSched = Math.Abs(currPercent2) < .00001;
					string name1 = mem.FirstName + " " + mem.LastName ;
					string address = mem.Street1 + " " + mem.Street2;
					string csz = mem.City + " " + mem.State + " " + mem.Zip;

					string ssn = mem.SSN;
					// Falls back to ssnmembers only when the member's own SSN is an empty string.
					// The table is read only in that case.
					if ( ssn == "" && ssnmembers.ContainsKey ( memId ) ) ssn = (string) ssnmembers[memId];

					string clubName = ClubName;
					string clubAddress = Street;
					string clubCSZ = City + "  " + State + " " + Zip;

					// SchedB1 of 3 or 4 checks c1_3, and 2 checks c1_2, clearing c1_1 in both
					// cases. Other values leave these boxes as Load set them.
					if (SchedB1 == 3 || SchedB1 == 4)
					{
						K1.c1_1 = false ;
						K1.c1_3	= true ;
					}
					else if ( SchedB1 == 2 )
					{
						K1.c1_1 = false;
						K1.c1_2 = true ;
					}
					
					// Example: club charity 400 and member charity 100 give Tfactor 0.25. With
					// TotalCashContributions 200, the donation is 50 and charity_cash is 50. A
					// zero club charity makes the donation 0.
					double Tfactor = total != 0 ? charity / total : 0;
					double donation = Tfactor * TotalCashContributions;
					double charity_cash = charity - donation ;

					// Name and SSN are joined with four spaces.
					K1.userName = name1 + "    " + ssn;
					K1.f1_6 = ssn;
					K1.f1_7 = name1;
					K1.f1_8 = address;
					K1.f1_9 = csz;

					// numTIN always has two entries, so f1_4 gets the two-digit prefix and f1_5
					// the remaining digits.
					K1.f1_4 = numTIN.Length == 2 ? numTIN[0] : "";
					K1.f1_5 = numTIN.Length == 2 ? numTIN[1] : numTIN[0];
					K1.f1_10 = clubName;
					K1.f1_11 = clubAddress;
					K1.f1_12 = clubCSZ;
					// The start percent fills two fields and the current percent two more, each
					// followed by its variant including announced units.
					K1.f1_13 = Format.Financial(prevPercent);
					K1.f1_14 = Format.Financial(prevPercent);
					K1.f1_15 = Format.Financial(prevPercent2);
					K1.f1_16 = Format.Financial(currPercent);
					K1.f1_17 = Format.Financial(currPercent);
					K1.f1_18 = Format.Financial(currPercent2);

					// Each amount is blank when it rounds to zero at two decimals. Nonnegative
					// values get a trailing space and negative values do not.
					K1.f1_33 = ( Math.Round ( interest, 2 ) == 0 ) ? "" : Format.Financial(interest) + ((interest >= 0) ? " " : "");
					K1.f1_34 = ( Math.Round ( dividends, 2 ) == 0 ) ? "" : Format.Financial(dividends) + ((dividends >= 0) ? " " : "");

					K1.f1_48 = ( Math.Round ( qualified_dividends, 2 ) == 0 ) ? "" : Format.Financial(qualified_dividends) + ((qualified_dividends >= 0) ? " " : "");
					K1.f1_49 = ( Math.Round ( short_term_post_55, 2 ) == 0 ) ? "" : Format.Financial(short_term_post_55) + ((short_term_post_55 >= 0) ? " " : "");
					K1.f1_50 = ( Math.Round ( long_term_post_55, 2 ) == 0 ) ? "" : Format.Financial(long_term_post_55) + ((long_term_post_55 >= 0) ? " " : "");

					K1.f1_36 = ( Math.Round ( short_term, 2 ) == 0 ) ? "" : Format.Financial(short_term) + ((short_term >= 0) ? " " : "");
					// Long-term gain includes five-year gain here too, and f1_37 shows the
					// five-year part alone.
					K1.f1_38 = ( Math.Round ( long_term + five_year, 2 ) == 0 ) ? "" : Format.Financial(long_term + five_year) + ((long_term + five_year >= 0) ? " " : "");
					K1.f1_37 = ( Math.Round ( five_year, 2 ) == 0 ) ? "" : Format.Financial(five_year) + ((five_year >= 0) ? " " : "");

			        
					K1.f1_39 = ( Math.Round ( formation, 2 ) == 0 ) ? "" : Format.Financial(formation) + ((formation >= 0) ? " " : "");

                    
					K1.f1_43 = ( Math.Round ( donation, 2 ) == 0 ) ? "" : Format.Financial(donation) + ((donation >= 0) ? " " : "");
					K1.f1_52 = ( Math.Round ( charity_cash, 2 ) == 0 ) ? "" : Format.Financial(charity_cash) + ((charity_cash >= 0) ? " " : "");
					K1.f1_45 = ( Math.Round ( expenses, 2 ) == 0 ) ? "" : Format.Financial(expenses) + ((expenses >= 0) ? " " : "" );
					K1.f1_51 = ( Math.Round ( unrecap_1250, 2 ) == 0 ) ? "" : Format.Financial(unrecap_1250) + ((unrecap_1250 >= 0) ? " " : "");

					K1.f2_2 = ( Math.Round ( contributions, 2 ) == 0 ) ? "" : Format.Financial(contributions) + ((contributions >= 0) ? " " : "");
					K1.f2_3 = ( Math.Round ( other_deductions, 2 ) == 0 ) ? "" : Format.Financial(other_deductions) + ((other_deductions >= 0) ? " " : "");
			        
					K1.f2_14 = ( Math.Round ( other_amount, 2 ) == 0 ) ? "" : Format.Financial(other_amount) + ((other_amount >= 0) ? " " : "");
					K1.f2_15 = ( Math.Round ( nonqualified_dividends, 2 ) == 0 ) ? "" : Format.Financial(nonqualified_dividends) + ((nonqualified_dividends >= 0) ? " " : "");
        
					K1.f2_23 = ( Math.Round ( foreign_taxes, 2 ) == 0 ) ? "" : Format.Financial(foreign_taxes) + ((foreign_taxes >= 0) ? " " : "");
					K1.f2_27 = ( Math.Round ( tax_free_interest, 2 ) == 0 ) ? "" : Format.Financial(tax_free_interest) + ((tax_free_interest >= 0) ? " " : "");
					// Tested on the stored value but printed with its sign flipped, as on the
					// 1065.
					K1.f2_29 = ( Math.Round ( partnership_expenses_nodeduct, 2 ) == 0 ) ? "" : Format.Financial(-partnership_expenses_nodeduct) + ((-partnership_expenses_nodeduct >= 0) ? " " : "");
					K1.f2_30 = ( Math.Round ( isc_cash_withdrawn, 2 ) == 0 ) ? "" : Format.Financial(isc_cash_withdrawn) + ((isc_cash_withdrawn >= 0) ? " " : "");
					K1.f2_31 = ( Math.Round ( isc_non_financial, 2 ) == 0 ) ? "" : Format.Financial(isc_non_financial) + ((isc_non_financial >= 0) ? " " : "");
			        

					// The IRS center is written to both the form field and the IRSCenter property.
					K1.f1_47 = K1.IRSCenter = IRScenter;

					K1.c1_7 = taxSched ;
					K1.c2_1 = !CUtils.isZero(foreign_taxes, 2) ;
					K1.c1_8 = Amended ;

					// Links the K-1 back to its member.
					K1.memId = memId ;

					K1s.Add(K1);
				}

			}

			// Set only for an amended return; otherwise the value from Load stays.
			if (Amended) SchedD.amended = "amended";


			// schedD
			SchedD.club_name = ClubName ;
			// Only the name, amended flag and split TIN are set here; the rest of Schedule D comes
			// from Load.
			SchedD.tin0 = numTIN[0];
			if ( numTIN.Length > 1 ) SchedD.tin1 = numTIN[1];
			
		}


		/// <summary>
		/// Passes false as the third argument to the three-argument Load.
		/// </summary>
		private void Load ( C1065 i1065, CSchedD SchedD )
		{
			Load ( i1065, SchedD, false );
		}
	}
}
