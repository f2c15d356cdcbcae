// Stand-in for the platform (declared from what its callers use).
using System.Drawing.Design;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class DeviceDescriptionEditor : UITypeEditor
    {
        public DeviceDescriptionEditor()
        {
        }
    }
}
