// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext5 : PELTELOR.ElreVia.Core.Objects.ICompileContext4
    {
        bool IsUpToDate(out bool state);
    }
}
