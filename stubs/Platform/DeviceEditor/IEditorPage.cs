// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IEditorPage
    {
        string PageName { get; }

        void Reload();

        void Select(long nPosition, int nLength);
    }
}
