// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IRuntimeTraceCreator : IVisualElemCreator
    {
        INameGuidObject Application { get; set; }

        bool ShowCursor { get; set; }

        ITraceMgrPacketContainer Packet { get; set; }

        Rectangle Position { get; set; }
    }
}
