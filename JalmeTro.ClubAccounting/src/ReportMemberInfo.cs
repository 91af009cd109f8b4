/*
 * Picks which club members appear in a member-information report and supplies a sort order for
 * securities. The constructor loads every club member once, and CalculateReport filters that list
 * into Members and sorts it. CSecNameSort orders Security objects by name.
 */
using System;
using System.Collections;

namespace JalmeTro.ClubAccounting
{
	public class ReportMemberInfo : Report
	{
		/// <summary>
		/// Put into the IDs array, -1 selects every active member and -2 every inactive one,
		/// alongside any explicit member IDs.
		/// </summary>
		public static int C_ActiveMembers=-1;
		public static int C_InactiveMembers=-2;
		public System.Collections.ArrayList Members;
		public System.Collections.ArrayList AllMembers;

		public ReportMemberInfo(Club club)
			: base(club)
		{
			this.club = club;
			Members = new ArrayList();
			AllMembers = club.loadAllMembers();
		}
		public bool CalculateReport(int[] IDs, bool ShowSSN, out string error)
		{
			foreach (Member m in AllMembers)
				if (CUtils.idInsideParameters(m.ID, IDs)||(m.IsActive&&CUtils.idInsideParameters(C_ActiveMembers,IDs))||(!m.IsActive&&CUtils.idInsideParameters(C_InactiveMembers,IDs)))
				{
					if(!ShowSSN)
					{
						// This blanks the SSN on the shared Member object, so the copy in
						// AllMembers loses it too.
						m.SSN="";
					}
					Members.Add(m);
				}
			Members.Sort();
			error="";
			return true;
		}

	 

	}
	public class CSecNameSort : IComparer
	{
		bool sort_by_active;
		/// <summary>
		/// Active securities go first only when sort_by_active is set. Equal names put the larger
		/// share count first, so 100 shares sorts before 50.
		/// </summary>
		public int Compare(object a, object b)
		{
			if (a is Security && b is Security)
			{
				Security aa = (Security)a;
				Security bb = (Security)b;
				if (sort_by_active == true && aa.active != bb.active)
				{
					if (aa.active)
						return -1;
					else
						return 1;
				}
				else if (aa.cse_name.Equals(bb.cse_name))
					return bb.shares.CompareTo(aa.shares);
				else
					return aa.cse_name.CompareTo(bb.cse_name);
			}
			else
				throw new ArgumentException("object is not a Security");
		}
		public CSecNameSort(bool sort_by_active)
		{ this.sort_by_active = sort_by_active; }
		public CSecNameSort()
		{ sort_by_active = false; }
		}
}
