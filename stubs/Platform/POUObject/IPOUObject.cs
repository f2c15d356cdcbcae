// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.POUObject
{
    public interface IPOUObject : IObject
    {
        PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }

        IEmbeddedObject Interface { get; }
    }
}
