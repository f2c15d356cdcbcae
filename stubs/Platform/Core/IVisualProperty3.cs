// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualProperty3 : PELTELOR.ElreVia.Core.IVisualProperty2
    {
        PELTELOR.ElreVia.Core.Objects.VisualUsageType UsageType { get; }

        bool Internal { get; }
    }
}
