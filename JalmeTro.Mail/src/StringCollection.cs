using System.Collections;

namespace JalmeTro.Mail
{
	/// <summary>
	/// An ordered list of strings whose changes all go through Insert, RemoveAt and UpdateAt, so
	/// a subclass that overrides them sees every change.
	/// </summary>
	public class StringCollection : IEnumerable
	{
		private readonly ArrayList	_impl = new ArrayList();

		public int Count
		{
			get
			{
				return this._impl.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this._impl.GetEnumerator();
		}

		public string this[int index]
		{
			get
			{
				return (string) this._impl[ index ];
			}
			set
			{
				// Assigning at index Count appends.
				if ( index == this.Count )
					this.Insert( this.Count, value );
				else
					this.UpdateAt( index, value );
			}
		}

		public virtual void Insert( int index, string value )
		{
			this._impl.Insert( index, value );
		}

		public virtual void RemoveAt( int index )
		{
			this._impl.RemoveAt( index );
		}

		protected virtual void UpdateAt( int index, string value )
		{
			this._impl[ index ] = value;
		}

		public int Add( string value )
		{
			int		_new;

			_new = this.Count;
			this.Insert( _new, value );
			return _new;
		}

		public void Clear()
		{
			while ( this.Count != 0 )
				this.RemoveAt( this.Count - 1 );
		}

		public void CopyFrom( StringCollection collection )
		{
			this.Clear();
			foreach ( string s in collection )
				this.Add( s );
		}
	}
}
