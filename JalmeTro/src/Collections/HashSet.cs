/*
 * Keeps a set of objects as the keys of a Hashtable whose values are all null, so membership is a
 * key lookup and Add and Remove report whether anything changed.
 */
using System;
using System.Collections;

namespace JalmeTro.Collections
{
    /// <summary>
    /// A set kept in a Hashtable, so objects are told apart by Equals and GetHashCode. Enumeration
    /// order is not defined.
    /// </summary>
    public class HashSet : ISet
    {
        private readonly Hashtable _items = new Hashtable();

        public bool Add(object @object)
        {
            // The check comes first because Hashtable.Add throws ArgumentException on a key
            // already present; a null object makes ContainsKey throw ArgumentNullException.
            if (_items.ContainsKey(@object))
                return false;
            _items.Add(@object, null);
            return true;
        }

        public bool Remove(object @object)
        {
            // Checked first only to report false, since Hashtable.Remove itself ignores a missing
            // key.
            if (!_items.ContainsKey(@object))
                return false;
            _items.Remove(@object);
            return true;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(object @object)
        {
            return _items.ContainsKey(@object);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            _items.Keys.CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return _items.SyncRoot; }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.Keys.GetEnumerator();
        }
    }
}
