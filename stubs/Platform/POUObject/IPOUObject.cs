// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUObject
{
    public interface IPOUObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.STObject.ISTImplementationObject Implementation { get; set; }

        PELTELOR.ElreVia.Core.Objects.IEmbeddedObject Interface { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }
    }
}
