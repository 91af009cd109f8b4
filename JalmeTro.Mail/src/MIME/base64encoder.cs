/*
 * Encodes bytes as Base64 text incrementally: a caller writes bytes into InBuffer, calls Transcode
 * as often as needed, then EOF, and the characters collect in OutBuffer. Between calls, count and
 * data hold a partial three-byte group and colNo holds the width of the current line. Because of
 * that, the way the input is split into chunks does not change the output.
 */
namespace JalmeTro.Mail.MIME {
    using System;
    using System.Text;
    using JalmeTro.Testing;
    public class Base64Encoder : Transcoder
    {
	public readonly Base64Alphabet
	Alphabet;

	private RingBuffer
	_inBuffer;

	private RingBuffer
	_outBuffer;

	private byte[]
	text = new byte[4];
	
	private byte
	colNo = 0;
	
	/// <summary>
	/// Bytes of the current group seen so far; between calls this is 0, 1 or 2.
	/// </summary>
	private int
	count = 0;
	
	/// <summary>
	/// The group being built, with the first byte in bits 16 to 23. Case 1 assigns instead of
	/// ORing, which clears the previous group's bits.
	/// </summary>
	private uint
	data = 0;

	// The minimal constructor.
	public Base64Encoder()
	{
		Alphabet = Base64Alphabet.Default;
		_inBuffer = new RingBuffer();
		_outBuffer = new RingBuffer(
			(int)(_inBuffer.Capacity / 1.4)
		);
	}

	// Constructor with an explicit alphabet.
	public Base64Encoder(Base64Alphabet alphabet)
	{
		Alphabet = alphabet;
		_inBuffer = new RingBuffer();
		_outBuffer = new RingBuffer(
			(int)(_inBuffer.Capacity / 1.4)
		);
	}

	public Base64Encoder(Base64Alphabet alphabet, int bufferSize)
	{
		Alphabet = alphabet;
		_inBuffer = new RingBuffer(bufferSize);
		_outBuffer = new RingBuffer(
			(int)(bufferSize / 1.4)
		);
	}

	public override RingBuffer InBuffer
	{
		get
		{
			return _inBuffer;
		}
	}
	
	public override RingBuffer OutBuffer
	{
		get
		{
			return _outBuffer;
		}
	}
	
	public override void Transcode()
	{
		int	N;
		byte	c;
		int	limit = InBuffer.Length;
		for (N = 0; N != limit; ++N)
		{
			c = InBuffer[N];
			switch (++count)
			{
				case 1:
					data = ((uint)c) << 16;
					break;
				case 2:
					data |= ((uint)c) << 8;
					break;
				case 3:
					data |= c;
					// Each character indexes the alphabet with six bits, from high to low. For
					// "DEF" (0x444546) the indices are 17, 4, 21 and 6, which give "REVG" with the
					// default alphabet, as the test expects.
					text[0] = Alphabet.Alphabet[(data & 0xFC0000) >> 18];
					text[1] = Alphabet.Alphabet[(data & 0x03F000) >> 12];
					text[2] = Alphabet.Alphabet[(data & 0x000FC0) >> 6];
					text[3] = Alphabet.Alphabet[(data & 0x00003F)];
					OutBuffer.Write(text, 0, 4);
					count = 0;
					colNo += 4;
					// Breaks the line before a group that would overrun LineLength. The tests
					// expect lines of 76 characters, which is 57 input bytes.
					if ((colNo + 4) > Alphabet.LineLength)
					{
						OutBuffer.Write(Alphabet.LineTerminator,
							0,
							Alphabet.LineTerminator.Length
						);
						colNo = 0;
					}
					break;
			} /* switch */
		} /* for */
		InBuffer.Discard();
	}
	
	public override void EOF()
	{
		Transcode();
		
		// If we didn't get a multiple of 24 bits' worth of data, we need
		// to put out a padding sequence for the Base64Encoder.
		if (count != 0)
		{
			text[0] = Alphabet.Alphabet[(data & 0xFC0000) >> 18];
			text[1] = Alphabet.Alphabet[(data & 0x03F000) >> 12];
			text[2] = Alphabet.Alphabet[(data & 0x000FC0) >> 6];
			text[3] = Alphabet.Alphabet[(data & 0x00003F)];
			
			// Pads over the missing characters: one leftover byte gives two pad characters, and
			// two bytes give one. For "A", data is 0x410000 and the indices 16, 16, 0, 0 give
			// "QQAA", whose last two become pads, giving "QQ==". The missing bytes read as zero
			// because case 1 cleared them.
			for (int N = 0; N < 3 - count; ++N)
				text[3-N] = Alphabet.Pad;
			
			OutBuffer.Write(text, 0, 4);
			
			count = 0;
			colNo += 4;
		}
		
		// Ends any partial line, so output that is not empty finishes with LineTerminator.
		if (colNo != 0)
		{
			OutBuffer.Write(Alphabet.LineTerminator, 0, Alphabet.LineTerminator.Length);
			colNo = 0;
		}
	}

	[TestCase(2)]
	static private void
	TestInstantiation()
	{
		Transcoder
		test = new Base64Encoder(Base64Alphabet.Default);
		Test.OK(test != null);
		
		test = new Base64Encoder(Base64Alphabet.Default);
		Test.OK(test != null);
	}

	[TestCase(5)]
	protected override void TestTranscode()
	{
		Stress("A");
		Test.OK(InBuffer.Length == 0, "InBuffer should be empty after EOF");
		Test.OK(OutBuffer.Equals(new RingBuffer("QQ==\r\n")));
		OutBuffer.Discard();
		
		Stress("BC");
		Test.OK(OutBuffer.Equals(new RingBuffer("QkM=\r\n")));
		OutBuffer.Discard();
		
		Stress("DEF");
		Test.OK(OutBuffer.Equals(new RingBuffer("REVG\r\n")));
		OutBuffer.Discard();
		
		Stress("Mary had a little lamb\nits fleece was white as snow\nand everywhere that Mary went\nthe lamb was sure to go\n");
		Test.OK(OutBuffer.Equals(new RingBuffer("TWFyeSBoYWQgYSBsaXR0bGUgbGFtYgppdHMgZmxlZWNlIHdhcyB3aGl0ZSBhcyBzbm93CmFuZCBl\r\ndmVyeXdoZXJlIHRoYXQgTWFyeSB3ZW50CnRoZSBsYW1iIHdhcyBzdXJlIHRvIGdvCg==\r\n")));
		OutBuffer.Discard();
	}

	static public string
	Encode(byte[] data)
	{
		Transcoder
		coder = new Base64Encoder();
		coder.InBuffer.Write(data);
		coder.EOF();
		return coder.OutBuffer.ToString();
	}

	[TestCase]
	static private void
	TestEncode()
	{
		string
		result = Base64Encoder.Encode(
			Encoding.ASCII.GetBytes(
				"Ring around the roses\nPocket full of posies\nAshes, ashes\nWe all fall down\n"
			)
		);
		
		Test.Log(result);
		Test.OK(result == "UmluZyBhcm91bmQgdGhlIHJvc2VzClBvY2tldCBmdWxsIG9mIHBvc2llcwpBc2hlcywgYXNoZXMK\r\nV2UgYWxsIGZhbGwgZG93bgo=\r\n");
	}
    }
}
