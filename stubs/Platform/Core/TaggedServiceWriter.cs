// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TaggedServiceWriter : PELTELOR.ElreVia.Core.ComplexNodeWriter
    {
        public TaggedServiceWriter(int communicationBufferSize, int arg1, PELTELOR.ElreVia.Core.Online.TargetByteOrder targetByteOrder, long lCommandGroup, int arg4, int dwSessionId)
        {
        }
    }
}
