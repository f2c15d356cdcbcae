// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IAlarmClassObject2 : PELTELOR.ElreVia.Core.IAlarmClassObject
    {
        uint InternalID { get; }
    }
}
