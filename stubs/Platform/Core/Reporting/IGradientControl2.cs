// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Reporting
{
    public interface IGradientControl2 : IGradientControl
    {
    }
}
