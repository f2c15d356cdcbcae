// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Stands for an object that could not be read back.</summary>
    public interface IUnknownObject : IObject
    {
    }
}
