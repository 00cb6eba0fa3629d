/*
 * Wraps a caller-supplied IList<T> and refuses items already present, using the wrapped list's
 * Contains for equality. The list passed in is stored, not copied, so changes through either
 * reference are seen by both. Items added directly to that list skip the duplicate check. Reads,
 * removals and enumeration pass straight through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RFCommon
{
    public class UniqueList<T> : IList<T>
    {
        private IList<T> m_InternalList;
        public UniqueList(IList<T> list)
        {
            m_InternalList = list;
        }

        /// <summary>
        /// Returns a read-only view over this wrapper, not a copy.
        /// </summary>
        public ReadOnlyCollection<T> AsReadOnly()
        {
            return new ReadOnlyCollection<T>(this);
        }

        public int IndexOf(T item)
        {
            return m_InternalList.IndexOf(item);
        }

        /// <summary>
        /// A duplicate is ignored silently: the list stays unchanged and no error is raised.
        /// </summary>
        public void Insert(int index, T item)
        {
            if (!m_InternalList.Contains(item))
                m_InternalList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            m_InternalList.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return m_InternalList[index]; }
            // The set is skipped when the value is anywhere in the list, even at this same index,
            // so assigning the element already there is a no-op.
            set
            {
                if (!m_InternalList.Contains(value))
                    m_InternalList[index] = value;
            }
        }

        public void Add(T item)
        {
            if (!m_InternalList.Contains(item))
                m_InternalList.Add(item);
        }

        public void Clear()
        {
            m_InternalList.Clear();
        }

        public bool Contains(T item)
        {
            return m_InternalList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_InternalList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_InternalList.Count; }
        }

        public bool IsReadOnly {
            get { return m_InternalList.IsReadOnly; }
        }

        public bool Remove(T item)
        {
            return m_InternalList.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_InternalList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_InternalList.GetEnumerator();
        }
    }
}
