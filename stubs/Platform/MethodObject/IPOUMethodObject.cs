// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.MethodObject
{
    public interface IPOUMethodObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }

        PELTELOR.ElreVia.Core.Objects.IEmbeddedObject Interface { get; set; }
    }
}
