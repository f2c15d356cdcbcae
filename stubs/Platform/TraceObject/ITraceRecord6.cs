// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceRecord6 : ITraceRecord5
    {
        IAxisSettings2 TimeAxis { get; }

        ITraceDiagramCollection Diagrams { get; }

        uint VariableCount { get; }

        object GetVariable(int arg0);

        bool AssureDiagramConfiguration();

        object Clone();
    }
}
