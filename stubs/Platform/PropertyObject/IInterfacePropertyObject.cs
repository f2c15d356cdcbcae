// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// A property that may be declared in an interface.
    /// </summary>
    public interface IInterfacePropertyObject : IPropertyObject
    {
    }
}
