// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElemListItem3 : IVisualElemListItem2
    {
        bool RectangleType { get; set; }
    }
}
