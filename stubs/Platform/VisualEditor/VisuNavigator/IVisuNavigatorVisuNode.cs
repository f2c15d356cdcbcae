// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    public interface IVisuNavigatorVisuNode
    {
        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent { get; }
    }
}
