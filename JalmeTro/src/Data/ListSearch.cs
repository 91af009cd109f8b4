namespace JalmeTro.Data
{
	/// <summary>
	/// A search whose results are fetched on first use and fetched again after any change
	/// to its criteria.
	/// </summary>
	public abstract class ListSearch
	{
		private bool _valid;

		// Runs the query and stores its results.
		//
		protected abstract void Search ();

		// Called whenever a criterion changes, so the next read runs the query again.
		//
		protected void Invalidate ()
		{
			this._valid = false;
		}

		protected void EnsureValid ()
		{
			if (!this._valid)
			{
				this.Search ();
				this._valid = true;
			}
		}
	}
}
