// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarm2 : IAlarm
    {
    }
}
