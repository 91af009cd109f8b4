using System.Collections;

namespace JalmeTro.Data {
	/// <summary>
	/// An object whose fields are bound to the columns of a row. A field is loaded from its
	/// column just before it is first read, and a written field is remembered until the object
	/// is invalidated.
	/// </summary>
	public abstract class BoundObject {
		private Hashtable _current = new Hashtable();
		private ArrayList _written = new ArrayList();

		/// <summary>
		/// Fills the field from its column.
		/// </summary>
		protected abstract void Load(FieldBinding field);

		/// <summary>
		/// The fields written since the last InvalidateAll, in the order first written.
		/// </summary>
		protected ICollection Written {
			get { return _written; }
		}

		public void WillRead(FieldBinding field) {
			if (!_current.Contains(field)) {
				Load(field);
				_current[field] = field;
			}
		}

		/// <summary>
		/// A written value is current, so no later load replaces it.
		/// </summary>
		public void Wrote(FieldBinding field) {
			_current[field] = field;
			if (!_written.Contains(field))
				_written.Add(field);
		}

		public void InvalidateAll() {
			_current.Clear();
			_written.Clear();
		}
	}
}
