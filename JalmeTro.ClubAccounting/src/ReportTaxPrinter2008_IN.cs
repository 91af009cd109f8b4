/*
 * Computes an Indiana partnership return and one K-1 record per member from the club's
 * distribution totals and per-member allocations, then stores them or reads one back. The first
 * CalculateReportIN overload calls the second to build a C65IN and an ArrayList of CK1_IN objects.
 * It then replaces the club's saved rows through Insert65_IN and InsertK1_IN. The computing
 * overload calls Load and then reads class state such as Members, the unit totals, TotalForTax,
 * StartDate and EndDate. getK1_IN reads a single member's stored K-1 row back into a CK1_IN.
 */
namespace JalmeTro.ClubAccounting
{
    using System;
    using System.Data;
    using System.Collections;
    using JalmeTro.Data;
    using JalmeTro.Util;

    public partial class ReportTaxPrinter2008
    {
         #region INDIANA



		/// <summary>
		/// Rebuilds the stored Indiana return for the club: it computes a fresh return and K-1s,
		/// then deletes the old rows and inserts the new ones in one transaction.
		/// </summary>
		public void CalculateReportIN( string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension, bool MemberOfOtherPartnership,
			string InterestUS, string Phone, string County, string StateOfFormation, string FirstReturn,
			Hashtable ssnmembers, Hashtable residents
		)

		{

		    //--------------
		    ReportTaxPrinter2008.C65IN i1065;
		    ArrayList K1s;
		    
		    // All calculation happens here, before the transaction begins, so an exception thrown
		    // while computing leaves the stored rows untouched.
		    CalculateReportIN(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, Amended, Final, Initial, FederalExtension, MemberOfOtherPartnership,
			    InterestUS, Phone, County, StateOfFormation, FirstReturn,
			    ssnmembers, residents, out i1065, out K1s);

		
			using( club.DB.BeginTran())
			{
	            //--------------
		        IDbCommand cmd = club.DB.Cmd(
		            "delete from "+club.DB.Prefix+"ICA_TAX08_IN_K1 " +
			        "  where tin2_club =      @club");

	   	        // The K-1 rows are deleted before the return row and inside this transaction. If a
	   	        // later step fails, the club keeps its saved Indiana rows.
	   	        club.DB.Param(cmd, "@club", club.ID);
	            cmd.ExecuteNonQuery();

				//--------------
		        cmd = club.DB.Cmd(
			        "delete from "+club.DB.Prefix+"ICA_TAX08_IN_1065 " +
			        "  where tin1_club =      @club");

	   	        club.DB.Param(cmd, "@club", club.ID);
			    cmd.ExecuteNonQuery();
		    
				Insert65_IN(i1065);
				foreach (CK1_IN K1 in K1s)	
				    InsertK1_IN(K1);
				  // The commit is reached only after the return row and every K-1 row have been
				  // inserted.
				  club.DB.CommitTran();
			}	
    	}



