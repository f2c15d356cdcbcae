// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSectionList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.TargetSettings.ITargetSection>
    {
        PELTELOR.ElreVia.Core.TargetSettings.ITargetSection this[string stName] { get; }

        PELTELOR.ElreVia.Core.TargetSettings.ITargetSection this[int nIndex] { get; }

        int Count { get; }
    }
}
