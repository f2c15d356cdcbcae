// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    public interface IVisuNavigatorVisuNode
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        ITreeTableNode Parent { get; }
    }
}
