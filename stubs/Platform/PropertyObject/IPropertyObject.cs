// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    public interface IPropertyObject : IObject
    {
        IVarDeclObject Interface { get; }
    }
}
