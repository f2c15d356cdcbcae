// Stand-in for the platform's tag ids of TagsApplication (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Core
{
    public enum TagsApplication : ushort
    {
        Selector = 0x81,
        SessionID = 0x01,
        Status = 0x02
    }
}
