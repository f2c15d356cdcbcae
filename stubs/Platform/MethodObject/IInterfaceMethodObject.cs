// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.MethodObject
{
    /// <summary>
    /// A method declared in an interface: a declaration and no implementation.
    /// </summary>
    public interface IInterfaceMethodObject : IObject
    {
        IVarDeclObject Interface { get; }
    }
}
