// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public enum DiagType
    {
        Idiag,
        IdiagStatus,
        Diag,
        DiagAck,
        None,
        Info,
        Ack,
        Alarm,
        Acknowledge,
        atSlaveDiag,
        atClearDiag
    }
}
