namespace JalmeTro.Data
{
	/// <summary>
	/// Represents a search result that is composed of one or more query
	/// results batches split up into fixed sized groups (i.e. pages).
	/// </summary>
	public abstract class PagedSearch : ListSearch
	{
		public virtual int ResultsPerPage
		{
			get
			{
				return this._resultsPerPage;
			}

			set
			{
				// Avoid having a stale query.
				//
				this.Invalidate ();

				this._resultsPerPage = value;
			}
		}

		public virtual int PageNo
		{
			get
			{
				return this._pageNo;
			}

			set
			{
				// Avoid having a stale query.
				//
				this.Invalidate ();

				this._pageNo = value;
			}
		}

		// Called from the derived class to set the result count.
		//
		protected virtual void SetResultCount (int resultCount)
		{
			// Zero results, or no page size set, still give one page; rounds up, for example 25
			// results at 10 per page gives 3 pages.
			if (this.ResultsPerPage == 0 || resultCount < 1)
				this._pageCount = 1;
			else
				this._pageCount = (resultCount+this.ResultsPerPage-1) / this.ResultsPerPage;
		}

		public virtual int PageCount
		{
			get
			{
				// PageCount may run the search first, through EnsureValid.
				this.EnsureValid ();
				return this._pageCount;
			}
		}

		// Partial implementation of a PagedSearch.
		//
		protected PagedSearch ()
		{
		}

		private int _resultsPerPage;
		private int _pageNo;
		private int _pageCount;
	}
}
