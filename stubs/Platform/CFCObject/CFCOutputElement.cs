// Stand-in for the platform's CFC object plug-in: an output (a variable written; one input pin, its
// text first).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{8d9e2b78-3efe-4fe4-8160-f3a7381ddd8f}")]
    [StorageVersion("3.3.0.0")]
    public class CFCOutputElement : CFCElement
    {
        public override int MinInputPinCount { get { return 1; } }

        public override int MaxInputPinCount { get { return 1; } }
    }
}
