// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IImageInfo
    {
        PELTELOR.ElreVia.Core.IImage Image { get; }

        object ImageAccessException { get; }
    }
}
