// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem17 : IVisualElem16
    {
        string ElementName { get; }

        bool RectangleType { get; }

        void GetRect(ref Rectangle rect, bool arg1, bool arg2, bool arg3);
    }
}
