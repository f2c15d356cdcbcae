// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject9 : PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject8
    {
        bool EncryptedDownloadWithX509Certificates { get; }

        System.Collections.Generic.IList<object> EncryptedDownloadX509Thumbprints { get; }

        bool SignDownloadWithX509Certificate { get; }
    }
}
