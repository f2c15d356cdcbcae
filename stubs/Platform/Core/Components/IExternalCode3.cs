// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IExternalCode3 : IExternalCode2
    {
    }
}
