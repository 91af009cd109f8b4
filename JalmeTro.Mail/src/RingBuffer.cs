using System;
using System.Globalization;
using System.IO;
using System.Text;
using JalmeTro.Testing;

namespace JalmeTro.Mail
{
    public class RingBuffer
    {

        // fields
        private byte[] _buffer;
        private int _offset;
        private int _length;


        // constructors
        public RingBuffer()
        {
            // A requested capacity of 0 still yields the 4096-byte minimum from the Capacity
            // setter.
            Capacity = 0;
        }


        /// <summary>
        /// Creates a buffer with at least the given capacity. All future grows will indeed grow 2 times
        /// the previous size at time of grow.
        /// </summary>
        /// <param name="initialCapacity">Give your buffer an initial capacity.</param>
        public RingBuffer(int initialCapacity)
        {
            Capacity = initialCapacity;
        }


        public RingBuffer(byte[] data, int offset, int length)
        {
            // Capacity is sized from the whole array, not from length, so it is at least
            // data.Length.
            Capacity = data.Length;
            Write(data, offset, length);
        }


        /// <summary>
        /// Ctor that creates a RingBuffer out of the given byte[].
        /// </summary>
        /// <param name="data">Incoming data buffer.</param>
        public RingBuffer(byte[] data)
        {
            Capacity = data.Length;
            Write(data, 0, data.Length);
        }


        /// <summary>
        /// Ctor that creates a RingBuffer from the given System.Text.Encoding.ASCII string.
        /// It is a convenient method for bringing a known string into "ByteSpace" for manipulation.
        /// It should not be used as a mechanism for decoding binary data, for which strings are
        /// deemed unsafe by many. If you need an encoding other than System.Text.Encoding.ASCII,
        /// use the constructor that takes your target encoding.
        /// </summary>
        /// <param name="str"></param>
        public RingBuffer(string str)
        {
            // Capacity is set from the character count. If the encoding produces more bytes than
            // that, Write grows the buffer.
            this.Capacity = str.Length;
            this.Write(str);
        }


        public RingBuffer(string str, Encoding textEncoding)
        {
            this.Capacity = str.Length;
            this.Write(str, textEncoding);
        }

        [TestCase(6)]
        static void TestConstructors()
        {
            RingBuffer buffer = new RingBuffer();
            Test.OK((buffer.Length == 0));

            buffer = new RingBuffer(1000);
            Test.OK((buffer.Length == 0));

            buffer = new RingBuffer(new byte[] { 1, 2, 3 }, 0, 1);
            Test.OK((buffer.Length == 1));

            buffer = new RingBuffer(new byte[] { 1, 2, 3 });
            Test.OK((buffer.Length == 3));

            buffer = new RingBuffer("ABC");
            Test.OK((buffer.Length == 3));

            buffer = new RingBuffer("ABC", Encoding.UTF8);
            Test.OK((buffer.Length == 3));
        }


        /// <summary>
        /// Capacity of the buffer, that is the capacity for data. Aside from optimization
        /// of initial value, this method will only allocate a new buffer if the new
        /// capacity given exceeds the buffer. For efficiency, the new buffer allocated
        /// will always have a length which is a factor of 2 bigger; eg. unless specified
        /// in the initial Nullable constructor, the new buffer will be 4096 bytes.
        /// </summary>
        public int Capacity
        {
            get
            {
                return _buffer.Length;
            }
            set
            {
                // The smallest buffer is 4096 bytes, and it doubles until it holds both the
                // requested value and the current data. For example, a value of 5000 gives 8192,
                // and a value of 0 gives 4096. A value below Length cannot drop any data. Every
                // set allocates a new array, even when the size stays the same.
                int newCapacity = 4096;

                // Jump to the next factor of 2.
                while (newCapacity < value || newCapacity < Length)
                    newCapacity *= 2;

                byte[] data = new byte[newCapacity];

                if (_buffer != null)
                {
                    // Capacity here still reads the old array's length, because _buffer is only
                    // replaced below. Keep the copies ahead of the assignment. Wrapped data is
                    // copied in two parts: first the tail from _offset to the end of the array,
                    // then the head from index 0.
                    if (_offset + Length > Capacity)
                    {
                        Array.Copy(_buffer, _offset, data, 0, Capacity - _offset);
                        Array.Copy(_buffer, 0, data, Capacity - _offset, Length - (Capacity - _offset));
                    }
                    else
                        Array.Copy(_buffer, _offset, data, 0, _length);
                }

                // Data is now packed from index 0 of the new array, so the read position must
                // restart at 0 or the logical bytes would be read from the wrong place.
                _buffer = data;
                _offset = 0; // all copying makes our offset 0.
            }
        }

