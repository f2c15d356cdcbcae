// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Controls
{
    public interface ITraceConfigEditor2 : ITraceConfigEditor
    {
        ITraceMgrPacket ModifiedPacket { get; }

        void BeforeClose();
    }
}
