// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public interface ITlsCommunicationValidator2 : ITlsCommunicationValidator
    {
        string GetCustomNodeNameForClientAuthentication(string stNodeName);
    }
}