        [TestCase(4)]
        void TestCapacity()
        {
            Test.OK(Capacity > 0);
            this.Capacity = 5000;
            Test.OK(Capacity >= 5000);
            int oldCapacity = Capacity;

            for (int i = 0; i < oldCapacity; ++i)
                this[i] = (byte)(i % 256);

            Test.OK(Capacity == oldCapacity);

            // always an extra buffer for efficiency.
            this[Length] = 0;
            Test.OK(Capacity > oldCapacity);
        }


        public int Length
        {
            get
            {
                return _length;
            }
            // Zero-fills only positions at or past the old length. Shrinking just lowers _length;
            // the dropped bytes are zeroed again if the buffer later regrows, as the length test
            // relies on.
            set
            {
                // grow if necessary.
                if (Length + value > Capacity)
                    Capacity = Length + value;

                // note: we are bypassing Write() with these assignments.

                // shrink: no work, or grow: zero it out.
                for (int iCount = _length; iCount < value; ++iCount)
                    this[iCount] = 0;

                _length = value;
            }
        }

        [TestCase(3)]
        void TestLength()
        {
            Test.OK(Length == 0);

            // grow
            Length = 3;
            Test.OK((Length == 3) && (this[0] == 0) && (this[1] == 0) && (this[2] == 0));

            // assign
            this[0] = 1;
            this[1] = 127;
            this[2] = 255;

            // shrink
            Length = 2;

            // regrow
            Length = 4;
            Test.OK((Length == 4) && (this[0] == 1) && (this[1] == 127) && (this[2] == 0) && (this[3] == 0));
        }


        /// <summary>
        /// Writes a single byte at the end of the used buffer data. Use this instead
        /// of a set operator or bracket notation if you are writing sequentially at the end
        /// of the buffer.
        /// </summary>
        /// <param name="byte"></param>
        public void Write(byte @byte)
        {
            // grow if necessary
            if (this._length + 1 > Capacity)
                Capacity = _length + 1;

            // The modulo wraps the write position back to index 0 once it passes the end of the
            // array.
            _buffer[(_offset + _length++) % _buffer.Length] = @byte;
        }

        public void Write(string str)
        {
            Write(str, Encoding.ASCII);
        }

        [TestCase]
        void TestWriteString()
        {
            Write("\0B\x7F");
            Test.OK((Length == 3) && (this[0] == 0) && (this[1] == 66) && (this[2] == 127));
        }


        public void Write(string str, Encoding textEncoding)
        {
            Write(textEncoding.GetBytes(str));
        }

        [TestCase]
        void TestWriteStringEncoding()
        {
            Write("\0B" + (char)255, Encoding.Default);
            Test.OK((Length == 3) && (this[0] == 0) && (this[1] == 66) && (this[2] == 255));
        }

        public void Write(byte[] buffer)
        {
            Write(buffer, 0, buffer.Length);
        }

        [TestCase]
        void TestWriteByteArray()
        {
            Write(new byte[] { 5, 255, 0, 3 });
            Test.OK((Length == 4) && (this[0] == 5) && (this[1] == 255) && (this[2] == 0) && (this[3] == 3));
        }


        /// <summary>
        /// Grows once up front, then fills the free space in contiguous pieces. When data wraps,
        /// this takes two passes.
        /// </summary>
        public void Write(byte[] buffer, int offset, int length)
        {
            // grow if necessary
            if (Length + length > Capacity)
                Capacity = Length + length;

            while (length > 0)
            {
                byte[] dest;
                int destOffset, destLength;

                GetWriteBuffer(out dest, out destOffset, out destLength);

                if (length < destLength)
                    destLength = length;

                Array.Copy(buffer, offset, dest, destOffset, destLength);
                Wrote(destLength);

                offset += destLength;
                length -= destLength;
            }
        }

