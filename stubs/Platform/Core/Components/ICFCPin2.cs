// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCPin2 : PELTELOR.ElreVia.CFCObject.ICFCPin
    {
        PELTELOR.ElreVia.CFCObject.SetResetRef SetResetRef { get; }
    }
}
