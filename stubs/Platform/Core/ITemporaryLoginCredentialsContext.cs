// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITemporaryLoginCredentialsContext
    {
        PELTELOR.ElreVia.Core.CredentialSourceKind PermittedSourceKindsForFallback { get; }

        bool QueryForCredentials(object sender, PELTELOR.ElreVia.Core.Online.IOnlineManagerProvideCredentialsArgs args);
    }
}
