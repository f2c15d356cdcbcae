// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolInputAssistantHelper
    {
        string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control control, string stValue);

        void Initialize(int nProjectHandle, Guid objectGuid);
    }
}
