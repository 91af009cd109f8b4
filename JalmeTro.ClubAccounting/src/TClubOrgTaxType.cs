namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// The club's organisation type as the Schedule B question 1 answer (SchedB1) numbers it; it
	/// picks the partner-type boxes of the K-1s.
	/// </summary>
	public enum TClubOrgTaxType
	{
		FederalPartnershipFamilyLimitedPartnership = 2,
		FederalPartnership = 3,
		FederalCorporation = 4
	}
}
