namespace JalmeTro.ClubAccounting.JALVEFEN {
	using System;
	using System.Data;
	using System.IO;
	using System.Reflection;
	using System.Collections;	
	using JalmeTro.ClubAccounting.Desktop;

	/// <summary>
	/// These delegate classes are responsible for gathering the data for the reports.   
	/// They are the bridge between the Club and ReportBase classes and the DataSet 
	/// objects needed to send report data to the desktop client.
	/// </summary>
	public class ReportsDelegate {
		private JalmeTro.ClubAccounting.Desktop.DesktopClub club;

		public ReportsDelegate(JalmeTro.ClubAccounting.Desktop.DesktopClub currentClub) {
			club = currentClub;
		}

		/// <summary>
		/// Delegate obtains data to create a Member Status Report as of a given date. The 
		/// return date and all other information is calculated as of 'memberDate'.
		/// </summary>
		/// <param name="reportDate">The date of the report.</param>
		/// <param name="memberDate">The date that is used to current all figures on the report.</param>
		/// <param name="returnCalcDate">The date used for return calculations.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetMemberStatusReportData(DateTime reportDate, DateTime memberDate, DateTime returnCalcDate) {
			// Overloads without a handler pass null, which turns every progress call off.
			return GetMemberStatusReportData(reportDate, memberDate, returnCalcDate, (IProgressHandler) null);
		}

