// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagram
    {
        IArchivable Appearance { get; }

        string Name { get; set; }

        IList<ITraceDiagramVariable> Variables { get; }

        bool CanRename { get; }

        object Clone();
    }
}
