/*
 * Storage that keeps its data in a MemoryStorage while its length is at or below Threshold. When
 * it grows past that, the data moves into a StreamStorage backed by a temp file, and it moves back
 * when it shrinks. Reads and writes go to the current backing storage, Guts. Swap copies the
 * contents and the maximum capacity across. Length, Write and Threshold each call Swap, so the
 * kind of backing storage follows the current size. The TestCase methods exercise construction,
 * capacity and swapping in both directions.
 */
using System;
using System.IO;

using JalmeTro.Testing;

namespace JalmeTro.Mail {

    public class SmartStorage : Storage {

        /// <summary>
        /// The incoming storage is retained before the outgoing one is disposed. The constructors
        /// and Swap dispose their local holder right after assigning it, so each backing storage
        /// stays alive through this Retain/Dispose pairing.
        /// </summary>
        private Storage Guts {
            get { return _guts; }
            set {
                if (value != null)
                    value.Retain();
                if (_guts != null)
                    _guts.Dispose();
                _guts = value;
            }
        }

        private Storage _guts;
        /// <summary>
        /// Default threshold is 262144 bytes (256 KiB).
        /// </summary>
        private int _threshold = 262144;

        public SmartStorage() {
            using (Storage holder = new MemoryStorage())
                Guts = holder;
        }
        public SmartStorage(int maxCapacity) {
            using (Storage holder = new MemoryStorage(maxCapacity))
                Guts = holder;
        }
        public SmartStorage(int maxCapacity, int threshold) {
            _threshold = threshold;
            using (Storage holder = new MemoryStorage(maxCapacity))
                Guts = holder;
        }

        [TestCase(3)]
        static void TestCtor() {
            using (SmartStorage ss = new SmartStorage())
                Test.OK(true);
            using (SmartStorage ss = new SmartStorage(8192))
                Test.OK(true);
            using (SmartStorage ss = new SmartStorage(20480, 8192))
                Test.OK(true);
        }

        public override long MaximumCapacity {
            get { NotIfDisposed(); return Guts.MaximumCapacity; }
            set { NotIfDisposed(); Guts.MaximumCapacity = value; }
        }

        [TestCase(2)]
        void TestMaximumCapacity() {
            Test.OK(MaximumCapacity == Int32.MaxValue);
            MaximumCapacity = 8192;
            Test.OK(MaximumCapacity == 8192);
        }

        public int Threshold {
            get { NotIfDisposed(); return _threshold; }
            // Changing the threshold checks the current length right away, so the backing storage
            // may be swapped at once.
            set { NotIfDisposed(); _threshold = value; Swap(Guts.Length); }
        }

        [TestCase(15)]
        void TestThreshold() {
            int oldThreshold = Threshold;
            Test.OK(Guts is MemoryStorage);

            Write(0, new byte[oldThreshold], 0, oldThreshold);
            Test.OK(Guts is MemoryStorage);
            Test.Eq(oldThreshold, Length);

            Write(Threshold, new byte[1], 0, 1);
            Test.OK(Guts is StreamStorage);
            Test.Eq(oldThreshold + 1, Length);

            Length--;
            Test.OK(Guts is MemoryStorage);
            Test.Eq(oldThreshold, Length);

            Length++;
            Test.OK(Guts is StreamStorage);
            Test.Eq(oldThreshold + 1, Length);

            Threshold++;
            Test.OK(Guts is MemoryStorage);
            Test.Eq(oldThreshold + 1, Threshold);
            Test.Eq(oldThreshold + 1, Length);

            Threshold--;
            Test.OK(Guts is StreamStorage);
            Test.Eq(oldThreshold, Threshold);
            Test.Eq(oldThreshold + 1, Length);
        }

        public override long Length {
            get { NotIfDisposed(); return Guts.Length; }
            set {
                NotIfDisposed();
                // When growing, the swap comes first so the new length is set on the right
                // storage. When shrinking, the length is cut first so Swap copies only the kept
                // bytes. An equal length does nothing.
                if (value > Length) {
                    Swap(value);
                    Guts.Length = value;
                } else if (value < Length) {
                    Guts.Length = value;
                    Swap(value);
                }
            }
        }

        private void Swap(long length) {
            // The test is strictly greater, so a length equal to Threshold stays in memory.
            // TestThreshold writes exactly Threshold bytes and still sees a MemoryStorage.
            if (length > Threshold) {
                if (Guts is MemoryStorage) {
                    using (Storage holder = new StreamStorage()) {
                        // The capacity is copied before the contents, so the new storage has the
                        // same limit.
                        holder.MaximumCapacity = Guts.MaximumCapacity;
                        holder.WriteStorage(Guts, FileMode.Truncate);
                        Guts = holder;
                    }
                }
            } else {
                if (Guts is StreamStorage) {
                    using (Storage holder = new MemoryStorage()) {
                        holder.MaximumCapacity = Guts.MaximumCapacity;
                        holder.WriteStorage(Guts, FileMode.Truncate);
                        Guts = holder;
                    }
                }
            }
        }

        public override void Read(long position, byte[] buffer, int offset, int count) {
            NotIfDisposed();
            Guts.Read(position, buffer, offset, count);
        }

        public override bool IsReadOnly { get { return false; } }

        public override void Write(long position, byte[] buffer, int offset, int count) {
            NotIfDisposed();
            // The swap happens only when the write reaches past the current end, and before any
            // bytes are written.
            if (position + count > Length)
                Swap(position + count);

            Guts.Write(position, buffer, offset, count);
        }

        protected override void Dispose(bool disposing) {
            // Assigning null through the setter disposes the current backing storage.
            if (disposing)
                Guts = null;
            base.Dispose(disposing);
        }
    }
}
