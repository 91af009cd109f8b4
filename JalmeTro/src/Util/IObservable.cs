namespace JalmeTro.Util {
	/// <summary>
	/// A model that tells its observers when it changes.
	/// </summary>
	public interface IObservable {
		void AddObserver(IObserver observer);
		void RemoveObserver(IObserver observer);
	}
}
