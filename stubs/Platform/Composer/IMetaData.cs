// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMetaData
    {
        string InstPrefix { get; }

        System.Drawing.Icon LargeIcon { get; }

        string Category { get; }

        string Description { get; }

        System.Drawing.Icon SmallIcon { get; }
    }
}
