// Stand-in for the platform's CFC object plug-in: an output pin of an element.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{65582d84-cf18-4ca0-be59-bf5a3d00b8f8}")]
    [StorageVersion("3.3.0.0")]
    public class CFCOutputPin : CFCPin, ICFCOutput, ICFCOutputPin
    {
        public override PinDirection Direction
        {
            get { return PinDirection.Output; }
        }
    }
}
