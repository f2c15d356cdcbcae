// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisualSourcePosition6 : IVisualSourcePosition5
    {
        bool IsSubValueConversion { get; set; }
    }
}
