// Stand-in for the platform's utilities: a ring buffer of fixed capacity over a list's storage; it
// takes over the list's last elements, and an element added to a full buffer replaces the oldest.
// Index 0 is the oldest element.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class RingBuffer<T> : IList<T>
    {
        private readonly T[] _items;
        private int _start;
        private int _count;

        public RingBuffer(IList<T> store, int capacity)
        {
            _items = new T[capacity];
            for (int i = Math.Max(0, store.Count - capacity); i < store.Count; i++)
                Add(store[i]);
        }

        public int Capacity { get { return _items.Length; } }

        public int Count { get { return _count; } }

        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { return _items[Slot(index)]; }
            set { _items[Slot(index)] = value; }
        }

        private int Slot(int index)
        {
            if (index < 0 || index >= _count)
                throw new ArgumentOutOfRangeException("index");
            return (_start + index) % _items.Length;
        }

        public void Add(T item)
        {
            if (_items.Length == 0)
                return;
            if (_count < _items.Length)
                _items[(_start + _count++) % _items.Length] = item;
            else
            {
                _items[_start] = item;
                _start = (_start + 1) % _items.Length;
            }
        }

        public void Clear()
        {
            Array.Clear(_items, 0, _items.Length);
            _start = 0;
            _count = 0;
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < _count; i++)
                if (EqualityComparer<T>.Default.Equals(this[i], item))
                    return i;
            return -1;
        }

        public bool Contains(T item) { return IndexOf(item) >= 0; }

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < _count; i++)
                array[arrayIndex + i] = this[i];
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < _count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void Insert(int index, T item) { throw new NotSupportedException(); }

        public bool Remove(T item) { throw new NotSupportedException(); }

        public void RemoveAt(int index) { throw new NotSupportedException(); }
    }
}
