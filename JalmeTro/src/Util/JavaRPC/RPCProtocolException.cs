using System;

namespace JalmeTro.Util.JavaRPC {
    /// <summary>
    /// A request or response is not in the RPC wire format.
    /// </summary>
    [Serializable]
    public class RPCProtocolException : Exception {
        public RPCProtocolException(string message) : base(message) {
        }

        public RPCProtocolException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
