// Stand-in for the platform's IDirInfo interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirInfo
    {
        string Name { get; set; }

        string NameLength { get; set; }

        System.DateTime Creation { get; }

        void setCreation(uint creation);

        System.DateTime LastAccess { get; }

        void setLastAccess(uint lastAccess);

        System.DateTime LastModification { get; }

        void setLastModification(uint lastModification);

        uint Flag { get; set; }

        uint Size { get; set; }

        string GetFileSize();

        PELTELOR.ElreVia.Core.AdditionalDirInfo AdditionalDirInfoFlags { get; set; }
    }
}
