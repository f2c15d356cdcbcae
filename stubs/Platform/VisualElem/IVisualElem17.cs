// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem17 : PELTELOR.ElreVia.VisualElem.IVisualElem16
    {
        string ElementName { get; }

        bool RectangleType { get; }

        void GetRect(ref System.Drawing.Rectangle rect, bool arg1, bool arg2, bool arg3);
    }
}
