// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ICheckedFileTransfer
    {
        void DisableCheckedFileTransfer();
    }
}
