// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList5 : IVisualElemList4
    {
        int FindElementId(int x, int y);

        int FindToEditId(int x, int y, ref Rectangle rectElem);

        int FindToModifyId(int x, int y);
    }
}
