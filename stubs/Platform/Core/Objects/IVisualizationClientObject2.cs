// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualizationClientObject2 : PELTELOR.ElreVia.Core.Objects.IVisualizationClientObject
    {
        PELTELOR.ElreVia.Core.ICommonVisualizationClientViewSettings CommonViewSettings { get; }
    }
}
