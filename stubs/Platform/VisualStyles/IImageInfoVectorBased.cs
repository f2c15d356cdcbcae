// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IImageInfoVectorBased
    {
        object IntrinsicSize { get; }

        Image RenderIntriniscSize();
    }
}
