// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmConfigurationSTCodeGenerator
    {
        public static object AlarmConfigurationGvlName { get; set; }

        public static object GetAlarmClassInstanceName(PELTELOR.ElreVia.Core.Objects.AlarmClassObject alarmClass)
        {
            throw new System.NotImplementedException();
        }
    }
}
