// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualManagerViewSettings10 : IVisualManagerViewSettings9
    {
        bool SemiTransparentDrawingActive { get; }
    }
}
