using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public class ReportWithdrawal : Report
	{
		#region Public Members

		public class CWithdTitle
		{
			public string FirstName;
			public string LastName;
			public int TransactionID;
			public DateTime DateStamp;
		}

		public class CDistribution
		{	
			public int Type;
			public string TypeName;
			public double Amount;
		}
		
		public class CMemberInfo
		{
			public bool IsFull;
			public string FirstName;
			public string LastName;
			public int Member;
			public DateTime Date;
			public double Units;
			public double Gross;
			public double TotalPenalty;
			public double CashReceived;
			public double PriorBasis;
			public double CurrentYearEarningLoss;
			public double AdjustedTaxBasis;
			public double TaxableGainLoss;
			public double AdditionalDistributions;
			public double PercentPenalty;
			public double FlatFee;
			public int PayoutTransactionID;
			public int Type;
			public DateTime PayoutDate;
		}

		/// <summary>
		/// Holds the member's distributions of the withdrawal
		/// </summary>
		public ArrayList DistributionList;

		// Holds the CLot objects
		public ArrayList Lots;

		// Holds the member's information
		public CMemberInfo MemberInfo;

		public bool distDone;
		
		#endregion
	
		#region Private Members

		// Holds all the club's members.
		ArrayList Members;
		#endregion

		public ReportWithdrawal(Club club) : base(club)
		{
			this.club = club;
			DistributionList = new ArrayList();
			Lots = new ArrayList();
			MemberInfo = new CMemberInfo();
			Members = club.loadAllMembers();
		}

		/// <summary>
		/// Gets a list of all the withdrawals
		/// that have been done with the pertinent data about these transactions
		/// </summary>
		public ArrayList getAllWithdrawals()
		{
			// Newest first. Names come from the member list loaded in the constructor.
			ArrayList retArray = new ArrayList();

			IDbCommand cmd = 
				club.DB.Cmd(
					" select ctx_id     as TransactionID, "+
					"        ctx_date   as DateStamp,     "+
					"        cul_member as MemberID       "+

					" from " + club.DB.Prefix + "ICA_TRANSACTION T " + 
					"      inner join " + club.DB.Prefix + "ICA_UNIT_LEDGER UL " +
					"      on T.ctx_club = UL.cul_club  "+
					"      and T.ctx_id   = UL.cul_transaction " +

					"where ctx_club = @club "+
					"      and ctx_type IN ("
					+ TAccount.WITHDRAWAL+ ", "
					+ TAccount.WITHDRAWAL_VALUE+") "+
					" order by ctx_date desc " );

			club.DB.Param( cmd, "@club", club.ID);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				int tid = reader.GetOrdinal("TransactionID");
				int date = reader.GetOrdinal("DateStamp");
				int mid = reader.GetOrdinal("MemberID");
				
				while (reader.Read())
				{
					CWithdTitle info = new CWithdTitle();
					info.DateStamp = reader.GetDateTime(date);
					info.TransactionID = reader.GetInt32(tid);
					
					int memId = reader.GetInt32(mid);
					info.FirstName = getMemberName( memId, false );
					info.LastName = getMemberName( memId, true );
				
					retArray.Add(info);
				}
			}
			return retArray;
		}

		/// <summary>
		/// Gets the information about the transaction
		/// </summary>
		public void getWithdrawal( int TransactionID ) {
			getWithdrawal( TransactionID, null);
		}

		/// <summary>
		/// Gets the information about the transaction
		/// </summary>
		public void getWithdrawal(int TransactionID, IProgressHandler progressForm)
		{
			// Progress is optional. Each step adds 0.1 only when a handler is given.
			bool doProgress = (progressForm != null);

			double CurrentYearEarningLoss = 0;

			// Get the Withdrawal Basic Parameters ..
			{		
				IDbCommand cmd = club.DB.Cmd(
					" select cul_member as MemberId, "+
					"cwd_cash_amount as CashReceived, "+
					"cwd_is_full_withdrawal as IsFull, "+
					"cwd_payment_transaction as PayoutTransaction, "+
					"cwd_flat_fee as FlatFee, "+
					"cwd_cash_percent_penalty as CashPercentPenalty, "+
					"cul_date as DateStamp, "+
					"cul_units as Units, " +
					"ctx_type as Type "+
					" from ("+
					club.DB.Prefix+"ICA_UNIT_LEDGER UL "+
					"inner join " +
					club.DB.Prefix+"ICA_TRANSACTION T "+
					"on UL.cul_club        = T.ctx_club "+
					"and UL.cul_transaction = T.ctx_id)"+
					"inner join "+
					club.DB.Prefix+"ICA_WITHDRAWAL W "+
					"on UL.cul_club        = W.cwd_club "+
					"and UL.cul_transaction = W.cwd_transaction "+
					"where cul_club        = @club "+
					"and cul_transaction = @transaction ");

				club.DB.Param( cmd, "@club", club.ID );
				club.DB.Param( cmd, "@transaction", TransactionID );

				if (doProgress) 
				{
					progressForm.Progress(0.1, "Retrieving withdrawal information ...");
				}

				using (IDataReader reader = cmd.ExecuteReader() )
				{
					int DateField = reader.GetOrdinal("DateStamp");
					int MemberField = reader.GetOrdinal("MemberId");
					int CashField = reader.GetOrdinal("CashReceived");
					int TransactionField = reader.GetOrdinal("PayoutTransaction");
					int IsFullField = reader.GetOrdinal("IsFull");
					int FlatFeeField = reader.GetOrdinal("FlatFee");
					int PercentPenAmtField = reader.GetOrdinal("CashPercentPenalty");
					int UnitsField = reader.GetOrdinal("Units");
					int TypeField = reader.GetOrdinal("Type");

					if (reader.Read()) 
					{
						MemberInfo.PayoutDate = MemberInfo.Date = reader.GetDateTime(DateField);
						MemberInfo.CashReceived = (double)reader.GetDecimal(CashField);
						MemberInfo.Member = reader.GetInt32(MemberField);
						MemberInfo.FlatFee = (double)reader.GetDecimal(FlatFeeField);
						// The full-withdrawal flag may come back as a bool or a byte, depending on
						// the database provider, so both forms are handled.
						MemberInfo.IsFull = reader[IsFullField] is bool ? reader.GetBoolean(IsFullField) : (((byte)reader[IsFullField])==0 ? false : true);
						MemberInfo.PercentPenalty = (double)reader.GetDecimal(PercentPenAmtField);
						MemberInfo.Units = (double)reader.GetDecimal(UnitsField);			
						MemberInfo.FirstName = getMemberName( MemberInfo.Member, false );
						MemberInfo.LastName = getMemberName( MemberInfo.Member, true );
						// Zero means there is no separate payout transaction. The lots and the
						// payout date then fall back to the withdrawal itself.
						MemberInfo.PayoutTransactionID = reader.IsDBNull(TransactionField) ? 0 : reader.GetInt32(TransactionField);
						MemberInfo.Type = reader.GetByte(TypeField);
					}
				}

				// if the payout transaction is not 0 then get the date on which the
				// payout happened
				if (MemberInfo.PayoutTransactionID != 0) 
				{
					cmd = club.DB.Cmd(
						" select ctx_date from "+club.DB.Prefix+"ICA_TRANSACTION "+
						"  where ctx_club        = @club "+
						"  and ctx_id          = @transaction ");
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@transaction", MemberInfo.PayoutTransactionID);

					using (IDataReader reader = cmd.ExecuteReader())
					{
						if (reader.Read()) 
						{
							MemberInfo.PayoutDate = (DateTime)reader["ctx_date"];
						}
					}
				}
			}

			// This block retrieves all the member's distributions and calculates
			// the earnings/losses for that year and sums them up
			{
				IDbCommand cmd = club.DB.Cmd(
					" select cdm_type as Type, "+
					"        sum(cdm_amount) as Amount "+
					"from "+club.DB.Prefix+"ICA_DISTRIBUTION_TO_MEMBER "+
					"  where cdm_transaction = @transaction "+
					"  and cdm_type <> "+TAccount.DIST_BASIS_ADJ+
					"  and cdm_type <> "+TAccount.DIST_UNRECAP_1250+
					"  and cdm_club = @club "+
					"  and cdm_member = @member "+
					"group by cdm_type ");
				club.DB.Param(cmd, "@transaction", TransactionID);
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@member", MemberInfo.Member);

				if (doProgress) 
				{
					progressForm.Progress(0.1, "Retrieving member distributions ...");
				}

				using (IDataReader reader = cmd.ExecuteReader())
				{
					int TypeField = reader.GetOrdinal("Type");
					int AmountField = reader.GetOrdinal("Amount");
					
					while (reader.Read()) 
					{
						CDistribution info = new CDistribution();
						info.Type = reader.GetByte(TypeField);
						info.Amount = (double)reader.GetDecimal(AmountField);
						info.TypeName = TAccount.DistributionNames(info.Type);

						// Qualified dividends and post-55 capital gain types are left out of the
						// year's earnings. The post-55 types are still listed, but only for
						// withdrawals dated in 2003.
						if (info.Type != TAccount.DIST_QDIVIDEND &&
							info.Type != TAccount.DIST_US_LTCG_POST_55 &&
							info.Type != TAccount.DIST_US_STCG_POST_55)
						{
							CurrentYearEarningLoss += info.Amount;
						}
						if ((info.Type != TAccount.DIST_US_LTCG_POST_55 &&
							info.Type != TAccount.DIST_US_STCG_POST_55) ||
							MemberInfo.Date.Year == 2003)
						{
							DistributionList.Add(info);
						}
					}
				}

				MemberInfo.CurrentYearEarningLoss = CurrentYearEarningLoss;
				MemberInfo.AdditionalDistributions = 0;
			}
			
			// This section checks for any post withdrawal distributions
			// These distributions must be added to the Adjusted Tax Basis of a
			// member.
			{
				IDbCommand cmd = club.DB.Cmd(
					" select cdm_type        as DistType, "+
					"        sum(cdm_amount) as Amount "+
					"from "+club.DB.Prefix+"ICA_DISTRIBUTION_TO_MEMBER "+  
					"  where cdm_transaction <> @transaction "+
					"  and cdm_type        <> "+TAccount.DIST_BASIS_ADJ+
					"  and cdm_type        <> "+TAccount.DIST_UNRECAP_1250+
					"  and cdm_type        <> "+TAccount.DIST_QDIVIDEND+
					"  and cdm_type        <> "+TAccount.DIST_US_LTCG_POST_55+
					"  and cdm_type        <> "+TAccount.DIST_US_STCG_POST_55+
					"  and cdm_date         > @start_date "+
					"  and cdm_date        <= @end_date "+
					"  and cdm_club         = @club "+
					"  and cdm_member       = @member "+ 

					"group by cdm_type "
					);

				club.DB.Param(cmd, "@transaction", TransactionID );
				// Only distributions after the withdrawal date within its calendar year count, other
				// than the withdrawal's own. The start bound is exclusive, so distributions dated on
				// the withdrawal date are skipped.
				club.DB.Param(cmd, "@start_date", MemberInfo.Date);
				club.DB.Param(cmd, "@end_date", new DateTime(MemberInfo.Date.Year + 1, 1, 1));
				club.DB.Param(cmd, "@club", club.ID );
				club.DB.Param(cmd, "@member", MemberInfo.Member );

				if (doProgress) 
				{
					progressForm.Progress(0.1);
				}

				using (IDataReader reader = cmd.ExecuteReader())
				{
					int Amount = reader.GetOrdinal("Amount");
					while (reader.Read()) 
					{
						MemberInfo.AdditionalDistributions += (double)reader.GetDecimal(Amount);
					}
				}
			}

			// This section gets the sum of (simple summing) all the earnings/return
			// from the past years
			{
				if (doProgress) 
				{
					progressForm.Progress(0.1, "Retrieving member basis ...");
				}
				
				IDbCommand cmd = club.DB.Cmd(
					" select SUM(cul_cost_basis) as CostBasis "+

					"from "+club.DB.Prefix+"ICA_UNIT_LEDGER UL "+
					"       inner join "+club.DB.Prefix+"ICA_TRANSACTION T "+
					"     on UL.cul_transaction=T.ctx_id and " +
					"        UL.cul_club=T.ctx_club and " +
					"        UL.cul_date=T.ctx_date " +
					"where cul_club = @club "+
					"  and cul_member = @member "+
					"  and ((cul_date < @date) or "+
					"       (cul_date=@date and " +
					"           ctx_type="+TAccount.POST_EARNINGS+"))    ");

				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@member", MemberInfo.Member);
				club.DB.Param(cmd, "@date", MemberInfo.Date);

				using (IDataReader reader = cmd.ExecuteReader())
				{
					int CostBasis = reader.GetOrdinal("CostBasis");

					if (reader.Read()) 
					{
						MemberInfo.PriorBasis = (reader.IsDBNull(CostBasis) ? 0 : (double)reader.GetDecimal(CostBasis));
					}
				}
			
				// I added the prior year return to get the member's Actual/Manual
				// Beginning Balance. I removed it from the Adjusted Tax basis
				// calculation in view of this new computation.
				MemberInfo.AdjustedTaxBasis=MemberInfo.PriorBasis+MemberInfo.CurrentYearEarningLoss;
			}

			// This code block is done to retrieve all the lots that belong to
			// this withdrawal
			{
				IDbCommand cmd = club.DB.Cmd(
					" select ctl_tax_date as DatePurchased,"+
					"ctl_id as TaxLot, "+
					"csl_shares as Shares, "+
					"csl_cost_basis as CostBasis, "+
					"csl_sale_basis as SaleBasis, "+
					"cse_symbol as Symbol, "+
					"cse_name as Name "+
					"from ("+club.DB.Prefix+"ICA_SECURITY_LEDGER SL " +
					"     inner join "+club.DB.Prefix+"ICA_SECURITY  S " +
					"     on SL.csl_club = S.cse_club "+
					"     and SL.csl_security = S.cse_id)" +
					"     inner join "+club.DB.Prefix+"ICA_TAX_LOT_DATE TLD " +
					"     on SL.csl_club    = TLD.ctl_club" +
					"     and SL.csl_tax_lot = TLD.ctl_id" +
					"     where csl_club        = @club "+
					"     and csl_transaction = @transaction ");

				club.DB.Param( cmd, "@club", club.ID);
				// Lots are read from the payout transaction when one exists, since the securities
				// sold are recorded there.
				club.DB.Param( cmd, "@transaction", (MemberInfo.PayoutTransactionID != 0) ? MemberInfo.PayoutTransactionID : TransactionID);

				if (doProgress) 
				{
					progressForm.Progress(0.1, "Retrieving security cost basis ...");
				}
		
				using (IDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read()) 
					{
						CLot info = new CLot();
						info.Date = MemberInfo.PayoutDate;
						// The ledger stores cost and shares with a sale sign. They are made
						// positive here so the basis spreading works on magnitudes.
						info.CostBasis = Math.Abs((double)(decimal)reader["CostBasis"]);
						info.DatePurchased = reader.GetDateTime(reader.GetOrdinal("DatePurchased"));
						info.Name = reader["Name"].ToString();
						info.Symbol = reader["Symbol"].ToString();
						info.SaleBasis = (double)reader.GetDecimal(reader.GetOrdinal("SaleBasis"));
						info.Shares = Math.Abs((double)(decimal)reader["Shares"]);
						info.MemberBasis = 0;
						Lots.Add(info);
					}
				}

				// Spread the member's basis across the lots
				MemberBasis(club.ID, MemberInfo.CashReceived, MemberInfo.AdjustedTaxBasis, MemberInfo.IsFull, TransactionID);

				double SumMemberBasis = 0;
				double SumSaleBasis = 0;
				foreach (CLot lot in Lots)
				{
					SumMemberBasis += lot.MemberBasis;
					SumSaleBasis += lot.SaleBasis;
				}

				if (doProgress) 
				{
					progressForm.Progress(0.1, "Processing withdrawal data ...");
				}
				
				// Calculation for gross based on the cash paid to the client and the 
				//earnings calculated earlier. 
				if(MemberInfo.PercentPenalty==1)
					MemberInfo.Gross = MemberInfo.PriorBasis;
				else //Gross=cash received + CostBasisSales + FlatFee / 1- Percent fee
					MemberInfo.Gross = (MemberInfo.CashReceived + SumSaleBasis + MemberInfo.FlatFee)/(1-MemberInfo.PercentPenalty); 
				// The total penalty is the flat fee plus the percent of gross. Example: fee 25
				// with a gross of 1000 at 0.1 gives 125.
				MemberInfo.TotalPenalty = MemberInfo.FlatFee;
				if(MemberInfo.PercentPenalty!=0)
					MemberInfo.TotalPenalty += MemberInfo.Gross*MemberInfo.PercentPenalty;
				
				// This calculates the taxable amount of money taxed to the member 
				// based on the gain the member has made during the year and the
				// member basis of the lots.
				if (MemberInfo.IsFull) 
				{
					// On a full withdrawal, the gain is the cash plus the lots' member basis minus
					// the adjusted basis and the later distributions added in this year.
					MemberInfo.TaxableGainLoss = MemberInfo.CashReceived + 
						SumMemberBasis - 
						(MemberInfo.AdjustedTaxBasis + MemberInfo.AdditionalDistributions);
				}
				else
				{
					MemberInfo.TaxableGainLoss = 0;
					
					bool IsThereAnotherTransactn=false;
					
					// On a partial withdrawal there is no gain unless no other partial withdrawal
					// follows later in the same year. In that case the year's basis adjustment
					// after the withdrawal date becomes the taxable amount. This count is for
					// this member only.
					IDbCommand countCmd = club.DB.Cmd(
						" select count(cul_transaction) as CNT " +
						"from "+club.DB.Prefix+"ICA_UNIT_LEDGER UL " + 
						"        inner join "+club.DB.Prefix+"ICA_WITHDRAWAL W " +
						"      on UL.cul_club = W.cwd_club "+
						"      and UL.cul_transaction = W.cwd_transaction "+
						"where cul_club = @club " +
						"  and cul_member = @member " +
						"  and cul_date > @start_date "+
						"  and cul_date < @end_date "+
						"  and cwd_is_full_withdrawal = 0 "
						);

					club.DB.Param( countCmd, "@club", club.ID);
					club.DB.Param( countCmd, "@member", MemberInfo.Member);
					club.DB.Param( countCmd, "@start_date", MemberInfo.Date);
					club.DB.Param( countCmd, "@end_date", new DateTime(MemberInfo.Date.Year + 1, 1, 1));

					using (IDataReader reader = countCmd.ExecuteReader())
					{
						if (reader.Read()) 
						{
							if ((int)reader["CNT"] > 0) 
							{
								IsThereAnotherTransactn = true;
							}
						}
					}
					
					if (!IsThereAnotherTransactn) 
					{
						countCmd = club.DB.Cmd(
							" select sum(cdm_amount) as Amount " +
							"from "+club.DB.Prefix+"ICA_DISTRIBUTION_TO_MEMBER "+
							"  where cdm_type = "+TAccount.DIST_BASIS_ADJ+
							"  and cdm_date > @start_date " +
							"  and cdm_date <= @end_date "+
							"  and cdm_club = @club "+
							"  and cdm_member = @member "+ 
							"group by cdm_type ");

						club.DB.Param( countCmd, "@start_date", MemberInfo.Date);
						club.DB.Param( countCmd, "@end_date", new DateTime(MemberInfo.Date.Year + 1, 1, 1));
						club.DB.Param( countCmd, "@club", club.ID);
						club.DB.Param( countCmd, "@member", MemberInfo.Member);

						double amount = 0;
						using (IDataReader reader = countCmd.ExecuteReader())
						{
							if (reader.Read()) 
							{
								// If there are no basis-adjustment rows, the query returns no row,
								// so the amount stays 0 and the taxable gain stays 0.
								amount = (double)reader.GetDecimal(reader.GetOrdinal("Amount"));
							}
						}
						
						if (amount != 0) 
						{
							MemberInfo.TaxableGainLoss = amount;
						}
					}
				}
			}
			
			if (doProgress) 
			{
				progressForm.Progress(0.1);
			}
			
			// Is there already a distribution done for that calendar year
			ArrayList DistributionYears = Distributions.GetDistributionYears(club);
			// distDone is set when the club has already run a distribution for the withdrawal's
			// year. It is never reset to false.
			foreach( int Y in DistributionYears )
			{
				if( Y == MemberInfo.Date.Year )
					distDone = true;
			}
		}

		/// <summary>
		/// Spreads the member's basis over the loaded lots. If the cash exceeds the starting basis,
		/// every lot gets zero and nothing more is done. Otherwise each lot starts at its cost
		/// basis, and the gap (basis - cash - total cost) is moved toward the lots' sale basis.
		/// Example: basis 1000, cash 600, cost 300 gives a remainder of 100 to spread upward.
		/// </summary>
		private void MemberBasis(int Club, double CashAmount, double StartingBasis, bool IsFull, int Transaction)
		{
			double Basis = StartingBasis;
			double SalesBasis = 0;
			double CostBasis = 0;
			
			foreach(CLot loop in Lots)
			{
				if(CashAmount > Basis)
					loop.MemberBasis = 0;
				else
					loop.MemberBasis = loop.CostBasis;
				
				SalesBasis += loop.SaleBasis;
				CostBasis += loop.CostBasis;
			}
			
			double Remainder, MaxRemaining, MaxTotPos, MaxTotNeg;
			double Unit = 0;
			int Multi=-1;
			double Adjustment;

			// The sign of the remainder picks the direction: Multi stays -1 for a reduction and
			// becomes 1 for an increase. Returning on zero lots also prevents any division over an
			// empty list below.
			Remainder = Basis - CashAmount - CostBasis;
			if(Remainder==0 || Lots.Count == 0 || CashAmount > Basis)
				return;
			if(Remainder>0)
				Multi=1;

			// Figure out the maximum each Lot can be increased/reduced based on
			// corresponding Sale basis figures
			MaxTotPos = MaxTotNeg = 0;
			foreach(CLot loop in Lots)
			{
				// Headroom is how far a lot's member basis can move before it reaches its sale
				// basis. Only headroom in the same direction as the adjustment counts for that
				// lot.
				MaxRemaining=loop.SaleBasis-loop.MemberBasis;
				if(Multi>0)
					loop.MaxAdjustment=Math.Max(MaxRemaining, 0);
				else
					loop.MaxAdjustment=Math.Min(MaxRemaining, 0);
				
				if(MaxRemaining>0)
					MaxTotPos+=MaxRemaining;
				else
					MaxTotNeg+=MaxRemaining;
			}
			
			// Reduce the adjustment amount if it exceeds the Max number of units for
			// adjustment.
			if(Multi>0)
			{
				// The adjustment is capped at the total headroom, and Unit is the fraction of each
				// lot's headroom to use. Example: headroom 200 and remainder 100 give Unit 0.5, so
				// each lot moves halfway to its sale basis.
				Adjustment=Math.Min(MaxTotPos, Remainder);
				if(MaxTotPos!=0)
					Unit=Adjustment/MaxTotPos;
			}
			else
			{
				Adjustment=Math.Max(MaxTotNeg, Remainder);
				if(MaxTotNeg!=0)
					Unit=Adjustment/MaxTotNeg;
			}

			// An upward adjustment is applied only for a full withdrawal. A partial withdrawal
			// with a positive remainder keeps the cost basis on each lot.
			if(IsFull || Adjustment<0)
			{
				// Normal walkthru: spread the adjustment amounts
				// across the lots.
				double TotalMemberBasis = 0;
				foreach(CLot loop in Lots)
				{
					loop.MemberBasis += Unit*loop.MaxAdjustment;
					TotalMemberBasis += loop.MemberBasis;
				}
				
				// Fractional unit available for adjusting the left over from above
				// adjustment
				Remainder=Math.Abs(Remainder-Adjustment);
				if(Remainder!=0)
				{
					// Find out the amount per unit to adjust the unit ledger
					if(Multi>0)
					{
						if(SalesBasis!=0)
							Unit=Remainder/SalesBasis;
						else
							Unit=0;
					}
					else
					{
						if(TotalMemberBasis!=0)
							Unit=Remainder/TotalMemberBasis;
						else
							Unit=0;
					}
					
					// Spread the remainder across the lots
					foreach(CLot loop in Lots)
					{
						if(Multi>0)
							loop.MemberBasis += Unit * loop.SaleBasis;
						else
							loop.MemberBasis -= Unit * loop.MemberBasis;
					}
				}			
			}
		}

		/// <summary>
		/// Gets the name of the member given the ID
		/// </summary>
		private string getMemberName(int id, bool is_last_name) 
		{
			// A linear scan of the cached members. An unknown ID yields an empty name.
			for (int i = 0; i < Members.Count; i++ ) 
			{
				Member member = (Member)Members[i];
				
				if (member.ID == id) 
				{
					if (is_last_name)
						return member.LastName;
					else
						return member.FirstName + " " + member.Initial;
				}
			}

			return "";
		}

		public double getDistributionAmount(int DistributionType)
		{
			// Returns the first matching type. The list holds one entry per type because the query
			// groups by type, and a missing type gives 0.
			foreach( CDistribution info in DistributionList )
			{
				if( info.Type == DistributionType )
					return info.Amount;
			}
			return 0;
		}
	}
}
