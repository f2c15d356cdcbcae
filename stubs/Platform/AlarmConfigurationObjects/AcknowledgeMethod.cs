// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public enum AcknowledgeMethod
    {
        SystemWonder,
        UserWonder,
        NoACK,
        AutomaticACK
    }
}
