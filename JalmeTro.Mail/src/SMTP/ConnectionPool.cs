/*
 * Keeps idle SMTP sockets keyed by remote endpoint so a later connection to the same endpoint can
 * reuse one instead of reconnecting. PutSocket parks a socket in the first free slot of a growable
 * array and schedules cleanup. GetSocket removes the first match and checks it with RSET, closing
 * it and searching again on failure. A single one-shot thread-pool timer drops entries older than
 * EntryLifetime seconds, sends QUIT for each on the thread pool, and reschedules itself while
 * entries remain. Array access and the housekeeping flag are guarded by locking the pool instance.
 */
#region Using directives

using System;
using System.Net;
using System.Threading;

#endregion

#region Namespace JalmeTro.Mail.SMTP

namespace JalmeTro.Mail.SMTP {
    internal class ConnectionPool {

        #region Public ConnectionPool() Member

        public ConnectionPool() {
        }

        #endregion

        #region Public GetSocket(IPEndPoint) Member

        /// <summary>
        /// Returns null on a miss. The entry leaves the array under the lock, but RSET runs outside
        /// it, so a slow server does not block other callers. A socket that fails RSET is closed
        /// and dropped and the loop searches again, so the result is either a socket that answered
        /// RSET with OK or null.
        /// </summary>
        public SMTPSocket GetSocket(IPEndPoint endPoint) {
            while (true) {
                PoolEntry entry = new PoolEntry();
                bool found = false;
                lock (this) {
                    for (int i = 0; i < entries.Length; ++i) {
                        if (entries[i].EndPoint != null && entries[i].EndPoint.Equals(endPoint)) {
                            entry = entries[i];
                            entries[i] = new PoolEntry();
                            found = true;
                            break;
                        }
                    }
                }
                if (!found) {
                    Interlocked.Increment(ref misses);
                    return null;
                }
                if (Reset(ref entry)) {
                    Interlocked.Increment(ref hits);
                    return entry.Socket;
                }
            }
        }

        /// <summary>
        /// Null arguments and already closed sockets are ignored rather than pooled.
        /// </summary>
        public void PutSocket(IPEndPoint endPoint, SMTPSocket socket) {
            if (endPoint == null || socket == null) {
                return;
            }
            if (socket.IsClosed) {
                return;
            }
            lock (this) {
                int i;
                for (i = 0; i < entries.Length; ++i) {
                    if (entries[i].EndPoint == null) {
                        break;
                    }
                }
                // With no free slot, i equals the old length after the loop, which becomes the
                // first empty slot of the doubled array, e.g. index 20 of 40.
                if (i == entries.Length) {
                    GrowEntries();
                }
                entries[i] = new PoolEntry(endPoint, socket);
                // Runs while holding the same lock HousekeepingMain takes, so the flag check in
                // BeginHousekeeping cannot race the timer callback.
                BeginHousekeeping();
            }
        }

        #endregion

        #region Timeout handling

        private const double AssumedMinimumRemoteTimeout = 10;
        /// <summary>
        /// Seconds an idle socket may stay pooled before housekeeping shuts it down.
        /// </summary>
        private const double EntryLifetime = 30;

        #endregion

        #region Entry resetting

        /// <summary>
        /// Both a missing reply and a non-OK reply count as failure; the socket is closed here
        /// because GetSocket discards the entry afterwards.
        /// </summary>
        private bool Reset(ref PoolEntry entry) {
            entry.Socket.SendLine("RSET");
            SMTPResponse response = entry.Socket.ReceiveResponse();
            if (response != null) {
                if (response.IsOK) {
                    return true;
                }
            }
            entry.Socket.Close();
            return false;
        }

        #endregion

        #region Entry expansion

        private void GrowEntries() {
            PoolEntry[] newEntries = new PoolEntry[entries.Length * 2];
            for (int i = 0; i < entries.Length; ++i) {
                newEntries[i] = entries[i];
            }
            entries = newEntries;
        }

        #endregion

        #region Housekeeping

