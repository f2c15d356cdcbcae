// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemTransformation
    {
        bool IsRotation { get; }

        void RotatePoint(ref Point ptLeftBottom);
    }
}
