/*
 * Orders Member objects for an IComparer-based sort: optionally active members before inactive
 * ones, then by last name, then by first name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public class CMemberSort : System.Collections.IComparer
    {
        private bool sort_by_active;

        public int Compare(object a, object b)
        {
            // A null or non-Member argument fails the is test, so comparing it raises
            // ArgumentException instead of returning an order.
            if ((a is Member) && (b is Member))
            {
                Member _a = (Member)a;
                Member _b = (Member)b;
                // Decides only when activity differs: an active a against an inactive b returns
                // -1, so a sorts first; equal activity falls through to the name comparison.
                if ((sort_by_active) && (_b.IsActive != _a.IsActive))
                {
                    if (_a.IsActive) return -1; else return 1;
                }

                int comp_val = _a.LastName.CompareTo(_b.LastName);
                if (comp_val == 0)
                {
                    return _a.FirstName.CompareTo(_b.FirstName);
                }
                else return comp_val;

            }
            else throw new System.ArgumentException("object is not a Member");
        }

        public CMemberSort(bool sort_by_active)
        {
            this.sort_by_active = sort_by_active;
        }

        public CMemberSort()
        {
            this.sort_by_active = false;
        }

    }
}
