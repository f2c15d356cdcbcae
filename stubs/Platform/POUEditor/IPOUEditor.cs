// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUEditor
{
    public interface IPOUEditor : PELTELOR.ElreVia.Core.Views.IEditorView
    {
        object ImplementationEditorView { get; }

        void Initialize(object v);
    }
}
