// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceCreator : IVisualElemCreator
    {
        bool ShowCursor { get; set; }

        INameGuidObject Trace { get; set; }

        Rectangle Position { get; set; }
    }
}
