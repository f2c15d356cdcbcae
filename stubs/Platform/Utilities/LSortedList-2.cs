// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LSortedList<T1, T2>
    {
        public LSortedList(object commonStringComparer)
        {
        }

        public LSortedList()
        {
        }
        public System.Collections.Generic.IList<PELTELOR.ElreVia.InputAssistant.IInputAssistantItem> Values { get; set; }

        public int Count { get; set; }

        public T2 this[T1 iSm]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public bool TryGetValue(T1 iSm, out T2 entryArray)
        {
            throw new System.NotImplementedException();
        }

        public void Add(T1 stValue, T2 slaveinfo)
        {
            throw new System.NotImplementedException();
        }

        public bool ContainsKey(T1 stValue)
        {
            throw new System.NotImplementedException();
        }

        public int IndexOfKey(T1 key)
        {
            throw new System.NotImplementedException();
        }
    }
}
