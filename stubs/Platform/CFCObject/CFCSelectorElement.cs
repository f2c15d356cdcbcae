// Stand-in for the platform's CFC object plug-in: a selector of the members of a structure (texts:
// the type first).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{f7f87748-4e00-446f-a611-911d09ba7bcc}")]
    [StorageVersion("3.3.0.0")]
    public class CFCSelectorElement : CFCElement
    {
        public override int MinInputPinCount { get { return 1; } }

        public override int MaxInputPinCount { get { return 1; } }

        public override int MaxOutputPinCount { get { return int.MaxValue; } }
    }
}
