// Stand-in for the platform's CFC object plug-in: a box (a call of a function, function block,
// program or operator; texts: the pins' names, the type, the instance).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{f5becf35-b1f3-4274-b411-81d4b63a1516}")]
    [StorageVersion("3.3.0.0")]
    public class CFCBoxElement : CFCElement
    {
        public override int MaxInputPinCount { get { return int.MaxValue; } }

        public override int MaxOutputPinCount { get { return int.MaxValue; } }

        public override bool HasEnEno { get { return true; } }
    }
}
