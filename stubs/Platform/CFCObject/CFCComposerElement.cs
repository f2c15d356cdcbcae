// Stand-in for the platform's CFC object plug-in: a composer of a structure from its members (texts:
// the members, then the type).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{a4751422-6e5b-4ae2-a4e0-8fff1adc15a8}")]
    [StorageVersion("3.3.0.0")]
    public class CFCComposerElement : CFCElement
    {
        public override int MaxInputPinCount { get { return int.MaxValue; } }

        public override int MinOutputPinCount { get { return 1; } }

        public override int MaxOutputPinCount { get { return 1; } }
    }
}
