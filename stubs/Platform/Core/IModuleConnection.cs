// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IModuleConnection
    {
        IModuleInstance Target { get; }

        ESlotOwnership Ownership { get; }
    }
}
