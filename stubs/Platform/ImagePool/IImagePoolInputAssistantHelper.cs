// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolInputAssistantHelper
    {
        string OpenImagePoolInputAssistantDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Control control, string stValue);

        void Initialize(int nProjectHandle, System.Guid objectGuid);
    }
}
