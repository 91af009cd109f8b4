/*
 * Parses an access list of single addresses, prefix blocks and dash-separated spans, split on
 * spaces and commas, into an array of simple ranges, then answers whether an address falls in any
 * of them. Each simple range holds inclusive low and high address bytes, and membership compares
 * the address against both bounds byte by byte, most significant first.
 */
using System;
using System.Globalization;
using System.Net;
using JalmeTro.Testing;

namespace JalmeTro.Util
{
	//
	// A collection of subnets that defines an access policy.  Access Control
	// Lists (ACL's).  Separators: space, comma.  Range forms: dash,
	// slash.
	//
	public sealed class IPRange
	{
		//
		// Creation.
		//

		public static IPRange Parse(string text)
		{
			// A malformed token fails with the exception raised while parsing it; a null or empty
			// text gives a range that contains nothing.
			return new IPRange(text);
		}

		//
		// Operations.
		//

		// Returns true iff some range.Contains(address).
		// An empty range contains nothing.
		public bool Contains(IPAddress address)
		{
			// An IPv4 address gives 4 bytes and IPv6 gives 16; ranges of the other family never
			// match.
			byte[] addressBytes = address.GetAddressBytes();
			for (int i = 0; i < _rangeCount; ++i) {
				if (_ranges[i].Contains(addressBytes))
					return true;
			}
			return false;
		}

		//
		// Internals.
		//

		SimpleIPRange [] _ranges = new SimpleIPRange[5];
		int _rangeCount = 0;

		private IPRange(string text)
		{
			if (text == null)
				return;
			int chopStart = 0;
			// Each pass skips separators, then takes the run up to the next space or comma as one
			// token, so "a, b" yields "a" and "b".
			do {
				while (chopStart < text.Length &&
					(text[chopStart] == ' ' || text[chopStart] == ',')) ++chopStart;
				int begin = chopStart;
				while (chopStart < text.Length &&
					text[chopStart] != ' ' &&
					text[chopStart] != ',') ++chopStart;
				int end = chopStart;
				//
				// text[begin..end) a single IP address or range token.
				// Ignore empty tokens (",").
				if (end - begin != 0) {
					// Makes room before the store, so there is always a free slot at _rangeCount.
					Grow();
					_ranges[_rangeCount++] = SimpleIPRange.Parse(text.Substring(begin, end - begin));
				}
			} while (chopStart < text.Length);
		}

		private void Grow()
		{
			if (_rangeCount == _ranges.Length) {
				SimpleIPRange[] ranges = new SimpleIPRange[_ranges.Length * 2];
				for (int i = 0; i < _ranges.Length; ++i)
					ranges[i] = _ranges[i];
				_ranges = ranges;
			}
		}
	}

	//
	// SimpleIPRange.  Describes a single contigious range of addresses.
	//
	internal struct SimpleIPRange
	{
		//
		// Creation.
		//

		// Address = text | text/networkBits | lowAddress-highAddress
		public static SimpleIPRange Parse(string text)
		{
			// The first '-' or '/' decides the form; text with neither is a single address.
			for (int i = 0; i < text.Length; ++i) {
				switch (text[i]) {
				case '-':
					return new SimpleIPRange(IPAddress.Parse(text.Substring(0, i)),
											 IPAddress.Parse(text.Substring(i + 1, text.Length - i - 1)));
				case '/':
					return new SimpleIPRange(IPAddress.Parse(text.Substring(0, i)),
											 int.Parse(text.Substring(i + 1, text.Length - i - 1),
													   CultureInfo.InvariantCulture));
				}
			}
			IPAddress address = IPAddress.Parse(text);
			return new SimpleIPRange(address, address);
		}

		//
		// Internals.
		//

		byte [] _lowAddress;
		byte [] _highAddress;

