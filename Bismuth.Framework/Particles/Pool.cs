using System.Collections.Generic;

namespace Bismuth.Framework.Particles
{
    /// <summary>
    /// Items made up front and reused. Fetch makes a new item when the pool is empty, so effects
    /// never run out; Insert gives an item back.
    /// </summary>
    public class Pool<T> where T : new()
    {
        private readonly Stack<T> _items;

        public Pool(int capacity)
        {
            _items = new Stack<T>(capacity);

            for (int i = 0; i < capacity; i++)
            {
                _items.Push(new T());
            }
        }

        public T Fetch()
        {
            return _items.Count > 0 ? _items.Pop() : new T();
        }

        public void Insert(T item)
        {
            _items.Push(item);
        }
    }
}
