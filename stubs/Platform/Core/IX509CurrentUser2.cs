// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public interface IX509CurrentUser2 : IX509CurrentUser
    {
        string CryptoThumbprint { get; set; }

        string SignatureThumbprint { get; set; }
    }
}
