// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object that is not saved with the project.</summary>
    public interface ITransientObject : IObject
    {
    }
}
