// Stand-in for the platform's IFileDownload interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IFileDownload2 : IFileDownload
    {
    }
}
