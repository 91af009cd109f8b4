namespace JalmeTro.Mail.Algorithms {
	/// <summary>
	/// An inclusive range of byte values, First through Second; a single value has both the same.
	/// </summary>
	public struct BytePair {
		public readonly byte First;
		public readonly byte Second;

		public BytePair(byte value) {
			First = value;
			Second = value;
		}

		public BytePair(byte first, byte second) {
			First = first;
			Second = second;
		}
	}
}
