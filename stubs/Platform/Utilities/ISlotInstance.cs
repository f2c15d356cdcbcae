// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ISlotInstance
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.IModuleConnection> Modules { get; }

        string SlotId { get; }
    }
}
