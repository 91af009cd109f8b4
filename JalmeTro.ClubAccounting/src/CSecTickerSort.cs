using System;
using System.Collections;

namespace JalmeTro.ClubAccounting{
	/// <summary>
	/// Compare isActive, ticker ascending, then shares descending
    /// </summary>
	public class CSecTickerSort: IComparer
	{
		private bool sort_by_active;
		public int Compare(object a, object b)
		{
			if(a is Security && b is Security)
			{
				Security left = (Security)a;
				Security right = (Security)b;

				// When enabled, active securities come before inactive ones ahead of any ticker
				// comparison.
				if(sort_by_active && (right.active != left.active))
				{
					if(left.active)
						return -1;
					else
						return 1;
				}
				// For equal tickers, more shares sort first; equal shares compare as equal.
				if(left.cse_symbol.Equals(right.cse_symbol))
				{
					if(left.shares > right.shares)
						return -1;
					else if(left.shares < right.shares)
						return 1;
					else
						return 0;
				}
				return left.cse_symbol.CompareTo(right.cse_symbol);
			}
			else 
				throw new ArgumentException("object is not a Security");
		}
		public CSecTickerSort(bool sort_by_active){
			this.sort_by_active = sort_by_active;
		}
		public CSecTickerSort(){
			sort_by_active = false;
		}
	}
}
