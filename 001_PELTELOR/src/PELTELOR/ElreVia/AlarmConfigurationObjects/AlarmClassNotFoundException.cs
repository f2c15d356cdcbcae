using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Thrown where an alarm refers to an alarm class that is not in the project.
    /// </summary>
    public class AlarmClassNotFoundException : Exception
    {
        public AlarmClassNotFoundException(Guid alarmClassGuid)
            : base(string.Format("Alarm class {0} not found", alarmClassGuid))
        {
            AlarmClassGuid = alarmClassGuid;
        }

        public Guid AlarmClassGuid { get; private set; }
    }
}
