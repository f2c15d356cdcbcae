// Stand-in for the platform's ISyncOnlineFileManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISyncOnlineFileManager2 : ISyncOnlineFileManager
    {
    }
}
