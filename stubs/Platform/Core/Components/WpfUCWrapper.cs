// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Components
{
    public class WpfUCWrapper
    {
        public WpfUCWrapper(object arg0, Icon smallIcon, object wizardName, string arg3)
        {
        }
    }
}
