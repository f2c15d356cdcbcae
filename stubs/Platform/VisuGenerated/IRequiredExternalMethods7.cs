// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IRequiredExternalMethods7 : IRequiredExternalMethods6
    {
    }
}
