// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.Core
{
    public interface IPreCompileContext5 : IPreCompileContext4
    {
    }
}
