// Stand-in for the platform's CFC object (declared from what its callers use): an input pin.
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICFCInput : ICFCPin
    {
    }
}
