// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmGroupObject : IObject
    {
        IAlarm[] Alarms { get; }

        ITextListObject TextList { get; }
    }
}
