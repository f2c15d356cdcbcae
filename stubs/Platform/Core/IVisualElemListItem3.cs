// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemListItem3 : PELTELOR.ElreVia.Core.Components.IVisualElemListItem2
    {
        bool RectangleType { get; set; }
    }
}
