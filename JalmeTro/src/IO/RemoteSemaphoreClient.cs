/*
 * Base for clients that signal a remote endpoint. Subclasses implement Signal and report
 * completion through OnFinished, which raises Finished.
 */
using System.Net;

namespace JalmeTro.IO {
	public abstract class RemoteSemaphoreClient  {
		private SemaphoreStatusEventHandler _finished;
		public event SemaphoreStatusEventHandler Finished {
			add {
				_finished += value;
			}

			remove {
				_finished -= value;
			}
		}

		public abstract void Signal();

		private EndPoint _remoteEndPoint;
		public virtual EndPoint RemoteEndPoint {
			get {
				return _remoteEndPoint;
			}

			set {
				_remoteEndPoint = value;
			}
		}
		
		protected virtual void OnFinished(SemaphoreStatusEventArgs e) {
			// Copying the delegate to a local first means a handler removed on another thread
			// cannot null it between the check and the call.
			SemaphoreStatusEventHandler finished = _finished;
			if (finished != null) {
				finished(this, e);
			}
		}
	}
}
