// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFileUpload
    {
        void EndUpload(System.IAsyncResult ar);

        System.IAsyncResult BeginUpload(bool _bforceOverride, System.AsyncCallback callback, object state);
    }
}
