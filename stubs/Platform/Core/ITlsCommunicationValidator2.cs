// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITlsCommunicationValidator2 : PELTELOR.ElreVia.Core.Security.ITlsCommunicationValidator
    {
        string GetCustomNodeNameForClientAuthentication(string stNodeName);
    }
}
