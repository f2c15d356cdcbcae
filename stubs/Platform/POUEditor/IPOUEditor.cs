// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUEditor
{
    public interface IPOUEditor : IEditorView
    {
        IEditorView ImplementationEditorView { get; }

        void Initialize(object v);
    }
}