		public void CalculateReportIN( string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime ClubStartDate, int PartnershipType, bool Amended, bool Final, bool Initial, bool FederalExtension, bool MemberOfOtherPartnership,
			string InterestUS, string Phone, string County, string StateOfFormation, string FirstReturn,
			Hashtable ssnmembers, Hashtable residents,
			out C65IN i1065, out ArrayList K1s
			)
		{
			

			C1065 aggr = new C1065();
			CSchedD scheddAggr = new CSchedD();

			Load(aggr, scheddAggr);

	
			double interest = GetDistributionTotal( TAccount.DIST_INTEREST);
			// Ordinary and money-market dividends are added into one dividend figure.
			double dividends = 	GetDistributionTotal( TAccount.DIST_DIVIDEND)
							+	GetDistributionTotal( TAccount.DIST_MMDIVIDEND);
			double qdividends = GetDistributionTotal( TAccount.DIST_QDIVIDEND);


			double stcg = 	GetDistributionTotal( TAccount.DIST_US_STCG);
			double ltcg = 	GetDistributionTotal( TAccount.DIST_US_LTCG);
			double stcgPost55 = GetDistributionTotal( TAccount.DIST_US_STCG_POST_55);
			double ltcgPost55 = GetDistributionTotal( TAccount.DIST_US_LTCG_POST_55);
			double cg5  =	GetDistributionTotal( TAccount.DIST_US_5YCG);
			double charity =          GetDistributionTotal( TAccount.DIST_CHARITY);
			double income =   	GetDistributionTotal( TAccount.DIST_INCOME);
			double expense =   -GetDistributionTotal( TAccount.DIST_EXPENSE);
			double ftax =   	   GetDistributionTotal( TAccount.DIST_FOREIGN_TAX);
			double taxexIN =  GetDistributionTotal( TAccount.DIST_TAX_FREE_INTEREST);
			double nondeductExpenses = GetDistributionTotal( TAccount.DIST_EXPENSE_NODEDUCT);

			double ttlExpTax    = totalDistributed - nondeductExpenses - taxexIN;




		//---- calculate IN 1065	



			i1065 = new C65IN();

			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;

			// The EIN keeps only its digits and gets a hyphen after the second one, so "12
			// 3456789" becomes "123456789" and then "12-3456789". Two or fewer digits get no
			// hyphen.
			i1065.club_ein = "";

			foreach ( char c in EIN ) 
			{
				if ('0' <= c && c <='9')
					i1065.club_ein += c;
			}
			if (i1065.club_ein.Length > 2)
				i1065.club_ein = i1065.club_ein.Insert(2,"-");
			
			// The phone keeps only its digits. The hyphen after the sixth digit is inserted before
			// the spaces so that index 6 still counts digits: "(317) 555-0100" gives "3175550100",
			// then "317555-0100", then "317    555-0100".
			i1065.club_phone = "";
			foreach ( char c in Phone ) 
			{
				if ('0' <= c && c <='9')
					i1065.club_phone += c;
			}
			if (i1065.club_phone.Length > 6)
				i1065.club_phone = i1065.club_phone.Substring(0,6) + "-" + i1065.club_phone.Substring(6);

			if (i1065.club_phone.Length > 3)
				i1065.club_phone = i1065.club_phone.Substring(0,3) + "    " + i1065.club_phone.Substring(3);
			
			i1065.club_county = County;
			i1065.club_business_code = "5        2        5        9        9        0";
				
			// An empty formation state falls back to "IN", but a null one is not equal to "" and
			// is stored as null.
			i1065.club_founding_state = StateOfFormation != "" ? StateOfFormation : "IN";
			i1065.club_founding_year = ClubStartDate.ToShortDateString();
			
			i1065.initial_return_year = FirstReturn; 


			//checkboxes
			i1065.c_llc = PartnershipType == 2;	
			i1065.c_amended = Amended;
			i1065.c_final = Final;	
			i1065.c_initial = Initial;	
			i1065.c_extension = FederalExtension;
				
			i1065.c_member_of_other = MemberOfOtherPartnership;		
			
				
			//total income
			i1065.line1=
				interest
				+dividends
				+stcg
				+ltcg
				+cg5
				+income;


			//interest 
			Double.TryParse(InterestUS, out i1065.line2e );
			// expenses
			i1065.line2g=-i1065.line2e;
			// taxable net income 
			i1065.line3 = i1065.line1+i1065.line2g;

			i1065.line4	= 0;



			// The tax-period fields are filled only when StartDate falls after 2008; otherwise
			// they are left unset.
			if ( StartDate.Year > 2008)
			{
				i1065.year_start_day = StartDate.Day.ToString();
				i1065.year_start_month = StartDate.Month.ToString();

				i1065.year_end_day = EndDate.Day.ToString();
				i1065.year_end_month = EndDate.Month.ToString();
				i1065.year_end_year = EndDate.Year.ToString();
			}


			
			// now K1s
			K1s = new ArrayList();

			
			double sum = 0;
			Double.TryParse(InterestUS, out sum);
	


//-------- collect K1s
			foreach (int I in Members.Keys) 
			{
				DistMember dm = (DistMember)Members[I];

				CK1_IN K1  = new CK1_IN();


				// The unit totals are the same for every member. End totals below 0.003, negative
				// ones included, are treated as zero, so the matching percentages become 0 rather
				// than dividing by a residue.
				double sums1 = totalStartUnits ;
				double sume1 = totalEndUnits;
				if (sume1 < 0.003)
					sume1 =0;

				double sums2 = totalStartUnitsPlusAnnounced ;
				double sume2 = totalEndUnitsPlusAnnounced;
				if (sume2 < 0.003)
					sume2 =0;

				double p1,p2,p3,p4;

				// Each percentage is the member's units over the total times 100, so 25 of 200 end
				// units gives 12.5. Only p4 becomes the K-1 percentage, and p2 scales TotalForTax.
				if (sums1 == 0) p1 =0; else p1 = 100*(dm.StartUnits) / sums1;
				if (sume1 == 0) p2 =0; else p2=100*(dm.EndUnits) / sume1;
				if (sums2 == 0) p3 =0; else p3 =100*(dm.StartUnitsPlusAnnounced) / sums2;
				if (sume2 == 0) p4 =0; else p4=100*(dm.EndUnitsPlusAnnounced) / sume2; 
				K1.percentage = p4;

				K1.first_name = dm.FirstName;
				K1.last_name = dm.LastName;
				K1.ssn = dm.SSN;
				// A blank SSN on the member is replaced from ssnmembers only when that table holds
				// the member id.
				if (K1.ssn == "" && ssnmembers.ContainsKey(I))
				    K1.ssn = (string) ssnmembers[I];
                K1.state = dm.State;
				// Membership in residents overrides the member's own state with "IN".
				if (residents.ContainsKey(I))
					K1.state = "IN";

				K1.club_ein = i1065.club_ein;
				K1.club_name = i1065.club_name;
				
				double	aInterest = GetMemberAllocation(I, TAccount.DIST_INTEREST);
				double	aDividends =     GetMemberAllocation(I, TAccount.DIST_DIVIDEND) 
									+	 GetMemberAllocation(I, TAccount.DIST_MMDIVIDEND);
	
				double	aQualDividends = GetMemberAllocation(I, TAccount.DIST_QDIVIDEND);
				double	aSTGain = 	GetMemberAllocation(I, TAccount.DIST_US_STCG);
				double	aSTGainPost55 = GetMemberAllocation(I, TAccount.DIST_US_STCG_POST_55);
				double	aLTGain = 	GetMemberAllocation(I, TAccount.DIST_US_LTCG);
				double	aLTGainPost55 = GetMemberAllocation(I, TAccount.DIST_US_LTCG_POST_55);
				double	a5YGain = 	GetMemberAllocation(I, TAccount.DIST_US_5YCG);
				double	aOthIncome=              GetMemberAllocation(I, TAccount.DIST_INCOME);
				double	aCharity =               GetMemberAllocation(I, TAccount.DIST_CHARITY);
				double	aExpenses =              GetMemberAllocation(I, TAccount.DIST_EXPENSE);
				double
					ashare = (TotalForTax * p2)/100;

				double	aFTax =                  GetMemberAllocation(I, TAccount.DIST_FOREIGN_TAX);
				double	aTaxExIN = 	GetMemberAllocation(I, TAccount.DIST_TAX_FREE_INTEREST);

				double	aND_EXPENSE = 	GetMemberAllocation(I, TAccount.DIST_EXPENSE_NODEDUCT);

				// mem % allocation
				if (residents.ContainsKey(I))
				{
					K1.line5		= aInterest;
					K1.line6		= aDividends;
					K1.line8	= aSTGain;
					K1.line9a = aLTGain + a5YGain;
					K1.line11			= aOthIncome;

					K1.line14=K1.line5+K1.line6+K1.line8+K1.line9a+K1.line11;
				
					if (interest != 0)
						K1.line15_2e =- (sum*aInterest) / interest;
					
					K1.line15a=K1.line15_2e;
				}
				else
					K1.tax_withheld="0";
				
				


				if ( StartDate.Year > 2008)
				{
					K1.year_start_day = StartDate.Day.ToString();
					K1.year_start_month = StartDate.Month.ToString();

					K1.year_end_day = EndDate.Day.ToString();
					K1.year_end_month = EndDate.Month.ToString();
					K1.year_end_year = EndDate.Year.ToString();
				}

				K1.memId = I;

				K1s.Add(K1);
			}

			// num_partners counts every member in Members. The loop below both marks residents and
			// counts everyone else as nonresident.
			i1065.num_partners = K1s.Count;

			i1065.num_nonres_partners = 0;

			foreach (CK1_IN K1 in K1s)
			{
				if (residents.ContainsKey(K1.memId))
					K1.resident = true;	
				else
					i1065.num_nonres_partners++;
			}

		

// if every percentage rounds to zero, use the valuation unit ratios instead
			bool zeroedOut = true;
			// Math.Round turns a percentage of 0.5 or less into 0, and negatives fail the test
			// too. So the fallback runs only when no member has more than half a percent, or when
			// there are no members.
			foreach (CK1_IN K1 in K1s)
			{
				if (System.Math.Round(K1.percentage) > 0.01)
					zeroedOut = false;
			}
			if (zeroedOut)
			{
				// snapshot starts at the current time and is passed by ref, so the ratio lookup
				// uses whatever date MostRecent leaves in it. When MostRecent returns false, the
				// percentages stay as computed.
				DateTime snapshot = DateTime.Now;

				if (ValuationDate.MostRecent(this.club, ref snapshot))
				{
					foreach (CK1_IN K1 in K1s)
					{
						double sub = 0, tot = 0;
						AccountingBusinessLogic.GetValuationUnitRatio(this.club, K1.memId, snapshot, ref sub, ref tot);

						// A valuation total within 0.01 of zero leaves that member's percentage
						// unchanged instead of dividing by it.
						if (System.Math.Abs(tot) > 0.01)
							K1.percentage = 100.0 * sub / tot;
					}
				}
			}


		}










		
		/// <summary>
		/// Builds a CK1_IN from the stored row for this club and member. When no row matches, the
		/// new object is returned with default field values and memId unset.
		/// </summary>
		public CK1_IN getK1_IN(int MemberID)
		{
			CK1_IN K1  = new CK1_IN();


			//--------------
			IDbCommand cmd = club.DB.Cmd(
				"select *  "+
				"  from "+club.DB.Prefix+"ICA_TAX08_IN_K1 " +
				"  where tin2_club =      @club and tin2_member=@member");

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			
			using (IDataReader rdr = cmd.ExecuteReader() )
			{
				if (rdr.Read())
				{
					K1.memId = MemberID;
																					
					// Text columns are cast straight to string, so a DBNull in any of them throws
					// InvalidCastException.
					K1.club_ein = (string) rdr["tin2_club_ein"];
					K1.club_name = (string) rdr["tin2_club_name"];
					K1.ssn= (string) rdr["tin2_ssn"];
					K1.first_name= (string) rdr["tin2_first_name"];
					K1.last_name= (string) rdr["tin2_last_name"];
					K1.tax_withheld = (string) rdr["tin2_tax_withheld"];
					K1.resident = (bool) rdr["tin2_resident"];
					K1.state= (string) rdr["tin2_state"];

					K1.year_start_month = (string) rdr["tin2_year_start_month"];
					K1.year_start_day = (string) rdr["tin2_year_start_day"];
					K1.year_end_month = (string) rdr["tin2_year_end_month"];
					K1.year_end_day = (string) rdr["tin2_year_end_day"];
					K1.year_end_year = (string) rdr["tin2_year_end_year"];
					
					// Amount columns arrive boxed as decimal, so they are unboxed to decimal and
					// then converted. Casting the object directly to double would throw.
					K1.percentage  = (double) (decimal) rdr["tin2_percentage"];
					K1.line5  = (double) (decimal) rdr["tin2_line5"];
					K1.line6  = (double) (decimal) rdr["tin2_line6"];
					K1.line8  = (double) (decimal) rdr["tin2_line8"];
					K1.line9a  = (double) (decimal) rdr["tin2_line9a"];
					K1.line11  = (double) (decimal) rdr["tin2_line11"];
					K1.line14  = (double) (decimal) rdr["tin2_line14"];
					K1.line15_2e  = (double) (decimal) rdr["tin2_line15_2e"];
					K1.line15a  = (double) (decimal) rdr["tin2_line15a"];
				}
			}

			return K1;

		}

		#endregion
		//------------------------------

    }

	
	
}
