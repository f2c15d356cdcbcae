// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem.Trace;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrPacket3 : ITraceMgrPacket2
    {
        uint uiBufferEntries { get; }

        uint uiEveryNCycles { get; }

        object stComment { get; }

        uint uiPostTriggerSamples { get; set; }

        ITraceMgrInfo tmiTrigger { get; }

        string stApplicationName { get; }

        string stTriggerVariable { get; }

        object tfTriggerFlags { get; set; }
    }
}
