// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager16 : IObjectManager15
    {
    }
}
