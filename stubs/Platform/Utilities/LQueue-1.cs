// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LQueue<T>
    {
        public LQueue(object pendingObjectGuids)
        {
        }

        public LQueue()
        {
        }
        public int Count { get; set; }

        public void Enqueue(T item)
        {
            throw new System.NotImplementedException();
        }

        public T Dequeue()
        {
            throw new System.NotImplementedException();
        }

        public object Peek()
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
