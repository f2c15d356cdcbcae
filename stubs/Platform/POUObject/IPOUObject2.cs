// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUObject
{
    public interface IPOUObject2 : PELTELOR.ElreVia.POUObject.IPOUObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        object Implementation { get; }

        object Interface { get; }
    }
}
