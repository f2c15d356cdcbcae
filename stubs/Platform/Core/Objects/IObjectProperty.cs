// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A property that a meta-object holds, found by the type guid of its class.</summary>
    public interface IObjectProperty : IGenericObject
    {
    }
}
