// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceObject7 : ITraceObject6
    {
        Guid ApplicationGuid { get; }

        ITraceRecord Record { get; set; }

        ITraceSettings TraceSettings { get; set; }

        IMetaObject MetaObject { get; }

        void PutApplicationModel();

        void UpdateGuids(string stName, bool bVisuOnly);

        ITraceTypeHelper GetTypeHelper();
    }
}
