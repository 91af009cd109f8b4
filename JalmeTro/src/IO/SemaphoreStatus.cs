using System;

namespace JalmeTro.IO {
	/// <summary>
	/// How a signal to a remote semaphore ended.
	/// </summary>
	public enum SemaphoreStatus {
		Succeeded,
		Timeout,
		Failed
	}

	public delegate void SemaphoreStatusEventHandler(object sender, SemaphoreStatusEventArgs e);

	public class SemaphoreStatusEventArgs : EventArgs {
		private readonly SemaphoreStatus _status;

		public SemaphoreStatusEventArgs(SemaphoreStatus status) {
			_status = status;
		}

		public SemaphoreStatus Status {
			get { return _status; }
		}
	}
}
