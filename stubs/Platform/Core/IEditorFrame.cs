// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEditorFrame
    {
        void DisplayContextMenu(System.Guid empty, object arg1, object arg2, PELTELOR.ElreVia.Core.Views.IVisualEditor3 arg3, System.Drawing.Point arg4);
    }
}
