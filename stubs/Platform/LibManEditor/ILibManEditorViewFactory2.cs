// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorViewFactory2 : PELTELOR.ElreVia.LibManEditor.ILibManEditorViewFactory
    {
        System.Windows.Forms.Control CreateView(PELTELOR.ElreVia.LibManObject.ILibManItem item, int nProjectHandle, System.Guid objectGuid, PELTELOR.ElreVia.Core.LanguageModel.ILibManEditor owner);
    }
}
