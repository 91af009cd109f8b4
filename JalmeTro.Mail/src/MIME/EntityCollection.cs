using System;
using System.Collections;
using JalmeTro.Testing;

namespace JalmeTro.Mail.MIME {
	/// <summary>A collection of MIME entities.</summary>
	/// <seealso cref="Entity"/>
	public class EntityCollection: IList, IDisposable {
		/// <summary>
		/// The collection either creates its own list or forwards everything to the caller's list.
		/// Dispose disposes every entity in that list and then clears it.
		/// </summary>
		private readonly IList _impl;
		private bool _isDisposed;
		
		/// <summary>Constructs and initializes an empty entity collection.
		/// </summary>
		public EntityCollection() {
			_impl = new ArrayList();
		}
		/// <summary>
		/// Constructs and initializes an entity collection that is using the specified
		/// <paramref name="impl">implementing instance</paramref>.
		/// </summary>
		/// <param name="impl">Implementing instance.</param>
		public EntityCollection(IList impl) {
			_impl = impl;
		}

		/// <summary>The number of entities in the collection.</summary>
		public int Count {
			get {
				NotIfDisposed();

				return _impl.Count;
			}
		}
        /// <summary>Returns the index within the collection of the specified entity.</summary>
		/// <param name="obj">Looked-for entity.</param>
		public int IndexOf(Entity obj) {
			NotIfDisposed();

			return _impl.IndexOf(obj);
		}
		/// <summary>Allows the entities in the collection to be accessed using array 
		/// notation.</summary>
		public Entity this[int index] {
			get {
				NotIfDisposed();

				return (Entity)_impl[index];
			}
			set {
				// Assigning at index == Count appends through Insert. Any other index goes to
				// UpdateAt, which disposes the entity being replaced.
				if(index == Count)
					Insert(Count, value);
				else
					UpdateAt(index, value);
			}
		}
		/// <summary>Replaces the entity at a specified location.</summary>
		/// <param name="index">Position of the entity to be updated.</param>
		/// <param name="value">New entity.</param>
		/// <remarks>This method calls <see cref="IDisposable.Dispose"> 
		/// Dispose</see> on the current value.</remarks>
		protected virtual void UpdateAt(int index, Entity value) {
			NotIfDisposed();

			// The index != Count test keeps the indexer getter from reading past the end when a
			// subclass calls this method directly. A null slot is overwritten without a Dispose
			// call.
			if(index != Count && this[index] != null)
				this[index].Dispose();
			_impl[index] = value;
		}

		/// <summary>Removes all entities.</summary>
		/// <remarks>This method calls <see cref="IDisposable.Dispose"> 
		/// Dispose</see> on each entity it removes.</remarks>
		public void Clear() {
			NotIfDisposed();

			// Count is read once because slots are nulled as the loop runs. Each non-null entity
			// is disposed and its slot cleared before the list itself is emptied.
			for(int i = 0, cnt = Count; i < cnt; i++) {
				if(_impl[i] != null) {
					this[i].Dispose();
					_impl[i] = null;
				}
			}
			_impl.Clear();
		}

		/// <summary>Inserts the specified MIME entity at a specified index.</summary>
		/// <param name="index">Position at which to insert the entityt.</param>
		/// <param name="bodyPart">Entity to insert.</param>
		/// <remarks>Use this method instead of the <see cref="Add"/> method to 
		/// add an entity to the collection.</remarks>
		public virtual void Insert(int index, Entity bodyPart) {
			NotIfDisposed();

			_impl.Insert(index, bodyPart);
		}

		/// <summary>Removes the entity at the specified index.</summary>
		/// <param name="index">Position at which to remove the entity.</param>
		public virtual void RemoveAt(int index) {
			NotIfDisposed();

			_impl.RemoveAt(index);
		}

		/// <summary>Enumerator for traversing the content.</summary>
		public IEnumerator GetEnumerator() {
			NotIfDisposed();

			return _impl.GetEnumerator();
		}

		/// <summary>Appends the specified entity to the collection.</summary>
		/// <param name="bodyPart">Entity to add.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "bodyPart is allowed to be null.")]
		public int Add(Entity bodyPart) {
			NotIfDisposed();

			// Appending goes through the virtual Insert, so a subclass override of Insert sees
			// every Add.
			int index = Count;
			Insert(index, bodyPart);
			return index;
		}
		[TestCase]
		void TestAdd() {
			Add(new Entity());
			Test.OK(Count == 1);
		}

