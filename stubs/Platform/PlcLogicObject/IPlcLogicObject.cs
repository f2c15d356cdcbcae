// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PlcLogicObject
{
    public interface IPlcLogicObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        string DeviceName { get; }
    }
}
