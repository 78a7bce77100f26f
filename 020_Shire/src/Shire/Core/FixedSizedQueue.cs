using System.Collections.Generic;

namespace Shire.Core
{
    /// <summary>
    /// A fixed size queue. When you enqueue an element and
    /// the defined number of elements is exceeded,
    /// the top element will be removed.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FixedSizedQueue<T> : Queue<T>
    {
        public int Size { get; private set; }

        private readonly object syncObject = new object();

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        /// <summary>
        /// This hides Queue.Enqueue, so a call through a Queue&lt;T&gt; reference skips trimming.
        /// The oldest items are dropped until Count is at most Size.
        /// </summary>
        public new void Enqueue(T obj)
        {
            base.Enqueue(obj);
            lock (syncObject)
            {
                while (Count > Size)
                {
                    Dequeue();
                }
            }
        }
    }
}
