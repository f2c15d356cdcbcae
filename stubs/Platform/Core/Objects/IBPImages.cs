// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IBPImages
    {
        System.Drawing.Image GetImageForBreakpoint(PELTELOR.ElreVia.Core.IBP6 arg0);
    }
}