        private void BeginHousekeeping() {
            if (!currentlyHousekeeping) {
                // At most one timer is pending; it is timed to fire when the oldest live entry
                // reaches EntryLifetime.
                DateTime oldestEntry = DateTime.MaxValue;
                for (int i = 0; i < entries.Length; ++i) {
                    if (entries[i].Socket != null) {
                        oldestEntry = (oldestEntry < entries[i].Date) ? oldestEntry : entries[i].Date;
                    }
                }
                if (oldestEntry == DateTime.MaxValue) {
                    return;
                }
                TimeSpan sinceOldestEntry = oldestEntry.AddSeconds(EntryLifetime) - DateTime.Now;
                // 1e7 ticks is one second, so a delay that is already due or under a second, e.g.
                // 0.4 s left or a negative span, becomes one second.
                if (sinceOldestEntry.Ticks < 1e7) {
                    sinceOldestEntry = TimeSpan.FromSeconds(1);
                }
                if (housekeepingDelegate == null) {
                    housekeepingDelegate = new WaitOrTimerCallback(HousekeepingMain);
                }
                if (dummyHandle == null) {
                    dummyHandle = new ManualResetEvent(false);
                }
                // The event is never signalled, so the callback always runs through its timeout,
                // and executeOnlyOnce true makes each registration fire once.
                ThreadPool.RegisterWaitForSingleObject(
                    dummyHandle,
                    housekeepingDelegate,
                    null,
                    sinceOldestEntry,
                    true
                );
                currentlyHousekeeping = true;
            }
        }

        private void HousekeepingMain(Object state, bool timeout) {
            lock (this) {
                // Cleared first so the BeginHousekeeping call below can schedule the next timer.
                currentlyHousekeeping = false;
                bool anyLeft = false;
                DateTime oldestEntryToSurvive = DateTime.Now.AddSeconds(-EntryLifetime);
                for (int i = 0; i < entries.Length; ++i) {
                    if (entries[i].Socket != null) {
                        if (entries[i].Date < oldestEntryToSurvive) {
                            // QUIT is sent on a thread-pool thread so no network I/O happens while
                            // the lock is held.
                            BeginSocketShutdown(entries[i].Socket);
                            entries[i] = new PoolEntry();
                        }
                        else {
                            anyLeft = true;
                        }
                    }
                }
                if (anyLeft) {
                    BeginHousekeeping();
                }
            }
        }

        #endregion

        #region Polite socket shutdown

        private void BeginSocketShutdown(SMTPSocket socket) {
            if (socketShutdownDelegate == null) {
                socketShutdownDelegate = new WaitCallback(SocketShutdownMain);
            }
            ThreadPool.QueueUserWorkItem(socketShutdownDelegate, socket);
        }

        private void SocketShutdownMain(Object state) {
            // The using block disposes the socket after QUIT and Close, whatever ReceiveLine
            // returns.
            using (SMTPSocket socket = (SMTPSocket)state) {
                socket.SendLine("QUIT");
                socket.ReceiveLine();
                socket.Close();
            }
        }

        #endregion

        #region Diagnostics

        /// <summary>
        /// Counters are raised with Interlocked in GetSocket and read here without a lock.
        /// </summary>
        public int GetHits() {
            return hits;
        }

        public int GetMisses() {
            return misses;
        }

        #endregion

        #region Brains

        /// <summary>
        /// Empty slots are default PoolEntry values with a null EndPoint and Socket; the array
        /// starts at 20 slots and only grows.
        /// </summary>
        private PoolEntry[] entries = new PoolEntry[20];
        private WaitOrTimerCallback housekeepingDelegate;
        private WaitCallback socketShutdownDelegate;
        private bool currentlyHousekeeping;
        private ManualResetEvent dummyHandle;
        private int hits, misses;

        #endregion

        #region Oodle of fun!

        /// <summary>
        /// Date records when the socket was pooled; housekeeping compares it against EntryLifetime.
        /// </summary>
        private struct PoolEntry {

            public readonly IPEndPoint EndPoint;
            public readonly SMTPSocket Socket;
            public readonly DateTime Date;

            public PoolEntry(IPEndPoint endPoint, SMTPSocket socket) {
                EndPoint = endPoint; Socket = socket; Date = DateTime.Now;
            }
        }

        #endregion

    }

}

#endregion
