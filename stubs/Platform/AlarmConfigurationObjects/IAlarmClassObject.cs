// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmClassObject : IObject
    {
        AcknowledgeMethod AcknowledgeMethod { get; set; }

        byte Priority { get; set; }
    }
}
