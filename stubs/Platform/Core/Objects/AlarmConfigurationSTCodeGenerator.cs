// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmConfigurationSTCodeGenerator
    {
        public static object AlarmConfigurationGvlName { get; set; }

        public static object GetAlarmClassInstanceName(AlarmClassObject alarmClass)
        {
            throw new NotImplementedException();
        }
    }
}
