using System.Collections.Generic;

namespace AI
{
    /// <summary>
    /// Last in, first out, holding at most the newest capacity items: a push onto a full stack
    /// drops the oldest item.
    /// </summary>
    public class LimitedStack<T>
    {
        private readonly int capacity;
        private readonly LinkedList<T> items = new LinkedList<T>();

        public LimitedStack(int capacity)
        {
            this.capacity = capacity;
        }

        public void Push(T item)
        {
            if (capacity <= 0) { return; }
            items.AddLast(item);
            if (items.Count > capacity)
            {
                items.RemoveFirst();
            }
        }

        /// <summary>
        /// Throws on an empty stack, like Stack of T.
        /// </summary>
        public T Pop()
        {
            if (items.Count == 0)
            {
                throw new System.InvalidOperationException("Stack empty.");
            }
            T item = items.Last.Value;
            items.RemoveLast();
            return item;
        }

        public void Clear()
        {
            items.Clear();
        }

        public int Count
        {
            get { return items.Count; }
        }
    }
}
