/*
 * Holds one club member's identity, contact, balance and return figures, plus behaviour shared by
 * the concrete member types. Those types supply how a profile is inserted or updated and how an
 * email change is saved. Members sort active-first, then by last name and first name. Computed
 * properties format the name, balance and SSN for display.
 */
using System;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Base for the 'Investor' and 'User' class (member of a club).
	/// </summary>
	public abstract class Member : IComparable, DrataRenRecord
	{
		public readonly Club Club;

		public int ID;
		public bool IsActive = true;
		public string FirstName = "";
		public string LastName = "";
		public string Initial = "";
		public string SSN = "";
		public string Email = "";
		public string Street1 = "";
		public string Street2 = "";
		public string City = "";
		public string State = "";
		public string Zip = "";
		public string Country = "";
		public string HomePh = "";
		public string WorkPh = "";
		
		public string WorkPhExt = "";
		public string NAICNo = "";
		public string Notes = "";
		public string Fax = "";
		public string Contact = "";
		public string Role = "";
		public double Balance;
		public int NumOfRecords;

		public double CAR;
		public double TotalReturn;
		public int DaysSinceOldestFlow;
		public double StartingMarketValue;
		public double MarketValue;

		protected Member(Club club)
		{
			this.Club = club;
		}

		/// <summary>
		/// Orders active members before inactive ones, then by last name, then by first name, using
		/// culture-sensitive String.Compare. Any argument that is not a Member throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is Member)
			{
				Member lm = this;
				Member rm = (Member)obj;
				if (lm.IsActive != rm.IsActive)
				{
					return (lm.IsActive) ? -1 : 1;
				}
				int c = String.Compare(lm.LastName, rm.LastName);
				if (c == 0)
				{
					return String.Compare(lm.FirstName, rm.FirstName);
				}
				else return c;
			}
			else
			{
				throw new ArgumentException("object is not a Member");
			}
		}

		public void setBalance(double balance, int numOfRecords)
		{
			this.Balance = balance;
			this.NumOfRecords = numOfRecords;
		}

		public double DisplayBalance
		{
			get
			{
				// Balances within 0.001 of zero display as 0.0, so leftovers such as 0.0004 or
				// −0.0004 do not show as amounts.
				return ((Math.Abs(Balance) < 0.001) ? 0.0 : Balance);
			}
		}

		public string SSNWithHyphens
		{
			get
			{
				// Only a nine-character value is split 3-2-4 with hyphens. Any other length,
				// including a value already hyphenated, is returned as stored.
				if (SSN.Length == 9)
				{
					return SSN.Substring(0, 3) + "-" + SSN.Substring(3, 2) +
						"-" + SSN.Substring(5, 4);
				}
				else
				{
					return SSN;
				}
			}
		}

		public string Name 
		{
			get
			{
				// Joins the non-empty parts with single spaces. For example, first "A", empty
				// initial and last "B" gives "A B", and a last name alone comes back with no
				// leading space.
				System.Text.StringBuilder txt = new System.Text.StringBuilder();

				txt.Append(FirstName);
				if (txt.Length != 0 && Initial.Length != 0)
				{
					txt.Append(' ');
				}
				if (Initial.Length != 0)
				{
					txt.Append(Initial);
				}
				if (txt.Length != 0 && LastName.Length != 0)
				{
					txt.Append(' ');
				}
				if (LastName.Length != 0)
				{
					txt.Append(LastName);
				}

				return txt.ToString();
			}
		}

		/// <summary>
		/// Double dispatch: a visitor receives the member through VisitMember.
		/// </summary>
		void DrataRenRecord.Visit(DrataRenVisitor visitor)
		{
			visitor.VisitMember(this);
		}

		/// <summary>
		/// Copies contact and role fields only. ID, IsActive, SSN, balances and return figures are
		/// left unchanged, and derived types may override this method.
		/// </summary>
		public virtual void CopyAttributes(Member _member)
		{
			this.City = _member.City;
			this.Contact = _member.Contact;
			this.Country = _member.Country;
			this.Email = _member.Email;
			this.Fax = _member.Fax;
			this.FirstName = _member.FirstName;
			this.HomePh = _member.HomePh;
			this.Initial = _member.Initial;
			this.LastName = _member.LastName;
			this.NAICNo = _member.NAICNo;
			this.Notes = _member.Notes;
			this.State = _member.State;
			this.Street1 = _member.Street1;
			this.Street2 = _member.Street2;
			this.WorkPh = _member.WorkPh;
			this.WorkPhExt = _member.WorkPhExt;
			this.Zip = _member.Zip;
			this.Role = _member.Role;
		}

		public abstract bool updateProfile(out string error, int update_by);
		public abstract void InsertProfile();
		public abstract bool updateEmail();
	}
}
