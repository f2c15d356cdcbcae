// Stand-in for the platform's CFC object plug-in: an input (a variable or value read; one output
// pin, its text first).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{d51129f5-df27-4886-99d1-c564d2e2c1f6}")]
    [StorageVersion("3.3.0.0")]
    public class CFCInputElement : CFCElement
    {
        public override int MinOutputPinCount { get { return 1; } }

        public override int MaxOutputPinCount { get { return 1; } }

        public override bool HasExecutionOrder { get { return false; } }
    }
}
