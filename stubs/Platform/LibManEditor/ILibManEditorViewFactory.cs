// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorViewFactory
    {
        string Name { get; }

        System.Windows.Forms.Control CreateView(PELTELOR.ElreVia.LibManObject.ILibManItem item, int nProjectHandle, System.Guid objectGuid);

        bool AcceptsObject(PELTELOR.ElreVia.LibManObject.ILibManItem item, int nProjectHandle, System.Guid objectGuid);
    }
}
