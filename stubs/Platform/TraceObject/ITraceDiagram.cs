// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagram
    {
        ITraceDiagramAppearance Appearance { get; }

        string Name { get; set; }

        ITraceDiagramVariableCollection Variables { get; }

        bool CanRename { get; }

        object Clone();
    }
}
