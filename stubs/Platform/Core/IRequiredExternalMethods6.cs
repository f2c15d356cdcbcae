// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IRequiredExternalMethods6 : IRequiredExternalMethods5
    {
    }
}
