// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor
{
    public interface IVisualEditorRenderer
    {
        PELTELOR.ElreVia.Core.IVisuState VisuState { get; }
    }
}
