/*
 * Keeps a range's offset and length in the base class, but tells the owning bound object before
 * each read of either value and after each write, naming the field binding that was touched.
 */
namespace JalmeTro.Data {
	public class BoundRange : JalmeTro.Util.BaseRange {

		public BoundRange(BoundObject owner,
						  FieldBinding offsetCol,
						  FieldBinding lengthCol)
		{
			_owner = owner;
			_offsetCol = offsetCol;
			_lengthCol = lengthCol;
		}

		// Offset.

		protected override int Offset {
			get {
				_owner.WillRead(_offsetCol);
				return base.Offset;
			}
			set {
				base.Offset = value;
				_owner.Wrote(_offsetCol);
			}
		}

		// Length.

		public override int Length {
			get {
				_owner.WillRead(_lengthCol);
				return base.Length;
			}
			set {
				base.Length = value;
				_owner.Wrote(_lengthCol);
			}
		}

		private BoundObject _owner;
		private FieldBinding _offsetCol;
		private FieldBinding _lengthCol;
	}
}
