namespace JalmeTro.Mail {
	/// <summary>A range of numbers, represented as a base <see cref="Base"/> and 
	/// a length <see cref="Length"/>.</summary>
	public struct LongRange {
		/// <summary>Lowest value in the range.</summary>
		public readonly long Base;
		/// <summary>Number of values in the range.</summary>
		public readonly long Length;
		/// <summary>
		/// End is one past the last value. For example, Base 10 and Length 5 cover 10 through 14
		/// and give End 15. Neither value is checked here.
		/// </summary>
		internal LongRange(long @base, long length) {
			Base = @base;
			Length = length;
		}
		/// <summary>Combination of <see cref="Base"/> and <see cref="Length"/>.
		/// </summary>
		public long End { get { return Base + Length; } }
	}
}
