// Stand-in for the platform's CFC object plug-in: an input pin of an element.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{c994f6e0-311a-4a1c-bc38-75fe34892406}")]
    [StorageVersion("3.3.0.0")]
    public class CFCInputPin : CFCPin, ICFCInput, ICFCInputPin
    {
        public override PinDirection Direction
        {
            get { return PinDirection.Input; }
        }
    }
}
