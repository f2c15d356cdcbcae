// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILoggerPosTree : PELTELOR.ElreVia.Core.Objects.ILoggerPos
    {
        int SlotIndex { get; }

        System.Guid ModuleInstanceGuid { get; }
    }
}
