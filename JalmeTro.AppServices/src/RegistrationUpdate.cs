namespace JalmeTro.AppServices {
	/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult"]/*' />
	public enum RegistrationResult {
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.None"]/*' />
		None,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.NameResolutionFailure"]/*' />
		NameResolutionFailure,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.ConnectionRefused"]/*' />
		ConnectionRefused,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.DeclinedWithReason"]/*' />
		DeclinedWithReason,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.Success"]/*' />
		Success,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.Error"]/*' />
		Error,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationResult.InvalidSerialNumber"]/*' />
		InvalidSerialNumber,
	}

	/// <include file='Extern.xml' path='docs/doc[@for="RegistrationStatus"]/*' />
	public enum RegistrationStatus {
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationStatus.Idle"]/*' />
		Idle,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationStatus.Connecting"]/*' />
		Connecting,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationStatus.Transmitting"]/*' />
		Transmitting,
		/// <include file='Extern.xml' path='docs/doc[@for="RegistrationStatus.Receiving"]/*' />
		Receiving,
	}
}
