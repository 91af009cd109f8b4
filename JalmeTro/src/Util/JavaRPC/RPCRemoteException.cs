using System;

namespace JalmeTro.Util.JavaRPC {
    /// <summary>
    /// An error raised on the RPC server; the message is the server's description of it.
    /// </summary>
    [Serializable]
    public class RPCRemoteException : Exception {
        public RPCRemoteException(string message) : base(message) {
        }
    }
}
