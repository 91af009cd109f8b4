using System;
using System.Diagnostics;
using System.Reflection;
using System.Globalization;
using System.Data.SqlTypes;
using System.Text;

using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.Util
{
	/// <summary>
	/// A MemberPath object represents a series of references.
	/// 
	/// Given an object A that has a field  or property i of type Int32,
	/// and an object B of type A, a MemberPath initialized as 
	///		new MemberPath(typeof(B), "i.j")
	/// represents the series of references:
	///		B.i.j
	/// and
	///		MemberPath.GetValueFrom(an_instance_of_B)
	/// retrieves the value of the j field of the i field of that B instance
	/// as if it were B.i.j.
	/// 
	/// MemberPaths are available publically so that the examples used by 
	/// BindingExceptions can be reproduced in any client.
	/// 
	/// MemberPath caches the member and type information for a path.  See also
	/// the notes on the ConstructOnAccessAttribute.
	/// </summary>
	public class MemberPath
	{
		/// <summary>
		/// The object is implemented as a simple array, and the ResolveStringPath methods produce
		/// a memberarray without ever invoking our array setup methods
		/// </summary>
		/// <param name="type">The initial type of the inner reference path.</param>
		/// <param name="path">A series of member names, each delimited by a period (.), which represents the inner reference path.</param>
		[DebuggerHidden]
		public MemberPath(Type type, String path)
		{
			if (type == null) 
			{
				throw new ArgumentNullException();
			}
			// A null or empty string gives a zero-length path whose initial and terminal type are
			// both the given type. Otherwise the names are split on periods and resolved in order
			// from the outermost type.
			_Init(type, path == null || path.Length == 0 ? new MemberInfo[0] : ResolveStringPath(type, path.Split('.')));
		}

		[DebuggerHidden]
		public MemberPath(Type type, String[] memberNames)
		{
			if (type == null) 
			{
				throw new ArgumentNullException();
			}
			_Init(type, ResolveStringPath(type, memberNames));

		}

		[DebuggerHidden]
		public MemberPath(Type type)
		{
			if (type == null) 
			{
				throw new ArgumentNullException();
			}
			_Init(type, _EmptyMembers);
		}

		[DebuggerHidden]
		public MemberPath(MemberInfo member)
		{
			if (member == null) 
			{
				throw new ArgumentNullException();
			}
			// The path starts at ReflectedType, the type the MemberInfo was obtained from, which
			// may differ from the declaring type.
			_Init(member.ReflectedType, new MemberInfo[] { member });
		}

		[DebuggerHidden]
		public MemberPath(Type type, MemberInfo[] members)
		{
			if (type == null) 
			{
				throw new ArgumentNullException();
			}
			if (members == null) 
			{
				throw new ArgumentNullException();
			}
			VerifyMembers(type, members);
			_Init(type, members);
		}

		[DebuggerHidden]
		private static void VerifyMembers(Type type, MemberInfo[] members)
		{
			for (int index=0; index<members.Length; index++)
			{
				if (!members[index].DeclaringType.IsAssignableFrom(type))
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "MemberInfo array is not internally consistent. {0} cannot be converted to {1}.",
																					members[index].DeclaringType.FullName, type.FullName));
				}
				type = MemberPath.GetOneMemberType(members[index]);
			}
		}

		/// <summary>
		/// Produce a MemberPath which represents a series of member invocations in order for 
		/// the first member path and then the second.  It is an error for the InitialType of the
		/// second member path to not be assignable from the TerminalType of the first one.
		/// 
		/// Portions of the MemberPath parameters are shared to construct the new path.  If this is a
		/// problem then the constructor method should be used, coupled with a new array representing
		/// the concatenation of the two.
		/// </summary>
		/// <param name="outerMembers"></param>
		/// <param name="innerMembers"></param>
		/// <returns></returns>
		public MemberPath Concat(MemberPath innerMembers)
		{
			if (innerMembers == null)
			{
				// A null inner path leaves this path unchanged and returns the same instance.
				return this;
			}

			// The MemberInfo objects are shared, but the array is new, so neither source path's
			// array is altered; the combined array is checked again by the constructor.
			MemberInfo[] members = new MemberInfo[Length + innerMembers.Length];
			GetMembers(members, 0);
			innerMembers.GetMembers(members, Length);

			return new MemberPath(InitialType, members);
		}

		public MemberPath Concat(String[] innerMembers)
		{
			// The inner names are resolved from this path's terminal type, so they must be members
			// of that type.
			return Concat(new MemberPath(TerminalMemberType, innerMembers));
		}

		public MemberPath Concat(String innerMembers)
		{
			return Concat(new MemberPath(TerminalMemberType, innerMembers));
		}

		public static MemberPath Concat(MemberPath outerMembers, MemberPath innerMembers)
		{
			if (outerMembers == null)
			{
				// Returns innerMembers as given, which may itself be null.
				return innerMembers;
			}
			else
			{
				return outerMembers.Concat(innerMembers);
			}
		}

		public void GetMembers(Array array, int index)
		{
			_memberPath.CopyTo(array, index);
		}

		public MemberInfo GetMember(int index)
		{
			return _memberPath[index];
		}

		/// <summary>
		/// Generate the MemberInfo for each member in path, 
		/// </summary>
		/// <param name="type">The outermost type to reference.</param>
		/// <param name="memberNames">The names of the members to invoke, from outside to inside.</param>
		/// <returns>An array of MemberInfos corresponding to the elements of the path given.</returns>
		[DebuggerHidden]
		private static MemberInfo[] ResolveStringPath(Type type, String[] memberNames)
		{
			MemberInfo[] members = new MemberInfo[memberNames == null ? 0 : memberNames.Length];

			if (memberNames != null)
			{
				for (int index = 0; index < memberNames.Length; index++) 
				{
					MemberInfo member = GetOneMemberInfo(type, memberNames[index]);
					if (member == null)
					{
						throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Cannot reflect property or field {0} of type {1}.", memberNames[index], type.FullName));
					}
					members[index] = member;
					type = GetOneMemberType(member);
				}
			}
			return members;
		}

		[DebuggerHidden]
		private void _Init(Type type, MemberInfo[] memberPath)
		{
			// Each member's declaring type must accept the type reached so far, so a path cannot
			// jump to a member of an unrelated class.
			VerifyMembers(type, memberPath);

			if (memberPath == null)
			{
				throw new ArgumentNullException();
			}

			for (int index = 0; index < memberPath.Length; index++)
			{
				if (memberPath[index] == null)
				{
					throw new ArgumentNullException();
				}
				type = GetOneMemberType(memberPath[index]);

				if (!type.IsValueType)
				{
					_deepestRef = index;
					_flags |= Flags.Nullable;
				}
			}

			if (type.IsValueType)
			{
				_flags |= Flags.TerminalIsValueType;
			}

			// A path is nullable if any member along it is a reference type, or if the terminal is
			// an INullable; ClearValue refuses paths with neither.
			if (typeof(INullable).IsAssignableFrom(type))
			{
				_flags |= (Flags.TerminalIsINullable | Flags.Nullable);
			}

			// The Null sentinel must exist, be assignable to the terminal type and report IsNull,
			// or the path is rejected here rather than at first use.
			if ((_flags & Flags.TerminalIsINullable) != 0 && (_flags & Flags.TerminalIsValueType) != 0)
			{
				// Only value-type INullables such as SqlInt32 get a stored Null; it is what
				// ClearValue writes and what GetValueFrom returns when an intermediate is null.
				// For other terminals _null stays null.
				_null = (INullable)type.InvokeMember("Null", BindingFlags.GetProperty | BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, null, null, CultureInfo.InvariantCulture);

				if (_null == null)
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "{0}.Null is null.", type.FullName));
				}

				if (!type.IsAssignableFrom(_null.GetType()))
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "{0}.Null is not of a type assignable to {0}.", type.FullName));
				}
				if (!((INullable)_null).IsNull)
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "{0}.Null.IsNull is false.", type.FullName));
				}
			}

			_terminalType = type;
			_memberPath = memberPath;
		}

		[DebuggerHidden]
		private void _Init(Type type, String[] memberNames)
		{
			_memberPath = new MemberInfo[memberNames.Length];
			for (int index = 0; index < memberNames.Length; index++)
			{
				MemberInfo member = GetOneMemberInfo(type, memberNames[index]);
				if (member == null)
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Cannot reflect property or field {0} of type {1}.", memberNames[index], type.FullName));
				}
				type = GetOneMemberType(member);

				_memberPath[index] = member;

				if (!type.IsValueType)
				{
					_deepestRef = index;
					_flags |= Flags.Nullable;
				}
			}
			if (type.IsValueType)
			{
				_flags |= Flags.TerminalIsValueType;
			}
			if (typeof(INullable).IsAssignableFrom(type))
			{
				_flags |= (Flags.TerminalIsINullable | Flags.Nullable);
			}

			if ((_flags & (Flags.TerminalIsValueType | Flags.TerminalIsINullable)) == (Flags.TerminalIsValueType | Flags.TerminalIsINullable))
			{
				_null = (INullable)type.InvokeMember("Null", BindingFlags.GetProperty | BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, null, null, CultureInfo.InvariantCulture);

				if (_null == null)
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "{0}.Null is null.", type.FullName));
				}

				if (!type.IsAssignableFrom(_null.GetType()))
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "{0}.Null is not of a type assignable to {0}.", type.FullName));
				}
				if (!((INullable)_null).IsNull)
				{
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "{0}.Null.IsNull is false.", type.FullName));
				}
			}
		}


		private static readonly MemberInfo[] _EmptyMembers = new MemberInfo[0];

		public bool IsNullable { get { return (_flags & Flags.Nullable) != 0; } }

		public int Length { get { return _memberPath.Length; } }

		public Type InitialType 
		{
			get
			{
				if (_memberPath.Length == 0)
				{
					return _terminalType;
				}

				// A non-empty path starts at the first member's declaring type, not necessarily
				// the type passed to the constructor.
				return _memberPath[0].DeclaringType;
			}
		}

		public MemberInfo TerminalMember 
		{
			get 
			{
				if (_memberPath.Length == 0)
				{
					return null;
				}

				return _memberPath[_memberPath.Length - 1];
			}
		}

		/// <summary>
		/// Retrieve just the name of the terminal member of a member path.
		/// </summary>
		public String TerminalMemberName 
		{
			get 
			{
				MemberInfo member = TerminalMember;
                return member == null ? null : member.Name;
			}
		}

		public Type TerminalMemberType 
		{
			get 
			{
				return _terminalType;
			}
		}

		public Type TerminalDeclaringType 
		{
			get 
			{
				MemberInfo member = TerminalMember;
                return member == null ? null : member.DeclaringType;
			}
		}

		[Flags]
		private enum Flags : byte
		{
			Empty = 0,
			TerminalIsValueType = 1,
			TerminalIsINullable = 2,
			Nullable = 4
		}

		/// <summary>
		/// The object is implemented as a simple array, and the ResolveStringPath methods produce
		/// a memberarray without ever invoking our array setup methods
		/// </summary>
		private MemberInfo[] _memberPath;

		private Flags _flags;
		private int _deepestRef;
		private object _null;
		private Type _terminalType;

		//
		// CODING TEST CASES
		//

		private class A
		{
			public B Bee
			{
				get
				{
					return this.bee;
				}
				set
				{
					this.bee = value;
				}
			}

			[ConstructOnAccess]
			public B bee;
		}

		private class B
		{
			public C Cee
			{
				get
				{
					return this.cee;
				}
				set
				{
					this.cee = value;
				}
			}

			[ConstructOnAccess]
			public C Sea
			{
				get
				{
					return this.sea;
				}
				set
				{
					this.sea = value;
				}
			}

			public C cee;
			public C sea;
		}

		private class C
		{
			public int I
			{
				get
				{
					return this.i;
				}
				set
				{
					this.i = value;
				}
			}

			/// <summary>
			/// Starts at SqlInt32.Zero rather than Null, so the test can tell a cleared value from
			/// an unset one.
			/// </summary>
			public SqlInt32 j = SqlInt32.Zero;

			public int i;
		}

		/// <summary>
		/// Walk all but the last member of the path, starting at obj, and return the object
		/// that holds the terminal member.  A null along the way yields null when optional,
		/// otherwise the member is constructed if it is marked ConstructOnAccess.
		/// </summary>
		[DebuggerHidden]
		private object _Access(object obj, bool optional)
		{
			if (obj == null)
			{
				throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Can't reflect {0} of a null {1}.", Description, _memberPath[0].ReflectedType.FullName));
			}

			object root = obj;
			// Stops one short of the end, so the result is the object that holds the terminal
			// member, not the terminal value.
			for (int index = 0; index < _memberPath.Length - 1; index++)
			{
				MemberInfo member = _memberPath[index];
				object val;
				try
				{
					val = GetOneMember(obj, member);
				}
				catch (System.Reflection.TargetInvocationException x)
				{
					Exception e = x.InnerException;
					throw new BindingException(String.Format(CultureInfo.InvariantCulture, "In accessing {0} of this {1}, the accessor for {2} threw an exception: {3}", Description, root.GetType().FullName, Describe(index + 1), e.Message), e);
				}

				if (val == null)
				{
					// Reads pass optional so that a missing link yields null without creating
					// objects; writes pass false so the chain is built.
					if (optional)
					{
						return null;
					}

					// Only a null value whose member carries ConstructOnAccess is filled in; in
					// the test types that is A.bee and B.Sea, so "Bee.Sea" is built but "Bee.Cee"
					// throws.
					object[] attributes = member.GetCustomAttributes(typeof(ConstructOnAccessAttribute), true);
					ConstructOnAccessAttribute constructor = null;
					if (attributes != null && attributes.Length > 0)
					{
						constructor = attributes[0] as ConstructOnAccessAttribute;
					}

					if (constructor == null)
					{
						throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Can't reflect {0} of this {1}: {2} was null, and the field is not marked ConstructOnAccess.", Description, root.GetType().FullName, Describe(index + 1)));
					}

					try
					{
						val = constructor.Construct(member);
					}
					catch (Exception x)
					{
						throw new BindingException(String.Format(CultureInfo.InvariantCulture, "In accessing {0} of this {1}, couldn't construct {2}.", Description, root.GetType().FullName, Describe(index + 1)), x);
					}

					try
					{
						SetOneMember(obj, member, val);
					}
					catch (System.Reflection.TargetInvocationException x)
					{
						// Falls back to the wrapper itself when it carries no inner exception, so
						// the BindingException always has a cause.
						Exception e = x.InnerException == null ? x : x.InnerException;
						throw new BindingException(String.Format(CultureInfo.InvariantCulture, "In accessing {0} of this {1}, couldn't set {2}.", Description, root.GetType().FullName, Describe(index + 1)), e);
					}

					// Re-reading confirms the setter kept the constructed object. A property that
					// drops the value would otherwise let the rest of the walk write into an
					// object the root never sees.
					if (GetOneMember(obj, member) != val)
					{
						throw new BindingException(String.Format(CultureInfo.InvariantCulture, "In accessing {0} of this {1}, the accessor for {2} did not retain its new value.", Description, root.GetType().FullName, Describe(index + 1)));
					}
				}
				obj = val;
			}
			return obj;
		}

		/// <summary>
		/// The argument matches the number of Test.OK checks in the method.
		/// </summary>
		[TestCase(4)]
		private static void TestAccessMemberPath()
		{
			A a = new A();
			a.Bee = new B();
			Test.OK(a.Bee.Cee == null);
			C Result = (C)new MemberPath(typeof(A), new String[] { "Bee", "Sea", "I" })._Access(a, false);
			Test.OK(Result != null);
			Test.OK(Result == a.Bee.Sea);

			bool caught = false;
			try
			{
				new MemberPath(typeof(A), new String[] { "Bee", "Cee", "I" })._Access(a, false);
			}
			catch (BindingException)
			{
				caught = true;
			}

			Test.OK(caught);
		}

		public static MemberInfo GetOneMemberInfo(Type type, String memberName)
		{
			// Properties are looked up before fields, and names are case-sensitive, so "Bee"
			// reaches the property and "bee" the field on A.
			PropertyInfo ret = type.GetProperty(memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (ret != null)
			{
				return ret;
			}
			else
			{
				return type.GetField(memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
		}

		[DebuggerHidden]
		public static Type GetOneMemberType(MemberInfo member)
		{
			switch (member.MemberType)
			{
				case MemberTypes.Field:
					return ((FieldInfo)member).FieldType;

				case MemberTypes.Property:
					return ((PropertyInfo)member).PropertyType;
			}
			// Only fields and properties can be on a path; methods, events and other member kinds
			// are rejected.
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Can't access members of type {0}.", member.MemberType));
		}

		[DebuggerHidden]
		private static object GetOneMember(object @object, MemberInfo member)
		{
			switch (member.MemberType)
			{
				case MemberTypes.Field:
					return ((FieldInfo)member).GetValue(@object);

				case MemberTypes.Property:
					return ((PropertyInfo)member).GetValue(@object, null);
			}
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Can't get members of type {0}.", member.MemberType + "."));
		}

		[DebuggerHidden]
		private static void SetOneMember(object @object, MemberInfo member, object value)
		{
			if (@object == null)
			{
				throw new ArgumentNullException("object");
			}
			switch (member.MemberType)
			{
				case MemberTypes.Field:
					((FieldInfo)member).SetValue(@object, value);
					return;

				case MemberTypes.Property:
					((PropertyInfo)member).SetValue(@object, value, null);
					return;
			}
			throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Can't set members of type {0}.", member.MemberType));
		}

		public string Description { get { return Describe(Length); } }

		[TestCase(3)]
		private static void _TestDescription()
		{
			Test.OK("Bee" == new MemberPath(typeof(A), new String[] { "Bee" }).Description);
			Test.OK("Bee.Cee" == new MemberPath(typeof(A), new String[] { "Bee", "Cee" }).Description);
			Test.OK("Bee.Cee.I" == new MemberPath(typeof(A), new String[] { "Bee", "Cee", "I" }).Description);
		}

		public string Describe(int count)
		{
			// A count of 0 passes this check, but then the builder is empty and setting its Length
			// to -1 throws ArgumentOutOfRangeException, which
			// _TestDescribeMemberPathPropertyInfoArrayInt relies on.
			if (count < 0 || Length < count)
			{
				throw new ArgumentOutOfRangeException("count", count, "Must be > 0 and <= " + Length + ".");
			}

			int capacity = 0;
			for (int i = 0 ; i < count ; i++)
			{
				// Room for each name plus a period; for "Bee.Cee" that is 4 + 4 = 8, and the
				// trailing period trimmed below leaves 7.
				capacity += (_memberPath[i].Name.Length + 1);
			}

			StringBuilder building = new StringBuilder(capacity);
            for (int i = 0; i < count; i++)
            {
                building.Append(_memberPath[i].Name);
                building.Append('.');
			}
			// remove the dangling period at the end
			building.Length = building.Length - 1;

			return building.ToString();
		}

		[TestCase(5)]
		private static void _TestDescribeMemberPathPropertyInfoArrayInt()
		{
			MemberPath a = new MemberPath(typeof(A), new String[] { "Bee", "Cee", "I" });
			Test.OK("Bee" == a.Describe(1));
			Test.OK("Bee.Cee" == a.Describe(2));
			Test.OK("Bee.Cee.I" == a.Describe(3));
			bool caught = false;
			try
			{
				a.Describe(4);
			}
			catch (ArgumentOutOfRangeException)
			{
				caught = true;
			}
			Test.OK(caught);
			caught = false;
			try
			{
				a.Describe(0);
			}
			catch (ArgumentOutOfRangeException)
			{
				caught = true;
			}
			Test.OK(caught);
		}

		[DebuggerHidden]
		public void ClearValue(object @object)
		{
			// everything follows from the @object parameter
			object obj = @object;

			if (obj == null)
			{
				throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Can't reflect {0} of a null {1}.", Description, _memberPath[0].ReflectedType.FullName));
			}

			// Nullable is set in _Init, so this rejects only paths whose members and terminal are
			// all non-INullable value types.
			if ((_flags & Flags.Nullable) == 0)
			{
				// This is only the case when no series element allows nullness.
				throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Can't clear {0} of a {1}: No part of the path is nullable.", Description, obj.GetType().FullName));
			}

			int count = _memberPath.Length;
			for (int i = 0; i < count - 1; ++i)
			{
				MemberInfo member = _memberPath[i];
				object val = GetOneMember(@object, member);

				// A null intermediate already leaves the terminal unreachable, so there is nothing
				// to clear and no object is constructed.
				if (val == null)
				{
					// shortcut:  As long as the series of retrievals releveant to the
					// bottom-most member (the last one) are not null, the target member or property will get set
					// to its underlying field's null value.  But if one of them is earlier
					// in the list, there's no point in setting the last member.
					return;
				}
				else if (i == _deepestRef && (_flags & Flags.TerminalIsValueType) != 0 && (_flags & Flags.TerminalIsINullable) == 0)
				{
					SetOneMember(@object, member, null);
					return;
				}
				@object = val;
			}
			// Reached for reference terminals, which get null, and for INullable value terminals,
			// which get their Null sentinel; the object that holds the terminal is kept.
			SetOneMember(@object, _memberPath[_memberPath.Length - 1], _null);
		}

		[TestCase(13)]
		private static void TestClearValue()
		{
			A Thing = new A();
			MemberPath FirstPath = new MemberPath(typeof(A), "bee.Sea");
			FirstPath.ClearValue(Thing);
			Test.OK(Thing.bee == null);
			Test.OK(FirstPath.GetValueFrom(Thing) == null);

			MemberPath SecondPath = new MemberPath(typeof(A), "Bee.Cee");
			SecondPath.ClearValue(Thing);
			Test.OK(Thing.bee == null);
			Test.OK(SecondPath.GetValueFrom(Thing) == null);

			B SpecialB = new B();
			Thing.Bee = SpecialB;
			FirstPath.ClearValue(Thing);
			Test.OK(Thing.bee == SpecialB);
			Test.OK(FirstPath.GetValueFrom(Thing) == null);

			SecondPath.ClearValue(Thing);
			Test.OK(Thing.bee == SpecialB);
			Test.OK(SecondPath.GetValueFrom(Thing) == null);

			MemberPath ThirdPath = new MemberPath(typeof(A), "bee.Sea.I");
			ThirdPath.SetValueIn(Thing, 69);
			Test.OK(Thing.bee.Sea.I == 69);
			ThirdPath.ClearValue(Thing);
			Test.OK(Thing.bee.Sea == null);

			MemberPath FourthPath = new MemberPath(typeof(A), "bee.Sea.j");
			FourthPath.SetValueIn(Thing, new SqlInt32(43));
			Test.OK(Thing.bee.Sea.j.Value == 43);
			C SaveC = Thing.bee.Sea;
			FourthPath.ClearValue(Thing);
			Test.OK(Thing.bee.Sea == SaveC);
			Test.OK(Thing.bee.Sea.j.IsNull);
		}

		[DebuggerHidden]
		public void SetValueIn(object @object, object value)
		{
			// _Access always walks to a holder and sets its last member, so a path needs at least
			// one member.
			if (_memberPath.Length == 0)
			{
				throw new ArgumentException("Cannot set the value of a zero-length member path. (Assign directly to the root object.)");
			}

			object T = _Access(@object, false);

			try
			{
				SetOneMember(T, _memberPath[_memberPath.Length - 1], value);
			}
			catch (System.Reflection.TargetInvocationException x)
			{
				Exception e = x;
				if (e.InnerException != null)
				{
					e = e.InnerException;
				}
				throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Could not set value for field {0} of class {1}: {2}", Description, (@object != null ? @object.GetType() : _memberPath[0].DeclaringType).FullName, e.Message), e);
			}
		}

		[DebuggerHidden]
		public void SetValueX(ref object @object, object value)
		{
			// With no members there is nothing to walk, so the caller's reference itself is
			// replaced.
			if (_memberPath.Length == 0)
			{
				@object = value;
				return;
			}

			SetValueIn(@object, value);
		}

		[TestCase(4)]
		private static void TestSetValue()
		{
			A Thing = new A();
			// Reading as "Bee.Cee" first fails because Cee is not marked ConstructOnAccess; after
			// "bee.Sea" builds the B, the same path succeeds.
			C SpecialC = new C();
			
			Test.OK(Thing.Bee == null);

			MemberPath FirstPath = new MemberPath(typeof(A), new String[] { "Bee", "Cee" });
			MemberPath SecondPath = new MemberPath(typeof(A), new String[] { "bee", "Sea" });

			bool caught = false;
			try
			{
				FirstPath.SetValueIn(Thing, null);
			}
			catch (BindingException)
			{
				caught = true;
			}
			Test.OK(caught);

			SecondPath.SetValueIn(Thing, SpecialC);
			Test.OK(Thing.Bee.Sea == SpecialC);

			FirstPath.SetValueIn(Thing, SpecialC);
			Test.OK(Thing.Bee.Cee == SpecialC);

		}

		[DebuggerHidden]
		public object GetValueFrom(object @object)
		{
			// A zero-length path reads back the root itself.
			if (_memberPath.Length == 0)
			{
				return @object;
			}
			object T = _Access(@object, true);
			if (T == null)
			{
				// A broken chain reads as the terminal's null: Null for an INullable value type,
				// otherwise null, even for an int terminal.
				return _null;
			}
			try
			{
				return GetOneMember(T, _memberPath[_memberPath.Length - 1]);
			}
			catch (System.Reflection.TargetInvocationException x)
			{
				Exception e = x;
				if (e.InnerException != null)
				{
					e = e.InnerException;
				}
				throw new BindingException(String.Format(CultureInfo.InvariantCulture, "Could not get value for field {0} of class {1}.", Description, (@object != null ? @object.GetType() : _memberPath[0].DeclaringType).FullName), e);
			}
		}
	}
}
