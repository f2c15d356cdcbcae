// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSectionList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TargetSettings.ITargetSection>
    {
        object this[string arg0] { get; }
    }
}
