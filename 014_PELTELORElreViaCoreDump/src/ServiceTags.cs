/*
 * Integer tag identifiers for services. Each member has an explicit and distinct value, from 2 up
 * to 65407.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal enum ServiceTags : int
    {
        TAG_APP_SESSIONID = 2,
        TAG_STACK_FRAME = 131,
        TAG_STACK_FRAME_SIZE = 4,
        TAG_STACK_FRAME_DATA = 5,
        TAG_STACK_FRAME_PTR = 6,
        TAG_AREA_PACKET_SIZE = 8,
        TAG_AREA_PACKET = 9,
        TAG_AREA_INDEX = 10,
        TAG_AREA_OFFSET = 11,
        TAG_ERROR = 65407,
    }
}