        [TestCase(4)]
        void TestWrite()
        {
            byte[] data = new byte[] { 42 };

            Write(data, 0, 1);
            Test.OK(Length == 1);
            Test.OK(this[0] == 42);

            // write exactly buffer length.
            Write(new byte[Capacity - 2], 0, Capacity - 2);

            Discard();

            // extend past buffer length. forces auto-grow.
            Write(new byte[2], 0, 2);

            Length = 0;

            // stress test
            for (int i = 0; i < 50000; ++i)
                Write("ABC123");

            Test.OK(Length == (50000 * "ABC123".Length));

            bool assert = true;

            for (int iCount = 0; iCount < Length; ++iCount)
                if (this[iCount] != "ABC123"[iCount % "ABC123".Length])
                    assert = false;

            Test.OK(assert);
        }


        /// <summary>
        /// The length check happens before any copying, so a failed read leaves both the buffer and
        /// the destination unchanged. Bytes that are read are consumed.
        /// </summary>
        public void Read(byte[] buffer, int offset, int length)
        {
            // disallow read past end of buffer.
            if (length > _length)
                throw new ArgumentOutOfRangeException("length", length, "Invalid attempt to read past end of buffer.");

            while (length > 0)
            {
                byte[] src;
                int srcOffset, srcLength;

                // Each pass copies one contiguous run, then discards it so the next pass starts at
                // the wrapped part.
                GetReadBuffer(out src, out srcOffset, out srcLength, 0);

                if (length < srcLength)
                    srcLength = length;

                Array.Copy(src, srcOffset, buffer, offset, srcLength);

                offset += srcLength;
                length -= srcLength;
                Discard(srcLength);
            }
        }


        [TestCase(4)]
        void TestRead()
        {
            byte[] data = Encoding.ASCII.GetBytes("Mary had a little lamb / its fleece was white as snow");
            Write(data);
            byte[] data2 = new byte[Length];

            Read(data2, 0, Length);

            Test.OK(data.Length == data2.Length);

            bool assert = true;

            for (int i = 0; i < data.Length && i < data2.Length; ++i)
                assert = assert && data[i] == data2[i];

            Test.OK(assert);
            Test.OK(this.Length == 0);

            bool passed = false;

            try
            {
                this.Read(data2, 0, data2.Length);
            }
            catch (ArgumentOutOfRangeException) { passed = true; }
            finally
            {
                Test.OK(passed);
            }

            // stress test
            byte[] data3 = new byte[Capacity];

            Write(data3, 0, data3.Length / 2);
            Read(data3, 0, data3.Length / 2);
            Write(data3, 0, data3.Length);
            Read(data3, 0, data3.Length/2);
            Read(data3, data3.Length / 2, data3.Length - (data3.Length / 2));
        }


        /// <summary>
        /// Reads a maximum of Capacity bytes at one time from the given stream, returning false on EOF.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public bool ReadFrom(Stream stream)
        {
            // Performs a single Stream.Read into the current contiguous free region. It may fill
            // less than Capacity. Only a return of 0 is treated as end of stream, and a partial
            // read still returns true.
            byte[] buffer;
            int offset, length;

            GetWriteBuffer(out buffer, out offset, out length);

            int bytes = stream.Read(buffer, offset, length);

            Wrote(bytes);

            return !(bytes == 0);
        }


