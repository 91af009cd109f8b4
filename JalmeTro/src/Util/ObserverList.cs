using System;
using System.Collections;

namespace JalmeTro.Util {
	/// <summary>
	/// The observers of one model, told of each change in the order they were added.
	/// </summary>
	public class ObserverList {
		private ArrayList observers = new ArrayList();

		public void Add(IObserver observer) {
			lock (observers)
				observers.Add(observer);
		}

		/// <summary>
		/// Removes the first entry of the observer; an observer added twice stays once.
		/// </summary>
		public void Remove(IObserver observer) {
			lock (observers)
				observers.Remove(observer);
		}

		/// <summary>
		/// Works on a copy, so an observer may add or remove observers while it is told.
		/// </summary>
		public void SignalChange(IObservable model, EventArgs e) {
			IObserver[] snapshot;
			lock (observers)
				snapshot = (IObserver[]) observers.ToArray(typeof(IObserver));

			foreach (IObserver observer in snapshot)
				observer.ModelChanged(model, e);
		}
	}
}
