// Stand-in for the platform's CFC object plug-in: the sink mark of a connection drawn as two marks
// (one output pin, the mark's name).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{9e94943e-4951-4da7-a4e2-1f1bb71a6228}")]
    [StorageVersion("3.3.0.0")]
    public class CFCSinkConnectionMark : CFCElement
    {
        public override int MinOutputPinCount { get { return 1; } }

        public override int MaxOutputPinCount { get { return 1; } }

        public override bool HasExecutionOrder { get { return false; } }
    }
}
