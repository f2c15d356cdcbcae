// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyObject
{
    public interface IPropertyAccessorObject : PELTELOR.ElreVia.Core.Objects.IObject, PELTELOR.ElreVia.MethodObject.IPOUMethodObject
    {
        bool IsGetAccessor { get; set; }

        PELTELOR.ElreVia.Core.Objects.IEmbeddedObject Interface { get; set; }

        PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
    }
}
