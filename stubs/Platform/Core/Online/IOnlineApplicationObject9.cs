// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject9 : IOnlineApplicationObject8
    {
        bool EncryptedDownloadWithX509Certificates { get; }

        IList<string> EncryptedDownloadX509Thumbprints { get; }

        bool SignDownloadWithX509Certificate { get; }
    }
}
