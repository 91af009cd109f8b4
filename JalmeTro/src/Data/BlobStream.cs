namespace JalmeTro.Data
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.IO;
	using System.Globalization;

	using JalmeTro.Util;

	/// <summary>
	/// Provides a readable, writable stream across a Blob residing in an SQL database.
	/// </summary>
	public class BlobStream : Stream
	{
		public const int BufferSize40K = 40960;
		public const int BufferSize4K = 4096;

		private byte[] _buf;
		private int _len;
		private SqlCommand _cmd;
		private IDataReader _rdr;
		private long _pos;
		private int _col;

		public BlobStream(string tableName, string columnName, byte[] textPtr,
			SqlConnection connection, SqlTransaction transaction,
			int bufferSize)
		{
			// The write constructor also sets _buf; the read constructor does not, so CanWrite is
			// false for a reading stream.
			this._buf = new byte[bufferSize];
			// Every flush issues updatetext with a null offset and a delete length of 0, which
			// appends the data at the end of the field; the table and column names are formatted
			// straight into the SQL text.
			this._cmd = new SqlCommand(string.Format(
				CultureInfo.InvariantCulture,
					"updatetext {0}.{1} @txtptr null 0 @data",
					tableName, columnName), connection, transaction);
			// A text pointer is 16 bytes; it must be obtained beforehand, in the same transaction,
			// for the row being written.
			this._cmd.Parameters.Add("@txtptr", SqlDbType.Binary, 16).Value =
				textPtr;
			this._cmd.Parameters.Add("@data", SqlDbType.VarBinary);
		}

		public BlobStream(IDataReader rdr, int col)
		{
			this._rdr = rdr;
			this._col = col;
			this._pos = 0;
		}

		/// <summary>
		/// Writes entire contents of the Stream data to the database.
		/// </summary>
		/// <param name="stream">The Stream to write to the database.</param>
		/// <returns>The count of bytes written.</returns>
		public long WriteStream(Stream stream)
		{
			if (!this.CanWrite)
				throw new InvalidOperationException("This BlobStream instance is not writable.");

			long count = 0;
			int countRead;

			// Each read fills only the free tail of the buffer, so a full buffer is flushed before
			// the next read and a partial tail stays buffered until Flush or Close.
			while ((countRead = stream.Read(this._buf, this._len,
					this._buf.Length - this._len)) != 0)
			{
				count += countRead;
				this._len += countRead;
				if (this._len == this._buf.Length)
					this.Flush();
			}

			return count;
		}

		/// <summary>
		/// Overrides Stream.Write.
		/// </summary>
		/// <param name="buffer">The array of bytes to write to the database.</param>
		/// <param name="offset">The array index of the first byte to write.</param>
		/// <param name="count">The number of bytes to write (starting at the offset).</param>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the stream is not writable
		/// </exception>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || buffer.Length < offset)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || buffer.Length - offset < count)
				throw new ArgumentOutOfRangeException("count");
			if (!this.CanWrite)
				throw new InvalidOperationException("This BlobStream instance is not writable.");

			while (count != 0)
			{
				// Copies in chunks no larger than the free buffer space; for example, with a
				// 4096-byte buffer a 10000-byte write flushes twice and leaves 1808 bytes
				// buffered.
				int l = Math.Min(count, this._buf.Length - this._len);
				Array.Copy(buffer, offset, this._buf, this._len, l);
				this._len += l;
				offset += l;

				if (this._len == this._buf.Length)
					this.Flush();

				count -= l;
			}
		}

		/// <summary>
		/// Overrides Stream.Flush, writes the internal buffer to the database.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the stream is not writable.
		/// </exception>
		public override void Flush()
		{
			if (!this.CanWrite)
				throw new InvalidOperationException("This BlobStream instance is not writable.");

			if (this._len == 0)
				return;

			// A full buffer is sent as is; a partial one is copied to an exact-length array so
			// that no stale bytes past _len are written.
			if (this._len == this._buf.Length)
				this._cmd.Parameters["@data"].Value = this._buf;
			else
			{
				byte[] buf = new byte[this._len];
				Array.Copy(this._buf, 0, buf, 0, this._len);
				this._cmd.Parameters["@data"].Value = buf;
			}

			try
			{
				try
				{
					this._cmd.ExecuteNonQuery();
				}
				catch (SqlException x)
				{
					throw new IOException("Write to database image failed.", x);
				}

				// Cleared only after the write succeeds, so after a failure the buffered bytes
				// remain and a retry sends them again.
				this._len = 0;
			}
			finally
			{
				// Dropping the parameter reference between calls avoids holding on to the data
				// array.
				this._cmd.Parameters["@data"].Value = null;
			}
		}

		/// <summary>
		/// Overrides Stream.Close, flushing remaining buffered data.
		/// </summary>
		public override void Close()
		{
			if (this.CanWrite)
				this.Flush();
		}

		/// <summary>
		/// Overrides Stream.Read.
		/// </summary>
		/// <param name="buffer">The array of bytes to read from the database into.</param>
		/// <param name="offset">The index of the first byte to write to in the buffer.</param>
		/// <param name="count">The count of bytes to read.</param>
		/// <returns>The number of bytes actually read.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || buffer.Length < offset)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || buffer.Length - offset < count)
				throw new ArgumentOutOfRangeException("count");

			if (!this.CanRead)
				throw new InvalidOperationException("This BlobStream instance is not readable.");

			int ret;
			try
			{
				// GetBytes reads from the absolute field offset _pos, so setting Position changes
				// where the next read starts even though CanSeek is false; a return of 0 marks the
				// end of the field.
				ret = (int) this._rdr.GetBytes(this._col, this._pos,
					buffer, offset, count);
			}
			catch (SqlException x)
			{
				throw new IOException("Read from database image failed.", x);
			}

			// Only Read advances _pos; writes never move it.
			this._pos += ret;
			return ret;
		}

		/// <summary>
		/// Overrides Stream, Returns whether the stream can be read or not.
		/// </summary>
		public override bool CanRead
		{
			get { return this._rdr != null; }
		}

		/// <summary>
		/// Overrides Stream, returns whether the stream can be written to or not.
		/// </summary>
		public override bool CanWrite
		{
			get { return this._cmd != null && this._buf != null; }
		}

		/// <summary>
		/// Overrides Stream, implements getting and setting of the data current stream position.
		/// </summary>
		public override long Position
		{
			get { return this._pos; }
			set { this._pos = value; }
		}

		/// <summary>
		/// Overrides Stream, always returns false.
		/// </summary>
		public override bool CanSeek
		{
			get { return false; }
		}

		/// <summary>
		/// Overrides Stream, always returns NotSupported.
		/// </summary>
		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Overrides Stream, always returns NotSupported.
		/// </summary>
		/// <param name="offset">As in Stream.Seek</param>
		/// <param name="origin">As in Stream.Seek</param>
		/// <returns>As in Stream.Seek</returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Overrides Stream, always returns NotSupported.
		/// </summary>
		/// <param name="value">As in Stream.SetLength</param>
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
}
