// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.MethodObject
{
    /// <summary>
    /// A method of a function block: its declaration and its implementation.
    /// </summary>
    public interface IPOUMethodObject : IObject
    {
        IVarDeclObject Interface { get; }

        IImplementationObject Implementation { get; set; }
    }
}
