// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IAlarmManagerToolkit
    {
        string DetermineAlarmGroups(string alarmGroups, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaAlarmConfigurationContainingApplication, out PELTELOR.ElreVia.Core.Objects.IAlarmGroupObject[] alarmGroups2, out bool bOkay);
    }
}
