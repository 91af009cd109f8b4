/*
 * Splits one connected socket into a read-only stream and a write-only stream, each created on
 * first access. Closing either stream shuts down only its own direction. Once both directions are
 * down, or a shutdown attempt throws, the socket is closed and released. Dispose shuts down both
 * directions at once.
 */
using System;
using System.Net.Sockets;
using System.IO;

namespace JalmeTro.Mail.SMTP {
    internal class NetworkStreamPair : IDisposable {
        private Socket _socket;

        public NetworkStreamPair(Socket socket) {
            if (socket==null) throw new ArgumentNullException("socket");
            _socket = socket;
        }

        private Stream _receiveStream;
        public Stream ReceiveStream {
            get {
                if (_receiveStream==null) _receiveStream = new HalfNetworkStream(this, FileAccess.Read);
                return _receiveStream;
            }
        }

        private Stream _transmitStream;
        public Stream TransmitStream {
            get {
                if (_transmitStream==null) _transmitStream = new HalfNetworkStream(this, FileAccess.Write);
                return _transmitStream;
            }
        }

        internal Socket Socket {
            get { return _socket; }
        }

        private class HalfNetworkStream : NetworkStream {
            private NetworkStreamPair _streamPair;
            private SocketShutdown _how;

            /// <summary>
            /// The false argument keeps NetworkStream from owning the socket, so closing one half
            /// leaves the other usable, and closing the socket is left to the pair.
            /// </summary>
            internal HalfNetworkStream(NetworkStreamPair streamPair, FileAccess access) : base(streamPair.Socket, access, false) {
                _streamPair = streamPair;
                _how = (access==FileAccess.Write) ? SocketShutdown.Send : SocketShutdown.Receive;
            }

            public override void Close() {
                _streamPair.Shutdown(_how);
                base.Close();
            }
        }

        bool _txShutdown, _rxShutdown;

        internal void Shutdown(SocketShutdown how) {
            if (_socket!=null) {
                // If Shutdown throws, ok stays false and both flags are set in finally, so the
                // socket is still closed while the exception propagates.
                bool ok = false;
                try {
                    _socket.Shutdown(how);
                    ok = true;
                }
                finally {
                    _txShutdown = _txShutdown || !ok || how==SocketShutdown.Both || how==SocketShutdown.Send;
                    _rxShutdown = _rxShutdown || !ok || how==SocketShutdown.Both || how==SocketShutdown.Receive;
                    if (_txShutdown && _rxShutdown) {
                        _socket.Close();
                        // With the field cleared, later Shutdown or Dispose calls do nothing.
                        _socket = null;
                        GC.SuppressFinalize(this);
                    }
                }
            }
        }

        public void Dispose() {
            Shutdown(SocketShutdown.Both);
        }
    }
}
