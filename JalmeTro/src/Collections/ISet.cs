using System;
using System.Collections;

namespace JalmeTro.Collections
{
    /// <summary>
    /// A collection that holds each object at most once. Add and Remove tell whether the set
    /// changed.
    /// </summary>
    public interface ISet : ICollection
    {
        bool Add(object @object);
        bool Remove(object @object);
        void Clear();
        bool Contains(object @object);
    }
}
