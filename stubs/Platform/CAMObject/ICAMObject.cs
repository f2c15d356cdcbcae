// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CAMObject
{
    public interface ICAMObject : IObject
    {
    }
}
