// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class TaggedServiceWriter : ComplexNodeWriter
    {
        public TaggedServiceWriter(int communicationBufferSize, int arg1, TargetByteOrder targetByteOrder, long lCommandGroup, int arg4, int dwSessionId)
        {
        }
    }
}
