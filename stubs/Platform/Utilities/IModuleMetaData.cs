// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleMetaData
    {
        string InstPrefix { get; }

        System.Drawing.Icon LargeIcon { get; }

        string Category { get; }

        string Description { get; }

        System.Drawing.Icon SmallIcon { get; }
    }
}
