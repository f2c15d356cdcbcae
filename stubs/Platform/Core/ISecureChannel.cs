// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISecureChannel
    {
        PELTELOR.ElreVia.Core.Security.ITlsCommunicationValidator TlsCommunicationValidator { get; set; }

        string NodeName { get; set; }
    }
}
