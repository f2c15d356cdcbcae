// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public interface ISecureChannel
    {
        ITlsCommunicationValidator TlsCommunicationValidator { get; set; }

        string NodeName { get; set; }
    }
}
