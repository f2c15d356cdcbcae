// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IX509UIProvider
    {
        PELTELOR.ElreVia.Core.Security.IX509ProjectEncryptionControl ServeProjectEncryptionControl();
    }
}
