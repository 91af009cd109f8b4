namespace JalmeTro.Data {
	/// <summary>
	/// Names the column a field of a BoundObject is bound to.
	/// </summary>
	public class FieldBinding {
		private readonly string _column;

		public FieldBinding(string column) {
			_column = column;
		}

		public string Column {
			get { return _column; }
		}
	}
}
