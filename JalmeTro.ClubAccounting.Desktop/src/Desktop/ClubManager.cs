/*
 * Keeps the clubs stored in the club database and tracks which one is current, remembering that
 * choice under a per-user registry key. The factory, the club list and the current club are each
 * created on first read, so RegistryKey and UseSnapshotDatabase must be set before any of them is
 * touched. Clubs wraps the same list that AddClub and DeleteClub change, so their changes show
 * through the read-only DesktopClubCollection, and observers are told through OnUpdated.
 */
using System;
using System.Collections;
using System.Data;
using Microsoft.Win32;
using JalmeTro.Util;
using JalmeTro.ClubAccounting.JALVEFEN;

namespace JalmeTro.ClubAccounting.Desktop
{
	public class ClubManager : Observable
	{
    private DesktopClubAccountingFactory factory;
    private DesktopClubCollection clubs;
    private IList privateClubs = new ArrayList();
    private string _registryKey;
    private bool _useSnapshotDatabase;

		/// <summary>
		/// The registry key we store the active club in.
		/// </summary>
		public string RegistryKey
		{
			get { return _registryKey; }
			set { _registryKey = value; }
		}

		/// <summary>
		/// Specifies whether to use a database snapshot so the application
		/// can safely alter the database without changing the underlying
		/// database file.
		/// </summary>
		public bool UseSnapshotDatabase
		{
			get { return _useSnapshotDatabase; }
			set { _useSnapshotDatabase = value; }
		}

    /// <summary>
    /// Opens the database on first use, as a copy of the default database when UseSnapshotDatabase
    /// is true and the default itself otherwise; the factory is then kept, so later changes to that
    /// flag have no effect.
    /// </summary>
    DesktopClubAccountingFactory Factory
    {
      get
      {
        if(null == factory)
        {
          if(UseSnapshotDatabase)
            factory = DesktopClubAccountingFactory.OpenCopyOfDefault();
          else
            factory = DesktopClubAccountingFactory.OpenDefault();
        }
        return factory;
      }
    }

    protected DesktopClub currentClub;
    public DesktopClub CurrentClub {
      get {
        // With no current club yet, the registry choice wins if it names a loaded club, otherwise
        // the first club is chosen; with no clubs the result stays null.
        if(null == currentClub &&
          Clubs.Count > 0 &&
          false == RestoreCurrentClub())
        {
          CurrentClub = Clubs[0];
        }
        return currentClub;
      }
      set {
        // A value not found in Clubs, null included, is ignored and leaves the current club
        // unchanged; a match is loaded, announced to observers and written to the registry.
        foreach(Club c in Clubs) {
          if(c == value) {
            currentClub = value;
            value.Load();
            OnUpdated();
            PersistCurrentClub();
          }
        }
      }
    }

		/// <summary>
		/// Attempts to restore the current club from a previously persisted value.
		/// </summary>
		/// <returns><b>True</b> if the restore was successful.
		/// <b>False</b> otherwise.</returns>
    bool RestoreCurrentClub()
		{
			if(null == RegistryKey)
				return false;
			int id;
			try
			{
			    RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKey);
				if(null == key)
					return false;
				// The default of -1 is returned when the value is absent, so no club is then
				// expected to match; a value stored as anything but an integer counts as no saved
				// choice.
				object value = key.GetValue("ActiveClub", -1);
				if(!(value is int))
					return false;
				id = (int)value;
			}
			catch(System.Security.SecurityException)
			{
				return false;
			}
			catch(ArgumentException)
			{
				return false;
			}
			foreach(DesktopClub club in Clubs)
			{
				if(club.ID == id)
				{
					// Goes through the setter so the restored club is loaded and observers are
					// told.
					CurrentClub = club;
					return true;
				}
			}
			return false;
		}

		void PersistCurrentClub()
		{
			if(null == RegistryKey)
				return;
			// The setter has already set currentClub here, so this read returns it without another
			// restore.
			DesktopClub active = CurrentClub;
			if(null == active)
				return;
			try
			{
			    Registry.CurrentUser.CreateSubKey(RegistryKey).SetValue("ActiveClub", CurrentClub.ID);
			}
			catch(System.Security.SecurityException)
			{
				// ignore unable to access registry
			}
			catch(System.UnauthorizedAccessException)
			{
				// ignore unable to access registry
			}
		}
    
    public DesktopClubCollection Clubs
    {
      get {
        if(null == clubs)
        {
          ArrayList list = new ArrayList();
          // Only the IDs are read here; each club is loaded after the reader has been disposed.
          using(IDataReader reader = Factory.DB.Cmd
            ( " select ccb_id from ica_club " ).ExecuteReader())
          {
            while (reader.Read()) 
            {
              DesktopClub club = Factory.MakeClub();
              club.ID = reader.GetInt32(0);
              list.Add(club);
            }
          }
          foreach(DesktopClub club in list)
          {
            club.Load();
          }
          // privateClubs becomes the very list the collection wraps, so adds and removes made
          // through it are visible through Clubs.
          clubs = new DesktopClubCollection(privateClubs = list);
        }
        return clubs;
      }
    }

