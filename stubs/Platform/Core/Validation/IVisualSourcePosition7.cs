// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Validation
{
    public interface IVisualSourcePosition7 : PELTELOR.ElreVia.VisuGenerated.IVisualSourcePosition6
    {
        bool IsElementSpecificPosition(out ushort elementSpecificPosition);
    }
}
