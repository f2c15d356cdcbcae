// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// The get or set accessor of a property declared in an interface.
    /// </summary>
    public interface IInterfacePropertyAccessorObject : IObject
    {
        bool IsGetAccessor { get; set; }
    }
}
