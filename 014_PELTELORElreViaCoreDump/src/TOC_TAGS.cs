/*
 * Table-of-contents entry kinds as uint values, numbered consecutively from zero.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum TOC_TAGS : uint
    {
        AREA_DATA = 0u,
        CALLSTACK = 1u,
        RAWSTACK = 2u,
        DEVICE_LOG = 3u,
    }
}
