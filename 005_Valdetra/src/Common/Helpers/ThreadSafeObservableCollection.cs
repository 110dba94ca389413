/*
 * A list guarded by a lock, so several threads can add, remove and look up items. Enumeration
 * walks a snapshot taken under the lock, so a handler may remove an item while another thread is
 * still going through the collection.
 */
using System.Collections;
using System.Collections.Generic;

namespace Valdetra.Common.Helpers
{
    public class ThreadSafeObservableCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly object lockObject = new object();

        public void Add(T item)
        {
            lock (lockObject)
            {
                items.Add(item);
            }
        }

        public bool Remove(T item)
        {
            lock (lockObject)
            {
                return items.Remove(item);
            }
        }

        public bool Contains(T item)
        {
            lock (lockObject)
            {
                return items.Contains(item);
            }
        }

        public void Clear()
        {
            lock (lockObject)
            {
                items.Clear();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (lockObject)
            {
                return ((IEnumerable<T>)items.ToArray()).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