        [TestCase(3)]
        void TestReadFromWriteTo()
        {
            RingBuffer writer = new RingBuffer("Mary had a little");
            Stream ws = writer.OpenStream();
            Stream rs = new RingBuffer(" lamb / its fleece was white as snow").OpenStream();

            while (ReadFrom(rs))
                WriteTo(ws);

            Test.OK(writer.Equals(new RingBuffer("Mary had a little lamb / its fleece was white as snow")));

            // emulate slow network streams.
            writer = new RingBuffer("Mary had a little");
            ws = writer.OpenStream();
            rs = new RateLimiterStream(new RingBuffer(" lamb / its fleece was white as snow").OpenStream());

            while (ReadFrom(rs))
                WriteTo(ws);

            Test.OK(writer.Equals(new RingBuffer("Mary had a little lamb / its fleece was white as snow")));

            // emulate slow network streams.
            writer = new RingBuffer("Mary had a little");
            ws = writer.OpenStream();
            rs = new RateLimiterStream(new RingBuffer(" lamb / its fleece was white as snow").OpenStream());

            // Drains the whole source into this buffer before writing it out once, exercising
            // growth across many partial reads.
            do ; while (ReadFrom(rs));

            WriteTo(ws);

            Test.OK(writer.Equals(new RingBuffer("Mary had a little lamb / its fleece was white as snow")));
        }

        public void Discard()
        {
            Discard(_length);
        }


        [TestCase]
        void TestDiscard()
        {
            Write(new byte[] { 0, 3, 127, 255 });
            Discard();
            Test.OK(Length == 0);
        }


        /// <summary>
        /// Drops bytes from the front by moving _offset only; the array contents are left as they
        /// are. The modulo keeps _offset inside the array, and discarding every byte is allowed.
        /// </summary>
        public void Discard(int length)
        {
            // disallow discarding past end of buffer.
            if (length > this.Length)
                throw new ArgumentOutOfRangeException("length", length, "Invalid attempt to read past end of buffer.");

            _length -= length;
            _offset += length;
            _offset %= Capacity;
        }

        [TestCase(2)]
        void TestDiscardInt()
        {
            Write(new byte[] { 0, 3, 127, 255 });
            Discard(2);
            Test.OK((Length == 2) && (this[0] == 127) && (this[1] == 255));

            bool passed = false;

            try { Discard(3); }
            catch (ArgumentOutOfRangeException) { passed = true; }
            finally { Test.OK(passed); }
        }

        /// <summary>
        /// Write the present data to the given stream.
        /// </summary>
        /// <param name="stream"></param>
        public void WriteTo(Stream stream)
        {
            if (_length == 0)
                return;

            // Wrapped data goes out in two Write calls, tail first, so the stream receives the
            // bytes in logical order.
            if (_offset + Length > _buffer.Length)
            {   // wrapped.
                stream.Write(_buffer, _offset, _buffer.Length - _offset);
                stream.Write(_buffer, 0, _length - (_buffer.Length - _offset));
            }
            else
                stream.Write(_buffer, _offset, _length);

            // After writing, the buffer is empty. The offset still advances, so later writes
            // continue from where the data ended.
            _offset += _length;
            _offset %= Capacity;
            _length = 0;
        }


        /// <summary>
        /// Writes the contents of this RingBuffer to a peer given the byte size
        /// of the buffer, without allocating any additional memory. This is for
        /// optimal performance during RingBuffer to RingBuffer writes.
        /// </summary>
        /// <param name="peer"></param>
        /// <param name="byteCount"></param>
        public void WriteTo(RingBuffer peer, int byteCount)
        {
            // Requesting exactly _length is allowed; any larger count throws before any bytes
            // move.
            if (byteCount > _length)
                throw new ArgumentOutOfRangeException("byteCount", byteCount, String.Format(CultureInfo.InvariantCulture, "Byte count must be less than or equal to current length, {0}.", this._length));

            while (byteCount != 0)
            {
                byte[] src;
                byte[] dest;
                int srcOffset, srcLength;
                int destOffset, destLength;

                GetReadBuffer(out src, out srcOffset, out srcLength, 0);
                peer.GetWriteBuffer(out dest, out destOffset, out destLength);

                // Each chunk is limited by this buffer's contiguous data, the peer's contiguous
                // free space, and the bytes still owed. No temporary array is used, and the peer
                // grows through GetWriteBuffer when it is full.
                int transferLength = srcLength;

                if (transferLength > destLength)
                    transferLength = destLength;

                if (transferLength > byteCount)
                    transferLength = byteCount;

                Array.Copy(src, srcOffset, dest, destOffset, transferLength);

                peer.Wrote(transferLength);
                // Wrote on the peer and Discard here use the same count, so the peer gains exactly
                // the bytes this buffer loses.
                Discard(transferLength);
                byteCount -= transferLength;
            }
        }

