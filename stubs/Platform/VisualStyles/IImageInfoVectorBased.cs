// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IImageInfoVectorBased
    {
        object IntrinsicSize { get; }

        System.Drawing.Image RenderIntriniscSize();
    }
}
