// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCPin2 : ICFCPin
    {
        SetResetRef SetResetRef { get; set; }
    }
}
