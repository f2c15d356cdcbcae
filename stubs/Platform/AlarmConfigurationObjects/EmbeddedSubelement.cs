// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public enum EmbeddedSubelement
    {
        AlarmTableCell,
        AlarmDetails,
        None,
        NotificationActions_DeveloperAttributes,
        NotificationActions_Developer,
        DisplayOptions,
        AlarmConfiguration_Alarms
    }
}