        [TestCase(2)]
        void TestWriteToRingBufferInt()
        {
            Write("ABCDEF123456");
            RingBuffer peer = new RingBuffer();
            WriteTo(peer, 6);
            Test.OK(peer.ToString() == "ABCDEF", "peer should be 'ABCDEF'");
            Test.OK(this.ToString() == "123456", "this should be '123456'");
        }


        /// <summary>
        /// Writes the contents of this RingBuffer to a peer, without allocating
        /// any aditional memory. This is the recomended method for RingBuffer to
        /// RingBuffer data transfers.
        /// </summary>
        /// <param name="peer"></param>
        public void WriteTo(RingBuffer peer)
        {
            WriteTo(peer, _length);
        }

        [TestCase]
        void TestWriteToRingBuffer()
        {
            Write("ABCDEF123456");
            RingBuffer peer = new RingBuffer();
            WriteTo(peer);
            Test.OK(peer.ToString() == "ABCDEF123456");
        }


        /// <summary>
        /// Returns a byte from the front of the buffer, discarding it.
        /// </summary>
        /// <returns></returns>
        public byte ReadByte()
        {
            // disallow read past end of buffer.
            if (_length == 0)
                throw new ArgumentOutOfRangeException("Invalid attempt to read past end of buffer.");

            // _offset always points at the front byte, so no modulo is needed to read it. The wrap
            // is applied after advancing.
            byte data = _buffer[_offset];
            _length--;
            _offset++;
            _offset %= _buffer.Length;
            return data;
        }

        [TestCase(4)]
        void TestReadByte()
        {
            // check read past end of buffer
            Write("123");
            Test.OK(ReadByte() == '1');
            Test.OK(ReadByte() == '2');
            Test.OK(ReadByte() == '3');
            bool passed = false;

            try { ReadByte(); }
            catch (ArgumentOutOfRangeException) { passed = true; }

            Test.OK(passed);
        }



        /// <summary>
        /// Grabs or stores one byte on the teeny tiny scale.
        /// </summary>
        /// <param name="index">A number representing the byte you want to retrieve or store.</param>
        /// <exception cref="ArgumentOutOfRangeException">thrown when reading before the beginning of the buffer or past the end of the buffer, or writing before the beginning of the buffer, or past the end of the buffer.</exception>
        /// <returns>Byte offset representing the data you wanted.</returns>
        public byte this[int index]
        {
            get
            {
                // disallow read before beginning of buffer.
                if (index < 0)
                    throw new ArgumentOutOfRangeException("Invalid attempt to read before beginning of buffer.");

                if (index >= _length)
                    throw new ArgumentOutOfRangeException("Invalid attempt to read past end of buffer.");

                return _buffer[(_offset + index) % _buffer.Length];
            }
            set
            {
                // disallow write before beginning of buffer.
                if (index < 0)
                    throw new ArgumentOutOfRangeException("Invalid attempt to write before beginning of buffer.");

                // disallow write past end of buffer.
                if (index > _length)
                    throw new ArgumentOutOfRangeException("Invalid attempt to write past end of buffer.");

                // extend length if you are at last element.
                if (index == _length)
                {
                    // This goes through the Capacity setter, which allocates and repacks the array
                    // on every append. For sequential appends, Write(byte) is cheaper.
                    Capacity = Length + 1;
                    _length++;
                }

                _buffer[(_offset + index) % _buffer.Length] = value;
            }
        }

        [TestCase(5)]
        void TestIndexer()
        {
            this[0] = 1;
            this[1] = 255;
            this[2] = 128;
            this[3] = 240;

            Test.OK((Length == 4) && (this[0] == 1) && (this[1] == 255) && (this[2] == 128) && (this[3] == 240));

            this[2] = 127;
            Test.OK((Length == 4) && (this[0] == 1) && (this[1] == 255) && (this[2] == 127) && (this[3] == 240));

            bool passed = false;

            try
            {
                byte data = this[4];
                data = data;
            }
            catch (ArgumentOutOfRangeException)
            {
                passed = true;
            }
            finally
            {
                Test.OK(passed);
            }

            passed = false;

            try { this[5] = 99; }
            catch (ArgumentOutOfRangeException) { passed = true; }
            finally { Test.OK(passed); }

            passed = false;

            try { this[-1] = 99; }
            catch (ArgumentOutOfRangeException) { passed = true; }
            finally { Test.OK(passed); }
        }


