// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// The get or set accessor of a property of a POU: a method with an implementation.
    /// </summary>
    public interface IPropertyAccessorObject : IPOUMethodObject
    {
        bool IsGetAccessor { get; set; }
    }
}
