// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DUTObject
{
    public interface IDUTObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }

        object MetaObject { get; }
    }
}
