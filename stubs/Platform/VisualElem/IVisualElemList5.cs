// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList5 : PELTELOR.ElreVia.VisualElem.IVisualElemList4
    {
        int FindElementId(int x, int y);

        int FindToEditId(int x, int y, ref System.Drawing.Rectangle rectElem);

        int FindToModifyId(int x, int y);
    }
}
