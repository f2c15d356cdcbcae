// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorUtilities
{
    public class NetworkNodeRenderer
    {
        public NetworkNodeRenderer(System.Windows.Forms.ImageList networkImageList)
        {
        }
    }
}
