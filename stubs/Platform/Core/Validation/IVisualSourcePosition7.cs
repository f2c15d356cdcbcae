// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core.Validation
{
    public interface IVisualSourcePosition7 : IVisualSourcePosition6
    {
        bool IsElementSpecificPosition(out ushort elementSpecificPosition);
    }
}
