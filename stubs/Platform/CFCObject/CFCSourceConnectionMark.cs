// Stand-in for the platform's CFC object plug-in: the source mark of a connection drawn as two marks
// (one input pin, the mark's name).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{cfa51168-a508-4d4f-a62d-d65bd44a895b}")]
    [StorageVersion("3.3.0.0")]
    public class CFCSourceConnectionMark : CFCElement
    {
        public override int MinInputPinCount { get { return 1; } }

        public override int MaxInputPinCount { get { return 1; } }

        public override bool HasExecutionOrder { get { return false; } }
    }
}
