// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ICustomizedLibManEditorViewFactorySelector
    {
        void EditEditorViewFactoryList(LList<ILibManEditorViewFactory> viewFactories, ILibManItem selectedLibItem, object projectHandle, object objectGuid);
    }
}
