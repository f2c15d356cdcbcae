// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmClassObject2 : IAlarmClassObject
    {
        uint InternalID { get; }
    }
}
