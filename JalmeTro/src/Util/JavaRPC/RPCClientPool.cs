namespace JalmeTro.Util.JavaRPC
{
	using System;
	using System.Collections;
	using System.Net;
	using System.Threading;

	// A pool of sockets that can be used to communicate with Java
	// methods, whether in a remote process or in an embedded JVM.
	// Instances of this class are meant to be process global, so that all
	// objects share a single pool.

	public class RPCClientPool : IDisposable
	{
		/// <summary>
		/// When set, DNS is never consulted and the host and port fields stay unused.
		/// </summary>
		private readonly EndPoint _fixedEndPoint;
		private readonly string _host;
		private readonly int _port;
		private IPHostEntry _ips;
		private int _lastIP;
		private int _highwater;
		private DateTime _ipsExpire = DateTime.MinValue;
		private TimeSpan _timeout = RPCClient.DefaultTimeout;
		private IList _pool = new ArrayList (1);

		public RPCClientPool (
			string host,
			int port)
		{
			_host = host;
			_port = port;
		}

		public RPCClientPool (
			EndPoint fixedEndPoint)
		{
			_fixedEndPoint = fixedEndPoint;
		}

		// Specify or query the standard timeout for socket operations.
		//
		public TimeSpan Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		// Return an end point.  Cycles among IPs when the initializer is
		// used.
		//
		// NOTE: That the end point returned from this method is only good
		// if it's used to open a fresh socket.
		//
		public EndPoint GetEndPoint ()
		{
			if (_fixedEndPoint != null)
				return _fixedEndPoint;

			lock (this) {
				DateTime now = DateTime.Now;
			
				// Addresses are re-resolved when the cache lapses; the first call always resolves,
				// because the expiry starts at MinValue.
				if (_ipsExpire <= now) {
				_ips = Dns.Resolve (_host);

					// Keep the resolved addresses for 5 minutes.
					//
					_ipsExpire = now.AddMinutes (5);
				}

				// Round-robin over the resolved addresses; the index wraps to 0 when it passes the
				// end, and also when a new lookup returns fewer addresses.
				++ _lastIP;
				if (_lastIP >= _ips.AddressList.Length)
					_lastIP = 0;

				return new IPEndPoint (
					_ips.AddressList [_lastIP],
					_port);
			}
		}

		// Acquire and return an appropriate RPCClient object which can
		// be used to interact with the RPC server.
		//
		public RPCClient AcquireRPCClient ()
		{
			// Look in the pool.
			//
			RPCClient rc;

			lock (this) {
				// An empty pool creates a new client, so the number of clients grows with peak
				// concurrent demand.
				if (_pool.Count == 0)
					rc = new RPCClient (this);

				else {
					// Find the first connected item from the pool.
					//
					int index = 0;
					// If no pooled client is connected, index stays 0 and the first client is
					// returned anyway, disconnected.
					for (int i = 0; i < _pool.Count; ++ i)
						if (((RPCClient) _pool [i]).Connected) {
							index = i;
							break;
						}

					rc = (RPCClient) _pool [index];
					_pool.RemoveAt (index);
				}
			}

			return rc;
		}

		// Return an RPCClient to the pool.
		//
		public void ReturnRPCClient (RPCClient client)
		{
			lock (this) {
				_pool.Add (client);

				// Tracks the largest idle pool size seen, not the total number of clients ever
				// created.
				if (_pool.Count > _highwater)
					_highwater = _pool.Count;
			}
		}

		public int HighwaterMark
		{
			get { return _highwater; }
		}

		// Deallocate all of the resources pertaining to this object.
		//
		public void Dispose ()
		{
			lock (this) {
				// Only clients currently in the pool are disconnected; clients checked out at that
				// moment are not touched, and the pool list is not cleared.
				foreach (RPCClient rpc in _pool)
					rpc.Disconnect ();
			}
		}
	}
}
