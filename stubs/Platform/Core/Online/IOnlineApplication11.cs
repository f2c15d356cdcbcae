// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication11 : IOnlineApplication10
    {
        void StreamDownloadCommandForHexFile(BinaryWriter bw);
    }
}
