// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class KeyedDict<T1, T2>
    {
        public KeyedDict(System.Action<object> arg0)
        {
        }
        public int Count { get; set; }

        public System.Collections.Generic.IEnumerable<T2> Values { get; set; }

        public void Add(object compiledType, T2 exportedTypeSignature)
        {
            throw new System.NotImplementedException();
        }

        public bool TryGetValue(object compiledType, out T2 exportedTypeSignature)
        {
            throw new System.NotImplementedException();
        }

        public void Remove(T1 compilerType)
        {
            throw new System.NotImplementedException();
        }

        public void Add(T2 callable)
        {
            throw new System.NotImplementedException();
        }
    }
}
