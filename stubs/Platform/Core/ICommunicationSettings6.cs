// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings6 : ICommunicationSettings5
    {
        bool IsCommunicationEncrypted { get; set; }
    }
}
