// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>Whether a cam may be created below an object.</summary>
    public interface ICAMObjectPermission
    {
        bool AllowCreationBelow(IObject parentObject);
    }
}
