// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    public interface ICompoundVisualEditor : PELTELOR.ElreVia.Core.Views.IEditorView
    {
        IVisualEditor VisualEditor { get; }
    }
}
