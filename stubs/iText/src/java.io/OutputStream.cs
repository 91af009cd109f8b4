// Stands in for java.io.OutputStream of the J# class library: the byte sink the iText writer and the
// tax printers write to. Java bytes are signed, so the callers hand over sbyte[]; the bytes go to a .NET Stream.
using System;
using System.IO;

namespace java.io
{
	public abstract class OutputStream
	{
		internal readonly Stream stream;

		internal OutputStream(Stream stream) {
			this.stream = stream;
		}

		public void write(sbyte[] b) {
			byte[] bytes = new byte[b.Length];
			Buffer.BlockCopy(b, 0, bytes, 0, b.Length);
			stream.Write(bytes, 0, bytes.Length);
		}

		public void flush() {
			stream.Flush();
		}

		public void close() {
			stream.Close();
		}
	}
}
