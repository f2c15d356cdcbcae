// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.FdtIntegration;

namespace PELTELOR.ElreVia.Core
{
    public interface IFdtIntegrationProvider
    {
        IFdtIntegration Value { get; }
    }
}
