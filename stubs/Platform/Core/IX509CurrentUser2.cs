// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IX509CurrentUser2 : PELTELOR.ElreVia.Core.Security.IX509CurrentUser
    {
        string CryptoThumbprint { get; set; }

        string SignatureThumbprint { get; set; }
    }
}
