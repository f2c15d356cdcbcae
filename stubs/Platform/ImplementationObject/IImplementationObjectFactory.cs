// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.ImplementationObject
{
    /// <summary>
    /// Creates the implementation (body) of a POU in one language.
    /// </summary>
    public interface IImplementationObjectFactory
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        IImplementationObject Create();
    }
}
