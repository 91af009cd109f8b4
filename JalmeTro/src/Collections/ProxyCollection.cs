/*
 * Wraps a non-generic list so that each change is first reported to a caller-supplied hook and
 * only then applied to the wrapped list, while reads go straight through. Each mutating member
 * calls its hook before touching the backing list, so the hook sees the list as it was, and a hook
 * that throws stops the change. The constructors pick the hooks: all throwing, which gives a
 * read-only view; add and remove only, with clear, insert, remove-at and set rebuilt from those
 * two; or all six, where a missing hook does nothing. MakeReadOnlyCopy snapshots any collection
 * behind a proxy whose hooks all throw.
 */
using System;
using System.Collections;

using JalmeTro.Testing;
using Test = JalmeTro.Testing.Test;

namespace JalmeTro.Collections
{
    public class ProxyCollection : IList
    {
        /// <summary>
        /// Every hook receives the proxy itself, so it can read the proxy's current contents, which
        /// still hold the state from before the change.
        /// </summary>
        public delegate void AddDelegate(ProxyCollection listProxy, object obj);
        public delegate void ClearDelegate(ProxyCollection listProxy);
        public delegate void InsertDelegate(ProxyCollection listProxy, int index, object obj);
        public delegate void RemoveDelegate(ProxyCollection listProxy, object obj);
        public delegate void RemoveAtDelegate(ProxyCollection listProxy, int index);
        public delegate void SetDelegate(ProxyCollection listProxy, int index, object obj);

        private readonly IList _impl;
        private readonly AddDelegate _addDelegate;
        private readonly ClearDelegate _clearDelegate;
        private readonly InsertDelegate _insertDelegate;
        private readonly RemoveDelegate _removeDelegate;
        private readonly RemoveAtDelegate _removeAtDelegate;
        private readonly SetDelegate _setDelegate;

        /// <summary>
        /// These throw before the backing list is touched, so a rejected call leaves the list
        /// unchanged.
        /// </summary>
        private static void _NotSupportedAdd (ProxyCollection listProxy, object obj) { throw new NotSupportedException(); }
        private static void _NotSupportedClear (ProxyCollection listProxy) { throw new NotSupportedException(); }
        private static void _NotSupportedInsert (ProxyCollection listProxy, int index, object obj) { throw new NotSupportedException(); }
        private static void _NotSupportedRemove (ProxyCollection listProxy, object obj) { throw new NotSupportedException(); }
        private static void _NotSupportedRemoveAt (ProxyCollection listProxy, int index) { throw new NotSupportedException(); }
        private static void _NotSupportedSet (ProxyCollection listProxy, int index, object obj) { throw new NotSupportedException(); }
        
        /// <summary>
        /// These let the call pass straight through to the backing list.
        /// </summary>
        private static void _NoopAdd (ProxyCollection listProxy, object obj) {}
        private static void _NoopClear (ProxyCollection listProxy) {}
        private static void _NoopInsert (ProxyCollection listProxy, int index, object obj) {}
        private static void _NoopRemove (ProxyCollection listProxy, object obj) {}
        private static void _NoopRemoveAt (ProxyCollection listProxy, int index) {}
        private static void _NoopSet (ProxyCollection listProxy, int index, object obj) {}

        /// <summary>
        /// Reports a clear as one remove per item. It loops over a copied snapshot, so a remove
        /// hook that changes the list does not break the loop.
        /// </summary>
        private static void _SyntheticClear(ProxyCollection listProxy)
        {
            object[] objs = new object[listProxy.Count];
            listProxy.CopyTo(objs, 0);
            foreach (object obj in objs)
                listProxy._removeDelegate(listProxy, obj);
        }
        
        /// <summary>
        /// The index is ignored: an insert is reported to the add hook with only the item, not its
        /// position.
        /// </summary>
        private static void _SyntheticInsert(ProxyCollection listProxy, int index, object obj)
        {
            listProxy._addDelegate(listProxy, obj);
        }
        
        /// <summary>
        /// The backing list has not changed yet, so this reads the item still at the index. For
        /// example, RemoveAt(1) on [a, b] reports the removal of b.
        /// </summary>
        private static void _SyntheticRemoveAt(ProxyCollection listProxy, int index)
        {
            listProxy._removeDelegate(listProxy, listProxy[index]);
        }

