/*
 * Integer command codes used within a service command group.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum ServiceCommands : int
    {
        READ_STACK = 1,
        REGISTER_APP = 2,
    }
}
