// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUImage
{
    public interface IPOUImageProperty2 : PELTELOR.ElreVia.POUImage.IPOUImageProperty
    {
        System.Drawing.Image RenderedImage { get; }
    }
}
