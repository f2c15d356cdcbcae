/*
 * Integer tag identifiers for the application service, each with an explicit value.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum AppServiceTags : int
    {
        TAG_APPL_ID = 17,
        TAG_APPL_AREA_INDEX = 19,
        TAG_APPL_AREA_ADDRESS = 20,
    }
}
