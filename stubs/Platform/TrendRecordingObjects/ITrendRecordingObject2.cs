// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    public interface ITrendRecordingObject2 : ITrendRecordingObject
    {
        ITraceMgrPacket Packet { get; set; }

        byte MaxNumberOfVariables { get; set; }

        IFileLimit Limit { get; set; }

        uint StoreEveryNMilliseconds { get; set; }
    }
}
