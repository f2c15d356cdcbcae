// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceObject7 : PELTELOR.ElreVia.Core.Objects.ITraceObject6
    {
        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.TraceObject.ITraceRecord Record { get; set; }

        PELTELOR.ElreVia.TraceObject.ITraceSettings TraceSettings { get; set; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        void PutApplicationModel();

        void UpdateGuids(string stName, bool bVisuOnly);

        PELTELOR.ElreVia.Core.Objects.ITraceTypeHelper GetTypeHelper();
    }
}
