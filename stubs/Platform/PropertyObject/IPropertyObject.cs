// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyObject
{
    public interface IPropertyObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }
    }
}
