// Stand-in for the old non-generic Iesi.Collections sets (ISet, Set, HashedSet, HybridSet), which
// NuGet no longer serves (Iesi.Collections 4.x dropped them). Written from this project's calls and
// holding only the members it uses. Elements keep their insertion order, and the enumerators
// support Reset.
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Iesi.Collections
{
    /// <summary>
    /// A collection of distinct objects.
    /// </summary>
    public interface ISet : ICollection
    {
        bool Add(object o);
        bool AddAll(ICollection c);
        bool Contains(object o);
        bool Remove(object o);
        void Clear();
        /// <summary>A new set holding the elements of this set and of the given one.</summary>
        ISet Union(ISet a);
        /// <summary>A new set holding the elements of this set that the given one lacks.</summary>
        ISet Minus(ISet a);
    }

    /// <summary>
    /// Base of the set classes; Union and Minus return a new set of the same class.
    /// </summary>
    public abstract class Set : ISet
    {
        private readonly OrderedDictionary items = new OrderedDictionary();

        /// <summary>Returns false when the element was already present.</summary>
        public bool Add(object o)
        {
            if (items.Contains(o))
                return false;
            items.Add(o, null);
            return true;
        }

        /// <summary>Returns true when the set changed.</summary>
        public bool AddAll(ICollection c)
        {
            bool changed = false;
            foreach (object o in c)
                changed |= Add(o);
            return changed;
        }

        public bool Contains(object o)
        {
            return items.Contains(o);
        }

        /// <summary>Returns false when the element was not present.</summary>
        public bool Remove(object o)
        {
            if (!items.Contains(o))
                return false;
            items.Remove(o);
            return true;
        }

        public void Clear()
        {
            items.Clear();
        }

        public ISet Union(ISet a)
        {
            Set result = (Set)Activator.CreateInstance(GetType());
            result.AddAll(this);
            result.AddAll(a);
            return result;
        }

        public ISet Minus(ISet a)
        {
            Set result = (Set)Activator.CreateInstance(GetType());
            foreach (object o in this)
                if (!a.Contains(o))
                    result.Add(o);
            return result;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            items.Keys.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return items.Keys.GetEnumerator();
        }
    }

    /// <summary>
    /// A set backed by a hash table.
    /// </summary>
    public class HashedSet : Set
    {
    }

    /// <summary>
    /// A set meant to stay small; it behaves as HashedSet.
    /// </summary>
    public class HybridSet : Set
    {
    }
}