        /// <summary>
        /// Reports a replacement as the old item's removal followed by the new item's addition. For
        /// example, setting index 0 of [a, b] to c reports remove a, then add c, and the indexer
        /// then stores c.
        /// </summary>
        private static void _SyntheticSet(ProxyCollection listProxy, int index, object obj)
        {
            listProxy._removeDelegate(listProxy, listProxy[index]);
            listProxy._addDelegate(listProxy, obj);
        }

        public static readonly AddDelegate NotSupportedAddDelegate = 
            new AddDelegate(_NotSupportedAdd);
        public static readonly ClearDelegate NotSupportedClearDelegate = 
            new ClearDelegate(_NotSupportedClear);
        public static readonly InsertDelegate NotSupportedInsertDelegate = 
            new InsertDelegate(_NotSupportedInsert);
        public static readonly RemoveDelegate NotSupportedRemoveDelegate =
            new RemoveDelegate(_NotSupportedRemove);
        public static readonly RemoveAtDelegate NotSupportedRemoveAtDelegate =
            new RemoveAtDelegate(_NotSupportedRemoveAt);
        public static readonly SetDelegate NotSupportedSetDelegate =
            new SetDelegate(_NotSupportedSet);

        public static readonly AddDelegate NoopAddDelegate = 
            new AddDelegate(_NoopAdd);
        public static readonly ClearDelegate NoopClearDelegate = 
            new ClearDelegate(_NoopClear);
        public static readonly InsertDelegate NoopInsertDelegate =
            new InsertDelegate(_NoopInsert);
        public static readonly RemoveDelegate NoopRemoveDelegate = 
            new RemoveDelegate(_NoopRemove);
        public static readonly RemoveAtDelegate NoopRemoveAtDelegate = 
            new RemoveAtDelegate(_NoopRemoveAt);
        public static readonly SetDelegate NoopSetDelegate = 
            new SetDelegate(_NoopSet);

        public static readonly ClearDelegate SyntheticClearDelegate = 
            new ClearDelegate(_SyntheticClear);
        public static readonly InsertDelegate SyntheticInsertDelegate =
            new InsertDelegate(_SyntheticInsert);
        public static readonly RemoveAtDelegate SyntheticRemoveAtDelegate = 
            new RemoveAtDelegate(_SyntheticRemoveAt);
        public static readonly SetDelegate SyntheticSetDelegate =
            new SetDelegate(_SyntheticSet);

        /// <summary>
        /// Every hook throws, so every mutating call fails and IsReadOnly returns true.
        /// </summary>
        public ProxyCollection(IList impl)
        {
            _impl = impl;
            _addDelegate = NotSupportedAddDelegate;
            _clearDelegate = NotSupportedClearDelegate;
            _insertDelegate = NotSupportedInsertDelegate;
            _removeDelegate = NotSupportedRemoveDelegate;
            _removeAtDelegate = NotSupportedRemoveAtDelegate;
            _setDelegate = NotSupportedSetDelegate;
        }

        /// <summary>
        /// The four derived hooks all go through the add and remove hooks. If null is passed for
        /// either, a no-op is used in its place, and IsReadOnly then returns false unless the
        /// backing list is read-only.
        /// </summary>
        public ProxyCollection(IList impl, AddDelegate addDelegate, RemoveDelegate removeDelegate)
        {
            _impl = impl;
            _addDelegate = addDelegate != null ? addDelegate : NoopAddDelegate;
            _removeDelegate = removeDelegate != null ? removeDelegate : NoopRemoveDelegate;
            
            _clearDelegate = SyntheticClearDelegate;
            _insertDelegate = SyntheticInsertDelegate;
            _removeAtDelegate = SyntheticRemoveAtDelegate;
            _setDelegate = SyntheticSetDelegate;
        }

        /// <summary>
        /// A null hook becomes a no-op here, not a derived hook, so that operation reaches the
        /// backing list without being reported.
        /// </summary>
        public ProxyCollection(IList impl, 
                               AddDelegate addDelegate,
                               ClearDelegate clearDelegate,
                               InsertDelegate insertDelegate,
                               RemoveDelegate removeDelegate,
                               RemoveAtDelegate removeAtDelegate,
                               SetDelegate setDelegate)
        {
            _impl = impl;
            _addDelegate = addDelegate != null ? addDelegate : NoopAddDelegate;
            _clearDelegate = clearDelegate != null ? clearDelegate : NoopClearDelegate;
            _insertDelegate = insertDelegate != null ? insertDelegate: NoopInsertDelegate;
            _removeDelegate = removeDelegate != null ? removeDelegate : NoopRemoveDelegate;
            _removeAtDelegate = removeAtDelegate != null ? removeAtDelegate : NoopRemoveAtDelegate;
            _setDelegate = setDelegate != null ? setDelegate : NoopSetDelegate;
        }

