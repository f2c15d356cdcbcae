// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAlarmGroupObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        object[] Alarms { get; }

        PELTELOR.ElreVia.TextList.ITextListObject TextList { get; }
    }
}
