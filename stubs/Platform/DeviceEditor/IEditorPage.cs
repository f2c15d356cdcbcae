// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IEditorPage
    {
        string PageName { get; }

        /// <summary>The page's control, shown as a tab of the device editor.</summary>
        System.Windows.Forms.Control Control { get; }

        void Reload();

        void Select(long nPosition, int nLength);
    }
}