        /// <summary>
        /// Compares the logical contents only. Two buffers with different capacities or offsets are
        /// still equal if their bytes match.
        /// </summary>
        public bool Equals(RingBuffer peer)
        {
            if (peer.Length != Length)
                return false;

            for (int index = 0; index < _length; ++index)
                if (this[index] != peer[index])
                    return false;

            return true;
        }


        [TestCase(3)]
        void TestEqualsRingBuffer()
        {
            Test.OK(new RingBuffer("ABC").Equals(new RingBuffer("ABC")), "ABC == ABC");
            Test.OK(!new RingBuffer("AB").Equals(new RingBuffer("ABCD")), "AB  != ABCD");
            Test.OK(!new RingBuffer("ABC").Equals(new RingBuffer("DEF")), "ABC != DEF");
        }


        public override bool Equals(object peer)
        {
            if (!(peer is RingBuffer))
                return false;

            return this.Equals((RingBuffer)peer);
        }

        [TestCase(4)]
        void TestEqualsObject()
        {
            Test.OK(!new RingBuffer("ABC").Equals(1), "(object) ABC != int");
            Test.OK(((object)new RingBuffer("ABC")).Equals(new RingBuffer("ABC")), "(object) ABC == ABC");
            Test.OK(!((object)new RingBuffer("AB")).Equals(new RingBuffer("ABCD")), "(object) ABC != ABCD");
            Test.OK(!((object)new RingBuffer("ABC")).Equals(new RingBuffer("DEF")), "(object) ABC != DEF");
        }

        /// <summary>
        /// Works over the logical bytes through the indexer, not the raw array. This keeps the hash
        /// independent of _offset and wrapping, which is needed for it to agree with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                uint high;
                uint hash = 0;

                for (int index = 0; index < _length; ++index)
                {
                    byte data = this[index];
                    hash = (hash << 4) + data;

                    // The top four bits are folded back in, so a long buffer does not simply shift
                    // its early bytes out of the hash.
                    if (((high = hash) & 0xf0000000) != 0)
                    {
                        hash ^= high >> 24;
                        hash ^= high;
                    }
                }

