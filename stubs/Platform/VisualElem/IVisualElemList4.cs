// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList4 : IVisualElemList3
    {
        void DoAdditionalPainting(Graphics grfx);
    }
}
