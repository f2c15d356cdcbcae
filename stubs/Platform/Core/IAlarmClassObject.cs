// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IAlarmClassObject
    {
        IMetaObject MetaObject { get; }

        AcknowledgeMethod AcknowledgeMethod { get; set; }

        byte Priority { get; set; }
    }
}
