// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager16 : IObjectManager15
    {
    }
}
