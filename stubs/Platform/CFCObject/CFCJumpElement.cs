// Stand-in for the platform's CFC object plug-in: a jump to a label (one input pin: the condition).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{404fa8fc-32e0-49d9-b784-1152d85ce7b3}")]
    [StorageVersion("3.3.0.0")]
    public class CFCJumpElement : CFCElement
    {
        public override int MinInputPinCount { get { return 1; } }

        public override int MaxInputPinCount { get { return 1; } }
    }
}
