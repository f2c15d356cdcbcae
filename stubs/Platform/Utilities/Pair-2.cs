// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            this.first = first;
            this.second = second;
        }

        public Pair()
        {
        }
        public T2 second { get; set; }

        public T1 first { get; set; }

        public IValue Value { get; set; }

        public bool HasValue { get; set; }
    }
}
