// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemEditiorContext
    {
        IVisualElemTargetConstraint[] TargetConstraints { get; }

        IVisualizationStyle CurrentlyActiveStyle { get; }

        object HotkeysConfiguration { get; }

        object AvailableHotkeysProvider { get; }

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }
    }
}
