// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IModuleConnection
    {
        PELTELOR.ElreVia.Composer.IModuleInstance Target { get; }

        PELTELOR.ElreVia.Utilities.ESlotOwnership Ownership { get; }
    }
}