		public DesktopClub AddClub(string name) {
      DesktopClub club = Factory.MakeClub();
			club.Name = name;
			club.Load();
			club.Insert();
      // Each new club starts with three cash accounts named Bank, Broker and Suspense.
      Main.NewCashAccount(club, "Bank");
      Main.NewCashAccount(club, "Broker");
      Main.NewCashAccount(club, "Suspense");
      privateClubs.Add(club);

			// Sets the field directly, so unlike the CurrentClub setter this neither reloads the
			// club nor writes it to the registry.
			if (currentClub != club) {
				currentClub = club;
			}

			OnUpdated(EventArgs.Empty);

			return club;
		}

		public void DeleteClub(DesktopClub club) {
			// When the current club is deleted, the first other club in the list becomes current
			// before the removal; when it was the only club, there is no current club.
			if(club == CurrentClub) {
				DesktopClub newClub = null;

				foreach(DesktopClub c in Clubs) {
					if(c != club) {
						newClub = c;
						break;
					}
				}

				// Clearing the field first matters when newClub is null: the setter ignores null,
				// so without this the deleted club would stay current.
				currentClub = null;
				CurrentClub = newClub;
			}

			// Observers are notified only if the club was in the list, but the club is deleted
			// from storage either way.
			if(privateClubs.Contains(club))
			{
				privateClubs.Remove(club);
				OnUpdated(EventArgs.Empty);
			}

			club.Delete();
		}

		protected override void Dispose(bool disposing)
		{
      // A factory is disposed only if it was actually created.
      if(disposing && factory != null)
        factory.Dispose();

			base.Dispose(disposing);
		}
  }


  /// <summary>
  /// A collection of clubs that can be enumerated over and has an
  /// index operator making it act like a read-only array but also
  /// suports IList.
  /// </summary>
  public class DesktopClubCollection
    : System.Collections.IList
  {
    /// <summary>
    /// The manager's live list, held by reference, so the contents change as clubs are added or
    /// removed.
    /// </summary>
    IList list;

    internal DesktopClubCollection(IList list)
    {
      this.list = list;
    }

    #region System.Collections.IList Members

    bool System.Collections.IList.IsReadOnly
    {
      get { return true; }
    }

    public DesktopClub this[int index]
    {
      // Yields null for an element that is not a DesktopClub.
      get { return list[index] as DesktopClub; }
    }

    /// <summary>
    /// Every member that would change the list throws InvalidOperationException; clubs are added
    /// and removed through ClubManager.
    /// </summary>
    object System.Collections.IList.this[int index]
    {
      get { return this[index]; }
      set { throw new InvalidOperationException(); }
    }

    void System.Collections.IList.RemoveAt(int index)
    {
      throw new InvalidOperationException();
    }

    void System.Collections.IList.Insert(int index, object value)
    {
      throw new InvalidOperationException();
    }

    void System.Collections.IList.Remove(object value)
    {
      throw new InvalidOperationException();
    }

    public bool Contains(DesktopClub club)
    {
      return list.Contains(club);
    }

    bool System.Collections.IList.Contains(object value)
    {
      return Contains(value as DesktopClub);
    }

    void System.Collections.IList.Clear()
    {
      throw new InvalidOperationException();
    }

    public int IndexOf(DesktopClub club)
    {
      return list.IndexOf(club);
    }

    int System.Collections.IList.IndexOf(object value)
    {
      DesktopClub club = value as DesktopClub;
      // A non-null value that is not a DesktopClub gives -1; null falls through and is looked up
      // as is.
      if(club != (object) value) return -1;
      return IndexOf(club);
    }

    int System.Collections.IList.Add(object value)
    {
      throw new InvalidOperationException();
    }

    bool System.Collections.IList.IsFixedSize
    {
      // Not fixed size because the wrapped list can still grow and shrink through ClubManager.
      get { return false; }
    }

    #endregion

    #region System.Collections.ICollection Members

    bool System.Collections.ICollection.IsSynchronized
    {
      get { return false; }
    }

    public int Count
    {
      get { return list.Count; }
    }

    void System.Collections.ICollection.CopyTo(Array array, int index)
    {
      list.CopyTo(array, index);
    }

    object System.Collections.ICollection.SyncRoot
    {
      get { return this; }
    }

    #endregion

    #region System.Collections.IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return list.GetEnumerator();
    }

    #endregion
  }
}
