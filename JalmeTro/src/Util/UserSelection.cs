/*
 * A set of selected objects that notifies its observers when its contents change. The HashSet and
 * the ObserverList are created only on the first Add or AddObserver, and every read path treats a
 * missing set as empty. Observers are signalled only when Add inserts a new element, when Remove
 * takes one out, or when Clear empties a non-empty set.
 */
using System;
using System.Collections;

using JalmeTro.Collections;

namespace JalmeTro.Util
{
	public class UserSelection : JalmeTro.Collections.ISet, IObservable {
		private HashSet selection;
		private ObserverList observers;

		public bool Add(object @object) {
			if (selection == null)
				selection = new HashSet();

			bool isNewElement = selection.Add(@object);

			// Adding an object that is already selected returns false and sends no notification.
			if (isNewElement)
				Updated( EventArgs.Empty );

			return isNewElement;
		}

		public bool Remove(object @object) {
			if (selection == null)
				return false;

			bool wasElement = selection.Remove( @object );

			if (wasElement)
				Updated( EventArgs.Empty );

			return wasElement;
		}

		public void Clear() {
			// Clearing an empty or never-used selection sends no notification.
			if (selection != null && selection.Count != 0) {
				selection.Clear();
				Updated( EventArgs.Empty );
			}
		}

		public bool Contains(object @object) {
			if (selection == null)
				return false;

			return selection.Contains( @object );
		}

		public int Count {
			get {
				if (selection == null)
					return 0;

				return selection.Count;
			}
		}

		/// <summary>
		/// When nothing was ever added, nothing is copied and the array is left unchanged.
		/// </summary>
		public void CopyTo(System.Array array, int index) {
			if (selection != null)
				selection.CopyTo(array, index);
		}

		bool
		ICollection.IsSynchronized {
			get { return false; }
		}

		/// <summary>
		/// The set itself serves as the lock object for callers that synchronize on SyncRoot.
		/// </summary>
		object
		ICollection.SyncRoot {
			get { return this; }
		}

		#region IObservable Members

		public void AddObserver(IObserver observer) {
			if (observers == null)
				observers = new ObserverList();

			observers.Add( observer );
		}

		public void RemoveObserver(IObserver observer) {
			if (observers != null)
				observers.Remove( observer );
		}

		private void Updated(EventArgs e) {
			if (observers != null)
				observers.SignalChange( this, e );
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Before the first Add there is no HashSet, so a shared empty enumerator stands in for it.
		/// </summary>
		public IEnumerator GetEnumerator() {
			if (selection == null)
				return EmptyEnumerator.Instance;

			return selection.GetEnumerator();
		}

		#endregion

		#region for null safety
		private class EmptyEnumerator : IEnumerator {
			private static EmptyEnumerator _Instance;
			public static EmptyEnumerator Instance {
				get {
					// Creation is not locked, so two threads may each build one. The enumerator
					// has no state, so any instance behaves the same.
					if (_Instance == null) {
						_Instance = new EmptyEnumerator();
					}

					return _Instance;
				}
			}

			private EmptyEnumerator() {
			}

			#region IEnumerator Members

			public void Reset() {
			}

			public object Current {
				// Returns null instead of throwing, although MoveNext never returns true.
				get { return null; }
			}

			public bool MoveNext() {
				return false;
			}

			#endregion
		} /* EmptyEnumerator */
		#endregion
	}
}
