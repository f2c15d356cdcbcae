// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IParameter14 : IParameter13
    {
        void SetLogicalParameter(bool bLog);
    }
}
