// Stand-in for the platform's CFC object plug-in: a return (one input pin: the condition).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{b3224749-f9d1-4135-a0db-010f406d1105}")]
    [StorageVersion("3.3.0.0")]
    public class CFCReturnElement : CFCElement
    {
        public override int MinInputPinCount { get { return 1; } }

        public override int MaxInputPinCount { get { return 1; } }
    }
}