		/// <summary>
		/// Delegate obtains data to create a Member Status Report as of a given date. The 
		/// return date and all other information is calculated as of 'memberDate'.
		/// </summary>
		/// <param name="reportDate">The date of the report.</param>
		/// <param name="memberDate">The date that is used to current all figures on the report.</param>
		/// <param name="returnCalcDate">The date used for return calculations.</param>
		/// <param name="progressForm">A form to indicate progress.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetMemberStatusReportData(DateTime reportDate, DateTime memberDate, 
			DateTime returnCalcDate, IProgressHandler progressForm) {
			bool updateProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			// The table layout comes from an embedded XSD; the table names used below must match
			// that schema, or the lookups return null.
			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSMemberStatus.xsd"));
			DataTable mainTable = dataSet.Tables["MemberStatusTable"];
			DataTable totalsTable = dataSet.Tables["MemberStatusTotalsTable"];
			DataRow   row;
			ReportMemberStatus report = new ReportMemberStatus(club);

			// All figures are computed before any rows are built, and the rows read entries keyed
			// by member ID.
			report.CalculateReport(reportDate, returnCalcDate, memberDate, club.AppOptions.ShowCompoundAnnualReturn, progressForm);

			if (updateProgress)
				progressForm.Progress(0.1, "Generating Member Status Report ...");
		
			foreach (Member member in report.Members) {
				// Members with a zero or negative display balance get no row, though the report
				// totals below still come from the report itself.
				if (member.DisplayBalance > 0) {
					ReportMemberStatus.CEntry entry = (ReportMemberStatus.CEntry) report.ReportEntries[member.ID];

					row = mainTable.NewRow();
					row["Name"]				= entry.LastName+", "+entry.FirstName;
					row["PaidIn"]			= entry.PaidInSince;
					row["TotalPaidIn"]		= entry.PaidIn;
					row["PaidInPlusEarnings"]= entry.PIPE;
					row["UnitsOwned"]		= entry.Units;
					row["UnitsSince"]		= entry.UnitsSince;
					row["CurrentValue"]		= entry.MarketValue;
					row["PercentOwnership"] = Format.FractionAsPercent(entry.Percentage, 2);
					row["CompoundReturns"]  = Format.FractionAsPercent(entry.CAR, 2);

					mainTable.Rows.Add(row);
				}
			}

			row = totalsTable.NewRow();
			row["T_PaidIn"]				= report.TotalPISince;
			row["T_TotalPaidIn"]		= report.TotalPI;
			row["T_PaidInPlusEarnings"]	= report.TotalPIPE;
			row["T_UnitsSince"]			= report.TotalUnitsSince;
			row["T_UnitsOwned"]			= report.TotalUnits;
			row["T_CurrentValue"]		= report.TotalMV;
			// Ownership of the whole club is shown as 100% when any units exist and 0% when none
			// do, instead of summing the member percentages.
			row["T_PercentOwnership"]	= Format.FractionAsPercent(((report.TotalUnits == 0) ? 0 : 1), 2);
			row["T_CompoundReturns"]	= Format.FractionAsPercent(report.TotalCAR, 2);

			totalsTable.Rows.Add(row);
			if (updateProgress)
				progressForm.Progress(0.1, "Finalizing Member Status Report ...");
			return dataSet;
		}

		/// <summary>
		/// Deposits all securities transactions occurring in the given date range into a DataSet 
		/// for desktop display. If the transaction is "subtotalled" by a particular security, a 
		/// "null" row is placed in the first DataTable (transactions) and a second DataTable is
		/// created within the DataSet.
		/// </summary>
		/// <param name="securityIds">All securities to process (can be empty).</param>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <param name="includeValuations">Flag to include or exclude valuations.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetSecurityTransactionsHistoryData(ArrayList securityIds, DateTime startDate, DateTime endDate, bool IncludeValuations) {
			return GetSecurityTransactionsHistoryData(securityIds, startDate, endDate, IncludeValuations, (IProgressHandler) null);
		}
 
		public DataSet GetSecurityTransactionsHistoryData(ArrayList securityIds, DateTime startDate, DateTime endDate, bool IncludeValuations, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportSecurityLedger report = new ReportSecurityLedger(club);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSSecurityTransactionsHistory.xsd"));
			DataTable mainTable = dataSet.Tables["SecurityTransactionsTable"];

			// Progress budget: each security reports 0.01 until 0.8 has been used; after that it
			// sends 0 so the message still updates without overrunning the bar. Whatever is left
			// over is added to the final step.
			double progressInterval = 0.8;
			int    numSecurities    = 0;
			foreach (int securityId in	securityIds) {
				if (showProgress) {
					numSecurities += 1;
					if (progressInterval > 0) {
						progressForm.Progress(0.01, "Loading transactions for security "+numSecurities.ToString()+" of "+securityIds.Count.ToString());
						progressInterval -= 0.01;
					}
					else {
						progressForm.Progress(0, "Loading transactions for security "+numSecurities.ToString()+" of "+securityIds.Count.ToString());
					}
				}

				// Transactions are loaded one security at a time and appended, so rows come out
				// grouped by security in the order of securityIds.
				report.loadTransactions(club.GetSecurityData(securityId).ID, startDate, endDate);
				foreach (ReportSecurityLedger.CEntry entry1 in report.Transactions) {
					DataRow row = mainTable.NewRow();
		
					row["Security"]		 = club.GetSecurityData(securityId).cse_name;
					row["Date"]			 = entry1.DateStamp;
					row["Transactions"]  = entry1.Type;
					row["Shares"]		 = entry1.Shares;
					// Cost per share is unsigned, since sales and buys carry amounts of opposite
					// sign. Zero shares give 0.
					row["CostPerShare"]  = (entry1.Shares != 0 ? Math.Abs(entry1.Amount / entry1.Shares) : 0);
					row["Block"]		 = entry1.Block;
					row["Amount"]		 = entry1.Amount;
					row["TotalShares"]	 = entry1.TotalShares;
					row["TotalCost"]	 = entry1.TotalCostBasis;

					mainTable.Rows.Add(row);
				}
			}

			if (showProgress)
				progressForm.Progress(progressInterval + 0.05, "Finalizing Security Transaction History Report ...");


			return dataSet;
		}

		/// <summary>
		/// Deposits all dividends distributed for given securities and a given date range into a 
		/// DataSet for desktop display. This function only handles dividends type distributions, 
		/// and not other types of transactions.
		/// </summary>
		/// <param name="securityIds">All securities to process (can be empty).</param>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <param name="SubTotalBySecurity">Flag to either subtotal all 
		/// dividends paid for a given security (true), or to display all the dividends paid 
		/// for all securities regardless of the security (false).</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetSecurityDividendsData(ArrayList securityIds, DateTime startDate, DateTime endDate, bool SubTotalBySecurity) {
			return GetSecurityDividendsData(securityIds, startDate, endDate, SubTotalBySecurity, (IProgressHandler) null);
		}
 
		public DataSet GetSecurityDividendsData(ArrayList securityIds, DateTime startDate, DateTime endDate, 
			bool SubTotalBySecurity, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportSecurityDividends report = new ReportSecurityDividends(club);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSSecurityDividends.xsd"));
			DataTable mainTable = dataSet.Tables["SecurityDividendsTable"];

			ArrayList ids = new ArrayList();
			foreach (int securityId in	securityIds) {
				// Positions in the caller's list are turned into security IDs before the single
				// load call.
				ids.Add(club.GetSecurityData(securityId).ID);
			}
			report.loadTransactions(ids, startDate, endDate, progressForm);
			if (showProgress)
				progressForm.Progress(0.1, "Generating Security Dividends Report ...");		
			foreach (ReportSecurityDividends.CEntry entry in report.Transactions) {
				DataRow row = mainTable.NewRow();
	
				row["Security"]		  = entry.SecurityName;
				// A single blank group value puts all dividends under one group when not
				// subtotalling by security.
				row["GroupSecurity"]  = (SubTotalBySecurity ? entry.SecurityName : " ");
				row["DatePaid"]		  = entry.DateStamp;
				row["ExDividendDate"] = entry.ExDivDate;
				row["QAmount"]		  = entry.Amount;
				row["NQAmount"]		  = entry.NQAmount;
				row["Remarks"]		  = entry.Remarks;

				mainTable.Rows.Add(row);
			}
			if (showProgress)
				progressForm.Progress(0.05, "Finalizing Security Dividends Report ...");	

			return dataSet;
		}

		/// <summary>
		/// Deposits all journal transactions occurring in the given date range into a DataSet 
		/// for desktop display. After all ledger items are paste into the DataSet, final 
		/// balances are added and a new (single) DataTable is placed in the DataSet.
		/// </summary>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetCompleteJournalData(DateTime startDate, DateTime endDate) {
			return GetCompleteJournalData(startDate, endDate, (IProgressHandler) null);
		}
 
		public DataSet GetCompleteJournalData(DateTime startDate, DateTime endDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);

			if (showProgress) {
				progressForm.Progress(0.05, "Initializing Complete Journal ...");
			}

			ReportJournal report = new ReportJournal(club);
			report.loadTransactions(startDate, endDate, 0, progressForm);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSCompleteJournalLedger.xsd"));
			DataTable totalTable  = dataSet.Tables["TotalTable"];
			DataTable ledgerTable = dataSet.Tables["LedgerTable"];

			// The opening row carries the balances as of startDate, and the totals table carries
			// the balances as of endDate.
			DataRow row = ledgerTable.NewRow();
	
			row["Date"]				= startDate;
			row["Type"]				= "Starting Balance";
			row["Description"]		= "";
			row["CashDR"]			= report.beg.Cash;
			row["InvestmentDR"]		= report.beg.Invested;
			row["PaidIn"]			= report.beg.PaidIn;
			row["DivInterest"]		= report.beg.DivAndInterest;
			row["MiscRec"]			= report.beg.MiscReceived;
			row["GainOnSales"]		= report.beg.Gain;
			row["WDLiability"]		= report.beg.WithdrawalLiabilities;
			row["Unrealized"]		= report.beg.UnrealizedGains;
			ledgerTable.Rows.Add(row);

			// Every 20 transactions reports 0.005 until the 0.25 budget is used; whatever remains
			// is reported once before the totals.
			double progressInterval = 0.25;
			int    numItems = 0;
			foreach (ReportJournal.CTransaction entry2 in report.Transactions) {
				row = ledgerTable.NewRow();

				row["Date"]			    = entry2.Date;
				row["Type"]				= entry2.Description;
				row["Description"]		= entry2.Remarks;
				row["CashDR"]			= entry2.Cash;
				row["InvestmentDR"]		= entry2.Invested;
				row["PaidIn"]			= entry2.PaidIn;
				row["DivInterest"]		= entry2.DivAndInterest;
				row["MiscRec"]			= entry2.MiscReceived;
				row["GainOnSales"]		= entry2.Gain;
				row["WDLiability"]		= entry2.WithdrawalLiabilities;
				row["Unrealized"]		= entry2.UnrealizedGains;

				ledgerTable.Rows.Add(row);

				if (showProgress) {
					++numItems;
					if (progressInterval > 0 && (numItems % 20 == 0)) {
						progressForm.Progress(0.005, numItems.ToString()+" transactions processed ...");
						progressInterval -= 0.005;
					}
					else if (numItems % 20 == 0) {
						progressForm.Progress(0, numItems.ToString()+" transactions processed ...");
					}
				}
			}

			if (showProgress && progressInterval > 0) {
				progressForm.Progress(progressInterval, "Calculating totals ...");
			}

			row = totalTable.NewRow();
	
			row["Date"]				= endDate;
			row["Cash"]				= report.end.Cash;
			row["Investment"]		= report.end.Invested;
			row["Paid"]				= report.end.PaidIn;
			row["Div"]				= report.end.DivAndInterest;
			row["Misc"]				= report.end.MiscReceived;
			row["Gain"]				= report.end.Gain;
			row["Liability"]		= report.end.WithdrawalLiabilities;
			row["Unrealized"]		= report.end.UnrealizedGains;
			totalTable.Rows.Add(row);
	
			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Complete Journal ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Deposits all petty cash journal transactions occurring in the given date range into a 
		/// DataSet for desktop display.
		/// </summary>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetPettyCashJournalData(DateTime startDate, DateTime endDate) {
			return GetPettyCashJournalData(startDate, endDate, (IProgressHandler) null);
		}

		public DataSet GetPettyCashJournalData(DateTime startDate, DateTime endDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);

			if (showProgress) {
				progressForm.Progress(0.3);
			}
			ReportPettyCashJournal report = new ReportPettyCashJournal(club);
			report.CalculateReport(startDate, endDate, progressForm);
			if (showProgress) {
				progressForm.Progress(0.1, "Generating Petty Cash Journal ...");
			}

			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSPettyCashJournal.xsd"));
			DataTable mainTable = dataSet.Tables["JournalTable"];
			DataRow   row = mainTable.NewRow();

			row["Date"]			= startDate;
			row["Type"]			= "Starting Balance";
			// The starting row has no amount; its Balance is the opening total.
			row["Amount"]		= 0;
			row["Balance"]		= report.Total;
			mainTable.Rows.Add( row );

			if (showProgress) {
				progressForm.Progress(0.1);
			}
			
			foreach (ReportPettyCashJournal.CEntry entry in report.Result) {
				// The running balance accumulates in report.Total, so after this loop report.Total
				// holds the ending balance rather than the starting one.
				report.Total += entry.Amount;
				row = mainTable.NewRow();

				row["Date"]			= entry.DateStamp;
				row["Type"]			= TAccount.TransactionText(entry.TransactionType);
				row["Amount"]		= entry.Amount;
				row["Balance"]		= report.Total;
				mainTable.Rows.Add( row );
			}


			if (showProgress) {
				progressForm.Progress(0.1, "Finalizing Petty Cash Journal ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Deposits all petty cash journal transactions that are contributions happening in the given date 
		/// range into a DataSet for desktop display.
		/// </summary>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetPettyCashContributionsData(DateTime startDate, DateTime endDate) {
			return GetPettyCashContributionsData(startDate, endDate, (IProgressHandler) null);
		}

		public DataSet GetPettyCashContributionsData(DateTime startDate, DateTime endDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);

			ReportPettyCashContributions report = new ReportPettyCashContributions(club);
			report.CalculateReport(startDate, endDate, progressForm);
			if (showProgress) {
				progressForm.Progress(0.2, "Generating Petty Cash Contributions Report ...");
			}

			DataSet dataSet = new DataSet();

			// This reuses the petty cash journal schema, with the member name placed in the Type
			// column; Balance is left unset.
			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSPettyCashJournal.xsd"));
			DataTable mainTable = dataSet.Tables["JournalTable"];

			foreach (ReportPettyCashContributions.CEntry entry in report.Result) {
				DataRow row = mainTable.NewRow();

				row["Date"]			= entry.DateStamp;
				row["Type"]			= entry.MemberName;
				row["Amount"]		= entry.Amount;

				mainTable.Rows.Add( row );
			}

			if (showProgress) {
				progressForm.Progress(0.1, "Finalizing Petty Cash Contributions Report ...");
			}
			return dataSet;
		}
		
		/// <summary>
		/// Deposits all cash transactions occurring in the given date range into a DataSet for 
		/// desktop display, using the given account IDs. The DataTable produced will have four 
		/// account columns (Account1, Account2, Account3, and Account4). If there are less 
		/// than four accounts, the remaining columns will be set to zero for the data. The remaining 
		/// four columns will be named Account1, Account2, Account3, and Account4.
		/// </summary>
		/// <param name="accounts">All accounts to process (at most 4).</param>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <param name="columnNames">The names of the accounts.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetCashJournalReportData(ArrayList accounts, DateTime startDate, DateTime endDate, out ArrayList columnNames) {
			return GetCashJournalReportData(accounts, startDate, endDate, out columnNames, (IProgressHandler) null);
		}

		public DataSet GetCashJournalReportData(ArrayList accounts, DateTime startDate, DateTime endDate, 
			out ArrayList columnNames, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			columnNames = new ArrayList();
			ArrayList accountsIds = new ArrayList();

			foreach (int acctIndex in accounts) {
				// Positions in the caller's list are turned into account IDs before the report
				// runs.
				accountsIds.Add(club.GetAccountData(acctIndex).cca_id);
			}

			ReportCashJournal report = new ReportCashJournal(club);
			report.CalculateReport(accountsIds, startDate, endDate, progressForm);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSCashJournal.xsd"));
			DataTable mainTable = dataSet.Tables["JournalTable"];
			DataRow   row;

			// Only the first four accounts get a column name; columnNames has fewer entries when
			// fewer accounts were chosen, and the caller uses its count to label the columns.
			for (int x = 0; x < 4; x++) {
				if (report.Accounts.Count > x) {
					ReportCashJournal.CAccount account = (ReportCashJournal.CAccount) report.Accounts[x];
					columnNames.Add(account.Name);
				}
			}

			row = mainTable.NewRow();

			row["Date"]				= startDate;
			row["Type"]				= "Starting Balance";
			row["Expenditure"]		= 0;
			row["Receipt"]			= 0;
			row["Account1"]			= 0;
			row["Account2"]			= 0;
			row["Account3"]			= 0;
			row["Account4"]			= 0;

			// Walks min(count, 4) accounts so it never indexes past the list or past the Account4
			// column; the unused columns stay at the zero set above.
			for (int x = 0; x < (report.Accounts.Count < 4 ? report.Accounts.Count : 4); x++) {
				row["Account"+(x+1)] = ((ReportCashJournal.CAccount) report.Accounts[x]).Balance;
			}
			row["Description"]		= "";

			mainTable.Rows.Add( row );


			if (showProgress) {
				progressForm.Progress(0.04);
			}


			int counter = 0;
			// With fewer than two transactions the increment is 0, so the counter test passes on
			// every transaction and each one reports 0.03 of progress.
			int increment = report.Transactions.Count / 2;
			foreach (ReportCashJournal.CTransaction entry2 in report.Transactions) {
				// Each new row starts from the previous row's four balances, so an account column
				// that this transaction does not touch keeps showing its last running balance.
				DataRow prevRow = row;

				row = mainTable.NewRow();
		
				row["Date"]			= entry2.Date;
				row["Type"]			= entry2.TypeText;
				row["Expenditure"]	= -entry2.Expenditures;
				row["Receipt"]		= entry2.Receipts;
				row["Account1"]		= prevRow["Account1"];
				row["Account2"]		= prevRow["Account2"];
				row["Account3"]		= prevRow["Account3"];
				row["Account4"]		= prevRow["Account4"];
				bool addRow	= false;
				for (int x = 0; x < 4; x++) {
					if (report.Accounts.Count > x) {
						ReportCashJournal.CAccount account = (ReportCashJournal.CAccount) report.Accounts[x];
						// This updates the CAccount objects held by the report, so after this loop
						// report.Accounts carries the ending balances that the Ending Balance row
						// reads.
						if (entry2.Account == account.ID) {	// Check if this account, matches column
							// Receipts are positive and Expenditures negative, so their sum is the
							// net change; the Expenditure column shows the negated figure.
							// Example: balance 200, Expenditures -50 gives a balance of 150 and an
							// Expenditure of 50.
							account.Balance += entry2.Receipts + entry2.Expenditures;	// increment by trans amount
							addRow = true;		// at least one of the accounts has to have an impact first
							row["Account"+(x+1)]	= account.Balance;
						}
					}				
				}				
				row["Description"]	= entry2.Remarks;
				// A transaction touching none of the first four accounts is dropped; its row still
				// becomes prevRow, but it carries the same balances forward, so the next row is
				// unaffected.
				if (addRow)
					mainTable.Rows.Add( row );	// the row gets ignored, if no accounts match

				if (showProgress) {
					if (++counter >= increment) {
						progressForm.Progress(0.03);
						counter = 0;
					}
				}
			}

			row = mainTable.NewRow();
	
			row["Date"]				= endDate;
			row["Type"]				= "Ending Balance";
			row["Expenditure"]		= 0;
			row["Receipt"]			= 0;
			row["Account1"]			= 0;
			row["Account2"]			= 0;
			row["Account3"]			= 0;
			row["Account4"]			= 0;

			// Reads the balances accumulated in the transaction loop, so it must run after that
			// loop.
			for (int x = 0; x < (report.Accounts.Count < 4 ? report.Accounts.Count : 4); x++) {
				row["Account"+(x+1)] = ((ReportCashJournal.CAccount) report.Accounts[x]).Balance;
			}
			row["Description"]		= "";

			mainTable.Rows.Add( row );

			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Cash Journal ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Exports mailing address information for a given list of members. The return is an ArrayList of strings
		/// that are to be exported to a file for 3rd party processing in a CSV-like fashion. The following fields
		/// come out on every row - FirstName, Last Name, Address1, Address2, City, State, Zip, 
		/// Country, Home Phone, Work Phone, Email.
		/// </summary>
		/// <param name="members">A list of all members (ints) to include on the report.</param>
		/// <returns>A list of member correspondence addresses, in the above sequence.</returns>
		public ArrayList GetExportMemberAddressesReportData(ArrayList members) {
			return GetExportMemberAddressesReportData (members, null);
		}

		public ArrayList GetExportMemberAddressesReportData(ArrayList members, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			// The header line is always the first entry, so an empty member list still returns a
			// one-line listing.
			string memberString = "First Name,Last Name,Address1,Address2,City,State,ZIP,Country,Home Phone,Work Phone,Email";
			ArrayList listing = new ArrayList();

			listing.Add(memberString);
			double interval = 0.4;
			int	   numItems = 0;
			foreach (int memberId in members) {
				DesktopMember memberInfo = club.GetMemberData(memberId);
				//After the member information has been loaded, it is formatted and added to the list

				memberString  = memberInfo.FirstName;
				memberString += ","+memberInfo.LastName;
				memberString += ","+memberInfo.Street1;
				memberString += ","+memberInfo.Street2;
				memberString += ","+memberInfo.City;
				memberString += ","+memberInfo.State;
				memberString += ","+memberInfo.Zip;
				// The country field is always written as the fixed value "USA".
				memberString += ","+"USA";
				memberString += ","+memberInfo.HomePh;
				memberString += ","+memberInfo.WorkPh;
				memberString += ","+memberInfo.Email;

				listing.Add(memberString);
				if (showProgress) {
					++numItems;
					// Every second member reports 0.01 while 0.005 is taken off the remaining
					// budget, so the bar can receive up to about twice the 0.4 budget before these
					// calls drop to 0.
					if (interval > 0 && (numItems % 2 == 0)) {
						progressForm.Progress(0.01, numItems.ToString()+" members processed ...");
						interval -= 0.005;
					}
					else if (numItems % 2 == 0) {
						progressForm.Progress(0, numItems.ToString()+" members processed ...");
					}
				}
			}

			if (showProgress && interval > 0)
				progressForm.Progress(interval);

			return listing;
		}

		/// <summary>
		/// Deposits all distribution information for a given withdrawal transaction.
		/// </summary>
		/// <param name="transactionID">The study transaction ID for this specific distribution.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetMemberWithdrawalData(int transactionID) {
			return GetMemberWithdrawalData(transactionID, (IProgressHandler) null);
		}

		public DataSet GetMemberWithdrawalData(int transactionID, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportWithdrawal report = new ReportWithdrawal(club);
			report.getWithdrawal(transactionID, progressForm);
			DataSet dataSet = new DataSet();
			
			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSMemberWithdrawal.xsd"));
			DataTable mainTable = dataSet.Tables["SecuritiesTable"];
			if (showProgress) {
				progressForm.Progress(0.1, "Generating Member Withdrawal Report ...");
			}

			double totalCost = 0, totalSale = 0, totalMember = 0;
			foreach (CLot lot in report.Lots) {
				// Lots holding less than 0.0001 shares in either direction get no row and are left
				// out of the three totals.
				if (Math.Abs(lot.Shares) > 0.0001) {
					DataRow row = mainTable.NewRow();

					row["Date"]					= lot.DatePurchased;
					row["Symbol"]				= lot.Symbol;
					row["Company"]				= lot.Name;
					row["Shares"]				= lot.Shares;
					row["FairMarketValue"]		= (decimal) lot.SaleBasis;
					row["ClubCostBasis"]	    = (decimal) lot.CostBasis;
					row["PartnersAdjustedBasis"] = (decimal) lot.MemberBasis;

					mainTable.Rows.Add( row );
					totalCost   += lot.CostBasis;
					totalSale   += lot.SaleBasis;
					totalMember += lot.MemberBasis;
				}
			}

			DataTable allocTable = dataSet.Tables["AllocationTable"]; 
			DataRow row2 =  allocTable.NewRow();
			if (showProgress) {
				progressForm.Progress(0.05);
			}

			row2["Name"]					= report.MemberInfo.FirstName + " " + report.MemberInfo.LastName;
			row2["Date"]					= report.MemberInfo.Date;
			if (report.MemberInfo.Type == TAccount.WITHDRAWAL)
				row2["ReportDates"]			= "Withdrawal date: " + report.MemberInfo.Date.ToShortDateString();
			else 
				row2["ReportDates"]			= "Announcement date: " + report.MemberInfo.Date.ToShortDateString() + ", Payout date: " + (report.MemberInfo.PayoutTransactionID != 0 ? report.MemberInfo.PayoutDate.ToShortDateString() : "not yet known");
			// The type is built from three parts. Example: a WITHDRAWAL_VALUE, full withdrawal
			// with lots reads "2-Step Full stock"; a partial withdrawal with no lots reads
			// "Partial cash".
			row2["Type"]					= (report.MemberInfo.Type  == TAccount.WITHDRAWAL_VALUE ? "2-Step " : "") + (report.MemberInfo.IsFull == true ? "Full " : "Partial ") + (report.Lots.Count != 0 ? "stock" : "cash");
			row2["NonqualifyingDiv"]		= report.getDistributionAmount(TAccount.DIST_DIVIDEND);
			row2["QualifyingDiv"]			= report.getDistributionAmount(TAccount.DIST_QDIVIDEND);
			row2["TaxableInt"]				= report.getDistributionAmount(TAccount.DIST_INTEREST);
			row2["FedTaxFreeInt"]			= report.getDistributionAmount(TAccount.DIST_TAX_FREE_INTEREST);
			row2["ShortTermCapGain"]		= report.getDistributionAmount(TAccount.DIST_US_STCG);
			// The five-year gain takes precedence; the mid-term gain is used only when the
			// five-year amount is exactly zero.
			if (report.getDistributionAmount(TAccount.DIST_US_5YCG) != 0)
				row2["FiveYearCapGain"]		= report.getDistributionAmount(TAccount.DIST_US_5YCG);
			else
				row2["FiveYearCapGain"]		= report.getDistributionAmount(TAccount.DIST_US_MTCG);
			row2["LongTermCapGain"]			= report.getDistributionAmount(TAccount.DIST_US_LTCG);
			row2["MiscIncome"]				= report.getDistributionAmount(TAccount.DIST_INCOME);
			row2["MiscExpense"]				= report.getDistributionAmount(TAccount.DIST_EXPENSE);
			row2["NonDeductExpense"]		= report.getDistributionAmount(TAccount.DIST_EXPENSE_NODEDUCT);
			row2["CharitableDonation"]		= report.getDistributionAmount(TAccount.DIST_CHARITY);
			row2["ForeignTax"]				= report.getDistributionAmount(TAccount.DIST_FOREIGN_TAX);
			row2["FairValUnits"]			= report.MemberInfo.Units;
			// Units and Gross may carry signs, so the unit price is taken as an absolute value.
			// Example: Gross -1200 over 100 units gives 12. Zero units give 0 instead of a
			// division by zero.
			row2["FairValUnitPrice"]		= (report.MemberInfo.Units != 0 ? Math.Abs(report.MemberInfo.Gross / report.MemberInfo.Units) : 0);
			row2["FairValUnitsTotal"]		= Math.Abs(report.MemberInfo.Gross);
			row2["WithdrawalFee"]			= report.MemberInfo.TotalPenalty;
			// Net proceeds are Gross less the penalty, shown unsigned. Example: Gross 1200 and a
			// penalty of 24 give 1176.
			row2["NetProceeds"]				= Math.Abs(report.MemberInfo.Gross - report.MemberInfo.TotalPenalty);
			row2["Cash"]					= Math.Abs(report.MemberInfo.CashReceived);
			// The total distribution is the stock's sale basis plus the cash, shown unsigned.
			row2["TotalDist"]				= Math.Abs(totalSale + report.MemberInfo.CashReceived);
			row2["TaxBasis"]				= report.MemberInfo.PriorBasis;
			// These two figures are stored as text rounded to two decimals, unlike the numeric
			// columns around them.
			row2["CurrentYearEarnings"]		=  Math.Round(report.MemberInfo.CurrentYearEarningLoss, 2).ToString("0.00");
			row2["AdjustedTaxBasis"]		=  report.MemberInfo.AdjustedTaxBasis;
			row2["LessCash"]				=  report.MemberInfo.CashReceived;
			row2["RealizedGain"]			=  Math.Round(report.MemberInfo.TaxableGainLoss, 2).ToString("0.00");
			// The year suffixes are filled only for two-step withdrawals; the details year also
			// needs a payout transaction.
			row2["ShareYear"]				= (report.MemberInfo.Type == TAccount.WITHDRAWAL_VALUE ? " (For the year " + report.MemberInfo.Date.Year + ")" : "");
			row2["DetailsYear"]				= (report.MemberInfo.Type == TAccount.WITHDRAWAL_VALUE && report.MemberInfo.PayoutTransactionID != 0 ? ", for the year " + report.MemberInfo.PayoutDate.Year : "");
			
			allocTable.Rows.Add( row2 );
			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Member Withdrawal Report ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Note - this report is not really meant to be used for individual clubs (i.e. it returns files for all clubs on some occasions),
		/// but the functionality is still here.
		/// Deposits income and expense information for each member that had a withdrawal in a given year.
		/// </summary>
		/// <param name="disDate">A date to indicate the year to generate the report over.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetAllocationIncomeExpensesData(DateTime disDate) {
			return GetAllocationIncomeExpensesData(disDate, (IProgressHandler) null);
		}

		public DataSet GetAllocationIncomeExpensesData(DateTime disDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportDistributions report = new ReportDistributions(club);
			// The range runs from January 1 of the chosen year to January 1 of the next year, so
			// only the year of disDate matters.
			report.CalculateReport(new DateTime(disDate.Year, 1, 1), new DateTime(disDate.Year+1, 1, 1), progressForm);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSAllocationIncomeExpenses.xsd"));

			DataTable totTable = dataSet.Tables["TotAllocatedTable"];
			DataTable perTable = dataSet.Tables["PerUnitTable"];
			DataTable itemTable= dataSet.Tables["OneTable"];
			DataTable adjTable = dataSet.Tables["AdjTable"];
			DataRow   row;

			Hashtable dist = new Hashtable();
			// Seeds every distribution code in this inclusive range with a boxed 0.0, so the
			// (double) casts in the totals below never unbox a missing entry when a code never
			// occurs.
			for (int x = TAccount.DIST_BASIS_ADJ; x <= TAccount.DIST_US_LTCG_POST_55; x++) {
				dist[x] = 0.0;
			}

			double totalUnits		= 0;
			double totalDist		= 0;

			double progressInterval = 0.15;
			int    numMembers = 0;
			foreach (ReportDistributions.CDistribution entry1 in report.DistributionList) {
				if (entry1.TransactionType == TAccount.WITHDRAWAL || entry1.TransactionType == TAccount.WITHDRAWAL_VALUE) {
					double memberTotal = 0;

					// Adds each withdrawal amount into the club-wide bucket, creating the bucket
					// for any code outside the seeded range.
					foreach (int x in entry1.dist.Keys) {
						if (dist.ContainsKey(x)) 
							dist[x] = (double) dist[x] + entry1.getDistAmount(x);
						else
							dist[x] = entry1.getDistAmount(x);						

						memberTotal += entry1.getDistAmount(x);
						totalDist   += entry1.getDistAmount(x);
					}
					// The qualified-dividend and post-55 amounts were summed in the loop above but
					// are taken back out of the net. Example: dividend 100 and qualified dividend
					// 40 give a loop total of 140 and a Net of 100, while QDiv still shows 40.
					memberTotal -= entry1.getDistAmount(TAccount.DIST_QDIVIDEND);
					memberTotal -= entry1.getDistAmount(TAccount.DIST_US_STCG_POST_55);
					memberTotal -= entry1.getDistAmount(TAccount.DIST_US_LTCG_POST_55);

					row = itemTable.NewRow();
					row["Group"]	= "Withdrawals During The Period";
					row["Div"]		= entry1.getDistAmount(TAccount.DIST_DIVIDEND) + entry1.getDistAmount(TAccount.DIST_MMDIVIDEND);
					row["QDiv"]		= entry1.getDistAmount(TAccount.DIST_QDIVIDEND);
					row["TaxInt"]   = entry1.getDistAmount(TAccount.DIST_INTEREST);
					row["FedTax"]	= entry1.getDistAmount(TAccount.DIST_TAX_FREE_INTEREST);
					row["Short"]	= entry1.getDistAmount(TAccount.DIST_US_STCG);
					// A nonzero mid-term gain is shown; only when it is zero does the five-year
					// gain fill the Mid column.
					if (entry1.getDistAmount(TAccount.DIST_US_MTCG) != 0)
						row["Mid"]	= entry1.getDistAmount(TAccount.DIST_US_MTCG);
					else
						row["Mid"]	= entry1.getDistAmount(TAccount.DIST_US_5YCG);
					row["Long"]		= entry1.getDistAmount(TAccount.DIST_US_LTCG);
					row["Misc"]		= entry1.getDistAmount(TAccount.DIST_EXPENSE) + entry1.getDistAmount(TAccount.DIST_INCOME);
					row["NonDed"]	= entry1.getDistAmount(TAccount.DIST_EXPENSE_NODEDUCT);
					row["Char"]		= entry1.getDistAmount(TAccount.DIST_CHARITY);
					row["Foreign"]  = entry1.getDistAmount(TAccount.DIST_FOREIGN_TAX);
					row["Net"]		= memberTotal;
					row["FName"]	= entry1.FirstName + " on " + Format.DateReportFormat(entry1.DateStamp);
					row["LName"]	= entry1.LastName;

					itemTable.Rows.Add( row );

					if (showProgress) {
						++numMembers;
						if (progressInterval > 0 && (numMembers % 3 == 0)) {
							progressForm.Progress(0.005, "Generating report: "+numMembers.ToString()+" withdrawals processed ...");
							progressInterval -= 0.005;
						}
						else if (numMembers % 3 == 0) {
							progressForm.Progress(0, "Generating report: "+numMembers.ToString()+" withdrawals processed ...");
						}
					}
				}
			}

			if (showProgress && progressInterval > 0)
				progressForm.Progress(progressInterval, "Generating report: withdrawals processed.");

			// The progress budget is reset for the second pass over the same distribution list.
			progressInterval = 0.15;
			numMembers = 0;		
			foreach (ReportDistributions.CDistribution entry2 in report.DistributionList) {
				if (entry2.TransactionType == TAccount.POST_EARNINGS) {
					totalUnits  += entry2.Units;
					double memberTotal = 0;

					foreach (int x in entry2.dist.Keys) {
						// For posted-earnings entries, basis adjustments and unrecaptured 1250
						// amounts stay out of both the buckets and the net; withdrawal entries
						// above include them.
						if (x != TAccount.DIST_BASIS_ADJ && x != TAccount.DIST_UNRECAP_1250) {
							if (dist.ContainsKey(x)) 
								dist[x] = (double) dist[x] + entry2.getDistAmount(x);
							else
								dist[x] = entry2.getDistAmount(x);						
							memberTotal += entry2.getDistAmount(x);
							totalDist   += entry2.getDistAmount(x);
						}
					}
					memberTotal -= entry2.getDistAmount(TAccount.DIST_QDIVIDEND);
					memberTotal -= entry2.getDistAmount(TAccount.DIST_US_STCG_POST_55);
					memberTotal -= entry2.getDistAmount(TAccount.DIST_US_LTCG_POST_55);

					// A member with no net income and no units at the period end gets no row, but
					// the amounts still count in the club totals above.
					if (memberTotal != 0 || entry2.Units != 0) {
						row = itemTable.NewRow();
						row["Group"]	= "Remaining Income Distribution";
						row["Div"]		= (entry2.getDistAmount(TAccount.DIST_DIVIDEND) + entry2.getDistAmount(TAccount.DIST_MMDIVIDEND));
						row["QDiv"]		= entry2.getDistAmount(TAccount.DIST_QDIVIDEND);
						row["TaxInt"]   = entry2.getDistAmount(TAccount.DIST_INTEREST);
						row["FedTax"]	= entry2.getDistAmount(TAccount.DIST_TAX_FREE_INTEREST);
						row["Short"]	= entry2.getDistAmount(TAccount.DIST_US_STCG);
						row["Mid"]	    = entry2.getDistAmount(TAccount.DIST_US_MTCG);
						row["Long"]		= entry2.getDistAmount(TAccount.DIST_US_LTCG);
						row["Misc"]		= entry2.getDistAmount(TAccount.DIST_EXPENSE) + entry2.getDistAmount(TAccount.DIST_INCOME);
						row["NonDed"]	= entry2.getDistAmount(TAccount.DIST_EXPENSE_NODEDUCT);
						row["Char"]		= entry2.getDistAmount(TAccount.DIST_CHARITY);
						row["Foreign"]  = entry2.getDistAmount(TAccount.DIST_FOREIGN_TAX);
						row["Net"]		= memberTotal;
						row["Valuation"]= entry2.Units;
						row["FName"]	= entry2.FirstName;
						row["LName"]	= entry2.LastName;

						itemTable.Rows.Add( row );

						if (showProgress) {
							++numMembers;
							if (progressInterval > 0 && (numMembers % 3 == 0)) {
								progressForm.Progress(0.005, "Generating report: "+numMembers.ToString()+" members processed ...");
								progressInterval -= 0.005;
							}
							else if (numMembers % 3 == 0) {
								progressForm.Progress(0, "Generating report: "+numMembers.ToString()+" members processed ...");
							}
						}
					}
				}
			}
		
			if (showProgress) {
				progressForm.Progress(progressInterval + 0.05, "Generating report: calculating totals ...");
			}

			// The same three codes removed from each member's net are removed from the grand
			// total, so Net in the totals agrees with the sum of the member rows.
			totalDist -= (double) dist[TAccount.DIST_QDIVIDEND];
			totalDist -= (double) dist[TAccount.DIST_US_STCG_POST_55];
			totalDist -= (double) dist[TAccount.DIST_US_LTCG_POST_55];

			row = totTable.NewRow();
			row["Div"]		= (double) dist[TAccount.DIST_DIVIDEND] + (double) dist[TAccount.DIST_MMDIVIDEND];
			row["QDiv"]		= (double) dist[TAccount.DIST_QDIVIDEND];
			row["TaxInt"]   = (double) dist[TAccount.DIST_INTEREST];
			row["FedTax"]	= (double) dist[TAccount.DIST_TAX_FREE_INTEREST];
			row["Short"]	= (double) dist[TAccount.DIST_US_STCG];
			row["Mid"]	    = (double) dist[TAccount.DIST_US_MTCG];
			row["Long"]		= (double) dist[TAccount.DIST_US_LTCG];
			row["Misc"]		= (double) dist[TAccount.DIST_INCOME] + (double) dist[TAccount.DIST_EXPENSE];
			row["NonDed"]	= (double) dist[TAccount.DIST_EXPENSE_NODEDUCT];
			row["Char"]		= (double) dist[TAccount.DIST_CHARITY];
			row["Foreign"]  = (double) dist[TAccount.DIST_FOREIGN_TAX];
			row["Net"]		= totalDist;
			row["Valuation"]= totalUnits;
			// The adjustment text is built only when there are year-end adjustments; otherwise the
			// column is left unset.
			if (report.YEAdj.Count != 0) {
				row["Adjustment"]="Withdrawal Related Realized Gain - the following members must report the following amounts" +
					" on their personal income tax returns, in addition to the amounts included on Schedule K-1.\r\n";
				foreach (ReportDistributions.CYEAdj entry in report.YEAdj.Values) {
				 
					// One line per adjustment is appended, in the order the YEAdj values are
					// enumerated.
					row["Adjustment"] += "\r\n" + entry.LastName + ", " + entry.FirstName + " on " + Format.DateReportFormat(entry.Date) + ":   " + Format.Currency(entry.Gain);
				}

			}
			totTable.Rows.Add( row );

			row = itemTable.NewRow();
			row["Group"]	= "Total Income";
			row["Div"]		= (double) dist[TAccount.DIST_DIVIDEND] + (double) dist[TAccount.DIST_MMDIVIDEND];
			row["QDiv"]		= (double) dist[TAccount.DIST_QDIVIDEND];
			row["TaxInt"]   = (double) dist[TAccount.DIST_INTEREST];
			row["FedTax"]	= (double) dist[TAccount.DIST_TAX_FREE_INTEREST];
			row["Short"]	= (double) dist[TAccount.DIST_US_STCG];
			row["Mid"]	    = (double) dist[TAccount.DIST_US_MTCG];
			row["Long"]		= (double) dist[TAccount.DIST_US_LTCG];
			row["Misc"]		= (double) dist[TAccount.DIST_INCOME] + (double) dist[TAccount.DIST_EXPENSE];
			row["NonDed"]	= (double) dist[TAccount.DIST_EXPENSE_NODEDUCT];
			row["Char"]		= (double) dist[TAccount.DIST_CHARITY];
			row["Foreign"]  = (double) dist[TAccount.DIST_FOREIGN_TAX];
			row["Net"]		= totalDist;
			itemTable.Rows.Add( row );

			foreach (ReportDistributions.CYEAdj entry in report.YEAdj.Values) {
				row = adjTable.NewRow();
				row["Gain"]		= entry.Gain;
				row["Date"]		= entry.Date;
				row["FName"]	= entry.FirstName;
				row["LName"]	= entry.LastName;
				adjTable.Rows.Add( row );
			}

			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Allocation Report ...");
			}
			return dataSet;
		}
		
		/// <summary>
		/// Deposits all balance sheet summary information into a DataSet for desktop display (i.e. 
		/// cash in the bank accounts, broker account, and any "other" cash accounts will be 
		/// included along with unrealized gaines, paid in amounts, totals, investments, income 
		/// items, expense items as well as much more).
		/// </summary>
		/// <param name="yearStart">The starting date for obtaining transactions.</param>
		/// <param name="yearEnd">The ending date for obtaining transactions.</param>
		/// <param name="exclude">A flag which if true excludes unrealized gains from 
		/// the report AND adds unrealized gains into the paid in figure.  This is used 
		/// when the Exclude Unrealized Gains checkbox is checked.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetBalanceSheetData(DateTime yearStart, DateTime yearEnd, bool exclude) {
			return GetBalanceSheetData(yearStart, yearEnd, exclude, (IProgressHandler) null);
		}

		public DataSet GetBalanceSheetData(DateTime yearStart, DateTime yearEnd, bool exclude, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportBalanceSheet report = new ReportBalanceSheet(club);

			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSBalanceSheet.xsd"));
			DataTable mainTable = dataSet.Tables["ReportTable"];
			DataTable cashTable = dataSet.Tables["AccountsTable"];

			DataRow row = mainTable.NewRow();

			row["endDate"]			= yearEnd;
			DateTime adjustedDate   = yearStart;
			row["startDate"]		= adjustedDate; 
			report.CalculateReport(adjustedDate, yearEnd, progressForm);
			if (showProgress) {
				progressForm.Progress(0.05, "Generating Balance Sheet ...");
			}

			row["NonQDiv"]			= 0;
			row["QDiv"]				= (double) report.Report["INCOME_Div"];
			row["Interest"]			= (double) report.Report["INCOME_Int"];
			row["Short"]			= (double) report.Dists[TAccount.DIST_US_STCG];
			row["Long"]				= (double) report.Dists[TAccount.DIST_US_LTCG];
			row["Misc"]				= (double) report.Report["INCOME_Misc"];
			row["TotInc"]			= report.TotalIncome;
			row["Expenses"]			= (double) report.Report["EXPENSE"];
			row["Bank"]				= (double) report.Report["ND_EXPENSE"];
			row["Broker"]			= (double) report.Report["FORTAX"];
			row["Char"]				= (double) report.Dists[TAccount.DIST_CHARITY];
			row["NetProfit"]		= report.TotalIncome - report.TotalExpenses;

			double totalCash = 0;
			foreach (CAccount account in report.CashAccounts) {
				// Petty cash accounts are left out of both the account rows and the cash total.
				if (account.cca_is_petty_cash == false) {
					totalCash += account.balance;
					DataRow locRow = cashTable.NewRow();
					locRow["Name"]	= account.cca_brief_name;
					locRow["Value"] = account.balance;
					cashTable.Rows.Add(locRow);
				}
			}

			row["Suspense"]			= 0; //Begin with Version 5, there are no suspense accounts
			row["TotalCash"]		= totalCash;

			row["Investments"]		= (double) report.Report["Invested"];
			row["TotalAssets"]		= (double) report.Report["Total"];
			// With exclude set, UnGains is left unset and the unrealized gains are folded into
			// CapAcct, so the equity side still adds up to the same total.
			if (!exclude) {
				row["UnGains"]			= (double) report.Report["UnrealizedGains"];
				row["CapAcct"]			= (double) report.Report["PaidIn"];
			}
			else {
				row["CapAcct"]			= (double) report.Report["PaidIn"] + (double) report.Report["UnrealizedGains"];
			}
			row["TotEquities"]		= (double) report.Report["Total"];

			mainTable.Rows.Add( row );

			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Balance Sheet ...");
			}	

			return dataSet;
		}

		/// <summary>
		/// Deposits all club expenses transactions occurring in the given date range into a DataSet 
		/// for desktop display based on the given account IDs.
		/// </summary>
		/// <param name="accounts">All accounts to process.</param>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetClubExpensesData(ArrayList accounts, DateTime startDate, DateTime endDate) {
			return GetClubExpensesData(accounts, startDate, endDate, (IProgressHandler) null);
		}

		public DataSet GetClubExpensesData(ArrayList accounts, DateTime startDate, DateTime endDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSClubExpenses.xsd"));
			ReportExpenses report = new ReportExpenses(club);

			ArrayList accountIds = new ArrayList();
			foreach (int acctIndex in accounts) {
				accountIds.Add(club.GetAccountData(acctIndex).cca_id);
			}


			report.loadTransactions(startDate, endDate, accountIds, progressForm);
			DataTable dataTable = dataSet.Tables["DataTable"];
			DataTable summaryTable = dataSet.Tables["SummaryTable"];
			DataRow   row;
			double      total = 0;
			double    total2d = 0;

			// Every 20 transactions reports 0.005 until 0.4 has been used; the remainder is
			// reported before the totals.
			double progressInterval = 0.4;
			int    numTransactions = 0;
			foreach (ReportExpenses.CEntry entry in report.Transactions) {
				row = dataTable.NewRow();

				row["Date"]		= entry.DateStamp;
				row["Type"]		= entry.Type;
				// Each amount lands in exactly one of the two columns according to Deductible, so
				// GTotal equals the sum of all amounts.
				row["DedExp"]	= entry.Deductible ? entry.Amount : 0;
				row["NonDed"]	= entry.Deductible ? 0 : entry.Amount;
				row["Acct"]		= entry.Account;
				row["Desc"]		= entry.Description;

				if (entry.Deductible)
					total += entry.Amount;
				else
					total2d += entry.Amount;

				dataTable.Rows.Add( row );

				if (showProgress) {
					++numTransactions;
					if (progressInterval > 0 && (numTransactions % 20 == 0)) {
						progressForm.Progress(0.005, numTransactions.ToString()+" transactions processed ...");
						progressInterval -= 0.005;
					}
					else if (numTransactions % 20 == 0) {
						progressForm.Progress(0, numTransactions.ToString()+" transactions processed ...");
					}
				}

			}

			if (showProgress)
				progressForm.Progress(progressInterval, "Calculating totals ...");

			row = summaryTable.NewRow();

			row["startDate"] = startDate;
			row["endDate"]	= endDate;
			row["DedExp"]	= total;
			row["NonDed"]	= total2d;
			row["GTotal"]	= total + total2d;
			summaryTable.Rows.Add( row );

			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Club Expenses report ...");
			}

			return dataSet;
		}

		/// <summary>
		/// Deposits all capital gains transactions occurring in the given date range into a DataSet 
		/// for desktop display. If there are no capital gains, or no short / long term gains, 
		/// those totals are set to zero in the database and a value is placed on the report.
		/// </summary>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetClubCapitalGainsData(DateTime startDate, DateTime endDate) {
			return GetClubCapitalGainsData(startDate, endDate, (IProgressHandler) null);
		}

		public DataSet GetClubCapitalGainsData(DateTime startDate, DateTime endDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSClubCapitalGains.xsd"));
			ReportCapitalGains report = new ReportCapitalGains(club);
			report.loadTransactions(startDate, endDate, progressForm);
			DataTable dataTable = dataSet.Tables["DataTable"];
			DataTable summaryTable = dataSet.Tables["SummaryTable"];
			DataTable dataCGDTable = dataSet.Tables["DataCGDTable"];
			DataRow   row;
			double    total = 0;

			double progressInterval = 0.3;
			int    numTransactions = 0;
			// With no gains, one empty row is added so the detail table is never empty; the total
			// then stays 0.
			if (report.Transactions.Count > 0) {
				foreach (ReportCapitalGains.CEntry entry in report.Transactions) {
					row = dataTable.NewRow();

					row["SecName"]		= entry.SecName;
					row["TaxDate"]		= entry.TaxDate;
					row["Date"]			= entry.Date;
					row["SaleBasis"]	= entry.SaleBasis;
					row["CostBasis"]	= entry.CostBasis;
					row["Gain"]			= entry.Gain;
					row["GainType"]		= entry.GainType;
					row["Shares"]		= entry.Shares;

					total += entry.Gain;

					dataTable.Rows.Add( row );

					if (showProgress) {
						++numTransactions;
						if (progressInterval > 0 && (numTransactions % 3 == 0)) {
							progressForm.Progress(0.005, "Generating report: "+numTransactions.ToString()+" transactions processed ...");
							progressInterval -= 0.005;
						}
						else if (numTransactions % 3 == 0) {
							progressForm.Progress(0, "Generating report: "+numTransactions.ToString()+" transactions processed ...");
						}
					}
				}
			}
			else {
				row = dataTable.NewRow();
				dataTable.Rows.Add( row );
			}

			foreach (ReportCapitalGains.CEntry entry in report.TransactionsCGD) {
				row = dataCGDTable.NewRow();

				row["SecName"]		= entry.SecName;
				row["Date"]			= entry.Date;
				row["SaleBasis"]	= entry.SaleBasis;
				row["CostBasis"]	= entry.CostBasis;
				row["Amount"]		= entry.Gain;
				row["GainType"]		= entry.GainType;
				row["Shares"]		= entry.Shares;

				dataCGDTable.Rows.Add( row );
			}

			row = summaryTable.NewRow();

			row["StartDate"] = startDate;
			row["EndDate"]	 = endDate;
			row["GainTotal"] = total;
			summaryTable.Rows.Add( row );
			if (showProgress) {
				progressForm.Progress(progressInterval + 0.05, "Finalizing Capital Gains Report ...");
			}

			return dataSet;
		}

		/// <summary>
		/// Deposits all individual unit value transactions occurring in the given date range into a DataSet 
		/// for desktop display. If a member has no transactions for the report date range, their ending balance
		/// for that range it set to zero.
		/// </summary>
		/// <param name="memberIds">All members to include into the report.</param>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <param name="returnsDate">The date for obtaining the return columnn value.</param>
		/// <param name="onePage">A flag that if set to true will truncate the datatable to three rows, which is enough to upage on one page.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetIndividualValuationData(ArrayList memberIds, DateTime startDate, DateTime endDate, DateTime returnsDate, bool onePage) {
			return GetIndividualValuationData(memberIds, startDate, endDate, returnsDate, onePage, (IProgressHandler) null);
		}

		public DataSet GetIndividualValuationData(ArrayList memberIds, DateTime startDate, DateTime endDate, DateTime returnsDate, bool onePage, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportValuationUnits report = new ReportValuationUnits(club);
			report.CalculateReport(startDate, endDate, false, progressForm);
			if (showProgress) {
				progressForm.Progress(0.05, "Generating Individual Valuation Unit Ledger ...");
			}
			ArrayList members = club.GetMemberIdList();
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSIndividualValuation.xsd"));
			DataTable finalTable = dataSet.Tables["MainTable"];
			DataTable tableA = dataSet.Tables["UserTable"];
			DataTable boolTable = dataSet.Tables["BoolTable"];
			DataRow  locRow = boolTable.NewRow();

			locRow["OnePage"] = onePage;
			boolTable.Rows.Add(locRow);


			double progressInterval = 0.3;
			int    numMembers = 0;
			foreach (int memberIndex in members) {
				DesktopMember member = club.GetMemberData(memberIndex);

				// The loop walks the club's own member list rather than memberIds, so rows follow
				// the club's ordering; a selected member missing from MemberBalance gets no rows.
				if (memberIds.Contains(member.ID)) {
					string key = member.ID.ToString();
					if (report.MemberBalance.ContainsKey(key)) {
						ReportValuationUnits.CTotal total = (ReportValuationUnits.CTotal) report.MemberBalance[key];
						// Running totals start from the member's starting figures and add each
						// transaction, so TotPaidIn, PaidInPlus and TotValUnits are cumulative.
						double units = total.StartingUnits;
						double paid  = total.StartingPaidIn;
						double PIPE  = total.StartingPIPE;
						DataRow row  = finalTable.NewRow();
						DataRow rowA;

						rowA = tableA.NewRow();

						rowA["Date"]		= startDate;
						rowA["Trans"]		= "Starting Balance";
						rowA["PaidIn"]		= 0;
						rowA["TotPaidIn"]	= paid;
						rowA["PaidInPlus"]	= PIPE;
						rowA["ValUnits"]	= 0;
						rowA["TotValUnits"]	= units;
						rowA["Name"]		= member.LastName+", "+member.FirstName;
						rowA["UnitValue"]	= 0;
						tableA.Rows.Add( rowA );

						foreach (ReportValuationUnits.CTransaction entry1 in report.Transactions) {
							if (entry1.MemberID == member.ID) {
								PIPE  += entry1.PIPE;
								units += entry1.Units;
								paid  += entry1.PaidIn;

								rowA = tableA.NewRow();

								rowA["Date"]		= entry1.Date;
								rowA["Trans"]		= TAccount.TransactionText(entry1.Type);
								rowA["PaidIn"]		= entry1.ThisDate;
								rowA["TotPaidIn"]	= paid;
								rowA["PaidInPlus"]	= PIPE;
								rowA["ValUnits"]	= entry1.Units;
								rowA["TotValUnits"]	= units;
								// The unit value is the amount divided by the units. Example: 500
								// for 40 units gives 12.5; zero units give 0.
								rowA["UnitValue"]	= (entry1.Units != 0 ? entry1.ThisDate / entry1.Units : 0);
								rowA["Name"]		= member.LastName+", "+member.FirstName;

								tableA.Rows.Add( rowA );
							}
						}

						row["Name"]		= member.LastName+", "+member.FirstName;
						row["Value"]	= total.EndingValue;
						row["CAR"]		= 0;
						row["Date"]		= returnsDate;

						finalTable.Rows.Add( row );

						if (showProgress) {
							++numMembers;
							if (progressInterval > 0 && (numMembers % 2 == 0)) {
								progressForm.Progress(0.005, numMembers.ToString()+" members processed ...");
								progressInterval -= 0.005;
							}
							else if (numMembers % 2 == 0) {
								progressForm.Progress(0, numMembers.ToString()+" members processed ...");
							}
						}
					}
				}
			}
		
			if (showProgress) {
				progressForm.Progress(progressInterval + 0.05, "Finalizing Individual Valuation Unit Ledger ...");
			}		
			return dataSet;
		}

		/// <summary>
		/// Deposits all valuation statement information occurring in the given date range into a DataSet 
		/// for desktop display. The information is suplied from a combination of the club to determine proceds and related
		/// transactions, while the unit value (cyveno) is from the valuation date. If a member has no transactions for the report date range, their ending balance
		/// for that range it set to zero.
		/// </summary>
		/// <param name="reportDate">The date of the report.</param>
		/// <param name="CARDate">The date used for compound annual return calculations.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetValuationStatementData(DateTime reportDate, DateTime CARDate) {
			return GetValuationStatementData(reportDate, CARDate, (IProgressHandler) null);
		}

		public DataSet GetValuationStatementData(DateTime reportDate, DateTime CARDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSValuationStatement.xsd"));
			DataTable mainTable = dataSet.Tables["SummaryTable"];
			DataTable transTable = dataSet.Tables["DataTable"];
			DataTable accountTable = dataSet.Tables["AccountsTable"];
			if (showProgress) {
				progressForm.Progress(0.4);
			}
			ReportValuationStatement report = new ReportValuationStatement(club);
			report.CalculateReport(reportDate, club.AppOptions.ShowCompoundAnnualReturn, CARDate, false, progressForm);
			ReportMemberStatus clubReport = new ReportMemberStatus(club);
			// A second, club-wide member status calculation supplies TotalClubCAR; both CAR
			// figures are scaled by 100 below.
			clubReport.CalculateReport(reportDate, CARDate, CARDate, true);

			if (showProgress)
				progressForm.Progress(0.1, "Generating Valaution Statement Report ...");

			DataRow row = mainTable.NewRow();

			row["Date"]				= reportDate;
			row["CARDate"]			= CARDate;
			row["TotalCost"]		= report.TotalCostBasis;
			row["TotalValue"]		= report.TotalMarketValue;
			// Percentages here are scaled to 0..100, unlike the Member Status report, which passes
			// fractions to FractionAsPercent. A zero club total gives 0 instead of a division by
			// zero.
			row["TotalPercent"]		= (report.Total != 0 ? report.TotalMarketValue / report.Total * 100.0 : 0);
			row["TotalCAR"]			= report.TotalCAR * 100;
			row["TotalClubCAR"]		= clubReport.TotalCAR * 100;
			row["SecurityCAR"]		= 0;
			row["BankCost"]			= 0;
			row["BankVal"]			= 0;
			row["BankPC"]			= 0;
			row["BrokerCost"]		= 0;
			row["BrokerVal"]		= 0;
			row["BrokerPC"]			= 0;
			row["SuspenseCost"]		= 0;
			row["SuspenseVal"]		= 0;
			row["SuspensePC"]		= 0;
			row["WDCost"]			= 0;
			row["WDVal"]			= 0;
			row["WDPC"]				= 0;
			row["CAcctCost"]		= report.TotalCash;
			row["CAcctVal"]			= report.TotalCash;
			row["CAcctPC"]			= (report.Total != 0 ? report.TotalCash / report.Total * 100.0 : 0);
			// The cost side of the total is securities cost plus cash less withdrawal liabilities;
			// the value side is report.Total.
			row["TSCCost"]			= report.TotalCostBasis + report.TotalCash - report.WithdrawalLiabilities;
			row["TSCVal"]			= report.Total;
			row["TSCPC"]			= (report.Total != 0 ? (report.TotalCash + report.TotalMarketValue - report.WithdrawalLiabilities) / report.Total * 100.0 : 0);
			row["TotValUnits"]		= report.Units;
			row["UnitVal"]			= report.CurrentUnitValue;
			// NumUnit is the initial unit price over the current unit value. Example: an initial
			// price of 10 and a current value of 12.5 give 0.8; a zero unit value gives 0.
			row["NumUnit"]			= (report.CurrentUnitValue != 0 ? club.initial_unit_value / report.CurrentUnitValue : 0);
			row["InitUnitPrice"]	= club.initial_unit_value;

			mainTable.Rows.Add( row );
			if (showProgress) {
				progressForm.Progress(0.10);
			}

			foreach (CAccount entry in report.Accounts) {
				row = accountTable.NewRow();

				row["Name"]			= entry.cca_brief_name;
				row["Cost"]			= entry.balance;
				row["Value"]		= entry.balance;
				row["Percent"]		= (report.Total != 0 ? 100.0 * entry.balance / report.Total : 0);

				// An account is listed when its balance exceeds a cent in either direction or when
				// it is active, so active accounts appear even at zero.
				if (Math.Abs(entry.balance) > 0.01 || entry.Active == true) {
					accountTable.Rows.Add( row );
				}
			}
			if (showProgress) {
				progressForm.Progress(0.10);
			}

			if (report.Securities.Count != 0) {
				foreach (Security entry in report.Securities) {
					// The same 0.0001 threshold as for withdrawal lots decides which holdings
					// appear.
					if (Math.Abs(entry.shares) >= 0.0001) { //Dont print all the break even securities
						row = transTable.NewRow();

						row["Security"]		= entry.cse_name;
						row["Ticker"]		= entry.cse_symbol;
						row["FirstBuy"]     = entry.first_date;
						row["Shares"]		= entry.shares;
						row["Cost"]			= (entry.shares != 0 ? entry.cost_basis / entry.shares : 0);
						row["TotCost"]		= entry.cost_basis;
						row["PricePerShare"]= entry.price;
						row["TotVal"]		= entry.market_value;
						row["TotPC"]		= (report.Total != 0 ? entry.market_value / report.Total * 100.0 : 0);
						row["CAR"]			= entry.CAR * 100;
						transTable.Rows.Add( row );
					}
				}
			}
			else {
				// With no securities at all, one empty row keeps the securities table from being
				// empty.
				row = transTable.NewRow();

				transTable.Rows.Add( row );
			}

			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Valuation Statement Report ...");
			}

			return dataSet;
		}
	
		/// <summary>
		/// Deposits all address label information for given member IDs into DataSet 
		/// for desktop display. 
		/// </summary>
		/// <param name="memberIds">The member ID (ints) to process.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetAddressLabels(ArrayList memberIds) {
			return GetAddressLabels(memberIds, (IProgressHandler) null);
		}

		public DataSet GetAddressLabels(ArrayList memberIds, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSAddressLabels.xsd"));

			if (showProgress) {
				progressForm.Progress(0.05);
			}

			DataTable mainTable = dataSet.Tables["AddressTable"];
			DataRow rowA;
			double progressInterval = 0.8;
			int    numItems = 0;
			foreach (int getMemberIndex in memberIds) {
				rowA = mainTable.NewRow();
				DesktopMember member = club.GetMemberData(getMemberIndex);

				rowA["Name"] = member.Name;
				rowA["Addr"] = member.Street1+" "+member.Street2;
				rowA["City"] = member.City;
				rowA["State"] = member.State;
				rowA["Zip"] = member.Zip;

				mainTable.Rows.Add( rowA );

				if (showProgress) {
					++numItems;
					// Every member reports 0.005 until 0.8 has been used, then 0; the remaining
					// budget plus 0.05 goes to the final step.
					if (progressInterval > 0) {
						progressForm.Progress(0.005, numItems.ToString()+" members processed ...");
						progressInterval -= 0.005;
					}
					else {
						progressForm.Progress(0, numItems.ToString()+" members processed ...");
					}
				}
			}

			if (showProgress) {
				progressForm.Progress(progressInterval + 0.05, "Finalizing Address Labels ...");
			}

			return dataSet;
		}

		/// <summary>
		/// Deposits all member deposit information occurring in the given date range for given 
		/// member IDs into a DataSet for desktop display. As many as will fit nicely within a 
		/// column view of five are placed on the left column, four on the right. 
		/// </summary>
		/// <param name="memberIds">The member ID (ints) to process.</param>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <param name="landscape">A flag to suggest more transactions will fit onto one line of a page.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetMemberDeposits(ArrayList memberIds, DateTime startDate, DateTime endDate, bool landscape) {
			return GetMemberDeposits(memberIds, startDate, endDate, landscape, (IProgressHandler) null);
		}

		public DataSet GetMemberDeposits(ArrayList memberIds, DateTime startDate, DateTime endDate, bool landscape, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSMemberDeposits.xsd"));
			ReportCashContributions report = new ReportCashContributions(club);

            // The IDs and names are kept in parallel arrays, so index x pairs each ID with its
            // display name in the loop below.
            int[] memIds = new int[ memberIds.Count ];
            string[] memNames = new string[ memberIds.Count ];
            for( int i = 0; i < memberIds.Count; i++ )
            {
                memIds[i] = club.GetMemberData( (int) memberIds[i] ).ID;
                memNames[i] = club.GetMemberData( (int) memberIds[i] ).LastName+", "+club.GetMemberData( (int) memberIds[i] ).FirstName;
            }


			report.CalculateReport(memIds, startDate, endDate, progressForm);

			DataTable sumTable = dataSet.Tables["SumTable"];
			DataTable infoTable = dataSet.Tables["InfoTable"];
			DataTable totTable = dataSet.Tables["TotTable"];
			DataRow  row = sumTable.NewRow();

			row["Club"]		= club.Name;
			row["Start"]	= startDate;
			row["End"]		= endDate;
			sumTable.Rows.Add(row);

			// Date columns are grouped for page width: group starts at the width (8, or 11 in
			// landscape) and rises once per date, so floor(group / width) gives 1 for the first 8
			// (or 11) dates, 2 for the next, and so on.
			int group = landscape ? 11 : 8;

			double progressInterval = 0.4;
			int    numItems = 0;
			Hashtable totals = new Hashtable();
			foreach (DateTime transDate in report.Contributions.getDates()) {
				// Every selected member gets a row for every contribution date, even when that
				// member's contribution on that date is 0.
				for (int x = 0; x < memIds.Length; x++) {
					int y = memIds[x];
					double contrib = report.Contributions.getContribution(transDate, y);

					row = infoTable.NewRow();
				
					row["Name"]		= memNames[x];
					row["Date"]		= transDate;
					row["Value"]	= contrib;
					row["Group"]	= (int) Math.Floor((double) group / (landscape ? 11 : 8));

					infoTable.Rows.Add(row);

					// Totals are keyed by the "Last, First" display name, so two selected members
					// with the same name share one total. Decimal is used to add up the double
					// contributions.
					if (!totals.ContainsKey(memNames[x]))
						totals[memNames[x]] = (decimal) 0;

					decimal amount = (decimal) totals[memNames[x]];
					amount += (decimal) contrib;
					totals[memNames[x]] = amount;
				}
				group++;

				if (showProgress) {
					++numItems;
					if (progressInterval > 0 && (numItems % 5 == 0)) {
						progressForm.Progress(0.005, numItems.ToString()+" deposits processed ...");
						progressInterval -= 0.005;
					}
					else if (numItems % 5 == 0) {
						progressForm.Progress(0, numItems.ToString()+" deposits processed ...");
					}
				}
			}
        
			// Hashtable enumeration order is not defined, so the total rows come out in no
			// particular order.
			foreach(string key in totals.Keys) {
				row = totTable.NewRow();

				row["Name"]		= key;
				row["Total"]	= (decimal) totals[key];

				totTable.Rows.Add(row);
			}

			if (showProgress) {
				progressForm.Progress(progressInterval + 0.05, "Finalizing Member Deposit Report ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Deposits member information into a DataSet for desktop display. Member information 
		/// for member IDs as of the given report date are returned.
		/// </summary>
		/// <param name="memberIds">The member ID (ints) to process.</param>
		/// <param name="showInactive">A flag to indicate whether or not inactive members 
		/// should be shown on the report.</param>
		/// <param name="showSSN">A flag to indicate whether or not to show the Social Security 
		/// Numbers in the report output.</param>
		/// <param name="onePage">A flag to indicate whether or not there is only one page of data (single
		/// page report versus full page report).</param>
		/// <param name="date">The date of the report.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetMemberInformation(ArrayList memberIds, bool showInactive, bool showSSN, bool onePage, DateTime date) {
			return GetMemberInformation(memberIds, showInactive, showSSN, onePage, date, (IProgressHandler) null);
		}

		public DataSet GetMemberInformation(ArrayList memberIds, bool showInactive, bool showSSN, 
			bool onePage, DateTime date, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSMemberInformation.xsd"));
			DataTable sumTable   = dataSet.Tables["SumTable"];
			DataTable mainTable  = dataSet.Tables["User"];
			DataRow rowA = sumTable.NewRow();

			// The summary row is filled by column position, so the order of these four assignments
			// must match the column order in the schema.
			rowA[0]		= club.Name;
			rowA[1]		= date;
			rowA[2]		= onePage;
			rowA[3]		= showSSN;
			sumTable.Rows.Add(rowA);

			DateTime firstTrans;
			double progressInterval = 0.75;
			int    numMembers = 0;
			foreach (int memberIndex in memberIds) {
				DesktopMember member = club.GetMemberData(memberIndex);

				rowA = mainTable.NewRow();
				rowA["First"]	= member.FirstName;
				rowA["Middle"]	= member.Initial;
				rowA["Last"]	= member.LastName;

				// count points to the next free address slot, so blank parts leave no gaps.
				// Example: no Street2 puts the city line in Addr2.
				int count = 1;
				if (member.Street1 != "") {
					rowA["Addr"+count] = member.Street1;
					count++;
				}

				if (member.Street2 != "") {
					rowA["Addr"+count] = member.Street2;
					count++;
				}

				//Bring in city, state and zip on seperate line if there is one.
				string citySTZip = "";
				if (member.City != "") {
					citySTZip = member.City;
				}
				if (member.State != "") {
					// A space is inserted only when something already precedes it, so missing
					// parts leave no stray spaces.
					citySTZip += (citySTZip != "" ? " " : "") + member.State;
				}
				if (member.Zip != "") {
					citySTZip += (citySTZip != "" ? " " : "") + member.Zip;
				}

				if (citySTZip != "") {
					rowA["Addr"+count] = citySTZip;
					count++;
				}

				//Bring in country if the index value is not 0
				string country = "";
				// Country index 0 means no country line is added.
				if (member.CountryIndex != 0) {
					country = club.GetCountryList()[member.CountryIndex].ToString();
				}

				if (country != "") {
					rowA["Addr"+count] = country;
					count++;
				}

				rowA["Position"]= member.Role;

				rowA["Active"]	= member.IsActive;
				if (member.IsActive)
				{
					// The date is seeded with today's date and passed by ref; the search replaces
					// it with the first transaction date it finds.
					firstTrans = DateTime.Now; // set today before searching
					AccountingBusinessLogic.FirstTransactionDate(club, member.ID, 0, false, 
						ref firstTrans);
					rowA["ActiveDate"] = firstTrans; 
				}
				else
				{
					rowA["ActiveDate"] = AccountingBusinessLogic.WithdrawalDate(club, member.ID);
				}


				rowA["Home"]	= member.HomePh;
				rowA["Work"]	= member.WorkPh;
				rowA["Email"]	= member.Email;
				rowA["Emergency"]=member.Contact;
				rowA["Fax"]		= member.Fax;
				rowA["Mobile"]	= member.MobilePhone;
				rowA["SSN"]		= member.SSNWithHyphens;

				if (member.Photo == null) {
					// The fallback image is read only if the file exists at this relative path;
					// otherwise Photo stays unset.
					string filename = @"..\..\Delegates\Sunset.jpg";

					if (File.Exists(filename)) {
						FileStream stream   = new FileStream(filename, FileMode.Open, FileAccess.Read);
						BinaryReader reader = new BinaryReader(stream);

						rowA["Photo"] = reader.ReadBytes((int) reader.BaseStream.Length);

						stream.Close();
						reader = null;
						stream = null;
					}
				}
				else {
					rowA["Photo"]	= member.Photo;
				}

				mainTable.Rows.Add( rowA );

				if (showProgress) {
					++numMembers;
					// Every member reports 0.01 until 0.75 has been used, then 0.
					if (progressInterval > 0) {
						progressForm.Progress(0.01, numMembers.ToString()+" members processed ...");
						progressInterval -= 0.01;
					}
					else {
						progressForm.Progress(0, numMembers.ToString()+" members processed ...");
					}
				}
			}

			if (showProgress) {
				progressForm.Progress(progressInterval + 0.05, "Finalizing Member Information Report ...");
			}

			return dataSet;
		}

		/// <summary>
		/// Deposits all transactions for the given date range into a DataSet for desktop display. 
		/// In addition, if any of the sub total options are true, those transactions are sub 
		/// totalled together. The club information as well as start and end dates are also placed 
		/// into the DataSet for the report. 
		/// </summary>
		/// <param name="startDate">The starting date for obtaining transactions.</param>
		/// <param name="endDate">The ending date for obtaining transactions.</param>
		/// <param name="subtotals">A flag to turn subtotals on or off for this report.</param>
		/// <returns>A single DataSet having the data for the report.</returns>
		public DataSet GetTransactionsSummary(DateTime startDate, DateTime endDate, bool subtotals) {
			return GetTransactionsSummary(startDate, endDate, subtotals, (IProgressHandler) null);
		}

		public DataSet GetTransactionsSummary(DateTime startDate, DateTime endDate, bool subtotals, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportTransactionSummary report = new ReportTransactionSummary(club);

			report.CalculateReport(startDate, endDate, false, subtotals, progressForm);

			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSTransactionsSummary.xsd"));
			if (showProgress) {
				progressForm.Progress(0.05, "Generating Transactions Summary ...");
			}
			DataTable summaryTable = dataSet.Tables["SumTable"];
			DataTable secTable = dataSet.Tables["BuySellTransfer"];
			DataTable tableA = dataSet.Tables["BuySellTotals"];
			DataTable divTable = dataSet.Tables["CashReinvested"];
			DataTable divTableSub = dataSet.Tables["CashReinSubTotals"];
			DataTable divTableTot = dataSet.Tables["CashReinTotals"];
			DataTable divSpinoff = dataSet.Tables["StockDiv"];
			DataTable divSpinoffTot = dataSet.Tables["StockDivTotals"];
			DataTable memTable = dataSet.Tables["MemDep"];
			DataTable memTableTot = dataSet.Tables["MemDepTotals"];
			DataTable acctTable = dataSet.Tables["CashInExp"];
			DataTable acctTableSub = dataSet.Tables["CashInExpSubTotals"];
			DataRow   row;

			row = summaryTable.NewRow();

			row["Club"]			= club.Name;
			row["start"]		= startDate;
			row["end"]			= endDate;
			summaryTable.Rows.Add(row);

			double general5yr   = 0;
			double generalLong  = 0;
			double general6yr   = 0;
			double general5yc   = 0;
            double generalShort = 0;

			double genDiv   = 0;
			double genInt   = 0;
			double genFract = 0;
			double genNonQD = 0;

			double memCash  = 0;
			double memUnits = 0;
			double memFee   = 0;
			double memStock = 0;

			double accCash  = 0;
			double accExp   = 0;
			double accInt   = 0;
			double accDiv   = 0;

			if (showProgress) {
				progressForm.Progress(0.05);
			}
			foreach (ReportTransactionSummary.CSecTran secRow in report.Security) {
				row = secTable.NewRow();

				row["Date"]			= secRow.Date;
				row["Security"]		= secRow.Company;
				row["Type"]			= TAccount.TransactionText(secRow.TransactionType);
				row["Shares"]		= secRow.Shares;
				row["Cost"]			= secRow.CostBasis;
				// When Price is zero the sale basis is shown in its place.
				row["Price"]		= ((secRow.Price != 0) ? secRow.Price : secRow.SaleBasis);
				row["Comm"]			= secRow.Commission + secRow.ServiceFee;
				row["Five"]			= secRow.getCapitalGain(TAccount.DIST_US_5YCG);
				row["Long"]			= secRow.getCapitalGain(TAccount.DIST_US_LTCG); 
				row["Short"]		= secRow.getCapitalGain(TAccount.DIST_US_STCG); 

				secTable.Rows.Add( row );

				generalShort += secRow.getCapitalGain(TAccount.DIST_US_STCG);
				general6yr   += secRow.getCapitalGain(TAccount.DIST_US_MTCG);
				generalLong  += secRow.getCapitalGain(TAccount.DIST_US_LTCG);
				general5yr   += secRow.getCapitalGain(TAccount.DIST_US_5YCG);
			}
			if (showProgress) {
				progressForm.Progress(0.05);
			}

			row = tableA.NewRow();

			row["Five"]			= general5yr;
			row["Long"]			= generalLong;
			row["Short"]		= generalShort;

			tableA.Rows.Add( row );

			// The accumulators are reset before each section so each totals row covers only its
			// own section.
			general5yr = general6yr = general5yc = generalLong = generalShort = 0;
			foreach (ReportTransactionSummary.CDisTran divRow in report.Distribution) {
				row = divTable.NewRow();

				if (divRow.isSubTotal == true) {
					row["DateStr"]     	= "Total";
					row["Type"]			= "";
				}
				else {
					row["DateStr"]     	= Format.DateReportFormat(divRow.Date);
					// When the distribution name is "Unknown", the transaction type text is shown
					// instead.
					row["Type"]			= TAccount.DistributionNames(divRow.DistType).Equals("Unknown") ? TAccount.TransactionText(divRow.TransactionType) : TAccount.DistributionNames(divRow.DistType);
				}
				row["Security"]		= divRow.Company;
				row["Shares"]		= divRow.Shares;
				row["Div"]			= divRow.Dividends;
				row["Interest"]		= divRow.Interest;
				row["Five"]			= divRow.getCapitalGain(TAccount.DIST_US_5YCG);
				row["Long"]			= divRow.getCapitalGain(TAccount.DIST_US_LTCG); 
				row["Short"]		= divRow.getCapitalGain(TAccount.DIST_US_STCG); 
				row["Other"]		= divRow.Fees;

				divTable.Rows.Add( row );
				// Subtotal rows are shown but not added to the totals, or each group would be
				// counted twice.
				if (divRow.isSubTotal == false) {
					//one might be tempted to think the subtotal isn't needed
					//because the group subtotals are so close, but most cash 
					//dividends are not subject to any tax and thus will not 
					//be represented in the group header row.
					//Specifically: fees, qualified, nonqualified, interest, etc.
					genNonQD += divRow.Fees;
					genDiv   += divRow.Dividends;
					genInt   += divRow.Interest;
					generalShort += divRow.getCapitalGain(TAccount.DIST_US_STCG);
					general6yr   += divRow.getCapitalGain(TAccount.DIST_US_MTCG);
					generalLong  += divRow.getCapitalGain(TAccount.DIST_US_LTCG);
					general5yr   += divRow.getCapitalGain(TAccount.DIST_US_5YCG);
				}
			}
			
			if (showProgress) {
				progressForm.Progress(0.05);
			}
			row = divTableTot.NewRow();

			row["Div"]			= genDiv;
			row["Interest"]		= genInt;
			row["Five"]			= general5yr;
			row["Long"]			= generalLong; 
			row["Short"]		= generalShort; 
			row["Other"]		= genNonQD;
			row["ShowSubtotals"]= false;
			divTableTot.Rows.Add(row); 

			generalLong = generalShort = general6yr = general5yr = genInt = genNonQD = genDiv = 0;
			Hashtable locHash = new Hashtable();
			// First pass: every later spinoff row that shares a Transaction adds its gains to the
			// first entry seen for it and raises that entry's NumRows.
			foreach (ReportTransactionSummary.CSpinoffTran divRow in report.Spinoff) {
				if (locHash.ContainsKey(divRow.Transaction)) {
					ReportTransactionSummary.CSpinoffTran locTran = 
						(ReportTransactionSummary.CSpinoffTran) locHash[divRow.Transaction];
					locTran.addCapitalGain(TAccount.DIST_US_STCG, divRow.getCapitalGain(TAccount.DIST_US_STCG));
					locTran.addCapitalGain(TAccount.DIST_US_MTCG, divRow.getCapitalGain(TAccount.DIST_US_MTCG));
					locTran.addCapitalGain(TAccount.DIST_US_LTCG, divRow.getCapitalGain(TAccount.DIST_US_LTCG));
					locTran.addCapitalGain(TAccount.DIST_US_5YCG, divRow.getCapitalGain(TAccount.DIST_US_5YCG));
					locTran.NumRows += 1; //used to lave space before previous row if more than one security shown
				}
				else {
					locHash.Add(divRow.Transaction, divRow);
				}
			}
			// The table is emptied and reused as a seen-set, so in the second pass only the first
			// row of each transaction carries cash and gains, and each amount is counted once in
			// the totals.
			locHash.Clear();
			if (showProgress) {
				progressForm.Progress(0.05);
			}
			foreach (ReportTransactionSummary.CSpinoffTran divRow in report.Spinoff) {
				row = divSpinoff.NewRow();
				row["Date"]			= divRow.Date;
				row["Security"]		= divRow.Company;
				row["Type"]			= TAccount.TransactionText(divRow.TransactionType);
				row["Shares"]		= divRow.Shares;
				// Later rows of the same transaction show only date, security, type and shares.
				if (!locHash.ContainsKey(divRow.Transaction)) {
					row["Cash"]			= divRow.Amount;
					row["Five"]			= divRow.getCapitalGain(TAccount.DIST_US_5YCG);
					row["Long"]			= divRow.getCapitalGain(TAccount.DIST_US_LTCG); 
					row["Short"]		= divRow.getCapitalGain(TAccount.DIST_US_STCG); 
					genFract     += divRow.Amount;
					generalShort += divRow.getCapitalGain(TAccount.DIST_US_STCG);
					general6yr   += divRow.getCapitalGain(TAccount.DIST_US_MTCG);
					generalLong  += divRow.getCapitalGain(TAccount.DIST_US_LTCG);
					general5yr   += divRow.getCapitalGain(TAccount.DIST_US_5YCG);
					locHash[divRow.Transaction] = 1;
				}
				divSpinoff.Rows.Add( row );
			}
			if (showProgress) {
				progressForm.Progress(0.05);
			}
			row = divSpinoffTot.NewRow();

			row["Cash"]			= genFract;
			row["Five"]			= general5yr;
			row["Long"]			= generalLong; 
			row["Short"]		= generalShort; 
			divSpinoffTot.Rows.Add(row);

			memCash = memUnits = memFee = memStock = 0;
			foreach (ReportTransactionSummary.CMemberTran memRow in report.Member) {
				row = memTable.NewRow();
				row["Date"]			= memRow.Date;
				row["Desc"]			= TAccount.TransactionText(memRow.TransactionType) 
					+ (memRow.Description != "" ? " (" + memRow.Description + ")" : "");
				row["Cash"]			= memRow.CashAmount;
				row["Units"]		= memRow.Units;
				row["Fee"]			= memRow.WDFeeTotal;
				row["Stock"]		= memRow.SaleBasis;
				memTable.Rows.Add( row );

				memCash    += memRow.CashAmount;
				memUnits   += memRow.Units;
				memFee     += memRow.WDFeeTotal;
				memStock   += memRow.SaleBasis;
			}
			row = memTableTot.NewRow();
			row["Cash"]			= memCash;
			row["Units"]		= memUnits;
			row["Fee"]			= memFee;
			row["Stock"]		= memStock;
			memTableTot.Rows.Add(row);

			accDiv = accInt = accExp = accCash = 0;
			foreach (ReportTransactionSummary.CAccountTran accRow in report.Account) {
				row = acctTable.NewRow();
				row["Date"]			= accRow.Date;
				row["Source"]		= (TAccount.DistributionNames(accRow.DistType).Equals("Unknown") ? TAccount.TransactionText(accRow.TransactionType) : TAccount.DistributionNames(accRow.DistType))
					+ (accRow.Description != "" ? " (" + accRow.Description + ")" : "");
				row["Account"]		= accRow.AccountName;
				row["Income"]		= accRow.Income;
				row["Expense"]		= accRow.Expense;
				row["NonDed"]		= 0;
				row["Int"]			= accRow.Interest;
				row["Div"]			= accRow.Dividends;
				acctTable.Rows.Add( row );

				accCash     += accRow.Income;
				accExp      += accRow.Expense;
				accInt      += accRow.Interest;
				accDiv      += accRow.Dividends;
			}
			row = acctTableSub.NewRow();
			row["Income"]		= accCash;
			row["Expense"]		= accExp;
			row["NonDed"]		= 0.0;
			row["Int"]			= accInt;
			row["Div"]			= accDiv;
			acctTableSub.Rows.Add(row);
			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Transactions Summary ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Calculates the portfolio performance (i.e. the Graph) for a given member.
		/// </summary>
		/// <param name="memberId">The member for whom the figure should be calculated.</param>
		/// <param name="bClub">A flag to indicate all member figures in the club should be added.</param>
		/// <returns>A DataSet for the data.</returns>
		public DataSet GetPortfolioPerformance(int memberId, bool bClub){
			return GetPortfolioPerformance(memberId, bClub, (IProgressHandler) null);
		}

		public DataSet GetPortfolioPerformance(int memberId, bool bClub, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSPortfolioPerformance.xsd"));
			DataTable dataTable = dataSet.Tables["PerformanceTable"];
			GraphPortfolioPerformance report = new GraphPortfolioPerformance(club);

			// Passing 0 as the member ID asks for the whole club; otherwise memberId is looked up
			// to get the member's ID.
			report.Calculate(bClub ? 0 : club.GetMemberData(memberId).ID, progressForm);
			if (showProgress) {
				progressForm.Progress(0.1, "Generating Portfolio Performance Graph ...");
			}
			foreach (GraphPortfolioPerformance.CEntry entry in report.entries) {
				DataRow row = dataTable.NewRow();

				row["Date"]		= entry.Date;
				row["Cost"]		= (decimal) entry.Cost;
				row["Value"]	= (decimal) entry.Value;
				dataTable.Rows.Add( row );
			}
			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Portfolio Performance Graph ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Calculates the security performance (i.e. the Graph) over the given date range for a given security.
		/// </summary>
		/// <param name="securityId">The security for which the figure should be calculated.</param>
		/// <param name="startDate">Beginning report date.</param>
		/// <param name="endDate">Ending report date.</param>
		/// <returns>A DataSet for the data.</returns>
		public DataSet GetSecurityPerformance(int securityId, DateTime startDate, DateTime endDate){
			return GetSecurityPerformance(securityId, startDate, endDate, (IProgressHandler) null);
		}

		public DataSet GetSecurityPerformance(int securityId, DateTime startDate, DateTime endDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			ReportSecurityPerformance report = new ReportSecurityPerformance(club);

			report.Calculate(club.GetSecurityData(securityId).ID, startDate, endDate, progressForm);
			if (showProgress) {
				progressForm.Progress(0.1, "Generating Security Performance Graph ...");
			}
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSSecurityPerformance.xsd"));
			DataTable dataTable = dataSet.Tables["SecurityTable"];

			foreach (ReportSecurityPerformance.CEntry entry in report.Values) {
				DataRow row = dataTable.NewRow();

				row["date"]		= entry.Date;
				row["value"]	= (decimal) entry.CostBasis;
				row["value2"]	= (decimal) entry.MarketValue;
				dataTable.Rows.Add( row );
			}
			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Security Performance Graph ...");
			}
			return dataSet;
		}

		/// <summary>
		/// Calculates the club assets on a given valuation date and places
		/// the results in a DataSet of pie chart strucure.
		/// </summary>
		/// <param name="valuationDate">When data for which the graph is being 
		/// calculated.</param>
		/// <returns>A DataSet for the data.</returns>
		public DataSet GetClubAssets(DateTime valuationDate) {
			return GetClubAssets(valuationDate, (IProgressHandler) null);
		}

		public DataSet GetClubAssets(DateTime valuationDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSClubAssets.xsd"));
			DataTable dataTable = dataSet.Tables["AssetTable"];
			DataTable infoTable = dataSet.Tables["Info"];
			DataRow   row = infoTable.NewRow();
			
			ReportValuationStatement report = new ReportValuationStatement(club);
			// The compound annual return date is set a year before the valuation date; only the
			// totals and holdings are used here.
			report.CalculateReport(valuationDate, false, valuationDate.AddYears(-1), false, progressForm);
			if (showProgress) {
				progressForm.Progress(0.05, "Generating Club Assets report ...");
			}
			row["Date"]		= valuationDate;
			row["Total"]	= report.Total;
			row["Club"]		= club.Name;
			infoTable.Rows.Add( row );
			foreach (Security entry in report.Securities) {
				// Holdings and accounts whose value is under a cent in either direction are left
				// off the pie chart.
				if (Math.Abs(entry.market_value) >= 0.01) {
					row = dataTable.NewRow();

					// Names longer than 16 characters are cut to 14 plus "..", keeping labels at
					// 16 characters. Example: a 20-character name becomes its first 14 characters
					// followed by "..".
					row["Name"]		= (entry.cse_name.Length > 16 ? entry.cse_name.Substring(0, 14)+".." : entry.cse_name);
					row["Value"]	= (decimal) entry.market_value;
					dataTable.Rows.Add( row );
				}
			}
			foreach (CAccount entry2 in report.Accounts) {
				if (Math.Abs(entry2.balance) >= 0.01) {
					row = dataTable.NewRow();

					row["Name"] = "Cash in "+entry2.cca_brief_name;
					row["Value"] = (decimal) entry2.balance;
					dataTable.Rows.Add(row);
				}
			}

			if (showProgress) {
				progressForm.Progress(0.05, "Finalizing Club Assets Report ...");
			}
			
			return dataSet;
		}

		/// <summary>
		/// Determines the member units as of a given
		/// date and then returns the information in a form for a pie char
		/// lay out.
		/// </summary>
		/// <param name="valuationDate">The date for which the report 
		/// should be generated.</param>
		/// <returns>A DataSet for the data.</returns>
		public DataSet GetMemberOwnership(DateTime valuationDate) {
			return GetMemberOwnership(valuationDate, (IProgressHandler) null);
		}

		public DataSet GetMemberOwnership(DateTime valuationDate, IProgressHandler progressForm) {
			bool showProgress = (progressForm != null);
			DataSet dataSet = new DataSet();

			dataSet.ReadXmlSchema(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalmeTro.ClubAccounting.Desktop.Delegates.ReportDSMemberOwnership.xsd"));
			DataTable dataTable = dataSet.Tables["MemberTable"];
			DataTable infoTable = dataSet.Tables["Info"];
			ReportMemberStatus report = new ReportMemberStatus(club);

			report.CalculateReport(valuationDate, valuationDate, valuationDate, false, progressForm);
			if (showProgress) {
				progressForm.Progress(0.1, "Generating Member Ownership Graph ...");
			}

			DataRow row;
			double total = 0;
			foreach (Member member in report.Members) {
				// Only members with a positive balance become slices, and the total counts only
				// those members' units.
				if (member.DisplayBalance > 0) {
					ReportMemberStatus.CEntry entry = (ReportMemberStatus.CEntry)report.ReportEntries[member.ID];

					row = dataTable.NewRow();
					row["Name"]		= member.Name;
					row["Value"]	= entry.Units;
					total += entry.Units;

					dataTable.Rows.Add(row);
				}
			}

			row = infoTable.NewRow();
			row["Date"]		= valuationDate;
			row["Total"]	= total;
			row["Club"]		= club.Name;
			infoTable.Rows.Add(row);

			if (showProgress) {
				progressForm.Progress(0.1, "Finalizing Member Ownership Graph ...");
			}

			return dataSet;
		}
	}
}
