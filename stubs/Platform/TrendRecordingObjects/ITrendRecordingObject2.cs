// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    public interface ITrendRecordingObject2 : PELTELOR.ElreVia.TrendRecordingObjects.ITrendRecordingObject
    {
        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket Packet { get; set; }

        byte MaxNumberOfVariables { get; set; }

        PELTELOR.ElreVia.RuntimeStorage.IFileLimit Limit { get; set; }

        uint StoreEveryNMilliseconds { get; set; }
    }
}
