using System.Net.Sockets;
using System.IO.Compression;

namespace JalmeTro.AppServices {
	/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult"]/*' />
	public enum UpdateResult {
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.None"]/*' />
		None,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.NameResolutionFailure"]/*' />
		NameResolutionFailure,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.ConnectionRefused"]/*' />
		ConnectionRefused,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.NoUpdatesAvailable"]/*' />
		NoUpdatesAvailable,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.Success"]/*' />
		Success,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.Error"]/*' />
		Error,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateResult.Cancelled"]/*' />
		Cancelled,
		// The names the products test for Success: updates found by the check, then downloaded.
		Downloaded = Success,
		Updated = Success,
	}

	/// <include file='Extern.xml' path='docs/doc[@for="UpdateStatus"]/*' />
	public enum UpdateStatus {
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateStatus.Idle"]/*' />
		Idle,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateStatus.Connecting"]/*' />
		Connecting,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateStatus.Transmitting"]/*' />
		Transmitting,
		/// <include file='Extern.xml' path='docs/doc[@for="UpdateStatus.Receiving"]/*' />
		Receiving,
	}
}
