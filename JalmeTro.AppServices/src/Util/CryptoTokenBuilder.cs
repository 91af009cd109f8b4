using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace JalmeTro.Util {
	/// <summary>
	/// Builds a token from the factors added, in order, through a one-way hash (SHA-256), so that
	/// no factor can be read back from the token and any change of a factor changes it.
	/// </summary>
	public class CryptoTokenBuilder {
		private StringBuilder _factors = new StringBuilder();

		public void AddFactor(string factor) {
			// Each factor is closed by a NUL, so ("AB", "C") and ("A", "BC") differ.
			_factors.Append(factor).Append('\0');
		}

		/// <summary>
		/// The first ten bytes of the hash, as twenty upper-case hex digits.
		/// </summary>
		public string Token {
			get {
				byte[] hash;
				using (SHA256 sha = SHA256.Create()) {
					hash = sha.ComputeHash(Encoding.UTF8.GetBytes(_factors.ToString()));
				}
				StringBuilder token = new StringBuilder();
				for (int i = 0; i < 10; i++) {
					token.Append(hash[i].ToString("X2", CultureInfo.InvariantCulture));
				}
				return token.ToString();
			}
		}
	}
}
