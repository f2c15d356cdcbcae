// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParameter14 : PELTELOR.ElreVia.Core.IParameter13
    {
        void SetLogicalParameter(bool bLog);
    }
}
