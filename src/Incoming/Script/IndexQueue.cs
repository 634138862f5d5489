using System;

namespace Incoming.Script
{
    /// <summary>
    /// A queue that can also be worked from its back, and read by index from the front (0). It
    /// grows when full.
    /// </summary>
    public class IndexQueue<T>
    {
        private T[] items;
        private int head;

        public int count { get; private set; }

        public IndexQueue(int _capacity)
        {
            items = new T[Math.Max(1, _capacity)];
        }

        public T this[int _index]
        {
            get
            {
                if (_index < 0 || _index >= count)
                {
                    throw new ArgumentOutOfRangeException("_index");
                }
                return items[(head + _index) % items.Length];
            }
        }

        public void Enqueue(T _item)
        {
            Grow();
            items[(head + count) % items.Length] = _item;
            count++;
        }

        public T Dequeue()
        {
            T item = Peek();
            items[head] = default(T);
            head = (head + 1) % items.Length;
            count--;
            return item;
        }

        public T Peek()
        {
            return this[0];
        }

        public T PeekReversed()
        {
            return this[count - 1];
        }

        /// <summary>
        /// Puts the item in front of the first one.
        /// </summary>
        public void EnqueueReversed(T _item)
        {
            Grow();
            head = (head + items.Length - 1) % items.Length;
            items[head] = _item;
            count++;
        }

        /// <summary>
        /// Takes the last item out.
        /// </summary>
        public T DequeueReversed()
        {
            T item = PeekReversed();
            items[(head + count - 1) % items.Length] = default(T);
            count--;
            return item;
        }

        private void Grow()
        {
            if (count < items.Length)
            {
                return;
            }
            T[] larger = new T[items.Length * 2];
            for (int i = 0; i < count; i++)
            {
                larger[i] = items[(head + i) % items.Length];
            }
            items = larger;
            head = 0;
        }
    }
}
