// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IHasParentSlot
    {
        PELTELOR.ElreVia.Composer.IModuleSlotObject ParentSlotObject { get; }
    }
}
