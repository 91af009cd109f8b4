using System;
using System.Data;

using System.Reflection;

using JalmeTro.Util;

namespace JalmeTro.Data {
	/// <summary>
	/// A descriptive attribute to be attached to Property or Field; indicates that the property's initial
	/// value is supposed to be constructed on demand.
	/// </summary>
	/// <remarks>
	/// If the object has not been initialized, it is created when the property is first accessed.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class ConstructBoundObjectOnAccessAttribute : ConstructOnAccessAttribute {
		public override Object Construct(MemberInfo member) {
			// The cast throws InvalidCastException when the member type is not a BoundObject.
			BoundObject bobj = (BoundObject) base.Construct(member);

			// InvalidateAll runs right after construction so the new object rescans its members
			// before its first use.
			if (bobj != null) {
				// tell object to rescan it's members
				bobj.InvalidateAll();
			}

			return bobj;
		}
	}
}
