// Stand-in for the platform's utilities: a pair of values (a value type, so it can be absent as Pair?).
namespace PELTELOR.ElreVia.Utilities
{
    public struct Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            this.first = first;
            this.second = second;
        }

        public T1 first;

        public T2 second;
    }
}
