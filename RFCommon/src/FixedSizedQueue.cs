/*
 * Bounded queue that keeps only the latest Size items, dropping the oldest after each Enqueue.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace RFCommon
{
    public class FixedSizedQueue<T>
    {
        public int Size { get; private set; }

        private readonly ConcurrentQueue<T> queue = new ConcurrentQueue<T>();

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        public void Enqueue(T obj)
        {
            queue.Enqueue(obj);
            // With Size 3, enqueuing 1, 2, 3 and 4 leaves 2, 3, 4, and a Size of 0 leaves the
            // queue empty after each call.
            while (queue.Count > Size)
            {
                T outObj;
                queue.TryDequeue(out outObj);
            }
        }
        public List<T> ToList()
        {
            return (queue?.ToList());
        }
    }
}