                return (int)hash;
            }
        }


        [TestCase(2)]
        static void TestGetHashCode()
        {
            Test.OK(new RingBuffer("ABC123").GetHashCode() == new RingBuffer("ABC123").GetHashCode());
            Test.OK(!(new RingBuffer("ABC123").GetHashCode() == new RingBuffer("321CBA").GetHashCode()));
        }


        public override string ToString()
        {
            // Decodes as ASCII. A wrapped buffer is decoded as two parts and then concatenated.
            if (_offset + Length > Capacity)
                return Encoding.ASCII.GetString(_buffer, _offset, Capacity - _offset) + Encoding.ASCII.GetString(_buffer, 0, Length - (Capacity - _offset));
            else
                return Encoding.ASCII.GetString(_buffer, _offset, Length);
        }

        [TestCase]
        void TestToString()
        {
            Write("Mary had a little lamb / its fleece was white as snow");
            Test.OK(this.ToString() == "Mary had a little lamb / its fleece was white as snow");
        }


        /// <summary>
        /// Hands out the largest contiguous free region after the data, so callers can fill it
        /// directly and then call Wrote. When the array is full it is grown first, so the length
        /// returned is never zero.
        /// </summary>
        public void GetWriteBuffer(out byte[] buffer, out int offset, out int length)
        {
            // autoexpand any time there is no space for more data.
            if (_length == _buffer.Length)
                Capacity = Capacity + 1;

            buffer = _buffer;

            // Wrapped case: free space runs from the first free slot up to _offset. For example,
            // with 4096 bytes, _offset 4000 and _length 200, writing starts at 104 and 3896 bytes
            // are free.
            if (_offset + _length >= _buffer.Length)
            {   // wrapped -- we can write from start of _buffer through start of _data
                offset = _offset + _length - _buffer.Length;
                length = _offset - offset;
            }
            else
            {   // unwrapped -- we can write from end of _length to end of _buffer
                // Unwrapped case: free space runs from just past the data to the end of the array.
                // With _offset 10 and _length 100 in 4096 bytes, writing starts at 110 with 3986
                // bytes free. Any free space before _offset is left for the next call.
                offset = _offset + _length;
                length = _buffer.Length - offset;
            }
        }

        [TestCase]
        void TestGetWriteBuffer()
        {
            byte[] data = new byte[Capacity - Length];
            Write(data);

            int offset, length;
            GetWriteBuffer(out data, out offset, out length);
            Test.OK(true);

            Discard();
        }

        /// <summary>
        /// Commits bytes that were placed into the region returned by GetWriteBuffer. The count
        /// must be between 0 and the unused capacity, and only _length moves.
        /// </summary>
        public void Wrote(int byteCount)
        {
            if (byteCount < 0)
                throw new ArgumentOutOfRangeException("byteCount", byteCount, "byteCount must be non-negative.");

            if (byteCount > _buffer.Length - _length)
                throw new ArgumentOutOfRangeException("byteCount", byteCount, String.Format(CultureInfo.InvariantCulture, "Value for byteCount parameter must be less than unused buffer capacity ({0}).", _buffer.Length - _length));

            _length += byteCount;
        }


        /// <summary>
        /// This method is designed to work in conjunction with streams
        /// which wrap RingBuffers internally. Though not deprecated, it is highly
        /// recommended that this method only be used for an interal implementation of streams.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <param name="minimumSize"></param>
        public void GetReadBuffer(out byte[] buffer, out int offset, out int length, int minimumSize)
        {
            // Returns only the first contiguous run of data starting at _offset. Callers loop,
            // calling Discard after each chunk, to reach any wrapped remainder.
            buffer = _buffer;

            // The data is repacked to start at index 0 only when a caller asks for a minimum that
            // would run past the end of the array. With minimumSize 0, as used in this file, this
            // never happens.
            if (minimumSize < _length && _offset + minimumSize > _buffer.Length)
            {
                // make sure all ReadBuffer space is congruent to _data.Length.
                _EnsureContiguousData();
            }

            offset = _offset;

            if (_offset + _length > _buffer.Length)
                // give only as much as the buffer would be pointing at.
                length = _buffer.Length - _offset;
            else
                // give all available data.
                length = _length;
        }

        /// <summary>
        /// Moves wrapped data so it starts at index 0. It copies through a temporary array of
        /// _length bytes because the two parts could overlap inside the same array.
        /// </summary>
        void _EnsureContiguousData()
        {
            // already contiguous data.
            if ((_offset == 0) || (_offset + _length < _buffer.Length))
                return;

            // perform exo-algo read.
            byte[] data = new byte[_length];
            Array.Copy(_buffer, _offset, data, 0, _buffer.Length - _offset);
            Array.Copy(_buffer, 0, data, _buffer.Length - _offset, _length - (_buffer.Length - _offset));
            Array.Copy(data, _buffer, _length);
            _offset = 0;
        }


        /// <summary>
        /// When both arguments are the same stream, it is drained to its end and true is returned
        /// without comparing anything.
        /// </summary>
        public static bool Equals(Stream a, Stream b)
        {
            if (a == b)
            {   // short circuit in force like-streams.
                RingBuffer rb = new RingBuffer();

                while (rb.ReadFrom(a))
                    rb.Discard();

                return true;
            }

            RingBuffer rba = new RingBuffer();
            RingBuffer rbb = new RingBuffer();

            while (true)
            {
                bool rc;

                // Only the side that is behind is read, so memory stays bounded by how far ahead
                // one stream gets. The non-short-circuit | makes sure both streams are read when
                // their lengths are equal.
                if (rba.Length == rbb.Length)
                    rc = rba.ReadFrom(a) | rbb.ReadFrom(b);
                else if (rba.Length < rbb.Length)
                    rc = rba.ReadFrom(a);
                else
                    rc = rbb.ReadFrom(b);

                if (!rc)
                    break;

                // The common prefix is compared and then discarded from both buffers, leaving only
                // the unmatched surplus of the side that is ahead.
                int length = rba.Length < rbb.Length ? rba.Length : rbb.Length;

                // empty buffers.
                for (int iCount = 0; iCount < length; ++iCount)
                    if (rba[iCount] != rbb[iCount])
                        return false;

                rba.Discard(length);
                rbb.Discard(length);
            }

            // The loop ends when no read returns data. The streams are equal only if neither has
            // surplus bytes left, so a stream that is a prefix of the other does not count as
            // equal.
            return (rba.Length == 0) && (rbb.Length == 0);
        }


        public static bool Equals(Stream a, Stream b, bool seekToStart)
        {
            // Only seekable streams are rewound. A stream that cannot seek is compared from its
            // current position.
            if (seekToStart)
            {
                if (a.CanSeek)
                    a.Seek(0, SeekOrigin.Begin);

                if (b.CanSeek)
                    b.Seek(0, SeekOrigin.Begin);
            }

            return Equals(a, b);
        }


        /// <summary>
        /// Returns a stream which wraps the RingBuffer object. Any stream returned
        /// uses the RingBuffer object internally as its memory -- your RingBuffer
        /// might be 5 megs right now, but as it is in use by the stream your pipe
        /// could eventually grow to 100 megs.
        /// <remarks>
        /// The stream does not support: Seek, Position, Length or SetLength.
        /// </remarks>
        /// </summary>
        /// <returns>Stream which uses the RingBuffer object as its memory.</returns>
        public Stream OpenStream()
        {
            return new RingBufferStream(this);
        }

        /// <summary>
        /// This stream holds no state of its own; every operation goes straight to the wrapped
        /// RingBuffer.
        /// </summary>
        class RingBufferStream : Stream
        {
            readonly RingBuffer _ringBuffer;

            public RingBufferStream(RingBuffer ringBuffer)
            {
                _ringBuffer = ringBuffer;
            }

            [TestCase]
            static void TestInstantiation()
            {
                RingBuffer ringBuffer = new RingBuffer();
                Stream stream = ringBuffer.OpenStream();
                Test.OK(true); // if we made it this far without failing, we are okay.
            }

            /// <summary>
            /// Reads are clamped to the buffered byte count, so an empty buffer returns 0.
            /// Consumers such as ReadFrom take that as end of stream, even if more data may be
            /// written later.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int length)
            {
                if (length > _ringBuffer.Length)
                    length = _ringBuffer.Length;

                _ringBuffer.Read(buffer, offset, length);
                return length;
            }

            [TestCase]
            static void TestRead()
            {
                byte[] data = Encoding.ASCII.GetBytes("And everywhere that Mary went / That lamb was sure to go");
                Stream readStream = new RingBuffer(data).OpenStream();
                RingBuffer readBuffer = new RingBuffer();

                do ; while (readBuffer.ReadFrom(readStream));

                Test.OK(readBuffer.Equals(new RingBuffer(data)));
            }

            /// <summary>
            /// Writes append to the same RingBuffer that Read consumes from. The stream therefore
            /// behaves as a first-in, first-out pipe.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int length)
            {
                _ringBuffer.Write(buffer, offset, length);
            }

            [TestCase]
            static void TestWrite()
            {
                RingBuffer writeBuffer = new RingBuffer();
                Stream writeStream = writeBuffer.OpenStream();
                byte[] data = Encoding.ASCII.GetBytes("Mary had a little lamb / Its fleece was white as snow");
                writeStream.Write(data, 0, data.Length);
                Test.OK(writeBuffer.Equals(new RingBuffer(data)));
            }

            public override void Flush()
            {
                // Nothing is required in a memory stream.
            }

            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override long Seek(long offset, SeekOrigin origin)
            { throw new NotSupportedException(); }

            public override long Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public override void SetLength(long length)
            { throw new NotSupportedException(); }

            public override long Length
            { get { throw new NotSupportedException(); } }
        }
    }
}
