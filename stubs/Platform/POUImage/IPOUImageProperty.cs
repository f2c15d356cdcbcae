// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUImage
{
    public interface IPOUImageProperty
    {
        System.Drawing.Image RenderedImage { get; }
    }
}
