// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualSourcePosition5 : IVisualSourcePosition4
    {

        ushort VisuManagerGeneralPosition { get; set; }

        bool IsVisuManagerGeneralPosition { get; set; }
    }
}