        public static ProxyCollection MakeReadOnlyCopy(ICollection collection)
        {
            IList copy;
            return MakeReadOnlyCopy(collection, out copy);
        }

        /// <summary>
        /// The returned proxy rejects every change, but the out parameter hands back the backing
        /// ArrayList. That list stays writable, and any change made to it shows through the proxy.
        /// </summary>
        public static ProxyCollection MakeReadOnlyCopy(ICollection collection, out IList copy)
        {
            ArrayList arrayList = new ArrayList(collection.Count);
            arrayList.AddRange(collection);
            copy = arrayList;
            return new ProxyCollection(copy);
        }

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            _impl.CopyTo(array, index);
        }

        public int Count
        {
            get { return _impl.Count; }
        }

        public bool IsSynchronized
        {
            get { return _impl.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return _impl.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _impl.GetEnumerator();
        }

        /// <summary>
        /// The enumerator belongs to the backing list. The test checks that reading Current throws
        /// InvalidOperationException once MoveNext has returned false and the list has since
        /// changed.
        /// </summary>
        [TestCase(TestAction.RunAlways)]
        private static void _TestGetEnumerator()
        {
            ProxyCollection pc = new ProxyCollection(new ArrayList(), NoopAddDelegate, NoopRemoveDelegate);
            IEnumerator e = pc.GetEnumerator();
            Test.OK(e != null);
            Test.OK(! e.MoveNext());
            pc.Add(null);
            bool error = false;
            try
            {
                object o = e.Current;
            }
            catch (InvalidOperationException)
            {
                error = true;
            }
            Test.OK(error);
        }

        #endregion

        #region IList Members

        public bool Contains(object obj)
        {
          return _impl.Contains(obj);
        }

        public int IndexOf(object obj)
        {
          return _impl.IndexOf(obj);
        }

        public object this[int index] 
        {
            get { return _impl[index]; }
            set
            {
                // The hook runs while the old value is still at the index, which the derived set
                // relies on. If the hook throws, no value is stored.
                _setDelegate(this, index, value);
                _impl[index] = value;
            }
        }

        public bool IsFixedSize
        {
            get { return _impl.IsFixedSize; }
        }

        public bool IsReadOnly
        {
            get
            {
                // Returns true when add and remove throw and each of the other four hooks either
                // throws or is a derived hook, since those call only add and remove. It also
                // returns true whenever the backing list itself is read-only.
                return (_addDelegate == NotSupportedAddDelegate &&
                    _removeDelegate == NotSupportedRemoveDelegate &&
                    (_clearDelegate == NotSupportedClearDelegate || _clearDelegate == SyntheticClearDelegate) &&
                    (_insertDelegate == NotSupportedInsertDelegate || _insertDelegate == SyntheticInsertDelegate) &&
                    (_removeAtDelegate == NotSupportedRemoveAtDelegate || _removeAtDelegate == SyntheticRemoveAtDelegate) &&
                    (_setDelegate == NotSupportedSetDelegate || _setDelegate == SyntheticSetDelegate)) ||
                    _impl.IsReadOnly;
            }
        }

        public int Add(object obj)
        {
            // Because the hook runs first, a throwing hook means the item is never added. The
            // index that is returned comes from the backing list.
            _addDelegate(this, obj);
            return _impl.Add(obj);
        }

        public void Clear()
        {
            // The hook runs before the backing list is emptied, so the derived clear can still
            // read every item.
            _clearDelegate(this);
            _impl.Clear();
        }

        public void Insert(int index, object obj)
        {
            // The derived insert hook reports an add, but the item still goes in at the given
            // index.
            _insertDelegate(this, index, obj);
            _impl.Insert(index, obj);
        }

        public void Remove(object obj)
        {
            _removeDelegate(this, obj);
            _impl.Remove(obj);
        }

        public void RemoveAt(int index)
        {
            // The hook runs first so that the derived hook can still read the item at the index.
            _removeAtDelegate(this, index);
            _impl.RemoveAt(index);
        }

        #endregion
    }
}
