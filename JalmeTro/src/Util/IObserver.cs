using System;

namespace JalmeTro.Util {
	/// <summary>
	/// Is told when an observed model changes.
	/// </summary>
	public interface IObserver {
		void ModelChanged(IObservable model, EventArgs e);
	}
}
