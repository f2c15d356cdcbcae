// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IImageInfoVectorBased
    {
        System.Drawing.Size IntrinsicSize { get; }

        Image RenderIntriniscSize();
    }
}
