// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication11 : PELTELOR.ElreVia.Core.Online.IOnlineApplication10
    {
        void StreamDownloadCommandForHexFile(System.IO.BinaryWriter bw);
    }
}
