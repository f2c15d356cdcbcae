// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorUtilities
{
    public class NetworkNodeRenderer
    {
        public NetworkNodeRenderer(ImageList networkImageList)
        {
        }
    }
}
