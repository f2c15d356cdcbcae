// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Utilities
{
    public class LStack<T>
    {
        public LStack()
        {
        }
        public int Count { get; set; }

        public IEnumerable ToArray()
        {
            throw new NotImplementedException();
        }

        public void Push(T id)
        {
            throw new NotImplementedException();
        }

        public T Peek()
        {
            throw new NotImplementedException();
        }

        public T Pop()
        {
            throw new NotImplementedException();
        }

        public bool Contains(object name)
        {
            throw new NotImplementedException();
        }
    }
}
