// Stand-in for the platform (declared from what its callers use): the result codes of a gateway
// service, Ok being 0 as the device's own error codes have it.
namespace PELTELOR.ElreVia.Core
{
    public enum GatewayErrors
    {
        Ok,
        Warning_More_Data_available,
        Error_Login_Not_Given,
        Error_Command_Not_Allowed,
        Error_Command_Not_Supported
    }
}
