// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// A program organisation unit: its declaration and its implementation.
    /// </summary>
    public interface IPOUObject : IObject
    {
        IVarDeclObject Interface { get; }

        IImplementationObject Implementation { get; set; }
    }
}
