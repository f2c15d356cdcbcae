// Stand-in for the platform's IFileUpload interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IFileUpload2 : IFileUpload
    {
        void CancelUpload(System.IAsyncResult result);
    }
}
