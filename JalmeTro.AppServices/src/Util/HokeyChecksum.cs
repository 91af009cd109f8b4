using System;
using System.Globalization;
using System.IO;

namespace JalmeTro.Util {
	/// <summary>
	/// A simple checksum of a file (Adler-32, as eight hex digits). It tells a damaged or cut-off
	/// download from a whole one; it is no proof against a forged file.
	/// </summary>
	public sealed class HokeyChecksum {
		private HokeyChecksum() { // static class
		}

		public static string Compute(string path) {
			uint a = 1, b = 0;
			byte[] buf = new byte[40 * 1024];
			int bytesRead;
			using (Stream stream = File.OpenRead(path)) {
				while ((bytesRead = stream.Read(buf, 0, buf.Length)) != 0) {
					for (int i = 0; i < bytesRead; i++) {
						a = (a + buf[i]) % 65521;
						b = (b + a) % 65521;
					}
				}
			}
			return ((b << 16) | a).ToString("x8", CultureInfo.InvariantCulture);
		}
	}
}
