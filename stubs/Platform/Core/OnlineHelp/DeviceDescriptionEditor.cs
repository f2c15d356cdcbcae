// Stand-in for the platform (declared from what its callers use).
using System.Drawing.Design;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class DeviceDescriptionEditor : UITypeEditor
    {
        public DeviceDescriptionEditor()
        {
        }
    }
}
