namespace JalmeTro.Util.JavaRPC
{
	using System;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Text;

	// One connection to the RPC server, taken from an RPCClientPool and
	// given back to it after use.  A call is one marshalled request line,
	// an array holding the method name and then the arguments, answered
	// by one marshalled value.

	public class RPCClient
	{
		public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds (30);

		private readonly RPCClientPool _pool;
		private Socket _socket;
		private TextReader _reader;
		private TextWriter _writer;

		public RPCClient (
			RPCClientPool pool)
		{
			_pool = pool;
		}

		public bool Connected
		{
			get { return _socket != null && _socket.Connected; }
		}

		// Call a method on the server and return its result.  An error
		// the server returns is thrown as an RPCRemoteException.  Any
		// other failure drops the connection, so the next call opens a
		// fresh one.
		//
		public object Call (
			string method,
			params object [] args)
		{
			object [] request = new object [args.Length + 1];
			request [0] = method;
			args.CopyTo (request, 1);

			object result;
			try {
				if (!Connected)
					Connect ();

				_writer.Write (RPCData.Marshall (request));
				_writer.Flush ();

				string response = _reader.ReadLine ();
				if (response == null)
					throw new RPCProtocolException ("The server closed the connection.");

				result = RPCData.Unmarshall (response + "\n");
			}
			catch {
				Disconnect ();
				throw;
			}

			if (result is RPCRemoteException)
				throw (RPCRemoteException) result;

			return result;
		}

		private void Connect ()
		{
			EndPoint endPoint = _pool.GetEndPoint ();
			int timeout = (int) _pool.Timeout.TotalMilliseconds;

			Socket socket = new Socket (endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			socket.SendTimeout = timeout;
			socket.ReceiveTimeout = timeout;
			try {
				socket.Connect (endPoint);
			}
			catch {
				socket.Close ();
				throw;
			}

			NetworkStream stream = new NetworkStream (socket, true);
			Encoding utf8 = new UTF8Encoding (false);
			_socket = socket;
			_reader = new StreamReader (stream, utf8);
			_writer = new StreamWriter (stream, utf8);
		}

		public void Disconnect ()
		{
			if (_socket != null) {
				_socket.Close ();
				_socket = null;
				_reader = null;
				_writer = null;
			}
		}
	}
}
