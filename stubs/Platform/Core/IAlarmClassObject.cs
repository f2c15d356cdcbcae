// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAlarmClassObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.Objects.AcknowledgeMethod AcknowledgeMethod { get; set; }

        byte Priority { get; set; }
    }
}
