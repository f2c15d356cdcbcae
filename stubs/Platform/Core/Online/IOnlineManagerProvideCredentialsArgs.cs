// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManagerProvideCredentialsArgs
    {
        PELTELOR.ElreVia.Core.CredentialSourceKind PermittedSourceKinds { get; set; }

        bool ContextQueried { get; set; }

        void Cancel(System.Exception ex);
    }
}
