// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LDictionaryCI<T>
    {
        public LDictionaryCI()
        {
        }
        public object Values { get; set; }

        public T this[object stJump]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public bool ContainsKey(object stJump)
        {
            throw new System.NotImplementedException();
        }

        public void Add(T value, T labels)
        {
            throw new System.NotImplementedException();
        }

        public bool TryGetValue(string stAction, out T actAssoc)
        {
            throw new System.NotImplementedException();
        }
    }
}
