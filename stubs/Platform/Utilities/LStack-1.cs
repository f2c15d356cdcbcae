// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LStack<T>
    {
        public LStack()
        {
        }
        public int Count { get; set; }

        public System.Collections.IEnumerable ToArray()
        {
            throw new System.NotImplementedException();
        }

        public void Push(T id)
        {
            throw new System.NotImplementedException();
        }

        public T Peek()
        {
            throw new System.NotImplementedException();
        }

        public T Pop()
        {
            throw new System.NotImplementedException();
        }

        public bool Contains(object name)
        {
            throw new System.NotImplementedException();
        }
    }
}