		/// <summary>Removes the specified entity from the collection.</summary>
		/// <param name="bodyPart">Entity to be removed.</param>
		/// <remarks>This method calls <see cref="IDisposable.Dispose"> 
		/// Dispose</see> on the removed entity.</remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "bodyPart is allowed to be null.")]
		public void Remove(Entity bodyPart) {
			NotIfDisposed();

			// Removing an entity that is not in the collection does nothing.
			int index = IndexOf(bodyPart);
			if(index >= 0)
				RemoveAt(index);
		}
		[TestCase(2)]
		void TestRemove() {
			using(Entity a = new Entity()) {
				using(Entity b = new Entity()) {
					Add(a);
					Add(b);
					Remove(a);
					Test.OK(Count == 1);
					Test.OK(this[0] == b);
				}
			}
		}
		/// <summary>Copies all entities from the specified EntityList to this 
		/// EntityList.</summary>
		/// <param name="entityList">Entity list to copy from.</param>
		/// <remarks>This method calls <see cref="IDisposable.Dispose"> 
		/// Dispose</see> on any entity it removes.</remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "entityList is allowed to be null.")]
		public void CopyFrom(EntityCollection entityList) {
			NotIfDisposed();

			// Without this check, the loop below would empty the source before it is read, leaving
			// both collections empty.
			if(entityList == this)
				return;
			// Entities are removed from the end. The using block disposes each one after RemoveAt
			// has taken it out of the list.
			while(Count > 0) {
				using(this[Count - 1])
					RemoveAt(Count - 1);
			}
			// The same entity instances are added, not copies. Disposing the source collection
			// would also dispose the entities now held here.
			foreach(Entity e in entityList)
				Add(e);
		}

		#region ICollection Members
		void ICollection.CopyTo(Array array, int index) {
			NotIfDisposed();

			_impl.CopyTo(array, index);
		}

		bool ICollection.IsSynchronized {
			get {
				NotIfDisposed();

				return _impl.IsSynchronized;
			}
		}

		object ICollection.SyncRoot {
			get {
				NotIfDisposed();

				return _impl.SyncRoot;
			}
		}
		#endregion

		#region IList Members
		object IList.this[int index] {
			get {
				return this[index];
			}
			set {
				// A value that is not an Entity throws InvalidCastException here.
				this[index] = (Entity)value;
			}
		}

		int IList.Add(object obj) {
			// Count performs the disposed check that this explicit member does not make itself.
			int index = Count;
			Insert(index, (Entity)obj);
			return index;
		}

		bool IList.Contains(object obj) {
			NotIfDisposed();

			return _impl.Contains(obj);
		}

		bool IList.IsFixedSize {
			get {
				NotIfDisposed();

				return _impl.IsFixedSize;
			}
		}

		bool IList.IsReadOnly {
			get {
				NotIfDisposed();

				return _impl.IsReadOnly;
			}
		}

		int IList.IndexOf(object obj) {
			NotIfDisposed();

			// The as-cast differs from obj only for a non-null object that is not an Entity. Such
			// an object gets -1 instead of an exception, and null is still looked up.
			Entity entity = obj as Entity;
			if(entity != obj)
				return -1;
			return IndexOf(entity);
		}

		void IList.Insert(int index, object obj) {
			Insert(index, (Entity)obj);
		}

		void IList.Remove(object bodyPart) {
			Entity entity = bodyPart as Entity;
			// Objects that are not entities are ignored rather than rejected.
			if(entity == bodyPart)
				Remove(entity);
		}
		#endregion

		private void NotIfDisposed() {
			if(_isDisposed) {
				throw new System.ObjectDisposedException(this.ToString());
			}
		}

		#region IDisposable Implementation
		/// <summary>Releases all resources used by this <see 
		/// cref="EntityCollection"/>.</summary>
		/// <remarks>This calls <see cref="IDisposable.Dispose"/> on all of
		/// the <see cref="Entity">entity</see> items, and then clears the 
		/// underlying list.</remarks>
		public void Dispose() {
			if(!_isDisposed) {
				// The finally block marks the collection disposed and empties the list even if an
				// entity's Dispose throws. Entities after the failing one are then not disposed.
				try {
					foreach(Entity e in this._impl) {
						if(e != null)
							e.Dispose();
					}
				}
				finally {
					System.GC.SuppressFinalize(this);
					this._isDisposed = true;
					this._impl.Clear();
				}
			}
		}

		/// <summary>Releases all resources used by this <see 
		/// cref="EntityCollection"/>.</summary>
		~EntityCollection() {
			Dispose();
		}
		#endregion
	}
}
