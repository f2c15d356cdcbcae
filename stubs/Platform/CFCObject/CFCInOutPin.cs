// Stand-in for the platform's CFC object plug-in: an in-out pin of an element.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{1570565e-4cd5-490e-9211-f9985790d5db}")]
    [StorageVersion("3.3.0.0")]
    public class CFCInOutPin : CFCPin
    {
        public override PinDirection Direction
        {
            get { return PinDirection.InOut; }
        }
    }
}
