/*
 * Holds an ordered list of Email values in an ArrayList, parses comma-separated address headers
 * into it, writes it back out as header text, and orders two lists against each other. After
 * construction, every change made through Add, Clear, CopyFrom, the indexers and the IList members
 * goes through the virtual Insert, UpdateAt and RemoveAt, so a subclass overriding those three
 * sees each change. Both parse methods clear the list first and keep a saved lexer state. On any
 * failure, including an exception, they clear the list again and rewind the lexer to that state.
 * Comparison goes element by element, then by count.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections;
using JalmeTro.Testing;
using JalmeTro.Mail.RFC822;

namespace JalmeTro.Mail
{
	public class EmailCollection : IList, ICollection, IEnumerable, IComparable
	{
		/// <summary>
		/// Stores Email references; typed reads cast them back to Email.
		/// </summary>
		private readonly ArrayList	_impl;

		public EmailCollection() : this( (Email[]) null )
		{
		}

		/// <summary>
		/// A null array gives an empty list; entries, null ones included, are stored in order
		/// directly in the ArrayList without passing through Insert.
		/// </summary>
		public EmailCollection( params Email[] emails )
		{
			int		n;

			this._impl = new ArrayList( ( emails == null ) ? 0 : emails.Length );
			if ( emails == null )
				return;
			for ( n = 0 ; n < emails.Length ; ++ n )
				_impl.Add( emails[n] );
		}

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

		public void CopyTo( Array array, int index )
		{
			this._impl.CopyTo( array, index );
		}

		public Email this[int index]
		{
			get
			{
				return (Email) this._impl[ index ];
			}
			set
			{
				// Assigning at index Count appends, so list[list.Count] = e grows the list by one;
				// any other index goes to UpdateAt, where ArrayList throws if the index is out of
				// range.
				if ( index == this.Count )
					this.Insert( this.Count, value );	// Append
				else
					this.UpdateAt( index, value );
			}
		}

		public virtual void Insert( int index, Email value )
		{
			this._impl.Insert( index, value );
		}

		// IList

		public virtual void RemoveAt( int index )
		{
			this._impl.RemoveAt( index );
		}

		protected virtual void UpdateAt( int index, Email value )
		{
			this._impl[ index ] = value;
		}

		/// <summary>
		/// Returns the index the item landed at, which is the count before the insert, e.g. 0 on an
		/// empty list.
		/// </summary>
		public int Add( Email obj )
		{
			int		_new;

			_new = this.Count;
			this.Insert( _new, obj );
			return _new;
		}

		[TestCase]
		private void TestAdd()
		{
			Test.OK( this.Add( new Email() ) == 0 );
		}

		public void Clear()
		{
			// Removes from the end one item at a time so each removal passes through the virtual
			// RemoveAt.
			while ( this.Count != 0 )
				this.RemoveAt( this.Count - 1 );
		}

		/// <summary>
		/// The collection is cleared first; an element that is not an Email throws
		/// InvalidCastException and leaves the items copied before it in place.
		/// </summary>
		public void CopyFrom( System.Collections.ICollection collection )
		{
			this.Clear();
			foreach ( object o in collection )
				this.Add( (Email) o );
		}

		public void CopyFrom( Email[] array )
		{
			this.Clear();
			foreach ( Email e in array )
				this.Add( e );
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}
			// Routes through the typed indexer, so the append-at-Count rule also holds for IList
			// callers.
			set
			{
				this[index] = (Email) value;
			}
		}

		bool System.Collections.IList.Contains( object obj )
		{
			return this._impl.Contains( obj );
		}

		int System.Collections.IList.IndexOf( object obj )
		{
			return this._impl.IndexOf( obj );
		}

		int System.Collections.IList.Add( object obj )
		{
			return this.Add( (Email) obj );
		}

		void System.Collections.IList.Insert( int index, object obj )
		{
			this.Insert( index, (Email) obj );
		}

		bool System.Collections.IList.IsFixedSize
		{
			get
			{
				return this._impl.IsFixedSize;
			}
		}

		bool System.Collections.IList.IsReadOnly
		{
			get
			{
				return this._impl.IsReadOnly;
			}
		}

		/// <summary>
		/// Removes only the first item that ArrayList equality matches; an absent item is ignored.
		/// </summary>
		void System.Collections.IList.Remove( object obj )
		{
			int		index;

			index = this._impl.IndexOf( obj );
			if ( index >= 0 )
				this.RemoveAt( index );
		}

		// ICollection

		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return this._impl.IsSynchronized;
			}
		}

		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return this._impl.SyncRoot;
			}
		}

		// Mine

		public override string ToString()
		{
			return this.Deparse();
		}

		public string Deparse()
		{
			StringWriter		sw;

			// Reserves about 40 characters per address and formats with the invariant culture.
			sw = new StringWriter( new StringBuilder( this.Count * 40 ), CultureInfo.InvariantCulture );
			this.Deparse( sw );
			return sw.ToString();
		}

		public void Deparse( TextWriter writer )
		{
			this.Deparse( new FieldWriter( writer ) );
		}

		/// <summary>
		/// Writes a comma token between addresses and none after the last, e.g. three addresses
		/// give a , b , c; an empty list writes nothing.
		/// </summary>
		public void Deparse( FieldWriter writer )
		{
			int		n;

			if ( this.Count < 1 )
				return;
			n = 0;
			while ( true )
			{
				this[n++].Deparse( writer );
				if ( n >= this.Count )
					break;
				writer.WriteSpecial( Tokens.Comma );
			}
		}

		public bool ParseFull( string data )
		{
			return this.ParseFull( new FieldLexer( data ), true );
		}

		/// <summary>
		/// Parse the value of a References: header
		/// </summary>
		public bool ParseReferences( FieldLexer lexer )
		{
			Email			email;
			bool			result;
			FieldLexer.State	state;

			this.Clear();
			result = false;
			// Each entry must be an addr-spec in angle brackets; the do-while requires at least
			// one before End is tested.
			state = lexer.Save();
			try
			{
				do
				{
					email = new Email();
					if ( !lexer.Expect( Tokens.LeftAngle ) )
						return result = false;
					if ( !email.ParseAddressSpec( lexer, false ) )
						return result = false;
					if ( !lexer.Expect( Tokens.RightAngle ) )
						return result = false;
					this.Add( email );
				} while ( !lexer.Expect( Tokens.End ) );
				return result = true;
			}
			finally
			{
				// result is still false here on an early return or an exception, so a partial list
				// is never left behind.
				if ( !result )
				{
					this.Clear();
					state.Restore( lexer );
				}
			}
		}

		/// <summary>
		/// Parse according to RFC-2822 to, cc
		/// </summary>
		public bool ParseFull( FieldLexer lexer, bool expectEnd )
		{
			Email				address;
			bool				result;
			FieldLexer.State	state;

			this.Clear();
			result = false;
			state = lexer.Save();
			try
			{
				// Skips leading commas; reaching End first succeeds with an empty list, as in
				// ParseFull("").
				while ( lexer.Expect( Tokens.Comma | Tokens.End ) )
					if ( lexer.Token == Tokens.End )
						return result = true;
				while ( true )
				{
					address = new Email();
					if ( !address.ParseFull( lexer, false ) )
						return result = false;
					this.Add( address );
					// An address not followed by a comma ends the list.
					if ( !lexer.Expect( Tokens.Comma ) )
						break;
					// Runs of commas such as "a,,b" are skipped, and a trailing comma as in "a,"
					// reaches End and succeeds.
					while ( lexer.Expect( Tokens.Comma | Tokens.End ) )
						if ( lexer.Token == Tokens.End )
							return result = true;
				}
				// With expectEnd false the lexer is left after the last address so the caller can
				// parse what follows.
				if ( expectEnd && !lexer.Expect( Tokens.End ) )
					return result = false;
				return result = true;
			}
			finally
			{
				if ( !result )
				{
					this.Clear();
					state.Restore( lexer );
				}
			}
		}

		[TestCase( 6 )]
		private void _TestParseFull()
		{
			Test.OK( ParseFull( "" ) );
			Test.Eq( 0, this.Count );
			Test.OK( ParseFull( "test@example.com" ) );
			Test.Eq( 1, this.Count );
			Test.OK( ParseFull( "alice@mail.example, bob@mail.example (Bob Sample), <carol@mail.example>" ) );
			Test.Eq( 3, this.Count );
		}

		// IComparable

		public int CompareTo( object obj )
		{
			// An argument that is not an EmailCollection becomes null through "as", so this
			// instance compares greater (1); case is ignored under the current culture.
			return Compare( this, obj as EmailCollection, true, CultureInfo.CurrentCulture );
		}

		public int CompareTo( object obj, bool ignoreCase, CultureInfo culture )
		{
			return Compare( this, obj as EmailCollection, ignoreCase, culture );
		}

		public static int Compare( EmailCollection collection1, EmailCollection collection2 )
		{
			return Compare( collection1, collection2, true, CultureInfo.CurrentCulture );
		}

		public static int Compare( EmailCollection collection1,  EmailCollection collection2, bool ignoreCase, CultureInfo culture )
		{
			int		i;
			int		count;
			int		diff;

			// Null sorts before any list; the first unequal pair of addresses decides; otherwise
			// the shorter list is first, e.g. [a,b] against [a] gives 1.
			if ( object.ReferenceEquals( collection1, collection2 ) )
				return 0;
			if ( object.ReferenceEquals( collection1, null ) )
				return -1;
			if ( object.ReferenceEquals( collection2, null ) )
				return 1;

			diff = 0;
			count = Math.Min( collection1.Count, collection2.Count );
			for ( i = 0 ; i < count ; ++i )
			{
				diff = Email.Compare(  collection1[i], collection2[i], ignoreCase, culture);
				if ( diff != 0 )
					return diff;
			}
			if ( collection1.Count < collection2.Count )
				diff = -1;
			else if ( collection1.Count > collection2.Count )
				diff = 1;
			return diff;
		}
	}
}
