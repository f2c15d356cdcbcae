/*
 * Names the GET_AREA_ADDRESS application service command by its fixed integer code.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum AppServiceCommands : int
    {
        GET_AREA_ADDRESS = 56,
    }
}
