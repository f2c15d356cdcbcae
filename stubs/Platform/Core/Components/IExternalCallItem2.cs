// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IExternalCallItem2 : IExternalCallItem
    {
    }
}
