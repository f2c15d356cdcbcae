// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>Finds the SFC implementation in an object (a POU, an action).</summary>
    public interface ISFCImplementationObjectProvider
    {
        ISFCImplementationObject GetSFCImplementationObject(IObject obj);
    }
}
