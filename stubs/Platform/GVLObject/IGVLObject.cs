// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }
    }
}
