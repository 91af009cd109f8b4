namespace JalmeTro.Util {
	//
	// Base range: an offset and a length.  A range can be copied from a
	// peer without concern for the peer's underlying implementation.
	//
	public abstract class BaseRange {
		protected BaseRange() {
		}

		protected BaseRange(int offset, int length) {
			_offset = offset;
			_length = length;
		}

		public int Base {
			get { return Offset; }
			set { Offset = value; }
		}

		protected virtual int Offset {
			get { return _offset; }
			set { _offset = value; }
		}

		public virtual int Length {
			get { return _length; }
			set { _length = value; }
		}

		public int End {
			// End is exclusive. Offset 10 and length 5 give End 15.
			get { return Offset + Length; }
		}

		public void CopyFrom(BaseRange peer)
		{
			// Going through the virtual properties lets subclasses observe the reads on the peer
			// and the writes on this range.
			Offset = peer.Offset;
			Length = peer.Length;
		}

		private int _offset;
		private int _length;
	}
}
