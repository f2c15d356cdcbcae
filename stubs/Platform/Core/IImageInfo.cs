// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IImageInfo
    {
        System.Drawing.Image Image { get; }

        System.Exception ImageAccessException { get; }
    }
}
