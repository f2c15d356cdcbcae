// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IBPImages
    {
        Image GetImageForBreakpoint(IBP6 arg0);
    }
}
