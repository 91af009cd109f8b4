namespace JalmeTro.IO.Records {
	/// <summary>
	/// A source of objects: each Read advances to the next one, and returns false at the end.
	/// </summary>
	public interface IObjectProducer {
		bool Read();
		object Current { get; }
	}
}
