// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Guid ApplicationGuid { get; }
    }
}
