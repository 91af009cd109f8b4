/*
 * Holds a Storage's bytes in one growable array, with _length as the logical size and _highwater
 * marking how far the array may hold bytes from earlier writes. Capacity rounds sizes up to
 * multiples of 8192, clamps them to the maximum, and reallocates by copying only the used bytes.
 * Setting Length grows the buffer by doubling and clears stale bytes before they become visible.
 * Write extends Length when it reaches past the end, and Read checks every range against the
 * logical size.
 */
using System;
using System.IO;
using System.Text;
using JalmeTro.Testing;

namespace JalmeTro.Mail
{
	sealed public class MemoryStorage : Storage
	{
		/// <summary>
		/// Bytes from _length up to _highwater may be stale; past _highwater the array is zero.
		/// </summary>
		private int _highwater = 0;

		private int _length = 0;

		private byte[] _buffer = null;

		/// <summary>
		/// Capacity applies this cap only when it is not negative.
		/// </summary>
		private int _maximumCapacity = int.MaxValue;

		public MemoryStorage()
		{			
			this.Capacity = 8192;
		}

		public MemoryStorage( int maxCapacity )
		{
			this._maximumCapacity = maxCapacity;
			this.Capacity = 8192;
		}

		public MemoryStorage( string data )
		{			
			// The buffer is sized exactly to the UTF-8 bytes without rounding, so "ABC123" gives
			// Capacity and Length 6.
			this._buffer = Encoding.UTF8.GetBytes( data );
			this._length = this._buffer.Length;
			this._highwater = this._buffer.Length;
		}

		[TestCase( 4 )]
		static void TestCtor()
		{
			using( Storage storage = new MemoryStorage() )
				Test.OK( true );
			using( Storage storage = new MemoryStorage( 8192 ) )
				Test.OK( true );
			using( MemoryStorage storage = new MemoryStorage( "ABC123" ) )
			{
				Test.Eq( 6L, storage.Capacity );
				Test.Eq( 6L, storage.Length );
			}
		}

		public override void WriteStorage( Storage storage, FileMode mode )
		{
			int		n;

			// Appends all bytes of the given storage after the current end, growing capacity
			// first; checked arithmetic throws OverflowException past int range.
			n = checked( (int) storage.Length );
			this.Capacity = checked( this._length + n );
			storage.Read( 0, _buffer, _length, n );
			_length = checked( _length + n );
			if ( _length > _highwater )
				_highwater = _length;
		}

		public override long MaximumCapacity
		{
			get 
			{
				return this._maximumCapacity;
			}

			set 
			{
				// Values outside int range throw OverflowException.
				this._maximumCapacity = checked( (int) value );
			}
		}

		[TestCase( 3 )]
		private void TestMaximumCapacity()
		{
			Test.OK( this.MaximumCapacity == int.MaxValue );
			this.MaximumCapacity = 50;
			Test.OK( this.MaximumCapacity == 50 );
			bool gotexception = false;
			try { this.MaximumCapacity = ((long)int.MaxValue)+1; }
			catch ( OverflowException ) { gotexception = true; }
			Test.OK( gotexception );
		}

		public int Capacity
		{
			get
			{
				return this._buffer.Length;
			}

			set 
			{
				int		capacity;
				byte[]	newbuf;

				capacity = value;
				if ( capacity < this._length )
					capacity = this._length;
				// Rounds up to a multiple of 8192, e.g. 50 gives 8192 and 8193 gives 16384.
				capacity = checked( ( capacity + 8191 ) & ~8191 );
				if ( this._maximumCapacity >= 0 && capacity > this._maximumCapacity )
					capacity = this._maximumCapacity;
				// Reallocates only when the size changes; only _length bytes are copied, so the
				// new array is zero past _length and _highwater drops to it.
				if ( this._buffer == null || capacity != this._buffer.Length )
				{
					newbuf = new byte[capacity];
					if ( this._buffer != null )
						Array.Copy( this._buffer, 0, newbuf, 0, this._length );
					this._buffer    = newbuf;
					this._highwater = this._length;
				}
			}
		}

		[TestCase( 3 )]
		private void TestCapacity()
		{
			Test.OK( this.Length == 0 );
			this.Length = 50;
			Test.OK( this.Length == 50 );
			this.MaximumCapacity = this.Length;
			bool gotexception = false;
			try { this.Length = this.MaximumCapacity + 1; }
			catch ( IOException ) { gotexception = true; }
			Test.OK( gotexception );
		}

		public override long Length
		{
			get 
			{
				return this._length;
			}

			set 
			{
				int		length;
				int		capacity;
				int		n;

				if ( value > this._maximumCapacity )
					throw new IOException( "Cannot set length of MemoryBuffer to more than " + this._maximumCapacity + " bytes." );
				length = checked( (int) value );
				if ( length > this.Capacity )
				{
					// Doubles the current buffer, or takes the requested length if that is larger;
					// e.g. 8192 asked for 20000 gives 20000, which Capacity rounds to 24576.
					capacity = this._buffer.Length << 1;
					if ( length > capacity )
						capacity = length;
					this.Capacity = capacity;
				}
				// Clears stale bytes from the old length up to _highwater, so newly exposed bytes
				// read as zero.
				for ( n = this._length ; n < this._highwater ; ++ n )
					this._buffer[n] = 0;
				if ( length > this._highwater )
					this._highwater = length;
				this._length = length;
			}
		}

		[TestCase( 3 )]
		private void TestLength()
		{
			Test.OK( this.Length == 0 );
			this.Length = 50;
			Test.OK( this.Length == 50 );
			this.MaximumCapacity = this.Length;
			bool gotexception = false;
			try { this.Length = this.MaximumCapacity + 1; }
			catch ( IOException ) { gotexception = true; }
			Test.OK( gotexception );
		}

		public override void Read( long position, byte[] buffer, int offset, int count )
		{
			// Only bytes inside the logical length can be read, even if the array is larger.
			if ( position < 0 || position + count > this._length )
				throw new IOException( "Read position falls outside bounds of buffer." );
			if ( offset < 0 || offset > buffer.Length )
				throw new ArgumentException( "Invalid buffer offset.", "offset" );
			if ( count < 0 || offset + count > buffer.Length )
				throw new ArgumentException( "Invalid byte count.", "count" );
			Array.Copy( this._buffer, checked( (int) position ), buffer, offset, count );
		}

		public override bool IsReadOnly
		{
			get 
			{
				return false;
			}
		}

		public override void Write( long position, byte[] buffer, int offset, int count )
		{
			// The position may equal _length to append, but may not leave a gap past it.
			if ( position < 0 || position > this._length )
				throw new IOException( "Write position falls outside bounds of buffer." );
			if ( position + count > this._length )
				this.Length = checked( position + count );
			Array.Copy( buffer, offset, _buffer, checked( (int) position ), count );
		}

		public override string ToString()
		{
			return this.ToString( Encoding.Default );
		}

		/// <summary>
		/// Decodes only the first _length bytes, ignoring spare capacity.
		/// </summary>
		public string ToString( Encoding charset )
		{
			return charset.GetString( this._buffer, 0, this._length );
		}
	}
}
