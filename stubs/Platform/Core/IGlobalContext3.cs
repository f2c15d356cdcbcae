// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IGlobalContext3 : IGlobalContext2
    {
        void SetFlags(long flags);

        long GetFlags();
    }
}
