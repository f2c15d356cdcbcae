// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualManagerViewSettings10 : PELTELOR.ElreVia.Core.IVisualManagerViewSettings9
    {
        bool SemiTransparentDrawingActive { get; }
    }
}
