namespace JalmeTro.AppServices {
	/// <include file='Extern.xml' path='docs/doc[@for="ContractStatus"]/*' />
	public enum ContractStatus {
		/// <include file='Extern.xml' path='docs/doc[@for="ContractStatus.NotActivated"]/*' />
		NotActivated,
		/// <include file='Extern.xml' path='docs/doc[@for="ContractStatus.Active"]/*' />
		Active,
		/// <include file='Extern.xml' path='docs/doc[@for="ContractStatus.Expired"]/*' />
		Expired,
	}
}
