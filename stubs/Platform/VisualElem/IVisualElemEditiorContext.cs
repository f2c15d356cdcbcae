// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemEditiorContext
    {
        PELTELOR.ElreVia.VisualElem.IVisualElemTargetConstraint[] TargetConstraints { get; }

        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle CurrentlyActiveStyle { get; }

        object HotkeysConfiguration { get; }

        object AvailableHotkeysProvider { get; }

        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }
    }
}
