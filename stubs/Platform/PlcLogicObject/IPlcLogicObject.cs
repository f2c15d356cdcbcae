// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    public interface IPlcLogicObject
    {
        IMetaObject MetaObject { get; }

        string DeviceName { get; }
    }
}
