// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.MethodObject
{
    public interface IPOUMethodObject : IObject
    {
        IImplementationObject Implementation { get; set; }

        IEmbeddedObject Interface { get; set; }
    }
}
