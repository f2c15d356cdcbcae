/*
 * Service command group numbers, stored as ushort values.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum ServiceCommandGroups : ushort
    {
        COREDUMP = 31,
        APPLICATION = 2,
    }
}
