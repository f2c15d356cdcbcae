// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum GatewayErrors
    {
        Warning_More_Data_available,
        Ok,
        Error_Login_Not_Given,
        Error_Command_Not_Allowed,
        Error_Command_Not_Supported
    }
}
