// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ICustomizedLibManEditorViewFactorySelector
    {
        void EditEditorViewFactoryList(PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.LibManEditor.ILibManEditorViewFactory> viewFactories, PELTELOR.ElreVia.LibManObject.ILibManItem selectedLibItem, object projectHandle, object objectGuid);
    }
}
