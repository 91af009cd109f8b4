using System;
using System.Globalization;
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
	public class ConstructOnAccessAttribute : Attribute {
		/// <summary>
		/// Construct the default object of a given property or field.
		/// </summary>
		/// <param name="member"></param>
		/// <remarks>
		/// This method default-constructs the underlying type using Reflection APIs. You may override
		/// it to allow other behaviors.
		/// </remarks>
		public virtual Object Construct(MemberInfo member) {
			// Protected and private parameterless constructors are found too, because NonPublic is
			// included in the binding flags.
			Type type = MemberPath.GetOneMemberType(member);
			ConstructorInfo ci = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);

			// Types without any parameterless constructor fail here with a plain Exception rather
			// than a MissingMethodException.
			if (ci == null) {
				throw new Exception(String.Format(CultureInfo.InvariantCulture, 
					"There is no default constructor for the type {0} (or it isn't public).", type.FullName));
			}

			object o = ci.Invoke(null);
			return o;
		}
	}
}
