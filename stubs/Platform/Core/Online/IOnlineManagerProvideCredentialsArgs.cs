// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManagerProvideCredentialsArgs
    {
        CredentialSourceKind PermittedSourceKinds { get; set; }

        bool ContextQueried { get; set; }

        void Cancel(Exception ex);
    }
}
