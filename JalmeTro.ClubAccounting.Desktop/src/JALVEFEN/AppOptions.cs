/*
 * Public fields with no logic hold club identity, default amounts, withdrawal-fee settings and
 * display, backup and export preferences. Only ExportPath, ZoomFactor, AutoUpdate,
 * ShowBackupWarningOnExit and HomePageDownloadsOnlinePrices get initial values; every other field
 * starts at its type default.
 */
using System;

namespace JalmeTro.ClubAccounting.JALVEFEN {

	public class AppOptions {
		public string	TaxId;
		public string	ClubName;
		public string	ClubNumber;
		public decimal	IntialValue;
		public DateTime	TaxYearEnds;

		public decimal	DefaultPayment;
		public decimal	DefaultFee;

		public string	AutoBackupDir;

		/// <summary>
		/// Starts as an empty string rather than null, unlike AutoBackupDir, which stays null until
		/// assigned.
		/// </summary>
		public string	ExportPath = "";

		public bool		TimeEarningsDistributions;
		public bool		ShowCompoundAnnualReturn;
		public int		ZoomFactor = 1;
		public bool		AutoUpdate = true;

		public bool		ShowBackupWarningOnExit = true;

		public bool		HomePageDownloadsOnlinePrices = true;
		public bool 	ConsolidateMonthlyReports;
		public bool		WithdrawalFeeDefaultUseAmount;

		public decimal	WithdrawalFeeAmount;
		public decimal	WithdrawalFeePercentage;

		public int		PayoutTimetable;	

		public string	NocaClubName;
		public string	NocaTreasurerName;
		public string	NocaTreasurerPassword;
			
		public bool		LeftBarAnimationEnabled;
	}
}
