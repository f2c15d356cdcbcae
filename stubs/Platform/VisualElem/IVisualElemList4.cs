// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList4 : PELTELOR.ElreVia.VisualElem.IVisualElemList3
    {
        void DoAdditionalPainting(System.Drawing.Graphics grfx);
    }
}
