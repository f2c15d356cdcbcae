// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ActionEditor
{
    public interface IActionEditor : PELTELOR.ElreVia.Core.Views.IEditorView
    {
        void Initialize(object v);
    }
}
