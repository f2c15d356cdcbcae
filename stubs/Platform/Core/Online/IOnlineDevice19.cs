// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice19 : IOnlineDevice18
    {
        void DownloadCert(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel trustLevel, object backend = null);

        System.Security.Cryptography.X509Certificates.X509Certificate2 UploadCert(byte[] byPlcThumbprint, PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel trustLevel, object backend = null);

        void DeleteCert(byte[] byPlcThumbprint, PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel trustLevel, bool bDeletePrivateKey, object backend = null);

        void MoveCert(byte[] byPlcThumbprint, PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel trustLevel, PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel trustLevelDestination, object backend = null, object backendDestination = null);

        System.Security.Cryptography.X509Certificates.X509Certificate2Collection ListCerts(PELTELOR.ElreVia.Core.Online.OnlineX509TrustLevel trustLevel, object backend = null);

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Online.IOnlineX509Scenario> ListScenarios();

        ushort CreateSelfSignedCert(uint uiScenarioID, uint uiKeyLength, uint uiValidDays, object backend = null);

        byte[] CreateCertSigningRequest(uint uiScenarioID, uint uiKeyLength, object backend = null);

        PELTELOR.ElreVia.Core.Online.OnlineX509CertStates CheckCertOperation(ushort usHandle, PELTELOR.ElreVia.Core.Online.OnlineX509Operation operation, bool bIsSelfSignedOperation);
    }
}
