// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemTransformation
    {
        bool IsRotation { get; }

        void RotatePoint(ref System.Drawing.Point ptLeftBottom);
    }
}
