// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorViewFactory3 : PELTELOR.ElreVia.LibManEditor.ILibManEditorViewFactory2
    {
        System.Windows.Forms.Control CreateView(PELTELOR.ElreVia.LibManObject.ILibManItem item, int nProjectHandle, System.Guid objectGuid, PELTELOR.ElreVia.Core.LanguageModel.ILibManEditor owner, bool bTopLevelItem);
    }
}
