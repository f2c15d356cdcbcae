// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITraceObject6 : PELTELOR.ElreVia.Core.ITraceObject5
    {
        PELTELOR.ElreVia.TraceObject.ITraceRecord Record { get; set; }

        PELTELOR.ElreVia.TraceObject.ITraceSettings TraceSettings { get; set; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        void UpdateGuids(string stName, bool bVisuOnly);

        PELTELOR.ElreVia.TraceObject.ITraceRecord CreateTraceRecord();
    }
}
