// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Set<T>
    {
        public Set()
        {
        }

        public Set(System.Collections.Generic.IEnumerable<string> filteredKeys)
        {
        }
        public bool Contains(T stMessageKey)
        {
            throw new System.NotImplementedException();
        }

        public void Add(T handle)
        {
            throw new System.NotImplementedException();
        }
    }
}
