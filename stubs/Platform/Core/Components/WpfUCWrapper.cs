// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class WpfUCWrapper
    {
        public WpfUCWrapper(object arg0, System.Drawing.Icon smallIcon, object wizardName, string arg3)
        {
        }
    }
}
