using System;

using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace JalmeTro.IO {
	/// <summary>
	/// An implementation of ISemaphoreClient that works by
	/// sending a single UDP datagram.
	/// </summary>
	public class UDPSemaphoreClient : RemoteSemaphoreClient {
		/// <summary>
		/// Every signal is the same one-byte datagram; the receiver learns only that a packet
		/// arrived, never any content.
		/// </summary>
		private static byte[] buffer = {0};
		private WaitOrTimerCallback _sendToCb;

		/// <summary>
		/// Create a UDPSemaphoreClient, with RemoteEndPoint equal to null (so, Signal will
		/// do nothing). You'll need to set RemoteEndPoint yourself.
		/// </summary>
		public UDPSemaphoreClient() {
			_sendToCb = new WaitOrTimerCallback(_SendToFinished);
		}

		/// <summary>
		/// Create a UDPSemaphoreClient whose RemoteEndPoint is the given endpoint.
		/// </summary>
		/// <param name="remoteEndPoint"></param>
		public UDPSemaphoreClient(IPEndPoint remoteEndPoint) {
			_sendToCb = new WaitOrTimerCallback(_SendToFinished);
			RemoteEndPoint = remoteEndPoint;
		}

		public override void Signal() {
			// can't signal if we don't know where to!
			if (RemoteEndPoint == null) return;
			
			// A new socket is opened per signal and closed in _SendToFinished, so overlapping
			// calls to Signal never share a socket.
			Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			IAsyncResult ias = s.BeginSendTo(buffer, 0, 1, SocketFlags.None, RemoteEndPoint, null, s);
			// The callback runs once on a pool thread, either when the send completes or after
			// five seconds, whichever comes first.
			ThreadPool.RegisterWaitForSingleObject(ias.AsyncWaitHandle, _sendToCb, ias,
				TimeSpan.FromSeconds(5), true);
		}

		/// <summary>
		/// Finished is always raised exactly once per Signal: Succeeded, Timeout, or Failed when
		/// EndSendTo or the casts throw.
		/// </summary>
		private void _SendToFinished(object data, bool timeout) {
			SemaphoreStatus finished = SemaphoreStatus.Failed;
			try {
				IAsyncResult ias = (IAsyncResult) data;
				using (Socket s = (Socket) ias.AsyncState) {
					try {
						if (timeout) {
							finished = SemaphoreStatus.Timeout;
						} else {
							s.EndSendTo(ias);
							finished = SemaphoreStatus.Succeeded;
						}
					} catch {
					}
				}
			} finally {
				OnFinished(new SemaphoreStatusEventArgs(finished));
			}

		}
	}
}
