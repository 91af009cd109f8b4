// Stands in for java.io.ByteArrayOutputStream of the J# class library: collects a generated PDF in memory.
using System;
using System.IO;

namespace java.io
{
	public class ByteArrayOutputStream : OutputStream
	{
		public ByteArrayOutputStream() : base(new MemoryStream()) {
		}

		/// <summary>
		/// The bytes written so far, as Java's signed bytes. Still readable after the PDF writer has
		/// closed the stream.
		/// </summary>
		public sbyte[] toByteArray() {
			byte[] bytes = ((MemoryStream)stream).ToArray();
			sbyte[] b = new sbyte[bytes.Length];
			Buffer.BlockCopy(bytes, 0, b, 0, bytes.Length);
			return b;
		}
	}
}
