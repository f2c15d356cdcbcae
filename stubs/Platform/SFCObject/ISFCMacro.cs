// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCMacro : ISFCElement
    {
        ISFCAttribute Name { get; }

        long Id { get; set; }

        ISFCSegment GetSegment();
    }
}
