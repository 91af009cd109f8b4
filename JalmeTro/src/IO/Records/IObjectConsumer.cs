namespace JalmeTro.IO.Records {
	/// <summary>
	/// A sink of objects: opened once, written any number of times, then closed.
	/// </summary>
	public interface IObjectConsumer {
		void Open();
		void Write(object obj);
		void Close();
	}
}
