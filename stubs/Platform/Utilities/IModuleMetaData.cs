// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleMetaData
    {
        string InstPrefix { get; }

        Icon LargeIcon { get; }

        string Category { get; }

        string Description { get; }

        Icon SmallIcon { get; }
    }
}
