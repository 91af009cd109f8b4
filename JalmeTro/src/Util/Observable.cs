using System;
using System.ComponentModel;

namespace JalmeTro.Util{
	/// <summary>
	/// Observable is the default abstract class that may be derived from by classes that wish to export their
	/// observation mechanism in a simple way.
	/// </summary>
	public class Observable : Component, IObservable {
		ObserverList observerList;

		public Observable() {
		}

		public Observable(IContainer container) {
			// Container must not be null; adding the component ties its disposal to the container.
			container.Add(this);
		}

		public virtual void AddObserver(IObserver observer) {
			// The observer list is created lazily, so OnUpdated does nothing until the first
			// observer is added.
			if (observerList == null)
				observerList = new ObserverList();

			observerList.Add(observer);
		}

		public virtual void RemoveObserver(IObserver observer) {
			if (observerList != null)
				observerList.Remove(observer);
		}

		protected void OnUpdated() { // safety overload
			OnUpdated(EventArgs.Empty);
		}

		/// <summary>
		/// Overriding this without calling the base version stops observers from being notified.
		/// </summary>
		protected virtual void OnUpdated(EventArgs e) {
			if (observerList != null) {
				observerList.SignalChange(this, e);
			}
		} /* Updated */
	} /* Observable */
}
