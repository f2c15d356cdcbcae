// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirInfo
    {
        string Name { get; }

        System.DateTime LastModification { get; }

        uint Flag { get; set; }

        string GetFileSize();
    }
}
