// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSectionList
    {
        PELTELOR.ElreVia.Core.TargetSettings.ITargetSection this[string stName] { get; }
    }
}
