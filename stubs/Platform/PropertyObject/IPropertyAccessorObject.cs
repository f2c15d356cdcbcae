// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    public interface IPropertyAccessorObject : IObject, IPOUMethodObject
    {
        bool IsGetAccessor { get; set; }

        IEmbeddedObject Interface { get; set; }

        IImplementationObject Implementation { get; set; }
    }
}
