/*
 * Holds a read-only list of CUtils.CCountry values, copied at construction from a caller's list
 * into a private ArrayList. The typed Contains, IndexOf and indexer read that copy. The IList
 * versions first turn away values of other types. Every IList member that would change the list
 * throws InvalidOperationException.
 */
using System;
using System.Collections;
using JalmeTro.Testing;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public class CountryCollection : IList
    {
        private readonly ArrayList _impl;

        #region Constructor

        /// <summary>
        /// Copies the element references of source once, so later changes to source do not show
        /// here; a null source makes AddRange throw.
        /// </summary>
        public CountryCollection(IList source)
        {
            _impl = new ArrayList();
            _impl.AddRange(source);
        }

        /// <summary>
        /// Checks that an empty source gives a Count of zero.
        /// </summary>
        [TestCase()]
        static void _TestCtor()
        {
            CountryCollection c = new CountryCollection(new ArrayList());
            Test.OK(c.Count == 0);
        }
        #endregion

        // Interface: ICollection
        public void CopyTo(Array array, int index) { _impl.CopyTo(array,index); }

        // Interface: IList

        public CUtils.CCountry this[int index] { get { return (CUtils.CCountry)_impl[index]; } }
        #region ICollection

        public int Count { get { return _impl.Count; } }

        public bool IsSynchronized { get { return _impl.IsSynchronized; } }

        public object SyncRoot { get { return _impl.SyncRoot; } }

        #endregion

        #region IEnumerable
        public IEnumerator GetEnumerator()
        {
            return _impl.GetEnumerator();
        }
        #endregion

        #region IList

        public bool Contains(CUtils.CCountry obj)
        {
            return _impl.Contains(obj);
        }

        bool IList.Contains(object obj)
        {
            // A non-CCountry obj becomes null under 'as' and so differs from obj, giving false
            // without a search; a null obj equals its own null cast and is searched for.
            if ((obj as CUtils.CCountry) != obj)
                return false;
            return Contains((CUtils.CCountry)obj);
        }

        public int IndexOf(CUtils.CCountry obj)
        {
            return _impl.IndexOf(obj);
        }

        int IList.IndexOf(object obj)
        {
            // Same type check as Contains: a value of another type gives -1 without searching,
            // while null is passed on to the typed IndexOf.
            CUtils.CCountry economicSector = obj as CUtils.CCountry;
            if (economicSector != obj)
                return -1;
            return IndexOf(economicSector);
        }

        #region Write IList operations as sorry not supported (MS doesn't make us implement all this)
        object IList.this[int index]
        {
            get { return this[index]; }
            // Reads go through the typed indexer; any write throws, as the list is fixed at
            // construction.
            set { throw new InvalidOperationException(); }
        }

        bool IList.IsFixedSize { get { return true; } }

        bool IList.IsReadOnly { get { return true; } }

        int IList.Add(object obj)
        {
            throw new InvalidOperationException();
        }

        void IList.Insert(int index, object obj)
        {
            throw new InvalidOperationException();
        }

        void IList.Clear()
        {
            throw new InvalidOperationException();
        }

        void IList.Remove(object obj)
        {
            throw new InvalidOperationException();
        }

        void IList.RemoveAt(int index)
        {
            throw new InvalidOperationException();
        }
        #endregion
        #endregion
    }
}
