// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ActionEditor
{
    public interface IActionEditor : IEditorView
    {
        void Initialize(object v);
    }
}
