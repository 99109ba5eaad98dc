/*
 * A queue whose operations each lock the inner Queue, so threads can enqueue and dequeue
 * concurrently; it never waits for items, and Dequeue on an empty queue throws
 * InvalidOperationException just as Queue does.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Brarorix.Concept.Global.ExternalThreadExecuter
{
    public class BlockingQueue<T> : IEnumerable<T>
    {
        private readonly Queue<T> queue = new Queue<T>();

        public int Count()
        {
            lock (queue)
            {
                return queue.Count;
            }
        }

        public T Dequeue()
        {
            lock (queue)
            {
                return queue.Dequeue();
            }
        }

        public void Enqueue(T data)
        {
            if (data == null) throw new ArgumentNullException("data");
            lock (queue)
            {
                queue.Enqueue(data);
            }
        }

        public void Clear()
        {
            lock (queue)
            {
                queue.Clear();
            }
        }

        /// <summary>
        /// Enumerating drains the queue: each step dequeues, and the loop ends only with the
        /// InvalidOperationException thrown once the queue is empty, so callers have to catch it.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            while (true)
            {
                yield return Dequeue();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }
    }
}
