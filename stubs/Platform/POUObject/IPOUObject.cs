// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// A program organisation unit: its declaration and its implementation.
    /// </summary>
    public interface IPOUObject : IObject
    {
        PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
        IVarDeclObject Interface { get; }
    }
}