		private SimpleIPRange(IPAddress address, int networkBits)
		{
			_lowAddress = address.GetAddressBytes();
			// Only prefix lengths above the address width are rejected here, so an IPv4 prefix of
			// 33 throws.
			if (networkBits > 8 * _lowAddress.Length) {
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
														   "Network mask bits must be between 0 and {0}.",
														   8 * _lowAddress.Length - 1));
			}
			_highAddress = new byte[_lowAddress.Length];
			//
			int i = 0;
			for (int e = networkBits / 8; i < e; ++i) {
				_highAddress[i] = _lowAddress[i];
			}
			int rem = networkBits & 7;
			if (rem != 0) {
				byte mask = (byte)(0xff >> rem);
				_lowAddress[i] &= (byte)~mask;
				_highAddress[i] = (byte)(_lowAddress[i] | mask);
				++i;
			}
			while (i < _lowAddress.Length) {
				_lowAddress[i] = 0;
				_highAddress[i] = 255;
				++i;
			}
		}

		private SimpleIPRange(IPAddress lowAddress, IPAddress highAddress)
		{
			_lowAddress = lowAddress.GetAddressBytes();
			_highAddress = highAddress.Equals(lowAddress) ? _lowAddress : highAddress.GetAddressBytes();
			if (lowAddress.AddressFamily != highAddress.AddressFamily ||
				_lowAddress.Length != _highAddress.Length) {
				throw new ArgumentException("Both low and high address must be of the same family.");
			}
		}

		public bool Contains(byte[] addressBytes)
		{
			// The length check comes first, since CompareByteArrays walks a's length and indexes b
			// with it.
			return addressBytes.Length == _lowAddress.Length &&
				CompareByteArrays(_lowAddress, addressBytes) <= 0 &&
				CompareByteArrays(addressBytes, _highAddress) <= 0;
		}

		private int CompareByteArrays(byte[] a, byte[] b)
		{
			int res = 0;
			for (int i = 0; i < a.Length && res == 0; ++i) {
				res = a[i] - b[i];
			}
			return res;
		}
	}

	internal sealed class IPRangeTest
	{
		/// <summary>
		/// Checks a single address, a /24 block and a mixed list, probing just inside and just
		/// outside each range's edges.
		/// </summary>
		[TestCase(18)]
		// 18 test cases.
		private void Exercise() {
			IPRange ipr = IPRange.Parse("127.0.0.1");
			Test.OK(!ipr.Contains(IPAddress.Parse("127.0.0.0")));
			Test.OK(ipr.Contains(IPAddress.Parse("127.0.0.1")));
			Test.OK(!ipr.Contains(IPAddress.Parse("127.0.0.2")));
			//
			ipr = IPRange.Parse("192.168.1.0/24");
			Test.OK(!ipr.Contains(IPAddress.Parse("192.168.0.255")));
			Test.OK(ipr.Contains(IPAddress.Parse("192.168.1.0")));
			Test.OK(ipr.Contains(IPAddress.Parse("192.168.1.255")));
			Test.OK(!ipr.Contains(IPAddress.Parse("192.168.2.0")));
			//
			ipr = IPRange.Parse("127.0.0.1, 192.168.128.0/19, 192.168.1.0-192.168.1.255");
			Test.OK(!ipr.Contains(IPAddress.Parse("127.0.0.0")));
			Test.OK(ipr.Contains(IPAddress.Parse("127.0.0.1")));
			Test.OK(!ipr.Contains(IPAddress.Parse("127.0.0.2")));
			Test.OK(!ipr.Contains(IPAddress.Parse("192.168.0.255")));
			Test.OK(ipr.Contains(IPAddress.Parse("192.168.1.0")));
			Test.OK(ipr.Contains(IPAddress.Parse("192.168.1.255")));
			Test.OK(!ipr.Contains(IPAddress.Parse("192.168.2.0")));
			Test.OK(!ipr.Contains(IPAddress.Parse("192.168.127.255")));
			Test.OK(ipr.Contains(IPAddress.Parse("192.168.128.0")));
			Test.OK(ipr.Contains(IPAddress.Parse("192.168.159.255")));
			Test.OK(!ipr.Contains(IPAddress.Parse("192.168.160.0")));
		}
	}
}
