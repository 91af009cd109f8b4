using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JalmeTro.Util {
	/// <summary>
	/// A non-leaking event implementation.
	/// </summary>
	/// <remarks>
	/// As the name implies, this uses weak pointers to store event addresses. The advantage of doing this
	/// is that it allows the event broadcaster to be garbage collected when no other objects reference
	/// it. This can reduce object pollution in complex scenarios.
	/// </remarks>
	public struct WeakEvent {
		/// <summary>
		/// Null means no handlers; the array is never left empty, because removing or reaping the
		/// last entry sets it back to null.
		/// </summary>
		private WeakReference[] weakRefs;

		/// <summary>
		/// Holds each added delegate for as long as its target lives, so the weak entries above
		/// only die together with their subscriber.
		/// </summary>
		private static readonly ConditionalWeakTable<object, List<EventHandler>> liveHandlers = new ConditionalWeakTable<object, List<EventHandler>>();
		private static readonly object staticOwner = new object();

		private static void KeepAlive(EventHandler handler) {
			List<EventHandler> list = liveHandlers.GetOrCreateValue(handler.Target ?? staticOwner);
			lock (list) list.Add(handler);
		}

		private static void Release(EventHandler handler) {
			List<EventHandler> list;
			if (liveHandlers.TryGetValue(handler.Target ?? staticOwner, out list)) {
				lock (list) {
					int i = list.FindIndex(d => ReferenceEquals(d, handler));
					if (i >= 0)
						list.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Add an EventHandler to the collection of EventHandler.
		/// </summary>
		/// <param name="handler"></param>
		public void AddHandler(EventHandler handler) {
			if (handler == null)
				return;

			KeepAlive(handler);

			if (weakRefs == null) {
				weakRefs = new WeakReference[]{ new WeakReference(handler) };
				return;
			} else { // insert element at end of list to preserve invocation order
				bool reap = false;
				// Works on a local snapshot so a concurrent swap of the field cannot change the
				// array while it is being copied.
				WeakReference[] weakRefs = this.weakRefs;
				
				// check for dead targets, so we can kill on insert
				WeakReference[] newWeakRefs = new WeakReference[weakRefs.Length + 1];
				int i = 0;

				foreach (WeakReference wr in weakRefs) {
					// A dead entry is still copied here; Reap removes it afterwards, once the new
					// array has been published.
					if (!(wr.Target is EventHandler)) // target is dead
						reap = true; // set for reaping later

					newWeakRefs[i++] = wr;
				}

				// finally, add ourselves as last-firing delegate
				newWeakRefs[i++] = new WeakReference(handler);

				// assignment operator is atomic, no locking is necessary
				this.weakRefs = newWeakRefs;

				// reap after changed value had been assigned
				if (reap)
					Reap();
			}
		}

		/// <summary>
		/// Remove the first match of given object in the EventHandler list. If no match, then nothing is done.
		/// </summary>
		/// <param name="handler"></param>
		public void RemoveHandler(EventHandler handler) {
			// nothing to do, return
			if (handler == null || this.weakRefs == null)
				return;

			WeakReference[] weakRefs = this.weakRefs;
			bool reap = false;
			int index = -1;

			// scan for required handler, beginning at end of list so recent additions don't disrupt order
			for (int i = weakRefs.Length - 1; i >= 0; i--) {
				EventHandler eh = weakRefs[i].Target as EventHandler;
				if (eh == null) // target is dead!
					reap = true;
				else if (handler == eh) { // found our match!
					Release(eh);
					index = i;
					break;
				}
			}

			// When no match is found the array stays untouched, though any dead entries seen
			// during the scan are still reaped.
			if (index >= 0) {
				// removing the object that's at position index
				// removing last weakref, we had better set collection to null! in theory,
				// .Length can never actually be zero, but checking it here can't hurt.
				if (weakRefs.Length == 1 && index == 0) {
					this.weakRefs = null;
				} else {
					// otherwise, set new array as current array
					WeakReference[] newWeakRefs = new WeakReference[weakRefs.Length - 1];

					// n walks the old array and j the new one; j stays one behind n once the
					// removed index has been passed.
					for (int n = 0, j = 0, k = weakRefs.Length; n < k; n++) {
						if (n != index) // not the object to remove
							newWeakRefs[j++] = weakRefs[n];		// copy to new array
					}

					this.weakRefs = newWeakRefs;
				}
			}

			// we may still need to reap, should only happen once
			if (reap)
				Reap();

			return;
		}

		#region Event method

		public void Raise(object sender, EventArgs e) {
			// only continue if it is non-null
			if (weakRefs != null) {
				WeakReference[] weakRefs = this.weakRefs;
				bool reap = false;

				// Iterating a snapshot lets handlers add or remove handlers mid-raise without
				// changing who is called this time.
				foreach (WeakReference wr in weakRefs) {
					EventHandler h = wr.Target as EventHandler;
					if (h != null) {
						// An exception from a handler stops the loop, so later handlers are
						// skipped and reaping does not happen.
						h(sender, e);
					} else { // hm... wr must be dead
						reap = true;
					}
				}

				// reap after invoking all callbacks, since reaping alters the list
				if (reap)
					Reap();
			}
		}

		#endregion

		public void Reap() {
			// only continue if it is non-null
			if (weakRefs != null) {
				WeakReference[] weakRefs = this.weakRefs;
				bool hasDead = false;

				// quick scan to not realloc list iff there are no dead collectible
				foreach (WeakReference w in weakRefs) {
					if (!(w.Target is EventHandler)) { // dead! so rebuild
						hasDead = true;
						break;
					}
				}

				if (!hasDead)
					return; // no need to rebuild

				{
					int newCount = 0;
					// Sized for the worst case, then trimmed to newCount; for example, 5 entries
					// with 2 dead gives a final array of 3.
					WeakReference[] copied = new WeakReference[weakRefs.Length];
					foreach (WeakReference wr in weakRefs) {
						if (wr.Target is EventHandler) // not dead!
							copied[newCount++] = wr;
					}

					// no live collectible, eventobj is now dead
					if (newCount == 0) {
						this.weakRefs = null;
						return;
					}

					WeakReference[] newWeakRefs = new WeakReference[newCount];
					for (int i = 0; i < newCount; i++) {
						newWeakRefs[i] = copied[i];
					}

					this.weakRefs = newWeakRefs;
				}
			}
		}
	}
}
