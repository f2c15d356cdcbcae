// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IAlarmManagerToolkit
    {
        string DetermineAlarmGroups(string alarmGroups, IMetaObjectStub metaAlarmConfigurationContainingApplication, out IAlarmGroupObject[] alarmGroups2, out bool bOkay);
    }
}
