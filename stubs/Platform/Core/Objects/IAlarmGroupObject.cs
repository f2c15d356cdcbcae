// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAlarmGroupObject
    {
        IMetaObject MetaObject { get; }

        object[] Alarms { get; }

        ITextListObject TextList { get; }
    }
}
